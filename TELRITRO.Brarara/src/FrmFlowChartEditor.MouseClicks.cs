/*
 * Translates mouse input on the flowchart grid into editing actions: selecting, dragging and
 * resizing blocks and notes, drawing and re-editing connectors, pasting, dropping blocks and
 * choosing a block to debug. Mouse_Down decides how the selection changes and sets _Mouse.DragMode
 * to start a note resize, a selection move or a rubber-band selection. Mouse_Up finishes whichever
 * mode is set and always sets it back to None. Mouse_Click does nothing while a drag mode is still
 * set, and otherwise acts according to _GridMode. The handlers share _Mouse, _Selection, _Cells
 * and the in-process connector fields (_InProcessLine, _InProcessSegmentStart, _ConnectMode), so a
 * change in one handler's use of these affects the others.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{

	internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
	{
		#region Event Handling

		#region Mouse Event Handlers

		/// <summary>
		/// Handles a connector that automatic routing could not draw. If the start is a block's
		/// bottom anchor, or any anchor of a two-destination block, the start block's logical
		/// connection is pointed straight at the end block. Otherwise only the reported start point
		/// is replaced by _InProcessPrependStart. After that, the in-process drawing state is
		/// cleared and, if reportErrors is set, a warning naming both cells and anchors is shown.
		/// </summary>
		private void IPL_AutoRoute_Failed(FlowChartPoint startFCP, FlowChartPoint endFCP, bool reportErrors)
		{
			// True means the start block is linked to the end block even though no segments could
			// be routed. False means nothing is linked and only the message's start point changes.
			bool routeFromExistingSegments = false;
			var startAnchor = startFCP.Anchor;
			if (_Cells.ContainsBlock(startFCP.Address))
			{
				if (startFCP.Anchor == Anchors.BottomCenter)
				{
					routeFromExistingSegments = true;
					// The message reports BlockBottom rather than the BottomCenter anchor that was
					// clicked.
					startAnchor = Anchors.BlockBottom;
				}
				else if (_Cells[startFCP.Address].Block is TwoDestinationBlock)
				{
					// This only chooses the anchor shown in the warning. Either way, the link to
					// the end block is made below.
					if (_InProcessLine.Count > 0)
					{
						routeFromExistingSegments = true;
						startAnchor = _InProcessLine[0].Start.Anchor;
					}
					else
					{
						routeFromExistingSegments = true;
						startAnchor = startFCP.Anchor;
					}
				}
			}
			else
			{
				// The start cell holds no block, so only a partly drawn line (one with segments)
				// can supply a start anchor.
				if (_InProcessLine.Count > 0)
				{
					routeFromExistingSegments = false;
					startAnchor = _InProcessLine[0].Start.Anchor;
				}
				else
				{
					// With no block and no segments there is nothing to report, so this returns
					// before any state is reset or any message is shown.
					return;
				}
			}

			if (routeFromExistingSegments == false)
			{
				startFCP = new FlowChartPoint(_InProcessPrependStart.Address, _InProcessPrependStart.Anchor);
				Debug.Assert(_Cells.ContainsBlock(startFCP.Address), "_Cells.ContainsBlock(startFCP.Address)");
			}
			else
			{
				// A one-destination block is always linked through its Next connection from
				// BottomCenter, whatever anchor started the line.
				if (_Cells[startFCP.Address].Block is OneDestinationBlock)
				{
					_Cells[startFCP.Address].Block.UpdateConnection(ConnectionTypes.Next,
																	_Cells[endFCP.Address].Block, Anchors.BottomCenter,
																	Anchors.None);
				}
				else if (_Cells[startFCP.Address].Block is TwoDestinationBlock)
				{
					Connection connection = null;
					// The connection to retarget is chosen by the side the line leaves from. Any
					// anchor other than bottom or right leaves the connections unchanged.
					switch (startFCP.Anchor)
					{
						case Anchors.BottomCenter:
							connection = _Cells[startFCP.Address].Block.Connections.Find(Connections.BottomAnchor_Source);
							_Cells[startFCP.Address].Block.UpdateConnection(connection.Type, _Cells[endFCP.Address].Block, Anchors.BottomCenter, Anchors.None);
							break;

						case Anchors.Right:
						case Anchors.BlockRightSide:
							connection = _Cells[startFCP.Address].Block.Connections.Find(Connections.RightSideAnchor_Source);
							_Cells[startFCP.Address].Block.UpdateConnection(connection.Type, _Cells[endFCP.Address].Block, startFCP.Anchor, Anchors.None);
							break;
					}
				}
			}

			// Resetting every in-process field means the next click in Drawing mode starts a new
			// connector instead of continuing the failed one. RedrawModes.All clears the partial
			// line from the screen.
			_ConnectMode = ConnectModes.None;
			_InProcessLine = new List<Segment>();
			_InProcessMouseLine = new List<Segment>();
			_InProcessSegmentStart = new SegmentPoint();
			_InProcessSegmentStart.Anchor = Anchors.None;
			Invalidate(RedrawModes.All);

			if (reportErrors)
			{
				// The configuration setting only selects which of two message texts is used, and
				// both get the same arguments. Rows are shown offset by App.FirstRow, so with
				// FirstRow 1 an internal row 0 appears as row 1.
				if (App.Config_DeleteConnectionWithConnector)
				{
					MessageBox.Show(App.RichTextFormat(string.Format(FlowChart_Resources.AutoRoute_UnableToRoute1a,
																	 App.ColumnNames[startFCP.Address.Col],
																	 startFCP.Address.Row + App.FirstRow, startAnchor,
																	 App.ColumnNames[endFCP.Address.Col],
																	 endFCP.Address.Row + App.FirstRow, endFCP.Anchor)),
									FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK,
									MessageBoxIcon.Warning);
				}
				else
				{
					MessageBox.Show(App.RichTextFormat(string.Format(FlowChart_Resources.AutoRoute_UnableToRoute1b,
																	 App.ColumnNames[startFCP.Address.Col],
																	 startFCP.Address.Row + App.FirstRow, startAnchor,
																	 App.ColumnNames[endFCP.Address.Col],
																	 endFCP.Address.Row + App.FirstRow, endFCP.Anchor)),
									FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK,
									MessageBoxIcon.Warning);
				}
			}

		}

		/// <summary>
		/// Abandons a connector that is being drawn. When no segment start is pending (Anchor is
		/// None), nothing is reset.
		/// </summary>
		internal override void ResetDrawMode()
		{
			if (_InProcessSegmentStart.Anchor != Anchors.None)
			{
				IPL_Reset();
			}
		}

		/// <summary>
		/// Turns the first selected connector back into a line being drawn, so the user can
		/// re-route its end. One copy is kept in _InProcessEditConnector so that
		/// ConnectorEdit_Reset can restore it. A second copy becomes the in-process line, with its
		/// last two segments removed, and the original connector is then deleted from the chart.
		/// </summary>
		private void ConnectorEdit()
		{
			_PopUpMenu = false;
			int connectorID = _Selection.ConnectorIDs[0];
			_InProcessEditConnector = _FCEConnectors.CopyConnector(_FCEConnectors[connectorID]);
			_ConnectMode = ConnectModes.InProcess;
			_InProcessLine = _FCEConnectors.CopyConnector(_FCEConnectors[connectorID]);
			// Removes at most two trailing segments. For example, a 5-segment connector keeps 3
			// and drawing continues from the end of segment 3, while a 1- or 2-segment connector
			// keeps none.
			for (int i = 0; i < 2 && _InProcessLine.Count > 0; i++)
			{
				_InProcessLine.RemoveAt(_InProcessLine.Count - 1);
			}
			// With no segments left, the segment start is reset and the next click begins a new
			// first segment.
			if (_InProcessLine.Count == 0)
			{
				IPL_ResetSegment(true);
			}
			else
			{
				_InProcessSegmentStart = _InProcessLine[_InProcessLine.Count - 1].End;
			}
			// This deletes the selected connector itself. The surviving segments in _InProcessLine
			// are separate copies and are not affected.
			Selection_Delete(EditOpTypes.Delete, true, false, true);
			if (_InProcessLine.Count > 0)
			{
				// The edit menu is disabled only while kept segments are on screen as an
				// unfinished line.
				EditMenuItemEnable(false, EditMenuItems.All);
			}
		}

		/// <summary>
		/// Puts back the connector saved by ConnectorEdit and relinks its end blocks.
		/// _InProcessEditConnector must hold at least one segment, because its first and last
		/// entries are read, and it is set to null at the end. The latest undo record is erased
		/// first.
		/// </summary>
		private void ConnectorEdit_Reset()
		{
			_Recorder.EraseLastItem();
			_FCEConnectors.AddConnector(_Cells, new FCEConnector(_InProcessEditConnector));
			// AddConnector assigns a new ID, so each restored segment is stamped with that ID to
			// match the list it now lives in.
			foreach (Segment seg in _FCEConnectors[_FCEConnectors.LastConnectorID])
			{
				seg.ConnectorID = _FCEConnectors.LastConnectorID;
			}
			Segment firstSeg = _InProcessEditConnector[0];
			Segment lastSeg = _InProcessEditConnector[_InProcessEditConnector.Count - 1];
			// Reconnect blocks.
			BlockBase blockOut = _Cells[firstSeg.Start.Address].Block;
			// The first segment's start cell gives the source block and the last segment's end
			// cell gives the target block. The target keeps the anchor the line originally ended
			// on.
			BlockBase blockIn = _Cells[lastSeg.End.Address].Block;
			if (blockOut is OneDestinationBlock)
			{
				blockOut.UpdateConnection(ConnectionTypes.Next, blockIn, Anchors.BottomCenter, lastSeg.End.Anchor);
			}
			else if (blockOut is TwoDestinationBlock)
			{
				Connection connection = null;
				switch (firstSeg.Start.Anchor)
				{
					case Anchors.BottomCenter:
						connection = _Cells[_InProcessLine[0].Start.Address].Block.Connections.Find(Connections.BottomAnchor_Source);
						blockOut.UpdateConnection(connection.Type, blockIn, Anchors.BottomCenter, lastSeg.End.Anchor);
						break;

					case Anchors.BlockRightSide:
					case Anchors.Right:
						connection = blockOut.Connections.Find(Connections.RightSideAnchor_Source);
						blockOut.UpdateConnection(connection.Type, blockIn, firstSeg.Start.Anchor, lastSeg.End.Anchor);
						break;
				}
			}
			_InProcessEditConnector = null;
		}

		/// <summary>
		/// Replaces targetSegment in segmentList with the items of replacementList, keeping their
		/// order. For example, [A,B,C] with target B and replacements [X,Y] becomes [A,X,Y,B,C] and
		/// then [A,X,Y,C].
		/// </summary>
		private void ReplaceSegment(List<Segment> segmentList, Segment targetSegment, List<Segment> replacementList)
		{
			int targetIndex = 0;
			for (; targetIndex < segmentList.Count; targetIndex++)
			{
				// The target is found by ==. If it is absent, targetIndex ends at Count, so the
				// replacements are appended and the final Remove finds nothing to delete.
				if (segmentList[targetIndex] == targetSegment) break;
			}
			int count = replacementList.Count;
			for (int i = 0; i < count; i++)
			{
				segmentList.Insert(targetIndex, replacementList[i]);
				targetIndex++;
			}
			segmentList.Remove(targetSegment);
		}

		/// <summary>
		/// Double click handler for block edit area (all types).
		/// </summary>
		private void Mouse_DoubleClick(object sender, MouseEventArgs e)
		{
			// ResetDrawMode cancels any half-drawn connector before the double click is acted on.
			_EditBlockAddress = new BlockAddress(_Mouse.Row, _Mouse.Col);
			ResetDrawMode();

			// The block test and the note test are independent, so a double click that is inside a
			// block and over a note runs both.
			if (_Mouse.InsideBlock)
			{
				_Mouse.DragMode = ObjectDragModes.None;
				BlockEditExpression(sender, e);
			}

			if (_Mouse.NoteNumber != -1)
			{
				_Mouse.DragMode = ObjectDragModes.None;
				// The note is added before the dialog opens so that the area it covered beforehand
				// is also repainted after a move, resize or delete.
				RedrawCellList cellsToRedraw = new RedrawCellList(this);
				cellsToRedraw.Add(_Flowchart.Notes[_Mouse.NoteNumber]);
				using (DlgEditNote dlg = new DlgEditNote())
				{
					dlg.Setup(_Host, this, _Mouse.NoteNumber);
					dlg.ShowDialog();
					// The edited note is looked up again by ID after the modal dialog closes. If
					// it no longer exists, nothing is changed.
					if (!_Flowchart.Notes.ContainsKey(dlg.Note.ID))
					{
						// The block may have been deleted while the Note Edit form was displayed.
						_Host.Status = FlowChart_Resources.Status_Ready;
						return;
					}
					Note note = _Flowchart.Notes[dlg.Note.ID];
					switch (dlg.Result)
					{
						case DialogResult.Cancel:
							_Host.Status = FlowChart_Resources.Status_Ready;
							return;

						// Abort means delete. The undo step is recorded while the note still holds
						// its data, and then the note is flagged Deleted and dropped from its
						// cell's note map.
						case DialogResult.Abort:
							_Recorder.Start(RecorderOperationTypes.Delete, string.Format(FlowChart_Resources.Note, _Mouse.NoteNumber));
							_Recorder.RecordNoteStep(RecorderStepActions.Delete, _Mouse.NoteNumber, _Flowchart.Notes[_Mouse.NoteNumber]);
							_Recorder.Stop();
							_Flowchart.Notes[_Mouse.NoteNumber].Deleted = true;
							_Cells[_Flowchart.Notes[_Mouse.NoteNumber].Address].Notes.Remove(_Mouse.NoteNumber);
							_Host.Status = string.Format(FlowChart_Resources.Status_Note_Deleted, _Mouse.NoteNumber);
							break;

						default:
							// The old state is recorded for undo before any property is
							// overwritten. The cell's laid-out text lines are then rebuilt by
							// Layout_Note so that they match the new text and font.
							_Recorder.Start(RecorderOperationTypes.Edit, string.Format(FlowChart_Resources.Note, _Mouse.NoteNumber));
							_Recorder.RecordNoteStep(RecorderStepActions.Change, _Mouse.NoteNumber, _Flowchart.Notes[_Mouse.NoteNumber]);
							_Recorder.Stop();
							note.Text = dlg.Note.Text;
							note.Border = dlg.Note.Border;
							note.NoteAlignment = dlg.Note.NoteAlignment;
							note.Font = dlg.Note.Font;
							note.ChangesMade = true;
							_Cells[dlg.Note.Address].Notes.Remove(dlg.Note.ID);
							_Cells[dlg.Note.Address].Notes.Add(dlg.Note.ID, Layout_Note(note));
							break;
					}
					// Adding the note a second time covers its area after the change, so both the
					// old and the new regions are repainted.
					cellsToRedraw.Add(note);
					cellsToRedraw.Redraw();
				}
			}
			_Host.Status = FlowChart_Resources.Status_Ready;

		}

		/// <summary>
		/// Click handler for block edit area (all types).
		/// </summary>
		private void Mouse_Click(object sender, MouseEventArgs e)
		{
			// A click does nothing while a drag mode is set. The exception is a rubber-band
			// selection less than 6 pixels high or wide, which counts as a plain click.
			App.MouseTrace.TraceEvent(TraceEventType.Verbose, 100, "Click: [{0},{1}]", e.X, e.Y);
			_EditBlockAddress = new BlockAddress(_Mouse.Row, _Mouse.Col);
			if (_Mouse.DragMode != ObjectDragModes.None)
			{
				if (_Mouse.DragMode == ObjectDragModes.Selection)
				{
					if (Math.Abs(_Selection.SelRectP.SelRect.Height) < 6 || Math.Abs(_Selection.SelRectP.SelRect.Width) < 6)
					{
						_Mouse.DragMode = ObjectDragModes.None;
					}
				}
			}
			if (_Mouse.DragMode != ObjectDragModes.None)
			{
				return;
			}
			// A right click goes only to the context-menu handler, whatever the grid mode.
			if (e.Button == MouseButtons.Right)
			{
				MouseClick_RightClick(e.Location);
				return;
			}
			else
			{
				switch (_GridMode)
				{
					// A block is created only when the pointer is inside the grid.
					case GridModes.BlockDrop:
						if (!_Mouse.OutsideGrid)
						{
							CreateBlock();
						}
						break;

					case GridModes.Drawing:
						#region --- Draw Connectors ---
						// While a line is in process, each click adds the next segment. Otherwise
						// a line can start only from a cell holding a block, either at its
						// BottomCenter anchor or where the block's root cell reports a hot zone.
						if (_ConnectMode == ConnectModes.InProcess)
						{
							IPL_Continue();
						} 
						else  
						{
							bool canConnect = false;
							if (_Cells.ContainsBlock(_Mouse.Row, _Mouse.Col))
							{
								if (_Mouse.Anchor == Anchors.BottomCenter)
								{
									IPL_Start();
									canConnect = true;
								}
								else
								{
									BlockAddress address = new BlockAddress(_Mouse.Row, _Mouse.Col);
									// A block covering several cells is tested through its root
									// cell, because the hot zone is stored there.
									if (!_Cells[address].IsRootCell) address = _Cells[address].RootCell.Address;
									if (_Cells[address].HotZone != Anchors.None)
									{
										IPL_Start();
										canConnect = true;
									}
								}
								// The cursor is updated only for clicks on block cells. Clicks on
								// empty cells leave it as it was.
								if (!canConnect)
								{
									Cursor = Cursors.Default;
									_CursorType = CursorTypes.Default;
								}
								else
								{
									Cursor = _ConnectCursor;
									_CursorType = CursorTypes.Connect;
								}
							}
						}	
						#endregion
						break;

					case GridModes.Paste:
						CCP_Paste();
						// Paste mode lasts for one click, after which the grid returns to Drawing.
						_GridMode = GridModes.Drawing;
						break;

					case GridModes.Debug:
						#region --- Debug Block ---
						if (_Mouse.InsideBlock)
						{
							// The debug focus always uses the block's root cell. The previously
							// selected first block is added to the affected cells before the
							// selection is cleared, so its highlight is repainted away.
							BlockAddress address = new BlockAddress(_Mouse.Row, _Mouse.Col);
							if (_Cells[address].IsRootCell)
								_DebugCellFocusAddress = new BlockAddress(address);
							else
								_DebugCellFocusAddress = new BlockAddress(_Cells[address].RootCell.Address);
							_Selection.AffectedCells = new RedrawCellList(this);
							if (_Selection.BlockAddresses.Count > 0) _Selection.AffectedCells.Add(_Selection.BlockAddresses[0]);
							Selection_Clear();
							_Selection.BlockAddresses.Add(address);
							_Selection.AffectedCells.Add(address);
							_Selection.AffectedCells.Redraw();
							_Host.DebugBlock(_Cells[address].Block);
						}
						else
						{
							// Clicked outside a block, in a location represented by a cell.
							_DebugCellFocusAddress.Row = _Mouse.Row;
							_DebugCellFocusAddress.Col = _Mouse.Col;
							// A click on an empty cell moves the debug focus there, selects that
							// cell and sends the host a null block.
							Selection_Clear();
							_Selection.BlockAddresses.Add(_DebugCellFocusAddress);
							_Selection.AffectedCells.Add(_DebugCellFocusAddress);
							_Selection.AffectedCells.Redraw();
							_Host.DebugBlock(null);
						} 
						#endregion
						break;
				}
			}
		}

		/// <summary>
		/// Mouse down handler for block edit area (all types).
		/// </summary>
		private void Mouse_Down(object sender, MouseEventArgs e)
		{
			// Activates this MDI child if needed and gives the container keyboard focus, so that
			// key handling follows the chart that was clicked.
			if (_Host.ActiveMdiChild != this)
			{
				Activate();
			}
			// The chart's keys (FCE_KeyDown) are handled on the container, so a click gives it the
			// keyboard.
			FlowChartContainer.Focus();
			App.MouseTrace.TraceEvent(TraceEventType.Verbose,
									  30,
									  string.Format("Down: [{0},{1}] Button {2}", e.X, e.Y, e.Button));
			// Mouse down is ignored while a connector is being drawn, while a paste or block drop
			// is pending, and in Debug mode. Those cases are handled by Mouse_Click.
			if (_InProcessSegmentStart.Anchor != Anchors.None || _GridMode == GridModes.Paste || _GridMode == GridModes.BlockDrop)
			{
				return;
			}
			if (_GridMode == GridModes.Debug)
			{
				return;
			}

			// The first mouse down after a popup menu only clears the flag and is otherwise
			// ignored.
			if (_PopUpMenu)
			{
				_PopUpMenu = false;
				return;
			}

			// Compute width and height of a cell at the current zoom level.
			float cellPxWidth = DrawingMetrics.CellSize.Width * FlowChartContainer.Zoom.sx;
			float cellPxHeight = DrawingMetrics.CellSize.Height * FlowChartContainer.Zoom.sy;
			// When the row and column selector panels are visible, their widths offset grid
			// positions from the control origin. Every screen-point calculation below adds them.
			int swidth = RowSelectorPnl.Visible ? RowSelectorPnl.Width : 0;
			int sheight = ColSelectorPnl.Visible ? ColSelectorPnl.Height : 0;
			bool validSelectionStart = false;
			if (!Mouse_IsOverHotZone())
			{
				// A press on a connector segment in an occupied cell, away from any note or note
				// edge, returns here. Mouse_Up then sees DragMode None and tries to select the
				// connector.
				if (_Mouse.Segment != default(MouseSegments))
				{
					if (_Cells.IsEmpty(_Mouse.Row, _Mouse.Col) == false)
					{
						if (_Mouse.NoteResizeSide == Sides.None)
						{
							if (_Mouse.NoteNumber == -1)
							{
								return;
							}
						}
					}
				}

				// The address used for selection is the root cell of a multi-cell block, so that
				// any cell of the block selects the same item.
				BlockAddress address = BlockAddress.None;
				if (_Cells.IsEmpty(_Mouse.Row, _Mouse.Col))
				{
					address = new BlockAddress(_Mouse.Row, _Mouse.Col);
				}
				else
				{
					if (_Cells.ContainsBlock(_Mouse.Row, _Mouse.Col) && (_Cells[_Mouse.Row, _Mouse.Col].IsRootCell == false))
					{
						address = _Cells[_Mouse.Row, _Mouse.Col].RootCell.Address;
					}
					else
					{
						address = new BlockAddress(_Mouse.Row, _Mouse.Col);
					}
				}
				bool clear = false;
				// The selection is cleared when starting fresh on an unselected item (an empty
				// cell, or no Ctrl key held), or when pressing on an occupied cell that has no
				// block, segment or note.
				if (((_Cells.IsEmpty(_Mouse.Row, _Mouse.Col) || !_KeyDown[_Key.Control])) && Selection_ItemsSelected && _Mouse.NoteResizeSide == Sides.None && !_Selection.HasBlock(address))
				{
					clear = true;
				}
				else if (!_Cells.IsEmpty(_Mouse.Row, _Mouse.Col) && !_Mouse.CellHasBlock && _Mouse.Segment == default(MouseSegments) && _Mouse.NoteNumber == -1 && _Mouse.NoteResizeSide == Sides.None && Selection_ItemsSelected)
				{
					clear = true;
				}
				if (clear)
				{
					Selection_Clear();
				}
				// A note under the pointer is added to the selection if it is not already in it.
				// Otherwise a press inside a block adds that block.
				if (_Mouse.NoteNumber != -1 && !_Selection.NoteIDs.Contains(_Mouse.NoteNumber))
				{
					_Selection.AffectedCells = new RedrawCellList(this);
					Selection_AddNote(_Mouse.NoteNumber);
					_Selection.AffectedCells.Redraw();
				}
				else if (_Mouse.InsideBlock && (_Cells[_Mouse.Row, _Mouse.Col].Block.Type != BlockTypes.Enable || !(_Cells[_Mouse.Row, _Mouse.Col].Block.Type == BlockTypes.Begin)))
				{
					_Selection.AffectedCells = new RedrawCellList(this);
					bool test = _Selection.IsEmpty(_Cells);
					Selection_AddBlock(address);
					// validSelectionStart is true only if the selection was empty both before and
					// after Selection_AddBlock.
					validSelectionStart = test && _Selection.IsEmpty(_Cells);
					_Selection.AffectedCells.Redraw();
					if (_Host.BlockMagnifierForm != null && _Host.BlockMagnifierEnabled)
					{
						// The magnifier is hidden while the pointer is over it and is then
						// repainted with the current block.
						_Host.BlockMagnifierForm.Visible = _Host.BlockMagnifierEnabled && !_Host.BlockMagnifierForm.HitTest(Control.MousePosition);
						FCE_PaintBlockToBitmap();
					}
				}
			}
			else
			{
				// We are over a hot zone, so keep everything selected in case user wants to drag a connection.
				if (_InProcessSegmentStart.Anchor == Anchors.None) Selection_Clear();
			}

			// A right button press updates the selection but never starts a drag.
			if (e.Button == MouseButtons.Right)
			{
				return;
			}

			#region --- Start a block or connector operation ---
			// A resize starts only when exactly one note is selected and the press is on one of
			// its edges. For example, a note at column 5 with scroll column 2 and 100-pixel cells
			// starts at 300 pixels, plus its zoomed LayoutRect.X, plus the selector panel width.
			if (_GridMode != GridModes.Debug && _Selection.NoteIDs.Count == 1 && _Mouse.NoteResizeSide != Sides.None)
			{
				Note note = _Flowchart.Notes[_Selection.NoteIDs[0]];
				_ResizeNoteStartPt = PointToScreen(new Point(e.X + swidth, e.Y + sheight));
				PointF start = new PointF((note.Address.Col - FlowChartContainer.HorizontalScrollBar.ColumnValue) * cellPxWidth,
											 (note.Address.Row - FlowChartContainer.VerticalScrollBar.RowValue) * cellPxHeight);
				start.X += (note.LayoutRect.X * FlowChartContainer.Zoom.sx) + swidth;
				start.Y += (note.LayoutRect.Y * FlowChartContainer.Zoom.sy) + sheight;
				_ResizeNoteRect = new Rectangle(PointToScreen(Point.Ceiling(start)), Size.Ceiling(new SizeF(note.LayoutRect.Size.Width * FlowChartContainer.Zoom.sx, note.LayoutRect.Size.Height * FlowChartContainer.Zoom.sy)));
				// The starting rectangle is kept so that Mouse_Up can measure how far the frame
				// moved and resized.
				_ResizeNoteStartRect = new Rectangle(_ResizeNoteRect.Location, _ResizeNoteRect.Size);
				_Mouse.DragMode = ObjectDragModes.NoteResize;
			}
			else
			{
				if (_GridMode != GridModes.Debug)
				{
					BlockAddress address = new BlockAddress(_Mouse.Row, _Mouse.Col);
					if (_Cells.ContainsBlock(address) && !_Cells[address].IsRootCell)
					{
						address = _Cells[_Mouse.Row, _Mouse.Col].RootCell.Address;
					}
					// A move starts when pressing on a selected block or note, unless the cursor
					// is in Connect mode. Any other press starts a rubber-band selection.
					if ((validSelectionStart && _Mouse.InsideBlock || (Selection_BlocksSelected && _Mouse.InsideBlock && _Selection.HasBlock(address) ||
										(_Selection.NoteIDs.Count > 0 && _Selection.NoteIDs.Contains(_Mouse.NoteNumber)))) && _CursorType != CursorTypes.Connect)
					{
						_DragStart = PointToScreen(_Mouse.Position);
						_Mouse.DragStart = new BlockAddress(_Mouse.Row, _Mouse.Col);
						_Drag = new List<DragObject>();
						foreach (BlockAddress address2 in _Selection.BlockAddresses)
						{
							if (_Cells.ContainsBlock(address2))
							{
								PointF start = new PointF((address2.Col - FlowChartContainer.HorizontalScrollBar.ColumnValue) * cellPxWidth,
															 (address2.Row - FlowChartContainer.VerticalScrollBar.RowValue) * cellPxHeight);
								start.X += (DrawingMetrics.BlockRect.Left * FlowChartContainer.Zoom.sx) + swidth;
								start.Y += (DrawingMetrics.BlockRect.Left * FlowChartContainer.Zoom.sy) + sheight;
								// The block outline is one block rectangle tall plus one cell
								// height for each extra cell, so a 3-cell block adds two cell
								// heights.
								SizeF size = new SizeF((DrawingMetrics.BlockRect.Width) * FlowChartContainer.Zoom.sx,
															(DrawingMetrics.BlockRect.Width + ((_Cells[address2].Block.Height - 1) * DrawingMetrics.CellSize.Height)) * FlowChartContainer.Zoom.sy);
								_Drag.Add(new DragObject(FlowChartObjectTypes.Block, PointToScreen(Point.Ceiling(start)), Size.Ceiling(size)));
							}
						}
						foreach (int noteNumber in _Selection.NoteIDs)
						{
							Note note = _Flowchart.Notes[noteNumber];
							PointF start = new PointF((note.Address.Col - FlowChartContainer.HorizontalScrollBar.ColumnValue) * cellPxWidth,
														 (note.Address.Row - FlowChartContainer.VerticalScrollBar.RowValue) * cellPxHeight);
							start.X += (note.LayoutRect.X * FlowChartContainer.Zoom.sx) + swidth;
							start.Y += (note.LayoutRect.Y * FlowChartContainer.Zoom.sy) + sheight;
							SizeF size = new SizeF(note.LayoutRect.Width * FlowChartContainer.Zoom.sx,
														note.LayoutRect.Height * FlowChartContainer.Zoom.sy);
							// Note outlines are widened by one pixel each way.
							size.Height += 1;
							size.Width += 1;
							_Drag.Add(new DragObject(FlowChartObjectTypes.Note, PointToScreen(Point.Ceiling(start)), Size.Ceiling(size)));
							_Drag[_Drag.Count - 1].NoteNumber = noteNumber;
						}
						_Mouse.DragMode = ObjectDragModes.SelectionMove;
						Cursor = _MoveCursor;
						_CursorType = CursorTypes.Move;
					}
					else
					{
						_Mouse.DragMode = ObjectDragModes.Selection;
						PointF pt = new PointF((_Mouse.Col - FlowChartContainer.HorizontalScrollBar.ColumnValue) * cellPxWidth,
													 (_Mouse.Row - FlowChartContainer.VerticalScrollBar.RowValue) * cellPxHeight);
						// Converts the press into unzoomed chart coordinates. For example, at zoom
						// 2 with 80-pixel cells and the mouse in column 3 (scroll 0), the cell
						// starts at 480. A press at x 500 gives (500−480)/2 = 10, and adding 3×80
						// gives 250.
						PointF pt2 = new PointF((e.X - pt.X) / FlowChartContainer.Zoom.sx,
													 (e.Y - pt.Y) / FlowChartContainer.Zoom.sy);
						pt2.X += _Mouse.Col * (float)DrawingMetrics.CellSize.Width;
						pt2.Y += _Mouse.Row * (float)DrawingMetrics.CellSize.Height;
						_Selection.SelRectV.Start = Point.Ceiling(pt2);
						// SelRectP keeps the same start in screen pixels, offset by the selector
						// panels. SelRectV keeps it in chart units.
						_Selection.SelRectP.Start = PointToScreen(new Point(e.X + (RowSelectorPnl.Visible ? RowSelectorPnl.Width : 0),
																			e.Y + (ColSelectorPnl.Visible ? ColSelectorPnl.Height : 0)));
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// Mouse up handler for block edit area (all types).
		/// </summary>
		private void Mouse_Up(object sender, MouseEventArgs e)
		{
			App.MouseTrace.TraceEvent(TraceEventType.Verbose,
									  40,
									  string.Format("Button Up: [{0},{1}]", e.X, e.Y));

			// Compute width and height of a cell at the current zoom level.
			float cellPxWidth = DrawingMetrics.CellSize.Width * FlowChartContainer.Zoom.sx;
			float cellPxHeight = DrawingMetrics.CellSize.Height * FlowChartContainer.Zoom.sy;

			// Releasing the button stops any auto-scroll started during a drag.
			if (_Mouse.ScrollTimer.Enabled) _Mouse.ScrollTimer.Stop();

			Note note = null;
			RedrawCellList redrawCells = null;

			switch (_Mouse.DragMode)
			{
				// The user has ended the mouse "down" portion of a routing/connection or selection
				// operation or a Note Move or Resize operation.

				case ObjectDragModes.None:
					#region --- _Mouse.DragMode == ObjectDragModes.None ---
					// With no drag, the release may select a connector. The argument is false only
					// for a right button release.
					MouseClick_TrySelectConnector(e.Button != MouseButtons.Right);
					break;
				#endregion

				case ObjectDragModes.ConnectorEdit:
					#region --- _Mouse.DragMode == ObjectDragModes.ConnectorEdit ---
					// Nothing to do here.
					break;
				#endregion

				case ObjectDragModes.Selection:
					#region --- Complete selection operation ---
					// If no rectangle was ever defined, the press did not become a drag, so
					// nothing is selected.
					if (!_Selection.SelRectP.Defined)
					{
						break;
					}
					_Selection.SelRectP.Defined = false;
					Rectangle selection = _Selection.SelRectV.Selection;
					// Without Ctrl the rectangle replaces the selection, and with Ctrl it adds to
					// it.
					if (_KeyDown[_Key.Control] == false)
					{
						Selection_Clear();
					}
					for (int i = 0; i < FlowChartContainer.NumberOfRows; i++)
					{
						for (int j = 0; j < FlowChartContainer.NumberOfCols; j++)
						{
							RectangleF rectCell = new RectangleF(j * DrawingMetrics.CellSize.Width,
																  i * DrawingMetrics.CellSize.Height,
																  DrawingMetrics.CellSize.Width,
																  DrawingMetrics.CellSize.Height);
							// Cells are tested in unzoomed units. For example, with 80×40 cells,
							// the rectangle (100,50,60,30) meets only cell (1,1), because cells
							// that merely touch its right or bottom edge do not intersect it.
							if (rectCell.IntersectsWith(Rectangle.Ceiling(selection)))
							{
								if (_Cells.ContainsBlock(i, j) || _Cells.ContainsSegments(i, j) || _Cells.ContainsNote(i, j))
								{
									Selection_AddCell(new BlockAddress(i, j));
								}
							}
						}
					}
					Cursor = Cursors.Default;
					_CursorType = CursorTypes.Default;
					Invalidate(RedrawModes.ViewPort);
					break; 
					#endregion

				case ObjectDragModes.SelectionMove:
					#region --- _Mouse.DragMode = ObjectDragModes.SelectionMove ---
						#region Determine target of the selection
						Point maxPoint = PointToScreen(new Point(e.X, e.Y));
						// Nothing moves if the selection is empty or the pointer moved at most a
						// third of a cell in both X and Y. With 90-pixel cells, a 30-pixel shift
						// is still treated as no move.
						if (!(_Selection.IsEmpty(_Cells) || (Math.Max(Math.Abs(_DragStart.X), Math.Abs(maxPoint.X))
											- Math.Min(Math.Abs(_DragStart.X), Math.Abs(maxPoint.X)) <= (int)(cellPxWidth / 3f) &&
											Math.Max(Math.Abs(_DragStart.Y), Math.Abs(maxPoint.Y)) -
											Math.Min(Math.Abs(_DragStart.Y), Math.Abs(maxPoint.Y)) <= (int)(cellPxHeight / 3f))))
						{
							Drag_DragOutLine();
							CCP_Move();
						}
						Cursor = Cursors.Default;
						_CursorType = CursorTypes.Default;
						break;
					#endregion
					#endregion

				case ObjectDragModes.NoteResize:
					#region --- _Mouse.DragMode = ObjectDragModes.NoteResize --
					// An empty rectangle means no resize frame was drawn, so the note is left
					// unchanged.
					if (_ResizeNoteRect == Rectangle.Empty)
					{
						break;
					}
					note = _Flowchart.Notes[_Selection.NoteIDs[0]];
					redrawCells = new RedrawCellList(this);
					redrawCells.Add(note);
					_Recorder.Start(RecorderOperationTypes.Resize, FlowChart_Resources.UnDo_Item_Note);
					// The undo step is recorded before LayoutRect is changed, so that it holds the
					// old size.
					_Recorder.RecordNoteStep(RecorderStepActions.Change, _Selection.NoteIDs[0], note);
					_Recorder.Stop();
					// Drawing the same reversible frame again removes the one left on screen by
					// the drag.
					ControlPaint.DrawReversibleFrame(_ResizeNoteRect, _DrawingCache.DesignerBrush.Color, FrameStyle.Thick);
					// The position moves by the frame's change in screen pixels. The size is the
					// frame divided by zoom, which converts it back to chart units.
					note.LayoutRect = new RectangleF(note.LayoutRect.X + (_ResizeNoteRect.X - _ResizeNoteStartRect.X),
													 note.LayoutRect.Y + (_ResizeNoteRect.Y - _ResizeNoteStartRect.Y),
													 _ResizeNoteRect.Width / FlowChartContainer.Zoom.sx,
													 _ResizeNoteRect.Height / FlowChartContainer.Zoom.sy);
					note.ChangesMade = true;
					_ResizeNoteRect = Rectangle.Empty;
					_Mouse.DragMode = ObjectDragModes.None;
					List<BlockText> textLines = Layout_Note(note);
					_Cells[note.Address].Notes.Remove(note.ID);
					_Cells[note.Address].Notes.Add(note.ID, textLines);
					redrawCells.Add(note);
					redrawCells.Redraw();
					Cursor = Cursors.Default;
					_CursorType = CursorTypes.Default;
					break;
					#endregion
			}
			// Every path ends here, so the next press always starts with no drag mode and no note
			// edge.
			_Mouse.DragMode = ObjectDragModes.None;
			_Mouse.NoteResizeSide = Sides.None;
		}

	    /// <summary>
	    /// True only when the pointer is inside a block whose root cell reports a hot zone. Empty
	    /// cells always give false.
	    /// </summary>
	    private bool Mouse_IsOverHotZone()
		{
			bool overHotZone = false;	// Not in a block.
			if (_Mouse.InsideBlock)
			{
				if (!_Cells.IsEmpty(_Mouse.Row, _Mouse.Col))
				{
					BlockAddress address = _Cells[_Mouse.Row, _Mouse.Col].IsRootCell ?
						new BlockAddress(_Mouse.Row, _Mouse.Col) :
						_Cells[_Mouse.Row, _Mouse.Col].RootCell.Address;
					if (_Cells[address].HotZone != Anchors.None)
					{
						overHotZone = true;
					}
				}
			}
			return overHotZone;
		}

		#endregion
		#endregion

	}
}
