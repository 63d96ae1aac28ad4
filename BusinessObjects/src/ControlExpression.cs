/*
 * Stores a control block's actions in a fixed array of four ControlItem slots; a slot counts as
 * empty while its operand type is Unknown. ExpressionToString writes the text form
 * ActionList(Action(action,operand),…), and StringToExpression reads it back and also sets which
 * timer/counter or HSC field each action targets. IsValid and IsEmpty inspect the slots, and
 * ExchangeControlItems reorders them. Evaluate applies each slot's action to the simulator's
 * data-item tables in slot order.
 */
using System;
using System.Diagnostics;
using System.Text;

using AppUtilities;

namespace BusinessObjects
{
    public class ControlExpression : ExpressionBase
    {
        private const String CONTROL_EXPRESSION_TOKEN = "ActionList";
        private const String TOKEN_Action = "Action";

        #region Private Data
        /// <summary>
        /// Set to four in the constructor, and only the constructor assigns the array, so indexes 0
        /// to 3 are always backed by an item.
        /// </summary>
        private readonly Int32 _MaxNumberOfItems;
        private ControlItem[] _ControlItems;
        #endregion

        #region Public Methods and Properties
        /// <summary>
        /// Creates every slot up front, so any slot can be indexed without a null check.
        /// </summary>
        public ControlExpression(BlockBase block)
            : base(block)
        {
            _MaxNumberOfItems = 4;
            _ControlItems = new ControlItem[_MaxNumberOfItems];
            for (Int32 i = 0; i < _MaxNumberOfItems; i++)
                _ControlItems[i] = new ControlItem(_Block, _Errors);        
        }

        public Int32 MaxNumberOfItems
        {
            get { return _MaxNumberOfItems; }
        }

        public ControlItem[] ControlItems
        {
            get { return _ControlItems; }
        }

        /// <summary>
        /// Counts configured slots; two configured slots give "2 configured Control Items.".
        /// </summary>
        public override String ToString()
        {
            Int32 dataItems = 0;
            foreach (ControlItem item in _ControlItems)
            {
                if (item.Operand.DiType != DITypes.Unknown)
                    dataItems++;
            }
            return String.Format("{0} configured Control Items.", dataItems);
        }

        /// <summary>
        /// Empties each slot in place and keeps the same ControlItem objects.
        /// </summary>
        public override void Clear()
        {
            foreach (ControlItem item in _ControlItems)
            {
                item.Operand.Clear();
                item.Action = ControlItem.ActionTypes.None;
            }
        }

        /// <summary>
        /// Clears the slots, then fills them in order from text such as
        /// ActionList(Action(action,operand),Action(action,operand)). Blank text leaves every slot
        /// empty and succeeds. A format error throws instead of returning false, and any slots
        /// filled before the error stay filled.
        /// </summary>
        public override Boolean StringToExpression(String str)
        {
            Clear();

            str = str.Trim();
            if (str.Length == 0)
                return true;

            // Splitting ActionList(Action(p,q)) gives ActionList, Action, p, q, "", "". The empty
            // token after each operand stands for that item's closing bracket, and an empty token
            // where the next Action would be ends the loop.
            String[] tokenArray = str.Split(new Char[] { '(', ')', ',' });

            Int32 tokenIndex = 0;
            if (tokenArray[tokenIndex++] != CONTROL_EXPRESSION_TOKEN)
                throw new Exception("ControlExpression.StringToExpression: CONTROL_EXPRESSION_TOKEN mismatch!");

            Int32 item = 0;
            while (tokenIndex < tokenArray.Length && tokenArray[tokenIndex].Length != 0)
            {
                // A fifth item throws, because only four slots exist.
                if (item >= _MaxNumberOfItems)
                    throw new Exception("ControlExpression.StringToExpression: Too many control items in the expression string!");

                // Each item needs four tokens: Action, the action, the operand and the empty
                // closing token.
                if ((tokenArray.Length - tokenIndex) < 4)
                    throw new Exception("ControlExpression.StringToExpression: Too few remaing elements to complete control item!");

                if (tokenArray[tokenIndex++] != TOKEN_Action)
                    throw new Exception("ControlExpression.StringToExpression: TOKEN_Action mismatch!");

                if (!_ControlItems[item].TryActionParse(tokenArray[tokenIndex++]))
                    throw new Exception("ControlExpression.StringToExpression: Invalid Action Type Token!");

                if (!ControlItems[item].Operand.TryParseToken(tokenArray[tokenIndex++]))
                    throw new Exception("ControlExpression.StringToExpression: Invalid Operand Token!");

                if (tokenArray[tokenIndex++].Length != 0)
                    throw new Exception("ControlExpression.StringToExpression: Missing closing ')' on control item!");

                // For timer/counter and HSC operands the action sets the field: Current for Reset,
                // Restart, Increment and Decrement, and Enabled for Start, Stop, Enable, Disable
                // and Reenable. The accumulator and preset types are folded into TmrCntr or HSC,
                // with accumulator set to Current and preset to Enabled. Unlisted types keep their
                // field as parsed.
                switch (_ControlItems[item].Operand.DiType)
                {
                    case DITypes.HSC:
                    case DITypes.TmrCntr:
                        switch (_ControlItems[item].Action)
                        {
                            case ControlItem.ActionTypes.Reset:
                            case ControlItem.ActionTypes.Restart:
                            case ControlItem.ActionTypes.Increment:
                            case ControlItem.ActionTypes.Decrement:
                                _ControlItems[item].Operand.TCField = TCFields.Current;
                                break;

                            case ControlItem.ActionTypes.Start:
                            case ControlItem.ActionTypes.Stop:
                            case ControlItem.ActionTypes.Enable:
                            case ControlItem.ActionTypes.Disable:
                            case ControlItem.ActionTypes.Reenable:
                                _ControlItems[item].Operand.TCField = TCFields.Enabled;
                                break;
                            default:
                                Debug.Fail("Invalid Action for T/C or HSC");
                                break;
                        }
                        break;

                    case DITypes.DITCACCUMLATOR:
                        _ControlItems[item].Operand.DiType = DITypes.TmrCntr;
                        _ControlItems[item].Operand.TCField = TCFields.Current;
                        break;
                    case DITypes.DITCPRESET:
                        _ControlItems[item].Operand.DiType = DITypes.TmrCntr;
                        _ControlItems[item].Operand.TCField = TCFields.Enabled;
                        break;
                    case DITypes.DIHSCACCUMLATOR:
                        _ControlItems[item].Operand.DiType = DITypes.HSC;
                        _ControlItems[item].Operand.TCField = TCFields.Current;
                        break;
                    case DITypes.DIHSCPRESET:
                        _ControlItems[item].Operand.DiType = DITypes.HSC;
                        _ControlItems[item].Operand.TCField = TCFields.Enabled;
                        break;
                    case DITypes.DITCENABLE:
                    case DITypes.DITCDONE:
                    case DITypes.DIHSCENABLE:
                    case DITypes.DIHSCDONE:
                        Debug.Fail("Invalid DIType");
                        break;
                    case DITypes.Constant:
                    case DITypes.Message:
                    case DITypes.Output:
                    case DITypes.Flag:
                    case DITypes.Input:
                        break;
                }

                item++;
            }
            return true;
        }

        /// <summary>
        /// Writes only configured slots, each followed by a comma, then overwrites the last comma
        /// with the closing bracket. IsEmpty was false, so at least one item was written and that
        /// last character is a comma. One item gives ActionList(Action(action,operand)). An empty
        /// expression gives "", which StringToExpression reads back as empty.
        /// </summary>
        public override String ExpressionToString()
        {
            if (IsEmpty())
                return String.Empty;

            StringBuilder sb = new StringBuilder(255);
            sb.Append(CONTROL_EXPRESSION_TOKEN);
            sb.Append('(');
            
            for (Int32 i = 0; i < _ControlItems.Length; i++)
            {

                if (_ControlItems[i].Operand.DiType == DITypes.Unknown)
                    continue;

                sb.AppendFormat("{0}({1},{2})", TOKEN_Action, _ControlItems[i].ActionToken, _ControlItems[i].Operand.GetToken());
                sb.Append(',');
            }

            sb[sb.Length - 1] = ')';

            return sb.ToString();
        }

        /// <summary>
        /// Judges validity by whether the shared error list grew, so errors already in the list do
        /// not count against this expression. Every slot is checked and passed its 1-based
        /// position.
        /// </summary>
        public override Boolean IsValid()
        {
            Int32 currentErrorCount = _Errors.Count;

            if (IsEmpty())
                _Errors.Add(FlowChart_Resources.BlockErrorControl_EmptyExpression);
            else
            {
                for (Int32 i = 0; i < _ControlItems.Length; i++)
                    _ControlItems[i].IsValid(i + 1);
            }

            return (_Errors.Count == currentErrorCount);
        }

        /// <summary>
        /// Empty only when every slot's operand type is Unknown.
        /// </summary>
        public override Boolean IsEmpty()
        {
            foreach (ControlItem item in _ControlItems)
            {
                if (item.Operand.DiType != DITypes.Unknown)
                    return false;
            }

            return true;
        }

        public override void OffsetDataItems(DataItemOffsetObject dioo)
        {
            foreach (ControlItem item in ControlItems)
                item.OffsetDataItem(dioo);
        }

        /// <summary>
        /// Parameter remapping leaves the control items unchanged.
        /// </summary>
        public override void ReMapDataItems(ParamMapping paramMap)
        {
            return;
        }

        /// <summary>
        /// Swaps the contents of two slots with Copy calls instead of swapping array entries, so
        /// each slot keeps its own ControlItem object; both indexes must be 0 to 3.
        /// </summary>
        public void ExchangeControlItems(Int32 ciIndex1, Int32 ciIndex2)
        {
            ControlItem tempControlItem = new ControlItem();
            tempControlItem.Copy(_ControlItems[ciIndex1]);
            _ControlItems[ciIndex1].Copy(_ControlItems[ciIndex2]);
            _ControlItems[ciIndex2].Copy(tempControlItem);
        }

        /// <summary>
        /// Disposes all four slots before the base expression.
        /// </summary>
        public override void Dispose()
        {
            for (Int32 i = 0; i < MaxNumberOfItems; i++)
                _ControlItems[i].Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Walks the slots in order, so a later slot acting on the same data item can override an
        /// earlier one. Slots whose action is None are skipped, and every other action works on the
        /// simulator's table for the operand's type at its logical index.
        /// </summary>
        public override Boolean Evaluate(NanoSimulator simulator)
        {
            foreach (ControlItem item in ControlItems)
            {
                DITypes diType = item.Operand.DiType;
                Int32 logicalIndex = item.Operand.LogicalIndex;

                switch (item.Action)
                {
                    case ControlItem.ActionTypes.None:
                        continue;

                    case ControlItem.ActionTypes.TurnOn:
                    case ControlItem.ActionTypes.LDE_Set:
                        simulator.DIList[diType].SetBit(logicalIndex, NanoSimulator.BitFields.BitVal);
                        continue;

                    // An output being turned off also loses its PulseOn and FlashOn bits.
                    case ControlItem.ActionTypes.TurnOff:
                    case ControlItem.ActionTypes.LDE_Reset:
                        simulator.DIList[diType].ClearBit(logicalIndex, NanoSimulator.BitFields.BitVal);
                        if (item.Operand.DiType == DITypes.Output)
                        {
                            simulator.DIList[diType].ClearBit(logicalIndex, NanoSimulator.BitFields.PulseOn);
                            simulator.DIList[diType].ClearBit(logicalIndex, NanoSimulator.BitFields.FlashOn);
                        }
                        continue;

                    // Pulse and Flash both turn the item on, set their own mode bit and restart
                    // the accumulator at 0.
                    case ControlItem.ActionTypes.Pulse:
                        simulator.DIList[diType].SetBit(logicalIndex, NanoSimulator.BitFields.BitVal);
                        simulator.DIList[diType].SetBit(logicalIndex, NanoSimulator.BitFields.PulseOn);
                        simulator.DIList[diType].SetValue(logicalIndex, NanoSimulator.ValueFields.Accumulator, 0);
                        continue;

                    case ControlItem.ActionTypes.Flash:
                        simulator.DIList[diType].SetBit(logicalIndex, NanoSimulator.BitFields.BitVal);
                        simulator.DIList[diType].SetBit(logicalIndex, NanoSimulator.BitFields.FlashOn);
                        simulator.DIList[diType].SetValue(logicalIndex, NanoSimulator.ValueFields.Accumulator, 0);
                        continue;

                    case ControlItem.ActionTypes.Start:
                    case ControlItem.ActionTypes.Enable:
                        simulator.DIList[diType].SetBit(logicalIndex, NanoSimulator.BitFields.Enabled);
                        continue;

                    case ControlItem.ActionTypes.Stop:
                    case ControlItem.ActionTypes.Disable:
                        simulator.DIList[diType].ClearBit(logicalIndex, NanoSimulator.BitFields.Enabled);
                        continue;

                    // Reset disables the item, clears Done and zeroes the accumulator. Restart and
                    // Reenable do the same, except that they leave the item enabled.
                    case ControlItem.ActionTypes.Reset:
                        simulator.DIList[diType].ClearBit(logicalIndex, NanoSimulator.BitFields.Enabled);
                        simulator.DIList[diType].ClearBit(logicalIndex, NanoSimulator.BitFields.Done);
                        simulator.DIList[diType].SetValue(logicalIndex, NanoSimulator.ValueFields.Accumulator, 0);
                        continue;

                    case ControlItem.ActionTypes.Restart:
                    case ControlItem.ActionTypes.Reenable:
                        simulator.DIList[diType].SetBit(logicalIndex, NanoSimulator.BitFields.Enabled);
                        simulator.DIList[diType].ClearBit(logicalIndex, NanoSimulator.BitFields.Done);
                        simulator.DIList[diType].SetValue(logicalIndex, NanoSimulator.ValueFields.Accumulator, 0);
                        continue;


                    case ControlItem.ActionTypes.Increment:
                        simulator.DIList[diType].IncrementValue(logicalIndex);
                        continue;

                    case ControlItem.ActionTypes.Decrement:
                        simulator.DIList[diType].DecrementValue(logicalIndex);
                        continue;
                }
                // Reached only by an action with no case above; it asserts in debug builds.
                Debug.Assert(false, "Invalid Control Action");
            }

            return true;
        }
        #endregion
    }
}
