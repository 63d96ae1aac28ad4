/*
 * Shows the project's data items of one type in an editable grid on a tab page. The grid is bound
 * through a BindingSource to the view the project shares for that type. CreateGrid builds the
 * columns: a cross-reference link, the logical ID, the tag name, then columns chosen by the type,
 * then the description. Grid events then open cell editors on entry, report column errors and
 * conversion failures in message boxes, lock rows by their attributes, and supply display text on
 * Mono. The host's connection state switches the grid to read-only, and disposal unhooks the
 * handlers and releases the combo lists built for the type.
 */
#region Using Directives
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;

#pragma warning disable 618

#endregion

namespace TELRITRO.Brarara
{
    #region DataItemTab

    /// <summary>
    /// DataItemTabs for the active project instance.
    /// <list type="">
    /// <item>UI</item>
    /// <item>Two dimensional DataItemPanel</item>
    /// </list>
    /// </summary>
    public class DataItemTab : TabPage, IDisposable
    {
        #region fields

        /// <summary>
        /// Main form: raises the connection state event, opens the cross-reference view and exposes
        /// the project's save state.
        /// </summary>
        private readonly FrmMain _host;
        /// <summary>
        /// Supplies the data item view for the type and the sub-type table that fills the combo
        /// columns.
        /// </summary>
        private readonly Project _project;
        /// <summary>
        /// Chooses the type-specific columns in CreateGrid and which combo list Dispose releases.
        /// </summary>
        private readonly DITypes _type;
        /// <summary>
        /// Tab control hosting this page; its client width sizes the grid and its binding context
        /// binds it.
        /// </summary>
        private readonly TabControl _hostTab;
        private int _tabIndex;
        /// <summary>
        /// When set, the next CheckGridValue call only clears it and shows no message.
        /// </summary>
        private bool _errorShown;
        /// <summary>
        /// Kept so that CheckGridValue can reach the current row to clear its column errors.
        /// </summary>
        private BindingSource _bs;
        /// <summary>
        /// Table built only for the Timer type; this tab owns it and disposes it.
        /// </summary>
        private DataTable _timerSubTypeDt;
        /// <summary>
        /// Static, so it is shared by every tab; each tab sets it to 1, the second column built in
        /// CreateGrid.
        /// </summary>
        public static int LogicalIDColumn;
        /// <summary>
        /// Index of the DigitalOut sub-type combo column, kept so that Dispose can find its
        /// DataView.
        /// </summary>
        private int _outputTypeComboColumn;
        /// <summary>
        /// Index of the Register type combo column, used by Dispose in the same way.
        /// </summary>
        private int _registerTypeComboColumn;

        #region attribute display constants

        private const bool ShowInitialValueColumn = true;
        private const bool ShowRetentiveColumn = false;
        private const bool ShowLogColumn = false;

        #endregion

        #endregion

        #region constructor

        /// <summary>
        /// Stores the host context and builds the grid at once, so the page is complete before it
        /// is added to the tab control.
        /// </summary>
        public DataItemTab(TabControl container, FrmMain host, Project project, int tabIndex, DITypes dataType)
        {
            _hostTab = container;
            _host = host;
            _project = project;
            _tabIndex = tabIndex;
            _type = dataType;
            _errorShown = false;
            CreateGrid();
        }

        #endregion

        #region methods

        #region create grid

        /// <summary>
        /// Columns are added one at a time, and i is the index of the next one; each Add appends,
        /// so Columns[i] is the column just added. For DigitalOut this gives 0 link, 1 logical ID,
        /// 2 tag name, 3 sub-type combo, 4 flash length, 5 description; a type with no extra
        /// columns gets 0 to 2 and then description at 3. Every combo column measures the first row
        /// of SubTypeDT, so that table must have at least one row.
        /// </summary>
        private void CreateGrid()
        {
            // create datagridview
            var gridView = new DataGridView();
            // Set first so that it is in place for every preference lookup that follows.
            App.Preferences[pt.InUse].Prefix = "Nano.DataItemEditor";
            Font = App.Preferences[pt.InUse].Font("HeaderFont");
            ForeColor = App.Preferences[pt.InUse].Color("HeaderFontColor");
            BackColor = App.Preferences[pt.InUse].Color("BackColor");
            gridView.Name = "DataGrid1";
            gridView.Location = new Point(0, 0);
            gridView.Visible = true;
            gridView.Enabled = true;
            gridView.ForeColor = App.Preferences[pt.InUse].Color("GridFontColor");
            gridView.BackgroundColor = App.Preferences[pt.InUse].Color("GridBackColor");
            gridView.AllowUserToAddRows = false;
            gridView.RowHeadersVisible = false;
            gridView.AllowUserToDeleteRows = false;
            gridView.AllowUserToResizeRows = false;
            gridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Editing starts on F2; DataItemGridCellEnter sends that key, so each cell other than
            // a combo opens its editor when entered.
            gridView.EditMode = DataGridViewEditMode.EditOnF2;
            gridView.StandardTab = false;
            gridView.BorderStyle = BorderStyle.None;
            gridView.MultiSelect = false;
            // Only the columns built below appear; each binds to its data column through
            // DataPropertyName.
            gridView.AutoGenerateColumns = false;
            gridView.Dock = DockStyle.Fill;
            gridView.ShowCellToolTips = false;
            gridView.ScrollBars = ScrollBars.Both;
            gridView.EnableHeadersVisualStyles = false;
            gridView.CellEnter += DataItemGridCellEnter;
            // Ending an edit runs CheckGridValue, which reports any error the data row set for the
            // edited column.
            gridView.CellEndEdit += DataItemGridCellValidated;
            gridView.CellContentClick += DataItemGridCellContentClicked;
            gridView.DataError += DataItemGridDataError;
            gridView.RowsAdded += DataItemGridRowsAdded;
            gridView.CellParsing += DataItemGridCellParsing;
            gridView.CellFormatting += DataItemGridCellFormatting;
            // Lets the grid's read-only state follow later connection changes; Dispose removes
            // this subscription.
            _host.ConnectionStateChangeEvent += FrmDataItemEditorConnectionStateChangeEvent;

            // if online then gridview readonly
            if (App.OnLine)
            {
                // Starts read-only when already online; the connection handler keeps this in step
                // afterwards.
                gridView.ReadOnly = true;
            }

            // The binding source is kept so that CheckGridValue can reach the current data row to
            // clear column errors.
            // Mono's BindingSource clears the view's RowFilter when it takes the view (.NET keeps
            // it), and the project shares that view, so the filter is given back through it.
            string rowFilter = _project.DataItemView(_type).RowFilter;
            // The project's view is taken as is, so rows added to or removed from it show in this
            // grid.
            _bs = new BindingSource { DataSource = _project.DataItemView(_type) };
            _bs.Filter = rowFilter;
            gridView.DataSource = _bs;
            // The width is the host tab's client width less the system metric at index 2 and 2
            // pixels.
            var gridWidth = _hostTab.ClientRectangle.Width - (Win32API.GetSystemMetrics(2) + 2);
            // The height leaves room for each row plus two more, all at header height. For
            // example, with 10 rows and a header height of 23 it is 12 * 23 + 2 = 278 pixels, plus
            // the system metric at index 3. Docking then fits the grid to the tab.
            gridView.Size = new Size(gridWidth, (_bs.Count + 2) * gridView.ColumnHeadersHeight + 2 + Win32API.GetSystemMetrics(3));
            Controls.Add(gridView);
            gridView.Visible = true;
            gridView.DefaultCellStyle.ForeColor = App.Preferences[pt.InUse].Color("GridFontColor");
            gridView.DefaultCellStyle.BackColor = App.Preferences[pt.InUse].Color("GridBackColor");
            gridView.DefaultCellStyle.Font = App.Preferences[pt.InUse].Font("GridFont");
            gridView.ColumnHeadersDefaultCellStyle.ForeColor = App.Preferences[pt.InUse].Color("GridHeaderFontColor");
            gridView.ColumnHeadersDefaultCellStyle.BackColor = App.Preferences[pt.InUse].Color("GridHeaderBackColor");
            gridView.ColumnHeadersDefaultCellStyle.Font = App.Preferences[pt.InUse].Font("GridHeaderFont");

            // columns setup
            var i = 0;
            // Cross-reference column; its name, text and header are the same resource string, and
            // DataItemGridCellContentClicked matches clicks against that name.
            gridView.Columns.Add(new DataGridViewLinkColumn());
            var linkColumn = (DataGridViewLinkColumn)gridView.Columns[i];
            linkColumn.Name = Nano_Resources.DataItemEditor_CrossReference_Button;
            linkColumn.Text = Nano_Resources.DataItemEditor_CrossReference_Button;
            linkColumn.HeaderText = Nano_Resources.DataItemEditor_CrossReference_Button;
            linkColumn.UseColumnTextForLinkValue = true;
            linkColumn.LinkBehavior = LinkBehavior.HoverUnderline;
            linkColumn.TrackVisitedState = true;
            linkColumn.UseColumnTextForLinkValue = true;
            linkColumn.DisplayIndex = i;
            linkColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            i++;

            // The logical ID column is read-only; its index is saved in LogicalIDColumn so that a
            // cross-reference click can read the ID from its row.
            gridView.Columns.Add(new DataGridViewTextBoxColumn());
            var textBoxColumn = (DataGridViewTextBoxColumn)gridView.Columns[i];
            textBoxColumn.HeaderText = Nano_Resources.DataItemEditor_LogicalID_Column_Header;
            textBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            textBoxColumn.DataPropertyName = "Logical_ID";
            textBoxColumn.DisplayIndex = i;
            textBoxColumn.ReadOnly = true;
            textBoxColumn.ValueType = typeof(string);
            textBoxColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            LogicalIDColumn = i;
            i++;
            gridView.Columns.Add(new DataGridViewTextBoxColumn());
            textBoxColumn = (DataGridViewTextBoxColumn)gridView.Columns[i];
            textBoxColumn.HeaderText = Nano_Resources.DataItemEditor_TagName_Column_Header;
            textBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            textBoxColumn.Width = 250;
            textBoxColumn.DataPropertyName = "Tag_Name";
            // The tag name input is limited to 30 characters.
            textBoxColumn.MaxInputLength = 30;
            textBoxColumn.DisplayIndex = i;
            textBoxColumn.ValueType = typeof(string);
            textBoxColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            i++;

            // Adds the attribute columns for the item type; DIINPUT, DIFKEY, DIAIN, DIFLAG, DIAOUT
            // and DIMESSAGE add none, and any other value throws.
            switch (_type)
            {
                case DITypes.DIINPUT:
                    break;

                case DITypes.DIFKEY:
                    break;

                case DITypes.DIAIN:
                    break;

                case DITypes.DIFLAG:
                    break;

                case DITypes.DigitalOut:

                    // == Attribute: SubType
                    gridView.Columns.Add(new DataGridViewComboBoxColumn());
                    var comboBoxColumn = (DataGridViewComboBoxColumn)gridView.Columns[i];
                    comboBoxColumn.HeaderText = Nano_Resources.DataItemEditor_TimerType_Column_Header;
                    comboBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    comboBoxColumn.DisplayIndex = i;
                    // The filter keeps only the two RTC timer sub-types, built as an expression of
                    // the form "ID=a OR ID=b".
                    comboBoxColumn.DataSource = new DataView(_project.SubTypeDT,
                                                             "ID=" + Convert.ToInt64(DISubTypes.TimerSecondsRTC) + " OR ID=" + Convert.ToInt64(DISubTypes.TimerHMSRTC),
                                                             String.Empty,
                                                             DataViewRowState.CurrentRows);
                    comboBoxColumn.DisplayMember = "Description";
                    comboBoxColumn.ValueMember = "ID";
                    comboBoxColumn.DataPropertyName = "SubType_ID";
                    using (var graphics = Graphics.FromHwnd(gridView.Handle))
                    {
                        // The drop-down is sized to the first sub-type description plus 15 pixels.
                        comboBoxColumn.DropDownWidth = (int)graphics.MeasureString(Convert.ToString(_project.SubTypeDT.Rows[0]["Description"]), gridView.DefaultCellStyle.Font).Width + 15;
                    }
                    comboBoxColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                    _outputTypeComboColumn = i;
                    i++;

                    // == Attribute: Flash length
                    gridView.Columns.Add(new DataGridViewTextBoxColumn());
                    textBoxColumn = (DataGridViewTextBoxColumn)gridView.Columns[i];
                    textBoxColumn.HeaderText = Nano_Resources.DataItemEditor_PulseFlash_Value_Column_Header;
                    textBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    // The flash length is stored in Initial_Value, and its value type becomes int
                    // after the switch.
                    textBoxColumn.DataPropertyName = "Initial_Value";
                    textBoxColumn.DisplayIndex = i;
                    textBoxColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                    i++;
                    break;

                case DITypes.Timer:
                    // == Attribute: SubType Editable
                    gridView.Columns.Add(new DataGridViewComboBoxColumn());
                    comboBoxColumn = (DataGridViewComboBoxColumn)gridView.Columns[i];
                    comboBoxColumn.HeaderText = Nano_Resources.DataItemEditor_TimerType_Column_Header;
                    comboBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    comboBoxColumn.DisplayIndex = i;
                    // Clone copies only the columns of SubTypeDT, so the table starts empty and is
                    // filled from the four allowed sub-types below.
                    _timerSubTypeDt = _project.SubTypeDT.Clone();
                    using (var dataView = new DataView(_project.SubTypeDT, "ID=" + Convert.ToInt64(DISubTypes.Normal) + " OR ID=" + Convert.ToInt64(DISubTypes.CounterInt) + " OR ID=" + Convert.ToInt64(DISubTypes.TimerSecondsRTC) + " OR ID=" + Convert.ToInt64(DISubTypes.TimerHMSRTC), string.Empty, DataViewRowState.CurrentRows))
                    {
                        foreach (DataRowView row in dataView)
                        {
                            DataRow newRow = _timerSubTypeDt.NewRow();
                            newRow["ID"] = row["ID"];

                            // The Normal row keeps the table's own description; the counter and
                            // timer rows are given timer-specific text from the resources.
                            switch ((DISubTypes)Convert.ToInt64(row["ID"]))
                            {
                                case DISubTypes.Normal:
                                    newRow["Description"] = row["Description"];
                                    break;

                                case DISubTypes.CounterInt:
                                    newRow["Description"] = Nano_Resources.DataItemEditor_TimerCounterInteger;
                                    break;

                                case DISubTypes.TimerSecondsRTC:
                                    newRow["Description"] = Nano_Resources.DataItemEditor_TimerCounterSeconds;
                                    break;

                                case DISubTypes.TimerHMSRTC:
                                    newRow["Description"] = Nano_Resources.DataItemEditor_TimerCounterHMS;
                                    break;
                            }

                            _timerSubTypeDt.Rows.Add(newRow);
                        }
                    }
                    // Bound to the owned copy rather than a DataView over the shared table, so the
                    // changed descriptions appear only in this grid.
                    comboBoxColumn.DataSource = _timerSubTypeDt;
                    comboBoxColumn.DisplayMember = "Description";
                    comboBoxColumn.ValueMember = "ID";
                    comboBoxColumn.DataPropertyName = "SubType_ID";
                    using (var graphics = Graphics.FromHwnd(gridView.Handle))
                    {
                        comboBoxColumn.DropDownWidth = (int)graphics.MeasureString(Convert.ToString(_project.SubTypeDT.Rows[0]["Description"]), gridView.DefaultCellStyle.Font).Width + 15;
                    }
                    comboBoxColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                    i++;

                    // == Attribute: PresetValue
                    gridView.Columns.Add(new DataGridViewTextBoxColumn());
                    textBoxColumn = (DataGridViewTextBoxColumn)gridView.Columns[i];
                    textBoxColumn.HeaderText = Nano_Resources.DataItemEditor_TimerPreset_Column_Header;
                    textBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    textBoxColumn.DataPropertyName = "Initial_Value";
                    textBoxColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                    textBoxColumn.DisplayIndex = i;
                    i++;
                    break;

                case DITypes.Register:
                    // == Attribute: RegisterType
                    gridView.Columns.Add(new DataGridViewComboBoxColumn());
                    comboBoxColumn = (DataGridViewComboBoxColumn)gridView.Columns[i];
                    comboBoxColumn.HeaderText = Nano_Resources.DataItemEditor_TimerType_Column_Header;
                    comboBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    comboBoxColumn.DisplayIndex = i;
                    // Register items may take seven sub-types, from Normal and CounterInt through
                    // date, time, day of week and both RTC timer forms.
                    comboBoxColumn.DataSource = new DataView(_project.SubTypeDT,
                                                             "ID=" + Convert.ToInt64(DISubTypes.Normal) + " OR ID=" + Convert.ToInt64(DISubTypes.CounterInt) + " OR ID=" + Convert.ToInt64(DISubTypes.Date) + " OR ID=" + Convert.ToInt64(DISubTypes.Time) + " OR ID=" + Convert.ToInt64(DISubTypes.DayOfWeek) + " OR ID=" + Convert.ToInt64(DISubTypes.TimerHMSRTC) + " OR ID=" + Convert.ToInt64(DISubTypes.TimerSecondsRTC),
                                                             String.Empty,
                                                             DataViewRowState.CurrentRows);
                    comboBoxColumn.DisplayMember = "Description";
                    comboBoxColumn.ValueMember = "ID";
                    comboBoxColumn.DataPropertyName = "SubType_ID";
                    using (var graphics = Graphics.FromHwnd(gridView.Handle))
                    {
                        comboBoxColumn.DropDownWidth = (int)graphics.MeasureString(Convert.ToString(_project.SubTypeDT.Rows[0]["Description"]), gridView.DefaultCellStyle.Font).Width + 15;
                    }
                    comboBoxColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                    _registerTypeComboColumn = i;
                    i++;

                    // == Attribute: InitialValue
                    gridView.Columns.Add(new DataGridViewTextBoxColumn());
                    textBoxColumn = (DataGridViewTextBoxColumn)gridView.Columns[i];
                    textBoxColumn.HeaderText = Nano_Resources.DataItemEditor_InitialValue_Column_Header;
                    textBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    textBoxColumn.DataPropertyName = "Initial_Value";
                    textBoxColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                    textBoxColumn.DisplayIndex = i;
                    i++;
                    break;

                case DITypes.DIAOUT:
                    break;

                case DITypes.DIMESSAGE:
                    break;

                // The high speed counter shows its sub-type from the full table, but the column is
                // read-only.
                case DITypes.DIHSC:
                    // == Attribute: SubType Editable
                    gridView.Columns.Add(new DataGridViewComboBoxColumn());
                    comboBoxColumn = (DataGridViewComboBoxColumn)gridView.Columns[i];
                    comboBoxColumn.HeaderText = Nano_Resources.DataItemEditor_TimerType_Column_Header;
                    comboBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    comboBoxColumn.ReadOnly = true;
                    comboBoxColumn.DisplayIndex = i;
                    comboBoxColumn.DataSource = new DataView(_project.SubTypeDT);
                    comboBoxColumn.DisplayMember = "Description";
                    comboBoxColumn.ValueMember = "ID";
                    comboBoxColumn.DataPropertyName = "SubType_ID";
                    using (var graphics = Graphics.FromHwnd(gridView.Handle))
                    {
                        comboBoxColumn.DropDownWidth = (int)graphics.MeasureString(Convert.ToString(_project.SubTypeDT.Rows[0]["Description"]), gridView.DefaultCellStyle.Font).Width + 15;
                    }
                    // With display style Nothing no drop-down button is drawn, so the cell shows
                    // only text.
                    comboBoxColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                    i++;
                    break;

                default:
                    // Any type not listed above stops grid creation here, inside the constructor.
                    throw new Exception("FrmDataItemEditor.DataItemPanel - Unhandled DITypes passed");

            }
            // Applies to the last text box column built in the switch, the value column of the
            // DigitalOut, Timer or Register case. For a type whose case adds no value column it
            // still points at the Tag_Name column, which keeps its string value type.
            if (textBoxColumn.DataPropertyName == "Initial_Value")
                textBoxColumn.ValueType = typeof(int);

            gridView.Columns.Add(new DataGridViewTextBoxColumn());
            textBoxColumn = (DataGridViewTextBoxColumn)gridView.Columns[i];
            textBoxColumn.HeaderText = Nano_Resources.DataItemEditor_Description_Column_Header;
            // The description column fills the width left after the other columns are sized.
            textBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            textBoxColumn.DataPropertyName = "Description";
            textBoxColumn.DisplayIndex = i;
            textBoxColumn.ValueType = typeof(string);
            textBoxColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            i++;

            // No AutoSize: the grid fills its parent (Dock), where .NET ignores AutoSize and Mono
            // lays the grid out again on every paint.

            // Mono binds the grid when its handle is made or its binding context changes; a combo
            // column above makes the handle while this tab has no parent yet, so the grid is given
            // the editor's binding context here.
            gridView.BindingContext = _hostTab.BindingContext;
            // Redraws once all columns are in place and the binding context is set.
            gridView.Refresh();
        }

        #endregion

        #region check grid values

        /// <summary>
        /// Called after each cell edit ends. A message is shown for the current cell's error text,
        /// or failing that for the row's error on the bound column. After the message,
        /// sub-type-not-configured errors clear the Initial_Value error and a sub-type-in-use error
        /// clears the SubType_ID error. Any error other than sub-type-in-use also refocuses the
        /// grid and sends a Left key press. The cell is then put back into edit so the user can
        /// correct it.
        /// </summary>
        private void CheckGridValue(DataGridView grid)
        {
            //get error message
            var err = grid.CurrentCell.ErrorText;
            // Mono gives a bound cell none of its row's column error, so that is read from the row.
            string column = grid.CurrentCell.OwningColumn.DataPropertyName;
            // Only bound columns have a DataPropertyName; the link column has none and is never
            // read from the row.
            if (err.Length == 0 && column.Length > 0)
                err = ((DataRowView)grid.CurrentRow.DataBoundItem).Row.GetColumnError(column);
            if (_errorShown)
            {
                _errorShown = false;
            }
            else if (err.Length > 0)
            {
                // The message is filled from the cell value, the column header and the error text.
                MessageBox.Show(string.Format(Nano_Resources.DataItemEditor_RowError, grid.CurrentCell.Value, grid.Columns[grid.CurrentCell.ColumnIndex].HeaderText, err), Nano_Resources.MsgBox_DataItemEditor, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // clear the error state - so that we don't have red border and a new message box every time we unshade - continue edit
                if (err == Nano_Resources.DataItem_Number_SubTypeNotConfigured || err == Nano_Resources.DataItem_Timer_SubTypeNotConfigured)
                {
                    ((DataRowView)_bs.Current).Row.SetColumnError("Initial_Value", string.Empty);
                }
                if (err == Nano_Resources.DataItem_SubTypeInUse)
                {
                    ((DataRowView)_bs.Current).Row.SetColumnError("SubType_ID", string.Empty);
                }
                else
                {
                    Controls[0].Focus();    // position row at the first cell - so we dont go off the page
                    SendKeys.Send("{LEFT}");    // reset the cell selection - lost if we go off grid
                }
                // Passing true selects the whole cell content, so the next keystroke replaces it.
                grid.BeginEdit(true);    // place grid present value into an edit state - so we continue editing
                // Marks that a message has been shown for this error.
                _errorShown = true;

            }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Drops down a combo cell with F4 and opens any other cell for editing with F2. The editor
        /// type is matched by its full type name. SendKeys sends to whichever window has focus.
        /// </summary>
        private static void DataItemGridCellEnter(object sender, DataGridViewCellEventArgs e)
        {
            var grid1 = (DataGridView)sender;
            if (grid1[e.ColumnIndex, e.RowIndex].EditType != null && grid1[e.ColumnIndex, e.RowIndex].EditType.ToString() == "System.Windows.Forms.DataGridViewComboBoxEditingControl")
                SendKeys.Send("{F4}");
            else
                SendKeys.Send("{F2}");
        }

        /// <summary>
        /// Subscribed to CellEndEdit. The flag is cleared first, so CheckGridValue always checks
        /// the cell that was just edited.
        /// </summary>
        private void DataItemGridCellValidated(object sender, DataGridViewCellEventArgs e)
        {
            var grid = (DataGridView)sender;
            _errorShown = false;
            CheckGridValue(grid);
        }

        /// <summary>
        /// Clicks in the column header row have row index -1 and are skipped, so only a click on a
        /// data row's link opens the cross-reference for that row's logical ID.
        /// </summary>
        private void DataItemGridCellContentClicked(object sender, DataGridViewCellEventArgs e)
        {
            if (((DataGridView)Controls[0]).Columns[e.ColumnIndex].Name == Nano_Resources.DataItemEditor_CrossReference_Button
                && e.RowIndex != -1)
            {
                var row = ((DataGridView)sender).Rows[e.RowIndex];
                _host.ProjectInformationOpenForXref(Convert.ToString(row.Cells[LogicalIDColumn].Value));
            }
        }

        /// <summary>
        /// Cancelling and clearing ThrowException keeps the failed value from being committed and
        /// keeps the grid from throwing. A silent return while the project is saving means a save
        /// causes no message boxes.
        /// </summary>
        private void DataItemGridDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = true;
            e.ThrowException = false;
            var grid = (DataGridView)sender;
            if (_host.Project.SaveInProcess) return;
            // Mono commits a combo cell's display text, which the bound column can't take; the
            // value of the list row the user picked is written instead, and the edit ended (the cell
            // shows the written value).
            var comboBox = grid.EditingControl as ComboBox;
            // Only a combo editor in the middle of a commit is handled here; the picked
            // SelectedValue is written straight to the bound row under the column's
            // DataPropertyName.
            if (comboBox != null && (e.Context & DataGridViewDataErrorContexts.Commit) != 0)
            {
                ((DataRowView)grid.Rows[e.RowIndex].DataBoundItem)[grid.Columns[e.ColumnIndex].DataPropertyName] = comboBox.SelectedValue;
                grid.CancelEdit();
                return;
            }
            // The context must match exactly this set of three flags, which is the case when a
            // typed value fails to parse as the cell moves on; the integer columns are then told
            // apart by header text.
            if (e.Context == (DataGridViewDataErrorContexts.Parsing | DataGridViewDataErrorContexts.Commit | DataGridViewDataErrorContexts.CurrentCellChange))
            {
                if (grid.CurrentCell.OwningColumn.HeaderText == Nano_Resources.DataItemEditor_PulseFlash_Value_Column_Header)
                { // a pulse has been made too large for NanoML
                    MessageBox.Show(Nano_Resources.DataItemEditor_PulseValue_FormattingError, Nano_Resources.MsgBox_DataItemEditor, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (grid.CurrentCell.OwningColumn.HeaderText == Nano_Resources.DataItemEditor_TimerPreset_Column_Header)
                { // timer value too large for NanoML
                    MessageBox.Show(Nano_Resources.DataItemEditor_Preset_FormattingError, Nano_Resources.MsgBox_DataItemEditor, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (grid.CurrentCell.OwningColumn.HeaderText == Nano_Resources.DataItemEditor_InitialValue_Column_Header)
                { // number too large for NanoML
                    // When the application's limits are the full Int32 range only the maximum is
                    // quoted; otherwise both the minimum and the maximum are.
                    if (App.Max_IntValue == Int32.MaxValue && App.Min_IntValue == Int32.MinValue)
                    {
                        MessageBox.Show(string.Format(Nano_Resources.DataItemEditor_InitialValue_FormattingError1, Int32.MaxValue), Nano_Resources.MsgBox_DataItemEditor, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Nano_Resources.DataItemEditor_InitialValue_FormattingError2, App.Min_IntValue, App.Max_IntValue), Nano_Resources.MsgBox_DataItemEditor, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    return;
                }
            }
            //  catch generic exception
            MessageBox.Show(string.Format(Nano_Resources.DataItemEditor_Unknown_FormattingError,
                e.RowIndex,
                e.ColumnIndex,
                grid[1, e.RowIndex] == null ? "null" : grid[1, e.RowIndex].Value,
                grid[e.ColumnIndex, e.RowIndex] == null ? "null" : grid[e.ColumnIndex, e.RowIndex].Value,
                e.Exception == null ? "null" : e.Exception.Message),
                Nano_Resources.MsgBox_DataItemEditor,
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation);

        }

        /// <summary>
        /// Runs for every block of rows the binding adds. Each row's DataRow is wrapped in a
        /// DataItem to test its attributes. System, unavailable and read-only items are locked and
        /// shown in gray. Items marked not editable are locked and shown in dark goldenrod, and all
        /// other rows are left editable on a light gray background. The first test wins, so an item
        /// that is both a system item and not editable shows gray.
        /// </summary>
        private void DataItemGridRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            var grid = (DataGridView)Controls[0];
            //disable editing of grid depending
            for (int i = 0; i < e.RowCount; i++)
            {
                // Rows are counted from e.RowIndex up to e.RowCount, so a block of several rows is
                // handled in one call.
                var rowView = (DataRowView)grid.Rows[e.RowIndex + i].DataBoundItem;
                var dataItem = new DataItem(rowView.Row);
                DataGridViewRow row = grid.Rows[e.RowIndex + i];
                if ((dataItem.IsAttributeSet(DIAttributes.SystemDI)) ||
                    (dataItem.IsAttributeSet(DIAttributes.Unavailable)) ||
                    (dataItem.IsAttributeSet(DIAttributes.ReadOnly)))
                {
                    row.ReadOnly = true; //lock system use DataItems from editing
                    row.DefaultCellStyle.BackColor = Color.Snow;
                    row.DefaultCellStyle.ForeColor = Color.Gray;

                }
                else if (dataItem.IsAttributeSet(DIAttributes.NotEditable))
                {
                    row.ReadOnly = true; //lock embedded use DataItems from editing
                    row.DefaultCellStyle.BackColor = Color.Snow;
                    row.DefaultCellStyle.ForeColor = Color.DarkGoldenrod;
                }
                else
                {
                    row.ReadOnly = false;
                    row.DefaultCellStyle.BackColor = Color.FromArgb(255, 233, 233, 233);
                    row.DefaultCellStyle.ForeColor = Color.Black;
                }
            }
        }

        private void DataItemGridCellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            //ptl
            if (((DataGridView)Controls[0]).Columns[e.ColumnIndex].Name != "Points_to_Log") return;
            var dv = _project.DataItemView(_type);
            uint attrib = Convert.ToUInt32(dv[e.RowIndex]["Attributes"]);
            if ((bool)e.Value) e.Value = App.SetPointToLog(attrib);
            else e.Value = App.ClearPointToLog(attrib);
            e.ParsingApplied = true;
        }

        /// <summary>
        /// Supplies display text for the link and combo columns and leaves other cells to default
        /// formatting.
        /// </summary>
        private void DataItemGridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Mono's link cells do not take UseColumnTextForLinkValue from their column, so the
            // cross reference column's text is given here, as .NET shows it.
            var linkColumn = ((DataGridView)Controls[0]).Columns[e.ColumnIndex] as DataGridViewLinkColumn;
            if (linkColumn != null)
            {
                // Every link cell shows the column's text, whatever its row.
                e.Value = linkColumn.Text;
                e.FormattingApplied = true;
                return;
            }

            // Mono's combo cells show their raw value, so the text of the list row holding it is
            // given here.
            var comboColumn = ((DataGridView)Controls[0]).Columns[e.ColumnIndex] as DataGridViewComboBoxColumn;
            // Skips the header row, where e.RowIndex is -1.
            if (comboColumn != null && e.RowIndex >= 0)
            {
                // Items are cast to DataRowView, which holds for every combo list here because
                // each is a DataView or a DataTable. The loop has no break, so the last matching
                // item supplies the text; with no match the raw value stays.
                foreach (DataRowView item in ((DataGridViewComboBoxCell)((DataGridView)Controls[0])[e.ColumnIndex, e.RowIndex]).Items)
                {
                    if (!item[comboColumn.ValueMember].Equals(e.Value)) continue;
                    e.Value = item[comboColumn.DisplayMember];
                    e.FormattingApplied = true;
                }
                return;
            }

            //ptl
            if (((DataGridView)Controls[0]).Columns[e.ColumnIndex].Name != "Points_to_Log") return;
            var dv = _project.DataItemView(_type);
            uint attrib = Convert.ToUInt32(dv[e.RowIndex]["Attributes"]);
            e.Value = App.GetPointToLog(attrib);
            e.FormattingApplied = true;
        }

        /// <summary>
        /// Reads App.OnLine rather than the event arguments, so the grid is read-only whenever the
        /// application reports being online.
        /// </summary>
        private void FrmDataItemEditorConnectionStateChangeEvent(object obj, FrmMain.NanoConnectEventArgs e)
        {
            //UI status flag
            ((DataGridView)Controls[0]).ReadOnly = App.OnLine;
        }

        #endregion

        #endregion

        /// <summary>
        /// Removes the host subscription and the grid handlers, unbinds the grid and releases the
        /// combo list built for the type. The saved column indexes find the DataView sources for
        /// DigitalOut and Register, and the Timer table is disposed directly. Other types keep no
        /// list of their own, so nothing else is released.
        /// </summary>
        void IDisposable.Dispose()
        {
            _host.ConnectionStateChangeEvent -= FrmDataItemEditorConnectionStateChangeEvent;

            ((DataGridView)Controls[0]).CellEnter -= DataItemGridCellEnter;
            ((DataGridView)Controls[0]).CellValidated -= DataItemGridCellValidated;
            ((DataGridView)Controls[0]).CellContentClick -= DataItemGridCellContentClicked;
            ((DataGridView)Controls[0]).DataError -= DataItemGridDataError;
            ((DataGridView)Controls[0]).RowsAdded -= DataItemGridRowsAdded;
            ((DataGridView)Controls[0]).DataSource = null;
            _bs = null;

            switch (_type)
            {
                case DITypes.DigitalOut:
                    ((DataView)((DataGridViewComboBoxColumn)((DataGridView)Controls[0]).Columns[_outputTypeComboColumn]).DataSource).Dispose();
                    break;
                case DITypes.Timer:
                    _timerSubTypeDt.Dispose();
                    break;
                case DITypes.Register:
                    ((DataView)((DataGridViewComboBoxColumn)((DataGridView)Controls[0]).Columns[_registerTypeComboColumn]).DataSource).Dispose();
                    break;
            }
        }

        // The editor and Mono dispose the tab as a control; that reaches the cleanup above.
        protected override void Dispose(bool disposing)
        {
            // The disposed check keeps the cleanup from running again on a tab already disposed,
            // and base disposal runs last.
            if (disposing && !IsDisposed)
                ((IDisposable)this).Dispose();
            base.Dispose(disposing);
        }
    }

    #endregion
}
