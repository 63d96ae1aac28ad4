/*
 * Edits a constant operand value in one of three overlapping editors, a text box, a date-time
 * picker or a day-of-week list, chosen by the operand's sub-type. Setup must run first to bind the
 * operand and the validation interface. ResetValue then shows the matching editor and loads the
 * operand's formatted text. On leaving an editor, ValidateEntry writes the entry back into the
 * operand's FormattedValue and shows any errors the operand records. Otherwise it normalises the
 * display and reports success through the validation interface, and Enter in the text box also
 * triggers the interface's OK callback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using BusinessObjects;

using AppUtilities;


namespace TELRITRO.Brarara
{
	internal sealed class ConstantEntryPanel : UserControl
	{
		/// <summary>
		/// Operand being edited; every editor reads and writes its FormattedValue, and its
		/// DiSubType picks the editor.
		/// </summary>
		private ExpressionOperand _operand;
		private IDataItemValidation _iDataItemValidation;
		/// <summary>
		/// True only after the latest ValidateEntry succeeded; TxtValueKeyDown reads it to decide
		/// whether to fire the OK callback.
		/// </summary>
		private bool _valueEntryValid;
		private Label lblValue;
		private TextBox txtValue;
		private DateTimePicker dateTimePicker;
		private ComboBox cboDayOfWeek;
		private Button btnHelper;
		private System.ComponentModel.IContainer components = null;

		public ConstantEntryPanel()
		{
			InitializeComponent();

			// Stacks the picker and day list on the text box position so the editors overlap and
			// ResetValue shows one at a time; the panel height then only needs to reach the text
			// box bottom plus two pixels.
			dateTimePicker.Location = txtValue.Location;
			cboDayOfWeek.Location = txtValue.Location;
			this.Height = txtValue.Bottom + 2;
			this.BackColor = Color.Transparent;
			txtValue.Visible = false;
		}


		/// <summary>
		/// Binds the operand and validation interface used by all later handlers, and refills the
		/// day list from the current culture's DayNames, which start at Sunday, so list index 0 is
		/// Sunday; that index is what ResetValue selects and ValidateEntry stores.
		/// </summary>
		public void Setup(FrmMain host, ExpressionOperand operand, IDataItemValidation dataItemValidationInterface)
		{
			System.Diagnostics.Debug.Assert(host != null, "host != null");
			System.Diagnostics.Debug.Assert((object)operand != null, "operand!= null");
			System.Diagnostics.Debug.Assert(dataItemValidationInterface != null, "dataItemValidationInterface != null");

			_operand = operand;
			_iDataItemValidation = dataItemValidationInterface;

			cboDayOfWeek.Items.Clear();
			DayOfWeek firstDayOfWeek = DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
			string[] dayNames = DateTimeFormatInfo.CurrentInfo.DayNames;
			cboDayOfWeek.Items.AddRange(dayNames);
		}


		/// <summary>
		/// Sets the label prompt, loads the operand's current value into the matching editor and
		/// hides the others; the helper button appears only for FullDate, and unlisted sub-types
		/// throw.
		/// </summary>
		public void ResetValue()
		{
			lblValue.Visible = true;

			switch (_operand.DiSubType)
			{
				case DISubTypes.Integer:
					// With the full int range only the maximum is shown, the MaxInteger label
					// formatted with 2147483647; a range such as 0 to 100 uses the Integer label
					// with both bounds.
					if (_operand.MaxIntegerValue == int.MaxValue && _operand.MinIntegerValue == int.MinValue)
					{
						lblValue.Text = string.Format(FlowChart_Resources.ConstantEntryLabel_MaxInteger, _operand.MaxIntegerValue);
					}
					else
					{
						lblValue.Text = string.Format(FlowChart_Resources.ConstantEntryLabel_Integer, _operand.MinIntegerValue, _operand.MaxIntegerValue);
					}
					txtValue.Text = _operand.FormattedValue;
					txtValue.Visible = true;
					cboDayOfWeek.Visible = false;
					dateTimePicker.Visible = false;
					btnHelper.Visible = false;
					break;

				case DISubTypes.FullDate:
					lblValue.Text = FlowChart_Resources.ConstantEntryLabel_Date;
					dateTimePicker.Format = DateTimePickerFormat.Custom;
					// The picker uses the UI culture's short date pattern, so its Text is in that
					// form when ValidateEntry passes it back as FormattedValue.
					dateTimePicker.CustomFormat = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern;
					dateTimePicker.Text = _operand.FormattedValue;
					txtValue.Visible = false;
					cboDayOfWeek.Visible = false;
					dateTimePicker.Visible = true;
					btnHelper.Visible = true;
					break;

				case DISubTypes.TimeOfDay:
					lblValue.Text = FlowChart_Resources.ConstantEntryLabel_Time;
					dateTimePicker.Format = DateTimePickerFormat.Custom;
					dateTimePicker.CustomFormat = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.LongTimePattern;
					dateTimePicker.Text = _operand.FormattedValue;
					txtValue.Visible = false;
					cboDayOfWeek.Visible = false;
					dateTimePicker.Visible = true;
					btnHelper.Visible = false;
					break;

				case DISubTypes.DayOfWeek:
					lblValue.Text = FlowChart_Resources.ConstantEntryLabel_DOW;
					// Selects the list entry whose index equals the operand's day value, matching
					// the order filled in Setup.
					cboDayOfWeek.SelectedIndex = _operand.GetDayOfWeekValue();
					txtValue.Visible = false;
					cboDayOfWeek.Visible = true;
					dateTimePicker.Visible = false;
					btnHelper.Visible = false;
					break;

				case DISubTypes.DurationHMS:
					lblValue.Text = FlowChart_Resources.ConstantEntryLabel_HMS;
					txtValue.Text = _operand.FormattedValue;
					txtValue.Visible = true;
					cboDayOfWeek.Visible = false;
					dateTimePicker.Visible = false;
					btnHelper.Visible = false;
					break;

				case DISubTypes.DurationMS:
					txtValue.Enabled = true;
					lblValue.Text = FlowChart_Resources.ConstantEntryLabel_MSec;
					txtValue.Text = _operand.FormattedValue;
					txtValue.Visible = true;
					cboDayOfWeek.Visible = false;
					dateTimePicker.Visible = false;
					btnHelper.Visible = false;
					break;

				default:
					throw new Exception("ConstantEntryPanel.EnableChanged: Invalid subtype for constant!");
			}
		}


		private static void ConstantEntryPanelVisibleChanged(object sender, EventArgs e)
		{
		}


		/// <summary>
		/// Enter runs the same validation as leaving the box and, only if it succeeded, asks the
		/// host to act as if OK was clicked; other keys pass through.
		/// </summary>
		private void TxtValueKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Return)
				return;

			TxtValueLeave(sender, new EventArgs());
			if (_valueEntryValid)
				_iDataItemValidation.OK_Click_Callback(sender, null);
		}


		private void TxtValueLeave(object sender, EventArgs e)
		{
			ValidateEntry(sender, e);
		}


		private void CboDayOfWeekLeave(object sender, EventArgs e)
		{
			ValidateEntry(sender, e);
		}


		private void DateTimePickerLeave(object sender, EventArgs e)
		{
			ValidateEntry(sender, e);
		}


		/// <summary>
		/// Shared by the three editors' leave handlers and by Enter; sender is the editor that gets
		/// focus back on error.
		/// </summary>
		private void ValidateEntry(object sender, EventArgs e)
		{
			// When the host allows an unvalidated leave, the panel's Text is cleared and the
			// operand is left untouched.
			if (_iDataItemValidation.IsUnValidatedLeaveOK(this))
			{
				this.Text = string.Empty;
				return;
			}

			txtValue.Text = txtValue.Text.Trim();
			// Marked invalid before the write so any failure leaves it false, and the operand's
			// earlier errors are dropped so only this entry's errors are reported.
			_valueEntryValid = false;
			_operand.Errors.ResetErrors();

			switch (_operand.DiSubType)
			{
				case DISubTypes.Integer:
				case DISubTypes.DurationHMS:
				case DISubTypes.DurationMS:
					// The assignment is followed by the Errors check, so whatever the operand
					// records while taking this text is reported below.
					_operand.FormattedValue = txtValue.Text;
					break;

				case DISubTypes.FullDate:
				case DISubTypes.TimeOfDay:
					// Careful - validation SHOULD happen on DateTimePicker.FormatValue!
					_operand.FormattedValue = dateTimePicker.Text;
					break;

				case DISubTypes.DayOfWeek:
					int selectIndex = cboDayOfWeek.SelectedIndex;
					// Stores the selected list index as text; -1 when nothing is selected.
					_operand.FormattedValue = selectIndex.ToString();
					break;

				default:
					System.Diagnostics.Debug.Assert(false, "ConstantEntryPanel.txtValueLeave: Invalid subtype");
					throw new Exception("ConstantEntryPanel.txtValueLeave: Invalid subtype");
			}

			// On error the operand's errors are listed in a message and focus returns to the
			// editor that raised the leave.
			if (_operand.Errors.HasErrors)
			{
				MessageBox.Show(App.ErrorListToMsgBox(_operand.Errors), FlowChart_Resources.MsgBox_EnterConstantValue, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				((Control)sender).Focus();
			}
			else
			{
				// Reloads the text box with the operand's own formatting of the accepted value,
				// then reports success to the host.
				txtValue.Text = _operand.FormattedValue;
				_valueEntryValid = true;
				_iDataItemValidation.ValidatedLeave_Callback(this);
			}
		}


		/// <summary>
		/// For FullDate opens a modal date dialog over the picker; an accepted date is written to
		/// the operand in short-date form and echoed to the picker.
		/// </summary>
		private void BtnHelperClick(object sender, EventArgs e)
		{
			if (_operand.DiSubType == DISubTypes.FullDate)
			{
				DlgDatePicker dateChooser = new DlgDatePicker();
				Point point = this.PointToScreen(dateTimePicker.Location);
				// Lifts the dialog so its bottom edge lines up with the picker's bottom: picker at
				// screen y 300, height 20, dialog height 200 gives y 120 and a bottom of 320.
				point.Y = point.Y - dateChooser.Height + dateTimePicker.Height;
				dateChooser.Location = point;
				dateChooser.ShowDialog();
				if (dateChooser.Results == DialogResult.OK)
				{
					_operand.FormattedValue = dateChooser.SelectedDate.ToShortDateString();
					dateTimePicker.Text = _operand.FormattedValue;
				}

				// A form shown with ShowDialog is not disposed on close, so it is disposed here.
				dateChooser.Dispose();
			}
			else if (_operand.DiSubType == DISubTypes.DurationHMS)
			{
				MessageBox.Show("Help is on the way!");
				return;
			}
		}


		/// <summary>
		/// Focuses the editor ResetValue made visible for the sub-type; other sub-types leave focus
		/// where it is.
		/// </summary>
		public void SetFocus()
		{
			switch (_operand.DiSubType)
			{
				case DISubTypes.Integer:
				case DISubTypes.DurationHMS:
				case DISubTypes.DurationMS:
					txtValue.Focus();
					break;

				case DISubTypes.FullDate:
				case DISubTypes.TimeOfDay:
					dateTimePicker.Focus();
					break;

				case DISubTypes.DayOfWeek:
					cboDayOfWeek.Focus();
					break;
			}
		}


		private static void TxtValueEnabledChanged(object sender, EventArgs e)
		{
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout; the constructor afterwards moves the picker and day list onto the text
		/// box position and resizes the panel, so the Y positions set here do not last.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblValue = new System.Windows.Forms.Label();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.cboDayOfWeek = new System.Windows.Forms.ComboBox();
			this.btnHelper = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblValue
			// 
			this.lblValue.AutoSize = true;
			this.lblValue.Location = new System.Drawing.Point(0, 0);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(84, 13);
			this.lblValue.TabIndex = 4;
			this.lblValue.Text = "FormattedValue:";
			this.lblValue.Visible = false;
			// 
			// txtValue
			// 
			this.txtValue.Location = new System.Drawing.Point(0, 16);
			this.txtValue.MaxLength = 40;
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(110, 20);
			this.txtValue.TabIndex = 5;
			this.txtValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtValueKeyDown);
			this.txtValue.Leave += new System.EventHandler(this.TxtValueLeave);
			this.txtValue.EnabledChanged += new System.EventHandler(TxtValueEnabledChanged);
			// 
			// dateTimePicker
			// 
			this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePicker.Location = new System.Drawing.Point(0, 41);
			this.dateTimePicker.MaxDate = new System.DateTime(2250, 12, 31, 0, 0, 0, 0);
			this.dateTimePicker.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
			this.dateTimePicker.Name = "dateTimePicker";
			this.dateTimePicker.ShowUpDown = true;
			this.dateTimePicker.Size = new System.Drawing.Size(110, 20);
			this.dateTimePicker.TabIndex = 3;
			this.dateTimePicker.Visible = false;
			this.dateTimePicker.Leave += new System.EventHandler(this.DateTimePickerLeave);
			// 
			// cboDayOfWeek
			// 
			this.cboDayOfWeek.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDayOfWeek.FormattingEnabled = true;
			this.cboDayOfWeek.Location = new System.Drawing.Point(0, 67);
			this.cboDayOfWeek.Name = "cboDayOfWeek";
			this.cboDayOfWeek.Size = new System.Drawing.Size(110, 21);
			this.cboDayOfWeek.TabIndex = 1;
			this.cboDayOfWeek.Leave += new System.EventHandler(this.CboDayOfWeekLeave);
			// 
			// btnHelper
			// 
			this.btnHelper.Location = new System.Drawing.Point(112, 14);
			this.btnHelper.Name = "btnHelper";
			this.btnHelper.Size = new System.Drawing.Size(30, 23);
			this.btnHelper.TabIndex = 2;
			this.btnHelper.Text = "...";
			this.btnHelper.UseVisualStyleBackColor = true;
			this.btnHelper.Visible = false;
			this.btnHelper.Click += new System.EventHandler(this.BtnHelperClick);
			// 
			// ConstantEntryPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.DarkSeaGreen;
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.dateTimePicker);
			this.Controls.Add(this.cboDayOfWeek);
			this.Controls.Add(this.btnHelper);
			this.Name = "ConstantEntryPanel";
			this.Size = new System.Drawing.Size(150, 97);
			this.VisibleChanged += new System.EventHandler(ConstantEntryPanelVisibleChanged);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
