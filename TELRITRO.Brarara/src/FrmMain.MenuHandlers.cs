/*
 * Handles the main window's menus and toolbars: the recent-projects list, opening a project from
 * that list, opening the editor windows, and passing toolbar commands on to the active child
 * window. The recent list is held in _ProjectMRU and stored in user preferences as slots F0 to F9
 * under the "User.MRU" prefix. MRU_Load rebuilds the list, MRU_AddToTop and MRU_MoveToTop keep it
 * in order with at most ten entries, and MRU_Save writes it back. Edit and zoom buttons call the
 * matching ToolBar_* method on the active child, chosen by the child's class name. Dragging and
 * flyouts on the block toolbar share _BlockToolBarMouseDown, _OpenDropDown and
 * _DropDownCloseDelayTimer, so a flyout closes after a short delay and not at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using AppUtilities;

namespace TELRITRO.Brarara {
    public sealed partial class FrmMain {
        /// <summary>
        /// Exits by closing the main window, so any unsaved-changes handling rests with what runs
        /// when the form closes.
        /// </summary>
        private void mnuFileExit_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// One Click handler serves every recent-project item. The item carries no index, so its
        /// entry is found by matching the menu text, which is the full project path, against
        /// _ProjectMRU. The file must exist, then the user is asked about unsaved work, then the
        /// project is opened.
        /// </summary>
        private void mnuMRUItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsMenuItem = (ToolStripMenuItem)sender;

            // i is declared outside the loop so it keeps the index of the match after the break.
            // The assert checks that a match was found, meaning i stopped below Count.
            int i;
            for (i = 0; i < _ProjectMRU.Count; i++) {
                if (_ProjectMRU[i].Text == tsMenuItem.Text) {
                    break;
                }
            }
            Debug.Assert(i < _ProjectMRU.Count, "index < _ProjectMRU.Count");

            // The path no longer points to a file, so a warning is shown and the entry is dropped
            // from the list without opening anything.
            if (!File.Exists(tsMenuItem.Text)) {
                MessageBox.Show(string.Format(Nano_Resources.Project_FileNotFoundError, tsMenuItem.Text), Nano_Resources.MsgBox_Brarara,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation); 
                _ProjectMRU.RemoveAt(i);
                return;
            }

            // The prompt appears only when the project is flagged as changed or the message editor
            // holds an unsaved edit. The null checks let this test run when no project or message
            // editor exists.
            if ((_Project != null && _Project.ChangesMade == BusinessObjects.ChangeTypes.Changes) || (_MessageEditor != null && _MessageEditor.HasPendingChange)) {
                switch (MessageBox.Show(Nano_Resources.Project_ChangesMadeOnOpen, Nano_Resources.MsgBox_ChangesMade,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation)) {
                    // For Yes, the open message is saved first, then every flow chart session, and
                    // then the project itself.
                    case DialogResult.Yes:
                        // SaveAll is kept in _CloseOption, which other code reads through the
                        // CloseOption property.
                        _CloseOption = CloseOptions.SaveAll;
                        if (_MessageEditor != null && _MessageEditor.HasPendingChange) _MessageEditor.SaveOpenMessage();
                        _FlowChartSessions.ForEach(FlowChartSave);
                        // A project that is Uploaded or New goes through the File Save handler,
                        // which reports its outcome in _ProjectSaveSucceeded. If that save fails,
                        // the open is abandoned so the current project stays loaded.
                        if (_Project.Mode == AppUtilities.Modes.Uploaded || _Project.Mode == AppUtilities.Modes.New) {
                            mnuFileSave_Click(null, null);
                            if (!_ProjectSaveSucceeded) return;
                        } else {
                            // Any other project is saved in place. If the save reports errors,
                            // they are shown as one message and the open is abandoned.
                            _Project.Save();
                            if (_Project.Errors) {
                                MessageBox.Show(App.ErrorListToMsgBox(_Project.ErrorList), Nano_Resources.MsgBox_Brarara,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        break;

                    // No goes on to open the chosen project without saving the current one.
                    case DialogResult.No:
                        break;

                    // Cancel leaves the current project and the recent list as they were.
                    case DialogResult.Cancel:
                        return;
                }
            }

            // If the project cannot be opened, its entry is removed and FrmMain_Startup is run
            // again.
            if (!OpenProject(tsMenuItem.Text)) {
                _ProjectMRU.RemoveAt(i);
                FrmMain_Startup();
            }
        }

        /// <summary>
        /// Builds the recent list from preference slots F0 to F9, kept in slot order. The Prefix is
        /// set first so that the key names "F0" and the rest are read under "User.MRU". Empty slots
        /// are skipped, so if only F0 and F3 hold paths, the list gets two items. Each item is
        /// wired to mnuMRUItem_Click.
        /// </summary>
        private void MRU_Load() {
            _ProjectMRU = new List<ToolStripMenuItem>();
            App.Preferences[AppUtilities.pt.User].Prefix = "User.MRU";
            for (int i = 0; i < 10; ++i) {
                string projectPath = App.Preferences[AppUtilities.pt.User].Item("F" + i.ToString());
                if (projectPath != string.Empty) {
                    ToolStripMenuItem newMenuItem = new ToolStripMenuItem();
                    newMenuItem.Text = projectPath;
                    newMenuItem.Click += mnuMRUItem_Click;
                    _ProjectMRU.Add(newMenuItem);
                }
            }
        }

        /// <summary>
        /// Writes all ten slots every time. Slots past the end of the list are set to an empty
        /// string, so entries removed during the session do not come back at the next load.
        /// Example: with three items, F0 to F2 receive the paths and F3 to F9 are cleared.
        /// </summary>
        private void MRU_Save() {
            App.Preferences[AppUtilities.pt.User].Prefix = "User.MRU";
            for (int i = 0; i < 10; ++i) {
                if (i < _ProjectMRU.Count) {
                    App.Preferences[AppUtilities.pt.User].UpdateDataElement("F" + i.ToString(), _ProjectMRU[i].Text);
                } else {
                    App.Preferences[AppUtilities.pt.User].UpdateDataElement("F" + i.ToString(), string.Empty);
                }
            }
        }

        /// <summary>
        /// Moves an existing entry to the front and shifts the ones above it down by one place.
        /// Example: [A, B, C] with index 2 becomes [C, A, B]. The assert matches the cap of ten
        /// entries.
        /// </summary>
        private void MRU_MoveToTop(int index) {
            Debug.Assert(index < 10, "index < 10");
            ToolStripMenuItem msItem = _ProjectMRU[index];
            _ProjectMRU.RemoveAt(index);
            _ProjectMRU.Insert(0, msItem);
        }

        /// <summary>
        /// A path already in the list is found by exact, case-sensitive text comparison and is
        /// moved to the top, so no duplicate is added.
        /// </summary>
        private void MRU_AddToTop(string mruFilePath) {
            for (int i = 0; i < _ProjectMRU.Count; ++i) {
                if (_ProjectMRU[i].Text == mruFilePath) {
                    MRU_MoveToTop(i);
                    return;
                }
            }

            // A new path gets its own menu item, wired to the shared click handler, and is
            // inserted at position 0.
            ToolStripMenuItem tsItem = new ToolStripMenuItem(mruFilePath);
            tsItem.Click += mnuMRUItem_Click;
            _ProjectMRU.Insert(0, tsItem);

            // Adding an entry can raise the count to at most 11, so removing one entry from the
            // end restores the cap of ten. Example: a full list of ten plus a new path gives 11,
            // and the oldest entry is dropped.
            if (_ProjectMRU.Count > 10) {
                _ProjectMRU.RemoveAt(_ProjectMRU.Count - 1);
            }
        }

        /// <summary>
        /// Empties the list in memory only. The preference slots change on the next MRU_Save, which
        /// then writes an empty string to all ten.
        /// </summary>
        private void mnuFileMRUClear(object sender, EventArgs e) {
            _ProjectMRU.Clear();
        }

        
        /// <summary>
        /// The child is matched by the exact name of its runtime class. Only the flow chart editor
        /// gets a chance to update the Edit menu; with no child, or any other child type, nothing
        /// happens.
        /// </summary>
        private void mnuEdit_DropDownOpening(object sender, EventArgs e) {
            string formName = ActiveMdiChild == null ? string.Empty : ActiveMdiChild.GetType().Name;

            switch (formName) {
                case "FrmFlowChartEditor": ((FrmFlowChartEditor)ActiveMdiChild).EditDropDownOpening(); break;
            }
        }

        /// <summary>
        /// Works the same way for the View menu.
        /// </summary>
        private void mnuView_DropDownOpening(object sender, EventArgs e) {
            string formName = ActiveMdiChild == null ? string.Empty : ActiveMdiChild.GetType().Name;

            switch (formName) {
                case "FrmFlowChartEditor": ((FrmFlowChartEditor)ActiveMdiChild).ViewDropDownOpening(); break;
            }
        }

        /// <summary>
        /// Takes the active flow chart editor out of any drawing mode before the modal chart
        /// manager opens. It also clears the current-cell text on the status bar, which refreshes
        /// the block counts as well.
        /// </summary>
        private void mnuViewFlowCharts_Click(object sender, EventArgs e)
        {
            FrmFlowChartEditor frmFlowChart = ActiveMdiChild as FrmFlowChartEditor;
            if (frmFlowChart != null) {
                frmFlowChart.ResetDrawMode();
            }
            Cell = string.Empty;      //erase "blocks" display

            // A wait cursor is shown while the chart manager is being set up and stays until the
            // dialog returns.
            Cursor = Cursors.WaitCursor;

            using (DlgFlowChartManager f = new DlgFlowChartManager()) {
                f.Setup(_Project, this);
                f.ShowDialog();
                // An empty ChartToOpen means the user closed the dialog without choosing a chart.
                if (f.ChartToOpen != string.Empty) {
                    FlowChartOpen(f.ChartToOpen);
                }
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Only one message editor exists at a time. The first call creates it, sets its window
        /// state before making it an MDI child, shows it, and then forces a resize. Later calls
        /// bring the existing editor to the front.
        /// </summary>
        private void mnuViewMessages_Click(object sender, EventArgs e) {
            if (_MessageEditor == null) {
                _MessageEditor = new FrmMessageEditor();
                _MessageEditor.WindowState = InitialState;
                _MessageEditor.MdiParent = this;
                _MessageEditor.Setup(this, _Project, 0);
                _MessageEditor.Show();
                _MessageEditor.FrmMessageEditor_Resize(this, EventArgs.Empty);     //fix splitter sizes

                // The toolbar button and the menu item both show a check mark while the editor is
                // open.
                btnMessageEditor.Checked = true;
                mnuViewMessages.Checked = true;
            } else {
                _MessageEditor.BringToFront();
                _MessageEditor.FrmMessageEditor_Resize(sender, e);     //fix splitter sizes
            }
        }

        /// <summary>
        /// Only one data item editor exists at a time. The tab-view option is read only when the
        /// editor is created, so changing it later affects only the next editor created.
        /// </summary>
        private void mnuViewDataItems_Click(object sender, EventArgs e)
        {
            Cell = string.Empty;      //erase "blocks" display

            if (_DataItemEditor == null) {
                _DataItemEditor = new FrmDataItemEditor();
                _DataItemEditor.WindowState = InitialState;
                _DataItemEditor.MdiParent = this;
                _DataItemEditor.Setup(this, _Project, mnuTabViewDIEditor.Checked);        //for DataItem editor
                _DataItemEditor.Show();
                _DataItemEditor.FrmDataItemEditor_Resize(this, new EventArgs());   //fix splitter sizes

                btnDataItemEditor.Checked = true;
                mnuViewDataItems.Checked = true;
            } else {
                _DataItemEditor.BringToFront();
                _DataItemEditor.FrmDataItemEditor_Resize(this, new EventArgs());   //fix splitter sizes
            }
        }

        /// <summary>
        /// Switches the main toolbar's Enabled and Visible settings together, following its menu
        /// check mark.
        /// </summary>
        private void mnuShowBlockToolbar_Click(object sender, EventArgs e)
        {
            mnuShowMainToolBar.Checked = !mnuShowMainToolBar.Checked;

            MainToolBar.Enabled = mnuShowMainToolBar.Checked;
            MainToolBar.Visible = mnuShowMainToolBar.Checked;
        }

        /// <summary>
        /// Only the check mark changes here. The check mark itself is the setting.
        /// </summary>
        private void mnuAutoHideBlockToolbar_Click(object sender, EventArgs e) {
            mnuAutoHideBlockToolbar.Checked = !mnuAutoHideBlockToolbar.Checked;
        }

        /// <summary>
        /// Only the check mark changes here. mnuViewDataItems_Click reads it when it creates a data
        /// item editor.
        /// </summary>
        private void mnuTabViewDIEditor_Click(object sender, EventArgs e) {
            mnuTabViewDIEditor.Checked = !mnuTabViewDIEditor.Checked;
        }

        /// <summary>
        /// After the windows are rearranged, each open flow chart is repainted so its drawing
        /// matches the new window size.
        /// </summary>
        private void mnuWindowCascade_Click(object sender, EventArgs e) {
            LayoutMdi(MdiLayout.Cascade);
            _FlowChartSessions.ForEach(FlowChartRepaint);
        }

        private void mnuWindowArrangeVertical_Click(object sender, EventArgs e) {
            LayoutMdi(MdiLayout.TileVertical);
            _FlowChartSessions.ForEach(FlowChartRepaint);
        }

        private void mnuWindowArrangeHorizontal_Click(object sender, EventArgs e) {
            LayoutMdi(MdiLayout.TileHorizontal);
            _FlowChartSessions.ForEach(FlowChartRepaint);
        }

        /// <summary>
        /// Closes every child window. Each flow chart is handled in turn, then the data item
        /// editor, then the message editor. Declining to save a flow chart skips only that chart,
        /// while cancelling on the message editor stops there.
        /// </summary>
        private void mnuWindowCloseAll_Click(object sender, EventArgs e)
        {
            if (_FlowChartSessions.Count > 0) {
                int i = 0;
                do {
                    // The count is taken before the close. If closing removes the session from the
                    // list, the next session moves into slot i, so i is not advanced. If the
                    // session stays, for example after Cancel, i moves on. Example: with three
                    // clean sessions, each close drops the count by one and i stays at 0 until the
                    // list is empty.
                    int iCount = _FlowChartSessions.Count;
                    if (_FlowChartSessions[i].ChangesMade) {
                        _FlowChartSessions[i].Activate();
                        // SFC, DFC and ProgramConnect charts get their save prompt from
                        // checkObjInfoUpdate(true). All other chart types get a standard
                        // Yes/No/Cancel box that shows the window's title.
                        DialogResult drResult = (_FlowChartSessions[i].FlowChart.Type == AppUtilities.ChartTypes.SFC ||
                                                    _FlowChartSessions[i].FlowChart.Type == AppUtilities.ChartTypes.DFC ||
                                                    _FlowChartSessions[i].FlowChart.Type == AppUtilities.ChartTypes.ProgramConnect)
                                                    ? _FlowChartSessions[i].checkObjInfoUpdate(true)
                                                    : MessageBox.Show(FlowChart_Resources.ChangesMade,
                                                        FlowChart_Resources.MsgBox_ChangesMade + " (" + _FlowChartSessions[i].Text + ")",
                                                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                        switch (drResult) {
                            case DialogResult.Yes:
                                _FlowChartSessions[i].CloseOption = CloseOptions.CloseWithSave;
                                _FlowChartSessions[i].Close();
                                break;

                            case DialogResult.No:
                                _FlowChartSessions[i].CloseOption = CloseOptions.CloseNoSave;
                                _FlowChartSessions[i].Close();
                                break;

                            case DialogResult.Cancel:
                                break;
                        }
                    } else {
                        _FlowChartSessions[i].Close();
                    }
                    if (iCount == _FlowChartSessions.Count) {
                        ++i;
                    }
                } while (i < _FlowChartSessions.Count);
            }

            if (_DataItemEditor != null) {
                _DataItemEditor.Close();
                // DataItemEditorClosed is what clears _DataItemEditor. If the field is still set
                // after Close, the editor did not finish closing, so the message editor is left
                // open.
                if (_DataItemEditor != null) return;
            }

            if (_MessageEditor != null) {
                if (_MessageEditor.HasPendingChange) {
                    _MessageEditor.Activate();
                    // The prompt includes the index of the message being edited. Cancel ends the
                    // whole close-all at this point.
                    switch (MessageBox.Show(string.Format(Nano_Resources.MesasgeEditor_ChangesMade, _MessageEditor.OpenMessageIndex),
                                Nano_Resources.MsgBox_ChangesMade, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                    {
                        case DialogResult.Yes:
                            _MessageEditor.CloseOption = CloseOptions.CloseWithSave;
                            _MessageEditor.Close();
                            break;
                        case DialogResult.No:
                            _MessageEditor.CloseOption = CloseOptions.CloseNoSave;
                            _MessageEditor.Close();
                            break;
                        case DialogResult.Cancel:
                            return;
                    }
                } else {
                    _MessageEditor.Close();
                }
            }
        }

        /// <summary>
        /// Opens the help file's search page with an empty search term.
        /// </summary>
        private void mnuHelpSearch_Click(object sender, EventArgs e)
        {
            HelpNavigator navigator = HelpNavigator.Find;
            Help.ShowHelp(this, App.HelpFile, navigator, "");
        }

        private void mnuHelpIndex_Click(object sender, EventArgs e)
        {
            Help.ShowHelpIndex(this, App.HelpFile);
        }

        private void mnuHelpContents_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, App.HelpFile, HelpNavigator.TableOfContents);
        }

        private void mnuHelpAbout_Click(object sender, EventArgs e) {
            using(DlgAboutBox frm = new DlgAboutBox())
                frm.ShowDialog();
        }

        #region Tool Bar Event Handlers

        #region Project Menu Handlers

        /// <summary>
        /// Toolbar buttons pass on to the matching menu handlers with the same sender and
        /// arguments, so both paths behave the same.
        /// </summary>
        private void btnOpenProject_Click(object sender, EventArgs e)
        {
            mnuFileOpen_Click(sender, e);
        }

        private void btnSaveProject_Click(object sender, EventArgs e)
        {
            mnuFileSave_Click(sender, e);
        }

        #endregion

        #region Edit Menu Handlers

        /// <summary>
        /// Cut, copy, paste, undo, redo and zoom all pass the command to the active child, chosen
        /// by the name of its class. Each of the three editor types has its own ToolBar_* method.
        /// With no active child, or any other child type, nothing happens.
        /// </summary>
        private void btnCut_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild != null) {
                switch (ActiveMdiChild.GetType().Name) {
                    case "FrmFlowChartEditor":
                        ((FrmFlowChartEditor)ActiveMdiChild).ToolBar_Cut();
                        break;
                    case "FrmMessageEditor":
                        ((FrmMessageEditor)ActiveMdiChild).ToolBar_Cut();
                        break;
                    case "FrmDataItemEditor":
                        ((FrmDataItemEditor)ActiveMdiChild).ToolBar_Cut();
                        break;
                }
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild != null) {
                switch (ActiveMdiChild.GetType().Name) {
                    case "FrmFlowChartEditor":
                        ((FrmFlowChartEditor)ActiveMdiChild).ToolBar_Copy();
                        break;
                    case "FrmMessageEditor":
                        ((FrmMessageEditor)ActiveMdiChild).ToolBar_Copy();
                        break;
                    case "FrmDataItemEditor":
                        ((FrmDataItemEditor)ActiveMdiChild).ToolBar_Copy();
                        break;
                }
            }
        }

        private void btnPaste_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild != null) {
                switch (ActiveMdiChild.GetType().Name) {
                    case "FrmFlowChartEditor":
                        ((FrmFlowChartEditor)ActiveMdiChild).ToolBar_Paste();
                        break;
                    case "FrmMessageEditor":
                        ((FrmMessageEditor)ActiveMdiChild).ToolBar_Paste();
                        break;
                    case "FrmDataItemEditor":
                        ((FrmDataItemEditor)ActiveMdiChild).ToolBar_Paste();
                        break;
                }
            }
        }

        /// <summary>
        /// Items is a set of flags. Every flag that is set gives the matching toolbar button the
        /// value enableState, and buttons whose flags are not set keep their current state.
        /// Example: Cut | Copy with false disables Cut and Copy and leaves Paste, UnDo and ReDo
        /// alone.
        /// </summary>
        internal void EditItemEnable(bool enableState, EditMenuItems items) {
            if ((items & EditMenuItems.Cut) == EditMenuItems.Cut) btnCut.Enabled = enableState;
            if ((items & EditMenuItems.Copy) == EditMenuItems.Copy) btnCopy.Enabled = enableState;
            if ((items & EditMenuItems.Paste) == EditMenuItems.Paste) btnPaste.Enabled = enableState;
            if ((items & EditMenuItems.UnDo) == EditMenuItems.UnDo) btnUnDo.Enabled = enableState;
            if ((items & EditMenuItems.ReDo) == EditMenuItems.ReDo) btnReDo.Enabled = enableState;
        }

        private void btnUnDo_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild != null) {
                switch (ActiveMdiChild.GetType().Name) {
                    case "FrmFlowChartEditor":
                        ((FrmFlowChartEditor)ActiveMdiChild).ToolBar_UnDo();
                        break;
                    case "FrmMessageEditor":
                        ((FrmMessageEditor)ActiveMdiChild).ToolBar_UnDo();
                        break;
                    case "FrmDataItemEditor":
                        ((FrmDataItemEditor)ActiveMdiChild).ToolBar_UnDo();
                        break;
                }
            }
        }

        private void btnReDo_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild != null) {
                switch (ActiveMdiChild.GetType().Name) {
                    case "FrmFlowChartEditor":
                        ((FrmFlowChartEditor)ActiveMdiChild).ToolBar_ReDo();
                        break;
                    case "FrmMessageEditor":
                        ((FrmMessageEditor)ActiveMdiChild).ToolBar_ReDo();
                        break;
                    case "FrmDataItemEditor":
                        ((FrmDataItemEditor)ActiveMdiChild).ToolBar_ReDo();
                        break;
                }
            }
        }

        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild != null) {
                switch (ActiveMdiChild.GetType().Name) {
                    case "FrmFlowChartEditor":
                        ((FrmFlowChartEditor)ActiveMdiChild).ToolBar_ZoomIn();
                        break;
                    case "FrmMessageEditor":
                        ((FrmMessageEditor)ActiveMdiChild).ToolBar_ZoomIn();
                        break;
                    case "FrmDataItemEditor":
                        ((FrmDataItemEditor)ActiveMdiChild).ToolBar_ZoomIn();
                        break;
                }
            }
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild != null) {
                switch (ActiveMdiChild.GetType().Name) {
                    case "FrmFlowChartEditor":
                        ((FrmFlowChartEditor)ActiveMdiChild).ToolBar_ZoomOut();
                        break;
                    case "FrmMessageEditor":
                        ((FrmMessageEditor)ActiveMdiChild).ToolBar_ZoomOut();
                        break;
                    case "FrmDataItemEditor":
                        ((FrmDataItemEditor)ActiveMdiChild).ToolBar_ZoomOut();
                        break;
                }
            }
        }

        #endregion

        #region View Menu Handlers 

        private void btnFlowChartEditor_Click(object sender, EventArgs e)
        {
            mnuViewFlowCharts_Click(sender, e);
        }

        /// <summary>
        /// Works as a toggle. If the message editor exists and the active child's Name is
        /// "FrmMessageEditor", the editor is closed, with a save prompt when there is an unsaved
        /// edit. Otherwise the editor is opened or brought to the front.
        /// </summary>
        private void btnMessageEditor_Click(object sender, EventArgs e)
        {
            if (_MessageEditor != null && ActiveMdiChild.Name == "FrmMessageEditor") {
                if (_MessageEditor.HasPendingChange) {
                    _MessageEditor.Activate();
                    switch (MessageBox.Show(string.Format(Nano_Resources.MesasgeEditor_ChangesMade, _MessageEditor.OpenMessageIndex),
                                Nano_Resources.MsgBox_ChangesMade, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                    {
                        case DialogResult.Yes:
                            _MessageEditor.CloseOption = CloseOptions.CloseWithSave;
                            _MessageEditor.Close();
                            break;
                        case DialogResult.No:
                            _MessageEditor.CloseOption = CloseOptions.CloseNoSave;
                            _MessageEditor.Close();
                            break;
                        case DialogResult.Cancel:
                            return;
                    }
                } else {
                    _MessageEditor.Close();
                    //we are guaranteed that the form is closing, but we cannot wait for the return
                    //    so we close it ahead of time
                    btnMessageEditor.Checked = false;
                    mnuViewMessages.Checked = false;
                }
            } else {
                // The button is checked before mnuViewMessages_Click is called, so it stays
                // checked even when that handler only brings an existing editor to the front.
                btnMessageEditor.Checked = true;
                mnuViewMessages_Click(sender, e);
            }
        }

        /// <summary>
        /// Works as a toggle, like the message editor button. The field is cleared here at once.
        /// DataItemEditorClosed clears it again later, which is harmless because it only sets the
        /// same values.
        /// </summary>
        private void btnDataItemEditor_Click(object sender, EventArgs e)
        {
            if (_DataItemEditor != null && ActiveMdiChild.Name == "FrmDataItemEditor") {
                _DataItemEditor.Close();
                //we are guaranteed that the form is closing, but we cannot wait for the return
                //    so we close it ahead of time
                _DataItemEditor = null;
                btnDataItemEditor.Checked = false;
                mnuViewDataItems.Checked = false;
            } else {
                btnDataItemEditor.Checked = true;
                mnuViewDataItems_Click(sender, e);
            }
        }
        /// <summary>
        /// Clearing the field lets mnuViewDataItems_Click create a fresh editor next time, and lets
        /// mnuWindowCloseAll_Click see that the close went through. It also removes both check
        /// marks.
        /// </summary>
        internal void DataItemEditorClosed() {
            _DataItemEditor = null;
            btnDataItemEditor.Checked = false;
            mnuViewDataItems.Checked = false;
        }

        #endregion

        /// <summary>
        /// Monitor, run, stop, download-and-go and simulator buttons pass on to their menu
        /// handlers.
        /// </summary>
        private void btnMonitor_Click(object sender, EventArgs e)
        {
            mnuMonitor_Click(sender, e);
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            mnuRun_Click(sender, e);
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            mnuStop_Click(sender, e);
        }

        private void btnDownloadAndGo_Click(object sender, EventArgs e)
        {
            mnuDownloadAndGo_Click(sender, e);
        }

        private void btnSimulator_Click(object sender, EventArgs e)
        {
            mnuSimulator_Click(sender, e);
        }

        #endregion

        #region Tool Bar Object (for "standing" on object with zoom combobox)

        /// <summary>
        /// Passes a new zoom choice to the active child, which is treated as a flow chart editor.
        /// </summary>
        private void tbcboZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ActiveMdiChild != null) ((FrmFlowChartEditor)ActiveMdiChild).ToolBar_Zoom();
        }

        /// <summary>
        /// Leaves the zoom button as the only checked toolbar item, then zooms the active flow
        /// chart editor.
        /// </summary>
        private void tbZoomIn_Click(object sender, EventArgs e)
        {
            ToolBar_UncheckAll(tsbtnZoomIn);
            ((FrmFlowChartEditor)ActiveMdiChild).ToolBar_ZoomIn();
        }

        private void tbZoomOut_Click(object sender, EventArgs e)
        {
            ToolBar_UncheckAll(tsbtnZoomOut);
            ((FrmFlowChartEditor)ActiveMdiChild).ToolBar_ZoomOut();
        }
        #endregion

        #region Block ToolBar Event Handlers
        
        /// <summary>
        /// Records that the mouse button is down, so that tbBlockInLine_MouseLeave can treat
        /// leaving the button while it is held as the start of a drag. Dropdown-style toolbars skip
        /// this.
        /// </summary>
        private void tbBlockInLine_MouseDown(object sender, MouseEventArgs e) {
            if (_DropDownStyleBlockToolBar) return;       //MouseDown and MouseUp events are no-ops for Dropdown style toolbars

            AppUtilities.BlockTypes bt = (AppUtilities.BlockTypes)((ToolStripItem)sender).Tag;
            _BlockToolBarMouseDown = true;
        }

        /// <summary>
        /// A completed click is not a drag, so the press flag is cleared. The clicked block button
        /// becomes the only checked item, and its block type, taken from its Tag, goes to the
        /// active flow chart editor with no chart.
        /// </summary>
        private void tbBlockInLine_Click(object sender, EventArgs e)
        {
            AppUtilities.BlockTypes bt = (AppUtilities.BlockTypes)((ToolStripItem)sender).Tag;
            _BlockToolBarMouseDown = false;
            ToolBar_UncheckAll((ToolStripItem)sender);
            FrmFlowChartEditor frm = ActiveMdiChild as FrmFlowChartEditor;
            if (frm != null) {
                frm.BlockToolBar_Click(bt, null);
            }
        }

        /// <summary>
        /// The object browser button returns early, so releasing the mouse over it leaves the press
        /// flag as it is.
        /// </summary>
        private void tbBlockInLine_MouseUp(object sender, MouseEventArgs e)
        {
            if (sender == tsbtnObjectBrowser) return;

            AppUtilities.BlockTypes bt = (AppUtilities.BlockTypes)((ToolStripItem)sender).Tag;
            _BlockToolBarMouseDown = false;
        }

        /// <summary>
        /// If the pointer leaves the button while the mouse button is still held, a drag of that
        /// block type starts in the active flow chart editor. The flag is then cleared, so one
        /// press gives at most one drag.
        /// </summary>
        private void tbBlockInLine_MouseLeave(object sender, EventArgs e)
        {
            AppUtilities.BlockTypes bt = (AppUtilities.BlockTypes)((ToolStripItem)sender).Tag;
            //only happens for drag and drop
            if (_BlockToolBarMouseDown) {
                FrmFlowChartEditor frm = ActiveMdiChild as FrmFlowChartEditor;
                if (frm != null) {
                    frm.BlockToolBar_Drag(bt);
                }
            }
            _BlockToolBarMouseDown = false;
        }

        /// <summary>
        /// Acts like a radio group: only the given item ends up checked. Passing an item that is
        /// not on the strip unchecks them all. Only ToolStripButton and ToolStripMenuItem entries
        /// have their check changed; other item kinds are left as they are.
        /// </summary>
        private void ToolBar_UncheckAll(ToolStripItem exceptThisOne)
        {
            foreach (ToolStripItem item in _BlockToolStrip.Items) {      //includes buttons and dropdown menus
                if (item is ToolStripButton) {
                    ((ToolStripButton)item).Checked = (item == exceptThisOne);
                } else if (item is ToolStripMenuItem) {
                    ((ToolStripMenuItem)item).Checked = (item == exceptThisOne);
                }
            }
        }

        #region Block ToolBar Flyout Event Handlers

        /// <summary>
        /// Flyouts open when the pointer moves over them, without a click.
        /// </summary>
        private void tsddBlockFlyOut_MouseEnter(object sender, EventArgs e)
        {
            ((ToolStripDropDownButton)sender).ShowDropDown();
        }

        /// <summary>
        /// Leaving the dropdown button does not close it straight away. The dropdown is recorded
        /// and the delay timer started, which gives the pointer time to move into the open list.
        /// </summary>
        private void tsddBlockFlyOut_MouseLeave(object sender, EventArgs e)
        {
            _OpenDropDown = (ToolStripDropDownButton)sender;
            _DropDownCloseDelayTimer.Start();
        }

        /// <summary>
        /// Entering a flyout item with the mouse button held counts as choosing it: the flyout
        /// closes, the timer stops and the block goes to the editor. If the button is not held,
        /// clearing _OpenDropDown cancels the pending close, because the timer tick hides only a
        /// dropdown that is still recorded.
        /// </summary>
        private void tsbtnBlockFlyOut_MouseEnter(object sender, EventArgs e)
        {
            if (_BlockToolBarMouseDown) {
                AppUtilities.BlockTypes bt = (AppUtilities.BlockTypes)((ToolStripItem)sender).Tag;
                _BlockToolBarMouseDown = false;
                _OpenDropDown.HideDropDown();
                _OpenDropDown = null;
                _DropDownCloseDelayTimer.Stop();
                FrmFlowChartEditor frm = ActiveMdiChild as FrmFlowChartEditor;
                if (frm != null) {
                    frm.BlockToolBar_Click(bt, null);
                }
            } else {
                _OpenDropDown = null;
            }
        }

        /// <summary>
        /// Starts a drag of the block type, sent as an int. DoDragDrop does not return until the
        /// drag ends. The object browser button is left out, because its Tag is set only after a
        /// chart has been chosen.
        /// </summary>
        private void tsbtnBlockFlyOut_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender == tsbtnObjectBrowser) return;      //fakeout

            AppUtilities.BlockTypes bt = (AppUtilities.BlockTypes)((ToolStripItem)sender).Tag;
            _BlockToolBarMouseDown = true;
            DoDragDrop((int)bt, DragDropEffects.Move);
        }

        private void tsbtnBlockFlyOut_Click(object sender, EventArgs e)
        {
            AppUtilities.BlockTypes bt = (AppUtilities.BlockTypes)((ToolStripItem)sender).Tag;
        }

        private void tsbtnBlockFlyOut_MouseUp(object sender, MouseEventArgs e)
        {
            if (sender == tsbtnObjectBrowser) return;      //fakeout

            AppUtilities.BlockTypes bt = (AppUtilities.BlockTypes)((ToolStripItem)sender).Tag;
        }

        /// <summary>
        /// Leaving a flyout item starts the delayed close again for the flyout that holds it. The
        /// block type decides which flyout that is: test blocks, action blocks, or object and call
        /// blocks. An item with no Tag ends here. A block type that is not listed keeps the
        /// previous _OpenDropDown but still restarts the timer.
        /// </summary>
        private void tsbtnBlockFlyOut_MouseLeave(object sender, EventArgs e)
        {
            if (((ToolStripItem)sender).Tag == null) return;
            AppUtilities.BlockTypes bt = (AppUtilities.BlockTypes)((ToolStripItem)sender).Tag;
            switch (bt) {
            case AppUtilities.BlockTypes.Decision:
            case AppUtilities.BlockTypes.Compare:
            case AppUtilities.BlockTypes.Wait:
                _OpenDropDown = tsddTestFP;
                break;
            case AppUtilities.BlockTypes.Control:
            case AppUtilities.BlockTypes.Math:
            case AppUtilities.BlockTypes.Move:
            case AppUtilities.BlockTypes.Message:
                _OpenDropDown = tsddActionFP;
                break;
            case AppUtilities.BlockTypes.CSFC:
            case AppUtilities.BlockTypes.CDFC:
            case AppUtilities.BlockTypes.ExRestart:
            case AppUtilities.BlockTypes.ExStop:
            case AppUtilities.BlockTypes.CProgram:
            case AppUtilities.BlockTypes.ExAbort:
            case AppUtilities.BlockTypes.Call:
                _OpenDropDown = tsddObjectFP;
                break;
            }
            _DropDownCloseDelayTimer.Start();
        }

        /// <summary>
        /// Opens the object browser so the user can pick a chart. The type of the chosen chart sets
        /// the block type stored in the button's Tag: SFC gives CSFC, DFC gives CDFC, and
        /// ProgramConnect gives CProgram. If no chart is chosen, or its type is any other, nothing
        /// is inserted.
        /// </summary>
        private void tsbtnObjectBrowser_Click(object sender, EventArgs e)
        {
            ToolStripItem TSender = (ToolStripItem)sender;
            AppUtilities.BlockTypes bt = AppUtilities.BlockTypes.Undefined; 
            BusinessObjects.FlowChart objChart;
            using (DlgObjectBrowser dlg = new DlgObjectBrowser()) {
                dlg.Setup(_Project, this);
                dlg.ShowDialog();
                if (string.IsNullOrEmpty(dlg.ChartToOpen)) return;
                //as late as possible, determine from the underlying object
                objChart = _Project.FlowchartRefForName(dlg.ChartToOpen);
                Debug.Assert(objChart != null, "objChart != null");       //should be impossible, so no check
                switch (objChart.Type) {
                    case AppUtilities.ChartTypes.SFC: TSender.Tag = AppUtilities.BlockTypes.CSFC; break;
                    case AppUtilities.ChartTypes.DFC: TSender.Tag = AppUtilities.BlockTypes.CDFC; break;
                    case AppUtilities.ChartTypes.ProgramConnect: TSender.Tag = AppUtilities.BlockTypes.CProgram; break;
                    default: return;
                }
            }

            // Reaching this point means one of the three cases above set the Tag and objChart, so
            // both the block type and the chart go to the editor.
            bt = (AppUtilities.BlockTypes)((ToolStripItem)sender).Tag;
            _BlockToolBarMouseDown = false;

            //need to close the dropdown ourselves on select, in the "standing" mode
            if (_OpenDropDown != null) {
                _OpenDropDown.HideDropDown();
                _OpenDropDown = null;
            }
            _DropDownCloseDelayTimer.Stop();

            FrmFlowChartEditor frm = ActiveMdiChild as FrmFlowChartEditor;
            if (frm != null) {
                frm.BlockToolBar_Click(bt, objChart);
            }
        }
        #endregion

        /// <summary>
        /// The timer runs once for each start because it stops itself. It hides the recorded flyout
        /// and clears the press flag, so an abandoned press cannot start a drag later.
        /// </summary>
        private void tsddDelayedClose_TimerTick(object sender, EventArgs e)
        {
            Debug.WriteLine("tsdd DCTimerTick");
            _DropDownCloseDelayTimer.Stop();
            if (_OpenDropDown != null) {
                _OpenDropDown.HideDropDown();
                _OpenDropDown = null;
                _BlockToolBarMouseDown = false;
            }
        }

        #endregion
        #region Public Access Methods

        /// <summary>
        /// Sets the text of the general status pane.
        /// </summary>
        internal string Status {
            set { StatusBar.Items["General"].Text = value; }
        }

        /// <summary>
        /// Every assignment, even an empty string, also refreshes both block counts from _Project.
        /// The setter reads _Project, so a project must be loaded.
        /// </summary>
        internal string Cell {
            set {
                StatusBar.Items["CurrentCell"].Text = value;
                StatusBar.Items["BlockCount"].Text = _Project.BlockCount.ToString();
                StatusBar.Items["BlockCount2"].Text = _Project.BlockCount2.ToString();
            }
        }

        internal bool ShuttingDown {
            get { return _ShuttingDown; }
        }

        internal CloseOptions CloseOption {
            get { return _CloseOption; }
        }

        /// <summary>
        /// Shows the caps-lock text while the key is on and clears it when the key is off. NumLock
        /// below works the same way.
        /// </summary>
        internal bool CapsLock {
            set {
                if (value) StatusBar.Items["CapsLockStatus"].Text = Nano_Resources.Status_CapsLock;
                else StatusBar.Items["CapsLockStatus"].Text = string.Empty;
            }
        }

        internal BusinessObjects.Project Project {
            get { return _Project; }
        }

        internal bool NumLock {
            set {
                if (value) StatusBar.Items["NumLockStatus"].Text = Nano_Resources.Status_NumLock;
                else StatusBar.Items["NumLockStatus"].Text = string.Empty;
            }
        }

        /// <summary>
        /// Passes layout, save and rename notices on to every open flow chart session.
        /// </summary>
        internal void FlowChartForceTextLayout() {
            _FlowChartSessions.ForEach(FlowChartLayout);
        }

        internal void FlowChartForceSave() {
            _FlowChartSessions.ForEach(FlowChartSave);
        }

        internal void FlowChartRenamed() {
            foreach (FrmFlowChartEditor frmFlowChart in _FlowChartSessions) frmFlowChart.FlowChartRenamed();
        }

        /// <summary>
        /// Closes the session showing the deleted chart without saving, and stops at the first
        /// match, so at most one session is closed.
        /// </summary>
        internal void FlowChartDeleted(BusinessObjects.FlowChart DeadFlowChart) {
            foreach (FrmFlowChartEditor frmFlowChart in _FlowChartSessions) {
                if (frmFlowChart.FlowChart == DeadFlowChart) {
                    frmFlowChart.CloseOption = CloseOptions.CloseNoSave;
                    frmFlowChart.Close();
                    return;
                }
            }
        }

        #endregion
    }
}
