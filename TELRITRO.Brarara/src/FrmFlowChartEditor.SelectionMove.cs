/*
 * Moves the current flowchart selection of blocks, their connections and notes to a new grid
 * position, following the mouse drag. CCP_Move serializes the selection into the project's paste
 * buffer, measures its extent and turns the drag into a row/column offset. It refuses the move
 * with a warning when the shifted extent leaves the grid or a block or connector cannot be placed.
 * Otherwise it opens an undo recording, collects connections that cross the selection border,
 * deletes the selection, then recreates blocks, inner connections, crossing connections and notes
 * at shifted addresses. The paste buffer, mouse state, cell grid and connector collection are
 * shared across these steps, and the buffer is cleared however CCP_Move exits.
 */
namespace TELRITRO.Brarara {
	using AppUtilities;
	using BusinessObjects;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Security.Cryptography;
	using System.Text;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for FlowChartEditor.
	/// </summary>
	internal sealed partial class FrmFlowChartEditor: FrmLogicEditorBase {

		#region Copy / Cut / Paste - CCP - Move

		/// <summary>
		/// Returns true only when the move was carried out. Every false return happens before the
		/// selection is deleted, so no block has been removed in those cases.
		/// </summary>
		private bool CCP_Move() {
			// Permanent blocks are taken out of the selection first; if that helper reports
			// failure, the move stops.
			if (!Selection_RemovePermanentBlocks(EditOpTypes.Move, FlowChart_Resources.Error_Cut_SelectionHasPermanentBlock)) {
				return false;
			}

			// Once permanent blocks are gone, a selection with neither blocks nor notes leaves
			// nothing to move.
			if (!this._Selection.HasAnyBlocks(this._Cells) && !this._Selection.HasAnyNotes(this._Cells)) {
				return false;
			}

			try {
				AppUtilities.App.TraceEditEvent(TraceEventType.Verbose, EditEventID.MoveEvent, string.Format("CCP_Move in flowchart '{0}'!", _Flowchart.Name));
				App.IndentEditEventsTrace();

				// Collects one line per reason the move is refused. A non-empty builder after
				// either check phase ends the move through CCP_ReportCantMove.
				StringBuilder needToReport = new StringBuilder();
				SortedList<int, InCellRouteAround> inCellRouteArounds = new SortedList<int, InCellRouteAround>();

				// Connector IDs of the current selection, passed to the block drop test below.
				List<int> selectionConnectorIDs = this._Selection.ConnectorIDs;

				// Fills the paste buffer with the selection; the extent and every later loop read
				// from it.
				CCP_SerializeSelection();

				Rectangle pasteBufferExtent = CCP_GetExtentOfPasteBuffer();
				BlockAddress pasteBufferTopLeft = CCP_GetTopLeftPasteCorner();

				// The drag may have started anywhere inside the selection. This rebases it to the
				// extent's top-left and shifts the mouse by the same amount, so the drag distance
				// is kept. Example: drag start (5,3), extent top-left (2,1) and mouse (8,6) give
				// mouse (5,4) and drag start (2,1), so the offset stays (3,3).
				if (_Mouse.DragStart.Row != pasteBufferExtent.Top || _Mouse.DragStart.Col != pasteBufferExtent.Left) {
					if (_Mouse.DragStart.Row > pasteBufferExtent.Top) {
						_Mouse.Row -= _Mouse.DragStart.Row - pasteBufferExtent.Top;
					}
					else {
						_Mouse.Row += pasteBufferExtent.Top - _Mouse.DragStart.Row;
					}
					if (_Mouse.DragStart.Col > pasteBufferExtent.Left) {
						_Mouse.Col -= _Mouse.DragStart.Col - pasteBufferExtent.Left;
					}
					else {
						_Mouse.Col += pasteBufferExtent.Left - _Mouse.DragStart.Col;
					}
					_Mouse.DragStart = new BlockAddress(pasteBufferExtent.Top, pasteBufferExtent.Left);
				}

				// Rows and columns by which every item shifts; either can be negative when
				// dragging up or left.
				BlockAddress offset = new BlockAddress(_Mouse.Row - pasteBufferExtent.Top, _Mouse.Col - pasteBufferExtent.Left);

				// A drag that ends where it started moves nothing.
				if (_Mouse.DragStart != BlockAddress.None && offset.Row == 0 && offset.Col == 0) {
					return false;
				}

				// Adjust the paste buffer block addresses to the paste location
				foreach (PasteItem pasteItem in this._Project.PasteBuffer) {
					BlockPasteItem blockPasteItem = pasteItem as BlockPasteItem;
					if (blockPasteItem != null) {
						// The original BlockAddress is kept beside the new paste address.
						blockPasteItem.BlockPasteAddress = new BlockAddress(blockPasteItem.BlockAddress.Row + offset.Row, blockPasteItem.BlockAddress.Col + offset.Col);
						// A companion block inside the buffer moves with the block; a companion
						// outside it keeps its address.
						if (this._Project.PasteBuffer.HasBlock(blockPasteItem.CompanionBlockAddress, false)) {
							blockPasteItem.CompanionBlockPasteAddress = new BlockAddress(blockPasteItem.CompanionBlockAddress.Row + offset.Row, blockPasteItem.CompanionBlockAddress.Col + offset.Col);
						}
						else {
							blockPasteItem.CompanionBlockPasteAddress = new BlockAddress(blockPasteItem.CompanionBlockAddress);
						}
					}
				}

				// Dropping the whole buffer must not cause any connections to be off the top / bottom / left / right.
				// It could if any of them are off already.
				if (offset.Row + pasteBufferExtent.Top >= 0 &&
						offset.Row + pasteBufferExtent.Bottom <= App.Product.MaxNumberRows - 1
						&& offset.Col + pasteBufferExtent.Left >= 0
						&& offset.Col + pasteBufferExtent.Right <= FlowChartContainer.NumberOfCols - 1) {
				}
				else {
					// The shifted extent must fit rows 0 to MaxNumberRows - 1 and columns 0 to
					// NumberOfCols - 1. The extent's Bottom and Right are the inclusive last row
					// and column, as CCP_GetExtentOfPasteBuffer builds them.
					needToReport.AppendFormat(FlowChart_Resources.CCP_CantMoveReason5);
					needToReport.Append(Environment.NewLine);
				}
				// A bounds failure is reported on its own, before the per-item tests run.
				if (needToReport.Length > 0) {
					return CCP_ReportCantMove(needToReport);
				}

				// Each block is tested for a place at its paste address, and each connection is
				// tested for a route. All reasons are gathered so that one message lists them.
				foreach (PasteItem pastedItem in this._Project.PasteBuffer) {
					switch (pastedItem.ItemType) {
						case FlowChartObjectTypes.Block:
							this.CCP_TestBlockDropability(EditOpTypes.Move, (BlockPasteItem)pastedItem, selectionConnectorIDs, needToReport);
							break;
						case FlowChartObjectTypes.Connection:
							this.CCP_TestForConnectorRoutability(EditOpTypes.Move, (ConnectionPasteItem)pastedItem, needToReport);
							break;
					}
				}
				if (needToReport.Length > 0) {
					return CCP_ReportCantMove(needToReport);
				}

				int blocks, connections, notes;
				string itemDescription;
				// The undo label follows the counts. One block and no notes gives the single-block
				// text, and three blocks give the plural. Any mix, such as two blocks with one
				// note, falls to the generic selection text.
				this._Project.PasteBuffer.PasteItemsCount(out blocks, out connections, out notes);
				if (blocks == 1 && notes == 0) {
					itemDescription = FlowChart_Resources.UnDo_Item_Block;
				}
				else if (blocks > 1 && notes == 0) {
					itemDescription = FlowChart_Resources.UnDo_Item_Blocks;
				}
				else if (blocks == 0 && notes == 1) {
					itemDescription = FlowChart_Resources.UnDo_Item_Note;
				}
				else if (blocks == 0 && notes > 1) {
					itemDescription = FlowChart_Resources.UnDo_Item_Notes;
				}
				else {
					itemDescription = FlowChart_Resources.UnDo_Item_Selection;
				}
				// Every change from here to Stop is recorded as one undoable Move.
				_Recorder.Start(RecorderOperationTypes.Move, itemDescription);

				// Connections that cross the selection border, gathered before the delete removes
				// the moved blocks.
				List<ConnectionPasteItem> interBlocksConnectionPasteItems = new List<ConnectionPasteItem>();
				// Scans the whole grid because inbound connections start at blocks that are not in
				// the selection.
				for (int row = 0; row < FlowChartContainer.NumberOfRows; row++) {
					for (int col = 0; col < FlowChartContainer.NumberOfCols; col++) {
						if (!this._Cells.ContainsRootBlock(row, col)) {
							continue;
						}
						BlockBase block = this._Cells[row, col].Block;

						foreach (Connection connection in block.Connections) {
							// Connections without a destination are neither inbound nor outbound
							// and are left alone.
							if (connection.DestBlock == null) {
								continue;
							}

							BlockAddress ba = block.Address;
							// A connector starts on the block's last row for bottom anchors and on
							// its middle row otherwise. For a 4-row block at row 10, that is row
							// 13 or row 11, since (4-1)/2 = 1.
							if (connection.SourceAnchor == Anchors.BottomCenter || connection.SourceAnchor == Anchors.BlockBottom) {
								ba.Row += block.Height - 1;
							}
							else {
								ba.Row += (block.Height - 1) / 2;
							}
							FCEConnector fceConnector = this._FCEConnectors.GetConnector(new SegmentPoint(true, false, connection.SourceAnchor, ba));
							BlockPasteItem blockPasteSource = _Project.PasteBuffer.FindBlockItem(block.Address, true);
							BlockPasteItem blockPasteDestination = null;
							if (connection.DestBlock != null) {
								blockPasteDestination = _Project.PasteBuffer.FindBlockItem(connection.DestBlock.Address, true);

							}

							// if Source Block is not in Paste Buffer and the Destination Block IS, ...
							if (blockPasteSource == null && blockPasteDestination != null) {
								// ... this is an inbound connection from outside the paste buffer
								// record the connection to the connection paste list
								App.RouteList routeList = null;
								// A route list is saved only when a connector is found. Its
								// presence later decides whether a new route is drawn for the
								// crossing connection.
								if (fceConnector != null) {
									routeList = fceConnector.GetRouteList();
								}
								// Inbound: the source keeps its own address, and the destination
								// points to the block's new paste address.
								ConnectionPasteItem connectionPasteItem =
									new ConnectionPasteItem(block.Address, blockPasteDestination.BlockPasteAddress, connection.Type, LineTypes.None,
									connection.SourceAnchor, connection.DestAnchor, connection.OneScanWait, routeList);
								interBlocksConnectionPasteItems.Add(connectionPasteItem);
							}
							// if the Source Block IS in the Paste Buffer and the destination block is not, ...
							else if (blockPasteSource != null && blockPasteDestination == null) {
								// ... this is an outbound connection to outside the paste buffer
								// record the connection to the connection paste list
								BlockAddress destinatoinBlockAddress =
									new BlockAddress(ba.Row + offset.Row, ba.Col + offset.Col);
								App.RouteList routeList = null;
								if (fceConnector != null) {
									routeList = fceConnector.GetRouteList();
								}
								// Outbound: the source is the connector's start row moved by the
								// offset, and the destination keeps its address outside the
								// selection.
								ConnectionPasteItem connectionPasteItem =
									new ConnectionPasteItem(destinatoinBlockAddress, connection.DestBlock.Address,
									connection.Type, LineTypes.None, connection.SourceAnchor, connection.DestAnchor,
									connection.OneScanWait, routeList);
								interBlocksConnectionPasteItems.Add(connectionPasteItem);
							}
						}
					}
				}

				// NoOp steps only label sections of the undo recording.
				_Recorder.RecordNoOpStep(RecorderStepActions.NoOp, "*** Delete Selection ***");
				// The originals are removed before anything is recreated. From here on, the method
				// either completes or throws.
				Selection_Delete(EditOpTypes.Move, true, false, true);

				// Drop the selection:
				// 
				// 1) Paste blocks
				_Recorder.RecordNoOpStep(RecorderStepActions.NoOp, "*** Paste Selection ***");
				_Recorder.RecordNoOpStep(RecorderStepActions.NoOp, "*** Drop Blocks ***");

				foreach (PasteItem pasteItem in this._Project.PasteBuffer) {
					BlockPasteItem blockPasteItem = pasteItem as BlockPasteItem;
					if (blockPasteItem == null) {
						continue;
					}

					// A null cell at the paste address aborts the move with an exception.
					Cell newRootCell = _Cells.GetCell(blockPasteItem.BlockPasteAddress);
					if (newRootCell == null) {
						throw new Exception("FrmFlowChartEditor.CCP_Move:  Internal Error - Tried to expand flowchart beyond product limits.");
					}

					// Expand array if the new item to drop is within 2 cells from the last row.
					if (blockPasteItem.BlockPasteAddress.Row >= FlowChartContainer.NumberOfRows - 2) {
						int numRows = Math.Min(FlowChartContainer.NumberOfRows + 2, App.Product.MaxNumberRows);
						if (!this._Cells.ExpandArray(numRows, FlowChartContainer.NumberOfCols)) {
							throw new Exception("FrmFlowChartEditor.CCP_Move: Internal Error - Tried to expand flowchart beyond product limits.");
						}
					}

					// Create the paste block.
					BlockBase newBlock = this.Product_CreateBlock(blockPasteItem.BlockType);
					// The block gets a temporary ID from the flowchart; its content is restored
					// from the saved item.
					newBlock.DAL_ID = _Flowchart.NextTempBlockID();
					blockPasteItem.RestoreBlock(newBlock);

					BlockAddress blockPasteAddress = blockPasteItem.BlockPasteAddress;
					newBlock.UpdateBlockText();
					_Flowchart.AddBlock(newBlock, true);
					_Cells[blockPasteAddress].Block = newBlock;
					// A multi-row block occupies one cell per row in the same column. Only the top
					// cell is the root; the cells below point back to it, and any that do not
					// exist yet are created.
					_Cells[blockPasteAddress].IsRootCell = true;
					if (newBlock.Height > 1) {
						for (int tallRow = 1; tallRow < newBlock.Height; tallRow++) {
							if (_Cells[blockPasteAddress.Row + tallRow, blockPasteAddress.Col] == null) {
								_Cells[blockPasteAddress.Row + tallRow, blockPasteAddress.Col] = new Cell(blockPasteAddress.Row + tallRow, blockPasteAddress.Col);
							}
							_Cells[blockPasteAddress.Row + tallRow, blockPasteAddress.Col].Block = newBlock;
							_Cells[blockPasteAddress.Row + tallRow, blockPasteAddress.Col].RootCell = _Cells[blockPasteAddress];
							_Cells[blockPasteAddress.Row + tallRow, blockPasteAddress.Col].IsRootCell = false;
						}
					}

					Layout_CellText(_Cells[blockPasteItem.BlockPasteAddress]);
					_Recorder.RecordBlockStep(RecorderStepActions.Create, newBlock);

					// In-Cell Route Around
					List<InCellRouteAround> inCellRouteAround = new List<InCellRouteAround>();
					// Route-around entries, when any are collected, are applied to each dropped
					// block's root cell.
					foreach (KeyValuePair<int, InCellRouteAround> kv in inCellRouteArounds) {
						inCellRouteAround.Add(kv.Value);
					}
					if (inCellRouteAround.Count > 0) {
						IPL_ApplyInCellRouteAround(_Cells[blockPasteAddress], inCellRouteAround, false);
					}
				}
				// 2) Connect up blocks' connections

				_Recorder.RecordNoOpStep(RecorderStepActions.NoOp, "*** Restore Inner Connections ***");

				// Second pass: connections saved from the selected blocks.
				foreach (PasteItem pasteItem in this._Project.PasteBuffer) {
					ConnectionPasteItem connectionPasteItem = pasteItem as ConnectionPasteItem;
					if (connectionPasteItem == null) {
						continue;
					}

					// SourceAddress is an address from before the move. The buffer maps it to the
					// block item, and that item's paste address gives the recreated block.
					BlockPasteItem pasteSourceBlock =
						_Project.PasteBuffer.FindBlockItem(connectionPasteItem.SourceAddress, false);
					Debug.Assert(pasteSourceBlock != null,
						"pasteSourceBlock != null");
					BlockBase sourceBlock =
						_Cells[pasteSourceBlock.BlockPasteAddress].Block;

					Connection cut_Connection = null;
					// Only Out, Yes and No connection types can be restored; any other type
					// throws.
					if (connectionPasteItem.ConnectionType == ConnectionTypes.Out) {
						cut_Connection = sourceBlock.Connections.Find(Connections.OutConnection);
					}
					else if (connectionPasteItem.ConnectionType == ConnectionTypes.ContNoYes_Yes) {
						cut_Connection = sourceBlock.Connections.Find(Connections.YesConnection);
					}
					else if (connectionPasteItem.ConnectionType == ConnectionTypes.No) {
						cut_Connection = sourceBlock.Connections.Find(Connections.NoConnection);
					}
					else {
						throw new Exception("FrmFlowChartEditor.CCP_Move: Invalid connection type in paste buffer!");
					}
					// The change is recorded before the connection is edited, so undo can restore
					// it.
					_Recorder.RecordConnectionStep(RecorderStepActions.Change, sourceBlock, cut_Connection);

					BlockPasteItem pasteDestBlock =
						_Project.PasteBuffer.FindBlockItem(connectionPasteItem.DestAddress, true);
					// Both ends are inside the moved selection: the connection is reattached to
					// the recreated destination and its old route is redrawn.
					if (pasteDestBlock != null) {
						// Connect up within the cut/paste region
						cut_Connection.DestBlock = _Cells[pasteDestBlock.BlockPasteAddress].Block;
						cut_Connection.DestAnchor = connectionPasteItem.DestAnchor;

						if (connectionPasteItem.RouteList != null) {
							// Replays the saved directions one cell at a time from the source
							// anchor's row, so the connector keeps its shape, shifted by the
							// offset.
							_InProcessLine = new List<Segment>();
							_InProcessSegmentStart.Address = new BlockAddress(pasteSourceBlock.BlockPasteAddress);
							// The same row rule as above applies: the last row for bottom anchors,
							// the middle row otherwise.
							if (cut_Connection.SourceAnchor == Anchors.BottomCenter || cut_Connection.SourceAnchor == Anchors.BlockBottom) {
								_InProcessSegmentStart.Row += sourceBlock.Height - 1;
							}
							else {
								_InProcessSegmentStart.Row += (sourceBlock.Height - 1) / 2;
							}
							_InProcessSegmentStart.Anchor = connectionPasteItem.SourceAnchor;
							_InProcessSegmentStart.Origin = true;
							foreach (Directions direction in connectionPasteItem.RouteList) {
								_Direction = direction;
								IPL_ExtendbyOne(false, false, false, false, false);
								// A step that cannot be drawn stops the replay.
								if (_IPLError) {
									// Our paste/undo buffer contains a route list that no longer fits.
									// Just put the connection back as it was.
									break;
								}
							}
							if (!_IPLError) {
								// A dashed item marks every segment of the connector just built.
								if (connectionPasteItem.LineType == LineTypes.DashLine) {
									foreach (Segment segment in _FCEConnectors[_FCEConnectors.LastConnectorID]) {
										segment.Type = LineTypes.DashLine;
									}
								}
								_Recorder.RecordConnectorStep(RecorderStepActions.Create, _FCEConnectors.LastConnectorID, false);
							}
							else {
								// On failure, the partial line is discarded and the connection
								// keeps its destination block with no destination anchor.
								IPL_Reset();
								cut_Connection.DestAnchor = Anchors.None;
								continue;
							}
						}
					}
					else {
						// Dest block is not in the cut/paste buffer

						// Just connect the source block to dest block, without a connector (a connector
						// was created when it was cut but it is just ignored in the paste buffer).
						sourceBlock.UpdateConnection(connectionPasteItem.ConnectionType, cut_Connection.DestBlock, connectionPasteItem.SourceAnchor,
							connectionPasteItem.DestAnchor);
					}
				}
				_Recorder.RecordNoOpStep(RecorderStepActions.NoOp, "*** Update cross-boarder connections/connectors ***");

				// We want to keep the start anchor the same, but attempt a new route.
				foreach (ConnectionPasteItem connectionPasteItem in interBlocksConnectionPasteItems) {
					// Crossing connections already hold current addresses. Inbound items use the
					// moved destination, and outbound ones use the moved source.
					Debug.Assert(_Cells[connectionPasteItem.SourceAddress] != null,
						"_Cells[connectionPasteItem.SourceAddress] != null");
					BlockBase sourceBlock =
						_Cells[connectionPasteItem.SourceAddress].Block;
					Debug.Assert(sourceBlock != null,
						"sourceBlock != null");
					Debug.Assert(_Cells[connectionPasteItem.DestAddress] != null,
						"_Cells[connectionPasteItem.DestAddress] != null");
					BlockBase destinationBlock =
						_Cells[connectionPasteItem.DestAddress].Block;
					Debug.Assert(destinationBlock != null,
						"sourceBlock != null");

					// The connection is found on the source block by type and reattached with the
					// saved anchors and one-scan wait.
					Connection connection = sourceBlock.Connections.FindConnection(connectionPasteItem.ConnectionType);
					Debug.Assert(connection != null,
						"connection != null");
					connection.SourceAnchor = connectionPasteItem.SourceAnchor;
					connection.DestAnchor = connectionPasteItem.DestAnchor;
					connection.DestBlock = destinationBlock;
					connection.OneScanWait = connectionPasteItem.OneScanWait;
					// The destination anchor is reset to None after the copy above, so it is None
					// when the step below is recorded.
					connection.DestAnchor = Anchors.None;


					_Recorder.RecordConnectionStep(RecorderStepActions.Create, sourceBlock, connection);

					// If there was a route list saved for this connector, reestablish the route for the connector.
					// This is a new connector.  The old one was removed when the block's connection was changed.
					if (connectionPasteItem.RouteList != null) {
						// The count taken before routing tells whether auto routing added exactly
						// one connector worth recording.
						int prevConnCount = this._FCEConnectors.Count;
						BlockAddress bsAddress = sourceBlock.Address;
						// Right-side anchors are fitted to the block height. A 3-row block uses
						// row +1 with BlockRightSide; a 4-row block uses row +1 with
						// BlockRightBottomSide.
						if (connection.SourceAnchor == Anchors.BottomCenter || connection.SourceAnchor == Anchors.BlockBottom) {
							bsAddress.Row += sourceBlock.Height - 1;
						}
						else if (connection.SourceAnchor == Anchors.BlockRightSide || connection.SourceAnchor == Anchors.BlockRightBottomSide) {
							bsAddress.Row += (sourceBlock.Height - 1) / 2;
							connection.SourceAnchor = (sourceBlock.Height % 2 == 0) ? Anchors.BlockRightBottomSide : Anchors.BlockRightSide;
						}

						// The route is drawn fresh from source to destination rather than
						// replaying the saved directions.
						IPL_AutoRoute(new FlowChartPoint(bsAddress, connection.SourceAnchor),
							new FlowChartPoint(connectionPasteItem.DestAddress, connectionPasteItem.DestAnchor), false, false, true, false);
						// If routing added no connector, or more than one, nothing is recorded.
						if (this._FCEConnectors.Count == prevConnCount + 1) {
							_Recorder.RecordConnectorStep(RecorderStepActions.Create, _FCEConnectors.LastConnectorID, false);
						}
					}
				}

				// 3) Add notes
				_Recorder.RecordNoOpStep(RecorderStepActions.NoOp, "*** Drop Notes ***");
				// Third pass: notes are rebuilt as new notes with fresh IDs.
				foreach (PasteItem pasteItem in this._Project.PasteBuffer) {
					NotePasteItem noteItem = pasteItem as NotePasteItem;
					if (noteItem == null) {
						continue;
					}

					Note note = new Note();
					float cellWidth = DrawingMetrics.CellSize.Width * FlowChartContainer.Zoom.sx;
					float cellHeight = DrawingMetrics.CellSize.Height * FlowChartContainer.Zoom.sy;
					RectangleF layoutRect = new RectangleF(new PointF((noteItem.Address.Col - FlowChartContainer.HorizontalScrollBar.ColumnValue) * cellWidth,
						(noteItem.Address.Row - FlowChartContainer.VerticalScrollBar.RowValue) * cellHeight), new SizeF(cellWidth, cellHeight));
					// The note moves by the same offset. Its position inside the cell comes from
					// the mouse's cell-relative point, while its width and height come from the
					// saved note.
					note.Address = new BlockAddress(noteItem.Address.Row + offset.Row, noteItem.Address.Col + offset.Col);
					note.ChangesMade = true;
					// DAL_ID is set to -1, while the note ID comes from the flowchart's next note
					// ID.
					note.DAL_ID = -1;
					note.Border = noteItem.Border;
					note.NoteAlignment = noteItem.NoteAlignment;
					note.Font = noteItem.Font;
					note.Text = noteItem.Text;
					note.LayoutRect.Height = noteItem.LayoutRect.Height;
					note.LayoutRect.Width = noteItem.LayoutRect.Width;
					note.LayoutRect.X = _Mouse.CellRelative.X;
					note.LayoutRect.Y = _Mouse.CellRelative.Y;
					note.ID = _Flowchart.NextNoteID();
					_Flowchart.Notes.Add(note.ID, note);
					// A missing cell at the new note address throws.
					Cell rootCell = _Cells.GetCell(note.Address);
					if (rootCell == null) {
						throw new Exception("FrmFlowChartEditor.CCP_Move:  Internal Error - Tried to expand flowchart beyond product limits.");
					}
					rootCell.Notes.Add(note.ID, this.Layout_Note(note));
					_Recorder.RecordNoteStep(RecorderStepActions.Create, note.ID, note);
				}

				// Closes the undo recording, then refreshes validation, drawing, menus, status and
				// the cross reference.
				_Recorder.Stop();
				ValidateFlowchartEditorState(_Errors);
				App.UnIndentEditEventsTrace();
				ResetCornersAndHopOvers();
				Invalidate(RedrawModes.All);
				EditMenuItemEnable(false, EditMenuItems.Cut | EditMenuItems.Copy);
				_Host.Status = FlowChart_Resources.Status_PasteComplete;
				_Flowchart.UpdateXRef();
				return true;
			} finally {
				// Runs on every exit, including early false returns and exceptions, so the buffer
				// never outlives the move.
				this._Project.PasteBuffer.Clear();
			}
		}

		/// <summary>
		/// Precondition: needToReport is non-empty and ends with Environment.NewLine, which is cut
		/// off so the message has no trailing blank line. An empty builder would make Length
		/// negative and throw.
		/// </summary>
		private bool CCP_ReportCantMove(StringBuilder needToReport) {
			needToReport.Length = needToReport.Length - Environment.NewLine.Length;
			MessageBox.Show(FlowChart_Resources.CCP_CantMoveHeader + Environment.NewLine + needToReport.ToString(),
				FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);

			// Cleanup
			this._InProcessSegmentStart = new SegmentPoint();
			// Clears any line being drawn and returns the grid and cursor to plain drawing mode.
			this._InProcessSegmentStart.Anchor = AppUtilities.Anchors.None;
			this._InProcessLine = new List<Segment>();
			this._GridMode = GridModes.Drawing;
			this._CursorType = CursorTypes.Default;
			Cursor = Cursors.Default;
			ValidateFlowchartEditorState(_Errors);
			// Balances the trace indent opened in CCP_Move.
			App.UnIndentEditEventsTrace();
			_Flowchart.UpdateXRef();
			// Returning false lets CCP_Move return this result directly.
			return false;
		}

		/// <summary>
		/// Rebuilds the buffer from scratch. It adds one item per selected block, one per
		/// connection from that block that has a destination, and one per selected note.
		/// </summary>
		private void CCP_SerializeSelection() {
			// Save selection within block structures, RouteLists, and NoteItems.

			// Clear selection saving buffer
			_Project.PasteBuffer.Clear();
			this._Project.PasteBuffer.SourceFlowchart = this.FlowChart;

			// Save blocks
			foreach (BlockAddress address in this._Selection.BlockAddresses) {
				// Selected addresses without a cell or block are skipped.
				if (this._Cells[address] != null && this._Cells[address].Block != null) {
					BlockBase block = this._Cells[address].Block;
					BlockAddress si = BlockAddress.None;
					BlockPasteItem blockItem = new BlockPasteItem(block);
					this._Project.PasteBuffer.Add(blockItem);

					// Save connections from within the selection to anywhere
					foreach (Connection connection in block.Connections) {
						// For the Yes connection, YesNoSwapped records whether it leaves from any
						// anchor other than BottomCenter.
						if (connection.Type == ConnectionTypes.ContNoYes_Yes) {
							blockItem.YesNoSwapped = !(connection.SourceAnchor == Anchors.BottomCenter);
						}

						if (connection.DestBlock == null) {
							continue;
						}

						BlockAddress originAddress = address;
						App.RouteList routeList = null;
						// A destination anchor other than None means a connector is drawn. Its
						// start cell becomes the item's source address, and its segment directions
						// become the route list. Without one, the source is the block address and
						// the route is null.
						if (connection.DestAnchor != Anchors.None) {
							int connectorID = CCP_FindConnectorID(address, connection.SourceAnchor);
							Debug.Assert(connectorID != -1, "fceConnectorID != -1");
							originAddress = this._FCEConnectors[connectorID].StartCellAddress;
							routeList = CCP_GetRoute(connectorID);
						}
						LineTypes lineType = LineTypes.Normal;
						// A two-destination block whose connection returns to itself from the
						// right side is saved as a loop-back line.
						TwoDestinationBlock twinBlock = block as TwoDestinationBlock;
						if (twinBlock != null) {
							if (connection.DestBlock.Address == address && connection.SourceAnchor == Anchors.BlockRightSide) {
								lineType = LineTypes.LoopBack;
							}
						}
						ConnectionPasteItem connectionItem =
							new ConnectionPasteItem(originAddress, connection.DestBlock.Address, connection.Type, lineType,
							connection.SourceAnchor, connection.DestAnchor, connection.OneScanWait, routeList);
						this._Project.PasteBuffer.Add(connectionItem);
					}
				}
			}

			// Save notes
			foreach (int noteNumber in this._Selection.NoteIDs) {
				Note note = this._Flowchart.Notes[noteNumber];
				NotePasteItem noteItem = new NotePasteItem(note.Address, note.LayoutRect, note.Border,
					note.NoteAlignment, note.Font, note.Text, noteNumber);
				this._Project.PasteBuffer.Add(noteItem);
			}
		}


		/// <summary>
		/// Finds the connector leaving the given block from the given anchor and returns its
		/// position in the connector collection, or -1. The address must hold a block, since its
		/// height is read. For a tall block, bottom anchors are looked up in the last row and
		/// others in the middle row.
		/// </summary>
		public int CCP_FindConnectorIndex(BlockAddress cellAddress, Anchors anchor) {
			Cell cell = _Cells[cellAddress];
			Cell connectorRead = null;
			if (cell.Block.Height > 1) {
				if (anchor == Anchors.BottomCenter) {
					connectorRead = _Cells[cell.Address.Row + (cell.Block.Height - 1), cell.Address.Col];
				}
				else {
					connectorRead = _Cells[cell.Address.Row + ((cell.Block.Height - 1) / 2), cell.Address.Col];
				}
			}
			else {
				connectorRead = cell;
			}
			// A match is an origin segment that starts in that cell with the same anchor.
			foreach (Segment segment in connectorRead.Segments) {
				if (segment.Start.Origin && segment.Start.Address == connectorRead.Address &&
					segment.Start.Anchor == anchor) {
					int index = this._FCEConnectors.IndexOfKey(segment.ConnectorID);
					return index;
				}
			}
			return -1;
		}

		/// <summary>
		/// Same lookup as CCP_FindConnectorIndex, but returns the connector's ID rather than its
		/// position.
		/// </summary>
		public int CCP_FindConnectorID(BlockAddress cellAddress, Anchors anchor) {
			Cell cell = _Cells[cellAddress];
			Cell connectorRead = null;
			if (cell.Block.Height > 1) {
				if (anchor == Anchors.BottomCenter) {
					connectorRead = _Cells[cell.Address.Row + (cell.Block.Height - 1), cell.Address.Col];
				}
				else {
					connectorRead = _Cells[cell.Address.Row + ((cell.Block.Height - 1) / 2), cell.Address.Col];
				}
			}
			else {
				connectorRead = cell;
			}
			foreach (Segment segment in connectorRead.Segments) {
				if (segment.Start.Origin && segment.Start.Address == connectorRead.Address &&
					segment.Start.Anchor == anchor) {
					return segment.ConnectorID;
				}
			}
			return -1;
		}

		/// <summary>
		/// Turns a connector into the ordered list of its segments' directions. Returns null for -1
		/// or an unknown ID.
		/// </summary>
		App.RouteList CCP_GetRoute(int connectorNumber) {
			if (connectorNumber == -1) {
				return null;
			}
			Debug.Assert(this._FCEConnectors.ContainsKey(connectorNumber), "_Connectors.ContainsKey(connectorNumber)");
			if (!this._FCEConnectors.ContainsKey(connectorNumber)) {
				return null;
			}
			App.RouteList routeList = new App.RouteList();
			foreach (Segment segment in this._FCEConnectors[connectorNumber]) {
				routeList.Add(segment.Direction);
			}
			return routeList;
		}

		/// <summary>
		/// Takes the smallest row and the smallest column separately over blocks, connection
		/// sources and notes, so the corner need not be any item's own position. A block at (4,7)
		/// and a note at (6,2) give (4,2). An empty buffer returns (NumberOfRows, NumberOfCols).
		/// </summary>
		BlockAddress CCP_GetTopLeftPasteCorner() {
			BlockAddress topLeftCorner = new BlockAddress(FlowChartContainer.NumberOfRows, FlowChartContainer.NumberOfCols);
			foreach (PasteItem pasteItem in _Project.PasteBuffer) {
				switch (pasteItem.ItemType) {
					case FlowChartObjectTypes.Block:
						topLeftCorner.Row = Math.Min(topLeftCorner.Row, ((BlockPasteItem)pasteItem).BlockAddress.Row);
						topLeftCorner.Col = Math.Min(topLeftCorner.Col, ((BlockPasteItem)pasteItem).BlockAddress.Col);
						break;
					case FlowChartObjectTypes.Connection:
						topLeftCorner.Row = Math.Min(topLeftCorner.Row, ((ConnectionPasteItem)pasteItem).SourceAddress.Row);
						topLeftCorner.Col = Math.Min(topLeftCorner.Col, ((ConnectionPasteItem)pasteItem).SourceAddress.Col);
						break;
					case FlowChartObjectTypes.Note:
						topLeftCorner.Row = Math.Min(topLeftCorner.Row, ((NotePasteItem)pasteItem).Address.Row);
						topLeftCorner.Col = Math.Min(topLeftCorner.Col, ((NotePasteItem)pasteItem).Address.Col);
						break;
				}
			}
			return topLeftCorner;
		}

		/// <summary>
		/// Bounds every item in grid cells. The returned rectangle's Right and Bottom equal the
		/// last used column and row, not one past them, because width and height are right - left
		/// and bottom - top. An empty buffer leaves top above bottom and trips the asserts.
		/// </summary>
		Rectangle CCP_GetExtentOfPasteBuffer() {
			int top = int.MaxValue;
			int bottom = 0;
			int left = int.MaxValue;
			int right = 0;

			foreach (PasteItem pasteItem in _Project.PasteBuffer) {
				switch (pasteItem.ItemType) {
					case FlowChartObjectTypes.Block:
						BlockPasteItem blockPasteItem = pasteItem as BlockPasteItem;

						top = Math.Min(blockPasteItem.BlockAddress.Row, top);
						// A block spans Height rows in one column: a 3-row block at row 7 covers
						// rows 7 to 9.
						bottom = Math.Max(blockPasteItem.BlockAddress.Row + blockPasteItem.Height - 1, bottom);
						left = Math.Min(blockPasteItem.BlockAddress.Col, left);
						right = Math.Max(blockPasteItem.BlockAddress.Col, right);
						break;
					case FlowChartObjectTypes.Connection:
						ConnectionPasteItem connectionPasteItem = pasteItem as ConnectionPasteItem;

						// Only connectors with a route and both ends in the buffer count; other
						// connections add nothing to the extent.
						if (connectionPasteItem.RouteList == null || connectionPasteItem.RouteList.Count == 0 ||
							this._Project.PasteBuffer.HasBlock(connectionPasteItem.SourceAddress, true) == false ||
							this._Project.PasteBuffer.HasBlock(connectionPasteItem.DestAddress, true) == false) {
							break;
						}

						// Walks the route from the source, adding each point before stepping. The
						// point reached after the final step is not added.
						SegmentPoint headPoint = new SegmentPoint(false, false, connectionPasteItem.SourceAnchor, connectionPasteItem.SourceAddress);
						for (int index = 0; index < ((ConnectionPasteItem)pasteItem).RouteList.Count; index++) {
							top = Math.Min(headPoint.Address.Row, top);
							bottom = Math.Max(headPoint.Address.Row, bottom);
							left = Math.Min(headPoint.Address.Col, left);
							right = Math.Max(headPoint.Address.Col, right);

							headPoint.MoveToNextPoint(((ConnectionPasteItem)pasteItem).RouteList[index]);
						}
						break;
					case FlowChartObjectTypes.Note:
						NotePasteItem notePasteItem = (NotePasteItem)pasteItem;
						top = Math.Min(notePasteItem.Row, top);
						// A note's pixel size is converted to cells with truncation. A note at row
						// 10 with layout bottom 45 and cell height 20 reaches row 12.
						int noteBottomRow = notePasteItem.Row + (int)(notePasteItem.LayoutRect.Bottom / DrawingMetrics.CellSize.Height);
						bottom = Math.Max(noteBottomRow, bottom);
						left = Math.Min(notePasteItem.Col, left);
						int noteRightCol = notePasteItem.Col + (int)(notePasteItem.LayoutRect.Right / DrawingMetrics.CellSize.Width);
						right = Math.Max(noteRightCol, right);
						break;
				}
			}

			Debug.Assert(top >= 0, "top >= 0");
			Debug.Assert(bottom >= top, "bottom >= top");
			Debug.Assert(left >= 0, "left = 0");
			Debug.Assert(right >= left, "right >= left");

			return new Rectangle(left, top, right - left, bottom - top);
		}

		#endregion
	}
}
