/*
 * Fills a fixed-size about box from the Application properties when it is built; the designer
 * texts are only placeholders. OK is both accept and cancel button, so Enter and Escape also close
 * it.
 */
using System;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Shows the product name, version and company of the running application.
	/// </summary>
	internal sealed class DlgAboutBox : Form
	{
		private Label lblProduct;
		private Label lblVersion;
		private Label lblCompany;
		private Button btnOK;

		private System.ComponentModel.IContainer components = null;

		public DlgAboutBox()
		{
			InitializeComponent();

			// ProductName, ProductVersion and CompanyName come from the assembly attributes of the
			// running application.
			Text = string.Format("About {0}", Application.ProductName);
			lblProduct.Text = Application.ProductName;
			lblVersion.Text = string.Format("Version {0}", Application.ProductVersion);
			lblCompany.Text = Application.CompanyName;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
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
			this.lblProduct = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblCompany = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblProduct
			// 
			this.lblProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblProduct.Location = new System.Drawing.Point(12, 15);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(280, 20);
			this.lblProduct.TabIndex = 0;
			this.lblProduct.Text = "lblProduct";
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(12, 42);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(280, 18);
			this.lblVersion.TabIndex = 1;
			this.lblVersion.Text = "lblVersion";
			// 
			// lblCompany
			// 
			this.lblCompany.Location = new System.Drawing.Point(12, 64);
			this.lblCompany.Name = "lblCompany";
			this.lblCompany.Size = new System.Drawing.Size(280, 18);
			this.lblCompany.TabIndex = 2;
			this.lblCompany.Text = "lblCompany";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(217, 95);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// DlgAboutBox
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(304, 130);
			this.Controls.Add(this.lblProduct);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblCompany);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgAboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
