/*
 * Shows, for six areas of two projects, whether each matches, and records whether the user chose
 * to go ahead. The caller passes the host window and a ProjectMatchState to Setup, shows the form,
 * then reads Results. Load turns each false flag into a red no-match label, or a yellow unknown
 * label for messages. The two help handlers open the merge help topic against the stored host.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Shows which parts of two projects match before a merge. Labels for matching parts keep their
	/// designer text. Setup must be called before the dialog is shown, because Load reads
	/// _MatchState.
	/// </summary>
	internal sealed class DlgProjectMerge : Form
	{
		/// <summary>
		/// Set only by Setup and used only as the parent window for Help.ShowHelp.
		/// </summary>
		private FrmMain _Host;
		/// <summary>
		/// Read flag by flag in Load: one flag per area, plus HWSufficient, which relaxes the
		/// configuration check.
		/// </summary>
		private ProjectMatchState _MatchState;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private Label lblConfiguration;
        private GroupBox groupBox1;
        private Label lblFlowcharts;
        private Label lblMesssages;
        private Label lblPresets;
        private Label lblRetentives;
        private Label lblInitValues;
        private Label lblFlowchartMatch;
        private Label lblMessageMatch;
        private Label lblPresetsMatch;
        private Label lblRetentivesMatch;
        private Label lblInitValuesMatch;
        private Label lblConfigurationMatch;
        private Label lblInstructions;
        private Label label1;
        /// <summary>
        /// This stays Cancel unless OK is clicked, so closing the window any other way reports
        /// Cancel.
        /// </summary>
        private DialogResult _Results = DialogResult.Cancel;

        /// <summary>
        /// The value to check after the dialog closes, because this class never sets
        /// Form.DialogResult.
        /// </summary>
        public DialogResult Results
        {
            get
            {
                return _Results;
            }
        }

        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Constructor

		public DlgProjectMerge()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion
		#region External Actions

		/// <summary>
		/// Stores the references without reading them, so the labels reflect matchState as it
		/// stands when Load runs.
		/// </summary>
		public void Setup(FrmMain host, ProjectMatchState matchState)
		{
			_Host = host;
			_MatchState = matchState;

			// Reset so that a reused dialog does not report an earlier OK.
			_Results = DialogResult.Cancel;
		}

		#endregion
		#region Event Handlers

		/// <summary>
		/// Each check only moves a label away from its designer text and nothing here restores one,
		/// so each area's appearance follows directly from its flags.
		/// </summary>
		private void DlgProjectMerge_Load(object sender, System.EventArgs e)
		{
			// Configuration is marked as a mismatch only when the hardware neither matches nor is
			// sufficient.
			if (!_MatchState.HWConfig && !_MatchState.HWSufficient)
			{
				// With HWConfig false but HWSufficient true the condition is false, so this label
				// keeps its designer text.
				lblConfigurationMatch.Text = Nano_Resources.DlgMerge_NoMatch;
				lblConfigurationMatch.BackColor = Color.Red;
			}

			// Initial values, retentives and presets each map to one flag and one label, checked
			// independently of the others.
			if (!_MatchState.InitialVals)
			{
				lblInitValuesMatch.Text = Nano_Resources.DlgMerge_NoMatch;
				lblInitValuesMatch.BackColor = Color.Red;
			}

			if (!_MatchState.Retentives)
			{
				lblRetentivesMatch.Text = Nano_Resources.DlgMerge_NoMatch;
				lblRetentivesMatch.BackColor = Color.Red;
			}

			if (!_MatchState.Presets)
			{
				lblPresetsMatch.Text = Nano_Resources.DlgMerge_NoMatch;
				lblPresetsMatch.BackColor = Color.Red;
			}
			// When flowcharts differ, messages are shown in yellow as unknown rather than
			// compared. The Messages flag is consulted only when flowcharts match.
			if (!_MatchState.Flowcharts)
			{
				lblFlowchartMatch.Text = Nano_Resources.DlgMerge_NoMatch;
				lblFlowchartMatch.BackColor = Color.Red;

				// The unknown state uses its own resource string and yellow, so it reads
				// differently from the red no-match state.
				lblMessageMatch.Text = Nano_Resources.DlgMerge_Unknown;
				lblMessageMatch.BackColor = Color.Yellow;
			}
			else if (!_MatchState.Messages)
			{
				// Reached only when Flowcharts is true, so Flowcharts false with Messages false
				// still gives yellow, not red.
				lblMessageMatch.Text = Nano_Resources.DlgMerge_NoMatch;
				lblMessageMatch.BackColor = Color.Red;
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Assigned explicitly, so this button's outcome does not depend on the value Setup
			// left.
			_Results = DialogResult.Cancel;

			Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Set before Close, so the value is already in place when the caller reads Results
			// after the form closes.
			_Results = DialogResult.OK;

			Close();
		}

		private void DlgProjectMerge_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Help is parented to the host window passed to Setup, not to this dialog.
			Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_Merge]);
		}

		private void DlgProjectMerge_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// Opens the same Dialog_Merge topic as the title-bar button, so F1 gives the same
			// help.
			Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_Merge]);
		}

		#endregion
        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created non-control components, while the labels, buttons
            // and group box are disposed through base.Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgProjectMerge));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblConfiguration = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblFlowchartMatch = new System.Windows.Forms.Label();
            this.lblMessageMatch = new System.Windows.Forms.Label();
            this.lblPresetsMatch = new System.Windows.Forms.Label();
            this.lblRetentivesMatch = new System.Windows.Forms.Label();
            this.lblInitValuesMatch = new System.Windows.Forms.Label();
            this.lblConfigurationMatch = new System.Windows.Forms.Label();
            this.lblFlowcharts = new System.Windows.Forms.Label();
            this.lblMesssages = new System.Windows.Forms.Label();
            this.lblPresets = new System.Windows.Forms.Label();
            this.lblRetentives = new System.Windows.Forms.Label();
            this.lblInitValues = new System.Windows.Forms.Label();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.Font = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.Font = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblConfiguration
            // 
            this.lblConfiguration.AccessibleDescription = null;
            this.lblConfiguration.AccessibleName = null;
            resources.ApplyResources(this.lblConfiguration, "lblConfiguration");
            this.lblConfiguration.Font = null;
            this.lblConfiguration.Name = "lblConfiguration";
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.lblFlowchartMatch);
            this.groupBox1.Controls.Add(this.lblMessageMatch);
            this.groupBox1.Controls.Add(this.lblPresetsMatch);
            this.groupBox1.Controls.Add(this.lblRetentivesMatch);
            this.groupBox1.Controls.Add(this.lblInitValuesMatch);
            this.groupBox1.Controls.Add(this.lblConfigurationMatch);
            this.groupBox1.Controls.Add(this.lblFlowcharts);
            this.groupBox1.Controls.Add(this.lblMesssages);
            this.groupBox1.Controls.Add(this.lblPresets);
            this.groupBox1.Controls.Add(this.lblRetentives);
            this.groupBox1.Controls.Add(this.lblInitValues);
            this.groupBox1.Controls.Add(this.lblConfiguration);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // lblFlowchartMatch
            // 
            this.lblFlowchartMatch.AccessibleDescription = null;
            this.lblFlowchartMatch.AccessibleName = null;
            resources.ApplyResources(this.lblFlowchartMatch, "lblFlowchartMatch");
            this.lblFlowchartMatch.Font = null;
            this.lblFlowchartMatch.Name = "lblFlowchartMatch";
            // 
            // lblMessageMatch
            // 
            this.lblMessageMatch.AccessibleDescription = null;
            this.lblMessageMatch.AccessibleName = null;
            resources.ApplyResources(this.lblMessageMatch, "lblMessageMatch");
            this.lblMessageMatch.Font = null;
            this.lblMessageMatch.Name = "lblMessageMatch";
            // 
            // lblPresetsMatch
            // 
            this.lblPresetsMatch.AccessibleDescription = null;
            this.lblPresetsMatch.AccessibleName = null;
            resources.ApplyResources(this.lblPresetsMatch, "lblPresetsMatch");
            this.lblPresetsMatch.Font = null;
            this.lblPresetsMatch.Name = "lblPresetsMatch";
            // 
            // lblRetentivesMatch
            // 
            this.lblRetentivesMatch.AccessibleDescription = null;
            this.lblRetentivesMatch.AccessibleName = null;
            resources.ApplyResources(this.lblRetentivesMatch, "lblRetentivesMatch");
            this.lblRetentivesMatch.Font = null;
            this.lblRetentivesMatch.Name = "lblRetentivesMatch";
            // 
            // lblInitValuesMatch
            // 
            this.lblInitValuesMatch.AccessibleDescription = null;
            this.lblInitValuesMatch.AccessibleName = null;
            resources.ApplyResources(this.lblInitValuesMatch, "lblInitValuesMatch");
            this.lblInitValuesMatch.Font = null;
            this.lblInitValuesMatch.Name = "lblInitValuesMatch";
            // 
            // lblConfigurationMatch
            // 
            this.lblConfigurationMatch.AccessibleDescription = null;
            this.lblConfigurationMatch.AccessibleName = null;
            resources.ApplyResources(this.lblConfigurationMatch, "lblConfigurationMatch");
            this.lblConfigurationMatch.Font = null;
            this.lblConfigurationMatch.Name = "lblConfigurationMatch";
            // 
            // lblFlowcharts
            // 
            this.lblFlowcharts.AccessibleDescription = null;
            this.lblFlowcharts.AccessibleName = null;
            resources.ApplyResources(this.lblFlowcharts, "lblFlowcharts");
            this.lblFlowcharts.Font = null;
            this.lblFlowcharts.Name = "lblFlowcharts";
            // 
            // lblMesssages
            // 
            this.lblMesssages.AccessibleDescription = null;
            this.lblMesssages.AccessibleName = null;
            resources.ApplyResources(this.lblMesssages, "lblMesssages");
            this.lblMesssages.Font = null;
            this.lblMesssages.Name = "lblMesssages";
            // 
            // lblPresets
            // 
            this.lblPresets.AccessibleDescription = null;
            this.lblPresets.AccessibleName = null;
            resources.ApplyResources(this.lblPresets, "lblPresets");
            this.lblPresets.Font = null;
            this.lblPresets.Name = "lblPresets";
            // 
            // lblRetentives
            // 
            this.lblRetentives.AccessibleDescription = null;
            this.lblRetentives.AccessibleName = null;
            resources.ApplyResources(this.lblRetentives, "lblRetentives");
            this.lblRetentives.Font = null;
            this.lblRetentives.Name = "lblRetentives";
            // 
            // lblInitValues
            // 
            this.lblInitValues.AccessibleDescription = null;
            this.lblInitValues.AccessibleName = null;
            resources.ApplyResources(this.lblInitValues, "lblInitValues");
            this.lblInitValues.Font = null;
            this.lblInitValues.Name = "lblInitValues";
            // 
            // lblInstructions
            // 
            this.lblInstructions.AccessibleDescription = null;
            this.lblInstructions.AccessibleName = null;
            resources.ApplyResources(this.lblInstructions, "lblInstructions");
            this.lblInstructions.Font = null;
            this.lblInstructions.Name = "lblInstructions";
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // DlgProjectMerge
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgProjectMerge";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgProjectMerge_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgProjectMerge_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgProjectMerge_HelpRequested);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#endregion
	}
}
