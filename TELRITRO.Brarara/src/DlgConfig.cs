/*
 * Setup must run before the dialog is shown; it clears and rebuilds every list, panel and setting
 * line, so it can be run again. Every combo box and setting line records what it started from:
 * each slot box keeps its catalogue rows in Tag, and each setting keeps its first value and a
 * setter in _Settings. btnOK_Click first runs every check and question that can stop it, before
 * anything is written. Then, in order, it sets the base, writes the Ethernet and local I/O copies
 * and the changed settings, and applies the module changes last. Result stays Cancel unless
 * btnOK_Click reaches its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
	/// Beside them: a catalogue module, or none, for each slot Project.ChangeModuleConfig serves,
	/// and under each slot the settings of the module it holds that the compiler's configuration
	/// record and the editors read (HSC modes, analog input ranges, clock, Modbus, fault actions).
	/// OK writes the settings, then fits the changed modules through ChangeModuleConfig.
	/// </summary>
	internal sealed class DlgConfig : Form
	{
		private FrmMain _Host;
		private Project _Project;
		/// <summary>
		/// Runs parallel to cboBase's items: item i shows row i, so btnOK_Click reads the chosen
		/// HardwareID by SelectedIndex.
		/// </summary>
		private readonly List<ConfigurationDataSet.BrararaModuleRow> _BaseRows = new List<ConfigurationDataSet.BrararaModuleRow>();
		/// <summary>
		/// True when the project has no base row yet. It enables cboBase, makes OK set the base,
		/// drops the adding-I/O warning, goes to ChangeModuleConfig, and keeps OK from setting
		/// ChangesMade.
		/// </summary>
		private bool _ChooseBase;
		/// <summary>
		/// Starts as Cancel, so closing through the title bar or any early return from OK reports
		/// Cancel.
		/// </summary>
		private DialogResult _Result = DialogResult.Cancel;

		/// <summary>
		/// The ConfigLocalDio lines edit this copy. OK writes it back only when it is Available and
		/// differs from the project's.
		/// </summary>
		private DeviceConfig.LocalDioConfig _LocalDio;

		/// <summary>
		/// Index i of _SlotBoxes is the box for _Slots[i]. OK tells I/O slots from the others by
		/// comparing the enum value with IOSlot3.
		/// </summary>
		private static readonly ModuleTypes[] _Slots = { ModuleTypes.IOSlot1, ModuleTypes.IOSlot2, ModuleTypes.IOSlot3,
			ModuleTypes.BaseSlot1, ModuleTypes.BaseSlot2, ModuleTypes.ComSlot, ModuleTypes.Display };
		private readonly List<ComboBox> _SlotBoxes = new List<ComboBox>();
		/// <summary>
		/// Each entry holds a setting control, the value it showed at Setup, and the setter OK
		/// calls when the chosen value differs.
		/// </summary>
		private readonly List<(Control Box, int Value, Action<int> Set)> _Settings = new List<(Control, int, Action<int>)>();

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
		private GroupBox grpModules;
		private Panel pnlModules;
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

			// If the configuration data cannot be opened, the errors are shown and Setup goes on
			// with what the project holds.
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
					// Preselects the project's current base. If no row matches, SelectedIndex
					// stays -1 after Clear, and OK then refuses a new base until one is picked.
					if (currentRow != null && row.HardwareID == currentRow.HardwareID)
						cboBase.SelectedIndex = cboBase.Items.Count - 1;
				}
			}

			// The base can be chosen only for a project without one, and never while online.
			cboBase.Enabled = _ChooseBase && !App.OnLine;

			// Ethernet: the addresses matter with a static IP only.
			DeviceConfig.EthernetConfig ethernet = _Project.Configuration.Ethernet;
			chkEthernet.Checked = ethernet.Available;
			// Item positions stand for ENetModes values, both here and when OK casts the index
			// back. UpdateEthernetControls compares the index with Static.
			cboIPMode.SelectedIndex = (int)ethernet.IPMode;
			ctrlIPAddress.Setup(CtrlIPAddressEntry.Type.IPAddress, ctrlSubnetMask);
			ctrlSubnetMask.Setup(CtrlIPAddressEntry.Type.SubNetMask, ctrlGateway);
			ctrlGateway.Setup(CtrlIPAddressEntry.Type.Gateway, btnOK);
			ctrlIPAddress.Address = ethernet.IPAddress;
			ctrlSubnetMask.Address = ethernet.SubnetMask;
			ctrlGateway.Address = ethernet.Gateway;
			// Run after loading the values so the enabled state fits the loaded mode.
			UpdateEthernetControls();

			// Local digital I/O: one line per point of the base's bytes.
			int y = grpEthernet.Bottom + 8;
			_LocalDio = new DeviceConfig.LocalDioConfig(_Project.Configuration.LocalDIO);
			pnlLocalDio.Controls.Clear();
			grpLocalDio.Visible = _LocalDio.Available;
			if (_LocalDio.Available)
			{
				// Eight lines per byte of the base. For example, Count 2 gives points 0 to 15,
				// each one dio.Height below the last.
				for (int point = 0; point < _LocalDio.Count * 8; point++)
				{
					ConfigLocalDio dio = new ConfigLocalDio();
					dio.Location = new System.Drawing.Point(0, point * dio.Height);
					dio.Setup(_LocalDio, point, null);
					pnlLocalDio.Controls.Add(dio);
					dio.Update();
				}
				// The local I/O group moves up under the Ethernet group, whose height is fixed,
				// and y moves under it. When the base has no local I/O, y stays under Ethernet.
				grpLocalDio.Top = y;
				y = grpLocalDio.Bottom + 8;
			}

			// Modules: a line per slot, the catalogue rows of its type to choose from; below it the
			// settings of the module it holds now. The real-time clock slot holds CPU slot 1's
			// module (Modbus RTC), base slot 1 those of CPU slot 2.
			DeviceConfig config = _Project.Configuration;
			pnlModules.Controls.Clear();
			_SlotBoxes.Clear();
			_Settings.Clear();
			foreach (ModuleTypes type in _Slots)
			{
				ComboBox box = AddLine(App.ModuleNamesLocalized[type], new ComboBox(), 0);
				// The list starts with null so that each item index equals the row index: item 0,
				// the default text, means no module.
				List<ConfigurationDataSet.BrararaModuleRow> rows = new List<ConfigurationDataSet.BrararaModuleRow> { null };
				box.Items.Add(type == ModuleTypes.BaseSlot1 ? Nano_Resources.Configurator_CPUSlot2_Default : Nano_Resources.Configurator_CPUSlot1_Default);
				box.SelectedIndex = 0;
				foreach (ConfigurationDataSet.BrararaModuleRow row in _Project.ConfigurationDS.BrararaModule.Rows)
				{
					if (row.TypeID != DeviceConfig.ModuleTypeID[type])
						continue;
					rows.Add(row);
					box.Items.Add(row.Description);
					// Selects the row the slot holds now; if none matches, item 0 stays selected.
					if (row.HardwareID == config.ModuleConfigList[type].HardwareID)
						box.SelectedIndex = rows.Count - 1;
				}
				// OK reads the chosen row back from this list.
				box.Tag = rows;
				_SlotBoxes.Add(box);

				DeviceConfig.ModuleConfig module = config.ModuleConfigList[type];
				// An empty slot (HardwareID 0) has no settings lines.
				if (module.HardwareID == 0)
					continue;
				// One line per HSC of the module, from FirstIndex to FirstIndex + Count - 1. For
				// example, FirstIndex 2 and Count 2 give HSC 2 and 3, each labelled with its
				// logical ID.
				for (int i = module.FirstIndex[DITypes.HSC]; i < module.FirstIndex[DITypes.HSC] + module.Count[DITypes.HSC]; i++)
				{
					DeviceConfig.HSC_Config hsc = config.HSC[i];
					// hsc is declared inside the loop, so each lambda captures its own HSC entry,
					// not the last one.
					AddChoice(DataItem.MakeLogicalID(DITypes.HSC, i), (int)hsc.Mode, v => hsc.Mode = (DeviceConfig.HSCModes)v, null,
						Nano_Resources.Configurator_HSCMode_0, Nano_Resources.Configurator_HSCMode_1, Nano_Resources.Configurator_HSCMode_2, Nano_Resources.Configurator_HSCMode_3);
				}
				for (int i = module.FirstIndex[DITypes.DIAIN]; i < module.FirstIndex[DITypes.DIAIN] + module.Count[DITypes.DIAIN]; i++)
				{
					DeviceConfig.AnalogConfig ain = config.AnalogIn[i];
					// The values array maps the three positions to AnalogModes. A stored mode
					// outside it gives no selection, and OK then keeps that mode.
					AddChoice(DataItem.MakeLogicalID(DITypes.DIAIN, i), (int)ain.Mode, v => ain.Mode = (DeviceConfig.AnalogModes)v,
						new[] { (int)DeviceConfig.AnalogModes.Current_4_20, (int)DeviceConfig.AnalogModes.Voltage_0_10, (int)DeviceConfig.AnalogModes.Voltage_Bipolar10 },
						Nano_Resources.Configurator_AnalogInput_4_20ma, Nano_Resources.Configurator_AnalogInput_0_10Volt, Nano_Resources.Configurator_AnalogInputLevel_Bipolar10Volt);
				}
				switch (type)
				{
					case ModuleTypes.RealTimeClock:
						DeviceConfig.RTC_Config rtc = config.RealTimeClock;
						AddChoice(Nano_Resources.Configurator_RTC_Locale, (int)rtc.Locale, v => rtc.Locale = (DeviceConfig.RunTimeLocales)v, null,
							Nano_Resources.Configurator_RTC_Locale_US, Nano_Resources.Configurator_RTC_Locale_Europe, Nano_Resources.Configurator_RTC_Locale_International);
						AddChoice(Nano_Resources.Configurator_DaylightSavings, (int)rtc.DaylightSavings, v => rtc.DaylightSavings = (DeviceConfig.DaylightSavingsOptions)v, null,
							Nano_Resources.Configurator_DaylightSavings_None, Nano_Resources.Configurator_DaylightSavings_US, Nano_Resources.Configurator_DaylightSavings_Europe);
						// Whole numbers from -128 to 127.
						AddNumber(Nano_Resources.Configurator_TimeZone, rtc.TimeZone, v => rtc.TimeZone = v, sbyte.MinValue, sbyte.MaxValue, 0);
						AddFault(rtc.FaultAction, v => rtc.FaultAction = v);
						// Without Modbus the case ends after the clock settings.
						if (!config.Modbus.Available)
							break;
						DeviceConfig.ModbusConfig modbus = config.Modbus;
						AddNumber(Nano_Resources.Configurator_Modbus_Node, modbus.Node, v => modbus.Node = (byte)v, byte.MinValue, byte.MaxValue, 0);
						AddChoice(Nano_Resources.Configurator_PortSettings, (int)modbus.BaudRate, v => modbus.BaudRate = (DeviceConfig.BaudRates)v, null,
							Nano_Resources.Configurator_300Baud, Nano_Resources.Configurator_1200Baud, Nano_Resources.Configurator_2400Baud, Nano_Resources.Configurator_4800Baud,
							Nano_Resources.Configurator_9600Baud, Nano_Resources.Configurator_19200Baud, Nano_Resources.Configurator_28800Baud, Nano_Resources.Configurator_38400Baud,
							Nano_Resources.Configurator_57600Baud, Nano_Resources.Configurator_115200Baud);
						// An empty label puts parity, and then stop bits, on lines under the port
						// settings line.
						AddChoice(string.Empty, (int)modbus.Parity, v => modbus.Parity = (DeviceConfig.ParitySettings)v,
							new[] { (int)DeviceConfig.ParitySettings.None, (int)DeviceConfig.ParitySettings.Odd, (int)DeviceConfig.ParitySettings.Even },
							Nano_Resources.Configurator_ParityNone, Nano_Resources.Configurator_ParityOdd, Nano_Resources.Configurator_ParityEven);
						AddChoice(string.Empty, (int)modbus.StopBits, v => modbus.StopBits = (DeviceConfig.StopBitsSettings)v, null,
							Nano_Resources.Configurator_StopBitsOne, Nano_Resources.Configurator_StopBitsOnePointFive, Nano_Resources.Configurator_StopBitsTwo);
						AddChoice(Nano_Resources.Configurator_Modbus_WriteMode, (int)modbus.WriteMode, v => modbus.WriteMode = (DeviceConfig.ModbusWriteModes)v, null,
							Nano_Resources.Configurator_Modbus_ReadWrite, Nano_Resources.Configurator_Modbus_RestrictedWrite, Nano_Resources.Configurator_Modbus_ReadOnly);
						// The watchdog is kept in tenths of a second; the record takes its low byte.
						AddNumber(Nano_Resources.Configurator_ModbusTO, modbus.WatchDog, v => modbus.WatchDog = (ushort)v, byte.MinValue, byte.MaxValue, 1);
						AddFault(modbus.FaultAction, v => modbus.FaultAction = v);
						break;
					case ModuleTypes.ComSlot:
						AddFault(config.CommModuleFault, v => config.CommModuleFault = v);
						break;
					case ModuleTypes.Display:
						AddFault(config.OperatorPanelFault, v => config.OperatorPanelFault = v);
						break;
				}
			}

			// The buttons go under the taller of the left column and the modules group.
			y = Math.Max(y, grpModules.Bottom + 8);
			btnOK.Top = y;
			btnCancel.Top = y;
			ClientSize = new System.Drawing.Size(ClientSize.Width, y + btnOK.Height + 12);
		}

		/// <summary>A line of the modules panel: the label, indented for a setting, and the control right of it.</summary>
		private T AddLine<T>(string label, T control, int indent) where T : Control
		{
			// Each line adds exactly two controls, a label and its control, so Count / 2 is the
			// number of lines so far. For example, after three lines (six controls) the next line
			// goes at y 81. Nothing else may be added to pnlModules, or this spacing breaks.
			int y = pnlModules.Controls.Count / 2 * 27;
			pnlModules.Controls.Add(new Label { AutoSize = true, Text = label, Location = new System.Drawing.Point(indent, y + 3) });
			control.Location = new System.Drawing.Point(140, y);
			control.Width = 195;
			if (control is ComboBox box)
				box.DropDownStyle = ComboBoxStyle.DropDownList;
			pnlModules.Controls.Add(control);
			return control;
		}

		/// <summary>A setting chosen from texts; values gives the value of each (null: its position).</summary>
		private void AddChoice(string label, int value, Action<int> set, int[] values, params string[] texts)
		{
			ComboBox box = AddLine(label, new ComboBox(), 12);
			box.Items.AddRange(texts);
			// Tag holds the value of each position; with values null, three texts give {0, 1, 2}.
			box.Tag = values ?? Enumerable.Range(0, texts.Length).ToArray();
			// A value missing from the array gives -1, which leaves the box with no selection.
			box.SelectedIndex = Array.IndexOf((int[])box.Tag, value);
			_Settings.Add((box, value, set));
		}

		/// <summary>A number setting; decimals 1 shows a value kept in tenths.</summary>
		private void AddNumber(string label, int value, Action<int> set, int min, int max, int decimals)
		{
			// Any decimals other than 0 is treated as tenths.
			decimal scale = decimals == 0 ? 1m : 10m;
			NumericUpDown number = AddLine(label, new NumericUpDown(), 12);
			number.DecimalPlaces = decimals;
			// For example, min 0, max 255 and decimals 1 give Minimum 0, Maximum 25.5 and steps of
			// 0.1.
			number.Increment = 1 / scale;
			number.Minimum = min / scale;
			number.Maximum = max / scale;
			// The stored value must lie between min and max, since NumericUpDown throws for a
			// Value outside that range.
			number.Value = value / scale;
			_Settings.Add((number, value, set));
		}

		/// <summary>
		/// The fault options are taken by position, 0 to 3, in the order of the texts.
		/// </summary>
		private void AddFault(DeviceConfig.FaultOptions value, Action<DeviceConfig.FaultOptions> set)
		{
			AddChoice(Nano_Resources.Configurator_OnFault, (int)value, v => set((DeviceConfig.FaultOptions)v), null,
				Nano_Resources.Configurator_FaultFault, Nano_Resources.Configurator_FaultWarning, Nano_Resources.Configurator_FaultWarnOnAccess, Nano_Resources.Configurator_FaultIgnore);
		}

		private void UpdateEthernetControls()
		{
			cboIPMode.Enabled = chkEthernet.Checked;
			// The address entries are active only when the module is on and the mode is Static.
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
			// If the check fails the dialog stays open with nothing written. With DHCP or BootP
			// the addresses are not checked.
			if (staticIP && !ctrlSubnetMask.ValidateAddress(ctrlIPAddress.Address))
				return;

			// The modules that change get the counts of their catalogue row, as an upload gives them
			// (Project.UnCompile). Losing I/O is asked, and so is adding I/O after the project's
			// first configuration.
			List<DeviceConfig.ModuleConfig> modules = new List<DeviceConfig.ModuleConfig>();
			for (int slot = 0; slot < _Slots.Length; slot++)
			{
				// Item 0 yields null, so cfg keeps the constructor's defaults for "no module".
				ConfigurationDataSet.BrararaModuleRow row = ((List<ConfigurationDataSet.BrararaModuleRow>)_SlotBoxes[slot].Tag)[_SlotBoxes[slot].SelectedIndex];
				DeviceConfig.ModuleConfig current = _Project.Configuration.ModuleConfigList[_Slots[slot]];
				DeviceConfig.ModuleConfig cfg = new DeviceConfig.ModuleConfig(_Slots[slot]);
				if (row != null)
				{
					cfg.HardwareID = row.HardwareID;
					cfg.Count[DITypes.DIINPUT] = row.DINCount;
					cfg.Count[DITypes.DO] = row.DOUTCount;
					cfg.Count[DITypes.DIAIN] = row.AINCount;
					cfg.Count[DITypes.AO] = row.AOUTCount;
					cfg.Count[DITypes.HSC] = row.HSCCount;
					cfg.Count[DITypes.Flag] = row.FlagCount;
					cfg.Count[DITypes.Register] = row.RegisterCount;
					cfg.Count[DITypes.Tmr_Cntr] = row.TmrCntrCount;
					cfg.Count[DITypes.SystemFlag] = row.SystemFlagCount;
					cfg.Count[DITypes.DISYSREGISTER] = row.SystemRegCount;
				}
				// A slot whose hardware is unchanged is skipped, so its counts are not refreshed
				// either.
				if (cfg.HardwareID == current.HardwareID)
					continue;

				string warning = null;
				if (current.HasDeletions(cfg))
					warning = _Slots[slot] <= ModuleTypes.IOSlot3 ? Nano_Resources.Configurator_Warning_IOModuleRemovalWithIO : Nano_Resources.Configurator_Warning_DeletingIO;
				else if (!_ChooseBase && !current.IsIOCountEqual(cfg))
					warning = Nano_Resources.Configurator_Warning_AddingIO;
				// Answering No returns before any write, which leaves the project as it was.
				if (warning != null && MessageBox.Show(warning, Nano_Resources.Configurator_SelectController, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
					return;
				modules.Add(cfg);
			}

			if (_ChooseBase)
			{
				// This runs after the slot questions but still before any write, so returning here
				// changes nothing.
				if (cboBase.SelectedIndex < 0)
				{
					MessageBox.Show(Nano_Resources.Configurator_NoBaseUnitSelected, Nano_Resources.Configurator_SelectController, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					cboBase.Focus();
					return;
				}

				_Project.Configuration.BaseID = _BaseRows[cboBase.SelectedIndex].HardwareID;
				// BaseID must be set before the base's data items are built from it.
				_Project.LoadBaseUnitConfiguration(true);
			}

			DeviceConfig.EthernetConfig ethernet = new DeviceConfig.EthernetConfig(_Project.Configuration.Ethernet);
			ethernet.Available = chkEthernet.Checked;
			ethernet.IPMode = (DeviceConfig.ENetModes)cboIPMode.SelectedIndex;
			ethernet.IPAddress = ctrlIPAddress.Address;
			ethernet.SubnetMask = ctrlSubnetMask.Address;
			ethernet.Gateway = ctrlGateway.Address;
			// The copy is always written back; changed records only whether it differed.
			bool changed = ethernet.Available != _Project.Configuration.Ethernet.Available || ethernet != _Project.Configuration.Ethernet;
			_Project.Configuration.Ethernet = ethernet;

			if (_LocalDio.Available && _LocalDio != _Project.Configuration.LocalDIO)
			{
				_Project.Configuration.LocalDIO = _LocalDio;
				changed = true;
			}

			// The settings belong to the modules as they are, so they are written before modules move
			// their tables.
			foreach ((Control box, int value, Action<int> set) in _Settings)
			{
				// For a combo box, the selected position maps through Tag, and no selection gives
				// the first value back. A number is scaled back and truncated: 5.0 in tenths gives
				// 50.
				int chosen = box is ComboBox list ? (list.SelectedIndex < 0 ? value : ((int[])list.Tag)[list.SelectedIndex])
					: (int)(((NumericUpDown)box).Value * (((NumericUpDown)box).DecimalPlaces == 0 ? 1 : 10));
				if (chosen != value)
				{
					set(chosen);
					changed = true;
				}
			}

			// Module changes come after the settings and the Ethernet write. Afterwards, RTC and
			// Modbus availability are worked out again from the new modules and the base row.
			if (modules.Count > 0)
			{
				foreach (DeviceConfig.ModuleConfig cfg in modules)
					_Project.ChangeModuleConfig(cfg, _ChooseBase);
				// Descriptions and model numbers of the modules, as after an upload.
				_Project.Configuration.InitializeIOStats(_Project.ConfigurationDS);
				// The clock module brings Modbus with it (Modbus RTC).
				_Project.Configuration.RealTimeClock.Available = _Project.Configuration.HasRealTimeClock();
				_Project.Configuration.Modbus.Available = !String.IsNullOrEmpty(_Project.Configuration.BaseConfigRow.Modbus) || _Project.Configuration.HasRealTimeClock();
				changed = true;
			}

			// A new project counts as changed already.
			if (changed && !_ChooseBase)
				_Project.ChangesMade = ChangeTypes.Changes;

			// Reached only when every check has passed and every write is done.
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
			this.grpModules = new System.Windows.Forms.GroupBox();
			this.pnlModules = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpEthernet.SuspendLayout();
			this.grpLocalDio.SuspendLayout();
			this.grpModules.SuspendLayout();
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
			// grpModules
			// 
			this.grpModules.Controls.Add(this.pnlModules);
			this.grpModules.Location = new System.Drawing.Point(324, 12);
			this.grpModules.Name = "grpModules";
			this.grpModules.Size = new System.Drawing.Size(370, 366);
			this.grpModules.TabIndex = 4;
			this.grpModules.TabStop = false;
			this.grpModules.Text = "Modules";
			// 
			// pnlModules
			// 
			this.pnlModules.AutoScroll = true;
			this.pnlModules.Location = new System.Drawing.Point(8, 18);
			this.pnlModules.Name = "pnlModules";
			this.pnlModules.Size = new System.Drawing.Size(354, 340);
			this.pnlModules.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(538, 386);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(619, 386);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DlgConfig
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(706, 421);
			this.Controls.Add(this.lblBase);
			this.Controls.Add(this.cboBase);
			this.Controls.Add(this.grpEthernet);
			this.Controls.Add(this.grpLocalDio);
			this.Controls.Add(this.grpModules);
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
			this.grpModules.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
