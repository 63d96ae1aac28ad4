/*
 * Lets the user pick a project data item for an expression operand, by typing into a text box or
 * through a find dialog opened by the arrow button beside it. Typed text is resolved on leave by a
 * lookup of the text for the operand's type, a bare logical index, or a type prefix followed by a
 * dash and number. A match stores the item's LogicalIndex and sub-type in the operand, rewrites
 * the text in canonical form and reports through the validation interface. _LastText holds the
 * last accepted text so leaving without an edit does nothing. Setup must be called before use,
 * since the handlers rely on the host's project and the validation interface.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using BusinessObjects;

using AppUtilities;


namespace TELRITRO.Brarara
{
	internal sealed class DIEntryControl : UserControl
	{
		private FrmMain _Host;
		private ExpressionOperand _Operand;
		private IDataItemValidation _IDataItemValidation;

		/// <summary>
		/// Set only when the latest leave or find resolved an item; the Enter handler reads it.
		/// </summary>
		private bool _TextEntryValid;
		/// <summary>
		/// Baseline text: the last text displayed or accepted; a leave with the same trimmed text
		/// skips resolution.
		/// </summary>
		private string _LastText = string.Empty;
		/// <summary>
		/// These flags and the sub-type list are passed unchanged to the find dialog; _ShowReadOnly
		/// also decides whether typed read-only items are accepted.
		/// </summary>
		private bool _IgnoreSubType;
		private bool _IncludeSubtypeUnconfigured = true;
		private bool _IncludeSubtypeNone = true;
		private bool _ShowReadOnly = true;
		private bool _ShowSubTypeLabel;
		private bool _ShowSubTypeInFind;
		private List<DISubTypes> _SubTypeList;

		private Button btnFind;
		private Label lblDataItem;
		private TextBox txtDataItem;
		private Label lblSubType;
		private System.ComponentModel.IContainer components = null;

		public ExpressionOperand DIEOperand
		{
			get
			{
				return _Operand;
			}
			set
			{
				_Operand = value;
			}
		}


		public string LabelText
		{
			get
			{
				return lblDataItem.Text;
			}
			set
			{
				lblDataItem.Text = value;
			}
		}


		public ExpressionOperand GetOperand()
		{
			return _Operand;
		}


		/// <summary>
		/// Reference comparison: handing in the same operand object does nothing, so text being
		/// edited is not overwritten by ResetText.
		/// </summary>
		public void SetOperand(ExpressionOperand operand)
		{
			if ((object)_Operand == (object)operand)
				return;

			_Operand = operand;
			ResetText();
		}


		public bool IgnoreSubType
		{
			get
			{
				return _IgnoreSubType;
			}
			set
			{
				_IgnoreSubType = value;
			}
		}


		public bool IncludeSubtypeUnconfigured
		{
			get
			{
				return _IncludeSubtypeUnconfigured;
			}
			set
			{
				_IncludeSubtypeUnconfigured = value;
			}
		}


		public bool IncludeSubtypeNone
		{
			get
			{
				return _IncludeSubtypeNone;
			}
			set
			{
				_IncludeSubtypeNone = value;
			}
		}


		public bool ShowReadOnly
		{
			get
			{
				return _ShowReadOnly;
			}
			set
			{
				_ShowReadOnly = value;
			}
		}


		public bool ShowSubTypeLabel
		{
			get
			{
				return _ShowSubTypeLabel;
			}
			set
			{
				_ShowSubTypeLabel = value;
			}
		}


		public bool ShowSubTypeInFind
		{
			get
			{
				return _ShowSubTypeInFind;
			}
			set
			{
				_ShowSubTypeInFind = value;
			}
		}


		public List<DISubTypes> SubTypeList
		{
			get
			{
				return _SubTypeList;
			}
			set
			{
				_SubTypeList = value;
			}
		}


		public DIEntryControl()
		{
			InitializeComponent();

			_IgnoreSubType = false;
			_IncludeSubtypeUnconfigured = true;
			_IncludeSubtypeNone = true;
			_ShowReadOnly = true;
			_SubTypeList = null;
			lblSubType.Text = string.Empty;

			// Sticks the find button to the text box's right edge at the same top and height,
			// whatever the designer layout.
			btnFind.Left = txtDataItem.Right;
			btnFind.Top = txtDataItem.Top;
			btnFind.Height = txtDataItem.Height;
		}


		/// <summary>
		/// Binds host, validation interface and operand. ShowReadOnly is reset to true here, so
		/// that property must be set after Setup to take effect.
		/// </summary>
		public void Setup(FrmMain host, IDataItemValidation dataItemValidationInterface, ExpressionOperand operand, bool showSubTypeLabel)
		{
			_Host = host;
			_IDataItemValidation = dataItemValidationInterface;
			_Operand = operand;
			_ShowSubTypeLabel = showSubTypeLabel;
			_ShowReadOnly = true;
		}


		public void ClearText()
		{
			txtDataItem.Text = string.Empty;
			lblSubType.Text = string.Empty;
			_LastText = txtDataItem.Text;
		}


		/// <summary>
		/// Shows the operand as ID and quoted tag name when it has a type and an index other than
		/// -1, otherwise blanks both texts; the baseline is updated so the next leave without edits
		/// does nothing.
		/// </summary>
		public void ResetText()
		{
			lblSubType.Visible = _ShowSubTypeLabel;

			if (_Operand.DiType != DITypes.None && _Operand.LogicalIndex != -1)
			{
				txtDataItem.Text = string.Format("{0} \"{1}\"", _Operand.Logical_ID, _Operand.TagName);

				// A CV_Real item with Integer sub-type is labelled with the SetToCost name; the
				// same rule recurs in FoundDI_Callback and txtDataItem_Leave.
				if (_Operand.DiType == DITypes.CV_Real && _Operand.DiSubType == DISubTypes.Integer)
					lblSubType.Text = App.SubTypeNameLocalized[DISubTypes.SetToCost];
				else
					lblSubType.Text = App.SubTypeNameLocalized[_Operand.DiSubType];
			}
			else
			{
				txtDataItem.Text = string.Empty;
				lblSubType.Text = string.Empty;
			}

			_LastText = txtDataItem.Text;
		}


		private void btnFind_Paint(object sender, PaintEventArgs e)
		{
			// Paints the button as a combo-box drop-down arrow.
			ControlPaint.DrawComboButton(e.Graphics, ((Control)sender).ClientRectangle, ButtonState.Normal);
		}


		private void btnFind_Click(object sender, EventArgs e)
		{
			DlgFindDataItem dlgFindDataItem = new DlgFindDataItem();
			// Places the dialog from this control's top-left, two pixels left and 19 down in
			// screen coordinates, and widens it by the button width; it is shown modeless, so the
			// choice arrives later through FoundDI_Callback.
			dlgFindDataItem.Location = this.PointToScreen(new Point(-2, 19));
			dlgFindDataItem.Width = this.Width + btnFind.Width;
			dlgFindDataItem.Setup(_Host, _Operand,
				new DlgFindDataItem.FoundDataItemCallBack_Delegate(FoundDI_Callback),
				_IgnoreSubType, _IncludeSubtypeUnconfigured, _IncludeSubtypeNone, _ShowReadOnly, _ShowSubTypeInFind, _SubTypeList);

			dlgFindDataItem.Show();
			dlgFindDataItem.Focus();
		}


		/// <summary>
		/// Called by the find dialog. An empty ID means nothing was chosen and focus returns to the
		/// text box; otherwise the ID must exist in the project or an exception is thrown. The
		/// match is applied as for a typed entry, but the text is ID and tag joined by two spaces
		/// without quotes.
		/// </summary>
		public void FoundDI_Callback(string logicalID)
		{
			if (logicalID.Length == 0)
			{
				txtDataItem.Focus();
				return;
			}

			DataItem projectDataItem = _Host.Project.GetDataItem(logicalID);

			if ((object)projectDataItem == null)
				throw new Exception("DIEntryControl.FindButton_Click: LID returned from Find Dialog not found.");

			_Operand.LogicalIndex = projectDataItem.LogicalIndex;
			txtDataItem.Text = string.Format("{0}  {1}", _Operand.LogicalID, projectDataItem.TagName);
			_LastText = txtDataItem.Text;

			_Operand.DiSubType = projectDataItem.SubType;

			// Unconfigured items hide the sub-type label; otherwise its visibility follows
			// ShowSubTypeLabel.
			if (_Operand.DiSubType == DISubTypes.Unconfigured)
			{
				lblSubType.Visible = false;
			}
			else
			{
				lblSubType.Visible = _ShowSubTypeLabel;

				if (_Operand.DiType == DITypes.CV_Real && _Operand.DiSubType == DISubTypes.Integer)
					lblSubType.Text = App.SubTypeNameLocalized[DISubTypes.SetToCost];
				else
					lblSubType.Text = App.SubTypeNameLocalized[_Operand.DiSubType];
			}

			_TextEntryValid = true;
			_IDataItemValidation.ValidatedLeave_Callback(this);
		}


		private void txtDataItem_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter validates as on leave and fires OK only if that resolved an item; since the
			// leave returns with the flag cleared when the text is unchanged, Enter on unchanged
			// text does not fire OK.
			if (e.KeyCode == Keys.Return)
			{
				txtDataItem_Leave(sender, new EventArgs());
				if (_TextEntryValid)
					_IDataItemValidation.OK_Click_Callback(sender, null);
			}
		}


		private void txtDataItem_Leave(object sender, EventArgs e)
		{
			// Cleared first so every early return leaves the entry invalid.
			_TextEntryValid = false;

			// If the host allows an unvalidated leave, the text is blanked and the operand is left
			// unchanged.
			if (_IDataItemValidation.IsUnValidatedLeaveOK(this))
			{
				txtDataItem.Text = string.Empty;
				return;
			}

			txtDataItem.Text = txtDataItem.Text.Trim();

			if (txtDataItem.Text == _LastText)
				return;

			txtDataItem.Text = txtDataItem.Text.Trim();

			// Erasing a previously non-empty value unassigns the operand by setting index -1; no
			// callback is made and the baseline keeps the old text.
			if (txtDataItem.Text == string.Empty && _LastText != string.Empty)
			{
				_Operand.LogicalIndex = -1;
			}
			else
			{
				int numberToParse;
				DataItem projectDataItem;

				// Tries in order a lookup of the text for the operand's type, a bare integer taken
				// as the index, then the localized type prefix with a dash and number. Each
				// failure shows a message, sets the index to -1, refocuses the box and returns
				// with the entry invalid.
				if ((projectDataItem = _Host.Project.GetDataItem(_Operand.DiType, txtDataItem.Text)) != null)
				{
					_Operand.LogicalIndex = projectDataItem.LogicalIndex;
				}
				else if (int.TryParse(txtDataItem.Text, System.Globalization.NumberStyles.Integer,
					System.Globalization.NumberFormatInfo.InvariantInfo, out numberToParse))
				{
					// Typing 12 sets index 12; if GetDataItem then finds no item for the operand,
					// the index is reset to -1.
					_Operand.LogicalIndex = numberToParse;
					projectDataItem = _Host.Project.GetDataItem(_Operand);

					if (projectDataItem == null)
					{
						MessageBox.Show
						(
							string.Format(
								FlowChart_Resources.Error_BlockEdit_InvalidIndex,
								App.DINameLocalized[_Operand.DiType],
								_Operand.LogicalID),
							FlowChart_Resources.MsgBox_EnterDataItem,
							MessageBoxButtons.OK,
							MessageBoxIcon.Exclamation
						);
						_Operand.LogicalIndex = -1;
						txtDataItem.Focus();
						return;
					}
				}
				else if (txtDataItem.Text.ToUpper().StartsWith(App.DIPrefixLocalized[_Operand.DiType]))
				{
					// The prefix is compared against the upper-cased text and the number is
					// whatever follows the first dash, so prefix, dash, 7 gives index 7; a missing
					// dash or a non-numeric tail is rejected.
					int dashPosition = txtDataItem.Text.IndexOf('-');
					if ((dashPosition == -1 || dashPosition == this.Text.Length) ||
						!int.TryParse(txtDataItem.Text.Substring(dashPosition + 1), System.Globalization.NumberStyles.Integer,
						System.Globalization.NumberFormatInfo.InvariantInfo, out numberToParse))
					{
						MessageBox.Show
						(
							string.Format(
								FlowChart_Resources.Error_BlockEdit_InvalidDataItem,
								App.DINameLocalized[_Operand.DiType],
								_Operand.LogicalID),
							FlowChart_Resources.MsgBox_EnterDataItem,
							MessageBoxButtons.OK,
							MessageBoxIcon.Exclamation
						);
						_Operand.LogicalIndex = -1;
						txtDataItem.Focus();
						return;
					}

					_Operand.LogicalIndex = numberToParse;
					projectDataItem = _Host.Project.GetDataItem(_Operand);

					if (projectDataItem == null)
					{
						MessageBox.Show
						(
							string.Format(
								FlowChart_Resources.Error_BlockEdit_InvalidDataItem,
								App.DINameLocalized[_Operand.DiType],
								_Operand.LogicalID),
							FlowChart_Resources.MsgBox_EnterDataItem,
							MessageBoxButtons.OK,
							MessageBoxIcon.Exclamation
						);
						_Operand.LogicalIndex = -1;
						txtDataItem.Focus();
						return;
					}
				}
				else
				{
					MessageBox.Show
					(
						string.Format(
							FlowChart_Resources.Error_BlockEdit_InvalidDataItem,
							App.DINameLocalized[_Operand.DiType],
							_Operand.LogicalID),
						FlowChart_Resources.MsgBox_EnterDataItem,
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation
					);
					_Operand.LogicalIndex = -1;
					txtDataItem.Focus();
					return;
				}

				// Read-only items are rejected here only when ShowReadOnly is false.
				if (App.IsReadOnly(projectDataItem.Attributes) && !_ShowReadOnly)
				{
					MessageBox.Show
					(
						string.Format(
							FlowChart_Resources.Error_BlockEdit_ReadOnly,
							projectDataItem.Logical_ID,
							projectDataItem.TagName),
						FlowChart_Resources.MsgBox_EnterDataItem,
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation
					);
					_Operand.LogicalIndex = -1;
					txtDataItem.Focus();
					return;
				}

				// Success: the ID and quoted tag become the new baseline, the item's sub-type is
				// copied to the operand, and the host is notified.
				txtDataItem.Text = string.Format("{0} \"{1}\"", _Operand.LogicalID, projectDataItem.TagName);
				_LastText = txtDataItem.Text;

				_Operand.DiSubType = projectDataItem.SubType;
				if (_Operand.DiSubType == DISubTypes.Unconfigured)
				{
					lblSubType.Visible = false;
				}
				else
				{
					lblSubType.Visible = _ShowSubTypeLabel;

					if (_Operand.DiType == DITypes.CV_Real && _Operand.DiSubType == DISubTypes.Integer)
						lblSubType.Text = App.SubTypeNameLocalized[DISubTypes.SetToCost];
					else
						lblSubType.Text = App.SubTypeNameLocalized[_Operand.DiSubType];
				}
				_TextEntryValid = true;
				_IDataItemValidation.ValidatedLeave_Callback(this);
			}
		}


		private void txtDataItem_TextChanged(object sender, EventArgs e)
		{
			// Only changes made while the box lacks focus, that is programmatic ones, move the
			// baseline; user typing does not, so a leave can detect an edit.
			if (!txtDataItem.ContainsFocus)
				_LastText = txtDataItem.Text;
		}


		private void txtDataItem_EnabledChanged(object sender, EventArgs e)
		{
			// Mirrors this control's Enabled state, not the text box's own, onto the label, the
			// button and, when shown, the sub-type label.
			lblDataItem.Enabled = this.Enabled;
			if (_ShowSubTypeLabel)
				lblSubType.Enabled = this.Enabled;
			btnFind.Enabled = this.Enabled;
		}


		private void txtDataItem_VisibleChanged(object sender, EventArgs e)
		{
			// Mirrors this control's visibility onto the label and, when shown, the sub-type
			// label.
			lblDataItem.Visible = this.Visible;
			if (_ShowSubTypeLabel)
				lblSubType.Visible = this.Visible;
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
		/// Designer layout; the constructor re-aligns btnFind to the text box and blanks
		/// lblSubType's design-time text.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnFind = new System.Windows.Forms.Button();
			this.lblDataItem = new System.Windows.Forms.Label();
			this.txtDataItem = new System.Windows.Forms.TextBox();
			this.lblSubType = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnFind
			// 
			this.btnFind.BackColor = System.Drawing.Color.LightSteelBlue;
			this.btnFind.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnFind.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnFind.Location = new System.Drawing.Point(295, 16);
			this.btnFind.Name = "btnFind";
			this.btnFind.Size = new System.Drawing.Size(16, 19);
			this.btnFind.TabIndex = 15;
			this.btnFind.TabStop = false;
			this.btnFind.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnFind.UseVisualStyleBackColor = false;
			this.btnFind.Paint += new System.Windows.Forms.PaintEventHandler(this.btnFind_Paint);
			this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
			// 
			// lblDataItem
			// 
			this.lblDataItem.AutoSize = true;
			this.lblDataItem.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblDataItem.Location = new System.Drawing.Point(0, 0);
			this.lblDataItem.Name = "lblDataItem";
			this.lblDataItem.Size = new System.Drawing.Size(60, 13);
			this.lblDataItem.TabIndex = 16;
			this.lblDataItem.Text = "lblDataItem";
			// 
			// txtDataItem
			// 
			this.txtDataItem.Location = new System.Drawing.Point(0, 16);
			this.txtDataItem.Name = "txtDataItem";
			this.txtDataItem.Size = new System.Drawing.Size(296, 20);
			this.txtDataItem.TabIndex = 17;
			this.txtDataItem.VisibleChanged += new System.EventHandler(this.txtDataItem_VisibleChanged);
			this.txtDataItem.TextChanged += new System.EventHandler(this.txtDataItem_TextChanged);
			this.txtDataItem.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDataItem_KeyDown);
			this.txtDataItem.Leave += new System.EventHandler(this.txtDataItem_Leave);
			this.txtDataItem.EnabledChanged += new System.EventHandler(this.txtDataItem_EnabledChanged);
			// 
			// lblSubType
			// 
			this.lblSubType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSubType.Location = new System.Drawing.Point(207, 39);
			this.lblSubType.Name = "lblSubType";
			this.lblSubType.Size = new System.Drawing.Size(85, 15);
			this.lblSubType.TabIndex = 18;
			this.lblSubType.Text = "Day of Week";
			this.lblSubType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// DIEntryControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblSubType);
			this.Controls.Add(this.txtDataItem);
			this.Controls.Add(this.btnFind);
			this.Controls.Add(this.lblDataItem);
			this.Name = "DIEntryControl";
			this.Size = new System.Drawing.Size(313, 54);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

	}
}
