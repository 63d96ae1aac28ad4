/*
 * Fills a list view with the project's object charts, sorted by name with their type beside them,
 * and records which one the user picked. Setup must run before the dialog is shown: it clears the
 * answer, fills the rows, selects the first row and sets the Open button to match. Open, Enter or
 * a double click on a row stores that row's name and closes the dialog. Cancel, Escape or closing
 * the window leaves the answer null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Lists the object charts of the project by name and type. ChartToOpen is the name of the
	/// chart chosen with Open (or a double click), and null when the dialog was closed otherwise.
	/// </summary>
	internal sealed class DlgObjectBrowser : Form
	{
		private Project _Project;
		private FrmMain _Host;
		private string _ChartToOpen;

		private ListView lvObjects;
		private ColumnHeader colName;
		private ColumnHeader colType;
		private Button btnOpen;
		private Button btnCancel;

		private System.ComponentModel.IContainer components = null;

		public DlgObjectBrowser()
		{
			InitializeComponent();
		}

		public string ChartToOpen
		{
			get { return _ChartToOpen; }
		}

		public void Setup(Project project, FrmMain host)
		{
			_Project = project;
			_Host = host;
			_ChartToOpen = null;

			// The project's charts are copied into a new list, so sorting changes the order of the
			// rows shown and not the project's own list.
			List<FlowChart> charts = new List<FlowChart>(project.ObjectCharts);
			charts.Sort(FlowChart.CompareByName);

			lvObjects.Items.Clear();
			foreach (FlowChart chart in charts)
			{
				ListViewItem item = new ListViewItem(chart.Name);
				item.SubItems.Add(chart.Type.ToString());
				lvObjects.Items.Add(item);
			}
			if (lvObjects.Items.Count > 0)
				lvObjects.Items[0].Selected = true;

			// The handler is called directly so that Open is disabled when the list is empty,
			// where no selection event fires.
			lvObjects_SelectedIndexChanged(null, null);
		}

		private void lvObjects_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnOpen.Enabled = lvObjects.SelectedItems.Count == 1;
		}

		private void lvObjects_DoubleClick(object sender, EventArgs e)
		{
			if (lvObjects.SelectedItems.Count == 1)
				btnOpen_Click(sender, e);
		}

		private void btnOpen_Click(object sender, EventArgs e)
		{
			// This line is reached with exactly one row selected, because Open is enabled only
			// then and a double click checks the selection first.
			_ChartToOpen = lvObjects.SelectedItems[0].Text;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			_ChartToOpen = null;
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
			this.lvObjects = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colType = new System.Windows.Forms.ColumnHeader();
			this.btnOpen = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lvObjects
			// 
			this.lvObjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colName, this.colType });
			this.lvObjects.FullRowSelect = true;
			this.lvObjects.HideSelection = false;
			this.lvObjects.Location = new System.Drawing.Point(12, 12);
			this.lvObjects.MultiSelect = false;
			this.lvObjects.Name = "lvObjects";
			this.lvObjects.Size = new System.Drawing.Size(320, 200);
			this.lvObjects.TabIndex = 0;
			this.lvObjects.UseCompatibleStateImageBehavior = false;
			this.lvObjects.View = System.Windows.Forms.View.Details;
			this.lvObjects.SelectedIndexChanged += new System.EventHandler(this.lvObjects_SelectedIndexChanged);
			this.lvObjects.DoubleClick += new System.EventHandler(this.lvObjects_DoubleClick);
			// 
			// colName
			// 
			this.colName.Text = Nano_Resources.FlowChartExplorer_Name;
			this.colName.Width = 200;
			// 
			// colType
			// 
			this.colType.Text = "Type";
			this.colType.Width = 100;
			// 
			// btnOpen
			// 
			this.btnOpen.Location = new System.Drawing.Point(176, 222);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(75, 23);
			this.btnOpen.TabIndex = 1;
			this.btnOpen.Text = "Open";
			this.btnOpen.UseVisualStyleBackColor = true;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(257, 222);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DlgObjectBrowser
			// 
			this.AcceptButton = this.btnOpen;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(344, 257);
			this.Controls.Add(this.lvObjects);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgObjectBrowser";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Object Browser";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
