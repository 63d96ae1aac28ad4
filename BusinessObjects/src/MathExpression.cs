// ****************************************************************************
//
//   E X P R E S S I O N   C L A S S
//
// This class verifies and parses the math expression embedded in a block.
//
// ****************************************************************************
// All data is private in this class since it must be maintained in sync.
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Data;

using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Math block expression class.
	/// </summary>
    public class MathExpression : ExpressionBase
    {
        /// <summary>
        /// Literal that StringToExpression requires between the result operand and the first
        /// operand, and that ExpressionToString writes back in the same position.
        /// </summary>
        private const string MATH_EXPRESSION_TOKEN = "=" ;

        /// <summary>
        /// The four parts of a 'result = first op second' expression. Each is created once in the
        /// constructor and is afterwards only cleared or reparsed, so the getters below always
        /// return the same instances.
        /// </summary>
        private ExpressionOperand _FirstOperand ;
        private MathOperator _Operator ;
        private ExpressionOperand _SecondOperand ;
        private ExpressionOperand _ResultOperand ;

        /// <summary>
        /// Combo box sources filled lazily by the Get...DataTable methods. Each stays null until
        /// its builder runs and is disposed in Dispose only if it was built.
        /// </summary>
        private DataTable _FirstOperandTypeDataTable; // for block dialog combobox
        private DataTable _SecondOperandTypeDataTable; // for block dialog combobox
        private DataTable _OperatorDataTable; // for block dialog combobox
        private DataTable _ResultTypeDataTable; // for block dialog combobox
        /// <summary>
        /// Sub types the dialog may offer for this block, set to date, time and numeric in the
        /// constructor.
        /// </summary>
        private List<DISubTypes> _AllowedSubTypeList ;

        #region Properties (to support databinding in the dialog)

        public ExpressionOperand FirstOperand
        {
            get { return _FirstOperand; }
        }

        public MathOperator Operator
        {
            get { return _Operator; }
        }

        public ExpressionOperand SecondOperand
        {
            get { return _SecondOperand; }
        }

        public ExpressionOperand ResultDataItem
        {
            get { return _ResultOperand; }
        }

        // for block dialog combobox
        public DataTable ResultTypeDataTable
        {
            // Null until GetResultTypeDataTable has run, so that method must be called before
            // binding to this property.
            get { return _ResultTypeDataTable; }
        }

        // for block dialog combobox
        public DataTable FirstOperandTypeDataTable
        {
            // Null until GetFirstOperandTypeDataTable has run.
            get { return _FirstOperandTypeDataTable; }
        }

        // for block dialog combobox
        public DataTable SecondOperandTypeDataTable
        {
            // Null until GetSecondOperandTypeDataTable has run.
            get { return _SecondOperandTypeDataTable; }
        }

        // for block dialog combobox
        public DataTable OperatorDataTable
        {
            // Null until GetOperatorDataTable has run.
            get { return _OperatorDataTable; }
        }

        public List<DISubTypes> AllowedSubTypeList
        {
            get { return _AllowedSubTypeList ; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Each operand is bound to the owning project and handed the same _Errors list, and that
        /// list is what IsValid counts when judging success.
        /// </summary>
        public MathExpression(BlockBase block) : base(block)
        {
            _FirstOperand = new ExpressionOperand(block.FlowChart.Project, _Errors);
            _Operator = new MathOperator(_Errors);
            _SecondOperand = new ExpressionOperand(block.FlowChart.Project, _Errors);
            _ResultOperand = new ExpressionOperand(block.FlowChart.Project, _Errors) ;
            _AllowedSubTypeList = new List<DISubTypes> { DISubTypes.Date, DISubTypes.Time, DISubTypes.Numeric } ;
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// Resets every part, including the result operand, but leaves the cached combo box tables
        /// in place so they are not rebuilt.
        /// </summary>
        public override void Clear()
        {
            _FirstOperand.Clear();
            _SecondOperand.Clear();
            _Operator.Clear();
            _ResultOperand.Clear();
        }


        /// <summary>
        /// Reads 'result = first op second' left to right, with each GetToken call moving ii past
        /// the token it returns. Clear runs first, so a blank string yields a cleared expression
        /// and true. A missing equals sign returns false after the result operand has already been
        /// parsed, so that operand stays set. An unknown operator token makes
        /// MathOperator.ParseToken throw instead of returning false.
        /// </summary>
        public override bool StringToExpression(string str)
        {
            Clear();

            // remove any leading or trailing white space
            str = str.Trim();

            // check for null string
            if (str.Length == 0) return true; // successful

            // Cursor into str, passed by ref so that each GetToken call resumes where the previous
            // one stopped.
            int ii = 0;

            // now, break the string up into its component parts and parse what we have accompli

            // first token is the result operand
            _ResultOperand.ParseToken(GetToken(str, ref ii)) ;

            // next token is equal sign.  always present, but we want to look for errors
            if (GetToken(str, ref ii) != MATH_EXPRESSION_TOKEN) return false ; // Parse error

            // next token is the first operand
            _FirstOperand.ParseToken(GetToken(str, ref ii)) ;
            // Converts tag calculation choices into their stored form. Constant variants become a
            // date constant value and floating variants become an integer register, with TCField
            // recording whether the date part or the time-of-day part is meant. For example,
            // TagCalculationTODFloating becomes IntRegister with TCField set to TODValue.
            switch (_FirstOperand.DiType)
            {
                case DITypes.TagCalculationDateConstant :
                    _FirstOperand.DiType = DITypes.DateConstantValue ;
                    _FirstOperand.TCField = TCFields.DateValue ;
                    break ;
                case DITypes.TagCalculationDateFloating :
                    _FirstOperand.DiType = DITypes.IntRegister ;
                    _FirstOperand.TCField = TCFields.DateValue ;
                    break;
                case DITypes.TagCalculationTODConstant :
                    _FirstOperand.DiType = DITypes.DateConstantValue;
                    _FirstOperand.TCField = TCFields.TODValue;
                    break;
                case DITypes.TagCalculationTODFloating :
                    _FirstOperand.DiType = DITypes.IntRegister;
                    _FirstOperand.TCField = TCFields.TODValue;
                    break;

                // Shouldn't see these; they should have been derived by above parsing/mapping
                case DITypes.IntRegister:
                case DITypes.DateConstantValue:
                case DITypes.TagCalculationDateUntilTimerValue:
                case DITypes.TagCalculationDateSinceReferenceTimeValue:
                case DITypes.TagCalculationTODConstantValue:
                case DITypes.TagCalculationTODFloatingValue:
                    // Throwing here abandons the parse with the result operand already filled in,
                    // because Clear ran before any token was read.
                    throw new Exception("MathExpression.StringToExpression: Invalid FirstOperand T/C reference.");

                // let all other data types thru for now; they will be validated later
                default:
                    break;
            }

            // next token is the math operator
            _Operator.ParseToken(GetToken(str, ref ii)) ;

            // if it is a binary operator (ie '+ - / *') there will be a second operand.
            // if it is a unary operator (ie '~') there are no second symbols at all
            if (_Operator.IsBinary)
            {
                // next token is the second operand
                _SecondOperand.ParseToken(GetToken(str, ref ii)) ;
                // Applies the same mapping as for the first operand, but only when the operator
                // takes a second operand. With a unary operator, the second operand stays as Clear
                // left it.
                switch (_SecondOperand.DiType)
                {
                    case DITypes.TagCalculationDateConstant :
                        _SecondOperand.DiType = DITypes.DateConstantValue;
                        _SecondOperand.TCField = TCFields.DateValue;
                        break;
                    case DITypes.TagCalculationTODConstant :
                        _SecondOperand.DiType = DITypes.DateConstantValue;
                        _SecondOperand.TCField = TCFields.TODValue;
                        break;
                    case DITypes.TagCalculationDateFloating :
                        _SecondOperand.DiType = DITypes.IntRegister ;
                        _SecondOperand.TCField = TCFields.DateValue;
                        break;
                    case DITypes.TagCalculationTODFloating :
                        _SecondOperand.DiType = DITypes.IntRegister;
                        _SecondOperand.TCField = TCFields.TODValue;
                        break;

                    // Shouldn't see these; they should have been derived by above parsing/mapping
                    case DITypes.IntRegister:
                    case DITypes.DateConstantValue:
                    case DITypes.TagCalculationDateUntilTimerValue:
                    case DITypes.TagCalculationDateSinceReferenceTimeValue:
                    case DITypes.TagCalculationTODConstantValue:
                    case DITypes.TagCalculationTODFloatingValue:
                        throw new Exception("MathExpression.StringToExpression: Invalid SecondOperand T/C reference.");

                    // let all the rest thru for now; they will be validated later
                    default:
                        break;
                }
            }

            // True only means the text had the expected shape. Whether the operands are usable is
            // decided later by IsValid.
            return true ;
        }


        /// <summary>
        /// Writes the parts in the same order that StringToExpression reads them, separated by
        /// single spaces. An empty expression gives an empty string.
        /// </summary>
        public override string ExpressionToString()
        {
            if (IsEmpty()) return string.Empty;
            else
                // result, equal sign, first operand, operator and second operand separated by spaces
                return string.Format("{0} {1} {2} {3} {4}", _ResultOperand.GetToken(), MATH_EXPRESSION_TOKEN, _FirstOperand.GetToken(), _Operator.Token, _SecondOperand.GetToken());
        }


        /// <summary>
        /// Runs every check instead of stopping at the first failure, so all problems are listed
        /// together. Success is judged against the error count on entry, so errors already in the
        /// shared list before the call do not make this call fail.
        /// </summary>
        public override bool IsValid()
        {
            int initialErrorCount = _Errors.Count;

            // if both operands are zero & operator is zero, the block must be an empty one...
            if (this.IsEmpty())
            {
                // An empty expression reports only this one message and skips the per-operand
                // checks.
                _Errors.Add(FlowChart_Resources.BlockErrorMath_EmptyExpression);
                return false;
            }

            if (!ResultDataItem.IsValid())
            {
                _Errors.Add(string.Format(FlowChart_Resources.BlockErrorMath_NoOperandType, FlowChart_Resources.BlockTextMath_Result));
            }
            if (!FirstOperand.IsValid())
            {
                _Errors.Add(string.Format(FlowChart_Resources.BlockErrorMath_NoOperandType, FlowChart_Resources.BlockTextMath_FirstOperand));
            }
            if (!Operator.IsValid())
            {
                _Errors.Add(FlowChart_Resources.BlockErrorMath_MissingOperator);
            }

            // binary operators have a second operand; unary operators do not
            if (Operator.IsBinary)
            {
                // An operator still at None also reports IsBinary as true, so a missing operator
                // leads to this second operand check as well.
                if (!SecondOperand.IsValid())
                {
                    _Errors.Add(string.Format(FlowChart_Resources.BlockErrorMath_NoOperandType, FlowChart_Resources.BlockTextMath_SecondOperand));
                }
            }

            // errors are added as encountered so to make sure we don't miss anything...
            return (_Errors.Count == initialErrorCount);
        }


        /// <summary>
        /// The result operand is not considered. An expression that has only a result set still
        /// counts as empty, so IsValid reports the empty-expression error and ExpressionToString
        /// returns an empty string.
        /// </summary>
        public override bool IsEmpty()
        {
            return ((FirstOperand.DiType == DITypes.Null)
                && (Operator.Type == MathOperator.OpTypes.None)
                && (SecondOperand.DiType == DITypes.Null)
                );
        }

        /// <summary>
        /// Builds display text for a date or time-of-day operand, writing '??' (or '????' for the
        /// year) in place of each field whose ignore flag is set. Operands of any other sub type
        /// produce an empty string.
        /// </summary>
        public string GetLocalizedDateTimeDisplayTextWithIgnores(ExpressionOperand operand)
        {
            var sb = new StringBuilder(20);

            // The separator and the lowercased short date pattern both come from the current UI
            // culture, so the field order follows the user's locale.
            var dateCharacter = CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator;
            var formatString = CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern.ToLower();

            var dt = operand.GetDateTimeValue();

            if (operand.DiSubType == DISubTypes.Date)
            {
                // get date strings
                var monthStr = (operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Month) ? "??" : dt.Month.ToString());
                // Day and month are written without zero padding, unlike the time fields below.
                var dayStr = (operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Day) ? "??" : dt.Day.ToString());
                var yearStr = (operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Year) ? "????" : dt.Year.ToString());

                // we have to put together date taking into account local formatting
                // order index and d,y,m
                var order = new SortedList<int, char>
                {
                    {formatString.IndexOf('d'), 'd'}, 
                    {formatString.IndexOf('m'), 'm'}, 
                    {formatString.IndexOf('y'), 'y'}
                };
                // The SortedList keys are the positions of 'd', 'm' and 'y' in the lowercased
                // pattern, so Values come out in display order. For a pattern of 'dd.MM.yyyy' the
                // keys are 0, 3 and 6, giving day, month, year. With day 7, month and year ignored
                // and a '.' separator, the text is '7.??.????'.
                for (int i = 0; i < 3; i++)
                {
                    switch (order.Values[i])
                    {
                        case 'd':
                            sb.Append(dayStr);
                            break;
                        case 'y':
                            sb.Append(yearStr);
                            break;
                        case 'm':
                            sb.Append(monthStr);
                            break;
                    }
                    // Puts a separator only between the three fields, never after the last one.
                    if (i < 2) sb.Append(dateCharacter);
                }
            }

            if (operand.DiSubType == DISubTypes.TimeOfDay)
            {
                // Time fields use the 'd2' format, so 5 is written as '05'. The order is always
                // hours, minutes, seconds, whatever the culture.
                sb.Append(operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Hour) ? "??" : dt.Hour.ToString("d2"));
                sb.Append(':');
                sb.Append(operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Minute) ? "??" : dt.Minute.ToString("d2"));
                sb.Append(':');
                sb.Append(operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Second) ? "??" : dt.Second.ToString("d2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Shifts the data item references of the three operands. The operator holds no data item
        /// and is not touched.
        /// </summary>
        public override void OffsetDataItems(DataItemOffsetObject dioo)
        {
            _ResultOperand.OffsetDataItem(dioo);
            _FirstOperand.OffsetDataItem(dioo);
            _SecondOperand.OffsetDataItem(dioo);
        }

        public override void ReMapDataItems(ParamMapping paramMap)
        {
        }

        #region Combo Box Type Functions (for block dialog)

        /// <summary>
        /// Fills the result type table once; later calls return at once, so registers added to the
        /// project afterwards do not appear in it. Each row holds Index, the DITypes value to store
        /// and the localized name to show. Real and integer registers are offered only when the
        /// project defines at least one of that type. Index stays contiguous because it is
        /// incremented only when a row is added.
        /// </summary>
        public void GetResultTypeDataTable()
        {
            if (_ResultTypeDataTable != null)
                return;

            _ResultTypeDataTable = new DataTable();
            var dt = _ResultTypeDataTable;

            dt.Columns.Add("Index", typeof(int));
            dt.Columns.Add("FormattedValue", typeof(DITypes));
            dt.Columns.Add("Display", typeof(string));

            DataRowCollection rows = dt.Rows;

            rows.Clear();
            int index = 0;
            rows.Add(new object[] { index++, DITypes.IntConstant, App.DINameLocalized[DITypes.IntConstant] });
            rows.Add(new object[] { index++, DITypes.TagCalculationDateConstant, App.DINameLocalized[DITypes.TagCalculationDateConstant] });
            rows.Add(new object[] { index++, DITypes.TagCalculationTODConstant, App.DINameLocalized[DITypes.TagCalculationTODConstant] });
            if (_Block.FlowChart.Project.DataItemView(DITypes.RealRegister).Count > 0)
            {
                rows.Add(new object[] { index++, DITypes.RealRegister, App.DINameLocalized[DITypes.RealRegister] });
            }
            if (_Block.FlowChart.Project.DataItemView(DITypes.IntRegister).Count > 0)
            {
                rows.Add(new object[] { index++, DITypes.IntRegister, App.DINameLocalized[DITypes.IntRegister] });
            }
            // AcceptChanges marks the newly added rows as unchanged, so the filled table has no
            // pending edits.
            dt.AcceptChanges();
            return;
        }

        /// <summary>
        /// Uses the same layout and caching as the result table, but also offers date registers
        /// when the project has any, and always lists the time-of-day register last.
        /// </summary>
        public void GetFirstOperandTypeDataTable()
        {
            if (_FirstOperandTypeDataTable != null)
                return;

            _FirstOperandTypeDataTable = new DataTable();
            var dt = _FirstOperandTypeDataTable;

            dt.Columns.Add("Index", typeof(int));
            dt.Columns.Add("FormattedValue", typeof(DITypes));
            dt.Columns.Add("Display", typeof(string));

            DataRowCollection rows = dt.Rows;

            rows.Clear();
            int index = 0;
            rows.Add(new object[] { index++, DITypes.IntConstant, App.DINameLocalized[DITypes.IntConstant] });
            rows.Add(new object[] { index++, DITypes.TagCalculationDateConstant, App.DINameLocalized[DITypes.TagCalculationDateConstant] });
            rows.Add(new object[] { index++, DITypes.TagCalculationTODConstant, App.DINameLocalized[DITypes.TagCalculationTODConstant] });
            if (_Block.FlowChart.Project.DataItemView(DITypes.DateRegister).Count > 0)
            {
                rows.Add(new object[] { index++, DITypes.DateRegister, App.DINameLocalized[DITypes.DateRegister] });
            }
            if (_Block.FlowChart.Project.DataItemView(DITypes.RealRegister).Count > 0)
            {
                rows.Add(new object[] { index++, DITypes.RealRegister, App.DINameLocalized[DITypes.RealRegister] });
            }
            if (_Block.FlowChart.Project.DataItemView(DITypes.IntRegister).Count > 0)
            {
                rows.Add(new object[] { index++, DITypes.IntRegister, App.DINameLocalized[DITypes.IntRegister] });
            }
            rows.Add(new object[] { index++, DITypes.TODRegister, App.DINameLocalized[DITypes.TODRegister] });
            dt.AcceptChanges();
            return;
        }


        /// <summary>
        /// Builds the same choices as the first operand table in a separate table, so each combo
        /// box binds to its own source.
        /// </summary>
        public void GetSecondOperandTypeDataTable()
        {
            if (_SecondOperandTypeDataTable != null)
                return;

            _SecondOperandTypeDataTable = new DataTable();
            var dt = _SecondOperandTypeDataTable;

            dt.Columns.Add("Index", typeof(int));
            dt.Columns.Add("FormattedValue", typeof(DITypes));
            dt.Columns.Add("Display", typeof(string));

            DataRowCollection rows = dt.Rows;

            rows.Clear();
            int index = 0;
            rows.Add(new object[] { index++, DITypes.IntConstant, App.DINameLocalized[DITypes.IntConstant] });
            rows.Add(new object[] { index++, DITypes.TagCalculationDateConstant, App.DINameLocalized[DITypes.TagCalculationDateConstant] });
            rows.Add(new object[] { index++, DITypes.TagCalculationTODConstant, App.DINameLocalized[DITypes.TagCalculationTODConstant] });
            if (_Block.FlowChart.Project.DataItemView(DITypes.DateRegister).Count > 0)
            {
                rows.Add(new object[] { index++, DITypes.DateRegister, App.DINameLocalized[DITypes.DateRegister] });
            }
            if (_Block.FlowChart.Project.DataItemView(DITypes.RealRegister).Count > 0)
            {
                rows.Add(new object[] { index++, DITypes.RealRegister, App.DINameLocalized[DITypes.RealRegister] });
            }
            if (_Block.FlowChart.Project.DataItemView(DITypes.IntRegister).Count > 0)
            {
                rows.Add(new object[] { index++, DITypes.IntRegister, App.DINameLocalized[DITypes.IntRegister] });
            }
            rows.Add(new object[] { index++, DITypes.TODRegister, App.DINameLocalized[DITypes.TODRegister] });
            dt.AcceptChanges();
            return;
        }


        /// <summary>
        /// Lists the operators in a fixed order with localized names. Negate comes last and is the
        /// only choice that IsBinary reports as not taking a second operand.
        /// </summary>
        public void GetOperatorDataTable()
        {
            if (_OperatorDataTable != null)
                return;

            _OperatorDataTable = new DataTable();
            var dt = _OperatorDataTable;

            dt.Columns.Add("Index", typeof(int));
            dt.Columns.Add("FormattedValue", typeof(MathOperator.OpTypes));
            dt.Columns.Add("Display", typeof(string));

            DataRowCollection rows = dt.Rows;

            rows.Clear();
            int index = 0;
            rows.Add(new object[] { index++, MathOperator.OpTypes.Plus, FlowChart_Resources.BlockText_Plus });
            rows.Add(new object[] { index++, MathOperator.OpTypes.Minus, FlowChart_Resources.BlockText_Minus });
            rows.Add(new object[] { index++, MathOperator.OpTypes.Multiply, FlowChart_Resources.BlockText_Multiply });
            rows.Add(new object[] { index++, MathOperator.OpTypes.Divide, FlowChart_Resources.BlockText_Divide });
            rows.Add(new object[] { index++, MathOperator.OpTypes.Modulus, FlowChart_Resources.BlockText_Modulus });
            rows.Add(new object[] { index++, MathOperator.OpTypes.Negate, FlowChart_Resources.BlockText_Negate });
            dt.AcceptChanges();
            return;
        }
        #endregion

        /// <summary>
        /// Disposes only the tables that were actually built, then calls the base Dispose.
        /// </summary>
        public override void Dispose()
        {
            if (_FirstOperandTypeDataTable != null) _FirstOperandTypeDataTable.Dispose();
            if (_SecondOperandTypeDataTable != null) _SecondOperandTypeDataTable.Dispose();
            if (_OperatorDataTable != null) _OperatorDataTable.Dispose();
            if (_ResultTypeDataTable != null) _ResultTypeDataTable.Dispose();

            base.Dispose();
        }
        #endregion
    }
}
