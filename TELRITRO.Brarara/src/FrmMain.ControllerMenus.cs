/*
 * Menu handlers on the main form that drive the connected controller or the simulator: monitoring,
 * run and stop, download, lock, password, date and time, verify and simulation. Most handlers
 * follow one path. They connect unless the form is already online and monitoring, query the
 * controller, offer an unlock prompt if it is locked, send the command, and close the link only if
 * they opened it. Status, Configuration, Revision and ProjectHash on _Project.ControllerCom are
 * read after the Query call that fills them, so those calls must come first. Compiles target the
 * controller's Revision.SchemaMaximum. A failing step usually calls DisconnectFromNanoLC and
 * returns.
 */
#region Using directives

using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

#endregion


namespace TELRITRO.Brarara
{
	sealed public partial class FrmMain : Form
	{
        #region Controller menus

        #region Monitor mode
        // -------------------------------------------------------------------
        void mnuMonitor_Click(object sender, EventArgs e)
        {
            // Clicking toggles the mode. When monitoring is on, it only stops it. Otherwise the
            // full connect sequence below runs, and almost every failure in it closes the link and
            // returns.
            if (App.MonitorMode)
            {
                StopMonitor();
            }
            else
            {
                // Cancel in the save prompt aborts before any connection is attempted.
                if (SaveProjectAndState(true) == DialogResult.Cancel)
                {
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;

				// Connect to controller
				ConnectToController(_DefaultControlerType);
				// ConnectToController reports failure only through ConnectedDevice. This branch
				// refreshes the UI without calling DisconnectFromNanoLC.
				if (_Project.ControllerCom.ConnectedDevice == DeviceType.None) 
                {
                    UpdateControllerUIStatus();
                    return;
                }

                // Get controller configuration
				if (!_Project.ControllerCom.QueryConfig()   ||
					!_Project.ControllerCom.QueryStatus()   ||
					!_Project.ControllerCom.QueryRevision() ||
					!_Project.ControllerCom.QueryHashValue())
				{
                    // The four queries run in order and short-circuit, so the first one that fails
                    // skips the rest. All four must succeed because Configuration, Status,
                    // Revision and ProjectHash are all read further down.
                    DisconnectFromNanoLC();
                    Cursor.Current = Cursors.Default;
                    return;
				}
                // This runs only after QueryConfig has filled ControllerCom.Configuration. It uses
                // the project's configuration data set.
                _Project.ControllerCom.Configuration.InitializeIOStats(_Project.ConfigurationDS);

				// A controller that reports a null project cannot be monitored. The link is closed
				// and the user told before any compile work is done.
				if (_Project.ControllerCom.ProjectInfo.IsNullProject) 
                {
                    DisconnectFromNanoLC();
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_NoProject),
                                    Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, 
                                    MessageBoxIcon.Exclamation);
					return;
                }

                // The message table is cleared so it holds only this run's compile output, which
                // the Messages tab shows if the compile fails.
                _Project.CompileMsgTable.Clear();
                // The project is recompiled only when the cached compile failed or targeted
                // another schema. For example, a buffer compiled at schema 11, with a controller
                // whose SchemaMaximum is 12, is recompiled at 12. A good build already at 12 is
                // reused as it is.
                if (!_Project.CompileBuffer.CompileOK          ||
                     _Project.CompileBuffer.CompileSchema != _Project.ControllerCom.Revision.SchemaMaximum)
                {
                    // A failed compile closes the link, opens the Messages tab of the
                    // project-information window, and then shows the error box.
                    if (!_Project.CompileAll(_Project.ControllerCom.Revision.SchemaMaximum, false))
                    {
                        DisconnectFromNanoLC();
                        Cursor.Current = Cursors.Default;
                        ProjectInformationOpen(FrmProjectInfo.Tabs.Messages, string.Empty);
				        MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_CompileErrors), 
								        Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, 
								        MessageBoxIcon.Exclamation);
					    return;
                    }
                }
			
                // Unlock controller; skip need to write password
				if (_Project.ControllerCom.Status.Locked) 
                {
					// Any result other than OK, including a cancelled prompt, abandons monitoring.
					DialogResult r = PromptToUnlockController();
					if (r != DialogResult.OK) 
                    {
                        DisconnectFromNanoLC();
                        Cursor.Current = Cursors.Default;
                        return;
					}
				}

                // Connect events
                _Project.ControllerCom.HeartBeatEvent      += HeartBeat_EventHandler;
                _Project.ControllerCom.HeartBeatErrorEvent += HeartBeatError_EventHandler;

                // Write Connect.Bin
                if (App.Config_CompileLogsEnabled && _Project.FileName.Length > 0)
                {
                    // The log name keeps the full project path minus its extension, so
                    // "D:\w\pump.prj" gives "D:\w\pump.Connect.Bin".
                    string fullName = _Project.FileName.Substring(0, _Project.FileName.LastIndexOf('.'));
                    _Project.ControllerCom.WriteToLogFile(_Project, fullName + ".Connect.Bin");
                }

                // The connection is announced and the UI refreshed here, before the upload and the
                // hash check. Later failures therefore close a connection that has already been
                // announced.
                OnConnectionStateChange(new NanoConnectEventArgs(true));
                UpdateControllerUIStatus();

                // Write Upload.Bin
                if (App.Config_CompileLogsEnabled && _Project.FileName.Length > 0)
                {
					// The upload runs only when compile logs are enabled and the project has a
					// file name. Otherwise nothing is uploaded, and monitoring does not depend on
					// it.
					_Project.UploadBuffer.Clear();
					if (!_Project.ControllerCom.UploadProject(_Project.UploadBuffer))
                    {
                        DisconnectFromNanoLC();
                        Cursor.Current = Cursors.Default;
                        return;
                    }
                    else
                    {
                        // This keeps only the project file's folder, up to and including the last
                        // backslash, and names the file after the controller's project name.
                        // "D:\w\pump.prj" with controller project "Tank" gives
                        // "D:\w\Tank.Upload.Bin". With no backslash, -1 + 1 = 0 leaves an empty
                        // prefix.
                        string fullName = _Project.FileName.Substring(0, _Project.FileName.LastIndexOf("\\") + 1);
                        _Project.UploadBuffer.WriteToLogFile(fullName + _Project.ControllerCom.ProjectInfo.Name + ".Upload.Bin");
                    }
                }

                // Ensure project loaded into Nano-LC matches the project opened in
                // Brarara by comparing CRC values.
                if (!_Project.ControllerCom.ProjectHash.Equals(_Project.CompileBuffer.Hash))
                {
                    // CompileBuffer.Hash here is from any recompile above, so the controller is
                    // compared against a build at its own maximum schema. A mismatch ends the
                    // handler before StartMonitor.
                    DisconnectFromNanoLC();
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_ProjectMismatch), 
							        Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, 
							        MessageBoxIcon.Exclamation);
                    return;
                 }

                // Monitoring starts only after every check above has passed.
                StartMonitor();
                Cursor.Current = Cursors.Default;
                UpdateControllerUIStatus();
            }
        }
        #endregion Monitor mode

        #region Download menus
        // -------------------------------------------------------------------
        void mnuRun_Click(object sender, EventArgs e) 
        {
            // If the form is already online and monitoring, the open link is reused and left open.
            // Otherwise this handler opens its own link and closes it at the end.
            bool disconnect = !App.OnLine || !App.MonitorMode;
            if (disconnect)
            {
                // Connect to controller
                ConnectToController(_DefaultControlerType);
                // This early return skips the UI refresh and needs no disconnect.
                if (_Project.ControllerCom.ConnectedDevice == DeviceType.None) 
                    return;
            }

            UpdateControllerUIStatus();

            // Get status
            if (!_Project.ControllerCom.QueryStatus())
            {
                // A fresh status is needed because Locked is read next.
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return;
            }

            // Unlock controller; skip need to write password
			if (_Project.ControllerCom.Status.Locked) 
            {
				DialogResult r = PromptToUnlockController();
                if (r != DialogResult.OK)
                {
                    DisconnectFromNanoLC();
                    Cursor.Current = Cursors.Default;
                    return;
                }
            }

            // Send "serial port run mode"
            if (!_Project.ControllerCom.SetRunMode(DeviceModes.Run))
            {
                DisconnectFromNanoLC();
                return;
            }
			
            // Get remote status
			if (!_Project.ControllerCom.QueryStatus())
			{
                DisconnectFromNanoLC();
                return;
			}

			// The status query just before this one refreshed Status after the run command, so
			// this reads the state after the command. A controller that is neither Running nor
			// OffLine is treated as stopped, and its StoppedMode picks the message.
			if (_Project.ControllerCom.Status.Mode != DeviceModes.Running &&
				_Project.ControllerCom.Status.Mode != DeviceModes.OffLine) 
            {
                string msg;
                switch (_Project.ControllerCom.Status.StoppedMode)
                {
                 case DeviceStoppedMode.NoProject:
                    msg = Nano_Resources.Controller_Stopped_NoProject;
                    break;
                 case DeviceStoppedMode.ErrorBaseID:
                    msg = Nano_Resources.Controller_Stopped_WrongBase;
                    break;
                 case DeviceStoppedMode.ErrorIO:
                    msg = Nano_Resources.Controller_Stopped_WrongIO;
                    break;
                 case DeviceStoppedMode.ErrorRTC:
                    msg = Nano_Resources.Controller_Stopped_MissingRTC;
                    break;
                 case DeviceStoppedMode.BatteryLow:
                    msg = Nano_Resources.Controller_Stopped_BadBattery;
                    break;
                 case DeviceStoppedMode.ErrorNOP:
                    msg = Nano_Resources.Controller_Stopped_WrongOpPanel;
                    break;
                 case DeviceStoppedMode.ErrorNOC:
                    msg = Nano_Resources.Controller_Stopped_WrongComMod;
                    break;
                 case DeviceStoppedMode.ErrorRetained:
                    msg = Nano_Resources.Controller_Stopped_BadRetMem;
                    break;
                 default:
                    // Stop codes with no mapping fall back to the generic text with the raw number
                    // appended. A StoppedMode whose integer value is 9 gives "<generic text> [9]".
                    msg = string.Format("{0} [{1}]", Nano_Resources.Controller_Stopped_None, 
                                        (int) _Project.ControllerCom.Status.StoppedMode);
                    break;
                }
				// The box is informational only. The handler continues to its normal disconnect
				// and UI refresh.
				MessageBox.Show(App.RichTextFormat(msg),
				                Nano_Resources.MsgBox_ControllerRunStop, MessageBoxButtons.OK, 
								MessageBoxIcon.Exclamation);
			}
			
            // Disconnect
            if (disconnect)
            {
                // Only a link this handler opened itself is closed, so an active monitoring
                // session stays connected.
                DisconnectFromNanoLC();
            }

            UpdateControllerUIStatus();
        }
        // -------------------------------------------------------------------
        void mnuStop_Click(object sender, EventArgs e) 
        {
            // Uses the same connect-or-reuse rule as Run. Unlike Run, the resulting Status.Mode is
            // not checked and no stop reason is shown.
            bool disconnect = !App.OnLine || !App.MonitorMode;
            if (disconnect)
            {
                // Connect to controller
                ConnectToController(_DefaultControlerType);
                if (_Project.ControllerCom.ConnectedDevice == DeviceType.None) 
                    return;
            }

            UpdateControllerUIStatus();

            // Get status
            if (!_Project.ControllerCom.QueryStatus())
            {
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return;
            }

            // Unlock controller; skip need to write password
			if (_Project.ControllerCom.Status.Locked) 
            {
				DialogResult r = PromptToUnlockController();
                if (r != DialogResult.OK)
                {
                    DisconnectFromNanoLC();
                    Cursor.Current = Cursors.Default;
                    return;
                }
            }

            // Send "serial port Stop mode"
            if (!_Project.ControllerCom.SetRunMode(DeviceModes.Stop))
            {
                DisconnectFromNanoLC();
                return;
            }

            // Get remote status
			if (!_Project.ControllerCom.QueryStatus())
			{
                // The query after the stop command refreshes Status for the UI update at the end.
                DisconnectFromNanoLC();
                return;
			}

            // Disconnect
            if (disconnect)
            {
                DisconnectFromNanoLC();
            }

            UpdateControllerUIStatus();
        }
        // -------------------------------------------------------------------
        void mnuDownload_Click(object sender, EventArgs e) 
        {
            // The menu is expected only while offline and not monitoring. Debug.Assert checks this
            // in debug builds only, so release builds go on to connect regardless.
            Debug.Assert(!App.OnLine && !App.MonitorMode, "!(App.OnLine || App.MonitorMode)");

            // Cancel in the save prompt aborts before connecting.
            if (SaveProjectAndState(true) == DialogResult.Cancel)
            {
                return;
            }

            // Connect to controller
            ConnectToController(_DefaultControlerType);
            if (_Project.ControllerCom.ConnectedDevice == DeviceType.None) 
                return;

			if (!_Project.ControllerCom.QueryConfig()   ||
				!_Project.ControllerCom.QueryStatus()   ||
				!_Project.ControllerCom.QueryRevision())
			{
                // Configuration, status and revision must all be read, because BaseID, Locked,
                // Mode and SchemaMaximum are used below.
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
				return;
			}

            // Test for matching Base and Gateway environments. 
            // Must be before compiling, as compiling calls 
            // _Configuration.InitializeIOStats and erases
            // characterization data needed to compare firmware
            // to project.
            if (_Project.Configuration.BaseID != _Project.ControllerCom.Configuration.BaseID)
            {
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                MessageBox.Show(Nano_Resources.Controller_Connect_DifferentBase,
                                Nano_Resources.MsgBox_ControllerDownload,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

			_Project.CompileMsgTable.Clear();
            // Unlike Monitor and Download-and-Go, this always recompiles at the controller's
            // maximum schema, whatever state the cached compile is in.
            if (!_Project.CompileAll(_Project.ControllerCom.Revision.SchemaMaximum, false))
            {
                DisconnectFromNanoLC();
				ProjectInformationOpen(FrmProjectInfo.Tabs.Messages, string.Empty);
				MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_CompileErrors), 
								Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, 
								MessageBoxIcon.Exclamation);
                Cursor.Current = Cursors.Default;
                // This failure path re-enables the Monitor button before returning.
                btnMonitor.Enabled = true;
                return;
            }
			
            // Unlock controller; skip need to write password
			if (_Project.ControllerCom.Status.Locked) 
            {
				DialogResult r = PromptToUnlockController();
                if (r != DialogResult.OK)
                {
                    DisconnectFromNanoLC();
                    Cursor.Current = Cursors.Default;
                    btnMonitor.Enabled = true;
                    return;
                }
            }

            // Stop Nano-LC
            if (_Project.ControllerCom.Status.Mode != DeviceModes.Stop)
            {
                // A controller not already in Stop mode is stopped only with the user's consent
                // before the project is written. Refusing closes the link.
                DialogResult r = PromptToStopController();
                if (r != DialogResult.OK)
                {
                    DisconnectFromNanoLC();
                    Cursor.Current = Cursors.Default;
                    return;
                }
            }

            // DownloadProject's result decides the ending. Failure disconnects silently, and
            // success disconnects and then reports completion, so the controller is offline either
            // way.
            if (!DownloadProject())
            {
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return;
            }
            else
            {
                DisconnectFromNanoLC();
                UpdateControllerUIStatus();
                MessageBox.Show(Nano_Resources.Controller_DownloadComplete, Nano_Resources.MsgBox_ControllerDownload, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        // -------------------------------------------------------------------
        void mnuDownloadAndGo_Click(object sender, EventArgs e) 
        {
            if (SaveProjectAndState(false) == DialogResult.Cancel)
                return;

            Cursor.Current = Cursors.WaitCursor;

            // A new link is opened only when none is open for monitoring. With one open, the
            // download goes over the existing link and monitoring resumes at the end.
            if (!App.OnLine || !App.MonitorMode)
            {
                // Connect to controller
                ConnectToController(_DefaultControlerType);
                if (_Project.ControllerCom.ConnectedDevice == DeviceType.None)
				{
					UpdateControllerUIStatus();
                    Cursor.Current = Cursors.Default;
					return;
				}
            }

			if (!_Project.ControllerCom.QueryConfig()   ||
				!_Project.ControllerCom.QueryStatus()   ||
				!_Project.ControllerCom.QueryRevision())
			{
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
				return;
			}
			// Unlike plain Download, this initializes the IO statistics on the controller
			// configuration before the BaseID comparison.
			_Project.ControllerCom.Configuration.InitializeIOStats(_Project.ConfigurationDS);

            // Test for matching Base and Gateway environments. 
            // Must be before compiling, as compiling calls 
            // _Configuration.InitializeIOStats and erases
            // characterization data needed to compare firmware
            // to project.
            if (_Project.Configuration.BaseID != _Project.ControllerCom.Configuration.BaseID)
            {
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                MessageBox.Show(Nano_Resources.Controller_Connect_DifferentBase,
                                    Nano_Resources.MsgBox_ControllerDownload,
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

			_Project.CompileMsgTable.Clear();
            // Uses the same cached-compile rule as Monitor: a good build at the controller's
            // SchemaMaximum is reused without recompiling.
            if (!_Project.CompileBuffer.CompileOK          ||
                 _Project.CompileBuffer.CompileSchema != _Project.ControllerCom.Revision.SchemaMaximum)
            {
                if (!_Project.CompileAll(_Project.ControllerCom.Revision.SchemaMaximum, false))
                {
                    DisconnectFromNanoLC();
                    ProjectInformationOpen(FrmProjectInfo.Tabs.Messages, string.Empty);
					MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_CompileErrors), 
									Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK, 
									MessageBoxIcon.Exclamation);
                    Cursor.Current = Cursors.Default;
                    return;
                }
            }

            // "Check the Hardware, update FSMem from hardware and
            // log connection if needed."
            _Errors.Clear();
            // The hardware check runs after compiling and before the stop command. Its outcome is
            // not tested here, so the download continues whatever it finds.
            _Project.ControllerCom.MatchState.CheckHardware(_Project);

            // Send "serial port Stop mode"
            if (!_Project.ControllerCom.SetRunMode(DeviceModes.Stop))
            {
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return;
            }
			// Get remote status
            if (!_Project.ControllerCom.QueryStatus() || _Project.ControllerCom.Status.Mode != DeviceModes.Stop)
            {
                // The controller must confirm Stop mode before the download. If the query fails or
                // another mode is reported, the handler disconnects without a message.
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return;
            }

            if (!DownloadProject())
            {
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return;
            }

            // Nodes with internal comm modules tend
            // to have a high baud rate so on larger xpi
            // comm nano downloading causes the nano communication
            // to crash with a COM port error.  Adding this sleep 
            // fixed this problem.
            if (_Project.Configuration.HasComModule())
            {
                Thread.Sleep(500);
            }

            // Send "serial port run mode"
            if (!_Project.ControllerCom.SetRunMode(DeviceModes.Run))
            {
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return;
            }
			// Get remote status
			if (!_Project.ControllerCom.QueryStatus())
			{
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return;
			}
			// Here only Running counts as success. Unlike Run, an OffLine mode is also reported
			// with its stop reason.
			if (_Project.ControllerCom.Status.Mode != DeviceModes.Running)
			{
                string msg;
                switch (_Project.ControllerCom.Status.StoppedMode)
                {
                    case DeviceStoppedMode.NoProject:
						msg = Nano_Resources.Controller_Stopped_NoProject;
                        break;
                    case DeviceStoppedMode.ErrorBaseID:
                        msg = Nano_Resources.Controller_Stopped_WrongBase;
                        break;
                    case DeviceStoppedMode.ErrorIO:
                        msg = Nano_Resources.Controller_Stopped_WrongIO;
                        break;
                    case DeviceStoppedMode.ErrorRTC:
                        msg = Nano_Resources.Controller_Stopped_MissingRTC;
                        break;
                    case DeviceStoppedMode.BatteryLow:
                        msg = Nano_Resources.Controller_Stopped_BadBattery;
                        break;
                    case DeviceStoppedMode.ErrorNOP:
                        msg = Nano_Resources.Controller_Stopped_WrongOpPanel;
                        break;
                    case DeviceStoppedMode.ErrorNOC:
                        msg = Nano_Resources.Controller_Stopped_WrongComMod;
                        break;
                    case DeviceStoppedMode.ErrorRetained:
                        msg = Nano_Resources.Controller_Stopped_BadRetMem;
                        break;
                    default:
                        msg = string.Format("{0} [{1}]", Nano_Resources.Controller_Stopped_None, 
                                            (int) _Project.ControllerCom.Status.StoppedMode);
                        break;
                }
				MessageBox.Show(App.RichTextFormat(msg),
				                Nano_Resources.MsgBox_ControllerRunStop, MessageBoxButtons.OK, 
								MessageBoxIcon.Exclamation);
			}

            // Monitoring starts even when the controller did not reach Running. In that case the
            // stop reason has already been shown.
            StartMonitor();
            Cursor.Current = Cursors.Default;
            UpdateControllerUIStatus();
        }
        // -------------------------------------------------------------------
        // Used for debugging. Compiles and writes Download.Bin
        void mnuDownloadSave_Click(object sender, EventArgs e)
        {
            // This compiles at a fixed schema of 12 rather than the controller's SchemaMaximum and
            // needs no connection. CompileAll's result is not checked, so the buffer is written
            // either way.
            _Project.CompileAll((byte)12, false);

            if (_Project.FileName.Length > 0)
            {
                // The output goes to a fixed folder keeping only the project's base name; e.g.
                // "D:\w\pump.prj" becomes "C:\TELRITRO_to_Verilog\pump.Download.Bin".
                // LastIndexOf('.') returning -1 would throw.
                string fileName = _Project.FileName.Substring(0, _Project.FileName.LastIndexOf('.'));
                // With no separator, LastIndexOf gives -1 and -1 + 1 = 0, so the whole name is
                // kept.
                fileName = fileName.Substring(fileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
                fileName = @"C:\TELRITRO_to_Verilog\" + fileName;

                _Project.CompileBuffer.WriteToLogFile(fileName + ".Download.Bin");
            }
        }
        #endregion Download menus

        #region Change state actions

        #region Lock Unlock
        // -------------------------------------------------------------------
        void mnuLockUnlock_Click(object sender, EventArgs e)
        {
            // Uses the same connect-or-reuse rule as Run. A link opened here is closed on success.
            bool disconnect = !App.OnLine || !App.MonitorMode;
            if (disconnect)
            {
                // Connect to controller
                ConnectToController(_DefaultControlerType);
                if (_Project.ControllerCom.ConnectedDevice == DeviceType.None)
                {
                    return;
                }
            }

            // Get connected controller status
            UpdateControllerUIStatus();
            if (!_Project.ControllerCom.QueryStatus())
            {
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return;
            }
            // GetNanoStatus follows the raw QueryStatus, and both must succeed before Password and
            // Locked are read.
            if (!GetNanoStatus())
            {
                DisconnectFromNanoLC();
                return;
            }

            // The action to perform based on controller state
            if (_Project.ControllerCom.Status.Password != 0) // Prompt for password
            {
                // A nonzero Password selects this branch. The same password dialog serves both
                // directions, with its reason taken from the current Locked flag.
                using (DlgGetNanoPassword dlg = new DlgGetNanoPassword())
                {
                    if (_Project.ControllerCom.Status.Locked)
                        dlg.Setup(this, _Project.ControllerCom.Status.Password,
                                  DlgGetNanoPassword.Reason.UnlockNanoLC);
                    else
                        dlg.Setup(this, _Project.ControllerCom.Status.Password,
                                  DlgGetNanoPassword.Reason.LockNanoLC);

                    dlg.ShowDialog();
                    if (dlg.Results != DialogResult.OK)
                    {
                        // Cancelling closes only a link this handler opened. The failure paths
                        // below always disconnect.
                        if (disconnect) DisconnectFromNanoLC();
                        return;
                    }

                    // The lock mode sent is the opposite of the current state: a locked controller
                    // is unlocked and an unlocked one is locked.
                    DeviceStatus.LockMode lockMode = _Project.ControllerCom.Status.Locked ? DeviceStatus.LockMode.UnLock : DeviceStatus.LockMode.locked;
                    if (!_Project.ControllerCom.SetLockMode((int)_Project.ControllerCom.Status.Password, 
                                                                    0, lockMode))
                    {
                        DisconnectFromNanoLC();
                        return;
                    }
                }
            }
            else // Prompt for password
            {
                // A Password of 0 selects this branch. A password must be chosen before the
                // controller can be locked.
                using(DlgSetNanoPassword dlg = new DlgSetNanoPassword())
                {
                    // The dialog is shown again until a nonzero password is entered or the user
                    // cancels. An entry of 0 shows the warning and loops.
                    while (true)
                    {
                        dlg.Setup(this, _Project.ControllerCom.Status.Password);

                        dlg.ShowDialog();
                        if (dlg.Results != DialogResult.OK)
                        {
                            if (disconnect) DisconnectFromNanoLC();
                            return;
                        }
                        if (dlg.New != 0)
                            break;

                        // Do not allow null password for lock
                        MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_PasswordRequiredForLocking),
                                        Nano_Resources.MsgBox_ControllerLock, MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);
                    }

                    // The new password is written first and then the lock command is sent. The ||
                    // short-circuit skips locking if writing the password fails.
                    if (!_Project.ControllerCom.SetPasswords((int)dlg.New) ||
                        !_Project.ControllerCom.SetLockMode((int)_Project.ControllerCom.Status.Password, 0, DeviceStatus.LockMode.locked))
                    {
                        DisconnectFromNanoLC();
                        return;
                    }
                }
            }


            // Verify remote status
            if (!GetNanoStatus())
            {
                DisconnectFromNanoLC();
                return;
            }

            // The success message follows the refreshed Locked flag, so it reports the state the
            // controller gives after the command, not the state that was requested.
            UpdateControllerUIStatus();
            if (_Project.ControllerCom.Status.Locked)
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Successful_Lock), 
								Nano_Resources.MsgBox_ControllerLock, 
								MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            else
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Successful_UnLock),
                                Nano_Resources.MsgBox_ControllerLock,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            if (disconnect)
            {
                DisconnectFromNanoLC();
            }

            UpdateControllerUIStatus();
        }
        #endregion Lock Unlock

        #region Change password
        // -------------------------------------------------------------------
        void mnuSetPassword_Click(object sender, EventArgs e)
        {
            bool disconnect = !App.OnLine || !App.MonitorMode;
            if (disconnect)
            {
                // Connect to controller
                ConnectToController(_DefaultControlerType);
                if (_Project.ControllerCom.ConnectedDevice == DeviceType.None)
                {
                    return;
                }
            }

            // Get connected controller status
            UpdateControllerUIStatus();
            if (!_Project.ControllerCom.QueryStatus())
            {
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return;
            }
            if (!GetNanoStatus())
            {
                DisconnectFromNanoLC();
                return;
            }

            // Prompt for new password(s)
            using(DlgSetNanoPassword dlg = new DlgSetNanoPassword())
            {
                // The dialog is seeded with the controller's current password value.
                dlg.Setup(this, _Project.ControllerCom.Status.Password);

                dlg.ShowDialog();
                // Cancel leaves the password unchanged. The handler still ends with its usual
                // conditional disconnect and UI refresh.
                if (dlg.Results == DialogResult.OK)
                {
                    if (!_Project.ControllerCom.SetPasswords((int)dlg.New))
                    {
                        DisconnectFromNanoLC();
                        return;
                    }
                }
            }

            if (disconnect)
            {
                DisconnectFromNanoLC();
            }

            UpdateControllerUIStatus();
        }
        #endregion Change password

        #region Date Time
        // -------------------------------------------------------------------
        private void mnuSetDateTime_Click(object sender, EventArgs e)
        {
            bool disconnect = !App.OnLine || !App.MonitorMode;
            if (disconnect)
            {
                // Connect to controller
                ConnectToController(_DefaultControlerType);
                if (_Project.ControllerCom.ConnectedDevice == DeviceType.None)
                {
                    return;
                }
            }

            // Get connected controller status
            UpdateControllerUIStatus();
            if (!_Project.ControllerCom.QueryStatus())
            {
                DisconnectFromNanoLC();
                Cursor.Current = Cursors.Default;
                return;
            }

            // Unlock controller; skip need to write password
            if (_Project.ControllerCom.Status.Locked)
            {
                DialogResult r = PromptToUnlockController();
                if (r != DialogResult.OK)
                {
                    DisconnectFromNanoLC();
                    Cursor.Current = Cursors.Default;
                    return;
                }
            }
            // Prompt for new date/time and send
            using(DlgSetNanoDateTime dlg = new DlgSetNanoDateTime())
            {
                // The dialog receives the whole project, and its result is not checked. Accepting
                // and cancelling end the same way here.
                dlg.Setup(this, _Project);
                dlg.ShowDialog();
            }

            if (disconnect)
            {
                DisconnectFromNanoLC();
            }

            UpdateControllerUIStatus();
        }
        #endregion Date Time

        #region Verify
        void mnuVerifyProgram_Click(object sender, EventArgs e)
        {
            // Verify Program compiles without object charts. Verify All passes true to include
            // them.
            VerifyProgram(false);
        }
        // -------------------------------------------------------------------
        void mnuVerifyAll_Click(object sender, EventArgs e)
        {
            VerifyProgram(true);
        }
        // -------------------------------------------------------------------
        void VerifyProgram(bool verifyObjectCharts)
        {
            // Only application-level changes force a save before verifying. Other change types are
            // compiled as they stand.
            if (_Project.ChangesMade == ChangeTypes.Application)
            {

                DialogResult r;
                // With auto-save configured, the prompt is skipped and saving goes ahead as if OK
                // had been pressed.
                if (App.Config_AutoSaveOnVerify)
                    r = DialogResult.OK;
                else
                    r = MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Verify_ProjectHasChanges), 
										Nano_Resources.MsgBox_ControllerConnect, 
								        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                if (r != DialogResult.OK) return;

                if (_FlowChartSessions == null || _FlowChartSessions.Count == 0)
                {
                    mnuFileSave_Click(null, null);
                }
                else
                {
                    // Each open flow-chart session is saved before the project file, so its edits
                    // are part of what is compiled.
                    _FlowChartSessions.ForEach(FlowChartSave);
                    mnuFileSave_Click(null, null);
                    // If the save did not clear the application changes, verification stops here.
                    if (_Project.ChangesMade == ChangeTypes.Application) return;
                }
            }

            // This catches the same unsaved case on the no-session branch, so an unsaved project
            // is never compiled.
            if (_Project.ChangesMade == ChangeTypes.Application) return;

            _Project.CompileMsgTable.Clear();
            // The Messages tab is opened before compiling so the results appear there. The table
            // was cleared first, so it holds only this run's messages.
            ProjectInformationOpen(FrmProjectInfo.Tabs.Messages, string.Empty);
            _Project.CompileAll(verifyObjectCharts);
        }
        #endregion Verify

        #region Simulator
        private void mnuSimulator_Click(object sender, EventArgs e)
        {
            // PreConnectProcessing can stop the toggle in either direction.
            if (!PreConnectProcessing())
                return;

            _Project.CompileMsgTable.Clear();
            // Compiling happens before the on/off check, so it also runs when switching off. A
            // failed compile leaves the simulator in its current state.
            if (!_Project.CompileAll(false))
            {
                ProjectInformationOpen(FrmProjectInfo.Tabs.Messages, string.Empty);
                MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_CompileErrors),
                                Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                return;
            }

            // The menu item's Checked flag is the on/off state, and the toolbar button is kept in
            // step with it.
            if (!mnuSimulator.Checked)
            {
                mnuSimulator.Checked = true;
                btnSimulator.Checked = true;

                // Download-and-Go is disabled while the simulator is on. The switch-off branch
                // does not re-enable it.
                mnuDownloadAndGo.Enabled = false;
                btnDownloadAndGo.Enabled = false;
                
                // The device type is set and the simulator initialized with the configured scan
                // interval before the simulator connection is made and the form is marked online.
                _Project.SelectedDeviceType = DeviceType.nanoSimulator;
                _Project.Simulator.Initialize(App.Config_SimulatorScanInterval);
                _Project.ControllerCom.Connect(String.Empty, ConnectMethod.Simulator);
                App.OnLine = true;
                // The state handler is attached only when switching on and detached when switching
                // off, pairing with the -= below.
                _Project.Simulator.StateChangeEvent += OnSimulatorStateChange;
                OnConnectionStateChange(new NanoConnectEventArgs(true));
                StartMonitor();
                UpdateControllerUIStatus();
            }
            else
            {
                mnuSimulator.Checked = false;
                btnSimulator.Checked = false;
                // The handler is detached before StopMonitor and before the connection-state
                // change is announced.
                _Project.Simulator.StateChangeEvent -= OnSimulatorStateChange;
                StopMonitor();
                OnConnectionStateChange(new NanoConnectEventArgs(false));
            }
        }
        // -------------------------------------------------------------------
        private void OnSimulatorStateChange(object sender, NanoSimulator.StateChangeEventArgs e)
        {
            // Debug.WriteLine is compiled only into debug builds, so this trace is absent from
            // release builds.
            System.Diagnostics.Debug.WriteLine("FrmMain.OnSimulatorStateChange to " + e.Message);

            // The status bar follows the simulator's run state as it follows the controller's.
            _Project.ControllerCom.QueryStatus();
            UpdateControllerUIStatus();

            // Run is enabled while the simulator is stopped, and Stop in every other mode, so
            // exactly one of the pair is enabled at any time.
            mnuRun.Enabled = (_Project.Simulator.ScanMode == NanoSimulator.ScanModes.Stopped);
            btnRun.Enabled = (_Project.Simulator.ScanMode == NanoSimulator.ScanModes.Stopped);
            mnuStop.Enabled = (_Project.Simulator.ScanMode != NanoSimulator.ScanModes.Stopped);
            btnStop.Enabled = (_Project.Simulator.ScanMode != NanoSimulator.ScanModes.Stopped);
        }
        #endregion Simulator

        #endregion Change state actions

        #endregion Controller menus
    }
}
