/*
 * Implements the flowchart block that applies up to four control actions, each to one data item,
 * on top of CoilBlock. The actions live in a ControlExpression, and the display lists,
 * cross-references and import all walk its items. Compile writes the base block's bytes followed
 * by two bytes for each configured item. UnCompile rebuilds the items from those byte pairs in an
 * upload buffer, and in the simulator Evaluate hands the whole expression to
 * ControlExpression.Evaluate.
 */
#region Using Directives
using System;

using AppUtilities;
#endregion

namespace BusinessObjects
{

    public class ControlBlock : CoilBlock
    {
        #region Public Methods and Properties
        /// <summary>
        /// Sets the block type and installs a fresh expression; it runs after the base constructor,
        /// so it replaces whatever expression the base set up.
        /// </summary>
        public ControlBlock(FlowChart flowchart)
            : base(flowchart)
        {
            CommonCtor();
        }

        /// <summary>
        /// CommonCtor gives the copy a new ControlExpression with its own item objects before
        /// StringToExpression is called, so editing the copy's items does not touch the original's.
        /// The copy is then flagged as changed.
        /// </summary>
        public ControlBlock(BlockBase originalBlock)
            : base(originalBlock)
        {
            CommonCtor();
            StringToExpression();
            _ChangesMade = true;
        }

        public override BlockBase DeepCopy()
        {
            return new ControlBlock(this);
        }

        /// <summary>
        /// Typed view of the base ExpressionObj; the cast expects a ControlExpression, which is
        /// what CommonCtor and UnCompile store.
        /// </summary>
        public ControlExpression Expression
        {
            get { return (ControlExpression)ExpressionObj; }
            set { ExpressionObj = value; }
        }

        #region Updating Info

        /// <summary>
        /// Rebuilds the three display lists from scratch in slot order. It stops at the first
        /// unconfigured slot, so any items after an empty slot are left off; UpdateXRef and Compile
        /// instead skip such a slot and go on.
        /// </summary>
        public override void UpdateBlockText()
        {
            _InsideBlockOperandList.Clear();
            _InsideBlockOperatorList.Clear();
            _OutsideBlockDiList.Clear();

            if (Expression.IsEmpty())
                return;

            foreach (ControlItem item in Expression.ControlItems)
            {
                if (item.Operand.DiType == DITypes.Unknown)
                    return;

                _InsideBlockOperatorList.Add(item.ActionDisplayText);
                _InsideBlockOperandList.Add(item.Operand.TagName);
                _OutsideBlockDiList.Add(item.Operand.Logical_ID);        
            }
        }

        /// <summary>
        /// Removes this block's earlier entries first, so repeated calls do not stack them. It then
        /// adds one entry per configured, non-deleted item, labelled with the item's action text.
        /// </summary>
        public override void UpdateXRef()
        {
            FlowChart.Project.XRef.RemoveBlockXRefItems(this);

            if (Expression.IsEmpty())
                return;

            foreach (ControlItem controlItem in Expression.ControlItems)
            {
                if (controlItem.Operand.IsDeleted || controlItem.Operand.DiType == DITypes.Unknown)
                    continue;

                DataItem dataItem = GetDataItem(controlItem.Operand);
                FlowChart.Project.XRef.AddBlockXRefItem(dataItem, this, 
                                                                          FlowChart.DAL_ID,
                                                                          String.Format( FlowChart_Resources.XRef_ControlAction, controlItem.ActionDisplayText ));
            }
        }
        #endregion

        /// <summary>
        /// Imports the operand of every slot, empty ones included, then rewrites ExpressionStr so
        /// the stored text matches the imported operands.
        /// </summary>
        public override void ImportDataItems(Project sourceProject, Boolean importTagNames, ErrorList importMessage)
        {
            foreach (ControlItem item in Expression.ControlItems)
                ImportDataItem(sourceProject, importTagNames, item.Operand, importMessage);

            ExpressionStr = Expression.ExpressionToString();
        }
        #endregion


        #region Compiler Support Methods

        /// <summary>
        /// Any slot with a deleted data item, configured or not, reports a block error and stops
        /// before anything is written.
        /// </summary>
        public override Boolean Compile(EasyTracBlockInfo easyTracBlockInfo)
        {
            foreach (ControlItem item in Expression.ControlItems)
                if (item.Operand.IsDeleted)
                {
                    FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error,
                                               FlowChart_Resources.CompileError_DeletedDataItemInBlock, this);
                    return false;
                }

            // Start of this block in the shared output; it is handed to FinishCompile together
            // with everything written after it.
            Int32 blockStart = FlowChart.CompiledOutput.Count;

            base.Compile(easyTracBlockInfo);

            foreach (ControlItem item in Expression.ControlItems)
            {
                if (item.Operand.DiType == DITypes.Unknown)
                    continue;

                Byte actionToCompile = Cmplr.ControlActionToToken[item.Action];
                Byte diTypeToCompile = Cmplr.DiTypeToToken[item.Operand.DiType];
                // Each configured item writes two bytes: the action and type tokens ORed with
                // 0x40, then the logical index cut to its low 8 bits. UnCompile reads the type
                // back from bits 0–2 and the action from bits 3–5.
                Byte actionOperandToken = (Byte)( 0x40 | actionToCompile | diTypeToCompile );
                FlowChart.CompiledOutput.Add(actionOperandToken);
                FlowChart.CompiledOutput.Add((Byte)item.Operand.LogicalIndex);
            }
            return FinishCompile(blockStart);
        }

        /// <summary>
        /// Starts from a new empty expression and reads one byte pair per item in the order Compile
        /// wrote them: first type and action, then the logical index.
        /// </summary>
        public override Boolean UnCompile(CompileBuffer uploadBuffer, Int32 blockLength, Byte[] destinations)
        {

            Expression = new ControlExpression(this);
            // Two bytes per item after the first two bytes of the block, so a length of 10 gives 4
            // items; the count must not exceed the four slots.
            Int32 noOp = (blockLength - 2) / 2;
            for (Int32 i = 0; i < noOp; i++)
            {
                ControlItem item = Expression.ControlItems[i];
                ExpressionOperand operand = item.Operand;

                Byte diTypeToCompile = uploadBuffer.GetByte();
                // Example: a byte of 0x4A gives type index 2 here and action code 1 below.
                Int32 diTypeIndex = diTypeToCompile & 0x07;
                operand.DiType = Cmplr.TokenToDiType[diTypeIndex];

                Int32 logicalIndex = uploadBuffer.GetByte();
                operand.LogicalIndex = logicalIndex;
                // The sub-type is not stored in the bytes. It is taken from the project's data
                // item at this type and index, and below it decides how a timer/counter action
                // code is read.
                DataItem matchingDataItem = GetDataItem(operand);

                operand.DiSubType = matchingDataItem.SubType;
                Int32 actionCode = (diTypeToCompile >> 3) & 0x07;

                // The same action code means a different action for each type. For timers/counters
                // and HSC it also picks the targeted field. Codes outside the listed cases, and
                // any other type, leave the action the new item was created with.
                switch (operand.DiType)
                {
                    case DITypes.Input:
                    case DITypes.Flag:
                    case DITypes.Output:
                        switch (actionCode)
                        {
                            case 0:
                                item.Action = ControlItem.ActionTypes.TurnOn;
                                break;
                            case 1:
                                item.Action = ControlItem.ActionTypes.TurnOff;
                                break;
                            case 2:
                                item.Action = ControlItem.ActionTypes.Pulse;
                                break;
                            case 3:
                                item.Action = ControlItem.ActionTypes.Flash;
                                break;
                        }
                        break;

                    case DITypes.TmrCntr:
                        // With an Integer sub-type, codes 0–2 mean Increment, Decrement and Reset
                        // on the current value. Any other sub-type uses Start and Stop on the
                        // enable field, and Reset and Restart on the current value.
                        if (operand.DiSubType == DISubTypes.Integer)
                        {
                            switch (actionCode)
                            {
                                case 0:
                                    item.Action = ControlItem.ActionTypes.Increment;
                                    item.Operand.TCField = TCFields.Current;
                                    break;
                                case 1:
                                    item.Action = ControlItem.ActionTypes.Decrement;
                                    item.Operand.TCField = TCFields.Current;
                                    break;
                                case 2:
                                    item.Action = ControlItem.ActionTypes.Reset;
                                    item.Operand.TCField = TCFields.Current;
                                    break;
                            }
                        }
                        else
                        {
                            switch (actionCode)
                            {
                                case 0:
                                    item.Action = ControlItem.ActionTypes.Start;
                                    item.Operand.TCField = TCFields.Enabled; 
                                    break;
                                case 1:
                                    item.Action = ControlItem.ActionTypes.Stop;
                                    item.Operand.TCField = TCFields.Enabled; 
                                    break;
                                case 2:
                                    item.Action = ControlItem.ActionTypes.Reset;
                                    item.Operand.TCField = TCFields.Current; 
                                    break;
                                case 3:
                                    item.Action = ControlItem.ActionTypes.Restart;
                                    item.Operand.TCField = TCFields.Current; 
                                    break;
                            }
                        }
                        break;
                    // HSC codes mirror the non-integer timer layout: 0 and 1 switch the enable
                    // field, while 2 and 3 reset or re-enable on the current value.
                    case DITypes.HSC:
                        switch (actionCode)
                        {
                            case 0:
                                item.Action = ControlItem.ActionTypes.Enable;
                                item.Operand.TCField = TCFields.Enabled;
                                break;
                            case 1:
                                item.Action = ControlItem.ActionTypes.Disable;
                                item.Operand.TCField = TCFields.Enabled;
                                break;
                            case 2:
                                item.Action = ControlItem.ActionTypes.Reset;
                                item.Operand.TCField = TCFields.Current;
                                break;
                            case 3:
                                item.Action = ControlItem.ActionTypes.Reenable;
                                item.Operand.TCField = TCFields.Current;
                                break;
                        }
                        break;
                }


            }

            // The rest of the block is left to FinishUnCompile with the same buffer, length and
            // destinations.
            return FinishUnCompile(uploadBuffer, blockLength, destinations);
        }
        #endregion


        private void CommonCtor()
        {
            Type = BlockTypes.Control;
            Expression = new ControlExpression(this);
        }

        /// <summary>
        /// Logs scan count, address and expression text when block tracing is on, then applies all
        /// the actions; the result is always true.
        /// </summary>
        public override Boolean Evaluate(NanoSimulator simulator)
        {
            if (NanoSimulator.TraceTest(NanoSimulator.TraceFlags.Blocks))
                App.SimulatorTrace.TraceEvent(System.Diagnostics.TraceEventType.Information, 12,
                           String.Format("Scan={0,3} Control Block @{1} ({2})", simulator.ScanCount, Address.ToString(), ExpressionStr));

            Expression.Evaluate(simulator);

            return true;
        }


    }
}
