/*
 * Paints the flowchart editor's visible grid. For each visible cell it fills a background chosen
 * by online debug state or by selection, draws grid lines and anchor squares, and then has
 * FCE_PaintBlock and FCE_PaintSegments draw the block and connector segments. It then overlays the
 * connector the user is building and draws notes on top. A full-viewport repaint renders into a
 * cached bitmap sized to the clip rectangle and copies it to the screen, while a partial repaint
 * draws straight onto the control and touches only cells whose zoomed rectangle meets the clip.
 * Each cell is drawn in cell-local coordinates by translating a zoom-scaled Graphics to the cell's
 * offset from the scroll position and translating back afterwards. FCE_PaintSegments draws
 * selected connectors after unselected ones and merges per-connector monitor states into
 * per-cell-segment states through FCE_Paint_GetSegmentEasyTracState, and FCE_DrawHotSpots outlines
 * and fills the shape for a cell's hot zone.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Printing;

using AppUtilities;
using BusinessObjects;
using System.Drawing.Drawing2D;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.VisualBasic;

namespace TELRITRO.Brarara
{
    partial class FrmFlowChartEditor : FrmLogicEditorBase
    {
        #region Event Handlers
        /// <summary>
        /// Paint handler for the flowchart surface. It reads _RedrawMode to decide between a
        /// buffered full redraw and a clipped direct redraw, and sets it back to None on the normal
        /// path and when painting is suppressed, so a full buffered redraw must be requested again
        /// before each invalidate unless the clip already covers the whole client area.
        /// </summary>
        private void FCE_Paint(object sender, PaintEventArgs e)
        {
            // Monitor mode is passed to FCE_PaintBlock as the mini-view flag for every block drawn
            // in this pass.
            bool miniView = App.MonitorMode;

            // Verbose trace of the clip rectangle. TraceSource only records it when its switch
            // lets Verbose events through.
            App.PaintTrace.TraceEvent(TraceEventType.Verbose, 10, string.Format("Flowchart Paint: Clipping Rectangle: ({0},{1}) {2} X {3}", e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Height, e.ClipRectangle.Width));

            // Painting cannot proceed without the background brush, which is also used for every
            // cell fill below. The mode is cleared so a later paint is not treated as a pending
            // full redraw.
            if (this._NoPaint || _DrawingCache.DesignerBrush == null)
            {
                // Skip if _NoPaint is set or no pen
                // Pen needed for Draw to execute
                //
                _RedrawMode = RedrawModes.None;
                return;
            }

            // Count physical columns and rows
            // so we know which ones to skip
            //
            Graphics viewGraphics = null;
            // maxRow is an exclusive bound. It starts at BottomRow and is raised at most twice,
            // each time only while the cell array still has more rows. Example: BottomRow 20 with
            // 50 array rows gives 22, so rows up to 21 are drawn; with 21 array rows it gives 21,
            // so drawing stops at row 20 and never indexes past the array.
            int maxRow = FlowChartContainer.BottomRow;
            if (_Cells._Cells.GetUpperBound(0) + 1 > maxRow) maxRow ++;
            if (_Cells._Cells.GetUpperBound(0) + 1 > maxRow) maxRow ++;
            // The column loop runs from RightCol down to LeftCol inclusive, so the bound is one
            // past RightCol.
            int maxCol = FlowChartContainer.RightCol + 1;
            // A clip that covers the whole chart client area is treated as a full redraw even if
            // none was requested.
            if (e.ClipRectangle.Equals(this.FlowChartContainer.FlowChart.ClientRectangle)) _RedrawMode = RedrawModes.ViewPort;

            if (_RedrawMode == RedrawModes.ViewPort)
            {
                // The cached bitmap is reused when it already matches the clip size; the empty
                // statement leaves it untouched.
                if (_CellBuffer != null && _CellBuffer.Width == e.ClipRectangle.Width && _CellBuffer.Height == e.ClipRectangle.Height)
                {
                    ;
                }
                else
                {
                    // A bitmap cannot be created with a zero width or height, so an empty clip
                    // ends the paint before any allocation.
                    if ((e.ClipRectangle.Width == 0) || (e.ClipRectangle.Height == 0))
                    {
                        return;
                    }
                    
                    // The old buffer is released before a new one of the new size replaces it.
                    if(_CellBuffer!=null)
                    {
                        _CellBuffer.Dispose();
                    }
                    // The bitmap takes its resolution from the screen Graphics so the buffered
                    // image matches the control when it is copied across.
                    _CellBuffer = new Bitmap(e.ClipRectangle.Width, e.ClipRectangle.Height, e.Graphics);
                }

                // Graphics over the buffer; it is disposed after the buffer has been copied to the
                // screen.
                viewGraphics = Graphics.FromImage(_CellBuffer);
                
                try
                {
                    // Clears the whole buffer to the designer background before any cell is drawn.
                    // If the fill throws, nothing is drawn in this paint.
                    viewGraphics.FillRectangle(_DrawingCache.DesignerBrush, this.FlowChartContainer.ClientRectangle);
                }
                catch
                {
                    return;
                }
            }

            else viewGraphics = e.Graphics;

            
            // The scale applies to every later drawing call. Because the translations below are
            // prepended, their offsets are in unzoomed units and get scaled too. Example: cell
            // width 100, zoom 0.5, column 3 with scroll column 1 gives Xoffset 200, which lands
            // 100 pixels from the left edge.
            viewGraphics.ScaleTransform(FlowChartContainer.Zoom.sx, FlowChartContainer.Zoom.sy);

            // Rows are painted top to bottom from the first visible row.
            for (int row = FlowChartContainer.TopRow; row < maxRow; row++)
            {
                // Columns run right to left, so within a row a cell is painted after its
                // right-hand neighbour, and anything it draws past its right edge is not covered
                // by that neighbour's background.
                for (int col = maxCol - 1; col >= FlowChartContainer.LeftCol ; col--)
                {
                    // Offsets are measured from the scroll position, not from row or column 0.
                    // Example: row 12 with RowValue 10 and cell height 40 gives Yoffset 80.
                    int Yoffset = (int)((row - this.FlowChartContainer.VerticalScrollBar.RowValue) * DrawingMetrics.CellSize.Height);
                    int Xoffset = (int)((col - this.FlowChartContainer.HorizontalScrollBar.ColumnValue) * DrawingMetrics.CellSize.Width);
                    // After this translation the cell's own drawing starts at (0,0). It is undone
                    // at the end of the column loop so offsets do not add up across cells.
                    viewGraphics.TranslateTransform(Xoffset, Yoffset);
                    

                        bool cellInRefresh = false;
                        // A full redraw paints every visible cell; a partial redraw paints only
                        // cells whose zoomed rectangle meets the clip.
                        if (_RedrawMode == RedrawModes.ViewPort)
                        {
                            cellInRefresh = true;
                        }
                        else if (e.ClipRectangle.IntersectsWith(FlowChartContainer.CellRectangleZoom(row, col)))
                        {
                            cellInRefresh = true;
                        }

                        if (cellInRefresh)
                        {
                            // Verbose trace of each cell that is repainted.
                            App.PaintTrace.TraceEvent(TraceEventType.Verbose, 10, string.Format("Clip Intersect@ Physical [{0},{1}]]", row, col));
                            //Cells
                            Rectangle CellRect = Rectangle.Ceiling(new RectangleF(0f, 0f, DrawingMetrics.CellSize.Width, DrawingMetrics.CellSize.Height));

                            // Block Insertion Control
                            BlockAddress currentAddress = new BlockAddress(row, col);
                            
                            // Online, the background shows debug state in this order: stopped,
                            // then breakpoint, then debug focus. A cell gets the focus brush if
                            // its own address or its RootCell's address is the focus address.
                            if (App.OnLine)
                            {
                                Brush bkbrush = null;
                                Cell currentCell = _Cells[row, col];
                                bkbrush = _DrawingCache.DesignerBrush;

                                // Debug flags are read only from occupied cells. An empty cell can
                                // still show the focus brush when its own address is the focus
                                // address.
                                if (currentCell != null)
                                {
                                    if ((_Cells[row, col].DebugState & Cell.DebugStateFlags.Stopped) != 0)
                                    {
                                       bkbrush = _DrawingCache.DesignerDebugStoppedBrush;
                                    }
                                    else if((_Cells[row,col].DebugState & Cell.DebugStateFlags.Breakpoint)!=0)
                                    {
                                        bkbrush = _DrawingCache.DesignerDebugBreakpointBrush;
                                    }
                                    else if((_DebugCellFocusAddress == currentAddress)||(currentCell.RootCell != null && currentCell.RootCell.Address == _DebugCellFocusAddress))
                                    {
                                        bkbrush = _DrawingCache.DesignerEzTracBrush;
                                    }
                                }
                                else if(_DebugCellFocusAddress == currentAddress)
                                {
                                    bkbrush = _DrawingCache.DesignerEzTracBrush;
                                }
                                viewGraphics.FillRectangle(bkbrush, CellRect);   
                            }
                            else
                            {
                                // && binds tighter than ||, so a cell is highlighted when it is an
                                // empty cell at a selected block address, or when its row or
                                // column is selected. Cell (0,0) is excluded from the row and
                                // column case.
                                if (_Selection.HasBlock(currentAddress) && _Cells.IsEmpty(currentAddress) || ((_Selection.Rows.Contains(row) || _Selection.Columns.Contains(col)) && !(row == 0 && col == 0)))
                                {
                                    viewGraphics.FillRectangle(_DrawingCache.DesignerSelectedBrush, CellRect);
                                }
                                else
                                {
                                    viewGraphics.FillRectangle(_DrawingCache.DesignerBrush, CellRect);
                                }
                            }
                            

                            // Grid lines go over the fill so the background does not hide them.
                            if (_GridLinesVisible) viewGraphics.DrawRectangle(_DrawingCache.GridPen, CellRect);

                            // Free Mode, Anchor show control
                            if (_InProcessSegmentStart.Anchor != Anchors.None && _AnchorsVisible)
                            {
                                viewGraphics.DrawRectangle(_DrawingCache.SegmentAnchorPen, Rectangle.Ceiling(DrawingMetrics.AnchorSquares[3]));
                                viewGraphics.DrawRectangle(_DrawingCache.SegmentAnchorPen, Rectangle.Ceiling(DrawingMetrics.AnchorSquares[2]));
                                viewGraphics.DrawRectangle(_DrawingCache.SegmentAnchorPen, Rectangle.Ceiling(DrawingMetrics.AnchorSquares[9]));
                                viewGraphics.DrawRectangle(_DrawingCache.SegmentAnchorPen, Rectangle.Ceiling(DrawingMetrics.AnchorSquares[8]));
                                viewGraphics.DrawRectangle(_DrawingCache.SegmentAnchorPen, Rectangle.Ceiling(DrawingMetrics.AnchorSquares[7]));
                                viewGraphics.DrawRectangle(_DrawingCache.SegmentAnchorPen, Rectangle.Ceiling(DrawingMetrics.AnchorSquares[6]));
                                viewGraphics.DrawRectangle(_DrawingCache.SegmentAnchorPen, Rectangle.Ceiling(DrawingMetrics.AnchorSquares[5]));
                                viewGraphics.DrawRectangle(_DrawingCache.SegmentAnchorPen, Rectangle.Ceiling(DrawingMetrics.AnchorSquares[4]));
                                viewGraphics.DrawRectangle(_DrawingCache.SegmentAnchorPen, Rectangle.Ceiling(DrawingMetrics.AnchorSquares[10]));
                            }
                            // The block is drawn after the background and grid, and its permanent
                            // segments after the block, so the lines appear over the block.
                            FCE_PaintBlock(viewGraphics, PaintDestination.Screen, new BlockAddress(row, col), miniView);
                            FCE_PaintSegments(viewGraphics, row, col);
                        }

                        //Draw the my mouse line(s) and in-process line(s) - FreeMode= draw in-process segments
                        if (_InProcessSegmentStart.Anchor != Anchors.None && !(_InProcessLine.Count == 0 && _InProcessMouseLine.Count == 0 && _Cells[_InProcessSegmentStart.Address] !=null && _InProcessSegmentStart.Address.Row == row && _InProcessSegmentStart.Address.Col == col))
                        {
                            // This block is outside the refresh check, so the line being drawn is
                            // painted for every visible cell even in a partial repaint; pixels
                            // outside the clip are still dropped by the Graphics. It is skipped
                            // only for the start cell, when that cell holds something and no
                            // segments have been laid yet.
                            bool isLineStart, isLineEnd;
                            // A segment is drawn in each cell its start or end lies in. The first
                            // segment is flagged as the line start and the last as the line end.
                            for (int i = 0; i < _InProcessLine.Count; i++)
                            {
                                isLineStart = (i == 0) ? true : false;
                                isLineEnd = (i == _InProcessLine.Count - 1) ? true : false;
                                if ((_InProcessLine[i].Start.Address.Row == row && _InProcessLine[i].Start.Address.Col == col) || (_InProcessLine[i].End.Address.Row == row && _InProcessLine[i].End.Address.Col == col))
                                {
                                    // Each segment is given the direction of the segment that
                                    // follows it, so _Draw.Segment knows how the line continues.
                                    // The last one gets Directions.Null.
                                    Directions direction = Directions.Null;
                                    if (!isLineEnd)
                                        direction = _InProcessLine[i + 1].Direction;
                                    _Draw.Segment(viewGraphics, LineStyles.InProcess, _InProcessLine[i], direction, _Cells[row, col], isLineStart, isLineEnd, false, true, _CrossOverOption, AppUtilities.EasyTracStates.None);
                                }
                            }
                            // Segments still following the mouse all take the first mouse
                            // segment's direction and are never flagged as a line start.
                            if (_InProcessMouseLine.Count > 0)
                            {
                                Directions MouseLineDirection = _InProcessMouseLine[0].Direction;
                                for (int i = 0; i < _InProcessMouseLine.Count; i++)
                                {
                                    isLineEnd = (i == _InProcessMouseLine.Count - 1) ? true : false;
                                    if ((_InProcessMouseLine[i].Start.Address.Row == row && _InProcessMouseLine[i].Start.Address.Col == col) || (_InProcessMouseLine[i].End.Address.Row == row && _InProcessMouseLine[i].End.Address.Col == col))
                                        _Draw.Segment(viewGraphics, LineStyles.InProcessMouse, _InProcessMouseLine[i], MouseLineDirection, _Cells[row, col], false, isLineEnd, false, true, _CrossOverOption, AppUtilities.EasyTracStates.None);
                                }
                            }
                        }
                    
                    // Returns to the zoom-only transform before the next cell's offset is applied.
                    viewGraphics.TranslateTransform(-Xoffset, -Yoffset);
                }
            }

            // Notes are drawn after every cell, so they sit above blocks and connectors.
            if (_Host.ViewNotes)
            {
                // Visible area in unscrolled, unzoomed coordinates, spanning LeftCol..RightCol and
                // TopRow..BottomRow inclusive. Example: LeftCol 2, RightCol 5 and cell width 100
                // give x 200 and width 400.
                RectangleF visibleCell = new RectangleF(FlowChartContainer.LeftCol * DrawingMetrics.CellSize.Width, FlowChartContainer.TopRow * DrawingMetrics.CellSize.Height, (FlowChartContainer.RightCol - FlowChartContainer.LeftCol + 1) * DrawingMetrics.CellSize.Width, (FlowChartContainer.BottomRow - FlowChartContainer.TopRow + 1) * DrawingMetrics.CellSize.Height);

                // The shared GenericDefault format is cloned so that setting flags and alignment
                // here does not change it for other users.
                StringFormat sf = (StringFormat)StringFormat.GenericDefault.Clone();
                // LineLimit draws only lines that fit completely, and trimming ends cut-off text
                // with an ellipsis.
                sf.FormatFlags|= StringFormatFlags.LineLimit;
                sf.Trimming = StringTrimming.EllipsisCharacter;

                foreach (BusinessObjects.Note note in this._Flowchart.Notes.Values)
                {
                    // Deleted notes stay in the collection but are not drawn.
                    if (!note.Deleted)
                    {                        
                        // Note bounds in the same absolute coordinates as the visible area: the
                        // origin of the note's anchor cell plus its LayoutRect offset. Notes
                        // outside the view are skipped.
                        RectangleF noteRangeCell = new RectangleF((float)(note.Address.Col * DrawingMetrics.CellSize.Width + note.LayoutRect.Left), (float)(note.Address.Row * DrawingMetrics.CellSize.Height + note.LayoutRect.Top), note.LayoutRect.Width, note.LayoutRect.Height);

                        if (visibleCell.IntersectsWith(noteRangeCell))
                        {
                            // Same offset formula as for cells, so LayoutRect can then be drawn
                            // relative to the note's anchor cell.
                            int Yoffset = (int)((note.Address.Row - this.FlowChartContainer.VerticalScrollBar.RowValue) * DrawingMetrics.CellSize.Height);
                            int Xoffset = (int)((note.Address.Col - this.FlowChartContainer.HorizontalScrollBar.ColumnValue) * DrawingMetrics.CellSize.Width);
                            viewGraphics.TranslateTransform(Xoffset, Yoffset);
                            bool isSelected = _Selection.NoteIDs.Contains(note.ID);
                            // A selected note always gets a border, even when its own Border
                            // setting is off.
                            if (note.Border || isSelected)
                            {
                                viewGraphics.DrawRectangle(_DrawingCache.BlockEdgePen, note.LayoutRect.Left, note.LayoutRect.Top, note.LayoutRect.Width, note.LayoutRect.Height);
                            }

                            if (isSelected)
                            {
                                // Two 10x10 handles in the border colour straddle the middle of
                                // the bottom and right edges. Example: X 0 and width 80 give a
                                // bottom handle at x 35 whose top is 5 above the bottom edge. The
                                // brush is disposed when the block ends.
                                using (SolidBrush hotsportBrush = new SolidBrush(_DrawingCache.BlockEdgePen.Color))
                                {
                                    viewGraphics.FillRectangle(hotsportBrush, Rectangle.Ceiling(new RectangleF(note.LayoutRect.X + (note.LayoutRect.Width - 10f) / 2f, note.LayoutRect.Y + note.LayoutRect.Height - 5, 10f, 10f)));
                                    viewGraphics.FillRectangle(hotsportBrush, Rectangle.Ceiling(new RectangleF(note.LayoutRect.X + note.LayoutRect.Width - 5f, note.LayoutRect.Y + (note.LayoutRect.Height - 10f) / 2, 10f, 10f)));
                                }
                            }

                            // Both axes use the same alignment: Left places text at the top-left,
                            // and any other value centres it both ways.
                            sf.LineAlignment = sf.Alignment = (note.NoteAlignment == NoteAlignments.Left) ? StringAlignment.Near : StringAlignment.Center;
                            // Formatting through "{0}" turns a null Text into an empty string
                            // before drawing.
                            viewGraphics.DrawString(string.Format("{0}", note.Text), note.Font, _DrawingCache.BlockTextBrush, note.LayoutRect, sf);
                            // Undoes the note's translation so the next note starts from the
                            // zoom-only transform.
                            viewGraphics.TranslateTransform(-Xoffset, -Yoffset);
                        }
                    }
                }
            }
            
            // In buffered mode the finished bitmap is copied to the control at its origin in a
            // single draw.
            if (_RedrawMode == RedrawModes.ViewPort)
            {
                e.Graphics.DrawImage(_CellBuffer, new Point(0, 0));
                // If we created our own graphics surface, dispose of it.
                if (viewGraphics != null && viewGraphics != e.Graphics)
                {
                    viewGraphics.Dispose();
                }
            }
            
            // In a partial repaint viewGraphics is e.Graphics, so this also removes the zoom scale
            // applied to it above.
            e.Graphics.ResetTransform();
            // The next paint falls back to clipped drawing unless a full redraw is requested again
            // or the clip covers the whole client area.
            _RedrawMode = RedrawModes.None;
        }
        #endregion

        #region Drawing Methods
        /// <summary>
        /// Draws the permanent connector segments of one cell in cell-local coordinates. Segments
        /// of unselected connectors are drawn first and segments of selected connectors last, so
        /// selected lines end up on top.
        /// </summary>
        private void FCE_PaintSegments(Graphics g, int row, int col)
        {
            // Nothing is drawn for an empty cell or a cell without segments.
            if (_Cells[row, col] != null && _Cells[row, col].Segments.Count > 0)
            {
                System.Collections.Generic.List<Segment> segments = _Cells[row, col].Segments;

                // FCE_Paint_GetSegmentEasyTracState keeps the maximum state per cell segment in
                // this shared array, so it is cleared for each cell; otherwise the previous cell's
                // states would carry over.
                for (int i = 0; i < _EasyTracCellSegments.Length; i++)
                {
                    _EasyTracCellSegments[i] = EasyTracStates.None;
                }
                
                System.Collections.Generic.List<Segment> CreateNewSegList = new System.Collections.Generic.List<Segment>();
                System.Collections.Generic.List<Segment> ExistNewSegList = new System.Collections.Generic.List<Segment>();

                // Splits the cell's segments by whether their connector is in the current
                // selection.
                foreach (Segment thisSegment in segments)
                {
                    if (_Selection.ConnectorIDs.Contains(thisSegment.ConnectorID))
                    {
                        ExistNewSegList.Add(thisSegment);
                    }
                    else
                    {
                        CreateNewSegList.Add(thisSegment);
                    }
                }

                EasyTracStates overlaycheckState = EasyTracStates.None;
                foreach (Segment CreateSegment in CreateNewSegList)
                {
                    // Overlay is set only when a selected segment in the same cell has the same
                    // Start and End, so the flag is recomputed on every paint.
                    CreateSegment.Overlay = false;

                    foreach (Segment ExistSegment in ExistNewSegList)
                    {
                        if (ExistSegment.Start == CreateSegment.Start && ExistSegment.End == CreateSegment.End)
                        {
                            CreateSegment.Overlay = true;
                            break;      //在ExistNewSegList中，一个段只能覆盖另外一个段。
                        }
                    }

                    Directions nextsegdirection = Directions.Null;
                    // Finds the segment of the same connector that starts where this one ends and
                    // passes its direction on. The first match is used, and Null if none.
                    foreach (Segment segmentToSearch in segments)
                    {
                        if (segmentToSearch.Start == CreateSegment.End && segmentToSearch.ConnectorID == CreateSegment.ConnectorID)
                        {
                            nextsegdirection = segmentToSearch.Direction;
                            break;
                        }
                    }
                    // Unselected segments get the merged monitor state; selected ones below always
                    // get None.
                    overlaycheckState = FCE_Paint_GetSegmentEasyTracState(CreateSegment);
                    // The segment's Start.Origin and End.End mark it as a line start or end. The
                    // flag after them is false here and true for selected segments.
                    _Draw.Segment(g, LineStyles.Permanent, CreateSegment, nextsegdirection, _Cells[row, col], CreateSegment.Start.Origin, CreateSegment.End.End, false, true, _CrossOverOption, overlaycheckState);
                }

                foreach (Segment ExistSegment in ExistNewSegList)
                {
                    // Selected segments are drawn with Overlay cleared, since they are the ones on
                    // top.
                    ExistSegment.Overlay = false;
                    Directions nextsegdirection = Directions.Null;
                    foreach (Segment segmentToSearch in segments)
                    {
                        if (segmentToSearch.Start == ExistSegment.End && segmentToSearch.ConnectorID == ExistSegment.ConnectorID)
                        {
                            nextsegdirection = segmentToSearch.Direction;
                            break;
                        }
                    }
                    _Draw.Segment(g, LineStyles.Permanent, ExistSegment, nextsegdirection, _Cells[row, col], ExistSegment.Start.Origin, ExistSegment.End.End, true, true, _CrossOverOption, EasyTracStates.None);
                }
            }
        }

        /// <summary>
        /// Returns the monitor state to draw for a segment and stores it in the cell-segment slot.
        /// It works only in monitor mode with a non-empty state list whose count equals the
        /// connector count, since the state is looked up at the connector's index position.
        /// </summary>
        private EasyTracStates FCE_Paint_GetSegmentEasyTracState(Segment workingSegment)
        {
            if (App.MonitorMode && _EasyTracConnectorStates != null && _EasyTracConnectorStates.Count != 0 && this._FCEConnectors.Count == this._EasyTracConnectorStates.Count)
            {
                int ConnIndex = this._FCEConnectors.IndexOfKey(workingSegment.ConnectorID);
                // Math.Max keeps the highest state of all connectors sharing a cell segment.
                // Example: if the slot holds the value 1 and this connector's state is 2, the slot
                // becomes 2, and a later connector with 0 leaves it at 2.
                this._EasyTracCellSegments[(int)workingSegment.CellSegmentID] = (EasyTracStates) Math.Max((int) _EasyTracCellSegments[(int)workingSegment.CellSegmentID], (int)this._EasyTracConnectorStates[ConnIndex]);               
                return _EasyTracCellSegments[(int)workingSegment.CellSegmentID];
            }
            else
            {
                return EasyTracStates.None;
            }
        }

        /// <summary>
        /// Outlines and fills the shape for the cell's current hot zone. Top and left zones use the
        /// "in" pen and brush; right, right-bottom and bottom zones use the "out" pen and brush.
        /// </summary>
        private void FCE_DrawHotSpots(Graphics g, Cell targetCell)
        {
            // A cell with no hot zone draws nothing.
            if (targetCell.HotZone == Anchors.None) return;

            BlockTypes type;

            // The block is kept for its Height, which moves bottom hotspots down to the last row
            // of a tall block.
            BlockBase block = targetCell.Block;

            // High-quality smoothing is used only for the hotspot. Afterwards the Graphics is set
            // to Default, not to its earlier mode.
            g.SmoothingMode = SmoothingMode.HighQuality;
            GraphicsPath hotSpot = new GraphicsPath();

            switch (targetCell.HotZone)
            {
                // Top zone: a diamond outline for two-destination blocks and for TimeEventWait
                // when diamond wait blocks are enabled, otherwise an arc. Other block classes add
                // no figure.
                case Anchors.BlockTop:

                    if (targetCell.Block is NoDestinationBlock || targetCell.Block is OneDestinationBlock)
                    {
                        type = targetCell.Block.Type;
                        switch (type)
                        {
                            case BlockTypes.TimeEventWait:
                                if (_Draw.DiamondShapeWaitBlock)
                                {
                                    //Create hotspot shape
                                    hotSpot.AddLine(DrawingMetrics.DiamondTopHotSpotLeftSideStart, DrawingMetrics.DiamondTopHotSpotLeftSideEnd);
                                    hotSpot.AddLine(DrawingMetrics.DiamondTopHotSpotLeftSideEnd, DrawingMetrics.DiamondTopHotSpotRightSideEnd);
                                    hotSpot.AddArc(DrawingMetrics.DiamondTopHotSpotArc, DrawingMetrics.DiamondTopHotSpotStartAngle, DrawingMetrics.DiamondTopHotSpotSweepAngle);

                                }
                                else
                                {
                                    // square block
                                    // Create hotspot
                                    hotSpot.AddArc(DrawingMetrics.SquareBlockTopHotSpotArc, DrawingMetrics.SquareBlockTopHotSpotStartAngle, DrawingMetrics.SquareBlockTopHotSpotSweepAngle);
                                   // This break and the one after the if/else both leave the inner
                                   // switch, so both branches end the same way.
                                   break;
                                }
                                break;

                            default:
                                // square block
                                // Create hotspot
                                
                                hotSpot.AddArc(DrawingMetrics.SquareBlockTopHotSpotArc, DrawingMetrics.SquareBlockTopHotSpotStartAngle, DrawingMetrics.SquareBlockTopHotSpotSweepAngle);
                                break;
                        }
                    }
                    else if (targetCell.Block is TwoDestinationBlock)
                    {
                        //Create hotspot shape
                        hotSpot.AddLine(DrawingMetrics.DiamondTopHotSpotLeftSideStart, DrawingMetrics.DiamondTopHotSpotLeftSideEnd);
                        hotSpot.AddLine(DrawingMetrics.DiamondTopHotSpotLeftSideEnd, DrawingMetrics.DiamondTopHotSpotRightSideEnd);
                        hotSpot.AddArc(DrawingMetrics.DiamondTopHotSpotArc, DrawingMetrics.DiamondTopHotSpotStartAngle, DrawingMetrics.DiamondTopHotSpotSweepAngle);
                    }
                    
                    hotSpot.CloseFigure();
                    g.DrawPath(_DrawingCache.HotSpotInPen, hotSpot);
                    g.FillPath(_DrawingCache.HotSpotInBrush, hotSpot);
                    break;
                // The right-side hotspot is the same arc for every block type.
                case Anchors.BlockRightSide:
                    //Create hotspot shape (all block types)
                    hotSpot.AddArc(DrawingMetrics.DiamondBlockBottomRightSideArc, DrawingMetrics.DiamondBlockBottomRightSideStartAngle, DrawingMetrics.DiamondBlockBottomRightSideSweepAngle);
                    hotSpot.CloseFigure();
                    g.DrawPath(_DrawingCache.HotSpotOutPen, hotSpot);
                    g.FillPath(_DrawingCache.HotSpotOutBrush, hotSpot);
                    break;
                case Anchors.BlockRightBottomSide:
                    // A block one row high gets the full five-piece outline. Taller blocks use
                    // other left-arc angles and leave out the closing arc.
                    if (targetCell.Block.Height == 1)
                    {
                        // Create hotspot shape
                        hotSpot.AddArc(DrawingMetrics.DiamondRightHotSpotLeftArc, DrawingMetrics.DiamondRightHotSpotLeftArcStartAngle, DrawingMetrics.DiamondRightHotSpotLeftArcSweepAngle);
                        hotSpot.AddLine(DrawingMetrics.DiamondRightHotSpotUpperLeftStart, DrawingMetrics.DiamondRightHotSpotUpperLeftEnd);
                        hotSpot.AddArc(DrawingMetrics.DiamondRightHotSpotRightTopArc, DrawingMetrics.DiamondRightHotSpotRightTopArcStartAngle, DrawingMetrics.DiamondRightHotSpotRightTopArcSweepAngle);
                        hotSpot.AddLine(DrawingMetrics.DiamondRightHotSpotLowerLeftStart, DrawingMetrics.DiamondRightHotSpotLowerLeftEnd);
                        hotSpot.AddArc(DrawingMetrics.DiamondRightHotSpotLeftTopArc, DrawingMetrics.DiamondRightHotSpotLeftTopArcStartAngle, DrawingMetrics.DiamondRightHotSpotLeftTopArcSweepAngle);
                    }
                    else
                    {
                        hotSpot.AddArc(DrawingMetrics.DiamondRightHotSpotLeftArc, DrawingMetrics.DiamondRightHotSpotLeftArcStartAngleMultiHigh, DrawingMetrics.DiamondRightHotSpotLeftArcSweepAngleMultiHigh);
                        hotSpot.AddLine(DrawingMetrics.DiamondRightHotSpotUpperLeftStart, DrawingMetrics.DiamondRightHotSpotUpperLeftEnd);
                        hotSpot.AddArc(DrawingMetrics.DiamondRightHotSpotRightTopArc, DrawingMetrics.DiamondRightHotSpotRightTopArcStartAngle, DrawingMetrics.DiamondRightHotSpotRightTopArcSweepAngle);
                        hotSpot.AddLine(DrawingMetrics.DiamondRightHotSpotLowerLeftStart, DrawingMetrics.DiamondRightHotSpotLowerLeftEnd);
                    }

                    hotSpot.CloseFigure();
                    g.DrawPath(_DrawingCache.HotSpotOutPen, hotSpot);
                    g.FillPath(_DrawingCache.HotSpotOutBrush, hotSpot);
                    break;
                // The combined flag value works as a case label, so it matches only when HotZone
                // is exactly Left and Right together.
                case Anchors.Left | Anchors.Right:
                    // Left zone: Wait blocks get the diamond outline and other one-destination
                    // blocks an arc. Two-destination blocks choose their outline by height as on
                    // the right side.
                    if (targetCell.Block is OneDestinationBlock)
                    {
                        type = targetCell.Block.Type;
                        switch (type)
                        {
                            case BlockTypes.Wait:
                                // Create hotspot shape 
                                hotSpot.AddArc(DrawingMetrics.DiamondLeftHotSpotLeftArc, DrawingMetrics.DiamondLeftHotSpotLeftArcStartAngle, DrawingMetrics.DiamondLeftHotSpotLeftArcSweepAngle);
                                hotSpot.AddLine(DrawingMetrics.DiamondLeftHotSpotUpperLeftStart, DrawingMetrics.DiamondLeftHotSpotUpperLeftEnd);
                                hotSpot.AddArc(DrawingMetrics.DiamondLeftHotSpotRightTopArc, DrawingMetrics.DiamondLeftHotSpotRightTopArcStartAngle, DrawingMetrics.DiamondLeftHotSpotRightTopArcSweepAngle);
                                hotSpot.AddLine(DrawingMetrics.DiamondLeftHotSpotLowerLeftStart, DrawingMetrics.DiamondLeftHotSpotLowerLeftEnd);
                                hotSpot.AddArc(DrawingMetrics.DiamondLeftHotSpotLeftTopArc, DrawingMetrics.DiamondLeftHotSpotLeftTopArcStartAngle, DrawingMetrics.DiamondLeftHotSpotLeftTopArcSweepAngle);
                                break;
                            default:
                                // square block
                                // Create hotspot
                                hotSpot.AddArc(DrawingMetrics.SquareBlockLeftHotSpotStartArc, DrawingMetrics.SquareBlockLeftHotSpotArcStartAngle, DrawingMetrics.SquareBlockLeftHotSpotArcSweepAngle);
                                break;
                        }
                    }
                    else if (targetCell.Block is TwoDestinationBlock)
                    {
                        if (targetCell.Block.Height == 1)
                        {
                            // Create hotspot shape 
                            hotSpot.AddArc(DrawingMetrics.DiamondLeftHotSpotLeftArc, DrawingMetrics.DiamondLeftHotSpotLeftArcStartAngle, DrawingMetrics.DiamondLeftHotSpotLeftArcSweepAngle);
                            hotSpot.AddLine(DrawingMetrics.DiamondLeftHotSpotUpperLeftStart, DrawingMetrics.DiamondLeftHotSpotUpperLeftEnd);
                            hotSpot.AddArc(DrawingMetrics.DiamondLeftHotSpotRightTopArc, DrawingMetrics.DiamondLeftHotSpotRightTopArcStartAngle, DrawingMetrics.DiamondLeftHotSpotRightTopArcSweepAngle);
                            hotSpot.AddLine(DrawingMetrics.DiamondLeftHotSpotLowerLeftStart, DrawingMetrics.DiamondLeftHotSpotLowerLeftEnd);
                            hotSpot.AddArc(DrawingMetrics.DiamondLeftHotSpotLeftTopArc, DrawingMetrics.DiamondLeftHotSpotLeftTopArcStartAngle, DrawingMetrics.DiamondLeftHotSpotLeftTopArcSweepAngle);
                        }
                        else
                        {
                            // Create hotspot shape 
                            hotSpot.AddArc(DrawingMetrics.DiamondLeftHotSpotLeftArc, DrawingMetrics.DiamondLeftHotSpotLeftArcStartAngleMultiHigh, DrawingMetrics.DiamondLeftHotSpotLeftArcSweepAngleMultiHigh);
                            hotSpot.AddLine(DrawingMetrics.DiamondLeftHotSpotUpperLeftStart, DrawingMetrics.DiamondLeftHotSpotUpperLeftEnd);
                            hotSpot.AddArc(DrawingMetrics.DiamondLeftHotSpotRightTopArc, DrawingMetrics.DiamondLeftHotSpotRightTopArcStartAngle, DrawingMetrics.DiamondLeftHotSpotRightTopArcSweepAngle);
                            hotSpot.AddLine(DrawingMetrics.DiamondLeftHotSpotLowerLeftStart, DrawingMetrics.DiamondLeftHotSpotLowerLeftEndMultiHigh);
                        }
                    }

                    hotSpot.CloseFigure();
                    g.DrawPath(_DrawingCache.HotSpotInPen, hotSpot);
                    g.FillPath(_DrawingCache.HotSpotInBrush, hotSpot);
                    break;
                // Every bottom shape is moved down by (Height - 1) cell heights to sit under the
                // block's last row. Example: Height 3 with cell height 40 adds 80.
                case Anchors.BottomCenter:
                    if (targetCell.Block is NoDestinationBlock)
                    {
                        // square block
                        // Create hotspot
                        hotSpot.AddArc(DrawingMetrics.SquareBlockBottomHotSpotArc.X, DrawingMetrics.SquareBlockBottomHotSpotArc.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height,
                                       DrawingMetrics.SquareBlockBottomHotSpotArc.Width, DrawingMetrics.SquareBlockBottomHotSpotArc.Height, DrawingMetrics.SquareBlockBottomHotSpotStartAngle, DrawingMetrics.SquareBlockBottomHotSpotSweepAngle);
                    }
                    else if (targetCell.Block is OneDestinationBlock)
                    {
                        type = targetCell.Block.Type;

                        switch (type)
                        {
                            // ***** *****
                            // ***   ***
                            //   *   *
                            case BlockTypes.Enable:
                            case BlockTypes.Begin:
                                // Enable and Begin share this case. SizeEnableToFit chooses the
                                // fitted shape, otherwise the square arc.
                                if (_Draw.SizeEnableToFit)
                                {
                                    // Create hotspot
                                    hotSpot.AddArc(DrawingMetrics.EnableBottomHotSpotArc.X,
                                                   DrawingMetrics.EnableBottomHotSpotArc.Y +
                                                   ((block.Height - 1) * DrawingMetrics.CellSize.Height),
                                                   DrawingMetrics.EnableBottomHotSpotArc.Width, DrawingMetrics.EnableBottomHotSpotArc.Height,
                                                   DrawingMetrics.EnableBottomHotSpotStartAngle, DrawingMetrics.EnableBottomHotSpotSweepAngle);
                                }
                                else
                                {
                                    // square block
                                    // Create hotspot
                                    hotSpot.AddArc(DrawingMetrics.SquareBlockBottomHotSpotArc.X,
                                                   DrawingMetrics.SquareBlockBottomHotSpotArc.Y +
                                                   ((block.Height - 1) * DrawingMetrics.CellSize.Height),
                                                   DrawingMetrics.SquareBlockBottomHotSpotArc.Width,
                                                   DrawingMetrics.SquareBlockBottomHotSpotArc.Height,
                                                   DrawingMetrics.SquareBlockBottomHotSpotStartAngle,
                                                   DrawingMetrics.SquareBlockBottomHotSpotSweepAngle);
                                    break;
                                }
                                break;
                            //    *
                            //  * *  *
                            // *********
                            case BlockTypes.TimeEventWait:
                                // TimeEventWait gets the diamond bottom when diamond wait blocks
                                // are enabled, otherwise the square arc. Each branch has its own
                                // break.
                                if (_Draw.DiamondShapeWaitBlock)
                                {
                                    // Create hotspot shape 
                                    hotSpot.AddLine(DrawingMetrics.DiamondBottomHotSpotLeftSideStart.X,
                                                    DrawingMetrics.DiamondBottomHotSpotLeftSideStart.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height,
                                                    DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.X,
                                                    DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height);
                                    hotSpot.AddLine(DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.X,
                                                    DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height,
                                                    DrawingMetrics.DiamondBottomHotSpotRightSideEnd.X,
                                                    DrawingMetrics.DiamondBottomHotSpotRightSideEnd.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height);
                                    hotSpot.AddArc(DrawingMetrics.DiamondBottomHotSpotArc.X, DrawingMetrics.DiamondBottomHotSpotArc.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height,
                                                   DrawingMetrics.DiamondBottomHotSpotArc.Width, DrawingMetrics.DiamondBottomHotSpotArc.Height, DrawingMetrics.DiamondBottomHotSpotStartAngle,
                                                   DrawingMetrics.DiamondBottomHotSpotSweepAngle);
                                    break;
                                }
                                else
                                {
                                    // square block
                                    // Create hotspot
                                    hotSpot.AddArc(DrawingMetrics.SquareBlockBottomHotSpotArc.X,
                                                   DrawingMetrics.SquareBlockBottomHotSpotArc.Y +
                                                   ((block.Height - 1) * DrawingMetrics.CellSize.Height),
                                                   DrawingMetrics.SquareBlockBottomHotSpotArc.Width, DrawingMetrics.SquareBlockBottomHotSpotArc.Height,
                                                   DrawingMetrics.SquareBlockBottomHotSpotStartAngle, DrawingMetrics.SquareBlockBottomHotSpotSweepAngle);
                                    break;
                                }

                            // DoLoop always gets the diamond bottom, whatever the wait-block
                            // setting.
                            case BlockTypes.DoLoop:
                                // Create hotspot shape 
                                hotSpot.AddLine(DrawingMetrics.DiamondBottomHotSpotLeftSideStart.X,
                                                DrawingMetrics.DiamondBottomHotSpotLeftSideStart.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height,
                                                DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.X,
                                                DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height);
                                hotSpot.AddLine(DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.X,
                                                DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height,
                                                DrawingMetrics.DiamondBottomHotSpotRightSideEnd.X,
                                                DrawingMetrics.DiamondBottomHotSpotRightSideEnd.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height);
                                hotSpot.AddArc(DrawingMetrics.DiamondBottomHotSpotArc.X, DrawingMetrics.DiamondBottomHotSpotArc.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height,
                                               DrawingMetrics.DiamondBottomHotSpotArc.Width, DrawingMetrics.DiamondBottomHotSpotArc.Height, DrawingMetrics.DiamondBottomHotSpotStartAngle,
                                               DrawingMetrics.DiamondBottomHotSpotSweepAngle);
                                break;

                            default:
                                // square block
                                // Create hotspot
                                hotSpot.AddArc(DrawingMetrics.SquareBlockBottomHotSpotArc.X,
                                               DrawingMetrics.SquareBlockBottomHotSpotArc.Y +
                                               ((block.Height - 1) * DrawingMetrics.CellSize.Height),
                                               DrawingMetrics.SquareBlockBottomHotSpotArc.Width, DrawingMetrics.SquareBlockBottomHotSpotArc.Height,
                                               DrawingMetrics.SquareBlockBottomHotSpotStartAngle, DrawingMetrics.SquareBlockBottomHotSpotSweepAngle);
                                break;
                        }
                    }
                    else if (targetCell.Block is TwoDestinationBlock)
                    {
                        //Create hotspot shape (a point downwards diamond hotspot)
                        hotSpot.AddLine(DrawingMetrics.DiamondBottomHotSpotLeftSideStart.X, DrawingMetrics.DiamondBottomHotSpotLeftSideStart.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height,
                                        DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.X, DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height);
                        hotSpot.AddLine(DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.X, DrawingMetrics.DiamondBottomHotSpotLeftSideEnd.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height,
                                        DrawingMetrics.DiamondBottomHotSpotRightSideEnd.X, DrawingMetrics.DiamondBottomHotSpotRightSideEnd.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height);
                        hotSpot.AddArc(DrawingMetrics.DiamondBottomHotSpotArc.X, DrawingMetrics.DiamondBottomHotSpotArc.Y + (block.Height - 1) * DrawingMetrics.CellSize.Height,
                                       DrawingMetrics.DiamondBottomHotSpotArc.Width, DrawingMetrics.DiamondBottomHotSpotArc.Height, DrawingMetrics.DiamondBottomHotSpotStartAngle,
                                       DrawingMetrics.DiamondBottomHotSpotSweepAngle);
                    }

                    // Bottom hotspots are outgoing, so they use the "out" pen and brush like the
                    // right-side zones.
                    hotSpot.CloseFigure();
                    g.DrawPath(_DrawingCache.HotSpotOutPen, hotSpot);
                    g.FillPath(_DrawingCache.HotSpotOutBrush, hotSpot);
                    break;
            }

            // The path is released once its zone has been drawn; a zone without a case leaves it
            // empty.
            hotSpot.Dispose();
            g.SmoothingMode = SmoothingMode.Default;

        }
        #endregion

    }
}
