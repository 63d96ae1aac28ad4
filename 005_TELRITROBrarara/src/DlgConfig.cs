using System;
using System.Collections.Generic;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;
using DataAccessLayer;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Chooses the controller (base unit) of the project from the hardware catalogue. A new
	/// project has none yet: OK sets the chosen base and builds its data items
	/// (Project.LoadBaseUnitConfiguration), and Cancel leaves the project without one. A project
	/// that has its base already shows it; the base cannot change once its data items exist.
	/// </summary>
	internal sealed class DlgConfig : Form
	{
		private FrmMain _Host;
		private Project _Project;
		private readonly List<ConfigurationDataSet.BrararaModuleRow> _BaseRows = new List<ConfigurationDataSet.BrararaModuleRow>();
		private bool _ChooseBase;
		private DialogResult _Result = DialogResult.Cancel;

		private Label lblBase;
		private ComboBox cboBase;
		private Button btnOK;
		private Button btnCancel;

		private System.ComponentModel.IContainer components = null;

		public DlgConfig()
		{
			InitializeComponent();
		}

		public DialogResult Result
		{
			get { return _Result; }
		}

		public void Setup(FrmMain host, Project project)
		{
			_Host = host;
			_Project = project;

			if (!_Project.OpenConfigurationDS())
				MessageBox.Show(App.ErrorListToMsgBox(_Project.ErrorList), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Warning);

			ConfigurationDataSet.BrararaModuleRow currentRow = _Project.Configuration.BaseConfigRow;
			_ChooseBase = currentRow == null;

			cboBase.Items.Clear();
			_BaseRows.Clear();
			if (_Project.ConfigurationDS != null)
			{
				foreach (ConfigurationDataSet.BrararaModuleRow row in _Project.ConfigurationDS.BrararaModule.Rows)
				{
					if (row.TypeID != (int)ModuleTypes.Base)
						continue;

					_BaseRows.Add(row);
					// Same wording as the project description LoadBaseUnitConfiguration writes.
					cboBase.Items.Add(string.Format("{0}  (P/N: {1})", row.Description, row.PartNumber));
					if (currentRow != null && row.HardwareID == currentRow.HardwareID)
						cboBase.SelectedIndex = cboBase.Items.Count - 1;
				}
			}

			cboBase.Enabled = _ChooseBase && !App.OnLine;
			btnCancel.Visible = _ChooseBase;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (_ChooseBase)
			{
				if (cboBase.SelectedIndex < 0)
				{
					MessageBox.Show(Nano_Resources.Configurator_NoBaseUnitSelected, Nano_Resources.Configurator_SelectController, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					cboBase.Focus();
					return;
				}

				_Project.Configuration.BaseID = _BaseRows[cboBase.SelectedIndex].HardwareID;
				_Project.LoadBaseUnitConfiguration(true);
			}

			_Result = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			_Result = DialogResult.Cancel;
			Close();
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
			this.lblBase = new System.Windows.Forms.Label();
			this.cboBase = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblBase
			// 
			this.lblBase.AutoSize = true;
			this.lblBase.Location = new System.Drawing.Point(12, 15);
			this.lblBase.Name = "lblBase";
			this.lblBase.Size = new System.Drawing.Size(67, 13);
			this.lblBase.TabIndex = 0;
			this.lblBase.Text = Nano_Resources.Configurator_BaseModule;
			// 
			// cboBase
			// 
			this.cboBase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboBase.FormattingEnabled = true;
			this.cboBase.Location = new System.Drawing.Point(12, 33);
			this.cboBase.Name = "cboBase";
			this.cboBase.Size = new System.Drawing.Size(300, 21);
			this.cboBase.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(156, 70);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(237, 70);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DlgConfig
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(324, 105);
			this.Controls.Add(this.lblBase);
			this.Controls.Add(this.cboBase);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgConfig";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Nano_Resources.Configurator_SelectController;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
