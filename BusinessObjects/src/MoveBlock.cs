/*
 * Represents a flowchart block that moves a value or a range of data items into a destination, or
 * shifts or rotates a range, and handles that block's display text, cross-references, import,
 * compiling, uploading and simulation. Each of these reads the block's MoveExpression, whose start
 * and end operands on the source and destination sides decide whether one item or a run of logical
 * indices is involved. Compile writes a byte sequence to FlowChart.CompiledOutput, and UnCompile
 * reads the same sequence back from an upload buffer in the same order, so both must change
 * together. UpdateXRef and ImportDataItems walk the same ranges that Compile encodes.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// Flowchart block whose behaviour is driven by a MoveExpression. The move type on that
    /// expression selects between a plain move, one-to-many, many-to-one and many-to-many moves,
    /// and shift or rotate operations.
    /// </summary>
    public class MoveBlock : CoilBlock
    {
//  CLASS FUNCTIONS
        public MoveExpression Expression { [System.Diagnostics.DebuggerStepThrough] get { return ((MoveExpression)ExpressionObj); } set { ExpressionObj = value; } }

        /// <summary>
        /// Shared constructor step that sets the block type and installs a new MoveExpression owned
        /// by this block, replacing whatever ExpressionObj held.
        /// </summary>
        private void CommonCtor()
        {
            Type = BlockTypes.Move;
            Expression = new MoveExpression(this);
        }

        public MoveBlock(FlowChart flowchart) : base(flowchart)
        {
            CommonCtor();
        }

        /// <summary>
        /// CommonCtor installs an empty expression first, so StringToExpression has to run after
        /// it. The other order would leave the copy with that empty expression. The copy is then
        /// flagged as changed.
        /// </summary>
        public MoveBlock(BlockBase originalBlock) : base(originalBlock)
        {
            CommonCtor();
            StringToExpression();
            _ChangesMade = true;
        }

        /// <summary>
        /// Copies through the copy constructor, so the new block gets its own expression built by
        /// StringToExpression rather than this block's expression object.
        /// </summary>
        public override BlockBase DeepCopy()
        {
            return new MoveBlock(this);
        }

        /// <summary>
        /// Rebuilds the three display lists from the expression. For every operand word added, one
        /// entry is added to the outside DI list, so the two lists always have the same count. A
        /// blank entry stands in the outside list where an operand has no data item ID. An empty
        /// expression leaves all three lists cleared.
        /// </summary>
        public override void UpdateBlockText()
        {
            _InsideBlockOperandList.Clear();
            _InsideBlockOperatorList.Clear();
            _OutsideBlockDiList.Clear();
            if (Expression.IsEmpty())
                return;

            // A plain move shows a single move word. Shift and rotate instead show the operation
            // word, then UP or DOWN as an operand, with a blank outside entry to match that
            // operand and a blank operator as a spacer.
            if (Expression.IsMove)
                _InsideBlockOperatorList.Add(FlowChart_Resources.BlockDisplay_Move);
            else
            {
                switch (Expression.MoveType)
                {
                    case MoveExpression.MoveTypes.ShiftUp:
                        _InsideBlockOperatorList.Add("SHIFT");
                        _InsideBlockOperandList.Add("UP");
                        _OutsideBlockDiList.Add(" ");
                        _InsideBlockOperatorList.Add(" ");
                        break;
                    case MoveExpression.MoveTypes.ShiftDown:
                        _InsideBlockOperatorList.Add("SHIFT");
                        _InsideBlockOperandList.Add("DOWN");
                        _OutsideBlockDiList.Add(" ");
                        _InsideBlockOperatorList.Add(" ");
                        break;
                    case MoveExpression.MoveTypes.RotateUp:
                        _InsideBlockOperatorList.Add("ROTATE");
                        _InsideBlockOperandList.Add("UP");
                        _OutsideBlockDiList.Add(" ");
                        _InsideBlockOperatorList.Add(" ");
                        break;
                    case MoveExpression.MoveTypes.RotateDown:
                        _InsideBlockOperatorList.Add("ROTATE");
                        _InsideBlockOperandList.Add("DOWN");
                        _OutsideBlockDiList.Add(" ");
                        _InsideBlockOperatorList.Add(" ");
                        break;
                }
            }

            // Source operand text depends on the type including the timer/counter field.
            // Timer/counter fields add a second operand naming the accumulator or preset, with a
            // matching blank outside entry. Current date and time sources show fixed text and the
            // localized prefix for their type. Literal values show their formatted value in both
            // lists.
            switch (Expression.OperandFromStart.DiTypeWithTCField)
            {
                case DITypes.LB:
                case DITypes.LG:
                case DITypes.LR:
                case DITypes.LI:
                case DITypes.LocalI:
                case DITypes.LocalO:
                case DITypes.AO:
                case DITypes.TA:
                case DITypes.TD:
                    _InsideBlockOperandList.Add(Expression.OperandFromStart.TagName);
                    _OutsideBlockDiList.Add(Expression.OperandFromStart.Logical_ID);
                    break;
                case DITypes.TCA:
                case DITypes.TCT:
                    _InsideBlockOperandList.Add(Expression.OperandFromStart.TagName);
                    _InsideBlockOperatorList.Add(" ");
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_TC_Accumulator);
                    _OutsideBlockDiList.Add(Expression.OperandFromStart.Logical_ID);
                    _OutsideBlockDiList.Add(" ");
                    break;
                case DITypes.TCP:
                case DITypes.TTP:
                    _InsideBlockOperandList.Add(Expression.OperandFromStart.TagName);
                    _InsideBlockOperatorList.Add(" ");
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_TC_Preset);
                    _OutsideBlockDiList.Add(Expression.OperandFromStart.Logical_ID);
                    _OutsideBlockDiList.Add(" ");
                    break;
                case DITypes.CD:
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_CurrentDate);
                    _OutsideBlockDiList.Add(App.DIPrefixLocalized[Expression.OperandFromStart.DiType]);
                    break;
                case DITypes.CT:
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_CurrentTime);
                    _OutsideBlockDiList.Add(App.DIPrefixLocalized[Expression.OperandFromStart.DiType]);
                    break;
                case DITypes.DOW:
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_CurrentDOW);
                    _OutsideBlockDiList.Add(App.DIPrefixLocalized[Expression.OperandFromStart.DiType]);
                    break;
                case DITypes.DOM:
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_CurrentDOM);
                    _OutsideBlockDiList.Add(App.DIPrefixLocalized[Expression.OperandFromStart.DiType]);
                    break;
                case DITypes.DOY:
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_CurrentDOY);
                    _OutsideBlockDiList.Add(App.DIPrefixLocalized[Expression.OperandFromStart.DiType]);
                    break;
                case DITypes.VALUE:
                    _InsideBlockOperandList.Add(Expression.OperandFromStart.FormattedValue);
                    _OutsideBlockDiList.Add(Expression.OperandFromStart.FormattedValue);
                    break;
            }

            // A range end is shown for many-source moves, and for shift or rotate when the source
            // is a boolean DI. A shift or rotate of a non-boolean source acts on one item, so no
            // range is shown.
            if (((Expression.MoveType == MoveExpression.MoveTypes.MoveManyToOne) || (Expression.MoveType == MoveExpression.MoveTypes.MoveManyToMany)) ||
                ((Expression.IsShiftOrRotate && Expression.OperandFromStart.IsBooleanDI()))
                )
            {
                _InsideBlockOperatorList.Add(FlowChart_Resources.BlockDisplay_MoveThru);
                _InsideBlockOperandList.Add(Expression.OperandFromEnd.TagName);
                _OutsideBlockDiList.Add(Expression.OperandFromEnd.Logical_ID);
            }

            // Only moves have a destination. Shift and rotate act on the source range in place, so
            // they stop here.
            if (Expression.IsMove)
            {
                _InsideBlockOperatorList.Add(FlowChart_Resources.BlockDisplay_MoveTo);
                switch (Expression.OperandToStart.DiTypeWithTCField)
                {
                    case DITypes.TCA:
                    case DITypes.TCT:
                        _InsideBlockOperandList.Add(Expression.OperandToStart.TagName);
                        _InsideBlockOperatorList.Add(" ");
                        _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_TC_Accumulator);
                        _OutsideBlockDiList.Add(Expression.OperandToStart.Logical_ID);
                        _OutsideBlockDiList.Add(" ");
                        break;
                    case DITypes.TCP:
                    case DITypes.TTP:
                        _InsideBlockOperandList.Add(Expression.OperandToStart.TagName);
                        _InsideBlockOperatorList.Add(" ");
                        _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_TC_Preset);
                        _OutsideBlockDiList.Add(Expression.OperandToStart.Logical_ID);
                        _OutsideBlockDiList.Add(" ");
                        break;
                    default:
                        _InsideBlockOperandList.Add(Expression.OperandToStart.TagName);
                        _OutsideBlockDiList.Add(Expression.OperandToStart.Logical_ID);
                        break;
                }

                // Destination range end, shown only when the destination covers more than one
                // item.
                if ((Expression.MoveType == MoveExpression.MoveTypes.MoveOneToMany) || (Expression.MoveType == MoveExpression.MoveTypes.MoveManyToMany))
                {
                    _InsideBlockOperatorList.Add(FlowChart_Resources.BlockDisplay_MoveThru);
                    _InsideBlockOperandList.Add(Expression.OperandToEnd.TagName);
                    _OutsideBlockDiList.Add(Expression.OperandToEnd.Logical_ID);
                }
            }


        }

        /// <summary>
        /// Rebuilds this block's cross-reference entries from scratch. It adds one entry for each
        /// data item in the source range and one for each in the destination range. Shift and
        /// rotate entries use their own message text instead of the move-from text.
        /// </summary>
        public override void UpdateXRef()
        {
            // Unconditionally remove XRef that might have remained
            // from a DI that was formerly part of this expression.
            FlowChart.Project.XRef.RemoveBlockXRefItems(this);
            if (Expression.IsEmpty())
                return;

            // Add an XRef item for any DI (not value) targeted by the expression.
            DataItem dataItem;
            // Deleted operands and operands that are not real DIs, such as literal values, get no
            // source entry.
            if (!Expression.OperandFromStart.IsDeleted && Expression.OperandFromStart.IsRealDI())
            {
                string msg = FlowChart_Resources.XRef_MoveFrom;
                if (Expression.IsShift)
                    msg = FlowChart_Resources.XRef_MoveShift;
                else if (Expression.IsRotate)
                    msg = FlowChart_Resources.XRef_MoveRotate;

                // The first DI in a many-many expression is always sampled.
                dataItem = GetDataItem(Expression.OperandFromStart);
                FlowChart.Project.XRef.AddBlockXRefItem(dataItem, this, FlowChart.DAL_ID, msg);

                // The remaining DIs are sampled only if more than one are moved
                // at a time.
                if (Expression.MoveType == MoveExpression.MoveTypes.MoveManyToOne ||
                    Expression.MoveType == MoveExpression.MoveTypes.MoveManyToMany ||
                    Expression.IsShiftOrRotate)
                {
                    // Steps a new ExpressionOperand built from the start, rather than the start
                    // operand itself, one logical index at a time toward the end. The start was
                    // already added above, so the loop adds only the remaining indices. Example:
                    // start 5 and end 2 give a multiplier of -1 and add 4, 3 and 2. When start
                    // equals end the loop adds nothing.
                    ExpressionOperand operand = new ExpressionOperand(Expression.OperandFromStart);
                    int multiplier = Expression.OperandFromStart.LogicalIndex < Expression.OperandFromEnd.LogicalIndex ? 1 : -1;
                    while (operand.LogicalIndex != Expression.OperandFromEnd.LogicalIndex)
                    {
                        operand.LogicalIndex += multiplier;
                        dataItem = GetDataItem(operand);
                        FlowChart.Project.XRef.AddBlockXRefItem(dataItem, this, FlowChart.DAL_ID, msg);
                    }
                }
            }

            // The destination is checked only for deletion, not with IsRealDI as the source is.
            if (Expression.IsMove)
            {
                // Add an XRef item for the destination DI (if not a value)
                if (!Expression.OperandToStart.IsDeleted)
                {
                    dataItem = GetDataItem(Expression.OperandToStart);
                    FlowChart.Project.XRef.AddBlockXRefItem(dataItem, this, FlowChart.DAL_ID, FlowChart_Resources.XRef_MoveTo);

                    // Add an XRef item for subsequent destination DIs (in a one-many or many-many expression);
                    if (Expression.MoveType == MoveExpression.MoveTypes.MoveOneToMany ||
                        Expression.MoveType == MoveExpression.MoveTypes.MoveManyToMany)
                    {
                        // Same walk as the source range. Each destination index after the start
                        // gets a move-to entry, in either direction.
                        ExpressionOperand operand = new ExpressionOperand(Expression.OperandToStart);
                        int multiplier = Expression.OperandToStart.LogicalIndex < Expression.OperandToEnd.LogicalIndex ? 1 : -1;
                        while (operand.LogicalIndex != Expression.OperandToEnd.LogicalIndex)
                        {
                            operand.LogicalIndex += multiplier;
                            dataItem = GetDataItem(operand);
                            FlowChart.Project.XRef.AddBlockXRefItem(dataItem, this, FlowChart.DAL_ID, FlowChart_Resources.XRef_MoveTo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Imports data items referenced by this block from another project, choosing a
        /// whole-sequence import wherever UpdateXRef would walk a range. The expression string is
        /// regenerated afterwards so it reflects any operands changed by the import.
        /// </summary>
        public override void ImportDataItems(Project sourceProject, bool importTagNames, ErrorList importMessages)
        {
            if (!Expression.OperandFromStart.IsDeleted && Expression.OperandFromStart.IsRealDI())
            {
                if (Expression.MoveType == MoveExpression.MoveTypes.MoveManyToOne ||
                    Expression.MoveType == MoveExpression.MoveTypes.MoveManyToMany ||
                    Expression.IsShiftOrRotate)
                    ImportDataItemSeq(sourceProject, importTagNames, Expression.OperandFromStart, Expression.OperandFromEnd, importMessages);
                else
                    ImportDataItem(sourceProject, importTagNames, Expression.OperandFromStart, importMessages);
            }
            // Destination import happens only for moves, matching the destination handling in
            // UpdateXRef.
            if (Expression.IsMove)
            {
                if (!Expression.OperandToStart.IsDeleted)
                {
                    if (Expression.MoveType == MoveExpression.MoveTypes.MoveOneToMany ||
                        Expression.MoveType == MoveExpression.MoveTypes.MoveManyToMany)
                        ImportDataItemSeq(sourceProject, importTagNames, Expression.OperandToStart, Expression.OperandToEnd, importMessages);
                    else
                        ImportDataItem(sourceProject, importTagNames, Expression.OperandToStart, importMessages);
                }
            }
            ExpressionStr = Expression.ExpressionToString();
        }

        /// <summary>
        /// Encodes the block into FlowChart.CompiledOutput. Any deleted operand the move type
        /// depends on reports an error and returns false before anything is written. The layout is:
        /// type byte, source token, source index or literal bytes, then either a shift/rotate code
        /// with its count or the destination token and index.
        /// </summary>
        public override bool Compile(EasyTracBlockInfo easyTracBlockInfo)
        {
            if (Expression.OperandFromStart.IsDeleted ||
                Expression.OperandToStart.IsDeleted ||
                (Expression.IsSourceMany && Expression.OperandFromEnd.IsDeleted) ||
                (Expression.IsDestMany && Expression.OperandToEnd.IsDeleted)
                )
            {
                FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg, CompileMessageTable.MsgLevels.Error, FlowChart_Resources.CompileError_DeletedDataItemInBlock, this);
                return false;
            }

            // Output length before anything for this block is written. It is handed to
            // FinishCompile together with the output written after it.
            int restorePoint = FlowChart.CompiledOutput.Count;
            base.Compile(easyTracBlockInfo);

            // Block type byte; UnCompile asserts this same value as the first byte it reads.
            FlowChart.CompiledOutput.Add(120);
            // Token for the source type including its timer/counter field; UnCompile maps it back
            // through Cmplr.TokenToDiType.
            FlowChart.CompiledOutput.Add(Cmplr.DiTypeToToken[Expression.OperandFromStart.DiTypeWithTCField]);
            if (Expression.OperandFromStart.IsRealDI())
            {
                // AO indices are offset by Cmplr.DIAOUTOffset. UnCompile turns any LocalO index at
                // or above that offset back into an AO index by subtracting it.
                if (Expression.OperandFromStart.DiType == DITypes.AO)
                {
                    FlowChart.CompiledOutput.Add((byte)(Expression.OperandFromStart.LogicalIndex + Cmplr.DIAOUTOffset));
                }
                else
                {
                    FlowChart.CompiledOutput.Add((byte)Expression.OperandFromStart.LogicalIndex);
                }
                // A boolean source is a range, so its end index follows as a second byte.
                // UnCompile's LB, LG and LR branch reads exactly these two bytes.
                if (Expression.OperandFromStart.IsBooleanDI())
                {
                    FlowChart.CompiledOutput.Add((byte)Expression.OperandFromEnd.LogicalIndex);
                }
            }
            else if (!Expression.OperandFromStart.IsCurrentDateTimeDI())
            {
                switch (Expression.OperandFromStart.DiSubType)
                {
                    case DISubTypes.Numeric:
                        // Four bytes, least significant first, shifting right by 8 each time.
                        // Example: 0x01020304 is written as 04, 03, 02, 01. A negative value keeps
                        // its two's complement low bytes.
                        int temp = Expression.OperandFromStart.GetIntegerValue();
                        for (int i = 0; i < 4; i++)
                        {
                            FlowChart.CompiledOutput.Add((byte)(temp & 0x000000FF));
                            temp = temp >> 8;
                        }
                        break;
                    case DISubTypes.Date:
                        // Date is day, month, then the year through App.lsb and App.msb. Any field
                        // flagged as ignored is written as 0xFF instead, and an ignored year
                        // becomes two 0xFF bytes, so the value stays four bytes.
                        DateTime dateTime = Expression.OperandFromStart.GetDateTimeValue();
                        if (Expression.OperandFromStart.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Day))
                            FlowChart.CompiledOutput.Add(0xFF);
                        else
                            FlowChart.CompiledOutput.Add((byte)dateTime.Day);
                        if (Expression.OperandFromStart.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Month))
                            FlowChart.CompiledOutput.Add(0xFF);
                        else
                            FlowChart.CompiledOutput.Add((byte)dateTime.Month);
                        if (Expression.OperandFromStart.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Year))
                        {
                            FlowChart.CompiledOutput.Add(0xFF);
                            FlowChart.CompiledOutput.Add(0xFF);
                        }
                        else
                        {
                            FlowChart.CompiledOutput.Add(App.lsb((UInt16)dateTime.Year));
                            FlowChart.CompiledOutput.Add(App.msb((UInt16)dateTime.Year));
                        }
                        break;
                    case DISubTypes.Time:
                        // Time is second, minute, hour, each replaced by 0xFF when ignored, then a
                        // zero pad byte to fill four bytes.
                        DateTime dateTime2 = Expression.OperandFromStart.GetDateTimeValue();
                        if (Expression.OperandFromStart.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Second))
                            FlowChart.CompiledOutput.Add(0xFF);
                        else
                            FlowChart.CompiledOutput.Add((byte)dateTime2.Second);
                        if (Expression.OperandFromStart.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Minute))
                            FlowChart.CompiledOutput.Add(0xFF);
                        else
                            FlowChart.CompiledOutput.Add((byte)dateTime2.Minute);
                        if (Expression.OperandFromStart.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Hour))
                            FlowChart.CompiledOutput.Add(0xFF);
                        else
                            FlowChart.CompiledOutput.Add((byte)dateTime2.Hour);
                        FlowChart.CompiledOutput.Add(0);
                        break;
                    case DISubTypes.DayOfWeek:
                        // Day of week takes one byte followed by three zero pad bytes.
                        int dayOfWeek = (int)Expression.OperandFromStart.GetDayOfWeekValue();  // for DayOfWeek, 0 = Sunday, 1 = Monday ...
                        FlowChart.CompiledOutput.Add((byte)dayOfWeek);
                        FlowChart.CompiledOutput.Add(0);
                        FlowChart.CompiledOutput.Add(0);
                        FlowChart.CompiledOutput.Add(0);
                        break;
                    case DISubTypes.HrsMinSec:
                        // Hours-minutes-seconds and milliseconds values are written as four
                        // little-endian bytes, the same way as numeric values.
                        int hms = Expression.OperandFromStart.GetHrsMinSecValue();
                        for (int i = 0; i < 4; i++)
                        {
                            FlowChart.CompiledOutput.Add((byte)(hms & 0x000000FF));
                            hms = hms >> 8;
                        }
                        break;
                    case DISubTypes.mSec:
                        int msec = Expression.OperandFromStart.GetMSecValue();
                        for (int i = 0; i < 4; i++)
                        {
                            FlowChart.CompiledOutput.Add((byte)(msec & 0x000000FF));
                            msec = msec >> 8;
                        }
                        break;
                }
            }

            // Shift and rotate end with their operation code and the count cast to a byte, and
            // have no destination. Codes 64 to 67 here must match the cases UnCompile reads. Every
            // other move type writes the destination token and index instead.
            switch (Expression.MoveType)
            {
                case MoveExpression.MoveTypes.ShiftUp:
                    FlowChart.CompiledOutput.Add(64);
                    FlowChart.CompiledOutput.Add((byte)Expression.ShiftRotateCount);
                    break;
                case MoveExpression.MoveTypes.ShiftDown:
                    FlowChart.CompiledOutput.Add(65);
                    FlowChart.CompiledOutput.Add((byte)Expression.ShiftRotateCount);
                    break;
                case MoveExpression.MoveTypes.RotateUp:
                    FlowChart.CompiledOutput.Add(66);
                    FlowChart.CompiledOutput.Add((byte)Expression.ShiftRotateCount);
                    break;
                case MoveExpression.MoveTypes.RotateDown:
                    FlowChart.CompiledOutput.Add(67);
                    FlowChart.CompiledOutput.Add((byte)Expression.ShiftRotateCount);
                    break;
                default:
                    FlowChart.CompiledOutput.Add(Cmplr.DiTypeToToken[Expression.OperandToStart.DiTypeWithTCField]);
                    if (Expression.OperandToStart.DiType == DITypes.AO)
                    {
                        FlowChart.CompiledOutput.Add((byte)(Expression.OperandToStart.LogicalIndex + Cmplr.DIAOUTOffset));
                    }
                    else
                    {
                        FlowChart.CompiledOutput.Add((byte)Expression.OperandToStart.LogicalIndex);
                    }
                    // A boolean destination is a range, so its end index follows. UnCompile reads
                    // this byte whenever the destination is boolean.
                    if (Expression.OperandToStart.IsBooleanDI())
                    {
                        FlowChart.CompiledOutput.Add((byte)Expression.OperandToEnd.LogicalIndex);
                    }

                    break;
            }

            // FinishCompile takes the restore point recorded before base.Compile and decides the
            // result.
            return FinishCompile(restorePoint);
        }

        /// <summary>
        /// Rebuilds the expression from bytes written by Compile, reading them through
        /// uploadBuffer.GetByte in the same order Compile wrote them. The move type starts as a
        /// plain move and is promoted as ranges or shift/rotate codes are found. A skipped or extra
        /// read would shift every byte that follows.
        /// </summary>
        public override bool UnCompile(CompileBuffer uploadBuffer, int blockLength, byte[] destinations)
        {
            // Discards any existing expression so no operand state survives from before the
            // upload.
            Expression = new MoveExpression(this);

            byte b;
            DataItem dataItem;
            // Holds the four literal bytes of a value source until the destination's subtype is
            // known, because that subtype decides how the bytes are read.
            byte[] temp = new byte[4];

            byte type = uploadBuffer.GetByte();           // ui - flowblock type (ignore)
            System.Diagnostics.Debug.Assert(type == 120);

            Expression.MoveType = MoveExpression.MoveTypes.Move;
            DITypes diType = Cmplr.TokenToDiType[uploadBuffer.GetByte()];
            // Default subtype for the source. Most branches below replace it, some from the
            // project's data item found by type and index.
            Expression.OperandFromStart.DiSubType = DISubTypes.LogicalBoolean;
            switch (diType)
            {
                case DITypes.LI:     // uncompiled one we want is the cmplrtoken (primary) not the diType
                case DITypes.LocalI:
                    Expression.OperandFromStart.DiType = diType;
                    Expression.OperandFromStart.LogicalIndex = uploadBuffer.GetByte();
                    dataItem = FlowChart.Project.GetDataItem(Expression.OperandFromStart);
                    Expression.OperandFromStart.DiSubType = dataItem.SubType;
                    break;
                case DITypes.TA:
                case DITypes.TD:
                    Expression.OperandFromStart.TCField = TCFields.Accumulator;
                    break;
                case DITypes.TCA:
                case DITypes.TCP:
                case DITypes.TCT:
                case DITypes.TTP:
                    Cmplr.SetTCField(Expression.OperandFromStart);
                    Expression.OperandFromStart.LogicalIndex = uploadBuffer.GetByte();
                    dataItem = FlowChart.Project.GetDataItem(Expression.OperandFromStart);
                    Expression.OperandFromStart.DiSubType = dataItem.SubType;
                    break;
                case DITypes.LocalO:
                    Expression.OperandFromStart.DiType = diType;
                    Expression.OperandFromStart.LogicalIndex = uploadBuffer.GetByte();
                    Expression.OperandFromStart.DiSubType = DISubTypes.LogicalBoolean;
                    // LocalO and AO share this branch. An index at or above Cmplr.DIAOUTOffset is
                    // an AO index encoded with the offset, so the type is changed to AO and the
                    // offset removed. Example: with an offset of 100, index 103 becomes AO index
                    // 3.
                    if (Expression.OperandFromStart.LogicalIndex >= Cmplr.DIAOUTOffset)
                    {
                        Expression.OperandFromStart.DiType = DITypes.AO;
                        Expression.OperandFromStart.LogicalIndex -= Cmplr.DIAOUTOffset;
                    }
                    break;
                // The four literal bytes are only stored here. They are turned into a value once
                // the destination is known.
                case DITypes.VALUE:
                    Expression.OperandFromStart.DiType = diType;
                    temp[0] = uploadBuffer.GetByte();
                    temp[1] = uploadBuffer.GetByte();
                    temp[2] = uploadBuffer.GetByte();
                    temp[3] = uploadBuffer.GetByte();
                    break;
                case DITypes.CD:
                    Expression.OperandFromStart.DiType = diType;
                    Expression.OperandFromStart.DiSubType = DISubTypes.Date;
                    break;
                case DITypes.CT:
                    Expression.OperandFromStart.DiType = diType;
                    Expression.OperandFromStart.DiSubType = DISubTypes.Time;
                    break;
                case DITypes.DOW:
                    Expression.OperandFromStart.DiType = diType;
                    Expression.OperandFromStart.DiSubType = DISubTypes.DayOfWeek;
                    break;
                case DITypes.DOM:
                case DITypes.DOY:
                    Expression.OperandFromStart.DiType = diType;
                    Expression.OperandFromStart.DiSubType = DISubTypes.Numeric;
                    break;
                case DITypes.LB:
                case DITypes.LG:
                // These source types carry a start and an end index, so the block becomes
                // many-to-one. The destination branch may raise it to many-to-many.
                case DITypes.LR:        // from source is many, plus to destination
                    Expression.MoveType = MoveExpression.MoveTypes.MoveManyToOne;
                    Expression.OperandFromStart.DiType = diType;
                    Expression.OperandFromStart.LogicalIndex = uploadBuffer.GetByte();
                    Expression.OperandFromEnd.Copy(Expression.OperandFromStart);
                    Expression.OperandFromEnd.LogicalIndex = uploadBuffer.GetByte();
                    break;
            }

            // The next byte is either a shift/rotate code or the destination's type token.
            b = uploadBuffer.GetByte();
            switch (b)
            {
                case 64:
                    Expression.MoveType = MoveExpression.MoveTypes.ShiftUp;
                    // Shift up and rotate up store the count as read. The down variants store it
                    // negated, so for example a count byte of 3 gives +3 going up and -3 going
                    // down.
                    Expression.ShiftRotateCount = uploadBuffer.GetByte();
                    // A non-boolean source is one item acted on in place, so the end operand
                    // mirrors the start.
                    if (!Expression.OperandFromStart.IsBooleanDI())
                        Expression.OperandFromEnd.Copy(Expression.OperandFromStart);
                    break;
                case 65:
                    Expression.MoveType = MoveExpression.MoveTypes.ShiftDown;
                    Expression.ShiftRotateCount = -uploadBuffer.GetByte();
                    if (!Expression.OperandFromStart.IsBooleanDI())
                        Expression.OperandFromEnd.Copy(Expression.OperandFromStart);
                    break;
                case 66:
                    Expression.MoveType = MoveExpression.MoveTypes.RotateUp;
                    Expression.ShiftRotateCount = uploadBuffer.GetByte();
                    if (!Expression.OperandFromStart.IsBooleanDI())
                        Expression.OperandFromEnd.Copy(Expression.OperandFromStart);
                    break;
                case 67:
                    Expression.MoveType = MoveExpression.MoveTypes.RotateDown;
                    Expression.ShiftRotateCount = -uploadBuffer.GetByte();
                    if (!Expression.OperandFromStart.IsBooleanDI())
                        Expression.OperandFromEnd.Copy(Expression.OperandFromStart);
                    break;
                default:
                    // Any other byte is a destination type token, looked up with the same table
                    // used for the source.
                    diType = Cmplr.TokenToDiType[b];
                    switch (diType)           // This one must be (secondary) diType
                    {
                        case DITypes.TA:
                        case DITypes.TD:
                            Expression.OperandToStart.TCField = TCFields.Preset;
                            break;
                        case DITypes.TCA:
                        case DITypes.TCP:
                        case DITypes.TCT:
                        case DITypes.TTP:
                            Cmplr.SetTCField(Expression.OperandToStart);
                            Expression.OperandToStart.LogicalIndex = uploadBuffer.GetByte();
                            dataItem = FlowChart.Project.GetDataItem(Expression.OperandToStart);
                            Expression.OperandToStart.DiSubType = dataItem.SubType;
                            break;
                        case DITypes.LocalO:
                            Expression.OperandToStart.DiType = diType;
                            Expression.OperandToStart.LogicalIndex = uploadBuffer.GetByte();
                            Expression.OperandToStart.DiSubType = DISubTypes.Numeric;
                            // Same AO offset rule as for the source: an index at or above
                            // Cmplr.DIAOUTOffset becomes an AO index with the offset removed.
                            if (Expression.OperandToStart.LogicalIndex >= Cmplr.DIAOUTOffset)
                            {
                                Expression.OperandToStart.DiType = DITypes.AO;
                                Expression.OperandToStart.LogicalIndex -= Cmplr.DIAOUTOffset;
                            }
                            break;
                        default:
                            Expression.OperandToStart.DiType = diType;
                            Expression.OperandToStart.LogicalIndex = uploadBuffer.GetByte();
                            dataItem = FlowChart.Project.GetDataItem(Expression.OperandToStart);
                            Expression.OperandToStart.DiSubType = dataItem.SubType;
                            break;
                    }

                    // If the destination DI is a logical DI, assume move many.
                    if (Expression.OperandToStart.IsBooleanDI())
                    {
                        // A boolean destination is a range. A plain move becomes one-to-many and a
                        // many-to-one move becomes many-to-many, then the destination end index is
                        // read as the next byte.
                        Expression.MoveType = Expression.MoveType == MoveExpression.MoveTypes.Move ?
                            MoveExpression.MoveTypes.MoveOneToMany : MoveExpression.MoveTypes.MoveManyToMany;
                        Expression.OperandToEnd.Copy(Expression.OperandToStart);
                        Expression.OperandToEnd.LogicalIndex = uploadBuffer.GetByte();
                    }

                    // sensitize from operand subtype to destination operand subtype
                    if (Expression.OperandFromStart.DiType == DITypes.VALUE)
                    {
                        // Numeric, boolean and AO destinations make the literal numeric. Otherwise
                        // the literal takes the destination's subtype, so a Date destination reads
                        // the four held bytes as a date.
                        if (Expression.OperandToStart.DiSubType == DISubTypes.Numeric)
                        {
                            Expression.OperandFromStart.DiSubType = DISubTypes.Numeric;
                        }
                        else if (Expression.OperandToStart.IsBooleanDI() || Expression.OperandToStart.DiType == DITypes.AO)
                        {
                            Expression.OperandFromStart.DiSubType = DISubTypes.Numeric;
                        }
                        else
                        {
                            Expression.OperandFromStart.DiSubType = Expression.OperandToStart.DiSubType;
                        }

                        // Interprets the four held bytes according to the subtype chosen above.
                        // Subtypes not listed leave the literal without a value.
                        switch (Expression.OperandFromStart.DiSubType)
                        {
                            case DISubTypes.Numeric:
                                Expression.OperandFromStart.SetIntegerValue(temp);
                                break;
                            case DISubTypes.Date:
                                Expression.OperandFromStart.SetDateValue(temp);
                                break;
                            case DISubTypes.Time:
                                Expression.OperandFromStart.SetTimeValue(temp);
                                break;
                            case DISubTypes.DayOfWeek:
                                Expression.OperandFromStart.SetDayOfWeekValue(temp);
                                break;
                            case DISubTypes.HrsMinSec:
                                Expression.OperandFromStart.SetHrsMinSecValue(temp);
                                break;
                            case DISubTypes.mSec:
                                Expression.OperandFromStart.SetMSecValue(temp);
                                break;
                        }
                    }
                    break;
            }

            // FinishUnCompile receives the buffer after every byte of this block's expression has
            // been consumed.
            return FinishUnCompile(uploadBuffer, blockLength, destinations);
        }

        /// <summary>
        /// Simulates the move for a plain source and destination only: it computes one integer from
        /// the source start operand and stores it into the destination start's data item list
        /// entry. Range ends and shift or rotate operations are not read here. It always returns
        /// true.
        /// </summary>
        public override bool Evaluate(NanoSimulator simulator)
        {
            ExpressionOperand opFrom = Expression.OperandFromStart;
            ExpressionOperand opTo = Expression.OperandToStart;
            int value = 0;
            // Read once, so every field of the current date or time comes from the same instant.
            DateTime timeNow = DateTime.Now;

            if (opFrom.IsValueDI())
            {
                switch (opFrom.DiType)
                {
                    case DITypes.LocalI:
                    case DITypes.LocalO:
                    case DITypes.AO:
                    case DITypes.TA:
                    case DITypes.TD:
                        value = simulator.GetOperandValue(opFrom);
                        break;
                    case DITypes.LI:
                        // Operator-display data entry values are read under a lock on the
                        // simulator's IOExchange object.
                        lock (simulator.IOExchange)
                        {
                            value = simulator.IOExchange.OperatorDisplay.GetDataEntryValue(opFrom.LogicalIndex);
                        }
                        break;
                    case DITypes.CD:
                        // Packs the year offset from 2000, month and day into one integer, one
                        // byte each. Example: 2024-03-15 gives 24 << 16 plus 3 << 8 plus 15, which
                        // is 1573647. The byte cast wraps, so a year before 2000 or after 2255
                        // loses its high bits.
                        value += (byte)(timeNow.Year - 2000);
                        value <<= 8;
                        value += (byte)timeNow.Month;
                        value <<= 8;
                        value += (byte)timeNow.Day;
                        break;
                    case DITypes.CT:
                        // Packs hour, minute and second the same way. Example: 13:45:30 gives 13
                        // << 16 plus 45 << 8 plus 30, which is 863518.
                        value += (byte)timeNow.Hour;
                        value <<= 8;
                        value += (byte)timeNow.Minute;
                        value <<= 8;
                        value += (byte)timeNow.Second;
                        break;
                    case DITypes.DOW:
                        // System.DayOfWeek numbering, with Sunday as 0.
                        value = (int)timeNow.DayOfWeek;
                        break;
                    case DITypes.DOM:
                        value = timeNow.Day;
                        break;
                    case DITypes.DOY:
                        value = timeNow.DayOfYear;
                        break;
                    case DITypes.VALUE:
                        break;
                }
            }
            else
            {
                // Literal sources are turned into the same integer forms, using the same byte
                // packing for dates and times as the current date and time cases above.
                switch (opFrom.DiSubType)
                {
                    case DISubTypes.Numeric:
                        value = opFrom.GetIntegerValue();
                        break;
                    case DISubTypes.Date:
                        DateTime dateValue = opFrom.GetDateTimeValue();
                        value += (byte)(dateValue.Year - 2000);
                        value <<= 8;
                        value += (byte)dateValue.Month;
                        value <<= 8;
                        value += (byte)dateValue.Day;
                        break;
                    case DISubTypes.Time:
                        DateTime timeValue = opFrom.GetDateTimeValue();
                        value += (byte)timeValue.Hour;
                        value <<= 8;
                        value += (byte)timeValue.Minute;
                        value <<= 8;
                        value += (byte)timeValue.Second;
                        break;
                    case DISubTypes.DayOfWeek:
                        value = opFrom.GetDayOfWeekValue();
                        break;
                    case DISubTypes.HrsMinSec:
                        value = opFrom.GetHrsMinSecValue();
                        break;
                    case DISubTypes.mSec:
                        value = opFrom.GetMSecValue();
                        break;
                }
            }
            // TD and TA destinations receive the value in their preset field. All other
            // destination types receive it as their numeric value.
            if (opTo.DiType == DITypes.TD || opTo.DiType == DITypes.TA)
                simulator.DIList[opTo.DiType].SetValue(opTo.LogicalIndex, NanoSimulator.ValueFields.Preset, value);
            else
                simulator.DIList[opTo.DiType].SetValue(opTo.LogicalIndex, NanoSimulator.ValueFields.NumVal, value);

            return true;
        }
    }
}
