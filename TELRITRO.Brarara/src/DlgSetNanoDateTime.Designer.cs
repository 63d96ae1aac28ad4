using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
	sealed partial class DlgSetNanoDateTime
	{
		#region		"	Local Variables				"

		FrmMain _Host;
		BusinessObjects.Project _Project;
		DialogResult _Result;
		public DialogResult Result
		{
			get
			{
				return _Result;
			}
		}

		#region Windows Form Designer generated code
		#endregion
		#endregion

		#region		"	Constructors				"
		public DlgSetNanoDateTime()
		{
			InitializeComponent();
		}
		#endregion

		#region		"	Local Code					"
		public void Setup(FrmMain host, BusinessObjects.Project project)
		{
			_Host = host;
			_Project = project;
		}

		#endregion

		#region		"	Event Code					"
		private void DlgSetNanoDateTime_Load(object sender, System.EventArgs e)
		{
			if (!_Project.ControllerCom.QueryDateTime())
			{
				_Result = DialogResult.Abort;
				this.Close();
				return;
			}
			if (_Project.ControllerCom.Errors.HasErrors)
			{
				MessageBox.Show(AppUtilities.App.ErrorListToMsgBox(_Project.ControllerCom.Errors), TELRITRO.Brarara.Nano_Resources.MsgBox_ControllerDateTime);
				_Project.ControllerCom.Errors.ResetErrors();
			}
			datePicker.SelectionStart = _Project.ControllerCom.ControllerDateTime;
			timePicker.Value = _Project.ControllerCom.ControllerDateTime;
		}

		private void btnSetToSystem_Click(object sender, System.EventArgs e)
		{
			datePicker.SelectionStart = DateTime.Now;
			timePicker.Value = DateTime.Now;
		}

		private void DlgSetNanoDateTime_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				e.Handled = true;
				btnOK_Click(null, null);
			}
		}

		#region Button Events
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			btnApply_Click(sender, e);
			if (_Result == DialogResult.Abort)
				return;
			_Result = DialogResult.OK;
			this.Close();
		}
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			_Result = DialogResult.Cancel;
			this.Close();
		}


		private void btnApply_Click(object sender, System.EventArgs e)
		{
			DateTime dGetDate = datePicker.SelectionStart;
			DateTime dGetTime = timePicker.Value;
			DateTime dDate = new DateTime(dGetDate.Year, dGetDate.Month, dGetDate.Day, dGetTime.Hour, dGetTime.Minute, dGetTime.Second);
			if (!_Project.ControllerCom.SetDateTime(dDate) || !_Project.ControllerCom.QueryDateTime())
			{
				_Result = DialogResult.Abort;
				this.Close();
				return;
			}
			datePicker.SelectionStart = _Project.ControllerCom.ControllerDateTime;
			timePicker.Value = _Project.ControllerCom.ControllerDateTime;

		}
		#endregion

		#region Dialog Help Events
		private void DlgSetNanoDateTime_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Help.ShowHelp(_Host, AppUtilities.App.HelpFile, HelpNavigator.TopicId, AppUtilities.App.HelpKeywords[AppUtilities.HelpID.Dialog_SetDateTime]);
		}

		private void DlgSetNanoDateTime_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			Help.ShowHelp(_Host, AppUtilities.App.HelpFile, HelpNavigator.TopicId, AppUtilities.App.HelpKeywords[AppUtilities.HelpID.Dialog_SetDateTime]);
		}
		#endregion

		#endregion

	}
}
