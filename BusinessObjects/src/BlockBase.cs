using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Text;

using AppUtilities;

namespace BusinessObjects
{
    // ===================== BlockBase =====================

    /// <summary>Base Block object, contains base functionality for all non-comment blocks.</summary>
    /// 
    public abstract class BlockBase : IDisposable
    {

        // ---------------- Private data ----------------

        /// <summary> A sequentially-assigned, always unique, internal ID.</summary>
        private long _UBID;

        private BlockTypes _BlockType;              // Block type (Math, Decision, etc.)

        private bool _IncomingConnectionsAllowed;   // true if this flowchart permits incoming connections

        private int _BlockNumber;                   // block number as reflected in control block address
        private string _ExpressionStr;              // Block expression as a string
        private BlockAddress _Address;              // Block address. (Row and column)
        private int _Height;                        // Height of block in 'rows'
        private string _Comments;                   // user comments

        /// <summary>Connecting arrows.</summary>
        protected Connections _Connections;
        protected FlowChart _Flowchart;
        private Rung _Rung;
        private EasyTracBlockState _EasyTracState;  // EasyTrac state of this block
        protected bool _ChangesMade;
        private bool _Deleted;

        private Int64 _DalID;


        // -------------------------------------------------------
        // Note, there is a matching list in the CopyFrom() method
        //  along with the constructor.  Please keep all three
        //  lists synchronized.
        // -------------------------------------------------------
        private string _Title;
        /// <summary>
        /// Neither constructor sets this. Until a derived class or ExpressionObj assigns it,
        /// StringToExpression, ExpressionToString, a changing ExpressionStr assignment,
        /// OffsetDataItems, ReMapDataItems and Dispose throw NullReferenceException.
        /// </summary>
        private ExpressionBase _Expression;
        /// <summary>
        /// Starts false; neither constructor sets it and the copy constructor does not carry it
        /// over.
        /// </summary>
        private bool _HasIncommingConnection;


        // These need to be kept
        protected ErrorList _Errors;
        protected List<string> _InsideBlockOperatorList;
        protected List<string> _InsideBlockOperandList;
        protected List<string> _OutsideBlockDiList;

        // --------------------- Public data members ---------------------

        /// <summary> Project-unique ID of the block. </summary>
        public UInt32 OID ;

        /// <summary> An OID of zero indicates invalid -- OID hasn't been set.</summary>
        public const UInt32 INVALID_BLOCK_OID = 0;

        public string InsideText;
        public string OutsideText;

        public string GUID;

        public string Misc_Storage;



        // ---------------------------------- Static stuff -------------------------------------

        protected enum ToStringModes { DAL, UBID, BlkNum };

        /// <summary>
        /// Static and shared by every block, so switching it changes the identifier shown by every
        /// block's ToString.
        /// </summary>
        protected static ToStringModes ToStringIDMode = ToStringModes.BlkNum;
        private static long NextUBID = 0;


        // ---------------------------- Virtual/Abstract methods ---------------------------------

        /// <summary>Select child object of this flowchart.</summary>
        public Project Project
        {
            // Throws NullReferenceException while _Flowchart is null.
            get{ return _Flowchart.Project; }
        }


        /// <summary>Deep copy to another block object.
        /// NOTE: We do NOT copy parent objects, specifically the rung or Flowchart or Project.</summary>
        /// <returns>The new block.</returns>
        public abstract BlockBase DeepCopy();


        /// <summary>Create a connection from this block to some destination block.
        /// No checking, if there is already a connection with the same type 
        ///  it will be overwritten.</summary>
        /// <param name="ConnectionType">Connection type to be created.</param>
        /// <param name="DestinationBlock">Connection destination block.</param>
        /// <param name="SourceAnchor">Anchor on the source block.</param>
        /// <param name="DestinationAnchor">Anchor on the destination block.</param>
        public abstract void UpdateConnection(ConnectionTypes ConnectionType, BlockBase DestinationBlock,
                                              Anchors SourceAnchor, Anchors DestinationAnchor);


        /// <summary>Create a connection from this block to some destination block.
        /// No checking, if there is already a connection with the same type 
        ///  it will be overwritten.</summary>
        /// <param name="ConnectionType">Connection type to be created.</param>
        /// <param name="DestinationBlock">Connection destination block.</param>
        public abstract void UpdateConnection(ConnectionTypes ConnectionType, BlockBase DestinationBlock);


        /// <summary>
        /// Remove unused connections. Called after a block is entered on the EditBlockForm or Datagrid.
        /// </summary>
        public abstract void NormalizeConnections();


        /// <summary>
        /// Update block contents based on inputs.
        /// </summary>
        public abstract void UpdateBlockText();


        /// <summary>
        /// Update x-reference properties whenever appropriate.
        /// </summary>
        public abstract void UpdateXRef();


        /// <summary>
        /// Import contents from one project to another one.
        /// </summary>
        /// <param name="sourceProject">The source project from where data items are imported.</param>
        /// <param name="importTagNames">Whether or not tagnames are imported.</param>
        /// <param name="importMessage">List of error messages generated anywhere from data item.</param>
        public abstract void ImportDataItems(Project sourceProject, bool importTagNames, ErrorList importMessage);

        /// <summary> Compiles the block and adds block related output to the compiled output list

        /// <para>The caller must perform several operations both before and after this method call.</para>
        /// <code>
        /// Need to add error checking in the calling function to check for init block existence and other conditions
        /// Pre-requisites for calling this method.
        /// Need to add a call to this method in the calling function. Call using:
        ///     self.FlowChart.CompiledOutput.Add(block.Row);
        ///     self.FlowChart.CompiledOutput.Add(block.Col);
        ///     self.FlowChart.CompiledOutput.Add(0);  // Block length
        ///     if ( block.Compile (xxyyBlock, InitBlock, AName, ret_addr_needed, link_num, r, c, blk) == false)
        ///         return false;
        ///  ......
        ///     // Offset block length
        ///     self.FlowChart.CompiledOutput[li-1] = (byte) (self.FlowChart.CompiledOutput.Count - li);
        /// </code>
        /// </summary>
        protected virtual bool FinishCompile(int startIndex)
        {
            // The header written by Compile is Row at startIndex, Col at startIndex + 1 and a zero
            // length placeholder at startIndex + 2. The length patched in here counts only the
            // bytes after that placeholder, so this must run after every body byte is appended.
            // Example: startIndex 10 and Count 20 give index 12 and length 20 - 12 - 1 = 7,
            // covering bytes 13 to 19. The byte cast keeps only the low eight bits of a longer
            // body.
            int indexForBlockLength = startIndex + 2;

            // Offset block length
             FlowChart.CompiledOutput[indexForBlockLength] = (byte)(FlowChart.CompiledOutput.Count - indexForBlockLength - 1);

            return true;
        }

        /// <summary> Compiles a block
        /// 
        /// <para>By default simply returns true</para>
        /// <returns> Returns True if success False if not </returns>
        /// <param name="easyTracBlockInfo"> Block info packet </param>
        public virtual bool Compile(EasyTracBlockInfo easyTracBlockInfo)
        {
         // Writes the three-byte block header: row, column, and a length byte left at zero for
         // FinishCompile to patch. The caller must note CompiledOutput.Count before this call and
         // pass it to FinishCompile as startIndex, or the wrong byte gets patched. Row and column
         // are cast to byte, so only their low eight bits are kept.
         _Flowchart.CompiledOutput.Add((byte)Row);
         _Flowchart.CompiledOutput.Add((byte)Col);
         FlowChart.CompiledOutput.Add(0);  // Block length
         
            // No body is written here, so a block that adds nothing ends up with length 0 after
            // FinishCompile.
            return true;
        }

        
        /// <summary>
        /// Take the output bytes from the uploadBuffer and uses them to generate appropriate bytes
        /// in other data structures. In particular some of the data structures to be populated by this
        /// function are: _Expression, _Comments, _Title, _OperatorList, _NumEntryList, _DINameList,
        /// _Connections.
        /// </summary>
        /// <param name="uploadBuffer"> Instance of the upload buffer/structure used to pass data. </param>
        /// <param name="blockLength"> Total length of the block Output/Input from the devices. </param>
        /// <param name="destinations"> Destinations to be added to this block. </param>
        /// <returns>Returns true if filling up the data structures are successful. Else returns false. </returns>
        public virtual bool UnCompile(CompileBuffer uploadBuffer, int blockLength, byte[] destinations)
        {
            // The base reads nothing from the buffer and reports success; a block type that
            // carries uploaded data has to override this.
            return true;
        }

        /// <summary>
        /// Take strings stored in this (uploaded) block, create actual DI's and timers, and create the 
        /// actual expression. Also figure out the appropriate _Deleted flag.
        /// </summary>
        /// <param name="uploadBuffer"> Instance of the upload buffer/structure used to pass data. </param>
        /// <param name="blockLength"> Total length of the block Output/Input from the devices. </param>
        /// <param name="destinations"> Destinations to be added to this block. </param>
        /// <returns>Returns true if filling up the data structures are successful. Else returns false. </returns>
        public virtual bool FinishUnCompile(CompileBuffer uploadBuffer, int blockLength, byte[] destinations)
        {
            // The base creates no data items, leaves _Deleted as it is and reports success.
            return true;
        }

        
        public static void DumpBin(CompileBuffer buffer, int index, int destSize)
        {
            // The length byte counts everything after the three-byte header, including the
            // destSize destination bytes at its end, so those are left out of the printed body.
            byte bblen = buffer.ByteBuffer[index + 2]; 
            StringBuilder buf = new StringBuilder();
            buf.AppendFormat("[{0,2},{1,2}]  {2,2}  ", 
                buffer.ByteBuffer[index+0], 
                buffer.ByteBuffer[index+1], 
                bblen);

            // Prints at most 10 body bytes and pads each missing one with three spaces, so rows
            // stay in columns. If bblen is not greater than destSize, only padding is printed.
            // Example: bblen 7 and destSize 2 print the 5 bytes from index + 3 to index + 7.
            for (int i = 0; i < 10; i++)
            {
                if (i < ((int)bblen) - destSize)
                    buf.AppendFormat("{0,2:x} ", (byte)buffer.ByteBuffer[index + i + 3]);
                else
                    buf.Append("   ");
            }

            Debug.Write(buf.ToString());
        
        }




        // ------------------------------ Methods -----------------------------------------------

        /// <summary>Common constructor stuff - initialize order dependent globals and common block values.
        /// This method is called by both constructors.</summary>
        private void CommonCtor () {

            // NextUBID is static and shared by every block, so the first block built gets UBID 0.
            // Both constructors call this, so a block made by the copy constructor gets a new UBID
            // rather than the source's.
            this._UBID = NextUBID++;

            _Errors = new ErrorList();
            _Connections = new Connections();
            _ChangesMade = false;
            _Deleted = false;
            _EasyTracState = new EasyTracBlockState();
            _InsideBlockOperandList = new List<string>();
            _InsideBlockOperatorList = new List<string>();
            _OutsideBlockDiList = new List<string>();
    
        }


        /////////////////////////////////////////////////////////////////////////////
        /// <summary>Construcor.  Create a block from scratch (as from FlowChart.AddBlock())</summary>
        /// <param name="flowchart">Block's container.</param>
        public BlockBase(FlowChart flowchart) 
        {
           
            CommonCtor();

            _Flowchart = flowchart;
            _BlockType = BlockTypes.Undefined;
            _BlockNumber = 0;
            _ExpressionStr = string.Empty;
            _Address = BlockAddress.None;
            _Height = 1;
            _Comments = string.Empty; 
            _IncomingConnectionsAllowed = true;

            // Be sure to update the deep copy sections too.
            _Title = string.Empty;
            _Rung = null;
        }


        /////////////////////////////////////////////////////////////////////////////
        /// <summary>Deep (recursive) Copy Constructor.  Create new/copy object(s).
        /// Note: This is NOT a MemberwiseClone()!  The copy constructor must do all the work.</summary>
        /// <param name="originalBlock">Source block to be cloned.</param>
        public BlockBase(BlockBase originalBlock) 
        {
            // CommonCtor runs first, so the copy starts with empty connections, errors and operand
            // lists and a new EasyTrac state. None of these, nor _Rung, _Expression, _Deleted,
            // _ChangesMade, DAL_ID, OID, GUID or the text fields, are taken from the original.
            CommonCtor();

            _Flowchart = originalBlock._Flowchart;
            _BlockType = originalBlock._BlockType;
            _BlockNumber = originalBlock._BlockNumber;
            _ExpressionStr = originalBlock.ExpressionStr;
            _Address = new BlockAddress(originalBlock._Address);
            _Height = originalBlock._Height;
            _Comments = originalBlock._Comments;

            // Be sure to update the default constructor above too.
            _Title = originalBlock.Title;
            _IncomingConnectionsAllowed = originalBlock._IncomingConnectionsAllowed;
        }


        /// <summary>Simple representation of block.</summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (_Deleted)
            {
                return string.Format("{0,-14} ({1}) {2} *** DELETED ***",
                    App.DbgBlockNames[_BlockType], _Address.ToString(),
                    GetToStringID());
            }

            return string.Format("{0,-14} ({1}) {2} ",
                App.DbgBlockNames[_BlockType], _Address.ToString(),
                GetToStringID());
        }

        protected string GetToStringID()
        {
            switch (ToStringIDMode)
            {
                case ToStringModes.DAL:
                    return string.Format("DALID={0,-4}",DAL_ID);
                
                case ToStringModes.UBID:
                    return string.Format("UBID={0,-4}", UBID);
                
                case ToStringModes.BlkNum:
                    return string.Format("BlkNum={0,-4}", Number);

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Utility function for debugging purposes.
        /// </summary>
        public virtual void Dump()
        {
            Debug.WriteLine(string.Format("Dump {0} block", Type.ToString()));

            Debug.WriteLine(string.Format("  UBID        : {0}", _UBID));

            Debug.WriteLine(string.Format("  Address     : {0}",
                _Address.ToString()));

            Debug.WriteLine(string.Format("  Number      : {0:d}",
                _BlockNumber));

            Debug.WriteLine(string.Format("  Height      : {0:d}",
                _Height));

            Debug.WriteLine(string.Format("  Expression  : {0}",
                _ExpressionStr));

            Debug.WriteLine(string.Format("  Comments    : {0}",
                _Comments));

            Debug.WriteLine(string.Format("  In Conn?    : {0}",
                _IncomingConnectionsAllowed.ToString()));

            Debug.WriteLine(string.Format("  Has Changes?: {0}",
                _ChangesMade.ToString()));

            Debug.WriteLine(string.Format("  Deleted?    : {0}",
                _Deleted.ToString()));

            Debug.WriteLine(string.Format("  # Operators : {0}",
                _InsideBlockOperatorList.Count));

            Debug.WriteLine(string.Format("  # Operands  : {0}",
                _InsideBlockOperandList.Count));

            Debug.WriteLine(string.Format("  # DIs       : {0}",
                _OutsideBlockDiList.Count));

            Debug.WriteLine("");
            return;
        }


        public static int CompareByAddress(BlockBase block1, BlockBase block2)
        {
            // A null sorts before any block and two nulls are equal. The signature matches
            // Comparison<BlockBase>, so it can be handed to List.Sort.
            if (block1 == null)
            {
                if (block2 == null)
                    return 0;
                else
                    return -1;
            }
            else if (block2 == null)
            {
                return 1;
            }

            // Regardless of Address, put Deleted blocks at the end
            if (block1.Deleted != block2.Deleted)
            {
                // Deleted blocks sort after all live blocks whatever their address, so a live
                // block and a deleted one never compare equal.
                return block1.Deleted ? 1 : -1;
            }

            int result = block1.Address.CompareTo(block2.Address);
            if (result == 0)
            {
                // If its the same address and the types are the same, it's the same block
                if (block1.Type == block2.Type)
                    return 0;
                // At a shared address an EndCollect block sorts ahead of the other block. Two
                // different non-EndCollect types at the same address compare equal, and List.Sort
                // is not stable, so their order afterwards is not fixed.
                if( block1.Type == BlockTypes.EndCollect ) return -1;
                if( block2.Type == BlockTypes.EndCollect ) return 1;
                return 0;
            }
            return result;
        }


        public static int CompareByNumber(BlockBase block1, BlockBase block2)
        {
            if (block1 == null)
            {
                if (block2 == null)
                    return 0;
                else
                    return -1;
            }
            else if (block2 == null)
            {
                return 1;
            }

            // The Deleted flag is not looked at here, so deleted and live blocks interleave by
            // number.
            return block1.Number.CompareTo(block2.Number);
        }


        public static int CompareByDalID(BlockBase block1, BlockBase block2)
        {
            if (block1 == null)
            {
                if (block2 == null)
                    return 0;
                else
                    return -1;
            }
            else if (block2 == null)
            {
                return 1;
            }

            // The assertion only fires in debug builds; in release builds deleted blocks are
            // compared by DAL_ID like any other.
            Debug.Assert(!block1.Deleted && !block2.Deleted, "!block1.Deleted && !block2.Deleted");
            return block1.DAL_ID.CompareTo(block2.DAL_ID);
        }


        /// <summary>Copy values from a source block.  For undo operations.</summary>
        /// <param name="sourceBlock">Block to copy from.</param>
        public void CopyFrom(BlockBase sourceBlock)
        {
            // Only number, height, comments, address and expression string are restored; type,
            // title, connections and the deleted flag keep their current values.
            _BlockNumber = sourceBlock._BlockNumber;
            _Height = sourceBlock._Height;
            _Comments = sourceBlock._Comments;
            _Address = new BlockAddress(sourceBlock._Address.Row, sourceBlock._Address.Col);

            // Assigns the field directly, so _ChangesMade is not set and _Expression is not
            // re-parsed from the restored string.
            _ExpressionStr = sourceBlock._ExpressionStr;
        }


        public void CopyConnectionsFrom(BlockBase sourceBlock)
        {
            // Existing connections are dropped first, so calling this twice does not duplicate
            // them.
            _Connections.Clear();
            foreach (Connection conn in sourceBlock._Connections)
            {
                Connection newConnection = new Connection(conn);
                if (newConnection.DestBlock != null)
                {
                    int oldNumber = newConnection.DestBlock._BlockNumber;
                    // The destination is re-pointed to the block in this block's own flowchart
                    // with the same type and address. The loop does not stop at a match, so the
                    // last match wins; with no match the connection keeps the DestBlock its copy
                    // constructor gave it.
                    foreach (BlockBase blk in _Flowchart.Blocks)
                    {
                        if (blk.Type == newConnection.DestBlock.Type &&
                            blk.Address == newConnection.DestBlock.Address)
                        {
                            newConnection.DestBlock = blk;
                        }
                    }
                }
                _Connections.Add(newConnection);
            }
         }

        /// <summary>Translate string-based expression into expression object.</summary>
        /// <returns></returns>
        public bool StringToExpression()
        {
            // Returns the parser's result; the ExpressionStr setter discards it.
            return _Expression.StringToExpression(_ExpressionStr);
        }


        /// <summary>Translate expression object into string.</summary>
        /// <returns></returns>
        public void ExpressionToString()
        {
            _ExpressionStr = _Expression.ExpressionToString();
            return;
        }

        /// <summary>
        /// Reverses the position of the Operator and operand of the relavant block
        /// For example  //A < B becomes A ; B <  Not possible to do ...
        /// </summary>
        public void SwapExStart()
        {
        }


        public virtual Connection FindConnection(ConnectionTypes connectionType)
        {
            return Connections.FindConnection(connectionType);
        }


        /// <summary>
        /// Offset this block's DataItems, if there are any.
        /// </summary>
        /// <param name="diOffsets"></param>
        public virtual void OffsetDataItems(DataItemOffsetObject dioo)
        {
            _Expression.OffsetDataItems(dioo);
            // Goes through the ExpressionStr property, so a changed string sets _ChangesMade and
            // is parsed back into _Expression.
            ExpressionStr = _Expression.ExpressionToString();
        }

        public virtual void ReMapDataItems(ParamMapping paramMap)
        {
            _Expression.ReMapDataItems(paramMap);
            // ExpressionToString assigns the field directly, so unlike OffsetDataItems this never
            // sets _ChangesMade.
            ExpressionToString();
        }


        /// <summary>
        /// Format block number in a way suitable for the WindowViewer and OutputWindow
        ///  Word processor implementations.
        /// </summary>
        /// <param name="blkNumber">Block number we want to format.</param>
        /// <returns>Formatted block number.</returns>
        public static string FormatBlockNumber(int blkNumber)
        {
            return blkNumber.ToString();
        }


        /// <summary>
        /// Read-Only property for the block's number, suitably formatted.
        /// </summary>
        public string FormattedBlockNumber
        {
            get { return FormatBlockNumber(Number); }
        }



        // ------------------------------ Properties -----------------------------------------------

        public void SetExpressionStr(string newExpressionStr)
        {
            _ExpressionStr = newExpressionStr;
        }


        /// <summary>Errors encountered during loading a block from file or dumping a block.</summary>
        public ErrorList Errors
        {
            get{ return _Errors;}
        }


        public EasyTracBlockState EasyTracState
        {
            get{ return _EasyTracState;}
            set{ _EasyTracState = value;}
        }
        

        /// <summary>Select child object of this flowchart.</summary>
        public FlowChart FlowChart
        {
            get { return _Flowchart; }
            set { _Flowchart = value; }
        }

        public Rung Rung
        {
            get { return _Rung; }
            set { _Rung = value; }
        }

        /// <summary>Block type (Math, Decision, etc.)</summary>
        public BlockTypes Type
        {
            get { return _BlockType; }
            set { 
                    // Only a real change sets _ChangesMade; assigning the same type leaves the
                    // flag as it was. Type, Number, Height, Row, Col, Title and ExpressionStr flag
                    // changes this way; the other setters do not.
                    if(! value.Equals(_BlockType) ) 
                        _ChangesMade = true;
                    _BlockType = value;
            }
        }

        /// <summary>true if this flowchart permits incoming connections.</summary>
        public bool IncomingConnectionsAllowed
        {
            get { return _IncomingConnectionsAllowed; }
            set { _IncomingConnectionsAllowed = value; }
        }
        
        
        /// <summary>Block number as reflected in control block address.</summary>
        public int Number
        {
            get{ return _BlockNumber;}
            set
            {
                if (!value.Equals(_BlockNumber))
                    _ChangesMade = true;
                _BlockNumber = value;
            }
        }
        
        
        /// <summary>Block expression as a string.</summary>
        public string ExpressionStr
        {
            get{ return _ExpressionStr;}
            set
            {
                // Equals is called on the new value, so assigning null throws
                // NullReferenceException. An unchanged string skips both the flag and the
                // re-parse, and a parse failure is not reported here.
                if (!value.Equals(_ExpressionStr))
                {
                    _ChangesMade = true;
                    _ExpressionStr = value;
                    StringToExpression();
                }
            }
        }


        /// <summary>Return actual expression object, not string.</summary>
        public ExpressionBase ExpressionObj
        {
            get{return _Expression;}
            set{_Expression = value;}
        }


        /// <summary>Block address. (Row and column).</summary>
        public BlockAddress Address
        {
            get{ return _Address;}
            // Replaces the address without setting _ChangesMade; only the Row and Col setters flag
            // address changes.
            set{ _Address = value;}
        }
        
        
        /// <summary>Height of block in 'rows'.</summary>
        public int Height
        {
            get{ return _Height;}
            set
            {
                if (! _Height.Equals(value) )
                    _ChangesMade = true;
                _Height = value;
            }
        }
        
        
        /// <summary>user comments.</summary>
        public string Comments
        {
            get{ return _Comments;}
            // Unlike Title and ExpressionStr, a comment edit does not set _ChangesMade.
            set{ _Comments = value;}
        }
        
        /// <summary>Connecting arrows.</summary>
        public Connections Connections
        {
            get{ return _Connections;}
            set{ _Connections = value;}
        }
        
        public bool ChangesMade
        {
            get{ return _ChangesMade;}
            set{ _ChangesMade = value;}
        }
        
        
        public bool Deleted
        {
            get{ return _Deleted;}
            set{ _Deleted = value;}
        }
        

        /// <summary>Operators used within this block.  Built by StringToExpression().</summary>
        public List<string> InsideBlockOperatorList
        {
            get{ return _InsideBlockOperatorList;}
        }
        
        
        /// <summary>Operands used within this block.  Built by StringToExpression().</summary>
        public List<string> InsideBlockOperandList
        {
            get{ return _InsideBlockOperandList;}
        }


        /// <summary>Data items used within this block.  Built by StringToExpression().</summary>
        public List<string> OutsideBlockDiList
        {
            get{ return _OutsideBlockDiList;}
        }


        /// <summary>The database ID of this block.</summary>
        public Int64 DAL_ID
        {
            get { return _DalID; }
            set { _DalID = value; }
        }


        /// <summary>Return block's Title String, can be null.</summary>
        public string Title
        {
            get { return _Title; }
            // Assigning null throws NullReferenceException, because Equals is called on the new
            // value; the default constructor starts Title as an empty string.
            set { if (!value.Equals(_Title))
                    _ChangesMade = true;
                  _Title = value; }
        }


        /// <summary>
        /// Gets or sets the row of a block.
        /// </summary>
        public int Row
        {
            get { return _Address.Row;}
            set { if (_Address.Row != value) _ChangesMade = true;
                _Address.Row = value;
            }
        }


        /// <summary>
        /// Gets or sets the col of a block.
        /// </summary>
        public int Col
        {
            get { return _Address.Col; }
            set
            {
                if (_Address.Col != value) _ChangesMade = true;
                _Address.Col = value;
            }
        }


        /// <summary>
        /// true if it is legal for this block to have an empty expression string.
        /// </summary>
        public bool EmptyExpressionIsOK
        {
            get
            {
                // These types may have an empty expression string; every other type needs one.
                return (Type == BlockTypes.Enable || Type == BlockTypes.Return ||
                        Type == BlockTypes.Begin || Type == BlockTypes.NoOp ||
                        Type == BlockTypes.EndCollect);
            }
        }


        /// <summary>English-readable name for this block.</summary>
        public string BlockName
        {
            get
            {
                switch (_BlockType)
                {
                    case BlockTypes.Return:
                        return FlowChart_Resources.Name_ReturnBlock;
                    case BlockTypes.Control:
                        return FlowChart_Resources.Name_ControlBlock;
                    case BlockTypes.Compare:
                        return FlowChart_Resources.Name_CompareBlock;
                    case BlockTypes.Decision:
                        return FlowChart_Resources.Name_DecisionBlock;
                    case BlockTypes.Message:
                        return FlowChart_Resources.Name_MessageBlock;
                    case BlockTypes.Enable:
                        return FlowChart_Resources.Name_EnableBlock;
                    case BlockTypes.ExAction:
                        return FlowChart_Resources.Name_ExActionBlock;
                    case BlockTypes.ExStart:
                        return FlowChart_Resources.Name_ExStartBlock;
                    case BlockTypes.ExRestart:
                        return FlowChart_Resources.Name_ExRestartBlock;
                    case BlockTypes.ExTest:
                        return FlowChart_Resources.Name_ExTestBlock;
                    case BlockTypes.ExStop:
                        return FlowChart_Resources.Name_ExStopBlock;
                    case BlockTypes.ExAbort:
                        return FlowChart_Resources.Name_ExAbortBlock;
                    case BlockTypes.Math:
                        return FlowChart_Resources.Name_MathBlock;
                    case BlockTypes.Move:
                        return FlowChart_Resources.Name_MoveBlock;
                    case BlockTypes.NoOp:
                        return FlowChart_Resources.Name_NoOpBlock;
                    case BlockTypes.Begin:
                        return FlowChart_Resources.Name_ReturnBlock;
                    case BlockTypes.EndCollect:
                        return FlowChart_Resources.Name_RungEndBlock;
                    case BlockTypes.Wait:
                        return FlowChart_Resources.Name_WaitBlock;
                }
                // Any type not listed above, including Comment and Undefined, lands here.
                throw new Exception("BlockBase.BlockName Comment block type illegal in this collection");
            }
        }

        /// <summary>
        /// String-formatted fucntion to display the Column and Row
        /// number of a block.
        /// </summary>
        public string FormatBlockAddress
        {
            get
            {
                switch (Col)
                {
                    case 0:
                        // Row is shifted by App.FirstRow and padded to two digits, so Row 3 with
                        // App.FirstRow 1 prints the column header followed by 04. Columns outside
                        // 0 to 4 give "???".
                        return String.Format("{0}{1:d2}",
                            FlowChart_Resources.Col00_Head, Row + App.FirstRow);
                    case 1:
                        return String.Format("{0}{1:d2}",
                            FlowChart_Resources.Col01_Head, Row + App.FirstRow);
                    case 2:
                        return String.Format("{0}{1:d2}",
                            FlowChart_Resources.Col02_Head, Row + App.FirstRow);
                    case 3:
                        return String.Format("{0}{1:d2}",
                            FlowChart_Resources.Col03_Head, Row + App.FirstRow);
                    case 4:
                        return String.Format("{0}{1:d2}",
                            FlowChart_Resources.Col04_Head, Row + App.FirstRow);
                    default:
                        return "???";
                }
            }
        }


        /// <summary>
        /// Whether or not this block has an incoming connection.
        /// </summary>
        public bool HasIncommingConnection
        {
            get { return _HasIncommingConnection; }
            set { _HasIncommingConnection = value; }
        }


        /// <summary>
        /// A sequentially-assigned, always unique, internal ID.
        /// Application does not allow ID reuse except via deepCopy. If IDs are
        /// not preserved during a copy, the connection structures will not be
        /// properly remapped.
        /// </summary>
        public long UBID
        {
            get { return _UBID; }
        }

       

        // ---------- DataItem-access methods -----------

        // NOTE: The wrapper function makes it look like we're the only block in charge
        //  of the DataItemSafe list.  In reality there's a list for the  whole 
        //  Project, and there are blocks specifically for serverLibraries and
        //  Scripts which also use the list.

        #region DataItem access methods

        /// <summary>Get a DataItem by its search criteria.</summary>
        /// <param name="diType">Data type of dataItem.</param>
        /// <param name="logicalIndex">Logical table Index (unique, but not specified in the
        /// data definition struct itself)</param>
        /// <returns>DataItem, or null.</returns>
        public DataItem GetDataItem(DITypes diType, int logicalIndex)
        {
            // Every lookup and import in this region passes straight to the owning project, so
            // each needs _Flowchart and its Project set, and each works on the list shared by
            // every block in that project.
            return _Flowchart.Project.GetDataItem(diType, logicalIndex);
        }


        /// <summary>Get a DataItem by name.</summary>
        /// <param name="operand">Data type and logical index of DataItem.</param>
        /// <returns>DataItem, or null.</returns>
        public DataItem GetDataItem(ExpressionOperand operand)
        {
            return _Flowchart.Project.GetDataItem(operand);
        }


        /// <summary>Get a DataItem by name.</summary>
        /// <param name="logicalID">The data type and logical index of DataItem as a single string.</param>
        /// <returns>DataItem, or null.</returns>
        public DataItem GetDataItem(string logicalID)
        {
            return _Flowchart.Project.GetDataItem(logicalID);
        }


        /// <summary>Get a DataItem by name.</summary>
        /// <param name="diType">Data type of dataItem.</param>
        /// <param name="tagName">Name of DataItem.</param>
        /// <returns>DataItem, or null.</returns>
        public DataItem GetDataItem(DITypes diType, string tagName)
        {
            return _Flowchart.Project.GetDataItem(diType, tagName);
        }
        
    
        /// <summary>
        /// Get a List of DataItems based on type and matchString
        /// </summary>
        /// <param name="type"></param>
        /// <param name="matchString"></param>
        /// <returns></returns>
        public List <DataItem> GetDataItems(DITypes type, string matchString)
        {
            return _Flowchart.Project.GetDataItems(type, matchString);
        }

        /// <summary>
        /// Get a data item view based on a possible filter and a possible sort
        /// </summary>
        /// <param name="filter">Whetere we filter on DALS, or Masters or none</param>
        /// <param name="sort">Wether or not we sort DALS: None, By Hex or By Fixed, etc.</param>
        /// <returns>A DataView for access to the underlying table of data</returns>
        public DataView GetDataItemView(string filter, string sort)
        {
            return _Flowchart.Project.GetDataItemView(filter, sort);
        }

        /// <summary>Import a DataItem by name.</summary>
        /// <param name="destTable">Destination table to hold new dataItem.</param>
        /// <param name="sourceProject">Project to import from.</param>
        /// <param name="importTagNames">True if tagnames are imported, 
        ///     or false if tagnames are forced to be empty in destTable.</param>
        /// <param name="operand">Name of dataItem being imported</param>
        /// <param name="importMessages">Errors or other messages appended to this list.</param>
        public void ImportDataItem(Project sourceProject, bool importTagNames, ExpressionOperand operand, ErrorList importMessages)
        {
            _Flowchart.Project.ImportDataItem(sourceProject, importTagNames, operand, importMessages);
        }


        /// <summary>Import a sequence of DataItems.</summary>
        /// <param name="destTable">Destination table to hold new dataItem.</param>
        /// <param name="sourceProject">Project to import from.</param>
        /// <param name="importTagNames">True if tagnames are imported, 
        ///     or false if tagnames are forced to be empty in destTable.</param>
        /// <param name="operStart">Name of dataItem being imported.</param>
        /// <param name="operEnd">Name of dataItem being imported.</param>
        /// <param name="importMessages">Errors or other messages appended to this list.</param>
        public void ImportDataItemSeq(Project sourceProject, bool importTagNames, 
            ExpressionOperand operStart, ExpressionOperand operEnd, ErrorList importMessages)
        {
            _Flowchart.Project.ImportDataItemSeq(sourceProject, importTagNames,
                operStart, operEnd, importMessages);
        }
       #endregion


        #region IDisposable Members

        public void Dispose()
        {
            // Only the expression is disposed; a null _Expression throws here.
            _Expression.Dispose();
        }

        #endregion

        /// <summary>
        /// Validate our own data as well as validating data to the elements
        /// in our inside part 
        /// </summary>
        /// <param name="errors"></param>
        /// <returns></returns>
        public bool Validate(ErrorList errors)
        {
            // The count is taken before anything is added, so errors already in the caller's list
            // do not make this return false. Example: 3 errors on entry and 2 added by the
            // connections leaves 5, which is not 3, so the result is false.
            int originalErrorCount = errors.Count;

            // A deleted block fails validation without adding any error to the list.
            if (_Deleted)
                return false;

            foreach (Connection conn in _Connections)
                conn.Validate(this, errors);
  
            return (errors.Count == originalErrorCount);
        }

      

        /// <summary>
        /// Evaluates the Expression and makes generates the required results
        /// for correct compilation... e.g. Move Block as no executable but generates
        /// DIs.
        /// </summary>
        /// <returns></returns>
        public virtual bool Evaluate(NanoSimulator simulator)
        {
            // The base block produces nothing for the simulator and reports success.
            return true;
        }

    }; // ===================== BlockBase =====================
}
