using System.Linq;

using AppUtilities;

namespace BusinessObjects
{
	/// <summary>
	///	Any BlockType instance that can only connect to two blocks (one per Y/N connection)
	///	must also be derived from this class.  This will guarantee that the base class of
	///	the BlockType instance is the correct class/class has the correct constructor.
	///	</summary>
	public abstract class ContactBlock : TwoDestinationBlock
	{
		// "Constructor" used by the AddBlock() function.
		public ContactBlock(FlowChart flowchart) : base(flowchart)
		{
		}
		// "Constructor" used by the CopyBlock(Block) function.
		public ContactBlock(BlockBase originalBlock) : base(originalBlock)
		{
		}
	}
}
