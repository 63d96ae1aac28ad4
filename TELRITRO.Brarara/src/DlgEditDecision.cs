/*
 * Runs a dialog that edits the expression of a decision or enable flowchart block, with one or two
 * tested data items joined by an operator. Setup must run before the form is shown. It builds a
 * DecisionExpression from the block, hands each item's operand to its data-item entry control and
 * fixes read-only state for online mode. Load then parses the block's expression string and fills
 * the combo boxes from the expression's tables. As the user commits type, data-item, condition and
 * operator choices, the handlers write them into that shared expression. A combo's data source is
 * bound lazily on drop-down and set to null to mark its choice as reset. OK validates the
 * expression and writes its string back to the block along with property changes, while any other
 * close asks whether to keep unsaved changes.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// The two data-item entry controls call back into the dialog through IDataItemValidation to
	/// decide whether focus may leave them and to run the leave handlers below.
	/// </summary>
	internal sealed class DlgEditDecision : Form, IDataItemValidation
	{
		#region Data
		/// <summary>
		/// Starts as Cancel and becomes OK only in btnOK_Click or when the user answers Yes to the
		/// closing prompt.
		/// </summary>
		private DialogResult _Result = DialogResult.Cancel ;

		FrmMain _Host;
		FrmFlowChartEditor _FlowChartEditor;
		BlockBase _Block;
		/// <summary>
		/// Working copy of the expression that every handler edits. Item 0 holds the operator
		/// joining it to item 1, and the block only receives the result as a string on save.
		/// </summary>
		DecisionExpression _Expression;

		/// <summary>
		/// The OK and Cancel handlers clear this so FormClosing skips the save prompt. Any other
		/// way of closing the form leaves it true.
		/// </summary>
		private bool _CheckSaveOnCancel = true;

		private bool _Type1DataSourceChanging = false;
		private bool _Condition1DataSourceChanging = false;
		private bool _Operator1DataSourceChanging = false;
		private bool _Type2DataSourceChanging = false;
		private bool _Condition2DataSourceChanging = false;

		/// <summary>
		/// Snapshot of the block's expression string taken in Setup. HasExpressionChanges compares
		/// against it, so it differs only after a save has written a new string into the block.
		/// </summary>
		private string _StartingExpressionStr;
		/// <summary>
		/// Lets OK skip validation and leave the block string untouched when the block had no
		/// expression and the user added none.
		/// </summary>
		private bool _ExpressionStartedEmpty;
		/// <summary>
		/// Each type combo gets its own DataView over the same table, so the two combos keep
		/// separate currency and selecting a type in one does not move the other.
		/// </summary>
		private DataView _TypeDataView1;
		private DataView _TypeDataView2;
		/// <summary>
		/// Read from the project configuration on load and passed to each condition-table build,
		/// except the retries in Load, which force transitions on.
		/// </summary>
		bool _AllowTransitionTests;
		/// <summary>
		/// Holds one slot per decision item: the subtype seen the last time that item's entry
		/// control was left. When the next leave finds a different subtype, the condition list is
		/// rebuilt and the chosen test is cleared. Changing or clearing the type resets the slot to
		/// Undefined.
		/// </summary>
		readonly DISubTypes[] _LastSubtype;

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Form Controls
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabExpression;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lblCondition1;
		private System.Windows.Forms.Label lblType1;
		private System.Windows.Forms.ComboBox cboCondition1;
		private System.Windows.Forms.ComboBox cboType1;
		private System.Windows.Forms.ComboBox cboOperator;
		private System.Windows.Forms.GroupBox grpItem1;
		private System.Windows.Forms.GroupBox grpItem2;
		private System.Windows.Forms.ComboBox cboType2;
		private System.Windows.Forms.Label lblCondition2;
		private System.Windows.Forms.ComboBox cboCondition2;
		private System.Windows.Forms.Label lblType2;
		private System.Windows.Forms.Button btnClear2;
		private System.Windows.Forms.GroupBox grpOperator;
		private System.Windows.Forms.Button btnClear1;
		private System.Windows.Forms.TabPage tabProperties;
		private PropertiesUI userPropertiesUI;
		private DIEntryControl diEntry2;
		private DIEntryControl diEntry1;
		#endregion
		#region IDataItemValidation interface callbacks

		/// <summary>
		/// Returns true when focus has moved to Cancel, or from an entry control to its own type
		/// combo, so the user can back out or change the type without finishing the entry. Any
		/// other destination requires validation.
		/// </summary>
		bool IDataItemValidation.IsUnValidatedLeaveOK(Control sender)
		{
			if (ActiveControl == btnCancel)
				return true;

			if (sender == this.diEntry1)
				return ActiveControl == cboType1;

			if (sender == this.diEntry2)
				return ActiveControl == cboType2;

			return false;
		}

		/// <summary>
		/// Lets an entry control trigger the same path as pressing OK.
		/// </summary>
		void IDataItemValidation.OK_Click_Callback(object sender, EventArgs e)
		{
			btnOK_Click(sender, e);
		}

		/// <summary>
		/// Runs the leave handler that matches the calling entry control, passing null event args.
		/// A sender that is neither control is ignored.
		/// </summary>
		void IDataItemValidation.ValidatedLeave_Callback(object sender)
		{
			if (sender == this.diEntry1)
				this.diEntry1_Leave(sender, null);
			else if (sender == this.diEntry2)
				this.diEntry2_Leave(sender, null);
		}
		#endregion

		public System.Windows.Forms.DialogResult Result
		{
			get { return _Result; }
		}

		#region Constructor
		public DlgEditDecision()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Set after InitializeComponent, so this overrides the false the designer assigns to
			// both controls.
			diEntry1.IgnoreSubType = true;
			diEntry2.IgnoreSubType = true;

			// Slot 0 tracks DecisionItems[0] and slot 1 tracks DecisionItems[1].
			_LastSubtype = new DISubTypes[2];
			for (int i = 0; i < _LastSubtype.Length; i++)
				_LastSubtype[i] = DISubTypes.Undefined;
		}
		/// <summary>
		/// Throws for any block that is neither a decision nor an enable block, and titles the
		/// dialog by block type. Load dereferences _Block and _Expression, so this call must come
		/// before the form is shown.
		/// </summary>
		public void Setup(FrmMain host, FrmFlowChartEditor editor, BlockBase block, EditDialogTab tab)
		{
			if (block is DecisionBlock)
				this.Text = FlowChart_Resources.BlockDlgName_DecisionBlock;
			else if (block is EnableBlock)
				this.Text = FlowChart_Resources.BlockDlgName_EnableBlock;
			else
				throw new Exception("DlgEditDecision.Setup - Incorrect block type passed to dialog.");

			_Host = host;
			_FlowChartEditor = editor ;
			_Block = block;
			_Expression = new DecisionExpression(_Block) ;
			_StartingExpressionStr = block.ExpressionStr;

			// Each entry control is given the operand of its item in _Expression, which the leave
			// handlers later read for its subtype, type and logical index.
			this.diEntry1.Setup(host, this, this._Expression.DecisionItems[0].Operand, true);
			this.diEntry2.Setup(host, this, this._Expression.DecisionItems[1].Operand, true);

			this.userPropertiesUI.Setup(host, block, _FlowChartEditor, this);

			if (tab == EditDialogTab.Expression)
				tabControl.SelectTab("tabExpression");
			else
				tabControl.SelectTab("tabProperties");

			// Only item 1 and the operator are disabled here. Item 2 and the operator group are
			// enabled or disabled by the load and selection handlers, which keep them disabled
			// when online.
			cboType1.Enabled = !App.OnLine;
			diEntry1.Enabled = !App.OnLine;
			cboCondition1.Enabled = !App.OnLine;
			btnClear1.Enabled = !App.OnLine;
			cboOperator.Enabled = !App.OnLine;

			// Offline, setup ends here. Online, OK is disabled and Cancel is relabelled Close,
			// leaving the dialog view-only.
			if (!App.OnLine)
				return;

			btnOK.Enabled = App.OnLine ? false : false;
			btnCancel.Text = Nano_Resources.Close;
		}
		#endregion

		private void EditDialog_Load(object sender, System.EventArgs e)
		{
			this._Result = System.Windows.Forms.DialogResult.Cancel;
			// Read once per load and reused by every later condition-table build.
			_AllowTransitionTests = _Block.FlowChart.Project.Configuration.BaseAllowsTransitionsEx;

			// Get the datatables for the lists
			_Expression.GetOperandTypeDataTable();
			_TypeDataView1 = new DataView(_Expression.OperandTypeDataTable);
			_TypeDataView2 = new DataView(_Expression.OperandTypeDataTable);

			_Expression.GetOperatorDataTable();

			// Parse expression
			if (!this._Expression.StringToExpression(_Block.ExpressionStr))
				throw new Exception("DlgEditDecision.EditDialogLoad: Invalid Compare Expression String Encountered!");

			// Interpret expression
			_ExpressionStartedEmpty = _Expression.IsEmpty();

			// For an empty block expression only the first type combo remains usable, so the user
			// starts building from item 1.
			if (_Block.ExpressionStr.Length == 0)
			{
				diEntry1.ResetText();
				diEntry1.Enabled = App.OnLine ? false : false;
				cboCondition1.Enabled = App.OnLine ? false : false;
				_LastSubtype[0] = DISubTypes.Undefined;

				diEntry2.ResetText();
				grpItem2.Enabled = App.OnLine ? false : false;
				grpOperator.Enabled = App.OnLine ? false : false;
				_LastSubtype[1] = DISubTypes.Undefined;
			}
			else
			{
				DataRow[] rows;
				string filter;

				// Item 1 is shown only if it has a type. Each combo's SelectedIndex is taken from
				// the matched row's Index column. For example, a type whose row holds Index 2
				// selects the third entry, so the tables must keep Index in step with the row
				// order the combo shows.
				DecisionItem item = this._Expression.DecisionItems[0];
				if (item.Operand.DiType != DITypes.None)
				{
					cboType1.DataSource = this._TypeDataView1;
					cboType1.ValueMember = "FormattedValue";
					cboType1.DisplayMember = "Display";

					// The filter matches the enum's integer value, and exactly one row must match.
					// Zero matches or duplicates throw.
					filter = string.Format("FormattedValue = {0}", ((int) item.Operand.DiType));
					rows = this._Expression.OperandTypeDataTable.Select(filter);
					if (rows.Length != 1)
						throw new Exception("DlgEditDecision.EditDialogLoad: Invalid first operand type in decision expression");

					cboType1.SelectedIndex = (int) rows[0]["Index"];
					diEntry1.ResetText();

					_Expression.GetTestConditionDataTable(0, item.Operand, _AllowTransitionTests );

					cboCondition1.DataSource = this._Expression.OperandConditionDataTable[0];
					cboCondition1.ValueMember = "FormattedValue";
					cboCondition1.DisplayMember = "Display";

					// Allow transitions option will affect the count value filter rules.
					filter = string.Format("FormattedValue = {0}", ((int) item.Condition));
					rows = _Expression.OperandConditionDataTable[0].Select(filter);
					// If the lookup still fails after the retry, the next check throws.
					if (rows.Length != 1)
					{
						// If we don't find the value, retry with allow transitions ENABLED
						// to account for invalid transition tests being saved in the block string.
						_Expression.GetTestConditionDataTable(0, item.Operand, true);
						rows = _Expression.OperandConditionDataTable[0].Select(filter);
					}
					if (rows.Length != 1)
						throw new Exception("DlgEditDecision.EditDialogLoad: Invalid first test condition in decision expression");

					// Uses the same Index convention as the type combo.
					cboCondition1.SelectedIndex = (int) rows[0]["Index"];

					_LastSubtype[0] = this._Expression.DecisionItems[0].Operand.DiSubType;

					// An operator exists only when a second term was saved, so the operator combo
					// stays unbound otherwise.
					if (item.Operator != DecisionItem.OpTypes.None)
					{
						cboOperator.DataSource = this._Expression.OperatorDataTable;
						cboOperator.ValueMember = "FormattedValue";
						cboOperator.DisplayMember = "Display";

						filter = string.Format("FormattedValue = {0}", ((int) item.Operator));
						rows = _Expression.OperatorDataTable.Select(filter);
						if (rows.Length != 1)
							throw new Exception("DlgEditDecision.EditDialogLoad: Invalid first operator in decision expression");

						cboOperator.SelectedIndex = (int) rows[0]["Index"];
					}
				}

				// Item 2 follows the same pattern, but cboCondition2 is bound only after any retry
				// has run.
				item = this._Expression.DecisionItems[1];
				if (item.Operand.DiType != DITypes.None)
				{
					cboType2.DataSource = _TypeDataView2;
					cboType2.ValueMember = "FormattedValue";
					cboType2.DisplayMember = "Display";

					filter = string.Format("FormattedValue = {0}", ((int) item.Operand.DiType));
					rows = _Expression.OperandTypeDataTable.Select(filter);
					if (rows.Length != 1)
						throw new Exception("DlgEditDecision.EditDialogLoad: Invalid second operand type in decision expression");

					cboType2.SelectedIndex = (int) rows[0]["Index"];
					diEntry2.ResetText();

					filter = string.Format("FormattedValue = {0}", ((int) item.Condition));
					_Expression.GetTestConditionDataTable(1, item.Operand, _AllowTransitionTests);
					rows = _Expression.OperandConditionDataTable[1].Select(filter);
					if (rows.Length != 1)
					{
						_Expression.GetTestConditionDataTable(1, item.Operand, true);
						rows = _Expression.OperandConditionDataTable[1].Select(filter);
					}
					if (rows.Length != 1)
						throw new Exception("DlgEditDecision.EditDialogLoad: Invalid second test condition in compare expression");

					cboCondition2.DataSource = this._Expression.OperandConditionDataTable[1];
					cboCondition2.ValueMember = "FormattedValue";
					cboCondition2.DisplayMember = "Display";

					cboCondition2.SelectedIndex = (int) rows[0]["Index"];

					// The item 2 group is enabled only offline and only when item 2 has a type.
					grpItem2.Enabled = App.OnLine ? false : true;
					_LastSubtype[1] = this._Expression.DecisionItems[1].Operand.DiSubType;
				}
			}

			cboType1.Focus();
		}

		private bool HasConnectionChanges()
		{
			// Delegates to the properties tab.
			return userPropertiesUI.HasConnectorChanges;
		}

		private bool HasCommentChanges()
		{
			return userPropertiesUI.HasBlockChanges;
		}

		private bool HasExpressionChanges()
		{
			// True only after OK or a Yes at closing has written a new string into the block.
			return _Block.ExpressionStr != _StartingExpressionStr ;
		}

		public bool HasChanges()
		{
			// Combines the saved-expression check with any unsaved or saved edits on the
			// properties tab.
			return (HasExpressionChanges() || userPropertiesUI.HasChanges);
		}

		/// <summary>
		/// Binds the type list on the first drop-down and does nothing once bound. The follow-up
		/// commit call with a null sender pushes the current selection into the expression without
		/// moving focus.
		/// </summary>
		private void cboType1_DropDown(object sender, System.EventArgs e)
		{
			if (cboType1.DataSource != null)
				return;

			_Type1DataSourceChanging = true;
			this.cboType1.DataSource = this._TypeDataView1;
			cboType1.ValueMember = "FormattedValue";
			cboType1.DisplayMember = "Display";
			_Type1DataSourceChanging = false;

			//set back to previous value
			cboType1_SelectionChangeCommitted(null,null);
			return;
		}

		/// <summary>
		/// On a real type change, this resets the operand's logical index to -1, forgets the last
		/// subtype and unbinds the condition list, so the user must pick the data item and its test
		/// again. Choosing the same type keeps them.
		/// </summary>
		private void cboType1_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			DITypes type = (DITypes) ((DataRowView) cboType1.SelectedItem)["FormattedValue"];

			if (_Expression.DecisionItems[0].Operand.DiType != type)
			{
				_Expression.DecisionItems[0].Operand.DiType = type;
				_Expression.DecisionItems[0].Operand.LogicalIndex = -1;
				_LastSubtype[0] = DISubTypes.Undefined;
				diEntry1.ResetText();
				diEntry1.Enabled = App.OnLine ? false : true;
				cboCondition1.DataSource = null;
				cboCondition1.Enabled = App.OnLine ? false : false;
			}

			// Once item 1 has a type, the operator can be chosen, unless online.
			grpOperator.Enabled = App.OnLine ? false : true;

			// A null sender marks a programmatic call from a drop-down handler, which must not
			// steal focus.
			if (sender != null)
				diEntry1.Focus();
		}

		/// <summary>
		/// When the operand still has an Undefined subtype, the user must pick one in a modal
		/// dialog. If the dialog returns Unspecified, focus goes back and the method exits before
		/// updating the last subtype. An HSC operand whose logical index 0 or 1 points at a counter
		/// configured Off is refused the same way. Only after these checks does a subtype change
		/// rebuild the test list.
		/// </summary>
		private void diEntry1_Leave(object sender, System.EventArgs e)
		{
			if (_Expression.DecisionItems[0].Operand.DiSubType == DISubTypes.Undefined)
			{
				// We will force the user to enter a sub type.
				using (DlgSelectSubType dlg = new DlgSelectSubType(_Host, _Block.FlowChart.Project,
						_Expression.DecisionItems[0].Operand, DlgSelectSubType.SubTypeOptions.All))
				{
					dlg.ShowDialog();

					if (dlg.SelectedSubType == DISubTypes.Unspecified)
					{
						this.diEntry1.Focus();
						return;
					}
					else
						this.diEntry1.ResetText();
				}
			}
			else if (_Expression.DecisionItems[0].Operand.DiType == DITypes.HSC)
			{
				// Check HSC Configuration.
				if ((_Expression.DecisionItems[0].Operand.LogicalIndex == 0 && _Block.FlowChart.Project.Configuration.HSC[0].Mode == DeviceConfig.HSCModes.Off) ||
					(_Expression.DecisionItems[0].Operand.LogicalIndex == 1 && _Block.FlowChart.Project.Configuration.HSC[1].Mode == DeviceConfig.HSCModes.Off))
				{
					// The warning text is formatted with the operand's logical index.
					MessageBox.Show(string.Format(FlowChart_Resources.Error_BlockEdit_InvalidHSC, _Expression.DecisionItems[0].Operand.LogicalIndex), FlowChart_Resources.MsgBox_EditDecision, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.diEntry1.Focus();
					return;
				}
			}

			// Update tests available
			if (_Expression.DecisionItems[0].Operand.DiSubType != _LastSubtype[0])
			{
				// A new subtype can offer different tests. For example, going from Undefined to a
				// concrete subtype rebuilds the list and sets the condition to None, so a test
				// chosen for the old subtype is not kept.
				_Expression.GetTestConditionDataTable(0, _Expression.DecisionItems[0].Operand, _AllowTransitionTests);
				cboCondition1.Enabled = App.OnLine ? false : true;
				cboCondition1.DataSource = null;
				this._Expression.DecisionItems[0].Condition = DecisionItem.TestCondition.None;
			}

			//Store this so we can check it the next time we leave this control
			_LastSubtype[0] = _Expression.DecisionItems[0].Operand.DiSubType;
		}

		private void cboCondition1_DropDown(object sender, System.EventArgs e)
		{
			// The table is rebuilt on every drop-down, even when already bound, so the list always
			// matches the operand's current subtype. Binding happens only when unbound.
			_Expression.GetTestConditionDataTable(0, _Expression.DecisionItems[0].Operand, _AllowTransitionTests);

			if (cboCondition1.DataSource == null)
			{
				this._Condition1DataSourceChanging = true;
				cboCondition1.DataSource = this._Expression.OperandConditionDataTable[0];
				cboCondition1.ValueMember = "FormattedValue";
				cboCondition1.DisplayMember = "Display";
				this._Condition1DataSourceChanging = false;

				//set back to previous value
				cboCondition1_SelectionChangeCommitted(null,null);
			}
		}

		private void cboCondition1_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			DataRowView view = (DataRowView) cboCondition1.SelectedItem;

			// For Count and HSC operands, the selected row also carries a TCFields value, which is
			// copied into the operand alongside the condition.
			this._Expression.DecisionItems[0].Condition = (DecisionItem.TestCondition) view["FormattedValue"];
			if (((DITypes) ((DataRowView) cboType1.SelectedItem)["FormattedValue"] == DITypes.Count) ||
				((DITypes) ((DataRowView) cboType1.SelectedItem)["FormattedValue"] == DITypes.HSC))
			{
				_Expression.DecisionItems[0].Operand.TCField =(TCFields) view["TCFields"];
			}

			if (sender != null)
				cboOperator.Focus();
		}

		/// <summary>
		/// Returns item 1 to having no type, no data item and no condition, and unbinds the type
		/// combo so the next drop-down rebinds it. The operator and item 2 are left as they are.
		/// </summary>
		private void btnClear1_Click(object sender, System.EventArgs e)
		{
			cboType1.DataSource = null;
			_Expression.DecisionItems[0].Operand.DiType = DITypes.None;
			_LastSubtype[0] = DISubTypes.Undefined;
			diEntry1.ResetText();
			_Expression.DecisionItems[0].Operand.LogicalIndex = -1;
			diEntry1.Enabled = false;
			cboCondition1.DataSource = null;
			cboCondition1.Enabled = false;
			_Expression.DecisionItems[0].Condition = DecisionItem.TestCondition.None;
		}

		private void cboOperator_DropDown(object sender, System.EventArgs e)
		{
			if (cboOperator.DataSource == null)
			{
				this._Operator1DataSourceChanging = true;
				cboOperator.DataSource = this._Expression.OperatorDataTable;
				cboOperator.ValueMember = "FormattedValue";
				cboOperator.DisplayMember = "Display";
				// The first drop preselects index 1 because the commit handler treats index 0 as
				// removing the second term.
				cboOperator.SelectedIndex = 1;
				this._Operator1DataSourceChanging = false;

				//set back to previous value
				cboOperator_SelectionChangeCommitted(null,null);
			}
		}

		private void cboOperator_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// Index 0 unbinds the operator and runs the item 2 clear, which also sets item 0's
			// operator to None and disables item 2.
			if (cboOperator.SelectedIndex == 0)
			{
				cboOperator.DataSource = null;
				this.btnClear2_Click(null,null);

				if (sender != null)
					cboType1.Focus();
			}
			else
			{
				_Expression.DecisionItems[0].Operator = (DecisionItem.OpTypes) ((DataRowView) cboOperator.SelectedItem)["FormattedValue"];

				// When item 2 has no type yet, its group is enabled but its entry and condition
				// stay disabled until a type is chosen.
				if (_Expression.DecisionItems[1].Operand.DiType == DITypes.None)
				{
					this.grpItem2.Enabled = App.OnLine ? false : true;
					diEntry2.Enabled = App.OnLine ? false : false;
					cboCondition2.Enabled = App.OnLine ? false : false;
				}

				if (sender != null)
					cboType2.Focus();
			}
		}

		private void cboType2_DropDown(object sender, System.EventArgs e)
		{
			// Follows the same lazy bind and silent commit pattern as the item 1 type combo.
			if (cboType2.DataSource == null)
			{
				this._Type2DataSourceChanging = true;
				cboType2.DataSource = this._TypeDataView2;
				cboType2.ValueMember = "FormattedValue";
				cboType2.DisplayMember = "Display";
				this._Type2DataSourceChanging = false;

				//set back to previous value
				cboType2_SelectionChangeCommitted(null,null);
			}
		}

		private void cboType2_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			DITypes type = (DITypes) ((DataRowView) cboType2.SelectedItem)["FormattedValue"];

			// Follows the item 1 handler, except that cboCondition2 stays enabled and the operator
			// group is left alone.
			if (_Expression.DecisionItems[1].Operand.DiType != type)
			{
				_Expression.DecisionItems[1].Operand.DiType = type;
				_Expression.DecisionItems[1].Operand.LogicalIndex = -1;
				_LastSubtype[1] = DISubTypes.Undefined;
				diEntry2.ResetText();
				diEntry2.Enabled = App.OnLine ? false : true;
				cboCondition2.DataSource = null;
			}

			if (sender != null)
				diEntry2.Focus();
		}

		/// <summary>
		/// Mirrors the item 1 leave handler. Here too the chosen test is cleared when the subtype
		/// changes.
		/// </summary>
		private void diEntry2_Leave(object sender, System.EventArgs e)
		{
			// Check Subtype
			if (_Expression.DecisionItems[1].Operand.DiSubType == DISubTypes.Undefined)
			{
				// We will force the user to enter a sub type.
				using (DlgSelectSubType dlg = new DlgSelectSubType(_Host, _Block.FlowChart.Project,
						_Expression.DecisionItems[1].Operand, DlgSelectSubType.SubTypeOptions.All))
				{
					dlg.ShowDialog();

					if (dlg.SelectedSubType == DISubTypes.Unspecified)
					{
						this.diEntry2.Focus();
						return;
					}
					else
						this.diEntry2.ResetText();
				}
			}
			else if (_Expression.DecisionItems[1].Operand.DiType == DITypes.HSC)
			{
				// Check HSC Configuration.
				if ((_Expression.DecisionItems[1].Operand.LogicalIndex == 0 && _Block.FlowChart.Project.Configuration.HSC[0].Mode == DeviceConfig.HSCModes.Off) ||
					(_Expression.DecisionItems[1].Operand.LogicalIndex == 1 && _Block.FlowChart.Project.Configuration.HSC[1].Mode == DeviceConfig.HSCModes.Off))
				{
					MessageBox.Show(string.Format(FlowChart_Resources.Error_BlockEdit_InvalidHSC, _Expression.DecisionItems[1].Operand.LogicalIndex));
					this.diEntry2.Focus();
					return;
				}
			}

			// Update tests available
			if (_Expression.DecisionItems[1].Operand.DiSubType != _LastSubtype[1])
			{
				_Expression.GetTestConditionDataTable(1, _Expression.DecisionItems[1].Operand, _AllowTransitionTests);
				cboCondition2.Enabled = App.OnLine ? false : true;
				cboCondition2.DataSource = null;
				this._Expression.DecisionItems[1].Condition = DecisionItem.TestCondition.None;
			}

			//Store this so we can check it the next time we leave this control
			_LastSubtype[1] = _Expression.DecisionItems[1].Operand.DiSubType;
		}

		private void cboCondition2_DropDown(object sender, System.EventArgs e)
		{
			// Rebuilds the table on every drop-down, the same way as the item 1 condition
			// drop-down.
			_Expression.GetTestConditionDataTable(1, _Expression.DecisionItems[1].Operand, _AllowTransitionTests);

			if (cboCondition2.DataSource == null)
			{
				this._Condition2DataSourceChanging = true;
				cboCondition2.DataSource = this._Expression.OperandConditionDataTable[1];
				cboCondition2.ValueMember = "FormattedValue";
				cboCondition2.DisplayMember = "Display";
				this._Condition2DataSourceChanging = false;

				//set back to previous value
				cboCondition2_SelectionChangeCommitted(null,null);
			}
		}

		private void cboCondition2_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			DataRowView view = (DataRowView) cboCondition2.SelectedItem;

			// Copies TCFields for Count and HSC operands, the same way as item 1, but does not
			// move focus afterward.
			_Expression.DecisionItems[1].Condition = (DecisionItem.TestCondition) view["FormattedValue"];
			if (((DITypes) ((DataRowView) cboType2.SelectedItem)["FormattedValue"] == DITypes.Count) ||
				((DITypes) ((DataRowView) cboType2.SelectedItem)["FormattedValue"] == DITypes.HSC))
				_Expression.DecisionItems[1].Operand.TCField = (TCFields) view["TCFields"];
		}

		/// <summary>
		/// Removing the second term also clears item 0's operator, since the operator only joins
		/// item 0 to item 1. The operator group stays enabled offline so a new operator can be
		/// picked.
		/// </summary>
		private void btnClear2_Click(object sender, System.EventArgs e)
		{
			cboOperator.DataSource = null;
			grpOperator.Enabled = App.OnLine ? false : true;
			_Expression.DecisionItems[0].Operator = DecisionItem.OpTypes.None;

			cboType2.DataSource = null;
			_Expression.DecisionItems[1].Operand.DiType = DITypes.None;
			_LastSubtype[1] = DISubTypes.Undefined;
			diEntry2.ResetText();
			diEntry2.Enabled = App.OnLine ? false : false;
			_Expression.DecisionItems[1].Operand.LogicalIndex = -1;
			cboCondition2.DataSource = null;
			cboCondition2.Enabled = App.OnLine ? false : false;
			_Expression.DecisionItems[1].Condition = DecisionItem.TestCondition.None;

			grpItem2.Enabled = App.OnLine ? false : false;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Clears the flag so FormClosing treats this as a plain cancel with no save prompt.
			this._CheckSaveOnCancel = false;
			this._Result = System.Windows.Forms.DialogResult.Cancel ;
			this.Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// When the block had no expression and none was entered, nothing is validated or
			// written, but property changes are still saved below.
			if ((this._ExpressionStartedEmpty == true) && (this._Expression.IsEmpty() == true))
				{}
			else
			{
				// Clears the error list before validating, so the message box shows the errors
				// from this check.
				this._Expression.Errors.ResetErrors();
				if (this._Expression.IsValid() == false)
				{
					// An invalid expression brings the expression tab forward, lists the errors
					// and keeps the dialog open.
					this.tabControl.SelectTab("tabExpression");

					MessageBox.Show(App.ErrorListToMsgBox(this._Expression.Errors), FlowChart_Resources.MsgBox_EditDecision, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				this._Block.ExpressionStr = this._Expression.ExpressionToString();
			}

			// Property-tab edits are saved on every successful OK, whether or not the expression
			// changed.
			this.userPropertiesUI.SaveChanges();

			this._CheckSaveOnCancel = false;
			this._Result = System.Windows.Forms.DialogResult.OK ;
			this.Close();
		}

		/// <summary>
		/// Runs only for closes that did not come from OK or Cancel. An invalid expression closes
		/// as Cancel without asking. Otherwise, a change to the expression or the properties brings
		/// up a Yes/No prompt, where Yes saves both and closes as OK. This handler never cancels
		/// the close.
		/// </summary>
		private void EditBlockDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this._CheckSaveOnCancel == false)
				return;

			if (this._Expression.IsValid() == false)
			{
				this._Result = System.Windows.Forms.DialogResult.Cancel ;
				return;
			}

			// Check for expression changes
			if ((_Block.ExpressionStr != this._Expression.ExpressionToString())
				|| (userPropertiesUI.HasChanges))
			{
				DialogResult result = MessageBox.Show(
					FlowChart_Resources.DialogClose_OKToClose,
					FlowChart_Resources.MsgBox_EditDecision,MessageBoxButtons.YesNo,
					MessageBoxIcon.Warning);

				if (result == DialogResult.Yes)
				{
					_Block.ExpressionStr = this._Expression.ExpressionToString();
					userPropertiesUI.SaveChanges();
					this._Result = System.Windows.Forms.DialogResult.OK ;
					return;
				}
			}
			this._Result = System.Windows.Forms.DialogResult.Cancel ;
		}

		/// <summary>
		/// The data views and the working expression are disposed before the designer components
		/// and the base form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (_TypeDataView1 != null)
				_TypeDataView1.Dispose();

			if (_TypeDataView2 != null)
				_TypeDataView2.Dispose();

			_Expression.Dispose();

			if( disposing && this.components != null )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void DlgEditDecision_HelpButtonClicked(object sender, CancelEventArgs e)
		{
			// Shows the help topic for the block type. The help button handler and F1 both use the
			// same mapping.
			if (_Block.Type == BlockTypes.Enable)
				Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_EnableBlock]);
			else
				Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_DecisionBlock]);
		}

		private void DlgEditDecision_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			if (_Block.Type == BlockTypes.Enable)
				Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_EnableBlock]);
			else
				Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_DecisionBlock]);
		}

		#region Designer Generated Code
		/// <summary>
		/// All event subscriptions for the dialog are made here. IgnoreSubType is later overridden
		/// by the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgEditDecision));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabExpression = new System.Windows.Forms.TabPage();
			this.grpOperator = new System.Windows.Forms.GroupBox();
			this.cboOperator = new System.Windows.Forms.ComboBox();
			this.grpItem2 = new System.Windows.Forms.GroupBox();
			this.cboType2 = new System.Windows.Forms.ComboBox();
			this.btnClear2 = new System.Windows.Forms.Button();
			this.lblCondition2 = new System.Windows.Forms.Label();
			this.cboCondition2 = new System.Windows.Forms.ComboBox();
			this.lblType2 = new System.Windows.Forms.Label();
			this.grpItem1 = new System.Windows.Forms.GroupBox();
			this.btnClear1 = new System.Windows.Forms.Button();
			this.cboType1 = new System.Windows.Forms.ComboBox();
			this.lblCondition1 = new System.Windows.Forms.Label();
			this.cboCondition1 = new System.Windows.Forms.ComboBox();
			this.lblType1 = new System.Windows.Forms.Label();
			this.tabProperties = new System.Windows.Forms.TabPage();
			this.userPropertiesUI = new TELRITRO.Brarara.PropertiesUI();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.diEntry2 = new DIEntryControl();
			this.diEntry1 = new DIEntryControl();
			this.tabControl.SuspendLayout();
			this.tabExpression.SuspendLayout();
			this.grpOperator.SuspendLayout();
			this.grpItem2.SuspendLayout();
			this.grpItem1.SuspendLayout();
			this.tabProperties.SuspendLayout();
			this.SuspendLayout();
			//
			// tabControl
			//
			this.tabControl.Controls.Add(this.tabExpression);
			this.tabControl.Controls.Add(this.tabProperties);
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.TabStop = false;
			//
			// tabExpression
			//
			this.tabExpression.BackColor = System.Drawing.Color.Transparent;
			this.tabExpression.Controls.Add(this.grpOperator);
			this.tabExpression.Controls.Add(this.grpItem2);
			this.tabExpression.Controls.Add(this.grpItem1);
			resources.ApplyResources(this.tabExpression, "tabExpression");
			this.tabExpression.Name = "tabExpression";
			this.tabExpression.UseVisualStyleBackColor = true;
			//
			// grpOperator
			//
			this.grpOperator.Controls.Add(this.cboOperator);
			resources.ApplyResources(this.grpOperator, "grpOperator");
			this.grpOperator.Name = "grpOperator";
			this.grpOperator.TabStop = false;
			//
			// cboOperator
			//
			this.cboOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

			this.cboOperator.FormattingEnabled = true;
			resources.ApplyResources(this.cboOperator, "cboOperator");
			this.cboOperator.Name = "cboOperator";
			this.cboOperator.SelectionChangeCommitted += new System.EventHandler(this.cboOperator_SelectionChangeCommitted);
			this.cboOperator.DropDown += new System.EventHandler(this.cboOperator_DropDown);

			//
			// grpItem2
			//
			this.grpItem2.Controls.Add(this.diEntry2);
			this.grpItem2.Controls.Add(this.cboType2);
			this.grpItem2.Controls.Add(this.btnClear2);
			this.grpItem2.Controls.Add(this.lblCondition2);
			this.grpItem2.Controls.Add(this.cboCondition2);
			this.grpItem2.Controls.Add(this.lblType2);
			resources.ApplyResources(this.grpItem2, "grpItem2");
			this.grpItem2.Name = "grpItem2";
			this.grpItem2.TabStop = false;
			//
			// cboType2
			//
			this.cboType2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboType2.FormattingEnabled = true;
			resources.ApplyResources(this.cboType2, "cboType2");
			this.cboType2.Name = "cboType2";
			this.cboType2.SelectionChangeCommitted += new System.EventHandler(this.cboType2_SelectionChangeCommitted);
			this.cboType2.DropDown += new System.EventHandler(this.cboType2_DropDown);
			//
			// btnClear2
			//
			this.btnClear2.BackColor = System.Drawing.Color.Transparent;
			this.btnClear2.Image = FlowChart_Resources.Delete;
			resources.ApplyResources(this.btnClear2, "btnClear2");
			this.btnClear2.Name = "btnClear2";
			this.btnClear2.UseVisualStyleBackColor = false;
			this.btnClear2.Click += new System.EventHandler(this.btnClear2_Click);
			//
			// lblCondition2
			//
			resources.ApplyResources(this.lblCondition2, "lblCondition2");
			this.lblCondition2.Name = "lblCondition2";
			//
			// cboCondition2
			//
			this.cboCondition2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCondition2.FormattingEnabled = true;
			resources.ApplyResources(this.cboCondition2, "cboCondition2");
			this.cboCondition2.Name = "cboCondition2";
			this.cboCondition2.SelectionChangeCommitted += new System.EventHandler(this.cboCondition2_SelectionChangeCommitted);
			this.cboCondition2.DropDown += new System.EventHandler(this.cboCondition2_DropDown);
			//
			// lblType2
			//
			resources.ApplyResources(this.lblType2, "lblType2");
			this.lblType2.Name = "lblType2";
			//
			// grpItem1
			//
			this.grpItem1.Controls.Add(this.diEntry1);
			this.grpItem1.Controls.Add(this.btnClear1);
			this.grpItem1.Controls.Add(this.cboType1);
			this.grpItem1.Controls.Add(this.lblCondition1);
			this.grpItem1.Controls.Add(this.cboCondition1);
			this.grpItem1.Controls.Add(this.lblType1);
			resources.ApplyResources(this.grpItem1, "grpItem1");
			this.grpItem1.Name = "grpItem1";
			this.grpItem1.TabStop = false;
			//
			// btnClear1
			//
			this.btnClear1.BackColor = System.Drawing.Color.Transparent;
			this.btnClear1.Image = FlowChart_Resources.Delete;
			resources.ApplyResources(this.btnClear1, "btnClear1");
			this.btnClear1.Name = "btnClear1";
			this.btnClear1.UseVisualStyleBackColor = false;
			this.btnClear1.Click += new System.EventHandler(this.btnClear1_Click);
			//
			// cboType1
			//
			this.cboType1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboType1.FormattingEnabled = true;
			resources.ApplyResources(this.cboType1, "cboType1");
			this.cboType1.Name = "cboType1";
			this.cboType1.SelectionChangeCommitted += new System.EventHandler(this.cboType1_SelectionChangeCommitted);
			this.cboType1.DropDown += new System.EventHandler(this.cboType1_DropDown);
			//
			// lblCondition1
			//
			resources.ApplyResources(this.lblCondition1, "lblCondition1");
			this.lblCondition1.Name = "lblCondition1";
			//
			// cboCondition1
			//
			this.cboCondition1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCondition1.FormattingEnabled = true;
			resources.ApplyResources(this.cboCondition1, "cboCondition1");
			this.cboCondition1.Name = "cboCondition1";
			this.cboCondition1.SelectionChangeCommitted += new System.EventHandler(this.cboCondition1_SelectionChangeCommitted);
			this.cboCondition1.DropDown += new System.EventHandler(this.cboCondition1_DropDown);

			//
			// lblType1
			//
			resources.ApplyResources(this.lblType1, "lblType1");
			this.lblType1.Name = "lblType1";
			//
			// tabProperties
			//
			this.tabProperties.Controls.Add(this.userPropertiesUI);
			resources.ApplyResources(this.tabProperties, "tabProperties");
			this.tabProperties.Name = "tabProperties";
			this.tabProperties.UseVisualStyleBackColor = true;

			//
			// userPropertiesUI
			//
			resources.ApplyResources(this.userPropertiesUI, "userPropertiesUI");
			this.userPropertiesUI.Name = "userPropertiesUI";
			//
			// btnCancel
			//
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// btnOK
			//
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);

			//
			// diEntry2
			//
			this.diEntry2.DIEOperand = null;
			this.diEntry2.IgnoreSubType = false;
			this.diEntry2.IncludeSubtypeNone = true;
			this.diEntry2.IncludeSubtypeUnconfigured = true;
			this.diEntry2.LabelText = "lblDataItem";
			resources.ApplyResources(this.diEntry2, "diEntry2");
			this.diEntry2.Name = "diEntry2";
			this.diEntry2.ShowReadOnly = true;
			this.diEntry2.ShowSubTypeInFind = false;
			this.diEntry2.ShowSubTypeLabel = false;
			this.diEntry2.SubTypeList = null;
			//
			// diEntry1
			//
			this.diEntry1.DIEOperand = null;
			this.diEntry1.IgnoreSubType = false;
			this.diEntry1.IncludeSubtypeNone = true;
			this.diEntry1.IncludeSubtypeUnconfigured = true;
			this.diEntry1.LabelText = "lblDataItem";
			resources.ApplyResources(this.diEntry1, "diEntry1");
			this.diEntry1.Name = "diEntry1";
			this.diEntry1.ShowReadOnly = true;
			this.diEntry1.ShowSubTypeInFind = false;
			this.diEntry1.ShowSubTypeLabel = false;
			this.diEntry1.SubTypeList = null;
			//
			// DlgEditDecision
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgEditDecision";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.EditDialog_Load);
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgEditDecision_HelpButtonClicked);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditBlockDialog_FormClosing);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgEditDecision_HelpRequested);
			this.tabControl.ResumeLayout(false);
			this.tabExpression.ResumeLayout(false);
			this.grpOperator.ResumeLayout(false);
			this.grpItem2.ResumeLayout(false);
			this.grpItem2.PerformLayout();
			this.grpItem1.ResumeLayout(false);
			this.grpItem1.PerformLayout();
			this.tabProperties.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
