/*
 * Handles keyboard input, window closing and toolbar commands for the flowchart editor form. Each
 * key press rebuilds a BitVector32 of held keys, which the key-up and focus-loss handlers clear
 * again. The grid mode then chooses the action: scrolling, line drawing, deletion and selection in
 * drawing mode, cancelling in drop, drag and paste modes, and moving the focused cell in debug
 * mode. On closing, a close option from the host or from the editor decides whether changes are
 * saved, discarded or the close is cancelled, and the closed handler releases drawing resources.
 * Toolbar calls put the editor into block drop or drag mode, step or apply the host's zoom list,
 * and route edit commands to the menu handlers.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using BusinessObjects;
using AppUtilities;

namespace TELRITRO.Brarara
{
	internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
	{
		#region Protected methods and functions
		/// <summary>
		/// Runs on every key press. It first records the key state in _KeyDown and then lets the
		/// grid mode pick the action. Many later tests read _KeyDown rather than e, so the
		/// modifiers recorded here decide the Control, Shift and Alt checks.
		/// </summary>
		private void FCE_KeyDown(object sender, KeyEventArgs e)
		{
			// Two exceptions to normal method of handling key events.
			//   F11 must be only source that can start recording.
			//   F12 breaks into the debugger.

			if (!e.Control && !e.Shift && !e.Alt) {

				// F12 and F11 are intercepted only when no modifier is held. Both clear the key
				// flags and return before any key state is recorded, so nothing else runs for
				// them.
				switch (e.KeyCode) {

					case Keys.F12:
						Debugger.Break();
						_KeyDown = new BitVector32(0);
						return;

					case Keys.F11:
						// The recorder window is created once and then kept. A second F11 while it
						// exists only clears the key flags.
						if (_FrmRecorder == null) {
							_FrmRecorder = new FrmRecorder();
							_FrmRecorder.Setup(_Host, this, _Recorder);
							_FrmRecorder.Show();
						}
						_KeyDown = new BitVector32(0);
						return;
				}
			}

			// Each press sets the three modifier flags and clears or sets each key flag from this
			// event's key code. At most one key flag ends up true, even if another key is still
			// physically down.
			_KeyDown[_Key.Alt]        = e.Alt;
			_KeyDown[_Key.Control]    = e.Control;
			_KeyDown[_Key.Shift]      = e.Shift;
			_KeyDown[_Key.BackSpace]  = (e.KeyCode == Keys.Back);
			_KeyDown[_Key.Delete]     = (e.KeyCode == Keys.Delete);
			_KeyDown[_Key.DownArrow]  = (e.KeyCode == Keys.Down);
			_KeyDown[_Key.Escape]     = (e.KeyCode == Keys.Escape);
			_KeyDown[_Key.LeftArrow]  = (e.KeyCode == Keys.Left);
			_KeyDown[_Key.RightArrow] = (e.KeyCode == Keys.Right);
			_KeyDown[_Key.UpArrow]    = (e.KeyCode == Keys.Up);
			_KeyDown[_Key.Home]       = (e.KeyCode == Keys.Home);
			_KeyDown[_Key.End]        = (e.KeyCode == Keys.End);
			_KeyDown[_Key.PageDown]   = (e.KeyCode == Keys.Prior);
			_KeyDown[_Key.PageUp]     = (e.KeyCode == Keys.Next);

			// The lock states are read from the keyboard on every press and passed to the host.
			_Host.CapsLock  = Control.IsKeyLocked(Keys.Capital);
			_Host.NumLock   = Control.IsKeyLocked(Keys.NumLock);

			// Zoom keys are ignored while a drag is under way. Minus moves to the next entry of
			// the host's zoom list and plus to the previous one, each stopping at the list's ends:
			// with five entries, minus at index 4 and plus at index 0 do nothing.
			if (_Mouse.DragMode == ObjectDragModes.None) {
				if (e.KeyCode == Keys.OemMinus) {
					if (_Host.tscboZoom.SelectedIndex != (_Host.tscboZoom.Items.Count - 1)) {
						// Decrement Zoom Factor
						_Host.tscboZoom.SelectedIndex++;
					}
				}
				else
					if (e.KeyCode == Keys.Oemplus) {
						if (_Host.tscboZoom.SelectedIndex != 0) {
							// Increment Zoom Factor
							_Host.tscboZoom.SelectedIndex--;
						}
					}
			}

			// Only Drawing mode reacts to ordinary keys. Drop, drag and paste modes handle Escape
			// alone, and debug mode turns arrows into focus moves.
			switch (_GridMode) {
				case GridModes.Drawing: {
				// Scrolling keys act only when Control is up and no line is being drawn, because
				// arrows then steer the line instead. End puts the row just after ChartExtent.Row
				// at the bottom of the view.
				if (!_KeyDown[_Key.Control] && _InProcessSegmentStart.Anchor == Anchors.None) {
					switch (e.KeyCode) {

						case Keys.Home:
							FlowChartContainer.ScrollToTop();
							break;
						case Keys.End:
							FlowChartContainer.SetBottomRow(ChartExtent.Row + 1);
							break;
						case Keys.PageUp:
							FlowChartContainer.ScrollUpOnePage();
							break;
						case Keys.PageDown:
							FlowChartContainer.ScrollDownOnePage();
							break;
						case Keys.Down:
							FlowChartContainer.ScrollDownOneRow();
							break;
						case Keys.Up:
							FlowChartContainer.ScrollUpOneRow();
							break;
					}
				}

				// Control+A selects everything, whatever else is in progress.
				if (_KeyDown[_Key.Control] && e.KeyCode == Keys.A)
				{
					SelectAll();
				}
				// With no line in progress, Delete removes a single selected row only when that
				// row lies within the chart extent, and otherwise deletes whatever items are
				// selected. While a line is being drawn, Delete abandons the line instead.
				if (_KeyDown[_Key.Delete]) {
					if (_InProcessSegmentStart.Anchor == Anchors.None) {
						if (_Selection.IsSingleRowSelected() && _Selection.Rows[0] <= ChartExtent.Row) {
							RowDelete(_Selection.Rows[0]);
						}
						else
							if (Selection_ItemsSelected) {
								Selection_Delete(EditOpTypes.Delete, true, true, true);
							}
						// The mouse segment is cleared after either delete path, even when nothing
						// was deleted.
						_Mouse.Segment = MouseSegments.None;
					}
					else {
						IPL_Reset();
					}
				}
				// Escape unwinds pending work in turn: connector editing, line drawing, any note
				// resize or selection move, and finally the selection itself.
				if (_KeyDown[_Key.Escape]) {
					if (_InProcessEditConnector != null) {
						ConnectorEdit_Reset();
					}
					if (_InProcessSegmentStart.Anchor != Anchors.None) {
						IPL_Reset();
					}

					switch (_Mouse.DragMode) {
						case ObjectDragModes.NoteResize:
							// DrawReversibleFrame inverts screen pixels, so drawing the same
							// rectangle a second time erases the resize outline before the
							// rectangle is emptied.
							ControlPaint.DrawReversibleFrame(_ResizeNoteRect, _DrawingCache.DesignerBrush.Color, FrameStyle.Thick);
							_ResizeNoteRect = Rectangle.Empty;
							break;
						case ObjectDragModes.SelectionMove:
							// Escape abandons a pending selection move. After the outline call,
							// the _Drag list is emptied.
							Drag_DragOutLine();
							_Drag.Clear();
							break;
					}
					Selection_Clear();
					if (_AnchorsVisible) {
						Invalidate(RedrawModes.ViewPort);
					}
				}
				// While a line is being drawn, Backspace takes back the last segment and an arrow
				// steers the line. If several arrow flags were set, up would win over down, left
				// and right, but a single press sets at most one.
				if (_InProcessSegmentStart.Anchor != Anchors.None) {
					if (_KeyDown[_Key.BackSpace]) {
						IPL_ResetSegment(true);
					}
					else
						if (_KeyDown[_Key.UpArrow] || _KeyDown[_Key.DownArrow] || _KeyDown[_Key.LeftArrow] || _KeyDown[_Key.RightArrow]) {

							if (_KeyDown[_Key.UpArrow])        _Direction = Directions.Up;
								else if (_KeyDown[_Key.DownArrow])  _Direction = Directions.Down;
								else if (_KeyDown[_Key.LeftArrow])  _Direction = Directions.Left;
								else if (_KeyDown[_Key.RightArrow]) _Direction = Directions.Right;

							// Steering by keyboard discards any preview line from the mouse and
							// redraws the viewport to erase it.
							if (_InProcessMouseLine.Count > 0) {
								_InProcessMouseLine = new List<Segment>();
								Invalidate(RedrawModes.ViewPort);
							}
							// An arrow pointing back along the last segment retracts that segment
							// instead of extending the line. For example, after a segment drawn
							// Right, pressing Left backs up one segment.
							if (_InProcessLine.Count > 0 && FCEUtil.ReverseDirection(_Direction) == _InProcessLine[_InProcessLine.Count - 1].Direction) {
								IPL_ResetSegment(true);
							}
							else {
								// For the first segment, two moves end the line instead of
								// drawing: going left from a block's left-side anchor, and going
								// up from a Left anchor.
								if (_InProcessLine.Count == 0) {
									if (_InProcessSegmentStart.Anchor == Anchors.BlockLeftSide && _Direction == Directions.Left) {
										IPL_Reset();
									}
									else
										if (_InProcessSegmentStart.Anchor == Anchors.Left && _Direction == Directions.Up) {
											IPL_Reset();
										}
										else {
											IPL_ExtendbyOne(true, true, true, false, true);
										}
								}
								else {
									IPL_ExtendbyOne(true, true, true, false, true);
								}
							}
						}
				}
				// Backspace with exactly one connector selected and no blocks or notes opens that
				// connector for editing. This check runs whether or not a line was in progress.
				if (_KeyDown[_Key.BackSpace] && _Selection.BlockAddresses.Count == 0 && _Selection.ConnectorIDs.Count == 1 && _Selection.NoteIDs.Count == 0) {
					ConnectorEdit();
				}

				// Insert adds a row at the single selected row's index, selects the row at that
				// index, then repaints.
				if (e.KeyCode == Keys.Insert) {
					if (_Selection.IsSingleRowSelected()) {
						int r = _Selection.Rows[0];
						RowInsertAt(r);
						Selection_AddRow(r);
						Repaint();
					}
				}
				}
				break;

				// Drop and drag modes share one handler. Escape returns to drawing with the
				// default cursor and the ready status.
				case GridModes.BlockDrop:
				case GridModes.BlockDrag: {
				if (_KeyDown[_Key.Escape]) {
					_GridMode = GridModes.Drawing;
					_CursorType = CursorTypes.Default;
					this.Cursor = Cursors.Default;
					_Host.Status = FlowChart_Resources.Status_Ready;
				}
				}
				break;

				// Paste mode is cancelled the same way as block drop and drag.
				case GridModes.Paste: {
				if (_KeyDown[_Key.Escape]) {
					_GridMode = GridModes.Drawing;
					_CursorType = CursorTypes.Default;
					this.Cursor = Cursors.Default;
					_Host.Status = FlowChart_Resources.Status_Ready;
				}
				}
				break;

				// In debug mode every key press reaches MoveDebugCellFocus, which ignores all but
				// the arrow flags.
				case GridModes.Debug: {
					MoveDebugCellFocus();
				}
				break;
			}
		}

		/// <summary>
		/// Moves the debug focus one cell in the direction of the held arrow and selects that cell.
		/// The new address is a copy, so the current focus stays untouched until the move is known
		/// to change it. No focus, a grid edge or no arrow ends the call without change.
		/// </summary>
		private void MoveDebugCellFocus() {
			BlockAddress basNew = new BlockAddress(_DebugCellFocusAddress);
			if (basNew == BlockAddress.None) {
				return;
			}

			// Arrows are tried in the order up, down, left, right, and only the first held one
			// moves the focus. Rows stay within 0 to NumberOfRows - 1 and columns within 0 to
			// NumberOfCols - 1.
			if (_KeyDown[_Key.UpArrow] && (basNew.Row > 0)) {
				basNew.Row--;
			}
			else if (_KeyDown[_Key.DownArrow] && (basNew.Row < (FlowChartContainer.NumberOfRows - 1))) {
				basNew.Row++;
				// Moving down onto a block's cell adds that block's height minus one. Trace: the
				// focus is on row 4 and a block three rows high starts there. Down gives row 5,
				// and if cell 5 reports that block as its root, the row becomes 5 + 3 - 1 = 7,
				// just past the block.
				if (_Cells[basNew] != null && _Cells[basNew].RootCell != null) {
					basNew.Row += _Cells[basNew].RootCell.Block.Height - 1;
				}
			}
			else if (_KeyDown[_Key.LeftArrow] && (basNew.Col > 0)) {
				basNew.Col--;
			}
			else if (_KeyDown[_Key.RightArrow] && (basNew.Col < (FlowChartContainer.NumberOfCols - 1))) {
				basNew.Col++;
			}
			else {
				return;
			}
			// Landing on a cell that has a root cell moves the row to that root's row, so a block
			// is focused by its root row.
			if (_Cells[basNew] != null && _Cells[basNew].RootCell != null) {
				basNew.Row = _Cells[basNew].RootCell.Address.Row;
			}
			// The existing focus address is updated field by field rather than replaced, and that
			// same object is then added to the selection.
			if (_DebugCellFocusAddress != basNew) {
				// Redraw current cell with focus
				_DebugCellFocusAddress.Row = basNew.Row;
				_DebugCellFocusAddress.Col = basNew.Col;
				Selection_Clear();
				_Selection.BlockAddresses.Add(_DebugCellFocusAddress);
				_Selection.AffectedCells.Add(_DebugCellFocusAddress);

				// The edit address gets its own copy. The host's DebugBlock receives the block
				// found at the focus, or null when the cell holds none.
				_EditBlockAddress = new BlockAddress(_DebugCellFocusAddress);
				long id;
				if (_Cells.ContainsBlock(_DebugCellFocusAddress)) {
					id = _Cells[_DebugCellFocusAddress].Block.DAL_ID;
					_Host.DebugBlock(_Cells[_DebugCellFocusAddress].Block);
				}
				else {
					id = (-1 * short.MaxValue);
					_Host.DebugBlock(null);
				}

				// The view scrolls only along the axis of the move, then everything is redrawn.
				if (_KeyDown[_Key.UpArrow] || _KeyDown[_Key.DownArrow]) {
					FlowChartContainer.ScrollVertical(true, _DebugCellFocusAddress);
				}
				else if (_KeyDown[_Key.LeftArrow] || _KeyDown[_Key.RightArrow]) {
					FlowChartContainer.ScrollHorizontal(true, _DebugCellFocusAddress);
				}
				Invalidate(RedrawModes.All);
			}
		}

		/// <summary>
		/// Releasing any key clears every flag, modifiers included, until the next key press sets
		/// them again.
		/// </summary>
		private void FCE_KeyUp(object sender, KeyEventArgs e)
		{
			_KeyDown = new BitVector32(0);
		}

		/// <summary>
		/// Clearing on focus loss keeps keys released in another window from staying marked as held
		/// here.
		/// </summary>
		private void FCE_LostFocus(object sender, EventArgs e)
		{
			_KeyDown = new BitVector32(0);
		}

		/// <summary>
		/// Decides on closing whether the chart's changes are saved, discarded, or the close is
		/// cancelled.
		/// </summary>
		private void FCE_FormClosing(object sender, FormClosingEventArgs e) {
			#region Deal with unhandled exception
			// On a task-manager close, a system shutdown or an exit after an unhandled exception,
			// all later work is skipped: the recorder is not closed, no prompt is shown and
			// nothing is saved.
			if (e.CloseReason == CloseReason.TaskManagerClosing || e.CloseReason == CloseReason.WindowsShutDown || App.UnhandledExceptionExit) {
				// When this happens, VERY strange things can happen during POST
				// processing if don't abort now.

				return; // ========================= N.B. =========================
			}
			#endregion
			#region Deal with Recorder if active
			if (_FrmRecorder != null) {
				_FrmRecorder.Close();
			}
			// Painting is switched off while the monitor trace stops, and switched back on
			// afterwards.
			if (App.MonitorMode) {
				_NoPaint = true;
				EasyTracStop();
				_NoPaint = false;
			}
			#endregion
			// When the MDI parent is closing, the host's CloseOption decides. The host prompts
			// only while that option is still Unknown; a value already set is used without asking.
			if (_Flowchart.ChangesMade && e.CloseReason == CloseReason.MdiFormClosing) {
				// CloseReason.MdiFormClosing is only reason in which there is
				// a tab strip (VS 2005/2008 JSharp2)
				if (_Host.CloseOption == CloseOptions.Unknown) {
					_Host.SaveProjectPrompt();
				}
				switch (_Host.CloseOption) {
					case CloseOptions.Canceled: {
					e.Cancel = true;
					}
					break;
					// Discarding reloads a chart opened for editing, while a new chart is removed
					// from the project.
					case CloseOptions.NoSave: {
					if (_Mode == Modes.Edit)
						_Flowchart.Reload();
					else _Project.RemoveFlowChart(_Flowchart);
					}
					break;
					// A new chart is first named through the rename dialog, which offers no
					// cancel, and is then saved.
					case CloseOptions.SaveAll: {
					if (_Mode == Modes.New) {
						using (DlgFlowChartRename FlowChartRename = new DlgFlowChartRename()) {
							FlowChartRename.SetupHideCancel(_Host, _Project, _Flowchart);
							FlowChartRename.StartPosition = FormStartPosition.CenterParent;
							FlowChartRename.ShowDialog();
						}
					}
					Save();
					}
					break;
				}
			}
			else if (_Flowchart.ChangesMade) {
				// CloseReason.MdiFormClosing is reason in which there is NO
				// tab strip chart editor (VS 2005/2008) all others (VS2003).
				switch (_CloseOption) {
					// For other closes with changes, the editor's own _CloseOption decides: close
					// without saving, close with saving, or Normal, which asks the user.
					case CloseOptions.CloseNoSave: {
					if (_Mode == Modes.Edit)
						_Flowchart.Reload();
					else _Project.RemoveFlowChart(_Flowchart);
					}
					break;
					case CloseOptions.CloseWithSave: {
					// Passing null as the event args makes mnuFileSave_Click skip its object info
					// check.
					mnuFileSave_Click(this, null);
					}
					break;
					case CloseOptions.Normal: {
					this.Activate();
					DialogResult dr;
					// Action, test and task charts ask through the object info dialog, whose OK
					// comes back as Yes. Other charts get a Yes/No/Cancel box whose caption
					// includes the window text.
					if (_Flowchart.Type == ChartTypes.ActionObj || _Flowchart.Type == ChartTypes.TestObj ||_Flowchart.Type == ChartTypes.TaskChart)
						 dr = checkObjInfoUpdate(true);
					else dr = MessageBox.Show(FlowChart_Resources.ChangesMade, FlowChart_Resources.MsgBox_ChangesMade + " (" + this.Text + ")", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

					// Cancel keeps the form open. Yes saves without repeating the object info
					// check, and No discards the changes as the other paths do.
					switch (dr) {
						case DialogResult.Cancel: {
						e.Cancel = true;
						return;
						}
						case DialogResult.Yes: {
						mnuFileSave_Click(this, null);
						}
						break;
						case DialogResult.No: {
						if (_Mode == Modes.Edit)
							_Flowchart.Reload();
						else _Project.RemoveFlowChart(_Flowchart);
						}
						break;
					}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Tears down the editor after the form has closed. The host's RTE monitor pause is forced
		/// on for the teardown and then restored to its earlier value, not simply switched off.
		/// </summary>
		private void FCE_FormClosed(object sender, FormClosedEventArgs e)
		{
			bool bOldPause = _Host.PauseRTEMonitor;
			_Host.PauseRTEMonitor = true;
			Product_Closed();
			_Host.LogicEditorClosed(this);
			// Painting is suppressed before the drawing cache, menus and cursors are disposed.
			_NoPaint = true;
			((IDisposable)_DrawingCache).Dispose();
			if (_RowSelectorPopUpMenu != null)
				_RowSelectorPopUpMenu.Dispose();
			if (_BlockPopUpMenu != null)
				_BlockPopUpMenu.Dispose();
			if (_BlockCursor != null)
				_BlockCursor.Dispose();
			if (_DiamondCursor != null)
				_DiamondCursor.Dispose();
			if (_ConnectCursor != null)
				_ConnectCursor.Dispose();
			if (_PasteCursor != null)
				_PasteCursor.Dispose();
			if (_MoveCursor != null)
				_MoveCursor.Dispose();
			_Host.PauseRTEMonitor = bOldPause;
			base.Dispose();
		}

		/// <summary>
		/// A finished resize, like any client size change below, triggers a full repaint.
		/// </summary>
		private void FCE_ResizeEnd(object sender, EventArgs e)
		{
			Repaint();
		}

		private void FCE_ClientSizeChanged(object sender, EventArgs e)
		{
			Repaint();
		}

		#endregion
		#region Toolbar Methods

		/// <summary>
		/// Puts the editor into block drop mode for the chosen type and shows that type's hint in
		/// the host status. _CachedMode is saved only when the editor is not already dropping, so
		/// several toolbar clicks in a row keep the mode from before the first click. The object
		/// chart is kept for the drop.
		/// </summary>
		public void BlockToolBar_Click(BlockTypes blockType,
			FlowChart objectChart) {
			_BlockDrawingMode = blockType;
			if (_GridMode != GridModes.BlockDrop) {
				_CachedMode = _GridMode;
			}
			_GridMode = GridModes.BlockDrop;
			Selection_Clear();
			ResetDrawMode();

			_PreSelectedObjecChart = objectChart;
			switch (blockType) {
				case BlockTypes.Call: {
					_Host.Status = FlowChart_Resources.Status_CallBlockDrop;
				}
				break;

				case BlockTypes.Control: {
					_Host.Status = FlowChart_Resources.Status_ControlBlockDrop;
				}
				break;

				case BlockTypes.Communications: {
					_Host.Status = FlowChart_Resources.Status_CommBlockDrop;
				}
				break;

				case BlockTypes.Comparison: {
					_Host.Status = FlowChart_Resources.Status_CompareBlockDrop;
				}
				break;

				case BlockTypes.Decision: {
					_Host.Status = FlowChart_Resources.Status_DecisionBlockDrop;		
				}
				break;

				case BlockTypes.DoLoop: {
					_Host.Status = FlowChart_Resources.Status_DoLoopBlockDrop;
				}
				break;

				case BlockTypes.ExAction: {
					_Host.Status = FlowChart_Resources.Status_ExActionBlockDrop;
				}
				break;

                case BlockTypes.ExTest:
                    {
                        _Host.Status = FlowChart_Resources.Status_ExTestBlockDrop;
                    }
                    break;

				case BlockTypes.StartTasks: {
					_Host.Status = FlowChart_Resources.Status_TaskStartBlockDrop;
				}
				break;

				case BlockTypes.StartTests: {
					_Host.Status = FlowChart_Resources.Status_TaskStartTestDrop;
				}
				break;

				case BlockTypes.StopTask: {
					_Host.Status = FlowChart_Resources.Status_TaskStopBlockDrop;
				}
				break;

				case BlockTypes.AbortTask: {
					_Host.Status = FlowChart_Resources.Status_TaskAbortBlockDrop;
				}
				break;

				case BlockTypes.Calculate: {
					_Host.Status = FlowChart_Resources.Status_CalculateBlockDrop;
				}
				break;

				case BlockTypes.Message: {
					_Host.Status = FlowChart_Resources.Status_MessageBlockDrop;
				}
				break;

				case BlockTypes.Move: {
					_Host.Status = FlowChart_Resources.Status_MoveBlockDrop;
				}
				break;

				case BlockTypes.Motion: {
					_Host.Status = FlowChart_Resources.Status_MotionBlockDrop;
				}
				break;

				case BlockTypes.PID: {
					_Host.Status = FlowChart_Resources.Status_PIDBlockDrop;
				}
				break;

				case BlockTypes.RunPgm: {
					_Host.Status = FlowChart_Resources.Status_RunPgmBlockDrop;
				}
				break;

				case BlockTypes.SQL: {
					_Host.Status = FlowChart_Resources.Status_SQLBlockDrop;
				}
				break;

				case BlockTypes.TaskTest: {
					_Host.Status = FlowChart_Resources.Status_TaskTestBlockDrop;
				}
				break;

				case BlockTypes.WaitFor: {
					_Host.Status = FlowChart_Resources.Status_WaitBlockDrop;
				}
				break;

				case BlockTypes.Note: {
					_Host.Status = FlowChart_Resources.Status_NoteBlockDrop;
				}
				break;

				// Animation, connector, etiquette, line and segment types set no status message,
				// so the previous one stays.
				case BlockTypes.Animation: {
				}
				break;
                    
				case BlockTypes.Connector: {
				}
				break;

				case BlockTypes.Etiquette: {
				}
				break;

				case BlockTypes.LeftLine: {
				}
				break;

				case BlockTypes.RightLine: {
				}
				break;

				case BlockTypes.Segment: {
				}
				break;
			}
		}

		/// <summary>
		/// Works like the click handler, but for drag mode, and it also picks the cursor: a diamond
		/// for comparison and decision blocks and a block cursor for the other listed types. Types
		/// without a case keep the current cursor, and in the status switch they keep the current
		/// message. The object chart is not stored.
		/// </summary>
		public void BlockToolBar_Drag(BlockTypes blockType) {
			_BlockDrawingMode = blockType;
			if(_GridMode != GridModes.BlockDrag)
			{
				_CachedMode = _GridMode;
			}
			_GridMode = GridModes.BlockDrag;
			Selection_Clear();

			switch (_BlockDrawingMode) {
				case BlockTypes.Call: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.Communications: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.Comparison: {
					this.Cursor = _DiamondCursor;
					_CursorType = CursorTypes.Diamond;
				}
				break;
				case BlockTypes.Control: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.Decision: {
					this.Cursor = _DiamondCursor;
					_CursorType = CursorTypes.Diamond;
				}
				break;
				case BlockTypes.DoLoop: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.ExAction: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
                case BlockTypes.ExTest:
                    {
                        this.Cursor = _BlockCursor;
                        _CursorType = CursorTypes.Block;
                    }
                    break;
				case BlockTypes.StartTasks: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.StartTests: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.StopTask: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.AbortTask: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.Calculate: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.Message: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.Motion: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.Move: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.PID: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.RunPgm: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.SQL: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.WaitFor: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;
				case BlockTypes.Note: {
					this.Cursor = _BlockCursor;
					_CursorType = CursorTypes.Block;
				}
				break;               
			}

			switch (blockType) {
				case BlockTypes.Call: {
					_Host.Status = FlowChart_Resources.Status_CallBlockDrop;
				}
				break;

				case BlockTypes.Control: {
					_Host.Status = FlowChart_Resources.Status_ControlBlockDrop;
				}
				break;

				case BlockTypes.Communications: {
					_Host.Status = FlowChart_Resources.Status_CommBlockDrop;
				}
				break;

				case BlockTypes.Comparison: {
					_Host.Status = FlowChart_Resources.Status_CompareBlockDrop;
				}
				break;

				case BlockTypes.Decision: {
					_Host.Status = FlowChart_Resources.Status_DecisionBlockDrop;
				}
				break;

				case BlockTypes.DoLoop: {
					_Host.Status = FlowChart_Resources.Status_DoLoopBlockDrop;
				}
				break;

				case BlockTypes.ExAction: {
					_Host.Status = FlowChart_Resources.Status_ExActionBlockDrop;
				}
				break;

                case BlockTypes.ExTest:
                    {
                        _Host.Status = FlowChart_Resources.Status_ExTestBlockDrop;
                    }
                    break;

				case BlockTypes.StartTasks: {
					_Host.Status = FlowChart_Resources.Status_TaskStartBlockDrop;
				}
				break;

				case BlockTypes.StartTests: {
					_Host.Status = FlowChart_Resources.Status_TaskStartTestDrop;
				}
				break;

				case BlockTypes.StopTask: {
					_Host.Status = FlowChart_Resources.Status_TaskStopBlockDrop;
				}
				break;

				case BlockTypes.AbortTask: {
					_Host.Status = FlowChart_Resources.Status_TaskAbortBlockDrop;
				}
				break;

				case BlockTypes.Calculate: {
					_Host.Status = FlowChart_Resources.Status_CalculateBlockDrop;
				}
				break;

				case BlockTypes.Message: {
					_Host.Status = FlowChart_Resources.Status_MessageBlockDrop;
				}
				break;

				case BlockTypes.Move: {
					_Host.Status = FlowChart_Resources.Status_MoveBlockDrop;
				}
				break;

				case BlockTypes.Motion: {
					_Host.Status = FlowChart_Resources.Status_MotionBlockDrop;
				}
				break;

				case BlockTypes.PID: {
					_Host.Status = FlowChart_Resources.Status_PIDBlockDrop;
				}
				break;

				case BlockTypes.RunPgm: {
					_Host.Status = FlowChart_Resources.Status_RunPgmBlockDrop;
				}
				break;

				case BlockTypes.SQL: {
					_Host.Status = FlowChart_Resources.Status_SQLBlockDrop;
				}
				break;

				case BlockTypes.WaitFor: {
					_Host.Status = FlowChart_Resources.Status_WaitBlockDrop;
				}
				break;

				case BlockTypes.Note: {
					_Host.Status = FlowChart_Resources.Status_NoteBlockDrop;
				}
				break;

				case BlockTypes.Animation: {
				}
				break;
                    
				case BlockTypes.Connector: {
				}
				break;

				case BlockTypes.Etiquette: {
				}
				break;

				case BlockTypes.LeftLine: {
				}
				break;

				case BlockTypes.RightLine: {
				}
				break;

				case BlockTypes.Segment: {
				}
				break;
			}
		}

		// Toolbar and Menu Events
		public override void ToolBar_Cut()
		{
			// Toolbar edit commands run the menu handlers with a null sender and null args, so
			// both paths share one implementation.
			mnuEditCut_Click(null, null);
		}

		public override void ToolBar_Copy()
		{
			mnuEditCopy_Click(null, null);
		}

		public override void ToolBar_Paste()
		{
			mnuEditPaste_Click(null, null);
		}

		public override void ToolBar_UnDo()
		{
			mnuEditUnDo_Click(null, null);
		}


		public override void ToolBar_ReDo()
		{
			mnuEditReDo_Click(null, null);
		}

		/// <summary>
		/// Zoom in moves to the previous zoom list entry and stops at index 0. The block tool
		/// buttons are unchecked even when the index does not change.
		/// </summary>
		public override void ToolBar_ZoomIn() {
			ToolBar_UncheckAll();
			if (_Host.tscboZoom.SelectedIndex == 0) {
				return;
			}
			_Host.tscboZoom.SelectedIndex--;
		}

		/// <summary>
		/// Zoom out mirrors zoom in and stops at the last entry.
		/// </summary>
		public override void ToolBar_ZoomOut() {
			ToolBar_UncheckAll();
			if (_Host.tscboZoom.SelectedIndex == (_Host.tscboZoom.Items.Count - 1)) {
				return;
			}
			_Host.tscboZoom.SelectedIndex++;
		}

		/// <summary>
		/// Applies the zoom list's selected entry. The factors are computed on first use, and the
		/// selected text is the key into them. An unchanged factor returns early without a redraw.
		/// Otherwise the symbol is stored on the chart and the same factor is used for both axes,
		/// so a factor of 0.5 sets sx and sy to 0.5.
		/// </summary>
		public override void ToolBar_Zoom() {
			ToolBar_UncheckAll();
			if (_ZoomFactors == null) CalculateZoomFactors();
			string newSymbol = (string) _Host.tscboZoom.SelectedItem;
			float zoomFactor = _ZoomFactors[newSymbol].ZoomFactor;

			if (FlowChartContainer.Zoom.sx == zoomFactor) {
				// Same zoom factor, no need to redraw.
				return;
			}
			_Flowchart.Zoom = newSymbol;
			FlowChartContainer.Zoom.sx = zoomFactor;
			FlowChartContainer.Zoom.sy = zoomFactor;
			App.PaintTrace.TraceEvent(TraceEventType.Verbose, (int) PaintTracers.Zoom, "New Zoom Factor: (" + FlowChartContainer.Zoom.sx + "," + FlowChartContainer.Zoom.sy + ")");
			Debug.WriteLine("FCE.ToolBar_Zoom: (" + FlowChartContainer.Zoom.sx + "," + FlowChartContainer.Zoom.sy + " Chart='" + _Flowchart.Name + "')");
			Invalidate(RedrawModes.All);
			FlowChartContainer.Focus();
		}

		/// <summary>
		/// Clears the checked state on the block tool strip. Items other than buttons and menu
		/// items are left alone, and a missing strip makes the call a no-op.
		/// </summary>
		private void ToolBar_UncheckAll() {
			if (_Host.BlockToolStrip == null) return;
			foreach(ToolStripItem tsi in _Host.BlockToolStrip.Items) {
				if (tsi is ToolStripButton) {
					((ToolStripButton) tsi).Checked = false;
				}
				else if (tsi is ToolStripMenuItem) {
					((ToolStripMenuItem) tsi).Checked = false;
				}
			}
		}

		/// <summary>
		/// Shows the object info dialog modally, passing qChg to Setup. On OK, it replaces the info
		/// note in its cell: the old note is removed only when IDNoteOld is zero or more, the new
		/// note is laid out and added under IDNoteNew, and just that note is redrawn. OK is
		/// reported as Yes, which FormClosing treats as a request to save. Any other result is
		/// returned unchanged.
		/// </summary>
		public DialogResult checkObjInfoUpdate(bool qChg) {
			DlgObjInfo dlgObjInfo = new DlgObjInfo();
			dlgObjInfo.Setup(_Flowchart, qChg);
			dlgObjInfo.ShowDialog();
			if (dlgObjInfo.Result == DialogResult.OK) {
                Cell cell = _Cells.GetCell(dlgObjInfo.InfoNote.Address.Row, dlgObjInfo.InfoNote.Address.Col);
				if (dlgObjInfo.IDNoteOld >= 0) {
					_Cells[dlgObjInfo.InfoNote.Address].Notes.Remove(dlgObjInfo.IDNoteOld);
				}
                _Cells[dlgObjInfo.InfoNote.Address].Notes.Add(dlgObjInfo.IDNoteNew, Layout_Note(dlgObjInfo.InfoNote));

				RedrawCellList redrawCells = new RedrawCellList(this);
				redrawCells.Add(dlgObjInfo.InfoNote);
				redrawCells.Redraw();
				return DialogResult.Yes;
			}
			else return dlgObjInfo.Result;
		}

		/// <summary>
		/// Saves the chart through the host. Null event args mark a call from code, which skips the
		/// object info dialog. Real args for an action, test or task chart show the dialog first
		/// and ignore its answer. A new chart is named through a rename dialog without a cancel
		/// button. After saving, the caption takes the chart name and the mode becomes Edit, so
		/// later saves skip naming.
		/// </summary>
		private void mnuFileSave_Click(object sender, EventArgs e) {
			if (e != null)
				if (_Flowchart.Type == ChartTypes.ActionObj || _Flowchart.Type == ChartTypes.TestObj ||_Flowchart.Type == ChartTypes.TaskChart) checkObjInfoUpdate(false);
			if (_Mode == Modes.New) {
				ResetDrawMode();
				using (DlgFlowChartRename FlowChartRename = new DlgFlowChartRename()) {
					FlowChartRename.SetupHideCancel(_Host, _Project, _Flowchart);
					FlowChartRename.StartPosition = FormStartPosition.CenterParent;
					FlowChartRename.ShowDialog();
				}
			}
			_Host.SaveActiveChart();
			this.Text = _Flowchart.Name;
			_Mode = Modes.Edit;
		}

		/// <summary>
		/// Save As on a new chart is a plain save that passes its args on, so the object info check
		/// behaves the same. An existing chart gets the object info check and then FlowchartSaveAs.
		/// </summary>
		private void mnuFileSaveAs_Click(object sender, EventArgs e) {
			if (_Mode == Modes.New) {
				mnuFileSave_Click(sender, e); // The same for a new Chart
			}
			else {
				if (_Flowchart.Type == ChartTypes.ActionObj || _Flowchart.Type == ChartTypes.TestObj ||_Flowchart.Type == ChartTypes.TaskChart) checkObjInfoUpdate(false);
				FlowchartSaveAs();
			}
		}
		#endregion
    }
}
