using BusinessObjects;
using System;
using System.Text;

using AppUtilities;

namespace BusinessObjects
{
    public class MessageBlock : CoilBlock
    {
        #region Properties

        public MessageExpression Expression
        {
            get { return (MessageExpression)ExpressionObj; }
            set { ExpressionObj = value ; }
        }
        #endregion


        #region Constructors

        private void CommonCtor()
        {
            this.Type = BlockTypes.Message;
            this.Expression = new MessageExpression(this) ;
        }

        public MessageBlock(FlowChart flowchart)
            : base(flowchart)
        {
            CommonCtor();
        }

        /// <summary>
        /// Copy constructor; relies on the base constructor having already copied the expression
        /// string.
        /// </summary>
        public MessageBlock(BlockBase originalBlock)
            : base(originalBlock)
        {
            CommonCtor();

            // In block copy, the base class constructor will copy the expression string
            // down from original to this copy.
            //
            // This just re-loads the local expression and resets the flag pointing to it.
            StringToExpression();

            // mark the block as changed.  We have to do this since initialization above would
            // otherwise reset it.
            _ChangesMade = true;
        }

        #endregion

        #region Overridden Methods

        public override BlockBase DeepCopy()
        {
            return new MessageBlock(this);
        }

        // provide the description of the block operation
        // ==============================================

        public override void UpdateBlockText()
        {
            _InsideBlockOperandList.Clear();
            _InsideBlockOperatorList.Clear();
            _OutsideBlockDiList.Clear();

            // check for not an empty expression; if it is, then user will be
            // able to see on the flowchart what kind of block this is...
            if (Expression.IsEmpty())
                return;

            // Operator and operand lists are filled in pairs: the message label goes with the
            // message number, and a space goes with the tag name.
            _InsideBlockOperatorList.Add(FlowChart_Resources.BlockDisplay_DisplayMessage);
            _InsideBlockOperandList.Add(Expression.Operand.LogicalIndex.ToString());
            _InsideBlockOperatorList.Add(" ");
            _InsideBlockOperandList.Add(Expression.Operand.TagName);
        }

        public override void UpdateXRef()
        {
            // First, clear any previous XRef Output Contacts items associated with this block...
            FlowChart.Project.XRef.RemoveBlockXRefItems(this);

            // Add new XRef Output Contacts items for each assigned Tag  in this _Block.
            //
            // Structure of the Message blocks output contacts shows a message block as a single block
            // with a single User Interface DataItem (Tag Item), representing the message line data type.
            // This allows for each message block to have multiple message lines without showing them
            // all as one data dependency.

            if (Expression.IsEmpty())
                return ;

            // A deleted operand is left out of the cross-reference, but the block's old entries
            // were still removed above.
            if (!Expression.Operand.IsDeleted)
            {
                var di = GetDataItem(Expression.Operand);
                FlowChart.Project.XRef.AddBlockXRefItem(di, this, FlowChart.DAL_ID, FlowChart_Resources.BlockDisplay_DisplayMessage);
            }
        }

        public override void ImportDataItems(Project sourceProject, bool importTagNames, ErrorList importMessage)
        {
            // Nothing required
        }

        public override bool Compile(EasyTracBlockInfo easyTracBlockInfo)
        {
            // are we all on the up and up?
            if (Expression.Operand.IsDeleted)
            {
                FlowChart.Project.CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error, FlowChart_Resources.CompileError_DeletedDataItemInBlock, this);
                return false;
            }

            // Start of this block's output, recorded before the base class writes its branching
            // code, so FinishCompile covers the whole block.
            int outputStartIndex = FlowChart.CompiledOutput.Count;

            // the base class handles the branching instructions.
            base.Compile(easyTracBlockInfo);

            // the block type is 'Print Message'
            FlowChart.CompiledOutput.Add(122);

            // Next we add the Data Conversion Code for Message Line number type
            FlowChart.CompiledOutput.Add(Cmplr.DiTypeToToken[DITypes.MessageDataType]);
            // Only the low byte is written, so a message number above 255 is truncated, and 256
            // compiles as 0.
            FlowChart.CompiledOutput.Add((byte)Expression.Operand.LogicalIndex);

            return FinishCompile(outputStartIndex);
        }

        public override bool UnCompile(CompileBuffer uploadBuffer, int blockLength, byte[] destinations)
        {
            // A fresh expression is made so that nothing from the previous state survives
            // decoding.
            Expression = new MessageExpression(this);

            // The block type byte is read only to advance the buffer.
            byte messageToken = uploadBuffer.GetByte();

            // next it the data type idenifier for the display message string number.
            switch (uploadBuffer.GetByte())
            {
                case Cmplr.DataTypeIntConstant:
                    Expression.Operand.DiType = DITypes.DI_Constant;
                    break;
                case Cmplr.DataTypeMessage:
                    Expression.Operand.DiType = DITypes.MessageDataType;
                    break;
            }
            Expression.Operand.LogicalIndex = uploadBuffer.GetByte();

            return base.FinishUnCompile(uploadBuffer, blockLength, destinations);
        }

        public override bool Evaluate(NanoSimulator simulator)
        {
            Message message = FlowChart.Project.Messages[Expression.Operand.LogicalIndex];

            var ioExData = simulator.IOExchange;

            // Clears are applied to display lines 0 to 3 before any field text is written, so a
            // message can clear a line and then write to it.
            for (int i = 0; i < 4; i++)
            {
                if (message.GetLineClearFlag(i))
                    simulator.IOExchange.OperatorDisplay.ClearLine(i);
            }

            // ok, we've taken care of clearing the lines as specified;  no go to the actual message.
            lock (ioExData)
            {
                foreach (MessageField mf in message.MessageFields)
                {
                    switch (mf.Type)
                    {
                        case MessageField.Types.StaticText:
                            var displayText = new StringBuilder(mf.Text);
                            // Turns the stored entity forms back into the characters the simulated
                            // display shows.
                            displayText.Replace("&amp;", "&");	// for &amp; -> just plain & for XML
                            displayText.Replace("&UpD;", "▲");
                            displayText.Replace("&DnD;", "▼");
                            displayText.Replace("&LfD;", "◄");
                            displayText.Replace("&RtD;", "►");
                            displayText.Replace("&ok;", "☺");

                            ioExData.OperatorDisplay.AddFieldText(displayText.ToString(), mf.StartCell);
                            break;

                        case MessageField.Types.DataDisplay:
                            var dataDisplayText = new StringBuilder(simulator.GetFormattedRunTimeValue(mf.DataDisplayLID));

                            // line is justified based on options.
                            // At this point I only support right-justify; so I pad out spaces in front...
                            while (dataDisplayText.Length < mf.Length)
                            {
                                dataDisplayText.Insert(0, ' ');
                            }
                            ioExData.OperatorDisplay.AddFieldText(dataDisplayText.ToString(), mf.StartCell);
                            break;

                        case MessageField.Types.DataEntry:
                            // Data entry is keyed by the message number, not by a field of its
                            // own.
                            ioExData.OperatorDisplay.RequestDataEntry(Expression.Operand.LogicalIndex, mf.DataEntryType, mf.StartCell);
                            break;
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
