using System;
using System.IO;
using AppUtilities;

namespace Brarara.Tests
{
    /// <summary>
    /// The tests run inside the test host, whose executable lies in the SDK's folder, so App's
    /// start-up cannot copy the shipped preference files from beside it. This puts the shipped
    /// files where App's start-up looks for the user's copies, and points the hardware catalogue
    /// at the shipped one, before App is first used.
    /// </summary>
    internal static class ShippedFiles
    {
        internal static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        static ShippedFiles()
        {
            string preferences = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\LandaRel Solutions\Brarara\1.0";
            Directory.CreateDirectory(preferences);
            foreach (string file in new[] { "UserPreferences.xml", "DefaultProjectPreferences.xml" })
                File.Copy(Path.Combine(Folder, file), preferences + @"\" + file, true);
            App.HardwareConfigurationsFile = Path.Combine(Folder, "fpConfigurations.xml");
        }

        internal static void Use()
        {
        }
    }
}
