/*
 * Edits a message block in a modal dialog. Setup binds the block, builds a MessageExpression from
 * it and wires up the entry control and the properties panel, and Load then parses the block's
 * expression string into that expression. OK validates the expression, writes it back to the block
 * and saves property changes. Cancel closes without saving, and any other way of closing asks
 * whether to save pending changes. Setup must run before the form is shown, because Load and the
 * handlers use the fields it sets.
 */
using System;
using System.Windows.Forms;
using BusinessObjects;
using AppUtilities;
using TELRITRO.Brarara;

namespace TELRITRO.Brarara
{
	
	internal sealed class DlgEditMessage : Form, IDataItemValidation
	{
		private DialogResult _Result;
		/// <summary>
		/// Stays true until OK or Cancel is clicked; while it is true, FormClosing checks for
		/// unsaved changes and prompts.
		/// </summary>
		private bool _CheckSaveOnCancel=true; 
		private FrmMain _Host;
		private FrmFlowChartEditor _FlowChartEditor;
		private BlockBase _Block;
		private MessageExpression _Expression;
		private string _StartingExpressionStr;
		/// <summary>
		/// Set in Load; if the expression was empty and still is, OK skips validation and leaves
		/// the block's string untouched.
		/// </summary>
		private bool _ExpressionStartedEmpty;
		/// <summary>
		/// Reports the outcome set by the handlers, which defaults to Cancel from Load.
		/// </summary>
		public DialogResult Result 
		{ 
			get { return this._Result; } 
		}

		bool IDataItemValidation.IsUnValidatedLeaveOK(Control sender)
		{
			// Lets a control lose focus without validating only when focus moves to Cancel, so an
			// invalid entry cannot block cancelling.
			if(this.ActiveControl == btnCancel)
				return true;
			else return false;
		}

		void IDataItemValidation.OK_Click_Callback(Object sender, EventArgs e)
		{
			// Sends OK requests from the entry control through the same validation and save path
			// as the button.
			btnOK_Click(sender, e);
		}

		void IDataItemValidation.ValidatedLeave_Callback(Object sender)
		{
		}	
		
		/// <summary>
		/// DlgEditMessage Constructor.
		/// </summary>
		public DlgEditMessage()
		{
			InitializeComponent();
			// These run after InitializeComponent, so they override the designer's IgnoreSubType
			// and IncludeSubtypeUnconfigured values.
			this.diEntryMessage.IgnoreSubType = true;
			this.diEntryMessage.IncludeSubtypeUnconfigured = false;
			this.diEntryMessage.IncludeSubtypeNone = true;
		}

		/// <summary>
		/// Setup method for DlgEditMessage
		/// 
		/// Sets up all internal variables for use during the edit process of the brararaject.
		/// </summary>
		public void Setup(FrmMain host, FrmFlowChartEditor editor, BlockBase block, EditDialogTab tab)
		{
			// Only a non-null MessageBlock is accepted; anything else throws before any field is
			// set.
			if ((block == null) || (!(block is MessageBlock)))
				throw new Exception("DlgEditMessage.Setup: Message block edit dialog passed an incorrect block!");

			_Host = host;
			_FlowChartEditor = editor;
			_Block = block;

			_Expression = new MessageExpression(_Block);
			// Snapshot of the block's expression string, compared later by HasExpressionChanges.
			_StartingExpressionStr = block.ExpressionStr;

			diEntryMessage.Setup(host, this, _Expression.Operand, false);

			userPropertiesUI.Setup(host, block, _FlowChartEditor, this);

			//=========================================== Select starting tab
			if (tab == EditDialogTab.Expression)
				tabControl.SelectTab("tabExpression"); 
			else
				tabControl.SelectTab("tabProperties");

			if (App.OnLine)
			{
				// When online, OK is always disabled and Cancel is relabelled, which leaves the
				// dialog view-only.
				btnOK.Enabled = App.OnLine ? false : true;
				btnCancel.Text = Nano_Resources.Close;
			}

		}

		/// <summary>
		/// Load event does all the work needed to properly polulate all the objects in the DisplayMessage Expression.
		/// </summary>
		private void EditDialog_Load(object sender, System.EventArgs e)
		{
			this._Result = DialogResult.Cancel;

			//============================================================ Create Expression
			if (!_Expression.StringToExpression(_Block.ExpressionStr))
				throw new Exception("DlgEditMessage.Setup - Invalid Message Expression String Encountered!");

			_ExpressionStartedEmpty = _Expression.IsEmpty();
			diEntryMessage.Enabled = App.OnLine ? false : true;
			diEntryMessage.Visible = true;
			diEntryMessage.ResetText();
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
			// The block's string changes only after OK or a Yes in the close prompt, so this stays
			// false while the user is still editing.
			return (_Block.ExpressionStr != _StartingExpressionStr);
		}

		public bool HasChanges()
		{
			return (HasExpressionChanges() || userPropertiesUI.HasChanges);
		}

		#region Event Handlers for the form.
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			_CheckSaveOnCancel = false;
			this._Result = DialogResult.Cancel;
			this.Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Validation is skipped only when the expression started empty and is still empty; in
			// that case only property changes are saved.
			if (!_ExpressionStartedEmpty || !_Expression.IsEmpty())
			{
				// Old errors are cleared first so the message box lists only this attempt's
				// problems.
				_Expression.Errors.ResetErrors();
				if (!_Expression.IsValid())
				{
					MessageBox.Show(App.ErrorListToMsgBox(_Expression.Errors), FlowChart_Resources.MsgBox_EditMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					// Returning keeps the dialog open so the user can correct the entry.
					return;
				}

				_Block.ExpressionStr = _Expression.ExpressionToString();
			}

			userPropertiesUI.SaveChanges();

			// Cleared before Close so FormClosing does not prompt again.
			_CheckSaveOnCancel = false;
			this._Result = DialogResult.OK;
			this.Close();	
		}

		/// <summary>
		/// Prompt on close if we are closing with that not from the okay button.
		/// </summary>
		private void EditBlockDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (!_CheckSaveOnCancel)
				return;
			// An invalid expression closes silently as a cancel, with no prompt.
			if (!_Expression.IsValid())
				this._Result = DialogResult.Cancel;
			else
			{
				// Re-serializing the expression and comparing it to the block's string detects
				// unsaved edits; any property change also counts.
				if ((_Block.ExpressionStr != _Expression.ExpressionToString()) 
					|| userPropertiesUI.HasChanges)
				{
					DialogResult dr = MessageBox.Show(FlowChart_Resources.DialogClose_OKToClose, FlowChart_Resources.MsgBox_EditMessage, 
																									MessageBoxButtons.YesNo, 
																									MessageBoxIcon.Warning);
					// Yes saves and reports OK; No falls through to Cancel. The close itself is
					// never stopped.
					if (dr == DialogResult.Yes)
					{
						_Block.ExpressionStr = _Expression.ExpressionToString();

						userPropertiesUI.SaveChanges();

						this._Result = DialogResult.OK;
						return;
					}
				}

				this._Result = DialogResult.Cancel;
			}
		}

		protected override void Dispose( bool disposing )
		{
			_Expression.Dispose();

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion Events

		#region Help
		private void DlgEditMessage_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Both help events open the same topic, owned by the main form.
			Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_MessageBlock]);
		}

		private void DlgEditMessage_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_MessageBlock]);
		}
		#endregion

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabExpression;
		private System.Windows.Forms.GroupBox grpDisplayMessage;
		private System.Windows.Forms.Label lblMessageNumber;
		private System.Windows.Forms.TabPage tabProperties;
		private TELRITRO.Brarara.PropertiesUI userPropertiesUI;
		private DIEntryControl diEntryMessage;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgEditMessage));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabExpression = new System.Windows.Forms.TabPage();
			this.grpDisplayMessage = new System.Windows.Forms.GroupBox();
			this.lblMessageNumber = new System.Windows.Forms.Label();
			this.tabProperties = new System.Windows.Forms.TabPage();
			this.userPropertiesUI = new TELRITRO.Brarara.PropertiesUI();
			this.diEntryMessage = new TELRITRO.Brarara.DIEntryControl();
			this.tabControl.SuspendLayout();
			this.tabExpression.SuspendLayout();
			this.grpDisplayMessage.SuspendLayout();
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
			this.tabControl.SelectedIndex = 1;
			// 
			// tabExpression
			// 
			this.tabExpression.BackColor = System.Drawing.Color.Transparent;
			this.tabExpression.Controls.Add(this.grpDisplayMessage);
			resources.ApplyResources(this.tabExpression, "tabExpression");
			this.tabExpression.Name = "tabExpression";
			this.tabExpression.UseVisualStyleBackColor = true;
			// 
			// grpDisplayMessage
			// 
			this.grpDisplayMessage.Controls.Add(this.lblMessageNumber);
			this.grpDisplayMessage.Controls.Add(this.diEntryMessage);
			resources.ApplyResources(this.grpDisplayMessage, "grpDisplayMessage");
			this.grpDisplayMessage.Name = "grpDisplayMessage";
			this.grpDisplayMessage.TabStop = false;
			// 
			// lblMessageNumber
			// 
			resources.ApplyResources(this.lblMessageNumber, "lblMessageNumber");
			this.lblMessageNumber.Name = "lblMessageNumber";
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
			// diEntryMessage
			// 
			this.diEntryMessage.DIEOperand = null;
			this.diEntryMessage.IgnoreSubType = false;
			this.diEntryMessage.IncludeSubtypeNone = true;
			this.diEntryMessage.IncludeSubtypeUnconfigured = true;
			this.diEntryMessage.LabelText = "";
			resources.ApplyResources(this.diEntryMessage, "diEntryMessage");
			this.diEntryMessage.Name = "diEntryMessage";
			this.diEntryMessage.ShowReadOnly = true;
			this.diEntryMessage.ShowSubTypeInFind = false;
			this.diEntryMessage.ShowSubTypeLabel = false;
			this.diEntryMessage.SubTypeList = null;
			// 
			// DlgEditMessage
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
			this.Name = "DlgEditMessage";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.EditDialog_Load);
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgEditMessage_HelpButtonClicked);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditBlockDialog_FormClosing);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgEditMessage_HelpRequested);
			this.tabControl.ResumeLayout(false);
			this.tabExpression.ResumeLayout(false);
			this.grpDisplayMessage.ResumeLayout(false);
			this.grpDisplayMessage.PerformLayout();
			this.tabProperties.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
