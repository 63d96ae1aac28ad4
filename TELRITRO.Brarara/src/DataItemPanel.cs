/*
 * Builds one collapsible section of the data item editor: a header strip with a toggle button and
 * caption, a splitter, and a grid bound through a BindingSource to the project's data item view
 * for one item type. The constructor lays out the controls and then builds the grid columns, where
 * the type and two configuration flags decide which extra columns appear. Resize must run before
 * the first expand, because it computes the expanded height. The toggle refuses to collapse while
 * any row carries a column error, and after each toggle it reports the panel's index to the
 * manager delegate. The grid event handlers start editing on cell entry, report value and data
 * errors in message boxes, convert the log checkbox to and from attribute bits, and style
 * read-only rows.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

using AppUtilities;
using BusinessObjects;
using PrefType = AppUtilities.pt;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// The class also implements IDisposable explicitly, so the Dispose(bool) override below can
    /// route control disposal into the cleanup that detaches handlers and releases the combo data
    /// sources.
    /// </summary>
    internal sealed class DataItemPanel : Panel, IDisposable
    {
        /// <summary>
        /// The scrolling container whose client width sets this panel's width, in the constructor
        /// and in Resize.
        /// </summary>
        private readonly Panel _HostPanel;
        /// <summary>
        /// The main form: it raises connection state changes, reports whether a project save is in
        /// progress, and opens the cross reference view.
        /// </summary>
        private readonly FrmMain _Host;
        /// <summary>
        /// Supplies the data item view for _Type that the grid binds to, and the subtype table that
        /// feeds the combo columns.
        /// </summary>
        private readonly Project _Project;
        /// <summary>
        /// This panel's position among its siblings, passed back through _PanelManager after every
        /// expand or collapse.
        /// </summary>
        private readonly int _Index;
        /// <summary>
        /// Chooses which type-specific columns the constructor builds and which combo data source
        /// Dispose releases.
        /// </summary>
        private readonly DITypes _Type;
        /// <summary>
        /// Called with _Index after each toggle, so the owner can rearrange the panels around the
        /// new height.
        /// </summary>
        private readonly DataItemsPanelManager _PanelManager;

        /// <summary>
        /// Wraps the project's view for _Type; Dispose sets it to null, and Resize checks for that.
        /// </summary>
        private BindingSource _BS;
        /// <summary>
        /// Assigned only for TimerCounters: it holds the subtype table's schema and four copied
        /// rows, three of them with relabelled descriptions, and Dispose releases it.
        /// </summary>
        private readonly DataTable _TimerSubTypeDT;
        /// <summary>
        /// Set only for NVOutputs, so Dispose can find that combo column and dispose the DataView
        /// the constructor created for it.
        /// </summary>
        private readonly int _OutputTypeComboColumn;
        /// <summary>
        /// Set only for VirtualRegisters, for the same disposal in Dispose.
        /// </summary>
        private readonly int _RegisterTypeComboColumn;
        /// <summary>
        /// Fixed to false in the constructor, so none of the initial value column blocks below adds
        /// a column.
        /// </summary>
        private readonly bool _ShowInitialValueColumn;
        private readonly bool _ShowRetentiveColumn;
        /// <summary>
        /// True only when the Expansion1 module's HardwareID is 2; it turns on the Points_to_Log
        /// checkbox column for most types.
        /// </summary>
        private readonly bool _ShowLogColumn;

        /// <summary>
        /// Height of the header strip: the measured line height of "W" plus 14 pixels, so a
        /// 16-pixel font line gives 30.
        /// </summary>
        private readonly int _CollapsedHeight;
        /// <summary>
        /// Zero until Resize runs; CollapseButtonClick uses it as the panel height on expand.
        /// </summary>
        private int _ExpandedHeight;
        /// <summary>
        /// Starts as Collapsed and is changed only by CollapseButtonClick.
        /// </summary>
        private DataItemPanelStates _PanelState;
        /// <summary>
        /// Static, so every panel writes the same field; each constructor stores 1 here, because
        /// the link column always takes index 0 and the Logical ID column comes next.
        /// </summary>
        public static Int32 LogicalIDColumn;

        /// <summary>
        /// Set true after CheckGridValue shows a cell error or after a collapse is refused with an
        /// error summary; cleared at each cell end edit, and also exposed through ErrorShowed.
        /// </summary>
        private bool _ErrorShowed;

        /// <summary>
        /// container.Parent must be a FrmDataItemEditor, because its image list is taken for the
        /// toggle button; dataType must be one of the types the column switch handles, or the
        /// constructor throws.
        /// </summary>
        public DataItemPanel(Panel container, FrmMain host, Project project, int index, DITypes dataType, DataItemsPanelManager panelManager)
        {
            //Read-only field
            _HostPanel = container;
            _Host = host;
            _Project = project;
            _Index = index;
            _Type = dataType;
            _PanelManager = panelManager;

            // A new panel always starts collapsed, with only the header strip showing.
            _PanelState = DataItemPanelStates.Collapsed;
            _ErrorShowed = false;

            _ShowInitialValueColumn = false;
            _ShowRetentiveColumn = _Project.Configuration.BaseSupportsRetentive;
            // The module list is indexed directly by ModuleTypes.Expansion1, so the configuration
            // must hold an entry for it.
            _ShowLogColumn = _Project.Configuration.ModuleConfigList[ModuleTypes.Expansion1].HardwareID == 2;

            //Panel gets sized *before* DataItemPanelLoad is called
            //(needed when adding/sizing/spacing the panels)
            Int32 DataPanelWidth = container.ClientRectangle.Width - (System.Convert.ToInt32(Win32API.GetSystemMetrics(SM_TYPES.SM_CXVSCROLL)) + 2);

            //Clear existing configuration
            {
            // The panel itself is visible and enabled at once; the grid inside it stays hidden
            // until the first expand.
            Visible = true;
            Enabled = true;
            AutoScroll = false;
            }

            //Set default preferences
            {
            // The prefix is set first, before every Font and Color lookup in this constructor;
            // SetPreferences repeats the same order.
            App.Preferences[PrefType.Forms].Prefix = @"Nano.DataItemEditor";
            Font = App.Preferences[PrefType.Forms].Font(@"HeaderFont");
            ForeColor = App.Preferences[PrefType.Forms].Color(@"HeaderFontColor");
            BackColor = App.Preferences[PrefType.Forms].Color(@"BackColor");
            }

            //Perform text measuring of buttons
            Size ButtonSize = new Size();
            {
            SizeF StringSize;
            Int32 TheSize;
            // A Graphics object for this panel's handle is used only to measure text and is
            // released by the using block.
            using (Graphics gr = Graphics.FromHwnd(Handle))
                {
                // The collapsed height uses the panel's header font as it was just set from
                // preferences, so a larger header font gives a taller strip.
                _CollapsedHeight = (Int32)(gr.MeasureString(@"W", Font).Height + 14);
                using (Font FontBold = new Font(Font, FontStyle.Bold))
                    {
                    StringSize = gr.MeasureString(Nano_Resources.DataItemEditor_OpenPanelButton, FontBold);
                    // Choose whether to use width or height, use which ever is larger.. Typically it will be the height.
                    TheSize = System.Convert.ToInt32(Math.Max(StringSize.Width, StringSize.Height)) + 4;
                    ButtonSize.Width = TheSize;
                    ButtonSize.Height = TheSize;
                    }
                }
            // Only the height is fixed here; the current Width is kept until Resize sets it from
            // the host panel.
            Size = new Size(Width, _CollapsedHeight);
            }

            //Create objects
            Panel panel1 = new Panel();

            Button button1 = new Button();

            Label label1 = new Label();

            Splitter splitter1 = new Splitter();

            DataGridView dataGrid1 = new DataGridView();

            //Size them
            {
            panel1.Name = @"Panel1";
            panel1.Location = new Point(2, 2);
            // The header strip is docked to the top, so it keeps the full panel width.
            panel1.Size = new Size(DataPanelWidth, _CollapsedHeight);
            panel1.Dock = DockStyle.Top;
            panel1.TabStop = false;
            panel1.BackColor = App.Preferences[PrefType.Forms].Color(@"BackColor");
            // The paint handler draws the separator line under the header, but only while the
            // panel is collapsed.
            panel1.Paint += CollapsedPanelPaint;
            }

            {
            button1.Name = @"Button1";
            button1.Size = new Size(21, 21);
            button1.FlatStyle = FlatStyle.Flat;
            button1.FlatAppearance.BorderSize = 0;
            button1.FlatAppearance.CheckedBackColor = Color.Transparent;
            button1.FlatAppearance.MouseDownBackColor = Color.Transparent;
            button1.FlatAppearance.MouseOverBackColor = Color.Transparent;
            button1.Cursor = Cursors.Hand;
            // The cast throws if the container's parent is any other form type.
            button1.ImageList = ((FrmDataItemEditor) container.Parent).PanelStateImageList;
            // "Expand" is shown while collapsed; CollapseButtonClick swaps this key to "Collapse"
            // and back.
            button1.ImageKey = "Expand";
            button1.ImageAlign = ContentAlignment.MiddleCenter;
            button1.Font = new Font(Font, FontStyle.Bold);
            button1.Padding = new Padding(0);
            button1.TextAlign = ContentAlignment.TopCenter;
            button1.Location = new Point(2, 2);
            button1.Visible = true;
            button1.Enabled = true;
            button1.TabStop = true;
            // A click runs the same toggle that the State setter triggers.
            button1.Click += CollapseButtonClick;
            }

            {
            label1.Name = @"Label1";
            // The caption starts at x = 30, to the right of the 21-pixel button placed at x = 2,
            // and is 40 pixels narrower than the host panel.
            label1.Size = new Size(_HostPanel.Width - 40, _CollapsedHeight - 6);
            label1.Location = new Point(30, 4);
            label1.Visible = true;
            label1.Enabled = true;
            label1.Font = App.Preferences[PrefType.Forms].Font(@"HeaderFont");
            label1.ForeColor = App.Preferences[PrefType.Forms].Color(@"HeaderFontColor");
            label1.BackColor = App.Preferences[PrefType.Forms].Color(@"BackColor");
    
            // Two types get an extra note after their localized name; every other type shows only
            // the name.
            switch (dataType)
              {
              case DITypes.VirtualRegisters:
                  label1.Text = App.DINameLocalized[_Type] + "   * System registers (hours, minutes, etc.) begin at R-64.";
                  break;
              case DITypes.Markers:
                  label1.Text = App.DINameLocalized[_Type] + " (and VEX Motors)";
                  break;
              default:
                  label1.Text = App.DINameLocalized[_Type];
                  break;
              }
            }

            // The button becomes Controls[0] and the caption Controls[1] of the header panel;
            // SetPreferences and CollapseButtonClick reach them by these positions.
            panel1.Controls.AddRange(new Control[] {button1, label1});

            {
            splitter1.Name = @"Splitter1";
            splitter1.Dock = DockStyle.Top;
            splitter1.TabStop = false;
            }

            {
            dataGrid1.Name = @"DataGrid1";
            dataGrid1.Location = new Point(2, label1.Height + 5);
            // The grid stays hidden and disabled until the first expand makes it visible.
            dataGrid1.Visible = false;
            dataGrid1.Enabled = false;

            //This will setup the content in the grid
            dataGrid1.ForeColor = App.Preferences[PrefType.Forms].Color(@"GridFontColor");
            dataGrid1.BackgroundColor = App.Preferences[PrefType.Forms].Color(@"GridBackColor");
            dataGrid1.AllowUserToAddRows = false;
            dataGrid1.RowHeadersVisible = false;
            dataGrid1.AllowUserToDeleteRows = false;
            dataGrid1.AllowUserToResizeRows = false;
            dataGrid1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Editing starts only on F2, which is why DataItemGridCellEnter sends F2, or F4 for
            // combo cells, whenever a cell is entered.
            dataGrid1.EditMode = DataGridViewEditMode.EditOnF2;
            dataGrid1.StandardTab = false;
            dataGrid1.BorderStyle = BorderStyle.None;
            dataGrid1.MultiSelect = false;
            dataGrid1.AutoGenerateColumns = false;
            dataGrid1.Dock = DockStyle.Fill;
            dataGrid1.ShowCellToolTips = false;
            dataGrid1.ScrollBars = ScrollBars.Both;
            dataGrid1.EnableHeadersVisualStyles = false;

            //Attach event handler
            dataGrid1.CellEnter += DataItemGridCellEnter;
            // CellEndEdit, not CellValidated, drives the error check in DataItemGridCellValidated.
            dataGrid1.CellEndEdit += DataItemGridCellValidated;
            dataGrid1.CellContentClick += DataItemGridCellContentClicked;
            dataGrid1.DataError += DataItemGridDataError;
            // Each newly bound row is coloured and locked according to its item's attributes.
            dataGrid1.RowsAdded += DataItemGridRowsAdded;
            // Parsing and formatting convert only the Points_to_Log checkbox and the combo and
            // link displays; other cells use the grid's defaults.
            dataGrid1.CellParsing += DataItemGridCellParsing;
            dataGrid1.CellFormatting += DataItemGridCellFormatting;
            // The subscription to the host's connection event is removed again in
            // IDisposable.Dispose.
            _Host.ConnectionStateChangeEvent += FrmDataItemEditorConnectionStateChangeEvent;

            // While the application is online the whole grid opens read-only; the connection
            // handler keeps this in step afterwards.
            if (App.OnLine
              )
              {
              dataGrid1.ReadOnly = true;
              }

            // Mono's BindingSource clears the view's RowFilter when it takes the view (.NET keeps
            // it), and the project shares that view, so the filter is given back through it.
            string rowFilter = _Project.DataItemView(_Type).RowFilter;
            _BS = new BindingSource{DataSource = _Project.DataItemView(_Type)};
            _BS.Filter = rowFilter;
            dataGrid1.DataSource = _BS;
            // The starting grid height reserves two header heights beyond the row count, plus a
            // horizontal scrollbar; 10 rows with 23-pixel headers and a 17-pixel scrollbar give 12
            // * 23 + 2 + 17 = 295.
            dataGrid1.Size = new Size(DataPanelWidth, ((_BS.Count + 2) * dataGrid1.ColumnHeadersHeight) + 2 + Win32API.GetSystemMetrics(SM_TYPES.SM_CYHSCROLL));
            }

            //Add item to the container control
            {
            // The order of these three Add calls fixes Controls[0] as the grid, Controls[1] as the
            // splitter and Controls[2] as the header panel, and every later Controls[n] cast
            // depends on it; docking then places the header at the top, the splitter under it and
            // the grid in the rest.
            Controls.Add(dataGrid1);
            Controls.Add(splitter1);
            Controls.Add(panel1);
            }

            //Set grid column default cell styles
            //Fine format right value column
            {
            // These defaults cover every cell; RowsAdded then overrides the row colours with
            // per-row styles.
            dataGrid1.DefaultCellStyle.ForeColor = App.Preferences[PrefType.Forms].Color(@"GridFontColor");
            dataGrid1.DefaultCellStyle.BackColor = App.Preferences[PrefType.Forms].Color(@"GridBackColor");
            dataGrid1.DefaultCellStyle.Font = App.Preferences[PrefType.Forms].Font(@"GridFont");

            // Header styles take effect because EnableHeadersVisualStyles was turned off above.
            dataGrid1.ColumnHeadersDefaultCellStyle.ForeColor = App.Preferences[PrefType.Forms].Color(@"GridHeaderFontColor");
            dataGrid1.ColumnHeadersDefaultCellStyle.BackColor = App.Preferences[PrefType.Forms].Color(@"GridHeaderBackColor");
            dataGrid1.ColumnHeadersDefaultCellStyle.Font = App.Preferences[PrefType.Forms].Font(@"GridHeaderFont");
            }

            //Add columns
            Int32 ColumnIndex = 0;
            // Tracks the most recent text column; after the switch it decides whether that
            // column's value type becomes Int32.
            DataGridViewTextBoxColumn LastTextColumn;

            //Cross Reference index is 0 (triggered event Nano_frmProject)
            {
            //Add & declare
            dataGrid1.Columns.Add(new DataGridViewLinkColumn());
            }

            {
            //Edit
            //Manual binding
            DataGridViewLinkColumn linkCol = (DataGridViewLinkColumn) dataGrid1.Columns[ColumnIndex];
            // The Name doubles as the match key in DataItemGridCellContentClicked, so it must stay
            // equal to the button resource text.
            linkCol.Name = Nano_Resources.DataItemEditor_CrossReference_Button;
            linkCol.Text = Nano_Resources.DataItemEditor_CrossReference_Button;
            linkCol.HeaderText = Nano_Resources.DataItemEditor_CrossReference_Button;
            // The column has no DataPropertyName, so every row shows the column's Text as its
            // link.
            linkCol.UseColumnTextForLinkValue = true;
            linkCol.LinkBehavior = LinkBehavior.HoverUnderline;
            linkCol.TrackVisitedState = true;
            linkCol.UseColumnTextForLinkValue = true;
            //Global
            linkCol.DisplayIndex = ColumnIndex;
            linkCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            ColumnIndex++;
            }

            //Add
            dataGrid1.Columns.Add(new DataGridViewTextBoxColumn());

            {
            //Edit
            DataGridViewTextBoxColumn col = (DataGridViewTextBoxColumn) dataGrid1.Columns[ColumnIndex];
            col.HeaderText = Nano_Resources.DataItemEditor_LogicalID_Column_Header;
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // Bound to Logical_ID and read-only; the cross reference link and the generic data
            // error message read this column's cell.
            col.DataPropertyName = @"Logical_ID";
            col.DisplayIndex = ColumnIndex;
            col.ReadOnly = true;
            col.ValueType = typeof(String);
            col.SortMode = DataGridViewColumnSortMode.NotSortable;

            //Set column index used for identifing ID value when user
            //presses the Cross Reference button
            LogicalIDColumn = ColumnIndex;

            ColumnIndex++;
            }

            //Add
            dataGrid1.Columns.Add(new DataGridViewTextBoxColumn());

            {
            //Edit
            DataGridViewTextBoxColumn col = (DataGridViewTextBoxColumn) dataGrid1.Columns[ColumnIndex];
            col.HeaderText = Nano_Resources.DataItemEditor_TagName_Column_Header;
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // Fixed at 250 pixels, and input is limited to 30 characters.
            col.Width = 250;
            col.DataPropertyName = @"Tag_Name";
            col.MaxInputLength = 30;
            col.DisplayIndex = ColumnIndex;
            col.ValueType = typeof(String);
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Tag_Name is the starting LastTextColumn; for types that add no later text column it
            // stays so, and the Int32 check after the switch does not match it.
            LastTextColumn = col;
            ColumnIndex++;
            }

            // Each case adds its type's columns in display order; every Points_to_Log column is
            // bound to Attributes but typed Boolean, and the parsing and formatting handlers
            // convert between the two.
            switch (dataType)
              {
              //BOOL
              case DITypes.DIINPUT:
                  // DIINPUT gets only the optional log column.
                  if (_ShowLogColumn
                    )
                    {
                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());

                    //Edit
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_PointsToLog_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Attributes";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);
                    // The parsing and formatting handlers find this column by this exact Name.
                    col.Name = @"Points_to_Log";
                    ColumnIndex++;
                    }
                  break;
              // DIAOUT also gets only the optional log column.
              case DITypes.DIAOUT:
                  if (_ShowLogColumn
                    )
                    {
                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());

                    //Edit
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_PointsToLog_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Attributes";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);
                    col.Name = @"Points_to_Log";
                    ColumnIndex++;
                    }
                  break;
              // DIFKEY and Markers share one block: optional log, optional retentive, and the
              // initial value column, which is never built because its flag is false.
              case DITypes.DIFKEY:
              case DITypes.Markers:
                  if (_ShowLogColumn
                    )
                    {
                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());

                    //Edit
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_PointsToLog_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Attributes";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);
                    col.Name = @"Points_to_Log";
                    ColumnIndex++;
                    }

                  // The retentive checkbox is bound to the Retentive field and appears only when
                  // the base configuration supports it.
                  if (_ShowRetentiveColumn
                    )
                    {
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_Retentive_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Retentive";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);
                    ColumnIndex++;
                    }

                  if (_ShowInitialValueColumn
                    )
                    {
                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());

                    //Edit
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_InitialValue_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Initial_Bool_Value";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);
                    LastTextColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                    ColumnIndex++;
                    }

                  break;

              //Output as well as NVRAM types of pulse, flash, off/on
              case DITypes.NVOutputs:
                  if (_ShowLogColumn
                    )
                    {
                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());

                    //Edit
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_PointsToLog_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Attributes";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);
                    col.Name = @"Points_to_Log";
                    ColumnIndex++;
                    }

                  if (_ShowRetentiveColumn
                    )
                    {
                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());

                    //Edit
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_Retentive_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Retentive";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);
                    ColumnIndex++;
                    }

                  if (_ShowInitialValueColumn
                    )
                    {
                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());
                    //Edit
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn)dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_InitialValue_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Initial_Bool_Value";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);
                    ColumnIndex++;
                    }

                  {
                  //Add
                  dataGrid1.Columns.Add(new DataGridViewComboBoxColumn());

                  //Edit
                  DataGridViewComboBoxColumn col = (DataGridViewComboBoxColumn) dataGrid1.Columns[ColumnIndex];
                  col.HeaderText = Nano_Resources.DataItemEditor_TimerType_Column_Header;
                  col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                  col.DisplayIndex = ColumnIndex;
                  // The filter string takes the form "ID=<a> OR ID=<b>", built from two subtype
                  // enum values converted to Int64, so the list offers just those two subtypes.
                  col.DataSource = new DataView(_Project.SubTypeDT, @"ID=" + Convert.ToInt64(DISubTypes.MSec).ToString() +
                                                            @" OR ID=" + Convert.ToInt64(DISubTypes.HrsMinSec).ToString(), String.Empty, DataViewRowState.CurrentRows);
                  col.DisplayMember = @"Description";
                  col.ValueMember = @"ID";
                  col.DataPropertyName = @"SubType_ID";
                  // The drop-down width is the measured width of the first subtype description in
                  // the full table plus 15 pixels, so SubTypeDT must hold at least one row, or
                  // Rows[0] throws.
                  using (Graphics gr = Graphics.FromHwnd(dataGrid1.Handle)) col.DropDownWidth = (Int32) gr.MeasureString(Convert.ToString(_Project.SubTypeDT.Rows[0][@"Description"]), dataGrid1.DefaultCellStyle.Font).Width + 15;
                  col.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                  // Recorded so Dispose can find this column and dispose the DataView assigned to
                  // it above.
                  _OutputTypeComboColumn = ColumnIndex;
                  ColumnIndex++;
                  //
                  //Add
                  dataGrid1.Columns.Add(new DataGridViewTextBoxColumn());

                  //Edit
                  DataGridViewTextBoxColumn col2 = (DataGridViewTextBoxColumn) dataGrid1.Columns[ColumnIndex];
                  col2.HeaderText = Nano_Resources.DataItemEditor_PulseFlash_Value_Column_Header;
                  col2.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                  // Bound to Initial_Value; because it becomes LastTextColumn, the check after the
                  // switch gives it the Int32 value type.
                  col2.DataPropertyName = @"Initial_Value";
                  col2.DisplayIndex = ColumnIndex;
                  col2.SortMode = DataGridViewColumnSortMode.NotSortable;
                  LastTextColumn = col2;
                  ColumnIndex++;
                  }

                  break;

              // DIAIN gets the optional log column and an initial value text column that its false
              // flag keeps from being built.
              case DITypes.DIAIN:
                  if (_ShowLogColumn
                    )
                    {
                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());

                    //Edit
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_PointsToLog_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Attributes";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);
                    //
                    //This name must be explicitly set for event handlers to work correctly
                    col.Name = @"Points_to_Log";
                    ColumnIndex++;
                    }

                  if (_ShowInitialValueColumn
                    )
                    {
                    //Add
                    dataGrid1.Columns.Add(new DataGridViewTextBoxColumn());

                    //Edit
                    DataGridViewTextBoxColumn col = (DataGridViewTextBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_InitialValue_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Initial_Value";
                    col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    col.DisplayIndex = ColumnIndex;
                    LastTextColumn = col;

                    ColumnIndex++;
                    }

                  break;

              // TimerCounters adds the optional log and retentive checkboxes, then a type combo
              // backed by its own table and a preset value column, both always present.
              case DITypes.TimerCounters:
                  if (_ShowLogColumn
                    )
                    {
                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());

                    //Edit
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_PointsToLog_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Attributes";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);
                    col.Name = @"Points_to_Log";
                    ColumnIndex++;
                    }

                  if (_ShowRetentiveColumn
                    )
                    {
                    LastTextColumn.ValueType = typeof(String);

                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());

                    //Edit
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_Retentive_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Retentive";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);

                    ColumnIndex++;
                    }

                  //Add
                  dataGrid1.Columns.Add(new DataGridViewComboBoxColumn());

                  {
                  //Edit
                  DataGridViewComboBoxColumn col = (DataGridViewComboBoxColumn) dataGrid1.Columns[ColumnIndex];
                  col.HeaderText = Nano_Resources.DataItemEditor_TimerType_Column_Header;
                  col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                  col.DisplayIndex = ColumnIndex;

                  //Create new subtype table using entries from Subtype Table.
                  _TimerSubTypeDT = _Project.SubTypeDT.Clone();
                  //
                  using (DataView dView = new DataView(_Project.SubTypeDT, @"ID=" + Convert.ToInt64(DISubTypes.OnOff).ToString() +
                                                                     @" OR ID=" + Convert.ToInt64(DISubTypes.Integer).ToString() +
                                                                     @" OR ID=" + Convert.ToInt64(DISubTypes.Seconds).ToString() +
                                                                     @" OR ID=" + Convert.ToInt64(DISubTypes.HMS).ToString(), String.Empty, DataViewRowState.CurrentRows))
                      {
                      // Each matching row becomes a new row with the same ID; only the description
                      // is replaced.
                      foreach (DataRowView drView in dView)
                          {
                          DataRow dRow = _TimerSubTypeDT.NewRow();
                          //
                          dRow[@"ID"] = drView[@"ID"];
                          // The ID goes through Int64 and then Int32 to the enum; the view's
                          // filter limits the rows to the four cases below.
                          switch ((DISubTypes)(Int32)(Convert.ToInt64(drView[@"ID"])))
                              {
                              case DISubTypes.OnOff:
                                  dRow[@"Description"] = drView[@"Description"];
                                  break;
                              case DISubTypes.Integer:
                                  dRow[@"Description"] = Nano_Resources.DataItemEditor_TimerCounterInteger;
                                  break;
                              case DISubTypes.Seconds:
                                  dRow[@"Description"] = Nano_Resources.DataItemEditor_TimerCounterSeconds;
                                  break;
                              case DISubTypes.HMS:
                                  dRow[@"Description"] = Nano_Resources.DataItemEditor_TimerCounterHMS;
                                  break;
                              }
                          //
                          _TimerSubTypeDT.Rows.Add(dRow);
                        //
                      }
                      //
                      col.DataSource = _TimerSubTypeDT;
                      col.DisplayMember = @"Description";
                      col.ValueMember = @"ID";
                      col.DataPropertyName = @"SubType_ID";
                      using (Graphics gr = Graphics.FromHwnd(dataGrid1.Handle)) col.DropDownWidth = (Int32) gr.MeasureString(Convert.ToString(_Project.SubTypeDT.Rows[0][@"Description"]), dataGrid1.DefaultCellStyle.Font).Width + 15;
                      col.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                      // This column's index is not recorded, because Dispose reaches its data
                      // source through _TimerSubTypeDT.
                      ColumnIndex++;
                      }
                  }

                  //Add
                  dataGrid1.Columns.Add(new DataGridViewTextBoxColumn());

                  {
                  //Edit
                  DataGridViewTextBoxColumn col = (DataGridViewTextBoxColumn) dataGrid1.Columns[ColumnIndex];
                  col.HeaderText = Nano_Resources.DataItemEditor_TimerPreset_Column_Header;
                  col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                  // The preset is bound to Initial_Value and becomes LastTextColumn, so it is
                  // typed Int32 after the switch.
                  col.DataPropertyName = @"Initial_Value";
                  col.SortMode = DataGridViewColumnSortMode.NotSortable;
                  col.DisplayIndex = ColumnIndex;
                  LastTextColumn = col;
                  ColumnIndex++;
                  }

                  break;

              // VirtualRegisters adds the optional log and retentive checkboxes, a seven-subtype
              // register type combo, and an initial value column that its false flag keeps from
              // being built.
              case DITypes.VirtualRegisters:

                  if (_ShowLogColumn
                    )
                    {
                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());

                    //Edit
                    DataGridViewCheckBoxColumn col = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col.HeaderText = Nano_Resources.DataItemEditor_PointsToLog_Column_Header;
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col.DataPropertyName = @"Attributes";
                    col.DisplayIndex = ColumnIndex;
                    col.ValueType = typeof(Boolean);
                    col.Name = @"Points_to_Log";
                    ColumnIndex++;
                    }

                  if (_ShowRetentiveColumn
                    )
                    {
                    LastTextColumn.ValueType = typeof(String);

                    //Add
                    dataGrid1.Columns.Add(new DataGridViewCheckBoxColumn());

                    //Edit
                    DataGridViewCheckBoxColumn col2 = (DataGridViewCheckBoxColumn) dataGrid1.Columns[ColumnIndex];
                    col2.HeaderText = Nano_Resources.DataItemEditor_Retentive_Column_Header;
                    col2.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    col2.DataPropertyName = @"Retentive";
                    col2.DisplayIndex = ColumnIndex;

                    ColumnIndex++;
                    }

                  {
                  //Add
                  dataGrid1.Columns.Add(new DataGridViewComboBoxColumn());

                  //Edit
                  DataGridViewComboBoxColumn col = (DataGridViewComboBoxColumn) dataGrid1.Columns[ColumnIndex];
                  col.HeaderText = Nano_Resources.DataItemEditor_TimerType_Column_Header;
                  col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                  col.DisplayIndex = ColumnIndex;
                  // The filter joins seven subtype IDs with OR, in the same way as the two-subtype
                  // filter above.
                  col.DataSource = new DataView(_Project.SubTypeDT, @"ID=" + Convert.ToInt64(DISubTypes.OnOff).ToString() +
                                                            @" OR ID=" + Convert.ToInt64(DISubTypes.Integer).ToString() +
                                                            @" OR ID=" + Convert.ToInt64(DISubTypes.Date).ToString() +
                                                            @" OR ID=" + Convert.ToInt64(DISubTypes.Time).ToString() +
                                                            @" OR ID=" + Convert.ToInt64(DISubTypes.DayOfWeek).ToString() +
                                                            @" OR ID=" + Convert.ToInt64(DISubTypes.HMS).ToString() +
                                                            @" OR ID=" + Convert.ToInt64(DISubTypes.Seconds).ToString(), String.Empty, DataViewRowState.CurrentRows);
                  col.DisplayMember = @"Description";
                  col.ValueMember = @"ID";
                  col.DataPropertyName = @"SubType_ID";
                  using (Graphics gr = Graphics.FromHwnd(dataGrid1.Handle))
                      col.DropDownWidth = (Int32) gr.MeasureString(Convert.ToString(_Project.SubTypeDT.Rows[0][@"Description"]), dataGrid1.DefaultCellStyle.Font).Width + 15;
                  col.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                  // Recorded so Dispose can dispose this column's DataView.
                  _RegisterTypeComboColumn = ColumnIndex;
                  ColumnIndex++;
                  }

                  if (_ShowInitialValueColumn)
                      {
                      //Add
                      dataGrid1.Columns.Add(new DataGridViewTextBoxColumn());
                      //Edit
                      DataGridViewTextBoxColumn col = (DataGridViewTextBoxColumn)dataGrid1.Columns[ColumnIndex];
                      col.HeaderText = Nano_Resources.DataItemEditor_InitialValue_Column_Header;
                      col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                      col.DataPropertyName = @"Initial_Value";
                      col.SortMode = DataGridViewColumnSortMode.NotSortable;
                      col.DisplayIndex = ColumnIndex;
                      LastTextColumn = col;

                      ColumnIndex++;
                      }
                  break;

              //Unused ATM
              case DITypes.DIMESSAGE:
                  break;
              // DIHSC shows its subtype in a read-only combo listing the whole subtype table;
              // DisplayStyle Nothing draws no drop-down button.
              case DITypes.DIHSC:
                  //Add
                  dataGrid1.Columns.Add(new DataGridViewComboBoxColumn());

                  //Edit
                  DataGridViewComboBoxColumn col1 = (DataGridViewComboBoxColumn) dataGrid1.Columns[ColumnIndex];
                  col1.HeaderText = Nano_Resources.DataItemEditor_TimerType_Column_Header;
                  col1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                  col1.ReadOnly = true;
                  col1.DisplayIndex = ColumnIndex;
                  col1.DataSource = new DataView(_Project.SubTypeDT);
                  col1.DisplayMember = @"Description";
                  col1.ValueMember = @"ID";
                  col1.DataPropertyName = @"SubType_ID";
                  using (Graphics gr = Graphics.FromHwnd(dataGrid1.Handle))
                      col1.DropDownWidth = (Int32) gr.MeasureString(Convert.ToString(_Project.SubTypeDT.Rows[0][@"Description"]), dataGrid1.DefaultCellStyle.Font).Width + 15;
                  col1.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                  ColumnIndex++;

                  break;

              // Any type without a case stops construction here, before the description column is
              // added.
              default:
                  throw new Exception(@"FrmDataItemEditor.DataItemPanel - Unhandled DITypes passed");
              }

            // After the switch this matches only when the last text column added is bound to
            // Initial_Value, which happens for NVOutputs and TimerCounters; that cell then parses
            // as Int32, and text such as "12a" reaches DataItemGridDataError.
            if (LastTextColumn.DataPropertyName == @"Initial_Value")
              LastTextColumn.ValueType = typeof(Int32);

            //Add
            dataGrid1.Columns.Add(new DataGridViewTextBoxColumn());

            {
            //Edit
            DataGridViewTextBoxColumn col = (DataGridViewTextBoxColumn) dataGrid1.Columns[ColumnIndex];
            col.HeaderText = Nano_Resources.DataItemEditor_Description_Column_Header;
            // Fill mode gives the description column whatever width the other columns leave.
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            col.DataPropertyName = @"Description";
            col.DisplayIndex = ColumnIndex;
            col.ValueType = typeof(String);
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            // The description column is always the last column, whatever the type.
            ColumnIndex++;

            //Final resize of the grid
            // No AutoSize: the grid fills its parent (Dock), where .NET ignores AutoSize and Mono
            // lays the grid out again on every paint.
            dataGrid1.Refresh();
            }
        }

        /// <summary>
        /// The setter acts only when the requested state differs from the current one, so setting
        /// the same state does not call the manager; a collapse request can still leave the panel
        /// expanded if rows hold errors.
        /// </summary>
        public DataItemPanelStates State
          {
          get
            {
            return _PanelState;
            }
          set
            {
            switch (value)
              {
              case DataItemPanelStates.Collapsed:
                  {
                  //Click the button
                  if (_PanelState == DataItemPanelStates.Expanded) CollapseButtonClick(this, new EventArgs());
                  break;
                  }
              case DataItemPanelStates.Expanded:
                  {
                  //Click the button
                  if (_PanelState == DataItemPanelStates.Collapsed) CollapseButtonClick(this, new EventArgs());
                  break;
                  }
              }
            }
          }

        /// <summary>
        /// The item type this panel was built for.
        /// </summary>
        public DITypes Type => _Type;

        /// <summary>
        /// Reads and writes the binding source's filter, which narrows the rows the grid shows.
        /// </summary>
        public string Filter
        {
            get { return _BS.Filter; }
            set { _BS.Filter = value; }
        }

        /// <summary>
        /// Gives callers direct access to the binding source the grid is bound to.
        /// </summary>
        public BindingSource Bindings => _BS;

        /// <summary>
        /// Lets the owner read or reset the flag that CheckGridValue and the collapse check set.
        /// </summary>
        public bool ErrorShowed{
            get { return _ErrorShowed; }
            set { _ErrorShowed = value; }
        }

        /// <summary>
        /// Recomputes the widths and the expanded height from the host panel and the current rows;
        /// it must run before the first expand, since _ExpandedHeight is zero until then.
        /// </summary>
        public void Resize()
          {
          // Returns without changes once Dispose has cleared the binding source.
          if (_BS == null) return;
  
          // The width leaves room for the host's vertical scrollbar plus 2 pixels; a 600-pixel
          // client with a 17-pixel scrollbar gives 581.
          Int32 DataPanelWidth = _HostPanel.ClientRectangle.Width - (System.Convert.ToInt32(Win32API.GetSystemMetrics(SM_TYPES.SM_CXVSCROLL)) + 2);

          Width = DataPanelWidth;

          //The grid must be shrank until it fits back into visible region

          DataGridView grid = (DataGridView) Controls[0];
          // At most 20 rows are counted: 35 rows give 20, and 5 rows give 5.
          int RowsToDisplay = _BS.Count < 20 ? _BS.Count : 20;
          int nTotalRowHeight = 0;
          // The real row heights are summed, so rows taller than the default are included.
          for (int i = 0; i < RowsToDisplay; i++) nTotalRowHeight += grid.Rows[i].Height;
          nTotalRowHeight += grid.ColumnHeadersHeight * 3; //Position question, error and display rows
          // With 5 rows of 22 pixels and 23-pixel headers, the grid becomes 5 * 22 + 3 * 23 = 179
          // pixels high.
          grid.Size = new Size(DataPanelWidth, nTotalRowHeight);

          // The expanded height adds the header strip and a horizontal scrollbar to the grid
          // height, so 30 + 179 + 17 = 226.
          _ExpandedHeight = _CollapsedHeight + grid.Height + Win32API.GetSystemMetrics(SM_TYPES.SM_CYHSCROLL);

          //These are the collapsed portion which should adjust based on the client size
          //(The controls[1] reference is the [non-intended] splitter)
          Controls[1].Width = DataPanelWidth;
          // Controls[2] is the header strip, and it is widened to match the panel.
          Controls[2].Width = DataPanelWidth;

          //Refresh
          Invalidate();
          }

        /// <summary>
        /// Reapplies the preference colours and fonts to the panel, the header caption, the
        /// splitter and the grid, using the same prefix as the constructor.
        /// </summary>
        public void SetPreferences()
        {
            //These settings control the Collapsing panel
            App.Preferences[PrefType.Forms].Prefix = @"Nano.DataItemEditor";
            Font = App.Preferences[PrefType.Forms].Font(@"HeaderFont");
            ForeColor = App.Preferences[PrefType.Forms].Color(@"HeaderFontColor");
            BackColor = App.Preferences[PrefType.Forms].Color(@"BackColor");

            // Controls[2].Controls[1] is the caption label inside the header strip.
            Controls[2].Controls[1].Font = App.Preferences[PrefType.Forms].Font(@"HeaderFont");
            Controls[2].Controls[1].ForeColor = App.Preferences[PrefType.Forms].Color(@"HeaderFontColor");
            Controls[2].Controls[1].BackColor = App.Preferences[PrefType.Forms].Color(@"BackColor");

            // Controls[1] is the splitter.
            Controls[1].ForeColor = App.Preferences[PrefType.Forms].Color(@"GridFontColor");

            //This will set the datagrid preferences

            //set grid column default cell styles
            //fine format right value column
            {
            ((DataGridView) Controls[0]).BackgroundColor = App.Preferences[PrefType.Forms].Color(@"GridBackColor");

            // DefaultCellStyle is taken by reference, so these assignments apply straight to the
            // grid.
            DataGridViewCellStyle dgvCellStyle = ((DataGridView) Controls[0]).DefaultCellStyle;
            dgvCellStyle.ForeColor = App.Preferences[PrefType.Forms].Color(@"GridFontColor");
            dgvCellStyle.BackColor = App.Preferences[PrefType.Forms].Color(@"GridBackColor");
            dgvCellStyle.Font = App.Preferences[PrefType.Forms].Font(@"GridFont");

            dgvCellStyle = ((DataGridView) Controls[0]).ColumnHeadersDefaultCellStyle;
            dgvCellStyle.ForeColor = App.Preferences[PrefType.Forms].Color(@"GridHeaderFontColor");
            dgvCellStyle.BackColor = App.Preferences[PrefType.Forms].Color(@"GridHeaderBackColor");
            dgvCellStyle.Font = App.Preferences[PrefType.Forms].Font(@"GridHeaderFont");
            }
        }

        /// <summary>
        /// Collects the current cell's error and shows it at most once, clears errors it is told
        /// not to keep, and puts the cell back into edit mode so the user can correct it.
        /// </summary>
        private void CheckGridValue(DataGridView grid)
        {
            // The cell's own error text is tried first.
            string ErrorValue = grid.CurrentCell.ErrorText;
            // Mono gives a bound cell none of its row's column error, so that is read from the row.
            string column = grid.CurrentCell.OwningColumn.DataPropertyName;
            // The row's column error is used only when the cell has none and its column is bound;
            // the link column has an empty DataPropertyName and is skipped.
            if (ErrorValue.Length == 0 && column.Length > 0)
                ErrorValue = ((DataRowView) grid.CurrentRow.DataBoundItem).Row.GetColumnError(column);

            // When the flag is already set, it is cleared and no message is shown for this call.
            if (_ErrorShowed)
            {
                //Don't replay error message loop...
                _ErrorShowed = false;
            }
            else if (ErrorValue.Length > 0)
            {
                // The message shows the cell's value, its column header and the error text.
                MessageBox.Show(
                    string.Format(Nano_Resources.DataItemEditor_RowError,
                        grid.CurrentCell.Value, 
                        grid.Columns[grid.CurrentCell.ColumnIndex].HeaderText, 
                        ErrorValue),
                    Nano_Resources.MsgBox_DataItemEditor,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // The two "subtype not configured" errors are cleared from Initial_Value of the
                // binding source's current row once they have been shown.
                if (ErrorValue == Nano_Resources.DataItem_Number_SubTypeNotConfigured || ErrorValue == Nano_Resources.DataItem_Timer_SubTypeNotConfigured)
                {
                    ((DataRowView) _BS.Current).Row.SetColumnError(@"Initial_Value", String.Empty);
                }

                // A "subtype in use" error is cleared from SubType_ID and the caret is left alone;
                // every other error refocuses the grid and sends a Left key.
                if (ErrorValue == Nano_Resources.DataItem_SubTypeInUse)
                {
                    ((DataRowView) _BS.Current).Row.SetColumnError(@"SubType_ID", String.Empty);
                }
                else
                {
                    Controls[0].Focus();
                    SendKeys.Send(@"{LEFT}");
                }

                // BeginEdit(true) reopens the cell with its whole text selected.
                grid.BeginEdit(true);

                // Marks that a message was just shown.
                _ErrorShowed = true;

            }
        }

        /// <summary>
        /// Entering a combo cell sends F4 to open its list; any other cell gets F2, the key that
        /// starts editing under EditOnF2; the check compares the edit control's full type name as
        /// text.
        /// </summary>
        private static void DataItemGridCellEnter(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = (DataGridView) sender;

            if (grid[e.ColumnIndex, e.RowIndex].EditType != null && grid[e.ColumnIndex, e.RowIndex].EditType.ToString() ==
                @"System.Windows.Forms.DataGridViewComboBoxEditingControl")
                SendKeys.Send(@"{F4}");
            else
                SendKeys.Send(@"{F2}");
        }

        /// <summary>
        /// Runs on CellEndEdit: it clears the flag first, so CheckGridValue always reaches its
        /// error test.
        /// </summary>
        private void DataItemGridCellValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = (DataGridView) sender;

            //Do against the grid control...

            _ErrorShowed = false;

            //Check the grid value
            CheckGridValue(grid);
        }

        /// <summary>
        /// Only clicks on the cross reference link column in a data row (not the header, row -1)
        /// open the cross reference.
        /// </summary>
        private void DataItemGridCellContentClicked(object sender, DataGridViewCellEventArgs e)
        {
            if (((DataGridView) (Controls[0])).Columns[e.ColumnIndex].Name == Nano_Resources.DataItemEditor_CrossReference_Button && e.RowIndex != -1)
            {
                DataGridViewRow Row = ((DataGridView) sender).Rows[e.RowIndex];

                //Data_Items only have one cross Ref type
                _Host.ProjectInformationOpenForXref(Convert.ToString(Row.Cells[LogicalIDColumn].Value));
            }
        }

        /// <summary>
        /// Handles every grid data error itself: no exception is raised, saves pass silently, combo
        /// commits write the picked value, three value columns get specific messages, and anything
        /// else gets a generic one.
        /// </summary>
        private void DataItemGridDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Cancel keeps the edit in place, and ThrowException false stops the grid from raising
            // the exception.
            e.Cancel = true;
            e.ThrowException = false;

            DataGridView grid = (DataGridView) sender;

            // While the project is saving, errors are swallowed without any message.
            if (_Host.Project.SaveInProcess) return;

            // Mono commits a combo cell's display text, which the bound column can't take; the
            // value of the list row the user picked is written instead, and the edit ended (the cell
            // shows the written value).
            ComboBox comboBox = grid.EditingControl as ComboBox;
            // The Commit flag is tested bitwise, so any context that includes a commit with a
            // combo editor open takes this path.
            if (comboBox != null && (e.Context & DataGridViewDataErrorContexts.Commit) != 0)
            {
                ((DataRowView) grid.Rows[e.RowIndex].DataBoundItem)[grid.Columns[e.ColumnIndex].DataPropertyName] = comboBox.SelectedValue;
                grid.CancelEdit();
                return;
            }

            // This is an exact match of all three flags together; a context with fewer or more
            // flags falls through to the generic message.
            if (e.Context == (DataGridViewDataErrorContexts.Parsing | 
                              DataGridViewDataErrorContexts.Commit | 
                              DataGridViewDataErrorContexts.CurrentCellChange
                ))
            {
                //This is the only exception
                if (grid.CurrentCell.OwningColumn.HeaderText == Nano_Resources.DataItemEditor_PulseFlash_Value_Column_Header){
                    // The three specific messages are chosen by the column's header text.
                    MessageBox.Show(Nano_Resources.DataItemEditor_PulseValue_FormattingError, 
                        Nano_Resources.MsgBox_DataItemEditor, 
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                } else if (grid.CurrentCell.OwningColumn.HeaderText == Nano_Resources.DataItemEditor_TimerPreset_Column_Header){
                    MessageBox.Show(Nano_Resources.DataItemEditor_Preset_FormattingError,
                        Nano_Resources.MsgBox_DataItemEditor,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                } else if (grid.CurrentCell.OwningColumn.HeaderText == Nano_Resources.DataItemEditor_InitialValue_Column_Header){
                    // When the limits equal the full Int32 range, the message quotes only the
                    // maximum; otherwise it shows both configured bounds.
                    if (App.Max_IntValue == int.MaxValue && App.Min_IntValue == int.MinValue)
                    {
                        MessageBox.Show(
                            string.Format(Nano_Resources.DataItemEditor_InitialValue_FormattingError1, 
                                int.MaxValue),
                            Nano_Resources.MsgBox_DataItemEditor, 
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                    else
                    {
                        MessageBox.Show(
                            string.Format(Nano_Resources.DataItemEditor_InitialValue_FormattingError2, 
                                App.Min_IntValue, 
                                App.Max_IntValue),
                            Nano_Resources.MsgBox_DataItemEditor, 
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                    return;
                }
            }

            //Display helpful error box
            MessageBox.Show(
                string.Format(Nano_Resources.DataItemEditor_Unknown_FormattingError, 
                    e.RowIndex, 
                    e.ColumnIndex, 
                    grid[1, e.RowIndex].Value, 
                    grid[e.ColumnIndex, e.RowIndex].Value, 
                    e.Exception.Message),
                Nano_Resources.MsgBox_DataItemEditor, 
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Styles each new row by its item's attributes: system or read-only items are grey on
        /// snow, not-editable items are dark goldenrod on snow, and others are editable black on
        /// light grey.
        /// </summary>
        private void DataItemGridRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            DataGridView grid = (DataGridView) (Controls[0]);
            for (int i = 0; i < e.RowCount; i++)
            {
                // New rows occupy e.RowIndex through e.RowIndex + e.RowCount - 1.
                DataRowView drv = (DataRowView) grid.Rows[e.RowIndex + i].DataBoundItem;
                // A DataItem built over the bound row supplies the attribute checks.
                DataItem di = new DataItem(drv.Row);
                DataGridViewRow r = grid.Rows[e.RowIndex + i];
                if (di.IsAttributeSet(DIAttributes.SystemDI) || di.IsAttributeSet(DIAttributes.ReadOnly))
                {
                    r.ReadOnly = true;
                    r.DefaultCellStyle.BackColor = Color.Snow;
                    r.DefaultCellStyle.ForeColor = Color.Gray;
                }
                else if (di.IsAttributeSet(DIAttributes.NotEditable))
                {
                    r.ReadOnly = true;
                    r.DefaultCellStyle.BackColor = Color.Snow;
                    r.DefaultCellStyle.ForeColor = Color.DarkGoldenrod;
                }
                else
                {
                    r.ReadOnly = false;
                    r.DefaultCellStyle.BackColor = Color.FromArgb(255, 233, 233, 233);
                    r.DefaultCellStyle.ForeColor = Color.Black;
                }
            }
        }

        /// <summary>
        /// For the log checkbox, turns the ticked state into the row's Attributes value with the
        /// point-to-log bit set or cleared; ParsingApplied stops the grid from parsing the Boolean
        /// itself.
        /// </summary>
        private void DataItemGridCellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            if (((DataGridView) (Controls[0])).Columns[e.ColumnIndex].Name == @"Points_to_Log")
              {
              DataView dv = _Project.DataItemView(_Type);
              // The current attributes are read from the project's view at the grid's row index,
              // so the other bits in the value stay intact.
              UInt32 aAttributes = System.Convert.ToUInt32(dv[e.RowIndex][@"Attributes"]);

              if ((Boolean) e.Value)
                e.Value = App.SetPointToLog(aAttributes);
              else
                e.Value = App.ClearPointToLog(aAttributes);

              e.ParsingApplied = true;
              }
        }

        /// <summary>
        /// Supplies display text for the link column, for combo cells and for the log checkbox; all
        /// other cells keep their default formatting.
        /// </summary>
        private void DataItemGridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Mono's link cells do not take UseColumnTextForLinkValue from their column, so the
            // cross reference column's text is given here, as .NET shows it.
            DataGridViewLinkColumn linkCol = ((DataGridView) (Controls[0])).Columns[e.ColumnIndex] as DataGridViewLinkColumn;
            if (linkCol != null)
            {
                e.Value = linkCol.Text;
                e.FormattingApplied = true;
                return;
            }

            // Mono's combo cells show their raw value, so the text of the list row holding it is
            // given here.
            DataGridViewComboBoxColumn comboCol = ((DataGridView) (Controls[0])).Columns[e.ColumnIndex] as DataGridViewComboBoxColumn;
            if (comboCol != null && e.RowIndex >= 0)
            {
                // A list item matches only when its ID and the cell value are equal under Equals,
                // so both must be the same boxed type; if nothing matches, the raw value stays and
                // FormattingApplied stays false.
                foreach (DataRowView item in ((DataGridViewComboBoxCell) ((DataGridView) (Controls[0]))[e.ColumnIndex, e.RowIndex]).Items)
                {
                    if (!item[comboCol.ValueMember].Equals(e.Value)) continue;
                    e.Value = item[comboCol.DisplayMember];
                    e.FormattingApplied = true;
                }
                return;
            }

            // After the link and combo cases, only the log column is formatted.
            if (((DataGridView) (Controls[0])).Columns[e.ColumnIndex].Name != @"Points_to_Log") return;

            DataView dv = _Project.DataItemView(_Type);
            UInt32 aAttributes = System.Convert.ToUInt32(dv[e.RowIndex][@"Attributes"]);
    
            // The checkbox shows the point-to-log bit taken from the row's Attributes.
            e.Value = App.GetPointToLog(aAttributes);

            e.FormattingApplied = true;
        }

        /// <summary>
        /// Keeps the grid read-only while online, matching the constructor's own check.
        /// </summary>
        private void FrmDataItemEditorConnectionStateChangeEvent(object obj, FrmMain.NanoConnectEventArgs e)
        {
            ((DataGridView) (Controls[0])).ReadOnly = App.OnLine;
        }

        /// <summary>
        /// The separator is drawn 2 pixels above the bottom of the header, across the header
        /// strip's width.
        /// </summary>
        private void CollapsedPanelPaint(object sender, PaintEventArgs e)
        {
            if (_PanelState == DataItemPanelStates.Collapsed)
                e.Graphics.DrawLine(SystemPens.GradientActiveCaption, 0, _CollapsedHeight - 2, Controls[2].Width, _CollapsedHeight - 2);
        }

        /// <summary>
        /// Expands by showing the grid at _ExpandedHeight; collapses only if no row of the view has
        /// column errors, and otherwise lists the errors and stays open; the manager is told only
        /// after a real state change.
        /// </summary>
        private void CollapseButtonClick(object sender, EventArgs e)
        {
            switch (_PanelState)
            {
                case DataItemPanelStates.Collapsed:
                    { //and visible
                        _PanelState = DataItemPanelStates.Expanded;
                        // The height comes from _ExpandedHeight, set in Resize.
                        Height = _ExpandedHeight;

                        // Controls[0] is the grid, which is shown and enabled together with the
                        // height change.
                        Controls[0].Visible = true;
                        Controls[0].Enabled = true;
                        ((Button) (Controls[2].Controls[0])).ImageKey = @"Collapse";

                        break;
                    }
                case DataItemPanelStates.Expanded:
                    { //and visible
                        // Starts the summary with a newline, so each error lands on its own line.
                        Boolean PossibleErrors = false;
                        StringBuilder ErrorString = new StringBuilder(Environment.NewLine);

                        // Every row of the project's view for this type is checked, not only the
                        // row being edited.
                        foreach (DataRowView drv in _Project.DataItemView(_Type))
                        {
                            DataRow dr = drv.Row;
                            //Check if it was possibleiy in error
                            if (dr.HasErrors)
                              {
                              //Yes, then find out which column(s) have the error
                              DataColumn[] dcErrorList = dr.GetColumnsInError();
                              // The loop runs while the index is at most the array's upper bound,
                              // so each column in error is visited once.
                              for (Int32 dcErrorLoop = 0;!(dcErrorLoop > dcErrorList.GetUpperBound(0)); dcErrorLoop++)
                                {
                                //Use above column[] name to find in the grid the column
                                //And provide matching error string...
                                ErrorString.Append(String.Format(Nano_Resources.DataItemEditor_RowError, dr[@"Logical_ID"], ColumnHeader(dcErrorList[dcErrorLoop].ColumnName), dr.GetColumnError(dcErrorList[dcErrorLoop])));
                                ErrorString.Append(Environment.NewLine);

                                PossibleErrors = true;
                                }
                              }
                        }

                        // When errors are found, the summary is shown, the flag is set, and the
                        // method returns early: the panel stays expanded and the manager is not
                        // called.
                        if (PossibleErrors)
                        {
                            MessageBox.Show(
                                String.Format(Nano_Resources.DataItemEditor_ErrorSummary, ErrorString), 
                                Nano_Resources.MsgBox_DataItemEditor, 
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                            _ErrorShowed = true;
                            return;
                        }

                        // With no errors, the grid is hidden and the panel shrinks back to the
                        // header strip.
                        _PanelState = DataItemPanelStates.Collapsed;
                        Height = _CollapsedHeight;

                        Controls[0].Visible = false;
                        Controls[0].Enabled = false;
                        ((Button) (Controls[2].Controls[0])).ImageKey = @"Expand";
                        break;
                    }
            }

            // The manager runs after either successful toggle, with this panel's index.
            _PanelManager(_Index);
        }

        /// <summary>
        /// Maps a data field name to the header text of the first grid column bound to it.
        /// </summary>
        private string ColumnHeader(string targetColumn)
        {
            foreach (DataGridViewColumn Column in ((DataGridView) (Controls[0])).Columns)
              {
              if (Column.DataPropertyName == targetColumn) return Column.HeaderText;
              }
            // An error on a field with no grid column gets an empty header.
            return String.Empty;
        }

        /// <summary>
        /// The two states the toggle moves between.
        /// </summary>
        public enum DataItemPanelStates
        {
            Collapsed,
            Expanded
        }

        /// <summary>
        /// Signature of the owner's callback, which takes the toggled panel's index.
        /// </summary>
        public delegate void DataItemsPanelManager(int index);

        #region IDisposable
        /// <summary>
        /// Detaches from the host and the grid, unbinds the grid, and disposes the combo data
        /// sources created for this type.
        /// </summary>
        void IDisposable.Dispose()
          {
          _Host.ConnectionStateChangeEvent -= FrmDataItemEditorConnectionStateChangeEvent;

          //Clear all event handlers
          ((DataGridView) (Controls[0])).CellEnter -= DataItemGridCellEnter;
          ((DataGridView) (Controls[0])).CellValidated -= DataItemGridCellValidated;
          ((DataGridView) (Controls[0])).CellContentClick -= DataItemGridCellContentClicked;
          ((DataGridView) (Controls[0])).DataError -= DataItemGridDataError;
          ((DataGridView) (Controls[0])).RowsAdded -= DataItemGridRowsAdded;

          //Remove datasource 
          ((DataGridView) (Controls[0])).DataSource = null;
          // A null binding source makes later Resize calls return at once.
          _BS = null;
    
          //Remove comboBox datasource
          switch (_Type)
              {
              // The NVOutputs combo's DataView is found through the column index recorded in the
              // constructor.
              case DITypes.NVOutputs:
                  ((DataView) (((DataGridViewComboBoxColumn) (((DataGridView) (Controls[0])).Columns[_OutputTypeComboColumn])).DataSource)).Dispose();
                  break;
              case DITypes.TimerCounters:
                  // The timer combo's table is disposed directly.
                  _TimerSubTypeDT.Dispose();
                  break;
              case DITypes.VirtualRegisters:
                  ((DataView) (((DataGridViewComboBoxColumn) (((DataGridView) (Controls[0])).Columns[_RegisterTypeComboColumn])).DataSource)).Dispose();
                  break;
              }
          }

        // The editor and Mono dispose the panel as a control; that reaches the cleanup above.
        protected override void Dispose(bool disposing)
        {
            // The cleanup runs only on an explicit dispose and only once, before base.Dispose
            // removes the child controls it reads through Controls[0].
            if (disposing && !IsDisposed)
                ((IDisposable)this).Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }
}
