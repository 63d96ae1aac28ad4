/*
 * Checks whether blocks and connectors held in the project's paste buffer can be dropped at their
 * target cells, and drives interactive drawing of a connector line cell by cell. The two CCP_
 * tests append localized reasons to a shared StringBuilder and report success by whether they
 * added text. The IPL_ methods share editor state: _ConnectMode, _InProcessSegmentStart, the
 * committed _InProcessLine and the mouse preview _InProcessMouseLine. IPL_Start must run first;
 * IPL_Continue commits or auto-routes segments; IPL_ResetSegment undoes the last committed segment
 * and IPL_Reset cancels the whole line.
 */
using System;
using System.Collections.Generic;
using AppUtilities;
using BusinessObjects;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

namespace TELRITRO.Brarara
{
    internal sealed partial class FrmFlowChartEditor
    {
        #region Methods

        #region Private

        /// <summary>
        /// Walks every row a pasted or moved block would cover in its target column and records
        /// each reason the drop is refused; returns true only if no reason was appended.
        /// </summary>
        private bool CCP_TestBlockDropability(EditOpTypes opType, BlockPasteItem pasteBlock, List<int> connectorExcludeList, StringBuilder sbError)
        {
            Debug.Assert(opType == EditOpTypes.Paste || opType == EditOpTypes.Move,
                "opType == EditOpTypes.Paste || opType == EditOpTypes.Move");

            // Success is judged by growth of the builder rather than by its being empty, so a
            // caller can reuse one builder across several blocks and still test each block alone.
            int lengthBefore = sbError.Length;


            // Only the column of BlockPasteAddress is checked, one cell per row; a block of Height
            // 3 pasted at row 5 tests rows 5, 6 and 7.
            for (int j = 0; j < pasteBlock.Height; j++)
            {
                BlockAddress currentCellAddress = new BlockAddress(pasteBlock.BlockPasteAddress.Row + j, pasteBlock.BlockPasteAddress.Col);

                // Verilen yeni hücre bölgesinde(currentCellAddress) bir blok başkası tarafından işgal edilmiş mi?

                if (_Cells.IsEmpty(currentCellAddress) == true)
                {
                    continue;
                }

                // A cell held by another block refuses the drop, except during a Move when the
                // occupying block is itself in the paste buffer, i.e. it is moving too and will
                // vacate the cell; in that case the segment checks below still run.
                if (_Cells.ContainsBlock(currentCellAddress) == true)
                {
                    if (opType != EditOpTypes.Move || _Project.PasteBuffer.FindBlockItem(currentCellAddress, false) == null)
                    {
                        sbError.Append(string.Format(FlowChart_Resources.CCP_CantDropReason1,
                            App.ColumnNames[currentCellAddress.Col], currentCellAddress.Row + App.FirstRow));
                        sbError.Append(Environment.NewLine);
                        // This break leaves the whole row loop, so after an occupied-cell reason
                        // no further rows of this block are examined.
                        break;
                    }
                }

                foreach (Segment currentSegment in _Cells[currentCellAddress].Segments)
                {
                    // During a Move, segments of connectors named in connectorExcludeList are
                    // ignored; a null list means none are excluded.
                    if (opType == EditOpTypes.Move && connectorExcludeList != null && connectorExcludeList.Contains(currentSegment.ConnectorID))
                    {
                        continue;
                    }

                    // Verilen hücre bölgesinde, hareket eden bir blok yüzünden çıkan bir çizgi var mı?

                    if (FCEUtil.GoesThroughCenter(currentSegment))
                    {
                        sbError.Append(string.Format(FlowChart_Resources.CCP_CantDropReason2,
                            App.ColumnNames[currentCellAddress.Col], currentCellAddress.Row + App.FirstRow));
                        sbError.Append(Environment.NewLine);
                        // This break, and the two below, leave only the segment loop; checking
                        // goes on with the next row, so one block can collect several reasons.
                        break;
                    }

                    // For a tall block a segment may touch the cell's top edge only in the first
                    // row and its bottom edge only in the last. With Height 3, row j=0 refuses
                    // bottom-row segments, j=1 refuses both, and j=2 refuses top-row segments. A
                    // one-row block skips these checks.
                    if (pasteBlock.Height > 1)
                    {
                        // Verilen bölgede (currentCellAddress) hareket eden bloğun üst sınırını aşan bir çizgi var mı?

                        if (FCEUtil.InTopRow(currentSegment) == true && j > 0)
                        {
                            sbError.Append(string.Format(FlowChart_Resources.CCP_CantDropReason3,
                                App.ColumnNames[currentCellAddress.Col], currentCellAddress.Row + App.FirstRow));
                            sbError.Append(Environment.NewLine);
                            break;
                        }

                        // Verilen bölgede (currentCellAddress) hareket eden bloğun alt sınırını aşan bir çizgi var mı?

                        if (FCEUtil.InBottomRow(currentSegment) == true && j < pasteBlock.Height - 1)
                        {
                            sbError.Append(string.Format(FlowChart_Resources.CCP_CantDropReason4,
                                App.ColumnNames[currentCellAddress.Col], currentCellAddress.Row + App.FirstRow));
                            sbError.Append(Environment.NewLine);
                            break;
                        }
                    }
                }
            }

            // True when this call appended nothing.
            return sbError.Length == lengthBefore;
        }

        /// <summary>
        /// Tests whether a copied connection can still be routed between its blocks at their new
        /// positions, appending a reason when the route is blocked; returns true when nothing was
        /// appended.
        /// </summary>
        private bool CCP_TestForConnectorRoutability(EditOpTypes opType, ConnectionPasteItem pasteConnection, StringBuilder sbError)
        {
            Debug.Assert(opType == EditOpTypes.Paste || opType == EditOpTypes.Move,
                "opType == EditOpTypes.Paste || opType == EditOpTypes.Move");

            int lengthBefore = sbError.Length;
            // For a Move the detailed route is computed in test mode; for a Paste it is not.
            bool testMode = opType == EditOpTypes.Move;
            BlockPasteItem sourceBlock = _Project.PasteBuffer.FindBlockItem(pasteConnection.SourceAddress, false);
            BlockPasteItem destBlock = _Project.PasteBuffer.FindBlockItem(pasteConnection.DestAddress, false);

            // Connections whose source or destination block is not in the paste buffer, that have
            // no RouteList, or that are LoopBack lines are not tested and count as routable.
            if (sourceBlock != null && destBlock != null && pasteConnection.RouteList != null)
            {
                if (pasteConnection.LineType != LineTypes.LoopBack)
                {
                    // The route starts at the source block's paste position; routeStart is built
                    // as a new BlockAddress from it so the row changes below work on routeStart
                    // rather than on the paste item's address.
                    BlockAddress routeStart = new BlockAddress(sourceBlock.BlockPasteAddress);

                    if (pasteConnection.SourceAnchor == Anchors.BottomCenter ||
                        pasteConnection.SourceAnchor == Anchors.BottomCenter)
                    {
                        // A bottom anchor starts the route on the block's last row: Height 3 at
                        // row 4 gives row 6.
                        routeStart.Row = routeStart.Row + sourceBlock.Height - 1;
                    }
                    else
                    {
                        // Otherwise the route starts on the middle row, using integer division:
                        // Height 3 adds 1, Height 2 adds 0, Height 1 adds 0.
                        routeStart.Row = routeStart.Row + ((sourceBlock.Height - 1) / 2);
                    }

                    DetailedRoute dr = IPL_AutoRoute_DetailedRoute(pasteConnection.RouteList,
                        routeStart, pasteConnection.SourceAnchor, testMode);

                    if (dr.Status == PathStatuses.Blocked)
                    {
                        switch (opType)
                        {
                            case EditOpTypes.Move:
                                // For a Move the message names the block still on the grid and its
                                // current BlockAddress, so the user sees where the block is now.
                                sbError.AppendFormat(FlowChart_Resources.CCP_CantDropReason5_Move,
                                    FCEUtil.BlockTitle(_Cells[sourceBlock.BlockAddress].Block.Type),
                                    App.ColumnNames[sourceBlock.BlockAddress.Col],
                                    sourceBlock.BlockAddress.Row + App.FirstRow);
                                sbError.Append(Environment.NewLine);
                                break;
                            case EditOpTypes.Paste:
                                // For a Paste no block exists on the grid yet, so the title comes
                                // from the buffered BlockType and the location is the computed
                                // routeStart.
                                sbError.AppendFormat(FlowChart_Resources.CCP_CantDropReason5_Paste,
                                    FCEUtil.BlockTitle(sourceBlock.BlockType),
                                    App.ColumnNames[routeStart.Col],
                                    routeStart.Row + App.FirstRow);
                                sbError.Append(Environment.NewLine);
                                break;
                        }
                    }
                }
            }

            // True when no blocked route was reported by this call.
            return sbError.Length == lengthBefore;
        }

        #endregion

        #region IPL

        /// <summary>
        /// InProcessLine yordamcı kodları
        /// </summary>

        private void IPL_Start()
        {
            // startCell is taken from the cell under the pointer before the snap below, whereas
            // the segment start set later uses the possibly snapped _Mouse position.
            Cell startCell = _Cells[_Mouse.Row, _Mouse.Col];
            Connection outConnection, yesConnection, noConnection, rightSideConnection, bottomSideConnection;

            // A click on a non-root cell of a multi-cell block moves the pointer position to the
            // block's root cell, unless the root cell's HotZone is BottomCenter.
            if (_Cells[_Mouse.Row, _Mouse.Col].IsRootCell == false &&
                _Cells[_Cells[_Mouse.Row, _Mouse.Col].RootCell.Address].HotZone != Anchors.BottomCenter)
            {
                BlockAddress rootCellAddress = _Cells[_Mouse.Row, _Mouse.Col].RootCell.Address;
                _Mouse.Row = rootCellAddress.Row;
                _Mouse.Col = rootCellAddress.Col;
            }

            if (startCell == null || startCell.Block == null)
            {
                return;
            }

            outConnection = startCell.Block.Connections.Find(Connections.OutConnection);

            // A one-destination block may have only one outgoing line: an existing destination
            // shows a warning, and a start from any anchor other than BottomCenter is ignored
            // silently.
            if (startCell.Block is OneDestinationBlock)
            {
                if (outConnection.DestAnchor != Anchors.None)
                {
                    MessageBox.Show(string.Format(FlowChart_Resources.Error_InProcessLine_OutboundConnectionExists,
                        FCEUtil.BlockTitle(outConnection.DestBlock.Type)), FlowChart_Resources.MsgBox_ActionIncomplete,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (_Mouse.Anchor != Anchors.BottomCenter)
                {
                    return;
                }
            }

            yesConnection = startCell.Block.Connections.Find(Connections.YesConnection);
            noConnection = startCell.Block.Connections.Find(Connections.NoConnection);
            rightSideConnection = startCell.Block.Connections.Find(Connections.RightSideAnchor_Source);
            bottomSideConnection = startCell.Block.Connections.Find(Connections.BottomAnchor_Source);

            // A two-destination block is refused when both Yes and No already have destinations,
            // or when the side the user picked (left or right side, or bottom center) is already
            // used; the warning names whether that used line is the Yes or the No connection.
            if (startCell.Block is TwoDestinationBlock)
            {
                if (yesConnection.DestAnchor != Anchors.None && noConnection.DestAnchor != Anchors.None)
                {
                    MessageBox.Show(string.Format(FlowChart_Resources.Error_InProcessLine_TwoDestFull,
                        FCEUtil.BlockTitle(startCell.Block.Type)), FlowChart_Resources.MsgBox_ActionIncomplete,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (rightSideConnection.DestAnchor != Anchors.None &&
                    (_Mouse.Anchor == Anchors.BlockRightSide || _Mouse.Anchor == Anchors.BlockLeftSide))
                {
                    switch (rightSideConnection.Type)
                    {
                        case ConnectionTypes.Yes:
                            MessageBox.Show(string.Format(FlowChart_Resources.Error_InProcessLine_TwoDestYesFull,
                                FCEUtil.BlockTitle(startCell.Block.Type),
                                FCEUtil.BlockTitle(rightSideConnection.DestBlock.Type)),
                                FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        case ConnectionTypes.No:
                            MessageBox.Show(string.Format(FlowChart_Resources.Error_InProcessLine_TwoDestNoFull,
                                FCEUtil.BlockTitle(startCell.Block.Type),
                                FCEUtil.BlockTitle(rightSideConnection.DestBlock.Type)),
                                FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                    }
                }

                if (bottomSideConnection.DestAnchor != Anchors.None && _Mouse.Anchor == Anchors.BottomCenter)
                {
                    switch (bottomSideConnection.Type)
                    {
                        case ConnectionTypes.Yes:
                            MessageBox.Show(string.Format(FlowChart_Resources.Error_InProcessLine_TwoDestYesFull,
                                FCEUtil.BlockTitle(startCell.Block.Type),
                                FCEUtil.BlockTitle(bottomSideConnection.DestBlock.Type)),
                                FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        case ConnectionTypes.No:
                            MessageBox.Show(string.Format(FlowChart_Resources.Error_InProcessLine_TwoDestNoFull,
                                FCEUtil.BlockTitle(startCell.Block.Type),
                                FCEUtil.BlockTitle(bottomSideConnection.DestBlock.Type)),
                                FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                    }
                }
            }

            // From here the line is in progress: editing menu items are disabled and any earlier
            // in-process segments are dropped.
            _ConnectMode = ConnectModes.InProcess;
            EditMenuItemEnable(false, EditMenuItems.All);
            _InProcessLine.Clear();

            // The start point is marked as the line's origin and not its end, at the pointer cell
            // and anchor.
            _InProcessSegmentStart.Address = new BlockAddress(_Mouse.Row, _Mouse.Col);
            _InProcessSegmentStart.Origin = true;
            _InProcessSegmentStart.End = false;

            if (_Mouse.Anchor == Anchors.BottomCenter)
            {
                _Mouse.Anchor = Anchors.BottomCenter;
            }

            _InProcessSegmentStart.Anchor = _Mouse.Anchor;

            // Special case for The Two Destination Blocks
            if (_Cells[_InProcessSegmentStart.Address].Block is TwoDestinationBlock &&
                (_InProcessSegmentStart.Anchor == Anchors.BlockRightSide || _InProcessSegmentStart.Anchor == Anchors.BlockLeftSide))
            {
                // Starting from the side of a two-destination block first adds a short segment
                // inside the same cell, from the block's side to the cell's Right or Left edge.
                if (_InProcessSegmentStart.Anchor == Anchors.BlockRightSide)
                {
                    _InProcessLine.Add(new Segment(new SegmentPoint(true, false, Anchors.BlockRightSide, _InProcessSegmentStart.Address),
                        new SegmentPoint(false, false, Anchors.Right, _InProcessSegmentStart.Address),
                        LineTypes.Single, Directions.Right, -1));
                }
                else if (_InProcessSegmentStart.Anchor == Anchors.BlockLeftSide)
                {
                    _InProcessLine.Add(new Segment(new SegmentPoint(true, false, Anchors.BlockLeftSide, _InProcessSegmentStart.Address),
                        new SegmentPoint(false, false, Anchors.Left, _InProcessSegmentStart.Address),
                        LineTypes.Single, Directions.Right, -1));
                }

                // The stub's end becomes the new segment start, so later extension continues from
                // the cell edge rather than from the block side.
                _InProcessSegmentStart = _InProcessLine[0].End;
            }

            // With anchors visible the whole viewport is repainted; otherwise only the start cell
            // is redrawn.
            if (_AnchorsVisible == true)
            {
                Invalidate(RedrawModes.ViewPort);
            }
            else
            {
                RedrawCell(startCell.Address);
            }

            _Host.Status = FlowChart_Resources.Status_InProcessLineStart;
        }

        /// <summary>
        /// Extends the in-process line toward the anchor under the pointer, either committing the
        /// preview segments in _InProcessMouseLine or handing off to IPL_AutoRoute; several anchors
        /// end the step with a warning or silently.
        /// </summary>
        private void IPL_Continue()
        {
            string message = string.Empty;
            Segment lastMouseLineItem = Segment.Empty;
            Segment[] savedMouseLines;

            // BlockTop and BlockBottom, and anchors with no case here, can reach the commit loop
            // below; the BlockRightSide and BottomCenter cases always return.
            switch (_Mouse.Anchor)
            {
                // Segmentin son noktası blok köşesinde
                case Anchors.BlockTop:
                    {
                        // Segmentin devam edeceği blok gelen bağlantı kabul etmiyor

                        if (!_Cells[_Mouse.Row, _Mouse.Col].Block.IncomingConnectionsAllowed)
                        {
                            return;
                        }

                        // With no preview segments the line is extended directly or auto-routed
                        // instead of being committed from the preview.
                        if (_InProcessMouseLine.Count == 0)
                        {
                            // Bu kısma önemli bir durumu düzeltmek için yeni geldim
                            // Kullanıcı birkaç tane Edge ile arasındaki çizginin devamını yapıyordu
                            // Bir sonraki edge anchor'ın üzerinde basınca (FrmFlowChartEditor.Editor_MouseDown) biraz çizgi atlanmış gibi oluyordu.
                            // Çünkü IPL_Continue'nin devamında Corner'ı bulacakken Corner bölgesi yok bile.
                            // O yüzden IPL_Continue'nun devamında kalıyordu.
                            // İşlem kaldığı yerden devam edebilmesi için 'if' ifadesi gerekti.

                            if (_Cells.ContainsBlock(_InProcessSegmentStart.Address) &&
                                _Cells[_InProcessSegmentStart.Address].Block is TwoDestinationBlock &&
                                _InProcessSegmentStart.Anchor == Anchors.Right &&
                                _InProcessSegmentStart.Address.Row == _Mouse.Row &&
                                _InProcessSegmentStart.Address.Col == _Mouse.Col &&
                                _InProcessSegmentStart.Address == _InProcessLine[0].Start.Address)
                            {
                                // A line that so far holds only the two-destination side stub,
                                // ending on that same block, is cleared and restarted with one
                                // extension from the start point.
                                _InProcessLine.Clear();
                                _Direction = Directions.None;
                                IPL_ExtendbyOne(false, true, true, false, true);
                                Invalidate(RedrawModes.ViewPort);
                                return;
                            }

                            // Start point'in (FCEUtil.BlockCenter ile aynı anlamda) konumlanacağı hücre adresi
                            SegmentPoint straightLineStartPoint = null;

                            // The straight-line test measures from the end of the last committed
                            // segment, or from the segment start when nothing is committed yet.
                            if (_InProcessLine.Count == 0)
                            {
                                straightLineStartPoint = _InProcessSegmentStart;
                            }
                            else
                            {
                                straightLineStartPoint = _InProcessLine[_InProcessLine.Count - 1].End;
                            }

                            Measurement straightLineMetrics = FCEUtil.MeasureDistance(
                                straightLineStartPoint.Address, straightLineStartPoint.Anchor,
                                new BlockAddress(_Mouse.Row, _Mouse.Col), _Mouse.Anchor);

                            // A measurement of -1 segments, or more than one, needs a bend, so the
                            // route is planned by IPL_AutoRoute; exactly one segment is drawn as a
                            // single extension in the measured direction.
                            if (straightLineMetrics.Segments == -1 || straightLineMetrics.Segments > 1)
                            {
                                // Fare üzerinde bulunuyorsa hücrenin bir noktasıyla çizilebilir
                                IPL_AutoRoute();
                                return;
                            }
                            else
                            {
                                _Direction = straightLineMetrics.Direction;
                                IPL_ExtendbyOne(true, true, true, false, true);
                                return;
                            }
                        }
                        else
                        {

                            // Only the last preview segment matters here: it must end at a
                            // TopCenter anchor heading Up, in a cell that holds a block and is the
                            // cell under the pointer.
                            lastMouseLineItem = _InProcessMouseLine[_InProcessMouseLine.Count - 1];

                            // Ok fare ucunda ve o bloğun üzerindeyse
                            if ((lastMouseLineItem.End.Anchor == Anchors.TopCenter && lastMouseLineItem.Direction == Directions.Up) &&
                                _Cells[lastMouseLineItem.End.Address] != null && _Cells[lastMouseLineItem.End.Address].Block != null &&
                                _Mouse.Row == lastMouseLineItem.End.Address.Row && _Mouse.Col == lastMouseLineItem.End.Address.Col)
                            {
                                // A closing segment inside that cell is appended from TopCenter to
                                // the pointer's anchor, keeping the same direction, and the line
                                // is then committed below.
                                _InProcessMouseLine.Add(new Segment(new SegmentPoint(false, false,
                                    lastMouseLineItem.End.Anchor, lastMouseLineItem.End.Address),
                                    new SegmentPoint(false, false, _Mouse.Anchor, lastMouseLineItem.End.Address), LineTypes.Single,
                                    lastMouseLineItem.Direction, -1));
                            }
                            else
                            {
                                // Any other preview shape is handed to auto-routing.
                                IPL_AutoRoute();
                                return;
                            }

                        }
                    }
                    // Leaves the switch to commit the preview segments.
                    break;

                // Gittiğimiz yol ikinci destination bloğun sağ tarafından
                case Anchors.BlockRightSide:
                    {
                        // Devam edilecek olan blok gelen bağlantı kabul etmiyor
                        if (!_Cells[_Mouse.Row, _Mouse.Col].Block.IncomingConnectionsAllowed)
                            return;

                        // AR_Segment
                        if (_Cells[_Mouse.Row, _Mouse.Col].Block.Type == BlockTypes.NoOp)
                        {
                            message = FlowChart_Resources.Error_InProcessLine_ToBlockGeneric;

                            MessageBox.Show(message, FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        // IF_Segment
                        if (_Cells[_Mouse.Row, _Mouse.Col].Block.Type == BlockTypes.Compare)
                        {
                            message = FlowChart_Resources.Error_InProcessLine_ToCompareNo;
                            MessageBox.Show(message, FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }

                    // Reached for every block that accepts incoming lines, including after the
                    // NoOp and Compare messages' returns are not taken; a line is never ended on a
                    // block's right side.
                    message = FlowChart_Resources.Error_NoConnectionRightSide;
                    MessageBox.Show(message, FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;

                // Gittiğimiz yol ikinci destination bloğun alt tarafından
                case Anchors.BlockBottom:
                    // BlockBottom does no checks and goes straight to committing the preview.
                    break;

                // Gittiğimiz yol ikinci destination bloğun üst tarafından
                case Anchors.BottomCenter:
                    {
                        // Devam edilecek olan blok gelen bağlantı kabul etmiyor
                        if (!_Cells[_Mouse.Row, _Mouse.Col].Block.IncomingConnectionsAllowed)
                            return;

                        // Ending on a BottomCenter anchor is refused with a warning when the block
                        // accepts incoming lines, and silently otherwise.
                        MessageBox.Show(FlowChart_Resources.Error_InProcessLineToOutgoingConnection,
                            FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return;
            }

            // Nothing to commit when the pointer has produced no preview.
            if (_InProcessMouseLine.Count == 0)
            {
                return;
            }

            // The first preview segment's direction sets where committing starts.
            _Direction = _InProcessMouseLine[0].Direction;
            savedMouseLines = new Segment[_InProcessMouseLine.Count];

            _InProcessMouseLine.CopyTo(savedMouseLines);
            // The preview list is replaced by a new empty one before the loop; savedMouseLines
            // only provides how many extensions to make.
            _InProcessMouseLine = new List<Segment>();

            // GetUpperBound(0) + 1 is the array's length, so one IPL_ExtendbyOne call runs per
            // saved preview segment.
            for (int i = 0; i < savedMouseLines.GetUpperBound(0) + 1; i++)
            {
                IPL_ExtendbyOne(false, true, true, false, true);

                // _IPLError set by an extension stops the remaining steps, leaving the segments
                // committed so far.
                if (_IPLError == true)
                {
                    break;
                }
            }

            Invalidate(RedrawModes.ViewPort);
        }

        /// <summary>
        /// Undoes the last committed segment of the in-process line; paintFlag controls whether the
        /// affected cells are repainted.
        /// </summary>
        private void IPL_ResetSegment(bool paintFlag)
        {
            // With nothing committed, undo leaves connect mode and clears the start point, so the
            // line is abandoned.
            if (_InProcessLine.Count == 0)
            {
                _ConnectMode = ConnectModes.None;
                _InProcessSegmentStart.Anchor = Anchors.None;
                _InProcessSegmentStart.Address = BlockAddress.None;

                if (paintFlag)
                {
                    Invalidate(RedrawModes.ViewPort);
                }

                return;
            }

            // The popped segment's start becomes the new segment start, so the next extension
            // resumes from there.
            Segment lastSegment = _InProcessLine[_InProcessLine.Count - 1];
            _InProcessSegmentStart = lastSegment.Start;
            _InProcessLine.RemoveAt(_InProcessLine.Count - 1);
            // The container's top cell is set to the restored start point.
            FlowChartContainer.SetTopCell(_InProcessSegmentStart.Address);

            // Both IPL_ToggleCrossOver overloads are called with false for the popped segment:
            // first against the remaining in-process line, then with the segment alone.
            IPL_ToggleCrossOver(lastSegment, _InProcessLine, false);
            IPL_ToggleCrossOver(lastSegment, false);

            if (paintFlag)
            {
                // Repaints the preview cells plus the start and end cells of the removed segment,
                // adding the address once when both are the same cell.
                RedrawCellList redrawCells = new RedrawCellList(this);

                if (_InProcessMouseLine.Count > 0)
                {
                    redrawCells.Add(_InProcessMouseLine);
                }

                if (_InProcessSegmentStart.Address == lastSegment.End.Address)
                {
                    redrawCells.Add(_InProcessSegmentStart.Address);
                }
                else
                {
                    redrawCells.Add(_InProcessSegmentStart.Address);
                    redrawCells.Add(lastSegment.End.Address);
                }

                redrawCells.Redraw();
            }
        }

        /// <summary>
        /// Cancels the whole in-process line: leaves connect mode, clears both segment lists,
        /// resets the source cell's HotZone and frees cells that held only line segments.
        /// </summary>
        private void IPL_Reset()
        {
            _ConnectMode = ConnectModes.None;
            _InProcessSegmentStart = new SegmentPoint();
            _InProcessSegmentStart.Anchor = Anchors.None;

            // Updating Affected Area
            RedrawCellList redrawCells = new RedrawCellList(this);
            // Cells are collected before the lists are replaced below, since afterwards the lists
            // no longer say where the line was drawn.
            redrawCells.Add(_InProcessLine);
            redrawCells.Add(_InProcessMouseLine);

            ResetCornersAndHopOvers();

            // Source Block'un HotZone'unu düzeltiyor.
            Cell firstSegmentCell = null;
            // The first committed segment's start is the source block's cell; its HotZone is
            // cleared so the anchor highlight goes away.
            if (_InProcessLine.Count > 0)
            {
                firstSegmentCell = _Cells[_InProcessLine[0].Start.Address];
                firstSegmentCell.HotZone = Anchors.None;
            }

            // New empty lists are assigned rather than clearing the old ones.
            _InProcessLine = new List<Segment>();
            _InProcessMouseLine = new List<Segment>();

            // Hücrelerde çizgiler silindiği için yeni hücre bölgesinin silinmesi gerekiyor
            foreach (BlockAddress address in redrawCells)
            {
                // A cell left with no block and no segments is set to null, so a cell that existed
                // only to carry the cancelled line becomes empty again.
                if (_Cells[address] != null && _Cells[address].Block == null && _Cells[address].Segments.Count == 0)
                {
                    _Cells[address] = null;
                }
            }

            redrawCells.Redraw();

            // When a line had been committed, the container's top cell is set back to the source
            // block's cell.
            if (firstSegmentCell != null)
            {
                FlowChartContainer.SetTopCell(firstSegmentCell.Address);
            }

            _Host.Status = FlowChart_Resources.Status_InProcessLineCancel;
        }

        #endregion

        #endregion
    }
}
