/*
 * Collects a place for the flowchart editor to jump to, either a cell or a numbered block, and
 * leaves it in Result, GoToBlock and GoToCell. Setup must run first: it sets the column choices
 * and the row and block ranges from the chart, then switches the controls to the mode asked for.
 * OK checks a block number against the chart before accepting it. A cell needs no such check
 * because the controls already limit it. Any close other than OK leaves Result at Cancel.
 */
using System;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Asks for a place in the flowchart: a cell (column and row as the editor shows them) or a
	/// block number. On OK, GoToBlock is the block number, or -1 when a cell was chosen, and
	/// GoToCell is that cell.
	/// </summary>
	internal sealed class FrmGotoCell : Form
	{
		private FrmFlowChartEditor _Editor;
		private FlowChart _Flowchart;
		/// <summary>
		/// Stays Cancel unless OK passes its checks, so closing the dialog from the title bar
		/// counts as cancelling.
		/// </summary>
		private DialogResult _Result = DialogResult.Cancel;
		private int _GoToBlock = -1;
		private BlockAddress _GoToCell = BlockAddress.None;

		private RadioButton rbCell;
		private Label lblColumn;
		private ComboBox cboColumn;
		private Label lblRow;
		private NumericUpDown nudRow;
		private RadioButton rbBlock;
		private NumericUpDown nudBlock;
		private Button btnOK;
		private Button btnCancel;

		private System.ComponentModel.IContainer components = null;

		public FrmGotoCell()
		{
			InitializeComponent();
		}

		public DialogResult Result
		{
			get { return _Result; }
		}

		public int GoToBlock
		{
			get { return _GoToBlock; }
		}

		public BlockAddress GoToCell
		{
			get { return _GoToCell; }
		}

		/// <summary>
		/// numberOfRows and numberOfCols bound the cell that can be chosen. blockNumber makes the
		/// block number the first choice instead of the cell.
		/// </summary>
		public void Setup(FrmFlowChartEditor editor, FlowChart flowchart, int numberOfRows, int numberOfCols, bool blockNumber)
		{
			_Editor = editor;
			_Flowchart = flowchart;

			cboColumn.Items.Clear();
			// The columns stop at the chart width or at the number of column names, whichever is
			// smaller. Because items are added from 0, a combo index is also a column index.
			for (int col = 0; col < numberOfCols && col < App.ColumnNames.Length; col++)
				cboColumn.Items.Add(App.ColumnNames[col]);
			cboColumn.SelectedIndex = 0;

			nudRow.Minimum = App.FirstRow;
			// Rows are shown offset by App.FirstRow. With FirstRow 1 and 50 rows, the spinner runs
			// from 1 to 50.
			nudRow.Maximum = numberOfRows - 1 + App.FirstRow;
			nudRow.Value = App.FirstRow;

			nudBlock.Minimum = 0;
			// With no blocks the range is 0 to 0, so the spinner still holds a valid value and OK
			// reports that the chart is empty.
			nudBlock.Maximum = Math.Max(flowchart.BlockCount - 1, 0);
			nudBlock.Value = 0;

			rbBlock.Checked = blockNumber;
			rbCell.Checked = !blockNumber;
			// Called directly because setting Checked to the value it already has raises no event,
			// and the enabled controls must still match the chosen mode.
			rbCell_CheckedChanged(null, null);
		}

		private void rbCell_CheckedChanged(object sender, EventArgs e)
		{
			cboColumn.Enabled = rbCell.Checked;
			nudRow.Enabled = rbCell.Checked;
			nudBlock.Enabled = !rbCell.Checked;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (rbBlock.Checked)
			{
				if (_Flowchart.BlockCount == 0)
				{
					MessageBox.Show(FlowChart_Resources.Error_NoBlocks_Goto, FlowChart_Resources.MsgBox_FCE_GoToCell, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				// A number inside the spinner's range can still have no block behind it, so the
				// chart is asked whether that block exists.
				if (_Flowchart.BlockReferenceForNumber((int)nudBlock.Value) == null)
				{
					MessageBox.Show(FlowChart_Resources.Error_BlockNumberInvalid, FlowChart_Resources.MsgBox_FCE_GoToCell, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					nudBlock.Focus();
					return;
				}
				_GoToBlock = (int)nudBlock.Value;
			}
			else
			{
				_GoToBlock = -1;
				// The displayed row is turned back into a row index. With FirstRow 1, row 5 in
				// column index 2 becomes BlockAddress(4, 2).
				_GoToCell = new BlockAddress((int)nudRow.Value - App.FirstRow, cboColumn.SelectedIndex);
			}

			_Result = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			_Result = DialogResult.Cancel;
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
			this.rbCell = new System.Windows.Forms.RadioButton();
			this.lblColumn = new System.Windows.Forms.Label();
			this.cboColumn = new System.Windows.Forms.ComboBox();
			this.lblRow = new System.Windows.Forms.Label();
			this.nudRow = new System.Windows.Forms.NumericUpDown();
			this.rbBlock = new System.Windows.Forms.RadioButton();
			this.nudBlock = new System.Windows.Forms.NumericUpDown();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudRow)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudBlock)).BeginInit();
			this.SuspendLayout();
			// 
			// rbCell
			// 
			this.rbCell.AutoSize = true;
			this.rbCell.Location = new System.Drawing.Point(12, 12);
			this.rbCell.Name = "rbCell";
			this.rbCell.Size = new System.Drawing.Size(42, 17);
			this.rbCell.TabIndex = 0;
			this.rbCell.Text = "Cell";
			this.rbCell.UseVisualStyleBackColor = true;
			this.rbCell.CheckedChanged += new System.EventHandler(this.rbCell_CheckedChanged);
			// 
			// lblColumn
			// 
			this.lblColumn.AutoSize = true;
			this.lblColumn.Location = new System.Drawing.Point(30, 38);
			this.lblColumn.Name = "lblColumn";
			this.lblColumn.Size = new System.Drawing.Size(42, 13);
			this.lblColumn.TabIndex = 1;
			this.lblColumn.Text = "Column";
			// 
			// cboColumn
			// 
			this.cboColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboColumn.FormattingEnabled = true;
			this.cboColumn.Location = new System.Drawing.Point(85, 35);
			this.cboColumn.Name = "cboColumn";
			this.cboColumn.Size = new System.Drawing.Size(60, 21);
			this.cboColumn.TabIndex = 2;
			// 
			// lblRow
			// 
			this.lblRow.AutoSize = true;
			this.lblRow.Location = new System.Drawing.Point(30, 65);
			this.lblRow.Name = "lblRow";
			this.lblRow.Size = new System.Drawing.Size(29, 13);
			this.lblRow.TabIndex = 3;
			this.lblRow.Text = "Row";
			// 
			// nudRow
			// 
			this.nudRow.Location = new System.Drawing.Point(85, 63);
			this.nudRow.Name = "nudRow";
			this.nudRow.Size = new System.Drawing.Size(60, 20);
			this.nudRow.TabIndex = 4;
			// 
			// rbBlock
			// 
			this.rbBlock.AutoSize = true;
			this.rbBlock.Location = new System.Drawing.Point(12, 96);
			this.rbBlock.Name = "rbBlock";
			this.rbBlock.Size = new System.Drawing.Size(67, 17);
			this.rbBlock.TabIndex = 5;
			this.rbBlock.Text = "Block number";
			this.rbBlock.UseVisualStyleBackColor = true;
			// 
			// nudBlock
			// 
			this.nudBlock.Location = new System.Drawing.Point(110, 95);
			this.nudBlock.Name = "nudBlock";
			this.nudBlock.Size = new System.Drawing.Size(60, 20);
			this.nudBlock.TabIndex = 6;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(37, 130);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 7;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(118, 130);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// FrmGotoCell
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(205, 165);
			this.Controls.Add(this.rbCell);
			this.Controls.Add(this.lblColumn);
			this.Controls.Add(this.cboColumn);
			this.Controls.Add(this.lblRow);
			this.Controls.Add(this.nudRow);
			this.Controls.Add(this.rbBlock);
			this.Controls.Add(this.nudBlock);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmGotoCell";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = FlowChart_Resources.MsgBox_FCE_GoToCell;
			((System.ComponentModel.ISupportInitialize)(this.nudRow)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudBlock)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
