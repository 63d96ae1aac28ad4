/*
 * Implements a flowchart block that compares a first data-item operand against a second data item
 * or constant through a CompareExpression. The block uses that expression for on-screen text,
 * cross-references, compiled bytes, uploads and simulation. UpdateBlockText fills three parallel
 * lists in the order first operand, operator, second operand, and UpdateXRef registers the data
 * items the expression uses. Compile appends an operator token, operand type tokens, logical
 * indexes and 4-byte constants to FlowChart.CompiledOutput, and UnCompile reads that same sequence
 * back into a fresh expression, so the byte order in the two methods must stay matched. Evaluate
 * fetches both operand values from the simulator and hands them to EvaluateCompareExpression,
 * which clears ignored byte fields before applying the operator.
 */
using System;

using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// The comparison lives in the base class's ExpressionObj. Every member reaches it through the
    /// typed Expression property, so both constructors install one via CommonCtor before anything
    /// else touches it.
    /// </summary>
    public class CompareBlock : ContactBlock
    {
        //-------------------------------------------------------------------------
        public CompareExpression Expression
        {
            // This is a cast, so if ExpressionObj ever held an object that is not a
            // CompareExpression, this getter would throw InvalidCastException.
            get { return (CompareExpression)ExpressionObj; }
            set { ExpressionObj = value; }
        }

        //-------------------------------------------------------------------------
        private void CommonCtor()
        {
            // Shared by both constructors: it sets the block type and replaces any existing
            // expression with a new, empty one owned by this block.
            Type = BlockTypes.Compare;
            Expression = new CompareExpression(this);
        }

        //-------------------------------------------------------------------------
        public CompareBlock(FlowChart flowchart) :
            base(flowchart)
        {
            // A new block starts with the empty expression installed by CommonCtor.
            CommonCtor();
        }

        //-------------------------------------------------------------------------
        public CompareBlock(BlockBase originalBlock) :
            base(originalBlock)
        {
            // CommonCtor resets Expression to an empty CompareExpression before StringToExpression
            // runs, so these two calls must stay in this order or the rebuilt expression would be
            // overwritten.
            CommonCtor();

            StringToExpression();
            // The copy is flagged as changed right away.
            _ChangesMade = true;
        }

        //-------------------------------------------------------------------------
        public override BlockBase DeepCopy()
        {
            // The copy is made through the copy constructor, which rebuilds the expression with
            // StringToExpression.
            return new CompareBlock(this);
        }

        //-------------------------------------------------------------------------
        public override void UpdateBlockText()
        {
            // The three lists run in parallel: each case below that adds an entry adds exactly one
            // to each list. A binary compare of an input against a constant therefore ends with
            // three entries per list.
            _InsideBlockOperandList.Clear();
            _InsideBlockOperatorList.Clear();
            _OutsideBlockDiList.Clear();

            // With an empty expression, the lists are left cleared and the block shows no text.
            if (Expression.IsEmpty())
                return;


            // DiTypeWithTCField is switched on instead of DiType, so that a timer/counter operand
            // picks the accumulator case or the preset case according to its field.
            switch (Expression.FirstOperand.DiTypeWithTCField)
            {
                case DITypes.DIINPUT:
                case DITypes.DIAOUT:
                case DITypes.DIMEMBIT:
                case DITypes.DITMRCNTR:
                case DITypes.DIHSC:
                case DITypes.DIGLOBALOUT:

                    // Plain data items show their tag name inside the block. The operator list
                    // gets a blank placeholder, and the outside list gets the logical ID.
                    _InsideBlockOperandList.Add(Expression.FirstOperand.TagName);
                    _InsideBlockOperatorList.Add(string.Empty);
                    _OutsideBlockDiList.Add(Expression.FirstOperand.Logical_ID);
                    break;

                case DITypes.DILNDACCTC:
                case DITypes.DIPULSETC:
                    {
                        // The text takes two lines: the tag name, a newline, then the localized
                        // accumulator label.
                        string tagName = string.Format("{0}\n{1}",
                            Expression.FirstOperand.TagName,
                            FlowChart_Resources.BlockText_TC_Accumulator);

                        _InsideBlockOperandList.Add(tagName);
                        _InsideBlockOperatorList.Add(string.Empty);
                        _OutsideBlockDiList.Add(Expression.FirstOperand.Logical_ID);

                        break;
                    }

                case DITypes.DILNDPRESETTC:
                case DITypes.DIONTIMETC:
                    {
                        // Same two-line layout as the accumulator case, but with the preset label
                        // under the tag name.
                        string tagName = string.Format("{0}\n{1}",
                            Expression.FirstOperand.TagName,
                            FlowChart_Resources.BlockText_TC_Preset);

                        _InsideBlockOperandList.Add(tagName);
                        _InsideBlockOperatorList.Add(string.Empty);
                        _OutsideBlockDiList.Add(Expression.FirstOperand.Logical_ID);


                        break;
                    }

                // Current date adds a cross-reference entry like the other clock types, so the
                // lists keep the same length.
                case DITypes.DIDATE:
                    // Clock values have no tag name. The inside text is a fixed localized label,
                    // and the outside entry is the localized prefix looked up by the operand's
                    // DiType.
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_CurrentDate);
                    _InsideBlockOperatorList.Add(string.Empty);
                    _OutsideBlockDiList.Add(App.DIPrefixLocalized[Expression.FirstOperand.DiType]);
                    break;

                case DITypes.DITIME:
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_CurrentTime);
                    _InsideBlockOperatorList.Add(string.Empty);
                    _OutsideBlockDiList.Add(App.DIPrefixLocalized[Expression.FirstOperand.DiType]);
                    break;

                case DITypes.DIDAYOFWEEK:
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_CurrentDOW);
                    _InsideBlockOperatorList.Add(string.Empty);
                    _OutsideBlockDiList.Add(App.DIPrefixLocalized[Expression.FirstOperand.DiType]);
                    break;

                case DITypes.DIDAYOFMONTH:
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_CurrentDOM);
                    _InsideBlockOperatorList.Add(string.Empty);
                    _OutsideBlockDiList.Add(App.DIPrefixLocalized[Expression.FirstOperand.DiType]);
                    break;

                case DITypes.DIDAYOFYEAR:
                    _InsideBlockOperandList.Add(FlowChart_Resources.BlockText_CurrentDOY);
                    _InsideBlockOperatorList.Add(string.Empty);
                    _OutsideBlockDiList.Add(App.DIPrefixLocalized[Expression.FirstOperand.DiType]);
                    break;

                // These types add nothing for the first operand, so the lists then begin directly
                // with the operator entry.
                case DITypes.DIVALUE:
                case DITypes.DIALMCONDPRIORITY:
                case DITypes.DIALMCONDSTATE:
                case DITypes.DIALMCONDSTART:
                case DITypes.DIALMCONDEND:
                case DITypes.DIALMCONDSUBPRIORITY:
                case DITypes.DIALMCONDMESSAGE:
                case DITypes.DIALMCONDEMAIL:
                case DITypes.DIALMCONDMODBUS:
                case DITypes.DIHASCALARMS:
                case DITypes.DIHASALMEVENTS:


                default:
                    break; //this should not happen
            }

            // The operator slot is added whatever the first switch did. The operand list gets a
            // blank here, while the operator and outside lists both get the operator's display
            // text.
            _InsideBlockOperatorList.Add(Expression.Operator.DisplayText);
            _InsideBlockOperandList.Add(string.Empty);
            _OutsideBlockDiList.Add(Expression.Operator.DisplayText);



            // Only binary operators have a second operand to show. The else branch adds blanks
            // instead, so a unary compare still contributes an entry to each list.
            if (Expression.Operator.IsBinary)
            {
                // The second operand accepts fewer types than the first. DITMRCNTR, DIGLOBALOUT
                // and the clock types are not listed here, so they reach the default and throw.
                switch (Expression.SecondOperand.DiTypeWithTCField)
                {
                    case DITypes.DIINPUT:
                    case DITypes.DIAOUT:
                    case DITypes.DIMEMBIT:
                    case DITypes.DIHSC:

                        _InsideBlockOperandList.Add(Expression.SecondOperand.TagName);
                        _InsideBlockOperatorList.Add(string.Empty);
                        _OutsideBlockDiList.Add(Expression.SecondOperand.Logical_ID);
                        break;

                    case DITypes.DILNDACCTC:
                    case DITypes.DIPULSETC:
                        {
                            string tagName = string.Format("{0}\n{1}",
                                Expression.SecondOperand.TagName,
                                FlowChart_Resources.BlockText_TC_Accumulator);

                            _InsideBlockOperandList.Add(tagName);
                            _InsideBlockOperatorList.Add(string.Empty);
                            _OutsideBlockDiList.Add(Expression.SecondOperand.Logical_ID);

                            break;
                        }

                    case DITypes.DILNDPRESETTC:
                    case DITypes.DIONTIMETC:
                        {
                            string tagName = string.Format("{0}\n{1}",
                                Expression.SecondOperand.TagName,
                                FlowChart_Resources.BlockText_TC_Preset);

                            _InsideBlockOperandList.Add(tagName);
                            _InsideBlockOperatorList.Add(string.Empty);
                            _OutsideBlockDiList.Add(Expression.SecondOperand.Logical_ID);
                            break;
                        }

                    case DITypes.DIVALUE:
                        // Date-only and time-only constants are shown through
                        // GetLocalizedDateTimeDisplayTextWithIgnores, which takes the operand's
                        // ignore settings. Their outside entry is an empty string, while other
                        // constants use FormattedValue in both lists.
                        if (Expression.SecondOperand.DiSubType == DISubTypes.DATEONLY || Expression.SecondOperand.DiSubType == DISubTypes.TIMEONLY)
                        {
                            _InsideBlockOperandList.Add(Expression.GetLocalizedDateTimeDisplayTextWithIgnores(Expression.SecondOperand));
                            _OutsideBlockDiList.Add(string.Empty);
                        }
                        else
                        {
                            _InsideBlockOperandList.Add(Expression.SecondOperand.FormattedValue);
                            _OutsideBlockDiList.Add(Expression.SecondOperand.FormattedValue);
                        }
                        _InsideBlockOperatorList.Add(string.Empty);

                        break;

                    default:
                        // Any second-operand type not handled above stops the text update with an
                        // exception, leaving the lists partly filled.
                        throw new Exception("CompareBlock.UpdateBlockText - Invalid second operand DIType");
                }
            }
            else
            {
                // This adds one blank per list for the missing second operand.
                _InsideBlockOperatorList.Add(string.Empty);
                _InsideBlockOperandList.Add(string.Empty);
                _OutsideBlockDiList.Add(string.Empty);
            }



        }

        //-------------------------------------------------------------------------
        public override void UpdateXRef()
        {
            // Old entries for this block are removed first, so calling this repeatedly does not
            // pile up duplicates.
            FlowChart.Project.XRef.RemoveBlockXRefItems(this);

            // The removal above still happens for an empty expression, so clearing an expression
            // also clears its cross-references.
            if (Expression.IsEmpty())
                return;


            // Only operands that pass IsRealDI and are not deleted get an entry; operands that
            // fail either test are skipped without error.
            if (!Expression.FirstOperand.IsDeleted && Expression.FirstOperand.IsRealDI())
            {
                var logicalDataItem = GetDataItem(Expression.FirstOperand);
                FlowChart.Project.XRef.AddBlockXRefItem(logicalDataItem,
                    this, FlowChart.DAL_ID, FlowChart_Resources.XRef_Compare);
            }

            // The second operand is checked on its own, whether or not the operator is binary, so
            // it only adds an entry if it also passes both tests.
            if (!Expression.SecondOperand.IsDeleted && Expression.SecondOperand.IsRealDI())
            {
                var logicalDataItem = GetDataItem(Expression.SecondOperand);
                FlowChart.Project.XRef.AddBlockXRefItem(logicalDataItem,
                    this, FlowChart.DAL_ID, FlowChart_Resources.XRef_Compare);
            }
        }

        //-------------------------------------------------------------------------
        public override void ImportDataItems(
            Project sourceProject,
            bool importTagNames,
            ErrorList importMessages)
        {
            // The first operand is always imported from the source project, with messages
            // collected in importMessages.
            ImportDataItem(sourceProject, importTagNames, Expression.FirstOperand, importMessages);

            // The second operand is imported only for binary operators.
            if (Expression.Operator.IsBinary)
                ImportDataItem(sourceProject, importTagNames, Expression.SecondOperand, importMessages);

            // ExpressionStr is regenerated from the expression after the imports, so the stored
            // text matches the operands as they now stand.
            ExpressionStr = Expression.ExpressionToString();
        }

        //-------------------------------------------------------------------------
        public override bool Compile(EasyTracBlockInfo easyTracBlockInfo)
        {
            // If either operand is deleted, the block reports an error and returns false before
            // anything is written to CompiledOutput.
            if (Expression.FirstOperand.IsDeleted ||
                Expression.SecondOperand.IsDeleted)
            {
                FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg,
                    CompileMessageTable.MsgLevels.Error,
                    FlowChart_Resources.CompileError_DeletedDataItemInBlock,
                    this);

                return false;
            }

            // For an invalid expression, only the first entry of Errors is reported.
            if (!Expression.IsValid())
            {
                FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg,
                    CompileMessageTable.MsgLevels.Error,
                    Expression.Errors[0],
                    this);

                return false;
            }


            // This records where this block's bytes begin in CompiledOutput; FinishCompile
            // receives it at the end of the method.
            int beginIndex = FlowChart.CompiledOutput.Count;

            // The base class writes its bytes first; this block's operator token then follows
            // them.
            base.Compile(easyTracBlockInfo);

            // Sequence written: operator token, first operand type token, then a logical index
            // byte if the operand is a real data item. UnCompile reads these back in the same
            // order.
            FlowChart.CompiledOutput.Add(Cmplr.CompareOperatorToToken[this.Expression.Operator.Type]);
            FlowChart.CompiledOutput.Add(Cmplr.DiTypeToToken[this.Expression.FirstOperand.DiTypeWithTCField]);

            //only these do not have a logical index
            if (Expression.FirstOperand.IsRealDI())
            {
                // Analog outputs get DIAOUTOffset added to their logical index. UnCompile reads
                // DIINPUT operands whose index is at or above DIAOUTOffset back as DIAOUT,
                // subtracting the offset again; for example, index 3 is written as 3 plus the
                // offset and read back as 3. The byte cast keeps only the low 8 bits of the sum.
                if (Expression.FirstOperand.DiType == DITypes.DIAOUT)
                {
                    FlowChart.CompiledOutput.Add(
                        (byte)(Expression.FirstOperand.LogicalIndex + Cmplr.DIAOUTOffset)
                        );
                }
                else
                {
                    FlowChart.CompiledOutput.Add(
                        (byte)Expression.FirstOperand.LogicalIndex
                        );
                }
            }


            // IsEven writes no second operand at all. UnCompile skips the second operand under the
            // same test, so the two methods read and write the same number of bytes.
            if (Expression.Operator.Type != CompareOperator.OpTypes.IsEven)
            {
                FlowChart.CompiledOutput.Add(Cmplr.DiTypeToToken[this.Expression.SecondOperand.DiTypeWithTCField]);

                // A real data item is encoded like the first operand: a type token followed by one
                // index byte, with DIAOUTOffset added for analog outputs.
                if (Expression.SecondOperand.IsRealDI())
                {
                    if (Expression.SecondOperand.DiType == DITypes.DIAOUT)
                    {
                        FlowChart.CompiledOutput.Add(
                            (byte)(Expression.SecondOperand.LogicalIndex + Cmplr.DIAOUTOffset)
                            );
                    }
                    else
                    {
                        FlowChart.CompiledOutput.Add(
                                (byte)Expression.SecondOperand.LogicalIndex
                                );
                    }
                }
                else //not real DI second operand
                {
                    // Every constant subtype handled below writes exactly 4 bytes after its type
                    // token. UnCompile reads exactly 4 bytes for any DIVALUE operand, so a new
                    // subtype must also write 4. The default case writes nothing.
                    switch (Expression.SecondOperand.DiSubType)
                    {
                        case DISubTypes.INT:
                            {
                                int intValue = Expression.SecondOperand.GetIntegerValue();

                                // This writes the 32-bit value little-endian: 0x12345678 becomes
                                // 78 56 34 12. Because >>= on int is an arithmetic shift, -1
                                // becomes FF FF FF FF.
                                for (int i = 0; i < 4; i++)
                                {
                                    FlowChart.CompiledOutput.Add(
                                        (byte)((intValue) & 0xff)
                                        );

                                    intValue >>= 8;
                                }
                                break;
                            }

                        case DISubTypes.DATEONLY:
                            {
                                DateTime d = Expression.SecondOperand.GetDateTimeValue();

                                // Layout: day, month, then the year as low byte followed by high
                                // byte; each ignored field is written as 0xFF (two bytes for the
                                // year). Example: day 5, month 3, year 2020 (0x07E4) gives 05 03
                                // E4 07.
                                if (Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Day))
                                    FlowChart.CompiledOutput.Add(0xff);
                                else
                                    FlowChart.CompiledOutput.Add((byte)d.Day);

                                if (Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Month))
                                    FlowChart.CompiledOutput.Add(0xff);
                                else
                                    FlowChart.CompiledOutput.Add((byte)d.Month);

                                if (Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Year))
                                {
                                    FlowChart.CompiledOutput.Add(0xff);
                                    FlowChart.CompiledOutput.Add(0xff);
                                }
                                else
                                {
                                    FlowChart.CompiledOutput.Add(App.lsb((UInt16)d.Year));
                                    FlowChart.CompiledOutput.Add(App.msb((UInt16)d.Year));
                                }

                                break;
                            }

                        case DISubTypes.TIMEONLY:
                            {
                                DateTime d = Expression.SecondOperand.GetDateTimeValue();

                                // Layout: second, minute, hour, then a zero pad byte, with 0xFF
                                // for any ignored field. Example: 13:45:30 gives 30, 45, 13, 0
                                // (decimal).
                                if (Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Second))
                                    FlowChart.CompiledOutput.Add(0xff);
                                else
                                    FlowChart.CompiledOutput.Add((byte)d.Second);

                                if (Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Minute))
                                    FlowChart.CompiledOutput.Add(0xff);
                                else
                                    FlowChart.CompiledOutput.Add((byte)d.Minute);

                                if (Expression.SecondOperand.IsIgnoreFlagSet(ExpressionOperand.IgnoreFields.Hour))
                                    FlowChart.CompiledOutput.Add(0xff);
                                else
                                    FlowChart.CompiledOutput.Add((byte)d.Hour);

                                // The pad byte brings the time constant to the 4 bytes that
                                // UnCompile expects.
                                FlowChart.CompiledOutput.Add(0);


                                break;
                            }

                        case DISubTypes.DOW:
                            {
                                // The day-of-week value takes one byte and is padded with three
                                // zeros to make up the 4-byte constant.
                                int val = Expression.SecondOperand.GetDayOfWeekValue();

                                FlowChart.CompiledOutput.Add((byte)val);
                                FlowChart.CompiledOutput.Add(0);
                                FlowChart.CompiledOutput.Add(0);
                                FlowChart.CompiledOutput.Add(0);

                                break;
                            }

                        case DISubTypes.HOURMINSEC:
                            {
                                // Hours-minutes-seconds is written as the single integer returned
                                // by GetHrsMinSecValue, in the same little-endian 4-byte form as
                                // INT.
                                int intValue = Expression.SecondOperand.GetHrsMinSecValue();

                                for (int i = 0; i < 4; i++)
                                {
                                    FlowChart.CompiledOutput.Add(
                                        (byte)(intValue & 0xff)
                                        );

                                    intValue >>= 8;
                                }

                                break;
                            }

                        case DISubTypes.MILLISECONDS:
                            {
                                // Milliseconds are also written as a 4-byte little-endian integer.
                                int intValue = Expression.SecondOperand.GetMSecValue();

                                for (int i = 0; i < 4; i++)
                                {
                                    FlowChart.CompiledOutput.Add(
                                        (byte)(intValue & 0xff)
                                        );

                                    intValue >>= 8;
                                }

                                break;
                            }

                        default:
                            break;

                    }//switch
                }//else
            }

            // FinishCompile receives the start index recorded before base.Compile, and its result
            // is the method's result.
            return base.FinishCompile(beginIndex);

        }

        //-------------------------------------------------------------------------
        public override bool UnCompile(CompileBuffer uploadBuffer, int blockLength, byte[] destinations)
        {
            // Decoding begins from a new empty expression, so nothing from the block's previous
            // expression survives an upload.
            Expression = new CompareExpression(this);

            // The operator token is read first, matching the first byte that Compile itself adds
            // after base.Compile.
            Expression.Operator.Type = Cmplr.TokenToCompareOperator[uploadBuffer.GetByte()];

            // On this path, errors go straight to CompileMsgTable.AddMessage, and the method
            // returns false before reading any operand bytes.
            if (Expression.FirstOperand.IsDeleted ||
                Expression.SecondOperand.IsDeleted)
            {
                FlowChart.Project.CompileMsgTable.AddMessage(CompileMessageTable.MsgTypes.FlowblockMsg,
                    CompileMessageTable.MsgLevels.Error,
                    FlowChart_Resources.CompileError_DeletedDataItemInBlock,
                    this);

                return false;
            }



            // The first operand's type token comes next. The switch below decides whether an index
            // byte follows.
            Expression.FirstOperand.DiType = Cmplr.TokenToDiType[uploadBuffer.GetByte()];

            DataItem tempDataItem;

            switch (Expression.FirstOperand.DiType)
            {
                case DITypes.DIMEMBIT:
                case DITypes.DIGLOBALOUT:
                    // For memory bits and global outputs, the index byte is read and the subtype
                    // is copied from the project's data item at that index.
                    Expression.FirstOperand.LogicalIndex = uploadBuffer.GetByte();
                    tempDataItem = FlowChart.Project.GetDataItem(Expression.FirstOperand);
                    Expression.FirstOperand.DiSubType = tempDataItem.SubType;
                    break;

                case DITypes.DITMRCNTR:
                case DITypes.DIHSC:

                    // TCField is set to Accumulator before GetDataItem, so the lookup uses the
                    // same type, field and index that the compiled token stood for.
                    Expression.FirstOperand.TCField = TCFields.Accumulator;
                    Expression.FirstOperand.LogicalIndex = uploadBuffer.GetByte();
                    tempDataItem = FlowChart.Project.GetDataItem(Expression.FirstOperand);
                    Expression.FirstOperand.DiSubType = tempDataItem.SubType;
                    break;

                case DITypes.DIONTIMETC:
                case DITypes.DILNDACCTC:
                case DITypes.DILNDPRESETTC:
                case DITypes.DIPULSETC:

                    // Cmplr.SetTCField sets the field for this type before the index is read and
                    // the project data item is looked up.
                    Cmplr.SetTCField(Expression.FirstOperand);
                    Expression.FirstOperand.LogicalIndex = uploadBuffer.GetByte();
                    tempDataItem = FlowChart.Project.GetDataItem(Expression.FirstOperand);
                    Expression.FirstOperand.DiSubType = tempDataItem.SubType;
                    break;

                case DITypes.DIINPUT:
                    // Inputs are binary. Reading an index at or above DIAOUTOffset turns the
                    // operand into DIAOUT and subtracts the offset, undoing what Compile added.
                    Expression.FirstOperand.LogicalIndex = uploadBuffer.GetByte();
                    Expression.FirstOperand.DiSubType = DISubTypes.BINARY;
                    if (Expression.FirstOperand.LogicalIndex >= Cmplr.DIAOUTOffset)
                    {
                        Expression.FirstOperand.DiType = DITypes.DIAOUT;
                        Expression.FirstOperand.LogicalIndex -= Cmplr.DIAOUTOffset;
                    }
                    break;

                case DITypes.DIDATE:
                    // No index byte is read for the clock types; each one gets a fixed subtype
                    // instead.
                    Expression.FirstOperand.DiSubType = DISubTypes.DATEONLY;
                    break;

                case DITypes.DITIME:
                    Expression.FirstOperand.DiSubType = DISubTypes.TIMEONLY;
                    break;

                case DITypes.DIDAYOFWEEK:
                    Expression.FirstOperand.DiSubType = DISubTypes.DOW;
                    break;

                case DITypes.DIDAYOFMONTH:
                case DITypes.DIDAYOFYEAR:
                    Expression.FirstOperand.DiSubType = DISubTypes.INT;
                    break;

                default:
                    // An unexpected first operand token ends the upload with an exception rather
                    // than a false result.
                    throw new Exception("CompareBlock.UnCompile: Invalid First Operand Type!");
            }


            // This skips the second operand under the same IsEven test that Compile uses, so
            // reading stays aligned with what was written.
            if (Expression.Operator.Type != CompareOperator.OpTypes.IsEven)
            {
                Expression.SecondOperand.DiType = Cmplr.TokenToDiType[uploadBuffer.GetByte()];

                switch (Expression.SecondOperand.DiType)
                {
                    case DITypes.DIMEMBIT:
                        Expression.SecondOperand.LogicalIndex = uploadBuffer.GetByte();
                        // For a memory bit, the subtype is taken from the data item that the
                        // block's GetDataItem returns for this operand.
                        tempDataItem = GetDataItem(Expression.SecondOperand);
                        Expression.SecondOperand.DiSubType = tempDataItem.SubType;
                        break;

                    case DITypes.DITMRCNTR:
                    case DITypes.DIHSC:
                        // Timers, counters and high-speed counters are rejected as a second
                        // operand by throwing.
                        throw new Exception("CompareBlock.UnCompile: DITMRCNTR or DIHSC not allowed as second operand");


                    case DITypes.DIINPUT:
                        Expression.SecondOperand.LogicalIndex = uploadBuffer.GetByte();
                        Expression.SecondOperand.DiSubType = DISubTypes.BINARY;
                        // The second operand is decoded by the same DIINPUT/DIAOUT offset rule as
                        // the first.
                        if (Expression.SecondOperand.LogicalIndex >= Cmplr.DIAOUTOffset)
                        {
                            Expression.SecondOperand.DiType = DITypes.DIAOUT;
                            Expression.SecondOperand.LogicalIndex -= Cmplr.DIAOUTOffset;
                        }
                        break;


                    case DITypes.DIVALUE:
                        //value types always have same DI subtype as the other operand, 
                        //as long as the other operand is a binary,
                        //it is always INT
                        if (Expression.FirstOperand.DiType == DITypes.DIINPUT ||
                           Expression.FirstOperand.DiType == DITypes.DIAOUT ||
                           Expression.FirstOperand.DiType == DITypes.DIHSC)
                        {
                            Expression.SecondOperand.DiSubType = DISubTypes.INT;
                        }
                        else
                        {
                            Expression.SecondOperand.DiSubType = Expression.FirstOperand.DiSubType;
                        }

                        {
                            // Exactly 4 bytes are consumed for every constant, even when the
                            // subtype matches none of the cases below; in that case the bytes are
                            // skipped and no value is set. For example, with a DIDATE first
                            // operand the subtype is DATEONLY, and SetDateValue receives the day,
                            // month and two year bytes that Compile wrote.
                            byte[] bytes = new byte[4];

                            bytes[0] = uploadBuffer.GetByte();
                            bytes[1] = uploadBuffer.GetByte();
                            bytes[2] = uploadBuffer.GetByte();
                            bytes[3] = uploadBuffer.GetByte();

                            switch (Expression.SecondOperand.DiSubType)
                            {
                                case DISubTypes.INT:
                                    Expression.SecondOperand.SetIntegerValue(bytes);
                                    break;

                                case DISubTypes.DATEONLY:
                                    Expression.SecondOperand.SetDateValue(bytes);
                                    break;

                                case DISubTypes.TIMEONLY:
                                    Expression.SecondOperand.SetTimeValue(bytes);
                                    break;

                                case DISubTypes.DOW:
                                    Expression.SecondOperand.SetDayOfWeekValue(bytes);
                                    break;

                                case DISubTypes.HOURMINSEC:
                                    Expression.SecondOperand.SetHrsMinSecValue(bytes);
                                    break;

                                case DISubTypes.MILLISECONDS:
                                    Expression.SecondOperand.SetMSecValue(bytes);
                                    break;
                            }
                            break;
                        }

                    case DITypes.DIONTIMETC:
                    case DITypes.DILNDACCTC:
                    case DITypes.DILNDPRESETTC:
                    case DITypes.DIPULSETC:


                        // Timer/counter second operands are decoded the same way as the first:
                        // field from Cmplr.SetTCField, index byte, then the subtype from the
                        // project data item.
                        Cmplr.SetTCField(Expression.SecondOperand);
                        Expression.SecondOperand.LogicalIndex = uploadBuffer.GetByte();
                        tempDataItem = FlowChart.Project.GetDataItem(Expression.SecondOperand);
                        Expression.SecondOperand.DiSubType = tempDataItem.SubType;
                        break;

                    default:
                        throw new Exception("CompareBlock.UnCompile: Invalid second operand type!");

                }//switch
            }

            // FinishUnCompile receives the buffer, blockLength and destinations, and its result is
            // the method's result.
            return base.FinishUnCompile(uploadBuffer, blockLength, destinations);
        }

        //-------------------------------------------------------------------------
        public override bool Evaluate(NanoSimulator simulator)
        {
            // Both operand values are fetched from the simulator as ints. For IsEven the second
            // value is fetched too, but EvaluateCompareExpression does not use it.
            return EvaluateCompareExpression(simulator.GetOperandValue(Expression.FirstOperand),
                                             simulator.GetOperandValue(Expression.SecondOperand));
        }

        //-------------------------------------------------------------------------
        public bool EvaluateCompareExpression(int operandValue1, int operandValue2)
        {
            //the second expression can either be an operand or a value
            var secondOperand = Expression.SecondOperand;

            // Masking applies only when the second operand is a constant. Each ignore flag clears
            // the same byte in both values, so that byte can no longer affect the result.
            if (secondOperand.DiType == DITypes.DIVALUE)
            {
                // Ignoring Day or Second clears the lowest byte. Example: with Day ignored,
                // 0x07E40305 and 0x07E40315 both become 0x07E40300 and compare as equal.
                if ((secondOperand.Ignores & ExpressionOperand.IgnoreFields.Day) != 0 ||
                    (secondOperand.Ignores & ExpressionOperand.IgnoreFields.Second) != 0)
                {
                    // The hex masks are uint literals, so each & is done in long and then cast
                    // back to int, keeping the low 32 bits.
                    operandValue1 = (int)(operandValue1 & 0xFFFFFF00);
                    operandValue2 = (int)(operandValue2 & 0xFFFFFF00);
                }
                // Ignoring Month or Minute clears the second-lowest byte of both values.
                if ((secondOperand.Ignores & ExpressionOperand.IgnoreFields.Month) != 0 ||
                    (secondOperand.Ignores & ExpressionOperand.IgnoreFields.Minute) != 0)
                {
                    operandValue1 = (int)(operandValue1 & 0xFFFF00FF);
                    operandValue2 = (int)(operandValue2 & 0xFFFF00FF);
                }
                // Ignoring Year or Hour clears only the third byte, bits 16 to 23; the top byte is
                // left as it is.
                if ((secondOperand.Ignores & ExpressionOperand.IgnoreFields.Year) != 0 ||
                    (secondOperand.Ignores & ExpressionOperand.IgnoreFields.Hour) != 0)
                {
                    operandValue1 = (int)(operandValue1 & 0xFF00FFFF);
                    operandValue2 = (int)(operandValue2 & 0xFF00FFFF);
                }
            }

            switch (Expression.Operator.Type)
            {

                case CompareOperator.OpTypes.Equal:
                    return operandValue1 == operandValue2;

                case CompareOperator.OpTypes.Greater:
                    return operandValue1 > operandValue2;

                case CompareOperator.OpTypes.Less:
                    return operandValue1 < operandValue2;

                case CompareOperator.OpTypes.GreaterOrEqual:
                    return operandValue1 >= operandValue2;

                case CompareOperator.OpTypes.LessOrEqual:
                    return operandValue1 <= operandValue2;

                case CompareOperator.OpTypes.NotEqual:
                    return !(operandValue1 == operandValue2);

                case CompareOperator.OpTypes.IsEven:
                    // IsEven looks only at the lowest bit of the first value: 6 gives true and 7
                    // gives false.
                    return (operandValue1 & 0x01) == 0;

                default:
                    break;
            }

            // Any operator type not listed above makes the comparison true.
            return true;

        }

    
    }
}
