using System.Windows.Forms;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// The connection wizard's Utilities chooser (DlgNanoConnectionManager.btnNanoUtilities_Click):
	/// one button per action. Closing it any other way leaves SelectedAction at None.
	/// </summary>
	internal sealed class DlgNanoUtilities : Form
	{
		public enum NanoUtilAction { None, UpdateFirmware, ClearProject }

		public NanoUtilAction SelectedAction { get; private set; }

		public DlgNanoUtilities()
		{
			Text = "Utilities";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(260, 100);
			AddButton("Update the controller's firmware", 12, NanoUtilAction.UpdateFirmware);
			AddButton("Clear the controller's project", 56, NanoUtilAction.ClearProject);
		}

		private void AddButton(string text, int top, NanoUtilAction action)
		{
			Button button = new Button();
			button.Text = text;
			button.SetBounds(12, top, 236, 32);
			button.Click += delegate { SelectedAction = action; Close(); };
			Controls.Add(button);
		}
	}
}
