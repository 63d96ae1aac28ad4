namespace TELRITRO.Brarara
{
    internal sealed partial class FrmDataItemEditor
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox grpCommand;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Button btnCollapseAll;
        private System.Windows.Forms.Button btnExpandAll;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.TabControl tabControlDI;
        private System.Windows.Forms.Panel DataItemsPanel;
        private System.Windows.Forms.TabPage tabPage1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDataItemEditor));
            this.grpCommand = new System.Windows.Forms.GroupBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnCollapseAll = new System.Windows.Forms.Button();
            this.btnExpandAll = new System.Windows.Forms.Button();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.tabControlDI = new System.Windows.Forms.TabControl();
            this.DataItemsPanel = new System.Windows.Forms.Panel();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.grpCommand.SuspendLayout();
            this.tabControlDI.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpCommand
            // 
            this.grpCommand.Controls.Add(this.btnClose);
            this.grpCommand.Controls.Add(this.btnCollapseAll);
            this.grpCommand.Controls.Add(this.btnExpandAll);
            resources.ApplyResources(this.grpCommand, "grpCommand");
            this.grpCommand.Name = "grpCommand";
            this.grpCommand.TabStop = false;
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnCollapseAll
            // 
            resources.ApplyResources(this.btnCollapseAll, "btnCollapseAll");
            this.btnCollapseAll.Name = "btnCollapseAll";
            this.btnCollapseAll.UseVisualStyleBackColor = true;
            this.btnCollapseAll.Click += new System.EventHandler(this.btnCollapseAll_Click);
            // 
            // btnExpandAll
            // 
            resources.ApplyResources(this.btnExpandAll, "btnExpandAll");
            this.btnExpandAll.Name = "btnExpandAll";
            this.btnExpandAll.UseVisualStyleBackColor = true;
            this.btnExpandAll.Click += new System.EventHandler(this.btnExpandAll_Click);
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList.Images.SetKeyName(0, "Collapse");
            this.imageList.Images.SetKeyName(1, "Expand");
            // 
            // tabControlDI
            // 
            this.tabControlDI.Controls.Add(this.tabPage1);
            resources.ApplyResources(this.tabControlDI, "tabControlDI");
            this.tabControlDI.Name = "tabControlDI";
            this.tabControlDI.SelectedIndex = 0;
            // 
            // DataItemsPanel
            // 
            resources.ApplyResources(this.DataItemsPanel, "DataItemsPanel");
            this.DataItemsPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.DataItemsPanel.Name = "DataItemsPanel";
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // FrmDataItemEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DataItemsPanel);
            this.Controls.Add(this.tabControlDI);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.grpCommand);
            this.Name = "FrmDataItemEditor";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmDataItemEditor_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmDataItemEditor_FormClosing);
            this.Resize += new System.EventHandler(this.FrmDataItemEditor_Resize);
            this.grpCommand.ResumeLayout(false);
            this.tabControlDI.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
