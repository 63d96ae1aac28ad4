namespace RenbeTo.NanoMaintenance
{
   partial class DlgNanoFlashManager
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgNanoFlashManager));
         this.BtnClose = new System.Windows.Forms.Button();
         this.BtnBrowse = new System.Windows.Forms.Button();
         this.FileNameTextBox = new System.Windows.Forms.TextBox();
         this.BtnStart = new System.Windows.Forms.Button();
         this.ProgressBar = new System.Windows.Forms.ProgressBar();
         this.StatusTextBox = new System.Windows.Forms.TextBox();
         this.FileNameLabel = new System.Windows.Forms.Label();
         this.ProgressLabel = new System.Windows.Forms.Label();
         this.StatusLabel = new System.Windows.Forms.Label();
         this.SuspendLayout();
         resources.ApplyResources(this.BtnClose, "BtnClose");
         this.BtnClose.Name = "BtnClose";
         this.BtnClose.UseVisualStyleBackColor = true;
         this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
         resources.ApplyResources(this.BtnBrowse, "BtnBrowse");
         this.BtnBrowse.Name = "BtnBrowse";
         this.BtnBrowse.UseVisualStyleBackColor = true;
         this.BtnBrowse.Click += new System.EventHandler(this.BtnBrowse_Click);
         resources.ApplyResources(this.FileNameTextBox, "FileNameTextBox");
         this.FileNameTextBox.Name = "FileNameTextBox";
         resources.ApplyResources(this.BtnStart, "BtnStart");
         this.BtnStart.Name = "BtnStart";
         this.BtnStart.UseVisualStyleBackColor = true;
         this.BtnStart.Click += new System.EventHandler(this.BtnStart_Click);
         resources.ApplyResources(this.ProgressBar, "ProgressBar");
         this.ProgressBar.Name = "ProgressBar";
         this.ProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
         resources.ApplyResources(this.StatusTextBox, "StatusTextBox");
         this.StatusTextBox.Name = "StatusTextBox";
         this.StatusTextBox.ReadOnly = true;
         resources.ApplyResources(this.FileNameLabel, "FileNameLabel");
         this.FileNameLabel.Name = "FileNameLabel";
         resources.ApplyResources(this.ProgressLabel, "ProgressLabel");
         this.ProgressLabel.Name = "ProgressLabel";
         resources.ApplyResources(this.StatusLabel, "StatusLabel");
         this.StatusLabel.Name = "StatusLabel";
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.StatusLabel);
         this.Controls.Add(this.ProgressLabel);
         this.Controls.Add(this.FileNameLabel);
         this.Controls.Add(this.StatusTextBox);
         this.Controls.Add(this.ProgressBar);
         this.Controls.Add(this.BtnStart);
         this.Controls.Add(this.FileNameTextBox);
         this.Controls.Add(this.BtnBrowse);
         this.Controls.Add(this.BtnClose);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.HelpButton = true;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "DlgNanoFlashManager";
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         this.Load += new System.EventHandler(this.DlgNanoFlashManager_Load);
         this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgNanoFlashManager_HelpButtonClicked);
         this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgNanoFlashManager_FormClosed);
         this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgNanoFlashManager_HelpRequested);
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion

      private System.Windows.Forms.Button BtnClose;
      private System.Windows.Forms.Button BtnBrowse;
      private System.Windows.Forms.TextBox FileNameTextBox;
      private System.Windows.Forms.Button BtnStart;
      private System.Windows.Forms.ProgressBar ProgressBar;
      private System.Windows.Forms.TextBox StatusTextBox;
      private System.Windows.Forms.Label FileNameLabel;
      private System.Windows.Forms.Label ProgressLabel;
      private System.Windows.Forms.Label StatusLabel;

   }
}
