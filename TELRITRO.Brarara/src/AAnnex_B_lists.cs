using System;
using System.Diagnostics;
using System.Collections.Generic;

using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;

using BusinessObjects;
using AppUtilities;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// represents a segment of a connector
    /// </summary>
    /// 
    /// <remarks>
    /// <para>
    /// A segment represents a contiguous horizontal or vertical pass
    /// over a physical or virtual cell or network of choice element
    /// boundaries... it is the basic building block object for
    /// constructing connectors.
    /// </para>
    /// </remarks>
    sealed class Segment
    {
        public SegmentPoint Start;
        public SegmentPoint End;
        public Directions Direction;
        public LineTypes Type;
        public bool Overlay;
        public bool GrabHandle;
        public int ConnectorID;

        /// <summary>Constructor</summary>
        /// <param name="newStart">Start class object</param>
        /// <param name="newEnd">End class object.</param>
        public Segment(SegmentPoint newStart, SegmentPoint newEnd, LineTypes newType, Directions newDirection, int newConnectorID) : base()
        {
            Start = newStart;
            End = newEnd;
            Direction = newDirection;
            Type = newType;
            ConnectorID = newConnectorID;

            Overlay =  false;
            GrabHandle = false;
        }

        /// <summary>A segment of the in-process line, which belongs to no connector yet (-1); it
        /// gets its ConnectorID when the line becomes a connector.</summary>
        public Segment(SegmentPoint newStart, SegmentPoint newEnd, LineTypes newType, Directions newDirection)
            : this(newStart, newEnd, newType, newDirection, -1)
        {
        }

        public Segment DeepCopy()
        {
            // Only the two points are copied. Overlay and GrabHandle are not passed on, so the
            // copy always has them set to false by the constructor.
            return new Segment(
                new SegmentPoint(this.Start),
                new SegmentPoint(this.End),
                this.Type, this.Direction, this.ConnectorID);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            // Every field takes part in the comparison, including Overlay and GrabHandle, so two
            // segments on the same path but with different flags are not equal.
            return ((Segment)obj).Start == Start && ((Segment)obj).End == End &&
                ((Segment)obj).Direction == Direction && ((Segment)obj).Type == Type &&
                ((Segment)obj).Overlay == Overlay && ((Segment)obj).ConnectorID == ConnectorID && 
                ((Segment)obj).GrabHandle == GrabHandle; 
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator==(Segment S1, Segment S2)
        {
            // If both are null, or both are same instance, return true.
            if ((object)S1 == null && (object)S2 == null) return true;

            // If one is null, but not both, return false.
            if ((object)S1 == null) return false;

            return S1.Equals(S2);
        }

        public static bool operator!=(Segment S1, Segment S2)
        {
            // If both are null, or both are same instance, return false.
            if ((object)S1 == null && (object)S2 == null) return false;

            // If the first is null, but not both, return true.
            if ((object)S1 == null) return true;

            return !S1.Equals(S2);
        }

        /// <summary>
        /// Gives an empty segment that is equal to nothing. Used to initialize stuff.
        /// </summary>
        public static Segment Empty
        {
            get
            {
                // A new instance is built on every read, so changes to one Empty never show up in
                // another.
                return new Segment(
                    new SegmentPoint(false, false, Anchors.None, BlockAddress.None),
                    new SegmentPoint(false, false, Anchors.None, BlockAddress.None),
                    LineTypes.Normal,
                    Directions.None,
                    0);
            }
        }

        /// <summary>
        /// Different IDs for all segments.Collapsing the eight end points per cell into only four IDs,
        /// being the number of sides. If we have a segment passing the right side and the top side of a cell.
        /// we can immmediately identify what part of the seg array we need to examine next.
        /// For bottom and left side, we can take the index of another cell into account in a simple formula to
        /// immediately spot the associated index in the seg array.
        /// </summary>
        public enum SegmentID : int
        {
            TL_TC,
            TC_TR,
            TR_nTL,
            TL_CL,
            TC_CC,
            TR_CR,
            CL_CC,
            CC_CR,
            CR_nCL,
            CL_BL,
            CC_BC,
            CR_BR,
            BL_BC, 
            BC_BR,
            BR_nBL,
            BL_nTL,
            BC_nTC,
            BR_nTR,
            TC_BkT,
            CL_BkL,
            BkR_CR,
            BkBR_BR,
            TL_pBL,
            TC_pBC,
            TR_pBR,
            TL_pTR,
            CL_pCR,
            BL_pBR,
            BkR_BkT,
            /// <summary>
            /// IDs count up from 0 in declaration order, so this entry ends up as the number of
            /// valid IDs (29). New IDs have to be added above it, or anything sized or bounded by
            /// MaxCellSegmentID goes wrong.
            /// </summary>
            BadCellSegmentID, // Must be the last in this enum before the next entry, used in calculations
            MaxCellSegmentID = BadCellSegmentID,
        }


        /// <summary>
        /// returns the CalculationID used to store calculated maximum connectivity for a cell
        /// </summary>
        public SegmentID CellSegmentID
        {
            // The mapping ignores which end is Start: the pair (A, B) and the pair (B, A) give the
            // same ID. BlockBottomBack is handled as BlockBottom. An anchor pair not listed here
            // gives BadCellSegmentID rather than throwing.
            get
            {
                switch (Start.Anchor)
                {
                    case Anchors.TopCenter:
                        switch (End.Anchor)
                        {
                            case Anchors.TopLeft: return SegmentID.TL_TC;
                            case Anchors.TopRight: return SegmentID.TC_TR;
                            case Anchors.Center: return SegmentID.TC_CC;
                            case Anchors.BlockTop: return SegmentID.TC_BkT;
                            case Anchors.BottomCenter: return SegmentID.TC_pBC;
                            default: return SegmentID.BadCellSegmentID;
                        }
                    case Anchors.TopLeft:
                        switch (End.Anchor)
                        {
                            case Anchors.TopCenter: return SegmentID.TL_TC;
                            case Anchors.Left: return SegmentID.TL_CL;
                            case Anchors.BottomLeft: return SegmentID.TL_pBL;
                            case Anchors.TopRight: return SegmentID.TL_pTR;
                            default: return SegmentID.BadCellSegmentID;
                        }
                    case Anchors.Left:
                        switch (End.Anchor)
                        {
                            case Anchors.TopLeft: return SegmentID.TL_CL;
                            case Anchors.Center: return SegmentID.CL_CC;
                            case Anchors.BottomLeft: return SegmentID.CL_BL;
                            case Anchors.BlockLeftSide: return SegmentID.CL_BkL;
                            case Anchors.Right: return SegmentID.CL_pCR;
                            default: return SegmentID.BadCellSegmentID;
                        }
                    case Anchors.BottomLeft:
                        switch (End.Anchor)
                        {
                            case Anchors.Left: return SegmentID.CL_BL;
                            case Anchors.BottomCenter:
                            case Anchors.BlockBottom: return SegmentID.BL_BC;
                            case Anchors.TopLeft: return SegmentID.BL_nTL;
                            case Anchors.BottomRight: return SegmentID.BL_pBR;
                            default: return SegmentID.BadCellSegmentID;
                        }
                    case Anchors.BottomCenter:
                    case Anchors.BlockBottom:
                        switch (End.Anchor)
                        {
                            case Anchors.Center: return SegmentID.CC_BC;
                            case Anchors.BottomLeft: return SegmentID.BL_BC;
                            case Anchors.BottomRight: return SegmentID.BC_BR;
                            case Anchors.TopCenter: return SegmentID.BC_nTC;
                            default: return SegmentID.BadCellSegmentID;
                        }
                    case Anchors.BottomRight:
                        switch (End.Anchor)
                        {
                            case Anchors.Right: return SegmentID.CR_BR;
                            case Anchors.BottomCenter:
                            case Anchors.BlockBottom: return SegmentID.BC_BR;
                            case Anchors.BottomLeft: return SegmentID.BR_nBL;
                            case Anchors.TopRight: return SegmentID.BR_nTR;
                            case Anchors.BlockRightBottomSide: return SegmentID.BkBR_BR;
                            default: return SegmentID.BadCellSegmentID;
                        }
                    case Anchors.Right:
                        switch (End.Anchor)
                        {
                            case Anchors.TopRight: return SegmentID.TR_CR;
                            case Anchors.Center: return SegmentID.CC_CR;
                            case Anchors.Left: return SegmentID.CR_nCL;
                            case Anchors.BottomRight: return SegmentID.CR_BR;
                            case Anchors.BlockRightSide: return SegmentID.BkR_CR;
                            default: return SegmentID.BadCellSegmentID;
                        }
                    case Anchors.TopRight:
                        switch (End.Anchor)
                        {
                            case Anchors.TopCenter: return SegmentID.TC_TR;
                            case Anchors.TopLeft: return SegmentID.TR_nTL;
                            case Anchors.Right: return SegmentID.TR_CR;
                            case Anchors.BottomRight: return SegmentID.TR_pBR;
                            default: return SegmentID.BadCellSegmentID;
                        }
                    case Anchors.Center:
                        switch (End.Anchor)
                        {
                            case Anchors.TopCenter: return SegmentID.TC_CC;
                            case Anchors.Left: return SegmentID.CL_CC;
                            case Anchors.Right: return SegmentID.CC_CR;
                            case Anchors.BottomCenter:
                            case Anchors.BlockBottom: return SegmentID.CC_BC;
                            default: return SegmentID.BadCellSegmentID;
                        }
                    case Anchors.BlockTop:
                        if (End.Anchor == Anchors.TopCenter) return SegmentID.TC_BkT;
                        if (End.Anchor == Anchors.BlockRightSide) return SegmentID.BkR_BkT;
                        return SegmentID.BadCellSegmentID;
                    case Anchors.BlockLeftSide:
                        if (End.Anchor == Anchors.Left) return SegmentID.CL_BkL;
                        return SegmentID.BadCellSegmentID;
                    case Anchors.BlockRightSide:
                        if (End.Anchor == Anchors.Right) return SegmentID.BkR_CR;
                        if (End.Anchor == Anchors.BlockTop) return SegmentID.BkR_BkT;
                        return SegmentID.BadCellSegmentID;
                    case Anchors.BlockRightBottomSide:
                        if (End.Anchor == Anchors.BottomRight) return SegmentID.BkBR_BR;
                        return SegmentID.BadCellSegmentID;
                }
                return SegmentID.BadCellSegmentID;
            }
        }

        /// <summary>
        /// returns debug display string
        /// </summary>
        public override string ToString()
        {
            // The direction is read as two-character slices of the pattern: value 0 gives "--", 1
            // "Up", 2 "Dn", 3 "Lf", 4 "Rt", 5 "Lp". A value above 5 makes Substring throw
            // ArgumentOutOfRangeException.
            return string.Format("{0}->{1},{2},{3},{4},C#={5}",
                Start.ToString(),
                End.ToString(),
                @"--UpDnLfRtLp".Substring((int)Direction * 2, 2),
                Overlay ? "T" : "F" ,
                GrabHandle ? "T":"F",
                ConnectorID
                );
        }
    }

    /// <summary>
    /// a connector is a structure for storing segment definitions for a connector
    /// </summary>
    /// <remarks>
    /// <para>
    /// I implemented a generic list object to store, pass, and assemble segments ... 
    /// it is derived from the list class, used for  user-defined type (UDT) short-hand, 
    /// and should not create any run-time overhead.
    /// </para>
    /// </remarks>
    sealed class FCEConnector : List<Segment>
    {
        /// <summary>Constructor</summary>
        public FCEConnector() : base() { }

        /// <summary>Constructor</summary>
        /// <param name="segmentList"></param>
        public FCEConnector(List<Segment> segmentList) : base()
        {
            // A null list gives an empty connector. Otherwise the segments are the same objects as
            // in the source list.
            if (segmentList != null)
                AddRange(segmentList);
        }

        public FCEConnector DeepCopy()
        {
            FCEConnector fceConnector = new FCEConnector();
            foreach (Segment srcSegment in this)
            {
                Segment newSegment = srcSegment.DeepCopy();
                fceConnector.Add(newSegment);
            }
            return fceConnector;
        }

        /// <summary>returns the LineType of the first segment</summary>
        public LineTypes LineType { get { return (Count == 0) ? LineTypes.Normal : base[0].Type; } }

        /// <summary>returns the address of the first segment</summary>
        public BlockAddress StartCellAddress { get { return (Count == 0) ? BlockAddress.None : ((base[0].Start).Address); } }

        /// <summary>returns the address of the last segment</summary>
        public BlockAddress EndCellAddress { get { return (Count == 0) ? BlockAddress.None : ((base[Count - 1].End).Address); } }

        /// <summary>returns the first SegmentPoint of the first segment in this connector</summary>
        public SegmentPoint FirstSegmentPoint { get { return (Count == 0) ? null : (base[0].Start ); } }
        /// <summary>returns the last SegmentPoint of the last segment in this connector</summary>
        public SegmentPoint LastSegmentPoint { get { return (Count == 0) ? null : (base[Count - 1].End ); } }


        /// <summary>
        /// Whether segmentPoint is part of a segment of this connector or not.
        /// </summary>
        /// <param name="segmentPoint"></param>
        /// <returns></returns>
        public bool Contains(SegmentPoint segmentPoint)
        {
            // The start of the first segment is checked, then the end of every segment. Since the
            // segments are expected to be joined, this covers every point of the connector.
            if (Count > 0 && base[0].Start == segmentPoint) { return true; }
            foreach (Segment segment in this)
            {
                if (segment.End == segmentPoint) return true;
            }
            return false;
        }


        /// <summary>
        /// returns the list of route directions in a route list structure
        /// </summary>
        /// <returns>RouteList structure</returns>
        public App.RouteList GetRouteList()
        {
            // There is one direction per segment, in segment order, so the route has as many
            // entries as the connector has segments.
            Directions[] dirs = new Directions[Count];
            for (int i = 0; i < Count; ++i)
                dirs[i] = base[i].Direction;

            return new App.RouteList(dirs);
        }

        /// <summary>
        /// returns a debug string for the connector
        /// </summary>
        public override string ToString()
        {
            if (Count == 0)
                return "Empty FCEConnector";

            return string.Format("{0,2} segments, {1}<{2}> to {3}<{4}>",
                Count,
                base[0].Start.Address.ToString(), App.DbgAnchorNames[base[0].Start.Anchor],
                base[Count - 1].End.Address.ToString(), App.DbgAnchorNames[base[Count - 1].End.Anchor]);
        }

        /// <summary>
        /// quick validation of the connector
        /// </summary>
        /// <returns>true if no error was traced</returns>
        public bool Validate()
        {
            Measurement Distance;

            // The trace count is taken before the checks and compared after them. The result is
            // true only when no check wrote a trace event, so problems are reported but never
            // thrown.
            int wrklvl = App.EditEventsTraceCount;

            // A single-segment connector is expected to be a loopback that stays in one cell,
            // running from BlockBackRight to BlockBackTop. Only the first mismatch is traced.
            if (Count == 1)
            {
                if (base[0].Type != LineTypes.LoopBack)
                    App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_1SegNotLoopback, "Connector with only one segment is not flagged as a loopback segment.");
                else if (base[0].Start.Address != base[0].End.Address)
                    App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_LoopbackToDiffBlock, "Start and end points of a loopback segment have different addresses.");
                else if (base[0].Start.Anchor != Anchors.BlockRightSide)
                    App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_LoopbackStartNotRight, "First point in loopback connector not anchored at BlockRightSide.");
                else if (base[0].End.Anchor != Anchors.BlockTop)
                    App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_LoopbackEndNotTop, "Second point in loopback connector anchored at BlockTop.");
            }
            else
            {
                for (int srcSegmentIndex = 0; srcSegmentIndex < Count; ++srcSegmentIndex)
                {
                    if (base[srcSegmentIndex].Type != LineTypes.Normal &&
                        base[srcSegmentIndex].Type != LineTypes.DoLoop)
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_LoopbackNot1Seg, "Normal or DoLoop segment marked as a LoopBack.");

                    // Every segment has to span exactly one step in its stated direction. The
                    // checks are chained, so only the first mismatch per segment is traced.
                    Distance = FCEUtil.MeasureDistance(
                        base[srcSegmentIndex].Start.Address,
                        base[srcSegmentIndex].Start.Anchor,
                        base[srcSegmentIndex].End.Address,
                        base[srcSegmentIndex].End.Anchor);

                    if (Distance.Direction == Directions.None)
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_SegPointsNotInLine, "Start and end point in a segment are not in a line.");
                    else if (Distance.Direction != base[srcSegmentIndex].Direction)
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_SegDirectionWrong, "Segment direction does not match actual direction.");
                    else if (Distance.Segments == 0)
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_SegPointsSame, "Start and end point in a segment are the same point.");
                    else if (Distance.Segments != 1)
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_SegTooLong, "Start and end points are further apart then one segment.");

                    // Neighbouring segments have to meet: each End must equal the next Start. The
                    // last segment has no neighbour to compare with.
                    if (srcSegmentIndex < Count - 1)
                    {
                        if (base[srcSegmentIndex].End != base[srcSegmentIndex + 1].Start)
                            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_SegLinkBroken, "End point of a segment is not the same as the start point of the next segment.");
                    }
                }
            }

            return (wrklvl == App.EditEventsTraceCount);
        }
    }

    /// <summary>
    /// Keeps a working array of connectors for both physical and virtual cells.
    /// Controls everything that happens in this connector array plus it managesrelated cell arrays automatically.
    /// </summary>
    /// <seealso cref="AppUtilities.Directions"/>
    /// <seealso cref="AppUtilities.Anchors"/>
    sealed class FCEConnectorList : SortedList<int, FCEConnector>
    {
        private int _NextConnectorID = 0;

        public FCEConnectorList() : base() { }


        #region Public Methods

        /// <summary>
        /// Add an FCEConnector to this list, including creating a unique ID and 
        /// connecting to the Segments to the Cells in the cellArray.
        /// Note: the segments of the passed connector are reused, not copied.
        /// </summary>
        /// <param name="cellArray">The target cellarray to which the list will be linked</param>
        public void AddConnector(Cells cellArray, FCEConnector fceConnector)
        {
            if (fceConnector == null)
            {
                // A null connector still takes up an ID and is stored as a null value, so readers
                // of this list have to expect null entries.
                Add(_NextConnectorID, null);
            }
            else
            {
                // The list is new but the Segment objects in it are the caller's, so changes to
                // them show up in both places.
                Add(_NextConnectorID, new FCEConnector(fceConnector));
                LinkSegmentsToCells(cellArray, _NextConnectorID);
            }

            // The counter goes up even for null entries, so an ID handed out here is never handed
            // out again by this method.
            _NextConnectorID++;
        }

        /// <summary>
        /// Unlinks the segments of a connector from the cellArray
        /// and removes the connector from this list.
        /// </summary>
        /// <param name="cellArray">The target cellarray to which the list will be unlinked</param>
        /// <param name="connectorID">Used to look for the right part of the list.</param>
        public void DeleteConnector(Cells cellArray, int connectorID)
        {
            UnlinkSegmentsFromCells(cellArray, connectorID);
            Remove(connectorID);
        }


        /// <summary>
        /// Unlike DeleteConnector, this leaves the segments linked to their cells. Callers that
        /// need the cells kept in step have to unlink them themselves.
        /// </summary>
        public void RemoveConnector(int connectorID)
        {
            Remove(connectorID);
        }


        /// <summary>
        /// A connector put back this way keeps its old ID, and the counter is left alone. The ID
        /// must not already be in the list: SortedList.Add throws on a duplicate key, and a debug
        /// build asserts first.
        /// </summary>
        public void RestoreConnector(FCEConnector fceConnector, int connectorID)
        {
            Debug.Assert(base.ContainsKey(connectorID) == false, "base.ContainsKey(connectorID) == false");
            Add(connectorID, fceConnector);
        }

        /// <summary>
        /// Associates references to segments into the Cells array.
        /// </summary>
        /// <param name="CellArray"></param>
        /// <param name="connectorID"></param>
        public void LinkSegmentsToCells(Cells CellArray, int connectorID)
        {
            // Cells are created on first use, so linking can reach into an empty part of the grid.
            foreach (Segment segment in base[connectorID])
            {
                if (CellArray[segment.Start.Address] == null)
                    CellArray[segment.Start.Address] = new Cell(segment.Start.Address);
                CellArray[segment.Start.Address].Segments.Add(segment);

                // A segment that starts and ends in the same cell is added to that cell only once,
                // so it is not listed twice there.
                if (segment.Start.Address != segment.End.Address)
                {
                    if (CellArray[segment.End.Address] == null)
                        CellArray[segment.End.Address] = new Cell(segment.End.Address);
                    CellArray[segment.End.Address].Segments.Add(segment);
                }
            }
        }

        public void UnlinkSegmentsFromCells(Cells cellArray, int connectorID)
        {
            foreach (Segment segment in base[connectorID])
            {

                // This mirrors the linking step: a segment that stays in one cell is removed from
                // that cell once, otherwise it is removed from both end cells. The cells must
                // exist, which linking ensures.
                if (segment.Start.Address.Row == segment.End.Address.Row &&
                    segment.Start.Address.Col == segment.End.Address.Col)
                {
                    cellArray[segment.Start.Address].Segments.Remove(segment);
                }
                else
                {
                    cellArray[segment.Start.Address].Segments.Remove(segment);
                    cellArray[segment.End.Address].Segments.Remove(segment);
                }
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Returns the ID of the last created connector
        /// </summary>
        public int LastConnectorID { get { return _NextConnectorID - 1; } }

        /// <summary>
        /// Returns the ID of the next connector to be inserted
        /// </summary>
        public int NextConnectorID { get { return _NextConnectorID; } }

        #endregion


        #region Utility Functions

        /// <summary>
        /// Copies source, but sets the ConnectorID of all segments to -1 to show these segments are not yet added to a connector
        /// </summary>
        /// <param name="source">FCEConnector (list of segments)</param>
        /// <returns>List of segments with ConnectorIDs set to -1</returns>
        public FCEConnector CopyConnector(List<Segment> source)
        {
            FCEConnector fceConnector = new FCEConnector();
            foreach (Segment schedSegment in source)
            {
                SegmentPoint fstPnt = schedSegment.Start;
                SegmentPoint lstPnt = schedSegment.End;

                // New SegmentPoint objects are built, so the copy shares no points with the
                // source. ConnectorID is set to -1 until the segments are added through
                // AddConnector.
                Segment segment = new Segment(
                    new SegmentPoint(fstPnt.Origin, fstPnt.End, fstPnt.Anchor, fstPnt.Address),
                    new SegmentPoint(lstPnt.Origin, lstPnt.End, lstPnt.Anchor, lstPnt.Address),
                    schedSegment.Type, schedSegment.Direction, -1);
                fceConnector.Add(segment);
            }
            return fceConnector;
        }


        /// <summary>
        /// Get, if any, the connector containing segmentPoint as its begin or end point.
        /// </summary>
        /// <param name="segmentPoint"></param>
        /// <returns>FCEConnector; it is a reference to an already existing connector in this list</returns>
        /// 
        public FCEConnector GetConnector(SegmentPoint segmentPoint)
        {
            foreach (FCEConnector fceConnector in this.Values)
            {
                // Only the flagged end of the point is compared: Origin points against first
                // points and End points against last points. A point with neither flag never
                // matches. The first match in key order is returned.
                if (segmentPoint.Origin)
                {
                    if (fceConnector.FirstSegmentPoint == segmentPoint)
                        return fceConnector;
                }
                else if (segmentPoint.End)
                {
                    if (fceConnector.LastSegmentPoint == segmentPoint)
                        return fceConnector;
                }
            }
            return null;
        }

        /// <summary>
        /// Get, if any, the connector (id) containing segmentPoint as its begin or end point.
        /// </summary>
        /// <param name="segmentPoint"></param>
        /// <returns>connector ID</returns>
        /// 
        public int GetConnectorID(SegmentPoint segmentPoint)
        {
            // This returns -1 when nothing matches, the same value CopyConnector uses for segments
            // that are not in a connector yet.
            foreach (KeyValuePair<int, FCEConnector> kvp in this)
            {
                if (segmentPoint.Origin)
                {
                    if (kvp.Value.FirstSegmentPoint == segmentPoint)
                        return kvp.Key;
                }
                else if (segmentPoint.End)
                {
                    if (kvp.Value.LastSegmentPoint == segmentPoint)
                        return kvp.Key;
                }
            }
            return -1;
        }
        #endregion
    }

    /// <summary>
    /// A list of addresses that should be redrawn
    /// </summary>
    sealed class RedrawCellList : List<BlockAddress>
    {
        private FrmLogicEditorBase _Owner;

        public RedrawCellList(FrmLogicEditorBase Owner) : base()
        {
            _Owner = Owner;
        }

        public void Add(BlockAddress Item)
        {
            // Addresses are kept unique, so each cell is redrawn at most once per Redraw call.
            if (!Contains(Item))
                base.Add(Item);
        }

        public void Add(Segment segment)
        {
            // Both end cells of the segment are queued. When start and end share a cell, it is
            // queued once.
            if (!Contains(segment.Start.Address))
                base.Add(segment.Start.Address);
            if (!Contains(segment.End.Address))
                base.Add(segment.End.Address);
        }

        public void Add(List<Segment> segments)
        {
            IEnumerator<Segment> iter = segments.GetEnumerator();
            while (iter.MoveNext())
                Add(iter.Current);
        }

        /// <summary>
        /// The note covers more cells than its own address, so the range starts one row and one
        /// column before the note and ends two past its measured size. Layout size is divided by
        /// zoom and then by the zoomed cell size rounded to whole pixels. Example: zoom 1, cell
        /// height 20, layout height 50, note in row 5: rTop is 4, 50/20 truncates to 2, rBottom is
        /// 4+2+1 = 7, then 8 after the extra row. Row 0 stays the lowest top.
        /// </summary>
        public void Add(Note note)
        {
            int rTop = Math.Max(note.Address.Row - 1, 0);
            int rBottom = rTop +
                (int)(note.LayoutRect.Height / _Owner.ChartContainer.Zoom.sy / Math.Round(DrawingMetrics.CellSize.Height / _Owner.ChartContainer.Zoom.sy, 0)) +
                1;
            // The bottom row is clamped to the last row of the chart so that no address past the
            // grid is queued.
            rBottom = Math.Min(rBottom + 1, _Owner.ChartContainer.NumberOfRows - 1);

            int rLeft = Math.Max(note.Address.Col - 1, 0);
            int rRight = rLeft +
                (int)(note.LayoutRect.Width / _Owner.ChartContainer.Zoom.sx / Math.Round(DrawingMetrics.CellSize.Width / _Owner.ChartContainer.Zoom.sx, 0)) +
                1;
            // The right column is clamped to the last column of the chart, the same way as the
            // rows.
            rRight = Math.Min(rRight + 1, _Owner.ChartContainer.NumberOfCols - 1);

            for (int y = rTop; y <= rBottom; ++y)
            {
                for (int x = rLeft; x <= rRight; ++x)
                {
                    BlockAddress ad = new BlockAddress(y, x);
                    if (!Contains(ad))
                        Add(ad);
                }
            }
        }

        public void Redraw()
        {
            IEnumerator<BlockAddress> iter = GetEnumerator();
            while (iter.MoveNext())
            {
                // Cells are redrawn in the order they were added. The list is not cleared
                // afterwards.
                _Owner.RedrawCell(iter.Current);
            }
        }
    }


    /// <summary>
    /// This is a central point for storing, assessing and manipulating a selection 
    /// of both virtual and physical cells and selection frames.
    /// It also facilitates setting and retrieving any of its physical properties
    /// depending on what is selected.
    /// </summary>
    sealed class Selections
    {
        internal List<BlockAddress> BlockAddresses;
        internal List<int> ConnectorIDs;
        internal List<int> NoteIDs;
        internal RedrawCellList AffectedCells;
        internal List<int> Columns;
        internal List<int> Rows;

        internal PhysicalSelectionFrame SelRectP;
        internal VirtualSelectionFrame SelRectV;

        public Selections() : base()
        {
            BlockAddresses = new List<BlockAddress>();
            ConnectorIDs = new List<int>();
            NoteIDs = new List<int>();
            // AffectedCells stays null until someone assigns it, so readers have to test for null
            // before using it.
            AffectedCells = null;
            Rows = new List<int>();
            Columns = new List<int>();

            SelRectP = new PhysicalSelectionFrame();
            SelRectV = new VirtualSelectionFrame();
        }

        public bool IsEmpty(Cells fceCells)
        {
            // Because the check goes through HasAnyBlocks, a selection holding only empty cell
            // addresses counts as empty.
            return !(HasAnyBlocks(fceCells) || ConnectorIDs.Count > 0 || NoteIDs.Count > 0);
        }

        public bool IsSingleRowSelected()
        {
            // A row selection needs exactly one row, no columns and no notes, and every selected
            // block has to lie in that row. With no blocks selected the loop never runs and the
            // result is true.
            if (Rows.Count == 1 && Columns.Count == 0 && NoteIDs.Count == 0)
            {
                bool isSingleRow = true;
                IEnumerator<BlockAddress> enumBlocks = BlockAddresses.GetEnumerator();
                while (enumBlocks.MoveNext())
                {
                    isSingleRow &= (enumBlocks.Current.Row == Rows[0]);
                }
                return isSingleRow;
            }
            else return false;
        }

        public bool IsSingleBlockSelected()
        {
            return BlockAddresses.Count == 1 && ConnectorIDs.Count == 0 && NoteIDs.Count == 0;
        }

        public bool IsSingleConnectorSelected()
        {
            return BlockAddresses.Count == 0 && ConnectorIDs.Count == 1 && NoteIDs.Count == 0;
        }

        public bool IsSingleNoteSelected()
        {
            return BlockAddresses.Count == 0 && ConnectorIDs.Count == 0 && NoteIDs.Count == 1;
        }

        public bool HasAnyBlocks(Cells fceCells)
        {
            bool foundBlock = false;
            foreach (BlockAddress ba in BlockAddresses)
            {
                // Addresses that have no cell, or whose cell has no block, do not count as blocks.
                foundBlock |= (fceCells[ba] != null && fceCells[ba].Block != null);
            }
            return foundBlock;
        }
        public bool HasAnyNotes(Cells fceCells)
        {
            return (NoteIDs.Count > 0);
        }


        /// <summary>
        /// Returns the extent of cells necessary for the current selection.
        /// </summary>
        /// <param name="connectorList">Connector list to calculate connector positions in cells.</param>
        /// <param name="noteList">contains the layout rectangle in pixels</param>
        /// <returns></returns>
        public Rectangle GetExtent(FCEConnectorList connectorList, SortedList<int, Note> noteList)
        {
            // Bounds start inverted, so the first address seen sets them. With nothing selected
            // they stay inverted and the debug asserts fail.
            int top = int.MaxValue;
            int bottom = 0;
            int left = int.MaxValue;
            int right = 0;
            foreach (BlockAddress ba in BlockAddresses)
            {
                top = Math.Min(ba.Row, top);
                bottom = Math.Max(ba.Row, bottom);
                left = Math.Min(ba.Col, left);
                right = Math.Max(ba.Col, right);
            }
            foreach (int connectorID in ConnectorIDs)
            {
                FCEConnector fceConnector = connectorList[connectorID];
                // A selected connector widens the extent only when both of its end cells are
                // selected as well.
                if (BlockAddresses.Contains(fceConnector.StartCellAddress) &&
                    BlockAddresses.Contains(fceConnector.EndCellAddress))
                {
                    foreach (Segment segment in fceConnector)
                    {
                        top = Math.Min(segment.Start.Row, top);
                        bottom = Math.Max(segment.Start.Row, bottom);
                        left = Math.Min(segment.Start.Col, left);
                        right = Math.Max(segment.Start.Col, right);

                        top = Math.Min(segment.End.Row, top);
                        bottom = Math.Max(segment.End.Row, bottom);
                        left = Math.Min(segment.End.Col, left);
                        right = Math.Max(segment.End.Col, right);
                    }
                }
            }
            foreach (int noteID in NoteIDs)
            {
                Note note = noteList[noteID];
                {
                    top = Math.Min(note.Row, top);

                    // The note's pixel rectangle is turned into whole cells by truncating
                    // division, so a partly covered last cell is not counted.
                    int addressBottom = note.Row + (int)(note.LayoutRect.Bottom / DrawingMetrics.CellSize.Height);
                    bottom = Math.Max(addressBottom, bottom);

                    left = Math.Min(note.Col, left);

                    int addressRight = note.Col + (int)(note.LayoutRect.Right / DrawingMetrics.CellSize.Width);
                    right = Math.Max(addressRight, right);
                }
            }

            Debug.Assert(top >= 0, "top >= 0");
            Debug.Assert(bottom >= top, "bottom >= top");
            Debug.Assert(left >= 0, "left = 0");
            Debug.Assert(right >= left, "right >= left");
            // Width and height are differences of inclusive cell indexes, so a single selected
            // cell gives a rectangle of size 0 by 0.
            return new Rectangle(left, top, right - left, bottom - top);
        }

        public bool HasBlock(BlockAddress blockAddress)
        {
            return BlockAddresses.Contains(blockAddress);
        }

        public bool HasConnector(int connectorID)
        {
            return ConnectorIDs.Contains(connectorID);
        }

        public bool HasNote(int noteID)
        {
            return NoteIDs.Contains(noteID);
        }

    }

    /// <summary>
    /// stores a selection rectangle for physical cells
    /// </summary>
    sealed class PhysicalSelectionFrame
    {

        internal bool Defined;
        internal Point Start;
        internal Rectangle SelRect;

        public PhysicalSelectionFrame() : base()
        {
            // Start and SelRect are structs, so the frame starts out at origin 0,0 with an empty
            // rectangle and Defined set to false.
            Start.X = 0;
            Start.Y = 0;
            SelRect.X = 0;
            SelRect.Y = 0;
            SelRect.Width = 0;
            SelRect.Height = 0;
            Defined = false;

        }

    }

    /// <summary>
    /// stores a selection rectangle for virtual cells overlay
    /// </summary>
    sealed class VirtualSelectionFrame
    {

        internal Point Start;
        internal Rectangle Selection;

        public VirtualSelectionFrame() : base()
        {
            Start.X = 0;
            Start.Y = 0;
            Selection.X = 0;
            Selection.Y = 0;
            Selection.Width = 0;
            Selection.Height = 0;
        }


    }
}
