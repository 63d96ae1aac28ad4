/*
 * Drives the main window's project and chart handlers on a separate STA thread, reaching private
 * members by reflection. Each step first registers answers with When, then invokes a private
 * handler with Call. The handler's modal dialog pumps its own message loop, which lets a one-shot
 * timer find the dialog by type name and answer it, so the handler can return. Exceptions raised
 * in answers, in window messages or in the thread body go into _Failure, which is asserted once
 * the thread has joined. Project files are written into a temporary folder made per test instance
 * and deleted afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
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
    /// The project jobs (new, save, open, close, properties, configuration, connection settings,
    /// preferences) and the chart jobs (new, open, rename, copy, order, close) driven through the
    /// main window's own handlers, under Xvfb. The program's modal dialogs are answered from a
    /// timer that runs in their message loop, as a user would answer them.
    /// </summary>
    [Collection("FrmMain")]
    public class ProjectJobsTests : IDisposable
    {
        /// <summary>
        /// Static is included so that Resource can read the resource class's static properties.
        /// Public and NonPublic together let the private handlers and fields be reached. Field and
        /// Call add DeclaredOnly to this set and walk the base types one at a time.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// A new GUID in "N" format (32 hex digits, no hyphens) gives each test instance its own
        /// folder, so saved projects from different tests never collide.
        /// </summary>
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Keeps only the first exception: every writer uses ??, so later failures that follow from
        /// the first one don't hide it. It is written on the window thread and read on the test
        /// thread only after Join has returned.
        /// </summary>
        private Exception _Failure;

        public ProjectJobsTests()
        {
            ShippedFiles.Use();
            // Save dialogs type paths inside this folder, so it must exist before any save.
            // AFailedWriteLeavesTheProjectSaveable relies on this folder existing while its "no
            // such folder" child does not.
            Directory.CreateDirectory(_Folder);
        }

        public void Dispose()
        {
            // The recursive delete removes every project file and subfolder written by the test;
            // xUnit calls Dispose after each test.
            Directory.Delete(_Folder, true);
        }

        [Fact]
        public void NewProjectSavedClosedAndOpenedAgainShowsItsNameThenItsFileInTheTitle()
        {
            // Every step runs on the window thread; assertions that fail here are caught by
            // OnWindowThread and reported after Join.
            OnWindowThread(main =>
            {
                // Accepting every row picks the first base unit in the catalogue.
                Project project = StartNewProject(main, row => true);
                Assert.Equal("None", project.Name);
                // (The maximized chart window's name follows in the title bar.)
                Assert.StartsWith(string.Format(Resource("Main_Title"), "None"), main.Text);
                // A new project starts with exactly one logic chart, named "Flowchart1".
                Assert.Equal("Flowchart1", Assert.Single(project.FlowCharts).Name);

                // File > Close Project, Yes to saving it, then Cancel in the file dialog: the
                // project stays open.
                When("MessageBoxForm", box => box.DialogResult = DialogResult.Yes);
                // The answer is registered before the close call because the save prompt's Yes
                // opens the file dialog while mnuFileClose_Click is still running; Cancel is found
                // by its caption.
                When("DialogForm", dialog => dialog.Controls.OfType<Button>().First(button => button.Text == "Cancel").PerformClick());
                // Handlers are invoked with a null sender, as nothing here reads it; Yes leads to
                // a save, and the cancelled file dialog stops the close.
                Call(main, "mnuFileClose_Click", null, EventArgs.Empty);
                // Assert.Same proves that the very same instance is still open, not a reloaded
                // copy.
                Assert.Same(project, Field(main, "_Project"));

                // File > Save of the new project asks for its file.
                string file = Path.Combine(_Folder, "Pump.ztart");
                // Call blocks until the modal file dialog closes, so the answer has to be waiting
                // first; the timer fires inside that dialog's loop.
                When("DialogForm", dialog => FileDialog(dialog, file));
                Call(main, "mnuFileSave_Click", null, EventArgs.Empty);
                Assert.True(File.Exists(file));
                Assert.Equal(file, project.FileName);
                Assert.StartsWith(string.Format(Resource("Main_Title"), file), main.Text);
                // A good save clears every change flag.
                Assert.Equal(ChangeTypes.None, project.ChangesMade);
                // Index 0 of the recent-projects list is the most recently used file.
                Assert.Equal(file, ((List<ToolStripMenuItem>)Field(main, "_ProjectMRU"))[0].Text);

                // File > Close Project: the start-up dialog comes back with nothing open; its Open
                // Existing opens the file again, and the flowchart manager that shows then opens
                // the chart.
                bool closed = false;
                // The answer registers the file dialog's answer itself, because that dialog opens
                // only inside btnOpenExisting_Click, after the start-up dialog is already showing.
                When("DlgStartup", startup =>
                {
                    // This is read at the moment the start-up dialog is visible, so it proves the
                    // old project and its windows were gone before the dialog came up, not just by
                    // the end.
                    closed = Field(main, "_Project") == null && main.MdiChildren.Length == 0;
                    When("DialogForm", dialog => FileDialog(dialog, file));
                    Call(startup, "btnOpenExisting_Click", null, EventArgs.Empty);
                });
                // Both timers tick together; each one waits for its own form type, so the order of
                // registration does not decide the order of answering.
                When("DlgFlowChartManager", OpenFirstChart);
                Call(main, "mnuFileClose_Click", null, EventArgs.Empty);
                Assert.True(closed, "The project and its windows are closed when the start-up dialog shows.");

                // Reopening builds a new Project instance, so the old reference must differ.
                Project opened = (Project)Field(main, "_Project");
                Assert.NotSame(project, opened);
                Assert.StartsWith(string.Format(Resource("Main_Title"), file), main.Text);
                Assert.Equal("Flowchart1", Assert.Single(opened.FlowCharts).Name);
                Assert.Equal("Flowchart1", Assert.Single(main.MdiChildren).Text);

                // The File menu's recent projects open it once more.
                Call(main, "mnuFile_DropDownOpening", null, EventArgs.Empty);
                // The first drop-down item is the top of the recent list, which is the file just
                // saved.
                ToolStripMenuItem recent = ((ToolStripMenuItem)Field(main, "mnuFileMRU")).DropDownItems.Cast<ToolStripMenuItem>().First();
                Assert.Equal(file, recent.Text);
                When("DlgFlowChartManager", OpenFirstChart);
                // The menu item is passed as the sender, as a real click would pass it.
                Call(main, "mnuMRUItem_Click", recent, EventArgs.Empty);
                Assert.NotSame(opened, Field(main, "_Project"));
                Assert.Equal("Flowchart1", Assert.Single(main.MdiChildren).Text);

                // A recent project that no longer opens leaves the list (not the one above it),
                // after its error; the start-up dialog then opens the good one.
                string bad = Path.Combine(_Folder, "Bad.ztart");
                // Plain text is not a project, so opening this file fails.
                File.WriteAllText(bad, "not a project");
                // Adding bad and then file moves file to index 0 and bad to index 1, which is the
                // order the assertions below rely on.
                Call(main, "MRU_AddToTop", bad);
                Call(main, "MRU_AddToTop", file);
                List<ToolStripMenuItem> mru = (List<ToolStripMenuItem>)Field(main, "_ProjectMRU");
                // OK dismisses the error shown for the file that would not open.
                When("MessageBoxForm", box => box.DialogResult = DialogResult.OK);
                // After the failure the start-up dialog returns; it opens the good file through
                // its own recent-item handler, given a fresh menu item whose text is the file's
                // path.
                When("DlgStartup", startup => Call(startup, "mnuOpenMRUItem_Click", new ToolStripMenuItem(file), EventArgs.Empty));
                When("DlgFlowChartManager", OpenFirstChart);
                // mru[1] is the bad file, so this click exercises the failure path.
                Call(main, "mnuMRUItem_Click", mru[1], EventArgs.Empty);
                // The good file stays at the top: only the failing entry is removed.
                Assert.Equal(file, mru[0].Text);
                Assert.DoesNotContain(mru, item => item.Text == bad);
                Assert.Equal("Flowchart1", Assert.Single(main.MdiChildren).Text);

                // File > Save As.
                string copy = Path.Combine(_Folder, "Mixer.ztart");
                // Save As always asks for a file, even though the project already has one.
                When("DialogForm", dialog => FileDialog(dialog, copy));
                Call(main, "mnuFileSaveAs_Click", null, EventArgs.Empty);
                Assert.True(File.Exists(copy));
                Assert.Equal(copy, ((Project)Field(main, "_Project")).FileName);
                Assert.StartsWith(string.Format(Resource("Main_Title"), copy), main.Text);
                // Save As moves the new file to the top of the recent list.
                Assert.Equal(copy, mru[0].Text);
            });
        }

        [Fact]
        public void ACommandLineFileThatIsNotThereIsToldOfThenTheStartUpDialogShows()
        {
            // The upload log named on the command line is missing: its message, then the
            // start-up dialog (Exit closes the main window).
            string missing = Path.Combine(_Folder, "Missing.Upload.Bin");
            // These captured locals are set on the window thread and read here only after
            // OnWindowThread has joined that thread.
            string message = null;
            bool startup = false;
            OnWindowThread(main =>
            {
                // The message box shows before the start-up dialog, so its text is stored first.
                When("MessageBoxForm", box =>
                {
                    message = (string)Field(box, "msgbox_text");
                    box.DialogResult = DialogResult.OK;
                });
                When("DlgStartup", dialog =>
                {
                    // startup becomes true only if the message was already captured, which proves
                    // the order rather than only that both dialogs appeared.
                    startup = message != null;
                    // Exit closes the main window, which ends the wait loop below.
                    Call(dialog, "btnExit_Click", null, EventArgs.Empty);
                });

                // Without this wait the action would return at once and the using block would
                // dispose the window before the dialogs run. DoEvents pumps the messages that the
                // posted dialogs and timers need, and the loop gives up after 30 seconds or on the
                // first stored failure.
                Stopwatch wait = Stopwatch.StartNew();
                while (main.Visible && _Failure == null && wait.Elapsed < TimeSpan.FromSeconds(30))
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }, missing);

            // The expected text is the resource string with the missing path appended directly
            // after it.
            Assert.Equal(Resource("Error_UnableToOpenCommandLineProject") + missing, message);
            Assert.True(startup, "The start-up dialog shows after the message.");
        }

        [Fact]
        public void AFailedWriteLeavesTheProjectSaveable()
        {
            // Project.Save restored the localized data item names only after a good write, so
            // the next save found no localized prefix to turn back and threw.
            Project project = new Project(Modes.NewMode);
            project.New();
            Assert.True(project.OpenConfigurationDS());
            // The base is chosen as the HardwareID of the first catalogue row whose TypeID is
            // Base.
            project.Configuration.BaseID = project.ConfigurationDS.BrararaModule.Rows.Cast<ConfigurationDataSet.BrararaModuleRow>().First(row => row.TypeID == (int)ModuleTypes.Base).HardwareID;
            project.LoadBaseUnitConfiguration(true);
            project.Preferences = App.Preferences[pt.User].PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);

            // The parent folder does not exist, so the write fails.
            project.FileName = Path.Combine(_Folder, "no such folder", "Pump.ztart");
            project.Save();
            // A failed save leaves the project in NewMode and reports through Errors instead of
            // throwing.
            Assert.True(project.Errors);
            Assert.Equal(Modes.NewMode, project.Mode);

            string file = Path.Combine(_Folder, "Pump.ztart");
            project.FileName = file;
            // The same instance saved into an existing folder must now succeed; this second call
            // is the point of the test.
            project.Save();
            Assert.False(project.Errors, string.Join("\n", project.ErrorList));

            Project opened = new Project(Modes.Existing);
            opened.FileName = file;
            opened.Load();
            Assert.False(opened.Errors, string.Join("\n", opened.ErrorList));
            // The reopened project's data item row count matches the saved one, so no items were
            // lost or doubled by the localized names being turned back.
            Assert.Equal(project.ProjectDS.DataItem.Rows.Count, opened.ProjectDS.DataItem.Rows.Count);
        }

        [Fact]
        public void ChartsAreAddedSavedOpenedRenamedCopiedReorderedDeletedAndClosed()
        {
            OnWindowThread(main =>
            {
                // After start-up, the one maximized editor is the only MDI child.
                Project project = StartNewProject(main, row => true);

                // File > Save Flowchart of the new chart names it first.
                Form editor = Assert.Single(main.MdiChildren);
                // Saving a chart that was never named opens the rename dialog first.
                When("DlgFlowChartRename", rename => Rename(rename, "Main"));
                // The editor's own handler receives the editor as its sender and null event
                // arguments.
                Call(editor, "mnuFileSave_Click", editor, null);
                FlowChart first = Assert.Single(project.FlowCharts);
                Assert.Equal("Main", first.Name);
                Assert.Equal("Main", editor.Text);
                // Saving clears the chart's change flag.
                Assert.False(first.ChangesMade);

                // File > Save Flowchart As: a copy under a new name, opened in place of this one.
                When("DlgFlowChartRename", rename => Rename(rename, "Copy"));
                // Save As appends a copy under the new name, and the editor switches to that copy.
                Call(editor, "mnuFileSaveAs_Click", editor, EventArgs.Empty);
                Assert.Equal(new[] { "Main", "Copy" }, project.FlowCharts.Select(fc => fc.Name));
                // The copy replaces the original in the same window, so only one child exists.
                Assert.Equal("Copy", Assert.Single(main.MdiChildren).Text);
                // Reopening Main by name gives two windows. The two new charts below make four:
                // Copy, Main, Flowchart1 and ActionObject1.
                Call(main, "FlowChartOpen", "Main");

                // File > New Flow Chart and File > New Object > Action Object: the menu tags name
                // the chart types.
                Call(main, "mnuFileNewChart_Click", Field(main, "mnuFileNewFlowChart"), EventArgs.Empty);
                Call(main, "mnuFileNewChart_Click", Field(main, "mnuFileNewActionOb"), EventArgs.Empty);
                // "Flowchart1" is free again because the first chart was renamed to Main, so the
                // new logic chart takes it.
                Assert.Equal(new[] { "Main", "Copy", "Flowchart1" }, project.FlowCharts.Select(fc => fc.Name));
                // The action object goes into ObjectCharts, not FlowCharts.
                FlowChart action = Assert.Single(project.ObjectCharts);
                Assert.Equal("ActionObject1", action.Name);
                Assert.True(action.IsObjectChart);
                Assert.Equal(4, main.MdiChildren.Length);

                // The flowchart manager: New Flow Chart, Rename, Copy (each names the chart in
                // DlgFlowChartRename), Up, Delete, the object chart's information, and Open.
                using (Form manager = Manager(main))
                {
                    // Every position assertion below reads this tree's node order, which follows
                    // the charts' execution order.
                    TreeView logic = (TreeView)Field(manager, "treeLogicCharts");

                    // The new chart is named Pump through the rename dialog and appended at index
                    // 3.
                    When("DlgFlowChartRename", rename => Rename(rename, "Pump"));
                    Call(manager, "btnNewLogicChart_Click", Field(manager, "btnNewFlowChart"), EventArgs.Empty);
                    Assert.Equal(new[] { "Main", "Copy", "Flowchart1", "Pump" }, logic.Nodes.Cast<TreeNode>().Select(Chart));

                    // Index 3 is Pump; after the rename, both the node and the project's lookup
                    // use Mixer.
                    logic.SelectedNode = logic.Nodes[3];
                    When("DlgFlowChartRename", rename => Rename(rename, "Mixer"));
                    Call(manager, "btnRename_Click", null, EventArgs.Empty);
                    Assert.Equal("Mixer", Chart(logic.Nodes[3]));
                    Assert.NotNull(project.FlowchartRefForName("Mixer"));

                    logic.SelectedNode = logic.Nodes[3];
                    // null keeps the offered name, so the copy takes the next free default,
                    // Flowchart2, and is appended at index 4.
                    When("DlgFlowChartRename", rename => Rename(rename, null));
                    Call(manager, "btnCopy_Click", null, EventArgs.Empty);
                    Assert.Equal("Flowchart2", Chart(logic.Nodes[4]));

                    // The order is now Main, Copy, Flowchart1, Mixer, Flowchart2. Up moves Mixer
                    // from index 3 to index 2.
                    logic.SelectedNode = logic.Nodes[3];
                    Call(manager, "btnUp_Click", null, EventArgs.Empty);
                    Assert.Equal(new[] { "Main", "Copy", "Mixer", "Flowchart1", "Flowchart2" }, logic.Nodes.Cast<TreeNode>().Select(Chart));
                    // ExecutionOrder counts from zero while node text counts from one: Mixer at
                    // index 2 shows as "3. Mixer".
                    Assert.Equal(2, project.FlowchartRefForName("Mixer").ExecutionOrder);
                    Assert.Equal(new[] { "1. Main", "2. Copy", "3. Mixer", "4. Flowchart1", "5. Flowchart2" }, logic.Nodes.Cast<TreeNode>().Select(node => node.Text));

                    // Index 3 is now Flowchart1; the Yes answer confirms the deletion.
                    logic.SelectedNode = logic.Nodes[3];
                    When("MessageBoxForm", box => box.DialogResult = DialogResult.Yes);
                    Call(manager, "btnDelete_Click", null, EventArgs.Empty);
                    Assert.Null(project.FlowchartRefForName("Flowchart1"));
                    Assert.Equal(new[] { "Main", "Copy", "Mixer", "Flowchart2" }, logic.Nodes.Cast<TreeNode>().Select(Chart));
                    // Deleting a chart also closes its open editor.
                    Assert.DoesNotContain(main.MdiChildren, f => f.Text == "Flowchart1");

                    TreeView objects = (TreeView)Field(manager, "treeObjectCharts");
                    // The only object chart is ActionObject1; its information form reports that
                    // name before being closed through its own button.
                    objects.SelectedNode = objects.Nodes[0];
                    When("FrmObjectInfo", info =>
                    {
                        Assert.Equal("ActionObject1", ((Label)Field(info, "lblName")).Text);
                        Call(info, "btnClose_Click", null, EventArgs.Empty);
                    });
                    Call(manager, "Info_Click", null, EventArgs.Empty);

                    // Index 2 is Mixer. Open does not open the chart; it only records ChartToOpen,
                    // which the caller reads.
                    logic.SelectedNode = logic.Nodes[2];
                    Call(manager, "btnOpen_Click", null, EventArgs.Empty);
                    Assert.Equal("Mixer", (string)Get(manager, "ChartToOpen"));
                }

                // File > Open Flowchart lists the logic charts in execution order and opens one.
                ToolStripMenuItem open = (ToolStripMenuItem)Field(main, "mnuFileOpenFlowChart");
                // The drop-down is filled when it opens, with logic charts only, in execution
                // order.
                Call(main, "mnuFileOpenFlowChart_DropDownOpening", open, EventArgs.Empty);
                Assert.Equal(new[] { "Main", "Copy", "Mixer", "Flowchart2" }, open.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                // Item 2 is Mixer; clicking it opens an editor for that chart.
                Call(main, "FlowChartMenu_Click", open.DropDownItems[2], EventArgs.Empty);
                Form mixer = Assert.Single(main.MdiChildren, f => f.Text == "Mixer");
                // Four sessions remain open: Copy, Main, ActionObject1 and Mixer, since
                // Flowchart1's editor closed with its deletion.
                Assert.Equal(4, ((IList)Field(main, "_FlowChartSessions")).Count);

                // File > Close Flowchart with changes, not saved: the chart goes back to what the
                // project holds.
                FlowChart chart = project.FlowchartRefForName("Mixer");
                // Marking the chart changed directly forces the close path to ask about saving.
                chart.ChangesMade = true;
                // No discards the edits.
                When("MessageBoxForm", box => box.DialogResult = DialogResult.No);
                Call(mixer, "mnuClose_Click", null, EventArgs.Empty);
                Assert.DoesNotContain(main.MdiChildren, f => f.Text == "Mixer");
                // Closing removes the chart's session, leaving three.
                Assert.Equal(3, ((IList)Field(main, "_FlowChartSessions")).Count);
                // The project keeps the same FlowChart object and clears its change flag instead
                // of replacing it.
                Assert.Same(chart, project.FlowchartRefForName("Mixer"));
                Assert.False(chart.ChangesMade);
            });
        }

        [Fact]
        public void ChartOrderSetInTheManagerIsSavedWhenAChartIsClosedUnsaved()
        {
            OnWindowThread(main =>
            {
                // The project is saved at once so that the later File > Save has a file and needs
                // no file dialog.
                StartNewProject(main, row => true);
                string file = Path.Combine(_Folder, "Order.ztart");
                When("DialogForm", dialog => FileDialog(dialog, file));
                Call(main, "mnuFileSave_Click", null, EventArgs.Empty);
                Form editor = Assert.Single(main.MdiChildren);

                // The manager: a new chart, a copy of the open one, and the copy moved Up twice.
                string[] order = { "MainCopy", "Flowchart1", "Mixer" };
                // The new chart Mixer is appended at index 1. The copy of Flowchart1 (index 0) is
                // appended at index 2, and two Ups raise it to index 0, giving the expected order.
                using (Form manager = Manager(main))
                {
                    TreeView logic = (TreeView)Field(manager, "treeLogicCharts");
                    When("DlgFlowChartRename", rename => Rename(rename, "Mixer"));
                    Call(manager, "btnNewLogicChart_Click", Field(manager, "btnNewFlowChart"), EventArgs.Empty);
                    logic.SelectedNode = logic.Nodes[0];
                    When("DlgFlowChartRename", rename => Rename(rename, "MainCopy"));
                    Call(manager, "btnCopy_Click", null, EventArgs.Empty);
                    Call(manager, "btnUp_Click", null, EventArgs.Empty);
                    Call(manager, "btnUp_Click", null, EventArgs.Empty);
                    Assert.Equal(order, logic.Nodes.Cast<TreeNode>().Select(Chart));
                }

                // The open chart closed without saving, File > Save, File > Open: the manager
                // shows the same order.
                When("MessageBoxForm", box => box.DialogResult = DialogResult.No);
                // The open editor is Flowchart1; No closes it without saving. The test checks that
                // the order set in the manager survives this close.
                Call(editor, "mnuClose_Click", null, EventArgs.Empty);
                // No file dialog is answered here; the project already has its file from the save
                // above.
                Call(main, "mnuFileSave_Click", null, EventArgs.Empty);
                string[] shown = null;
                When("DialogForm", dialog => FileDialog(dialog, file));
                When("DlgFlowChartManager", manager =>
                {
                    // The order is read as the manager shows it after File > Open; OpenFirstChart
                    // then lets the open finish.
                    shown = ((TreeView)Field(manager, "treeLogicCharts")).Nodes.Cast<TreeNode>().Select(Chart).ToArray();
                    OpenFirstChart(manager);
                });
                // shown is set only if the manager appeared during this open.
                Call(main, "mnuFileOpen_Click", null, EventArgs.Empty);
                Assert.Equal(order, shown);
            });
        }

        [Fact]
        public void ChartsOfAnotherProjectAreImported()
        {
            OnWindowThread(main =>
            {
                // A project with a chart "Pump", saved.
                StartNewProject(main, row => true);
                // The manager is opened only to add Pump, then disposed.
                using (Form manager = Manager(main))
                {
                    When("DlgFlowChartRename", rename => Rename(rename, "Pump"));
                    Call(manager, "btnNewLogicChart_Click", Field(manager, "btnNewFlowChart"), EventArgs.Empty);
                }
                string source = Path.Combine(_Folder, "Source.ztart");
                // The first save of a new project asks for its file.
                When("DialogForm", dialog => FileDialog(dialog, source));
                Call(main, "mnuFileSave_Click", null, EventArgs.Empty);
                Assert.True(File.Exists(source));

                // File > New, then the flowchart manager's Import: browse to the file, tick its
                // chart, Add.
                When("DlgConfig", config =>
                {
                    ((ComboBox)Field(config, "cboBase")).SelectedIndex = 0;
                    // Choosing index 0 and OK starts the new project. No save prompt is answered,
                    // because the source project has just been saved.
                    Call(config, "btnOK_Click", null, EventArgs.Empty);
                });
                Call(main, "mnuFileNew_Click", null, EventArgs.Empty);
                Project project = (Project)Field(main, "_Project");
                // A new project has only its default chart.
                Assert.Equal(new[] { "Flowchart1" }, project.FlowCharts.Select(fc => fc.Name));

                using (Form manager = Manager(main))
                {
                    When("DlgFlowChartImport", import =>
                    {
                        // The file dialog opens from inside the import dialog's Browse, so its
                        // answer is registered within this answer.
                        When("DialogForm", dialog => FileDialog(dialog, source));
                        Call(import, "btnBrowse_Click", null, EventArgs.Empty);
                        TreeView charts = (TreeView)Field(import, "chartTreeView");
                        // The tree's first root holds the source project's charts as child nodes.
                        TreeNode pump = charts.Nodes[0].Nodes.Cast<TreeNode>().Single(node => node.Text == "Pump");
                        pump.Checked = true;
                        // Setting Checked alone is not relied on; the check handler is called
                        // directly with a mouse action, as a user's tick would raise it.
                        Call(import, "treeViewFlowcharts_AfterCheck", charts, new TreeViewEventArgs(pump, TreeViewAction.ByMouse));
                        // Add becomes enabled only once a chart is ticked.
                        Assert.True(((Button)Field(import, "btnAdd")).Enabled);
                        // Registered before Add because Add shows a message box while it runs.
                        When("MessageBoxForm", box => box.DialogResult = DialogResult.OK);
                        Call(import, "btnAdd_Click", null, EventArgs.Empty);
                    });
                    Call(manager, "btnImport_Click", null, EventArgs.Empty);
                    // The imported chart is appended after the existing one, both in the manager
                    // and in the project.
                    Assert.Equal(new[] { "Flowchart1", "Pump" }, ((TreeView)Field(manager, "treeLogicCharts")).Nodes.Cast<TreeNode>().Select(Chart));
                }
                Assert.Equal(new[] { "Flowchart1", "Pump" }, project.FlowCharts.Select(fc => fc.Name));
            });
        }

        [Fact]
        public void ImportedChartsOnOutputsTheProjectLacksAreAssignedOnesItHas()
        {
            OnWindowThread(main =>
            {
                // A project with I/O modules in slots 1 and 2 (outputs 0 to 7), a chart "Pump"
                // turning output 5 on and a chart "Fill" moving flag 0 to outputs 4 to 5, saved.
                Project source = StartNewProjectWithTwoIOModules(main);
                // Builds the operand token for an output index. The block expressions below embed
                // these tokens, so the indexes are set in the source project.
                Func<int, string> output = index => new ExpressionOperand(source, DITypes.Output, index, ExpressionOperand.ParamTypes.None, new ErrorList()).GetToken();
                // Adds a named logic chart through the manager, then puts one parsed block on row
                // 1 with a temporary ID. StringToExpression must succeed before AddBlock.
                Action<string, Func<FlowChart, BlockBase>, string> addChart = (name, newBlock, expression) =>
                {
                    using (Form manager = Manager(main))
                    {
                        When("DlgFlowChartRename", rename => Rename(rename, name));
                        Call(manager, "btnNewLogicChart_Click", Field(manager, "btnNewFlowChart"), EventArgs.Empty);
                    }
                    FlowChart chart = source.FlowCharts.Single(fc => fc.Name == name);
                    BlockBase block = newBlock(chart);
                    block.Row = 1;
                    block.DAL_ID = chart.NextTempBlockID();
                    block.SetExpressionStr(expression);
                    Assert.True(block.StringToExpression());
                    chart.AddBlock(block, true);
                };
                // Pump turns on output 5, which lies on the second module (outputs 4 to 7).
                addChart("Pump", chart => new ControlBlock(chart), "ActionList(Action(TurnOn," + output(5) + "))");
                // Fill moves flag 0 to the output range 4 to 5, which is imported as a sequence.
                addChart("Fill", chart => new MoveBlock(chart), "MoveOneToMany(" + new ExpressionOperand(source, DITypes.Flag, 0, ExpressionOperand.ParamTypes.None, new ErrorList()).GetToken() + "," + output(4) + "," + output(5) + ")");
                string file = Path.Combine(_Folder, "Outputs.ztart");
                When("DialogForm", dialog => FileDialog(dialog, file));
                Call(main, "mnuFileSave_Click", null, EventArgs.Empty);

                // File > New with one I/O module (outputs 0 to 3).
                When("DlgConfig", config =>
                {
                    ((ComboBox)Field(config, "cboBase")).SelectedIndex = ((List<ConfigurationDataSet.BrararaModuleRow>)Field(config, "_BaseRows")).FindIndex(row => row.HardwareID == 9800000);
                    // Only slot 0 is fitted, so the new project has outputs 0 to 3; neither 4 nor
                    // 5 exists there.
                    FitIOModules(config, 1);
                });
                // The source project was just saved, so File > New asks nothing before DlgConfig.
                Call(main, "mnuFileNew_Click", null, EventArgs.Empty);
                Project project = (Project)Field(main, "_Project");
                // One I/O module gives four outputs.
                Assert.Equal(4, project.DataItemView(DITypes.Output).Count);

                // The flowchart manager's Import of one chart, the resolve dialog answered.
                Action<string, string, Action<Form>> import = (name, resolveDialog, resolve) =>
                {
                    // Opens the manager, imports one chart by name and answers the resolve dialog
                    // with the given action. Nesting mirrors the order in which the dialogs open
                    // inside each other.
                    using (Form manager = Manager(main))
                    {
                        When("DlgFlowChartImport", dialog =>
                        {
                            When("DialogForm", browse => FileDialog(browse, file));
                            Call(dialog, "btnBrowse_Click", null, EventArgs.Empty);
                            TreeView charts = (TreeView)Field(dialog, "chartTreeView");
                            TreeNode node = charts.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == name);
                            node.Checked = true;
                            Call(dialog, "treeViewFlowcharts_AfterCheck", charts, new TreeViewEventArgs(node, TreeViewAction.ByMouse));
                            // The resolve dialog opens during Add, one for each data item the
                            // target project lacks.
                            When(resolveDialog, resolve);
                            When("MessageBoxForm", box => box.DialogResult = DialogResult.OK);
                            Call(dialog, "btnAdd_Click", null, EventArgs.Empty);
                        });
                        Call(manager, "btnImport_Click", null, EventArgs.Empty);
                    }
                };

                // "Pump": output 5 is offered with nothing to use or overwrite; Assign puts it on
                // output 0.
                import("Pump", "DlgImportDIResolve", resolve =>
                {
                    // The dialog names the missing source item by its display text.
                    Assert.Equal(source.GetDataItem(DITypes.Output, 5).DisplayText, ((Label)Field(resolve, "lblSourceText")).Text);
                    // Overwrite and Use Current stay disabled because output 5 has no counterpart
                    // in the target.
                    Assert.False(((Button)Field(resolve, "btnOvrWrt")).Enabled);
                    Assert.False(((Button)Field(resolve, "btnUseCur")).Enabled);
                    // Assign opens a second dialog; OK there accepts the output it offers.
                    When("DlgImportDIAssign", assign => Call(assign, "btnOK_Click", null, EventArgs.Empty));
                    Call(resolve, "btnAssign_Click", null, EventArgs.Empty);
                });
                ControlBlock control = Assert.Single(project.FlowCharts.Single(fc => fc.Name == "Pump").Blocks.OfType<ControlBlock>());
                // Output 5 is assigned to output 0, the first free one among 0 to 3 in the new
                // project.
                Assert.Equal(0, ((ControlExpression)control.ExpressionObj).ControlItems[0].Operand.LogicalIndex);

                // "Fill": outputs 4 to 5 are offered as a sequence with nothing to use or
                // overwrite; the assignment finds outputs 1 to 2, the first free ones.
                import("Fill", "DlgImportDISeqResolve", resolve =>
                {
                    // The sequence is shown by its first item, output 4.
                    Assert.Equal(source.GetDataItem(DITypes.Output, 4).DisplayText, ((Label)Field(resolve, "lblSourceText")).Text);
                    Assert.False(((Button)Field(resolve, "btnOvrWrt")).Enabled);
                    Assert.False(((Button)Field(resolve, "btnUseCur")).Enabled);
                    // Dynamic assignment picks the outputs without a further dialog.
                    Call(resolve, "btnDynAsg_Click", null, EventArgs.Empty);
                });
                MoveExpression move = (MoveExpression)Assert.Single(project.FlowCharts.Single(fc => fc.Name == "Fill").Blocks.OfType<MoveBlock>()).ExpressionObj;
                // Output 0 is already taken by Pump, so the range 4 to 5 is moved to 1 to 2, the
                // first two free outputs in a row.
                Assert.Equal(new[] { 1, 2 }, new[] { move.OperandToStart.LogicalIndex, move.OperandToEnd.LogicalIndex });
            });
        }

        /// <summary>A new nano10 project with I/O modules in slots 1 and 2 (outputs 0 to 7), fitted one at a time.</summary>
        private Project StartNewProjectWithTwoIOModules(FrmMain main)
        {
            // The base is the catalogue row with HardwareID 9800000.
            Project project = StartNewProject(main, row => row.HardwareID == 9800000);
            // Pass 1 fits slot 0; pass 2 fits slots 0 and 1, so the second module is added on its
            // own, after the first, giving outputs 0 to 7.
            for (int count = 1; count <= 2; count++)
            {
                // The answer runs during the Call below, inside the same loop pass, so count still
                // has that pass's value.
                When("DlgConfig", config => FitIOModules(config, count));
                Call(main, "mnuNanoConfiguration_Click", null, EventArgs.Empty);
            }
            return project;
        }

        /// <summary>DlgConfig: the I/O module in the first count slots, after the warning, then OK.</summary>
        private void FitIOModules(Form config, int count)
        {
            // Registered before the slots change, so the warning shown while they are set finds
            // its answer waiting.
            When("MessageBoxForm", box => box.DialogResult = DialogResult.Yes);
            for (int slot = 0; slot < count; slot++)
                Fit(config, slot, "I/O module");
            // OK applies the slots to the project.
            Call(config, "btnOK_Click", null, EventArgs.Empty);
        }

        [Fact]
        public void ConfigurationSetsTheEthernetAddressesAndTheLocalDigitalDirections()
        {
            OnWindowThread(main =>
            {
                // A base with local digital I/O.
                Project project = StartNewProject(main, row => row.LocalDIO > 0);
                Assert.True(project.Configuration.LocalDIO.Available);
                Assert.False(project.Configuration.Ethernet.Available);
                // The change flag is reset and checked through its private field, so the true read
                // at the end comes only from the configuration dialog.
                project.ChangesMade = ChangeTypes.None;
                Assert.False((bool)Field(project, "_ChangesMade"));

                // Controller > Configuration.
                When("DlgConfig", config =>
                {
                    // The base cannot change for an existing project, so its combo is disabled.
                    Assert.False(((ComboBox)Field(config, "cboBase")).Enabled);
                    ((CheckBox)Field(config, "chkEthernet")).Checked = true;
                    ((ComboBox)Field(config, "cboIPMode")).SelectedIndex = (int)DeviceConfig.ENetModes.Static;
                    ((CtrlIPAddressEntry)Field(config, "ctrlIPAddress")).Address = 0xC0A8010A;
                    ((CtrlIPAddressEntry)Field(config, "ctrlSubnetMask")).Address = 0xFFFFFF00;
                    ((CtrlIPAddressEntry)Field(config, "ctrlGateway")).Address = 0xC0A80101;

                    // The panel holds one control per local digital point: eight per local group.
                    ConfigLocalDio[] points = ((Panel)Field(config, "pnlLocalDio")).Controls.Cast<ConfigLocalDio>().ToArray();
                    Assert.Equal(project.Configuration.LocalDIO.Count * 8, points.Length);
                    ((RadioButton)Field(points[1], "rbOutput")).Checked = true;

                    // OK writes the Ethernet settings and the point directions into the project's
                    // DeviceConfig.
                    Call(config, "btnOK_Click", null, EventArgs.Empty);
                });
                Call(main, "mnuNanoConfiguration_Click", null, EventArgs.Empty);

                DeviceConfig configuration = project.Configuration;
                Assert.True(configuration.Ethernet.Available);
                Assert.Equal(DeviceConfig.ENetModes.Static, configuration.Ethernet.IPMode);
                Assert.Equal(0xC0A8010Au, configuration.Ethernet.IPAddress);
                Assert.Equal(0xFFFFFF00u, configuration.Ethernet.SubnetMask);
                Assert.Equal(0xC0A80101u, configuration.Ethernet.Gateway);
                // Only point 1 was switched to output. The expected direction has every bit set
                // except bit 1, so a cleared bit marks an output.
                Assert.Equal(~2ul, configuration.LocalDIO.Direction);
                // The private flag shows the dialog marked the project changed.
                Assert.True((bool)Field(project, "_ChangesMade"));

                // Both are kept in the project file.
                project.FileName = Path.Combine(_Folder, "Vex.ztart");
                // The configuration is saved and reloaded straight through Project, without the
                // window's menus.
                project.Save();
                Assert.False(project.Errors, string.Join("\n", project.ErrorList));
                Project opened = new Project(Modes.Existing);
                opened.FileName = project.FileName;
                opened.Load();
                Assert.False(opened.Errors, string.Join("\n", opened.ErrorList));
                Assert.True(opened.Configuration.Ethernet.Available);
                // The Ethernet settings are compared with the type's own == operator.
                Assert.True(opened.Configuration.Ethernet == configuration.Ethernet);
                Assert.Equal(~2ul, opened.Configuration.LocalDIO.Direction);
            });
        }

        [Fact]
        public void ConfigurationFitsAnIOModuleThatVerifiesAndRemovesItsItemsAfterTheWarning()
        {
            OnWindowThread(main =>
            {
                // The base is the catalogue row with HardwareID 9800000.
                Project project = StartNewProject(main, row => row.HardwareID == 9800000);

                // Controller > Configuration: the I/O module in slot 1 and the operator display,
                // each time after the code's warning, answered Yes.
                List<string> warnings = new List<string>();
                Action<string, string> configure = (slot1, display) => When("DlgConfig", config =>
                {
                    When("MessageBoxForm", box =>
                    {
                        warnings.Add((string)Field(box, "msgbox_text"));
                        box.DialogResult = DialogResult.Yes;
                    });
                    Fit(config, 0, slot1);
                    Fit(config, 6, display);
                    Call(config, "btnOK_Click", null, EventArgs.Empty);
                });
                configure("I/O module", "Operator display");
                Call(main, "mnuNanoConfiguration_Click", null, EventArgs.Empty);
                // The I/O module adds 8 inputs and 4 outputs.
                Assert.Equal(8, project.DataItemView(DITypes.Input).Count);
                Assert.Equal(4, project.DataItemView(DITypes.Output).Count);
                Assert.Equal(2u, project.Configuration.ModuleConfigList[ModuleTypes.Display].HardwareID);

                // Enable, then a block turning output 1 on that loops on itself, compiles for the stand-in's schema.
                FlowChart chart = Assert.Single(project.FlowCharts);
                // The block sits at row 1, column 0, with a temporary ID.
                ControlBlock turnOn = new ControlBlock(chart) { Row = 1, Col = 0, DAL_ID = chart.NextTempBlockID() };
                turnOn.SetExpressionStr("ActionList(Action(TurnOn," + new ExpressionOperand(project, DITypes.Output, 1, ExpressionOperand.ParamTypes.None, new ErrorList()).GetToken() + "))");
                Assert.True(turnOn.StringToExpression());
                chart.AddBlock(turnOn, true);
                // The block at address (0, 0) is wired to the new block, and the new block's own
                // Out loops back to itself, so the chart forms a closed path.
                chart.BlockReferenceForAddress(0, 0).UpdateConnection(ConnectionTypes.Out, turnOn);
                turnOn.UpdateConnection(ConnectionTypes.Out, turnOn);
                // CompileAll must succeed with the project's output 1 on the fitted module.
                Assert.True(project.CompileAll(13, false));

                // The modules are kept in the project file, which opens with their items.
                Project opened = SavedAndOpened(project, "IO.ztart");
                // The reopened project keeps the module fitted in slot 1.
                Assert.Equal(1u, opened.Configuration.ModuleConfigList[ModuleTypes.IOSlot1].HardwareID);

                // Slot 1 emptied: the module's items go.
                configure(Resource("Configurator_CPUSlot1_Default"), "Operator display");
                Call(main, "mnuNanoConfiguration_Click", null, EventArgs.Empty);
                // Exactly two warnings were recorded across both configurations: one for adding
                // the I/O module, and one for removing a module that holds items.
                Assert.Equal(new[] { Resource("Configurator_Warning_AddingIO"), Resource("Configurator_Warning_IOModuleRemovalWithIO") }, warnings);
                // Removing the module takes its inputs and outputs out of the project.
                Assert.Empty(project.DataItemView(DITypes.Input));
                Assert.Empty(project.DataItemView(DITypes.Output));
            });
        }

        [Fact]
        public void AnIOModuleTakenOutMovesTheOutputsAfterItInLogicAndObjectCharts()
        {
            OnWindowThread(main =>
            {
                // I/O modules in slots 1 and 2 (outputs 0 to 7); a logic chart and an action
                // object each turn output 5 on.
                Project project = StartNewProjectWithTwoIOModules(main);
                // One logic chart and one action object chart, so both kinds of chart are checked.
                FlowChart[] charts = { project.FlowCharts[0], project.AddFlowChart("Lamp", ChartTypes.ActionObj, true) };
                List<ControlExpression> turnOns = new List<ControlExpression>();
                foreach (FlowChart chart in charts)
                {
                    ControlBlock turnOn = new ControlBlock(chart) { Row = 1, Col = 0, DAL_ID = chart.NextTempBlockID() };
                    turnOn.SetExpressionStr("ActionList(Action(TurnOn," + new ExpressionOperand(project, DITypes.Output, 5, ExpressionOperand.ParamTypes.None, new ErrorList()).GetToken() + "))");
                    Assert.True(turnOn.StringToExpression());
                    chart.AddBlock(turnOn, true);
                    // The parsed expressions are kept so their operands can be read after the
                    // configuration changes.
                    turnOns.Add((ControlExpression)turnOn.ExpressionObj);
                }

                // Slot 1 emptied: the second module's outputs become 0 to 3 in both charts.
                When("DlgConfig", config =>
                {
                    When("MessageBoxForm", box => box.DialogResult = DialogResult.Yes);
                    Fit(config, 0, Resource("Configurator_CPUSlot1_Default"));
                    Call(config, "btnOK_Click", null, EventArgs.Empty);
                });
                Call(main, "mnuNanoConfiguration_Click", null, EventArgs.Empty);
                // Only the second module's four outputs remain.
                Assert.Equal(4, project.DataItemView(DITypes.Output).Count);
                // Output 5 was the second module's output 1 (4 to 7). After renumbering to 0 to 3
                // it becomes 1 in both charts.
                Assert.Equal(new[] { 1, 1 }, turnOns.Select(turnOn => turnOn.ControlItems[0].Operand.LogicalIndex));
            });
        }

        [Fact]
        public void AProjectWithTheHighSpeedCounterModuleAndAControlBlockOnItSavesAndOpens()
        {
            OnWindowThread(main =>
            {
                Project project = StartNewProject(main, row => row.HardwareID == 9800000);
                When("DlgConfig", config =>
                {
                    // The warning for fitting the module is answered Yes.
                    When("MessageBoxForm", box => box.DialogResult = DialogResult.Yes);
                    Fit(config, 0, "High speed counter module");
                    Call(config, "btnOK_Click", null, EventArgs.Empty);
                });
                Call(main, "mnuNanoConfiguration_Click", null, EventArgs.Empty);
                // The module adds two HSC items.
                Assert.Equal(2, project.DataItemView(DITypes.HSC).Count);
                // The mode is set in the configuration so the save and reload below can check it.
                project.Configuration.HSC[0].Mode = DeviceConfig.HSCModes.RisingEdge;

                // A Control block on HSC 0 with the action its list shows once opened, not picked.
                BlockBase control = EditorJobsTests.DropAndEdit(main, main.MdiChildren.Single(), project, "tsbtnControl", "DlgEditControl", dialog =>
                {
                    // Type HSC and item 0 in the first action row of the Control dialog.
                    EditorJobsTests.Pick(dialog, "cboType0", "HSC");
                    EditorJobsTests.Enter(dialog, "diEntry0", "txtDataItem", "0");
                    // OnDropDown is called directly so the action list fills as it would on
                    // opening, without an action being picked.
                    Call(dialog.Controls.Find("cboAction0", true).Single(), "OnDropDown", EventArgs.Empty);
                });
                // The expression records the action shown first in the list, Enable, on the HSC
                // item token.
                Assert.Equal("ActionList(Action(Enable,$37600000))", control.ExpressionStr);

                Project opened = SavedAndOpened(project, "HSC.ztart");
                Assert.Equal(2, opened.DataItemView(DITypes.HSC).Count);
                Assert.Equal(DeviceConfig.HSCModes.RisingEdge, opened.Configuration.HSC[0].Mode);
                // The reopened chart holds the same expression at address (1, 1), where
                // DropAndEdit placed the block.
                Assert.Equal(control.ExpressionStr, opened.FlowCharts[0].BlockReferenceForAddress(1, 1).ExpressionStr);
            });
        }

        [Fact]
        public void AMessageShowsAFlagUnaskedAndANewRegisterAfterItsSubtypeIsAsked()
        {
            OnWindowThread(main =>
            {
                Project project = StartNewProject(main, row => true);
                // Opening the message view stores its editor in the main window's _MessageEditor
                // field.
                Call(main, "mnuViewMessages_Click", null, EventArgs.Empty);
                Form editor = (Form)Field(main, "_MessageEditor");
                Button insert = (Button)Field(editor, "btnInsertDataDisplay");

                // Messages > Insert Display DI: a flag has no subtype to ask for.
                EditorJobsTests.Pick(editor, "cboDataDisplayType", "Flag");
                EditorJobsTests.Enter(editor, "diEntryDataDisplayItem", "txtDataItem", "1");
                // The flag is inserted without any subtype dialog, so its subtype stays None.
                Call(editor, "btnInsertDataDisplayItem_Click", null, EventArgs.Empty);
                Assert.Equal(DISubTypes.None, project.GetDataItem(DITypes.Flag, 1).SubType);

                // A new register has none chosen yet, on the second line: Cancel leaves nothing to insert, OK gives it Integer.
                editor.GetType().GetField("_FocusPnlInx", Any).SetValue(editor, 20);
                // Entering a new register asks for its subtype; Cancel leaves the item without
                // one, so Insert stays disabled.
                When("DlgSelectSubType", dialog => Call(dialog, "btnCancel_Click", null, EventArgs.Empty));
                EditorJobsTests.Pick(editor, "cboDataDisplayType", "Register");
                EditorJobsTests.Enter(editor, "diEntryDataDisplayItem", "txtDataItem", "1");
                Assert.False(insert.Enabled);
                // Entering the same register again asks once more; OK gives it Integer and enables
                // Insert.
                When("DlgSelectSubType", dialog => Call(dialog, "btnOK_Click", null, EventArgs.Empty));
                EditorJobsTests.Enter(editor, "diEntryDataDisplayItem", "txtDataItem", "1");
                Assert.True(insert.Enabled);
                Call(editor, "btnInsertDataDisplayItem_Click", null, EventArgs.Empty);
                // The inserted register now carries the Integer subtype in the project.
                Assert.Equal(DISubTypes.Integer, project.GetDataItem(DITypes.Register, 1).SubType);
            });
        }

        /// <summary>The project saved under that name in the test folder, then opened from the file without errors.</summary>
        private Project SavedAndOpened(Project project, string name)
        {
            // Only the reload is checked for errors here; the save's own errors are left to the
            // caller.
            project.FileName = Path.Combine(_Folder, name);
            project.Save();
            Project opened = new Project(Modes.Existing);
            opened.FileName = project.FileName;
            opened.Load();
            Assert.False(opened.Errors, string.Join("\n", opened.ErrorList));
            return opened;
        }

        /// <summary>DlgConfig: the catalogue module of that text in the slot line given.</summary>
        private static void Fit(Form config, int slot, string module)
        {
            // _SlotBoxes holds one combo per slot line, indexed from 0.
            ComboBox box = ((List<ComboBox>)Field(config, "_SlotBoxes"))[slot];
            // If the text is not listed, IndexOf gives -1, and setting -1 clears the selection.
            box.SelectedIndex = box.Items.IndexOf(module);
        }

        [Fact]
        public void PropertiesConnectionSettingsAndPreferencesAreKept()
        {
            OnWindowThread(main =>
            {
                Project project = StartNewProject(main, row => true);

                // File > Properties: the property grid edits the project.
                When("DlgProjectProperties", properties =>
                {
                    // The grid edits the project instance itself.
                    PropertyGrid grid = (PropertyGrid)Field(properties, "ProjectProperties");
                    Assert.Same(project, grid.SelectedObject);
                    // The value is set through TypeDescriptor, the same property descriptor the
                    // grid uses, rather than the property setter.
                    TypeDescriptor.GetProperties(grid.SelectedObject)["Name"].SetValue(grid.SelectedObject, "Pump");
                    // The dialog is closed directly; the change is already on the project.
                    properties.Close();
                });
                Call(main, "mnuFileProperties_Click", null, EventArgs.Empty);
                Assert.Equal("Pump", project.Name);

                // File > Connection Settings: the port chosen is the user's primary port; the
                // unavailable-port note shows only for a saved port the system lacks.
                App.Preferences[pt.User].Prefix = "User.Communications";
                // The user's real primary port is kept, so the finally block can put it back.
                string primary = App.Preferences[pt.User].Item("Primary");
                try
                {
                    // "None" as the saved port is one the system can be expected to have, so the
                    // unavailable note stays hidden.
                    App.Preferences[pt.User].UpdateDataElement("Primary", "None");
                    string chosen = null;
                    When("DlgConnectionSettings", settings =>
                    {
                        Assert.False(((Label)Field(settings, "lblComPortUnavailable")).Visible);
                        ComboBox ports = (ComboBox)Field(settings, "cboNanoLC");
                        // The last port in the list is chosen, whichever ports the machine offers.
                        ports.SelectedIndex = ports.Items.Count - 1;
                        chosen = ports.Text;
                        Call(settings, "btnOK_Click", null, EventArgs.Empty);
                    });
                    Call(main, "mnuFileConnectionSettings_Click", null, EventArgs.Empty);
                    // The prefix is set again before reading, because the dialog may have changed
                    // it.
                    App.Preferences[pt.User].Prefix = "User.Communications";
                    // The default entry is stored as "None"; any other choice is stored as its
                    // text.
                    Assert.Equal(chosen == Resource("ConnectionSettings_Default") ? "None" : chosen, App.Preferences[pt.User].Item("Primary"));

                    // A saved port that the system lacks shows the note, and the combo shows the
                    // name followed by three asterisks.
                    App.Preferences[pt.User].UpdateDataElement("Primary", "COM99");
                    When("DlgConnectionSettings", settings =>
                    {
                        Assert.True(((Label)Field(settings, "lblComPortUnavailable")).Visible);
                        Assert.Equal("COM99***", ((ComboBox)Field(settings, "cboNanoLC")).Text);
                        Call(settings, "btnCancel_Click", null, EventArgs.Empty);
                    });
                    Call(main, "mnuFileConnectionSettings_Click", null, EventArgs.Empty);
                }
                finally
                {
                    // Restoring in finally puts the user's port back even when an assertion above
                    // fails.
                    App.Preferences[pt.User].Prefix = "User.Communications";
                    App.Preferences[pt.User].UpdateDataElement("Primary", primary);
                }

                // File > Preferences: a change saved for this project only.
                string before = project.Preferences;
                // Toggling the grid-lines box makes the preferences differ from before whatever
                // its first state.
                When("DlgPreferences", preferences =>
                {
                    CheckBox grid = (CheckBox)Field(preferences, "chkGridLines");
                    grid.Checked = !grid.Checked;
                    // The save-scope dialog opens from inside the preferences' OK, so its answer
                    // is registered within this answer.
                    When("DlgPreferencesSave", save => Call(save, "btnOK_Click", null, EventArgs.Empty));
                    Call(preferences, "btnOK_Click", null, EventArgs.Empty);
                });
                Call(main, "mnuFilePreferences_Click", null, EventArgs.Empty);
                // The project's own preferences text changed, so the change went to this project.
                Assert.NotEqual(before, project.Preferences);
            });
        }

        #region Helpers

        /// <summary>
        /// The main window on an STA thread, as FrmMainTests makes it (with the program's
        /// command-line file, if any); the action runs with it shown. Failures in dialog answers
        /// and window messages are kept.
        /// </summary>
        private void OnWindowThread(Action<FrmMain> action, string cmdLineFile = null)
        {
            // Windows Forms needs an STA thread with its own message loop. The test thread waits
            // on Join while this thread runs the window.
            Thread ui = new Thread(() =>
            {
                // Exceptions thrown by handlers while messages are pumped on this thread come here
                // instead of ending the process; only the first is kept.
                Application.ThreadException += (sender, e) => _Failure = _Failure ?? e.Exception;
                // The user preferences are App's, shared with the other tests: their prefix and
                // the values the jobs here change are put back as they were.
                Preferences user = App.Preferences[pt.User];
                // Prefix, content and source file are taken before the window exists, so the
                // finally block can restore them even when the window fails to build.
                string prefix = user.Prefix;
                string content = user.PreferencesContent();
                string source = user.SourceFile;
                try
                {
                    // Disposing the main window after the action releases its MDI children before
                    // the next test builds one.
                    using (FrmMain main = new FrmMain(cmdLineFile))
                    {
                        // Showing the window runs its load, which posts the start-up dialog.
                        main.Show();
                        action(main);
                    }
                }
                catch (Exception e)
                {
                    // A failing assertion from the action lands here and is reported after Join.
                    _Failure = _Failure ?? e;
                }
                finally
                {
                    // The content is reloaded and _SourceFile is reset by reflection, so the next
                    // test sees the same user preferences and source file.
                    user.Load(content);
                    typeof(Preferences).GetField("_SourceFile", Any).SetValue(user, source);
                    user.Prefix = prefix;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            // A background thread cannot keep the test process alive if it never ends.
            ui.IsBackground = true;
            ui.Start();

            // Two minutes is the limit for the whole action; on time-out the message lists every
            // open form, which shows the dialog nobody answered.
            Assert.True(ui.Join(TimeSpan.FromMinutes(2)), "The window thread did not end; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " '" + f.Text + "'")));
            // A failure stored on the window thread fails the test here, with its full text.
            Assert.True(_Failure == null, _Failure?.ToString());
        }

        /// <summary>
        /// The start-up dialog the main window posts when it loads: Create New, then DlgConfig's
        /// OK on the first base unit the catalogue row test accepts.
        /// </summary>
        private Project StartNewProject(FrmMain main, Func<ConfigurationDataSet.BrararaModuleRow, bool> baseUnit)
        {
            // Both answers are registered before the wait loop, which pumps the messages the
            // posted start-up dialog needs.
            When("DlgStartup", startup => Call(startup, "btnCreateNew_Click", null, EventArgs.Empty));
            When("DlgConfig", config =>
            {
                var rows = (List<ConfigurationDataSet.BrararaModuleRow>)Field(config, "_BaseRows");
                ((ComboBox)Field(config, "cboBase")).SelectedIndex = rows.FindIndex(row => baseUnit(row));
                Call(config, "btnOK_Click", null, EventArgs.Empty);
            });

            Stopwatch wait = Stopwatch.StartNew();
            // The loop ends when the project exists, when a failure has been stored, or after 30
            // seconds; Assert.NotNull then reports a project that never appeared.
            while (Field(main, "_Project") == null && _Failure == null && wait.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            Project project = (Project)Field(main, "_Project");
            Assert.NotNull(project);
            // A new project opens with exactly one chart editor.
            Assert.Single(main.MdiChildren);
            return project;
        }

        /// <summary>
        /// Answers the next dialog of that type once it shows: a timer ticks in the dialog's own
        /// message loop. A failing answer closes the dialog so the test goes on to report it.
        /// </summary>
        private void When(string formType, Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            // A 50 ms tick is short enough for tests and lets the timer keep running inside any
            // modal loop on this thread.
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                // Only a visible form of that exact type name counts, so a dialog that is still
                // being built is passed over.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == formType && f.Visible);
                if (form == null)
                    return;
                // The timer stops and is disposed before answering, so it answers once, and a
                // modal loop opened by the answer cannot tick this timer again.
                timer.Stop();
                timer.Dispose();
                try
                {
                    answer(form);
                }
                catch (Exception failure)
                {
                    // Closing the dialog ends its modal loop, so the blocked Call returns and the
                    // stored failure is reported instead of waiting until Join times out.
                    _Failure = _Failure ?? failure;
                    form.Close();
                }
            };
            timer.Start();
        }

        /// <summary>Mono's open and save file dialog: the file name typed, then Open or Save.</summary>
        private static void FileDialog(Form dialog, string file)
        {
            // The file-name box is the combo of exactly type ComboBox whose text does not contain
            // "*."; that test skips the file-type filter combo.
            dialog.Controls.OfType<ComboBox>().First(box => box.GetType() == typeof(ComboBox) && !box.Text.Contains("*.")).Text = file;
            // Whichever of Open and Save the dialog shows is pressed, so this one helper serves
            // both kinds of dialog.
            dialog.Controls.OfType<Button>().First(button => button.Text == "Open" || button.Text == "Save").PerformClick();
        }

        /// <summary>The flowchart manager (View > Flowcharts) on the main window's project, not modal.</summary>
        private static Form Manager(FrmMain main)
        {
            // The manager type is not public, so it is found by name and built through its
            // non-public constructor.
            Form manager = (Form)Activator.CreateInstance(typeof(FrmMain).Assembly.GetType("TELRITRO.Brarara.DlgFlowChartManager"), true);
            // Setup gives the manager the main window's current project and the main window.
            Call(manager, "Setup", Field(main, "_Project"), main);
            manager.Show();
            return manager;
        }

        /// <summary>The flowchart manager: Open on its first logic chart.</summary>
        private static void OpenFirstChart(Form manager)
        {
            TreeView logic = (TreeView)Field(manager, "treeLogicCharts");
            logic.SelectedNode = logic.Nodes[0];
            // Open records the first chart; the handler that showed the manager then opens it.
            Call(manager, "btnOpen_Click", null, EventArgs.Empty);
        }

        /// <summary>DlgFlowChartRename: the name given (null keeps the one offered), then OK.</summary>
        private static void Rename(Form rename, string name)
        {
            // Without a name, the offered name stays, as when Copy offers the next default.
            if (name != null)
                ((TextBox)Field(rename, "txtName")).Text = name;
            Call(rename, "btnOK_Click", null, EventArgs.Empty);
        }

        private static string Resource(string name)
        {
            Type resources = typeof(FrmMain).Assembly.GetType("TELRITRO.Brarara.Nano_Resources");
            // The resource class exposes each string as a static property, read with a null
            // target.
            return (string)resources.GetProperty(name, Any).GetValue(null, null);
        }

        /// <summary>The chart a flowchart manager node stands for (its name).</summary>
        private static string Chart(TreeNode node)
        {
            // Each node's type has a public FlowChart property; its Name is what the order
            // assertions compare.
            return ((FlowChart)node.GetType().GetProperty("FlowChart").GetValue(node)).Name;
        }

        private static object Field(object owner, string name)
        {
            // GetField on a derived type does not return private fields declared on its base
            // types, so each type is searched with DeclaredOnly up to object.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field.GetValue(owner);
            }
            // An unknown name fails here with the owner's type and the field name.
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        private static object Get(object owner, string name)
        {
            return owner.GetType().GetProperty(name, Any).GetValue(owner, null);
        }

        private static object Call(object owner, string name, params object[] args)
        {
            MethodInfo method = null;
            // Stops at the first type, walking up from the owner, that declares a method with this
            // name and argument count; overloads with the same count are not told apart.
            for (Type type = owner.GetType(); type != null && method == null; type = type.BaseType)
                method = type.GetMethods(Any | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
            if (method == null)
                throw new MissingMethodException(owner.GetType().Name, name);
            try
            {
                // Null arguments count toward the parameter count, so passing null still selects
                // two-parameter handlers.
                return method.Invoke(owner, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrowing the inner exception keeps its stack trace, so an assertion failing
                // inside a handler surfaces as itself rather than wrapped in
                // TargetInvocationException; the throw after it is never reached, but lets the
                // catch block end in a throw.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        #endregion
    }
}
