/*
 * Collects one of five choices from radio buttons and hands it to the caller through two read-only
 * properties once the form has closed. Load sets the two fields to their defaults. The OK handler
 * overwrites both fields from whichever button is checked, and the Cancel handler keeps Action at
 * ChangeNothing. Before Load runs, both fields hold their type defaults, so the properties are
 * only worth reading after the form has been shown. F1 and the title-bar help button open the same
 * help topic.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using AppUtilities;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Asks how changed preferences are applied. After it closes, the caller reads Result and
	/// Action, because Close() is used and DialogResult is never set.
	/// </summary>
	internal sealed class DlgPreferencesSave : Form
	{
		/// <summary>
		/// Holds Cancel from Load or OK from the OK button; no other value is assigned to it in
		/// this class.
		/// </summary>
		private DialogResult _Result;
		/// <summary>
		/// Starts as ChangeNothing in Load and is changed only by the OK handler, from the checked
		/// radio button.
		/// </summary>
		private PreferencesSaveActions _Action;

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.GroupBox grpChoices;
		private System.Windows.Forms.RadioButton rbResetAll;
		/// <summary>
		/// The designer setup checks this one, so pressing OK without touching the choices yields
		/// UpdateProject.
		/// </summary>
		private System.Windows.Forms.RadioButton rbThisProjectOnly;
		private System.Windows.Forms.Label lblHelp;
		private System.Windows.Forms.RadioButton rbCancelAndReset;
		private System.Windows.Forms.RadioButton rbThisProjectAndTemplate;
		private System.Windows.Forms.RadioButton rbJustCancel;
        private System.Windows.Forms.Label lblMoreHelp;
        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Constructor

		public DlgPreferencesSave()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion
		#region Public Properties

		internal DialogResult Result
		{
			get
			{
				return _Result;
			}
		}

		internal PreferencesSaveActions Action
		{
			get
			{
				return _Action;
			}
		}
		#endregion
		#region Event Handlers

		private void DlgPreferencesSave_Load(object sender, System.EventArgs e)
		{
			// These defaults are reset on every load. Closing from the title bar therefore leaves
			// Cancel with ChangeNothing.
			_Result = DialogResult.Cancel;
			_Action = PreferencesSaveActions.ChangeNothing;
		}

		private void DlgPreferencesSave_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Result is OK even when rbJustCancel is chosen, so callers must check Action as well.
			// If no radio button is checked, Action keeps the ChangeNothing set in Load.
			_Result = DialogResult.OK;
			// All five radio buttons share grpChoices as their container, so at most one is
			// checked and at most one branch assigns Action.
			if (rbThisProjectOnly.Checked)
				_Action = PreferencesSaveActions.UpdateProject;
			else if (rbThisProjectAndTemplate.Checked)
				_Action = PreferencesSaveActions.UpdateProjectAndDefault;
			else if (rbJustCancel.Checked)
				_Action = PreferencesSaveActions.ChangeNothing;
			else if (rbCancelAndReset.Checked)
				_Action = PreferencesSaveActions.ResetProject;
			else if (rbResetAll.Checked)
				_Action = PreferencesSaveActions.ResetProjectTemplate;
			// Both fields are final before Close runs, so the caller sees settled values once the
			// form has closed.
			Close();
		}

		/// <summary>
		/// Result is not changed here and stays the Cancel set in Load.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
			_Action = PreferencesSaveActions.ChangeNothing;
		}

		private void DlgPreferencesSave_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The HelpID is looked up in App.HelpKeywords, and the value found is passed as the
			// topic id within App.HelpFile.
			Help.ShowHelp(this, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_PreferencesSave]);
		}

		private void DlgPreferencesSave_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// Opens the same topic as the title-bar help button, so F1 and the button behave
			// alike.
			Help.ShowHelp(this, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_PreferencesSave]);
		}

		#endregion
		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components holds designer-created non-control components, while the child controls
			// are disposed through base.Dispose.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgPreferencesSave));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.grpChoices = new System.Windows.Forms.GroupBox();
            this.rbJustCancel = new System.Windows.Forms.RadioButton();
            this.lblMoreHelp = new System.Windows.Forms.Label();
            this.rbThisProjectAndTemplate = new System.Windows.Forms.RadioButton();
            this.rbCancelAndReset = new System.Windows.Forms.RadioButton();
            this.rbResetAll = new System.Windows.Forms.RadioButton();
            this.rbThisProjectOnly = new System.Windows.Forms.RadioButton();
            this.lblHelp = new System.Windows.Forms.Label();
            this.grpChoices.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // grpChoices
            // 
            this.grpChoices.AccessibleDescription = null;
            this.grpChoices.AccessibleName = null;
            resources.ApplyResources(this.grpChoices, "grpChoices");
            this.grpChoices.BackgroundImage = null;
            this.grpChoices.Controls.Add(this.rbJustCancel);
            this.grpChoices.Controls.Add(this.lblMoreHelp);
            this.grpChoices.Controls.Add(this.rbThisProjectAndTemplate);
            this.grpChoices.Controls.Add(this.rbCancelAndReset);
            this.grpChoices.Controls.Add(this.rbResetAll);
            this.grpChoices.Controls.Add(this.rbThisProjectOnly);
            this.grpChoices.Controls.Add(this.lblHelp);
            this.grpChoices.Font = null;
            this.grpChoices.Name = "grpChoices";
            this.grpChoices.TabStop = false;
            // 
            // rbJustCancel
            // 
            this.rbJustCancel.AccessibleDescription = null;
            this.rbJustCancel.AccessibleName = null;
            resources.ApplyResources(this.rbJustCancel, "rbJustCancel");
            this.rbJustCancel.BackgroundImage = null;
            this.rbJustCancel.Font = null;
            this.rbJustCancel.Name = "rbJustCancel";
            this.rbJustCancel.TabStop = true;
            this.rbJustCancel.UseVisualStyleBackColor = true;
            // 
            // lblMoreHelp
            // 
            this.lblMoreHelp.AccessibleDescription = null;
            this.lblMoreHelp.AccessibleName = null;
            resources.ApplyResources(this.lblMoreHelp, "lblMoreHelp");
            this.lblMoreHelp.Name = "lblMoreHelp";
            // 
            // rbThisProjectAndTemplate
            // 
            this.rbThisProjectAndTemplate.AccessibleDescription = null;
            this.rbThisProjectAndTemplate.AccessibleName = null;
            resources.ApplyResources(this.rbThisProjectAndTemplate, "rbThisProjectAndTemplate");
            this.rbThisProjectAndTemplate.BackgroundImage = null;
            this.rbThisProjectAndTemplate.Font = null;
            this.rbThisProjectAndTemplate.Name = "rbThisProjectAndTemplate";
            this.rbThisProjectAndTemplate.TabStop = true;
            this.rbThisProjectAndTemplate.UseVisualStyleBackColor = true;
            // 
            // rbCancelAndReset
            // 
            this.rbCancelAndReset.AccessibleDescription = null;
            this.rbCancelAndReset.AccessibleName = null;
            resources.ApplyResources(this.rbCancelAndReset, "rbCancelAndReset");
            this.rbCancelAndReset.BackgroundImage = null;
            this.rbCancelAndReset.Font = null;
            this.rbCancelAndReset.Name = "rbCancelAndReset";
            this.rbCancelAndReset.UseVisualStyleBackColor = true;
            // 
            // rbResetAll
            // 
            this.rbResetAll.AccessibleDescription = null;
            this.rbResetAll.AccessibleName = null;
            resources.ApplyResources(this.rbResetAll, "rbResetAll");
            this.rbResetAll.BackgroundImage = null;
            this.rbResetAll.Font = null;
            this.rbResetAll.Name = "rbResetAll";
            this.rbResetAll.TabStop = true;
            this.rbResetAll.UseVisualStyleBackColor = true;
            // 
            // rbThisProjectOnly
            // 
            this.rbThisProjectOnly.AccessibleDescription = null;
            this.rbThisProjectOnly.AccessibleName = null;
            resources.ApplyResources(this.rbThisProjectOnly, "rbThisProjectOnly");
            this.rbThisProjectOnly.BackgroundImage = null;
            this.rbThisProjectOnly.Checked = true;
            this.rbThisProjectOnly.Font = null;
            this.rbThisProjectOnly.Name = "rbThisProjectOnly";
            this.rbThisProjectOnly.TabStop = true;
            this.rbThisProjectOnly.UseVisualStyleBackColor = true;
            // 
            // lblHelp
            // 
            this.lblHelp.AccessibleDescription = null;
            this.lblHelp.AccessibleName = null;
            resources.ApplyResources(this.lblHelp, "lblHelp");
            this.lblHelp.Name = "lblHelp";
            // 
            // DlgPreferencesSave
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.grpChoices);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgPreferencesSave";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgPreferencesSave_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgPreferencesSave_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgPreferencesSave_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgPreferencesSave_HelpRequested);
            this.grpChoices.ResumeLayout(false);
            this.grpChoices.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
