/*
 * Shows, in a tool window, where one data item is referenced across charts and messages, the
 * project's compile messages with error and warning rows colored, and the chart execution
 * hierarchy as a tree. The owning window calls Setup with itself and the project before showing
 * the form; Setup binds the message grid to the compile message table through a BindingSource,
 * subscribes to message updates and builds the tree. Load restores the saved window geometry from
 * preferences, fills the cross-reference grid and colors the message rows. Closing writes the
 * geometry back into the project's preferences, unsubscribes, disposes the grids and notifies the
 * host. Cross-reference rows keep chart, block and message database IDs in hidden columns
 * addressed by XRefGridCols, so double-click and menu navigation look the objects up again in the
 * project.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using AppUtilities;
using BusinessObjects;
using System.Drawing.Drawing2D;



namespace TELRITRO.Brarara
{
    /// <summary>
    /// Tool window with three tabs: cross references for one data item, compile messages, and the
    /// chart execution tree.
    /// </summary>
    internal sealed class FrmProjectInfo : Form
    {
        /// <summary>
        /// Owning main window, used to place the form on first show, for every navigation call, and
        /// to report closing. Null until Setup runs.
        /// </summary>
        FrmMain _Host = null;
        /// <summary>
        /// Project that feeds all three tabs: its compile message table, cross-reference data, data
        /// items and execution tree.
        /// </summary>
        Project _Project = null;
        /// <summary>
        /// Sits between the message table and the grid. Its Position is the current message row,
        /// which the double-click handler reads and the update callback moves.
        /// </summary>
        BindingSource _BS;
        /// <summary>
        /// One shared style instance is assigned to Cells[0] of every error row; the warning style
        /// below is shared the same way.
        /// </summary>
        DataGridViewCellStyle _ErrorCellStyle;
        DataGridViewCellStyle _WarningCellStyle;
        /// <summary>
        /// True after the last button click expanded the tree, so the next click collapses it.
        /// </summary>
        bool _ObjTreeIsExpanded;
        /// <summary>
        /// Logical ID of the data item whose references the XRef tab lists. FillXRefGrid treats an
        /// empty string as nothing to show.
        /// </summary>
        string _XRefLogicalID = null;

        private TabPage tabMessages;
        private DataGridView dgvMessages;
        private TabControl tabControl;
        private TabPage tabXRef;
        private DataGridView dgvXRef;
        private ContextMenuStrip mnuMessageGoTo;
        private ToolStripMenuItem goToErrorToolStripMenuItem;
        private Panel pnlXRefHeader;
        private Label lblDataItem;
        private Label lblItemLabel;
        private ContextMenuStrip mnuXRefGoTo;
        private ToolStripMenuItem goToReferenceToolStripMenuItem;
        private TabPage tabObjectMap;
        private ImageList imageList;
        private TreeView treeObjectMap;
        private Panel panel1;
        private Button btnColapseExpand;

        /// <summary>
        /// Setting the ID refills the grid at once, so Setup must already have supplied the
        /// project.
        /// </summary>
        public string XRefLogicalID
        {
            set
            {
                _XRefLogicalID = value;

                // The grid is cleared and rebuilt from the project's cross-reference table on
                // every assignment, even when the same ID is set again.
                FillXRefGrid();
            }
            get
            {
                return _XRefLogicalID;
            }
        }

        //========================
        // Process Methods
        //========================
        public FrmProjectInfo()
        {
            // Must run first: it creates the grids that the rest of the constructor configures.
            this.InitializeComponent();

            // Output Message DataGridView
            dgvMessages.Dock = DockStyle.Fill;
            // With generation off, binding the table in Setup adds no columns beyond the single
            // one added below, so other table fields stay hidden.
            dgvMessages.AutoGenerateColumns = false;
            dgvMessages.BorderStyle = BorderStyle.Fixed3D;

            // Both styles copy the grid default and change only the back color.
            _ErrorCellStyle = new DataGridViewCellStyle(dgvMessages.DefaultCellStyle);
            // Alpha 255 makes this an opaque light red (R 255, G 192, B 192).
            _ErrorCellStyle.BackColor = Color.FromArgb(255, 255, 192, 192);
            _WarningCellStyle = new DataGridViewCellStyle(dgvMessages.DefaultCellStyle);
            _WarningCellStyle.BackColor = Color.Wheat;

            // Bind Message Column to DataTable (Text field)
            dgvMessages.Columns.Add(new DataGridViewTextBoxColumn());
            // The only message column is bound to the table's Text field. Row coloring always
            // targets Cells[0].
            DataGridViewTextBoxColumn column = (DataGridViewTextBoxColumn)dgvMessages.Columns[0];
            {
                column.DataPropertyName = "Text";
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                column.DisplayIndex = 0;
                column.ReadOnly = true;
                column.ValueType = typeof(string);
            }

            // Cross Reference Data grid setup
            dgvXRef.Dock = DockStyle.Fill;
            // This grid gets no data source; FillXRefGrid adds rows and sets cell values directly,
            // so every column is created here by hand.
            dgvXRef.AutoGenerateColumns = false;
            dgvXRef.BorderStyle = BorderStyle.Fixed3D;

            // Despite its name, this counts columns: each Add appends, so the index runs 0 to 7 in
            // XRefGridCols order.
            int xrefRow = 0;

            dgvXRef.Columns.Add(new DataGridViewTextBoxColumn());
            // Each block adds a column, points column at it through the post-incremented index,
            // then sets its properties.
            column = (DataGridViewTextBoxColumn)dgvXRef.Columns[xrefRow++];
            column.HeaderText = string.Empty;
            // The hidden columns carry database IDs that the double-click handler uses for
            // navigation. Their width is the minimum, which .NET puts for 0 and Mono insists on.
            column.Width = column.MinimumWidth; column.Visible = false;
            column.DisplayIndex = 0;
            column.ReadOnly = true;
            // The hidden ID columns read as Int64 because FillXRefGrid writes long IDs; the
            // double-click handler converts whatever value it finds with Convert.ToInt64.
            column.ValueType = typeof(Int64);

            dgvXRef.Columns.Add(new DataGridViewTextBoxColumn());
            column = (DataGridViewTextBoxColumn)dgvXRef.Columns[xrefRow++];
            column.HeaderText = string.Empty;
            column.Width = column.MinimumWidth; column.Visible = false;
            column.DisplayIndex = 1;
            column.ReadOnly = true;
            column.ValueType = typeof(Int64);

            dgvXRef.Columns.Add(new DataGridViewTextBoxColumn());
            column = (DataGridViewTextBoxColumn)dgvXRef.Columns[xrefRow++];
            column.HeaderText = string.Empty;
            column.Width = column.MinimumWidth; column.Visible = false;
            column.DisplayIndex = 2;
            column.ReadOnly = true;
            column.ValueType = typeof(Int64);

            dgvXRef.Columns.Add(new DataGridViewTextBoxColumn());
            column = (DataGridViewTextBoxColumn)dgvXRef.Columns[xrefRow++];
            // Visible headers come from resource strings; widths are in pixels.
            column.HeaderText = Nano_Resources.InfoXRef_DocumentType;
            // The visible fixed widths add up to 80 + 180 + 90 + 70 + 100 = 520 pixels, just under
            // the default 525-pixel form width chosen in Load.
            column.Width = 80;
            column.DisplayIndex = 3;
            column.ReadOnly = true;
            column.ValueType = typeof(string);

            dgvXRef.Columns.Add(new DataGridViewTextBoxColumn());
            column = (DataGridViewTextBoxColumn)dgvXRef.Columns[xrefRow++];
            column.HeaderText = Nano_Resources.InfoXRef_DocumentName;
            column.Width = 180;
            column.DisplayIndex = 4;
            column.ReadOnly = true;
            column.ValueType = typeof(string);

            dgvXRef.Columns.Add(new DataGridViewTextBoxColumn());
            column = (DataGridViewTextBoxColumn)dgvXRef.Columns[xrefRow++];
            column.HeaderText = Nano_Resources.InfoXRef_Location;
            column.Width = 90;
            column.DisplayIndex = 5;
            column.ReadOnly = true;
            column.ValueType = typeof(string);

            dgvXRef.Columns.Add(new DataGridViewTextBoxColumn());
            column = (DataGridViewTextBoxColumn)dgvXRef.Columns[xrefRow++];
            column.HeaderText = Nano_Resources.InfoXRef_Address;
            column.Width = 70;
            column.DisplayIndex = 6;
            column.ReadOnly = true;
            column.ValueType = typeof(string);

            dgvXRef.Columns.Add(new DataGridViewTextBoxColumn());
            column = (DataGridViewTextBoxColumn)dgvXRef.Columns[xrefRow++];
            column.HeaderText = Nano_Resources.InfoXRef_Action;
            column.Width = 100;
            column.DisplayIndex = 7;
            column.ReadOnly = true;
            column.ValueType = typeof(string);
            // The Action column takes up whatever width is left over.
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

     
        /// <summary>
        /// Must be called before the form is shown, because Load reads _Host and _Project. The
        /// logical ID is only stored here; Load fills the grid.
        /// </summary>
        public void Setup(FrmMain host, Project project, string logicalID)
        {
            // Both fields are set before anything else, because the binding, the callback
            // registration and node building below all go through the project.
            _Host = host;
            _Project = project;

            //setup the output grid
            _BS = new BindingSource();
            // Binding through _BS lets the filter and position change without resetting the grid's
            // data source.
            _BS.DataSource = (DataTable)project.CompileMsgTable;
            // Rows created from the table are colored in Load once the form is shown, and by the
            // RowsAdded handler as further rows arrive.
            dgvMessages.DataSource = _BS;

            //call back to keep current with compile message updates
            _Project.CompileMsgTable.RegisterCompileMessageUpdateCallBackSubscriber(new CompileMessageTable.CompileMessasgeUpdateCallBack(CompileMessageUpdate_CallBack));

            // The field is set directly so the grid is not filled before the form loads.
            _XRefLogicalID = logicalID;

            //setup the object map root node
            AddObjectMapNode(treeObjectMap.Nodes, _Project.ExecutionTreeRoot);
        }



        //============================
        // Form  Event Handling Methods
        //============================
        private void FrmProjectInfo_Load(object sender, EventArgs e)
        {
            // Add Events
            dgvXRef.CellPainting += XrefGrid_CellPainting;

            // Matches the tree's starting state, since AddObjectMapNode adds nodes without
            // expanding them.
            _ObjTreeIsExpanded = false;


            //get a windows position Preferences subtree
            App.Preferences[pt.WinPositions].Prefix = "Nano.ProjectInformation.Position";

            //retrieve persisted fields
            Size winSize = new Size(Convert.ToInt32(App.Preferences[pt.WinPositions].Item("Width")),
                            Convert.ToInt32(App.Preferences[pt.WinPositions].Item("Height")));
            // Only the saved Height decides below whether saved data exists; with a Height of 0,
            // any saved Width, Left and Top are ignored.
            Point winPoint = new Point(Convert.ToInt32(App.Preferences[pt.WinPositions].Item("Left")),
                            Convert.ToInt32(App.Preferences[pt.WinPositions].Item("Top")));

            //if we haven't any data, default to a standard alignment
            if (winSize.Height == 0)
            {
                // Width is fixed at 525. Height is a quarter of the host client height; for
                // example, a client height of 800 gives 200.
                winSize = new Size(525, _Host.ClientRectangle.Height / 4);
                // X sits right of the host's left edge by a system metric. Y is computed from
                // this.Height, the form's current height, because Size is assigned only after this
                // block, placing the bottom edge near the host's client bottom.
                winPoint = new Point(_Host.Left + Win32API.GetSystemMetrics(2),
                                     _Host.Top + (_Host.ClientRectangle.Height - Win32API.GetSystemMetrics(3)) - this.Height);
            }
            else
            {
                //make sure the form will all be viewable within the host window
                if ((winPoint.X + winSize.Width) - _Host.Left < winSize.Width * .5)
                    winPoint.X = _Host.Left - (int)(winSize.Width * .5);     //Gets hidden on the left
                else if (_Host.Right - winPoint.X < winSize.Width * .5)
                    winPoint.X = _Host.Right - (int)(winSize.Width * .5);       //Gets hidden on the right
                // The same half-overlap rule is applied vertically against the host's top and
                // bottom.
                if ((winPoint.Y + winSize.Height) - _Host.Top < winSize.Height * .5)
                    winPoint.Y = _Host.Top - (int)(winSize.Height * .5);     //Gets hidden on the top
                else if (_Host.Bottom - winPoint.Y < winSize.Height * .5)
                    winPoint.Y = _Host.Bottom - (int)(winSize.Height * .5);       //Gets hidden on the bottom
            }

            //show the form at the specified size and location
            Size = winSize;
            // Size is assigned before Location. For the clamping above, a 400-wide form saved at X
            // = 100 over a host whose Left is 600 gives (100 + 400) - 600 = -100, under 200, so X
            // becomes 600 - 200 = 400 and the form's right half overlaps the host.
            Location = winPoint;


            // Runs after geometry is restored and uses the ID stored by Setup; an empty ID leaves
            // the grid empty.
            FillXRefGrid();

            //apply background colors to error and warning messages for easier reading
            foreach (DataGridViewRow row in dgvMessages.Rows)
            {
                // DataBoundItem is the DataRowView of the bound table row. Level is compared as an
                // int with the enum values, and rows at any other level keep the default style.
                DataRowView r = (DataRowView)row.DataBoundItem;
                if (Convert.ToInt32(r["Level"]) == (int)CompileMessageTable.MsgLevels.ERROR)
                    row.Cells[0].Style = _ErrorCellStyle;
                else if (Convert.ToInt32(r["Level"]) == (int)CompileMessageTable.MsgLevels.WARNING)
                    row.Cells[0].Style = _WarningCellStyle;
            }
        }


        /// <summary>
        /// Runs before FormClosed, while the project and preferences are still in use; the
        /// subscription is removed first so no update callback reaches the closing form.
        /// </summary>
        private void FrmProjectInfo_FormClosing(object sender, FormClosingEventArgs e)
        {
            //remove call back subscription
            _Project.CompileMsgTable.RemoveCompileMessageUpdateCallBackSubscriber(new CompileMessageTable.CompileMessasgeUpdateCallBack(CompileMessageUpdate_CallBack));


            //persist the window position
            App.Preferences[pt.WinPositions].Prefix = "Nano.ProjectInformation.Position";

            // Prefix is set again before writing, so the four keys go under the same prefix Load
            // reads them from. Values are stored as strings, and Load converts them back with
            // Convert.ToInt32.
            App.Preferences[pt.WinPositions].UpdateDataElement("Width", Convert.ToString(Width));
            App.Preferences[pt.WinPositions].UpdateDataElement("Height", Convert.ToString(Height));
            App.Preferences[pt.WinPositions].UpdateDataElement("Top", Convert.ToString(Top));
            App.Preferences[pt.WinPositions].UpdateDataElement("Left", Convert.ToString(Left));

            // The whole preferences content is copied into the project, so the window position is
            // saved with the project.
            _Project.Preferences = (string)App.Preferences[pt.WinPositions].PreferencesContent();
        }

        /// <summary>
        /// Runs after FormClosing has saved the geometry. Disposal happens here, and the host is
        /// told last.
        /// </summary>
        private void ProjectInformation_FormClosed(object sender, FormClosedEventArgs e)
        {
            // _BS stays null only if Setup never ran.
            if (_BS != null)
            {
                _BS.Dispose();
            }

            // Both grids are disposed once the form has closed, then the host is told so it can
            // drop its reference.
            dgvMessages.Dispose();
            dgvXRef.Dispose();

            // Called after the grids are disposed, so the host is told only once the form's
            // cleanup is done.
            _Host.ProjectInformationClosed();
        }

        /// <summary>
        /// Selects a page by its Name string, which must match the names given in
        /// InitializeComponent.
        /// </summary>
        public void SelectTab(Tabs tab)
        {
            if (tab == Tabs.XRef)
                this.tabControl.SelectTab("tabXRef");
            else if (tab == Tabs.Messages)
                this.tabControl.SelectTab("tabMessages");
            else if (tab == Tabs.ObjectMap)
                this.tabControl.SelectTab("tabObjectMap");
        }

        //=========================================
        // Business Object Event Callback Handlers
        //=========================================
        private void CompileMessageUpdate_CallBack()
        {
            //scroll to last message
            _BS.Position = ((DataTable)_Project.CompileMsgTable).Rows.Count - 1;
        }


        //===================================
        // Output Tab Control
        //===================================
        private void SetCompileMessageFilter()
        {
            StringBuilder sb = new StringBuilder(100);
            sb.AppendFormat("Level={0} OR Level={1}", (int)CompileMessageTable.MsgLevels.Diagnostic, (int)CompileMessageTable.MsgLevels.IMPORTANT_EVENT);
            sb.AppendFormat(" OR Level={0}", (int)CompileMessageTable.MsgLevels.ERROR);
            sb.AppendFormat(" OR Level={0}", (int)CompileMessageTable.MsgLevels.WARNING);
            // The filter and colors are only rebuilt when the filter text changes. Setting a
            // filter rebuilds the grid rows and drops their cell styles.
            if (_BS.Filter != sb.ToString())
            {
                _BS.Filter = sb.ToString();

                //redo the row coloring
                foreach (DataGridViewRow row in dgvMessages.Rows)
                {
                    DataRowView r = (DataRowView)row.DataBoundItem;
                    if (Convert.ToInt32(r["Level"]) == (int)CompileMessageTable.MsgLevels.ERROR)
                    {
                        row.Cells[0].Style = _ErrorCellStyle;
                    }
                    else if (Convert.ToInt32(r["Level"]) == (int)CompileMessageTable.MsgLevels.WARNING)
                    {
                        row.Cells[0].Style = _WarningCellStyle;
                    }
                }
            }

        }

        private void dgvOutputMessages_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Rows added later, such as from new compile messages, are colored as they arrive.
            DataGridViewRow row = dgvMessages.Rows[e.RowIndex];
            // A row whose Level is neither ERROR nor WARNING keeps the default style.
            DataRowView r = (DataRowView)row.DataBoundItem;
            if (Convert.ToInt32(r["Level"]) == (int)CompileMessageTable.MsgLevels.ERROR)
            {
                row.Cells[0].Style = _ErrorCellStyle;
            }
            else if (Convert.ToInt32(r["Level"]) == (int)CompileMessageTable.MsgLevels.WARNING)
            {
                row.Cells[0].Style = _WarningCellStyle;
            }
        }

        private void dgvOutputMessages_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // The row comes from the binding position, not the event arguments, so the context
            // menu can call this with null arguments. Right-click sets the current cell first,
            // which moves the position to the clicked row.
            DataRow row = ((DataTable)_Project.CompileMsgTable).DefaultView[_BS.Position].Row;
            // The Object column holds the business object the message concerns. Its runtime type
            // picks the host call; a null or any other type does nothing.
            object reference = row["Object"];
            if (reference is FlowChart)
            {
                // Flowcharts are opened by name, not by object.
                _Host.FlowChartOpen(((FlowChart)reference).Name);
            }
            else if (reference is BlockBase)
            {
                // Blocks are handed to the host as objects.
                _Host.FlowChartOpenAtBlockSelected((BlockBase)reference);
            }
            else if (reference is BusinessObjects.Message)
            {
                // Messages are opened by the logical index derived from their LogicalID.
                _Host.OpenMessage(DataItem.GetLogicalIndex(((BusinessObjects.Message)reference).LogicalID));
            }
        }

        /// <summary>
        /// Only the right button is handled; left clicks keep normal grid selection.
        /// </summary>
        private void dgvOutputMessages_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            // Moving the current cell also moves the binding position, so the menu command acts on
            // the row that was right-clicked.
            dgvMessages.CurrentCell = dgvMessages[e.ColumnIndex, e.RowIndex];

            // extract object from compile message data row
            dgvMessages.ContextMenuStrip.Items[0].Text = string.Empty;
            // Item 0's text is cleared first, so a row that matches none of the type and level
            // pairs below leaves it empty, and the Opening handler then cancels the menu.
            DataRowView r = (DataRowView)dgvMessages.Rows[e.RowIndex].DataBoundItem;
            // Type and Level are unboxed straight to the enums, so the columns must hold these
            // enum values or their exact underlying type.
            CompileMessageTable.MsgTypes msgType = (CompileMessageTable.MsgTypes)r["Type"];
            CompileMessageTable.MsgLevels msgLevel = (CompileMessageTable.MsgLevels)r["Level"];
            // Flowchart messages offer a menu only at IMPORTANT_EVENT level; block and message
            // entries offer one only at ERROR or WARNING.
            if (msgType == CompileMessageTable.MsgTypes.FlowchartMsg && msgLevel == CompileMessageTable.MsgLevels.IMPORTANT_EVENT)
            {
                dgvMessages.ContextMenuStrip.Items[0].Text = Nano_Resources.CompileMessageContextMenu_OpenFlowchart;
            }
            else if (msgType == CompileMessageTable.MsgTypes.FlowblockMsg)
            {
                if (msgLevel == CompileMessageTable.MsgLevels.ERROR)
                {
                    dgvMessages.ContextMenuStrip.Items[0].Text = Nano_Resources.CompileMessageContextMenu_GoToError;
                }
                else if (msgLevel == CompileMessageTable.MsgLevels.WARNING)
                {
                    dgvMessages.ContextMenuStrip.Items[0].Text = Nano_Resources.CompileMessageContextMenu_GoToWarning;
                }
            }
            else if (msgType == CompileMessageTable.MsgTypes.MessageMsg)
            {
                if (msgLevel == CompileMessageTable.MsgLevels.ERROR)
                {
                    dgvMessages.ContextMenuStrip.Items[0].Text = Nano_Resources.CompileMessageContextMenu_GoToError;
                }
                else if (msgLevel == CompileMessageTable.MsgLevels.WARNING)
                {
                    dgvMessages.ContextMenuStrip.Items[0].Text = Nano_Resources.CompileMessageContextMenu_GoToWarning;
                }
            }
        }

        /// <summary>
        /// Empty text, set by the last right-click, is the sole reason the menu is cancelled.
        /// </summary>
        private void mnuMessageGoTo_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (dgvMessages.ContextMenuStrip.Items[0].Text.Length == 0)
            {
                e.Cancel = true;
            }
        }


        /// <summary>
        /// The handler is on the strip, so a click anywhere on the strip navigates to the current
        /// row.
        /// </summary>
        private void mnuMessageGoTo_MouseClick(object sender, MouseEventArgs e)
        {
            // Passing null is acceptable because the handler never reads its event arguments.
            dgvOutputMessages_CellContentDoubleClick(sender, null);
        }

        // =========================  XRef Grid Handlers  ==============================
        private void XrefGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Column header cells are left to default painting.
            if (e.RowIndex < 0)
                return;

            // if is Selected
            if ((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
            {
                // Only selected data cells get the gradient and set Handled; unselected cells also
                // get the grid's normal painting after this handler. For both, the Paint call
                // below draws border, text, error icon and focus but no background, so the
                // gradient is not painted over.
                Rectangle back = new Rectangle(e.CellBounds.X, e.CellBounds.Y,
                                e.CellBounds.Width, e.CellBounds.Height);

                // An angle of 90 degrees runs the gradient top to bottom, from green to light
                // green, across the cell bounds.
                using (LinearGradientBrush backbrush = new LinearGradientBrush(back, Color.Green, Color.LightGreen, 90.0f))
                {
                    // Suppress normal painting of Cell
                    e.Handled = true;
                    // Paint Cell
                    e.Graphics.FillRectangle(backbrush, back);
                }
            }

            //display stuff
            e.Paint(e.ClipBounds, DataGridViewPaintParts.Border |
                                  DataGridViewPaintParts.ContentForeground |
                                  DataGridViewPaintParts.ErrorIcon |
                                  DataGridViewPaintParts.Focus);

        }


        private void FillXRefGrid()
        {
            // Rows are cleared before the empty check, so setting an empty ID empties the grid.
            dgvXRef.Rows.Clear();
            // An empty ID leaves the grid cleared.
            if (_XRefLogicalID.Length == 0)
                return;

            //get the requested data item
            DataItem dataItem = _Project.GetDataItem(_XRefLogicalID);
            // The item is used without a null check, so the ID must name an existing data item.
            // The label shows the ID, two spaces, then the tag name.
            lblDataItem.Text = _XRefLogicalID + "  " + dataItem.TagName;

            //get all refrences from the cross-reference dataset
            XRefDS.DataItemXrefRow[] refs = (XRefDS.DataItemXrefRow[])_Project.XRef.DataItemDT.Select(
                                                string.Format("DataItem_ID='{0}'", dataItem.ID));

            // Each cross-reference row for the item's database ID gives at most one grid row. A
            // chart row is used if the chart is found locally, otherwise a message row if the
            // message is found, and otherwise the row is skipped.
            foreach (XRefDS.DataItemXrefRow xrow in refs)
            {
                // Chart_ID and Message_ID are both read for every row; which one applies depends
                // on which lookup succeeds, with the chart tried first.
                long flowchartDALID = xrow.Chart_ID;

                //look for the flowchart locally
                FlowChart flowchart = _Project.FlowchartRefForDalID(flowchartDALID);

                long msgDalID = xrow.Message_ID;
                // -1 means no message has this ID.
                int msgRef = _Project.MessageIndexForID(msgDalID);

                //flowchart found?
                if (flowchart != null)
                {
                    //build the cross-reference relationship if applicable
                    long blockDALID = Convert.ToInt64(((DataRow)xrow)["Block_ID"]);
                    // Block_ID is read through the untyped DataRow indexer and converted to long.
                    BlockBase block = flowchart.BlockReferenceForDalID(blockDALID);
                    //if the associated block is null, we must have deleted the block inadvertently
                    if (block == null)
                        continue;

                    // Rows.Add returns the index of a new empty row, whose cells are then filled
                    // by XRefGridCols index.
                    int rowIndex = dgvXRef.Rows.Add();

                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.FlowchartID].Value = flowchartDALID;
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.BlockID].Value = blockDALID;
                    // A chart row stores 0 as its message ID. The chart lookup is tried first when
                    // the row is double-clicked.
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.MessageID].Value = 0;
                    // A chart type matching none of these cases leaves the Type cell empty.
                    switch (flowchart.Type)
                    {
                        case ChartTypes.FLOWCHART:
                            dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Type].Value = Nano_Resources.XRef_TypeFlowchart;
                            break;
                        case ChartTypes.LadderChart:
                            dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Type].Value = Nano_Resources.XRef_TypeLadderChart;
                            break;

                        case ChartTypes.ACTIONOBJ:
                            dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Type].Value = Nano_Resources.XRef_TypeActionObj;
                            break;

                        case ChartTypes.TESTOBJ:
                            dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Type].Value = Nano_Resources.XRef_TypeTestObj;
                            break;

                        case ChartTypes.TASKCHART:
                            dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Type].Value = Nano_Resources.XRef_TypeTaskChart;
                            break;
                    }
                    // Name shows the chart name, Location the block name, Address the block's
                    // formatted address and Action the cross-reference Description.
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Name].Value = flowchart.Name;
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Location].Value = block.BlockName;
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Address].Value = block.FormatBlockAddress;
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Action].Value = ((DataRow)xrow)["Description"];
                }// message?
                else if (msgRef != -1)
                {
                    // Message rows are reached only when no local chart has this row's Chart_ID.
                    int rowIndex = dgvXRef.Rows.Add();

                    // A message row stores 0 as its chart ID. The double-click handler reaches its
                    // message branch only when looking up chart 0 gives no chart.
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.FlowchartID].Value = 0;
                    // For message rows, Block_ID is kept as it is and also shown through the
                    // message address format.
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.BlockID].Value = ((DataRow)xrow)["Block_ID"];
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.MessageID].Value = msgDalID;
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Type].Value = Nano_Resources.XRef_TypeMessage;
                    // The message data item is fetched by type and the index from
                    // MessageIndexForID; its Logical_ID fills the Name column.
                    DataItem datum = _Project.GetDataItem(DITypes.DIMESSAGE, msgRef);
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Name].Value = string.Format(datum.Logical_ID);
                    // Location is a fixed resource text for message fields, and Address formats
                    // Block_ID through a resource format string as its argument {0}.
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Location].Value = Nano_Resources.XRef_LocationMessageField;
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Address].Value =
                        string.Format(Nano_Resources.XRef_AddressMessageFormat, ((DataRow)xrow)["Block_ID"]);
                    dgvXRef.Rows[rowIndex].Cells[(int)XRefGridCols.Action].Value = ((DataRow)xrow)["Description"];
                }
            }// foreach xref
        }

        /// <summary>
        /// IDs are re-read from the hidden columns and looked up again, so navigation uses whatever
        /// the project holds now rather than objects saved when the grid was filled.
        /// </summary>
        private void dgvXRef_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks give negative indexes and are ignored.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;

            long flowchartDALID = Convert.ToInt64(this.dgvXRef[(int)XRefGridCols.FlowchartID, e.RowIndex].Value);
            FlowChart flowchart = _Project.FlowchartRefForDalID(flowchartDALID);
            long blockDALID = Convert.ToInt64(this.dgvXRef[(int)XRefGridCols.BlockID, e.RowIndex].Value);
            long msgDALID = Convert.ToInt64(this.dgvXRef[(int)XRefGridCols.MessageID, e.RowIndex].Value);
            // The message index is computed for every row but used only when no chart is found.
            int msgRef = _Project.MessageIndexForID(msgDALID);

            //flowchart?
            if (flowchart != null)
            {
                //don't allow link navigation to an object while monitoring.
                if (App.MonitorMode && flowchart.IsObjectChart)
                {
                    // Only object charts are blocked while monitoring; other charts still
                    // navigate.
                    MessageBox.Show("Cross Reference navigation to an Object while Monitoring is currently not allowed.");
                }
                else
                {
                    // The block is looked up again by its ID and handed to the host without a null
                    // check.
                    BlockBase block = flowchart.BlockReferenceForDalID(blockDALID);
                    _Host.FlowChartOpenAtBlockSelected(block);
                }
            }// message?
            else if (msgRef != -1)
            {
                // msgRef is already an int, so the conversion leaves it unchanged.
                _Host.OpenMessage(Convert.ToInt32(msgRef));
            }
        }

        /// <summary>
        /// Setting CurrentCell on a right-click selects the clicked row, so SelectedRows[0] in the
        /// menu handler is that row.
        /// </summary>
        private void dgvXRef_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;
            if (e.Button != MouseButtons.Right)
                return;

            //set current cell for context menu when active
            this.dgvXRef.CurrentCell = this.dgvXRef[e.ColumnIndex, e.RowIndex];

        }

        private void mnuXRefGoTo_Opening(object sender, CancelEventArgs e)
        {
            // Only an empty grid cancels the menu; otherwise it opens and acts on the selected
            // row.
            if (dgvXRef.Rows.Count == 0)
            {
                e.Cancel = true;
            }
        }

        private void mnuXRefGoTo_MouseClick(object sender, MouseEventArgs e)
        {
            // Column 0 only satisfies the non-negative check. The Opening handler cancels when the
            // grid is empty, so a row exists. With single full-row selection, SelectedRows[0] is
            // that row.
            dgvXRef_CellDoubleClick(sender, new DataGridViewCellEventArgs(0, dgvXRef.SelectedRows[0].Index));
        }

        private void tabControl_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == this.tabObjectMap)
            {
                // The map is rebuilt whenever its tab is shown, so it follows the current
                // execution tree.
                this.treeObjectMap.Nodes.Clear();
                AddObjectMapNode(treeObjectMap.Nodes, _Project.ExecutionTreeRoot);
            }
        }

        /// <summary>
        /// Recursive and depth first: each node is added to its parent collection, then its
        /// children are added under it in the order of executionTreeNode.Nodes.
        /// </summary>
        private void AddObjectMapNode(TreeNodeCollection treeViewNode, ChartExecutionTreeNode executionTreeNode)
        {
            TreeNode tn = new TreeNode();
            // A node without a chart is the root and is shown with the project name.
            if (executionTreeNode.Chart == null)
            {
                // The root's text is the project name.
                tn.Text = _Project.Name;
                tn.ImageKey = "TELRITRO";
            }
            else
            {
                // Charts whose type matches no case are added with empty text and no image key.
                switch (executionTreeNode.Chart.Type)
                {
                    case ChartTypes.FLOWCHART:
                        // Flowchart and task chart nodes are prefixed with the execution node ID,
                        // for example "3: Main".
                        tn.Text = string.Format("{0}: {1}", executionTreeNode.ID, executionTreeNode.Chart.Name);
                        // Each ImageKey must match a key name set on imageList in
                        // InitializeComponent, or the node shows no image.
                        tn.ImageKey = "FCE";
                        break;
                    case ChartTypes.ACTIONOBJ:
                        tn.Text = executionTreeNode.Chart.Name;
                        tn.ImageKey = "ActionObj";
                        break;
                    case ChartTypes.TESTOBJ:
                        tn.Text = executionTreeNode.Chart.Name;
                        tn.ImageKey = "TestObj";
                        break;
                    case ChartTypes.TASKCHART:
                        tn.Text = string.Format("{0}: {1}", executionTreeNode.ID, executionTreeNode.Chart.Name);
                        tn.ImageKey = "TaskChart";
                        break;
                }
            }

            // The node is attached before recursing; the children go into tn.Nodes.
            treeViewNode.Add(tn);

            foreach (ChartExecutionTreeNode node in executionTreeNode.Nodes)
                AddObjectMapNode(tn.Nodes, node);
        }

        /// <summary>
        /// The button's starting text comes from the form's resources; after the first click it
        /// names the next action.
        /// </summary>
        private void btnColapseExpand_Click(object sender, EventArgs e)
        {
            if (_ObjTreeIsExpanded)
            {
                this.treeObjectMap.CollapseAll();
                this.btnColapseExpand.Text = "Expand All";
            }
            else
            {
                this.treeObjectMap.ExpandAll();
                this.btnColapseExpand.Text = "Collapse All";
            }

            // The flag flips after acting, so the next click does the opposite. Load starts it as
            // collapsed.
            _ObjTreeIsExpanded = !_ObjTreeIsExpanded;
        }


        /// <summary>
        /// Holds the context menus and the image list created with it, so Dispose releases them
        /// together.
        /// </summary>
        IContainer components = null;

        /// <summary>
        /// Releases the components container when disposing, then lets the base form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, wires event handlers and applies localized layout from resources.
        /// Every grid and form event handler is hooked up here except the XRef CellPainting
        /// handler, which Load adds.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TELRITRO.Brarara.FrmProjectInfo));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabMessages = new System.Windows.Forms.TabPage();
            this.dgvMessages = new System.Windows.Forms.DataGridView();
            this.mnuMessageGoTo = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.goToErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabXRef = new System.Windows.Forms.TabPage();
            this.dgvXRef = new System.Windows.Forms.DataGridView();
            this.mnuXRefGoTo = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.goToReferenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlXRefHeader = new System.Windows.Forms.Panel();
            this.lblItemLabel = new System.Windows.Forms.Label();
            this.lblDataItem = new System.Windows.Forms.Label();
            this.tabObjectMap = new System.Windows.Forms.TabPage();
            this.treeObjectMap = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnColapseExpand = new System.Windows.Forms.Button();
            this.tabMessages.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMessages)).BeginInit();
            this.mnuMessageGoTo.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabXRef.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvXRef)).BeginInit();
            this.mnuXRefGoTo.SuspendLayout();
            this.pnlXRefHeader.SuspendLayout();
            this.tabObjectMap.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabMessages
            // 
            this.tabMessages.Controls.Add(this.dgvMessages);
            resources.ApplyResources(this.tabMessages, "tabMessages");
            this.tabMessages.Name = "tabMessages";
            this.tabMessages.UseVisualStyleBackColor = true;
            // 
            // dgvMessages
            // 
            this.dgvMessages.AllowUserToAddRows = false;
            this.dgvMessages.AllowUserToDeleteRows = false;
            this.dgvMessages.AllowUserToResizeColumns = false;
            this.dgvMessages.AllowUserToResizeRows = false;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvMessages.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvMessages.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMessages.ColumnHeadersVisible = false;
            this.dgvMessages.ContextMenuStrip = this.mnuMessageGoTo;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvMessages.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.dgvMessages, "dgvMessages");
            this.dgvMessages.MultiSelect = false;
            this.dgvMessages.Name = "dgvMessages";
            this.dgvMessages.ReadOnly = true;
            this.dgvMessages.RowHeadersVisible = false;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvMessages.RowsDefaultCellStyle = dataGridViewCellStyle6;
            this.dgvMessages.RowTemplate.Height = 20;
            this.dgvMessages.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvMessages.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvOutputMessages_CellMouseDown);
            // CellDoubleClick, as Mono raises no CellContentDoubleClick; the handler reads only the
            // current row.
            this.dgvMessages.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvOutputMessages_CellContentDoubleClick);
            this.dgvMessages.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgvOutputMessages_RowsAdded);
            // 
            // mnuMessageGoTo
            // 
            this.mnuMessageGoTo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.goToErrorToolStripMenuItem});
            this.mnuMessageGoTo.Name = "mnuMessageGoTo";
            resources.ApplyResources(this.mnuMessageGoTo, "mnuMessageGoTo");
            this.mnuMessageGoTo.MouseClick += new System.Windows.Forms.MouseEventHandler(this.mnuMessageGoTo_MouseClick);
            this.mnuMessageGoTo.Opening += new System.ComponentModel.CancelEventHandler(this.mnuMessageGoTo_Opening);
            // 
            // goToErrorToolStripMenuItem
            // 
            this.goToErrorToolStripMenuItem.Name = "goToErrorToolStripMenuItem";
            resources.ApplyResources(this.goToErrorToolStripMenuItem, "goToErrorToolStripMenuItem");
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabXRef);
            this.tabControl.Controls.Add(this.tabMessages);
            this.tabControl.Controls.Add(this.tabObjectMap);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl_Selected);
            // 
            // tabXRef
            // 
            this.tabXRef.Controls.Add(this.dgvXRef);
            this.tabXRef.Controls.Add(this.pnlXRefHeader);
            resources.ApplyResources(this.tabXRef, "tabXRef");
            this.tabXRef.Name = "tabXRef";
            this.tabXRef.UseVisualStyleBackColor = true;
            // 
            // dgvXRef
            // 
            this.dgvXRef.AllowUserToAddRows = false;
            this.dgvXRef.AllowUserToDeleteRows = false;
            this.dgvXRef.AllowUserToResizeColumns = false;
            this.dgvXRef.AllowUserToResizeRows = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvXRef.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvXRef.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvXRef.ContextMenuStrip = this.mnuXRefGoTo;
            resources.ApplyResources(this.dgvXRef, "dgvXRef");
            this.dgvXRef.MultiSelect = false;
            this.dgvXRef.Name = "dgvXRef";
            this.dgvXRef.ReadOnly = true;
            this.dgvXRef.RowHeadersVisible = false;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvXRef.RowsDefaultCellStyle = dataGridViewCellStyle5;
            this.dgvXRef.RowTemplate.Height = 20;
            this.dgvXRef.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvXRef.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvXRef_CellDoubleClick);
            this.dgvXRef.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvXRef_CellMouseDown);
            // 
            // mnuXRefGoTo
            // 
            this.mnuXRefGoTo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.goToReferenceToolStripMenuItem});
            this.mnuXRefGoTo.Name = "mnuXRefGoTo";
            resources.ApplyResources(this.mnuXRefGoTo, "mnuXRefGoTo");
            this.mnuXRefGoTo.MouseClick += new System.Windows.Forms.MouseEventHandler(this.mnuXRefGoTo_MouseClick);
            this.mnuXRefGoTo.Opening += new System.ComponentModel.CancelEventHandler(this.mnuXRefGoTo_Opening);
            // 
            // goToReferenceToolStripMenuItem
            // 
            this.goToReferenceToolStripMenuItem.Name = "goToReferenceToolStripMenuItem";
            resources.ApplyResources(this.goToReferenceToolStripMenuItem, "goToReferenceToolStripMenuItem");
            // 
            // pnlXRefHeader
            // 
            this.pnlXRefHeader.Controls.Add(this.lblItemLabel);
            this.pnlXRefHeader.Controls.Add(this.lblDataItem);
            resources.ApplyResources(this.pnlXRefHeader, "pnlXRefHeader");
            this.pnlXRefHeader.Name = "pnlXRefHeader";
            // 
            // lblItemLabel
            // 
            resources.ApplyResources(this.lblItemLabel, "lblItemLabel");
            this.lblItemLabel.ForeColor = System.Drawing.SystemColors.Highlight;
            this.lblItemLabel.Name = "lblItemLabel";
            // 
            // lblDataItem
            // 
            resources.ApplyResources(this.lblDataItem, "lblDataItem");
            this.lblDataItem.ForeColor = System.Drawing.SystemColors.Highlight;
            this.lblDataItem.Name = "lblDataItem";
            // 
            // tabObjectMap
            // 
            this.tabObjectMap.Controls.Add(this.treeObjectMap);
            this.tabObjectMap.Controls.Add(this.panel1);
            resources.ApplyResources(this.tabObjectMap, "tabObjectMap");
            this.tabObjectMap.Name = "tabObjectMap";
            this.tabObjectMap.UseVisualStyleBackColor = true;
            // 
            // treeObjectMap
            // 
            resources.ApplyResources(this.treeObjectMap, "treeObjectMap");
            this.treeObjectMap.ImageList = this.imageList;
            this.treeObjectMap.Name = "treeObjectMap";
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "TELRITRO");
            this.imageList.Images.SetKeyName(1, "FCE");
            this.imageList.Images.SetKeyName(2, "LDE");
            this.imageList.Images.SetKeyName(3, "ActionObj");
            this.imageList.Images.SetKeyName(4, "TestObj");
            this.imageList.Images.SetKeyName(5, "TaskChart");
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnColapseExpand);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnColapseExpand
            // 
            resources.ApplyResources(this.btnColapseExpand, "btnColapseExpand");
            this.btnColapseExpand.Name = "btnColapseExpand";
            this.btnColapseExpand.UseVisualStyleBackColor = true;
            this.btnColapseExpand.Click += new System.EventHandler(this.btnColapseExpand_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmProjectInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FrmProjectInfo_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProjectInformation_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmProjectInfo_FormClosing);
            this.tabMessages.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMessages)).EndInit();
            this.mnuMessageGoTo.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabXRef.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvXRef)).EndInit();
            this.mnuXRefGoTo.ResumeLayout(false);
            this.pnlXRefHeader.ResumeLayout(false);
            this.pnlXRefHeader.PerformLayout();
            this.tabObjectMap.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// SelectTab compares these values directly, so their order does not need to match the tab
        /// pages' order.
        /// </summary>
        public enum Tabs { XRef, Messages, ObjectMap };

        /// <summary>
        /// Order must match the order the constructor adds the grid columns, because cells are
        /// addressed by these values cast to int. The first three members are the hidden ID columns
        /// that the double-click handler reads back to navigate.
        /// </summary>
        private enum XRefGridCols { FlowchartID, BlockID, MessageID, Type, Name, Location, Address, Action }
    }
}
