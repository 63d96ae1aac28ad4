/*
 * Drives the flowchart editor's View and Edit menus, and sets up the initial content of a new
 * chart. The zoom menu items and the host's zoom combo box share one index order, 200% down to
 * 10%. mnuViewZoom_Click turns an item's Tag into that index, and ResetZoomMenu turns the combo's
 * selected index back into check marks. The Edit handlers work through the selection, the
 * project's paste buffer and the _Recorder undo/redo stacks, and EditMenuItemEnable keeps this
 * form's items and the host's items in step. While App.OnLine is set, editing is refused. New()
 * builds the cell grid and the starting blocks for the chart type, may add a help note, and
 * creates a stopped Recorder.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
	{
        #region ToolStrip menus

        #region ViewMenu menu items
		// ===============================
		// Zoom menu item Click events
		// ===============================
        private void mnuViewZoom_Click(object sender, System.EventArgs e)
        {
            // The item's Tag holds a zoom percentage, which maps to a position in _Host.tscboZoom.
            // The case order must match the item order in ResetZoomMenu. For example, Tag 75 gives
            // idx 5, the sixth combo entry. A Tag outside the eleven listed values asserts in
            // debug builds and returns without changing the zoom.
            ToolStripMenuItem zoomMenuItem = sender as ToolStripMenuItem;
            Debug.Assert(zoomMenuItem != null, "zoomMenuItem != null");
            Debug.Assert(zoomMenuItem.Name.StartsWith("mnuViewZoom"), "zoomMenuItem.Name.StartsWith('mnuViewZoom')");
            int idx;

            Int32 zoomFactor = Convert.ToInt32(zoomMenuItem.Tag);
            switch (zoomFactor)
            {
                case 200:
                    idx = 0;
                    break;

                case 175:
                    idx = 1;
                    break;

                case 150:
                    idx = 2;
                    break;

                case 125:
                    idx = 3;
                    break;

                case 100:
                    idx = 4;
                    break;

                case 75:
                    idx = 5;
                    break;

                case 50:
                    idx = 6;
                    break;

                case 25:
                    idx = 7;
                    break;

                case 20:
                    idx = 8;
                    break;

                case 15:
                    idx = 9;
                    break;

                case 10:
                    idx = 10;
                    break;

                default:
                    Debug.Assert(false, "Zoom Factor is invalid");
                    return;
            }
            // The zoom is chosen by selecting in the host's combo box rather than by setting
            // anything on this form.
            _Host.tscboZoom.SelectedIndex = idx;
        }

        /// <summary>
        /// idx is post-incremented after each comparison, so the eleven items are compared against
        /// 0 through 10 in the same order used by mnuViewZoom_Click. At most one item ends up
        /// checked. A SelectedIndex of -1 leaves all items unchecked. The final assert requires the
        /// combo to hold exactly eleven entries.
        /// </summary>
        protected override void ResetZoomMenu()
		{
			int idx = 0;
			mnuViewZoom200.Checked = (_Host.tscboZoom.SelectedIndex == idx++);
			mnuViewZoom175.Checked = (_Host.tscboZoom.SelectedIndex == idx++);
			mnuViewZoom150.Checked = (_Host.tscboZoom.SelectedIndex == idx++);
			mnuViewZoom125.Checked = (_Host.tscboZoom.SelectedIndex == idx++);
			mnuViewZoom100.Checked = (_Host.tscboZoom.SelectedIndex == idx++);
			mnuViewZoom75.Checked = (_Host.tscboZoom.SelectedIndex == idx++);
			mnuViewZoom50.Checked = (_Host.tscboZoom.SelectedIndex == idx++);
			mnuViewZoom25.Checked = (_Host.tscboZoom.SelectedIndex == idx++);
			mnuViewZoom20.Checked = (_Host.tscboZoom.SelectedIndex == idx++);
			mnuViewZoom15.Checked = (_Host.tscboZoom.SelectedIndex == idx++);
			mnuViewZoom10.Checked = (_Host.tscboZoom.SelectedIndex == idx++);
			Debug.Assert(idx == _Host.tscboZoom.Items.Count, "idx == _Host.tbcboZoom.Items.Count");
		}

		/// <summary>
		/// Re-syncing each time the drop-down opens makes the check marks follow zoom changes made
		/// through the combo box.
		/// </summary>
		private void mnuViewZoom_DropDownOpened(object sender, System.EventArgs e)
		{
			ResetZoomMenu();
		}

		// ===============================
		// View Comments Click event
		// ===============================
        private void mnuViewComments_Click(object sender, System.EventArgs e)
        {
            // The item's current Checked state is written to the project preferences under this
            // editor's prefix. The prefix must be set before UpdateDataElement, because the
            // preferences object is shared. The value is then read back, so _DescriptionMode holds
            // whatever was stored.
            this._DescriptionMode = this.mnuViewComments.Checked;
            App.Preferences[pt.Project].Prefix = this._PreferencesPrefix;
            App.Preferences[pt.Project].UpdateDataElement("TextMode", this._DescriptionMode ? "1" : "0");
            this._DescriptionMode = App.Preferences[pt.Project].Item("TextMode") == "1";
            // Block text is laid out again for the new comment or expression display mode.
            Layout_AllText();
        }

		// ===============================
		// View Notes Click event
		// ===============================
        private void mnuViewNotes_Click(object sender, System.EventArgs e)
        {
            // The menu check and the host flag must agree before toggling. Afterwards the check is
            // copied from the host.
            Debug.Assert(mnuViewNotes.Checked == _Host.ViewNotes);
            _Host.ViewNotes = !_Host.ViewNotes;
            mnuViewNotes.Checked = _Host.ViewNotes;
            // A redraw is only needed when the chart has notes to show or hide.
            if (_Flowchart.Notes.Count > 0)
            {
                Invalidate(RedrawModes.ViewPort);
            }
        }

		// ===============================
		// View Block Magnifier Click event
		// ===============================
        private void mnuViewBlockMagnifier_Click(object sender, System.EventArgs e)
        {
			// Only the disable path hides the magnifier window. Enabling just sets the flag.
			if (_Host.BlockMagnifierForm != null && _Host.BlockMagnifierEnabled) {
				_Host.BlockMagnifierForm.Visible = false;
			}
			_Host.BlockMagnifierEnabled = ! _Host.BlockMagnifierEnabled;
			mnuViewBlockMagnifier.Checked = _Host.BlockMagnifierEnabled;
		}

		// ===============================
		// Block Refresh Click event
		// ===============================
        private void mnuViewRefresh_Click(object sender, System.EventArgs e)
        {
			// The host rebuilds the inside and outside text of each block that has comments or an
			// expression. Blocks with both strings empty keep their current text. Text is laid out
			// again once after the loop.
			ResetDrawMode();
			foreach (BlockBase Block in base.FlowChart.Blocks)
			{
				string InsideText = "";
				string OutsideText = "";
				if (Block.Comments != "" | Block.ExpressionStr != "")
				{
					this._Host.UpdateBlockContents(this._Flowchart.OID, Block.OID, Block.Comments, Block.ExpressionStr, ref InsideText, ref OutsideText);
					Block.InsideText = InsideText;
					Block.OutsideText = OutsideText;
				}
			}
			Layout_AllText();
		}
		#endregion
		#endregion
		#region EditMenu
		private void mnuClose_Click(object sender, EventArgs e)
		{
			// The user is prompted only when the close option is still Normal and the chart has
			// changes. Any other option closes without asking.
			if (_CloseOption == CloseOptions.Normal)
			{
				if (_Flowchart.ChangesMade)
				{
					DialogResult Result;
					if ((_Flowchart.Type == ChartTypes.Object || _Flowchart.Type == ChartTypes.Method)
                        || _Flowchart.Type == ChartTypes.Task )
					{
						// Object, method and task charts also ask whether the object information should be updated
						Result = checkObjInfoUpdate(true);
					}
					else
					{
						Result = MessageBox.Show(FlowChart_Resources.ChangesMade, string.Format("{0} ({1})", FlowChart_Resources.MsgBox_ChangesMade, Text), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
					}

					// Yes means save and No means discard. Cancel aborts the close. Any other
					// result leaves _CloseOption unchanged and still closes.
					switch (Result)
					{
						case DialogResult.Yes:
							_CloseOption = CloseOptions.CloseWithSave;
							break;

						case DialogResult.No:
							_CloseOption = CloseOptions.CloseNoSave;
							break;

						case DialogResult.Cancel:
							return;
					}
				}
			}
			Close();
		}

		//==================
		// File Print event
		//==================
		private void mnuFilePrint_Click(object sender, EventArgs e)
		{
			// Both print handlers forward their arguments unchanged to the shared print routines.
			FilePrint(sender, e);
		}

		//==================
		// File Print Preview event
		//==================
		private void mnuFilePrintPreview_Click(object sender, EventArgs e)
		{
			FilePrintPreview(sender, e);
		}

		//=================
		// Edit Menu Enabling
		//=================
		internal override void EditDropDownOpening()
		{
			// Online, every edit item is disabled and the per-item checks below are skipped.
			if (App.OnLine)
			{
				EditMenuItemEnable(false, EditMenuItems.All);
				return;
			}

			// Delete needs a non-empty selection that is not a single selected row.
			mnuEditDelete.Enabled = !_Selection.IsEmpty(_Cells) && !_Selection.IsSingleRowSelected();
			mnuEditOffsetDataItems.Enabled = _Selection.HasAnyBlocks(_Cells);

			// Undo and redo are disabled while a connection is being made, as well as when their
			// stack is empty. The label shows the top entry's Description through the resource
			// format string.
			if (_Recorder.UnDoStack.Count == 0 || _ConnectMode == ConnectModes.InProcess)
			{
				mnuEditUnDo.Text = FlowChart_Resources.UnDo_Menu_NothingToUndo;
				EditMenuItemEnable(false, EditMenuItems.UnDo);
			}
			else
			{
				mnuEditUnDo.Text = string.Format(FlowChart_Resources.UnDo_Menu, _Recorder.UnDoStack.Peek().Description);
				EditMenuItemEnable(true, EditMenuItems.UnDo);
			}
			if (_Recorder.ReDoStack.Count == 0 || _ConnectMode == ConnectModes.InProcess)
			{
				mnuEditReDo.Text = FlowChart_Resources.ReDo_Menu_NothingToRedo;
				EditMenuItemEnable(false, EditMenuItems.ReDo);
			}
			else
			{
				mnuEditReDo.Text = string.Format(FlowChart_Resources.ReDo_Menu, _Recorder.ReDoStack.Peek().Description);
				EditMenuItemEnable(true, EditMenuItems.ReDo);
			}
			// Paste enabling follows the paste buffer held on the project, not on this form.
			bool BufferNotEmpty = _Project.PasteBuffer.Count > 0;
			EditMenuItemEnable(BufferNotEmpty, EditMenuItems.Paste | EditMenuItems.PasteOffset);
		}
		//================
		// Edit Menu Item Enabling
		//================
		internal override void EditMenuItemEnable(bool enableState, EditMenuItems items)
		{
			// Each flag is tested on its own, so a combined mask such as Paste | PasteOffset sets
			// several items in one call. Items outside the mask are left untouched. The same
			// request is then passed to the host, when there is one.
			if ((items & EditMenuItems.Cut) == EditMenuItems.Cut) mnuEditCut.Enabled = enableState;
			if ((items & EditMenuItems.Copy) == EditMenuItems.Copy) mnuEditCopy.Enabled = enableState;
			if ((items & EditMenuItems.Paste) == EditMenuItems.Paste) mnuEditPaste.Enabled = enableState;
			if ((items & EditMenuItems.PasteOffset) == EditMenuItems.PasteOffset) mnuEditPasteOffset.Enabled = enableState;
			if ((items & EditMenuItems.UnDo) == EditMenuItems.UnDo) mnuEditUnDo.Enabled = enableState;
			if ((items & EditMenuItems.ReDo) == EditMenuItems.ReDo) mnuEditReDo.Enabled = enableState;

			if (null != _Host)
				_Host.EditItemEnable(enableState, items);
		}

		//==============
		// Edit Cut event
		//==============
		private void mnuEditCut_Click(object sender, EventArgs e)
		{
			if (App.OnLine)
				return;

			_PopUpMenu = false;
			CCP_Cut();
			// After the cut, the paste items are re-enabled if the buffer now holds anything.
			EditMenuItemEnable((_Project.PasteBuffer.Count > 0), EditMenuItems.Paste | EditMenuItems.PasteOffset);
		}

		//===============
		// Edit Copy event
		//===============
		private void mnuEditCopy_Click(object sender, EventArgs e)
		{
			if (App.OnLine)
				return;

			_PopUpMenu = false;
			CCP_Copy();
			// Same refresh as after Cut, since a copy fills the same project paste buffer.
			EditMenuItemEnable((_Project.PasteBuffer.Count > 0), EditMenuItems.Paste | EditMenuItems.PasteOffset);
		}

		//================
		// Edit Paste event
		//================
		private void mnuEditPaste_Click(object sender, EventArgs e)
		{
			if (App.OnLine)
				return;

			_PopUpMenu = false;
			// Nothing is placed here. Paste disables cut and copy, switches _GridMode to Paste,
			// and replays Mouse_Enter as if the pointer had just entered. An empty buffer makes
			// the click do nothing.
			if (_Project.PasteBuffer.Count > 0)
			{
				EditMenuItemEnable(false, EditMenuItems.Cut | EditMenuItems.Copy);
				_GridMode = GridModes.Paste;
				Mouse_Enter(this, new EventArgs());
			}
		}

		//================
		// Edit Paste Offset event
		//================
		private void mnuEditPasteOffset_Click(object sender, EventArgs e)
		{
			// The offset flag is set before the shared paste path runs, including its online and
			// empty-buffer checks.
			_PastingWithOffset = true;
			mnuEditPaste_Click(this, System.EventArgs.Empty);
		}

		//================
		// Edit Delete event
		//================
		private void mnuEditDelete_Click(object sender, EventArgs e)
		{
			if (App.OnLine)
				return;

			// A row selection takes priority, and only the first selected row is deleted.
			// Otherwise the cell selection is deleted, cut and copy are disabled, and paste is
			// disabled only if the buffer is empty.
			if (_Selection.Rows.Count > 0)
			{
				RowDelete(_Selection.Rows[0]);
			}
			else
			{
				Selection_Delete(EditOpTypes.Delete, true, true, true);
				EditMenuItemEnable(false, EditMenuItems.Cut | EditMenuItems.Copy);
				if (_Project.PasteBuffer.Count == 0)
				{
					EditMenuItemEnable(false, EditMenuItems.Paste | EditMenuItems.PasteOffset);
				}
			}
		}

		//================
		// Edit SelectAll event
		//================
		private void mnuEditSelectAll_Click(object sender, EventArgs e)
		{
			SelectAll();
		}

		//================
		// Edit Offset Data Items event
		//================
		private void mnuEditOffsetDataItems_Click(object sender, EventArgs e)
		{
			EditOffsetDataItems();
		}

		//================
		// Edit Goto event
		//================
		private void mnuEditGoto_Click(object sender, EventArgs e)
		{
			ResetDrawMode();
			using (FrmGotoCell frmGoto = new FrmGotoCell())
			{
				// The dialog is given the grid's row and column counts for its input range. A
				// GoToBlock of -1 means the user entered a cell address instead of a block number.
				frmGoto.Setup(this, _Flowchart, FlowChartContainer.NumberOfRows, FlowChartContainer.NumberOfCols, false);
				frmGoto.ShowDialog();
				if (frmGoto.Result != DialogResult.OK)
					return;

			    if (frmGoto.GoToBlock != -1)
                {
					// caller wants to go to a block with a specified number...
					BlockBase block = _Flowchart.BlockReferenceForNumber(frmGoto.GoToBlock);
					// An unknown block number ends the command silently.
					if (block == null)
                    {
						return;
					}
					GoToBlock(block.Address);
				}
                else
                {
					// caller wants to go to a specific cell...
					if (_Cells[frmGoto.GoToCell] != null && _Cells[frmGoto.GoToCell].Block != null)
                    {
						// A cell holding a block jumps to that block's address. An empty cell is
						// scrolled to and selected directly, restoring a minimized window first.
						GoToBlock(_Cells[frmGoto.GoToCell].Block.Address);
					}
                    else
                    {
						if (WindowState == FormWindowState.Minimized)
							WindowState = FormWindowState.Normal;

						FlowChartContainer.SetTopCell(frmGoto.GoToCell);
						Selection_Clear();
						Selection_AddCell(frmGoto.GoToCell);
						Invalidate(RedrawModes.All);
					}
				}
			}
		}

		private void mnuEditFindDataItem_Click(object sender, System.EventArgs e)
		{
			_Host.FindDataItem();
		}

        //===================
        // Edit UnDo event
        //===================
        private void mnuEditUnDo_Click(object Sender, System.EventArgs e)
		{
			// Undo is ignored online or when the stack is empty. The trace entry reads the top
			// Description before UnDo runs. IndentEditEventsTrace and UnIndentEditEventsTrace must
			// stay paired around the work.
			if (App.OnLine)
				return;

			if (_Recorder.UnDoStack.Count == 0)
				return;

			App.TraceEditEvent(System.Diagnostics.TraceEventType.Verbose, EditEventID.UnDoEvent, string.Format("Undo of {0} in '{1}'!", _Recorder.UnDoStack.Peek().Description, _Flowchart.Name));
			App.IndentEditEventsTrace();

			Cursor.Current = Cursors.WaitCursor;
			_Recorder.UnDo();

			// The enable states are re-read after UnDo, because it moves entries between the two
			// stacks. Corner and hop-over drawing and editor validation are recomputed before the
			// viewport redraw.
			EditMenuItemEnable((_Recorder.UnDoStack.Count > 0), EditMenuItems.UnDo);
			EditMenuItemEnable((_Recorder.ReDoStack.Count > 0), EditMenuItems.ReDo);

			ResetCornersAndHopOvers();
			ValidateFlowchartEditorState(_Errors);

			App.UnIndentEditEventsTrace();

			Invalidate(RedrawModes.ViewPort);
			_Host.Status = FlowChart_Resources.Status_Ready;
			Cursor.Current = Cursors.Default;
			_CursorType = CursorTypes.Default;
		}

        //===============
        // Edit ReDo event
        //===============
        private void mnuEditReDo_Click(object Sender, System.EventArgs e)
		{
			if (App.OnLine)
				return;

			if (_Recorder.ReDoStack.Count == 0) return;

			App.TraceEditEvent(System.Diagnostics.TraceEventType.Verbose, EditEventID.ReDoEvent, string.Format("Redo of {0} in '{1}'!", _Recorder.ReDoStack.Peek().Description, _Flowchart.Name));
			App.IndentEditEventsTrace();

			Cursor.Current = Cursors.WaitCursor;
			// The status shows the pending redo's description until ReDo finishes, then returns to
			// Ready.
			_Host.Status = string.Format("Reversing {0}", (_Recorder.ReDoStack.Peek()).Description );
			_Recorder.ReDo();

			EditMenuItemEnable((_Recorder.UnDoStack.Count > 0), EditMenuItems.UnDo);
			EditMenuItemEnable((_Recorder.ReDoStack.Count > 0), EditMenuItems.ReDo);

			ResetCornersAndHopOvers();
			ValidateFlowchartEditorState(_Errors);

			App.UnIndentEditEventsTrace();

			Invalidate(RedrawModes.ViewPort);
			_Host.Status = FlowChart_Resources.Status_Ready;
			Cursor.Current = Cursors.Default;
			_CursorType = CursorTypes.Default;
		}

		internal override void Recorder_EditUnDo()
		{
			// The recorder drives the menu handlers directly. They ignore sender and e, so null is
			// passed.
			mnuEditUnDo_Click(null,null);
		}

		internal override void Recorder_EditReDo()
		{
			mnuEditReDo_Click(null,null);
		}

		internal override void ViewDropDownOpening()
		{
			// Only the magnifier check is refreshed when the View menu opens.
			mnuViewBlockMagnifier.Checked = _Host.BlockMagnifierEnabled;
		}

		#endregion

		/// <summary>
		/// Returns the root cell's address when _EditBlockAddress lies in a non-root cell that has
		/// a root cell. Otherwise it returns _EditBlockAddress itself. The bounds allow Col up to
		/// NumberOfCols and Row up to NumberOfRows inclusive. Outside them the result is
		/// BlockAddress.None.
		/// </summary>
		public BlockAddress EditRootBlockAddress()
		{
			BlockAddress address = BlockAddress.None;
			if (_EditBlockAddress.Col >= 0 && _EditBlockAddress.Col <= FlowChartContainer.NumberOfCols && _EditBlockAddress.Row >= 0 && _EditBlockAddress.Row <= FlowChartContainer.NumberOfRows)
			{
				if (_Cells[_EditBlockAddress] != null && !(_Cells[_EditBlockAddress].IsRootCell) && _Cells[_EditBlockAddress].RootCell != null)
				{
					address = _Cells[_EditBlockAddress].RootCell.Address;
				}
				else
				{
					address = _EditBlockAddress;
				}
			}
			else
			{
				address = BlockAddress.None;
			}
			return address;
		}
		/// <summary>
		/// Unlike GoToBlock, this neither scrolls nor sets the debug focus, and only the affected
		/// cells are redrawn.
		/// </summary>
		internal override void Select_Block(BlockAddress Address)
		{
			Selection_Clear();
			Selection_AddCell(Address);
			_Selection.AffectedCells.Redraw();
		}
		public void GoToBlock(BlockAddress address)
		{
			// Scrolls the address to the top, makes it the sole selection, records a new
			// BlockAddress built from it as the debug focus, and redraws everything.
			FlowChartContainer.SetTopCell(address);
			Selection_Clear();
			Selection_AddCell(address);
			_DebugCellFocusAddress = new BlockAddress(address);
			Invalidate(RedrawModes.All);
		}

		private void OpenObjectChart(object sender, EventArgs e)
		{
			// Acts on the block under the mouse, whose expression must be an ExObjectExpression.
			// execOrder stays -1 unless the editor is online and the object's chart is a task
			// chart.
			ExObjectExpression objExpr = _Cells[_Mouse.Address].Block.ExpressionObj as ExObjectExpression;
			Debug.Assert(objExpr != null, "objExpr != null");
			int execOrder = -1;
			if (App.OnLine)
			{
				// only send execOrder if user has clicked to open an object chart within a task chart online
				if (objExpr.ObjectChart.Type == ChartTypes.Task)
				{
					Debug.Assert(objExpr.ObjectChart.Type == ChartTypes.Task, "objExpr.ObjectChart.Type == ChartTypes.TaskChart");
					// The node for this chart is found by its type and EasyTracExecutionOrder. Its
					// child matching the object chart's ExecutionID supplies the ID sent as the
					// execution order.
					ChartExecutionTreeNode node = _Project.ExecutionTreeRoot.FindNodeRecursive(_Flowchart.Type, EasyTracExecutionOrder);
					Debug.Assert(node != null, "node != null");
					ChartExecutionTreeNode childNode = node.FindNode(objExpr.ObjectChart.ExecutionID);
					Debug.Assert(childNode != null, "childNode != null");
					execOrder = childNode.ID;
				}
			}
			System.Diagnostics.Debug.WriteLine(string.Format(@"FCE.OpenObjectChart: Chart='{0}', ExOrder={1}", objExpr.ObjectChart.Name, execOrder));
			FrmFlowChartEditor frm = _Host.FlowChartOpen(objExpr.ObjectChart.Name, execOrder);
		}

		private void OpenObjectInformation(object sender, EventArgs e)
		{
			FlowChart objChart = (_Cells[_Mouse.Address].Block.ExpressionObj as ExObjectExpression).ObjectChart;
			// The chart opens only if the modal information dialog sets OpenChart.
			using (FrmObjectInfo frmInfo = new FrmObjectInfo())
			{
				frmInfo.Setup(objChart);
				frmInfo.ShowDialog();
				if (frmInfo.OpenChart)
				{
					int execOrder = -1;
					// Online, the execution order is sent only when the object's chart is a task
					// chart, as in OpenObjectChart.
					if (App.OnLine && objChart.Type == ChartTypes.Task)
					{
						// only send execOrder from online Task Chart
						ChartExecutionTreeNode node = _Project.ExecutionTreeRoot.FindNodeRecursive(_Flowchart.Type, EasyTracExecutionOrder);
						Debug.Assert(node != null, "node != null");
						ChartExecutionTreeNode childNode = node.FindNode(objChart.ExecutionID);
						Debug.Assert(childNode != null, "childNode != null");
						execOrder = childNode.ID;
					}
					System.Diagnostics.Debug.WriteLine(string.Format(@"FCE.OpenObjectChart: Chart='{0}', ExOrder={1}", objChart.Name, execOrder));
					FrmFlowChartEditor frm = _Host.FlowChartOpen(objChart.Name, execOrder);
				}
			}
		}

        internal override FCEConnectorList FCEConnectors
        {
            get { return _FCEConnectors; }
            set { _FCEConnectors = value; }
        }
        internal override void FlowChartRenamed()
        {
            // The title comes from the Title_Open resource format with the chart name.
            Text = string.Format(FlowChart_Resources.Title_Open, _Flowchart.Name);
        }

        internal override void SetLogicEditorState()
        {
            Debug.Assert(_Flowchart != null);
            // In release builds, where the assert is absent, a missing flowchart throws instead.
            if (_Flowchart == null)
                throw new System.Exception("FCE w/null Flowchart??? (SCR 80: How does this ever happen?)");

            // The combo item is chosen by matching the flowchart's Zoom value. ResetZoomMenu then
            // copies the resulting index into the menu checks.
            _Host.tscboZoom.SelectedItem = _Flowchart.Zoom;

            ResetZoomMenu();

            // Edit enabling is skipped in monitor mode. A missing selection, paste buffer or
            // recorder disables the related items rather than throwing.
            if (App.MonitorMode == false)
            {
                bool ok = (_Selection != null) && Selection_ItemsSelected;
                EditMenuItemEnable(ok, EditMenuItems.Cut | EditMenuItems.Copy);
                ok = ((_Project.PasteBuffer != null) && (_Project.PasteBuffer.Count > 0));
                EditMenuItemEnable(ok, EditMenuItems.Paste | EditMenuItems.PasteOffset);
                ok = (_Recorder != null) && (_Recorder.UnDoStack.Count > 0);
                EditMenuItemEnable(ok, EditMenuItems.UnDo);
                ok = (_Recorder != null) && (_Recorder.ReDoStack.Count > 0);
                EditMenuItemEnable(ok, EditMenuItems.ReDo);
                ToolBar_UncheckAll();

                mnuViewNotes.Checked = _Host.ViewNotes;
            }
        }

		internal override void Repaint()
		{
			// Painting is skipped during spin-up, host shutdown, disposal, or while minimized.
			// With _AutoZoom, zoom factors are recalculated before the full redraw.
			if (_SpinningUp == false && _Host.ShuttingDown == false && this.Disposing == false && WindowState != FormWindowState.Minimized)
			{
				if (_AutoZoom)
					CalculateZoomFactors();
				Invalidate(RedrawModes.All);
			}
		}

		internal override void New()
		{
			_Mode = Modes.New;
			int autoNote = 0; // 0 -> none, 1 -> first flowchart, 2 -> all flowcharts
			int numberOfPanelRows = 5;

			// create the cells for the initial panel; the starting blocks depend on the chart type
			FlowChartContainer.SetPanelSize(10, numberOfPanelRows);
			// The cell grid is sized from the container after SetPanelSize(10, 5), so the two must
			// be called in this order. Each starting block is added both to _Flowchart and to its
			// own Cell in _Cells.
			_Cells = new Cells(FlowChartContainer.NumberOfRows, FlowChartContainer.NumberOfCols, FlowChartContainer);
			switch (_Flowchart.Type)
			{
				case ChartTypes.Local:
				case ChartTypes.Flowchart:
					EnableBlock enableBlk = new EnableBlock (_Flowchart);

					enableBlk.Row = 0;
					enableBlk.Col = 0;
					enableBlk.Number = 0;
					_Flowchart.AddBlock (enableBlk, true);

					_Cells[enableBlk.Address] = new Cell(enableBlk.Address);
					_Cells[enableBlk.Address].Block = enableBlk;

					// read the help note preference
					App.Preferences[pt.Project].Prefix = "Nano.Project";
					// The prefix must be set before ItemEx, because the preferences object is
					// shared. When no value is stored, the default "2" gives a help note on every
					// new flowchart.
					autoNote = Convert.ToInt32 (App.Preferences[pt.Project].ItemEx ("NewFlowchartHelpNote", "2"));
					break;

                case ChartTypes.Object:
				case ChartTypes.Task:
					BeginBlock beginBlk1 = new BeginBlock (_Flowchart);

					beginBlk1.Row = 0;
					beginBlk1.Col = 0;
					beginBlk1.Number = 0;
					_Flowchart.AddBlock (beginBlk1, true);

					_Cells[beginBlk1.Address] = new Cell(beginBlk1.Address);
					_Cells[beginBlk1.Address].Block = beginBlk1;

					ReturnBlock returnBlk = new ReturnBlock (_Flowchart);

					// Setting the exit type first and then regenerating ExpressionStr and the
					// block text keeps the stored string in step with the expression.
					returnBlk.Expression.ExitType = ConnectionTypes.Out;
					returnBlk.ExpressionStr = returnBlk.Expression.ExpressionToString();
					returnBlk.UpdateBlockText ();

					returnBlk.Row = 3;
					returnBlk.Col = 0;
					returnBlk.Number = 1;
					_Flowchart.AddBlock (returnBlk, true);
					_Cells[returnBlk.Address] = new Cell(returnBlk.Address);
					_Cells[returnBlk.Address].Block = returnBlk;

					autoNote = 0;
					break;

                // A method chart gets Begin as block 0, a Yes return as block 1 at row 3, column
                // 0, and a No return as block 2 at row 3, column 1. Chart types without a case get
                // no blocks and no note.
                case ChartTypes.Method:
					BeginBlock beginBlk2 = new BeginBlock (_Flowchart);

					beginBlk2.Row = 0;
					beginBlk2.Col = 0;
					beginBlk2.Number = 0;
					_Flowchart.AddBlock (beginBlk2, true);

					_Cells[beginBlk2.Address] = new Cell(beginBlk2.Address);
					_Cells[beginBlk2.Address].Block = beginBlk2;

					ReturnBlock returnTrueBlk =new ReturnBlock (_Flowchart);

					returnTrueBlk.Expression.ExitType = ConnectionTypes.Yes;
					returnTrueBlk.ExpressionStr = returnTrueBlk.Expression.ExpressionToString();
					returnTrueBlk.UpdateBlockText ();

					returnTrueBlk.Row = 3;
					returnTrueBlk.Col = 0;
					returnTrueBlk.Number = 1;
					_Flowchart.AddBlock (returnTrueBlk, true);
					_Cells[returnTrueBlk.Address] = new Cell(returnTrueBlk.Address);
					_Cells[returnTrueBlk.Address].Block = returnTrueBlk;

					ReturnBlock ReturnFalseBlk = new ReturnBlock (_Flowchart);

					ReturnFalseBlk.Expression.ExitType = ConnectionTypes.No;
					ReturnFalseBlk.ExpressionStr = ReturnFalseBlk.Expression.ExpressionToString();
					ReturnFalseBlk.UpdateBlockText ();

					ReturnFalseBlk.Row = 3;
					ReturnFalseBlk.Col = 1;
					ReturnFalseBlk.Number = 2;
					_Flowchart.AddBlock (ReturnFalseBlk, true);
					_Cells[ReturnFalseBlk.Address] = new Cell(ReturnFalseBlk.Address);
					_Cells[ReturnFalseBlk.Address].Block = ReturnFalseBlk;

					autoNote = 0;
					break;
			} //switch
			// New flowcharts may contain a help note
			if (autoNote == 2 || (autoNote == 1 && _Project.FlowChartCount == 1))
			{
				// A note is added when autoNote is 2, or when it is 1 and the project has exactly
				// one flowchart. The note is registered in _Flowchart.Notes and in its cell's
				// notes under the same ID, the cell copy having been laid out by Layout_Note.
				BlockAddress firstNoteBlock = new BlockAddress (0, 1);

				Note note = new Note (false, -1, _Flowchart.NextNoteID (), App.RichTextFormat (FlowChart_Resources.NewFlowchartHelpNote), NoteAlignments.Left, new Font("Times New Roman", 14.75f, FontStyle.Regular), firstNoteBlock, new RectangleF (50, 25, 870, 210));
				_Flowchart.Notes.Add (note.ID, note);
				_Cells[firstNoteBlock] = new Cell(firstNoteBlock);
				_Cells[firstNoteBlock].Notes.Add (note.ID, Layout_Note (note));
			}

            // Preferences, zoom factors and text layout are applied only after all starting blocks
            // exist. The viewport redraw is skipped during spin-up.
            SetPreferences();
			CalculateZoomFactors();
			Layout_AllText();

			_RowColSelectorVisible = true;

			FlowChartContainer.SetTopCell(new BlockAddress(0, 0));
			Text = _Flowchart.Name;

			if (! _SpinningUp)
			{
				Invalidate(RedrawModes.ViewPort);
			}
			// The new Recorder starts Stopped, with empty stacks.
			_Recorder = new Recorder(_Host, this);
			_Recorder.State = RecorderStates.Stopped;
			// Every preference-loading error is shown in one message box, one error per line.
			if (App.Preferences[AppUtilities.pt.Project].Errors.Count > 0)
			{
				StringBuilder sb = new StringBuilder ();
				foreach (string str in App.Preferences[AppUtilities.pt.Project].Errors)
				{
					sb.Append (str);
					sb.Append (Environment.NewLine);
				}
				MessageBox.Show (string.Format (FlowChart_Resources.Preferences_XML_Error_New, sb.ToString ()), FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
