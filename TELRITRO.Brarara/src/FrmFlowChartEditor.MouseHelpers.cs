/*
 * Turns mouse activity over the flowchart grid into editor state and actions. Entering and leaving
 * the grid set the cursor for the current grid mode and toggle `_Mouse.Captured`.
 * `MouseMove_GetMouseInfo` finds which visible cell is under the pointer and records the note,
 * block, anchor and segment under it in `_Mouse`. The click helpers read that state, together with
 * `_Selection`, `_GridMode`, `_Cells` and `_FCEConnectors`, to select or cycle connectors and to
 * build the block or connector context menus. Menu handlers clear `_PopUpMenu` and act on the
 * address or connector ID stored in the clicked item's `Tag`. `Connector_AddGrabHandle` marks grab
 * handles on the interior straight runs of a connector.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

using System.Collections.Generic;
using System.ComponentModel;
using AppUtilities;

using BusinessObjects;

namespace TELRITRO.Brarara
{
    #region Flow Chart Editor
    /// <summary>
    ///     The Flow Chart Editor.
    /// </summary>
    internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
    {
        #region Event Procedures

        #region Mouse Movement
        /// <summary>
        /// Handles the entrance of the mouse into the Flowchart editor area.
        /// Changes the cursor to match the currently selected drawing mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Mouse_Enter(object sender, EventArgs e)
        {
            // Converts the screen cursor position to this control's client coordinates; only the
            // `BlockDrag` branch uses it.
            Point mousePosition = this.PointToClient(Control.MousePosition);
            App.MouseTrace.TraceEvent(TraceEventType.Verbose, 10, "Enter");

            // The cursor shape depends on the grid mode and, in `BlockDrop`, on the block type
            // being placed. A mode or block type with no case here leaves `Cursor` and
            // `_CursorType` as they were.
            switch (_GridMode)
            {
                case GridModes.Drawing:
                    this.Cursor = Cursors.Default;
                    _CursorType = CursorTypes.Default;
                    break;
                // Decision and Compare blocks get the diamond cursor; every other listed block
                // type gets the rectangular block cursor.
                case GridModes.BlockDrop:
                    switch (_BlockDrawingMode)
                    {
                        case BlockTypes.ExAction:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.ExTest:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.Control:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.Note:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.TaskStart:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.Decision:
                            this.Cursor = _DiamondCursor;
                            _CursorType = CursorTypes.Diamond;
                            break;

                        case BlockTypes.Message:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.Compare:
                            this.Cursor = _DiamondCursor;
                            _CursorType = CursorTypes.Diamond;
                            break;

                        case BlockTypes.Wait:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.TaskTest:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.Math:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.ExStop:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.ExAbort:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.TaskRestart:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;

                        case BlockTypes.Move:
                            this.Cursor = _BlockCursor;
                            _CursorType = CursorTypes.Block;
                            break;
                    }
                    break;

                case GridModes.BlockDrag:
                    {
                        // Builds a synthetic move event with no button pressed at the current
                        // client position, so `Mouse_Move` refreshes the hit-test state in
                        // `_Mouse` before the drop is decided.
                        MouseEventArgs E = new MouseEventArgs(MouseButtons.None, 0, mousePosition.X, mousePosition.Y, 0);
                        Mouse_Move(sender, E);
                        // The dragged block is created only if the pointer came in over the grid.
                        // Either way the mode returns to `Drawing`, and the early return skips
                        // setting `_Mouse.Captured`.
                        if (!_Mouse.OutsideGrid)
                        {
                            CreateBlock();
                        }
                        // mouse is inside grid

                        _GridMode = GridModes.Drawing;
                    }
                    return;

                case GridModes.Paste:
                    this.Cursor = _PasteCursor;
                    _CursorType = CursorTypes.Paste;
                    break;
            }

            // Reached for every mode except `BlockDrag`, marking the pointer as being over the
            // grid.
            _Mouse.Captured = true;
        }
        // Mouse_Enter

        /// <summary>
        /// Handles the leaving of the cursor from the flowchart
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Mouse_Leave(object sender, EventArgs e)
        {
            App.MouseTrace.TraceEvent(TraceEventType.Verbose, 10, "Leave");
            // Cursor_Default
            this.Cursor = Cursors.Default;
            _CursorType = CursorTypes.Default;

            // Clearing `Captured` tells the other mouse handlers that the pointer is no longer
            // over the grid.
            _Mouse.Captured = false;

            // The magnifier form is optional on the host; when present it is hidden so it does not
            // stay up after the pointer leaves.
            if (_Host.BlockMagnifierForm != null)
            {
                _Host.BlockMagnifierForm.Visible = false;
            }
        }
        // Mouse_Leave

        private BlockAddress MouseMove_GetMouseInfo(Point mouseLocation, float zCellWidth, float zCellHeight)
        {
            // Stays `BlockAddress.None` when the pointer is over no visible cell, which is what
            // the final return gives back.
            BlockAddress address = BlockAddress.None;

            // Only `InsideBlock` is reset on entry. The other `_Mouse` fields below are assigned
            // only when one of their regions matches.
            _Mouse.InsideBlock = false;

            // Scans the visible rows plus up to two more, clamped to the grid size. Example:
            // `TopRow` 10, `BottomRow` 20 and 100 rows scan rows 10 through 21; with only 21 rows
            // the scan stops at row 20. Columns follow the same rule.
            for (int Row = FlowChartContainer.TopRow, Max_Row = Math.Min(FlowChartContainer.BottomRow + 2, FlowChartContainer.NumberOfRows); Row < Max_Row; Row++)
            {
                for (int col = FlowChartContainer.LeftCol, Max_Col = Math.Min(FlowChartContainer.RightCol + 2, FlowChartContainer.NumberOfCols); col < Max_Col; col++)
                {
                    // Cell bounds in zoomed view coordinates, relative to the scroll position.
                    // Example: col 5, `ColumnValue` 3 and `zCellWidth` 40 give X = (5 − 3) × 40 =
                    // 80.
                    RectangleF cellRect = new RectangleF(new PointF((col - FlowChartContainer.HorizontalScrollBar.ColumnValue) * zCellWidth, ((Row - FlowChartContainer.VerticalScrollBar.RowValue)) * zCellHeight), new SizeF(zCellWidth, zCellHeight));
                    // Hit-tests `_Mouse.Position` against the cell rounded outward to whole
                    // pixels. The first cell that contains it wins, and the method returns from
                    // inside the loop.
                    if (Rectangle.Ceiling(cellRect).Contains(_Mouse.Position))
                    {
                        address.Row = Row;
                        address.Col = col;
                        App.MouseTrace.TraceEvent(TraceEventType.Verbose, 205, string.Format("Move: Cell [{0},{1}] ", Row, col));

                        // adjust mouse position to cell position, need real factors for both the mouse and the cell, also needs the cell top and left in adjusted co-ords
                        PointF relativeLocation = new PointF((mouseLocation.X - cellRect.X) / FlowChartContainer.Zoom.sx, (mouseLocation.Y - cellRect.Y) / FlowChartContainer.Zoom.sy);
                        // Turns the offset into unzoomed cell-local units. Example: mouse X 95,
                        // cell X 80 and `Zoom.sx` 2 give 7.5, which rounds up to 8. All region
                        // tests below use these units.
                        _Mouse.CellRelative = Point.Ceiling(relativeLocation);

                        // adjust hit testing by detecting a possible note and adjust cell co-ordinates relative to note top left

                        if (!_Cells.IsEmpty(Row, col))
                        {
                            // Check for notes

                            foreach (KeyValuePair<int, List<BlockText>> noteKVP in _Cells[Row, col].Notes)
                            {
                                // The first note in this cell whose layout rectangle contains the
                                // unrounded relative point becomes the current note. The `break`
                                // leaves only the note loop.
                                if (_Flowchart.Notes[noteKVP.Key].LayoutRect.Contains(relativeLocation))
                                {
                                    _Mouse.NoteNumber = noteKVP.Key;
                                    break;
                                }
                            }



                            // find mouse block situation

                            if (_Cells[Row, col].Block != null)
                            {
                                // The block tests pick a `DrawingMetrics` region by the cell's
                                // role. A single-row root uses `InsideBlock`, a taller block's
                                // root cell uses `InsideRootBlock`, and the other cells of a tall
                                // block use `InsideMiddleBlock`.
                                _Mouse.CellHasBlock = true;

                                if (_Cells[Row, col].IsRootCell && _Cells[Row, col].Block.Height == 1)
                                {
                                    if (DrawingMetrics.InsideBlock.Contains(Point.Ceiling(relativeLocation)))
                                        _Mouse.InsideBlock = true;
                                }

                                if (_Cells[Row, col].IsRootCell && _Cells[Row, col].Block.Height > 1)
                                {
                                    if (DrawingMetrics.InsideRootBlock.Contains(Point.Ceiling(relativeLocation)))
                                        _Mouse.InsideBlock = true;
                                }

                                if (!_Cells[Row, col].IsRootCell)
                                {
                                    BlockAddress rootAddr = _Cells[Row, col].RootCell.Address;
                                    // The last row a block covers is root row + height − 1.
                                    // Example: a block rooted at row 4 with height 3 ends on row
                                    // 6. Both branches below apply the same middle-block region.
                                    if (rootAddr.Row + _Cells[rootAddr].Block.Height - 1 != _Cells[Row, col].Address.Row)
                                    {
                                        if (DrawingMetrics.InsideMiddleBlock.Contains(Point.Ceiling(relativeLocation)))
                                            _Mouse.InsideBlock = true;
                                    }

                                    else if (rootAddr.Row + _Cells[rootAddr].Block.Height - 1 == _Cells[Row, col].Address.Row)
                                    {
                                        if (DrawingMetrics.InsideMiddleBlock.Contains(Point.Ceiling(relativeLocation)))
                                            _Mouse.InsideBlock = true;
                                    }
                                }

                                // Ensure that the both diamond cells are counted for the top anchor
                                if (DrawingMetrics.BlockTop.Contains(Point.Ceiling(relativeLocation)))
                                    _Mouse.Anchor = Anchors.BlockTop;

                                else
                                {
                                    // Below the top anchor, a single-row root offers bottom and
                                    // right-side anchors. An Entry block also gets the
                                    // bottom-centre anchor from the wider
                                    // `EnableBottomHotSpotTest` region.
                                    if (_Cells[Row, col].IsRootCell && _Cells[Row, col].Block.Height == 1)
                                    {
                                        if (_Cells[Row, col].Block.Type == BlockTypes.Entry &&
                                            DrawingMetrics.EnableBottomHotSpotTest.Contains(Point.Ceiling(relativeLocation))
                                            )
                                        {
                                            _Mouse.Anchor = Anchors.BottomCenter;
                                        }
                                        else if (DrawingMetrics.BlockBottom.Contains(Point.Ceiling(relativeLocation)))
                                        {
                                            _Mouse.Anchor = Anchors.BottomCenter;
                                        }

                                        else if (DrawingMetrics.BlockRightSide.Contains(Point.Ceiling(relativeLocation)))
                                            _Mouse.Anchor = Anchors.BlockRightSide;
                                    }
                                    else
                                    {
                                        // bottom and bottom right anchors or the diamond non direction
                                        if (_Cells[Row, col].IsRootCell)
                                        {
                                            // In a tall block, only the root cell offers the
                                            // bottom-right anchor.
                                            if (DrawingMetrics.BlockBottomRightSide.Contains(Point.Ceiling(relativeLocation)))
                                            {
                                                _Mouse.Anchor = Anchors.BottomRight;
                                            }
                                        }
                                        else
                                        {
                                            // A non-root cell offers the bottom-centre anchor only
                                            // when it is the block's last row, using the same root
                                            // row + height − 1 rule.
                                            if (_Cells[Row, col].RootCell.Address.Row + (_Cells[Row, col].RootCell.Block.Height - 1) == Row)
                                            {
                                                if (DrawingMetrics.BlockBottom.Contains(Point.Ceiling(relativeLocation)))
                                                {
                                                    _Mouse.Anchor = Anchors.BottomCenter;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Has Block
                            else
                            {
                                _Mouse.CellHasBlock = false;
                                _Mouse.InsideBlock = false;
                            }
                        }
                        // not Cells.IsEmpty(row, col)

                        if (_Mouse.Anchor == Anchors.None)
                        {
                            // Used only when no block-specific anchor matched. The nine grid
                            // anchors are tested top row first, then middle, then bottom, and the
                            // first region that contains the point wins.
                            if (DrawingMetrics.AnchorTopLeft.Contains(Point.Ceiling(relativeLocation)))
                                _Mouse.Anchor = Anchors.TopLeft;
                            else if (DrawingMetrics.AnchorTopCenter.Contains(Point.Ceiling(relativeLocation)))
                                _Mouse.Anchor = Anchors.TopCenter;
                            else if (DrawingMetrics.AnchorTopRight.Contains(Point.Ceiling(relativeLocation)))
                                _Mouse.Anchor = Anchors.TopRight;

                            else if (DrawingMetrics.AnchorLeft.Contains(Point.Ceiling(relativeLocation)))
                                _Mouse.Anchor = Anchors.Left;
                            else if (DrawingMetrics.AnchorCenter.Contains(Point.Ceiling(relativeLocation)))
                                _Mouse.Anchor = Anchors.Center;
                            else if (DrawingMetrics.AnchorRight.Contains(Point.Ceiling(relativeLocation)))
                                _Mouse.Anchor = Anchors.Right;

                            else if (DrawingMetrics.AnchorBottomLeft.Contains(Point.Ceiling(relativeLocation)))
                                _Mouse.Anchor = Anchors.BottomLeft;
                            else if (DrawingMetrics.AnchorBottomCenter.Contains(Point.Ceiling(relativeLocation)))
                                _Mouse.Anchor = Anchors.BottomCenter;
                            else if (DrawingMetrics.AnchorBottomRight.Contains(Point.Ceiling(relativeLocation)))
                                _Mouse.Anchor = Anchors.BottomRight;
                        }

                        if (_Mouse.Anchor != Anchors.None)
                        {
                            App.MouseTrace.TraceEvent(TraceEventType.Verbose, 215, string.Format("Move: Anchor {0}", _Mouse.Anchor));
                        }

                        Point relative = Point.Ceiling(relativeLocation);
                        // The eight perimeter segments take priority. Only if none matches does
                        // the code fall through to the block stubs or, for a cell without a block,
                        // the four spokes through the centre.
                        if (DrawingMetrics.Segment_TopLeft_TopCenter.Contains(relative))
                            _Mouse.Segment = MouseSegments.TopLeft_TopCenter;
                        else if (DrawingMetrics.Segment_TopCenter_TopRight.Contains(relative))
                            _Mouse.Segment = MouseSegments.TopCenter_TopRight;
                        else if (DrawingMetrics.Segment_TopRight_Right.Contains(relative))
                            _Mouse.Segment = MouseSegments.TopRight_Right;
                        else if (DrawingMetrics.Segment_Right_BottomRight.Contains(relative))
                            _Mouse.Segment = MouseSegments.Right_BottomRight;
                        else if (DrawingMetrics.Segment_BottomLeft_BottomCenter.Contains(relative))
                            _Mouse.Segment = MouseSegments.BottomLeft_BottomCenter;
                        else if (DrawingMetrics.Segment_BottomCenter_BottomRight.Contains(relative))
                            _Mouse.Segment = MouseSegments.BottomCenter_BottomRight;
                        else if (DrawingMetrics.Segment_TopLeft_Left.Contains(relative))
                            _Mouse.Segment = MouseSegments.TopLeft_Left;
                        else if (DrawingMetrics.Segment_Left_BottomLeft.Contains(relative))
                            _Mouse.Segment = MouseSegments.Left_BottomLeft;

                        else if (_Mouse.CellHasBlock)
                        {
                            // Blocks with no destination or one destination expose only the stubs
                            // from the block down to the cell bottom and up to the cell top.
                            if (_Cells[Row, col].Block is NoDestinationBlock || _Cells[Row, col].Block is OneDestinationBlock)
                            {
                                if (DrawingMetrics.Segment_BlockBottom_Bottom.Contains(relative))
                                    _Mouse.Segment = MouseSegments.BlockBottom_Bottom;
                                else if (DrawingMetrics.Segment_BlockTop_Top.Contains(relative))
                                    _Mouse.Segment = MouseSegments.BlockTop_Top;
                            }
                            else if (_Cells[Row, col].Block is TwoDestinationBlock)
                            {
                                // A two-destination block adds the three loop-back regions and the
                                // right-side exit stub.
                                if (DrawingMetrics.Segment_LoopBack[0].Contains(relative) || DrawingMetrics.Segment_LoopBack[1].Contains(relative) || DrawingMetrics.Segment_LoopBack[2].Contains(relative))
                                {
                                    _Mouse.Segment = MouseSegments.LoopBack;
                                }
                                else if (DrawingMetrics.Segment_BlockRightSide_Right.Contains(relative))
                                {
                                    _Mouse.Segment = MouseSegments.BlockRightSide_Right;
                                }

                                // This is a separate `if`, not part of the chain above, so a point
                                // that also lies in the bottom or top stub ends up with that
                                // segment instead of a loop-back or right-side one.
                                if (DrawingMetrics.Segment_BlockBottom_Bottom.Contains(relative))
                                    _Mouse.Segment = MouseSegments.BlockBottom_Bottom;
                                else if (DrawingMetrics.Segment_BlockTop_Top.Contains(relative))
                                    _Mouse.Segment = MouseSegments.BlockTop_Top;
                            }
                        }

                        else
                        {
                            // Reached when no perimeter segment matched and `_Mouse.CellHasBlock`
                            // is false. The centre spokes are tested left, right, top, then
                            // bottom.
                            if (DrawingMetrics.Segment_Left_Center.Contains(relative))
                                _Mouse.Segment = MouseSegments.Left_Center;
                            else if (DrawingMetrics.Segment_Center_Right.Contains(relative))
                                _Mouse.Segment = MouseSegments.Center_Right;
                            else if (DrawingMetrics.Segment_TopCenter_Center.Contains(relative))
                                _Mouse.Segment = MouseSegments.TopCenter_Center;
                            else if (DrawingMetrics.Segment_Center_BottomCenter.Contains(relative))
                                _Mouse.Segment = MouseSegments.Center_BottomCenter;
                        }

                        if (_Mouse.Segment != MouseSegments.None)
                        {
                            App.MouseTrace.TraceEvent(TraceEventType.Verbose, 110, string.Format("Move: Segment {0}", _Mouse.Segment));
                        }

                        // Returns the first cell that contained the pointer, after all `_Mouse`
                        // fields for it have been set.
                        return address;
                    }
                }
            }

            return address;
        }
        // MouseMove_GetMouseInfo

        private int MouseClick_TrySelectConnector(bool cycle)
        {
            // cell with connector selection
            if (_InProcessSegmentStart.Anchor != Anchors.None || (_GridMode == GridModes.Paste || _GridMode == GridModes.BlockDrop))
                return -1;
            else if (_GridMode == GridModes.Debug) return -1;

            else if (_Mouse.Segment == MouseSegments.None || _Cells.IsEmpty(_Mouse.Row, _Mouse.Col) || _Mouse.NoteResizeSide != Sides.None || _Mouse.NoteNumber != -1)
                return -1;

            // Gets the segments of the connectors passing through the hovered segment and anchor
            // in the current cell. Returns -1 without changing the selection while a connector is
            // being drawn, in Paste, BlockDrop or Debug mode, when no segment is hovered or the
            // cell is empty, or while a note is under the pointer or being resized.
            List<Segment> cellSegments = FCEUtil.GetMouseSegments(_Cells, _Mouse.Segment, _Mouse.Anchor, new BlockAddress(_Mouse.Row, _Mouse.Col));
            int idToSelect = -1;
            int maxNewID = -1;
            int selectedIndex = -1;

            // determine if a connector is selected and index it or find the highest eligible connector ID
            for (int i = 0; i < cellSegments.Count; i++)
            {
                Segment segment = cellSegments[i];
                // Tracks the highest connector ID seen. It is used only when no segment in the
                // list is already selected, and in that case the loop has visited all of them.
                maxNewID = Math.Max(maxNewID, segment.ConnectorID);
                // Stops at the first segment whose connector is already selected; its index drives
                // the cycling below.
                if (selectedIndex == -1 && _Selection.ConnectorIDs.Contains(segment.ConnectorID))
                {
                    selectedIndex = i;
                    break;
                }
            }

            // if there was no connector selected, use the highest available connector, otherwise select the next one if there is more than one, or and cycle exactly once through all available connectors.
            if (selectedIndex == -1)
            {
                // With nothing selected here, the highest connector ID is chosen. An empty segment
                // list leaves it at -1, so nothing is selected.
                idToSelect = maxNewID;
            }
            else if (cycle)
            {
                // Cycling moves to the next segment and wraps around. Example: three segments with
                // index 2 selected give (2 + 1) % 3 = 0, the first segment's connector. Without
                // `cycle`, an existing selection leaves `idToSelect` at -1 and nothing changes.
                int indexToSelect = (selectedIndex + 1) % cellSegments.Count;
                idToSelect = cellSegments[indexToSelect].ConnectorID;
            }

            // The chosen ID, or -1, is returned so callers such as the right-click menu can tell
            // whether a connector is now selected.
            if (idToSelect != -1)
            {
                MouseClick_SelectConnector(idToSelect);
            }
            return idToSelect;
        }

        /// <summary>
        /// -1 means no connector and leaves both the selection and the redraw list alone.
        /// </summary>
        private void MouseClick_SelectConnector(int connectorID)
        {
            if (connectorID != -1)
            {
                // A fresh redraw list is installed before the selection changes and redrawn after
                // them, so the repaint covers only what this list gathered during the clear and
                // the add.
                _Selection.AffectedCells = new RedrawCellList(this);

                // deselect the associated cells

                if (Selection_ItemsSelected && !_KeyDown[_Key.Control])
                {
                    Selection_Clear();
                }

                // Holding Control with items already selected skips the clear, so the connector is
                // added to the existing selection.
                Selection_AddConnector(connectorID);

                _Selection.AffectedCells.Redraw();
            }
        }
        // MouseClick_SelectConnector

        private void MouseClick_RightClick(Point mouseLocation)
        {
            // Each selector panel adds its width or height to the menu position only while it is
            // visible; a hidden panel adds 0.
            int rowSelectorWidth = RowSelectorPnl.Visible ? RowSelectorPnl.Width : 0;
            int colSelectorHeight = ColSelectorPnl.Visible ? ColSelectorPnl.Height : 0;

            if (_Mouse.InsideBlock)
            {
                // called cell popup menu
                BlockBase rootBlock = _Cells[_Mouse.Row, _Mouse.Col].Block;
                // When nothing is selected, the right-clicked block is selected and repainted so
                // the menu commands have a target.
                if (!Selection_ItemsSelected)
                {
                    Selection_AddCell(rootBlock.Address);
                    RedrawCell(rootBlock.Address);
                }

                _BlockPopUpMenu.Items.Clear();

                // Only blocks whose expression is an `ExObjectExpression` with an `ObjectChart`
                // get the open and information items, followed by a separator.
                ExObjectExpression objectCell = rootBlock.ExpressionObj as ExObjectExpression;
                if (objectCell != null)
                {
                    if (objectCell.ObjectChart != null)
                    {
                        ToolStripItem objectItem = _BlockPopUpMenu.Items.Add(string.Format("Open '{0}'", objectCell.ObjectChart.Name), null, new EventHandler(OpenObjectChart));
                        objectItem.Enabled = true;
                        _BlockPopUpMenu.Items.Add(string.Format("'{0}' Information", objectCell.ObjectChart.Name), null, new EventHandler(OpenObjectInformation));
                        _BlockPopUpMenu.Items.Add("-");
                    }
                }

                _BlockPopUpMenu.Items.Add(FlowChart_Resources.BlockContextMenu_Configuration, BlockContextMenuImages.Images[0], new EventHandler(BlockEditExpression));
                _BlockPopUpMenu.Items.Add(FlowChart_Resources.BlockContextMenu_Comments, BlockContextMenuImages.Images[0], new EventHandler(BlockEditProperties));

                // In Debug mode the menu offers only the item labelled by the
                // `BlockContextMenu_Configuration` resource and the one labelled by
                // `BlockContextMenu_Comments`. The swap, cut and copy items are added only outside
                // Debug.
                if (_GridMode != GridModes.Debug)
                {
                    if (rootBlock is TwoDestinationBlock)
                    {
                        _BlockPopUpMenu.Items.Add("-");
                        System.Drawing.Image Image = BlockContextMenuImages.Images[0];

                        _BlockPopUpMenu.Items.Add(FlowChart_Resources.BlockContextMenu_SwapYesNo, Image, new EventHandler(Block_EditYesNo));
                    }

                    // The ExStart and ExRestart swap items are added but disabled, so they show
                    // without being clickable.
                    if (rootBlock.Type == BlockTypes.ExStart)
                    {
                        _BlockPopUpMenu.Items.Add("-");
                        System.Drawing.Image Image = BlockContextMenuImages.Images[0];

                        ToolStripItem item = _BlockPopUpMenu.Items.Add(FlowChart_Resources.BlockContextMenu_SwapExStart, Image, new EventHandler(Block_EditExStart));
                        item.Enabled = false; ;
                    }

                    if (rootBlock.Type == BlockTypes.ExRestart)
                    {
                        _BlockPopUpMenu.Items.Add("-");
                        System.Drawing.Image Image = BlockContextMenuImages.Images[0];
                        ToolStripItem item = _BlockPopUpMenu.Items.Add(FlowChart_Resources.BlockContextMenu_SwapExRestart, Image, new EventHandler(Block_EditExRestart));
                        item.Enabled = false;
                    }

                    // Cut and copy are offered only when no connector drawing is in progress.
                    if (_InProcessSegmentStart.Anchor == Anchors.None)
                    {
                        _BlockPopUpMenu.Items.Add("-");
                        _BlockPopUpMenu.Items.Add(FlowChart_Resources.BlockContextMenu_Cut, FlowChart_Resources.CutHS, new EventHandler(mnuEditCut_Click));
                        _BlockPopUpMenu.Items[_BlockPopUpMenu.Items.Count - 1].ImageTransparentColor = Color.Black;
                        // Cut and copy are disabled for Entry, End and Exit blocks; other block
                        // types can be cut or copied.
                        _BlockPopUpMenu.Items[_BlockPopUpMenu.Items.Count - 1].Enabled = rootBlock.Type != BlockTypes.Entry && rootBlock.Type != BlockTypes.End && rootBlock.Type != BlockTypes.Exit;

                        _BlockPopUpMenu.Items.Add(FlowChart_Resources.BlockContextMenu_Copy, FlowChart_Resources.CopyHS, new EventHandler(mnuEditCopy_Click));
                        _BlockPopUpMenu.Items[_BlockPopUpMenu.Items.Count - 1].ImageTransparentColor = Color.Black;
                        _BlockPopUpMenu.Items[_BlockPopUpMenu.Items.Count - 1].Enabled = rootBlock.Type != BlockTypes.Entry && rootBlock.Type != BlockTypes.End && rootBlock.Type != BlockTypes.Exit;
                    }
                }

                // The cursor is reset and `_PopUpMenu` set before showing the menu; the connector
                // menu handlers clear the flag again.
                this.Cursor = Cursors.Default;
                _CursorType = CursorTypes.Default;
                _PopUpMenu = true;
                _BlockPopUpMenu.Show(this, mouseLocation.X + rowSelectorWidth, mouseLocation.Y + colSelectorHeight);
            }
            else
            {
                // In Debug mode a right-click outside a block shows no menu.
                if (_GridMode == GridModes.Debug) return;

                // While a connector is being drawn, the menu offers to auto-complete it along
                // existing connectors that touch the end of the line drawn so far.
                if (!_InProcessSegmentStart.IsEmpty())
                {
                    _ConnectorPopUpMenu.Items.Clear();

                    int ConnectorMenuItemsCnt = 0;

                    Cell cell;
                    List<Segment> validSegments = new List<Segment>();
                    // The end point comes from the last segment of `_InProcessMouseLine` if it has
                    // any, otherwise from `_InProcessLine`. Segments in that cell that start or
                    // end at that point qualify.
                    if (_InProcessMouseLine.Count > 0)
                    {
                        cell = _Cells[_InProcessMouseLine[_InProcessMouseLine.Count - 1].End.Address];
                        foreach (Segment segment in cell.Segments)
                        {
                            if (segment.End == _InProcessMouseLine[_InProcessMouseLine.Count - 1].End || segment.Start == _InProcessMouseLine[_InProcessMouseLine.Count - 1].End)
                            {
                                validSegments.Add(segment);
                            }
                        }
                    }
                    else if (_InProcessLine.Count > 0)
                    {
                        cell = _Cells[_InProcessLine[_InProcessLine.Count - 1].End.Address];
                        foreach (Segment segment in cell.Segments)
                        {
                            if (segment.End == _InProcessLine[_InProcessLine.Count - 1].End || segment.Start == _InProcessLine[_InProcessLine.Count - 1].End)
                            {
                                validSegments.Add(segment);
                            }
                        }
                    }

                    // One item is added per distinct destination cell. A later segment whose
                    // connector ends at an address already listed is skipped.
                    List<BlockAddress> addressesUsed = new List<BlockAddress>();
                    foreach (Segment segment in validSegments)
                    {
                        BlockAddress address = _FCEConnectors[segment.ConnectorID].EndCellAddress;
                        if (!addressesUsed.Contains(address))
                        {
                            addressesUsed.Add(address);
                            // The displayed address is the column name plus the row shifted by
                            // `App.FirstRow`. Example: with `FirstRow` 1, internal row 4 shows as
                            // 5.
                            _ConnectorPopUpMenu.Items.Add(string.Format(FlowChart_Resources.Connector_PopUpMenu_AutoComplete, FCEUtil.BlockTitle(_Cells[address].Block.Type), App.ColumnNames[address.Col] + Convert.ToString(address.Row + App.FirstRow)), null, new EventHandler(Connector_AutoComplete));
                            // The menu was cleared first, so the item count equals the index of
                            // the item just added. The `Tag` holds the connector ID that
                            // `Connector_AutoComplete` parses.
                            _ConnectorPopUpMenu.Items[ConnectorMenuItemsCnt].Tag = string.Format("{0}", segment.ConnectorID);
                            ConnectorMenuItemsCnt += 1;
                        }

                    }



                    // The menu appears only if at least one auto-complete target was found.
                    if (ConnectorMenuItemsCnt > 0)
                    {
                        this.Cursor = Cursors.Default;
                        _CursorType = CursorTypes.Default;
                        _PopUpMenu = true;
                        _ConnectorPopUpMenu.Show(this, mouseLocation.X + rowSelectorWidth, mouseLocation.Y + colSelectorHeight);
                    }
                }
                else if (_Mouse.Segment != MouseSegments.None && _Cells.IsEmpty(_Mouse.Row, _Mouse.Col) == false)
                {
                    int id = -1;
                    int ConnectorMenuItemsCnt = 0;
                    _ConnectorPopUpMenu.Items.Clear();
                    // Over a connector segment in a non-empty cell, the menu describes one
                    // connector: the highest selected ID among those passing here.
                    List<Segment> cellSegments = FCEUtil.GetMouseSegments(_Cells, _Mouse.Segment, _Mouse.Anchor, new BlockAddress(_Mouse.Row, _Mouse.Col));
                    if (cellSegments.Count > 0)
                    {
                        foreach (Segment segment in cellSegments)
                        {
                            // Only connectors already in the selection are considered; `Math.Max`
                            // picks the highest ID among them.
                            if (_Selection.ConnectorIDs.Contains(segment.ConnectorID))
                            {
                                id = Math.Max(id, segment.ConnectorID);
                            }
                        }

                        // With none of these connectors selected, `MouseClick_TrySelectConnector`
                        // is called without cycling, so it selects and returns the highest ID
                        // here.
                        if (id == -1)
                        {
                            id = MouseClick_TrySelectConnector(false);
                        }
                        else if (!_Selection.IsSingleConnectorSelected())
                        {
                            // When more than a single connector is selected,
                            // `MouseClick_SelectConnector` reselects this one, which clears the
                            // rest unless Control is held, so edit and delete act on it alone.
                            MouseClick_SelectConnector(id);
                        }

                        // Adds origin and destination items. Each `Tag` is "row,col" for
                        // `Connector_GoTo` to parse, and the items are followed by edit and
                        // delete.
                        if (id != -1)
                        {
                            Cell cell = _Cells[_FCEConnectors[id].StartCellAddress];

                            _ConnectorPopUpMenu.Items.Add(string.Format(FlowChart_Resources.Connector_PopUpMenu_Origin, FCEUtil.BlockTitle(cell.Block.Type), App.ColumnNames[cell.Address.Col] + Convert.ToString(cell.Address.Row + App.FirstRow)), null, new EventHandler(Connector_GoTo));
                            _ConnectorPopUpMenu.Items[ConnectorMenuItemsCnt].Tag = string.Format("{0},{1}", cell.Address.Row, cell.Address.Col);

                            ConnectorMenuItemsCnt += 1;

                            cell = _Cells[_FCEConnectors[id].EndCellAddress];
                            _ConnectorPopUpMenu.Items.Add(string.Format(FlowChart_Resources.Connector_PopUpMenu_Destination, FCEUtil.BlockTitle(cell.Block.Type), App.ColumnNames[cell.Address.Col] + Convert.ToString(cell.Address.Row + App.FirstRow)), null, new EventHandler(Connector_GoTo));
                            _ConnectorPopUpMenu.Items[ConnectorMenuItemsCnt].Tag = string.Format("{0},{1}", cell.Address.Row, cell.Address.Col);

                            ConnectorMenuItemsCnt += 1;

                            _ConnectorPopUpMenu.Items.Add("-");
                            ConnectorMenuItemsCnt += 1;

                            _ConnectorPopUpMenu.Items.Add(FlowChart_Resources.Connector_PopUpMenu_Edit, null, new EventHandler(Connector_EditMenu));
                            _ConnectorPopUpMenu.Items.Add(FlowChart_Resources.Connector_PopUpMenu_Delete, null, new EventHandler(Connector_DeleteMenu));
                        }

                        // The menu is shown whenever the cell has segments here, including when
                        // `id` stayed -1 and no items were added.
                        this.Cursor = Cursors.Default;
                        _CursorType = CursorTypes.Default;
                        _PopUpMenu = true;
                        _ConnectorPopUpMenu.Show(this, mouseLocation.X + rowSelectorWidth, mouseLocation.Y + colSelectorHeight);
                    }
                }
                else if (mnuEditPaste.Enabled)
                {
                    // The last fallback offers only Paste, and only while the Paste command is
                    // enabled.
                    _ConnectorPopUpMenu.Items.Clear();
                    _ConnectorPopUpMenu.Items.Add(FlowChart_Resources.CellContextMenu_Paste_Mode, null, new EventHandler(mnuEditPaste_Click));

                    this.Cursor = Cursors.Default;
                    _CursorType = CursorTypes.Default;
                    _PopUpMenu = true;
                    _ConnectorPopUpMenu.Show(this, mouseLocation.X + rowSelectorWidth, mouseLocation.Y + colSelectorHeight);
                }
            }
        }
        // MouseClick_RightClick

        private void Connector_GoTo(object sender, EventArgs e)
        {
            // Clears the flag set when the menu was shown.
            _PopUpMenu = false;
            ToolStripDropDownItem itemSender = (ToolStripDropDownItem)sender;
            // Splits the "row,col" tag into at most two parts. Example: "12,3" gives row 12 and
            // column 3.
            string[] cellAddress = Convert.ToString(itemSender.Tag).Split(new string[] { "," }, 2, StringSplitOptions.None);
            BlockAddress address = new BlockAddress(Convert.ToInt32(cellAddress[0]), Convert.ToInt32(cellAddress[1]));
            // Scrolls the view so the target cell is at the top, then repaints the whole viewport.
            FlowChartContainer.SetTopCell(address);

            Invalidate(RedrawModes.ViewPort);
        }
        // Connector_GoTo

        private void Connector_AutoComplete(object sender, EventArgs e)
        {
            _PopUpMenu = false;
            ToolStripDropDownItem itemSender = (ToolStripDropDownItem)sender;

            // The tag is the connector ID string set when the auto-complete menu was built.
            IPL_RouteConnector(Convert.ToInt32(itemSender.Tag), false, false, true, true);
        }
        // Connector_AutoComplete

        private void Connector_EditMenu(object sender, EventArgs e)
        {
            // Edits the connector that the right-click handler left selected.
            ConnectorEdit();
        }
        // Connector_EditMenu

        private void Connector_DeleteMenu(object sender, EventArgs e)
        {
            // Deletes the current selection, which the right-click handler reduced to the menu's
            // connector.
            Selection_Delete(EditOpTypes.Delete, true, true, true);
        }
        // Connector_DeleteMenu

        private void Connector_AddGrabHandle(int connectorID)
        {
            // Splits the connector's segments into runs of one direction. A new run starts
            // whenever a segment's direction differs from the previous segment's.
            linesList = new List<List<Segment>>();
            lineSegmentsList = null;
            Directions lastDirection = default(Directions);
            foreach (Segment segment in _FCEConnectors[connectorID])
            {
                // Example: directions Right, Right, Down, Down, Down, Left give three runs: [R,
                // R], [D, D, D] and [L].
                if (lastDirection != segment.Direction)
                {
                    lastDirection = segment.Direction;
                    lineSegmentsList = new List<Segment>();
                    linesList.Add(lineSegmentsList);
                }
                lineSegmentsList.Add(segment);
            }

            // Only the interior runs get a handle; the first and last runs attach to blocks. A
            // connector with two or fewer runs gets none.
            if (linesList.Count > 2)
            {
                for (int i = 1; i < linesList.Count - 1; i++)
                {
                    List<Segment> lineSegments = linesList[i];
                    // Starts at the middle segment: index 1 of a three-segment run, index 2 of a
                    // four-segment run.
                    Segment grabHandleSegment = lineSegments[lineSegments.Count / 2];
                    // If that segment spans two cells and the run has more than one segment, the
                    // one just before it is used instead. Example: a four-segment run falls back
                    // from index 2 to index 1.
                    if (grabHandleSegment.Start.Address != grabHandleSegment.End.Address && lineSegments.Count > 1)
                    {
                        grabHandleSegment = lineSegments[lineSegments.Count / 2 - 1];
                    }
                    // Marks the chosen segment; nothing here clears handles set by earlier calls.
                    grabHandleSegment.GrabHandle = true;
                }
            }
        }
        #endregion

        #endregion
    }
    #endregion
}
