/*
 * Runs a dialog that flashes new controller firmware from a self-extracting update package. Setup
 * must be called before ShowDialog to supply the host form, connection settings and paths, and the
 * chosen package path is bound two-way to the file-name text box through SfxPathname. StartUpdate
 * creates a FlashUpdater, turns the Start button into a Cancel button, locks the other controls
 * and subscribes to the updater's state and progress events. The two event handlers move
 * themselves onto the UI thread, turn each stage into status text and answer the updater's yes/no
 * questions through args.IsNoOrCancel. They also record which parts were attempted or failed, and
 * when the CLEANUP stage ends they report the outcome, restore the controls, dispose the updater
 * and may start another run.
 */
#region Using directives

using AppUtilities;

using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;
using System.Resources;
using System.ComponentModel;
using RenbeTo.NanoMaintenance;

#endregion

namespace RenbeTo.NanoMaintenance
{
   public partial class DlgNanoFlashManager : Form
   {
      #region Private Fields
      /// <summary>
      /// Trace output for this dialog; the constructor clears this source's listeners unless
      /// App.Switch_UpdaterTrace is set.
      /// </summary>
      private TraceSource _TraceSrc = Diagnostics.TraceSrc;
      /// <summary>
      /// Static counter bumped by each constructor call; every trace line uses its current value as
      /// the event id, so lines from one opening of the dialog share an id.
      /// </summary>
      private static int s_EventId = 0;
      /// <summary>
      /// Owner passed to Help.ShowHelp; null until Setup runs.
      /// </summary>
      private System.Windows.Forms.Form _Host;
      private string _ConnectionString;
      private uint _ComPortNumber;
      private BaudRate _BaudRate;
      private double _OscFreq;
      private string _SfxPathname;
      private string _DefaultFwDirectory;
      /// <summary>
      /// Looked up by resource name here; only _dlgRsrcMgr is read in this class, to restore the
      /// Start button caption.
      /// </summary>
      private System.Resources.ResourceManager _generalRsrcMgr;
      private System.Resources.ResourceManager _dlgRsrcMgr;

      /// <summary>
      /// Non-null only while a run is active: from StartUpdate until the end of the CLEANUP
      /// handling, or until BeginUpdate throws DllNotFoundException.
      /// </summary>
      private FlashUpdater _Updater;
      /// <summary>
      /// Set once the user is asked about a bootloader that is already running, and cleared only on
      /// the successful CLEANUP path, where it selects the base-only success messages.
      /// </summary>
      private bool _bBaseBootloaderAlreadyRunningMode;
      /// <summary>
      /// Set when PROGRAM_BASE_APPLICATION is reported; StartUpdate resets it, and CLEANUP reads it
      /// to decide whether a success box is shown.
      /// </summary>
      private bool _bBaseUpdateAttempted;
      /// <summary>
      /// Set when PROGRAM_DISPLAY is reported; reset by StartUpdate.
      /// </summary>
      private bool _bDisplayUpdateAttempted;
      /// <summary>
      /// The three error flags are set when a stage reports an error status, and on failure only
      /// one suffix is appended, checked in the order base, display, passthrough.
      /// </summary>
      private bool _bErrorInDisplayProcessing;
      private bool _bErrorInPassthroughProcessing;
      private bool _bErrorInBaseProcessing;
      #endregion

      #region Constructor & Setup
      /// <summary>
      /// Builds the controls, loads the resource managers, sets every field to an empty default,
      /// binds the file-name box to SfxPathname and shows the startup status text; the real
      /// settings arrive later through Setup.
      /// </summary>
      public DlgNanoFlashManager()
      {
         // Trace output is kept only when the updater trace switch is on.
         if (!App.Switch_UpdaterTrace)
            _TraceSrc.Listeners.Clear();
         // The event id is bumped before the Start trace so that the Start line and every later
         // line of this dialog carry the new value.
         ++s_EventId;
         _TraceSrc.TraceEvent(TraceEventType.Start, s_EventId, "DlgNanoFlashManager");

         InitializeComponent();

         // The general resource set holds the shared strings, and the dialog's own set holds its
         // designer captions, such as the one read back as "BtnStart.Text".
         _generalRsrcMgr = new System.Resources.ResourceManager("RenbeTo.NanoMaintenance.NanoMaintenance", typeof(DlgNanoFlashManager).Assembly);
         _dlgRsrcMgr = new System.Resources.ResourceManager("RenbeTo.NanoMaintenance.DlgNanoFlashManager", typeof(DlgNanoFlashManager).Assembly);

         _Host = null;
         _ConnectionString = null;
         _ComPortNumber = 0;
         // OnLoad asserts that the baud rate cast to uint is not zero, which is how a missing
         // Setup call is caught in debug builds.
         _BaudRate = BaudRate.BAUD_RATE_UNKNOWN;
         _OscFreq = 0;
         _SfxPathname = null;

         _bBaseBootloaderAlreadyRunningMode = false;
         _bBaseUpdateAttempted = false;
         _bDisplayUpdateAttempted = false;
         _bErrorInDisplayProcessing = false;
         _bErrorInPassthroughProcessing = false;
         _bErrorInBaseProcessing = false;

         // Two-way binding of the box's Text to SfxPathname. The control is refreshed when
         // SfxPathnameChanged is raised, and the property is written when the box is validated,
         // for example when it loses focus.
         FileNameTextBox.DataBindings.Add("Text", this, "SfxPathname");
         FileNameTextBox.DataBindings[0].ControlUpdateMode = ControlUpdateMode.OnPropertyChanged;
         FileNameTextBox.DataBindings[0].DataSourceUpdateMode = DataSourceUpdateMode.OnValidation;

         // The caption is set here in code, so it replaces any title that the designer resources
         // apply.
         StatusTextBox.Text = NanoMaintenance.StatusAreaStartupTextStr;
         Text = "Update the Controller's Firmware";
      }

      /// <summary>
      /// Must be called before ShowDialog. The asserts run only in debug builds, so bad values are
      /// not rejected in release builds.
      /// </summary>
      public void Setup(Form      host,
                        string    connectionString,
                        uint      comPortNumber,
                        BaudRate  baudRate,
                        double    oscillatorFrequency,
                        string    defaultFwDirectory,
                        string    sfxPathname)
      {
         Debug.Assert(host != null);
         Debug.Assert(connectionString != null);
         Debug.Assert((comPortNumber >= 1) && !(comPortNumber > 32));       // 1 <= comPortNumber <= 32
         Debug.Assert((uint)baudRate != 0);                                 // check for 0
         Debug.Assert((oscillatorFrequency > 0));
         Debug.Assert(defaultFwDirectory != null);
         Debug.Assert(sfxPathname != null);

         _Host = host;
         // The connection string is stored as given (a Unix device path must keep its case), and
         // that form is what is traced and passed to FlashUpdater.
         _ConnectionString = connectionString;
         // The COM port number, baud rate and oscillator frequency are only stored and traced
         // here; FlashUpdater receives them in StartUpdate.
         _ComPortNumber = comPortNumber;
         _BaudRate = baudRate;
         _OscFreq = oscillatorFrequency;
         // Stored directly, without the full-path normalisation and change event of the
         // SfxPathname setter.
         _SfxPathname = sfxPathname;
         _DefaultFwDirectory = defaultFwDirectory;

         // Each setting is written as an Information trace line, tagged with this dialog's event
         // id.
         _TraceSrc.TraceEvent(TraceEventType.Information, s_EventId, "  Connection String    : \"" + _ConnectionString + "\"");
         _TraceSrc.TraceEvent(TraceEventType.Information, s_EventId, "  COM Port Number      : " + _ComPortNumber.ToString());
         _TraceSrc.TraceEvent(TraceEventType.Information, s_EventId, "  Baud Rate            : " + _BaudRate.ToString());
         _TraceSrc.TraceEvent(TraceEventType.Information, s_EventId, "  Oscillator Frequency : " + _OscFreq.ToString());
         _TraceSrc.TraceEvent(TraceEventType.Information, s_EventId, "  SFX Pathname         : " + _SfxPathname);
      }

      /// <summary>
      /// Bound to FileNameTextBox; the setter is the only place where a path is normalised and the
      /// change is announced.
      /// </summary>
      public string SfxPathname
      {
         get
         {
            return _SfxPathname;
         }
         set
         {
            try
            {
               // Path.GetFullPath turns a relative name into an absolute one against the current
               // directory, so "fw.exe" typed with the current directory C:\Fw becomes
               // C:\Fw\fw.exe. It throws on an empty or malformed path, in which case the old
               // value is kept.
               _SfxPathname = Path.GetFullPath(value);
               // The event has a subscriber once the binding is set up; raising it pushes the
               // normalised path back into the text box.
               if (SfxPathnameChanged != null)     // raise event
               {
                  _TraceSrc.TraceEvent(TraceEventType.Information, s_EventId, "DlgNanoFlashManager.SfxPathname = " + _SfxPathname);
                  SfxPathnameChanged(this, EventArgs.Empty);
               }
            }
            catch (System.Security.SecurityException secEx)
            {
               // Because the assignment threw, the traced path is the previous value and not the
               // rejected input.
               _TraceSrc.TraceEvent(TraceEventType.Error, s_EventId, "DlgNanoFlashManager.SfxPathname permissionsError: " + _SfxPathname);
               MessageBox.Show(secEx.Message, NanoMaintenance.PermissionsErrorStr, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
               _TraceSrc.TraceEvent(TraceEventType.Error, s_EventId, "DlgNanoFlashManager.SfxPathname filenameError: " + _SfxPathname);
               MessageBox.Show(ex.Message, NanoMaintenance.FilenameErrorStr, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
         }
      }

      /// <summary>
      /// Runs before the Load event handlers, which base.OnLoad raises.
      /// </summary>
      protected override void OnLoad(EventArgs e)
      {
         Debug.Assert((uint)_BaudRate != 0, "Must run DlgNanoFlashManager.Setup() before DlgNanoFlashManager.ShowDialog");

         base.OnLoad(e);
      }
      #endregion
      
      #region Event Handlers
      /// <summary>
      /// Close works only while idle: during a run the button and control box are disabled.
      /// </summary>
      private void BtnClose_Click(object sender, EventArgs e)
      {
         Close();
      }

      /// <summary>
      /// Lets the user pick the update package, starting in the default firmware directory, with
      /// .exe files as the first filter.
      /// </summary>
      private void BtnBrowse_Click(object sender, EventArgs e)
      {
         OpenFileDialog dlg = new OpenFileDialog();

         dlg.InitialDirectory = _DefaultFwDirectory;
         dlg.Filter = "exe files (*.exe)|*.exe|All files (*.*)|*.*";
         dlg.FilterIndex = 1;
         // RestoreDirectory puts the process's current directory back after the dialog closes,
         // which matters because the SfxPathname setter resolves relative paths against it.
         dlg.RestoreDirectory = true;
         dlg.CheckFileExists = true;
         dlg.CheckPathExists = true;
         dlg.DereferenceLinks = true;
         dlg.Multiselect = false;
         dlg.ValidateNames = true;

         if (dlg.ShowDialog() == DialogResult.OK)
         {
            // Assigned through the property so the path is normalised and the text box is
            // refreshed by the change event.
            SfxPathname = dlg.FileName;
         }

      }

      /// <summary>
      /// Bound to the Start button only while a run is active. Disabling the button stops a second
      /// cancel request, and the CLEANUP handling enables it again.
      /// </summary>
      private void BtnStart_Click_Cancel(object sender, EventArgs e)
      {
         BtnStart.Enabled = false;
         _Updater.CancelUpdate();
      }

      private void BtnStart_Click(object sender, EventArgs e)
      {
         _TraceSrc.TraceEvent(TraceEventType.Information, s_EventId, "DlgNanoFlashManager Start_Click");

         StartUpdate();
      }

      /// <summary>
      /// Called from the Start button and again from the CLEANUP handling when the user asks for
      /// another run. It needs _Updater to be null on entry.
      /// </summary>
      private void StartUpdate()
      {
         // In case we're using Cut/Paste, the Bind isn't processed until
          // focus changes away from the WinForm Text control to force pending
          // changes.  Just force the update here.
          {
             SfxPathname = SfxPathname;
          }

         // File.Exists returns false for an empty or missing path, which leads to the error branch
         // below.
         if (File.Exists(SfxPathname))
         {
            Debug.Assert(_Updater == null);
            // The updater gets the settings stored by Setup together with the normalised package
            // path.
            _Updater = new FlashUpdater(_ConnectionString, _ComPortNumber, _BaudRate, _OscFreq, _SfxPathname);

            // Progress is shown on a fixed scale of 0 to 1000, and OnUpdaterProgressChanged
            // rescales the updater's own range onto it.
            ProgressBar.Minimum = 0;
            ProgressBar.Maximum = 1000;
            ProgressBar.Value = 0;

            // Removing with a new delegate works because delegates compare equal when their target
            // and method match; the same button then acts as Cancel.
            BtnStart.Click -= new EventHandler(BtnStart_Click);
            BtnStart.Click += new EventHandler(BtnStart_Click_Cancel);
            BtnStart.Text = NanoMaintenance.StartButtonAltTextStr;
            // Close, the control box and Browse are locked so that the dialog cannot be closed and
            // the package cannot change during a run.
            BtnClose.Enabled = false;
            this.ControlBox = false;
            BtnBrowse.Enabled = false;

            // The per-run flags are cleared so that results from an earlier run cannot change this
            // run's messages.
            _bBaseUpdateAttempted = false;
            _bDisplayUpdateAttempted = false;
            _bErrorInDisplayProcessing = false;
            _bErrorInPassthroughProcessing = false;
            _bErrorInBaseProcessing = false;

            // Handlers are attached before BeginUpdate so that no early state or progress event is
            // lost.
            _Updater.StateChangeEvent += OnUpdaterStateChanged;
            _Updater.ProgressChangeEvent += OnUpdaterProgressChanged;
            try
            {
               _Updater.BeginUpdate();
            }
            catch (DllNotFoundException ex)
            {
               // No flashing library on this system: no run was started, so undo the switch to
               // Cancel here (as CLEANUP would) and say why.
               _Updater.StateChangeEvent -= OnUpdaterStateChanged;
               // Undoes the Cancel switch made above so the dialog is usable again, and drops the
               // updater so that a later StartUpdate passes its null check.
               _Updater.ProgressChangeEvent -= OnUpdaterProgressChanged;
               BtnStart.Text = _dlgRsrcMgr.GetString("BtnStart.Text");
               BtnClose.Enabled = true;
               this.ControlBox = true;
               BtnBrowse.Enabled = true;
               BtnStart.Click -= new EventHandler(BtnStart_Click_Cancel);
               BtnStart.Click += new EventHandler(BtnStart_Click);
               _Updater.Dispose();
               _Updater = null;

               StatusTextBox.Text = NanoMaintenance.FlashUpdateAbortedStr;
               MessageBox.Show("Firmware update is not supported on this system: the flashing library could not be loaded.\n\n" + ex.Message,
                               NanoMaintenance.UpdateErrorTitleStr,
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Error);
            }
         }
         else
         {
            // A path made only of whitespace is treated as nothing chosen, so no error box is
            // shown.
            string filename = SfxPathname.Trim();

            if (filename.Length != 0)       // If not just closing out of dialog with Cancel
            {
               // The status area is left unchanged, and only a trace line and an error box report
               // the missing file.
               _TraceSrc.TraceEvent(TraceEventType.Error, s_EventId, "DlgNanoFlashManager Start_Click Update Package not found: " + _SfxPathname);
               MessageBox.Show(NanoMaintenance.UpdatePackageNotFoundStr + "\n" + NanoMaintenance.MissingFileStr + NanoMaintenance.StatusTextDelimeterStr + filename,
                               NanoMaintenance.UpdateErrorTitleStr,
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Error);
            }
         }
      }
      
      /// <summary>
      /// Scales the updater's progress onto the bar's range of 0 to 1000 and only ever moves the
      /// bar forward.
      /// </summary>
      private void OnUpdaterProgressChanged(	object sender, FlashUpdater.Progress.ChangeEventArgs args )
      {
         // thread safety
         if (StatusTextBox.InvokeRequired)
         {
            EventHandler<FlashUpdater.Progress.ChangeEventArgs> es = new EventHandler<FlashUpdater.Progress.ChangeEventArgs>(OnUpdaterProgressChanged);
            // Invoke re-runs this handler on the UI thread, and the raising thread waits until it
            // returns.
            this.Invoke(es, new object[] { sender, args });		// call back on the WinForms GUI thread
         }
         else
         {
            double oldProgress = (double)ProgressBar.Value / (double)ProgressBar.Maximum;
            double newProgress = (double)args.ProgressValue / (double)args.ProgressMaximum;
            // Example: ProgressValue 37 of ProgressMaximum 200 gives 0.185, so the bar is set to
            // 185 (the cast truncates any fraction).
            int val = (int)(newProgress * ProgressBar.Maximum);

            // A value lower than the current position or above 1000 is ignored, so the bar never
            // runs backwards or overflows.
            if ((val <= ProgressBar.Maximum) && (val >= ProgressBar.Value))
            {
               ProgressBar.Value = val;
            }
         }
      }

      /// <summary>
      /// Turns each updater state change into status text, records which parts were attempted or
      /// failed, and answers the updater's questions through args. It also performs all end-of-run
      /// handling when the CLEANUP stage ends.
      /// </summary>
      private void OnUpdaterStateChanged(	object sender, FlashUpdater.State.ChangeEventArgs args )
      {
         // thread safety
         if (StatusTextBox.InvokeRequired)
         {
            // Like the progress handler, it marshals itself to the UI thread, so all control
            // access below runs there.
            EventHandler<FlashUpdater.State.ChangeEventArgs> es = new EventHandler<FlashUpdater.State.ChangeEventArgs>(OnUpdaterStateChanged);
            this.Invoke(es, new object[] { sender, args }); // call back on the WinForms GUI thread
         }
         else
         {
            FlashUpdater flashUpdater = (FlashUpdater)sender;
            // An event from any updater other than the current one would break the cleanup below,
            // which disposes _Updater.
            Debug.Assert(flashUpdater == _Updater);

            FlashUpdater.State state = args.State;

            FlashUpdater.StageT       stage = state.Stage;
            FlashUpdater.BootloaderModeT bootloaderMode = state.BootLoaderMode;
            FlashUpdater.ConnectionModeT baseConnectionMode = state.BaseConnectionMode;
            FlashUpdater.ConnectionStateT baseConnectionState = state.BaseConnectionState;
            FlashUpdater.ConnectionModeT displayConnectionMode = state.DisplayConnectionMode;
            FlashUpdater.ConnectionStateT displayConnectionState = state.DisplayConnectionState;
            FlashUpdater.StatusT      overallStatus = state.OverallStatus;
            FlashUpdater.StatusT      stageStatus = state.StageStatus;
            FlashUpdater.RunStateT    stageRunState = state.StageRunState;

            // Only the PROGRAM stages build statusText; the other stages write the status box
            // directly.
            string statusText = null;

            switch (stage)
            {
               // Stages that are not ENDED are ignored, so the finishing steps run once per run.
               case FlashUpdater.StageT.CLEANUP:
                  if(stageRunState == FlashUpdater.RunStateT.ENDED)
                  {
                     // Fills the bar whatever the outcome, because progress events might not reach
                     // the maximum.
                     ProgressBar.Value = ProgressBar.Maximum;

                     bool startAnotherUpdate = false;

                     if (overallStatus == FlashUpdater.StatusT.SUCCESS)
                     {
                        // This path applies after the user confirmed working with a bootloader
                        // that was already running; the flag is consumed here.
                        if (_bBaseBootloaderAlreadyRunningMode)
                        {
                           _bBaseBootloaderAlreadyRunningMode = false;
                           if (_bBaseUpdateAttempted)
                           {
                              StatusTextBox.Text = NanoMaintenance.FlashUpdateCompletedSuccessStr;
                              DialogResult result;
                              result = MessageBox.Show(NanoMaintenance.BaseOnlyUpdateSuccessful1Str + "\n\n" + NanoMaintenance.BaseOnlyUpdateSuccessful2Str,
                                                    Text,
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Information);

                              // Yes means the user will power-cycle and go again, and the new run
                              // starts after the controls are restored below.
                              if (result == DialogResult.Yes)
                              {
                                 startAnotherUpdate = true;
                                 result = MessageBox.Show(NanoMaintenance.PowerCycleToProgramDisplay1Str + "\n\n" + NanoMaintenance.PowerCycleToProgramDisplay2Str,
                                                    Text,
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Information);
                              }
                              else
                              {
                                 result = MessageBox.Show(NanoMaintenance.UpdateSuccessfulMsgBoxStr,
                                                    Text,
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Information);
                              }

                              StatusTextBox.Text = NanoMaintenance.FlashUpdateCompletedSuccessStr;
                           }
                           else
                           {
                              StatusTextBox.Text = NanoMaintenance.StatusAreaStartupTextStr;
                           }
                        }
                        else
                        {
                           // Both alternatives reduce to no base update attempted. A run that
                           // programmed nothing, or only the display, returns to the startup text
                           // with no success box.
                           if ((_bDisplayUpdateAttempted && !_bBaseUpdateAttempted) ||
                               (!_bDisplayUpdateAttempted && !_bBaseUpdateAttempted))
                           {
                              StatusTextBox.Text = NanoMaintenance.StatusAreaStartupTextStr;
                           }
                           else
                           {
                              MessageBox.Show(NanoMaintenance.UpdateSuccessfulMsgBoxStr,
                                              Text,
                                              MessageBoxButtons.OK,
                                              MessageBoxIcon.Information);

                              StatusTextBox.Text = NanoMaintenance.FlashUpdateCompletedSuccessStr;
                           }
                        }
                     }
                     else if (overallStatus == FlashUpdater.StatusT.CANCELLED)
                     {
                        StatusTextBox.Text = NanoMaintenance.FlashUpdateCancelledStr;
                     }
                     else
                     {
                        // Failure text is built as aborted text, delimiter, reason and, when a
                        // part is known, a second delimiter with that part's suffix.
                        StatusTextBox.Text = NanoMaintenance.FlashUpdateAbortedStr + NanoMaintenance.StatusTextDelimeterStr;

                        // Every failure except an invalid package offers a retry through a Yes/No
                        // box.
                        bool retry = true;
                        switch (overallStatus)
                        {
                           case FlashUpdater.StatusT.ERROR_CONNECT_FAILED:
                              StatusTextBox.Text += NanoMaintenance.ErrorConnectionStr;
                              break;
                           case FlashUpdater.StatusT.ERROR_ERASE_FAILED:
                              StatusTextBox.Text += NanoMaintenance.ErrorFwEraseStr;
                              break;
                           // An invalid package turns off retry, so the final box offers only OK
                           // and no new run.
                           case FlashUpdater.StatusT.ERROR_INVALID_SFX_FILE:
                              StatusTextBox.Text += NanoMaintenance.ErrorInvalidSfxFileStr;
                              retry = false;
                              break;
                           case FlashUpdater.StatusT.ERROR_SET_BOOTLOADMODE_FAILED:
                              StatusTextBox.Text += NanoMaintenance.ErrorSetBootloaderModeStr;
                              break;
                           case FlashUpdater.StatusT.ERROR_SFX_EXTRACTION_FAILED:
                              StatusTextBox.Text += NanoMaintenance.ErrorUpdateExeExecutionStr;
                              break;
                           case FlashUpdater.StatusT.ERROR_VERIFICATION_FAILED:
                              StatusTextBox.Text += NanoMaintenance.ErrorFwVerifyStr;
                              break;
                           case FlashUpdater.StatusT.ERROR_WRITE_FAILED:
                              StatusTextBox.Text += NanoMaintenance.ErrorFwWriteStr;
                              break;
                           default:
                              {
                                 // FlashUpdater.StatusT.ERROR_OTHER_FAILURE:
                                 Debug.Assert(overallStatus == FlashUpdater.StatusT.ERROR_OTHER_FAILURE);
                                 StatusTextBox.Text += NanoMaintenance.ErrorUnknownStr;
                                 break;
                              }
                        }

                        // Only one part suffix is added, chosen in the order base, display,
                        // passthrough.
                        if (_bErrorInBaseProcessing)
                        {
                           StatusTextBox.Text += NanoMaintenance.StatusTextDelimeterStr;
                           StatusTextBox.Text += NanoMaintenance.BaseErrorSuffixStr;
                        }
                        else if (_bErrorInDisplayProcessing)
                        {
                           StatusTextBox.Text += NanoMaintenance.StatusTextDelimeterStr;
                           StatusTextBox.Text += NanoMaintenance.DisplayErrorSuffixStr;
                        }
                        else if (_bErrorInPassthroughProcessing)
                        {
                           StatusTextBox.Text += NanoMaintenance.StatusTextDelimeterStr;
                           StatusTextBox.Text += NanoMaintenance.PassthroughErrorSuffixStr;
                        }

                        DialogResult result = MessageBox.Show(retry ? NanoMaintenance.UpdateUnsuccessfulMgsBoxStr : NanoMaintenance.UpdateUnsuccessfulNoRetryMgsBoxStr,
                                                              Text,
                                                              retry ? MessageBoxButtons.YesNo : MessageBoxButtons.OK,
                                                              retry ? MessageBoxIcon.Question : MessageBoxIcon.Error);

                        // A Yes answer starts a new run once the controls are restored below.
                        startAnotherUpdate = (result == DialogResult.Yes);
                     }

                     // Handlers are detached before disposal so that a late event cannot reach
                     // this dialog.
                     flashUpdater.StateChangeEvent -= OnUpdaterStateChanged;
                     flashUpdater.ProgressChangeEvent -= OnUpdaterProgressChanged;

                     // The original Start caption is read from the dialog's designer resources.
                     BtnStart.Text = _dlgRsrcMgr.GetString("BtnStart.Text");
                     BtnClose.Enabled = true;
                     this.ControlBox = true;
                     BtnBrowse.Enabled = true;
                     // Re-enabled because the cancel handler may have disabled it.
                     BtnStart.Enabled = true;

                     BtnStart.Click -= new EventHandler(BtnStart_Click_Cancel);
                     BtnStart.Click += new EventHandler(BtnStart_Click);

                     // Disposing and clearing here is required before StartUpdate runs again,
                     // since it asserts that _Updater is null.
                     _Updater.Dispose();
                     _Updater = null;

                     if(startAnotherUpdate)
                     {
                        // The new run starts from inside this handler on the UI thread, using the
                        // same package path.
                        StartUpdate();
                     }

                  }
                  break;
               case FlashUpdater.StageT.INITIALIZE:
                  StatusTextBox.Text = NanoMaintenance.FlashUpdateStartingStr;
                  break;
               case FlashUpdater.StageT.GET_DEVICE_CONFIG:
                  StatusTextBox.Text = NanoMaintenance.GettingDeviceConfigurationStr;
                  break;
               case FlashUpdater.StageT.PROCESS_SFX:
                  StatusTextBox.Text = NanoMaintenance.ProcessingSfxStr;
                  break;
               // Builds "programming display" text, followed by whichever detail applies: the
               // no-passthrough warning, the display's bootloader progress, or the passthrough
               // connection state.
               case FlashUpdater.StageT.PROGRAM_DISPLAY:
                  _bDisplayUpdateAttempted = true;
                  statusText = NanoMaintenance.ProgrammingDisplayStr;
                  statusText += NanoMaintenance.StatusTextDelimeterStr;
                  if(stageStatus == FlashUpdater.StatusT.WARNING_NO_PASSTHROUGH_CONNECTION)
                  {
                     statusText += NanoMaintenance.WarningNoPassthroughConnectionStr;
                  }
                  else if (displayConnectionMode == FlashUpdater.ConnectionModeT.BOOTLOADER_CONNECTION &&
                           baseConnectionState == FlashUpdater.ConnectionStateT.DISCONNECTED)
                  {
                     ProcessBootloaderMode(state.DisplayConnectionState, state.DisplayConnectionMode, args, "DisplayConnectionMode", ref statusText);
                  }
                  else if(baseConnectionMode == FlashUpdater.ConnectionModeT.PASSTHROUGH_CONNECTION)
                  {
                     switch(baseConnectionState)
                     {
                        case FlashUpdater.ConnectionStateT.CONNECTING:
                           statusText += NanoMaintenance.ConnectingToPassthroughStr;
                           break;
                        case FlashUpdater.ConnectionStateT.CONNECTED:
                           statusText += NanoMaintenance.ConnectedToPassthroughStr;
                           break;
                        case FlashUpdater.ConnectionStateT.DISCONNECTING:
                           statusText += NanoMaintenance.DisconnectingFromPassthroughStr;
                           break;
                        case FlashUpdater.ConnectionStateT.DISCONNECTED:
                           statusText += NanoMaintenance.DisconnectedFromPassthroughStr;
                           break;
                        case FlashUpdater.ConnectionStateT.DISCONNECTION_FAILED:
                           statusText += NanoMaintenance.DisconnectionFailureFromPassthroughStr;
                           break;
                        default:
                           Debug.Fail("Unexpected case: " + stage.ToString());
                           break;
                     }
                  }

                  // Any error status reported during this stage marks the display as the failing
                  // part for the final message.
                  if (FlashUpdater.State.IsError(stageStatus))
                  {
                     _bErrorInDisplayProcessing = true;
                  }

                  StatusTextBox.Text = statusText;
                  break;
               // Both base stages share the same text building; only the label and the error flag
               // depend on the stage.
               case FlashUpdater.StageT.PROGRAM_BASE_PASSTHROUGH:
               case FlashUpdater.StageT.PROGRAM_BASE_APPLICATION:
                  if (stage == FlashUpdater.StageT.PROGRAM_BASE_APPLICATION)
                  {
                     // Only the application stage counts as a base update attempt for the success
                     // handling.
                     _bBaseUpdateAttempted = true;
                     statusText = NanoMaintenance.ProgrammingBaseApplicationStr;
                  }
                  else
                  {
                     statusText = NanoMaintenance.ProgrammingBasePassthroughStr;
                  }
                  statusText += NanoMaintenance.StatusTextDelimeterStr;

                  // Uses the base connection's state and mode for the bootloader detail.
                  ProcessBootloaderMode(args.State.BaseConnectionState, args.State.BaseConnectionMode, args, "BaseConnectionMode", ref statusText);

                  if(FlashUpdater.State.IsError(stageStatus))
                  {
                     if (stage == FlashUpdater.StageT.PROGRAM_BASE_APPLICATION)
                     {
                        _bErrorInBaseProcessing = true;
                     }
                     else
                     {
                        _bErrorInPassthroughProcessing = true;
                     }
                  }


                  StatusTextBox.Text = statusText;
                  break;
               case FlashUpdater.StageT.WAIT_FOR_PASSTHROUGH_POWER_RESET:
                  // The prompt appears only while the stage is running and not cancelled, so a
                  // repeated or ending event does not show it again.
                  if(stageStatus != FlashUpdater.StatusT.CANCELLED && stageRunState == FlashUpdater.RunStateT.RUNNING)
                  {
                     // The box blocks this handler, and with it any thread waiting in Invoke,
                     // until the user confirms that the unit was power-cycled.
                     DialogResult result = MessageBox.Show(NanoMaintenance.PowerCyclePrompt + "\n" + NanoMaintenance.PressOkSolidLight,
                                                          this.Text,
                                                          MessageBoxButtons.OK,
                                                          MessageBoxIcon.Warning);

                     if (result == DialogResult.Cancel)
                     {
                        _Updater.CancelUpdate();
                     }
                  }
                  break;
               // The user is only told about the ID mismatch, and the answer sent back is always
               // no or cancel.
               case FlashUpdater.StageT.WAIT_FOR_INPUT_BASE_ID_MISMATCH:
                  if (stageRunState == FlashUpdater.RunStateT.RUNNING)
                  {
                     DialogResult result = MessageBox.Show(NanoMaintenance.BaseIDMismatchPrompt,
                                                          this.Text,
                                                          MessageBoxButtons.OK,
                                                          MessageBoxIcon.Warning);
                     args.IsNoOrCancel = true;
                  }
                  break;
               case FlashUpdater.StageT.CHECK_IF_BOOTLOADER_NOT_ALREADY_RUNNING:
                  StatusTextBox.Text = NanoMaintenance.CheckIfBootloaderRunningStr;
                  break;
               case FlashUpdater.StageT.WAIT_FOR_INPUT_BOOTLOADER_ALREADY_RUNNING:
                  // The prompt is shown only while the stage is running; Yes lets the run go on
                  // and No shows a second explanation and answers no.
                  if (stageRunState == FlashUpdater.RunStateT.RUNNING)
                  {
                     // Set before the answer is known, so the success path at CLEANUP will use the
                     // base-only messages.
                     _bBaseBootloaderAlreadyRunningMode = true;

                     string msgBoxStr = NanoMaintenance.BootloaderAlreadyRunning1Str + "\n\n" + NanoMaintenance.BootloaderAlreadyRunning2Str;
                     DialogResult result = MessageBox.Show(msgBoxStr,
                                                          this.Text,
                                                          MessageBoxButtons.YesNo,
                                                          MessageBoxIcon.Question);

                     if (result == DialogResult.No)
                     {
                        msgBoxStr = NanoMaintenance.BootloaderAlreadyRunning3Str + "\n\n" + NanoMaintenance.BootloaderAlreadyRunning4Str;
                        result = MessageBox.Show(msgBoxStr,
                                                 this.Text,
                                                 MessageBoxButtons.OK,
                                                 MessageBoxIcon.Information);

                        args.IsNoOrCancel = true;
                     }
                  }
                  break;
               case FlashUpdater.StageT.WAIT_FOR_INPUT_QUERY_IF_UPDATE_BASE:
                  if (stageRunState == FlashUpdater.RunStateT.RUNNING)
                  {
                     // A null current revision is shown as "Unknown"; the new revision comes from
                     // the package.
                     string oldRevisionStr = (state._BaseRevision == null) ? "Unknown" : state._BaseRevision.ToString();
                     // The question text changes when the display stage already reported an error.
                     string msgboxStr = (_bErrorInDisplayProcessing) ? NanoMaintenance.QueryIfUpdateBaseWhenDisplayErrorStr :
                                                                       NanoMaintenance.QueryIfUpdateBaseStr;
                     msgboxStr += "\n\n" + NanoMaintenance.ExistingBaseFwVersionStr + oldRevisionStr +
                                  "\n" + NanoMaintenance.NewBaseFwVersionStr + state._BaseFileRevision;

                     DialogResult result = MessageBox.Show(msgboxStr,
                                                          this.Text,
                                                          MessageBoxButtons.YesNo,
                                                          MessageBoxIcon.Question);
                     if (result == DialogResult.No)
                     {
                        // Answering No tells the updater to skip the base update.
                        args.IsNoOrCancel = true;
                     }
                  }
                  break;
               case FlashUpdater.StageT.WAIT_FOR_INPUT_QUERY_IF_UPDATE_DISPLAY:
                  if (stageRunState == FlashUpdater.RunStateT.RUNNING)
                  {
                     // Same query for the display; answering No skips the display update.
                     string oldRevisionStr = (state._DisplayRevision == null) ? "Unknown" : state._DisplayRevision.ToString();
                     string msgboxStr = NanoMaintenance.QueryIfUpdateDisplayStr +
                                        "\n\n" + NanoMaintenance.ExistingDisplayFwVersionStr + oldRevisionStr +
                                        "\n" + NanoMaintenance.NewDisplayFwVersionStr + state._DisplayFileRevision;

                     DialogResult result = MessageBox.Show(msgboxStr,
                                                          this.Text,
                                                          MessageBoxButtons.YesNo,
                                                          MessageBoxIcon.Question);
                     if (result == DialogResult.No)
                     {
                        args.IsNoOrCancel = true;
                     }
                  }
                  break;
               default:
                  Debug.Fail("Unexpected case: " + stage.ToString());
                  break;
            }
         }
      }

      /// <summary>
      /// Appends bootloader progress for one connection to io_Text. An application connection
      /// reports entering bootloader mode, and any other mode reports the connection state; when
      /// connected it adds the current erase, write or verify step. connectionModeStr is used only
      /// in the debug failure message.
      /// </summary>
      private void ProcessBootloaderMode(FlashUpdater.ConnectionStateT connectionState, FlashUpdater.ConnectionModeT connectionMode, FlashUpdater.State.ChangeEventArgs args, string connectionModeStr, ref string io_Text)
      {
         FlashUpdater.BootloaderModeT bootloaderMode = args.State.BootLoaderMode;

         if (connectionMode == FlashUpdater.ConnectionModeT.APPLICATION_CONNECTION)
         {
            switch (bootloaderMode)
            {
               case FlashUpdater.BootloaderModeT.ENTERING_BOOTLOADER_MODE:
                  io_Text += NanoMaintenance.EnteringBootloaderModeStr;
                  break;
               case FlashUpdater.BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE:
                  io_Text += NanoMaintenance.EnteredBootloaderModeStr;
                  break;
               case FlashUpdater.BootloaderModeT.NOT_IN_BOOTLOADER_MODE:
                  break;
               default:
                  Debug.Fail("Unexpected case for BootloaderMode:" + bootloaderMode.ToString());
                  break;
            }
         }
         else
         {
            switch (connectionState)
            {
               case FlashUpdater.ConnectionStateT.CONNECTING:
                  io_Text += NanoMaintenance.ConnectingToBootloaderStr;
                  break;
               case FlashUpdater.ConnectionStateT.CONNECTED:
                  switch (bootloaderMode)
                  {
                     case FlashUpdater.BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE:
                        io_Text += NanoMaintenance.ConnectedToBootloaderStr;
                        break;
                     case FlashUpdater.BootloaderModeT.ERASING:
                        // The block number is shown in decimal, while the write and verify
                        // addresses below are shown in hex, so address 4096 appears as "0x1000".
                        io_Text += NanoMaintenance.ErasingFwStr + " " + args.State.LastErasedBlock.ToString();
                        break;
                     case FlashUpdater.BootloaderModeT.IDLE_ERASED:
                        io_Text += NanoMaintenance.EraseFwCompleteStr;
                        break;
                     case FlashUpdater.BootloaderModeT.WRITING:
                        io_Text += NanoMaintenance.WritingFwStr + " 0x" + args.State.LastAddressWritten.ToString("X");
                        break;
                     case FlashUpdater.BootloaderModeT.IDLE_WRITTEN:
                        io_Text += NanoMaintenance.WritingFwCompleteStr;
                        break;
                     case FlashUpdater.BootloaderModeT.VERIFYING:
                        io_Text += NanoMaintenance.VerifyingFwStr + " 0x" + args.State.LastAddressVerified.ToString("X");
                        break;
                     case FlashUpdater.BootloaderModeT.IDLE_VERIFIED:
                        io_Text += NanoMaintenance.VerifyFwCompleteStr;
                        break;
                     // An interrupted operation adds nothing to the text.
                     case FlashUpdater.BootloaderModeT.IDLE_OPERATION_INTERRUPTED:
                        break;
                     default:
                        Debug.Fail("Unexpected case for BootloaderMode:" + bootloaderMode.ToString());
                        break;
                  }
                  break;
               case FlashUpdater.ConnectionStateT.DISCONNECTING:
                  io_Text += NanoMaintenance.DisconnectingFromBootloaderStr;
                  break;
               case FlashUpdater.ConnectionStateT.DISCONNECTED:
                  io_Text += NanoMaintenance.DisconnectedFromBootloaderStr;
                  break;
               case FlashUpdater.ConnectionStateT.DISCONNECTION_FAILED:
                  io_Text += NanoMaintenance.DisconnectionFailureFromBootloaderStr;
                  break;
               default:
                  Debug.Fail("Unexpected case for " + connectionModeStr + ": " + connectionMode.ToString());
                  break;
            }
         }
      }

      /// <summary>
      /// Empty handler, wired to Load by the designer code.
      /// </summary>
      private void DlgNanoFlashManager_Load(object sender, EventArgs e)
      {

      }

      private void DlgNanoFlashManager_FormClosed(object sender, FormClosedEventArgs e)
      {
         // Closes the trace pair begun by the Start event in the constructor, using the same event
         // id.
         _TraceSrc.TraceEvent(TraceEventType.Stop, s_EventId, "DlgNanoFlashManager");
      }

      /// <summary>
      /// Raised by the SfxPathname setter only when a handler is attached; the text-box binding
      /// listens for it by name.
      /// </summary>
      public event EventHandler SfxPathnameChanged;

      private void DlgNanoFlashManager_HelpButtonClicked(object sender, CancelEventArgs e)
      {
         // Opens this dialog's help topic, using the host form as owner.
         Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId,
            App.HelpKeywords[HelpID.DLG_UPDATE_NI_FW]);
         // Cancelling stops the form from entering its default help-cursor mode after the topic is
         // shown.
         e.Cancel = true;
      }

      /// <summary>
      /// F1 opens the same help topic as the title-bar help button.
      /// </summary>
      private void DlgNanoFlashManager_HelpRequested(object sender, HelpEventArgs hlpevent)
      {
         Help.ShowHelp(_Host, App.HelpFile, HelpNavigator.TopicId,
            App.HelpKeywords[HelpID.DLG_UPDATE_NI_FW]);
      }
   }
   #endregion
}
