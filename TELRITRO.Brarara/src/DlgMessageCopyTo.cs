/*
 * Lets the user pick the message number that a given message is copied to. Setup fixes the source
 * and an initial destination next to it. The up and down buttons step the destination, skipping
 * the source and staying within 0 to App.Max_Messages - 1, and leaving the text box accepts a
 * typed number in that range. The destination is shown with a trailing "*" when that message's
 * DataEntryType is not NONE. After the form closes, the caller reads Result, which is OK only
 * after the OK button, and DestinationMessageNumber.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    internal sealed class DlgMessageCopyTo : Form
    {
        FrmMain _Host;
        Project _Project;

        Int32 _SourceMessageNumber;
        Int32 _DestinationMessageNumber;

        /// <summary>
        /// Starts as the default DialogResult; FormClosing turns anything other than OK into
        /// Cancel.
        /// </summary>
        DialogResult _Result;

        private System.Windows.Forms.GroupBox MessageGrp;
        private System.Windows.Forms.Label lblCopyTo;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.TextBox txtDestinationNumber;
        private System.Windows.Forms.Label lblInfo;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DlgMessageCopyTo()
        {
            InitializeComponent();
        }

        public void Setup(FrmMain host, Project project, Int32 sourceMessageNumber)
        {
            _Host = host;
            _Project = project;

            _SourceMessageNumber = sourceMessageNumber;

            // The initial destination is the next message, or the previous one when the source is
            // the last; for example, with 100 messages, source 99 starts at 98 and source 10
            // starts at 11.
            if (sourceMessageNumber == App.Max_Messages - 1)
                _DestinationMessageNumber = _SourceMessageNumber - 1;
            else
                _DestinationMessageNumber = _SourceMessageNumber + 1;

            this.SuspendLayout();

            lblCopyTo.Text = string.Format(Nano_Resources.MessageEditor_CopyToDialogLabel, _SourceMessageNumber);

            // The arrow glyphs are set in code as Unicode up and down triangles.
            btnUp.Text = "\u25b2"; 
            btnDown.Text = "\u25bc";

            this.ResumeLayout();
        }

        public DialogResult Result
        {
            get { return (_Result); }
        }

        public int DestinationMessageNumber
        {
            get { return (_DestinationMessageNumber); }
        }

        private void DlgMessageCopyTo_Load(object sender, EventArgs e)
        {
            // Setup must have run first, because this indexes the project's messages with the
            // initial destination.
            switch (_Project.Messages [_DestinationMessageNumber].DataEntryType)
            {
                case DISubTypes.NONE:
                    txtDestinationNumber.Text = _DestinationMessageNumber.ToString();
                    break;
                default:
                    txtDestinationNumber.Text = _DestinationMessageNumber.ToString() + "*";
                    break;
            }

            btnOK.Focus();
        }

        /// <summary>
        /// Covers both the close box and the Cancel button, which only calls Close.
        /// </summary>
        private void DlgMessageCopyTo_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close other than by 'Ok' counts as a cancel.
            if (_Result != System.Windows.Forms.DialogResult.OK)
                _Result = System.Windows.Forms.DialogResult.Cancel;
        }
        
        private void btnOK_Click(object sender, EventArgs e)
        {
            _Result = System.Windows.Forms.DialogResult.OK;

            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            // Stepping onto the source skips it, and if that skip passes the last index, the
            // destination drops back two to the message below the source. For example, with 100
            // messages, source 99 and destination 98 go to 99, then 100, then back to 98, so the
            // value does not move. Otherwise the value is capped at the last index.
            ++_DestinationMessageNumber;

            if (_DestinationMessageNumber == _SourceMessageNumber)
            {
                ++_DestinationMessageNumber;
                if (_DestinationMessageNumber > (App.Max_Messages - 1))
                    _DestinationMessageNumber -= 2;
            }
            else
                _DestinationMessageNumber = Math.Min(App.Max_Messages - 1, _DestinationMessageNumber);

            switch (_Project.Messages[_DestinationMessageNumber].DataEntryType)
            {
                case DISubTypes.NONE:
                    txtDestinationNumber.Text = _DestinationMessageNumber.ToString();
                    break;

                default:
                    txtDestinationNumber.Text = _DestinationMessageNumber.ToString() + "*";
                    break;
            }
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            // Mirrors the up step: source 0 and destination 1 go to 0, then -1, then back to 1;
            // other values are floored at 0.
            --_DestinationMessageNumber;

            if (_DestinationMessageNumber == _SourceMessageNumber)
            {
                --_DestinationMessageNumber;
                if (_DestinationMessageNumber < 0)
                    _DestinationMessageNumber += 2;
            }
            else
                _DestinationMessageNumber = Math.Max(0, _DestinationMessageNumber);

            // A trailing "*" marks a destination whose DataEntryType is not NONE, matching the
            // display set in Load.
            switch (_Project.Messages[_DestinationMessageNumber].DataEntryType)
            {
                case DISubTypes.NONE:
                    txtDestinationNumber.Text = _DestinationMessageNumber.ToString();
                    break;

                default:
                    txtDestinationNumber.Text = _DestinationMessageNumber.ToString() + "*";
                    break;
            }
        }

        /// <summary>
        /// A typed number only reaches _DestinationMessageNumber here, when focus leaves the box.
        /// </summary>
        private void txtDestinationNumber_Leave(object sender, EventArgs e)
        {
            Int32 enteredNumber;
            String tmp = txtDestinationNumber.Text;

            // Strips the "*" that the display adds, so an untouched entry such as "12*" parses as
            // 12.
            if (tmp.Length > 0 && tmp[tmp.Length - 1] == '*')
                tmp = tmp.Substring(0, tmp.Length - 1);

            // Unparsable or out-of-range text shows an error, restores the previous destination
            // without the "*" and returns focus to the box; a valid number replaces the
            // destination.
            if (!(Int32.TryParse(tmp, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out enteredNumber))
                || (enteredNumber < 0) || (enteredNumber > (App.Max_Messages - 1)))
            {
                MessageBox.Show(Nano_Resources.MessageEditor_Error_InvalidMessageNumber);
                txtDestinationNumber.Text = _DestinationMessageNumber.ToString();
                txtDestinationNumber.Focus();
            }
            else
            {
                _DestinationMessageNumber = enteredNumber;
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgMessageCopyTo));
            this.MessageGrp = new System.Windows.Forms.GroupBox();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.txtDestinationNumber = new System.Windows.Forms.TextBox();
            this.lblCopyTo = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.MessageGrp.SuspendLayout();
            this.SuspendLayout();
            // 
            // MessageGrp
            // 
            this.MessageGrp.AccessibleDescription = null;
            this.MessageGrp.AccessibleName = null;
            resources.ApplyResources(this.MessageGrp, "MessageGrp");
            this.MessageGrp.BackgroundImage = null;
            this.MessageGrp.Controls.Add(this.btnDown);
            this.MessageGrp.Controls.Add(this.btnUp);
            this.MessageGrp.Controls.Add(this.txtDestinationNumber);
            this.MessageGrp.Controls.Add(this.lblCopyTo);
            this.MessageGrp.Font = null;
            this.MessageGrp.Name = "MessageGrp";
            this.MessageGrp.TabStop = false;
            // 
            // btnDown
            // 
            this.btnDown.AccessibleDescription = null;
            this.btnDown.AccessibleName = null;
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.BackgroundImage = null;
            this.btnDown.Name = "btnDown";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.AccessibleDescription = null;
            this.btnUp.AccessibleName = null;
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.BackgroundImage = null;
            this.btnUp.Name = "btnUp";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // txtDestinationNumber
            // 
            this.txtDestinationNumber.AccessibleDescription = null;
            this.txtDestinationNumber.AccessibleName = null;
            resources.ApplyResources(this.txtDestinationNumber, "txtDestinationNumber");
            this.txtDestinationNumber.BackgroundImage = null;
            this.txtDestinationNumber.Name = "txtDestinationNumber";
            this.txtDestinationNumber.Leave += new System.EventHandler(this.txtDestinationNumber_Leave);
            // 
            // lblCopyTo
            // 
            this.lblCopyTo.AccessibleDescription = null;
            this.lblCopyTo.AccessibleName = null;
            resources.ApplyResources(this.lblCopyTo, "lblCopyTo");
            this.lblCopyTo.Font = null;
            this.lblCopyTo.Name = "lblCopyTo";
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
            // lblInfo
            // 
            this.lblInfo.AccessibleDescription = null;
            this.lblInfo.AccessibleName = null;
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Font = null;
            this.lblInfo.Name = "lblInfo";
            // 
            // DlgMessageCopyTo
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.MessageGrp);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = null;
            this.Name = "DlgMessageCopyTo";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgMessageCopyTo_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgMessageCopyTo_FormClosing);
            this.MessageGrp.ResumeLayout(false);
            this.MessageGrp.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
