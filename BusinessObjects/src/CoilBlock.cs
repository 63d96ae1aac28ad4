using System.Linq;

using AppUtilities;

namespace BusinessObjects
{
	/// <summary>
	///	Any BlockType instance that can only connect to a single destination, but it's
	///	connections are NOT Yes/No (i.e. Output Coil) must also be derived from this
	///	class.  This will guarantee that the base class of the BlockType instance is
	///	the correct class/class has the correct constructor.
	///	</summary>
	public abstract class CoilBlock : OneDestinationBlock
	{
		// "Constructor" used by the AddBlock() function.
		public CoilBlock(FlowChart flowchart) : base(flowchart)
		{
		}
		// "Constructor" used by the CopyBlock(Block) function.
		public CoilBlock(BlockBase originalBlock) : base(originalBlock)
		{
		}
	}
}
