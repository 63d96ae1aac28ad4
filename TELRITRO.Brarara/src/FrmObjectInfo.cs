/*
 * A fixed dialog that shows an object chart's name, type and read-only information note, and
 * reports through OpenChart whether it was closed with Open Chart. Call Setup before showing it.
 * Enter presses Open Chart and Escape presses Close.
 */
using System;
using System.Windows.Forms;

using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Shows an object chart's name, type and information note (the note DlgObjInfo edits).
	/// OpenChart is true when the user asked to open the chart.
	/// </summary>
	internal sealed class FrmObjectInfo : Form
	{
		private bool _OpenChart;

		private Label lblName;
		private Label lblType;
		private TextBox txtInfo;
		private Button btnOpen;
		private Button btnClose;

		private System.ComponentModel.IContainer components = null;

		public FrmObjectInfo()
		{
			InitializeComponent();
		}

		public bool OpenChart
		{
			get { return _OpenChart; }
		}

		public void Setup(FlowChart flowchart)
		{
			// Reset on every Setup, so a reused dialog closed by the title bar or Alt+F4 reports
			// false, not an earlier choice.
			_OpenChart = false;

			Text = flowchart.Name;
			lblName.Text = flowchart.Name;
			lblType.Text = flowchart.Type.ToString();

			Note infoNote = DlgObjInfo.FindInfoNote(flowchart);
			// A chart without an information note shows an empty box.
			txtInfo.Text = (infoNote != null) ? infoNote.Text : string.Empty;
		}

		private void btnOpen_Click(object sender, EventArgs e)
		{
			_OpenChart = true;
			Close();
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			_OpenChart = false;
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
			this.lblName = new System.Windows.Forms.Label();
			this.lblType = new System.Windows.Forms.Label();
			this.txtInfo = new System.Windows.Forms.TextBox();
			this.btnOpen = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblName.Location = new System.Drawing.Point(12, 9);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(48, 13);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "lblName";
			// 
			// lblType
			// 
			this.lblType.AutoSize = true;
			this.lblType.Location = new System.Drawing.Point(12, 28);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(41, 13);
			this.lblType.TabIndex = 1;
			this.lblType.Text = "lblType";
			// 
			// txtInfo
			// 
			this.txtInfo.Location = new System.Drawing.Point(12, 50);
			this.txtInfo.Multiline = true;
			this.txtInfo.Name = "txtInfo";
			this.txtInfo.ReadOnly = true;
			this.txtInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtInfo.Size = new System.Drawing.Size(360, 120);
			this.txtInfo.TabIndex = 2;
			// 
			// btnOpen
			// 
			this.btnOpen.Location = new System.Drawing.Point(216, 180);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(75, 23);
			this.btnOpen.TabIndex = 3;
			this.btnOpen.Text = "Open Chart";
			this.btnOpen.UseVisualStyleBackColor = true;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(297, 180);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 4;
			this.btnClose.Text = Nano_Resources.Close;
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// FrmObjectInfo
			// 
			this.AcceptButton = this.btnOpen;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(384, 215);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblType);
			this.Controls.Add(this.txtInfo);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmObjectInfo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Object Information";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
