using System;
using System.Collections.Generic;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    public sealed partial class FrmMain : Form
    {
        #region Fields

        private Project _Project;
        private ErrorList _Errors = new ErrorList();
        private CloseOptions _CloseOption;
        private bool _NoSaveClose;
        private bool _ShuttingDown;

        // command line (UploadProject)
        private string _CmdLineFile;
        private bool _UploadFromFile;

        // child windows
        private FrmMessageEditor _MessageEditor;
        private FrmDataItemEditor _DataItemEditor;
        private FrmMonitor _MonitorForm;
        private FrmProjectInfo _ProjectInformation;
        private FrmBlockMagnifier _BlockMagnifierForm;
        private bool _BlockMagnifierEnabled;
        private readonly List<FrmFlowChartEditor> _FlowChartSessions = new List<FrmFlowChartEditor>();
        private List<ToolStripMenuItem> _ProjectMRU;

        // controller link and monitoring
        // The only controller type the connect commands ask for; DlgSelectComPort is opened for it too.
        private DeviceType _DefaultControlerType = DeviceType.NanoLC;
        private DeviceStoppedMode _LastStoppedMode;
        private EasyTracSessionManager _EasyTracSessionManager;
        private FrmFlowChartEditor _CurrentEasyTracFlowchartSession;
        private FrmFlowChartEditor _PreviousEasyTracFlowchartSession;
        private BlockBase _CurrentEasyTracBlock;
        private System.Timers.Timer _EasyTracTimer;
        private readonly object _EasyTracLock = new object();
        private bool _PauseRTEMonitor;
        private AutomationCommandService _AutomationCommandService;

        // tool bars (chosen by SetPreferences)
        private bool _DropDownStyleBlockToolBar;
        private ToolStrip _BlockToolStrip;
        private ToolStripButton _NoteButton;
        private ImageList _MainToolBarImages;
        private bool _BlockToolBarMouseDown;
        private ToolStripDropDownButton _OpenDropDown;
        private System.Windows.Forms.Timer _DropDownCloseDelayTimer;

        // flowchart editor settings shared by all sessions
        private bool _ViewNotes;
        private DoNotShowDialog _DoNotShowAgain;
        private ChartTypes _LastNewChartType = ChartTypes.FlowChart;

        #endregion

        #region Events

        /// <summary>
        /// Raised by OnConnectionStateChange when the link to the controller opens or closes.
        /// </summary>
        internal event EventHandler<NanoConnectEventArgs> ConnectionStateChangeEvent;

        #endregion

        #region Form Event Handlers

        private void FrmMain_MdiChildActivate(object sender, EventArgs e)
        {
            FrmLogicEditorBase logicEditor = ActiveMdiChild as FrmLogicEditorBase;

            // The message and data item editors keep the edit buttons off, as their Setup does.
            if (logicEditor == null)
            {
                EditItemEnable(false, EditMenuItems.All);
                return;
            }

            // The zoom combo and the edit buttons are shared, so they follow the editor brought
            // to the front.
            logicEditor.SetLogicEditorState();

            // While monitoring, the flowchart in front is the one traced first and shown in the
            // monitor window.
            FrmFlowChartEditor flowChartEditor = logicEditor as FrmFlowChartEditor;
            if (App.MonitorMode && flowChartEditor != null && flowChartEditor != _CurrentEasyTracFlowchartSession)
            {
                lock (_EasyTracLock)
                {
                    if (_EasyTracSessionManager != null)
                        _EasyTracSessionManager.Activate(flowChartEditor);

                    _PreviousEasyTracFlowchartSession = _CurrentEasyTracFlowchartSession;
                    _CurrentEasyTracFlowchartSession = flowChartEditor;
                }

                DebugFlowChart(flowChartEditor.FlowChart);
            }
        }

        private void FrmMain_SizeChanged(object sender, EventArgs e)
        {
            // Maximize and restore end no resize drag, so the editors are redrawn here too.
            if (WindowState != FormWindowState.Minimized)
                _FlowChartSessions.ForEach(FlowChartRepaint);
        }

        private void FrmMain_ResizeEnd(object sender, EventArgs e)
        {
            // As after the Window menu's layouts, every flowchart is redrawn for its new size.
            _FlowChartSessions.ForEach(FlowChartRepaint);
        }

        private void FrmMain_Resize(object sender, EventArgs e)
        {
            // The magnifier shows the block under the pointer; while the frame is sized the
            // pointer is on no block, so it is hidden as when the pointer leaves an editor.
            if (_BlockMagnifierForm != null)
                _BlockMagnifierForm.Visible = false;
        }

        private void FrmMain_Move(object sender, EventArgs e)
        {
            if (_BlockMagnifierForm != null)
                _BlockMagnifierForm.Visible = false;
        }

        private void FrmMain_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            CapsLock = Control.IsKeyLocked(Keys.Capital);
            NumLock = Control.IsKeyLocked(Keys.NumLock);
        }

        private void FrmMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Read from the keyboard on every key press, as the flowchart editor does.
            CapsLock = Control.IsKeyLocked(Keys.Capital);
            NumLock = Control.IsKeyLocked(Keys.NumLock);
        }

        private void FrmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The child windows have closed; the project releases its controller link and data.
            if (_Project != null)
                _Project.Dispose();
        }

        #endregion

        #region Members used by other classes

        internal List<FrmFlowChartEditor> FlowChartSessions
        {
            get { return _FlowChartSessions; }
        }

        internal AutomationCommandService AutomationCommandService
        {
            get
            {
                // Every logic editor reads it in its constructor, so it exists from the first read.
                if (_AutomationCommandService == null)
                    _AutomationCommandService = new AutomationCommandService(this);
                return _AutomationCommandService;
            }
        }

        internal FrmBlockMagnifier BlockMagnifierForm
        {
            get
            {
                // The editors hide it on every mouse move outside the grid, so it is made on first use.
                if (_BlockMagnifierForm == null)
                    _BlockMagnifierForm = new FrmBlockMagnifier(this);
                return _BlockMagnifierForm;
            }
        }

        internal bool BlockMagnifierEnabled
        {
            get { return _BlockMagnifierEnabled; }
            set { _BlockMagnifierEnabled = value; }
        }

        /// <summary>
        /// The editor has painted a block into BlockMagnifierForm.BlockBitmap.
        /// </summary>
        internal void BlockBitmapImageChanged()
        {
            BlockMagnifierForm.Invalidate();
        }

        internal ToolStrip BlockToolStrip
        {
            get { return _BlockToolStrip; }
        }

        internal ToolStripButton NoteButton
        {
            get { return _NoteButton; }
        }

        internal bool DropDownStyleBlockToolBar
        {
            get { return _DropDownStyleBlockToolBar; }
        }

        internal bool ViewNotes
        {
            get { return _ViewNotes; }
            set { _ViewNotes = value; }
        }

        internal DoNotShowDialog DoNotShowAgain
        {
            get { return _DoNotShowAgain; }
            set { _DoNotShowAgain = value; }
        }

        internal ChartTypes LastNewChartType
        {
            get { return _LastNewChartType; }
            set { _LastNewChartType = value; }
        }

        internal bool PauseRTEMonitor
        {
            get { return _PauseRTEMonitor; }
            set { _PauseRTEMonitor = value; }
        }

        internal EasyTracSessionManager EasyTracSessionManager
        {
            get { return _EasyTracSessionManager; }
        }

        internal FrmFlowChartEditor CurrentEasyTracFlowchartSession
        {
            get { return _CurrentEasyTracFlowchartSession; }
        }

        internal BlockBase CurrentEasyTracBlock
        {
            get { return _CurrentEasyTracBlock; }
        }

        #endregion
    }
}
