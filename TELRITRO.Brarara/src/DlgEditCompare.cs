using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	// COMPLETELY REVISED for BRARARA REV 2.0
	//
	// This class has to support the following scenario:
	//	Edit Existing Compare Block
	//
	// The following are the responsibilities of the Compare Edit Dialog:
	//	Allow user to modify the logic and properties of an existing Compare Block
	//
	//***********************************************************************************
	// The new Logic Expression edit dialog will:
	//	Support changing the type of the first operand
	//	Support changing the comparison operator
	//	Offer the correct types for the second operand
	// The second operand will NOT:
	//	Be in the form of a logical expression, only a data item or constant
	//***********************************************************************************
	//////////////////////////////////////////////////////////////////////////////////////
	//
	// EDIT DATA ITEM CHECKLIST
	//
	// This class is a sub-classed dialog that uses extensively the custom control
	// DIEntryControl. Here is a check list of things that must be done to support the
	// DIEControl:
	//	The DIEntryControl can NEVER be DISABLED. They must remain enabled at all times.
	//	   The DIEntryControl must implement the IDataItemValidation and the
	//	two members:
	//	   ValidatedLeave_Callback
	//	   OK_Click_Callback
	//	IsUnValidatedLeaveOK can be implemented to suit the UI; however, at least
	//	in the case of Database edit dialogs only the CANCEL button can be allowed to be
	//	pressed WITHOUT THE DIEControl having been validated.
	//
	//	Each DIEntryControl will have a bound DataItem. The Data Item will encapsulate the
	//	Type and Subtype of the Data Item. This Data Item may be auto-generated and NOT
	//	displayed in the List if so desired; however, each new data item must ALWAYS be
	//	entered into the list.
	/////////////////////////////////////////////////////////////////////////////////////
	//
	// EDIT COMPARE BLOCK PROPERTIES CHECK LIST
	//
	// The First Operand Data Item:
	//	Encapsulated by a DIEntryControl
	// Compare Operator:
	//	Closed combo box (may or may not have a Null entry)
	//		For binary operators, allow one of the six selections
	//		For unary operators, allow one of two selections
	//	GroupBox indicates that no selection is needed
	//	Compare elements based on type
	//		For Boolean, display text TRUE and FALSE strings
	//		For numeric types, display the string version of the number with no
	//			no formatting
	//		For Data or Time, display the date or time string
	//		For character, display the contents of the string
	//	Unary operators:
	//		For Boolean and character types, only these results are supported
	//			Equal => Empty
	//			Not Equal => Not Empty
	//		For DateTime combination, only these results are supported
	//			Equal => Ignored
	//			Not Equal => Used
	//
	// Second Operand:
	//	If the operator is binary
	//	Type may be:
	//		Constant entered via inline control and combo box
	//		Data Item DIEntryControl
	//		Current Value
	/////////////////////////////////////////////////////////////////////////////////////
	internal sealed class DlgEditCompare : Form, IDataItemValidation
	{
		#region Indexes for Include Dates

		private const int YearIndex = 0;
		private const int MonthIndex = 1;
		private const int DayIndex = 2;

		#endregion

		#region Index for Include Times
		private const int HourIndex = 0;
		private const int MinuteIndex = 1;
		private const int SecondIndex = 2;
		#endregion


		#region IDataItemValidation Interface Implementation

		// Handles the consequences of an "successful" entry into another field on the
		// DIEntryControl without having selected a valid DI or having left the field as
		// empty. Located outside the #region Overrides so it doesn't need to be protected
		// and can be exposed outside the class as a public member.
		bool IDataItemValidation.IsUnValidatedLeaveOK(Control sender)
		{
			// Actions dictated by each User interface. Must be left open ended for
			// any dialog window that has a cancel button that can be pressed without
			// first filling the DIEntryControl out properly. This version assumes
			// the only button this example will NOT ALLOW to be pushed is OK.
			if (this.ActiveControl == btnCancel)
				return true;
			else if (sender == diEntryFirstOperand)
				return (this.ActiveControl == cboFirstOperandType);
			else if (sender == diEntrySecondOperand)
				return (this.ActiveControl == cboSecondOperandType);
			else if (sender == pnlConstantDataEntry)
				return (this.ActiveControl == cboFirstOperandType || this.ActiveControl == cboSecondOperandType);

			// Any other target is refused, so OK cannot be reached with an unvalidated entry.
			return false;

		}

		// The next two methods will be called indirectly. Internally the
		// DiEntryControl will call:
		//		m_Host.DataItemPasser.OK_Callback() on the OK button click
		//		m_Host.DataItemPasser.ValidatedLeave_Callback() on leaving the Entry field
		//		Although it will never call IsUnValidatedLeaveOK() this sets up the
		//	simple calls that occur on edit dialog exit.
		// Be sure to make sure that a double call to 'this' WILL NOT OCCUR. If
		// the IsUnValidatedLeaveOK(Control sender) function that definitely occur concurrently
		// with and OK click and the bad state of the entry in the edit field may be
		// passed on to whatever edit dialog the data item entry control is being
		// used in!!!
		void IDataItemValidation.OK_Click_Callback(object sender, System.EventArgs e)
		{
			btnOK_Click(sender, e);
		}

		// This type of callback does NOT exist in the IDataItemValid Interface. This
		// method will be called from >>OUTSIDE<< the Data Item Control Class to
		// make the DIEntryControl behave a little more naturally in these kinds
		// of circumstances. SO... the ValidatedLeave_Callback() and
		// IsUnValidatedLeave_OK() is generally used for leave issues NOT
		// centered around this button!
		void IDataItemValidation.ValidatedLeave_Callback(object sender)
		{
			// Callback member that is called to initiate action on the PrefixType
			// combo box after the data item control has been properly validated.
			if (sender == diEntryFirstOperand)
				diEntryFirstOperand_Leave(sender, null);
			else if (sender == diEntrySecondOperand)
				diEntrySecondOperand_Leave(sender, null);
			else if (sender == pnlConstantDataEntry)
				pnlConstantDataEntry_Leave(sender, null);
		}

		#endregion

		#region Class Attributes

		// Private member to store the dialog's result
		private DialogResult _Result;

		// Indicate that the dialog has been loaded. This is needed for forms that cascade
		// events, where event driven code may open more windows!
		private bool _DialogLoaded = false;
		private bool _CheckSaveOnCancel = true;


		// Reference to the main form
		private FrmMain _Host;

		//Reference to the flowchart editor
		private FrmFlowChartEditor _FlowChartEditor;

		// Block for which we will edit the properties
		private BlockBase _Block;

		// Expression acting as this block's precondition
		private CompareExpression _Expression;

		// Expression as first loaded from the file (necessary to generate the block edit
		// command)
		private string _StartingExpressionStr;

		// Flag indicating the expression as originally loaded was empty (comparison will
		// be inexpensive if this flag is true)
		private bool _ExpressionStartedEmpty;

		// Labels for Include Date array
		private string[] _IncludeDateLabels;

		// Labels for Include Time Array
		private string[] _IncludeTimeLabels;

		private CheckBox[] _DateCheckBoxOrder;

		private CheckBox[] _TimeCheckBoxOrder;


		#endregion

		#region Class Constructor

		public DlgEditCompare()
		{
			_DialogLoaded = false;
			InitializeComponent();
			diEntryFirstOperand.IgnoreSubType = true;
			diEntryFirstOperand.IncludeSubtypeUnconfigured = true;
			diEntryFirstOperand.IncludeSubtypeNone = true;
			diEntrySecondOperand.IgnoreSubType = false;
			diEntryFirstOperand.IncludeSubtypeUnconfigured = true;
			diEntryFirstOperand.IncludeSubtypeNone = false;
			// The constant panel sits exactly over the second operand entry control, and only one
			// of the two is visible at a time.
			this.pnlConstantDataEntry.Location = diEntrySecondOperand.Location;
			this.pnlConstantDataEntry.Visible = false;
			this.chkInclude1st.Checked = true;
			this.chkInclude2nd.Checked = true;
			this.chkInclude3rd.Checked = true;
			grpDateTimeIncludes.Location = new Point(pnlConstantDataEntry.Right + 5, pnlConstantDataEntry.Top);
			pnlConstantDataEntry.BackColor = Color.Transparent;

			// Initialize the Checkbox labels array and the reference array for
			// the check boxes themselves
			_IncludeDateLabels = new string[3];
			_IncludeDateLabels[YearIndex] = FlowChart_Resources.Label_Year;
			_IncludeDateLabels[MonthIndex] = FlowChart_Resources.Label_Month;
			_IncludeDateLabels[DayIndex] = FlowChart_Resources.Label_Day;
			_DateCheckBoxOrder = new CheckBox[3];
			// The date check boxes are not in Year-Month-Day screen order: the first box is Month,
			// the second is Day and the third is Year. Every date read or write must go through
			// this array, never through chkInclude1st..3rd by position.
			_DateCheckBoxOrder[YearIndex] = chkInclude3rd;
			_DateCheckBoxOrder[MonthIndex] = chkInclude1st;
			_DateCheckBoxOrder[DayIndex] = chkInclude2nd;

			_IncludeTimeLabels = new string[3];
			_IncludeTimeLabels[HourIndex] = FlowChart_Resources.Label_Hour;
			_IncludeTimeLabels[MinuteIndex] = FlowChart_Resources.Label_Minute;
			_IncludeTimeLabels[SecondIndex] = FlowChart_Resources.Label_Second;
			_TimeCheckBoxOrder = new CheckBox[3];
			// Time check boxes follow screen order: the first box is Hour, the second Minute, the
			// third Second. The same three boxes are reused for dates, so their meaning depends on
			// the second operand's subtype.
			_TimeCheckBoxOrder[HourIndex] = chkInclude1st;
			_TimeCheckBoxOrder[MinuteIndex] = chkInclude2nd;
			_TimeCheckBoxOrder[SecondIndex] = chkInclude3rd;

		}

		#endregion

		#region Class Properties

		public DialogResult Result
		{
			get { return _Result; }
		}

		#endregion

		#region Class Methods

		public void Setup(FrmMain host, FrmFlowChartEditor editor, BlockBase block, EditDialogTab tab)
		{
			// Perform set up for dialog if block: (1) refers to host, (2) refers
			// to block, (3) is a Compare block

			if (block == null || (!(block is CompareBlock)))
				throw new Exception("DlgEditCompare.Setup: Compare block edit dialog passed an incorrect block!");

			// Store references
			_Host = host;
			_FlowChartEditor = editor;
			_Block = block;
			_Expression = new CompareExpression(_Block);
			_StartingExpressionStr = block.ExpressionStr;

			// Initialize data item control with expression's first operand
			diEntryFirstOperand.Setup(host, this, _Expression.FirstOperand, true);

			// Initialize data item control with expression's second operand
			diEntrySecondOperand.Setup(host, this, _Expression.SecondOperand, true);

			userPropertiesUI.Setup(host, block, _FlowChartEditor, this);

			// Select proper tab (initial page is Expression)
			if (tab == EditDialogTab.Expression)
				tabControl.SelectTab("tabExpression");
			else
				tabControl.SelectTab("tabProperties");

			pnlConstantDataEntry.Setup(host, _Expression.SecondOperand, this);

			if (App.OnLine)
			{
				// Online, the dialog is view-only: OK is disabled and Cancel becomes Close.
				btnOK.Enabled = false;
				btnCancel.Text = Nano_Resources.Close;
			}
		}


		private void EditDialog_Load(object sender, EventArgs e)
		{
			_Result = DialogResult.Cancel;

			// Set up initial first operand type tables etc...
			_Expression.GetFirstOperandTypeDataTable();

			// The block's stored string is parsed into _Expression here. A string that cannot be
			// parsed aborts the load with an exception instead of showing a partly filled dialog.
			if (!_Expression.StringToExpression(_Block.ExpressionStr))
				throw new Exception("DlgEditCompare.EditDialogLoad: Invalid Compare Expression String Encountered!");

			// Save whether this expression started off empty
			_ExpressionStartedEmpty = _Expression.IsEmpty();

			// In the process of defining what type of compare expressions are
			// being created, the compare details have been split into four
			// categories; each one having its own save mechanisms, etc.
			//		Boolean With constant second operand
			//		Numeric based with constant second operand
			//		Character based with constant second operand
			//		All other second operands. Essentially any type compare
			//	that uses a real data item second operand. There will not
			//	be any distinction of second operand type in this group since
			//	they can be re-selected without effecting the logic in the first
			//	operand.
			// Reload the appropriate Interface Elements
			if (_Block.ExpressionStr.Length > 0)
			{
				// Allow the first operand combo to repopulate by firing the dropdown event
				// NOTE: DO NOT FIRE COMBO_CHANGED EVENT! VALIDATION OF
				// DATA HAS OCCURRED AND THIS EVENT SHOULD NOT BE FIRED
				// OR YOU WILL LOSE IMPORTANT INFO BEING READ FROM FILE!!!!!
				cboFirstOperandType_DropDown(null, null);

				// Select appropriate first operand
				DataRow[] rows = _Expression.FirstOperandTypeDataTable.Select(GetComboSelectString(_Expression.FirstOperand));
				// Zero matches are allowed only for an operand flagged as deleted, which falls
				// back to the first combo entry. Any other zero count, or more than one match,
				// means a corrupt expression.
				switch (rows.Length)
				{
					case 0:
						// If this was flagged as a deleted block, install it
						// If the block is still present, a problem has occurred
						if (!_Expression.FirstOperand.IsDeleted)
							throw new Exception("DlgEditCompare.EditDialogLoad: Invalid first operand in compare expression");
						cboFirstOperandType.SelectedIndex = 0;
						break;
					case 1:
						cboFirstOperandType.SelectedIndex = (int)rows[0]["Index"];
						break;
					default:
						throw new Exception("DlgEditCompare.EditDialogLoad: Invalid first operand in compare expression");
				}

				// Next set up the first operand's data item control
				switch (_Expression.FirstOperand.DiType)
				{
					case DITypes.diCharacterDI:
					case DITypes.diTimerDI:
					case DITypes.diTimerDateDI:
						diEntryFirstOperand.ShowSubTypeInFind = true;
						diEntryFirstOperand.Enabled = true;
						diEntryFirstOperand.Visible = true;
						diEntryFirstOperand.ResetText();
						break;
					case DITypes.diBooleanDI:
					case DITypes.diFloatingPointDI:
					case DITypes.diIntegerDI:
						diEntryFirstOperand.ShowSubTypeInFind = false;
						diEntryFirstOperand.IncludeSubtypeNone = true;
						diEntryFirstOperand.Enabled = true;
						diEntryFirstOperand.Visible = true;
						diEntryFirstOperand.ResetText();
						break;
					case DITypes.diDateTimeDI:
					case DITypes.diSpecialCurrentDateTime:
					case DITypes.diIntegerDW:
					case DITypes.diIntegerDM:
					case DITypes.diIntegerDY:
						diEntryFirstOperand.ShowSubTypeInFind = false;
						diEntryFirstOperand.Enabled = false;
						diEntryFirstOperand.Visible = true;
						diEntryFirstOperand.ResetText();
						break;
				}

				// Select operator
				_Expression.GetOperatorDataTable();
				cboOperator_DropDown(null, null);
				// The operator row is found by its numeric OpTypes value. Exactly one row must
				// match.
				rows = _Expression.OperatorDataTable.Select("FormattedValue = " + (int)_Expression.Operator.Type);
				if (rows.Length != 1)
					throw new Exception("DlgEditCompare.EditDialogLoad: Invalid operator in compare expression");
				cboOperator.SelectedIndex = (int)rows[0]["Index"];

				// Handle second operand
				_Expression.GetSecondOperandTypeDataTable();
				cboSecondOperandType_DropDown(null, null);
				if (_Expression.Operator.IsBinary)
				{
					rows = _Expression.SecondOperandTypeDataTable.Select(GetComboSelectString(_Expression.SecondOperand));
					// The second operand type is found the same way as the first. Only a debug
					// assert guards the single-match case, so no match would fail on rows[0].
					Debug.Assert(rows.Length == 1, "rows.Length == 1");
					cboSecondOperandType.SelectedIndex = (int)rows[0]["Index"];

					// Also be sure to populate sub type list!
					_Expression.GetSecondOperandSubTypeList();
					diEntrySecondOperand.SubTypeList = _Expression.SecondOperandSubTypeList;

					// Enable/Disable the second operands appropriately. Any hint of DI Entry Control
					// in the following cases has forced a complete reconfiguration of the DI Entry
					// control in the first operand, so these calls will always result in diEntrySecondOperand.
					switch (_Expression.SecondOperand.DiType)
					{
						case DITypes.diCharacterDI:
							diEntrySecondOperand.ShowSubTypeInFind = true;

							// It is impossible to have subtype unconfigured if the first operand
							// is a character!
							if (_Expression.SecondOperand.IsDeleted)
							{
								switch(_Expression.FirstOperand.DiType)
								{
									case DITypes.diBooleanDI:
									case DITypes.diFloatingPointDI:
									case DITypes.diIntegerDI:
										_Expression.SecondOperand.DiSubType = DISubTypes.diProgram;
										break;
									case DITypes.diTimerDI:
										// Hack alert!!!!!!!!! Determine whether this operand
										// will need to be reset later on!
										_Expression.SecondOperand.DiSubType = _Expression.FirstOperand.DiSubType;
										break;
									default:
										_Expression.SecondOperand.DiSubType = _Expression.FirstOperand.DiSubType;
										break;
								}
							}
							diEntrySecondOperand.Enabled = true;
							diEntrySecondOperand.Visible = true;
							diEntrySecondOperand.ResetText();
							pnlConstantDataEntry.Visible = false;
							break;
						case DITypes.diTimerDI:
						case DITypes.diTimerDateDI:
							diEntrySecondOperand.ShowSubTypeInFind = true;
							diEntrySecondOperand.Enabled = true;
							diEntrySecondOperand.Visible = true;
							diEntrySecondOperand.ResetText();
							pnlConstantDataEntry.Visible = false;
							break;
						case DITypes.diBooleanDI:
						case DITypes.diFloatingPointDI:
						case DITypes.diIntegerDI:
							// Hmmmm..... This expresses a bit of a logical conflict. Boolean,FP and Integer types
							// should NEVER have a Subtype, but to be the same in all cases, you may see this!
							diEntrySecondOperand.ShowSubTypeInFind = false;

							// In the case that we need to assign the subtype of first operand because the
							// second subtype is just upladted...
							if (_Expression.SecondOperand.IsDeleted)
							{
								_Expression.SecondOperand.DiSubType = DISubTypes.diProgram;
							}

							diEntrySecondOperand.ShowSubTypeInFind = false;
							diEntrySecondOperand.Enabled = true;
							diEntrySecondOperand.Visible = true;
							diEntrySecondOperand.ResetText();
							pnlConstantDataEntry.Visible = false;
							break;
						case DITypes.diConstantDI:
							diEntrySecondOperand.ShowSubTypeInFind = true;
							diEntrySecondOperand.Enabled = false;
							diEntrySecondOperand.Visible = false;
							pnlConstantDataEntry.Visible = true;
							pnlConstantDataEntry.ResetValue();
							grpDateTimeIncludes.Visible = false;

							// Hack alert!!!! Never know what to expect!
							_Expression.SecondOperand.SetIntegerRange(App.Min_IntValue, App.Max_IntValue);

							// Handle date time cases!
							if ((_Expression.SecondOperand.DiSubType == DISubTypes.diDate))
							{
								_DateCheckBoxOrder[YearIndex].Text = _IncludeDateLabels[YearIndex];
								_DateCheckBoxOrder[MonthIndex].Text  = _IncludeDateLabels[MonthIndex];
								_DateCheckBoxOrder[DayIndex].Text = _IncludeDateLabels[DayIndex];

								_DateCheckBoxOrder[YearIndex].Checked = !_Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Year);
								_DateCheckBoxOrder[MonthIndex].Checked = !_Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Month);
								_DateCheckBoxOrder[DayIndex].Checked = !_Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Day);

								grpDateTimeIncludes.Visible = true;
							}
							else if ((_Expression.SecondOperand.DiSubType == DISubTypes.diTime))
							{
								_TimeCheckBoxOrder[HourIndex].Text = _IncludeTimeLabels[HourIndex];
								_TimeCheckBoxOrder[MinuteIndex].Text  = _IncludeTimeLabels[MinuteIndex];
								_TimeCheckBoxOrder[SecondIndex].Text = _IncludeTimeLabels[SecondIndex];

								_TimeCheckBoxOrder[HourIndex].Checked = !_Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Hour);
								_TimeCheckBoxOrder[MinuteIndex].Checked = !_Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Minute);
								_TimeCheckBoxOrder[SecondIndex].Checked = !_Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Second);

								grpDateTimeIncludes.Visible = true;
							}

							// Now let's look at the range for the second operand and install that!
							switch (_Expression.FirstOperand.DiType)
							{
								case DITypes.diIntegerDM:
									// Day-of-month constants are limited to 1..31 and day-of-year
									// constants to 1..366, so leap days are allowed.
									_Expression.SecondOperand.SetIntegerRange(1,31);
									break;
								case DITypes.diIntegerDY:
									_Expression.SecondOperand.SetIntegerRange(1, 366);
									break;
								// Based on the way that the F4 Data Manager NOW operates, I am going
								// to set the range to >=0
								case DITypes.diTimerDI:
									// Hack because of reverse design of above
									// Hack to preserve current compare block properties;
									_Expression.SecondOperand.SetIntegerRange(0, App.Max_IntValue);
									break;
								default:
									_Expression.SecondOperand.SetIntegerRange(App.Min_IntValue, App.Max_IntValue);
									break;
							}
							break;
					}
					// In online mode the expression groups are read-only. Setup has already
					// disabled OK.
					grpFirstOperand.Enabled = ! App.OnLine;
					grpOperator.Enabled = ! App.OnLine;
					grpSecondOperand.Enabled = ! App.OnLine;
				}
				else
				{
					// If operator is not binary, this is all that needs to happen!
					cboSecondOperandType.SelectedItem = null;
					grpFirstOperand.Enabled = ! App.OnLine;
					grpOperator.Enabled =  ! App.OnLine;
					grpSecondOperand.Enabled = false;
					_Expression.SecondOperand.DiType = DITypes.diBlank;
					_Expression.SecondOperand.DiSubType = DISubTypes.diNone;
				}
			}
			_DialogLoaded = true;
		}

		private string GetComboSelectString(ExpressionOperand operand)
		{
			string str = String.Empty;

			// Special operands are stored as a base type plus a date or time field. This maps them
			// back to the special combo value used as FormattedValue. For example, a timer with
			// TCField DateField selects diSpecialCurrentDate.
			switch (operand.TCField)
			{
				case TCFields.None:
					str = "FormattedValue = " + (int)operand.DiType;
					break;
				case TCFields.DateField:
					if (operand.DiType == DITypes.diTimerDI)
						str = "FormattedValue = " + (int)DITypes.diSpecialCurrentDate;
					else
						str = "FormattedValue = " + (int)DITypes.diSpecialTimerDate;
					break;
				case TCFields.TimeField:
					if (operand.DiType == DITypes.diTimerDI)
						str = "FormattedValue = " + (int)DITypes.diSpecialCurrentTime;
					else
						str = "FormattedValue = " + (int)DITypes.diSpecialTimerTime;
					break;
				default:
					Debug.Fail("Invalid TCField for Move Expression!");
					break;

			}

			return str;
		}

		private bool HasConnectionChanges()
		{
			return userPropertiesUI.HasConnectorChanges;
		}

		private bool HasCommentChanges()
		{
			return userPropertiesUI.HasBlockChanges;
		}

		private bool HasExpressionChanges()
		{
			// Only an OK or a confirmed close changes _Block.ExpressionStr, so this shows whether
			// a save has happened, not whether there are unsaved edits.
			return _Block.ExpressionStr != _StartingExpressionStr;
		}

		public bool HasChanges()
		{
			return HasExpressionChanges() || userPropertiesUI.HasChanges;
		}

		/// <summary>
		/// True only for a timer item whose subtype is ReadOnly or Program.
		/// </summary>
		private bool IsIntegerTimerCounter(ExpressionOperand operand)
		{
			return (operand.DiType == DITypes.diTimerDI && (operand.DiSubType == DISubTypes.Counter_OLD || operand.DiSubType == DISubTypes.diProgram));
		}

		private void ResetFirstGroup()
		{
			cboFirstOperandType.SelectedItem = null;
			cboFirstOperandType.DataSource = null;
			_Expression.FirstOperand.DiType = DITypes.diBlank;
			_Expression.FirstOperand.LogicalIndex = -1;
			diEntryFirstOperand.ResetText();
			diEntryFirstOperand.Enabled = false;
			diEntryFirstOperand.Visible = true;
		}

		private void ResetSecondGroup()
		{
			cboSecondOperandType.SelectedItem = null;
			cboSecondOperandType.DataSource = null;
			_Expression.SecondOperand.DiType = DITypes.diBlank;
			_Expression.SecondOperand.LogicalIndex = -1;
			diEntrySecondOperand.ResetText();
			diEntrySecondOperand.Enabled = false;
			diEntrySecondOperand.Visible = true;
			pnlConstantDataEntry.Visible = false;
		}
		#endregion

		#region First Operand Group, Controls and Handlers

		// First operand is separate from the rest of the expression and dialog. The second operand
		// will be separated into constant and data item stretegies (data tables, sub types, etc...)
		// based on the first operand data item.
		private void cboFirstOperandType_DropDown(object sender, System.EventArgs e)
		{
			if (cboFirstOperandType.DataSource == null)
			{
				cboFirstOperandType.ValueMember = "FormattedValue";
				cboFirstOperandType.DisplayMember = "Display";
				cboFirstOperandType.DataSource = _Expression.FirstOperandTypeDataTable;
				// Under Mono binding selects the first row without committing it; no row is shown
				// until the user picks one, so the pick is always committed.
				cboFirstOperandType.SelectedIndex = -1;
			}
		}

		private void cboFirstOperandType_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			DITypes oldType = _Expression.FirstOperand.DiType;

			// Update the first operand's data item type based on the combo box selection
			DITypes newType = (DITypes)((DataRowView)cboFirstOperandType.SelectedItem)["FormattedValue"];
			// The operand is cleared only when the root type changes. Switching between types with
			// the same root keeps the chosen data item.
			if (BusinessObjects.DataItem.RootType(oldType) != BusinessObjects.DataItem.RootType(newType))
			{
				_Expression.FirstOperand.DiType = newType;
				_Expression.FirstOperand.LogicalIndex = -1;
			}

			// Special DIOperands are stored as a data item type plus a date or time field
			switch (newType)
			{
				case DITypes.diSpecialCurrentDate:
					_Expression.FirstOperand.DiType = DITypes.diTimerDI;
					_Expression.FirstOperand.TCField = TCFields.DateField;
					break;
				case DITypes.diSpecialCurrentTime:
					_Expression.FirstOperand.DiType = DITypes.diTimerDI;
					_Expression.FirstOperand.TCField = TCFields.TimeField;
					break;
				case DITypes.diSpecialTimerDate:
					_Expression.FirstOperand.DiType = DITypes.diIntegerDI;
					_Expression.FirstOperand.TCField = TCFields.DateField;
					break;
				case DITypes.diSpecialTimerTime:
					_Expression.FirstOperand.DiType = DITypes.diIntegerDI;
					_Expression.FirstOperand.TCField = TCFields.TimeField;
					break;
			}

			switch (newType)
			{
				// These possiblities are dealt with
				case DITypes.diSpecialCurrentDate:
				case DITypes.diSpecialCurrentTime:
				case DITypes.diSpecialTimerDate:
				case DITypes.diSpecialTimerTime:
				case DITypes.diCharacterDI:
				case DITypes.diTimerDI:
				case DITypes.diTimerDateDI:
					diEntryFirstOperand.ShowSubTypeInFind = true;
					diEntryFirstOperand.Enabled = true;
					diEntryFirstOperand.Visible = true;
					// Delphi code makes these into unconfigureds... Why??? HACK ALERT?
					diEntryFirstOperand.IncludeSubtypeUnconfigured = (newType != DITypes.diTimerDateDI);
					diEntryFirstOperand.IncludeSubtypeNone = (newType != DITypes.diTimerDateDI);
					// sender is null when this handler is called from code. Focus moves only on a
					// real user selection.
					if (sender != null)
						diEntryFirstOperand.Focus();
					break;
				case DITypes.diBooleanDI:
				case DITypes.diFloatingPointDI:
				case DITypes.diIntegerDI:
					diEntryFirstOperand.ShowSubTypeInFind = false;
					diEntryFirstOperand.IncludeSubtypeNone = true;
					diEntryFirstOperand.Enabled = true;
					diEntryFirstOperand.Visible = true;
					if (sender != null)
						diEntryFirstOperand.Focus();
					break;
				// These all cause reload of everything after the first operand
				case DITypes.diDateTimeDI:
				case DITypes.diSpecialCurrentDateTime:
				case DITypes.diIntegerDW:
				case DITypes.diIntegerDM:
				case DITypes.diIntegerDY:
					diEntryFirstOperand.Visible = false;
					cboSecondOperandType.SelectedItem = null;
					diEntrySecondOperand.Enabled = false;
					grpSecondOperand.Enabled = true;

					// Set up second operand, but do not make changes visible
					diEntryFirstOperand_Leave(null, null);
					break;
				default:
					Debug.Fail("DlgEditCompare.cboFirstOperandType_SelectionIndexChanged: Unsupported DiType in From Combo.");
					break;
			}

			diEntryFirstOperand.ResetText();

			// Now if this changed the Data Root... reset the second operand and disable it to obtain
			// a reselect from the second operand
			if (BusinessObjects.DataItem.RootType(newType) != BusinessObjects.DataItem.RootType(oldType))
			{
				// Only invalidate the Second Operand if it's relative datatype HAS changed!
				if (!_Expression.FirstOperand.IsCurrentDateTimeDI())
				{
					// The group stays disabled after the reset until an operator is chosen again.
					ResetSecondGroup();
					grpSecondOperand.Enabled = false;
				}
			}
		}

		private void diEntryFirstOperand_Leave(object sender, System.EventArgs e)
		{
			switch (_Expression.FirstOperand.DiType)
			{
				case DITypes.diTimerDateDI:
					// A TimerDate operand needs a real subtype. None or Unconfigured is rejected
					// and the entry is cleared.
					if (_Expression.FirstOperand.DiType == DITypes.diTimerDateDI &&
						(_Expression.FirstOperand.DiSubType == DISubTypes.diNone ||
						_Expression.FirstOperand.DiSubType == DISubTypes.diUnconfigured)
						)
						{
							// It is impossible to have subtype unconfigured used with this control!
							MessageBox.Show(FlowChart_Resources.BlockEdit_NoReturnTypeMessage, FlowChart_Resources.MsgBox_EditMove,
								MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							diEntryFirstOperand.Text = string.Empty;
							diEntryFirstOperand.Focus();
							return;
						}
					break;
				case DITypes.diCharacterDI:
				case DITypes.diTimerDI:
					// An unconfigured character or timer item must be given a subtype before use.
					// Choosing None cancels and clears both operands.
					if (_Expression.FirstOperand.DiSubType == DISubTypes.diUnconfigured)
					{
						using (DlgSelectSubType dlgSubType = new DlgSelectSubType(_Host, _Block.FlowChart.Project,
							_Expression.FirstOperand, DlgSelectSubType.SubTypeOptions.All))
						{
							dlgSubType.ShowDialog();
							if (dlgSubType.SelectedSubType == DISubTypes.diNone)
							{
								_Expression.FirstOperand.LogicalIndex = -1;
								diEntryFirstOperand.ResetText();
								diEntryFirstOperand.Focus();
								// If it's a reset on second operand and potential different
								// type, reset the second operand as well.
								_Expression.SecondOperand.Clear();
								diEntrySecondOperand.ResetText();
								return;
							}
							else
								diEntryFirstOperand.ResetText();
						}
					}
					break;
			}
			// Enable the operatoe window
			_Expression.GetOperatorDataTable();
			cboOperator_DropDown(null, null);
			cboOperator.SelectedIndex = 0;
			cboOperator_SelectionChangeCommitted(null, null);
			grpOperator.Enabled = true;
			// If an inappropriate type change has occurred, reset the second operand and its sub items
			_Expression.SecondOperand.Clear();
			diEntrySecondOperand.ResetText();
			grpSecondOperand.Enabled = true;
			_Expression.GetSecondOperandTypeDataTable();
			cboSecondOperandType_DropDown(null, null);
			cboSecondOperandType.SelectedItem = null;
			cboOperator.Focus();

		}

		#endregion

		#region Operator Group, Controls and Handlers

		private void cboOperator_DropDown(object sender, System.EventArgs e)
		{
			if (cboOperator.DataSource == null)
			{
				cboOperator.DataSource = _Expression.OperatorDataTable;
				cboOperator.ValueMember = "FormattedValue";
				cboOperator.DisplayMember = "Display";
				cboOperator.SelectedIndex = -1;
			}
		}

		private void cboOperator_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			CompareOperator.OpTypes opType = (CompareOperator.OpTypes)((DataRowView)cboOperator.SelectedItem)["FormattedValue"];

			// Update operator type
			_Expression.Operator.Type = opType;

			if (_Expression.Operator.IsBinary)
			{
				grpSecondOperand.Enabled = true;
			}
			else
			{
				// Unary operators take no second operand, so it is blanked and its controls are
				// hidden.
				ResetSecondGroup();
			}
		}

		#endregion

		#region Second Operand Group, Controls and Handlers

		private void cboSecondOperandType_DropDown(object sender, System.EventArgs e)
		{
			if (cboSecondOperandType.DataSource == null)
			{
				cboSecondOperandType.DataSource = _Expression.SecondOperandTypeDataTable;
				cboSecondOperandType.ValueMember = "FormattedValue";
				cboSecondOperandType.DisplayMember = "Display";
				cboSecondOperandType.SelectedIndex = -1;
			}
		}

		private void cboSecondOperandType_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			DITypes oldType = _Expression.SecondOperand.DiType;
			DITypes newType = (DITypes)((DataRowView)cboSecondOperandType.SelectedItem)["FormattedValue"];

			switch (newType)
			{
				// Special DIOperand select cases...
				case DITypes.diSpecialCurrentTime:
					_Expression.SecondOperand.DiType = DITypes.diTimerDI;
					_Expression.SecondOperand.TCField = TCFields.TimeField;
					break;
				case DITypes.diSpecialCurrentDate:
					_Expression.SecondOperand.DiType = DITypes.diTimerDI;
					_Expression.SecondOperand.TCField = TCFields.DateField;
					break;
				case DITypes.diSpecialTimerTime:
					_Expression.SecondOperand.DiType = DITypes.diIntegerDI;
					_Expression.SecondOperand.TCField = TCFields.TimeField;
					break;
				case DITypes.diSpecialTimerDate:
					_Expression.SecondOperand.DiType = DITypes.diIntegerDI;
					_Expression.SecondOperand.TCField = TCFields.DateField;
					break;
				default:
					_Expression.SecondOperand.DiType = newType;
					break;
			}

			// Configure the rest of the elements -- Sub Type of combo box
			if (BusinessObjects.DataItem.RootType(newType) == BusinessObjects.DataItem.RootType(oldType))
			{
						return;
			}
			else
			{
				SetupSecondOperand(_Expression.SecondOperand);
				// Now clear just for safety, even though it should not be necessary
				_Expression.SecondOperand.LogicalIndex = -1;
				switch (_Expression.SecondOperand.DiType)
				{
					case DITypes.diCharacterDI:
						switch (_Expression.FirstOperand.DiType)
						{
							case DITypes.diBooleanDI:
							case DITypes.diFloatingPointDI:
							case DITypes.diIntegerDI:
								// A character item compared with a boolean or numeric first
								// operand uses the Program subtype. Otherwise it takes the first
								// operand's subtype.
								_Expression.SecondOperand.DiSubType = DISubTypes.diProgram;
								break;
							case DITypes.diTimerDI:
								_Expression.SecondOperand.DiSubType = _Expression.FirstOperand.DiSubType;
								break;
							default:
								_Expression.SecondOperand.DiSubType = _Expression.FirstOperand.DiSubType;
								break;
						}
						break;
					case DITypes.diTimerDI:
						break;
					case DITypes.diBooleanDI:
					case DITypes.diFloatingPointDI:
					case DITypes.diIntegerDI:
						diEntrySecondOperand.ShowSubTypeInFind = false;
						break;
					case DITypes.diTimerDateDI:
						break;
					case DITypes.diConstantDI:
						_Expression.SecondOperand.LogicalIndex = -1;
						diEntrySecondOperand.ResetText();
						_Expression.SecondOperand.SetDefaultValue();
						grpSecondOperand.Enabled = true;
						pnlConstantDataEntry.ResetValue();
						break;
					default:
						throw new Exception("DlbEditCompare.CboSecondOperandType_SelectedIndexChanged: Invalid Second Operand Type!");
				}
			}
		}

		/// <summary>
		/// Sets up the second operand controls for its type. Data item types show the entry control
		/// with subtype filtering. A constant shows the constant panel, whose range and date/time
		/// check boxes depend on the subtype it takes from the first operand.
		/// </summary>
		private void SetupSecondOperand(ExpressionOperand operand)
		{
			switch (operand.DiType)
			{
				case DITypes.diBooleanDI:
				case DITypes.diFloatingPointDI:
				case DITypes.diIntegerDI:
				case DITypes.diCharacterDI:
				case DITypes.diTimerDI:
				case DITypes.diTimerDateDI:
					_Expression.GetSecondOperandSubTypeList();
					diEntrySecondOperand.SubTypeList = _Expression.SecondOperandSubTypeList;
					diEntrySecondOperand.Visible = true;
					diEntrySecondOperand.Enabled = true;
					diEntrySecondOperand.IgnoreSubType = false;
					diEntrySecondOperand.ShowReadOnly = false;
					diEntrySecondOperand.IncludeSubtypeNone = false;
					diEntrySecondOperand.IncludeSubtypeUnconfigured = true;
					diEntrySecondOperand.ShowSubTypeInFind = true;
					pnlConstantDataEntry.Visible = false;
					grpDateTimeIncludes.Visible = false;
					break;
				case DITypes.diConstantDI:
					_Expression.SecondOperand.DiSubType = _Expression.FirstOperand.DiSubType;
					diEntrySecondOperand.Visible = false;
					pnlConstantDataEntry.Visible = true;
					switch (_Expression.SecondOperand.DiSubType)
					{
						case DISubTypes.diNone:
							// A constant copied from an operand with no subtype becomes Program
							// over the full integer range.
							_Expression.SecondOperand.DiSubType = DISubTypes.diProgram;
							_Expression.SecondOperand.SetIntegerRange(App.Min_IntValue,App.Max_IntValue);
							grpDateTimeIncludes.Visible = false;
							break;
						case DISubTypes.diProgram:
							switch (_Expression.FirstOperand.DiType)
							{
								case DITypes.diIntegerDM:
									_Expression.SecondOperand.SetIntegerRange(1,31);
									break;
								case DITypes.diIntegerDY:
									_Expression.SecondOperand.SetIntegerRange(1,366);
									break;
								default:
									_Expression.SecondOperand.SetIntegerRange(App.Min_IntValue, App.Max_IntValue);
									break;
							}
							grpDateTimeIncludes.Visible = false;
							break;
						case DISubTypes.diDate:
							// Labels must match the _DateCheckBoxOrder mapping from the
							// constructor: box 1 is Month, box 2 is Day, box 3 is Year. Otherwise
							// btnOK_Click would store the ignore flag for the wrong field.
							chkInclude1st.Text = _IncludeDateLabels[MonthIndex];
							chkInclude2nd.Text = _IncludeDateLabels[DayIndex];
							chkInclude3rd.Text = _IncludeDateLabels[YearIndex];
							// A fresh date or time constant starts with every field included.
							chkInclude1st.Checked = true;
							chkInclude2nd.Checked = true;
							chkInclude3rd.Checked = true;
							grpDateTimeIncludes.Visible = true;
							break;
						case DISubTypes.diTime:
							chkInclude1st.Text = _IncludeTimeLabels[HourIndex];
							chkInclude2nd.Text = _IncludeTimeLabels[MinuteIndex];
							chkInclude3rd.Text = _IncludeTimeLabels[SecondIndex];
							chkInclude1st.Checked = true;
							chkInclude2nd.Checked = true;
							chkInclude3rd.Checked = true;
							grpDateTimeIncludes.Visible = true;
							break;
						default:
							_Expression.SecondOperand.DiSubType = _Expression.FirstOperand.DiSubType;
							break;
					}
					break;
				default:
					throw new Exception("DlgEditCompare.SetupSecondOperaond: Invalid DiType!");
			}
		}

		/// <summary>
		/// Checks the chosen second data item's subtype against the subtype expected from the first
		/// operand. An unconfigured item can be given that subtype if the user confirms. A mismatch
		/// clears the entry.
		/// </summary>
		private void diEntrySecondOperand_Leave(object sender, System.EventArgs e)
		{
			DataItem item = _Block.GetDataItem(_Expression.SecondOperand);

			// By default the expected subtype is the first operand's. The switch below adjusts it
			// for character and timer pairings.
			DISubTypes itemSubType = _Expression.FirstOperand.DiSubType;

			switch (_Expression.FirstOperand.DiType)
			{
				case DITypes.diDateTimeDI:
				case DITypes.diSpecialCurrentDateTime:
				case DITypes.diIntegerDW:
				case DITypes.diIntegerDM:
				case DITypes.diIntegerDY:
					itemSubType = _Expression.FirstOperand.DiSubType;
					break;
				case DITypes.diCharacterDI:
				case DITypes.diTimerDateDI:
					if (_Expression.SecondOperand.DiType != DITypes.diCharacterDI)
						itemSubType = DISubTypes.diNone;
					break;
				case DITypes.diTimerDI:
					break;
				default:
					if (_Expression.SecondOperand.DiType == DITypes.diCharacterDI)
						itemSubType = DISubTypes.diProgram;
					break;
			}

			// An unconfigured item gets the expected subtype only if the user confirms. Otherwise
			// the selection is dropped.
			if (_Expression.SecondOperand.DiSubType == DISubTypes.diUnconfigured)
			{
				string message = String.Format(FlowChart_Resources.BlockEdit_ChangeSubType, App.DINameLocalized[_Expression.SecondOperand.DiType], _Expression.SecondOperand.LogicalID, App.SubTypeNameLocalized[itemSubType]);

				if (DialogResult.OK == MessageBox.Show(
					  message,
					FlowChart_Resources.MsgBox_EditCompare, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
					)
				{
					// Updates the little part of the expression string...
					_Expression.SecondOperand.DiSubType = itemSubType;
					// Also for the opening of the data item when we go back!
					item.SubType = itemSubType;
				}
				else
				{
					_Expression.SecondOperand.DiSubType = itemSubType;
					_Expression.SecondOperand.LogicalIndex = -1;
					diEntrySecondOperand.ResetText();
					diEntrySecondOperand.Focus();
					return;
				}
			}

			bool okCondition;
			// Must not be null!
			if (_Expression.SecondOperandSubTypeList == null)
			{
				// With no subtype list, only an exact match with the expected subtype is accepted.
				// With a list, any listed subtype is accepted.
				okCondition = (_Expression.SecondOperand.DiSubType == itemSubType);
			}
			else
			{
				okCondition = _Expression.SecondOperandSubTypeList.Contains(_Expression.SecondOperand.DiSubType);
			}

			// Hack to help numeric operations perform correctly when they are copmpared to
			// timer counters
			if (_Expression.SecondOperand.DiType == DITypes.diTimerDI)
			{
				// A timer counter with the ReadOnly or Program subtype is accepted whatever the
				// subtype check says.
				okCondition = okCondition || IsIntegerTimerCounter(_Expression.SecondOperand);
			}

			if (
				!diEntrySecondOperand.IgnoreSubType &&
				(!okCondition)
				)
			{
				MessageBox.Show(string.Format(FlowChart_Resources.Error_BlockEdit_ImproperType,
					new object[]{App.DINameLocalized[_Expression.SecondOperand.DiType], App.SubTypeNameLocalized[itemSubType], item.Logical_ID,
					App.SubTypeNameLocalized[item.SubType]}), FlowChart_Resources.MsgBox_EditCompare,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				_Expression.SecondOperand.LogicalIndex = -1;
				diEntrySecondOperand.ResetText();
				diEntrySecondOperand.Focus();
			}
		}

		private void pnlConstantDataEntry_Leave(object sender, System.EventArgs e)
		{

		}

		#endregion

		#region Button Click Handlers

		//HandleCancelClicks
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cleared so that FormClosing does not ask to save on an explicit Cancel.
			_CheckSaveOnCancel = false;
			_Result = DialogResult.Cancel;
			Close();
		}

		//HandleOKClicks
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Hack alert!!! This test prevents an empty expression from being sent to the.
			// parent object (in this case the flowchart editor dialog) or the editor control.
			// Both of these objects may react in unintended ways to this special case,
			// for example, forcing deletion of the tag in use by this block, etc!
			if (!(_Expression.IsEmpty() && _ExpressionStartedEmpty))
			{

				// HackAlert! Clear the error buffer!!!!
				_Expression.Errors.ResetErrors();

				// If there is a problem, display the result and return that away. So far, this is
				// the only close type of the dialog that uses a MessageBox to pipe out the
				// result. Add the feature to all dialogs if no report dialog is added later on.

				if (!_Expression.IsValid())
				{
					MessageBox.Show(
						App.ErrorListToMsgBox(_Expression.Errors),
						FlowChart_Resources.MsgBox_EditCompare,
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return; // </return>
				}

				// Reformat ignored datatime selections if this is a datetimedi case
				ExpressionOperand.IgnoreFields ignores = ExpressionOperand.IgnoreFields.None;
				if (_Expression.SecondOperand.DiSubType == DISubTypes.diDate)
				{
					// An unchecked box means that field is left out of the comparison. For
					// example, with Year unchecked and Month and Day checked, ignores becomes
					// IgnoreFields.Year alone.
					if (!_DateCheckBoxOrder[YearIndex].Checked) ignores |= ExpressionOperand.IgnoreFields.Year;
					if (!_DateCheckBoxOrder[MonthIndex].Checked) ignores |= ExpressionOperand.IgnoreFields.Month;
					if (!_DateCheckBoxOrder[DayIndex].Checked) ignores |= ExpressionOperand.IgnoreFields.Day;

					// Handle the error condition when a user has selected ALL YMD combinations!
					if (ignores == (ExpressionOperand.IgnoreFields.Day | ExpressionOperand.IgnoreFields.Year | ExpressionOperand.IgnoreFields.Month))
						_Expression.SecondOperand.Ignores = ignores;

					// If all three fields are ignored, nothing is left to compare, so the save is
					// refused and the dialog stays open.
					if (ignores == (ExpressionOperand.IgnoreFields.Day | ExpressionOperand.IgnoreFields.Year | ExpressionOperand.IgnoreFields.Month))
					{
						MessageBox.Show(FlowChart_Resources.BlockEdit_NoDateFieldSelected,
						FlowChart_Resources.MsgBox_EditCompare, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return; // </return>
					}
					else // Ignores are save here...
						_Expression.SecondOperand.Ignores = ignores;
				}
				else if (_Expression.SecondOperand.DiSubType == DISubTypes.diTime)
				{
					if (!_TimeCheckBoxOrder[HourIndex].Checked) ignores |= ExpressionOperand.IgnoreFields.Hour;
					if (!_TimeCheckBoxOrder[MinuteIndex].Checked) ignores |= ExpressionOperand.IgnoreFields.Minute;
					if (!_TimeCheckBoxOrder[SecondIndex].Checked) ignores |= ExpressionOperand.IgnoreFields.Second;

					// Handle the error condition when a user has selected ALL HMS combinations!
					if (ignores == (ExpressionOperand.IgnoreFields.Second | ExpressionOperand.IgnoreFields.Minute | ExpressionOperand.IgnoreFields.Hour))
					{
						MessageBox.Show(FlowChart_Resources.BlockEdit_NoTimeFieldSelected,
						FlowChart_Resources.MsgBox_EditCompare, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return; // </return>
					}
					else // Ignores are saved here
						_Expression.SecondOperand.Ignores = ignores;
				}

				// The block's expression string is written only after validation and the date/time
				// checks pass. Any early return above leaves the block unchanged.
				_Block.ExpressionStr = _Expression.ExpressionToString();
			}

			userPropertiesUI.SaveChanges();
			_CheckSaveOnCancel = false;
			_Result = DialogResult.OK;
			Close();
		}

		private void EditBlockDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			// OK and Cancel clear _CheckSaveOnCancel before Close(). That way this prompt only
			// runs when the dialog is closed another way, such as the title-bar close box.
			if (!_CheckSaveOnCancel)
				return; // </return>

			// An invalid expression can't be saved, so closing it is treated as a cancel and the
			// user is not prompted.
			if (!_Expression.IsValid())
			{
				_Result = DialogResult.Cancel;
			}
			else if (_Block.ExpressionStr != _Expression.ExpressionToString() || userPropertiesUI.HasChanges)
			{
				DialogResult choice = MessageBox.Show(FlowChart_Resources.DialogClose_OKToClose, FlowChart_Resources.MsgBox_EditCompare, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				if (choice == DialogResult.Yes)
				{
					_Block.ExpressionStr = _Expression.ExpressionToString();
					userPropertiesUI.SaveChanges();
					_Result = DialogResult.OK;
				}
				else
				{
					_Result = DialogResult.Cancel;
				}
			}
			else
				_Result = DialogResult.Cancel;
		}

		protected override void Dispose(bool disposing)
		{
			// The expression is disposed on every call, including finalizer calls where disposing
			// is false.
			_Expression.Dispose();
			
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}

		//HandleHelpRequests
		private void DlgEditCompare_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_CompareBlock]);
		}

		private void DlgEditCompare_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_CompareBlock]);
		}
		#endregion

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.TabPage tabExpression;
		private System.Windows.Forms.GroupBox grpOperator;
		private System.Windows.Forms.ComboBox cboOperator;
		private System.Windows.Forms.GroupBox grpSecondOperand;
		private System.Windows.Forms.ComboBox cboSecondOperandType;
		private System.Windows.Forms.Label lblSecondOperandType;
		private System.Windows.Forms.GroupBox grpFirstOperand;
		private System.Windows.Forms.ComboBox cboFirstOperandType;
		private System.Windows.Forms.Label lblFirstOperandType;
		private System.Windows.Forms.TabControl tabControl;
		private ConstantEntryPanel pnlConstantDataEntry;
		private System.Windows.Forms.CheckBox chkInclude3rd;
		private System.Windows.Forms.CheckBox chkInclude1st;
		private System.Windows.Forms.CheckBox chkInclude2nd;
		private System.Windows.Forms.GroupBox grpDateTimeIncludes;
		private System.Windows.Forms.TabPage tabProperties;
		private PropertiesUI userPropertiesUI;
		private DIEntryControl diEntrySecondOperand;
		private DIEntryControl diEntryFirstOperand;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgEditCompare));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabExpression = new System.Windows.Forms.TabPage();
			this.grpOperator = new System.Windows.Forms.GroupBox();
			this.cboOperator = new System.Windows.Forms.ComboBox();
			this.grpSecondOperand = new System.Windows.Forms.GroupBox();
			this.pnlConstantDataEntry = new ConstantEntryPanel();
			this.diEntrySecondOperand = new DIEntryControl();
			this.grpDateTimeIncludes = new System.Windows.Forms.GroupBox();
			this.chkInclude1st = new System.Windows.Forms.CheckBox();
			this.chkInclude2nd = new System.Windows.Forms.CheckBox();
			this.chkInclude3rd = new System.Windows.Forms.CheckBox();
			this.cboSecondOperandType = new System.Windows.Forms.ComboBox();
			this.lblSecondOperandType = new System.Windows.Forms.Label();
			this.grpFirstOperand = new System.Windows.Forms.GroupBox();
			this.diEntryFirstOperand = new DIEntryControl();
			this.cboFirstOperandType = new System.Windows.Forms.ComboBox();
			this.lblFirstOperandType = new System.Windows.Forms.Label();
			this.tabProperties = new System.Windows.Forms.TabPage();
			this.userPropertiesUI = new PropertiesUI();
			this.tabControl.SuspendLayout();
			this.tabExpression.SuspendLayout();
			this.grpOperator.SuspendLayout();
			this.grpSecondOperand.SuspendLayout();
			this.grpDateTimeIncludes.SuspendLayout();
			this.grpFirstOperand.SuspendLayout();
			this.tabProperties.SuspendLayout();
			this.SuspendLayout();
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
			this.tabExpression.Controls.Add(this.grpSecondOperand);
			this.tabExpression.Controls.Add(this.grpFirstOperand);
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
			// grpSecondOperand
			// 
			this.grpSecondOperand.Controls.Add(this.pnlConstantDataEntry);
			this.grpSecondOperand.Controls.Add(this.diEntrySecondOperand);
			this.grpSecondOperand.Controls.Add(this.grpDateTimeIncludes);
			this.grpSecondOperand.Controls.Add(this.cboSecondOperandType);
			this.grpSecondOperand.Controls.Add(this.lblSecondOperandType);
			resources.ApplyResources(this.grpSecondOperand, "grpSecondOperand");
			this.grpSecondOperand.Name = "grpSecondOperand";
			this.grpSecondOperand.TabStop = false;
			// 
			// pnlConstantDataEntry
			// 
			this.pnlConstantDataEntry.BackColor = System.Drawing.Color.DarkSeaGreen;
			resources.ApplyResources(this.pnlConstantDataEntry, "pnlConstantDataEntry");
			this.pnlConstantDataEntry.Name = "pnlConstantDataEntry";
			// 
			// diEntrySecondOperand
			// 
			this.diEntrySecondOperand.DIEOperand = null;
			this.diEntrySecondOperand.IgnoreSubType = false;
			this.diEntrySecondOperand.IncludeSubtypeNone = true;
			this.diEntrySecondOperand.IncludeSubtypeUnconfigured = true;
			this.diEntrySecondOperand.LabelText = "Data Item:";
			resources.ApplyResources(this.diEntrySecondOperand, "diEntrySecondOperand");
			this.diEntrySecondOperand.Name = "diEntrySecondOperand";
			this.diEntrySecondOperand.ShowReadOnly = true;
			this.diEntrySecondOperand.ShowSubTypeInFind = true;
			this.diEntrySecondOperand.ShowSubTypeLabel = true;
			this.diEntrySecondOperand.SubTypeList = null;
			// 
			// grpDateTimeIncludes
			// 
			this.grpDateTimeIncludes.Controls.Add(this.chkInclude1st);
			this.grpDateTimeIncludes.Controls.Add(this.chkInclude2nd);
			this.grpDateTimeIncludes.Controls.Add(this.chkInclude3rd);
			resources.ApplyResources(this.grpDateTimeIncludes, "grpDateTimeIncludes");
			this.grpDateTimeIncludes.Name = "grpDateTimeIncludes";
			this.grpDateTimeIncludes.TabStop = false;
			// 
			// chkInclude1st
			// 
			resources.ApplyResources(this.chkInclude1st, "chkInclude1st");
			this.chkInclude1st.Name = "chkInclude1st";
			this.chkInclude1st.Tag = "";
			this.chkInclude1st.UseVisualStyleBackColor = true;
			// 
			// chkInclude2nd
			// 
			resources.ApplyResources(this.chkInclude2nd, "chkInclude2nd");
			this.chkInclude2nd.Name = "chkInclude2nd";
			this.chkInclude2nd.Tag = "";
			this.chkInclude2nd.UseVisualStyleBackColor = true;
			// 
			// chkInclude3rd
			// 
			resources.ApplyResources(this.chkInclude3rd, "chkInclude3rd");
			this.chkInclude3rd.Name = "chkInclude3rd";
			this.chkInclude3rd.Tag = "";
			this.chkInclude3rd.UseVisualStyleBackColor = true;
			// 
			// cboSecondOperandType
			// 
			this.cboSecondOperandType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSecondOperandType.FormattingEnabled = true;
			resources.ApplyResources(this.cboSecondOperandType, "cboSecondOperandType");
			this.cboSecondOperandType.Name = "cboSecondOperandType";
			this.cboSecondOperandType.SelectionChangeCommitted += new System.EventHandler(this.cboSecondOperandType_SelectionChangeCommitted);
			this.cboSecondOperandType.DropDown += new System.EventHandler(this.cboSecondOperandType_DropDown);
			// 
			// lblSecondOperandType
			// 
			resources.ApplyResources(this.lblSecondOperandType, "lblSecondOperandType");
			this.lblSecondOperandType.Name = "lblSecondOperandType";
			// 
			// grpFirstOperand
			// 
			this.grpFirstOperand.Controls.Add(this.diEntryFirstOperand);
			this.grpFirstOperand.Controls.Add(this.cboFirstOperandType);
			this.grpFirstOperand.Controls.Add(this.lblFirstOperandType);
			resources.ApplyResources(this.grpFirstOperand, "grpFirstOperand");
			this.grpFirstOperand.Name = "grpFirstOperand";
			this.grpFirstOperand.TabStop = false;
			// 
			// diEntryFirstOperand
			// 
			this.diEntryFirstOperand.DIEOperand = null;
			resources.ApplyResources(this.diEntryFirstOperand, "diEntryFirstOperand");
			this.diEntryFirstOperand.IgnoreSubType = false;
			this.diEntryFirstOperand.IncludeSubtypeNone = true;
			this.diEntryFirstOperand.IncludeSubtypeUnconfigured = true;
			this.diEntryFirstOperand.LabelText = "Data Item:";
			this.diEntryFirstOperand.Name = "diEntryFirstOperand";
			this.diEntryFirstOperand.ShowReadOnly = true;
			this.diEntryFirstOperand.ShowSubTypeInFind = true;
			this.diEntryFirstOperand.ShowSubTypeLabel = false;
			this.diEntryFirstOperand.SubTypeList = null;
			// 
			// cboFirstOperandType
			// 
			this.cboFirstOperandType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboFirstOperandType.FormattingEnabled = true;
			resources.ApplyResources(this.cboFirstOperandType, "cboFirstOperandType");
			this.cboFirstOperandType.Name = "cboFirstOperandType";
			this.cboFirstOperandType.SelectionChangeCommitted += new System.EventHandler(this.cboFirstOperandType_SelectionChangeCommitted);
			this.cboFirstOperandType.DropDown += new System.EventHandler(this.cboFirstOperandType_DropDown);
			// 
			// lblFirstOperandType
			// 
			resources.ApplyResources(this.lblFirstOperandType, "lblFirstOperandType");
			this.lblFirstOperandType.Name = "lblFirstOperandType";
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
			// DlgEditCompare
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgEditCompare";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.EditDialog_Load);
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgEditCompare_HelpButtonClicked);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditBlockDialog_FormClosing);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgEditCompare_HelpRequested);
			this.tabControl.ResumeLayout(false);
			this.tabExpression.ResumeLayout(false);
			this.grpOperator.ResumeLayout(false);
			this.grpSecondOperand.ResumeLayout(false);
			this.grpSecondOperand.PerformLayout();
			this.grpDateTimeIncludes.ResumeLayout(false);
			this.grpFirstOperand.ResumeLayout(false);
			this.grpFirstOperand.PerformLayout();
			this.tabProperties.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
} // </TELRITRO.Brarara>
