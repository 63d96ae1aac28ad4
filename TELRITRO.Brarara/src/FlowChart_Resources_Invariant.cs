namespace TELRITRO.Brarara
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0"), DebuggerNonUserCode]
    internal class FlowChart_Resources_Invariant
    {
        private static System.Globalization.CultureInfo resourceCulture;
        private static System.Resources.ResourceManager resourceMan;

        internal FlowChart_Resources_Invariant()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager manager = new System.Resources.ResourceManager("TELRITRO.Brarara.FlowChart_Resources_Invariant", typeof(FlowChart_Resources_Invariant).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        internal static string Zoom_Percent_10
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_10", resourceCulture);
            }
        }

        internal static string Zoom_Percent_100
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_100", resourceCulture);
            }
        }

        internal static string Zoom_Percent_110
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_110", resourceCulture);
            }
        }

        internal static string Zoom_Percent_120
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_120", resourceCulture);
            }
        }

        internal static string Zoom_Percent_125
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_125", resourceCulture);
            }
        }

        internal static string Zoom_Percent_130
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_130", resourceCulture);
            }
        }

        internal static string Zoom_Percent_140
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_140", resourceCulture);
            }
        }

        internal static string Zoom_Percent_15
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_15", resourceCulture);
            }
        }

        internal static string Zoom_Percent_150
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_150", resourceCulture);
            }
        }

        internal static string Zoom_Percent_160
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_160", resourceCulture);
            }
        }

        internal static string Zoom_Percent_170
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_170", resourceCulture);
            }
        }

        internal static string Zoom_Percent_175
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_175", resourceCulture);
            }
        }

        internal static string Zoom_Percent_180
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_180", resourceCulture);
            }
        }

        internal static string Zoom_Percent_190
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_190", resourceCulture);
            }
        }

        internal static string Zoom_Percent_20
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_20", resourceCulture);
            }
        }

        internal static string Zoom_Percent_200
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_200", resourceCulture);
            }
        }

        internal static string Zoom_Percent_25
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_25", resourceCulture);
            }
        }

        internal static string Zoom_Percent_50
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_50", resourceCulture);
            }
        }

        internal static string Zoom_Percent_75
        {
            get
            {
                return ResourceManager.GetString("Zoom_Percent_75", resourceCulture);
            }
        }
    }
}
