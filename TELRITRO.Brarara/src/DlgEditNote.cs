/*
 * Collects a chart note's text, alignment, border and font into a working Note and reports how the
 * dialog closed through Result. One Setup overload starts a blank note at a clicked point and
 * block address; the other copies an existing chart note found by its ID. A Setup overload must
 * run before the form is shown, because the control handlers and the preview's paint handler read
 * _Note and _FCE. Formatting controls write into _Note as they change, and the text box writes
 * when it loses focus. Delete removes the note from the chart itself, while OK and Cancel only set
 * Result and close.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;

#endregion

namespace TELRITRO.Brarara
{
    /// <summary>
    /// Dialog for creating or editing a chart note. Edits go to a working Note; callers read Result
    /// and Note after it closes.
    /// </summary>
    sealed class DlgEditNote : Form
    {
        /// <summary>
        /// Used in this class only as the parent window for help.
        /// </summary>
        private FrmMain _Host;
        /// <summary>
        /// Supplies the chart's notes, note deletion and the zoom that scales the preview.
        /// </summary>
        private FrmFlowChartEditor _FCE;

        private Button btnDelete;
        private Panel pnlNoteTextSample;

        /// <summary>
        /// Set only by the ID overload of Setup; btnDelete_Click passes it to DeleteNote.
        /// </summary>
        private int _NoteID;
        private Note _Note;

        /// <summary>
        /// Holds Cancel, OK or Abort, read by callers through Result.
        /// </summary>
        private DialogResult _Result;

        private GroupBox grpFormatting;
        private GroupBox grpAlignment;
        private RadioButton rbCenter;
        private RadioButton rbLeft;
        private CheckBox chkBorder;
        private Button btnEditFont;
        private Label lblFont;
        private TextBox txtNote;
        private Button btnOK;
        private Button btnCancel;

        private System.ComponentModel.IContainer components = null;

        public DlgEditNote()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts a blank left-aligned note with no border, empty text and the preference font,
        /// placed at MousePoint within NoteAddress.
        /// </summary>
        public void Setup(FrmMain Host, FrmFlowChartEditor Editor, Point MousePoint, BlockAddress NoteAddress)
        {
            _Host = Host;
            _FCE = Editor;

            // Stays Cancel unless OK or Delete completes, so closing the window by other means
            // reads as a cancel.
            _Result = DialogResult.Cancel;

            _Note = new Note();
            _Note.Deleted = false;
            // A new note starts with DAL_ID -1 and ChangesMade set, marking it as not yet stored.
            _Note.ChangesMade = true;
            _Note.DAL_ID = -1;
            _Note.Border = false;
            this.chkBorder.Checked = false;
            // A new BlockAddress is built from the row and column, so the note does not share the
            // caller's object.
            _Note.Address = new BlockAddress(NoteAddress.Row, NoteAddress.Col);
            // The note starts with zero size at the clicked point.
            _Note.LayoutRect = new RectangleF(MousePoint, Size.Empty);
            _Note.NoteAlignment = NoteAlignments.Left;
            _Note.Text = string.Empty;

            // The prefix must be set before the Color and Font lookups below, which read under it.
            App.Preferences[pt.AppUI].Prefix = "Nano.FlowChart";
            this.pnlNoteTextSample.BackColor = App.Preferences[pt.AppUI].Color("BackColor");

            _Note.Font = App.Preferences[pt.AppUI].Font("BlockTitleFont");
            // The text box takes the note's font so typed text shows in that face.
            this.txtNote.Font = _Note.Font;

            this.rbCenter.Checked = false;
            this.rbLeft.Checked = true;

            // A new note has no chart entry to delete, and _NoteID is never set on this path.
            this.btnDelete.Visible = false;
            this.btnDelete.Enabled = false;
        }

        /// <summary>
        /// Loads the note stored under noteID in the editor's chart and fills the controls from it,
        /// so later edits go to the rebuilt copy.
        /// </summary>
        public void Setup(FrmMain Host, FrmFlowChartEditor Editor, int noteID)
        {
            _Host = Host;
            _FCE = Editor;

            _Result = DialogResult.Cancel;

            _NoteID = noteID;
            Note tmpNote = _FCE.FlowChart.Notes[noteID];
            // The note is rebuilt from the chart's note with a new BlockAddress and RectangleF, so
            // the dialog does not move or resize the chart's note.
            _Note = new Note(tmpNote.Border, tmpNote.DAL_ID, tmpNote.ID, tmpNote.Text, tmpNote.NoteAlignment, tmpNote.Font, new BlockAddress(tmpNote.Address.Row, tmpNote.Address.Col), new RectangleF(tmpNote.LayoutRect.X, tmpNote.LayoutRect.Y, tmpNote.LayoutRect.Width, tmpNote.LayoutRect.Height));

            // An alignment other than Center or Left leaves the radio buttons as the designer set
            // them.
            switch (_Note.NoteAlignment)
            {
                case NoteAlignments.Center:
                    this.rbCenter.Checked = true;
                    this.rbLeft.Checked = false;
                    break;

                case NoteAlignments.Left:
                    this.rbCenter.Checked = false;
                    this.rbLeft.Checked = true;
                    break;
            }

            this.chkBorder.Checked = _Note.Border;

            this.txtNote.Font = tmpNote.Font;

            // No lookup follows here, but the paint handler reads BlockTextColor under whatever
            // prefix is current.
            App.Preferences[pt.AppUI].Prefix = "Nano.FlowChart";
            this.txtNote.Text = tmpNote.Text;

            // Online, every editing control and Delete are disabled together.
            grpFormatting.Enabled = !App.OnLine;
            grpAlignment.Enabled = !App.OnLine;
            chkBorder.Enabled = !App.OnLine;
            txtNote.Enabled = !App.OnLine;
            btnDelete.Enabled = !App.OnLine;

            // Online, the note is read-only: OK is disabled and Cancel becomes Close.
            if (App.OnLine)
            {
                btnOK.Enabled = false;
                btnCancel.Text = Nano_Resources.Close;
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs on activation and puts the caret in the note text.
        /// </summary>
        private void DlgEditNote_Activated(object sender, System.EventArgs e)
        {
            this.txtNote.Focus();
            // The handler removes itself, so focus goes to the text box only on the first
            // activation.
            this.Activated -= new EventHandler(DlgEditNote_Activated);
        }

        /// <summary>
        /// Records Center in the working note at once; the buttons are set explicitly rather than
        /// left to the group.
        /// </summary>
        private void rbCenter_Click(object sender, EventArgs e)
        {
            this.rbCenter.Checked = true;
            this.rbLeft.Checked = false;
            _Note.NoteAlignment = NoteAlignments.Center;
        }

        /// <summary>
        /// Records Left in the working note, mirroring rbCenter_Click.
        /// </summary>
        private void rbLeft_Click(object sender, EventArgs e)
        {
            this.rbCenter.Checked = false;
            this.rbLeft.Checked = true;
            _Note.NoteAlignment = NoteAlignments.Left;
        }

        private void chkBorder_Click(object sender, EventArgs e)
        {
            // A CheckBox toggles before raising Click, so Checked already holds the new state
            // here.
            _Note.Border = this.chkBorder.Checked;
        }

        private void txtNote_Leave(object sender, EventArgs e)
        {
            // _Note.Text is updated only when focus leaves the text box, not on each keystroke.
            if(txtNote.Text != _Note.Text) _Note.Text = txtNote.Text;
        }

        /// <summary>
        /// Draws a description of the note's font, for example the family name, the rounded size
        /// and a point suffix, then any bold, italic, underline and strikeout words, written in
        /// that font.
        /// </summary>
        private void pnlNoteTextSample_Paint(object sender, PaintEventArgs e)
        {
            // Math.Round rounds halves to even: 10.5 shows as "10" and 11.5 as "12".
            string SampleNote = _Note.Font.FontFamily.Name + " " + Convert.ToString(Math.Round(_Note.Font.Size,0)) + FlowChart_Resources.Note_FontPoint + " ";
            if (_Note.Font.Bold)
            {
                SampleNote += FlowChart_Resources.Note_FontBold;
            }

            if (_Note.Font.Italic)
            {
                SampleNote += FlowChart_Resources.Note_FontItalic;
            }

            if (_Note.Font.Underline)
            {
                SampleNote += FlowChart_Resources.Note_FontUnderLine;
            }

            if (_Note.Font.Strikeout)
            {
                SampleNote += FlowChart_Resources.Note_FontStrikeThrough;
            }

            // Scaled by the editor's zoom, so the sample shows the size the note will have on the
            // chart.
            e.Graphics.ScaleTransform(_FCE.FlowChartContainer.Zoom.sx, _FCE.FlowChartContainer.Zoom.sy);

            using (SolidBrush TextColor = new SolidBrush(App.Preferences[pt.AppUI].Color("BlockTextColor")))
            {
                // Measured with the zoom transform in place, in the same units the text is then
                // drawn in.
                Size SampleSize = Size.Ceiling(e.Graphics.MeasureString(SampleNote, _Note.Font));

                // Centres the sample, e.g. a 200x50 panel and 120x20 text give (40, 15).
                Point SamplePoint = new Point((pnlNoteTextSample.ClientRectangle.Width - SampleSize.Width) / 2, (pnlNoteTextSample.ClientRectangle.Height - SampleSize.Height) / 2);
                e.Graphics.DrawString(SampleNote, _Note.Font, TextColor, SamplePoint);
            }
            // The transform is reset so later drawing on this Graphics is not zoomed.
            e.Graphics.ResetTransform();
        }

        /// <summary>
        /// Opens a font picker on the note's current font without colour choice, then copies its
        /// font to the note and the text box.
        /// </summary>
        private void btnEditFont_Click(object sender, EventArgs e)
        {
            using (FontDialog fd = new FontDialog())
            {
                fd.Font = _Note.Font;
                fd.ShowColor = false;
                fd.ShowDialog();

                _Note.Font = fd.Font;
                this.txtNote.Font = fd.Font;

                // Invalidate repaints the preview panel so its description follows the new font.
                this.pnlNoteTextSample.Invalidate();
            }
        }

        /// <summary>
        /// Closes with Cancel; in online mode this button is labelled Close.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            _Result = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Validates the text box contents rather than _Note.Text, which may lag until the box
        /// loses focus.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Whitespace-only text is rejected, and the dialog stays open.
            if (txtNote.Text.Trim().Length == 0)
            {
                MessageBox.Show(FlowChart_Resources.Note_NoNote, FlowChart_Resources.MsgBox_EditNote, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            _Result = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Asks for confirmation showing the note's ID; answering No returns and leaves the dialog
        /// open.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(string.Format(FlowChart_Resources.Note_ConfirmDelete, _Note.ID), FlowChart_Resources.MsgBox_ConfirmDelete, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;

            // The note is removed from the chart here; Abort tells the caller it is gone.
            _FCE.FlowChart.DeleteNote(_NoteID);

            _Result = DialogResult.Abort;
            Close();
        }

        /// <summary>
        /// Cancel unless OK or a confirmed Delete closed the dialog.
        /// </summary>
        public DialogResult Result
        {
            get { return _Result; }
        }

        /// <summary>
        /// Returns the working note whatever the result, so callers check Result before using it.
        /// </summary>
        public Note Note
        {
            get { return _Note; }
        }

        /// <summary>
        /// The title-bar help button and the Help key below open the same topic for this dialog.
        /// </summary>
        private void DlgEditNote_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_NoteBlock]);
        }

        private void DlgEditNote_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_NoteBlock]);
        }

        /// <summary>
        /// Builds the controls, applies their localized resources and attaches every event handler
        /// above, including the one-shot Activated handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgEditNote));
            this.grpFormatting = new GroupBox();
            this.pnlNoteTextSample = new Panel();
            this.grpAlignment = new GroupBox();
            this.rbCenter = new RadioButton();
            this.rbLeft = new RadioButton();
            this.chkBorder = new CheckBox();
            this.btnEditFont = new Button();
            this.lblFont = new Label();
            this.txtNote = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.btnDelete = new Button();
            this.grpFormatting.SuspendLayout();
            this.grpAlignment.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpFormatting
            // 
            this.grpFormatting.AccessibleDescription = null;
            this.grpFormatting.AccessibleName = null;
            resources.ApplyResources(this.grpFormatting, "grpFormatting");
            this.grpFormatting.BackgroundImage = null;
            this.grpFormatting.Controls.Add(this.pnlNoteTextSample);
            this.grpFormatting.Controls.Add(this.grpAlignment);
            this.grpFormatting.Controls.Add(this.chkBorder);
            this.grpFormatting.Controls.Add(this.btnEditFont);
            this.grpFormatting.Controls.Add(this.lblFont);
            this.grpFormatting.Font = null;
            this.grpFormatting.Name = "grpFormatting";
            this.grpFormatting.TabStop = false;
            // 
            // pnlNoteTextSample
            // 
            this.pnlNoteTextSample.AccessibleDescription = null;
            this.pnlNoteTextSample.AccessibleName = null;
            resources.ApplyResources(this.pnlNoteTextSample, "pnlNoteTextSample");
            this.pnlNoteTextSample.BackgroundImage = null;
            this.pnlNoteTextSample.Font = null;
            this.pnlNoteTextSample.Name = "pnlNoteTextSample";
            this.pnlNoteTextSample.Paint += new PaintEventHandler(this.pnlNoteTextSample_Paint);
            // 
            // grpAlignment
            // 
            this.grpAlignment.AccessibleDescription = null;
            this.grpAlignment.AccessibleName = null;
            resources.ApplyResources(this.grpAlignment, "grpAlignment");
            this.grpAlignment.BackgroundImage = null;
            this.grpAlignment.Controls.Add(this.rbCenter);
            this.grpAlignment.Controls.Add(this.rbLeft);
            this.grpAlignment.Font = null;
            this.grpAlignment.Name = "grpAlignment";
            this.grpAlignment.TabStop = false;
            // 
            // rbCenter
            // 
            this.rbCenter.AccessibleDescription = null;
            this.rbCenter.AccessibleName = null;
            resources.ApplyResources(this.rbCenter, "rbCenter");
            this.rbCenter.BackgroundImage = null;
            this.rbCenter.Font = null;
            this.rbCenter.Name = "rbCenter";
            this.rbCenter.TabStop = true;
            this.rbCenter.UseVisualStyleBackColor = true;
            this.rbCenter.Click += new EventHandler(this.rbCenter_Click);
            // 
            // rbLeft
            // 
            this.rbLeft.AccessibleDescription = null;
            this.rbLeft.AccessibleName = null;
            resources.ApplyResources(this.rbLeft, "rbLeft");
            this.rbLeft.BackgroundImage = null;
            this.rbLeft.Font = null;
            this.rbLeft.Name = "rbLeft";
            this.rbLeft.TabStop = true;
            this.rbLeft.UseVisualStyleBackColor = true;
            this.rbLeft.Click += new EventHandler(this.rbLeft_Click);
            // 
            // chkBorder
            // 
            this.chkBorder.AccessibleDescription = null;
            this.chkBorder.AccessibleName = null;
            resources.ApplyResources(this.chkBorder, "chkBorder");
            this.chkBorder.BackgroundImage = null;
            this.chkBorder.Font = null;
            this.chkBorder.Name = "chkBorder";
            this.chkBorder.UseVisualStyleBackColor = true;
            this.chkBorder.Click += new EventHandler(this.chkBorder_Click);
            // 
            // btnEditFont
            // 
            this.btnEditFont.AccessibleDescription = null;
            this.btnEditFont.AccessibleName = null;
            resources.ApplyResources(this.btnEditFont, "btnEditFont");
            this.btnEditFont.BackgroundImage = null;
            this.btnEditFont.Font = null;
            this.btnEditFont.Name = "btnEditFont";
            this.btnEditFont.UseVisualStyleBackColor = true;
            this.btnEditFont.Click += new EventHandler(this.btnEditFont_Click);
            // 
            // lblFont
            // 
            this.lblFont.AccessibleDescription = null;
            this.lblFont.AccessibleName = null;
            resources.ApplyResources(this.lblFont, "lblFont");
            this.lblFont.Font = null;
            this.lblFont.Name = "lblFont";
            // 
            // txtNote
            // 
            this.txtNote.AccessibleDescription = null;
            this.txtNote.AccessibleName = null;
            resources.ApplyResources(this.txtNote, "txtNote");
            this.txtNote.BackgroundImage = null;
            this.txtNote.Font = null;
            this.txtNote.Name = "txtNote";
            this.txtNote.Leave += new EventHandler(this.txtNote_Leave);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.AccessibleDescription = null;
            this.btnDelete.AccessibleName = null;
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.BackgroundImage = null;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // DlgEditNote
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtNote);
            this.Controls.Add(this.grpFormatting);
            this.Font = null;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgEditNote";
            this.ShowInTaskbar = false;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgEditNote_HelpButtonClicked);
            this.Activated += new EventHandler(this.DlgEditNote_Activated);
            this.HelpRequested += new HelpEventHandler(this.DlgEditNote_HelpRequested);
            this.grpFormatting.ResumeLayout(false);
            this.grpFormatting.PerformLayout();
            this.grpAlignment.ResumeLayout(false);
            this.grpAlignment.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
