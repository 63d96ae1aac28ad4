/*
 * Edits a flow chart's Begin block in a modal dialog. Setup must run before the form is shown,
 * because Load reads the block and the working expression that Setup creates. Load refreshes the
 * block's parameters, parses its expression string into the working copy and fills the grid in LID
 * order. OK copies each row's mapping type back by position, validates, and writes the string and
 * the properties back to the block. Closing with the X button instead asks whether to keep
 * changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    internal sealed partial class DlgEditBegin : Form, IDataItemValidation
    {
        /// <summary>
        /// The values match the order the designer adds the grid columns in, so they serve as
        /// column indexes 0, 1 and 2.
        /// </summary>
        private enum GridCols { Type = 0, LID, TagName };

        /// <summary>
        /// Becomes OK only through the OK handler or a Yes answer in the close prompt.
        /// </summary>
        private DialogResult _Result = DialogResult.Cancel;
        private FrmMain _Host;						// Needed for the help system
        private FrmFlowChartEditor _FlowChartEditor = null;
        private BlockBase _Block = null;
        private BeginExpression _Expression = null;
        private string _StartingExpressionStr = null;
        /// <summary>
        /// The Cancel and OK handlers clear this so FormClosing skips its prompt; it stays true for
        /// any other close.
        /// </summary>
        private bool _CheckSaveOnCancel = true;		// Validate close via X button?
        private bool _DialogLoaded;					// Used to ignore events fired before loading is complete

        #region IDataItemValidation Interface
        bool IDataItemValidation.IsUnValidatedLeaveOK(Control sender)
        {
            // Lets focus leave an unvalidated field only when the user is on the Cancel button;
            // every other case keeps the focus.
            if (ActiveControl == btnCancel)
                return true;							// Active control is the close button, it's ok

            return false;
        }

        void IDataItemValidation.OK_Click_Callback(object sender, EventArgs e)
        {
            // Sends callers of the interface through the same validate-and-save path as the OK
            // button.
            btnOK_Click(sender, e);
        }

        void IDataItemValidation.ValidatedLeave_Callback(object sender) // Not Used for this dialog
        {
        }
        #endregion

        public DialogResult Result
        {
            get { return _Result; }
        }
        public bool OffsetRequested { get; set; }

        //##############################################################################################
        #region Constructor & Setup
        public DlgEditBegin()
        {
            _DialogLoaded = false;
            InitializeComponent();

            // The combo items must be the exact display strings from ParamTypeDisplay, since the
            // OK handler maps cell text back to a key by value lookup.
            DataGridViewComboBoxColumn typeColumn = (DataGridViewComboBoxColumn)dgvParams.Columns[(int)GridCols.Type];
            typeColumn.Items.Add(ExpressionOperand.ParamTypeDisplay[ExpressionOperand.ParamTypes.MapRequired]);
            typeColumn.Items.Add(ExpressionOperand.ParamTypeDisplay[ExpressionOperand.ParamTypes.MapOptional]);
            typeColumn.Items.Add(ExpressionOperand.ParamTypeDisplay[ExpressionOperand.ParamTypes.Local]);

            OffsetRequested = false;
        }

        public void Setup(FrmMain host, FrmFlowChartEditor editor, BlockBase block, EditDialogTab tab)
        {
            // Load later casts _Block to BeginBlock, so any other block type is refused here.
            if (block == null || !(block is BeginBlock))
                throw new Exception("DlgEditBegin.Setup: Begin block edit dialog passed an incorrect block!");

            // Save our block pointers
            _Host = host;
            _Block = block;
            _FlowChartEditor = editor;

            // Make a working copy of the expression so we don't destroy the one tied to the block being edited
            _Expression = new BeginExpression(_Block);
            // Kept for HasExpressionChanges, which compares the block's current string against it.
            _StartingExpressionStr = block.ExpressionStr;

            // Properties page is the flow target user properties control
            userPropertiesUI.Setup(host, block, _FlowChartEditor, this);

            // Standard method to pass the focus tab(s)
            if (tab == EditDialogTab.Expression)
                tabControl.SelectTab("tabExpression");
            else
                tabControl.SelectTab("tabProperties");
            // Setup for brarara runtime, allow view only - yet changes can be made (ie offset, user properties, etc)
            if (App.OnLine)
            {
                // OK is disabled online, but btnOffset calls the OK handler directly, so the
                // offset path still validates and saves.
                btnOK.Enabled = false;
                btnCancel.Text = Nano_Resources.Close;
            }
        }
        #endregion

        //##############################################################################################
        #region Event Handlers
        private void EditDialog_Load(object sender, EventArgs e)
        {
            _DialogLoaded = false;
            _Result = DialogResult.Cancel;

            // Only these three chart types set a title; any other type keeps the title from the
            // resources.
            switch (_Block.FlowChart.Type)
            {
                case ChartTypes.ActionObj:
                    Text = "Begin Action Object";
                    break;
                case ChartTypes.TestObj:
                    Text = "Begin Test Object";
                    break;
                case ChartTypes.TaskChart:
                    Text = "Begin Task Object";
                    break;
            }


            // The block's parameters are brought up to date with the chart's data items first,
            // so the grid shows the items the chart uses now.
            ((BeginBlock)_Block).UpdateExpression();

            // A string that fails to parse throws, so the dialog never opens on it.
            if (!_Expression.StringToExpression(_Block.ExpressionStr))
                throw new System.Exception("DlgEditBegin.EditDialogLoad: Invalid Begin Expression String Encountered!");

            if (string.IsNullOrEmpty(_Block.ExpressionStr))
            {
                // Nothing in expression, so nothing to load
            }
            else
            {
                // Rows are added in LID order, so row i matches Parameters[i]; the OK handler
                // depends on that pairing.
                _Expression.SortByLID();
                for (int i = 0; i < _Expression.Parameters.Count; i++)
                {
                    ExpressionOperand opnd = _Expression.Parameters[i];
                    dgvParams.Rows.Add(new object[] { ExpressionOperand.ParamTypeDisplay[opnd.ParamType], opnd.Logical_ID, opnd.TagName });
                }
            }

            // Hide expression parameter mapping column if Flow Target Tag Mapping is not enabled
            if (!App.Config_ObjectMappingEnabled)
            {
                // The column is only hidden, so its cells still hold values and the OK handler
                // still reads them.
                dgvParams.Columns[(int)GridCols.Type].Visible = false;
            }

            _DialogLoaded = true;
        }

        /// <summary>
        /// Returns True if any connector object changes are detected, otherwise False
        /// </summary>
        private bool HasConnectionChanges
        {
            get { return userPropertiesUI.HasConnectorChanges; }
        }

        /// <summary>
        /// Returns True if comment change is detected, otherwise False
        /// </summary>
        private bool HasCommentChanges
        {
            get { return userPropertiesUI.HasBlockChanges; }
        }

        /// <summary>
        /// Returns True if expression changes are detected, otherwise False
        /// </summary>
        private bool HasExpressionChanges
        {
            // True only after the OK path or the close prompt has written a string different from
            // the one seen at Setup.
            get { return _Block.ExpressionStr != _StartingExpressionStr; }
        }

        /// <summary>
        /// Returns True if comment, expression, or connector object changes are detected, otherwise False
        /// </summary>
        public bool HasChanges
        {
            get { return HasExpressionChanges || userPropertiesUI.HasChanges; }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is written to the block, and the cleared flag stops FormClosing from
            // prompting.
            _CheckSaveOnCancel = false;
            _Result = DialogResult.Cancel;
            Close();
        }
        
        private void btnOK_Click(object sender, EventArgs e)
        {            
            _Expression.SortByLID();
            // The mapping column sorts automatically, so the user may have reordered rows; sorting
            // both the grid and the parameters by LID lines them up again. Parameters with LIDs 3,
            // 1, 2 end with row 0 and Parameters[0] both at LID 1.
            dgvParams.Sort(dgvParams.Columns[(int)GridCols.LID], ListSortDirection.Ascending);
            for (int i = 0; i < _Expression.Parameters.Count; i++)
            {
                // The cell's display text is found among the dictionary's values, and that index
                // picks the matching key; text not in the list gives -1, which the assert reports
                // only in debug builds.
                int typeIndex = ExpressionOperand.ParamTypeDisplay.IndexOfValue(dgvParams[(int)GridCols.Type, i].Value.ToString());
                System.Diagnostics.Debug.Assert(typeIndex >= 0, "typeIndex >= 0");
                _Expression.Parameters[i].ParamType = ExpressionOperand.ParamTypeDisplay.Keys[typeIndex];
            }
            // Clears errors from an earlier failed attempt so the message box lists only the
            // current ones.
            _Expression.Errors.ResetErrors();
            if (!_Expression.IsValid())
            {
                // On failure the dialog stays open and nothing is saved.
                MessageBox.Show(App.ErrorListToMsgBox(_Expression.Errors), FlowChart_Resources.MsgBox_EditBegin,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // The block changes only after validation passes; properties are saved next, then
                // the form closes with OK.
                _Block.ExpressionStr = _Expression.ExpressionToString();
                userPropertiesUI.SaveChanges();

                _CheckSaveOnCancel = false;
                _Result = DialogResult.OK;
                Close();
            }
        }

        private void btnOffset_Click(object sender, EventArgs e)
        {
            // Set before validation, so if validation fails the dialog stays open with the flag
            // still true.
            OffsetRequested = true;
            btnOK_Click(sender, e);
        }

        private void EditBlockDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Reached only when the close did not come from the OK or Cancel handlers, such as the
            // X button.
            if (!_CheckSaveOnCancel)
                return;

            // An invalid working expression closes without prompting and discards the edits.
            if (!_Expression.IsValid())
            {
                _Result = DialogResult.Cancel;
            }
            else
            {
                // The working copy gets grid type choices only in the OK handler, so this compare
                // sees just the parsed expression and property changes.
                if (_Block.ExpressionStr != _Expression.ExpressionToString() || userPropertiesUI.HasChanges)
                {
                    DialogResult result = MessageBox.Show(FlowChart_Resources.DialogClose_OKToClose, FlowChart_Resources.MsgBox_EditBegin,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

                    if (result == DialogResult.Yes)
                    {
                        _Block.ExpressionStr = _Expression.ExpressionToString();
                        userPropertiesUI.SaveChanges();

                        _Result = DialogResult.OK;
                        return;
                    }
                }

                // Reached on a No answer or when nothing changed; e.Cancel is never set, so the
                // form closes either way.
                _Result = DialogResult.Cancel;
            }
        }
        #endregion

        //##############################################################################################
        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // Releases the working expression that Setup created for the block.
            _Expression.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        //##############################################################################################
        #region Help
        private void DlgEditBegin_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // Both help triggers open the same Begin block topic with the main form as the owner.
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_BeginBlock]);
        }

        private void DlgEditBegin_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_BeginBlock]);
        }
        #endregion
    }
}
