using System;
using System.Collections;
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
    /// The main window and the flowchart editor of a new project, made as the program makes
    /// them, under Xvfb. They move App's shared preference prefixes, so nothing runs beside them.
    /// </summary>
    [Collection("FrmMain")]
    public class FrmMainTests
    {
        public FrmMainTests()
        {
            ShippedFiles.Use();
        }

        [Fact]
        public void NewProjectOpensAnEmptyFlowchartEditor()
        {
            Exception failure = null;
            Thread ui = new Thread(() =>
            {
                // Mono ends the program on an exception in a window's message; it is kept here.
                Application.ThreadException += (sender, e) => failure = e.Exception;
                string prefix = App.Preferences[pt.User].Prefix;
                try
                {
                    using (FrmMain main = new FrmMain(null))
                    {
                        // Load sets the tool bars. The start-up dialog it posts never opens, as
                        // no message loop runs on this thread.
                        main.Show();

                        // CreateNewProject, with DlgConfig's OK on the first controller.
                        Project project = NewProject();
                        typeof(FrmMain).GetField("_Project", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, project);
                        typeof(FrmMain).GetMethod("ChartNew", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { ChartTypes.FlowChart });

                        IList sessions = (IList)typeof(FrmMain).GetField("_FlowChartSessions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
                        Form editor = Assert.Single(main.MdiChildren);
                        Assert.Same(editor, Assert.Single(sessions));
                        Assert.True(editor.Visible);

                        // The chart with its Enable block only, painted once.
                        FlowChart chart = Assert.Single(project.FlowCharts);
                        Assert.Equal(BlockTypes.Enable, Assert.Single(chart.Blocks).Type);
                        editor.Refresh();
                    }
                }
                catch (Exception e)
                {
                    failure = e;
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

        private static Project NewProject()
        {
            Project project = new Project(Modes.NewMode);
            project.New();
            project.CreatedBy = App.UserName;
            project.EditedBy = App.UserName;
            project.Preferences = App.Preferences[pt.User].PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);
            App.Preferences[pt.Current] = new Preferences(App.Preferences, pt.Current.ToString());
            App.Preferences[pt.Current].Load(project.Preferences);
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
            return project;
        }
    }

    [CollectionDefinition("FrmMain", DisableParallelization = true)]
    public class FrmMainCollection
    {
    }
}
