using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using AppUtilities;

namespace BusinessObjects
{
    /// <summary>
    /// One chart of the project: a logic flowchart, a ladder chart or an object chart (action,
    /// test or task). It holds the model only: the blocks, the drawn connectors, the notes and,
    /// for ladder charts, the rungs. It is read from and written to the project's DataSet
    /// (Project.ProjectDS) and compiles to one chart record of the project image.
    /// </summary>
    /// <remarks>
    /// Blocks are kept sorted by Number, and the numbers run 0..Count-1 without gaps, with the
    /// entry block (Enable for logic charts, Begin for object charts) as block 0. The simulator,
    /// the EasyTrac map and the compiler index by block number, so every change of the list goes
    /// through AddBlock and DeleteBlock, which keep that order.
    /// </remarks>
    public partial class FlowChart : IDisposable
    {
        // ---------------- Private data ----------------

        private static uint NextOID = 1;

        private Project _Project;
        private uint _OID;
        private long _DalID;
        private string _Name;
        private ChartTypes _Type;
        private int _ExecutionOrder;
        private int _ExecutionID;
        private int _Version;
        private DateTime _CreateDate;
        private DateTime _LastEditDate;
        private DateTime _LastCompileDate;
        private string _Zoom;
        private bool _AutoRouteOnOpen;
        private int _NumberOfCols;
        private int _OriginalRowCount;
        private int _OriginalColCount;

        private bool _ChangesMade;
        private bool _ChangedDuringOpen;
        private bool _DoneThisCompile;

        private List<BlockBase> _Blocks;
        private SortedList<int, Note> _Notes;
        private SortedList<int, List<ConnectorPoint>> _Connectors;
        private List<Rung> _Rungs;

        /// <summary>Last temporary block ID handed out; they count down from -1.</summary>
        private long _LastTempBlockID;

        /// <summary>Parameters of an object chart read by LoadParams, before its blocks are loaded.</summary>
        private List<ExpressionOperand> _Parameters;

        /// <summary>The chart this one was copied from by MakeTempCopy, or null.</summary>
        private FlowChart _OriginalChart;

        private CompileBuffer _CompiledOutput;
        private bool[] _StartExecutionIDs;


        // ---------------- Constructors ----------------

        private void CommonCtor(Project project, string name, ChartTypes type)
        {
            _OID = NextOID++;
            _Project = project;
            _Name = name;
            _Type = type;
            _Blocks = new List<BlockBase>();
            _Notes = new SortedList<int, Note>();
            _Connectors = new SortedList<int, List<ConnectorPoint>>();
            _Rungs = new List<Rung>();
            _Parameters = new List<ExpressionOperand>();
            _CompiledOutput = new CompileBuffer();
            _StartExecutionIDs = new bool[0];
        }

        /// <summary>
        /// Makes an empty chart. It touches neither the project nor its DataSet (project may be
        /// null for a chart that is only parsed from an upload image); New gives it its row.
        /// </summary>
        public FlowChart(string name, ChartTypes type, Project project)
        {
            CommonCtor(project, name, type);
            _DalID = 0;
            _ExecutionOrder = -1;
            _ExecutionID = -1;
            _Version = 1;
            _CreateDate = DateTime.Now;
            _LastEditDate = _CreateDate;
            _LastCompileDate = _CreateDate;
            _Zoom = FlowChart_Resources.FlowChart_DefaultZoom;
            _AutoRouteOnOpen = false;
        }

        /// <summary>
        /// Makes the chart of one FlowChart row; the arguments are the row's columns. The blocks
        /// are read later by Load.
        /// </summary>
        public FlowChart(Project project, long id, string name, ChartTypes type, int executionOrder, int executionID,
                         int version, DateTime createDate, DateTime lastEditDate, DateTime lastCompileDate,
                         string zoomFactor, bool autoRouteOnOpen)
        {
            CommonCtor(project, name, type);
            _DalID = id;
            _ExecutionOrder = executionOrder;
            _ExecutionID = executionID;
            _Version = version;
            _CreateDate = createDate;
            _LastEditDate = lastEditDate;
            _LastCompileDate = lastCompileDate;
            _Zoom = zoomFactor;
            _AutoRouteOnOpen = autoRouteOnOpen;
        }


        // ---------------- Identity and header ----------------

        /// <summary>Chart name, unique in the project.</summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                if (value != _Name)
                    _ChangesMade = true;
                _Name = value;
            }
        }

        public ChartTypes Type
        {
            get { return _Type; }
        }

        /// <summary>Owning project; null only for charts parsed from an upload image.</summary>
        public Project Project
        {
            get { return _Project; }
        }

        /// <summary>ID of the chart's FlowChart row.</summary>
        public long DAL_ID
        {
            get { return _DalID; }
            set { _DalID = value; }
        }

        /// <summary>
        /// Position of a logic chart in the scan order (0..n-1); -1 for object charts.
        /// </summary>
        public int ExecutionOrder
        {
            get { return _ExecutionOrder; }
            set
            {
                if (value != _ExecutionOrder)
                    _ChangesMade = true;
                _ExecutionOrder = value;
            }
        }

        /// <summary>Logic or object ID of the chart, compiled into its header and Return blocks.</summary>
        public int ExecutionID
        {
            get { return _ExecutionID; }
        }

        public void SetExecutionID(short id)
        {
            if (id != _ExecutionID)
                _ChangesMade = true;
            _ExecutionID = id;
        }

        /// <summary>Zoom level key of the editor, such as the "100%" text.</summary>
        public string Zoom
        {
            get { return _Zoom; }
            set
            {
                if (value != _Zoom)
                    _ChangesMade = true;
                _Zoom = value;
            }
        }

        /// <summary>
        /// True for charts without stored connectors (uploads, older files); the editor routes
        /// them once when opened and then clears the flag.
        /// </summary>
        public bool AutoRouteOnOpen
        {
            get { return _AutoRouteOnOpen; }
            set
            {
                if (value != _AutoRouteOnOpen)
                    _ChangesMade = true;
                _AutoRouteOnOpen = value;
            }
        }

        public DateTime LastEditDate
        {
            get { return _LastEditDate; }
            set { _LastEditDate = value; }
        }

        /// <summary>Project-unique object id; 0 is invalid.</summary>
        public uint OID
        {
            get { return _OID; }
        }

        public bool IsLogicChart
        {
            get { return IsLogicType(_Type); }
        }

        public bool IsObjectChart
        {
            get { return !IsLogicChart; }
        }

        public override string ToString()
        {
            return string.Format("'{0}' ({1}, Order={2}, ID={3})", _Name, _Type, _ExecutionOrder, _ExecutionID);
        }


        // ---------------- State ----------------

        /// <summary>
        /// True when the chart differs from its DataSet rows: set by the chart's own edits, and
        /// also true while any block or note has changes. Setting it false clears the blocks and
        /// notes too.
        /// </summary>
        public bool ChangesMade
        {
            get
            {
                if (_ChangesMade || _ChangedDuringOpen)
                    return true;
                foreach (BlockBase block in _Blocks)
                    if (block.ChangesMade)
                        return true;
                foreach (Note note in _Notes.Values)
                    if (note.ChangesMade)
                        return true;
                return false;
            }
            set
            {
                _ChangesMade = value;
                if (!value)
                {
                    _ChangedDuringOpen = false;
                    foreach (BlockBase block in _Blocks)
                        block.ChangesMade = false;
                    foreach (Note note in _Notes.Values)
                        note.ChangesMade = false;
                }
            }
        }

        /// <summary>Opening found and repaired broken connectors; the chart then needs saving.</summary>
        public bool ChangedDuringOpen
        {
            get { return _ChangedDuringOpen; }
            set { _ChangedDuringOpen = value; }
        }

        /// <summary>Set by the project on object charts during CompileAll.</summary>
        public bool DoneThisCompile
        {
            get { return _DoneThisCompile; }
            set { _DoneThisCompile = value; }
        }


        // ---------------- Contents ----------------

        /// <summary>The blocks, sorted by Number (0..Count-1, entry block first).</summary>
        public List<BlockBase> Blocks
        {
            get { return _Blocks; }
        }

        public int BlockCount
        {
            get { return _Blocks.Count; }
        }

        /// <summary>The notes by Note.ID. A deleted note stays in the list with Deleted set.</summary>
        public SortedList<int, Note> Notes
        {
            get { return _Notes; }
        }

        /// <summary>The drawn connectors, keyed 0..n-1, each an ordered list of corner points.</summary>
        public SortedList<int, List<ConnectorPoint>> Connectors
        {
            get { return _Connectors; }
        }

        /// <summary>Output of the last Compile.</summary>
        public CompileBuffer CompiledOutput
        {
            get { return _CompiledOutput; }
        }

        /// <summary>
        /// Indexed by task execution ID: true when some ExStart or ExRestart block of the project
        /// starts that task. Filled by Compile before the blocks are compiled.
        /// </summary>
        public bool[] StartExecutionIDs
        {
            get { return _StartExecutionIDs; }
        }

        /// <summary>
        /// The parameters of an object chart: those of its Begin block, or, before the blocks are
        /// loaded, those read by LoadParams.
        /// </summary>
        internal List<ExpressionOperand> Parameters
        {
            get
            {
                BeginBlock begin = (_Blocks.Count > 0) ? _Blocks[0] as BeginBlock : null;
                if (begin != null)
                    return begin.Expression.Parameters;
                return _Parameters;
            }
        }

        /// <summary>Highest row used by blocks, notes and connectors when the chart was loaded.</summary>
        public int OriginalRowCount
        {
            get { return _OriginalRowCount; }
            set { _OriginalRowCount = value; }
        }

        /// <summary>Highest column used when the chart was loaded (at least the stored column count - 1).</summary>
        public int OriginalColCount
        {
            get { return _OriginalColCount; }
        }

        /// <summary>Column count of the editor, stored with the chart.</summary>
        public int NumberOfCols
        {
            get { return _NumberOfCols; }
            set
            {
                if (value != _NumberOfCols)
                    _ChangesMade = true;
                _NumberOfCols = value;
            }
        }


        // ---------------- Block lookup and editing ----------------

        private static bool IsEntryBlock(BlockBase block)
        {
            return block.Type == BlockTypes.Enable || block.Type == BlockTypes.Begin;
        }

        /// <summary>Gives every block its position as Number.</summary>
        private void RenumberBlocks()
        {
            for (int i = 0; i < _Blocks.Count; i++)
                _Blocks[i].Number = i;
        }

        /// <summary>
        /// Adds a block to the chart. A new block (newBlock true) gets the next number. Otherwise
        /// (undo, import, copies) the block keeps its number and the blocks from that number on
        /// move up one; a number out of range, or 0 for a block that is not an entry block while
        /// the chart has its entry block, is taken as new.
        /// </summary>
        public void AddBlock(BlockBase block, bool newBlock)
        {
            block.FlowChart = this;
            int position = block.Number;
            if (newBlock || position < 0 || position > _Blocks.Count ||
                (position == 0 && _Blocks.Count > 0 && !IsEntryBlock(block)))
                position = _Blocks.Count;
            _Blocks.Insert(position, block);
            RenumberBlocks();
            _ChangesMade = true;
        }

        /// <summary>
        /// Removes a block: it is marked Deleted, leaves the list and its rung, the blocks after it
        /// move down one number, and its cross references are removed. Save deletes its row.
        /// </summary>
        public void DeleteBlock(BlockBase block)
        {
            block.Deleted = true;
            if (block.Rung != null)
                block.Rung.DeleteBlock(block);
            _Blocks.Remove(block);
            RenumberBlocks();
            _Project.XRef.RemoveBlockXRefItems(block);
            _Project.XRef.RemoveObjectXRefItem(block);
            _ChangesMade = true;
        }

        /// <summary>The block whose (root) address is address, else null. RungEnd blocks are not cells.</summary>
        public BlockBase BlockReferenceForAddress(BlockAddress address)
        {
            foreach (BlockBase block in _Blocks)
                if (block.Address == address && block.Type != BlockTypes.RungEnd)
                    return block;
            return null;
        }

        public BlockBase BlockReferenceForAddress(int row, int col)
        {
            return BlockReferenceForAddress(new BlockAddress(row, col));
        }

        public BlockBase BlockReferenceForDalID(long dalID)
        {
            foreach (BlockBase block in _Blocks)
                if (block.DAL_ID == dalID)
                    return block;
            return null;
        }

        public BlockBase BlockReferenceForNumber(int number)
        {
            foreach (BlockBase block in _Blocks)
                if (block.Number == number)
                    return block;
            return null;
        }

        /// <summary>
        /// A unique temporary DAL ID for a block that has no row yet. They count down from -1, so
        /// they never clash with row IDs; Save replaces them.
        /// </summary>
        public long NextTempBlockID()
        {
            do
            {
                _LastTempBlockID--;
            } while (BlockReferenceForDalID(_LastTempBlockID) != null);
            return _LastTempBlockID;
        }

        /// <summary>The next free note ID. Deleted notes keep their keys, so it is one above the highest key.</summary>
        public int NextNoteID()
        {
            return (_Notes.Count == 0) ? 0 : _Notes.Keys[_Notes.Count - 1] + 1;
        }

        /// <summary>Marks a note deleted; it keeps its key so undo can put it back.</summary>
        public void DeleteNote(int noteID)
        {
            _Notes[noteID].Deleted = true;
            _ChangesMade = true;
        }

        public void RemoveConnector(int key)
        {
            _Connectors.Remove(key);
            _ChangesMade = true;
        }


        // ---------------- Rungs (ladder charts) ----------------

        /// <summary>The rung holding row, else null.</summary>
        public Rung GetRung(int row)
        {
            foreach (Rung rung in _Rungs)
                if (rung.FirstRow <= row && row <= rung.LastRow)
                    return rung;
            return null;
        }

        /// <summary>The rung with the highest rows, or null.</summary>
        public Rung LastRung
        {
            get { return (_Rungs.Count == 0) ? null : _Rungs[_Rungs.Count - 1]; }
        }

        /// <summary>The RungEnd block at address, else null.</summary>
        public BlockBase FindRungEnd(BlockAddress address)
        {
            foreach (BlockBase block in _Blocks)
                if (block.Type == BlockTypes.RungEnd && block.Address == address)
                    return block;
            return null;
        }

        /// <summary>
        /// Builds the rungs of a ladder chart from its RungEnd blocks: each rung runs from the row
        /// after the previous rung end down to the row of its own rung end.
        /// </summary>
        private void BuildRungs()
        {
            _Rungs.Clear();
            if (_Type != ChartTypes.LadderChart)
                return;
            List<BlockBase> rungEnds = _Blocks.FindAll(b => b.Type == BlockTypes.RungEnd);
            rungEnds.Sort(BlockBase.CompareByAddress);
            int firstRow = 0;
            foreach (BlockBase rungEnd in rungEnds)
            {
                _Rungs.Add(new Rung(firstRow, rungEnd.Row, (RungEndBlock)rungEnd));
                firstRow = rungEnd.Row + 1;
            }
            foreach (BlockBase block in _Blocks)
            {
                if (block.Type == BlockTypes.RungEnd)
                    continue;
                Rung rung = GetRung(block.Row);
                if (rung != null)
                    rung.AddBlock(block);
            }
        }


        // ---------------- Block factory ----------------

        /// <summary>
        /// A new block of the given type, or null for a type that has no block class.
        /// </summary>
        internal BlockBase CreateBlock(BlockTypes type)
        {
            switch (type)
            {
                case BlockTypes.Enable:
                    return new EnableBlock(this);
                case BlockTypes.Begin:
                    return new BeginBlock(this);
                case BlockTypes.Return:
                    return new ReturnBlock(this);
                case BlockTypes.Math:
                    return new MathBlock(this);
                case BlockTypes.Move:
                    return new MoveBlock(this);
                case BlockTypes.Compare:
                    return new CompareBlock(this);
                case BlockTypes.Decision:
                    return new DecisionBlock(this);
                case BlockTypes.Control:
                    return new ControlBlock(this);
                case BlockTypes.Message:
                    return new MessageBlock(this);
                case BlockTypes.Wait:
                    return new WaitBlock(this);
                case BlockTypes.NoOp:
                    return new NoOpBlock(this);
                case BlockTypes.RungEnd:
                    return new RungEndBlock(this);
                case BlockTypes.ExAction:
                    return new ExActionBlock(this);
                case BlockTypes.ExStart:
                case BlockTypes.TaskStart:
                    return new ExStartBlock(this);
                case BlockTypes.ExRestart:
                case BlockTypes.TaskRestart:
                    return new ExRestartBlock(this);
                case BlockTypes.ExTest:
                case BlockTypes.TaskTest:
                    return new ExTestBlock(this);
                case BlockTypes.ExStop:
                    return new ExStopBlock(this);
                case BlockTypes.ExAbort:
                    return new ExAbortBlock(this);
                default:
                    return null;
            }
        }


        // ---------------- Cross reference, block text, data items ----------------

        /// <summary>Every block re-enters its own cross references.</summary>
        public void UpdateXRef()
        {
            foreach (BlockBase block in _Blocks)
                block.UpdateXRef();
        }

        /// <summary>Drops all cross references of this chart and enters them again.</summary>
        public void RegenerateXRef()
        {
            _Project.XRef.RemoveChartXRefItems(this);
            _Project.XRef.RemoveObjectXRefItems(this);
            UpdateXRef();
        }

        /// <summary>Parses every block's expression again and rebuilds its text.</summary>
        public void RegenerateBlockText()
        {
            foreach (BlockBase block in _Blocks)
            {
                block.StringToExpression();
                block.UpdateBlockText();
            }
        }

        /// <summary>
        /// After all charts are loaded: parses the expressions again (object references can now be
        /// resolved), rebuilds the block text and cross references and finds the blocks that have
        /// an incoming connection. The changes flags stay as they are.
        /// </summary>
        public void UpdateBlockInfo()
        {
            foreach (BlockBase block in _Blocks)
            {
                block.StringToExpression();
                block.UpdateBlockText();
                block.UpdateXRef();
            }
            UpdateIncomingConnections();
        }

        /// <summary>Sets HasIncommingConnection on every block that another block connects to.</summary>
        private void UpdateIncomingConnections()
        {
            foreach (BlockBase block in _Blocks)
                block.HasIncommingConnection = false;
            foreach (BlockBase block in _Blocks)
                foreach (Connection connection in block.Connections)
                    if (connection.DestBlock != null)
                        connection.DestBlock.HasIncommingConnection = true;
        }

        public void OffsetDataItems(DataItemOffsetObject dioo)
        {
            foreach (BlockBase block in _Blocks)
                block.OffsetDataItems(dioo);
            _ChangesMade = true;
        }

        /// <summary>Maps the parameters of a task copy to the operands of its caller; null does nothing.</summary>
        public void ReMapDataItems(List<ParamMapping> map)
        {
            if (map == null)
                return;
            foreach (ParamMapping mapping in map)
                foreach (BlockBase block in _Blocks)
                    block.ReMapDataItems(mapping);
        }

        /// <summary>
        /// Appends every object chart this chart calls, and the ones those call, each once.
        /// </summary>
        public void AddObjectsToList(List<FlowChart> output)
        {
            foreach (BlockBase block in _Blocks)
            {
                ExObjectExpression objectExpression = block.ExpressionObj as ExObjectExpression;
                if (objectExpression == null)
                    continue;
                FlowChart objectChart = objectExpression.ObjectChart;
                if (objectChart != null && !output.Contains(objectChart))
                {
                    output.Add(objectChart);
                    objectChart.AddObjectsToList(output);
                }
            }
        }

        /// <summary>
        /// Rewrites the expressions of the blocks that call objectChart so that they name newName.
        /// Called on the source project's charts before the object is renamed for import.
        /// </summary>
        public void RenameObjectForImport(FlowChart objectChart, string newName)
        {
            foreach (BlockBase block in _Blocks)
            {
                ExObjectExpression objectExpression = block.ExpressionObj as ExObjectExpression;
                if (objectExpression == null || objectExpression.ObjectChart != objectChart)
                    continue;
                objectExpression.ObjectChartName = newName;
                block.ExpressionStr = objectExpression.ExpressionToString();
            }
        }


        // ---------------- Statics ----------------

        /// <summary>True for the logic chart types (flowchart, subchart, ladder chart).</summary>
        public static bool IsLogicType(ChartTypes type)
        {
            return type == ChartTypes.Flowchart || type == ChartTypes.Subchart || type == ChartTypes.LadderChart;
        }

        public static int CompareByExecutionID(FlowChart chart1, FlowChart chart2)
        {
            if (chart1 == null)
            {
                if (chart2 == null)
                    return 0;
                else
                    return -1;
            }
            else if (chart2 == null)
            {
                return 1;
            }
            return chart1.ExecutionID.CompareTo(chart2.ExecutionID);
        }

        public static int CompareByName(FlowChart chart1, FlowChart chart2)
        {
            if (chart1 == null)
            {
                if (chart2 == null)
                    return 0;
                else
                    return -1;
            }
            else if (chart2 == null)
            {
                return 1;
            }
            return string.Compare(chart1.Name, chart2.Name, StringComparison.OrdinalIgnoreCase);
        }


        // ---------------- IDisposable ----------------

        public void Dispose()
        {
            foreach (BlockBase block in _Blocks)
                block.Dispose();
            foreach (Note note in _Notes.Values)
                if (note.Font != null)
                    note.Font.Dispose();
        }
    }
}
