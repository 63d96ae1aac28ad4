/*
 * A calendar that picks one date. A click on a date counts as OK, so a single click closes the
 * dialog.
 */
using System;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// A calendar for picking a date constant. The caller places it with Location before
	/// ShowDialog; Results is OK and SelectedDate holds the date only after OK or a click on a
	/// date.
	/// </summary>
	internal sealed class DlgDatePicker : Form
	{
		/// <summary>
		/// Starts as Cancel, so closing with Escape or the title bar reports Cancel.
		/// </summary>
		private DialogResult _Results = DialogResult.Cancel;

		private MonthCalendar calDate;
		private Button btnOK;
		private Button btnCancel;

		private System.ComponentModel.IContainer components = null;

		public DlgDatePicker()
		{
			InitializeComponent();
		}

		public DialogResult Results
		{
			get { return _Results; }
		}

		public DateTime SelectedDate
		{
			// .Date drops any time part, so the caller gets midnight of the chosen day.
			get { return calDate.SelectionStart.Date; }
		}

		private void calDate_DateSelected(object sender, DateRangeEventArgs e)
		{
			// Shares OK's handler, so a click on a date sets Results to OK and closes.
			btnOK_Click(sender, e);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			_Results = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			_Results = DialogResult.Cancel;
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
			this.calDate = new System.Windows.Forms.MonthCalendar();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// calDate
			// 
			this.calDate.Location = new System.Drawing.Point(9, 9);
			this.calDate.MaxSelectionCount = 1;
			this.calDate.Name = "calDate";
			this.calDate.TabIndex = 0;
			this.calDate.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.calDate_DateSelected);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(9, 180);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(90, 180);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DlgDatePicker
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(245, 212);
			this.Controls.Add(this.calDate);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgDatePicker";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Select Date";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
