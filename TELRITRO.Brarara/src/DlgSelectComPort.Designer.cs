using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace TELRITRO.Brarara
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    internal partial class DlgSelectComPort : System.Windows.Forms.Form
    {

        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblInfoLine1;
        private System.Windows.Forms.Label lblInfoLine2;
        private System.Windows.Forms.ComboBox cboPort;
        private System.Windows.Forms.GroupBox grpPorts;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgSelectComPort));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblInfoLine1 = new System.Windows.Forms.Label();
            this.lblInfoLine2 = new System.Windows.Forms.Label();
            this.cboPort = new System.Windows.Forms.ComboBox();
            this.grpPorts = new System.Windows.Forms.GroupBox();
            this.grpPorts.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblInfoLine1
            // 
            this.lblInfoLine1.AccessibleDescription = null;
            this.lblInfoLine1.AccessibleName = null;
            resources.ApplyResources(this.lblInfoLine1, "lblInfoLine1");
            this.lblInfoLine1.Font = null;
            this.lblInfoLine1.Name = "lblInfoLine1";
            // 
            // lblInfoLine2
            // 
            this.lblInfoLine2.AccessibleDescription = null;
            this.lblInfoLine2.AccessibleName = null;
            resources.ApplyResources(this.lblInfoLine2, "lblInfoLine2");
            this.lblInfoLine2.Font = null;
            this.lblInfoLine2.Name = "lblInfoLine2";
            // 
            // cboPort
            // 
            this.cboPort.AccessibleDescription = null;
            this.cboPort.AccessibleName = null;
            resources.ApplyResources(this.cboPort, "cboPort");
            this.cboPort.BackgroundImage = null;
            this.cboPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPort.Font = null;
            this.cboPort.FormattingEnabled = true;
            this.cboPort.Name = "cboPort";
            // 
            // grpPorts
            // 
            this.grpPorts.AccessibleDescription = null;
            this.grpPorts.AccessibleName = null;
            resources.ApplyResources(this.grpPorts, "grpPorts");
            this.grpPorts.BackgroundImage = null;
            this.grpPorts.Controls.Add(this.cboPort);
            this.grpPorts.Font = null;
            this.grpPorts.Name = "grpPorts";
            this.grpPorts.TabStop = false;
            // 
            // DlgSelectComPort
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.lblInfoLine2);
            this.Controls.Add(this.lblInfoLine1);
            this.Controls.Add(this.grpPorts);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = null;
            this.Name = "DlgSelectComPort";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgConnectionSettings_Load);
            this.grpPorts.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        internal static class Computer
        {
            internal static readonly Microsoft.VisualBasic.Devices.Ports Ports;
            static Computer()
            {
                Ports = new Microsoft.VisualBasic.Devices.Ports();
            }
        }
    }
}
