/*
 * Checks that the editor's in-memory flowchart model agrees with itself, and sets up the flowchart
 * editor form and its zoom table. The model has three views of the same drawing: the
 * _FCEConnectors collection of segment lists, the _Cells grid whose cells hold references to those
 * same segments, and the _Flowchart blocks with their Connections. The Validate methods
 * cross-check these views in both directions. Most of them report each problem through
 * App.TraceEditEvent and treat a run as passing when the edit-event trace count did not change.
 * FCE_Load resets all editing state and wires mouse, key, scroll and paint handlers before
 * Product_Load runs, and CalculateZoomFactors derives the zoom levels from the current control
 * width.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Specialized;

using BusinessObjects;
using AppUtilities;


namespace TELRITRO.Brarara
{
    internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
    {
        #region Properties
        /// <summary>
        /// Walks every segment of every connector and confirms that the grid cells at both its
        /// start and end addresses hold that exact segment in their Segments list. Problems are
        /// traced, not thrown, so one run reports every mismatch.
        /// </summary>
        private bool ValidateFCEConnectorsAgainstCellsSegments()
        {
            // Snapshot of the trace counter; the result compares against it, so any trace logged
            // during this call, including ones from other code triggered here, makes the method
            // return false.
            int count = App.EditEventsTraceCount;

            // check connectors against segments

            foreach (KeyValuePair<int, FCEConnector> pair in _FCEConnectors)
            {
                // A connector is enumerable as its segments, so both of each segment's endpoints
                // are checked independently.
                foreach (Segment segment in pair.Value)
                {
                    Cell cell;

                    // Indexing _Cells by a segment point's address; a null result means no cell
                    // object exists there, which is reported as an empty start cell.
                    cell = _Cells[segment.Start.Address];
                    if (cell == null) App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon2Cell_EmptyStartCell, "The cell where this segment should start is empty.");
                    else
                    {
                        bool CellHasSegment = false;

                        // Linear scan using ==, so a segment counts as present only if the cell's
                        // list holds an entry equal under Segment's == operator.
                        for (int i = 0; i < cell.Segments.Count; i++)
                        {
                            if (cell.Segments[i] == segment)
                            {
                                CellHasSegment = true;
                                break;
                            }
                        }

                        if (!CellHasSegment) App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon2Cell_NoSegInStartCell, "The cell where this segment should start does not contain a reference to this segment.");
                    }

                    // Same check for the end cell; when a segment starts and ends in the same
                    // cell, that cell is simply examined twice.
                    cell = _Cells[segment.End.Address];
                    if (cell == null) App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon2Cell_EmptyEndCell, "The cell where this segment should end is empty.");
                    else
                    {
                        bool CellHasSegment = false;

                        for (int i = 0; i < cell.Segments.Count; i++)
                        {
                            if (cell.Segments[i] == segment)
                            {
                                CellHasSegment = true;
                                break;
                            }
                        }

                        if (!CellHasSegment) App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon2Cell_NoSegInEndCell, "The cell where this segment should end does not contain a reference to this segment.");
                    }
                }
            }

            // True only when neither loop above added a trace event.
            return count == App.EditEventsTraceCount;
        }

        /// <summary>
        /// Reverse of the previous check: scans the whole grid row by row and confirms that each
        /// segment a cell holds is also listed in the connector its ConnectorID names.
        /// </summary>
        private bool ValidateCellSegmentsAgainstFCEConnectors()
        {
            int count = App.EditEventsTraceCount;

            for (int row = 0; row < FlowChartContainer.NumberOfRows; row++)
            {
                for (int col = 0; col < FlowChartContainer.NumberOfCols; col++)
                {
                    if (_Cells[row, col] != null)
                    {
                        foreach (Segment segment in _Cells[row, col].Segments)
                        {
                            // Looks the owning connector up by the segment's ConnectorID; a null
                            // result is traced and the segment skipped, since there is no list to
                            // search.
                            List<Segment> connector = _FCEConnectors[segment.ConnectorID];
                            if (connector == null)
                            {
                                App.TraceEditEvent(TraceEventType.Verbose, EditEventID.Seg2FCECon_NoSegInStartCell, "The cell where this segment should end does not contain a reference to this segment.");
                                continue; // go to next segment
                            }

                            bool IsSegmentAssociatedWithConnector = false;
                            // Linear scan of the connector's segments using ==; the loop stops at
                            // the first match.
                            for (int index = 0; index < connector.Count; index++)
                            {
                                if (connector[index] == segment)
                                {
                                    IsSegmentAssociatedWithConnector = true;
                                    break;
                                }
                            }

                            if (!IsSegmentAssociatedWithConnector) App.TraceEditEvent(TraceEventType.Verbose, EditEventID.Seg2FCECon_NoSegInEndCell, "The cell where this segment should end does not contain a reference to this segment.");
                        }
                    }
                }
            }

            return count == App.EditEventsTraceCount;
        }

        /// <summary>
        /// Flags connectors that begin at the same grid point. Unlike the other checks, this one
        /// tracks failure with its own flag instead of the trace count.
        /// </summary>
        private bool ValidateDuplicateConnectors()
        {
            bool connectors_are_valid = true;
            SortedList<string, string> sorted_list = new SortedList<string, string>();

            foreach (FCEConnector fconnector in _FCEConnectors.Values)
            {
                // The key joins the first segment point's address and anchor, so two connectors
                // starting from the same cell but from different anchors, such as right side and
                // bottom, get different keys and both pass.
                string first_point = fconnector.FirstSegmentPoint.Address.ToString() + "," + fconnector.FirstSegmentPoint.Anchor.ToString();
                string unused = null;
                // The SortedList is used only as a set of keys already seen; the second and any
                // later connector with a seen key is traced and makes the result false.
                if (!sorted_list.TryGetValue(first_point, out unused))
                {
                    sorted_list.Add(first_point, first_point);
                }
                else
                {
                    App.TraceEditEvent(TraceEventType.Verbose, EditEventID.DuplicateConnector, "Duplicate connector found:  " + first_point);
                    connectors_are_valid = false;
                }
            }

            return connectors_are_valid;
        }

        /// <summary>
        /// Checks that no two segment endpoints share an object, and that every segment referenced
        /// from a cell belongs to some connector, comparing by reference throughout.
        /// </summary>
        private bool ValidateUniqueFCEObjects()
        {
            int count = App.EditEventsTraceCount;

            // verify that all the objects in the FCEConnectors collection are unique

            List<SegmentPoint> points = new List<SegmentPoint>();
            // Gathers each segment's Start and End into one flat list so they can all be compared
            // pairwise below.
            foreach (FCEConnector fconnector in _FCEConnectors.Values)
            {
                foreach (Segment segment in fconnector)
                {
                    points.Add(segment.Start);
                    points.Add(segment.End);
                }
            }

            // Compares every pair once: with n points this is n(n-1)/2 comparisons, e.g. 3
            // segments give 6 points and 15 pairs. Each offending pair logs its own trace.
            for (int i = 0; i < points.Count; i++)
            {
                for (int index = i + 1; index < points.Count; index++)
                {
                    if (ReferenceEquals(points[i], points[index]))
                    {
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.SharedSegPointsInFCEConnectors, "Shared SegmentPoint objects found in FCEConnectors collection.");
                    }

                    // A separate test on the Address objects: two distinct SegmentPoint objects
                    // can still share one BlockAddress instance, which is traced as its own event.
                    if (ReferenceEquals(points[i].Address, points[index].Address))
                    {
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.SharedBlkAddrsInFCEConnectors, "Shared BlockAddress objects found in FCEConnectors collection.");
                    }
                }
            }

            // verify that all the objects in the Cell.Segments collection are found in the FCEConnectors collection

            for (int row = 0; row < FlowChartContainer.NumberOfRows; row++)
            {
                for (int col = 0; col < FlowChartContainer.NumberOfCols; col++)
                {
                    // Empty grid positions have no Segments list and are skipped.
                    if (_Cells[row, col] == null) continue;

                    bool FoundMatchingFCE = false;

                    foreach (Segment Cell_Segment in _Cells[row, col].Segments)
                    {
                        foreach (FCEConnector fconnector in _FCEConnectors.Values)
                        {
                            foreach (Segment fconnector_segment in fconnector)
                            {
                                // The flag is overwritten by each comparison, so after the inner
                                // loops it reflects whether the last comparison made matched,
                                // which is true whenever a break fired.
                                FoundMatchingFCE = ReferenceEquals(Cell_Segment, fconnector_segment);
                                if (FoundMatchingFCE) break;
                            }

                            if (FoundMatchingFCE) break;
                        }

                        // A cell segment with no reference-equal segment in any connector is
                        // traced once.
                        if (!FoundMatchingFCE)
                        {
                            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.CellSegmentNotInFCEConnectors, "No matching FCEConnectors segment found for segment in Cell.");
                        }
                    }
                }
            }

            // True only when no trace was logged by either part above.
            return count == App.EditEventsTraceCount;
        }

        /// <summary>
        /// Checks one connector given as its anchor points: the first point must sit in a source
        /// block, the last in a destination block, the source block's connection must match the
        /// connector's end, and consecutive points must line up. Problems are appended to _Errors
        /// as text.
        /// </summary>
        private bool ValidateFlowchartConnector(List<ConnectorPoint> pointList)
        {
            if (pointList.Count < 2)
            {
                _Errors.Add("Connector must have at least two points");
            }

            // validate point list
            BlockAddress address = pointList[0].Address;
            // Finds the block whose top-left cell is the first point's address; if none, the point
            // may lie in a lower row of a taller block, which the loop below searches for.
            BlockBase block = _Flowchart.BlockReferenceForAddress(address);
            if (block == null)
            {
                // see if we are inside of a multi line block
                for (BlockAddress index = new BlockAddress(address.Row - 1, address.Col); index.Row >= 0; --index.Row)
                {
                    block = _Flowchart.BlockReferenceForAddress(index);
                    if (block != null)
                    {
                        // Example: a block at row 3 with Height 2 and a point at row 4 gives 4-3 =
                        // 1, not greater than 1, so the point is inside; a point at row 5 gives 2
                        // > 1 and the found block is discarded.
                        if ((address.Row - index.Row) > (block.Height - 1)) block = null; // we are not inside a multiline block
                        break;
                    }
                }
            }

            // Same lookup for the last point, the connector's destination end.
            address = pointList[pointList.Count - 1].Address;
            BlockBase block2 = _Flowchart.BlockReferenceForAddress(address);
            if (block2 == null)
            {
                // see if we are inside of a multi line block
                for (BlockAddress index = new BlockAddress(address.Row - 1, address.Col); index.Row >= 0; --index.Row)
                {
                    block2 = _Flowchart.BlockReferenceForAddress(index);
                    if (block2 != null)
                    {
                        // Like the source search above, this test uses > so a cell on the last
                        // row of a multi-row block is treated as inside it.
                        if ((address.Row - index.Row) > (block2.Height - 1)) block2 = null; // we are not inside a multiline block
                        break;
                    }
                }
            }

            // When either end has no block, both missing ends are reported and the connection
            // checks are skipped, since they need both blocks.
            if (block == null || block2 == null)
            {
                if (block == null)
                {
                    _Errors.Add("There is no source block in the first anchor's cell.");
                }
                if (block2 == null)
                {
                    _Errors.Add("There is no destination block in the last anchor's cell.");
                }
            }
            else
            {
                Connection connection;

                // The first point's anchor selects which source connection to look up;
                // BlockRightSide and Right are treated alike, as are BlockBottom and BottomCenter.
                // Each else-if chain stops at its first failed check, so one connector adds at
                // most one error here.
                switch (pointList[0].Anchor)
                {
                    case Anchors.BlockRightSide:
                    case Anchors.Right:
                        connection = block.Connections.Find(Connections.RightSideAnchor_Source);
                        if (connection == null) _Errors.Add("Source block does not have a RightSide connection.");
                        else if (connection.DestBlock == null) _Errors.Add("Connection's destination is null.");
                        else if (connection.DestBlock.Address != pointList[pointList.Count - 1].Address) _Errors.Add("Connection's destination address does not match connector's.");
                        else if (connection.DestAnchor != pointList[pointList.Count - 1].Anchor) _Errors.Add("Connection's destination anchor does not match connector's.");
                        break;
                    case Anchors.BlockBottom:
                    case Anchors.BottomCenter:
                        connection = block.Connections.Find(Connections.BottomAnchor_Source);
                        if (connection == null) _Errors.Add("Source block does not have a Bottom connection.");
                        else if (connection.DestBlock == null) _Errors.Add("Connection's destination is null.");
                        else if (connection.DestBlock.Address != pointList[pointList.Count - 1].Address) _Errors.Add("Connection's destination address does not match connector's.");
                        else if (connection.DestAnchor != pointList[pointList.Count - 1].Anchor) _Errors.Add("Connection's destination anchor does not match connector's.");
                        break;
                    case Anchors.BlockLeftSide:
                        connection = block.Connections.Find(Connections.LeftSideAnchor_Source);
                        if (connection == null) _Errors.Add("Source block does not have a LeftSide connection.");
                        else if (connection.DestBlock == null) _Errors.Add("Connection's destination is null.");
                        else if (connection.DestBlock.Address != pointList[pointList.Count - 1].Address) _Errors.Add("Connection's destination address does not match connector's.");
                        else if (connection.DestAnchor != pointList[pointList.Count - 1].Anchor) _Errors.Add("Connection's destination anchor does not match connector's.");
                        break;
                    default:
                        _Errors.Add("Invalid source block anchor.");
                        break;
                }

                // The last point's anchor must be BlockTop or BlockLeftSide; any other anchor is
                // an error.
                switch (pointList[pointList.Count - 1].Anchor)
                {
                    case Anchors.BlockTop:
                        connection = block.Connections.Find(Connections.TopAnchor_Destination);
                        if (connection == null) _Errors.Add("Source block does not connect to the destination block's Top anchor.");
                        break;
                    case Anchors.BlockLeftSide:
                        connection = block.Connections.Find(Connections.LeftSideAnchor_Destination);
                        if (connection == null) _Errors.Add("Source block does not connect to the destination block's LeftSide anchor.");
                        break;
                    default:
                        _Errors.Add("Invalid destination block anchor.");
                        break;
                }
            }


            // A two-point connector where either point is LoopBack must start at BlockRightSide
            // and end at BlockTop in the same cell; the checks run in order and only the first
            // failure is recorded.
            if (pointList.Count == 2 && (pointList[0].Type == LineTypes.LoopBack || pointList[1].Type == LineTypes.LoopBack))
            {
                if (pointList[0].Type != LineTypes.LoopBack) _Errors.Add("First point in loopback connector it not of LineType.LoopBack.");
                else if (pointList[0].Anchor != Anchors.BlockRightSide) _Errors.Add("First point in loopback connector not anchored at BlockRightSide.");
                else if (pointList[1].Type != LineTypes.LoopBack) _Errors.Add("Second point in loopback connector it not of LineType.LoopBack.");
                else if (pointList[1].Anchor != Anchors.BlockTop) _Errors.Add("Second point in loopback connector anchored at BlockTop.");
                else if (pointList[0].Address != pointList[1].Address) _Errors.Add("Loopback connector does not start and end in the same cell.");
            }
            else
            {
                // For ordinary connectors each adjacent pair of points is measured: Direction None
                // means the pair is not on a straight line, and zero segments means the two points
                // coincide.
                for (int i = 0; i < pointList.Count - 1; i++)
                {
                    Measurement distance = FCEUtil.MeasureDistance(pointList[i].Address, pointList[i].Anchor, pointList[i + 1].Address, pointList[i + 1].Anchor);
                    if (distance.Direction == Directions.None) _Errors.Add("Consecutive anchors are not in a line.");
                    else if (distance.Segments == 0) _Errors.Add("Consecutive anchor are the same point.");
                }
            }

            // _Errors is not cleared in this method, so errors already present before the call
            // also make it return false.
            return _Errors.Count == 0;
        }

        /// <summary>
        /// Runs on open to realign block connections with drawn connectors. For each connection
        /// ending at a block's top anchor it looks for a connector drawn from the same block and
        /// anchor to the same destination block, rewrites the connection with that connector's end
        /// anchor, and tells the user.
        /// </summary>
        private void TemporaryPatchToCleanUpConnectionConnectorLinkagesOnOpen()
        {
            StringBuilder sb = new StringBuilder();

            List<BlockBase> blocks_to_resave = new List<BlockBase>();
            foreach (BlockBase block in _Flowchart.Blocks)
            {
                // A deleted block is only traced; its connections are still examined below.
                if (block.Deleted) App.TraceEditEvent(TraceEventType.Verbose, EditEventID.BlockIsDeleted, string.Format("The block at {0} is marked as deleted.", block.Address.ToString()));
                
                foreach (Connection connection in block.Connections)
                {
                    // only look at vertical connections (they are the ones that had/have problems)
                    if (connection.DestBlock != null && connection.DestAnchor == Anchors.BlockTop)
                    {
                        // now see if the FCEConnectors collection has a match
                        // 1. there is no easy to find the dest block and know if there is a connector with it's as the source block,
                        //    so I will just go through the list by brute force.
                        foreach (KeyValuePair<int, FCEConnector> item in _FCEConnectors)
                        {
                            FCEConnector f_connector = item.Value;
                            // A match needs the connector's first segment to start at this block
                            // with the connection's source anchor and its last segment to end at
                            // the connection's destination block's address; the end anchor is not
                            // compared, because it is what gets copied.
                            if (f_connector[0].Start.Address == block.Address
                                && f_connector[0].Start.Anchor == connection.SourceAnchor
                                && f_connector[f_connector.Count - 1].End.Address == connection.DestBlock.Address)
                            {
                                // Reapplies the connection with the same type, destination and
                                // source anchor, taking the destination anchor from the
                                // connector's final segment end.
                                block.UpdateConnection(connection.Type, connection.DestBlock, connection.SourceAnchor, f_connector[f_connector.Count - 1].End.Anchor);
                                // The cell name joins the column letter from App.ColumnNames with
                                // the zero-based row offset by App.FirstRow, matching the labels
                                // the user sees.
                                if (connection.SourceAnchor == Anchors.BlockRightSide) sb.Append(string.Format("The block @ {0}{1} was found to have a broken right side connection/connector linkage and was repaired", App.ColumnNames[block.Address.Col], block.Address.Row + App.FirstRow));
                                else sb.Append(string.Format("The block @ {0}{1} was found to have a broken bottom connection/connector linkage and was repaired", App.ColumnNames[block.Address.Col], block.Address.Row + App.FirstRow));
                                sb.Append(Environment.NewLine);
                                // The box is shown once for each matched connector, inside the
                                // search loop.
                                MessageBox.Show(sb.ToString(), "Beta Advisory", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                } 
            }
        }

        /// <summary>
        /// Delegates to the loaded flowchart's own change flag; with no flowchart loaded it reports
        /// no changes.
        /// </summary>
        internal override bool ChangesMade
        {
            get
            {
                if (_Flowchart != null) return _Flowchart.ChangesMade;
                else return false;
            }
        }

        /// <summary>
        /// Plain read and write of _CloseOption; FCE_Load resets it to Normal.
        /// </summary>
        internal override CloseOptions CloseOption
        {
            get
            {
                return _CloseOption;
            }
            set
            {
                _CloseOption = value;
            }
        } 
        #endregion
        #region Constructors
        /// <summary>
        /// Builds the form and sets up menus and row/column selector sizes. Editing state is
        /// created later in FCE_Load, not here.
        /// </summary>
        public FrmFlowChartEditor(FrmMain host)
            : base(host)
        {
            this.InitializeComponent();

            // Points the base editor's chart container at this form's flowchart control.
            ChartContainer = FlowChartContainer;
            // The paste-offset item is created in code with its click handler, using the resource
            // text as its label.
            mnuEditPasteOffset = new ToolStripMenuItem(FlowChart_Resources.EditPasteOffsetMenu, null, mnuEditPasteOffset_Click);

            // The find-data-item entry is both hidden and disabled, while offset-data-items stays
            // visible but starts disabled until something enables it.
            mnuEditFindDataItem.Visible = false;
            mnuEditFindDataItem.Enabled = false;
            mnuEditOffsetDataItems.Visible = true;
            mnuEditOffsetDataItems.Enabled = false;

            /* we have to do a hack here in order to make the open and
             * close options appear in the right place in the file menu
             */ 
            mnuFileSave.MergeIndex = 9;
            mnuFileSaveAs.MergeIndex = 10;
            mnuFileClose.MergeIndex = 11;
            mnuFilePrint.MergeIndex = 12;
            mnuFilePrintPreview.MergeIndex = 13;

            // Fixed thickness for the column header strip and the row header strip.
            ColSelectorPnl.Height = 20;
            RowSelectorPnl.Width = 20;
            _EasyTracCellSegments = new EasyTracStates[30];
        } 
        #endregion
        #region Event Subroutines
        /// <summary>
        /// Runs when the form loads: resets every mode flag and in-process drawing object, creates
        /// empty connector, note and selection collections, loads cursors, initialises mouse and
        /// key state, and hooks the control events, ending with Product_Load.
        /// </summary>
        private void FCE_Load(object Sender, EventArgs e)
        {
            _Mode = Modes.Existing;
            _RedrawMode = RedrawModes.None;
            // Monitor mode opens the grid in interactive mode; otherwise it opens in drawing mode.
            _GridMode = App.MonitorMode ? GridModes.Interactive : GridModes.Drawing;
            ToolBar_UncheckAll();
            _CachedMode = GridModes.Drawing;
            _ConnectMode = ConnectModes.None;
            _BlockDrawingMode = BlockTypes.Undefined;
            _CloseOption = CloseOptions.Normal;
            _DescriptionMode = false;
            _PopUpMenu = false;

            // Fresh, empty holders for a line or do-loop being drawn, so no partial drawing
            // survives into the new session.
            _InProcessLine = new List<Segment>();
            _InProcessSegmentStart = new SegmentPoint();
            // No segment in progress, as every other reset of the in-process line sets it.
            _InProcessSegmentStart.Anchor = Anchors.None;
            _InProcessMouseLine = new List<Segment>();
            _InProcessDoLoop = new DoLoopInfo(BlockAddress.None, BlockAddress.None);

            _EditBlockAddress = BlockAddress.None;

            // The connector list starts empty here; the Validate methods above read it together
            // with _Cells once a chart has been filled in.
            _FCEConnectors = new FCEConnectorList();
            _Notes = new List<Note>();
            _Selection = new Selections();
            EditMenuItemEnable(false, EditMenuItems.CCP);

            _DrawingCache = new DrawingCache();
            _Draw = new FCE_Draw(_DrawingCache);

            // load up custom cursors
            _BlockCursor = new Cursor(GetType(), "MDI_Children.LogicEditor_Common.Cursors.Block.Cur");
            // Each Cursor is built from a resource embedded with this form's type, named by the
            // given string.
            _ConnectCursor = new Cursor(GetType(), "MDI_Children.LogicEditor_Common.Cursors.Connect.Cur");
            _DiamondCursor = new Cursor(GetType(), "MDI_Children.LogicEditor_Common.Cursors.Diamond.Cur");
            _NoteResizeCursor = new Cursor(GetType(), "MDI_Children.LogicEditor_Common.Cursors.Hand.Cur");
            _MoveCursor = new Cursor(GetType(), "MDI_Children.LogicEditor_Common.Cursors.Move.Cur");
            _PasteCursor = new Cursor(GetType(), "MDI_Children.LogicEditor_Common.Cursors.Paste.Cur");
            _CursorType = CursorTypes.Default;


            // initialize mouse variables
            _Mouse = default(MouseInfo);
            // The mouse state starts uncaptured, with no drag, no segment and no auto-scroll.
            _Mouse.Captured = false;
            _Mouse.Position = Point.Empty;
            _Mouse.DragMode = ObjectDragModes.None;
            _Mouse.DragStart = BlockAddress.None;
            _Mouse.CellRelative = Point.Empty;
            _Mouse.Row = 2;
            _Mouse.Col = 2;
            _Mouse.Anchor = Anchors.BlockTop;
            _Mouse.Segment = MouseSegments.None;
            _Mouse.NoteResizeSide = Sides.None;
            _Mouse.AutoScroll = false;
            // The scroll timer gets its 250 ms interval and tick handler but is not started here.
            _Mouse.ScrollTimer = new Timer();
            _Mouse.ScrollTimer.Tick += new EventHandler(Mouse_ScrollTimerTick);
            _Mouse.ScrollTimer.Interval = 250;

            // initialize key variables
            _Key = default(KeyBits);
            // Each CreateMask call returns the next bit after the previous mask, so the fifteen
            // keys get the successive bits 1, 2, 4 and so on up to 16384 for PageDown.
            _Key.Alt = BitVector32.CreateMask();
            _Key.BackSpace = BitVector32.CreateMask(_Key.Alt);
            _Key.Control = BitVector32.CreateMask(_Key.BackSpace);
            _Key.Delete = BitVector32.CreateMask(_Key.Control);
            _Key.DownArrow = BitVector32.CreateMask(_Key.Delete);
            _Key.Escape = BitVector32.CreateMask(_Key.DownArrow);
            _Key.LeftArrow = BitVector32.CreateMask(_Key.Escape);
            _Key.RightArrow = BitVector32.CreateMask(_Key.LeftArrow);
            _Key.Shift = BitVector32.CreateMask(_Key.RightArrow);
            _Key.UpArrow = BitVector32.CreateMask(_Key.Shift);
            _Key.ShiftToggle = BitVector32.CreateMask(_Key.UpArrow);
            _Key.Home = BitVector32.CreateMask(_Key.ShiftToggle);
            _Key.End = BitVector32.CreateMask(_Key.Home);
            _Key.PageUp = BitVector32.CreateMask(_Key.End);
            _Key.PageDown = BitVector32.CreateMask(_Key.PageUp);
            // All key bits start clear; _KeyDown records which of the masked keys are currently
            // held.
            _KeyDown = new BitVector32(0);

            // create main popup menu
            _BlockPopUpMenu = new ContextMenuStrip();

            // create a popup menu for connectors
            _ConnectorPopUpMenu = new ContextMenuStrip();

            // hook up Flow Chart mouse and paint events
            _Host.Cell = App.ColumnNames[0] + Convert.ToString(0);

            // Scrolling is hooked on the container, while mouse and paint events are hooked on the
            // inner flowchart control.
            FlowChartContainer.HorizontalScroll += new System.EventHandler(HorizontalScrollEvent);
            FlowChartContainer.VerticalScroll += new System.EventHandler(VerticalScrollEvent);
            FlowChartContainer.FlowChart.MouseLeave += new EventHandler(Mouse_Leave);
            FlowChartContainer.FlowChart.MouseDown += new MouseEventHandler(Mouse_Down);
            FlowChartContainer.FlowChart.MouseMove += new MouseEventHandler(Mouse_Move);
            FlowChartContainer.FlowChart.MouseClick += new MouseEventHandler(Mouse_Click);
            FlowChartContainer.FlowChart.MouseDoubleClick += new MouseEventHandler(Mouse_DoubleClick);
            FlowChartContainer.FlowChart.MouseEnter += new EventHandler(Mouse_Enter);
            FlowChartContainer.FlowChart.MouseUp += new MouseEventHandler(Mouse_Up);
            FlowChartContainer.FlowChart.Paint += new PaintEventHandler(FCE_Paint);
            // Drag-and-drop handlers, and AllowDrop itself, are turned on only when the host uses
            // the drop-down block toolbar.
            if (_Host.DropDownStyleBlockToolBar)
            {
                FlowChartContainer.FlowChart.DragDrop += new DragEventHandler(FrmFlowChartEditor_DragDrop);
                FlowChartContainer.FlowChart.DragEnter += new DragEventHandler(FrmFlowChartEditor_DragEnter);
                FlowChartContainer.FlowChart.DragLeave += new EventHandler(FrmFlowChartEditor_DragLeave);
                FlowChartContainer.FlowChart.DragOver += new DragEventHandler(FrmFlowChartEditor_DragOver);
                FlowChartContainer.FlowChart.AllowDrop = true;
            }
            // Key and focus events are taken from the container, and client-size changes from the
            // form itself.
            FlowChartContainer.KeyDown += new KeyEventHandler(FCE_KeyDown);
            FlowChartContainer.KeyUp += new KeyEventHandler(FCE_KeyUp);
            FlowChartContainer.LostFocus += new EventHandler(FCE_LostFocus);
            ClientSizeChanged += new EventHandler(FCE_ClientSizeChanged);

            // The row selector menu has four entries, each paired with its image by index 0 to 3
            // from RowColSelectorImages.
            _RowSelectorPopUpMenu = new ContextMenuStrip();
            _RowSelectorPopUpMenu.Items.Add(FlowChart_Resources.RowSelectorContextMenu_InsertBefore, RowColSelectorImages.Images[0], new System.EventHandler(mnuRowInsertBefore));
            _RowSelectorPopUpMenu.Items.Add(FlowChart_Resources.RowSelectorContextMenu_InsertAfter, RowColSelectorImages.Images[1], new System.EventHandler(mnuRowInsertAfter));
            _RowSelectorPopUpMenu.Items.Add(FlowChart_Resources.RowSelectorContextMenu_DeleteRow, RowColSelectorImages.Images[2], new System.EventHandler(mnuRowDelete));
            _RowSelectorPopUpMenu.Items.Add(FlowChart_Resources.RowSelectorContextMenu_DeleteRowContents, RowColSelectorImages.Images[3], new System.EventHandler(mnuRowDeleteContents));

            // Product_Load runs after all handlers and state above exist, so it can rely on them.
            Product_Load();

            // The spin-up flag is cleared only once loading has finished.
            _SpinningUp = false;

            _DebugCellFocusAddress = new BlockAddress(0, 0);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Rebuilds the zoom table from the current control width and applies the flowchart's
        /// stored zoom level to the container. Because the base depends on the flowchart width,
        /// calling it again after a resize changes every factor.
        /// </summary>
        private void CalculateZoomFactors()
        {
            _ZoomFactors = new Dictionary<string, ZoomSetting>();

            float sfaxh;
            // The base makes 100% show five cells across the control: e.g. a 1000-pixel-wide
            // control with 100-pixel cells gives (1000 / 5) / 100 = 2.0.
            sfaxh = ((float)FlowChartContainer.FlowChart.Width / 5.0f) / (float)DrawingMetrics.CellSize.Width;

            float baseValue = sfaxh;

            //@level percentage sf-factor column
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_200, new ZoomSetting(baseValue * 2.0f, 1));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_190, new ZoomSetting(baseValue * 1.9f, 1));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_180, new ZoomSetting(baseValue * 1.8f, 1));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_175, new ZoomSetting(baseValue * 1.75f, 1));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_170, new ZoomSetting(baseValue * 1.7f, 1));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_160, new ZoomSetting(baseValue * 1.6f, 1));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_150, new ZoomSetting(baseValue * 1.5f, 1));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_140, new ZoomSetting(baseValue * 1.4f, 1));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_130, new ZoomSetting(baseValue * 1.3f, 1));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_125, new ZoomSetting(baseValue * 1.25f, 1));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_120, new ZoomSetting(baseValue * 1.2f, 1));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_110, new ZoomSetting(baseValue * 1.1f, 1));
            // 100% uses the base unchanged; the levels above it share the second value 1, while
            // the smaller levels use 2, 3 or 5.
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_100, new ZoomSetting(baseValue * 1.0f, 1));
            // Below 100% the second constructor value rises: 2 at 75%, 3 at 50%, and 5 from 25%
            // down to 10%.
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_75, new ZoomSetting(baseValue * 0.75f, 2));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_50, new ZoomSetting(baseValue * 0.5f, 3));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_25, new ZoomSetting(baseValue * 0.25f, 5));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_20, new ZoomSetting(baseValue * 0.20f, 5));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_15, new ZoomSetting(baseValue * 0.15f, 5));
            _ZoomFactors.Add(FlowChart_Resources_Invariant.Zoom_Percent_10, new ZoomSetting(baseValue * 0.10f, 5));

            // The flowchart's Zoom must be one of the keys above, or the dictionary lookup throws;
            // the same factor goes to both axes, so zooming keeps cells in proportion.
            FlowChartContainer.Zoom.sx = _ZoomFactors[_Flowchart.Zoom].ZoomFactor;
            FlowChartContainer.Zoom.sy = _ZoomFactors[_Flowchart.Zoom].ZoomFactor;
        }
        #endregion
    }
}
