/*
 * Implements cut, copy and paste of flowchart blocks, connections and notes through the project's
 * paste buffer. Cut and copy serialize the current selection into the buffer first, then check for
 * permanent blocks; cut also deletes the selection. Paste validates the whole buffer against block
 * limits, grid bounds and drop or routing tests before changing anything. It then rebuilds blocks,
 * then connections and connectors, then notes, inside one recorder operation so the paste can be
 * undone as a unit. Both the success and error paths reset the buffer's paste addresses and
 * refresh the chart's cross references.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using BusinessObjects;
using AppUtilities;


namespace TELRITRO.Brarara
{
    #region === FrmFlowChartEditor ===
    internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
    {
        #region === Private Variables ===
        //Basics
        private FrmFlowChartEditor _FCE;
        private FCE_Draw _Draw;
        /// <summary>
        /// Selection state; on an offset paste its BlockAddresses is refilled with the pasted
        /// blocks' new addresses before the host is called.
        /// </summary>
        private Selections _Selection;

        private FlowChart _PreSelectedObjecChart = null;
        private List<List<Segment>> linesList;
        private List<Segment> lineSegmentsList;
        #endregion

        #region === IMenu Handlers ===
        private void CCP_Cut()
        {
            // The selection is serialized before the permanent-block check, so the paste buffer is
            // filled even when the cut then stops with an error.
            CCP_SerializeSelection();

            // On a false result the cut ends here, before any block is deleted and without the
            // cross-reference update.
            if (!Selection_RemovePermanentBlocks(EditOpTypes.Cut, FlowChart_Resources.Error_Cut_SelectionHasPermanentBlock))
                return;

            // Deletion is recorded as a Cut edit; the buffer already holds the removed items for a
            // later paste.
            Selection_Delete(EditOpTypes.Cut, true, true, true);
            _Flowchart.UpdateXRef();
        }

        private void CCP_Copy()
        {
            CCP_SerializeSelection();

            // Copy leaves the chart unchanged apart from the permanent-block handling; an early
            // return skips the cross-reference update.
            if (!Selection_RemovePermanentBlocks(EditOpTypes.Copy, FlowChart_Resources.Error_Copy_SelectionHasPermanentBlock))
                return;
            _Flowchart.UpdateXRef();
        }

        //Routine to Paste Blocks, Connections and Notes from a PasteBuffer.
        private bool CCP_Paste()
        {
            App.TraceEditEvent(TraceEventType.Verbose, EditEventID.PasteEvent, string.Format("CCP_Paste in flowchart '{0}'!", this._Flowchart.Name));
            App.IndentEditEventsTrace();

            // Collects every validation message; any text in it sends control to ErrorExit, where
            // it is shown to the user.
            StringBuilder errMsg = new StringBuilder();
            SortedList<int, InCellRouteAround> InCellRouteAroundByCol = new SortedList<int, InCellRouteAround>();
            Rectangle rect = CCP_GetExtentOfPasteBuffer();
            BlockAddress BufferTopLeftBlockCell = CCP_GetTopLeftPasteCorner();

            // Counts the Block items in the buffer, so the limit checks below compare existing
            // blocks plus pasted blocks against the product maximums.
            int numOfNotes = 0;
            foreach (PasteItem item in _Project.PasteBuffer)
                if (item.ItemType == FlowChartObjectTypes.Block)
                    numOfNotes++;

            // The project limit is tested first; when it is exceeded the per-chart limit is not
            // also reported.
            if ((_Project.BlockCount + numOfNotes) > App.Product.MaxBlocksPerProject)
            {
                errMsg.AppendFormat(FlowChart_Resources.Error_BlockCountExceeded_Project, App.Product.MaxBlocksPerProject);
            }
            else if ((_Flowchart.BlockCount + numOfNotes) > App.Product.MaxBlocksPerChart)
            {
                errMsg.AppendFormat(FlowChart_Resources.Error_BlockCountExceeded_Flowchart, App.Product.MaxBlocksPerChart);
            }
            if (errMsg.Length > 0)
                goto ErrorExit;

            // Calculate the offset to be applied to each selection and test for validity
            BlockAddress Offset = new BlockAddress(this._Mouse.Row - BufferTopLeftBlockCell.Row,
                                                    this._Mouse.Col - BufferTopLeftBlockCell.Col);
            foreach (PasteItem item in _Project.PasteBuffer)
            {
                BlockPasteItem blockItem = item as BlockPasteItem;
                if (blockItem == null)
                    continue;

                // Each block's paste address is its buffered address shifted by the mouse offset.
                // Example: mouse at row 5, col 3 and buffer top-left at row 2, col 1 give offset
                // (3, 2), so a block buffered at (4, 1) lands at (7, 3).
                blockItem.BlockPasteAddress = new BlockAddress(blockItem.BlockAddress.Row + Offset.Row,
                                                                blockItem.BlockAddress.Col + Offset.Col);
                // A companion inside the buffer moves with the same offset; a companion outside it
                // keeps its original address.
                if (_Project.PasteBuffer.HasBlock(blockItem.CompanionBlockAddress, false))
                    blockItem.CompanionBlockPasteAddress = new BlockAddress(blockItem.CompanionBlockAddress.Row + Offset.Row,
                                                                             blockItem.CompanionBlockAddress.Col + Offset.Col);
                else
                    blockItem.CompanionBlockPasteAddress = new BlockAddress(blockItem.CompanionBlockAddress);
            }

            // The buffer extent shifted by the offset must stay within row 0 to MaxNumberRows - 1
            // and column 0 to NumberOfCols - 1, or the whole paste is refused.
            if (Offset.Row + rect.Top < 0 || Offset.Row + rect.Bottom > App.Product.MaxNumberRows - 1
                || Offset.Col + rect.Left < 0 || Offset.Col + rect.Right > FlowChartContainer.NumberOfCols - 1)
            {
                errMsg.AppendFormat(FlowChart_Resources.CCP_CantMoveReason5);
                errMsg.Append(Environment.NewLine);
            }
            if (errMsg.Length > 0)
                goto ErrorExit;

            // Test all the blocks and connections
            foreach (PasteItem item in _Project.PasteBuffer)
            {
                // Each block must be droppable and each connection routable at its new place;
                // notes are not tested here. All messages are gathered before the single error
                // check.
                switch (item.ItemType)
                {
                    case FlowChartObjectTypes.Block:
                        CCP_TestBlockDropability(EditOpTypes.Paste, (BlockPasteItem)item, null, errMsg);
                        break;
                    case FlowChartObjectTypes.Connection:
                        CCP_TestForConnectorRoutability(EditOpTypes.Paste, (ConnectionPasteItem)item, errMsg);
                        break;
                }
            }
            if (errMsg.Length > 0)
                goto ErrorExit;

            // The move is a "go"...so move the data
            int blockCount, noteCount, connectionCount;
            string action;
            _Project.PasteBuffer.PasteItemsCount(out blockCount, out noteCount, out connectionCount);
            // Picks the undo label from the buffer counts: one block, several blocks, exactly one
            // connection, several connections, or a mixed selection.
            if (blockCount == 1 && connectionCount == 0)
                action = FlowChart_Resources.UnDo_Item_Block;
            else if (blockCount > 1 && connectionCount == 0)
                action = FlowChart_Resources.UnDo_Item_Blocks;
            else if (blockCount == 0 && connectionCount == 1)
                action = FlowChart_Resources.UnDo_Item_Note;
            else if (blockCount == 0 && connectionCount > 1)
                action = FlowChart_Resources.UnDo_Item_Notes;
            else
                action = FlowChart_Resources.UnDo_Item_Selection;

            // Everything recorded from here to Stop forms one undoable paste operation; the error
            // paths all exit before this point.
            _Recorder.Start(RecorderOperationTypes.Paste, action);

            foreach (PasteItem item in _Project.PasteBuffer)
            {
                BlockPasteItem BlockItem = item as BlockPasteItem;
                if (BlockItem == null)
                    continue;


                // If the Block is paste outside of the existing chart, grow the chart.
                Cell cell = _Cells.GetCell(BlockItem.BlockPasteAddress);
                if (cell == null)
                    throw new Exception("FrmFlowChartEditor.CCP_Paste:  Internal Error - Tried to expand flowchart beyond product limits.");
                // A block placed in the last two rows grows the grid by two rows, capped at
                // MaxNumberRows, so there is room below it.
                if (BlockItem.BlockPasteAddress.Row >= FlowChartContainer.NumberOfRows - 2)
                {
                    if (!_Cells.ExpandArray(Math.Min(FlowChartContainer.NumberOfRows + 2, App.Product.MaxNumberRows), FlowChartContainer.NumberOfCols))
                        throw new Exception("FrmFlowChartEditor.CCP_Paste: Internal Error - Tried to expand flowchart beyond product limits.");
                }

                // Need to create a new Block and stuff it with the information
                // retrieved from the ContentBuilder.
                BlockBase block = this.Product_CreateBlock(BlockItem.BlockType);
                // A temporary ID is assigned before the buffered data is restored into the new
                // block.
                block.DAL_ID = _Flowchart.NextTempBlockID();
                BlockItem.RestoreBlock(block);

                BlockAddress newBlockPasteAddress = BlockItem.BlockPasteAddress;
                block.UpdateBlockText();

                _Flowchart.AddBlock(block, true);

                // The top cell of the block's column becomes the root cell holding the block.
                _Cells[BlockItem.BlockPasteAddress].Block = block;
                _Cells[BlockItem.BlockPasteAddress].IsRootCell = true;

                // A block taller than one row also owns the cells below its root; each is created
                // if missing, points at the same block and refers back to the root cell.
                if (block.Height > 1)
                {
                    for (int row = 1; row < block.Height; row++)
                    {
                        if (_Cells[BlockItem.BlockPasteAddress.Row + row, newBlockPasteAddress.Col] == null) _Cells[BlockItem.BlockPasteAddress.Row + row, newBlockPasteAddress.Col] = new Cell(BlockItem.BlockPasteAddress.Row + row, newBlockPasteAddress.Col);
                        _Cells[BlockItem.BlockPasteAddress.Row + row, newBlockPasteAddress.Col].Block = block;
                        _Cells[BlockItem.BlockPasteAddress.Row + row, newBlockPasteAddress.Col].RootCell = _Cells[BlockItem.BlockPasteAddress];
                        _Cells[BlockItem.BlockPasteAddress.Row + row, newBlockPasteAddress.Col].IsRootCell = false;
                    }
                }
                Layout_CellText(_Cells[BlockItem.BlockPasteAddress]);
                _Recorder.RecordBlockStep(RecorderStepActions.Create, block);
            }

            // Connections are handled after all blocks exist, because their source and destination
            // blocks are looked up through the cells at the new paste addresses.
            foreach (PasteItem item in _Project.PasteBuffer)
            {
                ConnectionPasteItem connItem = item as ConnectionPasteItem;
                if (connItem == null)
                    continue;

                // Update Connection Data
                BlockPasteItem bpItem = _Project.PasteBuffer.FindBlockItem(connItem.SourceAddress, false);
                Debug.Assert(bpItem != null, "sourceBPI != null");
                BlockBase sourceBlock = _Cells[bpItem.BlockPasteAddress].Block;

                // Passing true looks the destination up among companion addresses; a match means
                // the destination was pasted too.
                BlockPasteItem companionBPI = _Project.PasteBuffer.FindBlockItem(connItem.DestAddress, true);
                BlockBase destBlock;
                Anchors destAnchor = connItem.DestAnchor;

                if (companionBPI != null)
                {
                    destBlock = _Cells[companionBPI.BlockPasteAddress].Block;
                    destAnchor = connItem.DestAnchor;
                }
                else
                {
                    destBlock = null;
                    destAnchor = Anchors.None;
                    // When the destination was not pasted, the connection stays open with no
                    // anchor, unless the config keeps connections with connectors and the buffer
                    // came from this same chart; then it reconnects to the block still at the
                    // original destination address.
                    if (!App.Config_DeleteConnectionWithConnector && _Project.PasteBuffer.SourceFlowchart == this.FlowChart)
                    {
                        destBlock = _Cells[connItem.DestAddress].Block;
                    }
                }

                sourceBlock.UpdateConnection(connItem.ConnectionType, destBlock, connItem.SourceAnchor, destAnchor);
                Connection sourceConnection = sourceBlock.FindConnection(connItem.ConnectionType);
                Debug.Assert(sourceConnection != null, "sourceConnection != null");
                _Recorder.RecordConnectionStep(RecorderStepActions.Create, sourceBlock, sourceConnection);

                // Update Connector Data (if required)
                if (companionBPI != null && connItem.RouteList != null)
                {
                    _InProcessLine = new List<Segment>();

                    // The start row depends on the anchor: a bottom anchor starts at the block's
                    // last row, others at its middle. Example: height 3 gives row offset 2 for
                    // bottom, 1 otherwise.
                    int companionRowOffset = connItem.SourceAnchor == Anchors.BottomCenter ? sourceBlock.Height - 1 : (sourceBlock.Height - 1) / 2;

                    _InProcessSegmentStart.Address = new BlockAddress(bpItem.BlockPasteAddress.Row + companionRowOffset, bpItem.BlockPasteAddress.Col);
                    _InProcessSegmentStart.Anchor = connItem.SourceAnchor;
                    _InProcessSegmentStart.Origin = true;

                    // Replays the stored route one step per direction through the in-process line,
                    // rebuilding the connector from the new source position.
                    foreach (Directions direction in connItem.RouteList)
                    {
                        _Direction = direction;
                        IPL_ExtendbyOne(false, false, false, false, false);
                        Debug.Assert(!_IPLError, "!_IPLError");
                    }

                    if (connItem.LineType == LineTypes.Dashed)
                    {
                        // The connector just built is taken as the one at LastConnectorID, so its
                        // segments get the dashed style of the copied line.
                        foreach (Segment segment in _FCEConnectors[_FCEConnectors.LastConnectorID])
                        {
                            segment.Type = LineTypes.Dashed;
                        }
                    }
                    _Recorder.RecordConnectorStep(RecorderStepActions.Create, _FCEConnectors.LastConnectorID, false);
                }
            }

            foreach (PasteItem item in _Project.PasteBuffer)
            {
                NotePasteItem noteItem = item as NotePasteItem;
                if (noteItem == null)
                    continue;

                // Notes are recreated as new objects: DAL_ID -1 and ChangesMade mark them as not
                // yet saved, and each gets a fresh ID from the chart.
                Note note = new Note();

                // The note address uses the same offset as the blocks, so notes keep their place
                // relative to the pasted blocks.
                note.Address = new BlockAddress(noteItem.Address.Row + Offset.Row,
                                                noteItem.Address.Col + Offset.Col);

                note.ChangesMade = true;
                note.DAL_ID = -1;
                note.Border = noteItem.Border;
                note.NoteAlignment = noteItem.NoteAlignment;
                note.Font = noteItem.Font;
                note.Text = noteItem.Text;
                note.LayoutRect = noteItem.LayoutRect;

                note.ID = _Flowchart.NextNoteID();
                _Flowchart.Notes.Add(note.ID, note);

                Cell cell = _Cells.GetCell(note.Address);
                if (cell == null)
                {
                    throw new Exception("FrmFlowChartEditor.CCP_Paste:  Internal Error - Tried to expand flowchart beyond product limits.");
                }
                // The note is registered both in the chart's note list and in its cell, keyed by
                // the same ID.
                cell.Notes.Add(note.ID, Layout_Note(note));
                _Recorder.RecordNoteStep(RecorderStepActions.Create, note.ID, note);
            }

            // For an offset paste the pasted blocks are briefly selected so the host can edit
            // their offset data; the flag and the selection are reset afterwards.
            if (this._PastingWithOffset)                                                   // This is an offset paste, as opposed to a paste or replace paste
            {
                Selection_Clear();
                foreach (PasteItem item in _Project.PasteBuffer)
                {
                    BlockPasteItem BlockItem = item as BlockPasteItem;
                    if (BlockItem == null)
                        continue;

                    this._Selection.BlockAddresses.Add(BlockItem.BlockPasteAddress);
                }
                this._Host.EditDataOffsetItems();
                this._PastingWithOffset = false;
                Selection_Clear();
            }

            // Paste addresses are cleared on both paths so the next paste computes them again from
            // a new mouse position.
            _Project.PasteBuffer.ResetPasteAddresses();
            _Recorder.Stop();
            // Corner and hop-over state is reset before the full redraw, since pasted connectors
            // may cross existing lines.
            ResetCornersAndHopOvers();
            this.Invalidate(RedrawModes.All);                                                 // Invalidate
            EditMenuItemEnable(false, EditMenuItems.Cut | EditMenuItems.Copy);
            _Host.Status = FlowChart_Resources.Status_PasteComplete;

            ValidateFlowchartEditorState(_Errors);

            App.UnIndentEditEventsTrace();

            _Flowchart.UpdateXRef();
            return true;

        ErrorExit:
            _Project.PasteBuffer.ResetPasteAddresses();
            // Trims the length of one newline from the end of the collected messages before they
            // are shown.
            errMsg.Length -= Environment.NewLine.Length;


            MessageBox.Show(FlowChart_Resources.CCP_CantPasteHeader + Environment.NewLine + errMsg.ToString(),
                            FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            // Resets the in-process line, grid mode and cursor so the editor returns to plain
            // drawing after a refused paste.
            _InProcessSegmentStart = new SegmentPoint();
            // No segment in progress, as every other reset of the in-process line sets it.
            _InProcessSegmentStart.Anchor = Anchors.None;
            _InProcessLine = new List<Segment>();
            _GridMode = GridModes.Drawing;
            _CursorType = CursorTypes.Default;
            Cursor = Cursors.Default;

            ValidateFlowchartEditorState(_Errors);

            App.UnIndentEditEventsTrace();

            _Flowchart.UpdateXRef();
            return false;
        }
        #endregion
    }
    #endregion
}
