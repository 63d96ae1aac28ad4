/*
 * Shows live trace status on the flowchart, prints it across pages, and repaints the editor on
 * request. EasyTracUpdate takes one controller status entry, uses the project's block map to turn
 * each block address into a slot in that status, and stores per-block states. It then builds
 * _EasyTracConnectorStates, one entry per item in _FCEConnectors and in the same order. FilePrint
 * and FilePrintPreview each create a fresh _PrintInfo with FirstTime set and attach
 * FlowChart_Print to a new PrintDocument. FlowChart_Print works out the page layout on its first
 * call and then prints the next RowsPerPage rows on each call until it reaches lastRow.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
    {
        #region Mechanics

        #region EasyTracUpdate
        /// <summary>
        /// Returns true on every path. It leaves block states untouched when this chart has no
        /// trace execution order (negative) or when the status entry belongs to a different
        /// execution order; otherwise it rebuilds block and connector trace states from scratch.
        /// </summary>
        internal override bool EasyTracUpdate(int easyTracStatusIndex)
        {
            // The caller's index selects an entry in ActiveEasyTrac, not an execution order; the
            // checks below confirm that this entry belongs to this flowchart.
            ControllerEasyTracStatus easyTracStatus = _Project.ControllerCom.ActiveEasyTrac[easyTracStatusIndex];
            if (EasyTracExecutionOrder < 0)
            {
                return true;
            }
            // Debug.Assert only fires in debug builds, so the following if repeats the test to
            // make release builds ignore a status meant for another chart.
            Debug.Assert(easyTracStatus.FlowchartExecutionOrder == EasyTracExecutionOrder, "easyTracStatus.FlowchartExecutionOrder == EasyTracExecutionOrder");
            if (easyTracStatus.FlowchartExecutionOrder != EasyTracExecutionOrder)
            {
                return true;
            }
            // Set focus flag if it hasn't been set already
            if (_DebugCellFocusAddress == BlockAddress.None)
            {
                // Only set while it is still None, so the row and column from the first matching
                // status win and later updates do not move the focus.
                _DebugCellFocusAddress = new BlockAddress(easyTracStatus.Row, easyTracStatus.Col);
            }
            
            // A stopped controller overrides the chart's own mode in the title; a mode not listed
            // in the switch leaves the title as it was.
            if (_Project.ControllerCom.Status.Mode == DeviceModes.Stop)
            {
                Text = string.Format(FlowChart_Resources.Title_EasyTrac, _Flowchart.Name, Nano_Resources.ControllerStatus_Stopped);
            }
            else
            {
                switch (easyTracStatus.Mode)
                {
                    case FlowchartModes.Disabled:
                        Text = string.Format(FlowChart_Resources.Title_EasyTrac, _Flowchart.Name, FlowChart_Resources.EasyTrac_Disabled);
                        break;
                    case FlowchartModes.Enabled:
                        Text = string.Format(FlowChart_Resources.Title_EasyTrac, _Flowchart.Name, FlowChart_Resources.EasyTrac_Enabled);
                        break;
                    case FlowchartModes.Waiting:
                        Text = string.Format(FlowChart_Resources.Title_EasyTrac, _Flowchart.Name, FlowChart_Resources.EasyTrac_Waiting);
                        break;
                }
            }

            // When the controller is stopped, every block loses its trace state so nothing is
            // highlighted; the connector state list is not rebuilt in this branch.
            if (_Project.ControllerCom.Status.Mode == DeviceModes.Stop)
            {
                foreach (BlockBase block in _Flowchart.Blocks)
                {
                    block.EasyTracState.Clear();
                }
            }
            else
            {
                // States are cleared before the new ones are applied so that values from the
                // previous update cannot carry over to blocks the status no longer marks.
                foreach (BlockBase block in _Flowchart.Blocks)
                {
                    block.EasyTracState.Clear();
                }
                
                bool flowchartHasError = false;
                int index;
                SortedList<BlockAddress, EasyTracBlockInfo> map;
                // The map for this execution order links each block address to its slot in
                // easyTracStatus.BlockStatus.
                map = _Project.EzTracBlockMapList[EasyTracExecutionOrder];

                foreach (BlockBase block in _Flowchart.Blocks)
                {
                    // Every block address must be present in the map, because the SortedList
                    // indexer throws for a missing key.
                    index = map[block.Address].EasyTracIndex;
                    block.EasyTracState.FCEState = easyTracStatus.BlockStatus[index];
                    // Begin and return blocks show the chart's own mode. Every other block feeds
                    // flowchartHasError, which becomes true once any of them has a block state
                    // other than Disabled.
                    if (block.Type == BlockTypes.BeginBlock || block.Type == BlockTypes.Return)
                    {
                        switch (easyTracStatus.Mode)
                        {
                            case FlowchartModes.Disabled:
                                block.EasyTracState.SetFlowchartState(EasyTracStates.Disabled);
                                break;
                            case FlowchartModes.Waiting:
                                block.EasyTracState.SetFlowchartState(EasyTracStates.Waiting);
                                break;
                            case FlowchartModes.Enabled:
                                block.EasyTracState.SetFlowchartState(EasyTracStates.Enabled);
                                break;
                        }
                    }
                    else
                    {
                        flowchartHasError |= (block.EasyTracState.BlockState != EasyTracStates.Disabled);
                    }
                }
                // Find disabled flowcharts with waiting blocks
                if (easyTracStatus.Mode == FlowchartModes.Disabled && flowchartHasError)
                {
                    // Example: the chart mode is Disabled but a Move block reports Waiting, so the
                    // flag is true and the first block in the collection is given the Waiting
                    // block state to show that the disabled chart still has active blocks.
                    _Flowchart.Blocks[0].EasyTracState.SetBlockState(EasyTracStates.Waiting);
                }
                // One entry per connector, all set to Disabled, kept in the same order as
                // _FCEConnectors so CCP_FindConnectorIndex results can index it directly.
                _EasyTracConnectorStates = new List<EasyTracStates>();
                for (index = 0; index < _FCEConnectors.Count; index++)
                {
                    _EasyTracConnectorStates.Add(EasyTracStates.Disabled);
                }


                // When the chart is disabled, every connector stays Disabled whatever its blocks
                // report.
                if (easyTracStatus.Mode != FlowchartModes.Disabled)
                {
                    foreach (BlockBase block in _Flowchart.Blocks)
                    {
                        if (block.EasyTracState.BlockState == EasyTracStates.Disabled)
                        {
                            continue;
                        }
                        // The switch tests only the name of the block's direct base class. Blocks
                        // whose direct base is neither name, including classes two levels below
                        // those bases, add no connector state.
                        switch (block.GetType().BaseType.UnderlyingSystemType.Name)
                        {
                            case "OneDestinationBlock":
                                // A connection whose DestBlock is null is an unconnected output
                                // and gives no connector to colour.
                                Connection pDest = block.Connections.Find(Connections.OutConnection);
                                if (pDest.DestBlock != null)
                                {
                                    // CCP_FindConnectorIndex returns -1 when no drawn connector
                                    // starts at that block and anchor; in that case the entry is
                                    // skipped.
                                    index = CCP_FindConnectorIndex(block.Address, pDest.SourceAnchor);
                                    if (index != -1)
                                    {
                                        _EasyTracConnectorStates[index] = block.EasyTracState.OutState;
                                    }
                                }
                                break;
                            case "TwoDestinationBlock":
                                // The Yes and No outputs are set separately, so a decision block
                                // can show one branch active while the other stays disabled.
                                Connection yes = block.Connections.Find(Connections.YesConnection);
                                if (yes.DestBlock != null)
                                {
                                    index = CCP_FindConnectorIndex(block.Address, yes.SourceAnchor);
                                    if (index != -1)
                                    {
                                        _EasyTracConnectorStates[index] = block.EasyTracState.YesState;
                                    }
                                }
                                Connection no = block.Connections.Find(Connections.NoConnection);
                                if (no.DestBlock != null)
                                {
                                    index = CCP_FindConnectorIndex(block.Address, no.SourceAnchor);
                                    if (index != -1)
                                    {
                                        _EasyTracConnectorStates[index] = block.EasyTracState.NoState;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            return true;
        }
        #endregion EasyTracUpdate

        #region EasyTracCleanUp
        /// <summary>
        /// Clears the trace state of every block and restores the plain chart name as the title;
        /// _EasyTracConnectorStates is left as it is.
        /// </summary>
        internal override void EasyTracCleanUp()
        {
            // If we had trace disabled, reset flowcharts to normal
            foreach (BlockBase block in _Flowchart.Blocks)
                block.EasyTracState.Clear();

            Text = _Flowchart.Name;
        }
        #endregion EasyTracCleanUp

        #region FilePrint
        private void FilePrint(object sender, EventArgs e)
        {
            // Called before the modal dialog opens.
            ResetDrawMode();
            using (PrintDialog prtDlg = new PrintDialog())
            {
                // Only whole-document printing to a real printer is offered, which matches
                // FlowChart_Print always starting at row 0.
                prtDlg.AllowCurrentPage = false;
                prtDlg.AllowPrintToFile = false;
                prtDlg.AllowSelection = false;
                prtDlg.AllowSomePages = false;
                // Preselects the printer used last time, if one was recorded.
                if (App.LastPrinter.Length > 0) prtDlg.PrinterSettings.PrinterName = App.LastPrinter;
                if (prtDlg.ShowDialog() == DialogResult.OK)
                {
                    // The chosen printer is remembered as soon as the dialog is accepted, before
                    // printing starts.
                    App.LastPrinter = prtDlg.PrinterSettings.PrinterName;
                    try
                    {
                        // A new PrintInfo with FirstTime set makes FlowChart_Print recompute the
                        // layout for this printer and start again from row 0.
                        _PrintInfo = new PrintInfo();
                        _PrintInfo.FirstTime = true;
                        _FlowChartDocument = new System.Drawing.Printing.PrintDocument();
                        _FlowChartDocument.PrinterSettings.PrinterName = prtDlg.PrinterSettings.PrinterName;
                        _FlowChartDocument.PrintPage += FlowChart_Print;
                        // Print runs synchronously and raises PrintPage once per page until the
                        // handler sets HasMorePages to false.
                        _FlowChartDocument.Print();
                        _FlowChartDocument.PrintPage -= FlowChart_Print;
                        _FlowChartDocument.Dispose();
                    }
                    catch (Exception ex)
                    {
                        // Any exception while printing, including one thrown by FlowChart_Print
                        // for an unknown block type, is shown with its message.
                        MessageBox.Show(string.Format(FlowChart_Resources.Error_SpoolerError, ex.Message), FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        #endregion FilePrint

        #region FilePrintPreview
        private void FilePrintPreview(object sender, EventArgs e)
        {
            ResetDrawMode();
            // Print state is reset here as well, so a preview always starts from the first row
            // with a freshly computed layout.
            _PrintInfo = new PrintInfo();
            _PrintInfo.FirstTime = true;
            _FlowChartDocument = new System.Drawing.Printing.PrintDocument();
            // A new PrintDocument targets the default printer; with no printers installed or no
            // default printer name, an error is shown and no preview opens.
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0 || _FlowChartDocument.PrinterSettings.PrinterName.Length == 0)
            {
                MessageBox.Show(FlowChart_Resources.Error_NoDefaultPrinter, FlowChart_Resources.Error_NoDefaultPrinter_T, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                _FlowChartDocument.PrintPage += FlowChart_Print;
                using (DlgChartPrintPreview prtDlg = new DlgChartPrintPreview())
                {
                    prtDlg.Text = _Flowchart.Name;
                    // The preview dialog gets 90% of the host's client area; for example, a
                    // 1000x800 host gives a 900x720 dialog.
                    prtDlg.ClientSize = new Size(Convert.ToInt32(_Host.ClientRectangle.Width * 0.9), Convert.ToInt32(_Host.ClientRectangle.Height * 0.9));
                    prtDlg.StartPosition = FormStartPosition.CenterParent;
                    // The dialog receives the document with FlowChart_Print already attached, so
                    // the preview pages come from the same code as real printing.
                    prtDlg.Setup(_FlowChartDocument, this);
                    prtDlg.ShowDialog();
                }
                // The handler is detached and the document disposed only after the modal dialog
                // has closed.
                _FlowChartDocument.PrintPage -= FlowChart_Print;
                _FlowChartDocument.Dispose();
            }
        }
        #endregion FilePrintPreview

        #region FlowChart_Print
        /// <summary>
        /// Runs once per page. The first call fixes the page geometry, zoom and last used row in
        /// _PrintInfo; each call then draws a header and footer, rulers, cells, segments and notes
        /// for one band of rows, and advances CurrentRow.
        /// </summary>
        private void FlowChart_Print(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            int startPage;
            int endPage;

            if (_PrintInfo.FirstTime)
            {
                // The height of "W" times 1.2 is used as the height of the header and footer text
                // strips.
                SizeF font = g.MeasureString("W", Font);
                font.Height = Convert.ToSingle(font.Height * 1.2);
                // The border starts one text strip below the top and loses two strips of height,
                // one each for header and footer; its width is the page width minus 75.
                _PrintInfo.BorderRect = Rectangle.Ceiling(new RectangleF(e.PageBounds.X, e.PageBounds.Y + font.Height, e.PageBounds.Width - 75, e.PageBounds.Height - (font.Height * 2)));
                // The chart area is inset 20 units from the border's top left, leaving room for
                // the column ruler above and the row ruler to the left.
                _PrintInfo.FlowChartRect = new Rectangle(_PrintInfo.BorderRect.X + 20, _PrintInfo.BorderRect.Y + 20, _PrintInfo.BorderRect.Width - 20, _PrintInfo.BorderRect.Height - 20);
                // The zoom makes five cell columns fill the chart width; for example, a 750-wide
                // area and a cell width of 300 give 150 per column and a zoom of 0.5.
                _PrintInfo.Zoom = (_PrintInfo.FlowChartRect.Width / 5f) / DrawingMetrics.CellSize.Width;
                // Continuing that example with a cell height of 300 and an area height of 1000: a
                // scaled cell is 150 high, 1000/150 is about 6.67, which rounds to 7, and
                // subtracting 1 gives 6 rows per page.
                _PrintInfo.RowsPerPage = Convert.ToInt32(_PrintInfo.FlowChartRect.Height / (DrawingMetrics.CellSize.Height * _PrintInfo.Zoom)) - 1;
                // The chart height is snapped to a whole number of rows, which is 6 x 150 = 900 in
                // the example.
                _PrintInfo.FlowChartRect.Height = Convert.ToInt32(_PrintInfo.RowsPerPage * (DrawingMetrics.CellSize.Height * _PrintInfo.Zoom));
                _PrintInfo.CurrentRow = 0;
                _PrintInfo.FirstTime = false;
                _PrintInfo.PageText = new List<BlockText>();
                // The header and footer texts are computed once and reused on every page: project
                // name at top left, chart name right-aligned to the border edge, and print time at
                // bottom left.
                _PrintInfo.PageText.Add(new BlockText(_Project.Name, new PointF(e.PageBounds.X, (float)e.PageBounds.Y)));
                _PrintInfo.PageText.Add(new BlockText(_Flowchart.Name, new PointF(_PrintInfo.BorderRect.X + _PrintInfo.BorderRect.Width - e.Graphics.MeasureString(_Flowchart.Name, Font).Width, (float)e.PageBounds.Y)));
                _PrintInfo.PageText.Add(new BlockText(DateTime.Now.ToString("f"), new PointF(e.PageBounds.X, e.PageBounds.Y + e.PageBounds.Height - font.Height)));
                SizeF pn = e.Graphics.MeasureString("Page 99", Font);
                // The page number is right-aligned using the width of the sample text "Page 99".
                _PrintInfo.PageNumberPt = new PointF(e.PageBounds.X + e.PageBounds.Width - e.Graphics.MeasureString("Page 99", Font).Width, e.PageBounds.Y + e.PageBounds.Height - font.Height);
                _PrintInfo.PageNumber = 0;
                _PrintInfo.lastRow = 0;
                // lastRow ends up one past the last row that has any non-empty cell in the five
                // columns. For example, content on rows 0 and 4 gives 5; an empty chart gives 0.
                for (int r = 0; r < FlowChartContainer.NumberOfRows; r++)
                    for (int c = 0; c < 5; c++)
                        if (!_Cells.IsEmpty(r, c))
                        {
                            _PrintInfo.lastRow = r + 1;		// 1 based
                        }
            }

            // Despite their names, startPage and endPage are row indices: the band runs from
            // startPage up to, but not including, endPage.
            startPage = _PrintInfo.CurrentRow;
            endPage = startPage + _PrintInfo.RowsPerPage;
            // Example: with lastRow 10 and RowsPerPage 6, page 1 prints rows 0 to 5 and asks for
            // more; page 2 starts at 6, its end of 12 is clamped to 10, and printing stops.
            if (endPage > _PrintInfo.lastRow)
            {
                endPage = _PrintInfo.lastRow;
                e.HasMorePages = false;
            }
            else
            {
                e.HasMorePages = true;
            }

            _PrintInfo.PageNumber++;
            _PrintInfo.CurrentRow = endPage;
            // For a monochrome page, the shared drawing cache colours are overwritten with black
            // and white before drawing and reloaded from preferences at the end of this method.
            if (!_FlowChartDocument.DefaultPageSettings.Color)
            {
                // Set black and white
                _DrawingCache.GridPen.Color = Color.Black;
                _DrawingCache.DesignerBrush.Color = Color.White;
                _DrawingCache.BlockFillBrush.Color = Color.White;
                _DrawingCache.BlockTextBrush.Color = Color.Black;
                _DrawingCache.BlockSelectedText = Color.Black;
                _DrawingCache.BlockEdgePen.Color = Color.Black;
                _DrawingCache.LinePen.Color = Color.Black;
                _DrawingCache.LinePenSelected.Color = Color.Black;
                _DrawingCache.LineBrush.Color = Color.Black;
            }

            // Header, footer and page number are drawn in page coordinates, before any transform
            // is applied.
            IEnumerator pgText = _PrintInfo.PageText.GetEnumerator();
            while (pgText.MoveNext()) g.DrawString(((BlockText)pgText.Current).Text, Font, Brushes.Black, ((BlockText)pgText.Current).Address);
            g.DrawString(string.Format("Page {0:00}", _PrintInfo.PageNumber), Font, Brushes.Black, _PrintInfo.PageNumberPt);

            StringFormat rulerFormat = new StringFormat();
            rulerFormat.LineAlignment = StringAlignment.Center;
            rulerFormat.Alignment = StringAlignment.Center;
            float x = 0;
            float cellWidth = DrawingMetrics.CellSize.Width * _PrintInfo.Zoom;
            // Each column header is one scaled cell wide and sits on the border's top edge,
            // shifted right by 20 to clear the row ruler; every translation is undone straight
            // away.
            for (int c = 0; c < 5; c++)
            {
                x = _PrintInfo.BorderRect.X + (c * cellWidth) + 20;
                g.TranslateTransform(x, _PrintInfo.BorderRect.Y);
                Rectangle cr = Rectangle.Ceiling(new RectangleF(0, 0, cellWidth, 20));
                g.DrawRectangle(_DrawingCache.GridPen, cr);
                g.DrawString(App.ColumnNames[c], _DrawingCache.RulerFont, Brushes.Black, cr, rulerFormat);
                g.TranslateTransform(-x, -_PrintInfo.BorderRect.Y);
            }
            // RowHeaderIndex counts rows on this page starting at 0 and sets the position, while
            // rIndex is the absolute row, shown as rIndex + App.FirstRow.
            int RowHeaderIndex = 0;
            float y = 0;
            float cellHeight = DrawingMetrics.CellSize.Height * _PrintInfo.Zoom;
            for (int rIndex = startPage; rIndex < endPage; rIndex++)
            {
                y = _PrintInfo.BorderRect.Y + (RowHeaderIndex * cellHeight) + 20;
                g.TranslateTransform(_PrintInfo.BorderRect.X, y);
                Rectangle cr = Rectangle.Ceiling(new RectangleF(0, 0, 20, cellHeight));
                g.DrawRectangle(_DrawingCache.GridPen, cr);
                g.DrawString(Convert.ToString(rIndex + App.FirstRow), _DrawingCache.RulerFont, Brushes.Black, cr, rulerFormat);
                g.TranslateTransform(-_PrintInfo.BorderRect.X, -y);
                RowHeaderIndex++;
            }

            // The clip limits chart drawing to the rows on this page, so blocks, lines and notes
            // that extend beyond the band are cut off.
            g.SetClip(new Rectangle(_PrintInfo.BorderRect.X, _PrintInfo.BorderRect.Y + 20, _PrintInfo.BorderRect.Width, Convert.ToInt32((endPage - startPage) * (DrawingMetrics.CellSize.Height * _PrintInfo.Zoom))));
            // After this translate and scale, the cell drawing below works in unscaled cell units
            // with row 0 of the page at the origin.
            g.TranslateTransform(_PrintInfo.FlowChartRect.X, _PrintInfo.FlowChartRect.Y);
            g.ScaleTransform(_PrintInfo.Zoom, _PrintInfo.Zoom);
            RowHeaderIndex = 0;
            for (int r = startPage; r < endPage; r++)
            {
                for (int c = 0; c < 5; c++)
                {
                    // Each cell is offset by its column and its row on the page, not its absolute
                    // row, so every page starts drawing at the top.
                    PointF translatePt = new PointF(c * DrawingMetrics.CellSize.Width, RowHeaderIndex * DrawingMetrics.CellSize.Height);
                    g.TranslateTransform(translatePt.X, translatePt.Y);
                    if (_Cells.ContainsBlock(r, c))
                    {
                        Cell thisCell = (Cell)_Cells[r, c];
                        Product_BlockFillColor(thisCell);
                        SegmentPoint anchor;
                        // The anchor passed to the draw calls comes from any line being drawn in
                        // the editor: a default point when none is in progress, otherwise the
                        // start of its first segment, or the segment start point if no segments
                        // exist yet.
                        if (_InProcessSegmentStart.Anchor == Anchors.None)
                        {
                            anchor = new SegmentPoint();
                        }
                        else if (_InProcessLine.Count > 0)
                        {
                            anchor = _InProcessLine[0].Start;
                        }
                        else
                        {
                            anchor = _InProcessSegmentStart;
                        }
                        // The block type chooses the shape; for Return and Begin the shape also
                        // depends on whether the chart is a subchart.
                        switch (thisCell.Block.Type)
                        {
                            case BlockTypes.BeginBlock:
                                _Draw.RoundedBlock(g, _Cells, thisCell, _Selection, _ColorBlocks);
                                break;
                            case BlockTypes.Return:
                                if (thisCell.Block.FlowChart.Type == ChartTypes.Subchart)
                                {
                                    _Draw.RoundedBlock(g, _Cells, thisCell, _Selection, _ColorBlocks);
                                }
                                else
                                {
                                    _Draw.ArrowBlock(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                }
                                break;
                            case BlockTypes.Begin:
                                if (thisCell.Block.FlowChart.Type == ChartTypes.Subchart)
                                {
                                    _Draw.RoundedNoDestBlock(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                }
                                else
                                {
                                    _Draw.ArrowBlock(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                }
                                break;
                            case BlockTypes.Freeze:
                            case BlockTypes.Move:
                            case BlockTypes.Control:
                            case BlockTypes.Call:
                                _Draw.SquareBlock(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                break;
                            case BlockTypes.Wait:
                                if (_Draw.DiamondShapeWaitBlock)
                                {
                                    _Draw.DiamondBlock_OneDestination(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                }
                                else
                                {
                                    _Draw.SquareBlock(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                }
                                break;
                            case BlockTypes.If:
                            case BlockTypes.Compare:
                                _Draw.DiamondBlock(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                break;
                            case BlockTypes.ExStart:
                            case BlockTypes.ExRestart:
                            case BlockTypes.ExAction:
                                // For the Ex block types, the shape depends on the chart type of
                                // the object named in the block's expression.
                                if ((((ExObjectExpression)thisCell.Block.ExpressionObj)).ObjectChartType == ChartTypes.Subchart)
                                {
                                    _Draw.OvalBlock_3D(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                }
                                else
                                {
                                    _Draw.SquareBlock_3D(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                }
                                break;
                            case BlockTypes.UdfCall:
                                _Draw.DiamondBlock_3D(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                break;
                            case BlockTypes.ExStop:
                                _Draw.SquareBlock_3D_Small(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                break;
                            case BlockTypes.ExAbort:
                                _Draw.SquareBlock_3D_Small(g, _Cells, thisCell, _Selection, anchor, _ColorBlocks);
                                break;
                            default:
                                // An unknown block type stops printing here; under FilePrint, the
                                // catch there shows the message.
                                throw new Exception(string.Format("Don't know how to draw a {0}", thisCell.Block.Type));

                        }
                        // Description mode changes only the font used for the inside text.
                        if (_DescriptionMode)
                            _Draw.BlockText(g, thisCell.InsideText, _DrawingCache.BlockTitleDescFont);
                        else
                            _Draw.BlockText(g, thisCell.InsideText, _DrawingCache.BlockInsideTextFont);

                        _Draw.BlockText(g, thisCell.OutsideText, _DrawingCache.BlockOutsideTextFont);
                        // The text brush goes back to the configured block text colour after the
                        // block's text has been drawn, and the block number and destination labels
                        // use that colour.
                        _DrawingCache.BlockTextBrush.Color = _DrawingCache.BlockText;
                        if (App.Config_DisplayBlockNumbers)
                        {
                            // Block numbers are skipped by runtime class name for the four listed
                            // classes.
                            switch (thisCell.Block.GetType().Name)
                            {
                                case "EnableBlock":
                                case "BeginBlock":
                                case "FreezeBlock":
                                case "ReturnBlock":
                                    break;
                                default:
                                    {
                                        string blockNumberText = thisCell.Block.FormattedBlockNumber;
                                        SizeF textSize = g.MeasureString(blockNumberText, _DrawingCache.BlockNumberFont);
                                        PointF loc = new PointF();
                                        // The number is right-aligned to a fixed offset and
                                        // bottom-aligned; two-destination blocks use their own
                                        // vertical offset.
                                        loc.X = DrawingMetrics.BlockNumberOffsetX - textSize.Width;
                                        if (((BlockBase)thisCell.Block) is TwoDestinationBlock)
                                        {
                                            loc.Y = DrawingMetrics.BlockNumberOffsetY2D - textSize.Height;
                                        }
                                        else
                                        {
                                            loc.Y = DrawingMetrics.BlockNumberOffsetY - textSize.Height;
                                        }
                                        g.DrawString(blockNumberText, _DrawingCache.BlockNumberFont, _DrawingCache.BlockTextBrush, loc);
                                        break;
                                    }
                            }
                        }
                        // Decision blocks print the destinations of their right-side and bottom
                        // anchors as column name plus row + App.FirstRow. For example, a
                        // destination at column 2, row 4 with FirstRow 1 prints ColumnNames[2]
                        // followed by 5.
                        if (thisCell.Block.Type == BlockTypes.If || thisCell.Block.Type == BlockTypes.Compare || thisCell.Block.Type == BlockTypes.UdfCall)
                        {
                            Connection yc = thisCell.Block.Connections.Find(Connections.RightSideAnchor_Source);
                            Connection nc = thisCell.Block.Connections.Find(Connections.BottomAnchor_Source);
                            string ynum = string.Empty;
                            string nnum = string.Empty;
                            if (yc.DestBlock != null) ynum = string.Format("{0}{1}", App.ColumnNames[yc.DestBlock.Address.Col], yc.DestBlock.Address.Row + App.FirstRow);
                            if (nc.DestBlock != null) nnum = string.Format("{0}{1}", App.ColumnNames[nc.DestBlock.Address.Col], nc.DestBlock.Address.Row + App.FirstRow);
                            if (ynum != string.Empty) g.DrawString(ynum, _DrawingCache.BlockNumberFont, _DrawingCache.BlockTextBrush, new PointF(280, 150));
                            if (nnum != string.Empty) g.DrawString(nnum, _DrawingCache.BlockNumberFont, _DrawingCache.BlockTextBrush, new PointF(154, 266));
                        }
                        else
                        {
                            // Other blocks print only the destination of their single output, at
                            // the same point used for the bottom label above.
                            Connection nc = thisCell.Block.Connections.Find(Connections.OutConnection);
                            if (nc.DestBlock != null) g.DrawString(string.Format("{0}{1}", App.ColumnNames[nc.DestBlock.Address.Col], nc.DestBlock.Address.Row + App.FirstRow), _DrawingCache.BlockNumberFont, _DrawingCache.BlockTextBrush, new PointF(154, 266));
                        }
                    }
                    // Line segments are drawn for any non-null cell, including cells that hold
                    // only connecting lines and no block.
                    if (_Cells[r, c] != null)
                    {
                        if (_Cells[r, c].Segments.Count > 0)
                        {
                            List<Segment> teSegs = _Cells[r, c].Segments;
                            for (int seg = 0; seg < teSegs.Count; seg++)
                            {
                                // Each segment's incoming direction is taken from the next segment
                                // in the list; the last segment gets the enum value 0.
                                Directions Incomingdirection = (Directions)((seg == teSegs.Count - 1) ? 0 : teSegs[seg + 1].Direction);
                                // Segments are drawn in the Permanent style with trace state None,
                                // so printed pages never show trace colours.
                                _Draw.Segment(g, LineStyles.Permanent, _Cells[r, c].Segments[seg], Incomingdirection, _Cells[r, c], teSegs[seg].Start.Origin, teSegs[seg].End.End, false, true, _CrossOverOption, EasyTracStates.None);
                            }
                        }
                    }
                    // The cell offset is undone so the next cell is placed relative to the page's
                    // chart origin.
                    g.TranslateTransform(-translatePt.X, -translatePt.Y);
                }
                RowHeaderIndex++;
            }

            // Draw Notes
            RectangleF pr = new RectangleF(0f * DrawingMetrics.CellSize.Width, startPage * DrawingMetrics.CellSize.Height, 5 * DrawingMetrics.CellSize.Width, _PrintInfo.RowsPerPage * DrawingMetrics.CellSize.Height);
            // The format is cloned so that changing its flags does not alter the shared
            // GenericDefault instance.
            System.Drawing.StringFormat noteFormat = (System.Drawing.StringFormat)(System.Drawing.StringFormat.GenericDefault.Clone());
            // LineLimit shows only whole lines that fit, and EllipsisCharacter marks text that was
            // cut off.
            noteFormat.FormatFlags = noteFormat.FormatFlags | System.Drawing.StringFormatFlags.LineLimit;
            noteFormat.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // pr is this page's band in unscaled chart units. Each note's rectangle is its cell
            // position plus its LayoutRect, and any note that overlaps the band is drawn, so a
            // note that crosses a page edge appears on both pages, cut by the clip.
            foreach (Note note in _Flowchart.Notes.Values)
            {
                RectangleF nr = new RectangleF(note.Address.Col * DrawingMetrics.CellSize.Width + note.LayoutRect.Left, note.Address.Row * DrawingMetrics.CellSize.Height + note.LayoutRect.Top, note.LayoutRect.Width, note.LayoutRect.Height);
                if (pr.IntersectsWith(nr))
                {
                    // The note's row is made page-relative by subtracting startPage, matching the
                    // cell placement above.
                    PointF translatePt = new PointF(note.Address.Col * DrawingMetrics.CellSize.Width, (note.Address.Row - startPage) * DrawingMetrics.CellSize.Height);
                    g.TranslateTransform(translatePt.X, translatePt.Y);
                    if (note.Border)
                    {
                        g.DrawRectangle(_DrawingCache.BlockEdgePen, note.LayoutRect.Left, note.LayoutRect.Top, note.LayoutRect.Width, note.LayoutRect.Height);
                    }
                    // Center alignment centres both axes; any other alignment places the text at
                    // the top left of the note.
                    noteFormat.LineAlignment = (System.Drawing.StringAlignment)((note.NoteAlignment == NoteAlignments.Center) ? (System.Drawing.StringAlignment.Center) : (System.Drawing.StringAlignment.Near));
                    noteFormat.Alignment = (System.Drawing.StringAlignment)((note.NoteAlignment == NoteAlignments.Center) ? (System.Drawing.StringAlignment.Center) : (System.Drawing.StringAlignment.Near));
                    g.DrawString(string.Format("{0}", note.Text), note.Font, _DrawingCache.BlockTextBrush, note.LayoutRect, noteFormat);
                    g.TranslateTransform(-translatePt.X, -translatePt.Y);
                }
            }
            // Transforms and clip are cleared so the outer border is drawn in page coordinates
            // over the whole page.
            g.ResetTransform();
            g.ResetClip();
            using (Pen borderPen = new Pen(Brushes.Black, 2))
            {
                // The border height is the height of the printed rows plus 20 for the column
                // ruler, so a short last page gets a shorter frame.
                g.DrawRectangle(borderPen, new Rectangle(_PrintInfo.BorderRect.X, _PrintInfo.BorderRect.Y, _PrintInfo.BorderRect.Width, Convert.ToInt32((endPage - startPage) * (DrawingMetrics.CellSize.Height * _PrintInfo.Zoom)) + 20));
            }
            if (!_FlowChartDocument.DefaultPageSettings.Color)
            {
                // Return to color
                App.Preferences[pt.Nano_FlowChart].Prefix = "Nano.FlowChart";
                _DrawingCache.GridPen.Color = App.Preferences[pt.Nano_FlowChart].Color("GridLinesColor");
                _DrawingCache.DesignerBrush.Color = App.Preferences[pt.Nano_FlowChart].Color("BackColor");
                _DrawingCache.BlockTextBrush.Color = App.Preferences[pt.Nano_FlowChart].Color("BlockTextColor");
                _DrawingCache.BlockSelectedText = App.Preferences[pt.Nano_FlowChart].Color("BlockSelectedTextColor");
                _DrawingCache.BlockEdgePen.Color = App.Preferences[pt.Nano_FlowChart].Color("BlockBorder");
                _DrawingCache.LinePen.Color = App.Preferences[pt.Nano_FlowChart].Color("ConnectingLinesColor");
                _DrawingCache.LinePenSelected.Color = App.Preferences[pt.Nano_FlowChart].Color("ConnectingLinesSelectedColor");
                _DrawingCache.LineBrush.Color = App.Preferences[pt.Nano_FlowChart].Color("ConnectingLinesColor");
            }
        }
        #endregion FlowChart_Print

        #region mnuWindowLocals_Click
        private void mnuWindowLocals_Click(object sender, EventArgs e)
        {
        }
        #endregion mnuWindowLocals_Click

        #region mnuEdit_DropDownOpening
        private void mnuEdit_DropDownOpening(object sender, EventArgs e)
        {
        }
        #endregion mnuEdit_DropDownOpening

        #region Invalidate
        /// <summary>
        /// Stores the requested mode. All and Layout also invalidate the row and column selector
        /// panels, and Layout first re-lays out all block text. Modes not listed return without
        /// painting.
        /// </summary>
        internal override void Invalidate(RedrawModes RedrawMode)
        {
            _RedrawMode = RedrawMode;
            switch (RedrawMode)
            {
                case RedrawModes.ViewPort:
                    break;
                case RedrawModes.All:
                    RowSelectorPnl.Invalidate();
                    ColSelectorPnl.Invalidate();
                    // The mode is set back to ViewPort before the paint below, so FCE_Paint sees
                    // ViewPort.
                    _RedrawMode = RedrawModes.ViewPort;
                    break;
                case RedrawModes.Layout:
                    Layout_AllText();
                    RowSelectorPnl.Invalidate();
                    ColSelectorPnl.Invalidate();
                    _RedrawMode = RedrawModes.ViewPort;
                    break;
                default:
                    return;
            }
            // Painting is skipped once the chart surface has been disposed, because its handle can
            // no longer be used.
            if (FlowChartContainer.FlowChart.IsDisposed) { return; }
            // Paints at once through FCE_Paint with a Graphics taken from the window handle and
            // disposed by the using block, instead of waiting for a later paint message.
            using (Graphics g = Graphics.FromHwnd(FlowChartContainer.FlowChart.Handle))
            {
                FCE_Paint(this, new PaintEventArgs(g, FlowChartContainer.FlowChart.ClientRectangle));
            }
        }
        #endregion Invalidate
        #endregion Mechanics

    }
}
