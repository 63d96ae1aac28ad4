using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using BusinessObjects;
using AppUtilities;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// This class is the Math block's dialog that allows modification of the
    /// block's expression.
    /// </summary>
    internal sealed class DlgEditMath : Form, IDataItemValidation
    {
        private DialogResult _Result;
        public DialogResult Result { get { return _Result; } }

        private FrmMain _Host;
        private FrmFlowChartEditor _FlowChartEditor;
        private BlockBase _Block;
        private MathExpression _Expression;
        private string _StartingExpressionStr;
        private bool _ExpressionStartedEmpty;

        private bool _CheckSaveOnCancel = true;

        private IContainer components = null;

        private Button btnCancel;
        private Button btnOK;
        private TabPage tabExpression;
        private GroupBox grpOperator;
        private ComboBox cboOperator;
        private GroupBox grpSecondOperand;
        private ComboBox cboSecondOperandType;
        private Label lblSecondOperandType;
        private GroupBox grpFirstOperand;
        private ComboBox cboFirstOperandType;
        private Label lblFirstOperandType;
        private TabControl tabControl;
        private TabPage tabProperties;
        private PropertiesUI userPropertiesUI;
        private DIEntryControl diEntryFirstOperand;
        private DIEntryControl diEntrySecondOperand;
        private GroupBox grpResult;
        private DIEntryControl diEntryResult;
        private ComboBox cboResultType;
        private Label lblResultType;
        private ConstantEntryPanel pnlConstantSecondOperand;
        private ConstantEntryPanel pnlConstantFirstOperand;

        /// <summary>
        /// This is the MathBlock's dialog.
        /// </summary>
        public DlgEditMath()
        {
            InitializeComponent();

            // The constant panel sits exactly over the data item entry of the same operand, so the
            // two share one slot and only one of them is shown at a time.
            pnlConstantFirstOperand.Location = diEntryFirstOperand.Location;
            // A transparent background lets the group box show through the panel once it is moved
            // over the entry control.
            pnlConstantFirstOperand.BackColor = Color.Transparent;

            pnlConstantSecondOperand.Location = diEntrySecondOperand.Location;
            pnlConstantSecondOperand.BackColor = Color.Transparent;

        } // DlgEditCalc constructor ...

        #region -- IDataItemValidation --

        /// <summary>
        /// This method indicates if leaving a data item entry control without validation is allowed,
        /// which is the case when moving to Cancel or to the type combo belonging to the same operand.
        /// </summary>
        bool IDataItemValidation.IsUnValidatedLeaveOK(Control sender)
        {
            // Moving to Cancel never forces validation, so the user can always leave the dialog
            // even while an entry holds an invalid data item.
            if (ActiveControl == btnCancel)
                return true;
            else if (sender == diEntryFirstOperand || sender == pnlConstantFirstOperand)
                return ActiveControl == cboFirstOperandType;
            else if (sender == diEntrySecondOperand || sender == pnlConstantSecondOperand)
                return ActiveControl == cboSecondOperandType;
            else if (sender == diEntryResult)
                return ActiveControl == cboResultType;
            else
                return false;
        }

        /// <summary>
        /// This method is called when OK is requested from a data item entry control.
        /// </summary>
        void IDataItemValidation.OK_Click_Callback(object sender, EventArgs e)
        {
            // Pressing OK inside a data item entry control runs the same save and close path as
            // the OK button.
            btnOK_Click(sender, e);
        }

        /// <summary>
        /// This method is called when a data item entry control has been left after validation.
        /// </summary>
        void IDataItemValidation.ValidatedLeave_Callback(object sender)
        {
            // Each entry control is routed to its own Leave handler, which runs the subtype prompt
            // and moves focus to the next step.
            if (sender == diEntryFirstOperand)
                diEntryFirstOperand_Leave(sender, null);
            else if (sender == pnlConstantFirstOperand)
                pnlConstantSecondOperand_Leave(sender, null);
            else if (sender == diEntrySecondOperand)
                diEntrySecondOperand_Leave(sender, null);
            else if (sender == pnlConstantSecondOperand)
                pnlConstantSecondOperand_Leave(sender, null);
            else if (sender == diEntryResult)
                diEntryResult_Leave(sender, null);
        }

        #endregion -- IDataItemValidation --

        /// <summary>
        /// This method passes a reference to the block containing the expression
        /// to be edited.
        /// </summary>
        /// <param name="host">Reference to main host frame.</param>
        /// <param name="editor">Reference to the flowchart editor that this dialog is opened from (if any, can set to null otherwise).</param>
        /// <param name="block">The block containing the math expression to be edited.</param>
        /// <param name="tab">Specifies what tab should be displayed first (see AppUtilities::EditDialogTab).</param>
        public void Setup(FrmMain host, FrmFlowChartEditor editor, BlockBase block, EditDialogTab tab)
        {
            // Only a MathBlock can be edited here; any other block, or null, throws before any
            // field is set.
            if (block == null || !(block is MathBlock))
                throw new Exception("DlgEditCalc.Setup: Math block edit dialog passed an incorrect block!");

            _Host = host;
            _FlowChartEditor = editor;
            _Block = (BlockBase)block;
            // All editing is done on this expression object; the block's expression string is
            // written only on OK or when a confirmed close saves it.
            _Expression = new MathExpression(_Block);
            // This snapshot is what HasExpressionChanges compares against, so it must be taken
            // before any edit can write to the block.
            _StartingExpressionStr = block.ExpressionStr;

            // The properties tab is set up before a tab is selected, so it already holds the
            // block's data when it is shown first.
            userPropertiesUI.Setup(host, block, _FlowChartEditor, this);
            if (tab == EditDialogTab.Expression)
                tabControl.SelectTab("tabExpression");
            else
                tabControl.SelectTab("tabProperties");

            // The entry controls are bound to the expression's own operand objects, so what the
            // user picks in them changes the expression directly.
            diEntryResult.Setup(host, this, _Expression.ResultDataItem, true);
            diEntryResult.SubTypeList = _Expression.AllowedSubTypeList;

            diEntryFirstOperand.Setup(host, this, _Expression.FirstOperand, true);
            diEntryFirstOperand.SubTypeList = _Expression.AllowedSubTypeList;

            diEntrySecondOperand.Setup(host, this, _Expression.SecondOperand, true);
            diEntrySecondOperand.SubTypeList = _Expression.AllowedSubTypeList;

            // Each constant panel edits the same operand object as the entry control it covers.
            pnlConstantFirstOperand.Setup(host, _Expression.FirstOperand, this);
            pnlConstantSecondOperand.Setup(host, _Expression.SecondOperand, this);

            // When the application is online the dialog is view-only: OK is disabled and Cancel
            // becomes Close.
            if (App.OnLine)
            {
                btnOK.Enabled = false;
                btnCancel.Text = Nano_Resources.Close;
            }

        } // DlgEditCalc.Setup ...

        #region -- Dialog (Form) Events --

        /// <summary>
        /// The Load event retrieves the required data from the block and places
        /// it in the different form controls.
        /// </summary>
        private void EditDialog_Load(object sender, EventArgs e)
        {
            int CBOindex;

            // Cancel is the default result, so any close path that does not set OK reports Cancel.
            _Result = DialogResult.Cancel;

            // retrieve data tables to be used by combo boxes

            _Expression.GetResultTypeDataTable();
            // The type and operator tables are loaded here, before the DropDown handlers bind them
            // to the combos further down.
            _Expression.GetFirstOperandTypeDataTable();
            _Expression.GetSecondOperandTypeDataTable();
            _Expression.GetOperatorDataTable();

            // convert any existing expression string to operator and operands

            if (!_Expression.StringToExpression(_Block.ExpressionStr))
                throw new Exception("DlgEditCalc.EditDialogLoad: Invalid Math Expression String Encountered!");

            // if the expression was empty when the dialog opened, there is nothing to check when closing

            _ExpressionStartedEmpty = _Expression.IsEmpty();

            // load expresssion only if one exists in the block

            if (_Block.ExpressionStr.Length > 0)
            {
                // load the result type combo and data item

                cboResultType_DropDown(null, null);

                DataRow[] Rows;
                // The D format writes the enum as its decimal number, so it matches the numeric
                // FormattedValue column; a member with value 3 gives "FormattedValue = 3".
                string filter = $"FormattedValue = {_Expression.ResultDataItem.DiTypeWithTCField:D}";
                Rows = _Expression.ResultTypeDataTable.Select(filter);

                switch (Rows.Length)
                {
                    // No matching row is accepted only when the result data item has been deleted;
                    // the combo then falls back to the none entry at index 0.
                    case 0:
                        if (!_Expression.ResultDataItem.IsDeleted)
                            throw new Exception("DlgEditCalc.EditDialogLoad: Invalid Result Data Item in Math expression");

                        cboResultType.SelectedIndex = 0;        // none
                        break;

                    case 1:
                        // The row's Index column holds the combo position, which need not equal
                        // the enum value used for the filter.
                        CBOindex = (int)Rows[0]["Index"];
                        cboResultType.SelectedIndex = CBOindex;
                        break;

                    // More than one match means the type table is ambiguous, and loading stops
                    // with an exception.
                    default:
                        throw new Exception("DlgEditCalc.EditDialogLoad: Invalid Result Data Item in Math expression");
                }

                // Any result type other than Integer enables the entry control and refreshes its
                // text from the operand.
                if (_Expression.ResultDataItem.DiType != DITypes.Integer)
                {
                    diEntryResult.Enabled = true;
                    diEntryResult.ResetText();
                }

                // load the first operand type combo and data item

                cboFirstOperandType_DropDown(null, null);

                filter = $"FormattedValue = {_Expression.FirstOperand.DiTypeWithTCField:D}";
                Rows = _Expression.FirstOperandTypeDataTable.Select(filter);
                switch (Rows.Length)
                {
                    case 0:
                        if (!_Expression.FirstOperand.IsDeleted)
                            throw new Exception("DlgEditCalc.EditDialogLoad: Invalid First Operand in Math expression");

                        cboFirstOperandType.SelectedIndex = 0;          //none
                        break;

                    case 1:
                        CBOindex = (int)Rows[0]["Index"];
                        cboFirstOperandType.SelectedIndex = CBOindex;
                        break;

                    default:
                        throw new Exception("DlgEditCalc.EditDialogLoad: Invalid First Operand in Math expression");
                }

                // An Integer first operand is a constant: its range is reset to the application
                // limits and the constant panel replaces the entry control.
                if (_Expression.FirstOperand.DiType == DITypes.Integer)
                {
                    _Expression.FirstOperand.MinIntegerValue = App.Min_IntValue;
                    _Expression.FirstOperand.MaxIntegerValue = App.Max_IntValue;
                    diEntryFirstOperand.Enabled = false;
                    diEntryFirstOperand.Visible = false;

                    pnlConstantFirstOperand.Enabled = true;
                    pnlConstantFirstOperand.Visible = true;
                    pnlConstantFirstOperand.ResetValue();
                }
                else
                {
                    diEntryFirstOperand.Enabled = true;
                    diEntryFirstOperand.ResetText();
                }

                // load the operator type combo

                cboOperator_DropDown(null, null);

                filter = $"FormattedValue = {_Expression.Operator.Type:D}";
                Rows = _Expression.OperatorDataTable.Select(filter);
                // The operator must match exactly one row; unlike the operands there is no
                // fallback to none.
                if (Rows.Length != 1)
                    throw new Exception("DlgEditCalc.EditDialogLoad: Invalid operator in compare expression");

                CBOindex = (int)Rows[0]["Index"];
                cboOperator.SelectedIndex = CBOindex;

                // load the second operator type combo and data item

                cboSecondOperandType_DropDown(null, null);

                // A stored second operand is only loaded for a binary operator.
                if (_Expression.Operator.IsBinary)
                {
                    filter = $"FormattedValue = {_Expression.SecondOperand.DiTypeWithTCField:D}";
                    Rows = _Expression.SecondOperandTypeDataTable.Select(filter);
                    switch (Rows.Length)
                    {
                        case 0:
                            if (!_Expression.SecondOperand.IsDeleted)
                                throw new Exception("DlgEditCalc.EditDialogLoad: Invalid Second Operand in Math expression");

                            cboSecondOperandType.SelectedIndex = 0;       // none
                            break;

                        case 1:
                            CBOindex = (int)Rows[0]["Index"];
                            cboSecondOperandType.SelectedIndex = CBOindex;
                            break;

                        default:
                            throw new Exception("DlgEditCalc.EditDialogLoad: Invalid Second Operand in Math expression");
                    }

                    if (_Expression.SecondOperand.DiType == DITypes.Integer)
                    {
                        _Expression.SecondOperand.MinIntegerValue = App.Min_IntValue;
                        _Expression.SecondOperand.MaxIntegerValue = App.Max_IntValue;
                        diEntrySecondOperand.Enabled = false;
                        diEntrySecondOperand.Visible = false;

                        pnlConstantSecondOperand.Visible = true;
                        pnlConstantSecondOperand.ResetValue();
                    }
                    else
                    {
                        diEntrySecondOperand.Enabled = true;
                        diEntrySecondOperand.ResetText();
                    }
                }
                else
                {
                    // For a unary operator the second operand is kept as a placeholder that
                    // carries the first operand's subtype.
                    _Expression.SecondOperand.DiType = DITypes.UnspecifiedIntOutput;
                    _Expression.SecondOperand.DiSubType = _Expression.FirstOperand.DiSubType;
                }
            }

            // enable/disable controls

            grpResult.Enabled = !App.OnLine;
            grpFirstOperand.Enabled = !App.OnLine;
            grpOperator.Enabled = !App.OnLine;
            grpSecondOperand.Enabled = !App.OnLine && _Expression.Operator.IsBinary;

        } // DlgEditCalc.EditDialogLoad ...

        /// <summary>
        /// This method checks if there are any changes to the block
        /// connections.
        /// </summary>
        /// <returns>True if there are any changes to connections, otherwise false.</returns>
        private bool HasConnectionChanges() => userPropertiesUI.HasConnectorChanges;

        /// <summary>
        /// This method checks if there are any changes to the block comment.
        /// </summary>
        /// <returns>True if there was a change to the block comment, otherwise false.</returns>
        private bool HasCommentChanges() => userPropertiesUI.HasBlockChanges;

        /// <summary>
        /// This method checks changes to the expression assigned to the block.
        /// </summary>
        /// <returns>True if the expression was changed, false otherwise.</returns>
        private bool HasExpressionChanges() => _Block.ExpressionStr != _StartingExpressionStr;

        /// <summary>
        /// This method indicates if any changes have been made to the block by the user.
        /// </summary>
        /// <returns>True if the block had been changed, false otherwise.</returns>
        public bool HasChanges() => HasExpressionChanges() || userPropertiesUI.HasChanges;

        /// <summary>
        /// This method responds to the user clicking on the result data item type
        /// drop down combo box. If the data source for the combo box has not been
        /// loaded yet, it will be loaded now.
        /// </summary>
        private void cboResultType_DropDown(object sender, EventArgs e)
        {
            if (cboResultType.DataSource == null)
            {
                cboResultType.DataSource = _Expression.ResultTypeDataTable;
                cboResultType.ValueMember = "FormattedValue";
                cboResultType.DisplayMember = "Display";
                // Under Mono binding selects the first row without committing it; no row is shown
                // until the user picks one, so the pick is always committed.
                cboResultType.SelectedIndex = -1;
            }
        } // cboResultType_DropDown ...

        /// <summary>
        /// This method responds to the user selecting a result data item type
        /// in the drop down combo box.
        /// </summary>
        private void cboResultType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The selected row's FormattedValue holds the DITypes value for the chosen type.
            DITypes DIType = (DITypes)((DataRowView)cboResultType.SelectedItem)["FormattedValue"];

            // The result is cleared before the new type is set, and LogicalIndex -1 marks that no
            // data item has been picked, so the Leave handler will not prompt for a subtype.
            _Expression.ResultDataItem.Clear();
            _Expression.ResultDataItem.DiType = DIType;
            _Expression.ResultDataItem.LogicalIndex = -1;
            diEntryResult.ResetText();

            switch (DIType)
            {
                case DITypes.DigitalHolding:
                case DITypes.DigitalInput:
                case DITypes.AnalogHolding:
                case DITypes.AnalogInput:
                    // For holding and input types the type is translated to a TC field, so the
                    // user can then choose between an enum or a max/min range.
                    _Expression.ResultDataItem.TranslateDiTypeToTCField();  // let user select enum or max/min
                    break;

                case DITypes.Expression:
                case DITypes.LocalVariable:
                case DITypes.UnspecifiedIntOutput:
                    break;                                                  // diEntry directly allowed

                default:
                    // Any type not handled here throws, so a new entry in the result type table
                    // needs a case added here.
                    throw new Exception("DlgEditMath.cboResultType_SelectedIndexChanged: Invalid Result Operand Type!");
            }

            diEntryResult.Enabled = true;
            diEntryResult.Focus();

        } // cboResultType_SelectionChangeCommitted ...

        /// <summary>
        /// This event handler is called when the user exits the result operand 
        /// data item entry control. It checks if the subtype still needs selecting,
        /// and if so prompts for a new selection.
        /// </summary>
        private void diEntryResult_Leave(object sender, EventArgs e)
        {
            // The subtype prompt only runs when a data item has been picked and its subtype is
            // still unconfigured.
            if (_Expression.ResultDataItem.LogicalIndex != -1 && _Expression.ResultDataItem.DiSubType == DISubTypes.Unconfigured)
            {
                // If the subtype prompt is cancelled, focus returns to the entry and the move to
                // the next control is skipped.
                if (ChangeSubType(_Expression.ResultDataItem, diEntryResult) == DialogResult.Cancel)
                {
                    ((DIEntryControl)sender).Focus();
                    return;
                }
            }

            cboFirstOperandType.Focus();
        } // diEntryResult_Leave ...

        /// <summary>
        /// This method responds to the user clicking on the first operand data item type
        /// drop down combo box. If the data source for the combo box has not been
        /// loaded yet, it will be loaded now.
        /// </summary>
        private void cboFirstOperandType_DropDown(object sender, EventArgs e)
        {
            if (cboFirstOperandType.DataSource == null)
            {
                cboFirstOperandType.ValueMember = "FormattedValue";
                cboFirstOperandType.DisplayMember = "Display";
                cboFirstOperandType.DataSource = _Expression.FirstOperandTypeDataTable;
                cboFirstOperandType.SelectedIndex = -1;
            }

        } // cboFirstOperandType_DropDown ...

        /// <summary>
        /// This method responds to the user clicking on the FirstOperand data item type
        /// drop down combo box. 
        /// </summary>
        private void cboFirstOperandType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            DITypes DIType = (DITypes)((DataRowView)cboFirstOperandType.SelectedItem)["FormattedValue"];
            // Setting LogicalIndex to -1 drops any data item picked under the previous type.
            _Expression.FirstOperand.DiType = DIType;
            _Expression.FirstOperand.LogicalIndex = -1;

            switch (DIType)
            {
                case DITypes.Integer:       // pnlConstant ...
                    // The constant entry subtype and the application's integer range are set
                    // before the panel is reset, so the panel shows the reset value within these
                    // limits.
                    _Expression.FirstOperand.DiSubType = DISubTypes.CompileTimeConstantEntry;
                    _Expression.FirstOperand.MinIntegerValue = App.Min_IntValue;
                    _Expression.FirstOperand.MaxIntegerValue = App.Max_IntValue;
                    pnlConstantFirstOperand.ResetValue();
                    pnlConstantFirstOperand.Enabled = true;
                    pnlConstantFirstOperand.Visible = true;
                    diEntryFirstOperand.Visible = false;
                    pnlConstantFirstOperand.Focus();
                    break;

                // None shares the entry control path, so choosing none still shows an empty entry
                // rather than the constant panel.
                case DITypes.None:
                case DITypes.LocalVariable:
                case DITypes.UnspecifiedIntOutput:
                case DITypes.Expression:    // diEntry ...
                    diEntryFirstOperand.ResetText();
                    diEntryFirstOperand.Enabled = true;
                    diEntryFirstOperand.Visible = true;
                    pnlConstantFirstOperand.Visible = false;
                    diEntryFirstOperand.Focus();
                    break;

                case DITypes.DigitalHolding:
                case DITypes.DigitalInput:  // Let user pick between Enum or Max/Min Range ...
                case DITypes.AnalogHolding:
                case DITypes.AnalogInput:
                    _Expression.FirstOperand.TranslateDiTypeToTCField();
                    diEntryFirstOperand.ResetText();
                    diEntryFirstOperand.Enabled = true;
                    diEntryFirstOperand.Visible = true;
                    pnlConstantFirstOperand.Visible = false;
                    diEntryFirstOperand.Focus();
                    break;

                default:
                    throw new Exception("DlgEditCalc.cboFirstOperandType_SelectionIndexChanged: Unsupported DiType in From Combo.");
            } // switch...

        } // cboFirstOperandType_SelectionChangeCommited ...

        /// <summary>
        /// This event handler is called when the user exits the first operand
        /// data item entry control. It checks if the subtype still needs selecting,
        /// and if so prompts for a new selection.
        /// </summary>
        private void diEntryFirstOperand_Leave(object sender, EventArgs e)
        {
            // The first operand follows the same rule as the result: prompt only for a picked data
            // item whose subtype is unconfigured.
            if (_Expression.FirstOperand.LogicalIndex != -1 && _Expression.FirstOperand.DiSubType == DISubTypes.Unconfigured)
            {
                if (ChangeSubType(_Expression.FirstOperand, diEntryFirstOperand) == DialogResult.Cancel)
                {
                    ((DIEntryControl)sender).Focus();
                    return;
                }
            }

            // After the first operand the flow moves on to the operator.
            cboOperator.Focus();
        } // diEntryFirstOperand_Leave ...

        private void pnlConstantFirstOperand_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This method responds to the user clicking on the operator type drop
        /// down combo box. If the data source for the combo box has not been
        /// loaded yet, it will be loaded now.
        /// </summary>
        private void cboOperator_DropDown(object sender, EventArgs e)
        {
            if (cboOperator.DataSource == null)
            {
                cboOperator.DataSource = _Expression.OperatorDataTable;
                cboOperator.ValueMember = "FormattedValue";
                cboOperator.DisplayMember = "Display";
                cboOperator.SelectedIndex = -1;
            }

        } // cboOperator_DropDown ...

        /// <summary>
        /// This method responds to the user selecting an operator in the operator
        /// drop down combo box. 
        /// </summary>
        private void cboOperator_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The selected row's FormattedValue holds the operator type.
            MathOperator.OpTypes OpType = (MathOperator.OpTypes)((DataRowView)cboOperator.SelectedItem)["FormattedValue"];
            _Expression.Operator.Type = OpType;

            // A binary operator enables the second operand group and moves focus there.
            if (_Expression.Operator.IsBinary)
            {
                grpSecondOperand.Enabled = true;
                grpResult.Enabled = true;
                cboSecondOperandType.Focus();
            }
            else
            {
                // Switching to a unary operator drops any second data item so none is stored with
                // the expression.
                _Expression.SecondOperand.LogicalIndex = -1;
                diEntrySecondOperand.ResetText();

                grpSecondOperand.Enabled = false;
                // The result group is enabled on both paths, whatever state it was in before.
                grpResult.Enabled = true;   // forcing it on

                btnOK.Focus();
            }

        } // cboOperator_SelectionChangeCommitted ...

        /// <summary>
        /// This method responds to the user clicking on the second operand data item
        /// type drop down combo box. If the data source for the combo box has not
        /// been loaded yet, it will be loaded now.
        /// </summary>
        private void cboSecondOperandType_DropDown(object sender, EventArgs e)
        {
            if (cboSecondOperandType.DataSource == null)
            {
                cboSecondOperandType.ValueMember = "FormattedValue";
                cboSecondOperandType.DisplayMember = "Display";
                cboSecondOperandType.DataSource = _Expression.SecondOperandTypeDataTable;
                cboSecondOperandType.SelectedIndex = -1;
            }
        } // cboSecondOperandType_DropDown ...

        /// <summary>
        /// This method responds to the user selecting a second operand data item type
        /// in the drop down combo box.
        /// </summary>
        private void cboSecondOperandType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            DITypes DIType = (DITypes)((DataRowView)cboSecondOperandType.SelectedItem)["FormattedValue"];
            // The second operand is cleared before the new type is set, so nothing from the
            // previous type remains.
            _Expression.SecondOperand.Clear();
            _Expression.SecondOperand.DiType = DIType;

            switch (DIType)
            {
                case DITypes.Integer:       // pnlConstant...
                    _Expression.SecondOperand.DiSubType = DISubTypes.CompileTimeConstantEntry;
                    _Expression.SecondOperand.MinIntegerValue = App.Min_IntValue;
                    _Expression.SecondOperand.MaxIntegerValue = App.Max_IntValue;
                    pnlConstantSecondOperand.ResetValue();
                    pnlConstantSecondOperand.Enabled = true;
                    pnlConstantSecondOperand.Visible = true;
                    diEntrySecondOperand.Visible = false;
                    pnlConstantSecondOperand.Focus();
                    break;

                case DITypes.None:
                case DITypes.Expression:
                case DITypes.LocalVariable:
                case DITypes.UnspecifiedIntOutput:     // diEntry ...
                    diEntrySecondOperand.Enabled = true;
                    diEntrySecondOperand.Visible = true;
                    pnlConstantSecondOperand.Visible = false;
                    diEntrySecondOperand.IncludeSubtypeUnconfigured = DIType != DITypes.Timestamp;
                    diEntrySecondOperand.IncludeSubtypeNone = DIType != DITypes.Timestamp;
                    // Focus only moves when a sender is passed, so calls made from code with null
                    // do not move focus.
                    if (sender != null) diEntrySecondOperand.Focus();
                    break;

                case DITypes.DigitalHolding:
                case DITypes.DigitalInput:  // Let user pick between Enum or Max/Min
                case DITypes.AnalogHolding:
                case DITypes.AnalogInput:
                    _Expression.SecondOperand.TranslateDiTypeToTCField();
                    diEntrySecondOperand.Enabled = true;
                    diEntrySecondOperand.Visible = true;
                    pnlConstantSecondOperand.Visible = false;
                    diEntrySecondOperand.IncludeSubtypeUnconfigured = DIType != DITypes.Timestamp;
                    diEntrySecondOperand.IncludeSubtypeNone = DIType != DITypes.Timestamp;
                    if (sender != null) diEntrySecondOperand.Focus();
                    break;

                default:
                    throw new Exception("DlgEditCalc.cboFirstOperandType_SelectionIndexChanged: Unsupported DiType in From Combo.");
            } // switch ...

        } // cboSecondOperandType_SelectionChangeCommitted ...

        /// <summary>
        /// This event handler is called when the user exits the second operand
        /// data item entry control. It checks if the Subtype still needs selecting,
        /// and if so prompts for a new selection.
        /// </summary>
        private void diEntrySecondOperand_Leave(object sender, EventArgs e)
        {
            // Same rule as the other operands; after the second operand, focus goes to OK as the
            // last step.
            if (_Expression.SecondOperand.LogicalIndex != -1 && _Expression.SecondOperand.DiSubType == DISubTypes.Unconfigured)
            {
                if (ChangeSubType(_Expression.SecondOperand, diEntrySecondOperand) == DialogResult.Cancel)
                {
                    ((DIEntryControl)sender).Focus();
                    return;
                }
            }

            btnOK.Focus();
        } // diEntrySecondOperand_Leave ...

        private void pnlConstantSecondOperand_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This method indicates OK to close the dialog window with no action on the block.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Clearing this flag stops FormClosing from prompting, since Cancel discards changes
            // on purpose.
            _CheckSaveOnCancel = false;
            _Result = DialogResult.Cancel;
            Close();

        } // btnCancel_Click ...

        /// <summary>
        /// This method saves the user's changes to the block and closes
        /// the dialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // only do an expression check if it wasn't empty when the form opened
            if (!_ExpressionStartedEmpty || !_Expression.IsEmpty())
            {
                // Old errors are cleared first, so the message box only lists the problems found
                // in this check.
                _Expression.Errors.ResetErrors();
                if (!_Expression.IsValid())
                {
                    // On invalid input the dialog stays open and nothing is written to the block.
                    MessageBox.Show(App.ErrorListToMsgBox(_Expression.Errors), FlowChart_Resources.MsgBox_EditCalc, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                else _Block.ExpressionStr = _Expression.ExpressionToString();     // save string to block
            }

            // Properties are saved even when the expression was left alone, so connection or
            // comment edits are not lost.
            userPropertiesUI.SaveChanges();

            // The flag is cleared before Close so FormClosing does not ask again about changes
            // just saved.
            _CheckSaveOnCancel = false;
            _Result = DialogResult.OK;
            Close();

        } // btnOK_Click ...

        /// <summary>
        /// This event is called when the user clicks on the X on the top
        /// right hand corner of the dialog.
        /// </summary>
        private void EditBlockDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // check if X button was hit
            if (!_CheckSaveOnCancel) return;

            // Closing with the X while the expression is invalid discards it without asking.
            if (!_Expression.IsValid())
            {
                _Result = DialogResult.Cancel;
            }
            else
            {
                // The prompt appears only when the edited expression differs from the block's
                // string or the properties changed; Yes saves both and returns OK.
                if(_Block.ExpressionStr != _Expression.ExpressionToString() || userPropertiesUI.HasChanges) {
                    // changes don't match what user wants so prompt!
                    DialogResult messageBoxResult = MessageBox.Show(FlowChart_Resources.DialogClose_OKToClose, FlowChart_Resources.MsgBox_EditCalc, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                    if (messageBoxResult == DialogResult.Yes)
                    {
                        _Block.ExpressionStr = _Expression.ExpressionToString();
                        userPropertiesUI.SaveChanges();
                        _Result = DialogResult.OK;
                        return;
                    }
                }

                // Answering No, or having nothing changed, closes the dialog with Cancel.
                _Result = DialogResult.Cancel;
            }

        } // EditBlockDialog_Closing ...

        #endregion -- Dialog (Form) Events --

        /// <summary>
        /// This method frees up all resources used by the form.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The expression is disposed along with the form's components.
            _Expression.Dispose();

            if( disposing && ( components != null ) )
            {
                components.Dispose();
            } // if ...

            base.Dispose( disposing );

        } // Dispose ...

        /// <summary>
        /// This method responds to the user clicking on the help ? at the top of the
        /// dialog window and then getting the help cursor and then clicking on a particular
        /// element of the dialog: show the relevant help topic.
        /// </summary>
        private void DlgEditCalc_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_MathBlock]);
        } // DlgEditCalc_HelpButtonClicked ...

        /// <summary>
        /// This method responds to the user pressing the F1 key and requesting help: show
        /// the relevant help topic.
        /// </summary>
        private void DlgEditCalc_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_MathBlock]);
        } // DlgEditCalc_HelpRequested ...

        /// <summary>
        /// This method lets the user select the subtype of a data item whose subtype
        /// is still unconfigured.
        /// </summary>
        /// <param name="operand">Operand being configured.</param>
        /// <param name="diEntry">DIEntryControl being configured.</param>
        private DialogResult ChangeSubType(ExpressionOperand operand, DIEntryControl diEntry)
        {
            // The subtype choice is limited to integer subtypes.
            using (DlgSelectSubType dlg = new DlgSelectSubType(_Host, _Block.FlowChart.Project, operand, DlgSelectSubType.SubTypeOptions.IntegerOnly))
            {
                dlg.ShowDialog();
                // Choosing None is treated as a cancel: the data item is dropped so LogicalIndex
                // -1 stops the Leave handler from prompting again.
                if (dlg.SelectedSubType == DISubTypes.None)
                {
                    operand.LogicalIndex = -1;
                    diEntry.ResetText();
                    return DialogResult.Cancel;
                }
                else
                {
                    // The entry's text is refreshed so it shows the subtype just chosen.
                    diEntry.ResetText();
                    return DialogResult.OK;
                }
            }
        } // ChangeSubType...

        #region -- Designer --

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DlgEditMath));
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.tabControl = new TabControl();
            this.tabExpression = new TabPage();
            this.grpResult = new GroupBox();
            this.diEntryResult = new DIEntryControl();
            this.cboResultType = new ComboBox();
            this.lblResultType = new Label();
            this.grpOperator = new GroupBox();
            this.cboOperator = new ComboBox();
            this.grpSecondOperand = new GroupBox();
            this.pnlConstantSecondOperand = new ConstantEntryPanel();
            this.diEntrySecondOperand = new DIEntryControl();
            this.cboSecondOperandType = new ComboBox();
            this.lblSecondOperandType = new Label();
            this.grpFirstOperand = new GroupBox();
            this.pnlConstantFirstOperand = new ConstantEntryPanel();
            this.diEntryFirstOperand = new DIEntryControl();
            this.cboFirstOperandType = new ComboBox();
            this.lblFirstOperandType = new Label();
            this.tabProperties = new TabPage();
            this.userPropertiesUI = new PropertiesUI();
            this.tabControl.SuspendLayout();
            this.tabExpression.SuspendLayout();
            this.grpResult.SuspendLayout();
            this.grpOperator.SuspendLayout();
            this.grpSecondOperand.SuspendLayout();
            this.grpFirstOperand.SuspendLayout();
            this.tabProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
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
            this.tabExpression.BackColor = Color.Transparent;
            this.tabExpression.Controls.Add(this.grpResult);
            this.tabExpression.Controls.Add(this.grpOperator);
            this.tabExpression.Controls.Add(this.grpSecondOperand);
            this.tabExpression.Controls.Add(this.grpFirstOperand);
            resources.ApplyResources(this.tabExpression, "tabExpression");
            this.tabExpression.Name = "tabExpression";
            this.tabExpression.UseVisualStyleBackColor = true;
            // 
            // grpResult
            // 
            this.grpResult.Controls.Add(this.diEntryResult);
            this.grpResult.Controls.Add(this.cboResultType);
            this.grpResult.Controls.Add(this.lblResultType);
            resources.ApplyResources(this.grpResult, "grpResult");
            this.grpResult.Name = "grpResult";
            this.grpResult.TabStop = false;
            // 
            // diEntryResult
            // 
            this.diEntryResult.DIEOperand = null;
            resources.ApplyResources(this.diEntryResult, "diEntryResult");
            this.diEntryResult.IgnoreSubType = false;
            this.diEntryResult.IncludeSubtypeNone = true;
            this.diEntryResult.IncludeSubtypeUnconfigured = true;
            this.diEntryResult.LabelText = "Data Item";
            this.diEntryResult.Name = "diEntryResult";
            this.diEntryResult.ShowReadOnly = true;
            this.diEntryResult.ShowSubTypeInFind = true;
            this.diEntryResult.ShowSubTypeLabel = false;
            this.diEntryResult.SubTypeList = null;
            this.diEntryResult.Leave += new EventHandler(this.diEntryResult_Leave);
            // 
            // cboResultType
            // 
            this.cboResultType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboResultType.FormattingEnabled = true;
            resources.ApplyResources(this.cboResultType, "cboResultType");
            this.cboResultType.Name = "cboResultType";
            this.cboResultType.SelectionChangeCommitted += new EventHandler(this.cboResultType_SelectionChangeCommitted);
            this.cboResultType.DropDown += new EventHandler(this.cboResultType_DropDown);
            // 
            // lblResultType
            // 
            resources.ApplyResources(this.lblResultType, "lblResultType");
            this.lblResultType.Name = "lblResultType";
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
            this.cboOperator.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboOperator.FormattingEnabled = true;
            resources.ApplyResources(this.cboOperator, "cboOperator");
            this.cboOperator.Name = "cboOperator";
            this.cboOperator.SelectionChangeCommitted += new EventHandler(this.cboOperator_SelectionChangeCommitted);
            this.cboOperator.DropDown += new EventHandler(this.cboOperator_DropDown);
            // 
            // grpSecondOperand
            // 
            this.grpSecondOperand.Controls.Add(this.pnlConstantSecondOperand);
            this.grpSecondOperand.Controls.Add(this.diEntrySecondOperand);
            this.grpSecondOperand.Controls.Add(this.cboSecondOperandType);
            this.grpSecondOperand.Controls.Add(this.lblSecondOperandType);
            resources.ApplyResources(this.grpSecondOperand, "grpSecondOperand");
            this.grpSecondOperand.Name = "grpSecondOperand";
            this.grpSecondOperand.TabStop = false;
            // 
            // pnlConstantSecondOperand
            // 
            this.pnlConstantSecondOperand.BackColor = Color.DarkSeaGreen;
            resources.ApplyResources(this.pnlConstantSecondOperand, "pnlConstantSecondOperand");
            this.pnlConstantSecondOperand.Name = "pnlConstantSecondOperand";
            // 
            // diEntrySecondOperand
            // 
            this.diEntrySecondOperand.DIEOperand = null;
            resources.ApplyResources(this.diEntrySecondOperand, "diEntrySecondOperand");
            this.diEntrySecondOperand.IgnoreSubType = false;
            this.diEntrySecondOperand.IncludeSubtypeNone = true;
            this.diEntrySecondOperand.IncludeSubtypeUnconfigured = true;
            this.diEntrySecondOperand.LabelText = "Data Item";
            this.diEntrySecondOperand.Name = "diEntrySecondOperand";
            this.diEntrySecondOperand.ShowReadOnly = true;
            this.diEntrySecondOperand.ShowSubTypeInFind = true;
            this.diEntrySecondOperand.ShowSubTypeLabel = true;
            this.diEntrySecondOperand.SubTypeList = null;
            // 
            // cboSecondOperandType
            // 
            this.cboSecondOperandType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboSecondOperandType.FormattingEnabled = true;
            resources.ApplyResources(this.cboSecondOperandType, "cboSecondOperandType");
            this.cboSecondOperandType.Name = "cboSecondOperandType";
            this.cboSecondOperandType.SelectionChangeCommitted += new EventHandler(this.cboSecondOperandType_SelectionChangeCommitted);
            this.cboSecondOperandType.DropDown += new EventHandler(this.cboSecondOperandType_DropDown);
            // 
            // lblSecondOperandType
            // 
            resources.ApplyResources(this.lblSecondOperandType, "lblSecondOperandType");
            this.lblSecondOperandType.Name = "lblSecondOperandType";
            // 
            // grpFirstOperand
            // 
            this.grpFirstOperand.Controls.Add(this.pnlConstantFirstOperand);
            this.grpFirstOperand.Controls.Add(this.diEntryFirstOperand);
            this.grpFirstOperand.Controls.Add(this.cboFirstOperandType);
            this.grpFirstOperand.Controls.Add(this.lblFirstOperandType);
            resources.ApplyResources(this.grpFirstOperand, "grpFirstOperand");
            this.grpFirstOperand.Name = "grpFirstOperand";
            this.grpFirstOperand.TabStop = false;
            // 
            // pnlConstantFirstOperand
            // 
            this.pnlConstantFirstOperand.BackColor = Color.DarkSeaGreen;
            resources.ApplyResources(this.pnlConstantFirstOperand, "pnlConstantFirstOperand");
            this.pnlConstantFirstOperand.Name = "pnlConstantFirstOperand";
            // 
            // diEntryFirstOperand
            // 
            this.diEntryFirstOperand.DIEOperand = null;
            resources.ApplyResources(this.diEntryFirstOperand, "diEntryFirstOperand");
            this.diEntryFirstOperand.IgnoreSubType = false;
            this.diEntryFirstOperand.IncludeSubtypeNone = true;
            this.diEntryFirstOperand.IncludeSubtypeUnconfigured = true;
            this.diEntryFirstOperand.LabelText = "Data Item";
            this.diEntryFirstOperand.Name = "diEntryFirstOperand";
            this.diEntryFirstOperand.ShowReadOnly = true;
            this.diEntryFirstOperand.ShowSubTypeInFind = true;
            this.diEntryFirstOperand.ShowSubTypeLabel = true;
            this.diEntryFirstOperand.SubTypeList = null;
            // 
            // cboFirstOperandType
            // 
            this.cboFirstOperandType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboFirstOperandType.FormattingEnabled = true;
            resources.ApplyResources(this.cboFirstOperandType, "cboFirstOperandType");
            this.cboFirstOperandType.Name = "cboFirstOperandType";
            this.cboFirstOperandType.SelectionChangeCommitted += new EventHandler(this.cboFirstOperandType_SelectionChangeCommitted);
            this.cboFirstOperandType.DropDown += new EventHandler(this.cboFirstOperandType_DropDown);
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
            // DlgEditMath
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgEditMath";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.EditDialog_Load);
            this.HelpButtonClicked += new CancelEventHandler(this.DlgEditCalc_HelpButtonClicked);
            this.FormClosing += new FormClosingEventHandler(this.EditBlockDialog_FormClosing);
            this.HelpRequested += new HelpEventHandler(this.DlgEditCalc_HelpRequested);
            this.tabControl.ResumeLayout(false);
            this.tabExpression.ResumeLayout(false);
            this.grpResult.ResumeLayout(false);
            this.grpResult.PerformLayout();
            this.grpOperator.ResumeLayout(false);
            this.grpSecondOperand.ResumeLayout(false);
            this.grpSecondOperand.PerformLayout();
            this.grpFirstOperand.ResumeLayout(false);
            this.grpFirstOperand.PerformLayout();
            this.tabProperties.ResumeLayout(false);
            this.ResumeLayout(false);

        } // InitializeComponent ...

        #endregion -- Designer --
    } // class DlgEditMath ...
} // namespace TELRITRO.Brarara ...
