using System.ComponentModel;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    partial class DlgConnectionSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Button btnCancel;
        private Button btnOK;
        private GroupBox grpPorts;
        private Label lblNanoMM;
        private Label lblNanoLC;
        private ComboBox cboNanoMM;
        private ComboBox cboNanoLC;
        private Label lblComPortUnavailable;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgConnectionSettings));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.grpPorts = new System.Windows.Forms.GroupBox();
            this.lblComPortUnavailable = new System.Windows.Forms.Label();
            this.cboNanoMM = new System.Windows.Forms.ComboBox();
            this.cboNanoLC = new System.Windows.Forms.ComboBox();
            this.lblNanoMM = new System.Windows.Forms.Label();
            this.lblNanoLC = new System.Windows.Forms.Label();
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
            // grpPorts
            // 
            this.grpPorts.AccessibleDescription = null;
            this.grpPorts.AccessibleName = null;
            resources.ApplyResources(this.grpPorts, "grpPorts");
            this.grpPorts.BackgroundImage = null;
            this.grpPorts.Controls.Add(this.lblComPortUnavailable);
            this.grpPorts.Controls.Add(this.cboNanoMM);
            this.grpPorts.Controls.Add(this.cboNanoLC);
            this.grpPorts.Controls.Add(this.lblNanoMM);
            this.grpPorts.Controls.Add(this.lblNanoLC);
            this.grpPorts.Font = null;
            this.grpPorts.Name = "grpPorts";
            this.grpPorts.TabStop = false;
            // 
            // lblComPortUnavailable
            // 
            this.lblComPortUnavailable.AccessibleDescription = null;
            this.lblComPortUnavailable.AccessibleName = null;
            resources.ApplyResources(this.lblComPortUnavailable, "lblComPortUnavailable");
            this.lblComPortUnavailable.BackColor = System.Drawing.Color.Yellow;
            this.lblComPortUnavailable.Font = null;
            this.lblComPortUnavailable.Name = "lblComPortUnavailable";
            // 
            // cboNanoMM
            // 
            this.cboNanoMM.AccessibleDescription = null;
            this.cboNanoMM.AccessibleName = null;
            resources.ApplyResources(this.cboNanoMM, "cboNanoMM");
            this.cboNanoMM.BackgroundImage = null;
            this.cboNanoMM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboNanoMM.Font = null;
            this.cboNanoMM.FormattingEnabled = true;
            this.cboNanoMM.Name = "cboNanoMM";
            this.cboNanoMM.SelectionChangeCommitted += new System.EventHandler(this.ComPort_SelectionChangeCommitted);
            // 
            // cboNanoLC
            // 
            this.cboNanoLC.AccessibleDescription = null;
            this.cboNanoLC.AccessibleName = null;
            resources.ApplyResources(this.cboNanoLC, "cboNanoLC");
            this.cboNanoLC.BackgroundImage = null;
            this.cboNanoLC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboNanoLC.Font = null;
            this.cboNanoLC.FormattingEnabled = true;
            this.cboNanoLC.Name = "cboNanoLC";
            this.cboNanoLC.SelectionChangeCommitted += new System.EventHandler(this.ComPort_SelectionChangeCommitted);
            // 
            // lblNanoMM
            // 
            this.lblNanoMM.AccessibleDescription = null;
            this.lblNanoMM.AccessibleName = null;
            resources.ApplyResources(this.lblNanoMM, "lblNanoMM");
            this.lblNanoMM.Font = null;
            this.lblNanoMM.Name = "lblNanoMM";
            // 
            // lblNanoLC
            // 
            this.lblNanoLC.AccessibleDescription = null;
            this.lblNanoLC.AccessibleName = null;
            resources.ApplyResources(this.lblNanoLC, "lblNanoLC");
            this.lblNanoLC.Font = null;
            this.lblNanoLC.Name = "lblNanoLC";
            // 
            // DlgConnectionSettings
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.grpPorts);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgConnectionSettings";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgConnectionSettings_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgConnectionSettings_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgConnectionSettings_HelpRequested);
            this.grpPorts.ResumeLayout(false);
            this.grpPorts.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
