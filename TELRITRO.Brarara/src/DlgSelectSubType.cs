/*
 * Offers a fixed list of subtypes for one operand's data item and writes the chosen subtype back.
 * The constructor picks the list from the options and the operand's type, adds the names to the
 * list box in that order and selects the first one, so a list-box index is also an index into
 * _SubTypes. OK, Enter or a double click sets the subtype on the project's data item, on the
 * operand and in SelectedSubType, then closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Gives a data item that has no subtype yet one of the subtypes the options allow. OK writes
	/// the choice to the project's data item and to the operand; SelectedSubType then holds it.
	/// Closing any other way leaves both unchanged and SelectedSubType at None.
	/// </summary>
	internal sealed class DlgSelectSubType : Form
	{
		public enum SubTypeOptions
		{
			All,
			IntegerOnly
		}

		private FrmMain _Host;
		private Project _Project;
		private ExpressionOperand _Operand;
		/// <summary>
		/// Holds the subtypes in list-box order. IntegerOnly is checked before the operand's type,
		/// so a timer operand opened with IntegerOnly is offered only Integer.
		/// </summary>
		private readonly List<DISubTypes> _SubTypes;
		private DISubTypes _SelectedSubType = DISubTypes.None;

		private Label lblMessage;
		private ListBox lstSubTypes;
		private Button btnOK;
		private Button btnCancel;

		private System.ComponentModel.IContainer components = null;

		public DlgSelectSubType(FrmMain host, Project project, ExpressionOperand operand, SubTypeOptions options)
		{
			InitializeComponent();

			_Host = host;
			_Project = project;
			_Operand = operand;

			if (options == SubTypeOptions.IntegerOnly)
				_SubTypes = new List<DISubTypes> { DISubTypes.Integer };
			else if (operand.DiType == DITypes.Timer)
				// A timer/counter counts or times, as the data item editor offers it.
				_SubTypes = new List<DISubTypes> { DISubTypes.CounterInt, DISubTypes.TimerSecondsRTC, DISubTypes.TimerHMSRTC };
			else
				_SubTypes = new List<DISubTypes> { DISubTypes.Integer, DISubTypes.Date, DISubTypes.Time,
												   DISubTypes.DayOfWeek, DISubTypes.HrsMinSec, DISubTypes.MSec };

			foreach (DISubTypes subType in _SubTypes)
				lstSubTypes.Items.Add(App.SubTypeNameLocalized[subType]);
			// Each branch above puts at least one subtype in the list, so index 0 exists and OK
			// always has a choice to read.
			lstSubTypes.SelectedIndex = 0;

			lblMessage.Text = string.Format("{0}{1}{2} \"{3}\"", FlowChart_Resources.DlgSelectSubTypeMessage, Environment.NewLine,
				_Operand.LogicalID, _Operand.TagName);
		}

		public DISubTypes SelectedSubType
		{
			get { return _SelectedSubType; }
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// The list-box index maps straight onto _SubTypes: in the default list, index 2 is
			// Time.
			DISubTypes subType = _SubTypes[lstSubTypes.SelectedIndex];

			// The data item and the operand are given the same value, so they agree once the
			// dialog closes.
			_Project.GetDataItem(_Operand).SetSubType(subType);
			_Operand.DiSubType = subType;
			_SelectedSubType = subType;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			_SelectedSubType = DISubTypes.None;
			Close();
		}

		private void lstSubTypes_DoubleClick(object sender, EventArgs e)
		{
			if (lstSubTypes.SelectedIndex >= 0)
				btnOK_Click(sender, e);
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
			this.lblMessage = new System.Windows.Forms.Label();
			this.lstSubTypes = new System.Windows.Forms.ListBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(12, 9);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(220, 32);
			this.lblMessage.TabIndex = 0;
			this.lblMessage.Text = "lblMessage";
			// 
			// lstSubTypes
			// 
			this.lstSubTypes.FormattingEnabled = true;
			this.lstSubTypes.Location = new System.Drawing.Point(12, 46);
			this.lstSubTypes.Name = "lstSubTypes";
			this.lstSubTypes.Size = new System.Drawing.Size(220, 95);
			this.lstSubTypes.TabIndex = 1;
			this.lstSubTypes.DoubleClick += new System.EventHandler(this.lstSubTypes_DoubleClick);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(76, 152);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(157, 152);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DlgSelectSubType
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(244, 187);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.lstSubTypes);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgSelectSubType";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Subtype";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
