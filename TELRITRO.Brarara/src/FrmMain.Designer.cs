namespace TELRITRO.Brarara {
	public sealed partial class FrmMain : System.Windows.Forms.Form {
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
			this.StatusBar = new System.Windows.Forms.StatusStrip();
			this.General = new System.Windows.Forms.ToolStripStatusLabel();
			this.BlockCount2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.BlockCount = new System.Windows.Forms.ToolStripStatusLabel();
			this.CurrentCell = new System.Windows.Forms.ToolStripStatusLabel();
			this.CapsLockStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.NanoConnectionStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.NanoRunStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.NanoLockStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.NumLockStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.MainMenu = new System.Windows.Forms.MenuStrip();
			this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileNew = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileSave = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
			this.closeProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuFileNewFlowChart = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileNewFlopOb = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileNewActionOb = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileNewTestOb = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileNewTaskOb = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileOpenFlowChart = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileSep2 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuFileProperties = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileConnectionSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileSep3 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuFilePreferences = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileSep5 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuFileMRU = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuFileExit = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewFlowCharts = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewMessages = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewDataItems = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuShowMainToolBar = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAutoHideBlockToolbar = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTabViewDIEditor = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuController = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuMonitor = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuNanoSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuRun = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuStop = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuNanoSep2 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuDownload = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuDownloadAndGo = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuDownloadSave = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuNanoSep3 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuLockUnlock = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSetPassword = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSetDateTime = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuNanoSep4 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuNanoVerifyProgram = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuNanoVerifyAll = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSimulator = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuNanoSep5 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuNanoMemoryModule = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMemoryModuleDownload = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuMemoryModuleUpload = new System.Windows.Forms.ToolStripMenuItem();
			this.clearProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuNanoSep6 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuNanoConfiguration = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuWindow = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuWindowCascade = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuWindowArrangeVertical = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuWindowArrangeHorizontal = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuWindowSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuWindowCloseAll = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelpSearch = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelpIndex = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelpContents = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHelpSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.tsBlocksNano = new System.Windows.Forms.ToolStrip();
			this.tsbtnCompare = new System.Windows.Forms.ToolStripButton();
			this.tsbtnControl = new System.Windows.Forms.ToolStripButton();
			this.tsbtnDecision = new System.Windows.Forms.ToolStripButton();
			this.tsbtnMath = new System.Windows.Forms.ToolStripButton();
			this.tsbtnMessage = new System.Windows.Forms.ToolStripButton();
			this.tsbtnMove = new System.Windows.Forms.ToolStripButton();
			this.tsbtnWait = new System.Windows.Forms.ToolStripButton();
			this.tbSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbtnNote = new System.Windows.Forms.ToolStripButton();
			this.tbSep2 = new System.Windows.Forms.ToolStripSeparator();
			this.tslblZoom = new System.Windows.Forms.ToolStripLabel();
			this.tsbtnZoomIn = new System.Windows.Forms.ToolStripButton();
			this.tsbtnZoomOut = new System.Windows.Forms.ToolStripButton();
			this.StatusBarImageList = new System.Windows.Forms.ImageList(this.components);
			this.BlockToolBarImages_Small = new System.Windows.Forms.ImageList(this.components);
			this.BlockToolBarImages_Large = new System.Windows.Forms.ImageList(this.components);
			this.MainToolBar = new System.Windows.Forms.ToolStrip();
			this.btnOpenProject = new System.Windows.Forms.ToolStripButton();
			this.btnSaveProject = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.btnCut = new System.Windows.Forms.ToolStripButton();
			this.btnCopy = new System.Windows.Forms.ToolStripButton();
			this.btnPaste = new System.Windows.Forms.ToolStripButton();
			this.btnUnDo = new System.Windows.Forms.ToolStripButton();
			this.btnReDo = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnFlowChartEditor = new System.Windows.Forms.ToolStripButton();
			this.btnDataItemEditor = new System.Windows.Forms.ToolStripButton();
			this.btnMessageEditor = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btnMonitor = new System.Windows.Forms.ToolStripButton();
			this.btnRun = new System.Windows.Forms.ToolStripButton();
			this.btnStop = new System.Windows.Forms.ToolStripButton();
			this.btnDownloadAndGo = new System.Windows.Forms.ToolStripButton();
			this.btnSimulatorSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.btnSimulator = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tscboZoom = new System.Windows.Forms.ToolStripComboBox();
			this.btnZoomIn = new System.Windows.Forms.ToolStripButton();
			this.btnZoomOut = new System.Windows.Forms.ToolStripButton();
			this.MainToolBarImageListFP = new System.Windows.Forms.ImageList(this.components);
			this.tsBlocksFP = new System.Windows.Forms.ToolStrip();
			this.tsddTestFP = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsbtnDecisionFP = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtnCompareFP = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtnWaitFP = new System.Windows.Forms.ToolStripMenuItem();
			this.tsddActionFP = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsbtnControlFP = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtnMathFP = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtnMoveFP = new System.Windows.Forms.ToolStripMenuItem();
			this.tsddObjectFP = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsbtnObjectBrowser = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbtnExAction = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtnExTest = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtnTaskStart = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtnTaskRestart = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtnTaskTest = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtnTaskStop = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtnTaskAbort = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtnNoteFP = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.tstbConfigFP = new System.Windows.Forms.ToolStripTextBox();
			this.fpButtons48x48 = new System.Windows.Forms.ImageList(this.components);
			this.fpButtons32x32 = new System.Windows.Forms.ImageList(this.components);
			this.MainToolBarImageListNN = new System.Windows.Forms.ImageList(this.components);
			this.tsbtnMessageFP = new System.Windows.Forms.ToolStripMenuItem();
			this.StatusBar.SuspendLayout();
			this.MainMenu.SuspendLayout();
			this.tsBlocksNano.SuspendLayout();
			this.MainToolBar.SuspendLayout();
			this.tsBlocksFP.SuspendLayout();
			this.SuspendLayout();
			// 
			// StatusBar
			// 
			this.StatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.General,
					   this.BlockCount2,
					   this.BlockCount,
					   this.CurrentCell,
					   this.CapsLockStatus,
					   this.NanoConnectionStatus,
					   this.NanoRunStatus,
					   this.NanoLockStatus,
					   this.NumLockStatus});
			resources.ApplyResources(this.StatusBar, "StatusBar");
			this.StatusBar.Name = "StatusBar";
			this.StatusBar.ShowItemToolTips = true;
			// 
			// General
			// 
			this.General.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.General.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
			this.General.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.General.IsLink = true;
			this.General.Name = "General";
			resources.ApplyResources(this.General, "General");
			this.General.Spring = true;
			// 
			// BlockCount2
			// 
			this.BlockCount2.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.BlockCount2.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
			this.BlockCount2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.BlockCount2.Name = "BlockCount2";
			resources.ApplyResources(this.BlockCount2, "BlockCount2");
			// 
			// BlockCount
			// 
			this.BlockCount.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.BlockCount.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
			this.BlockCount.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.BlockCount.Name = "BlockCount";
			resources.ApplyResources(this.BlockCount, "BlockCount");
			// 
			// CurrentCell
			// 
			this.CurrentCell.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.CurrentCell.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
			this.CurrentCell.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.CurrentCell.Name = "CurrentCell";
			resources.ApplyResources(this.CurrentCell, "CurrentCell");
			// 
			// CapsLockStatus
			// 
			resources.ApplyResources(this.CapsLockStatus, "CapsLockStatus");
			this.CapsLockStatus.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.CapsLockStatus.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
			this.CapsLockStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.CapsLockStatus.Name = "CapsLockStatus";
			// 
			// NanoConnectionStatus
			// 
			resources.ApplyResources(this.NanoConnectionStatus, "NanoConnectionStatus");
			this.NanoConnectionStatus.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.NanoConnectionStatus.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
			this.NanoConnectionStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.NanoConnectionStatus.Name = "NanoConnectionStatus";
			// 
			// NanoRunStatus
			// 
			resources.ApplyResources(this.NanoRunStatus, "NanoRunStatus");
			this.NanoRunStatus.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.NanoRunStatus.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
			this.NanoRunStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.NanoRunStatus.Name = "NanoRunStatus";
			this.NanoRunStatus.Tag = "        ";
			// 
			// NanoLockStatus
			// 
			resources.ApplyResources(this.NanoLockStatus, "NanoLockStatus");
			this.NanoLockStatus.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.NanoLockStatus.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
			this.NanoLockStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.NanoLockStatus.Name = "NanoLockStatus";
			// 
			// NumLockStatus
			// 
			resources.ApplyResources(this.NumLockStatus, "NumLockStatus");
			this.NumLockStatus.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
						| System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
			this.NumLockStatus.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
			this.NumLockStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.NumLockStatus.Name = "NumLockStatus";
			// 
			// MainMenu
			// 
			this.MainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.mnuFile,
					   this.mnuEdit,
					   this.mnuView,
					   this.mnuController,
					   this.mnuWindow,
					   this.mnuHelp});
			resources.ApplyResources(this.MainMenu, "MainMenu");
			this.MainMenu.MdiWindowListItem = this.mnuWindow;
			this.MainMenu.Name = "MainMenu";
			// 
			// mnuFile
			// 
			this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.mnuFileNew,
					   this.mnuFileOpen,
					   this.mnuFileSave,
					   this.mnuFileSaveAs,
					   this.closeProjectToolStripMenuItem,
					   this.mnuFileSep1,
					   this.mnuFileNewFlowChart,
					   this.mnuFileNewFlopOb,
					   this.mnuFileOpenFlowChart,
					   this.mnuFileSep2,
					   this.mnuFileProperties,
					   this.mnuFileConnectionSettings,
					   this.mnuFileSep3,
					   this.mnuFilePreferences,
					   this.mnuFileSep5,
					   this.mnuFileMRU,
					   this.toolStripSeparator5,
					   this.mnuFileExit});
			this.mnuFile.Name = "mnuFile";
			resources.ApplyResources(this.mnuFile, "mnuFile");
			this.mnuFile.DropDownOpening += new System.EventHandler(this.mnuFile_DropDownOpening);
			// 
			// mnuFileNew
			// 
			this.mnuFileNew.Name = "mnuFileNew";
			resources.ApplyResources(this.mnuFileNew, "mnuFileNew");
			this.mnuFileNew.Click += new System.EventHandler(this.mnuFileNew_Click);
			// 
			// mnuFileOpen
			// 
			resources.ApplyResources(this.mnuFileOpen, "mnuFileOpen");
			this.mnuFileOpen.Name = "mnuFileOpen";
			this.mnuFileOpen.Click += new System.EventHandler(this.mnuFileOpen_Click);
			// 
			// mnuFileSave
			// 
			resources.ApplyResources(this.mnuFileSave, "mnuFileSave");
			this.mnuFileSave.Name = "mnuFileSave";
			this.mnuFileSave.Click += new System.EventHandler(this.mnuFileSave_Click);
			// 
			// mnuFileSaveAs
			// 
			this.mnuFileSaveAs.Name = "mnuFileSaveAs";
			resources.ApplyResources(this.mnuFileSaveAs, "mnuFileSaveAs");
			this.mnuFileSaveAs.Click += new System.EventHandler(this.mnuFileSaveAs_Click);
			// 
			// closeProjectToolStripMenuItem
			// 
			this.closeProjectToolStripMenuItem.Name = "closeProjectToolStripMenuItem";
			resources.ApplyResources(this.closeProjectToolStripMenuItem, "closeProjectToolStripMenuItem");
			this.closeProjectToolStripMenuItem.Click += new System.EventHandler(this.mnuFileClose_Click);
			// 
			// mnuFileSep1
			// 
			this.mnuFileSep1.Name = "mnuFileSep1";
			resources.ApplyResources(this.mnuFileSep1, "mnuFileSep1");
			// 
			// mnuFileNewFlowChart
			// 
			this.mnuFileNewFlowChart.Name = "mnuFileNewFlowChart";
			resources.ApplyResources(this.mnuFileNewFlowChart, "mnuFileNewFlowChart");
			this.mnuFileNewFlowChart.Tag = "Flowchart";
			this.mnuFileNewFlowChart.Click += new System.EventHandler(this.mnuFileNewChart_Click);
			// 
			// mnuFileNewFlopOb
			// 
			this.mnuFileNewFlopOb.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.mnuFileNewActionOb,
					   this.mnuFileNewTestOb,
					   this.mnuFileNewTaskOb});
			this.mnuFileNewFlopOb.Name = "mnuFileNewFlopOb";
			resources.ApplyResources(this.mnuFileNewFlopOb, "mnuFileNewFlopOb");
			// 
			// mnuFileNewActionOb
			// 
			this.mnuFileNewActionOb.Name = "mnuFileNewActionOb";
			resources.ApplyResources(this.mnuFileNewActionOb, "mnuFileNewActionOb");
			this.mnuFileNewActionOb.Tag = "FP_ActionObj";
			this.mnuFileNewActionOb.Click += new System.EventHandler(this.mnuFileNewChart_Click);
			// 
			// mnuFileNewTestOb
			// 
			this.mnuFileNewTestOb.Name = "mnuFileNewTestOb";
			resources.ApplyResources(this.mnuFileNewTestOb, "mnuFileNewTestOb");
			this.mnuFileNewTestOb.Tag = "FP_TestObj";
			this.mnuFileNewTestOb.Click += new System.EventHandler(this.mnuFileNewChart_Click);
			// 
			// mnuFileNewTaskOb
			// 
			this.mnuFileNewTaskOb.Name = "mnuFileNewTaskOb";
			resources.ApplyResources(this.mnuFileNewTaskOb, "mnuFileNewTaskOb");
			this.mnuFileNewTaskOb.Tag = "FP_TaskObj";
			this.mnuFileNewTaskOb.Click += new System.EventHandler(this.mnuFileNewChart_Click);
			// 
			// mnuFileOpenFlowChart
			// 
			this.mnuFileOpenFlowChart.Name = "mnuFileOpenFlowChart";
			resources.ApplyResources(this.mnuFileOpenFlowChart, "mnuFileOpenFlowChart");
			this.mnuFileOpenFlowChart.DropDownOpening += new System.EventHandler(this.mnuFileOpenFlowChart_DropDownOpening);
			// 
			// mnuFileSep2
			// 
			this.mnuFileSep2.Name = "mnuFileSep2";
			resources.ApplyResources(this.mnuFileSep2, "mnuFileSep2");
			// 
			// mnuFileProperties
			// 
			this.mnuFileProperties.Name = "mnuFileProperties";
			resources.ApplyResources(this.mnuFileProperties, "mnuFileProperties");
			this.mnuFileProperties.Click += new System.EventHandler(this.mnuFileProperties_Click);
			// 
			// mnuFileConnectionSettings
			// 
			this.mnuFileConnectionSettings.Name = "mnuFileConnectionSettings";
			resources.ApplyResources(this.mnuFileConnectionSettings, "mnuFileConnectionSettings");
			this.mnuFileConnectionSettings.Click += new System.EventHandler(this.mnuFileConnectionSettings_Click);
			// 
			// mnuFileSep3
			// 
			this.mnuFileSep3.Name = "mnuFileSep3";
			resources.ApplyResources(this.mnuFileSep3, "mnuFileSep3");
			// 
			// mnuFilePreferences
			// 
			this.mnuFilePreferences.Name = "mnuFilePreferences";
			resources.ApplyResources(this.mnuFilePreferences, "mnuFilePreferences");
			this.mnuFilePreferences.Click += new System.EventHandler(this.mnuFilePreferences_Click);
			// 
			// mnuFileSep5
			// 
			this.mnuFileSep5.Name = "mnuFileSep5";
			resources.ApplyResources(this.mnuFileSep5, "mnuFileSep5");
			// 
			// mnuFileMRU
			// 
			this.mnuFileMRU.Name = "mnuFileMRU";
			resources.ApplyResources(this.mnuFileMRU, "mnuFileMRU");
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// mnuFileExit
			// 
			this.mnuFileExit.Name = "mnuFileExit";
			resources.ApplyResources(this.mnuFileExit, "mnuFileExit");
			this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
			// 
			// mnuEdit
			// 
			this.mnuEdit.Name = "mnuEdit";
			resources.ApplyResources(this.mnuEdit, "mnuEdit");
			this.mnuEdit.DropDownOpening += new System.EventHandler(this.mnuEdit_DropDownOpening);
			// 
			// mnuView
			// 
			this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.mnuViewFlowCharts,
					   this.mnuViewMessages,
					   this.mnuViewDataItems,
					   this.toolStripMenuItem4,
					   this.mnuShowMainToolBar,
					   this.mnuAutoHideBlockToolbar,
					   this.mnuTabViewDIEditor});
			this.mnuView.Name = "mnuView";
			resources.ApplyResources(this.mnuView, "mnuView");
			this.mnuView.DropDownOpening += new System.EventHandler(this.mnuView_DropDownOpening);
			// 
			// mnuViewFlowCharts
			// 
			this.mnuViewFlowCharts.Name = "mnuViewFlowCharts";
			resources.ApplyResources(this.mnuViewFlowCharts, "mnuViewFlowCharts");
			this.mnuViewFlowCharts.Click += new System.EventHandler(this.mnuViewFlowCharts_Click);
			// 
			// mnuViewMessages
			// 
			this.mnuViewMessages.Name = "mnuViewMessages";
			resources.ApplyResources(this.mnuViewMessages, "mnuViewMessages");
			this.mnuViewMessages.Click += new System.EventHandler(this.mnuViewMessages_Click);
			// 
			// mnuViewDataItems
			// 
			this.mnuViewDataItems.Name = "mnuViewDataItems";
			resources.ApplyResources(this.mnuViewDataItems, "mnuViewDataItems");
			this.mnuViewDataItems.Click += new System.EventHandler(this.mnuViewDataItems_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
			// 
			// mnuShowMainToolBar
			// 
			this.mnuShowMainToolBar.Checked = true;
			this.mnuShowMainToolBar.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuShowMainToolBar.Name = "mnuShowMainToolBar";
			resources.ApplyResources(this.mnuShowMainToolBar, "mnuShowMainToolBar");
			this.mnuShowMainToolBar.Click += new System.EventHandler(this.mnuShowBlockToolbar_Click);
			// 
			// mnuAutoHideBlockToolbar
			// 
			this.mnuAutoHideBlockToolbar.Checked = true;
			this.mnuAutoHideBlockToolbar.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuAutoHideBlockToolbar.Name = "mnuAutoHideBlockToolbar";
			resources.ApplyResources(this.mnuAutoHideBlockToolbar, "mnuAutoHideBlockToolbar");
			this.mnuAutoHideBlockToolbar.Click += new System.EventHandler(this.mnuAutoHideBlockToolbar_Click);
			// 
			// mnuTabViewDIEditor
			// 
			this.mnuTabViewDIEditor.Checked = true;
			this.mnuTabViewDIEditor.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mnuTabViewDIEditor.Name = "mnuTabViewDIEditor";
			resources.ApplyResources(this.mnuTabViewDIEditor, "mnuTabViewDIEditor");
			this.mnuTabViewDIEditor.Click += new System.EventHandler(this.mnuTabViewDIEditor_Click);
			// 
			// mnuController
			// 
			this.mnuController.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.toolStripMenuItem2,
					   this.mnuMonitor,
					   this.mnuNanoSep1,
					   this.mnuRun,
					   this.mnuStop,
					   this.mnuNanoSep2,
					   this.mnuDownload,
					   this.mnuDownloadAndGo,
					   this.mnuDownloadSave,
					   this.mnuNanoSep3,
					   this.mnuLockUnlock,
					   this.mnuSetPassword,
					   this.mnuSetDateTime,
					   this.mnuNanoSep4,
					   this.mnuNanoVerifyProgram,
					   this.mnuNanoVerifyAll,
					   this.mnuSimulator,
					   this.mnuNanoSep5,
					   this.mnuNanoMemoryModule,
					   this.mnuNanoSep6,
					   this.mnuNanoConfiguration});
			this.mnuController.Name = "mnuController";
			resources.ApplyResources(this.mnuController, "mnuController");
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			// 
			// mnuMonitor
			// 
			this.mnuMonitor.Name = "mnuMonitor";
			resources.ApplyResources(this.mnuMonitor, "mnuMonitor");
			this.mnuMonitor.Click += new System.EventHandler(this.mnuMonitor_Click);
			// 
			// mnuNanoSep1
			// 
			this.mnuNanoSep1.Name = "mnuNanoSep1";
			resources.ApplyResources(this.mnuNanoSep1, "mnuNanoSep1");
			// 
			// mnuRun
			// 
			this.mnuRun.Name = "mnuRun";
			resources.ApplyResources(this.mnuRun, "mnuRun");
			this.mnuRun.Click += new System.EventHandler(this.mnuRun_Click);
			// 
			// mnuStop
			// 
			this.mnuStop.Name = "mnuStop";
			resources.ApplyResources(this.mnuStop, "mnuStop");
			this.mnuStop.Click += new System.EventHandler(this.mnuStop_Click);
			// 
			// mnuNanoSep2
			// 
			this.mnuNanoSep2.Name = "mnuNanoSep2";
			resources.ApplyResources(this.mnuNanoSep2, "mnuNanoSep2");
			// 
			// mnuDownload
			// 
			this.mnuDownload.Name = "mnuDownload";
			resources.ApplyResources(this.mnuDownload, "mnuDownload");
			this.mnuDownload.Click += new System.EventHandler(this.mnuDownload_Click);
			// 
			// mnuDownloadAndGo
			// 
			this.mnuDownloadAndGo.Name = "mnuDownloadAndGo";
			resources.ApplyResources(this.mnuDownloadAndGo, "mnuDownloadAndGo");
			this.mnuDownloadAndGo.Click += new System.EventHandler(this.mnuDownloadAndGo_Click);
			// 
			// mnuDownloadSave
			// 
			this.mnuDownloadSave.Name = "mnuDownloadSave";
			resources.ApplyResources(this.mnuDownloadSave, "mnuDownloadSave");
			this.mnuDownloadSave.Click += new System.EventHandler(this.mnuDownloadSave_Click);
			// 
			// mnuNanoSep3
			// 
			this.mnuNanoSep3.Name = "mnuNanoSep3";
			resources.ApplyResources(this.mnuNanoSep3, "mnuNanoSep3");
			// 
			// mnuLockUnlock
			// 
			this.mnuLockUnlock.Name = "mnuLockUnlock";
			resources.ApplyResources(this.mnuLockUnlock, "mnuLockUnlock");
			this.mnuLockUnlock.Click += new System.EventHandler(this.mnuLockUnlock_Click);
			// 
			// mnuSetPassword
			// 
			this.mnuSetPassword.Name = "mnuSetPassword";
			resources.ApplyResources(this.mnuSetPassword, "mnuSetPassword");
			this.mnuSetPassword.Click += new System.EventHandler(this.mnuSetPassword_Click);
			// 
			// mnuSetDateTime
			// 
			this.mnuSetDateTime.Name = "mnuSetDateTime";
			resources.ApplyResources(this.mnuSetDateTime, "mnuSetDateTime");
			this.mnuSetDateTime.Click += new System.EventHandler(this.mnuSetDateTime_Click);
			// 
			// mnuNanoSep4
			// 
			this.mnuNanoSep4.Name = "mnuNanoSep4";
			resources.ApplyResources(this.mnuNanoSep4, "mnuNanoSep4");
			// 
			// mnuNanoVerifyProgram
			// 
			this.mnuNanoVerifyProgram.Name = "mnuNanoVerifyProgram";
			resources.ApplyResources(this.mnuNanoVerifyProgram, "mnuNanoVerifyProgram");
			this.mnuNanoVerifyProgram.Click += new System.EventHandler(this.mnuVerifyProgram_Click);
			// 
			// mnuNanoVerifyAll
			// 
			this.mnuNanoVerifyAll.Name = "mnuNanoVerifyAll";
			resources.ApplyResources(this.mnuNanoVerifyAll, "mnuNanoVerifyAll");
			this.mnuNanoVerifyAll.Click += new System.EventHandler(this.mnuVerifyAll_Click);
			// 
			// mnuSimulator
			// 
			this.mnuSimulator.Name = "mnuSimulator";
			resources.ApplyResources(this.mnuSimulator, "mnuSimulator");
			this.mnuSimulator.Click += new System.EventHandler(this.mnuSimulator_Click);
			// 
			// mnuNanoSep5
			// 
			this.mnuNanoSep5.Name = "mnuNanoSep5";
			resources.ApplyResources(this.mnuNanoSep5, "mnuNanoSep5");
			// 
			// mnuNanoMemoryModule
			// 
			this.mnuNanoMemoryModule.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.mnuMemoryModuleDownload,
					   this.mnuMemoryModuleUpload,
					   this.clearProjectToolStripMenuItem});
			this.mnuNanoMemoryModule.Name = "mnuNanoMemoryModule";
			resources.ApplyResources(this.mnuNanoMemoryModule, "mnuNanoMemoryModule");
			// 
			// mnuMemoryModuleDownload
			// 
			this.mnuMemoryModuleDownload.Name = "mnuMemoryModuleDownload";
			resources.ApplyResources(this.mnuMemoryModuleDownload, "mnuMemoryModuleDownload");
			this.mnuMemoryModuleDownload.Click += new System.EventHandler(this.mnuMemoryModuleDownload_Click);
			// 
			// mnuMemoryModuleUpload
			// 
			this.mnuMemoryModuleUpload.Name = "mnuMemoryModuleUpload";
			resources.ApplyResources(this.mnuMemoryModuleUpload, "mnuMemoryModuleUpload");
			this.mnuMemoryModuleUpload.Click += new System.EventHandler(this.mnuMemoryModuleUpload_Click);
			// 
			// clearProjectToolStripMenuItem
			// 
			this.clearProjectToolStripMenuItem.Name = "clearProjectToolStripMenuItem";
			resources.ApplyResources(this.clearProjectToolStripMenuItem, "clearProjectToolStripMenuItem");
			this.clearProjectToolStripMenuItem.Click += new System.EventHandler(this.mnuMemoryModuleClear_Click);
			// 
			// mnuNanoSep6
			// 
			this.mnuNanoSep6.Name = "mnuNanoSep6";
			resources.ApplyResources(this.mnuNanoSep6, "mnuNanoSep6");
			// 
			// mnuNanoConfiguration
			// 
			this.mnuNanoConfiguration.Name = "mnuNanoConfiguration";
			resources.ApplyResources(this.mnuNanoConfiguration, "mnuNanoConfiguration");
			this.mnuNanoConfiguration.Click += new System.EventHandler(this.mnuNanoConfiguration_Click);
			// 
			// mnuWindow
			// 
			this.mnuWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.mnuWindowCascade,
					   this.mnuWindowArrangeVertical,
					   this.mnuWindowArrangeHorizontal,
					   this.mnuWindowSep1,
					   this.mnuWindowCloseAll});
			this.mnuWindow.Name = "mnuWindow";
			resources.ApplyResources(this.mnuWindow, "mnuWindow");
			// 
			// mnuWindowCascade
			// 
			this.mnuWindowCascade.Name = "mnuWindowCascade";
			resources.ApplyResources(this.mnuWindowCascade, "mnuWindowCascade");
			this.mnuWindowCascade.Click += new System.EventHandler(this.mnuWindowCascade_Click);
			// 
			// mnuWindowArrangeVertical
			// 
			this.mnuWindowArrangeVertical.Name = "mnuWindowArrangeVertical";
			resources.ApplyResources(this.mnuWindowArrangeVertical, "mnuWindowArrangeVertical");
			this.mnuWindowArrangeVertical.Click += new System.EventHandler(this.mnuWindowArrangeVertical_Click);
			// 
			// mnuWindowArrangeHorizontal
			// 
			this.mnuWindowArrangeHorizontal.Name = "mnuWindowArrangeHorizontal";
			resources.ApplyResources(this.mnuWindowArrangeHorizontal, "mnuWindowArrangeHorizontal");
			this.mnuWindowArrangeHorizontal.Click += new System.EventHandler(this.mnuWindowArrangeHorizontal_Click);
			// 
			// mnuWindowSep1
			// 
			this.mnuWindowSep1.Name = "mnuWindowSep1";
			resources.ApplyResources(this.mnuWindowSep1, "mnuWindowSep1");
			// 
			// mnuWindowCloseAll
			// 
			this.mnuWindowCloseAll.Name = "mnuWindowCloseAll";
			resources.ApplyResources(this.mnuWindowCloseAll, "mnuWindowCloseAll");
			this.mnuWindowCloseAll.Click += new System.EventHandler(this.mnuWindowCloseAll_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.mnuHelpSearch,
					   this.mnuHelpIndex,
					   this.mnuHelpContents,
					   this.mnuHelpSep1,
					   this.mnuHelpAbout});
			this.mnuHelp.Name = "mnuHelp";
			resources.ApplyResources(this.mnuHelp, "mnuHelp");
			// 
			// mnuHelpSearch
			// 
			this.mnuHelpSearch.Name = "mnuHelpSearch";
			resources.ApplyResources(this.mnuHelpSearch, "mnuHelpSearch");
			this.mnuHelpSearch.Click += new System.EventHandler(this.mnuHelpSearch_Click);
			// 
			// mnuHelpIndex
			// 
			this.mnuHelpIndex.Name = "mnuHelpIndex";
			resources.ApplyResources(this.mnuHelpIndex, "mnuHelpIndex");
			this.mnuHelpIndex.Click += new System.EventHandler(this.mnuHelpIndex_Click);
			// 
			// mnuHelpContents
			// 
			this.mnuHelpContents.Name = "mnuHelpContents";
			resources.ApplyResources(this.mnuHelpContents, "mnuHelpContents");
			this.mnuHelpContents.Click += new System.EventHandler(this.mnuHelpContents_Click);
			// 
			// mnuHelpSep1
			// 
			this.mnuHelpSep1.Name = "mnuHelpSep1";
			resources.ApplyResources(this.mnuHelpSep1, "mnuHelpSep1");
			// 
			// mnuHelpAbout
			// 
			this.mnuHelpAbout.Name = "mnuHelpAbout";
			resources.ApplyResources(this.mnuHelpAbout, "mnuHelpAbout");
			this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
			// 
			// tsBlocksNano
			// 
			resources.ApplyResources(this.tsBlocksNano, "tsBlocksNano");
			this.tsBlocksNano.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsBlocksNano.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.tsbtnCompare,
					   this.tsbtnControl,
					   this.tsbtnDecision,
					   this.tsbtnMath,
					   this.tsbtnMessage,
					   this.tsbtnMove,
					   this.tsbtnWait,
					   this.tbSep1,
					   this.tsbtnNote,
					   this.tbSep2,
					   this.tslblZoom,
					   this.tsbtnZoomIn,
					   this.tsbtnZoomOut});
			this.tsBlocksNano.Name = "tsBlocksNano";
			// 
			// tsbtnCompare
			// 
			this.tsbtnCompare.CheckOnClick = true;
			resources.ApplyResources(this.tsbtnCompare, "tsbtnCompare");
			this.tsbtnCompare.Name = "tsbtnCompare";
			this.tsbtnCompare.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseUp);
			this.tsbtnCompare.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseDown);
			this.tsbtnCompare.MouseLeave += new System.EventHandler(this.tbBlockInLine_MouseLeave);
			this.tsbtnCompare.Click += new System.EventHandler(this.tbBlockInLine_Click);
			// 
			// tsbtnControl
			// 
			this.tsbtnControl.CheckOnClick = true;
			resources.ApplyResources(this.tsbtnControl, "tsbtnControl");
			this.tsbtnControl.Name = "tsbtnControl";
			this.tsbtnControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseUp);
			this.tsbtnControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseDown);
			this.tsbtnControl.MouseLeave += new System.EventHandler(this.tbBlockInLine_MouseLeave);
			this.tsbtnControl.Click += new System.EventHandler(this.tbBlockInLine_Click);
			// 
			// tsbtnDecision
			// 
			this.tsbtnDecision.CheckOnClick = true;
			resources.ApplyResources(this.tsbtnDecision, "tsbtnDecision");
			this.tsbtnDecision.Name = "tsbtnDecision";
			this.tsbtnDecision.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseUp);
			this.tsbtnDecision.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseDown);
			this.tsbtnDecision.MouseLeave += new System.EventHandler(this.tbBlockInLine_MouseLeave);
			this.tsbtnDecision.Click += new System.EventHandler(this.tbBlockInLine_Click);
			// 
			// tsbtnMath
			// 
			this.tsbtnMath.CheckOnClick = true;
			resources.ApplyResources(this.tsbtnMath, "tsbtnMath");
			this.tsbtnMath.Name = "tsbtnMath";
			this.tsbtnMath.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseUp);
			this.tsbtnMath.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseDown);
			this.tsbtnMath.MouseLeave += new System.EventHandler(this.tbBlockInLine_MouseLeave);
			this.tsbtnMath.Click += new System.EventHandler(this.tbBlockInLine_Click);
			// 
			// tsbtnMessage
			// 
			this.tsbtnMessage.CheckOnClick = true;
			resources.ApplyResources(this.tsbtnMessage, "tsbtnMessage");
			this.tsbtnMessage.Name = "tsbtnMessage";
			this.tsbtnMessage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseUp);
			this.tsbtnMessage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseDown);
			this.tsbtnMessage.MouseLeave += new System.EventHandler(this.tbBlockInLine_MouseLeave);
			this.tsbtnMessage.Click += new System.EventHandler(this.tbBlockInLine_Click);
			// 
			// tsbtnMove
			// 
			this.tsbtnMove.CheckOnClick = true;
			resources.ApplyResources(this.tsbtnMove, "tsbtnMove");
			this.tsbtnMove.Name = "tsbtnMove";
			this.tsbtnMove.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseUp);
			this.tsbtnMove.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseDown);
			this.tsbtnMove.MouseLeave += new System.EventHandler(this.tbBlockInLine_MouseLeave);
			this.tsbtnMove.Click += new System.EventHandler(this.tbBlockInLine_Click);
			// 
			// tsbtnWait
			// 
			this.tsbtnWait.CheckOnClick = true;
			resources.ApplyResources(this.tsbtnWait, "tsbtnWait");
			this.tsbtnWait.Name = "tsbtnWait";
			this.tsbtnWait.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseUp);
			this.tsbtnWait.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseDown);
			this.tsbtnWait.MouseLeave += new System.EventHandler(this.tbBlockInLine_MouseLeave);
			this.tsbtnWait.Click += new System.EventHandler(this.tbBlockInLine_Click);
			// 
			// tbSep1
			// 
			this.tbSep1.Name = "tbSep1";
			resources.ApplyResources(this.tbSep1, "tbSep1");
			// 
			// tsbtnNote
			// 
			this.tsbtnNote.CheckOnClick = true;
			resources.ApplyResources(this.tsbtnNote, "tsbtnNote");
			this.tsbtnNote.Name = "tsbtnNote";
			this.tsbtnNote.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseUp);
			this.tsbtnNote.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBlockInLine_MouseDown);
			this.tsbtnNote.MouseLeave += new System.EventHandler(this.tbBlockInLine_MouseLeave);
			this.tsbtnNote.Click += new System.EventHandler(this.tbBlockInLine_Click);
			// 
			// tbSep2
			// 
			this.tbSep2.Name = "tbSep2";
			resources.ApplyResources(this.tbSep2, "tbSep2");
			// 
			// tslblZoom
			// 
			this.tslblZoom.Name = "tslblZoom";
			resources.ApplyResources(this.tslblZoom, "tslblZoom");
			// 
			// tsbtnZoomIn
			// 
			resources.ApplyResources(this.tsbtnZoomIn, "tsbtnZoomIn");
			this.tsbtnZoomIn.Name = "tsbtnZoomIn";
			this.tsbtnZoomIn.Click += new System.EventHandler(this.tbZoomIn_Click);
			// 
			// tsbtnZoomOut
			// 
			resources.ApplyResources(this.tsbtnZoomOut, "tsbtnZoomOut");
			this.tsbtnZoomOut.Name = "tsbtnZoomOut";
			this.tsbtnZoomOut.Click += new System.EventHandler(this.tbZoomOut_Click);
			// 
			// StatusBarImageList
			// 
			this.StatusBarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("StatusBarImageList.ImageStream")));
			this.StatusBarImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.StatusBarImageList.Images.SetKeyName(0, "StatusBar_Connected.ico");
			this.StatusBarImageList.Images.SetKeyName(1, "StatusBar_UnConnected.ico");
			this.StatusBarImageList.Images.SetKeyName(2, "StatusBar_RunStop.ico");
			this.StatusBarImageList.Images.SetKeyName(3, "StatusBar_Stopped.ico");
			this.StatusBarImageList.Images.SetKeyName(4, "StatusBar_Running.ico");
			this.StatusBarImageList.Images.SetKeyName(5, "StatusBar_LockUnLock.ico");
			this.StatusBarImageList.Images.SetKeyName(6, "StatusBar_UnLocked.ico");
			this.StatusBarImageList.Images.SetKeyName(7, "StatusBar_Locked.ico");
			// 
			// BlockToolBarImages_Small
			// 
			this.BlockToolBarImages_Small.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("BlockToolBarImages_Small.ImageStream")));
			this.BlockToolBarImages_Small.TransparentColor = System.Drawing.Color.Transparent;
			this.BlockToolBarImages_Small.Images.SetKeyName(0, "compare_32.ico");
			this.BlockToolBarImages_Small.Images.SetKeyName(1, "control_32.ico");
			this.BlockToolBarImages_Small.Images.SetKeyName(2, "decision_32.ico");
			this.BlockToolBarImages_Small.Images.SetKeyName(3, "math_48x48.ico");
			this.BlockToolBarImages_Small.Images.SetKeyName(4, "message_32.ico");
			this.BlockToolBarImages_Small.Images.SetKeyName(5, "move_32.ico");
			this.BlockToolBarImages_Small.Images.SetKeyName(6, "wait_32.ico");
			this.BlockToolBarImages_Small.Images.SetKeyName(7, "note_32.ico");
			this.BlockToolBarImages_Small.Images.SetKeyName(8, "zoom in_32.ico");
			this.BlockToolBarImages_Small.Images.SetKeyName(9, "zoom out_32.ico");
			// 
			// BlockToolBarImages_Large
			// 
			this.BlockToolBarImages_Large.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("BlockToolBarImages_Large.ImageStream")));
			this.BlockToolBarImages_Large.TransparentColor = System.Drawing.Color.Transparent;
			this.BlockToolBarImages_Large.Images.SetKeyName(0, "compare_48.ico");
			this.BlockToolBarImages_Large.Images.SetKeyName(1, "control_48.ico");
			this.BlockToolBarImages_Large.Images.SetKeyName(2, "decision_48.ico");
			this.BlockToolBarImages_Large.Images.SetKeyName(3, "math_48x48.ico");
			this.BlockToolBarImages_Large.Images.SetKeyName(4, "message_48.ico");
			this.BlockToolBarImages_Large.Images.SetKeyName(5, "move_48.ico");
			this.BlockToolBarImages_Large.Images.SetKeyName(6, "wait_48.ico");
			this.BlockToolBarImages_Large.Images.SetKeyName(7, "note_48.ico");
			this.BlockToolBarImages_Large.Images.SetKeyName(8, "zoom in_48.ico");
			this.BlockToolBarImages_Large.Images.SetKeyName(9, "zoom out_48.ico");
			// 
			// MainToolBar
			// 
			this.MainToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.MainToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.btnOpenProject,
					   this.btnSaveProject,
					   this.toolStripSeparator3,
					   this.btnCut,
					   this.btnCopy,
					   this.btnPaste,
					   this.btnUnDo,
					   this.btnReDo,
					   this.toolStripSeparator1,
					   this.btnFlowChartEditor,
					   this.btnDataItemEditor,
					   this.btnMessageEditor,
					   this.toolStripSeparator2,
					   this.btnMonitor,
					   this.btnRun,
					   this.btnStop,
					   this.btnDownloadAndGo,
					   this.btnSimulatorSeparator,
					   this.btnSimulator,
					   this.toolStripSeparator4,
					   this.tscboZoom,
					   this.btnZoomIn,
					   this.btnZoomOut});
			resources.ApplyResources(this.MainToolBar, "MainToolBar");
			this.MainToolBar.Name = "MainToolBar";
			// 
			// btnOpenProject
			// 
			this.btnOpenProject.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnOpenProject, "btnOpenProject");
			this.btnOpenProject.Name = "btnOpenProject";
			this.btnOpenProject.Click += new System.EventHandler(this.btnOpenProject_Click);
			// 
			// btnSaveProject
			// 
			this.btnSaveProject.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnSaveProject, "btnSaveProject");
			this.btnSaveProject.Name = "btnSaveProject";
			this.btnSaveProject.Click += new System.EventHandler(this.btnSaveProject_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// btnCut
			// 
			this.btnCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnCut, "btnCut");
			this.btnCut.Name = "btnCut";
			this.btnCut.Click += new System.EventHandler(this.btnCut_Click);
			// 
			// btnCopy
			// 
			this.btnCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnCopy, "btnCopy");
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnPaste
			// 
			this.btnPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnPaste, "btnPaste");
			this.btnPaste.Name = "btnPaste";
			this.btnPaste.Click += new System.EventHandler(this.btnPaste_Click);
			// 
			// btnUnDo
			// 
			this.btnUnDo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnUnDo, "btnUnDo");
			this.btnUnDo.Name = "btnUnDo";
			this.btnUnDo.Click += new System.EventHandler(this.btnUnDo_Click);
			// 
			// btnReDo
			// 
			this.btnReDo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnReDo, "btnReDo");
			this.btnReDo.Name = "btnReDo";
			this.btnReDo.Click += new System.EventHandler(this.btnReDo_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// btnFlowChartEditor
			// 
			this.btnFlowChartEditor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnFlowChartEditor, "btnFlowChartEditor");
			this.btnFlowChartEditor.Name = "btnFlowChartEditor";
			this.btnFlowChartEditor.Click += new System.EventHandler(this.btnFlowChartEditor_Click);
			// 
			// btnDataItemEditor
			// 
			this.btnDataItemEditor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnDataItemEditor, "btnDataItemEditor");
			this.btnDataItemEditor.Name = "btnDataItemEditor";
			this.btnDataItemEditor.Click += new System.EventHandler(this.btnDataItemEditor_Click);
			// 
			// btnMessageEditor
			// 
			this.btnMessageEditor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnMessageEditor, "btnMessageEditor");
			this.btnMessageEditor.Name = "btnMessageEditor";
			this.btnMessageEditor.Click += new System.EventHandler(this.btnMessageEditor_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// btnMonitor
			// 
			this.btnMonitor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnMonitor, "btnMonitor");
			this.btnMonitor.Name = "btnMonitor";
			this.btnMonitor.Click += new System.EventHandler(this.btnMonitor_Click);
			// 
			// btnRun
			// 
			this.btnRun.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnRun, "btnRun");
			this.btnRun.Name = "btnRun";
			this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
			// 
			// btnStop
			// 
			this.btnStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnStop, "btnStop");
			this.btnStop.Name = "btnStop";
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// btnDownloadAndGo
			// 
			this.btnDownloadAndGo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnDownloadAndGo, "btnDownloadAndGo");
			this.btnDownloadAndGo.Name = "btnDownloadAndGo";
			this.btnDownloadAndGo.Click += new System.EventHandler(this.btnDownloadAndGo_Click);
			// 
			// btnSimulatorSeparator
			// 
			this.btnSimulatorSeparator.Name = "btnSimulatorSeparator";
			resources.ApplyResources(this.btnSimulatorSeparator, "btnSimulatorSeparator");
			// 
			// btnSimulator
			// 
			this.btnSimulator.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnSimulator, "btnSimulator");
			this.btnSimulator.Name = "btnSimulator";
			this.btnSimulator.Click += new System.EventHandler(this.btnSimulator_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// tscboZoom
			// 
			this.tscboZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tscboZoom.Name = "tscboZoom";
			resources.ApplyResources(this.tscboZoom, "tscboZoom");
			// 
			// btnZoomIn
			// 
			this.btnZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnZoomIn, "btnZoomIn");
			this.btnZoomIn.Name = "btnZoomIn";
			this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
			// 
			// btnZoomOut
			// 
			this.btnZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnZoomOut, "btnZoomOut");
			this.btnZoomOut.Name = "btnZoomOut";
			this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
			// 
			// MainToolBarImageListFP
			// 
			this.MainToolBarImageListFP.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("MainToolBarImageListFP.ImageStream")));
			this.MainToolBarImageListFP.TransparentColor = System.Drawing.Color.Magenta;
			this.MainToolBarImageListFP.Images.SetKeyName(0, "ToolBar_riOpen,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(1, "ToolBar_riSave,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(2, "ToolBar_riCut,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(3, "ToolBar_riCopy,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(4, "ToolBar_riPaste,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(5, "ToolBar_riUndo,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(6, "ToolBar_riRedo,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(7, "ToolBar_FCE,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(8, "ToolBar_DIE,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(9, "ToolBar_ME,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(10, "ToolBar_Connect,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(11, "ToolBar_Disconnect,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(12, "ToolBar_Run,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(13, "ToolBar_Stop,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(14, "ToolBar_Download&Go,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(15, "ToolBar_Simulate,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(16, "ToolBar_riZoomIn,24x24.ico");
			this.MainToolBarImageListFP.Images.SetKeyName(17, "ToolBar_riZoomOut,24x24.ico");
			// 
			// tsBlocksFP
			// 
			this.tsBlocksFP.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsBlocksFP.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.tsddTestFP,
					   this.tsddActionFP,
					   this.tsddObjectFP,
					   this.tsbtnNoteFP,
					   this.toolStripSeparator7,
					   this.tstbConfigFP});
			resources.ApplyResources(this.tsBlocksFP, "tsBlocksFP");
			this.tsBlocksFP.Name = "tsBlocksFP";
			// 
			// tsddTestFP
			// 
			this.tsddTestFP.AutoToolTip = false;
			this.tsddTestFP.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.tsbtnDecisionFP,
					   this.tsbtnCompareFP,
					   this.tsbtnWaitFP});
			resources.ApplyResources(this.tsddTestFP, "tsddTestFP");
			this.tsddTestFP.Name = "tsddTestFP";
			this.tsddTestFP.MouseLeave += new System.EventHandler(this.tsddBlockFlyOut_MouseLeave);
			this.tsddTestFP.MouseEnter += new System.EventHandler(this.tsddBlockFlyOut_MouseEnter);
			// 
			// tsbtnDecisionFP
			// 
			resources.ApplyResources(this.tsbtnDecisionFP, "tsbtnDecisionFP");
			this.tsbtnDecisionFP.Name = "tsbtnDecisionFP";
			this.tsbtnDecisionFP.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnDecisionFP.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnDecisionFP.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnDecisionFP.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnDecisionFP.Click += new System.EventHandler(this.tsbtnBlockFlyOut_Click);
			// 
			// tsbtnCompareFP
			// 
			resources.ApplyResources(this.tsbtnCompareFP, "tsbtnCompareFP");
			this.tsbtnCompareFP.Name = "tsbtnCompareFP";
			this.tsbtnCompareFP.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnCompareFP.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnCompareFP.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnCompareFP.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnCompareFP.Click += new System.EventHandler(this.tsbtnBlockFlyOut_Click);
			// 
			// tsbtnWaitFP
			// 
			resources.ApplyResources(this.tsbtnWaitFP, "tsbtnWaitFP");
			this.tsbtnWaitFP.Name = "tsbtnWaitFP";
			this.tsbtnWaitFP.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnWaitFP.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnWaitFP.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnWaitFP.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnWaitFP.Click += new System.EventHandler(this.tsbtnBlockFlyOut_Click);
			// 
			// tsddActionFP
			// 
			this.tsddActionFP.AutoToolTip = false;
			this.tsddActionFP.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.tsbtnControlFP,
					   this.tsbtnMathFP,
					   this.tsbtnMoveFP,
					   this.tsbtnMessageFP});
			resources.ApplyResources(this.tsddActionFP, "tsddActionFP");
			this.tsddActionFP.Name = "tsddActionFP";
			this.tsddActionFP.MouseLeave += new System.EventHandler(this.tsddBlockFlyOut_MouseLeave);
			this.tsddActionFP.MouseEnter += new System.EventHandler(this.tsddBlockFlyOut_MouseEnter);
			// 
			// tsbtnControlFP
			// 
			resources.ApplyResources(this.tsbtnControlFP, "tsbtnControlFP");
			this.tsbtnControlFP.Name = "tsbtnControlFP";
			this.tsbtnControlFP.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnControlFP.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnControlFP.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnControlFP.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnControlFP.Click += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			// 
			// tsbtnMathFP
			// 
			resources.ApplyResources(this.tsbtnMathFP, "tsbtnMathFP");
			this.tsbtnMathFP.Name = "tsbtnMathFP";
			this.tsbtnMathFP.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnMathFP.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnMathFP.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnMathFP.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnMathFP.Click += new System.EventHandler(this.tsbtnBlockFlyOut_Click);
			// 
			// tsbtnMoveFP
			// 
			resources.ApplyResources(this.tsbtnMoveFP, "tsbtnMoveFP");
			this.tsbtnMoveFP.Name = "tsbtnMoveFP";
			this.tsbtnMoveFP.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnMoveFP.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnMoveFP.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnMoveFP.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnMoveFP.Click += new System.EventHandler(this.tsbtnBlockFlyOut_Click);
			// 
			// tsddObjectFP
			// 
			this.tsddObjectFP.AutoToolTip = false;
			this.tsddObjectFP.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
					   this.tsbtnObjectBrowser,
					   this.toolStripSeparator6,
					   this.tsbtnExAction,
					   this.tsbtnExTest,
					   this.tsbtnTaskStart,
					   this.tsbtnTaskRestart,
					   this.tsbtnTaskTest,
					   this.tsbtnTaskStop,
					   this.tsbtnTaskAbort});
			resources.ApplyResources(this.tsddObjectFP, "tsddObjectFP");
			this.tsddObjectFP.Name = "tsddObjectFP";
			this.tsddObjectFP.MouseLeave += new System.EventHandler(this.tsddBlockFlyOut_MouseLeave);
			this.tsddObjectFP.MouseEnter += new System.EventHandler(this.tsddBlockFlyOut_MouseEnter);
			// 
			// tsbtnObjectBrowser
			// 
			this.tsbtnObjectBrowser.Name = "tsbtnObjectBrowser";
			resources.ApplyResources(this.tsbtnObjectBrowser, "tsbtnObjectBrowser");
			this.tsbtnObjectBrowser.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnObjectBrowser.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnObjectBrowser.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnObjectBrowser.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnObjectBrowser.Click += new System.EventHandler(this.tsbtnObjectBrowser_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// tsbtnExAction
			// 
			resources.ApplyResources(this.tsbtnExAction, "tsbtnExAction");
			this.tsbtnExAction.Name = "tsbtnExAction";
			this.tsbtnExAction.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnExAction.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnExAction.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnExAction.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnExAction.Click += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			// 
			// tsbtnExTest
			// 
			resources.ApplyResources(this.tsbtnExTest, "tsbtnExTest");
			this.tsbtnExTest.Name = "tsbtnExTest";
			this.tsbtnExTest.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnExTest.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnExTest.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnExTest.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnExTest.Click += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			// 
			// tsbtnTaskStart
			// 
			resources.ApplyResources(this.tsbtnTaskStart, "tsbtnTaskStart");
			this.tsbtnTaskStart.Name = "tsbtnTaskStart";
			this.tsbtnTaskStart.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnTaskStart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnTaskStart.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnTaskStart.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnTaskStart.Click += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			// 
			// tsbtnTaskRestart
			// 
			this.tsbtnTaskRestart.Name = "tsbtnTaskRestart";
			resources.ApplyResources(this.tsbtnTaskRestart, "tsbtnTaskRestart");
			this.tsbtnTaskRestart.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnTaskRestart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnTaskRestart.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnTaskRestart.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnTaskRestart.Click += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			// 
			// tsbtnTaskTest
			// 
			this.tsbtnTaskTest.Name = "tsbtnTaskTest";
			resources.ApplyResources(this.tsbtnTaskTest, "tsbtnTaskTest");
			this.tsbtnTaskTest.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnTaskTest.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnTaskTest.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnTaskTest.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnTaskTest.Click += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			// 
			// tsbtnTaskStop
			// 
			this.tsbtnTaskStop.Name = "tsbtnTaskStop";
			resources.ApplyResources(this.tsbtnTaskStop, "tsbtnTaskStop");
			this.tsbtnTaskStop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnTaskStop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnTaskStop.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnTaskStop.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnTaskStop.Click += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			// 
			// tsbtnTaskAbort
			// 
			resources.ApplyResources(this.tsbtnTaskAbort, "tsbtnTaskAbort");
			this.tsbtnTaskAbort.Name = "tsbtnTaskAbort";
			this.tsbtnTaskAbort.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnTaskAbort.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnTaskAbort.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnTaskAbort.MouseEnter += new System.EventHandler(this.tsbtnBlockFlyOut_MouseEnter);
			this.tsbtnTaskAbort.Click += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			// 
			// tsbtnNoteFP
			// 
			this.tsbtnNoteFP.AutoToolTip = false;
			resources.ApplyResources(this.tsbtnNoteFP, "tsbtnNoteFP");
			this.tsbtnNoteFP.Name = "tsbtnNoteFP";
			this.tsbtnNoteFP.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseUp);
			this.tsbtnNoteFP.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbtnBlockFlyOut_MouseDown);
			this.tsbtnNoteFP.MouseLeave += new System.EventHandler(this.tsbtnBlockFlyOut_MouseLeave);
			this.tsbtnNoteFP.Click += new System.EventHandler(this.tsbtnBlockFlyOut_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			// 
			// tstbConfigFP
			// 
			this.tstbConfigFP.BackColor = System.Drawing.SystemColors.Info;
			this.tstbConfigFP.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.tstbConfigFP, "tstbConfigFP");
			this.tstbConfigFP.Name = "tstbConfigFP";
			// 
			// fpButtons48x48
			// 
			this.fpButtons48x48.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("fpButtons48x48.ImageStream")));
			this.fpButtons48x48.TransparentColor = System.Drawing.Color.Transparent;
			this.fpButtons48x48.Images.SetKeyName(0, "Button48x48,Test.jpg");
			this.fpButtons48x48.Images.SetKeyName(1, "Button48x48,Action.jpg");
			this.fpButtons48x48.Images.SetKeyName(2, "Button48x48,Structure.jpg");
			this.fpButtons48x48.Images.SetKeyName(3, "Button48x48,Note.jpg");
			this.fpButtons48x48.Images.SetKeyName(4, "Button48x48,Decision.jpg");
			this.fpButtons48x48.Images.SetKeyName(5, "Button48x48,Compare.jpg");
			this.fpButtons48x48.Images.SetKeyName(6, "Button48x48,Wait.jpg");
			this.fpButtons48x48.Images.SetKeyName(7, "Button48x48,Control.jpg");
			this.fpButtons48x48.Images.SetKeyName(8, "Button48x48,Move.jpg");
			// 
			// fpButtons32x32
			// 
			this.fpButtons32x32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("fpButtons32x32.ImageStream")));
			this.fpButtons32x32.TransparentColor = System.Drawing.Color.Transparent;
			this.fpButtons32x32.Images.SetKeyName(0, "Button32x32,Test.jpg");
			this.fpButtons32x32.Images.SetKeyName(1, "Button32x32,Action.jpg");
			this.fpButtons32x32.Images.SetKeyName(2, "Button32x32,Structure.jpg");
			this.fpButtons32x32.Images.SetKeyName(3, "Button32x32,Note.jpg");
			this.fpButtons32x32.Images.SetKeyName(4, "Button32x32,Decision.jpg");
			this.fpButtons32x32.Images.SetKeyName(5, "Button32x32,Compare.jpg");
			this.fpButtons32x32.Images.SetKeyName(6, "Button32x32,Wait.jpg");
			this.fpButtons32x32.Images.SetKeyName(7, "Button32x32,Control.jpg");
			this.fpButtons32x32.Images.SetKeyName(8, "Button32x32,Math.jpg");
			this.fpButtons32x32.Images.SetKeyName(9, "Button32x32,Move.jpg");
			this.fpButtons32x32.Images.SetKeyName(10, "Button32x32,Message.JPG");
			// 
			// MainToolBarImageListNN
			// 
			this.MainToolBarImageListNN.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("MainToolBarImageListNN.ImageStream")));
			this.MainToolBarImageListNN.TransparentColor = System.Drawing.Color.Magenta;
			this.MainToolBarImageListNN.Images.SetKeyName(0, "ToolBar_riOpen,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(1, "ToolBar_riSave,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(2, "ToolBar_riCut,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(3, "ToolBar_riCopy,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(4, "ToolBar_riPaste,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(5, "ToolBar_riUndo,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(6, "ToolBar_riRedo,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(7, "ToolBar_FCE,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(8, "ToolBar_DIE,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(9, "ToolBar_ME,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(10, "ToolBar_pcxMonitor,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(11, "ToolBar_pcxMonitor,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(12, "ToolBar_pcxGo,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(13, "ToolBar_pcxStop,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(14, "ToolBar_pcxLoadAndGo,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(15, "ToolBar_pcxSimulate,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(16, "ToolBar_riZoomIn,24x24.ico");
			this.MainToolBarImageListNN.Images.SetKeyName(17, "ToolBar_riZoomOut,24x24.ico");
			// 
			// tsbtnMessageFP
			// 
			resources.ApplyResources(this.tsbtnMessageFP, "tsbtnMessageFP");
			this.tsbtnMessageFP.Name = "tsbtnMessageFP";
			// 
			// FrmMain
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tsBlocksFP);
			this.Controls.Add(this.StatusBar);
			this.Controls.Add(this.tsBlocksNano);
			this.Controls.Add(this.MainToolBar);
			this.Controls.Add(this.MainMenu);
			this.IsMdiContainer = true;
			this.KeyPreview = true;
			this.MainMenuStrip = this.MainMenu;
			base.Name = "FrmMain";
			this.Load += new System.EventHandler(this.FrmMain_Load);
			this.SizeChanged += new System.EventHandler(this.FrmMain_SizeChanged);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmMain_FormClosed);
			this.MdiChildActivate += new System.EventHandler(this.FrmMain_MdiChildActivate);
			this.Move += new System.EventHandler(this.FrmMain_Move);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
			this.Resize += new System.EventHandler(this.FrmMain_Resize);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FrmMain_HelpRequested);
			this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.FrmMain_PreviewKeyDown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmMain_KeyDown);
			this.ResizeEnd += new System.EventHandler(this.FrmMain_ResizeEnd);
			this.StatusBar.ResumeLayout(false);
			this.StatusBar.PerformLayout();
			this.MainMenu.ResumeLayout(false);
			this.MainMenu.PerformLayout();
			this.tsBlocksNano.ResumeLayout(false);
			this.tsBlocksNano.PerformLayout();
			this.MainToolBar.ResumeLayout(false);
			this.MainToolBar.PerformLayout();
			this.tsBlocksFP.ResumeLayout(false);
			this.tsBlocksFP.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusStrip StatusBar;
		private System.Windows.Forms.ToolStripStatusLabel General;
		private System.Windows.Forms.ToolStripStatusLabel BlockCount2;
		private System.Windows.Forms.ToolStripStatusLabel BlockCount;
		private System.Windows.Forms.ToolStripStatusLabel CurrentCell;
		private System.Windows.Forms.ToolStripStatusLabel CapsLockStatus;
		private System.Windows.Forms.ToolStripStatusLabel NanoConnectionStatus;
		private System.Windows.Forms.ToolStripStatusLabel NanoRunStatus;
		private System.Windows.Forms.ToolStripStatusLabel NanoLockStatus;
		private System.Windows.Forms.ToolStripStatusLabel NumLockStatus;
		private System.Windows.Forms.MenuStrip MainMenu;
		private System.Windows.Forms.ToolStripMenuItem mnuFile;
		private System.Windows.Forms.ToolStripMenuItem mnuFileNew;
		private System.Windows.Forms.ToolStripMenuItem mnuFileOpen;
		private System.Windows.Forms.ToolStripMenuItem mnuFileSave;
		private System.Windows.Forms.ToolStripMenuItem mnuFileSaveAs;
		private System.Windows.Forms.ToolStripMenuItem closeProjectToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator mnuFileSep1;
		private System.Windows.Forms.ToolStripMenuItem mnuFileNewFlowChart;
		private System.Windows.Forms.ToolStripMenuItem mnuFileNewFlopOb;
		private System.Windows.Forms.ToolStripMenuItem mnuFileNewActionOb;
		private System.Windows.Forms.ToolStripMenuItem mnuFileNewTestOb;
		private System.Windows.Forms.ToolStripMenuItem mnuFileNewTaskOb;
		private System.Windows.Forms.ToolStripMenuItem mnuFileOpenFlowChart;
		private System.Windows.Forms.ToolStripSeparator mnuFileSep2;
		private System.Windows.Forms.ToolStripMenuItem mnuFileProperties;
		private System.Windows.Forms.ToolStripMenuItem mnuFileConnectionSettings;
		private System.Windows.Forms.ToolStripSeparator mnuFileSep3;
		private System.Windows.Forms.ToolStripMenuItem mnuFilePreferences;
		private System.Windows.Forms.ToolStripSeparator mnuFileSep5;
		private System.Windows.Forms.ToolStripMenuItem mnuFileMRU;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem mnuFileExit;
		private System.Windows.Forms.ToolStripMenuItem mnuEdit;
		private System.Windows.Forms.ToolStripMenuItem mnuView;
		private System.Windows.Forms.ToolStripMenuItem mnuViewFlowCharts;
		private System.Windows.Forms.ToolStripMenuItem mnuViewMessages;
		private System.Windows.Forms.ToolStripMenuItem mnuViewDataItems;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem mnuShowMainToolBar;
		private System.Windows.Forms.ToolStripMenuItem mnuAutoHideBlockToolbar;
		private System.Windows.Forms.ToolStripMenuItem mnuTabViewDIEditor;
		private System.Windows.Forms.ToolStripMenuItem mnuController;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem mnuMonitor;
		private System.Windows.Forms.ToolStripSeparator mnuNanoSep1;
		private System.Windows.Forms.ToolStripMenuItem mnuRun;
		private System.Windows.Forms.ToolStripMenuItem mnuStop;
		private System.Windows.Forms.ToolStripSeparator mnuNanoSep2;
		private System.Windows.Forms.ToolStripMenuItem mnuDownload;
		private System.Windows.Forms.ToolStripMenuItem mnuDownloadAndGo;
		private System.Windows.Forms.ToolStripMenuItem mnuDownloadSave;
		private System.Windows.Forms.ToolStripSeparator mnuNanoSep3;
		private System.Windows.Forms.ToolStripMenuItem mnuLockUnlock;
		private System.Windows.Forms.ToolStripMenuItem mnuSetPassword;
		private System.Windows.Forms.ToolStripMenuItem mnuSetDateTime;
		private System.Windows.Forms.ToolStripSeparator mnuNanoSep4;
		private System.Windows.Forms.ToolStripMenuItem mnuNanoVerifyProgram;
		private System.Windows.Forms.ToolStripMenuItem mnuNanoVerifyAll;
		private System.Windows.Forms.ToolStripMenuItem mnuSimulator;
		private System.Windows.Forms.ToolStripSeparator mnuNanoSep5;
		private System.Windows.Forms.ToolStripMenuItem mnuNanoMemoryModule;
		private System.Windows.Forms.ToolStripMenuItem mnuMemoryModuleDownload;
		private System.Windows.Forms.ToolStripMenuItem mnuMemoryModuleUpload;
		private System.Windows.Forms.ToolStripMenuItem clearProjectToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator mnuNanoSep6;
		private System.Windows.Forms.ToolStripMenuItem mnuNanoConfiguration;
		private System.Windows.Forms.ToolStripMenuItem mnuWindow;
		private System.Windows.Forms.ToolStripMenuItem mnuWindowCascade;
		private System.Windows.Forms.ToolStripMenuItem mnuWindowArrangeVertical;
		private System.Windows.Forms.ToolStripMenuItem mnuWindowArrangeHorizontal;
		private System.Windows.Forms.ToolStripSeparator mnuWindowSep1;
		private System.Windows.Forms.ToolStripMenuItem mnuWindowCloseAll;
		private System.Windows.Forms.ToolStripMenuItem mnuHelp;
		private System.Windows.Forms.ToolStripMenuItem mnuHelpSearch;
		private System.Windows.Forms.ToolStripMenuItem mnuHelpIndex;
		private System.Windows.Forms.ToolStripMenuItem mnuHelpContents;
		private System.Windows.Forms.ToolStripSeparator mnuHelpSep1;
		private System.Windows.Forms.ToolStripMenuItem mnuHelpAbout;
		private System.Windows.Forms.ToolStrip tsBlocksNano;
		private System.Windows.Forms.ToolStripButton tsbtnCompare;
		private System.Windows.Forms.ToolStripButton tsbtnControl;
		private System.Windows.Forms.ToolStripButton tsbtnDecision;
		private System.Windows.Forms.ToolStripButton tsbtnMath;
		private System.Windows.Forms.ToolStripButton tsbtnMessage;
		private System.Windows.Forms.ToolStripButton tsbtnMove;
		private System.Windows.Forms.ToolStripButton tsbtnWait;
		private System.Windows.Forms.ToolStripSeparator tbSep1;
		private System.Windows.Forms.ToolStripButton tsbtnNote;
		private System.Windows.Forms.ToolStripSeparator tbSep2;
		private System.Windows.Forms.ToolStripLabel tslblZoom;
		private System.Windows.Forms.ToolStripButton tsbtnZoomIn;
		private System.Windows.Forms.ToolStripButton tsbtnZoomOut;
		private System.Windows.Forms.ImageList StatusBarImageList;
		private System.Windows.Forms.ImageList BlockToolBarImages_Small;
		private System.Windows.Forms.ImageList BlockToolBarImages_Large;
		private System.Windows.Forms.ToolStrip MainToolBar;
		private System.Windows.Forms.ToolStripButton btnOpenProject;
		private System.Windows.Forms.ToolStripButton btnSaveProject;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton btnCut;
		private System.Windows.Forms.ToolStripButton btnCopy;
		private System.Windows.Forms.ToolStripButton btnPaste;
		private System.Windows.Forms.ToolStripButton btnUnDo;
		private System.Windows.Forms.ToolStripButton btnReDo;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton btnFlowChartEditor;
		private System.Windows.Forms.ToolStripButton btnDataItemEditor;
		private System.Windows.Forms.ToolStripButton btnMessageEditor;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton btnMonitor;
		private System.Windows.Forms.ToolStripButton btnRun;
		private System.Windows.Forms.ToolStripButton btnStop;
		private System.Windows.Forms.ToolStripButton btnDownloadAndGo;
		private System.Windows.Forms.ToolStripSeparator btnSimulatorSeparator;
		private System.Windows.Forms.ToolStripButton btnSimulator;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		internal System.Windows.Forms.ToolStripComboBox tscboZoom;
		private System.Windows.Forms.ToolStripButton btnZoomIn;
		private System.Windows.Forms.ToolStripButton btnZoomOut;
		private System.Windows.Forms.ImageList MainToolBarImageListFP;
		private System.Windows.Forms.ToolStrip tsBlocksFP;
		private System.Windows.Forms.ToolStripDropDownButton tsddTestFP;
		private System.Windows.Forms.ToolStripMenuItem tsbtnDecisionFP;
		private System.Windows.Forms.ToolStripMenuItem tsbtnCompareFP;
		private System.Windows.Forms.ToolStripMenuItem tsbtnWaitFP;
		private System.Windows.Forms.ToolStripDropDownButton tsddActionFP;
		private System.Windows.Forms.ToolStripMenuItem tsbtnControlFP;
		private System.Windows.Forms.ToolStripMenuItem tsbtnMathFP;
		private System.Windows.Forms.ToolStripMenuItem tsbtnMoveFP;
		private System.Windows.Forms.ToolStripDropDownButton tsddObjectFP;
		private System.Windows.Forms.ToolStripMenuItem tsbtnObjectBrowser;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem tsbtnExAction;
		private System.Windows.Forms.ToolStripMenuItem tsbtnExTest;
		private System.Windows.Forms.ToolStripMenuItem tsbtnTaskStart;
		private System.Windows.Forms.ToolStripMenuItem tsbtnTaskRestart;
		private System.Windows.Forms.ToolStripMenuItem tsbtnTaskTest;
		private System.Windows.Forms.ToolStripMenuItem tsbtnTaskStop;
		private System.Windows.Forms.ToolStripMenuItem tsbtnTaskAbort;
		private System.Windows.Forms.ToolStripButton tsbtnNoteFP;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripTextBox tstbConfigFP;
		private System.Windows.Forms.ImageList fpButtons48x48;
		private System.Windows.Forms.ImageList fpButtons32x32;
		private System.Windows.Forms.ImageList MainToolBarImageListNN;
		private System.Windows.Forms.ToolStripMenuItem tsbtnMessageFP;
	}
}
