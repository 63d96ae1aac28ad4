using System;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Closes a rung of a ladder chart. It has an address but no cell of its own, takes
    /// incoming connections from the blocks of its rung and has no destination.
    /// </summary>
    public class RungEndBlock : NoDestinationBlock
    {
        public RungEndExpression Expression
        {
            get { return (RungEndExpression)ExpressionObj; }
            set { ExpressionObj = value; }
        }

        private void CommonCtor()
        {
            Type = BlockTypes.RungEnd;
            Expression = new RungEndExpression(this);
        }

        /// <summary>
        /// Constructor used when new blocks are created.
        /// </summary>
        public RungEndBlock(FlowChart flowchart) : base(flowchart)
        {
            CommonCtor();
        }

        /// <summary>
        /// Copy Constructor used for block Undelete and Unzip operations
        /// </summary>
        public RungEndBlock(BlockBase originalBlock) : base(originalBlock)
        {
            CommonCtor();
            StringToExpression();
            _ChangesMade = true;
        }

        #region Pure Virtual Impls
        public override BlockBase DeepCopy()
        {
            return new RungEndBlock(this);
        }

        public override void UpdateBlockText()
        {
            // A rung end is drawn as the rung's right rail; it shows no text.
            _InsideBlockOperandList.Clear();
            _InsideBlockOperatorList.Clear();
            _OutsideBlockDiList.Clear();
        }

        public override void UpdateXRef()
        {
            //RungEnd uses no data items and calls no object
        }

        public override void ImportDataItems(Project sourceProject, Boolean importTagNames, ErrorList importMessage)
        {
            //RungEnd does not import DIs
        }
        #endregion
    }
}
