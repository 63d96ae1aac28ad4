/*
 * Shows the project's data items grouped by type, either as one tab per type or as a vertical
 * stack of collapsible panels inside DataItemsPanel, chosen by the tabMode flag given to Setup.
 * Setup must run after construction: it builds the views in the order of the type table's Sequence
 * column and only then subscribes to high speed counter changes. In panel mode, RestoreState and
 * FormClosed read and write each panel's Collapsed or Expanded state as a semicolon-separated
 * string in the Advanced preferences under the "Nano.DataItemEditor" prefix. CheckValues blocks
 * closing while any data item row has column errors. HighSpeedCountersChanged switches which grid
 * rows are editable as each counter is enabled or disabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Text;

using BusinessObjects;
using AppUtilities;

namespace TELRITRO.Brarara
{
    internal sealed partial class FrmDataItemEditor : System.Windows.Forms.Form, IToolBarButtonHandler
    {
        private int _DataItemTypeCount;
        /// <summary>
        /// Number of panels stacked in panel mode; it stays 0 in tab mode, so the loops in
        /// DataItemsPanelLayout, RestoreState, Resize, SetPreferences and FormClosed do nothing
        /// there.
        /// </summary>
        private int _DataItemCount;
        private FrmMain _Host;
        private Project _Project;
        /// <summary>
        /// Chosen in Setup; FormClosed uses it to pick between disposing the tabs and saving panel
        /// states.
        /// </summary>
        private bool _TabMode;
        // The panels in display order. Mono disposes an MDI child's controls before FormClosed,
        // where their states are saved.
        private readonly System.Collections.Generic.List<DataItemPanel> _Panels = new System.Collections.Generic.List<DataItemPanel>();

        /// <summary>
        /// Exposes the form's image list, whose images are keyed "Collapse" and "Expand" in
        /// InitializeComponent.
        /// </summary>
        public ImageList PanelStateImageList
        {
            get { return imageList; }
        }

        public FrmDataItemEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disables every edit menu item on the host for as long as this editor is set up, then
        /// fills either the tab control or the panel area, hiding the other.
        /// </summary>
        public void Setup(FrmMain host, Project project, bool tabMode)
        {
            _TabMode = tabMode;
            _Host = host;
            _Host.EditItemEnable(false, EditMenuItems.All);
            _Project = project;

            // if tab mode then Attach TabControl and populate the tabs
            if (tabMode)
            {
                tabControlDI.Visible = true;
                tabControlDI.Dock = DockStyle.Fill;
                DataItemsPanel.Visible = false;
                tabControlDI.TabPages.Clear();
                // Sorting on Sequence over current rows fixes the order of tabs and panels; the ID
                // column holds the DITypes value of each type.
                using (DataView dv = new DataView(_Project.DataTypeDT, "","Sequence",DataViewRowState.CurrentRows))
                {
                    int tab=0;
                    foreach (DataRowView dr in dv)
                    {
                        DITypes itemType = (DITypes)Convert.ToInt64(dr["ID"]);
                        DataView dvItems = _Project.DataItemView(itemType);
                        if (dvItems.Count > 0)
                        {
                            // The index passed is the position in the full type list, counting
                            // types that have no items, so types A (items), B (none), C (items)
                            // give tabs created with indices 0 and 2.
                            DataItemTab tabPage = new DataItemTab(tabControlDI, _Host, _Project, tab, itemType);
                            tabPage.Name = @"tab" + itemType.ToString();
                            tabPage.Text = App.DINameLocalized[itemType];
                            tabControlDI.TabPages.Add(tabPage);
                        }
                        tab++;
                    }
                    _DataItemTypeCount = tabControlDI.TabPages.Count;
                }
            }
            else
            {
                DataItemsPanel.Visible = true;
                DataItemsPanel.Dock = DockStyle.Fill;
                tabControlDI.Visible = false;


                // Each panel is placed below the previous one with a 2 pixel gap; heights 40 and
                // 60 give tops 0, 42 and 104.
                int top = 0;
                int found = 0;
                using (DataView dv = new DataView(_Project.DataTypeDT, "", "Sequence", DataViewRowState.CurrentRows))
                {
                    foreach (DataRowView dr in dv)
                    {
                        DITypes itemType = (DITypes)Convert.ToInt64(dr["ID"]);
                        DataView dvItems = _Project.DataItemView(itemType);
                        if (dvItems.Count <= 0)
                            continue;

                        // The layout callback lets a panel restack the ones below it when its
                        // height changes.
                        DataItemsPanel.Controls.Add(new DataItemPanel(DataItemsPanel, _Host, _Project, found, itemType, this.DataItemsPanelLayout));
                        // Controls[found] is the panel just added, because DataItemsPanel has no
                        // other children and panels are appended in order.
                        DataItemPanel dip = (DataItemPanel)DataItemsPanel.Controls[found];
                        _Panels.Add(dip);
                        dip.Name = @"DataItemPanel" + found.ToString();
                        dip.Location = new System.Drawing.Point(0, top);
                        top += dip.Height + 2;
                        found++;
                    }
                    _DataItemCount = found;
                }
            }

            // This next line can cause the high speed counter to be enabled, don't call it before the Panel are ready.
            _Project.RegisterHSCCallBackSubscriber(new Project.HighSpeedCounterChanged(HighSpeedCountersChanged));
            // The caption marks the editor read-only while App.OnLine is set.
            Text = App.OnLine ? Nano_Resources.DataItemEditor_ReadOnlyCaption : Nano_Resources.DataItemEditor_DefaultCaption;
        }

        #region IToolBarButtonHandler

        /// <summary>
        /// None of the toolbar commands apply to this editor, so each handler is empty.
        /// </summary>
        public void ToolBar_Cut()
        {
            // N/A
        }

        public void ToolBar_Copy()
        {
            // N/A
        }

        public void ToolBar_Paste()
        {
            // N/A
        }

        public void ToolBar_UnDo()
        {
            // N/A
        }

        public void ToolBar_ReDo()
        {
            // N/A
        }

        public void ToolBar_ZoomIn()
        {
            // N/A
        }

        public void ToolBar_ZoomOut()
        {
            // N/A
        }

        public void ToolBar_Zoom()
        {
            // N/A
        }

        #endregion

        /// <summary>
        /// Ends any in-progress cell edit in each panel's grid (assumed to be the panel's first
        /// child), then returns true only when CheckValues finds no errors. In tab mode
        /// DataItemsPanel has no children, so it returns true without checking.
        /// </summary>
        public bool SaveCurrentEditCell()
        {
            foreach (DataItemPanel dip in DataItemsPanel.Controls)
            {
                DataGridView dgv = (DataGridView)dip.Controls[0];
                if (dgv.IsCurrentCellInEditMode)
                {
                    dgv.EndEdit(); // only committs the cell edit but does not commit the row
                }
            }

            return !CheckValues();
        }

        /// <summary>
        /// Returns true and shows a warning when any row of any panel's type view has at least one
        /// column marked in error. A row flagged with HasErrors but with no column in error does
        /// not count.
        /// </summary>
        private bool CheckValues()
        {
            bool errors = false;

            foreach (DataItemPanel dip in DataItemsPanel.Controls)            
                foreach (DataRowView drv in _Project.DataItemView(dip.Type))
                {
                    if (drv.Row.HasErrors)
                    {
                        DataColumn[] dcInError = drv.Row.GetColumnsInError();
                        // errors is set only when the array has at least one column, so an empty
                        // result leaves it false.
                        for (int n = 0; n <= (dcInError.GetUpperBound(0)); n++)
                        {
                            errors = true;
                        }
                    }
                }

            if (errors)
            {
                MessageBox.Show(Nano_Resources.DataItemEditor_Error, Nano_Resources.MsgBox_DataItemEditor, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return errors;
            }
            else
                return errors;
        }

        /// <summary>
        /// System shutdown, Task Manager, the MDI parent closing and an unhandled-exception exit
        /// skip validation so the form never blocks them; any other close is cancelled while values
        /// have errors.
        /// </summary>
        private void FrmDataItemEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            switch (e.CloseReason)
            {
                case CloseReason.TaskManagerClosing:
                case CloseReason.WindowsShutDown:
                case CloseReason.MdiFormClosing:
                    return;
            }
            if (App.UnhandledExceptionExit)
                return;

            if (CheckValues()) e.Cancel = true;
        }

        /// <summary>
        /// Saves panel states, unsubscribes from counter changes and disposes the views, but only
        /// when Setup has supplied a project; the host is told the editor closed in every case.
        /// </summary>
        private void FrmDataItemEditor_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_Project != null)
            {
                if (_TabMode)
                {
                    foreach (TabPage tabPage in tabControlDI.TabPages)
                        tabPage.Dispose();
                    tabControlDI.Dispose();
                }
                else
                {
                    // The prefix must be set before reading or writing PanelState, because the key
                    // is looked up under it.
                    App.Preferences[pt.Advanced].Prefix = @"Nano.DataItemEditor";

                    string panelState = App.Preferences[pt.Advanced].Item(@"PanelState");
                    StringBuilder newState = new StringBuilder();

                    // Three panels Collapsed, Expanded, Collapsed produce
                    // "Collapsed;Expanded;Collapsed". A panel in neither state adds nothing,
                    // leaving the list shorter than the panel count, which RestoreState then
                    // ignores.
                    for (int i = 0; i < _DataItemCount; i++)
                    {
                        switch (_Panels[i].State)
                        {
                            case DataItemPanel.DataItemPanelStates.Collapsed:
                                newState.Append(@"Collapsed;");
                                break;
                            case DataItemPanel.DataItemPanelStates.Expanded:
                                newState.Append(@"Expanded;");
                                break;
                        }
                    }
                    if (newState.Length > 0)
                        newState.Length = newState.Length - 1; // remove last ';'

                    string newPanelState = newState.ToString();
                    // The preference is written only when the state string differs from the stored
                    // one.
                    if (newPanelState != panelState)
                        App.Preferences[pt.Advanced].UpdateDataElement(@"PanelState",newPanelState);
                }

                _Project.RemoveHSCCallBackSubscriber(new Project.HighSpeedCounterChanged(HighSpeedCountersChanged));

                foreach (DataItemPanel dip in DataItemsPanel.Controls)
                    dip.Dispose();
            }

            // Runs even when no project was set, so the host always learns the editor has closed.
            _Host.DataItemEditorClosed();
        }

        private void btnCollapseAll_Click(object sender, EventArgs e)
        {
            // Scrolling is switched off while every panel changes height and switched back on
            // afterwards, so the scroll range is worked out once over the final layout.
            DataItemsPanel.AutoScroll = false;
            if(!App.DisableDoEvents) Application.DoEvents();
            foreach (Control c in DataItemsPanel.Controls)
            {
                ((DataItemPanel)c).State = DataItemPanel.DataItemPanelStates.Collapsed; 
            }
            DataItemsPanel.AutoScroll = true;
        }

        private void btnExpandAll_Click(object sender, EventArgs e)
        {
            DataItemsPanel.AutoScroll = false;
            foreach (Control c in DataItemsPanel.Controls)
            {
                ((DataItemPanel)c).State = DataItemPanel.DataItemPanelStates.Expanded;
            }
            DataItemsPanel.AutoScroll = true;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
        
        /// <summary>
        /// Restacks panels from index to the end directly under the panel before index, with no
        /// gap; if panel 1 sits at top 42 with height 60, index 2 moves panel 2 to top 102 and each
        /// later panel follows its predecessor's bottom.
        /// </summary>
        private void DataItemsPanelLayout(int index)
        {
            int top = 0;
            if (index > 0)
            {
                Panel p = (Panel)DataItemsPanel.Controls[index - 1];
                top = p.Top + p.Height;
            }
            for (int n = index; n < _DataItemCount; n++)
            {
                Panel p = (Panel)DataItemsPanel.Controls[n];
                p.Top = top;
                top += p.Height;
            }
        }

        /// <summary>
        /// Applies saved panel states in panel mode. Only "Expanded" entries change a panel; any
        /// other entry leaves the panel as created. Controls[0] is DataItemsPanel, the first
        /// control added to the form.
        /// </summary>
        public void RestoreState()
        {
            App.Preferences[pt.Advanced].Prefix = @"Nano.DataItemEditor";

            string panelState = App.Preferences[pt.Advanced].Item(@"PanelState");
            // Nothing is applied when no state has been stored.
            if (panelState == null) return;
            
            string[] state = panelState.Split(new string[] { @";" }, StringSplitOptions.None);
            // An upper bound of 0 means the string held no ';', so a single stored entry is never
            // applied, even for a one-panel project.
            if (state.GetUpperBound(0) == 0) return;
            // A stored list whose length differs from the current panel count is ignored, so
            // states are not applied to the wrong panels after types gain or lose items.
            if ((state.GetUpperBound(0) + 1) != _DataItemCount) return;

            for (int n = 0; n < _DataItemCount; n++)
            {
                if (state[n] == @"Expanded")
                    ((DataItemPanel)Controls[0].Controls[n]).State = DataItemPanel.DataItemPanelStates.Expanded;
            }
        }

        /// <summary>
        /// Lets each panel resize itself to the new form size, then repaints the panel area.
        /// </summary>
        public void FrmDataItemEditor_Resize(object sender, EventArgs e)
        {
            for (int n = 0; n < _DataItemCount; n++)
                ((DataItemPanel)DataItemsPanel.Controls[n]).Resize();
            DataItemsPanel.Invalidate();
        }

        /// <summary>
        /// Passes a preference change on to each stacked panel.
        /// </summary>
        public void SetPreferences()
        {
            for (int n = 0; n < _DataItemCount; n++)
                ((DataItemPanel)Controls[0].Controls[n]).SetPreferences();
        }

        /// <summary>
        /// Finds the grid rows whose logical ID matches counter 1 or 2 and their input and output
        /// pins, then applies the counter's mode. While a counter is enabled its input and output
        /// rows become read-only and its counter row editable; when disabled the reverse holds.
        /// Counter 1 reads HSC[0] and counter 2 reads HSC[1]; any other number changes nothing.
        /// </summary>
        private void HighSpeedCountersChanged(int counterNumber)
        {
            DataGridViewRow input0 = null;
            DataGridViewRow input1 = null;
            DataGridViewRow output0 = null;
            DataGridViewRow output1 = null;
            DataGridViewRow hsc1 = null;
            DataGridViewRow hsc2 = null;

            // Controls[0] is DataItemsPanel, so this scans the stacked panels' grids, looking only
            // at the HSC, Input and Output types.
            foreach (DataItemPanel dip in Controls[0].Controls)
            {

                if (dip.Type == DITypes.HSC)
                {
                    DataGridView dgv = (DataGridView)dip.Controls[0];
                    for (int n = 0; n < dgv.Rows.Count; n++)
                    {
                        if (Convert.ToString(dgv.Rows[n].Cells[DataItemPanel.LogicalIDColumn].Value) == Nano_Resources.DataItem_HSC1_LogicalID)
                            hsc1 = dgv.Rows[n];
                        if (Convert.ToString(dgv.Rows[n].Cells[DataItemPanel.LogicalIDColumn].Value) == Nano_Resources.DataItem_HSC2_LogicalID)
                            hsc2 = dgv.Rows[n];
                    }
                }
                if (dip.Type == DITypes.Input)
                {
                    DataGridView dgv = (DataGridView)dip.Controls[0];
                    for (int n = 0; n < dgv.Rows.Count; n++)
                    {
                        if (Convert.ToString(dgv.Rows[n].Cells[DataItemPanel.LogicalIDColumn].Value) == Nano_Resources.DataItem_Input0_LogicalID)
                            input0 = dgv.Rows[n];
                        if (Convert.ToString(dgv.Rows[n].Cells[DataItemPanel.LogicalIDColumn].Value) == Nano_Resources.DataItem_Input1_LogicalID)
                            input1 = dgv.Rows[n];
                    }
                }
                if (dip.Type == DITypes.Output)
                {
                    DataGridView dgv = (DataGridView)dip.Controls[0];
                    for (int n = 0; n < dgv.Rows.Count; n++)
                    {
                        if (Convert.ToString(dgv.Rows[n].Cells[DataItemPanel.LogicalIDColumn].Value) == Nano_Resources.DataItem_Output0_LogicalID)
                            output0 = dgv.Rows[n];
                        if (Convert.ToString(dgv.Rows[n].Cells[DataItemPanel.LogicalIDColumn].Value) == Nano_Resources.DataItem_Output1_LogicalID)
                            output1 = dgv.Rows[n];
                    }
                }
            }

            switch (counterNumber)
            {
                case 1:
                    if (_Project.Configuration.HSC[0].Mode != DeviceConfig.HSCModes.Disabled)
                    {
                        input0.ReadOnly = true;
                        output0.ReadOnly = true;
                        hsc1.ReadOnly = false;
                    }
                    else
                    {
                        input0.ReadOnly = false;
                        output0.ReadOnly = false;
                        hsc1.ReadOnly = true;
                    }
                    break;
                case 2:
                    if (_Project.Configuration.HSC[1].Mode != DeviceConfig.HSCModes.Disabled)
                    {
                        input1.ReadOnly = true;
                        output1.ReadOnly = true;
                        hsc2.ReadOnly = false;
                    }
                    else
                    {
                        input1.ReadOnly = false;
                        output1.ReadOnly = false;
                        hsc2.ReadOnly = true;
                    }
                    break;
            }
        }
    }
}
