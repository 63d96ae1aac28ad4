using AppUtilities;
using BusinessObjects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// A class to record spots in a chart where we could not place a connector.
    /// </summary>
    /// <remarks>
    /// Once we have determined that we cannot connect two blocks in a chart
    /// via any method, we record it here.
    /// </remarks>
    internal sealed class InCellRouteAround
    {
        /// <summary>
        /// This records one connector that could not be placed, together with the segments and the
        /// moveable pair involved.
        /// </summary>
        internal App.RouteList RouteAround;
        // Log the specific route that we are looking at.

        internal MoveableRouteTypes Type;
        // The type of route.

        internal List<Segment> Segments = new List<Segment>();
        // List of segments that should have been on the route.

        internal Segment Segment1 = null;
        // Segment that is moveable

        internal Segment Segment2 = null;
        // Segment that is being moved away from
        
        internal int ConnectorNumber = 0;
        // Spot in ConnectorSrcs() array of this else-blocked route.
        
        internal InCellRoutes OpenRoute = InCellRoutes.AllBlocked;
        // What routes were open?
        
    }


    //////////////////////////////////////////////////////////////////////
    // dragObject - Class to define the object being dragged by the mouse.
    //
    internal sealed class DragObject
    {

        public DragObject(FlowChartObjectTypes type, Point start, Size outlinesz)
        {
            Type = type;
            Start = start;
            Current = new Point(start.X, start.Y);
            OutLineSz = outlinesz;
        }

        internal FlowChartObjectTypes Type;		// Type of object being dragged
        internal int NoteNumber;		        // Only used for notes;
        internal Point Start;			        // Starting point of drag.
        internal Point Current;			        // Current point.
        internal Size OutLineSz;		        // Size of object outline
    }
    
    //////////////////////////////////////////////////////////////////////
    // detailedRoute - class to hold a complete route in the original and new representation.
    //
    /// <summary>
    /// Class and data structure supporting the detailed route finding methods.
    /// In addition to holding a a fully represented route, it also has a status
    /// flag to indicate how successful the route is and a number to support how
    /// it will appear in the array of possible routes.
    /// </summary>
    internal sealed class DetailedRoute
    {
        //! RouteNumber - The assigned number of this route in the list of possible routes array.
        public uint RouteNumber = 0;

        // Segments - Holds a variable number of segments (simple single lines with no bends) that form a full route
        // between two connection points on a flowchart.
        public List<Segment> Segments = new List<Segment>();

        // Status - Indicates the level of success that this route offers.
        public PathStatuses Status = PathStatuses.None;

        /*! ToString
         */
        public override string ToString()
        {
            // Segment directions are joined with commas, for example "Up,Right".
            if (Segments.Count == 0)
                return "Empty Route";

            StringBuilder s = new StringBuilder();

            for (int ix = 0; ix < Segments.Count; ++ix)
            {
                s.AppendFormat("{0}", Segments[ix].Direction.ToString());
                if (ix < Segments.Count - 1)
                    s.Append(",");
            }

            return s.ToString();
        }
    }

    //////////////////////////////////////////////////////////////////////
    // Cell
    //
    /// <summary>
    /// Class that holds all of the information for a single block and chart "piece" at a single flowchart Address.
    /// </summary>
    /// <remarks>
    /// MultiCell Blocks are only valid in the cell that is at the grid Address where they are declared.
    /// All other cells that are in the grid footprint of the MultiCell Block point back to this block's
    /// cell as their "root cell".
    /// </remarks>
    /// 
    internal sealed class Cell
    {
        /// <summary>
        /// These are bit flags, so a cell can be both a breakpoint and stopped.
        /// </summary>
        [Flags]
        public enum DebugStateFlags : byte
        {
            None = 0,
            Breakpoint = 0x01,
            Stopped = 0x02,
        }

        public Cell()
        {
            SharedCtor();

            Address = new BlockAddress(0, 0);
        }

        public Cell(int row, int col)
        {
            SharedCtor();

            Address = new BlockAddress(row, col);
        }

        public Cell(BlockAddress address)
        {
            SharedCtor();

            // The address is copied so the cell does not share the caller's instance.
            Address = new BlockAddress(address);
        }
        
        private void SharedCtor()
        {
            // A new cell counts as its own root until a multi-cell block points it at another
            // cell.
            IsRootCell = true;
            HotZone = Anchors.None;
            Segments = new List<Segment>();
            InsideText = new BlockTextList();
            OutsideText = new BlockTextList();
            Notes = new SortedList<int, List<BlockText>>();
        }

        ////////////////////////////////////////////////////////////////////////////////
        // Member Variables
        //! Address - The grid Address of this cell (Row/Col).
        public BlockAddress Address;

        //! Block - The Block that fits at this address, either as a single or as a MultiCell Block.
        public BlockBase Block;

        //! Segments - List of Segment that have been layed into this cell.
        public List<Segment> Segments;
        
        //! Verticals - A flag value that gives the nature and orientation of verticals that appear in this cell.
        public RungVerticals Verticals;

        //! Notes - Auxiliary text stored in the cell, sorted by line.
        public SortedList<int, List<BlockText>> Notes;

        //! InsideText - A fast array of prepared strings that represent the text inside the blocks, each with its
        //! proper location inside the string.
        public BlockTextList InsideText;

        //! OutsideText - Text that is placed on the Segment lines.
        public List<BlockText> OutsideText;

        public DebugStateFlags DebugState;

        //! RungRoot - If true, this block is a rung root for edit mode insert/delete rows.  A cell that "anchors"
        //! a rung can be moved up/down based on other rungs above and below it's rung.  To determine if a cell
        //! is movable on insert/delete row, need just test RungRoot.
        public bool RungRoot;

        //! IsRootCell - True if this cell is the root cell of its block.
        public bool IsRootCell;

        //! _RootCell - The root cell of the block when this cell is not the root.
        private Cell _RootCell;


        ////////////////////////////////////////////////////////////////////////////////
        // Member Methods
        //! Cell Anchor - The anchor that the mouse points to on any block.
        public Anchors HotZone;

        // gRow - Property returning the row Address of this cell.
        public int Row
        {
            get{ return Address.Row; }
            set{ Address.Row = value; }
        }

        // gCol - Property returning the col Address of this cell.
        public int Col
        {
            get{ return Address.Col; }
            set{ Address.Col = value; }
        }

        //! Empty - Returns true if there is no block and there are no notes, segments or verticals for this cell.
        public bool IsEmpty()
        {
            // Text and debug state are not checked here, so a cell with only text or a breakpoint
            // still counts as empty.
            return Block == null && Notes.Count == 0
                    && Segments.Count == 0 && Verticals == RungVerticals.None;
        }

        // RootCellAddress - This returns the grid address of the root of the block where this block is
        public BlockAddress RootCellAddress
        {
            get
            {
                // With no block there is no root, even when the cell holds segments or notes.
                if (Block == null)
                    return BlockAddress.None;
                else if (IsRootCell)
                    return Address;
                else
                    return _RootCell.Address;
            }
        }

        // RootCell - Property to return the cell of this flowchart component
        public Cell RootCell
        {
            get
            {
                if (Block == null)
                    return null;
                else if (IsRootCell)
                    return this;
                else
                    return _RootCell;   //! NOTE: there is an assumption by clients
                                        //! that if IsRoot = false, then _RootCell != 0.                   
            }

            set
            {
                // This does not change IsRootCell. The caller sets that flag separately.
                _RootCell = value;
            }
        }

        // RootBlock - Property to return the cell block of this flowchart component
        public BlockBase RootBlock
        {
            get
            {
                if (Block == null)
                    return null;
                else if (IsRootCell)
                    return Block;
                else
                    return _RootCell.Block;
            }
        }



        // ContainsFCEConnectorSourceBlock - Does this block contain the end source address of this connection.
        public bool ContainsFCEConnectorSourceBlock(FCEConnector fceConnector)
        {
            BlockAddress connectionSrcAddress = fceConnector.StartCellAddress;

            // This needs Block to be non-null because its Height is read below. The block covers
            // rows Row to Row+Height-1; for example, Row 4 and Height 3 cover rows 4 to 6.
            if (connectionSrcAddress == BlockAddress.None)
                return false;

            // Column doesn't match.
            if (connectionSrcAddress.Col != this.Col)
                return false;

            // Under Row of block.
            if (connectionSrcAddress.Row < this.Row)
                return false;

            // Above Row off block.
            if (connectionSrcAddress.Row > this.Row + this.Block.Height - 1)
                return false;

            // Address is in this block.
            return true;
        }

        // ContainsFCEConnectorDestBlock - Does this block contain the end destination address of this connection.
        public bool ContainsFCEConnectorDestBlock(FCEConnector fceConnector)
        {
            BlockAddress connectionDestAddress = fceConnector.EndCellAddress;

            // This has the same rule as the source test: same column and a row inside the block's
            // height.
            if (connectionDestAddress == BlockAddress.None)
                return false;

            // Column doesn't match.
            if (connectionDestAddress.Col != this.Col)
                return false;

            // Under Row of block.
            if (connectionDestAddress.Row < this.Row)
                return false;

            // Above Row off block.
            if (connectionDestAddress.Row > this.Row + this.Block.Height - 1)
                return false;

            // Address is in this block.
            return true;
        }

        // gHasVertical - Property to return true if this vertical is in this cell.
        public bool HasVertical(RungVerticals testVertical)
        {
            // Every flag in testVertical must be set. Passing None always returns true.
            return ((Verticals & testVertical) == testVertical);
        }

        // ClearEztVerticals - Clear verticals meant for EZTouch pretty printing.
        public void ClearEztVerticals()
        {
            // Only the four "ThatShouldBeGone" flags are cleared. The other verticals stay.
            Verticals &= ~(RungVerticals.LDThatShouldBeGone | RungVerticals.LAThatShouldBeGone | RungVerticals.RDThatShouldBeGone | RungVerticals.RAThatShouldBeGone);
        }

        // Clear - Reset the cell contents.
        public void Clear()
        {
            // Let root block become dereferenced.
            Block = null;

            // Clear segments..
            Segments.Clear(); 

            // Clear verticals.
            Verticals = RungVerticals.None;

            // Clear notes.
            Notes.Clear();

            // Clear inside text.
            InsideText.Clear();

            // Clear outside text.
            OutsideText.Clear();

            // Set default behavior for single cell connectivity allowance.
            HotZone = Anchors.None;

            // Set default behavior so the Cell is not marked for break or stop.
            DebugState = DebugStateFlags.None;

            // Mark cell NOT as a rung root.
            RungRoot = false;
        }


        public override string ToString()
        {
            StringBuilder s = new StringBuilder();

            s.AppendFormat("{0}:", Address.ToString());
            if (IsEmpty())
                s.Append(" Empty!");
            else
            {
                if (Block == null) 
                    s.Append(", No Block");
                else
                    s.AppendFormat(", UBID={0,-2} {1} Block[{2}]", 
                        Block.UBID,
                        Block.BlockName,
                        Row - Block.Row);

                s.AppendFormat(", {0} Segments, {1} Notes, ", Segments.Count, Notes.Count);

                if (HasVertical(RungVerticals.LeftAscending))
                    s.AppendFormat("Verts=[la|");
                else
                    s.AppendFormat("Verts=[--|");

                if (HasVertical(RungVerticals.LeftDescending))
                    s.AppendFormat("ld|");
                else
                    s.AppendFormat("--|");

                if (HasVertical(RungVerticals.RightAscending))
                    s.AppendFormat("ra|");
                else
                    s.AppendFormat("--|");

                if (HasVertical(RungVerticals.RightDescending))
                    s.AppendFormat("rd]");
                else
                    s.AppendFormat("--]");
            }

            return s.ToString();
        }

    }

    //////////////////////////////////////////////////////////////////////
    // Cells
    //
    /// <summary>
    /// Class that implements two dimensional array of Cell class data.
    /// </summary>
    /// <remarks>
    /// Doing this as a collection class allows us to make default pointer actions for Cells.
    /// </remarks>
    internal sealed class Cells
    {
         //! This constructor initialized the cells array.
        public Cells(int Rows, int Cols, ChartContainerControl FlowChartContainer)
        {
            _Cells = new Cell[Rows,Cols];

            // This will let us compare to the product limits and ask that the area be expanded when
            // we are at the edge in either the row or column.
            _FlowChartContainer = FlowChartContainer;
        }

        //! Access by block address; the address is clamped to the array bounds on read.
        public Cell this[BlockAddress address]
        {
            get
            {
                // Only the upper bound is clamped, so a row or column past the end reads the last
                // one. A negative index throws.
                return _Cells[
                    Math.Min(address.Row, _Cells.GetUpperBound(0)),
                    Math.Min(address.Col, _Cells.GetUpperBound(1))];
            }
            // Writes by address are not clamped, unlike reads.
            set{ _Cells[address.Row, address.Col] = value; }
        }

        public Cell this[int row, int col]
        {
            get
            {
                Debug.Assert(row >= _Cells.GetLowerBound(0), "row >= _Cells.GetLowerBound(0)");
                Debug.Assert(col >= _Cells.GetLowerBound(1), "col >= _Cells.GetLowerBound(1)");

                return _Cells[
                    Math.Min(row, _Cells.GetUpperBound(0)),
                    Math.Min(col, _Cells.GetUpperBound(1))];
            }

            set
            {
                Debug.Assert(row >= _Cells.GetLowerBound(0), "row >= _Cells.GetLowerBound(0)");
                Debug.Assert(col >= _Cells.GetLowerBound(1), "col >= _Cells.GetLowerBound(1)");

                // An index past the end writes to the edge cell rather than throwing.
                _Cells[Math.Min(row, _Cells.GetUpperBound(0)), Math.Min(col, _Cells.GetUpperBound(1))] = value;
            }
        }

        //! IsEmpty - Returns true if the cell pointer is nil
        public bool IsEmpty(BlockAddress address)
        {
            return IsEmpty(address.Row, address.Col);
        }

        public bool IsEmpty(int row, int col)
        {
            Debug.Assert(row <= App.Product.MaxRowIndex, "Row <= App.Product.MaxRowIndex");
            Debug.Assert(col <=App.Product.MaxColIndex, "Col <= App.Product.MaxColIndex");

            // If the cells Address is invalid, we can say it is empty by default.
            if (row > _Cells.GetUpperBound(0) || col > _Cells.GetUpperBound(1))
                return true;

            //! rules for network drawing cell empty:
            //! 1. If no block and no notes and no verticals and no segments.
            if (_Cells[row, col] == null)
                return true;

            return _Cells[row, col].IsEmpty() && _Cells[row, col].Notes.Count == 0
                && _Cells[row, col].Segments.Count == 0 && _Cells[row, col].Verticals == RungVerticals.None;
        }

        public bool ContainsBlock(BlockAddress address)
        {
            return ContainsBlock(address.Row, address.Col);
        }

        public bool ContainsBlock(int row, int col)
        {
            // Out-of-range addresses, including negative ones, report no block instead of
            // throwing.
            if (row > _Cells.GetUpperBound(0) || row < 0 || col > _Cells.GetUpperBound(1) || col < 0)
            {
                // If the cell Address is invalid, we can say it contains no block.
                return false;
            }

            return (_Cells[row, col] != null && _Cells[row, col].Block != null);
        }

        public bool ContainsRootBlock(BlockAddress address)
        {
            return ContainsRootBlock(address.Row, address.Col);
        }

        public bool ContainsRootBlock(int row, int col)
        {
            // Are there cells and is there at least one block at this address?
            if (!ContainsBlock(row, col))
                return false;
                
            // No point in remembering the root cell since we are already there.
            return _Cells[row, col].IsRootCell;
        }

        // ContainsSegments -- Does this cell have a Segment in it.
        public bool ContainsSegments(BlockAddress address)
        {
            return ContainsSegments(address.Row, address.Col);
        }

        public bool ContainsSegments(int row, int col)
        {
            // There is no bounds check here or in the note and vertical tests. The index must lie
            // inside the array.
            return (_Cells[row, col] != null && _Cells[row, col].Segments.Count > 0);
        }

        public bool ContainsNote(BlockAddress address)
        {
            return ContainsNote( address.Row, address.Col);
        }

        public bool ContainsNote(int row, int col)
        {
            return (_Cells[row, col] != null && _Cells[row, col].Notes.Count > 0);
        }

        public bool ContainsVerticals(BlockAddress address)
        {
            return ContainsVerticals(address.Row, address.Col);
        }

        public bool ContainsVerticals(int row, int col)
        {
            return (_Cells[row, col] != null && _Cells[row, col].Verticals != RungVerticals.None);
        }

        public bool ContainsVertical(BlockAddress address, RungVerticals vertical)
        {
            return ContainsVertical(address.Row, address.Col, vertical);
        }

        public bool ContainsVertical(int row, int col, RungVerticals vertical)
        {
            return (_Cells[row, col] != null && _Cells[row, col].HasVertical(vertical));
        }
        
        //! gCell - This gets the cell at this Row, Col.  If it is nil, we return back a new Cell object instead.
        public Cell GetCell(BlockAddress address)
        {
            return GetCell(address.Row, address.Col);
        }

        public Cell GetCell(int rowIndex, int colIndex)
        {
            Debug.Assert(rowIndex <= App.Product.MaxRowIndex, "row <= App.Product.MaxRowIndex");
            Debug.Assert(colIndex <= App.Product.MaxColIndex, "col <= App.Product.MaxColIndex");

            // Can we actually expand the cells array to cover this spot?
            int newRowSize = Math.Max(rowIndex + 1, _FlowChartContainer.NumberOfRows);
            int newColSize = Math.Max(colIndex + 1, _FlowChartContainer.NumberOfCols);

            if (newRowSize > _FlowChartContainer.NumberOfRows || newColSize > _FlowChartContainer.NumberOfCols)
            {
                // Null means the spot lies beyond the product limits.
                if (!ExpandArray(newRowSize, newColSize))
                    return null;
            }

            // Cells are created lazily, on first request.
            if (_Cells[rowIndex, colIndex] == null)
                _Cells[rowIndex, colIndex] = new Cell(rowIndex, colIndex);

            return _Cells[rowIndex, colIndex];
        }

        // ResizeArray - Expand or squish the array down to the desired size.
        public void ResizeArray(int newRowSize, int newColSize)
        {
            Debug.Assert(newRowSize <= App.Product.MaxNumberRows, "newRowSize <= App.Product.MaxNumberRows");
            Debug.Assert(newColSize <= App.Product.MaxNumberCols, "newColSize <= App.Product.MaxNumberCols");

            // Make sure we are not going outside of the product bounds.
            if (newRowSize > App.Product.MaxNumberRows || newColSize > App.Product.MaxNumberCols)
                throw new Exception("Cells.ResizeArray: Attempt to expand Cells array beyond product limits.");

            // Only the overlap of the old and new sizes is copied, so shrinking drops cells
            // outside the new bounds. The loops trust the container's counts to match the current
            // array.
            Cell[,] oldCells = new Cell[newRowSize,newColSize];

            // Copy the existing cells into a temp spot.
            for (int ix = 0; ix < _FlowChartContainer.NumberOfRows && ix < newRowSize; ++ix)
            {
                for (int jx = 0; jx < _FlowChartContainer.NumberOfCols && jx < newColSize; ++jx)
                    oldCells[ix, jx] = _Cells[ix, jx];
            }

            _Cells = new Cell[newRowSize, newColSize];

            for (int ix = 0; ix < newRowSize; ++ix)
            {
                for (int jx = 0; jx < newColSize; ++jx)
                    _Cells[ix, jx] = oldCells[ix, jx];
            }

            // The panel size is set after the array is replaced, so the container's counts match
            // the new array.
            _FlowChartContainer.SetPanelSize(newRowSize, newColSize);
        }

        // Expand the _Cells array to account for a Cell at this location.
        public bool ExpandArray(int newRowSize, int newColSize)
        {
            // Make sure we are not going outside of the product bounds.
            if (newRowSize > App.Product.MaxNumberRows || newColSize > App.Product.MaxNumberCols)
                return false;
            
            // This never shrinks. If both sizes already fit, the array is left as it is.
            if  (newRowSize <= _FlowChartContainer.NumberOfRows && newColSize <= _FlowChartContainer.NumberOfCols)
                return true;

            Cell[,] oldCells = new Cell[newRowSize, newColSize];

            // Copy the existing cells into a temp spot.
            for (int ix=0; ix < _FlowChartContainer.NumberOfRows; ++ix)
            {
                for (int jx=0; jx < _FlowChartContainer.NumberOfCols; ++jx)
                    oldCells[ix, jx] = _Cells[ix, jx];
            }

            // The cells keep their indices, and the new slots stay null until GetCell fills them.
            _Cells = oldCells;
            _FlowChartContainer.SetPanelSize(newRowSize, newColSize);
            return true;
        }

        // This is used for INCLUDE paste, network drawing can paste a smaller area into a larger.
        public bool ValidateSize(int rows, int cols)
        {
            // The upper bounds are compared with size minus one, so a 10 by 8 array matches only
            // (10, 8).
            return (_Cells.GetUpperBound(0) == rows - 1 && _Cells.GetUpperBound(1) == cols - 1);
        }

        // ClearAllEztVerticals - clear verticals meant for EZTouch pretty printing.
        public void ClearAllEztVerticals()
        {
            // This walks the container's row and column counts, so they have to match the array
            // size.
            for (int ix = 0; ix < _FlowChartContainer.NumberOfRows; ++ix)
                for (int jx = 0; jx < _FlowChartContainer.NumberOfCols; ++jx)
                    if (_Cells[ix, jx] != null)
                        _Cells[ix, jx].ClearEztVerticals();
        }

        // --------------------
        // Member Variables
        // --------------------

        // Copy of the flowchart panel information for display sizing.
        private ChartContainerControl _FlowChartContainer = null;

        // Cells array of which loci are valid in this array.
        internal Cell[,] _Cells = null;
    }

} // close brarara namespace.
