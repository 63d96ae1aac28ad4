/*
 * Shows a project's logic charts and object charts in two trees and lets the user open, create,
 * copy, rename, delete, import and reorder them. Setup must hand over the project and host form
 * before the dialog loads, because loading fills both trees from the project. Every edit changes
 * the project first and then rebuilds the affected tree from it, which discards the old nodes. In
 * monitor mode only the logic tree is shown, and a timer polls the controller so each row can be
 * drawn as name, mode and current block columns. The chart to open after closing is left in
 * ChartToOpen.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using BusinessObjects;

using AppUtilities;

namespace TELRITRO.Brarara
	{
    /// <summary>
    /// FlowChart management dialog
    /// </summary>
    internal sealed class DlgFlowChartManager : System.Windows.Forms.Form
    {
        /// <summary>
        /// Pairs a chart with the execution order it had when the list was built, so a list can be
        /// sorted by that captured value while the chart's live ExecutionOrder is reassigned.
        /// </summary>
        private struct FlowChartSequence
            {
            public int Sequence;
            public FlowChart Chart;

            public FlowChartSequence(int sequence,FlowChart chart)
                {
                Sequence = sequence;
                Chart = chart;
                }

            public override string ToString()
                {
                // The sequence is right-aligned in three characters, so sequence 5 gives "  5 "
                // before the chart text, then " : " and the chart's current execution order.
                return string.Format("{0,3} {1} : {2}",Sequence,((object)Chart).ToString(),Chart.ExecutionOrder);
                }
            }

        /// <summary>
        /// A tree node that carries its chart plus the mode and current-block text that the monitor
        /// timer writes and the custom paint handler reads.
        /// </summary>
        internal sealed class FlowChartNode : TreeNode
            {
            private FlowChart  _FlowChart;
            private string     _NodeName;
            private FlowchartModes _Mode;
            private string     _CurrentBlock;

            public FlowChartNode(FlowChart Flowchart)
                {
                _FlowChart  = Flowchart;
                // Logic charts show a one-based position from the resource format, so
                // ExecutionOrder 0 is shown as 1, while object charts show only their name.
                if (_FlowChart.IsLogicChart)
                    {
                    _NodeName = string.Format(Nano_Resources.FlowChartExplorer_TreeNode,(_FlowChart.ExecutionOrder + 1),_FlowChart.Name);
                    }
                    else
                    {
                    _NodeName = _FlowChart.Name;
                    }

                this.Text = _NodeName;
                }

            /// <summary>
            /// Nodes are rebuilt on every refresh, so code that must find "the same" row again
            /// compares this chart reference, not the node.
            /// </summary>
            public FlowChart FlowChart
                {
                [DebuggerStepThrough()]
                get{return(_FlowChart);}
                }

            public string NodeName
                {
                [DebuggerStepThrough()]
                get {return(_NodeName);}
                }

            public FlowchartModes Mode
                {
                [DebuggerStepThrough()]
                get {return(_Mode);}
                [DebuggerStepThrough()]
                set {_Mode = value;}
                }

            public string CurrentBlock
                {
                [DebuggerStepThrough()]
                get {return(_CurrentBlock);}
                [DebuggerStepThrough()]
                set {_CurrentBlock = value;}
                }
            }

        private bool              _ShuttingDown; // Set if close initiated
        private Project           _Project;
        private FrmMain           _Host;
        private ContextMenuStrip  _FlowchartTreeContextMenu;
        private ContextMenuStrip  _ObjectTreeContextMenu;
        /// <summary>
        /// Tree that rename, delete, copy, info and open act on; set by the AfterSelect handlers,
        /// and null until one of them has run.
        /// </summary>
        private ChartTreeView     _CurrentTree = null;

        /// <summary>
        /// Monitor-mode-only state: these fields are created in Load only when App.MonitorMode is
        /// set, and released in FormClosing under the same condition.
        /// </summary>
        private Timer            _DebugTimer;
        private string[]         _ColumnNames;
        private SolidBrush       _BackGroundBrush;
        private Font             _EnabledFont;
        private Font             _DisabledFont;
        private Font             _WaitingFont;
        private Font             _DoneFont;
        private Font             _StoppedFont;

        /// <summary>
        /// Measured column widths used by the custom paint: the widest logic chart name in the bold
        /// font, and the widest mode name plus a one-letter gap.
        /// </summary>
        private float            _ColWidthFCName;
        private float            _ColWidthMode;
        /// <summary>
        /// Empty string means no chart was chosen; a chart name is set just before Close by the
        /// open actions.
        /// </summary>
        private string           _ChartToOpen;

        public string ChartToOpen
            {
            get{return(_ChartToOpen);}
            }

        public DlgFlowChartManager()
            {
            InitializeComponent();

            // Keeps the selected row highlighted when the other tree has focus, so the user can
            // still see which chart an action will apply to.
            treeLogicCharts.HideSelection = false;
            treeObjectCharts.HideSelection = false;

            _ShuttingDown =  false;
            _ChartToOpen  = string.Empty;


            // New ladder charts are not offered here, so hide that button.
            btnNewLadderChart.Visible = false;
            // Object charts can always be created here, by way of the object type picker.
            btnNewObjectChart.Visible = true;
            }

        #region Event Handlers
        //************************************
        // Event Handlers
        //************************************
        /// <summary>
        /// Setup
        /// </summary>
        /// <param name="project">Project</param>
        /// <param name="Host">Parent form</param>
        public void Setup(Project project, FrmMain Host)
            {
            // Must be called before the dialog is shown, because Load reads _Project at once to
            // fill both trees.
            _Project = project;
            _Host    = Host;
            }

        private void DlgFlowChartManager_Load(object sender, EventArgs e)
            {
            // Preferences use a shared key prefix, so it is set before each group of reads;
            // Rename_Click switches it to "Nano.Project" later.
            App.Preferences[pt.Nano].Prefix  = "Nano.FlowChartExplorer";
            treeLogicCharts.BackColor        = App.Preferences[pt.Nano].Color("BackColor");
            treeLogicCharts.ForeColor        = App.Preferences[pt.Nano].Color("TreeFontColor");
            treeLogicCharts.Font             = App.Preferences[pt.Nano].Font("TreeFont");

            treeObjectCharts.BackColor       = App.Preferences[pt.Nano].Color("BackColor");
            treeObjectCharts.ForeColor       = App.Preferences[pt.Nano].Color("TreeFontColor");
            treeObjectCharts.Font            = App.Preferences[pt.Nano].Font("TreeFont");

            //
            // Populate flowchart trees
            //
            RefreshLogicChartTree();
            // Each refresh selects the first node of its tree and recomputes the button states.
            RefreshObjectChartTree();

            // Editing context menus are built only outside monitor mode; monitor mode instead gets
            // owner drawing, the poll timer and the fonts it needs.
            if (!App.MonitorMode)
                {
                if (treeLogicCharts.Nodes.Count > 0)
                    {
                    treeLogicCharts.SelectedNode = treeLogicCharts.Nodes[0];
                    }

                if (treeObjectCharts.Nodes.Count > 0)
                    {
                    treeObjectCharts.SelectedNode = treeObjectCharts.Nodes[0];
                    }

                _FlowchartTreeContextMenu = new ContextMenuStrip();
                // i tracks the index of the item just added, so each Click handler is attached to
                // the correct item; the order of Add calls sets the menu order.
                int i = 0;
                _FlowchartTreeContextMenu.Items.Add(Nano_Resources.FlowChartExplorer_ContextMenu_Rename);
                _FlowchartTreeContextMenu.Items[i++].Click += new EventHandler(Rename_Click);
                _FlowchartTreeContextMenu.Items.Add(Nano_Resources.FlowChartExplorer_ContextMenu_Delete);
                _FlowchartTreeContextMenu.Items[i++].Click += new EventHandler(Delete_Click);
                _FlowchartTreeContextMenu.Items.Add(Nano_Resources.FlowChartExplorer_ContextMenu_Copy);
                _FlowchartTreeContextMenu.Items[i++].Click += new EventHandler(Copy_Click);

                _ObjectTreeContextMenu = new ContextMenuStrip();
                i = 0;
                _ObjectTreeContextMenu.Items.Add(Nano_Resources.FlowChartExplorer_ContextMenu_Rename);
                _ObjectTreeContextMenu.Items[i++].Click += new EventHandler(Rename_Click);
                _ObjectTreeContextMenu.Items.Add(Nano_Resources.FlowChartExplorer_ContextMenu_Delete);
                _ObjectTreeContextMenu.Items[i++].Click += new EventHandler(Delete_Click);
                _ObjectTreeContextMenu.Items.Add(Nano_Resources.FlowChartExplorer_ContextMenu_Copy);
                _ObjectTreeContextMenu.Items[i++].Click += new EventHandler(Copy_Click);
                // The "-" item becomes a separator, so i is advanced without attaching a handler
                // to keep the following indices aligned.
                _ObjectTreeContextMenu.Items.Add("-");
                i++;
                _ObjectTreeContextMenu.Items.Add("Edit");
                _ObjectTreeContextMenu.Items[i++].Click += new EventHandler(btnOpen_Click);
                _ObjectTreeContextMenu.Items.Add("Information");
                _ObjectTreeContextMenu.Items[i++].Click += new EventHandler(Info_Click);
                }
                else // Monitor mode
                {
                if (treeLogicCharts.Nodes.Count > 0)
                    {
                    treeLogicCharts.SelectedNode = treeLogicCharts.Nodes[0];
                    }

                // Monitor mode collapses the object pane so only the logic tree, which the
                // controller status array follows, is shown.
                splitCharts.Panel2Collapsed   = true;
                treeObjectCharts.Visible      = false;
                lblObjectCharts.Visible       = false;
                treeLogicCharts.Paint += new PaintEventHandler(FlowChartTree_Paint);

                _ColumnNames    = new string[5] {App.ColumnNames[0], App.ColumnNames[1], App.ColumnNames[2], App.ColumnNames[3], App.ColumnNames[4]};
                _DebugTimer     = new Timer();
                // The controller is polled every 500 ms while the dialog is open.
                _DebugTimer.Interval = 500;
                _DebugTimer.Tick += new EventHandler(DebugRefreshTimer_Tick);
                _DebugTimer.Enabled  = true;

                // Five fonts tell modes apart: bold for enabled, italic for waiting, regular for
                // the rest.
                _BackGroundBrush = new SolidBrush(treeLogicCharts.BackColor);
                _EnabledFont    = new Font(treeLogicCharts.Font,FontStyle.Bold);
                _DisabledFont   = new Font(treeLogicCharts.Font,FontStyle.Regular);
                _WaitingFont    = new Font(treeLogicCharts.Font,FontStyle.Italic);
                _DoneFont       = new Font(treeLogicCharts.Font,FontStyle.Regular);
                _StoppedFont    = new Font(treeLogicCharts.Font,FontStyle.Regular);

                // Measured with the bold font so the name column is wide enough for any logic
                // chart name at its widest weight.
                using (Graphics g = Graphics.FromHwnd(treeLogicCharts.Handle))
                    {
                    _ColWidthFCName = 0.0f;
                    foreach(FlowChartNode fcNode in treeLogicCharts.Nodes)
                        {
                        _ColWidthFCName  = Math.Max(_ColWidthFCName,g.MeasureString(fcNode.Text,_EnabledFont).Width);
                        }
                    }
                using (Graphics g = Graphics.FromHwnd(treeLogicCharts.Handle))
                    {
                    // Each mode name is measured in the font it will be drawn with, and the widest
                    // one sets the column.
                    _ColWidthMode = g.MeasureString(ModeName(FlowchartModes.Enabled),_EnabledFont).Width;
                    _ColWidthMode = Math.Max(_ColWidthMode,g.MeasureString(ModeName(FlowchartModes.Disabled),_DisabledFont).Width);
                    _ColWidthMode = Math.Max(_ColWidthMode,g.MeasureString(ModeName(FlowchartModes.WaitForTrigger_Process),_WaitingFont).Width);
                    _ColWidthMode = Math.Max(_ColWidthMode,g.MeasureString(ModeName(FlowchartModes.Done_Completed),_DoneFont).Width);
                    _ColWidthMode = Math.Max(_ColWidthMode,g.MeasureString(ModeName(FlowchartModes.Stop_Aborted),_StoppedFont).Width);
                    // Adding the width of one "W" leaves a gap between the mode column and the
                    // block column.
                    _ColWidthMode += g.MeasureString("W",treeLogicCharts.Font).Width;
                    }
                }

            treeLogicCharts.Focus();
            }

        private void DlgFlowChartManager_FormClosing(object sender, FormClosingEventArgs e)
            {
            if (App.MonitorMode)
                {
                // Set before the timer and fonts are released, so a pending tick or repaint sees
                // it and returns instead of using disposed objects.
                _ShuttingDown = true;
                if (_DebugTimer != null)
                    {
                    _DebugTimer.Enabled = false;
                    _DebugTimer.Tick -= new EventHandler(DebugRefreshTimer_Tick);
                    _DebugTimer.Dispose();
                    }
                if (_BackGroundBrush != null) _BackGroundBrush.Dispose();
                if (_EnabledFont != null)     _EnabledFont.Dispose();
                if (_DisabledFont != null)    _DisabledFont.Dispose();
                if (_WaitingFont != null)     _WaitingFont.Dispose();
                if (_DoneFont != null)        _DoneFont.Dispose();
                if (_StoppedFont != null)     _StoppedFont.Dispose();
                }
            }
            /// <summary>
        /// When the flowchart splitter is moved, the lblObjectCharts needs to be
        /// moved to follow its location.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void splitCharts_SplitterMoved(object sender, SplitterEventArgs e)
            {
            // Keeps the object-charts label lined up with the right-hand pane; for example a
            // splitter at Left 10 with distance 200 puts the label at 210.
            lblObjectCharts.Left = splitCharts.Left + splitCharts.SplitterDistance;
            }

        private void DebugRefreshTimer_Tick(object sender, EventArgs e)
            {
            // Returns at once once closing has begun, so no poll runs against a form that is going
            // away.
            if (_ShuttingDown) return;

            // Nothing is polled while the controller is not connected, and the rows keep their
            // last values.
            if (_Project.ControllerCom.Connected)
                {
                this.Cursor = Cursors.WaitCursor;
                if (!_Project.ControllerCom.QueryFlowchartStatus())
                    {
                    // A failed status query tells the host to stop debugging; the loop below still
                    // reads the status array.
                    _Host.StopDebugging(true);
                    }
                Graphics g  = Graphics.FromHwnd(treeLogicCharts.Handle);
                int      NF = treeLogicCharts.Nodes.Count;
                // Status entries are matched to tree rows by position; the logic tree is built in
                // ascending execution order, so entry i goes to the chart with order i.
                for(int i = 0; i < NF; i++)
                    {
                    FlowChartNode fcNode      = (FlowChartNode)treeLogicCharts.Nodes[i];
                    fcNode.Mode               = _Project.ControllerCom.FlowchartStatus[i].Mode;
                    BlockBase     fcBlock     = fcNode.FlowChart.BlockReferenceForAddress(_Project.ControllerCom.FlowchartStatus[i].Row,_Project.ControllerCom.FlowchartStatus[i].Col);
                    if (fcBlock == null)
                        {
                        // A row and column that resolve to no block in the chart give the
                        // invalid-block text instead of a location.
                        fcNode.CurrentBlock   = string.Format(Nano_Resources.FlowChart_Explorer_InvalidDebugBlock);
                        }
                        else
                        {
                        if (fcNode.Mode == FlowchartModes.Disabled)
                            {
                            fcNode.CurrentBlock = Nano_Resources.FlowChart_Explorer_DisabledFlowchart;
                            }
                            else
                            {
                            // The column index picks one of the five captured column names and the
                            // row is shifted by App.FirstRow for display, so with FirstRow 1 the
                            // controller's row 0 is shown as row 1.
                            fcNode.CurrentBlock = string.Format(Nano_Resources.FlowChart_Explorer_DebugBlockFormat, _ColumnNames[_Project.ControllerCom.FlowchartStatus[i].Col],_Project.ControllerCom.FlowchartStatus[i].Row + App.FirstRow,fcBlock.BlockName);
                            }
                        }
                    }
                g.Dispose();
                // Only the stored node values change here; the invalidate makes
                // FlowChartTree_Paint draw them.
                treeLogicCharts.Invalidate();
                this.Cursor = Cursors.Default;
                }
            }

        /// <summary>
        /// Maps the five flowchart modes to their display text and throws for any other value, so a
        /// mode outside these five ends a repaint with an exception.
        /// </summary>
        private string ModeName(FlowchartModes Mode)
            {
            switch (Mode)
                {
                case FlowchartModes.Enabled:        return(Nano_Resources.FlowChart_Explorer_ModeEnabled);
                case FlowchartModes.Disabled:       return(Nano_Resources.FlowChart_Explorer_ModeDisabled);
                case FlowchartModes.WaitForTrigger_Process: return(Nano_Resources.FlowChart_Explorer_ModeWaiting);
                case FlowchartModes.Done_Completed:   return(Nano_Resources.FlowChart_Explorer_ModeDone);
                case FlowchartModes.Stop_Aborted:   return(Nano_Resources.FlowChart_Explorer_ModeStopped);
                default: throw new Exception("DlgFlowChartManager.ModeName Undefined Flowchart mode passed.");
                }
            }
        /// <summary>
        /// Called when an flowchart node on FlowChartTree is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FlowChartTree_AfterSelect(object sender, TreeViewEventArgs e)
            {
            // Selecting a logic chart makes the logic tree the action target and clears the object
            // tree's selection, so only one chart is ever selected across both trees.
            _CurrentTree = treeLogicCharts;
            treeObjectCharts.SelectedNode = null;
            FlowChartNode Node   = (FlowChartNode)e.Node;
            // Reordering is blocked while online or with fewer than two charts; otherwise the
            // first chart cannot move up and the last cannot move down, so with three charts order
            // 2 enables only Up.
            if (App.OnLine || treeLogicCharts.Nodes.Count < 2)
                {
                btnUp.Enabled   = false;
                btnDown.Enabled = false;
                }
            else if (Node.FlowChart.ExecutionOrder == 0)
                {
                btnUp.Enabled   = false;
                btnDown.Enabled = true;
                }
            else if (Node.FlowChart.ExecutionOrder == treeLogicCharts.Nodes.Count - 1)
                {
                btnUp.Enabled   = true;
                btnDown.Enabled = false;
                }
            else
                {
                btnUp.Enabled   = true;
                btnDown.Enabled = true;
                }
            }

        private void FlowChartTree_MouseDown(object sender, MouseEventArgs e)
            {
            if (e.Button == MouseButtons.Right)
                {
                FlowChartNode Node = (FlowChartNode)treeLogicCharts.GetNodeAt(new Point(e.X,e.Y));
                // The right-clicked node is selected first, so the context menu handlers, which
                // read SelectedNode, act on the row under the pointer.
                treeLogicCharts.SelectedNode = Node;
                if (Node == null)
                    {
                    return;
                    }

                if (!App.OnLine)
                    {
                    // Places the menu at the node's right edge, one row height below the node's
                    // bottom.
                    _FlowchartTreeContextMenu.Show(this.PointToScreen(new Point(Node.Bounds.X + Node.Bounds.Width,Node.Bounds.Y + Node.Bounds.Height * 2)));
                    }
                }
            }

        private void FlowChartTree_KeyDown(object sender, KeyEventArgs e)
            {
            // Delete is ignored while online, matching the disabled Delete button.
            if (e.KeyCode == Keys.Delete && !App.OnLine)
                {
                e.Handled = true;
                Delete_Click(this,new EventArgs());
                }
            }

        private void FlowChartTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
            {
            // Double-click opens the chart: its name is left for the caller and the dialog closes.
            _ShuttingDown = true;
            _ChartToOpen  = ((FlowChartNode)e.Node).FlowChart.Name;
            Close();
            }

        /// <summary>
        /// Owner drawing in monitor mode: clears the whole client area, then for each visible row
        /// draws name, mode and current block in three columns.
        /// </summary>
        private void FlowChartTree_Paint(object sender, PaintEventArgs e)
            {
            if (_ShuttingDown) return;

            Graphics g = e.Graphics;
            using (SolidBrush fillBrush = new SolidBrush(treeLogicCharts.BackColor))
                {
                g.FillRectangle(fillBrush,treeLogicCharts.ClientRectangle);
                }
            foreach (FlowChartNode fcNode in treeLogicCharts.Nodes)
                {
                if (!fcNode.IsVisible) continue;

                if (fcNode.IsSelected)
                    {
                    // The highlight spans the name column, the mode column and the current block
                    // text of this row.
                    Rectangle fillRect = new Rectangle(fcNode.Bounds.X ,fcNode.Bounds.Y,(int)(_ColWidthFCName + _ColWidthMode + g.MeasureString(fcNode.CurrentBlock,treeLogicCharts.Font).Width),fcNode.Bounds.Height);
                    g.FillRectangle(Brushes.LightGray,fillRect);
                    }
                g.DrawString(fcNode.Text,treeLogicCharts.Font,Brushes.Black,new PointF(fcNode.Bounds.X,fcNode.Bounds.Y));
                Font f = null;
                switch (fcNode.Mode)
                    {
                    case  FlowchartModes.Enabled:       f = _EnabledFont;  break;
                    case  FlowchartModes.Disabled:      f = _DisabledFont; break;
                    case  FlowchartModes.WaitForTrigger_Process: f = _WaitingFont;  break;
                    case  FlowchartModes.Done_Completed:    f = _DoneFont;     break;
                    case  FlowchartModes.Stop_Aborted:    f = _StoppedFont;  break;
                    }
                g.DrawString(ModeName(fcNode.Mode),f,Brushes.Black,new PointF(fcNode.Bounds.X + _ColWidthFCName ,fcNode.Bounds.Y));
                g.DrawString(fcNode.CurrentBlock  ,treeLogicCharts.Font,Brushes.Black,new PointF(fcNode.Bounds.X + _ColWidthFCName + _ColWidthMode,fcNode.Bounds.Y));
                }
            }

        private void ObjectTree_AfterSelect(object sender, TreeViewEventArgs e)
            {
            // While monitoring a connected controller, selecting an object chart does not change
            // the action target or the button states.
            if (App.MonitorMode && _Project.ControllerCom.Connected)
                {
                return;
                }

            _CurrentTree = treeObjectCharts;
            treeLogicCharts.SelectedNode = null;
            btnUp.Enabled   = false;
            btnDown.Enabled = false;
            }

        private void ObjectTree_MouseDown(object sender, MouseEventArgs e)
            {
            if (e.Button == MouseButtons.Right)
                {
                FlowChartNode Node = (FlowChartNode)treeObjectCharts.GetNodeAt(new Point(e.X,e.Y));
                treeObjectCharts.SelectedNode = Node;
                if (Node == null)
                    {
                    return;
                    }

                if (!App.OnLine)
                    {
                    _ObjectTreeContextMenu.Show(this.PointToScreen(new Point(Node.Bounds.X + Node.Bounds.Width,Node.Bounds.Y + Node.Bounds.Height * 2)));
                    }
                }
            }

        private void ObjectTree_KeyDown(object sender, KeyEventArgs e)
            {
            if (e.KeyCode == Keys.Delete && !App.OnLine)
                {
                e.Handled = true;
                Delete_Click(this,new EventArgs());
                }
            }

        private void ObjectTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
            {
            // A setting of 0 opens the chart directly; any other value shows the information form
            // first and opens the chart only if that form asks for it.
            if (App.Config_ObjectDoubleClockAction == 0)
                {
                _ShuttingDown = true;
                _ChartToOpen  = ((FlowChartNode)e.Node).FlowChart.Name;
                Close();
                }
                else
                {
                using (FrmObjectInfo oi = new FrmObjectInfo())
                    {
                    oi.Setup(((FlowChartNode)e.Node).FlowChart);
                    oi.ShowDialog();
                    if (oi.OpenChart)
                        {
                        _ChartToOpen = ((FlowChartNode)e.Node).FlowChart.Name;
                        Close();
                        }
                    }
                }
            }

        /// <summary>
        /// Change the selected flowchart'ss name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rename_Click(object sender, EventArgs e)
            {
            FlowChartNode fcNode = (FlowChartNode)_CurrentTree.SelectedNode;
            if (fcNode == null)
                { /* no flowchart to rename */
                MessageBox.Show(Nano_Resources.FlowChartExplorer_NothingSelectedToRename,Nano_Resources.MsgBox_FlowchartExplorer,MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return;
                }
            // The old name is kept so the saved "last opened" preference can be matched and
            // carried over to the new name.
            string oldName = fcNode.FlowChart.Name;

            using (DlgFlowChartRename dr = new DlgFlowChartRename())
                {
                dr.SetupShowCancel(_Host,_Project,oldName,true);
                dr.Location = this.PointToScreen(new Point(fcNode.Bounds.X + fcNode.Bounds.Width,fcNode.Bounds.Y));
                dr.ShowDialog();
                if (dr.Result == DialogResult.OK)
                    {
                    fcNode.FlowChart.Name = dr.FlowChartName;
                    // Only the edited node's text is updated; the tree is not rebuilt, so
                    // selection and order stay as they were.
                    fcNode.Text           = string.Format(Nano_Resources.FlowChartExplorer_TreeNode,fcNode.FlowChart.ExecutionOrder + 1,fcNode.FlowChart.Name);

                    _Host.FlowChartRenamed();

                    // Update persistent "last opened" flowchart
                    App.Preferences[pt.Nano].Prefix   = "Nano.Project";
                    string name = App.Preferences[pt.Nano].ItemEx("LastFlowChart","None");
                    // The "None" default means no last chart is stored; the preference changes
                    // only when it named the renamed chart, and the preference content is then
                    // written back into the project.
                    if (name != "None" && name == oldName)
                        {
                        App.Preferences[pt.Nano].UpdateDataElement("LastFlowChart",fcNode.FlowChart.Name);
                        _Project.Preferences = App.Preferences[pt.Nano].PreferencesContent();
                        }
                    }
                }
            }

        /// <summary>
        /// Delete the selected flowchart
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Delete_Click(object sender, EventArgs e)
            {
            FlowChartNode fcNode = (FlowChartNode)_CurrentTree.SelectedNode;
            if (fcNode == null)
                { /* no flowchart to delete */
                MessageBox.Show(Nano_Resources.FlowChartExplorer_NothingSelectedToDelete,Nano_Resources.MsgBox_FlowchartExplorer,MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return;
                }
            if (MessageBox.Show(string.Format(Nano_Resources.FlowChartExplorer_ConfirmDelete,fcNode.FlowChart.Name),Nano_Resources.MsgBox_FlowchartExplorer,MessageBoxButtons.YesNo,MessageBoxIcon.Question) == DialogResult.No)
                { /* don't delete the flowchart */
                return;
                }
            // The node's position is found before the tree is rebuilt, so the selection can return
            // to the same position afterwards.
            int nodeIndex = 0;
            for(; nodeIndex < _CurrentTree.Nodes.Count; nodeIndex++)
                {
                if (fcNode == _CurrentTree.Nodes[nodeIndex]) break;
                }
            Debug.Assert(nodeIndex < _CurrentTree.Nodes.Count,"nodeIndex < FlowChartTree.Nodes.Count");

            // The chart is removed from the project first and the host is then told, presumably so
            // it can drop anything tied to that chart.
            _Project.RemoveFlowChart(fcNode.FlowChart);
            _Host.FlowChartDeleted(fcNode.FlowChart);

            // Removing a logic chart leaves a gap in execution order; sorting by the old order and
            // renumbering from 0 closes it, so 0,1,2,3 minus order 1 becomes 0,1,2. btnUp and
            // btnDown need orders that run 0..N-1 with no gap.
            if (_CurrentTree == treeLogicCharts)
                {
                //
                // Fix execution order
                //
                List<FlowChartSequence> sorted = new List<FlowChartSequence>();
                foreach (FlowChart fc in _Project.FlowCharts)
                    {
                    sorted.Add(new FlowChartSequence(fc.ExecutionOrder,fc));
                    }
                sorted.Sort(CompareFlowChartsBySequence);
                int exec = 0;
                foreach(FlowChartSequence fcs in sorted)
                    {
                    fcs.Chart.ExecutionOrder = exec;
                    exec++;
                    }
                RefreshLogicChartTree();
                }
                else
                {
                RefreshObjectChartTree();
                }

            if (_CurrentTree.Nodes.Count > 0)
                {
                // Selects the chart that moved into the deleted one's position, or the last row if
                // the deleted chart was last.
                if (nodeIndex < _CurrentTree.Nodes.Count)
                    _CurrentTree.SelectedNode = _CurrentTree.Nodes[nodeIndex];
                    else
                    _CurrentTree.SelectedNode = _CurrentTree.Nodes[_CurrentTree.Nodes.Count - 1];
                }

            UpdateActionButtons();
            }

        private void Copy_Click(object sender, EventArgs e)
            {
            FlowChartNode fcNode = (FlowChartNode)_CurrentTree.SelectedNode;
            if (fcNode == null)
                { /* nothing to copy*/
                MessageBox.Show(Nano_Resources.FlowChartExplorer_NothingSelectedToCopy,Nano_Resources.MsgBox_FlowchartExplorer,MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return;
                }

            // The limit counts logic charts only, through FlowChartCount, and the copy is refused
            // once it is reached.
            if (_Project.FlowChartCount >= App.Product.MaxNumberFlowcharts)
                {
                MessageBox.Show(string.Format(Nano_Resources.Error_FlowChartCountExceeded,App.Product.MaxNumberFlowcharts),Nano_Resources.MsgBox_Brarara,MessageBoxButtons.OK,MessageBoxIcon.Hand);
                return;
                }

            FlowChart orgFlowchart = _Project.FlowchartRefForDalID(fcNode.FlowChart.DAL_ID);
            Debug.Assert(orgFlowchart != null, "orgFlowchart != null");

            // The copy is refused if the project's blocks plus the chart's blocks would reach the
            // block limit; for example 90 plus 15 against a limit of 100 gives 105, which is
            // refused.
            if (_Project.BlockCount+orgFlowchart.BlockCount >= App.Product.MaxBlocksPerProject)
                {
                MessageBox.Show(string.Format(Nano_Resources.Error_ProjectBlockCountExceeded,App.Product.MaxBlocksPerProject),Nano_Resources.MsgBox_Brarara,MessageBoxButtons.OK,MessageBoxIcon.Hand);
                return;
                }

            // Save changes to the selected first
            if (fcNode.FlowChart.ChangesMade)
                {
                // Pending edits are saved first because the copy is reloaded from the stored chart
                // by its DAL_ID, not taken from memory.
                fcNode.FlowChart.Save(true);
                }

            string  newName;
            if (orgFlowchart.IsObjectChart)
                {
                // An object chart's default copy name is based on the source chart's name; a logic
                // chart gets a plain default for its type.
                newName = _Host.GetDefaultChartName(orgFlowchart.Type,orgFlowchart.Name);
                }
                else
                {
                newName = _Host.GetDefaultChartName(orgFlowchart.Type,null);
                }
            using (DlgFlowChartRename dr = new DlgFlowChartRename())
                {
                dr.SetupShowCancel(_Host,_Project,newName,false);
                dr.StartPosition = FormStartPosition.CenterParent;
                dr.ShowDialog();
                // A cancelled dialog leaves newName null, which skips the copy below.
                newName = dr.Result == DialogResult.Cancel ? null : dr.FlowChartName;
                }

            // We could get no name at all if the user cancels.
            if (newName != null)
                {
                FlowChart newFC = _Project.AddFlowChart(newName,fcNode.FlowChart.Type,false);
                // The new chart's own ID is kept because Reload replaces the content with the
                // source chart's, ID included; it is restored next and each block's DAL_ID is
                // reset to 0 so the copied blocks carry no IDs of the source chart.
                long      fcID  = newFC.DAL_ID;
                newFC.Reload(fcNode.FlowChart.DAL_ID);
                newFC.DAL_ID  = fcID;
                foreach (BlockBase b in newFC.Blocks)
                    b.DAL_ID = 0;
                newFC.AutoRouteOnOpen = fcNode.FlowChart.AutoRouteOnOpen;
                newFC.Save(true);
                // Update XRef
                newFC.UpdateXRef();
                RefreshLogicChartTree();
                RefreshObjectChartTree();
                // The copy is selected in whichever tree holds its kind, by matching the chart
                // reference after the rebuild.
                ChartTreeView copyTree = newFC.IsObjectChart ? treeObjectCharts : treeLogicCharts;
                foreach (FlowChartNode copyNode in copyTree.Nodes)
                    {
                    if (copyNode.FlowChart == newFC)
                        {
                        copyTree.SelectedNode = copyNode;
                        break;
                        }
                    }
                }
            }

        private void Info_Click(object sender, EventArgs e)
            {
            FlowChartNode fcNode = (FlowChartNode)_CurrentTree.SelectedNode;
            if (fcNode == null)
                { /* nothing selected */
                MessageBox.Show(Nano_Resources.FlowChartExplorer_NothingSelectedToCopy,Nano_Resources.MsgBox_FlowchartExplorer,MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return;
                }
            using (FrmObjectInfo oi = new FrmObjectInfo())
                {
                oi.Setup(fcNode.FlowChart);
                oi.ShowDialog();
                if (oi.OpenChart)
                    {
                    _ChartToOpen = fcNode.FlowChart.Name;
                    Close();
                    }
                }
            }

        // Move the selected logic flowchart up in execution sequence
        private void btnUp_Click(object sender, EventArgs e)
            {
            // Up and Down always work on the logic tree, whatever _CurrentTree is.
            FlowChartNode fcNode = (FlowChartNode)treeLogicCharts.SelectedNode;
            if (fcNode == null)
                { // nothing selected
                MessageBox.Show(Nano_Resources.FlowChartExplorer_NothingSelectedToChange,Nano_Resources.MsgBox_FlowchartExplorer,MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return;
                }
            List<FlowChartSequence> sorted = new List<FlowChartSequence>();
            foreach (FlowChart fc in _Project.FlowCharts)
                {
                sorted.Add(new FlowChartSequence(fc.ExecutionOrder,fc));
                }
            // After sorting, a chart's list index equals its ExecutionOrder only while orders run
            // 0..N-1 with no gap, which Delete_Click keeps; the swap below relies on that.
            sorted.Sort(CompareFlowChartsBySequence);

            int execOrder = fcNode.FlowChart.ExecutionOrder;
            // Swaps the chart with its predecessor: with order 2 selected, the chart at index 2
            // gets order 1 and the chart at index 1 gets order 2.
            sorted[execOrder].Chart.ExecutionOrder     = sorted[execOrder-1].Chart.ExecutionOrder;
            sorted[execOrder-1].Chart.ExecutionOrder   = execOrder;
            RefreshLogicChartTree();
            // The refresh rebuilt every node and selected the first, so the moved chart is found
            // again by its chart reference.
            SelectNode(fcNode);
            }

        // Move the selected logic flowchart down in execution sequence
        private void btnDown_Click(object sender, EventArgs e)
            {
            FlowChartNode fcNode = (FlowChartNode)treeLogicCharts.SelectedNode;
            if (fcNode == null)
                { // nothing selected
                MessageBox.Show(Nano_Resources.FlowChartExplorer_NothingSelectedToChange,Nano_Resources.MsgBox_FlowchartExplorer,MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return;
                }
            List<FlowChartSequence> sorted = new List<FlowChartSequence>();
            foreach (FlowChart fc in _Project.FlowCharts)
                {
                sorted.Add(new FlowChartSequence(fc.ExecutionOrder,fc));
                }
            sorted.Sort(CompareFlowChartsBySequence);

            int execOrder = fcNode.FlowChart.ExecutionOrder;
            // Swaps the chart with its successor: with order 1 selected, it takes order 2 and the
            // chart at index 2 gets order 1.
            sorted[execOrder].Chart.ExecutionOrder     = sorted[execOrder+1].Chart.ExecutionOrder;
            sorted[execOrder+1].Chart.ExecutionOrder   = execOrder;
            RefreshLogicChartTree();
            SelectNode(fcNode);
            }

        private void btnNewLogicChart_Click(object sender, EventArgs e)
            {
            // The chosen type is stored on the host; a sender that is neither button creates a
            // chart of the last type stored.
            if (sender == btnNewFlowChart)
                {
                _Host.LastNewChartType = ChartTypes.FlowChart;
                }
            else if (sender == btnNewLadderChart)
                {
                _Host.LastNewChartType = ChartTypes.Ladder;
                }

            CreateNewChart(_Host.LastNewChartType);
            }

        private void btnNewObjectChart_Click(object sender, EventArgs e)
            {
            // The object type comes from a picker dialog; cancelling it creates nothing.
            using (DlgSelectObjectType dr = new DlgSelectObjectType())
                {
                if (dr.ShowDialog() == DialogResult.OK)
                    {
                    CreateNewChart(dr.ChartType);
                    }
                }
            }

        private void btnDelete_Click(object sender, EventArgs e)
            {
            Delete_Click(sender,e);
            }

        private void btnRename_Click(object sender, EventArgs e)
            {
            Rename_Click(sender,e);
            }

        private void btnCopy_Click(object sender, EventArgs e)
            {
            Copy_Click(sender,e);
            }

        private void btnImport_Click(object sender, EventArgs e)
            {
            using(DlgFlowChartImport dr = new DlgFlowChartImport())
                {
                dr.Setup(_Host,_Project);
                dr.ShowDialog();
                }
            // Both trees are rebuilt because an import can add logic charts and object charts.
            RefreshLogicChartTree();
            RefreshObjectChartTree();
            }

        private void btnOpen_Click(object sender, EventArgs e)
            {
            _ShuttingDown = true;
            // Opens the selected chart of the tree that was selected last; the caller reads the
            // name through ChartToOpen.
            _ChartToOpen = ((FlowChartNode)_CurrentTree.SelectedNode).FlowChart.Name;
            Close();
            }

        private void btnExit_Click(object sender, EventArgs e)
            {
            _ShuttingDown = true;
            Close();
            }
        #endregion

        #region Private Methods
        //*****************************/
        // Private Methods
        //*****************************/
        private static int CompareFlowChartsBySequence(FlowChartSequence X, FlowChartSequence Y)
            {
            // Orders by ascending sequence, for example 0, 1, 2; equal sequences compare as 0.
            if (X.Sequence == Y.Sequence) return 0;
            else if (X.Sequence > Y.Sequence) return 1;
            else return -1;
            }

        private void RefreshLogicChartTree()
            {
            ChartTreeView tree = treeLogicCharts;

            // Refreshes can run from dialog callbacks after the form is gone, so a disposed form
            // is left alone.
            if (this.IsDisposed) return;

            tree.Nodes.Clear();
            tree.BeginUpdate();

            // Keying by ExecutionOrder puts the nodes in execution order; SortedList.Add throws
            // ArgumentException if two charts share an order.
            SortedList<int,FlowChart> flowcharts = new SortedList<int,FlowChart>();
            foreach (FlowChart fc in _Project.FlowCharts)
                {
                flowcharts.Add(fc.ExecutionOrder,fc);
                }
            foreach (KeyValuePair<int,FlowChart> kvp in flowcharts)
                {
                FlowChartNode fcNode = new FlowChartNode(kvp.Value);
                // Ladder charts get the "LDE" image and every other logic type gets "FCE"; these
                // keys are the names given to the image list in InitializeComponent.
                if (kvp.Value.Type == ChartTypes.Ladder)
                    {
                    fcNode.ImageKey = "LDE";
                    fcNode.SelectedImageKey = "LDE";
                    }
                else
                    {
                    fcNode.ImageKey = "FCE";
                    fcNode.SelectedImageKey = "FCE";
                    }
                tree.Nodes.Add(fcNode);
                }
            tree.ExpandAll();

            tree.EndUpdate();
            if (tree.Nodes.Count > 0)
                {
                // The first chart is selected after every rebuild, and callers that need a
                // different row select it themselves afterwards.
                tree.SelectedNode = tree.Nodes[0];
                }

            UpdateActionButtons();

            FlowChartNode Node = (FlowChartNode)tree.SelectedNode;
            if (Node == null)
                {
                btnUp.Enabled   = false;
                btnDown.Enabled = false;
                }
            else
                {
                // Recomputed here by the same rule as FlowChartTree_AfterSelect: both disabled
                // while online or with one chart, Up off for the first chart and Down off for the
                // last.
                btnUp.Enabled   = !App.OnLine && (tree.Nodes.Count > 1 && Node.FlowChart.ExecutionOrder != 0);
                btnDown.Enabled = !App.OnLine && (tree.Nodes.Count > 1 && Node.FlowChart.ExecutionOrder != tree.Nodes.Count - 1);
                }
            }

        private void RefreshObjectChartTree()
            {
            ChartTreeView tree = treeObjectCharts;

            if (this.IsDisposed) return;

            tree.Nodes.Clear();
            tree.BeginUpdate();

            List<FlowChart> charts = new List<FlowChart>();
            foreach (FlowChart fc in _Project.ObjectCharts)
                {
                charts.Add(fc);
                }

            //
            // Sort and add in groups of object
            //
            charts.Sort(FlowChart.CompareByName);
            // Three passes over the sorted list group the nodes as tasks, then actions, then
            // tests, keeping the sorted order inside each group; charts of any other type are not
            // added.
            for(int i = 0; i < 3; i++)
                {
                foreach (FlowChart fc in charts)
                    {
                    if (i == 0 && fc.Type == ChartTypes.Task)
                        {
                        FlowChartNode fcNode = new FlowChartNode(fc);
                        fcNode.ImageKey = "TaskObj";
                        fcNode.SelectedImageKey = "TaskObj";
                        tree.Nodes.Add(fcNode);
                        }
                    if (i == 1 && fc.Type == ChartTypes.Action)
                        {
                        FlowChartNode fcNode = new FlowChartNode(fc);
                        fcNode.ImageKey = "ActionObj";
                        fcNode.SelectedImageKey = "ActionObj";
                        tree.Nodes.Add(fcNode);
                        }
                    if (i == 2 && fc.Type == ChartTypes.Test)
                        {
                        FlowChartNode fcNode = new FlowChartNode(fc);
                        fcNode.ImageKey = "TestObj";
                        fcNode.SelectedImageKey = "TestObj";
                        tree.Nodes.Add(fcNode);
                        }
                    }
                }
            tree.ExpandAll();

            tree.EndUpdate();
            if (tree.Nodes.Count > 0)
                {
                tree.SelectedNode = tree.Nodes[0];
                }

            UpdateActionButtons();
            }

        private void UpdateActionButtons()
            {
            // Counts both trees, so Open, Delete, Rename and Copy stay enabled while either tree
            // has a chart; everything except Open is disabled while online.
            int nodes = treeLogicCharts.Nodes.Count + treeObjectCharts.Nodes.Count;

            btnOpen.Enabled     = (nodes > 0);
            btnDelete.Enabled   = !App.OnLine && (nodes > 0);
            btnRename.Enabled   = !App.OnLine && (nodes > 0);
            btnCopy.Enabled     = !App.OnLine && (nodes > 0);
            btnImport.Enabled   = !App.OnLine;
            btnNewFlowChart.Enabled = !App.OnLine;
            btnNewLadderChart.Enabled = !App.OnLine;
            }

        private void SelectNode(FlowChartNode Node)
            {
            foreach(FlowChartNode fcNode in treeLogicCharts.Nodes)
                {
                // Compares chart references because nodes are recreated on each refresh.
                if (fcNode.FlowChart == Node.FlowChart)
                    {
                    treeLogicCharts.SelectedNode = fcNode;
                    break;
                    }
                }
            }

        /// <summary>
        /// Add a new FlowChart to the project.
        /// </summary>
        /// <returns></returns>
        private bool CreateNewChart(ChartTypes chartType)
            {
            // All this checking could be moved to Project
            // but for the moment fine here.
            switch (chartType)
                {
                // Logic charts are limited by the product's maximum; the cases listed for object
                // charts apply no limit.
                case ChartTypes.FlowChart:
                case ChartTypes.Ladder:
                    if (_Project.FlowChartCount >= App.Product.MaxNumberFlowcharts)
                        {
                        MessageBox.Show(string.Format(Nano_Resources.Error_FlowChartCountExceeded,App.Product.MaxNumberFlowcharts),Nano_Resources.MsgBox_Brarara,MessageBoxButtons.OK,MessageBoxIcon.Hand);
                        return false;
                        }
                    break;
                case ChartTypes.Action:
                case ChartTypes.Task:
                case ChartTypes.Test:
                    // No limit on the number of object charts.
                    break;
                }

            string      newName = _Host.GetDefaultChartName(chartType);
            using (DlgFlowChartRename dr = new DlgFlowChartRename())
                {
                dr.SetupShowCancel(_Host,_Project,newName,false);
                dr.StartPosition = FormStartPosition.CenterParent;
                switch (chartType)
                    {
                    case ChartTypes.Test:
                    case ChartTypes.Task:
                    case ChartTypes.Action:
                        // Object chart types get a different dialog title; logic charts keep the
                        // dialog's own title.
                        dr.Text = "Object Name";
                        break;
                    default: break;
                    }
                dr.ShowDialog();
                newName = dr.Result == DialogResult.Cancel ? null : dr.FlowChartName;
                }

            // We could get no name at all if the user cancels.
            if (newName != null)
                {
                // The new chart is saved at once, and both trees are rebuilt so it shows wherever
                // its type belongs.
                FlowChart newFC = _Project.AddFlowChart(newName,chartType,true);
                newFC.Save(false);
                RefreshLogicChartTree();
                RefreshObjectChartTree();

                // The last logic row is selected after creation.
                if (treeLogicCharts.Nodes.Count > 0)
                    treeLogicCharts.SelectedNode = treeLogicCharts.Nodes[treeLogicCharts.Nodes.Count - 1];
                }

            // False only when the chart limit stopped creation; a cancelled name dialog also
            // returns true.
            return true;
            }

        // Help request callback
        private void DlgFlowChartManager_HelpButtonClicked(object sender,CancelEventArgs e)
            {
            // If we just use Host.FlowchartManagerDlg then we see through the
            // context-sensitive popup F1 into the main window and wind up with
            // the help for the main form. By using the main window's handle
            // we get the right mapping. We use the FlowChartManager's topic
            // number but resolved through the main window's help file pointer.

            Help.ShowHelp(_Host,App.HelpFile,HelpNavigator.TopicId,App.HelpKeywords[HelpID.Dialog_FlowchartManager]);
            }

        /// <summary>
        /// F1 help uses the same topic, shown through the host window as described above.
        /// </summary>
        private void DlgFlowChartManager_HelpRequested(object sender,HelpEventArgs hlpevent)
            {
            Help.ShowHelp(_Host,App.HelpFile,HelpNavigator.TopicId,App.HelpKeywords[HelpID.Dialog_FlowchartManager]);
            }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer container; the image list is created with it, so the Dispose override below
        /// releases it with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private ChartTreeView treeLogicCharts;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnRename;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnNewFlowChart;
        private System.Windows.Forms.Button btnNewLadderChart;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Button btnNewObjectChart;
        private ChartTreeView treeObjectCharts;
        private System.Windows.Forms.Label lblLogicCharts;
        private System.Windows.Forms.Label lblObjectCharts;
        private System.Windows.Forms.SplitContainer splitCharts;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
            {
            // Disposes only the designer container here; monitor-mode fonts and the brush are
            // released in FormClosing.
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }

        /// <summary>
        /// Designer layout and event wiring: both new-logic-chart buttons share one Click handler,
        /// the image keys match those the refresh methods assign, and btnExit is the CancelButton
        /// so Escape closes the dialog.
        /// </summary>
        private void InitializeComponent()
            {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgFlowChartManager));
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnRename = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnNewFlowChart = new System.Windows.Forms.Button();
            this.btnNewLadderChart = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.btnNewObjectChart = new System.Windows.Forms.Button();
            this.lblLogicCharts = new System.Windows.Forms.Label();
            this.lblObjectCharts = new System.Windows.Forms.Label();
            this.splitCharts = new System.Windows.Forms.SplitContainer();
            this.treeLogicCharts = new ChartTreeView();
            this.treeObjectCharts = new ChartTreeView();
            this.splitCharts.Panel1.SuspendLayout();
            this.splitCharts.Panel2.SuspendLayout();
            this.splitCharts.SuspendLayout();
            this.SuspendLayout();
            //
            // btnUp
            //
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.Name = "btnUp";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            //
            // btnDown
            //
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.Name = "btnDown";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            //
            // btnImport
            //
            resources.ApplyResources(this.btnImport, "btnImport");
            this.btnImport.Name = "btnImport";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            //
            // btnCopy
            //
            resources.ApplyResources(this.btnCopy, "btnCopy");
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            //
            // btnOpen
            //
            resources.ApplyResources(this.btnOpen, "btnOpen");
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            //
            // btnDelete
            //
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            //
            // btnRename
            //
            resources.ApplyResources(this.btnRename, "btnRename");
            this.btnRename.Name = "btnRename";
            this.btnRename.UseVisualStyleBackColor = true;
            this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
            //
            // btnExit
            //
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            //
            // btnNewFlowChart
            //
            resources.ApplyResources(this.btnNewFlowChart, "btnNewFlowChart");
            this.btnNewFlowChart.Name = "btnNewFlowChart";
            this.btnNewFlowChart.UseVisualStyleBackColor = true;
            this.btnNewFlowChart.Click += new System.EventHandler(this.btnNewLogicChart_Click);
            //
            // btnNewLadderChart
            //
            resources.ApplyResources(this.btnNewLadderChart, "btnNewLadderChart");
            this.btnNewLadderChart.Name = "btnNewLadderChart";
            this.btnNewLadderChart.UseVisualStyleBackColor = true;
            this.btnNewLadderChart.Click += new System.EventHandler(this.btnNewLogicChart_Click);
            //
            // imageList
            //
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "FCE");
            this.imageList.Images.SetKeyName(1, "LDE");
            this.imageList.Images.SetKeyName(2, "ActionObj");
            this.imageList.Images.SetKeyName(3, "TestObj");
            this.imageList.Images.SetKeyName(4, "TaskObj");
            //
            // btnNewObjectChart
            //
            resources.ApplyResources(this.btnNewObjectChart, "btnNewObjectChart");
            this.btnNewObjectChart.Name = "btnNewObjectChart";
            this.btnNewObjectChart.UseVisualStyleBackColor = true;
            this.btnNewObjectChart.Click += new System.EventHandler(this.btnNewObjectChart_Click);
            //
            // lblLogicCharts
            //
            resources.ApplyResources(this.lblLogicCharts, "lblLogicCharts");
            this.lblLogicCharts.Name = "lblLogicCharts";
            //
            // lblObjectCharts
            //
            resources.ApplyResources(this.lblObjectCharts, "lblObjectCharts");
            this.lblObjectCharts.Name = "lblObjectCharts";
            //
            // splitCharts
            //
            resources.ApplyResources(this.splitCharts, "splitCharts");
            this.splitCharts.Name = "splitCharts";
            this.splitCharts.Panel1.Controls.Add(this.treeLogicCharts);
            this.splitCharts.Panel2.Controls.Add(this.treeObjectCharts);
            this.splitCharts.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitCharts_SplitterMoved);
            //
            // treeLogicCharts
            //
            resources.ApplyResources(this.treeLogicCharts, "treeLogicCharts");
            this.treeLogicCharts.HideSelection = false;
            this.treeLogicCharts.ImageList = this.imageList;
            this.treeLogicCharts.ItemHeight = 19;
            this.treeLogicCharts.Name = "treeLogicCharts";
            this.treeLogicCharts.ShowLines = false;
            this.treeLogicCharts.ShowPlusMinus = false;
            this.treeLogicCharts.ShowRootLines = false;
            this.treeLogicCharts.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.FlowChartTree_NodeMouseDoubleClick);
            this.treeLogicCharts.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.FlowChartTree_AfterSelect);
            this.treeLogicCharts.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FlowChartTree_MouseDown);
            this.treeLogicCharts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FlowChartTree_KeyDown);
            //
            // treeObjectCharts
            //
            resources.ApplyResources(this.treeObjectCharts, "treeObjectCharts");
            this.treeObjectCharts.HideSelection = false;
            this.treeObjectCharts.ImageList = this.imageList;
            this.treeObjectCharts.ItemHeight = 19;
            this.treeObjectCharts.Name = "treeObjectCharts";
            this.treeObjectCharts.ShowLines = false;
            this.treeObjectCharts.ShowPlusMinus = false;
            this.treeObjectCharts.ShowRootLines = false;
            this.treeObjectCharts.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.ObjectTree_NodeMouseDoubleClick);
            this.treeObjectCharts.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ObjectTree_AfterSelect);
            this.treeObjectCharts.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ObjectTree_MouseDown);
            this.treeObjectCharts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ObjectTree_KeyDown);
            //
            // DlgFlowChartManager
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnExit;
            this.Controls.Add(this.splitCharts);
            this.Controls.Add(this.lblObjectCharts);
            this.Controls.Add(this.lblLogicCharts);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnRename);
            this.Controls.Add(this.btnNewFlowChart);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnNewLadderChart);
            this.Controls.Add(this.btnNewObjectChart);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgFlowChartManager";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgFlowChartManager_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DlgFlowChartManager_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgFlowChartManager_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DlgFlowChartManager_HelpRequested);
            this.splitCharts.Panel1.ResumeLayout(false);
            this.splitCharts.Panel2.ResumeLayout(false);
            this.splitCharts.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
            }
        #endregion
        }
    }
