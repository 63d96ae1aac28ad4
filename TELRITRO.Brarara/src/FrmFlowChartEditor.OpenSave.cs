/*
 * Opens, saves and lays out a flowchart in an editor form, and also handles its mouse-wheel and
 * erase messages, note layout, cell redraws and connector crossing marks. Open builds a grid of
 * cells from the flowchart's blocks, replays each stored connector through the in-process line
 * builder, collects validation problems into a log or the caller's error list, lays out notes and
 * may auto-route and save. Save turns each editor connector, a list of segments, back into a short
 * list of turning points keyed 0, 1, 2 and so on. Layout_Note sizes a note, writes its rectangle
 * back and can grow the cell grid. ResetCornersAndHopOvers recomputes the corner and cross-over
 * flags on every segment from scratch, and IPL_ToggleCrossOver sets or clears those flags for a
 * single segment.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Text;
using System.IO;

using BusinessObjects;
using AppUtilities;
using PreferenceTypes = AppUtilities.pt;

namespace TELRITRO.Brarara
{
    sealed partial class FrmFlowChartEditor
    {
        #region Constructors, Destructors, Open, Save

        /// <summary>
        /// Builds all editor state from _Flowchart in a fixed order: grid size, block cells, zoom,
        /// connectors, validation report, notes, title, recorder, then an optional auto-route and
        /// save. Painting stays off until the end. When importing is true, problems go to the
        /// caller's errors as warnings and the chart is saved; otherwise they are written to a log
        /// file and reported in a message box.
        /// </summary>
        internal override void Open(ErrorList errors, bool importing)
        {
            int row, col;
            ErrorList enhancedErrors = new ErrorList();  // messages to be written into error log file

            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCE_Open,
                        string.Format("Opening Flowchart {0}. ", _Flowchart.Name));
            // Paired with UnIndentEditEventsTrace near the end of the method, so the trace events
            // raised while opening nest under the FCE_Open entry.
            App.IndentEditEventsTrace();  // wrap other events for flowcharts inside this process

            #region Initialization

            // These checks run only in debug builds; release builds rely on the sizing below to
            // clamp to the product limits.
            Debug.Assert(_Flowchart.OriginalRowCount <= App.Product.MaxRowIndex,
                "_Flowchart.MaxRow <= App.Product.MaxRowIndex");
            Debug.Assert(_Flowchart.OriginalColCount <= App.Product.MaxColIndex,
                "_Flowchart.MaxCol <= App.Product.MaxColIndex");

            // Suppresses painting while cells and connectors are half built; it is cleared only
            // after set-up is complete.
            _NoPaint = true;

            CalculateZoomFactors();
            SetPreferences();

            // resize the window
            // add one to create a gap between last blocks and edge of drawing
            if (_Flowchart.OriginalRowCount + 1 < 10)
                row = 10;
            else if (_Flowchart.OriginalRowCount + 1 < App.Product.MaxNumberRows)
                row = _Flowchart.OriginalRowCount + 2;
            else
                row = App.Product.MaxNumberRows;
            // Columns use the same three-way clamp as rows, with a minimum of 5 and a gap of one:
            // 3 columns gives 5, 8 columns gives 9, and a count at or near the limit gives
            // MaxNumberCols.
            if (_Flowchart.OriginalColCount + 1 < 5)
                col = 5;
            else if (_Flowchart.OriginalColCount + 1 < App.Product.MaxNumberCols)
                col = _Flowchart.OriginalColCount + 1;
            else
                col = App.Product.MaxNumberCols;
            // Rows get a minimum of 10 and two spare rows: 4 rows gives 10, 20 rows gives 22, and
            // 200 rows against a smaller MaxNumberRows gives MaxNumberRows. The cell array below
            // is sized from what the container reports after this call.
            FlowChartContainer.SetPanelSize(row, col);

            // create the cell array
            _Cells = new Cells(FlowChartContainer.NumberOfRows, FlowChartContainer.NumberOfCols,
                FlowChartContainer);

            #endregion

            #region Create Blocks

            // Tracks the last grid row any block occupies; only the fit-to-window zoom uses it.
            int maxrow = 0;

            foreach (BlockBase block in _Flowchart.Blocks)
            {
                BlockAddress address = block.Address;

                // create the root block cell
                _Cells[address] = new Cell(address.Row, address.Col);
                // The root cell is the block's top cell at its stored address; it is the only cell
                // that holds the block's text layout.
                _Cells[address].Block = block;
                _Cells[address].IsRootCell = true;

                // create cells for any half or full blocks
                if (block.Height > 1)
                {
                    // the first row has already been created as a root cell
                    for (int row_offset = 1; row_offset < block.Height; row_offset++)
                    {
                        // A block taller than one row also fills the cells below its root; each of
                        // these points back to the root cell so that a hit on any row resolves to
                        // the same block.
                        _Cells[address.Row + row_offset, address.Col] =
                            new Cell(address.Row + row_offset, address.Col);
                        _Cells[address.Row + row_offset, address.Col].Block = block;
                        _Cells[address.Row + row_offset, address.Col].RootCell = _Cells[address];
                        _Cells[address.Row + row_offset, address.Col].IsRootCell = false;
                    }
                }

                // Text layout is done once per block, on the root cell only.
                Layout_CellText(_Cells[block.Address]);
                // The last occupied row is the top row plus height minus one, so a block at row 4
                // with height 3 gives 6.
                maxrow = Math.Max(maxrow, block.Row + block.Height - 1);
            }

            // Only object charts change the zoom on open; the option value 0 leaves the current
            // zoom selection as it is.
            if (_Flowchart.IsObjectChart)
            {
                switch (App.Config_OpenObjectZoomOption)
                {
                    case 0: // normal
                        break;

                    case 1: // actual size
                        ToolBar_UncheckAll();
                        _Host.tscboZoom.SelectedIndex = _Host.tscboZoom.Items.Count - 1;
                        break;

                    case 2: // fit to window
                        ToolBar_UncheckAll();
                        // The zoom that fits every block row into the window is the number of
                        // visible rows divided by the rows needed. With a client height of 600, a
                        // cell height of 60 and maxrow 19, that is 10 / 20 = 0.5.
                        float heightzoom = ((float)(ClientRectangle.Height /
                            DrawingMetrics.CellSize.Height)) / (maxrow + 1);
                        int i = 0;
                        for (i = 0; i < _Host.tscboZoom.Items.Count; i++)
                        {
                            // Stops at the first list entry whose factor is below the fitting
                            // zoom; if no entry is smaller, i ends equal to the item count.
                            if (_ZoomFactors[(string)_Host.tscboZoom.Items[i]].ZoomFactor < heightzoom)
                            {
                                break;
                            }
                        }
                        // Clamping to the last index keeps the selection inside the list when the
                        // loop ran to the end without finding a smaller factor.
                        _Host.tscboZoom.SelectedIndex = (Math.Min(
                            _Host.tscboZoom.Items.Count - 1, i));
                        break;
                }

            }

            #endregion

            #region Create Connectors

            // Each stored connector is a list of points keyed by an int. Valid ones are rebuilt as
            // editor segments, and invalid ones are queued for removal.
            IList<int> key_list = _Flowchart.Connectors.Keys;
            var delete_list = new List<int>();

            foreach (int key in key_list)
            {
                List<ConnectorPoint> connector = _Flowchart.Connectors[key];

                var a = new List<Segment>();
                // Cleared per connector so that the errors copied below belong only to this
                // connector.
                _Errors.ResetErrors();

                if (ValidateFlowchartConnector(connector) == false)
                {
                    // Rows are shown relative to App.FirstRow and columns through App.ColumnNames,
                    // describing the connector by its first and last points.
                    string err = string.Format(FlowChart_Resources.Error_FCEConnectorErrorDetails,
                                                    App.ColumnNames[connector[0].Address.Col],
                                                    connector[0].Address.Row - App.FirstRow,
                                                    connector[0].Anchor,
                                                    App.ColumnNames[connector[connector.Count - 1].Address.Col],
                                                    connector[connector.Count - 1].Address.Row - App.FirstRow,
                                                    connector[connector.Count - 1].Anchor);

                    // The section heading is added only before the first connector error, so it
                    // appears once however many connectors fail.
                    if (enhancedErrors.Count == 0)
                    {
                        enhancedErrors.Add(FlowChart_Resources.Error_FCEConnectorErrorSection);
                    }
                    enhancedErrors.Add("  " + err);
                    enhancedErrors.AddFromErrorList(_Errors,
                        (int)BlockConnectionValidationArea.FlowchartConnectorBlockArea);   

                    // Removal is deferred until after the loop, because removing from the
                    // flowchart's connectors while iterating their keys would disturb the
                    // enumeration.
                    delete_list.Add(key);
                    // A null entry is added to the editor's connector set for the failed
                    // connector; it is removed again by key in the clean-up loop below.
                    _FCEConnectors.AddConnector(_Cells, null);
                }
                else
                {
                    // The first point's cell is read without a null check, so a valid connector
                    // must start on a cell that holds a block.
                    if ((_Cells[connector[0].Address].Block.Type
                                == BlockTypes.Enable) &&
                                (connector[0].Anchor == Anchors.Right))
                    {
                        // For Entry Blocks, it is assumed that anything specified as a source anchor
                        // is the right anchor. The database stores the true anchor but
                        // in this circumstance it is has no meaning

                        continue;           // next connector
                    }

                    // A connector of exactly two points at the same address becomes one AutoLoop
                    // segment with direction Loop, carrying the database key, instead of going
                    // through the line builder.
                    if ((connector.Count == 2) && (connector[0].Address == connector[1].Address))
                    {
                        // This is a special case of loop around back to same block, described as follows:
                        // The Flowchart Editor wants a specific segment of the database connector
                        // which is the segment from a block specified in one anchor to the same block 
                        // in another anchor.

                        a.Add(new Segment(
                            new SegmentPoint(true, false, connector[0].Anchor,
                                new BlockAddress(connector[0].Address.Row, connector[0].Address.Col)),
                            new SegmentPoint(false, true, connector[1].Anchor,
                                new BlockAddress(connector[1].Address.Row, connector[1].Address.Col)),
                            LineTypes.AutoLoop,
                            Directions.Loop,
                            key));

                        _FCEConnectors.AddConnector(_Cells, new FCEConnector(a));
                        continue;
                    }
                    else
                    {
                        // IPL_ExtendbyMany (build a connector) works off the SegmentEnd *_Mouse variable
                        // and there is no Columns var needed for the below anyway

                        _ConnectMode = ConnectModes.InProcess;
                        // Replaying a stored connector reuses the interactive drawing state: the
                        // in-process line is emptied and its start is set to the first stored
                        // point, marked as origin and not end.
                        _InProcessLine.Clear();
                        _InProcessSegmentStart.Address = new BlockAddress(
                            connector[0].Address.Row, connector[0].Address.Col);
                        _InProcessSegmentStart.Origin = true;
                        _InProcessSegmentStart.End = false;
                        _InProcessSegmentStart.Anchor = connector[0].Anchor;


                        // Each later point is fed in as if the mouse had moved there, and
                        // IPL_ExtendbyMany extends the line to it, so the rebuilt segments follow
                        // the same rules as lines drawn by hand.
                        for (int i = 1; i < connector.Count; i++)
                        {
                            _Mouse.Row = connector[i].Address.Row;
                            _Mouse.Col = connector[i].Address.Col;
                            _Mouse.Anchor = connector[i].Anchor;

                            IPL_ExtendbyMany(false, false, false);
                        }

                        BlockAddress start = _FCEConnectors[_FCEConnectors.Count - 1][0].Start.Address;
                        BlockAddress end = _FCEConnectors[_FCEConnectors.Count - 1][
                            _FCEConnectors[_FCEConnectors.Count - 1].Count - 1].End.Address;
                    }
                }
            }

            // Each queued key is removed from both the stored flowchart and the editor's connector
            // set, keeping the two collections in step.
            foreach (int item in delete_list)
            {
                _Flowchart.RemoveConnector(item);
                _FCEConnectors.Remove(item);
            }

            #endregion

            // connection error logging

            _Errors.ResetErrors();

            // Every connection of every block is validated into one shared error list, so a single
            // section covers all block connection problems.
            foreach (BlockBase item in _Flowchart.Blocks)
            {
                foreach (Connection connection in item.Connections)
                {
                    connection.Validate(item, _Errors);
                }
            }

            if (_Errors.HasErrors)
            {
                enhancedErrors.Add(FlowChart_Resources.Error_BlockConnectionErrorSection);
                enhancedErrors.AddFromErrorList(_Errors,
                    (int)BlockConnectionValidationArea.BlockConnectionError);
            }

            if (enhancedErrors.HasErrors)
            {
                // When importing, each message is passed back to the caller with a "WARNING: "
                // prefix, and no log file or message box is produced.
                if (importing == true)
                {
                    foreach (string err in enhancedErrors)
                    {
                        errors.Add("WARNING: " + err);
                    }
                }
                else
                {
                    // Marks the chart as altered by the open, because invalid connectors were
                    // dropped above.
                    _Flowchart.ChangedDuringOpen = true;    // used by Router
                    FileInfo fi = new FileInfo(App.PreferencesPath + "\\FlowChartOpenErrors.Log");
                    // FileInfo.Delete does not throw when the file is absent, so the old log is
                    // always cleared before the new one is written.
                    fi.Delete();    // delete logfile, unconditional to avoid any exceptions

                    // OpenWrite on the freshly deleted path creates a new file, so the log holds
                    // only this open's messages.
                    using (StreamWriter sw = new StreamWriter(fi.OpenWrite()))
                    {
                        sw.WriteLine(string.Format("The following errors were encountered while opening the '{0}' flowchart!.",
                            _Flowchart.Name));
                        sw.WriteLine();

                        for (int i = 0; i < enhancedErrors.Count; i++)
                        {
                            sw.WriteLine(enhancedErrors[i]);
                            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCE_OpenError,
                                enhancedErrors[i]);
                        }
                    }

                    // The message tells the user where the log file was written; the chart stays
                    // open with the invalid connectors removed.
                    MessageBox.Show(App.RichTextFormat(string.Format(
                        FlowChart_Resources.Error_FCEOpenRecoverableErrors, App.PreferencesPath)));
                }
            }

            #region Create Notes

            // Notes marked Deleted are skipped. Each remaining note is laid out and stored in the
            // cell at its address under the note's key.
            foreach (KeyValuePair<int, Note> item in _Flowchart.Notes)
            {
                if (!item.Value.Deleted)
                {
                    Cell cell = _Cells.GetCell(item.Value.Address.Row, item.Value.Address.Col);
                    // A note whose address lies outside the cell array cannot be placed, and the
                    // open is aborted with an exception.
                    if (cell == null)
                    {
                        throw new Exception(
                            "FrmFlowChartEditor.Open:  Internal Error - Tried to expand flowchart beyond product limits.");
                    }

                    // Layout_Note may enlarge the cell array when the note reaches near the bottom
                    // rows, so later notes can land in rows added here.
                    cell.Notes.Add(item.Key, Layout_Note(item.Value));
                }
            }

            #endregion

            #region Assorted set up operations

            // set the title

            switch (_Flowchart.Type)
            {
                // Object chart types get their kind appended to the window title; every other type
                // shows the bare name.
                case ChartTypes.ActionObject:
                    Text = _Flowchart.Name + " (Action Object)";
                    break;

                case ChartTypes.TestObject:
                    Text = _Flowchart.Name + " (Test Object)";
                    break;

                case ChartTypes.TaskObject:
                    Text = _Flowchart.Name + " (Task Object)";
                    break;

                default:
                    Text = _Flowchart.Name;
                    break;
            }

            // create recorder

            _Recorder = new Recorder(_Host, this);
            // A new recorder is created for every open and starts in the stopped state.
            _Recorder.State = RecorderStates.Stopped; 

            // Errors found while loading the settings preferences are shown together in one box,
            // one per line.
            if (App.Preferences[PreferenceTypes.Settings].Errors.Count > 0)
            {
                StringBuilder errorText = new StringBuilder();

                foreach (string error in App.Preferences[PreferenceTypes.Settings].Errors)
                {
                    errorText.Append(error);
                    errorText.Append(Environment.NewLine);
                }

                MessageBox.Show(FlowChart_Resources.Preferences_XML_Error_Open +
                             Environment.NewLine + Environment.NewLine + errorText.ToString(),
                    FlowChart_Resources.MsgBox_ActionIncomplete,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            #endregion

            // perform autoroute only for flowcharts copied and saved from pre 2.5 version (from File Save As) item
            if (_Flowchart.AutoRouteOnOpen)
            {
                // Auto-routing needs the connectors and cells built above, so it runs only after
                // they exist.
                AutoRouteGenerate();
                // The flag is cleared before Save so that the saved flowchart does not route again
                // on its next open.
                _Flowchart.AutoRouteOnOpen = false;
                // Save rebuilds the stored connectors from the routed editor segments.
                Save();
            }
            else
            {
                if (importing)
                {
                    // An imported chart is saved at once so that the stored data matches what the
                    // editor built.
                    Save();
                }
            }

            // The view always starts scrolled to the top-left cell.
            FlowChartContainer.SetTopCell(new BlockAddress(0, 0));

            _NoPaint = false;
            // A minimized window is not invalidated; it repaints when restored.
            if (WindowState != FormWindowState.Minimized)
                Invalidate(RedrawModes.All);

            bool SkipValidation;

            // The full editor state check runs only when the edit-events trace switch is on.
            SkipValidation = !App.Switch_EditEventsTrace;
            if (SkipValidation == false)
                ValidateFlowchartEditorState(_Errors);

            App.UnIndentEditEventsTrace();
            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCE_Opened, "Flowchart Opened");
        }

        /// <summary>
        /// Creates editor lines for block connections in two passes, marking each connection as
        /// Routed when its line is made. The first pass links only blocks that are next to each
        /// other; the second links the rest. RightDecision and LeftDecision blocks are skipped in
        /// both passes.
        /// </summary>
        public void AutoRouteGenerate()
        {
            BlockAddress SourceLocation = new BlockAddress();

            #region Short Routing
            // First pass: short routes only, between a source and a destination that differ by at
            // most one row and one column.
            foreach (BlockBase SourceBlock in _Flowchart.Blocks)
            {
                // do not connect decision block's "Yes" anchor for short routing
                if (SourceBlock.Type == BlockTypes.RightDecision || SourceBlock.Type == BlockTypes.LeftDecision)
                {
                }
                else
                {
                    foreach (Connection SourceConnection in SourceBlock.Connections)
                    {
                        // Connections without a destination block, with a Left destination anchor,
                        // or already marked Routed are left for the second pass or not routed at
                        // all.
                        if (SourceConnection.DestBlock == null)
                        {
                            continue;
                        }

                        if (SourceConnection.DestAnchor == Anchors.Left)
                        {
                            continue;
                        }
                        else
                        {
                            if (SourceConnection.Routed == true)
                            {
                                continue;
                            }
                        }

                        SourceLocation.Col = SourceBlock.Address.Col;
                        SourceLocation.Row = SourceBlock.Address.Row;
                        // in block address row is incremented for half tall blocks but not for full height ones
                        // in AutoRoute, block destination address is incremented for full height blocks but not for half
                        // cannot treat them as same since start and source should not have same value for each
                        if (SourceBlock.Height > 1)
                        {
                            // The source row moves to the block's last row: a height-3 block at
                            // row 10 routes from row 12. For a truncated decision block leaving by
                            // its right side the offset is halved with integer division, so height
                            // 3 gives row 11 and height 2 gives row 10.
                            int Heigher = SourceBlock.Height - 1;
                            // TSK & ACO blocks have root row top plus half for YES and NO, others merge when truncated
                            if ((SourceBlock.Type == BlockTypes.TruncatedLeftDecision ||
                                SourceBlock.Type == BlockTypes.TruncatedRightDecision) &&
                                SourceConnection.SourceAnchor == Anchors.BlockRightSide)
                            {
                                 // this works ok for TDB and MDB, no assumptions about true and false
                                     Heigher /= 2;
                            }
                           
                            SourceLocation.Row += Heigher;     // half blocks have height 2

                        }

                        // route only connections to neighbouring blocks here
                        if (Math.Abs(SourceLocation.Row - SourceConnection.DestBlock.Row) <= 1 &&
                            Math.Abs(SourceLocation.Col - SourceConnection.DestBlock.Col) <= 1)
                        {
                            // Routes from the source point to the destination block's top anchor;
                            // Routed is set so the second pass does not route it again.
                            IPL_AutoRoute(new FlowChartPoint(SourceLocation,
                                SourceConnection.SourceAnchor),
                                new FlowChartPoint(SourceConnection.DestBlock.Address, Anchors.BlockTop),
                                false, false, true, false);
                            SourceConnection.Routed = true;
                        }
                    }
                }
            }

            // Second pass: connections left unrouted by the first pass are routed whatever their
            // distance.
            foreach (BlockBase SourceBlock in _Flowchart.Blocks)
            {
                // do not connect decision block's "Yes" anchor for short routing
                if (SourceBlock.Type == BlockTypes.RightDecision || SourceBlock.Type == BlockTypes.LeftDecision)
                {
                }
                else
                {
                    foreach (Connection SourceConnection in SourceBlock.Connections)
                    {
                        if (SourceConnection.DestAnchor == Anchors.Left)
                        {
                            // A Left destination anchor is rewritten to BlockLeftSide and not
                            // routed in this pass.
                            SourceConnection.DestAnchor = Anchors.BlockLeftSide;
                            continue;
                        }
                        else
                        {
                            // When Config_AutoRouteAllConnections is set, this pass routes nothing
                            // further.
                            if (App.Config_AutoRouteAllConnections)
                            {
                                continue;
                            }

                            if (SourceConnection.DestBlock == null)
                            {
                                continue;
                            }

                            if (SourceConnection.Routed == true)
                            {
                                continue;
                            }
                        }

                        SourceLocation.Col = SourceBlock.Address.Col;
                        SourceLocation.Row = SourceBlock.Address.Row;

                        // in endpoint (yellow), block address row is incremented for half tall blocks but not for full
                        // height ones
                        // in AutoRoute, block destination address is incremented for full height blocks but not for half
                        // cannot treat them as same since start and source should not have same value for each
                        if (SourceBlock.Height > 1)
                        {
                            int Height = SourceBlock.Height - 1;

                            // TSK & ACO blocks have root row top plus half for YES and NO, others merge when truncated
                            if ((SourceBlock.Type == BlockTypes.TruncatedLeftDecision ||
                                SourceBlock.Type == BlockTypes.TruncatedRightDecision) &&
                                SourceConnection.SourceAnchor == Anchors.BlockRightSide)
                            {
                                Height /= 2; // this works ok for TDB and MDB, no assumptions about true and false
                            }

                            // Same row offset as in the first pass: the last row of the block,
                            // halved for the right side of a truncated decision block.
                            SourceLocation.Row += Height;     // half blocks have height 2

                        }

                        IPL_AutoRoute(new FlowChartPoint(SourceLocation,
                            SourceConnection.SourceAnchor),
                            new FlowChartPoint(SourceConnection.DestBlock.Address, Anchors.BlockTop), 
                            false, false, true, false);
                        // Routed is set so a later call skips this connection.
                        SourceConnection.Routed = true;
                    }
                }
            }
        }
            #endregion


        /// <summary>
        /// Writes the editor's connectors back into the flowchart and saves it. After this the
        /// editor no longer counts as a new, unsaved window.
        /// </summary>
        internal override void Save()
        {
            // The recorder's contents are erased before saving.
            if (_Recorder != null) _Recorder.EraseAll();

            int e = 0;
            // Stored connectors are rebuilt from nothing and renumbered 0, 1, 2 in the enumeration
            // order of _FCEConnectors, so their old keys are not kept.
            _Flowchart.Connectors.Clear();
            foreach (KeyValuePair<int, FCEConnector> Connector in _FCEConnectors)
            {
                List<Segment> Connector1 = Connector.Value;
                List<ConnectorPoint> Connector2 = new List<ConnectorPoint>();

                Directions Direction = 0;
                for (int n = 0; n < Connector1.Count; n++)
                {
                    // The first segment's start always becomes the first point and sets the
                    // running direction.
                    if (n == 0)
                    {
                        Connector2.Add(new ConnectorPoint(Connector1[0].Start.Address,
                            Connector1[0].Start.Anchor, Connector1[0].Type));
                        Direction = Connector1[0].Direction;
                    }

                    // A point is kept only where the direction changes. For segments Down, Down,
                    // Forward, Forward the points are the start of segment 0, the start of segment
                    // 2 and then the end of segment 3.
                    if (Connector1[n].Direction != Direction)
                    {
                        Connector2.Add(new ConnectorPoint(Connector1[n].Start.Address,
                            Connector1[n].Start.Anchor, Connector1[n].Type));
                        Direction = Connector1[n].Direction;
                    }
                }

                // The last segment's end is always added as the final point, so even a one-segment
                // connector stores two points.
                int EndCounter = Connector1.Count - 1;
                Connector2.Add(new ConnectorPoint(Connector1[EndCounter].End.Address,
                    Connector1[EndCounter].End.Anchor, Connector1[EndCounter].Type));

                _Flowchart.Connectors.Add(e, Connector2);
                e++;
            }

            _Flowchart.LastEditDate = DateTime.Now;
            // Only the column count is copied back here; the row count is updated elsewhere, in
            // Layout_Note.
            _Flowchart.NumberOfCols = FlowChartContainer.NumberOfCols; // for now, that's all that expands
            _Flowchart.Save(true);
          
            _Mode = Modes.Existing; // do not prompt user to save editor window when closing
        }
        #endregion

        #region Messages

        /// <summary>
        /// Handles the mouse wheel for zoom and scrolling, and swallows background erase messages;
        /// all other messages go to the base handler.
        /// </summary>
        protected override void  WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WinApi.WM_MOUSEWHEEL)
            {
                // The wheel delta is in bits 16 to 31 of WParam. Shifting left 32 then right 48 on
                // a signed long keeps those 16 bits with their sign: 0x00780000 gives 120 and
                // 0xFF880000 gives -120.
                int zDelta = (int)(((long)m.WParam) << 32 >> 48); // high order word, extend the significant bit

                // With Control held, a positive delta moves the zoom selection one entry toward
                // index 0 and a negative delta one entry toward the end; at either end the message
                // is dropped without scrolling.
                if ((_KeyDown[_Key.Control]) && (zDelta > 0))
                {
                    if (_Host.tscboZoom.SelectedIndex == 0) return; // can't zoom more
                    _Host.tscboZoom.SelectedIndex--;   // zoom out
                }
                if ((_KeyDown[_Key.Control]) && (zDelta < 0))
                {
                    if (_Host.tscboZoom.SelectedIndex == _Host.tscboZoom.Items.Count - 1) return; // can't zoom more
                    _Host.tscboZoom.SelectedIndex++;   // zoom in
                }

                // The scroll step depends on the zoom entry now selected. Without Control, the
                // wheel scrolls the chart up or down by that many ticks.
                int scrolltickcount = _ZoomFactors[(string)_Host.tscboZoom.SelectedItem].ScrollTickCount;
                if ((!_KeyDown[_Key.Control]) && (zDelta > 0))
                {
                    FlowChartContainer.ScrollUp(scrolltickcount);
                }
                else if ((!_KeyDown[_Key.Control]) && (zDelta < 0))
                {
                    FlowChartContainer.ScrollDown(scrolltickcount);
                }
            }
            // Answering WM_ERASEBKGND with 0 and not calling the base handler skips the background
            // erase; the wheel message falls through to the base handler as well.
            if (m.Msg == WinApi.WM_ERASEBKGND)
            {
                m.Result = new IntPtr(0);
            }
            else 
                base.WndProc(ref m);
        }

        #endregion

        /// <summary>
        /// Lays a note's text out into lines, updates the note's LayoutRect, and grows the cell
        /// array when the note reaches near the bottom. A note with zero width is treated as new
        /// and sized from its text.
        /// </summary>
        internal override List<BlockText> Layout_Note(Note note)
        {
            // The Graphics is disposed manually before the method returns; it is used only for
            // measuring text.
            Graphics g = Graphics.FromHwnd(FlowChartContainer.FlowChart.Handle);

            // the top left corner of the note
            PointF anchor = new PointF(note.LayoutRect.X, note.LayoutRect.Y);

            // The right limit is the x position of the center anchor of the last column. With a
            // cell width of 100, 10 columns and a center x of 50, that is 1000 - 50 = 950.
            float flowChartEndX = (FlowChartContainer.NumberOfCols *
                DrawingMetrics.CellSize.Width) - (DrawingMetrics.CellSize.Width -
                DrawingMetrics.AnchorPoints[(int)Anchors.Center].X);
            float defaultStartX = (note.Col * DrawingMetrics.CellSize.Width) + anchor.X;
            // A note may be at most two cells wide, and never wider than the room left to that
            // limit. With the numbers above, a note at column 8 and x 20 starts at 820, so its
            // maximum width is min(200, 130) = 130.
            double maxAvailableWidth = Math.Min(Math.Ceiling((double)(DrawingMetrics.CellSize.Width * 2.0f)),
                (double)(flowChartEndX - defaultStartX));
            RectangleF layoutRectangle;

            // A new note's width comes from its text measured on one line: that width plus 10 when
            // it is under two cells, otherwise exactly two cells. The zero height is filled in by
            // the layout call.
            if (note.LayoutRect.Width == 0)
            {
                SizeF unrestrictedAnchorRect = g.MeasureString(note.Text, note.Font);
                if (unrestrictedAnchorRect.Width < DrawingMetrics.CellSize.Width * 2.0f)
                {
                    layoutRectangle = new RectangleF(anchor,
                        new SizeF(unrestrictedAnchorRect.Width + 10, 0));
                }
                else
                {
                    layoutRectangle = new RectangleF(anchor,
                        new SizeF(DrawingMetrics.CellSize.Width * 2, 0));
                }
            }
            else
            {
                // The above calculation ends up with a 1 pixel wrap problem on certain part sizes.  
                // Adjust note width to be >= 2x width of a capital "W" in the note's font

                float preferredMinWidth = Math.Min(2 * g.MeasureString("W", note.Font).Width,
                    (float)maxAvailableWidth);

                // An existing note keeps its width, but it is raised to twice the width of "W" in
                // its font when that is smaller than the space available.
                layoutRectangle = new RectangleF(anchor,
                    new SizeF(Math.Max(preferredMinWidth, note.LayoutRect.Width), 0));
            }

            // This first layout call is made for its update of layoutRectangle through ref; the
            // list it returns is replaced by the second call below.
            List<BlockText> text = Layout_InsideBlockTextEx(g, note.Text, note.Font, ref layoutRectangle,
                TextAlignments.Left);

            if (note.LayoutRect.Width == 0)
            {
                // a new note takes the size of its text within the available width
                layoutRectangle = new RectangleF(anchor,
                    new SizeF(layoutRectangle.Width, layoutRectangle.Height));
                // A new note's stored rectangle is its text measured with wrapping at the maximum
                // available width, rounded up to whole pixels.
                note.LayoutRect = Rectangle.Ceiling(new RectangleF(anchor,
                    g.MeasureString(note.Text, note.Font, (int)maxAvailableWidth)));
            }
            else
            {
                SizeF LayoutSpaceRequired = g.MeasureString(note.Text, note.Font, (int)layoutRectangle.Width);

                // An existing note takes the laid-out width, and its height only grows: it is the
                // larger of the height the text needs and the old height.
                note.LayoutRect = new RectangleF(anchor.X, anchor.Y, layoutRectangle.Width,
                    Math.Max(LayoutSpaceRequired.Height, note.LayoutRect.Height));
            }

            // A Left note alignment is laid out as TextAlignments.Right; every other value is laid
            // out as Center.
            TextAlignments alignment = (note.NoteAlignment == NoteAlignments.Left) ?
                TextAlignments.Right : TextAlignments.Center;

            text = Layout_InsideBlockTextEx(g, note.Text, note.Font, ref layoutRectangle, alignment);

            g.Dispose();

            // expand the flowchart if the note has been moved off the bottom row

            int noteBottom = (int)((note.Row * DrawingMetrics.CellSize.Height +
                note.LayoutRect.Top + note.LayoutRect.Height) / DrawingMetrics.CellSize.Height);

            // When the bottom is within two rows of the end, the array grows to three rows past
            // the note, capped at MaxNumberRows; if it cannot grow, an exception is thrown.
            if (noteBottom >= FlowChartContainer.NumberOfRows - 2)
            {
                if (_Cells.ExpandArray(Math.Min(noteBottom + 3, App.Product.MaxNumberRows),
                        FlowChartContainer.NumberOfCols) == false)
                {
                    throw new Exception(
                       "FrmFlowChartEditor.Block_Create: Internal Error - Tried to expand flowchart beyond product rows limit.");
                }

                // The new row count is recorded so the flowchart keeps the expanded height.
                _Flowchart.OriginalRowCount = FlowChartContainer.NumberOfRows;
            }

            return text;
        }

        /// <summary>
        /// Adds the given flags to the cell's debug state with a bitwise OR; an address with no
        /// cell is ignored.
        /// </summary>
        internal void SetCellDebugStateFlags(BlockAddress address,  Cell.DebugStateFlags flags)
        {
            Cell curcell = _Cells[address];
            if (curcell != null)
            {
                curcell.DebugState |= flags;
            }
        }
        /// <summary>
        /// Clears only the given flags, using AND with their complement; an address with no cell is
        /// ignored.
        /// </summary>
        internal void ClearCellDebugStateFlags(BlockAddress address,  Cell.DebugStateFlags flags)
        {
            Cell curcell = _Cells[address];
            if (curcell != null)
            {
                curcell.DebugState &= (Cell.DebugStateFlags) ~flags;
            }
        }
        internal override void RedrawCell(BlockAddress Address)
        {
            // Only cells in the visible range are repainted. BottomRow + 1 is included because the
            // row below the last full row can be partly visible.
            if (Address.Row >= FlowChartContainer.TopRow &&
                        Address.Row <= FlowChartContainer.BottomRow + 1 &&
                        Address.Col >= FlowChartContainer.LeftCol &&
                        Address.Col <= FlowChartContainer.RightCol)
            {
                using (Graphics g = Graphics.FromHwnd(FlowChartContainer.FlowChart.Handle))
                {
                    _RedrawMode = RedrawModes.Cell;
                    // Repaints one cell by calling the paint handler directly with Cell mode and
                    // the cell's zoomed rectangle as the clip.
                    FCE_Paint(this, new PaintEventArgs(g,
                        FlowChartContainer.CellRectangleZoom(Address.Row, Address.Col)));
                }
            }
        }

        #region IPL

        #region IPL_ToggleCrossOver

        /// <summary>
        /// Checks the segments stored at the target's end cell and at its start cell, since a
        /// crossing can be recorded in either cell.
        /// </summary>
        private void IPL_ToggleCrossOver(Segment TargetSegment, bool SetFlag)
        {
            IPL_ToggleCrossOver(TargetSegment, _Cells[TargetSegment.End.Address].Segments, SetFlag);
            IPL_ToggleCrossOver(TargetSegment, _Cells[TargetSegment.Start.Address].Segments, SetFlag);
        }

        /// <summary>
        /// A cross-over is marked only where a horizontal segment (Forward or Left) meets a
        /// vertical one (Up or Down) at the same address and anchor, and only when the vertical
        /// segment's end there is not a corner.
        /// </summary>
        private void IPL_ToggleCrossOver(Segment TargetSegment, List<Segment> SegmentCollection, bool SetFlag)
        {
            // The count is read once, before the loop starts.
            for (int SegmentCount = SegmentCollection.Count, Counter = 0;
                Counter < SegmentCount; Counter++)
            {
                Segment CurrentSegment = SegmentCollection[Counter];

                // Both segments end at the same point: a horizontal target gets the hop on its own
                // end, while a vertical target puts the hop on the crossing segment's end instead.
                if (CurrentSegment.End.Address == TargetSegment.End.Address &&
                       CurrentSegment.End.Anchor == TargetSegment.End.Anchor)
                {
                    if ((TargetSegment.Direction == Directions.Forward ||
                        TargetSegment.Direction == Directions.Left) &&
                        (CurrentSegment.Direction == Directions.Up ||
                        CurrentSegment.Direction == Directions.Down) && CurrentSegment.End.Corner == false)
                    {
                        TargetSegment.End.CrossOver = SetFlag;

                    }
                    if ((TargetSegment.Direction == Directions.Up ||
                        TargetSegment.Direction == Directions.Down) &&
                        (CurrentSegment.Direction == Directions.Forward ||
                        CurrentSegment.Direction == Directions.Left) && CurrentSegment.End.Corner == false)
                    {
                        SegmentCollection[Counter].End.CrossOver = SetFlag;
                        // The next segment of the same connector, when there is one, starts at
                        // this crossing too. The line being drawn is in no connector yet, so its
                        // next segment is the next one in its own list.
                        if (SegmentCollection == _InProcessLine)
                        {
                            // For the line being drawn, the next segment is simply the next item
                            // in the list, and the bounds check skips this when the crossing
                            // segment is the last one.
                            if (Counter + 1 < SegmentCount)
                                SegmentCollection[Counter + 1].Start.CrossOver = SetFlag;
                        }
                        else foreach (FCEConnector Owner in _FCEConnectors.Values)
                        {
                            if (Owner == null) continue;
                            int OwnerIndex = Owner.IndexOf(CurrentSegment);
                            if (OwnerIndex >= 0 && OwnerIndex + 1 < Owner.Count)
                                Owner[OwnerIndex + 1].Start.CrossOver = SetFlag;
                        }
                    }
                }
                else if (CurrentSegment.End.Address == TargetSegment.Start.Address &&
                       CurrentSegment.End.Anchor == TargetSegment.Start.Anchor)

                {
                    // The target starts where the other segment ends: a horizontal target against
                    // a vertical, non-corner end gets the hop on its own start.
                    if ((TargetSegment.Direction == Directions.Forward ||
                        TargetSegment.Direction == Directions.Left) &&
                        (CurrentSegment.Direction == Directions.Up ||
                        CurrentSegment.Direction == Directions.Down) && CurrentSegment.End.Corner == false)
                    {
                        TargetSegment.Start.CrossOver = SetFlag;

                    }
                }
            }
        }

        #endregion

        #region IPL_ResetCornersAndHopOvers

        /// <summary>
        /// Recomputes every corner and cross-over flag. It first clears them, then marks corners on
        /// Normal connectors where the direction changes, and then, cell by cell and anchor by
        /// anchor, marks hops where horizontal and vertical lines meet.
        /// </summary>
        private void ResetCornersAndHopOvers()
        {
            // Set Endpoints to false. Beginning of line does not need hop

            foreach (FCEConnector Connector in _FCEConnectors.Values)
            {
                if (Connector == null) continue;        // skip over deleted connectors

                // Package connectors keep their flags; every other type has all four flags
                // cleared.
                if (Connector[0].Type != LineTypes.Package)
                {
                    foreach (Segment Seg in Connector)
                    {
                        Seg.Start.Corner = false;
                        Seg.Start.CrossOver = false;
                        Seg.End.Corner = false;
                        Seg.End.CrossOver = false;
                    }
                }
            }

            foreach (KeyValuePair<int, FCEConnector> Connector in _FCEConnectors)
            {
                FCEConnector Segments = Connector.Value;

                if (Segments == null || Segments.Count == 0) continue;

                // Corners are set only on Normal connectors. Each change of direction between
                // neighbouring segments flags the end of the earlier segment and the start of the
                // later one.
                if (Segments[0].Type == LineTypes.Normal)
                {
                    Segment PreviousSegment = Segments[0];
                    for (int e = 1; e < Segments.Count; e++)
                    {
                        if (Segments[e].Direction != PreviousSegment.Direction)
                        {
                            PreviousSegment.End.Corner = true;
                            Segments[e].Start.Corner = true;
                        }
                        PreviousSegment = Segments[e];
                    }
                }
            }

            // Do hop overs

            // Have to do this for each anchor so that toggle cross over will not toggle crossovers
            // already set in previous anchors


            List<Anchors> anchorloop = new List<Anchors>();

            // The anchors are processed one at a time in this fixed order, so each pass sees only
            // the segments of one anchor.
            anchorloop.AddRange(new Anchors[] { Anchors.TopCenter, Anchors.Left, Anchors.BottomCenter, Anchors.Right, 
                Anchors.TopLeft, Anchors.Center, Anchors.BottomRight, 
                        Anchors.TopRight, Anchors.BottomLeft});

            BlockAddress address = new BlockAddress();

            for (int row = 0; row < FlowChartContainer.NumberOfRows; row++)
            {
                for (int col = 0; col < FlowChartContainer.NumberOfCols; col++)
                {
                    address.SetRowCol(row, col);
                    // Cells that are empty or have no segments are skipped.
                    if ((_Cells.IsEmpty(address)) || _Cells[address].Segments.Count == 0) continue;

                    foreach (Anchors myanchor in anchorloop)
                    {
                        List<Segment> loopSegments = new List<Segment>();

                        foreach (Segment seg in _Cells[row, col].Segments)
                        {
                            // collect all segments attached to this anchor of the cell

                            if ((seg.Start.Anchor == myanchor && seg.Start.Address == address) ||
                                (seg.End.Anchor == myanchor && seg.End.Address == address))
                            {
                                loopSegments.Add(seg);

                            }
                        }

                        //  remove all starting corner pieces, these have been checked and processed 
                        // by the above foreach loop

                        bool removeItem;
                        // Each removal restarts the foreach, because changing a List during its
                        // enumeration throws; the loop ends once a full pass removes nothing. This
                        // loop drops segments that turn a corner at this anchor.
                        do
                        {
                            removeItem = false;

                            foreach (Segment seg in loopSegments)
                            {
                                if ((seg.Start.Corner && seg.Start.Anchor == myanchor &&
                                    seg.Start.Address == address) || (seg.End.Corner &&
                                    seg.End.Anchor == myanchor && seg.End.Address == address))
                                {
                                    loopSegments.Remove(seg);
                                    removeItem = true;
                                    break;
                                }
                            }
                        }
                        while (removeItem);

                        // Remove internal jumps--they don't need hop overs

                        removeItem = false;

                        // Package and AutoLoop segments are dropped the same way, so they never
                        // receive hops.
                        do
                        {
                            removeItem = false;

                            foreach (Segment seg in loopSegments)
                            {
                                if (seg.Type == LineTypes.Package || seg.Type == LineTypes.AutoLoop)
                                {
                                    loopSegments.Remove(seg);
                                    removeItem = true;
                                    break;
                                }
                            }
                        }
                        while (removeItem);

                        // remove the opposite pieces
                        // This is done in a differnt way each allow Enter & Exit Seg's to be reconized
                        // the segments are removed and processing is performed only on the remaining Seg's
                        // see below "if jumpovers" for what was done so Enter Exit Seg's need no special
                        // consideration

                        bool FoundOpposite = false;

                        // Vertical segments are taken out. If any vertical segment touches this
                        // anchor, the horizontal segments that remain there need to hop over it.
                        do
                        {
                            removeItem = false;
                            foreach (Segment seg in loopSegments)
                            {
                                if (seg.Direction == Directions.Up || seg.Direction == Directions.Down)
                                {
                                    removeItem = true;
                                    loopSegments.Remove(seg);

                                    if (seg.End.Anchor == myanchor || seg.Start.Anchor == myanchor)
                                        FoundOpposite = true;

                                    break;
                                }
                            }
                        }
                        while (removeItem);

                        //  if we have jumpovers go ahead and calculate the processing
                        //  note that we have also removed every other piece of code that is not an endpoint
                        //  in either the HORZ or VERT direction.

                        if (FoundOpposite == true)
                        {
                            if (loopSegments.Count > 0)
                            {
                                // Each remaining segment gets CrossOver set on whichever of its
                                // ends uses this anchor.
                                foreach (Segment seg in loopSegments)
                                {
                                    // this section code here changed so that enter and Exit Segs
                                    // will get drawn properly

                                    if (seg.Start.Anchor == myanchor)
                                        seg.Start.CrossOver = true;
                                    if (seg.End.Anchor == myanchor)
                                        seg.End.CrossOver = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
