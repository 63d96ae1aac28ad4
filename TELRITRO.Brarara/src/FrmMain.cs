namespace TELRITRO.Brarara
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using global::AppUtilities;
    using global::BusinessObjects;

    public sealed partial class FrmMain : Form
    {
        #region Main Event Handlers

        /// <summary>
        /// Set by the project save handler when its last run wrote the project without errors
        /// </summary>
        private bool _ProjectSaveSucceeded;

        /// <summary>
        /// Upload the project from the controller (or a log file) into memory
        /// </summary>
        /// <returns>true if the project is loaded into memory, else false</returns>
        private bool UploadProject()
        {
            // Rebuild a fresh NewMode project first so the uploaded content is uncompiled into a
            // clean object with the current user as creator and editor.
            _Project = new Project(Modes.NewMode);
            _Project.New();
            _Project.CreatedBy = App.UserName;
            _Project.EditedBy = App.UserName;

            // Reset the project's prefs to the app defaults
            _Project.Preferences = App.Preferences[pt.User].PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);

            // Set the project's current prefs
            if (App.Preferences[pt.Current] != null)
            {
                // Drop the previous project's current preferences before building a new set, so
                // nothing from a prior project carries over.
                App.Preferences[pt.Current] = null;
            }

            // The current preferences are rebuilt from the app defaults just copied into the
            // project, so uploaded projects start from user defaults.
            App.Preferences[pt.Current] = new Preferences(App.Preferences, pt.Current.ToString());
            App.Preferences[pt.Current].Load(_Project.Preferences);

            // An uploaded project has no description, so start it empty rather than with whatever
            // New() put there.
            _Project.Description = string.Empty;

            // Here we need to upload the project and get it into memory

            CompileBuffer cb = new CompileBuffer(4000);
            // Clear communication errors left by an earlier session so the message boxes below
            // report only this upload.
            _Project.ControllerCom.Errors.ResetErrors();
            if (_UploadFromFile)
            {        
               // When started with a log file on the command line, the controller is never
               // contacted and the buffer is filled from the file instead.
               cb.ReadFromLogFile(_CmdLineFile);
            }
            else
            {
                // Connect with the controller, on the port the connection settings keep
                App.Preferences[pt.User].Prefix = "User.Communications";
                if (!_Project.ControllerCom.Connect(App.Preferences[pt.User].Item("Primary"),_Project.Configuration.ConnectionMethod))
                {
                    // On any failure path the half-built project is disposed and the field nulled,
                    // so callers can test _Project for null to detect failure.
                    MessageBox.Show(Nano_Resources.Controller_Connect_ConnectError + Environment.NewLine + App.ErrorListToMsgBox(_Project.ControllerCom.Errors), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    _Project.Dispose();
                    _Project = null;
                    return false;
                }

                // Upload the project
                if (!_Project.ControllerCom.UploadProject(cb))
                {
                    // The upload failed after connecting, so the same dispose-and-null cleanup
                    // applies and false is returned.
                    MessageBox.Show(App.ErrorListToMsgBox(_Project.ControllerCom.Errors), Nano_Resources.MsgBox_ControllerCommError, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    _Project.Dispose();
                    _Project = null;
                    return false;
                }

                // Disconnect after the upload
                _Project.ControllerCom.Disconnect();

                // Optionally keep a binary copy of what came off the controller; this only happens
                // for a live upload, never for a log-file upload.
                if (App.Config_CompileLogsEnabled)
                {
                    // The log is written into the preferences folder under a fixed name, so each
                    // upload overwrites the previous one.
                    cb.WriteToLogFile(App.PreferencesPath + "\\Project.Upload.Bin");
                }                            
            }
                        
            // Un-Compile to get the uploaded project into memory
            _Project.ErrorList.ResetErrors();
            // Uncompiling turns the raw buffer into charts and data in memory; a failure here
            // means the buffer did not describe a valid project.
            if (!_Project.UnCompile(cb, true))
            {
                // Only the first four errors are listed, which keeps the message box readable for
                // a badly corrupted buffer.
                MessageBox.Show(Nano_Resources.Upload_Open_CorruptProject + Environment.NewLine + App.ErrorListToMsgBox(_Project.ErrorList, 4), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _Project.Dispose();
                _Project = null;
                return false;
            }
            else
            {
                // Success is reported before the chart list opens, so the user sees the result
                // before the view changes.
                MessageBox.Show(Nano_Resources.Controller_UploadComplete, Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // Show the chart list rather than one chart, because an uploaded project has no
                // remembered last chart to open.
                mnuViewFlowCharts_Click(this, new EventArgs());
                this.Text = string.Format(Nano_Resources.Main_Title, _Project.Name);
                return true;
            }
        } 

        /// <summary>
        /// Pop up the file menu
        /// </summary>
        /// <param name="sender">menu item</param>
        /// <param name="e">standard event arguments</param>
        private void mnuFile_DropDownOpening(object sender, EventArgs e)
        {
            // Set the context sensitive menus
            for (int i = 0; i < mnuFile.DropDownItems.Count; i++)
            {
                // Separators and other non-menu items share this collection and have no enable
                // state worth changing, so they are skipped.
                if (mnuFile.DropDownItems[i] is ToolStripMenuItem)
                {
                    switch (mnuFile.DropDownItems[i].Name)
                    {
                        // While online these items could change or replace the project under the
                        // live connection, so they are disabled.
                        case "mnuFileNew":
                        case "mnuFileOpen":
                        case "mnuFileSave":
                        case "mnuFileSaveAs":
                        case "mnuFileNewFlowChart":
                        case "mnuFileSaveFlowChart":
                        case "mnuFileConnectionSettings":
                        case "mnuFilePreferences":
                        case "mnuFileMRU":
                            mnuFile.DropDownItems[i].Enabled = !App.OnLine;
                            break;
                        case "mnuFileOpenFlowChart":
                            // Opening a chart only makes sense when the project has at least one
                            // flowchart.
                            mnuFile.DropDownItems[i].Enabled = _Project.FlowCharts.Count > 0;
                            break;
                        default:
                            break;
                    }
                }
            }

            // The recent-files list is rebuilt only offline, because while online its items are
            // disabled anyway.
            if (!App.OnLine)
            {
                // Clear first so the shared menu items are not added twice on each opening of the
                // menu.
                mnuFileMRU.DropDownItems.Clear();
                mnuFileMRU.Enabled = _ProjectMRU.Count > 0;
                foreach (ToolStripMenuItem mi in _ProjectMRU)
                {
                    mnuFileMRU.DropDownItems.Add(mi);
                }
            }
        }

        /// <summary>
        /// Create the default program on the user's choice...
        /// </summary>
        /// <param name="sender">menu item</param>
        /// <param name="e">standard event arguments</param>
        private void mnuFileNew_Click(object sender, EventArgs e)
        {
            // Process checks for unsaved changes...
            if ((this._Project != null && this._Project.ChangesMade == ChangeTypes.Code) || (_MessageEditor != null && _MessageEditor.HasPendingChange))
            {
                // Yes saves everything and goes on, No discards changes and goes on, Cancel or
                // closing the box leaves the current project untouched.
                switch (MessageBox.Show(Nano_Resources.Project_ChangesMadeOnNew, Nano_Resources.MsgBox_ChangesMade, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
                {
                    case DialogResult.Yes:
                        // Marks that everything is being saved, so the editors being saved below
                        // do not ask again.
                        _CloseOption = CloseOptions.SaveAll;
                        if (_MessageEditor != null && _MessageEditor.HasPendingChange)
                            _MessageEditor.SaveOpenMessage();

                        // Each open chart editor writes its changes into the project before the
                        // project itself is saved.
                        _FlowChartSessions.ForEach(delegate(FrmFlowChartEditor form) { FlowChartSave(form); });

                        // Projects that have never been saved to a file have no file name yet, so
                        // they go through Save, which asks for one.
                        if (_Project.Mode == Modes.UploadMode || _Project.Mode == Modes.NewMode)
                        {
                            mnuFileSave_Click(null, null);
                            if (!_ProjectSaveSucceeded) return;
                        }
                        else
                        {
                            _Project.Save();
                            if (_Project.Errors)
                            {
                                MessageBox.Show(App.ErrorListToMsgBox(_Project.ErrorList), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // If the save failed, stop here so the unsaved project is not
                                // thrown away.
                                return;
                            }
                        }
                        break;
                    case DialogResult.No:
                        break;
                    case DialogResult.Cancel:
                    default:
                        return;
                }
            }

            // Tear down every editor that holds project state before disposing the project, so
            // none is left pointing at a disposed object.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            mnuFileOpenFlowChart.DropDownItems.Clear();
            TerminateAllLogicEditorSessions();

            if (this._DataItemEditor != null)
            {
                _DataItemEditor.Close();
                _DataItemEditor = null;
            }

            if (this._MessageEditor != null)
            {
                // The message editor is closed without saving because its changes were already
                // saved or deliberately discarded above.
                this._MessageEditor.CloseOption = CloseOptions.CloseNoSave;
                this._MessageEditor.Close();
                this._MessageEditor = null;
            }

            if (this._ProjectInformation != null)
            {
                this._ProjectInformation.Close();
            }

            if (_Project != null)
            {
                _Project.Dispose();
                _Project = null;
            }

            // CreateNewProject leaves _Project null when the user cancels the setup dialog or
            // creation fails.
            CreateNewProject();     // If the user cancels, it will be null

            // Error or cancel, go to start up screen
            if (this._Project == null)
            {
                // With no project in memory the app falls back to its start-up screen.
                FrmMain_Startup();
            }
        }

        /// <summary>
        /// Create a new Project in Memory
        /// </summary>
        private void CreateNewProject()
        {
            // Create a new project in memory
            _Project = new Project(Modes.NewMode);
            // New() reports problems through ErrorList rather than by throwing, so the list is
            // checked straight after.
            _Project.New();

            if (_Project.ErrorList.HasErrors)
            {
                MessageBox.Show(App.ErrorListToMsgBox(_Project.ErrorList), Nano_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _Project.Dispose();
                _Project = null;
            }
            else
            {

                // Creator and editor start as the current user, the same as for an uploaded
                // project.
                _Project.CreatedBy = App.UserName;
                _Project.EditedBy = App.UserName;

                // Reset the project's prefs to the app defaults
                _Project.Preferences = App.Preferences[pt.User].PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);

                // Set the project's current prefs
                if (App.Preferences[pt.Current] != null)
                    App.Preferences[pt.Current] = null;

                // Current preferences are rebuilt from the app defaults, as in UploadProject.
                App.Preferences[pt.Current] = new Preferences(App.Preferences, pt.Current.ToString());
                App.Preferences[pt.Current].Load(_Project.Preferences);

                // A new project starts with an empty description.
                _Project.Description = string.Empty;

                // Modal load of the Config dialog
                using (DlgConfig dlg = new DlgConfig())
                {
                    // The user must confirm the project configuration; cancelling drops the
                    // project entirely and leaves _Project null.
                    dlg.Setup(this, _Project);
                    dlg.ShowDialog();
                    if (dlg.Result == DialogResult.Cancel)
                    {
                        _Project.Dispose();
                        _Project = null;
                        return;
                    }
                }

                // Create the main logic flowchart
                ChartNew(ChartTypes.FlowChart);

                // The title shows the project name here because a new project has no file path
                // yet.
                this.Text = string.Format(Nano_Resources.Main_Title, _Project.Name);
                // Refresh the toolbar's controller display for the configuration just chosen.
                FrmMain_SetControllerOnToolStrip();
            }
        }

        /// <summary>
        /// Open up an existing project
        /// </summary>
        /// <param name="sender">menu item</param>
        /// <param name="e">standard event arguments</param>
        private void mnuFileOpen_Click(object sender, EventArgs e)
        {
            // The same unsaved-changes prompt as for a new project: Yes saves, No discards, Cancel
            // aborts the open.
            if ((this._Project != null && this._Project.ChangesMade == ChangeTypes.Code) || (_MessageEditor != null && _MessageEditor.HasPendingChange))
            {
                // Yes saves everything first, and a failed save aborts the open so no work is
                // lost.
                switch (MessageBox.Show(Nano_Resources.Project_ChangesMadeOnOpen, Nano_Resources.MsgBox_ChangesMade, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
                {
                    case DialogResult.Yes:
                        _CloseOption = CloseOptions.SaveAll;
                        if (_MessageEditor != null && _MessageEditor.HasPendingChange)
                            _MessageEditor.SaveOpenMessage();

                        _FlowChartSessions.ForEach(delegate(FrmFlowChartEditor form) { FlowChartSave(form); });

                        if (_Project.Mode == Modes.UploadMode || _Project.Mode == Modes.NewMode)
                        {
                            mnuFileSave_Click(null, null);
                            if (!_ProjectSaveSucceeded) return;
                        }
                        else
                        {
                            _Project.Save();
                            if (_Project.Errors)
                            {
                                MessageBox.Show(App.ErrorListToMsgBox(_Project.ErrorList), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        break;
                    case DialogResult.No:
                        break;
                    case DialogResult.Cancel:
                    default:
                        return;
                }
            }
            // Stays empty when the dialog is cancelled, and the open ends quietly.
            string projectFile = string.Empty;

            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                // The user preferences store is shared, so its prefix is set before each read of
                // user keys.
                App.Preferences[pt.User].Prefix = "User";
                ofd.InitialDirectory = App.Preferences[pt.User].Item("LastDirectory");
                // "None" is what the preferences hold when no directory has been remembered yet;
                // the dialog then starts at the drive root.
                if (ofd.InitialDirectory.Equals("None")) ofd.InitialDirectory = "C:\\";
                ofd.Title = Nano_Resources.Project_OpenDialogTitle;
                ofd.Filter = App.OpenSaveDialogFileFilter;
                ofd.DefaultExt = App.ProjectFileExtention;
                ofd.FilterIndex = 0;
                ofd.Multiselect = false;
                ofd.AddExtension = true;
                ofd.ShowHelp = false;
                ofd.ShowDialog();
                projectFile = ofd.FileName;
            }

            // A cancelled dialog returns an empty file name, so nothing is closed or opened.
            if (projectFile == string.Empty) return;

            // If opening fails the old project is already gone, so the start-up screen is shown.
            if (!OpenProject(projectFile))   // If it didn't end up too well...
            {
                FrmMain_Startup();
            }
        }

        /// <summary>
        /// Do the work to open a project by file name
        /// </summary>
        /// <param name="projectFile">full path of the project file</param>
        /// <returns>true if project is made on memory, else false</returns>
        private bool OpenProject(string projectFile)
        {
            // Leave monitor mode, because its data belongs to the project being replaced.
            App.MonitorMode = false;

            string file = string.Empty;
            string path = string.Empty;

            // Get file name
            file = projectFile.Substring(0, projectFile.LastIndexOf("."));
            // Strip the directory so only the bare name is left.
            file = file.Substring(file.LastIndexOf("\\") + 1);

            // Get path
            path = projectFile.Substring(0, projectFile.LastIndexOf("\\") + 1);

            // Close all popups
            if (this._MonitorForm != null) this._MonitorForm.Close();
            // All popups tied to the old project are closed before it is disposed.
            if (this._ProjectInformation != null) this._ProjectInformation.Close();
            if (this._MessageEditor != null) this._MessageEditor.Close();
            if (this._DataItemEditor != null) this._DataItemEditor.Close();
            TerminateAllLogicEditorSessions();

            if (_Project != null)
            {
                _Project.Dispose();
                _Project = null;
            }

            // Create a new project object
            _Project = new Project(Modes.Existing);
            // The file name is rebuilt from path, name and the standard extension, so the project
            // is always loaded under that extension.
            _Project.FileName = path + file + "." + App.ProjectFileExtention;
            App.AppTrace.TraceEvent(TraceEventType.Information, 100, string.Format("Opening Project {0}", _Project.FileName));

            // Load the project file
            Cursor.Current = Cursors.WaitCursor;
            // Load reports failure through Errors and ErrorList rather than by throwing.
            _Project.Load();
            if (_Project.Errors)
            {
                MessageBox.Show(App.ErrorListToMsgBox(_Project.ErrorList), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Cursor.Current = Cursors.Default;
                _Project.Dispose();
                _Project = null;
                // On failure _Project is left null and false is returned, so the caller shows the
                // start-up screen.
                Status = "Load Error";
                return false;
            }
            else
            {
                // Update the MRU
                MRU_AddToTop(projectFile);

                // We need to check if there are any dataset rows that are not
                // associated with any flowcharts. This will happen if a user
                // deletes a datset row while the same dataset is open on
                // both the main flowchart and a data editor or message editor.
                string removedLocalDataItemsSTR = string.Empty;
                // Orphaned data rows are removed on every open; the user is told only when
                // something was actually removed.
                ErrorList removedLocalDataItems = new ErrorList();
                removedLocalDataItemsSTR = _Project.RemoveOrphanPoints(removedLocalDataItems);
                if (removedLocalDataItemsSTR != string.Empty)
                {
                    MessageBox.Show(removedLocalDataItemsSTR, "Dataset Orphans", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                App.TraceEventToAll(TraceEventType.Information, 1, string.Format("Project '{0}' opened.", _Project.FileName));

                // Save these settings to user prefs
                App.Preferences[pt.User].Prefix = "User";
                // Remember the directory and project name so the next open dialog and start-up can
                // offer them.
                App.Preferences[pt.User].UpdateDataElement("LastDirectory", path);
                App.Preferences[pt.User].UpdateDataElement("LastProject", file);
                App.Preferences[pt.User].Save();

                // Set the project's current prefs
                if (App.Preferences[pt.Current] != null)
                    App.Preferences[pt.Current] = null;

                App.Preferences[pt.Current] = new Preferences(App.Preferences, pt.Current.ToString());
                App.Preferences[pt.Current].Load(_Project.Preferences);
                // Loading the preferences must not count as a change, and neither should the
                // project load itself, so both change flags are reset last.
                App.Preferences[pt.Current].ChangesMade = false;
                _Project.ChangesMade = ChangeTypes.None;

                //Update the window title with the project path
                this.Text = string.Format(Nano_Resources.Main_Title, projectFile);

                FrmMain_SetControllerOnToolStrip();

                // Check if last flow chart exists and set it to it
                App.Preferences[pt.Current].Prefix = "Nano.Project";
                string lastFlowChart = string.Empty;
                lastFlowChart = App.Preferences[pt.Current].ItemEx("LastFlowChart", "None");
                // Reopen the last chart only if it still exists in the project; otherwise show the
                // chart list.
                if (lastFlowChart != "None" && FlowChartExists(lastFlowChart))
                    FlowChartOpen(lastFlowChart);
                else
                    mnuViewFlowCharts_Click(this, new EventArgs());

                Cursor.Current = Cursors.Default;
                Status = "Ready!";
                return true;
            }
        }

        /// <summary>
        /// Save an existing project
        /// </summary>
        /// <param name="sender">menu item</param>
        /// <param name="e">standard event arguments</param>
        private void mnuFileSave_Click(object sender, EventArgs e)
        {
            _ProjectSaveSucceeded = false;
            // Try to save the active data editor cell first
            // if its actually active...
            if (_DataItemEditor != null)
            {
                // A cell still being edited is committed first; if it holds an invalid value the
                // whole save is abandoned.
                if (!_DataItemEditor.SaveCurrentEditCell())
                {
                    return;
                }
            }

            // Set the user prefix before the LastDirectory lookup below.
            App.Preferences[pt.User].Prefix = "User";
            // Check the project state first
            if (_Project.Mode == Modes.UploadMode || _Project.Mode == Modes.NewMode)
            {
                string projectFile = string.Empty;
                string path = string.Empty;
                string file = string.Empty;

                // It's a new project so request file name
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.InitialDirectory = App.Preferences[pt.User].Item("LastDirectory");
                    // The FileOk check refuses a name that is only the extension and keeps the
                    // dialog open.
                    sfd.FileOk += new System.ComponentModel.CancelEventHandler(this.sfd_FileOk);
                    if (sfd.InitialDirectory.Equals("None")) sfd.InitialDirectory = "C:\\";
                    // Suggest the project's own name with the standard extension.
                    sfd.FileName = _Project.Name + "." + App.ProjectFileExtention;
                    sfd.Filter = App.OpenSaveDialogFileFilter;
                    sfd.DefaultExt = App.ProjectFileExtention;
                    sfd.Title = Nano_Resources.Project_SaveDialogTitle;
                    sfd.FilterIndex = 0;
                    sfd.AddExtension = true;
                    sfd.ShowHelp = false;
                    if (sfd.ShowDialog() == DialogResult.OK) projectFile = sfd.FileName;
                }

                // Cancelled dialog: nothing is saved.
                if (projectFile == string.Empty) return;

                // Get file name
                file = projectFile.Substring(0, projectFile.LastIndexOf("."));
                file = file.Substring(file.LastIndexOf("\\") + 1);

                // Get path
                path = projectFile.Substring(0, projectFile.LastIndexOf("\\") + 1);

                // The stored file name always ends with the standard extension, whatever the user
                // typed.
                _Project.FileName = path + file + "." + App.ProjectFileExtention;
                App.Preferences[pt.User].UpdateDataElement("LastDirectory", path);

                // Save these settings to user prefs
                App.Preferences[pt.User].Prefix = "User";
                App.Preferences[pt.User].UpdateDataElement("LastDirectory", path);
                App.Preferences[pt.User].UpdateDataElement("LastProject", file);
                App.Preferences[pt.User].Save();

                // Only a first-time save adds to the recent list; plain saves of a known file
                // leave it unchanged.
                MRU_AddToTop(projectFile);
            }

            // Save any open flow charts
            _FlowChartSessions.ForEach(delegate(FrmFlowChartEditor form) { FlowChartSave(form); });

            // Save any open messages
            if (_MessageEditor != null) _MessageEditor.SaveOpenMessage();

            // Save the current master preferences as project default
            _Project.Preferences = App.Preferences[pt.Current].PreferencesContent();

            // Save the project
            Cursor.Current = Cursors.WaitCursor;
            // Errors are shown but the status still reads complete; Errors is the only signal of
            // failure here.
            _Project.Save();
            if (_Project.Errors)
            {
                MessageBox.Show(App.ErrorListToMsgBox(_Project.ErrorList), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                _ProjectSaveSucceeded = true;
            }
            // Update the just in case...
            App.Preferences[pt.User].Save();

            StatusBar.Items["General"].Text = Nano_Resources.Status_SaveComplete;
            this.Text = string.Format(Nano_Resources.Main_Title, _Project.FileName);
            Cursor.Current = Cursors.Default;
        }        

        /// <summary>
        /// Close the file
        /// </summary>
        /// <param name="sender">menu item</param>
        /// <param name="e">standard event arguments</param>
        private void mnuFileClose_Click(object sender, EventArgs e)
        {
            // Exit monitor mode if applicable
            if (App.MonitorMode)
                StopDebugging(false);

            // Disconnect from the controller if connected
            if (App.OnLine)
                DisconnectFromNanoLC("FrmMain.FrmMain_FormClosing");

            // The monitor window depends on the connection just closed.
            if (this._MonitorForm != null) this._MonitorForm.Close();

            // Process checks for unsaved changes...
            if ((this._Project != null && this._Project.ChangesMade == ChangeTypes.Code) || (_MessageEditor != null && _MessageEditor.HasPendingChange))
            {
                // Yes saves everything, No discards, Cancel keeps the project open; a failed save
                // also keeps it open.
                switch (MessageBox.Show(Nano_Resources.Project_ChangesMadeOnNew, Nano_Resources.MsgBox_ChangesMade, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
                {
                    case DialogResult.Yes:
                        _CloseOption = CloseOptions.SaveAll;
                        if (_MessageEditor != null && _MessageEditor.HasPendingChange)
                        {
                            _MessageEditor.SaveOpenMessage();
                        }
                        _FlowChartSessions.ForEach(delegate(FrmFlowChartEditor form) { FlowChartSave(form); });
                        if (_Project.Mode == Modes.UploadMode || _Project.Mode == Modes.NewMode)
                        {
                            mnuFileSave_Click(null, null);
                            if (!_ProjectSaveSucceeded) return;
                        }
                        else
                        {
                            _Project.Save();
                            if (_Project.Errors)
                            {
                                MessageBox.Show(App.ErrorListToMsgBox(_Project.ErrorList), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        break;
                    case DialogResult.No:
                        break;
                    case DialogResult.Cancel:
                    default:
                        return;
                }
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Teardown order matches creating a new project: editors first, then the project
            // itself.
            mnuFileOpenFlowChart.DropDownItems.Clear();
            TerminateAllLogicEditorSessions();

            if (this._DataItemEditor != null)
            {
                _DataItemEditor.Close();
                _DataItemEditor = null;
            }

            if (this._MessageEditor != null)
            {
                this._MessageEditor.CloseOption = CloseOptions.CloseNoSave;
                this._MessageEditor.Close();
                this._MessageEditor = null;
            }

            if (this._ProjectInformation != null) this._ProjectInformation.Close();

            if (_Project != null)
            {
                _Project.Dispose();
                _Project = null;
            }

            // With the project closed, only the start-up screen remains.
            FrmMain_Startup();
        }

        /// <summary>
        /// File save dialog callback
        /// </summary>
        /// <param name="sender">FileOK event</param>
        /// <param name="e">standard event arguments</param>
        private void sfd_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string selectedFile = ((SaveFileDialog)sender).FileName;
            // The pattern is a backslash or slash, any one character, then the extension at the
            // end, so a path like "C:\dir\.ext" or "/dir/.ext" with no real name is refused.
            if (Regex.IsMatch(selectedFile, "[\\\\/]." + App.ProjectFileExtention + "$", RegexOptions.IgnoreCase))
            {
                // Cancelling the FileOk event keeps the save dialog open for another name.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Ask for a file name and save the project
        /// </summary>
        /// <param name="sender">menu item</param>
        /// <param name="e">standard event arguments</param>
        private void mnuFileSaveAs_Click(object sender, EventArgs e)
        {
            // Try to save the active data editor cell first
            if (_DataItemEditor != null)
            {
                // A cell with an invalid pending value stops Save As before anything is changed.
                if (!_DataItemEditor.SaveCurrentEditCell())
                {
                    return;
                }
            }

            App.Preferences[pt.User].Prefix = "User";
            string projectFile = string.Empty;
            string path = string.Empty;
            string file = string.Empty;

            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.FileOk += new System.ComponentModel.CancelEventHandler(this.sfd_FileOk);
                sfd.InitialDirectory = App.Preferences[pt.User].Item("LastDirectory");
                if (sfd.InitialDirectory.Equals("None")) sfd.InitialDirectory = "C:\\";
                sfd.Filter = App.OpenSaveDialogFileFilter;
                sfd.DefaultExt = App.ProjectFileExtention;
                sfd.Title = Nano_Resources.Project_SaveAsDialogTitle;
                sfd.FilterIndex = 0;
                sfd.AddExtension = true;
                sfd.ShowHelp = false;
                sfd.ShowDialog();
                // Stays empty when the dialog is cancelled.
                projectFile = sfd.FileName;
            }

            // Cancel scenario
            if (projectFile == string.Empty) return;

            // Get file name
            file = projectFile.Substring(0, projectFile.LastIndexOf("."));
            file = file.Substring(file.LastIndexOf("\\") + 1);

            // Get path
            path = projectFile.Substring(0, projectFile.LastIndexOf("\\") + 1);

            // Save to user prefs
            _Project.FileName = path + file + "." + App.ProjectFileExtention;
            App.Preferences[pt.User].UpdateDataElement("LastDirectory", path);
            // Setting NewMode makes later close, new and open prompts go through Save again
            // instead of writing straight to the file.
            _Project.Mode = Modes.NewMode;

            // Save any open flow charts
            _FlowChartSessions.ForEach(delegate(FrmFlowChartEditor form) { FlowChartSave(form); });

            // Save the current master preferences as project default
            _Project.Preferences = App.Preferences[pt.Current].PreferencesContent();

            // Save the project
            Cursor.Current = Cursors.WaitCursor;
            // The title, recent list and last project are updated only after a successful write.
            _Project.Save();
            if (_Project.Errors)
            {
                MessageBox.Show(App.ErrorListToMsgBox(_Project.ErrorList), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // Save these settings to user prefs
                App.Preferences[pt.User].Prefix = "User";
                App.Preferences[pt.User].UpdateDataElement("LastDirectory", path);
                App.Preferences[pt.User].UpdateDataElement("LastProject", file);
                App.Preferences[pt.User].Save();

                MRU_AddToTop(projectFile);

                // Update the window title with the new file name
                StatusBar.Items["General"].Text = Nano_Resources.Status_SaveComplete;
                this.Text = string.Format(Nano_Resources.Main_Title, projectFile);
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Add and open a new flowchart on user's choice
        /// </summary>
        /// <param name="sender">Menu Item</param>
        /// <param name="e">standard event arguments</param>
        private void mnuFileNewChart_Click(object sender, EventArgs e)
        {            
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            // The menu item's Tag must hold the exact name of a ChartTypes member; Enum.Parse
            // throws on anything else.
            string tag = (string)mi.Tag;
            ChartTypes type = (ChartTypes)Enum.Parse(typeof(ChartTypes), tag);
            ChartNew(type);           
        }

        /// <summary>
        /// Create a new flowchart
        /// </summary>
        /// <param name="chartType">FlowChart.ControlTypes</param>
        private void ChartNew(AppUtilities.ChartTypes chartType)
        {
            FrmFlowChartEditor activeFlowChart = this.ActiveMdiChild as FrmFlowChartEditor;
            if (activeFlowChart != null)
            {
                // Reset the active editor's draw mode so a half-finished drawing action does not
                // carry over when a new chart window takes focus.
                activeFlowChart.ResetDrawMode();
            }

            // Only logic charts count toward the product's chart limit; object charts are not
            // limited here.
            if (FlowChart.IsLogicType(chartType) && _Project.FlowChartCount >= App.Product.MaxNumberFlowcharts)
            {
                MessageBox.Show(string.Format(Nano_Resources.Error_FlowChartCountExceeded, App.Product.MaxNumberFlowcharts), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                string flowchartName = this.GetDefaultChartName(chartType);

                // Add the chart to the project first, so the editor below is bound to a chart that
                // already belongs to it.
                FlowChart fc = _Project.AddFlowChart(flowchartName, chartType, false);

                _FlowChartSessions.Add(new FrmFlowChartEditor(this));
                // The editor just added is always the last in the session list.
                FrmFlowChartEditor frm = _FlowChartSessions[_FlowChartSessions.Count - 1];
                frm.WindowState = this.InitialState;
                frm.MdiParent = this;
                // Project and chart must be assigned before Show and New, which work on them.
                frm.Project = this._Project;
                frm.FlowChart = fc;
                frm.Show();
                frm.New();
            }
        }

        /// <summary>
        /// Get a name for the default flow chart or action/test object chart.
        /// </summary>
        /// <param name="chartType">The type of flow chart that the name is being made for.</param>
        /// <returns>A name for the new flow chart that is safe to use.</returns>
        internal string GetDefaultChartName(ChartTypes chartType)
        {
            // With no seed, the name is built from the resource default name for the chart type.
            return GetDefaultChartName(chartType, null);
        }

        /// <summary>
        /// Get a name for the default flow chart or action/test object chart.
        /// </summary>
        /// <param name="chartType">The type of flow chart that the name
        /// is being made for.</param>
        /// <param name="nameSeed">Optional seed for the default name.  For
        /// example, when duplicating a flow chart, the caller may want the
        /// new flow chart to be named after the original one.  The caller
        /// could pass the name of the original flow chart to this parameter.
        /// If this parameter is a blank string or null, it will be ignored.
        /// </param>
        /// <returns>A name for the new flow chart that is safe to use.</returns>
        internal string GetDefaultChartName(ChartTypes chartType, string nameSeed)
        {
            string baseName = string.Empty;
            System.Collections.Generic.List<FlowChart> chartCollection = null;
            // Flowcharts and ladder charts share one collection for name uniqueness; the object
            // chart types share the other.
            switch (chartType)
            {
                case ChartTypes.FlowChart:
                    baseName = Nano_Resources.NewFlowChart_DefaultName;
                    chartCollection = _Project.FlowCharts;
                    break;

                case ChartTypes.Ladder:
                    baseName = Nano_Resources.NewLadderChart_DefaultName;
                    chartCollection = _Project.FlowCharts;
                    break;

                case ChartTypes.ActionObject:
                    baseName = Nano_Resources.NewActionObject_DefaultName;
                    chartCollection = _Project.ObjectCharts;
                    break;

                case ChartTypes.TestObject:
                    baseName = Nano_Resources.NewTestObject_DefaultName;
                    chartCollection = _Project.ObjectCharts;
                    break;

                case ChartTypes.TaskObject:
                    baseName = Nano_Resources.NewTaskObject_DefaultName;
                    chartCollection = _Project.ObjectCharts;
                    break;
            }

            // An unlisted chart type would leave no collection to check names against.
            Debug.Assert(chartCollection != null, "chartCollection != null");

            if (!string.IsNullOrEmpty(nameSeed))
            {
                // A non-empty seed replaces the default name; null or "" keeps the default.
                baseName = nameSeed;
            }

            // Example: existing "Chart3" and "Chart7" with base "Chart" give suffix 8.
            long suffix = this.GetNextChartNameSuffix(baseName, chartCollection);
            string name = suffix.ToString();
            string newName = null;
            // The number must fit within the name length limit, otherwise the search below is
            // used.
            if (name.Length <= App.Max_FlowchartNameLength)
            {
                int trimLength = baseName.Length;
                if ((baseName.Length + name.Length) > App.Max_FlowchartNameLength)
                {
                    // Trim the base so base plus number fits; with a limit of 10, base "FlowChart"
                    // and suffix "13" give "FlowChar13".
                    trimLength = App.Max_FlowchartNameLength - name.Length;
                }

                newName = baseName.Substring(0, trimLength) + name;
            }
            else
            {
                // This next bit of code trying to create a chart name is just to cover a
                // special case.  Most of the time, this code shouldn't execute because the
                // previous code will find a unique name with less effort.  The problem arises
                // when an end user creates charts and deletes them until the name suffix is
                // a large number, longer than the max allowed.  In this case, the previous
                // code can not create a valid chart name because it doesn't take the time to
                // search for valid suffixes that could be used.  For example, say that
                // between 8 and max charts have been created and deleted.  The name suffix
                // would be long enough that a suffix of sufficient length to produce a
                // unique name could not be produced.  However, if this code starts with
                // a search for the first available suffix, it will most likely produce
                // the next viable name pretty quickly (at the expense of execution time).
                for (int i = 1; i <= App.Product.MaxNumberFlowcharts && newName == null; i++)
                {
                    // Try the smallest numbers first, up to the chart limit, and keep the first
                    // name not yet used.
                    name = i.ToString();

                    int trimLength = baseName.Length;
                    if ((baseName.Length + name.Length) > App.Max_FlowchartNameLength)
                    {
                        trimLength = App.Max_FlowchartNameLength - name.Length;
                    }

                    string testName = baseName.Substring(0, trimLength) + name;
                    bool isTestNameAcceptable = true;
                    foreach (FlowChart fc in chartCollection)
                    {
                        // Names are compared ignoring case, the same as when suffixes are
                        // collected.
                        if (fc.Name.Equals(testName, StringComparison.OrdinalIgnoreCase))
                        {
                            isTestNameAcceptable = false;
                            break;
                        }
                    }

                    if (isTestNameAcceptable)
                    {
                        newName = testName;
                        break;
                    }
                }
            }

            // A null name here means every candidate up to the chart limit was taken.
            Debug.Assert(newName != null);
            return newName;
        }

        /// <summary>
        /// Get the next numerical suffix from the names of the flow charts in
        /// the specified chart collection.
        /// </summary>
        /// <param name="defaultName">Default name for chart being added.</param>
        /// <param name="chartCollection">Collection of charts to search through.</param>
        /// <returns>
        /// Numerical suffix that should be appended to the given default name.
        /// </returns>
        private long GetNextChartNameSuffix(string defaultName, System.Collections.Generic.List<FlowChart> chartCollection)
        {
            // The result starts at 0, so an empty collection or one with no matching names gives
            // suffix 1.
            long result = 0;
            foreach (FlowChart fc in chartCollection)
            {
                // First, get the numeric part, if any, from the end of the existing chart.
                string existingNameSuffix = null;
                // Walk back from the last character, collecting the trailing run of digits;
                // "Chart12" yields "12".
                for (int i = fc.Name.Length - 1; i >= 0; i--)
                {
                    string numCandidate = fc.Name[i].ToString();
                    int test = 0;
                    // Each single character is parsed on its own, so this is a per-digit test.
                    if (int.TryParse(numCandidate, out test))
                    {
                        existingNameSuffix = numCandidate + existingNameSuffix;
                    }
                    else
                    {
                        break;
                    }
                }

                if (existingNameSuffix == null)
                {
                    // If the existing chart has no numeric suffix, the suffix is 0.
                    // That happens to be the result variable's default, so just skip
                    // this chart and continue with the next one.
                    continue;
                }

                // Next, get the alpha part, if any, from the start of the existing chart name,
                // and substring the prefix so that it is is the same length as the defaultName.
                string existingNamePrefix = fc.Name.Substring(0, fc.Name.Length - existingNameSuffix.Length);
                int trimLength = defaultName.Length;
                // The default name is trimmed the same way GetDefaultChartName trims it, so
                // trimmed names such as "FlowChar13" still match their base.
                if ((defaultName.Length + existingNameSuffix.Length) > App.Max_FlowchartNameLength)
                {
                    trimLength = App.Max_FlowchartNameLength - existingNameSuffix.Length;
                }

                string defaultNamePrefix = defaultName.Substring(0, trimLength);

                // Last compare the two prefixes, and if they are the same, record the
                // suffix and monitor it to create the largest value.
                if (existingNamePrefix.Equals(defaultNamePrefix, StringComparison.OrdinalIgnoreCase))
                {
                    long suffix = long.Parse(existingNameSuffix);
                    result = Math.Max(result, suffix);
                }
            }

            // One past the largest matching suffix, so a new name never repeats an existing one.
            return result + 1;
        }

        /// <summary>
        /// Edit project properties
        /// </summary>
        /// <param name="sender">menu item</param>
        /// <param name="e">standard event arguments</param>
        private void mnuFileProperties_Click(object sender, EventArgs e)
        {
            using (DlgProjectProperties dlg = new DlgProjectProperties())
            {
                dlg.Setup(_Project);
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Edit connection settings
        /// </summary>
        /// <param name="sender">menu item</param>
        /// <param name="e">standard event arguments</param>
        private void mnuFileConnectionSettings_Click(object sender, EventArgs e)
        {
            using (DlgConnectionSettings dlg = new DlgConnectionSettings())
            {
                dlg.Setup(this);
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Edit the prefs
        /// </summary>
        /// <param name="sender">menu item</param>
        /// <param name="e">standard event arguments</param>
        private void mnuFilePreferences_Click(object sender, EventArgs e)
        {
            using (DlgPreferences dlg = new DlgPreferences())
            {
                dlg.Owner = this;
                dlg.Setup(_Project, this);
                dlg.ShowDialog();
                // Preferences are pushed out to open windows only when the dialog was accepted.
                if (dlg.Result == DialogResult.OK)
                {
                    // Set the new preferences
                    SetPreferences();

                    // Flow chart windows
                    _FlowChartSessions.ForEach(FlowChartSetPreferences);

                    // Message editor
                    if (_MessageEditor != null)
                    {
                        // A new maximum size needs a resize before it shows in the message editor.
                        _MessageEditor.SetPreferences();

                        // Force a resize after the maximum size is changed.
                        _MessageEditor.FrmMessageEditor_Resize(this, new EventArgs());
                    }

                    // Data tables
                    if (_DataItemEditor != null)
                        _DataItemEditor.SetPreferences();

                    // Monitor screen
                    if (_MonitorForm != null)
                        _MonitorForm.SetPreferences();
                }
            }
        }

        /// <summary>
        /// Set preferences in a flowchart editor.
        /// </summary>
        /// <param name="dialogInstance">
        /// Flowchart editor that preferences should be set on.
        /// </param>
        private static void FlowChartSetPreferences(FrmFlowChartEditor dialogInstance)
        {
            dialogInstance.SetPreferences();
            // Repaint so new display preferences take effect at once.
            dialogInstance.Repaint();
        }
        #endregion Main Event Handlers

    }
}
