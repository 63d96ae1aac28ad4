using System;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Resolves one conflicting data item found while importing srcProject into project, the
	/// single-item counterpart of DlgImportDISeqResolve. Result holds one of the codes below.
	/// DIAssign holds the destination index chosen in DlgImportDIAssign, only after Assign.
	/// </summary>
	public class DlgImportDIResolve : Form
	{
		/// <summary>
		/// Result codes for the caller, the values of the project's import actions. ASGERR comes
		/// only from an assignment that was not completed.
		/// </summary>
		private const Int32 DLG_IMPORTDIRESOLVE_ASGERR = -1;
		private const Int32 DLG_IMPORTDIRESOLVE_CANCEL = 0;
		private const Int32 DLG_IMPORTDIRESOLVE_CUR = 1;
		private const Int32 DLG_IMPORTDIRESOLVE_OVW = 2;
		private const Int32 DLG_IMPORTDIRESOLVE_ASG = 3;

		private FrmMain _Host;
		private Project _Project;
		private Project _SourceProject;

		private int _curNdx;            /* Index into the import conflict list */
		private int _Result;
		private int _DIAssign;          /* Index if assigning */

		private Label lblCount;
		private Label lblAsgFail;
		private Label lblSource;
		private Label lblSourceText;
		private Label lblDest;
		private Label lblDestText;
		private Button btnUseCur;
		private Button btnOvrWrt;
		private Button btnAssign;
		private Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public DlgImportDIResolve()
		{
			InitializeComponent();
			// Cancel by default, so closing the window without a button counts as cancelling the
			// import. A DIAssign of -1 means no item was assigned.
			_Result = DLG_IMPORTDIRESOLVE_CANCEL;
			_DIAssign = -1;
		}

		/// <summary>
		/// i is the zero-based index into the import conflict list and num is its count, shown as
		/// i + 1 of num. asgFail shows the failure label and disables Assign, after an assignment
		/// was left without a choice.
		/// </summary>
		public void Setup(FrmMain host, Project project, Project srcProject,
			Int32 i, Int32 num, Boolean asgFail)
		{
			_Host = host;
			_Project = project;
			_SourceProject = srcProject;

			_curNdx = i;

			DataItem srcDI = srcProject.GetDataItem(project.ImportDItoResolve[i]);
			DataItem dstDI = project.GetDataItem(project.ImportDItoResolve[i]);

			lblCount.Text = "Conflicting Data Item " + (i + 1).ToString() + " of " + num.ToString();

			if (asgFail)
			{
				lblAsgFail.Visible = true;
				btnAssign.Enabled = false;
			}
			else
				lblAsgFail.Visible = false;

			lblSourceText.Text = srcDI.DisplayText;

			// Without an item of that ID in the destination there is nothing to use or overwrite.
			// One of another subtype can be neither used nor overwritten, as for sequences.
			if (dstDI == null)
			{
				lblDestText.Text = string.Empty;
				btnUseCur.Enabled = false;
				btnOvrWrt.Enabled = false;
			}
			else
			{
				lblDestText.Text = dstDI.DisplayText;
				if (srcDI.SubType != dstDI.SubType)
				{
					btnUseCur.Enabled = false;
					btnOvrWrt.Enabled = false;
				}
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			_Result = DLG_IMPORTDIRESOLVE_CANCEL;

			Close();
		}

		/// <summary>
		/// Lets the user pick the destination item in DlgImportDIAssign. Leaving that dialog
		/// without a choice gives ASGERR, so the caller shows this conflict again.
		/// </summary>
		private void btnAssign_Click(object sender, EventArgs e)
		{
			using (DlgImportDIAssign dlg = new DlgImportDIAssign())
			{
				dlg.Setup(_Host, _Project, _SourceProject, _curNdx);
				dlg.ShowDialog();
				if (dlg.Result == DLG_IMPORTDIRESOLVE_ASG)
				{
					_Result = DLG_IMPORTDIRESOLVE_ASG;
					_DIAssign = dlg.DIAssign;
				}
				else
					_Result = DLG_IMPORTDIRESOLVE_ASGERR;
			}

			Close();
		}

		private void btnOvrWrt_Click(object sender, EventArgs e)
		{
			_Result = DLG_IMPORTDIRESOLVE_OVW;

			Close();
		}

		private void btnUseCur_Click(object sender, EventArgs e)
		{
			_Result = DLG_IMPORTDIRESOLVE_CUR;

			Close();
		}

		// Accessors

		public Int32 Result
		{
			get { return (_Result); }
		}

		public Int32 DIAssign
		{
			get { return (_DIAssign); }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblCount = new System.Windows.Forms.Label();
			this.lblAsgFail = new System.Windows.Forms.Label();
			this.lblSource = new System.Windows.Forms.Label();
			this.lblSourceText = new System.Windows.Forms.Label();
			this.lblDest = new System.Windows.Forms.Label();
			this.lblDestText = new System.Windows.Forms.Label();
			this.btnUseCur = new System.Windows.Forms.Button();
			this.btnOvrWrt = new System.Windows.Forms.Button();
			this.btnAssign = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblCount
			// 
			this.lblCount.AutoSize = true;
			this.lblCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCount.ForeColor = System.Drawing.Color.Red;
			this.lblCount.Location = new System.Drawing.Point(36, 21);
			this.lblCount.Name = "lblCount";
			this.lblCount.Size = new System.Drawing.Size(156, 13);
			this.lblCount.TabIndex = 0;
			this.lblCount.Text = "Data item number xx of yy";
			// 
			// lblAsgFail
			// 
			this.lblAsgFail.AutoSize = true;
			this.lblAsgFail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAsgFail.ForeColor = System.Drawing.Color.Red;
			this.lblAsgFail.Location = new System.Drawing.Point(311, 21);
			this.lblAsgFail.Name = "lblAsgFail";
			this.lblAsgFail.Size = new System.Drawing.Size(130, 13);
			this.lblAsgFail.TabIndex = 1;
			this.lblAsgFail.Text = "Assignment FAILED";
			// 
			// lblSource
			// 
			this.lblSource.AutoSize = true;
			this.lblSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSource.Location = new System.Drawing.Point(36, 55);
			this.lblSource.Name = "lblSource";
			this.lblSource.Size = new System.Drawing.Size(150, 13);
			this.lblSource.TabIndex = 2;
			this.lblSource.Text = "Data Item to be Imported:";
			// 
			// lblSourceText
			// 
			this.lblSourceText.AutoSize = true;
			this.lblSourceText.Location = new System.Drawing.Point(56, 80);
			this.lblSourceText.Name = "lblSourceText";
			this.lblSourceText.Size = new System.Drawing.Size(18, 13);
			this.lblSourceText.TabIndex = 3;
			this.lblSourceText.Text = "txt";
			// 
			// lblDest
			// 
			this.lblDest.AutoSize = true;
			this.lblDest.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblDest.Location = new System.Drawing.Point(36, 110);
			this.lblDest.Name = "lblDest";
			this.lblDest.Size = new System.Drawing.Size(185, 13);
			this.lblDest.TabIndex = 4;
			this.lblDest.Text = "Conflicts with existing Data Item:";
			// 
			// lblDestText
			// 
			this.lblDestText.AutoSize = true;
			this.lblDestText.Location = new System.Drawing.Point(56, 135);
			this.lblDestText.Name = "lblDestText";
			this.lblDestText.Size = new System.Drawing.Size(18, 13);
			this.lblDestText.TabIndex = 5;
			this.lblDestText.Text = "txt";
			// 
			// btnUseCur
			// 
			this.btnUseCur.Location = new System.Drawing.Point(39, 170);
			this.btnUseCur.Name = "btnUseCur";
			this.btnUseCur.Size = new System.Drawing.Size(75, 36);
			this.btnUseCur.TabIndex = 6;
			this.btnUseCur.Text = "Use Existing Data Item";
			this.btnUseCur.UseVisualStyleBackColor = true;
			this.btnUseCur.Click += new System.EventHandler(this.btnUseCur_Click);
			// 
			// btnOvrWrt
			// 
			this.btnOvrWrt.Location = new System.Drawing.Point(138, 170);
			this.btnOvrWrt.Name = "btnOvrWrt";
			this.btnOvrWrt.Size = new System.Drawing.Size(75, 36);
			this.btnOvrWrt.TabIndex = 7;
			this.btnOvrWrt.Text = "Overwrite Existing";
			this.btnOvrWrt.UseVisualStyleBackColor = true;
			this.btnOvrWrt.Click += new System.EventHandler(this.btnOvrWrt_Click);
			// 
			// btnAssign
			// 
			this.btnAssign.Location = new System.Drawing.Point(237, 170);
			this.btnAssign.Name = "btnAssign";
			this.btnAssign.Size = new System.Drawing.Size(75, 36);
			this.btnAssign.TabIndex = 8;
			this.btnAssign.Text = "Assign to Another";
			this.btnAssign.UseVisualStyleBackColor = true;
			this.btnAssign.Click += new System.EventHandler(this.btnAssign_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(383, 170);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 36);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "Cancel Import";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DlgImportDIResolve
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(497, 228);
			this.Controls.Add(this.lblCount);
			this.Controls.Add(this.lblAsgFail);
			this.Controls.Add(this.lblSource);
			this.Controls.Add(this.lblSourceText);
			this.Controls.Add(this.lblDest);
			this.Controls.Add(this.lblDestText);
			this.Controls.Add(this.btnUseCur);
			this.Controls.Add(this.btnOvrWrt);
			this.Controls.Add(this.btnAssign);
			this.Controls.Add(this.btnCancel);
			this.Name = "DlgImportDIResolve";
			this.Text = "Assign Imported Data Items";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
