namespace TELRITRO.Brarara
{
    partial class DlgEditBegin
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgEditBegin));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabExpression = new System.Windows.Forms.TabPage();
            this.dgvParams = new System.Windows.Forms.DataGridView();
            this.MappingType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.LID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TagName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabProperties = new System.Windows.Forms.TabPage();
            this.userPropertiesUI = new PropertiesUI();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnOffset = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.tabExpression.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParams)).BeginInit();
            this.tabProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabExpression);
            this.tabControl.Controls.Add(this.tabProperties);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabExpression
            // 
            this.tabExpression.BackColor = System.Drawing.Color.Transparent;
            this.tabExpression.Controls.Add(this.dgvParams);
            resources.ApplyResources(this.tabExpression, "tabExpression");
            this.tabExpression.Name = "tabExpression";
            this.tabExpression.UseVisualStyleBackColor = true;
            // 
            // dgvParams
            // 
            this.dgvParams.AllowUserToAddRows = false;
            this.dgvParams.AllowUserToDeleteRows = false;
            this.dgvParams.AllowUserToResizeColumns = false;
            this.dgvParams.AllowUserToResizeRows = false;
            this.dgvParams.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvParams.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.MappingType,
            this.LID,
            this.TagName});
            resources.ApplyResources(this.dgvParams, "dgvParams");
            this.dgvParams.Name = "dgvParams";
            this.dgvParams.RowHeadersVisible = false;
            // 
            // MappingType
            // 
            this.MappingType.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            resources.ApplyResources(this.MappingType, "MappingType");
            this.MappingType.Name = "MappingType";
            this.MappingType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.MappingType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // LID
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Silver;
            this.LID.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.LID, "LID");
            this.LID.Name = "LID";
            this.LID.ReadOnly = true;
            this.LID.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // TagName
            // 
            this.TagName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Silver;
            this.TagName.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.TagName, "TagName");
            this.TagName.Name = "TagName";
            this.TagName.ReadOnly = true;
            this.TagName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // tabProperties
            // 
            this.tabProperties.Controls.Add(this.userPropertiesUI);
            resources.ApplyResources(this.tabProperties, "tabProperties");
            this.tabProperties.Name = "tabProperties";
            this.tabProperties.UseVisualStyleBackColor = true;
            // 
            // userPropertiesUI
            // 
            resources.ApplyResources(this.userPropertiesUI, "userPropertiesUI");
            this.userPropertiesUI.Name = "userPropertiesUI";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnOffset
            // 
            resources.ApplyResources(this.btnOffset, "btnOffset");
            this.btnOffset.Name = "btnOffset";
            this.btnOffset.UseVisualStyleBackColor = true;
            this.btnOffset.Click += new System.EventHandler(this.btnOffset_Click);
            // 
            // DlgEditBegin
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnOffset);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgEditBegin";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.EditDialog_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgEditBegin_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditBlockDialog_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgEditBegin_HelpRequested);
            this.tabControl.ResumeLayout(false);
            this.tabExpression.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvParams)).EndInit();
            this.tabProperties.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabExpression;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TabPage tabProperties;
        private PropertiesUI userPropertiesUI;
        private System.Windows.Forms.DataGridView dgvParams;
        private System.Windows.Forms.DataGridViewComboBoxColumn MappingType;
        private System.Windows.Forms.DataGridViewTextBoxColumn LID;
        private System.Windows.Forms.DataGridViewTextBoxColumn TagName;
        private System.Windows.Forms.Button btnOffset;
    }
}
