using System;
using AppUtilities;


namespace BusinessObjects
{
    /// <summary>
    /// A block with no expression, no display text and no data items; it takes part in the chart
    /// only through its connections.
    /// </summary>
    public class NoOpBlock : ContactBlock
    {
        public NoOpExpression Expression
        {
            get { return (NoOpExpression)ExpressionObj; }
            set { ExpressionObj = value; }
        }

        private void CommonCtor()
        {
            Type = BlockTypes.NoOp;
            // The Expression setter stores into ExpressionObj, so this replaces any expression the
            // base copy constructor carried over.
            Expression = new NoOpExpression(this);
        }

        /// <summary>
        /// Constructor used when new blocks are created.
        /// </summary>
        public NoOpBlock(FlowChart flowchart)
            : base(flowchart)
        {
            CommonCtor();
        }

        /// <summary>
        /// Copy Constructor used for block Undelete and Unzip operations
        /// </summary>
        public NoOpBlock(BlockBase originalBlock)
            : base(originalBlock)
        {
            CommonCtor();

            // Runs after CommonCtor has installed a fresh NoOpExpression; the copied expression
            // text is parsed into it, and for NoOp every string is accepted.
            StringToExpression(); //Parse the Block's Expression text
            // The copy is marked changed so that undelete and unzip results count as edits.
            _ChangesMade = true;

        }


        #region Pure Virtual Impls
        public override BlockBase DeepCopy()
        {
            return new NoOpBlock(this);
        }

        /// <summary>
        /// Updates/Reorders the output text for flowchart blocks
        /// </summary>
        public override void UpdateBlockText()
        {
            //NoOp does not display information in the block rectangle.
        }

        /// <summary>
        /// This method is called when the user is finished editing the
        /// block; called each time the user clicks the OK button on the
        /// block Edit dlg. This method should update the XREF info
        /// contained in the Project for this Block.
        /// </summary>
        public override void UpdateXRef()
        {
            //NoOp does not impact XRef
        }

        public override void ImportDataItems(Project sourceProject, Boolean importTagNames, ErrorList importMessage)
        {
            //NoOp should not be coded to deal with importing projects with Tag Name conflicts
            //NoOp does not import DIs
        }
        #endregion


    }
}
