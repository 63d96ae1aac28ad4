// ****************************************************************************
//
//   E X P R E S S I O N   C L A S S
//
// This class verifies and parses the expression embedded in a flowchart block.
//
// ****************************************************************************
// All data is private in this class since it must be maintained in sync.

using System;
using System.Globalization;
using AppUtilities;

using BusinessObjects;

namespace BusinessObjects
{
    /// <summary>
    /// This class verifies and parses the expression embedded in a
    /// flowchart 'Message' block.
    /// </summary>
    public class MessageExpression : ExpressionBase
    {
        private const string MESSAGE_EXPRESSION_TOKEN = "Message" ;
        private ExpressionOperand _Operand ;

        #region Properties

        public ExpressionOperand Operand
        {
            get { return _Operand ; }
        }
        #endregion

        #region Constructors

        public MessageExpression(BlockBase block)
            : base(block)
        {
            _Operand = new ExpressionOperand(block.FlowChart.Project, _Errors);
        }
        #endregion

        #region Overridden Methods

        public override void Clear()
        {
            _Operand.DiType = DITypes.MessageDataType ;
            _Operand.DiSubType = DISubTypes.Numeric ;
            // -1 is the empty marker that IsEmpty tests for. Clear keeps the operand type as a
            // message reference.
            _Operand.LogicalIndex = -1 ;
        }

        public override bool StringToExpression(string str)
        {
            Clear();

            // remove any leading or trailing white space
            str = str.Trim();

            // check for null string
            if (str.Length == 0) return true; // successful

            // str is of the form:
            // "Message(MSG=xxx"
            // break the string up into its component parts 

            string[] strArray = str.Split(new char[] { '(', '=' });

            if (strArray.Length != 3) return false;
            if (strArray[0] != MESSAGE_EXPRESSION_TOKEN) return false;
            if (strArray[1] != "MSG") return false;

            int index ;
            // Parsed with the invariant culture so that stored text reads the same in every
            // locale. A negative number is accepted here and is rejected later by IsValid.
            if (!int.TryParse(strArray[2], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out index)) return false;
            _Operand.LogicalIndex = index ;

            return true;
        }

        public override string ExpressionToString()
        {
            // Written without a closing parenthesis so that StringToExpression can read it back.
            // An empty expression comes out as "Message(MSG=-1".
            return string.Format("{0}(MSG={1}", MESSAGE_EXPRESSION_TOKEN, _Operand.LogicalIndex);
        }

        public override bool IsValid()
        {
            if (_Operand.LogicalIndex < 0) _Errors.Add(FlowChart_Resources.BlockErrorDisplay_InvalidMessageNumber);
            // Any error already in the shared list also makes this return false.
            return (_Errors.Count == 0);
        }

        public override bool IsEmpty()
        {
            return (_Operand.LogicalIndex == -1);
        }

        public override void OffsetDataItems(DataItemOffsetObject dioo)
        {
            _Operand.OffsetDataItem(dioo);
        }

        public override void ReMapDataItems(ParamMapping paramMap)
        {
        }
        #endregion
    }
}
