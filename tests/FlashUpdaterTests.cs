// tests/Brarara.Tests.csproj references stubs/NanoDevice and stubs/FirmwarePackage and copies
// stubs/FlashMagic/bin/libflashmagicarm.so, so NanoDevice.exe, FirmwarePackage.exe and the flash stand-in
// lie next to the tests; Mono loads libflashmagicarm.so for flashmagicarm.dll from beside
// RenbeTo.NanoMaintenance.dll (so xunit.runner.json turns shadow copying off). README's test command
// builds the .so with gcc first, as the top of stubs/FlashMagic/flashmagicarm.c says.
//
// FlashUpdater's own stages, as DlgNanoFlashManager starts them (Setup's values from the connection
// wizard: COM number, 28800 baud, 11.0592 MHz), against the stand-ins: the Nano device over TCP for the
// application side, the flash stand-in as bootloader and chip, and the stand-in update package.
// The flash stand-in's bootloader answers only while <image>.isp exists; the device creates it when
// told SetBootLoadMode (see stubs/FlashMagic/flashmagicarm.c).

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using RenbeTo.NanoMaintenance;
using Xunit;

namespace Brarara.Tests
{
    /// <summary>
    /// A fresh flash image for the flash stand-in, and stubs/NanoDevice on a free loopback port
    /// sharing it, for one test class.
    /// </summary>
    public sealed class FlashStandInsFixture : IDisposable
    {
        private readonly Process _Device;

        public string Address { get; private set; }
        public string Image { get; private set; }
        public string Package { get; private set; }

        public FlashStandInsFixture()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Image = Path.Combine(folder, "flash.bin");
            // Read by the flash stand-in at each call, and passed on to the device.
            Environment.SetEnvironmentVariable("FLASHMAGIC_IMAGE", Image);
            Package = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FirmwarePackage.exe");

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NanoDevice.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" 0" : "0");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables["FLASHMAGIC_IMAGE"] = Image;
            _Device = Process.Start(start);
            // "NanoDevice listening on 127.0.0.1:<port>"
            string line = _Device.StandardOutput.ReadLine();
            Address = line.Substring(line.LastIndexOf(' ') + 1);
        }

        public void Dispose()
        {
            _Device.Kill();
            _Device.Dispose();
            Directory.Delete(Path.GetDirectoryName(Image), true);
        }
    }

    public class FlashUpdaterTests : IClassFixture<FlashStandInsFixture>
    {
        private readonly FlashStandInsFixture _StandIns;

        public FlashUpdaterTests(FlashStandInsFixture standIns)
        {
            ShippedFiles.Use();
            _StandIns = standIns;
        }

        /// <summary>
        /// Runs one update and returns the state of every stage as it ended, CLEANUP last.
        /// </summary>
        private List<FlashUpdater.State> RunUpdate(string package)
        {
            List<FlashUpdater.State> ended = new List<FlashUpdater.State>();
            ManualResetEvent cleanedUp = new ManualResetEvent(false);
            using (FlashUpdater updater = new FlashUpdater(_StandIns.Address, 1, BaudRate.Baud_28800, 11.0592, package))
            {
                updater.StateChangeEvent += (sender, args) =>
                {
                    FlashUpdater.State state = args.State;
                    if (state.StageRunState != FlashUpdater.RunStateT.ENDED)
                        return;
                    lock (ended)
                        ended.Add(state);
                    if (state.Stage == FlashUpdater.StageT.CLEANUP)
                        cleanedUp.Set();
                };
                Assert.True(updater.BeginUpdate());
                Assert.True(cleanedUp.WaitOne(60000), "the update did not reach CLEANUP");
            }
            return ended;
        }

        /// <summary>
        /// The data bytes of the package's base file, by address, as the package extracts it.
        /// </summary>
        private Dictionary<uint, byte> PackageBaseBytes()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Process extract = Process.Start(_StandIns.Package, " -d\"" + folder + "\"");
            extract.WaitForExit();
            Assert.Equal(0, extract.ExitCode);
            string baseFile = Directory.GetFiles(folder, "nanoBase,*").Single();
            Dictionary<uint, byte> bytes = new Dictionary<uint, byte>();
            uint upper = 0;
            foreach (string line in File.ReadAllLines(baseFile).Where(l => l.StartsWith(":")))
            {
                int count = Convert.ToInt32(line.Substring(1, 2), 16);
                uint address = Convert.ToUInt32(line.Substring(3, 4), 16);
                int type = Convert.ToInt32(line.Substring(7, 2), 16);
                if (type == 4)
                    upper = Convert.ToUInt32(line.Substring(9, 4), 16) << 16;
                else if (type == 0)
                    for (int i = 0; i < count; i++)
                        bytes[upper + address + (uint)i] = Convert.ToByte(line.Substring(9 + 2 * i, 2), 16);
            }
            Directory.Delete(folder, true);
            Assert.NotEmpty(bytes);
            return bytes;
        }

        [Fact]
        public void AnUpdateRunsThroughItsStagesAndTheFlashThenHoldsThePackage()
        {
            List<FlashUpdater.State> ended = RunUpdate(_StandIns.Package);

            // No bootloader at first (the device runs its application), then the device's
            // configuration, the package, and the base: switched into its bootloader through the
            // application, erased, written and verified. No display, so no display stages.
            Assert.Equal(new[]
                {
                    FlashUpdater.StageT.INITIALIZE,
                    FlashUpdater.StageT.CHECK_IF_BOOTLOADER_NOT_ALREADY_RUNNING,
                    FlashUpdater.StageT.GET_DEVICE_CONFIG,
                    FlashUpdater.StageT.PROCESS_SFX,
                    FlashUpdater.StageT.PROGRAM_BASE_APPLICATION,
                    FlashUpdater.StageT.CLEANUP
                },
                ended.Select(s => s.Stage).ToArray());
            Assert.All(ended, s => Assert.Equal(FlashUpdater.StatusT.SUCCESS, s.StageStatus));
            FlashUpdater.State programmed = ended.Single(s => s.Stage == FlashUpdater.StageT.PROGRAM_BASE_APPLICATION);
            Assert.Equal(FlashUpdater.BootloaderModeT.IDLE_VERIFIED, programmed.BootLoaderMode);
            // The device reports base firmware 2.5; the package's base file is 2.6.
            Assert.Equal(new FlashUpdater.Revision(2, 5), programmed.BaseRevision);
            Assert.Equal(new FlashUpdater.Revision(2, 6), programmed.BaseFileRevision);
            Assert.Equal(FlashUpdater.StatusT.SUCCESS, ended.Last().OverallStatus);

            byte[] flash = File.ReadAllBytes(_StandIns.Image);
            foreach (KeyValuePair<uint, byte> b in PackageBaseBytes())
                Assert.Equal(b.Value, flash[b.Key]);
            // The verified base restarted into its firmware.
            Assert.False(File.Exists(_StandIns.Image + ".isp"));
        }

        [Fact]
        public void APackageThatIsNotAnExeIsRefused()
        {
            string notAnExe = Path.Combine(Path.GetDirectoryName(_StandIns.Image), "update.zip");
            File.Copy(_StandIns.Package, notAnExe, true);

            List<FlashUpdater.State> ended = RunUpdate(notAnExe);

            Assert.Equal(FlashUpdater.StatusT.ERROR_INVALID_SFX_FILE,
                ended.Single(s => s.Stage == FlashUpdater.StageT.PROCESS_SFX).StageStatus);
            Assert.DoesNotContain(ended, s => s.Stage == FlashUpdater.StageT.PROGRAM_BASE_APPLICATION);
            Assert.Equal(FlashUpdater.StatusT.ERROR_INVALID_SFX_FILE, ended.Last().OverallStatus);
        }
    }
}
