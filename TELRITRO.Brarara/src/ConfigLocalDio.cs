/*
 * A WinForms control that edits one digital point's direction bit in a shared LocalDioConfig.
 * Setup must run before Update or either radio handler, because they use the config and the bit
 * mask it stores. Update copies the config into the radio buttons, and the Input and Output
 * handlers write the choice back into Direction.
 */
using System;
using BusinessObjects;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    public class ConfigLocalDio : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        private RadioButton rbOutput;
        private RadioButton rbInput;
        private RadioButton rbSPI;

        private BusinessObjects.DeviceConfig.LocalDioConfig _Config = null;     // Points to actual configuration data
        private int _DioPoint = 0;                                              // DIO Point (eg 3)
        private ulong _DirectionMask = 0;                                       // Mask of 1 << _DioPoint for Input/Output config
        private Label lblPoint;

        public ConfigLocalDio()
        {
            InitializeComponent();
        }

        public void Setup(BusinessObjects.DeviceConfig.LocalDioConfig config, int point, string spiLabel)
        {
            _Config = config;
            _DioPoint = point;
            lblPoint.Text = rbSPI.Text = String.Format("Digital {0}", point);

            // SPI Interface
            rbSPI.Text = spiLabel;
            // Update reads this visibility, so an empty label keeps the SPI choice hidden even
            // when SpiEnabled is set.
            rbSPI.Visible = !string.IsNullOrEmpty(spiLabel);

            // Point 3 gives mask 0x8. Only points 0 to 63 map to their own bit of the ulong.
            _DirectionMask = 1ul << _DioPoint;
        }

        // Display state from command structure
        public void Update()
        {
            // Show SPI Output
            if (_Config.SpiEnabled && this.rbSPI.Visible)
            {
                rbSPI.Select();
                rbSPI.Enabled = true;
                rbInput.Enabled = false;
                rbOutput.Enabled = false;
            }
            else
            {
                // Enable Input Output, but not SPI
                rbInput.Enabled = true;
                rbOutput.Enabled = true;
                rbSPI.Enabled = false;

                // A clear bit means output and a set bit means input, matching the two handlers
                // below.
                if ((_Config.Direction & _DirectionMask) == 0)
                {
                    rbOutput.Select();
                }
                else
                {
                    rbInput.Select();
                }
            }
        }

        private void rbInput_CheckedChanged(object sender, EventArgs e)
        {
            // 1 = Input
            _Config.Direction |= _DirectionMask;
        }

        private void rbOutput_CheckedChanged(object sender, EventArgs e)
        {
            // 0 = Output
            _Config.Direction &= ~_DirectionMask;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated

        /// <summary>
        /// Setup replaces the label's placeholder text.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbOutput = new System.Windows.Forms.RadioButton();
            this.rbInput = new System.Windows.Forms.RadioButton();
            this.rbSPI = new System.Windows.Forms.RadioButton();
            this.lblPoint = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // rbOutput
            // 
            this.rbOutput.AutoSize = true;
            this.rbOutput.Location = new System.Drawing.Point(116, 2);
            this.rbOutput.Name = "rbOutput";
            this.rbOutput.Size = new System.Drawing.Size(57, 17);
            this.rbOutput.TabIndex = 1;
            this.rbOutput.TabStop = true;
            this.rbOutput.Text = "Output";
            this.rbOutput.UseVisualStyleBackColor = true;
            this.rbOutput.CheckedChanged += new System.EventHandler(this.rbOutput_CheckedChanged);
            // 
            // rbInput
            // 
            this.rbInput.AutoSize = true;
            this.rbInput.Location = new System.Drawing.Point(63, 2);
            this.rbInput.Name = "rbInput";
            this.rbInput.Size = new System.Drawing.Size(49, 17);
            this.rbInput.TabIndex = 0;
            this.rbInput.TabStop = true;
            this.rbInput.Tag = global::TELRITRO.Brarara.Nano_Resources.String2;
            this.rbInput.Text = "Input";
            this.rbInput.UseVisualStyleBackColor = true;
            this.rbInput.CheckedChanged += new System.EventHandler(this.rbInput_CheckedChanged);
            // 
            // rbSPI
            // 
            this.rbSPI.AutoSize = true;
            this.rbSPI.Location = new System.Drawing.Point(180, 2);
            this.rbSPI.Name = "rbSPI";
            this.rbSPI.Size = new System.Drawing.Size(42, 17);
            this.rbSPI.TabIndex = 2;
            this.rbSPI.TabStop = true;
            this.rbSPI.Text = "SPI";
            this.rbSPI.UseVisualStyleBackColor = true;
            // 
            // lblPoint
            // 
            this.lblPoint.AutoSize = true;
            this.lblPoint.Location = new System.Drawing.Point(2, 4);
            this.lblPoint.Name = "lblPoint";
            this.lblPoint.Size = new System.Drawing.Size(51, 13);
            this.lblPoint.TabIndex = 3;
            this.lblPoint.Text = "Digital 12";
            this.lblPoint.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ConfigLocalDio
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.rbSPI);
            this.Controls.Add(this.rbOutput);
            this.Controls.Add(this.rbInput);
            this.Controls.Add(this.lblPoint);
            this.Name = "ConfigLocalDio";
            this.Size = new System.Drawing.Size(240, 23);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
