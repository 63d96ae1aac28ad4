/*
 * A dialog for editing, for each data-item type, a start index, an end index and an offset, kept
 * in a DataItemOffsetObject built from the project's offsets. Setup must run before the form
 * loads, because Load and the grid handlers read _Project and _DataItemOffsets. Load creates one
 * grid row per entry of _TypeList, and the handlers map a row index back to its type through that
 * same array. Each accepted cell edit goes straight into _DataItemOffsets. Only OK writes those
 * values into the project's offsets, after range checks on every type that has items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    public class DlgOffsetDataItems : Form
    {
        /// <summary>
        /// The order of this array sets the row order. Row i always edits _TypeList[i], so
        /// reordering it changes which type each row stands for.
        /// </summary>
        private static readonly DITypes[] _TypeList = new DITypes[]
            {
                DITypes.DIAIN,
                DITypes.DIAOUT,
                DITypes.DIINPUT,
                DITypes.DIOUTPUT,
                DITypes.DIFLAG,
                DITypes.DIREGISTER,
                DITypes.DITMRCNTR
            };

        private FrmMain _Host;
        private Project _Project;
        /// <summary>
        /// The working offsets that the cell handlers change. They are written back into
        /// _Project.DataItemOffsets only in btnOK_Click.
        /// </summary>
        private DataItemOffsetObject _DataItemOffsets;

        private IContainer components = null;
        private DataGridView dgvOffsetGrid;
        private Button btnCancel;
        private Button btnOK;
        private DataGridViewTextBoxColumn diStart;
        private DataGridViewTextBoxColumn diEnd;
        private DataGridViewTextBoxColumn diOffset;

        /// <summary>
        /// These indexes must match the order in which InitializeComponent adds diStart, diEnd and
        /// diOffset to the grid.
        /// </summary>
        private enum GridCols : int
        {
            Start = 0,
            End = 1,
            Offset = 2
        }


        public DlgOffsetDataItems()
        {
            InitializeComponent();

            dgvOffsetGrid.CellValidating += dgvOffsetGrid_CellValidating;
            dgvOffsetGrid.CellValidated += dgvOffsetGrid_CellValidated;
            // The style is copied from the grid default, so the Offset column differs only in its
            // right alignment.
            DataGridViewCellStyle style = new DataGridViewCellStyle(dgvOffsetGrid.DefaultCellStyle);
            style.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvOffsetGrid.Columns[(int)GridCols.Offset].DefaultCellStyle = style;
        }


        /// <summary>
        /// Call this before showing the dialog, because the Load handler dereferences both fields.
        /// </summary>
        public void Setup(FrmMain host, Project project)
        {
            _Host = host;
            _Project = project;
            _DataItemOffsets = new DataItemOffsetObject(_Project.DataItemOffsets);
        }


        private void DlgOffsetDataItems_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < _TypeList.Length; i++)
            {
                DITypes type = _TypeList[i];

                DataItemOffsetObject.OffsetItem offsetItem = _DataItemOffsets.OffsetItems[type];

                // Every type gets a row, so row i stays _TypeList[i] for the validation handlers;
                // only types that have at least one item show theirs.
                dgvOffsetGrid.Rows.Add();
                dgvOffsetGrid.Rows[i].Visible = _Project.DataItemView(type).Count > 0;
                if (_Project.DataItemView(type).Count > 0)
                {
                    dgvOffsetGrid.Rows[i].HeaderCell.Value = App.DINameLocalized[type];
                    // Start and End are shown as logical IDs built from the row's type and index,
                    // not as raw indexes.
                    dgvOffsetGrid[(int)GridCols.Start, i].Value = DataItem.MakeLogicalID(type, offsetItem.FirstItemIndex);
                    dgvOffsetGrid[(int)GridCols.End, i].Value = DataItem.MakeLogicalID(type, offsetItem.LastItemIndex);
                    dgvOffsetGrid[(int)GridCols.Offset, i].Value = offsetItem.Offset;
                }
            }
        }


        /// <summary>
        /// Rejects a blank cell. Start and End take either a logical ID of the row's own type or a
        /// plain integer index. Offset takes any integer. Setting e.Cancel keeps focus in the cell.
        /// For a type with 10 items, typing 12 in End is refused as too big, while 9 sets
        /// LastItemIndex to 9 at once.
        /// </summary>
        private void dgvOffsetGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            string input = e.FormattedValue.ToString().Trim();

            if (String.IsNullOrEmpty(input))
            {
                MessageBox.Show(Nano_Resources.DlgOffsetDI_Error_IndexBlank);
                e.Cancel = true;
                return;
            }

            DITypes type = default(DITypes);
            int inputIndex = 0;

            switch ((GridCols)e.ColumnIndex)
            {
                case GridCols.Start:
                case GridCols.End:
                    // If the text is not a logical ID, it is read as a plain index for the row's
                    // type and checked against 0 to Count-1.
                    if (!DataItem.TryParse(input, out type, out inputIndex))
                    {
                        type = _TypeList[e.RowIndex];

                        if (!Int32.TryParse(input, out inputIndex))
                        {
                            MessageBox.Show(Nano_Resources.DlgOffsetDI_Error_InvalidLID);
                            e.Cancel = true;
                            return;
                        }
                        else if (inputIndex < 0)
                        {
                            MessageBox.Show(Nano_Resources.DlgOffsetDI_Error_IndexNegative);
                            e.Cancel = true;
                            return;
                        }
                        else if (inputIndex > _Project.DataItemView(type).Count - 1)
                        {
                            MessageBox.Show(String.Format(Nano_Resources.DlgOffsetDI_Error_IndexTooBig, type.ToString()));
                            e.Cancel = true;
                            return;
                        }
                    }
                    else if (type != _TypeList[e.RowIndex])
                    {
                        MessageBox.Show(Nano_Resources.DlgOffsetDI_Error_InvalidDIType);
                        e.Cancel = true;
                        return;
                    }

                    if (e.ColumnIndex == (int)GridCols.Start)
                    {
                        _DataItemOffsets.OffsetItems[type].FirstItemIndex = inputIndex;
                    }
                    else
                    {
                        _DataItemOffsets.OffsetItems[type].LastItemIndex = inputIndex;
                    }
                    break;
                case GridCols.Offset:
                    {
                        // A negative offset is allowed here. Whether the shifted range fits is
                        // checked only when OK is clicked.
                        type = _TypeList[e.RowIndex];

                        if (!Int32.TryParse(input, out inputIndex))
                        {
                            MessageBox.Show(Nano_Resources.DlgOffsetDI_Error_InvalidOffset);
                            e.Cancel = true;
                        }
                        else
                            _DataItemOffsets.OffsetItems[type].Offset = inputIndex;
                    }
                    break;
            }

        }


        /// <summary>
        /// After a Start or End edit is committed, a plain integer left in the cell is redrawn as
        /// the logical ID of the row's type. Convert.ToInt32 relies on CellValidating having
        /// accepted only integers or logical IDs.
        /// </summary>
        private void dgvOffsetGrid_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            DITypes type;
            int index;

            switch ((GridCols)e.ColumnIndex)
            {
                case GridCols.Start:
                case GridCols.End:
                    if (!DataItem.TryParse((System.Convert.ToString(dgvOffsetGrid[e.ColumnIndex, e.RowIndex].Value)), out type, out index))
                        dgvOffsetGrid[e.ColumnIndex, e.RowIndex].Value = DataItem.MakeLogicalID(_TypeList[e.RowIndex], Convert.ToInt32(dgvOffsetGrid[e.ColumnIndex, e.RowIndex].Value));
                    break;
                case GridCols.Offset:
                    break;
            }
        }


        /// <summary>
        /// Every type is checked before any value is written, so a rejected range leaves the
        /// project's offsets as they were. Example with 10 items: first 2, last 8 and offset 2
        /// gives 8+2=10, which is past 9 and is rejected. Offset -3 gives 2-3=-1, which is also
        /// rejected.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            foreach (DITypes type in _TypeList)
            {
                DataItemOffsetObject.OffsetItem offsetItem = _DataItemOffsets.OffsetItems[type];

                // Types with no items are skipped, matching the rows hidden in Load.
                if ((_Project.DataItemView(offsetItem.Type).Count) != 0)
                {
                    if (offsetItem.FirstItemIndex > offsetItem.LastItemIndex)
                    {
                        MessageBox.Show(string.Format(Nano_Resources.DlgOffsetDI_Error_EndLessThanStart, App.DINameLocalized[type]));
                        return;
                    }
                    else if (((offsetItem.FirstItemIndex + offsetItem.Offset) < 0))
                    {
                        MessageBox.Show(string.Format(Nano_Resources.DlgOffsetDI_Error_OffsetTooSmall, App.DINameLocalized[type]));
                        return;
                    }
                    else if (((offsetItem.LastItemIndex + offsetItem.Offset) > (_Project.DataItemView(offsetItem.Type).Count - 1)))
                    {
                        MessageBox.Show(string.Format(Nano_Resources.DlgOffsetDI_Error_OffsetTooLarge, App.DINameLocalized[type]));
                        return;
                    }
                }
            }

            // Values are copied field by field into the project's existing OffsetItem objects
            // rather than replacing them.
            for (int i = 0; i < _TypeList.Length; i++)
            {
                DITypes type = _TypeList[i];
                DataItemOffsetObject.OffsetItem itemToSet = _Project.DataItemOffsets.OffsetItems[type];
                DataItemOffsetObject.OffsetItem itemToGet = _DataItemOffsets.OffsetItems[type];
                itemToSet.FirstItemIndex = itemToGet.FirstItemIndex;
                itemToSet.LastItemIndex = itemToGet.LastItemIndex;
                itemToSet.Offset = itemToGet.Offset;
            }

            DialogResult = DialogResult.OK;
            this.Close();
        }


        /// <summary>
        /// Any edits already made to _DataItemOffsets are not written to the project.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #region Help
        /// <summary>
        /// Cancelling the event stops the form from entering its context-help mode after the help
        /// topic is shown.
        /// </summary>
        private void DlgOffsetDataItems_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_OffsetDataItems]);
            e.Cancel = true;
        }


        private void DlgOffsetDataItems_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_OffsetDataItems]);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from resources. MaxInputLength of 4 limits every cell to four
        /// characters, and ShowCellErrors is off, so validation errors appear only as message
        /// boxes.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DlgOffsetDataItems));
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            this.dgvOffsetGrid = new DataGridView();
            this.diStart = new DataGridViewTextBoxColumn();
            this.diEnd = new DataGridViewTextBoxColumn();
            this.diOffset = new DataGridViewTextBoxColumn();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            ((ISupportInitialize)(this.dgvOffsetGrid)).BeginInit();
            this.SuspendLayout();
            //
            // dgvOffsetGrid
            //
            this.dgvOffsetGrid.AccessibleDescription = null;
            this.dgvOffsetGrid.AccessibleName = null;
            this.dgvOffsetGrid.AllowUserToAddRows = false;
            this.dgvOffsetGrid.AllowUserToDeleteRows = false;
            this.dgvOffsetGrid.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgvOffsetGrid, "dgvOffsetGrid");
            this.dgvOffsetGrid.BackgroundImage = null;
            this.dgvOffsetGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvOffsetGrid.Columns.AddRange(new DataGridViewColumn[] {
                this.diStart,
                this.diEnd,
                this.diOffset});
            this.dgvOffsetGrid.Font = null;
            this.dgvOffsetGrid.MultiSelect = false;
            this.dgvOffsetGrid.Name = "dgvOffsetGrid";
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = SystemColors.Control;
            rowHeaderStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.False;
            this.dgvOffsetGrid.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.dgvOffsetGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvOffsetGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dgvOffsetGrid.ShowCellErrors = false;
            this.dgvOffsetGrid.ShowCellToolTips = false;
            //
            // diStart
            //
            resources.ApplyResources(this.diStart, "diStart");
            this.diStart.MaxInputLength = 4;
            this.diStart.Name = "diStart";
            this.diStart.Resizable = DataGridViewTriState.True;
            this.diStart.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // diEnd
            //
            resources.ApplyResources(this.diEnd, "diEnd");
            this.diEnd.MaxInputLength = 4;
            this.diEnd.Name = "diEnd";
            this.diEnd.Resizable = DataGridViewTriState.True;
            this.diEnd.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // diOffset
            //
            resources.ApplyResources(this.diOffset, "diOffset");
            this.diOffset.MaxInputLength = 4;
            this.diOffset.Name = "diOffset";
            this.diOffset.Resizable = DataGridViewTriState.True;
            this.diOffset.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // btnCancel
            //
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.Font = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            //
            // btnOK
            //
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.Font = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            //
            // DlgOffsetDataItems
            //
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.dgvOffsetGrid);
            this.Font = null;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgOffsetDataItems";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.DlgOffsetDataItems_Load);
            this.HelpButtonClicked += new CancelEventHandler(this.DlgOffsetDataItems_HelpButtonClicked);
            this.HelpRequested += new HelpEventHandler(this.DlgOffsetDataItems_HelpRequested);
            ((ISupportInitialize)(this.dgvOffsetGrid)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
