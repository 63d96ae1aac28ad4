using System;
using BusinessObjects;
using AppUtilities;

namespace TELRITRO.Brarara
{
    //////////////////////////////////////////////////////////////////////
    // SegmentPoint
    //
    /// <summary>
    /// Class to define a single segment or point in a linked connection list as used in connections.
    /// </summary>
    /// <remarks>
    /// Begin through link the path from begin to end by way of "NFS", also important to note that destination of connector is encoded
    /// in the last Segment "Address"
    /// Only objects that are part of the flowchart network are permitted to be drawn.
    /// The rule for Segment visibility should be that lines that enter or leave a routable are not seen within the mask of that object.
    /// </remarks>
    /// 
    internal sealed class SegmentPoint
    {
        public SegmentPoint()
        {
            // A default point has no address, so IsEmpty returns true for it.
            Address = BlockAddress.None;
        }

        public SegmentPoint(SegmentPoint source)
        {
            // Only the Origin and End flags are copied. CrossOver and Corner start cleared.
            Origin = source.Origin;
            End = source.End;
            Anchor = source.Anchor;
            Address = new BlockAddress(source.Address);
        }

        public SegmentPoint(bool newOrigin, bool newEnd, Anchors newAnchor, BlockAddress newAddress)
        {
            Origin = newOrigin;
            End = newEnd;
            Anchor = newAnchor;
            Address = new BlockAddress(newAddress);
        }

        //! CreatetAdjacentSegmentPoint - create a new segment point right next to the passed one, on the side indicated by direction.
        //! Null is returned if direction is None, if the move would leave the chart or if the anchor is not recognized.
        public static SegmentPoint CreatetAdjacentSegmentPoint(SegmentPoint segmentPoint, Directions direction)
        {
            if (direction == Directions.None)
                return null;

            // This might not be used, but we are creating it as a new locus to return to the
            // caller because it may be helpful to see at the found point what the previous one
            // was.
            SegmentPoint newSegmentPoint = new SegmentPoint(segmentPoint);

            switch (direction)
            {
                case Directions.Up:
                    // Only an anchor on the top edge crosses into the row above. Any other anchor
                    // moves within the same cell.
                    if (FCEUtil.OnTheTop(newSegmentPoint.Anchor))
                    {
                        // Don't fall off top if at top of chart.
                        if (newSegmentPoint.Address.Row == 0)
                            return null;

                        --newSegmentPoint.Address.Row;
                    }

                    // Each anchor moves to the next position up among the cell's nine positions. A
                    // top anchor reappears at the bottom of the cell above; for example, Top in
                    // row 5 becomes Bottom in row 4.
                    switch (newSegmentPoint.Anchor)
                    {
                        case Anchors.Center: 
                            newSegmentPoint.Anchor = Anchors.TopCenter; 
                            break;
                        case Anchors.Right: 
                            newSegmentPoint.Anchor = Anchors.TopRight; 
                            break;
                        case Anchors.Left: 
                            newSegmentPoint.Anchor = Anchors.TopLeft; 
                            break;
                        case Anchors.BottomCenter: 
                            newSegmentPoint.Anchor = Anchors.Center; 
                            break;
                        case Anchors.BottomRight: 
                            newSegmentPoint.Anchor = Anchors.Right; 
                            break;
                        case Anchors.BottomLeft: 
                            newSegmentPoint.Anchor = Anchors.Left; 
                            break;
                        case Anchors.TopCenter: 
                            newSegmentPoint.Anchor = Anchors.BottomCenter; 
                            break;
                        case Anchors.TopRight: 
                            newSegmentPoint.Anchor = Anchors.BottomRight; 
                            break;
                        case Anchors.TopLeft: 
                            newSegmentPoint.Anchor = Anchors.BottomLeft; 
                            break;
                        default: 
                            return null;
                    }

                    break;

                case Directions.Down:
                    if (FCEUtil.OnTheBottom(newSegmentPoint.Anchor))
                    {
                        // Don't fall off bottom if at bottom of chart.
                        if (newSegmentPoint.Address.Row >= App.Product.MaxRowIndex)
                            return null;

                        ++newSegmentPoint.Address.Row;
                    }

                    // This mirrors the Up table. A bottom anchor becomes a top anchor in the row
                    // below.
                    switch (newSegmentPoint.Anchor)
                    {
                        case Anchors.Center: 
                            newSegmentPoint.Anchor = Anchors.BottomCenter; 
                            break;
                        case Anchors.Right: 
                            newSegmentPoint.Anchor = Anchors.BottomRight; 
                            break;
                        case Anchors.Left: 
                            newSegmentPoint.Anchor = Anchors.BottomLeft; 
                            break;
                        case Anchors.BottomCenter: 
                            newSegmentPoint.Anchor = Anchors.TopCenter; 
                            break;
                        case Anchors.BottomRight: 
                            newSegmentPoint.Anchor = Anchors.TopRight; 
                            break;
                        case Anchors.BottomLeft: 
                            newSegmentPoint.Anchor = Anchors.TopLeft; 
                            break;
                        case Anchors.TopCenter: 
                            newSegmentPoint.Anchor = Anchors.Center; 
                            break;
                        case Anchors.TopRight: 
                            newSegmentPoint.Anchor = Anchors.Right; 
                            break;
                        case Anchors.TopLeft: 
                            newSegmentPoint.Anchor = Anchors.Left; 
                            break;
                        default: 
                            return null;
                    }

                    break;

                case Directions.Left:
                    if (FCEUtil.OnTheLeft(newSegmentPoint.Anchor))
                    {
                        // Don't fall off left edge if at left edge of chart.
                        if (newSegmentPoint.Address.Col == 0)
                            return null;

                        --newSegmentPoint.Address.Col;
                    }

                    // A left anchor becomes the right anchor of the cell to the left. Center
                    // becomes Left in the same cell.
                    switch (newSegmentPoint.Anchor)
                    {
                        case Anchors.Center: 
                            newSegmentPoint.Anchor = Anchors.Left; 
                            break;
                        case Anchors.Right: 
                            newSegmentPoint.Anchor = Anchors.Center; 
                            break;
                        case Anchors.Left: 
                            newSegmentPoint.Anchor = Anchors.Right; 
                            break;
                        case Anchors.BottomCenter: 
                            newSegmentPoint.Anchor = Anchors.BottomLeft; 
                            break;
                        case Anchors.BottomRight: 
                            newSegmentPoint.Anchor = Anchors.BottomCenter; 
                            break;
                        case Anchors.BottomLeft: 
                            newSegmentPoint.Anchor = Anchors.BottomRight; 
                            break;
                        case Anchors.TopCenter: 
                            newSegmentPoint.Anchor = Anchors.TopLeft; 
                            break;
                        case Anchors.TopRight: 
                            newSegmentPoint.Anchor = Anchors.TopCenter; 
                            break;
                        case Anchors.TopLeft: 
                            newSegmentPoint.Anchor = Anchors.TopRight; 
                            break;
                        default: 
                            return null;
                    }
                    break;

                case Directions.Right:
                    if (FCEUtil.OnTheRight(newSegmentPoint.Anchor))
                    {
                        // Don't fall off right edge if at right edge of chart.
                        if (newSegmentPoint.Address.Col >= App.Product.MaxColIndex)
                            return null;

                        ++newSegmentPoint.Address.Col;
                    }

                    // A right anchor becomes the left anchor of the next column. Center becomes
                    // Right in the same cell.
                    switch (newSegmentPoint.Anchor)
                    {
                        case Anchors.Center: 
                            newSegmentPoint.Anchor = Anchors.Right;
                            break;
                        case Anchors.Right: 
                            newSegmentPoint.Anchor = Anchors.Left; 
                            break;
                        case Anchors.Left: 
                            newSegmentPoint.Anchor = Anchors.Center; 
                            break;
                        case Anchors.BottomCenter: 
                            newSegmentPoint.Anchor = Anchors.BottomRight; 
                            break;
                        case Anchors.BottomRight: 
                            newSegmentPoint.Anchor = Anchors.BottomLeft; 
                            break;
                        case Anchors.BottomLeft: 
                            newSegmentPoint.Anchor = Anchors.BottomCenter; 
                            break;
                        case Anchors.TopCenter: 
                            newSegmentPoint.Anchor = Anchors.TopRight; 
                            break;
                        case Anchors.TopRight: 
                            newSegmentPoint.Anchor = Anchors.TopLeft; 
                            break;
                        case Anchors.TopLeft: 
                            newSegmentPoint.Anchor = Anchors.TopCenter; 
                            break;
                        default: 
                            return null;
                    }
                    break;

                // For any other direction, the copy is returned unchanged.
                default:
                    break;
            }

            return newSegmentPoint;
        }

        // MoveToNextPoint - Move this point one step in the given direction, crossing into the neighbouring
        // cell when the point sits on the edge of its cell.
        public void MoveToNextPoint(Directions direction)
        {
            // Route is closed here.
            if (direction == Directions.None)
                return;

            // This moves the point in place. At a chart edge the address stays put, but the anchor
            // still changes to the opposite side.
            switch (direction)
            {
                case Directions.Up:
                    if (FCEUtil.OnTheTop(Anchor))
                    {
                        // Don't fall off top if at top of chart.
                        if (Address.Row > 0)
                            Address.Row--;
                    }

                    // Anchors that are not listed, including None, are left as they are.
                    switch (Anchor)
                    {
                        case Anchors.Center: Anchor = Anchors.TopCenter; break;
                        case Anchors.Right: Anchor = Anchors.TopRight; break;
                        case Anchors.Left: Anchor = Anchors.TopLeft; break;
                        case Anchors.BottomCenter: Anchor = Anchors.Center; break;
                        case Anchors.BottomRight: Anchor = Anchors.Right; break;
                        case Anchors.BottomLeft: Anchor = Anchors.Left; break;
                        case Anchors.TopCenter: Anchor = Anchors.BottomCenter; break;
                        case Anchors.TopRight: Anchor = Anchors.BottomRight; break;
                        case Anchors.TopLeft: Anchor = Anchors.BottomLeft; break;
                    }
                    break;

                case Directions.Down:
                    if (FCEUtil.OnTheBottom(Anchor))
                    {
                        // Don't fall off bottom if at bottom of chart.
                        if (Address.Row < App.Product.MaxRowIndex)
                            ++Address.Row;
                    }

                    switch (Anchor)
                    {
                        case Anchors.Center: Anchor = Anchors.BottomCenter; break;
                        case Anchors.Right: Anchor = Anchors.BottomRight; break;
                        case Anchors.Left: Anchor = Anchors.BottomLeft; break;
                        case Anchors.BottomCenter: Anchor = Anchors.TopCenter; break;
                        case Anchors.BottomRight: Anchor = Anchors.TopRight; break;
                        case Anchors.BottomLeft: Anchor = Anchors.TopLeft; break;
                        case Anchors.TopCenter: Anchor = Anchors.Center; break;
                        case Anchors.TopRight: Anchor = Anchors.Right; break;
                        case Anchors.TopLeft: Anchor = Anchors.Left; break;
                    }
                    break;

                case Directions.Left:
                    if (FCEUtil.OnTheLeft(Anchor))
                    {
                        // Don't fall off left edge if at left edge of chart.
                        if (Address.Col > 0)
                            Address.Col--;
                    }

                    switch (Anchor)
                    {
                        case Anchors.Center: Anchor = Anchors.Left; break;
                        case Anchors.Right: Anchor = Anchors.Center; break;
                        case Anchors.Left: Anchor = Anchors.Right; break;
                        case Anchors.BottomCenter: Anchor = Anchors.BottomLeft; break;
                        case Anchors.BottomRight: Anchor = Anchors.BottomCenter; break;
                        case Anchors.BottomLeft: Anchor = Anchors.BottomRight; break;
                        case Anchors.TopCenter: Anchor = Anchors.TopLeft; break;
                        case Anchors.TopRight: Anchor = Anchors.TopCenter; break;
                        case Anchors.TopLeft: Anchor = Anchors.TopRight; break;
                    }

                    break;

                case Directions.Right:
                    if (FCEUtil.OnTheRight(Anchor))
                    {
                        // Don't fall off right edge if at right edge of chart.
                        if (Address.Col < App.Product.MaxColIndex)
                            ++Address.Col;
                    }

                    switch (Anchor)
                    {
                        case Anchors.Center: Anchor = Anchors.Right; break;
                        case Anchors.Right: Anchor = Anchors.Left; break;
                        case Anchors.Left: Anchor = Anchors.Center; break;
                        case Anchors.BottomCenter: Anchor = Anchors.BottomRight; break;
                        case Anchors.BottomRight: Anchor = Anchors.BottomLeft; break;
                        case Anchors.BottomLeft: Anchor = Anchors.BottomCenter; break;
                        case Anchors.TopCenter: Anchor = Anchors.TopRight; break;
                        case Anchors.TopRight: Anchor = Anchors.TopLeft; break;
                        case Anchors.TopLeft: Anchor = Anchors.TopCenter; break;
                    }
                    break;
            }
        }

        //! Member Var Origin: - True if this Segment originates in this point.
        //! This means that when this segment point is found in this location, that
        //! the network tracer should halt here.
        public bool Origin
        {
            // The flags share one int: Origin 0x01, End 0x02, CrossOver 0x04, Corner 0x08. Each
            // setter changes only its own bit.
            get{ return (_SegmentFlags & 0x01) == 0x01; }
            set
            {
                if (value)
                    _SegmentFlags |= 0x01;
                else
                    _SegmentFlags &= ~0x01;
            }
        }

        //! Member Var End - true if this segment point is the last one on the line.
        //! At this point a connector is probably either landing or going to an output.
        public bool End
        {
            get { return (_SegmentFlags & 0x02) == 0x02; }
            set
            {
                if (value)
                    _SegmentFlags |= 0x02;
                else
                    _SegmentFlags &= ~0x02;
            }
        }

        //! Member Var CrossOver - true if this Segment crosses over another Segment.
        public bool CrossOver
        {
            get { return (_SegmentFlags & 0x04) == 0x04; }
            set
            {
                if (value)
                    _SegmentFlags |= 0x04;
                else
                    _SegmentFlags &= ~0x04;
            }
        }

        //! Member Var Corner - true if this Segment turns a corner.
        public bool Corner
        {
            get { return (_SegmentFlags & 0x08) == 0x08; }
            set
            {
                if (value)
                    _SegmentFlags |= 0x08;
                else
                    _SegmentFlags &= ~0x08;
            }
        }

        //! Anchors - Rules for Anchor in a cell for origination and routing points.
        public Anchors Anchor;

        //! Address - The Address of the cell that the anchor is in.
        public BlockAddress Address;

        public int Row
        {
            get{ return Address.Row; }
            set{ Address.Row = value; }
        }

        public int Col
        {
            get{ return Address.Col; }
            set{ Address.Col = value; }
        }

        // flags that come from SegmentPoint, not Segment.
        private int _SegmentFlags = 0;

        /*! IsEmpty -  Returns true if this is an empty SegmentPoint. */
        public bool IsEmpty()
        {
            // A point is empty if either its address or its anchor is unset.
            return (Address == BlockAddress.None || Anchor == Anchors.None);
        }

        /*! <inheritdoc/> */
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) 
                return false;

            // Only anchor and address are compared. The flags do not affect equality.
            return (Anchor == ((SegmentPoint)obj).Anchor && Address == ((SegmentPoint)obj).Address);
        }

        /*! <inheritdoc/> */
        public override int GetHashCode()
        {
            // Built from the same members that Equals compares.
            return ((int)Anchor * 397) ^ (Address.Row * 31 + Address.Col);
        }

        /*! <inheritdoc/> */
        public static bool operator ==(SegmentPoint C1, SegmentPoint C2)
        { 
            // Check for null on left side.
            if ((object)C1 == null && (object)C2 == null)
                return true;

            if ((object)C1 == null)
                return false;

            // If we got to this point, we know that the left side is an instance
            // of SegmentPoint, so now use a real typed Equals method to compare the
            // right side.
            return C1.Equals((object)C2);
        }

        /*! <inheritdoc/> */
        public static bool operator !=(SegmentPoint C1, SegmentPoint C2)
        {
            // Check for null on left side.
            if ((object)C1 == null && (object)C2 == null)
                return false;

            if ((object)C1 == null)
                return true;

            // If we got to this point, we know that the left side is an instance
            // of SegmentPoint, so now use a real typed Equals method to compare the
            // right side.
            return !C1.Equals((object)C2);
        }

        public override string ToString()
        {
            // The flag letters are s for Origin, e for End, x for CrossOver and c for Corner, with
            // a dot for each flag that is not set.
            return string.Format("{0}({1})[{2}{3}{4}{5}]", 
                Address.ToString(),
                App.DbgAnchorNames[Anchor],
                (Origin ? 's' : '.'),
                (End ? 'e' : '.'),
                (CrossOver ? 'x' : '.'),
                (Corner ? 'c' : '.'));
        }

    }

} // namespace TELRITRO.Brarara
