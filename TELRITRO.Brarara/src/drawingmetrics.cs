/*
 * Computes, once and in its static constructor, the fixed geometry of one 370-by-300 diagram cell
 * and the block drawn inside it. That geometry covers square, call, diamond and rounded enable
 * block outlines, their shrunken outline-mode (_3D) copies, arrows, connectors, loop-back paths,
 * rung, contact and coil shapes, and the rectangles and arcs used for hit testing. Nearly every
 * value derives from BlockRect (33,33,234,234) and BlockCenter (150,150), so the constructor's
 * statement order matters. A static readonly field read before its assignment still holds its
 * default. The enable block fields stay mutable and CalculateEnableBlockMetrics rewrites them; the
 * constructor calls it twice and then copies the fitted result into readonly Oval…_3D fields.
 * ScalePoint and ScaleRect shrink toward the block's lower-left corner, OffsetPoint and OffsetRect
 * shift by Offset3D, and LineF is a two-point segment.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// DrawingMetrics is a "poor man's autolayout" class that is a work-in-progress.
	/// The idea is to come up with an approach for the proper sizing/containment
	/// behaviors when editing/rendering the Brarara diagram, and implement a framework
	/// to support such behaviors.
	/// 
	/// Geometric primitives are the building blocks of the Brarara diagram.  
	/// </summary>
	internal static class DrawingMetrics
	{
		/// <summary>
		/// The block sits at (33,33) with size 234, so its right and bottom edges are at 267, which
		/// BlockBottomY repeats. BlockCenter (150,150) is the block's center, not CellCenter
		/// (185,150), and the 103 units right of the block hold connectors and loop-backs.
		/// </summary>
		public static readonly SizeF	CellSize;
		public static readonly PointF	CellCenter;
		public static readonly RectangleF BlockRect;
		public static readonly PointF	BlockCenter;
		public static readonly float	BlockBottomY;
		public static readonly float	BlockOutsideTextStartX;
		public static readonly float	BlockExprTextWidth;
		public static readonly float	BlockDescTextWidth;

		// Geometry for outline mode.
		public static readonly float Scale3D;				// outline mode scale
		/// <summary>
		/// Derived as (23.4, -23.4): a tenth of the block's width to the right and a tenth of its
		/// height upward. A point shrunk by ScalePoint and then shifted by this offset keeps the
		/// block's upper-right corner fixed. The scaled block spans x 33 to 243.6 and y 56.4 to
		/// 267, and after the shift it spans x 56.4 to 267 and y 33 to 243.6.
		/// </summary>
		public static readonly PointF Offset3D;

		// Geometry for enable block rounded dimensions.
		public static float EnableInnerWidth;				// inner width of an enable block.
		public static float EnableInnerHeight;				// inner height of an enable block.
		public static SizeF	EnableCornerSize;				// rounded corner dimensions for
															// an enable block.
		public static PointF EnableTopStart;				// top starting point.
		public static PointF EnableRightSideTop;			// right side end point.
		public static PointF EnableBottomLeft;				// bottom left starting point.
		public static PointF EnableLeftSideTop;				// left side top end point.
		public static float	EnableCornerSweepAngle;			// dimensions for an enable
		public static RectangleF EnableUpperLeftArc;		// block's rounded corner segment
		public static float	EnableUpperLeftStartAngle;
		public static RectangleF EnableUpperRightArc;
		public static float	EnableUpperRightStartAngle;
		public static RectangleF EnableLowerRightArc;
		public static float	EnableLowerRightStartAngle;
		public static RectangleF EnableLowerLeftArc;
		public static float	EnableLowerLeftStartAngle;
		public static PointF EnableConnectorStart;			// connector start point for
															// both normal and 3D views
		public static float EnableConnectorNullConnectionLength;
		public static float EnableConnectorConnectionLength;
		public static float	EnableExprTextWidth;			// runtime text width
		public static RectangleF EnableBottomHotSpotTest;	// hit test rect for the
															// bottom hot spot
		public static RectangleF EnableBottomHotSpotArc;	// arc's rect when tested
		public static float	EnableBottomHotSpotStartAngle;
		public static float EnableBottomHotSpotSweepAngle;


		/// <summary>
		/// The block number offsets (264, 33) sit just inside BlockRect's top-right corner
		/// (267,33); both Y offsets hold the same 33.
		/// </summary>
		public static readonly float BlockNumberOffsetX;
		public static readonly float BlockNumberOffsetY;
		public static readonly float BlockNumberOffsetY2D;

		/// <summary>
		/// The out connector leaves the middle of the block's bottom edge at (150,267). Its
		/// block-number point is (154,266) and its wait-one-scan point is (90,266), 60 units to the
		/// left.
		/// </summary>
		public static readonly PointF OutConnectorStart;
		public static readonly float OutConnectorNullConnectionLength;
		public static readonly float OutConnectorConnectionLength;
		public static readonly float OutConnectorIPLExtension;
		public static readonly PointF OutConnectorBlockNumber;
		public static readonly PointF OutConnectorWaitOneScan;

		/// <summary>
		/// The right connector leaves the middle of the block's right edge at (267,150). With the
		/// lengths below it reaches x 330 without a connection and x 347 with one, both inside the
		/// 370-wide cell; its label points sit 13 units to the right of the start.
		/// </summary>
		public static readonly PointF RightConnectorStart;
		public static readonly float RightConnectorConnectionLength;
		public static readonly float RightConnectorNoConnectionLength;
		public static readonly PointF RightConnectorBlockNumber;
		public static readonly PointF RightConnectorWaitOneScan;

		/// <summary>
		/// These start at (267,285), on the block's right edge line but at the height of the bottom
		/// anchor row (cell height minus 15). The label is at (280,285) and the wait-one-scan point
		/// at (280,265).
		/// </summary>
		public static readonly PointF BottomRightConnectorStart;
		public static readonly PointF BottomRightConnectorBlockNumber;
		public static readonly PointF BottomRightConnectorWaitOneScan;
		public static readonly float  RightConnectorLoopBackLength;
		public static readonly PointF RightConnectorLoopBackArrowPoint;
		
		/// <summary>
		/// LoopBack and PermanentLoopBackLine both route from the right side of the block, up to y
		/// 20 and back left to the block's center column above the top edge. LoopBack is a point
		/// list; PermanentLoopBackLine holds separate LineF segments plus two arrowhead strokes.
		/// </summary>
		public static readonly PointF[] LoopBack;
		public static readonly float PermanentLoopBackLength;
		public static readonly PointF PermanentLoopBackArrowPoint;
		public static readonly LineF[] PermanentLoopBackLine;
		/// <summary>
		/// The call block side lines run through the full block height at x 53 (20 in from the left
		/// edge) and x 244 (23 in from the right edge).
		/// </summary>
		public static readonly PointF CallBlockLeftStart;
		public static readonly PointF CallBlockLeftEnd;
		public static readonly PointF CallBlockRightStart;
		public static readonly PointF CallBlockRightEnd;

		/// <summary>
		/// These fields trace the diamond around its outline, clockwise from the top point
		/// (150,33), as straight lines and 70-by-70 corner arcs. The left and right points are
		/// flattened into short vertical edges on x 33 and x 267; the bottom point is (150,267).
		/// </summary>
		public static readonly PointF DiamondRightTopStart;
		public static readonly PointF DiamondRightTopEnd;
		public static readonly RectangleF DiamondUpperRightCornerArc;
		public static readonly float DiamondUpperRightCornerStartAngle;
		public static readonly float DiamondUpperRightCornerSweepAngle;
		public static readonly PointF DiamondRightSideStart;
		public static readonly PointF DiamondRightSideEnd;
		public static readonly RectangleF DiamondLowerRightCornerArc;
		public static readonly float DiamondLowerRightCornerStartAngle;
		public static readonly float DiamondLowerRightCornerSweepAngle;
		public static readonly PointF DiamondRightBottomStart;
		public static readonly PointF DiamondRightBottomEnd;
		public static readonly PointF DiamondLeftBottomStart;
		public static readonly PointF DiamondLeftBottomEnd;
		public static readonly RectangleF DiamondLowerLeftCornerArc;
		public static readonly float DiamondLowerLeftCornerStartAngle;
		public static readonly float DiamondLowerLeftCornerSweepAngle;
		public static readonly PointF DiamondLeftSideStart;
		public static readonly PointF DiamondLeftSideEnd;
		public static readonly RectangleF DiamondUpperLeftCornerArc;
		public static readonly float DiamondUpperLeftCornerStartAngle;
		public static readonly float DiamondUpperLeftCornerSweepAngle;
		public static readonly PointF DiamondLeftTopStart;
		public static readonly PointF DiamondLeftTopEnd;
		/// <summary>
		/// This 130-by-130 circle has its center at (262,282). GDI+ angles run clockwise from the
		/// positive x axis with y pointing down, so starting at 90 and sweeping 180 draws the
		/// circle's left half, which reaches y 347, below the cell's bottom at 300.
		/// </summary>
		public static readonly RectangleF DiamondBlockBottomRightSideArc;
		public static readonly float DiamondBlockBottomRightSideStartAngle;
		public static readonly float DiamondBlockBottomRightSideSweepAngle;

		// 3D diamond block metrics.

		public static readonly PointF DiamondRightTopStart_3D;
		/// <summary>
		/// The _3D diamond values are the 2D ones passed through ScalePoint and ScaleRect with
		/// Scale3D. They carry no Offset3D shift; OffsetPoint and OffsetRect add it.
		/// </summary>
		public static readonly PointF DiamondRightTopEnd_3D;
		public static readonly RectangleF DiamondUpperRightCornerArc_3D;
		public static readonly PointF DiamondRightSideStart_3D;
		public static readonly PointF DiamondRightSideEnd_3D;
		public static readonly RectangleF DiamondLowerRightCornerArc_3D;
		public static readonly PointF DiamondRightBottomStart_3D;
		public static readonly PointF DiamondRightBottomEnd_3D;
		public static readonly PointF DiamondLeftBottomStart_3D;
		public static readonly PointF DiamondLeftBottomEnd_3D;
		public static readonly RectangleF DiamondLowerLeftCornerArc_3D;
		public static readonly PointF DiamondLeftSideStart_3D;
		public static readonly PointF DiamondLeftSideEnd_3D;
		public static readonly RectangleF DiamondUpperLeftCornerArc_3D;
		public static readonly PointF DiamondLeftTopStart_3D;
		public static readonly PointF DiamondLeftTopEnd_3D;
		/// <summary>
		/// The reverse pairs cover the same arcs as the forward angles, but from the far end back.
		/// 362 with -60 spans 302 to 362 like 302 with +60, and 410 with -60 spans 350 to 410.
		/// </summary>
		public static readonly float DiamondUpperRightCornerReverseStartAngle;
		public static readonly float DiamondUpperRightCornerReverseSweepAngle;
		public static readonly float DiamondLowerRightCornerReverseStartAngle;
		public static readonly float DiamondLowerRightCornerReverseSweepAngle;

		/// <summary>
		/// These resolve to a text box at (82,80), 135 wide and 139 high (half the block height
		/// plus 22), so it ends at (217,219). The title box starts at (40,75), and the top and
		/// bottom text anchors are (140,53) and (140,237), just inside the top and bottom points.
		/// </summary>
		public static readonly PointF DiamondTextRectStart;
		public static readonly PointF DiamondTitleRectStart;
		public static readonly SizeF  DiamondTextRectSize;
		public static readonly PointF DiamondTopText;
		public static readonly PointF DiamondBottomText;
		public static readonly PointF DiamondFirstOprStart;
		public static readonly float DiamondFirstOprWidth;
		public static readonly float DiamondFirstOprHeight;
		public static readonly float DiamondSecondOprWidth;

		// 3D enable block metrics.

		public static readonly float OvalInnerWidth_3D;
		/// <summary>
		/// The Oval…_3D fields are a readonly copy of the enable geometry taken right after the
		/// constructor's fitted CalculateEnableBlockMetrics call. Later calls to that method leave
		/// them as they are, and OvalInnerHeight_3D stays 0 whatever text height is used.
		/// </summary>
		public static readonly float OvalInnerHeight_3D;
		public static readonly SizeF OvalCornerSize_3D;
		public static readonly float OvalCornerSweepAngle_3D;
		public static readonly RectangleF OvalUpperLeftArc_3D;
		public static readonly float OvalUpperLeftStartAngle_3D;
		public static readonly RectangleF OvalUpperRightArc_3D;
		public static readonly float OvalUpperRightStartAngle_3D;
		public static readonly RectangleF OvalLowerRightArc_3D;
		public static readonly float OvalLowerRightStartAngle_3D;
		public static readonly RectangleF OvalLowerLeftArc_3D;
		public static readonly float OvalLowerLeftStartAngle_3D;
		public static readonly PointF OvalTopStart_3D;
		public static readonly PointF OvalTopEnd_3D;
		public static readonly PointF OvalBottomStart_3D;
		public static readonly PointF OvalBottomEnd_3D;
		public static readonly PointF OvalLeftSlantStart_3D;
		public static readonly PointF OvalRightSlantStart_3D;
		public static readonly PointF OvalConnectorStart_3D;
		public static readonly float OvalConnectorNullConnectionLength_3D;
		public static readonly float OvalConnectorConnectionLength_3D;
		public static readonly float OvalExprTextWidth_3D;
		public static readonly RectangleF OvalBottomHotSpotTest_3D;
		public static readonly RectangleF OvalBottomHotSpotArc_3D;
		public static readonly float OvalBottomHotSpotStartAngle_3D;
		public static readonly float OvalBottomHotSpotSweepAngle_3D;

		// Common metrics.

		public static readonly PointF ArrowRightSideTop;
		/// <summary>
		/// The arrow points outline a downward-pointing block arrow centered on BlockCenter. The
		/// shaft runs between x 102.264 and 197.736 from y 50.55 to 169.89, the flanges spread to x
		/// 42.594 and 257.406, and the tip is at (150,249.45).
		/// </summary>
		public static readonly PointF ArrowRightSideBottom;
		public static readonly PointF ArrowRightFlangeEnd;
		public static readonly PointF ArrowBottomPoint;
		public static readonly PointF ArrowLeftFlangeEnd;
		public static readonly PointF ArrowLeftSideBottom;
		public static readonly PointF ArrowLeftSideTop;

		/// <summary>
		/// Each handle point is the top-left corner of an 8-by-8 square, set 4 up and 4 left of one
		/// edge midpoint of BlockRect. That centers the square on the midpoint.
		/// </summary>
		public static readonly SizeF SelectionHandleSize;
		public static readonly PointF SelectionHandleTop;
		public static readonly PointF SelectionHandleRight;
		public static readonly PointF SelectionHandleBottom;
		public static readonly PointF SelectionHandleLeft;

		/// <summary>
		/// Each hot spot is a bounding rectangle plus GDI+ start and sweep angles in degrees,
		/// measured clockwise from the positive x axis with y down, so 90 points straight down. The
		/// 130-by-130 circles are centered at or within a few units of a block edge midpoint.
		/// </summary>
		public static readonly RectangleF SquareBlockTopHotSpotArc;
		public static readonly float SquareBlockTopHotSpotStartAngle;
		public static readonly float SquareBlockTopHotSpotSweepAngle;
		public static readonly PointF DiamondTopHotSpotLeftSideStart;
		public static readonly PointF DiamondTopHotSpotLeftSideEnd;
		public static readonly PointF DiamondTopHotSpotRightSideEnd;
		public static readonly RectangleF DiamondTopHotSpotArc;
		public static readonly float DiamondTopHotSpotStartAngle;
		public static readonly float DiamondTopHotSpotSweepAngle;

		public static readonly RectangleF SquareBlockBottomHotSpotArc;
		public static readonly float SquareBlockBottomHotSpotStartAngle;
		public static readonly float SquareBlockBottomHotSpotSweepAngle;
		public static readonly PointF DiamondBottomHotSpotLeftSideStart;
		public static readonly PointF DiamondBottomHotSpotLeftSideEnd;
		public static readonly PointF DiamondBottomHotSpotRightSideStart;
		public static readonly PointF DiamondBottomHotSpotRightSideEnd;
		public static readonly RectangleF DiamondBottomHotSpotArc;
		public static readonly float DiamondBottomHotSpotStartAngle;
		public static readonly float DiamondBottomHotSpotSweepAngle;

		public static readonly RectangleF DiamondRightHotSpotLeftArc;
		public static readonly float DiamondRightHotSpotLeftArcStartAngle;
		public static readonly float DiamondRightHotSpotLeftArcSweepAngle;
		public static readonly float DiamondRightHotSpotLeftArcStartAngleMultiHigh;
		public static readonly float DiamondRightHotSpotLeftArcSweepAngleMultiHigh;
		public static readonly PointF DiamondRightHotSpotUpperLeftStart;
		public static readonly PointF DiamondRightHotSpotUpperLeftEnd;
		public static readonly RectangleF DiamondRightHotSpotRightTopArc;
		public static readonly float DiamondRightHotSpotRightTopArcStartAngle;
		public static readonly float DiamondRightHotSpotRightTopArcSweepAngle;
		public static readonly PointF DiamondRightHotSpotLowerLeftStart;
		public static readonly PointF DiamondRightHotSpotLowerLeftEnd;
		public static readonly RectangleF DiamondRightHotSpotLeftTopArc;
		public static readonly float DiamondRightHotSpotLeftTopArcStartAngle;
		public static readonly float DiamondRightHotSpotLeftTopArcSweepAngle;

		public static readonly RectangleF SquareBlockLeftHotSpotStartArc;
		public static readonly float SquareBlockLeftHotSpotArcStartAngle;
		public static readonly float SquareBlockLeftHotSpotArcSweepAngle;
		public static readonly RectangleF DiamondLeftHotSpotLeftArc;
		public static readonly float DiamondLeftHotSpotLeftArcStartAngle;
		public static readonly float DiamondLeftHotSpotLeftArcStartAngleMultiHigh;
		public static readonly float DiamondLeftHotSpotLeftArcSweepAngle;
		public static readonly float DiamondLeftHotSpotLeftArcSweepAngleMultiHigh;
		public static readonly PointF DiamondLeftHotSpotUpperLeftStart;
		public static readonly PointF DiamondLeftHotSpotUpperLeftEnd;
		public static readonly RectangleF DiamondLeftHotSpotRightTopArc;
		public static readonly float DiamondLeftHotSpotRightTopArcStartAngle;
		public static readonly float DiamondLeftHotSpotRightTopArcSweepAngle;
		public static readonly PointF DiamondLeftHotSpotLowerLeftStart;
		public static readonly PointF DiamondLeftHotSpotLowerLeftEnd;
		public static readonly PointF DiamondLeftHotSpotLowerLeftEndMultiHigh;
		public static readonly RectangleF DiamondLeftHotSpotLeftTopArc;
		public static readonly float DiamondLeftHotSpotLeftTopArcStartAngle;
		public static readonly float DiamondLeftHotSpotLeftTopArcSweepAngle;

		// Four side metrics.
		public static readonly RectangleF BlockTop;
		/// <summary>
		/// The side areas are strips along each block edge, 50 in from the corners; the constructor
		/// gives their numbers.
		/// </summary>
		public static readonly RectangleF BlockRightSide;
		public static readonly RectangleF BlockBottom;

		/// <summary>
		/// Anchor areas are a 3-by-3 grid of 123-by-100 rectangles laid over the cell.
		/// </summary>
		public static readonly RectangleF AnchorTopLeft;
		public static readonly RectangleF AnchorTopCenter;
		public static readonly RectangleF AnchorTopRight;
		public static readonly RectangleF AnchorLeft;
		public static readonly RectangleF AnchorCenter;
		public static readonly RectangleF AnchorRight;
		public static readonly RectangleF AnchorBottomLeft;
		public static readonly RectangleF AnchorBottomCenter;
		public static readonly RectangleF AnchorBottomRight;
		public static readonly RectangleF BlockLeftSide;
		public static readonly RectangleF BlockBottomRightSide;

		// Segments for hit testing.
		public static readonly RectangleF Segment_TopLeft_TopCenter;
		/// <summary>
		/// The segment rectangles are 14-unit-wide bands centered on lines between anchor points.
		/// </summary>
		public static readonly RectangleF Segment_TopCenter_TopRight;
		public static readonly RectangleF Segment_Left_Center;
		public static readonly RectangleF Segment_Center_Right;
		public static readonly RectangleF Segment_BottomLeft_BottomCenter;
		public static readonly RectangleF Segment_BottomCenter_BottomRight;
		public static readonly RectangleF Segment_TopLeft_Left;
		public static readonly RectangleF Segment_Left_BottomLeft;
		public static readonly RectangleF Segment_TopCenter_Center;
		public static readonly RectangleF Segment_Center_BottomCenter;
		public static readonly RectangleF Segment_TopRight_Right;
		public static readonly RectangleF Segment_Right_BottomRight;
		public static readonly RectangleF Segment_BlockBottom_Bottom;
		public static readonly RectangleF Segment_BlockTop_Top;
		public static readonly RectangleF Segment_BlockRightSide_Right;
		/// <summary>
		/// Static field initializers run before the static constructor body, so this array already
		/// exists when the constructor fills its three entries.
		/// </summary>
		public static readonly RectangleF[] Segment_LoopBack = new RectangleF[3];

		public static readonly float InterCellLineLength;
		public static readonly SizeF HopOverArcSize;
		public static readonly SizeF CornerArcSize;
		public static readonly float ArrowDistance;
		public static readonly float ArrowOffsetX;
		public static readonly float ArrowOffsetY;
		public static readonly float LineEndOffset;

		public static readonly PointF[] AnchorPoints;
		public static readonly RectangleF[] AnchorSquares;

		public static readonly float HopOverOffset;

		public static readonly RectangleF InsideBlock;
		public static readonly RectangleF InsideRootBlock;
		public static readonly RectangleF InsideMiddleBlock;
		public static readonly RectangleF InsideBottomBlock;

		/// <summary>
		/// NoteOffset is an integer Point (19,14), unlike the float metrics around it.
		/// </summary>
		public static readonly Point NoteOffset;

		public static readonly PointF PowerRail_Top;
		public static readonly PointF PowerRail_Bottom;
		public static readonly PointF RungElement_Left;
		public static readonly PointF RungElement_Right;
		public static readonly PointF Rung_LeftVerticalTop;
		public static readonly PointF Rung_LeftVerticalBot;
		public static readonly PointF Rung_RightVerticalTop;
		public static readonly PointF Rung_RightVerticalBot;

		public static readonly float Contact_Width;
		public static readonly float Contact_Height;
		public static readonly RectangleF ContactRect;
		public static readonly PointF Contact_Center;
		public static readonly PointF Contact_NC_Start;
		public static readonly PointF Contact_NC_End;

		public static readonly RectangleF CoilRect;
		public static readonly float Coil_SweepAngle;

		/// <summary>
		/// SquareCoilRect is an integer Rectangle, so its position is truncated from the float cell
		/// center.
		/// </summary>
		public static readonly Rectangle SquareCoilRect;

		public static readonly RectangleF NoOpRect;

		static DrawingMetrics()
		{
			// CellCenter becomes (185,150). Every later statement reads only fields assigned above
			// it; moving a line earlier would make it read a default of zero.
			CellSize = new SizeF(370,300);
			CellCenter = new PointF(CellSize.Width/2.0F,CellSize.Height/2.0F);
			BlockRect = new RectangleF(33,33,234,234);
			BlockCenter = new PointF(150,150);
			BlockBottomY = 267;
			BlockOutsideTextStartX = 270;
			// Gives 262, wider than the 232 description width.
			BlockExprTextWidth = 235.0F + 27.0F;
			BlockDescTextWidth = 232.0F;

			Scale3D = 0.9F;
			// This reads Scale3D and BlockRect, so both must be assigned first: 234 times 0.1
			// gives 23.4 to the right and 23.4 up.
			Offset3D = new PointF(BlockRect.Width * (1.0F - Scale3D), -BlockRect.Height * (1.0F - Scale3D));

			// Out connector point for "Normal" enable. The out connector metrics come before the
			// first CalculateEnableBlockMetrics call: it and the oval connector lengths below read them.
			OutConnectorStart = new PointF(BlockRect.Left + BlockRect.Width/2.0F, BlockRect.Bottom);

			// Geometry for out connectors ...
			OutConnectorIPLExtension = 9;		// ipl/message exchange box extension.
			OutConnectorNullConnectionLength = 10;

			// With OutConnectorStart at (150,267), the block-number point lands at (154,266).
			OutConnectorBlockNumber = new PointF(OutConnectorStart.X + 4, BlockRect.Bottom - 1);	// +4, -1 not clear.

			// NOTE: OutConnectorConnectionLength is combined with OutConnectorIPLExtension
			OutConnectorConnectionLength = OutConnectorNullConnectionLength + OutConnectorIPLExtension;

			// Resolves to (90,266).
			OutConnectorWaitOneScan = new PointF(OutConnectorStart.X - 60, OutConnectorStart.Y-1);	// why -1?

			// CalculateEnableBlockMetrics never writes EnableExprTextWidth, so this one assignment
			// is its value: 232.
			EnableExprTextWidth	= BlockDescTextWidth; 

			// Calculate metrics for the default enable block geometry.
			CalculateEnableBlockMetrics(0.0F, false);

			// The default enable call above (text height 0, not fitted) gives inner height 234 -
			// 90 = 144 and top 33, so the enable outline fills BlockRect from y 33 to 267. The
			// fitted call further down replaces all those enable values.
			BlockNumberOffsetX = 264;
			BlockNumberOffsetY = 33;
			BlockNumberOffsetY2D = 33;

			// Geometry for call blocks.
			CallBlockLeftStart = new PointF(BlockRect.X + 20.0F, BlockRect.Y);
			// The left line is (53,33) to (53,267).
			CallBlockLeftEnd = new PointF(BlockRect.X + 20.0F, BlockRect.Bottom);

			CallBlockRightStart = new PointF(BlockRect.Right - 23.0F, BlockRect.Y);
			// The right line is (244,33) to (244,267).
			CallBlockRightEnd = new PointF(BlockRect.Right - 23.0F, BlockRect.Bottom);

			// Rounded corner dimensions for a diamond block.
			SizeF diamondCornerSize = new SizeF(70.0F, 70.0F);

			// Geometry for diamond upper right corner segment.
			DiamondRightTopStart = new PointF(BlockCenter.X, BlockRect.Y);
			// The upper right edge runs from the top point (150,33) to (252,106).
			DiamondRightTopEnd = new PointF(BlockRect.Right - 15.0F, BlockRect.Y + 73.0F);
			DiamondUpperRightCornerArc = new RectangleF(new PointF(BlockRect.Right - diamondCornerSize.Width, BlockRect.Y + 67.0F), diamondCornerSize);
			// The upper-right corner arc spans 302 to 362 degrees (2 past zero), bending from the
			// upper right edge onto the flat right edge.
			DiamondUpperRightCornerStartAngle = 302;
			DiamondUpperRightCornerSweepAngle = 60;

			// Geometry for diamond right corner segment.
			DiamondRightSideStart = new PointF(BlockRect.Right, BlockRect.Y + 102.0F);
			// The flat right edge is (267,135) to (267,162).
			DiamondRightSideEnd = new PointF(BlockRect.Right, BlockRect.Y + 129.0F);

			// Geometry for diamond lower right corner segment.
			DiamondLowerRightCornerArc = new RectangleF(new PointF(BlockRect.Right - diamondCornerSize.Width, BlockRect.Y + 99.0F), diamondCornerSize);
			DiamondLowerRightCornerStartAngle = 350;
			// The lower-right corner arc spans 350 to 410 degrees (50 past zero).
			DiamondLowerRightCornerSweepAngle = 60;

			// Geometry for diamond right bottom segment.
			DiamondRightBottomStart = new PointF(BlockRect.Right - 12.0F, BlockRect.Y + 160.0F);
			DiamondRightBottomEnd = new PointF(BlockCenter.X, BlockRect.Y + BlockRect.Height);
			// LeftBottomStart is the same point as RightBottomEnd, so both lower edges meet at the
			// bottom point (150,267) and run out to (255,193) and (45,193).
			DiamondLeftBottomStart = DiamondRightBottomEnd;
			DiamondLeftBottomEnd = new PointF(BlockRect.X + 12.0F, BlockRect.Y + 160.0F);

			// Geometry for diamond lower left corner segment.
			DiamondLowerLeftCornerArc = new RectangleF(new PointF(BlockRect.X, BlockRect.Y + 99.0F), diamondCornerSize);
			// -358 + 120 = -238, the same direction as 122 degrees; with the 60 sweep the
			// lower-left corner arc spans 122 to 182.
			DiamondLowerLeftCornerStartAngle = -358+120;
			DiamondLowerLeftCornerSweepAngle = 60;

			// Geometry for diamond left side segment.
			DiamondLeftSideStart = new PointF(BlockRect.X, BlockRect.Y + 102.0F);
			DiamondLeftSideEnd = new PointF(BlockRect.X, BlockRect.Y + 133.0F);

			// Geometry for diamond upper left corner segment.
			DiamondUpperLeftCornerArc = new RectangleF(new PointF(BlockRect.X, BlockRect.Y + 67.0F), diamondCornerSize);
			// The upper-left corner arc spans -180 to -120 degrees.
			DiamondUpperLeftCornerStartAngle = -180;
			DiamondUpperLeftCornerSweepAngle = 60;

			// Geometry for diamond left top segment.
			DiamondLeftTopStart = new PointF(BlockCenter.X, BlockRect.Y);
			// (48,106) mirrors DiamondRightTopEnd (252,106) about x 150.
			DiamondLeftTopEnd = new PointF(BlockRect.X + 15.0F, BlockRect.Y + 73.0F);

			// Geometry for diamond right side when block has TRC.
			DiamondBlockBottomRightSideArc = new RectangleF(new PointF(BlockRect.Right - diamondCornerSize.Width, BlockRect.Y + 184.0F), new SizeF(130.0F, 130.0F));
			// The right-side arc sweeps the circle's left half, bottom through left to top.
			DiamondBlockBottomRightSideStartAngle = 90;
			DiamondBlockBottomRightSideSweepAngle = 180;

			// 3D line metrics.

			// Geometry for diamond upper right corner segment.
			DiamondRightTopStart_3D = ScalePoint(Scale3D, DiamondRightTopStart);
			// Example: the top point (150,33) becomes X = 33 + 0.9 * 117 = 138.3 and Y = 267 - 0.9
			// * 234 = 56.4.
			DiamondRightTopEnd_3D = ScalePoint(Scale3D, DiamondRightTopEnd);
			// Example: (197,100,70,70) becomes (180.6,116.7,63,63); the corner is scaled toward
			// (33,267) and the size by 0.9.
			DiamondUpperRightCornerArc_3D = ScaleRect(Scale3D, DiamondUpperRightCornerArc);

			// Geometry for diamond right corner segment.
			DiamondRightSideStart_3D = ScalePoint(Scale3D, DiamondRightSideStart);
			DiamondRightSideEnd_3D = ScalePoint(Scale3D, DiamondRightSideEnd);

			// Geometry for diamond lower right corner segment.
			DiamondLowerRightCornerArc_3D = ScaleRect(Scale3D, DiamondLowerRightCornerArc);

			// Geometry for diamond right bottom segment.
			DiamondRightBottomStart_3D = ScalePoint(Scale3D, DiamondRightBottomStart);
			DiamondRightBottomEnd_3D = ScalePoint(Scale3D, DiamondRightBottomEnd);
			DiamondLeftBottomStart_3D = ScalePoint(Scale3D, DiamondLeftBottomStart);
			DiamondLeftBottomEnd_3D = ScalePoint(Scale3D, DiamondLeftBottomEnd);

			// Geometry for diamond lower left corner segment.
			DiamondLowerLeftCornerArc_3D = ScaleRect(Scale3D, DiamondLowerLeftCornerArc);

			// Geometry for diamond left side segment.
			DiamondLeftSideStart_3D = ScalePoint(Scale3D, DiamondLeftSideStart);
			DiamondLeftSideEnd_3D = ScalePoint(Scale3D, DiamondLeftSideEnd);

			// Geometry for diamond upper left corner segment.
			DiamondUpperLeftCornerArc_3D = ScaleRect(Scale3D, DiamondUpperLeftCornerArc);

			// Geometry for diamond left top segment.
			DiamondLeftTopStart_3D = ScalePoint(Scale3D, DiamondLeftTopStart);
			DiamondLeftTopEnd_3D = ScalePoint(Scale3D, DiamondLeftTopEnd);

			// Special geometry for 3D line for block bottom.
			DiamondUpperRightCornerReverseStartAngle = 302+60;
			// These are the upper-right and lower-right corner arcs walked backwards, from 362 and
			// 410 back by 60 degrees.
			DiamondUpperRightCornerReverseSweepAngle = -60;
			DiamondLowerRightCornerReverseStartAngle = 350+60;
			DiamondLowerRightCornerReverseSweepAngle = -60;

			// Diamond text rectangle.
			DiamondTextRectStart = new PointF(BlockRect.X + 49.0F, BlockRect.Y + 47.0F);
			DiamondTitleRectStart = new PointF(BlockRect.X + 7.0F, BlockRect.Y + 42.0F);
			// 234 * 0.5 + 22 = 139.
			DiamondTextRectSize = new SizeF(135.0F, BlockRect.Height*0.5F+22.0F);

			// Diamond text vertexes.
			DiamondTopText = new PointF(BlockRect.X + 107.0F, BlockRect.Y + 20.0F);
			DiamondBottomText = new PointF(BlockRect.X + 107.0F, BlockRect.Y + 204.0F);

			// The first operand box starts at (40,150) and is 220 by 80.
			DiamondFirstOprStart = new PointF(BlockRect.X + 7.0F, BlockRect.Y + 117.0F);
			DiamondFirstOprWidth = 220.0F;
			DiamondFirstOprHeight = 80.0F;
			DiamondSecondOprWidth = 219.0F;

			// Calculate metrics for the sized-to-fit enable block geometry.
			CalculateEnableBlockMetrics(22.0F, true);

			// The fitted call just above uses text height 22: 22 + 20 - 90 = -48, clamped to inner
			// height 0. So topLoc = 150 - 45 = 105, the enable outline spans y 105 to 195, the
			// connector starts at (150,195), and the connector lengths become 82 and 91.
			OvalExprTextWidth_3D = EnableExprTextWidth;
			// 0.9 * 90 gives 81-by-81 corners.
			OvalCornerSize_3D = new SizeF(Scale3D * EnableCornerSize.Width, Scale3D * EnableCornerSize.Height);
			OvalInnerWidth_3D = EnableInnerWidth;
			OvalInnerHeight_3D = 0.0F;		// squish
			// 150 - 45 - 0 + 23.4 = 128.4, the fitted top moved down by |Offset3D.Y|. OffsetRect
			// adds -23.4 and brings it back to 105, the 2D fitted top.
			float topLoc = BlockCenter.X - EnableCornerSize.Height/2.0F - EnableInnerHeight/2.0F + Math.Abs(Offset3D.Y);
			OvalUpperLeftArc_3D = new RectangleF(new PointF(BlockRect.Left, topLoc), OvalCornerSize_3D);
			// The right arcs are placed with the unscaled 90 corner width but sized 81, so they
			// span x 177 to 258; the left arcs span x 33 to 114.
			OvalUpperRightArc_3D = new RectangleF(new PointF(BlockRect.Right - EnableCornerSize.Width, topLoc), OvalCornerSize_3D);
			// The lower arcs add EnableInnerHeight, which is 0 after the fitted call, so all four
			// oval arcs share the top 128.4.
			OvalLowerRightArc_3D = new RectangleF(new PointF(BlockRect.Right - EnableCornerSize.Width, topLoc + EnableInnerHeight), OvalCornerSize_3D);
			OvalLowerLeftArc_3D = new RectangleF(new PointF(BlockRect.Left, topLoc + EnableInnerHeight), OvalCornerSize_3D);
			OvalCornerSweepAngle_3D = EnableCornerSweepAngle;
			OvalUpperLeftStartAngle_3D = EnableUpperLeftStartAngle;
			OvalUpperRightStartAngle_3D = EnableUpperRightStartAngle;
			OvalLowerRightStartAngle_3D = EnableLowerRightStartAngle;
			OvalLowerLeftStartAngle_3D = EnableLowerLeftStartAngle;
			// The line endpoints sit at the arcs' horizontal midpoints. The top line runs
			// (73.5,128.4) to (217.5,128.4), and the bottom line (217.5,209.4) to (73.5,209.4).
			OvalTopStart_3D = new PointF(OvalUpperLeftArc_3D.Right - OvalCornerSize_3D.Width/2.0F, OvalUpperLeftArc_3D.Top);
			OvalTopEnd_3D = new PointF(OvalUpperRightArc_3D.Left + OvalCornerSize_3D.Width/2.0F, OvalUpperRightArc_3D.Top);
			OvalBottomStart_3D = new PointF(OvalLowerRightArc_3D.Left + OvalCornerSize_3D.Width/2.0F, OvalLowerRightArc_3D.Bottom);
			OvalBottomEnd_3D = new PointF(OvalLowerLeftArc_3D.Right - OvalCornerSize_3D.Width/2.0F, OvalLowerLeftArc_3D.Bottom);

			// 0.707 approximates cos 45 degrees, which puts each slant point on its arc's circle
			// at the diagonal. The upper-left center (73.5,168.9) with radius 40.5 gives
			// (44.87,140.27); the lower-right center (217.5,168.9) gives (246.13,197.53).
			PointF arcCenter = new PointF(OvalUpperLeftArc_3D.Left + OvalUpperLeftArc_3D.Width/2.0F, OvalUpperLeftArc_3D.Top + OvalUpperLeftArc_3D.Height/2.0F);
			OvalLeftSlantStart_3D = new PointF(arcCenter.X - 0.707F * OvalUpperLeftArc_3D.Width/2.0F, arcCenter.Y - 0.707F * OvalUpperLeftArc_3D.Height/2.0F);
			arcCenter = new PointF(OvalLowerRightArc_3D.Left + OvalLowerRightArc_3D.Width/2.0F, OvalLowerRightArc_3D.Top + OvalLowerRightArc_3D.Height/2.0F);
			OvalRightSlantStart_3D = new PointF(arcCenter.X + 0.707F * OvalLowerRightArc_3D.Width/2.0F, arcCenter.Y + 0.707F * OvalLowerRightArc_3D.Height/2.0F);

			// These read EnableConnectorStart from the fitted call: 267 - 195 + 10 = 82, and 267 -
			// 195 + 19 = 91.
			OvalConnectorNullConnectionLength_3D = OutConnectorStart.Y - EnableConnectorStart.Y + OutConnectorNullConnectionLength;
			OvalConnectorConnectionLength_3D = OutConnectorStart.Y - EnableConnectorStart.Y + OutConnectorConnectionLength;

			// This copies the fitted enable bottom hot spot: test rectangle (83,130,134,60), arc
			// rectangle (85,128,130,130).
			OvalBottomHotSpotTest_3D = EnableBottomHotSpotTest;
			OvalBottomHotSpotArc_3D = EnableBottomHotSpotArc;
			OvalBottomHotSpotStartAngle_3D = EnableBottomHotSpotStartAngle;
			OvalBottomHotSpotSweepAngle_3D = EnableBottomHotSpotSweepAngle;

			// Vertex locations for the arrow.
			float diamondWidth = 0.85f;
			// The arrow math works out as width = 234 * 0.85 = 198.9, height = width * 0.6 =
			// 119.34, flangeSkewWidth = 119.34 and flangeSkewHeight = 95.472. The shaft is 95.472
			// wide and the head 214.812 wide.
			float flangeWidth = 0.6f;
			float width = BlockRect.Height * diamondWidth;
			float height = width * flangeWidth;
			float skew = 0.6f;				// vertical base of arrow, squish
			float flangeSkewWidth = width * skew;
			float flangeSkewHeight = flangeSkewWidth * 0.8f;

			ArrowRightSideTop = new PointF(
				BlockCenter.X + flangeSkewHeight/2.0F,
				BlockCenter.Y - width/2.0F);
			// The left side mirrors the right side about x 150 at the same top y, 150 - 99.45 =
			// 50.55.
			ArrowLeftSideTop = new PointF(
				BlockCenter.X - flangeSkewHeight/2.0F,
				ArrowRightSideTop.Y);
			ArrowRightSideBottom = new PointF(
				ArrowRightSideTop.X,
				ArrowRightSideTop.Y + height);
			ArrowLeftSideBottom = new PointF(
				ArrowLeftSideTop.X,
				ArrowLeftSideTop.Y + height);
			ArrowRightFlangeEnd = new PointF(
				ArrowRightSideBottom.X + flangeSkewWidth/2.0F,
				ArrowRightSideBottom.Y);
			ArrowLeftFlangeEnd = new PointF(
				ArrowLeftSideBottom.X - flangeSkewWidth/2.0F,
				ArrowLeftSideBottom.Y);
			// The tip is a full width (198.9) below the shaft top: y 249.45.
			ArrowBottomPoint = new PointF(
				BlockCenter.X,
				ArrowRightSideTop.Y + width);

			// Selection handles.
			SelectionHandleSize = new SizeF(8.0F,8.0F);
			// Each handle is centered on an edge midpoint of BlockRect: (146,29) plus 4 gives
			// (150,33), and likewise (267,150), (150,267) and (33,150).
			SelectionHandleTop	 = new PointF(146.0F, 29.0F);
			SelectionHandleRight = new PointF(263.0F, 146.0F);
			SelectionHandleBottom= new PointF(146.0F, 263.0F);
			SelectionHandleLeft	 = new PointF(29.0F,  146.0F);

			// Top hot spot testing.

			// For square block.
			SquareBlockTopHotSpotArc = new RectangleF(BlockRect.X + 52, -33, 130, 130);
			// The circle is centered at (150,32), on the block's top edge; 0 to 180 is its lower
			// half, which dips 65 into the block down to y 97.
			SquareBlockTopHotSpotStartAngle = 0;
			SquareBlockTopHotSpotSweepAngle = 180;

			// For Diamond block.
			DiamondTopHotSpotLeftSideStart = new PointF(BlockRect.X+171, BlockRect.Y + 41);
			// The lines (204,74) to (150,33) to (94,70) follow the diamond's upper edges; the arc
			// is centered at (150,35) and spans 35 to 148 degrees, its lower side.
			DiamondTopHotSpotLeftSideEnd = new PointF(BlockRect.X+117, BlockRect.Y );
			DiamondTopHotSpotRightSideEnd  = new PointF(BlockRect.X+ 61, BlockRect.Y + 37 );
			DiamondTopHotSpotArc  = new RectangleF(BlockRect.X+52, -30, 130, 130 );
			DiamondTopHotSpotStartAngle = 35;
			DiamondTopHotSpotSweepAngle = 113;

			// Right-side hot spot testing.
			DiamondRightHotSpotLeftArc = new RectangleF(BlockRect.X+167, BlockRect.Y + 52, 130, 130);
			// The arc is centered at (265,150) and spans 115 to 238 degrees, its left side; the
			// MultiHigh pair widens that to 90 to 240. The two corner arcs and the vertical edge
			// below repeat the diamond's upper-right arc, lower-right arc and flat right edge
			// (267,135) to (267,162), with the same angles.
			DiamondRightHotSpotLeftArcStartAngle = 115;
			DiamondRightHotSpotLeftArcSweepAngle = 123;
			DiamondRightHotSpotLeftArcStartAngleMultiHigh = 90;
			DiamondRightHotSpotLeftArcSweepAngleMultiHigh = 150;
			DiamondRightHotSpotUpperLeftStart = new PointF(BlockRect.X + 200, BlockRect.Y + 61);
			DiamondRightHotSpotUpperLeftEnd = new PointF(BlockRect.X + 218, BlockRect.Y + 72);
			DiamondRightHotSpotRightTopArc = new RectangleF(BlockRect.X + 164, BlockRect.Y + 67, 70, 70);
			DiamondRightHotSpotRightTopArcStartAngle = 302;
			DiamondRightHotSpotRightTopArcSweepAngle = 60;
			DiamondRightHotSpotLowerLeftStart = new PointF(BlockRect.X+234, BlockRect.Y + 102);
			DiamondRightHotSpotLowerLeftEnd = new PointF(BlockRect.X+234, BlockRect.Y + 129);
			DiamondRightHotSpotLeftTopArc = new RectangleF(BlockRect.X + 164, BlockRect.Y + 99, 70, 70);
			DiamondRightHotSpotLeftTopArcStartAngle = 350;
			DiamondRightHotSpotLeftTopArcSweepAngle = 60;

			// Left-side hot spot testing.
			// Square block.
			SquareBlockLeftHotSpotStartArc = new RectangleF(-32, BlockRect.Y+52, 130, 130);
			// The circle is centered at (33,150), the left edge midpoint. Starting at 90 and
			// sweeping -180 runs from the bottom, counter-clockwise through the right, to the top:
			// the half inside the block.
			SquareBlockLeftHotSpotArcStartAngle = 90;
			SquareBlockLeftHotSpotArcSweepAngle = -180; 

			// Diamond block.
			DiamondLeftHotSpotLeftArc = new RectangleF(-32, BlockRect.Y+52, 130, 130);
			// The arc spans 63 back to -61 degrees (90 back to -60 for MultiHigh). UpperLeftStart
			// is DiamondLeftTopEnd (48,106), and the two corner arcs repeat the diamond's
			// upper-left and lower-left arcs with the same angles. The left edge ends at (33,162),
			// or at (33,215) for MultiHigh.
			DiamondLeftHotSpotLeftArcStartAngle = 63;
			DiamondLeftHotSpotLeftArcStartAngleMultiHigh = 90;
			DiamondLeftHotSpotLeftArcSweepAngle = -124;
			DiamondLeftHotSpotLeftArcSweepAngleMultiHigh = -150;
			DiamondLeftHotSpotUpperLeftStart = new PointF(BlockRect.X + 15, BlockRect.Y + 73);
			DiamondLeftHotSpotUpperLeftEnd = new PointF(BlockRect.X + 33, BlockRect.Y + 60);
			DiamondLeftHotSpotRightTopArc = new RectangleF(BlockRect.X, BlockRect.Y + 67, 70, 70);
			DiamondLeftHotSpotRightTopArcStartAngle = -180;
			DiamondLeftHotSpotRightTopArcSweepAngle = 60;
			DiamondLeftHotSpotLowerLeftStart = new PointF(BlockRect.X, BlockRect.Y + 102);	
			DiamondLeftHotSpotLowerLeftEnd = new PointF(BlockRect.X, BlockRect.Y + 129);	
			DiamondLeftHotSpotLowerLeftEndMultiHigh = new PointF(BlockRect.X, BlockRect.Y + 182);	
			DiamondLeftHotSpotLeftTopArc = new RectangleF(BlockRect.X, BlockRect.Y + 99, 70, 70);
			DiamondLeftHotSpotLeftTopArcStartAngle = -238;
			DiamondLeftHotSpotLeftTopArcSweepAngle = 60;

			// Bottom hot spot testing.

			// For square block.
			SquareBlockBottomHotSpotArc = new RectangleF(BlockRect.X + 52, BlockRect.Y + 167, 130, 130);
			// The circle is centered at (150,265), on the bottom edge; 0 swept by -180 is its
			// upper half, reaching up to y 200.
			SquareBlockBottomHotSpotStartAngle = 0;
			SquareBlockBottomHotSpotSweepAngle = -180;

			// For Diamond block.
			DiamondBottomHotSpotLeftSideStart = new PointF(BlockRect.X+171, BlockRect.Y + 196);
			// The lines (204,229) to (150,267) to (96,229) follow the diamond's lower edges; the
			// arc spans 327 back to 214 degrees through 270, its upper side.
			DiamondBottomHotSpotLeftSideEnd = new PointF(BlockRect.X+117, BlockRect.Y + 234);
			DiamondBottomHotSpotRightSideStart = new PointF(BlockRect.X + 117, BlockRect.Y + 234);
			DiamondBottomHotSpotRightSideEnd  = new PointF(BlockRect.X+ 63, BlockRect.Y + 196);
			DiamondBottomHotSpotArc  = new RectangleF(BlockRect.X+52, BlockRect.Y + 167, 130, 130 );
			DiamondBottomHotSpotStartAngle = 327;
			DiamondBottomHotSpotSweepAngle = -113;

			float pt;
			// delta keeps the outer anchors 15 units inside the cell on every side.
			float delta = 15;		// inset from the cell's edges.

			// Anchor point locations.
			AnchorPoints = new PointF[16];

			// Top Left.
			pt = delta;
			// Indexes 3, 2, 9, 8, 7, 6, 5 and 4 ring the cell: corners at x 15 or 355 and y 15 or
			// 285, middles on x 150 or y 150. The center column follows BlockCenter, not
			// CellCenter.
			AnchorPoints[ 3] = new PointF(pt, pt);

			// Top Center.
			AnchorPoints[ 2] = new PointF (BlockCenter.X, pt);

			// Top Right.
			pt = CellSize.Width - delta;
			// 370 - 15 = 355.
			AnchorPoints[ 9] = new PointF(pt, delta);

			// Middle Right.
			AnchorPoints[ 8] = new PointF(pt, BlockCenter.Y);

			// Bottom Right.
			AnchorPoints[ 7] = new PointF (pt, CellSize.Height - delta);

			// Bottom Center.
			pt = CellSize.Height - delta;
			// 300 - 15 = 285.
			AnchorPoints[ 6] = new PointF(BlockCenter.X, pt);

			// Bottom Left.
			AnchorPoints[ 5] = new PointF (delta, pt);

			// Middle Left.
			AnchorPoints[ 4] = new PointF(delta, BlockCenter.Y);

			// Intermediate points.
			AnchorPoints[10] = new PointF(BlockCenter.X, BlockCenter.Y);
			// Index 10 is the block center, 11 and 12 the top and bottom edge midpoints (150,33)
			// and (150,267), 13 and 15 the right and left edge midpoints, and 14 is (267,285).
			AnchorPoints[11] = new PointF(BlockCenter.X, BlockRect.Top);
			AnchorPoints[12] = new PointF(BlockCenter.X, BlockRect.Bottom);
			pt = BlockRect.Right;
			AnchorPoints[13] = new PointF(pt, BlockCenter.Y);
			AnchorPoints[14] = new PointF(pt, AnchorPoints[7].Y);
			AnchorPoints[15] = new PointF(BlockRect.Left, BlockCenter.Y);

			// Overlay areas (in case of mouse cursor over selection handles).
			AnchorSquares = new RectangleF[15];
			// Each square starts 5 up and 5 left of its anchor and is 9 wide, spanning X-5 to X+4.
			// Only the outer ring and the center (index 10) get one.
			pt = 9;		// 9x9 hot squares
			AnchorSquares[ 3] = new RectangleF(AnchorPoints[3].X-5, AnchorPoints[3].Y-5, pt, pt);
			AnchorSquares[ 2] = new RectangleF(AnchorPoints[2].X-5, AnchorPoints[2].Y-5, pt, pt);
			AnchorSquares[ 9] = new RectangleF(AnchorPoints[9].X-5, AnchorPoints[9].Y-5, pt, pt);
			AnchorSquares[ 8] = new RectangleF(AnchorPoints[8].X-5, AnchorPoints[8].Y-5, pt, pt);
			AnchorSquares[ 7] = new RectangleF(AnchorPoints[7].X-5, AnchorPoints[7].Y-5, pt, pt);
			AnchorSquares[ 6] = new RectangleF(AnchorPoints[6].X-5, AnchorPoints[6].Y-5, pt, pt);
			AnchorSquares[ 5] = new RectangleF(AnchorPoints[5].X-5, AnchorPoints[5].Y-5, pt, pt);
			AnchorSquares[ 4] = new RectangleF(AnchorPoints[4].X-5, AnchorPoints[4].Y-5, pt, pt);
			AnchorSquares[10] = new RectangleF(AnchorPoints[10].X-5, AnchorPoints[10].Y-5, pt, pt);

			// Anchor point areas.
			AnchorTopLeft = new RectangleF(0,0,123,100);
			// Columns start at x 0, 124 and 247 and rows at y 0, 101 and 201. Each area is 123 by
			// 100, so the right column ends at the cell width 370 and the bottom row at y 301.
			AnchorTopCenter = new RectangleF(AnchorTopLeft.Right+1,0,AnchorTopLeft.Width,AnchorTopLeft.Height);
			AnchorTopRight = new RectangleF(AnchorTopCenter.Right,0,AnchorTopCenter.Width,AnchorTopCenter.Height);
			AnchorLeft = new RectangleF(0, AnchorTopLeft.Bottom+1, AnchorTopLeft.Width, AnchorTopLeft.Height);
			AnchorCenter = new RectangleF(AnchorLeft.Right+1,AnchorLeft.Top,AnchorLeft.Width,AnchorLeft.Height);
			AnchorRight = new RectangleF(AnchorCenter.Right, AnchorCenter.Top, AnchorCenter.Width, AnchorCenter.Height);
			AnchorBottomLeft = new RectangleF(0, AnchorLeft.Bottom, AnchorLeft.Width, AnchorLeft.Height);
			AnchorBottomCenter = new RectangleF(AnchorBottomLeft.Right+1,AnchorBottomLeft.Top,AnchorBottomLeft.Width,AnchorBottomLeft.Height);
			AnchorBottomRight = new RectangleF(AnchorBottomCenter.Right, AnchorBottomCenter.Top, AnchorBottomCenter.Width, AnchorBottomCenter.Height);

			// Geometry for all four sides of non-enable block.
			BlockTop = new RectangleF(BlockRect.X + 50, BlockRect.Top, BlockRect.Width - 100, 60);
			// The results are BlockTop (83,33,134,60), BlockRightSide (217,83,50,134), BlockBottom
			// (83,207,134,60) and BlockLeftSide (33,83,50,134).
			BlockRightSide = new RectangleF(BlockRect.Right-50, BlockRect.Top + 50, 50, BlockRect.Width-100);
			BlockBottom = new RectangleF(BlockRect.X + 50, BlockRect.Bottom - 60, BlockRect.Width - 100, 60);
			BlockLeftSide = new RectangleF(BlockRect.X, BlockRect.Top + 50, 50, BlockRect.Height-100);
			// This covers (202,220) to (267,350), the same region as
			// DiamondBlockBottomRightSideArc, past the cell's bottom.
			BlockBottomRightSide = new RectangleF(BlockRect.Right-65, BlockRect.Y + 187, 65, 130);

			// Each band extends 7 units either side of a line between anchors. The top row is y 8
			// to 22 around y 15, with the left band from x 0 to 150 and the right band from x 150
			// to 368.
			Segment_TopLeft_TopCenter = new RectangleF(0, AnchorPoints[3].Y-7, BlockCenter.X, 14);
			Segment_TopCenter_TopRight = new RectangleF(Segment_TopLeft_TopCenter.Right, Segment_TopLeft_TopCenter.Y, 218, 14);
			Segment_Left_Center = new RectangleF(Segment_TopLeft_TopCenter.Left, AnchorPoints[4].Y-7, BlockCenter.X, 14);
			Segment_Center_Right = new RectangleF(Segment_Left_Center.Right, Segment_Left_Center.Y, 218, 14);
			Segment_BottomLeft_BottomCenter = new RectangleF(Segment_TopLeft_TopCenter.X, AnchorPoints[5].Y-7, Segment_TopLeft_TopCenter.Width, 14);
			Segment_BottomCenter_BottomRight = new RectangleF(Segment_BottomLeft_BottomCenter.Right, Segment_BottomLeft_BottomCenter.Y, 218, 14);
			Segment_TopLeft_Left = new RectangleF(AnchorPoints[3].X-7, 0, 14, BlockCenter.Y);
			Segment_Left_BottomLeft = new RectangleF(Segment_TopLeft_Left.X, Segment_TopLeft_Left.Bottom, 14, BlockCenter.Y);
			// 14/2 is integer division, giving 7, so the band spans x 143 to 157 around the center
			// column at 150.
			Segment_TopCenter_Center = new RectangleF(150-14/2, 0, 14, BlockCenter.Y);
			Segment_Center_BottomCenter = new RectangleF(150-14/2, Segment_TopCenter_Center.Bottom, 14, BlockCenter.Y);
			Segment_TopRight_Right = new RectangleF(AnchorPoints[9].X-7, 0, 14, BlockCenter.Y);
			Segment_Right_BottomRight = new RectangleF(Segment_TopRight_Right.X, Segment_TopRight_Right.Bottom, 14, BlockCenter.Y);
			// These bands link the block's top and bottom edges to the cell edges: y 0 to 33 and y
			// 267 to 300.
			Segment_BlockBottom_Bottom = new RectangleF(150-14/2, BlockRect.Bottom, 14, 33);
			Segment_BlockTop_Top = new RectangleF(150-14/2, 0, 14, 33);
			// This runs from the block's right edge at 267 for 90 units, to x 357, at the middle
			// row.
			Segment_BlockRightSide_Right = new RectangleF(BlockRect.Right, Segment_Left_Center.Y, 90, 14);

			// The loop-back hit bands are the top run (x 150 to 350, y 15 to 25), the right
			// vertical run (x 339 to 349, y 15 to 155) and the right-side band from the block to x
			// 357.
			Segment_LoopBack[0] = new RectangleF(150, 15, 200, 10);
			Segment_LoopBack[1] = new RectangleF(350-11, 15, 10, 140);
			Segment_LoopBack[2] = Segment_BlockRightSide_Right;

			// Resolves to (267,150); the label is at (280,150) and the wait-one-scan point at
			// (280,135).
			RightConnectorStart = new PointF(BlockRect.X + BlockRect.Width, BlockRect.Y + BlockRect.Height/2.0F);
			RightConnectorBlockNumber = new PointF(RightConnectorStart.X + 13, RightConnectorStart.Y );

			RightConnectorWaitOneScan = new PointF(RightConnectorBlockNumber.X, RightConnectorStart.Y - 15);

			// From x 267 these lengths end at 330 and 347.
			RightConnectorNoConnectionLength = 63;		// no connection (jump over)
			RightConnectorConnectionLength = 80;		// jump over (connection between cells).

			// Uses the bottom-right anchor's y, 285.
			BottomRightConnectorStart = new PointF(BlockRect.X + BlockRect.Width, AnchorPoints[7].Y);
			BottomRightConnectorBlockNumber = new PointF(BottomRightConnectorStart.X + 13, BottomRightConnectorStart.Y );
			BottomRightConnectorWaitOneScan = new PointF(BlockRect.Right+13, BottomRightConnectorStart.Y - 20 );

			// 267 + 77 = 344, the x of the loop-back's vertical run.
			RightConnectorLoopBackLength = 77;

			// Line, arc and arrow dimensions.
			HopOverOffset = 10;
			// Hop-over and corner arcs share a 20-by-20 size.
			HopOverArcSize = new SizeF(20, 20);
			CornerArcSize = new SizeF(20, 20);
			ArrowDistance = 125;
			ArrowOffsetX = 8;
			ArrowOffsetY = 12;
			LineEndOffset = 5;
			InterCellLineLength = 15;

			NoteOffset = new Point(19, 14);

			// Inside areas of the block within the cell.
			InsideBlock = new RectangleF(BlockRect.X, BlockRect.Y, BlockRect.Width, BlockRect.Height);
			// InsideRootBlock runs from the block's top to the cell's bottom (33 to 300),
			// InsideMiddleBlock covers the block column over the full cell height, and
			// InsideBottomBlock runs from the cell top to the block bottom (0 to 267).
			InsideRootBlock = new RectangleF(BlockRect.X, BlockRect.Y, BlockRect.Width, CellSize.Height - BlockRect.Y);
			InsideMiddleBlock = new RectangleF(BlockRect.X, 0, BlockRect.Width, CellSize.Height);
			InsideBottomBlock = new RectangleF(BlockRect.X, 0, BlockRect.Width, BlockRect.Bottom);

			// The points are (344,150), (344,20), (149,20), (150,20), (150,27) and (150,38.7); the
			// last adds half of |Offset3D.Y|, 11.7.
			LoopBack = new PointF[6];										// loopback arc thats displayed in online data
			LoopBack[0] = new PointF(RightConnectorStart.X+RightConnectorLoopBackLength, RightConnectorStart.Y);
			LoopBack[1] = new PointF(RightConnectorStart.X+RightConnectorLoopBackLength, 20);
			LoopBack[2] = new PointF(BlockRect.Left + BlockRect.Width/2.0F - 1, 20);
			LoopBack[3] = new PointF(BlockRect.Left + BlockRect.Width/2.0F, 20);
			LoopBack[4] = new PointF(BlockRect.Left + BlockRect.Width/2.0F, 27);
			LoopBack[5] = new PointF(BlockRect.Left + BlockRect.Width/2.0F, 27 + Math.Abs(Offset3D.Y/2.0F));

			// Permanent loopback lines (never go away!)
			PermanentLoopBackLine = new LineF[6];
			// The segments run (267,150) to (317,150), up to (317,20), left to (149,20), and down
			// the center from (150,20) to the block top at (150,33).
			PermanentLoopBackLine[0] = new LineF(RightConnectorStart.X, RightConnectorStart.Y, 317, RightConnectorStart.Y);
			PermanentLoopBackLine[1] = new LineF(PermanentLoopBackLine[0].End.X, PermanentLoopBackLine[0].End.Y, PermanentLoopBackLine[0].End.X, 20);
			PermanentLoopBackLine[2] = new LineF(PermanentLoopBackLine[1].End.X, PermanentLoopBackLine[1].End.Y, LoopBack[2].X, 20);
			PermanentLoopBackLine[3] = new LineF(BlockCenter.X, 20, BlockCenter.X, BlockRect.Top);
			// lastPoint is (317, 33 + 52 - 6) = (317,79). The two strokes go to (309,91) and
			// (325,91), forming an upward-pointing arrowhead on the vertical run at x 317.
			PointF lastPoint = new PointF(317, BlockRect.Y + 52 - ArrowOffsetY/2.0F);
			PermanentLoopBackLine[4] = new LineF(lastPoint.X, lastPoint.Y, lastPoint.X-ArrowOffsetX, lastPoint.Y+ArrowOffsetY);
			PermanentLoopBackLine[5] = new LineF(lastPoint.X, lastPoint.Y, lastPoint.X+ArrowOffsetX, lastPoint.Y+ArrowOffsetY);

			// The power rail and rung verticals stand on the middle-left and middle-right anchor x
			// values, 15 and 355, and span the full cell height. The rung element line crosses the
			// cell at CellCenter.Y 150.
			PowerRail_Top = new PointF(AnchorPoints[4].X, 0);
			PowerRail_Bottom = new PointF(PowerRail_Top.X, CellSize.Height);
			RungElement_Left = new PointF(0, CellCenter.Y);
			RungElement_Right = new PointF(CellSize.Width, CellCenter.Y);

			Rung_LeftVerticalTop = new PointF(AnchorPoints[4].X, 0);
			Rung_LeftVerticalBot = new PointF(AnchorPoints[4].X, CellSize.Height);
			Rung_RightVerticalTop = new PointF(AnchorPoints[8].X, 0);
			Rung_RightVerticalBot = new PointF(AnchorPoints[8].X, CellSize.Height);

			Contact_Width = 40.0F;
			Contact_Height = 100.0F;
			// Contacts center on CellCenter (185,150), not BlockCenter, so the rectangle is
			// (165,100,40,100).
			ContactRect = new RectangleF(CellCenter.X - Contact_Width/2.0F, CellCenter.Y - Contact_Height/2.0F, Contact_Width, Contact_Height);
			Contact_Center = new PointF(ContactRect.Left + ContactRect.Width/2.0F, ContactRect.Top + ContactRect.Height/2.0F);
			// The normally-closed slash runs from (150,200) to (220,100), 15 units beyond each
			// side of the contact.
			Contact_NC_Start = new PointF(ContactRect.Left - 15.0F, ContactRect.Bottom);
			Contact_NC_End = new PointF(ContactRect.Right + 15.0F, ContactRect.Top);

			// Metrics for coils.
			int ovalWidth = 60;
			int ovalHeight = 150;
			// ovalWidth/2 and ovalHeight/2 are integer divisions (30 and 75), giving
			// (155,75,60,150).
			CoilRect =  new RectangleF(CellCenter.X - ovalWidth/2, CellCenter.Y - ovalHeight/2, ovalWidth, ovalHeight);
			Coil_SweepAngle = 140.0F;
			int squareWidth = 160;
			int squareHeight = 100;
			// 185 - 80 = 105 and 150 - 50 = 100, cast to int: (105,100,160,100).
			SquareCoilRect = new Rectangle((int)(CellCenter.X - squareWidth/2), (int)(CellCenter.Y - squareHeight/2), squareWidth, squareHeight);

			// Geometry of no-op.
			int noOpInsetX = 50;
			int noOpInsetY = 85;
			// Insets of 50 and 85 on each side give (83,118,134,64).
			NoOpRect = new RectangleF(BlockRect.Left + noOpInsetX, BlockRect.Top + noOpInsetY, BlockRect.Width - 2 * noOpInsetX, BlockRect.Height - 2 * noOpInsetY);
		}

		// ScalePoint().  Adjusts the input point by the appropriate outline
		// display scale factor.
		public static PointF ScalePoint(float scale3D, PointF orgPoint)
		{
			// PointF is a struct passed by value, so changing this copy leaves the caller's point
			// unchanged.
			PointF resultPoint = orgPoint;
			// The point's distance from the left edge shrinks by scale3D, anchored at X 33. Abs
			// folds a point left of 33 onto the right side, so only points at or right of the edge
			// scale plainly.
			resultPoint.X = BlockRect.X + scale3D*(Math.Abs(orgPoint.X - BlockRect.X));
			// The distance above the bottom edge shrinks the same way, anchored at Y 267. With
			// 0.9, y 33 becomes 267 - 210.6 = 56.4.
			resultPoint.Y = BlockRect.Bottom - scale3D*(Math.Abs(BlockRect.Bottom - orgPoint.Y));
			return resultPoint;
		}

		// ScaleRect().  Adjusts the input rectangle by the appropriate outline
		// display scale factor.
		public static RectangleF ScaleRect(float scale3D, RectangleF orgRect)
		{
			RectangleF resultRect = orgRect;
			// Only the top-left corner is scaled toward (33,267), not the center; the size is
			// scaled separately below, so the rectangle shrinks toward the lower-left.
			resultRect.X = BlockRect.X + scale3D*(Math.Abs(orgRect.X - BlockRect.X));
			resultRect.Y = BlockRect.Bottom - scale3D*(Math.Abs(orgRect.Y - BlockRect.Bottom));
			// Width and height scale by the same factor, e.g. 70 becomes 63 at 0.9.
			resultRect.Width = scale3D*orgRect.Width;
			resultRect.Height = scale3D*orgRect.Height;
			return resultRect;
		}

		// OffsetPoint().  Adjusts the input point by the appropriate internal
		// display offset.
		public static PointF OffsetPoint(PointF orgPoint)
		{
			// This adds Offset3D (23.4, -23.4) to a copy: right and up. Applying it after
			// ScalePoint pins the block's upper-right corner.
			PointF resultPoint = orgPoint;
			resultPoint.X = orgPoint.X + Offset3D.X;
			resultPoint.Y = orgPoint.Y + Offset3D.Y;
			return resultPoint;
		}

		// OffsetRect().  Adjusts the input rectangle by the appropriate internal
		// display offset.
		public static RectangleF OffsetRect(RectangleF orgRect)
		{
			RectangleF resultRect = orgRect;
			// Only the location moves; the size is kept.
			resultRect.X = orgRect.X + Offset3D.X;
			resultRect.Y = orgRect.Y + Offset3D.Y;
			return resultRect;
		}
		
		// CalculateEnableBlockMetrics().
		// Calculates various metrics related to drawing the rounded corner
		// enable block.  This includes the size of the corners and a variable
		// height, which is a function of two inputs: the text height, and
		// whether the block should be sized to fit that text.  Based on these
		// constraints, this method sets the vertical spacing between rounded
		// corners.  By managing these constraints the enable block can be
		// resized to fit the expression contained within it.  This method is
		// also called with constraint values to calculate the initial default
		// size upon initialization.
		public static void CalculateEnableBlockMetrics(float textHeight,
			bool sizeEnableToFit)
		{
			// The corners are fixed at 90 by 90 on every call, so the inner width is always 234 -
			// 90 = 144.
			EnableCornerSize = new SizeF(90.0F, 90.0F);
			EnableInnerWidth = BlockRect.Width - EnableCornerSize.Width;

			// To resize the enable block, constrain it first.  It must not
			// become smaller than zero, nor larger than the block allows
			// beside the rounded corners.  Within those bounds the enable
			// block fits the text.
			if (sizeEnableToFit)
				EnableInnerHeight = Math.Min(BlockRect.Height - EnableCornerSize.Height, Math.Max(0, textHeight + 20 - EnableCornerSize.Height));
			else
				EnableInnerHeight = BlockRect.Height - EnableCornerSize.Height;

			// Example heights: textHeight 22 gives max(0,-48) = 0; 150 gives 80; 300 gives 230,
			// clamped to 144. topLoc centers the outline's total height (90 + inner) on 150. With
			// inner 80, topLoc = 150 - 45 - 40 = 65 and the bottom is 65 + 90 + 80 = 235.
			float topLoc = BlockCenter.X - EnableCornerSize.Height/2.0F - EnableInnerHeight/2.0F;
			EnableTopStart = new PointF(BlockRect.Left + EnableCornerSize.Width/2.0F, topLoc);
			// The side and top points sit half a corner (45) from the outline's edges.
			// EnableBottomLeft.Y is the outline's bottom, 267 at full height.
			EnableRightSideTop = new PointF(BlockRect.Right, topLoc + EnableCornerSize.Height/2.0F);
			EnableBottomLeft = new PointF(BlockRect.Left + EnableCornerSize.Width/2.0F, topLoc + EnableCornerSize.Height + EnableInnerHeight);
			EnableLeftSideTop = new PointF(BlockRect.Left, topLoc + EnableCornerSize.Height/2.0F);
			// The connector starts at the enable bottom under the center column, so the two
			// lengths below add the gap from there down to OutConnectorStart.Y (267).
			EnableConnectorStart = new PointF(BlockCenter.X, EnableBottomLeft.Y);
			EnableConnectorNullConnectionLength = OutConnectorStart.Y - EnableConnectorStart.Y + OutConnectorNullConnectionLength;
			EnableConnectorConnectionLength = OutConnectorStart.Y - EnableConnectorStart.Y + OutConnectorConnectionLength;

			// The upper arcs start at topLoc and the lower ones EnableInnerHeight lower; with
			// inner height 0 all four overlap vertically.
			EnableUpperLeftArc = new RectangleF(new PointF(BlockRect.Left, topLoc), EnableCornerSize);
			EnableUpperRightArc = new RectangleF(new PointF(BlockRect.Right - EnableCornerSize.Width, topLoc), EnableCornerSize);
			EnableLowerRightArc = new RectangleF(new PointF(BlockRect.Right - EnableCornerSize.Width, topLoc + EnableInnerHeight), EnableCornerSize);
			EnableLowerLeftArc = new RectangleF(new PointF(BlockRect.Left, topLoc + EnableInnerHeight), EnableCornerSize);
			// Each corner sweeps 100 degrees from starts 90 apart: -185 to -85, -95 to 5, -5 to 95
			// and 85 to 185. Each arc therefore covers its quarter plus 5 degrees each side,
			// overlapping its neighbors.
			EnableCornerSweepAngle = 100;
			EnableUpperLeftStartAngle = -185;
			EnableUpperRightStartAngle = -95;
			EnableLowerRightStartAngle = -5;
			EnableLowerLeftStartAngle = 85;

			// Geometry for bottom segment testing.
			EnableBottomHotSpotTest = new RectangleF(BlockRect.X + 50, EnableBottomLeft.Y - 65, 134, 60);
			// Both rectangles hang above the enable bottom. At full height (bottom 267) the test
			// area is (83,202,134,60) and the arc top is 200, matching
			// SquareBlockBottomHotSpotArc; after the 22-unit fit (bottom 195) they move to y 130
			// and 128.
			EnableBottomHotSpotArc =  new RectangleF(BlockRect.X + 52, EnableBottomLeft.Y - 65 - 2, 130, 130 );
			EnableBottomHotSpotStartAngle = 0;
			EnableBottomHotSpotSweepAngle = -180;
		}

		/// <summary>
		/// LineF holds a segment as two public PointF ends; PermanentLoopBackLine chains segments
		/// by reading each one's End.
		/// </summary>
		public struct LineF
		{
			public	PointF		Start;
			public	PointF		End;

			public LineF(PointF start, PointF end)
			{
				Start   = start;
				End		= end;
			}

			public LineF(float StartX, float StartY, float EndX, float EndY)
			{
				Start = new PointF(StartX,StartY);
				End   = new PointF(EndX,EndY);
			}
		}
	}
}
