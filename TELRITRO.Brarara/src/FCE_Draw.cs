/*
 * Renders flowchart blocks and connector segments into a GDI+ Graphics, one grid cell at a time.
 * Geometry comes from the static DrawingMetrics values, and shared pens, brushes and fonts come
 * from the DrawingCache given to the constructor. Each block-shape method builds an outline path,
 * strokes it with a temporary pen made from the fill brush, fills it, retraces the edges with the
 * cache's edge pen, and then draws the block's outgoing connector stub. The stub's pen depends on
 * ConnectorInx (the segment leaving that anchor), the selection, the in-process line and
 * GetBlockTailLinePen, which maps trace states to pens in monitor mode. Segment draws one
 * connector piece inside a cell, with hop-overs, corners, a mid-line chevron and, through
 * DrawPermanentLineEnd, an arrowhead.
 */
using System;
using System.Collections.Generic;
using AppUtilities;
using BusinessObjects;
using GDI = System.Drawing;
using Drawing2D = System.Drawing.Drawing2D;
namespace TELRITRO.Brarara {

    /// <summary>
    /// Holds no per-cell state of its own: every drawing method takes the Graphics, grid and cell
    /// as arguments and reads positions from DrawingMetrics without adding any cell offset. The
    /// caller therefore sets up the Graphics for the cell before each call. Methods change
    /// g.SmoothingMode as they go, so a caller cannot rely on the mode it had before the call.
    /// </summary>
    internal sealed class FCE_Draw {
        /// <summary>
        /// Source of every pen, brush and font this class draws with. Objects taken from it are
        /// never disposed here; only pens and paths created inside a method are disposed before
        /// that method returns.
        /// </summary>
        private DrawingCache _DrawingCache;
        /// <summary>
        /// Set to true in the constructor. Nothing in this class changes it, and it is read only
        /// through DiamondShapeWaitBlock.
        /// </summary>
        private Boolean _DrawWaitAsDiamond;
        /// <summary>
        /// Chooses between the two outline branches in RoundedBlock. The constructor sets it to
        /// true, and the class exposes it only through a read-only property.
        /// </summary>
        private Boolean _SizeEnableToFit;

        /// <summary>
        /// Read-only view of _DrawWaitAsDiamond. There is no setter, so callers only see the value
        /// fixed at construction.
        /// </summary>
        public Boolean DiamondShapeWaitBlock {
            get { return _DrawWaitAsDiamond; }
        }

        /// <summary>
        /// Read-only view of _SizeEnableToFit, which RoundedBlock tests through this property
        /// rather than through the field.
        /// </summary>
        public Boolean SizeEnableToFit {
            get { return _SizeEnableToFit; }
        }

        // Constructor for FCE_Draw
        // Invoked when the FCE_Draw object is instantiated, i.e. when an FCE_Draw variable is 
        // assigned an object reference during initialization.
        public FCE_Draw(DrawingCache Cache) {
            // The cache is stored as given, so later changes to its pens and brushes show up in
            // subsequent drawing. Both flags start as true.
            _DrawingCache = Cache;
            _DrawWaitAsDiamond = true;
            _SizeEnableToFit = true;
        }

        // Method to Draw a Square block and all it's Peripheral Lines
        // Invoked by DrawCell method
        public void SquareBlock(GDI.Graphics g, Cells cells, Cell targetCell, Selections Selection, SegmentPoint IPL, Boolean ColorBlocks) {
            // Draws a plain rectangular block and then its bottom out-connector stub. The
            // rectangle's height is the block width plus (Height - 1) cell heights, so a one-row
            // block is drawn as a square and taller blocks stretch downward only.
            BlockBase targetBlock = targetCell.Block;
            if (ColorBlocks) {
                // Rectangle.Ceiling rounds each float value up to the next integer before filling.
                // Example: BlockRect Left 10.2 and Width 30.4 with Height 2 and CellSize.Height 40
                // give a fill at X 11, width 31 and height ceil(70.4) = 71. ColorBlocks chooses
                // between the block fill brush and the designer background brush.
                g.FillRectangle(_DrawingCache.BlockFillBrush, GDI.Rectangle.Ceiling(new GDI.RectangleF(DrawingMetrics.BlockRect.Left, DrawingMetrics.BlockRect.Top, DrawingMetrics.BlockRect.Width, DrawingMetrics.BlockRect.Width + (targetBlock.Height - 1) * DrawingMetrics.CellSize.Height)));
            } else {
                g.FillRectangle(_DrawingCache.DesignerBrush, GDI.Rectangle.Ceiling(new GDI.RectangleF(DrawingMetrics.BlockRect.Left, DrawingMetrics.BlockRect.Top, DrawingMetrics.BlockRect.Width, DrawingMetrics.BlockRect.Width + (targetBlock.Height - 1) * DrawingMetrics.CellSize.Height)));
            }
            // The outline is drawn with the same unrounded float rectangle, so it may sit up to a
            // pixel inside the rounded-up fill edge.
            g.DrawRectangle(_DrawingCache.BlockEdgePen, DrawingMetrics.BlockRect.Left, DrawingMetrics.BlockRect.Top, DrawingMetrics.BlockRect.Width, DrawingMetrics.BlockRect.Width + (targetBlock.Height - 1) * DrawingMetrics.CellSize.Height);

            // Blocks with no destination have no outgoing connection, so only the body is drawn
            // for them.
            if (!(targetCell.Block is NoDestinationBlock)) {
                // Looks up the block's single outgoing connection. If SourceAnchor is None,
                // nothing is drawn below the block at all.
                Connection bottomConnection = targetCell.Block.Connections.Find(Connections.OutConnection);
                if (bottomConnection.SourceAnchor != Anchors.None) {
                    // ConnectorInx returns -1 when no segment in the grid starts at this anchor in
                    // this cell. In that case a short stub is drawn instead of the full-length
                    // connector that meets a real segment.
                    int SelectedSegmentID = ConnectorInx(cells, targetCell, bottomConnection.SourceAnchor);
                    // The -1 case uses the null-connection length. If the in-process line starts
                    // in this cell, the stub uses the in-process pen and is extended by
                    // OutConnectorIPLExtension so it joins the line being drawn.
                    if (SelectedSegmentID == -1) {
                        // Last line of all connections but only appears if it is part of a permanent line.
                        // Highlights in green if we are drawing an In Process Line (and if it is the right cell for it to be drawn in)
                        if (IPL.Address == targetCell.Address)
                            g.DrawLine(_DrawingCache.InProcessLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height) + DrawingMetrics.OutConnectorIPLExtension);
                        else {
                            // Off monitor mode this is always the plain line pen. In monitor mode
                            // the block's OutState chooses the trace pen.
                            GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                            g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                        }
                    } else {
                        // Connection at the moment appears in blue when it is selected so you know which line you are deleting or whatever.
                        if (!App.MonitorMode && Selection.ConnectorIDs.Contains(SelectedSegmentID))
                            g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                        else {
                            // Reached either in monitor mode or when the connected segment is not
                            // selected. Selection highlighting is skipped in monitor mode, so the
                            // trace colour wins there.
                            GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                            g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                        }
                    }
                }
            }
        }

        // Method to Draw a Rounded block border and all of it's peripheral lines
        // Invoked by DrawCell method
        public void RoundedBlock(GDI.Graphics g, Cells cells, Cell targetCell, Selections selection, Boolean colorBlocks) {
            // Draws a rounded-rectangle block: four corner arcs joined by straight sides, with the
            // lower arcs and side lines pushed down for taller blocks. The connector stub drawn
            // afterwards depends on the SizeEnableToFit branch and, in the first branch, on
            // whether the block has no, one or other destinations.
            BlockBase targetBlock = targetCell.Block;

            // High-quality smoothing is needed for the arcs. It is set back to Default before the
            // straight connector lines, which therefore stay unsmoothed.
            g.SmoothingMode = Drawing2D.SmoothingMode.HighQuality;
            GDI.Pen blockPen = null;
            if (SizeEnableToFit) {

                // A 1-pixel pen made from the fill brush strokes the path before it is filled, so
                // the fill colour reaches the outline itself. The pen is created per call and
                // disposed once the path is drawn.
                blockPen = colorBlocks ? new GDI.Pen(_DrawingCache.BlockFillBrush, 1.0F) : new GDI.Pen(_DrawingCache.DesignerBrush, 1.0F);

                // extra height of block as it grows controls the 2 bottom corners.
                Single RoundedExtraHeight = ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height);

                // Apply the extra height to the bottom corners
                GDI.RectangleF lowerRight = new GDI.RectangleF(new GDI.PointF(DrawingMetrics.EnableLowerRightArc.X, DrawingMetrics.EnableLowerRightArc.Y + RoundedExtraHeight), DrawingMetrics.EnableLowerRightArc.Size);
                // Only the lower corner rectangles move. Example: Height 3 and CellSize.Height 40
                // give RoundedExtraHeight 80, so both lower arcs and the bottom edge are drawn 80
                // units lower while the top stays fixed.
                GDI.RectangleF lowerLeft = new GDI.RectangleF(new GDI.PointF(DrawingMetrics.EnableLowerLeftArc.X, DrawingMetrics.EnableLowerLeftArc.Y + RoundedExtraHeight), DrawingMetrics.EnableLowerLeftArc.Size);

                // Create a Graphicspath
                Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();

                // Add a line for each of the sides of the rounded rectangle
                path.AddArc(DrawingMetrics.EnableUpperLeftArc, DrawingMetrics.EnableUpperLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                // The figure is added clockwise: upper-left arc, top, upper-right arc, right side,
                // lower-right arc, bottom (right to left), lower-left arc, left side (bottom to
                // top). GDI+ joins each piece to the end of the previous one, which closes any
                // small gaps between an arc and its side.
                path.AddLine(DrawingMetrics.EnableTopStart, new GDI.PointF(DrawingMetrics.EnableTopStart.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableTopStart.Y));
                path.AddArc(DrawingMetrics.EnableUpperRightArc, DrawingMetrics.EnableUpperRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                // The right side runs from its fixed top point down EnableInnerHeight plus the
                // extra height. This keeps it meeting the moved lower-right arc.
                path.AddLine(DrawingMetrics.EnableRightSideTop, new GDI.PointF(DrawingMetrics.EnableRightSideTop.X, DrawingMetrics.EnableRightSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight));
                path.AddArc(lowerRight, DrawingMetrics.EnableLowerRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                path.AddLine(new GDI.PointF(DrawingMetrics.EnableBottomLeft.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight), new GDI.PointF(DrawingMetrics.EnableBottomLeft.X, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight));
                path.AddArc(lowerLeft, DrawingMetrics.EnableLowerLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                path.AddLine(new GDI.PointF(DrawingMetrics.EnableLeftSideTop.X, DrawingMetrics.EnableLeftSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight), DrawingMetrics.EnableLeftSideTop);

                // Draw the Graphicspath Border
                g.DrawPath(blockPen, path);

                // Fill the inside
                if (colorBlocks)
                    g.FillPath(_DrawingCache.BlockFillBrush, path);
                else
                    g.FillPath(_DrawingCache.DesignerBrush, path);
                // Only the temporary pen and the path are disposed here. The cache's pens and
                // brushes stay alive for the next call.
                blockPen.Dispose();
                path.Dispose();

                // The visible edge is retraced piece by piece with BlockEdgePen, using the same
                // arcs, lines and extra-height offsets as the path. Any change to the path's
                // geometry must be repeated here or the edge and fill will part.
                g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableUpperLeftArc, DrawingMetrics.EnableUpperLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableTopStart, new GDI.PointF(DrawingMetrics.EnableTopStart.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableTopStart.Y));
                g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableUpperRightArc, DrawingMetrics.EnableUpperRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableRightSideTop, new GDI.PointF(DrawingMetrics.EnableRightSideTop.X, DrawingMetrics.EnableRightSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight));
                g.DrawArc(_DrawingCache.BlockEdgePen, lowerRight, DrawingMetrics.EnableLowerRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                g.DrawLine(_DrawingCache.BlockEdgePen, new GDI.PointF(DrawingMetrics.EnableBottomLeft.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight), new GDI.PointF(DrawingMetrics.EnableBottomLeft.X, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight));
                g.DrawArc(_DrawingCache.BlockEdgePen, lowerLeft, DrawingMetrics.EnableLowerLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                g.DrawLine(_DrawingCache.BlockEdgePen, new GDI.PointF(DrawingMetrics.EnableLeftSideTop.X, DrawingMetrics.EnableLeftSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight), DrawingMetrics.EnableLeftSideTop);

                // Smoothing goes back to Default before the connector lines, which are
                // axis-aligned and need no antialiasing.
                g.SmoothingMode = Drawing2D.SmoothingMode.Default;

                // Draw the connector lines.
                if (targetBlock is NoDestinationBlock) {
                    // A no-destination block gets a stem instead of an out connector. It runs
                    // upward from the top edge to BlockTop at the connector's X.
                    g.DrawLine(_DrawingCache.LinePen, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableTopStart.Y, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.BlockTop.Y);
                } else if (targetBlock is OneDestinationBlock) {
                    // Blocks of one-destination type use the enable-style connector lengths. Any
                    // other block type gets no connector in this branch.
                    Connection destinationConnection = targetCell.Block.Connections.Find(Connections.OutConnection);
                    if (destinationConnection.SourceAnchor != Anchors.None) {
                        // Same selection logic as the square block, but there is no
                        // in-process-line extension and no MonitorMode check before the selected
                        // pen is used.
                        int SelectedSegmentID = ConnectorInx(cells, targetCell, destinationConnection.SourceAnchor);
                        if (SelectedSegmentID == -1) {
                            GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                            g.DrawLine(xLinePen, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + RoundedExtraHeight, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + DrawingMetrics.EnableConnectorNullConnectionLength + RoundedExtraHeight);
                        } else {
                            if (selection.ConnectorIDs.Contains(SelectedSegmentID))
                                g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + RoundedExtraHeight, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + DrawingMetrics.EnableConnectorConnectionLength + RoundedExtraHeight);
                            else {
                                GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                                g.DrawLine(xLinePen, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + RoundedExtraHeight, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + DrawingMetrics.EnableConnectorConnectionLength + RoundedExtraHeight);
                            }
                        }
                    } else {
                        // A one-destination block whose connection has no source anchor still
                        // shows a short plain stub, so the block never appears without a tail.
                        g.DrawLine(_DrawingCache.LinePen, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + RoundedExtraHeight, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + DrawingMetrics.EnableConnectorNullConnectionLength + RoundedExtraHeight);
                    }
                }
                // END OF if (SizeEnableToFit)
            } else {
                // Draws the same outline as the first branch. The differences are in the stub
                // below: it is drawn for every block type and uses the OutConnector lengths
                // instead of the EnableConnector lengths.
                if (colorBlocks)
                    blockPen = new GDI.Pen(_DrawingCache.BlockFillBrush, 1.0F);
                else
                    blockPen = new GDI.Pen(_DrawingCache.DesignerBrush, 1.0F);

                // extra height of block as it grows controls the 2 bottom corners.
                Single RoundedExtraHeight = ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height);

                // Apply the extra height to the bottom corners
                GDI.RectangleF lowerRight = new GDI.RectangleF(new GDI.PointF(DrawingMetrics.EnableLowerRightArc.X, DrawingMetrics.EnableLowerRightArc.Y + RoundedExtraHeight), DrawingMetrics.EnableLowerRightArc.Size);
                GDI.RectangleF lowerLeft = new GDI.RectangleF(new GDI.PointF(DrawingMetrics.EnableLowerLeftArc.X, DrawingMetrics.EnableLowerLeftArc.Y + RoundedExtraHeight), DrawingMetrics.EnableLowerLeftArc.Size);

                // Create a Graphicspath
                Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();

                // Add a line for each of the sides of the rounded rectangle
                path.AddArc(DrawingMetrics.EnableUpperLeftArc, DrawingMetrics.EnableUpperLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                path.AddLine(DrawingMetrics.EnableTopStart, new GDI.PointF(DrawingMetrics.EnableTopStart.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableTopStart.Y));
                path.AddArc(DrawingMetrics.EnableUpperRightArc, DrawingMetrics.EnableUpperRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                path.AddLine(DrawingMetrics.EnableRightSideTop, new GDI.PointF(DrawingMetrics.EnableRightSideTop.X, DrawingMetrics.EnableRightSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight));
                path.AddArc(lowerRight, DrawingMetrics.EnableLowerRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                path.AddLine(new GDI.PointF(DrawingMetrics.EnableBottomLeft.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight), new GDI.PointF(DrawingMetrics.EnableBottomLeft.X, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight));
                path.AddArc(lowerLeft, DrawingMetrics.EnableLowerLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                path.AddLine(new GDI.PointF(DrawingMetrics.EnableLeftSideTop.X, DrawingMetrics.EnableLeftSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight), DrawingMetrics.EnableLeftSideTop);

                // Draw the Graphicspath Border
                g.DrawPath(blockPen, path);

                // Fill the inside

                if (colorBlocks)
                    g.FillPath(_DrawingCache.BlockFillBrush, path);
                else
                    g.FillPath(_DrawingCache.DesignerBrush, path);
                blockPen.Dispose();
                path.Dispose();

                g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableUpperLeftArc, DrawingMetrics.EnableUpperLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableTopStart, new GDI.PointF(DrawingMetrics.EnableTopStart.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableTopStart.Y));
                g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableUpperRightArc, DrawingMetrics.EnableUpperRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableRightSideTop, new GDI.PointF(DrawingMetrics.EnableRightSideTop.X, DrawingMetrics.EnableRightSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight));
                g.DrawArc(_DrawingCache.BlockEdgePen, lowerRight, DrawingMetrics.EnableLowerRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                g.DrawLine(_DrawingCache.BlockEdgePen, new GDI.PointF(DrawingMetrics.EnableBottomLeft.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight), new GDI.PointF(DrawingMetrics.EnableBottomLeft.X, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight));
                g.DrawArc(_DrawingCache.BlockEdgePen, lowerLeft, DrawingMetrics.EnableLowerLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
                g.DrawLine(_DrawingCache.BlockEdgePen, new GDI.PointF(DrawingMetrics.EnableLeftSideTop.X, DrawingMetrics.EnableLeftSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight), DrawingMetrics.EnableLeftSideTop);

                g.SmoothingMode = Drawing2D.SmoothingMode.Default;


                // No type test here. The block must have an OutConnection entry, because its
                // SourceAnchor is read directly from the result of Find.
                Connection destinationConnection = targetCell.Block.Connections.Find(Connections.OutConnection);
                if (destinationConnection.SourceAnchor != Anchors.None) {
                    int SelectedSegmentID = ConnectorInx(cells, targetCell, destinationConnection.SourceAnchor);
                    if (SelectedSegmentID == -1) {
                        GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                        // Uses OutConnectorNullConnectionLength, with the start still at
                        // EnableConnectorStart shifted by the extra height.
                        g.DrawLine(xLinePen, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + RoundedExtraHeight, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + RoundedExtraHeight);
                    } else {
                        if (selection.ConnectorIDs.Contains(SelectedSegmentID))
                            g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + RoundedExtraHeight, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + RoundedExtraHeight);
                        else {
                            GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                            g.DrawLine(xLinePen, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + RoundedExtraHeight, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + RoundedExtraHeight);
                        }
                    }
                } else {
                    // With SourceAnchor None the same short stub is drawn in the plain line pen,
                    // with no trace colouring.
                    g.DrawLine(_DrawingCache.LinePen, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + RoundedExtraHeight, DrawingMetrics.EnableConnectorStart.X, DrawingMetrics.EnableConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + RoundedExtraHeight);
                }
            }
        }

        public void RoundedNoDestBlock(GDI.Graphics g, Cells cells, Cell targetCell, Selections selection, SegmentPoint IPL, Boolean colorBlocks) {
            // Draws a rounded block that never has an outgoing connector. After the outline it
            // adds only a stem from the TopCenter anchor down to the block's top edge. The cells,
            // selection and IPL arguments are not read in this method.
            BlockBase block = targetCell.Block;

            g.SmoothingMode = Drawing2D.SmoothingMode.HighQuality;
            GDI.Pen blockPen = null;
            // As in RoundedBlock, the fill-coloured pen strokes the outline so the fill colour
            // covers the boundary. The pen is disposed after the fill.
            blockPen = colorBlocks ? new GDI.Pen(_DrawingCache.BlockFillBrush, 1.0F) : new GDI.Pen(_DrawingCache.DesignerBrush, 1.0F);

            // extra height of block as it grows controls the 2 bottom corners.
            Single RoundedExtraHeight = ((block.Height - 1) * DrawingMetrics.CellSize.Height);

            // Apply the extra height to the bottom corners
            GDI.RectangleF lowerRight = new GDI.RectangleF(new GDI.PointF(DrawingMetrics.EnableLowerRightArc.X, DrawingMetrics.EnableLowerRightArc.Y + RoundedExtraHeight), DrawingMetrics.EnableLowerRightArc.Size);
            GDI.RectangleF lowerLeft = new GDI.RectangleF(new GDI.PointF(DrawingMetrics.EnableLowerLeftArc.X, DrawingMetrics.EnableLowerLeftArc.Y + RoundedExtraHeight), DrawingMetrics.EnableLowerLeftArc.Size);

            // Create a Graphicspath
            Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();

            // Add a line for each of the sides of the rounded rectangle
            path.AddArc(DrawingMetrics.EnableUpperLeftArc, DrawingMetrics.EnableUpperLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
            path.AddLine(DrawingMetrics.EnableTopStart, new GDI.PointF(DrawingMetrics.EnableTopStart.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableTopStart.Y));
            path.AddArc(DrawingMetrics.EnableUpperRightArc, DrawingMetrics.EnableUpperRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
            path.AddLine(DrawingMetrics.EnableRightSideTop, new GDI.PointF(DrawingMetrics.EnableRightSideTop.X, DrawingMetrics.EnableRightSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight));
            path.AddArc(lowerRight, DrawingMetrics.EnableLowerRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
            path.AddLine(new GDI.PointF(DrawingMetrics.EnableBottomLeft.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight), new GDI.PointF(DrawingMetrics.EnableBottomLeft.X, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight));
            path.AddArc(lowerLeft, DrawingMetrics.EnableLowerLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
            path.AddLine(new GDI.PointF(DrawingMetrics.EnableLeftSideTop.X, DrawingMetrics.EnableLeftSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight), DrawingMetrics.EnableLeftSideTop);

            // Draw the Graphicspath Border
            g.DrawPath(blockPen, path);

            // Fill the inside

            if (colorBlocks)
                g.FillPath(_DrawingCache.BlockFillBrush, path);
            else
                g.FillPath(_DrawingCache.DesignerBrush, path);
            // The temporary pen and path are released before the edge is retraced with the cache
            // pen.
            blockPen.Dispose();
            path.Dispose();

            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableUpperLeftArc, DrawingMetrics.EnableUpperLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableTopStart, new GDI.PointF(DrawingMetrics.EnableTopStart.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableTopStart.Y));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableUpperRightArc, DrawingMetrics.EnableUpperRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.EnableRightSideTop, new GDI.PointF(DrawingMetrics.EnableRightSideTop.X, DrawingMetrics.EnableRightSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight));
            g.DrawArc(_DrawingCache.BlockEdgePen, lowerRight, DrawingMetrics.EnableLowerRightStartAngle, DrawingMetrics.EnableCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, new GDI.PointF(DrawingMetrics.EnableBottomLeft.X + DrawingMetrics.EnableInnerWidth, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight), new GDI.PointF(DrawingMetrics.EnableBottomLeft.X, DrawingMetrics.EnableBottomLeft.Y + RoundedExtraHeight));
            g.DrawArc(_DrawingCache.BlockEdgePen, lowerLeft, DrawingMetrics.EnableLowerLeftStartAngle, DrawingMetrics.EnableCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, new GDI.PointF(DrawingMetrics.EnableLeftSideTop.X, DrawingMetrics.EnableLeftSideTop.Y + DrawingMetrics.EnableInnerHeight + RoundedExtraHeight), DrawingMetrics.EnableLeftSideTop);

            g.SmoothingMode = Drawing2D.SmoothingMode.Default;
            // Runs straight down from the TopCenter anchor to EnableTopStart.Y, joining an
            // incoming line to the block's top edge. Smoothing has already been reset, so this
            // vertical line is drawn unsmoothed.
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.AnchorPoints[(Int32)Anchors.TopCenter].X, DrawingMetrics.AnchorPoints[(Int32)Anchors.TopCenter].Y, DrawingMetrics.AnchorPoints[(Int32)Anchors.TopCenter].X, DrawingMetrics.EnableTopStart.Y);
        }

        public void DiamondBlock(GDI.Graphics g, Cells cells, Cell targetCell, Selections selection, SegmentPoint IPL, Boolean colorBlocks) {
            // Draws a two-way decision block with rounded corners, then its Yes/No connectors and
            // labels. It decides which outcome leaves from the bottom and which from the right,
            // colours each connector from its own trace state, and uses a fixed loop-back stub
            // when the cell holds a loop-back segment.
            g.SmoothingMode = Drawing2D.SmoothingMode.HighQuality;
            BlockBase targetBlock = targetCell.Block;
            GDI.Pen blockPen = null;
            if (colorBlocks)
                blockPen = new GDI.Pen(_DrawingCache.BlockFillBrush, 1.0F);
            else
                blockPen = new GDI.Pen(_DrawingCache.DesignerBrush, 1.0F);
            Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();

            // The outline starts at the right of the top edge and goes clockwise round the
            // corners. The two vertical sides and everything on the bottom are pushed down by
            // (Height - 1) cell heights, while the top edge and upper corners stay fixed.
            path.AddLine(DrawingMetrics.DiamondRightTopStart, DrawingMetrics.DiamondRightTopEnd);
            path.AddArc(DrawingMetrics.DiamondUpperRightCornerArc, DrawingMetrics.DiamondUpperRightCornerStartAngle, DrawingMetrics.DiamondUpperRightCornerSweepAngle);
            // Only the side's end point is shifted, so for a tall block the side stretches from
            // its fixed start down to the shifted lower corner.
            path.AddLine(DrawingMetrics.DiamondRightSideStart.X, DrawingMetrics.DiamondRightSideStart.Y, DrawingMetrics.DiamondRightSideEnd.X, DrawingMetrics.DiamondRightSideEnd.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            path.AddArc(DrawingMetrics.DiamondLowerRightCornerArc.X, DrawingMetrics.DiamondLowerRightCornerArc.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerRightCornerArc.Width, DrawingMetrics.DiamondLowerRightCornerArc.Height, DrawingMetrics.DiamondLowerRightCornerStartAngle, DrawingMetrics.DiamondLowerRightCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondRightBottomStart.X, DrawingMetrics.DiamondRightBottomStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondRightBottomEnd.X, DrawingMetrics.DiamondRightBottomEnd.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            path.AddLine(DrawingMetrics.DiamondLeftBottomStart.X, DrawingMetrics.DiamondLeftBottomStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLeftBottomEnd.X, DrawingMetrics.DiamondLeftBottomEnd.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            path.AddArc(DrawingMetrics.DiamondLowerLeftCornerArc.X, DrawingMetrics.DiamondLowerLeftCornerArc.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerLeftCornerArc.Width, DrawingMetrics.DiamondLowerLeftCornerArc.Height, DrawingMetrics.DiamondLowerLeftCornerStartAngle, DrawingMetrics.DiamondLowerLeftCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondLeftSideStart.X, DrawingMetrics.DiamondLeftSideStart.Y, DrawingMetrics.DiamondLeftSideEnd.X, DrawingMetrics.DiamondLeftSideEnd.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            path.AddArc(DrawingMetrics.DiamondUpperLeftCornerArc, DrawingMetrics.DiamondUpperLeftCornerStartAngle, DrawingMetrics.DiamondUpperLeftCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondLeftTopStart, DrawingMetrics.DiamondLeftTopEnd);

            // The pen is disposed right after stroking. The later fill uses only the cache brush,
            // so disposing before FillPath is harmless here.
            g.DrawPath(blockPen, path);
            blockPen.Dispose();

            if (colorBlocks)
                g.FillPath(_DrawingCache.BlockFillBrush, path);
            else
                g.FillPath(_DrawingCache.DesignerBrush, path);
            path.Dispose();

            // The edge is retraced with the cache pen in the same order and with the same offsets
            // as the path.
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondRightTopStart, DrawingMetrics.DiamondRightTopEnd);
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondUpperRightCornerArc, DrawingMetrics.DiamondUpperRightCornerStartAngle, DrawingMetrics.DiamondUpperRightCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondRightSideStart.X, DrawingMetrics.DiamondRightSideStart.Y, DrawingMetrics.DiamondRightSideEnd.X, DrawingMetrics.DiamondRightSideEnd.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLowerRightCornerArc.X, DrawingMetrics.DiamondLowerRightCornerArc.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerRightCornerArc.Width, DrawingMetrics.DiamondLowerRightCornerArc.Height, DrawingMetrics.DiamondLowerRightCornerStartAngle, DrawingMetrics.DiamondLowerRightCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondRightBottomStart.X, DrawingMetrics.DiamondRightBottomStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondRightBottomEnd.X, DrawingMetrics.DiamondRightBottomEnd.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLeftBottomStart.X, DrawingMetrics.DiamondLeftBottomStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLeftBottomEnd.X, DrawingMetrics.DiamondLeftBottomEnd.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLowerLeftCornerArc.X, DrawingMetrics.DiamondLowerLeftCornerArc.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerLeftCornerArc.Width, DrawingMetrics.DiamondLowerLeftCornerArc.Height, DrawingMetrics.DiamondLowerLeftCornerStartAngle, DrawingMetrics.DiamondLowerLeftCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLeftSideStart.X, DrawingMetrics.DiamondLeftSideStart.Y, DrawingMetrics.DiamondLeftSideEnd.X, DrawingMetrics.DiamondLeftSideEnd.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondUpperLeftCornerArc, DrawingMetrics.DiamondUpperLeftCornerStartAngle, DrawingMetrics.DiamondUpperLeftCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLeftTopStart, DrawingMetrics.DiamondLeftTopEnd);


            g.SmoothingMode = Drawing2D.SmoothingMode.Default;

            //Draw lines for the backwards pointing arrow


            Boolean backwardsLine = false;
            // Scans the cell's segments for any loop-back type and stops at the first one. Its
            // presence switches the right connector to the short fixed loop-back stub further
            // down.
            for (Int32 i = 0; (i <= (targetCell.Segments.Count - 1)); i++) {
                if ((targetCell.Segments[i].Type == LineTypes.Loopback)) {
                    backwardsLine = true;
                    break;
                }
            }


            // Both Yes and No connections are read straight from the result of Find. A decision
            // block is expected to carry both entries.
            Connection yesFlag = targetCell.Block.Connections.Find(Connections.YesConnection);
            Connection noFlag = targetCell.Block.Connections.Find(Connections.NoConnection);
            Connection BottomSide = null;
            Connection RightSide = null;
            String BottomSideLabel = string.Empty;
            String RightSideLabel = string.Empty;
            EasyTracStates bottomState;
            EasyTracStates rightState;

            // Only a Yes connection anchored at BottomCenter counts as 'Yes at the bottom'. Any
            // other Yes anchor, None included, puts the No connection, label and state at the
            // bottom and Yes on the right.
            if (yesFlag.SourceAnchor == Anchors.BottomCenter) {
                BottomSideLabel = FlowChart_Resources.Label_Yes;
                RightSideLabel = FlowChart_Resources.Label_No;
                BottomSide = yesFlag;
                RightSide = noFlag;
                bottomState = targetBlock.EasyTracState.YesState;
                rightState = targetBlock.EasyTracState.NoState;
            } else {
                BottomSideLabel = FlowChart_Resources.Label_No;
                RightSideLabel = FlowChart_Resources.Label_Yes;
                BottomSide = noFlag;
                RightSide = yesFlag;
                bottomState = targetBlock.EasyTracState.NoState;
                rightState = targetBlock.EasyTracState.YesState;
            }

            // Label text:
            //	YesFlag.SourceAnchor = "South" means the yes connection leaves from the bottom,
            //	so the 'Yes' label is drawn at the bottom and the 'No' label on the right.
            //	If the RightSide connection is on the Bottom Right, the right connector start point shifts there
            //	and the right label is drawn to the right of that point.
            //	Otherwise the labels, connections and states are swapped.

            GDI.PointF rightConnectStart;

            if (RightSide.SourceAnchor == Anchors.BottomRight) {
                rightConnectStart = DrawingMetrics.BottomRightConnectorStart;
            } else {
                rightConnectStart = DrawingMetrics.RightConnectorStart;
            }
            // Moves the right connector start, and the label placed from it, down by (Height - 1)
            // / 2 cell heights toward the middle of a tall block. The loop-back stub below does
            // not use this point.
            rightConnectStart.Y += ((targetBlock.Height - 1) / 2) * DrawingMetrics.CellSize.Height;

            //Bottom Connector
            Int32 SelectedSegmentID = ConnectorInx(cells, targetCell, BottomSide.SourceAnchor);
            // The assert only fires in debug builds. In release, a bottom anchor of None skips the
            // bottom connector, but the bottom label after it is still drawn. That label is placed
            // so its right edge is 2 units left of the block centre, just above the bottom edge:
            // centre X 50 and text width 18 put it at X 30.
            System.Diagnostics.Debug.Assert((BottomSide.SourceAnchor != Anchors.None), "bottomConnection.SourceAnchor != Anchors.None");
            if ((BottomSide.SourceAnchor != Anchors.None)) {
                // -1 means no segment starts at the bottom anchor. The stub then shows the
                // in-process line extension when that line begins in this cell, otherwise a short
                // stub in the bottom state's pen.
                if ((SelectedSegmentID == -1)) {
                    if (IPL.Address == targetCell.Address)
                        g.DrawLine(_DrawingCache.InProcessLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height) + DrawingMetrics.OutConnectorIPLExtension);
                    else {
                        GDI.Pen xLinePen = GetBlockTailLinePen(bottomState);
                        g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                    }
                } else if (!App.MonitorMode && selection.ConnectorIDs.Contains(SelectedSegmentID))
                    g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                else {
                    GDI.Pen xLinePen = GetBlockTailLinePen(bottomState);
                    g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                }
            }

            //The 'Yes'/'No' Label Bottom Side
            g.DrawString(BottomSideLabel, _DrawingCache.BlockNumberFont, _DrawingCache.BlockTextBrush, new GDI.PointF(DrawingMetrics.BlockCenter.X - g.MeasureString(BottomSideLabel, _DrawingCache.BlockNumberFont).Width - 2, DrawingMetrics.BlockBottomY - _DrawingCache.BlockEdgePen.Width + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height)));

            //Right Connector

            SelectedSegmentID = ConnectorInx(cells, targetCell, RightSide.SourceAnchor);
            // Computed once and shared by both right-connector branches. A SelectedSegmentID of -1
            // can only match if the selection holds -1.
            Boolean selectedConnections = selection.ConnectorIDs.Contains(SelectedSegmentID);
            // A loop-back cell always gets the fixed-length loop-back stub from the unadjusted
            // RightConnectorStart, so neither the BottomRight anchor nor the height shift moves
            // it.
            if (backwardsLine) {
                if (!App.MonitorMode & selectedConnections)
                    g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.RightConnectorStart.X, DrawingMetrics.RightConnectorStart.Y, DrawingMetrics.RightConnectorStart.X + DrawingMetrics.RightConnectorLoopBackLength, DrawingMetrics.RightConnectorStart.Y);
                else {
                    GDI.Pen xLinePen = GetBlockTailLinePen(rightState);
                    g.DrawLine(xLinePen, DrawingMetrics.RightConnectorStart.X, DrawingMetrics.RightConnectorStart.Y, DrawingMetrics.RightConnectorStart.X + DrawingMetrics.RightConnectorLoopBackLength, DrawingMetrics.RightConnectorStart.Y);
                }
            } else {
                // With no loop-back, -1 draws a short stub in the plain line pen. Otherwise the
                // full connector is drawn in the selected pen or in the right-hand state's pen.
                System.Diagnostics.Debug.Assert((RightSide.SourceAnchor != Anchors.None), "rightSideConnection.SourceAnchor != Anchors.None");
                if ((SelectedSegmentID == -1))
                    g.DrawLine(_DrawingCache.LinePen, rightConnectStart.X, rightConnectStart.Y, rightConnectStart.X + DrawingMetrics.RightConnectorNoConnectionLength, rightConnectStart.Y);
                else if (selectedConnections)
                    g.DrawLine(_DrawingCache.LinePenSelected, rightConnectStart.X, rightConnectStart.Y, rightConnectStart.X + DrawingMetrics.RightConnectorConnectionLength, rightConnectStart.Y);
                else {
                    GDI.Pen xLinePen = GetBlockTailLinePen(rightState);
                    g.DrawLine(xLinePen, rightConnectStart.X, rightConnectStart.Y, rightConnectStart.X + DrawingMetrics.RightConnectorConnectionLength, rightConnectStart.Y);
                }
            }

            // The right label starts 2 units right of the connector start and one text height
            // above it, so it sits on top of the line. Example: start (80, 30) and a text height
            // of 12 place the label at (82, 18).
            GDI.PointF rightLabelStart = new GDI.PointF(rightConnectStart.X + 2, rightConnectStart.Y - g.MeasureString(RightSideLabel, _DrawingCache.BlockNumberFont).Height);
            g.DrawString(RightSideLabel, _DrawingCache.BlockNumberFont, _DrawingCache.BlockTextBrush, rightLabelStart);

            // Compare blocks get two extra vertical bars. They drop from the inner ends of the top
            // edges to just below the bottom edges, one unit past the bottom Y, and are not
            // extended for taller blocks.
            if (targetBlock.Type == BlockTypes.Compare) {
                g.DrawLine(_DrawingCache.BlockEdgePen,
                        DrawingMetrics.DiamondRightTopEnd.X,
                        DrawingMetrics.DiamondRightTopEnd.Y,
                        DrawingMetrics.DiamondRightTopEnd.X,
                        DrawingMetrics.DiamondRightBottomStart.Y + 1);

                g.DrawLine(_DrawingCache.BlockEdgePen,
                        DrawingMetrics.DiamondLeftTopEnd.X,
                        DrawingMetrics.DiamondLeftTopEnd.Y,
                        DrawingMetrics.DiamondLeftTopEnd.X,
                        DrawingMetrics.DiamondLeftBottomEnd.Y + 1);
            }
        }

        public void DiamondBlock_OneDestination(GDI.Graphics g, Cells cells, Cell targetCell, Selections selection, SegmentPoint iplStart, Boolean colorBlocks) {
            // Draws a single-row decision-shaped block whose loop-back lines are always present
            // and coloured from the block's own trace state. DoLoop blocks also get the bottom out
            // connector and fixed Yes/No labels.
            g.SmoothingMode = Drawing2D.SmoothingMode.HighQuality;

            // Held at zero, so every offset built from it vanishes and the shape keeps its one-row
            // size whatever the block's Height.
            Single RoundedExtraHeight = 0.0f;

            GDI.Pen blockPen = null;
            if (colorBlocks)
                blockPen = new GDI.Pen(_DrawingCache.BlockFillBrush, 1.0F);
            else
                blockPen = new GDI.Pen(_DrawingCache.DesignerBrush, 1.0F);

            // Same clockwise outline as DiamondBlock. Each multiplied offset here evaluates to
            // zero.
            Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();
            path.AddLine(DrawingMetrics.DiamondRightTopStart, DrawingMetrics.DiamondRightTopEnd);
            path.AddArc(DrawingMetrics.DiamondUpperRightCornerArc, DrawingMetrics.DiamondUpperRightCornerStartAngle, DrawingMetrics.DiamondUpperRightCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondRightSideStart.X, DrawingMetrics.DiamondRightSideStart.Y, DrawingMetrics.DiamondRightSideEnd.X, DrawingMetrics.DiamondRightSideEnd.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height));
            path.AddArc(DrawingMetrics.DiamondLowerRightCornerArc.X, DrawingMetrics.DiamondLowerRightCornerArc.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerRightCornerArc.Width, DrawingMetrics.DiamondLowerRightCornerArc.Height, DrawingMetrics.DiamondLowerRightCornerStartAngle, DrawingMetrics.DiamondLowerRightCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondRightBottomStart.X, DrawingMetrics.DiamondRightBottomStart.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondRightBottomEnd.X, DrawingMetrics.DiamondRightBottomEnd.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height));
            path.AddLine(DrawingMetrics.DiamondLeftBottomStart.X, DrawingMetrics.DiamondLeftBottomStart.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLeftBottomEnd.X, DrawingMetrics.DiamondLeftBottomEnd.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height));
            path.AddArc(DrawingMetrics.DiamondLowerLeftCornerArc.X, DrawingMetrics.DiamondLowerLeftCornerArc.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerLeftCornerArc.Width, DrawingMetrics.DiamondLowerLeftCornerArc.Height, DrawingMetrics.DiamondLowerLeftCornerStartAngle, DrawingMetrics.DiamondLowerLeftCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondLeftSideStart.X, DrawingMetrics.DiamondLeftSideStart.Y, DrawingMetrics.DiamondLeftSideEnd.X, DrawingMetrics.DiamondLeftSideEnd.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height));
            path.AddArc(DrawingMetrics.DiamondUpperLeftCornerArc, DrawingMetrics.DiamondUpperLeftCornerStartAngle, DrawingMetrics.DiamondUpperLeftCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondLeftTopStart, DrawingMetrics.DiamondLeftTopEnd);

            // Stroke with the temporary fill-coloured pen, fill, then dispose the pen and the path
            // before retracing the edge.
            g.DrawPath(blockPen, path);

            if (colorBlocks)
                g.FillPath(_DrawingCache.BlockFillBrush, path);
            else
                g.FillPath(_DrawingCache.DesignerBrush, path);
            blockPen.Dispose();

            path.Dispose();

            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondRightTopStart, DrawingMetrics.DiamondRightTopEnd);
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondUpperRightCornerArc, DrawingMetrics.DiamondUpperRightCornerStartAngle, DrawingMetrics.DiamondUpperRightCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondRightSideStart.X, DrawingMetrics.DiamondRightSideStart.Y, DrawingMetrics.DiamondRightSideEnd.X, DrawingMetrics.DiamondRightSideEnd.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLowerRightCornerArc.X, DrawingMetrics.DiamondLowerRightCornerArc.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerRightCornerArc.Width, DrawingMetrics.DiamondLowerRightCornerArc.Height, DrawingMetrics.DiamondLowerRightCornerStartAngle, DrawingMetrics.DiamondLowerRightCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondRightBottomStart.X, DrawingMetrics.DiamondRightBottomStart.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondRightBottomEnd.X, DrawingMetrics.DiamondRightBottomEnd.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height));
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLeftBottomStart.X, DrawingMetrics.DiamondLeftBottomStart.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLeftBottomEnd.X, DrawingMetrics.DiamondLeftBottomEnd.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLowerLeftCornerArc.X, DrawingMetrics.DiamondLowerLeftCornerArc.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerLeftCornerArc.Width, DrawingMetrics.DiamondLowerLeftCornerArc.Height, DrawingMetrics.DiamondLowerLeftCornerStartAngle, DrawingMetrics.DiamondLowerLeftCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLeftSideStart.X, DrawingMetrics.DiamondLeftSideStart.Y, DrawingMetrics.DiamondLeftSideEnd.X, DrawingMetrics.DiamondLeftSideEnd.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondUpperLeftCornerArc, DrawingMetrics.DiamondUpperLeftCornerStartAngle, DrawingMetrics.DiamondUpperLeftCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLeftTopStart, DrawingMetrics.DiamondLeftTopEnd);

            g.SmoothingMode = Drawing2D.SmoothingMode.Default;

            // One pen for all loop-back pieces, chosen from BlockState rather than OutState.
            GDI.Pen loopLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.BlockState);

            // PermanentLoopBackLine is a fixed list of line pieces in cell coordinates, drawn as
            // is for every such block.
            foreach (DrawingMetrics.LineF line in DrawingMetrics.PermanentLoopBackLine) {
                g.DrawLine(loopLinePen, line.Start, line.End);
            }

            GDI.Brush lineBrush = _DrawingCache.LineBrush;
            // The loop ends with a down-pointing arrowhead at the TopCenter anchor, filled with
            // the plain line brush. It is always drawn unselected.
            DrawPermanentLineEnd(g, Directions.Down, DrawingMetrics.AnchorPoints[(Int32)Anchors.TopCenter], loopLinePen, lineBrush, false);

            // Only DoLoop blocks get labels and a bottom connector here. The No label is always on
            // the right and Yes always at the bottom, whatever the connection anchors say.
            if (targetCell.Block.Type == BlockTypes.DoLoop) {
                String rightLabel = FlowChart_Resources.Label_No;
                String bottomLabel = FlowChart_Resources.Label_Yes;
                // The unadjusted RightConnectorStart is used, which suits a block drawn at one-row
                // size.
                GDI.PointF rightConnectStart = DrawingMetrics.RightConnectorStart;

                Connection bottomConnection = targetCell.Block.Connections.Find(Connections.OutConnection);
                // Looked up before the assert, as in DiamondBlock. The bottom connector follows
                // the same -1, in-process, selected and state-pen order.
                Int32 bottomSelectedSegmentID = ConnectorInx(cells, targetCell, bottomConnection.SourceAnchor);
                System.Diagnostics.Debug.Assert((bottomConnection.SourceAnchor != Anchors.None), "bottomConnection.SourceAnchor != Anchors.None");
                if ((bottomConnection.SourceAnchor != Anchors.None)) {
                    if (bottomSelectedSegmentID == -1) {
                        if (iplStart.Address == targetCell.Address)
                            g.DrawLine(_DrawingCache.InProcessLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + (RoundedExtraHeight * DrawingMetrics.CellSize.Height) + DrawingMetrics.OutConnectorIPLExtension);
                        else {
                            GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                            g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + (RoundedExtraHeight * DrawingMetrics.CellSize.Height));
                        }
                    } else if (!App.MonitorMode && selection.ConnectorIDs.Contains(bottomSelectedSegmentID))
                        g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + (RoundedExtraHeight * DrawingMetrics.CellSize.Height));
                    else {
                        GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                        g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + (RoundedExtraHeight * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + (RoundedExtraHeight * DrawingMetrics.CellSize.Height));
                    }
                }

                // Bottom label placed right-aligned 2 units left of the block centre, on the
                // bottom edge less the edge pen width.
                g.DrawString(bottomLabel, _DrawingCache.BlockNumberFont, _DrawingCache.BlockTextBrush, new GDI.PointF(DrawingMetrics.BlockCenter.X - g.MeasureString(bottomLabel, _DrawingCache.BlockNumberFont).Width - 2, DrawingMetrics.BlockBottomY - _DrawingCache.BlockEdgePen.Width + (RoundedExtraHeight * DrawingMetrics.CellSize.Height)));

                // The right label sits one text height above RightConnectorStart, 2 units to its
                // right. Only the label is drawn; this method adds no right connector line.
                GDI.PointF rightLabelStart = new GDI.PointF(rightConnectStart.X + 2, rightConnectStart.Y - g.MeasureString(rightLabel, _DrawingCache.BlockNumberFont).Height);
                g.DrawString(rightLabel, _DrawingCache.BlockNumberFont, _DrawingCache.BlockTextBrush, rightLabelStart);
            }
        }

        // Method to Draw an Arrow block and all it's Peripheral Lines
        // Invoked by DrawCell method
        public void ArrowBlock(GDI.Graphics g, Cells cells, Cell targetCell, Selections Selection, SegmentPoint IPL, Boolean colorBlocks) {
            // Draws the arrow-shaped begin/return block from fixed metric points, then a stem that
            // depends on the block type. The block's Height is not used, so the shape never grows.
            BlockBase targetBlock = targetCell.Block;

            GDI.Pen blockPen = null;
            if (colorBlocks)
                blockPen = new GDI.Pen(_DrawingCache.BlockFillBrush, 1.0F);
            else
                blockPen = new GDI.Pen(_DrawingCache.DesignerBrush, 1.0F);

            // Seven straight edges form the closed arrow outline: down the right side, out along
            // the right flange, in to the bottom point, then back up the left. The last edge
            // returns to the starting top-right corner.
            Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();
            path.AddLine(DrawingMetrics.ArrowRightSideTop, DrawingMetrics.ArrowRightSideBottom);
            path.AddLine(DrawingMetrics.ArrowRightSideBottom, DrawingMetrics.ArrowRightFlangeEnd);
            path.AddLine(DrawingMetrics.ArrowRightFlangeEnd, DrawingMetrics.ArrowBottomPoint);
            path.AddLine(DrawingMetrics.ArrowBottomPoint, DrawingMetrics.ArrowLeftFlangeEnd);
            path.AddLine(DrawingMetrics.ArrowLeftFlangeEnd, DrawingMetrics.ArrowLeftSideBottom);
            path.AddLine(DrawingMetrics.ArrowLeftSideBottom, DrawingMetrics.ArrowLeftSideTop);
            path.AddLine(DrawingMetrics.ArrowLeftSideTop, DrawingMetrics.ArrowRightSideTop);

            g.DrawPath(blockPen, path);

            if (colorBlocks)
                g.FillPath(_DrawingCache.BlockFillBrush, path);
            else
                g.FillPath(_DrawingCache.DesignerBrush, path);

            blockPen.Dispose();

            path.Dispose();

            // Edges are retraced with the cache pen. No smoothing mode is set before them, so they
            // use whatever mode the Graphics already had.
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.ArrowRightSideTop, DrawingMetrics.ArrowRightSideBottom);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.ArrowRightSideBottom, DrawingMetrics.ArrowRightFlangeEnd);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.ArrowRightFlangeEnd, DrawingMetrics.ArrowBottomPoint);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.ArrowBottomPoint, DrawingMetrics.ArrowLeftFlangeEnd);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.ArrowLeftFlangeEnd, DrawingMetrics.ArrowLeftSideBottom);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.ArrowLeftSideBottom, DrawingMetrics.ArrowLeftSideTop);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.ArrowLeftSideTop, DrawingMetrics.ArrowRightSideTop);

            // Only Begin and Return get a stem; any other type gets none.
            switch (targetBlock.Type) {
                // A Begin block gets a stem from the arrow's bottom point straight down to the
                // BottomCenter anchor, where the first segment starts.
                case BlockTypes.Begin:
                    if (targetBlock.Connections[0].DestAnchor != Anchors.None) {
                        g.DrawLine(_DrawingCache.BlockEdgePen, new GDI.PointF(DrawingMetrics.BlockCenter.X, DrawingMetrics.ArrowBottomPoint.Y), DrawingMetrics.AnchorPoints[(Int32)Anchors.BottomCenter]);
                    } else {
                        g.DrawLine(_DrawingCache.BlockEdgePen, new GDI.PointF(DrawingMetrics.BlockCenter.X, DrawingMetrics.ArrowBottomPoint.Y), DrawingMetrics.AnchorPoints[(Int32)Anchors.BottomCenter]);
                    }
                    break;
                // A Return block gets a stem from the TopCenter anchor down to the arrow's top
                // edge, where the incoming line arrives.
                case BlockTypes.Return:
                    g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.AnchorPoints[(Int32)Anchors.TopCenter], new GDI.PointF(DrawingMetrics.BlockCenter.X, DrawingMetrics.ArrowRightSideTop.Y));
                    break;
            }


            // Left at Default for the next drawing call.
            g.SmoothingMode = Drawing2D.SmoothingMode.Default;
        }

        // Method to Draw a 3D Square block and all it's Peripheral Lines
        // Invoked by DrawCell method
        public void SquareBlock_3D(GDI.Graphics g, Cells cells, Cell targetCell, Selections Selection, SegmentPoint IPL, Boolean ColorBlocks) {
            // Draws a box with a visible top face and right side. It uses two scaled copies of
            // BlockRect, one shifted up and one shifted right. The front face grows with the
            // block's Height, the out connector matches SquareBlock, and the faces are filled
            // before the edges are traced.
            BlockBase targetBlock = targetCell.Block;

            // The back rectangle moves up by Offset3D.Y and is scaled from its top-left corner.
            // Example: BlockRect (10, 10, 40, 40), Offset3D (6, 6) and Scale3D 0.9 give (10, 4,
            // 36, 36).
            GDI.RectangleF backRectangle = DrawingMetrics.BlockRect;
            backRectangle.Y -= DrawingMetrics.Offset3D.Y;
            backRectangle.Width *= DrawingMetrics.Scale3D;
            backRectangle.Height *= DrawingMetrics.Scale3D;

            // The front rectangle moves right by Offset3D.X instead. With the same numbers it
            // becomes (16, 10, 36, 36), so the two differ by 6 in each direction and their corners
            // form the depth edges.
            GDI.RectangleF frontRectangle = DrawingMetrics.BlockRect;
            frontRectangle.X += DrawingMetrics.Offset3D.X;
            frontRectangle.Width *= DrawingMetrics.Scale3D;
            frontRectangle.Height *= DrawingMetrics.Scale3D;

            GDI.Pen blockPen;
            GDI.Brush drawingBrush;
            // One brush fills all faces, and a 1-pixel pen from the same brush strokes each face
            // path so the fill reaches the face borders.
            if (ColorBlocks) {
                drawingBrush = _DrawingCache.BlockFillBrush;
                blockPen = new GDI.Pen(_DrawingCache.BlockFillBrush, 1.0F);
            } else {
                drawingBrush = _DrawingCache.DesignerBrush;
                blockPen = new GDI.Pen(_DrawingCache.DesignerBrush, 1.0F);
            }

            // The front face is filled as a square of the scaled width plus (Height - 1) cell
            // heights, rounded up to whole pixels like the flat square block.
            g.FillRectangle(drawingBrush, GDI.Rectangle.Ceiling(new GDI.RectangleF(backRectangle.Left, backRectangle.Top, backRectangle.Width, backRectangle.Width + (targetBlock.Height - 1) * DrawingMetrics.CellSize.Height)));

            // Top face: back top-left to front top-left, along the front top, back to the back
            // top-right, then across the back top.
            Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();
            path.AddLine(new GDI.PointF(backRectangle.Left, backRectangle.Top), new GDI.PointF(frontRectangle.Left, frontRectangle.Top));
            path.AddLine(new GDI.PointF(frontRectangle.Left, frontRectangle.Top), new GDI.PointF(frontRectangle.Right, frontRectangle.Top));
            path.AddLine(new GDI.PointF(frontRectangle.Right, frontRectangle.Top), new GDI.PointF(backRectangle.Right, backRectangle.Top));
            path.AddLine(new GDI.PointF(backRectangle.Right, backRectangle.Top), new GDI.PointF(backRectangle.Left, backRectangle.Top));
            g.DrawPath(blockPen, path);
            g.FillPath(drawingBrush, path);


            // Right-side face: a quadrilateral between the right edges of the two rectangles. It
            // uses their scaled heights and does not include the extra rows.
            path = new Drawing2D.GraphicsPath();
            path.AddLine(new GDI.PointF(backRectangle.Right, backRectangle.Top), new GDI.PointF(frontRectangle.Right, frontRectangle.Top));
            path.AddLine(new GDI.PointF(frontRectangle.Right, frontRectangle.Top), new GDI.PointF(frontRectangle.Right, frontRectangle.Bottom));
            path.AddLine(new GDI.PointF(frontRectangle.Right, frontRectangle.Bottom), new GDI.PointF(backRectangle.Right, backRectangle.Bottom));
            path.AddLine(new GDI.PointF(backRectangle.Right, backRectangle.Bottom), new GDI.PointF(backRectangle.Right, backRectangle.Top));
            g.DrawPath(blockPen, path);
            g.FillPath(drawingBrush, path);

            blockPen.Dispose();

            // The front face outline uses the stretched height. The eight depth and face edges
            // retrace both path outlines, with the shared top-right depth edge drawn twice.
            g.DrawRectangle(_DrawingCache.BlockEdgePen, backRectangle.Left, backRectangle.Top, backRectangle.Width, backRectangle.Width + (targetBlock.Height - 1) * DrawingMetrics.CellSize.Height);
            g.DrawLine(_DrawingCache.BlockEdgePen, backRectangle.Left, backRectangle.Top, frontRectangle.Left, frontRectangle.Top);
            g.DrawLine(_DrawingCache.BlockEdgePen, frontRectangle.Left, frontRectangle.Top, frontRectangle.Right, frontRectangle.Top);
            g.DrawLine(_DrawingCache.BlockEdgePen, frontRectangle.Right, frontRectangle.Top, backRectangle.Right, backRectangle.Top);
            g.DrawLine(_DrawingCache.BlockEdgePen, backRectangle.Right, backRectangle.Top, backRectangle.Left, backRectangle.Top);
            g.DrawLine(_DrawingCache.BlockEdgePen, backRectangle.Right, backRectangle.Top, frontRectangle.Right, frontRectangle.Top);
            g.DrawLine(_DrawingCache.BlockEdgePen, frontRectangle.Right, frontRectangle.Top, frontRectangle.Right, frontRectangle.Bottom);
            g.DrawLine(_DrawingCache.BlockEdgePen, frontRectangle.Right, frontRectangle.Bottom, backRectangle.Right, backRectangle.Bottom);
            g.DrawLine(_DrawingCache.BlockEdgePen, backRectangle.Right, backRectangle.Bottom, backRectangle.Right, backRectangle.Top);


            // Same out-connector logic as SquareBlock, measured from OutConnectorStart. The 3D
            // offsets do not move it.
            if (!(targetCell.Block is NoDestinationBlock)) {
                Connection bottomConnection = targetCell.Block.Connections.Find(Connections.OutConnection);
                if (bottomConnection.SourceAnchor != Anchors.None) {
                    int SelectedSegmentID = ConnectorInx(cells, targetCell, bottomConnection.SourceAnchor);
                    if (SelectedSegmentID == -1) {
                        // Last line of all connections but only appears if it is part of a permanent line.
                        // Highlights in green if we are drawing an In Process Line (and if it is the right cell for it to be drawn in)
                        if (IPL.Address == targetCell.Address)
                            g.DrawLine(_DrawingCache.InProcessLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height) + DrawingMetrics.OutConnectorIPLExtension);
                        else {
                            GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                            g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                        }
                    } else {
                        // Connection at the moment appears in blue when it is selected so you know which line you are deleting or whatever.
                        if (!App.MonitorMode && Selection.ConnectorIDs.Contains(SelectedSegmentID))
                            g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                        else {
                            GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                            g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                        }
                    }
                }
            }
        }

        // Method to Draw a 3D Square block and all it's Peripheral Lines
        // Invoked by DrawCell method
        public void SquareBlock_3D_Small(GDI.Graphics g, Cells cells, Cell targetCell, Selections Selection, SegmentPoint IPL, Boolean ColorBlocks) {
            // Draws a small, flat 3D box centred in the cell, with a connector line passing
            // through it top and bottom. Block Height is ignored, so the box and lines keep
            // one-row size.
            BlockBase targetBlock = targetCell.Block;
            // Width and height fractions of BlockRect for the inner box: 90 per cent of the width,
            // 35 per cent of the height.
            var innerSize = new GDI.PointF(0.90F, 0.35F);

            // Example: BlockRect 40 by 40 with Scale3D 1 gives a 36 by 14 box. Centred on
            // BlockCenter (50, 50), it starts at (32, 43).
            GDI.RectangleF backRectangle = DrawingMetrics.BlockRect;
            backRectangle.Width *= innerSize.X * DrawingMetrics.Scale3D;
            backRectangle.Height *= innerSize.Y * DrawingMetrics.Scale3D;
            backRectangle.X = DrawingMetrics.BlockCenter.X - backRectangle.Width / 2F;
            backRectangle.Y = DrawingMetrics.BlockCenter.Y - backRectangle.Height / 2F;

            // The two copies are split symmetrically around the centred box, half the 3D offset
            // each way. With Offset3D (6, 6), back starts at (29, 40) and front at (35, 46).
            GDI.RectangleF frontRectangle = backRectangle;
            backRectangle.X -= DrawingMetrics.Offset3D.X / 2F;
            backRectangle.Y -= DrawingMetrics.Offset3D.Y / 2F;
            frontRectangle.X += DrawingMetrics.Offset3D.X / 2F;
            frontRectangle.Y += DrawingMetrics.Offset3D.Y / 2F;

            GDI.Pen blockPen;
            GDI.Brush drawingBrush;
            if (ColorBlocks) {
                drawingBrush = _DrawingCache.BlockFillBrush;
                blockPen = new GDI.Pen(_DrawingCache.BlockFillBrush, 1.0F);
            } else {
                drawingBrush = _DrawingCache.DesignerBrush;
                blockPen = new GDI.Pen(_DrawingCache.DesignerBrush, 1.0F);
            }

            // Only this fill uses the unrounded float rectangle; the faces are filled as paths.
            g.FillRectangle(drawingBrush, backRectangle);

            Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();
            path.AddLine(new GDI.PointF(backRectangle.Left, backRectangle.Top), new GDI.PointF(frontRectangle.Left, frontRectangle.Top));
            path.AddLine(new GDI.PointF(frontRectangle.Left, frontRectangle.Top), new GDI.PointF(frontRectangle.Right, frontRectangle.Top));
            path.AddLine(new GDI.PointF(frontRectangle.Right, frontRectangle.Top), new GDI.PointF(backRectangle.Right, backRectangle.Top));
            path.AddLine(new GDI.PointF(backRectangle.Right, backRectangle.Top), new GDI.PointF(backRectangle.Left, backRectangle.Top));
            g.DrawPath(blockPen, path);
            g.FillPath(drawingBrush, path);

            path = new Drawing2D.GraphicsPath();
            path.AddLine(new GDI.PointF(backRectangle.Right, backRectangle.Top), new GDI.PointF(frontRectangle.Right, frontRectangle.Top));
            path.AddLine(new GDI.PointF(frontRectangle.Right, frontRectangle.Top), new GDI.PointF(frontRectangle.Right, frontRectangle.Bottom));
            path.AddLine(new GDI.PointF(frontRectangle.Right, frontRectangle.Bottom), new GDI.PointF(backRectangle.Right, backRectangle.Bottom));
            path.AddLine(new GDI.PointF(backRectangle.Right, backRectangle.Bottom), new GDI.PointF(backRectangle.Right, backRectangle.Top));
            g.DrawPath(blockPen, path);
            g.FillPath(drawingBrush, path);

            blockPen.Dispose();

            // The back face outline uses its own height here, unlike SquareBlock_3D, which
            // stretches it with extra rows.
            g.DrawRectangle(_DrawingCache.BlockEdgePen, backRectangle.Left, backRectangle.Top, backRectangle.Width, backRectangle.Height);
            g.DrawLine(_DrawingCache.BlockEdgePen, backRectangle.Left, backRectangle.Top, frontRectangle.Left, frontRectangle.Top);
            g.DrawLine(_DrawingCache.BlockEdgePen, frontRectangle.Left, frontRectangle.Top, frontRectangle.Right, frontRectangle.Top);
            g.DrawLine(_DrawingCache.BlockEdgePen, frontRectangle.Right, frontRectangle.Top, backRectangle.Right, backRectangle.Top);
            g.DrawLine(_DrawingCache.BlockEdgePen, backRectangle.Right, backRectangle.Top, backRectangle.Left, backRectangle.Top);
            g.DrawLine(_DrawingCache.BlockEdgePen, backRectangle.Right, backRectangle.Top, frontRectangle.Right, frontRectangle.Top);
            g.DrawLine(_DrawingCache.BlockEdgePen, frontRectangle.Right, frontRectangle.Top, frontRectangle.Right, frontRectangle.Bottom);
            g.DrawLine(_DrawingCache.BlockEdgePen, frontRectangle.Right, frontRectangle.Bottom, backRectangle.Right, backRectangle.Bottom);
            g.DrawLine(_DrawingCache.BlockEdgePen, backRectangle.Right, backRectangle.Bottom, backRectangle.Right, backRectangle.Top);

            // No NoDestinationBlock test here, so the block must carry an OutConnection entry
            // whose anchor can be read.
            Connection bottomConnection = targetCell.Block.Connections.Find(Connections.OutConnection);
            if (bottomConnection.SourceAnchor != Anchors.None) {
                int SelectedSegmentID = ConnectorInx(cells, targetCell, bottomConnection.SourceAnchor);
                // Each connector style draws two pieces with the same pen. One runs from the box's
                // bottom down to the connector end; the other runs from the cell's block top down
                // to the middle of the box's top depth edge, as if the line passes behind the box.
                if (SelectedSegmentID == -1) {
                    // Last line of all connections but only appears if it is part of a permanent line.
                    // Highlights in green if we are drawing an In Process Line (and if it is the right cell for it to be drawn in)
                    if (IPL.Address == targetCell.Address) {
                        // The lower piece starts at backRectangle.Bottom, not at
                        // OutConnectorStart, so it begins right at the box. The in-process version
                        // still adds the IPL extension at the far end.
                        g.DrawLine(_DrawingCache.InProcessLinePen, DrawingMetrics.OutConnectorStart.X, backRectangle.Bottom, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + DrawingMetrics.OutConnectorIPLExtension);
                        g.DrawLine(_DrawingCache.InProcessLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.BlockRect.Top, DrawingMetrics.OutConnectorStart.X, frontRectangle.Top + Math.Abs(DrawingMetrics.Offset3D.Y) / 2F);
                    } else {
                        GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                        g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, backRectangle.Bottom, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength);
                        g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.BlockRect.Top, DrawingMetrics.OutConnectorStart.X, frontRectangle.Top + Math.Abs(DrawingMetrics.Offset3D.Y) / 2F);
                    }
                } else {
                    // Connection at the moment appears in blue when it is selected so you know which line you are deleting or whatever.
                    if (!App.MonitorMode && Selection.ConnectorIDs.Contains(SelectedSegmentID)) {
                        g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.OutConnectorStart.X, backRectangle.Bottom, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength);
                        g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.BlockRect.Top, DrawingMetrics.OutConnectorStart.X, frontRectangle.Top + Math.Abs(DrawingMetrics.Offset3D.Y) / 2F);
                    } else {
                        GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                        g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, backRectangle.Bottom, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength);
                        g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.BlockRect.Top, DrawingMetrics.OutConnectorStart.X, frontRectangle.Top + Math.Abs(DrawingMetrics.Offset3D.Y) / 2F);
                    }
                }
            }
        }

        // Method to Draw a 3D Diamond (Decision) block and all it's Peripheral Lines
        // Invoked by DrawCell method
        public void DiamondBlock_3D(GDI.Graphics g, Cells cells, Cell targetCell, Selections selection, SegmentPoint IPL, Boolean colorBlocks) {
            // Draws a decision block in 3D. It draws the front face, a right-hand side strip
            // joining the face to a copy moved by OffsetPoint and OffsetRect, and a small top-left
            // strip. The Yes/No connectors and labels follow the same rules as DiamondBlock.
            g.SmoothingMode = Drawing2D.SmoothingMode.HighQuality;
            BlockBase targetBlock = targetCell.Block;

            GDI.Pen blockPen = null;
            if (colorBlocks)
                blockPen = new GDI.Pen(_DrawingCache.BlockFillBrush, 1.0F);
            else
                blockPen = new GDI.Pen(_DrawingCache.DesignerBrush, 1.0F);
            Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();

            // Front face outline: same clockwise order and height stretch as the flat diamond,
            // using the _3D point set.
            path.AddLine(DrawingMetrics.DiamondRightTopStart_3D, DrawingMetrics.DiamondRightTopEnd_3D);
            path.AddArc(DrawingMetrics.DiamondUpperRightCornerArc_3D, DrawingMetrics.DiamondUpperRightCornerStartAngle, DrawingMetrics.DiamondUpperRightCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondRightSideStart_3D.X, DrawingMetrics.DiamondRightSideStart_3D.Y, DrawingMetrics.DiamondRightSideEnd_3D.X, DrawingMetrics.DiamondRightSideEnd_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            path.AddArc(DrawingMetrics.DiamondLowerRightCornerArc_3D.X, DrawingMetrics.DiamondLowerRightCornerArc_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerRightCornerArc_3D.Width, DrawingMetrics.DiamondLowerRightCornerArc_3D.Height, DrawingMetrics.DiamondLowerRightCornerStartAngle, DrawingMetrics.DiamondLowerRightCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondRightBottomStart_3D.X, DrawingMetrics.DiamondRightBottomStart_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondRightBottomEnd_3D.X, DrawingMetrics.DiamondRightBottomEnd_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            path.AddLine(DrawingMetrics.DiamondLeftBottomStart_3D.X, DrawingMetrics.DiamondLeftBottomStart_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLeftBottomEnd_3D.X, DrawingMetrics.DiamondLeftBottomEnd_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            path.AddArc(DrawingMetrics.DiamondLowerLeftCornerArc_3D.X, DrawingMetrics.DiamondLowerLeftCornerArc_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerLeftCornerArc_3D.Width, DrawingMetrics.DiamondLowerLeftCornerArc_3D.Height, DrawingMetrics.DiamondLowerLeftCornerStartAngle, DrawingMetrics.DiamondLowerLeftCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondLeftSideStart_3D.X, DrawingMetrics.DiamondLeftSideStart_3D.Y, DrawingMetrics.DiamondLeftSideEnd_3D.X, DrawingMetrics.DiamondLeftSideEnd_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            path.AddArc(DrawingMetrics.DiamondUpperLeftCornerArc_3D, DrawingMetrics.DiamondUpperLeftCornerStartAngle, DrawingMetrics.DiamondUpperLeftCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondLeftTopStart_3D, DrawingMetrics.DiamondLeftTopEnd_3D);

            g.DrawPath(blockPen, path);
            if (colorBlocks)
                g.FillPath(_DrawingCache.BlockFillBrush, path);
            else
                g.FillPath(_DrawingCache.DesignerBrush, path);

            //right diamond

            path = new Drawing2D.GraphicsPath();
            // Side strip: follows the face's right side, steps out to the offset copy with
            // OffsetPoint, runs back along the offset edge using the reverse start and sweep
            // angles, and closes at the face's top-right start.
            path.AddLine(DrawingMetrics.DiamondRightTopStart_3D, DrawingMetrics.DiamondRightTopEnd_3D);
            path.AddArc(DrawingMetrics.DiamondUpperRightCornerArc_3D, DrawingMetrics.DiamondUpperRightCornerStartAngle, DrawingMetrics.DiamondUpperRightCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondRightSideStart_3D.X, DrawingMetrics.DiamondRightSideStart_3D.Y, DrawingMetrics.DiamondRightSideEnd_3D.X, DrawingMetrics.DiamondRightSideEnd_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            // OffsetPoint and OffsetRect move a point or rectangle by the 3D depth. Using them on
            // both the face and the strip keeps the two aligned.
            path.AddLine(DrawingMetrics.DiamondRightSideEnd_3D, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightSideEnd_3D));
            path.AddArc(DrawingMetrics.DiamondLowerRightCornerArc_3D.X, DrawingMetrics.DiamondLowerRightCornerArc_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerRightCornerArc_3D.Width, DrawingMetrics.DiamondLowerRightCornerArc_3D.Height, DrawingMetrics.DiamondLowerRightCornerStartAngle, DrawingMetrics.DiamondLowerRightCornerSweepAngle);
            path.AddLine(DrawingMetrics.DiamondRightBottomStart_3D, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightBottomStart_3D));
            path.AddArc(DrawingMetrics.OffsetRect(DrawingMetrics.DiamondLowerRightCornerArc_3D).X, DrawingMetrics.OffsetRect(DrawingMetrics.DiamondLowerRightCornerArc_3D).Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OffsetRect(DrawingMetrics.DiamondLowerRightCornerArc_3D).Width, DrawingMetrics.OffsetRect(DrawingMetrics.DiamondLowerRightCornerArc_3D).Height, DrawingMetrics.DiamondLowerRightCornerReverseStartAngle, DrawingMetrics.DiamondLowerRightCornerReverseSweepAngle);
            path.AddLine(DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightSideEnd_3D).X, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightSideEnd_3D).Y, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightSideStart_3D).X, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightSideStart_3D).Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            path.AddArc(DrawingMetrics.OffsetRect(DrawingMetrics.DiamondUpperRightCornerArc_3D), DrawingMetrics.DiamondUpperRightCornerReverseStartAngle, DrawingMetrics.DiamondUpperRightCornerReverseSweepAngle);
            path.AddLine(DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightTopEnd_3D), DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightTopStart_3D));
            path.AddLine(DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightTopStart_3D), DrawingMetrics.DiamondRightTopStart_3D);

            g.DrawPath(blockPen, path);
            if (colorBlocks)
                g.FillPath(_DrawingCache.BlockFillBrush, path);
            else
                g.FillPath(_DrawingCache.DesignerBrush, path);

            //left diamond

            path = new Drawing2D.GraphicsPath();
            // Top-left strip: a four-sided figure between the left top edge and its offset copy.
            path.AddLine(DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondLeftTopEnd_3D), DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondLeftTopStart_3D));
            path.AddLine(DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondLeftTopStart_3D), DrawingMetrics.DiamondLeftTopStart_3D);
            path.AddLine(DrawingMetrics.DiamondLeftTopStart_3D, DrawingMetrics.DiamondLeftTopEnd_3D);
            path.AddLine(DrawingMetrics.DiamondLeftTopEnd_3D, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondLeftTopEnd_3D));

            g.DrawPath(blockPen, path);
            if (colorBlocks)
                g.FillPath(_DrawingCache.BlockFillBrush, path);
            else
                g.FillPath(_DrawingCache.DesignerBrush, path);

            blockPen.Dispose();

            // Front face edges are retraced first, with the same height offsets as the face path.
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondRightTopStart_3D, DrawingMetrics.DiamondRightTopEnd_3D);
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondUpperRightCornerArc_3D, DrawingMetrics.DiamondUpperRightCornerStartAngle, DrawingMetrics.DiamondUpperRightCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondRightSideStart_3D.X, DrawingMetrics.DiamondRightSideStart_3D.Y, DrawingMetrics.DiamondRightSideEnd_3D.X, DrawingMetrics.DiamondRightSideEnd_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLowerRightCornerArc_3D.X, DrawingMetrics.DiamondLowerRightCornerArc_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerRightCornerArc_3D.Width, DrawingMetrics.DiamondLowerRightCornerArc_3D.Height, DrawingMetrics.DiamondLowerRightCornerStartAngle, DrawingMetrics.DiamondLowerRightCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondRightBottomStart_3D.X, DrawingMetrics.DiamondRightBottomStart_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondRightBottomEnd_3D.X, DrawingMetrics.DiamondRightBottomEnd_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLeftBottomStart_3D.X, DrawingMetrics.DiamondLeftBottomStart_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLeftBottomEnd_3D.X, DrawingMetrics.DiamondLeftBottomEnd_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLowerLeftCornerArc_3D.X, DrawingMetrics.DiamondLowerLeftCornerArc_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.DiamondLowerLeftCornerArc_3D.Width, DrawingMetrics.DiamondLowerLeftCornerArc_3D.Height, DrawingMetrics.DiamondLowerLeftCornerStartAngle, DrawingMetrics.DiamondLowerLeftCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLeftSideStart_3D.X, DrawingMetrics.DiamondLeftSideStart_3D.Y, DrawingMetrics.DiamondLeftSideEnd_3D.X, DrawingMetrics.DiamondLeftSideEnd_3D.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondUpperLeftCornerArc_3D, DrawingMetrics.DiamondUpperLeftCornerStartAngle, DrawingMetrics.DiamondUpperLeftCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondLeftTopStart_3D, DrawingMetrics.DiamondLeftTopEnd_3D);

            // Then the offset copy's visible edges. The offset lower-right arc here uses the
            // forward angles, not the reverse ones used in the fill path.
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightTopStart_3D), DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightTopEnd_3D));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetRect(DrawingMetrics.DiamondUpperRightCornerArc_3D), DrawingMetrics.DiamondUpperRightCornerStartAngle, DrawingMetrics.DiamondUpperRightCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightSideStart_3D).X, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightSideStart_3D).Y, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightSideEnd_3D).X, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightSideEnd_3D).Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetRect(DrawingMetrics.DiamondLowerRightCornerArc_3D).X, DrawingMetrics.OffsetRect(DrawingMetrics.DiamondLowerRightCornerArc_3D).Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OffsetRect(DrawingMetrics.DiamondLowerRightCornerArc_3D).Width, DrawingMetrics.OffsetRect(DrawingMetrics.DiamondLowerRightCornerArc_3D).Height, DrawingMetrics.DiamondLowerRightCornerStartAngle, DrawingMetrics.DiamondLowerRightCornerSweepAngle);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondLeftTopStart_3D), DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondLeftTopEnd_3D));

            // Finally three short depth edges join face corners to their offset copies at the
            // top-right start, the bottom-right start and the top-left end.
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.DiamondRightTopStart_3D, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightTopStart_3D));
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondRightBottomStart_3D), DrawingMetrics.DiamondRightBottomStart_3D);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetPoint(DrawingMetrics.DiamondLeftTopEnd_3D), DrawingMetrics.DiamondLeftTopEnd_3D);

            g.SmoothingMode = Drawing2D.SmoothingMode.Default;

            //Draw lines for the backwards pointing arrow
            Boolean backwardsLine = false;
            // Same loop-back scan as the flat diamond, written as a foreach; the first loop-back
            // segment ends the search.
            foreach (Segment seg in targetCell.Segments) {
                if (seg.Type == LineTypes.Loopback) {
                    backwardsLine = true;
                    break;
                }
            }

            Connection yesFlag = targetCell.Block.Connections.Find(Connections.YesConnection);
            Connection noFlag = targetCell.Block.Connections.Find(Connections.NoConnection);
            Connection BottomSide = null;
            Connection RightSide = null;
            String BottomSideLabel = string.Empty;
            String RightSideLabel = string.Empty;

            EasyTracStates bottomState;
            EasyTracStates rightState;

            // Same Yes/No assignment as the flat diamond: a Yes anchor other than BottomCenter
            // puts No at the bottom.
            if (yesFlag.SourceAnchor == Anchors.BottomCenter) {
                BottomSideLabel = FlowChart_Resources.Label_Yes;
                RightSideLabel = FlowChart_Resources.Label_No;
                BottomSide = yesFlag;
                RightSide = noFlag;
                bottomState = targetBlock.EasyTracState.YesState;
                rightState = targetBlock.EasyTracState.NoState;
            } else {
                BottomSideLabel = FlowChart_Resources.Label_No;
                RightSideLabel = FlowChart_Resources.Label_Yes;
                BottomSide = noFlag;
                RightSide = yesFlag;
                bottomState = targetBlock.EasyTracState.NoState;
                rightState = targetBlock.EasyTracState.YesState;
            }

            // Label text:
            //	YesFlag.SourceAnchor = "South" means the yes connection leaves from the bottom,
            //	so the 'Yes' label is drawn at the bottom and the 'No' label on the right.
            //	If the RightSide connection is on the Bottom Right, the right connector start point shifts there
            //	and the right label is drawn to the right of that point.
            //	Otherwise the labels, connections and states are swapped.

            GDI.PointF rightConnectStart;

            if (RightSide.SourceAnchor == Anchors.BottomRight) {
                rightConnectStart = DrawingMetrics.BottomRightConnectorStart;
            } else {
                rightConnectStart = DrawingMetrics.RightConnectorStart;
            }
            // Moves the right connector start and its label down by (Height - 1) / 2 cell heights,
            // as in the flat diamond.
            rightConnectStart.Y += ((targetBlock.Height - 1) / 2) * DrawingMetrics.CellSize.Height;

            //Bottom Connector
            Int32 SelectedSegmentID = ConnectorInx(cells, targetCell, BottomSide.SourceAnchor);
            // Debug-only check. In release, a None anchor skips the bottom connector but the label
            // is still drawn.
            System.Diagnostics.Debug.Assert((BottomSide.SourceAnchor != Anchors.None), "bottomConnection.SourceAnchor != Anchors.None");
            if ((BottomSide.SourceAnchor != Anchors.None)) {
                if ((SelectedSegmentID == -1)) {
                    if (IPL.Address == targetCell.Address)
                        g.DrawLine(_DrawingCache.InProcessLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height) + DrawingMetrics.OutConnectorIPLExtension);
                    else {
                        GDI.Pen xLinePen = GetBlockTailLinePen(bottomState);
                        g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                    }
                } else if (!App.MonitorMode && selection.ConnectorIDs.Contains(SelectedSegmentID))
                    g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                else {
                    GDI.Pen xLinePen = GetBlockTailLinePen(bottomState);
                    g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                }
            }

            //The 'Yes'/'No' Label Bottom Side
            g.DrawString(BottomSideLabel, _DrawingCache.BlockNumberFont, _DrawingCache.BlockTextBrush, new GDI.PointF(DrawingMetrics.BlockCenter.X - g.MeasureString(BottomSideLabel, _DrawingCache.BlockNumberFont).Width - 2, DrawingMetrics.BlockBottomY - _DrawingCache.BlockEdgePen.Width + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height)));

            //Right Connector

            SelectedSegmentID = ConnectorInx(cells, targetCell, RightSide.SourceAnchor);
            // Shared by both right-connector branches. The loop-back branch again starts from the
            // unadjusted RightConnectorStart.
            Boolean selectedConnections = selection.ConnectorIDs.Contains(SelectedSegmentID);
            if (backwardsLine) {
                if (!App.MonitorMode & selectedConnections)
                    g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.RightConnectorStart.X, DrawingMetrics.RightConnectorStart.Y, DrawingMetrics.RightConnectorStart.X + DrawingMetrics.RightConnectorLoopBackLength, DrawingMetrics.RightConnectorStart.Y);
                else {
                    GDI.Pen xLinePen = GetBlockTailLinePen(rightState);
                    g.DrawLine(xLinePen, DrawingMetrics.RightConnectorStart.X, DrawingMetrics.RightConnectorStart.Y, DrawingMetrics.RightConnectorStart.X + DrawingMetrics.RightConnectorLoopBackLength, DrawingMetrics.RightConnectorStart.Y);
                }
            } else {
                System.Diagnostics.Debug.Assert((RightSide.SourceAnchor != Anchors.None), "rightSideConnection.SourceAnchor != Anchors.None");
                if ((SelectedSegmentID == -1))
                    g.DrawLine(_DrawingCache.LinePen, rightConnectStart.X, rightConnectStart.Y, rightConnectStart.X + DrawingMetrics.RightConnectorNoConnectionLength, rightConnectStart.Y);
                else if (selectedConnections)
                    g.DrawLine(_DrawingCache.LinePenSelected, rightConnectStart.X, rightConnectStart.Y, rightConnectStart.X + DrawingMetrics.RightConnectorConnectionLength, rightConnectStart.Y);
                else {
                    GDI.Pen xLinePen = GetBlockTailLinePen(rightState);
                    g.DrawLine(xLinePen, rightConnectStart.X, rightConnectStart.Y, rightConnectStart.X + DrawingMetrics.RightConnectorConnectionLength, rightConnectStart.Y);
                }
            }

            // The right label is drawn one text height above the adjusted connector start. There
            // are no Compare bars in the 3D form.
            GDI.PointF rightLabelStart = new GDI.PointF(rightConnectStart.X + 2, rightConnectStart.Y - g.MeasureString(RightSideLabel, _DrawingCache.BlockNumberFont).Height);
            g.DrawString(RightSideLabel, _DrawingCache.BlockNumberFont, _DrawingCache.BlockTextBrush, rightLabelStart);
        }

        public void OvalBlock_3D(GDI.Graphics g, Cells cells, Cell targetCell, Selections selection, SegmentPoint IPL, Boolean colorBlocks) {
            // Draws a 3D rounded oval: a front face of four corner arcs joined by top and bottom
            // lines, plus a depth band along the top and right side built from half-arcs and
            // offset copies. Stems at the top and bottom join the anchors to the shape, and the
            // out connector matches the square block.
            BlockBase targetBlock = targetCell.Block;

            g.SmoothingMode = Drawing2D.SmoothingMode.HighQuality;
            GDI.Pen blockPen = null;
            blockPen = colorBlocks ? new GDI.Pen(_DrawingCache.BlockFillBrush, 1.0F) : new GDI.Pen(_DrawingCache.DesignerBrush, 1.0F);

            // Plain copies of the metric rectangles. Unlike the 2D rounded block, they get no
            // extra-height offset, so the oval keeps one-row size, although the out connector
            // below still adds the extra rows.
            GDI.RectangleF lowerRight = new GDI.RectangleF(new GDI.PointF(DrawingMetrics.OvalLowerRightArc_3D.X, DrawingMetrics.OvalLowerRightArc_3D.Y), DrawingMetrics.OvalLowerRightArc_3D.Size);
            GDI.RectangleF lowerLeft = new GDI.RectangleF(new GDI.PointF(DrawingMetrics.OvalLowerLeftArc_3D.X, DrawingMetrics.OvalLowerLeftArc_3D.Y), DrawingMetrics.OvalLowerLeftArc_3D.Size);

            Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();

            // The face has no side lines. GDI+ joins the end of the upper-right arc to the start
            // of the lower-right arc, and likewise on the left, so the sides come from those
            // automatic joins.
            path.AddArc(DrawingMetrics.OvalUpperLeftArc_3D, DrawingMetrics.OvalUpperLeftStartAngle_3D, DrawingMetrics.OvalCornerSweepAngle_3D);
            path.AddLine(new GDI.PointF(DrawingMetrics.OvalUpperLeftArc_3D.Right - DrawingMetrics.OvalCornerSize_3D.Width / 2F, DrawingMetrics.OvalUpperLeftArc_3D.Top), new GDI.PointF(DrawingMetrics.OvalUpperRightArc_3D.Left + DrawingMetrics.OvalCornerSize_3D.Width / 2F, DrawingMetrics.OvalUpperRightArc_3D.Top));
            path.AddArc(DrawingMetrics.OvalUpperRightArc_3D, DrawingMetrics.OvalUpperRightStartAngle_3D, DrawingMetrics.OvalCornerSweepAngle_3D);
            path.AddArc(lowerRight, DrawingMetrics.OvalLowerRightStartAngle_3D, DrawingMetrics.OvalCornerSweepAngle_3D);
            path.AddLine(new GDI.PointF(DrawingMetrics.OvalLowerRightArc_3D.Left + DrawingMetrics.OvalCornerSize_3D.Width / 2F, DrawingMetrics.OvalLowerRightArc_3D.Bottom), new GDI.PointF(DrawingMetrics.OvalLowerLeftArc_3D.Right - DrawingMetrics.OvalCornerSize_3D.Width / 2F, DrawingMetrics.OvalLowerLeftArc_3D.Bottom));
            path.AddArc(lowerLeft, DrawingMetrics.OvalLowerLeftStartAngle_3D, DrawingMetrics.OvalCornerSweepAngle_3D);

            g.DrawPath(blockPen, path);

            if (colorBlocks)
                g.FillPath(_DrawingCache.BlockFillBrush, path);
            else
                g.FillPath(_DrawingCache.DesignerBrush, path);

            path = new Drawing2D.GraphicsPath();

            // Depth band: starts halfway round the upper-left arc, runs along the face top and
            // right corners to halfway down the lower-right arc, steps out with OffsetPoint, then
            // returns backwards along the offset copies using negative sweeps and closes at the
            // left slant.
            path.AddArc(DrawingMetrics.OvalUpperLeftArc_3D, DrawingMetrics.OvalUpperLeftStartAngle_3D - DrawingMetrics.OvalCornerSweepAngle_3D / 2F, DrawingMetrics.OvalCornerSweepAngle_3D / 2F);
            path.AddLine(new GDI.PointF(DrawingMetrics.OvalUpperLeftArc_3D.Right - DrawingMetrics.OvalCornerSize_3D.Width / 2F, DrawingMetrics.OvalUpperLeftArc_3D.Top), new GDI.PointF(DrawingMetrics.OvalUpperRightArc_3D.Left + DrawingMetrics.OvalCornerSize_3D.Width / 2F, DrawingMetrics.OvalUpperRightArc_3D.Top));
            path.AddArc(DrawingMetrics.OvalUpperRightArc_3D, DrawingMetrics.OvalUpperRightStartAngle_3D, DrawingMetrics.OvalCornerSweepAngle_3D);
            path.AddArc(lowerRight, DrawingMetrics.OvalLowerRightStartAngle_3D, DrawingMetrics.OvalCornerSweepAngle_3D / 2F);
            path.AddLine(DrawingMetrics.OvalRightSlantStart_3D, DrawingMetrics.OffsetPoint(DrawingMetrics.OvalRightSlantStart_3D));
            path.AddArc(DrawingMetrics.OffsetRect(lowerRight), DrawingMetrics.OvalLowerRightStartAngle_3D + DrawingMetrics.OvalCornerSweepAngle_3D / 2F, -DrawingMetrics.OvalCornerSweepAngle_3D / 2F);
            path.AddArc(DrawingMetrics.OffsetRect(DrawingMetrics.OvalUpperRightArc_3D), DrawingMetrics.OvalUpperRightStartAngle_3D + DrawingMetrics.OvalCornerSweepAngle_3D, -DrawingMetrics.OvalCornerSweepAngle_3D);
            path.AddLine(DrawingMetrics.OffsetPoint(DrawingMetrics.OvalTopEnd_3D), DrawingMetrics.OffsetPoint(DrawingMetrics.OvalTopStart_3D));
            path.AddArc(DrawingMetrics.OffsetRect(DrawingMetrics.OvalUpperLeftArc_3D), DrawingMetrics.OvalUpperLeftStartAngle_3D + DrawingMetrics.OvalCornerSweepAngle_3D, -DrawingMetrics.OvalCornerSweepAngle_3D / 2F);
            path.AddLine(DrawingMetrics.OffsetPoint(DrawingMetrics.OvalLeftSlantStart_3D), DrawingMetrics.OvalLeftSlantStart_3D);

            g.DrawPath(blockPen, path);

            if (colorBlocks)
                g.FillPath(_DrawingCache.BlockFillBrush, path);
            else
                g.FillPath(_DrawingCache.DesignerBrush, path);

            blockPen.Dispose();
            path.Dispose();

            // Face edges are retraced with the cache pen while smoothing is still high quality.
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.OvalUpperLeftArc_3D, DrawingMetrics.OvalUpperLeftStartAngle_3D, DrawingMetrics.OvalCornerSweepAngle_3D);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.OvalTopStart_3D, DrawingMetrics.OvalTopEnd_3D);
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.OvalUpperRightArc_3D, DrawingMetrics.OvalUpperRightStartAngle_3D, DrawingMetrics.OvalCornerSweepAngle_3D);
            g.DrawArc(_DrawingCache.BlockEdgePen, lowerRight, DrawingMetrics.OvalLowerRightStartAngle_3D, DrawingMetrics.OvalCornerSweepAngle_3D);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.OvalBottomStart_3D, DrawingMetrics.OvalBottomEnd_3D);
            g.DrawArc(_DrawingCache.BlockEdgePen, lowerLeft, DrawingMetrics.OvalLowerLeftStartAngle_3D, DrawingMetrics.OvalCornerSweepAngle_3D);

            g.SmoothingMode = Drawing2D.SmoothingMode.Default;
            // The depth band's outer edges are drawn after smoothing returns to Default, so they
            // are not antialiased.
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.OvalRightSlantStart_3D, DrawingMetrics.OffsetPoint(DrawingMetrics.OvalRightSlantStart_3D));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetRect(lowerRight), DrawingMetrics.OvalLowerRightStartAngle_3D + DrawingMetrics.OvalCornerSweepAngle_3D / 2F, -DrawingMetrics.OvalCornerSweepAngle_3D / 2F);
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetRect(DrawingMetrics.OvalUpperRightArc_3D), DrawingMetrics.OvalUpperRightStartAngle_3D + DrawingMetrics.OvalCornerSweepAngle_3D, -DrawingMetrics.OvalCornerSweepAngle_3D);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetPoint(DrawingMetrics.OvalTopEnd_3D), DrawingMetrics.OffsetPoint(DrawingMetrics.OvalTopStart_3D));
            g.DrawArc(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetRect(DrawingMetrics.OvalUpperLeftArc_3D), DrawingMetrics.OvalUpperLeftStartAngle_3D + DrawingMetrics.OvalCornerSweepAngle_3D, -DrawingMetrics.OvalCornerSweepAngle_3D / 2F);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.OffsetPoint(DrawingMetrics.OvalLeftSlantStart_3D), DrawingMetrics.OvalLeftSlantStart_3D);
            g.SmoothingMode = Drawing2D.SmoothingMode.Default;


            // The top stem stops half the absolute 3D Y offset above the face top, where the depth
            // band begins. The bottom stem runs from the face bottom to the BottomCenter anchor.
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.AnchorPoints[(Int32)Anchors.TopCenter].X, DrawingMetrics.AnchorPoints[(Int32)Anchors.TopCenter].Y, DrawingMetrics.AnchorPoints[(Int32)Anchors.TopCenter].X, DrawingMetrics.OvalTopStart_3D.Y - Math.Abs(DrawingMetrics.Offset3D.Y) / 2F);
            g.DrawLine(_DrawingCache.BlockEdgePen, DrawingMetrics.AnchorPoints[(Int32)Anchors.BottomCenter].X, DrawingMetrics.OvalBottomStart_3D.Y, DrawingMetrics.AnchorPoints[(Int32)Anchors.BottomCenter].X, DrawingMetrics.AnchorPoints[(Int32)Anchors.BottomCenter].Y);

            // Same out-connector rules as SquareBlock, with (Height - 1) cell heights added even
            // though the oval itself does not grow.
            Connection bottomConnection = targetCell.Block.Connections.Find(Connections.OutConnection);
            if (bottomConnection.SourceAnchor != Anchors.None) {
                int SelectedSegmentID = ConnectorInx(cells, targetCell, bottomConnection.SourceAnchor);
                if (SelectedSegmentID == -1) {
                    // Last line of all connections but only appears if it is part of a permanent line.
                    // Highlights in green if we are drawing an In Process Line (and if it is the right cell for it to be drawn in)
                    if (IPL.Address == targetCell.Address)
                        g.DrawLine(_DrawingCache.InProcessLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height) + DrawingMetrics.OutConnectorIPLExtension);
                    else {
                        GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                        g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorNullConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                    }
                } else {
                    // Connection at the moment appears in blue when it is selected so you know which line you are deleting or whatever.
                    if (!App.MonitorMode && selection.ConnectorIDs.Contains(SelectedSegmentID))
                        g.DrawLine(_DrawingCache.LinePenSelected, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                    else {
                        GDI.Pen xLinePen = GetBlockTailLinePen(targetCell.Block.EasyTracState.OutState);
                        g.DrawLine(xLinePen, DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height), DrawingMetrics.OutConnectorStart.X, DrawingMetrics.OutConnectorStart.Y + DrawingMetrics.OutConnectorConnectionLength + ((targetBlock.Height - 1) * DrawingMetrics.CellSize.Height));
                    }
                }
            }
        }
        #region "Miscellaneous Drawing Routines"

        // Function to return the actual pen based on the tail state for a child block
        private GDI.Pen GetBlockTailLinePen(EasyTracStates connectorState) {
            // Returns a cached pen and never creates one, so callers must not dispose the result.
            GDI.Pen linePen = null;
            // Outside monitor mode, state is ignored and the plain line pen is always returned.
            if (!App.MonitorMode) {
                linePen = _DrawingCache.LinePen;
            } else {
                // In monitor mode, Default maps to the plain pen, Identified to the always pen,
                // Passed to the sometimes pen and Unassigned to the never pen.
                switch (connectorState) {
                    case EasyTracStates.Default:
                        linePen = _DrawingCache.LinePen;
                        break;
                    case EasyTracStates.Identified:
                        linePen = _DrawingCache.EasyTracAlwaysPen;
                        break;
                    case EasyTracStates.Passed:
                        linePen = _DrawingCache.EasyTracSometimesPen;
                        break;
                    case EasyTracStates.Unassigned:
                        linePen = _DrawingCache.EasyTracNeverPen;
                        break;
                }
            }
            return linePen;
        }
        /// <summary>
        /// Finds the connector that leaves a block from a given anchor. It searches only the
        /// segments of one cell and returns the largest ConnectorID among those starting there, or
        /// -1 when there are none.
        /// </summary>
        private Int32 ConnectorInx(Cells cells, Cell targetCell, Anchors originAnchor) {
            // This function returns the ConnectorID of the segment in SegmentArray that
            // has the anchor referenced by originAnchor. If no such anchor is found
            // it returns -1;  This function returns the ID of the 'bottom' segment i.e.
            // Segment whose start.anchor = bottom.


            // For diamond blocks, ensure we are looking at the bottom left cell for the start anchor,
            // if the type of anchor being searched for is 'OutConnection'.
            // I'm not sure if this is a great method to check this, but we don't want
            // to draw over a line being drawn for a decrion block.
            Cell varTargetCell;
            // The bottom anchor of a multi-row block lies in the block's last row, so BottomCenter
            // searches are redirected there. Other anchors, and one-row blocks, use the block's
            // own cell.
            if (((targetCell.Block.Height > 1)
                        && (originAnchor == Anchors.BottomCenter))) {
                // Example: a block at row 5 with Height 3 is searched at row 7 in the same column.
                // The grid indexer must accept that row.
                varTargetCell = cells[(targetCell.Address.Row + (targetCell.Block.Height - 1)), targetCell.Address.Col];
            } else {
                varTargetCell = targetCell;
            }

            // This variable will hold the connector id to be returned.
            int originId = -1;

            // Look through each segment in the segment array in the cell being worked on
            foreach (Segment tSeg in varTargetCell.Segments) {
                // If the start anchor is an origin type, and if the anchor that we are trying to find has this segment,
                // and if the segment is in the same cell, then we have found what we are looking for.
                if (tSeg.Start.Origin) {
                    // Three checks in turn: the segment's start is an origin, it starts at the
                    // requested anchor, and it starts in the searched cell. A segment that merely
                    // passes through the cell is skipped.
                    if (tSeg.Start.Anchor == originAnchor) {
                        if ((tSeg.Start.Address == varTargetCell.Address)) {
                            // Return the conector id of the segment in which we found the id we were looking for.
                            if (tSeg.ConnectorID > originId) {
                                // When several segments match, the highest ConnectorID wins.
                                // Starting from -1 means an ID of -1 or lower can never be
                                // returned as a match.
                                originId = tSeg.ConnectorID;
                            }
                        }
                    }
                }
            }
            // Callers treat -1 as 'nothing connected' and draw a short stub instead of a full
            // connector.
            return originId;
        }

        /// <summary>
        /// Draws four square handles, one at the middle of each side, using fixed metric positions.
        /// It is independent of block shape and size.
        /// </summary>
        public void SelectionHandles(GDI.Graphics g) {
            // Draw the 4 handles in the middle each side
            g.DrawRectangle(_DrawingCache.BlockEdgePen, DrawingMetrics.SelectionHandleTop.X, DrawingMetrics.SelectionHandleTop.Y, DrawingMetrics.SelectionHandleSize.Width, DrawingMetrics.SelectionHandleSize.Height);
            g.DrawRectangle(_DrawingCache.BlockEdgePen, DrawingMetrics.SelectionHandleRight.X, DrawingMetrics.SelectionHandleRight.Y, DrawingMetrics.SelectionHandleSize.Width, DrawingMetrics.SelectionHandleSize.Height);
            g.DrawRectangle(_DrawingCache.BlockEdgePen, DrawingMetrics.SelectionHandleBottom.X, DrawingMetrics.SelectionHandleBottom.Y, DrawingMetrics.SelectionHandleSize.Width, DrawingMetrics.SelectionHandleSize.Height);
            g.DrawRectangle(_DrawingCache.BlockEdgePen, DrawingMetrics.SelectionHandleLeft.X, DrawingMetrics.SelectionHandleLeft.Y, DrawingMetrics.SelectionHandleSize.Width, DrawingMetrics.SelectionHandleSize.Height);
            // Each handle is filled one unit inside its outline so the edge stays visible.
            // Example: a 7 by 7 handle at (20, 20) is filled at (21, 21) with size 5 by 5.
            g.FillRectangle(_DrawingCache.DesignerBrush, DrawingMetrics.SelectionHandleTop.X + 1, DrawingMetrics.SelectionHandleTop.Y + 1, DrawingMetrics.SelectionHandleSize.Width - 2, DrawingMetrics.SelectionHandleSize.Height - 2);
            g.FillRectangle(_DrawingCache.DesignerBrush, DrawingMetrics.SelectionHandleRight.X + 1, DrawingMetrics.SelectionHandleRight.Y + 1, DrawingMetrics.SelectionHandleSize.Width - 2, DrawingMetrics.SelectionHandleSize.Height - 2);
            g.FillRectangle(_DrawingCache.DesignerBrush, DrawingMetrics.SelectionHandleBottom.X + 1, DrawingMetrics.SelectionHandleBottom.Y + 1, DrawingMetrics.SelectionHandleSize.Width - 2, DrawingMetrics.SelectionHandleSize.Height - 2);
            g.FillRectangle(_DrawingCache.DesignerBrush, DrawingMetrics.SelectionHandleLeft.X + 1, DrawingMetrics.SelectionHandleLeft.Y + 1, DrawingMetrics.SelectionHandleSize.Width - 2, DrawingMetrics.SelectionHandleSize.Height - 2);
        }

        /// <summary>
        /// Draws each text entry at its own stored position with the given font and the cache text
        /// brush. An empty list draws nothing.
        /// </summary>
        public void BlockText(GDI.Graphics g, List<BlockText> blockTexts, GDI.Font textFont) {
            foreach (var entry in blockTexts) {
                g.DrawString(entry.Text, textFont, _DrawingCache.BlockTextBrush, entry.Address);
            }
        }

        /// <summary>
        /// Draws one segment of a connector as it appears in one cell. It first fixes the start and
        /// end points, trimming them for segments that cross into a neighbouring cell, and then
        /// leaves gaps for cross-overs and corners. Next it picks a pen by mode, selection and line
        /// type, and draws either the fixed loop-back shape or the line itself with optional hop
        /// arcs, a corner arc, an arrowhead and a mid-line chevron.
        /// </summary>
        public void Segment(GDI.Graphics g, LineStyles lineType, Segment targetSegment, Directions nextSegmentDirection, Cell cell, Boolean firstSegment, Boolean lastSegment, Boolean selected, Boolean drawInColor, CrossOverOptions crossOverOption, EasyTracStates easyTracState) {
            // Local copies of the corner and cross-over flags, because the cross-cell logic below
            // turns them off for the end that lies on the cell boundary.
            Boolean drawStartCorner = targetSegment.Start.Corner;
            Boolean drawEndCorner = targetSegment.End.Corner;
            Boolean drawStartCrossOver = targetSegment.Start.CrossOver;
            Boolean drawEndCrossOver = targetSegment.End.CrossOver;

            // AnchorPoints is indexed by the anchor's numeric value, so each anchor enum value
            // must have an entry.
            GDI.PointF startPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.Start.Anchor];
            GDI.PointF endPoint = GDI.PointF.Empty;
            // A segment that starts and ends in one cell runs between its two anchor points.
            // Downward lines in a cell whose block holds an ExObjectExpression end half the
            // absolute 3D Y offset lower, reaching the 3D shape's lower edge.
            if ((targetSegment.Start.Address == targetSegment.End.Address)) {
                // Start and End points in the same Cell
                endPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.End.Anchor];
                if ((targetSegment.Direction == Directions.Down))
                    if (cell.Block != null)
                        if ((cell.Block.ExpressionObj is ExObjectExpression)) {
                            // Only downward segments in a cell that has a block get this shift;
                            // empty cells and other directions keep the plain end anchor.
                            endPoint.Y += Math.Abs(DrawingMetrics.Offset3D.Y / 2);
                        }
            } else {
                // Start and End points in different cells
                // Change start and end anchors according to direction lines are going or are starting from, also draw
                // corners appropriately
                if ((FCEUtil.OnTheBottom(targetSegment.Start.Anchor) && FCEUtil.OnTheTop(targetSegment.End.Anchor))) {
                    // Segment going from the bottom to the top in next cell
                    if ((targetSegment.Start.Address == cell.Address)) {
                        // End anchor is top of next cell so move start point to bottom of current cell
                        endPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.Start.Anchor];
                        // In the start cell, the segment is drawn from its start anchor outward by
                        // InterCellLineLength, toward the neighbour. Example: a BottomCenter
                        // anchor at (50, 40) with length 5 gives a line to (50, 45). The boundary
                        // end gets no corner or hop-over.
                        endPoint.Y += DrawingMetrics.InterCellLineLength;
                        drawEndCorner = false;
                        drawEndCrossOver = false;
                    } else {
                        // Start anchor is the bottom of current cell so move the end point to the top of the next cell
                        startPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.End.Anchor];
                        // In the other cell, the line runs from InterCellLineLength above the end
                        // anchor to the anchor itself, so the two halves meet across the cell
                        // edge.
                        startPoint.Y -= DrawingMetrics.InterCellLineLength;
                        endPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.End.Anchor];
                        drawStartCorner = false;
                        drawStartCrossOver = false;
                    }
                } else if ((FCEUtil.OnTheTop(targetSegment.Start.Anchor) && FCEUtil.OnTheBottom(targetSegment.End.Anchor))) {
                    // Segment going from the top to the bottom in next cell
                    if ((targetSegment.Start.Address == cell.Address)) {
                        // End anchor is the bottom of next cell so move start point to the top of current cell
                        endPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.Start.Anchor];
                        // Mirror of the bottom-to-top case: the start cell draws upward from its
                        // top anchor.
                        endPoint.Y -= DrawingMetrics.InterCellLineLength;
                        drawEndCorner = false;
                        drawEndCrossOver = false;
                    } else {
                        // Start anchor is the top of current cell so move the end point to the bottom of the next cell
                        endPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.End.Anchor];
                        // In the neighbouring cell, the piece runs up from InterCellLineLength
                        // below the bottom end anchor to that anchor.
                        startPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.End.Anchor];
                        startPoint.Y += DrawingMetrics.InterCellLineLength;
                        drawStartCorner = false;
                        drawStartCrossOver = false;
                    }
                } else if ((FCEUtil.OnTheLeft(targetSegment.Start.Anchor) && FCEUtil.OnTheRight(targetSegment.End.Anchor))) {
                    // Segment going from the left to the right in next cell
                    if ((targetSegment.Start.Address == cell.Address)) {
                        // End anchor is the in the left of next cell so move start point to the right of current cell
                        endPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.Start.Anchor];
                        // In the start cell the line runs left from a left-side start anchor, so
                        // the extension is subtracted from X.
                        endPoint.X -= DrawingMetrics.InterCellLineLength;
                        drawEndCorner = false;
                        drawEndCrossOver = false;
                    } else {
                        // Start anchor is the in the right of current cell so move the end point to the left of the next cell
                        startPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.End.Anchor];
                        // In the neighbour, the piece runs from the right-side end anchor to a
                        // point InterCellLineLength to its right.
                        startPoint.X += DrawingMetrics.InterCellLineLength;
                        endPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.End.Anchor];
                        drawStartCorner = false;
                        drawStartCrossOver = false;
                    }
                } else if ((FCEUtil.OnTheRight(targetSegment.Start.Anchor) && FCEUtil.OnTheLeft(targetSegment.End.Anchor))) {
                    // Segment going from the right to the left in next cell
                    if ((targetSegment.Start.Address == cell.Address)) {
                        // End anchor is the in the left of next cell so move start point to the right of current cell
                        endPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.Start.Anchor];
                        // In the start cell the line runs right from a right-side start anchor.
                        endPoint.X += DrawingMetrics.InterCellLineLength;
                        drawEndCorner = false;
                        drawEndCrossOver = false;
                    } else {
                        // Start anchor is the in the right of current cell so move the end point to the left of the next cell
                        startPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.End.Anchor];
                        // In the neighbour, the piece runs from InterCellLineLength left of the
                        // left-side end anchor to the anchor. Anchor pairs that match none of
                        // these four cases keep startPoint at the start anchor and endPoint empty.
                        startPoint.X -= DrawingMetrics.InterCellLineLength;
                        endPoint = DrawingMetrics.AnchorPoints[(Int32)targetSegment.End.Anchor];
                        drawStartCorner = false;
                        drawStartCrossOver = false;
                    }
                }
            }
            // Create booleans about if the curve is hopping over something in front of it for start and end
            // whether a corner is drawn or not (i.e. two consecutive lines)

            Boolean hopOverStart = false;
            // The start/end names on these flags and locations pick which arc shape is drawn, not
            // which end of the segment it sits at. For example, a start-side gap on an upward line
            // uses the 'end' arc.
            Boolean hopOverEnd = false;
            GDI.PointF hopLocationStart = GDI.Point.Empty;
            GDI.PointF hopLocationEnd = GDI.Point.Empty;
            // Shift the start location accordingly
            if ((drawStartCrossOver & !drawStartCorner)) {
                // A cross-over at the start is handled only when there is no corner there. Both
                // HopOver and Break pull the start point back by HopOverOffset to leave a gap;
                // only HopOver also asks for an arc across the gap.
                if (crossOverOption == CrossOverOptions.HopOver || crossOverOption == CrossOverOptions.Break) {
                    switch (targetSegment.Direction) {
                        // Upward: the start moves up by the offset, and the arc location is the
                        // new start point.
                        case Directions.Up:
                            startPoint.Y -= DrawingMetrics.HopOverOffset;
                            hopLocationEnd = startPoint;
                            if (crossOverOption == CrossOverOptions.HopOver)
                                hopOverEnd = true;
                            break;
                        case Directions.Down:
                            startPoint.Y += DrawingMetrics.HopOverOffset;
                            hopLocationStart = startPoint;
                            if (crossOverOption == CrossOverOptions.HopOver)
                                hopOverStart = true;
                            break;
                        case Directions.Right:
                            // Horizontal cases place the arc location one offset behind the
                            // original start, on the far side of the line being crossed, while the
                            // start point moves forward.
                            hopLocationEnd = new GDI.PointF(startPoint.X - DrawingMetrics.HopOverOffset, startPoint.Y);
                            startPoint.X += DrawingMetrics.HopOverOffset;
                            if (crossOverOption == CrossOverOptions.HopOver)
                                hopOverEnd = true;
                            break;
                        case Directions.Left:
                            hopLocationStart = new GDI.PointF(startPoint.X + DrawingMetrics.HopOverOffset, startPoint.Y);
                            startPoint.X -= DrawingMetrics.HopOverOffset;
                            if (crossOverOption == CrossOverOptions.HopOver)
                                hopOverStart = true;
                            break;
                    }
                }
            }
            // Same treatment for a cross-over at the end: the end point is pulled back by
            // HopOverOffset toward the start, and the opposite arc shape is chosen.
            if ((drawEndCrossOver & !drawEndCorner)) {
                if (crossOverOption == CrossOverOptions.HopOver || crossOverOption == CrossOverOptions.Break) {
                    switch (targetSegment.Direction) {
                        case Directions.Up:
                            endPoint.Y += DrawingMetrics.HopOverOffset;
                            hopLocationStart = endPoint;
                            if (crossOverOption == CrossOverOptions.HopOver)
                                hopOverStart = true;
                            break;
                        case Directions.Down:
                            endPoint.Y -= DrawingMetrics.HopOverOffset;
                            hopLocationEnd = endPoint;
                            if (crossOverOption == CrossOverOptions.HopOver)
                                hopOverEnd = true;
                            break;
                        case Directions.Right:
                            hopLocationStart = new GDI.PointF(endPoint.X + DrawingMetrics.HopOverOffset, endPoint.Y);
                            endPoint.X -= DrawingMetrics.HopOverOffset;
                            if (crossOverOption == CrossOverOptions.HopOver)
                                hopOverStart = true;
                            break;
                        case Directions.Left:
                            hopLocationEnd = new GDI.PointF(endPoint.X - DrawingMetrics.HopOverOffset, endPoint.Y);
                            endPoint.X += DrawingMetrics.HopOverOffset;
                            if (crossOverOption == CrossOverOptions.HopOver)
                                hopOverEnd = true;
                            break;
                    }
                }
            }

            // Shorten the line part of the segment for start and end so that corners can be drawn at both ends if necessary
            if (drawStartCorner) {
                // A start corner pulls the start forward by HopOverOffset along the direction of
                // travel. This leaves room for the previous segment's corner arc, which is drawn
                // by that segment.
                switch (targetSegment.Direction) {
                    case Directions.Up:
                        startPoint.Y -= DrawingMetrics.HopOverOffset;
                        break;
                    case Directions.Down:
                        startPoint.Y += DrawingMetrics.HopOverOffset;
                        break;
                    case Directions.Left:
                        startPoint.X -= DrawingMetrics.HopOverOffset;
                        break;
                    case Directions.Right:
                        startPoint.X += DrawingMetrics.HopOverOffset;
                        break;
                }
            }
            // Outside corner at the end of the segment to allow connection with another segment
            GDI.PointF hopLocation = GDI.Point.Empty;
            // Corner arc geometry for the end of the segment. If the next segment is not
            // perpendicular, these stay at their initial values and the corner arc is drawn with a
            // zero sweep.
            int startAngle = 0, sweepAngle = 0;

            if (drawEndCorner) {
                switch (targetSegment.Direction) {
                    case Directions.Up:
                        endPoint.Y += DrawingMetrics.HopOverOffset;
                        // For an upward segment, the end point drops back by one offset, and the
                        // next direction decides which quarter of the corner ellipse joins the
                        // lines.
                        switch (nextSegmentDirection) {
                            case Directions.Left:
                                // Example with HopOverOffset 4 and end anchor (50, 20): the end
                                // moves to (50, 24), the arc rectangle starts at (42, 20), and a
                                // 90-degree sweep from 270 curves the line toward the left.
                                hopLocation = new GDI.PointF(endPoint.X - DrawingMetrics.HopOverOffset * 2, endPoint.Y - DrawingMetrics.HopOverOffset);
                                startAngle = 270;
                                sweepAngle = 90;
                                break;
                            case Directions.Right:
                                hopLocation = new GDI.PointF(endPoint.X, endPoint.Y - DrawingMetrics.HopOverOffset);
                                startAngle = 180;
                                sweepAngle = 90;
                                break;
                        }
                        break;
                    case Directions.Down:
                        endPoint.Y -= DrawingMetrics.HopOverOffset;
                        switch (nextSegmentDirection) {
                            case Directions.Left:
                                hopLocation = new GDI.PointF(endPoint.X - DrawingMetrics.HopOverOffset * 2, endPoint.Y - DrawingMetrics.HopOverOffset);
                                startAngle = 0;
                                sweepAngle = 90;
                                break;
                            case Directions.Right:
                                hopLocation = new GDI.PointF(endPoint.X, endPoint.Y - DrawingMetrics.HopOverOffset);
                                startAngle = 90;
                                sweepAngle = 90;
                                break;
                        }
                        break;
                    case Directions.Right:
                        endPoint.X -= DrawingMetrics.HopOverOffset;
                        switch (nextSegmentDirection) {
                            case Directions.Up:
                                hopLocation = new GDI.PointF(endPoint.X - DrawingMetrics.HopOverOffset, endPoint.Y - DrawingMetrics.HopOverOffset * 2);
                                startAngle = 0;
                                sweepAngle = 90;
                                break;
                            case Directions.Down:
                                hopLocation = new GDI.PointF(endPoint.X - DrawingMetrics.HopOverOffset, endPoint.Y);
                                // Negative sweeps draw the arc clockwise-opposite from its start
                                // angle, which bends a rightward line downward.
                                startAngle = 0;
                                sweepAngle = -90;
                                break;
                        }
                        break;
                    case Directions.Left:
                        endPoint.X += DrawingMetrics.HopOverOffset;
                        switch (nextSegmentDirection) {
                            case Directions.Up:
                                hopLocation = new GDI.PointF(endPoint.X - DrawingMetrics.HopOverOffset, endPoint.Y - DrawingMetrics.HopOverOffset * 2);
                                startAngle = 90;
                                sweepAngle = 90;
                                break;
                            case Directions.Down:
                                hopLocation = new GDI.PointF(endPoint.X - DrawingMetrics.HopOverOffset, endPoint.Y);
                                startAngle = 270;
                                sweepAngle = -90;
                                break;
                        }
                        break;
                }
            }

            // Pen and brush are chosen once and used for the line, arcs, chevron and arrowhead
            // alike.
            GDI.Pen linePen = null;
            GDI.Brush lineBrush = null;
            // In the editor, selection overrides everything else. Otherwise the line style chooses
            // between in-process, mouse in-process and permanent pens.
            if (!App.MonitorMode) {
                if (selected) {
                    linePen = _DrawingCache.LinePenSelected;
                    lineBrush = _DrawingCache.LineBrush;
                } else {
                    switch (lineType) {
                        case LineStyles.InProcess:
                            linePen = _DrawingCache.InProcessLinePen;
                            lineBrush = _DrawingCache.LineBrush;
                            break;
                        case LineStyles.InProcessMouse:
                            linePen = _DrawingCache.InProcessMouseLinePen;
                            lineBrush = _DrawingCache.LineBrush;
                            break;
                        case LineStyles.Permanent:
                            // Permanent lines use the plain pen for normal and loop-back segments.
                            // DoLoop segments use their own brush for the arrowhead, and a
                            // coloured pen only when colour drawing is on.
                            switch (targetSegment.Type) {
                                case LineTypes.Normal:
                                case LineTypes.Loopback:
                                    linePen = _DrawingCache.LinePen;
                                    lineBrush = _DrawingCache.LineBrush;
                                    break;
                                case LineTypes.DoLoop:
                                    if (drawInColor) {
                                        //PC-DO-COLOR-12
                                        linePen = _DrawingCache.DoLoopLinePen;
                                    } else {
                                        linePen = _DrawingCache.LinePen;
                                    }
                                    lineBrush = _DrawingCache.DoLoopLineBrush;
                                    break;
                            }
                            break;
                    }
                }
            } else {
                // In monitor mode selection and line style are ignored. The segment's trace state
                // chooses the pen, with the DoLoop colour used only for Default-state DoLoop
                // segments drawn in colour. The brush is always the plain line brush.
                lineBrush = _DrawingCache.LineBrush;
                switch (easyTracState) {
                    case EasyTracStates.Default:
                        if (targetSegment.Type == LineTypes.DoLoop) {
                            if (drawInColor) {
                                //PC-DO-COLOR-13
                                linePen = _DrawingCache.DoLoopLinePen;
                            } else {
                                linePen = _DrawingCache.LinePen;
                            }
                        } else {
                            //PC-DO-COLOR-14
                            linePen = _DrawingCache.LinePen;
                        }
                        break;
                    case EasyTracStates.Identified:
                        //PC-START-TO-END-38
                        linePen = _DrawingCache.EasyTracAlwaysPen;
                        break;
                    case EasyTracStates.Passed:
                        //PC-START-TO-END-39
                        linePen = _DrawingCache.EasyTracSometimesPen;
                        break;
                    case EasyTracStates.Unassigned:
                        //PC-START-TO-END-40
                        linePen = _DrawingCache.EasyTracNeverPen;
                        break;
                }
            }
            // A loop-back segment ignores the computed points and draws three fixed pieces from
            // DrawingMetrics.LoopBack. For blocks holding an ExObjectExpression, the third piece
            // ends at the fifth point instead of the fourth. The arrowhead points down at the end
            // anchor, shifted down in the same case.
            if ((targetSegment.Type == LineTypes.Loopback)) {
                g.DrawLine(linePen, DrawingMetrics.LoopBack[0], DrawingMetrics.LoopBack[1]);
                g.DrawLine(linePen, DrawingMetrics.LoopBack[1], DrawingMetrics.LoopBack[2]);
                // The cell must have a block here, because its ExpressionObj is read without a
                // null check.
                g.DrawLine(linePen, DrawingMetrics.LoopBack[3], cell.Block.ExpressionObj is ExObjectExpression ? DrawingMetrics.LoopBack[5] : DrawingMetrics.LoopBack[4]);
                GDI.PointF endPerm = DrawingMetrics.AnchorPoints[(int)targetSegment.End.Anchor];
                if (cell.Block.ExpressionObj is ExObjectExpression) {
                    endPerm.Y += Math.Abs(DrawingMetrics.Offset3D.Y / 2);
                }
                DrawPermanentLineEnd(g, Directions.Down, endPerm, linePen, lineBrush, selected);
                // Verbose tracing only; it does not affect drawing.
                App.PaintTrace.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 10, "Drawing a loopback line in cell @ " + targetSegment.Start.Address.Row + "," + targetSegment.Start.Address.Col);
            } else {
                // Hop arcs are smoothed; the straight line between them is drawn with Default
                // smoothing.
                g.SmoothingMode = Drawing2D.SmoothingMode.HighQuality;
                if (hopOverStart) {
                    if (targetSegment.Direction == Directions.Up || targetSegment.Direction == Directions.Down)
                        g.DrawArc(linePen, hopLocationStart.X - DrawingMetrics.HopOverOffset, hopLocationStart.Y - DrawingMetrics.HopOverOffset * 2, DrawingMetrics.HopOverArcSize.Width, DrawingMetrics.HopOverArcSize.Height, 90, -90);
                    else
                        g.DrawArc(linePen, hopLocationStart.X - DrawingMetrics.HopOverOffset * 2, hopLocationStart.Y - DrawingMetrics.HopOverOffset, DrawingMetrics.HopOverArcSize.Width, DrawingMetrics.HopOverArcSize.Height, 270, -90);
                }

                g.SmoothingMode = Drawing2D.SmoothingMode.Default;
                // Draw the actual line
                g.DrawLine(linePen, startPoint, endPoint);

                // The end-side hop arc and the corner arc are drawn after the line, so they join
                // its moved end point.
                g.SmoothingMode = Drawing2D.SmoothingMode.HighQuality;
                if (hopOverEnd) {
                    if (targetSegment.Direction == Directions.Up || targetSegment.Direction == Directions.Down)
                        g.DrawArc(linePen, hopLocationEnd.X - DrawingMetrics.HopOverOffset, hopLocationEnd.Y, DrawingMetrics.HopOverArcSize.Width, DrawingMetrics.HopOverArcSize.Height, -90, 90);
                    else
                        g.DrawArc(linePen, hopLocationEnd.X, hopLocationEnd.Y - DrawingMetrics.HopOverOffset, DrawingMetrics.HopOverArcSize.Width, DrawingMetrics.HopOverArcSize.Height, 270, 90);
                }

                // Draw the trailing arc to make the corner if necessary
                if (drawEndCorner)
                    g.DrawArc(linePen, hopLocation.X, hopLocation.Y, DrawingMetrics.CornerArcSize.Width, DrawingMetrics.CornerArcSize.Height, startAngle, sweepAngle);

                // Smoothing is dropped before the arrowhead and chevron. DrawPermanentLineEnd then
                // sets its own mode and leaves it at None.
                g.SmoothingMode = Drawing2D.SmoothingMode.Default;
                // Draw the triangle arrow at the end of the line if this is not an overlay (hidden for now) and not the grab handle
                if ((lastSegment)) {
                    // Only the last segment of a permanent line gets an arrowhead, and it points
                    // in this segment's direction at the final end point.
                    if (lineType == LineStyles.Permanent)
                        DrawPermanentLineEnd(g, targetSegment.Direction, endPoint, linePen, lineBrush, selected);
                }

                // Find centre point of the line and the appropriate size used to draw
                // an arrowhead in the middle.
                float lineEndYMiddle = DrawingMetrics.AnchorPoints[(int)Anchors.Center].Y + (DrawingMetrics.AnchorPoints[(int)Anchors.BottomCenter].Y - DrawingMetrics.AnchorPoints[(int)Anchors.Center].Y) / 2;
                // Quarter points of the cell used to place the chevron. With TopCenter Y 0, Center
                // Y 20 and BottomCenter Y 40, the chevron sits at Y 10 for the upper half and Y 30
                // for the lower half; the same is done on X between Left, Center and Right.
                float lineStartYMiddle = DrawingMetrics.AnchorPoints[(int)Anchors.TopCenter].Y + (DrawingMetrics.AnchorPoints[(int)Anchors.Center].Y - DrawingMetrics.AnchorPoints[(int)Anchors.TopCenter].Y) / 2;
                float startXMiddle = DrawingMetrics.AnchorPoints[(int)Anchors.Left].X + (DrawingMetrics.AnchorPoints[(int)Anchors.Center].X - DrawingMetrics.AnchorPoints[(int)Anchors.Left].X) / 2;
                float endXMiddle = DrawingMetrics.AnchorPoints[(int)Anchors.Center].X + (DrawingMetrics.AnchorPoints[(int)Anchors.Right].X - DrawingMetrics.AnchorPoints[(int)Anchors.Center].X) / 2;

                // Both stay zero unless the segment fits in one half of the cell. A size of zero
                // then fails the ArrowDistance test, unless ArrowDistance is zero or less.
                GDI.PointF middlePointF = new GDI.Point();
                float middlePointSize = 0;
                // Depending on the direction of the line and whether the line is
                // one of two possible middle sizes, draw the switch
                switch (targetSegment.Direction) {
                    // Upward: a segment inside the lower half, from at most BottomCenter up to at
                    // least Center, puts the chevron at the lower quarter point. Otherwise a
                    // segment inside the upper half uses the upper quarter point. The size is the
                    // segment's length.
                    case Directions.Up:
                        middlePointF.X = startPoint.X;
                        if ((startPoint.Y <= DrawingMetrics.AnchorPoints[(Int32)Anchors.BottomCenter].Y) && (endPoint.Y >= DrawingMetrics.AnchorPoints[(Int32)Anchors.Center].Y)) {
                            middlePointF.Y = lineEndYMiddle;
                            middlePointSize = startPoint.Y - endPoint.Y;
                        } else if ((startPoint.Y <= DrawingMetrics.AnchorPoints[(Int32)Anchors.Center].Y) && (endPoint.Y >= DrawingMetrics.AnchorPoints[(Int32)Anchors.TopCenter].Y)) {
                            middlePointF.Y = lineStartYMiddle;
                            middlePointSize = startPoint.Y - endPoint.Y;
                        }
                        break;
                    // Downward mirror. Example: a segment from Y 0 to Y 20 with the quarter points
                    // above passes the first test, giving a chevron at Y 10 with size 20.
                    case Directions.Down:
                        middlePointF.X = startPoint.X;
                        if ((startPoint.Y >= DrawingMetrics.AnchorPoints[(Int32)Anchors.TopCenter].Y) && (endPoint.Y <= DrawingMetrics.AnchorPoints[(Int32)Anchors.Center].Y)) {
                            middlePointF.Y = lineStartYMiddle;
                            middlePointSize = endPoint.Y - startPoint.Y;
                        } else if ((startPoint.Y >= DrawingMetrics.AnchorPoints[(Int32)Anchors.Center].Y) && (endPoint.Y <= DrawingMetrics.AnchorPoints[(Int32)Anchors.BottomCenter].Y)) {
                            middlePointF.Y = lineEndYMiddle;
                            middlePointSize = endPoint.Y - startPoint.Y;
                        }
                        break;
                    // Leftward: a segment inside the left half uses the left quarter X; otherwise
                    // one inside the right half uses the right quarter X.
                    case Directions.Left:
                        middlePointF.Y = startPoint.Y;
                        if ((startPoint.X <= DrawingMetrics.AnchorPoints[(Int32)Anchors.Center].X) && (endPoint.X >= DrawingMetrics.AnchorPoints[(Int32)Anchors.Left].X)) {
                            middlePointF.X = startXMiddle;
                            middlePointSize = startPoint.X - endPoint.X;
                        } else if ((startPoint.X <= DrawingMetrics.AnchorPoints[(Int32)Anchors.Right].X) && (endPoint.X >= DrawingMetrics.AnchorPoints[(Int32)Anchors.Center].X)) {
                            middlePointF.X = endXMiddle;
                            middlePointSize = startPoint.X - endPoint.X;
                        }
                        break;
                    case Directions.Right:
                        middlePointF.Y = startPoint.Y;
                        if ((startPoint.X >= DrawingMetrics.AnchorPoints[(Int32)Anchors.Left].X) && (endPoint.X <= DrawingMetrics.AnchorPoints[(Int32)Anchors.Center].X)) {
                            middlePointF.X = startXMiddle;
                            middlePointSize = endPoint.X - startPoint.X;
                        } else if ((startPoint.X >= DrawingMetrics.AnchorPoints[(Int32)Anchors.Center].X) && (endPoint.X <= DrawingMetrics.AnchorPoints[(Int32)Anchors.Right].X)) {
                            middlePointF.X = endXMiddle;
                            middlePointSize = endPoint.X - startPoint.X;
                        }
                        break;
                }
                // If the line is long enough, not a grab handle and not an overlay, draw the arrow
                if ((((middlePointSize) >= DrawingMetrics.ArrowDistance) & (!(targetSegment.Overlay)) & (!(targetSegment.GrabHandle)))) {
                    // The chevron is two short lines from the middle point, opening back toward
                    // where the line came from. For Down they go to (x ± ArrowOffsetX, y −
                    // ArrowOffsetY); the horizontal cases swap the roles of the two offsets.
                    switch (targetSegment.Direction) {
                        case Directions.Up:
                            g.DrawLine(linePen, middlePointF.X, middlePointF.Y, middlePointF.X - DrawingMetrics.ArrowOffsetX, middlePointF.Y + DrawingMetrics.ArrowOffsetY);
                            g.DrawLine(linePen, middlePointF.X, middlePointF.Y, middlePointF.X + DrawingMetrics.ArrowOffsetX, middlePointF.Y + DrawingMetrics.ArrowOffsetY);
                            // Each case returns straight after the chevron, so the trace message
                            // below is written only when no chevron is drawn.
                            return;
                        case Directions.Down:
                            g.DrawLine(linePen, middlePointF.X, middlePointF.Y, middlePointF.X - DrawingMetrics.ArrowOffsetX, middlePointF.Y - DrawingMetrics.ArrowOffsetY);
                            g.DrawLine(linePen, middlePointF.X, middlePointF.Y, middlePointF.X + DrawingMetrics.ArrowOffsetX, middlePointF.Y - DrawingMetrics.ArrowOffsetY);
                            return;
                        case Directions.Left:
                            g.DrawLine(linePen, middlePointF.X, middlePointF.Y, middlePointF.X + DrawingMetrics.ArrowOffsetY, middlePointF.Y - DrawingMetrics.ArrowOffsetX);
                            g.DrawLine(linePen, middlePointF.X, middlePointF.Y, middlePointF.X + DrawingMetrics.ArrowOffsetY, middlePointF.Y + DrawingMetrics.ArrowOffsetX);
                            return;
                        case Directions.Right:
                            g.DrawLine(linePen, middlePointF.X, middlePointF.Y, middlePointF.X - DrawingMetrics.ArrowOffsetY, middlePointF.Y - DrawingMetrics.ArrowOffsetX);
                            g.DrawLine(linePen, middlePointF.X, middlePointF.Y, middlePointF.X - DrawingMetrics.ArrowOffsetY, middlePointF.Y + DrawingMetrics.ArrowOffsetX);
                            return;
                    }
                }

                // Verbose trace of the final points and anchors, written only when no chevron was
                // drawn.
                App.PaintTrace.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 10, "Drawing segment from " + startPoint.X + "," + startPoint.Y + " (" + targetSegment.Start.Anchor + ") " + "Cell (" + targetSegment.Start.Address.Row + "," + targetSegment.Start.Address.Col + ") " + " to " + endPoint.X + "," + endPoint.Y + " (" + targetSegment.End.Anchor + ") " + "Cell (" + targetSegment.End.Address.Row + "," + targetSegment.End.Address.Col + ") ");
            }
        }



        /// <summary>
        /// Draws a filled triangular arrowhead with its tip at EndAddress. The triangle is outlined
        /// in the selected pen when Selected is set outside monitor mode, otherwise in the given
        /// pen. The path is disposed, but the pen and brush are left alone because they belong to
        /// the caller or the cache.
        /// </summary>
        private void DrawPermanentLineEnd(GDI.Graphics g, Directions Direction, GDI.PointF EndAddress, GDI.Pen linePen, GDI.Brush lineBrush, Boolean Selected) {
            g.SmoothingMode = Drawing2D.SmoothingMode.HighQuality;
            Drawing2D.GraphicsPath lineEnd = new Drawing2D.GraphicsPath();
            // Only Right, Left and Down add figures; any other direction leaves the path empty.
            // The triangle reaches back LineEndOffset from the tip along both axes. Example: tip
            // (50, 40) with offset 4 pointing down gives corners (46, 36) and (54, 36).
            switch (Direction) {
                case Directions.Right:
                    lineEnd.AddLine(EndAddress.X, EndAddress.Y, EndAddress.X - DrawingMetrics.LineEndOffset, EndAddress.Y - DrawingMetrics.LineEndOffset);
                    lineEnd.AddLine(EndAddress.X, EndAddress.Y, EndAddress.X - DrawingMetrics.LineEndOffset, EndAddress.Y + DrawingMetrics.LineEndOffset);
                    lineEnd.AddLine(EndAddress.X - DrawingMetrics.LineEndOffset, EndAddress.Y - DrawingMetrics.LineEndOffset, EndAddress.X - DrawingMetrics.LineEndOffset, EndAddress.Y + DrawingMetrics.LineEndOffset);
                    break;
                case Directions.Left:
                    lineEnd.AddLine(EndAddress.X, EndAddress.Y, EndAddress.X + DrawingMetrics.LineEndOffset, EndAddress.Y - DrawingMetrics.LineEndOffset);
                    lineEnd.AddLine(EndAddress.X, EndAddress.Y, EndAddress.X + DrawingMetrics.LineEndOffset, EndAddress.Y + DrawingMetrics.LineEndOffset);
                    lineEnd.AddLine(EndAddress.X + DrawingMetrics.LineEndOffset, EndAddress.Y - DrawingMetrics.LineEndOffset, EndAddress.X + DrawingMetrics.LineEndOffset, EndAddress.Y + DrawingMetrics.LineEndOffset);
                    break;
                // The Down triangle is added as one continuous outline: tip, back-left corner,
                // back-right corner, and back to the tip.
                case Directions.Down:
                    lineEnd.AddLine(EndAddress.X, EndAddress.Y, EndAddress.X - DrawingMetrics.LineEndOffset, EndAddress.Y - DrawingMetrics.LineEndOffset);
                    lineEnd.AddLine(EndAddress.X - DrawingMetrics.LineEndOffset, EndAddress.Y - DrawingMetrics.LineEndOffset, EndAddress.X + DrawingMetrics.LineEndOffset, EndAddress.Y - DrawingMetrics.LineEndOffset);
                    lineEnd.AddLine(EndAddress.X + DrawingMetrics.LineEndOffset, EndAddress.Y - DrawingMetrics.LineEndOffset, EndAddress.X, EndAddress.Y);
                    break;
            }
            // The fill comes first, so the outline drawn next sits on top of the filled edge.
            g.FillPath(lineBrush, lineEnd);
            // Selection highlighting is suppressed in monitor mode, matching the segment pen
            // choice.
            if ((Selected) && (!(App.MonitorMode)))
                g.DrawPath(_DrawingCache.LinePenSelected, lineEnd);
            else
                g.DrawPath(linePen, lineEnd);

            lineEnd.Dispose();
            // Smoothing is left at None rather than Default, so any drawing after this call in the
            // same Graphics starts unsmoothed unless it sets its own mode.
            g.SmoothingMode = Drawing2D.SmoothingMode.None;
        }

        #endregion
    }
}
