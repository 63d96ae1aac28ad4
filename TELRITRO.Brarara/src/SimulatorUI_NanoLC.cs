/*
 * Builds the simulator's base-unit panel from the NanoBase module configuration. It holds a zigzag
 * of digital inputs, a row of digital output LEDs and tag-name tooltips on each point, plus an
 * operator display panel when a display module is configured. UpdateUI shows a stopped, running or
 * paused image from the simulator's scan mode, refreshes the LEDs while holding the I/O exchange's
 * lock, and then refreshes the operator display. DataEntryActive and keyboard input are passed to
 * the operator display; without one they give false or do nothing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;
using static BusinessObjects.DeviceConfig;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// This class provides the base unit of the simulator: its digital I/O, run status and operator display (if present).
    /// This being the parent class for all of the NanoLC elements in the resource tree.
    /// </summary>
    internal class SimulatorUI_NanoLC : SimulatorUI_ModuleBaseClass
    {
        private FrmMain _Host = null;
        private Form _Parent = null;
        private Project _Project = null;
        /// <summary>
        /// The NanoBase entry of the project's module configuration; its first indices and counts
        /// size the point arrays and set each point's exchange index.
        /// </summary>
        private ModuleConfig _ModuleConfig = null;
        private NanoSimulator _NanoSimulator = null;
        private NanoSimulator.IOExchangeData _IOExchange = null;
        private ToolTip _ToolTip = null;

        /// <summary>
        /// Null unless the display module's hardware ID is non-zero, and every use checks for null.
        /// </summary>
        private SimulatorUI_OperatorDisplay _OperatorPanel = null;
       
        private DigitalIOPoint[] _Inputs;
        private DigitalIOPoint[] _Outputs;

        private PictureBox pictRunStatus;
        private ImageList imageList;
        private IContainer components = null;

        public SimulatorUI_NanoLC(FrmMain host, 
                                  Form parent, 
                                  Project project,
                                  ToolTip toolTip)
        {
            this.InitializeComponent();
            _Host = host;
            _Parent = parent;
            _Project = project;
            _ToolTip = toolTip;

            _NanoSimulator = _Project.Simulator;
            _IOExchange = _NanoSimulator.IOExchange;

            _ModuleConfig = _Project.Configuration.ModuleConfigList[ModuleTypes.NanoBase];

            // Digital Inputs
            int hStep = 12;
            int vStep = 30;

            // Inputs start at x = 104. Even inputs sit at y = 0 and odd ones at y = 30, so input 3
            // lands at (140, 30).
            Point pos = new Point(104, 0);

            int firstInput = _ModuleConfig.FirstIndex[DITypes.diInput];
            _Inputs = new DigitalIOPoint[_ModuleConfig.Count[DITypes.diInput]];

            DataItem tagName;
            ModuleConfig module;

            DigitalIOPoint input;
            for (int i = 0; i < _Inputs.Length; i++)
            {
                input = new DigitalIOPoint(DITypes.diInput,
                                           i + firstInput,
                                           _IOExchange);
                
                input.Location = pos;
                Controls.Add(input);
                _Inputs[i] = input;

                pos.X += hStep;
                if ((i & 1) == 0)
                    pos.Y += vStep;
                else
                    pos.Y -= vStep;
            }

            #region Tool Tips
            // NB. If there is no corresponding data item defined for a given input then
            // no tag name tool tip is set for that input.
            for (int i = 0; i < _Inputs.Length; i++)
            {
                if (_Inputs[i] != null)
                {
                    // Parent is this panel, because each point was added to Controls above, so the
                    // check follows this panel's Enabled state. A disabled panel gives every point
                    // the "not present" tip instead of a tag name.
                    if (_Inputs[i].Parent.Enabled)
                    {
                        // The data item is looked up by the point's local position i, without the
                        // firstInput offset used for the exchange index.
                        tagName = _Project.GetDataItem(DITypes.diInput, i);
                        if (tagName != null)
                            _ToolTip.SetToolTip(_Inputs[i], tagName.TagName);
                    }
                    else
                    {
                        _ToolTip.SetToolTip(_Inputs[i], Nano_Resources.ToolTip_Simulator_IOtNotPressent);
                    }
                }
            }
            #endregion

            // Digital Outputs
            hStep = 25;
            vStep = 0;
            // With vStep at 0, the outputs form one row at y = 164, with x = 120 + 25 × i.
            pos = new Point(120, 164);

            int firstOutput = _ModuleConfig.FirstIndex[DITypes.diOutput];
            // One output point per configured output, each placed 25 to the right of the last.
            _Outputs = new DigitalIOPoint[_ModuleConfig.Count[DITypes.diOutput]];

            DigitalIOPoint output;
            for (int i = 0; i < _Outputs.Length; i++)
            {
                output = new DigitalIOPoint(DITypes.diOutput,
                                            i + firstOutput,
                                            _IOExchange);

                output.Location = pos;
                Controls.Add(output);
                _Outputs[i] = output;

                pos.X += hStep;
                if ((i & 1) == 0)
                    pos.Y += vStep;
                else
                    pos.Y -= vStep;
            }

            #region Tool Tips
            // NB. If there is no corresponding data item defined for a given output then
            // no tag name tool tip is set for that output.
            for (int i = 0; i < _Outputs.Length; i++)
            {
                if (_Outputs[i] != null)
                {
                    if (_Outputs[i].Parent.Enabled)
                    {
                        tagName = _Project.GetDataItem(DITypes.diOutput, i);
                        if (tagName != null)
                            _ToolTip.SetToolTip(_Outputs[i], tagName.TagName);
                    }
                    else
                    {
                        _ToolTip.SetToolTip(_Outputs[i], Nano_Resources.ToolTip_Simulator_IOtNotPressent);
                    }
                }
            }
            #endregion

            // NanoLC Operator Display
            module = _Project.Configuration.ModuleConfigList[ModuleTypes.Display];
            // With a hardware ID of 0 no operator display is built and _OperatorPanel stays null.
            if (module.HardwareID != 0)
            {
                _OperatorPanel = new SimulatorUI_OperatorDisplay(_Host, 
                                                                 _Parent, 
                                                                 _Project, 
                                                                 _ToolTip);
                _OperatorPanel.Location = new System.Drawing.Point(5, 63);
                Controls.Add(_OperatorPanel);
            }
        }

        public override bool DataEntryActive
        {
            get
            {
                // Without an operator display this panel always reports false.
                if (_OperatorPanel == null)
                    return false;
                else
                    return _OperatorPanel.DataEntryActive;
            }
        }

        public override void UpdateUI()
        {
            // Update the run status of the simulator.
            if (_NanoSimulator.ScanMode == NanoSimulator.ScanModes.smInactive)
                pictRunStatus.Image = imageList.Images[0];
            else if (_NanoSimulator.ScanMode == NanoSimulator.ScanModes.smRunning)
                pictRunStatus.Image = imageList.Images[1];
            else
                pictRunStatus.Image = imageList.Images[2];

            // Update the NanoLC's LEDs
            lock (_IOExchange)
            {
                // The lock is held around the whole loop, so all the LEDs are read in one hold of
                // the exchange object's monitor rather than one per output.
                for (int i = 0; i < _Outputs.Length; i++)
                    _Outputs[i].UpdateOutput();
            }

            // Update the operator display (if present).
            if (_OperatorPanel != null)
                _OperatorPanel.UpdateUI();
        }

        public void KeyboardKeyDown(KeyEventArgs e)
        {
            // Keys are dropped when there is no operator display.
            if (_OperatorPanel != null)
                _OperatorPanel.KeyboardKeyDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container holds the image list, so disposing it releases the status images.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The status picture's placement and the image strip come from the panel's resources; the
        /// key order 0 stopped, 1 running, 2 paused matches the indices UpdateUI picks.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimulatorUI_NanoLC));
            this.pictRunStatus = new System.Windows.Forms.PictureBox();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictRunStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // pictRunStatus
            // 
            resources.ApplyResources(this.pictRunStatus, "pictRunStatus");
            this.pictRunStatus.Name = "pictRunStatus";
            this.pictRunStatus.TabStop = false;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "StatusBar_Stopped.ico");
            this.imageList.Images.SetKeyName(1, "StatusBar_Running.ico");
            this.imageList.Images.SetKeyName(2, "StatusBar_Paused.ico");
            // 
            // SimulatorUI_NanoLC
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.pictRunStatus);
            this.Name = "SimulatorUI_NanoLC";
            ((System.ComponentModel.ISupportInitialize)(this.pictRunStatus)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
