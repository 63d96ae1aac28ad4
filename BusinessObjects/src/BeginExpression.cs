using System;
using System.Collections.Generic;
using System.Text;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// The expression of the Begin block of an object chart: the parameters the object exposes,
    /// each a data item operand with its mapping type. The string form is
    /// 'Begin(token=ParamType,token=ParamType,...)', with each operand written by
    /// ExpressionOperand.GetToken; 'Begin()' is an object without parameters and an empty string
    /// parses to an empty list.
    /// </summary>
    public class BeginExpression : ExpressionBase
    {
        private const String BEGIN_EXPRESSION_TOKEN = "Begin";

        private List<ExpressionOperand> _Parameters;

        public BeginExpression(BlockBase block) : base(block)
        {
            _Parameters = new List<ExpressionOperand>();
        }

        /// <summary>The parameters of the object.</summary>
        public List<ExpressionOperand> Parameters
        {
            get { return _Parameters; }
        }

        public void SortByLID()
        {
            _Parameters.Sort(ExpressionOperand.CompareByLID);
        }

        public override void Clear()
        {
            _Parameters.Clear();
        }

        public override bool StringToExpression(string exprString)
        {
            Clear();
            if (exprString.Length == 0)
            {
                //Empty Expression, not an error
                return true;
            }
            if (!exprString.StartsWith(BEGIN_EXPRESSION_TOKEN + "(") || !exprString.EndsWith(")"))
                return false;

            string body = exprString.Substring(BEGIN_EXPRESSION_TOKEN.Length + 1,
                                               exprString.Length - BEGIN_EXPRESSION_TOKEN.Length - 2);
            foreach (string item in body.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The mapping type follows the last '=', so a token may itself hold one.
                int typeIndex = item.LastIndexOf('=');
                if (typeIndex <= 0)
                    return false;
                ExpressionOperand.ParamTypes paramType;
                if (!Enum.TryParse(item.Substring(typeIndex + 1), out paramType))
                    return false;
                ExpressionOperand parameter = new ExpressionOperand(_Project, _Errors);
                if (!parameter.TryParseToken(item.Substring(0, typeIndex)))
                    return false;
                parameter.ParamType = paramType;
                _Parameters.Add(parameter);
            }
            return true;
        }

        public override string ExpressionToString()
        {
            StringBuilder sb = new StringBuilder(BEGIN_EXPRESSION_TOKEN);
            sb.Append('(');
            for (int i = 0; i < _Parameters.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                sb.Append(_Parameters[i].GetToken());
                sb.Append('=');
                sb.Append(_Parameters[i].ParamType.ToString());
            }
            sb.Append(')');
            return sb.ToString();
        }

        /// <summary>
        /// Every parameter needs a mapping type, and no data item may be listed twice. The problems
        /// found are added to Errors.
        /// </summary>
        public override bool IsValid()
        {
            bool valid = true;
            List<string> tokens = new List<string>();
            foreach (ExpressionOperand parameter in _Parameters)
            {
                string token = parameter.GetToken();
                // A mapping type is asked for only where the Begin dialog offers one.
                if (App.Config_ObjectMappingEnabled && parameter.ParamType == ExpressionOperand.ParamTypes.None)
                {
                    _Errors.Add(string.Format("Parameter {0} has no mapping type.", parameter.Logical_ID));
                    valid = false;
                }
                if (tokens.Contains(token))
                {
                    _Errors.Add(string.Format("Parameter {0} is listed more than once.", parameter.Logical_ID));
                    valid = false;
                }
                tokens.Add(token);
            }
            return valid;
        }

        public override bool IsEmpty()
        {
            return _Parameters.Count == 0;
        }

        public override void OffsetDataItems(DataItemOffsetObject dioo)
        {
            foreach (ExpressionOperand parameter in _Parameters)
                parameter.OffsetDataItem(dioo);
        }

        public override void ReMapDataItems(ParamMapping paramMap)
        {
            foreach (ExpressionOperand parameter in _Parameters)
                parameter.MapDataItem(paramMap);
        }
    }
}
