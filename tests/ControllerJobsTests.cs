/*
 * Exercises controller jobs and the simulator by driving the main window's own event handlers,
 * which are invoked through reflection. A device fixture and a memory module fixture each supply
 * an address. Each test first prepares the device or a saved project with the helpers and then
 * hands a job to OnWindowThread, which shows FrmMain on its own thread and runs the job there.
 * Modal dialogs block that thread, so each answer is queued beforehand with When, whose timer
 * ticks inside the dialog's loop. Any failure from the job, an answer or the thread's message loop
 * is kept in _Failure, and OnWindowThread and WaitFor assert on it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;
using DataAccessLayer;
using TELRITRO.Brarara;
using Xunit;

namespace Brarara.Tests
{
    /// <summary>
    /// The controller jobs (connection wizard at start-up, clear, upload, download and go, monitor,
    /// run and stop, set and force, lock and password, date and time, memory module download and
    /// upload) against stubs/NanoDevice, and the simulator, driven through the main window's own
    /// handlers under Xvfb. The program's modal dialogs are answered from a timer that runs in
    /// their message loop, as a user would answer them.
    /// </summary>
    [Collection("FrmMain")]
    public class ControllerJobsTests : IClassFixture<NanoDeviceFixture>, IClassFixture<MemoryModuleFixture>, IDisposable
    {
        /// <summary>
        /// Covers public and non-public members, both instance and static, so one set of flags
        /// reaches private handlers, private fields and static resource properties; Field and Call
        /// add DeclaredOnly to it.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Addresses from the two fixtures: the first is used to connect to the device and as the
        /// primary port, the second is written to the preferences as the memory module's location.
        /// </summary>
        private readonly string _Address, _MemoryModule;
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own uniquely named
        /// temporary folder for the projects it saves.
        /// </summary>
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds the first exception seen from the window thread, a dialog answer or
        /// Application.ThreadException; every writer uses ?? so later failures never replace it.
        /// </summary>
        private Exception _Failure;

        public ControllerJobsTests(NanoDeviceFixture device, MemoryModuleFixture memoryModule)
        {
            // Prepares the shipped files before anything reads App's preferences or data.
            ShippedFiles.Use();
            _Address = device.Address;
            _MemoryModule = memoryModule.Address;
            // Created here so SaveProjectWithProgram and the register test can write their project
            // files into it.
            Directory.CreateDirectory(_Folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so the saved projects go with the folder.
            Directory.Delete(_Folder, true);
        }

        [Fact]
        public void StartupConnectClearsTheControllerThenOffersANewProjectForIt()
        {
            // Leaves a project on the controller, so the wizard's first connection lands on its
            // HasProject page.
            DownloadToDevice(NewProjectWithProgram());
            // Each answer queued below is registered inside the answer to the dialog before it, so
            // its timer only starts once that earlier dialog is showing, and the answers keep the
            // order the dialogs appear in.
            OnWindowThread(main =>
            {
                // The start-up dialog's Connect reads its port from this preference.
                UsePrimaryPort(_Address);
                // The wizard shows once its connection attempt is over.
                App.DisableDoEvents = true;
                // Connect; the wizard finds the project; Utilities > Clear, confirmed.
                bool noProject = false;
                // Queued before anything opens the dialog; FrmMain shows the start-up dialog
                // itself when it opens.
                When("DlgStartup", startup => Call(startup, "btnConnect_Click", null, EventArgs.Empty));
                When("DlgNanoConnectionManager", wizard =>
                {
                    // The page the wizard picked is read from its private field as text.
                    Assert.Equal("HasProject", Field(wizard, "_CurrentTab").ToString());
                    // The last button of the utilities dialog is the one used to clear the
                    // controller; the message box that follows is confirmed on the next line.
                    When("DlgNanoUtilities", utilities => utilities.Controls.OfType<Button>().Last().PerformClick());
                    When("MessageBoxForm", box => box.DialogResult = DialogResult.OK);
                    // Then the start-up dialog again: Connect; no project now, so the wizard
                    // offers a new one (its Finish), which the configuration dialog starts.
                    When("DlgStartup", startup =>
                    {
                        When("DlgNanoConnectionManager", next =>
                        {
                            // The finding goes into a flag and is asserted after the job, with its
                            // own message; the wizard is finished either way, so the test can go
                            // on.
                            noProject = Field(next, "_CurrentTab").ToString() == "NoProject"
                                && ((Button)Field(next, "btnFinish")).Enabled && !((Button)Field(next, "btnNext")).Enabled;
                            // Finish on the no-project page leads to the configuration dialog,
                            // which is answered next.
                            Call(next, "btnFinish_Click", null, EventArgs.Empty);
                        });
                        When("DlgConfig", config =>
                        {
                            // The first base unit of the catalogue, the stand-in's.
                            ((ComboBox)Field(config, "cboBase")).SelectedIndex = 0;
                            // OK in the configuration dialog creates the project that the main
                            // window then holds.
                            Call(config, "btnOK_Click", null, EventArgs.Empty);
                        });
                        // This Connect runs only after the answers above are queued, because it is
                        // what opens the wizard for the second time.
                        Call(startup, "btnConnect_Click", null, EventArgs.Empty);
                    });
                    // Opening the utilities dialog from the wizard starts the whole chain of
                    // answers queued above.
                    Call(wizard, "btnNanoUtilities_Click", null, EventArgs.Empty);
                });

                // WaitFor pumps the message loop until the main window holds a project, which
                // happens only after the configuration dialog's OK.
                Project project = (Project)WaitFor(() => Field(main, "_Project"));
                Assert.True(noProject, "The wizard shows its no-project page and offers New Project.");
                // A new project starts with one chart, named Flowchart1.
                Assert.Equal("Flowchart1", Assert.Single(project.FlowCharts).Name);
            });
        }

        [Fact]
        public void StartupConnectUploadsTheControllersProject()
        {
            // Configuration the image carries: an analog output's mode and the local I/O directions.
            Project sent = NewProjectWithProgram();
            // A non-default analog mode and direction mask, so the checks after the upload show
            // that the configuration came from the controller's image.
            sent.Configuration.AnalogOut[0].Mode = DeviceConfig.AnalogModes.Voltage_0_10;
            sent.Configuration.LocalDIO.Direction = 0x0F;
            // The image's configuration is the one sent here; DownloadToDevice disposes of the
            // project once the download is done.
            DownloadToDevice(sent);
            OnWindowThread(main =>
            {
                UsePrimaryPort(_Address);
                // The wizard shows once its connection attempt is over.
                App.DisableDoEvents = true;
                When("DlgStartup", startup => Call(startup, "btnConnect_Click", null, EventArgs.Empty));
                When("DlgNanoConnectionManager", wizard =>
                {
                    // On the HasProject page the wizard's Next button offers the upload.
                    Assert.Equal("Upload", ((Button)Field(wizard, "btnNext")).Text);
                    Call(wizard, "btnNext_Click", null, EventArgs.Empty);
                });
                // Confirms the message box that comes after the upload.
                When("MessageBoxForm", box => box.DialogResult = DialogResult.OK);
                // The flowchart manager opens the uploaded project's first chart.
                When("DlgFlowChartManager", OpenFirstChart);

                // One open chart window marks the point where the upload and the flowchart manager
                // are done.
                Project project = (Project)WaitFor(() => main.MdiChildren.Length == 1 ? Field(main, "_Project") : null);
                FlowChart chart = Assert.Single(project.FlowCharts);
                Assert.Equal("Main", chart.Name);
                Assert.Equal(2, chart.Blocks.Count);
                Assert.Equal(DeviceConfig.AnalogModes.Voltage_0_10, project.Configuration.AnalogOut[0].Mode);
                // The value is given as 0x0FUL so that it is compared with Direction as an
                // unsigned long.
                Assert.Equal(0x0FUL, project.Configuration.LocalDIO.Direction);
            });
        }

        [Fact]
        public void UpdateFirmwareFromTheWizardFirstBacksUpTheControllersProject()
        {
            // The file the firmware update writes its backup to; it is deleted first, so finding
            // it afterwards proves that this run wrote it.
            string backup = App.PreferencesPath + "\\flashprojbackup.nano";
            File.Delete(backup);
            // Two charts, so that the check on the backup also proves their order.
            DownloadToDevice(NewProjectWithProgram("Main", "Pump"));
            OnWindowThread(main =>
            {
                UsePrimaryPort(_Address);
                // The wizard shows once its connection attempt is over.
                App.DisableDoEvents = true;
                // Connect; Utilities > Update firmware; the flash dialog (after the backup) is
                // closed unstarted, the wizard cancelled and the start-up dialog left with Exit.
                When("DlgStartup", startup => Call(startup, "btnConnect_Click", null, EventArgs.Empty));
                When("DlgNanoConnectionManager", wizard =>
                {
                    // The first button of the utilities dialog starts the firmware update; the
                    // flash dialog that opens after the backup is cancelled without starting.
                    When("DlgNanoUtilities", utilities => utilities.Controls.OfType<Button>().First().PerformClick());
                    // Cancelling the flash dialog leaves the controller's firmware as it was.
                    When("DlgNanoFlashManager", flash => flash.DialogResult = DialogResult.Cancel);
                    // Opening the utilities dialog starts the backup and then the flash dialog
                    // answered on the line above.
                    Call(wizard, "btnNanoUtilities_Click", null, EventArgs.Empty);
                    // Queued before the wizard is cancelled, because the cancel brings the
                    // start-up dialog back; its Exit closes the main window.
                    When("DlgStartup", startup => Call(startup, "btnExit_Click", null, EventArgs.Empty));
                    Call(wizard, "btnCancel_Click", null, EventArgs.Empty);
                });
                // The job only ends once Exit has disposed of the main window.
                WaitFor(() => main.IsDisposed ? main : null);
            });

            // Checked after the window thread has ended, on the test's own thread.
            Assert.True(File.Exists(backup), "No backup was written before the flash dialog.");
            // The backup is loaded as an existing project; if it has load errors, they become the
            // failure message.
            using (Project project = new Project(Modes.Existing))
            {
                project.FileName = backup;
                project.Load();
                Assert.False(project.Errors, string.Join("\n", project.ErrorList));
                Assert.Equal(new[] { "Main", "Pump" }, project.FlowCharts.Select(chart => chart.Name));
            }
        }

        [Fact]
        public void DownloadAndGoThenTheMonitorShowsSetsAndForcesItems()
        {
            // The saved project has one chart, Main, made of an Enable block followed by a looping
            // control block that turns on the first flag.
            string file = SaveProjectWithProgram();
            OnWindowThread(main =>
            {
                OpenProject(main, file);
                Project project = (Project)Field(main, "_Project");
                UsePrimaryPort(_Address);

                // Download and Go downloads the project, runs it and opens the monitor, which the
                // main window keeps in _MonitorForm.
                Call(main, "mnuDownloadAndGo_Click", null, EventArgs.Empty);
                Form monitor = (Form)Field(main, "_MonitorForm");
                Assert.NotNull(monitor);
                Assert.Equal(DeviceModes.Running, project.ControllerCom.Status.Mode);
                // The run state also shows in the tooltip of the status bar's NanoRunStatus item.
                Assert.Equal(Resource("ToolTip_nanoStatus_Run_Running"), ((StatusStrip)Field(main, "StatusBar")).Items["NanoRunStatus"].ToolTipText);
                // EasyTrac traces the chart: the stand-in reports it disabled (it runs no program).
                Assert.Equal("Main - Disabled", Assert.Single(main.MdiChildren).Text);

                // Controller > Stop, and Run again, while monitoring.
                Call(main, "mnuStop_Click", null, EventArgs.Empty);
                // Stop takes effect on the controller; checked through the main window's link,
                // which stays connected while monitoring.
                Assert.Equal(DeviceModes.Stopped, project.ControllerCom.Status.Mode);
                // While stopped, Run is enabled in the Controller menu.
                Assert.True(((ToolStripMenuItem)Field(main, "mnuRun")).Enabled);
                Call(main, "mnuRun_Click", null, EventArgs.Empty);
                Assert.Equal(DeviceModes.Running, project.ControllerCom.Status.Mode);

                // The chart's flag, off (the stand-in runs no program); Turn On from the grid's menu.
                DataGridView grid = (DataGridView)Field(monitor, "dgvFlowchart");
                // Calling the monitor's timer handler directly, with a null sender and null
                // arguments, refreshes the grid at once instead of waiting for its timer.
                Call(monitor, "AutoQueryTimerTick", null, null);
                // Column 0 of the grid holds the item's name and column 4 holds its value text,
                // padded, which is why the values are trimmed.
                Assert.Equal("FLG-000", grid[0, 0].Value);
                // The expected texts come from the program's own resources, so the checks do not
                // depend on the language in use.
                Assert.Equal(Resource("DataItem_BitText_OFF"), ((string)grid[4, 0].Value).Trim());
                // Turns the flag on through the grid's context menu, then the next refresh reads
                // it back from the controller.
                ClickGridMenu(monitor, grid, Resource("Debug_TurnOn"));
                Call(monitor, "AutoQueryTimerTick", null, null);
                Assert.Equal(Resource("DataItem_BitText_ON"), ((string)grid[4, 0].Value).Trim());

                // Force Off: the Forces tab lists the item (Mono's grid fills only with its
                // columns bound from the start).
                ClickGridMenu(monitor, grid, Resource("Debug_ForceOff"));
                ((TabControl)Field(monitor, "tabControlMain")).SelectedIndex = 2;
                // The Forces tab, index 2, lists the forced flag with its forced value.
                DataGridView forces = (DataGridView)Field(monitor, "dgvForces");
                Assert.Equal("FLG-000", forces[0, 0].Value);
                Assert.Equal(Resource("DataItem_BitText_OFF"), ((string)forces[4, 0].Value).Trim());

                // Controller > Stop monitoring closes the monitor and the link.
                Call(main, "mnuMonitor_Click", null, EventArgs.Empty);
                // Stopping clears the monitor field and disconnects the project's link.
                Assert.Null(Field(main, "_MonitorForm"));
                Assert.False(project.ControllerCom.Connected);
            });
        }

        [Fact]
        public void TheMonitorShowsARegistersNumberAndSetsAndZeroesItOnTheController()
        {
            // The chart also counts R-01 up, an integer register (the subtype a block's prompt gives it).
            string file = Path.Combine(_Folder, "Count.ztart");
            // Built like the other tests' project, with the register's subtype set before the
            // token for it is made.
            using (Project project = NewProjectWithProgram())
            {
                // Register 1 is set to the integer subtype, so the grid shows it as a whole
                // number.
                project.GetDataItem(DITypes.Register, 1).SetSubType(DISubTypes.Integer);
                // The register's token is built the same way NewProjectWithProgram builds the
                // flag's token.
                string register = new ExpressionOperand(project, DITypes.Register, 1, ExpressionOperand.ParamTypes.None, new ErrorList()).GetToken();
                // Row 1, column 0 of the first chart is the control block that
                // NewProjectWithProgram placed there.
                BlockBase control = project.FlowCharts[0].BlockReferenceForAddress(1, 0);
                // Adds a second action before the list closes: ActionList(Action(TurnOn,flag))
                // becomes ActionList(Action(TurnOn,flag),Action(Incr,register)).
                control.SetExpressionStr(control.ExpressionStr.Replace("))", "),Action(Incr," + register + "))"));
                // The new expression string must parse back into an expression before the project
                // is saved.
                Assert.True(control.StringToExpression());
                project.FileName = file;
                project.Save();
                Assert.False(project.Errors);
            }
            OnWindowThread(main =>
            {
                OpenProject(main, file);
                UsePrimaryPort(_Address);
                Call(main, "mnuDownloadAndGo_Click", null, EventArgs.Empty);
                Form monitor = (Form)Field(main, "_MonitorForm");
                DataGridView grid = (DataGridView)Field(monitor, "dgvFlowchart");
                Call(monitor, "AutoQueryTimerTick", null, null);
                // The register's row is looked up by its name, and Single fails if the grid lists
                // it more than once.
                int row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "R-01").Index;
                // The first read shows the register at 0.
                Assert.Equal("0", ((string)grid[4, row].Value).Trim());

                // Set Value 42, typed and entered in the value dialog, then Zero Value: the
                // controller's item, read back by the grid, holds each.
                When("DlgEnterDebugValue", dialog =>
                {
                    // The text box sits inside the dialog's constant-entry panel, so it is reached
                    // through that panel's private field.
                    object panel = Field(dialog, "pnlConstantEntry");
                    TextBox value = (TextBox)Field(panel, "txtValue");
                    value.Text = "42";
                    // Pressing Return in the text box enters the value; the handler is called with
                    // the text box as its sender.
                    Call(panel, "TxtValueKeyDown", value, new KeyEventArgs(Keys.Return));
                });
                // The answer above is queued before the menu click that opens the value dialog.
                ClickGridMenu(monitor, grid, Resource("Debug_SetValue"), row);
                Call(monitor, "AutoQueryTimerTick", null, null);
                Assert.Equal("42", ((string)grid[4, row].Value).Trim());
                // Zero Value needs no dialog and takes effect straight away.
                ClickGridMenu(monitor, grid, Resource("Debug_ZeroValue"), row);
                Call(monitor, "AutoQueryTimerTick", null, null);
                Assert.Equal("0", ((string)grid[4, row].Value).Trim());
                // Stops monitoring so the job ends with the link closed.
                Call(main, "mnuMonitor_Click", null, EventArgs.Empty);
            });
        }

        [Fact]
        public void LockWithANewPasswordUnlockAndSetTheClock()
        {
            // Stops the controller and clears its project before this test.
            ClearDevice();
            string file = SaveProjectWithProgram();
            OnWindowThread(main =>
            {
                OpenProject(main, file);
                Project project = (Project)Field(main, "_Project");
                UsePrimaryPort(_Address);

                // Lock/Unlock cancelled at its password dialog closes the link it opened.
                When("DlgSetNanoPassword", dialog => Call(dialog, "btnCancel_Click", null, EventArgs.Empty));
                // Cancelling at the password dialog must still close the link that the job opened.
                Call(main, "mnuLockUnlock_Click", null, EventArgs.Empty);
                Assert.False(project.ControllerCom.Connected);

                // No password yet: Lock/Unlock asks for a new one, sets it and locks.
                When("DlgSetNanoPassword", dialog =>
                {
                    ((TextBox)Field(dialog, "txtNewPassword")).Text = "1234";
                    ((TextBox)Field(dialog, "txtNewPasswordConfirm")).Text = "1234";
                    Call(dialog, "btnOK_Click", null, EventArgs.Empty);
                });
                When("MessageBoxForm", box => box.DialogResult = DialogResult.OK);
                Call(main, "mnuLockUnlock_Click", null, EventArgs.Empty);
                // Device opens its own link, so the lock state is read independently of the main
                // window's link.
                DeviceStatus status = Device(com => { Assert.True(com.QueryStatus()); return com.Status; });
                Assert.True(status.Locked);
                // The password is read back as a number and compared with the digits typed in.
                Assert.Equal(1234, (int)status.Password);

                // Once the controller is locked, Lock/Unlock asks for the current password through
                // a different dialog.
                When("DlgGetNanoPassword", dialog => Call(dialog, "btnCancel_Click", null, EventArgs.Empty));
                Call(main, "mnuLockUnlock_Click", null, EventArgs.Empty);
                Assert.False(project.ControllerCom.Connected);

                // Lock/Unlock again takes that password and unlocks.
                When("DlgGetNanoPassword", dialog =>
                {
                    ((TextBox)Field(dialog, "txtPassword")).Text = "1234";
                    Call(dialog, "btnOK_Click", null, EventArgs.Empty);
                });
                When("MessageBoxForm", box => box.DialogResult = DialogResult.OK);
                Call(main, "mnuLockUnlock_Click", null, EventArgs.Empty);
                Assert.False(Device(com => { Assert.True(com.QueryStatus()); return com.Status; }).Locked);

                // Set Password: Return before the current code is checked sets nothing.
                When("DlgSetNanoPassword", dialog =>
                {
                    // The dialog's KeyDown handler is called with the dialog itself as the sender,
                    // before any current code has been checked.
                    Call(dialog, "DlgSetNanoPassword_KeyDown", dialog, new KeyEventArgs(Keys.Return));
                    Call(dialog, "btnCancel_Click", null, EventArgs.Empty);
                });
                Call(main, "mnuSetPassword_Click", null, EventArgs.Empty);
                // The password is still the one set earlier, so the Return did nothing.
                Assert.Equal(1234, (int)Device(com => { Assert.True(com.QueryStatus()); return com.Status; }).Password);

                // Set Date/Time: the dialog shows the controller's clock; OK sets the one chosen.
                DateTime chosen = new DateTime(2030, 5, 6, 7, 8, 9);
                // The calendar and the time picker are both set to the same value before OK.
                When("DlgSetNanoDateTime", dialog =>
                {
                    ((MonthCalendar)Field(dialog, "datePicker")).SelectionStart = chosen;
                    ((DateTimePicker)Field(dialog, "timePicker")).Value = chosen;
                    Call(dialog, "btnOK_Click", null, EventArgs.Empty);
                });
                Call(main, "mnuSetDateTime_Click", null, EventArgs.Empty);
                DateTime clock = Device(com => { Assert.True(com.QueryDateTime()); return com.ControllerDateTime; });
                // A 30-second window leaves room for the controller's clock to move on between
                // being set and being read.
                Assert.InRange(clock, chosen, chosen.AddSeconds(30));
            });
            // Runs after the window thread has ended; it sets the passwords to 0 again.
            Device(com => com.SetPasswords(0));
        }

        [Fact]
        public void SimulatorPanelRunsTheProgramAndShowsAForcedValue()
        {
            string file = SaveProjectWithProgram();
            OnWindowThread(main =>
            {
                OpenProject(main, file);
                Project project = (Project)Field(main, "_Project");

                // Controller > Simulator: the monitor with the simulator panel.
                Call(main, "mnuSimulator_Click", null, EventArgs.Empty);
                Form monitor = (Form)Field(main, "_MonitorForm");
                UserControl panel = (UserControl)Field(monitor, "SimulatorControl");
                Assert.Equal(Resource("Controller_MonitorMenu_StopMonitoring"), ((ToolStripMenuItem)Field(main, "mnuMonitor")).Text);
                // While simulating, Download is disabled and Run is enabled.
                Assert.False(((ToolStripMenuItem)Field(main, "mnuDownload")).Enabled);
                Assert.True(((ToolStripMenuItem)Field(main, "mnuRun")).Enabled);

                // The panel's Start: its buttons, the Controller menu and the status bar follow
                // the simulator.
                ToolStripItem runStatus = ((StatusStrip)Field(main, "StatusBar")).Items["NanoRunStatus"];
                // The panel's Start and Stop react to MouseDown, so their handlers are called with
                // null arguments.
                Call(panel, "btnStart_MouseDown", null, null);
                Assert.True(((Button)Field(panel, "btnStop")).Enabled);
                Assert.False(((Button)Field(panel, "btnStart")).Enabled);
                Assert.False(((ToolStripMenuItem)Field(main, "mnuRun")).Enabled);
                Assert.True(((ToolStripMenuItem)Field(main, "mnuStop")).Enabled);
                Assert.Equal(Resource("ToolTip_nanoStatus_Run_Running"), runStatus.ToolTipText);
                // Waits at most 200 times 20 ms, four seconds in all, for the simulator to
                // complete three scans.
                for (int wait = 0; wait < 200 && project.Simulator.ScanCount < 3; wait++)
                    Thread.Sleep(20);

                DataGridView grid = (DataGridView)Field(monitor, "dgvFlowchart");
                Call(monitor, "AutoQueryTimerTick", null, null);
                // After three scans the program has turned the flag on; the simulator's grid shows
                // the literal texts On and Off.
                Assert.Equal("On", ((string)grid[4, 0].Value).Trim());

                // Forced off, the item shows off although the program keeps turning it on.
                ClickGridMenu(monitor, grid, Resource("Debug_ForceOff"));
                // Gives the simulator time to apply the force before the grid is read.
                Thread.Sleep(100);
                Call(monitor, "AutoQueryTimerTick", null, null);
                Assert.Equal("Off", ((string)grid[4, 0].Value).Trim());

                // Stop re-enables Start and Run and switches the status tooltip to stopped.
                Call(panel, "btnStop_MouseDown", null, null);
                Assert.True(((Button)Field(panel, "btnStart")).Enabled);
                Assert.True(((ToolStripMenuItem)Field(main, "mnuRun")).Enabled);
                Assert.Equal(Resource("ToolTip_nanoStatus_Run_Stopped"), runStatus.ToolTipText);

                // Controller > Simulator again leaves it.
                Call(main, "mnuSimulator_Click", null, EventArgs.Empty);
                Assert.Null(Field(main, "_MonitorForm"));
                Assert.True(((ToolStripMenuItem)Field(main, "mnuDownload")).Enabled);
            });
        }

        [Fact]
        public void SimulatorModulePanelShowsItsAnalogOutputs()
        {
            using (Project project = NewProjectWithProgram())
            {
                // Slot 1 holds a module with two analog outputs, AO-3 and AO-4; the simulator put 7 out on AO-4.
                DeviceConfig.ModuleConfig module = project.Configuration.ModuleConfigList[ModuleTypes.IOSlot1];
                // Two analog outputs numbered from 3 give AO-3 and AO-4.
                module.Count[DITypes.DIAOUT] = 2;
                module.FirstIndex[DITypes.DIAOUT] = 3;
                // The simulator must be initialized before its I/O exchange is written to.
                project.Simulator.Initialize(App.Config_SimulatorScanInterval);
                // Index 4 is AO-4, the module's second output.
                project.Simulator.IOExchange.AnalogOutputs[4] = 7;
                // The panel's type is found by name in the program's assembly, and Activator
                // builds it with the project, the slot and the exchange.
                Type type = typeof(FrmMain).Assembly.GetType("TELRITRO.Brarara.SimulatorUI_IOModule");
                using (UserControl panel = (UserControl)Activator.CreateInstance(type, project, ModuleTypes.IOSlot1, project.Simulator.IOExchange))
                {
                    // UpdateUI copies the exchange's values into the panel's points.
                    Call(panel, "UpdateUI");
                    AnalogIOPoint[] points = panel.Controls.OfType<AnalogIOPoint>().ToArray();
                    Assert.Equal(2, points.Length);
                    // points[1] is AO-4, and its last label shows the value written to it.
                    Assert.Equal("7", points[1].Controls.OfType<Label>().Last().Text);
                }
                // The simulator is terminated after the panel has been disposed of.
                project.Simulator.Terminate();
            }
        }

        [Fact]
        public void MemoryModuleDownloadThenUploadReplacesTheProjectWithTheModules()
        {
            string file = SaveProjectWithProgram();
            OnWindowThread(main =>
            {
                OpenProject(main, file);
                Project opened = (Project)Field(main, "_Project");
                // The memory module's address goes under the User.Communications prefix;
                // OnWindowThread restores the preferences afterwards.
                App.Preferences[pt.User].Prefix = "User.Communications";
                App.Preferences[pt.User].UpdateDataElement("Memory", _MemoryModule);
                string message = null;
                // The same answer is used for both message boxes; it records each box's text so
                // the message can be checked.
                Action<Form> answer = box =>
                {
                    message = (string)Field(box, "msgbox_text");
                    box.DialogResult = DialogResult.OK;
                };

                When("MessageBoxForm", answer);
                Call(main, "mnuMemoryModuleDownload_Click", null, EventArgs.Empty);
                Assert.Equal(Resource("Controller_MM_DownloadOK"), message);

                // Upload: the module's project replaces the open one, then the flowchart manager.
                message = null;
                // Each When answers only one dialog, so the message box after the upload needs an
                // answer queued again.
                When("MessageBoxForm", answer);
                When("DlgFlowChartManager", OpenFirstChart);
                Call(main, "mnuMemoryModuleUpload_Click", null, EventArgs.Empty);
                Project project = (Project)WaitFor(() => main.MdiChildren.Length == 1 ? Field(main, "_Project") : null);
                Assert.Equal(Resource("Controller_MM_UploadOK"), message);
                // The upload puts a new project in place of the one that was open.
                Assert.NotSame(opened, project);
                FlowChart chart = Assert.Single(project.FlowCharts);
                Assert.Equal("Main", chart.Name);
                Assert.Equal(2, chart.Blocks.Count);
            });
        }

        #region Helpers

        /// <summary>
        /// A new project with flowcharts of those names ("Main" when none are given), each: Enable,
        /// then "turn on" the first flag, looping.
        /// </summary>
        private static Project NewProjectWithProgram(params string[] charts)
        {
            // A new project that must initialize, before its preferences and base unit are set.
            Project project = new Project(Modes.NewMode);
            Assert.True(project.New());
            // The project's preferences are read from the default project preferences file in the
            // preferences folder.
            project.Preferences = App.Preferences[pt.User].PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);
            // The base unit is the first catalogue row whose type is Base.
            project.Configuration.BaseID = project.ConfigurationDS.BrararaModule
                .First(row => row.TypeID == (int)ModuleTypes.Base).HardwareID;
            project.LoadBaseUnitConfiguration(true);

            // The first row of the flag view; its logical index gives the operand that the control
            // block turns on.
            DataRowView flag = project.DataItemView(DITypes.DIFLAG)[0];
            string token = new ExpressionOperand(project, DITypes.DIFLAG, DataItem.GetLogicalIndex(flag),
                ExpressionOperand.ParamTypes.None, new ErrorList()).GetToken();
            // With no names given, a single chart named Main is built.
            foreach (string name in charts.Length > 0 ? charts : new[] { "Main" })
            {
                FlowChart chart = project.AddFlowChart(name, ChartTypes.Flowchart, false);
                EnableBlock enable = new EnableBlock(chart);
                enable.Row = 0;
                enable.Col = 0;
                // Enable is block 0 at row 0; the control block is block 1 at row 1, column 0, the
                // place the register test looks it up.
                enable.Number = 0;
                chart.AddBlock(enable, true);
                ControlBlock turnOn = new ControlBlock(chart);
                turnOn.Row = 1;
                turnOn.Col = 0;
                turnOn.Number = 1;
                // The expression string must parse into an expression before the block is added.
                turnOn.SetExpressionStr("ActionList(Action(TurnOn," + token + "))");
                Assert.True(turnOn.StringToExpression());
                chart.AddBlock(turnOn, true);
                // Enable leads to the control block, and the control block's Out goes back to
                // itself, so the chart loops on turning the flag on.
                enable.UpdateConnection(ConnectionTypes.Out, turnOn);
                turnOn.UpdateConnection(ConnectionTypes.Out, turnOn);
            }
            return project;
        }

        private string SaveProjectWithProgram()
        {
            // A fixed name, since each test has its own folder.
            string file = Path.Combine(_Folder, "Line.ztart");
            using (Project project = NewProjectWithProgram())
            {
                project.FileName = file;
                project.Save();
                Assert.False(project.Errors);
            }
            return file;
        }

        /// <summary>
        /// As the connection wizard connects (its own link, the port field an address).
        /// </summary>
        private T Device<T>(Func<ControllerComBase, T> query)
        {
            // A link of its own, with no project and aimed at the device's address, so the queries
            // do not depend on the main window's link.
            ControllerComSerial com = new ControllerComSerial(null, DeviceType.Nano);
            Assert.True(com.Connect(_Address, ConnectMethod.Serial), string.Join("; ", com.Errors));
            try
            {
                return query(com);
            }
            finally
            {
                // Disconnect runs in finally, so the link closes even when the query throws or an
                // assert in it fails.
                com.Disconnect();
            }
        }

        private void ClearDevice()
        {
            // && means the project is cleared only if stopping the controller succeeded.
            Assert.True(Device(com => com.SetRunMode(DeviceModes.Stopped) && com.ClearProject()));
        }

        private void DownloadToDevice(Project project)
        {
            // The project is disposed of once the download ends; callers pass in a new project.
            using (project)
            {
                ControllerComBase com = project.ControllerCom;
                // The address is combined with the project's own connection string and connection
                // method.
                Assert.True(com.Connect(_Address + "," + project.Configuration.ConnectionString, project.Configuration.ConnectionMethod));
                try
                {
                    Assert.True(com.QueryRevision());
                    // The project is compiled for the highest schema the controller reports, and
                    // the controller is stopped before the image is downloaded.
                    Assert.True(project.CompileAll(com.Revision.SchemaMaximum, false));
                    Assert.True(com.SetRunMode(DeviceModes.Stopped));
                    Assert.True(com.DownloadProject(project.CompileBuffer), string.Join("; ", com.Errors));
                }
                finally
                {
                    com.Disconnect();
                }
            }
        }

        /// <summary>The connection settings' port: the stand-in's address.</summary>
        private static void UsePrimaryPort(string address)
        {
            // The prefix is set first, and Primary is then written under it.
            App.Preferences[pt.User].Prefix = "User.Communications";
            App.Preferences[pt.User].UpdateDataElement("Primary", address);
        }

        /// <summary>The start-up dialog's recent project, then its chart from the flowchart manager.</summary>
        private void OpenProject(FrmMain main, string file)
        {
            // The MRU handler is called with a menu item whose text is the file path.
            When("DlgStartup", startup => Call(startup, "mnuOpenMRUItem_Click", new ToolStripMenuItem(file), EventArgs.Empty));
            When("DlgFlowChartManager", OpenFirstChart);
            // One open chart window means the project has been opened and its chart shown.
            WaitFor(() => main.MdiChildren.Length == 1 ? main : null);
        }

        private static void OpenFirstChart(Form manager)
        {
            // Selects the first logic chart node, and then calls the manager's Open handler.
            TreeView logic = (TreeView)Field(manager, "treeLogicCharts");
            logic.SelectedNode = logic.Nodes[0];
            Call(manager, "btnOpen_Click", null, EventArgs.Empty);
        }

        /// <summary>
        /// A right-click on a row of the grid (the first unless told), then the item of its menu
        /// with that text.
        /// </summary>
        private static void ClickGridMenu(Form monitor, DataGridView grid, string item, int row = 0)
        {
            // A right-button mouse down in column 0 of the row is passed to the monitor's handler,
            // which prepares the grid's context menu.
            Call(monitor, "DebugGridCellMouseDown", grid,
                new DataGridViewCellMouseEventArgs(0, row, 1, 1, new MouseEventArgs(MouseButtons.Right, 1, 1, 1, 0)));
            ContextMenuStrip menu = grid.ContextMenuStrip;
            // The menu is never shown, so its protected OnOpening is invoked through reflection to
            // run the opening logic that sets up its items.
            typeof(ToolStripDropDown).GetMethod("OnOpening", Any).Invoke(menu, new object[] { new CancelEventArgs() });
            // Single fails unless exactly one item carries that text.
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
        }

        /// <summary>
        /// Runs the job on a window thread with the main window shown; a failure there fails the
        /// test. The user preferences it changes are put back.
        /// </summary>
        private void OnWindowThread(Action<FrmMain> action)
        {
            // Windows Forms needs a single-threaded apartment, so the window runs on a thread of
            // its own.
            Thread ui = new Thread(() =>
            {
                // Catches exceptions raised in this thread's message loop, which would otherwise
                // not reach the try below.
                Application.ThreadException += (sender, e) => _Failure = _Failure ?? e.Exception;
                // Copies the user preferences' prefix, content and source file, so the finally
                // block can restore them whatever the job changed.
                Preferences user = App.Preferences[pt.User];
                string prefix = user.Prefix;
                string content = user.PreferencesContent();
                string source = user.SourceFile;
                try
                {
                    // Disposing of the main window when the job ends closes its child windows too.
                    using (FrmMain main = new FrmMain(null))
                    {
                        main.Show();
                        action(main);
                    }
                }
                catch (Exception e)
                {
                    _Failure = _Failure ?? e;
                }
                finally
                {
                    // A job that failed half-way leaves the main window's online state behind.
                    App.OnLine = false;
                    // App's mode flags are static and shared, so they are reset before the next
                    // test.
                    App.MonitorMode = false;
                    App.DisableDoEvents = false;
                    user.Load(content);
                    // The source file is private, so it is restored through its field.
                    typeof(Preferences).GetField("_SourceFile", Any).SetValue(user, source);
                    user.Prefix = prefix;
                    // Opening a project saved them (its name as the last project); so are they again.
                    typeof(Preferences).GetField("_ChangesMade", Any).SetValue(user, true);
                    user.Save();
                }
            });
            // A background thread cannot keep the test process alive if a dialog is left open.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            // A job that is still blocked after two minutes fails the test instead of hanging it.
            Assert.True(ui.Join(TimeSpan.FromMinutes(2)), "The window thread did not end (a dialog left open?).");
            Assert.True(_Failure == null, _Failure?.ToString());
        }

        /// <summary>Runs the message loop until the value is there (the start-up dialog and the
        /// dialogs answered by When show in it).</summary>
        private object WaitFor(Func<object> value)
        {
            // Polls for up to 30 seconds, pumping messages so that dialogs and When's timers run
            // on this thread, and stops early once a failure is recorded.
            Stopwatch wait = Stopwatch.StartNew();
            object result;
            while ((result = value()) == null && _Failure == null && wait.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // A recorded failure is reported before a missing value.
            Assert.True(_Failure == null, _Failure?.ToString());
            Assert.NotNull(result);
            return result;
        }

        /// <summary>
        /// Answers the next dialog of that type once it shows: a timer ticks in the dialog's own
        /// message loop. A failing answer closes the dialog so the test goes on to report it.
        /// </summary>
        private void When(string formType, Action<Form> answer)
        {
            // A Windows Forms timer ticks through whatever message loop its thread is running,
            // including a modal dialog's, so the answer runs while the dialog is open.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                // The dialog is found by its type's short name and must be visible; FirstOrDefault
                // takes the first match.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == formType && f.Visible);
                if (form == null)
                    return;
                // The timer is stopped and disposed of before the answer runs, so each When
                // answers only one dialog and a loop nested inside the answer cannot tick it
                // again.
                timer.Stop();
                timer.Dispose();
                try
                {
                    answer(form);
                }
                catch (Exception failure)
                {
                    // The first failure is kept and the dialog is closed, so the code waiting on
                    // it carries on and the failure is reported.
                    _Failure = _Failure ?? failure;
                    form.Close();
                }
            };
            timer.Start();
        }

        private static string Resource(string name)
        {
            // The resource class is found by name, and each string is read from a static property
            // named after the resource.
            Type resources = typeof(FrmMain).Assembly.GetType("TELRITRO.Brarara.Nano_Resources");
            return (string)resources.GetProperty(name, Any).GetValue(null, null);
        }

        private static object Field(object owner, string name)
        {
            // With DeclaredOnly, each type in the chain is searched in turn, so private fields of
            // base classes are found too.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        private static object Call(object owner, string name, params object[] args)
        {
            MethodInfo method = null;
            // Methods are matched on their name and their number of parameters only; the first
            // match found from the most derived type up is invoked.
            for (Type type = owner.GetType(); type != null && method == null; type = type.BaseType)
                method = type.GetMethods(Any | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
            if (method == null)
                throw new MissingMethodException(owner.GetType().Name, name);
            try
            {
                return method.Invoke(owner, args);
            }
            catch (TargetInvocationException e)
            {
                // The inner exception is rethrown with its stack trace kept; the throw after it is
                // never reached and only lets the method end without a value.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        #endregion
    }
}
