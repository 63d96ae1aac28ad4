/*
 * Reroutes connector lines that cross a flow-chart cell through its centre onto a path along one
 * side of the cell, lays out block text as wrapped, aligned lines, and writes segment and cell
 * tables to the debug output. IPL_TestInCellRouteAround finds centre-crossing segment pairs of one
 * connector and picks a free side path for each. IPL_ApplyInCellRouteAround then replaces each
 * pair, in both the cell's segment list and the connector's list in _FCEConnectors, with segments
 * built from that path. Text layout measures every string with the caller's Graphics, wrapping
 * with Layout_SplitText and Layout_SplitLine and trimming with TruncateSplitText.
 */
#region Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BusinessObjects;
using AppUtilities;
using static AppUtilities.App;

#endregion

namespace TELRITRO.Brarara {
    internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase {
        #region Routes

        /// <summary>
        /// Works in two phases: first it collects every pair of same-connector segments that meet
        /// at the cell centre from opposite sides, then it gives each pair a side path whose
        /// perimeter segments are all absent. An empty list means no reroute is possible.
        /// </summary>
        private List<InCellRouteAround> IPL_TestInCellRouteAround(Cell targetCell) {
            List<InCellRouteAround> Results = new List<InCellRouteAround>();
            // Find horizontals
            foreach (Segment segment in targetCell.Segments) {
                // A segment from the Right anchor into Center, with a partner of the same
                // connector leaving Center for Left, forms a HorizontalLeft2Right pair.
                if ((segment.Start.Anchor == Anchors.Right) && (segment.End.Anchor == Anchors.Center)) {
                    // Find the matching segment
                    foreach (Segment boxSegment in targetCell.Segments) {
                        // The break takes only the first matching partner for this shape, so a
                        // single Right-to-Center segment yields at most one entry.
                        if ((boxSegment.Start.Anchor == Anchors.Center) && (boxSegment.End.Anchor == Anchors.Left) && (boxSegment.ConnectorID == segment.ConnectorID)) {
                            InCellRouteAround InCell = new InCellRouteAround();
                            InCell.Segments.Add(segment);
                            InCell.Segments.Add(boxSegment);
                            InCell.ConnectorNumber = segment.ConnectorID;
                            InCell.Type = MoveableRouteTypes.HorizontalLeft2Right;
                            Results.Add(InCell);
                            break;
                        }
                    }
                }
                // Left into Center plus Center out to Right makes a HorizontalRight2Left pair;
                // this loop has no break, so every matching partner adds its own entry.
                if ((segment.Start.Anchor == Anchors.Left) && (segment.End.Anchor == Anchors.Center)) {
                    // Find the matching segment
                    foreach (Segment boxSegment in targetCell.Segments) {
                        if ((boxSegment.Start.Anchor == Anchors.Center) && (boxSegment.End.Anchor == Anchors.Right) && (boxSegment.ConnectorID == segment.ConnectorID)) {
                            InCellRouteAround InCell = new InCellRouteAround();
                            InCell.Segments.Add(segment);
                            InCell.Segments.Add(boxSegment);
                            InCell.ConnectorNumber = segment.ConnectorID;
                            InCell.Type = MoveableRouteTypes.HorizontalRight2Left;
                            Results.Add(InCell);
                        }
                    }
                }
                // TopCenter into Center plus Center out to BottomCenter makes a
                // VerticalTopToBottom pair.
                if ((segment.Start.Anchor == Anchors.TopCenter) && (segment.End.Anchor == Anchors.Center)) {
                    // Find the matching segment
                    foreach (Segment boxSegment in targetCell.Segments) {
                        if ((boxSegment.Start.Anchor == Anchors.Center) && (boxSegment.End.Anchor == Anchors.BottomCenter) && (boxSegment.ConnectorID == segment.ConnectorID)) {
                            InCellRouteAround InCell = new InCellRouteAround();
                            InCell.Segments.Add(segment);
                            InCell.Segments.Add(boxSegment);
                            InCell.ConnectorNumber = segment.ConnectorID;
                            InCell.Type = MoveableRouteTypes.VerticalTopToBottom;
                            Results.Add(InCell);
                        }
                    }
                }
                // BottomCenter into Center plus Center out to TopCenter makes a
                // VerticalBottomToTop pair.
                if ((segment.Start.Anchor == Anchors.BottomCenter) && (segment.End.Anchor == Anchors.Center)) {
                    // Find the matching segment
                    foreach (Segment boxSegment in targetCell.Segments) {
                        if ((boxSegment.Start.Anchor == Anchors.Center) && (boxSegment.End.Anchor == Anchors.TopCenter) && (boxSegment.ConnectorID == segment.ConnectorID)) {
                            InCellRouteAround InCell = new InCellRouteAround();
                            InCell.Segments.Add(segment);
                            InCell.Segments.Add(boxSegment);
                            InCell.ConnectorNumber = segment.ConnectorID;
                            InCell.Type = MoveableRouteTypes.VerticalBottomToTop;
                            Results.Add(InCell);
                        }
                    }
                }
            }

            // Entries are handled in list order, so a side path claimed by an earlier entry can
            // stop a later entry from taking the opposite-direction path along that same side.
            foreach (InCellRouteAround item in Results) {
                switch (item.Type) {
                    case MoveableRouteTypes.HorizontalLeft2Right:
                        // The top path is usable only if none of the four perimeter segments it
                        // would retrace already exists in the cell with that exact start anchor,
                        // end anchor and direction.
                        if (!IPL_SegmentExistsInCell(targetCell, Anchors.TopRight, Anchors.Right, Directions.Right) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.TopCenter, Anchors.TopRight, Directions.Down) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.TopLeft, Anchors.TopCenter, Directions.Down) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.Left, Anchors.TopLeft, Directions.Up)) {

                            // Deig becomes true when any entry already holds the top path in the
                            // opposite direction, because two routes cannot share that edge going
                            // both ways.
                            bool Deig = false;
                            foreach (InCellRouteAround Outter in Results) {
                                if (Outter.OpenRoute == InCellRoutes.AcrossTheTopRightLeft)
                                    Deig = true;
                            }
                            if (!Deig) {
                                item.OpenRoute = InCellRoutes.AcrossTheTopLeftRight;
                                // The four directions are later passed to
                                // IPL_AutoRoute_DetailedRoute, which builds the replacement
                                // segments from them.
                                item.RouteAround = new RouteList(Directions.Right, Directions.Down, Directions.Down, Directions.Up);
                            }
                        }
                        // The bottom side is tried only while the item still has NoOpenRoute, that
                        // is, when the top path was blocked or taken by an opposite-direction
                        // entry.
                        if (item.OpenRoute == InCellRoutes.NoOpenRoute) {
                            if (!IPL_SegmentExistsInCell(targetCell, Anchors.BottomRight, Anchors.Right, Directions.Up) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.BottomCenter, Anchors.BottomRight, Directions.Down) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.BottomLeft, Anchors.BottomCenter, Directions.Down) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.Left, Anchors.BottomLeft, Directions.Right)) {

                                bool Deig = false;
                                foreach (InCellRouteAround outer in Results) {
                                    if (outer.OpenRoute == InCellRoutes.AcrossTheBottomRightLeft)
                                        Deig = true;
                                }
                                if (!Deig) {
                                    item.OpenRoute = InCellRoutes.AcrossTheBottomLeftRight;
                                    item.RouteAround = new RouteList(Directions.Up, Directions.Down, Directions.Down, Directions.Right);
                                }
                            }
                        }
                        break;
                    // Mirrors the Left2Right case, checking the top edge and then the bottom edge
                    // for the reverse path shape.
                    case MoveableRouteTypes.HorizontalRight2Left:
                        if (!IPL_SegmentExistsInCell(targetCell, Anchors.TopLeft, Anchors.Left, Directions.Right) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.TopCenter, Anchors.TopLeft, Directions.Left) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.TopRight, Anchors.TopCenter, Directions.Left) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.Right, Anchors.TopRight, Directions.Up)) {

                            bool Deig = false;
                            foreach (InCellRouteAround outer in Results) {
                                if (outer.OpenRoute == InCellRoutes.AcrossTheTopLeftRight)
                                    Deig = true;
                            }
                            if (!Deig) {
                                item.OpenRoute = InCellRoutes.AcrossTheTopRightLeft;
                                item.RouteAround = new RouteList(Directions.Right, Directions.Left, Directions.Left, Directions.Up);
                            }
                        }
                        if (item.OpenRoute == InCellRoutes.NoOpenRoute) {
                            if (!IPL_SegmentExistsInCell(targetCell, Anchors.BottomLeft, Anchors.Left, Directions.Up) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.BottomCenter, Anchors.BottomLeft, Directions.Left) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.BottomRight, Anchors.BottomCenter, Directions.Left) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.Right, Anchors.BottomRight, Directions.Right)) {

                                bool Deig = false;
                                foreach (InCellRouteAround outer in Results) {
                                    if (outer.OpenRoute == InCellRoutes.AcrossTheBottomLeftRight)
                                        Deig = true;
                                }
                                if (!Deig) {
                                    item.OpenRoute = InCellRoutes.AcrossTheBottomRightLeft;
                                    item.RouteAround = new RouteList(Directions.Up, Directions.Left, Directions.Left, Directions.Right);
                                }
                            }
                        }
                        break;
                    // Vertical pairs detour around a side edge instead: the left-side path is
                    // checked first, using the right-hand perimeter anchors shown, and the
                    // right-side path is the fallback.
                    case MoveableRouteTypes.VerticalTopToBottom:
                        if (!IPL_SegmentExistsInCell(targetCell, Anchors.TopRight, Anchors.TopCenter, Directions.Down) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.Right, Anchors.TopRight, Directions.Up) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.BottomRight, Anchors.Right, Directions.Up) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.BottomCenter, Anchors.BottomRight, Directions.Left)) {

                            bool Deig = false;
                            foreach (InCellRouteAround outer in Results) {
                                if (outer.OpenRoute == InCellRoutes.AcrossTheLeftSideBottomTop)
                                    Deig = true;
                            }
                            if (!Deig) {
                                item.OpenRoute = InCellRoutes.AcrossTheLeftSideTopBottom;
                                item.RouteAround = new RouteList(Directions.Left, Directions.Right, Directions.Right, Directions.Down);
                            }
                        }
                        if (item.OpenRoute == InCellRoutes.NoOpenRoute) {
                            if (!IPL_SegmentExistsInCell(targetCell, Anchors.TopLeft, Anchors.TopCenter, Directions.Left) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.Left, Anchors.TopLeft, Directions.Up) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.BottomLeft, Anchors.Left, Directions.Up) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.BottomCenter, Anchors.BottomLeft, Directions.Down)) {

                                bool Deig = false;
                                foreach (InCellRouteAround outer in Results) {
                                    if (outer.OpenRoute == InCellRoutes.AcrossTheRightSideBottomTop)
                                        Deig = true;
                                }
                                if (!Deig) {
                                    item.OpenRoute = InCellRoutes.AcrossTheRightSideTopBottom;
                                    item.RouteAround = new RouteList(Directions.Down, Directions.Right, Directions.Right, Directions.Left);
                                }
                            }
                        }
                        break;
                    // Mirrors VerticalTopToBottom with the Left/Right side paths in the
                    // bottom-to-top direction.
                    case MoveableRouteTypes.VerticalBottomToTop:
                        if (!IPL_SegmentExistsInCell(targetCell, Anchors.BottomRight, Anchors.BottomCenter, Directions.Down) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.Right, Anchors.BottomRight, Directions.Right) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.TopRight, Anchors.Right, Directions.Right) &&
                            !IPL_SegmentExistsInCell(targetCell, Anchors.TopCenter, Anchors.TopRight, Directions.Left)) {

                            bool Deig = false;
                            foreach (InCellRouteAround outer in Results) {
                                if (outer.OpenRoute == InCellRoutes.AcrossTheLeftSideTopBottom)
                                    Deig = true;
                            }
                            if (!Deig) {
                                item.OpenRoute = InCellRoutes.AcrossTheLeftSideBottomTop;
                                item.RouteAround = new RouteList(Directions.Left, Directions.Up, Directions.Up, Directions.Down);
                            }
                        }
                        if (item.OpenRoute == InCellRoutes.NoOpenRoute) {
                            if (!IPL_SegmentExistsInCell(targetCell, Anchors.BottomLeft, Anchors.BottomCenter, Directions.Left) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.Left, Anchors.BottomLeft, Directions.Right) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.TopLeft, Anchors.Left, Directions.Right) &&
                                !IPL_SegmentExistsInCell(targetCell, Anchors.TopCenter, Anchors.TopLeft, Directions.Down)) {

                                bool Deig = false;
                                foreach (InCellRouteAround outer in Results) {
                                    if (outer.OpenRoute == InCellRoutes.AcrossTheRightSideTopBottom)
                                        Deig = true;
                                }
                                if (!Deig) {
                                    item.OpenRoute = InCellRoutes.AcrossTheRightSideBottomTop;
                                    item.RouteAround = new RouteList(Directions.Down, Directions.Up, Directions.Up, Directions.Left);
                                }
                            }
                        }
                        break;
                }
            }

            // All or nothing: if any entry is marked AllBlocked, the whole result is discarded and
            // the caller gets an empty list.
            foreach (InCellRouteAround nofinditem in Results) {
                if (nofinditem.OpenRoute == InCellRoutes.AllBlocked)
                    return new List<InCellRouteAround>();
            }

            return Results;
        }

        /// <summary>
        /// Expects the list from IPL_TestInCellRouteAround. For each entry it relocates the
        /// entering segment (Segment1) and the leaving segment (Segment2) in the cell, then
        /// rebuilds that connector's path through the cell from the entry's RouteAround directions.
        /// </summary>
        private void IPL_ApplyInCellRouteAround(Cell targetCell, List<InCellRouteAround> RouteAround, bool StartRecorder) {
            foreach (InCellRouteAround Outter in RouteAround) {
                foreach (Segment inner in targetCell.Segments) {
                    // Entries whose connector number is not a key in _FCEConnectors are skipped
                    // here and again in the second pass, so no list is changed for them.
                    if ((inner.ConnectorID == Outter.ConnectorNumber) && (_FCEConnectors.ContainsKey(Outter.ConnectorNumber))) {
                        switch (Outter.Type) {
                            case MoveableRouteTypes.HorizontalLeft2Right:
                                // For each route type, the segment entering the centre is kept as
                                // Segment1 and the one leaving it as Segment2, matching the
                                // anchors used during detection.
                                if ((inner.Start.Anchor == Anchors.Right)
                                    && (inner.End.Anchor == Anchors.Center))
                                    Outter.Segment1 = inner;
                                if ((inner.Start.Anchor == Anchors.Center)
                                    && (inner.End.Anchor == Anchors.Left))
                                    Outter.Segment2 = inner;
                                break;
                            case MoveableRouteTypes.HorizontalRight2Left:
                                if ((inner.Start.Anchor == Anchors.Left)
                                    && (inner.End.Anchor == Anchors.Center))
                                    Outter.Segment1 = inner;
                                if ((inner.Start.Anchor == Anchors.Center)
                                    && (inner.End.Anchor == Anchors.Right))
                                    Outter.Segment2 = inner;
                                break;
                            case MoveableRouteTypes.VerticalTopToBottom:
                                if ((inner.Start.Anchor == Anchors.TopCenter)
                                    && (inner.End.Anchor == Anchors.Center))
                                    Outter.Segment1 = inner;
                                if ((inner.Start.Anchor == Anchors.Center)
                                    && (inner.End.Anchor == Anchors.BottomCenter))
                                    Outter.Segment2 = inner;
                                break;
                            case MoveableRouteTypes.VerticalBottomToTop:
                                if ((inner.Start.Anchor == Anchors.BottomCenter)
                                    && (inner.End.Anchor == Anchors.Center))
                                    Outter.Segment1 = inner;
                                if ((inner.Start.Anchor == Anchors.Center)
                                    && (inner.End.Anchor == Anchors.TopCenter))
                                    Outter.Segment2 = inner;
                                break;
                        }
                    }
                }
            }
            // Yes, this is done in two steps, the first gathering Segments,
            // the second modifying the Segments to avoid trying to remove
            // a segment multiple times.
            foreach (InCellRouteAround Outter in RouteAround) {
                // Each entry edits the connector's list and the cell's list in the same way, so
                // the two stay consistent.
                if (_FCEConnectors.ContainsKey(Outter.ConnectorNumber)) {
                    // Segment2 is dropped outright because the new detailed route, which starts at
                    // Segment1's start anchor, covers the whole way through the cell.
                    targetCell.Segments.Remove(Outter.Segment2);
                    _FCEConnectors[Outter.ConnectorNumber].Remove(Outter.Segment2);
                    // The new route starts in this cell at Segment1's start anchor, so it joins
                    // the connector where the old entering segment began.
                    DetailedRoute tempRoute = IPL_AutoRoute_DetailedRoute(Outter.RouteAround, targetCell.Address, Outter.Segment1.Start.Anchor, false);
                    // The new segments belong to the connector being rerouted
                    foreach (Segment internalSegmentset in tempRoute.Segments) {
                        internalSegmentset.ConnectorID = Outter.ConnectorNumber;
                    }
                    // Segment1 is swapped for the new segments in place in both lists, which keeps
                    // the connector's segments in path order.
                    ReplaceSegment(_FCEConnectors[Outter.ConnectorNumber], Outter.Segment1, tempRoute.Segments);
                    ReplaceSegment(targetCell.Segments, Outter.Segment1, tempRoute.Segments);
                }
            }
        }

        /// <summary>
        /// Expands Route into segments from the given start, finds the centre-crossing pair of the
        /// entry's connector, and returns the directions of a route regenerated from the start of
        /// the entering segment.
        /// </summary>
        private RouteList IPL_ApplyInCellRouteAroundToRoute(RouteList Route, BlockAddress StartAddress, Anchors StartAnchor, InCellRouteAround RouteAround) {
            DetailedRoute initial = IPL_AutoRoute_DetailedRoute(Route, StartAddress, StartAnchor, false);

            // Segment.Empty marks "not found yet"; the scan stops once both ends of the pair have
            // been seen.
            Segment altStart = Segment.Empty, altEnd = Segment.Empty;
            foreach (Segment segment in initial.Segments) {
                // Only segments carrying the entry's connector number are considered, using the
                // same anchor pairs as IPL_TestInCellRouteAround.
                if (segment.ConnectorID == RouteAround.ConnectorNumber) {
                    switch (RouteAround.Type) {
                        case MoveableRouteTypes.HorizontalLeft2Right:
                            if ((segment.Start.Anchor == Anchors.Right)
                                && (segment.End.Anchor == Anchors.Center))
                                altStart = segment;
                            if ((segment.Start.Anchor == Anchors.Center)
                                && (segment.End.Anchor == Anchors.Left))
                                altEnd = segment;
                            break;
                        case MoveableRouteTypes.HorizontalRight2Left:
                            if ((segment.Start.Anchor == Anchors.Left)
                                && (segment.End.Anchor == Anchors.Center))
                                altStart = segment;
                            if ((segment.Start.Anchor == Anchors.Center)
                                && (segment.End.Anchor == Anchors.Right))
                                altEnd = segment;
                            break;
                        case MoveableRouteTypes.VerticalTopToBottom:
                            if ((segment.Start.Anchor == Anchors.TopCenter)
                                && (segment.End.Anchor == Anchors.Center))
                                altStart = segment;
                            if ((segment.Start.Anchor == Anchors.Center)
                                && (segment.End.Anchor == Anchors.BottomCenter))
                                altEnd = segment;
                            break;
                        case MoveableRouteTypes.VerticalBottomToTop:
                            if ((segment.Start.Anchor == Anchors.BottomCenter)
                                && (segment.End.Anchor == Anchors.Center))
                                altStart = segment;
                            if ((segment.Start.Anchor == Anchors.Center)
                                && (segment.End.Anchor == Anchors.TopCenter))
                                altEnd = segment;
                            break;
                    }
                }
                // Stops the scan early once both segments of the pair have been found.
                if ((altStart != Segment.Empty) && (altEnd != Segment.Empty))
                    break;
            }
            //remove the segments in the the altend
            initial.Segments.Remove(altEnd);
            // correct the newstart address
            DetailedRoute corrected = IPL_AutoRoute_DetailedRoute(Route, altStart.Start.Address, altStart.Start.Anchor, false);
            // Splices the regenerated segments in place of altStart within initial.Segments.
            ReplaceSegment(initial.Segments, altStart, corrected.Segments);
            // The result holds only the directions of corrected, one per segment and in order; the
            // edited initial list is not returned.
            RouteList reFocused = new RouteList();
            foreach (Segment outer in corrected.Segments) {
                reFocused.Add(outer.Direction);
            }
            return reFocused;
        }

        // In Cell Routing manages it all through detailed routes, IPL_SegmentExists is foreign to that environment
        private bool IPL_SegmentExistsInCell(Cell targetCell, Anchors StartAnchor, Anchors EndAnchor, Directions Direction) {
            // An empty cell returns false at once.
            if (targetCell.Segments.Count == 0) return false;
            foreach (Segment item in targetCell.Segments) {
                // A match needs all three of start anchor, end anchor and direction; the same
                // anchors with a different direction do not count.
                if ((item.Start.Anchor == StartAnchor) && (item.End.Anchor == EndAnchor) && (item.Direction == Direction))
                    return true;
            }
            return false;
        }
        #endregion

        #region Deprecated?
        /// <summary>
        /// Clears the hot zone of every occupied cell in the visible range and adds the address of
        /// each changed cell to Hotties so the caller knows which cells to redraw.
        /// </summary>
        private void ClearHots(RedrawCellList Hotties) {
            // BottomRow and RightCol are inclusive, hence the +1 for the exclusive loop bounds;
            // e.g. rows 3..7 give NumRows = 8.
            int NumRows = FlowChartContainer.BottomRow + 1, NumCols = FlowChartContainer.RightCol + 1;
            for (int r = FlowChartContainer.TopRow; r < NumRows; r++) {
                for (int c = FlowChartContainer.LeftCol; c < NumCols; c++) {
                    if (!_Cells.IsEmpty(r, c)) {
                        // Only cells whose hot zone is actually set are changed and recorded, so
                        // Hotties holds no duplicates from this pass.
                        if (_Cells[r, c].HotZone != Anchors.None) {
                            _Cells[r, c].HotZone = Anchors.None;
                            Hotties.Add(new BlockAddress(r, c));
                        }
                    }
                }
            }
        }
        #endregion

        #region Text and Fonts

        /// <summary>
        /// Scans the whole grid, not just the visible part, and redraws the viewport once after all
        /// text is laid out.
        /// </summary>
        internal override void Layout_AllText() {
            for (int r = 0; r < FlowChartContainer.NumberOfRows; r++) {
                for (int c = 0; c < FlowChartContainer.NumberOfCols; c++) {
                    // Layout texts of block.
                    if (_Cells[r, c] != null && _Cells[r, c].Block != null && _Cells[r, c].IsRootCell) {
                        Layout_CellText(_Cells[r, c]);
                    }
                }
            }
            // One invalidate after the loop avoids a repaint for every block.
            Invalidate(RedrawModes.ViewPort);
        }

        /// <summary>
        /// Lays out a single block through the cell at its address, then repaints the viewport.
        /// </summary>
        public void Layout_BlockText(BlockBase block) {
            Layout_CellText(_Cells[block.Address]);
            Invalidate(RedrawModes.ViewPort);
        }


        /// <summary> Splits the text into lines placed inside the layout rectangle.
        /// Returns BlockTextList, RectangleF maybe changed.
        /// </summary>
        private BlockTextList Layout_InsideBlockTextEx(Graphics g, string s, Font textFont, ref RectangleF layoutRect, TextAlignments textAlignment) {
            // Left alignment keeps every line and sets layoutRect.Height to the height the lines
            // use; the other alignments drop lines that overflow layoutRect.Height and position
            // the rest inside the rectangle.
            BlockTextList blockTextList = new BlockTextList();
            List<string> adaptedStrings = Layout_SplitText(g, s, textFont, layoutRect.Width);
            float totalHeight = 0;
            // For Left, totalHeight stays 0; no vertical offset is needed because its lines start
            // at the top.
            if (textAlignment != TextAlignments.Left) {
                // Truncate texts
                totalHeight = TruncateSplitText(g, adaptedStrings, textFont, layoutRect.Height);
            }
            float y = 0f;
            // Get Initial Y coord
            switch (textAlignment) {
                // The starting y depends on the alignment; lines are then stacked downward from
                // it.
                case TextAlignments.TopCenter:			// Align text to horizontal top
                    y = layoutRect.Y;
                    break;
                case TextAlignments.Center:				// Align text to horizontal Center
                    // Centres the block of lines vertically, e.g. Y=10, Height=40, totalHeight=30
                    // gives y = 10 + 5 = 15.
                    y = layoutRect.Y + (layoutRect.Height - totalHeight) / 2;
                    break;
                case TextAlignments.BottomCenter:		// Align text to horizontal bottom
                    y = layoutRect.Y + (layoutRect.Height - totalHeight);
                    break;
                case TextAlignments.Left:				// Normal Top Left
                    y = layoutRect.Y;
                    break;
                default:
                    // Any other alignment asserts in debug builds and returns an empty list.
                    System.Diagnostics.Debug.Assert(false, "alignment != Top Center/Center/BottomCenter/Left");
                    return blockTextList;
            }
            // Place strings into RectangleF structures
            float totalHgt = 0f;
            foreach (string adaptedString in adaptedStrings) {
                SizeF size = g.MeasureString(adaptedString, textFont);
                // Each line gets 10% extra height as line spacing, matching the per-line height
                // TruncateSplitText uses.
                size.Height *= 1.1F;
                float x = layoutRect.X;
                if (textAlignment != TextAlignments.Left) {
                    // Non-left lines are centred one by one, e.g. X=0, Width=100, line width 60
                    // gives x = 20.
                    x = layoutRect.X + (layoutRect.Width - size.Width) / 2;
                }
                RectangleF strRect = new RectangleF(x, y, size.Width, size.Height);
                blockTextList.Add(new BlockText(adaptedString, strRect));
                y += size.Height;
                totalHgt += size.Height;
            }
            // Left-aligned text resizes the ref rectangle to the stacked height, so the caller can
            // read how tall the text is.
            if (textAlignment == TextAlignments.Left) {
                layoutRect.Height = totalHgt;
            }
            return blockTextList;
        }

        /// <summary>
        /// Produces display lines: hard line breaks are honoured first, then each paragraph is
        /// wrapped to Width.
        /// </summary>
        private List<string> Layout_SplitText(Graphics g, string s, Font TextFont, float Width) {
            List<string> adaptedStrings = new List<string>();
            // Takes out line break.
            s = s.Replace("\r\n", "\n");
            s = s.Replace("\r", "\n");
            string[] strptr = s.Split('\n');
            foreach (string text in strptr) {
                // An empty paragraph becomes an Environment.NewLine entry, so blank lines still
                // take up a line's height when measured.
                if (string.IsNullOrEmpty(text)) {
                    adaptedStrings.Add(Environment.NewLine);
                    continue;
                }
                // Split now all strings into one Width.
                List<string> l = Layout_SplitLine(g, text, TextFont, Width);
                foreach (string e in l) {
                    adaptedStrings.Add(e);
                }
            }
            return adaptedStrings;
        }
        /// <summary>
        /// Greedy wrap: characters are added until the measured width exceeds Width, then the line
        /// is cut at the last space in that buffer, or at the overflowing character if there is no
        /// space.
        /// </summary>
        private List<string> Layout_SplitLine(Graphics g, string s, Font TextFont, float Width) {
            System.Diagnostics.Debug.Assert((s.Length > 0), "s.Length > 0");
            List<string> adaptedStrings = new List<string>();
            // Returns an empty list for an empty string in release builds, where the assert above
            // has no effect.
            if (s.Length == 0) {
                return adaptedStrings;
            }
            // Iterate rows
            string strBuf = string.Empty;
            int adaptablepos = 0;
            while (s.Length > 0) {
                // Split the string for QWidth
                strBuf = string.Empty;
                SizeF size;
                // Measuring after every added character is quadratic in line length, but it finds
                // the exact point where the width is first exceeded.
                for (int n = 0; n < s.Length; n++) {
                    strBuf += s.Substring(n, 1);
                    if (g.MeasureString(strBuf, TextFont).Width > Width) {
                        // Now this string is too long.
                        adaptablepos = strBuf.LastIndexOf(" ");
                        if (adaptablepos != -1) {
                            adaptedStrings.Add(s.Substring(0, adaptablepos));
                            s = s.Substring(adaptablepos + 1, s.Length - (adaptablepos + 1));
                        } else {
                            // n is the index of the overflowing character, so it moves to the next
                            // line; forcing at least 1 keeps a single character wider than Width
                            // from looping forever.
                            n = Math.Max(n, 1);
                            adaptedStrings.Add(s.Substring(0, n));
                            s = s.Substring(n, s.Length - n);
                        }
                        break;
                    }
                }
                // The remainder became empty only when the break was at a trailing space.
                if (s == string.Empty) {
                    return adaptedStrings;
                }
                // Once the remainder fits, it becomes the last line; otherwise the loop wraps it
                // again.
                size = g.MeasureString(s, TextFont);
                if (size.Width <= Width) {
                    adaptedStrings.Add(s);
                    return adaptedStrings;
                }
            }
            // Each pass returns once the remainder is empty or fits, so this is reached only if
            // the loop ends some other way.
            throw new Exception("FrmFlowChartEditor.SplitInsideText Can't split " + s);
        }

        /// <summary>
        /// Trims lines from the end until the rest fits Height, giving every line the first line's
        /// height plus 10%, and returns the height that is kept.
        /// </summary>
        private float TruncateSplitText(Graphics g, List<string> Lines, Font TextFont, float Height) {
            int cnt = 0;
            // All lines are treated as the same height, so one measurement is enough.
            float eachHeight = g.MeasureString(Lines[0], TextFont).Height * 1.1F;
            float totalHgt = 0;
            foreach (string byEach in Lines) {
                totalHgt += eachHeight;
                // Counts the lines whose running total exceeds Height, e.g. Height=50 and
                // eachHeight=12 give totals 12, 24, 36, 48, 60, so one line is removed and 48 is
                // returned.
                if (totalHgt > Height) {
                    cnt++;
                }
            }
            if (cnt > 0) {
                for (int n = 0; n < cnt; n++) {
                    Lines.RemoveAt(Lines.Count - 1);
                }
            }

            // The height returned is for the lines that remain, and the caller uses it for
            // vertical alignment.
            return eachHeight * Lines.Count;
        }


        #endregion

        #region Debug

        /* Dump methods to assist or allow tracking of the DrawSegment
         * process that occurs when DrawSegmentAll is involved
         */
        private void DumpSegments(List<Segment> SegmentList) {
            string D = string.Empty;
            int Cnt = 0;
            // Prints a two-row header (titles and dashes) whose column widths match the row format
            // below, so the output lines up as a table.
            System.Diagnostics.Debug.Write(string.Format("{0,5} ", "Seg#"));
            System.Diagnostics.Debug.Write(string.Format("{0,-8} {1,-15} {2,-6}", "Start", "Anchor", "Dir"));
            System.Diagnostics.Debug.Write(string.Format(" {0,-6} {1,-6}", "XOver", "Crner"));
            System.Diagnostics.Debug.WriteLine(string.Format("{0,-8} {1,-15} {2,-6} {3,-6} {4,-4}", "End", "Anchor", "Crner", "Overlay", "Con#"));
            System.Diagnostics.Debug.Write(string.Format("{0,5} ", "----"));
            System.Diagnostics.Debug.Write(string.Format("{0,-8} {1,-15} {2,-6}", "-----", "------", "---"));
            System.Diagnostics.Debug.Write(string.Format(" {0,-6} {1,-6}", "-----", "-----"));
            System.Diagnostics.Debug.WriteLine(string.Format("{0,-8} {1,-15} {2,-6} {3,-6} {4,-4}", "---", "------", "-----", "-------", "----"));
            // One row per segment: its index, start cell as [row,col], anchor, direction,
            // crossover and corner flags, then end cell, anchor, corner, overlay and connector
            // number.
            foreach (Segment segment in SegmentList) {
                System.Diagnostics.Debug.Write(string.Format("{0,5} ", Cnt));
                D = "[" + Convert.ToString(segment.Start.Address.Row) + "," + Convert.ToString(segment.Start.Address.Col) + "]";
                System.Diagnostics.Debug.Write(string.Format("{0,-8} {1,-15} {2,-6}", D, segment.Start.Anchor, segment.Direction));
                System.Diagnostics.Debug.Write(string.Format(" {0,-6} {1,-6}", segment.Start.CrossOver, segment.Start.Corner));
                D = "[" + Convert.ToString(segment.End.Address.Row) + "," + Convert.ToString(segment.End.Address.Col) + "]";
                System.Diagnostics.Debug.WriteLine(string.Format("{0,-8} {1,-15} {2,-6} {3,-6} {4,-4}", D, segment.End.Anchor, segment.End.Corner, segment.Overlay, segment.ConnectorID));
                Cnt++;
            }
        }

        /// <summary>
        /// Wraps one segment in a list to reuse the table format.
        /// </summary>
        private void DumpSegment(Segment segment) {
            List<Segment> SegmentList = new List<Segment>();
            SegmentList.Add(segment);
            DumpSegments(SegmentList);
        }

        /// <summary>
        /// Prints the route number and status before the route's segment table.
        /// </summary>
        private void DumpRoute(DetailedRoute Route) {
            System.Diagnostics.Debug.WriteLine(string.Format("Route #{0} Status {1}", Route.RouteNumber, Route.Status));
            DumpSegments(Route.Segments);
        }

        /// <summary>
        /// Lists every grid position, including empty (null) ones, with a blank line after each
        /// row.
        /// </summary>
        private void DumpCells() {
            for (int r = 0; r < FlowChartContainer.NumberOfRows; r++) {
                for (int c = 0; c < FlowChartContainer.NumberOfCols; c++) {
                    // Row and column are printed in hex, padded to three and two digits.
                    if (_Cells[r, c] == null)
                        System.Diagnostics.Debug.WriteLine(string.Format("[0x{0:x3},0x{1:x2}] null", r, c));
                    else
                        System.Diagnostics.Debug.WriteLine(string.Format("[0x{0:x3},0x{1:x2}] {2}", r, c, _Cells[r, c].ToString()));
                }
                System.Diagnostics.Debug.WriteLine("");
            }
        }

        #endregion
    }
}
