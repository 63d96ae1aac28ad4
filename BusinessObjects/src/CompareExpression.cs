/*
 * Holds one comparison for a flowchart block in the form "= first operator second", parses it from
 * a token string, writes it back, and checks it. StringToExpression reads the leading "=", the
 * first operand, the operator and, for binary operators, the second operand, folding some operand
 * types onto SL or M with a TCFields value. ExpressionToString rebuilds the text. The Get...
 * methods fill per-instance DataTables and a subtype list from the current operand types and from
 * a static rules table of allowed first/second type and subtype pairs. Each one reads operand
 * types that must already be set, so first type, operator, second type and second subtypes are
 * filled in that order. The operands and the operator share the base class's _Errors list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data;
using System.Text;
using System.Diagnostics;
using AppUtilities;

namespace BusinessObjects
{

    public class CompareExpression : ExpressionBase
    {
        #region Fields
        /// <summary>
        /// Static rules table shared by every instance, built on first use by whichever Get...
        /// method needs it. Each row pairs a first type and subtype with one allowed second type
        /// and subtype, and Sequence fixes their order.
        /// </summary>
        static private DataTable _typeMappingRulesDT;
        /// <summary>
        /// Leading token that every serialized compare expression must begin with; parsing rejects
        /// text that starts with anything else.
        /// </summary>
        const string COMPARE_EXPRESSION_TOKEN = "=";
        ExpressionOperand _FirstOperand;
        CompareOperator _Operator;
        ExpressionOperand _SecondOperand;
        private DataTable _FirstOperandTypeDataTable;
        private DataTable _OperatorDataTable;
        private DataTable _SecondOperandTypeDataTable;
        /// <summary>
        /// These four stay null until the matching Get... method first runs; later calls clear and
        /// refill the same instances rather than replacing them.
        /// </summary>
        private List<DISubTypes> _SecondOperandSubTypeList;
        #endregion Fields

        #region Properties

        public ExpressionOperand FirstOperand
        {
            [DebuggerStepThrough]
            get { return _FirstOperand; }
        }
        public CompareOperator Operator
        {
            [DebuggerStepThrough]
            get { return _Operator; }
        }
        public ExpressionOperand SecondOperand
        {
            [DebuggerStepThrough]
            get { return _SecondOperand; }
        }
        public DataTable FirstOperandTypeDataTable
        {
            [DebuggerStepThrough]
            get { return _FirstOperandTypeDataTable; }
        }
        public DataTable OperatorDataTable
        {
            [DebuggerStepThrough]
            get { return _OperatorDataTable; }
        }
        public DataTable SecondOperandTypeDataTable
        {
            [DebuggerStepThrough]
            get { return _SecondOperandTypeDataTable; }
        }
        public List<DISubTypes> SecondOperandSubTypeList
        {
            [DebuggerStepThrough]
            get { return _SecondOperandSubTypeList; }
        }
        #endregion Properties

        #region Constructors -------------------------------------------------
        public CompareExpression(BlockBase block)
            :
            base(block)
        {
            // Both operands and the operator are given the block's project and the same _Errors
            // list, so problems they find land in one place.
            _FirstOperand = new ExpressionOperand(block.FlowChart.Project, _Errors);
            _Operator = new CompareOperator(_Errors);
            _SecondOperand = new ExpressionOperand(block.FlowChart.Project, _Errors);
        }
        #endregion Constructors ----------------------------------------------

        #region Methods ------------------------------------------------------

        //-------------------
        // public methods --
        //-------------------

        public override void Clear()
        {
            // Resets all three parts, so IsEmpty is true afterwards.
            _FirstOperand.Clear();
            _SecondOperand.Clear();
            _Operator.Clear();
        }

        public override bool StringToExpression(string str)
        {
            // Clearing first means any early return leaves an empty expression rather than parts
            // of an earlier one.
            Clear();
            str = str.Trim();
            // Blank or whitespace-only input counts as a valid empty expression.
            if (str.Length == 0) return true;
            int start = 0;
            // GetToken advances start past each token it returns, so the calls below consume the
            // string left to right.
            if (GetToken(str, ref start) != COMPARE_EXPRESSION_TOKEN) return false;
            _FirstOperand.ParseToken(GetToken(str, ref start));
            // Maps the parsed first type onto the form stored here. M and SL keep their type with
            // TCField W; LN becomes SL with W, W becomes M with W, L becomes SL with V, and F
            // becomes M with V. The remaining listed types are left unchanged.
            switch (_FirstOperand.DiType)
            {
                case DITypes.M:
                case DITypes.SL:
                    _FirstOperand.TCField = TCFields.W;
                    break;
                case DITypes.LN:
                    _FirstOperand.DiType = DITypes.SL;
                    _FirstOperand.TCField = TCFields.W;
                    break;
                case DITypes.W:
                    _FirstOperand.DiType = DITypes.M;
                    _FirstOperand.TCField = TCFields.W;
                    break;
                case DITypes.L:
                    _FirstOperand.DiType = DITypes.SL;
                    _FirstOperand.TCField = TCFields.V;
                    break;
                case DITypes.F:
                    _FirstOperand.DiType = DITypes.M;
                    _FirstOperand.TCField = TCFields.V;
                    break;
                case DITypes.ALLDATA:
                case DITypes.ADAPTOR:
                case DITypes.REALARRAY:
                case DITypes.PF:
                    // These four types are rejected only by a debug assertion; in a release build
                    // they pass through unchanged and parsing still returns true.
                    Debug.Assert(false, "Invalid DIType");
                    break;
                case DITypes.A:			// Character string
                    break;
                case DITypes.AF:			// Floating point number in character string
                    break;
                case DITypes.AL:
                    break;
                case DITypes.B:			// Boolean datatype
                    break;
                case DITypes.S:			// String variables are basically a wrapper around A and I character types.
                    break;
                case DITypes.I:			// Integer datatype - maps to either DC or DT.
                    break;
                case DITypes.D:			// Date/Time datatype as passed by the TimeCode subroutine.
                    break;
                case DITypes.R:			// Real (Double) datatype.	
                    break;
            }
            _Operator.ParseToken(GetToken(str, ref start));
            // IsEven takes no second operand, so no further token is read and the second operand
            // stays in the cleared state from Clear.
            if (_Operator.Type != CompareOperator.OpTypes.IsEven)
            {
                _SecondOperand.ParseToken(GetToken(str, ref start));
                // Same folding as for the first operand: for example, an L token leaves the second
                // operand as SL with TCField V.
                switch (_SecondOperand.DiType)
                {
                    case DITypes.M:
                    case DITypes.SL:
                        _SecondOperand.TCField = TCFields.W;
                        break;
                    case DITypes.LN:
                        _SecondOperand.DiType = DITypes.SL;
                        _SecondOperand.TCField = TCFields.W;
                        break;
                    case DITypes.W:
                        _SecondOperand.DiType = DITypes.M;
                        _SecondOperand.TCField = TCFields.W;
                        break;
                    case DITypes.L:
                        _SecondOperand.DiType = DITypes.SL;
                        _SecondOperand.TCField = TCFields.V;
                        break;
                    case DITypes.F:
                        _SecondOperand.DiType = DITypes.M;
                        _SecondOperand.TCField = TCFields.V;
                        break;
                    case DITypes.ALLDATA:
                    case DITypes.ADAPTOR:
                    case DITypes.REALARRAY:
                    case DITypes.PF:
                        Debug.Fail("Invalid DIType");
                        break;
                    case DITypes.A:			// Character string
                        break;
                    case DITypes.AF:			// Floating point number in character string
                        break;
                    case DITypes.AL:
                        break;
                    case DITypes.B:			// Boolean datatype
                        break;
                    case DITypes.S:			// String variables are basically a wrapper around A and I character types.
                        break;
                    case DITypes.I:			// Integer datatype - maps to either DC or DT.
                        break;
                    case DITypes.D:			// Date/Time datatype as passed by the TimeCode subroutine.
                        break;
                    case DITypes.R:			// Real (Double) datatype.	
                        break;
                }
            }
            // Returns true once the "=" prefix matched; this method does not check whether the
            // operand or operator tokens parsed into meaningful values, which is left to IsValid.
            return true;
        }

        /// <summary>
        /// Call GetToken on both ExpressionOperands and take the Operator's Token.  Insert the
        /// compare token "=" at the start of the string
        /// </summary>
        public override string ExpressionToString()
        {
            // An empty expression serializes to an empty string, which StringToExpression reads
            // back as empty.
            if (IsEmpty()) return String.Empty;
            // Produces "= first op second" separated by single spaces, matching the token order
            // StringToExpression expects.
            return String.Format("{0} {1} {2} {3}", COMPARE_EXPRESSION_TOKEN, _FirstOperand.GetToken(),
                _Operator.Token, _SecondOperand.GetToken());
        }

        public override bool IsValid()
        {
            // Taking the count at entry means errors already in the shared list do not make this
            // call fail; the result is true only if none were added here.
            int count = _Errors.Count;
            if (this.IsEmpty())
            {
                // An empty expression yields this one error and skips the per-part checks, so the
                // user does not also get missing-operand and missing-operator messages.
                _Errors.Add(FlowChart_Resources.BlockErrorCompare_EmptyExpression);
                return false;
            }

            if (!FirstOperand.IsValid())
            {
                _Errors.Add(String.Format(FlowChart_Resources.BlockErrorCompare_NoOperandType, FlowChart_Resources.BlockTextCompare_FirstOperand));
            }
            if (!Operator.IsValid()) _Errors.Add(FlowChart_Resources.BlockErrorCompare_MissingCompareOperator);
            // The second operand is only checked for binary operators, so a unary IsEven
            // expression with a cleared second operand can still be valid.
            if (Operator.IsBinary)
            {
                if (!SecondOperand.IsValid())
                {
                    _Errors.Add(String.Format(FlowChart_Resources.BlockErrorCompare_NoOperandType, FlowChart_Resources.BlockTextCompare_SecondOperand));
                }
            }
            return _Errors.Count == count;
        }

        public override bool IsEmpty()
        {
            // True only when all three parts are unset; an expression with just an operator chosen
            // is not empty and goes through the full checks in IsValid.
            return FirstOperand.DiType == DITypes.NotDefined &&
                Operator.Type == CompareOperator.OpTypes.None &&
                SecondOperand.DiType == DITypes.NotDefined;
        }

        /// <summary>
        /// Builds display text for a date or time operand, showing "??" (or "????" for the year)
        /// for each field whose ignore flag is set. Subtype DC gives a date and DT gives a time;
        /// any other subtype gives an empty string.
        /// </summary>
        public string GetLocalizedDateTimeDisplayTextWithIgnores(ExpressionOperand operand)
        {
            StringBuilder result = new StringBuilder(20);
            string dateSeparator = CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator;
            // Lowercasing lets IndexOf find the day, month and year letters whatever their case in
            // the pattern; the first occurrence of each letter decides its position.
            string dateDisplayOrder = CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern.ToLower();

            DateTime dateTime = operand.GetDateTimeValue();

            // Create a date string based on the current culture information
            if (operand.DiSubType == DISubTypes.DC)
            {
                string month = operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Month)
                    ? "??" : dateTime.Month.ToString();
                string day = operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Day)
                    ? "??" : dateTime.Day.ToString();
                string year = operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Year)
                    ? "????" : dateTime.Year.ToString();
                // Keys are positions in the pattern, so Values come out in the culture's order.
                // For "M/d/yyyy" the lowered pattern gives m=0, d=2, y=4, which yields month, day,
                // year. A letter absent from the pattern gets key -1 and sorts first.
                SortedList<int, char> displayOrder = new SortedList<int, char>
            {
                { dateDisplayOrder.IndexOf('d'), 'd' },
                { dateDisplayOrder.IndexOf('m'), 'm' },
                { dateDisplayOrder.IndexOf('y'), 'y' }
            };
                // Writes exactly three parts with the culture's separator between them and none
                // after the last. For example, with the Day flag set and separator "/" this gives
                // month/??/year. Month and day are not zero-padded.
                for (int i = 0; i < 3; i++)
                {
                    switch (displayOrder.Values[i])
                    {
                        case 'd':
                            result.Append(day);
                            break;
                        case 'y':
                            result.Append(year);
                            break;
                        case 'm':
                            result.Append(month);
                            break;
                    }
                    if (i < 2) result.Append(dateSeparator);
                }
            }
            // Create a time string based on the current culture information
            if (operand.DiSubType == DISubTypes.DT)
            {
                // Time is always hours:minutes:seconds with ":" regardless of culture, each part
                // padded to two digits by "d2", so 7 becomes "07".
                result.Append(operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Hour)
                    ? "??" : dateTime.Hour.ToString("d2"));
                result.Append(':');
                result.Append(operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Minute)
                    ? "??" : dateTime.Minute.ToString("d2"));
                result.Append(':');
                result.Append(operand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Second)
                    ? "??" : dateTime.Second.ToString("d2"));
            }
            return result.ToString();
        }

        /// <summary>
        /// Only the two operands refer to data items, so they are the only parts passed the offset.
        /// </summary>
        public override void OffsetDataItems(DataItemOffsetObject dioo)
        {
            _FirstOperand.OffsetDataItem(dioo);
            _SecondOperand.OffsetDataItem(dioo);
        }

        public override void ReMapDataItems(ParamMapping paramMap)
        {
            return;
        }
        /// <summary>
        /// Fills the first-operand type choices. Index is numbered by i++ only for rows actually
        /// added, so it stays gap-free when optional rows are skipped.
        /// </summary>
        public void GetFirstOperandTypeDataTable()
        {
            if (_FirstOperandTypeDataTable == null)
            {
                _FirstOperandTypeDataTable = new DataTable();
                _FirstOperandTypeDataTable.Columns.Add("Index", typeof(int));
                _FirstOperandTypeDataTable.Columns.Add("FormattedValue", typeof(DITypes));
                _FirstOperandTypeDataTable.Columns.Add("Display", typeof(string));
            }

            DataRowCollection drc = _FirstOperandTypeDataTable.Rows;
            // Rows are rebuilt on every call so the optional entries follow the project's current
            // data items.
            drc.Clear();
            int i = 0;
            drc.Add(new object[] { i++, DITypes.N, App.DINameLocalized[DITypes.N] });
            drc.Add(new object[] { i++, DITypes.LN, App.DINameLocalized[DITypes.LN] });
            drc.Add(new object[] { i++, DITypes.L, App.DINameLocalized[DITypes.L] });
            // DC, DT, M and D are offered only if the project has at least one data item of that
            // kind.
            if (_Block.FlowChart.Project.DataItemView(DITypes.DC).Count > 0)
                drc.Add(new object[] { i++, DITypes.DC, App.DINameLocalized[DITypes.DC] });
            if (_Block.FlowChart.Project.DataItemView(DITypes.DT).Count > 0)
                drc.Add(new object[] { i++, DITypes.DT, App.DINameLocalized[DITypes.DT] });
            if (_Block.FlowChart.Project.DataItemView(DITypes.M).Count > 0)
                drc.Add(new object[] { i++, DITypes.M, App.DINameLocalized[DITypes.M] });
            if (_Block.FlowChart.Project.DataItemView(DITypes.D).Count > 0)
                drc.Add(new object[] { i++, DITypes.D, App.DINameLocalized[DITypes.AF] });
            drc.Add(new object[] { i++, DITypes.DE, App.DINameLocalized[DITypes.DE] });
            drc.Add(new object[] { i++, DITypes.LP, App.DINameLocalized[DITypes.LP] });
            drc.Add(new object[] { i++, DITypes.P, App.DINameLocalized[DITypes.P] });
            drc.Add(new object[] { i++, DITypes.PP, App.DINameLocalized[DITypes.PP] });
            drc.Add(new object[] { i++, DITypes.PB, App.DINameLocalized[DITypes.PB] });
            // AcceptChanges marks the freshly added rows as unchanged, so the table starts with no
            // pending changes.
            _FirstOperandTypeDataTable.AcceptChanges();
        }
        /// <summary>
        /// Fills the operator choices from the first operand's current type and subtype, so the
        /// first operand must be set before calling. The static rules table is also built here if
        /// it does not exist yet.
        /// </summary>
        public void GetOperatorDataTable()
        {
            if (_typeMappingRulesDT == null)
                CreateTypeMappingRulesTable();

            if (_OperatorDataTable == null)
            {
                _OperatorDataTable = new DataTable();
                _OperatorDataTable.Columns.Add("Index", typeof(int));
                _OperatorDataTable.Columns.Add("FormattedValue", typeof(CompareOperator.OpTypes));
                _OperatorDataTable.Columns.Add("Display", typeof(string));
            }

            DataRowCollection drc = _OperatorDataTable.Rows;
            drc.Clear();
            int i = 0;
            // The five relational operators are offered for every first-operand type.
            drc.Add(new object[] { i++, CompareOperator.OpTypes.Equal, FlowChart_Resources.BlockText_EqualTo });
            drc.Add(new object[] { i++, CompareOperator.OpTypes.Greater, FlowChart_Resources.BlockText_GreaterThan });
            drc.Add(new object[] { i++, CompareOperator.OpTypes.Less, FlowChart_Resources.BlockText_LessThan });
            drc.Add(new object[] { i++, CompareOperator.OpTypes.GreaterOrEqual, FlowChart_Resources.BlockText_GreaterOrEqual });
            drc.Add(new object[] { i++, CompareOperator.OpTypes.LessOrEqual, FlowChart_Resources.BlockText_LessOrEqual });
            // IsEven is added as a sixth row in two cases. For N, SL and D it appears only when
            // the subtype is P or DE; for DC, DT, M, P, PP and PB it always appears. Any other
            // type gets only the five relational rows.
            switch (_FirstOperand.DiType)
            {
                case DITypes.N:
                case DITypes.SL:
                case DITypes.D:
                    if (_FirstOperand.DiSubType == DISubTypes.P || _FirstOperand.DiSubType == DISubTypes.DE)
                        drc.Add(new object[] { i++, CompareOperator.OpTypes.IsEven, FlowChart_Resources.BlockText_IsEven });
                    break;
                case DITypes.DC:
                case DITypes.DT:
                case DITypes.M:
                case DITypes.P:
                case DITypes.PP:
                case DITypes.PB:
                    drc.Add(new object[] { i++, CompareOperator.OpTypes.IsEven, FlowChart_Resources.BlockText_IsEven });
                    break;
            }
            _OperatorDataTable.AcceptChanges();
        }
        /// <summary>
        /// Lists the second-operand types allowed by the rules for the first operand's type and
        /// subtype, in Sequence order, with duplicates removed.
        /// </summary>
        public void GetSecondOperandTypeDataTable()
        {
            if (_typeMappingRulesDT == null)
                CreateTypeMappingRulesTable();

            if (_SecondOperandTypeDataTable == null)
            {
                _SecondOperandTypeDataTable = new DataTable();
                _SecondOperandTypeDataTable.Columns.Add("Index", typeof(int));
                _SecondOperandTypeDataTable.Columns.Add("FormattedValue", typeof(DITypes));
                // Unique on FormattedValue means adding a type twice would throw, which is why the
                // loop below looks for an existing row before each add.
                _SecondOperandTypeDataTable.Columns["FormattedValue"].Unique = true;
                _SecondOperandTypeDataTable.Columns.Add("Display", typeof(string));
            }
            _SecondOperandTypeDataTable.Rows.Clear();

            // Enum values are compared as integers in the DataTable filter syntax. For example,
            // first operand N with subtype P selects the nine rules that begin with N, P.
            string filter = String.Format("FirstType={0} AND FirstSubType={1}", (int)_FirstOperand.DiType, (int)_FirstOperand.DiSubType);
            DataRow[] searchResults = _typeMappingRulesDT.Select(filter, "Sequence");
            int i = 0;
            foreach (DataRow dataRow in searchResults)
            {
                DITypes diType = (DITypes)dataRow["SecondType"];
                // DC, DT and M are dropped when the project has no data items of that kind, as in
                // the first-operand list.
                if ((diType == DITypes.DC && _Block.FlowChart.Project.DataItemView(DITypes.DC).Count == 0) ||
                    (diType == DITypes.DT && _Block.FlowChart.Project.DataItemView(DITypes.DT).Count == 0) ||
                    (diType == DITypes.M && _Block.FlowChart.Project.DataItemView(DITypes.M).Count == 0))
                    continue;

                // The rules store SL, but the list shows it as LN followed by L. Taking the N/P
                // rules with DC and M present and no DT as an example, the result is N 0, LN 1, L
                // 2, DC 3, M 4, A 5.
                if (diType == DITypes.SL) diType = DITypes.LN;

                DataRow[] addedRows = _SecondOperandTypeDataTable.Select(String.Format("FormattedValue={0}", (int)diType));
                // Several rules can share a second type that differs only in subtype, such as N
                // with P, DE and LP, so only the first occurrence adds a row.
                if (addedRows.Length == 0)
                {
                    _SecondOperandTypeDataTable.Rows.Add(new object[]
                            {
                                i++,
                                diType,
                                App.DINameLocalized[diType]
                            });
                    // L never appears as a second type in the rules, so it is added here directly
                    // after LN. Both appear only when some rule allows SL.
                    if (diType == DITypes.LN)
                    {
                        _SecondOperandTypeDataTable.Rows.Add(new object[]
                            {
                                i++,
                                DITypes.L,
                                App.DINameLocalized[DITypes.L]
                            });
                    }
                }

            }
            _SecondOperandTypeDataTable.AcceptChanges();
        }
        /// <summary>
        /// Collects the second subtypes the rules allow for the current first type and subtype and
        /// second type, in Sequence order. A second type with no rule, such as LN or L, yields an
        /// empty list.
        /// </summary>
        public void GetSecondOperandSubTypeList()
        {
            if (_typeMappingRulesDT == null)
                CreateTypeMappingRulesTable();

            // The list is created once and reused, so callers holding the property's reference see
            // each refill.
            if (_SecondOperandSubTypeList == null)
                _SecondOperandSubTypeList = new List<DISubTypes>();
            _SecondOperandSubTypeList.Clear();

            string filter = String.Format("FirstType={0} AND FirstSubType={1} AND SecondType={2}", (int)_FirstOperand.DiType, (int)_FirstOperand.DiSubType, (int)_SecondOperand.DiType);
            DataRow[] searchResults = _typeMappingRulesDT.Select(filter, "Sequence");
            foreach (DataRow dataRow in searchResults)
                _SecondOperandSubTypeList.Add((DISubTypes)dataRow["SecondSubType"]);

        }
        /// <summary>
        /// Rows are appended without checking whether the table already holds any. Every caller
        /// only invokes this while the static field is null, so the rules are loaded once per
        /// process and shared by all instances.
        /// </summary>
        private static void CreateTypeMappingRulesTable()
        {
            if (_typeMappingRulesDT == null)
            {
                _typeMappingRulesDT = new DataTable();
                _typeMappingRulesDT.Columns.Add("Sequence", typeof(int));
                _typeMappingRulesDT.Columns.Add("FirstType", typeof(DITypes));
                _typeMappingRulesDT.Columns.Add("FirstSubType", typeof(DISubTypes));
                _typeMappingRulesDT.Columns.Add("SecondType", typeof(DITypes));
                _typeMappingRulesDT.Columns.Add("SecondSubType", typeof(DISubTypes));
            }

            DataRowCollection drc = _typeMappingRulesDT.Rows;
            // Sequence is the insertion order, and the Get... methods sort by it, so reordering
            // these rows changes the order in which choices appear.
            int i = 0;
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.P, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.P, DITypes.N, DISubTypes.DE });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.P, DITypes.N, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.P, DITypes.SL, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.P, DITypes.SL, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.P, DITypes.DC, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.P, DITypes.DT, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.P, DITypes.M, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.P, DITypes.A, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.DC, DITypes.N, DISubTypes.DC });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.DC, DITypes.A, DISubTypes.DC });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.DT, DITypes.N, DISubTypes.DT });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.DT, DITypes.A, DISubTypes.DT });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.DE, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.DE, DITypes.N, DISubTypes.DE });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.DE, DITypes.A, DISubTypes.DE });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.PF, DITypes.N, DISubTypes.PF });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.PF, DITypes.SL, DISubTypes.PF });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.PF, DITypes.A, DISubTypes.PF });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.LP, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.LP, DITypes.N, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.LP, DITypes.SL, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.LP, DITypes.SL, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.N, DISubTypes.LP, DITypes.A, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.P, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.P, DITypes.N, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.P, DITypes.SL, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.P, DITypes.SL, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.P, DITypes.M, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.P, DITypes.A, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.PF, DITypes.N, DISubTypes.PF });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.PF, DITypes.SL, DISubTypes.PF });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.PF, DITypes.A, DISubTypes.PF });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.LP, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.LP, DITypes.N, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.LP, DITypes.SL, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.LP, DITypes.SL, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.SL, DISubTypes.LP, DITypes.A, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.DC, DISubTypes.M, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.DC, DISubTypes.M, DITypes.DC, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.DC, DISubTypes.M, DITypes.DT, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.DC, DISubTypes.M, DITypes.A, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.DT, DISubTypes.M, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.DT, DISubTypes.M, DITypes.DC, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.DT, DISubTypes.M, DITypes.DT, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.DT, DISubTypes.M, DITypes.A, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.M, DISubTypes.M, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.M, DISubTypes.M, DITypes.M, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.M, DISubTypes.M, DITypes.A, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.P, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.P, DITypes.N, DISubTypes.DE });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.P, DITypes.N, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.P, DITypes.SL, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.P, DITypes.SL, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.P, DITypes.DC, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.P, DITypes.DT, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.P, DITypes.M, DISubTypes.M });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.P, DITypes.A, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.DC, DITypes.N, DISubTypes.DC });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.DC, DITypes.A, DISubTypes.DC });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.DT, DITypes.N, DISubTypes.DT });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.DT, DITypes.A, DISubTypes.DT });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.DE, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.DE, DITypes.N, DISubTypes.DE });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.DE, DITypes.A, DISubTypes.DE });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.PF, DITypes.N, DISubTypes.PF });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.PF, DITypes.SL, DISubTypes.PF });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.PF, DITypes.A, DISubTypes.PF });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.LP, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.LP, DITypes.N, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.LP, DITypes.SL, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.LP, DITypes.SL, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.D, DISubTypes.LP, DITypes.A, DISubTypes.LP });
            drc.Add(new object[] { i++, DITypes.DE, DISubTypes.DC, DITypes.N, DISubTypes.DC });
            drc.Add(new object[] { i++, DITypes.DE, DISubTypes.DC, DITypes.A, DISubTypes.DC });
            drc.Add(new object[] { i++, DITypes.LP, DISubTypes.DT, DITypes.N, DISubTypes.DT });
            drc.Add(new object[] { i++, DITypes.LP, DISubTypes.DT, DITypes.A, DISubTypes.DT });
            drc.Add(new object[] { i++, DITypes.P, DISubTypes.DE, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.P, DISubTypes.DE, DITypes.N, DISubTypes.DE });
            drc.Add(new object[] { i++, DITypes.P, DISubTypes.DE, DITypes.A, DISubTypes.DE });
            drc.Add(new object[] { i++, DITypes.PP, DISubTypes.P, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.PP, DISubTypes.P, DITypes.A, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.PB, DISubTypes.P, DITypes.N, DISubTypes.P });
            drc.Add(new object[] { i++, DITypes.PB, DISubTypes.P, DITypes.A, DISubTypes.P });
        }

        /// <summary>
        /// Only the per-instance tables are disposed; the static rules table is shared and stays
        /// alive for other instances.
        /// </summary>
        public override void Dispose()
        {
            if (_FirstOperandTypeDataTable != null)
                _FirstOperandTypeDataTable.Dispose();
            if (_OperatorDataTable != null)
                _OperatorDataTable.Dispose();
            if (_SecondOperandTypeDataTable != null)
                _SecondOperandTypeDataTable.Dispose();
            base.Dispose();
        }

        #endregion Methods ---------------------------------------------------
    }
}
