/*
 * Holds one math block operator as two values kept in step: an OpTypes value and the one-character
 * token used in the expression text. ParseToken sets both from text. The Type setter and the
 * constructors derive the token from the type, and Clear resets both to None and an empty token.
 * The owning expression reads Token for its text form and IsBinary to decide whether a second
 * operand follows. DisplayText and ToString give a localized label looked up in a shared static
 * table.
 */
using System;
using System.Collections.Generic;

using BusinessObjects;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Math operator class
	/// </summary>
    public class MathOperator
    {
        // map MathOperator.OpTypes to a display string
        private static SortedList<OpTypes, string> _Display = new SortedList<OpTypes, string> 
        { 
            { OpTypes.None,     string.Empty }
            , { OpTypes.Negate, FlowChart_Resources.BlockDisplay_MathMinus }
            , { OpTypes.Plus,   FlowChart_Resources.BlockDisplay_MathPlus }
            , { OpTypes.Minus,  FlowChart_Resources.BlockDisplay_MathMinus }
            , { OpTypes.Multiply, FlowChart_Resources.BlockDisplay_MathMultiply }
            , { OpTypes.Divide, FlowChart_Resources.BlockDisplay_MathDivide }
            , { OpTypes.Modulus, FlowChart_Resources.BlockDisplay_MathModulus }
        };

        private ErrorList _Errors;

        // _Type holds the operator type...
        private OpTypes _Type ;
        /// <summary>
        /// Operator symbol in the expression text: '~', '+', '-', '*', '/' or '%', or an empty
        /// string for None.
        /// </summary>
        private string _Token ;

        public enum OpTypes
        {
            None,
            Negate,
            Plus,
            Minus,
            Multiply,
            Divide,
            Modulus
        }

        public MathOperator(ErrorList errors)
        {
            this._Errors = errors ;
            this._Type = OpTypes.None ;
            this._Token = string.Empty ;
        }

        #region Properties

        public OpTypes Type
        {
            get { return _Type; }
            // Setting the type rewrites the token to match, so Token and Type stay in step. An
            // integer cast outside the enum throws before _Type is changed.
            set
            {
                switch (value)
                {
                    case OpTypes.None:
                        _Token = string.Empty;
                        break;
                    case OpTypes.Negate:
                        _Token = "~";
                        break;
                    case OpTypes.Plus:
                        _Token = "+";
                        break;
                    case OpTypes.Minus:
                        _Token = "-";
                        break;
                    case OpTypes.Multiply:
                        _Token = "*";
                        break;
                    case OpTypes.Divide:
                        _Token = "/";
                        break;
                    case OpTypes.Modulus:
                        _Token = "%";
                        break;

                    default:
                        throw new Exception("Internal Error - Math Operator set to invalid OpTypes.");
                }
                _Type = value;
            }
        }

        public string Token
        {
            get { return _Token; }
        }


        #endregion

        #region Constructors

        /// <summary>
        /// Derives the token from the given type, using the same symbols as the Type setter.
        /// </summary>
        public MathOperator(ErrorList errors, OpTypes type)
        {
            this._Errors = errors;
            this._Type = type;
            switch (type)
            {
                case OpTypes.Negate:
                    _Token = "~";
                    break;
                case OpTypes.Plus:
                    _Token = "+";
                    break;
                case OpTypes.Minus:
                    _Token = "-";
                    break;
                case OpTypes.Multiply:
                    _Token = "*";
                    break;
                case OpTypes.Divide:
                    _Token = "/";
                    break;
                case OpTypes.Modulus:
                    _Token = "%";
                    break;
            }
        }
        #endregion

        #region Processing Functions

        /// <summary>
        /// Returns to the state the first constructor creates: no operator and an empty token.
        /// </summary>
        public void Clear()
        {
            this._Type = OpTypes.None;
            this._Token = string.Empty ;
        }

        // This function parses the string that contains the operator token and assigns
        // the parsed token to the MathOperator type.
        // The token is stored in MathOperatorstring format, so the token itself is unmodified
        // @param operatorString the string containing the operator
        public void ParseToken(string operatorString)
        {
            // Matching is exact with no trimming, so ' +' or an empty string throws. Only the six
            // operator symbols are accepted.
            switch (operatorString)
            {
                case "~":
                    _Type = OpTypes.Negate;
                    break;
                case "+":
                    _Type = OpTypes.Plus;
                    break;
                case "-":
                    _Type = OpTypes.Minus;
                    break;
                case "*":
                    _Type = OpTypes.Multiply;
                    break;
                case "/":
                    _Type = OpTypes.Divide;
                    break;
                case "%":
                    _Type = OpTypes.Modulus;
                    break;
                default:
                    throw new Exception("MathOperator.ParseToken: Invalid token in expression!");
            }
            // Reached only after a successful match, so the stored token is always one of the six
            // symbols.
            _Token = operatorString ;
        }
            
        public bool IsValid()
        {
            // None is the only invalid state. Any parsed or assigned operator counts as valid.
            return (_Type != OpTypes.None);
        }
        #endregion

        #region Utility Functions

        public bool IsBinary
        {
            // True for every type except Negate, including None, so an operator that has not been
            // chosen yet is treated as binary.
            get { return (_Type != OpTypes.Negate); }
        }

        public string DisplayText
        {
            // Every OpTypes value has an entry in _Display, so this lookup works for any defined
            // type. Negate and Minus share the same display string.
            get { return _Display[_Type]; }
        }

        public override string ToString()
        {
            return DisplayText;
        }
        #endregion
    }
}
