/*
 * Holds the blocks, connections and notes selected on a chart for copy, paste and move as one list
 * of PasteItem objects, each carrying its kind in ItemType. Callers fill the list with
 * BlockPasteItem, ConnectionPasteItem and NotePasteItem entries, look blocks up by cell, and set
 * or clear the addresses where blocks will land. RestoreBlock then writes a stored block's data
 * back onto a block object at its paste address. Block lookups pass the searched cell through a
 * field that the predicate methods read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AppUtilities;
using System.Drawing;

namespace BusinessObjects
{
    /// <summary>
    /// FlowChartPasteBuffer Class - Buffer of all selected items on the chart for paste and move operations.
    /// </summary>
    public sealed class FlowChartPasteBuffer : List <PasteItem>
    {
        private FlowChart _sourceFlowchart;
        /// <summary>
        /// Shared between FindBlockItem and its two predicate methods: List.Find passes only the
        /// item, so the address being searched for travels through this field.
        /// </summary>
        private BlockAddress _SearchBlockAddress;


        /// <summary>
        /// SourceFlowchart property
        /// </summary>
        public FlowChart SourceFlowchart
        {
            get { return _sourceFlowchart; }
            set { _sourceFlowchart = value; }
        }


        /// <summary>
        /// Total the counts of various PasteItems.
        /// </summary>
        /// <param name="blockCount"></param>
        /// <param name="connectionCount"></param>
        /// <param name="noteCount"></param>
        public void PasteItemsCount(out int blockCount, out int connectionCount, out int noteCount)
        {
            // Counts start at zero on every call; items of any other ItemType are not counted in
            // any total.
            blockCount = 0;
            connectionCount = 0;
            noteCount = 0;
            foreach (PasteItem item in this)
            {
                switch (item.ItemType)
                {
                    case FlowChartObjectTypes.Block:
                        blockCount++;
                        break;

                    case FlowChartObjectTypes.Connection:
                        connectionCount++;
                        break;

                    case FlowChartObjectTypes.Note:
                        noteCount++;
                        break;
                }
            }
        } // FlowchartPasteBuffer.PasteItemsCount


        /// <summary>
        /// Finds the block item at the given address, either only at its root cell or anywhere in its height.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="restrictToRootCell"></param>
        /// <returns></returns>
        public BlockPasteItem FindBlockItem(BlockAddress address, bool restrictToRootCell)
        {
            // Must be set before Find runs, since both predicates compare against it. Find returns
            // the first matching item in list order, or null when none matches, so the cast yields
            // null too.
            _SearchBlockAddress = address;
            if (restrictToRootCell)
                return (BlockPasteItem)this.Find(FindRootBlockTest);
            else
                return (BlockPasteItem)this.Find(FindBlockTest);
        }

        private bool FindRootBlockTest(PasteItem testItem)
        {
            if (testItem.ItemType != FlowChartObjectTypes.Block)
                return false;
            // Matches only the block's top-left cell, using BlockAddress value equality.
            return (((BlockPasteItem)testItem).BlockAddress == _SearchBlockAddress);
        } // end FindRootBlockTest

        private bool FindBlockTest(PasteItem testItem)
        {
            if (testItem.ItemType != FlowChartObjectTypes.Block)
                return false;
            else if (_SearchBlockAddress.Col != ((BlockPasteItem)testItem).BlockAddress.Col)
                return false;
            // Matches any cell in the block's column from its top row through Row + Height - 1: a
            // block at row 4 with Height 3 matches rows 4, 5 and 6 but not 3 or 7.
            return ((_SearchBlockAddress.Row < ((BlockPasteItem)testItem).BlockAddress.Row) ||
                    (_SearchBlockAddress.Row > ((BlockPasteItem)testItem).BlockAddress.Row + ((BlockPasteItem)testItem).Height - 1)) == false;
        } // end FindBlockTest


        /// <summary>
        /// Tells whether a block item exists at the given address.
        /// </summary>
        /// <param name="blockAddress"></param>
        /// <param name="restrictToRootCell"></param>
        /// <returns></returns>
        public bool HasBlock(BlockAddress blockAddress, bool restrictToRootCell)
        {
            return (FindBlockItem(blockAddress, restrictToRootCell) != null);
        }


        /// <summary>
        /// Clears where each block would be pasted by setting both paste addresses to None;
        /// connection and note items are left as they are.
        /// </summary>
        public void ResetPasteAddresses()
        {
            foreach (PasteItem item in this)
            {
                if (item is BlockPasteItem)
                {
                    BlockPasteItem blockItem = (BlockPasteItem)item;
                    blockItem.BlockPasteAddress = BlockAddress.None;
                    blockItem.CompanionBlockPasteAddress = BlockAddress.None;
                }
            }
        } // ResetPasteAddresses
    } // end FlowchartPasteBuffer class



    //---------------------------------------------------------------------
    /// <summary>
    /// PasteItem -- Class to track type and a reference to an instance of one of the more detailed types:
    ///              BlockPasteItem, ConnectionPasteItem, or NotePasteItem.
    /// </summary>
    public class PasteItem
    {
        /// <summary>
        /// Tells which of the three derived classes this item is; the switches here and in
        /// FlowChartPasteBuffer rely on it matching the real class.
        /// </summary>
        public FlowChartObjectTypes ItemType;
        private BlockPasteItem Block;
        private ConnectionPasteItem Connection;    
        private NotePasteItem Note;

        public PasteItem(FlowChartObjectTypes type)
        {
            ItemType = type;

            // Keeps this same object in the field for its kind; the cast succeeds only when the
            // instance really is that subclass, so passing a kind that does not match the class
            // throws InvalidCastException.
            switch (ItemType)
            {
                case FlowChartObjectTypes.Block:
                    Block = (BlockPasteItem)this;
                    break;

                case FlowChartObjectTypes.Connection:
                    Connection = (ConnectionPasteItem)this;
                    break;

                case FlowChartObjectTypes.Note:
                    Note = (NotePasteItem)this;
                    break;
            }
        } // PasteItem constructor


        public override string ToString()
        {
            switch (ItemType)
            {
                case FlowChartObjectTypes.Block:
                    return Block.ToString();

                case FlowChartObjectTypes.Connection:
                    return Connection.ToString();

                case FlowChartObjectTypes.Note:
                    return Note.ToString();

                default:
                    return "Unknown PasteItem Type!";
            }
        } // ToString
    } // end PasteItem class



    //---------------------------------------------------------------------
    /// <summary>
    /// BlockPasteItem -- holds info about a block that was selected to be copied/moved.
    /// </summary>
    public sealed class BlockPasteItem : PasteItem
    {
        public BlockTypes BlockType;
        public BlockAddress BlockAddress;	// Address of the upper left corner of the block.
        public BlockAddress BlockPasteAddress; // New Address of upper left corner of the pasted block.
        public BlockAddress CompanionBlockAddress; // Address of the right side of the If's at the bottom of the Connector Block.
        public BlockAddress CompanionBlockPasteAddress; // New Address of the right side of pasted if blocks.
        /// <summary>
        /// Number of rows the block spans from BlockAddress downward; FindBlockTest uses it to
        /// match the lower cells.
        /// </summary>
        public int Height;
        public string Comments;
        public string Expression;
        /// <summary>
        /// When set, RestoreBlock swaps the yes and no connections of the block it fills.
        /// </summary>
        public bool YesNoSwapped;

        public string GUID;
        public string Misc_Storage;

        /// <summary>
        /// Builds an item from separate values with the companion address supplied;
        /// CompanionBlockPasteAddress starts as None, while GUID and Misc_Storage stay null.
        /// </summary>
        public BlockPasteItem(BlockTypes type, BlockAddress address, BlockAddress AssociatedBlockaddress, int height, 
                              string comments, string expression)
            : base(FlowChartObjectTypes.Block)
        {
            BlockType = type;
            BlockAddress = address;
            CompanionBlockAddress = AssociatedBlockaddress;
            CompanionBlockPasteAddress = BusinessObjects.BlockAddress.None;
            Height =  height;
            Comments = comments;
            Expression = expression;
            YesNoSwapped = false;
        }

        /// <summary>
        /// Copies the values from a live block; both paste addresses start as None until a paste
        /// position is chosen.
        /// </summary>
        public BlockPasteItem(BlockBase block)
            : base(FlowChartObjectTypes.Block)
        {
            BlockType = block.Type;
            BlockAddress = block.Address;
            Height = block.Height;
            Comments = block.Comments;
            Expression = block.ExpressionStr;
            GUID = block.GUID;
            Misc_Storage = block.Misc_Storage; 
            YesNoSwapped = false;
            BlockPasteAddress = BusinessObjects.BlockAddress.None;
            CompanionBlockPasteAddress = BusinessObjects.BlockAddress.None;
        }
        
        
        /// <summary>
        /// Writes the stored values onto a block object and places it at BlockPasteAddress, not the
        /// original address, so the paste address must be assigned first; after ResetPasteAddresses
        /// the block would get None. BlockType is not written back.
        /// </summary>
        public void RestoreBlock(BlockBase block)
        {
            block.Address = BlockPasteAddress;
            block.Height = Height;
            block.Comments = Comments;
            block.ExpressionStr = Expression;
            block.GUID = GUID;
            block.Misc_Storage = Misc_Storage;
            if (YesNoSwapped)
                block.Connections.SwapYesNo();
        }

        public override string ToString()
        {
            return String.Format("BPI: {0} Block @ {1}, paste @ {2} ",
                                 BlockType.ToString(), BlockAddress.ToString(), BlockPasteAddress.ToString());
        }
    } // end BlockPasteItem class



    //--------------------------------------------------------------------
    /// <summary>
    /// ConnectionPasteItem - Holds info about a connection that was copied/moved.
    /// </summary>
    public sealed class ConnectionPasteItem : PasteItem
    {
        public ConnectionTypes ConnectionType;
        public BlockAddress SourceAddress;
        public BlockAddress DestAddress;
        public LineTypes LineType;
        public Anchors SourceAnchor;
        public Anchors DestAnchor;
        public bool OneScanWait;
        public App.RouteList	RouteList;


        /// <summary>
        /// Stores the endpoints by cell and anchor along with the routing; RouteList is kept as the
        /// reference passed in and may be null for a connection with no route.
        /// </summary>
        public ConnectionPasteItem(BlockAddress source, BlockAddress destination, ConnectionTypes type, 
                                   LineTypes lineType, Anchors sourceAnchor, Anchors destAnchor,
                                   bool oneScanWait, App.RouteList routeList)
            : base(FlowChartObjectTypes.Connection)
        {
            SourceAddress = source;
            DestAddress = destination;
            ConnectionType = type;
            LineType = lineType;
            SourceAnchor = sourceAnchor;
            DestAnchor = destAnchor;
            OneScanWait = oneScanWait;
            RouteList = routeList;
        }


        public override string ToString()
        {
            // DbgAnchorNames is indexed by anchor to give readable names; with a route present the
            // text also gives its segment count.
            if (RouteList == null)
            {
                return String.Format("CPI: Connection From {0}:{1} to {2}:{3} <no route>",
                                     SourceAddress.ToString(), App.DbgAnchorNames[SourceAnchor],
                                     DestAddress.ToString(), App.DbgAnchorNames[DestAnchor]);
            }
            else
            {
                return String.Format("CPI: Connection From {0}:{1} to {2}:{3} <{4} segment route>",
                                     SourceAddress.ToString(), App.DbgAnchorNames[SourceAnchor],
                                     DestAddress.ToString(), App.DbgAnchorNames[DestAnchor], this.RouteList.Count );
            }
        }
    } // end ConnectionPasteItem class

   

    //------------------------------------------------------------------------
    /// <summary>
    /// NotePasteItem - Holds data for a Note in the copy paste buffer.
    /// </summary>
    public sealed class NotePasteItem : PasteItem
    {
        public BlockAddress Address;
        public RectangleF LayoutRect;
        public bool Border;
        public NoteAlignments NoteAlignment;
        /// <summary>
        /// Holds the same Font object passed in; no new font is created here, unlike in Note's copy
        /// constructor.
        /// </summary>
        public Font Font;
        public string Text;
        public int NoteID;

        public int Row { get { return Address.Row; } }
        public int Col { get { return Address.Col; } }


        public NotePasteItem(BlockAddress address, RectangleF layoutrect, bool border, NoteAlignments notealignment, 
                             Font font, string text, int notenumber)
            : base(FlowChartObjectTypes.Note)
        {
            Address = address;
            LayoutRect = layoutrect;
            Border = border;
            NoteAlignment = notealignment;
            Font = font;
            Text = text;
            NoteID = notenumber;
        }


        public override string ToString()
        {
            return string.Format("NPI: Note From {0}:{1}", Address.ToString(), LayoutRect.ToString());
        }
    } // end NotePasteItem class
}
