using System;
using System.Diagnostics;

using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// This block is used for two different tasks.  For Logic, 'UnConfigured', 'Yes', and 'No'
    /// are the valid operators.  Outputs with descending sequential cols can be Connected to it,
    /// and all other outputs are rejected. 'Exit' is just displayed, nothing to fill in.   For Task, 
    /// only 'Done' is the valid operator.  Ascending sequential cols are valid.  Flag rungs may connect to it, but all
    /// other rungs may not.  Exit is just displayed, nothing to fill in.
    /// </summary>
    public class ReturnBlock : OneDestinationBlock
    {
        //Property Shortcut
        public ReturnExpression Expression
        {
            [DebuggerStepThrough]
            get { return (ReturnExpression)ExpressionObj; }
            set { ExpressionObj = value; }
        }
        /// <summary>
        /// Type and a fresh expression are set before any parse, because Expression casts
        /// ExpressionObj to ReturnExpression.
        /// </summary>
        private void CommonCtor()
        {
            Type = BlockTypes.Return;
            Expression = new ReturnExpression(this);
        }

        /// <summary>
        /// Constructor used when new blocks are created.
        /// </summary>
        public ReturnBlock(FlowChart flowchart) : base(flowchart)
        {
            CommonCtor();
            // The new expression starts with ExitType Unknown, so a new block stores the text
            // "Return(Unknown)" and shows "UnConfigured" until an exit type is chosen.
            ExpressionStr = Expression.ExpressionToString();
            UpdateBlockText();
        }

        /// <summary>
        /// Copy Constructor used for block Undelete and Unzip operations
        /// </summary>
        public ReturnBlock(BlockBase originalBlock) : base(originalBlock)
        {
            CommonCtor();

            // The copied text is parsed into the fresh expression; an empty string sets the exit
            // type to Aux, not Unknown.
            StringToExpression(); //Parse the Block's Expression text
            _ChangesMade = true;
        }


        #region Pure Virtual Impls
        public override BlockBase DeepCopy()
        {
            return new ReturnBlock(this);
        }


        public override void UpdateBlockText()
        {
            _InsideBlockOperandList.Clear();
            _InsideBlockOperatorList.Clear();
            _OutsideBlockDiList.Clear();

            // A Task chart always shows "Task Done" whatever the exit type; the operand and
            // operator lists are kept the same length, two entries each.
            if (_Flowchart.Type == ChartTypes.Task)
            {
                _InsideBlockOperandList.Add(String.Empty);
                _InsideBlockOperatorList.Add("Task");
                _InsideBlockOperandList.Add(String.Empty);
                _InsideBlockOperatorList.Add("Done");
            }
            else
            {
                switch (Expression.ExitType)
                {
                    // The exit operator comes first, then "Exit", with one empty operand for each.
                    // Any exit type not listed here adds no operator, which leaves the lists one
                    // entry out of step.
                    case ConnectionTypes.Unknown:
                        _InsideBlockOperatorList.Add("UnConfigured");
                        break;
                    case ConnectionTypes.Aux:
                        _InsideBlockOperatorList.Add(String.Empty);
                        break;
                    case ConnectionTypes.Success:
                        _InsideBlockOperatorList.Add("Yes");
                        break;
                    case ConnectionTypes.Fail:
                        _InsideBlockOperatorList.Add("No");
                        break;
                }
                _InsideBlockOperandList.Add(String.Empty);
                _InsideBlockOperandList.Add(String.Empty);
                _InsideBlockOperatorList.Add("Exit");
            }
        }
        public override void UpdateXRef()
        {
            //Return does not impact XRef
        }

        public override void ImportDataItems(Project sourceProject, Boolean importTagNames, ErrorList importMessages)
        {
            //Return should not be coded to deal with importing projects with Tag Name conflicts
            //Return does not import DIs
        }

        public override Boolean Compile(EasyTracBlockInfo easyTracBlockInfo)
        {

            // Records where this block's output begins; FinishCompile takes this position to close
            // off the block.
            int token = FlowChart.CompiledOutput.Count;
            base.Compile(easyTracBlockInfo);


            // A Task return is only written for a column within the product's range; a Task block
            // beyond MaxColIndex is compiled as a logic return of its exit type.
            if (_Flowchart.Type == ChartTypes.Task && Col <= App.Product.MaxColIndex)
            {
                // The execution ID is written as two bytes, low byte first. For example, ID 0x0123
                // becomes 102, 0x23, 0x01.
                FlowChart.CompiledOutput.Add(102); //Task return token
                //Write the TaskID, LSB, then MSB
                FlowChart.CompiledOutput.Add((Byte)(_Flowchart.ExecutionID & 0xFF));
                FlowChart.CompiledOutput.Add((Byte)((_Flowchart.ExecutionID >> 8) & 0xFF));
            }
            else
            {
                // An exit type of Unknown is written with the plain logic return token, as Aux is.
                switch (Expression.ExitType)
                {
                    case ConnectionTypes.Unknown:
                    case ConnectionTypes.Aux:
                        FlowChart.CompiledOutput.Add(97); //Logic return token
                        break;
                    case ConnectionTypes.Success:
                        FlowChart.CompiledOutput.Add(99); //Logic return 'Yes' token
                        break;
                    case ConnectionTypes.Fail:
                        FlowChart.CompiledOutput.Add(100); //Logic return 'No' token
                        break;
                }
                //Write the TaskID(aka LogicID), LSB, then MSB
                FlowChart.CompiledOutput.Add((Byte)(_Flowchart.ExecutionID & 0xFF));
                FlowChart.CompiledOutput.Add((Byte)((_Flowchart.ExecutionID >> 8) & 0xFF));
            }
            
            //Wrap it up
            return FinishCompile(token);
        }
        /// <summary>
        /// Returns true if the uncompile succeded.  Returns false if there was a problem
        /// </summary>
        /// <param name="uploadBuffer"></param>
        /// <returns></returns>
        public override Boolean UnCompile(CompileBuffer uploadBuffer, int blockLength, Byte[] destinations)
        {
            // Nothing is decoded into the expression here, so an uploaded Return block keeps the
            // ExitType Unknown set when it was built.
            return FinishUnCompile(uploadBuffer,blockLength,destinations);
        }
    
        #endregion

    }
}
