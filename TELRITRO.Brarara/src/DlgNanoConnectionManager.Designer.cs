namespace TELRITRO.Brarara
{
    partial class DlgNanoConnectionManager
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgNanoConnectionManager));
            this.btnBack = new System.Windows.Forms.Button();
            this.cboPort = new System.Windows.Forms.ComboBox();
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.pbxController_96 = new System.Windows.Forms.PictureBox();
            this.grpNanoDevice = new System.Windows.Forms.GroupBox();
            this.lblBaseIDTxt = new System.Windows.Forms.Label();
            this.lblBaseID = new System.Windows.Forms.Label();
            this.grpIPConfig = new System.Windows.Forms.GroupBox();
            this.lblIPAddressLabel = new System.Windows.Forms.Label();
            this.lblGateway = new System.Windows.Forms.Label();
            this.lblIPAddress = new System.Windows.Forms.Label();
            this.lblSubnetMask = new System.Windows.Forms.Label();
            this.lblGatewayLabel = new System.Windows.Forms.Label();
            this.lblMaskLabel = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lblComModule = new System.Windows.Forms.Label();
            this.lblBaseRev = new System.Windows.Forms.Label();
            this.lblDisplayRevTxt = new System.Windows.Forms.Label();
            this.lblDisplayRev = new System.Windows.Forms.Label();
            this.lblBaseRevTxt = new System.Windows.Forms.Label();
            this.lblRunStatus = new System.Windows.Forms.Label();
            this.lblLocalDebugStatusTxt = new System.Windows.Forms.Label();
            this.lblLockStatus = new System.Windows.Forms.Label();
            this.lblRunStatusTxt = new System.Windows.Forms.Label();
            this.lblLockStatusTxt = new System.Windows.Forms.Label();
            this.lblLocalDebugStatus = new System.Windows.Forms.Label();
            this.grpProject = new System.Windows.Forms.GroupBox();
            this.lblProjNumFlowchartsTxt = new System.Windows.Forms.Label();
            this.lblProjNumFlowcharts = new System.Windows.Forms.Label();
            this.lblProjRevisionTxt = new System.Windows.Forms.Label();
            this.lblProjNameTxt = new System.Windows.Forms.Label();
            this.lblProjRevision = new System.Windows.Forms.Label();
            this.lblProjName = new System.Windows.Forms.Label();
            this.rtbWizard = new System.Windows.Forms.RichTextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.grpStatus = new System.Windows.Forms.GroupBox();
            this.btnNanoUtilities = new System.Windows.Forms.Button();
            this.pbxYourControllerBeam = new System.Windows.Forms.PictureBox();
            this.pbxVEX = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbxController_96)).BeginInit();
            this.grpNanoDevice.SuspendLayout();
            this.grpIPConfig.SuspendLayout();
            this.grpProject.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.grpStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxYourControllerBeam)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxVEX)).BeginInit();
            this.SuspendLayout();
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // cboPort
            // 
            resources.ApplyResources(this.cboPort, "cboPort");
            this.cboPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPort.FormattingEnabled = true;
            this.cboPort.Name = "cboPort";
            this.cboPort.SelectionChangeCommitted += new System.EventHandler(this.cboPort_SelectionChangeCommitted);
            // 
            // btnFinish
            // 
            resources.ApplyResources(this.btnFinish, "btnFinish");
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // pbxController_96
            // 
            resources.ApplyResources(this.pbxController_96, "pbxController_96");
            this.pbxController_96.Name = "pbxController_96";
            this.pbxController_96.TabStop = false;
            // 
            // grpNanoDevice
            // 
            this.grpNanoDevice.Controls.Add(this.lblBaseIDTxt);
            this.grpNanoDevice.Controls.Add(this.lblBaseID);
            this.grpNanoDevice.Controls.Add(this.grpIPConfig);
            this.grpNanoDevice.Controls.Add(this.label8);
            this.grpNanoDevice.Controls.Add(this.lblComModule);
            this.grpNanoDevice.Controls.Add(this.lblBaseRev);
            this.grpNanoDevice.Controls.Add(this.lblDisplayRevTxt);
            this.grpNanoDevice.Controls.Add(this.lblDisplayRev);
            this.grpNanoDevice.Controls.Add(this.lblBaseRevTxt);
            resources.ApplyResources(this.grpNanoDevice, "grpNanoDevice");
            this.grpNanoDevice.Name = "grpNanoDevice";
            this.grpNanoDevice.TabStop = false;
            // 
            // lblBaseIDTxt
            // 
            resources.ApplyResources(this.lblBaseIDTxt, "lblBaseIDTxt");
            this.lblBaseIDTxt.Name = "lblBaseIDTxt";
            // 
            // lblBaseID
            // 
            resources.ApplyResources(this.lblBaseID, "lblBaseID");
            this.lblBaseID.Name = "lblBaseID";
            // 
            // grpIPConfig
            // 
            this.grpIPConfig.Controls.Add(this.lblIPAddressLabel);
            this.grpIPConfig.Controls.Add(this.lblGateway);
            this.grpIPConfig.Controls.Add(this.lblIPAddress);
            this.grpIPConfig.Controls.Add(this.lblSubnetMask);
            this.grpIPConfig.Controls.Add(this.lblGatewayLabel);
            this.grpIPConfig.Controls.Add(this.lblMaskLabel);
            resources.ApplyResources(this.grpIPConfig, "grpIPConfig");
            this.grpIPConfig.Name = "grpIPConfig";
            this.grpIPConfig.TabStop = false;
            // 
            // lblIPAddressLabel
            // 
            resources.ApplyResources(this.lblIPAddressLabel, "lblIPAddressLabel");
            this.lblIPAddressLabel.Name = "lblIPAddressLabel";
            // 
            // lblGateway
            // 
            resources.ApplyResources(this.lblGateway, "lblGateway");
            this.lblGateway.Name = "lblGateway";
            // 
            // lblIPAddress
            // 
            resources.ApplyResources(this.lblIPAddress, "lblIPAddress");
            this.lblIPAddress.Name = "lblIPAddress";
            // 
            // lblSubnetMask
            // 
            resources.ApplyResources(this.lblSubnetMask, "lblSubnetMask");
            this.lblSubnetMask.Name = "lblSubnetMask";
            // 
            // lblGatewayLabel
            // 
            resources.ApplyResources(this.lblGatewayLabel, "lblGatewayLabel");
            this.lblGatewayLabel.Name = "lblGatewayLabel";
            // 
            // lblMaskLabel
            // 
            resources.ApplyResources(this.lblMaskLabel, "lblMaskLabel");
            this.lblMaskLabel.Name = "lblMaskLabel";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // lblComModule
            // 
            resources.ApplyResources(this.lblComModule, "lblComModule");
            this.lblComModule.Name = "lblComModule";
            // 
            // lblBaseRev
            // 
            resources.ApplyResources(this.lblBaseRev, "lblBaseRev");
            this.lblBaseRev.Name = "lblBaseRev";
            // 
            // lblDisplayRevTxt
            // 
            resources.ApplyResources(this.lblDisplayRevTxt, "lblDisplayRevTxt");
            this.lblDisplayRevTxt.Name = "lblDisplayRevTxt";
            // 
            // lblDisplayRev
            // 
            resources.ApplyResources(this.lblDisplayRev, "lblDisplayRev");
            this.lblDisplayRev.Name = "lblDisplayRev";
            // 
            // lblBaseRevTxt
            // 
            resources.ApplyResources(this.lblBaseRevTxt, "lblBaseRevTxt");
            this.lblBaseRevTxt.Name = "lblBaseRevTxt";
            // 
            // lblRunStatus
            // 
            resources.ApplyResources(this.lblRunStatus, "lblRunStatus");
            this.lblRunStatus.Name = "lblRunStatus";
            // 
            // lblLocalDebugStatusTxt
            // 
            resources.ApplyResources(this.lblLocalDebugStatusTxt, "lblLocalDebugStatusTxt");
            this.lblLocalDebugStatusTxt.Name = "lblLocalDebugStatusTxt";
            // 
            // lblLockStatus
            // 
            resources.ApplyResources(this.lblLockStatus, "lblLockStatus");
            this.lblLockStatus.Name = "lblLockStatus";
            // 
            // lblRunStatusTxt
            // 
            resources.ApplyResources(this.lblRunStatusTxt, "lblRunStatusTxt");
            this.lblRunStatusTxt.Name = "lblRunStatusTxt";
            // 
            // lblLockStatusTxt
            // 
            resources.ApplyResources(this.lblLockStatusTxt, "lblLockStatusTxt");
            this.lblLockStatusTxt.Name = "lblLockStatusTxt";
            // 
            // lblLocalDebugStatus
            // 
            resources.ApplyResources(this.lblLocalDebugStatus, "lblLocalDebugStatus");
            this.lblLocalDebugStatus.Name = "lblLocalDebugStatus";
            // 
            // grpProject
            // 
            this.grpProject.Controls.Add(this.lblProjNumFlowchartsTxt);
            this.grpProject.Controls.Add(this.lblProjNumFlowcharts);
            this.grpProject.Controls.Add(this.lblProjRevisionTxt);
            this.grpProject.Controls.Add(this.lblProjNameTxt);
            this.grpProject.Controls.Add(this.lblProjRevision);
            this.grpProject.Controls.Add(this.lblProjName);
            resources.ApplyResources(this.grpProject, "grpProject");
            this.grpProject.Name = "grpProject";
            this.grpProject.TabStop = false;
            // 
            // lblProjNumFlowchartsTxt
            // 
            resources.ApplyResources(this.lblProjNumFlowchartsTxt, "lblProjNumFlowchartsTxt");
            this.lblProjNumFlowchartsTxt.Name = "lblProjNumFlowchartsTxt";
            // 
            // lblProjNumFlowcharts
            // 
            resources.ApplyResources(this.lblProjNumFlowcharts, "lblProjNumFlowcharts");
            this.lblProjNumFlowcharts.Name = "lblProjNumFlowcharts";
            // 
            // lblProjRevisionTxt
            // 
            resources.ApplyResources(this.lblProjRevisionTxt, "lblProjRevisionTxt");
            this.lblProjRevisionTxt.Name = "lblProjRevisionTxt";
            // 
            // lblProjNameTxt
            // 
            resources.ApplyResources(this.lblProjNameTxt, "lblProjNameTxt");
            this.lblProjNameTxt.Name = "lblProjNameTxt";
            // 
            // lblProjRevision
            // 
            resources.ApplyResources(this.lblProjRevision, "lblProjRevision");
            this.lblProjRevision.Name = "lblProjRevision";
            // 
            // lblProjName
            // 
            resources.ApplyResources(this.lblProjName, "lblProjName");
            this.lblProjName.Name = "lblProjName";
            // 
            // rtbWizard
            // 
            this.rtbWizard.BackColor = System.Drawing.SystemColors.Control;
            this.rtbWizard.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.rtbWizard, "rtbWizard");
            this.rtbWizard.Name = "rtbWizard";
            this.rtbWizard.ReadOnly = true;
            this.rtbWizard.Text = Nano_Resources.String2;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cboPort);
            this.groupBox1.Controls.Add(this.rtbWizard);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // grpStatus
            // 
            this.grpStatus.Controls.Add(this.lblRunStatus);
            this.grpStatus.Controls.Add(this.lblLocalDebugStatusTxt);
            this.grpStatus.Controls.Add(this.lblLocalDebugStatus);
            this.grpStatus.Controls.Add(this.lblLockStatus);
            this.grpStatus.Controls.Add(this.lblLockStatusTxt);
            this.grpStatus.Controls.Add(this.lblRunStatusTxt);
            resources.ApplyResources(this.grpStatus, "grpStatus");
            this.grpStatus.Name = "grpStatus";
            this.grpStatus.TabStop = false;
            // 
            // btnNanoUtilities
            // 
            this.btnNanoUtilities.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btnNanoUtilities, "btnNanoUtilities");
            this.btnNanoUtilities.Name = "btnNanoUtilities";
            this.btnNanoUtilities.UseVisualStyleBackColor = false;
            this.btnNanoUtilities.Click += new System.EventHandler(this.btnNanoUtilities_Click);
            // 
            // pbxYourControllerBeam
            // 
            resources.ApplyResources(this.pbxYourControllerBeam, "pbxYourControllerBeam");
            this.pbxYourControllerBeam.Name = "pbxYourControllerBeam";
            this.pbxYourControllerBeam.TabStop = false;
            // 
            // pbxVEX
            // 
            resources.ApplyResources(this.pbxVEX, "pbxVEX");
            this.pbxVEX.Name = "pbxVEX";
            this.pbxVEX.TabStop = false;
            // 
            // DlgNanoConnectionManager
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbxVEX);
            this.Controls.Add(this.btnNanoUtilities);
            this.Controls.Add(this.grpStatus);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.grpProject);
            this.Controls.Add(this.grpNanoDevice);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.pbxYourControllerBeam);
            this.Controls.Add(this.pbxController_96);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgNanoConnectionManager";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgNanoConnectionManager_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgNanoConnectionManager_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgNanoConnectionManager_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgNanoConnectionManager_HelpRequested);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DlgNanoConnectionManager_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pbxController_96)).EndInit();
            this.grpNanoDevice.ResumeLayout(false);
            this.grpNanoDevice.PerformLayout();
            this.grpIPConfig.ResumeLayout(false);
            this.grpIPConfig.PerformLayout();
            this.grpProject.ResumeLayout(false);
            this.grpProject.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.grpStatus.ResumeLayout(false);
            this.grpStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxYourControllerBeam)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxVEX)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnFinish;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.PictureBox pbxController_96;
        private System.Windows.Forms.ComboBox cboPort;
        private System.Windows.Forms.GroupBox grpNanoDevice;
        private System.Windows.Forms.GroupBox grpProject;
        private System.Windows.Forms.Label lblBaseRev;
        private System.Windows.Forms.Label lblLockStatus;
        private System.Windows.Forms.Label lblRunStatus;
        private System.Windows.Forms.Label lblDisplayRev;
        private System.Windows.Forms.Label lblLockStatusTxt;
        private System.Windows.Forms.Label lblRunStatusTxt;
        private System.Windows.Forms.Label lblDisplayRevTxt;
        private System.Windows.Forms.Label lblBaseRevTxt;
        private System.Windows.Forms.Label lblProjRevisionTxt;
        private System.Windows.Forms.Label lblProjNameTxt;
        private System.Windows.Forms.Label lblProjRevision;
        private System.Windows.Forms.Label lblProjName;
        private System.Windows.Forms.RichTextBox rtbWizard;
        private System.Windows.Forms.Label lblProjNumFlowcharts;
        private System.Windows.Forms.Label lblProjNumFlowchartsTxt;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblLocalDebugStatus;
        private System.Windows.Forms.Label lblLocalDebugStatusTxt;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblComModule;
        private System.Windows.Forms.GroupBox grpStatus;
        private System.Windows.Forms.GroupBox grpIPConfig;
        private System.Windows.Forms.Label lblIPAddressLabel;
        private System.Windows.Forms.Label lblGateway;
        private System.Windows.Forms.Label lblGatewayLabel;
        private System.Windows.Forms.Label lblMaskLabel;
        private System.Windows.Forms.Label lblSubnetMask;
        private System.Windows.Forms.Label lblIPAddress;
        private System.Windows.Forms.Button btnNanoUtilities;
        private System.Windows.Forms.PictureBox pbxYourControllerBeam;
        private System.Windows.Forms.Label lblBaseIDTxt;
        private System.Windows.Forms.Label lblBaseID;
        private System.Windows.Forms.PictureBox pbxVEX;
    }
}
