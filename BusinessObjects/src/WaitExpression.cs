using System;
using System.Diagnostics;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Wait(Reg1)
    /// Wait(100)
    /// </summary>
    public class WaitExpression : ExpressionBase
    {

        private const String WAIT_EXPRESSION_TOKEN = "Wait";

        //Editable Properties
        private ExpressionOperand _WaitTimeOperand;
        #region Mutators
        public ExpressionOperand WaitTimeOperand { [DebuggerStepThrough] get { return _WaitTimeOperand; } }
        #endregion

        public WaitExpression(BlockBase block)
            : base(block)
        {
            // The operand shares this expression's error list, so problems it reports show up in
            // IsValid's count.
            _WaitTimeOperand = new ExpressionOperand(block.FlowChart.Project, _Errors);
        }

        public override void Clear()
        {
            _WaitTimeOperand.Clear();
        }

        /// <summary>
        /// Converts a Wait expression string into an instance of a WaitExpression.  Assume no invalid text.
        /// </summary>
        /// <param name="str">String in the form of 'Wait(Sec:0.000)'</param>
        /// <returns>'true' if string is valid, 'false' otherwise</returns>
        public override Boolean StringToExpression(String str)
        {
            // Reset first, so a failed parse never leaves the old operand values in place.
            Clear();

            // Trim's result is discarded, so surrounding spaces are not removed before the split.
            str.Trim();
            if (str.Length == 0)
            {
                //Empty Expression, assume default of 0
                _WaitTimeOperand.DiType = DITypes.Constant;
                _WaitTimeOperand.DiSubType = DISubTypes.Integer;
                // Empty text yields an Integer constant 0, which is not empty and which
                // IsWaitTimeZero reports as zero.
                _WaitTimeOperand.FormattedValue = "0";
                return true;
            }

            //Parse on the '(' and remove all '=' and end ')'
            String[] substrings = str.Split(new Char[] { '(', '=', ')' });
            if (substrings.Length != 3) return false;

            //Examine the receiving operand, set the OutOfRange flags if needed, parse the Token
            if (substrings[0] != WAIT_EXPRESSION_TOKEN) return false;
            // No result is checked here; only the debug assert below looks at the parsed type, so
            // in release an unparseable operand gets through with true.
            _WaitTimeOperand.ParseToken(substrings[1]);

            //All internal operands have already been verified to be consistent
            Debug.Assert(ValidateExpression(), "Validate Wait Expression"); 
            return true;
        }

        /// <summary>
        /// WaitTimeOperand datatype = constant and constant subtype = integer OR
        /// datatype = register
        /// </summary>
        /// <returns></returns>
        private Boolean ValidateExpression()
        {
            switch (_WaitTimeOperand.DiType)
            {
                case DITypes.Constant:
                    // Integer (a count of msec), mSec and HMS constants are accepted here.
                    return (_WaitTimeOperand.DiSubType == DISubTypes.Integer) ||
                           (_WaitTimeOperand.DiSubType == DISubTypes.mSec) ||
                           (_WaitTimeOperand.DiSubType == DISubTypes.HMS);
                case DITypes.GlobalRegister:
                    return true;
            }
            return false; //Should not get here!
        }

        /// <summary>
        /// Returns a string that represents the current instance
        /// </summary>
        /// <returns>Expression in the form of 'Wait(Sec:0.000)'</returns>
        public override String ExpressionToString()
        {
            return String.Format("{0}({1})",
                WAIT_EXPRESSION_TOKEN,
                _WaitTimeOperand.GetToken());
        }

        public override Boolean IsValid()
        {
            // Errors add up across calls because _Errors is not cleared here, so one bad check
            // keeps IsValid false until something else clears the list.
            if (!WaitTimeOperand.IsValid())
            _Errors.Add(String.Format(FlowChart_Resources.BlockErrorWait_InvalidOperand));

            return _Errors.Count == 0;
        }

        public override Boolean IsEmpty()
        {
            // Only an Unknown type counts as empty; a constant 0 is a configured wait.
            return _WaitTimeOperand.DiType == DITypes.Unknown;
        }

        public override void OffsetDataItems(DataItemOffsetObject dioo)
        {
            _WaitTimeOperand.OffsetDataItem(dioo);
        }

        public override void ReMapDataItems(ParamMapping paramMap)
        {
            //There are no DI's to remap
        }

        /// <summary>
        /// Returns true if the Wait Time = 0.  This is so important that we need public access
        /// to this method from outside the object.
        /// </summary>
        /// <returns></returns>
        public Boolean IsWaitTimeZero()
        {
            //If the wait time is a logical di the USER has to figure it out
            if (_WaitTimeOperand.DiType == DITypes.GlobalRegister) return false;
            // Only these three formatted texts count as zero; any other spelling of zero, such as
            // "0.0", is treated as non-zero.
            return ((_WaitTimeOperand.FormattedValue == "0") ||
                    (_WaitTimeOperand.FormattedValue == "0.000") ||
                    (_WaitTimeOperand.FormattedValue == "00:00:00"));
        }


    }
}
