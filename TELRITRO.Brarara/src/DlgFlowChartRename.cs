using System;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Asks for a flowchart name that no other chart of the project uses. SetupShowCancel offers a
	/// name and returns it in FlowChartName; SetupHideCancel names a new chart and writes the name
	/// to the chart itself, with no way to cancel. Result is OK only after OK was pressed.
	/// </summary>
	internal sealed class DlgFlowChartRename : Form
	{
		private FrmMain _Host;
		private Project _Project;
		private FlowChart _FlowChart;

		/// <summary>
		/// The name the dialog started with when it belongs to the chart being named, so keeping
		/// it is not a clash with that chart; null when every existing name is taken.
		/// </summary>
		private string _OwnName;

		private DialogResult _Result = DialogResult.Cancel;

		private Label lblName;
		private TextBox txtName;
		private Button btnOK;
		private Button btnCancel;

		private System.ComponentModel.IContainer components = null;

		public DlgFlowChartRename()
		{
			InitializeComponent();
		}

		public DialogResult Result
		{
			get { return _Result; }
		}

		public string FlowChartName
		{
			get { return txtName.Text.Trim(); }
		}

		/// <summary>
		/// rename is true when name is the current name of the chart being renamed, false when it
		/// is only a proposal for a new chart.
		/// </summary>
		public void SetupShowCancel(FrmMain host, Project project, string name, bool rename)
		{
			_Host = host;
			_Project = project;
			_FlowChart = null;
			_OwnName = rename ? name : null;
			txtName.Text = name;
			Text = rename ? Nano_Resources.FlowChartExplorer_Rename : "Flowchart Name";
		}

		/// <summary>
		/// Names a chart that is already in the project: its present name may be kept.
		/// </summary>
		public void SetupHideCancel(FrmMain host, Project project, FlowChart flowchart)
		{
			_Host = host;
			_Project = project;
			_FlowChart = flowchart;
			_OwnName = flowchart.Name;
			txtName.Text = flowchart.Name;
			Text = "Flowchart Name";

			btnCancel.Visible = false;
			ControlBox = false;
		}

		private void txtName_TextChanged(object sender, EventArgs e)
		{
			btnOK.Enabled = FlowChartName.Length != 0;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string name = FlowChartName;

			if (name != _OwnName && _Project.FlowchartRefForName(name) != null)
			{
				MessageBox.Show(Nano_Resources.FlowChart_Explorer_DuplicateName.Replace("^0", name), Nano_Resources.MsgBox_FlowchartExplorer, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				txtName.Focus();
				return;
			}

			if (_FlowChart != null)
				_FlowChart.Name = name;

			_Result = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			_Result = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Without Cancel the chart must get a name, so only OK closes the dialog.
		/// </summary>
		private void DlgFlowChartRename_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (_FlowChart != null && _Result != DialogResult.OK && e.CloseReason == CloseReason.UserClosing)
				e.Cancel = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Location = new System.Drawing.Point(12, 15);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(35, 13);
			this.lblName.TabIndex = 0;
			this.lblName.Text = Nano_Resources.FlowChartExplorer_Name;
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(12, 33);
			this.txtName.MaxLength = App.Max_FlowchartNameLength;
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(260, 20);
			this.txtName.TabIndex = 1;
			this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(116, 68);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(197, 68);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DlgFlowChartRename
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 103);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgFlowChartRename";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = Nano_Resources.FlowChartExplorer_Rename;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgFlowChartRename_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
