using System;
using System.Collections.Generic;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// The entry block of an object chart (action, test or task). Its expression lists the
    /// parameters the object exposes. It takes no incoming connections and is always block 0.
    /// It compiles to the begin token of its chart type (0x60 action, 0x62 test, 0x65 task)
    /// followed by the chart's execution ID, low byte first.
    /// </summary>
    public class BeginBlock : OneDestinationBlock
    {
        #region Block Properties
        public BeginExpression Expression
        {
            get { return (BeginExpression)ExpressionObj; }
            set { ExpressionObj = value; }
        }
        #endregion

        #region Constructors
        private void CommonCtor()
        {
            Type = BlockTypes.Begin;
            Expression = new BeginExpression(this);
            IncomingConnectionsAllowed = false;
        }
        public BeginBlock(FlowChart flowchart) : base(flowchart)
        {
            CommonCtor();
            ExpressionStr = Expression.ExpressionToString();
            UpdateBlockText();
        }
        public BeginBlock(BlockBase originalBlock) : base(originalBlock)
        {
            // This must run before StringToExpression so the copied text is parsed into a new expression
            // and not the original's.
            CommonCtor();
            // Note - do all copying here, not in base.
            StringToExpression();
            // Apparently the above sets ChangesMade to false, but by doing a copy, we need to set it to true.
            _ChangesMade = true;
        }
        public override BlockBase DeepCopy()
        {
            return new BeginBlock(this);
        }
        #endregion

        #region Block Drawing
        /// <summary>
        /// Populates the Inside and Outside block strings: the label, then one line per parameter.
        /// </summary>
        public override void UpdateBlockText()
        {
            _InsideBlockOperandList.Clear();
            _InsideBlockOperatorList.Clear();
            _OutsideBlockDiList.Clear();
            _InsideBlockOperandList.Add(string.Empty);
            _InsideBlockOperatorList.Add("Begin");
            foreach (ExpressionOperand parameter in Expression.Parameters)
                _OutsideBlockDiList.Add(string.Format("{0} {1}", parameter.Logical_ID,
                    ExpressionOperand.ParamTypeDisplay[parameter.ParamType]));
        }
        #endregion

        #region Logic
        /// <summary>
        /// Brings the parameter list in line with the data items the chart's blocks use (as held
        /// in the project's cross reference): items no longer used are dropped, new ones are added
        /// without a mapping type, and the others keep theirs. Then the expression string is
        /// rebuilt.
        /// </summary>
        public void UpdateExpression()
        {
            List<ExpressionOperand> parameters = new List<ExpressionOperand>();
            foreach (XRefDS.DataItemXrefRow xrefRow in Project.XRef.GetAllReferences(FlowChart))
            {
                ExpressionOperand used = new ExpressionOperand(Project, (DITypes)xrefRow.DI_Type, xrefRow.DI_Index,
                                                               ExpressionOperand.ParamTypes.None, Expression.Errors);
                string token = used.GetToken();
                // The rows are sorted by type and index, so a data item used by several blocks
                // comes in a run.
                if (parameters.Count != 0 && parameters[parameters.Count - 1].GetToken() == token)
                    continue;
                foreach (ExpressionOperand parameter in Expression.Parameters)
                {
                    if (parameter.GetToken() == token)
                    {
                        used.ParamType = parameter.ParamType;
                        break;
                    }
                }
                parameters.Add(used);
            }
            Expression.Parameters.Clear();
            Expression.Parameters.AddRange(parameters);
            ExpressionStr = Expression.ExpressionToString();
        }

        /// <summary>
        /// The parameters are this chart's own data items, so the Begin block adds no references.
        /// </summary>
        public override void UpdateXRef()
        {
            FlowChart.Project.XRef.RemoveBlockXRefItems(this);
        }
        /// <summary>
        /// This will import any data items that must be imported.
        /// </summary>
        /// <param name="sourceProject">The source project that the data items will be coming from.</param>
        /// <param name="importTagNames">True to import tagnames, false to import logicals.</param>
        /// <param name="importMessages">List of import messages to populate.</param>
        public override void ImportDataItems(Project sourceProject, bool importTagNames, ErrorList importMessages)
        {
            foreach (ExpressionOperand parameter in Expression.Parameters)
                ImportDataItem(sourceProject, importTagNames, parameter, importMessages);
            // Import may remap operands, so the saved string is rebuilt to keep it in step with the
            // expression.
            ExpressionStr = Expression.ExpressionToString();
        }
        /// <summary>
        /// Compile the information for the block.
        /// </summary>
        /// <param name="easyTracBlockInfo">EasyTrac block information</param>
        /// <returns>True on Succcess.</returns>
        public override bool Compile(EasyTracBlockInfo easyTracBlockInfo)
        {
            int startLoc = FlowChart.CompiledOutput.Count;
            base.Compile(easyTracBlockInfo);
            switch (FlowChart.Type)
            {
                case ChartTypes.ActionObj:
                    FlowChart.CompiledOutput.Add(Cmplr.TokenObjBeginAction);
                    break;
                case ChartTypes.TestObj:
                    FlowChart.CompiledOutput.Add(Cmplr.TokenObjBeginTest);
                    break;
                default:
                    FlowChart.CompiledOutput.Add(Cmplr.TokenObjBeginTask);
                    break;
            }
            //Write the chart's ExecutionID, LSB, then MSB
            FlowChart.CompiledOutput.Add((byte)(FlowChart.ExecutionID & 0xFF));
            FlowChart.CompiledOutput.Add((byte)((FlowChart.ExecutionID >> 8) & 0xFF));
            return base.FinishCompile(startLoc);
        }
        /// <summary>
        /// UnCompile the block from the buffer: the begin token and the two ID bytes, then the
        /// destination.
        /// </summary>
        /// <param name="uploadBuffer">The CompileBuffer containing the data to convert into block data.</param>
        /// <param name="blockLength">The length of the block minus the first 4 bytes (already parsed).</param>
        /// <param name="destinations">The destinations.</param>
        /// <returns>True on success.</returns>
        public override bool UnCompile(CompileBuffer uploadBuffer, int blockLength, Byte[] destinations)
        {
            uploadBuffer.GetByte();
            uploadBuffer.GetByte();
            uploadBuffer.GetByte();
            return base.FinishUnCompile(uploadBuffer, blockLength, destinations);
        }
        #endregion
    }
}
