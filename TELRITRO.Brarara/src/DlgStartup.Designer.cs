namespace TELRITRO.Brarara
{
    partial class DlgStartup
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgStartup));
            this.btnGrp = new System.Windows.Forms.GroupBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnOpenExisting = new System.Windows.Forms.Button();
            this.btnCreateNew = new System.Windows.Forms.Button();
            this.btnConnect = new System.Windows.Forms.Button();
            this.btnOpenLast = new SplitButton();
            this.btnGrp.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnGrp
            // 
            this.btnGrp.Controls.Add(this.btnExit);
            this.btnGrp.Controls.Add(this.btnOpenExisting);
            this.btnGrp.Controls.Add(this.btnCreateNew);
            this.btnGrp.Controls.Add(this.btnConnect);
            this.btnGrp.Controls.Add(this.btnOpenLast);
            resources.ApplyResources(this.btnGrp, "btnGrp");
            this.btnGrp.Name = "btnGrp";
            this.btnGrp.TabStop = false;
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnOpenExisting
            // 
            resources.ApplyResources(this.btnOpenExisting, "btnOpenExisting");
            this.btnOpenExisting.Name = "btnOpenExisting";
            this.btnOpenExisting.UseVisualStyleBackColor = true;
            this.btnOpenExisting.Click += new System.EventHandler(this.btnOpenExisting_Click);
            // 
            // btnCreateNew
            // 
            resources.ApplyResources(this.btnCreateNew, "btnCreateNew");
            this.btnCreateNew.Name = "btnCreateNew";
            this.btnCreateNew.UseVisualStyleBackColor = true;
            this.btnCreateNew.Click += new System.EventHandler(this.btnCreateNew_Click);
            // 
            // btnConnect
            // 
            resources.ApplyResources(this.btnConnect, "btnConnect");
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // btnOpenLast
            // 
            resources.ApplyResources(this.btnOpenLast, "btnOpenLast");
            this.btnOpenLast.Name = "btnOpenLast";
            this.btnOpenLast.SplitHeight = 1;
            this.btnOpenLast.SplitWidth = 1;
            this.btnOpenLast.UseVisualStyleBackColor = true;
            this.btnOpenLast.Paint += new System.Windows.Forms.PaintEventHandler(this.btnOpenLast_Paint);
            this.btnOpenLast.ButtonClick += new System.EventHandler(this.btnOpenLast_Click);
            // 
            // DlgStartup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnGrp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgStartup";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgStartup_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgStartup_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgStartup_HelpRequested);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DlgStartup_KeyDown);
            this.btnGrp.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox btnGrp;
        private System.Windows.Forms.Button btnOpenExisting;
        private System.Windows.Forms.Button btnCreateNew;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.Button btnExit;
        private SplitButton btnOpenLast;
    }
}
