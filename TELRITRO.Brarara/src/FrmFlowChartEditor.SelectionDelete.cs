/*
 * Deletes the current selection of blocks, connectors and notes from the flowchart editor, and
 * checks that the editor's cell grid, connector table and flowchart data still agree with one
 * another. Selection_Delete checks the selection first, then records undo steps and repairs the
 * connections of surviving blocks. Only after that does it remove connectors, blocks and notes,
 * and finally clear the grid cells. It calls ValidateFlowchartEditorState on request. That method
 * runs a series of validators. Each validator reports problems by writing trace events, and it
 * counts as failed when the edit-event trace count rises while it runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Resources;

using BusinessObjects;

using AppUtilities;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// Flowchart editor.
    /// </summary>
    internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
    {
        #region Methods (40)


        // Private Methods (17) 

        /// <summary>
        /// Selection_Delete Method
        /// </summary>
        /// <param name="opType">EditOpTypes type: Delete, Move</param>
        /// <param name="recordDeletion">bool type - true: record deletion, false: don't record deletion</param>
        /// <param name="validateAfterDelete">bool type - true: validate after deletion, false: don't validate after deletion</param>
        /// <param name="notifyTnD">bool type - true: notify and deleted signal for TestData, false: don't notfiy or deleted signal for TestData</param>
        private void Selection_Delete(EditOpTypes opType, bool recordDeletion, bool validateAfterDelete, bool notifyTnD)
        {
            // The trace indent opened here is closed near the end of the method, so everything
            // traced during the delete nests under this entry.
            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.DeleteEvent, string.Format("Selection_Delete in flowchart '{0}'!", _Flowchart.Name));
            App.IndentEditEventsTrace();

            // remove permanent blocks from selection
            if (opType != EditOpTypes.Move)
            {
                // A Move also passes through this method, and moving permanent blocks is allowed,
                // so they are filtered out only for other operations. A false return aborts the
                // whole delete before anything has been changed.
                if (Selection_RemovePermanentBlocks(opType, FlowChart_Resources.Error_Delete_SelectionHasPermanentBlock) == false)
                    return;
            }

            // Check for DoLoopConnectors which cannot be partially selected for deletion
            foreach (int connectorId in _Selection.ConnectorIDs)
            {
                // Selected connector IDs that are no longer in the connector table are skipped
                // here, so this check never throws on them.
                if (_FCEConnectors.ContainsKey(connectorId) == false)
                    continue;

                FCEConnector fceConnector0 = _FCEConnectors[connectorId];

                // A DoLoop connector can only be deleted together with both of its end blocks. For
                // example, if a DoLoop runs from block A to block B and only A is selected, the
                // warning is shown and nothing at all is deleted.
                if (fceConnector0[0].Type == LineTypes.DoLoop &&
                    (_Selection.BlockAddresses.Contains(fceConnector0.StartCellAddress) == false ||
                    _Selection.BlockAddresses.Contains(fceConnector0.EndCellAddress) == false))
                {
                    MessageBox.Show(FlowChart_Resources.Error_DoLoopConnectorCannotBeDeleted,
                        FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // Add cells which should be redrawn
            RedrawCellList redrawCells = new RedrawCellList(this);
            // The redraw list is built before any deletion, while the blocks, connectors and notes
            // it refers to still exist.
            foreach (BlockAddress blockAddress in _Selection.BlockAddresses)
            {
                redrawCells.Add(blockAddress);
            }

            // Add connectors which should be redrawn
            foreach (int connectorId in _Selection.ConnectorIDs)
            {
                if (_FCEConnectors.ContainsKey(connectorId))
                    redrawCells.Add(_FCEConnectors[connectorId]);
            }

            // Add notes if any are deleted / moved
            foreach (int noteId in _Selection.NoteIDs)
            {
                redrawCells.Add(_Flowchart.Notes[noteId]);
            }

            // This flag remembers whether this call started the recorder, so that only this call
            // stops it. If a recording is already running, for example in an enclosing operation,
            // the steps below are added to that recording instead.
            bool recording = false;
            // Start recording the deletion now...

            if (recordDeletion && _Recorder.State == RecorderStates.Stopped)
            {
                // Determine the Flowchart block type to retrieve the relevant block info from the respective flowchart object collection
                if ((_Selection.BlockAddresses.Count == 1) && (_Selection.ConnectorIDs.Count == 0) && (_Selection.NoteIDs.Count == 0))                
                    _Recorder.Start(RecorderOperationTypes.Delete, FlowChart_Resources.UnDo_Item_Block);                
                else if ((_Selection.BlockAddresses.Count > 1) && (_Selection.ConnectorIDs.Count == 0) && (_Selection.NoteIDs.Count == 0))
                    _Recorder.Start(RecorderOperationTypes.Delete, FlowChart_Resources.UnDo_Item_Blocks);
                else if ((_Selection.BlockAddresses.Count == 0) && (_Selection.ConnectorIDs.Count == 1) && (_Selection.NoteIDs.Count == 0))
                    _Recorder.Start(RecorderOperationTypes.Delete, FlowChart_Resources.UnDo_Item_Connector);
                else if ((_Selection.BlockAddresses.Count == 0) && (_Selection.ConnectorIDs.Count > 1) && (_Selection.NoteIDs.Count == 0))
                    _Recorder.Start(RecorderOperationTypes.Delete, FlowChart_Resources.UnDo_Item_Connectors);
                else if ((_Selection.BlockAddresses.Count == 0) && (_Selection.ConnectorIDs.Count == 0) && (_Selection.NoteIDs.Count == 1))
                    _Recorder.Start(RecorderOperationTypes.Delete, FlowChart_Resources.UnDo_Item_Note);
                else if ((_Selection.BlockAddresses.Count == 0) && (_Selection.ConnectorIDs.Count == 0) && (_Selection.NoteIDs.Count > 1))
                    _Recorder.Start(RecorderOperationTypes.Delete, FlowChart_Resources.UnDo_Item_Notes);
		else
                    _Recorder.Start(RecorderOperationTypes.Delete, FlowChart_Resources.UnDo_Item_Selection);
                // The undo label follows the selection counts. For example, 1 block with no
                // connectors or notes gives UnDo_Item_Block, 3 connectors alone give
                // UnDo_Item_Connectors, and 2 blocks plus 1 note fall through to the generic
                // UnDo_Item_Selection.
                recording = true;
            }

            // Record the state of the connections being deleted by adding a copy of the relevant connector segments and connections to the UnDo recorder

            foreach (int connectorId in _Selection.ConnectorIDs)
            {
                // First record the connector segments 
                _Recorder.RecordConnectorStep(RecorderStepActions.Delete, connectorId, false);

                // Next record the associated connections
                FCEConnector fceConnector = _FCEConnectors[connectorId];

                // A connector can start in any cell of a block that spans several rows, so the
                // start cell is mapped to the block's root cell before the block is looked up.
                BlockAddress startCellCoordinates = _Cells[fceConnector.StartCellAddress].RootCellAddress;

                BlockBase startBlock = _Flowchart.BlockReferenceForAddress(startCellCoordinates);
                // The source connection is found by the anchor of the connector's first segment
                // point, which is the side of the block the connector leaves from.
                Connection startConn = startBlock.Connections.FindConnection(fceConnector.FirstSegmentPoint.Anchor);

                // The recorded action matches what Step2 does later: with the config option on,
                // the connection is removed along with the connector, so it is recorded as Delete;
                // otherwise it is kept and only changed.
                if ((App.Config_DeleteConnectionWithConnector))
                {
                    _Recorder.RecordConnectionStep(RecorderStepActions.Delete, startBlock, startConn);
                }
                else
                {
                    _Recorder.RecordConnectionStep(RecorderStepActions.Change, startBlock, startConn);
                }

            }

            // Step1: identify blocks which need to be fixed when deleting an intersecting flowpath 
            for (int rowCtr = 0; rowCtr < FlowChartContainer.NumberOfRows; rowCtr++)
            {
                // Every grid position is scanned, not only the selected ones, because unselected
                // blocks can have connections into selected blocks.
                for (int colCtr = 0; colCtr < FlowChartContainer.NumberOfCols; colCtr++)
                {

                    // Only root cells are processed, so a block spanning several rows is visited
                    // once.
                    if (_Cells.ContainsRootBlock(rowCtr, colCtr) == false)
                        continue;

                    BlockBase curBlock = _Cells[rowCtr, colCtr].Block;

                    if (_Selection.HasBlock(curBlock.Address))
                    {
                        // Block is selected for deletion so record connections on all *other* blocks that will be affected
                        foreach (Connection conn in curBlock.Connections)
                        {
                            // For a block that is itself being deleted, only its connections
                            // without a destination anchor are recorded here.
                            if (conn.DestAnchor == Anchors.None)
                                _Recorder.RecordConnectionStep(RecorderStepActions.Delete, curBlock, conn);
                        }

                    }
                    else
                    {
                        // Block is not selected for deletion so check if any outgoing connections to blocks selected for deletion
				        foreach (Connection conn in curBlock.Connections)
				        {
					        // For a surviving block, only connections whose destination block is
					        // in the selection are relevant, and of those only ones with no
					        // destination anchor are recorded.
					        if (conn.DestBlock != null && _Selection.HasBlock(conn.DestBlock.Address))
					        {
						        if (conn.DestAnchor == Anchors.None)
							        _Recorder.RecordConnectionStep(RecorderStepActions.Delete, curBlock, conn);										
					        }
				        }
                    }
                    	
                }

            }    

            // Step2: Check if any of the connectors are being deleted and fix the flow connection from any blocks were	    

            foreach (int connectorId in _Selection.ConnectorIDs)
            {
                // If the connector's destination block is also being deleted, the connection has
                // to be cut whatever the config option says, because otherwise it would point at a
                // deleted block.
                bool endCellSelected = _Selection.HasBlock(_FCEConnectors[connectorId].EndCellAddress);

                // The first branch cuts the link from the connector's start block. The else branch
                // keeps the destination block but drops the destination anchor, so the logical
                // link survives without a drawn connector.
                if (App.Config_DeleteConnectionWithConnector | endCellSelected) // Delete destroys the connectors connection/link with destination block
                {
                    // fix the flow from the cell which used to connect to the destination cell of the deleted connector
                    
                    BlockBase prevBlock = _Cells[_FCEConnectors[connectorId].StartCellAddress].Block;

                    // A one-destination block has a single Out connection. It is reset to no
                    // destination, the bottom-center source anchor and no destination anchor.
                    if (prevBlock is OneDestinationBlock)
                    {
                        prevBlock.UpdateConnection(ConnectionTypes.Out, null, Anchors.BottomCenter, Anchors.None);
                    }
                    else if (prevBlock is TwoDestinationBlock)
                    {
                        // A two-destination block has to work out whether the deleted connector
                        // carried its Yes or its No branch before it can clear that branch.
                        Connection yesConn = null, noConn = null, outConn = null;
						// The anchor the connector leaves from selects the source connection.
						// BottomCenter maps to the bottom source, and Right or BlockRightSide map
						// to the right-side source.
						switch (_FCEConnectors[connectorId][0].Start.Anchor)
						{
							case Anchors.BottomCenter:
								outConn = prevBlock.Connections.Find(Connections.BottomAnchor_Source);
								break;
							case Anchors.Right:
							case Anchors.BlockRightSide:
								outConn = prevBlock.Connections.Find(Connections.RightSideAnchor_Source);
								break;
						}
                        yesConn = prevBlock.Connections.Find(Connections.YesConnection);
                        noConn = prevBlock.Connections.Find(Connections.NoConnection);


                        // The type of that source connection decides which branch is cleared. For
                        // example, if the connector leaves the right side and the right-side
                        // connection is of type No, the No branch loses its destination but keeps
                        // its existing source anchor.
                        switch (outConn.Type)
                        {
                            case ConnectionTypes.Yes:
                                prevBlock.UpdateConnection(ConnectionTypes.Yes, null, yesConn.SourceAnchor, Anchors.None);
                                break;
                            case ConnectionTypes.No:
                                prevBlock.UpdateConnection(ConnectionTypes.No, null, noConn.SourceAnchor, Anchors.None);
                                break;
                        }
                    }
                }
                else
                {
                    // fix the flow from the destination cell of the deleted connector to any blocks attached from that cell

                    BlockBase nextBlock = _Cells[_FCEConnectors[connectorId][0].Start.Address].Block;

                    // This is the same start-cell block as in the first branch. Here the
                    // destination block is passed back unchanged, and only the destination anchor
                    // is set to None.
                    if (nextBlock is OneDestinationBlock)
                    {
                        Connection outConn = nextBlock.Connections.Find(Connections.OutConnection);

                        nextBlock.UpdateConnection(ConnectionTypes.Out, outConn.DestBlock, Anchors.BottomCenter, Anchors.None);
                    }
                    else if (nextBlock is TwoDestinationBlock)
                    {
                        Connection outConn = null, yesConn = null, noConn = null;
						switch (_FCEConnectors[connectorId][0].Start.Anchor)
						{
							case Anchors.BottomCenter:
								outConn = nextBlock.Connections.Find(Connections.BottomAnchor_Source);
								break;
							case Anchors.Right:
							case Anchors.BlockRightSide:
								outConn = nextBlock.Connections.Find(Connections.RightSideAnchor_Source);
								break;

						}
                        // The Yes or No connection is looked up only in the case that applies, and
                        // its destination block and source anchor are passed back unchanged.
                        switch (outConn.Type)
                        {
                            case ConnectionTypes.Yes:
                                yesConn = nextBlock.Connections.Find(Connections.YesConnection);
                                nextBlock.UpdateConnection(ConnectionTypes.Yes, yesConn.DestBlock, yesConn.SourceAnchor, Anchors.None);
                                break;
                            case ConnectionTypes.No:
                                noConn = nextBlock.Connections.Find(Connections.NoConnection);
                                nextBlock.UpdateConnection(ConnectionTypes.No, noConn.DestBlock, noConn.SourceAnchor, Anchors.None);
                                break;
                        }
                    }
                    
                }  
            }

            // Connectors are removed only after Step2, because Step2 still reads their segments
            // and end addresses from the connector table.
            foreach (int connectorId in _Selection.ConnectorIDs)
            {
                _FCEConnectors.DeleteConnector(_Cells, connectorId);
            }

            // An address whose cell no longer holds a block is skipped. The undo step is recorded
            // before DeleteBlock, while the block is still intact.
            foreach (BlockAddress blockAddress in _Selection.BlockAddresses)
            {
                if (_Cells.ContainsBlock(blockAddress))
                {
                    _Recorder.RecordBlockStep(RecorderStepActions.Delete, _Cells[blockAddress].Block);
                    BlockBase b = _Flowchart.BlockReferenceForAddress(blockAddress);
                    // The block is removed from the flowchart model, but the grid cell still
                    // references it until DeleteCellBlock runs at the end of the method.
                    _Flowchart.DeleteBlock(b);
                    _Cells[blockAddress].InsideText.Clear(); 
                    _Cells[blockAddress].OutsideText.Clear();
                    App.PaintTrace.TraceEvent(TraceEventType.Verbose, (int)PaintTraceID.PaintTrace_DeleteBlock, string.Format("Block in Cell [{0},{1}] Deleted", blockAddress.Row, blockAddress.Col));
                }
            }



            // Step3 - correct any destination blocks that have been deleted  

            for (int rowCtr = 0; rowCtr < FlowChartContainer.NumberOfRows; rowCtr++)
            {
                // After the deletions, any surviving block whose connection still points to a
                // block now marked Deleted is cut loose, so no connection is left pointing into
                // removed blocks.
                for (int colCtr = 0; colCtr < FlowChartContainer.NumberOfCols; colCtr++)
                {
                    if (!_Cells.ContainsBlock(rowCtr, colCtr))
                        continue;

                    BlockBase block = _Cells[rowCtr, colCtr].Block;

                    if (block is OneDestinationBlock)
                    {
                        Connection outConn = block.Connections.Find(Connections.OutConnection);

                        // Only a destination that is both non-null and flagged Deleted is cleared;
                        // other destinations are left alone.
                        if (outConn.DestBlock != null && outConn.DestBlock.Deleted)
                        {
                            block.UpdateConnection(ConnectionTypes.Out, null, Anchors.BottomCenter, Anchors.None);
                        }
                    }
                    else if (block is TwoDestinationBlock)
                    {
                        // Both branches of a two-destination block are checked one after the
                        // other. Each branch whose destination block is marked Deleted is set to a
                        // null destination.
                        Connection yesConn = block.Connections.Find(Connections.NoConnection);
                        Connection noConn = block.Connections.Find(Connections.YesConnection);

                        if (yesConn.DestBlock != null && yesConn.DestBlock.Deleted)
                        {
                            block.UpdateConnection(ConnectionTypes.No, null);
                        }
                        if (noConn.DestBlock != null && noConn.DestBlock.Deleted)
                        {
                            block.UpdateConnection(ConnectionTypes.Yes, null);
                        }

                    }
                }
            }

            foreach (int noteId in _Selection.NoteIDs)
            {
                // The note is fetched before DeleteNote because its Address is still needed
                // afterwards to remove it from its cell's note list.
                Note n = _Flowchart.Notes[noteId];
                _Recorder.RecordNoteStep(RecorderStepActions.Delete, noteId, n);
                _Flowchart.DeleteNote(noteId);
                _Cells[n.Address].Notes.Remove(noteId);
            }

            // The recording is stopped only after every block, connector and note step above has
            // been recorded, so the whole delete is undone as one unit.
            if (recording)
            {
                _Recorder.Stop();
            }

            // Only selected cells that still hold a block reference are cleared from the grid.
            // Redraw entries that belong to connectors or notes, and cells that are already empty,
            // are skipped.
            foreach (BlockAddress blockAddress in redrawCells)
            {
                if (!_Selection.HasBlock(blockAddress))
                    continue;
                if (_Cells.IsEmpty(blockAddress) || _Cells[blockAddress].Block == null)
                    continue;
                
                    DeleteCellBlock(blockAddress);
                    
            }

            // Connector corners and hop-overs depend on which connectors cross each other, so they
            // are recomputed after connectors have been removed.
            ResetCornersAndHopOvers();

            // The selection is replaced with an empty one, so Cut and Copy are disabled until
            // something is selected again.
            _Selection = new Selections();
            EditMenuItemEnable(false, EditMenuItems.Cut | EditMenuItems.Copy);
            Invalidate(RedrawModes.ViewPort);
            // Validation is optional. When it runs, it checks the state left after the whole
            // delete rather than any intermediate state.
            if (validateAfterDelete)
                ValidateFlowchartEditorState(_Errors);
            AppUtilities.App.UnIndentEditEventsTrace();
            
            if (_Mouse.InsideBlock && !_Selection.HasBlock(new BlockAddress(_Mouse.Row, _Mouse.Col)))
            {
                _Mouse.InsideBlock = false;
            }
        }

        /// <summary>
        /// Gets whether items are selected or not.
        /// </summary>
        /// <returns>true if items are selected, false otherwise.</returns>
        private bool Selection_ItemsSelected
        {
            // True if at least one block, connector or note is selected.
            get { return _Selection.BlockAddresses.Count > 0 || _Selection.ConnectorIDs.Count > 0 || _Selection.NoteIDs.Count > 0; }
        }

        /// <summary>
        /// Gets whether blocks are selected or not.
        /// </summary>
        /// <returns>true if blocks are selected, false otherwise.</returns>
        private bool Selection_BlocksSelected
        {
            // This can return false even when block addresses are selected, because selected cells
            // that are empty or no longer hold a block do not count.
            get
            {
                if (_Selection.BlockAddresses.Count == 0)
                    return false;

                foreach (BlockAddress blockAddress in _Selection.BlockAddresses)
                {
                    if (_Cells.IsEmpty(blockAddress))
                        continue;
                    if (_Cells[blockAddress].Block != null)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Selection_AddCellConnectors Method
        /// </summary>
        /// <param name="address">Address of the cell whose connectors are added to the selection</param>
        private void Selection_AddCellConnectors(BlockAddress address)
        {
            // Each segment passing through the cell passes its connector ID to
            // Selection_AddConnector. A null cell, or a cell with no segment list, adds nothing.
            if (_Cells[address] != null && _Cells[address].Segments != null)
            {
                for (int i = 0; i < _Cells[address].Segments.Count; i++)
                {
                    Selection_AddConnector(_Cells[address].Segments[i].ConnectorID);
                }
            }
        }

        /// <summary>
        /// Selection_RightmostCells Method
        /// </summary>
        /// <param name="minColumn">minColumn</param>
        private void Selection_RightmostCells(int minColumn)
        {
            // Selects every existing cell in columns minColumn up to the last column, across all
            // rows, together with the connectors passing through those cells. For example,
            // minColumn 3 covers columns 3 through NumberOfCols - 1.
            for (int r = 0; r < FlowChartContainer.NumberOfRows; r++)
                for (int c = minColumn; c < FlowChartContainer.NumberOfCols; c++)
                    if (_Cells[r, c] != null)
                    {
                        Selection_AddCell(_Cells[r, c].Address);
                        Selection_AddCellConnectors(_Cells[r, c].Address);
                    }
        }

        /// <summary>
        /// DeleteCellBlock Method
        /// </summary>
        /// <param name = "cellAddress">cellAddress</param>
        internal override void DeleteCellBlock(BlockAddress cellAddress)
        {
            // The loop below walks downwards from cellAddress, so it expects cellAddress to be the
            // block's top (root) cell.
            Debug.Assert(_Cells[cellAddress].Block != null);
            // For example, a block of Height 3 rooted at row 5 clears rows 5, 6 and 7 in the same
            // column. Each of those cell objects is also removed from the grid, but only when no
            // connector segments pass through it.
            if (_Cells[cellAddress].Block.Height > 1)
            {
                int blockHeight = _Cells[cellAddress].Block.Height;
                for (int i = 0; i < blockHeight; i++)
                {
                    Debug.Assert(_Cells[cellAddress.Row + i, cellAddress.Col] != null, "_Cells[Cells.Current.Row + i, Cells.Current.Col] != null");
                    _Cells[cellAddress.Row + i, cellAddress.Col].Block = null;
                    _Cells[cellAddress.Row + i, cellAddress.Col].RootCell = null;
                    // A cell that still carries connector segments has to stay, because the
                    // connectors drawn through it still need it.
                    if (_Cells[cellAddress.Row + i, cellAddress.Col].Segments.Count == 0)
                        _Cells[cellAddress.Row + i, cellAddress.Col] = null;
                }
            }
            else
                _Cells[cellAddress].Block = null;
        }

        /// <summary>
        /// SwapBlockYesNo Method
        /// </summary>
        /// <param name="cellAddress">cellAddress</param>
        internal override void SwapBlockYesNo(BlockAddress cellAddress)
        {
            Debug.Assert(_Cells[cellAddress] != null && _Cells[cellAddress].Block != null && _Cells[cellAddress].Block is TwoDestinationBlock, "_Cells[cellAddress] != null && _Cells[cellAddress].Block != null && _Cells[cellAddress].Block is TwoDestinationBlock");
            // The block's Yes and No connections are exchanged in place through its connection
            // collection.
            _Cells[cellAddress].Block.Connections.SwapYesNo();
        }

        /// <summary>
        /// SwapBlockExStart Method
        /// </summary>
        /// <param name="cellAddress">cellAddress</param>
        internal override void SwapBlockExStart(BlockAddress cellAddress)
        {
            Debug.Assert(_Cells[cellAddress] != null && _Cells[cellAddress].Block != null, "_Cells[cellAddress] != null && _Cells[cellAddress].Block != null");
        }

        /// <summary>
        /// Drag_DragOutLine Method
        /// </summary>
        private void Drag_DragOutLine()
        {
            // DrawReversibleFrame inverts the screen pixels, so drawing the same frames a second
            // time erases them. Calls to this method therefore come in pairs, one to show the
            // outline and one to hide it before the next position is drawn.
            foreach (DragObject drag in _Drag)
                ControlPaint.DrawReversibleFrame(new Rectangle(drag.Current, drag.OutLineSz), _DrawingCache.DesignerBrush.Color, FrameStyle.Thick);
        }

        /// <summary>
        /// Runs every validator and ANDs the results together. Each failure is reported through the
        /// edit-event trace rather than thrown, and the return value tells the caller whether the
        /// grid, connector table and flowchart still agree.
        /// </summary>
        private bool ValidateFlowchartEditorState(ErrorList errorList)
        {
            bool editorStateIsValid = true;

            // Validation errors collected earlier are cleared first, so only problems from this
            // run remain.
            if (App.ValidationErrors != null) App.ValidationErrors.Clear();

            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCE_Validate, string.Format("Validating FCE State for flowchart '{0}'", _Flowchart.Name));
            App.IndentEditEventsTrace();

            if (!_Cells.ValidateSize(FlowChartContainer.NumberOfRows, FlowChartContainer.NumberOfCols))
            {
                App.TraceEditEvent(TraceEventType.Verbose, EditEventID.CellsBoundsError, string.Format("FCE _Cells array does not match the expected size"));
                editorStateIsValid = false;
            }
            // The compound &= always evaluates its right-hand side, so every validator runs and
            // traces its problems even after an earlier one has failed.
            editorStateIsValid &= ValidateFlowchartBlocksAgainstCells();
            editorStateIsValid &= ValidateCellBlocksAgainstFlowchartBlocks();
            editorStateIsValid &= ValidateFCEConnectorsAgainstBlockConnections();
            editorStateIsValid &= ValidateBlockConnectionsAgainstFCEConnectors();
            editorStateIsValid &= ValidateFCEConnectorsAgainstCellsSegments();
            editorStateIsValid &= ValidateCellSegmentsAgainstFCEConnectors();
            editorStateIsValid &= ValidateUniqueFCEObjects();
            editorStateIsValid &= ValidateDuplicateConnectors();

            App.UnIndentEditEventsTrace();

            if (editorStateIsValid)
                App.TraceEditEvent(TraceEventType.Verbose, EditEventID.EditOp_FCEEditorStateValidate_Success, string.Format("FCE State Validated for flowchart '{0}'", _Flowchart.Name));
            else
                App.TraceEditEvent(TraceEventType.Verbose, EditEventID.EditOp_FCEEditorStateValidate_Success, string.Format("Invalid FCE State for flowchart '{0}'", _Flowchart.Name));

            // In debug builds an inconsistent state stops execution here, after all the problems
            // have been traced.
            Debug.Assert(editorStateIsValid == true, "editorStateIsValid == true");
            
	    // Invalid editor state indicates problem on FCE/UI level
	    // Whereas invalid flowchart indicates a problem on the data-model level
	    // Both may happen as a result of a bug, but are (except for flowchart-level checks) independent validations

            if (editorStateIsValid == false)
            {
                // When the state is invalid, the tracked key-down flags are reset to an empty bit
                // vector, so that no key is treated as still held.
                _KeyDown = new System.Collections.Specialized.BitVector32(0);
            }

            return editorStateIsValid;
        }

        /// <summary>
        /// ValidateFlowchartBlocksAgainstCells Method: Validates each flow chart block against corresponding cell
        /// </summary>
        /// <returns>true if successfully validated, false otherwise</returns>
        private bool ValidateFlowchartBlocksAgainstCells()
        {
            // The trace count before the checks is compared with the count after them. Any event
            // traced in between, including the deleted-block notice, makes the result false.
            int traceErrorCountBeforeValidation = App.EditEventsTraceCount;

            // Each flowchart block must be referenced, by the very same object, from the grid cell
            // at its own row and column. A null cell, a cell with no block and a cell holding a
            // different block are each traced separately.
            foreach (BlockBase block in _Flowchart.Blocks)
            {
                if (block.Deleted)
                {
                    App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCE_ValidateFCBlocksAgainstCells_BlockDeleted, string.Format("The block at {0} is marked as deleted.", block.Address.ToString()));
                }
                if (_Cells[block.Row, block.Col] == null)
                {
                    App.TraceEditEvent(TraceEventType.Verbose, EditEventID.CellIsNull, string.Format("The corresponding cell for the Flowchart block at {0} is null.", block.Address.ToString()));
                }
                else
                    if (_Cells[block.Row, block.Col].Block == null)
                    {
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.CellHasNullBlock, string.Format("The corresponding cell for the Flowchart block at {0} contains a null block reference.", block.Address.ToString()));
                    }
                    else
                        if (!(_Cells[block.Row, block.Col].Block == block))
                        {
                            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.CellHasWrongBlock, string.Format("The corresponding cell for the Flowchart block at {0} contains a reference to block ID-{1} at {2}.", block.Address.ToString(), _Cells[block.Row, block.Col].Block.DAL_ID, _Cells[block.Row, block.Col].Block.Address.ToString()));
                        }
            }
            return (traceErrorCountBeforeValidation == App.EditEventsTraceCount);
        }

        /// <summary>
        /// ValidateCellBlocksAgainstFlowchartBlocks Method: Validates data integrity between cell blocks and same blocks in chart's objects
        /// </summary>
        /// <returns>true if successfully validated, false otherwise</returns>
        private bool ValidateCellBlocksAgainstFlowchartBlocks()
        {
            // This is the reverse of the previous check. Every block referenced from the grid must
            // exist in the flowchart and must not be marked deleted.
            int startErrorCount = App.EditEventsTraceCount;

            for (int r = 0; r < FlowChartContainer.NumberOfRows; r++)
            {

                for (int c = 0; c < FlowChartContainer.NumberOfCols; c++)
                {
                    if (_Cells[r, c] == null)
                        continue;

                    BlockBase b = _Cells[r, c].Block;
                    if (b == null)
                        continue;

                    // The block is looked up by its own Address, so every cell of a block spanning
                    // several rows resolves to the same flowchart entry.
                    BlockBase fb = _Flowchart.BlockReferenceForAddress(b.Address);
                    if (fb == null)
                        App.EditEventsTrace.TraceEvent(TraceEventType.Verbose, (int)EditEventID.CellHasMissingBlock, string.Format("Block referenced in Cell {0} was not found in Flowchart.Blocks!", b.Address.ToString()));
                    else
                        if (fb.Deleted)
                        App.EditEventsTrace.TraceEvent(TraceEventType.Verbose, (int)EditEventID.CellBlockIsDeleted, string.Format("Block referenced in Cell {0} is marked as deleted in Flowchart.Blocks!", b.Address.ToString()));

                    // A cell that holds a block must not also have a connector segment anchored at
                    // its center. The loop stops after the first such segment, so each cell is
                    // reported at most once.
                    foreach (Segment segment in _Cells[r, c].Segments)
                        if (segment.Start.Anchor == Anchors.Center || segment.End.Anchor == Anchors.Center)
                        {
                            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCE_Cells_Error_ConnectorSegmentDetectedOnBlock, string.Format("The cell at {0}contains both a block and a center connector segment.", b.Address.ToString()));
                            break;
                        }
                }
            }

            return startErrorCount == App.EditEventsTraceCount;
        }

        /// <summary>
        /// ValidateFCEConnectorsAgainstBlockConnections Method: Validates data integrity between FCE connectors and blocks' connections
        ///	Addresses	FCEConnector	|	Block
        ///			[Start.Address]		[Start.Anchor]	|	Connections(Source[start.Anchor])
        ///			[End.Address]		[End.Anchor]	|	Connections(Destination[end.Anchor])
        ///	
        /// </summary>
        /// <returns>true if successfully validated, false otherwise</returns>
        private bool ValidateFCEConnectorsAgainstBlockConnections()
        {
            // For each connector, its ends are checked against the connections of the blocks at
            // those ends.
            int startErrorCount = App.EditEventsTraceCount;

            foreach (var item in _FCEConnectors)
            {
                FCEConnector c = item.Value;
                // The connector's start is the start of its first segment and its end is the end
                // of its last segment.
                SegmentPoint start = c[0].Start;
                SegmentPoint end = c[c.Count - 1].End;
                
                BlockBase startBlock = null;
                Cell cell = _Cells[start.Address];
                if (cell != null && cell.Block != null)
                {
                    // An end cell that belongs to a block spanning several rows is resolved
                    // through its root cell, because the flowchart looks blocks up by their root
                    // address.
                    if (cell.IsRootCell)
                        startBlock = _Flowchart.BlockReferenceForAddress(cell.Address);
                    else
                        startBlock = _Flowchart.BlockReferenceForAddress(cell.RootCell.Address);
                }

                
                BlockBase endBlock = null;
                Cell endcell = _Cells[end.Address];
                if (endcell != null && endcell.Block != null)
                {
                    if (endcell.IsRootCell)
                        endBlock = _Flowchart.BlockReferenceForAddress(endcell.Address);
                    else
                        endBlock = _Flowchart.BlockReferenceForAddress(endcell.RootCell.Address);
                }

                // If either end has no block, only the missing ends are traced and the anchor
                // checks below are skipped, since they need both blocks.
                if (startBlock == null || endBlock == null)
                {
                    if (startBlock == null)
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_NullSourceBlock,
                            string.Format("FCEConnector[{0}]: There is no source block in the first anchor's cell.", item.Key));

                    if (endBlock == null)
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_NullDestBlock,
                            string.Format("FCEConnector[{0}]: There is no destination block in the last anchor's cell.", item.Key));

                }
                else
                {
                    Connection conn = null;
                    // The start anchor selects which source connection must exist. Right and
                    // BlockRightSide map to the right side, BottomCenter and BlockBottom to the
                    // bottom, and BlockLeftSide to the left side. Any other start anchor is traced
                    // as invalid.
                    switch (start.Anchor)
                    {
                        
                        case Anchors.Right:
                        case Anchors.BlockRightSide:
                            conn = startBlock.Connections.Find(Connections.RightSideAnchor_Source);
                            if (conn == null)
                                App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_NoBlkRightSource,
                                    string.Format("FCEConnector[{0}]: Source block does not have a RightSide connection.", item.Key));
                            break;
                      case Anchors.BottomCenter:
                        case Anchors.BlockBottom:
                            conn = startBlock.Connections.Find(Connections.BottomAnchor_Source);
                            if (conn == null)
                                App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_NoBlkBottomSource,
                                    string.Format("FCEConnector[{0}]: Source block does not have a Bottom connection.", item.Key));
                            break;
                        case Anchors.BlockLeftSide:
                            conn = startBlock.Connections.Find(Connections.LeftSideAnchor_Source);
                            if (conn == null)
                                App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_NoBlkLeftSource,
                                    string.Format("FCEConnector[{0}]: Source block does not have a LeftSide connection.", item.Key));
                            break;
                        default:
                            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_InvalidSourceAnchor,
                                    string.Format("FCEConnector[{0}]: {1} is not a valid start anchor.", item.Key, start.Anchor));
                            break;
                    }
                    // If the source connection exists, its destination must be non-null, not
                    // deleted, and at the connector's end address and end anchor. The checks run
                    // in that order and stop at the first mismatch.
                    if (conn != null)
                    {
                        if (conn.DestBlock == null)
                            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_DestBlockNull, string.Format("FCEConnector[{0}]: Connection's destination block is null.", item.Key));
                        else if (conn.DestBlock.Deleted)
                            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_DestBlockDeleted, string.Format("FCEConnector[{0}]: Connection's destination block is marked as deleted.", item.Key));
                        else if (conn.DestBlock.Address != end.Address)
                            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_DestAddressMismatch, string.Format("FCEConnector[{0}]: Connection's destination address does not match connector's.", item.Key));
                        else if (conn.DestAnchor != end.Anchor)
                            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_DestAnchorMismatch, string.Format("FCEConnector[{0}]: Connection's destination anchor does not match connector's.", item.Key));
                    }

                    switch (end.Anchor)
                    {
                        case Anchors.BlockTop:
                            conn = startBlock.Connections.Find(Connections.TopAnchor_Destination);
                            if (conn == null)
                                App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_NoBlkTopDest, string.Format("FCEConnector[{0}]: Source block does not connect to the destination block's Top anchor.", item.Key));
                            break;
                        case Anchors.BlockLeftSide:
                            conn = startBlock.Connections.Find(Connections.LeftSideAnchor_Destination);
                            if (conn == null)
                                App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_NoBlkLeftDest, string.Format("FCEConnector[{0}]: Source block does not connect to the destination block's LeftSide anchor.", item.Key));
                            break;
                        default:
                            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCECon_InvalidDestAnchor,
                                    string.Format("FCEConnector[{0}]: {1} is not a valid end anchor.", item.Key, end.Anchor));
                            break;
                    }
                }

                // The connector's own Validate runs for every connector, whether or not the checks
                // above found problems.
                c.Validate();
            }
            return startErrorCount == App.EditEventsTraceCount;
        }

        /// <summary>
        /// ValidateBlockConnectionsAgainstFCEConnectors Method
        /// Validates each block's connections against correspoding FCEConnector by checking
        /// that a connection should have a matching FCEConnector
        /// 
        /// </summary>
        /// <returns>bool: true, if successfully validated, false otherwise</returns>
        private bool ValidateBlockConnectionsAgainstFCEConnectors()
        {
            // This is the reverse of the previous check. Every block connection with a destination
            // anchor must have a connector starting at the matching source point, and every
            // connection without one must have no connector there.
            int startErrorCount = App.EditEventsTraceCount;

            foreach (BlockBase block in _Flowchart.Blocks)
            {
                if (block.Deleted)
                {
                    App.TraceEditEvent(TraceEventType.Verbose, EditEventID.FCE_ValidateFCBlocksAgainstCells_BlockDeleted,
                        string.Format("The block at {0} is marked as deleted.", block.Address.ToString()));
                }

                foreach (Connection connnection in block.Connections)
                {
                    // The source row depends on the anchor. A bottom connection starts in the
                    // block's last row, and any other connection starts in its middle row. For
                    // example, a block of Height 3 at row 4 gives row 6 for bottom and row 5 for
                    // side, and Height 2 gives (2 - 1) / 2 = 0, which is row 4.
                    int blockOffsetRowIndex = 0;
                    if (connnection.SourceAnchor == Anchors.BottomCenter)
                    {
                        blockOffsetRowIndex = block.Height - 1;
                    }
                    else
                    {
                        blockOffsetRowIndex = (block.Height - 1) / 2;
                    }

                    // Get any fceconnector that starts from this READ source point
                    bool found = false;
                    // A connector matches when its first segment starts at that row, in the
                    // block's column, with the connection's source anchor. The search stops at the
                    // first match.
                    foreach (FCEConnector connector in _FCEConnectors.Values)
                    {
                        found = connector[0].Start.Row == block.Row + blockOffsetRowIndex && connector[0].Start.Col == block.Col
                            && connector[0].Start.Anchor == connnection.SourceAnchor;
                        if (found)
                        {
                            break;
                        }
                    }

                    // A connection with a destination anchor but no matching connector is traced
                    // as missing. A connection without one but with a matching connector is traced
                    // as extra.
                    if (connnection.DestAnchor != Anchors.None && !found)
                    {
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.MissingFCEConnector,
                            string.Format("No FCE connector was found that matches the {0} connection of the block at {1}!", connnection.Type.ToString(), block.Address.ToString()));
                    }
                    else if (connnection.DestAnchor == Anchors.None && found)
                    {
                        App.TraceEditEvent(TraceEventType.Verbose, EditEventID.ExtraFCEConnector,
                            string.Format("No FCE connector was found that matches the {0} connection of the block at {1}!", connnection.Type.ToString(), block.Address.ToString()));
                    }
                }
            }

            return startErrorCount == App.EditEventsTraceCount;
        }
		#endregion Methods 
    }
}
