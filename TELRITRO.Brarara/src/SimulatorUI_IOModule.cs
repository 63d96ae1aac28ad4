/*
 * Builds one expansion-slot panel from the project's module configuration. It holds a label
 * showing the model number or "Not Installed", a zigzag row of digital inputs, a straight row of
 * digital outputs, and a column of analog inputs followed by analog outputs. Every point is bound
 * to the shared I/O exchange by its global index, which is the module's first index for that type
 * plus the point's position. UpdateUI then refreshes only the outputs, and DataEntryActive reports
 * whether an analog input is in use.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;
using static BusinessObjects.DeviceConfig;

namespace TELRITRO.Brarara
{
    internal class SimulatorUI_IOModule : SimulatorUI_ModuleBaseClass
    {
        /// <summary>
        /// First global exchange indices for this module's points of each type, taken from the
        /// configuration; a local index i maps to i plus the matching value.
        /// </summary>
        private Int32 _FirstInput = 0;
        private Int32 _FirstOutput = 0;
        private Int32 _FirstAIN = 0;
        private Int32 _FirstAOUT = 0;

        private DigitalIOPoint[] _Inputs;
        private DigitalIOPoint[] _Outputs;
        private AnalogIOPoint[] _AINs;
        private AnalogIOPoint[] _AOUTs;

        private bool _DataEntryActive = false;

        private ModuleConfig _ModuleConfig = null;
        private NanoSimulator.IOExchangeData _IOExchange = null;

        private Label lblModelNumber;
        private IContainer components = null;

        public SimulatorUI_IOModule(Project project, 
                                    ModuleTypes moduleType,
                                    NanoSimulator.IOExchangeData ioExchange)
        {
            this.InitializeComponent();
            _IOExchange = ioExchange;

            _ModuleConfig = project.Configuration.ModuleConfigList[moduleType];
            // A hardware ID of 0 only changes the label; the points are still built from whatever
            // counts the configuration gives.
            if (_ModuleConfig.HardwareID == 0)
                lblModelNumber.Text = "Not Installed";
            else
                lblModelNumber.Text = _ModuleConfig.ModelNumber;

            // Digital Inputs
            int hStep = 12;
            int vStep = 30;

            Point pos = new Point(0, 0);
            _FirstInput = _ModuleConfig.FirstIndex[DITypes.diInput];
            // A count of zero yields an empty array, so the loop adds no points.
            _Inputs = new DigitalIOPoint[_ModuleConfig.Count[DITypes.diInput]];
            
            DigitalIOPoint input;
            for (int i = 0; i < _Inputs.Length; i++)
            {
                input = new DigitalIOPoint(DITypes.diInput,
                                           i + _FirstInput,
                                           _IOExchange);

                input.Location = pos;
                Controls.Add(input);
                _Inputs[i] = input;

                // Zigzag trace: input 0 sits at (0, 0), input 1 at (12, 30) and input 2 at (24,
                // 0). Even points lie on y = 0 and odd ones on y = 30, with x = 12 × i.
                pos.X += hStep;
                if ((i & 1) == 0)
                    pos.Y += vStep;
                else
                    pos.Y -= vStep;
            }

            // Digital Outputs
            hStep = 25;
            // With vStep at 0, the same zigzag code lays the outputs in one row at y = 164, x = 25
            // × i.
            vStep = 0;
            pos = new Point(0, 164);

            _FirstOutput = _ModuleConfig.FirstIndex[DITypes.diOutput];
            _Outputs = new DigitalIOPoint[_ModuleConfig.Count[DITypes.diOutput]];

            DigitalIOPoint output;
            for (int i = 0; i < _Outputs.Length; i++)
            {
                output = new DigitalIOPoint(DITypes.diOutput,
                                            i + _FirstOutput,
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

            // Analog Inputs
            int vStepAnalog = 40;
            // Analog points form a column that starts at y = 10, with entries 40 pixels apart.
            pos = new Point(0, 10);

            _FirstAIN = _ModuleConfig.FirstIndex[DITypes.diAInput];
            _AINs = new AnalogIOPoint[_ModuleConfig.Count[DITypes.diAInput]];

            AnalogIOPoint ain;
            for (int i = 0; i < _AINs.Length; i++)
            {
                ain = new AnalogIOPoint(DITypes.diAInput,
                                        i + _FirstAIN,
                                        _IOExchange);
                
                ain.Location = pos;
                Controls.Add(ain);
                _AINs[i] = ain;

                pos.Y += vStepAnalog;
            }

            // Analog Outputs continue the analog column below the inputs.
            _FirstAOUT = _ModuleConfig.FirstIndex[DITypes.DIAOUT];
            _AOUTs = new AnalogIOPoint[_ModuleConfig.Count[DITypes.DIAOUT]];

            AnalogIOPoint aout;
            for (int i = 0; i < _AOUTs.Length; i++)
            {
                aout = new AnalogIOPoint(DITypes.DIAOUT,
                                         i + _FirstAOUT,
                                         _IOExchange);

                // pos carries on from the analog input loop, so with two analog inputs the first
                // analog output lands at y = 90.
                aout.Location = pos;
                Controls.Add(aout);
                _AOUTs[i] = aout;

                pos.Y += vStepAnalog;
            }
        }

        public override bool DataEntryActive
        {
            get
            {
                bool retVal = false;

                // Only the analog inputs are polled; the digital points and the analog outputs
                // never make this true.
                foreach (AnalogIOPoint ain in _AINs)
                {
                    retVal |= ain.InputActive;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Only outputs are refreshed, read from the exchange at their global index i +
        /// _FirstOutput (digital) or i + _FirstAOUT (analog).
        /// </summary>
        public override void UpdateUI()
        {
            // Update the digital outputs.
            for (int i = 0; i < _Outputs.Length; i++)
            {
                if (_Outputs[i] != null)
                    _Outputs[i].State = _IOExchange.Outputs[i + _FirstOutput];
            }

            // Update the analog outputs.
            for (int i = 0; i < _AOUTs.Length; i++)
                _AOUTs[i].UpdateOutput();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // This class's InitializeComponent never creates a container, so components stays
                // null and this branch is skipped.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimulatorUI_IOModule));
            this.lblModelNumber = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblModelNumber
            // 
            resources.ApplyResources(this.lblModelNumber, "lblModelNumber");
            this.lblModelNumber.Name = "lblModelNumber";
            // 
            // SimulatorUI_IOModule
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblModelNumber);
            this.Name = "SimulatorUI_IOModule";
            this.ResumeLayout(false);

        }
    }
}
