/*
 * Asks the user for a numeric controller password of up to four digits and checks it against the
 * code passed in before a lock, unlock or password change. A caller first calls Setup with the
 * current code and the reason, then shows the form, then reads Results and EnteredPassword. Key
 * filtering in the text box keeps input to at most four digits, and Return anywhere on the form
 * runs the same check as OK. Only a matching entry sets Results to OK and closes the form; a
 * mismatch clears the box and leaves the dialog open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    internal sealed class DlgGetNanoPassword : Form
    {
        /// <summary>
        /// Picks the title shown on load; the check itself is the same for every reason.
        /// </summary>
        public enum Reason
        {
            LockNanoLC,
            UnlockNanoLC,
            ChangePassword,
        };

        FrmMain _Host;

        /// <summary>
        /// Starts as Cancel, so any close that does not pass the OK check, including the window's
        /// close box, reports Cancel.
        /// </summary>
        DialogResult _Results = System.Windows.Forms.DialogResult.Cancel;
        public DialogResult Results
        {
            get { return (_Results); }
        }

        Reason _Reason;
        /// <summary>
        /// The code the entry must equal; set by Setup.
        /// </summary>
        ushort _CurrentPassword;
        /// <summary>
        /// Reset to 0 after any failed entry, so it only carries a usable value when Results is OK.
        /// </summary>
        ushort _EnteredPassword;
        public ushort EnteredPassword
        {
            get { return (_EnteredPassword); }
        }

        private System.Windows.Forms.GroupBox grpLockCode;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblValidPW;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        public DlgGetNanoPassword()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Must run before the form is shown: Load reads the reason, the OK check compares against
        /// the current code, and the help handlers use the host as parent window.
        /// </summary>
        public void Setup(FrmMain host, ushort currentLockCode, Reason reason)
        {
            _Host = host;
            _CurrentPassword = currentLockCode;
            _Reason = reason;
        }

        private void DlgGetNanoPassword_Load(object sender, EventArgs e)
        {
            txtPassword.Text = string.Empty;

            // There is no default branch, so a reason outside the three cases leaves the title
            // unchanged.
            switch (_Reason)
            {
                case Reason.LockNanoLC:
                    Text = Nano_Resources.GetPasswordTitle_Lock;
                    break;

                case Reason.UnlockNanoLC:
                    Text = Nano_Resources.GetPasswordTitle_UnLock;
                    break;

                case Reason.ChangePassword:
                    Text = Nano_Resources.GetPasswordTitle_ChangePassword;
                    break;

            }
        }

        private void DlgGetNanoPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees Return before the text box does; marking it
            // handled and calling the OK handler directly lets Enter submit. The null arguments
            // are harmless because btnOK_Click never reads them.
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                e.Handled = true;
                btnOK_Click(null, null);
            }
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Suppress non-number keys, from the top row as well as the NumPad
            //   (but let through the escape key, backspace and delete)

            switch (e.KeyCode)
            {
                // These editing keys pass even when four digits are already in the box, so the
                // user can still shorten or abandon the entry.
                case System.Windows.Forms.Keys.Back:
                case System.Windows.Forms.Keys.Escape:
                case System.Windows.Forms.Keys.Delete:
                    return; // Don't mess with these
            }

            // A key passes only if its code is in D0–D9 or NumPad0–NumPad9 and the box holds fewer
            // than four characters; anything else, such as a letter or a fifth digit, beeps and is
            // dropped before it reaches the text. The two ranges do not overlap, so the
            // exclusive-or acts as a plain or here.
            if (!(((e.KeyValue >= (int)System.Windows.Forms.Keys.D0) && (e.KeyValue <= (int)System.Windows.Forms.Keys.D9)) ^  // top row keys
                  ((e.KeyValue >= (int)System.Windows.Forms.Keys.NumPad0) && (e.KeyValue <= (int)System.Windows.Forms.Keys.NumPad9))) // numpad keys
                ||
                ((((TextBox)sender).Text).Length >= 4) // too big
               )
            {
                System.Media.SystemSounds.Asterisk.Play();  // warning beep
                e.SuppressKeyPress = true;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _Results = DialogResult.Cancel;
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty box counts as 0, so it passes when the current code is 0 and fails
            // otherwise.
            if (txtPassword.Text.Length == 0)
            {
                _EnteredPassword = 0;
            }
            else if ( !(UInt16.TryParse(txtPassword.Text, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _EnteredPassword))
                || (_EnteredPassword > 9999))
            {
                // Reached when the text does not parse as a UInt16 or exceeds 9999, which keeps
                // accepted codes within 0–9999; the box is cleared and the dialog stays open.
                MessageBox.Show(
                      App.RichTextFormat(Nano_Resources.Controller_InvalidPassword)
                    , Nano_Resources.MsgBox_ControllerPassword
                    , MessageBoxButtons.OK, MessageBoxIcon.Warning);

                _EnteredPassword = 0;
                txtPassword.Text = string.Empty;
                txtPassword.Focus();
                return;
            }

            // Only an exact numeric match sets OK and closes; for example, with current code 1234,
            // the entry "0123" parses to 123 and is rejected.
            if (_EnteredPassword != _CurrentPassword)
            {
                MessageBox.Show(
                      App.RichTextFormat(Nano_Resources.Controller_PasswordMismatch)
                    , Nano_Resources.MsgBox_ControllerPassword
                    , MessageBoxButtons.OK, MessageBoxIcon.Warning);

                _EnteredPassword = 0;
                txtPassword.Text = string.Empty;
                txtPassword.Focus();
            }
            else
            {
                _Results = DialogResult.OK;
                Close();
            }
        }

        private void DlgGetNanoPassword_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // Both the title-bar help button and F1 open the same protection topic in the
            // application help file, with the host as owner.
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId               // Display HTML help file.
                , App.HelpKeywords[HelpID.Dialog_Protection]);
        }

        private void DlgGetNanoPassword_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId               // Display HTML help file.
                , App.HelpKeywords[HelpID.Dialog_Protection]);
        }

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgGetNanoPassword));
            this.grpLockCode = new System.Windows.Forms.GroupBox();
            this.lblValidPW = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpLockCode.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpLockCode
            // 
            this.grpLockCode.AccessibleDescription = null;
            this.grpLockCode.AccessibleName = null;
            resources.ApplyResources(this.grpLockCode, "grpLockCode");
            this.grpLockCode.BackgroundImage = null;
            this.grpLockCode.Controls.Add(this.lblValidPW);
            this.grpLockCode.Controls.Add(this.txtPassword);
            this.grpLockCode.Font = null;
            this.grpLockCode.Name = "grpLockCode";
            this.grpLockCode.TabStop = false;
            // 
            // lblValidPW
            // 
            this.lblValidPW.AccessibleDescription = null;
            this.lblValidPW.AccessibleName = null;
            resources.ApplyResources(this.lblValidPW, "lblValidPW");
            this.lblValidPW.Font = null;
            this.lblValidPW.Name = "lblValidPW";
            // 
            // txtPassword
            // 
            this.txtPassword.AccessibleDescription = null;
            this.txtPassword.AccessibleName = null;
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.BackgroundImage = null;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPassword_KeyDown);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.Font = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.Font = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // DlgGetNanoPassword
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpLockCode);
            this.Controls.Add(this.btnOK);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Icon = null;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgGetNanoPassword";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgGetNanoPassword_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgGetNanoPassword_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgGetNanoPassword_HelpRequested);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DlgGetNanoPassword_KeyDown);
            this.grpLockCode.ResumeLayout(false);
            this.grpLockCode.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
