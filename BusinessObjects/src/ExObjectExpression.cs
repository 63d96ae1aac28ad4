using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// The expression of the blocks that call an object chart (ExAction, ExTest, ExStart,
    /// ExRestart, ExStop, ExAbort). It names the target chart by type, execution ID and name, and
    /// maps each parameter of the target's Begin block to an operand of the calling chart.
    /// The string form is 'Object(type,executionID,"name",param=operand,...)': type is the
    /// ChartTypes value, param and operand are ExpressionOperand tokens and an unmapped parameter
    /// has an empty operand. The name lets a chart be found again after import, when the
    /// execution IDs of the target project differ.
    /// </summary>
    public class ExObjectExpression : ExpressionBase
    {
        private const String OBJECT_EXPRESSION_TOKEN = "Object";

        private ChartTypes _ObjectChartType;
        private short _ObjectChartExecutionID;
        private string _ObjectChartName;
        private List<ParamMapping> _BlockParamMap;

        public ExObjectExpression(BlockBase block) : base(block)
        {
            Clear();
        }

        /// <summary>Type of the target chart.</summary>
        public ChartTypes ObjectChartType
        {
            get { return _ObjectChartType; }
            set { _ObjectChartType = value; }
        }

        /// <summary>Execution ID of the target chart; -1 means none.</summary>
        public short ObjectChartExecutionID
        {
            get { return _ObjectChartExecutionID; }
            set { _ObjectChartExecutionID = value; }
        }

        /// <summary>Name of the target chart as stored in the expression.</summary>
        internal string ObjectChartName
        {
            get { return _ObjectChartName; }
            set { _ObjectChartName = value; }
        }

        /// <summary>
        /// The target chart of this project: found by type and execution ID, else by name. Null if
        /// none is named or no such chart exists. Setting it copies the chart's type, ID and name.
        /// </summary>
        public FlowChart ObjectChart
        {
            get
            {
                Project project = _Project;
                if (project == null)
                    return null;
                FlowChart chart = null;
                if (_ObjectChartExecutionID >= 0)
                    chart = project.FlowchartRefForExecutionID(_ObjectChartExecutionID, _ObjectChartType);
                if (chart == null && _ObjectChartName.Length != 0)
                    chart = project.FlowchartRefForName(_ObjectChartName);
                return chart;
            }
            set
            {
                if (value == null)
                {
                    _ObjectChartExecutionID = -1;
                    _ObjectChartName = string.Empty;
                }
                else
                {
                    _ObjectChartType = value.Type;
                    _ObjectChartExecutionID = (short)value.ExecutionID;
                    _ObjectChartName = value.Name;
                }
            }
        }

        /// <summary>
        /// True when a target is named but the project holds no such chart.
        /// </summary>
        public bool ObjectChartMissing
        {
            get
            {
                return (_ObjectChartExecutionID >= 0 || _ObjectChartName.Length != 0) && ObjectChart == null;
            }
        }

        /// <summary>
        /// One mapping per parameter of the target chart: the target's parameter and the operand of
        /// the calling chart that is passed for it.
        /// </summary>
        public List<ParamMapping> BlockParamMap
        {
            get { return _BlockParamMap; }
        }

        /// <summary>
        /// Points the expression at chart and rebuilds the parameter mapping from the chart's
        /// parameters, with every parameter unmapped.
        /// </summary>
        public void Reset(FlowChart chart)
        {
            Reset(chart, false);
        }

        /// <summary>
        /// Points the expression at chart and rebuilds the parameter mapping from the chart's
        /// parameters. With keepMappings, a parameter that was mapped before keeps its operand.
        /// A null chart with keepMappings leaves the expression as it is (the target stays named
        /// and compiling reports it missing); without keepMappings it clears the target.
        /// </summary>
        public void Reset(FlowChart chart, bool keepMappings)
        {
            if (chart == null)
            {
                if (!keepMappings)
                {
                    ObjectChart = null;
                    _BlockParamMap = new List<ParamMapping>();
                }
                return;
            }
            List<ParamMapping> oldMap = _BlockParamMap;
            ObjectChart = chart;
            _BlockParamMap = BuildParamMap(chart, keepMappings ? oldMap : null);
        }

        /// <summary>
        /// True when the target is a task chart.
        /// </summary>
        public bool IsTaskObject()
        {
            return _ObjectChartType == ChartTypes.TaskChart;
        }

        /// <summary>
        /// One mapping per parameter of chart. The operand is taken from the mapping in oldMap that
        /// has the same parameter, else it is left unmapped.
        /// </summary>
        private List<ParamMapping> BuildParamMap(FlowChart chart, List<ParamMapping> oldMap)
        {
            List<ParamMapping> map = new List<ParamMapping>();
            foreach (ExpressionOperand parameter in chart.Parameters)
            {
                ExpressionOperand operand = null;
                if (oldMap != null)
                {
                    string token = parameter.GetToken();
                    foreach (ParamMapping oldMapping in oldMap)
                    {
                        if (oldMapping.Parameter.GetToken() == token)
                        {
                            operand = new ExpressionOperand(oldMapping.Operand);
                            break;
                        }
                    }
                }
                if (operand == null)
                    operand = new ExpressionOperand(_Project, _Errors);
                map.Add(new ParamMapping(new ExpressionOperand(parameter), operand));
            }
            return map;
        }

        public override void Clear()
        {
            _ObjectChartType = ChartTypes.None;
            _ObjectChartExecutionID = -1;
            _ObjectChartName = string.Empty;
            _BlockParamMap = new List<ParamMapping>();
        }

        public override bool StringToExpression(string exprString)
        {
            Clear();
            if (exprString.Length == 0)
            {
                //Empty Expression, not an error
                return true;
            }
            if (!exprString.StartsWith(OBJECT_EXPRESSION_TOKEN + "(") || !exprString.EndsWith(")"))
                return false;

            string body = exprString.Substring(OBJECT_EXPRESSION_TOKEN.Length + 1,
                                               exprString.Length - OBJECT_EXPRESSION_TOKEN.Length - 2);
            // The name is quoted; tokens hold no quotes, so the last quote closes it.
            int nameStart = body.IndexOf('"');
            int nameEnd = body.LastIndexOf('"');
            if (nameStart < 0 || nameEnd <= nameStart)
                return false;

            string[] head = body.Substring(0, nameStart).Split(',');
            int chartType;
            short executionID;
            if (head.Length != 3 ||
                !int.TryParse(head[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out chartType) ||
                !short.TryParse(head[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out executionID))
                return false;
            _ObjectChartType = (ChartTypes)chartType;
            _ObjectChartExecutionID = executionID;
            _ObjectChartName = body.Substring(nameStart + 1, nameEnd - nameStart - 1);

            List<ParamMapping> storedMap = new List<ParamMapping>();
            foreach (string item in body.Substring(nameEnd + 1).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int operandIndex = item.IndexOf('=');
                if (operandIndex <= 0)
                    return false;
                ExpressionOperand parameter = new ExpressionOperand(_Project, _Errors);
                if (!parameter.TryParseToken(item.Substring(0, operandIndex)))
                    return false;
                ExpressionOperand operand = new ExpressionOperand(_Project, _Errors);
                string operandToken = item.Substring(operandIndex + 1);
                if (operandToken.Length != 0 && !operand.TryParseToken(operandToken))
                    return false;
                storedMap.Add(new ParamMapping(parameter, operand));
            }

            // The target's present parameters decide the mapping, so parameters added to or
            // removed from the object since this block was saved are taken into account.
            FlowChart chart = ObjectChart;
            _BlockParamMap = (chart == null) ? storedMap : BuildParamMap(chart, storedMap);
            return true;
        }

        public override string ExpressionToString()
        {
            string name = _ObjectChartName;
            if (name.Length == 0)
            {
                FlowChart chart = ObjectChart;
                if (chart != null)
                    name = chart.Name;
            }
            StringBuilder sb = new StringBuilder(OBJECT_EXPRESSION_TOKEN);
            sb.Append('(');
            sb.Append(((int)_ObjectChartType).ToString(CultureInfo.InvariantCulture));
            sb.Append(',');
            sb.Append(_ObjectChartExecutionID.ToString(CultureInfo.InvariantCulture));
            sb.Append(",\"");
            sb.Append(name);
            sb.Append('"');
            foreach (ParamMapping mapping in _BlockParamMap)
            {
                sb.Append(',');
                sb.Append(mapping.Parameter.GetToken());
                sb.Append('=');
                sb.Append(mapping.Operand.GetToken());
            }
            sb.Append(')');
            return sb.ToString();
        }

        /// <summary>
        /// The target must exist, and every parameter the target requires must be mapped. The
        /// problems found are added to Errors.
        /// </summary>
        public override bool IsValid()
        {
            bool valid = true;
            if (ObjectChartMissing)
            {
                _Errors.Add(FlowChart_Resources.CompileError_ObjectChartMissing);
                valid = false;
            }
            foreach (ParamMapping mapping in _BlockParamMap)
            {
                if (mapping.Parameter.ParamType == ExpressionOperand.ParamTypes.MapRequired &&
                    mapping.Operand.DiType == DITypes.DINULL)
                {
                    _Errors.Add(string.Format("Parameter {0} must be mapped.", mapping.Parameter.Logical_ID));
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// True when no existing target is selected.
        /// </summary>
        public override bool IsEmpty()
        {
            return ObjectChart == null;
        }

        /// <summary>
        /// Offsets the calling chart's operands; the target's parameters belong to the target.
        /// </summary>
        public override void OffsetDataItems(DataItemOffsetObject dioo)
        {
            foreach (ParamMapping mapping in _BlockParamMap)
                mapping.Operand.OffsetDataItem(dioo);
        }

        public override void ReMapDataItems(ParamMapping paramMap)
        {
            foreach (ParamMapping mapping in _BlockParamMap)
                mapping.Operand.MapDataItem(paramMap);
        }
    }
}
