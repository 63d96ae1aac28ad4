using System;
using System.Diagnostics;
using System.Linq;

using AppUtilities;

namespace BusinessObjects
{
	/// <summary>
	///		Any BlockType instance whose derived class doesn't have a destination
	///	connection (i.e. End,Return,RungEnd) must also be derived from this class.
	///	This will guarantee that the base class of the BlockType instance is the
	///	correct class/class has the correct constructor.  The question remains is
	///	what the connection should be set to.  A copy of the Out Connection is made,
	///	but for the destination block an empty block whose Type is CT_NONE.  As long
	///	as the there are no connectors whose dest block is the out connection of these
	///	blocks, it should never matter what it points to.
	///		NoDestinationBlock
	///	</summary>
	public abstract class NoDestinationBlock : BlockBase
	{
		// "Constructor" used by the AddBlock() function.
		public NoDestinationBlock(FlowChart flowchart) : base(flowchart)
		{
			// Setup the Out connection.
			// The Destination block will be the Block instance with address 00000.
			this._Connections.Add(new Connection());
			// This must be a COT_OUT, no Yes/No connection.
			this._Connections[0]._Type = ConnectionTypes.COT_OUT;
			// Always need to set the OUT connection's SourceAnchor.
			this._Connections[0]._SourceAnchor = Anchors.BottomCenter;
		}

		// "Constructor" used by the CopyBlock(Block) function.
		public NoDestinationBlock(BlockBase originalBlock) : base(originalBlock)
		{
			// Setup the Out connection.
			// The Destination block will be the Block instance with address 00000.
			this._Connections.Add(new Connection());
		}

		/// <summary>
		/// Adds nothing to the base dump but a line saying this block has no destinations, so the
		/// debug output tells it apart from the one- and two-destination blocks.
		/// </summary>
		public override void Dump()
		{
  		  	base.Dump();
            Debug.WriteLine(string.Format("  No Destinations"));
		}

		/// <summary>
		/// Any attempt to attach a destination throws; callers must check the block kind before
		/// routing a link from it.
		/// </summary>
		public override void UpdateConnection(ConnectionTypes ConnectionType, BlockBase DestinationBlock, Anchors SourceAnchor, Anchors DestinationAnchor)
		{
			throw new Exception("NoDestinationBlock.UpdateConnection - No connections to update");
		}

		public override void UpdateConnection(ConnectionTypes ConnectionType, BlockBase DestinationBlock)
		{
			throw new Exception("NoDestinationBlock.UpdateConnection - No connections to update");
		}

		/// <summary>
		/// The single OUT connection is built in the constructor and never retargeted, so there is
		/// nothing to normalize.
		/// </summary>
		public override void NormalizeConnections()
		{
			// Nothing to do.
		}
		/// <summary>
		/// Property used to specify whether an OUT_CONNECTOR will be needed when
		///	displaying the block (e.g. Return element should NOT have one).
		/// </summary>
		public bool HasConnector
		{
			[DebuggerStepThrough]
			get {
				// The OUT connection is assumed to exist; if it were missing, Find would return
				// null and this line would throw. A DestAnchor of AN_NNN means no connector is
				// drawn.
				return _Connections.Find(BusinessObjects.Connections.OutConnection).DestAnchor != Anchors.None;
			}
		}
	}
}
