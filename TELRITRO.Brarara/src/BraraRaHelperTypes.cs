using System;
using System.Windows.Forms;
using System.Drawing;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	// a chart address and an anchor
	internal struct FlowChartPoint
	{
		public BlockAddress Address;
		public Anchors Anchor;

		public FlowChartPoint(BlockAddress address, Anchors anchor)
		{
			// Takes a new BlockAddress built from the argument instead of storing the one passed
			// in.
			Address = new BlockAddress(address);
			Anchor = anchor;
		}

		public override string ToString()
		{
			// App.DbgAnchorNames must hold an entry for every Anchor value, or this throws.
			return String.Format("{0}({1})", Address.ToString(),App.DbgAnchorNames[Anchor]);
		}
	}

	// helper struct for measuring 
	internal struct Measurement
	{
		public static Measurement NullRoute;
		public int Segments;
		public Directions Direction;
		/// <summary>
		/// The static constructor sets NullRoute before any member of Measurement is first used, so
		/// NoRoute always compares against -1.
		/// </summary>
		static Measurement()
		{
			NullRoute.Direction = 0;
			NullRoute.Segments = -1;
		}

		public Measurement(int newSegments, Directions newDirection)
		{
			Segments = newSegments;
			Direction = newDirection;
		}

		/// <summary>
		/// A route counts as missing only when Segments equals -1, the value set on NullRoute;
		/// Direction is not checked, so any Measurement built with -1 segments also reports no
		/// route.
		/// </summary>
		public bool NoRoute { get { return Segments == NullRoute.Segments; } }
	}

	 //do loop info for drawing labels on do blocks
	internal struct DoLoopInfo
	{
		public BlockAddress DoBlockAddress;
		public BlockAddress CompanionBlockAddress;
		
		// constructors

		public DoLoopInfo(BlockAddress newDoBlock, BlockAddress newLoopBlock)
		{
			DoBlockAddress = newDoBlock;
			CompanionBlockAddress = newLoopBlock;
		}
	}
	
	/// <summary>
	/// Being a struct, every assignment copies these fields, but ScrollTimer and LastMoveArg still
	/// point to the same objects.
	/// </summary>
	internal struct MouseInfo
	{
		// if true, the mouse is being dragged with the left or right button down
		public bool InMove;

		// if true, mouse is captured
		public bool Captured;
		
		// if true, mouse is inside a block
		public bool InsideBlock;

		// if true, mouse is outside the grid
		public bool OutsideGrid;

		// if true, the mouse is hovering over a cell that has a block in it
		public bool CellHasBlock;

		// the block note the mouse is in
		public int NoteNumber;

		// mouse position on the form
		public Point Position;

		// mouse position relative to cell origin
		public Point CellRelative;

		// current drag mode
		public ObjectDragModes DragMode;

		// the cell row and column containing the mouse
		public int Row, Col;

		// if dragging, the block being dragged
		public BlockAddress DragStart;

		// the anchor nearest the mouse's block relative position
		public Anchors Anchor;

		// the section of the link (head,body,tail) that the mouse is near
		public MouseSegments Segment;

		// the side being resized
		public Sides NoteResizeSide;

		// last mousemove event args, used for timer based freeze scrolling
		public MouseEventArgs LastMoveArg;

		// a timer for freeze scrolling
		public Timer ScrollTimer;
		
		// if true, the pointer is in a freeze scrolling zone
		public bool AutoScroll;

		// if auto scrolling is set, the direction to scroll
		public Sides ScrollZone;

		// if true, the mouse location is below the (upper left to lower right) diagonal
		public bool BelowDiagonal;
		public float VertLocation;
		public float HorzLocation;
		
		// the mouse block address
		public BlockAddress Address { get { return new BlockAddress(Row, Col); } }
	}
}
