using System;
using System.Diagnostics;

using AppUtilities;

namespace BusinessObjects
{
    public class WaitBlock : OneDestinationBlock
    {
        //Property Shortcut
        public WaitExpression Expression
        {
            [DebuggerStepThrough]
            get { return (WaitExpression)ExpressionObj; }
            set { ExpressionObj = value; }
        }
        /// <summary>
        /// Runs before any parse because the Expression getter casts ExpressionObj to
        /// WaitExpression.
        /// </summary>
        private void CommonCtor()
        {
            Type = BlockTypes.Wait;
            Expression = new WaitExpression(this);
        }

        /// <summary>
        /// Constructor used when new blocks are created.
        /// </summary>
        public WaitBlock(FlowChart flowchart) : base(flowchart)
        {
            CommonCtor();
            // Only the stored text is set; the expression object stays unparsed (DiType Unknown),
            // so the UpdateBlockText that follows finds it empty and shows nothing.
            ExpressionStr = "Wait(Sec:0.000)";
            UpdateBlockText(); 
        }

        /// <summary>
        /// Copy Constructor used for block Undelete and Unzip operations
        /// </summary>
        public WaitBlock(BlockBase originalBlock) : base(originalBlock)
        {
            CommonCtor();

            // Parsing "Wait(Sec:0.000)" goes through ParseToken on "Sec:0.000"; what that makes of
            // it lies in ExpressionOperand.
            StringToExpression(); //Parse the Block's Expression text
            _ChangesMade = true;

        }


        #region Pure Virtual Impls
        public override BlockBase DeepCopy()
        {
            return new WaitBlock(this);
        }

        /// <summary>
        /// Updates/Reorders the output text for flowchart blocks
        /// </summary>
        public override void UpdateBlockText()
        {
            _InsideBlockOperandList.Clear();
            _InsideBlockOperatorList.Clear();
            _OutsideBlockDiList.Clear();

            // An empty wait (DiType Unknown) shows no text at all, not even the "Wait" label.
            if (Expression.IsEmpty()) return;

            _InsideBlockOperatorList.Add(FlowChart_Resources.BlockDisplay_Wait);

            // A register shows its tag name and is also listed outside the block by logical ID;
            // constants show only a value and a unit.
            if (Expression.WaitTimeOperand.DiType == DITypes.GlobalRegister)
            {
                _InsideBlockOperandList.Add(Expression.WaitTimeOperand.TagName);
                _OutsideBlockDiList.Add(Expression.WaitTimeOperand.Logical_ID);
            }
            else
            {
                switch (Expression.WaitTimeOperand.DiSubType)
                {
                    case DISubTypes.Integer:
                        _InsideBlockOperandList.Add(String.Format("{0} {1}", Expression.WaitTimeOperand.FormattedValue, FlowChart_Resources.BlockDisplay_WaitMilliseconds));
                        break;
                    case DISubTypes.mSec:
                        // This compares the raw Value with "1.000", so exactly one second takes
                        // the singular unit label. Any other text, such as "1.0", takes the
                        // plural.
                        if(Expression.WaitTimeOperand.Value=="1.000")
                        {
                            _InsideBlockOperandList.Add(String.Format("{0} {1}", Expression.WaitTimeOperand.FormattedValue, FlowChart_Resources.BlockDisplay_WaitSecond));
                        }
                        else
                        {
                            _InsideBlockOperandList.Add(String.Format("{0} {1}", Expression.WaitTimeOperand.FormattedValue, FlowChart_Resources.BlockDisplay_WaitSeconds));
                        }
                        break;
                    case DISubTypes.HMS:
                        _InsideBlockOperandList.Add(String.Format("{0} {1}", Expression.WaitTimeOperand.FormattedValue, FlowChart_Resources.BlockDisplay_WaitHMS));
                        break;
                }
            }
        }


        /// <summary>
        /// This method is called when the user is finished editing the
        /// block; called each time the user clicks the OK button on the
        /// block Edit dlg. This method should update the XREF info
        /// contained in the Project for this Block.
        /// </summary>
        public override void UpdateXRef()
        {
            //Remove any existing entries
            this.FlowChart.Project.XRef.RemoveBlockXRefItems(this);

            // Old entries are removed first, so an empty wait leaves the block with no XRef
            // entries rather than stale ones.
            if (Expression.IsEmpty()) return;

            //Logical DI's are just entered into the XRef, strings are ignored
            if (!Expression.WaitTimeOperand.IsDeleted && Expression.WaitTimeOperand.DiType == DITypes.GlobalRegister)
            {
                DataItem xrefDi = GetDataItem(Expression.WaitTimeOperand);
                this.FlowChart.Project.XRef.AddBlockXRefItem(xrefDi, this, FlowChart.DAL_ID, FlowChart_Resources.XRef_Wait);
            }

        }


        public override void ImportDataItems(Project sourceProject, Boolean importTagNames, ErrorList importMessages)
        {
            //Wait should not be coded to deal with importing projects with Tag Name conflicts
            if (Expression.WaitTimeOperand.DiType == DITypes.GlobalRegister)
                ImportDataItem(sourceProject, importTagNames, Expression.WaitTimeOperand, importMessages);
            // The text is rebuilt after import, since ImportDataItem can change the operand's
            // register reference.
            ExpressionStr = Expression.ExpressionToString();
        }

        public override Boolean Compile(EasyTracBlockInfo easyTracBlockInfo)
        {
            //Record the Blocks starting location
            int token = FlowChart.CompiledOutput.Count;
            // The block start is recorded before base.Compile writes its header, so FinishCompile
            // covers the whole block.
            base.Compile(easyTracBlockInfo);

            //Convert the wait time Operand into Information for the Compiled Binary
            ExpressionOperand operand1 = Expression.WaitTimeOperand;
            // Whatever the operand, five payload bytes are written: a token and then four bytes.
            // UnCompile always reads five, so both sides have to keep this layout.
            switch (operand1.DiType)
            {
                case DITypes.Constant:
                    switch (operand1.DiSubType)
                    {
                        case DISubTypes.HMS:
                            FlowChart.CompiledOutput.Add(125); //Wait constant HMS token
                            //Write the unint32 msec value, LSB first
                            int temp = operand1.GetHrsMinSecValue();
                            for (int i = 0; i < 4; i++)
                            {
                                FlowChart.CompiledOutput.Add((Byte)(temp & 0xFF));
                                temp >>= 8;
                            }
                            break;
                        case DISubTypes.Integer: // a count of msec
                        case DISubTypes.mSec:
                            FlowChart.CompiledOutput.Add(124); //Wait constant msec token
                            //Write the unint32 msec value, LSB first
                            int temp2 = (operand1.DiSubType == DISubTypes.Integer) ? operand1.GetIntegerValue() : operand1.GetMSecValue();
                            for (int i = 0; i < 4; i++)
                            {
                                FlowChart.CompiledOutput.Add((Byte)(temp2 & 0xFF));
                                temp2 >>= 8;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case DITypes.GlobalRegister:
                    if (operand1.IsDeleted)
                    {
                        FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error, FlowChart_Resources.CompileError_DeletedDataItemInBlock, this);
                        // A deleted register stops the compile before any wait bytes are written;
                        // the header written by base.Compile stays in the output.
                        return false;
                    }
                    FlowChart.CompiledOutput.Add(126); //Wait register token
                    FlowChart.CompiledOutput.Add(Cmplr.DiTypeToToken[operand1.DiType]);
                    // The logical index is cut to one byte, so an index above 255 wraps around.
                    FlowChart.CompiledOutput.Add((Byte)(operand1.LogicalIndex));
                    FlowChart.CompiledOutput.Add(0); //First subindex
                    FlowChart.CompiledOutput.Add(0); //Second subindex (not used)
                    break;
                default:
                    break;
            }

            //Wrap it up
            return FinishCompile(token);
        }

        /// <summary>
        /// A fresh expression is made so that no operand state is left over from the block as it
        /// was before upload.
        /// </summary>
        public override Boolean UnCompile(CompileBuffer uploadBuffer, int blockLength, Byte[] destinations)
        {
            //Create the Expression Object
            Expression = new WaitExpression(this);

            Byte msgToken = uploadBuffer.GetByte();
            Byte[] tempArray = new Byte[4];
            tempArray[0] = uploadBuffer.GetByte();
            tempArray[1] = uploadBuffer.GetByte();
            tempArray[2] = uploadBuffer.GetByte();
            // Four payload bytes are always read, whatever the token. For a register only the
            // first two matter: the type token and the logical index.
            tempArray[3] = uploadBuffer.GetByte();
            //Switch on the First Char
            switch (msgToken)
            {
                case 125: //Wait constant HMS token
                    Expression.WaitTimeOperand.DiType = DITypes.Constant;
                    Expression.WaitTimeOperand.DiSubType = DISubTypes.HMS;
                    Expression.WaitTimeOperand.SetHrsMinSecValue(tempArray);
                    break;
                case 124: //Wait constant msec token
                    Expression.WaitTimeOperand.DiType = DITypes.Constant;
                    Expression.WaitTimeOperand.DiSubType = DISubTypes.mSec;
                    Expression.WaitTimeOperand.SetMSecValue(tempArray);
                    break;
                case 126: //Wait register token
                    Expression.WaitTimeOperand.DiType = Cmplr.TokenToDiType[tempArray[0]];
                    Expression.WaitTimeOperand.LogicalIndex = tempArray[1];
                    DataItem NewTag = GetDataItem(Expression.WaitTimeOperand);
                    // The register type and index must already name a data item in the project; in
                    // release builds a null here fails at the SubType read.
                    Debug.Assert(NewTag != null, "di != null");
                    Expression.WaitTimeOperand.DiSubType = NewTag.SubType;
                    break;
                // An unknown token leaves the operand Unknown, so the block reads back as an empty
                // wait.
                default:
                    break;
            }

            //Wrap it up
            return FinishUnCompile(uploadBuffer, blockLength, destinations);
        }

        #endregion



        /// <summary>
        /// Returns true when it is time to shift to the next row's logic.  This is a multi-cycle 
        /// entry, not the usual push, execute, toss inputs just used all of the time
        /// </summary>
        /// <returns></returns>
        public override bool Evaluate(NanoSimulator simulator)
        {
            // Not meant to be called; in release builds this just returns false.
            Debug.Assert(false, "Wait Block is evaluated in the flowchart logic!");
            return false;
        }
    }
}
