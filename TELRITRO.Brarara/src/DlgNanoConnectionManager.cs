/*
 * Runs a modal wizard that connects to a controller over the port stored in the user preference
 * "Primary", queries it, shows its firmware, status and project, and lets the user choose what to
 * do next. Setup must be called before the form is shown, because Load, the key handler and
 * FormClosing all use the link it stores in _NanoDevice. Load picks the first step and calls
 * ProcessStep, which tries to connect and query the controller, stores the page it reached in
 * _CurrentTab and draws that page through ShowTab. The Back, Next and Finish handlers decide what
 * a press means from _CurrentTab, then either run another step or set _Results and _Action and
 * close. The caller reads the outcome through Results, Action and NanoDevice after the dialog
 * closes. The Utilities button and a hidden key chord lead to firmware update, clearing the
 * project, or boot-load mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RenbeTo.NanoMaintenance;

using AppUtilities;
using BusinessObjects;

using Microsoft.VisualBasic.Devices;

namespace TELRITRO.Brarara
{
    internal sealed partial class DlgNanoConnectionManager : Form
    {
        // ========================================= Types
        #region " Types "

        private enum Tabs
        {
            /// <summary>
            /// Each value names a wizard page. ShowTab turns it into the enabled state and captions
            /// of Back, Next and Finish plus the message text, and the three button handlers branch
            /// on it.
            /// </summary>
            SelectComPort,
            ConnectFailure,
            LocalDebug,
            NoProject,
            HasProject,
            OpenUploadPrompt,
            WrongProject,
            ProjectMatch,
            ProjectNoMatch,
            CommError,
            ConnectionAttempt
        }

        /// <summary>
        /// Steps are the work items for ProcessStep. WaitForUser makes ProcessStep only redraw the
        /// current page, so nothing happens until a button handler stores a new step and calls it
        /// again.
        /// </summary>
        private enum Steps
        {
            WaitForUser,
            SelectComPort,
            ConnectToNano,
            QueryNano,
            CommError = 99
        }

        /// <summary>
        /// The caller reads this through Action after the dialog closes. It stays Nothing unless
        /// Next or Finish on a project page sets it.
        /// </summary>
        public enum Actions
        {
            Nothing,
            NewProject,
            UploadProject,
            MergeProject
        }

        /// <summary>
        /// Gives the form a Computer.Ports path to the Visual Basic Ports class, which Load uses to
        /// list the serial port names on this machine.
        /// </summary>
        internal static class Computer
        {
            internal static readonly Ports Ports = new Ports();
        }

        #endregion

        // ========================================= Member Methods - Sub Routines
        #region " Member Methods - Sub Routines "

        private Project _Project;
        /// <summary>
        /// Owner passed to the password dialog and used as the parent window for help.
        /// </summary>
        private FrmMain _Host;
        /// <summary>
        /// Setup sets this to Cancel. Only Next on the HasProject page and Finish on the NoProject
        /// or HasProject page change it to OK. It is exposed through Results and is separate from
        /// Form.DialogResult.
        /// </summary>
        private System.Windows.Forms.DialogResult _Results;
        private Actions _Action;
        /// <summary>
        /// Link used for every query, connect and disconnect in this class. It is either the
        /// project's own ControllerCom or a new serial link made in Setup. FormClosing disconnects
        /// it, so any path that closes the form leaves it disconnected.
        /// </summary>
        private ControllerComBase _NanoDevice;

        /// <summary>
        /// Page that ShowTab draws, set by ProcessStep and Back. The button handlers read it to
        /// decide what a press means.
        /// </summary>
        private Tabs _CurrentTab;
        private Steps _NextStep;

        /// <summary>
        /// Setup(host, project) still has to run before ShowDialog, because Load and FormClosing
        /// dereference _NanoDevice.
        /// </summary>
        public DlgNanoConnectionManager()
        {
            InitializeComponent();
        } //New

        /// <summary>
        /// Stores the host and project and resets the outcome to Cancel. It picks the link the
        /// wizard will use and blanks the value labels, so nothing from the designer resources
        /// shows before a query fills them.
        /// </summary>
        public void Setup(FrmMain host, Project project)
        {
            _Host = host;
            _Project = project;
            _Results = System.Windows.Forms.DialogResult.Cancel;

            // With no project, a new serial link for DeviceType.Nano is made. The preference
            // prefix is set first, and the same prefix is set again before each later read or
            // write of "Primary" in this class.
            if (_Project == null)
            {
                App.Preferences[pt.User].Prefix = "User.Communications";
                _NanoDevice = new ControllerComSerial(null, DeviceType.Nano);
            }
            else
                _NanoDevice = _Project.ControllerCom;

            lblBaseRevTxt.Text = string.Empty;
            lblBaseIDTxt.Text = string.Empty;
            lblDisplayRevTxt.Text = string.Empty;
            lblRunStatusTxt.Text = string.Empty;
            lblLockStatusTxt.Text = string.Empty;

            lblProjNameTxt.Text = string.Empty;
            lblProjRevisionTxt.Text = string.Empty;
            lblProjNumFlowchartsTxt.Text = string.Empty;
        } //Setup

        #endregion

        // ========================================= 
        #region " Properties "

        public DialogResult Results
        {
            get { return _Results; }
        }

        /// <summary>
        /// Action, Results and NanoDevice are meant to be read after the dialog closes. By then
        /// FormClosing has already disconnected the link returned by NanoDevice.
        /// </summary>
        public Actions Action
        {
            get { return _Action; }
        }

        public ControllerComBase NanoDevice
        {
            get { return _NanoDevice; }
        }

        #endregion

        // ========================================= Bonding Methods - Sub Routines
        #region " Bonding Methods - Sub Routines "

        private void DlgNanoConnectionManager_Load(object sender, EventArgs e)
        {
            // Sets the title and the initial images, fills the port list and decides whether to
            // start on the port page or connect at once. It then runs that first step.
            this.Text = "Controller Connection Wizard";

            // Set initial state of controller images.
            pbxController_96.Visible = false;
            pbxVEX.Visible = false;
            pbxYourControllerBeam.Visible = true;
            btnNanoUtilities.Text = "Utilities";
            btnNanoUtilities.TextAlign = ContentAlignment.MiddleCenter;
            // The Utilities button exists only when the boot-load config flag is set. The branches
            // below may change Enabled, but nothing in this class changes Visible again.
            btnNanoUtilities.Enabled = App.Config_BootLoadModeEnabled;
            btnNanoUtilities.Visible = App.Config_BootLoadModeEnabled;
            
            // Index 0 is the default entry, not a real port. Elsewhere index 0 counts as no port
            // chosen, so Next stays disabled while it is selected.
            cboPort.Items.Add(Nano_Resources.ConnectionSettings_Default);

            foreach (string serialPortName in Computer.Ports.SerialPortNames)
            {
                cboPort.Items.Add(serialPortName);
            } //foreach

            App.Preferences[pt.User].Prefix = "User.Communications";
            // A stored value of "None" opens the port page with Utilities disabled. Any other
            // stored value skips the port page and connects straight away.
            if (App.Preferences[pt.User].Item("Primary") == "None")
            {
                cboPort.SelectedIndex = 0;
                btnNanoUtilities.Enabled = false;
                _NextStep = Steps.SelectComPort;
            }
            else
            {
                // FindString matches the first item that begins with the stored text, ignoring
                // case, and returns -1 when nothing matches. On -1 the list falls back to the
                // default entry. The connect step still uses the stored preference, not the list
                // selection, so a port that no longer exists is still tried.
                int tmpIndex = cboPort.FindString(App.Preferences[pt.User].Item("Primary"));
                if (tmpIndex == -1) tmpIndex = 0;
                cboPort.SelectedIndex = tmpIndex;
                btnNanoUtilities.Enabled = true;
                _NextStep = Steps.ConnectToNano;
            } //else

            ProcessStep();
        } //DlgNanoConnectionManager_Load

        /// <summary>
        /// Draws a 1-pixel gray line along the bottom row of the area being repainted. The line
        /// stops 3 pixels short of that area's right edge.
        /// </summary>
        private void pnlBlotter_Paint(object sender, PaintEventArgs e)
        {
            Point leftStart = new Point(e.ClipRectangle.Left, e.ClipRectangle.Bottom - 1);
            Point rightEnd = new Point(e.ClipRectangle.Right - 3, e.ClipRectangle.Bottom - 1);
            e.Graphics.DrawLine(new Pen(Brushes.Gray, 1), leftStart, rightEnd);
        } //pnlBlotter_Paint

        /// <summary>
        /// KeyPreview is on in the designer, so Ctrl+Alt+Shift+F12 reaches this handler even when a
        /// child control has focus. The chord connects serially to the stored port if needed, makes
        /// sure the controller is stopped, puts it in boot-load mode and closes. The caller then
        /// sees Results as Cancel and Action as Nothing.
        /// </summary>
        private void DlgNanoConnectionManager_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.F12) && e.Control && e.Alt && e.Shift)
            {
                // Put the Nano in BootLoadMode
                if (!_NanoDevice.Connected)
                    _NanoDevice.Connect(App.Preferences[pt.User].Item("Primary"), ConnectMethod.Serial);

                // Protect: As of v2.2.2, 'SetBootLoadMode() disables controller programming mode.
                // Must be sure it is disabled prior to calling 'SetBootLoadMode()
                _NanoDevice.QueryStatus();
                if (!(_NanoDevice.Status.Mode == DeviceModes.Stopped))
                    _NanoDevice.SetRunMode(DeviceModes.Stopped);

                // SetBootLoadMode is called only after the status query and the stop above, in
                // that order, so the device is not running when it is called.
                _NanoDevice.SetBootLoadMode();
                _Action = Actions.Nothing;
                Close();
                return;
            } //if
        } //DlgNanoConnectionManager_KeyDown

        /// <summary>
        /// Runs the step held in _NextStep and records the page to show in _CurrentTab. It always
        /// ends by calling ShowTab, so any break out of a case still redraws. Each finished branch
        /// leaves _NextStep at WaitForUser or CommError, and later calls then only redraw.
        /// </summary>
        private void ProcessStep()
        {
            switch (_NextStep)
            {
                case Steps.WaitForUser:
                    break;

                case Steps.SelectComPort:
                    // Next is enabled only when a real port (index above 0) is selected. ShowTab
                    // below computes the same result again from the selection.
                    if (cboPort.SelectedIndex != 0)
                    {
                        btnNext.Enabled = true;
                    } //if
                    _NextStep = Steps.WaitForUser;
                    _CurrentTab = Tabs.SelectComPort;
                    break;

                case Steps.ConnectToNano:
                    // The connecting page is drawn before the blocking connect calls, so the user
                    // sees it while they run.
                    _CurrentTab = Tabs.ConnectionAttempt;
                    ShowTab();

                    // DoEvents lets the pending paint of the connecting page run before the
                    // connect blocks the UI thread. It is skipped when the application turns
                    // DoEvents off.
                    if(!App.DisableDoEvents)
                    {
                        Application.DoEvents();
                    }

                    // Errors are cleared so that only this attempt's errors are on the link
                    // afterwards.
                    _NanoDevice.Errors.ResetErrors();
                    string commSettings = App.Preferences[pt.User].Item("Primary");
                    // Serial is tried first. The TCP attempt runs only if the serial connect
                    // returns false, and it uses the same preference with
                    // ",115200,N,8,1" appended, so "COM3" is tried again as "COM3,115200,N,8,1".
                    if (_NanoDevice.Connect(commSettings, ConnectMethod.Serial) ||
                        _NanoDevice.Connect(commSettings + ",115200,N,8,1", ConnectMethod.Tcp))
                    {
                        // On success, goto jumps into the query case with the link open, so both
                        // steps run in a single ProcessStep call.
                        goto case Steps.QueryNano;
                    }
                    else
                    {
                        btnNanoUtilities.Enabled = false;
                        // Only these two exact port names get an extra warning box. Any other
                        // failure shows just the connect-failure page.
                        if (commSettings == "COM3" || commSettings == "COM4")
                        {
                            MessageBox.Show(
                                App.RichTextFormat(Nano_Resources.Controller_Connect_COM3COM4Error),
                                Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        } //if
                        _NextStep = Steps.WaitForUser;
                        _CurrentTab = Tabs.ConnectFailure;
                    }
                    break;

                case Steps.QueryNano:
                    // Query primary settings information

                    if (_NanoDevice.ConnectedDevice == DeviceType.Nano ||
                        _NanoDevice.ConnectedDevice == DeviceType.Nano40 ||
                        _NanoDevice.ConnectedDevice == DeviceType.VisionEx)
                    {
                        // The queries short-circuit in order: config, then status, then revision.
                        // The first false skips the rest and moves to the error page. The break
                        // leaves the switch, and ShowTab still runs.
                        if (!_NanoDevice.QueryConfig() || !_NanoDevice.QueryStatus() || !_NanoDevice.QueryRevision())
                        {
                            _NextStep = Steps.CommError;
                            _CurrentTab = Tabs.CommError;
                            break;
                        } //if
                    }
                    else if (_NanoDevice.ConnectedDevice == DeviceType.MemoryModule)
                    {
                        // A memory module gets only the config query, so its status, revision and
                        // project info are whatever the link already holds.
                        if (!_NanoDevice.QueryConfig())
                        {
                            _NextStep = Steps.CommError;
                            _CurrentTab = Tabs.CommError;
                            break;
                        } //if
                    }

                    // A device of any other type skips both query blocks and reaches this point
                    // with no fresh query.
                    btnNanoUtilities.Enabled = true;
                    DisplayYourLitesInfo();
                    // With local debug active, the link is dropped, so Next on the LocalDebug page
                    // reconnects and queries from scratch.
                    if (_NanoDevice.Status.LocalDebug)
                    {
                        _NanoDevice.Disconnect();
                        _NextStep = Steps.WaitForUser;
                        _CurrentTab = Tabs.LocalDebug;
                    }
                    else if (_NanoDevice.ProjectInfo.IsNullProject)
                    {
                        _NextStep = Steps.WaitForUser;
                        _CurrentTab = Tabs.NoProject;
                    }
                    else
                    {
                        _NextStep = Steps.WaitForUser;
                        _CurrentTab = Tabs.HasProject;
                    } //if
                    break;

                // Nothing to do here. _CurrentTab was already set to CommError, and that page
                // disables Back, Next and Finish, which leaves only Cancel.
                case Steps.CommError:
                    // The link to the Nano is bad.
                    break;

            } //switch

            ShowTab();
        } //ProcessStep

        /// <summary>
        /// Every page first re-enables Cancel and hides the port list. It then sets Back, Next and
        /// Finish for the page and reads a resource whose '|'-separated pieces become the captions
        /// of those three buttons, in that order.
        /// </summary>
        private void ShowTab()
        {
            btnCancel.Enabled = true;
            cboPort.Visible = false;
            string[] buttonTexts;
            string messageText = string.Empty;
            switch (_CurrentTab)
            {
                case Tabs.SelectComPort:
                    btnBack.Enabled = false;
                    // Same rule as in ProcessStep: any real port, meaning an index above 0,
                    // enables Next.
                    btnNext.Enabled = (cboPort.SelectedIndex > 0) ? true : false;
                    btnFinish.Enabled = false;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManager_0_ButtonTxt_SelectComPort);
                    messageText = Nano_Resources.ConnectionManager_0_Message_SelectComPort;
                    cboPort.Visible = true;
                    break;
                case Tabs.ConnectFailure:
                    btnBack.Enabled = true;
                    btnNext.Enabled = true;
                    btnFinish.Enabled = true;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManager_1_ButtonTxt_ConnectFailure);
                    messageText = Nano_Resources.ConnectionManager_1_Message_ConnectFailure;
                    break;
                case Tabs.LocalDebug:
                    btnBack.Enabled = false;
                    btnNext.Enabled = true;
                    btnFinish.Enabled = false;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManager_2_ButtonTxt_LocalDebug);
                    messageText = Nano_Resources.ConnectionManager_2_Message_LocalDebug;
                    break;
                case Tabs.NoProject:
                    btnBack.Enabled = false;
                    btnNext.Enabled = false;
                    btnFinish.Enabled = true;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManager_3_ButtonTxt_NoProject);
                    // Only Nano and MemoryModule get a message here. Other device types, such as
                    // Nano40 or VisionEx, keep the empty messageText, so the page shows no text.
                    if (_NanoDevice.ConnectedDevice == DeviceType.Nano)
                        messageText = Nano_Resources.ConnectionManager_3_Message_NoProject;
                    else if (_NanoDevice.ConnectedDevice == DeviceType.MemoryModule)
                        messageText = Nano_Resources.ConnectionManager_3a_Message_NoProject;
                    break;
                case Tabs.HasProject:
                    btnBack.Enabled = false;
                    btnNext.Enabled = true;
                    btnFinish.Enabled = true;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManager_4_ButtonTxt_HasProject);
                    if (_NanoDevice.ConnectedDevice == DeviceType.Nano)
                        messageText = Nano_Resources.ConnectionManager_4_Message_HasProject;
                    else if (_NanoDevice.ConnectedDevice == DeviceType.MemoryModule)
                        messageText = Nano_Resources.ConnectionManager_4a_Message_HasProject;
                    break;
                case Tabs.OpenUploadPrompt:
                    btnBack.Enabled = false;
                    btnNext.Enabled = true;
                    btnFinish.Enabled = true;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManager_5_ButtonTxt_OpenUploadPrompt);
                    messageText = Nano_Resources.ConnectionManager_5_Message_OpenUploadPrompt;
                    break;
                case Tabs.WrongProject:
                    btnBack.Enabled = true;
                    btnNext.Enabled = false;
                    btnFinish.Enabled = true;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManager_6_ButtonTxt_WrongProject);
                    messageText = Nano_Resources.ConnectionManager_6_Message_WrongProject;
                    break;
                case Tabs.ProjectMatch:
                    btnBack.Enabled = false;
                    btnNext.Enabled = false;
                    btnFinish.Enabled = true;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManager_7_ButtonTxt_ProjectMatch);
                    messageText = Nano_Resources.ConnectionManager_7_Message_ProjectMatch;
                    break;
                case Tabs.ProjectNoMatch:
                    btnBack.Enabled = true;
                    btnNext.Enabled = true;
                    btnFinish.Enabled = true;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManager_8_ButtonTxt_ProjectNoMatch);
                    messageText = Nano_Resources.ConnectionManager_8_Message_ProjectNoMatch;
                    break;
                case Tabs.CommError:
                    btnBack.Enabled = false;
                    btnNext.Enabled = false;
                    btnFinish.Enabled = false;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManager_9a_ButtonTxt_CommError);
                    messageText = Nano_Resources.ConnectionManager_9a_Message_CommError;
                    break;
                case Tabs.ConnectionAttempt:
                    btnBack.Enabled = false;
                    btnNext.Enabled = false;
                    btnFinish.Enabled = false;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManager_9b_ButtonTxt_ConnectionAttempt);
                    messageText = Nano_Resources.ConnectionManager_9b_Message_ConnectionAttempt;
                    break;
                default:
                    btnBack.Enabled = false;
                    btnNext.Enabled = false;
                    btnFinish.Enabled = false;
                    buttonTexts = GetButtonLabels(Nano_Resources.ConnectionManagerTab_Default);
                    messageText = string.Empty;
                    break;
            } //switch

            // Captions are taken by position from the split resource. A resource with fewer than
            // three '|'-separated pieces makes the indexing throw IndexOutOfRangeException.
            rtbWizard.Text = App.RichTextFormat(messageText);
            btnBack.Text = buttonTexts[0];
            btnNext.Text = buttonTexts[1];
            btnFinish.Text = buttonTexts[2];
        } //ShowTab

        /// <summary>
        /// Splits on '|' and trims each piece. For example, "&lt; Back | Next &gt; | Finish" gives
        /// "&lt; Back", "Next &gt;" and "Finish". Empty pieces are kept, so "||" gives three empty
        /// strings.
        /// </summary>
        private string[] GetButtonLabels(string labelString)
        {
            String[] labels = labelString.Split('|');

            for (int i = 0; i < labels.Length; i++)
            {
                labels[i] = labels[i].Trim();
            }

            return labels;
        } //GetButtonLabels

        /// <summary>
        /// Fills the full device panel. Groups are enabled only while connected, and the per-field
        /// labels are enabled only for DeviceType.Nano. A memory module shows the not-applicable
        /// text in each field, while any other device gets its revisions, ID, network settings and
        /// status filled in.
        /// </summary>
        private void DisplayNanoInfo()
        {
            grpProject.Enabled = _NanoDevice.Connected;
            grpNanoDevice.Enabled = _NanoDevice.Connected;

            lblBaseRevTxt.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblBaseIDTxt.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblDisplayRevTxt.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblRunStatusTxt.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblLockStatusTxt.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblLocalDebugStatusTxt.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);

            lblBaseRev.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblBaseID.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblDisplayRev.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblRunStatus.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblLockStatus.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblLocalDebugStatus.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);

            if (_NanoDevice.ConnectedDevice == DeviceType.MemoryModule)
            {
                grpNanoDevice.Text = Nano_Resources.ConnectionSettings_DeviceName_MemoryModule;
                lblBaseRevTxt.Text = String.Format(Nano_Resources.ConnectionManager_NotApplicable);
                lblBaseIDTxt.Text = String.Format(Nano_Resources.ConnectionManager_NotApplicable);
                lblDisplayRevTxt.Text = String.Format(Nano_Resources.ConnectionManager_NotApplicable);
                lblRunStatusTxt.Text = Nano_Resources.ConnectionManager_NotApplicable;
                lblLockStatusTxt.Text = Nano_Resources.ConnectionManager_NotApplicable;
                lblLocalDebugStatusTxt.Text = Nano_Resources.ConnectionManager_NotApplicable;
            } //if
            else
            {
                grpNanoDevice.Text = Nano_Resources.ConnectionSettings_DeviceName_NanoLC;

                // Controller Version Values
                lblBaseRevTxt.Text = String.Format("{0}{1:d02}", _NanoDevice.Revision.BaseFwMajorRev, _NanoDevice.Revision.BaseFwMinorRev % 100);
                // The ID is right-aligned in a 7-character field, so 42 shows as five spaces
                // followed by "42".
                lblBaseIDTxt.Text = String.Format("{0,7}", _NanoDevice.Configuration.BaseID);
                // Major revision followed by the minor revision modulo 100, padded to two digits.
                // Major 2 with minor 5 shows "205", and minor 112 shows "212".
                lblDisplayRevTxt.Text = String.Format("{0}{1:d02}", _NanoDevice.Revision.DisplayFwMajorRev, _NanoDevice.Revision.DisplayFwMinorRev % 100);


                // Ethernet Settings
                if (_NanoDevice.Configuration.ModuleConfigList[ModuleTypes.ComModule].HardwareID == 1u)
                {
                    //Display Ethernet specific settings
                    grpIPConfig.Visible = true;
                    // The network group is shown only when the communication module reports
                    // hardware ID 1. This method never hides it again.
                    lblIPAddress.Visible = true;
                    lblSubnetMask.Visible = true;
                    lblGateway.Visible = true;

                    DeviceConfig.EthernetConfig ethConfig = _NanoDevice.Configuration.Ethernet;

                    lblIPAddress.Text = String.Format("{0}.{1}.{2}.{3}",
                        ((ethConfig.IPAddress >> 24) & 0xFF).ToString(),
                        ((ethConfig.IPAddress >> 16) & 0xFF).ToString(),
                        ((ethConfig.IPAddress >> 8) & 0xFF).ToString(),
                        (ethConfig.IPAddress & 0xFF).ToString());

                    lblSubnetMask.Text = String.Format("{0}.{1}.{2}.{3}",
                        ((ethConfig.SubnetMask >> 24) & 0xFF).ToString(),
                        ((ethConfig.SubnetMask >> 16) & 0xFF).ToString(),
                        ((ethConfig.SubnetMask >> 8) & 0xFF).ToString(),
                        (ethConfig.SubnetMask & 0xFF).ToString());

                    lblGateway.Text = String.Format("{0}.{1}.{2}.{3}",
                        ((ethConfig.Gateway >> 24) & 0xFF).ToString(),
                        ((ethConfig.Gateway >> 16) & 0xFF).ToString(),
                        ((ethConfig.Gateway >> 8) & 0xFF).ToString(),
                        (ethConfig.Gateway & 0xFF).ToString());
                } //if

                // Controller Status Values
                if (_NanoDevice.Status.Mode == DeviceModes.Running)
                    lblRunStatusTxt.Text = Nano_Resources.ControllerStatus_Running;
                else if (_NanoDevice.Status.Mode == DeviceModes.Stopped)
                    lblRunStatusTxt.Text = Nano_Resources.ControllerStatus_Stopped;

                if (_NanoDevice.Status.Locked)
                    lblLockStatusTxt.Text = Nano_Resources.ControllerStatus_Locked;
                else
                    lblLockStatusTxt.Text = Nano_Resources.ControllerStatus_UnLocked;

                if (_NanoDevice.Status.LocalDebug)
                    lblLocalDebugStatusTxt.Text = Nano_Resources.ControllerStatus_LocalEditActive;
                else
                    lblLocalDebugStatusTxt.Text = Nano_Resources.ControllerStatus_LocalEditInactive;
            } //if

            // Controller Project Settings
            DeviceProjectInfo devInfo = _NanoDevice.ProjectInfo;
            // The project labels are blanked for an empty project and filled otherwise, from the
            // same ProjectInfo.
            if (devInfo.IsNullProject)
            {
                lblProjNameTxt.Text = string.Empty;
                lblProjRevisionTxt.Text = string.Empty;
                lblProjNumFlowchartsTxt.Text = string.Empty;
            } //if
            else
            {
                lblProjNameTxt.Text = _NanoDevice.ProjectInfo.Name;
                // The revision is major and minor joined by a dot with no padding. Major 1 with
                // minor 3 shows "1.3".
                lblProjRevisionTxt.Text = String.Format("{0}.{1}", _NanoDevice.ProjectInfo.MajorVersion, _NanoDevice.ProjectInfo.MinorVersion);
                lblProjNumFlowchartsTxt.Text = _NanoDevice.ProjectInfo.FlowchartCount.ToString();
            } //if
        } //DisplayNanoInfo

        /// <summary>
        /// Fills the reduced device panel that ProcessStep uses after a query. Only the base
        /// firmware revision and run status rows are enabled, and only for DeviceType.Nano. The ID
        /// rows are disabled, and the display revision, lock, local-debug and network rows are
        /// hidden.
        /// </summary>
        private void DisplayYourLitesInfo()
        {
            // Only VisionEx swaps the pictures. No branch here changes them for any other device
            // type.
            if (_NanoDevice.ConnectedDevice == DeviceType.VisionEx)
            {
                pbxVEX.Visible = true;
                pbxYourControllerBeam.Visible = false;
            }
            // The "\n" breaks the caption into two lines once a device has been queried.
            btnNanoUtilities.Text = "Utilities\n(Update Firmware)";
            btnNanoUtilities.TextAlign = ContentAlignment.MiddleCenter;

            // Both groups follow the link's Connected flag, so after a disconnect a redraw would
            // grey them out.
            grpProject.Enabled = _NanoDevice.Connected;
            grpNanoDevice.Enabled = _NanoDevice.Connected;


            lblBaseRevTxt.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblBaseIDTxt.Enabled = false;
            lblDisplayRevTxt.Visible = false;
            lblRunStatusTxt.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblLockStatusTxt.Visible = false;
            lblLocalDebugStatusTxt.Visible = false;

            lblBaseRev.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblBaseID.Enabled = false;
            lblDisplayRev.Visible = false;
            lblRunStatus.Enabled = (_NanoDevice.ConnectedDevice == DeviceType.Nano);
            lblLockStatus.Visible = false;
            lblLocalDebugStatus.Visible = false;

            // A fixed caption replaces whatever the designer or DisplayNanoInfo put on the group.
            grpNanoDevice.Text = "Controller";
            grpIPConfig.Visible = false;

            // Controller Version Values
            lblBaseRevTxt.Text = String.Format("{0}{1:d02}", _NanoDevice.Revision.BaseFwMajorRev, _NanoDevice.Revision.BaseFwMinorRev % 100);


            // Controller Status Values
            if (_NanoDevice.Status.Mode == DeviceModes.Running)
                lblRunStatusTxt.Text = Nano_Resources.ControllerStatus_Running;
            else if (_NanoDevice.Status.Mode == DeviceModes.Stopped)
                lblRunStatusTxt.Text = Nano_Resources.ControllerStatus_Stopped;

            // Controller Project Settings
            DeviceProjectInfo devInfo = _NanoDevice.ProjectInfo;
            // Same project display rule as DisplayNanoInfo: empty project means blank labels,
            // otherwise name, major.minor revision and flowchart count.
            if (devInfo.IsNullProject)
            {
                lblProjNameTxt.Text = string.Empty;
                lblProjRevisionTxt.Text = string.Empty;
                lblProjNumFlowchartsTxt.Text = string.Empty;
            } //if
            else
            {
                lblProjNameTxt.Text = _NanoDevice.ProjectInfo.Name;
                lblProjRevisionTxt.Text = String.Format("{0}.{1}", _NanoDevice.ProjectInfo.MajorVersion, _NanoDevice.ProjectInfo.MinorVersion);
                lblProjNumFlowchartsTxt.Text = _NanoDevice.ProjectInfo.FlowchartCount.ToString();
            } //if
        } //DisplayYourLitesInfo

        /// <summary>
        /// Closes with Results Cancel and Action unchanged. FormClosing then drops the link.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            _Results = System.Windows.Forms.DialogResult.Cancel;
            Close();
        } //btnCancel_Click

        /// <summary>
        /// Only ConnectFailure has a Back action, which returns to the port page. Every case that
        /// breaks instead falls through to the throw after the switch. LocalDebug and NoProject
        /// throw directly. Of the pages ProcessStep sets, ShowTab enables Back only on
        /// ConnectFailure.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            switch (_CurrentTab)
            {
                case Tabs.SelectComPort:
                    break;
                case Tabs.ConnectFailure:
                    // ProcessStep runs the port-page step, which re-enables the port list through
                    // ShowTab and leaves the wizard waiting for a choice.
                    _NextStep = Steps.SelectComPort;
                    ProcessStep();
                    return;
                case Tabs.LocalDebug:
                    throw new Exception("DlgNanoConnectioNmanager.btnBack_Click: Invalid option for 'LocalDebug'!");
                case Tabs.NoProject:
                    throw new Exception("DlgNanoConnectioNmanager.btnBack_Click: Invalid option for 'NoProject'!");
                case Tabs.HasProject:
                    break;
                case Tabs.OpenUploadPrompt:
                    break;
                case Tabs.WrongProject:
                    break;
                case Tabs.ProjectMatch:
                    break;
                case Tabs.ProjectNoMatch:
                    break;
                case Tabs.CommError:
                    break;
                case Tabs.ConnectionAttempt:
                    break;
            } //switch

            throw new Exception("DlgNanoConnectioNmanager.btnNext_Click: Invalid state for Back!");
        } //btnBack_Click

        /// <summary>
        /// Next on the port, failure and local-debug pages reconnects using the stored "Primary"
        /// preference, which cboPort_SelectionChangeCommitted keeps current. Next on HasProject
        /// picks the upload action and closes. Every other page throws.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            switch (_CurrentTab)
            {
                case Tabs.SelectComPort:
                    _NextStep = Steps.ConnectToNano;
                    ProcessStep();
                    break;
                case Tabs.ConnectFailure:
                    _NextStep = Steps.ConnectToNano;
                    ProcessStep();
                    break;
                case Tabs.LocalDebug:
                    _NextStep = Steps.ConnectToNano;
                    ProcessStep();
                    break;
                case Tabs.NoProject:
                    throw new Exception("DlgNanoConnectioNmanager.btnNext_Click: Invalid option for 'NoProject'!");
                case Tabs.HasProject:
                    // A locked controller is first unlocked. The password dialog is given the
                    // controller's stored password. Any result other than OK shows a message and
                    // returns, which leaves the wizard open on the same page with no action set.
                    if (_NanoDevice.Status.Locked)
                    {
                        using (DlgGetNanoPassword getPW = new DlgGetNanoPassword())
                        {
                            getPW.Setup(_Host, _NanoDevice.Status.Password, DlgGetNanoPassword.Reason.UnlockNanoLC);
                            DialogResult tmpResult = getPW.ShowDialog();
                            if (getPW.Results != DialogResult.OK)
                            {
                                MessageBox.Show(Nano_Resources.StartupDialog_Upload_IncorrectPassword,
                                    Nano_Resources.MsgBox_StartupDialog, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }
                            // Unlocks using the entered password, cast to int, before the caller
                            // tries to upload.
                            _NanoDevice.SetLockMode((int)getPW.EnteredPassword, 0, DeviceStatus.LockMode.UnLock);
                        }
                    } //if
                    // OK with UploadProject tells the caller to upload the controller's project.
                    _Results = System.Windows.Forms.DialogResult.OK;
                    _Action = Actions.UploadProject;
                    break;
                case Tabs.OpenUploadPrompt:
                case Tabs.WrongProject:
                case Tabs.ProjectMatch:
                case Tabs.ProjectNoMatch:
                case Tabs.CommError:
                case Tabs.ConnectionAttempt:
                default:
                    throw new Exception("DlgNanoConnectioNmanager.btnNext_Click: Invalid state for Next!");
            } //switch

            // Only the HasProject branch sets an action. The reconnect branches skip this and stay
            // open on whatever page ProcessStep reached.
            if (_Action != Actions.Nothing)
            {
                _NanoDevice.Disconnect();
                Close();
            }
        } //btnNext_Click

        /// <summary>
        /// Finish on ConnectFailure offers a firmware update, and on NoProject and HasProject it
        /// picks a new project. Any other page throws. Every path that does not throw ends at the
        /// disconnect and Close after the switch.
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            switch (_CurrentTab)
            {
                case Tabs.SelectComPort:
                    throw new Exception("DlgNanoConnectioNmanager.btnBack_Click: Invalid option for 'SelectComPort'!");
                case Tabs.ConnectFailure:
                    // The break on Cancel only skips the explicit Cancel below. Either way,
                    // control reaches the disconnect and Close after the switch, with Results
                    // still Cancel.
                    DialogResult res = UpdateFirmware();

                    // Canceled from dialog.
                    if (res == System.Windows.Forms.DialogResult.Cancel)
                        break;

                    _Results = System.Windows.Forms.DialogResult.Cancel;
                    Close();
                    break;
                case Tabs.LocalDebug:
                    throw new Exception("DlgNanoConnectioNmanager.btnBack_Click: Invalid option for 'LocalDebug'!");
                case Tabs.NoProject:
                    // Finish on both the NoProject and HasProject pages returns OK with
                    // NewProject.
                    _Results = System.Windows.Forms.DialogResult.OK;
                    _Action = Actions.NewProject;
                    break;
                case Tabs.HasProject:
                    _Results = System.Windows.Forms.DialogResult.OK;
                    _Action = Actions.NewProject;
                    break;
                case Tabs.OpenUploadPrompt:
                case Tabs.WrongProject:
                case Tabs.ProjectMatch:
                case Tabs.ProjectNoMatch:
                case Tabs.CommError:
                case Tabs.ConnectionAttempt:
                default:
                    throw new Exception("DlgNanoConnectioNmanager.btnFinish_Click: Invalid state for Finish!");
            } //switch
            
            _NanoDevice.Disconnect();
            Close();
        } //btnFinish_Click

        /// <summary>
        /// Next follows the selection: index 0 disables it and any real port enables it. The chosen
        /// entry's text is saved as "Primary" at once, so choosing index 0 stores that entry's own
        /// text.
        /// </summary>
        private void cboPort_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (cboPort.SelectedIndex != 0)
                btnNext.Enabled = true;
            else
                btnNext.Enabled = false;

            App.Preferences[pt.User].Prefix = "User.Communications";
            App.Preferences[pt.User].UpdateDataElement("Primary", Convert.ToString(cboPort.SelectedItem));
        } //cboPortNanoConnect_SelectionChangeCommitted

        /// <summary>
        /// Cancel, Finish, Next and the title bar all pass through here, so the link is dropped
        /// whichever way the form closes.
        /// </summary>
        private void DlgNanoConnectionManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_NanoDevice.Connected)
                _NanoDevice.Disconnect();
        } //DlgNanoConnectionManager_FormClosing

        /// <summary>
        /// Uploads the controller's project into a new offline project and saves it as
        /// flashprojbackup.nano under App.PreferencesPath. This uploads through the wizard's open
        /// link, _NanoDevice, and leaves it connected. It returns false and saves nothing unless
        /// that link is to a Nano that holds a project.
        /// </summary>
        private bool BackupProject()
        {
            // The backup starts as a new offline project carrying the current user's name and the
            // user preferences written out as project preferences.
            Project backupProject = new Project(Modes.Offline);


            // Copy active preferences into the project preferences.
            // Create the project preferences.
            backupProject.New();

            backupProject.CreatedBy = App.UserName;
            backupProject.EditedBy = App.UserName;
            backupProject.Preferences = App.Preferences[pt.User].PreferencesContent(
                App.PreferencesPath, App.DefaultProjectPreferencesFile);

            // Any existing project-level preferences are replaced with a fresh set loaded from the
            // backup's preferences. That global slot stays replaced after this method returns.
            if (App.Preferences[pt.Project] != null)
                App.Preferences[pt.Project] = null;
            App.Preferences[pt.Project] = new Preferences(App.Preferences, pt.Project.ToString());
            App.Preferences[pt.Project].Load(backupProject.Preferences);

            backupProject.Description = string.Empty;


            // Create the Project diff. buffer
            // and download the Nano's information in this diff. buffer.
            // Then load this diff buffer into the project.

            CompileBuffer projDiffBuffer = new CompileBuffer(4000);

            _NanoDevice.Errors.ResetErrors();

            bool success;

            // The conditions short-circuit in order, so QueryConfig runs only on a Nano and always
            // before IsNullProject is read.
            if (_NanoDevice.ConnectedDevice == DeviceType.Nano
                && _NanoDevice.QueryConfig()
                && !_NanoDevice.ProjectInfo.IsNullProject)
            {
                success = _NanoDevice.UploadProject(projDiffBuffer);
            }
            else
            {
                success = false;
            } //if

            if (success)
            {
                // The uploaded buffer is loaded into the project before Save, so the file holds
                // the controller's project and not the empty one made above.
                backupProject.UnCompile(projDiffBuffer, true);

                // The file name is fixed, so with a preferences path of C:\Prefs it becomes
                // C:\Prefs\flashprojbackup.nano.
                backupProject.FileName = App.PreferencesPath + "\\flashprojbackup.nano";
                backupProject.Save();
            }
            else
            {
                // The backup project is disposed on both paths, after saving on success.
                backupProject.Dispose();
                return false;
            }

            backupProject.Dispose();
            return true;
        } //BackupProject

        /// <summary>
        /// Shows the utilities dialog and acts on its choice. None leaves the wizard open. A
        /// firmware update closes the wizard with Cancel unless the flash dialog itself was
        /// cancelled. Clearing the project closes it with Cancel unless the user declines the
        /// confirmation.
        /// </summary>
        private void btnNanoUtilities_Click(object sender, EventArgs e)
        {
            using (DlgNanoUtilities dlgUtilities = new DlgNanoUtilities())
            {
                dlgUtilities.ShowDialog();
                switch (dlgUtilities.SelectedAction)
                {
                    case DlgNanoUtilities.NanoUtilAction.None:
                        break;

                    case DlgNanoUtilities.NanoUtilAction.UpdateFirmware:
                        DialogResult res = UpdateFirmware();

                        // Canceled from dialog.
                        if (res == System.Windows.Forms.DialogResult.Cancel)
                            break;

                        _Results = System.Windows.Forms.DialogResult.Cancel;
                        Close();
                        break;

                    case DlgNanoUtilities.NanoUtilAction.ClearProject:
                        if (ClearProject() != System.Windows.Forms.DialogResult.Cancel)
                        {
                            _Results = System.Windows.Forms.DialogResult.Cancel;
                            Close();
                        }
                        break;
                }
            }
        } //btnNanoUtilities_FirmwareUpdateClick


        /// <summary>
        /// Backs up the controller's project while the link is open, then hands the port to one of
        /// two flash dialogs. Neither dialog is shown while this wizard's link is connected. The
        /// flash dialog's result is returned, and Cancel means the user backed out.
        /// </summary>
        private DialogResult UpdateFirmware()
        {
            DialogResult dialogResult = System.Windows.Forms.DialogResult.Cancel;


            // Backup the existing project.  Ignore errors.
            if (_NanoDevice.Connected)
                BackupProject();

            string commSettings = App.Preferences[pt.User].Item("Primary");
            // Takes every character after the first three of the port name as a number: "COM3"
            // gives 3, "COM12" gives 12. A name not in "COMn" form (such as /dev/ttyS0 or
            // 127.0.0.1:port) has no COM number, and 1 is passed instead.
            ushort comPortNumber;
            // A number too large for ushort also fails the parse. "COM70000" passes 1. A setting
            // shorter than three characters makes Substring throw ArgumentOutOfRangeException.
            uint init_baud_rate = ushort.TryParse(commSettings.Substring(3), out comPortNumber) ? comPortNumber : 1u;
            // The firmware folder is a sibling of the executable's folder: with the program in
            // X\bin, execPath becomes X\ plus FirmwareSubDirectory.
            string execPath = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            System.IO.DirectoryInfo projectDir = System.IO.Directory.GetParent(execPath);
            execPath = System.IO.Path.Combine(projectDir.FullName, Nano_Resources.FirmwareSubDirectory);

            // useComRuntime stays true when nothing was connected. It is false only when a
            // connected VisionEx was dropped just before its flash dialog.
            bool useComRuntime = true;
            if (!_NanoDevice.Connected || _NanoDevice.ConnectedDevice == DeviceType.VisionEx)
            {
                if (_NanoDevice.Connected)
                {
                    _NanoDevice.Disconnect();
                    useComRuntime = false;
                }
                using (RenbeTo.NanoMaintenance.DlgVexFlashManager dlgManager
                    = new RenbeTo.NanoMaintenance.DlgVexFlashManager())
                {
                    dlgManager.Setup(this, commSettings, init_baud_rate, useComRuntime, execPath, string.Empty);
                    dialogResult = dlgManager.ShowDialog();
                }
            }
            else
            {
                // A connected device of any other type goes to the other flash dialog with fixed
                // rate settings, after its link is dropped.
                if (_NanoDevice.Connected)
                {
                    _NanoDevice.Disconnect();
                }


                using (RenbeTo.NanoMaintenance.DlgNanoFlashManager dlgManager
                    = new RenbeTo.NanoMaintenance.DlgNanoFlashManager())
                {
                    dlgManager.Setup(this, commSettings, init_baud_rate,
                        BaudRate.Baud_28800, 11.0592, execPath, string.Empty);
                    dialogResult = dlgManager.ShowDialog();
                }
            }

            return dialogResult;
        } //UpdateFirmware

        /// <summary>
        /// Asks for confirmation, connects serially if needed, stops the controller and clears its
        /// project. Cancel is returned only when the user declines. A connect failure, a clear
        /// error and success all return OK, so the utilities handler closes the wizard in each of
        /// those cases.
        /// </summary>
        private DialogResult ClearProject()
        {
            DialogResult dialogResult = System.Windows.Forms.DialogResult.Cancel;

            // Check with the user.
            dialogResult = MessageBox.Show(
                App.RichTextFormat(Nano_Resources.Controller_ClearProject_Confirmation),
                Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            if (dialogResult == System.Windows.Forms.DialogResult.Cancel)
                return System.Windows.Forms.DialogResult.Cancel;

            if (!_NanoDevice.Connected)
            {
                _NanoDevice.Errors.ResetErrors();
                string commSettings = App.Preferences[pt.User].Item("Primary");

                // Only serial is tried here, unlike ProcessStep, which falls back to TCP.
                if (!_NanoDevice.Connect(commSettings, ConnectMethod.Serial))
                {
                    // Same two-port special case as ProcessStep. Any other port name gets the
                    // general connect error instead.
                    if (commSettings == "COM3" || commSettings == "COM4")
                    {
                        MessageBox.Show(
                            App.RichTextFormat(Nano_Resources.Controller_Connect_COM3COM4Error),
                            Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        MessageBox.Show(
                            App.RichTextFormat(Nano_Resources.Controller_Connect_ConnectError),
                            Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return System.Windows.Forms.DialogResult.OK;
                }
            }

            // Stopping comes first, and ClearProject runs only if the stop succeeded.
            if (!_NanoDevice.SetRunMode(DeviceModes.Stopped) || !_NanoDevice.ClearProject())
            {
                MessageBox.Show(
                    App.RichTextFormat(Nano_Resources.Controller_ClearProject_Error),
                    Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                // Only success disconnects here. On the error path the link stays open until the
                // caller's Close reaches FormClosing.
                _NanoDevice.Disconnect();
                return System.Windows.Forms.DialogResult.OK;
            }
        } //ClearProject

        private void DlgNanoConnectionManager_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // The title-bar help button and F1 (HelpRequested below) open the same topic, with
            // _Host as the parent window.
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_ConnectionManager]);
        } //DlgNanoConnectionManager_HelpButtonClicked

        private void DlgNanoConnectionManager_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_ConnectionManager]);
        } //DlgNanoConnectionManager_HelpRequested

        #endregion
    } //DlgNanoConnectionManager

} //TELRITRO.Brarara
