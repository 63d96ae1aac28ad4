// FirmwarePackage: a STAND-IN for the vendor's self-extracting firmware update package (an
// Info-ZIP UnZipSFX .exe), for tests and for running the firmware update without the real one.
// FlashUpdater starts the package with -d"<folder>" and, on exit code 0, looks in that folder
// for the Intel HEX files nanoBase,<hardware ID>,<major>.<minor>.* (and nanoLCD / nanoPass).
// This program carries the .hex files beside it as embedded resources and writes them there:
//     nanoBase,1,2.6.hex   base application, hardware ID 1, revision 2.6 (6 KB at address 0)
//     nanoLCD,1,1.1.hex    display, hardware ID 1, revision 1.1
//     nanoPass,1,1.0.hex   pass-through firmware for the base, revision 1.0
// Base hardware ID 1 and major revision 2 match stubs/NanoDevice (base firmware 2.5).
//
// Build and run (Mono starts a managed .exe that FlashUpdater passes to Process.Start):
//     dotnet build stubs/FirmwarePackage/FirmwarePackage.csproj
//     mono stubs/FirmwarePackage/bin/Debug/net48/FirmwarePackage.exe -d"/tmp/folder"
// In the firmware-update dialog, choose stubs/FirmwarePackage/bin/Debug/net48/FirmwarePackage.exe.
// Without a -d argument it prints its usage and exits with 2.

using System;
using System.IO;
using System.Reflection;

namespace FirmwarePackage
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string folder = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].StartsWith("-d"))
                    folder = args[i].Length > 2 ? args[i].Substring(2) : (i + 1 < args.Length ? args[++i] : null);
            }
            if (string.IsNullOrEmpty(folder))
            {
                Console.Error.WriteLine("usage: mono FirmwarePackage.exe -d\"<folder>\"");
                return 2;
            }
            folder = folder.Trim('"');
            Directory.CreateDirectory(folder);
            Assembly assembly = Assembly.GetExecutingAssembly();
            foreach (string name in assembly.GetManifestResourceNames())
            {
                using (Stream resource = assembly.GetManifestResourceStream(name))
                using (FileStream file = File.Create(Path.Combine(folder, name)))
                    resource.CopyTo(file);
                Console.WriteLine("extracting: " + Path.Combine(folder, name));
            }
            return 0;
        }
    }
}
