/*
 * Hosts the simulator's control panel: buttons that drive the project's NanoSimulator, a scan
 * counter, the base-unit panel and three I/O module panels. Setup must run once after
 * construction. It builds the child panels and subscribes to the simulator's state changes, and
 * SimulatorUI_Exit later removes that subscription and stops the simulator. A UI timer, switched
 * on at Load, repeatedly calls UpdateUI, which refreshes the scan count and then asks each child
 * panel to redraw itself from the shared I/O exchange. Whenever the simulator raises a state
 * change, the buttons are enabled or disabled to match its ScanMode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    internal sealed class SimulatorUIControl : UserControl
    {
        private FrmMain _Host = null;
        private Form _Parent = null;
        private Project _Project = null;
        private NanoSimulator _NanoSimulator = null;
        private NanoSimulator.IOExchangeData _IOExchange = null;
        /// <summary>
        /// Created in the constructor and handed to the base-unit panel, which sets tag-name tips
        /// on its I/O points and passes the same object to its operator display, so all these tips
        /// share one set of delays.
        /// </summary>
        private ToolTip _ToolTip = null;

        private SimulatorUI_NanoLC _NanoLCBase;
        /// <summary>
        /// Null until Setup runs, and always three entries after it, one per I/O slot.
        /// </summary>
        private SimulatorUI_IOModule[] _IOModules;

        private TextBox txtScanCount;
        private ImageList imageList;
        private System.Windows.Forms.Timer tmrUpdateUI;
        private Button btnStart;
        private Button btnPause;
        private Button btnSingleScan;
        private Button btnStop;
        private Button btnResume;
        private Button btnSingleStep;
        private Label label21;
        private IContainer components = null;

        public SimulatorUIControl()
        {
            InitializeComponent();

            // Delays are in milliseconds: a tip appears after 1 s and stays for 5 s, and moving to
            // another point reshows after 0.5 s. ShowAlways keeps tips working when the form is
            // not the active one.
            _ToolTip = new ToolTip();
            _ToolTip.AutoPopDelay = 5000;
            _ToolTip.InitialDelay = 1000;
            _ToolTip.ReshowDelay = 500;
            _ToolTip.ShowAlways = true;
        }

        public void Setup(FrmMain host, Form parent, Project project)
        {
            _Host = host;
            _Parent = parent;
            _Project = project;
            // The button handlers call through _NanoSimulator without a check, so they need Setup
            // to have run first; UpdateUI instead returns early while it is still null.
            _NanoSimulator = _Project.Simulator;
            _IOExchange = _NanoSimulator.IOExchange;
            // Detached again in SimulatorUI_Exit.
            _NanoSimulator.StateChangeEvent += new NanoSimulator.StateChangeEventHandler(OnSimulatorStateChange);

            _NanoLCBase = new SimulatorUI_NanoLC(_Host, 
                                                 _Parent, 
                                                 _Project,
                                                 _ToolTip);
            // The base unit sits at the top left. The module panels start at x = 235 below it.
            _NanoLCBase.Location = new System.Drawing.Point(1, 1);
            this.Controls.Add(_NanoLCBase);

            // Always three module slots, 105 pixels apart (x = 235, 340, 445), below the base. Each
            // slot is built even when its module is not installed.
            int moduleTop = _NanoLCBase.Bottom + 6;
            _IOModules = new SimulatorUI_IOModule[3];

            _IOModules[0] = new SimulatorUI_IOModule(_Project, ModuleTypes.IOSlot1, _IOExchange);
            _IOModules[0].Location = new System.Drawing.Point(235, moduleTop);
            this.Controls.Add(_IOModules[0]);

            _IOModules[1] = new SimulatorUI_IOModule(_Project, ModuleTypes.IOSlot2, _IOExchange);
            _IOModules[1].Location = new System.Drawing.Point(340, moduleTop);
            this.Controls.Add(_IOModules[1]);

            _IOModules[2] = new SimulatorUI_IOModule(_Project, ModuleTypes.IOSlot3, _IOExchange);
            _IOModules[2].Location = new System.Drawing.Point(445, moduleTop);
            this.Controls.Add(_IOModules[2]);
        }

        // Executed when the form is loaded.
        private void SimulatorUI_Load(object sender, System.EventArgs e)
        {
            // Disable the "Stop" and "Pause" button initially.
            btnStart.Enabled = true;
            btnStop.Enabled = false;
            btnPause.Enabled = false;
            btnSingleScan.Enabled = false;
            btnSingleStep.Enabled = false;

            // If a tick arrives before Setup has run, UpdateUI returns at once because
            // _NanoSimulator is still null. No Interval is set in the designer code, so the
            // WinForms default of 100 ms applies.
            tmrUpdateUI.Enabled = true;
        }

        // Executed when the parent form is closed.
        public void SimulatorUI_Exit()
        {
            // A freshly created delegate still removes the handler, because delegates compare
            // equal when they wrap the same method on the same instance. Detaching before Stop
            // means any state change raised by stopping is not handled here while the form closes.
            _NanoSimulator.StateChangeEvent -= new NanoSimulator.StateChangeEventHandler(OnSimulatorStateChange);
            _NanoSimulator.Stop();
        }

        /// <summary>
        /// If the user is typing a value in we need to suspend the UI update timer so as not to the reset what they are typing in.
        /// </summary>
        public bool DataEntryActive
        {
            get
            {
                // True if the base unit or any module panel reports active data entry; null module
                // entries are skipped.
                bool retVal = false;

                if (_NanoLCBase != null)
                {
                    retVal |= _NanoLCBase.DataEntryActive;
                }

                foreach (SimulatorUI_IOModule module in _IOModules)
                {
                    if (module != null)
                    {
                        retVal |= module.DataEntryActive;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Update the display for keeping track of the I/O state.
        /// </summary>
        private void UpdateUI()
        {
            if (_NanoSimulator == null)
                return;

            txtScanCount.Text = _NanoSimulator.ScanCount.ToString();

            // The base unit refreshes first, then slots 0 to 2 in order; each panel reads the
            // shared exchange itself.
            _NanoLCBase.UpdateUI();
            for (int idx = 0; idx < _IOModules.Length; idx++)
                _IOModules[idx].UpdateUI();
        }

        public void KeyboardKeyDown(KeyEventArgs e)
        {
            // Keys go only to the base unit, which passes them on only when it has an operator
            // display.
            if (_NanoLCBase != null)
                _NanoLCBase.KeyboardKeyDown(e);
        }

        // Executed when the "Start" button is pressed.
        private void btnStart_MouseDown(object sender, MouseEventArgs e)
        {
            // The handlers are bound to MouseDown rather than Click, so the action fires on the
            // press of any mouse button and not when the button is activated from the keyboard.
            _NanoSimulator.Start();
        }

        // Executed when the "Stop" button is pressed.
        private void btnStop_MouseDown(object sender, MouseEventArgs e)
        {
            _NanoSimulator.Stop();
        }

        // Executed when the "Pause" button is pressed.
        private void btnPause_MouseDown(object sender, MouseEventArgs e)
        {
            _NanoSimulator.Pause();
        }

        // Executed when the "Resume" button is pressed.
        private void btnResume_MouseDown(object sender, MouseEventArgs e)
        {
            // Resume issues the same Start call as the Start button.
            _NanoSimulator.Start();
        }

        // Executed when the "Single Scan" button is pressed.
        private void btnSingleScan_MouseDown(object sender, MouseEventArgs e)
        {
            _NanoSimulator.SingleScan();
        }

        // Executed when the "Single Step" button is pressed.
        private void btnSingleStep_MouseDown(object sender, MouseEventArgs e)
        {
            _NanoSimulator.SingleStep();
        }

        // Event sink to be notified when there is a simulator state change of some form.
        // For the purposes of this code we are interested when the simulator has stopped
        // due to an error code being generated or some other event.
        private void OnSimulatorStateChange(object sender, NanoSimulator.StateChangeEventArgs e)
        {
            // Worked cases: smInactive enables only Start; smRunning enables Stop and Pause;
            // smScanPause enables Stop, Resume, Single Scan and Single Step. Any other mode
            // enables none of the six buttons.
            btnStart.Enabled = (_NanoSimulator.ScanMode == NanoSimulator.ScanModes.smInactive);
            btnStop.Enabled = ((_NanoSimulator.ScanMode == NanoSimulator.ScanModes.smRunning) || 
                               (_NanoSimulator.ScanMode == NanoSimulator.ScanModes.smScanPause));
            btnPause.Enabled = (_NanoSimulator.ScanMode == NanoSimulator.ScanModes.smRunning);
            btnResume.Enabled = (_NanoSimulator.ScanMode == NanoSimulator.ScanModes.smScanPause);
            btnSingleScan.Enabled = (_NanoSimulator.ScanMode == NanoSimulator.ScanModes.smScanPause);
            btnSingleStep.Enabled = (_NanoSimulator.ScanMode == NanoSimulator.ScanModes.smScanPause);
        }

        // When the timer expires update the display for keeping track of the I/O values.
        private void tmrUpdateUI_Tick(object sender, System.EventArgs e)
        {
            // Turning the timer off during the update and back on afterwards restarts its
            // interval, so the next tick comes a full interval after this refresh ends.
            tmrUpdateUI.Enabled = false;
            UpdateUI();
            tmrUpdateUI.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container owns the image list and the update timer, so disposing it also
                // stops the timer.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the placement and text of the buttons, scan count and label come from
        /// the control's resources. The timer's Tick and each button's MouseDown are wired here,
        /// and the image list keys run 0 stopped, 1 running, 2 paused.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimulatorUIControl));
            this.txtScanCount = new System.Windows.Forms.TextBox();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.tmrUpdateUI = new System.Windows.Forms.Timer(this.components);
            this.btnStart = new System.Windows.Forms.Button();
            this.btnPause = new System.Windows.Forms.Button();
            this.btnSingleScan = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnResume = new System.Windows.Forms.Button();
            this.btnSingleStep = new System.Windows.Forms.Button();
            this.label21 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtScanCount
            // 
            this.txtScanCount.AccessibleDescription = null;
            this.txtScanCount.AccessibleName = null;
            resources.ApplyResources(this.txtScanCount, "txtScanCount");
            this.txtScanCount.BackgroundImage = null;
            this.txtScanCount.Font = null;
            this.txtScanCount.Name = "txtScanCount";
            this.txtScanCount.ReadOnly = true;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "StatusBar_Stopped.ico");
            this.imageList.Images.SetKeyName(1, "StatusBar_Running.ico");
            this.imageList.Images.SetKeyName(2, "StatusBar_Paused.ico");
            // 
            // tmrUpdateUI
            // 
            this.tmrUpdateUI.Tick += new System.EventHandler(this.tmrUpdateUI_Tick);
            // 
            // btnStart
            // 
            this.btnStart.AccessibleDescription = null;
            this.btnStart.AccessibleName = null;
            resources.ApplyResources(this.btnStart, "btnStart");
            this.btnStart.BackgroundImage = null;
            this.btnStart.Font = null;
            this.btnStart.Name = "btnStart";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnStart_MouseDown);
            // 
            // btnPause
            // 
            this.btnPause.AccessibleDescription = null;
            this.btnPause.AccessibleName = null;
            resources.ApplyResources(this.btnPause, "btnPause");
            this.btnPause.BackgroundImage = null;
            this.btnPause.Font = null;
            this.btnPause.Name = "btnPause";
            this.btnPause.UseVisualStyleBackColor = true;
            this.btnPause.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnPause_MouseDown);
            // 
            // btnSingleScan
            // 
            this.btnSingleScan.AccessibleDescription = null;
            this.btnSingleScan.AccessibleName = null;
            resources.ApplyResources(this.btnSingleScan, "btnSingleScan");
            this.btnSingleScan.BackgroundImage = null;
            this.btnSingleScan.Font = null;
            this.btnSingleScan.Name = "btnSingleScan";
            this.btnSingleScan.UseVisualStyleBackColor = true;
            this.btnSingleScan.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnSingleScan_MouseDown);
            // 
            // btnStop
            // 
            this.btnStop.AccessibleDescription = null;
            this.btnStop.AccessibleName = null;
            resources.ApplyResources(this.btnStop, "btnStop");
            this.btnStop.BackgroundImage = null;
            this.btnStop.Font = null;
            this.btnStop.Name = "btnStop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnStop_MouseDown);
            // 
            // btnResume
            // 
            this.btnResume.AccessibleDescription = null;
            this.btnResume.AccessibleName = null;
            resources.ApplyResources(this.btnResume, "btnResume");
            this.btnResume.BackgroundImage = null;
            this.btnResume.Font = null;
            this.btnResume.Name = "btnResume";
            this.btnResume.UseVisualStyleBackColor = true;
            this.btnResume.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnResume_MouseDown);
            // 
            // btnSingleStep
            // 
            this.btnSingleStep.AccessibleDescription = null;
            this.btnSingleStep.AccessibleName = null;
            resources.ApplyResources(this.btnSingleStep, "btnSingleStep");
            this.btnSingleStep.BackgroundImage = null;
            this.btnSingleStep.Font = null;
            this.btnSingleStep.Name = "btnSingleStep";
            this.btnSingleStep.UseVisualStyleBackColor = true;
            this.btnSingleStep.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnSingleStep_MouseDown);
            // 
            // label21
            // 
            this.label21.AccessibleDescription = null;
            this.label21.AccessibleName = null;
            resources.ApplyResources(this.label21, "label21");
            this.label21.Font = null;
            this.label21.Name = "label21";
            // 
            // SimulatorUIControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.label21);
            this.Controls.Add(this.btnSingleStep);
            this.Controls.Add(this.btnResume);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnSingleScan);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.txtScanCount);
            this.Font = null;
            this.Name = "SimulatorUIControl";
            this.Tag = "";
            this.Load += new System.EventHandler(this.SimulatorUI_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
