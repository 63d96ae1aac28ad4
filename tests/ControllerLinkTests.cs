// tests/Brarara.Tests.csproj references stubs/NanoDevice/NanoDevice.csproj, which copies NanoDevice.exe,
// the stand-in controller, next to the tests.
//
// Tests of the controller link as the program joins it: Project.ControllerCom connected like
// FrmMain.ControllerActions.cs (primary port + "," + Configuration.ConnectionString, Configuration.ConnectionMethod)
// to the stand-in over TCP, and ControllerComSimulator started like FrmMain.ControllerMenus.cs.
// The small program (an Enable block, then an action block that turns on the first flag and loops
// to itself) is built through the FlowChart/block API; if that API settles differently, only
// NewProjectWithProgram needs adjusting.

using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AppUtilities;
using BusinessObjects;
using Xunit;

namespace Brarara.Tests
{
    /// <summary>
    /// Runs stubs/NanoDevice on a free loopback port for one test class.
    /// </summary>
    public class NanoDeviceFixture : IDisposable
    {
        private readonly Process _Device;

        /// <summary>
        /// "127.0.0.1:port", as a connection string's port field.
        /// </summary>
        public string Address { get; private set; }

        public NanoDeviceFixture() : this("0")
        {
        }

        protected NanoDeviceFixture(string arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NanoDevice.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            // A bootloader flag of its own: FlashUpdaterTests' FLASHMAGIC_IMAGE, set in this process, would
            // put this device into its bootloader too while an update runs in parallel.
            start.EnvironmentVariables["FLASHMAGIC_IMAGE"] = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            _Device = Process.Start(start);
            // "NanoDevice listening on 127.0.0.1:<port>"
            string line = _Device.StandardOutput.ReadLine();
            Address = line.Substring(line.LastIndexOf(' ') + 1);
        }

        public void Dispose()
        {
            _Device.Kill();
            _Device.Dispose();
        }
    }

    /// <summary>
    /// stubs/NanoDevice as the memory module.
    /// </summary>
    public sealed class MemoryModuleFixture : NanoDeviceFixture
    {
        public MemoryModuleFixture() : base("0 mm")
        {
        }
    }

    public class ControllerLinkTests : IClassFixture<NanoDeviceFixture>, IDisposable
    {
        private const int Password = 1234;

        private readonly string _Address;
        private readonly Project _Project;
        private string _FlagID;

        public ControllerLinkTests(NanoDeviceFixture device)
        {
            ShippedFiles.Use();
            _Address = device.Address;
            _Project = NewProjectWithProgram(out _FlagID);
        }

        public void Dispose()
        {
            // The stand-in serves one client at a time.
            _Project.ControllerCom.Disconnect();
            _Project.Dispose();
        }

        /// <summary>
        /// A new project with one flowchart: Enable, then "turn on" the first flag, looping.
        /// </summary>
        private static Project NewProjectWithProgram(out string flagID)
        {
            Project project = new Project(Modes.NewMode);
            Assert.True(project.New());
            // As DlgConfig: the first base unit of the hardware catalogue.
            project.Configuration.BaseID = project.ConfigurationDS.BrararaModule
                .First(row => row.TypeID == (int)ModuleTypes.Base).HardwareID;
            project.LoadBaseUnitConfiguration(true);

            DataRowView flag = project.DataItemView(DITypes.DIFLAG)[0];
            flagID = (string)flag["Logical_ID"];
            string token = new ExpressionOperand(project, DITypes.DIFLAG, DataItem.GetLogicalIndex(flag),
                ExpressionOperand.ParamTypes.None, new ErrorList()).GetToken();

            FlowChart chart = project.AddFlowChart("Main", ChartTypes.Flowchart, false);
            EnableBlock enable = new EnableBlock(chart);
            enable.Row = 0;
            enable.Col = 0;
            enable.Number = 0;
            chart.AddBlock(enable, true);
            ControlBlock turnOn = new ControlBlock(chart);
            turnOn.Row = 1;
            turnOn.Col = 0;
            turnOn.Number = 1;
            turnOn.SetExpressionStr("ActionList(Action(TurnOn," + token + "))");
            Assert.True(turnOn.StringToExpression());
            chart.AddBlock(turnOn, true);
            enable.UpdateConnection(ConnectionTypes.Out, turnOn);
            turnOn.UpdateConnection(ConnectionTypes.Out, turnOn);
            return project;
        }

        /// <summary>
        /// As FrmMain.ControllerActions.cs ConnectToNano.
        /// </summary>
        private ControllerComBase Connect()
        {
            ControllerComBase com = _Project.ControllerCom;
            Assert.IsType<ControllerComSerial>(com);
            Assert.True(com.Connect(_Address + "," + _Project.Configuration.ConnectionString, _Project.Configuration.ConnectionMethod),
                string.Join("; ", com.Errors));
            return com;
        }

        /// <summary>
        /// Compiles against the controller's newest schema (FrmMain.ControllerMenus.cs) and downloads.
        /// </summary>
        private CompileBuffer Download(ControllerComBase com)
        {
            Assert.True(com.QueryRevision());
            Assert.True(_Project.CompileAll(com.Revision.SchemaMaximum, false));
            Assert.True(com.SetRunMode(DeviceModes.Stopped));
            Assert.True(com.DownloadProject(_Project.CompileBuffer), string.Join("; ", com.Errors));
            return _Project.CompileBuffer;
        }

        [Fact]
        public void QueriesStatusRevisionAndConfiguration()
        {
            ControllerComBase com = Connect();

            Assert.True(com.Connected);
            Assert.Equal(DeviceType.nanoLC, com.ConnectedDevice);
            Assert.True(com.QueryStatus());
            Assert.False(com.Status.Locked);
            Assert.True(com.QueryRevision());
            Assert.Equal(2, com.Revision.BaseFwMajorRev);
            Assert.Equal(5, com.Revision.BaseFwMinorRev);
            Assert.True(com.Revision.SchemaMinimum <= com.Revision.SchemaMaximum);
            Assert.True(com.QueryConfig());
            Assert.True(Project.IsBinarySchemaValid(com.ProjectInfo.BinarySchema));
            Assert.NotNull(com.Configuration);
        }

        [Fact]
        public void UploadGivesBackTheDownloadedProject()
        {
            ControllerComBase com = Connect();
            _Project.Configuration.Modbus.Node = 7;
            CompileBuffer compiled = Download(com);

            CompileBuffer uploaded = new CompileBuffer(4000);
            Assert.True(com.UploadProject(uploaded));
            Assert.Equal(compiled.ByteBuffer, uploaded.ByteBuffer);

            Assert.True(com.QueryHashValue());
            Assert.True(com.ProjectHash.Equals(compiled.Hash));
            Assert.True(com.QueryConfig());
            Assert.False(com.ProjectInfo.IsNullProject);
            Assert.Equal(compiled.ByteBuffer[0], com.ProjectInfo.BinarySchema);
            // The configuration read back is the one that went down.
            Assert.Equal(7, com.Configuration.Modbus.Node);
            Assert.Equal(_Project.Configuration.LocalDIO.Direction, com.Configuration.LocalDIO.Direction);
        }

        [Fact]
        public void RunAndStopShowInTheStatus()
        {
            ControllerComBase com = Connect();
            Download(com);

            Assert.True(com.SetRunMode(DeviceModes.Running));
            Assert.True(com.QueryStatus());
            Assert.Equal(DeviceModes.Running, com.Status.Mode);

            Assert.True(com.SetRunMode(DeviceModes.Stopped));
            Assert.True(com.QueryStatus());
            Assert.Equal(DeviceModes.Stopped, com.Status.Mode);
        }

        [Fact]
        public void LockChangeWithAWrongPasswordIsRefused()
        {
            ControllerComBase com = Connect();
            Assert.True(com.SetPasswords(Password));
            Assert.True(com.SetLockMode(Password, 0, DeviceStatus.LockMode.Lock));
            try
            {
                com.Errors.ResetErrors();
                Assert.False(com.SetLockMode(Password + 1, 0, DeviceStatus.LockMode.UnLock));
                Assert.True(com.Errors.HasErrors);
                Assert.True(com.QueryStatus());
                Assert.True(com.Status.Locked);
            }
            finally
            {
                Assert.True(com.SetLockMode(Password, 0, DeviceStatus.LockMode.UnLock));
                Assert.True(com.SetPasswords(0));
            }
        }

        [Fact]
        public void SimulatorRunsTheProgramAndShowsTheFlagItSet()
        {
            // As FrmMain.ControllerMenus.cs (simulator on).
            App.Config_SimulatorScanInterval = 20;
            Assert.True(_Project.CompileAll(false));
            _Project.SelectedDeviceType = DeviceType.nanoSimulator;
            _Project.Simulator.Initialize(App.Config_SimulatorScanInterval);
            ControllerComBase com = _Project.ControllerCom;
            Assert.IsType<ControllerComSimulator>(com);
            try
            {
                Assert.True(com.Connect(String.Empty, ConnectMethod.Simulator));
                Assert.True(com.SetRunMode(DeviceModes.Running));
                for (int wait = 0; wait < 100 && _Project.Simulator.ScanCount < 3; wait++)
                    Thread.Sleep(20);
                Assert.True(com.QueryStatus());
                Assert.Equal(DeviceModes.Running, com.Status.Mode);

                // The monitor's table: DebugTableColumns.
                DataTable items = new DataTable();
                foreach (string column in new[] { "Logical_ID", "Tag_Name", "Type", "DIType", "SubType", "DISubType", "Value", "Preset" })
                    items.Columns.Add(column, typeof(object));
                items.Rows.Add(_FlagID, "", "", DITypes.DIFLAG, "", DISubTypes.None, "", "");
                Assert.True(com.SelectActiveDataItems(items));
                Assert.True(com.QueryActiveDataItems(items));
                Assert.Equal("On", ((string)items.Rows[0][(int)DebugTableColumns.Value]).Trim());

                Assert.True(com.SetRunMode(DeviceModes.Stopped));
                Assert.True(com.QueryStatus());
                Assert.Equal(DeviceModes.Stopped, com.Status.Mode);
            }
            finally
            {
                com.Disconnect();
                _Project.Simulator.Terminate();
            }
        }
    }
}
