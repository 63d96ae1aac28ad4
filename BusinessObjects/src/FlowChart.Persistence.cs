using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using AppUtilities;
using DataAccessLayer;

namespace BusinessObjects
{
    /// <summary>
    /// FlowChart persistence. A chart is one FlowChart row of Project.ProjectDS; its blocks are
    /// Block rows (FlowChart_ID), their connections Connection rows (Block_ID, Dest_Block_ID),
    /// its drawn connectors Connector rows with their Point rows (Sequence orders the corners),
    /// and its notes FlowChart_Notes rows. Writing the file is the project's job (Project.Save).
    /// </summary>
    public partial class FlowChart
    {
        // ---------------- New ----------------

        /// <summary>
        /// Makes the chart empty, leaving ExecutionOrder and ExecutionID as they are. In a project
        /// the chart gets its FlowChart row (and so its DAL_ID). With addInitialLogic the start
        /// blocks are created as the editor does for a new chart: an Enable block for a logic
        /// chart; a Begin block and a Return block for an action or task object; a Begin block and
        /// Return Yes / Return No blocks for a test object.
        /// </summary>
        public void New(bool addInitialLogic)
        {
            _Blocks.Clear();
            _Rungs.Clear();
            _Notes.Clear();
            _Connectors.Clear();
            _Parameters = new List<ExpressionOperand>();

            if (_Project != null)
            {
                ProjectDataSet ds = _Project.ProjectDS;
                ProjectDataSet.FlowChartRow chartRow = ds.FlowChart.NewFlowChartRow();
                chartRow.Project_ID = (long)ds.Project.Rows[0]["ID"];
                WriteChartRow(chartRow);
                ds.FlowChart.Rows.Add(chartRow);
                _DalID = chartRow.ID;
            }

            if (addInitialLogic)
            {
                if (IsLogicChart)
                {
                    EnableBlock enableBlock = new EnableBlock(this);
                    AddInitialBlock(enableBlock, 0, 0);
                }
                else
                {
                    BeginBlock beginBlock = new BeginBlock(this);
                    AddInitialBlock(beginBlock, 0, 0);
                    if (_Type == ChartTypes.TestObj)
                    {
                        AddInitialReturn(ConnectionTypes.Success, 3, 0);
                        AddInitialReturn(ConnectionTypes.Fail, 3, 1);
                    }
                    else
                    {
                        AddInitialReturn(ConnectionTypes.Aux, 3, 0);
                    }
                }
            }
            _ChangesMade = true;
        }

        private void AddInitialBlock(BlockBase block, int row, int col)
        {
            block.Row = row;
            block.Col = col;
            block.DAL_ID = NextTempBlockID();
            AddBlock(block, true);
        }

        private void AddInitialReturn(ConnectionTypes exitType, int row, int col)
        {
            ReturnBlock returnBlock = new ReturnBlock(this);
            returnBlock.Expression.ExitType = exitType;
            returnBlock.ExpressionStr = returnBlock.Expression.ExpressionToString();
            returnBlock.UpdateBlockText();
            AddInitialBlock(returnBlock, row, col);
        }


        // ---------------- Load ----------------

        /// <summary>
        /// Reads the parameter list of an object chart from the expression of its Begin block row.
        /// The project runs this for every object chart before any chart is loaded, because the
        /// calling blocks of other charts build their parameter mapping while they are parsed.
        /// </summary>
        public void LoadParams(ProjectDataSet ds)
        {
            _Parameters = new List<ExpressionOperand>();
            ProjectDataSet.BlockRow[] beginRows = (ProjectDataSet.BlockRow[])ds.Block.Select(
                string.Format("FlowChart_ID={0} AND BlockType_ID={1}", _DalID, (int)BlockTypes.Begin));
            if (beginRows.Length == 0)
                return;
            BeginBlock beginBlock = new BeginBlock(this);
            beginBlock.ExpressionStr = beginRows[0].Expression;
            _Parameters = beginBlock.Expression.Parameters;
        }

        /// <summary>
        /// Builds the chart from the rows of its DAL_ID: the blocks (in Number order), their
        /// connections, the connectors and the notes, and for a ladder chart the rungs. The block
        /// numbers are made contiguous if they are not. The cross reference is left to
        /// UpdateBlockInfo, which the project runs once every chart is loaded.
        /// </summary>
        public void Load(ProjectDataSet ds)
        {
            _Blocks.Clear();
            _Rungs.Clear();
            _Notes.Clear();
            _Connectors.Clear();

            ProjectDataSet.FlowChartRow chartRow = ds.FlowChart.FindByID(_DalID);
            _NumberOfCols = chartRow.Number_Of_Cols;

            // Pass 1: the blocks.
            ProjectDataSet.BlockRow[] blockRows = (ProjectDataSet.BlockRow[])ds.Block.Select("FlowChart_ID=" + _DalID, "Number");
            foreach (ProjectDataSet.BlockRow blockRow in blockRows)
            {
                BlockBase block = CreateBlock((BlockTypes)blockRow.BlockType_ID);
                if (block == null)
                    throw new Exception(string.Format("FlowChart.Load: Block ID={0} of chart '{1}' has block type {2}, which has no block class.",
                        blockRow.ID, _Name, blockRow.BlockType_ID));
                block.DAL_ID = blockRow.ID;
                block.Number = blockRow.Number;
                block.Row = blockRow.Row;
                block.Col = blockRow.Col;
                block.Height = blockRow.Height;
                block.Comments = blockRow.Comments;
                block.Title = blockRow.Title;
                block.GUID = blockRow.GUID;
                block.Misc_Storage = blockRow.Misc_Storage;
                block.ExpressionStr = blockRow.Expression;
                _Blocks.Add(block);
            }

            // Pass 2: the connections, now that every destination block exists.
            foreach (BlockBase block in _Blocks)
            {
                foreach (ProjectDataSet.ConnectionRow connectionRow in (ProjectDataSet.ConnectionRow[])ds.Connection.Select("Block_ID=" + block.DAL_ID))
                {
                    Connection connection = block.Connections.FindConnection((ConnectionTypes)connectionRow.ConnectionType_ID);
                    if (connection == null)
                        continue;
                    connection.DestBlock = (connectionRow.Dest_Block_ID > 0) ? BlockReferenceForDalID(connectionRow.Dest_Block_ID) : null;
                    connection.SourceAnchor = (Anchors)connectionRow.Source_Anchor;
                    connection.DestAnchor = (Anchors)connectionRow.Dest_Anchor;
                    connection.OneScanWait = connectionRow.One_Scan_Wait;
                }
            }

            // The connectors, keyed 0..n-1 in row order; the points in sequence order.
            ProjectDataSet.ConnectorRow[] connectorRows = (ProjectDataSet.ConnectorRow[])ds.Connector.Select("FlowChart_ID=" + _DalID, "ID");
            for (int i = 0; i < connectorRows.Length; i++)
            {
                List<ConnectorPoint> points = new List<ConnectorPoint>();
                foreach (ProjectDataSet.PointRow pointRow in (ProjectDataSet.PointRow[])ds.Point.Select("Connector_ID=" + connectorRows[i].ID, "Sequence"))
                {
                    points.Add(new ConnectorPoint(new BlockAddress(pointRow.Row, pointRow.Col),
                        (Anchors)pointRow.AnchorType_ID, (LineTypes)pointRow.LineType_ID));
                }
                _Connectors.Add(i, points);
            }

            // The notes, keyed by their note ID.
            foreach (ProjectDataSet.FlowChart_NotesRow noteRow in (ProjectDataSet.FlowChart_NotesRow[])ds.FlowChart_Notes.Select("FlowChart_ID=" + _DalID))
            {
                _Notes[noteRow.Note_ID] = new Note(noteRow.Border, noteRow.ID, noteRow.Note_ID, noteRow.Text,
                    (NoteAlignments)noteRow.Alignment,
                    new Font(noteRow.Font_Name, noteRow.Font_Size, (FontStyle)noteRow.Font_Style),
                    new BlockAddress(noteRow.Row, noteRow.Col),
                    new RectangleF(noteRow.Rect_X, noteRow.Rect_Y, noteRow.Rect_Width, noteRow.Rect_Height));
            }

            // The chart now equals its rows. A gap in the numbers is closed afterwards, so the
            // blocks it renumbers are saved again.
            ChangesMade = false;
            RenumberBlocks();
            BuildRungs();
            SetOriginalSize();
        }

        /// <summary>
        /// The highest row and column in use, which the editor sizes its panel from.
        /// </summary>
        private void SetOriginalSize()
        {
            int maxRow = 0;
            int maxCol = 0;
            foreach (BlockBase block in _Blocks)
            {
                // A rung end has no cell of its own.
                if (block.Type == BlockTypes.RungEnd)
                    continue;
                maxRow = Math.Max(maxRow, block.Row + block.Height - 1);
                maxCol = Math.Max(maxCol, block.Col);
            }
            foreach (Note note in _Notes.Values)
            {
                maxRow = Math.Max(maxRow, note.Row);
                maxCol = Math.Max(maxCol, note.Col);
            }
            foreach (List<ConnectorPoint> points in _Connectors.Values)
            {
                foreach (ConnectorPoint point in points)
                {
                    maxRow = Math.Max(maxRow, point.Row);
                    maxCol = Math.Max(maxCol, point.Col);
                }
            }
            _OriginalRowCount = maxRow;
            _OriginalColCount = Math.Max(maxCol, _NumberOfCols - 1);
        }

        /// <summary>
        /// Throws away the content in memory and reads the chart again from its rows, with its
        /// cross references rebuilt. The execution order is not read back: the flowchart manager
        /// sets it for several charts at once, so the order in memory is written to the chart's
        /// row instead.
        /// </summary>
        public void Reload()
        {
            _Project.XRef.RemoveChartXRefItems(this);
            _Project.XRef.RemoveObjectXRefItems(this);
            Load(_Project.ProjectDS);
            _Project.ProjectDS.FlowChart.FindByID(_DalID).Execution_Order = _ExecutionOrder;
            UpdateBlockInfo();
            ChangesMade = false;
        }

        /// <summary>
        /// Reads the blocks, connectors and notes of another chart into this one; DAL_ID becomes
        /// sourceChartDalID. The caller puts its own DAL_ID back and clears the block IDs, so the
        /// next Save stores the content as new rows of this chart. No cross references are
        /// entered for the source's IDs.
        /// </summary>
        public void Reload(long sourceChartDalID)
        {
            _DalID = sourceChartDalID;
            Load(_Project.ProjectDS);
            foreach (BlockBase block in _Blocks)
            {
                block.StringToExpression();
                block.UpdateBlockText();
            }
            UpdateIncomingConnections();
            _ChangesMade = true;
        }


        // ---------------- Save ----------------

        /// <summary>
        /// Writes the chart into Project.ProjectDS: the FlowChart row; a Block row per block
        /// (blocks without a row of this chart get a new one and its ID), with the rows of deleted
        /// blocks removed; the Connection rows of every block; the Connector and Point rows; and
        /// a FlowChart_Notes row per live note (deleted notes lose their row and their entry).
        /// markProjectChanged marks the project changed (the file is written later); the project
        /// itself saves with false. When blocks got new IDs the chart's cross references follow.
        /// </summary>
        public void Save(bool markProjectChanged)
        {
            ProjectDataSet ds = _Project.ProjectDS;
            WriteChartRow(ds.FlowChart.FindByID(_DalID));

            // Blocks
            bool blockIDsChanged = false;
            List<long> liveBlockIDs = new List<long>();
            foreach (BlockBase block in _Blocks)
            {
                ProjectDataSet.BlockRow blockRow = (block.DAL_ID > 0) ? ds.Block.FindByID(block.DAL_ID) : null;
                if (blockRow != null && blockRow.FlowChart_ID != _DalID)
                    blockRow = null;
                if (blockRow == null)
                {
                    blockRow = ds.Block.NewBlockRow();
                    blockRow.FlowChart_ID = _DalID;
                    WriteBlockRow(blockRow, block);
                    ds.Block.Rows.Add(blockRow);
                    block.DAL_ID = blockRow.ID;
                    blockIDsChanged = true;
                }
                else
                {
                    WriteBlockRow(blockRow, block);
                }
                liveBlockIDs.Add(blockRow.ID);
            }
            foreach (ProjectDataSet.BlockRow blockRow in (ProjectDataSet.BlockRow[])ds.Block.Select("FlowChart_ID=" + _DalID))
            {
                if (!liveBlockIDs.Contains(blockRow.ID))
                {
                    DeleteConnectionRows(ds, blockRow.ID);
                    blockRow.Delete();
                }
            }

            // Connections: written once every block has its final ID.
            foreach (BlockBase block in _Blocks)
            {
                DeleteConnectionRows(ds, block.DAL_ID);
                foreach (Connection connection in block.Connections)
                {
                    ProjectDataSet.ConnectionRow connectionRow = ds.Connection.NewConnectionRow();
                    connectionRow.Block_ID = block.DAL_ID;
                    connectionRow.ConnectionType_ID = (int)connection.Type;
                    connectionRow.Dest_Block_ID = (connection.DestBlock == null) ? 0 : connection.DestBlock.DAL_ID;
                    connectionRow.Source_Anchor = (int)connection.SourceAnchor;
                    connectionRow.Dest_Anchor = (int)connection.DestAnchor;
                    connectionRow.One_Scan_Wait = connection.OneScanWait;
                    ds.Connection.Rows.Add(connectionRow);
                }
            }

            // Connectors and their points are replaced as a whole.
            DeleteConnectorRows(ds);
            foreach (List<ConnectorPoint> points in _Connectors.Values)
            {
                ProjectDataSet.ConnectorRow connectorRow = ds.Connector.NewConnectorRow();
                connectorRow.FlowChart_ID = _DalID;
                ds.Connector.Rows.Add(connectorRow);
                for (int sequence = 0; sequence < points.Count; sequence++)
                {
                    ProjectDataSet.PointRow pointRow = ds.Point.NewPointRow();
                    pointRow.Connector_ID = connectorRow.ID;
                    pointRow.Sequence = sequence;
                    pointRow.Row = points[sequence].Row;
                    pointRow.Col = points[sequence].Col;
                    pointRow.AnchorType_ID = (int)points[sequence].Anchor;
                    pointRow.LineType_ID = (int)points[sequence].Type;
                    ds.Point.Rows.Add(pointRow);
                }
            }

            // Notes
            List<long> liveNoteIDs = new List<long>();
            foreach (int noteID in new List<int>(_Notes.Keys))
            {
                Note note = _Notes[noteID];
                if (note.Deleted)
                {
                    _Notes.Remove(noteID);
                    continue;
                }
                ProjectDataSet.FlowChart_NotesRow noteRow = (note.DAL_ID > 0) ? ds.FlowChart_Notes.FindByID(note.DAL_ID) : null;
                if (noteRow != null && noteRow.FlowChart_ID != _DalID)
                    noteRow = null;
                if (noteRow == null)
                {
                    noteRow = ds.FlowChart_Notes.NewFlowChart_NotesRow();
                    noteRow.FlowChart_ID = _DalID;
                    WriteNoteRow(noteRow, note);
                    ds.FlowChart_Notes.Rows.Add(noteRow);
                    note.DAL_ID = noteRow.ID;
                }
                else
                {
                    WriteNoteRow(noteRow, note);
                }
                liveNoteIDs.Add(noteRow.ID);
            }
            foreach (ProjectDataSet.FlowChart_NotesRow noteRow in (ProjectDataSet.FlowChart_NotesRow[])ds.FlowChart_Notes.Select("FlowChart_ID=" + _DalID))
            {
                if (!liveNoteIDs.Contains(noteRow.ID))
                    noteRow.Delete();
            }

            ChangesMade = false;
            if (markProjectChanged)
                _Project.ChangesMade = ChangeTypes.Changes;

            // The cross references are keyed by block ID. Inside Project.Save (false) the project
            // rebuilds the data item references itself once the system data items are back, so
            // only the object references are dropped here.
            if (blockIDsChanged)
            {
                if (markProjectChanged)
                    RegenerateXRef();
                else
                    _Project.XRef.RemoveObjectXRefItems(this);
            }
        }

        private void WriteChartRow(ProjectDataSet.FlowChartRow chartRow)
        {
            chartRow.Name = _Name;
            chartRow.Type = (int)_Type;
            chartRow.Execution_Order = _ExecutionOrder;
            chartRow.Execution_ID = _ExecutionID;
            chartRow.Version = _Version;
            chartRow.Create_Date = _CreateDate;
            chartRow.Last_Edit_Date = _LastEditDate;
            chartRow.Last_Compile_Date = _LastCompileDate;
            chartRow.Zoom_Factor = _Zoom;
            chartRow.AutoRouteOnOpen = _AutoRouteOnOpen;
            chartRow.Number_Of_Cols = _NumberOfCols;
        }

        private static void WriteBlockRow(ProjectDataSet.BlockRow blockRow, BlockBase block)
        {
            blockRow.BlockType_ID = (int)block.Type;
            blockRow.Number = block.Number;
            blockRow.Row = block.Row;
            blockRow.Col = block.Col;
            blockRow.Height = block.Height;
            blockRow.Expression = block.ExpressionStr;
            blockRow.Comments = block.Comments;
            blockRow.Title = block.Title;
            blockRow.GUID = block.GUID ?? string.Empty;
            blockRow.Misc_Storage = block.Misc_Storage ?? string.Empty;
        }

        private static void WriteNoteRow(ProjectDataSet.FlowChart_NotesRow noteRow, Note note)
        {
            noteRow.Note_ID = note.ID;
            noteRow.Row = note.Row;
            noteRow.Col = note.Col;
            noteRow.Text = note.Text;
            noteRow.Border = note.Border;
            noteRow.Alignment = (int)note.NoteAlignment;
            noteRow.Font_Name = note.Font.Name;
            noteRow.Font_Size = note.Font.Size;
            noteRow.Font_Style = (int)note.Font.Style;
            noteRow.Rect_X = note.LayoutRect.X;
            noteRow.Rect_Y = note.LayoutRect.Y;
            noteRow.Rect_Width = note.LayoutRect.Width;
            noteRow.Rect_Height = note.LayoutRect.Height;
        }

        private static void DeleteConnectionRows(ProjectDataSet ds, long blockID)
        {
            foreach (DataRow connectionRow in ds.Connection.Select("Block_ID=" + blockID))
                connectionRow.Delete();
        }

        private void DeleteConnectorRows(ProjectDataSet ds)
        {
            foreach (ProjectDataSet.ConnectorRow connectorRow in (ProjectDataSet.ConnectorRow[])ds.Connector.Select("FlowChart_ID=" + _DalID))
            {
                foreach (DataRow pointRow in ds.Point.Select("Connector_ID=" + connectorRow.ID))
                    pointRow.Delete();
                connectorRow.Delete();
            }
        }


        // ---------------- Delete, copy ----------------

        /// <summary>
        /// Removes all of the chart's content: the blocks and rungs in memory and, in the DataSet,
        /// the chart's Block, Connection, Connector, Point and FlowChart_Notes rows (deleted
        /// directly, not through DataSet remove events). The FlowChart row stays.
        /// </summary>
        public void DeleteAllBlocks()
        {
            _Project.XRef.RemoveChartXRefItems(this);
            _Project.XRef.RemoveObjectXRefItems(this);
            _Blocks.Clear();
            _Rungs.Clear();

            ProjectDataSet ds = _Project.ProjectDS;
            foreach (ProjectDataSet.BlockRow blockRow in (ProjectDataSet.BlockRow[])ds.Block.Select("FlowChart_ID=" + _DalID))
            {
                DeleteConnectionRows(ds, blockRow.ID);
                blockRow.Delete();
            }
            DeleteConnectorRows(ds);
            foreach (DataRow noteRow in ds.FlowChart_Notes.Select("FlowChart_ID=" + _DalID))
                noteRow.Delete();
            _ChangesMade = true;
        }

        /// <summary>
        /// Replaces this chart's content by a copy of source's ("Save As"): blocks with temporary
        /// IDs, connectors, notes, zoom, routing flag and column count. Name, IDs and execution
        /// order stay this chart's.
        /// </summary>
        public void CopyFrom(FlowChart source)
        {
            _Blocks.Clear();
            _Rungs.Clear();
            _Notes.Clear();
            _Connectors.Clear();
            CopyBlocksFrom(source, false);
            foreach (KeyValuePair<int, List<ConnectorPoint>> connector in source.Connectors)
                _Connectors.Add(connector.Key, new List<ConnectorPoint>(connector.Value));
            foreach (KeyValuePair<int, Note> note in source.Notes)
            {
                if (note.Value.Deleted)
                    continue;
                Note noteCopy = new Note(note.Value);
                noteCopy.DAL_ID = 0;
                noteCopy.ChangesMade = true;
                _Notes.Add(note.Key, noteCopy);
            }
            _Zoom = source.Zoom;
            _AutoRouteOnOpen = source.AutoRouteOnOpen;
            _NumberOfCols = source.NumberOfCols;
            _ChangesMade = true;
        }

        /// <summary>
        /// A copy of the chart for compiling: same project, name, type, IDs and execution order,
        /// and copies of the blocks that keep their DAL_ID, OID and GUID. It is not added to the
        /// project, and compile messages about its blocks point at this chart's blocks.
        /// </summary>
        public FlowChart MakeTempCopy()
        {
            FlowChart copy = new FlowChart(_Name, _Type, _Project);
            copy._DalID = _DalID;
            copy._ExecutionOrder = _ExecutionOrder;
            copy._ExecutionID = _ExecutionID;
            copy._Version = _Version;
            copy._OriginalChart = this;
            copy.CopyBlocksFrom(this, true);
            return copy;
        }

        /// <summary>
        /// Appends deep copies of source's blocks (numbers and addresses kept) and points their
        /// connections at the copies. keepIdentity keeps the block IDs, otherwise the copies get
        /// temporary IDs.
        /// </summary>
        private void CopyBlocksFrom(FlowChart source, bool keepIdentity)
        {
            foreach (BlockBase sourceBlock in source.Blocks)
            {
                BlockBase block = sourceBlock.DeepCopy();
                block.FlowChart = this;
                block.Misc_Storage = sourceBlock.Misc_Storage;
                if (keepIdentity)
                {
                    block.DAL_ID = sourceBlock.DAL_ID;
                    block.OID = sourceBlock.OID;
                    block.GUID = sourceBlock.GUID;
                }
                else
                {
                    block.DAL_ID = NextTempBlockID();
                }
                _Blocks.Add(block);
            }
            for (int i = 0; i < _Blocks.Count; i++)
                _Blocks[i].CopyConnectionsFrom(source.Blocks[i]);
            BuildRungs();
        }


        // ---------------- Validate ----------------

        /// <summary>
        /// Validates (and repairs) every block's connections, and checks that the block numbers
        /// run 0..n-1 and no two blocks share an address. Returns true when no error was added.
        /// </summary>
        public bool Validate(ErrorList errors)
        {
            int originalErrorCount = errors.Count;
            foreach (BlockBase block in _Blocks)
                block.Validate(errors);
            for (int i = 0; i < _Blocks.Count; i++)
            {
                if (_Blocks[i].Number != i)
                    errors.Add(string.Format("Flowchart '{0}': block {1} is at position {2}.", _Name, _Blocks[i], i));
                for (int j = i + 1; j < _Blocks.Count; j++)
                {
                    if (_Blocks[i].Address == _Blocks[j].Address && _Blocks[i].Type != BlockTypes.RungEnd && _Blocks[j].Type != BlockTypes.RungEnd)
                        errors.Add(string.Format("Flowchart '{0}': blocks {1} and {2} share an address.", _Name, _Blocks[i], _Blocks[j]));
                }
            }
            return errors.Count == originalErrorCount;
        }
    }
}
