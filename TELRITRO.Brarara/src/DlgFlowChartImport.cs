using System;
using System.Windows.Forms;
using System.Drawing;
using AppUtilities;
using BusinessObjects;
using System.Collections.Generic;

namespace TELRITRO.Brarara
{
    public partial class DlgFlowChartImport : Form
    {
        private FrmMain _Host;
        private Project _Project;
        private ChartNode _CurrentToolTipNode = null;

        public DlgFlowChartImport()
        {
            InitializeComponent();

            lblSourceProjectNameValue.Text = string.Empty;

        }

        public void Setup(FrmMain host, Project project)
        {
            _Host = host;
            _Project = project;
            fcList = _Project.FlowCharts;
            objList = _Project.ObjectCharts;

            chkImportTagNames.Visible = false;

            UpdateUI(false);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            string SourceFile;
            using (OpenFileDialog SFD = new OpenFileDialog())
            {
                App.Preferences[pt.User].Prefix = "User";
                SFD.InitialDirectory = App.Preferences[pt.User].Item("LastDirectory");
                if (SFD.InitialDirectory.Equals("None"))
                {
                    SFD.InitialDirectory = "C:\\";
                }

                SFD.Title = "Source Project";
                SFD.Filter = App.OpenSaveDialogFileFilter;
                SFD.DefaultExt = App.ProjectFileExtention;
                SFD.FilterIndex = 0;
                SFD.Multiselect = false;
                SFD.AddExtension = true;
                SFD.ShowHelp = false;

                SFD.ShowDialog();
                SourceFile = SFD.FileName;
            }
            // Cancelling the file dialog leaves FileName empty. The current source project and
            // tree are then kept as they were.
            if (SourceFile == string.Empty)
                return;

            if (_SourceProject != null)
                _SourceProject.Dispose();

            // Clear the tree control
            chartTreeView.Nodes.Clear();

            lblProjectIsLoading.Visible = true;

            // Load the new project.
            _SourceProject = new Project(Modes.Existing);
            _SourceProject.FileName = SourceFile;
            Cursor.Current = Cursors.WaitCursor;
            _SourceProject.Load();
            lblProjectIsLoading.Visible = false;
            _Project.ClearProgressEvent();

            // On a failed load the tree has already been cleared, and _SourceProject ends up null.
            if (_SourceProject.Errors) // Project failed to load.
            {
                MessageBox.Show(App.ErrorListToMsgBox(_SourceProject.ErrorList), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Cursor.Current = Cursors.Default;
                _SourceProject.Dispose();
                _SourceProject = null;
                UpdateUI(false);
                return;
            }

            lblSourceProjectNameValue.Text = _SourceProject.Name;
            txtSourceProjectFile.Text = SourceFile;

            // Load the flowchart/objects in name order.
            srcCharts = new FlowChart[App.Product.MaxNumberFlowcharts];
            srcCount = 0;
            // Flowcharts and objects go into one SortedList keyed by name, so srcCharts is in name
            // order across both kinds. SortedList.Add throws if two source charts share a name.
            SortedList<string, FlowChart> List = new SortedList<string, FlowChart>();
            foreach (FlowChart Chart in _SourceProject.FlowCharts)
                List.Add(Chart.Name, Chart);
            foreach (FlowChart Chart in _SourceProject.ObjectCharts)
                List.Add(Chart.Name, Chart);
            foreach (KeyValuePair<string, FlowChart> p in List)
                srcCharts[srcCount++] = p.Value;

            // Test for Source items that are in the Destination project.
            // This will be a tri-state:
            //       0 - Not in Destination
            //    1, 2 - Name in Destination, 1-same objtype, 2-different objtype
            srcInDst = new int[App.Product.MaxNumberFlowcharts];
            for (int s = 0; s < srcCount; s++)
                srcInDst[s] = CheckSrcInDst(srcCharts[s].Name, srcCharts[s].Type);

            // Build a tree of the contents of the source flowcharts, and
            // count the flowcharts per iteration.
            srcChtObj = new int[App.Product.MaxNumberFlowcharts,App.Product.MaxNumberFlowcharts];
            List<FlowChart> Output = new List<FlowChart>();
            for (int s = 0; s < srcCount; s++)
            {
                Output.Clear();

                int k = 0;
                srcCharts[s].AddObjectsToList(Output);
                foreach (FlowChart ChtObj in Output)
                {
                    int t = 0;
                    while (t < srcCount && ChtObj != srcCharts[t])
                        t++;
                    srcChtObj[s, k] = t;
                    k++;
                }
                srcChtObj[s, k] = -1;
            }

            // Cascade up the in-Destination status
            CascadeUpSrcInDst();

            this.LoadChartTreeView();
            UpdateUI(false);
        }

        // Check to see if this FlowChart name exists in the Destination project.
        //    Return    Meaning
        //       0      No
        //       1      Yes, and the same type (Ladder or Flowchart)
        //       2      Yes, Type conflict - can't import.
        private int CheckSrcInDst(string srcChtName, ChartTypes srcChtType)
        {
            int Found = 0;

            // Flowcharts
            foreach (FlowChart DstCht in _Project.FlowCharts)
            {
                if (DstCht.Name.ToUpper() == srcChtName.ToUpper())
                {
                    if (DstCht.Type == srcChtType)
                        Found = 1;
                    else
                        Found = 2;
                }
            }

            // Objects
            foreach (FlowChart DstCht in _Project.ObjectCharts)
            {
                if (DstCht.Name.ToUpper() == srcChtName.ToUpper())
                {
                    if (DstCht.Type == srcChtType)
                        Found = 1;
                    else
                        Found = 2;
                }
            }

            return Found;
        }

        // Cascade the "InDestination" status up through the tree and set
        // the parent's InDestination value - this is done so that we can
        // color tag iterations in Red.
        private void CascadeUpSrcInDst()
        {
            for (int ndx = 0; ndx < srcCount; ndx++)
                if (ChkSrcInDst(ndx))
                    srcInDst[ndx] |= 4;
                else
                    srcInDst[ndx] &= 11;   // Clear the descendant flag.
        }

        // Return true if any of the children of this index are "In Destination".
        // Used to cascade up through the tree.
        private bool ChkSrcInDst(int prnt)
        {
            bool Found = false;
            int Child = 0;
            while (srcChtObj[prnt, Child] >= 0)
            {
                // Check this child.
                int chld = srcChtObj[prnt, Child];
                if (srcInDst[chld] == 1 || srcInDst[chld] == 2)
                    Found = true;
                // Check this child's chilren (lower iterations).
                Found |= ChkSrcInDst(chld);
                Child++;
            }
            return Found;
        }

        /// <summary>
        /// The node is matched to srcCharts by exact, case-sensitive name, so every copy of an
        /// object in the tree shares one flag entry. typ 0 is a direct click, and bit 8 follows the
        /// check box. typ 1 is a change pushed down from a parent: bit 8 is set only for charts
        /// that do not clash (value &amp; 3 is 0) and is cleared for all others. Checking a parent
        /// therefore never selects a chart that would be overwritten or renamed.
        /// </summary>
        private void SetSrcInDstFromCheck (TreeNode node, bool chk, int typ)
        {
            string Name = node.Text;
            int k = 0;
            while (k < srcCount && Name != srcCharts[k].Name)
                k++;
            if (k < srcCount)
            {
                if (typ == 0)
                {
                    // The node was explicitly checked or unchecked
                    if (chk)
                    {   // Flowchart or first iteration - set maybe add
                        srcInDst[k] |= 8;
                    }
                    else srcInDst[k] &= 7;  // Not one to import
                }
                else if (typ == 1)
                {
                    // We are checking/uchecking all children of a parent
                    // so set or unset depending - but not first iteration.
                    if (chk && ((srcInDst[k] & 3)!= 1 && (srcInDst[k] & 3) != 2))
                        srcInDst[k] |= 8;
                    else srcInDst[k] &= 7;  // Not one to import
                }
            }
        }

        // Load the tree view
        private bool useRed = false;
        private bool useOrange = false;
        private bool useBlue = false;
        private bool useGreen1 = false;
        private bool useGreen2 = false;

        private void LoadChartTreeView()
        {
            if (this.IsDisposed)
                return;

            // ChartTreeAdd sets these as it colours nodes, and UpdateUI reads them to choose which
            // legend labels to show.
            useRed = false;
            useOrange = false;
            useBlue = false;
            useGreen1 = false;
            useGreen2 = false;

            chartTreeView.Nodes.Clear();
            chartTreeView.BeginUpdate();

            ChartNode node = new ChartNode(ChartTypes.Flowchart);
            AddTypeNode(node);
            node = new ChartNode(ChartTypes.TaskObj);
            AddTypeNode(node);
            node = new ChartNode(ChartTypes.ActionObj);
            AddTypeNode(node);
            node = new ChartNode(ChartTypes.TestObj);
            AddTypeNode(node);

            // Force the tree nodes to appear in the order we want to see.
            int[] nodeCt = new int[4];
            for (int t = 0; t < 4; t++) nodeCt[t] = 0;
            for (int k = 0; k < srcCount; k++)
            {
                node = new ChartNode(srcCharts[k], k);
                if (node.ChartType == ChartTypes.Flowchart)
                {
                    ChartTreeAdd(node, chartTreeView.Nodes[0], nodeCt[0]);
                    nodeCt[0]++;
                }
                if (node.ChartType == ChartTypes.TaskObj)
                {
                    ChartTreeAdd(node, chartTreeView.Nodes[1], nodeCt[1]);
                    nodeCt[1]++;
                }
                if (node.ChartType == ChartTypes.ActionObj)
                {
                    ChartTreeAdd(node, chartTreeView.Nodes[2], nodeCt[2]);
                    nodeCt[2]++;
                }
                if (node.ChartType == ChartTypes.TestObj)
                {
                    ChartTreeAdd(node, chartTreeView.Nodes[3], nodeCt[3]);
                    nodeCt[3]++;
                }
            }

            // Collapse the tree and expand nodes that we think we want to import.
            chartTreeView.CollapseAll();
            // Expands the four group nodes; the chart nodes under them stay collapsed.
            for (int k = 0; k < 4; k++)
                chartTreeView.Nodes[3 - k].Expand();

            chartTreeView.EndUpdate();
        }


        private void AddTypeNode(ChartNode node)
        {
            this.SetImageKey(node);
            node.NodeFont = new Font("Arial", 9.0f, FontStyle.Bold);
            chartTreeView.Nodes.Add(node);
        }

        private void SetImageKey(ChartNode node)
        {
            if (node.ChartType == ChartTypes.Flowchart)
            {
                node.ImageKey = "FCE";
                node.SelectedImageKey = "FCE";
            }
            if (node.ChartType == ChartTypes.TaskObj)
            {
                node.ImageKey = "TaskObj";
                node.SelectedImageKey = "TaskObj";
            }
            if (node.ChartType == ChartTypes.ActionObj)
            {
                node.ImageKey = "ActionObj";
                node.SelectedImageKey = "ActionObj";
            }
            if (node.ChartType == ChartTypes.TestObj)
            {
                node.ImageKey = "TestObj";
                node.SelectedImageKey = "TestObj";
            }

        }

        /// <summary>
        /// Adds node as child number childNdx of parentNode, then recurses over its srcChtObj row.
        /// childNdx must equal the number of children parentNode already has, because the new node
        /// is fetched back by that position before its own children are added. The first colouring
        /// uses only bits 1, 2 and 4, since no chart is checked yet.
        /// </summary>
        private void ChartTreeAdd(ChartNode node, TreeNode parentNode, int childNdx)
        {
            this.SetImageKey(node);

            // Set color based on whether the Source is in the Destination.
            if ((srcInDst[node.ChartIndex] & 3) == 1)
            {
                node.ForeColor = Color.Red;
                useRed = true;
            }
            else if ((srcInDst[node.ChartIndex] & 3) == 2)
            {
                node.ForeColor = Color.Orange;
                useOrange = true;
            }
            else if ((srcInDst[node.ChartIndex] & 4) == 4)
            {
                node.ForeColor = Color.Blue;
                useBlue = true;
            }

            parentNode.Nodes.Add(node);
            parentNode = parentNode.Nodes[childNdx];

            // Add objects contained in node.ChartIndex
            ChartNode chartNode;
            int k = 0;
            while (srcChtObj[node.ChartIndex, k] >= 0)
            {
                int i = srcChtObj[node.ChartIndex, k];
                chartNode = new ChartNode(srcCharts[i], i);
                ChartTreeAdd(chartNode, parentNode, k);
                k++;
            }

            parentNode = parentNode.Parent;
        }

        /// <summary>
        /// The masks are tested in order. Mask 11 ignores bit 4, so an unchecked clash shows red or
        /// orange whether or not its descendants clash. Mask 15 picks checked clashes without the
        /// descendant bit (9 green, 10 lime). A checked clash that also has bit 4 (13 or 14) falls
        /// through to blue. The check box is then rewritten from bit 8.
        /// </summary>
        private void UpdateNode(TreeNode node)
        {
            string Name = node.Text;
            int k = 0;
            while (k < srcCount && Name != srcCharts[k].Name)
                k++;
            if (k < srcCount)
            {  // For this one, just update the colors - this is dynamic
               // for graying out the ones that we don't want to import.
                // Red, we will overwrite
                if ((srcInDst[k] & 11) == 1)
                {
                    node.ForeColor = Color.Red;
                    useRed = true;
                }
                else if ((srcInDst[k] & 11) == 2)
                {  // Orange, we will overwrite
                    node.ForeColor = Color.Orange;
                    useOrange = true;
                }
                else if ((srcInDst[k] & 15) == 9)
                {  // Maybe to overwrite, flowchart iteration
                    node.ForeColor = Color.Green;
                    useGreen1 = true;
                }
                else if ((srcInDst[k] & 15) == 10)
                {  // Maybe to overwrite, object iteration
                    node.ForeColor = Color.Lime;
                    useGreen2 = true;
                }
                else if ((srcInDst[k] & 4) == 4)
                {  // Maybe to overwrite, because children need it.
                    node.ForeColor = Color.Blue;
                    useBlue = true;
                }
                else
                    node.ForeColor = Color.Black;  // New to Destination.

                node.Checked = (srcInDst[k] & 8) == 8 ? true : false;
            }
        }

        // Returns true iff any node is checked.
        private bool UpdateTree(TreeNode node, int count)
        {
            bool AnyChecked = false;
            while (count > 0)
            {
                UpdateNode(node);
                AnyChecked |= node.Checked;
                count--;
                if (count > 0)     // handle any children of this node.
                {
                    int ctx = node.GetNodeCount(true);
                    if (ctx > 0)
                    {
                        AnyChecked |= UpdateTree(node.FirstNode, ctx);
                        count -= ctx;
                    }
                }
                if (count > 0)    // go to the next sibling
                    node = node.NextNode;
            }
            return AnyChecked;
        }

        /// <summary>
        /// Same pre-order walk as UpdateTree, applying the parent's new state with typ 1 to every
        /// descendant.
        /// </summary>
        private void ChildrenOfCheck(TreeNode node, bool chk, int count)
        {
            while (count > 0)
            {
                SetSrcInDstFromCheck(node, chk, 1);
                count--;
                if (count > 0)     // handle any children of this node.
                {
                    int ctx = node.GetNodeCount(true);
                    if (ctx > 0)
                    {
                        ChildrenOfCheck(node.FirstNode, chk, ctx);
                        count -= ctx;
                    }
                }
                if (count > 0)
                    node = node.NextNode;
            }
        }

        private List<FlowChart> fcList;
        private List<FlowChart> objList;
        private Project _SourceProject;

        // Source Project's Flowchart and Object info.
        FlowChart[] srcCharts;   // Flowchart and object list
        /// <summary>
        /// Each entry is a bit set for the chart at the same index in srcCharts. Value &amp; 3
        /// holds the CheckSrcInDst result: 0 new, 1 same name and type, 2 same name but other type.
        /// Bit 4 means some descendant clashes, bit 8 means the chart is marked for import, and bit
        /// 16 means AddChecked has already queued it. Example: 13 is a same-type clash that is
        /// checked and also has a clashing descendant.
        /// </summary>
        int[]       srcInDst;    // Corresponding index in destination - 0 if none
        int         srcCount;    // Count of flowcharts and objects

        /// <summary>
        /// Row s lists, as indices into srcCharts, the objects that chart s contains, ended by -1.
        /// An object used by several charts appears in several rows, so the tree shows one node for
        /// each place it is used.
        /// </summary>
        int[,]      srcChtObj;   // Objects contained at iteration


        private void btnAdd_Click(object sender, EventArgs e)
        {
            // TopLevel becomes true only when a resolve dialog is cancelled. After that nothing is
            // renamed or added, and the dialog just closes.
            bool TopLevel = false;

            _Project.ErrorList.Clear();
            ErrorList ErrList = new  ErrorList();

            // Build a list of changes to make -- list the flowchart indicies to add.
            List<int> subsToAdd = new List<int>();
            // Repeat until a pass defers nothing, so subsToAdd ends up children-first.
            bool Retry = true;
            while (Retry)
                Retry = AddChecked(subsToAdd);

            // Top level flowcharts that are already in the destination do not count toward the max #.
            int prunedTopLevelAddCount = 0;
            // Entries with value & 3 of 0 are new and those of 2 are added under a new name, so
            // both raise the count. Same-type clashes (1) replace an existing chart and add
            // nothing.
            foreach (int addNdx in subsToAdd)
                if ((srcInDst[addNdx] & 3) != 1)
                    prunedTopLevelAddCount += 1;

            if ((_Project.FlowCharts.Count + prunedTopLevelAddCount) > App.Product.MaxNumberFlowcharts)
            {
                MessageBox.Show(Nano_Resources.Utility_AddFlowcharts_LimitExceeded, Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            _Project.SetForImport();

            // Now we have a list of all the flowcharts (subsToAdd) that we are trying to add
            // into the destination project (_Project).  In perhaps 4 stages we will:
            //  1. Do DO/DI assignments as needed
            //  2. Assign Variables (creates if not exits)
            //  3. Assign Constants (creates if not exits)
            //  4. Add flowchart or replace flowchart

            // First for the DISeqs, build a list of unique reqs, including all update states.
            // Add the object requirements, eliminate duplicates, populate the shadows.
            foreach (int k in subsToAdd)
                _Project.UtilityAddFlowchart(_SourceProject, srcCharts[k], false, false, ErrList);

            // Eliminates duplicate iX.Y references.
            _Project.CombineDISeq();

            // Now adds the basic types as well iX.0
            _Project.SegregateDISeq(_SourceProject);

            bool wasShown;
            wasShown = false;
            const bool repeatIt = true;
            // Only entries still at the default -1 are shown. A negative Result shows the same
            // entry again with wasShown true, because dsq-- undoes the loop's increment. A Result
            // of 0 cancels the whole import by setting TopLevel, which skips every later stage. A
            // positive Result is stored with the chosen assignment and clears wasShown for the
            // next entry.
            for (int dsq = 0; dsq < _Project.ImportDISeqCount; dsq++)
            {
                if (_Project.ImportDISeqAction[dsq] == -1) // -1 is default.
                {
                    using (DlgImportDISeqResolve dlg = new DlgImportDISeqResolve())
                    {
                        dlg.Setup(_Host, _Project, _SourceProject, dsq, _Project.ImportDISeqCount, wasShown);
                        dlg.ShowDialog();
                        if (dlg.Result < 0)
                        { // Repeat this one because we had a conflict, wasShown = true
                            wasShown = repeatIt;
                            dsq--;
                        }
                        else if (dlg.Result == 0)
                        {  // Cancelled
                            TopLevel = true;
                            break;
                        }
                        else
                        {
                            wasShown = false;
                            _Project.ImportDISeqAction[dsq] = dlg.Result;
                            _Project.ImportDISeqActNum[dsq] = dlg.DIAssign;
                        }
                    }
                }
            }

            // Now do the DIs
            if (!TopLevel)
            {
                wasShown = false;
                // Same protocol as the DISeq loop, but every DI entry is shown, whatever its
                // stored action.
                for (int dsq = 0; dsq < _Project.ImportDICount; dsq++)
                {
                    using (DlgImportDIResolve dlg = new DlgImportDIResolve())
                    {
                        dlg.Setup(_Host, _Project, _SourceProject, dsq, _Project.ImportDICount, wasShown);
                        dlg.ShowDialog();
                        if (dlg.Result < 0)
                        { // Repeat this one because we had a conflict, wasShown = true
                            wasShown = repeatIt;
                            dsq--;
                        }
                        else if (dlg.Result == 0)
                        {  // Cancelled
                            TopLevel = true;
                            break;
                        }
                        else
                        {
                            wasShown = false;
                            _Project.ImportDIAction[dsq] = dlg.Result;
                            _Project.ImportDIActNum[dsq] = dlg.DIAssign;
                        }
                    }
                }
            }

            if (!TopLevel)
            {
                lblImporting.Visible = true;
                _Project.AdjustDestDISeq(_SourceProject);
                string newChartName = null;

                // Rename any renamed flowcharts (at the toplevel).
                foreach (int k in subsToAdd)
                    if ((srcInDst[k] & 3) == 2)
                    {
                        int exists = 1;
                        int k2 = 1;
                        // Builds name_001, name_002 and so on until CheckSrcInDst finds no
                        // destination chart of that name, of either type. Only destination names
                        // are tested. The name is first cut so the 4 added characters still fit
                        // App.Max_FlowchartNameLength: with a limit of 16 and a 15-character name,
                        // exceed is 3, the name is cut to 12, and "_001" brings it back to 16.
                        while (exists != 0)
                        {
                            newChartName = srcCharts[k].Name;
                            int exceed = newChartName.Length + 4 - App.Max_FlowchartNameLength;
                            if (exceed > 0)
                                newChartName = newChartName.Substring(0, srcCharts[k].Name.Length - exceed);
                            newChartName = string.Format("{0}_{1:d3}", newChartName, k2);
                            exists = CheckSrcInDst(newChartName, srcCharts[k].Type);
                            k2++;
                        }

                        // We need to rename objects before flowcharts -  flowcharts
                        // include the names of all their internally called objects.
                        if (srcCharts[k].Type != ChartTypes.Flowchart)
                        {
                            for (int f = 0; f < srcCount; f++)
                            {
                                int ndx = 0;
                                while (srcChtObj[f, ndx] >= 0)
                                {
                                    if (srcChtObj[f, ndx] == k)
                                        srcCharts[f].RenameObjectForImport(srcCharts[k], newChartName);
                                    ndx++;
                                }
                            }
                        }
                        srcCharts[k].Name = newChartName;
                    }

                // Now all names are assigned correctly, go ahead and assign types/consts and do the adds.
                foreach (int k in subsToAdd)
                {
                    if (srcCharts[k].Type == ChartTypes.Flowchart)
                        _Project.WriteProgressEvent(string.Format("Importing Flowchart: '{0}'!", srcCharts[k].Name));
                    else
                        _Project.WriteProgressEvent(string.Format("Importing Object: '{0}'!", srcCharts[k].Name));

                    bool replace = false;
                    if ((srcInDst[k] & 3) == 1)
                        replace = true;

                    _Project.UtilityAddFlowchart(_SourceProject, srcCharts[k], replace, true, ErrList);
                }
            }

            if (!TopLevel)
            {
                lblImporting.Visible = false;
                _Project.ClearProgressEvent();
                if (ErrList.HasErrors)
                {
                    MessageBox.Show(string.Format(Nano_Resources.Utility_AddFlowcharts_DIConflict,
                        prunedTopLevelAddCount, _SourceProject.Name), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK,MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(Nano_Resources.Utility_AddFlowcharts_Success, Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // Regenerate block text for flowcharts.
                foreach (FlowChart FC in _Project.FlowCharts)
                {
                    FC.RegenerateBlockText();
                    FC.UpdateXRef();
                }

                // Flowcharts that have just been replaced should be closed before they get messed up.
                foreach (int k in subsToAdd)
                    if ((srcInDst[k] & 3) == 1) // Yellow in tree.
                    {
                        _Host.TerminateLogicEditorSession(srcCharts[k].Name, srcCharts[k].Type);
                    }

                // Redraw the windows
                foreach (FrmFlowChartEditor FCE in _Host.FlowChartSessions)
                {
                    FCE.Invalidate(RedrawModes.Layout);
                }
            }

            this.Close();
        }

        /// <summary>
        /// Queues charts so that every contained object comes before the chart that holds it. A
        /// chart with bit 8 but not bit 16 is queued only when none of its direct children is still
        /// waiting (bit 8 without 16); otherwise the caller loops again. Unchecked children never
        /// hold up their parent. Example: A contains B and both are checked. The first pass defers
        /// A and queues B, the second queues A, giving [B, A].
        /// </summary>
        private bool AddChecked(List<int> subsToAdd)
        {
            // Returns true if it needs to be rerun, false if ok.
            bool Retry = false;
            for (int i = 0; i < srcCount; i++)
            {
                // If the bit is marked to add, but not added already.
                if ((srcInDst[i] & 24) == 8)
                {
                    // See if all it's children are already added - if it has kids.
                    bool chkChldrn = true;
                    int k = 0;
                    while (k < srcCount && srcChtObj[i, k] >= 0)
                    {
                        if ((srcInDst[srcChtObj[i, k]] & 24) == 8)
                            chkChldrn = false;
                        k++;
                    }
                    if (chkChldrn)
                    {
                        subsToAdd.Add(i);
                        srcInDst[i] |= 16;  // Mark as implicitly added to flag parents to add.
                    }
                    else
                        Retry = true;
                }
            }
            return Retry;
        }

        private void btnViewLog_Click(object sender, EventArgs e)
        {
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void UpdateUI(bool cascade)
        {
            bool procEnabled = false;

            if (_SourceProject != null)
            {
                // Show the legend contents.
                lblCheckbox.Visible = true;
                lblColorRed.Visible = true;
                lblColorGreen1.Visible = true;
                lblColorOrange.Visible = true;
                lblColorGreen2.Visible = true;
                lblColorBlue.Visible = true;
                lblTreeContents.Visible = true;

                // Add stays disabled unless this repaint runs and finds a checked node, so
                // UpdateUI(false) always disables it.
                if (cascade)
                {
                    useRed = false;
                    useOrange = false;
                    useBlue = false;
                    useGreen1 = false;
                    useGreen2 = false;
                    chartTreeView.BeginUpdate();
                    CascadeUpSrcInDst(); // Set the red for flowcharts having changed descendents.
                    for (int t = 0; t < 4; t++)
                    {
                        int ctx = chartTreeView.Nodes[t].GetNodeCount(true);
                        if (ctx > 0)
                            procEnabled |= UpdateTree(chartTreeView.Nodes[t].FirstNode, ctx);
                    }
                    chartTreeView.EndUpdate();
                }

                // Determine what appears in legend based on what is found in the tree.
                lblColorRed.Visible = useRed || useGreen1;
                lblColorGreen1.Visible = useGreen1;
                lblColorOrange.Visible = useOrange || useGreen2;
                lblColorGreen2.Visible = useGreen2;
                lblColorBlue.Visible = useBlue;
            }
            else
            {
                // Don't show legend contents - there is no source project.
                lblCheckbox.Visible = false;
                lblColorRed.Visible = false;
                lblColorGreen1.Visible = false;
                lblColorOrange.Visible = false;
                lblColorGreen2.Visible = false;
                lblColorBlue.Visible = false;
                lblTreeContents.Visible = false;
            }

            btnAdd.Enabled = procEnabled;
            btnViewLog.Visible = false;
        }

        private void DlgFlowChartImport_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_ImportFlowcharts]);

        }

        private void DlgFlowChartImport_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId, App.HelpKeywords[HelpID.Dialog_ImportFlowcharts]);
        }

        private void treeViewFlowcharts_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Setting node.Checked in code (UpdateNode) raises AfterCheck again with
            // TreeViewAction.Unknown. This guard keeps those repaints from feeding back into the
            // flags and recursing through UpdateUI.
            if (e.Action != TreeViewAction.Unknown)  // Checked by hand.
            {
                bool Frc = false;
                TreeNode Node = e.Node;
                Frc = Node.Checked;

                // Set the parent
                if (Node.Level > 0)
                    SetSrcInDstFromCheck(Node, Frc, 0);

                // Set the children
                int k = Node.GetNodeCount(true);
                if (k > 0)
                {
                    this.ChildrenOfCheck(Node.FirstNode, Frc, k);
                }

                Node.ExpandAll();
                UpdateUI(true);
            }
        }

        private void treeViewFlowcharts_MouseMove(object sender, MouseEventArgs e)
        {
            // Get mouse node.
            ChartNode node = (ChartNode)this.chartTreeView.GetNodeAt(e.X, e.Y);

            // Display the FlowChart description for flowcharts in row 0, column 1 tags.
            if (node != null)
            {
                // Group headers have a negative ChartIndex and a null Chart, so only chart nodes
                // reach the note lookup. The tooltip uses the first non-deleted note at row 0,
                // column 1.
                if (node.ChartIndex >= 0)
                {
                    // Test to see that the node is valid.
                    // For example, the node does not exist for the "FlowCharts" group label.
                    int ndx = node.ChartIndex;
                    FlowChart fc = node.Chart;
                    Note note = null;
                    for(int i = 0; i < fc.Notes.Count; i++)
                    {
                        if (!fc.Notes.Values[i].Deleted && fc.Notes.Values[i].Row == 0 && fc.Notes.Values[i].Col == 1)
                        {
                            note = fc.Notes.Values[i];
                            break;
                        }
                    }


                    // The tooltip text is replaced only when the mouse moves onto a different
                    // node, not on every move within the same node.
                    if (node != this._CurrentToolTipNode) //poor mans node level comparison.
                    {
                        // The mouse is really over the node.
                        if (note != null)
                        {
                            this.toolTipObject.SetToolTip(this.chartTreeView, NormalizeNoteTextForToolTip(note.Text));
                        }
                        else
                        {
                            this.toolTipObject.SetToolTip(this.chartTreeView, "- No description! -");
                        }
                    }
                }
            }
            else
            {
                this.toolTipObject.SetToolTip(this.chartTreeView, "");
            }

            this._CurrentToolTipNode = node;
        }

        /// <summary>
        /// Soft-wraps at about 40 characters. Once a line has 40 or more characters, a newline goes
        /// after the next space and the index skips past it. Words are never split, so a run
        /// without spaces stays on one line. A CR or LF restarts the count.
        /// </summary>
        private string NormalizeNoteTextForToolTip(string noteText)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(noteText);

            int lineLen = 0;
            for (int i = 0; i < sb.Length; i++)
            {
                if (sb[i] == '\r' || sb[i] == '\n')
                {
                    lineLen = 0;
                }
                if (lineLen >= 40 && sb[i] == ' ')
                {
                    lineLen = 0;
                    i++;
                    sb.Insert(i, "\n", 1);
                }
                else
                {
                    lineLen++;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Tree node for one source chart, where ChartIndex is its index in srcCharts. It can also
        /// be one of the four group headers, with a null Chart and a ChartIndex from -1 to -4.
        /// </summary>
        internal sealed class ChartNode : TreeNode
        {
            public FlowChart Chart { get; set; }
            public ChartTypes ChartType { get; set; }
            public string NodeName { get; set; }
            public int ChartIndex { get; set; }

            public ChartNode(FlowChart chart, int ndx)
            {
                Chart = chart;
                ChartType = Chart.Type;
                NodeName = Chart.Name;
                // Index from src project high-level list.
                ChartIndex = ndx;
                Text = NodeName;
            }

            public ChartNode(ChartTypes chartType)
            {
                Chart = null;
                ChartType = chartType;
                switch (chartType)
                {
                    case ChartTypes.Flowchart:
                        NodeName = "FlowCharts";
						this.ChartIndex = -1;
                        break;
                    case ChartTypes.TaskObj:
                        NodeName = "Task Objects";
                        this.ChartIndex = -2;
                        break;
                    case ChartTypes.ActionObj:
                        NodeName = "Actions Objects";
                        ChartIndex = -3;
                        break;
                    case ChartTypes.TestObj:
                        NodeName = "Test Objects";
                        ChartIndex = -4;
                        break;
                }
                Text = NodeName;
            }
        }
    }
}
