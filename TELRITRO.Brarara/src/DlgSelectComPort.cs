/*
 * Lets the user pick a serial port for a controller or another device and saves it as a
 * preference. On load, the combo box gets a placeholder entry, then each serial port name, and the
 * port saved for the device type is selected if it is still listed. OK rejects the placeholder;
 * otherwise it saves the choice under "Primary" or "Memory" and sets Results to OK. Callers read
 * Results after the dialog closes.
 */
using System;
using System.Windows.Forms;
using AppUtilities;

namespace TELRITRO.Brarara
{
	internal sealed partial class DlgSelectComPort
	{

		private BusinessObjects.DeviceType _DeviceType;
		public System.Windows.Forms.DialogResult Results
		{
			get
			{
				return _Results;
			}
		}
		/// <summary>
		/// Starts as Cancel, so any close other than a successful OK reports Cancel.
		/// </summary>
		private System.Windows.Forms.DialogResult _Results = System.Windows.Forms.DialogResult.Cancel;

		public DlgSelectComPort(BusinessObjects.DeviceType deviceType)
		{

			InitializeComponent();
			_DeviceType = deviceType;

		}
		private void DlgConnectionSettings_Load(object sender, System.EventArgs e)
		{

			lblInfoLine1.Text = "Port has not been specified for Your-ControlerBeam";

			cboPort.Items.Add(Nano_Resources.ConnectionSettings_Default);
			foreach (string Port in Computer.Ports.SerialPortNames)
			{
				cboPort.Items.Add(Port);
			}
			// The placeholder stays selected when the saved port is missing, such as a saved COM3
			// that is no longer listed.
			cboPort.SelectedIndex = 0;

			App.Preferences[pt.ptVisible].Prefix = "User.Communications";
			if (_DeviceType == BusinessObjects.DeviceType.Controller)
			{
				SetCbo(cboPort, App.Preferences[pt.ptVisible].Item("Primary"));
			}
			else
			{
				SetCbo(cboPort, App.Preferences[pt.ptVisible].Item("Memory"));
			}
		}

		private void SetCbo(System.Windows.Forms.ComboBox cbo, string Current)
		{
			//
			//   Select current item if possible, otherwise first item

			foreach (string item in cbo.Items)
			{
				// Uses ordinal, case-sensitive string comparison, so "com3" does not match "COM3".
				if (item == Current)
				{
					cbo.SelectedItem = Current;
					return;
				}
			}

		}


		private void btnOK_Click(object sender, System.EventArgs e)
		{

			string PortSelected = (string)cboPort.SelectedItem;

			// Shows a warning and keeps the dialog open, leaving Results unchanged.
			if (PortSelected == Nano_Resources.ConnectionSettings_Default)
			{
				MessageBox.Show(Nano_Resources.ConnectionSettings_DidNotSelectPort, Nano_Resources.MsgBox_ConnectionSettings, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				//
				//	Store information for use on next startup
				//	And for this invocation

				App.Preferences[pt.ptVisible].Prefix = "User.Communications";
				if (_DeviceType == BusinessObjects.DeviceType.Controller)
				{
					App.Preferences[pt.ptVisible].UpdateDataElement("Primary", PortSelected);

				}
				else
				{
					App.Preferences[pt.ptVisible].UpdateDataElement("Memory", PortSelected);

				}

				_Results = System.Windows.Forms.DialogResult.OK;
				this.Close();
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}



	}
}
