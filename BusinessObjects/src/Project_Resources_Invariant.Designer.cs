namespace BusinessObjects
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Texts of the project that are not translated.
    /// </summary>
    internal class Project_Resources_Invariant
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new ResourceManager("BusinessObjects.Project_Resources_Invariant", typeof(Project_Resources_Invariant).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string nanoLC_UnknownDate
        {
            get { return ResourceManager.GetString("nanoLC_UnknownDate", Culture); }
        }
    }
}
