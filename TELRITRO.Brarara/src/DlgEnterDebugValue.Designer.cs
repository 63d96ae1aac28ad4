using System.ComponentModel;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    partial class DlgEnterDebugValue
    {
        private Button btnCancel;
        private Button btnOK;
        private ConstantEntryPanel pnlConstantEntry;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components!=null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgEnterDebugValue));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.pnlConstantEntry = new TELRITRO.Brarara.ConstantEntryPanel();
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
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.BtnOKClick);
            // 
            // pnlConstantEntry
            // 
            this.pnlConstantEntry.AccessibleDescription = null;
            this.pnlConstantEntry.AccessibleName = null;
            resources.ApplyResources(this.pnlConstantEntry, "pnlConstantEntry");
            this.pnlConstantEntry.BackgroundImage = null;
            this.pnlConstantEntry.Font = null;
            this.pnlConstantEntry.Name = "pnlConstantEntry";
            // 
            // DlgEnterDebugValue
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.pnlConstantEntry);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = null;
            this.Name = "DlgEnterDebugValue";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgEnterDebugValueLoad);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
