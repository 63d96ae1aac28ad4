/*
 * Lets the user set how long a wait block waits, working on a parsed copy of the block's
 * expression. The copy has a single wait-time operand, which both the constant entry panel and the
 * data item entry edit. Setup parses the block and hands that operand to both controls. Load then
 * picks the radio button from the operand's type and subtype. Each radio change runs ShowWaitTime,
 * which rewrites the operand for the chosen kind and shows one of the two controls. OK and closing
 * validate the copy and write its string back to the block.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Edits the wait time of a wait block: a constant in seconds (S.mmm), a constant in
	/// hours:minutes:seconds, or a register. The block's expression string is written only when OK
	/// is pressed or the user agrees to save on close.
	/// </summary>
	internal sealed class DlgEditWait : Form, IDataItemValidation
	{
		#region Data
		/// <summary>
		/// Stays Cancel unless OK, or a Yes when closing, sets it.
		/// </summary>
		private DialogResult _Result = DialogResult.Cancel;

		FrmMain _Host;
		FrmFlowChartEditor _FlowChartEditor;
		BlockBase _Block;
		/// <summary>
		/// The parsed copy the dialog edits; its WaitTimeOperand is the one object both entry
		/// controls change.
		/// </summary>
		WaitExpression _Expression;

		/// <summary>
		/// OK and Cancel clear this before calling Close. Close also raises FormClosing, so the
		/// handler does not prompt for them.
		/// </summary>
		private bool _CheckSaveOnCancel = true;
		/// <summary>
		/// The block string as it was at Setup, used by HasChanges.
		/// </summary>
		private string _StartingExpressionStr;

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Form Controls
		private TabControl tabControl;
		private TabPage tabExpression;
		private TabPage tabProperties;
		private GroupBox grpWaitTime;
		private RadioButton rbSeconds;
		private RadioButton rbHMS;
		private RadioButton rbRegister;
		private ConstantEntryPanel constantEntry;
		private DIEntryControl diEntry;
		private PropertiesUI userPropertiesUI;
		private Button btnOK;
		private Button btnCancel;
		#endregion

		#region IDataItemValidation interface callbacks

		/// <summary>
		/// Leaving an entry before it validates is allowed only for Cancel or for another kind of
		/// wait time, which replaces the value anyway.
		/// </summary>
		bool IDataItemValidation.IsUnValidatedLeaveOK(Control sender)
		{
			return ActiveControl == btnCancel || ActiveControl is RadioButton;
		}

		void IDataItemValidation.OK_Click_Callback(object sender, EventArgs e)
		{
			btnOK_Click(sender, e);
		}

		void IDataItemValidation.ValidatedLeave_Callback(object sender)
		{
		}
		#endregion

		public DialogResult Result
		{
			get { return _Result; }
		}

		public DlgEditWait()
		{
			InitializeComponent();
			diEntry.IgnoreSubType = true;
		}

		/// <summary>
		/// Only wait blocks are accepted. Online the dialog is view only: the wait time and OK are
		/// disabled and Cancel reads Close.
		/// </summary>
		public void Setup(FrmMain host, FrmFlowChartEditor editor, BlockBase block, EditDialogTab tab)
		{
			if (!(block is WaitBlock))
				throw new Exception("DlgEditWait.Setup - Incorrect block type passed to dialog.");

			_Host = host;
			_FlowChartEditor = editor;
			_Block = block;
			_Expression = new WaitExpression(_Block);
			_StartingExpressionStr = block.ExpressionStr;

			if (!_Expression.StringToExpression(_Block.ExpressionStr))
				throw new Exception("DlgEditWait.Setup: Invalid Wait Expression String Encountered!");

			// Only one of these two controls is visible at a time; ShowWaitTime decides which.
			constantEntry.Setup(host, _Expression.WaitTimeOperand, this);
			diEntry.Setup(host, this, _Expression.WaitTimeOperand, false);
			userPropertiesUI.Setup(host, block, _FlowChartEditor, this);

			if (tab == EditDialogTab.Expression)
				tabControl.SelectTab("tabExpression");
			else
				tabControl.SelectTab("tabProperties");

			// Online the radio buttons and both entries, all inside this group, stay disabled.
			grpWaitTime.Enabled = !App.OnLine;

			if (!App.OnLine)
				return;

			btnOK.Enabled = false;
			btnCancel.Text = Nano_Resources.Close;
		}

		/// <summary>
		/// Selects the kind of the stored wait time. An integer constant (what an empty string
		/// parses to) is shown as seconds.
		/// </summary>
		private void DlgEditWait_Load(object sender, EventArgs e)
		{
			this._Result = DialogResult.Cancel;

			ExpressionOperand operand = _Expression.WaitTimeOperand;
			if (operand.DiType == DITypes.GlobalRegister)
				rbRegister.Checked = true;
			else if (operand.DiSubType == DISubTypes.HrsMinSec)
				rbHMS.Checked = true;
			else
				rbSeconds.Checked = true;

			// Setting Checked raises rbWaitKind_CheckedChanged only if the button was not already
			// checked; this call covers the case where no event fired.
			ShowWaitTime();
		}

		/// <summary>
		/// Turns the operand into the chosen kind of wait time, starting from zero or from no
		/// register when the kind changes, and shows the matching entry control.
		/// </summary>
		private void ShowWaitTime()
		{
			ExpressionOperand operand = _Expression.WaitTimeOperand;

			if (rbRegister.Checked)
			{
				// An operand that is already a register keeps its item, so reopening a register
				// wait shows the stored register.
				if (operand.DiType != DITypes.GlobalRegister)
				{
					operand.DiType = DITypes.GlobalRegister;
					operand.LogicalIndex = -1;
				}
				constantEntry.Visible = false;
				diEntry.Visible = true;
				diEntry.ResetText();
			}
			else
			{
				DISubTypes subType = rbHMS.Checked ? DISubTypes.HrsMinSec : DISubTypes.MSec;
				// Example: going from seconds (MSec) to H:M:S changes the subtype, so the value
				// restarts at 00:00:00. Reselecting the kind already stored keeps the typed value.
				if (operand.DiType != DITypes.Constant || operand.DiSubType != subType)
				{
					operand.DiType = DITypes.Constant;
					operand.DiSubType = subType;
					operand.LogicalIndex = -1;
					operand.FormattedValue = rbHMS.Checked ? "00:00:00" : "0";
					// Clears errors recorded against the value that was just replaced.
					_Expression.Errors.ResetErrors();
				}
				diEntry.Visible = false;
				constantEntry.Visible = true;
				constantEntry.ResetValue();
			}
		}

		private void rbWaitKind_CheckedChanged(object sender, EventArgs e)
		{
			// Each change raises this for the button turned off and the one turned on; only the
			// second is acted on.
			if (((RadioButton)sender).Checked && _Expression != null)
				ShowWaitTime();
		}

		public bool HasChanges()
		{
			// The block string changes only on OK or a Yes when closing, so while the dialog is
			// open only property edits count.
			return (_Block.ExpressionStr != _StartingExpressionStr) || userPropertiesUI.HasChanges;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Errors are reset first, so the message lists only what this IsValid call reports.
			this._Expression.Errors.ResetErrors();
			if (this._Expression.IsValid() == false)
			{
				this.tabControl.SelectTab("tabExpression");

				MessageBox.Show(App.ErrorListToMsgBox(this._Expression.Errors), FlowChart_Resources.MsgBox_EditWait, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// The dialog stays open and the block keeps its string.
				return;
			}
			this._Block.ExpressionStr = this._Expression.ExpressionToString();

			this.userPropertiesUI.SaveChanges();

			this._CheckSaveOnCancel = false;
			this._Result = DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this._CheckSaveOnCancel = false;
			this._Result = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Closing by any way other than OK or Cancel ends here. An invalid wait time is dropped
		/// without a prompt. A valid one that differs from the block, or pending property changes,
		/// asks whether to save; Yes saves and reports OK.
		/// </summary>
		private void DlgEditWait_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this._CheckSaveOnCancel == false)
				return;

			// Same check as OK; an invalid value is never offered for saving.
			this._Expression.Errors.ResetErrors();
			if (this._Expression.IsValid() == false)
			{
				this._Result = DialogResult.Cancel;
				return;
			}

			if ((_Block.ExpressionStr != this._Expression.ExpressionToString())
				|| (userPropertiesUI.HasChanges))
			{
				DialogResult result = MessageBox.Show(
					FlowChart_Resources.DialogClose_OKToClose,
					FlowChart_Resources.MsgBox_EditWait, MessageBoxButtons.YesNo,
					MessageBoxIcon.Warning);

				if (result == DialogResult.Yes)
				{
					_Block.ExpressionStr = this._Expression.ExpressionToString();
					userPropertiesUI.SaveChanges();
					this._Result = DialogResult.OK;
					return;
				}
			}
			this._Result = DialogResult.Cancel;
		}

		protected override void Dispose(bool disposing)
		{
			// Disposed even when disposing is false; still null if Setup never ran.
			if (_Expression != null)
				_Expression.Dispose();

			if (disposing && this.components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer Generated Code
		/// <summary>
		/// diEntry and constantEntry share one location, and ShowWaitTime keeps only one of them
		/// visible.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabExpression = new System.Windows.Forms.TabPage();
			this.grpWaitTime = new System.Windows.Forms.GroupBox();
			this.rbSeconds = new System.Windows.Forms.RadioButton();
			this.rbHMS = new System.Windows.Forms.RadioButton();
			this.rbRegister = new System.Windows.Forms.RadioButton();
			this.constantEntry = new TELRITRO.Brarara.ConstantEntryPanel();
			this.diEntry = new TELRITRO.Brarara.DIEntryControl();
			this.tabProperties = new System.Windows.Forms.TabPage();
			this.userPropertiesUI = new TELRITRO.Brarara.PropertiesUI();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tabExpression.SuspendLayout();
			this.grpWaitTime.SuspendLayout();
			this.tabProperties.SuspendLayout();
			this.SuspendLayout();
			//
			// tabControl
			//
			this.tabControl.Controls.Add(this.tabExpression);
			this.tabControl.Controls.Add(this.tabProperties);
			this.tabControl.Location = new System.Drawing.Point(10, 10);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(476, 356);
			this.tabControl.TabIndex = 0;
			this.tabControl.TabStop = false;
			//
			// tabExpression
			//
			this.tabExpression.Controls.Add(this.grpWaitTime);
			this.tabExpression.Location = new System.Drawing.Point(4, 22);
			this.tabExpression.Name = "tabExpression";
			this.tabExpression.Padding = new System.Windows.Forms.Padding(3);
			this.tabExpression.Size = new System.Drawing.Size(468, 330);
			this.tabExpression.TabIndex = 0;
			this.tabExpression.Text = "Expression";
			this.tabExpression.UseVisualStyleBackColor = true;
			//
			// grpWaitTime
			//
			this.grpWaitTime.Controls.Add(this.rbSeconds);
			this.grpWaitTime.Controls.Add(this.rbHMS);
			this.grpWaitTime.Controls.Add(this.rbRegister);
			this.grpWaitTime.Controls.Add(this.constantEntry);
			this.grpWaitTime.Controls.Add(this.diEntry);
			this.grpWaitTime.Location = new System.Drawing.Point(6, 6);
			this.grpWaitTime.Name = "grpWaitTime";
			this.grpWaitTime.Size = new System.Drawing.Size(456, 160);
			this.grpWaitTime.TabIndex = 0;
			this.grpWaitTime.TabStop = false;
			this.grpWaitTime.Text = FlowChart_Resources.BlockTitle_Wait;
			//
			// rbSeconds
			//
			this.rbSeconds.AutoSize = true;
			this.rbSeconds.Location = new System.Drawing.Point(15, 22);
			this.rbSeconds.Name = "rbSeconds";
			this.rbSeconds.Size = new System.Drawing.Size(60, 17);
			this.rbSeconds.TabIndex = 0;
			this.rbSeconds.Text = FlowChart_Resources.FindDIDIalog_OutputFormat_MSec;
			this.rbSeconds.UseVisualStyleBackColor = true;
			this.rbSeconds.CheckedChanged += new System.EventHandler(this.rbWaitKind_CheckedChanged);
			//
			// rbHMS
			//
			this.rbHMS.AutoSize = true;
			this.rbHMS.Location = new System.Drawing.Point(130, 22);
			this.rbHMS.Name = "rbHMS";
			this.rbHMS.Size = new System.Drawing.Size(80, 17);
			this.rbHMS.TabIndex = 1;
			this.rbHMS.Text = FlowChart_Resources.FindDIDIalog_OutputFormat_HMS;
			this.rbHMS.UseVisualStyleBackColor = true;
			this.rbHMS.CheckedChanged += new System.EventHandler(this.rbWaitKind_CheckedChanged);
			//
			// rbRegister
			//
			this.rbRegister.AutoSize = true;
			this.rbRegister.Location = new System.Drawing.Point(260, 22);
			this.rbRegister.Name = "rbRegister";
			this.rbRegister.Size = new System.Drawing.Size(64, 17);
			this.rbRegister.TabIndex = 2;
			this.rbRegister.Text = "Register";
			this.rbRegister.UseVisualStyleBackColor = true;
			this.rbRegister.CheckedChanged += new System.EventHandler(this.rbWaitKind_CheckedChanged);
			//
			// constantEntry
			//
			this.constantEntry.Location = new System.Drawing.Point(15, 55);
			this.constantEntry.Name = "constantEntry";
			this.constantEntry.Size = new System.Drawing.Size(300, 45);
			this.constantEntry.TabIndex = 3;
			//
			// diEntry
			//
			this.diEntry.DIEOperand = null;
			this.diEntry.IgnoreSubType = true;
			this.diEntry.IncludeSubtypeNone = true;
			this.diEntry.IncludeSubtypeUnconfigured = true;
			this.diEntry.LabelText = FlowChart_Resources.BlockText_DataItem;
			this.diEntry.Location = new System.Drawing.Point(15, 55);
			this.diEntry.Name = "diEntry";
			this.diEntry.ShowReadOnly = true;
			this.diEntry.ShowSubTypeInFind = false;
			this.diEntry.ShowSubTypeLabel = false;
			this.diEntry.Size = new System.Drawing.Size(313, 54);
			this.diEntry.SubTypeList = null;
			this.diEntry.TabIndex = 4;
			//
			// tabProperties
			//
			this.tabProperties.Controls.Add(this.userPropertiesUI);
			this.tabProperties.Location = new System.Drawing.Point(4, 22);
			this.tabProperties.Name = "tabProperties";
			this.tabProperties.Padding = new System.Windows.Forms.Padding(3);
			this.tabProperties.Size = new System.Drawing.Size(468, 330);
			this.tabProperties.TabIndex = 1;
			this.tabProperties.Text = "Properties";
			this.tabProperties.UseVisualStyleBackColor = true;
			//
			// userPropertiesUI
			//
			this.userPropertiesUI.Location = new System.Drawing.Point(6, 6);
			this.userPropertiesUI.Name = "userPropertiesUI";
			this.userPropertiesUI.Size = new System.Drawing.Size(456, 318);
			this.userPropertiesUI.TabIndex = 0;
			//
			// btnOK
			//
			this.btnOK.Location = new System.Drawing.Point(330, 376);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// btnCancel
			//
			this.btnCancel.Location = new System.Drawing.Point(411, 376);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// DlgEditWait
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(496, 410);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgEditWait";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = FlowChart_Resources.MsgBox_EditWait;
			this.Load += new System.EventHandler(this.DlgEditWait_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgEditWait_FormClosing);
			this.tabControl.ResumeLayout(false);
			this.tabExpression.ResumeLayout(false);
			this.grpWaitTime.ResumeLayout(false);
			this.grpWaitTime.PerformLayout();
			this.tabProperties.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
