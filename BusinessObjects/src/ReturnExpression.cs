using System;
using System.Diagnostics;
using AppUtilities;

namespace BusinessObjects
{
    public class ReturnExpression : ExpressionBase
    {
        private const String RETURN_EXPRESSION_TOKEN = "Return";

        //Editable Properties
        ConnectionTypes _ExitType;

        #region Mutators
        public ConnectionTypes ExitType { [DebuggerStepThrough] get { return _ExitType; } [DebuggerStepThrough] set { _ExitType = value; } }
        #endregion

        public ReturnExpression(BlockBase block) : base(block) { _ExitType = ConnectionTypes.Unknown; }

        public override void Clear()
        {
            //No internals to clear
        }

        /// <summary>
        /// Converts a Return expression string into an instance of a ReturnExpression.
        /// </summary>
        /// <param name="str">String in the form of 'Return(Aux)'</param>
        /// <returns></returns>
        public override bool StringToExpression(string str)
        {
            // Set before the empty check, so empty text gives Aux while a failed parse can leave
            // Aux or a partial result.
            _ExitType = ConnectionTypes.Aux;

            // Trim returns a new string and the result is discarded, so leading and trailing
            // spaces stay and "Return(Aux)" with a trailing space still splits into three parts.
            str.Trim();
            if (str.Length == 0)
            {
                //Empty Expression, not an error
                return true;
            }

            //Parse on the '(' and remove all '=' and end ')'
            String[] substrings = str.Split(new Char[] { '(', '=', ')' });
            // "Return(Aux)" splits into "Return", "Aux" and "" (the text after the ')'), so a
            // well-formed expression gives exactly three parts.
            if (substrings.Length != 3) return false;

            //Check the Token, then parse the exit type
            if (substrings[0] != RETURN_EXPRESSION_TOKEN) return false;

            // Enum.Parse also accepts numeric text such as "5", even where 5 names no member, so
            // those values get through as well.
            try { _ExitType = (ConnectionTypes)Enum.Parse(typeof(ConnectionTypes), substrings[1]); }
            catch (Exception) { return false; }

            return true;
        }

        private bool ValidateExpression()
        {
            //There is no need to check any subexpression, as no 
            //invalid inputs are possible
            return true;
        }

        /// <summary>
        /// Returns a string that represents the current instance
        /// </summary>
        /// <returns>Expression in the form of 'Return(Aux)'</returns>
        public override String ExpressionToString()
        {
            // Writes the enum member name, so the output reads back through StringToExpression.
            // Unknown becomes "Return(Unknown)".
            return String.Format("{0}({1})", RETURN_EXPRESSION_TOKEN, _ExitType);
        }

        public override bool IsValid()
        {
            //No possible invalid expression/operand input
            return true;
        }

        /// <summary>
        /// Never empty, unlike the NoOp and RungEnd expressions, so callers always treat a Return
        /// as configured.
        /// </summary>
        public override bool IsEmpty()
        {
            //No possible empty inputs
            return false;
        }


        public override void OffsetDataItems(DataItemOffsetObject dioo)
        {
            //No data items to offset
        }

        public override void ReMapDataItems(ParamMapping paramMap)
        {
            //No data items to remap
        }

    }
}
