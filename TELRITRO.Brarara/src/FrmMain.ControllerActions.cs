/*
 * Carries out the main form's memory module and controller actions. The memory module handlers
 * download, upload and clear a project through Project.MemoryModuleDevice. The controller helpers
 * connect, unlock, stop, download and check permissives through Project.ControllerCom. Each memory
 * module handler sets the user preference prefix to "User.Communications", reads the "Memory"
 * item, connects with ConnectMethod.MemoryOnly and backs out if a NanoLC answers instead. Upload
 * first saves and closes open flowchart editors, builds a separate offline Project from the
 * uploaded buffer, and puts it in _Project only if UnCompile succeeds. The controller helpers
 * report through bool or DialogResult values, and several call DisconnectFromNanoLC when an
 * exchange fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
    public sealed partial class FrmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Compiles the whole project and writes the resulting compile buffer to a memory module.
        /// Each step that fails shows a warning and returns at once, so later steps run only after
        /// every earlier one has succeeded.
        /// </summary>
        private void mnuMemoryModuleDownload_Click(System.Object sender, System.EventArgs e)
        {
            // The prefix is set immediately before the Item("Memory") lookup below; the upload and
            // clear handlers repeat the same prefix and key before they connect.
            App.Preferences[pt.User].Prefix = "User.Communications";
            // Validate the connection string
            if (!Project.MemoryModuleDevice.Connect(App.Preferences[pt.User].Item("Memory"), ConnectMethod.MemoryOnly))
            {
                MessageBox.Show(Nano_Resources.nanoMM_Connect_ConnectError, Nano_Resources.MsgBox_nanoMM, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // A connection that succeeds can still be to a NanoLC controller rather than a memory
            // module; in that case the link is closed before the warning and nothing is compiled.
            if (Project.MemoryModuleDevice.ConnectedDevice == DeviceType.NanoLC)
            {
                // Disconnect the memory module
                Project.MemoryModuleDevice.Disconnect();
                MessageBox.Show(App.RichTextFormat(Nano_Resources.nanoMM_Connect_nanoLC), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Clear the compile buffer and error log
            Project.CompileMsgTable.Clear();
            // The message table was cleared just before this call, so the Messages tab opened on
            // failure lists only what this compile reported.
            if (!Project.CompileAll(Project.MaxBinarySchema, false))
            {
                // Display the compile error log
                ProjectInformationOpen(FrmProjectInfo.Tabs.Messages, string.Empty);
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_NoDownloadProjectErrors), Nano_Resources.MsgBox_nanoMM, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Sends Project.CompileBuffer, which the CompileAll call above has just filled.
            if (!Project.MemoryModuleDevice.DownloadProject(Project.CompileBuffer))
            {
                MessageBox.Show(Nano_Resources.Controller_DownloadFailure + Environment.NewLine + App.ErrorListToMsgBox(Project.ControllerCom.Errors), Nano_Resources.MsgBox_nanoMM, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Disconnect the memory module
            Project.MemoryModuleDevice.Disconnect();
            MessageBox.Show(Nano_Resources.Controller_MM_DownloadOK, Nano_Resources.MsgBox_nanoMM, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Reads the project stored on a memory module and, if it decodes, replaces the current
        /// project with it. Before connecting it saves and closes the flowchart editors so the
        /// current project is saved. It reopens those editors on each path that keeps the current
        /// project.
        /// </summary>
        private void mnuMemoryModuleUpload_Click(System.Object sender, System.EventArgs e)
        {
            // If a Project is modified but unsaved, then give chance to save or cancel
            if (Project.ChangesMade == ChangeTypes.Modified)
            {
                // Starts as Cancel, so only an explicit OK from either prompt lets the upload go
                // on. The offline and online cases differ only in the message text shown.
                DialogResult dialogResult = DialogResult.Cancel;
                if (Project.Mode == Modes.Offline)
                    dialogResult = MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_ProjectIsNew), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                else
                    dialogResult = MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_ProjectHasChanges), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (dialogResult != DialogResult.OK)
                    return;
            }

            // Save Logic Editor Sessions, close all Logic Sessions, then save the Project
            List<String> flowChartNameList = new List<String>();
            // Holds the flowchart of the active editor, if any. It is reopened after the charts in
            // flowChartNameList.
            FlowChart object2Restore = null;
            string activeWindowName = String.Empty;
            if (_FlowChartSessions == null || _FlowChartSessions.Count == 0)
            {
                // Just save the project
                mnuFileSave_Click(null, null);
            }
            else
            {
                // Hold onto any active flowchart
                if (ActiveMdiChild != null)
                    activeWindowName = ActiveMdiChild.GetType().Name;
                // The type name check only chooses the branch; the as-cast below still guards
                // against a null result.
                if (activeWindowName == "FrmFlowChartEditor")
                {
                    var flowChartEditor = ActiveMdiChild as FrmFlowChartEditor;
                    if (flowChartEditor != null)
                        object2Restore = flowChartEditor.FlowChart;
                }
                foreach (FrmFlowChartEditor editorSession in _FlowChartSessions)
                {
                    // Leaves the active chart out of the list so it is reopened once, last.
                    // Example: open charts A, B, C with B active give the list [A, C] and
                    // object2Restore = B, so the reopen order is A, C, B.
                    if (object2Restore == null || editorSession.FlowChart.Name != object2Restore.Name)
                        flowChartNameList.Add(editorSession.FlowChart.Name);
                }
                // Each session is saved before all sessions are terminated, and the project is
                // saved only after that. Flowchart edits therefore go into the project before
                // mnuFileSave_Click runs.
                _FlowChartSessions.ForEach(FlowChartSave);
                TerminateAllLogicEditorSessions();
                mnuFileSave_Click(null, null);
            }

            // A project that is still marked Modified after the save stops the upload here. The
            // charts closed above are reopened and the module is never contacted.
            if (Project.ChangesMade == ChangeTypes.Modified)
            {
                // reopen flowcharts
                foreach (String flowChartName in flowChartNameList)
                    FlowChartOpen(flowChartName);
                if (object2Restore != null)
                    FlowChartOpen(object2Restore.Name);
                return;
            }

            // Clear Any NanoMM errors
            Project.MemoryModuleDevice.Errors.ResetErrors();
            // Upload
            App.Preferences[pt.User].Prefix = "User.Communications";
            // Validate the connection string
            if (!Project.MemoryModuleDevice.Connect(App.Preferences[pt.User].Item("Memory"), ConnectMethod.MemoryOnly))
            {
                MessageBox.Show(Nano_Resources.nanoMM_Connect_ConnectError + Environment.NewLine + App.ErrorListToMsgBox(Project.MemoryModuleDevice.Errors), Nano_Resources.MsgBox_nanoMM_Upload, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (Project.MemoryModuleDevice.ConnectedDevice == DeviceType.NanoLC)
            {
                // Disconnect the memory module
                Project.MemoryModuleDevice.Disconnect();
                MessageBox.Show(App.RichTextFormat(Nano_Resources.nanoMM_Connect_nanoLC), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Make sure Memory Module has a project loaded
            if (!Project.MemoryModuleDevice.QueryConfig())
            {
                DisconnectFromNanoMM();
                return;
            }
            // A module with no stored project is disconnected and reported; no new project is
            // created.
            if (Project.MemoryModuleDevice.ProjectInfo.IsNullProject)
            {
                DisconnectFromNanoMM();
                MessageBox.Show(App.RichTextFormat(Nano_Resources.nanoMM_NoProject), Nano_Resources.MsgBox_nanoMM_Upload, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Create a new project
            var project = new Project(Modes.Offline);
            project.New();
            project.CreatedBy = App.UserName;
            project.EditedBy = App.UserName;
            project.Preferences = App.Preferences[pt.User].PreferencesContent(App.PreferencesPath, App.DefaultProjectPreferencesFile);
            if (AppUtilities.App.Preferences[AppUtilities.pt.Project] != null)
                AppUtilities.App.Preferences[AppUtilities.pt.Project] = null;
            // Creates a fresh project-level preferences object under the pt.Project name before
            // loading it from the current project.
            AppUtilities.App.Preferences[AppUtilities.pt.Project] = new AppUtilities.Preferences(AppUtilities.App.Preferences, AppUtilities.pt.Project.ToString());
            // This keeps the current Project's preferences while the upload runs; the new local
            // project's are loaded once it replaces _Project.
            AppUtilities.App.Preferences[AppUtilities.pt.Project].Load(Project.Preferences);
            // The description starts empty.
            project.Description = String.Empty;

            // Retrieve Project
            CompileBuffer results = new CompileBuffer();
            // On a failed upload the module is disconnected and the editors closed earlier are
            // reopened in the same order as the modified-project path above, leaving the current
            // project in place.
            if (!Project.MemoryModuleDevice.UploadProject(results))
            {
                DisconnectFromNanoMM();
                foreach (String flowChartName in flowChartNameList)
                    FlowChartOpen(flowChartName);
                if (object2Restore != null)
                    FlowChartOpen(object2Restore.Name);
                return;
            }
            // The module is released before decoding starts, so it is disconnected whether or not
            // UnCompile succeeds.
            DisconnectFromNanoMM();
            // Clears the new project's error list so a decode failure reports only errors from
            // this UnCompile.
            project.ErrorList.ResetErrors();

            // Only a successful UnCompile replaces the project. The old Project is disposed first,
            // then _Project is swapped, the project preferences are reloaded from the new project
            // and the flowchart view is opened. Charts closed earlier are not reopened on this
            // path.
            if (project.UnCompile(results, true))
            {
                MessageBox.Show(Nano_Resources.Controller_MM_UploadOK, Nano_Resources.MsgBox_nanoMM, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Close Project
                Project.Dispose();
                // Substitute
                _Project = project;
                AppUtilities.App.Preferences[AppUtilities.pt.Project].Load(project.Preferences);
                mnuViewFlowCharts_Click(this, new EventArgs());
            }
            else
            {
                // On a decode failure the error list is passed with 4 as its second argument. The
                // half-built project is disposed and the current project stays loaded.
                MessageBox.Show(Nano_Resources.Upload_Open_CorruptProject + Environment.NewLine + App.ErrorListToMsgBox(project.ErrorList, 4), Nano_Resources.MsgBox_Brarara, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Close Project
                project.Dispose();
            }
        }

        /// <summary>
        /// Erases the project stored on a memory module. Like upload, it resets the device errors
        /// first so any message lists only this attempt's errors.
        /// </summary>
        private void mnuMemoryModuleClear_Click(System.Object sender, System.EventArgs e)
        {
            Project.MemoryModuleDevice.Errors.ResetErrors();
            App.Preferences[pt.User].Prefix = "User.Communications";
            // Validate the connection string
            if (!Project.MemoryModuleDevice.Connect(App.Preferences[pt.User].Item("Memory"), ConnectMethod.MemoryOnly))
            {
                MessageBox.Show(Nano_Resources.nanoMM_Connect_ConnectError + Environment.NewLine + App.ErrorListToMsgBox(Project.MemoryModuleDevice.Errors), Nano_Resources.MsgBox_nanoMM_Clear, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (Project.MemoryModuleDevice.ConnectedDevice == DeviceType.NanoLC)
            {
                // Disconnect the memory module
                Project.MemoryModuleDevice.Disconnect();
                MessageBox.Show(App.RichTextFormat(Nano_Resources.nanoMM_Connect_nanoLC), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // If ClearProject fails, the device error list is appended to the warning.
            if (!Project.MemoryModuleDevice.ClearProject())
            {
                MessageBox.Show(Nano_Resources.nanoMM_UnableToClear + Environment.NewLine + App.ErrorListToMsgBox(Project.MemoryModuleDevice.Errors), Nano_Resources.MsgBox_nanoMM_Clear, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The module is disconnected only after a successful clear, and the success message
            // follows.
            DisconnectFromNanoMM();
            MessageBox.Show(Nano_Resources.Controller_MM_ClearOK, Nano_Resources.MsgBox_nanoMM, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Configuration dialog.
        /// </summary>
        private void mnuNanoConfiguration_Click(System.Object sender, System.EventArgs e)
        {
            // The using block disposes the dialog as soon as it closes.
            using (var configSettings = new DlgConfig())
            {
                configSettings.Setup(this, Project);
                configSettings.ShowDialog();
            }
            // The window title is rebuilt from _Project.Name after the dialog closes, however the
            // dialog was dismissed.
            Text = string.Format(Nano_Resources.Main_Title, _Project.Name);
        }

        /// <summary>
        /// Startup the controller monitor.
        /// </summary>
        private void StartMonitor()
        {
            // Puts the main form into monitor mode. It disables the editing toolbar controls, sets
            // the online and monitor flags, starts EasyTrac, opens the monitor window and redraws
            // every open flowchart editor.
            App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmMain.mnuNanoMonitor_Click (Monitoring stopped)");

            // disable the option to write to controller
            tsbtnNote.Enabled = false;
            tsbtnCompare.Enabled = false;
            tsbtnControl.Enabled = false;
            tsbtnDecision.Enabled = false;
            tsbtnMessage.Enabled = false;
            tsbtnMove.Enabled = false;
            tsbtnWait.Enabled = false;
            tsbtnObjectBrowser.Enabled = false;
            tsbtnExAction.Enabled = false;
            tsbtnExTest.Enabled = false;
            tsbtnTaskRestart.Enabled = false;
            tsbtnTaskStart.Enabled = false;
            tsbtnTaskAbort.Enabled = false;
            // The three flowchart drop-downs and the note button are disabled together with the
            // toolbar buttons above. StopMonitor re-enables this same set of controls.
            tsddTestFP.Enabled = false;
            tsddActionFP.Enabled = false;
            tsddObjectFP.Enabled = false;
            tsbtnNoteFP.Enabled = false;

            // Both flags are already true when EasyTrac_Start and OpenMonitorWindow run.
            App.OnLine = true;
            App.MonitorMode = true;
            EasyTrac_Start();
            OpenMonitorWindow();

            // Each editor invalidates its viewport so its next repaint happens with MonitorMode
            // set.
            foreach (FrmFlowChartEditor flowChartEditor in _FlowChartSessions)
            {
                flowChartEditor.Invalidate(RedrawModes.ViewPort);
            }
        }

        /// <summary>
        /// Stop the controller monitor.
        /// </summary>
        private void StopMonitor()
        {
            // Reverses StartMonitor. It re-enables the same controls, clears the flags before
            // EasyTrac_Stop, closes the monitor window if one exists and refreshes each editor.
            App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmMain.mnuNanoMonitor_Click (Monitoring stopped)");

            // enable the option to write to controller
            tsbtnNote.Enabled = true;
            tsbtnCompare.Enabled = true;
            tsbtnControl.Enabled = true;
            tsbtnDecision.Enabled = true;
            tsbtnMessage.Enabled = true;
            tsbtnMove.Enabled = true;
            tsbtnWait.Enabled = true;
            tsbtnObjectBrowser.Enabled = true;
            tsbtnExAction.Enabled = true;
            tsbtnExTest.Enabled = true;
            tsbtnTaskRestart.Enabled = true;
            tsbtnTaskStart.Enabled = true;
            tsbtnTaskAbort.Enabled = true;
            tsddTestFP.Enabled = true;
            tsddActionFP.Enabled = true;
            tsddObjectFP.Enabled = true;
            tsbtnNoteFP.Enabled = true;

            // MonitorMode and OnLine are cleared before EasyTrac_Stop runs, the reverse of the
            // order StartMonitor uses.
            App.MonitorMode = false;
            App.OnLine = false;
            EasyTrac_Stop();
            // _MonitorForm may be null, for example if no monitor window was opened; in that case
            // there is nothing to close.
            if (_MonitorForm != null)
            {
                _MonitorForm.Close();
            }

            // Clearing each editor's selection before Repaint means no selection from monitor mode
            // is drawn afterwards.
            foreach (FrmFlowChartEditor flowChartEditor in _FlowChartSessions)
            {
                flowChartEditor.Selection_Clear();
                flowChartEditor.Repaint();
            }
            // Runs after the flags are cleared, so the status shown reflects the offline state.
            UpdateControllerUIStatus();
        }

        /// <summary>
        /// Prompt to save project if project or any flowcharts have unsaved
        /// changes. 
        /// </summary>
        private DialogResult SaveProjectAndState(bool promptForSave)
        {
            // Do the project, Message Editor and all flowcharts need to be saved?
            bool messageHasChange = false;
            if (_MessageEditor != null)
            {
                messageHasChange = _MessageEditor.HasPendingChange;
            }
            // A pending Message Editor change forces the prompt even when promptForSave is false.
            // Example: promptForSave false, project Modified and no message change gives no
            // prompt, but the saves below still run.
            if ((promptForSave && Project.ChangesMade == ChangeTypes.Modified) | messageHasChange)
            {
                DialogResult dialogResult = DialogResult.Cancel;
                if (Project.Mode == Modes.Offline)
                {
                    dialogResult = MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_ProjectIsNew), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                }
                else
                {
                    dialogResult = MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_ProjectHasChanges), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                }
                // Any answer other than OK returns Cancel before anything is saved.
                if (dialogResult != DialogResult.OK)
                {
                    return DialogResult.Cancel;
                }
            }
            // The open message is saved before the project save below, so the message edit is part
            // of that save.
            if (_MessageEditor != null && _MessageEditor.HasPendingChange)
            {
                _MessageEditor.SaveOpenMessage();
            }
            if (_FlowChartSessions == null || _FlowChartSessions.Count == 0)
            {
                // Just save the project
                mnuFileSave_Click(null, null);
            }
            else
            {
                FlowChart object2Restore = null;
                string activeWindowName = String.Empty;
                if (ActiveMdiChild != null)
                {
                    activeWindowName = ActiveMdiChild.GetType().Name;
                }
                if (activeWindowName == "FrmFlowChartEditor")
                {
                    var flowChartEditor = ActiveMdiChild as FrmFlowChartEditor;
                    if (flowChartEditor != null)
                        object2Restore = flowChartEditor.FlowChart;
                }
                // Save flowcharts, but leave the flowcharts open
                foreach (FrmFlowChartEditor editorSession in _FlowChartSessions)
                {
                    if (editorSession.FlowChart.ChangesMade)
                        editorSession.Save();
                }
                // But, close any object flowcharts
                for (int index = _FlowChartSessions.Count - 1; index >= 0; index--)
                {
                    if (_FlowChartSessions[index].FlowChart.IsObjectChart)
                        _FlowChartSessions[index].Close();
                }

                // Save the Master Project, from which any changes will be saved
                if (Project.ChangesMade == ChangeTypes.Modified)
                {
                    mnuFileSave_Click(null, null);
                }
            }
            // The result depends only on the project's final change state. OK means the project is
            // saved; Cancel means it was not saved or the user declined.
            if (Project.ChangesMade == ChangeTypes.Modified)
            {
                return DialogResult.Cancel;
            }
            else
                return DialogResult.OK;
        }

        /// <summary>
        /// First required connection to the controller.
        /// </summary>
        private void ConnectToController(DeviceType deviceType)
        {
            // Connects Project.ControllerCom to the controller on the "Primary" port. It then
            // checks that the device that answers matches deviceType.
            App.Preferences[pt.User].Prefix = "User.Communications";
            // A "None" primary port opens the port selection dialog first; cancelling that dialog
            // ends the connect attempt.
            if (App.Preferences[pt.User].Item("Primary") == "None")
            {
                DialogResult results;
                using (var comPortDialog = new DlgSelectComPort(DeviceType.NanoLC))
                {
                    comPortDialog.ShowDialog();
                    results = comPortDialog.Results;
                }
                if (results == DialogResult.Cancel)
                {
                    return;
                }
            }
            // The wait cursor is set and the error list cleared before the attempt, so a failure
            // message shows only this attempt's errors.
            Cursor.Current = Cursors.WaitCursor;
            Project.ControllerCom.Errors.ResetErrors();
            string primaryPort = App.Preferences[pt.User].Item("Primary");
            // The connection argument is the primary port, a comma, then the project's configured
            // connection string. Example: port "COM5" gives "COM5," followed by
            // Configuration.ConnectionString.
            if (!Project.ControllerCom.Connect(primaryPort + "," + Project.Configuration.ConnectionString, Project.Configuration.ConnectionMethod))
            {
                // COM3 and COM4 get their own message without the error list; any other port gets
                // the generic message plus the errors.
                if (primaryPort == "COM3" || primaryPort == "COM4")
                {
                    MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_COM3COM4Error), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(Nano_Resources.Controller_Connect_ConnectError + Environment.NewLine + App.ErrorListToMsgBox(Project.ControllerCom.Errors), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Cursor.Current = Cursors.Default;
                return;
            }
            // A device other than the one requested counts as a mismatch, except a NanoFBD
            // answering a PocketFlow request. Example: requested PocketFlow, connected NanoFBD
            // gives true && (false || false) = false, so the else branch runs.
            if (Project.ControllerCom.ConnectedDevice != deviceType &&
                (Project.ControllerCom.ConnectedDevice != DeviceType.NanoFBD || deviceType != DeviceType.PocketFlow))
            {
                switch (Project.ControllerCom.ConnectedDevice)
                {
                    // A memory module is disconnected and reported, and the method then returns
                    // normally.
                    case DeviceType.nanoMM:
                        Project.ControllerCom.Disconnect();
                        MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_MemoryModule), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Cursor.Current = Cursors.Default;
                        break;
                    // A NanoLC, PocketFlow or NanoFBD that is not accepted by the check above is
                    // disconnected and then an exception is thrown, so the caller sees an
                    // exception rather than a return.
                    case DeviceType.NanoLC:
                        Project.ControllerCom.Disconnect();
                        throw new Exception("Need a message here");
                    case DeviceType.PocketFlow:
                        Project.ControllerCom.Disconnect();
                        throw new Exception("Need a message here");
                    case DeviceType.NanoFBD:
                        Project.ControllerCom.Disconnect();
                        throw new Exception("Need a message here");
                    default:
                        break;
                }
            }
            else
            {
                // With App.HeartBeatDisabled set, SetDebugOptions is called with 1u. If that call
                // fails, the method returns after a message.
                if (App.HeartBeatDisabled)
                {
                    if (!Project.ControllerCom.SetDebugOptions(1u))
                    {
                        MessageBox.Show(@"Error while turning off heartbeat", Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                // Clears the disconnect flag for the link that has just been established.
                Project.ControllerCom.DisconnectLock.DisconnectProcessed = false;
                // Check if local edit
                if (Project.ControllerCom.Status.LocalDebug)
                {
                    DisconnectFromNanoLC();
                    MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_InLocalEditMode), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Prompt to unlock when controller is locked.
        /// </summary>
        private DialogResult PromptToUnlockController()
        {
            // Attempt to unlock the controller if it is locked
            using (var getPassword = new DlgGetNanoPassword())
            {
                // The dialog receives the password from the controller's current status, with the
                // NanoLC unlock reason.
                getPassword.Setup(this, Project.ControllerCom.Status.Password, DlgGetNanoPassword.Reason.UnlockNanoLC);
                getPassword.ShowDialog();
                // Cancel means the user gave up and the controller was not contacted.
                if (getPassword.Results != DialogResult.OK)
                {
                    return DialogResult.Cancel;
                }
                // The status password is cast to int for SetLockMode. If the unlock fails, the
                // controller is disconnected and Abort is returned, which callers can tell apart
                // from a user Cancel.
                if (!Project.ControllerCom.SetLockMode((int)Project.ControllerCom.Status.Password, 0, DeviceStatus.LockMode.UnLock)) // countDown, localEdit
                {
                    DisconnectFromNanoLC();
                    return DialogResult.Abort;
                }
                // Refreshes Status after a successful unlock, so later checks read the new lock
                // state.
                Project.ControllerCom.QueryStatus();
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Ask to stop controller if the User is unsure of the controller operating mode.
        /// </summary>
        private DialogResult PromptToStopController()
        {
            // Returns OK when the controller is stopped or is stopped here, and No when stopping
            // or the status check afterwards fails, after disconnecting. Edit mode returns
            // whatever its OK-only box returns. A declined stop prompt, and any mode without a
            // case here, returns Cancel.
            switch (Project.ControllerCom.Status.Mode)
            {
                case DeviceModes.Stopped:
                    // no changes needed
                    return DialogResult.OK;
                case DeviceModes.Edit:
                    return MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_InLocalEditMode), Nano_Resources.MsgBox_ControllerDownload, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                case DeviceModes.RunningNoProj:
                case DeviceModes.Running:
                    DialogResult dialogResults = MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_PromptToStop), Nano_Resources.MsgBox_ControllerDownload, MessageBoxButtons.OKCancel, MessageBoxIcon.Stop);
                    if (dialogResults == DialogResult.OK)
                    {
                        // SetRunMode sends the stop request. The QueryStatus call after it
                        // refreshes Status so callers read the controller's new mode.
                        if (!Project.ControllerCom.SetRunMode(DeviceModes.Stopped))
                        {
                            DisconnectFromNanoLC();
                            return DialogResult.No;
                        }
                        // Verify controller operating mode
                        if (!Project.ControllerCom.QueryStatus())
                        {
                            DisconnectFromNanoLC();
                            return DialogResult.No;
                        }
                        return DialogResult.OK;
                    }
                    // Declining the stop prompt leaves the switch and falls through to Cancel.
                    break;
            }
            return DialogResult.Cancel;
        }

        /// <summary>
        /// Download the compiled project to the controller.
        /// </summary>
        private bool DownloadProject()
        {
            // Sends Project.CompileBuffer to the connected controller and returns true only if
            // every step after it succeeds. QueryRevision runs first; if it fails, the controller
            // is disconnected and the cursor is reset.
            if (!Project.ControllerCom.QueryRevision())
            {
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return false;
            }
            // A locked or running controller is refused with a message but stays connected, unlike
            // the failures that come after the transfer starts.
            if (Project.ControllerCom.Status.Locked)
            {
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_NoDownload_Locked), Nano_Resources.MsgBox_ControllerDownload, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            if (Project.ControllerCom.Status.Mode == DeviceModes.Running)
            {
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_NoDownload_Running), Nano_Resources.MsgBox_ControllerDownload, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            if (!Project.ControllerCom.DownloadProject(Project.CompileBuffer))
            {
                MessageBox.Show(Nano_Resources.Controller_DownloadFailure + Environment.NewLine +
                    App.ErrorListToMsgBox(Project.ControllerCom.Errors), Nano_Resources.MsgBox_ControllerDownload, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DisconnectFromNanoLC();
                return false;
            }

            // With compile logs enabled and a file name set, the buffer is written next to the
            // project file. Example: "Line1.abc" becomes "Line1.Download.Bin".
            if (App.Config_CompileLogsEnabled)
            {
                //Create the logs
                if (_Project.FileName.Length > 0)
                {
                    string filename = _Project.FileName.Substring(0, _Project.FileName.LastIndexOf('.'));
                    _Project.CompileBuffer.WriteToLogFile(filename + ".Download.Bin");
                }
            }

            // The controller clock is set to the PC's local time after each successful download.
            if (!Project.ControllerCom.SetDateTime(DateTime.Now))
            {
                DisconnectFromNanoLC();
                return false;
            }
            // Refresh Status info: FileHash
            if (!GetNanoStatus())
            {
                DisconnectFromNanoLC();
                return false;
            }
            //Since we just downloaded the project, it matches
            Project.ControllerCom.MatchState.Project = true;
            Project.ControllerCom.MatchState.Guid = true;

            return true;
        }

        /// <summary>
        /// Compare controller GUID with loaded project.
        /// </summary>
        private bool CheckConnectPermissives(PermissiveCheckType checkType)
        {
            // Verify Project matches downloaded project in Controller
            if (!Project.ControllerCom.MatchState.Guid && checkType == PermissiveCheckType.FullProject)
            {
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_DifferentProject), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }

            if (!Project.ControllerCom.MatchState.BaseID && checkType == PermissiveCheckType.FullProject)
            {
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_DifferentBase), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }

            // Verify Hardware is sufficient to run the project
            if (!Project.ControllerCom.MatchState.HWSufficient)
            {
                if (!Project.ControllerCom.MatchState.IOCounts)
                {
                    // Show error about the I/O count not matching
                    StringBuilder errorString = new StringBuilder();
                    // Each list entry is wrapped in the ~b and ~n markers after a leading ~t, and
                    // the string is then formatted by App.RichTextFormat. Example: entries A and B
                    // give "~t~bA~n~bB~n".
                    errorString.Append(@"~t");
                    for (int index = 0; index < Project.ControllerCom.MatchState.MismatchIOCountList.Count; index++)
                    {
                        errorString.Append(@"~b");
                        errorString.Append(Project.ControllerCom.MatchState.MismatchIOCountList[index]);
                        errorString.Append(@"~n");
                    }
                    string errorMessage = string.Format(Nano_Resources.Controller_Connect_MismatchIOCount, errorString);
                    MessageBox.Show(App.RichTextFormat(errorMessage), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Rejected project
                    return false;
                }
                else if (Project.ControllerCom.MatchState.MissingModuleList.Count > 0)
                {
                    // Show error about missing module(s)
                    StringBuilder errorString = new StringBuilder();
                    errorString.Append(@"~t");
                    for (int index = 0; index < Project.ControllerCom.MatchState.MissingModuleList.Count; index++)
                    {
                        errorString.Append(@"~b");
                        errorString.Append(Project.ControllerCom.MatchState.MissingModuleList[index]);
                        errorString.Append(@"~n");
                    }
                    string errorMessage = string.Format(Nano_Resources.Controller_Connect_InsufficientHardware, errorString);
                    MessageBox.Show(App.RichTextFormat(App.RichTextFormat(errorMessage)), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    // Rejected downloaded project, allowed online monitoring
                    return false;
                }
                else {
                    //General error requiring download.
                    return false;
                }
            }

            // Flowcharts are checked before messages, so only the first mismatch found is
            // reported.
            if (checkType == PermissiveCheckType.FullProject)
            {
                // Verify the flowcharts are the same
                if (!Project.ControllerCom.MatchState.Flowcharts)
                {
                    MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_ProjectMismatch_Flowcharts), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // Verify the messages are the same
                if (!Project.ControllerCom.MatchState.Messages)
                {
                    MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_ProjectMismatch_Messages), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            #region NanoLC+Modules

            // Reached only when the hardware is sufficient. With FullProject and missing modules
            // listed, the message is shown but the method still returns true.
            if ((Project.ControllerCom.MatchState.MissingModuleList.Count > 0)
                && (checkType == PermissiveCheckType.FullProject))
            {
                // Show error about missing module(s)
                StringBuilder errorString = new StringBuilder();
                errorString.Append(@"~t");
                for (int index = 0; index < Project.ControllerCom.MatchState.MissingModuleList.Count; index++)
                {
                    errorString.Append(@"~b");
                    errorString.Append(Project.ControllerCom.MatchState.MissingModuleList[index]);
                    errorString.Append(@"~n");
                }
                string errorMessage = string.Format(Nano_Resources.Controller_Connect_InsufficientHardware, errorString);
                MessageBox.Show(App.RichTextFormat(App.RichTextFormat(errorMessage)), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                // Rejected downloaded project, allowed online monitoring
                return true;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Passes a fixed source description to the overload that takes a source string.
        /// </summary>
        private void DisconnectFromNanoLC()
        {
            DisconnectFromNanoLC("An Unidentified source.");
        }
    }
}
