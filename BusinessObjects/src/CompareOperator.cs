/*
 * Holds one comparison operator in two forms that must stay in step: an OpTypes value and its
 * token, such as ">=" or "InStr". The Type setter and the two-argument constructor derive the
 * token from the type, and ParseToken derives the type from the token. DisplayText looks the type
 * up in a static table of resource strings shared by all instances. IsEven is the only operator
 * that takes a single operand.
 */
#region Using Directives
using System;
using System.Collections.Generic;

using AppUtilities;
#endregion


namespace BusinessObjects
{
    #region Misc Classes
    public class CompareOperator
    {
        #region Private Data

        /// <summary>
        /// Holds one entry per OpTypes member; a new member needs an entry here, or DisplayText
        /// throws KeyNotFoundException for it. The resource texts are read once, when the table is
        /// initialized.
        /// </summary>
        private static SortedList<OpTypes, String> _Display = new SortedList<OpTypes, String>
        {
            {OpTypes.None, String.Empty},
            {OpTypes.Equal, FlowChart_Resources.BlockDisplay_CompareEqual},
            {OpTypes.Greater, FlowChart_Resources.BlockDisplay_CompareGreater},
            {OpTypes.Less, FlowChart_Resources.BlockDisplay_CompareLess},
            {OpTypes.InStr, FlowChart_Resources.BlockDisplay_CompareInStr},
            {OpTypes.GreaterOrEqual, FlowChart_Resources.BlockDisplay_CompareGreaterOrEqual},
            {OpTypes.LessOrEqual, FlowChart_Resources.BlockDisplay_CompareLessOrEqual},
            {OpTypes.NotEqual, FlowChart_Resources.BlockDisplay_CompareNotEqual},
            {OpTypes.IsEven, FlowChart_Resources.BlockDisplay_CompareIsEven},
        };

        private ErrorList _Errors;
        private OpTypes _Type;
        private String _Token;

        #endregion

        public enum OpTypes
            {
                None,
                Equal,
                Greater,
                Less,
                InStr,
                GreaterOrEqual,
                LessOrEqual,
                NotEqual,
                IsEven
            }
          
        /// <summary>
        /// Starts with no operator, so IsValid stays false until Type is set or a token is parsed.
        /// </summary>
        public CompareOperator(ErrorList errors)
        {
            _Errors = errors;
            _Type = OpTypes.None;
            _Token = String.Empty;
        }

        public OpTypes Type
        {
            get { return _Type; }
            // An undefined enum value throws before either field changes, so the previous operator
            // stays intact.
            set
            {
                switch (value)
                {
                    case OpTypes.None:
                        _Token = String.Empty;
                        break;
                    case OpTypes.Equal:
                        _Token = "=";
                        break;
                    case OpTypes.Greater:
                        _Token = ">";
                        break;
                    case OpTypes.Less:
                        _Token = "<";
                        break;
                    case OpTypes.InStr:
                        _Token = "InStr";
                        break;
                    case OpTypes.GreaterOrEqual:
                        _Token = ">=";
                        break;
                    case OpTypes.LessOrEqual:
                        _Token = "<=";
                        break;
                    case OpTypes.NotEqual:
                        _Token = "<>";
                        break;
                    case OpTypes.IsEven:
                        _Token = "IsEven";
                        break;
                    default:
                        throw new Exception("Internal Error - Compare Operator set to invalid OpTypes.");
                }
                _Type = value;
            }
        }

        public String Token
        {
            get { return _Token; }
        }

        /// <summary>
        /// Builds the token the same way the setter does, except that there is no case for None and
        /// undefined values are not rejected.
        /// </summary>
        public CompareOperator(ErrorList errors, OpTypes type)
        {
            _Errors = errors;
            _Type = type;
            switch (type)
            {
                case OpTypes.Equal:
                    _Token = "=";
                    break;
                case OpTypes.Greater:
                    _Token = ">";
                    break;
                case OpTypes.Less:
                    _Token = "<";
                    break;
                case OpTypes.InStr:
                    _Token = "InStr";
                    break;
                case OpTypes.GreaterOrEqual:
                    _Token = ">=";
                    break;
                case OpTypes.LessOrEqual:
                    _Token = "<=";
                    break;
                case OpTypes.NotEqual:
                    _Token = "<>";
                    break;
                case OpTypes.IsEven:
                    _Token = "IsEven";
                    break;
            }
        }

        /// <summary>
        /// Returns to the same state the one-argument constructor gives.
        /// </summary>
        public void Clear()
        {
            _Type = OpTypes.None;
            _Token = String.Empty;
        }

        /// <summary>
        /// Reverses the setter's token table and then stores the token as given. Matching is exact
        /// and case-sensitive, so "instr", an empty string, null or padded text throw and leave
        /// both fields unchanged.
        /// </summary>
        public void ParseToken(String operatorString)
        {
            switch ( operatorString )
            {
                case "=":
                    _Type = OpTypes.Equal;
                    break;
                case ">":
                    _Type = OpTypes.Greater;
                    break;
                case "<":
                    _Type = OpTypes.Less;
                    break;
                case "InStr":
                    _Type = OpTypes.InStr;
                    break;
                case ">=":
                    _Type = OpTypes.GreaterOrEqual;
                    break;
                case "<=":
                    _Type = OpTypes.LessOrEqual;
                    break;
                case "<>":
                    _Type = OpTypes.NotEqual;
                    break;
                case "IsEven":
                    _Type = OpTypes.IsEven;
                    break;
                default: 
                    throw new Exception("CompareOperator.ParseToken: Invalid token in expression!");
            }
            _Token = operatorString;
        }

        /// <summary>
        /// Set means any type other than None.
        /// </summary>
        public Boolean IsValid()
        {
            return (_Type != OpTypes.None);
        }

        /// <summary>
        /// False only for IsEven; every other type, None included, reports true.
        /// </summary>
        public Boolean IsBinary
        {
            get { return (_Type != OpTypes.IsEven); }
        }

        /// <summary>
        /// Returns the resource text stored for the type, not the token, so the same operator can
        /// read differently here than in the expression text.
        /// </summary>
        public String DisplayText
        {
            get { return _Display[_Type]; }
        }

        public override String ToString()
        {
            return DisplayText;
        }
    }
    #endregion
}
