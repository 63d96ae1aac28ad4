/*
 * Holds one move, shift or rotate step of a flowchart block as four operands plus a move kind, and
 * converts it to and from text such as "MoveManyToOne(a,b,c)". StringToExpression clears the
 * state, reads the kind token, then reads only the operands that kind uses, and ExpressionToString
 * writes the same layout back. IsValid checks the operands and the boolean bit ranges, appending
 * messages to the _Errors collection that the four operands are also given. The Get methods fill
 * tables and a list of choices for a configuration dialog. The destination choices depend on the
 * source start operand, so its type and subtype must be set before GetToDITypeDataTable or
 * GetToDISubTypeList is called.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data;

using AppUtilities;
using DataAccessLayer;

namespace BusinessObjects
{
    public class MoveExpression : ExpressionBase
    {
        #region Enums: MoveTypes

        /// <summary>
        /// Enum.Parse also accepts the numeric values as tokens. Move and MoveOneToOne share 0, so
        /// either name parses to the same kind, and the Is properties and Change methods treat them
        /// alike.
        /// </summary>
        public enum MoveTypes
        {
            Move          = 0, // Move(Source Start, Dest Start)
            MoveOneToOne  = 0, // Move(Source Start, Dest Start)
            MoveManyToOne = 1, // Move(Source Start, Source End, Dest Start)
            MoveOneToMany = 2, // Move(Source Start, Dest Start, Dest End)
            MoveManyToMany = 3, // Move(Source Start, Source End, Dest Start, Dest End)
            ShiftUp = 4, // ShiftUp(Source Start, Source End, Offset)
            ShiftDown = 5, // ShiftDown(Source Start, Source End, Offset)
            RotateUp = 6, // RotateUp(Source Start, Source End, Offset)
            RotateDown = 7, // RotateDown(Source Start, Source End, Offset)
        }

        #endregion

        #region Properties

        /// <summary>
        /// Start of the source; for the kinds with a single source it is the whole source.
        /// </summary>
        ExpressionOperand _OperandFromStart;
        public ExpressionOperand OperandFromStart
        {
            get { return _OperandFromStart; }
        }

        /// <summary>
        /// End of the source range. StringToExpression reads it only for MoveManyToOne,
        /// MoveManyToMany and the shift and rotate kinds; for any other kind it stays cleared.
        /// </summary>
        ExpressionOperand _OperandFromEnd;
        public ExpressionOperand OperandFromEnd
        {
            get { return _OperandFromEnd; }
        }
    
        /// <summary>
        /// Start of the destination. It is parsed only for the move kinds, so it stays cleared for
        /// shifts and rotates.
        /// </summary>
        ExpressionOperand _OperandToStart;
        public ExpressionOperand OperandToStart
        {
            get { return _OperandToStart; }
        }

    
        /// <summary>
        /// End of the destination range, parsed only for MoveOneToMany and MoveManyToMany.
        /// </summary>
        ExpressionOperand _OperandToEnd;
        public ExpressionOperand OperandToEnd
        {
            get { return _OperandToEnd; }
        }

        MoveTypes _MoveType;
        /// <summary>
        /// 0=Direct Move (Move), 1=Move Source Booleans, 2=MoveDestBooleans, 3=MoveAllBooleans
        /// 4=ShiftUp, 5=ShiftDown, 6=RotateUp, 7=RotateDown
        /// </summary>
        public MoveTypes MoveType
        {
            get { return _MoveType; }
            set { _MoveType = value; }
        }

        /// <summary>
        /// Parsed with int.Parse from the last argument of a shift or rotate string, and written
        /// back unchanged by ExpressionToString.
        /// </summary>
        int _ShiftRotateCount;
        /// <summary>
        /// Used with Shift and Rotate expressions only.
        /// </summary>
        public int ShiftRotateCount
        {
            get { return _ShiftRotateCount; }
            set { _ShiftRotateCount = value; }
        }

        // Used for block config dialog
        DataTable _FromTypeDITable = null;
        /// <summary>
        /// Stays null until GetFromTypeDITable first runs; each later call refills the same
        /// instance.
        /// </summary>
        public DataTable FromTypeDITable
        {
            get { return _FromTypeDITable; }
        }

        // Used for block config dialog
        DataTable _FromDISubTypeDataTable = null;
        /// <summary>
        /// Stays null until GetFromDISubTypeDataTable first runs; later calls refill the same
        /// instance.
        /// </summary>
        public DataTable FromDISubTypeDataTable
        {
            get { return _FromDISubTypeDataTable; }
        }

        // Used for block config dialog
        DataTable _ToDITypeDataTable = null;
        /// <summary>
        /// Stays null until GetToDITypeDataTable first runs; later calls refill the same instance.
        /// </summary>
        public DataTable ToDITypeDataTable
        {
            get { return _ToDITypeDataTable; }
        }

        // Used for block config dialog
        List<DISubTypes> _ToDISubTypeList = null;
        /// <summary>
        /// Null until GetToDISubTypeList runs, and set back to null whenever the source type and
        /// subtype match none of its cases.
        /// </summary>
        public List<DISubTypes> ToDISubTypeList
        {
            get { return _ToDISubTypeList; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// All four operands are created up front, including ones a kind does not use, so the other
        /// methods can call into any of them without null checks. Each operand gets the block's
        /// project and the base class's _Errors collection.
        /// </summary>
        public MoveExpression(BlockBase block)
            : base(block)
        {
            _OperandFromStart = new ExpressionOperand(block.FlowChart.Project, _Errors);
            _OperandFromEnd = new ExpressionOperand(block.FlowChart.Project, _Errors);
            _OperandToStart = new ExpressionOperand(block.FlowChart.Project, _Errors);
            _OperandToEnd = new ExpressionOperand(block.FlowChart.Project, _Errors);

            _MoveType = MoveTypes.Move;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resets the four operands and sets the kind back to Move; ShiftRotateCount and the
        /// _Errors collection are not touched here.
        /// </summary>
        public override void Clear()
        {
            _OperandFromStart.Clear();
            _OperandFromEnd.Clear();
            _OperandToStart.Clear();
            _OperandToEnd.Clear();

            _MoveType = MoveTypes.Move;
        }

        /// <summary>
        /// True for all four move shapes, including MoveOneToOne, which shares the value of Move.
        /// </summary>
        public bool IsMove
        {
            get {return _MoveType == MoveTypes.Move ||
                        _MoveType == MoveTypes.MoveManyToOne ||
                        _MoveType == MoveTypes.MoveOneToMany ||
                        _MoveType == MoveTypes.MoveManyToMany;       }
        }

        public bool IsShift
        {
            get { return _MoveType == MoveTypes.ShiftUp ||
                         _MoveType == MoveTypes.ShiftDown; }
        }

        public bool IsRotate
        {
            get { return _MoveType == MoveTypes.RotateUp ||
                         _MoveType == MoveTypes.RotateDown; }
        }

        public bool IsShiftOrRotate
        {
            get { return IsShift || IsRotate; }
        }

        /// <summary>
        /// Only the two ManyTo kinds count as a source range here; shifts and rotates also use
        /// FromEnd but return false.
        /// </summary>
        public bool IsSourceMany
        {
            get
            {
                return _MoveType == MoveTypes.MoveManyToOne ||
                       _MoveType == MoveTypes.MoveManyToMany;
            }
        }

        public bool IsDestMany
        {
            get
            {
                return _MoveType == MoveTypes.MoveOneToMany ||
                       _MoveType == MoveTypes.MoveManyToMany;
            }
        }

        /// <summary>
        /// The four Change methods switch one side of a move kind between one and many and keep the
        /// other side; for example, MoveOneToMany with ChangeSourceToMany becomes MoveManyToMany.
        /// If that side is already in the wanted state, or the kind is a shift or rotate, the kind
        /// is left unchanged.
        /// </summary>
        public void ChangeSourceToOne()
        {
            if (_MoveType == MoveTypes.MoveManyToOne) _MoveType = MoveTypes.Move;
            else if (_MoveType == MoveTypes.MoveManyToMany) _MoveType = MoveTypes.MoveOneToMany;
        }

        public void ChangeSourceToMany()
        {
            if (_MoveType == MoveTypes.Move) _MoveType = MoveTypes.MoveManyToOne;
            else if (_MoveType == MoveTypes.MoveOneToMany) _MoveType = MoveTypes.MoveManyToMany;
        }

        /// <summary>
        /// Example: MoveManyToMany becomes MoveManyToOne, and the source range is kept.
        /// </summary>
        public void ChangeDestToOne()
        {
            if (_MoveType == MoveTypes.MoveOneToMany) _MoveType = MoveTypes.Move;
            else if (_MoveType == MoveTypes.MoveManyToMany) _MoveType = MoveTypes.MoveManyToOne;
        }

        public void ChangeDestToMany()
        {
            if (_MoveType == MoveTypes.Move) _MoveType = MoveTypes.MoveOneToMany;
            else if (_MoveType == MoveTypes.MoveManyToOne) _MoveType = MoveTypes.MoveManyToMany;
        }

        /// <summary>
        /// Parses text in the layout ExpressionToString writes. GetToken returns one token at a
        /// time and advances pos; for example, "ShiftUp(a,b,3)" yields the kind, "(", a, ",", b,
        /// ",", then 3 as the count, then ")". A blank string leaves the cleared state and returns
        /// true; otherwise the method returns true unless a step throws.
        /// </summary>
        public override bool StringToExpression(string str)
        {
            // Clearing first makes operands that the new kind does not use end up empty instead of
            // keeping values from an earlier parse.
            Clear();

            str = str.Trim();
            if (str.Length == 0)
                return true;

            int pos = 0;

            try
            {
                // Enum.Parse is case-sensitive here and also accepts a numeric token. Any failure
                // is replaced by one generic exception that does not carry the original one.
                _MoveType = (MoveTypes)Enum.Parse(typeof(MoveTypes), GetToken(str, ref pos));
            }
            catch
            {
                throw new Exception("MoveExpression.StringToExpression: Invalid Move Token in expression!");
            }

            // The opening parenthesis
            string token = GetToken(str, ref pos);
            // Debug.Assert runs only in debug builds, so in release builds an unexpected
            // punctuation token is consumed without any error.
            Debug.Assert(token == "(", "token == '('");

            // The FromStart operand
            _OperandFromStart.ParseToken(GetToken(str, ref pos));

            // The comma
            token = GetToken(str, ref pos);
            Debug.Assert(token == ",", "token == ','");

            // The FromEnd operand
            if (_MoveType == MoveTypes.MoveManyToOne ||
                _MoveType == MoveTypes.MoveManyToMany ||
                IsShiftOrRotate)
            {
                // Shift and rotate strings always carry a range end as their second argument, like
                // the ManyTo move kinds.
                _OperandFromEnd.ParseToken(GetToken(str, ref pos));

                // The comma
                token = GetToken(str, ref pos);
                Debug.Assert(token == ",", "token == ','");
            }

            // Move kinds continue with the destination operands; the other kinds continue with the
            // integer count instead.
            if (IsMove)
            {
                // The ToStart operand
                _OperandToStart.ParseToken(GetToken(str, ref pos));

                if (_MoveType == MoveTypes.MoveOneToMany||
                    _MoveType == MoveTypes.MoveManyToMany)
                {
                    // The comma
                    token = GetToken(str, ref pos);
                    Debug.Assert(token == ",", "token == ','");

                    // The ToEnd operand
                    _OperandToEnd.ParseToken(GetToken(str, ref pos));
                }
            }
            else
            {
                string s = GetToken(str, ref pos);
                // int.Parse throws on a token that is not an integer, such as "a". Zero and
                // negative counts are stored as given, since no range is checked.
                int i = int.Parse(s);
                ShiftRotateCount = i;
            }

            // The closing parenthesis
            token = GetToken(str, ref pos);
            Debug.Assert(token == ")", "token == ')'");

            // Convert LOC_STR and LOC_WSTR to TagCallout
            switch (_OperandFromStart.DiType)
            {
                // Source mapping: Str variants get WriteAccess and Wstr variants get Description;
                // Local ones become DITMRCNTR and Tag ones become Device. An operand that is
                // already Device or DITMRCNTR gets WriteAccess. Boolean and unlisted types stay as
                // parsed, and FromEnd is not changed.
                case DITypes.Device:
                case DITypes.DITMRCNTR:
                    _OperandFromStart.TCField = TCFields.WriteAccess;
                    break;
                case DITypes.LocalStr:
                    _OperandFromStart.DiType = DITypes.DITMRCNTR;
                    _OperandFromStart.TCField = TCFields.WriteAccess;
                    break;
                case DITypes.LocalWstr:
                    _OperandFromStart.DiType = DITypes.DITMRCNTR;
                    _OperandFromStart.TCField = TCFields.Description;
                    break;
                case DITypes.TagStr:
                    _OperandFromStart.DiType = DITypes.Device;
                    _OperandFromStart.TCField = TCFields.WriteAccess;
                    break;
                case DITypes.TagWstr:
                    _OperandFromStart.DiType = DITypes.Device;
                    _OperandFromStart.TCField = TCFields.Description;
                    break;
                case DITypes.LocalBool:
                    break;
                case DITypes.TagBool:
                    break;
            }

            // Same mapping for the destination start, except that an operand already Device or
            // DITMRCNTR gets Description instead of WriteAccess. ToEnd is not changed.
            switch (_OperandToStart.DiType)
            {
                case DITypes.Device:
                case DITypes.DITMRCNTR:
                    _OperandToStart.TCField = TCFields.Description;
                    break;
                case DITypes.LocalStr:
                    _OperandToStart.DiType = DITypes.DITMRCNTR;
                    _OperandToStart.TCField = TCFields.WriteAccess;
                    break;
                case DITypes.LocalWstr:
                    _OperandToStart.DiType = DITypes.DITMRCNTR;
                    _OperandToStart.TCField = TCFields.Description;
                    break;
                case DITypes.TagStr:
                    _OperandToStart.DiType = DITypes.Device;
                    _OperandToStart.TCField = TCFields.WriteAccess;
                    break;
                case DITypes.TagWstr:
                    _OperandToStart.DiType = DITypes.Device;
                    _OperandToStart.TCField = TCFields.Description;
                    break;
                case DITypes.LocalBool:
                    break;
                case DITypes.TagBool:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Writes the kind name followed by exactly the operands StringToExpression reads for that
        /// kind, so the two round-trip; for example, MoveOneToMany gives
        /// "MoveOneToMany(from,toStart,toEnd)". When all four operands are Unknown the result is an
        /// empty string, which StringToExpression accepts back.
        /// </summary>
        public override string ExpressionToString()
        {
            string s;

            if (IsEmpty())
            {
                s = string.Empty;
            }
            else
            {
                switch (_MoveType)
                {
                    case MoveTypes.Move:
                        s = string.Format("{0}({1},{2})", _MoveType, _OperandFromStart.GetToken(), _OperandToStart.GetToken());
                        break;
                    case MoveTypes.MoveManyToOne:
                        s = string.Format("{0}({1},{2},{3})", _MoveType, _OperandFromStart.GetToken(), _OperandFromEnd.GetToken(), _OperandToStart.GetToken());
                        break;
                    case MoveTypes.MoveOneToMany:
                        s = string.Format("{0}({1},{2},{3})", _MoveType, _OperandFromStart.GetToken(), _OperandToStart.GetToken(), _OperandToEnd.GetToken());
                        break;
                    case MoveTypes.MoveManyToMany:
                        s = string.Format("{0}({1},{2},{3},{4})", _MoveType, _OperandFromStart.GetToken(), _OperandFromEnd.GetToken(), _OperandToStart.GetToken(), _OperandToEnd.GetToken());
                        break;
                    case MoveTypes.ShiftUp:
                    case MoveTypes.ShiftDown:
                    case MoveTypes.RotateUp:
                    case MoveTypes.RotateDown:
                        // The count is written as a plain integer, which matches the int.Parse in
                        // StringToExpression.
                        s = string.Format("{0}({1},{2},{3})", _MoveType, _OperandFromStart.GetToken(), _OperandFromEnd.GetToken(), _ShiftRotateCount);
                        break;
                    default:
                        // Reached only for a MoveType value outside 0 to 7, such as one produced
                        // by casting an integer.
                        throw new Exception("MoveExpression.ExpressionToString: Invalid Move Type in expression.");
                }
            }

            return s;
        }

        /// <summary>
        /// Appends a message for each problem found and returns true only if _Errors is empty
        /// afterwards, so entries left in the collection from earlier calls also make it return
        /// false. An empty expression is reported once, and nothing else is checked.
        /// </summary>
        public override bool IsValid()
        {
            int fromBitCount = 0;
            int toBitCount = 0;

            if (IsEmpty())
            {
                _Errors.Add(FlowChart_Resources.BlockErrorMove_EmptyExpression);
                return false;
            }

            if (!_OperandFromStart.IsValid())
            {
                _Errors.Add(string.Format(FlowChart_Resources.BlockErrorMove_InvalidOperand, FlowChart_Resources.BlockTextMove_FromStartOperand));
            }

            // Range checks apply only to boolean sources, where FromStart and FromEnd select
            // individual bits; for other sources fromBitCount stays 0.
            if (_OperandFromStart.IsBooleanDI())
            {
                if (!_OperandFromEnd.IsValid())
                {
                    _Errors.Add(string.Format(FlowChart_Resources.BlockErrorMove_InvalidOperand, FlowChart_Resources.BlockTextMove_FromStartOperand));
                }

                // Count the source bits
                fromBitCount = Math.Abs(_OperandFromStart.LogicalIndex - _OperandFromEnd.LogicalIndex) + 1;
                // The range is inclusive and its direction does not matter: LogicalIndex 10 down
                // to 3 gives |3-10|+1 = 8 bits. Any count above 32 is rejected.
                if (fromBitCount > 32)
                {
                    _Errors.Add(string.Format(FlowChart_Resources.BlockErrorMove_TooManyFromBits, App.DINameLocalized[_OperandFromStart.DiType]));
                }
            }

            // Destination checks run only for move kinds, since shifts and rotates have no
            // destination operands.
            if (IsMove)
            {
                if (!_OperandToStart.IsValid())
                {
                    _Errors.Add(string.Format(FlowChart_Resources.BlockErrorMove_InvalidOperand, FlowChart_Resources.BlockTextMove_ToStartOperand));
                }

                // A boolean destination's range is counted the same inclusive way as the source.
                if (_OperandToStart.IsBooleanDI())
                {
                    if (!_OperandToEnd.IsValid())
                    {
                        _Errors.Add(string.Format(FlowChart_Resources.BlockErrorMove_InvalidOperand, FlowChart_Resources.BlockTextMove_FromStartOperand));
                    }

                    // Count the dest bits
                    toBitCount = Math.Abs(_OperandToStart.LogicalIndex - _OperandToEnd.LogicalIndex) + 1;

                    // Test for matching number of bits
                    if (_OperandFromStart.IsBooleanDI() && fromBitCount != toBitCount)
                    {
                        // A mismatch is reported only when both sides are boolean, for example 8
                        // source bits against 9 destination bits. Because of the else, the 32-bit
                        // destination limit is checked only when no mismatch was reported; with
                        // matching counts the source check has already applied it.
                        _Errors.Add(string.Format(FlowChart_Resources.BlockErrorMove_BitCountMismatch, App.DINameLocalized[_OperandFromStart.DiType], App.DINameLocalized[_OperandToStart.DiType]));
                    }
                    // Test for too many dest bits
                    else if (toBitCount > 32)
                    {
                        _Errors.Add(string.Format(FlowChart_Resources.BlockErrorMove_TooManyToBits, App.DINameLocalized[_OperandToStart.DiType]));
                    }
                }
            }

            return _Errors.Count == 0;
        }

        /// <summary>
        /// The expression counts as empty only when all four operands, including the unused ones,
        /// have DiType Unknown.
        /// </summary>
        public override bool IsEmpty()
        {
            return OperandFromStart.DiType == DITypes.Unknown &&
                    OperandFromEnd.DiType == DITypes.Unknown &&
                    OperandToStart.DiType == DITypes.Unknown && 
                    OperandToEnd.DiType == DITypes.Unknown;
        }

        #region TagDI methods

        /// <summary>
        /// Passes the same offset object to all four operands, including ones the current kind does
        /// not use.
        /// </summary>
        public override void OffsetDataItems(DataItemOffsetObject dioo)
        {
            _OperandFromStart.OffsetDataItem(dioo);
            _OperandToStart.OffsetDataItem(dioo);
            _OperandFromEnd.OffsetDataItem(dioo);
            _OperandToEnd.OffsetDataItem(dioo);
        }

        public override void ReMapDataItems(ParamMapping paramMap)
        {
        }

        #endregion

        #region User Interface Methods

        /// <summary>
        /// Builds a key from the source and destination start operands only, each contributing
        /// type, subtype and field, and looks it up with BinarySearch. BinarySearch returns a
        /// non-negative index only when the key is found, and its result can be relied on only if
        /// App.BlockRules is sorted by that key.
        /// </summary>
        public bool IsFromToValid()
        {
            ulong key = MoveRule.MakeKey(_OperandFromStart, _OperandToStart);
            int foundKey = App.BlockRules.BinarySearch(MoveRule.MakeKey(_OperandFromStart, _OperandToStart));

            return foundKey >= 0;
        }

        /// <summary>
        /// Refills the source type choices for the current MoveType, so MoveType must be set first.
        /// The Index column numbers rows from 0 in the order they are added, so indexes shift when
        /// optional types are left out; for example, with no NumericArray items StringArray takes
        /// index 6.
        /// </summary>
        public void GetFromTypeDITable()
        {
            // Initialize the data table first pass
            if (_FromTypeDITable == null)
            {
                _FromTypeDITable = new DataTable();
                _FromTypeDITable.Columns.Add("Index", typeof(int));
                _FromTypeDITable.Columns.Add("FormattedValue", typeof(DITypes));
                _FromTypeDITable.Columns.Add("Display", typeof(string));
            }

            DataRowCollection rows = _FromTypeDITable.Rows;
            rows.Clear();
            int index = 0;

            switch (_MoveType)
            {
                case MoveTypes.Move:
                case MoveTypes.MoveOneToMany:
                case MoveTypes.MoveManyToOne:
                case MoveTypes.MoveManyToMany:
                    rows.Add(index++, DITypes.Expando, App.DINameLocalized[DITypes.Expando]);
                    rows.Add(index++, DITypes.LocalStr, App.DINameLocalized[DITypes.LocalStr]);
                    rows.Add(index++, DITypes.LocalWstr, App.DINameLocalized[DITypes.LocalWstr]);
                    rows.Add(index++, DITypes.Constant, App.DINameLocalized[DITypes.Constant]);
                    rows.Add(index++, DITypes.Numeric, App.DINameLocalized[DITypes.Numeric]);
                    rows.Add(index++, DITypes.String, App.DINameLocalized[DITypes.String]);
                    // NumericArray, StringArray, Device and Link are offered only when the project
                    // has at least one data item of that type.
                    if (_Block.FlowChart.Project.DataItemView(DITypes.NumericArray).Count > 0) rows.Add(index++, DITypes.NumericArray, App.DINameLocalized[DITypes.NumericArray]);
                    if (_Block.FlowChart.Project.DataItemView(DITypes.StringArray).Count > 0) rows.Add(index++, DITypes.StringArray, App.DINameLocalized[DITypes.StringArray]);
                    if (_Block.FlowChart.Project.DataItemView(DITypes.Device).Count > 0) rows.Add(index++, DITypes.Device, App.DINameLocalized[DITypes.Device]);
                    rows.Add(index++, DITypes.Diagnostic, App.DINameLocalized[DITypes.Diagnostic]);
                    if (_Block.FlowChart.Project.DataItemView(DITypes.Link).Count> 0) rows.Add(index++, DITypes.Link, App.DINameLocalized[DITypes.Link + 1]);
                    rows.Add(index++, DITypes.Motion, App.DINameLocalized[DITypes.Motion]);
                    rows.Add(index++, DITypes.Faults, App.DINameLocalized[DITypes.Faults]);
                    rows.Add(index++, DITypes.Alarms, App.DINameLocalized[DITypes.Alarms]);
                    rows.Add(index++, DITypes.Security, App.DINameLocalized[DITypes.Security]);
                    rows.Add(index++, DITypes.ASCII, App.DINameLocalized[DITypes.ASCII]);
                    break;
                // Shift and rotate sources are limited to Expando, Numeric and String.
                case MoveTypes.ShiftUp:
                case MoveTypes.ShiftDown:
                case MoveTypes.RotateUp:
                case MoveTypes.RotateDown:
                    rows.Add(index++, DITypes.Expando, App.DINameLocalized[DITypes.Expando]);
                    rows.Add(index++, DITypes.Numeric, App.DINameLocalized[DITypes.Numeric]);
                    rows.Add(index++, DITypes.String, App.DINameLocalized[DITypes.String]);
                    break;
            }
            // AcceptChanges marks the new rows as unchanged, so the table holds no pending
            // additions.
            _FromTypeDITable.AcceptChanges();
        }

        /// <summary>
        /// Fills the same six source subtypes on every call, in a fixed order from index 0; the
        /// result does not depend on MoveType or the operands.
        /// </summary>
        public void GetFromDISubTypeDataTable()
        {
            // Initialize the data table first pass
            if (_FromDISubTypeDataTable == null)
            {
                _FromDISubTypeDataTable = new DataTable();
                _FromDISubTypeDataTable.Columns.Add("Index", typeof(int));
                _FromDISubTypeDataTable.Columns.Add("FormattedValue", typeof(DISubTypes));
                _FromDISubTypeDataTable.Columns.Add("Display", typeof(string));
            }

            int index = 0;
            DataRowCollection rows = FromDISubTypeDataTable.Rows;
            rows.Clear();
            rows.Add(index++, DISubTypes.Short, App.SubTypeNameLocalized[DISubTypes.Short]);
            rows.Add(index++, DISubTypes.Long, App.SubTypeNameLocalized[DISubTypes.Long]);
            rows.Add(index++, DISubTypes.Float, App.SubTypeNameLocalized[DISubTypes.Float]);
            rows.Add(index++, DISubTypes.Bool, App.SubTypeNameLocalized[DISubTypes.Bool]);
            rows.Add(index++, DISubTypes.Double, App.SubTypeNameLocalized[DISubTypes.Double]);
            rows.Add(index++, DISubTypes.String, App.SubTypeNameLocalized[DISubTypes.String]);
            _FromDISubTypeDataTable.AcceptChanges();
        }

        /// <summary>
        /// Populates _ToDITypeDataTable with valid DITypes that the source operand can be moved to.
        /// </summary>
        public void GetToDITypeDataTable()
        {
            // Initialize the data table first pass
            if (_ToDITypeDataTable == null)
            {
                _ToDITypeDataTable = new DataTable();
                _ToDITypeDataTable.Columns.Add("Index", typeof(int));
                _ToDITypeDataTable.Columns.Add("FormattedValue", typeof(DITypes));
                _ToDITypeDataTable.Columns.Add("Display", typeof(string));
            }

            DataRowCollection rows = _ToDITypeDataTable.Rows;
            rows.Clear();
            int index = 0;
            // Expando is always the first row, at index 0, for any source. The remaining rows
            // depend on the source start operand's type and, for Expando, Diagnostic and Link
            // sources, its subtype; for example, a Numeric source yields Expando, Numeric and
            // String at indexes 0 to 2.
            rows.Add(index++, DITypes.Expando, App.DINameLocalized[DITypes.Expando]);

            switch (_OperandFromStart.DiType)
            {
                case DITypes.Expando:
                case DITypes.Diagnostic:
                case DITypes.Link:
                    // Short sources get the widest choice, while Long, Float, Bool and None offer
                    // only Expando, and Double and String add just LocalStr and LocalWstr. An
                    // Unconfigured or unlisted subtype throws, so the source subtype must be set
                    // before this call.
                    switch (_OperandFromStart.DiSubType)
                    {
                        case DISubTypes.Unknown:
                            Debug.Assert(_OperandFromStart.DiSubType != DISubTypes.Unknown, "_OperandFromStart.DiSubType != DISubTypes.Unconfigured");
                            break;
                        case DISubTypes.None:
                            break;
                        case DISubTypes.Short:
                            rows.Add(index++, DITypes.LocalStr, App.DINameLocalized[DITypes.LocalStr]);
                            rows.Add(index++, DITypes.LocalWstr, App.DINameLocalized[DITypes.LocalWstr]);
                            rows.Add(index++, DITypes.Numeric, App.DINameLocalized[DITypes.Numeric]);
                            rows.Add(index++, DITypes.String, App.DINameLocalized[DITypes.String]);
                            if (_Block.FlowChart.Project.DataItemView(DITypes.StringArray).Count > 0)
                                rows.Add(index++, DITypes.StringArray, App.DINameLocalized[DITypes.StringArray]);
                            if (_Block.FlowChart.Project.DataItemView(DITypes.Device).Count > 0)
                                rows.Add(index++, DITypes.Device, App.DINameLocalized[DITypes.Device]);
                            break;
                        case DISubTypes.Long:
                        case DISubTypes.Float:
                        case DISubTypes.Bool:
                            break;
                        case DISubTypes.Double:
                        case DISubTypes.String:
                            rows.Add(index++, DITypes.LocalStr, App.DINameLocalized[DITypes.LocalStr]);
                            rows.Add(index++, DITypes.LocalWstr, App.DINameLocalized[DITypes.LocalWstr]);
                            break;
                        case DISubTypes.Unconfigured:
                        {
                            throw new Exception("MoveExpression.GetToDITypeDataTable - Unconfigured subtype encontered!");
                        }
                        default:
                            throw new Exception("MoveExpression.GetToDITypeDataTable - invalid TndDISubType!");
                    }
                    break;
                case DITypes.DITMRCNTR:
                case DITypes.LocalWstr:
                case DITypes.LocalStr:
                    rows.Add(index++, DITypes.LocalStr, App.DINameLocalized[DITypes.LocalStr]);
                    rows.Add(index++, DITypes.LocalWstr, App.DINameLocalized[DITypes.LocalWstr]);
                    // StringArray is offered here only when the project has StringArray items and
                    // the source subtype is Short.
                    if (_Block.FlowChart.Project.DataItemView(DITypes.StringArray).Count > 0 && _OperandFromStart.DiSubType == DISubTypes.Short)
                        rows.Add(index++, DITypes.StringArray, App.DINameLocalized[DITypes.StringArray]);
                    break;
                case DITypes.Constant:
                case DITypes.String:
                case DITypes.Numeric:
                    rows.Add(index++, DITypes.Numeric, App.DINameLocalized[DITypes.Numeric]);
                    rows.Add(index++, DITypes.String, App.DINameLocalized[DITypes.String]);
                    break;
                case DITypes.NumericArray:
                case DITypes.StringArray:
                case DITypes.Device:
                    if (_Block.FlowChart.Project.DataItemView(DITypes.StringArray).Count > 0)
                        rows.Add(index++, DITypes.StringArray, App.DINameLocalized[DITypes.StringArray]);
                    if (_Block.FlowChart.Project.DataItemView(DITypes.Device).Count > 0)
                        rows.Add(index++, DITypes.Device, App.DINameLocalized[DITypes.Device]);
                    break;
                // These source types allow no destination besides Expando.
                case DITypes.Motion:
                case DITypes.Faults:
                case DITypes.Alarms:
                case DITypes.Security:
                case DITypes.ASCII:
                    break;
                // Any source type not listed above, including Unknown, throws, so the source
                // operand must be configured before this call.
                default:
                    throw new Exception("MoveExpression.GetToDITypeDataTable - invalid DITypes!");
            }
            _ToDITypeDataTable.AcceptChanges();
        }

        /// <summary>
        /// Rebuilds the allowed destination subtypes from the source start operand and, for Short
        /// sources, from the destination start type. The list is left null when no case matches,
        /// for example for a Numeric source or an Expando source with subtype Long. A Short source
        /// moving to a StringArray gets only Unconfigured.
        /// </summary>
        public void GetToDISubTypeList()
        {
            _ToDISubTypeList = null;

            switch (_OperandFromStart.DiType)
            {
                case DITypes.Expando:
                    switch (_OperandFromStart.DiSubType)
                    {
                        case DISubTypes.Short:
                            _ToDISubTypeList = new List<DISubTypes>();
                            if (_OperandToStart.DiType == DITypes.StringArray) _ToDISubTypeList.Add(DISubTypes.Unconfigured);
                            else
                            {
                                _ToDISubTypeList.Add(DISubTypes.Short);
                                _ToDISubTypeList.Add(DISubTypes.Bool);
                                _ToDISubTypeList.Add(DISubTypes.String);
                            }
                            break;
                        case DISubTypes.Bool:
                            _ToDISubTypeList = new List<DISubTypes>() { DISubTypes.Short, DISubTypes.Bool };
                            break;
                        case DISubTypes.String:
                            _ToDISubTypeList = new List<DISubTypes>() { DISubTypes.Short, DISubTypes.String };
                            break;
                    }
                    break;
                case DITypes.DITMRCNTR:
                    switch (_OperandFromStart.DiSubType)
                    {
                        case DISubTypes.Short:
                            _ToDISubTypeList = new List<DISubTypes>();
                            if (_OperandToStart.DiType == DITypes.StringArray) _ToDISubTypeList.Add(DISubTypes.Unconfigured);
                            else
                            {
                                _ToDISubTypeList.Add(DISubTypes.Short);
                                _ToDISubTypeList.Add(DISubTypes.String);
                            }
                            break;
                        case DISubTypes.String:
                            _ToDISubTypeList = new List<DISubTypes>() { DISubTypes.Short, DISubTypes.String };
                            break;
                    }
                    break;
                case DITypes.Alarms:
                    // Alarms sources allow Short and Bool whatever their subtype.
                    _ToDISubTypeList = new List<DISubTypes>() { DISubTypes.Short, DISubTypes.Bool };
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Disposes only the DataTables that were created; the subtype list is a plain List with
        /// nothing to dispose, and the base class is disposed last.
        /// </summary>
        public override void Dispose()
        {
            if (_FromTypeDITable != null) _FromTypeDITable.Dispose();
            if (_FromDISubTypeDataTable != null) _FromDISubTypeDataTable.Dispose();
            if (_ToDITypeDataTable != null) _ToDITypeDataTable.Dispose();
            base.Dispose();
        }

        #endregion
    }
}
