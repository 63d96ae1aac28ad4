using System;
using System.Collections.Generic;
using System.Text;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// FlowChart compile, verify and upload. One chart compiles to one record of the flowchart
    /// section of the project image (schema 10-13; schema 1-3 in brackets):
    /// <code>
    /// u16 length       bytes after this field up to and including the CRC (absent)
    /// name             Cmplr.FlowchartNameLength bytes (30, or 12), ASCII, NUL padded
    /// u16 chart ID     ExecutionID, low byte first (u8)
    /// u8  version
    /// u16 block count  (u8)
    /// blocks           in number order, each written by the block: u8 row, u8 col, u8 length
    ///                  of the rest, the body (first byte = block token), then the destinations
    ///                  (2 bytes row/col of Out, or 4 bytes Yes then No; 0xFF = none)
    /// u16 CRC          over the record, low byte first (CompileBuffer.AddCRC)
    /// </code>
    /// The project writes the chart count in front of the section.
    /// </summary>
    public partial class FlowChart
    {
        // ---------------- Compile ----------------

        /// <summary>
        /// Compiles the chart into CompiledOutput (a new buffer) and reports problems to the
        /// project's compile message table. Every block gets an EasyTrac entry (its status byte
        /// index, two bytes per block); with buildEasyTracMap the map is stored in
        /// Project.EzTracBlockMapList under the chart's ExecutionOrder. Task charts started by the
        /// blocks are added below execNode in the execution tree.
        /// </summary>
        /// <returns>True when the chart compiled without errors.</returns>
        public bool Compile(bool buildEasyTracMap, ChartExecutionTreeNode execNode)
        {
            _CompiledOutput = new CompileBuffer();
            bool compileOK = true;
            bool wideFields = Cmplr.Schema >= 10;

            if (BlockCount > App.Product.MaxBlocksPerChart)
            {
                _Project.CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.FlowchartMsg,
                    CompileMessageTable.MsgLevels.Error,
                    string.Format(FlowChart_Resources.CompileError_TooManyBlocksInChart, App.Product.MaxBlocksPerChart),
                    MessageChart);
                compileOK = false;
            }

            // ExStop may come before its ExStart in number order, so the started tasks are found
            // before any block compiles.
            FillStartExecutionIDs();
            UpdateIncomingConnections();

            // Header; the length is patched in at the end.
            if (wideFields)
            {
                _CompiledOutput.Add(0);
                _CompiledOutput.Add(0);
            }
            byte[] nameBytes = Encoding.ASCII.GetBytes(_Name);
            for (int i = 0; i < Cmplr.FlowchartNameLength; i++)
                _CompiledOutput.Add((i < nameBytes.Length) ? nameBytes[i] : (byte)0);
            _CompiledOutput.Add((byte)(_ExecutionID & 0xFF));
            if (wideFields)
                _CompiledOutput.Add((byte)((_ExecutionID >> 8) & 0xFF));
            _CompiledOutput.Add((byte)_Version);
            _CompiledOutput.Add((byte)(BlockCount & 0xFF));
            if (wideFields)
                _CompiledOutput.Add((byte)((BlockCount >> 8) & 0xFF));

            // Blocks
            EasyTracBlockMap easyTracMap = new EasyTracBlockMap(this);
            foreach (BlockBase block in _Blocks)
            {
                EasyTracBlockInfo easyTracInfo = new EasyTracBlockInfo(2 * block.Number);
                if (!block.EmptyExpressionIsOK && block.ExpressionStr.Length == 0)
                {
                    AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error,
                        FlowChart_Resources.CompileError_NoExpression, block);
                    compileOK = false;
                }
                else
                {
                    if (block.Number != 0 && !block.HasIncommingConnection)
                    {
                        AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Warning,
                            FlowChart_Resources.CompileWarning_OrphanBlock, block);
                    }
                    compileOK &= block.Compile(easyTracInfo);
                }
                easyTracMap.Add(block.Address, easyTracInfo);
                if (easyTracInfo.ObjectChart != null && execNode != null)
                    execNode.Add(new ChartExecutionTreeNode(easyTracInfo.ObjectChart, easyTracInfo.ObjectExecutionOrder));
            }

            // Trailer: the length, then the CRC over the whole record.
            if (wideFields)
            {
                int recordLength = _CompiledOutput.Count;
                _CompiledOutput[0] = (byte)(recordLength & 0xFF);
                _CompiledOutput[1] = (byte)((recordLength >> 8) & 0xFF);
            }
            _CompiledOutput.AddCRC(0);

            if (buildEasyTracMap)
                _Project.EzTracBlockMapList[_ExecutionOrder] = easyTracMap;
            return compileOK;
        }

        /// <summary>
        /// Marks the task execution IDs that an ExStart or ExRestart block of the project (or of
        /// this chart) starts.
        /// </summary>
        private void FillStartExecutionIDs()
        {
            _StartExecutionIDs = new bool[App.Product.MaxNumberFlowcharts];
            List<FlowChart> charts = new List<FlowChart>(_Project.FlowCharts);
            charts.AddRange(_Project.ObjectCharts);
            charts.Add(this);
            foreach (FlowChart chart in charts)
            {
                foreach (BlockBase block in chart.Blocks)
                {
                    if (block.Type != BlockTypes.ExStart && block.Type != BlockTypes.ExRestart)
                        continue;
                    short executionID = ((ExObjectExpression)block.ExpressionObj).ObjectChartExecutionID;
                    if (executionID >= 0 && executionID < _StartExecutionIDs.Length)
                        _StartExecutionIDs[executionID] = true;
                }
            }
        }

        /// <summary>The chart compile messages point at: the original of a temporary copy.</summary>
        private FlowChart MessageChart
        {
            get { return _OriginalChart ?? this; }
        }

        /// <summary>
        /// Adds a compile message about block. For a temporary copy the message names the original
        /// chart's block, so opening the message shows the real chart.
        /// </summary>
        public void AdjustBlockMessage(CompileMessageTable.MsgTypes msgType, CompileMessageTable.MsgLevels msgLevel,
                                       string msgText, BlockBase block)
        {
            BlockBase target = block;
            if (_OriginalChart != null)
                target = _OriginalChart.BlockReferenceForDalID(block.DAL_ID) ?? block;
            _Project.CompileMsgTable.AddMessage(msgType, msgLevel, msgText, target);
        }


        // ---------------- Object charts ----------------

        /// <summary>
        /// Numbers an action or test object for compiling: the Begin block 0, the other blocks next
        /// in their present order, the Return blocks last.
        /// </summary>
        public void Renumber_Action_Test()
        {
            List<BlockBase> ordered = new List<BlockBase>(_Blocks.Count);
            ordered.AddRange(_Blocks.FindAll(b => b.Type == BlockTypes.Begin));
            ordered.AddRange(_Blocks.FindAll(b => b.Type != BlockTypes.Begin && b.Type != BlockTypes.Return));
            ordered.AddRange(_Blocks.FindAll(b => b.Type == BlockTypes.Return));
            _Blocks.Clear();
            _Blocks.AddRange(ordered);
            RenumberBlocks();
        }

        /// <summary>
        /// Checks the structure of an object chart and reports to the compile message table: a
        /// Begin block at number 0 and at least one Return block; for action and test objects no
        /// Wait block, no task block, no connection back to the same or a lower block number (they
        /// run through in one call) and every exit connected; for a task chart, the number of
        /// task references must leave room in the chart table.
        /// </summary>
        /// <returns>True when no error was found.</returns>
        public bool VerifyObjectChart()
        {
            bool verifyOK = true;
            bool isTask = _Type == ChartTypes.TaskChart;

            if (_Blocks.Count == 0 || _Blocks[0].Type != BlockTypes.Begin)
            {
                _Project.CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.FlowchartMsg, CompileMessageTable.MsgLevels.Error,
                    string.Format("Object chart '{0}' does not start with a Begin block.", _Name), MessageChart);
                verifyOK = false;
            }
            if (!_Blocks.Exists(b => b.Type == BlockTypes.Return))
            {
                _Project.CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.FlowchartMsg, CompileMessageTable.MsgLevels.Error,
                    string.Format("Object chart '{0}' has no Return block.", _Name), MessageChart);
                verifyOK = false;
            }
            if (isTask && _Project.FlowCharts.Count + _Project.XRef.GetObjectReferenceCount(ChartTypes.TaskChart) > App.Product.MaxNumberFlowcharts)
            {
                _Project.CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.FlowchartMsg, CompileMessageTable.MsgLevels.Error,
                    FlowChart_Resources.CompileError_TooManyObjectReferences, MessageChart);
                verifyOK = false;
            }
            if (isTask)
                return verifyOK;

            foreach (BlockBase block in _Blocks)
            {
                if (block.Type == BlockTypes.Wait)
                {
                    AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error,
                        FlowChart_Resources.CompileError_InvalidWaitInObject, block);
                    verifyOK = false;
                }
                if (block.Type == BlockTypes.ExStart || block.Type == BlockTypes.ExRestart ||
                    block.Type == BlockTypes.ExStop || block.Type == BlockTypes.ExAbort ||
                    (block.Type == BlockTypes.ExTest && ((ExTestBlock)block).IsTaskObject()))
                {
                    AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error,
                        FlowChart_Resources.CompileError_TaskInObj, block);
                    verifyOK = false;
                }
                // A Return block ends the object; it has no destination to check.
                if (block.Type == BlockTypes.Return || block is NoDestinationBlock)
                    continue;
                foreach (Connection connection in block.Connections)
                {
                    if (connection.DestBlock == null)
                    {
                        string text = (connection.Type == ConnectionTypes.Yes) ? FlowChart_Resources.CompileError_MissingYesDestination :
                                      (connection.Type == ConnectionTypes.No) ? FlowChart_Resources.CompileError_MissingNoDestination :
                                      FlowChart_Resources.CompileError_MissingDestination;
                        AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error, text, block);
                        verifyOK = false;
                    }
                    else if (connection.DestBlock.Number <= block.Number)
                    {
                        AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error,
                            FlowChart_Resources.CompileError_InvalidLoopInObject, block);
                        verifyOK = false;
                    }
                }
            }
            return verifyOK;
        }


        // ---------------- UnCompile ----------------

        /// <summary>
        /// Reads one chart record (see the class remarks) from buffer at its ReadIndex and builds
        /// the chart from it: name, execution ID, version and the blocks with their connections.
        /// Block 0 is the Enable block (or the Begin block of a task); the other blocks are known
        /// by their first body byte. ReadIndex is left on the record's CRC, which the caller
        /// checks. Without a project the blocks are only skipped, to find where the record ends.
        /// No connectors are uploaded; the caller has the chart routed when it is opened.
        /// </summary>
        /// <returns>False for a block token that no block class compiles.</returns>
        public bool UnCompile(CompileBuffer buffer)
        {
            bool wideFields = Cmplr.Schema >= 10;
            int recordStart = buffer.ReadIndex;
            int recordLength = 0;
            if (wideFields)
                recordLength = buffer.GetUInt16();

            byte[] nameBytes = new byte[Cmplr.FlowchartNameLength];
            for (int i = 0; i < nameBytes.Length; i++)
                nameBytes[i] = buffer.GetByte();
            Name = Encoding.ASCII.GetString(nameBytes).TrimEnd('\0');
            int executionID = buffer.GetByte();
            if (wideFields)
                executionID += buffer.GetByte() << 8;
            SetExecutionID((short)executionID);
            _Version = buffer.GetByte();
            int blockCount = buffer.GetByte();
            if (wideFields)
                blockCount += buffer.GetByte() << 8;

            _Blocks.Clear();
            _Rungs.Clear();
            List<byte[]> destinations = new List<byte[]>(blockCount);
            List<bool> swapped = new List<bool>(blockCount);
            for (int blockIndex = 0; blockIndex < blockCount; blockIndex++)
            {
                int row = buffer.GetByte();
                int col = buffer.GetByte();
                int blockLength = buffer.GetByte();
                int bodyStart = buffer.ReadIndex;
                if (_Project == null)
                {
                    buffer.SetReadIndex(bodyStart + blockLength);
                    continue;
                }

                BlockBase block = CreateBlock(BlockTypeFromToken(blockIndex, buffer.PeekByte()));
                if (block == null)
                    return false;

                // A two-destination block whose Yes and No exits sit on swapped sides is marked
                // with column + 16 (schemas 2, 3, 10, 11) or with bit 7 of the row (12, 13).
                bool isSwapped = false;
                if (block is TwoDestinationBlock)
                {
                    if (Cmplr.Schema >= 12 && (row & 0x80) != 0)
                    {
                        row &= 0x7F;
                        isSwapped = true;
                    }
                    else if (Cmplr.Schema < 12 && col >= 16)
                    {
                        col -= 16;
                        isSwapped = true;
                    }
                }
                block.Row = row;
                block.Col = col;
                block.Number = blockIndex;
                block.DAL_ID = NextTempBlockID();
                _Blocks.Add(block);

                byte[] blockDestinations = new byte[4];
                if (!block.UnCompile(buffer, blockLength, blockDestinations))
                    return false;
                // The block read its expression object; its text follows.
                block.ExpressionToString();
                // The destinations are the last 2 (or 4) bytes of the block, whatever the block
                // itself read of its body.
                int destinationCount = (block is TwoDestinationBlock) ? 4 : 2;
                for (int i = 0; i < 4; i++)
                    blockDestinations[i] = (i < destinationCount) ? buffer[bodyStart + blockLength - destinationCount + i] : (byte)0xFF;
                buffer.SetReadIndex(bodyStart + blockLength);
                destinations.Add(blockDestinations);
                swapped.Add(isSwapped);
            }

            // Connect the blocks once all of them exist.
            for (int i = 0; i < _Blocks.Count; i++)
            {
                BlockBase block = _Blocks[i];
                byte[] blockDestinations = destinations[i];
                if (block is TwoDestinationBlock)
                {
                    if (swapped[i])
                        ((TwoDestinationBlock)block).SwapYesNo();
                    block.UpdateConnection(ConnectionTypes.Yes, DestinationBlock(blockDestinations[0], blockDestinations[1]));
                    block.UpdateConnection(ConnectionTypes.No, DestinationBlock(blockDestinations[2], blockDestinations[3]));
                }
                else if (block is OneDestinationBlock)
                {
                    block.UpdateConnection(ConnectionTypes.Out, DestinationBlock(blockDestinations[0], blockDestinations[1]));
                }
            }
            UpdateIncomingConnections();

            // Leave ReadIndex on the CRC.
            if (wideFields)
                buffer.SetReadIndex(recordStart + recordLength);
            _ChangesMade = true;
            return true;
        }

        /// <summary>The block at the destination bytes row, col, or null (0xFF = no destination).</summary>
        private BlockBase DestinationBlock(byte row, byte col)
        {
            if (row == 0xFF || col == 0xFF)
                return null;
            return BlockReferenceForAddress(row, col);
        }

        /// <summary>
        /// The block type of an uploaded block, from its position and first body byte (the token
        /// each block class compiles to).
        /// </summary>
        private static BlockTypes BlockTypeFromToken(int blockIndex, byte token)
        {
            if (blockIndex == 0)
            {
                if (token == Cmplr.TokenObjBeginAction || token == Cmplr.TokenObjBeginTest || token == Cmplr.TokenObjBeginTask)
                    return BlockTypes.Begin;
                return BlockTypes.Enable;
            }
            if (token >= Cmplr.TokenControl && token <= 0x5F)
                return BlockTypes.Control;
            if (token >= Cmplr.TokenDecisionBase && token <= 0xBF)
                return BlockTypes.Decision;
            switch (token)
            {
                case Cmplr.TokenObjBeginAction:
                    return BlockTypes.ExAction;
                case Cmplr.TokenObjExitAction:
                case Cmplr.TokenObjExitTestYes:
                case Cmplr.TokenObjExitTestNo:
                case Cmplr.TokenObjExitTask:
                    return BlockTypes.Return;
                case Cmplr.TokenObjBeginTest:
                case Cmplr.TokenObjTaskTest:
                    return BlockTypes.ExTest;
                case Cmplr.TokenObjTaskStop:
                    return BlockTypes.ExStop;
                case Cmplr.TokenObjTaskRestart:
                    return BlockTypes.ExRestart;
                case Cmplr.TokenObjTaskStart:
                    return BlockTypes.ExStart;
                case Cmplr.TokenObjTaskAbort:
                    return BlockTypes.ExAbort;
                case 0x70:
                case 0x71:
                case 0x72:
                case 0x73:
                case 0x74:
                case 0x75:
                    return BlockTypes.Compare;
                case Cmplr.TokenMove:
                    return BlockTypes.Move;
                case Cmplr.TokenMath:
                    return BlockTypes.Math;
                case Cmplr.TokenMessage:
                    return BlockTypes.Message;
                case Cmplr.TokenWaitMsec:
                case Cmplr.TokenWaitHMS:
                case Cmplr.TokenWaitDI:
                    return BlockTypes.Wait;
                default:
                    return BlockTypes.None;
            }
        }
    }
}
