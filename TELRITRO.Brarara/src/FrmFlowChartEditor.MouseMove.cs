/*
 * Handles mouse movement over the flowchart grid for the editor form. Each move first drops
 * repeated positions and re-entrant calls through _Mouse.InMove, then picks a cursor from the grid
 * mode and any selected note, finds the cell under the pointer, and updates the block magnifier
 * and the cell label on the host. While the left button is held it advances the active drag: a
 * note resize frame, a moving selection outline, or a rubber-band selection, each drawn as a
 * reversible frame that is erased and then redrawn. Otherwise it updates block hot zones and,
 * while a connector is being drawn, builds a straight provisional line from the end of the
 * in-process line to the mouse anchor. That line is cut short where it enters a block, doubles
 * back on the in-process line or overlaps a permanent line, and only the cells that changed are
 * redrawn.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
	{
		/// <summary>
		/// Event handler for mouse movement on the grid. Once _Mouse.InMove is set below, every
		/// return path clears it again; there is no try/finally, so any new early return must clear
		/// it too.
		/// </summary>
		private void Mouse_Move(object sender, MouseEventArgs e)
		{

			// Only X and Y are compared, so a move event at the same position is dropped even if
			// the button state differs.
			if (_Mouse.LastMoveArg != null 
				&& _Mouse.LastMoveArg.X == e.X
				&& _Mouse.LastMoveArg.Y == e.Y)
			{
				/* Skip identical calls */
				return;
			}

			if (_Mouse.InMove)
			{
				/* ignore re-entrant messages */
				return;
			}
			// Guards the rest of the handler; redraw calls below may pump messages that would
			// otherwise re-enter this method.
			_Mouse.InMove = true;

			_Mouse.LastMoveArg = e;

			BlockAddress anyCell = BlockAddress.None; 
			// Captured before _Mouse.Anchor is reset at the start of this move, so the hot zone
			// test further down can tell whether the anchor under the pointer changed since the
			// last move.
			Anchors lastAnchor = _Mouse.Anchor;
			// On-screen size of one grid cell: for example, a CellSize.Width of 40 at Zoom.sx 1.5
			// gives 60 client pixels per column.
			float cellWidth = DrawingMetrics.CellSize.Width * FlowChartContainer.Zoom.sx;
			float cellHeight = DrawingMetrics.CellSize.Height * FlowChartContainer.Zoom.sy;
			BlockAddress lastRC;
			AppUtilities.Anchors endAnchor;
			AppUtilities.Directions dir;
			Point startPtInPixels, endPtInPixels;
			AppUtilities.Directions lastDir;
			BlockAddress anchorLocX;
			AppUtilities.Anchors lastAnchorX;
			Measurement measurement;
			List<Segment> segListAfter, segListBefore;
			int startX, endX, len, lenAfter;
			RedrawCellList cells;
			List<Segment> halfSegs;

			// Per-move mouse state starts from defaults each time; an Anchor of Center is what the
			// connector test near the end treats as no usable anchor under the pointer.
			_Mouse.CellHasBlock = false;
			_Mouse.NoteNumber = -1;
			_Mouse.Segment = MouseSegments.None;
			_Mouse.Position = new Point(e.X, e.Y);
			_Mouse.Anchor = AppUtilities.Anchors.Center;

			#region Show Debug Grid If OnLine

			// Going online forces the debug grid; going offline drops back to Drawing only when
			// the grid is still in Debug, so modes such as BlockDrop or Paste are left alone.
			if (App.OnLine)
			{
				_GridMode = GridModes.Debug;
			}
			else
			{
				if (_GridMode == GridModes.Debug)
				{
					_GridMode = GridModes.Drawing;
				}
			}
			#endregion
			
			// The cursor is only re-chosen while no drag is active, so the cursor in use when a
			// drag started stays for the whole drag.
			if (_Mouse.DragMode == ObjectDragModes.None)
			{

				#region Assign The Correct Cursor

				CursorTypes newCursorType = CursorTypes.Default;

				if (_GridMode == GridModes.BlockDrop
					|| _GridMode == GridModes.BlockDrag
					|| _GridMode == GridModes.Paste)
				{
					// OutsideGrid still holds the result of the previous move here, since it is
					// refreshed only after the cell lookup further down.
					if (_Mouse.OutsideGrid)
					{
						newCursorType = CursorTypes.NoDrop;
					}
					else
					{
						if (_GridMode == GridModes.BlockDrop
							|| _GridMode == GridModes.BlockDrag)
						{
							newCursorType = CursorTypes.Block;
						}
						else if (_GridMode == GridModes.Paste)
						{
							newCursorType = CursorTypes.Paste;
						}
					}
				}

				if (_Selection.IsSingleConnectorSelected())
				{

				}
				else if (_Selection.IsSingleNoteSelected())
				{

					// Note origin in client pixels is the note's cell offset from the first
					// visible row and column times the zoomed cell size. Example: note at column
					// 5, scrolled to column 2, 60 px per column gives startNote.X 180; a mouse X
					// of 240 gives p.X = (240 - 180) / 1.5 = 40 unzoomed units, which is then
					// tested against LayoutRect.
					BusinessObjects.Note note = _Flowchart.Notes[_Selection.NoteIDs[0]];
					PointF startNote = new PointF(
						(note.Address.Col - FlowChartContainer.HorizontalScrollBar.ColumnValue) * cellWidth,
						(note.Address.Row - FlowChartContainer.VerticalScrollBar.RowValue) * cellHeight
						);
					PointF p = new PointF(
						(e.X - startNote.X) / FlowChartContainer.Zoom.sx,
						(e.Y - startNote.Y) / FlowChartContainer.Zoom.sy
						);

					if (Rectangle.Ceiling(note.LayoutRect).Contains(Point.Ceiling(p)))
					{
						newCursorType = CursorTypes.Move;
					}

					_Mouse.NoteResizeSide = Sides.None;
					// Resize handles are 10x10 squares centred on the bottom and right edges of
					// LayoutRect. For a width of 100 the bottom handle spans X+45 to X+55 and
					// straddles the edge by 5 each way. Bottom is tested first, so it wins where
					// both handles overlap. A hit on either handle replaces the Move cursor with
					// NoteResize.
					if (Rectangle.Ceiling(
						new RectangleF(
						note.LayoutRect.X + ((note.LayoutRect.Width - 10) / 2),
						note.LayoutRect.Y + note.LayoutRect.Height - 5,
						10,
						10
						)).Contains(Point.Ceiling(p))
						)
					{
						_Mouse.NoteResizeSide = Sides.Bottom;
					}
					else if (Rectangle.Ceiling(
						new RectangleF(
						note.LayoutRect.X + note.LayoutRect.Width - 5,
						note.LayoutRect.Y + ((note.LayoutRect.Height - 10) / 2),
						10,
						10
						)).Contains(Point.Ceiling(p))
						)
					{
						_Mouse.NoteResizeSide = Sides.Right;
					}

					if (!_Mouse.NoteResizeSide.Equals(Sides.None))
					{
						newCursorType = CursorTypes.NoteResize;
					}

				}

				// While a connector start anchor is pending, the Connect cursor overrides every
				// choice above; monitor mode then overrides that in turn.
				if (!_InProcessSegmentStart.Anchor.Equals(Anchors.Center))
				{
					newCursorType = CursorTypes.Connect;
				}

				#region No Diamonds in Monitor Mode

				if (App.MonitorMode) newCursorType = CursorTypes.Default;
				#endregion

				// Cursor is assigned only when its type changes, so ordinary moves do not reset
				// this.Cursor on every event.
				if (!_CursorType.Equals(newCursorType))
				{
					switch (newCursorType)
					{
						case CursorTypes.Default:
							this.Cursor = Cursors.Default;
							break;
						case CursorTypes.Paste:
							this.Cursor = _PasteCursor;
							break;
						case CursorTypes.Move:
							this.Cursor = _MoveCursor;
							break;
						case CursorTypes.NoteResize:
							this.Cursor = _NoteResizeCursor;
							break;
						case CursorTypes.Block:
							this.Cursor = _BlockCursor;
							break;
						case CursorTypes.Diamond:
							this.Cursor = _DiamondCursor;
							break;
						case CursorTypes.Connect:
							this.Cursor = _ConnectCursor;
							break;
						case CursorTypes.NoDrop:
							this.Cursor = Cursors.No;
							break;
					}
					_CursorType = newCursorType;
				}

				#endregion
			}

			// BlockAddress.None means the point is off the grid.
			anyCell = MouseMove_GetMouseInfo(e.Location, cellWidth, cellHeight);

			_Mouse.OutsideGrid = (anyCell == BlockAddress.None);
			// Off the grid the magnifier is hidden and processing stops; _Mouse.Row and _Mouse.Col
			// keep the last cell that was on the grid.
			if (anyCell == BlockAddress.None)
			{
				_Mouse.InMove = false;
				_Host.BlockMagnifierForm.Visible = false;
				return;
			}

			// Previous cell, taken before Row and Col are overwritten; the magnifier, the cell
			// label and the hot zone logic all compare against it.
			lastRC = new BlockAddress(_Mouse.Row, _Mouse.Col);
			_Mouse.Row = anyCell.Row;
			_Mouse.Col = anyCell.Col;

			if (_Host.BlockMagnifierForm != null
				&& _Host.BlockMagnifierEnabled)
			{

				// When entering a new cell, the magnifier shows only if the cell holds a block and
				// the pointer is not over the magnifier form itself. When staying in the same
				// cell, it is re-shown if it is hidden, is not under the pointer and the cell
				// contains a block.
				if (!lastRC.Equals(anyCell))
				{
					if (_Cells[anyCell] == null || _Cells[anyCell].Block == null)
					{
						_Host.BlockMagnifierForm.Visible = false;
					}
					else
					{
						_Host.BlockMagnifierForm.Visible
							= _Host.BlockMagnifierEnabled
							&& !_Host.BlockMagnifierForm.HitTest(Control.MousePosition);
						FCE_PaintBlockToBitmap();
					}
				}
				else
				{
					if (!_Host.BlockMagnifierForm.Visible  
						&& !_Host.BlockMagnifierForm.HitTest(Control.MousePosition) 
						&& _Cells.ContainsBlock(_Mouse.Row, _Mouse.Col))
					{
						_Host.BlockMagnifierForm.Visible
							= _Host.BlockMagnifierEnabled
							&& !_Host.BlockMagnifierForm.HitTest(Control.MousePosition);
						FCE_PaintBlockToBitmap();
					}
				}
			}

			if (_Mouse.Row != lastRC.Row
				|| _Mouse.Col != lastRC.Col)
			{
				// Cell label is the column name plus the row number; for example, if
				// ColumnNames[3] were "D", row 12 gives "D12".
				_Host.Cell = App.ColumnNames[_Mouse.Col]
					+ System.Convert.ToString(_Mouse.Row);
			}

			#region Block Drag in Process - Return
			// During a block drop or drag only the position, cursor and magnifier are tracked
			// here; hot zones and connectors are skipped.
			if (_GridMode == GridModes.BlockDrop
				|| _GridMode == GridModes.BlockDrag)
			{
				_Mouse.InMove = false;
				return;
			}
			#endregion

			#region Normal Mouse Move
			if (e.Button == MouseButtons.Left)
			{

				// DrawReversibleFrame works in screen coordinates, so the client point is shifted
				// by the visible row and column selector panels and then converted to screen.
				Point ptMouseInParentClient = this.PointToScreen(new Point(
					e.X + (RowSelectorPnl.Visible ? RowSelectorPnl.Width : 0),
					e.Y + (ColSelectorPnl.Visible ? ColSelectorPnl.Height : 0)
					));

				// ConnectorEdit, and any drag mode not listed, leaves the switch and continues to
				// the hot zone and connector logic.
				switch (_Mouse.DragMode)
				{
					case ObjectDragModes.ConnectorEdit:
						break;

					case ObjectDragModes.NoteResize:
						{

							BusinessObjects.Note note = _Flowchart.Notes[_Selection.NoteIDs[0]];

							// The frame is drawn by inversion: drawing the previous rectangle
							// again erases it before the new one is drawn at the end of this case.
							// Rectangle.Empty means no frame is on screen yet.
							if (_ResizeNoteRect != Rectangle.Empty)
							{
								ControlPaint.DrawReversibleFrame(_ResizeNoteRect, _DrawingCache.DesignerBrush.Color, FrameStyle.Thick);
							}

							int movedBy = 0;
							switch (_Mouse.NoteResizeSide)
							{
								case Sides.Top:
									Debug.Assert(false);
									movedBy = ptMouseInParentClient.Y - _ResizeNoteStartPt.Y;
									movedBy = (int)(movedBy * FlowChartContainer.Zoom.sy);
									_ResizeNoteRect.Y = _ResizeNoteStartRect.Y + movedBy;
									if (movedBy < 0)
									{
										_ResizeNoteRect.Height = _ResizeNoteStartRect.Height + Math.Abs(movedBy);
									}
									else
									{
										_ResizeNoteRect.Height = _ResizeNoteStartRect.Height - Math.Abs(movedBy);
									}
									break;

								// Height follows the screen-pixel delta since the resize began: a
								// start height of 80 with the pointer 25 px lower gives 105, and
								// moving up shrinks it.
								case Sides.Bottom:
									movedBy = ptMouseInParentClient.Y - _ResizeNoteStartPt.Y;
									_ResizeNoteRect.Height = _ResizeNoteStartRect.Height + movedBy;
									break;

								case Sides.Left:
									Debug.Assert(false);
									movedBy = ptMouseInParentClient.X - _ResizeNoteStartPt.X;
									movedBy = (int)(movedBy * FlowChartContainer.Zoom.sx);
									_ResizeNoteRect.X = _ResizeNoteStartRect.X + movedBy;
									if (movedBy < 0)
									{
										_ResizeNoteRect.Width = _ResizeNoteStartRect.Width + Math.Abs(movedBy);
									}
									else
									{
										_ResizeNoteRect.Width = _ResizeNoteStartRect.Width - Math.Abs(movedBy);
									}
									break;

								case Sides.Right:
									// Width follows the horizontal screen delta in the same way as
									// the bottom edge does for height.
									movedBy = ptMouseInParentClient.X - _ResizeNoteStartPt.X;
									_ResizeNoteRect.Width = _ResizeNoteStartRect.Width + movedBy;
									break;
							}

							ControlPaint.DrawReversibleFrame(_ResizeNoteRect, _DrawingCache.DesignerBrush.Color, FrameStyle.Thick);

							_Mouse.InMove = false;
						}

						return;

					case ObjectDragModes.SelectionMove:
						{
							// The outline is erased at the old positions, every drag object is
							// moved, and the outline is drawn again; the two calls must stay
							// paired or a stale outline stays on screen.
							Drag_DragOutLine();

							Point current = this.PointToScreen(_Mouse.Position);

							IEnumerator<DragObject> e1 = _Drag.GetEnumerator();
							while (e1.MoveNext())
							{
								DragObject drag = e1.Current;

								// Both branches give Start plus the signed screen delta since
								// _DragStart. Example: Start.X 100, _DragStart.X 400, current 370
								// gives 100 - 30 = 70.
								if (current.X > _DragStart.X)
									drag.Current.X = drag.Start.X + (current.X - _DragStart.X);
								else
									drag.Current.X = drag.Start.X - (_DragStart.X - current.X);

								if (current.Y > _DragStart.Y)
									drag.Current.Y = drag.Start.Y + (current.Y - _DragStart.Y);
								else
									drag.Current.Y = drag.Start.Y - (_DragStart.Y - current.Y);
							}
							Drag_DragOutLine();
							AutoScrollInZone();
							_Mouse.InMove = false;
						}
						return;

					case ObjectDragModes.Selection:
						// Erases the previous dashed rubber band before the new one is computed.
						if (_Selection.SelRectP.Defined)
						{
							ControlPaint.DrawReversibleFrame(_Selection.SelRectP.SelRect, _DrawingCache.DesignerBrush.Color, FrameStyle.Dashed);
						}

						// SelRectV is kept in unzoomed chart units: the offset inside the current
						// cell, divided by zoom, plus that cell's absolute origin. Example: column
						// 4, scrolled to column 1, 60 px per column gives startMove.X 180; e.X 200
						// gives 20 / 1.5 = 13.3, plus 4 * 40 = 160, for 173.3, rounded up to 174.
						PointF startMove = new PointF(
							(_Mouse.Col - FlowChartContainer.HorizontalScrollBar.ColumnValue) * cellWidth,
							(_Mouse.Row - FlowChartContainer.VerticalScrollBar.RowValue) * cellHeight
							);

						PointF ptInPixelsMove = new PointF(
							(e.X - startMove.X) / FlowChartContainer.Zoom.sx,
							(e.Y - startMove.Y) / FlowChartContainer.Zoom.sy
							);

						ptInPixelsMove.X = ptInPixelsMove.X + (_Mouse.Col * DrawingMetrics.CellSize.Width);
						ptInPixelsMove.Y = ptInPixelsMove.Y + (_Mouse.Row * DrawingMetrics.CellSize.Height);
						Point pMove = Point.Ceiling(ptInPixelsMove);

						// Normalised so dragging up or left still yields a positive size: a start
						// at (200,150) with the pointer at (120,180) gives X 120, Y 150, width 80,
						// height 30.
						_Selection.SelRectV.Selection = new Rectangle(
							Math.Min(_Selection.SelRectV.Start.X, pMove.X),
							Math.Min(_Selection.SelRectV.Start.Y, pMove.Y),
							Math.Abs(pMove.X - _Selection.SelRectV.Start.X),
							Math.Abs(pMove.Y - _Selection.SelRectV.Start.Y)
							);

						_Selection.SelRectP.Defined = true;
						// Same rectangle in screen coordinates, used only for the reversible
						// dashed frame.
						_Selection.SelRectP.SelRect = new Rectangle(
							Math.Min(_Selection.SelRectP.Start.X, ptMouseInParentClient.X),
							Math.Min(_Selection.SelRectP.Start.Y, ptMouseInParentClient.Y),
							Math.Abs(ptMouseInParentClient.X - _Selection.SelRectP.Start.X),
							Math.Abs(ptMouseInParentClient.Y - _Selection.SelRectP.Start.Y)
							);

						ControlPaint.DrawReversibleFrame(_Selection.SelRectP.SelRect, _DrawingCache.DesignerBrush.Color, FrameStyle.Dashed);

						AutoScrollInZone();

						_Mouse.InMove = false;
						return;
				}
			}
			#endregion

			#region Determine Hotzone Based on Last Cell

			// Hot zones are recomputed only when the cell or the anchor under the pointer differs
			// from the previous move.
			if (!_Mouse.Row.Equals(lastRC.Row)
				|| !_Mouse.Col.Equals(lastRC.Col)
				|| !_Mouse.Anchor.Equals(lastAnchor))
			{
			
				RedrawCellList redraw = new RedrawCellList(this);

				if (!_Mouse.Row.Equals(lastRC.Row)
					|| !_Mouse.Col.Equals(lastRC.Col))
				{
					ClearHots(redraw);
				}

				if (_Mouse.CellHasBlock && !App.MonitorMode)
				{

					// A block spanning several cells keeps its hot zone on its root cell, so
					// lookups from any covered cell are redirected there.
					Cell c = _Cells[_Mouse.Row, _Mouse.Col];
					if (!c.IsRootCell)
					{
						c = c.RootCell;
					}

					Anchors newHotZone = Anchors.None;

					// A RungEnd block accepts only its top anchor, and only while a connector is
					// in progress. One-destination blocks offer BottomCenter as a source while its
					// out connection is unconnected; while a connector is in progress they offer
					// top and left if incoming connections are allowed. Two-destination blocks
					// offer the right, right-bottom and bottom sources when unconnected, and the
					// top, left and right-bottom anchors while a connector is in progress.
					if (c.Block is NoDestinationBlock)
					{
						if (c.Block.Type.Equals(BlockTypes.RungEnd))
						{
							if (!_InProcessSegmentStart.Anchor.Equals(Anchors.None))
							{
								if (_Mouse.Anchor.Equals(Anchors.BlockTop))
									newHotZone = _Mouse.Anchor;
							}
						}
					}
					else if (c.Block is OneDestinationBlock)
					{
						if (_InProcessSegmentStart.Anchor.Equals(Anchors.None))
						{
							if (_Mouse.Anchor.Equals(Anchors.BottomCenter)
								&& c.Block.Connections.Find(Connections.OutConnection).DestAnchor.Equals(Anchors.None))
							{
								newHotZone = _Mouse.Anchor;
							}
						}
						else
						{
							if (c.Block.IncomingConnectionsAllowed)
							{
								if (_Mouse.Anchor.Equals(Anchors.BlockTop))
									newHotZone = _Mouse.Anchor;
								if (_Mouse.Anchor.Equals(Anchors.BlockLeftSide))
									newHotZone = _Mouse.Anchor;
							}
						}
					}
					else if (c.Block is TwoDestinationBlock)
					{
						if (_InProcessSegmentStart.Anchor.Equals(Anchors.None))
						{
							if (_Mouse.Anchor.Equals(Anchors.BlockRightSide)
								&& c.Block.Connections.Find(Connections.RightSideAnchor_Source).DestAnchor.Equals(Anchors.None))
							{
								newHotZone = _Mouse.Anchor;
							}

							if (_Mouse.Anchor.Equals(Anchors.BlockRightBottomSide)
								&& c.Block.Connections.Find(Connections.RightSideAnchor_Source).DestAnchor.Equals(Anchors.None))
							{
								newHotZone = _Mouse.Anchor;
							}

							if (_Mouse.Anchor.Equals(Anchors.BottomCenter)
								&& c.Block.Connections.Find(Connections.BottomAnchor_Source).DestAnchor.Equals(Anchors.None))
							{
								newHotZone = _Mouse.Anchor;
							}
						}
						else
						{
							if (_Mouse.Anchor.Equals(Anchors.BlockTop))
								newHotZone = _Mouse.Anchor;
							if (_Mouse.Anchor.Equals(Anchors.BlockLeftSide))
								newHotZone = _Mouse.Anchor;
							if (_Mouse.Anchor.Equals(Anchors.BlockRightBottomSide))
								newHotZone = _Mouse.Anchor;
						}
					}

					// The cell is queued for redraw only when its hot zone actually changes.
					if (!c.HotZone.Equals(newHotZone))
					{
						c.HotZone = newHotZone;
						redraw.Add(c.Address);
					}

				}

				if (redraw.Count > 0)
				{
					redraw.Redraw();
				}
			}
			#endregion

			#region In Segment Drag Mode

			// Continues only while a connector start is set and both that start and the pointer
			// are on a non-Center anchor; every other move ends here.
			if (
				!(
					!_Mouse.Anchor.Equals(Anchors.Center)
					&& !_InProcessSegmentStart.Anchor.Equals(Anchors.Center)
				)
				|| _InProcessSegmentStart.Address == BlockAddress.None
				)
			{
				_Mouse.InMove = false;
				return;
			}
			#endregion

			#region Determine Direction of Mouse

			anchorLocX = BlockAddress.None;
			lastAnchorX = Anchors.Center;
			dir = AppUtilities.Directions.None;

			// The provisional line grows from the start anchor when no segment is committed yet,
			// otherwise from the end of the last committed segment, whose direction is also kept.
			if (_InProcessLine.Count == 0)
			{
				anchorLocX = new BlockAddress(_InProcessSegmentStart.Address.Row, _InProcessSegmentStart.Address.Col);
				lastAnchorX = _InProcessSegmentStart.Anchor;
			}
			else
			{
				anchorLocX = new BlockAddress(_InProcessLine[_InProcessLine.Count - 1].End.Address.Row, _InProcessLine[_InProcessLine.Count - 1].End.Address.Col);
				lastAnchorX = _InProcessLine[_InProcessLine.Count - 1].End.Anchor;
				dir = _InProcessLine[_InProcessLine.Count - 1].Direction;
			}

			App.MouseTrace.TraceEvent(TraceEventType.Verbose, 230, "Move: In Process Line ends at [" + anchorLocX.Row + "," + anchorLocX.Col + "] @ " + lastAnchorX);

			// Anchor positions in unzoomed chart units: the cell origin plus the anchor's offset
			// from DrawingMetrics.AnchorPoints, indexed by the enum value.
			startPtInPixels = Point.Ceiling(new PointF((anchorLocX.Col * DrawingMetrics.CellSize.Width) + DrawingMetrics.AnchorPoints[(int)lastAnchorX].X,
												   (anchorLocX.Row * DrawingMetrics.CellSize.Height) + DrawingMetrics.AnchorPoints[(int)lastAnchorX].Y));

			endPtInPixels = Point.Ceiling(new PointF((_Mouse.Col * DrawingMetrics.CellSize.Width) + DrawingMetrics.AnchorPoints[(int)_Mouse.Anchor].X,
											     (_Mouse.Row * DrawingMetrics.CellSize.Height) + DrawingMetrics.AnchorPoints[(int)_Mouse.Anchor].Y));
			lastDir = dir;
			dir = AppUtilities.Directions.None;

			// The larger axis of movement picks the direction, but the line may not reverse onto
			// its last direction. Example: start (100,100), end (180,120) gives East; if the last
			// direction was West, it falls through to South because Y grew.
			if (Math.Abs(startPtInPixels.X - endPtInPixels.X) > Math.Abs(startPtInPixels.Y - endPtInPixels.Y))
			{
				if (endPtInPixels.X > startPtInPixels.X && !lastDir.Equals(AppUtilities.Directions.West))
				{
					dir = AppUtilities.Directions.East;
				}
				else if (endPtInPixels.X < startPtInPixels.X && !lastDir.Equals(AppUtilities.Directions.East))
				{
					dir = AppUtilities.Directions.West;
				}
				else if (endPtInPixels.Y > startPtInPixels.Y)
				{
					dir = AppUtilities.Directions.South;
				}
				else if (endPtInPixels.Y < startPtInPixels.Y)
				{
					dir = AppUtilities.Directions.North;
				}
			}
			else // Heading South or North
			{
				if (endPtInPixels.Y > startPtInPixels.Y && !lastDir.Equals(AppUtilities.Directions.North))
				{
					dir = AppUtilities.Directions.South;
				}
				else if (endPtInPixels.Y < startPtInPixels.Y && !lastDir.Equals(AppUtilities.Directions.South))
				{
					dir = AppUtilities.Directions.North;
				}
				else if (endPtInPixels.X > startPtInPixels.X)
				{
					dir = AppUtilities.Directions.East;
				}
				else if (endPtInPixels.X < startPtInPixels.X)
				{
					dir = AppUtilities.Directions.West;
				}
			}

			App.MouseTrace.TraceEvent(TraceEventType.Verbose, 235, "Move: Delta Direction " + dir);

			#endregion

			#region Set End Point

			// The line is kept straight: a vertical move keeps the start column and takes the
			// mouse row, and a horizontal move keeps the start row and takes the mouse column.
			// Example: start [3,2], mouse [7,5], South gives [7,2].
			BlockAddress endAnchorLoc = BlockAddress.None;
			endAnchor = Anchors.Center;

			if (dir.Equals(AppUtilities.Directions.North) || dir.Equals(AppUtilities.Directions.South))
			{
				endAnchorLoc.Col = anchorLocX.Col;
				endAnchorLoc.Row = _Mouse.Row;
			}
			else
			{
				endAnchorLoc.Row = anchorLocX.Row;
				endAnchorLoc.Col = _Mouse.Col;
			}

			// Vertically the end anchor keeps the start anchor's column band (left, centre, right)
			// and takes the mouse anchor's row band. Example: start Right, mouse BottomLeft gives
			// BottomRight. A start anchor outside these nine leaves endAnchor at Center.
			if (dir.Equals(AppUtilities.Directions.North) || dir.Equals(AppUtilities.Directions.South))
			{
				if (lastAnchorX.Equals(AppUtilities.Anchors.TopLeft)
					|| lastAnchorX.Equals(AppUtilities.Anchors.Left)
					|| lastAnchorX.Equals(AppUtilities.Anchors.BottomLeft))
				{
					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopLeft)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.TopCenter)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.TopRight)
						)
						endAnchor = AppUtilities.Anchors.TopLeft;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.Left)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Center)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Right)
						)
						endAnchor = AppUtilities.Anchors.Left;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.BottomLeft)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomCenter)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomRight)
						)
						endAnchor = AppUtilities.Anchors.BottomLeft;
				}

				if (lastAnchorX.Equals(AppUtilities.Anchors.TopCenter)
					|| lastAnchorX.Equals(AppUtilities.Anchors.Center)
					|| lastAnchorX.Equals(AppUtilities.Anchors.BottomCenter)
					)
				{
					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopLeft)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.TopCenter)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.TopRight)
						)
						endAnchor = AppUtilities.Anchors.TopCenter;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.Left)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Center)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Right)
						)
						endAnchor = AppUtilities.Anchors.Center;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.BottomLeft)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomCenter)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomRight)
						)
						endAnchor = AppUtilities.Anchors.BottomCenter;
				}

				if (lastAnchorX.Equals(AppUtilities.Anchors.TopRight)
					|| lastAnchorX.Equals(AppUtilities.Anchors.Right)
					|| lastAnchorX.Equals(AppUtilities.Anchors.BottomRight)
					)
				{
					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopLeft)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.TopCenter)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.TopRight)
						)
						endAnchor = AppUtilities.Anchors.TopRight;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.Left)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Center)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Right)
						)
						endAnchor = AppUtilities.Anchors.Right;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.BottomLeft)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomCenter)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomRight)
						)
						endAnchor = AppUtilities.Anchors.BottomRight;
				}
			}

			// Horizontally the end anchor keeps the start anchor's row band and takes the mouse
			// anchor's column band: start BottomCenter with mouse TopRight gives BottomRight.
			if (dir.Equals(AppUtilities.Directions.West) || dir.Equals(AppUtilities.Directions.East))
			{
				if (lastAnchorX.Equals(AppUtilities.Anchors.BottomLeft)
					|| lastAnchorX.Equals(AppUtilities.Anchors.BottomCenter)
					|| lastAnchorX.Equals(AppUtilities.Anchors.BottomRight)
					)
				{
					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopLeft)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Left)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomLeft)
						)
						endAnchor = AppUtilities.Anchors.BottomLeft;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopCenter)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Center)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomCenter)
						)
						endAnchor = AppUtilities.Anchors.BottomCenter;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopRight)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Right)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomRight)
						)
						endAnchor = AppUtilities.Anchors.BottomRight;
				}

				if (lastAnchorX.Equals(AppUtilities.Anchors.Left)
					|| lastAnchorX.Equals(AppUtilities.Anchors.Center)
					|| lastAnchorX.Equals(AppUtilities.Anchors.Right)
					)
				{
					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopLeft)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Left)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomLeft)
						)
						endAnchor = AppUtilities.Anchors.Left;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopCenter)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Center)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomCenter)
						)
						endAnchor = AppUtilities.Anchors.Center;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopRight)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Right)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomRight)
						)
						endAnchor = AppUtilities.Anchors.Right;
				}

				if (lastAnchorX.Equals(AppUtilities.Anchors.TopLeft)
					|| lastAnchorX.Equals(AppUtilities.Anchors.TopCenter)
					|| lastAnchorX.Equals(AppUtilities.Anchors.TopRight)
					)
				{
					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopLeft)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Left)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomLeft)
						)
						endAnchor = AppUtilities.Anchors.TopLeft;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopCenter)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Center)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomCenter)
						)
						endAnchor = AppUtilities.Anchors.TopCenter;

					if (_Mouse.Anchor.Equals(AppUtilities.Anchors.TopRight)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.Right)
						|| _Mouse.Anchor.Equals(AppUtilities.Anchors.BottomRight)
						)
						endAnchor = AppUtilities.Anchors.TopRight;
				}
			}

			App.MouseTrace.TraceEvent(TraceEventType.Verbose, 240, "Move: End Anchor " + endAnchor);

			#endregion

			#region Measure and Test Distance

			measurement = FCEUtil.MeasureDistance(
				anchorLocX, lastAnchorX,
				endAnchorLoc, endAnchor
				);

			// With no measurable distance the method returns before touching _InProcessMouseLine,
			// so the provisional line drawn on the previous move stays as it is.
			if (measurement.Segments == -1
				|| measurement.Segments == 0)
			{
				_Mouse.InMove = false;
				return;
			}

			App.MouseTrace.TraceEvent(TraceEventType.Verbose, 245, "Move: Measured Distance as " + measurement.Segments + " Segments, bearing " + measurement.Direction);

			#endregion

			#region Create In Process Mouse Line And Draw

			dir = measurement.Direction;

			// The old provisional line is copied before it is replaced, so the redraw step at the
			// end can compare the old and new lines.
			segListBefore = _FCEConnectors.CopyConnector(_InProcessMouseLine);
			_InProcessMouseLine = new List<Segment>();
			App.MouseTrace.TraceEvent(TraceEventType.Verbose, 250, "Move: Resulting in a Straight Line from [" + anchorLocX.Row + "," + anchorLocX.Col + "] " + lastAnchorX 
				+ "  to [" + endAnchorLoc.Row + "," + endAnchorLoc.Col + "] " + endAnchor + " bearing " + dir);
			FCEUtil.StraightLine(-1, _Cells, _InProcessMouseLine, dir, LineTypes.Normal, anchorLocX, lastAnchorX, endAnchorLoc, endAnchor);

			#region Does Mouse Line Cross Over a Cell Edge? Cut It Off When It Does
			// Finds the first segment that stays inside one cell holding a block and whose anchor
			// pair runs into that block; the line is cut from that index on. Inside a tall block,
			// non-root rows stop runs along both their top and bottom edges, while the block's
			// bottom row stops only top-edge runs. A cut at index 0 leaves an empty line.
			startX = 0;
			endX = -1;
			len = _InProcessMouseLine.Count;
			if (len > 0)
			{
				for (startX = 0; startX < len; startX++)
				{
					if (_Cells[_InProcessMouseLine[startX].Start.Address] != null
						&& _Cells[_InProcessMouseLine[startX].End.Address] != null
						&& _InProcessMouseLine[startX].Start.Address == _InProcessMouseLine[startX].End.Address
						&& _Cells[_InProcessMouseLine[startX].Start.Address].Block != null)
					{
						if (_InProcessMouseLine[startX].Start.Anchor == Anchors.BottomCenter
							&& _InProcessMouseLine[startX].End.Anchor == Anchors.Center)
						{
							endX = startX;
							break;
						}

						if (_InProcessMouseLine[startX].Start.Anchor == Anchors.TopCenter
							&& _InProcessMouseLine[startX].End.Anchor == Anchors.BlockTop)
						{
							endX = startX;
							break;
						}

						if (_InProcessMouseLine[startX].Start.Anchor == Anchors.Right
							&& _InProcessMouseLine[startX].End.Anchor == Anchors.BlockRightSide)
						{
							endX = startX;
							break;
						}

						if (_InProcessMouseLine[startX].Start.Anchor == Anchors.Left
							&& _InProcessMouseLine[startX].End.Anchor == Anchors.Center)
						{
							endX = startX;
							break;
						}

						if (_InProcessMouseLine[startX].Start.Anchor == Anchors.BottomLeft
							&& _InProcessMouseLine[startX].End.Anchor == Anchors.BottomCenter
							&& _Cells[_InProcessMouseLine[startX].Start.Address].Block.Height > 1
							&& _Cells[_InProcessMouseLine[startX].Start.Address].IsRootCell)
						{
							endX = startX;
							break;
						}

						if (_InProcessMouseLine[startX].Start.Anchor == Anchors.BottomRight
							&& _InProcessMouseLine[startX].End.Anchor == Anchors.BottomCenter
							&& _Cells[_InProcessMouseLine[startX].Start.Address].Block.Height > 1
							&& _Cells[_InProcessMouseLine[startX].Start.Address].IsRootCell)
						{
							endX = startX;
							break;
						}

						if (!_Cells[_InProcessMouseLine[startX].Start.Address].IsRootCell)
						{
							BlockAddress root = _Cells[_InProcessMouseLine[startX].Start.Address].RootCell.Address;
							if (
								!(root.Row + _Cells[root].Block.Height - 1
								== _Cells[_InProcessMouseLine[startX].Start.Address].Address.Row)
								)
							{
								if (_InProcessMouseLine[startX].Start.Anchor == Anchors.TopLeft
									&& _InProcessMouseLine[startX].End.Anchor == Anchors.TopCenter)
								{
									endX = startX;
									break;
								}

								if (_InProcessMouseLine[startX].Start.Anchor == Anchors.TopRight
									&& _InProcessMouseLine[startX].End.Anchor == Anchors.TopCenter)
								{
									endX = startX;
									break;
								}

								if (_InProcessMouseLine[startX].Start.Anchor == Anchors.BottomLeft
									&& _InProcessMouseLine[startX].End.Anchor == Anchors.BottomCenter)
								{
									endX = startX;
									break;
								}

								if (_InProcessMouseLine[startX].Start.Anchor == Anchors.BottomRight
									&& _InProcessMouseLine[startX].End.Anchor == Anchors.BottomCenter)
								{
									endX = startX;
									break;
								}
							}
						}

						if (!_Cells[_InProcessMouseLine[startX].Start.Address].IsRootCell)
						{
							BlockAddress root = _Cells[_InProcessMouseLine[startX].Start.Address].RootCell.Address;
							if (
								root.Row + _Cells[root].Block.Height - 1
								== _Cells[_InProcessMouseLine[startX].Start.Address].Address.Row
								)
							{
								if (_InProcessMouseLine[startX].Start.Anchor == Anchors.TopLeft
									&& _InProcessMouseLine[startX].End.Anchor == Anchors.TopCenter)
								{
									endX = startX;
									break;
								}

								if (_InProcessMouseLine[startX].Start.Anchor == Anchors.TopRight
									&& _InProcessMouseLine[startX].End.Anchor == Anchors.TopCenter)
								{
									endX = startX;
									break;
								}

							}
						}
					}
				}

			}

			if (endX != -1)
			{
				App.MouseTrace.TraceEvent(TraceEventType.Verbose, 255, "Move: Cutting off @ Segment " + endX + ", block in the way");
				if (endX == 0)
				{
					_InProcessMouseLine = new List<Segment>();
					_Mouse.InMove = false;
				}
				else
				{
					for (startX = len - 1; startX >= endX; startX--)
					{
						_InProcessMouseLine.RemoveAt(startX);
					}
				}
			}
			#endregion

			#region Does Mouse Line Cross Over Existing Line? Cut It Off When It Does
			// A mouse segment that is the exact reverse of a committed segment (start and end
			// swapped) means the pointer doubled back; the search runs from the last committed
			// segment backward. Example: committed A to B and mouse segment 2 running B to A keeps
			// only mouse segments 0 and 1.
			endX = -1;

			lenAfter = _InProcessLine.Count - 1;
			len = _InProcessMouseLine.Count;
			if (len > 0)
			{
				for (startX = lenAfter; startX > 0 && endX == -1; startX--)
				{
					Segment seg1 = _InProcessLine[startX];
					for (int segX = 0; segX < len; segX++)
					{
						Segment seg2 = _InProcessMouseLine[segX];
						if (seg2.End == seg1.Start && seg2.Start == seg1.End)
						{
							endX = segX;
							break;
						}
					}
				}
			}

			if (endX != -1)
			{
				App.MouseTrace.TraceEvent(TraceEventType.Verbose, 260, "Move: Cutting off @ Segment " + endX + ", ran into the In Process Line");

				if (endX == 0)
				{
					_InProcessMouseLine = new List<Segment>();
					_Mouse.InMove = false;
				}
				else
				{
					for (startX = len - 1; startX >= endX; startX--)
					{
						_InProcessMouseLine.RemoveAt(startX);
					}
				}
			}
			#endregion

			#region Does Mouse Line Cross Over Existing Permanent Line? Cut It Off When It Does
			endX = -1;
			len = _InProcessMouseLine.Count;

			if (len > 0)
			{
				// Each cell touched by the mouse line that already carries segments is collected
				// once, so its segment list is scanned only once below.
				List<Cell> allCells = new List<Cell>();
				// Get A List of Participating Cells Once
				IEnumerator<Segment> e3 = _InProcessMouseLine.GetEnumerator();
				while (e3.MoveNext())
				{
					Segment seg = e3.Current;
					if (!allCells.Contains(_Cells[seg.Start.Address])
						&& _Cells[seg.Start.Address].Segments.Count > 0)
						allCells.Add(_Cells[seg.Start.Address]);
					if (!allCells.Contains(_Cells[seg.End.Address])
						&& _Cells[seg.End.Address].Segments.Count > 0)
						allCells.Add(_Cells[seg.End.Address]);
				}

				IEnumerator<Cell> e4 = allCells.GetEnumerator();
				while (endX == -1 && e4.MoveNext())
				{
					Cell c = e4.Current;
					IEnumerator<Segment> e5 = c.Segments.GetEnumerator();
					while (endX == -1 && e5.MoveNext())
					{
						Segment seg1 = e5.Current;
						for (int segX = 0; segX < len; segX++)
						{
							Segment seg2 = _InProcessMouseLine[segX];
							// Matching endpoints with a different direction counts as running into
							// a permanent line, and the mouse line is cut at that segment.
							if (seg2.Start.Address == seg1.Start.Address
								&& seg2.End.Address == seg1.End.Address
								&& seg2.Start == seg1.Start
								&& seg2.End == seg1.End
								&& !seg2.Direction.Equals(seg1.Direction))
							{
								endX = segX;
								break;
							}
						}

					}
				}

				if (endX != -1)
				{
					App.MouseTrace.TraceEvent(TraceEventType.Verbose, 265, "Move: Cutting off @ Segment " + endX + ", ran into a Permanent Line");

					if (endX == 0)
					{
						_InProcessMouseLine = new List<Segment>();
						_Mouse.InMove = false;
					}
					else
					{
						for (startX = len - 1; startX >= endX; startX--)
						{
							_InProcessMouseLine.RemoveAt(startX);
						}
					}
				}
			}
			#endregion

			if (_InProcessMouseLine.Count == 0)
			{
				_Mouse.InMove = false;
			}

			AutoScrollInZone();

			cells = new RedrawCellList(this);

			// A changed bearing or an empty old or new line redraws every cell of both lines. With
			// the same bearing and the same count nothing has changed, so the method returns
			// without drawing.
			if (
				(
				segListBefore.Count > 0
				&& _InProcessMouseLine.Count > 0
				&& !segListBefore[0].Direction.Equals(_InProcessMouseLine[0].Direction))
				|| segListBefore.Count == 0
				|| _InProcessMouseLine.Count == 0
				)
			{
				cells.Add(segListBefore);
				cells.Add(_InProcessMouseLine);
			}
			else
			{
				if (segListBefore.Count == _InProcessMouseLine.Count)
				{
					_Mouse.InMove = false;
					return;
				}
			}

			segListAfter = null;
			halfSegs = null;

			// Cells covered by both lines are removed from the longer list, leaving only the extra
			// tail to redraw. Example: 5 old segments and 3 new ones on the same bearing leave the
			// 2 dropped segments to be erased. Both lists are copies, so _InProcessMouseLine is
			// not changed by the removals.
			if (segListBefore.Count > _InProcessMouseLine.Count)
			{
				segListAfter = segListBefore;
				halfSegs = _FCEConnectors.CopyConnector(_InProcessMouseLine);
			}
			else
			{
				segListAfter = _FCEConnectors.CopyConnector(_InProcessMouseLine);
				halfSegs = segListBefore;
			}

			IEnumerator<Segment> e7 = halfSegs.GetEnumerator();
			while (e7.MoveNext())
			{
				Segment seg2 = e7.Current;
				segListAfter.Remove(seg2); // Remove the redundant cells
			}

			IEnumerator<Segment> e2 = segListAfter.GetEnumerator();
			while (e2.MoveNext())
			{
				Segment seg1 = e2.Current;
				cells.Add(seg1);
			}

			App.MouseTrace.TraceEvent(TraceEventType.Verbose, 270, "Move: Requesting Redraw of " + cells.Count + " Cells (Exiting)");
			// Redraw happens before the re-entrancy flag is cleared, so moves raised during
			// painting are ignored.
			cells.Redraw();
			_Mouse.InMove = false;
			#endregion
		}
	}
}
