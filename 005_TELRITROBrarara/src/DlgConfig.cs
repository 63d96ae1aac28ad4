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
	/// Below the base: the Ethernet com module's address settings (DeviceConfig.Ethernet, kept in
	/// the project file while Available) and, when the base has local digital I/O, the direction
	/// of each point (DeviceConfig.LocalDIO). Both are edited on copies that OK writes back.
	/// </summary>
	internal sealed class DlgConfig : Form
	{
		private FrmMain _Host;
		private Project _Project;
		private readonly List<ConfigurationDataSet.BrararaModuleRow> _BaseRows = new List<ConfigurationDataSet.BrararaModuleRow>();
		private bool _ChooseBase;
		private DialogResult _Result = DialogResult.Cancel;

		private DeviceConfig.LocalDioConfig _LocalDio;

		private Label lblBase;
		private ComboBox cboBase;
		private GroupBox grpEthernet;
		private CheckBox chkEthernet;
		private Label lblIPMode;
		private ComboBox cboIPMode;
		private Label lblIPAddress;
		private CtrlIPAddressEntry ctrlIPAddress;
		private Label lblSubnetMask;
		private CtrlIPAddressEntry ctrlSubnetMask;
		private Label lblGateway;
		private CtrlIPAddressEntry ctrlGateway;
		private GroupBox grpLocalDio;
		private Panel pnlLocalDio;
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

			// Ethernet: the addresses matter with a static IP only.
			DeviceConfig.EthernetConfig ethernet = _Project.Configuration.Ethernet;
			chkEthernet.Checked = ethernet.Available;
			cboIPMode.SelectedIndex = (int)ethernet.IPMode;
			ctrlIPAddress.Setup(CtrlIPAddressEntry.Type.IPAddress, ctrlSubnetMask);
			ctrlSubnetMask.Setup(CtrlIPAddressEntry.Type.SubNetMask, ctrlGateway);
			ctrlGateway.Setup(CtrlIPAddressEntry.Type.Gateway, btnOK);
			ctrlIPAddress.Address = ethernet.IPAddress;
			ctrlSubnetMask.Address = ethernet.SubnetMask;
			ctrlGateway.Address = ethernet.Gateway;
			UpdateEthernetControls();

			// Local digital I/O: one line per point of the base's bytes.
			int y = grpEthernet.Bottom + 8;
			_LocalDio = new DeviceConfig.LocalDioConfig(_Project.Configuration.LocalDIO);
			pnlLocalDio.Controls.Clear();
			grpLocalDio.Visible = _LocalDio.Available;
			if (_LocalDio.Available)
			{
				for (int point = 0; point < _LocalDio.Count * 8; point++)
				{
					ConfigLocalDio dio = new ConfigLocalDio();
					dio.Location = new System.Drawing.Point(0, point * dio.Height);
					dio.Setup(_LocalDio, point, null);
					pnlLocalDio.Controls.Add(dio);
					dio.Update();
				}
				grpLocalDio.Top = y;
				y = grpLocalDio.Bottom + 8;
			}

			btnOK.Top = y;
			btnCancel.Top = y;
			ClientSize = new System.Drawing.Size(ClientSize.Width, y + btnOK.Height + 12);
		}

		private void UpdateEthernetControls()
		{
			cboIPMode.Enabled = chkEthernet.Checked;
			bool staticIP = chkEthernet.Checked && cboIPMode.SelectedIndex == (int)DeviceConfig.ENetModes.Static;
			ctrlIPAddress.Enabled = staticIP;
			ctrlSubnetMask.Enabled = staticIP;
			ctrlGateway.Enabled = staticIP;
		}

		private void chkEthernet_CheckedChanged(object sender, EventArgs e)
		{
			UpdateEthernetControls();
		}

		private void cboIPMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateEthernetControls();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// The subnet mask is checked against the address (CtrlIPAddressEntry.ValidateAddress),
			// before the base unit's data items are built, which happens once only.
			bool staticIP = chkEthernet.Checked && cboIPMode.SelectedIndex == (int)DeviceConfig.ENetModes.Static;
			if (staticIP && !ctrlSubnetMask.ValidateAddress(ctrlIPAddress.Address))
				return;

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

			DeviceConfig.EthernetConfig ethernet = new DeviceConfig.EthernetConfig(_Project.Configuration.Ethernet);
			ethernet.Available = chkEthernet.Checked;
			ethernet.IPMode = (DeviceConfig.ENetModes)cboIPMode.SelectedIndex;
			ethernet.IPAddress = ctrlIPAddress.Address;
			ethernet.SubnetMask = ctrlSubnetMask.Address;
			ethernet.Gateway = ctrlGateway.Address;
			bool changed = ethernet.Available != _Project.Configuration.Ethernet.Available || ethernet != _Project.Configuration.Ethernet;
			_Project.Configuration.Ethernet = ethernet;

			if (_LocalDio.Available && _LocalDio != _Project.Configuration.LocalDIO)
			{
				_Project.Configuration.LocalDIO = _LocalDio;
				changed = true;
			}

			// A new project counts as changed already.
			if (changed && !_ChooseBase)
				_Project.ChangesMade = ChangeTypes.Changes;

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
			this.grpEthernet = new System.Windows.Forms.GroupBox();
			this.chkEthernet = new System.Windows.Forms.CheckBox();
			this.lblIPMode = new System.Windows.Forms.Label();
			this.cboIPMode = new System.Windows.Forms.ComboBox();
			this.lblIPAddress = new System.Windows.Forms.Label();
			this.ctrlIPAddress = new TELRITRO.Brarara.CtrlIPAddressEntry();
			this.lblSubnetMask = new System.Windows.Forms.Label();
			this.ctrlSubnetMask = new TELRITRO.Brarara.CtrlIPAddressEntry();
			this.lblGateway = new System.Windows.Forms.Label();
			this.ctrlGateway = new TELRITRO.Brarara.CtrlIPAddressEntry();
			this.grpLocalDio = new System.Windows.Forms.GroupBox();
			this.pnlLocalDio = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpEthernet.SuspendLayout();
			this.grpLocalDio.SuspendLayout();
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
			// grpEthernet
			// 
			this.grpEthernet.Controls.Add(this.chkEthernet);
			this.grpEthernet.Controls.Add(this.lblIPMode);
			this.grpEthernet.Controls.Add(this.cboIPMode);
			this.grpEthernet.Controls.Add(this.lblIPAddress);
			this.grpEthernet.Controls.Add(this.ctrlIPAddress);
			this.grpEthernet.Controls.Add(this.lblSubnetMask);
			this.grpEthernet.Controls.Add(this.ctrlSubnetMask);
			this.grpEthernet.Controls.Add(this.lblGateway);
			this.grpEthernet.Controls.Add(this.ctrlGateway);
			this.grpEthernet.Location = new System.Drawing.Point(12, 65);
			this.grpEthernet.Name = "grpEthernet";
			this.grpEthernet.Size = new System.Drawing.Size(300, 155);
			this.grpEthernet.TabIndex = 2;
			this.grpEthernet.TabStop = false;
			this.grpEthernet.Text = "Ethernet";
			// 
			// chkEthernet
			// 
			this.chkEthernet.AutoSize = true;
			this.chkEthernet.Location = new System.Drawing.Point(10, 20);
			this.chkEthernet.Name = "chkEthernet";
			this.chkEthernet.Size = new System.Drawing.Size(105, 17);
			this.chkEthernet.TabIndex = 0;
			this.chkEthernet.Text = "Ethernet module";
			this.chkEthernet.UseVisualStyleBackColor = true;
			this.chkEthernet.CheckedChanged += new System.EventHandler(this.chkEthernet_CheckedChanged);
			// 
			// lblIPMode
			// 
			this.lblIPMode.AutoSize = true;
			this.lblIPMode.Location = new System.Drawing.Point(10, 47);
			this.lblIPMode.Name = "lblIPMode";
			this.lblIPMode.Size = new System.Drawing.Size(47, 13);
			this.lblIPMode.TabIndex = 1;
			this.lblIPMode.Text = "IP Mode";
			// 
			// cboIPMode
			// 
			this.cboIPMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboIPMode.FormattingEnabled = true;
			this.cboIPMode.Items.AddRange(new object[] { "BootP", "DHCP", "Static" });
			this.cboIPMode.Location = new System.Drawing.Point(100, 44);
			this.cboIPMode.Name = "cboIPMode";
			this.cboIPMode.Size = new System.Drawing.Size(157, 21);
			this.cboIPMode.TabIndex = 2;
			this.cboIPMode.SelectedIndexChanged += new System.EventHandler(this.cboIPMode_SelectedIndexChanged);
			// 
			// lblIPAddress
			// 
			this.lblIPAddress.AutoSize = true;
			this.lblIPAddress.Location = new System.Drawing.Point(10, 75);
			this.lblIPAddress.Name = "lblIPAddress";
			this.lblIPAddress.Size = new System.Drawing.Size(58, 13);
			this.lblIPAddress.TabIndex = 3;
			this.lblIPAddress.Text = "IP Address";
			// 
			// ctrlIPAddress
			// 
			this.ctrlIPAddress.Location = new System.Drawing.Point(100, 72);
			this.ctrlIPAddress.Name = "ctrlIPAddress";
			this.ctrlIPAddress.TabIndex = 4;
			// 
			// lblSubnetMask
			// 
			this.lblSubnetMask.AutoSize = true;
			this.lblSubnetMask.Location = new System.Drawing.Point(10, 103);
			this.lblSubnetMask.Name = "lblSubnetMask";
			this.lblSubnetMask.Size = new System.Drawing.Size(70, 13);
			this.lblSubnetMask.TabIndex = 5;
			this.lblSubnetMask.Text = "Subnet Mask";
			// 
			// ctrlSubnetMask
			// 
			this.ctrlSubnetMask.Location = new System.Drawing.Point(100, 100);
			this.ctrlSubnetMask.Name = "ctrlSubnetMask";
			this.ctrlSubnetMask.TabIndex = 6;
			// 
			// lblGateway
			// 
			this.lblGateway.AutoSize = true;
			this.lblGateway.Location = new System.Drawing.Point(10, 131);
			this.lblGateway.Name = "lblGateway";
			this.lblGateway.Size = new System.Drawing.Size(49, 13);
			this.lblGateway.TabIndex = 7;
			this.lblGateway.Text = "Gateway";
			// 
			// ctrlGateway
			// 
			this.ctrlGateway.Location = new System.Drawing.Point(100, 128);
			this.ctrlGateway.Name = "ctrlGateway";
			this.ctrlGateway.TabIndex = 8;
			// 
			// grpLocalDio
			// 
			this.grpLocalDio.Controls.Add(this.pnlLocalDio);
			this.grpLocalDio.Location = new System.Drawing.Point(12, 228);
			this.grpLocalDio.Name = "grpLocalDio";
			this.grpLocalDio.Size = new System.Drawing.Size(300, 150);
			this.grpLocalDio.TabIndex = 3;
			this.grpLocalDio.TabStop = false;
			this.grpLocalDio.Text = "Local Digital I/O";
			// 
			// pnlLocalDio
			// 
			this.pnlLocalDio.AutoScroll = true;
			this.pnlLocalDio.Location = new System.Drawing.Point(8, 18);
			this.pnlLocalDio.Name = "pnlLocalDio";
			this.pnlLocalDio.Size = new System.Drawing.Size(284, 124);
			this.pnlLocalDio.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(156, 386);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(237, 386);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DlgConfig
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(324, 421);
			this.Controls.Add(this.lblBase);
			this.Controls.Add(this.cboBase);
			this.Controls.Add(this.grpEthernet);
			this.Controls.Add(this.grpLocalDio);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgConfig";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Nano_Resources.Configurator_SelectController;
			this.grpEthernet.ResumeLayout(false);
			this.grpEthernet.PerformLayout();
			this.grpLocalDio.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
