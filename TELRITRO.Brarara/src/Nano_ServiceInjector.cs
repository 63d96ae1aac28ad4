using System;
using System.Collections.Generic;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// apply this attribute to a property on any object whose value should be
    /// injected when created with ServiceInjector.Create
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ServiceDependencyAttribute : System.Attribute
    {
    }

    /// <summary>
    /// injecting registered services into dependant objects.
    /// trying to implement a very simple IOC ( Inversion of control )
    /// </summary>
    public class ServiceInjector : IServiceProvider
    {
       
        private static FrmMain _Host;

        private static ServiceInjector _this;
        public static List<object> ServiceList { get {return _ServiceList; } }
        private static List<Object> _ServiceList;

        private ServiceInjector()
        {


                // Each Init replaces the shared list, so services added before a second Init are
                // lost.
                _ServiceList = new List<Object>();

                // The injector registers itself first, so requests for IServiceProvider resolve to
                // it.
                ServiceList.Add(this);

        }

        public static void Init()
        {
            _this = new ServiceInjector();
        }
        public static void Init( FrmMain host)
        {
            _this = new ServiceInjector();
            _Host = host;
        }

        public static void Terminate()
        {
        }

        /// <summary>
        /// use to create a service instance that will contan the @type type.
        /// this function will automaticly inject the any dependency to instance services
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object Create(Type type)
        {
            object result;
            // The lookup runs by full name in the assembly that defines the type.
            result = type.Assembly.CreateInstance(type.FullName);
            System.Diagnostics.Debug.Assert(result != null);
            Inject(result);
            return result;
        }

        /// <summary>
        /// use to create a service instance of type T.
        /// this function will automaticly inject the any dependency to instance services
        /// </summary>
        /// <returns></returns>
        public static T Create<T>() where T: new()
        {
            T result;
            result = new T();
            Inject(result);
            return result;
        }

        /// <summary>
        /// Inject service to any target with ServiceDependencyAttribute on any of its properties
        /// </summary>
        /// <param name="target"></param>
        public static void Inject(object target)
        {
            
            System.Reflection.PropertyInfo[]props;
            props = target.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo prop in props)
            {
                System.Attribute[] attributes = System.Attribute.GetCustomAttributes(prop);
                foreach (System.Attribute attr in attributes)
                {
                    if (attr is ServiceDependencyAttribute)
                    {
                        // Every GetService call goes through _this, so Init must run before any
                        // Create, Inject or GetService call or this throws.
                        object service = _this.GetService(prop.PropertyType);
                        if (service != null)
                        {
                            // Only public properties are visited, and the property needs a setter
                            // or SetValue throws.
                            prop.SetValue(target, service, null);
                        }
                    }
                }
            }
        }

        public static T GetService<T>()
        {
           return (T)_this.GetService(typeof(T));
            
           
            
        }
        #region IServiceProvider Members

        /// <summary>
        /// GetService return an instance of a requested service.
        /// </summary>
        /// <param name="serviceType">
        /// will check each object on the service list and return the service that  
        /// implementing/base on the requested type
        /// </param>
        /// <returns></returns>
        public object GetService(Type serviceType)
        {
            foreach (Object o in ServiceList)
            {
                Type t = o.GetType();
                // Interfaces are matched by simple name only, so an unrelated interface with the
                // same name in another namespace also matches. The first list entry that matches
                // is returned.
                if (serviceType.IsInterface && t.GetInterface(serviceType.Name) != null)
                    return o;
                // Concrete types need an exact match; a subclass of serviceType is not returned.
                if (t == serviceType)
                    return o;
            }
            // Null means nothing registered matches; Inject then leaves the property as it was,
            // and GetService<T> casts null, which throws for a value type T.
            return null;
        }

        #endregion
    }
}
