using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using BusinessObjects;
using AppUtilities;
using Int32 = System.Int32;
using String = System.String;
using TELRITRO.Brarara;
using App = AppUtilities.App;

namespace TELRITRO.Brarara
{
	// ================================================================================
	//                               FrmFlowChartEditor
	// ================================================================================

	#region FrmFlowChartEditor Class

	sealed internal partial class FrmFlowChartEditor: FrmLogicEditorBase
	{
		#region FrmFlowChartEditor Constructor Methods

		#endregion

		#region FrmFlowChartEditor Delegates

		#endregion

		#region FrmFlowChartEditor Methods

		private void RowDelete(int deleteRow)
		{
			// Show warning if it has not been shown before		
			if ((_Host.DoNotShowAgain & DoNotShowDialog.DeleteRowWarning) == 0) {
				if (DialogResult.Cancel == MessageBox.Show("Deleting a Row cannot be undone and proceeding will clear the Undo buffer.", "Delete Row", MessageBoxButtons.OKCancel, MessageBoxIcon.Information))
				{
					return;
				}
			}
			
			// The flag is set after OK as well as when no dialog was shown, so this warning
			// appears at most once per host.
			_Host.DoNotShowAgain |= DoNotShowDialog.DeleteRowWarning;

			// Delete row now
			_Recorder.EraseAll();

			App.TraceEditEvent(TraceEventType.Verbose, EditEventID.RowDeleteEvent, string.Format("RowDelete(row={1})in flowchart '{0}'!", this._Flowchart.Name, deleteRow));
			App.IndentEditEventsTrace();

			// Make sure that if we delete, none of the connectors will move up, so get rid of 
			// all blocks in the row, not the connectors
			// check to see if deleting will cause an error
			for (int column = 0; column < FlowChartContainer.NumberOfCols; column++)
			{
				// Does the cell even contain a block?
				if (!_Cells.ContainsBlock(deleteRow, column))
				{	// No, continue with next
					continue;
				}

				// If we are dealing with the only cell in a block below the root, then select
				// that block address
				// Selection will handle all the connectors for deleting purposes
				if (!(_Cells[deleteRow, column].Block.Type != AppUtilities.BlockTypes.Enable 
				    && _Cells[deleteRow, column].Block.Type != AppUtilities.BlockTypes.Return 
				    && _Cells[deleteRow, column].Block.Type != AppUtilities.BlockTypes.Termination)
				    || _Cells[deleteRow, column].Block.Type == AppUtilities.BlockTypes.SubStop)
				{
					// Reached when the row holds a Start, Stop, Termination or SubStop block. All
					// checks run before any change, so the row, the cells and the connectors stay
					// exactly as they were.
					Selection_Clear();
					MessageBox.Show(string.Format(FlowChart_Resources.Error_Delete_RowHasPermanentBlock, 
					    							App.BlockNames[_Cells[deleteRow, column].Block.Type]),
		                			FlowChart_Resources.MsgBox_ActionIncomplete, 
		                			MessageBoxButtons.OK, 
		                			MessageBoxIcon.Exclamation);
					return;
				}
			
				// Only single-row blocks can go with the row. Shifting the lower rows up would
				// split a taller block across the gap.
				if (_Cells[deleteRow, column].Block.Height != 1)
				{
					Selection_Clear();
					MessageBox.Show(FlowChart_Resources.Error_Delete_MulitHighBlock,
		                			FlowChart_Resources.MsgBox_ActionIncomplete, 
		                			MessageBoxButtons.OK, 
		                			MessageBoxIcon.Exclamation);
					return;
				}
			}

			// Get rid of all blocks, but not permanent ones
			// Selection will also calculate and select all connectors to be deleted
			Selection_Clear();
			// Every block and note in the row is selected, and the selection also pulls in
			// connectors attached to those blocks, so a single delete removes them together.
			for (int column = 0; column < FlowChartContainer.NumberOfCols; column++)
			{
				// Does the cell even have contents?
				if (!_Cells.IsEmpty(deleteRow, column) && ( _Cells.ContainsBlock(deleteRow, column) || _Cells.ContainsNote(deleteRow, column) ) )
				{
					Selection_AddCell(new BlockAddress(deleteRow, column));
				}
			}
			// no removal of permanent blocks since they are not there yet
			Selection_Delete(EditOpTypes.Delete, false, false, true);

			// Delete connectors
			// Selection will not clear **or** include connctors that only have the beginning
			// or ending in row being deleted - we need this information later so
			// capture the list here and remove it
			FCEConnectorList affectedConnectors = new FCEConnectorList();
			// Connectors with a horizontal segment in this row are captured before the first
			// delete. They are deleted and then rerouted further down, so their objects must stay
			// reachable through affectedConnectors.
			for (int column = 0; column < FlowChartContainer.NumberOfCols; column++)
			{
				if (!_Cells.IsEmpty(deleteRow, column))
				{
					foreach (Segment segment in _Cells[deleteRow, column].Segments)
					{
						if ((segment.Direction == Directions.Left || segment.Direction == Directions.Right)
								&& !affectedConnectors.ContainsKey(segment.ConnectorID))
							affectedConnectors.Add(segment.ConnectorID, _FCEConnectors[segment.ConnectorID]);
					}
				}
			}
			// A fresh selection makes this second delete touch only the captured connectors.
			Selection_Clear();
			foreach (KeyValuePair<int, FCEConnector> pair in affectedConnectors)
				Selection_AddConnector(pair.Key);
			Selection_Delete(EditOpTypes.Delete, false, false, true);

			// Check to see if we wiped out any of the connectors completely
			// If so, remember them so we can get rid of the orphaned segments
			List<int> connectorsBeingClobbered = new List<int>();
			for (int column = 0; column < FlowChartContainer.NumberOfCols; column++) {
				if (!this._Cells.IsEmpty(deleteRow, column)) {
					foreach (Segment segment in this._Cells[deleteRow, column].Segments) {
						// Any connector that still has a segment starting or ending on the deleted
						// row loses that part. It is collected once, whichever end matched.
						if (segment.End.Address.Row == deleteRow && !connectorsBeingClobbered.Contains(segment.ConnectorID)) {
							connectorsBeingClobbered.Add(segment.ConnectorID);
						}
						if (segment.Start.Address.Row == deleteRow && !connectorsBeingClobbered.Contains(segment.ConnectorID)) {
							connectorsBeingClobbered.Add(segment.ConnectorID);
						}
					}
				}
			}
			// Now that we know which ones (if any) are being wiped out by row deletion, get rid
			// of the segments they contain - this is because we do not select them for deletion
			// first because Selection pays no attention to row deletion
			
			foreach (int connectorNumber in connectorsBeingClobbered) {
				// Every cell in the grid is scanned because the segments of a collected connector
				// may sit in any row. They are re-added further down after their addresses are
				// fixed.
				for (int row = 0; row < this.FlowChartContainer.NumberOfRows; row++) {
					for (int col = 0; col < this.FlowChartContainer.NumberOfCols; col++) {
						if (!this._Cells.IsEmpty(row, col) && this._Cells[row, col].Segments.Count > 0) {
							// Iterating backwards keeps RemoveAt from skipping the element that
							// slides into the removed index.
							for (int index = this._Cells[row, col].Segments.Count - 1; index >= 0; index--) {
								if (this._Cells[row, col].Segments[index].ConnectorID == connectorNumber) {
									this._Cells[row, col].Segments.RemoveAt(index);
								}
							}
						}
					}
				}
			}
			// Fix the segments
			// Get rid of any they may contain in the row being deleted
			// Actually just move rows up in the case of vertical, mark end if deleted row is last row
			// Wipe out any in the deleted row, and move any in the deleted + 1 logically one up

			foreach (int connectorNumber in connectorsBeingClobbered)
			{
				List<Segment> connector = this._FCEConnectors[connectorNumber];
				// Backwards again, because segments starting on the deleted row are removed from
				// the connector while it is walked.
				for (int index = connector.Count - 1; index >= 0; index--)
				{
					// Knock out the ones on the deleted row
					if (connector[index].Start.Address.Row == deleteRow)
						connector.RemoveAt(index);
					else
					{
						// Move the rest, but only if the start is greater than deleted row
						// Move both the start and end of any connectors
						if (connector[index].Start.Address.Row > deleteRow)
							connector[index].Start.Address.Row--;

						// An Up segment ending on the deleted row is pulled to the row above. For
						// example, with deleteRow 5, an end at row 5 becomes row 4, and an end at
						// row 7 becomes row 6.
						if (connector[index].End.Address.Row > deleteRow)
							connector[index].End.Address.Row --;
						else if (connector[index].End.Address.Row == deleteRow && connector[index].Direction == Directions.Up)
							connector[index].End.Address.Row--;
					}
				}
			}
			for (int row = deleteRow; row < this.FlowChartContainer.NumberOfRows; row++)
			{
				for (int column = 0; column < this.FlowChartContainer.NumberOfCols; column++)
				{
					// Just blindly move them up
					// Last Row has a problem
					// But check first for last row, if so, just set to nil
					// Moved cells don't handle their corners well - let them figure it out later
					// What we do have to check is if they have move addresses
					if (row == this.FlowChartContainer.NumberOfRows - 1)
						this._Cells[row, column] = null;
					else
					{
						// Each cell takes the contents of the cell below it. The last row is
						// nulled rather than removed, so NumberOfRows is unchanged here.
						this._Cells[row, column] = this._Cells[row + 1, column];
						if (this._Cells[row, column] == null)
							continue;
						this._Cells[row, column].Row = row;
						if (this._Cells.IsEmpty(row, column))
							continue; // to next column
						// Only the root cell carries the block's row, so a multi-row block is
						// renumbered once.
						if (this._Cells.ContainsBlock(row, column) &&this._Cells[row, column].IsRootCell) {
							BlockBase block =this._Cells[row, column].Block;
							block.Row = row;
						}
						// Now handle all the addresses in the cell's segments
						foreach (Segment segment in this._Cells[row, column].Segments)
						{
							// Segments held by the moved cell still point at its old row (row +
							// 1), so both ends are decremented to match the cell's new position.
							if (segment.Start.Address.Row == row + 1)
								segment.Start.Address.Row--;
							if (segment.End.Address.Row == row + 1)
								segment.End.Address.Row--;
						}
					}
				}
			}
			// ASSUME - all selected blocks are gone except permanent ones
			// So now, segments should add their dust to any blocks that are permanent
			// they stll think they are there and trying to get added to an empty tin
			foreach (Int32 orphanedConnector in connectorsBeingClobbered) {
				// The segments of collected connectors now carry corrected addresses and are added
				// back to the cells at those addresses.
				foreach (Segment segment in this._FCEConnectors[orphanedConnector]) {
					Cell cel = this._Cells.GetCell(segment.Start.Address);
					if (cel == null)
					{
						throw new Exception("FrmFlowChartEditor.RowDelete:  Internal Error - Tried to expand flowchart beyond product limits.");
					}

					cel.Segments.Add(segment);
					// A segment that starts and ends in the same cell is added only once, so the
					// cell does not list it twice.
					if (segment.Start.Address != segment.End.Address) {
						cel = this._Cells.GetCell(segment.End.Address);
						if (cel == null)
						{
							throw new Exception("FrmFlowChartEditor.RowDelete:  Internal Error - Tried to expand flowchart beyond product limits.");
						}

						cel.Segments.Add(segment);
					}	
				}
			}
			// always add first and final segments back, since if there was a single point in the row(last), it is now
			// bereft of its friends, so reset first and last (in case this is an override of previous result)
			foreach (Int32 orphanedConnector in connectorsBeingClobbered) {
				foreach (Segment segment in this._FCEConnectors[orphanedConnector]) {
					// After segments were removed, an old first or last segment may now sit
					// mid-connector. All flags are cleared, then only the new first start and last
					// end are marked.
					segment.Start.Origin = false;
					segment.Start.End = false;
					segment.End.Origin = false;
					segment.End.End = false;
				}
				this._FCEConnectors[orphanedConnector][0].Start.Origin = true;
				this._FCEConnectors[orphanedConnector][this._FCEConnectors[orphanedConnector].Count - 1].End.End = true;
			}

			// Now we need to finish off the connectors left selected that have to get their
			// ends adjusted and rerouted
			foreach (FCEConnector fce in affectedConnectors.Values) {
				// First check to see if row is moved and its ends changed
				if (fce[0].Start.Address.Row > deleteRow)
					fce[0].Start.Address.Row--;
				if (fce[fce.Count - 1].End.Address.Row > deleteRow)
					fce[fce.Count - 1].End.Address.Row--;
				// Each captured connector is rerouted between its first start and last end, with
				// its rows shifted like everything below the deleted row. Both ends keep the
				// anchors they had before.
				IPL_AutoRoute(new FlowChartPoint(fce[0].Start.Address, fce[0].Start.Anchor),
									   new FlowChartPoint(fce[fce.Count - 1].End.Address, fce[fce.Count - 1].End.Anchor), 
									   false, false, true, false);
			}
			// Adjust any notes below the deleted line
			// notes no longer have an anchor, or hot to test if they are affected
			// With no anchor, we just move any on rows below deleted row regardless of
			// column
			// add 'em up first
			foreach (Note note in _Flowchart.Notes.Values) {
				// Notes have no anchor, so every note below the deleted row moves up one, whatever
				// its column.
				if (note.Address.Row > deleteRow) {
					note.Address.Row--;
					note.ChangesMade = true;
					Layout_Note(note);
				}
			}

			// make sure that corners are in order
			ResetCornersAndHopOvers();
			
			ValidateFlowchartEditorState(_Errors);

			// The undo buffer is erased again after this, so steps recorded by the selection
			// deletes above cannot be undone.
			App.UnIndentEditEventsTrace();
			
			// Reset the Undo Buffer
			_Recorder.EraseAll();
			Invalidate(RedrawModes.All);
		}

		private void RowInsertAt(int insertRow)
		{
			// Show warning if it has not been shown before		
			if ((_Host.DoNotShowAgain & DoNotShowDialog.InsertRowWarning) == 0) {
				if (DialogResult.Cancel == MessageBox.Show("Inserting a Row cannot be undone and proceeding will clear the Undo buffer.", "Insert Row", MessageBoxButtons.OKCancel, MessageBoxIcon.Information))
				{
					return;
				}
			}
			
			_Host.DoNotShowAgain |= DoNotShowDialog.InsertRowWarning;

			// Clear the Undo buffer now
			_Recorder.EraseAll();

			App.TraceEditEvent(TraceEventType.Verbose, EditEventID.RowInsertEvent, string.Format("RowInsertAfter(row={1})in flowchart '{0}'!", _Flowchart.Name, insertRow));
			App.IndentEditEventsTrace();

			// Only checked in debug builds. Release builds rely on the row-count check that
			// follows.
			Debug.Assert(insertRow < App.Product.MaxRowIndex, "insertRow < App.Product.MaxRowIndex");
			
			// Check to see if already at product limit
			if (FlowChartContainer.NumberOfRows == App.Product.MaxNumberRows) {
				MessageBox.Show(string.Format(FlowChart_Resources.Error_Insert_TooManyRows, App.Product.MaxNumberRows),
								FlowChart_Resources.MsgBox_ActionIncomplete,
								MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			 
			// If it is the last row, it is fine, so don't check
			// Otherwise Selection_Change should make it so that if the row you are attempting
			// to insert before is a block permanent alone block, it is selected, proceed, else return
			if (insertRow < FlowChartContainer.NumberOfRows) {
				
				// check to see if inserting will cause an error
				for (int column = 0; column < FlowChartContainer.NumberOfCols; column++)
				{
					// Does the cell even have contents?
					Cell cel = _Cells[insertRow, column];
					
					// Insertion is refused if any cell in the target row is a non-root cell,
					// meaning a block above continues into that row and would be split.
					if (cel == null || cel.IsRootCell)
					{	// No any segments, continue with next
						continue;
					}
					
					MessageBox.Show(FlowChart_Resources.Error_Insert_MulitHighBlock,
		                			FlowChart_Resources.MsgBox_ActionIncomplete, 
		                			MessageBoxButtons.OK, 
		                			MessageBoxIcon.Exclamation);
					return;
				}
			}
			
			// Now make an UnInsert currentEvent - Insert Column and Delete all record the selection
			// Row inserts are accomplished into two parts - First Move Rows, then adjust connectors
			// Create an item with sequence like RecorderStep.InsertRow [Row Adjust]
			// then follow with the connectors entries
			// up and inserted under it
			_Recorder.Start(RecorderOperationTypes.Insert, FlowChart_Resources.UnDo_Item_Row);

			// Special case if also at the bottom we do not have to find and move connectors
			if (insertRow == FlowChartContainer.NumberOfRows) {
				// Adding at the bottom needs no cell or connector moves. Only the grid grows.
				_Recorder.RecordRowStep(RecorderStepActions.Insert, insertRow);

				// Just add rows as we already know who would want to come down
				if (! _Cells.ExpandArray(FlowChartContainer.NumberOfRows + 1, FlowChartContainer.NumberOfCols))
				{
					throw new Exception("FrmFlowChartEditor.RowInsertAfter: Internal Error - Tried to expand flowchart beyond product limits.");
				}

				Invalidate(RedrawModes.All);
				_Recorder.Stop();
				return;
			}	
			// Below the last row??
			// Get all of the connectors that have to move down one or have to be emptied because they
			// are between the new row and the old one
			List<int> affectedConnectors = new List<int>();
			for (int column = 0; column < FlowChartContainer.NumberOfCols; column++)
			{
				// Connectors in the row above that reach into the insert row are recorded for
				// removal before anything moves, so the recorder captures their original shape.
				if (!_Cells.IsEmpty(insertRow - 1, column))
				{
					foreach (Segment segment in _Cells[insertRow - 1, column].Segments)
					{
						if ((segment.End.Address.Row == insertRow || segment.Start.Address.Row == insertRow)
								&& !affectedConnectors.Contains(segment.ConnectorID))
						{
							affectedConnectors.Add(segment.ConnectorID);
							_Recorder.RecordConnectorStep(RecorderStepActions.Remove, segment.ConnectorID, false);
						}
					}
				}
			}
			
			// Create the new row
			// Remove all connectors from below the insert row that are affected, create their step first
			// then Expand and move rows below the insert point (replace with the one above)
			// Adjust connector endpoints
			// Empty items that contain the connectors in the row below and in the newly inserted row
			// Then add connector up and down as needed
			if (! _Cells.ExpandArray(FlowChartContainer.NumberOfRows + 1, FlowChartContainer.NumberOfCols))
			{
				throw new Exception("FrmFlowChartEditor.RowInsertAfter: Internal Error - Tried to expand flowchart beyond product limits.");
			}

			// create new insert
			_Recorder.RecordRowStep(RecorderStepActions.Insert, insertRow);

			// move rows over
			for (int row = FlowChartContainer.NumberOfRows - 1; row > insertRow; row--)
			{
				for (int column = 0; column < FlowChartContainer.NumberOfCols; column++)
				{
					if (_Cells[row - 1, column] != null)
					{
						_Cells[row, column] = _Cells[row - 1, column];
						_Cells[row - 1, column] = null;
						// Blocks and notes carry their own row, separate from the cell's, so each
						// is bumped alongside it.
						_Cells[row, column].Address.Row++;
                        if (_Cells[row, column].Block != null) {
                            if (_Cells[row, column].IsRootCell) {
                                BlockBase block = _Cells[row, column].Block;
                                block.Row++;
                            }
                        }

						foreach (int key in _Cells[row, column].Notes.Keys)
						{
							_Flowchart.Notes[key].Address.Row++;
						}
						_Cells[row - 1, column] = null;
					}
				}
			}

			// Move connectors one as needed
			foreach(FCEConnector connector in _FCEConnectors.Values)
			{
				foreach (Segment segment in connector)
				{
					// Every endpoint at or below insertRow moves down one. For example, with
					// insertRow 3, rows 3 and 4 become 4 and 5, while row 2 stays.
					if (!(segment.Start.Address.Row < insertRow))
						segment.Start.Address.Row++;

					if (!(segment.End.Address.Row < insertRow))
						segment.End.Address.Row++;
				}
			}

			// Remove connectors from the cells
			List<Segment> removedSegments = new List<Segment>();
			for (int column = 0; column < FlowChartContainer.NumberOfCols; column++)
			{
				// Vertical segments that crossed the boundary now span the empty new row. They are
				// removed from the cell above and the cell below, then rebuilt.
				Cell curCell = _Cells[insertRow - 1, column];
				removedSegments.Clear();
				if (curCell != null)
				{
					foreach (Segment segment in curCell.Segments)
						if (FCEUtil.OnTheBottom(segment.Start, curCell) && segment.Direction == Directions.Down ||
							FCEUtil.OnTheBottom(segment.End, curCell) && segment.Direction == Directions.Up)
						{
							removedSegments.Add(segment);
						}
					foreach (Segment segment in removedSegments)
					{
						curCell.Segments.Remove(segment);
					}
				}
				curCell = _Cells[insertRow + 1, column];
				removedSegments.Clear();
				if (curCell != null)
				{
					foreach (Segment segment in curCell.Segments)
						if (FCEUtil.OnTheTop(segment.Start, curCell) && segment.Direction == Directions.Up ||
							FCEUtil.OnTheTop(segment.End, curCell) && segment.Direction == Directions.Down)
						{
							removedSegments.Add(segment);
						}
					foreach (Segment segment in removedSegments)
						curCell.Segments.Remove(segment);
				}
			}

			// Add + or - segments as needed
			foreach (Int32 connectorNumber in affectedConnectors)
			{
				// Here iterate over the segments to see how they fit
				FCEConnector connector = _FCEConnectors[connectorNumber];
				// Count is re-read on every pass because inserting a split segment grows the list.
				// Every segment, the last one included, is measured.
				for (int segmentNumber = 0; segmentNumber < connector.Count; segmentNumber++)
				{
					// Test the segments (direction first) and see what needs to be (or not) added
					Measurement measure = FCEUtil.MeasureDistance(connector[segmentNumber].Start.Address, connector[segmentNumber].Start.Anchor,
																connector[segmentNumber].End.Address, connector[segmentNumber].End.Anchor);
					// A segment that now covers more than one step is split. Its start keeps the
					// first step, and a new segment from the adjacent point takes the remainder.
					if (measure.Segments > 1)
					{
						// Get the points to split the segment
						SegmentPoint newSegmentStart = SegmentPoint.CreatetAdjacentSegmentPoint(
															connector[segmentNumber].Start,
															measure.Direction);
						Debug.Assert(newSegmentStart != null, "newSegmentStart != null");
						// Create the new segment	
						Segment newSegment = new Segment(new SegmentPoint(newSegmentStart),
							connector[segmentNumber].End, connector[segmentNumber].Type, measure.Direction, connectorNumber);

						// Insert it
						connector.Insert(segmentNumber + 1, newSegment);

						// And re-jigger the segment 
						connector[segmentNumber].End = newSegmentStart;


						// Now add this new segment to its cells
						Cell curCell = _Cells.GetCell(connector[segmentNumber].Start.Address);
						if (curCell == null)
						{
							throw new Exception("FrmFlowChartEditor.RowInsertAfter:  Internal Error - Tried to expand flowchart beyond product limits.");
						}
					
						curCell.Segments.Add(connector[segmentNumber]);
                        // And add something if it needs it
                        if (!(connector[segmentNumber].Start.Address.Row == connector[segmentNumber].End.Address.Row)) {
                            curCell = _Cells.GetCell(connector[segmentNumber].End.Address);
                            if (curCell == null) {
                                throw new Exception("FrmFlowChartEditor.RowInsertAfter:  Internal Error - Tried to expand flowchart beyond product limits.");
                            }
                            curCell.Segments.Add(connector[segmentNumber]);
                        }

					
						// Now the new second one, if there is one
						// Add new segment to the cell after it has been added to the connector
						if (measure.Segments == 2)
						{
							curCell = _Cells.GetCell(newSegment.Start.Address);
							if (curCell == null)
							{
								throw new Exception("FrmFlowChartEditor.RowInsertAfter:  Internal Error - Tried to expand flowchart beyond product limits.");
							}
							curCell.Segments.Add(newSegment);
                            // And add something if it needs it
                            if (!(newSegment.Start.Address.Row == newSegment.End.Address.Row)) {
                                curCell = _Cells.GetCell(newSegment.End.Address);
                                if (curCell == null) {
                                    throw new Exception("FrmFlowChartEditor.RowInsertAfter:  Internal Error - Tried to expand flowchart beyond product limits.");
                                }
                                curCell.Segments.Add(newSegment);
                            }
						}
					}
				}
				// A final check
				Debug.Assert(_FCEConnectors[connectorNumber].Validate(), "_FCEConnectors[insertConnectorNumber].Validate");
			}
			
			// Finish off segment marks
			foreach (Int32 orphanedConnector in affectedConnectors)
			{
				// Splitting can leave endpoint flags on the wrong segments, so they are reset the
				// same way as in RowDelete.
				foreach (Segment segment in _FCEConnectors[orphanedConnector])
				{
					segment.Start.Origin = false;
					segment.Start.End = false;
					segment.End.Origin = false;
					segment.End.End = false;
				}
				_FCEConnectors[orphanedConnector][0].Start.Origin = true;
				_FCEConnectors[orphanedConnector][_FCEConnectors[orphanedConnector].Count - 1].End.End = true;
				// The restore step is recorded only after the connector is final, pairing with the
				// remove step recorded before the move.
				_Recorder.RecordConnectorStep(RecorderStepActions.Restore, orphanedConnector, false);
			}

			ResetCornersAndHopOvers();
			ValidateFlowchartEditorState(_Errors);

			App.UnIndentEditEventsTrace();
			
			_Recorder.Stop();
			return;		

		}

		public void Selection_ClearNoRepaint() {
			Selection_ClearGrabHandles();
			_Selection.SelRectP.Defined = false;
			// The Selections object is replaced, so AffectedCells has to be recreated or later Add
			// calls would have no list.
			_Selection = new Selections();
			_Selection.AffectedCells = new RedrawCellList(this);
		}

		internal override void Selection_Clear() {
			Selection_ClearNoRepaint();
			_Mouse.DragMode = ObjectDragModes.None;
			EditMenuItemEnable((false), EditMenuItems.Cut | EditMenuItems.Copy);
			Invalidate(RedrawModes.ViewPort);
		}

		public void Selection_ClearGrabHandles()
		{
			
		}

		private void Selection_AddBlock(BlockAddress cellAddress)
		{																  
			// Selecting a block gets you all the connectors that go
			// with it too.
			Debug.Assert(_Cells[cellAddress] != null, "_Cells[cellAddress] != null");
			Debug.Assert(_Cells[cellAddress].Block != null, "_Cells[cellAddress].Block != null");
			BlockBase rootBlock = _Cells[cellAddress].RootBlock;
			Selection_AddRootBlock(rootBlock);
			
		}
		
		private void Selection_AddRootBlock(BlockBase rootBlock)
		{
			// Selecting a block gets you all the connectors that go
			// with it too.
			Debug.Assert(rootBlock != null, "rootBlock != null");
			BlockAddress originAddress = rootBlock.Address;

			_Selection.AffectedCells.Add(originAddress);
			// If they are there in a control key toggle them off
			// else Control and a new one is an OR
			if (_KeyDown[_Key.Control] && _Selection.HasBlock(originAddress))
			{
				_Selection.BlockAddresses.Remove(originAddress);
			}
			else if (!_Selection.HasBlock(originAddress))
			{
				_Selection.BlockAddresses.Add(originAddress);
			}
			
			// Now process each cell for its connectors
			for (int height = 0; height < rootBlock.Height; height++)
			{
				Cell tempCell = _Cells[originAddress.Row + height, originAddress.Col];
				foreach (Segment segment in tempCell.Segments)
				{
					// Only segments whose origin or end lies on this block's cell belong to
					// connectors attached to the block. Segments merely passing through are
					// ignored.
					if ((segment.Start.Origin || segment.Start.End) && (segment.Start.Address == tempCell.Address)
							||
							(segment.End.Origin || segment.End.End) && (segment.End.Address == tempCell.Address))
					{
						int segmentConnectorNumber = segment.ConnectorID;
						// NOTE: We currently are not using selection points - which
						// apply to masses of unconnected segments, so we currently see no
						// need to worry about adding single segments to the AffectedCells
						// currently just the whole connector
						_Selection.AffectedCells.Add(_FCEConnectors[segmentConnectorNumber]);
						if (_KeyDown[_Key.Control] && _Selection.ConnectorIDs.Contains(segmentConnectorNumber))
						{
							// If they are in the connector removal
							// otherwise it is an or condition required to lighup more connectors 
							//	**and blocks**
							if (!_Selection.HasBlock(_FCEConnectors[segmentConnectorNumber][0].Start.Address) 
									&& !_Selection.HasBlock(_FCEConnectors[segmentConnectorNumber][_FCEConnectors[segmentConnectorNumber].Count - 1].End.Address))
							{
								_Selection.ConnectorIDs.Remove(segmentConnectorNumber);
							}
						}
						else if (!_Selection.ConnectorIDs.Contains(segmentConnectorNumber))
						{
							_Selection.ConnectorIDs.Add(segmentConnectorNumber); 
						}
					}
				}
			}
		
			this.EditMenuItemEnable((true), EditMenuItems.Cut | EditMenuItems.Copy);
			this.Cursor = Cursors.Default;
			_CursorType = CursorTypes.Default;
			// Update Edit - Copy and Cut Menu items
			return;
		}
		
		private void Selection_AddCell(BlockAddress cellAddress)
		{
			// Clicking on a cell selects it unless the user is holding down the Shift key.
			// In that case, the cell toggles between selected and not selected.
			// Change the cursor
			
			this.Cursor = Cursors.WaitCursor;

			// Make sure the Affected Cells exist (may not if called from an outside source
			if (_Selection.AffectedCells == null)
			{
				_Selection.AffectedCells = new RedrawCellList(this);
			}
			
			// If this cell doesn't have a block in it, add it to the selection
			if (_Cells.IsEmpty(cellAddress) && ! _Cells.ContainsBlock(cellAddress) && ! _Cells.ContainsNote(cellAddress))
			{
				_Selection.AffectedCells.Add(cellAddress);
				// Either subtract the address from the selection, or add it in
				if (_KeyDown[_Key.Control] && _Selection.HasBlock(cellAddress))
				{
					_Selection.BlockAddresses.Remove(cellAddress);
				}
				else if (! _Selection.HasBlock(cellAddress))
				{
					_Selection.BlockAddresses.Add(cellAddress);
				}

				// Update Edit - Copy and Cut Menu items
				this.EditMenuItemEnable((true), EditMenuItems.Cut | EditMenuItems.Copy);
				this.Cursor = Cursors.Default;
				_CursorType = CursorTypes.Default;
	
			}
			else
			{
				// If this cell does have a block in it, then select the block instead
				if (_Cells.ContainsBlock(cellAddress)) Selection_AddBlock(cellAddress);

				// A cell with a block still adds its notes, so one click can select both.
				foreach (int noteID in _Cells[cellAddress].Notes.Keys)
				{
					// Either subtract the note number from the selection, or add it in
					if (_KeyDown[_Key.Control] && _Selection.NoteIDs.Contains(noteID))
					{
						_Selection.NoteIDs.Remove(noteID);
					}
					else if (! _Selection.NoteIDs.Contains(noteID))
					{
						_Selection.NoteIDs.Add(noteID);
					}
				}
				
				// Update Edit - Copy and Cut Menu items
				this.EditMenuItemEnable((true), EditMenuItems.Cut | EditMenuItems.Copy);
			}
		}

		private void Selection_AddConnector(Int32 ConnectorID) {
			if(_Selection.AffectedCells == null)
				_Selection.AffectedCells = new RedrawCellList(this);
			_Selection.AffectedCells.Add(_FCEConnectors[ConnectorID]);
			
			// Either subtract the address from the selection, or add it in
			if (_KeyDown[_Key.Control] && _Selection.ConnectorIDs.Contains(ConnectorID))
				_Selection.ConnectorIDs.Remove(ConnectorID);
			else if (!_Selection.ConnectorIDs.Contains(ConnectorID))
				_Selection.ConnectorIDs.Add(ConnectorID);
			
			// Update Edit - Copy and Cut Menu items
			EditMenuItemEnable((true), EditMenuItems.Cut | EditMenuItems.Copy);
		}

		private void Selection_AddNote(Int32 NoteNumber)
		{
			if (_Selection.AffectedCells == null) _Selection.AffectedCells = new RedrawCellList(this);
			if (!_Flowchart.Notes.ContainsKey(NoteNumber)) return;
			_Selection.AffectedCells.Add(_Flowchart.Notes[NoteNumber].Address);

			// This cell is empty, so add it to the selection
			// Either subtract the note number from the selection, or add it in
			if (_KeyDown[_Key.Control] && _Selection.NoteIDs.Contains(NoteNumber))
			{
				_Selection.NoteIDs.Remove(NoteNumber);
			}
			else if (! _Selection.NoteIDs.Contains(NoteNumber))
			{
				_Selection.NoteIDs.Add(NoteNumber);
			}
			
			// Update Edit - Copy and Cut Menu items
			EditMenuItemEnable((true), EditMenuItems.Cut | EditMenuItems.Copy);
		}

		private void Selection_AddColumn(Int32 Column)
		{
			if (_Selection.AffectedCells == null) _Selection.AffectedCells = new RedrawCellList(this);
			if (!_Selection.Columns.Contains(Column)) _Selection.Columns.Add(Column);
			
			// OK, go through each cell in the column and add it in (but just the column, all rows
			for (int row = 0; row < this.FlowChartContainer.NumberOfRows; row++)
				Selection_AddCell(new BlockAddress(row, Column));
		}
		
		private void Selection_AddRow(Int32 Row)
		{
			if (_Selection.AffectedCells == null) _Selection.AffectedCells = new RedrawCellList(this);
			if (!_Selection.Rows.Contains(Row)) _Selection.Rows.Add(Row);
			
			// OK, go through each cell in the row and add it in (but just the row, all columns
			for (int column = 0; column < this.FlowChartContainer.NumberOfCols; column++)
				Selection_AddCell(new BlockAddress(Row, column));
		}

		private bool Selection_RemovePermanentBlocks(EditOpTypes opType, string message)
		{
			bool okayToProceed = true;

			for (int blockNo = 0; blockNo < _Selection.BlockAddresses.Count; blockNo++)
			{
				// get start address
				BlockAddress address = _Selection.BlockAddresses[blockNo];

				// Skip ahead if we try to remove one that is already gone
				// NOTE: This can happen if the user clicks instead of puts on a selection rectangle
				// and an earlier selection event already removed a block
				// SEE BUG 134
				if (_Cells[address] == null || _Cells[address].Block == null) 
				{
					continue;
				}

				// If the cell is a permanent (ungraceful) stop - we can only move
				// so see if this is the case
				// first - whatever the op, remove all but the permanent types
				// Deal with these before Connectors, since their removal may change the
				// connectors wales removed
				if (!(_Cells[address].Block.Type != AppUtilities.BlockTypes.Enable 
					&& _Cells[address].Block.Type != AppUtilities.BlockTypes.Return 
					&& _Cells[address].Block.Type != AppUtilities.BlockTypes.Termination)
					|| (_Cells[address].Block.Type == AppUtilities.BlockTypes.SubStop && !(opType == EditOpTypes.Move)))
				{
					DialogResult theDialogResult = MessageBox.Show(
						App.RichTextFormat(
						String.Format(message, App.BlockNames[_Cells[address].Block.Type])

						),
						FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
					if (theDialogResult == DialogResult.Cancel)
					{
						((List<BusinessObjects.PasteItem>)_Project.PasteBuffer).Clear();
						okayToProceed = false;
					}
					else
					{
						// Now remove the source block from the list of blocks to be copied
						_Selection.BlockAddresses.RemoveAt(blockNo);

						// But if the destination block is there, then remove
						// the source selected connectors that we added
						for (int index = 0; index < _Selection.ConnectorIDs.Count; index++)
						{
							int val = _Selection.ConnectorIDs[index];
							if (!_FCEConnectors.ContainsKey(val))
								continue;
							if (_FCEConnectors[val].LastSegmentPoint.Address == address
								&& !_Selection.BlockAddresses.Contains(_FCEConnectors[val].FirstSegmentPoint.Address))
							{
								// Entries are marked -1 and removed afterwards, so the index loop
								// over ConnectorIDs is not disturbed.
								_Selection.ConnectorIDs[index] = -1;
							}
						}
						
						// -1 is only used here as a removal marker.
						Predicate<Int32> isRemoved = delegate(Int32 id) { return (id == -1);};
						_Selection.ConnectorIDs.RemoveAll(isRemoved);

					    // Now with our new selection (no permanent blocks - make a new PasteItem
					    // in the proper format for pasting or deleting
					    CCP_SerializeSelection();

						// finally erase it too since it is no longer selected and should
						// be removed
						RedrawCell(address);
					}
					break;
				}
			}
			return okayToProceed;
		}
		
		#endregion

	}
	#endregion

}
