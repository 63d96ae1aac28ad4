/*
 * Presents project properties to designers such as a property grid, with localized labels.
 * ProjectPropertyType implements ICustomTypeDescriptor, and its GetProperties overloads ask
 * TypeDescriptor for the instance's real properties, wrap each one in a ProjectPropertyDescriptor
 * and cache the wrapped set on first use. Each wrapper maps the property name to resource strings
 * for display name, description and category. It forwards every value, type and reset operation to
 * the descriptor it wraps. The other descriptor queries fall through to TypeDescriptor's default
 * handling for the instance.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace BusinessObjects
{
    /// <summary>
    /// Only the three text properties below are computed here. The names in their switches must
    /// match the CLR property names exactly, because string switch matching is case-sensitive.
    /// </summary>
    public class ProjectPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The wrapped descriptor, which supplies every forwarded operation and the Name the
        /// switches test.
        /// </summary>
        private PropertyDescriptor _PropertyDescriptor;
        /// <summary>
        /// The base constructor copies the wrapped descriptor's name and attributes into this
        /// MemberDescriptor, and the field keeps the original for forwarding.
        /// </summary>
        public ProjectPropertyDescriptor(PropertyDescriptor basePropertyDescriptor)
            :
            base(basePropertyDescriptor)
        {
            _PropertyDescriptor = basePropertyDescriptor;
        }

        /// <summary>
        /// Each of the fifteen named cases returns one Project_Resources label. ConfigurationName
        /// maps to the Configuration entry.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                string Result;
                   switch (_PropertyDescriptor.Name)
                   {
                       case "Name":
                           Result = Project_Resources.Name;
                           break;
                       case "Description":
                           Result = Project_Resources.Description;
                           break;
                       case "GUID":
                           Result = Project_Resources.GUID;
                           break;
                       case "CreateDate":
                           Result = Project_Resources.Create_Date;
                           break;
                       case "CreatedBy":
                           Result = Project_Resources.Created_By;
                           break;
                       case "EditDate":
                           Result = Project_Resources.Edit_Date;
                           break;
                       case "EditedBy":
                           Result = Project_Resources.Edited_By;
                           break;
                       case "MajorVersion":
                           Result = Project_Resources.MajorVersion;
                           break;
                       case "MinorVersion":
                           Result = Project_Resources.MinorVersion;
                           break;
                       case "ProductVersion":
                           Result = Project_Resources.ProductVersion;
                           break;
                       case "RuntimeVersion":
                           Result = Project_Resources.RuntimeVersion;
                           break;
                       case "FileName":
                           Result = Project_Resources.FileName;
                           break;
                       case "ConfigurationName":
                           Result = Project_Resources.Configuration;
                           break;
                       case "HighSpeedCounter1":
                           Result = Project_Resources.HighSpeedCounter1;
                           break;
                       case "HighSpeedCounter2":
                           Result = Project_Resources.HighSpeedCounter2;
                         break;
                       default:
                           // A property missing from the switch still appears, labelled with its
                           // raw name: a property named Foo shows as Project.Foo.
                           Result = string.Format("Project.{0}", _PropertyDescriptor.Name);
                           break;
                   }
                   return Result;
               }
           }

        /// <summary>
        /// Returns the help-text resource for the same fifteen names that DisplayName handles.
        /// </summary>
        public override string Description
        {
            get
            {
                // When no case matches, the grid shows the literal text NoName as the description.
                // DisplayName falls back to the property name instead.
                string Result = "NoName";
                switch (_PropertyDescriptor.Name)
                {
                    case "Name":
                        Result = Project_Resources.Name_Description;
                        break;
                    case "Description":
                        Result = Project_Resources.Description_Description;
                        break;
                    case "GUID":
                        Result = Project_Resources.GUID_Description;
                        break;
                    case "CreateDate":
                        Result = Project_Resources.Create_Date_Description;
                        break;
                    case "CreatedBy":
                        Result = Project_Resources.Created_By_Description;
                        break;
                    case "EditDate":
                        Result = Project_Resources.Edit_Date_Description;
                        break;
                    case "EditedBy":
                        Result = Project_Resources.Edited_By_Description;
                        break;
                    case "MajorVersion":
                        Result = Project_Resources.MajorVersion_Description;
                        break;
                    case "MinorVersion":
                        Result = Project_Resources.MinorVersion_Description;
                        break;
                    case "ProductVersion":
                        Result = Project_Resources.ProductVersion_Description;
                        break;
                    case "RuntimeVersion":
                        Result = Project_Resources.RuntimeVersion_Description;
                        break;
                    case "FileName":
                        Result = Project_Resources.FileName_Description;
                        break;
                    case "ConfigurationName":
                        Result = Project_Resources.Configuration_Description;
                        break;
                    case "HighSpeedCounter1":
                        Result = Project_Resources.HighSpeedCounter1_Description;
                        break;
                    case "HighSpeedCounter2":
                        Result = Project_Resources.HighSpeedCounter2_Description;
                        break;
                }
                return Result;
            }
        }

        /// <summary>
        /// Sorts properties into three resource categories. Name, Description, GUID and FileName go
        /// under Properties. The creation, edit and version fields go under Audit. Configuration,
        /// both high speed counters and RuntimeVersion go under Device.
        /// </summary>
        public override string Category
        {
            get
            {
                string Result;
                switch (_PropertyDescriptor.Name)
                {
                    case "Name":
                        Result = Project_Resources.Properties_Category;
                        break;
                    case "Description":
                        Result = Project_Resources.Properties_Category;
                        break;
                    case "GUID":
                        Result = Project_Resources.Properties_Category;
                        break;
                    case "CreateDate":
                        Result = Project_Resources.Audit_Category;
                        break;
                    case "CreatedBy":
                        Result = Project_Resources.Audit_Category;
                        break;
                    case "EditDate":
                        Result = Project_Resources.Audit_Category;
                        break;
                    case "EditedBy":
                        Result = Project_Resources.Audit_Category;
                        break;
                    case "MajorVersion":
                        Result = Project_Resources.Audit_Category;
                        break;
                    case "MinorVersion":
                        Result = Project_Resources.Audit_Category;
                        break;
                    case "ProductVersion":
                        Result = Project_Resources.Audit_Category;
                        break;
                    case "FileName":
                        Result = Project_Resources.Properties_Category;
                        break;
                    case "ConfigurationName":
                        Result = Project_Resources.Device_Category;
                        break;
                    case "HighSpeedCounter1":
                        Result = Project_Resources.Device_Category;
                        break;
                    case "HighSpeedCounter2":
                        Result = Project_Resources.Device_Category;
                        break;
                    // RuntimeVersion is grouped with the device settings, not with the other
                    // version fields in Audit.
                    case "RuntimeVersion":
                        Result = Project_Resources.Device_Category;
                        break;
                    default:
                        // Every property that is not listed lands in this one shared catch-all
                        // category.
                        Result = string.Format("*** Extraneous Properties ***");
                        break;
                }
                return Result;
            }
        }

        /// <summary>
        /// From here on, each member forwards to the wrapped descriptor unchanged, so reading,
        /// writing, resetting and serialization behave exactly as for the plain reflected property.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return _PropertyDescriptor.CanResetValue(component);
        }

        public override System.Type ComponentType
        {
            get { return _PropertyDescriptor.ComponentType; }
        }

        /// <summary>
        /// The component passed in is whatever GetPropertyOwner returned, which is the
        /// ProjectPropertyType instance itself.
        /// </summary>
        public override object GetValue(object component)
        {
            return _PropertyDescriptor.GetValue(component);
        }

        public override bool IsReadOnly
        {
            get { return _PropertyDescriptor.IsReadOnly; }
        }

        public override string Name
        {
            get { return _PropertyDescriptor.Name; }
        }

        public override System.Type PropertyType
        {
            get { return _PropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            _PropertyDescriptor.ResetValue(component);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return _PropertyDescriptor.ShouldSerializeValue(component);
        }

        /// <summary>
        /// Writes go straight to the reflected setter; read-only properties are reported through
        /// the forwarded IsReadOnly.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            _PropertyDescriptor.SetValue(component, value);
        }
    }

    /// <summary>
    /// An instance of this type, or of a derived type, reports the public properties of its runtime
    /// type through the localized wrappers when TypeDescriptor is asked about it.
    /// </summary>
    public class ProjectPropertyType : ICustomTypeDescriptor
    {
        /// <summary>
        /// Lazily built cache of wrapped descriptors, shared by both GetProperties overloads. It
        /// stays null until the first call and is never rebuilt after that.
        /// </summary>
        private PropertyDescriptorCollection _CustomDescriptors;

        /// <summary>
        /// The attribute filter takes effect only on the call that fills the cache. Later calls,
        /// including the parameterless overload, return the cached collection whatever attributes
        /// they pass.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            if (_CustomDescriptors == null)
            {
                // Passing null creates an empty, writable collection, which the loop then fills
                // with Add.
                _CustomDescriptors = new PropertyDescriptorCollection(null);
                // The true argument tells TypeDescriptor to skip this ICustomTypeDescriptor
                // implementation and reflect the real properties. Otherwise the call would come
                // back into this method and recurse without end.
                IEnumerator q = TypeDescriptor.GetProperties(this, attributes,true).GetEnumerator();
                while (q.MoveNext())
                    _CustomDescriptors.Add(new ProjectPropertyDescriptor((PropertyDescriptor) q.Current));
            }
            return _CustomDescriptors;
        }

        /// <summary>
        /// Shares the cache with the filtered overload, so whichever overload runs first decides
        /// which properties get wrapped.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            if (_CustomDescriptors == null)
            {
                _CustomDescriptors = new PropertyDescriptorCollection(null);
                IEnumerator q = TypeDescriptor.GetProperties(this, true).GetEnumerator();
                while (q.MoveNext())
                    _CustomDescriptors.Add(new ProjectPropertyDescriptor((PropertyDescriptor) q.Current));
            }
            return _CustomDescriptors;
        }


        /// <summary>
        /// These queries pass true for the same reason as GetProperties: to get the default
        /// reflected answer without re-entering this implementation.
        /// </summary>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }
        public object GetEditor(System.Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Returning this makes the wrapped descriptors read and write their values on this
        /// instance.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// There is no state to set up; the descriptor cache is filled on demand.
        /// </summary>
        public ProjectPropertyType()
        {
        }
    }
}
