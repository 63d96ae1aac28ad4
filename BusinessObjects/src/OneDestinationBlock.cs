namespace BusinessObjects
{
    using AppUtilities;
    using System;
    using System.Diagnostics;

    /// <summary>
    /// A block with exactly one outgoing connection, always held in slot 0 and typed OUT.
    /// </summary>
    public abstract class OneDestinationBlock : BlockBase
    {
        /// <summary>
        /// Compile this block to byte code
        /// </summary>
        /// <param name="easyTracBlockInfo"></param>
        /// <returns>true if compile OK</returns>
        public override bool Compile(EasyTracBlockInfo easyTracBlockInfo)
        {
            // Just pass to base class
            return base.Compile(easyTracBlockInfo);
        }

        /// <summary>
        /// Returns true if block finished compile with no errors, false otherwise.
        /// </summary>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        protected override bool FinishCompile(int startIndex)
        {
            // Only a missing destination sets this.
            bool errors = false;
            // ---------------------------------------
            // Hex, bin, PCODE items are recorded here
            //
            // NOTE: For most blocks (not the Entry block for example) we record the hex for the Block here in FinishCompile
            //       so here we want to add on the hex for the destination anchor of that Block.  For the Entry block we must
            //       record the destination anchor, so there we override and call the base class (but don't record anything
            //       from the Block itself).
            //
            if (Connections[0].DestBlock != null)
            {
                // The destination is encoded as two bytes, row then column, each cast to byte, so
                // a row or column above 255 loses its high bits.
                FlowChart.CompiledOutput.Add((byte)Connections[0].DestBlock.Row);
                FlowChart.CompiledOutput.Add((byte)Connections[0].DestBlock.Col);
            }
            else
            {
                // Add error msg!
                FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg,
                                             CompileMessageTable.MsgLevels.Error,
                                             FlowChart_Resources.CompileError_MissingDestination,
                                             this);
                // A placeholder pair still fills the two destination bytes, so the output keeps
                // the same length as a linked block and later offsets stay aligned.
                FlowChart.CompiledOutput.Add(0x55);
                FlowChart.CompiledOutput.Add(0xAA);
                errors = true;
            }
            // The base class runs on every path, including the error path, so its part of the
            // output is always recorded after the destination bytes.
            base.FinishCompile(startIndex);
            return !errors;
        }

        /// <summary>
        /// Finishes unpack of Hand/Auto block from binary format
        /// </summary>
        public override Boolean FinishUnCompile(CompileBuffer uploadBuffer, int blockLength, byte[] destinations)
        {
            // Set up destinations.  Slot 0 is block destination, slot 1 is "HAND" destination, 
            // slot 2 is "AUTO" destination, slot 3 is "STEP" destination
            destinations[0] = uploadBuffer.GetByte();
            // Only two bytes are read from the upload buffer, matching the two written in
            // FinishCompile; the remaining slots are set to 0xff because this block has no other
            // exits.
            destinations[1] = uploadBuffer.GetByte();
            destinations[2] = 0xff;
            destinations[3] = 0xff;

            // Fall through to BlockBase's FinishUnCompile
            return base.FinishUnCompile(uploadBuffer, blockLength, destinations);
        }

        /// <summary>
        /// Dumps binary version for OneDestination & HAND_AUTO blocks
        /// </summary>
        /// <param name="index"></param>
        static public void DumpBin(CompileBuffer buffer, int index)
        {
            // First do common items
            DumpBin(buffer, index, 2);

            // Now do block destination
            int typeSize = buffer.ByteBuffer[index + 2];
            // The destination is taken as the last two bytes of the type-sized area after the
            // three-byte header, so a type size below 2 would read header bytes instead.
            Debug.WriteLine(string.Format("[{0,2},{1,2}]", buffer.ByteBuffer[index + 3 + typeSize - 2], buffer.ByteBuffer[index + 3 + typeSize - 1]));
        }

        // CTOR
        public OneDestinationBlock(FlowChart flowchart) : base(flowchart)
        {
            // Init connection
            _Connections.Add(new Connection());
            // New blocks leave from the right anchor; the destination stays unset until a link is
            // made.
            _Connections[0]._Type = ConnectionTypes.OUT;
            _Connections[0]._SourceAnchor = Anchors.BottomCenter;
        }
        // DUPE CTOR
        public OneDestinationBlock(BlockBase originalBlock) : base(originalBlock)
        {
            // Set out connection based on passed version
            _Connections.Add(new Connection());
            // The copy shares the original's destination block reference rather than duplicating
            // that block.
            _Connections[0]._Type = originalBlock.Connections[0]._Type;
            _Connections[0]._SourceAnchor = originalBlock.Connections[0]._SourceAnchor;
            _Connections[0]._DestAnchor = originalBlock.Connections[0]._DestAnchor;
            _Connections[0]._DestBlock = originalBlock.Connections[0]._DestBlock;
        }

        /// <summary>
        /// Dump block infor to debug window
        /// </summary>
        override public void Dump()
        {
            // Do base class then add our own
            base.Dump();
            Debug.WriteLine(string.Format("  Out Conn.   : {0}", Connections[0].ToString()));
        }
        /// <summary>
        /// IOverride object ToString method used by collections sorted by this object's address
        /// </summary>
        /// <returns></returns>
        override public string ToString()
        {
            // A deleted block shows no destination, since its link may no longer be meaningful.
            if (Deleted == true)
            {
                return string.Format("{0,-14} ({1}) {2} *** DELETED ***", App.DbgBlockNames[Type], 
                                                                          Address.ToString(), 
                                                                          GetToStringID());
            }

            // Get destination block and set string
            BlockBase destBlock = FindConnection(ConnectionTypes.OUT).DestBlock;
            // A destination of type RungEnd is marked so the debug text separates it from an
            // ordinary block address.
            string restOfString = (destBlock != null && destBlock.Type == BlockTypes.RungEnd) ? "RungEnd@" : "";

            return string.Format("{0,-14} ({1}) {2} Out->{3}{4}",
                                 App.DbgBlockNames[Type],
                                 Address.ToString(),
                                 GetToStringID(),
                                 restOfString,
                                 (destBlock == null) ? "null" : destBlock.Address.ToString());
        }
        // Update connection
        override public void UpdateConnection(ConnectionTypes ConnectionType, BlockBase DestinationBlock, Anchors SourceAnchor, Anchors DestinationAnchor)
        {
            // Only the OUT connection exists on this block, so any other type is rejected instead
            // of being ignored.
            if (ConnectionType != ConnectionTypes.OUT)
            {
                throw new Exception("OneDestinationBlock:UpdateConnection - Connection type passed is not OUT");
            }

            // Retrieve instance of out block
            Connection outC = _Connections.Find(Connections.OutConnection);
            // Source and destination anchors are replaced together with the block, and the change
            // flag is set so the edit is seen as unsaved.
            outC._DestBlock = DestinationBlock;
            outC._SourceAnchor = SourceAnchor;
            outC._DestAnchor = DestinationAnchor;

            // Flag changes made
            _ChangesMade = true;
        }

        // Update connection - destination only
        override public void UpdateConnection(ConnectionTypes ConnectionType, BlockBase DestinationBlock)
        {
            if (ConnectionType != ConnectionTypes.OUT)
            {
                throw new Exception("OneDestinationBlock:UpdateConnection - Connection type passed is not OUT");
            }


            // Clearing the destination also resets its anchor to NONE, which makes HasConnector
            // report false; setting a block leaves the anchor and the change flag as they were.
            if (DestinationBlock == null)
            {
                _Connections.Find(Connections.OutConnection).DestBlock = null;
                _Connections.Find(Connections.OutConnection).DestAnchor = Anchors.None;
            }
            else
            {
                _Connections.Find(Connections.OutConnection).DestBlock = DestinationBlock;
            }
        }

        /// <summary>
        /// Normalize connections in/out so always left->right.  Bezier curve drawing wants this otherwise it gets confused and crashes
        /// </summary>
        override public void NormalizeConnections()
        {
        }

        /// <summary>
        /// True if block has a connection (arrow) out
        /// </summary>
        public bool HasConnector { [DebuggerStepThrough] get { return _Connections.Find(Connections.OutConnection).DestAnchor != Anchors.None; } }

        /// <summary>
        /// Evaluate block against Nano Simulator
        /// </summary>
        /// <param name="simulator"></param>
        /// <returns></returns>
        public override bool Evaluate(NanoSimulator simulator)
        {
            return base.Evaluate(simulator);
        }
    }
}
