using System;
using System.Drawing;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Edits the information text of an object chart. The text is kept as a note of the chart,
	/// the first live note in the cell right of the Begin block (InfoNoteAddress); FrmObjectInfo
	/// shows the same note. On OK the chart holds the note to show (InfoNote, key IDNoteNew) and
	/// the note it replaces (IDNoteOld, -1 if none) is marked deleted; the caller lays them out.
	/// Asked on a close (Setup with askSave), the dialog also asks whether to save the chart:
	/// Yes gives OK, No gives No, and Cancel gives Cancel.
	/// </summary>
	internal sealed class DlgObjInfo : Form
	{
		/// <summary>
		/// Cell of the information note: row 0, right of the Begin block that object charts start
		/// with.
		/// </summary>
		internal static readonly BlockAddress InfoNoteAddress = new BlockAddress(0, 1);

		private FlowChart _Flowchart;
		private Note _OldNote;
		private Note _InfoNote;
		private int _IDNoteOld = -1;
		private int _IDNoteNew = -1;
		private DialogResult _Result = DialogResult.Cancel;

		private Label lblChart;
		private Label lblQuestion;
		private TextBox txtInfo;
		private Button btnOK;
		private Button btnNo;
		private Button btnCancel;

		private System.ComponentModel.IContainer components = null;

		public DlgObjInfo()
		{
			InitializeComponent();
		}

		public DialogResult Result
		{
			get { return _Result; }
		}

		public Note InfoNote
		{
			get { return _InfoNote; }
		}

		public int IDNoteOld
		{
			get { return _IDNoteOld; }
		}

		public int IDNoteNew
		{
			get { return _IDNoteNew; }
		}

		/// <summary>
		/// The chart's information note, or null if it has none.
		/// </summary>
		internal static Note FindInfoNote(FlowChart chart)
		{
			foreach (Note note in chart.Notes.Values)
			{
				if (!note.Deleted && note.Address == InfoNoteAddress)
					return note;
			}
			return null;
		}

		/// <summary>
		/// askSave is true when the chart is being closed with changes: the buttons then read
		/// Yes / No / Cancel and answer whether to save.
		/// </summary>
		public void Setup(FlowChart flowchart, bool askSave)
		{
			_Flowchart = flowchart;
			_OldNote = FindInfoNote(flowchart);

			lblChart.Text = flowchart.Name;
			if (_OldNote != null)
				txtInfo.Text = _OldNote.Text;

			lblQuestion.Visible = askSave;
			btnNo.Visible = askSave;
			if (askSave)
			{
				lblQuestion.Text = FlowChart_Resources.ChangesMade;
				btnOK.Text = FlowChart_Resources.Label_Yes;
				btnNo.Text = FlowChart_Resources.Label_No;
			}
		}

		/// <summary>
		/// An unchanged text keeps the note under its own key; a new text replaces it by a new
		/// note. The caller lays the returned note out, so it must have text.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			string text = txtInfo.Text.Trim();
			if (text.Length == 0)
			{
				MessageBox.Show(FlowChart_Resources.Note_NoNote, FlowChart_Resources.MsgBox_EditNote, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				txtInfo.Focus();
				return;
			}

			if (_OldNote != null && _OldNote.Text == text)
			{
				_InfoNote = _OldNote;
				_IDNoteOld = _OldNote.ID;
				_IDNoteNew = _OldNote.ID;
			}
			else
			{
				Note note = new Note();
				note.ChangesMade = true;
				note.DAL_ID = -1;
				note.Text = text;
				note.Address = InfoNoteAddress;
				if (_OldNote != null)
				{
					note.Border = _OldNote.Border;
					note.NoteAlignment = _OldNote.NoteAlignment;
					note.Font = _OldNote.Font;
					note.LayoutRect = _OldNote.LayoutRect;
					_IDNoteOld = _OldNote.ID;
				}
				else
				{
					App.Preferences[pt.AppUI].Prefix = "Nano.FlowChart";
					note.Font = App.Preferences[pt.AppUI].Font("BlockTitleFont");
					note.NoteAlignment = NoteAlignments.Left;
					note.LayoutRect = RectangleF.Empty;
				}

				// The new key is taken while the old note is still listed, so the two differ.
				note.ID = _Flowchart.NextNoteID();
				_Flowchart.Notes.Add(note.ID, note);
				if (_OldNote != null)
					_Flowchart.DeleteNote(_OldNote.ID);

				_InfoNote = note;
				_IDNoteNew = note.ID;
			}

			_Result = DialogResult.OK;
			Close();
		}

		private void btnNo_Click(object sender, EventArgs e)
		{
			_Result = DialogResult.No;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			_Result = DialogResult.Cancel;
			Close();
		}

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
			this.lblChart = new System.Windows.Forms.Label();
			this.txtInfo = new System.Windows.Forms.TextBox();
			this.lblQuestion = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnNo = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblChart
			// 
			this.lblChart.AutoSize = true;
			this.lblChart.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblChart.Location = new System.Drawing.Point(12, 9);
			this.lblChart.Name = "lblChart";
			this.lblChart.Size = new System.Drawing.Size(45, 13);
			this.lblChart.TabIndex = 0;
			this.lblChart.Text = "lblChart";
			// 
			// txtInfo
			// 
			this.txtInfo.AcceptsReturn = true;
			this.txtInfo.Location = new System.Drawing.Point(12, 30);
			this.txtInfo.Multiline = true;
			this.txtInfo.Name = "txtInfo";
			this.txtInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtInfo.Size = new System.Drawing.Size(360, 120);
			this.txtInfo.TabIndex = 1;
			// 
			// lblQuestion
			// 
			this.lblQuestion.Location = new System.Drawing.Point(12, 158);
			this.lblQuestion.Name = "lblQuestion";
			this.lblQuestion.Size = new System.Drawing.Size(360, 30);
			this.lblQuestion.TabIndex = 2;
			this.lblQuestion.Visible = false;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(135, 195);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnNo
			// 
			this.btnNo.Location = new System.Drawing.Point(216, 195);
			this.btnNo.Name = "btnNo";
			this.btnNo.Size = new System.Drawing.Size(75, 23);
			this.btnNo.TabIndex = 4;
			this.btnNo.Text = "No";
			this.btnNo.UseVisualStyleBackColor = true;
			this.btnNo.Visible = false;
			this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(297, 195);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DlgObjInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(384, 230);
			this.Controls.Add(this.lblChart);
			this.Controls.Add(this.txtInfo);
			this.Controls.Add(this.lblQuestion);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnNo);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgObjInfo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Object Information";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
