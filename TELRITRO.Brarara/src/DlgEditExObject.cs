/*
 * Lets the user choose which object chart a block calls and map a data item to each of that
 * chart's parameters. All edits go to a parsed copy of the block's expression, not to the block.
 * Setup parses the block string, lists the charts that match the block's chart type and builds the
 * parameter list. Choosing a chart resets the copy and rebuilds that list, and choosing a
 * parameter hands its operand to the entry control. OK, View Chart, View Info and a plain close
 * share one validate-then-write step, and the caller reads Result and Action afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Edits an object block (ExAction, ExTest, ExStart, ExRestart, ExStop, ExAbort): the object
	/// chart it calls, chosen among the project's object charts of the block's chart type, and the
	/// data item passed for each parameter of that chart. The block's expression string is written
	/// only when OK (or View Chart / View Info) is pressed or the user agrees to save on close.
	/// Action tells the caller what to open after an OK.
	/// </summary>
	internal sealed class DlgEditExObject : Form, IDataItemValidation
	{
		public enum ObjectAction
		{
			None,
			ViewChart,
			ViewInfo
		}

		#region Data
		/// <summary>
		/// Stays Cancel unless OK, or a Yes to the save prompt on close, sets it; the caller reads
		/// it through Result.
		/// </summary>
		private DialogResult _Result = DialogResult.Cancel;
		private ObjectAction _Action = ObjectAction.None;

		FrmMain _Host;
		FrmFlowChartEditor _FlowChartEditor;
		BlockBase _Block;
		ExObjectExpression _Expression;
		/// <summary>
		/// Kept in step with cboObject.Items: entry i here is the chart shown at combo index i, so
		/// the combo's selected index finds the chart.
		/// </summary>
		readonly List<FlowChart> _Charts = new List<FlowChart>();

		/// <summary>
		/// OK and Cancel clear this before calling Close. Close also raises FormClosing, so the
		/// handler then skips its save prompt for them.
		/// </summary>
		private bool _CheckSaveOnCancel = true;
		/// <summary>
		/// The block string as it was at Setup, compared by HasChanges.
		/// </summary>
		private string _StartingExpressionStr;

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Form Controls
		private TabControl tabControl;
		private TabPage tabExpression;
		private TabPage tabProperties;
		private Label lblObject;
		private ComboBox cboObject;
		private Label lblParameters;
		private ListBox lstParameters;
		private DIEntryControl diEntryParam;
		private Button btnViewChart;
		private Button btnViewInfo;
		private PropertiesUI userPropertiesUI;
		private Button btnOK;
		private Button btnCancel;
		#endregion

		#region IDataItemValidation interface callbacks

		/// <summary>
		/// Leaving the parameter entry before it validates is allowed for Cancel, for another
		/// parameter and for another object.
		/// </summary>
		bool IDataItemValidation.IsUnValidatedLeaveOK(Control sender)
		{
			return ActiveControl == btnCancel || ActiveControl == lstParameters || ActiveControl == cboObject;
		}

		void IDataItemValidation.OK_Click_Callback(object sender, EventArgs e)
		{
			// The entry control's OK request takes the same path as the OK button and leaves
			// Action as it is.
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

		public ObjectAction Action
		{
			get { return _Action; }
		}

		public bool HasChanges
		{
			// The block string changes only when OK or a Yes on close writes it, so while the
			// dialog is open only property edits make this true.
			get { return (_Block.ExpressionStr != _StartingExpressionStr) || userPropertiesUI.HasChanges; }
		}

		public DlgEditExObject()
		{
			InitializeComponent();
			diEntryParam.IgnoreSubType = true;
		}

		/// <summary>
		/// Only blocks with an object expression are accepted. Online the dialog is view only:
		/// the object and parameters and OK are disabled and Cancel reads Close; View Chart and
		/// View Info still work.
		/// </summary>
		public void Setup(FrmMain host, FrmFlowChartEditor editor, BlockBase block, EditDialogTab tab)
		{
			if (!(block.ExpressionObj is ExObjectExpression))
				throw new Exception("DlgEditExObject.Setup - Incorrect block type passed to dialog.");

			_Host = host;
			_FlowChartEditor = editor;
			_Block = block;
			// Edits go to this parsed copy; the block keeps its string until a save writes
			// ExpressionToString back.
			_Expression = new ExObjectExpression(_Block);
			_StartingExpressionStr = block.ExpressionStr;

			if (!_Expression.StringToExpression(_Block.ExpressionStr))
				throw new Exception("DlgEditExObject.Setup: Invalid Object Expression String Encountered!");

			// The block's type decides which object charts it can call.
			FlowChart current = _Expression.ObjectChart;
			_Charts.Clear();
			cboObject.Items.Clear();
			foreach (FlowChart chart in _Block.FlowChart.Project.ObjectCharts)
			{
				// ObjectChartType None means no filter, so every object chart is listed.
				if (_Expression.ObjectChartType != ChartTypes.None && chart.Type != _Expression.ObjectChartType)
					continue;

				_Charts.Add(chart);
				cboObject.Items.Add(chart.Name);
				// If no listed chart matches the current one, nothing is selected and the combo
				// starts empty.
				if (chart == current)
					cboObject.SelectedIndex = cboObject.Items.Count - 1;
			}

			diEntryParam.Setup(host, this, null, false);
			userPropertiesUI.Setup(host, block, _FlowChartEditor, this);
			FillParameters();

			if (tab == EditDialogTab.Expression)
				tabControl.SelectTab("tabExpression");
			else
				tabControl.SelectTab("tabProperties");

			// Online these stay disabled; the view buttons keep the state FillParameters gave
			// them.
			cboObject.Enabled = !App.OnLine;
			lstParameters.Enabled = !App.OnLine;

			if (!App.OnLine)
				return;

			btnOK.Enabled = false;
			btnCancel.Text = Nano_Resources.Close;
		}

		/// <summary>
		/// Lists the parameters of the chosen object; the entry edits the selected one.
		/// </summary>
		private void FillParameters()
		{
			lstParameters.Items.Clear();
			foreach (ParamMapping mapping in _Expression.BlockParamMap)
				lstParameters.Items.Add(mapping.Parameter.Logical_ID);

			// The entry stays disabled until a parameter is selected, so with no parameters it
			// remains off.
			diEntryParam.Enabled = false;
			diEntryParam.ClearText();

			bool hasChart = _Expression.ObjectChart != null;
			btnViewChart.Enabled = hasChart;
			btnViewInfo.Enabled = hasChart;

			// Selecting row 0 raises lstParameters_SelectedIndexChanged, which loads that
			// parameter into the entry.
			if (lstParameters.Items.Count > 0)
				lstParameters.SelectedIndex = 0;
		}

		private void cboObject_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// The index is valid because _Charts and the combo items were filled in the same
			// order.
			FlowChart chart = _Charts[cboObject.SelectedIndex];
			// Picking the chart already in use keeps its existing parameter mappings.
			if (chart == _Expression.ObjectChart)
				return;

			_Expression.Reset(chart);
			// Runs after Reset so the list and entry show the parameter map as Reset left it.
			FillParameters();
		}

		/// <summary>
		/// An unmapped parameter gets an operand of the parameter's type, with no item yet.
		/// </summary>
		private void lstParameters_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstParameters.SelectedIndex < 0)
				return;

			// Rows were added in BlockParamMap order, so the row index is also the map index.
			ParamMapping mapping = _Expression.BlockParamMap[lstParameters.SelectedIndex];
			if (mapping.Operand.DiType == DITypes.None)
			{
				mapping.Operand.DiType = mapping.Parameter.DiType;
				// -1 marks a typed operand with no data item. If the user only clicks through a
				// parameter without picking an item, ClearUnmappedOperands turns it back into an
				// unmapped one.
				mapping.Operand.LogicalIndex = -1;
			}

			diEntryParam.LabelText = mapping.Parameter.Logical_ID;
			diEntryParam.SetOperand(mapping.Operand);
			diEntryParam.ResetText();
			diEntryParam.Enabled = !App.OnLine;
		}

		/// <summary>
		/// Operands that were given a type but no item are unmapped again before the expression
		/// is checked or written.
		/// </summary>
		private void ClearUnmappedOperands()
		{
			// Without this step, a parameter that was only selected would reach IsValid as a typed
			// operand with no item.
			foreach (ParamMapping mapping in _Expression.BlockParamMap)
			{
				if (mapping.Operand.LogicalIndex == -1)
					mapping.Operand.Clear();
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Online nothing is checked or written, but the dialog still closes with OK, so a View
			// Chart or View Info choice reaches the caller.
			if (!App.OnLine)
			{
				ClearUnmappedOperands();
				this._Expression.Errors.ResetErrors();
				if (this._Expression.IsValid() == false)
				{
					this.tabControl.SelectTab("tabExpression");

					MessageBox.Show(App.ErrorListToMsgBox(this._Expression.Errors), FlowChart_Resources.MsgBox_EditExObject, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					// A View Chart or View Info click that fails validation leaves no pending
					// action.
					_Action = ObjectAction.None;
					return;
				}
				this._Block.ExpressionStr = this._Expression.ExpressionToString();

				this.userPropertiesUI.SaveChanges();
			}

			this._CheckSaveOnCancel = false;
			this._Result = DialogResult.OK;
			this.Close();
		}

		private void btnViewChart_Click(object sender, EventArgs e)
		{
			// Action is set before the OK path runs, and that path clears it again if validation
			// fails.
			_Action = ObjectAction.ViewChart;
			btnOK_Click(sender, e);
		}

		private void btnViewInfo_Click(object sender, EventArgs e)
		{
			_Action = ObjectAction.ViewInfo;
			btnOK_Click(sender, e);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this._CheckSaveOnCancel = false;
			this._Result = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Closing by any way other than the buttons ends here. An invalid expression is dropped
		/// without a prompt. A valid one that differs from the block, or pending property changes,
		/// asks whether to save; Yes saves and reports OK.
		/// </summary>
		private void DlgEditExObject_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this._CheckSaveOnCancel == false)
				return;

			// Same clean-up and check as OK, so the comparison below uses the string OK would have
			// written.
			ClearUnmappedOperands();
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
					FlowChart_Resources.MsgBox_EditExObject, MessageBoxButtons.YesNo,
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
			// The expression copy is disposed even when disposing is false; _Expression is still
			// null if Setup never ran.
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
		/// diEntryParam starts with no operand; lstParameters_SelectedIndexChanged gives it one for
		/// each selected parameter.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabExpression = new System.Windows.Forms.TabPage();
			this.lblObject = new System.Windows.Forms.Label();
			this.cboObject = new System.Windows.Forms.ComboBox();
			this.lblParameters = new System.Windows.Forms.Label();
			this.lstParameters = new System.Windows.Forms.ListBox();
			this.diEntryParam = new TELRITRO.Brarara.DIEntryControl();
			this.btnViewChart = new System.Windows.Forms.Button();
			this.btnViewInfo = new System.Windows.Forms.Button();
			this.tabProperties = new System.Windows.Forms.TabPage();
			this.userPropertiesUI = new TELRITRO.Brarara.PropertiesUI();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tabExpression.SuspendLayout();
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
			this.tabExpression.Controls.Add(this.lblObject);
			this.tabExpression.Controls.Add(this.cboObject);
			this.tabExpression.Controls.Add(this.lblParameters);
			this.tabExpression.Controls.Add(this.lstParameters);
			this.tabExpression.Controls.Add(this.diEntryParam);
			this.tabExpression.Controls.Add(this.btnViewChart);
			this.tabExpression.Controls.Add(this.btnViewInfo);
			this.tabExpression.Location = new System.Drawing.Point(4, 22);
			this.tabExpression.Name = "tabExpression";
			this.tabExpression.Padding = new System.Windows.Forms.Padding(3);
			this.tabExpression.Size = new System.Drawing.Size(468, 330);
			this.tabExpression.TabIndex = 0;
			this.tabExpression.Text = "Expression";
			this.tabExpression.UseVisualStyleBackColor = true;
			//
			// lblObject
			//
			this.lblObject.AutoSize = true;
			this.lblObject.Location = new System.Drawing.Point(12, 12);
			this.lblObject.Name = "lblObject";
			this.lblObject.Size = new System.Drawing.Size(38, 13);
			this.lblObject.TabIndex = 0;
			this.lblObject.Text = "Object";
			//
			// cboObject
			//
			this.cboObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboObject.FormattingEnabled = true;
			this.cboObject.Location = new System.Drawing.Point(12, 30);
			this.cboObject.Name = "cboObject";
			this.cboObject.Size = new System.Drawing.Size(300, 21);
			this.cboObject.TabIndex = 1;
			this.cboObject.SelectionChangeCommitted += new System.EventHandler(this.cboObject_SelectionChangeCommitted);
			//
			// lblParameters
			//
			this.lblParameters.AutoSize = true;
			this.lblParameters.Location = new System.Drawing.Point(12, 65);
			this.lblParameters.Name = "lblParameters";
			this.lblParameters.Size = new System.Drawing.Size(60, 13);
			this.lblParameters.TabIndex = 2;
			this.lblParameters.Text = "Parameters";
			//
			// lstParameters
			//
			this.lstParameters.FormattingEnabled = true;
			this.lstParameters.Location = new System.Drawing.Point(12, 83);
			this.lstParameters.Name = "lstParameters";
			this.lstParameters.Size = new System.Drawing.Size(300, 134);
			this.lstParameters.TabIndex = 3;
			this.lstParameters.SelectedIndexChanged += new System.EventHandler(this.lstParameters_SelectedIndexChanged);
			//
			// diEntryParam
			//
			this.diEntryParam.DIEOperand = null;
			this.diEntryParam.IgnoreSubType = true;
			this.diEntryParam.IncludeSubtypeNone = true;
			this.diEntryParam.IncludeSubtypeUnconfigured = true;
			this.diEntryParam.LabelText = FlowChart_Resources.BlockText_DataItem;
			this.diEntryParam.Location = new System.Drawing.Point(12, 228);
			this.diEntryParam.Name = "diEntryParam";
			this.diEntryParam.ShowReadOnly = true;
			this.diEntryParam.ShowSubTypeInFind = false;
			this.diEntryParam.ShowSubTypeLabel = false;
			this.diEntryParam.Size = new System.Drawing.Size(313, 54);
			this.diEntryParam.SubTypeList = null;
			this.diEntryParam.TabIndex = 4;
			//
			// btnViewChart
			//
			this.btnViewChart.Location = new System.Drawing.Point(340, 28);
			this.btnViewChart.Name = "btnViewChart";
			this.btnViewChart.Size = new System.Drawing.Size(110, 23);
			this.btnViewChart.TabIndex = 5;
			this.btnViewChart.Text = "View Chart";
			this.btnViewChart.UseVisualStyleBackColor = true;
			this.btnViewChart.Click += new System.EventHandler(this.btnViewChart_Click);
			//
			// btnViewInfo
			//
			this.btnViewInfo.Location = new System.Drawing.Point(340, 57);
			this.btnViewInfo.Name = "btnViewInfo";
			this.btnViewInfo.Size = new System.Drawing.Size(110, 23);
			this.btnViewInfo.TabIndex = 6;
			this.btnViewInfo.Text = "View Info";
			this.btnViewInfo.UseVisualStyleBackColor = true;
			this.btnViewInfo.Click += new System.EventHandler(this.btnViewInfo_Click);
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
			// DlgEditExObject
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
			this.Name = "DlgEditExObject";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = FlowChart_Resources.MsgBox_EditExObject;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgEditExObject_FormClosing);
			this.tabControl.ResumeLayout(false);
			this.tabExpression.ResumeLayout(false);
			this.tabExpression.PerformLayout();
			this.tabProperties.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
