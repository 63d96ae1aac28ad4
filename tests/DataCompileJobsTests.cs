using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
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
    /// Data item editor, verify with the project information window, and the project rebuilt from
    /// an upload log on the command line, each through FrmMain as the user starts them. The main
    /// window opens the command line's file itself; the modal dialogs on the way (chart manager,
    /// "Upload complete") are closed as they come and recorded.
    /// </summary>
    [Collection("FrmMain")]
    public class DataCompileJobsTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string _UserPreferencesFile;
        private readonly byte[] _UserPreferences;

        public DataCompileJobsTests()
        {
            ShippedFiles.Use();
            Directory.CreateDirectory(_Folder);
            // Opening a project writes the last project and the recent list into the user's
            // preferences; they are put back afterwards.
            _UserPreferencesFile = App.PreferencesPath + @"\" + App.UserPreferencesFile;
            _UserPreferences = File.ReadAllBytes(_UserPreferencesFile);
        }

        public void Dispose()
        {
            File.WriteAllBytes(_UserPreferencesFile, _UserPreferences);
            App.Preferences[pt.User].Load(App.PreferencesPath, App.UserPreferencesFile, false);
            Directory.Delete(_Folder, true);
        }

        [Fact]
        public void VerifyListsTheMessagesAndADoubleClickedErrorOpensItsBlock()
        {
            // A new project's chart holds only its Enable block, whose exit leads nowhere.
            string file = SaveProject(NewProject(false));

            RunMain(file, (main, project, modals) =>
            {
                modals.Clear();
                // Controller > Verify Program.
                Invoke(main, "VerifyProgram", false);
                Pump();
                Assert.False(project.CompileBuffer.CompileOK);

                Form info = (Form)Field(main, "_ProjectInformation");
                DataGridView grid = (DataGridView)Field(info, "dgvMessages");
                int errorRow = -1;
                foreach (DataGridViewRow row in grid.Rows)
                {
                    DataRowView message = row.DataBoundItem as DataRowView;
                    if (message != null && (CompileMessageTable.MsgLevels)message["Level"] == CompileMessageTable.MsgLevels.Error)
                        errorRow = row.Index;
                }
                Assert.True(errorRow >= 0, "no error line");
                Assert.IsType<EnableBlock>(((DataRowView)grid.Rows[errorRow].DataBoundItem)["Object"]);

                // The double-click on the error line opens the chart at the block.
                grid.CurrentCell = grid[0, errorRow];
                typeof(DataGridView).GetMethod("OnCellDoubleClick", Private).Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, errorRow) });
                Pump();
                IList sessions = (IList)Field(main, "_FlowChartSessions");
                Assert.Equal(1, sessions.Count);
                Assert.Empty(modals);
            });
        }

        [Fact]
        public void AnUploadLogOnTheCommandLineGivesChartsThatOpenWithTheirConnectorsRouted()
        {
            // The image of a program, as a compile log writes it.
            Project original = NewProject(true);
            Assert.True(original.CompileAll(false));
            string log = Path.Combine(_Folder, "Program.Upload.Bin");
            original.CompileBuffer.WriteToLogFile(log);

            RunMain(log, (main, project, modals) =>
            {
                // "Upload complete", then the chart manager.
                Assert.Equal(2, modals.Count);
                FlowChart chart = Assert.Single(project.FlowCharts);
                Assert.Equal(original.FlowCharts[0].Name, chart.Name);
                Assert.Equal(2, chart.BlockCount);
                Assert.True(chart.AutoRouteOnOpen);

                // The editor routes the uploaded connections as it opens the chart, without an
                // error box.
                modals.Clear();
                Form editor = (Form)typeof(FrmMain).GetMethod("FlowChartOpen", Private, null, new[] { typeof(string) }, null).Invoke(main, new object[] { chart.Name });
                Pump();
                Assert.Empty(modals);
                Assert.False(chart.AutoRouteOnOpen);
                Assert.Equal(2, ((ICollection)Field(editor, "_FCEConnectors")).Count);
                Assert.Equal(2, chart.Connectors.Count);
            });
        }

        [Fact]
        public void TheDataItemEditorShowsEachTypeOnItsTabEditsTagNamesAndClosesInPanelMode()
        {
            string file = SaveProject(NewProject(false));

            RunMain(file, (main, project, modals) =>
            {
                modals.Clear();
                int flags = project.DataItemView(DITypes.Flag).Count;
                ToolStripMenuItem tabView = (ToolStripMenuItem)Field(main, "mnuTabViewDIEditor");

                // View > Data Items with the tab view.
                tabView.Checked = true;
                Invoke(main, "mnuViewDataItems_Click", null, EventArgs.Empty);
                Pump();
                Form editor = (Form)Field(main, "_DataItemEditor");
                TabControl tabs = (TabControl)Field(editor, "tabControlDI");
                Assert.NotEmpty(tabs.TabPages);
                DataGridView registers = null;
                foreach (TabPage tab in tabs.TabPages)
                {
                    tabs.SelectedTab = tab;
                    Pump();
                    DITypes type = (DITypes)Field(tab, "_type");
                    DataGridView grid = (DataGridView)tab.Controls[0];
                    Assert.Equal(project.DataItemView(type).Count, grid.Rows.Count);
                    Assert.Equal(type, new DataItem(((DataRowView)grid.Rows[0].DataBoundItem).Row).Type);
                    // The cross reference link of each row.
                    DataGridViewLinkColumn xref = (DataGridViewLinkColumn)grid.Columns[0];
                    Assert.Equal(xref.Text, grid[0, 0].FormattedValue);
                    if (type == DITypes.Register)
                        registers = grid;
                }
                // The project's own view of a type still holds that type only.
                Assert.Equal(flags, project.DataItemView(DITypes.Flag).Count);

                // A new tag name typed into the grid.
                tabs.SelectedTab = (TabPage)registers.Parent;
                Pump();
                string logicalID = Convert.ToString(registers[1, 0].Value);
                registers.CurrentCell = registers[2, 0];
                Pump();
                if (!registers.IsCurrentCellInEditMode)
                    Assert.True(registers.BeginEdit(true));
                registers.EditingControl.Text = "Pump speed";
                registers.NotifyCurrentCellDirty(true);
                Assert.True(registers.EndEdit());
                registers.CurrentCell = registers[2, 1];
                Pump();
                Assert.Equal("Pump speed", project.GetDataItem(logicalID).TagName);
                Assert.Equal(ChangeTypes.Changes, project.ChangesMade);

                // The collapsible panels, closed again.
                editor.Close();
                Pump();
                tabView.Checked = false;
                Invoke(main, "mnuViewDataItems_Click", null, EventArgs.Empty);
                Pump();
                editor = (Form)Field(main, "_DataItemEditor");
                Assert.NotEmpty(((Panel)Field(editor, "DataItemsPanel")).Controls);
                editor.Close();
                Pump();
                Assert.Null(Field(main, "_DataItemEditor"));
                Assert.Empty(modals);

                // Connecting or simulating afterwards tells no closed editor's grid.
                Invoke(main, "OnConnectionStateChange", new FrmMain.NanoConnectEventArgs(true));
            });
        }

        [Fact]
        public void TheDataItemEditorOpenedAgainShowsEveryTabsRows()
        {
            string file = SaveProject(NewProject(false));

            RunMain(file, (main, project, modals) =>
            {
                ((ToolStripMenuItem)Field(main, "mnuTabViewDIEditor")).Checked = true;
                // View > Data Items, and the editor's Close, three times.
                for (int opening = 0; opening < 3; opening++)
                {
                    Invoke(main, "mnuViewDataItems_Click", null, EventArgs.Empty);
                    Pump();
                    Form editor = (Form)Field(main, "_DataItemEditor");
                    TabControl tabs = (TabControl)Field(editor, "tabControlDI");
                    foreach (TabPage tab in tabs.TabPages)
                    {
                        tabs.SelectedTab = tab;
                        Pump();
                        Assert.Equal(project.DataItemView((DITypes)Field(tab, "_type")).Count, ((DataGridView)tab.Controls[0]).Rows.Count);
                    }
                    Invoke(editor, "btnClose_Click", null, EventArgs.Empty);
                    Pump();
                    Assert.Null(Field(main, "_DataItemEditor"));
                }
            });
        }

        /// <summary>
        /// Starts the program with a file on its command line on a window thread, lets it open the
        /// file, and runs check with the main window, its project and the modal dialogs shown.
        /// </summary>
        private static void RunMain(string commandLineFile, Action<FrmMain, Project, List<string>> check)
        {
            Exception failure = null;
            Thread ui = new Thread(() =>
            {
                // Mono ends the program on an exception in a window's message; it is kept here.
                Application.ThreadException += (sender, e) => failure = failure ?? e.Exception;
                string prefix = App.Preferences[pt.User].Prefix;
                List<string> modals = new List<string>();
                try
                {
                    using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer())
                    using (FrmMain main = new FrmMain(commandLineFile))
                    {
                        closer.Interval = 200;
                        closer.Tick += (sender, e) =>
                        {
                            foreach (Form form in Application.OpenForms)
                            {
                                if (!form.Modal)
                                    continue;
                                modals.Add(form.GetType().Name + ": " + form.Text);
                                form.Close();
                                break;
                            }
                        };
                        closer.Start();

                        main.Show();
                        for (int i = 0; i < 40 && (Field(main, "_Project") == null || modals.Count == 0); i++)
                            Pump();
                        for (int i = 0; i < 4; i++)
                            Pump();
                        Project project = (Project)Field(main, "_Project");
                        Assert.NotNull(project);
                        foreach (Form child in main.MdiChildren)
                            child.Close();
                        Pump();

                        check(main, project, modals);
                        // A save prompt on closing is answered by the closer too.
                        main.Close();
                        closer.Stop();
                    }
                }
                catch (Exception e)
                {
                    failure = failure ?? e;
                }
                finally
                {
                    App.Preferences[pt.User].Prefix = prefix;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();

            Assert.True(ui.Join(TimeSpan.FromMinutes(2)), "The window thread did not end (a modal dialog open?).");
            Assert.True(failure == null, failure?.ToString());
        }

        private static void Pump()
        {
            for (int i = 0; i < 10; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, Private).GetValue(target);
        }

        private static void Invoke(object target, string name, params object[] arguments)
        {
            target.GetType().GetMethod(name, Private).Invoke(target, arguments);
        }

        /// <summary>
        /// FrmMain.CreateNewProject with DlgConfig's OK on the first base unit, and a new chart
        /// with its Enable block; with program, the Enable leads to a block turning flag 0 on that
        /// loops on itself.
        /// </summary>
        private static Project NewProject(bool program)
        {
            Project project = new Project(Modes.NewMode);
            project.New();
            project.CreatedBy = App.UserName;
            project.EditedBy = App.UserName;
            project.Preferences = App.Preferences[pt.User].PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);
            project.Description = string.Empty;
            Assert.True(project.OpenConfigurationDS());
            foreach (ConfigurationDataSet.BrararaModuleRow row in project.ConfigurationDS.BrararaModule.Rows)
            {
                if (row.TypeID != (int)ModuleTypes.Base)
                    continue;
                project.Configuration.BaseID = row.HardwareID;
                break;
            }
            project.LoadBaseUnitConfiguration(true);

            FlowChart chart = project.AddFlowChart("Main", ChartTypes.FlowChart, false);
            EnableBlock enable = new EnableBlock(chart);
            enable.Row = 0;
            enable.Col = 0;
            enable.Number = 0;
            chart.AddBlock(enable, true);
            if (program)
            {
                ControlBlock control = new ControlBlock(chart);
                ControlExpression expression = new ControlExpression(control);
                expression.ControlItems[0].Operand.DiType = DITypes.Flag;
                expression.ControlItems[0].Operand.LogicalIndex = 0;
                expression.ControlItems[0].Operand.DiSubType = project.GetDataItem(DITypes.Flag, 0).SubType;
                expression.ControlItems[0].Action = ControlItem.ActionTypes.TurnOn;
                control.Row = 1;
                control.Col = 0;
                control.DAL_ID = chart.NextTempBlockID();
                chart.AddBlock(control, true);
                Assert.True(expression.IsValid());
                control.ExpressionStr = expression.ExpressionToString();
                enable.UpdateConnection(ConnectionTypes.Out, control, Anchors.BottomCenter, Anchors.BlockTop);
                control.UpdateConnection(ConnectionTypes.Out, control, Anchors.BottomCenter, Anchors.BlockTop);
            }
            return project;
        }

        /// <summary>FrmFlowChartEditor.Save, then File > Save As.</summary>
        private string SaveProject(Project project)
        {
            foreach (FlowChart chart in project.FlowCharts)
            {
                chart.LastEditDate = DateTime.Now;
                chart.NumberOfCols = 10;
                chart.Save(true);
            }
            project.FileName = Path.Combine(_Folder, "Project." + App.ProjectFileExtention);
            project.Save();
            Assert.False(project.Errors, string.Join("\n", project.ErrorList));
            return project.FileName;
        }
    }
}
