using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using AppUtilities;

namespace BusinessObjects
{
	/// <summary>
	///	The Connections class is used to hold the Connects from the Out destination,
	///	Yes or No destination of a flowchart element.
	///	</summary>
	public class Connections : System.Collections.Generic.List<Connection>
	{
		/// <summary>
		/// Only the types are exchanged; anchors and destination blocks stay on the same objects.
		/// It throws unless both a Yes and a No connection are present.
		/// </summary>
		public void SwapYesNo()
		{
			Connection Yes = Find(YesConnection);
			Connection No = Find(NoConnection);
			if (Yes == null  ||  No == null)
				throw new Exception("Connections:Swap YesNo Block does not have Yes and/or No Connection");
			Yes._Type = ConnectionTypes.COT_NO;
			No._Type = ConnectionTypes.COT_YES;
		}

		/// <summary>
		///	Search the connections list and find the element with the passed-in connection type.
		///	Returns <bool>NULL</bool> if not found.
		///	</summary>
		///	<param name="type">Connection type (Out/Yes/No) whose associated Connection is to be
		///						returned.</param>
		///	<returns>Connection instance whose type matches the passed-in type or <bool>NULL</bool>
		///					if the search fails.</returns>
		public Connection FindConnection(ConnectionTypes type)
		{
			// Just search for the source anchor.
			foreach (Connection item in this) {
				if (item.Type == type)
					return item;
			}
			// Didn't find it, return NULL.
			return null;
		}

		/// <summary>
		///	Search the connections list and find the element with a Source Anchor match.
		///	Returns <bool>NULL</bool> if not found.
		///	</summary>
		///	<param name="sourceAnchor">Ancnor value of the original block used to locate the
		///	match.</param>
		///	<returns>Connection instance whose type matches the passed-in source anchor or
		///				<bool>NULL</bool> if the search fails.</returns>
		public Connection FindConnection(Anchors sourceAnchor)
		{
			// Just search for the source anchor.
			foreach (Connection item in this) {
				if (item.SourceAnchor == sourceAnchor)
					return item;
			}
			// Didn't find it, return NULL.
			return null;
		}

		/// <summary>
		///	Search the connections list and find the element whose address matches the
		///	passed-in BlockAddress instance.  Returns <bool>NULL</bool> if not found.
		///	</summary>
		///	<param name="destinationAddress">BlockAddress instance used to identify the Connection
		///					instance we are looking for.</param>
		///	<returns>Connection instance whose block address matches the passed-in
		///	BlockAddress instance or <bool>NULL</bool> if the search fails.</returns>
		public Connection FindConnection(BlockAddress destinationAddress)
		{
			// Search the list for a Block Address match.
			foreach (Connection item in this) {
				if (item.DestBlock != null &&  item.DestBlock.Address == destinationAddress)
					return item;
			}
			// Didn't find it, return NULL.
			return null;
		}

		/// <summary>
		///	Find the out connection.  This is to be used with the lambda expression inside
		///	the list's Find() function.  Returns TRUE if the passed-in element is a connection
		///	out.
		///	</summary>
		///	<param name="Test">The connection to test.</param>
		///	<returns>TRUE if a connection out, otherwise FALSE.</returns>
		public static bool OutConnection(Connection Test)
		{
			return (Test.Type == ConnectionTypes.COT_OUT );
		}

		/// <summary>
		///	Find the yes connection.  This is to be used with the lambda expression inside
		///	the list's Find() function.  Returns TRUE if the passed-in element is a connection
		///	yes.
		///	</summary>
		///	<param name="Test">The connection to test.</param>
		///	<returns>TRUE if a connection yes, otherwise FALSE.</returns>
		public static bool YesConnection(Connection Test)
		{
			return (Test.Type == ConnectionTypes.COT_YES );
		}

		/// <summary>
		///	Find the no connection.  This is to be used with the lambda expression inside
		///	the list's Find() function.  Returns TRUE if the passed-in element is a connection
		///	no.
		///	</summary>
		///	<param name="Test">The connection to test.</param>
		///	<returns>TRUE if a connection no, otherwise FALSE.</returns>
		public static bool NoConnection(Connection Test)
		{
			return (Test.Type == ConnectionTypes.COT_NO );
		}

		/// <summary>
		///	This is for finding a specific connection within the Connections list.
		///	</summary>
		public static bool TopAnchor_Destination(Connection Test)
		{
			return ( Test._DestAnchor == Anchors.BlockTop );
		}

		/// <summary>
		///	This is for finding a specific connection within the Connections list.
		///	</summary>
		public static bool LeftSideAnchor_Destination(Connection Test)
		{
			return ( Test._DestAnchor == Anchors.BlockLeftSide );
		}

		/// <summary>
		///	This is for finding a specific connection within the Connections list.
		///	</summary>
		public static bool LeftSideAnchor_Source(Connection Test)
		{
			return (Test._SourceAnchor == Anchors.BlockLeftSide);
		}

		/// <summary>
		///	This is for finding a specific connection within the Connections list.
		///	</summary>
		public static bool BottomAnchor_Source(Connection Test)
		{
			return (Test._SourceAnchor == Anchors.BottomCenter);
		}

		/// <summary>
		///	This is for finding a specific connection within the Connections list.
		///	</summary>
		public static bool RightSideAnchor_Source(Connection Test)
		{
			return (Test._SourceAnchor == Anchors.BlockRightSide);
		}

		/// <summary>
		/// With zero connections this returns null, and with one it returns that one whatever its
		/// anchor. Otherwise the left-branch source wins, then the bottom (AN_RT) source; the
		/// result is still null if neither exists. The Test argument is never read.
		/// </summary>
		public Connection GetCWSourceAnchor(Connection Test)
		{
			Connection conn = null;
			if (Count == 0)
			{
				conn = null;
			}
			else if (Count == 1)
			{
				conn = this[0];
			}
			else if (Find(LeftSideAnchor_Source) != null)
			{
				conn = Find(LeftSideAnchor_Source);
			}
			else
			{
				conn = Find(BottomAnchor_Source);
			}
			return conn;
		}

		/// <summary>
		/// This mirrors GetCWSourceAnchor, but the right-branch source is preferred over the bottom
		/// one.
		/// </summary>
		public Connection GetCCWSourceAnchor(Connection Test)
		{
			Connection conn = null;
			if (Count == 0)
			{
				conn = null;
			}
			else if (Count == 1)
			{
				conn = this[0];
			}
			else if (Find(RightSideAnchor_Source) != null)
			{
				conn = Find(RightSideAnchor_Source);
			}
			else
			{
				conn = Find(BottomAnchor_Source);
			}
			return conn;
		}	}

	/// <summary>
	///	Connection is used as the base class for several Block instances.  It contains
	///	the address of the destination Block, type of connection (e.g. Out, Yes, or No),
	///	and other properties regarding the connection
	///	</summary>
	public class Connection
	{
		/// <summary>
		///	Pointer to the destination Block.
		///	</summary>
		internal BlockBase _DestBlock;
		/// <summary>
		///	OUT_ZERO--No Connection instance defined, OUT_CONNECT--Connection(s)
		///	defined.
		///	</summary>
		internal ConnectionTypes _Type;
		/// <summary>
		/// After previous command executes, wait one scan before executing this command.
		/// This is used to breck feedback loops where you have commands like TON that
		/// call FastBlock instructions like XIC, then loop back into a SmallBlock instruction
		/// such as TON always requires one scan wait to function properly, and this
		/// prevents the previous FastBlock from executing before the TON instruction.
		/// </summary>
		internal bool _OneScanWait;
		/// <summary>
		///	Anchor points for the source (e.g. anchor for the 'yes' and 'no' lines).
		///	</summary>
		internal Anchors _SourceAnchor;
		/// <summary>
		///	Anchor point for the next block.
		///	</summary>
		internal Anchors _DestAnchor;
		/// <summary>
		///	Once we have created a Connector for this Connection, we set this to TRUE so we don't
		///	try to create another one.  If a connection instance is not routed, then at the end
		///	of the Flowchart block routing we need to remove this Connection from the Connections
		///	list.
		///	</summary>
		internal bool _Routed = false;
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the
		/// BusinessObjects.Connection class.
		/// </summary>
		public Connection()
		{
			_DestBlock = null;
			_Type = ConnectionTypes.None;
			_OneScanWait = false;
			_SourceAnchor = Anchors.None;
			_DestAnchor = Anchors.None;
		}
		/// <summary>
		/// Routed is not copied, so a copy always starts out unrouted. The destination block
		/// reference is shared, not cloned.
		/// </summary>
		public Connection(Connection orgConnection)
		{
			_DestBlock	  = orgConnection._DestBlock;
			_Type		  = orgConnection._Type;
			_OneScanWait   = orgConnection._OneScanWait;
			_SourceAnchor = orgConnection._SourceAnchor;
			_DestAnchor	  = orgConnection._DestAnchor;
		}
		public Connection(BlockBase destBlock, ConnectionTypes type)
		{
			_DestBlock = destBlock;
			_Type = type;
			_OneScanWait = false;
			_SourceAnchor = Anchors.None;
			_DestAnchor = Anchors.None;
		}
		public Connection(BlockBase destBlock, ConnectionTypes type, bool oneScanWait, Anchors sourceAnchor, Anchors destAnchor)
		{
			_DestBlock = destBlock;
			_Type = type;
			_OneScanWait = oneScanWait;
			_SourceAnchor = sourceAnchor;
			_DestAnchor = destAnchor;
		}
		#endregion
		#region  Properties
		///	<summary>
		///	Pointer to the destination Block instance.  Can be <bool>NULL</bool> or an actual Block
		///	instance.
		///	</summary>
		public BlockBase DestBlock
		{
		    [DebuggerStepThrough]
		    get { return _DestBlock; }
		    set { _DestBlock = value; }
		}

		/// <summary>
		/// ConnectionType Type property.
		/// </summary>
		///<value>
		/// One of OUT_ZERO--No Connection instance defined, OUT_CONNECT--Connection instance
		/// defined.
		/// </value>
		public ConnectionTypes Type
		{
		    [DebuggerStepThrough]
		    get { return _Type; }
		}

		/// <summary>
		/// Wait one scan after the previous command before executing this one.
		/// </summary>
		public bool OneScanWait
		{
		    [DebuggerStepThrough]
		    get { return _OneScanWait; }
		    set { _OneScanWait = value; }
		}

		/// <summary>
		///	Anchor point(s) for the outgoing connection (e.g. anchor for the 'yes' and 'no' lines
		///	and 'out' for down from a contact block!).
		/// </summary>
		public Anchors SourceAnchor
		{
		    [DebuggerStepThrough]
		    get { return _SourceAnchor; }
		    set { _SourceAnchor = value; }
		}

		/// <summary>
		/// Anchor point for the next block.
		/// </summary>
		public Anchors DestAnchor
		{
		    [DebuggerStepThrough]
		    get { return _DestAnchor; }
		    set { _DestAnchor = value; }
		}

		/// <summary>
		///	Once we have created a Connector for this Connection, we set this to TRUE so we don't
		///	try to create another one.  If the connection is not routed, we need to NOT process it,
		///	and should remove it from the Connections list at the end.
		///	</summary>
		public bool Routed
		{
			[DebuggerStepThrough]
			get { return _Routed; }
			set { _Routed = value; }
		}

		#endregion

		/// <summary>
		/// Override default to string function to get something reasonable  to display
		/// in debug statements.
		/// </summary>
		public override string ToString()
		{
			if (_DestBlock == null)
				return string.Format("Type='{0}',SrcA={1},DstA={2},DstBlk=null", _Type.ToString(), App.DbgAnchorNames[_SourceAnchor],App.DbgAnchorNames[_DestAnchor]);
			if (_DestBlock.Type == BlockTypes.RungEnd)
				return string.Format("Type='{0}',SrcA={1},DstA={2},DstBlk={3}<RungEnd>", _Type.ToString(), App.DbgAnchorNames[_SourceAnchor],App.DbgAnchorNames[_DestAnchor],_DestBlock.Address.ToString());
			return string.Format("Type='{0}',SrcA={1},DstA={2},DstBlk={3}", _Type.ToString(), App.DbgAnchorNames[_SourceAnchor],App.DbgAnchorNames[_DestAnchor],_DestBlock.Address.ToString());
		}

		/// <summary>
		/// This returns 0 when nothing is wrong, or a code from 2 to 6 naming the first problem
		/// found. That problem is repaired in place, described in errors, and marks
		/// block.ChangesMade. Only one problem is repaired per call, so a caller that loops until 0
		/// gets every fix applied. errCt is never read.
		/// </summary>
		public int Validate(BlockBase block, ErrorList errors)
		{
			int result = 0;
			int errCt = errors.Count;
			// With no destination block, the only rule is that DestAnchor must be AN_NNN. The
			// connector search below never runs.
			if (_DestBlock == null)
			{
				if (_DestAnchor != Anchors.None)
				{
					errors.Add(string.Format("Invalid Connection (Code=2); No DestBlock, DestAnchor should be None; SrcBlk:({0}), Conn:{1})",
						block.Address.ToString(), this.ToString()));
					errors.Add("  Destination anchor was reset to Anchors.None!");
					_DestAnchor = Anchors.None;
					block.ChangesMade = true;
					return 2;
				}
			}
			else
			{
			// When the source anchor is missing, a new one is chosen from the block kind. A
			// two-destination block with no right-branch source yet gets the middle branch if its
			// height is even and the right branch if odd; otherwise it falls back to the bottom.
			// Any other block kind keeps AN_NNN, yet code 3 is still returned.
			if (_SourceAnchor == Anchors.None) {
				errors.Add(string.Format("Invalid Connection (Code=3); DestBlock valid, SourceAnchor should NOT be None; SrcBlk:({0}); Connection:({1})",
					block.Address.ToString(), this.ToString()));
				// This should only happen if dest is a single dest block, right?
				if (block is OneDestinationBlock)
					_SourceAnchor = Anchors.BottomCenter;
				else if (block is TwoDestinationBlock) {
					if (block.Connections.Find(Connections.RightSideAnchor_Source) == null) {
						if (block.Height % 2 == 0)
							_SourceAnchor = Anchors.BlockRightBottomSide;
						else
							_SourceAnchor = Anchors.BlockRightSide;
					}
					else
						_SourceAnchor = Anchors.BottomCenter;
				}
				errors.Add(string.Format("  Source Anchor was reset to {0}.", _SourceAnchor));
				block.ChangesMade = true;
				return 3;
			}
			else {
			// Now go find the associated connector in the flowchart!
			int	connRowOffs;
			// The connector starts on the block's bottom row for AN_RT and on its middle row
			// otherwise. For example, Height 3 gives offset 2 for AN_RT and (3-1)/2 = 1 for the
			// others.
			if (_SourceAnchor == Anchors.BottomCenter)
				connRowOffs = block.Height - 1;
			else
				connRowOffs = (block.Height - 1) / 2;
			int foundIx = -1;
			// Only the first point of each connector is compared, so a connector is found by where
			// it starts: its row, column and anchor.
			foreach (var test in block.FlowChart.Connectors.Keys)
			{
				ConnectorPoint c = block.FlowChart.Connectors[test][0];
				if (c.Address.Row == block.Row + connRowOffs && c.Address.Col == block.Col && c.Anchor == _SourceAnchor) {
					foundIx = test;
					break;
				}
			}
			switch (_DestAnchor) {
				case Anchors.None:
				case Anchors.NullConnectorAnchor:
					if (foundIx != -1) {
						errors.Add(string.Format("Invalid Connection (Code=4); DestAnchor is None, no connector should start here; SrcBlk:({0}); Connection:({1})",
							block.Address.ToString(), this.ToString()));
						// A connector already leaves this anchor, so the anchor it ends on is
						// taken over rather than the connector being deleted.
						_DestAnchor = block.FlowChart.Connectors[foundIx][block.FlowChart.Connectors[foundIx].Count - 1].Anchor;
						errors.Add(string.Format("  Destination Anchor was reset to {0}.", _DestAnchor));
						block.ChangesMade = true;
						return 4;
					}
					break;
				default:
                    if (foundIx == -1)
                    {
						errors.Add(string.Format("Invalid Connection (Code=5); DestAnchor is valid, but no Connector starts here; SrcBlk:({0}); Connection:({1})",
							block.Address.ToString(), this.ToString()));
						// The destination block reference is kept; only the anchor is cleared,
						// which lets the next pass treat this as an unconnected output.
						_DestAnchor = Anchors.None;
						errors.Add("  Destination Anchor was reset to Anchors.None.");
						block.ChangesMade = true;
						return 5;
					}
					var conn = block.FlowChart.Connectors[foundIx][block.FlowChart.Connectors[foundIx].Count - 1];
					// The last point of the connector has to land on the destination block's row
					// and column with a matching anchor. If it does not, the connector is dropped
					// and the connection is left for rerouting.
					if (conn.Address.Row != DestBlock.Row || conn.Address.Col != DestBlock.Col
						|| conn.Anchor != _DestAnchor
						) {
						errors.Add(string.Format("Invalid Connection (Code=6); DestAnchor is valid, but Connector does not end at DestBlock; SrcBlk:({0}); Connection:({1})",
							block.Address.ToString(), this.ToString()));
	                    // Removing by foundIx assumes the Connectors keys are positions; if they
	                    // were not, a different connector could be removed.
	                    block.FlowChart.Connectors.RemoveAt(foundIx);
						errors.Add("  Connector was removed.");
						block.ChangesMade = true;
						return 6;
					}
                    break;
                }
			}
			}
			// Return code can be zero if nothing detected.
			return result;
        }
  	}
}
