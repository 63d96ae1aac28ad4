using Microsoft.VisualBasic.Devices;
using AppUtilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    internal sealed partial class DlgConnectionSettings : Form
    {
        // Appended to an entry in one of the com port list combo boxes if that port is not available. If the user selects that port then the
        // underlying value is stripped of this suffix. This is important since the user could get confused if they can't find the port name in
        // the list of com port names.
        private const string PortUnavailableSuffix = "***";

        // Creates a private "reference" to the computer object.  This is faster than typing the whole "My.Computer" thing
        // each time we want to use it.
        internal static class Computer
        {
            /// <summary>
            /// One shared instance for the dialog. SerialPortNames is read on each load, so the
            /// list shows the ports present when the dialog opens.
            /// </summary>
            internal static readonly Ports Ports = new Ports();
        }

        private FrmMain _Host;

        private const string UnconfiguredPort = "None";

        public DlgConnectionSettings()
        {
            InitializeComponent();
        }

        public void Setup(FrmMain host)
        {
            _Host = host;
            // While online the port choices and OK are disabled and Cancel becomes Close, so the
            // connection settings cannot be changed while connected.
            cboNanoLC.Enabled = !App.OnLine;
            cboNanoMM.Enabled = !App.OnLine;
            btnOK.Enabled = !App.OnLine;
            if (App.OnLine) { btnCancel.Text = Nano_Resources.Close; }
        }

        private void DlgConnectionSettings_Load(object sender, EventArgs e)
        {
            // Brarara doesn't use two sensors, so mask out the memory module part.
            lblNanoLC.Text = "Controller";
            lblNanoMM.Visible = false;
            // The memory module box stays hidden but is still filled and saved, so the "Memory"
            // preference is written back as it was loaded.
            cboNanoMM.Visible = false;

            // Set before reading "Primary" and "Memory", since the preference keys are looked up
            // under this prefix.
            App.Preferences[pt.User].Prefix = "User.Communications";

            // Add all of the available port names to the "Primary" (LC300) list.
            // Initialise the default port of 'NONE'.
            cboNanoLC.Items.Add(Nano_Resources.ConnectionSettings_Default);
            cboNanoMM.Items.Add(Nano_Resources.ConnectionSettings_Default);
            List<string> lc300ComPortList = new List<string>();
            List<string> mmComPortList = new List<string>();

            foreach (string s in Computer.Ports.SerialPortNames)
            {
                lc300ComPortList.Add(s);
                mmComPortList.Add(s);
            }

            // Currently configured LC300 port.
            string lc300 = App.Preferences[pt.User].Item("Primary");
            // A stored "None" is left as is here; SetCbo maps it to the default entry. Any other
            // stored port not present gets the suffix, e.g. "COM7" becomes "COM7***".
            if (lc300 != UnconfiguredPort && !lc300ComPortList.Contains(lc300))
            {
                // Port is not available, add the port string to the list box with
                // "***" appended to the end to warn the user.
                lc300 = App.Preferences[pt.User].Item("Primary") + PortUnavailableSuffix;
                lc300ComPortList.Add(lc300);
                lblComPortUnavailable.Visible = true;
            }

            // Currently configured MM21 port.
            string memoryModule = App.Preferences[pt.User].Item("Memory");
            if (memoryModule != UnconfiguredPort && !mmComPortList.Contains(memoryModule))
            {
                // Port is not available, add the port string to the list box with
                // "***" appended to the end to warn the user.
                memoryModule = App.Preferences[pt.User].Item("Memory") + PortUnavailableSuffix;
                mmComPortList.Add(memoryModule);
            }

            // Sort the lists before adding to the combobox.
            lc300ComPortList.Sort();
            mmComPortList.Sort();

            // The default entry was added before the sorted ports, so it always stays at index 0.
            foreach (string s in lc300ComPortList) { cboNanoLC.Items.Add(s); }
            foreach (string s in mmComPortList) { cboNanoMM.Items.Add(s); }

            // Select desired value from list.
            cboNanoLC.SelectedIndex = 0;
            cboNanoMM.SelectedIndex = 0;
            // Reset prefix to default for current settings.
            App.Preferences[pt.User].Prefix = "User.Communications";
            // If the value matches no entry, the default entry chosen above stays selected.
            SetCbo(cboNanoLC, lc300);
            SetCbo(cboNanoMM, memoryModule);
        }

        /// <summary>
        /// Exact, case-sensitive match on the displayed text. The selection is left unchanged when
        /// nothing matches.
        /// </summary>
        private void SetCbo(ComboBox cbo, string currentValue)
        {
            if (currentValue==UnconfiguredPort)
                currentValue = Nano_Resources.ConnectionSettings_Default;
            foreach (var item in cbo.Items)
            {
                if ((string)item==currentValue)
                {
                    cbo.SelectedItem = currentValue;
                    return;
                }
            }
        }

        /// <summary>
        /// Both combo boxes share this handler, so the warning follows whichever box holds a
        /// flagged port.
        /// </summary>
        private void ComPort_SelectionChangeCommitted(object sender, EventArgs e)
        {
            lblComPortUnavailable.Visible = (cboNanoLC.Text.EndsWith(PortUnavailableSuffix) ||
                cboNanoMM.Text.EndsWith(PortUnavailableSuffix));
        }

        /// <summary>
        /// Reverses the load mapping: "COM7***" is saved as "COM7" and the default entry as "None",
        /// so the preferences never hold the suffix or the localised text.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            //Save Com Port Changes.
            string lc300 = cboNanoLC.Text;
            // Check if a "warning" port has been selected and handle appropriately.
            if (lc300.EndsWith(PortUnavailableSuffix))
                lc300 = lc300.Substring(0, lc300.Length - PortUnavailableSuffix.Length);
            else if (lc300==Nano_Resources.ConnectionSettings_Default)
                lc300 = UnconfiguredPort;

            string memoryModule = cboNanoMM.Text;
            // Check if a "warning" port has been selected and handle appropriately.
            if (memoryModule.EndsWith(PortUnavailableSuffix))
                memoryModule = memoryModule.Substring(0, memoryModule.Length - PortUnavailableSuffix.Length);
            else if (memoryModule==Nano_Resources.ConnectionSettings_Default)
                memoryModule = UnconfiguredPort;

            App.Preferences[pt.User].Prefix = "User.Communications";
            App.Preferences[pt.User].UpdateDataElement("Primary", lc300);
            App.Preferences[pt.User].UpdateDataElement("Memory", memoryModule);

            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e) { Close(); }

        private void DlgConnectionSettings_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_ConnectionSettings]);
        }

        private void DlgConnectionSettings_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_ConnectionSettings]);
        }
    }
}
