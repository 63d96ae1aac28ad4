/*
 * Turns project preferences into cached pens, brushes, fonts and view flags for drawing the
 * flowchart, and carries out editing commands: save-as, data-item offsets, select-all, per-block
 * edit dialogs, yes/no swap, connector deletion, and redraws after a data item or message changes.
 * Preference lookups go through a shared Prefix on App.Preferences[pt.Project], so every Color,
 * Font or Item key resolves under whichever section was set last. Block edits run inside a
 * _Recorder Start/RecordBlockStep pair and end with Stop or Rewind, so an undo entry is kept only
 * when something changed. A changed block is refreshed in this order: UpdateBlockText, UpdateXRef,
 * Layout_CellText, then RedrawCell or a RedrawCellList.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
	{
		/// <summary>
		/// Rebuilds the _DrawingCache drawing objects and editor flags from preferences, switching
		/// Prefix through the main, Blocks, Blocks.EzTrac and Ruler sections and leaving it at
		/// "Nano.FlowChart" on return. Most cached pens and brushes are disposed before being
		/// replaced, so calling this again after the user edits preferences does not leave the old
		/// GDI+ handles alive.
		/// </summary>
		internal override void SetPreferences()
		{
			// Every unqualified key read below, such as "BackColor", is looked up under this
			// section until Prefix is changed again.
			App.Preferences[pt.Project].Prefix = "Nano.FlowChart";
			// Clears the preference error list before this load reads any key.
			App.Preferences[pt.Project].Errors.Clear();

			if (_DrawingCache.DesignerBrush != null)
				_DrawingCache.DesignerBrush.Dispose();

			_DrawingCache.DesignerBrush =
                new SolidBrush(App.Preferences[pt.Project].Color("BackColor"));
			// The control's BackColor and the designer brush come from the same key, so the
			// painted background matches the control's own background.
			FlowChartContainer.FlowChart.BackColor = App.Preferences[pt.Project].Color("BackColor");

			if (_DrawingCache.DesignerSelectedBrush != null)
				_DrawingCache.DesignerSelectedBrush.Dispose();

			// Color.FromArgb(alpha, color) keeps the RGB of the preference color and sets alpha to
			// 50 of 255, about 20 percent opacity, so a selected area is tinted while its content
			// still shows through.
			var selColor = Color.FromArgb(50, App.Preferences[pt.Project].Color("BackColorSelected"));
			_DrawingCache.DesignerSelectedBrush = new SolidBrush(selColor);

            //*** Hot Spot Brush Color ***
			Color myCustomColor = App.Preferences[pt.Project].Color("HotSpotInColor");

			if (_DrawingCache.HotSpotInBrush != null)
				_DrawingCache.HotSpotInBrush.Dispose();

			_DrawingCache.HotSpotInBrush = new SolidBrush(myCustomColor);

			if (_DrawingCache.HotSpotInPen != null)
				_DrawingCache.HotSpotInPen.Dispose();

			// The same hot-spot color feeds both a fill brush and a 2-pixel outline pen, so the
			// filled and outlined parts of a hot spot match.
			_DrawingCache.HotSpotInPen = new Pen(myCustomColor, 2F);

            //*** Hot Spot Out Brush Color ***
			myCustomColor = App.Preferences[pt.Project].Color("HotSpotOutColor");

			if (_DrawingCache.HotSpotOutBrush != null)
				_DrawingCache.HotSpotOutBrush.Dispose();

			_DrawingCache.HotSpotOutBrush = new SolidBrush(myCustomColor);

			if (_DrawingCache.HotSpotOutPen != null)
				_DrawingCache.HotSpotOutPen.Dispose();
			_DrawingCache.HotSpotOutPen = new Pen(myCustomColor, 2F);

            //*** Block Border Color ***
			if (_DrawingCache.BlockEdgePen != null)
				_DrawingCache.BlockEdgePen.Dispose();
			// Border pen is 3 pixels wide; BlockHandlesBrush further down takes its color from
			// this pen, so this must be built first.
			_DrawingCache.BlockEdgePen = new Pen(App.Preferences[pt.Project].Color("BlockBorder"), 3F);
			// Round joins keep the corners of a 3-pixel line from turning into sharp miter points.
			_DrawingCache.BlockEdgePen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

            //*** Grid Line Color ***
			if (_DrawingCache.GridPen != null)
				_DrawingCache.GridPen.Dispose();
			_DrawingCache.GridPen = new Pen(App.Preferences[pt.Project].Color("GridLinesColor"), 1F);

			if (_DrawingCache.SegmentAnchorPen != null)
				_DrawingCache.SegmentAnchorPen.Dispose();
			// Alpha 127 of 255 draws segment anchors at roughly half opacity, so they show without
			// hiding the lines beneath.
			var segColor = Color.FromArgb(127, App.Preferences[pt.Project].Color("SegmentAnchorColor"));
			_DrawingCache.SegmentAnchorPen = new Pen(segColor, 1F);

            //*** Connecting Line Color ***
			if (_DrawingCache.LinePen != null)
				_DrawingCache.LinePen.Dispose();
			_DrawingCache.LinePen = new Pen(App.Preferences[pt.Project].Color("ConnectingLinesColor"), 3F);
			_DrawingCache.LinePen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
			// Arrows use the connecting-line color at alpha 150 with a 1-pixel pen, lighter and
			// thinner than the 3-pixel LinePen.
			var myColor = Color.FromArgb(150, App.Preferences[pt.Project].Color("ConnectingLinesColor"));
			_DrawingCache.ArrowPen = new Pen(myColor, 1F);

			if (_DrawingCache.LineBrush != null)
				_DrawingCache.LineBrush.Dispose();

			_DrawingCache.LineBrush = new SolidBrush(App.Preferences[pt.Project].Color("ConnectingLinesColor"));

            //*** Selected Connecting Line Color ***
			if (_DrawingCache.LinePenSelected != null)
				_DrawingCache.LinePenSelected.Dispose();
			_DrawingCache.LinePenSelected = new Pen(App.Preferences[pt.Project].Color("ConnectingLinesSelectedColor"), 3F);
			_DrawingCache.LinePenSelected.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

            //*** In-Process Line Color ***
			if (_DrawingCache.InProcessLinePen != null)
				_DrawingCache.InProcessLinePen.Dispose();
			_DrawingCache.InProcessLinePen = new Pen(App.Preferences[pt.Project].Color("InProcessLineColor"), 3F);

            //*** In-Process Mouse Line Color ***
			if (_DrawingCache.InProcessMouseLinePen != null)
				_DrawingCache.InProcessMouseLinePen.Dispose();
			_DrawingCache.InProcessMouseLinePen = new Pen(App.Preferences[pt.Project].Color("InProcessMouseLineColor"), 3F);

            //*** Do-Loop Line Color ***
			if (_DrawingCache.DoLoopLinePen != null)
				_DrawingCache.DoLoopLinePen.Dispose();
			// Do-loop lines share the BlockBorder color and width but use the DashDotDot pattern,
			// which tells them apart from ordinary connectors.
			_DrawingCache.DoLoopLinePen = new Pen(App.Preferences[pt.Project].Color("BlockBorder"), 3F);
			_DrawingCache.DoLoopLinePen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;

			if (_DrawingCache.BlockHandlesBrush != null)
				_DrawingCache.BlockHandlesBrush.Dispose();

			_DrawingCache.BlockHandlesBrush = new SolidBrush(_DrawingCache.BlockEdgePen.Color);

            //*** Block Text Color ***
			if (_DrawingCache.BlockTextBrush != null)
				_DrawingCache.BlockTextBrush.Dispose();

			_DrawingCache.BlockTextBrush = new SolidBrush(App.Preferences[pt.Project].Color("BlockTextColor"));
			// Keeps a plain Color copy of the text color alongside the brush, next to the
			// selected-text color read on the next line.
			_DrawingCache.BlockText = _DrawingCache.BlockTextBrush.Color;
			_DrawingCache.BlockSelectedText = App.Preferences[pt.Project].Color("BlockSelectedTextColor");

            //*** Block Background Color ***
			if (_DrawingCache.BlockFillBrush != null)
				_DrawingCache.BlockFillBrush.Dispose();

			// The general block fill is fixed white and not read from preferences; per-type fill
			// colors are read later under the Blocks section.
			_DrawingCache.BlockFillBrush = new SolidBrush(Color.White);

            //*** Block Title Font ***
			_DrawingCache.BlockTitleDescFont = App.Preferences[pt.Project].Font("BlockTitleFont");
			// The Font(family, size, style) constructor measures size in points, so passing
			// SizeInPoints gives the italic font the same point size even if the preference font
			// uses another unit.
			_DrawingCache.BlockDescItalicFont = new Font(_DrawingCache.BlockTitleDescFont.FontFamily, _DrawingCache.BlockTitleDescFont.SizeInPoints, FontStyle.Italic);

            //*** Inside Text Font ***
			_DrawingCache.BlockInsideTextFont = App.Preferences[pt.Project].Font("BlockInsideTextFont");

            //*** Outside Text Font ***
			_DrawingCache.BlockOutsideTextFont = App.Preferences[pt.Project].Font("BlockOutsideTextFont");

            //*** Block Number Font ***
			_DrawingCache.BlockNumberFont = App.Preferences[pt.Project].Font("BlockNumberFont");

			_DrawingCache.SelectedBlockFill = App.Preferences[pt.Project].Color("BlockSelectedColor");

            //*** Message Block Font ***
			_DrawingCache.BlockMessageTextFont = App.Preferences[pt.Project].Font("BlockMessageFont");
			FontFamily mbtmp01 = _DrawingCache.BlockMessageTextFont.FontFamily;
			FontStyle mbtmp02 = _DrawingCache.BlockMessageTextFont.Style;
			// Usable width inside a block is its rectangle width minus the border pen width on
			// each side; for example a 120-wide rectangle with the 3-pixel border leaves 114.
			float mbtmp03 = DrawingMetrics.BlockRect.Width - _DrawingCache.BlockEdgePen.Width * 2;
			// Average character size is measured against the flowchart control's handle with the
			// current zoom factors, so the fit test below follows the zoom in effect when
			// preferences are applied.
			SizeF mbtmp04 = FCEUtil.AverageCharacterSize(_DrawingCache.BlockMessageTextFont, FlowChartContainer.FlowChart.Handle, FlowChartContainer.Zoom.sx, FlowChartContainer.Zoom.sy);
			float mbtmp05 = _DrawingCache.BlockMessageTextFont.Size;

			// Shrinks the message font by 0.1 point until 20 average characters fit across the
			// block. With 114 usable width the limit is 5.7; Size.Ceiling rounds the measured
			// width up, so a width of 5.2 counts as 6 and the loop keeps going until it measures
			// 5.0 or less.
			while (Size.Ceiling(mbtmp04).Width > mbtmp03 / (20))
			{
				// Each smaller font replaces the previous one, so the one being dropped is
				// disposed first.
				_DrawingCache.BlockMessageTextFont.Dispose();
				mbtmp05 -= .1f;
				_DrawingCache.BlockMessageTextFont = new Font(mbtmp01, mbtmp05, mbtmp02);
				mbtmp04 = FCEUtil.AverageCharacterSize(_DrawingCache.BlockMessageTextFont, FlowChartContainer.FlowChart.Handle, FlowChartContainer.Zoom.sx, FlowChartContainer.Zoom.sy);
			}

			// The final measured character size is kept for laying out message thumbnails,
			// matching the font chosen by the loop.
			_DrawingCache.MessageThumbnailCharSize = mbtmp04;

			// Per-type fill colors sit one level down under Blocks; note the Message block reads
			// its fill from the "Display.FillColor" key.
			App.Preferences[pt.Project].Prefix = "Nano.FlowChart.Blocks";
			_DrawingCache.ControlBlockFill = App.Preferences[pt.Project].Color("Control.FillColor");
			_DrawingCache.CompareBlockFill = App.Preferences[pt.Project].Color("Compare.FillColor");
			_DrawingCache.DecisionBlockFill = App.Preferences[pt.Project].Color("Decision.FillColor");
			_DrawingCache.MessageBlockFill = App.Preferences[pt.Project].Color("Display.FillColor");
			_DrawingCache.EnableBlockFill = App.Preferences[pt.Project].Color("Enable.FillColor");
			_DrawingCache.MoveBlockFill = App.Preferences[pt.Project].Color("Move.FillColor");
			_DrawingCache.WaitBlockFill = App.Preferences[pt.Project].Color("Wait.FillColor");

			// Back to the main section, because BackColorEzTrac is stored there and not under
			// Blocks.
			App.Preferences[pt.Project].Prefix = "Nano.FlowChart";
            //*** EzTrac Background Color ***
			if (_DrawingCache.DesignerEzTracBrush != null)
				_DrawingCache.DesignerEzTracBrush.Dispose();

			// Same 50-alpha translucency as the selection brush, so the EzTrac background tints
			// without hiding the chart.
			var eztracColor = Color.FromArgb(50, App.Preferences[pt.Project].Color("BackColorEzTrac"));
			_DrawingCache.DesignerEzTracBrush = new SolidBrush(eztracColor);

			App.Preferences[pt.Project].Prefix = "Nano.FlowChart.Blocks.EzTrac";
			_DrawingCache.EasyTracAlwaysBlockFill = App.Preferences[pt.Project].Color("AlwaysFillColor");

			if (_DrawingCache.EasyTracAlwaysPen != null)
				_DrawingCache.EasyTracAlwaysPen.Dispose();

			// Each EzTrac category keeps both a fill color and a 3-pixel pen built from that
			// color, so outline and fill of a category always agree.
			_DrawingCache.EasyTracAlwaysPen =
                new Pen(new SolidBrush(_DrawingCache.EasyTracAlwaysBlockFill), 3F);

			_DrawingCache.EasyTracSometimesBlockFill = App.Preferences[pt.Project].Color("SomeTimesFillColor");

			if (_DrawingCache.EasyTracSometimesPen != null)
				_DrawingCache.EasyTracSometimesPen.Dispose();

			_DrawingCache.EasyTracSometimesPen =
                new Pen(new SolidBrush(_DrawingCache.EasyTracSometimesBlockFill), 3F);

			_DrawingCache.EasyTracNeverBlockFill = App.Preferences[pt.Project].Color("NeverFillColor");

			if (_DrawingCache.EasyTracNeverPen != null)
				_DrawingCache.EasyTracNeverPen.Dispose();

			_DrawingCache.EasyTracNeverPen =
                new Pen(new SolidBrush(_DrawingCache.EasyTracNeverBlockFill), 3F);

			// Ruler colors and font are read from their own section; "BackColor" here is the
			// ruler's, not the designer's.
			App.Preferences[pt.Project].Prefix = "Nano.FlowChart.Ruler";

            //*** Ruler Brush ***
			if (_DrawingCache.RulerFillBrush != null)
				_DrawingCache.RulerFillBrush.Dispose();

			_DrawingCache.RulerFillBrush = new SolidBrush(App.Preferences[pt.Project].Color("BackColor"));

            //*** Ruler Font Color ***
			if (_DrawingCache.RulerTextBrush != null)
				_DrawingCache.RulerTextBrush.Dispose();

			_DrawingCache.RulerTextBrush = new SolidBrush(App.Preferences[pt.Project].Color("FontColor"));

            //*** Ruler Pen ***
			if (_DrawingCache.RulerEdgePen != null)
				_DrawingCache.RulerEdgePen.Dispose();

			_DrawingCache.RulerEdgePen =
                new Pen(App.Preferences[pt.Project].Color("BorderColor"), 2F);

			_DrawingCache.RulerFont = App.Preferences[pt.Project].Font("Font");

			// Prefix is restored to the main section, which is where it stays once this method
			// returns.
			App.Preferences[pt.Project].Prefix = "Nano.FlowChart";
			// Flag preferences are stored as text; only the exact value "1" turns a flag on, so a
			// missing key or any other value leaves it off.
			_AutoZoom = App.Preferences[pt.Project].Item("AutoZoom") == "1";

			_RowColSelectorVisible = App.Preferences[pt.Project].Item("RowColSelectors") == "1";
			// The row and column selector panels follow one shared preference, so both are always
			// shown or hidden together.
			RowSelectorPnl.Visible = _RowColSelectorVisible;
			ColSelectorPnl.Visible = _RowColSelectorVisible;
			_GridLinesVisible = App.Preferences[pt.Project].Item("GridLines") == "1";
			_AnchorsVisible = App.Preferences[pt.Project].Item("ConnectorAnchors") == "1";
			_ColorBlocks = App.Preferences[pt.Project].Item("ColorBlocks") == "1";
			_AutoRenumber = App.Preferences[pt.Project].Item("AutoNbr") == "1";

			_DescriptionMode = App.Preferences[pt.Project].Item("TextMode") == "1";

			// Only sets the check mark; when TextMode is not "1" the menu item's Checked state is
			// left as it was.
			if (_DescriptionMode)
				mnuViewComments.Checked = true;

			// Any value other than "0", "1" or "2" matches no case, and _CrossOverOption keeps its
			// previous value.
			switch (App.Preferences[pt.Project].Item("CrossOver"))
			{
				case "0": _CrossOverOption = CrossOverOptions.None; break;
				case "1": _CrossOverOption = CrossOverOptions.Break; break;
				case "2": _CrossOverOption = CrossOverOptions.HopOver; break;
			}
		}

		/// <summary>
		/// Copies the chart in the active editor into a newly named chart, opens it in a new editor
		/// window, and then closes this editor without saving. Nothing is created when the chart
		/// limit is reached or the rename dialog is cancelled.
		/// </summary>
		private void FlowchartSaveAs()
		{
			// Ends any drawing mode in progress before modal dialogs take the input.
			ResetDrawMode();

			// Once the product's flowchart limit is reached, nothing is created.
			if (_Project.FlowChartCount >= App.Product.MaxNumberFlowcharts)
			{
				MessageBox.Show(string.Format(Nano_Resources.Error_FlowChartCountExceeded, App.Product.MaxNumberFlowcharts),
								  Nano_Resources.MsgBox_Brarara,
								  MessageBoxButtons.OK,
								  MessageBoxIcon.Error);
				return;
			}
			// A default name is proposed, and the user can change it in the rename dialog before
			// anything is added to the project.
			string newName = _Host.GetDefaultChartName(ChartTypes.FlowChart);

			using (var dlgRename = new DlgFlowChartRename())
			{
				dlgRename.SetupShowCancel(_Host, _Project, newName, false);
				dlgRename.StartPosition = FormStartPosition.CenterParent;
				dlgRename.ShowDialog();

				if (dlgRename.Result != DialogResult.OK)
					return;

				newName = dlgRename.FlowChartName;
			}

			_Project.AddFlowChart(newName, ChartTypes.FlowChart, false);
			// AddFlowChart appends, so the new chart is taken as the last entry of the list.
			FlowChart newFlowChart = _Project.FlowCharts[_Project.FlowCharts.Count - 1];

			// The source chart and connectors come from the host's active MDI child window, read
			// before the new editor is added.
			FlowChart editorFlowChart = ((FrmFlowChartEditor)_Host.ActiveMdiChild).FlowChart;
			FCEConnectorList editorConnectors = ((FrmFlowChartEditor)_Host.ActiveMdiChild).FCEConnectors;

			newFlowChart.CopyFrom(editorFlowChart);
			// The new editor is appended to the host's session list and then fetched back as the
			// last entry.
			_Host.FlowChartSessions.Add(new FrmFlowChartEditor(_Host));

			FrmLogicEditorBase newEditor = _Host.FlowChartSessions[_Host.FlowChartSessions.Count - 1];
			newEditor.FCEConnectors = editorConnectors;
			newEditor.Project = _Project;
			newEditor.FlowChart = newFlowChart;
			newEditor.Text = newFlowChart.Name;
			// The copy is saved before the window is shown, so it exists in the project even
			// though this editor closes without saving.
			newEditor.Save();
			// Stores the LastFlowChart entry under the project section and writes the serialized
			// preferences back into the project; Prefix stays at "Nano.Project" afterwards.
			App.Preferences[pt.Project].Prefix = "Nano.Project";
			App.Preferences[pt.Project].UpdateDataElementEx("LastFlowChart", Name);
			_Project.Preferences = App.Preferences[pt.Project].PreferencesContent();
			newEditor.WindowState = _Host.InitialState;
			newEditor.MdiParent = _Host;
			newEditor.Show();
			newEditor.Open(_Errors, false);
			newEditor.BringToFront();
			_Host.FlowChartMenuCheckStateUpdate();
			FlowChartRenamed();

			// This editor closes without saving; the work continues in the new window.
			_CloseOption = CloseOptions.CloseNoSave;

			Close();
		}

		/// <summary>
		/// Applies the project's DataItemOffsets to every block in the current selection after the
		/// user confirms the offsets dialog. Does nothing while App.OnLine is true, and only the
		/// selected blocks are changed.
		/// </summary>
		private void EditOffsetDataItems()
		{
			if (App.OnLine)
				return;

			using (var dlgOffsets = new DlgOffsetDataItems())
			{
				dlgOffsets.Setup(_Host, _Project);
				DialogResult diagResult = dlgOffsets.ShowDialog();

				if (diagResult == DialogResult.OK)
				{
                    // Only selected cells are visited; BlockEdit selects all cells beforehand when
                    // offsets are requested for the whole chart.
                    foreach (BlockAddress bA in _Selection.BlockAddresses)
                    {
                        BlockBase blk = _Cells[bA].Block;
                        Debug.Assert(!blk.Deleted, "!block.Deleted");

                        if (blk != null)
                        {
                            blk.OffsetDataItems(_Project.DataItemOffsets);
                            blk.UpdateBlockText();
                        }
                    }

					// After every selected block is changed, the cross-reference is rebuilt once,
					// all text is laid out again and the whole surface is redrawn.
					_Flowchart.RegenerateXRef();
					Layout_AllText();
					Invalidate(RedrawModes.All);
				}
			} // end using (var dlgOffsets = new DlgOffsetDataItems())
		} // end private void EditOffsetDataItems()

		/// <summary>
		/// Replaces the selection with every grid cell that holds a block, segments or a note,
		/// scanning rows and columns from zero to the container's counts. Empty cells are skipped,
		/// and only the visible viewport is redrawn.
		/// </summary>
		private void SelectAll()
		{
			Selection_Clear();

			for (int row = 0; row < FlowChartContainer.NumberOfRows; row++)
			{
				for (int col = 0; col < FlowChartContainer.NumberOfCols; col++)
				{
					if (_Cells.ContainsBlock(row, col) || _Cells.ContainsSegments(row, col) || _Cells.ContainsNote(row, col))
					{
						Selection_AddCell(new BlockAddress(row, col));
					}
				}
			}

			Invalidate(RedrawModes.ViewPort);
		} // end private void SelectAll()

		/// <summary>
		/// Menu handler that opens the block editor on its Expression tab.
		/// </summary>
		private void BlockEditExpression(object sender, EventArgs e)
		{
			BlockEdit(EditDialogTab.Expression);
		}

		/// <summary>
		/// Menu handler that opens the block editor on its Properties tab.
		/// </summary>
		private void BlockEditProperties(object sender, EventArgs e)
		{
			BlockEdit(EditDialogTab.Properties);
		}

		/// <summary>
		/// Edits the block in the cell under the mouse (_Mouse.Row, _Mouse.Col) with the dialog
		/// chosen by its type, opening on initialTab. The block's state is recorded before any
		/// dialog runs; a block type not listed in the switch leaves dataChanged false, so the
		/// recording is rewound.
		/// </summary>
		private void BlockEdit(EditDialogTab initialTab)
		{
			ResetDrawMode();

            _PopUpMenu = false;

            BlockBase block = _Cells[_Mouse.Row, _Mouse.Col].Block;
			// The undo step is opened and the block's current state recorded before the dialog can
			// change it, so undo can restore the state from before the edit.
			_Recorder.Start(RecorderOperationTypes.Edit, 
				String.Format(FlowChart_Resources.UnDo_Item_BlockType, FCEUtil.BlockName(block.Type)));
			_Recorder.RecordBlockStep(RecorderStepActions.Change, block);

			bool dataChanged = false;

			switch (_Cells[_Mouse.Row, _Mouse.Col].Block.Type)
			{
                case BlockTypes.Begin:

                    using (var dlgBeginEdit = new DlgEditBegin())
                    {
                        dlgBeginEdit.Setup(_Host, this, _Cells[_Mouse.Row, _Mouse.Col].Block, initialTab);
                        dlgBeginEdit.ShowDialog();

                        if (dlgBeginEdit.Result == DialogResult.OK)
                        {
                            dataChanged = dlgBeginEdit.HasChanges;
                            block.UpdateBlockText();
                            block.UpdateXRef();
                            Layout_CellText(_Cells[block.Row, block.Col]);
                            RedrawCell(block.Address);

                            // A Begin block can request offsets for the whole chart: offsets are
                            // seeded from the chart's cross-reference, every cell is selected so
                            // EditOffsetDataItems sees all blocks, and the selection is cleared
                            // afterwards.
                            if (dlgBeginEdit.OffsetRequested)
                            {
                                _Project.DataItemOffsets.SetFromFlowchartXRef(_Project.XRef, _Flowchart);
                                SelectAll();
                                EditOffsetDataItems();
                                Selection_Clear();
                            } // end if (dlgBeginEdit.offsetsRequested)
                        } // end if (DlgBeginEdit.DialogResult = DialogResult.Ok)
                    } // end using (DlgBeginEdit dlg = new DlgBeginEdit())
                    break;

                case BlockTypes.Control:

                    using (var dlgControlEdit = new DlgEditControl())
                    {
                        dlgControlEdit.Setup(_Host, this, _Cells[_Mouse.Row, _Mouse.Col].Block, initialTab);
                        dlgControlEdit.ShowDialog();

                        if (dlgControlEdit.Result == DialogResult.OK)
                        {
                            dataChanged = dlgControlEdit.HasChanges;
                            block.UpdateBlockText();
                            block.UpdateXRef();
                            Layout_CellText(_Cells[block.Row, block.Col]);
                            RedrawCell(block.Address);
                        }

                        dlgControlEdit.Close();
                    }
                    break;

                case BlockTypes.Compare:

                    using (var dlgCompareEdit = new DlgEditCompare())
                    {
                        dlgCompareEdit.Setup(_Host, this, _Cells[_Mouse.Row, _Mouse.Col].Block, initialTab);
                        dlgCompareEdit.ShowDialog();

                        if (dlgCompareEdit.Result == DialogResult.OK)
                        {
                            dataChanged = dlgCompareEdit.HasChanges();
                            block.UpdateBlockText();
                            block.UpdateXRef();
                            Layout_CellText(_Cells[block.Row, block.Col]);
                            RedrawCell(block.Address);
                        }

                        dlgCompareEdit.Close();
                    }
                    break;

                // Decision, Enable and NoOp blocks share one edit dialog.
                case BlockTypes.Decision:
                case BlockTypes.Enable:
                case BlockTypes.NoOp:
				    using (var dlgDecisionEdit = new DlgEditDecision())
				    {
					    dlgDecisionEdit.Setup(_Host, this, _Cells[_Mouse.Row, _Mouse.Col].Block, initialTab);
					    dlgDecisionEdit.ShowDialog();

					    if (dlgDecisionEdit.Result == DialogResult.OK)
					    {
                            dataChanged = dlgDecisionEdit.HasChanges();
						    block.UpdateBlockText();
						    block.UpdateXRef();
						    Layout_CellText(_Cells[block.Row, block.Col]);
						    RedrawCell(block.Address);
					    }

                        dlgDecisionEdit.Close();
				    } // end using (DlgDecisionEdit dlg = new DlgDecisionEdit())
				    break;

                case BlockTypes.Calculate:

                    using (var dlgMathEdit = new DlgEditMath())
				    {
					    dlgMathEdit.Setup(_Host, this, _Cells[_Mouse.Row, _Mouse.Col].Block, initialTab);
					    dlgMathEdit.ShowDialog();

					    if (dlgMathEdit.Result == DialogResult.OK)
					    {
                            dataChanged = dlgMathEdit.HasChanges();
						    block.UpdateBlockText();
						    block.UpdateXRef();
						    Layout_CellText(_Cells[block.Row, block.Col]);
						    RedrawCell(block.Address);
					    }
                    } // end using (DlgMathEdit dlg = new DlgMathEdit())
					break;

                case BlockTypes.Message:

				    using (var dlgMessageEdit = new DlgEditMessage())
				    {
					    dlgMessageEdit.Setup(_Host, this, _Cells[_Mouse.Row, _Mouse.Col].Block, initialTab);
					    dlgMessageEdit.ShowDialog();

					    if (dlgMessageEdit.Result == DialogResult.OK)
					    {
                            dataChanged = dlgMessageEdit.HasChanges();
						    block.UpdateBlockText();
						    block.UpdateXRef();
						    Layout_CellText(_Cells[block.Row, block.Col]);
						    RedrawCell(block.Address);
					    }

                        dlgMessageEdit.Close();
				    }
                    break;

                case BlockTypes.Move:

				    using (var dlgMoveEdit = new DlgEditMove())
				    {
					    dlgMoveEdit.Setup(_Host, this, _Cells[_Mouse.Row, _Mouse.Col].Block, initialTab);
					    dlgMoveEdit.ShowDialog();

					    if (dlgMoveEdit.Result == DialogResult.OK)
					    {
                            dataChanged = dlgMoveEdit.HasChanges();
						    block.UpdateBlockText();
						    block.UpdateXRef();
						    Layout_CellText(_Cells[block.Row, block.Col]);
						    RedrawCell(block.Address);
					    }

                        dlgMoveEdit.Close();
				    }
                    break;

                case BlockTypes.ExAction:
                case BlockTypes.ExTest:
                case BlockTypes.ExStop:
                case BlockTypes.StartAndOrWaitOnChart:
                case BlockTypes.Resume:
                case BlockTypes.ExAbort:

                    using (var dlgExObjEdit = new DlgEditExObject())
				    {
                        // The expression and the chart it referenced are captured before the
                        // dialog opens, so after OK editorFlowChart still names the chart the
                        // block pointed to before the edit.
                        var objExpr = _Cells[_Mouse.Row, _Mouse.Col].Block.ExpressionObj as ExObjectExpression;
                        FlowChart editorFlowChart = objExpr.ObjectChart;

					    dlgExObjEdit.Setup(_Host, this, _Cells[_Mouse.Row, _Mouse.Col].Block, initialTab);
					    dlgExObjEdit.ShowDialog();

					    if (dlgExObjEdit.Result == DialogResult.OK)
					    {
                            dataChanged = dlgExObjEdit.HasChanges;
						    block.UpdateBlockText();
						    block.UpdateXRef();
                            Layout_CellText(_Cells[block.Row, block.Col]);
						    RedrawCell(block.Address);

                        // For a start-chart or resume block that targets a task chart, the cell
                        // directly below may hold a matching test block that should follow the
                        // same change.
                        if ((_Cells[_Mouse.Row, _Mouse.Col].Block.Type == BlockTypes.StartAndOrWaitOnChart)
                            || (_Cells[_Mouse.Row, _Mouse.Col].Block.Type == BlockTypes.Resume))
                        {
                            Debug.Assert(objExpr != null, "objExpr != null");
                            if (objExpr.ObjectChart.Type == ChartTypes.TaskChart)
                            {
                                // The cell below is checked for null first; the as-cast gives null
                                // when that cell's block is not an ExTestBlock.
                                var nextBlock = _Cells[_Mouse.Row + 1, _Mouse.Col] != null
                                    ? _Cells[_Mouse.Row + 1, _Mouse.Col].Block as ExTestBlock
                                    : null;

                                if (nextBlock != null)
                                {
                                    var testExpr = nextBlock.ExpressionObj as ExObjectExpression;
                                    Debug.Assert(testExpr != null, "testExpr != null");

                                    // The user is asked only when the test block pointed at the
                                    // same chart this block used before editing and the dialog
                                    // reported a change. For example, a start block at row 4 col 2
                                    // and a test block at row 5 col 2 that both referenced one
                                    // task chart.
                                    if ((testExpr.ObjectChart == editorFlowChart) && dataChanged)
                                    {
                                        if (DialogResult.Yes == MessageBox.Show(String.Format("Change Test Task Done block at {0}?", nextBlock.Address), "Start Task Block", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                        {
                                            // Copies the edited expression text onto the test
                                            // block, then refreshes it the same way as the edited
                                            // block.
                                            nextBlock.ExpressionStr = block.ExpressionStr;
                                            nextBlock.UpdateBlockText();
                                            nextBlock.UpdateXRef();
                                            Layout_CellText(_Cells[nextBlock.Address]);
                                            RedrawCell(nextBlock.Address);
                                        }
                                    }
                                } // end if (nextBlock != null)
                            } // end if (objExpr.ObjectChart.Type == ChartTypes.TestOrderChart)
                        } 
                    
						// After OK the dialog can also ask to open the referenced chart or its
						// information view.
						switch (dlgExObjEdit.Action)
						{
							case DlgEditExObject.ObjectAction.ViewChart:
								OpenObjectChart(null, null);
								break;
							case DlgEditExObject.ObjectAction.ViewInfo:
								OpenObjectInformation(null, null);
								break;
						}
                    } // end if (dlgExObjEdit.Result == DialogResult.OK)                
				    }
                    break;

                case BlockTypes.Wait:

				    using (var dlgWaitEdit = new DlgEditWait())
				    {
					    dlgWaitEdit.Setup(_Host, this, _Cells[_Mouse.Row, _Mouse.Col].Block, initialTab);
					    dlgWaitEdit.ShowDialog();

					    if (dlgWaitEdit.Result == DialogResult.OK)
					    {
                            dataChanged = dlgWaitEdit.HasChanges();
						    block.UpdateBlockText();
						    block.UpdateXRef();
						    Layout_CellText(_Cells[block.Row, block.Col]);
						    RedrawCell(block.Address);
					    }

                        dlgWaitEdit.Close();
				    }
                    break;
            }

			// Stop keeps the undo entry; Rewind drops it when the dialog was cancelled or reported
			// no change.
			if (dataChanged)
				_Recorder.Stop();
			else
				_Recorder.Rewind();
		} // end private void BlockEdit(EditDialogTab initialTab)

		/// <summary>
		/// Swaps the yes and no exits of the block under the mouse as one undoable step. The block
		/// state is recorded with the SwapYesNo action before the swap, and the step is always
		/// kept.
		/// </summary>
		private void Block_EditYesNo(object sender, EventArgs e)
		{
            _PopUpMenu = false;
  			Cell cell = _Cells[_Mouse.Row, _Mouse.Col];
			_Recorder.Start(RecorderOperationTypes.Edit, string.Format(FlowChart_Resources.UnDo_Item_BlockType, FCEUtil.BlockName(cell.Block.Type)));
            _Recorder.RecordBlockStep(RecorderStepActions.SwapYesNo, cell.Block); // Save block state...
            cell.Block.Connections.SwapYesNo();
            // Marks the block as changed so the swap is treated as an edit of the block.
            cell.Block.ChangesMade = true;
			_Recorder.Stop();
			RedrawCell(new BlockAddress(_Mouse.Row, _Mouse.Col));
		}

		private void Block_EditExStart(object sender, EventArgs e)
		{
		}

		private void Block_EditExRestart(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Deletes the connector whose segment starts at the given anchor in the given cell, going
		/// through the normal selection delete path. Throws when that cell is empty; the previous
		/// selection is cleared and lost.
		/// </summary>
		public void DeleteConnector(BlockAddress sourceAddress, Anchors sourceAnchor)
		{
            if (_Cells.IsEmpty(sourceAddress))
                throw new Exception("FrmFlowChartEditor:DeleteConnector Cell passed is null");

            // -1 means no segment in the cell starts at this anchor and address.
            var deleteConnectorID = -1;

            foreach (Segment seg in _Cells[sourceAddress].Segments)
			{
                // Both the anchor and the start address must match, because segments stored in
                // this cell can belong to connectors that start in other cells.
                if ((seg.Start.Anchor == sourceAnchor) && (seg.Start.Address == sourceAddress))
				{
                    deleteConnectorID = seg.ConnectorID;
					break;
				}
			}

			Debug.Assert(deleteConnectorID != -1, "deleteConnectorID != -1");
			Selection_Clear();
            Selection_AddConnector(deleteConnectorID);
            Selection_Delete(EditOpTypes.Delete, true, true, false);
		} // end public void DeleteConnector(BlockAddress sourceAddress, Anchors sourceAnchor)

		/// <summary>
		/// Refreshes the text of every block that references a changed data item. For each
		/// cross-reference row the whole grid is scanned for a block with a matching DAL_ID, so
		/// cost grows as rows times cells: 3 references on a 20 by 10 grid means 600 cell checks. A
		/// row whose Block_ID matches no block in this grid adds nothing.
		/// </summary>
		public void CallBack_DataItemDescriptorChanged(DataItemDescriptor did)
		{
			DataRow[] refs = _Flowchart.Project.XRef.GetReferences(did.ID);
			DataRow[] drx = refs;
			// GetUpperBound(0) of an empty array is -1, so a data item with no references returns
			// at once.
			int upperBoundDRX = drx.GetUpperBound(0);

			if (upperBoundDRX == -1)
				return;

			// Changed cells are collected and redrawn together after the scan instead of one at a
			// time.
			RedrawCellList redList = new RedrawCellList(this);

			for (int i = 0; i <= upperBoundDRX; i++)
			{
				long blockID = Convert.ToInt64(drx[i]["Block_ID"]);

				for (int row = 0; row < FlowChartContainer.NumberOfRows; row++)
				{
					for (int col = 0; col < FlowChartContainer.NumberOfCols; col++)
					{
                        if ((_Cells[row, col] != null) && (_Cells[row, col].Block != null) && _Cells[row, col].Block.DAL_ID == blockID)
						{
							_Cells[row, col].Block.UpdateBlockText();
							Layout_CellText(_Cells[row, col]);
							redList.Add(new BlockAddress(row, col));
						}
					}
				}
			} // end for (int i = 0; i <= upperBoundDRX; i++) linear search rows

			if (redList.Count > 0)
				redList.Redraw();
		} // end public void CallBack_DataItemDescriptorChanged(DataItemDescriptor did)

		/// <summary>
		/// Refreshes the layout of blocks in this chart that reference the given message ID. Rows
		/// are filtered on both chart and data item ID, each block is found through
		/// BlockReferenceForDalID instead of a grid scan, and UpdateBlockText is not called here,
		/// only text layout.
		/// </summary>
		internal override void CallBack_MessageChanged(long MessageID)
		{
			// The filter text is built from the chart's DAL_ID and the message ID, so only rows of
			// this chart that point at this message are returned.
			BusinessObjects.XRefDS.DataItemXrefRow[] xrefs = (BusinessObjects.XRefDS.DataItemXrefRow[])_Project.XRef.DataItemDT.Select(String.Format("Chart_ID={0} AND DataItem_ID={1}", _Flowchart.DAL_ID, MessageID));

			RedrawCellList blkAdds = new RedrawCellList(this);

			foreach (BusinessObjects.XRefDS.DataItemXrefRow xr in xrefs)
			{
				BlockBase blk = _Flowchart.BlockReferenceForDalID(xr.Block_ID);
				Layout_CellText(_Cells[blk.Row, blk.Col]);
				blkAdds.Add(blk.Address);
			}

			// Redraws only when at least one referencing block was found.
			if (blkAdds.Count > 0)
				blkAdds.Redraw();
		} // end internal override void CallBack_MessageChanged(long MessageID)
	}
}
