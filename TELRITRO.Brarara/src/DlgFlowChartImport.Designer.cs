namespace TELRITRO.Brarara
{
    partial class DlgFlowChartImport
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgFlowChartImport));
            this.txtSourceProjectFile = new System.Windows.Forms.TextBox();
            this.lblSourceProjectPath = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblSourceProjectName = new System.Windows.Forms.Label();
            this.lblSourceProjectNameValue = new System.Windows.Forms.Label();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnViewLog = new System.Windows.Forms.Button();
            this.chkImportTagNames = new System.Windows.Forms.CheckBox();
            this.chartTreeView = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.lblColorRed = new System.Windows.Forms.Label();
            this.lblTreeContents = new System.Windows.Forms.Label();
            this.lblColorGreen1 = new System.Windows.Forms.Label();
            this.lblColorBlue = new System.Windows.Forms.Label();
            this.lblCheckbox = new System.Windows.Forms.Label();
            this.lblProjectIsLoading = new System.Windows.Forms.Label();
            this.lblColorGreen2 = new System.Windows.Forms.Label();
            this.lblColorOrange = new System.Windows.Forms.Label();
            this.toolTipObject = new System.Windows.Forms.ToolTip(this.components);
            this.lblImporting = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // txtSourceProjectFile
            //
            resources.ApplyResources(this.txtSourceProjectFile, "txtSourceProjectFile");
            this.txtSourceProjectFile.Name = "txtSourceProjectFile";
            this.txtSourceProjectFile.ReadOnly = true;
            //
            // lblSourceProjectPath
            //
            resources.ApplyResources(this.lblSourceProjectPath, "lblSourceProjectPath");
            this.lblSourceProjectPath.Name = "lblSourceProjectPath";
            //
            // btnBrowse
            //
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            //
            // lblSourceProjectName
            //
            resources.ApplyResources(this.lblSourceProjectName, "lblSourceProjectName");
            this.lblSourceProjectName.Name = "lblSourceProjectName";
            //
            // lblSourceProjectNameValue
            //
            resources.ApplyResources(this.lblSourceProjectNameValue, "lblSourceProjectNameValue");
            this.lblSourceProjectNameValue.Name = "lblSourceProjectNameValue";
            //
            // btnExit
            //
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            //
            // btnAdd
            //
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            //
            // btnViewLog
            //
            resources.ApplyResources(this.btnViewLog, "btnViewLog");
            this.btnViewLog.Name = "btnViewLog";
            this.btnViewLog.UseVisualStyleBackColor = true;
            this.btnViewLog.Click += new System.EventHandler(this.btnViewLog_Click);
            //
            // chkImportTagNames
            //
            resources.ApplyResources(this.chkImportTagNames, "chkImportTagNames");
            this.chkImportTagNames.Name = "chkImportTagNames";
            this.chkImportTagNames.UseVisualStyleBackColor = true;
            //
            // chartTreeView
            //
            this.chartTreeView.CheckBoxes = true;
            resources.ApplyResources(this.chartTreeView, "chartTreeView");
            this.chartTreeView.ForeColor = System.Drawing.SystemColors.WindowText;
            this.chartTreeView.ImageList = this.imageList;
            this.chartTreeView.Name = "chartTreeView";
            this.chartTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFlowcharts_AfterCheck);
            this.chartTreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeViewFlowcharts_MouseMove);
            //
            // imageList
            //
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "FCE");
            this.imageList.Images.SetKeyName(1, "LDE");
            this.imageList.Images.SetKeyName(2, "ActionObj");
            this.imageList.Images.SetKeyName(3, "TestObj");
            this.imageList.Images.SetKeyName(4, "TaskObj");
            //
            // lblColorRed
            //
            this.lblColorRed.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblColorRed, "lblColorRed");
            this.lblColorRed.ForeColor = System.Drawing.Color.Red;
            this.lblColorRed.Name = "lblColorRed";
            //
            // lblTreeContents
            //
            resources.ApplyResources(this.lblTreeContents, "lblTreeContents");
            this.lblTreeContents.Name = "lblTreeContents";
            //
            // lblColorGreen1
            //
            this.lblColorGreen1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblColorGreen1, "lblColorGreen1");
            this.lblColorGreen1.ForeColor = System.Drawing.Color.Green;
            this.lblColorGreen1.Name = "lblColorGreen1";
            //
            // lblColorBlue
            //
            this.lblColorBlue.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblColorBlue, "lblColorBlue");
            this.lblColorBlue.ForeColor = System.Drawing.Color.Blue;
            this.lblColorBlue.Name = "lblColorBlue";
            //
            // lblCheckbox
            //
            this.lblCheckbox.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblCheckbox, "lblCheckbox");
            this.lblCheckbox.ForeColor = System.Drawing.Color.Black;
            this.lblCheckbox.Name = "lblCheckbox";
            //
            // lblProjectIsLoading
            //
            this.lblProjectIsLoading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblProjectIsLoading, "lblProjectIsLoading");
            this.lblProjectIsLoading.Name = "lblProjectIsLoading";
            //
            // lblColorGreen2
            //
            this.lblColorGreen2.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblColorGreen2, "lblColorGreen2");
            this.lblColorGreen2.ForeColor = System.Drawing.Color.Lime;
            this.lblColorGreen2.Name = "lblColorGreen2";
            //
            // lblColorOrange
            //
            this.lblColorOrange.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblColorOrange, "lblColorOrange");
            this.lblColorOrange.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblColorOrange.Name = "lblColorOrange";
            //
            // lblImporting
            //
            this.lblImporting.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblImporting, "lblImporting");
            this.lblImporting.Name = "lblImporting";
            //
            // DlgFlowChartImport
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblImporting);
            this.Controls.Add(this.lblColorGreen2);
            this.Controls.Add(this.lblColorOrange);
            this.Controls.Add(this.lblProjectIsLoading);
            this.Controls.Add(this.lblCheckbox);
            this.Controls.Add(this.lblColorBlue);
            this.Controls.Add(this.lblColorGreen1);
            this.Controls.Add(this.lblTreeContents);
            this.Controls.Add(this.lblColorRed);
            this.Controls.Add(this.chartTreeView);
            this.Controls.Add(this.chkImportTagNames);
            this.Controls.Add(this.btnViewLog);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.lblSourceProjectNameValue);
            this.Controls.Add(this.lblSourceProjectName);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lblSourceProjectPath);
            this.Controls.Add(this.txtSourceProjectFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgFlowChartImport";
            this.ShowInTaskbar = false;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgFlowChartImport_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgFlowChartImport_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txtSourceProjectFile;
        private System.Windows.Forms.Label lblSourceProjectPath;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblSourceProjectName;
        private System.Windows.Forms.Label lblSourceProjectNameValue;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnViewLog;
        private System.Windows.Forms.CheckBox chkImportTagNames;
        private System.Windows.Forms.TreeView chartTreeView;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Label lblColorRed;
        private System.Windows.Forms.Label lblTreeContents;
        private System.Windows.Forms.Label lblColorGreen1;
        private System.Windows.Forms.Label lblColorBlue;
        private System.Windows.Forms.Label lblCheckbox;
        private System.Windows.Forms.Label lblProjectIsLoading;
        private System.Windows.Forms.Label lblColorGreen2;
        private System.Windows.Forms.Label lblColorOrange;
        private System.Windows.Forms.ToolTip toolTipObject;
        private System.Windows.Forms.Label lblImporting;
    }
}
