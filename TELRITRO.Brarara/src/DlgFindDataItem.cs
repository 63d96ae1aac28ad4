using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Non-modal drop-down list of the project's data items of the operand's type, shown under a
	/// DIEntryControl. Choosing an item (double click or Enter) passes its logical ID to the
	/// callback and closes; Escape passes an empty ID. Losing the focus closes it without a call.
	/// </summary>
	internal sealed class DlgFindDataItem : Form
	{
		public delegate void FoundDataItemCallBack_Delegate(string logicalID);

		private FrmMain _Host;
		private ExpressionOperand _Operand;
		private FoundDataItemCallBack_Delegate _FoundDataItemCallBack;
		private bool _Done;

		private ListView lvDataItems;
		private ColumnHeader colLogicalID;
		private ColumnHeader colTagName;
		private ColumnHeader colSubType;

		private System.ComponentModel.IContainer components = null;

		public DlgFindDataItem()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Lists the items of operand's type. Read-only items appear only with showReadOnly. Unless
		/// ignoreSubType, an item appears only if its subtype is in subTypeList (or, without a
		/// list, is the operand's subtype), or is Unconfigured with includeSubtypeUnconfigured, or
		/// None with includeSubtypeNone. showSubTypeInFind adds a subtype column.
		/// </summary>
		public void Setup(FrmMain host, ExpressionOperand operand, FoundDataItemCallBack_Delegate foundDataItemCallBack,
			bool ignoreSubType, bool includeSubtypeUnconfigured, bool includeSubtypeNone, bool showReadOnly,
			bool showSubTypeInFind, List<DISubTypes> subTypeList)
		{
			_Host = host;
			_Operand = operand;
			_FoundDataItemCallBack = foundDataItemCallBack;

			if (!showSubTypeInFind)
				lvDataItems.Columns.Remove(colSubType);

			lvDataItems.BeginUpdate();
			foreach (DataRowView row in _Host.Project.DataItemView(operand.DiType))
			{
				DataItem dataItem = new DataItem(row);

				if (!showReadOnly && App.IsReadOnly(dataItem.Attributes))
					continue;

				if (!ignoreSubType)
				{
					bool listed;
					if (dataItem.SubType == DISubTypes.Unconfigured)
						listed = includeSubtypeUnconfigured;
					else if (dataItem.SubType == DISubTypes.None)
						listed = includeSubtypeNone;
					else if (subTypeList != null)
						listed = subTypeList.Contains(dataItem.SubType);
					else
						listed = dataItem.SubType == operand.DiSubType;

					if (!listed)
						continue;
				}

				ListViewItem item = new ListViewItem(dataItem.Logical_ID);
				item.SubItems.Add(dataItem.TagName);
				if (showSubTypeInFind)
					item.SubItems.Add(App.SubTypeNameLocalized[dataItem.SubType]);
				lvDataItems.Items.Add(item);
			}
			lvDataItems.EndUpdate();

			if (lvDataItems.Items.Count > 0)
				lvDataItems.Items[0].Selected = true;
		}

		/// <summary>
		/// Passes logicalID to the callback once and closes.
		/// </summary>
		private void Finish(string logicalID)
		{
			_Done = true;
			Close();
			_FoundDataItemCallBack(logicalID);
		}

		private void lvDataItems_DoubleClick(object sender, EventArgs e)
		{
			if (lvDataItems.SelectedItems.Count == 1)
				Finish(lvDataItems.SelectedItems[0].Text);
		}

		private void lvDataItems_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return && lvDataItems.SelectedItems.Count == 1)
			{
				e.Handled = true;
				Finish(lvDataItems.SelectedItems[0].Text);
			}
			else if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				Finish(string.Empty);
			}
		}

		private void DlgFindDataItem_Deactivate(object sender, EventArgs e)
		{
			if (!_Done)
			{
				_Done = true;
				Close();
			}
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
			this.lvDataItems = new System.Windows.Forms.ListView();
			this.colLogicalID = new System.Windows.Forms.ColumnHeader();
			this.colTagName = new System.Windows.Forms.ColumnHeader();
			this.colSubType = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// lvDataItems
			// 
			this.lvDataItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colLogicalID, this.colTagName, this.colSubType });
			this.lvDataItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvDataItems.FullRowSelect = true;
			this.lvDataItems.HideSelection = false;
			this.lvDataItems.MultiSelect = false;
			this.lvDataItems.Name = "lvDataItems";
			this.lvDataItems.TabIndex = 0;
			this.lvDataItems.UseCompatibleStateImageBehavior = false;
			this.lvDataItems.View = System.Windows.Forms.View.Details;
			this.lvDataItems.DoubleClick += new System.EventHandler(this.lvDataItems_DoubleClick);
			this.lvDataItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvDataItems_KeyDown);
			// 
			// colLogicalID
			// 
			this.colLogicalID.Text = FlowChart_Resources.FindDIDialog_LIDColHeader;
			this.colLogicalID.Width = 80;
			// 
			// colTagName
			// 
			this.colTagName.Text = FlowChart_Resources.FindDIDialog_TagNameColHeader;
			this.colTagName.Width = 150;
			// 
			// colSubType
			// 
			this.colSubType.Text = FlowChart_Resources.FindDIDIalog_SubTypeColHeader;
			this.colSubType.Width = 80;
			// 
			// DlgFindDataItem
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(313, 180);
			this.Controls.Add(this.lvDataItems);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgFindDataItem";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = FlowChart_Resources.MsgBox_EnterDataItem;
			this.Deactivate += new System.EventHandler(this.DlgFindDataItem_Deactivate);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
