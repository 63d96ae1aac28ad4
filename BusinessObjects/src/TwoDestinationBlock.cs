/*
 * Shared base for flowchart blocks with two exits, a yes connection and a no connection. The
 * constructors create both connections, and the UpdateConnection overloads, NormalizeConnections
 * and SwapYesNo later re-target, re-anchor or reorder them. FinishCompile appends the two
 * destinations to the flowchart's compiled output as row and column byte pairs, yes first and then
 * no. FinishUnCompile reads those four bytes back in the same order, and DumpBin prints them as
 * the last four bytes of a compiled block. Compile patches bytes that base.Compile already
 * emitted, based on which connection sits at index 0 and on which anchor.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Windows.Forms;

using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Subclasses inherit the yes and no connections, their compile layout and their editing rules;
    /// only Compile and FinishCompile add bytes for the destinations.
    /// </summary>
    public abstract class TwoDestinationBlock : BlockBase
    {
        #region "Compile"

        /// <summary>
        /// After base.Compile emits the block, output is patched only when connection 0 is a no
        /// exit on the Left anchor or a yes exit on the Right anchor. Every other layout keeps the
        /// bytes base produced. The method returns true whatever base.Compile returned.
        /// </summary>
        public override bool Compile(EasyTracBlockInfo easyTracBlockInfo)
        {
            base.Compile(easyTracBlockInfo);
            
            if ((this.Connections[0].SourceAnchor == Anchors.Left && this.Connections[0].Type == ConnectionTypes.eNo)
                || (this.Connections[0].SourceAnchor == Anchors.Right && this.Connections[0].Type == ConnectionTypes.eYes))
            {
                // The patched byte depends on Cmplr.Schema. Schemas 2, 3, 10 and 11 replace the
                // second-to-last output byte with Col + 16, and schemas 12 and 13 set the high bit
                // of the third-to-last byte. Any other schema leaves the output unchanged. The
                // offsets count back from the end of CompiledOutput, so they point into whatever
                // base.Compile appended last.
                switch (Cmplr.Schema)
                {
                    case 2:
                    case 3:
                    case 10:
                    case 11:
                        this.FlowChart.CompiledOutput[this.FlowChart.CompiledOutput.Count - 2] = (byte)(Col + 16);
                        break;
                    case 12:
                    case 13:
                        this.FlowChart.CompiledOutput[this.FlowChart.CompiledOutput.Count - 3] |= 0x80;
                        break;
                }
            }           

            return true;
        }

        /// <summary>
        /// Appends exactly four bytes after the block's other output: yes row, yes col, no row, no
        /// col. If a connection exists but has no destination block, the method logs an error and
        /// writes 0xAA 0xAA in that pair's place, which keeps the layout at four bytes, and it
        /// returns false. A connection that is missing from the collection throws instead.
        /// </summary>
        protected override bool FinishCompile(int startIndex)
        {
            bool FlowBlockError = false;

            //Compile the yes connection
            if (this.Connections.Find(Connections.YesConnection) == null)
                throw new Exception("TwoDestinationBlock.FinishCompile: Internal Error - 'Yes' connection not found");
            BlockBase destinationBlock1 = this.Connections.Find(Connections.YesConnection).DestBlock;
            if (destinationBlock1 != null)
            {
                this.FlowChart.CompiledOutput.Add((byte)destinationBlock1.Address.Row);
                this.FlowChart.CompiledOutput.Add((byte)destinationBlock1.Address.Col);
            }
            else
            {
                this.FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg,
                    CompileMessageTable.MsgLevels.Error, FlowChart_Resources.CompileError_MissingYesDestination, this);
                // Writing the placeholder pair keeps the no destination at offsets 2 and 3 of the
                // four-byte group, even when the yes destination is absent.
                this.FlowChart.CompiledOutput.Add(0xAA);
                this.FlowChart.CompiledOutput.Add(0xAA);
                FlowBlockError = true;
            }        
			
            //Compile the no connection
            if (this.Connections.Find(Connections.NoConnection)==null)
                throw new Exception("TwoDestinationBlock.FinishCompile: Internal Error - 'No' connection not found");
            BlockBase destinationBlock2 = this.Connections.Find(Connections.NoConnection).DestBlock;
            if (destinationBlock2 != null)
            {
                this.FlowChart.CompiledOutput.Add((byte)destinationBlock2.Address.Row);
                this.FlowChart.CompiledOutput.Add((byte)destinationBlock2.Address.Col);
            }
            else
            {
                this.FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg,
                    CompileMessageTable.MsgLevels.Error, FlowChart_Resources.CompileError_MissingNoDestination, this);
                this.FlowChart.CompiledOutput.Add(0xAA);
                this.FlowChart.CompiledOutput.Add(0xAA);
                FlowBlockError = true;
            }
            
            // base.FinishCompile runs only after both pairs are appended. The value returned here
            // reflects only the two destination checks, not the base call.
            base.FinishCompile(startIndex);
            return !FlowBlockError;
        }
        #endregion

        #region "Uncompile"
        /// <summary>
        /// Reads the four destination bytes in the order FinishCompile wrote them, so
        /// destinations[0..1] receive the yes row and col and destinations[2..3] the no row and
        /// col. The array needs at least four elements, and the buffer is advanced by four bytes
        /// before base.FinishUnCompile continues.
        /// </summary>
        public override bool FinishUnCompile(CompileBuffer uploadBuffer, int blockLength, byte[] destinations)
        {
            destinations[0] = uploadBuffer.GetByte();
            destinations[1] = uploadBuffer.GetByte();
            destinations[2] = uploadBuffer.GetByte();
            destinations[3] = uploadBuffer.GetByte();

            return base.FinishUnCompile(uploadBuffer, blockLength, destinations);
        }
        #endregion 

        /// <summary>
        /// The byte at index + 2 is read as a count n, and the four bytes ending at index + 3 + n -
        /// 1 are printed as two bracketed pairs. For example, index 10 and n 6 print bytes 15 and
        /// 16 and then bytes 17 and 18, which is the yes pair followed by the no pair.
        /// </summary>
        public static void DumpBin(CompileBuffer buffer, int index)
        {
            BlockBase.DumpBin(buffer, index, 4);
            int n = buffer.ByteBuffer[index + 2];
            System.Diagnostics.Debug.WriteLine(string.Format("[{0,2},{1,2}] [{2,2},{3,2}]",
                    buffer.ByteBuffer[index + 3 + n - 4], buffer.ByteBuffer[index + 3 + n - 3],
                     buffer.ByteBuffer[index + 3 + n - 2], buffer.ByteBuffer[index + 3 + n - 1]));
        }

        #region Constructors
        /// <summary>
        /// The yes connection is added first so it lands at index 0, the position
        /// ConnectionsSwapped reads as not swapped.
        /// </summary>
        public TwoDestinationBlock(FlowChart flowchart) : base(flowchart)
        {
            //Create the 'Yes' connection
            this.Connections.Add(new Connection());
            // The constructor fixes yes at index 0 on the right side and no at index 1 at the
            // bottom, the two exits the editor draws and connects.
            _Connections[0]._Type = ConnectionTypes.eYes;
            _Connections[0]._SourceAnchor = Anchors.BlockRightSide;

            //Create the 'No' connection
            this.Connections.Add(new Connection());
            _Connections[1]._Type = ConnectionTypes.eNo;
            _Connections[1]._SourceAnchor = Anchors.BottomCenter;
        }
        //Copy constructor
        public TwoDestinationBlock(BlockBase originalBlock) : base(originalBlock)
        {
            //Create the 'Yes' connection
            _Connections.Add(new Connection());
            // Copying by index keeps a swapped original swapped. The destination block is the same
            // object as in the original, not a copy of it. The original must hold at least two
            // connections.
            _Connections[0]._Type = originalBlock.Connections[0]._Type;
            _Connections[0]._SourceAnchor = originalBlock.Connections[0]._SourceAnchor;
            _Connections[0]._DestAnchor = originalBlock.Connections[0]._DestAnchor;
            _Connections[0]._DestBlock = originalBlock.Connections[0]._DestBlock;
           
            //Create the 'No' connection
            _Connections.Add(new Connection());
            _Connections[1]._Type = originalBlock.Connections[1]._Type;
            _Connections[1]._SourceAnchor = originalBlock.Connections[1]._SourceAnchor;
            _Connections[1]._DestAnchor = originalBlock.Connections[1]._DestAnchor;
            _Connections[1]._DestBlock = originalBlock.Connections[1]._DestBlock;
        }
        #endregion

        public override void Dump()
        {
            base.Dump();
            // Lookup is by type, not index, so the dump always lists yes before no, even when the
            // connections are swapped.
            Connection ConnYes = this.Connections.FindConnection(ConnectionTypes.eYes);
            Debug.WriteLine(string.Format("  Yes Conn.   : {0}", ConnYes.ToString()));
            Connection ConnNo = this.Connections.FindConnection(ConnectionTypes.eNo);
            Debug.WriteLine(string.Format("  No  Conn.   : {0}", ConnNo.ToString()));
        }
        public override string ToString()
        {
            if (this.Deleted)
            {
                return(string.Format("{0,-14} ({1}) {2} *** DELETED ***",
                    App.DbgBlockNames[this.Type], this.Address.ToString(), this.GetToStringID()));
            }
            else
            {
                // A destination of type RUNG_END gets a "RungEnd@" prefix before its address, and
                // an unconnected exit prints "null". The result reads, for example,
                // "Yes->RungEnd@" followed by the rung end's address, then " No->null".
                BlockBase yesBlock = FindConnection(ConnectionTypes.eYes).DestBlock;
                BlockBase noBlock = FindConnection(ConnectionTypes.eNo).DestBlock;
                string yesRungEnd = (yesBlock != null && yesBlock.Type == BlockTypes.RUNG_END) ? "RungEnd@" : "";
                string noRungEnd = (noBlock != null && noBlock.Type == BlockTypes.RUNG_END) ? "RungEnd@" : "";

                return string.Format("{0,-14} ({1}) {2} Yes->{3}{4} No->{5}{6}",
                    App.DbgBlockNames[this.Type], this.Address.ToString(), this.GetToStringID(),
                    yesRungEnd,
                    (yesBlock == null) ? "null" : yesBlock.Address.ToString(),
                    noRungEnd,
                    (noBlock == null) ? "null" : noBlock.Address.ToString());
            }
        }

        /// <summary>
        /// Updates either the yes or no connection in the connections collection to make a connection to the block in the destinationBlock argument. 
        /// This function does not actually ADD or REMOVE connections, it only updates the existing ones.
        /// </summary>
        /// <param name="ConnectionType">The type of connection {eYes or eNo} to update</param>
        /// <param name="DestinationBlock">The destination block to connect to. Maybe null to create an unterminated connection</param>
        /// <param name="SourceAnchor">The desired start point (on this block) of the connection</param>
        /// <param name="DestinationAnchor">The desired end point (on the other block) of the connection</param>
        public override void UpdateConnection(ConnectionTypes ConnectionType, BlockBase DestinationBlock, Anchors SourceAnchor,
            Anchors DestinationAnchor)
        {
            Connection YesConn;
            Connection NoConn;

            YesConn=_Connections.Find(Connections.YesConnection);
            NoConn = _Connections.Find(Connections.NoConnection);
            if (YesConn == null || NoConn == null)
                throw new Exception("TwoDestinationBlock.UpdateConnection - Yes or No connection not found in connection collection.");

            // Only the connection named by ConnectionType gets the new block and anchors. The
            // other connection moves only if it now shares a source anchor with the updated one.
            // For example, with yes on BlockRightSide and no on BottomCenter, moving yes to
            // BottomCenter sends no to BlockRightSide, so the two exits trade places and never
            // overlap.
            switch (ConnectionType)
            {
                case ConnectionTypes.eYes:
                    {
                        Anchors NewNoConnSourceAnchor = YesConn._SourceAnchor;
                        YesConn._DestBlock = DestinationBlock;
                        YesConn._SourceAnchor = SourceAnchor;
                        YesConn._DestAnchor = DestinationAnchor;
                        // The saved old anchor is handed to the no connection only on a clash, so
                        // a no exit already on a third anchor stays where it is.
                        if (NoConn.SourceAnchor == YesConn._SourceAnchor)
                            NoConn.SourceAnchor = NewNoConnSourceAnchor;
                        break;
                    }
                case ConnectionTypes.eNo:
                    {
                        Anchors NewYesConnSourceAnchor = NoConn._SourceAnchor;
                        NoConn._DestBlock = DestinationBlock;
                        NoConn._SourceAnchor = SourceAnchor;
                        NoConn._DestAnchor = DestinationAnchor;
                        // This mirrors the yes case: yes takes the no exit's previous anchor when
                        // the new no anchor would collide with it.
                        if (YesConn.SourceAnchor == NoConn._SourceAnchor)
                            YesConn.SourceAnchor = NewYesConnSourceAnchor;
                        break;
                    }
                default:
                    throw new Exception("TwoDestinationBlock.UpdateConnection - Connection Type passed is neither Yes or No");
            }

            // Both successful branches mark the block changed. The default branch throws before
            // reaching this line.
            _ChangesMade = true;
        }
        /// <summary>
        /// Reconnect one of the (yes or no) connections to a different block
        /// </summary>
        /// <param name="connectionType">The type of connection {eYes or eNo} to reconnect</param>
        /// <param name="destinationBlock">The block to connect the connection to, or null to disconnect it</param>
        public override void UpdateConnection(ConnectionTypes connectionType, BlockBase destinationBlock)
        {

            // Disconnecting clears the block and sets the destination anchor to None, which is the
            // value HasYesConnector and HasNoConnector test.
            if (destinationBlock == null)
            {
                Connection conn;
                switch (connectionType)
                {
                    case ConnectionTypes.eYes:
                        conn = _Connections.Find(Connections.YesConnection);
                        break;
                    case ConnectionTypes.eNo:
                        conn = _Connections.Find(Connections.NoConnection);
                        break;
                    default:
                        throw new Exception("TwoDestinationBlock:UpdateConnection - Connection type passed is not YES or NO");
                }
                conn.DestBlock = null;
                conn._DestAnchor = Anchors.None;
            }
            else
            {
                // Reconnecting changes only the destination block; the source and destination
                // anchors keep their current values. Unlike the four-argument overload, this
                // overload does not set _ChangesMade.
                switch (connectionType)
                {
                    case ConnectionTypes.eYes:
                        _Connections.Find(Connections.YesConnection).DestBlock = destinationBlock;
                        break;
                    case ConnectionTypes.eNo:
                        _Connections.Find(Connections.NoConnection).DestBlock = destinationBlock;
                        break;
                    default:
                        throw new Exception("TwoDestinationBlock:UpdateConnection - Connection type passed is not YES or NO");
                }
            }
        }

        /// <summary>
        /// Swaps the two entries whenever index 0 is not on Anchors.Left, without checking index 1.
        /// If neither connection is on Left, each call swaps again, so two calls restore the
        /// original order. After a swap, ConnectionsSwapped reports true if the no connection has
        /// moved to the front.
        /// </summary>
        public override void NormalizeConnections()
        {
            //Make the connection on the left anchor the first connection
            if (!(_Connections[0].SourceAnchor == Anchors.Left))
            {
                Connection tempConn = _Connections[0];
                _Connections[0] = _Connections[1];
                _Connections[1] = tempConn;
            }
        }

        /// <summary>
        /// Swap the two destinations in the connections collection
        /// </summary>
        public void SwapYesNo()
        {
            // The reordering itself is done by the collection; this block only records that it
            // changed.
            _Connections.SwapYesNo();
            _ChangesMade = true;
        }

        /// <summary>
        /// True whenever index 0 holds anything other than the yes type. This includes the state
        /// left by SwapYesNo and by NormalizeConnections.
        /// </summary>
        public bool ConnectionsSwapped
        {
            [DebuggerStepThrough]
            get
            {
                //Conn1 should be "Yes" and Conn2 should be "No"
                if (_Connections[0].Type == ConnectionTypes.eYes)
                    return false;
                else
                    return true;
            }
        }
        /// <summary>
        /// Returns whether or not the block's yes anchor has a wire 
        /// </summary>
        public bool HasYesConnector
        {
            [DebuggerStepThrough]
            get
            {
                // The test looks at DestAnchor, not DestBlock. A connection cleared by the
                // two-argument UpdateConnection and then reconnected through that same overload
                // has a block but an anchor of None, so it still reads as having no wire.
                if (_Connections.Find(Connections.YesConnection).DestAnchor ==  Anchors.None)
                    return false;
                else
                    return true;
            }
        }
        /// <summary>
        /// Returns whether or not the block's no anchor has a wire 
        /// </summary>
        public bool HasNoConnector
        {
            [DebuggerStepThrough]
            get
            {
                // Same rule as the yes check, applied to the no connection: the result depends
                // only on DestAnchor.
                if (_Connections.Find(Connections.NoConnection).DestAnchor == Anchors.None)
                    return false;
                else
                    return true;
            }
        }
        /// <summary>
        /// Simulation adds nothing for the two exits; the result is whatever base.Evaluate returns.
        /// </summary>
        public override bool Evaluate(NanoSimulator simulator)
        {
            return base.Evaluate(simulator);
        }

    }
}
