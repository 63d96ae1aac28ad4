/*
 * Edits a control block's expression of four items in a dialog, alongside a properties tab handled
 * by PropertiesUI. Each expression row has a group box of type and action combos, a data item
 * entry and a clear button, driven by its own ControlItemManager bound to one slot of a
 * ControlExpression. The constructor builds the controls and managers. Setup must then bind the
 * block and managers before the form loads, and Load parses the block's stored string into the
 * expression. OK validates and writes the string back; other closes may prompt to keep changes.
 */
using System;
using System.Windows.Forms;
using BusinessObjects;
using AppUtilities;


namespace TELRITRO.Brarara
{
    /// <summary>
    /// The IDataItemValidation members let each data item entry control ask the dialog whether
    /// focus may leave it, and pass its validated leave or an OK press back here.
    /// </summary>
    internal sealed class DlgEditControl : Form, IDataItemValidation
    {
        /// <summary>
        /// Set to Cancel at Load, then overwritten by OK or the closing logic; callers read it
        /// through Result after the dialog closes.
        /// </summary>
        private DialogResult _Result;
        private FrmMain _Host;
        private FrmFlowChartEditor _FlowChartEditor;
        private BlockBase _Block;
        private ControlExpression _Expression;
        /// <summary>
        /// Snapshot of the block's string taken in Setup, which HasExpressionChanges compares
        /// against.
        /// </summary>
        private string _StartingExpressionStr;


        /// <summary>
        /// Recorded at Load so OK can skip validation when the expression was empty and is still
        /// empty.
        /// </summary>
        private bool _ExpressionStartedEmpty;
        /// <summary>
        /// Stays false until Load completes; the focus and move handlers return early while it is
        /// false.
        /// </summary>
        private bool _DialogLoaded;
        /// <summary>
        /// While true, FormClosing runs the save prompt for closes made through the title bar; OK
        /// and Cancel clear it before calling Close.
        /// </summary>
        private bool _CheckSaveOnCancel = true;
        /// <summary>
        /// Highlighted row that the move buttons act on.
        /// </summary>
        private GroupBox _ActiveGroup = null;

        /// <summary>
        /// Index N matches grpItemN, diEntryN and _Expression.ControlItems[N].
        /// </summary>
        private ControlItemManager[] _ItemManagers;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabExpression;
        private System.Windows.Forms.Button btnMoveDown;
        private System.Windows.Forms.Button btnMoveUp;
        private System.Windows.Forms.GroupBox grpItem0;
        private System.Windows.Forms.Button btnClear0;
        private System.Windows.Forms.ComboBox cboType0;
        private System.Windows.Forms.Label lblAction0;
        private System.Windows.Forms.ComboBox cboAction0;
        private System.Windows.Forms.Label lblType0;
        private System.Windows.Forms.GroupBox grpItem2;
        private System.Windows.Forms.Button btnClear2;
        private System.Windows.Forms.ComboBox cboType2;
        private System.Windows.Forms.Label lblAction2;
        private System.Windows.Forms.ComboBox cboAction2;
        private System.Windows.Forms.Label lblType2;
        private System.Windows.Forms.GroupBox grpItem1;
        private System.Windows.Forms.Button btnClear1;
        private System.Windows.Forms.ComboBox cboType1;
        private System.Windows.Forms.Label lblAction1;
        private System.Windows.Forms.ComboBox cboAction1;
        private System.Windows.Forms.Label lblType1;
        private System.Windows.Forms.GroupBox grpItem3;
        private System.Windows.Forms.Button btnClear3;
        private System.Windows.Forms.ComboBox cboType3;
        private System.Windows.Forms.Label lblAction3;
        private System.Windows.Forms.ComboBox cboAction3;
        private System.Windows.Forms.Label lblType3;
        private System.Windows.Forms.TabPage tabProperties;
        private PropertiesUI userPropertiesUI;
        private DIEntryControl diEntry3;
        private DIEntryControl diEntry2;
        private DIEntryControl diEntry1;
        private DIEntryControl diEntry0;


        /// <summary>
        /// Leaving an unvalidated entry is allowed when focus went to Cancel, or to the type combo
        /// of the same row; any other case returns false. Example: sender diEntry2 with
        /// ActiveControl cboType2 gives true, but with cboType1 gives false.
        /// </summary>
        bool IDataItemValidation.IsUnValidatedLeaveOK(Control sender)
        {
            if (ActiveControl == btnCancel)
                return true;
            else if (sender == diEntry0)
                return ActiveControl == cboType0;
            else if (sender == diEntry1)
                return ActiveControl == cboType1;
            else if (sender == diEntry2)
                return ActiveControl == cboType2;
            else if (sender == diEntry3)
                return ActiveControl == cboType3;
            else
                return false;
        }

        /// <summary>
        /// Lets the entry control run the same path as pressing the OK button.
        /// </summary>
        void IDataItemValidation.OK_Click_Callback(object sender, EventArgs e)
        {
            btnOK_Click(sender, e);
        }

       
        /// <summary>
        /// Forwards the leave to the manager with the same row index; a sender that matches no
        /// entry is ignored.
        /// </summary>
        void IDataItemValidation.ValidatedLeave_Callback(Object sender)
        {
            if (sender == diEntry0)
                _ItemManagers[0].ValidatedDIEntry_Leave(sender, null);

            else if (sender == diEntry1)
                _ItemManagers[1].ValidatedDIEntry_Leave(sender, null);

            else if (sender == diEntry2)
                _ItemManagers[2].ValidatedDIEntry_Leave(sender, null);

            else if (sender == diEntry3)
                _ItemManagers[3].ValidatedDIEntry_Leave(sender, null);
        }


        public DialogResult Result
        {
            get { return _Result; }
        }


        /// <summary>
        /// Click is wired here while the designer wires only Enter; the managers start unbound and
        /// are bound in Setup.
        /// </summary>
        public DlgEditControl() : base()
        {
            _DialogLoaded = false;
            InitializeComponent();
            grpItem0.Click += new System.EventHandler(this.grpItem_Click);
            grpItem1.Click += new System.EventHandler(this.grpItem_Click);
            grpItem2.Click += new System.EventHandler(this.grpItem_Click);
            grpItem3.Click += new System.EventHandler(this.grpItem_Click);

            _ItemManagers = new ControlItemManager[4];
            _ItemManagers[0] = new ControlItemManager();
            _ItemManagers[1] = new ControlItemManager();
            _ItemManagers[2] = new ControlItemManager();
            _ItemManagers[3] = new ControlItemManager();
        }


        /// <summary>
        /// Throws when block is null or not a ControlBlock. Must run before the form loads, because
        /// Load uses _Expression and _Block.
        /// </summary>
        public void Setup(FrmMain host, FrmFlowChartEditor editor, BlockBase block, EditDialogTab tab)
        {
            if(block == null || !(block is ControlBlock))
                throw new Exception("DlgEditControl.Setup: Control block edit dialog passed an incorrect block.");
            _Host = host;
            _FlowChartEditor = editor;
            _Block = (ControlBlock)block;
            _Expression = new ControlExpression(_Block);
            _StartingExpressionStr = block.ExpressionStr;
            userPropertiesUI.Setup(host, block, _FlowChartEditor, this);

            if (tab == EditDialogTab.Expression)
                tabControl.SelectTab("tabExpression");
            else
                tabControl.SelectTab("tabProperties");

            // Each manager receives its own expression slot, this dialog as validation callback,
            // and the controls of its row.
            _ItemManagers[0].Setup(_Host, _Expression.ControlItems[0], this,
                                   lblType0, cboType0, diEntry0, lblAction0, cboAction0, btnClear0);
            _ItemManagers[1].Setup(_Host, _Expression.ControlItems[1], this,
                                   lblType1, cboType1, diEntry1, lblAction1, cboAction1, btnClear1);
            _ItemManagers[2].Setup(_Host, _Expression.ControlItems[2], this,
                                   lblType2, cboType2, diEntry2, lblAction2, cboAction2, btnClear2);
            _ItemManagers[3].Setup(_Host, _Expression.ControlItems[3], this,
                                   lblType3, cboType3, diEntry3, lblAction3, cboAction3, btnClear3);

            // The colour is set directly because grpItem_FocusChange does nothing before Load.
            _ActiveGroup = grpItem0;
            _ActiveGroup.BackColor = System.Drawing.Color.Gainsboro;

            // When online, reordering and OK are disabled and Cancel is relabelled Close.
            btnMoveDown.Enabled = (App.OnLine) ? (false) : true;
            btnMoveUp.Enabled = (App.OnLine) ? (false) : true;

            if (App.OnLine)
            {
                btnOK.Enabled = (App.OnLine) ? (false) : (false);
                btnCancel.Text = Nano_Resources.Close;
            }
        }


        /// <summary>
        /// Result defaults to Cancel so a close with no explicit choice reports Cancel. The stored
        /// string must parse or the load throws. Each manager is then reset so its row shows the
        /// parsed item.
        /// </summary>
        private void EditDialog_Load(object sender, EventArgs e)
        {
            _Result = DialogResult.Cancel;
            if (!_Expression.StringToExpression(_Block.ExpressionStr))
                throw new Exception("DlgEditControl.EditDialog_Load: Invalid Compare Expression String Encountered!");
            _ExpressionStartedEmpty = _Expression.IsEmpty();
            for (int i = 0; i < _ItemManagers.Length; i++)
                _ItemManagers[i].ResetValue();
            _DialogLoaded = true;
        }


        #region Auto Save Condition Checks
        private bool HasConnectionChanges
        {
            get { return userPropertiesUI.HasConnectorChanges; }
        }


        private bool HasBlockChanges
        {
            get { return userPropertiesUI.HasBlockChanges; }
        }


        private bool HasExpressionChanges
        {
            get
            {
                return _Block.ExpressionStr != _StartingExpressionStr;
            }
        }


        /// <summary>
        /// The expression part only turns true once OK or the close prompt has written a new string
        /// to the block.
        /// </summary>
        public bool HasChanges
        {
            get { return HasExpressionChanges || userPropertiesUI.HasChanges; }
        }
        #endregion Auto Save Condition Checks


        /// <summary>
        /// Enter covers focus arriving by keyboard or by a child control; Click covers clicks on
        /// the group's empty area. Both skip the row already active.
        /// </summary>
        private void grpItem_Enter(object sender, EventArgs e)
        {
            if (sender != _ActiveGroup)
                grpItem_FocusChange(sender, null);
        }


        private void grpItem_Click(object sender, EventArgs e)
        {
            if(sender != _ActiveGroup)
                grpItem_FocusChange(sender, null);
        }


        /// <summary>
        /// Clears the old row's colour before taking the new row, so only one row stays
        /// highlighted.
        /// </summary>
        private void grpItem_FocusChange(object sender, EventArgs e)
        {
            if (!_DialogLoaded)
                return;
            _ActiveGroup.BackColor = System.Drawing.Color.Transparent;
            _ActiveGroup = (GroupBox)sender;
            _ActiveGroup.BackColor = System.Drawing.Color.Gainsboro;
        }


        /// <summary>
        /// Swaps the active item with the one above, resets both managers so the rows redisplay the
        /// swapped items, and moves the highlight so the same item stays selected. Example: active
        /// grpItem2 calls ExchangeControlItems(2, 1) and highlights grpItem1. The top row has
        /// nothing above, so it does nothing.
        /// </summary>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (!_DialogLoaded)
                return;

            if (_ActiveGroup == grpItem1)
            {
                _Expression.ExchangeControlItems(1, 0);
                _ItemManagers[0].ResetValue();
                _ItemManagers[1].ResetValue();
                grpItem_FocusChange(grpItem0, null);
            }
            else if (_ActiveGroup == grpItem2)
            {
                _Expression.ExchangeControlItems(2, 1);
                _ItemManagers[1].ResetValue();
                _ItemManagers[2].ResetValue();
                grpItem_FocusChange(grpItem1, null);
            }
            else if (_ActiveGroup == grpItem3)
            {
                _Expression.ExchangeControlItems(3, 2);
                _ItemManagers[2].ResetValue();
                _ItemManagers[3].ResetValue();
                grpItem_FocusChange(grpItem2, null);
            }
        }


        /// <summary>
        /// Mirror of move up. Example: active grpItem0 calls ExchangeControlItems(0, 1) and
        /// highlights grpItem1. The bottom row does nothing.
        /// </summary>
        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (!_DialogLoaded)
                return;

            if (_ActiveGroup == grpItem0)
            {
                _Expression.ExchangeControlItems(0, 1);
                _ItemManagers[0].ResetValue();
                _ItemManagers[1].ResetValue();
                grpItem_FocusChange(grpItem1, null);
            }
            else if (_ActiveGroup == grpItem1)
            {
                _Expression.ExchangeControlItems(1, 2);
                _ItemManagers[1].ResetValue();
                _ItemManagers[2].ResetValue();
                grpItem_FocusChange(grpItem2, null);
            }
            else if (_ActiveGroup == grpItem2)
            {
                _Expression.ExchangeControlItems(2, 3);
                _ItemManagers[2].ResetValue();
                _ItemManagers[3].ResetValue();
                grpItem_FocusChange(grpItem3, null);
            }
        }
        

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _CheckSaveOnCancel = false;   //The Auto_Save logic that treats the Cancel button press same as 
                                //clicking the close X or title bar close button must not apply.
            _Result = DialogResult.Cancel;
            Close();          //Closing the dialog triggers EditBlock_FormClosing() for further processing.
        }
        

        /// <summary>
        /// Errors are reset before IsValid so the message lists only this attempt's errors. When
        /// validation fails, the dialog stays open and the block is left untouched. Property
        /// changes are saved even when the expression step is skipped.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!_ExpressionStartedEmpty || !_Expression.IsEmpty())
            {
                _Expression.Errors.ResetErrors();
                if (!_Expression.IsValid())
                {
                    MessageBox.Show(App.ErrorListToMsgBox(_Expression.Errors),
                          FlowChart_Resources.MsgBox_EditControl, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                _Block.ExpressionStr = _Expression.ExpressionToString();
            }
            userPropertiesUI.SaveChanges();
            _CheckSaveOnCancel = false;
            _Result = DialogResult.OK;
            Close();
        }
        

        /// <summary>
        /// The close itself is never cancelled. An invalid expression gives Cancel with no prompt,
        /// discarding edits. If neither the expression string nor the properties differ from the
        /// block, the result is also Cancel. Otherwise Yes saves both parts and gives OK, and No
        /// gives Cancel.
        /// </summary>
        private void EditBlockDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult ans;

            if (!_CheckSaveOnCancel) return; //The Auto_Save logic that treats the Close event same as 

            if (!_Expression.IsValid())            //clicking the close X title bar was canceled by pressing the Cancel button.
            {                                               
                _Result = DialogResult.Cancel;
                return;
            }
            if (_Block.ExpressionStr != _Expression.ExpressionToString() || 
                userPropertiesUI.HasChanges)  //Ask the OK to Close question 
            {
                ans = MessageBox.Show(FlowChart_Resources.DialogClose_OKToClose,
                    FlowChart_Resources.MsgBox_EditControl, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (ans == DialogResult.Yes) //IF OK to Close is "Yes"
                {
                    _Block.ExpressionStr = _Expression.ExpressionToString();
                    userPropertiesUI.SaveChanges();
                    _Result = DialogResult.OK;
                    return;
                }
            }
            _Result = DialogResult.Cancel;
        }


        /// <summary>
        /// The expression is disposed before the designer components, whatever the value of
        /// disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _Expression.Dispose();
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }


        /// <summary>
        /// Both help entry points open the same topic, with the host form as parent.
        /// </summary>
        private void DlgEditControl_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_ControlBlock]);
        }


        private void DlgEditControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_ControlBlock]);
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Layout and text come from the form's resources. Group Enter handlers are wired here, and
        /// the form-level Load, FormClosing and help events are wired at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgEditControl));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabExpression = new System.Windows.Forms.TabPage();
            this.grpItem3 = new System.Windows.Forms.GroupBox();
            this.diEntry3 = new DIEntryControl();
            this.btnClear3 = new System.Windows.Forms.Button();
            this.cboType3 = new System.Windows.Forms.ComboBox();
            this.lblAction3 = new System.Windows.Forms.Label();
            this.cboAction3 = new System.Windows.Forms.ComboBox();
            this.lblType3 = new System.Windows.Forms.Label();
            this.grpItem2 = new System.Windows.Forms.GroupBox();
            this.diEntry2 = new DIEntryControl();
            this.btnClear2 = new System.Windows.Forms.Button();
            this.cboType2 = new System.Windows.Forms.ComboBox();
            this.lblAction2 = new System.Windows.Forms.Label();
            this.cboAction2 = new System.Windows.Forms.ComboBox();
            this.lblType2 = new System.Windows.Forms.Label();
            this.grpItem1 = new System.Windows.Forms.GroupBox();
            this.diEntry1 = new DIEntryControl();
            this.btnClear1 = new System.Windows.Forms.Button();
            this.cboType1 = new System.Windows.Forms.ComboBox();
            this.lblAction1 = new System.Windows.Forms.Label();
            this.cboAction1 = new System.Windows.Forms.ComboBox();
            this.lblType1 = new System.Windows.Forms.Label();
            this.grpItem0 = new System.Windows.Forms.GroupBox();
            this.diEntry0 = new DIEntryControl();
            this.btnClear0 = new System.Windows.Forms.Button();
            this.cboType0 = new System.Windows.Forms.ComboBox();
            this.lblAction0 = new System.Windows.Forms.Label();
            this.cboAction0 = new System.Windows.Forms.ComboBox();
            this.lblType0 = new System.Windows.Forms.Label();
            this.btnMoveUp = new System.Windows.Forms.Button();
            this.btnMoveDown = new System.Windows.Forms.Button();
            this.tabProperties = new System.Windows.Forms.TabPage();
            this.userPropertiesUI = new PropertiesUI();
            this.tabControl.SuspendLayout();
            this.tabExpression.SuspendLayout();
            this.grpItem3.SuspendLayout();
            this.grpItem2.SuspendLayout();
            this.grpItem1.SuspendLayout();
            this.grpItem0.SuspendLayout();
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
            // 
            // tabExpression
            // 
            this.tabExpression.BackColor = System.Drawing.Color.Transparent;
            this.tabExpression.Controls.Add(this.grpItem3);
            this.tabExpression.Controls.Add(this.grpItem2);
            this.tabExpression.Controls.Add(this.grpItem1);
            this.tabExpression.Controls.Add(this.grpItem0);
            this.tabExpression.Controls.Add(this.btnMoveUp);
            this.tabExpression.Controls.Add(this.btnMoveDown);
            resources.ApplyResources(this.tabExpression, "tabExpression");
            this.tabExpression.Name = "tabExpression";
            this.tabExpression.UseVisualStyleBackColor = true;
            // 
            // grpItem3
            // 
            this.grpItem3.Controls.Add(this.diEntry3);
            this.grpItem3.Controls.Add(this.btnClear3);
            this.grpItem3.Controls.Add(this.cboType3);
            this.grpItem3.Controls.Add(this.lblAction3);
            this.grpItem3.Controls.Add(this.cboAction3);
            this.grpItem3.Controls.Add(this.lblType3);
            resources.ApplyResources(this.grpItem3, "grpItem3");
            this.grpItem3.Name = "grpItem3";
            this.grpItem3.TabStop = false;
            this.grpItem3.Enter += new System.EventHandler(this.grpItem_Enter);
            // 
            // diEntry3
            // 
            this.diEntry3.DIEOperand = null;
            this.diEntry3.IgnoreSubType = false;
            this.diEntry3.IncludeSubtypeNone = true;
            this.diEntry3.IncludeSubtypeUnconfigured = true;
            this.diEntry3.LabelText = "lblDataItem";
            resources.ApplyResources(this.diEntry3, "diEntry3");
            this.diEntry3.Name = "diEntry3";
            this.diEntry3.ShowReadOnly = true;
            this.diEntry3.ShowSubTypeInFind = false;
            this.diEntry3.ShowSubTypeLabel = false;
            this.diEntry3.SubTypeList = null;
            // 
            // btnClear3
            // 
            this.btnClear3.BackColor = System.Drawing.Color.Transparent;
            this.btnClear3.Image = FlowChart_Resources.Delete;
            resources.ApplyResources(this.btnClear3, "btnClear3");
            this.btnClear3.Name = "btnClear3";
            this.btnClear3.UseVisualStyleBackColor = false;
            // 
            // cboType3
            // 
            this.cboType3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboType3.FormattingEnabled = true;
            resources.ApplyResources(this.cboType3, "cboType3");
            this.cboType3.Name = "cboType3";
            // 
            // lblAction3
            // 
            resources.ApplyResources(this.lblAction3, "lblAction3");
            this.lblAction3.Name = "lblAction3";
            // 
            // cboAction3
            // 
            this.cboAction3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAction3.FormattingEnabled = true;
            resources.ApplyResources(this.cboAction3, "cboAction3");
            this.cboAction3.Name = "cboAction3";
            // 
            // lblType3
            // 
            resources.ApplyResources(this.lblType3, "lblType3");
            this.lblType3.Name = "lblType3";
            // 
            // grpItem2
            // 
            this.grpItem2.Controls.Add(this.diEntry2);
            this.grpItem2.Controls.Add(this.btnClear2);
            this.grpItem2.Controls.Add(this.cboType2);
            this.grpItem2.Controls.Add(this.lblAction2);
            this.grpItem2.Controls.Add(this.cboAction2);
            this.grpItem2.Controls.Add(this.lblType2);
            resources.ApplyResources(this.grpItem2, "grpItem2");
            this.grpItem2.Name = "grpItem2";
            this.grpItem2.TabStop = false;
            this.grpItem2.Enter += new System.EventHandler(this.grpItem_Enter);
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
            // btnClear2
            // 
            this.btnClear2.BackColor = System.Drawing.Color.Transparent;
            this.btnClear2.Image = FlowChart_Resources.Delete;
            resources.ApplyResources(this.btnClear2, "btnClear2");
            this.btnClear2.Name = "btnClear2";
            this.btnClear2.UseVisualStyleBackColor = false;
            // 
            // cboType2
            // 
            this.cboType2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboType2.FormattingEnabled = true;
            resources.ApplyResources(this.cboType2, "cboType2");
            this.cboType2.Name = "cboType2";
            // 
            // lblAction2
            // 
            resources.ApplyResources(this.lblAction2, "lblAction2");
            this.lblAction2.Name = "lblAction2";
            // 
            // cboAction2
            // 
            this.cboAction2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAction2.FormattingEnabled = true;
            resources.ApplyResources(this.cboAction2, "cboAction2");
            this.cboAction2.Name = "cboAction2";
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
            this.grpItem1.Controls.Add(this.lblAction1);
            this.grpItem1.Controls.Add(this.cboAction1);
            this.grpItem1.Controls.Add(this.lblType1);
            resources.ApplyResources(this.grpItem1, "grpItem1");
            this.grpItem1.Name = "grpItem1";
            this.grpItem1.TabStop = false;
            this.grpItem1.Enter += new System.EventHandler(this.grpItem_Enter);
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
            // btnClear1
            // 
            this.btnClear1.BackColor = System.Drawing.Color.Transparent;
            this.btnClear1.Image = FlowChart_Resources.Delete;
            resources.ApplyResources(this.btnClear1, "btnClear1");
            this.btnClear1.Name = "btnClear1";
            this.btnClear1.UseVisualStyleBackColor = false;
            // 
            // cboType1
            // 
            this.cboType1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboType1.FormattingEnabled = true;
            resources.ApplyResources(this.cboType1, "cboType1");
            this.cboType1.Name = "cboType1";
            // 
            // lblAction1
            // 
            resources.ApplyResources(this.lblAction1, "lblAction1");
            this.lblAction1.Name = "lblAction1";
            // 
            // cboAction1
            // 
            this.cboAction1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAction1.FormattingEnabled = true;
            resources.ApplyResources(this.cboAction1, "cboAction1");
            this.cboAction1.Name = "cboAction1";
            // 
            // lblType1
            // 
            resources.ApplyResources(this.lblType1, "lblType1");
            this.lblType1.Name = "lblType1";
            // 
            // grpItem0
            // 
            this.grpItem0.Controls.Add(this.diEntry0);
            this.grpItem0.Controls.Add(this.btnClear0);
            this.grpItem0.Controls.Add(this.cboType0);
            this.grpItem0.Controls.Add(this.lblAction0);
            this.grpItem0.Controls.Add(this.cboAction0);
            this.grpItem0.Controls.Add(this.lblType0);
            resources.ApplyResources(this.grpItem0, "grpItem0");
            this.grpItem0.Name = "grpItem0";
            this.grpItem0.TabStop = false;
            this.grpItem0.Enter += new System.EventHandler(this.grpItem_Enter);
            // 
            // diEntry0
            // 
            this.diEntry0.DIEOperand = null;
            this.diEntry0.IgnoreSubType = false;
            this.diEntry0.IncludeSubtypeNone = true;
            this.diEntry0.IncludeSubtypeUnconfigured = true;
            this.diEntry0.LabelText = "lblDataItem";
            resources.ApplyResources(this.diEntry0, "diEntry0");
            this.diEntry0.Name = "diEntry0";
            this.diEntry0.ShowReadOnly = true;
            this.diEntry0.ShowSubTypeInFind = false;
            this.diEntry0.ShowSubTypeLabel = false;
            this.diEntry0.SubTypeList = null;
            // 
            // btnClear0
            // 
            this.btnClear0.BackColor = System.Drawing.Color.Transparent;
            this.btnClear0.Image = FlowChart_Resources.Delete;
            resources.ApplyResources(this.btnClear0, "btnClear0");
            this.btnClear0.Name = "btnClear0";
            this.btnClear0.UseVisualStyleBackColor = false;
            // 
            // cboType0
            // 
            this.cboType0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboType0.FormattingEnabled = true;
            resources.ApplyResources(this.cboType0, "cboType0");
            this.cboType0.Name = "cboType0";
            // 
            // lblAction0
            // 
            resources.ApplyResources(this.lblAction0, "lblAction0");
            this.lblAction0.Name = "lblAction0";
            // 
            // cboAction0
            // 
            this.cboAction0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAction0.FormattingEnabled = true;
            resources.ApplyResources(this.cboAction0, "cboAction0");
            this.cboAction0.Name = "cboAction0";
            // 
            // lblType0
            // 
            resources.ApplyResources(this.lblType0, "lblType0");
            this.lblType0.Name = "lblType0";
            // 
            // btnMoveUp
            // 
            resources.ApplyResources(this.btnMoveUp, "btnMoveUp");
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.UseVisualStyleBackColor = true;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // btnMoveDown
            // 
            resources.ApplyResources(this.btnMoveDown, "btnMoveDown");
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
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
            // DlgEditControl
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
            this.Name = "DlgEditControl";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.EditDialog_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgEditControl_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditBlockDialog_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgEditControl_HelpRequested);
            this.tabControl.ResumeLayout(false);
            this.tabExpression.ResumeLayout(false);
            this.grpItem3.ResumeLayout(false);
            this.grpItem3.PerformLayout();
            this.grpItem2.ResumeLayout(false);
            this.grpItem2.PerformLayout();
            this.grpItem1.ResumeLayout(false);
            this.grpItem1.PerformLayout();
            this.grpItem0.ResumeLayout(false);
            this.grpItem0.PerformLayout();
            this.tabProperties.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
