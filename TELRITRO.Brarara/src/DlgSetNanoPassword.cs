using System;
using System.Windows.Forms;
using AppUtilities;
using System.Media;
using System.Globalization;

namespace TELRITRO.Brarara
{
    internal sealed partial class DlgSetNanoPassword : Form
    {
        #region Declarations

        private FrmMain _Host;
        /// <summary>
        /// 0 means the device has no lock code, and Load then skips the current-code check.
        /// </summary>
        ushort _CurrentPassword;
        ushort _EnteredPassword;
        ushort _NewPassword;
        ushort _NewPasswordConfirm;

        /// <summary>
        /// Valid only when Results is OK. It is 0 when both new-code fields were left empty, and
        /// otherwise a value from 1 to 9999.
        /// </summary>
        public ushort New
        {
            get { return _NewPassword; }
        }

        public DialogResult Results
        {
            get { return _Results; }
        }
        /// <summary>
        /// Stays Cancel unless btnOK_Click accepts the entry, so closing the dialog any other way
        /// reports Cancel.
        /// </summary>
        private DialogResult _Results = DialogResult.Cancel;

        #endregion Declarations

        #region Constructors

        public DlgSetNanoPassword()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Call before showing the dialog. Load reads the current code, and the help handlers use
        /// host as the parent window.
        /// </summary>
        public void Setup(FrmMain host, ushort currentLockCode)
        {
            _Host = host;
            _CurrentPassword = currentLockCode;
        }


        #endregion Methods

        #region Event Handlers

        private void DlgSetNanoPassword_Load(object sender, EventArgs e)
        {
            txtCurrentPassword.Text = string.Empty;
            txtNewPassword.Text = string.Empty;
            txtNewPasswordConfirm.Text = string.Empty;
    
            // With no existing code there is nothing to verify, so the new-code fields are usable
            // at once. Otherwise OK and Clear stay disabled until txtCurrentPassword_Leave accepts
            // the current code.
            if (_CurrentPassword == (ushort)0)
            {
                //Allow 'OK' button to be accessed
                btnOK.Enabled = true;
                btnClear.Enabled = true;

                //Prevent the enetry of a 'Current' password
                grpCurrentPassword.Enabled = false;

                txtNewPassword.Focus();
            }
            else
            {
                //Prevent the 'OK'ing of the dialog
                btnOK.Enabled = false;
                btnClear.Enabled = false;

                //Allow the entry of a 'Current' password
                grpCurrentPassword.Enabled = true;

                txtCurrentPassword.Focus();
            }

        }

        private void DlgSetNanoPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set, so Return pressed in any control runs the OK checks while OK is
            // enabled. btnOK_Click ignores its arguments, so nulls are passed.
            if ((e.KeyCode == Keys.Return) && btnOK.Enabled)
            {
                e.Handled = true;
                btnOK_Click(null, null);
            }

        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Editing keys pass. Otherwise only top-row digits (48-57, Keys.D0-D9) or keypad
            // digits (96-105, Keys.NumPad0-NumPad9) pass, and only while the box holds fewer than
            // four characters. The two ranges never overlap, so the XOR acts as an OR.
            if ((e.KeyCode == Keys.Back) || (e.KeyCode == Keys.Escape) || //< Valid guys. Copy/Paste not necessarily
                (e.KeyCode == Keys.Delete)) //< Valid for the control, not the Nano.
            {
                //Allow them through
            }
            else if ((((e.KeyValue >= 48) && (e.KeyValue <= 57)) ^       //< is within the 'KEY VALUE' range of the noramal numbers. Valid for all
                     ((e.KeyValue >= 96) && (e.KeyValue <= 105))) &&     //< is within the 'KEY VALUE' range of the numpad.
                    ((((TextBox)sender).Text).Length < 4)) //< Keeps the entry within four digits
            {
                //Allow them through
            }
            else
            {
                SystemSounds.Asterisk.Play(); //Make the error noise most users are used to hearing in Windows.
                e.SuppressKeyPress = true;  //Swollow the key 
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            //The 'Current Password' was checked in 'txtCurrentPassword_Leave

            //Validate the new password first then check the confirmation
            if (txtNewPassword.Text.Length == 0)
            {
                // An empty new field counts as 0. Checking carries on, so the confirmation must
                // also come out as 0.
                _NewPassword = 0;
                txtNewPasswordConfirm.Focus();
            }
            else if ((false == ushort.TryParse(txtNewPassword.Text, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _NewPassword)) || (_NewPassword > 9999))
            {
                //The text entered is not exclusively numeric or is too big to parse
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_InvalidPassword), Nano_Resources.MsgBox_ControllerPassword, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Rejects text the key filter let through that is not a number from 0 to 9999. The
                // field is emptied and refocused, and no further checks run.
                _NewPassword = 0;
                txtNewPassword.Text = string.Empty;
                txtNewPassword.Focus();
                return;
            }

            //Now check the 'Confirm Password' to the same rules
            if (txtNewPasswordConfirm.Text.Length == 0)
            {
                // Same rules as the new field: an empty confirmation counts as 0.
                _NewPasswordConfirm = 0;
            }
            else if ((false == ushort.TryParse(txtNewPasswordConfirm.Text, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _NewPasswordConfirm))||(_NewPasswordConfirm > 9999))
            {
                //The text entered is not exclusively numeric or is too big to parse
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_InvalidPassword), Nano_Resources.MsgBox_ControllerPassword, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _NewPasswordConfirm = 0;
                txtNewPasswordConfirm.Text = string.Empty;
                txtNewPasswordConfirm.Focus();
                return;
            }

            //Now compare the new password and corfirm password
            if (_NewPassword != _NewPasswordConfirm)
            {
                //Passwords are not equal
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_PasswordMismatch), Nano_Resources.MsgBox_ControllerPassword, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // On a mismatch both fields are emptied and entry restarts at the new code.
                _NewPassword = 0;
                txtNewPassword.Text = string.Empty;
                _NewPasswordConfirm = 0;
                txtNewPasswordConfirm.Text = string.Empty;
                txtNewPassword.Focus();
            }
            else if ((_NewPassword == 0) && (txtNewPassword.Text != string.Empty))
            {
                //new password parses to 00 but with a non empty field.
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_InvalidPassword), Nano_Resources.MsgBox_ControllerPassword, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Reached when the new field holds only zeros, for example "0000" with a
                // confirmation of "0000" or left empty. 0 is kept for an empty field, so an
                // all-zero entry is refused.
                _NewPassword = 0;
                txtNewPassword.Text = string.Empty;
                _NewPasswordConfirm = 0;
                txtNewPasswordConfirm.Text = string.Empty;
                txtNewPassword.Focus();
            }
            else
            {
                // This is the only place Results becomes OK.
                _Results = DialogResult.OK; //< Passwords are equal and Enrty correct - close ok cout

                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _Results = DialogResult.Cancel;
            Close();
        }


        private void btnClear_Click(object sender, EventArgs e)
        {
            // Resets only the new-code fields; a current code already accepted stays accepted.
            _NewPassword = 0;
            _NewPasswordConfirm = 0;
            txtNewPassword.Text = string.Empty;
            txtNewPasswordConfirm.Text = string.Empty;
        }

        private void txtCurrentPassword_Leave(object sender, EventArgs e)
        {
            // Clicking Cancel takes focus before this runs. Skipping the check here lets the
            // dialog close without a message.
            if (this.ActiveControl == btnCancel) return; //Masks the errror when the user click the Cancel button. No other errors masked.

            //The 'Current Password' we want to check first
            if (txtCurrentPassword.Text.Length == 0)
            {
                // Empty text counts as 0. That never matches here, because the group is only
                // enabled when the current code is non-zero.
                _EnteredPassword = 0;
            }
            else if ((false == ushort.TryParse(txtCurrentPassword.Text, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _EnteredPassword)) || (_EnteredPassword>9999))
            {
                //The text entered is not exclusively numeric or is too big to parse
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_InvalidPassword), Nano_Resources.MsgBox_ControllerPassword, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _EnteredPassword = (ushort)0x0;
                txtCurrentPassword.Text = string.Empty;
                txtCurrentPassword.Focus();
            }

            // Focus returns to the current field until the entered code matches. Only a match
            // enables OK and Clear and disables this group, so the verified code cannot be edited
            // afterwards.
            if (_EnteredPassword != _CurrentPassword)
            {
                //Passwords are not equal
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_PasswordMismatch), Nano_Resources.MsgBox_ControllerPassword, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _EnteredPassword = (ushort)0x0;
                txtCurrentPassword.Text = string.Empty;
                txtCurrentPassword.Focus();
            }
            else
            {
                //Allow 'OK' button to be accessed
                btnOK.Enabled = true;
                btnClear.Enabled = true;

                //Prevent the enetry of a 'Current' password
                grpCurrentPassword.Enabled = false;

                txtNewPassword.Focus();
            }
 
        }

        #region help

        private void DlgSetNanoPassword_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Both help routes open the same topic, parented to the host set in Setup.
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_Protection]);
        }

        private void DlgSetNanoPassword_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_Protection]);
        }

        #endregion help
        #endregion Event Handlers
    }
}
