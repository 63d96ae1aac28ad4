/*
 * Collects one value from the user through the constant-entry panel and bounds it by the target
 * data item's type. Setup must run before the dialog is shown: it builds a constant
 * ExpressionOperand, sets its integer range from the type pair, seeds it with the current value,
 * and passes it and this dialog (as the validation callback) to the panel. After closing, callers
 * read Result, DataEntryComplete and Value.
 */
using AppUtilities;
using BusinessObjects;
using System;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    sealed partial class DlgEnterDebugValue:Form,IDataItemValidation
    {
        private readonly ErrorList _Errors;
        private FrmMain _Host;
        private Project _Project;
        private DITypes _DIType;
        private DISubTypes _DISubType;
        /// <summary>
        /// When false, Setup removes the control box, hides Cancel and relabels OK, so OK is the
        /// user's only way out.
        /// </summary>
        private bool _AllowCancel;

        private ExpressionOperand _Operand;

        public DlgEnterDebugValue()
        {
            InitializeComponent();
            _Errors = new ErrorList();
            DataEntryComplete = false;
        }

        public void Setup(FrmMain host,Project project,DITypes diType,DISubTypes diSubType,string currentValue,bool allowCancel)
        {
            _Host=host;
            _Project=project;
            _DIType = diType;
            _DISubType = diSubType;
            _AllowCancel=allowCancel;
            ControlBox = allowCancel;
            // Defaults to Cancel, so closing without a successful OK reads as cancelled.
            Result = DialogResult.Cancel;
            if (!_AllowCancel)
            {
                btnCancel.Visible = false;
                btnOK.Text=Nano_Resources.DlgEnterValue_Enter;
            }
            _Operand = new ExpressionOperand(_Project,_Errors) { DiType = DITypes.Constant,DiSubType=diSubType };
            if (diType==DITypes.DIAOUT && diSubType==DISubTypes.Integer)
            {
                _Operand.MinIntegerValue=App.Min_IntValue;
                _Operand.MaxIntegerValue=App.Max_IntValue;
            }
            else if (diType==DITypes.DITMRCNTR && diSubType==DISubTypes.Integer)
            {
                // Timer/counter integers start at 0 rather than App.Min_IntValue.
                _Operand.MinIntegerValue = 0;
                _Operand.MaxIntegerValue = App.Max_IntValue;
            }
            else if (diType==DITypes.Constant && diSubType==DISubTypes.Integer)
            {
                _Operand.MinIntegerValue = App.Min_IntValue;
                _Operand.MaxIntegerValue = App.Max_IntValue;
            }
            else if (diType==DITypes.Register)
            {
                _Operand.MinIntegerValue=App.Min_IntValue;
                _Operand.MaxIntegerValue=App.Max_IntValue;
                // Register values are always entered as integers, whatever subtype the caller
                // passed.
                _Operand.DiSubType = DISubTypes.Integer;
            }
            _Operand.FormattedValue = currentValue;
            pnlConstantEntry.Setup(host,_Operand,this);
            pnlConstantEntry.ResetValue();
        }

        /// <summary>
        /// Result to indicate if the dialog needs to be shown again.
        /// </summary>
        public DialogResult Result { get;private set; }

        public bool DataEntryComplete { get;private set; }

        public string Value
        {
            get { return _Operand.Value; }
        }

        #region Event Handlers

        private void DlgEnterDebugValueLoad(object sender,EventArgs e)
        {
            pnlConstantEntry.Focus();
            pnlConstantEntry.SetFocus();
        }

        private void BtnOKClick(object sender,EventArgs e)
        {
            // An empty or all-blank value closes with Result Cancel and DataEntryComplete still
            // false, which tells the caller to show the dialog again.
            if (_Operand.Value.Trim().Length==0)
            {
                Result = DialogResult.Cancel;
                Close();
                return;
            }
            Result = DialogResult.OK;
            DataEntryComplete = true;
            Close();
        }

        private void BtnCancelClick(object sender,EventArgs e)
        {
            // Result stays at the Cancel set in Setup; only entry completion is flagged.
            DataEntryComplete = true;
            Close();
        }

        /// <summary>
        /// Leaving the panel unvalidated is allowed only when focus has moved to Cancel, so
        /// validation cannot block cancelling.
        /// </summary>
        bool IDataItemValidation.IsUnValidatedLeaveOK(Control sender) { return ActiveControl==btnCancel; }

        /// <summary>
        /// Lets the panel trigger the same OK handling as the button.
        /// </summary>
        void IDataItemValidation.OK_Click_Callback(object sender,EventArgs e) { BtnOKClick(sender,e); }

        void IDataItemValidation.ValidatedLeave_Callback(object sender) {}

        #endregion
    }
}
