using System;
using System.Windows.Forms;

using AppUtilities;

namespace TELRITRO.Brarara
{
    public sealed partial class FrmMain : Form
    {
        #region Constructors

        /// <summary>
        /// The main window.
        /// </summary>
        /// <param name="cmdLineFile">the program's argument: a project file to open, or an upload
        /// log (.Bin) to rebuild the project from; null to show the start-up dialog</param>
        public FrmMain(string cmdLineFile)
        {
            InitializeComponent();

            _CmdLineFile = cmdLineFile;

            // App's configuration is read from no file. The simulator scans only once with a zero
            // period, and the monitor's block trace polls with this period (its timer refuses zero).
            App.Config_EasyTracUpdateInterval = 500;
            App.Config_SimulatorScanInterval = 20;
            // The connection wizard offers its Utilities (firmware update, clear project).
            App.Config_BootLoadModeEnabled = true;

            // The block each tool bar button drops, read back by the tool bar handlers.
            tsbtnCompare.Tag = BlockTypes.Compare;
            tsbtnControl.Tag = BlockTypes.Control;
            tsbtnDecision.Tag = BlockTypes.Decision;
            tsbtnMath.Tag = BlockTypes.Math;
            tsbtnMessage.Tag = BlockTypes.Message;
            tsbtnMove.Tag = BlockTypes.Move;
            tsbtnWait.Tag = BlockTypes.Wait;
            tsbtnNote.Tag = BlockTypes.Note;
            tsbtnDecisionFP.Tag = BlockTypes.Decision;
            tsbtnCompareFP.Tag = BlockTypes.Compare;
            tsbtnWaitFP.Tag = BlockTypes.Wait;
            tsbtnControlFP.Tag = BlockTypes.Control;
            tsbtnMathFP.Tag = BlockTypes.Math;
            tsbtnMoveFP.Tag = BlockTypes.Move;
            tsbtnExAction.Tag = BlockTypes.ExAction;
            tsbtnExTest.Tag = BlockTypes.ExTest;
            tsbtnTaskStart.Tag = BlockTypes.TaskStart;
            tsbtnTaskRestart.Tag = BlockTypes.TaskRestart;
            tsbtnTaskTest.Tag = BlockTypes.TaskTest;
            tsbtnTaskStop.Tag = BlockTypes.StopTask;
            tsbtnTaskAbort.Tag = BlockTypes.AbortTask;
            tsbtnNoteFP.Tag = BlockTypes.Note;

            // The zoom levels in the order the editors index them: 200 % at 0 down to 10 % at 10.
            tscboZoom.Items.AddRange(new object[] {
                FlowChart_Resources_Invariant.Zoom_Percent_200,
                FlowChart_Resources_Invariant.Zoom_Percent_175,
                FlowChart_Resources_Invariant.Zoom_Percent_150,
                FlowChart_Resources_Invariant.Zoom_Percent_125,
                FlowChart_Resources_Invariant.Zoom_Percent_100,
                FlowChart_Resources_Invariant.Zoom_Percent_75,
                FlowChart_Resources_Invariant.Zoom_Percent_50,
                FlowChart_Resources_Invariant.Zoom_Percent_25,
                FlowChart_Resources_Invariant.Zoom_Percent_20,
                FlowChart_Resources_Invariant.Zoom_Percent_15,
                FlowChart_Resources_Invariant.Zoom_Percent_10});
            tscboZoom.SelectedIndexChanged += tbcboZoom_SelectedIndexChanged;

            // Closes a block fly-out shortly after the pointer has left it.
            _DropDownCloseDelayTimer = new System.Windows.Forms.Timer(components);
            _DropDownCloseDelayTimer.Tick += tsddDelayedClose_TimerTick;

            // One tick per period on the UI thread; each tick re-enables the timer at its end.
            _EasyTracTimer = new System.Timers.Timer(App.Config_EasyTracUpdateInterval);
            _EasyTracTimer.AutoReset = false;
            _EasyTracTimer.SynchronizingObject = this;
            _EasyTracTimer.Elapsed += EasyTrac_TimerTick;

            MRU_Load();
        }

        #endregion

        #region Start-up

        private void FrmMain_Load(object sender, EventArgs e)
        {
            // The block tool bar style comes first: the status update shows or hides its tool bar.
            SetPreferences();
            UpdateControllerUIStatus();

            // The file or the start-up dialog opens once the main window is on screen behind it.
            BeginInvoke(new MethodInvoker(OpenCmdLineFile));
        }

        /// <summary>
        /// Open the command line's project file, or rebuild the project from its upload log; with
        /// no file, or when it fails, the start-up dialog is shown.
        /// </summary>
        private void OpenCmdLineFile()
        {
            bool opened = false;

            if (!string.IsNullOrEmpty(_CmdLineFile))
            {
                if (!System.IO.File.Exists(_CmdLineFile))
                    MessageBox.Show(Nano_Resources.Error_UnableToOpenCommandLineProject + _CmdLineFile, Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (_CmdLineFile.EndsWith("." + App.ProjectFileExtention, StringComparison.OrdinalIgnoreCase))
                {
                    opened = OpenProject(_CmdLineFile);
                }
                else
                {
                    _UploadFromFile = true;
                    opened = UploadProject();
                    _UploadFromFile = false;
                }
            }

            if (!opened)
                FrmMain_Startup();
        }

        /// <summary>
        /// Show the start-up dialog and do what it asks; it comes back whenever no project is
        /// left open.
        /// </summary>
        private void FrmMain_Startup()
        {
            StartupActions action;
            string projectToOpen;

            using (DlgStartup dlg = new DlgStartup())
            {
                dlg.Setup(this, _ProjectMRU);
                dlg.ShowDialog(this);
                action = dlg.Action;
                projectToOpen = dlg.ProjectToOpen;
            }

            switch (action)
            {
                case StartupActions.CreateProject:
                    // Shows the configuration dialog, and the start-up dialog again on cancel.
                    mnuFileNew_Click(null, null);
                    break;

                case StartupActions.OpenLastProject:
                    if (!OpenProject(projectToOpen))
                        FrmMain_Startup();
                    break;

                case StartupActions.OpenExistingProject:
                    // A failed open shows the start-up dialog itself; a cancelled file dialog does not.
                    mnuFileOpen_Click(null, null);
                    if (_Project == null && !_ShuttingDown)
                        FrmMain_Startup();
                    break;

                case StartupActions.ConnectToNano:
                    // The connection wizard finds the controller and offers what its state allows:
                    // upload the project it holds, or start a new project (to download) when it
                    // holds none.
                    DlgNanoConnectionManager.Actions wizardAction = DlgNanoConnectionManager.Actions.Nothing;
                    using (DlgNanoConnectionManager wizard = new DlgNanoConnectionManager())
                    {
                        wizard.Setup(this, null);
                        wizard.ShowDialog(this);
                        if (wizard.Results == DialogResult.OK)
                            wizardAction = wizard.Action;
                    }

                    if (wizardAction == DlgNanoConnectionManager.Actions.UploadProject)
                    {
                        if (!UploadProject())
                            FrmMain_Startup();
                    }
                    else if (wizardAction == DlgNanoConnectionManager.Actions.NewProject)
                        mnuFileNew_Click(null, null);
                    else
                        FrmMain_Startup();
                    break;

                case StartupActions.Playback:
                    // No replay of an automation log is offered.
                    FrmMain_Startup();
                    break;

                default:
                    Close();
                    break;
            }
        }

        #endregion

        #region Closing

        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // An editor with changes has asked already (MdiFormClosing comes to the editors first).
            if (_CloseOption == CloseOptions.Unknown)
                SaveProjectPrompt();

            if (_CloseOption == CloseOptions.Canceled)
            {
                _CloseOption = CloseOptions.Unknown;
                e.Cancel = true;
                return;
            }

            // New and Open leave SaveAll behind when they saved, also when no project is left open.
            if (_CloseOption == CloseOptions.SaveAll && _Project != null)
                mnuFileSave_Click(null, null);

            _ShuttingDown = true;

            if (App.MonitorMode)
                StopDebugging(false);

            if (App.OnLine)
                DisconnectFromNanoLC("FrmMain.FrmMain_FormClosing");

            MRU_Save();
            App.Preferences[pt.User].Save();
        }

        #endregion
    }
}
