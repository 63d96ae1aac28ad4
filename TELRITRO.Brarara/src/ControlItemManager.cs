/*
 * Keeps one editing row for a control item in step with the item: an operand-type combo box, a
 * data-item entry control, an action combo box and a clear button. Setup stores the host, item and
 * controls, attaches the event handlers and builds views over the item's operand-type and action
 * tables, filling the fields that ResetValue and every handler rely on. ResetValue copies the
 * item's operand and action into the controls, while the combo handlers and the entry's leave
 * handler write user choices back into the item. _LastType and _LastSubType remember what the
 * action list was built for, so a change of operand type or subtype drops the action and rebinds
 * the list. Flags keep handlers idle while values are reset or data sources rebound, and the
 * enable states follow App.OnLine.
 */
using System;
using TELRITRO.Brarara;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BusinessObjects;
using AppUtilities;
using System.Diagnostics;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// Owns no controls of its own; it works on the controls handed to Setup.
    /// </summary>
    internal sealed class ControlItemManager
    {
        // Fields
        private DataView _ActionDataView;
        private TELRITRO.Brarara.FrmMain _Host;
        private BusinessObjects.ControlItem _Item;
        private IDataItemValidation _IDataItemValidation;
        /// <summary>
        /// With _LastType, records the operand type and subtype the action list was last built for;
        /// ValidatedDIEntry_Leave compares the operand against them.
        /// </summary>
        private AppUtilities.DISubTypes _LastSubType;
        private AppUtilities.DITypes _LastType;
        /// <summary>
        /// True only while ResetValue runs, so the selection handlers ignore the selection changes
        /// it makes.
        /// </summary>
        private bool _ResetingValue = false;
        /// <summary>
        /// Set at the end of Setup; the selection handlers do nothing before then.
        /// </summary>
        private bool _SetupComplete = false;
        /// <summary>
        /// True while cboAction, or for the next field cboType, is given its data source, so the
        /// binding's own selection events are not taken as user choices.
        /// </summary>
        private bool _ActionDataSourceChanging = false;
        private bool _TypeDataSourceChanging = false;
        private DataView _TypeDataView;
        private Button btnClear;
        private ComboBox cboAction;
        private ComboBox cboType;
        private TELRITRO.Brarara.DIEntryControl diEntry;
        private Label lblAction;
        private Label lblType;

        // Methods
        public ControlItemManager()
        {
            _LastType = AppUtilities.DITypes.Undefined;
            _LastSubType = AppUtilities.DISubTypes.Undefined;
        }

        /// <summary>
        /// Each call attaches the event handlers again, and every other method relies on the fields
        /// set here.
        /// </summary>
        public void Setup(TELRITRO.Brarara.FrmMain host, BusinessObjects.ControlItem item, IDataItemValidation dataItemValidationInterface, Label lblType, ComboBox cboType, TELRITRO.Brarara.DIEntryControl diEntry, Label lblAction, ComboBox cboAction, Button btnClear)
        {
            _Host = host;
            _Item = item;
            _IDataItemValidation = dataItemValidationInterface;
            this.lblType = lblType;
            this.cboType = cboType;
            this.diEntry = diEntry;
            this.lblAction = lblAction;
            this.cboAction = cboAction;
            this.btnClear = btnClear;
            cboType.DropDown += new EventHandler(cboType_DropDown);
            cboType.SelectionChangeCommitted += new EventHandler(cboType_SelectionChangeCommitted);
            cboAction.DropDown += new EventHandler(cboAction_DropDown);
            cboAction.SelectionChangeCommitted += new EventHandler(cboAction_SelectionChangeCommitted);
            btnClear.Click += new EventHandler(btnClear_Click);
            // Each table is loaded before a view is built over it.
            _Item.GetOperandTypeDataTable();
            _TypeDataView = new DataView(_Item.OperandTypeDataTable);
            _Item.GetActionDataTable();
            _ActionDataView = new DataView(_Item.ActionDataTable);
            diEntry.Setup(host, dataItemValidationInterface, _Item.Operand, false);
            // IgnoreSubType starts true; ResetValue and cboType_SelectionChangeCommitted turn it
            // off only for Register operands.
            diEntry.IgnoreSubType = true;
            diEntry.ShowReadOnly = false;
            // Editing controls can be enabled only while App.OnLine is false.
            cboType.Enabled = (bool)App.OnLine == false;
            diEntry.Enabled = (bool)App.OnLine == false;
            cboAction.Enabled = (bool)App.OnLine == false;
            btnClear.Enabled = (bool)App.OnLine == false;
             // Set last, so events raised by the work above are not handled as user choices.
             _SetupComplete = true;
        }

        /// <summary>
        /// Copies the item's operand and action into the controls; selection events raised
        /// meanwhile are ignored because _ResetingValue is set.
        /// </summary>
        public void ResetValue()
        {
            DataRow[] values;
            _ResetingValue = true;
            if (diEntry.GetOperand() != _Item.Operand)
            {
                diEntry.SetOperand(_Item.Operand);
            }
            if (_TypeDataView != null)
            {
                // The type view is replaced by a new one over the current OperandTypeDataTable.
                _TypeDataView.Dispose();
            }
            _TypeDataView = new DataView(_Item.OperandTypeDataTable);
            // With no operand type, both combos are unbound and only the type combo and the clear
            // button can be enabled.
            if (_Item.Operand.DiType == DITypes.Undefined)
            {
                cboType.Enabled = (bool)App.OnLine == false;
                diEntry.Enabled = false;
                cboAction.Enabled = false;
                btnClear.Enabled = (bool)App.OnLine == false;
                cboType.DataSource = null;
                cboType.SelectedIndex = -1;
                _LastType = DITypes.Undefined;
                _LastSubType = DISubTypes.Undefined;
                diEntry.ResetText();
                cboAction.DataSource = null;
                cboAction.SelectedIndex = -1;
            }
            else
            {
                cboType.DataSource = null;
                // Calls the drop-down handler directly to bind the type list; the type is defined
                // here, so the handler leaves it as it is.
                cboType_DropDown(null, null);
                // For a type whose integer value is 3 the filter reads "FormattedValue = 3", and
                // the matching row's Index column gives the combo position.
                string filter = string.Format("FormattedValue = {0}", (int)_Item.Operand.DiType);
                values = _Item.OperandTypeDataTable.Select(filter);
                // Zero or several matching rows mean the operand type is not in the table, and the
                // reset stops with an exception.
                if (values.Length != 1)
                {
                    throw new Exception("DlgEditControl.ResetValue: Invalid operand type in decision expression");
                }
                cboType.SelectedIndex = (int)values[0]["Index"];
                diEntry.ResetText();
                diEntry.Enabled = !App.OnLine && (cboType.SelectedItem != null);
                // A deleted operand, or one with logical index -1, leaves the action combo
                // disabled with nothing selected.
                if (diEntry.DIEOperand.IsDeleted || (diEntry.DIEOperand.LogicalIndex == -1))
                {
                    cboAction.Enabled = false;
                    cboAction.SelectedIndex = -1;
                }
                else
                {
                    _Item.GetActionDataTable();
                    // If the list was unbound and the action undefined, the drop-down handler sets
                    // the action to the first row's value, so the branch below selects that row.
                    cboAction_DropDown(null, null);
                    if (_Item.Action != ControlItem.ActionTypes.Undefined)
                    {
                        filter = string.Format("FormattedValue = {0}", (int)_Item.Action);
                        values = _Item.ActionDataTable.Select(filter);
                        if (values.Length != 1)
                        {
                            throw new Exception("DlgEditControl.ResetValue: Invalid action in decision expression");
                        }
                        cboAction.SelectedIndex = (int)values[0]["Index"];
                    }
                    else
                    {
                        cboAction.SelectedIndex = -1;
                    }
                    cboAction.Enabled = (bool)App.OnLine == false;
                }
            }
            // Records what the controls now show, so ValidatedDIEntry_Leave can tell later whether
            // the type or subtype changed.
            _LastType = _Item.Operand.DiType;
            _LastSubType = _Item.Operand.DiSubType;
            if (_Item.Operand.DiType == DITypes.Register)
            {
                diEntry.IgnoreSubType = false;
                // A Register operand with subtype AllTCs is narrowed to TC in the item while
                // _LastSubType keeps AllTCs, so the next ValidatedDIEntry_Leave reloads the
                // actions.
                if (_Item.Operand.DiSubType == DISubTypes.AllTCs)
                {
                    _Item.Operand.DiSubType = DISubTypes.TC;
                }
            }
            else
            {
                diEntry.IgnoreSubType = true;
            }
            _ResetingValue = false;
        }

        /// <summary>
        /// Unbinding both combos makes the next drop-down rebind them; if the cleared item's type
        /// or action reads Undefined, the drop-down handlers then default it to the first row.
        /// Enable states are not changed here.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            _Item.Clear();
            cboType.DataSource = null;
            _LastType = DITypes.Undefined;
            _LastSubType = DISubTypes.Undefined;
            diEntry.ResetText();
            cboAction.DataSource = null;
        }

        private void btnClear_Paint(object sender, PaintEventArgs e)
        {
            // Draws the button's client area as a combo-box drop-down button.
            ControlPaint.DrawComboButton(e.Graphics, ((Button)sender).ClientRectangle, ButtonState.Normal);
        }

        private void btnFind_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawComboButton(e.Graphics, ((Button)sender).ClientRectangle, ButtonState.Normal);
        }

        /// <summary>
        /// Binds the action list lazily on first drop-down. The flag keeps the binding's own
        /// selection events from being taken as a user choice, and an undefined action defaults to
        /// the first row, with the field that picking that action gives.
        /// </summary>
        private void cboAction_DropDown(object sender, EventArgs e)
        {
            if (cboAction.DataSource == null)
            {
                _ActionDataSourceChanging = true;
                cboAction.DataSource = _ActionDataView;
                cboAction.ValueMember = "FormattedValue";
                cboAction.DisplayMember = "Display";
                if (_Item.Action == ControlItem.ActionTypes.Undefined)
                {
                    // The view's indexer throws when the action table has no rows.
                    _Item.Action = (ControlItem.ActionTypes)_ActionDataView[0]["FormattedValue"];
                    SetTCFieldForAction();
                }
                _ActionDataSourceChanging = false;
            }
        }

        private void cboAction_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Acts only on a committed choice after Setup, outside ResetValue and outside
            // data-source binding.
            if (_SetupComplete && !_ResetingValue && (cboAction.DataSource != null) && (cboAction.SelectedItem != null) && !_ActionDataSourceChanging)
            {
                ControlItem.ActionTypes selectedAction = (ControlItem.ActionTypes)((DataRowView)cboAction.SelectedItem)["FormattedValue"];
                _Item.Action = selectedAction;
                SetTCFieldForAction();
            }
        }

        /// <summary>
        /// Only TC and HSC operands get a field: Increment, Decrement, Enable and Reenable target
        /// Preset, while Start, Stop, Restart, Disable and Reset target Accumulator; other operand
        /// types are left alone.
        /// </summary>
        private void SetTCFieldForAction()
        {
            if ((_Item.Operand.DiType == DITypes.TC) || (_Item.Operand.DiType == DITypes.HSC))
            {
                switch (_Item.Action)
                {
                    case ControlItem.ActionTypes.Increment:
                    case ControlItem.ActionTypes.Decrement:
                    case ControlItem.ActionTypes.Enable:
                    case ControlItem.ActionTypes.Reenable:
                        _Item.Operand.TCField = TCFields.Preset;
                        break;

                    case ControlItem.ActionTypes.Start:
                    case ControlItem.ActionTypes.Stop:
                    case ControlItem.ActionTypes.Restart:
                    case ControlItem.ActionTypes.Disable:
                    case ControlItem.ActionTypes.Reset:
                        _Item.Operand.TCField = TCFields.Accumulator;
                        break;

                    default:
                        // Debug.Fail acts only in debug builds; in release builds an unlisted
                        // action leaves TCField unchanged.
                        Debug.Fail("Invalid TCField");
                        break;
                }
            }
        }

        /// <summary>
        /// Binds the type list when the combo is unbound; an undefined operand type takes the first
        /// row's value and the entry control is enabled when offline.
        /// </summary>
        private void cboType_DropDown(object sender, EventArgs e)
        {
            if (cboType.DataSource == null)
            {
                _TypeDataSourceChanging = true;
                cboType.DataSource = _TypeDataView;
                cboType.ValueMember = "FormattedValue";
                cboType.DisplayMember = "Display";
                if (_Item.Operand.DiType == DITypes.Undefined)
                {
                    _Item.Operand.DiType = (DITypes)_TypeDataView[0]["FormattedValue"];
                    diEntry.Enabled = (bool)App.OnLine == false;
                }
                _TypeDataSourceChanging = false;
            }
        }

        private void cboType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (_SetupComplete && !_ResetingValue && (cboType.DataSource != null) && (cboType.SelectedItem != null) && !_TypeDataSourceChanging)
            {
                DITypes selectedType = (DITypes)((DataRowView)cboType.SelectedItem)["FormattedValue"];
                // Re-picking the type already recorded in _LastType changes nothing.
                if (selectedType != _LastType)
                {
                    _Item.Operand.Clear();
                    _Item.Operand.DiType = selectedType;
                    cboAction.Enabled = false;
                    cboAction.DataSource = null;
                    _Item.Action = ControlItem.ActionTypes.Undefined;
                    // Set to Undefined rather than the new type, so the next
                    // ValidatedDIEntry_Leave sees a change and reloads the action list.
                    _LastType = DITypes.Undefined;
                    _LastSubType = DISubTypes.Undefined;
                    // Register and TC operands get subtype TC, TC also gets the Preset field, and
                    // every other type gets Input.
                    switch (selectedType)
                    {
                        case DITypes.Register:
                            _Item.Operand.DiSubType = DISubTypes.TC;
                            diEntry.IgnoreSubType = false;
                            break;

                        case DITypes.TC:
                            _Item.Operand.DiSubType = DISubTypes.TC;
                            _Item.Operand.TCField = TCFields.Preset;
                            diEntry.IgnoreSubType = true;
                            break;

                        default:
                            _Item.Operand.DiSubType = DISubTypes.Input;
                            diEntry.IgnoreSubType = true;
                            break;
                    }
                    diEntry.ResetText();
                    diEntry.Enabled = (bool)App.OnLine == false;
                    diEntry.Focus();
                }
            }
        }

        /// <summary>
        /// Checks the entered operand when the entry control is left, then rebuilds the action list
        /// if the type or subtype differs from what it was last built for.
        /// </summary>
        public void ValidatedDIEntry_Leave(object sender, EventArgs e)
        {
            if (_Item.Operand.DiType == DITypes.Register)
            {
                if (_Item.Operand.DiSubType == DISubTypes.Undefined)
                {
                    // A Register with no subtype is set to TC both in the operand and in the
                    // project's data item for that operand.
                    _Item.Operand.DiSubType = DISubTypes.TC;
                    DataItem dataItem = _Item.Block.FlowChart.Project.GetDataItem(_Item.Operand);
                    dataItem.SubType = DISubTypes.TC;
                }
                else if (_Item.Operand.DiSubType != DISubTypes.TC)
                {
                    // Any other register subtype is refused; focus returns to the entry and
                    // _LastType and _LastSubType stay unchanged.
                    MessageBox.Show(string.Format(global::TELRITRO.Brarara.FlowChart_Resources.Error_BlockEdit_InvalidRegisterSubType, _Item.Operand.LogicalIndex));
                    diEntry.Focus();
                    return;
                }
            }
            else if (_Item.Operand.DiSubType == DISubTypes.Undefined)
            {
                // A non-register operand without a subtype makes the user pick one; choosing Input
                // clears the logical index and the action list and returns focus to the entry.
                using (var dlgSelectSubType = new DlgSelectSubType(_Host, _Item.Block.FlowChart.Project,
                                                                   _Item.Operand, DlgSelectSubType.SubTypeOptions.All))
                {
                    dlgSelectSubType.ShowDialog();
                    if (dlgSelectSubType.SelectedSubType == DISubTypes.Input)
                    {
                        _Item.Operand.LogicalIndex = -1;
                        diEntry.ResetText();
                        cboAction.DataSource = null;
                        cboAction.SelectedIndex = -1;
                        diEntry.Focus();
                        return;
                    }
                    diEntry.ResetText();
                }
            }
            else if (_Item.Operand.DiType == DITypes.HSC)
            {
                // HSC logical index 0 or 1 is refused when that counter's mode is Disabled in the
                // project configuration; other indexes are not checked here.
                if (((_Item.Operand.LogicalIndex == 0) && (_Host.Project.Configuration.HSC[0].Mode == DeviceConfig.HSCModes.Disabled)) || ((_Item.Operand.LogicalIndex == 1) && (_Host.Project.Configuration.HSC[1].Mode == DeviceConfig.HSCModes.Disabled)))
                {
                    MessageBox.Show(string.Format(global::TELRITRO.Brarara.FlowChart_Resources.Error_BlockEdit_InvalidHSC, _Item.Operand.LogicalIndex));
                    diEntry.Focus();
                    return;
                }
            }
            // Reloads when the type changed, when the last subtype was AllTCs, or when a TC
            // operand's subtype moved to or from TC. Example: after a type choice sets _LastType
            // to Undefined, a TC operand gives Undefined != TC here, so the list is rebuilt.
            if (((_LastType != _Item.Operand.DiType) || (_LastSubType == DISubTypes.AllTCs)) || ((_Item.Operand.DiType == DITypes.TC) && (_LastSubType == DISubTypes.TC) && (_Item.Operand.DiSubType != DISubTypes.TC)) || ((_Item.Operand.DiType == DITypes.TC) && (_LastSubType != DISubTypes.TC) && (_Item.Operand.DiSubType == DISubTypes.TC)))
            {
                _Item.GetActionDataTable();
                cboAction.Enabled = (bool)App.OnLine == false;
                // Unbinding with the action Undefined makes the next drop-down select the first
                // row of the reloaded table and set the TC field for it.
                cboAction.DataSource = null;
                _Item.Action = ControlItem.ActionTypes.Undefined;
            }
            // Recorded only when the operand passed every check above.
            _LastType = _Item.Operand.DiType;
            _LastSubType = _Item.Operand.DiSubType;
        }
    }
}
