using System;
using System.Collections.Generic;
using System.Drawing;
using AppUtilities;
using BusinessObjects;
using System.Diagnostics;
using System.Linq;

namespace TELRITRO.Brarara
{
    internal static class FCEUtil
    {
        #region "Construction"
        /// Check if a Segment Point should be considered to be on the bottom anchors of one cell.
        /// <summary>
        /// Check if a Segment Point should be considered to be on the bottom of one cell.
        /// </summary>
        /// <param name="segmentPoint"></param>
        /// <param name="cell"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool OnTheBottom(SegmentPoint segmentPoint, Cell cell)
        {
            // Only the row is compared, so a point in any column of that row matches.
            return OnTheBottom(segmentPoint.Anchor) && segmentPoint.Address.Row == cell.Address.Row;
        }

        /// Check if a Segment Point should be considered to be on the top anchors of one cell.
        /// <summary>
        /// Check if a Segment Point should be considered to be on the top of one cell.
        /// </summary>
        /// <param name="segmentPoint"></param>
        /// <param name="cell"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool OnTheTop(SegmentPoint segmentPoint, Cell cell)
        {
            return OnTheTop(segmentPoint.Anchor) && segmentPoint.Address.Row == cell.Address.Row;
        }

        /// Check if a Segment Point should be considered to be on the left anchors of one cell.
        /// <summary>
        /// Check if a Segment Point should be considered to be on the left of one cell.
        /// </summary>
        /// <param name="segmentPoint"></param>
        /// <param name="cell"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool OnTheLeft(SegmentPoint segmentPoint, Cell cell)
        {
            // Only the column is compared, so a point in any row of that column matches.
            return OnTheLeft(segmentPoint.Anchor) && segmentPoint.Address.Col == cell.Address.Col;
        }

        /// Check if a Segment Point should be considered to be on the right anchors of one cell.
        /// <summary>
        /// Check if a Segment Point should be considered to be on the right of one cell.
        /// </summary>
        /// <param name="segmentPoint"></param>
        /// <param name="cell"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool OnTheRight(SegmentPoint segmentPoint, Cell cell)
        {
            return OnTheRight(segmentPoint.Anchor) && segmentPoint.Address.Col == cell.Address.Col;
        }

        /// Check if a given Anchor should be considered to be on the bottom
        /// of a single block.
        /// <summary>
        /// Check if a given Anchor should be considered to be on the bottom
        /// of a single block.
        /// </summary>
        /// <param name="TargetAnchor"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool OnTheBottom(Anchors TargetAnchor)
        {
            return (TargetAnchor == Anchors.BottomLeft || TargetAnchor == Anchors.BottomCenter || TargetAnchor == Anchors.BottomRight);
        }

        /// Check if a given Anchor should be considered to be on the top
        /// of a single block.
        /// <summary>
        /// Check if a given Anchor should be considered to be on the top
        /// of a single block.
        /// </summary>
        /// <param name="TargetAnchor"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool OnTheTop(Anchors TargetAnchor)
        {
            return (TargetAnchor == Anchors.TopLeft || TargetAnchor == Anchors.TopCenter || TargetAnchor == Anchors.TopRight);
        }

        /// Check if a given Anchor should be considered to be on the left
        /// of a single block.
        /// <summary>
        /// Check if a given Anchor should be considered to be on the left
        /// of a single block.
        /// </summary>
        /// <param name="TargetAnchor"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool OnTheLeft(Anchors TargetAnchor)
        {
            return (TargetAnchor == Anchors.TopLeft || TargetAnchor == Anchors.Left || TargetAnchor == Anchors.BottomLeft);
        }

        /// Check if a given Anchor should be considered to be on the right
        /// of a single block.
        /// <summary>
        /// Check if a given Anchor should be considered to be on the right
        /// of a single block.
        /// </summary>
        /// <param name="TargetAnchor"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool OnTheRight(Anchors TargetAnchor)
        {
            return (TargetAnchor == Anchors.TopRight || TargetAnchor == Anchors.Right || TargetAnchor == Anchors.BottomRight);
        }

        /// Check if a given Anchor should be considered to be in the horizontal
        /// center of a single block.
        /// <summary>
        /// Check if a given Anchor should be considered to be in the horizontal
        /// center of a single block.
        /// </summary>
        /// <param name="TargetAnchor"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool OnTheHorizontalCenter(Anchors TargetAnchor)
        {
            // The middle row. RightIcon counts here, but TopIcon does not.
            return (TargetAnchor == Anchors.Left || TargetAnchor == Anchors.Center || TargetAnchor == Anchors.Right || TargetAnchor == Anchors.BlockRightSide);
        }

        /// Check if a given Anchor should be considered to be in the vertical center
        /// of a single block.
        /// <summary>
        /// Check if a given Anchor should be considered to be in the vertical center
        /// of a single block.
        /// </summary>
        /// <param name="TargetAnchor"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool OnTheVerticalCenter(Anchors TargetAnchor)
        {
            // The middle column. TopIcon and RightCenter count here.
            return (TargetAnchor == Anchors.TopCenter || TargetAnchor == Anchors.Center || TargetAnchor == Anchors.BottomCenter || TargetAnchor == Anchors.BlockTop || TargetAnchor == Anchors.BlockRightBottomSide);
        }

        /// <summary>
        /// Check that two Anchors are both in the same row.
        /// </summary>
        /// <param name="startAnchor"></param>
        /// <param name="endAnchor"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool InSameRow(Anchors startAnchor, Anchors endAnchor)
        {
            // Checks only that both anchors are in the same third of a cell. The cell addresses
            // are not compared.
            return ((OnTheTop(startAnchor) && OnTheTop(endAnchor) || OnTheHorizontalCenter(startAnchor) && OnTheHorizontalCenter(endAnchor) || OnTheBottom(startAnchor) && OnTheBottom(endAnchor)));
        }

        /// <summary>
        /// Check that two Anchors are both in the same column.
        /// </summary>
        /// <param name="startAnchor"></param>
        /// <param name="endAnchor"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool InSameCol(Anchors startAnchor, Anchors endAnchor)
        {
            return ((OnTheLeft(startAnchor) && OnTheLeft(endAnchor) || OnTheVerticalCenter(startAnchor) && OnTheVerticalCenter(endAnchor) || OnTheRight(startAnchor) && OnTheRight(endAnchor)));
        }

        /// Check if a segment goes through the metaphorical middle of it's block.
        /// <summary>
        /// Check if a segment goes through the metaphorical middle of it's block.
        /// </summary>
        /// <param name="segment"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool GoesThroughCenter(Segment segment)
        {
            return segment.Start.Anchor == Anchors.Center || segment.End.Anchor == Anchors.Center;
        }

        /// Check if this segment goes around the top edge of the row.
        /// <summary>
        /// Check if this segment goes around the top edge of the row.
        /// </summary>
        /// <param name="segment"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool InTopRow(Segment segment)
        {
            // Needs both points in the same cell and both anchors on the top edge.
            return segment.Start.Address == segment.End.Address && OnTheTop(segment.Start.Anchor) && OnTheTop(segment.End.Anchor);
        }

        /// Check if this segment goes around the bottom edge of the row.
        /// <summary>
        /// Check if this segment goes around the bottom edge of the row.
        /// </summary>
        /// <param name="segment"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool InBottomRow(Segment segment)
        {
            return segment.Start.Address == segment.End.Address && OnTheBottom(segment.Start.Anchor) && OnTheBottom(segment.End.Anchor);
        }

        /// Return what row-thirds a given Anchor is on.
        /// <summary>
        /// Return what row-thirds a given Anchor is on.
        /// </summary>
        /// <param name="anchor"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static int SubRow(Anchors anchor)
        {
            // Sub-row inside a cell: 0 is the top third, 1 the middle and 2 the bottom. NotSet and
            // unknown anchors give -1 and do not throw, unlike SubCol.
            switch (anchor)
            {
                case Anchors.None:
                    return -1;
                case Anchors.TopLeft:
                case Anchors.TopCenter:
                case Anchors.TopRight:
                    // Handle row 0:
                    return 0;
                case Anchors.Left:
                case Anchors.Right:
                case Anchors.Center:
                case Anchors.BlockTop:
                case Anchors.BlockRightSide:
                case Anchors.BlockBottom:
                    return 1;
                case Anchors.BottomLeft:
                case Anchors.BottomCenter:
                // RightCenter and LeftCenter count as the bottom third here, while SubCol puts
                // them in the middle column.
                case Anchors.BottomRight:
                case Anchors.BlockRightBottomSide:
                case Anchors.BlockLeftSide:
                    // Handle row 2:
                    return 2;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Sub-column inside a cell: 0 is left, 1 center and 2 right. NotSet and any unlisted
        /// anchor throw.
        /// </summary>
        internal static int SubCol(Anchors anchor)
        {
            switch (anchor)
            {
                case Anchors.TopLeft:
                case Anchors.Left:
                case Anchors.BottomLeft:
                    // Handle Col 0:
                    return 0;
                case Anchors.TopCenter:
                case Anchors.Center:
                case Anchors.BottomCenter:
                case Anchors.BlockLeftSide:
                case Anchors.BlockRightBottomSide:
                case Anchors.BlockTop:
                case Anchors.BlockRightSide:
                case Anchors.BlockBottom:
                    return 1;
                case Anchors.TopRight:
                case Anchors.Right:
                case Anchors.BottomRight:
                    // Handle Col 2:
                    return 2;
                case Anchors.None:
                    throw new Exception("FC.SubCol: Invalid anchor!");
                default:
                    throw new Exception("FC.SubCol: Invalid anchor!");
            }
        }

        /// Get the BlockAddress of the root cell.
        /// <summary>
        /// If the Cell is empty or is a RootCell, return this cell's address.
        /// If the cell is a block but not a RootCell, return the root cell's address.
        /// The returned BlockAddress is a Clone and can be modified safely.
        /// </summary>
        /// <param name="cells"></param>
        /// <param name="cellAddress"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static BlockAddress GetRootCellAddress(Cells cells, BlockAddress cellAddress)
        {
            // Only a non-root cell of a block is redirected. Empty cells and root cells return
            // their own address, and a null cell gives the input address as well.
            if (cells[cellAddress] != null && cells[cellAddress].Block != null && !cells[cellAddress].IsRootCell)
            {
                return new BlockAddress(cells[cellAddress].RootCell.Address);
            }
            else
            {
                return new BlockAddress(cellAddress);
            }
        }

        /// Get the BlockAddress of the last cell.
        /// <summary>
        /// If the Cell is empty, return this cell's address.
        /// Otherwise, return the address of the last cell of the block.
        /// The returned BlockAddress is a Clone and can be modified safely.
        /// </summary>
        /// <param name="cells"></param>
        /// <param name="cellAddress"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static BlockAddress GetLastCellAddress(Cells cells, BlockAddress cellAddress)
        {
            BlockAddress lastCellAddress;

            if (cells[cellAddress] == null || cells[cellAddress].Block == null)
            {
                return new BlockAddress(cellAddress);
            }
            else
            {
                BlockAddress rootCellAddress = GetRootCellAddress(cells, cellAddress);
                Debug.Assert(cells.ContainsBlock(rootCellAddress), "cells.ContainsBlock(rootCellAddress)");
                lastCellAddress = new BlockAddress(rootCellAddress);
                // A block spans Height rows going down from its root cell in one column. Example:
                // a root at row 4 with Height 3 gives last row 6.
                lastCellAddress.Row += cells[rootCellAddress].Block.Height - 1;
                Debug.Assert(cells.ContainsBlock(lastCellAddress), "cells.ContainsBlock(lastCellAddress)");
                return lastCellAddress;
            }
        }
        #endregion BlockInfo

        #region "Measurement"
        /// Get the arrangement of nodes required to move from one position on the 
        /// flowchart to another.
        internal static Measurement MeasureDistance(BlockAddress startAddress, Anchors startAnchor, BlockAddress endAddress, Anchors endAnchor)
        {
            // NotSet gives -1 from SubRow and throws in SubCol, so it has to be filtered out here,
            // before any arithmetic.
            if (startAnchor == Anchors.None || endAnchor == Anchors.None)
            {
                return Measurement.NullRoute;
            }
            if (startAddress == endAddress)
            {
                // Inside one cell, BottomCenter to TopIcon and BottomCenter to RungBorder are not
                // measured as a distance and are returned as NullRoute.
                if (startAnchor == Anchors.BottomCenter & endAnchor == Anchors.BlockTop)
                {
                    return Measurement.NullRoute;
                }

                if (startAnchor == Anchors.BottomCenter && endAnchor == Anchors.BlockBottom)
                {
                    return Measurement.NullRoute;
                }
            }

            Measurement distance = Measurement.NullRoute;

            // Positions are counted in thirds of a cell: row = 3 * cell row + sub-row of the
            // anchor. Example: cell row 2, anchor BottomCenter (sub-row 2) gives 8; cell row 3,
            // anchor TopCenter (sub-row 0) gives 9, so the two are one segment apart.
            int startRow = 3 * startAddress.Row + SubRow(startAnchor);
            int startCol = 3 * startAddress.Col + SubCol(startAnchor);

            int endRow = 3 * endAddress.Row + SubRow(endAnchor);
            int endCol = 3 * endAddress.Col + SubCol(endAnchor);

            // Only straight routes are measured. When both row and column differ, the result stays
            // NullRoute, which callers must treat as "no straight route".
            if (startCol == endCol)
            {
                // When start and end fall on the same third-grid point, Segments is 0 and
                // Direction keeps the NullRoute value.
                distance.Segments = Math.Abs(endRow - startRow);
                if (startRow < endRow)
                {
                    distance.Direction = Directions.Down;
                }
                else if (startRow > endRow)
                {
                    distance.Direction = Directions.Up;
                }
            }
            else if (startRow == endRow)
            {
                distance.Segments = Math.Abs(endCol - startCol);
                if (startCol < endCol)
                {
                    distance.Direction = Directions.Right;
                }
                else if (startCol > endCol)
                {
                    distance.Direction = Directions.Left;
                }
            }
            return distance;
        }
        #endregion Measurement

        #region "Segment Routing and Construction"


        /// Return the reverse direction of the input.
        /// <summary>
        /// Return the reverse direction of the input.
        /// </summary>
        /// <param name="Direction"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static Directions ReverseDirection(Directions Direction)
        {
            switch (Direction)
            {
                case Directions.Up:
                    return Directions.Down;
                case Directions.Down:
                    return Directions.Up;
                case Directions.Left:
                    return Directions.Right;
                case Directions.Right:
                    return Directions.Left;
                default:
                    return Directions.None;
            }
        }

        /// Remove double backs from a flow route fragment.
        /// <summary>
        /// Remove double backs from a flow route fragment.
        /// </summary>
        /// <param name="Route"></param>
        /// <remarks></remarks>
        internal static void RemoveDoubleBacks(List<Directions> Route, bool SkipFirst)
        {
            // Repeats the scan until one full pass removes nothing. Each removal shortens the list
            // by two and then restarts from the front, so the loop always ends.
            bool DoneRemoving;
            do
            {
                // Exit if there are not enough nodes to cancel each other out:
                // The destination check better handle itself.
                if (Route.Count < 2)
                    return;

                DoneRemoving = true;

                // Get the first direction in the cycle:
                var loopTerminator = Route[0];
                var directionOpposite = Directions.None;

                // Iterate through other types, comparing to first type:
                for (int i = 1; i < Route.Count; i++)
                {
                    // With SkipFirst, Route[0] is never compared with Route[1]. The second entry
                    // just becomes the new reference, so the first pair is never cancelled.
                    if ((i == 1) & SkipFirst)
                    {
                        // Make room for the fact the path must exist in the form "R-N...-N-L"
                        // so that we can find that it goes from R-N-L and delete the N's.
                        // Just go ahead an swap in the next direction.
                        loopTerminator = Route[i];
                        continue;
                    }
                    // Get the opposite order:
                    switch (Route[i])
                    {
                        case Directions.Up:
                            directionOpposite = Directions.Down;
                            break;
                        case Directions.Down:
                            directionOpposite = Directions.Up;
                            break;
                        case Directions.Left:
                            directionOpposite = Directions.Right;
                            break;
                        case Directions.Right:
                            directionOpposite = Directions.Left;
                            break;
                    }

                    // See if they correspond:
                    if (loopTerminator == directionOpposite)
                    {
                        // They corresponded. Remove the center "doublebacked" node and exit.
                        Route.RemoveRange(i - 1, 2);
                        DoneRemoving = false;
                    }

                    // Save the next routing "direction"
                    if (DoneRemoving)
                        loopTerminator = Route[i];

                    // There can't be more than one set of double-backs in the
                    // three direction stratigy used, so break out.
                    if (!DoneRemoving)
                    {
                        // Re-search
                        break;
                    }
                }

            } while (DoneRemoving == false);
        }

        /// Get a logical set of Segments corresponding to the attempted
        /// mouse location, prioritizing the movement of segments rather
        /// than anchor points.
        /// <summary>
        /// Get a logical set of Segments corresponding to the attempted
        /// mouse location, prioritizing the movement of segments rather
        /// than anchor points.
        /// </summary>
        /// <param name="cells"></param>
        /// <param name="mouseSegment"></param>
        /// <param name="mouseAnchor"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static List<Segment> GetMouseSegments(Cells cells, MouseSegments mouseSegment, Anchors mouseAnchor, BlockAddress address)
        {
            // A hit on a segment comes before a hit on an anchor. The anchor lookup runs only when
            // no segment matched.
            List<Segment> targetSegments = FCEUtil.MouseSegment_Segments(cells, mouseSegment, address);

            if (targetSegments.Count <= 0)
            {
                targetSegments = MouseAnchor_Segments(cells, mouseAnchor, address);
            }

            return targetSegments;
        }

        /// Select a segment by it's anchors:
        /// <summary>
        /// Select a segment by it's anchors:
        /// </summary>
        /// <param name="cells"></param>
        /// <param name="mouseAnchor"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static List<Segment> MouseAnchor_Segments(Cells cells, Anchors mouseAnchor, BlockAddress address)
        {
            var returnList = new List<Segment>();
            Anchors localAnchor = mouseAnchor;

            switch (localAnchor)
            {
                // Anchors not listed, such as BottomRight and the icons, never select anything and
                // return an empty list.
                case Anchors.TopCenter:
                case Anchors.TopLeft:
                case Anchors.Left:
                case Anchors.BottomLeft:
                case Anchors.BottomCenter:
                case Anchors.Right:
                case Anchors.TopRight:
                case Anchors.Center:
                    // Create new Anchor segments:
                    // When we're doing straight selects, only support the start connection because
                    // straight segments aren't really bendable in this manner - only two directions are
                    // required for straight segments.
                    foreach (Segment currSegment in cells[address].Segments)
                    {
                        // Only segments that start at this anchor in this cell are picked;
                        // segments that end there are ignored.
                        if (currSegment.Start.Anchor == mouseAnchor && currSegment.Start.Address == address)
                        {
                            Debug.Assert(returnList.Contains(currSegment) == false);
                            returnList.Add(currSegment);
                        }
                    }
                    break;
            }

            return returnList;
        }

        /// Get a mouse segement that contains this anchor.
        /// <summary>
        /// Get a mouse segement that contains this anchor.
        /// </summary>
        /// <param name="cells"></param>
        /// <param name="mouseSegment"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static List<Segment> MouseSegment_Segments(Cells cells, MouseSegments mouseSegment, BlockAddress address)
        {
            var returnList = new List<Segment>();
            foreach (Segment currSegment in cells[address].Segments)
            {
                switch (mouseSegment)
                {
                    case MouseSegments.TopLeft_TopCenter:
                        // Segment matches do not depend on direction: either end can be either
                        // anchor, except in the cases below.
                        if ((currSegment.Start.Anchor == Anchors.TopLeft && currSegment.End.Anchor == Anchors.TopCenter) || (currSegment.End.Anchor == Anchors.TopLeft && currSegment.Start.Anchor == Anchors.TopCenter))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.TopCenter_TopRight:
                        if ((currSegment.Start.Anchor == Anchors.TopCenter && currSegment.End.Anchor == Anchors.TopRight) || (currSegment.End.Anchor == Anchors.TopCenter && currSegment.Start.Anchor == Anchors.TopRight))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.Left_Center:
                        if ((currSegment.Start.Anchor == Anchors.Left && currSegment.End.Anchor == Anchors.Center) || (currSegment.End.Anchor == Anchors.Left && currSegment.Start.Anchor == Anchors.Center))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.Center_Right:
                        if ((currSegment.Start.Anchor == Anchors.Center && currSegment.End.Anchor == Anchors.Right) || (currSegment.End.Anchor == Anchors.Center && currSegment.Start.Anchor == Anchors.Right))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.BottomLeft_BottomCenter:
                        if ((currSegment.Start.Anchor == Anchors.BottomLeft && currSegment.End.Anchor == Anchors.BottomCenter) || (currSegment.End.Anchor == Anchors.BottomLeft && currSegment.Start.Anchor == Anchors.BottomCenter))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.BottomCenter_BottomRight:
                        if ((currSegment.Start.Anchor == Anchors.BottomCenter && currSegment.End.Anchor == Anchors.BottomRight) || (currSegment.End.Anchor == Anchors.BottomCenter && currSegment.Start.Anchor == Anchors.BottomRight))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.TopLeft_Left:
                        if ((currSegment.Start.Anchor == Anchors.TopLeft && currSegment.End.Anchor == Anchors.Left) || (currSegment.End.Anchor == Anchors.TopLeft && currSegment.Start.Anchor == Anchors.Left))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.Left_BottomLeft:
                        if ((currSegment.Start.Anchor == Anchors.Left && currSegment.End.Anchor == Anchors.BottomLeft) || (currSegment.End.Anchor == Anchors.Left && currSegment.Start.Anchor == Anchors.BottomLeft))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.TopCenter_Center:
                        if ((currSegment.Start.Anchor == Anchors.TopCenter && currSegment.End.Anchor == Anchors.Center) || (currSegment.End.Anchor == Anchors.TopCenter && currSegment.Start.Anchor == Anchors.Center))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.Center_BottomCenter:
                        if ((currSegment.Start.Anchor == Anchors.Center && currSegment.End.Anchor == Anchors.BottomCenter) || (currSegment.End.Anchor == Anchors.Center && currSegment.Start.Anchor == Anchors.BottomCenter))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.TopRight_Right:
                        if ((currSegment.Start.Anchor == Anchors.TopRight && currSegment.End.Anchor == Anchors.Right) || (currSegment.End.Anchor == Anchors.TopRight && currSegment.Start.Anchor == Anchors.Right))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.Right_BottomRight:
                        if ((currSegment.Start.Anchor == Anchors.Right && currSegment.End.Anchor == Anchors.BottomRight) || (currSegment.End.Anchor == Anchors.Right && currSegment.Start.Anchor == Anchors.BottomRight))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.BlockBottom_Bottom:
                        // Only segments that start in this cell are accepted, so the same route is
                        // not picked from the neighbouring cell.
                        if ((currSegment.Start.Anchor == Anchors.BottomCenter && currSegment.End.Anchor == Anchors.TopCenter || currSegment.End.Anchor == Anchors.BottomCenter && currSegment.Start.Anchor == Anchors.TopCenter) && (currSegment.Start.Address.Row == address.Row && currSegment.Start.Address.Col == address.Col))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.BlockTop_Top:
                        if ((currSegment.Start.Anchor == Anchors.TopCenter && currSegment.End.Anchor == Anchors.BlockTop) || (currSegment.End.Anchor == Anchors.TopCenter && currSegment.Start.Anchor == Anchors.BlockTop))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.BlockRightSide_Right:
                        // Only the RightIcon-to-Right direction is matched here, not the reverse.
                        if ((currSegment.Start.Anchor == Anchors.BlockRightSide && currSegment.End.Anchor == Anchors.Right))
                            returnList.Add(currSegment);
                        break;
                    case MouseSegments.LoopBack:
                        if (currSegment.Type == LineTypes.LoopBack)
                        {
                            returnList.Add(currSegment);
                            // Returns after the first DoubleBack segment, so at most one is
                            // returned.
                            return returnList;
                        }
                        break;
                }
            }

            return returnList;
        }

        /// Get a straight line.
        /// <summary>
        /// Our construction can't accidentally create us from a diagonal request, so we don't check angles.
        /// </summary>
        /// <param name="SegmentList"></param>
        /// <param name="Direction"></param>
        /// <param name="StartAddress"></param>
        /// <param name="StartAnchor"></param>
        /// <param name="EndAddress"></param>
        /// <param name="EndAnchor"></param>
        /// <remarks></remarks>
        internal static void StraightLine(int ConnectorNumber, Cells cells, List<Segment> SegmentList, Directions Direction, LineTypes Type, BlockAddress StartAddress, Anchors StartAnchor, BlockAddress EndAddress, Anchors EndAnchor)
        {
            Anchors localAnchor = StartAnchor;
            Anchors localAdjacentAnchor = Anchors.None;

            BlockAddress newDestination = new BlockAddress(StartAddress.Row, StartAddress.Col);

            // Walks one third-cell step per iteration and adds one Segment for each step. The loop
            // runs until the cell and the anchor both equal the end values, so an end that is not
            // on the straight line from the start never stops except by the limit exception.
            do
            {
                // Get values of local row/col/destination based on direction:
                Cell cell2Check = cells.GetCell(newDestination.Row, newDestination.Col);
                // GetCell returns null outside the grid, and the walk treats that as going past
                // the size limit.
                if (cell2Check == null)
                    throw new Exception("FCEUtil.StraightLine: Internal Error - Tried to expand flowchart beyond product limits.");

                // Every SegmentPoint is built from the cell returned by GetCell, not from
                // newDestination, so it takes that cell's own address.
                SegmentPoint localSegmentPoint = new SegmentPoint(false, false, localAnchor, cell2Check.Address);

                // Calculate adjacent anchor:
                localAdjacentAnchor = AdjacentAnchor(localAnchor, Direction, false);
                // Moving up out of a Top anchor lands on a Bottom anchor of the cell above. In
                // that case the row is decreased; the other three directions follow the same
                // pattern.
                if (Direction == Directions.Up && (localAdjacentAnchor == Anchors.BottomLeft || localAdjacentAnchor == Anchors.BottomCenter || localAdjacentAnchor == Anchors.BottomRight))
                {
                    newDestination.Row -= 1;
                }
                if (Direction == Directions.Down && (localAdjacentAnchor == Anchors.TopLeft || localAdjacentAnchor == Anchors.TopCenter || localAdjacentAnchor == Anchors.TopRight))
                {
                    newDestination.Row += 1;
                }
                if (Direction == Directions.Left && (localAdjacentAnchor == Anchors.TopRight || localAdjacentAnchor == Anchors.Right || localAdjacentAnchor == Anchors.BottomRight))
                {
                    newDestination.Col -= 1;
                }
                if (Direction == Directions.Right && (localAdjacentAnchor == Anchors.TopLeft || localAdjacentAnchor == Anchors.Left || localAdjacentAnchor == Anchors.BottomLeft))
                {
                    newDestination.Col += 1;
                }

                // The real end anchor depends on whether the target cell holds a block. For
                // example, TopCenter moving Down ends at TopIcon when the cell is occupied and at
                // Center when it is empty.
                localAnchor = AdjacentAnchor(localAnchor, Direction, cells[newDestination.Row, newDestination.Col] != null && cells[newDestination.Row, newDestination.Col].Block != null);

                // Get values of local row/col/destination based on direction:
                Cell cell2Check_2 = cells.GetCell(newDestination.Row, newDestination.Col);
                if (cell2Check_2 == null)
                    throw new Exception("FCEUtil.StraightLine: Internal Error - Tried to expand flowchart beyond product limits.");

                SegmentPoint localSegmentPoint_2 = new SegmentPoint(false, false, localAnchor, cell2Check_2.Address);

                // Add to Matrix:
                SegmentList.Add(new Segment(localSegmentPoint, localSegmentPoint_2, Type, Direction, ConnectorNumber));
            } while (!(newDestination.Row == EndAddress.Row && newDestination.Col == EndAddress.Col && localAnchor == EndAnchor));
        }

        /// <summary>
        /// Produces the correct Anchor to end the segment in, following a segment moving from one anchor in a given direction.
        /// </summary>
        /// <param name="Anchor"></param>
        /// <param name="Direction"></param>
        /// <param name="Occupied"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static Anchors AdjacentAnchor(Anchors Anchor, Directions Direction, bool Occupied)
        {
            // Returns the anchor one third-cell step away in Direction. Stepping past an edge
            // wraps to the opposite edge of the next cell; for example, BottomLeft moving Down
            // gives TopLeft. Callers have to change the cell address themselves.
            switch (Direction)
            {
                case Directions.Left:
                    {
                        switch (Anchor)
                        {
                            case Anchors.TopLeft:
                                return Anchors.TopRight;
                            case Anchors.Left:
                                return Anchors.Right;
                            case Anchors.BottomLeft:
                                return Anchors.BottomRight;
                            case Anchors.TopCenter:
                                return Anchors.TopLeft;
                            case Anchors.Center:
                                return Anchors.Left;
                            case Anchors.BottomCenter:
                                return Anchors.BottomLeft;
                            case Anchors.TopRight:
                                return Anchors.TopCenter;
                            case Anchors.Right:
                                // Coming left from an occupied cell's Right side, the segment
                                // stops at the block's RightIcon instead of running through the
                                // block to Center.
                                if (Occupied)
                                {
                                    return Anchors.BlockRightSide;
                                }
                                else
                                {
                                    return Anchors.Center;
                                }
                            case Anchors.BottomRight:
                                return Anchors.BottomCenter;
                            // RightIcon is handled only for Left moves, and TopIcon only for Down
                            // moves. Any other icon or direction pair throws.
                            case Anchors.BlockRightSide:
                                return Anchors.Center;
                            default:
                                throw new Exception("FrmFlowChartEditor.AdjacentAnchor: Invalid Anchor passed");
                        }
                    }
                case Directions.Right:
                    {
                        switch (Anchor)
                        {
                            case Anchors.TopLeft:
                                return Anchors.TopCenter;
                            case Anchors.Left:
                                return Anchors.Center;
                            case Anchors.BottomLeft:
                                return Anchors.BottomCenter;
                            case Anchors.TopCenter:
                                return Anchors.TopRight;
                            case Anchors.Center:
                                return Anchors.Right;
                            case Anchors.BottomCenter:
                                return Anchors.BottomRight;
                            case Anchors.TopRight:
                                return Anchors.TopLeft;
                            case Anchors.Right:
                                return Anchors.Left;
                            case Anchors.BottomRight:
                                return Anchors.BottomLeft;
                            default:
                                throw new Exception("FrmFlowChartEditor.AdjacentAnchor: Invalid Anchor passed");
                        }
                    }
                case Directions.Down:
                    {
                        switch (Anchor)
                        {
                            case Anchors.TopLeft:
                                return Anchors.Left;
                            case Anchors.Left:
                                return Anchors.BottomLeft;
                            case Anchors.BottomLeft:
                                return Anchors.TopLeft;
                            case Anchors.TopCenter:
                                if (Occupied)
                                {
                                    return Anchors.BlockTop;
                                }
                                else
                                {
                                    return Anchors.Center;
                                }
                            case Anchors.Center:
                                return Anchors.BottomCenter;
                            case Anchors.BottomCenter:
                                return Anchors.TopCenter;
                            case Anchors.TopRight:
                                return Anchors.Right;
                            case Anchors.Right:
                                return Anchors.BottomRight;
                            case Anchors.BottomRight:
                                return Anchors.TopRight;
                            case Anchors.BlockTop:
                                return Anchors.Center;
                            default:
                                throw new Exception("FrmFlowChartEditor.AdjacentAnchor: Invalid Anchor passed");
                        }
                    }
                case Directions.Up:
                    {
                        switch (Anchor)
                        {
                            case Anchors.TopLeft:
                                return Anchors.BottomLeft;
                            case Anchors.Left:
                                return Anchors.TopLeft;
                            case Anchors.BottomLeft:
                                return Anchors.Left;
                            case Anchors.TopCenter:
                                return Anchors.BottomCenter;
                            case Anchors.Center:
                                return Anchors.TopCenter;
                            case Anchors.BottomCenter:
                                return Anchors.Center;
                            case Anchors.TopRight:
                                return Anchors.BottomRight;
                            case Anchors.Right:
                                return Anchors.TopRight;
                            case Anchors.BottomRight:
                                return Anchors.Right;
                            default:
                                throw new Exception("FrmFlowChartEditor.AdjacentAnchor: Invalid Anchor passed");
                        }
                    }
                default:
                    {
                        throw new Exception("FrmFlowChartEditor.AdjacentAnchor: Invalid Anchor passed");
                    }
            }
        }

        #endregion "Segment Routing and Construction"

        #region "Other Useful Functions"

        /// Calculate the average character size for the specified font.
        /// <summary>
        /// Calculate the average character size for the specified font.
        /// </summary>
        /// <param name="font">the font being used</param>
        /// <returns>size of the average character</returns>
        internal static SizeF AverageCharacterSize(Font font, IntPtr FlowChartHwnd, float ZoomX, float ZoomY)
        {
            // The average is taken over the 52 ASCII letters only. Digits, punctuation and other
            // scripts do not affect it.
            const string allCharacters = @"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            SizeF totalSize = new SizeF();

            using (Graphics chartGraphics = Graphics.FromHwnd(FlowChartHwnd))
            {
                // Measuring through the zoom transform means the returned size follows the chart's
                // current zoom.
                chartGraphics.ScaleTransform(ZoomX, ZoomY);

                for (int i = 0; i < allCharacters.Length; i++)
                {
                    SizeF charSize = chartGraphics.MeasureString(allCharacters.Substring(i, 1), font);
                    totalSize.Width += charSize.Width;
                    totalSize.Height += charSize.Height;
                }
            }

            // Mean width and height per letter. Example: a total width of 364 over 52 letters
            // gives a width of 7.
            return new SizeF(totalSize.Width / allCharacters.Length, totalSize.Height / allCharacters.Length);
        }

        /// <summary>
        /// Types without a title, such as the Ex* blocks, return an empty string.
        /// </summary>
        internal static string BlockTitle(BlockTypes BlockType)
        {
            switch (BlockType)
            {
                case BlockTypes.Begin:
                    return FlowChart_Resources.BlockTitle_Begin;
                case BlockTypes.Math:
                    return FlowChart_Resources.BlockTitle_Math;
                case BlockTypes.Call:
                    return FlowChart_Resources.BlockTitle_Call;
                case BlockTypes.Communication:
                    return FlowChart_Resources.BlockTitle_Communication;
                case BlockTypes.Compare:
                    return FlowChart_Resources.BlockTitle_Compare;
                case BlockTypes.Control:
                    return FlowChart_Resources.BlockTitle_Control;
                case BlockTypes.Decision:
                    return FlowChart_Resources.BlockTitle_Decision;
                case BlockTypes.DoLoop:
                    return FlowChart_Resources.BlockTitle_DoLoop;
                case BlockTypes.Enable:
                    return FlowChart_Resources.BlockTitle_Enable;
                case BlockTypes.Freeze:
                    return FlowChart_Resources.BlockTitle_Freeze;
                case BlockTypes.Message:
                    return FlowChart_Resources.BlockTitle_Message;
                case BlockTypes.Motion:
                    return FlowChart_Resources.BlockTitle_Motion;
                case BlockTypes.Move:
                    return FlowChart_Resources.BlockTitle_Move;
                case BlockTypes.PID:
                    return FlowChart_Resources.BlockTitle_PID;
                case BlockTypes.Return:
                    return FlowChart_Resources.BlockTitle_Return;
                case BlockTypes.RunPgm:
                    return FlowChart_Resources.BlockTitle_RunPgm;
                case BlockTypes.SQL:
                    return FlowChart_Resources.BlockTitle_SQL;
                case BlockTypes.Wait:
                    return FlowChart_Resources.BlockTitle_Wait;
                case BlockTypes.NoOp:
                    return FlowChart_Resources.BlockTitle_NoOp;
                case BlockTypes.RungEnd:
                    return FlowChart_Resources.BlockTitle_RungEnd;
                default:
                    return String.Empty;
            }
        }


        /// <summary>
        /// Gets the block description for the specified block type
        /// </summary>
        /// <param name="BlockType">the block in question</param>
        /// <returns></returns>
        internal static string BlockName(BlockTypes BlockType)
        {
            switch (BlockType)
            {
                case BlockTypes.Begin:
                    return FlowChart_Resources.BlockName_Begin;
                case BlockTypes.Math:
                    return FlowChart_Resources.BlockName_Math;
                case BlockTypes.Call:
                    return FlowChart_Resources.BlockName_Call;
                case BlockTypes.Communication:
                    return FlowChart_Resources.BlockName_Communication;
                case BlockTypes.Compare:
                    return FlowChart_Resources.BlockName_Compare;
                case BlockTypes.Control:
                    return FlowChart_Resources.BlockName_Control;
                case BlockTypes.Decision:
                    return FlowChart_Resources.BlockName_Decision;
                case BlockTypes.DoLoop:
                    return FlowChart_Resources.BlockName_DoLoop;
                case BlockTypes.Enable:
                    return FlowChart_Resources.BlockName_Enable;
                case BlockTypes.ExAction:
                    return FlowChart_Resources.BlockName_ExAction;
                case BlockTypes.ExStart:
                    return FlowChart_Resources.BlockName_ExStart;
                case BlockTypes.ExRestart:
                    return FlowChart_Resources.BlockName_ExRestart;
                case BlockTypes.ExTest:
                    return FlowChart_Resources.BlockName_ExTest;
                case BlockTypes.ExStop:
                    return FlowChart_Resources.BlockName_ExStop;
                case BlockTypes.ExAbort:
                    return FlowChart_Resources.BlockName_ExAbort;
                case BlockTypes.Freeze:
                    return FlowChart_Resources.BlockName_Freeze;
                case BlockTypes.Message:
                    return FlowChart_Resources.BlockName_Message;
                case BlockTypes.Motion:
                    return FlowChart_Resources.BlockName_Motion;
                case BlockTypes.Move:
                    return FlowChart_Resources.BlockName_Move;
                case BlockTypes.PID:
                    return FlowChart_Resources.BlockName_PID;
                case BlockTypes.Return:
                    return FlowChart_Resources.BlockName_Return;
                case BlockTypes.RunPgm:
                    return FlowChart_Resources.BlockName_RunPgm;
                case BlockTypes.SQL:
                    return FlowChart_Resources.BlockName_SQL;
                case BlockTypes.Wait:
                    return FlowChart_Resources.BlockName_Wait;
                case BlockTypes.NoOp:
                    return FlowChart_Resources.BlockName_NoOp;
                case BlockTypes.RungEnd:
                    return FlowChart_Resources.BlockName_RungEnd;
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Gets the block description for the specified block type
        /// </summary>
        /// <param name="BlockType">the block in question</param>
        /// <returns></returns>
        internal static string LadderElementName(BlockTypes BlockType)
        {
            // Ladder view names: Control is shown as a coil, Decision as a contact and NoOp as a
            // horizontal line. Other types return an empty string.
            switch (BlockType)
            {
                case BlockTypes.Compare:
                    return FlowChart_Resources.BlockName_Compare;
                case BlockTypes.Control:
                    return FlowChart_Resources.BlockName_Coil;
                case BlockTypes.Decision:
                    return FlowChart_Resources.BlockName_Contact;
                case BlockTypes.Message:
                    return FlowChart_Resources.BlockName_Message;
                case BlockTypes.Move:
                    return FlowChart_Resources.BlockName_Move;
                case BlockTypes.NoOp:
                    return FlowChart_Resources.BlockName_Horiz;
                case BlockTypes.RungEnd:
                    return FlowChart_Resources.BlockName_RungEnd;
                default:
                    return String.Empty;
            }
        }

        #endregion "Other Useful Functions"
    }
}
