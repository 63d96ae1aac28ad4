using System;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Shaped like NoOpExpression: it parses anything, prints as empty and is always valid and
    /// empty.
    /// </summary>
    public class RungEndExpression : ExpressionBase
    {
        public RungEndExpression(BlockBase block) : base(block) { }

        public override void Clear() {}

        public override bool StringToExpression(string str)
        {
            return true;
        }

        private bool ValidateExpression()
        {
            //No Strings to Expression, no errors
            return true;
        }

        public override String ExpressionToString()
        {
            //No expression(s) to return 
            return String.Empty;
        }

        public override bool IsValid()
        {
            //There are no expressions to be invalid
            return true;
        }

        /// <summary>
        /// Always empty, so the rung end adds no display text or data items.
        /// </summary>
        public override bool IsEmpty()
        {
            return true;
        }


        public override void OffsetDataItems(DataItemOffsetObject dioo)
        {
            //There are no DI's to offset
        }

        public override void ReMapDataItems(ParamMapping paramMap)
        {
            //There are no DI's to remap
        }

    }
}
