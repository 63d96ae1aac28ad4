/*
 * Defines ControlItem, one action-on-operand entry, and DecisionBlock, a flowchart block that
 * tests up to two operand conditions. A ControlItem keeps an enum action and its string token in
 * step through the Action setter, and TryActionParse maps a token back to an action through that
 * same setter. It also rebuilds two DataTables for combo boxes: one lists the operand types
 * offered, and one lists the actions that fit the current operand. DecisionBlock turns its
 * DecisionExpression into display lists and cross-references. It compiles each used term into two
 * bytes, and UnCompile reads those bytes back into terms. Evaluate tests the first one or two
 * terms against the simulator.
 */
using System;
using System.Data;
using System.Text;
using AppUtilities;
using DataAccessLayer;
using BusinessObjects;
using System.Diagnostics;

namespace BusinessObjects
{
#region " ControlItem "

    /// <summary>
    /// Owns the tables it builds and disposes them in Dispose. The parameterless constructor leaves
    /// Block, _Errors and _Operand unset, so members that use them need the two-argument
    /// constructor.
    /// </summary>
    public class ControlItem : IDisposable
    {
        /// <summary>
        /// Each member except Reenable and Undefined has a token constant below and a case in the
        /// Action setter, TryActionParse and ActionDisplayText.
        /// </summary>
        public enum ActionTypes
        {
            None,
            TurnOn,
            TurnOff,
            Pulse,
            Flash,
            Reset,
            Restart,
            Start,
            Stop,
            Increment,
            Decrement,
            Enable,
            Disable,
            Reenable,
            LDE_Set,
            LDE_Reset,
            /// <summary>
            /// Undefined compares equal to None in every switch and test here, because both names
            /// have the same value.
            /// </summary>
            Undefined = None    // another name callers use for None (same value)
        }

        /// <summary>
        /// These tokens are the string form of an action, read by ActionToken and parsed by
        /// TryActionParse. Two of them are shortened: Increment is "Incr" and Decrement is "Decr".
        /// </summary>
        const string TOKEN_None = "";
        const string TOKEN_TurnOn = "TurnOn";
        const string TOKEN_TurnOff = "TurnOff";
        const string TOKEN_Pulse = "Pulse";
        const string TOKEN_Flash = "Flash";
        const string TOKEN_Restart = "Restart";
        const string TOKEN_Reset = "Reset";
        const string TOKEN_Start = "Start";
        const string TOKEN_Stop = "Stop";
        const string TOKEN_Increment = "Incr";
        const string TOKEN_Decrement = "Decr";
        const string TOKEN_Enable = "Enable";
        const string TOKEN_Disable = "Disable";
        const string TOKEN_LDE_Set = "LDE_Set";
        const string TOKEN_LDE_Reset = "LDE_Reset";

        // Block that owns this control item
        public BlockBase Block {get; private set;}

        // Errors that need to be collected from this class or passed to it
        ErrorList _Errors;

        /// <summary>
        /// The data item this control acts on. Its DiType and DiSubType decide which rows
        /// GetActionDataTable offers.
        /// </summary>
        ExpressionOperand _Operand;
        ActionTypes _Action;

        /// <summary>
        /// Kept in step with _Action only when the Action setter or TryActionParse assigns it. It
        /// is null until one of them runs.
        /// </summary>
        string _ActionToken;

        /// <summary>
        /// Both tables are created on the first Get...DataTable call and then reused. The matching
        /// properties return null before that call.
        /// </summary>
        DataTable _OperandTypeDataTable;
        DataTable _ActionDataTable;

        #region " Constructors "

        public ControlItem() { }
        /// <summary>
        /// The operand is built against the project of the block's flowchart and shares the
        /// caller's error list, so errors from both end up in one list.
        /// </summary>
        public ControlItem(BlockBase block, ErrorList errors)
        {
            Block = block;
            _Errors = errors;
            _Operand = new ExpressionOperand(block.FlowChart.Project, _Errors);
            _Action = ActionTypes.None;
        }

        #endregion

        #region " Public Methods "

        /// <summary>
        /// Clear the control item completely meaning that everything is set to none.
        /// </summary>
        public void Clear()
        {
            // Assigns the field directly rather than through the Action setter, so _ActionToken is
            // left as it was.
            _Operand.Clear();
            _Action = ActionTypes.None;
        }

        /// <summary>
        /// This method is used for debugging purpopses only.
        /// </summary>
        /// <returns>String description of object</returns>
        public override string ToString()
        {
            // Prints the token and the operand's logical ID. Before any action is set the token is
            // null, which String.Format writes as empty text.
            return String.Format("{0} {1}", ActionToken, _Operand.LogicalID);
        }

        /// <summary>
        /// Validate the ControlItem.
        /// If valid, return true.
        /// If invalid, return false with error messages added to AppUtilities.ErrorList.
        /// </summary>
        /// <param name="itemNumber">Item number of Control Item</param>
        /// <returns> Ture if valid; False if invalid with error messages.</returns>
        public bool IsValid(int itemNumber)
        {
            // Errors are detected by comparing the list's count before and after, so only messages
            // added by this call decide the result.
            int originalError = _Errors.Count;
            if (Operand.DiType != DITypes.None)
            {
                // At most one message is added per item, and an invalid operand is reported ahead
                // of a missing action. For example, item 2 with a valid operand and action None
                // adds one MissingAction message formatted with 2, and returns false. An item
                // whose operand type is None always passes.
                if (!_Operand.IsValid()) 
                    _Errors.Add(String.Format(FlowChart_Resources.BlockErrorControl_InvalidOperand, itemNumber));
                else 
                    if (_Action == ActionTypes.None)
                        _Errors.Add(String.Format(FlowChart_Resources.BlockErrorControl_MissingAction, itemNumber));
            }
            // Returns true only when this call added no errors.
            return (_Errors.Count == originalError); // no additional errors added
        }

        /// <summary>
        /// Copy control item objects.
        /// </summary>
        public void Copy(ControlItem sourceCI)
        {
            // Field-by-field assignment from the source. Neither table is taken from the source,
            // so each copy builds its own tables on request.
            _Operand            = sourceCI._Operand;
            _Action             = sourceCI._Action;
            _ActionToken        = sourceCI._ActionToken;
        }

        /// <summary>
        /// Offset DataItem if _Block_ID & _Index has been changed.
        /// Set DataItem._Block_ID and _index to 0 if deleted.
        /// </summary>
        public void OffsetDataItem(DataItemOffsetObject dioo)
        {
            // Passes the offset straight through to the operand, which holds the data item
            // reference.
            _Operand.OffsetDataItem(dioo);
        }

        #endregion
#region " Properties "

        /// <summary>
        /// DataTable of DI or TC Types applicable to this block type for use in combo datasource
        /// </summary>
        public DataTable OperandTypeDataTable
        { [DebuggerStepThrough] get { return _OperandTypeDataTable; } }

        /// <summary>
        /// DataTable of Actions with a Index, DAction object and display string.
        /// </summary>
        public DataTable ActionDataTable
        { [DebuggerStepThrough] get { return _ActionDataTable; } }

        #endregion

        #region " Public Operand Properties and Methods "

        /// <summary>
        /// Read-only. Callers change the operand through the returned object, not by replacing it.
        /// </summary>
        public ExpressionOperand Operand { [DebuggerStepThrough] get { return _Operand; } }

        #endregion

        #region " Public Action Properties and Methods "

        /// <summary>
        /// Setting this property is the way to keep the enum and its token matched.
        /// </summary>
        public ActionTypes Action
        {
            [DebuggerStepThrough]
            get { return _Action; }
            set
            {
                // Each case assigns only the token. The enum field is assigned after the switch,
                // so a throwing value changes neither field.
                switch (value)
                {
                    case ActionTypes.None:
                        _ActionToken = TOKEN_None;
                        break;
                    case ActionTypes.TurnOn:
                        _ActionToken = TOKEN_TurnOn;
                        break;
                    case ActionTypes.TurnOff:
                        _ActionToken = TOKEN_TurnOff;
                        break;
                    case ActionTypes.Pulse:
                        _ActionToken = TOKEN_Pulse;
                        break;
                    case ActionTypes.Flash:
                        _ActionToken = TOKEN_Flash;
                        break;
                    case ActionTypes.Reset:
                        _ActionToken = TOKEN_Reset;
                        break;
                    case ActionTypes.Restart:
                        _ActionToken = TOKEN_Restart;
                        break;
                    case ActionTypes.Start:
                        _ActionToken = TOKEN_Start;
                        break;
                    case ActionTypes.Stop:
                        _ActionToken = TOKEN_Stop;
                        break;
                    case ActionTypes.Increment:
                        _ActionToken = TOKEN_Increment;
                        break;
                    case ActionTypes.Decrement:
                        _ActionToken = TOKEN_Decrement;
                        break;
                    case ActionTypes.Enable:
                        _ActionToken = TOKEN_Enable;
                        break;
                    case ActionTypes.Disable:
                        _ActionToken = TOKEN_Disable;
                        break;
                    case ActionTypes.LDE_Set:
                        _ActionToken = TOKEN_LDE_Set;
                        break;
                    case ActionTypes.LDE_Reset:
                        _ActionToken = TOKEN_LDE_Reset;
                        break;
                    // Reenable, or any value cast from an integer with no case, lands here and
                    // throws.
                    default:
                        throw new Exception("Internal Error - Decision Test Condition set to invalid OpTypes.");
                }
                // Runs only after a token has been chosen.
                _Action = value;
            }
        }

        public string ActionToken
        { [DebuggerStepThrough] get { return _ActionToken; } }

        /// <summary>
        /// Returns false and changes nothing for an unknown token. A null token also returns false,
        /// because a string switch on null matches no case. Matching is case-sensitive, so "turnon"
        /// is rejected.
        /// </summary>
        public bool TryActionParse(string token)
        {
            switch (token)
            {
                // An empty token parses to None, so clearing a stored action round-trips.
                case TOKEN_None:
                    Action = ActionTypes.None;
                    return true;
                case TOKEN_TurnOn:
                    Action = ActionTypes.TurnOn;
                    return true;
                case TOKEN_TurnOff:
                    Action = ActionTypes.TurnOff;
                    return true;
                case TOKEN_Pulse:
                    Action = ActionTypes.Pulse;
                    return true;
                case TOKEN_Flash:
                    Action = ActionTypes.Flash;
                    return true;
                case TOKEN_Reset:
                    Action = ActionTypes.Reset;
                    return true;
                case TOKEN_Restart:
                    Action = ActionTypes.Restart;
                    return true;
                case TOKEN_Start:
                    Action = ActionTypes.Start;
                    return true;
                case TOKEN_Stop:
                    Action = ActionTypes.Stop;
                    return true;
                case TOKEN_Increment:
                    Action = ActionTypes.Increment;
                    return true;
                case TOKEN_Decrement:
                    Action = ActionTypes.Decrement;
                    return true;
                case TOKEN_Enable:
                    Action = ActionTypes.Enable;
                    return true;
                case TOKEN_Disable:
                    Action = ActionTypes.Disable;
                    return true;
                case TOKEN_LDE_Set:
                    Action = ActionTypes.LDE_Set;
                    return true;
                case TOKEN_LDE_Reset:
                    Action = ActionTypes.LDE_Reset;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the localized display resource for the current action. Unlike the setter, it never
        /// throws: None and any value without a case give an empty string.
        /// </summary>
        public string ActionDisplayText
        {
            [DebuggerStepThrough]
            get
            {
                switch (_Action)
                {
                    case ActionTypes.None:
                        return String.Empty;
                    case ActionTypes.TurnOn:
                        return FlowChart_Resources.BlockDisplay_TurnOn;
                    case ActionTypes.TurnOff:
                        return FlowChart_Resources.BlockDisplay_TurnOff;
                    case ActionTypes.Pulse:
                        return FlowChart_Resources.BlockDisplay_Pulse;
                    case ActionTypes.Flash:
                        return FlowChart_Resources.BlockDisplay_Flash;
                    case ActionTypes.Reset:
                        return FlowChart_Resources.BlockDisplay_Reset;
                    case ActionTypes.Restart:
                        return FlowChart_Resources.BlockDisplay_Restart;
                    case ActionTypes.Start:
                        return FlowChart_Resources.BlockDisplay_Start;
                    case ActionTypes.Stop:
                        return FlowChart_Resources.BlockDisplay_Stop;
                    case ActionTypes.Increment:
                        return FlowChart_Resources.BlockDisplay_Increment;
                    case ActionTypes.Decrement:
                        return FlowChart_Resources.BlockDisplay_Decrement;
                    case ActionTypes.Enable:
                        return FlowChart_Resources.BlockDisplay_Enable;
                    case ActionTypes.Disable:
                        return FlowChart_Resources.BlockDisplay_Disable;
                    case ActionTypes.LDE_Set:
                        return FlowChart_Resources.BlockDisplay_LDE_Set;
                    case ActionTypes.LDE_Reset:
                        return FlowChart_Resources.BlockDisplay_LDE_Reset;
                    default:
                        return String.Empty;
                }
            }
        }
#endregion

#region " Get DataTables "

        /// <summary>
        /// Clears and refills the rows on every call, so calling it again picks up changes to the
        /// project's HSC setup. Index gives the sort order, FormattedValue the DITypes value and
        /// Display the localized name.
        /// </summary>
        public void GetOperandTypeDataTable()
        {
            // The column layout is created once. Later calls reuse the same table object, so bound
            // controls keep their data source.
            if (_OperandTypeDataTable == null)
            {
                _OperandTypeDataTable = new DataTable();
                _OperandTypeDataTable.Columns.Add("Index", typeof(Int32));
                _OperandTypeDataTable.Columns.Add("FormattedValue", typeof(DITypes));
                _OperandTypeDataTable.Columns.Add("Display", typeof(String));
            }
            // Each added row takes the current i, then i increases. The four fixed types get
            // indexes 0 to 3, and HSCCount, when added, gets 4.
            Int32 i = 0;

            DataRowCollection drc = _OperandTypeDataTable.Rows;
            // Removes the rows from any earlier call so nothing is duplicated.
            drc.Clear();
            // Display Text for these ActionTypes is hard coded in user language in DIName.
            drc.Add(new Object[] { i++, DITypes.CRBit, App.DINameLocalized[DITypes.CRBit] });
            drc.Add(new Object[] { i++, DITypes.ComRevBit, App.DINameLocalized[DITypes.ComRevBit] });
            drc.Add(new Object[] { i++, DITypes.HscBit, App.DINameLocalized[DITypes.HscBit] });
            drc.Add(new Object[] { i++, DITypes.FlowTimerBit, App.DINameLocalized[DITypes.FlowTimerBit] });

            // High Speed Counters are availabe as an operand if the counter is setup in the Basic Config.
            if (Block.FlowChart.Project.DataItemView(DITypes.HSCCount).Count > 0)
            {
                // HSCCount is offered only when the project has at least one HSCCount data item
                // and at least one of the first two HSC channels is not in Disabled mode.
                if (Block.FlowChart.Project.Configuration.HSC[0].Mode != DeviceConfig.HSCModes.Disabled
                    || Block.FlowChart.Project.Configuration.HSC[1].Mode != DeviceConfig.HSCModes.Disabled)
                    drc.Add(new Object[] { i++, DITypes.HSCCount, App.DINameLocalized[DITypes.HSCCount] });
            }
            // Marks the rebuilt rows as unchanged, so a DataTable.GetChanges call afterwards
            // returns nothing from this rebuild.
            _OperandTypeDataTable.AcceptChanges();
        }

        /// <summary>
        /// Depends on _Operand.DiType, _Operand.DiSubType and the chart type, so call it again
        /// after any of these change. An operand type without a case here leaves the table empty.
        /// </summary>
        public void GetActionDataTable()
        {
            // Local equation to use to rebuild drop down list based on changes to other options.
            Boolean isLDE = this.Block.FlowChart.Type == ChartTypes.Local;

            // The table and its columns are created once, as in GetOperandTypeDataTable. The rows
            // are rebuilt on each call.
            if (_ActionDataTable == null)
            {
                _ActionDataTable = new DataTable();
                _ActionDataTable.Columns.Add("Index", typeof(Int32));
                _ActionDataTable.Columns.Add("FormattedValue", typeof(ControlItem.ActionTypes));
                _ActionDataTable.Columns.Add("Display", typeof(String));
            }

            Int32 i = 0; // index number used for sort order

            DataRowCollection drc = _ActionDataTable.Rows;
            drc.Clear(); // rows may have previously been added so clear them

            // For example, a CRBit on a Local chart gives TurnOn 0, TurnOff 1, LDE_Set 2 and
            // LDE_Reset 3. On any other chart type it gives only the first two.
            switch (_Operand.DiType)
            {
                case DITypes.CRBit:
                case DITypes.LocalVar:
                    // CR and local variables - On and Off only
                    drc.Add(new Object[] { i++, ActionTypes.TurnOn, FlowChart_Resources.BlockText_TurnOn });
                    drc.Add(new Object[] { i++, ActionTypes.TurnOff, FlowChart_Resources.BlockText_TurnOff });

                    //CR and local variables - local local equations - allow LDE set and LDE reset
                    if(isLDE)
                    {
                        // LDE actions appear only when the owning flowchart's type is Local.
                        drc.Add(new Object[] { i++, ActionTypes.LDE_Set, FlowChart_Resources.BlockText_LDE_Set });
                        drc.Add(new Object[] { i++, ActionTypes.LDE_Reset, FlowChart_Resources.BlockText_LDE_Reset });
                    }
                    break;
                case DITypes.ComRevBit:
                    // Latch accumulator - On, Off, Pulse and Flash bit
                    drc.Add(new Object[] { i++, ActionTypes.TurnOn, FlowChart_Resources.BlockText_TurnOn });
                    drc.Add(new Object[] { i++, ActionTypes.TurnOff, FlowChart_Resources.BlockText_TurnOff });

                    // The LDE pair sits between the on/off pair and Pulse/Flash. On a Local chart,
                    // Pulse and Flash therefore get indexes 4 and 5 instead of 2 and 3.
                    if (isLDE)
                    {
                        drc.Add(new Object[] { i++, ActionTypes.LDE_Set, FlowChart_Resources.BlockText_LDE_Set });
                        drc.Add(new Object[] { i++, ActionTypes.LDE_Reset, FlowChart_Resources.BlockText_LDE_Reset });
                    }

                    drc.Add(new Object[] { i++, ActionTypes.Pulse, FlowChart_Resources.BlockText_Pulse });
                    drc.Add(new Object[] { i++, ActionTypes.Flash, FlowChart_Resources.BlockText_Flash });
                    break;
                // The actions offered for a flow timer bit depend on the operand's subtype.
                case DITypes.FlowTimerBit:
                    // A FlowTimerBit subtype other than the three listed adds no rows, which
                    // leaves the table empty.
                    switch (_Operand.DiSubType)
                    {
                        case DISubTypes.HrsMinSec:
                        case DISubTypes.MSec:
                            // Restart, Start, Stop and Reset for pauseable timers
                            drc.Add(new Object[] { i++, ActionTypes.Restart, FlowChart_Resources.BlockText_Restart });
                            drc.Add(new Object[] { i++, ActionTypes.Start, FlowChart_Resources.BlockText_Start });
                            drc.Add(new Object[] { i++, ActionTypes.Stop, FlowChart_Resources.BlockText_Stop });
                            drc.Add(new Object[] { i++, ActionTypes.Reset, FlowChart_Resources.BlockText_Reset });
                            break;
                        case DISubTypes.Integer:
                            // Increment, Decrement and Reset for counters
                            drc.Add(new Object[] { i++, ActionTypes.Increment, FlowChart_Resources.BlockText_Increment });
                            drc.Add(new Object[] { i++, ActionTypes.Decrement, FlowChart_Resources.BlockText_Decrement });
                            drc.Add(new Object[] { i++, ActionTypes.Reset, FlowChart_Resources.BlockText_Reset });
                            break;
                    }
                    break;
                // HSCCount and HscBit both offer Reset, but they differ in the other two actions
                // they offer.
                case DITypes.HSCCount:
                    // Enable, Disable and Reset
                    drc.Add(new Object[] { i++, ActionTypes.Enable, FlowChart_Resources.BlockText_Enable });
                    drc.Add(new Object[] { i++, ActionTypes.Disable, FlowChart_Resources.BlockText_Disable });
                    drc.Add(new Object[] { i++, ActionTypes.Reset, FlowChart_Resources.BlockText_Reset });
                    break;
                case DITypes.HscBit:
                    // Increment, Decrement and Reset
                    drc.Add(new Object[] { i++, ActionTypes.Increment, FlowChart_Resources.BlockText_Increment });
                    drc.Add(new Object[] { i++, ActionTypes.Decrement, FlowChart_Resources.BlockText_Decrement });
                    drc.Add(new Object[] { i++, ActionTypes.Reset, FlowChart_Resources.BlockText_Reset });
                    break;
                // None and any other operand type leave the table empty, so no action can be
                // chosen.
                default:
                    break;
            }
            // Marks the rebuilt rows as unchanged, as in GetOperandTypeDataTable.
            _ActionDataTable.AcceptChanges();
        }
#endregion

        #region IDisposable Members
        /// <summary>
        /// Performs IDisposable
        /// </summary>
        public void Dispose()
        {
            // Either table may never have been built, hence the null checks. The operand is not
            // disposed here.
            if (_OperandTypeDataTable != null)
                _OperandTypeDataTable.Dispose();
            if (_ActionDataTable != null)
                _ActionDataTable.Dispose();
        }
    #endregion
    }
#endregion

#region " Flowblock Classes "

    /// <summary>
    /// Stores its DecisionExpression in the base class's ExpressionObj, and Expression casts it
    /// back on each read.
    /// </summary>
    public class DecisionBlock : ContactBlock
    {
        /// <summary>
        /// The getter throws InvalidCastException if ExpressionObj holds an object that is not a
        /// DecisionExpression.
        /// </summary>
        public DecisionExpression Expression
        {
            [DebuggerStepThrough]
            get { return (DecisionExpression) ExpressionObj; }
            set { ExpressionObj = value; }
        }

        /// <summary>
        /// Shared by both constructors. It always installs a fresh, empty expression.
        /// </summary>
        private void CommonCtor()
        {
            Type = BlockTypes.Decision;
            Expression = new DecisionExpression(this);
        }

        public DecisionBlock(FlowChart flowchart)
            : base(flowchart)
        {
            CommonCtor();
        }

        /// <summary>
        /// The base constructor copies the original block. CommonCtor then replaces the expression
        /// with an empty one, and StringToExpression refills it.
        /// </summary>
        public DecisionBlock(BlockBase originalBlock)
            : base(originalBlock)
        {
            // Must come before StringToExpression. Swapping the two would wipe the parsed terms
            // with an empty expression.
            CommonCtor();
            StringToExpression();       // Populate expression object with string data
            _ChangesMade = true;        // DeepCopy is a change (for Undo)	
        }

        /// <summary>
        /// The copy is built through the copy constructor, so its terms are parsed again from
        /// string data instead of sharing the original's objects.
        /// </summary>
        public override BlockBase DeepCopy()
        {
            return new DecisionBlock(this);
        }

        /// <summary>
        /// For each term, adds two entries to each inside list. For example, terms A (And) and B
        /// give inside operands [A tag, "", B tag, ""], inside operators ["", "A condition And",
        /// "", "B condition"], and outside entries [A id + condition, "And", B id + condition].
        /// </summary>
        public override void UpdateBlockText()
        {
            _InsideBlockOperandList.Clear();
            _InsideBlockOperatorList.Clear();
            _OutsideBlockDiList.Clear();
            // An empty expression leaves all three lists cleared.
            if (Expression.IsEmpty()) return;

            for (int index = 0; index < Expression.DecisionItems.Length; index++)
            {
                DecisionItem DecisionItem = Expression.DecisionItems[index];
                // Stops at the first unused term, so no term after it is shown.
                if (DecisionItem.Operand.DiType == DITypes.None) return;

                _InsideBlockOperandList.Add(DecisionItem.Operand.TagName);
                _InsideBlockOperatorList.Add(String.Empty);

                // The builder starts as the condition text. It gains the operator only when a used
                // term follows it.
                StringBuilder SB = new StringBuilder(DecisionItem.ConditionDisplayText);
                _OutsideBlockDiList.Add(DecisionItem.Operand.Logical_ID + " " + SB);
                // The operator is shown only between two used terms, never after the last one.
                if (index < Expression.DecisionItems.Length - 1 &&
                    Expression.DecisionItems[index + 1].Operand.DiType != DITypes.None)
                {
                    _OutsideBlockDiList.Add(DecisionItem.OperatorDisplayText);
                    SB.Append(" ");
                    SB.Append(DecisionItem.OperatorDisplayText);
                }

                _InsideBlockOperandList.Add(String.Empty);
                _InsideBlockOperatorList.Add(SB.ToString());
            }
        }

        /// <summary>
        /// Entries are removed before the empty check, so a block that has been emptied keeps no
        /// stale cross-references.
        /// </summary>
        public override void UpdateXRef()
        {
            // Remove all entries in the Xref that reference this block.
            FlowChart.Project.XRef.RemoveBlockXRefItems(this);
            if (Expression.IsEmpty()) return;
            // Skips deleted operands and unused terms. Each remaining term adds one entry that
            // carries its condition text.
            foreach (DecisionItem DecisionItem in Expression.DecisionItems)
                if (!(DecisionItem.Operand.IsDeleted || DecisionItem.Operand.DiType == DITypes.None))
                {
                    DataItem Item = GetDataItem(DecisionItem.Operand);
                    FlowChart.Project.XRef.AddBlockXRefItem(Item, this, FlowChart.DAL_ID
                        , String.Format(FlowChart_Resources.XRef_DecisionAction, DecisionItem.ConditionDisplayText));
                }
        }

        public override void ImportDataItems(Project sourceProject, Boolean importTagNames, ErrorList importMessage)
        {
            foreach (DecisionItem item in Expression.DecisionItems)
                ImportDataItem(sourceProject, importTagNames, item.Operand, importMessage);
            // Rebuilds the string form after import so that it matches the operands that were
            // imported.
            ExpressionStr = Expression.ExpressionToString();
        }

        /// <summary>
        /// The first pass only checks the terms. A deleted operand stops compiling before the base
        /// header is written, while a transition condition on a base that does not support it only
        /// adds a warning.
        /// </summary>
        public override bool Compile(EasyTracBlockInfo easyTracBlockInfo)
        {
            Int32 BlockStart;
            foreach (DecisionItem DecisionItem in Expression.DecisionItems)
            {
                if (DecisionItem.Operand.IsDeleted)
                {
                    FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg
                        , CompileMessageTable.MsgLevels.Error
                        , FlowChart_Resources.CompileError_DeletedDataItemInBlock
                        , this);
                    return false;
                }

                if (DecisionItem.IsTransitionCondition())
                    if (!FlowChart.Project.Configuration.BaseAllowsTransitionsEx)
                    {
                        FlowChart.AdjustBlockMessage(CompileMessageTable.MsgTypes.FlowblockMsg
                            , CompileMessageTable.MsgLevels.Warning
                            , FlowChart_Resources.CompileWarning_TransitionsNotSupported
                            , this);
                    }
            }

            // Records where this block's bytes begin, so FinishCompile can work from that
            // position.
            BlockStart = FlowChart.CompiledOutput.Count;
            base.Compile(easyTracBlockInfo);
            // Each used term writes two bytes: an opcode and an index. Unused terms write nothing.
            foreach (DecisionItem DecisionItem in Expression.DecisionItems)
            {
                if (DecisionItem.Operand.DiType == DITypes.None)
                {
                    continue;
                }

                // Bit 0x40 marks an And operator. An Or operator leaves it clear. The opcode
                // always has bit 0x80 set.
                byte OP = DecisionItem.Operator == DecisionItem.OpTypes.And ? (byte)0x40 : (byte)0x00;
                byte TC = Cmplr.TestConditionToToken[DecisionItem.Condition];
                byte DI = Cmplr.DiTypeToToken[DecisionItem.Operand.DiType];

                // Special handling for index greater than 255 on a CR bit
                if (DecisionItem.Operand.DiType == DITypes.CRBit &&
                    DecisionItem.Operand.LogicalIndex > 255)
                {
                    // CR bits with an index above 255 take the indexed-bit token. Only the low
                    // byte of the index is written, so index 300 is written as 44, and UnCompile
                    // adds 256 to get 300 back.
                    DI = Cmplr.DiTypeToToken[DITypes.CRIndexedBit];
                }

                // Determine the binary code and append to the compiled output
                byte OutB = (byte) (0x80 | OP | TC | DI);
                // Flash timer bits are written with Cmplr.DIFKeyOffset added to the index.
                // UnCompile relies on this to tell them apart from a local variable.
                FlowChart.CompiledOutput.Add(OutB);

                // Determine the index and append to the compiled output
                if (DecisionItem.Operand.DiType == DITypes.FlashTimerBit)
                    FlowChart.CompiledOutput.Add((byte)(DecisionItem.Operand.LogicalIndex + Cmplr.DIFKeyOffset));
                else
                    FlowChart.CompiledOutput.Add((byte)(DecisionItem.Operand.LogicalIndex & 0xFF));
            }
            // FinishCompile's result is the result of the whole compile.
            return base.FinishCompile(BlockStart);
        }

        /// <summary>
        /// Rebuilds the expression from uploaded bytes. The first term is always read, and a second
        /// term is read only when blockLength exceeds 6.
        /// </summary>
        public override bool UnCompile(CompileBuffer uploadBuffer, int blockLength, byte[] destinations)
        {
            // Replaces any existing expression, so terms from before the upload do not survive.
            Expression = new DecisionExpression(this);
            DecisionItem Term = Expression.DecisionItems[0];

            // Bits 3 to 5 of the opcode, plus one, give the condition. Bits 0 to 2 give the
            // operand type token. The next byte is the index.
            Byte b = uploadBuffer.GetByte();
            Term.Condition = (DecisionItem.TestCondition)(((b >> 3) & 0x7) + 1);
            Term.Operand.DiType = Cmplr.TokenToDiType[b & 0x7];
            Term.Operand.LogicalIndex = uploadBuffer.GetByte();

            // Determine if TimeFlashBit operand
            if ((Term.Operand.DiType == DITypes.LocalVar) &&
                !(Term.Operand.LogicalIndex < Cmplr.DIFKeyOffset))
            {
                // A local variable index at or above Cmplr.DIFKeyOffset is read back as a flash
                // timer bit with the offset removed, reversing what Compile adds.
                Term.Operand.DiType = DITypes.FlashTimerBit;
                Term.Operand.LogicalIndex -= Cmplr.DIFKeyOffset;
            }

            // Determine if CRIndexedBit operand
            if (Term.Operand.DiType == DITypes.CRIndexedBit)
            {
                // Reverses the low-byte split from Compile by moving the index back into the
                // 256-and-up range.
                Term.Operand.DiType = DITypes.CRBit;
                Term.Operand.LogicalIndex += 256;
            }

            // Throws if the decoded type and index match no data item in the project.
            DataItem dataItem = GetDataItem(Term.Operand);
            if (dataItem == null)
                throw new Exception("CompareBlock.UnCompile: Invalid first operand index!");

            // The subtype is taken from the project's data item, since the uploaded bytes do not
            // hold it.
            Term.Operand.DiSubType = dataItem.SubType;
            // For flow timer bits, the four Enable conditions set TCField to Done, and every other
            // condition sets it to None.
            if (Term.Operand.DiType == DITypes.FlowTimerBit)
            {
                // Convert Has .. back to Is ...
                switch (Term.Condition)
                {
                    case DecisionItem.TestCondition.EnableFALLING:
                    case DecisionItem.TestCondition.EnableON:
                    case DecisionItem.TestCondition.EnableOFF:
                    case DecisionItem.TestCondition.EnableRISING: // 'AT_TIME' is a transition test that becomes 'STARTED'. Convert back to 'AT_TIME'
                        Term.Operand.TCField = TCFields.Done;
                        break;
                    default:
                        Term.Operand.TCField = TCFields.None;
                        break;
                }
            }
            // With only one term, the first term's Operator is left at the value the new
            // expression gave it.
            if (blockLength > 6)
            {
                // Must run before b is overwritten, because the operator bit belongs to the first
                // term's opcode.
                Term.Operator = ((b & 0x40) == 0x40) ? DecisionItem.OpTypes.And : DecisionItem.OpTypes.Or;

                // The second term is decoded with the same steps and the same checks as the first.
                Term = Expression.DecisionItems[1];
                b = uploadBuffer.GetByte();

                Term.Condition = (DecisionItem.TestCondition)(((b >> 3) & 0x7) + 1);
                Term.Operand.DiType = Cmplr.TokenToDiType[b & 0x7];
                Term.Operand.LogicalIndex = uploadBuffer.GetByte();

                // Determine if TimeFlashBit operand
                if ((Term.Operand.DiType == DITypes.LocalVar) &&
                    !(Term.Operand.LogicalIndex < Cmplr.DIFKeyOffset))
                {
                    Term.Operand.DiType = DITypes.FlashTimerBit;
                    Term.Operand.LogicalIndex -= Cmplr.DIFKeyOffset;
                }

                // Determine if CRIndexedBit operand
                if (Term.Operand.DiType == DITypes.CRIndexedBit)
                {
                    Term.Operand.DiType = DITypes.CRBit;
                    Term.Operand.LogicalIndex += 256;
                }

                dataItem = GetDataItem(Term.Operand);
                if (dataItem == null)
                    throw new Exception("CompareBlock.UnCompile: Invalid second operand index!");

                Term.Operand.DiSubType = dataItem.SubType;
            }
            // The rest of the block is read by FinishUnCompile, which also gives this method its
            // result.
            return base.FinishUnCompile(uploadBuffer, blockLength, destinations);
        }

        /// <summary>
        /// Only the first two terms are tested. The result depends on the first term's Operator and
        /// on whether the second term is used.
        /// </summary>
        public override bool Evaluate(NanoSimulator simulator)
        {
            DecisionItem DecisionItem1 = Expression.DecisionItems[0];
            DecisionItem DecisionItem2 = Expression.DecisionItems[1];
            // With no second term, the first term alone decides the result, and its Operator is
            // ignored.
            if (DecisionItem2.Operand.DiType == DITypes.None)
            {
                return simulator.DIList[DecisionItem1.Operand.DiType].TestBit(DecisionItem1.Operand.LogicalIndex
                    , DecisionItem1.Condition);
            }
            else
            {
                // The `&&` and `||` operators short-circuit, so the second term's bit is not
                // tested when the first term already decides the result.
                if (DecisionItem1.Operator == DecisionItem.OpTypes.And)
                    return simulator.DIList[DecisionItem1.Operand.DiType].TestBit(DecisionItem1.Operand.LogicalIndex
                        , DecisionItem1.Condition)
                        && simulator.DIList[DecisionItem2.Operand.DiType].TestBit(DecisionItem2.Operand.LogicalIndex
                        , DecisionItem2.Condition);
                else
                    return simulator.DIList[DecisionItem1.Operand.DiType].TestBit(DecisionItem1.Operand.LogicalIndex
                        , DecisionItem1.Condition)
                        || simulator.DIList[DecisionItem2.Operand.DiType].TestBit(DecisionItem2.Operand.LogicalIndex
                        , DecisionItem2.Condition);
            }
        }
    }
#endregion
}
