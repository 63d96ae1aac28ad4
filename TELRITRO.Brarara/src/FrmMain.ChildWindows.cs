/*
 * Manages the main window's child windows: the flowchart editor sessions, the single message
 * editor, the project information window, the monitor window and the block magnifier. Child forms
 * call back into the internal methods here when they close or need another window, so FrmMain's
 * fields (_MessageEditor, _ProjectInformation, _MonitorForm, _FlowChartSessions) always mirror
 * which windows are open. FlowChartOpen is the central entry point: it reuses an open editor or
 * builds a new MDI child and records it in _FlowChartSessions, and LogicEditorClosed removes it
 * again. StopDebugging and MonitorWindowClosed take the debugging and connection state down in a
 * fixed order, and SetPreferences picks and fills one of two block toolbars from user settings.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TELRITRO.Brarara.Properties;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    public sealed partial class FrmMain : Form
    {
        #region Callback Methods

        internal void MessageEditorClosed()
        {
            // Clearing the field lets the next OpenMessage build a fresh editor instead of reusing
            // a closed one; the toolbar button and menu item are unchecked so they match.
            _MessageEditor = null;
            btnMessageEditor.Checked = false;
            mnuViewMessages.Checked = false;
        }

        internal void BlockMagnifierClosed()
        {
            // The magnifier form is only hidden, not released, so the same instance can be shown
            // again when the flag is turned back on.
            _BlockMagnifierEnabled = false;
            _BlockMagnifierForm.Visible = _BlockMagnifierEnabled;
        }

        internal void FlowChartOpenAtBlock(BlockBase block)
        {
            //  Used when selected Block is found in a Flowchart other than 
            //  the currently active form. Opens a new Flowchart Editing form.

            FrmFlowChartEditor flowChartForm = FlowChartOpen(block.FlowChart.Name);
            // FlowChartOpen returns null when no chart has this name, so the block's chart must be
            // in the project or the next call throws; SetTopCell scrolls the view so the block's
            // address is the top cell.
            flowChartForm.FlowChartContainer.SetTopCell(block.Address);
        }

        internal void FlowChartOpenAtBlockSelected(BlockBase block)
        {
            //  Used when selected Block is found in a Flowchart other than 
            //  the currently active form. Opens a new Flowchart Editing form.

            FrmFlowChartEditor flowChartForm = FlowChartOpen(block.FlowChart.Name);
            flowChartForm.FlowChartContainer.SetTopCell(block.Address);
            // Unlike FlowChartOpenAtBlock, this also selects the block once the view is scrolled
            // to it.
            flowChartForm.Select_Block(block.Address);
        }

        internal void OpenMessage(int messageIndex)
        {
            // Only one message editor exists at a time; a later call reuses it and just moves to
            // the requested message.
            if (_MessageEditor == null)
            {
                _MessageEditor = new FrmMessageEditor();
                // MdiParent and the initial window state must be set before Show so the editor
                // opens as an MDI child with the same maximized or normal state as its siblings.
                _MessageEditor.WindowState = InitialState;
                _MessageEditor.MdiParent = this;
                // Setup receives the index, so the first message shown is the one asked for; the
                // resize handler is then run once to lay out the new window.
                _MessageEditor.Setup(this, _Project, messageIndex);
                _MessageEditor.Show();
                _MessageEditor.FrmMessageEditor_Resize(this, System.EventArgs.Empty);
            }
            else
            {
                // On an existing editor the index goes through SelectMessage instead, and the
                // resize handler is called with null arguments to refresh its layout.
                _MessageEditor.SelectMessage(messageIndex);
                _MessageEditor.BringToFront();
                _MessageEditor.FrmMessageEditor_Resize(null, null);
            }
        }

        internal void MessageChanged(long messageID)
        {
            // Looks up every cross-reference row for this data item ID, e.g. messageID 12 gives
            // the filter "DataItem_ID=12".
            DataRow[] rows = _Project.XRef.DataItemDT.Select(string.Format("DataItem_ID={0}", messageID));
            List<FrmFlowChartEditor> affectedCharts = new List<FrmFlowChartEditor>();
            // The rows are cast to the typed array, so DataItemDT must hold DataItemXrefRow rows
            // or this cast throws.
            XRefDS.DataItemXrefRow[] xRefRows = (XRefDS.DataItemXrefRow[])rows;
            // An empty result has an upper bound of -1, so no open chart uses the message and
            // nothing needs updating.
            if (xRefRows.GetUpperBound(0) == -1)
                return;
            foreach (XRefDS.DataItemXrefRow xRefRow in xRefRows)
            {
                foreach (FrmFlowChartEditor fce in _FlowChartSessions)
                {
                    // An open editor is affected when its chart's DAL_ID equals the row's
                    // Chart_ID; the Contains check keeps each editor in the list at most once.
                    if (fce.FlowChart.DAL_ID == Convert.ToInt64(xRefRow.Chart_ID) && !affectedCharts.Contains(fce))
                        affectedCharts.Add(fce);
                }
                foreach (FrmFlowChartEditor fce in affectedCharts)
                {
                    // Each affected editor is told the message changed so it can update the blocks
                    // that show it.
                    fce.CallBack_MessageChanged(messageID);
                }
            }
        }

        internal void ProjectInformationOpenForXref(string logicalID)
        {
            // Opens the project information window straight on its cross-reference tab for the
            // given logical ID.
            ProjectInformationOpen(global::TELRITRO.Brarara.FrmProjectInfo.Tabs.XRef, logicalID);
        }

        internal void ProjectInformationOpen(FrmProjectInfo.Tabs tab, string logicalID)
        {
            // The window is created once and owned by the main form (Show(this)), not an MDI
            // child; later calls reuse it.
            if (_ProjectInformation == null)
            {
                _ProjectInformation = new FrmProjectInfo();
                // On first creation the logical ID goes to Setup; on reuse it is assigned through
                // XRefLogicalID instead.
                _ProjectInformation.Setup(this, _Project, logicalID);
                _ProjectInformation.SelectTab(tab);
                _ProjectInformation.Show(this);
            }
            else
            {
                _ProjectInformation.SelectTab(tab);
                _ProjectInformation.BringToFront();
                _ProjectInformation.XRefLogicalID = logicalID;
            }
        }

        internal void ProjectInformationClosed()
        {
            // Called when the window closes, so the next ProjectInformationOpen builds a new one.
            _ProjectInformation = null;
        }

        internal void StopDebugging(bool repaint)
        {
            App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmMain.StopDebugging");

            // Outside monitor mode there is nothing to stop, so repeated calls return here and do
            // no harm.
            if (!App.MonitorMode)
            {
                return;
            }

            // Normal Exit from Debugging...
            // Monitor Mode was initially 
            // determined at NanoLink_NewScanData()

            App.MonitorMode = false;

            // Controller errors decide the shutdown path: with errors every session is cleared in
            // one step, without errors the sessions are deactivated and the debug flowchart is
            // removed from the controller.
            if (_Project.ControllerCom.Errors.HasErrors)
            {
                // If there are Easy-Trac Errors
                // Deactivate all sessions and clear
                // markers and activation pointer.

                if (_EasyTracSessionManager != null)
                {
                    _EasyTracSessionManager.Clear();
                }

                _CurrentEasyTracFlowchartSession = null;
            }
            else
            {
                // Otherwise, normal debug shutdown
                // which includes removing the Easy-Trac
                // flowchart.

                if (_EasyTracSessionManager != null && _EasyTracSessionManager.ActiveSessions.Count > 0)
                {
                    _EasyTracSessionManager.DeactivateAll();
                }

                if (_CurrentEasyTracFlowchartSession != null)
                {
                    // The chart is identified to the controller by its ExecutionOrder, not by
                    // name.
                    _Project.ControllerCom.RemoveEasyTracFlowchart(_CurrentEasyTracFlowchartSession.FlowChart.ExecutionOrder);
                }
            }

            // Both references are dropped on either path, so the next debug run starts with a new
            // session manager.
            _EasyTracSessionManager = null;
            _CurrentEasyTracFlowchartSession = null;

            if (_MonitorForm != null)
            {
                // App.MonitorMode was already set false above, so MonitorWindowClosed, which tests
                // that flag, does not call StopMonitor again.
                _MonitorForm.Close();
                // _MonitorForm cleanup is done automatically
                // through MonitorFormClosed()
            }

            // Now that all sessions are deactivated
            // flip the toggle visibility of online/offline
            // stuffies on the toolbar and menus.

            UpdateControllerUIStatus();

            // With repaint false the editors keep their current drawing and a caller has to
            // repaint them.
            if (repaint)
            {
                // Toggle Flowcharts back
                // to a non-monitoring state.

                _FlowChartSessions.ForEach(FlowChartRepaint);
            }

            // Errors are checked again last, so the controller is only disconnected after
            // sessions, UI and charts have been reset.
            if (_Project.ControllerCom.Errors.HasErrors)
            {
                DisconnectFromNanoLC("FrmMain.StopDebugging");
            }
        }

        internal void OpenMonitorWindow()
        {
            // Only one monitor window exists at a time; a second call just brings it to the front.
            if (_MonitorForm == null)
            {
                _MonitorForm = new FrmMonitor();
                _MonitorForm.Setup(this, _Project);

                // The active child is matched by type name; if no child is active the empty string
                // matches no case and the flowchart grid is not filled.
                string s = ActiveMdiChild == null ? string.Empty : ActiveMdiChild.GetType().Name;

                if (s == "FrmFlowChartEditor")
                    _MonitorForm.RefreshFlowChartGrid(((FrmFlowChartEditor)ActiveMdiChild).FlowChart);

                // The flag and register grids are filled before Show so the window opens with
                // data.
                _MonitorForm.RefreshSystemFlagGrid();
                _MonitorForm.RefreshSystemRegisterGrid();
                _MonitorForm.Show(this);
            }
            else
                _MonitorForm.BringToFront();
        }

        internal void MonitorWindowClosed()
        {
            _MonitorForm = null;

            // When monitoring is still running, it is stopped before the controller is
            // disconnected.
            if (App.MonitorMode)
                StopMonitor();

            _Project.ControllerCom.Disconnect();
            App.OnLine = false;
            // Marking the app offline and raising the state change lets listeners switch the UI to
            // offline.
            OnConnectionStateChange(new NanoConnectEventArgs(false));

            // A simulator connection also shuts the simulator down and puts the selected device
            // back to nanoLC, so the next connection targets real hardware.
            if (_Project.ControllerCom.DeviceType == DeviceType.Simulator)
            {
                _Project.Simulator.Terminate();
                _Project.SelectedDeviceType = DeviceType.nanoLC;
                UpdateControllerUIStatus();
            }
        }

        internal void DebugFlowChart(FlowChart flowchart)
        {
            // Only switches the monitor's grid view; with no monitor window open the call does
            // nothing.
            if (_MonitorForm != null)
                _MonitorForm.SwitchGrid(TELRITRO.Brarara.FrmMonitor.GridSwitchs.SwitchToFlowchart);
        }

        internal void DebugBlock(BlockBase block)
        {
            // The block is recorded even when no monitor window is open, so it is already in place
            // when one opens.
            _CurrentEasyTracBlock = block;

            if (_MonitorForm != null)
                _MonitorForm.SwitchGrid(TELRITRO.Brarara.FrmMonitor.GridSwitchs.SwitchToBlock);
        }

        internal void DebugSystemFlags()
        {
            if (_MonitorForm != null)
                _MonitorForm.SwitchGrid(TELRITRO.Brarara.FrmMonitor.GridSwitchs.SwitchToSystemFlags);
        }

        internal void DebugSystemRegisters()
        {
            if (_MonitorForm != null)
                _MonitorForm.SwitchGrid(TELRITRO.Brarara.FrmMonitor.GridSwitchs.SwitchToSystemRegisters);
        }

        // Ctrl-S support on FlowChartEditor instances only.
        internal void SaveActiveChart()
        {
            //  Query the Active MDI Form.
            //  If an FlowchartEditor, then Save() it.

            FrmFlowChartEditor flowChartForm = (FrmFlowChartEditor)ActiveMdiChild;
            // ActiveMdiChild must be a flowchart editor: any other form makes the cast throw
            // InvalidCastException, and no active child leaves null, so Save throws.
            flowChartForm.Save();
        }
        #endregion

        #region Block Editor, Compare, Wait...
        internal void EditBlockExpression(uint BlockObjectIdentifier)
        {
        }
        internal void EditBlockProperties(uint BlockObjectIdentifier)
        {
        }
        internal void EditDataOffsetItems()
        {
        }
        internal void CreateBlock(BlockTypes blockType, double x, double y, string guid, string misc, ref uint blockObjectIdentifier, ref uint blockNumber)
        {
        }

        internal void ReCreateBlock(BlockTypes blockType, double x, double y, string blockGUID, string blockMiscStorage, ref uint blockObjectIdentifier, ref uint blockNumber)
        {
        }

        internal void DeleteBlock(uint NoOp)
        {
        }

        internal void MoveBlock(uint BlockObjectIdentifier, double newX, double newY)
        {
        }
        internal void SetBlockConnection(uint BlockObjectIdentifier, uint DestinationBlockObjectIdentifier)
        {
        }
        internal void SetBlockConnection(uint BlockObjectIdentifier, uint YesDestinationBlockObjectIdentifier, uint NoDestinationBlockObjectIdentifier)
        {
        }
        internal void SetBlockConnection(uint BlockObjectIdentifier, uint DestinationBlockObjectIdentifier, bool waitOneScan)
        {
        }

        internal void SetBlockConnection(uint BlockObjectIdentifier, uint YesDestinationBlockObjectIdentifier, uint NoDestinationBlockObjectIdentifier, bool yesWaitOneScan, bool noWaitOneScan)
        {
        }

        internal void UpdateBlockContents(uint chartOID, uint BlockObjectIdentifier, string blockDescription, string blockExpression, ref string blockExpressionText, ref string blockOuterText)
        {
        }
        internal void BlockSwapYesNo(TwoDestinationBlock block, bool bDoVifOnly)
        {
        }
        internal void MakeLoopConnection(uint FlowChartOID, uint DoBlockOID, uint CompareBlockOID, bool swapped, out bool success)
        {
            success = true;
        }
        internal void BlockSelectionChanged()
        {
        }
        internal void FindDataItem()
        {
        }
        #endregion

        #region FlowChart Method

        internal FrmFlowChartEditor FlowChartOpen(string fcName)
        {
            // A task execution order of -1 is passed when the caller gives none.
            return FlowChartOpen(fcName, -1);
        }

        internal FrmFlowChartEditor FlowChartOpen(string fcName, int taskExecutionOrder)
        {

            FlowChart flowChart;
            FrmFlowChartEditor flowChartForm;

            // If currently in FlowChartSessions, just activate them.

            foreach (FrmFlowChartEditor fce in FlowChartSessions)
            {
                // Names are compared case-sensitively here, unlike TerminateLogicEditorSession,
                // which ignores case.
                if (fce.FlowChart.Name == fcName)
                {
                    if (fce.WindowState == FormWindowState.Minimized)
                    {
                        fce.WindowState = FormWindowState.Normal;
                    }
                    // An already open editor is restored from minimized, gets the new task
                    // execution order and is brought forward; no second editor is made for the
                    // same chart.
                    fce.TaskExecutionOrder = taskExecutionOrder;
                    fce.BringToFront();
                    return fce;
                }
            }

            // See if FlowChart OBJECT is stored in the Project 
            // BusinessObject...

            flowChart = null;

            // Regular flowcharts are searched first, then object charts, so a regular chart wins
            // when both have the same name.
            foreach (FlowChart fc in _Project.FlowCharts)
            {
                if (fc.Name == fcName)
                {
                    flowChart = fc;
                    break;
                }
            }

            //for objects
            if ((flowChart == null))
            {
                foreach (FlowChart fc in _Project.ObjectCharts)
                {
                    if (fc.Name == fcName)
                    {
                        flowChart = fc;
                        break;
                    }
                }
            }

            // An unknown name returns null and also erases the LastFlowChart preference, so the
            // project will not try to reopen that chart next time.
            if (flowChart == null)
            {
                // 05-15-13 Clear persisted record from last access that is no longer valid.
                App.Preferences[pt.ProjectSettings].Prefix = "Nano.Project";
                App.Preferences[pt.ProjectSettings].UpdateDataElementEx("LastFlowChart", string.Empty);
                _Project.Preferences = App.Preferences[pt.ProjectSettings].PreferencesContent();

                return null;
            }


            // The opened chart is stored as LastFlowChart unless it is an object chart and
            // Config_OpenLastChartOption is nonzero.
            if (!flowChart.IsObjectChart || App.Config_OpenLastChartOption == 0)  //version 2
            {
                //update on App.Preferences save
                //other wise comes to prefference of last opened chart
                App.Preferences[pt.ProjectSettings].Prefix = "Nano.Project";
                App.Preferences[pt.ProjectSettings].UpdateDataElementEx("LastFlowChart", fcName);
                _Project.Preferences = App.Preferences[pt.ProjectSettings].PreferencesContent();
            }

            // The new editor is added to the session list first, then fetched back as the last
            // entry.
            FlowChartSessions.Add(new FrmFlowChartEditor(this));
            flowChartForm = FlowChartSessions[FlowChartSessions.Count - 1];

            flowChartForm.WindowState = InitialState;
            // The MDI parent, project and chart are set before Show; Open(_Errors, false) runs
            // after Show, once the form exists on screen.
            flowChartForm.MdiParent = this;
            flowChartForm.Project = _Project;
            flowChartForm.FlowChart = flowChart;
            flowChartForm.Text = flowChart.Name;
            flowChartForm.TaskExecutionOrder = taskExecutionOrder;
            flowChartForm.Show();
            flowChartForm.Open(_Errors, false);
            flowChartForm.BringToFront();
            // The File menu's check marks are refreshed so the new chart shows as open.
            FlowChartMenuCheckStateUpdate();

            return flowChartForm;
        }

        private void mnuFileOpenFlowChart_DropDownOpening(object sender, EventArgs e)
        {
            // The menu is rebuilt from scratch each time it drops down, so it always lists the
            // project's current charts.
            mnuFileOpenFlowChart.DropDownItems.Clear();

            if (_Project.FlowCharts.Count == 0)
            {
                // With no flowcharts the menu is disabled; object charts are not listed here.
                mnuFileOpenFlowChart.Enabled = false;
            }
            else
            {
                mnuFileOpenFlowChart.Enabled = true;

                // For Displaying Menu List in TaskOrder...

                SortedList<int, FlowChart> taskOrderBy = new SortedList<int, FlowChart>();

                foreach (FlowChart fc in _Project.FlowCharts)
                {
                    // The SortedList keys the charts by ExecutionOrder so the menu lists them in
                    // task order, e.g. orders 3, 1, 2 are shown as 1, 2, 3. Each ExecutionOrder
                    // must be distinct, because Add throws ArgumentException on a duplicate key.
                    taskOrderBy.Add(fc.ExecutionOrder, fc);
                }

                foreach (FlowChart fc in taskOrderBy.Values)
                {
                    // The item text is the chart name, and FlowChartMenu_Click uses that text to
                    // open the chart.
                    mnuFileOpenFlowChart.DropDownItems.Add(new ToolStripMenuItem(fc.Name, null, new EventHandler(FlowChartMenu_Click)));
                }

                FlowChartMenuCheckStateUpdate();
            }
        }

        public void FlowChartMenuCheckStateUpdate()
        {
            //  Clear the Check Mark on each Menu Item

            System.Collections.IEnumerator Enum = mnuFileOpenFlowChart.DropDownItems.GetEnumerator();

            // Each drop-down item is cast to ToolStripMenuItem, which holds because
            // DropDownOpening adds only that type.
            while (Enum.MoveNext())
                ((ToolStripMenuItem)Enum.Current).Checked = false;

            //  Check all Open Forms

            System.Collections.Generic.IEnumerator<FrmFlowChartEditor> FceEnum = FlowChartSessions.GetEnumerator();

            // For each open editor the first item whose text exactly equals its chart name is
            // checked; editors for object charts match no item and leave nothing checked.
            while (FceEnum.MoveNext())
            {
                Enum = mnuFileOpenFlowChart.DropDownItems.GetEnumerator();

                while (Enum.MoveNext())
                {
                    ToolStripMenuItem Current = (ToolStripMenuItem)Enum.Current;

                    if (Current.Text == FceEnum.Current.FlowChart.Name)
                    {
                        Current.Checked = true;
                        break;
                    }
                }
            }
        }

        private void FlowChartMenu_Click(object sender, EventArgs e)
        {
            // The clicked item's text is the chart name, as set when the menu was built.
            string fcName = ((ToolStripMenuItem)sender).Text;

            FlowChartOpen(fcName);

        }

        private bool FlowChartExists(string fcName)
        {
            // Same search order as FlowChartOpen, regular charts then object charts, but without
            // opening anything or touching preferences.
            foreach (FlowChart fc in _Project.FlowCharts)
            {
                if (fc.Name == fcName)
                    return true;
            }

            foreach (FlowChart fc in _Project.ObjectCharts)
            {
                if (fc.Name == fcName)
                    return true;
            }
            return false;
        }

        private void TerminateAllLogicEditorSessions()
        {
            if (_FlowChartSessions != null)
            {
                // Closing the first session each pass relies on Close removing it from
                // _FlowChartSessions, as LogicEditorClosed does; if a close left the session in
                // the list, the loop would not end.
                while (_FlowChartSessions.Count > 0)
                {
                    FrmFlowChartEditor session = _FlowChartSessions[0];
                    // CloseNoSave makes the editors close without saving their changes.
                    session.CloseOption = CloseOptions.CloseNoSave;
                    session.Close();
                }

                // The final Clear empties the list even if a close did not remove its own entry.
                _FlowChartSessions.Clear();
            }
        }

        public void TerminateLogicEditorSession(string fcname, ChartTypes fctype)
        {
            FrmFlowChartEditor sessionToClose = null;

            foreach (FrmFlowChartEditor fce in _FlowChartSessions)
            {
                // Matches on name ignoring case and on chart type, so charts of different types
                // with the same name are told apart; only the first match is closed.
                if (fce.FlowChart.Name.ToUpper() == fcname.ToUpper()
                    && fce.FlowChart.Type == fctype)
                {
                    sessionToClose = fce;
                    break;
                }
            }

            if (sessionToClose != null)
            {
                // Closes without saving; removing the session from the list is left to
                // LogicEditorClosed.
                sessionToClose.CloseOption = CloseOptions.CloseNoSave;
                sessionToClose.Close();
            }
        }

        internal void LogicEditorClosed(FrmFlowChartEditor sessionInstance)
        {
            // Find a session instance that
            // is one and the same as the closing
            // session.

            FrmFlowChartEditor sessionToClose = null;

            // Compares references, so only this exact form instance matches, even if another
            // editor shows a chart with the same name.
            foreach (FrmFlowChartEditor candidate in _FlowChartSessions)
            {
                if (candidate == sessionInstance)
                {
                    sessionToClose = candidate;
                    break;
                }
            }

            // Debug.Assert only runs in debug builds; in release a session that is not found gives
            // null here.
            Debug.Assert(sessionToClose != null, "sessionToClose != null");

            // When debugging, update the easy-trac
            // session manager for this session, which
            // may change the value of the CurrentEasyTracFlowchartSession.

            if (App.MonitorMode)
            {
                // In monitor mode a session manager must already exist, since Deactivate is called
                // on it.
                Debug.Assert(_EasyTracSessionManager != null, "_EasyTracSessionManager != null");

                // The closing editor's debug session is deactivated, and the current debug
                // flowchart is cleared because it may have been this editor.
                _EasyTracSessionManager.Deactivate(sessionToClose);
                _CurrentEasyTracFlowchartSession = null;

                // If only 1 FlowChart Editor Window when MchtCFG or MchtLC closes
                // just clear the grid.  Its faster and less prone to failure.

                if (_FlowChartSessions.Count == 1)
                {
                    // The closing editor is still in the list at this point, so a count of 1 means
                    // it is the last one and the monitor grids only need clearing.
                    _MonitorForm.ClearGrids();
                }
            }

            // Removal comes last so the count check above still includes the closing editor.
            _FlowChartSessions.Remove(sessionToClose);
        }

        private void FlowChartRepaint(FrmFlowChartEditor fce)
        {
            // Used with List.ForEach in StopDebugging to redraw every open editor.
            fce.Repaint();
        }

        private void FlowChartSave(FrmFlowChartEditor fce)
        {
            fce.Save();
        }

        private void FlowChartLayout(FrmFlowChartEditor fce)
        {
            fce.Layout_AllText();
        }


        #endregion

        #region Misc

        public FormWindowState InitialState
        {
            get
            {
                // initialize the state, depending on whether we have any maximized
                // sessions and taking to account the preference setting...

                if ((MdiChildren.GetUpperBound(0) == -1) || (this.MdiChildren[0].WindowState == FormWindowState.Maximized))
                {
                    return FormWindowState.Maximized;
                }
                else
                {
                    return FormWindowState.Normal;
                }
            }
        }

        /// <summary>
        /// Persisted Preferences, last state of CheckedMenuButtons.
        /// </summary>
        private void SetPreferences()
        {
            // The prefix is set first so the Item lookups below read the "User" settings.
            App.Preferences[pt.UserSettings].Prefix = "User";

            string sToolBarLabelsVal = App.Preferences[pt.UserSettings].Item("ToolBarLabels");
            string sToolBarIconsVal = App.Preferences[pt.UserSettings].Item("ToolBarIcons");

            // Set Block ToolBar local flags
            bool bToolBarLabelsVal = App.Preferences[pt.UserSettings].Item("ToolBarLabels") == "0";
            // An icon setting of "1" chooses the large image sets and any other value the small
            // ones.
            bool bToolBarIconsVal = App.Preferences[pt.UserSettings].Item("ToolBarIcons") == "1";

            //Block Bar Style blockBarStyle = 0 for MY Tools . 1 for FP Toolbar Style
            _DropDownStyleBlockToolBar = Settings.Default.BlockBarStyle == 1;

            // BlockBarStyle 1 shows the FP block toolbar; any other value shows the Nano toolbar.
            if (_DropDownStyleBlockToolBar)
            {
                tsBlocksNano.Visible = false;
                tsBlocksFP.Visible = true;
                ImageList fpIconSet;
                if (bToolBarIconsVal)
                {
                    // The 48x48 list is used for large icons and 32x32 otherwise; both must hold
                    // at least 11 images for indexes 0 to 10 below.
                    fpIconSet = fpButtons48x48;
                } else {
                    fpIconSet = fpButtons32x32;
                }

                // _BlockToolStrip and _NoteButton record which toolbar and note button are active,
                // so later code such as FrmMain_SetControllerOnToolStrip can tell the two styles
                // apart.
                _BlockToolStrip = tsBlocksFP;
                // The monitor button takes its connect/disconnect images from the set of this style.
                _MainToolBarImages = MainToolBarImageListFP;
                tsddTestFP.Image = fpIconSet.Images[0];
                tsddActionFP.Image = fpIconSet.Images[1];
                tsddObjectFP.Image = fpIconSet.Images[2];
                _NoteButton = tsbtnNoteFP;
                tsbtnNoteFP.Image = fpIconSet.Images[3];

                tsbtnDecisionFP.Image = fpIconSet.Images[4];
                tsbtnCompareFP.Image = fpIconSet.Images[5];
                tsbtnWaitFP.Image = fpIconSet.Images[6];
                tsbtnControlFP.Image = fpIconSet.Images[7];
                tsbtnMathFP.Image = fpIconSet.Images[8];
                tsbtnMoveFP.Image = fpIconSet.Images[9];
                tsbtnMessageFP.Image = fpIconSet.Images[10];
            }
            else
            {
                tsBlocksNano.Visible = true;
                tsBlocksFP.Visible = false;
                _BlockToolStrip = tsBlocksNano;
                _NoteButton = tsbtnNote;
                _MainToolBarImages = MainToolBarImageListNN;
                // The resource manager restores a button's localized text when labels are turned
                // on.
                var res = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));

                // Only items whose runtime type name is exactly ToolStripButton are handled;
                // separators, drop-downs and other items are left as they are.
                foreach (object item in _BlockToolStrip.Items)
                {
                    if (item.GetType().Name == "ToolStripButton")
                    {
                        ToolStripButton tsButton = (ToolStripButton)item;
                        switch (tsButton.Name)
                        {
                            case "tsbtnCompare":
                                // A labels setting of "0" clears the button text; any other value
                                // reloads the text from the form's resources.
                                if (sToolBarLabelsVal == "0")
                                    tsButton.Text = string.Empty;
                                else
                                    res.ApplyResources(this.tsbtnCompare, "tsbtnCompare");
                                if (sToolBarIconsVal == "1")
                                    tsButton.Image = BlockToolBarImages_Large.Images[0];
                                else
                                    tsButton.Image = BlockToolBarImages_Small.Images[0];
                                break;

                            case "tsbtnControl":
                                if (sToolBarLabelsVal == "0")
                                    tsButton.Text = string.Empty;
                                else
                                    res.ApplyResources(this.tsbtnControl, "tsbtnControl");
                                if (sToolBarIconsVal == "1")
                                    tsButton.Image = BlockToolBarImages_Large.Images[1];
                                else
                                    tsButton.Image = BlockToolBarImages_Small.Images[1];
                                break;

                            case "tsbtnDecision":
                                if (sToolBarLabelsVal == "0")
                                    tsButton.Text = string.Empty;
                                else
                                    res.ApplyResources(this.tsbtnDecision, "tsbtnDecision");
                                if (sToolBarIconsVal == "1")
                                    tsButton.Image = BlockToolBarImages_Large.Images[2];
                                else
                                    tsButton.Image = BlockToolBarImages_Small.Images[2];
                                break;

                            case "tsbtnMath":
                                if (sToolBarLabelsVal == "0")
                                    tsButton.Text = string.Empty;
                                else
                                    res.ApplyResources(this.tsbtnMath, "tsbtnMath");
                                if (sToolBarIconsVal == "1")
                                    tsButton.Image = BlockToolBarImages_Large.Images[3];
                                else
                                    tsButton.Image = BlockToolBarImages_Small.Images[3];
                                break;

                            case "tsbtnMessage":
                                if (sToolBarLabelsVal == "0")
                                    tsButton.Text = string.Empty;
                                else
                                    res.ApplyResources(this.tsbtnMessage, "tsbtnDisplay");
                                if (sToolBarIconsVal == "1")
                                    tsButton.Image = BlockToolBarImages_Large.Images[4];
                                else
                                    tsButton.Image = BlockToolBarImages_Small.Images[4];
                                break;

                            case "tsbtnMove":
                                if (sToolBarLabelsVal == "0")
                                    tsButton.Text = string.Empty;
                                else
                                    res.ApplyResources(this.tsbtnMove, "tsbtnMove");
                                if (sToolBarIconsVal == "1")
                                    tsButton.Image = BlockToolBarImages_Large.Images[5];
                                else
                                    tsButton.Image = BlockToolBarImages_Small.Images[5];
                                break;

                            case "tsbtnWait":
                                if (sToolBarLabelsVal == "0")
                                    tsButton.Text = string.Empty;
                                else
                                    res.ApplyResources(this.tsbtnWait, "tsbtnWait");
                                if (sToolBarIconsVal == "1")
                                    tsButton.Image = BlockToolBarImages_Large.Images[6];
                                else
                                    tsButton.Image = BlockToolBarImages_Small.Images[6];
                                break;

                            case "tsbtnNote":
                                if (sToolBarLabelsVal == "0")
                                    tsButton.Text = string.Empty;
                                else
                                    res.ApplyResources(this.tsbtnNote, "tsbtnNote");
                                if (sToolBarIconsVal == "1")
                                    tsButton.Image = BlockToolBarImages_Large.Images[7];
                                else
                                    tsButton.Image = BlockToolBarImages_Small.Images[7];
                                break;

                            case "tsbtnZoomIn":
                                // The zoom buttons always show an image only, so the labels
                                // setting does not apply to them.
                                tsButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
                                if (sToolBarIconsVal == "1")
                                    tsButton.Image = BlockToolBarImages_Large.Images[8];
                                else
                                    tsButton.Image = BlockToolBarImages_Small.Images[8];
                                break;

                            case "tsbtnZoomOut":
                                tsButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
                                if (sToolBarIconsVal == "1")
                                    tsButton.Image = BlockToolBarImages_Large.Images[9];
                                else
                                    tsButton.Image = BlockToolBarImages_Small.Images[9];
                                break;
                        }
                    }
                }
            }
        }

        private void FrmMain_SetControllerOnToolStrip()
        {
            // For Simulator & VirtualTraC Only.
            if (_BlockToolStrip == tsBlocksFP)
            {
                // The controller label is only set on the FP toolbar, and only for these two
                // BaseID values; any other configuration leaves the label unchanged.
                if (_Project.Configuration.BaseID == 9800000)
                {
                    //simulator
                    tstbConfigFP.Text = "Controlller:  Your_Controller Beam";
                }
                else if (_Project.Configuration.BaseID == 9700010)
                {
                    //vextest
                    if (_Project.Configuration.LocalDIO.SpiType == 1)
                    {
                        // For the second BaseID the SpiType picks the I/O name: 1 and 2 each have
                        // their own text, and any other value falls back to the VEX I/O text.
                        tstbConfigFP.Text = "Controlller:  VEX Cortex (Y-KS I/O)";
                    }
                    else if (_Project.Configuration.LocalDIO.SpiType == 2)
                    {
                        tstbConfigFP.Text = "Controlller:  VEX Cortex (Phoenix I/O)";
                    }
                    else
                    {
                        tstbConfigFP.Text = "Controlller:  VEX Cortex (VEX I/O)";
                    }
                }
            }
        }

        #endregion Misc

        private void FrmMain_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            string sKeyWord = string.Empty;
            // The help topic is chosen by the type name of the active MDI child.
            string sName = ActiveMdiChild == null ? string.Empty : ActiveMdiChild.GetType().Name;

            switch (sName)
            {
                case "FrmFlowChartEditor":
                    sKeyWord = App.HelpKeywords[HelpID.Form_FlowchartEditor];
                    break;
                case "FrmDataItemEditor":
                    sKeyWord = App.HelpKeywords[HelpID.Form_DataItemsEditor];
                    break;
                case "FrmMessageEditor":
                    sKeyWord = App.HelpKeywords[HelpID.Form_MessageEditor];
                    break;
            }

            // If no child or another form is active, the keyword stays empty when ShowHelp is
            // called.
            Help.ShowHelp(this, App.HelpFile, HelpNavigator.TopicId, sKeyWord);

        }

        public void SaveProjectPrompt()
        {
            // The prompt appears only when _NoSaveClose is false and either the project has
            // changes or the message editor has a pending change; && binds tighter than ||, so the
            // _MessageEditor null check guards HasPendingChange.
            if (!_NoSaveClose && ((_Project != null && _Project.ChangesMade == ChangeTypes.Changes) || _MessageEditor != null && _MessageEditor.HasPendingChange))
            {
                // Need YesNoCancel...
                switch (MessageBox.Show(Nano_Resources.Project_ChangesMadeOnExit, Nano_Resources.MsgBox_ChangesMade, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
                {
                    case DialogResult.Yes:
                        // The answer is only stored in _CloseOption for the closing code to act
                        // on; nothing is saved or closed here. With no prompt, _CloseOption is
                        // left as it was.
                        this._CloseOption = CloseOptions.SaveAll;
                        break;
                    case DialogResult.No:
                        this._CloseOption = CloseOptions.NoSave;
                        break;
                    case DialogResult.Cancel:
                        this._CloseOption = CloseOptions.Canceled;
                        break;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from the finalizer
            // path, where disposing is false.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
