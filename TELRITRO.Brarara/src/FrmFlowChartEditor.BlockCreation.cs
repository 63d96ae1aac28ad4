/*
 * Handles placing new items on the flowchart grid and auto-scrolling while the mouse is near the
 * grid's edge, plus the product-specific block factory, fill colours and message-block painting.
 * CreateBlock is the entry point for a drop at the mouse cell. Notes go to CreateBlock_Note. Other
 * blocks must first pass CreateBlock_DropTest, which also reports a connector running through the
 * target cell. When one is found, that connector is deleted and CreateBlock_AutoConnect reroutes
 * its path through the new block. The steps of a drop are recorded between _Recorder.Start and
 * _Recorder.Stop. AutoScrollInZone, SetScrollZone and Mouse_ScrollTimerTick share
 * _Mouse.ScrollZone and _Mouse.ScrollTimer.
 */
namespace TELRITRO.Brarara
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;
    using global::BusinessObjects;
    using System.Drawing;
    using global::AppUtilities;

    #endregion

    internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
    {
        #region Methods


        private void CreateBlock()
        {
            // The drop position is the grid cell under the mouse, not a pixel point.
            var addr = new BlockAddress(_Mouse.Row, _Mouse.Col);

            // Notes take their own path through a dialog and skip every block check below.
            if (_BlockDrawingMode == BlockTypes.Note)
            {
                CreateBlock_Note(addr);
                return;
            }

            // The cell may be null when nothing has been placed or drawn there yet; a null cell is
            // created further down once the drop is accepted.
            Cell targetCell = _Cells[addr];

            FCEConnector interferingConnector;
            // The drop test shows its own message boxes for limit failures and sets
            // interferingConnector when an existing connection can be split by this block.
            if (CreateBlock_DropTest(addr, out interferingConnector))
            {
                // Dropping into either of the last two rows grows the grid by two rows, capped at
                // the product maximum. Example: 50 rows and a drop in row 48 asks for Math.Min(52,
                // MaxNumberRows) rows. This keeps room below the block, such as the row under
                // ExTaskStart/ExTaskRestart where a companion test block is placed.
                if (addr.Row >= FlowChartContainer.NumberOfRows - 2)
                {// we need to expand the array
                    if (!_Cells.ExpandArray(Math.Min(FlowChartContainer.NumberOfRows + 2, App.Product.MaxNumberRows), FlowChartContainer.NumberOfCols))
                    {
                        throw new Exception("FrmFlowChartEditor.Block_Create: Internal Error - Tried to expand flowchart beyond product rows limit.");
                    }
                    // The flowchart's stored row count is kept in step with the grown container.
                    _Flowchart.OriginalRowCount = FlowChartContainer.NumberOfRows;
                }

                if (targetCell == null)
                {// we need to create a new blank cell in _Cells[,]
                    _Cells[addr.Row, addr.Col] = new Cell(addr.Row, addr.Col);
                    targetCell = _Cells[addr.Row, addr.Col];
                }

                // Product_CreateBlock throws for any type it does not list, so only the types it
                // maps can reach this point.
                BlockBase block = Product_CreateBlock(_BlockDrawingMode);
                block.Row = addr.Row;
                block.Col = addr.Col;
                // New blocks get a temporary ID from the flowchart rather than a persistent one.
                block.DAL_ID = _Flowchart.NextTempBlockID();
                switch (_BlockDrawingMode) 
                {
                    case BlockTypes.Return:
                        // The "B" format gives the GUID in braces, e.g.
                        // {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
                        block.GUID = Guid.NewGuid().ToString("B");
                        break;
                    case BlockTypes.ExAbort:
                    case BlockTypes.ExStop:
                    case BlockTypes.ExTaskStart:
                    case BlockTypes.ExTaskRestart:
                    case BlockTypes.ExTaskTest:
                        // These types always start with ChartTypes.None and then take the
                        // preselected object chart if one exists. The expression string and block
                        // text are rebuilt from the expression object so the three stay
                        // consistent.
                        var exObjectExpression = block.ExpressionObj as ExObjectExpression;
                        exObjectExpression.ObjectChartType = ChartTypes.None;
                        if (_PreSelectedObjecChart != null)
                        {
                            exObjectExpression.Reset(_PreSelectedObjecChart);
                        }
                        block.ExpressionStr = block.ExpressionObj.ExpressionToString();
                        block.UpdateBlockText();
                        break;
                    case BlockTypes.ExAction:
                    case BlockTypes.ExTest:
                        // ExAction and ExTest blocks are only touched when an object chart is
                        // preselected. The chart type follows the drawing mode: ActionObj for
                        // ExAction, TestObj for ExTest.
                        if (_PreSelectedObjecChart != null)
                        {
                            exObjectExpression = block.ExpressionObj as ExObjectExpression;
                            exObjectExpression.ObjectChartType = _BlockDrawingMode == BlockTypes.ExAction ? ChartTypes.ActionObj : ChartTypes.TestObj;
                            exObjectExpression.Reset(_PreSelectedObjecChart);
                            block.ExpressionStr = block.ExpressionObj.ExpressionToString();
                            block.UpdateBlockText();
                        }
                        break;
                }
                // The status bar shows the cell in user terms: the column name plus the row offset
                // by App.FirstRow. Example: column 0, row 4, FirstRow 1 gives ColumnNames[0] +
                // "5".
                _Host.Status = string.Format(FlowChart_Resources.Status_BlockDropped, FCEUtil.BlockName(block.Type), App.ColumnNames[addr.Col] + Convert.ToString(addr.Row + App.FirstRow));

                // Every step recorded from here until _Recorder.Stop belongs to this one create
                // operation; DoLoop blocks get their own operation label.
                if (block.Type == BlockTypes.DoLoop)
                    _Recorder.Start(RecorderOperationTypes.Create, FlowChart_Resources.Recorded_Action_CreateDoLoop);
                else
                    _Recorder.Start(RecorderOperationTypes.Create, FCEUtil.BlockName(block.Type));

                // A new operation replaces whatever could have been redone, so redo is disabled
                // and its text is cleared.
                mnuEditReDo.Enabled = false;
                mnuEditReDo.Text = string.Format(FlowChart_Resources.ReDo_Menu, string.Empty);


                // if we are inserting into a connection, clear the selection and delete the connection
                if (interferingConnector != null)
                {
                    // The connector is selected through the ID of its first segment and deleted.
                    // This happens after _Recorder.Start, so any steps the delete records fall
                    // inside the same operation.
                    Selection_Clear();
                    Selection_AddConnector(interferingConnector[0].ConnectorID);
                    Selection_Delete(EditOpTypes.Delete, true, false, false);
                }

                // The block is added to the flowchart model first and then linked to its grid cell
                // as the cell's root before its text is laid out.
                _Flowchart.AddBlock(block, true);
                targetCell.Block = block;
                targetCell.IsRootCell = true;
                Layout_CellText(targetCell);
                _Recorder.RecordBlockStep(RecorderStepActions.Create, block);

                // Starting or restarting a task also creates a test block in the cell directly
                // below, which the drop test required to be empty.
                switch (_BlockDrawingMode) 
                {
                    case BlockTypes.ExTaskStart:
                    case BlockTypes.ExTaskRestart:
                        CreateBlock_ExTaskTest(block);
                        break;
                }

                // Rerouting runs only after the block occupies the cell, so the rebuilt connector
                // halves can attach to it.
                if (interferingConnector != null)
                {
                    CreateBlock_AutoConnect(addr, interferingConnector);
                }
                _Recorder.Stop();
            }

            // Holding Control keeps the current drawing tool armed for repeated drops. This reset
            // runs even when the drop test rejected the drop.
            if (!_KeyDown[_Key.Control])
            {
                ToolBar_UncheckAll();
                _GridMode = GridModes.Drawing;
                _CursorType = CursorTypes.Default;
                Cursor = Cursors.Default;
            }

            // Validation and a full redraw run whether or not a block was placed.
            ValidateFlowchartEditorState(_Errors);
            Invalidate(RedrawModes.All);
        }

        /// <summary>
        /// Returns true when a block of the current drawing mode may go at dropAddress.
        /// interferingConnector is set only when a center-crossing connection can be
        /// auto-connected, and it stays null otherwise. The checks run in order and the first
        /// failure returns false.
        /// </summary>
        private bool CreateBlock_DropTest(BlockAddress dropAddress, out FCEConnector interferingConnector)
        {
            interferingConnector = null;
            var targetCell = _Cells[dropAddress];

            // Limits are checked against the count after adding one. Example: MaxBlocksPerProject
            // 100 and a project BlockCount of 100 gives 101 > 100, so the drop is refused.
            if (_Project.BlockCount + 1 > App.Product.MaxBlocksPerProject)
            {
                MessageBox.Show(string.Format(FlowChart_Resources.Error_BlockCountExceeded_Project, App.Product.MaxBlocksPerProject),
                    FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            if (_Flowchart.BlockCount + 1 > App.Product.MaxBlocksPerChart)
            {
                MessageBox.Show(string.Format(FlowChart_Resources.Error_BlockCountExceeded_Flowchart, App.Product.MaxBlocksPerChart),
                    FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            //do not draw atop an in-process line
            foreach (Segment unused in this._InProcessLine)
            {
                return false;
            }

            // drop cells can be open or occupied by an unselected connection
            if (targetCell == null)
            {
                return true;
            }

            // can't place block if cell has a block
            if (targetCell.Block != null)
            {
                return false;
            }

            // if a connection passes through this cell, it should only be of the ctConnection type
            foreach (var segment in targetCell.Segments)
            {
                // Only segments anchored at the cell center pass under where the block would sit;
                // segments along the cell's edges or corners do not interfere.
                if (segment.Start.Anchor == Anchors.Center || segment.End.Anchor == Anchors.Center)
                {
                    // DoLoop blocks are never auto-connected into an existing line. When several
                    // center segments are found, the connector of the last one is kept.
                    if (_BlockDrawingMode != BlockTypes.DoLoop && CreateBlock_IsAutoConnectAvailable(dropAddress))
                    {
                        interferingConnector = _FCEConnectors[segment.ConnectorID];
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Rejects columns past the container's current column count.
            if (dropAddress.Col >= FlowChartContainer.NumberOfCols)
            {// block won't fit in the current window x-wise
                return false;
            }

            switch (_BlockDrawingMode)
            {
                case BlockTypes.ExTaskStart:
                case BlockTypes.ExTaskRestart:
                    // The cell below must be empty because CreateBlock_ExTaskTest puts the
                    // companion test block there.
                    if (!_Cells.IsEmpty(dropAddress.Row + 1, dropAddress.Col))
                    {
                        MessageBox.Show(FlowChart_Resources.Error_CellOccupiedExTask, FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Shows the new-note dialog at the drop cell. Cancel or Abort only resets the note tool.
        /// On success it turns the notes view on, stores the note, lays it out in its cell and
        /// records the creation as one undoable operation.
        /// </summary>
        private void CreateBlock_Note(BlockAddress dropAddress)
        {
            using (var newNoteDlg = new DlgEditNote())
            {
                newNoteDlg.Setup(_Host, this, _Mouse.CellRelative, dropAddress);
                newNoteDlg.ShowDialog();
                if (newNoteDlg.Result == DialogResult.Cancel || newNoteDlg.Result == DialogResult.Abort)
                {
                    _Host.NoteButton.Checked = false;
                    _GridMode = GridModes.Drawing;
                    _CursorType = CursorTypes.Default;
                    this.Cursor = Cursors.Default;
                    return;
                }

                // A new note would be hidden while notes are off, so the view is switched on and
                // the setting is saved under the user preferences prefix.
                if (!_Host.ViewNotes)
                {
                    mnuViewNotes.Checked = true;
                    _Host.ViewNotes = true;
                    App.Preferences[pt.ptUser].Prefix = "Nano.FlowChart";
                    App.Preferences[pt.ptUser].UpdateDataElement("Notes", "1");
                }

                // The ID is taken from the flowchart and assigned before the note is keyed into
                // the Notes collection. The stored instance is then read back by that ID.
                newNoteDlg.Note.ID = _Flowchart.NextNoteID();
                _Flowchart.Notes.Add(newNoteDlg.Note.ID, newNoteDlg.Note);
                var note = _Flowchart.Notes[newNoteDlg.Note.ID];

                // The cell is looked up from the note's own address as set by the dialog, not from
                // dropAddress.
                var targetCell = _Cells.GetCell(note.Address.Row, note.Address.Col);

                if (targetCell == null)
                {
                    throw new Exception("FrmFlowChartEditor.Block_Create:  Internal Error - Tried to expand flowchart beyond product limits.");
                }

                targetCell.Notes.Add(note.ID, Layout_Note(note));

                // redraw the cell that contains the new note containing the newly created note
                var redrawList = new RedrawCellList(this);
                redrawList.Add(note);
                redrawList.Redraw();

                _Recorder.Start(RecorderOperationTypes.Create, string.Format(FlowChart_Resources.Note, note.ID));
                _Recorder.RecordNoteStep(RecorderStepActions.Create, note.ID, note);
                _Recorder.Stop();

                // Same tool reset as the cancel path, so the note tool is always released after
                // one use.
                _Host.NoteButton.Checked = false;
                _GridMode = GridModes.Drawing;
                _CursorType = CursorTypes.Default;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds the ExTest block that goes with an ExTaskStart/ExTaskRestart block. The new block
        /// points at the same object chart type and execution ID as the starter's expression and is
        /// placed one row below it. A two-segment connector links the two blocks, and the block,
        /// the connection and the connector are each recorded as steps of the caller's open
        /// recorder operation.
        /// </summary>
        private void CreateBlock_ExTaskTest(BlockBase exActionBlock)
        {
            var exObjExp = exActionBlock.ExpressionObj as ExObjectExpression;
            var exTestBlock = new ExTestBlock(_Flowchart);
            exTestBlock.ObjectChartType = exObjExp.ObjectChartType;
            exTestBlock.ObjectChartID = exObjExp.ObjectChartExecutionID;
            exTestBlock.DAL_ID = _Flowchart.NextTempBlockID();
            exTestBlock.ExpressionStr = exTestBlock.Expression.ExpressionToString();
            exTestBlock.UpdateBlockText();
            // The test block's expression is registered in the project cross-reference with the
            // block that owns it.
            _Project.XRef.AddObjectXRefItem(exTestBlock.Expression, exTestBlock);

            if (_Cells.GetCell(exActionBlock.Row + 1, exActionBlock.Col) == null)
            {
                throw new Exception("FrmFlowChartEditor.Block_Create:  Internal Error - Tried to expand flowchart beyond product limits.");
            }

            var targetCell = _Cells[exActionBlock.Row + 1, exActionBlock.Col];
            targetCell.Block = exTestBlock;            
            Layout_CellText(targetCell);
            // Row and Col must be set before the segments below read exTestBlock.Address.
            exTestBlock.Row = exActionBlock.Row + 1;
            exTestBlock.Col = exActionBlock.Col;
            _Flowchart.AddBlock(exTestBlock, false);
            _Recorder.RecordBlockStep(RecorderStepActions.Create, exTestBlock);
            App.PaintTrace.TraceEvent(TraceEventType.Verbose, 20, string.Format("CreateBlock: New Block created in cell [{0},{1}]", exTestBlock.Row, exTestBlock.Col));

            var newConnector = new List<Segment>();
            // The first segment runs Down from the starter's BottomCenter to the test block's
            // TopCenter. The second runs from that TopCenter to a null-connector anchor on the
            // test block.
            newConnector.Add(new Segment(new SegmentPoint(true, false, Anchors.BottomCenter, exActionBlock.Address), new SegmentPoint(false, false, Anchors.TopCenter, exTestBlock.Address), LineTypes.BlockConnection, Directions.Down, _FCEConnectors.NextConnectorID));
            newConnector.Add(new Segment(new SegmentPoint(false, false, Anchors.TopCenter, exTestBlock.Address), new SegmentPoint(false, true, Anchors.NullConnectorAnchor, exTestBlock.Address), LineTypes.BlockConnection, Directions.Down, FCEConnectors.NextConnectorID));

            // The starter's default connection to the test block is set in the model alongside the
            // drawn connector.
            exActionBlock.UpdateConnection(ConnectionTypes.Default, exTestBlock, Anchors.BottomCenter, Anchors.NullConnectorAnchor);
            _Recorder.RecordConnectionStep(RecorderStepActions.Create, exActionBlock, exActionBlock.Connections.FindConnection(ConnectionTypes.Default));

            // The step is recorded after AddConnector so that LastConnectorID refers to the
            // connector just added.
            _FCEConnectors.AddConnector(_Cells, new FCEConnector(newConnector));
            _Recorder.RecordConnectorStep(RecorderStepActions.Create, _FCEConnectors.LastConnectorID, false);

        }

        /// <summary>
        /// Decides whether a connection crossing the drop cell's center can be split by a new
        /// block. No center segments means true; more than two means false. With two, the code
        /// sorts out which segment ends where the other starts and judges the pair by their
        /// directions.
        /// </summary>
        private bool CreateBlock_IsAutoConnectAvailable(BlockAddress dropAddress)
        {
            Debug.Assert(_Cells[dropAddress] != null, "_Cells[dropAddress] != null");
            var interferingSegments = new List<Segment>();
            foreach (Segment s in _Cells[dropAddress].Segments)
            {
                if (s.Start.Anchor == Anchors.Center || s.End.Anchor == Anchors.Center)
                    interferingSegments.Add(s);
            }

            if (interferingSegments.Count == 0)
                return true;

            if (interferingSegments.Count > 2)
                return false;


            Segment twolinedirection = interferingSegments[0];
            Segment cellLastdiagonalSegment = interferingSegments[1];

            // The pair is ordered so twolinedirection is the segment whose End is the other's
            // Start, i.e. the one that reaches the center first.
            if (twolinedirection.End != cellLastdiagonalSegment.Start)
            {
                twolinedirection = interferingSegments[1];
                cellLastdiagonalSegment = interferingSegments[0];
            }

            switch (twolinedirection.Direction)
            {
                // A line that comes in Down must also leave Down to qualify.
                case Directions.Down:
                    return cellLastdiagonalSegment.Direction == Directions.Down;
                // A line that comes in Right must leave Down. In addition, every TL_CL segment in
                // the cell must run Up and every TL_TC segment must run Right; any other direction
                // on those segments refuses the auto-connect.
                case Directions.Right:
                    if (cellLastdiagonalSegment.Direction != Directions.Down)
                        return false;

                    foreach (var segment in _Cells[dropAddress].Segments)
                    {
                        if ((segment.CellSegmentID == Segment.SegmentID.TL_CL && segment.Direction != Directions.Up)
                            || (segment.CellSegmentID == Segment.SegmentID.TL_TC && segment.Direction != Directions.Right))
                            return false;
                    }
                    return true;
            }
            // Any other incoming direction refuses the auto-connect.
            return false;
        }

        /// <summary>
        /// Rebuilds a deleted connector's path around the newly placed block in two routed legs:
        /// from the connector's original first point into the block, then from the block's
        /// BottomCenter along the rest of the old path.
        /// </summary>
        private void CreateBlock_AutoConnect(BlockAddress dropAddress, FCEConnector originalConnector)
        {
            var routeArray = new List<Directions>();
            int lastConnectorSegment = 0;

            var dropCellEntryPoint = new SegmentPoint(false, false, Anchors.Center, dropAddress);

            // Collects the directions of the segments before the one that ends at the drop cell's
            // center; lastConnectorSegment ends on the index of that entering segment.
            while (originalConnector[lastConnectorSegment].End != dropCellEntryPoint)
            {
                routeArray.Add(originalConnector[lastConnectorSegment].Direction);
                lastConnectorSegment++;
            }

            Debug.Assert(originalConnector[lastConnectorSegment].Start.Anchor == Anchors.Left || originalConnector[lastConnectorSegment].Start.Anchor == Anchors.TopCenter, "Original Connector enters dropCell at Left or TopCenter Anchor");

            // The entering segment is not copied. An entry from TopCenter becomes one Down move;
            // an entry from Left (the only other case allowed by the assert) becomes Up, Right,
            // Down.
            if (originalConnector[lastConnectorSegment].Start.Anchor == Anchors.TopCenter)
            {
                routeArray.Add(Directions.Down);
            }
            else
            {
                routeArray.Add(Directions.Up);
                routeArray.Add(Directions.Right);
                routeArray.Add(Directions.Down);
            }

            // added two for traversing dropCell and over the first diag segment
            lastConnectorSegment += 2;

            IPL_RouteConnector(new FlowChartPoint(originalConnector.FirstSegmentPoint.Address, originalConnector.FirstSegmentPoint.Anchor),
                               routeArray, false, false, true, true);

            var continuePath = new List<Directions>();

            for (; lastConnectorSegment < originalConnector.Count; lastConnectorSegment++)
            {
                continuePath.Add(originalConnector[lastConnectorSegment].Direction);
            }

            IPL_RouteConnector(new FlowChartPoint(dropAddress, Anchors.BottomCenter), continuePath, false, false, true, true);
        }

        /// <summary>
        /// Arms or disarms the auto-scroll timer based on the cursor's zone. The timer restarts at
        /// 150 ms only when it was off, so repeated calls while it runs do not undo the speed-up
        /// made in Mouse_ScrollTimerTick.
        /// </summary>
        private void AutoScrollInZone()
        {
            SetScrollZone();

            if (_Mouse.ScrollZone != Sides.None)
            {
                if (!_Mouse.ScrollTimer.Enabled)
                {
                    _Mouse.ScrollTimer.Interval = 150;
                    _Mouse.ScrollTimer.Start();
                }
            }
            else
            {
                if (_Mouse.ScrollTimer.Enabled)
                {
                    _Mouse.ScrollTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Sets _Mouse.ScrollZone from the cursor position. The top and bottom 40-pixel bands of
        /// the container count as zones; anywhere else is None.
        /// </summary>
        private void SetScrollZone()
        {
            // determine the position of the cursor within the client area of the control
            var position = PointToClient(Cursor.Position);

            // by default we start out with scroll zone none zero
            _Mouse.ScrollZone = Sides.None;

            if (position.Y < 40)
            {
                _Mouse.ScrollZone = Sides.Top;
            }

            // This test runs after the top test, so when both bands overlap on a container under
            // 80 pixels tall, Bottom wins.
            if (position.Y > FlowChartContainer.Height - 40)
            {
                _Mouse.ScrollZone = Sides.Bottom;
            }
        }

        /// <summary>
        /// Each tick scrolls one step toward the current zone and shortens the interval. A None
        /// zone switches the timer off.
        /// </summary>
        private void Mouse_ScrollTimerTick(object sender, EventArgs e)
        {

            SetScrollZone();
            // Drawing the same reversible frame a second time erases it, so the rubber-band
            // rectangle is removed before scrolling moves the grid under it.
            if (_Selection.SelRectP.Defined)
            {
                ControlPaint.DrawReversibleFrame(_Selection.SelRectP.SelRect, _DrawingCache.DesignerBrush.Color, FrameStyle.Dashed);
                _Selection.SelRectP.Defined = false;
            }
            switch (_Mouse.ScrollZone)
            {
                case Sides.Top:
                    // Scrolling stops at the top row and at the last row or column, so the view
                    // never moves past the grid.
                    if (FlowChartContainer.VerticalScrollBar.RowValue != 0)
                        FlowChartContainer.ScrollUp(1);
                    break;
                case Sides.Bottom:
                    if (FlowChartContainer.TopRow < FlowChartContainer.NumberOfRows - 1)
                        FlowChartContainer.ScrollDown(1);
                    break;
                case Sides.Left:
                    if (FlowChartContainer.HorizontalScrollBar.ColumnValue != 0)
                        FlowChartContainer.ScrollLeftOneTick();
                    break;
                case Sides.Right:
                    if (FlowChartContainer.LeftCol < FlowChartContainer.NumberOfCols - 1)
                        FlowChartContainer.ScrollRightOneTick();
                    break;
                case Sides.None:
                    _Mouse.ScrollTimer.Enabled = false;
                    break;
            }

            if (_Mouse.ScrollTimer.Enabled)
            {
                // The interval drops 10 ms per tick down to 50 ms, so scrolling speeds up the
                // longer the cursor stays in the zone. Example: 150, 140, … 50 after ten ticks.
                _Mouse.ScrollTimer.Interval = Math.Max(50, _Mouse.ScrollTimer.Interval - 10);
            }
        }
        #region Product Specific

        /// <summary>
        /// Registers the data item descriptor callback and sets the product specific menu texts
        /// </summary>
        private void Product_Load()
        {
            _Project.RegisterDICallBackSubscriber(CallBack_DataItemDescriptorChanged);
            _PreferencesPrefix = "Nano.FlowChart";
            mnuFileSave.Text = FlowChart_Resources.MenuFileText_FCE_FileSave;
            mnuFileSaveAs.Text = FlowChart_Resources.MenuFileText_FCE_FileSaveAs;
            mnuFileClose.Text = FlowChart_Resources.MenuFileText_FCE_FileClose;
            mnuFilePrint.Text = FlowChart_Resources.MenuFileText_FCE_FilePrint;
            mnuViewNotes.Text = FlowChart_Resources.MenuViewText_FCE_ViewNotes;

        }


        /// <summary>
        /// Removes the same callback Product_Load registered; the two must stay paired so the
        /// project keeps no subscriber for a closed editor.
        /// </summary>
        private void Product_Closed()
        {
            _Project.RemoveDICallBackSubscriber(CallBack_DataItemDescriptorChanged);
        }

        /// <summary>
        /// Sets the shared BlockFillBrush color for the block in targetCell, so later fills with
        /// that brush use this color. Types not listed leave the brush's previous color in place.
        /// Several types share one fill color.
        /// </summary>
        private void Product_BlockFillColor(Cell targetCell)
        {

            switch (targetCell.Block.Type)
            {
                case BlockTypes.Enable:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.EnableBlockFill;
                    break;
                case BlockTypes.Compare:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.CompareBlockFill;
                    break;
                case BlockTypes.Control:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.ControlBlockFill;
                    break;
                case BlockTypes.Decision:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.DecisionBlockFill;
                    break;
                case BlockTypes.Begin:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.EnableBlockFill;
                    break;
                case BlockTypes.Math:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.MessageBlockFill;
                    break;
                case BlockTypes.Message:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.MessageBlockFill;
                    break;
                case BlockTypes.Return:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.EnableBlockFill;
                    break;
                case BlockTypes.Move:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.MoveBlockFill;
                    break;
                case BlockTypes.Wait:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.WaitBlockFill;
                    break;
                case BlockTypes.ExAction:
                case BlockTypes.ExStart:
                case BlockTypes.ExRestart:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.WaitBlockFill;
                    break;
                case BlockTypes.ExTest:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.WaitBlockFill;
                    break;
                case BlockTypes.ExStop:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.WaitBlockFill;
                    break;
                case BlockTypes.ExAbort:
                    _DrawingCache.BlockFillBrush.Color = _DrawingCache.WaitBlockFill;
                    break;

            }
        }

        /// <summary>
        /// Maps a drawing mode to a new block bound to the current flowchart. The task variants
        /// construct the same classes as ExStart, ExRestart and ExTest; their different handling
        /// lives in CreateBlock. Any type not listed throws.
        /// </summary>
        private BlockBase Product_CreateBlock(BlockTypes BlockType)
        {
            switch (BlockType)
            {
                case BlockTypes.Compare:
                    return new CompareBlock(_Flowchart);
                case BlockTypes.Control:
                    return new ControlBlock(_Flowchart);
                case BlockTypes.Decision:
                    return new DecisionBlock(_Flowchart);
                case BlockTypes.ExAction:
                    return new ExActionBlock(_Flowchart);
                case BlockTypes.ExStart:
                    return new ExStartBlock(_Flowchart);
                case BlockTypes.ExRestart:
                    return new ExRestartBlock(_Flowchart);
                case BlockTypes.ExTest:
                    return new ExTestBlock(_Flowchart);
                case BlockTypes.ExTaskStart:
                    return new ExStartBlock(_Flowchart);
                case BlockTypes.ExTaskRestart:
                    return new ExRestartBlock(_Flowchart);
                case BlockTypes.ExTaskTest:
                    return new ExTestBlock(_Flowchart);
                case BlockTypes.ExStop:
                    return new ExStopBlock(_Flowchart);
                case BlockTypes.ExAbort:
                    return new ExAbortBlock(_Flowchart);
                case BlockTypes.Message:
                    return new MessageBlock(_Flowchart);
                case BlockTypes.Math:
                    return new MathBlock(_Flowchart);
                case BlockTypes.Move:
                    return new MoveBlock(_Flowchart);
                case BlockTypes.Return:
                    return new ReturnBlock(_Flowchart);
                case BlockTypes.Wait:
                    return new WaitBlock(_Flowchart);

                default:
                    throw new Exception("FlowChartNano:Product_CreateBlock Unknown block type passed");
            }
        }

        /// <summary>
        /// Draws a message block. Entry 0 of InsideText is drawn in the inside-text font. When more
        /// entries exist, entries 1–80 are the 20×4 message grid and need at least 81 entries; each
        /// is drawn as text or as a symbol bitmap. A frame is drawn around the grid, then any
        /// entries from 81 on are drawn in the inside-text font.
        /// </summary>
        private void Product_MessageBlockPaint(Graphics g, Cell targetCell)
        {
            g.DrawString(targetCell.InsideText[0].Text, _DrawingCache.BlockInsideTextFont, _DrawingCache.BlockTextBrush, targetCell.InsideText[0].Address);
            if (targetCell.InsideText.Count > 1)
            {
                // message characters, 20 columns by 4 rows
                for (int i = 1; i < 81; i++)
                {
                    var text = targetCell.InsideText[i].Text;
                    // Text starting with "&" is a symbol code, except "&amp;", which is drawn as a
                    // literal ampersand; unknown codes draw nothing.
                    if (!text.StartsWith("&") || text == "&amp;")
                    {
                        g.DrawString(text == "&amp;" ? "&" : text, _DrawingCache.BlockMessageTextFont, _DrawingCache.BlockTextBrush, targetCell.InsideText[i].Address);
                    }
                    else
                    {
                        Bitmap symbol = null;
                        switch (text)
                        {
                            case "&UpD;":
                                symbol = Nano_Resources_Invariant.Diamond_Up.ToBitmap();
                                break;
                            case "&DnD;":
                                symbol = Nano_Resources_Invariant.Diamond_Down.ToBitmap();
                                break;
                            case "&LfD;":
                                symbol = Nano_Resources_Invariant.Diamond_Left.ToBitmap();
                                break;
                            case "&RtD;":
                                symbol = Nano_Resources_Invariant.Diamond_Right.ToBitmap();
                                break;
                            case "&ok;":
                                symbol = Nano_Resources_Invariant.oK.ToBitmap();
                                break;
                        }
                        if (symbol != null)
                        {
                            // Both the resource bitmap and its copy scaled to one character cell
                            // are disposed once drawn.
                            using (symbol)
                            using (var thumbnail = new Bitmap(symbol, Size.Ceiling(_DrawingCache.MessageThumbnailCharSize)))
                            {
                                g.DrawImage(thumbnail, targetCell.InsideText[i].Address);
                            }
                        }
                    }
                }

                // The shared edge pen is narrowed to 1 for the frame and then set back, because
                // other painting uses the same pen.
                float penWidth = _DrawingCache.BlockEdgePen.Width;
                _DrawingCache.BlockEdgePen.Width = 1f;
                var origin = Point.Ceiling(targetCell.InsideText[1].Address);
                var charSize = Size.Ceiling(_DrawingCache.MessageThumbnailCharSize);
                // The frame starts 2 pixels up and left of the first message cell. Example: an
                // 8×12 character size gives a frame of 160×53 pixels (20 × 8 wide, 4 × 12 + 5
                // high).
                g.DrawRectangle(_DrawingCache.BlockEdgePen, new Rectangle(origin.X - 2, origin.Y - 2, charSize.Width * 20, charSize.Height * 4 + 5));
                _DrawingCache.BlockEdgePen.Width = penWidth;

                for (int i = 81; i < targetCell.InsideText.Count; i++)
                    g.DrawString(targetCell.InsideText[i].Text, _DrawingCache.BlockInsideTextFont, _DrawingCache.BlockTextBrush, targetCell.InsideText[i].Address);
            }
        }
        #endregion

        #endregion
    }
}
