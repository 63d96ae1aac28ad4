/*
 * Runs a firmware update of a base unit, and optionally its display, on a worker thread, and
 * reports progress through two delayed event processors. BeginUpdate starts Run, which walks a
 * fixed series of stages: it checks whether the base bootloader already answers, reads the device
 * configuration over the application link, extracts the SFX package and picks matching firmware
 * files, optionally flashes a passthrough image and then the display, then flashes the base
 * application, and always ends with CLEANUP. Each stage is opened with State.StartStage and closed
 * with State.EndStage, and changes to State or Progress queue change events, with ProcessorBlock
 * grouping related changes. The native erase, write and verify calls reach back into the instance
 * through a GCHandle passed as the callback parameter, and their callbacks advance Progress.
 * Cancellation is a one-shot trigger set by CancelUpdate and consumed by whichever polling point
 * reads it first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using BusinessObjects;



namespace RenbeTo.NanoMaintenance
{
    public sealed class FlashUpdater : IDisposable
    {

        /// <summary>
        /// Subscriptions are forwarded to the progress processor under the instance lock. Handlers
        /// receive a Progress.ChangeEventArgs that carries the integer value, the maximum and a
        /// snapshot of State taken when the args were built.
        /// </summary>
        public event EventHandler<Progress.ChangeEventArgs> ProgressChangeEvent
        {
            add
            {
                lock (this)
                {
                    _ProgressChangeEventProcessor.Event += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _ProgressChangeEventProcessor.Event -= value;
                }
            }
        }

        /// <summary>
        /// Subscriptions are forwarded to the state processor under the instance lock. For the
        /// WAIT_FOR_INPUT stages, Run and CheckRevisionAndQueryUser read IsNoOrCancel from the
        /// processor's LastEventArgs to decide whether to go on.
        /// </summary>
        public event EventHandler<State.ChangeEventArgs> StateChangeEvent
        {
            add
            {
                lock (this)
                {
                    _StateChangeEventProcessor.Event += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _StateChangeEventProcessor.Event -= value;
                }
            }
        }


        /// <summary>
        /// Builds the instance without starting any work; the serial port is only configured here
        /// and is opened later by ProcessDisplayFile. comPortNumber, baudRate and
        /// oscillatorFrequency are used for the bootloader connections, while the passthrough
        /// SerialPort always runs at 28800 baud, 8 data bits, no parity and one stop bit.
        /// </summary>
        public FlashUpdater(
            string connectionString,
            uint comPortNumber,
            BaudRate baudRate,
            double oscillatorFrequency,
            string sfxPathname)
        {
            // Disable tracing if the user has selected to turn it off.
            if (!AppUtilities.App.Switch_UpdaterTrace)
                s_TraceSrc.Listeners.Clear();

            // s_EventId and s_TraceSrc are static, so the listener clearing above affects every
            // instance, and each new instance bumps the id that all later traces carry.
            ++s_EventId;
            TraceInfo("FlashUpdater.FlashUpdater()");

            // These preconditions are checked only in debug builds; a release build stores
            // whatever is passed.
            System.Diagnostics.Debug.Assert(connectionString != null);
            System.Diagnostics.Debug.Assert(comPortNumber >= 1 && comPortNumber <= 32);
            System.Diagnostics.Debug.Assert(baudRate != BaudRate.BaudRateNotAssigned);
            System.Diagnostics.Debug.Assert(oscillatorFrequency > 0);
            System.Diagnostics.Debug.Assert(sfxPathname != null);

            _IsDisposed = false;


            // The processors are created while _State and _Progress are still null, so the
            // references they cache here are null and are filled in on their first QueueProcessing
            // call.
            _StateChangeEventProcessor = new State.ChangeEventProcessor(this);
            _ProgressChangeEventProcessor = new Progress.ChangeEventProcessor(this);

            // Progress must exist before State, because State's stage methods advance it; State
            // then raises its events through the state processor.
            _Progress = new Progress(_ProgressChangeEventProcessor);
            _State = new State(_StateChangeEventProcessor, _Progress);

            // These asserts pin the starting values set by State's constructor, which the first
            // StartStage and the connection setters depend on, for example both connections
            // disconnected and both modes NEVER_SET.
            System.Diagnostics.Debug.Assert(_State.Stage == StageT.CONSTRUCT);
            System.Diagnostics.Debug.Assert(_State.StageRunState == RunStateT.RUNNING);
            System.Diagnostics.Debug.Assert(_State.StageStatus == StatusT.SUCCESS);
            System.Diagnostics.Debug.Assert(_State.OverallStatus == StatusT.SUCCESS);
            System.Diagnostics.Debug.Assert(_State.BootLoaderMode == BootloaderModeT.NOT_IN_BOOTLOADER_MODE);
            System.Diagnostics.Debug.Assert(_State.BaseConnectionState == ConnectionStateT.DISCONNECTED);
            System.Diagnostics.Debug.Assert(_State.BaseConnectionMode == ConnectionModeT.NEVER_SET);
            System.Diagnostics.Debug.Assert(_State.DisplayConnectionState == ConnectionStateT.DISCONNECTED);
            System.Diagnostics.Debug.Assert(_State.DisplayConnectionMode == ConnectionModeT.NEVER_SET);


            _ConnectionString = connectionString;
            _ComPortNumber = comPortNumber;
            _BaudRate = baudRate;
            _OscFreq = oscillatorFrequency;
            _SfxPathname = sfxPathname;

            // Clears the extraction folder and the three firmware paths, so that
            // GetFwFilenamesFromPackage later starts from null outputs.
            ResetSfxRelatedMembers();

            TraceInfo("  Connection String    : \"" + _ConnectionString + "\"");
            TraceInfo("  COM Port Number      : " + _ComPortNumber.ToString());
            TraceInfo("  Baud Rate            : " + _BaudRate.ToString());
            TraceInfo("  Oscillator Frequency : " + _OscFreq.ToString());
            TraceInfo("  SFX Pathname         : " + _SfxPathname);


            // _NanoLC is the application-level link used by GetDeviceConfiguration and
            // SetBaseBootloaderModeUsingApplication. _SerialPort is the raw port used only for the
            // passthrough handshake in ProcessDisplayFile.
            _NanoLC = new ControllerComSerial(null, DeviceType.NanoLineController);
            _SerialPort = new SerialPort(connectionString);
            _SerialPort.Parity = Parity.None;
            _SerialPort.StopBits = StopBits.One;
            _SerialPort.DataBits = 8;
            _SerialPort.BaudRate = 28800;
            // Each single ReadByte waits at most 500 ms, and ReadBytes stops at the first timeout,
            // so a silent device costs about half a second per read attempt.
            _SerialPort.ReadTimeout = 500;
            _SerialPort.WriteTimeout = 500;

            // The callback counters are zeroed again at the start of each Run and of each flash
            // operation. They count native callbacks so that the estimated progress steps can be
            // reconciled afterwards.
            _NumberOfEraseIncrements = 0;
            _NumberOfWriteIncrements = 0;
            _NumberOfVerifyIncrements = 0;

            _bAllowCancelDuringErase = false;

            _Thread = null;
            // Cancel is false here; the private setter asserts a running thread only when the
            // value is true, so clearing it before any run is allowed.
            Cancel = false;
            // Signalled while no run is in progress (BeginUpdate resets it), so Dispose does not wait
            // for a run that never started, such as when BeginUpdate finds no FlashMagic library.
            _ThreadExitEvent = new System.Threading.ManualResetEvent(true);

            // Ending CONSTRUCT leaves StageRunState at ENDED, which State.Reset asserts each time
            // BeginUpdate prepares a run.
            _State.EndStage();
        }


        /// <summary>
        /// Blocks until any running update has signalled _ThreadExitEvent, then releases the
        /// controller and the serial port. SuppressFinalize skips the finalizer, whose
        /// Dispose(false) would only wait and mark the object disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns true when a new worker thread was started and false when one is already running.
        /// The library probe runs before taking the lock, so a library that cannot be loaded
        /// reaches the caller as DllNotFoundException, after a critical trace, without any state
        /// having changed.
        /// </summary>
        public bool BeginUpdate()
        {
            try
            {
                CheckIfFlashMagicLibraryExists();
            }
            catch (DllNotFoundException e)
            {
                s_TraceSrc.TraceEvent(TraceEventType.Critical, s_EventId, "Flash Magic library not found");
                throw e;
            }

            lock (this)
            {
                if (_Thread == null)
                {
                    // Resetting the exit event before the thread starts makes Dispose and Wait
                    // block until Run sets it again at the very end of the run.
                    if (_ThreadExitEvent.Reset())
                    {
                        // Order matters here: the cancel flags and the SFX folder are cleared and
                        // State is put back into a running INITIALIZE stage before the thread
                        // starts, because Run asserts that it begins in that stage. Progress.Reset
                        // restores the 50-unit maximum and a step of 1.
                        Cancel = false;
                        _SfxExtractLocation = null;
                        _State.Reset();
                        _Progress.Reset();
                        // The new thread runs Run; threads are foreground by default, so the
                        // process stays alive until the update finishes.
                        _Thread = new System.Threading.Thread(Run);
                        _Thread.Start();
                        return true;
                    }
                    else
                    {
                        System.Diagnostics.Debug.Fail("_ThreadExitEvent was not reset");
                        return false;
                    }
                }
                else
                {
                    TraceInfo("FlashUpdater already running");
                    return false;
                }
            }
        }

        /// <summary>
        /// Requests cancellation and returns the value Cancel had before the call, so a caller can
        /// tell a repeated request from the first. While no run is active nothing changes. Setting
        /// Cancel again while it is already true re-arms the one-shot trigger that
        /// IsCancelTriggered consumes.
        /// </summary>
        public bool CancelUpdate()
        {
            bool retVal;
            lock (this)
            {
                retVal = Cancel;
                if (IsRunning)
                {
                    Cancel = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reading returns the sticky cancel flag. The setter also sets or clears
        /// _bCancelTriggered, the one-shot copy that IsCancelTriggered consumes. Monitor locks are
        /// re-entrant, so CancelUpdate can call the setter while it already holds the lock.
        /// </summary>
        public bool Cancel   // Someday we might allow cancellation queues - which would be the reason for using a property for cancel.
        {
            get
            {
                lock (this)
                {
                    return _bCancel;
                }
            }
            private set
            {
                lock (this)
                {
                    System.Diagnostics.Debug.Assert(!value || IsRunning);
                    _bCancel = value;
                    _bCancelTriggered = value;
                }
            }
        }

        /// <summary>
        /// A run counts as active from the moment BeginUpdate assigns the thread until Run clears
        /// _Thread, just before it signals the exit event.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                lock (this)
                {
                    return _Thread != null;
                }
            }
        }


        /// <summary>
        /// Waits on the exit event for up to millisecTimeout and discards whether it was signalled,
        /// so the caller cannot tell whether the run has finished. Without a prior CancelUpdate, a
        /// run may outlast the timeout.
        /// </summary>
        public void Wait(int millisecTimeout)      // Ex: Test use only
        {
            // Should generall call CancelUpdate before calling Wait.

            _ThreadExitEvent.WaitOne(millisecTimeout, false);
        }


        #region - Private static methods -

        /// <summary>
        /// Calls into the native library only to force it to load. If the library cannot be found,
        /// the call throws DllNotFoundException, which BeginUpdate traces and rethrows.
        /// </summary>
        private static void CheckIfFlashMagicLibraryExists()
        {
            IntPtr pExec = FlashMagic.Disconnect();
            FlashMagic.Result Result = (FlashMagic.Result)Marshal.PtrToStructure(pExec, typeof(FlashMagic.Result));
        }

        /// <summary>
        /// Takes the revision from the third comma-separated field of the file name. For example,
        /// nanoBase,3,2.15.fw gives the name nanoBase,3,2.15, the fields nanoBase, 3 and 2.15, and
        /// Revision 2.15. ProcessFileInSfxPackage calls this only after IsFirmwareFileMatch has
        /// checked that shape, so the Revision constructor's FormatException is not expected there.
        /// </summary>
        private static Revision GetVersionFromFilename(string pathname, string prefix)
        {
            string filename = Path.GetFileNameWithoutExtension(pathname);
            string[] filenameComponents = filename.Split(',');
            System.Diagnostics.Debug.Assert(filenameComponents.Length == 3);
            string revStr = filenameComponents[2];

            Revision rev = new Revision(revStr);

            return rev;
        }

        // With or without time out exception - Returns # bytes read.
        private static int ReadBytes(SerialPort serialPort, byte[] buf, int offset, int count)
        {
            // Reads one byte at a time, so a timeout part of the way through still reports the
            // bytes already stored. For example, expecting 6 bytes and receiving only three
            // returns 3 once the fourth ReadByte times out. The caller must supply a buffer with
            // room for offset plus count bytes.
            int i = 0;
            try
            {
                for (i = 0; (i < count); i++)
                {
                    int b = serialPort.ReadByte();
                    buf[offset + i] = (byte)b;
                }
            }
            catch (TimeoutException)
            {
                // nothing more to read. Just ignore.
                return i;
            }
            return i;
        }

        /// <summary>
        /// Lets TraceException write through any of the three trace levels below.
        /// </summary>
        delegate void TraceFunc(string msg);

        /// <summary>
        /// Traces the message together with the exception text, then repeats for each inner
        /// exception with the same prefix. A chain of three exceptions therefore produces three
        /// lines, from the outermost inward.
        /// </summary>
        private static void TraceException(string msg, Exception e, TraceFunc traceFunc)
        {
            traceFunc(msg + ": " + e.Message);
            if(e.InnerException!=null)
            {
                TraceException(msg, e.InnerException, traceFunc);
            }
        }

        /// <summary>
        /// The three trace helpers log under the shared s_EventId. When the updater trace switch is
        /// off, the constructor has cleared the source's listeners and these calls write nothing.
        /// </summary>
        static void TraceError(string msg)
        {
            try
            {
                s_TraceSrc.TraceEvent(TraceEventType.Error, s_EventId, msg);
            }
            finally
            {
            }
        }

        static void TraceInfo(string msg)
        {
            try
            {
                s_TraceSrc.TraceEvent(TraceEventType.Information, s_EventId, msg);
            }
            finally
            {
            }
        }

        static void TraceWarning(string msg)
        {
            try
            {
                s_TraceSrc.TraceEvent(TraceEventType.Warning, s_EventId, msg);
            }
            finally
            {
            }
        }

        #endregion


        #region - Private nested classes -

        /// <summary>
        /// A major.minor pair; no member changes the numbers after construction. Ordering compares
        /// the major number first and the minor number only on a tie, so 2.9 sorts below 3.0 and
        /// 2.15 sorts above 2.9.
        /// </summary>
        public class Revision : IComparable
        {
            public Revision(uint majorRevNum, uint minorRevNum)
            {
                _MajorRevNum = majorRevNum;
                _MinorRevNum = minorRevNum;
            }

            public Revision(string revisionStr)
            {
                // Accepts exactly two dot-separated unsigned numbers. "2.15" gives 2 and 15, while
                // "2", "2.1.0", "-1.0" or "a.b" throw FormatException.
                string[] revisionComponents = revisionStr.Split('.');
                if (!((revisionComponents.Length == 2) &&
                    uint.TryParse(revisionComponents[0], out _MajorRevNum) &&
                    uint.TryParse(revisionComponents[1], out _MinorRevNum)))
                {
                    throw new FormatException("String does not have revision format");
                }
            }

            /// <summary>
            /// Returns a negative, zero or positive result in the usual way. A null argument counts
            /// as smaller and returns Int16.MaxValue (32767); any argument that is not a Revision
            /// throws ArgumentException. CheckRevisionAndQueryUser compares against a device
            /// revision that may be null, which lands in the null branch.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj is Revision)
                {
                    Revision rev = (Revision)obj;
                    int cmpRes = _MajorRevNum.CompareTo(rev._MajorRevNum);
                    if (cmpRes == 0)
                    {
                        cmpRes = _MinorRevNum.CompareTo(rev._MinorRevNum);
                    }
                    return cmpRes;
                }
                else if (obj == null)
                {
                    return System.Int16.MaxValue;   // If supplied rev is null, then this is greater.
                }
                else
                {
                    throw new ArgumentException("object is not a Revision");
                }
            }

            /// <summary>
            /// Equal only to another Revision with the same two numbers; null and any other type
            /// compare unequal.
            /// </summary>
            public override bool Equals(object obj)
            {
                // Use the pattern described in the .Net 2.0 framework documentation for Object.Equals().

                // If parameter is null return false.
                if (obj == null)
                {
                    return false;
                }

                // If parameter cannot be cast to Revision return false.
                Revision p = obj as Revision;
                if (p == null)
                {
                    return false;
                }

                // Then compare.
                return (_MajorRevNum == p._MajorRevNum) && (_MinorRevNum == p._MinorRevNum);
            }

            /// <summary>
            /// XOR of the two numbers, so 2.3 and 3.2 share a hash, as do 1.1 and 0.0. Only
            /// hash-table spread is affected, because Equals still tells them apart.
            /// </summary>
            public override int GetHashCode()
            {
                return (int)(_MajorRevNum ^ _MinorRevNum);
            }


            /// <summary>
            /// Writes the major number followed by the minor number as two digits, with no
            /// separator. For example, 2.3 prints as 203 and 12.15 prints as 1215.
            /// </summary>
            public override string ToString()
            {
                string retString = _MajorRevNum.ToString();
                // Minor rev should always be 2 digits
                retString += _MinorRevNum.ToString("D2");

                return retString;
            }


            public uint MinorRevNum { get { return _MinorRevNum; } }
            public uint MajorRevNum { get { return _MajorRevNum; } }


            private uint _MajorRevNum;
            private uint _MinorRevNum;
        }


        /// <summary>
        /// Holds the updater's current position and results: the stage and whether it is running,
        /// the stage and overall status, the base and display connection state and mode, bootloader
        /// progress, and the firmware and device revisions. The stage, status, connection,
        /// bootloader and last-block/address setters queue the state processor when a value
        /// changes. The copy constructor makes the snapshots that event args carry.
        /// </summary>
        public sealed class State
        {
            /// <summary>
            /// Starts in a running CONSTRUCT stage with SUCCESS statuses, and the updater's
            /// constructor ends that stage right away.
            /// </summary>
            internal State(State.ChangeEventProcessor changeEventProcessor, Progress progress)
            {
                System.Diagnostics.Debug.Assert(changeEventProcessor != null);
                System.Diagnostics.Debug.Assert(progress != null);

                _ChangeEventProcessor = changeEventProcessor;
                _Progress = progress;
                _OverallStatus = StatusT.SUCCESS;
                _Stage = StageT.CONSTRUCT;
                _StageRunState = RunStateT.RUNNING;
                _StageStatus = StatusT.SUCCESS;
                ResetNonStageAndStatusMembers();
            }


            /// <summary>
            /// Copies every field. The processor, the Progress object and the Revision objects are
            /// shared by reference, but the snapshot's own fields stay fixed while the live State
            /// moves on. Each event args object builds one of these.
            /// </summary>
            public State(State source)
            {
                _ChangeEventProcessor = source._ChangeEventProcessor;
                _Progress = source._Progress;
                _OverallStatus = source.OverallStatus;
                _Stage = source.Stage;
                _StageRunState = source.StageRunState;
                _StageStatus = source.StageStatus;
                _BootLoaderMode = source.BootLoaderMode;
                _BaseConnectionState = source.BaseConnectionState;
                _BaseConnectionMode = source.BaseConnectionMode;
                _DisplayConnectionState = source.DisplayConnectionState;
                _DisplayConnectionMode = source.DisplayConnectionMode;
                _LastErasedBlock = source._LastErasedBlock;
                _LastAddressWritten = source._LastAddressWritten;
                _LastAddressVerified = source._LastAddressVerified;
                _BaseFileRevision = source._BaseFileRevision;
                _DisplayFileRevision = source._DisplayFileRevision;
                _PassThroughFileRevision = source._PassThroughFileRevision;
                _BaseRevision = source._BaseRevision;
                _BaseId = source._BaseId;
                _DisplayRevision = source._DisplayRevision;
            }


            /// <summary>
            /// Called by BeginUpdate between runs. It is valid only after the previous run's
            /// CLEANUP, or the constructor's CONSTRUCT stage, has ended. It reopens INITIALIZE as
            /// running with SUCCESS statuses, clears the connections, bootloader progress and
            /// revisions, and queues one state event.
            /// </summary>
            internal void Reset()
            {
                System.Diagnostics.Debug.Assert((Stage == StageT.CLEANUP || Stage == StageT.CONSTRUCT) && StageRunState == RunStateT.ENDED);

                _OverallStatus = StatusT.SUCCESS;
                _Stage = StageT.INITIALIZE;
                _StageRunState = RunStateT.RUNNING;
                _StageStatus = StatusT.SUCCESS;
                ResetNonStageAndStatusMembers();
                _ChangeEventProcessor.QueueProcessing();
            }


            /// <summary>
            /// Puts both connections back to DISCONNECTED with mode NEVER_SET. ProcessBaseFile
            /// treats any mode other than NEVER_SET as a sign that a connection was attempted
            /// during this run.
            /// </summary>
            private void ResetNonStageAndStatusMembers()
            {
                _BootLoaderMode = BootloaderModeT.NOT_IN_BOOTLOADER_MODE;
                _BaseConnectionState = ConnectionStateT.DISCONNECTED;
                _BaseConnectionMode = ConnectionModeT.NEVER_SET;
                _DisplayConnectionState = ConnectionStateT.DISCONNECTED;
                _DisplayConnectionMode = ConnectionModeT.NEVER_SET;
                _LastErasedBlock = 0;
                _LastAddressWritten = 0;
                _LastAddressVerified = 0;
                _BaseFileRevision = null;
                _DisplayFileRevision = null;
                _PassThroughFileRevision = null;
                _BaseRevision = null;
                _DisplayRevision = null;
            }


            #region - Public Properties and Functions -


            /// <summary>
            /// The setter is private and is reached only through UpdateStageStatus. It traces each
            /// change and asserts that a warning is never stored, so OverallStatus only ever holds
            /// SUCCESS, CANCELLED or an error.
            /// </summary>
            public StatusT OverallStatus
            {
                get { return _OverallStatus; }
                private set
                {
                    if (_OverallStatus != value)
                    {
                        TraceInfo("Setting OverallStatus = " + value.ToString());
                        System.Diagnostics.Debug.Assert(!IsWarning(value));
                        _OverallStatus = value;
                    }
                }
            }

            #region Stage

            public StageT Stage
            {
                get { return _Stage; }
                private set { _Stage = value; }
            }

            /// <summary>Begin a new StageT, returns the previous stage</summary>
            internal StageT StartStage(StageT newStage)
            {
                // Preconditions: the previous stage has ended, and both connections are closed or
                // have failed to close, so every stage must tear down its connections before the
                // next one begins. The stage status goes back to SUCCESS, while OverallStatus
                // carries over.
                System.Diagnostics.Debug.Assert(newStage != StageT.CONSTRUCT);
                System.Diagnostics.Debug.Assert(StageRunState == RunStateT.ENDED);
                System.Diagnostics.Debug.Assert(BaseConnectionState == ConnectionStateT.DISCONNECTED ||
                                                BaseConnectionState == ConnectionStateT.DISCONNECTION_FAILED);
                System.Diagnostics.Debug.Assert(DisplayConnectionState == ConnectionStateT.DISCONNECTED ||
                                                DisplayConnectionState == ConnectionStateT.DISCONNECTION_FAILED);
                StageStatus = StatusT.SUCCESS;
                StageRunState = RunStateT.RUNNING;

                StageT retVal = Stage;
                Stage = newStage;

                // Each stage adds two to the expected progress count and advances once now;
                // EndStage supplies the second advance.
                _Progress.IncrementAndIncreaseMaximum(2);

                _ChangeEventProcessor.QueueProcessing();
                return retVal;
            }

            /// <summary>
            /// Marks the stage ENDED and queues the event before adjusting progress. CONSTRUCT
            /// leaves progress alone. CLEANUP jumps straight to the maximum without queuing a
            /// progress event. Every other stage takes its second increment.
            /// </summary>
            internal void EndStage()
            {
                System.Diagnostics.Debug.Assert(StageRunState != RunStateT.ENDED);
                StageRunState = RunStateT.ENDED;
                StageT tempStage = Stage;
                _ChangeEventProcessor.QueueProcessing();

                switch (tempStage)
                {
                    case StageT.CONSTRUCT:
                        // Nothing to do for the construction stage.
                        break;

                    case StageT.CLEANUP:
                        // After cleanup, the ChangeEventProcessors are disposed - so don't increment the progress bar value.
                        _Progress.SetValueToMaximum();
                        break;

                    default:
                        _Progress.Increment();
                        break;
                }
            }

            #endregion

            #region StageStatus and OverallStatus

            public StatusT StageStatus
            {
                get { return _StageStatus; }
                private set { _StageStatus = value; }
            }

            /// <summary>Updates the StageStatus and OverallStatus to newStatus (if needed based on already set status). Returns the previous stage status</summary>
            internal StatusT UpdateStageStatus(StatusT newStatus)
            {
                // Valid only inside a running stage other than CONSTRUCT. Statuses rank as SUCCESS
                // (0), warnings (1 to 4), CANCELLED (256) and errors (above 256), and the two
                // statuses below follow different rules. Returns the stage status as it was before
                // the call.
                System.Diagnostics.Debug.Assert(Stage != StageT.CONSTRUCT);
                System.Diagnostics.Debug.Assert(StageRunState == RunStateT.RUNNING);

                StatusT retVal = StageStatus;

                #region Handle OverallStatus

                // Rules for OverallStatus: once an error is stored, only CANCELLED can replace it;
                // once CANCELLED is stored, nothing replaces it; from SUCCESS, any non-warning
                // replaces it. Warnings therefore never reach OverallStatus. For example,
                // ERROR_ERASE_FAILED followed by CANCELLED leaves CANCELLED, while CANCELLED
                // followed by ERROR_WRITE_FAILED keeps CANCELLED and only traces the error.
                if (IsError(OverallStatus))
                {
                    if (IsError(newStatus))
                    {
                        TraceInfo("Multiple errors occurred.  First error = " + OverallStatus.ToString() + ".  New error = " + newStatus.ToString());
                    }
                    else if (newStatus == StatusT.CANCELLED)    // Overwrite warning status with cancelled.
                    {
                        TraceInfo("Cancelling after initial error = " + OverallStatus.ToString());
                        OverallStatus = newStatus;
                    }
                    else if (IsWarning(newStatus))
                    {
                        TraceInfo("Warning occurred after an error.  First error = " + OverallStatus.ToString() + ".  New warning = " + newStatus.ToString());
                        // Don't overwrite error with warning
                    }
                }
                else if (OverallStatus == StatusT.CANCELLED)
                {
                    if (IsError(newStatus))
                    {
                        TraceInfo("Error occurred while cancelling.  Error = " + newStatus.ToString());
                    }
                    else if (newStatus == StatusT.CANCELLED)
                    {
                        TraceInfo("Cancelling again.");
                    }
                    else if (IsWarning(newStatus))
                    {
                        TraceInfo("Warning occurred while cancelling.  Warning = " + newStatus.ToString());
                    }
                }
                else
                {
                    System.Diagnostics.Debug.Assert(OverallStatus == StatusT.SUCCESS);
                    if (!IsWarning(newStatus))
                    {
                        OverallStatus = newStatus;
                    }
                }

                #endregion

                #region Handle StageStatus

                // Rules for StageStatus: from SUCCESS or a warning, any new status replaces it,
                // including another warning or SUCCESS; an error yields only to CANCELLED;
                // CANCELLED stays. A warning is therefore visible in StageStatus even though
                // OverallStatus ignores it.
                if (IsError(StageStatus))
                {
                    System.Diagnostics.Debug.Assert(IsError(newStatus) || newStatus == StatusT.CANCELLED);
                    if (newStatus == StatusT.CANCELLED)
                    {
                        StageStatus = StatusT.CANCELLED;    // overwrite warning status with cancelled
                    }

                }
                else if (StageStatus == StatusT.CANCELLED)
                {
                    System.Diagnostics.Debug.Assert(newStatus == StatusT.CANCELLED);
                }
                else
                {
                    StageStatus = newStatus;
                }

                #endregion

                // The test compares the requested status with the previous stage status, not with
                // what was stored. For example, an error followed by a different error queues an
                // event even though the stored stage status stays the same.
                if (newStatus != retVal)
                {
                    _ChangeEventProcessor.QueueProcessing();
                }

                return retVal;
            }

            #endregion

            #region StageRunState

            public RunStateT StageRunState
            {
                get { return _StageRunState; }
                private set { _StageRunState = value; }
            }

            #endregion

            #region BootLoaderMode

            /// <summary>
            /// Only the two base programming stages, PROGRAM_DISPLAY and the bootloader check may
            /// change the bootloader mode. Modes past IDLE_ENTERED_BOOTLOADER_MODE require a
            /// connected bootloader connection on the base or the display. Entering ERASING,
            /// WRITING or VERIFYING zeroes the matching last block or address, so reporting for
            /// that operation restarts from zero.
            /// </summary>
            public BootloaderModeT BootLoaderMode
            {
                get { return _BootLoaderMode; }
                internal set
                {
                    System.Diagnostics.Debug.Assert(Stage == StageT.PROGRAM_BASE_APPLICATION ||
                                                    Stage == StageT.PROGRAM_BASE_PASSTHROUGH ||
                                                    Stage == StageT.PROGRAM_DISPLAY ||
                                                    Stage == StageT.CHECK_IF_BOOTLOADER_NOT_ALREADY_RUNNING);

                    switch (value)
                    {
                        case BootloaderModeT.NOT_IN_BOOTLOADER_MODE:
                        case BootloaderModeT.ENTERING_BOOTLOADER_MODE:
                        case BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE:
                            System.Diagnostics.Debug.Assert(true);
                            break;
                        default:
                            System.Diagnostics.Debug.Assert((BaseConnectionState == ConnectionStateT.CONNECTED && BaseConnectionMode == ConnectionModeT.BOOTLOADER_CONNECTION) ||
                                                            (DisplayConnectionState == ConnectionStateT.CONNECTED && DisplayConnectionMode == ConnectionModeT.BOOTLOADER_CONNECTION));
                            break;
                    }

                    // The new mode is stored before the counter reset and the queue call, so the
                    // event reflects the new mode together with the zeroed counter. Setting the
                    // same mode again stores it and does nothing else.
                    BootloaderModeT temp = BootLoaderMode;
                    _BootLoaderMode = value;
                    if (value != temp)
                    {
                        switch (value)
                        {
                            case BootloaderModeT.ERASING:
                                LastErasedBlock = 0;
                                break;

                            case BootloaderModeT.WRITING:
                                LastAddressWritten = 0;
                                break;

                            case BootloaderModeT.VERIFYING:
                                LastAddressVerified = 0;
                                break;

                            default:
                                // No special change - just fall through.
                                break;
                        }

                        _ChangeEventProcessor.QueueProcessing();
                    }
                }
            }

            #endregion

            #region - Connection States and Modes -

            /// <summary>
            /// The setter passes the current mode to SetConnectionState, which asserts that the
            /// mode is not NEVER_SET. BaseConnectionMode must therefore be set before the first
            /// state change; callers set the mode and then the state inside one ProcessorBlock.
            /// </summary>
            public ConnectionStateT BaseConnectionState
            {
                get { return _BaseConnectionState; }
                internal set { SetConnectionState(value, _BaseConnectionMode, false, ref _BaseConnectionState); }
            }


            /// <summary>
            /// A mode change is allowed only while disconnected or after a failed disconnection. In
            /// the latter case the state is also forced back to DISCONNECTED.
            /// </summary>
            public ConnectionModeT BaseConnectionMode
            {
                get { return _BaseConnectionMode; }
                // if base mode is pass-through then display state must also be updated.
                internal set { SetConnectionMode(value, ref _BaseConnectionState, ref _BaseConnectionMode); }
            }


            public ConnectionStateT DisplayConnectionState
            {
                get { return _DisplayConnectionState; }
                internal set { SetConnectionState(value, _DisplayConnectionMode, false, ref _DisplayConnectionState); }
            }


            /// <summary>
            /// UpdateDisplayUnit sets this before moving DisplayConnectionState to CONNECTING,
            /// which the state setter's mode assert requires.
            /// </summary>
            public ConnectionModeT DisplayConnectionMode
            {
                get { return _DisplayConnectionMode; }
                internal set
                {
                    System.Diagnostics.Debug.Assert(value == ConnectionModeT.BOOTLOADER_CONNECTION); // Display Can only use the bootload mode
                    SetConnectionMode(value, ref _DisplayConnectionState, ref _DisplayConnectionMode);
                }
            }


            #endregion

            #region LastErasedBlock, LastAddressWritten, and LastAddressVerified

            /// <summary>
            /// Written by the erase callback with the block number it receives. An unchanged value
            /// queues nothing, so repeated callbacks for the same block raise no extra state
            /// events.
            /// </summary>
            public uint LastErasedBlock
            {
                get { return _LastErasedBlock; }
                internal set
                {
                    if (value != _LastErasedBlock)
                    {
                        _LastErasedBlock = value;
                        _ChangeEventProcessor.QueueProcessing();
                    }
                }
            }


            /// <summary>
            /// Written by the write callback with the address it receives; it is zeroed when
            /// WRITING begins and queues an event only when the value changes.
            /// </summary>
            public uint LastAddressWritten
            {
                get { return _LastAddressWritten; }
                internal set
                {
                    if (value != _LastAddressWritten)
                    {
                        _LastAddressWritten = value;
                        _ChangeEventProcessor.QueueProcessing();
                    }
                }
            }


            /// <summary>
            /// Written by the verify callback, but only for the callbacks it counts toward
            /// progress; it is zeroed when VERIFYING begins.
            /// </summary>
            public uint LastAddressVerified
            {
                get { return _LastAddressVerified; }
                internal set
                {
                    if (value != _LastAddressVerified)
                    {
                        _LastAddressVerified = value;
                        _ChangeEventProcessor.QueueProcessing();
                    }
                }
            }

            #endregion

            #region File and Device Revisions

            /// <summary>
            /// The three file revisions have no setters. GetFwFilenamesFromPackage fills the
            /// backing fields through ref arguments, which is why those fields are internal.
            /// </summary>
            public Revision BaseFileRevision { get { return _BaseFileRevision; } }

            public Revision DisplayFileRevision { get { return _DisplayFileRevision; } }

            public Revision PassThroughFileRevision { get { return _PassThroughFileRevision; } }

            /// <summary>
            /// GetDeviceConfiguration fills the device revisions only when the device reports
            /// something other than 0.0, so null means unknown. Unlike the other setters, these
            /// queue no event.
            /// </summary>
            public Revision BaseRevision
            {
                get { return _BaseRevision; }
                internal set { _BaseRevision = value; }
            }

            /// <summary>
            /// Set only when the device configuration reports a non-zero base ID.
            /// </summary>
            public uint BaseId
            {
                get { return _BaseId; }
                internal set { _BaseId = value; }
            }

            public Revision DisplayRevision
            {
                get { return _DisplayRevision; }
                internal set { _DisplayRevision = value; }
            }

            #endregion



            /// <summary>
            /// Both tests rely on the numeric ranks in StatusT: 257 and above is an error, 1 to 255
            /// is a warning, and SUCCESS (0) and CANCELLED (256) are neither. Renumbering StatusT
            /// changes every status rule in UpdateStageStatus.
            /// </summary>
            public static bool IsError(StatusT status) { return (int)status > (int)StatusT.CANCELLED; }

            public static bool IsWarning(StatusT status) { return (int)status > (int)StatusT.SUCCESS && (int)status < (int)StatusT.CANCELLED; }

            #endregion


            #region - Connection States and Modes -

            /// <summary>
            /// Stores the new mode and returns the old one. From DISCONNECTED it queues an event
            /// only if the mode changed. From DISCONNECTION_FAILED it moves the state to
            /// DISCONNECTED through SetConnectionState, which queues because the state changed. The
            /// first assert also forbids returning to NEVER_SET unless the connection is
            /// disconnected.
            /// </summary>
            private ConnectionModeT SetConnectionMode(ConnectionModeT newConnectionMode, ref ConnectionStateT io_ConnectionStateToReset, ref ConnectionModeT io_ConnectionModeToSet)
            {
                System.Diagnostics.Debug.Assert(newConnectionMode != ConnectionModeT.NEVER_SET || io_ConnectionStateToReset == ConnectionStateT.DISCONNECTED);
                System.Diagnostics.Debug.Assert(io_ConnectionStateToReset == ConnectionStateT.DISCONNECTED || io_ConnectionStateToReset == ConnectionStateT.DISCONNECTION_FAILED);

                ConnectionModeT retVal = io_ConnectionModeToSet;
                io_ConnectionModeToSet = newConnectionMode;

                if (io_ConnectionStateToReset == ConnectionStateT.DISCONNECTED)
                {
                    if (newConnectionMode != retVal)
                    {
                        _ChangeEventProcessor.QueueProcessing();
                    }
                }
                else
                {
                    SetConnectionState(ConnectionStateT.DISCONNECTED, io_ConnectionModeToSet, true, ref io_ConnectionStateToReset);
                }

                return retVal;
            }


            /// <summary>
            /// Stores the new state and returns the old one, queuing an event only on change. The
            /// assert lists the permitted moves: DISCONNECTED to CONNECTING; CONNECTING to
            /// CONNECTED, or back to DISCONNECTED on failure; CONNECTED to DISCONNECTING;
            /// DISCONNECTING to DISCONNECTED or DISCONNECTION_FAILED; DISCONNECTION_FAILED to
            /// CONNECTING for a retry; and DISCONNECTION_FAILED to DISCONNECTED only during a mode
            /// change. Setting the same state again is always allowed.
            /// </summary>
            private ConnectionStateT SetConnectionState(ConnectionStateT newConnectionState, ConnectionModeT currentConnectionMode, bool bSettingConnectionMode, ref ConnectionStateT io_ConnectionStateToSet)
            {
                System.Diagnostics.Debug.Assert(currentConnectionMode != ConnectionModeT.NEVER_SET);
                System.Diagnostics.Debug.Assert(io_ConnectionStateToSet == newConnectionState ||
                                                (io_ConnectionStateToSet == ConnectionStateT.DISCONNECTED && newConnectionState == ConnectionStateT.CONNECTING) ||
                                                (io_ConnectionStateToSet == ConnectionStateT.DISCONNECTION_FAILED && newConnectionState == ConnectionStateT.CONNECTING && !bSettingConnectionMode) ||
                                                (io_ConnectionStateToSet == ConnectionStateT.DISCONNECTION_FAILED && newConnectionState == ConnectionStateT.DISCONNECTED && bSettingConnectionMode) ||
                                                (io_ConnectionStateToSet == ConnectionStateT.CONNECTING &&
                                                  (newConnectionState == ConnectionStateT.CONNECTED ||
                                                   newConnectionState == ConnectionStateT.DISCONNECTED)) ||
                                                (io_ConnectionStateToSet == ConnectionStateT.CONNECTED && newConnectionState == ConnectionStateT.DISCONNECTING) ||
                                                (io_ConnectionStateToSet == ConnectionStateT.DISCONNECTING &&
                                                 (newConnectionState == ConnectionStateT.DISCONNECTED || newConnectionState == ConnectionStateT.DISCONNECTION_FAILED)));

                ConnectionStateT retVal = io_ConnectionStateToSet;
                io_ConnectionStateToSet = newConnectionState;
                if (newConnectionState != retVal)
                {
                    _ChangeEventProcessor.QueueProcessing();
                }

                return retVal;
            }


            #endregion


            #region - Event, Processor, and EventArgs -

            /// <summary>
            /// Carries a State snapshot taken when the args are constructed, plus the handler's
            /// answer for the wait-for-input stages.
            /// </summary>
            public sealed class ChangeEventArgs : EventArgs
            {
                /// <summary>
                /// Calling this constructor fails a debug assertion and leaves State null; the
                /// updater builds args only through the internal constructor.
                /// </summary>
                public ChangeEventArgs()
                {
                    System.Diagnostics.Debug.Fail("Should never be called");
                }

                internal ChangeEventArgs(State state)
                {
                    _State = new State(state);
                    _bIsNoOrCancel = false;
                }

                public State State
                {
                    get
                    {
                        return _State;
                    }
                }

                /// <summary>
                /// Handlers set this to answer no or cancel. The setter ignores false, so once any
                /// handler has said no, a later handler cannot turn the answer back to yes.
                /// </summary>
                public bool IsNoOrCancel
                {
                    get
                    {
                        return _bIsNoOrCancel;
                    }
                    set
                    {
                        if (value)
                        {
                            _bIsNoOrCancel = value;
                        }
                    }
                }

                private State _State;
                private bool _bIsNoOrCancel;
            }



            // No need for null overrides since also used internally
            internal sealed class ChangeEventProcessor : DelayedEventProcessor<ChangeEventArgs, FlashUpdater>
            {
                /// <summary>
                /// When the updater's constructor creates this processor, updater._State is still
                /// null, so the cached State is resolved later in QueueProcessing.
                /// </summary>
                public ChangeEventProcessor(FlashUpdater updater)
                    : base(updater)
                {
                    _Updater = updater;
                    _UpdaterState = updater._State;
                }


                /// <summary>
                /// Fills in the cached State reference on first use, then defers to the base class.
                /// Every state change passes through here.
                /// </summary>
                public override void QueueProcessing()
                {
                    if (_UpdaterState == null)
                    {
                        _UpdaterState = _Updater._State;
                        System.Diagnostics.Debug.Assert(_UpdaterState != null);
                    }

                    base.QueueProcessing();
                }


                /// <summary>
                /// Traces the full current State before raising the event. Exceptions thrown by
                /// subscribers are caught and traced as warnings rather than propagated, so a
                /// failing handler does not abort the update.
                /// </summary>
                protected override void DoProcessing()
                {
                    TraceInfo("FlashUpdater State Changed");
                    TraceInfo("  Overall Status           = " + _UpdaterState.OverallStatus.ToString());
                    TraceInfo("  Stage                    = " + _UpdaterState.Stage.ToString());
                    TraceInfo("  Stage Run State          = " + _UpdaterState.StageRunState.ToString());
                    TraceInfo("  Stage Status             = " + _UpdaterState.StageStatus.ToString());
                    TraceInfo("  Base Connection State    = " + _UpdaterState.BaseConnectionState.ToString());
                    TraceInfo("  Base Connection Mode     = " + _UpdaterState.BaseConnectionMode.ToString());
                    TraceInfo("  Display Connection State = " + _UpdaterState.DisplayConnectionState.ToString());
                    TraceInfo("  Display Connection Mode  = " + _UpdaterState.DisplayConnectionMode.ToString());
                    TraceInfo("  Bootloader Mode          = " + _UpdaterState.BootLoaderMode.ToString());
                    TraceInfo("  Last Erased Block        = 0x" + _UpdaterState.LastErasedBlock.ToString("X"));
                    TraceInfo("  Last Written Address     = 0x" + _UpdaterState.LastAddressWritten.ToString("X"));
                    TraceInfo("  Last Verified Address    = 0x" + _UpdaterState.LastAddressVerified.ToString("X"));
                    try
                    {
                        base.DoProcessing();
                    }
                    catch (Exception e)
                    {
                        TraceWarning("Client Exception while firing StateChangeEvent: " + e.Message);
                    }

                }

                /// <summary>
                /// Supplies the factory the base processor uses to build event args. Each Construct
                /// call snapshots the live State at the moment it is called.
                /// </summary>
                protected override DelayedEventProcessor<ChangeEventArgs, FlashUpdater>.EventArgsFunctor GetEventArgsFunctor()
                {
                    return new StateEventArgsFunctor(this);
                }

                private class StateEventArgsFunctor : DelayedEventProcessor<ChangeEventArgs, FlashUpdater>.EventArgsFunctor
                {
                    public StateEventArgsFunctor(ChangeEventProcessor theManager)
                    {
                        _TheManager = theManager;
                    }

                    /// <summary>
                    /// Reads the processor's cached State, which QueueProcessing has filled before
                    /// any processing is queued.
                    /// </summary>
                    public override State.ChangeEventArgs Construct()
                    {
                        return new State.ChangeEventArgs(_TheManager._UpdaterState);
                    }

                    private ChangeEventProcessor _TheManager;
                }

                private FlashUpdater _Updater;
                private State _UpdaterState;
            }

            #endregion


            #region - Private members -

            /// <summary>
            /// _Progress is the same instance the updater owns; StartStage and EndStage advance it
            /// directly.
            /// </summary>
            private ChangeEventProcessor _ChangeEventProcessor;
            private Progress _Progress;
            private StatusT _OverallStatus;
            private StageT _Stage;
            private RunStateT _StageRunState;
            private StatusT _StageStatus;
            private BootloaderModeT _BootLoaderMode;
            private ConnectionStateT _BaseConnectionState;
            private ConnectionModeT _BaseConnectionMode;
            private ConnectionStateT _DisplayConnectionState;
            private ConnectionModeT _DisplayConnectionMode;
            private uint _LastErasedBlock;
            private uint _LastAddressWritten;
            private uint _LastAddressVerified;
            /// <summary>
            /// These fields are internal so the updater can fill them through ref arguments and set
            /// or read them without going through the properties.
            /// </summary>
            internal Revision _BaseFileRevision;
            internal Revision _DisplayFileRevision;
            internal Revision _PassThroughFileRevision;
            internal Revision _BaseRevision;
            internal Revision _DisplayRevision;
            internal uint _BaseId;

            #endregion

        }


        /// <summary>
        /// Progress bar model kept in doubles. Maximum starts at 50, and work adds to MaximumCount,
        /// the number of increments expected. While MaximumCount stays at or below Maximum, each
        /// Increment adds 1. Once it passes Maximum, the maximum grows to match, and the step
        /// shrinks so the bar keeps its current percentage and reaches the end after the expected
        /// remaining increments.
        /// </summary>
        public sealed class Progress
        {
            #region - Public members -

            /// <summary>
            /// Values are copied at construction together with a State snapshot, so handlers see
            /// consistent numbers even while the worker keeps advancing.
            /// </summary>
            public sealed class ChangeEventArgs : EventArgs
            {
                public ChangeEventArgs()
                {
                    System.Diagnostics.Debug.Fail("Should never be called");
                }

                /// <summary>
                /// Takes integer values that are already truncated from the model's doubles.
                /// </summary>
                internal ChangeEventArgs(int progressValue, int progressMaximum, State state)
                {
                    _ProgressValue = progressValue;
                    _ProgressMaximum = progressMaximum;
                    _State = new State(state);
                }

                public int ProgressMaximum
                {
                    get
                    {
                        return _ProgressMaximum;
                    }
                }

                public int ProgressValue
                {
                    get
                    {
                        return _ProgressValue;
                    }
                }

                public State UpdaterState
                {
                    get
                    {
                        return _State;
                    }
                }

                private int _ProgressValue;
                private int _ProgressMaximum;
                private State _State;
            }

            #endregion

            #region - Private members -
            // No need for null overrides since also used internally
            internal sealed class ChangeEventProcessor : DelayedEventProcessor<ChangeEventArgs, FlashUpdater>
            {
                /// <summary>
                /// When the updater's constructor creates this processor, both _State and _Progress
                /// are still null; QueueProcessing fills them in.
                /// </summary>
                public ChangeEventProcessor(FlashUpdater updater)
                    : base(updater)
                {
                    _Updater = updater;
                    _UpdaterState = updater._State;
                    _UpdaterProgress = updater._Progress;
                }


                public override void QueueProcessing()
                {
                    if (_UpdaterState == null)
                    {
                        _UpdaterState = _Updater._State;
                        System.Diagnostics.Debug.Assert(_UpdaterState != null);
                    }

                    if (_UpdaterProgress == null)
                    {
                        _UpdaterProgress = _Updater._Progress;
                        System.Diagnostics.Debug.Assert(_UpdaterProgress != null);
                    }

                    base.QueueProcessing();
                }



                protected override void DoProcessing()
                {
                    // Percent done divides the truncated integer Value by the integer Maximum; for
                    // example, 37 of 60 traces as 61.66667%. Exceptions from handlers are traced
                    // as warnings.
                    double percentDone = (double)_UpdaterProgress.Value / (double)_UpdaterProgress.Maximum;
                    TraceInfo("  ProgressValue            = " + _UpdaterProgress.Value.ToString());
                    TraceInfo("  ProgressMaxCount         = " + _UpdaterProgress.MaximumCount.ToString());
                    TraceInfo("  ProgressMaximum          = " + _UpdaterProgress.Maximum.ToString());
                    TraceInfo("  Percent Done             = " + percentDone.ToString("#0.#####%"));
                    try
                    {
                        base.DoProcessing();
                    }
                    catch (Exception e)
                    {
                        TraceWarning("Client Exception while firing ProgressChangeEvent: " + e.Message);
                    }
                }

                protected override DelayedEventProcessor<ChangeEventArgs, FlashUpdater>.EventArgsFunctor GetEventArgsFunctor()
                {
                    return new ProgressEventArgsFunctor(this); 
                }

                private class ProgressEventArgsFunctor : DelayedEventProcessor<ChangeEventArgs, FlashUpdater>.EventArgsFunctor
                {
                    public ProgressEventArgsFunctor(ChangeEventProcessor theProcessor)
                    {
                        _TheProcessor = theProcessor;
                    }

                    /// <summary>
                    /// Builds args from the live integer Value and Maximum and the current State.
                    /// </summary>
                    public override Progress.ChangeEventArgs Construct()
                    {
                        return new Progress.ChangeEventArgs(
                            _TheProcessor._UpdaterProgress.Value,
                            _TheProcessor._UpdaterProgress.Maximum,
                            _TheProcessor._UpdaterState);
                    }

                    private ChangeEventProcessor _TheProcessor;
                }

                private FlashUpdater _Updater;
                private Progress _UpdaterProgress;
                private State _UpdaterState;
            }
            #endregion



            /// <summary>
            /// Starts at value 0, maximum 50, step 1 and an expected count of 1.
            /// </summary>
            internal Progress(ChangeEventProcessor changeEventProcessor)
            {
                System.Diagnostics.Debug.Assert(changeEventProcessor != null);

                _ChangeEventProcessor = changeEventProcessor;

                Reset();
            }

            #region - Utility Subroutines -

            /// <summary>
            /// Adds increaseMaxAmount to the expected count. When that makes MaximumCount exceed
            /// Maximum, Maximum is raised to MaximumCount, the value is scaled to keep the same
            /// percentage, and the step is recomputed so the pending increments plus the new ones
            /// finish exactly at the new maximum. Example: Maximum 50, Value 40, step 1, and the
            /// count grows to 60. That gives 10 pending increments and 80% done, so the new Maximum
            /// is 60, Value is 48 and the step is (60 - 48) / (10 + 10) = 0.6. Returns the integer
            /// Maximum.
            /// </summary>
            private int IncreaseProgressMaximum(int increaseMaxAmount)
            {
                TraceInfo("-- Increasing Progress Max or Max count by " + increaseMaxAmount.ToString());

                _ProgressMaxCount += increaseMaxAmount;
                if (increaseMaxAmount > 0 && MaximumCount > Maximum)
                {
                    double dMaxCountIncrease = MaximumCount - Maximum;  // amount orig. Progress.Maximum will increase to
                    double oldMax = Maximum;
                    double oldVal = Value;
                    double numValueIncs = (Maximum - Value) / _ProgressValueInc;
                    double percentDone = oldVal / oldMax;
                    _ProgressMaximum = MaximumCount;
                    double newVal = Maximum * percentDone;   // want to keep percent done the same.
                    _ProgressValue = newVal;

                    _ProgressValueInc = (Maximum - newVal) / (numValueIncs + dMaxCountIncrease);
                }

                return Maximum;
            }

            #endregion

            #region - Public members -

            public int Increment()
            {
                TraceInfo("-- Incrementing Progress, old value = " + Value.ToString());

                // Advances by the current step. If that reaches the maximum, the expected count
                // grows by one, which rescales only when the count then exceeds the maximum; the
                // value computed before any rescale is the one stored. Every call queues a
                // progress event.
                double newVal = _ProgressValue + _ProgressValueInc;
                if (newVal >= Maximum)
                {
                    IncreaseProgressMaximum(1);
                }

                _ProgressValue = newVal;

                System.Diagnostics.Debug.Assert(Value <= Maximum);

                _ChangeEventProcessor.QueueProcessing();

                return Value;
            }

            /// <summary>
            /// Used at the start of each stage and each multi-step operation. It announces the
            /// extra expected increments first, so the step is recomputed, and then takes the first
            /// of them.
            /// </summary>
            public void IncrementAndIncreaseMaximum(int increaseMaxAmount)
            {
                IncreaseProgressMaximum(increaseMaxAmount);
                Increment();
            }

            /// <summary>
            /// Returns the model to its initial 50-unit scale without queuing an event; BeginUpdate
            /// calls it before starting Run.
            /// </summary>
            public void Reset()
            {
                _ProgressMaximum = _ProgressMaxThreashold;
                _ProgressValueInc = 1;
                _ProgressValue = 0;
                _ProgressMaxCount = 1;
            }


            /// <summary>
            /// Jumps to the end without queuing a progress event and returns the old integer value;
            /// EndStage uses it for CLEANUP.
            /// </summary>
            internal int SetValueToMaximum()
            {
                int retVal = (int) _ProgressValue;
                _ProgressValue = _ProgressMaximum;

                return retVal;
            }


            /// <summary>
            /// These properties truncate the doubles, so a value of 48.6 reads as 48.
            /// </summary>
            public int MaximumCount { get { return (int)_ProgressMaxCount; } }

            public int Maximum { get { return (int)_ProgressMaximum; } }

            public int Value { get { return (int)_ProgressValue; } }

            #endregion


            #region - Private members -

            ChangeEventProcessor    _ChangeEventProcessor;
            double                  _ProgressValue;
            double                  _ProgressMaxCount; // Used to determine when we need to increase Maximum.
            double                  _ProgressMaximum;
            double                  _ProgressValueInc;
            readonly int            _ProgressMaxThreashold = 50;   // Must be high enough that the RTF Headers are done by the time get to see this.

            #endregion
        }


        /// <summary>
        /// Holds a DelayedProcessor.Block on both the state processor and the progress processor
        /// for its lifetime. The updater wraps groups of related changes in a using block of this
        /// type. Disposing it releases both blocks, and a second Dispose does nothing.
        /// </summary>
        internal sealed class ProcessorBlock : IDisposable
        {
            public ProcessorBlock(FlashUpdater updater)
            {
                System.Diagnostics.Debug.Assert(updater != null);
                _StateEventProcessorBlock = new DelayedProcessor.Block(updater._StateChangeEventProcessor);
                _ProgressEventProcessorBlock = new DelayedProcessor.Block(updater._ProgressChangeEventProcessor);
            }

            ~ProcessorBlock()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Only an explicit Dispose releases the two blocks; the finalizer path just marks the
            /// object disposed.
            /// </summary>
            void Dispose(bool disposing)
            {
                if (!_bIsDisposed)
                {
                    if (disposing)
                    {
                        _StateEventProcessorBlock.Dispose();
                        _ProgressEventProcessorBlock.Dispose();
                        _StateEventProcessorBlock = null;
                        _ProgressEventProcessorBlock = null;
                    }
                }
                _bIsDisposed = true;
            }

            private DelayedProcessor.Block _StateEventProcessorBlock;
            private DelayedProcessor.Block _ProgressEventProcessorBlock;
            bool _bIsDisposed = false;

        }

        #endregion



        /// <summary>
        /// Connection lifecycle shared by the base and display connections;
        /// State.SetConnectionState asserts the legal moves between these values.
        /// </summary>
        public enum ConnectionStateT
        {
            CONNECTING,
            CONNECTED,
            DISCONNECTING,
            DISCONNECTED,
            DISCONNECTION_FAILED,
        };


        /// <summary>
        /// NEVER_SET marks a connection that has not been used since State was reset.
        /// ProcessBaseFile uses it to decide whether it should consider asking the application to
        /// enter the bootloader.
        /// </summary>
        public enum ConnectionModeT
        {
            APPLICATION_CONNECTION,
            BOOTLOADER_CONNECTION,
            PASSTHROUGH_CONNECTION,
            NEVER_SET,
        };


        // DO NOT REORDER - External dependencies (currently none - will need to add External dependencies when adding a new display)
        public enum BootloaderModeT
        {
            NOT_IN_BOOTLOADER_MODE,           // not communicating with the bootloader
            ENTERING_BOOTLOADER_MODE,         // sent command to enter bootload mode, but not confirmed yet
            IDLE_ENTERED_BOOTLOADER_MODE,     // Entered bootloader mode
            IDLE_OPERATION_INTERRUPTED,       // Came from at least idle erased, written, or verified and operation failed/cancelled
            ERASING,                          // Erasing flash
            IDLE_ERASED,                      // After erasing flash
            WRITING,                          // Writing to flash
            IDLE_WRITTEN,                     // After writing to flash.
            VERIFYING,                        // Verifying flash
            IDLE_VERIFIED                     // flash verified when verification is implemented
        };


        /// <summary>
        /// Run visits these stages roughly in this order, but several are skipped or repeated
        /// depending on the device. Each StartStage adds two to the expected progress count.
        /// </summary>
        public enum StageT
        {
            CONSTRUCT,
            INITIALIZE,
            PROCESS_SFX,                            // Process the SFX exe into the .fw files
            CHECK_IF_BOOTLOADER_NOT_ALREADY_RUNNING,// Check if the the Base is already running in bootloader mode,
            WAIT_FOR_INPUT_BOOTLOADER_ALREADY_RUNNING,
            WAIT_FOR_INPUT_QUERY_IF_UPDATE_DISPLAY, // Query the user through the Flash Updater dialog to update the display flash, and get yes (trigger an event and check event processor)
            WAIT_FOR_INPUT_QUERY_IF_UPDATE_BASE,    // Query the user through the Flash Upddater dialog to update the base flash, and get yes
            WAIT_FOR_INPUT_BASE_ID_MISMATCH,
            GET_DEVICE_CONFIG,                      // Query the baseBoard configuration to create LINE Controller (go to passThrough, go to bootloader, erase, program, and validate).
            PROGRAM_BASE_PASSTHROUGH,               // Using the SFX passthrough firmware, route the RS232 communications to display by changing the ACP bits.
            WAIT_FOR_PASSTHROUGH_POWER_RESET,       // Allow the base to power cycle and watchdog timeout (Want to allow user to cancel for this step)
            PROGRAM_DISPLAY,                        // Setup and start the actual flash update process for the display.  Ended by the update start process or if it fails to complete do to errors from erase or flash.
            PROGRAM_BASE_APPLICATION,               // Setup and start the actual flash update process for the base.  Ended by the update start process or if it fails to complete do to errors from erase or flash.
            CLEANUP,                                // Cleanup the SFX Process.
        };


        public enum RunStateT
        {
            RUNNING,        // Have started the current stage
            ENDED,          // Have ended the current stage, but not started the next stage
        };


        /// <summary>
        /// Ranked numerically: IsWarning covers 1 to 255, and IsError covers everything above
        /// CANCELLED (256). New warnings must stay below 256 and new errors must go above it.
        /// </summary>
        public enum StatusT
        {
            // OverallStatus values - no change to status info
            SUCCESS = 0,

            // OverallStatus values - changes warning status if status is not already an error
            // Warnings should not prevent the user from updating.  So if there is a warning need to confirm that the user wants to continue.  This way the user sees that there is a problem, but they still get to try to complete the update.
            // Recoverable from - this application can not recover, but can try the update again.
            WARNING_GET_DEVICE_CONFIG_FAILED = 1,
            WARNING_NO_BOOTLOADER_CONNECTION = 2,
            WARNING_NO_PASSTHROUGH_CONNECTION = 3,
            WARNING_BASE_BOOTLOADER_STILL_RUNNING = 4,

            // OverallStatus values - errors:
            // Recoverable from errors once user does some type of resetting, but not recoverable from this app.
            CANCELLED = 256,
            ERROR_INVALID_SFX_FILE = 257,
            ERROR_SFX_EXTRACTION_FAILED = 258,
            ERROR_CONNECT_FAILED = 259,
            ERROR_SET_BOOTLOADMODE_FAILED = 260,

            // Recoverable from serial layer errors during programming by cycling power
            ERROR_ERASE_FAILED = 261,
            ERROR_WRITE_FAILED = 262,
            ERROR_VERIFICATION_FAILED = 263,
            ERROR_OTHER_FAILURE = 264,
        };

        #region - private enums -

        /// <summary>
        /// Selects which image ProcessBaseFile flashes to the base and which stage it reports.
        /// </summary>
        private enum BaseProcessingKindT
        {
            APPLICATION,
            PASSTHROUGH
        };


        /// <summary>
        /// Selects which pair of revisions CheckRevisionAndQueryUser compares and which query stage
        /// it opens.
        /// </summary>
        private enum UnitToUpdateKindT
        {
            BASE,
            DISPLAY
        };

        #endregion


        #region - private members -

        /// <summary>
        /// The native library calls these delegates during erase, write and verify. Static fields
        /// keep the delegates reachable for as long as native code may call them. Each callback
        /// finds its updater through the GCHandle passed as the callback parameter.
        /// </summary>
        static FlashMagic.ProgressCallBack   s_EraseProgressCallBack = new FlashMagic.ProgressCallBack(EraseProgressCallBack);
        static FlashMagic.ProgressCallBack   s_WriteProgressCallBack = new FlashMagic.ProgressCallBack(WriteProgressCallBack);
        static FlashMagic.ProgressCallBack   s_VerifyProgressCallBack = new FlashMagic.ProgressCallBack(VerifyProgressCallBack);

        static int s_EventId = 0;
        static TraceSource s_TraceSrc = Diagnostics.TraceSrc;

        /// <summary>
        /// File name prefixes, matched case-insensitively against the first comma-separated field
        /// of each extracted file.
        /// </summary>
        static readonly string _SfxFilenameBasePrefix = "nanoBase";
        static readonly string _SfxFilenameLcdPrefix = "nanoLCD";
        static readonly string _SfxFilenamePassThroughPrefix = "nanoPass";

        /// <summary>
        /// Bytes per erase, write and verify step, used to estimate progress steps from a file
        /// size. The write-to-verify ratio (1024 / 512 = 2) also caps the verify increments.
        /// </summary>
        static readonly int _NumberOfBytesPerErase = 4096;
        static readonly int _NumberOfBytesPerWrite = 1024;
        static readonly int _NumberOfBytesPerVerify = 512;

        private bool _IsDisposed;
        private string _ConnectionString;
        private uint _ComPortNumber;
        private BaudRate _BaudRate;
        private double _OscFreq;
        private string _SfxPathname;
        private ControllerComSerial _NanoLC;
        private SerialPort _SerialPort;
        private State _State;
        private State.ChangeEventProcessor _StateChangeEventProcessor;
        private Progress _Progress;
        private Progress.ChangeEventProcessor _ProgressChangeEventProcessor;
        /// <summary>
        /// The worker thread; a non-null value means a run is active.
        /// </summary>
        private System.Threading.Thread _Thread;
        /// <summary>
        /// _bCancel stays set for the rest of the run; _bCancelTriggered is a one-shot copy that
        /// IsCancelTriggered clears as it reads it.
        /// </summary>
        private bool _bCancel;
        private bool _bCancelTriggered;
        /// <summary>
        /// When true, the erase callback also polls for cancellation.
        /// </summary>
        private bool _bAllowCancelDuringErase;
        private System.Threading.ManualResetEvent _ThreadExitEvent;
        /// <summary>
        /// Allocated at the start of Run and freed at its end. Its IntPtr form is the callbackparam
        /// that the static progress callbacks cast back to this instance.
        /// </summary>
        private GCHandle _Gch;
        /// <summary>
        /// The temp folder the SFX package is extracted into, which CleanupSfx deletes. The three
        /// file names that follow are the outputs of GetFwFilenamesFromPackage.
        /// </summary>
        private string _SfxExtractLocation;
        private string _BaseFullFilename;
        private string _LcdFullFilename;
        private string _PassThroughFullFilename;
        /// <summary>
        /// Callback counts per operation, compared with the estimates after each operation
        /// finishes.
        /// </summary>
        private int _NumberOfEraseIncrements;
        private int _NumberOfWriteIncrements;
        private int _NumberOfVerifyIncrements;
        #endregion


        /// <summary>
        /// Dispose(false) still waits on the exit event, like the explicit path, and then only
        /// marks the instance disposed.
        /// </summary>
        ~FlashUpdater()
        {
            Dispose(false);
        }

        /// <summary>
        /// Waits without a timeout on the exit event, which stays signalled whenever no run is
        /// active, so disposing during an update blocks until Run finishes. Managed resources are
        /// released only on the explicit path. Exceptions from disposing the controller or the port
        /// are traced and swallowed, so the remaining fields are still cleared.
        /// </summary>
        void Dispose(bool disposing)
        {
            TraceInfo("Start Disposing FlashUpdater");

            _ThreadExitEvent.WaitOne();
            TraceInfo("Dispose Wait Check done - Updater not running.");

            lock (this)
            {
                if (!_IsDisposed)
                {
                    if (disposing)
                    {
                        System.Diagnostics.Debug.Assert(!IsRunning);

                        try
                        {
                            _NanoLC.Dispose();
                        }
                        catch (Exception e)
                        {
                            TraceError("Exception while disposing NanoLc: " + e.Message);
                        }
                        _NanoLC = null;

                        try
                        {
                            _SerialPort.Dispose();
                        }
                        catch (Exception e)
                        {
                            TraceError("Exception while disposing Serial Port: " + e.Message);
                        }
                        _SerialPort = null;

                        _ConnectionString = null;
                        // Clearing _State and _ThreadExitEvent here is why Run keeps its own
                        // reference to State and signals the exit event before its final EndStage.
                        _State = null;
                        _StateChangeEventProcessor = null;
                        _Progress = null;
                        _ProgressChangeEventProcessor = null;
                        _ThreadExitEvent = null;

                    }
                }
                _IsDisposed = true;
            }

            TraceInfo("End Disposing FlashUpdater");
        }


        /// <summary>
        /// Returns true at most once each time Cancel is set: the trigger is cleared as it is read,
        /// while _bCancel stays set. With several polling points, only the first one to poll after
        /// a request sees it. Code that needs a later poll to see it again sets Cancel = true once
        /// more, as Run's power-reset wait does.
        /// </summary>
        private bool IsCancelTriggered()
        {
            bool retVal;

            lock (this)
            {
                System.Diagnostics.Debug.Assert(_bCancelTriggered == false || _bCancel); // trigger only when cancelled
                retVal = _bCancelTriggered;
                _bCancelTriggered = false;
            }

            return retVal;
        }

        /// <summary>
        /// True only when GetDeviceConfiguration recorded a display revision; it records one only
        /// when the device reports a display revision other than 0.0.
        /// </summary>
        private bool DeviceHasDisplay
        {
            get
            {
                return _State.DisplayRevision != null && !_State.DisplayRevision.Equals("0.0");
            }
        }

        /// <summary>
        /// Opens the passthrough link and checks for the expected reply. When an LCD image was
        /// found, it flashes the display over a separate bootloader connection, then reopens the
        /// passthrough to send a break and waits for the units to restart. It runs as stage
        /// PROGRAM_DISPLAY and returns that stage's status. bPassthroughConnectFailureIsWarning
        /// turns a failed handshake into WARNING_NO_PASSTHROUGH_CONNECTION, which Run uses on its
        /// fallback path.
        /// </summary>
        private StatusT ProcessDisplayFile(bool bPassthroughConnectFailureIsWarning)
        {
            SerialPort serialPort = _SerialPort;
            _bAllowCancelDuringErase = false;

            // On exception want to make sure certain state values are set to Not engaged, so doing the try~catch~finally logic around the full subroutine and sccessful completion cases.
            try
            {
                // ProcessorBlock is to prevent calling upper events frequently.
                using (new ProcessorBlock(this))
                {
                    // The mode is set before the state inside one block, because
                    // SetConnectionState asserts that the mode is already set.
                    _State.StartStage(StageT.PROGRAM_DISPLAY);
                    _State.BaseConnectionMode = ConnectionModeT.PASSTHROUGH_CONNECTION;
                    _State.BaseConnectionState = ConnectionStateT.CONNECTING;
                }

                // An exception from this first Open leaves the state at CONNECTING; the outer
                // handler records it as ERROR_CONNECT_FAILED.
                _SerialPort.Open();
                try
                {

                    System.Diagnostics.Debug.Assert(_SerialPort.IsOpen);

                    // Up to ten handshake attempts, each taking about one second of sleeps plus up
                    // to 500 ms of read timeout. The expected count grows by eleven: ten for the
                    // attempts and one taken at once.
                    int nDisplays = 10;
                    _Progress.IncrementAndIncreaseMaximum(nDisplays + 1);
                    StatusT localStatus = StatusT.ERROR_CONNECT_FAILED;
                    int i = 0;
                    string sToDisplay = "hello";
                    string sFromDisplay = "imhere";
                    byte[] arr = new byte[sFromDisplay.Length];
                    // Ends on the expected reply, on an echo, on a cancel, or after ten attempts.
                    // The expected reply sets SUCCESS; hearing the sent text back sets
                    // WARNING_BASE_BOOTLOADER_STILL_RUNNING.
                    for (; i < nDisplays && localStatus != StatusT.SUCCESS && localStatus != StatusT.WARNING_BASE_BOOTLOADER_STILL_RUNNING; )
                    {
                        // Drops stale bytes from an earlier attempt, so the comparison sees only
                        // this attempt's reply.
                        _SerialPort.DiscardInBuffer();

                        _SerialPort.Write(sToDisplay);

                        System.Threading.Thread.Sleep(500);
                        // Cancel is polled after each sleep, so a cancel takes effect within about
                        // half a second.
                        if (IsCancelTriggered())
                        {
                            localStatus = StatusT.CANCELLED;
                            break;
                        }

                        try
                        {
                            // Reads at most six bytes, the length of the expected reply. A partial
                            // reply compares unequal with both strings, and the buffer is cleared
                            // for the next try.
                            int readBytes = ReadBytes(_SerialPort, arr, 0, sFromDisplay.Length);
                            System.Text.Encoding StrEncoding = System.Text.Encoding.ASCII;
                            string sRead = StrEncoding.GetString(arr, 0, readBytes);
                            if (sRead.CompareTo(sFromDisplay) == 0)
                            {
                                localStatus = StatusT.SUCCESS;
                            }
                            else if (sRead.CompareTo(sToDisplay) == 0)
                            {
                                localStatus = StatusT.WARNING_BASE_BOOTLOADER_STILL_RUNNING;
                            }
                            else
                            {
                                if (IsCancelTriggered())
                                {
                                    localStatus = StatusT.CANCELLED;
                                    break;
                                }
                                System.Array.Clear(arr, 0, arr.Length);
                            }
                        }
                        catch (Exception e)
                        {
                            TraceError("Exception while reading serial port from passthrough: " + e.Message);
                        }

                        System.Threading.Thread.Sleep(500);
                        if (IsCancelTriggered())
                        {
                            localStatus = StatusT.CANCELLED;
                            break;
                        }

                        ++i;
                        _Progress.Increment();
                    }
                    // Fills in the attempts that were not made, so the ten expected increments are
                    // always taken. For example, success on the third attempt leaves i at 3, and
                    // seven more increments happen here.
                    while (i < nDisplays)
                    {
                        _Progress.Increment();
                        ++i;
                    }

                    // The handshake answered. The passthrough is closed before the display
                    // bootloader connection is opened on the configured COM port number, and it is
                    // reopened afterwards.
                    if (localStatus == StatusT.SUCCESS)
                    {
                        using (new ProcessorBlock(this))
                        {
                            _State.BaseConnectionState = ConnectionStateT.CONNECTED;
                            _State.BootLoaderMode = BootloaderModeT.NOT_IN_BOOTLOADER_MODE;
                        }

                        // Close Passthrough connection
                        _State.BaseConnectionState = ConnectionStateT.DISCONNECTING;
                        // The state goes DISCONNECTING before Close and DISCONNECTED after it, so
                        // an exception from Close reaches the handlers as a disconnection failure.
                        _SerialPort.Close();
                        System.Diagnostics.Debug.Assert(!_SerialPort.IsOpen);
                        _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;

                        // UpdateDisplayUnit returns the stage status, which replaces localStatus
                        // and is passed to UpdateStageStatus further down.
                        if (_LcdFullFilename != null)
                        {
                            // connects and sets up the bootloader
                            localStatus = UpdateDisplayUnit();
                        }

                        // Open this up again to restore the communications link -
                        using (new ProcessorBlock(this))
                        {
                            // The mode is set again because the state must go back through
                            // CONNECTING to reach CONNECTED.
                            _State.BaseConnectionMode = ConnectionModeT.PASSTHROUGH_CONNECTION;
                            _State.BaseConnectionState = ConnectionStateT.CONNECTING;
                        }
                        _SerialPort.Open();
                        System.Diagnostics.Debug.Assert(_SerialPort.IsOpen);
                        _State.BaseConnectionState = ConnectionStateT.CONNECTED;

                        // cycle power
                        System.Threading.Thread.Sleep(500);
                        // Holds a break for 500 ms, then waits seven half-second periods for the
                        // units to restart. A cancel already recorded from the display update
                        // carries into the loop, but the check is skipped in the first period, so
                        // at least two waits happen before a cancel ends it.
                        _SerialPort.BreakState = true;
                        System.Threading.Thread.Sleep(500);
                        _SerialPort.BreakState = false;

                        // Wait for power cycle to complete
                        int nOtherDevices = 7;
                        // Seven expected increments for the waits, plus one taken at once.
                        _Progress.IncrementAndIncreaseMaximum(nOtherDevices + 1);
                        for (i = 0; i < nOtherDevices; ++i)
                        {
                            System.Threading.Thread.Sleep(500);
                            if (i > 0 && (localStatus == StatusT.CANCELLED || IsCancelTriggered()))
                            {
                                localStatus = StatusT.CANCELLED;
                                break;
                            }
                            _Progress.Increment();
                        }
                        while (i < nOtherDevices)
                        {
                            _Progress.Increment();
                            ++i;
                        }

                        // The display update's outcome becomes the stage status here, and the base
                        // is recorded as idle in its bootloader before the passthrough port is
                        // closed.
                        using (new ProcessorBlock(this))
                        {
                            // Set Base in bootloader mode
                            _State.UpdateStageStatus(localStatus);
                            _State.BootLoaderMode = BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE;
                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTING;
                        }

                        _SerialPort.Close();
                        System.Diagnostics.Debug.Assert(!_SerialPort.IsOpen);
                        _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                    }
                    else
                    {
                        // The handshake never got the expected reply, so the state is still
                        // CONNECTING. The port is closed and the state moves straight back to
                        // DISCONNECTED, which the connection rules allow from CONNECTING.
                        System.Diagnostics.Debug.Assert(_State.BaseConnectionState == ConnectionStateT.CONNECTING);

                        using (new ProcessorBlock(this))
                        {
                            // Only a plain connect failure becomes a warning; a cancel or the echo
                            // keeps its own status.
                            if (localStatus == StatusT.ERROR_CONNECT_FAILED && bPassthroughConnectFailureIsWarning)
                            {
                                localStatus = StatusT.WARNING_NO_PASSTHROUGH_CONNECTION;
                            }
                            _State.UpdateStageStatus(localStatus);
                            // After an echo, the base is recorded as already in its bootloader.
                            // Run's loop then repeats the handshake, and ProcessBaseFile skips
                            // asking the application to switch.
                            _State.BootLoaderMode = localStatus == StatusT.WARNING_BASE_BOOTLOADER_STILL_RUNNING ?
                                                    BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE :
                                                    BootloaderModeT.NOT_IN_BOOTLOADER_MODE;

                            _SerialPort.Close();
                            System.Diagnostics.Debug.Assert(!_SerialPort.IsOpen);
                            System.Diagnostics.Debug.Assert(_State.StageStatus != StatusT.SUCCESS);

                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                        }
                    }
                }
                catch (Exception e)
                {
                    // The inner handler chooses its recovery from the connection state at the time
                    // of the exception. CONNECTING covers the handshake and any reopen of the
                    // port, CONNECTED covers the break and wait steps, and DISCONNECTING covers a
                    // failed close.
                    switch (_State.BaseConnectionState)
                    {
                        case ConnectionStateT.CONNECTING:
                            System.Diagnostics.Debug.Assert(_State.BaseConnectionMode == ConnectionModeT.PASSTHROUGH_CONNECTION);

                            using (new ProcessorBlock(this))
                            {
                                if (_SerialPort.IsOpen)
                                {
                                    // A failure while the stage is still SUCCESS is the first
                                    // problem and becomes ERROR_CONNECT_FAILED. Otherwise a status
                                    // is already recorded, and only the trace is added.
                                    if (_State.StageStatus == StatusT.SUCCESS)
                                    {
                                        TraceException("Passthrough connection exception in ProcessDisplayFile", e, TraceError);
                                        _State.UpdateStageStatus(StatusT.ERROR_CONNECT_FAILED);
                                    }
                                    else
                                    {
                                        TraceException("Port close exception while connecting", e, TraceError);
                                    }

                                    try
                                    {
                                        _SerialPort.Close();
                                    }
                                    finally
                                    {
                                    }
                                    System.Diagnostics.Debug.Assert(!_SerialPort.IsOpen);

                                }
                                else
                                {
                                    // A closed port while CONNECTING means the failure came from
                                    // opening it, for example when reopening after the display
                                    // update. It is recorded as ERROR_OTHER_FAILURE.
                                    _State.UpdateStageStatus(StatusT.ERROR_OTHER_FAILURE);
                                }

                                _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                            }
                            break;

                        case ConnectionStateT.CONNECTED:
                            TraceException("Error setting breaks in ProcessDisplayFile", e, TraceError);

                            using (new ProcessorBlock(this))
                            {
                                _State.UpdateStageStatus(StatusT.ERROR_OTHER_FAILURE);
                                _State.BaseConnectionState = ConnectionStateT.DISCONNECTING;
                            }

                            _SerialPort.Close();
                            System.Diagnostics.Debug.Assert(!_SerialPort.IsOpen);

                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                            break;

                        case ConnectionStateT.DISCONNECTING:
                            TraceException("Passthrough disconnection exception in ProcessDisplayFile", e, TraceWarning);

                            using (new ProcessorBlock(this))
                            {
                                StatusT newStatus = _State.StageStatus;

                                // If the close fails after the base was recorded as idle in its
                                // bootloader, the stage status is kept; a failed close before that
                                // point becomes ERROR_OTHER_FAILURE.
                                if (_State.BootLoaderMode != BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE)
                                {
                                    System.Diagnostics.Debug.Assert(_State.BootLoaderMode == BootloaderModeT.NOT_IN_BOOTLOADER_MODE);
                                    newStatus = StatusT.ERROR_OTHER_FAILURE;
                                }
                                _State.BaseConnectionState = ConnectionStateT.DISCONNECTION_FAILED;
                                _State.UpdateStageStatus(newStatus);
                            }
                            break;

                        default:
                            System.Diagnostics.Debug.Fail("Unexpected case in ProcessDisplayFile exception switch (1).");

                            _State.UpdateStageStatus(StatusT.ERROR_OTHER_FAILURE);
                            TraceException("Unexpected _State.BaseConnectionState during unexpected exception - " + _State.BaseConnectionState.ToString(), e, TraceError);
                            break;
                    }
                }
                finally
                {
                    System.Diagnostics.Debug.Assert(!_SerialPort.IsOpen);
                }
            }
            catch (Exception e)
            {
                // The outer handler covers an exception from the first Open (state CONNECTING) and
                // any exception thrown while the inner handler was recovering, such as a failing
                // Close (state DISCONNECTING).
                switch (_State.BaseConnectionState)
                {
                    case ConnectionStateT.CONNECTING:
                        TraceException("Base connection exception in ProcessDisplayFile", e, TraceError);

                        using (new ProcessorBlock(this))
                        {
                            _State.UpdateStageStatus(StatusT.ERROR_CONNECT_FAILED);
                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                        }
                        break;

                    case ConnectionStateT.DISCONNECTING:
                        TraceException("Base disconnection exception in ProcessDisplayFile", e, TraceWarning);

                        _State.BaseConnectionState = ConnectionStateT.DISCONNECTION_FAILED;
                        break;


                    default:
                        System.Diagnostics.Debug.Fail("Unexpected case in ProcessDisplayFile exception switch (2).");

                        _State.UpdateStageStatus(StatusT.ERROR_OTHER_FAILURE);
                        TraceException("Unexpected _State.BaseConnectionState during unexpected exception - " + _State.BaseConnectionState.ToString(), e, TraceError);
                        break;
                }
            }
            finally
            {
                System.Diagnostics.Debug.Assert(_State.BaseConnectionState == ConnectionStateT.DISCONNECTION_FAILED ||
                                                _State.BaseConnectionState == ConnectionStateT.DISCONNECTED);

                TraceInfo("Base bootloader connection: " +
                  (_State.BaseConnectionState == ConnectionStateT.DISCONNECTION_FAILED ?
                   "disconnection failed" : "disconnected"));

                // The stage ends here on every path, and its status is returned afterwards;
                // EndStage does not change the status.
                _State.EndStage();
            }

            return _State.StageStatus;
        }

        /// <summary>
        /// Flashes the display image over a bootloader connection opened with the configured COM
        /// port number, baud rate and oscillator frequency. Constructing BootloaderConnection
        /// counts as connecting: an exception there leaves DisplayConnectionState at CONNECTING and
        /// is recorded as ERROR_CONNECT_FAILED. Erase, write and verify each run only after the
        /// previous step returned SUCCESS. It runs inside ProcessDisplayFile's PROGRAM_DISPLAY
        /// stage and returns that stage's status.
        /// </summary>
        private StatusT UpdateDisplayUnit()
        {
            System.Diagnostics.Debug.Assert(_State.StageStatus == StatusT.SUCCESS); // Don't really Need this - Reworked before fully deciding on the layout of this.  So this doesn't really have a stage specific status or progress bar, etc.

            try
            {
                try
                {
                    TraceInfo("Display bootloader connection: connecting");
                    using (new ProcessorBlock(this))
                    {
                        _State.DisplayConnectionMode = ConnectionModeT.BOOTLOADER_CONNECTION;
                        _State.DisplayConnectionState = ConnectionStateT.CONNECTING;
                    }

                    using (BootloaderConnection bootloaderConnection =
                                                    new BootloaderConnection(_ComPortNumber,
                                                                             _BaudRate,
                                                                             _OscFreq))
                    {
                        try
                        {
                            TraceInfo("Display bootloader connection: success");
                            using (new ProcessorBlock(this))
                            {
                                _State.DisplayConnectionState = ConnectionStateT.CONNECTED;
                                _State.BootLoaderMode = BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE;
                            }


                            // Each flash step records its own failure or cancel in the stage
                            // status, so this chain only decides whether to go on.
                            if (EraseFw(_LcdFullFilename) == StatusT.SUCCESS)
                            {
                                if (WriteFw(_LcdFullFilename) == StatusT.SUCCESS)
                                {
                                    VerifyFw(_LcdFullFilename);
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Debug.Fail("Unexpected exception in UpdateDisplayUnit: " + e.Message);

                            TraceException("Exception in UpdateDisplayUnit after display connection made", e, TraceError);

                            using (new ProcessorBlock(this))
                            {
                                _State.UpdateStageStatus(StatusT.ERROR_OTHER_FAILURE);
                                _State.BootLoaderMode = BootloaderModeT.IDLE_OPERATION_INTERRUPTED;
                            }
                        }
                        finally
                        {
                            TraceInfo("Display bootloader connection: disconnecting");
                            // The connection is disposed explicitly here, while the state reads
                            // DISCONNECTING, so a failure during disposal is classed by the outer
                            // handler as a disconnection failure rather than a connect failure.
                            _State.DisplayConnectionState = ConnectionStateT.DISCONNECTING;
                            bootloaderConnection.Dispose();
                        }
                    }

                    // Reached only when disposal succeeded.
                    _State.DisplayConnectionState = ConnectionStateT.DISCONNECTED;
                }
                catch (Exception e)
                {
                    switch (_State.DisplayConnectionState)
                    {
                        case ConnectionStateT.CONNECTING:
                            TraceException("Display connection exception in UpdateDisplayUnit", e, TraceError);

                            using (new ProcessorBlock(this))
                            {
                                _State.UpdateStageStatus(StatusT.ERROR_CONNECT_FAILED);
                                _State.DisplayConnectionState = ConnectionStateT.DISCONNECTED;
                                _State.BootLoaderMode = BootloaderModeT.NOT_IN_BOOTLOADER_MODE;
                            }

                            break;

                        case ConnectionStateT.DISCONNECTING:
                            TraceException("Display disconnection exception in UpdateDisplayUnit", e, TraceWarning);

                            _State.DisplayConnectionState = ConnectionStateT.DISCONNECTION_FAILED;
                            break;


                        default:
                            System.Diagnostics.Debug.Fail("Unexpected case in UpdateDisplayUnit exception switch.");

                            _State.UpdateStageStatus(StatusT.ERROR_OTHER_FAILURE);
                            TraceException("Unexpected _State.DisplayConnectionState during unexpected exception - " + _State.DisplayConnectionState.ToString(), e, TraceError);
                            break;
                    }
                }
            }
            finally
            {
                System.Diagnostics.Debug.Assert(_State.DisplayConnectionState == ConnectionStateT.DISCONNECTION_FAILED ||
                                                _State.DisplayConnectionState == ConnectionStateT.DISCONNECTED);

                TraceInfo("Display bootloader connection: " +
                  (_State.DisplayConnectionState == ConnectionStateT.DISCONNECTION_FAILED ?
                   "disconnection failed" : "disconnected"));
            }

            return _State.StageStatus;
        }

        /// <summary>
        /// Probes whether the base bootloader already answers by opening a bootloader connection. A
        /// successful connection yields WARNING_BASE_BOOTLOADER_STILL_RUNNING, or CANCELLED if a
        /// cancel is pending. An exception while connecting is the outcome for a base whose
        /// bootloader does not answer, and it leaves SUCCESS. The stage is
        /// CHECK_IF_BOOTLOADER_NOT_ALREADY_RUNNING, and the method returns retVal, which Run checks
        /// for the warning and for CANCELLED.
        /// </summary>
        private StatusT CheckBaseBootloaderIsNotRunning()
        {
            StatusT retVal = StatusT.SUCCESS;

            using (new ProcessorBlock(this))
            {
                TraceInfo("Check if already in bootload mode : starting");
                _State.StartStage(StageT.CHECK_IF_BOOTLOADER_NOT_ALREADY_RUNNING);
                _State.BaseConnectionMode = ConnectionModeT.BOOTLOADER_CONNECTION;
                _State.BaseConnectionState = ConnectionStateT.CONNECTING;
            }

            try
            {
                try
                {
                    using (BootloaderConnection bootloaderConnection =
                                                    new BootloaderConnection(_ComPortNumber,
                                                                             _BaudRate,
                                                                             _OscFreq))
                    {
                        TraceInfo("Base bootloader connection: success");
                        using (new ProcessorBlock(this))
                        {
                            _State.BaseConnectionState = ConnectionStateT.CONNECTED;
                            _State.BootLoaderMode = BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE;
                            // Two more expected increments: one taken now and one at the
                            // disconnect below.
                            _Progress.IncrementAndIncreaseMaximum(2);
                            retVal = IsCancelTriggered() ? StatusT.CANCELLED : StatusT.WARNING_BASE_BOOTLOADER_STILL_RUNNING;
                            _State.UpdateStageStatus(retVal);       // Warning but prompt the user if they want to continue since this can be a problem.
                        }


                        TraceInfo("Base bootloader connection: disconnecting");
                        using (new ProcessorBlock(this))
                        {
                            _Progress.Increment();
                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTING;
                        }
                    }

                    // Each path adds exactly as many expected increments as it takes: three on the
                    // connected path and one on the failed path, so the progress math stays
                    // consistent.
                    using (new ProcessorBlock(this))
                    {
                        _Progress.IncrementAndIncreaseMaximum(1);
                        _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                    }
                }
                catch (Exception e)
                {
                    using (new ProcessorBlock(this))
                    {
                        _Progress.IncrementAndIncreaseMaximum(1);

                        switch (_State.BaseConnectionState)
                        {
                            // The connection failed, which is the outcome for a base not in its
                            // bootloader. The stage status stays SUCCESS, and only the connection
                            // state and bootloader mode are restored.
                            case ConnectionStateT.CONNECTING:
                                TraceException("Base connection exception while checking if base bootloader already running", e, TraceError);

                                using (new ProcessorBlock(this))
                                {
                                    _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                                    _State.BootLoaderMode = BootloaderModeT.NOT_IN_BOOTLOADER_MODE;
                                }
                                break;

                            case ConnectionStateT.DISCONNECTING:
                                TraceException("Base disconnection exception while checking if base bootloader already running", e, TraceWarning);

                                _State.BaseConnectionState = ConnectionStateT.DISCONNECTION_FAILED;
                                break;

                            default:
                                System.Diagnostics.Debug.Fail("Unexpected case in exception switch while checking if base bootloader already running.");

                                _State.UpdateStageStatus(StatusT.ERROR_OTHER_FAILURE);
                                TraceException("Unexpected _State.BaseConnectionState during unexpected exception - " + _State.BaseConnectionState.ToString(), e, TraceError);
                                break;
                        }
                    }
                }
            }
            finally
            {
                System.Diagnostics.Debug.Assert(_State.BaseConnectionState == ConnectionStateT.DISCONNECTION_FAILED ||
                                                _State.BaseConnectionState == ConnectionStateT.DISCONNECTED);

                TraceInfo("Base bootloader connection: " +
                  (_State.BaseConnectionState == ConnectionStateT.DISCONNECTION_FAILED ?
                   "disconnection failed" : "disconnected"));
            }

            _State.EndStage();

            return retVal;
        }

        /// <summary>
        /// The worker thread body. It ends INITIALIZE and then picks a path. If the bootloader
        /// already answers, it flashes the base only after the user agrees. Normally it reads the
        /// configuration, extracts with validation, then handles the display and the base. If the
        /// configuration failed, it extracts without validation and tries the passthrough before
        /// flashing the base. Every path ends with CLEANUP, SFX cleanup and freeing the GCHandle.
        /// </summary>
        private void Run()
        {
            s_TraceSrc.TraceEvent(TraceEventType.Start, s_EventId, "FlashUpdater");

            // The handle lets the static callbacks reach this instance for the whole run. Its
            // IntPtr is passed to every erase, write and verify call, and it is freed only after
            // CLEANUP has started.
            _Gch = GCHandle.Alloc(this);

            _NumberOfEraseIncrements = 0;
            _NumberOfWriteIncrements = 0;
            _NumberOfVerifyIncrements = 0;
            _bAllowCancelDuringErase = false;

            System.Diagnostics.Debug.Assert((_State.Stage == StageT.INITIALIZE) && _State.StageRunState == RunStateT.RUNNING);
            _State.EndStage();

            StatusT localStatus = StatusT.SUCCESS;
            System.Diagnostics.Debug.Assert(_State.BaseConnectionMode == ConnectionModeT.NEVER_SET);
            StatusT tempStatus = CheckBaseBootloaderIsNotRunning();
            // The bootloader already answers, so CheckBaseBootloaderIsNotRunning left
            // BootLoaderMode at IDLE_ENTERED_BOOTLOADER_MODE. If the user agrees, the package is
            // extracted without validation, since no configuration was read, and ProcessBaseFile
            // goes straight to the bootloader connection.
            if (tempStatus == StatusT.WARNING_BASE_BOOTLOADER_STILL_RUNNING)
            {
                _State.StartStage(StageT.WAIT_FOR_INPUT_BOOTLOADER_ALREADY_RUNNING);
                State.ChangeEventArgs data = _StateChangeEventProcessor.LastEventArgs; // will store something in here when availalbe
                if (data.IsNoOrCancel)
                {
                    _State.EndStage();
                }
                else
                {
                    _State.EndStage();
                    localStatus = ProcessSfx(false, false);
                    if (localStatus == StatusT.SUCCESS)
                    {
                        System.Diagnostics.Debug.Assert(_State.BaseConnectionMode == ConnectionModeT.BOOTLOADER_CONNECTION);          // ProcessSfx makes this check
                        UpdateProgressMax(_BaseFullFilename);
                        localStatus = ProcessBaseFile(BaseProcessingKindT.APPLICATION);  // Follow the standard path through the system.  Must continue if false.
                    }
                }
            }
            else if (tempStatus == StatusT.CANCELLED)
            {
                // Do nothing
            }
            else
            {
                // Normal path: the configuration is read first, because validated SFX processing
                // needs the device's revisions and hardware IDs.
                bool bUpdateBase = false;

                localStatus = GetDeviceConfiguration();

                if (localStatus == StatusT.SUCCESS)
                {

                    // With validation on, GetFwFilenamesFromPackage picks files that match the
                    // device's major revisions and hardware IDs, and a display image is looked for
                    // only when a display was detected.
                    localStatus = ProcessSfx(DeviceHasDisplay, true);
                    if (localStatus == StatusT.SUCCESS)
                    {
                        // Check revision numbers and ask if want to update if one is newer.  Check both revision numbers before query - if update yes then also upgrade the other if it is newer (this is the only time we automatically update a unit other than the ratings screen which will be available for this anyways).
                        bool bUpdateDisplay = false;
                        // The base image's erase, write and verify steps are added to the expected
                        // progress right away, whether or not the base is flashed later.
                        UpdateProgressMax(_BaseFullFilename);

                        // The display path needs both a detected display and a display image in
                        // the package. On a yes, it adds the passthrough and display steps to the
                        // progress estimate, flashes the passthrough image to the base, then waits
                        // for the base to restart and runs ProcessDisplayFile.
                        if (DeviceHasDisplay && _LcdFullFilename != null)
                        {
                            System.Diagnostics.Debug.Assert(_State.BaseConnectionMode != ConnectionModeT.NEVER_SET);

                            bUpdateDisplay = CheckRevisionAndQueryUser(UnitToUpdateKindT.DISPLAY);
                            if (bUpdateDisplay)
                            {
                                UpdateProgressMax(_PassThroughFullFilename);
                                UpdateProgressMax(_LcdFullFilename);
                                
                                localStatus = ProcessBaseFile(BaseProcessingKindT.PASSTHROUGH);
                                switch (localStatus)
                                {
                                    case StatusT.CANCELLED:
                                        break;

                                    case StatusT.SUCCESS:
                                        // Repeats the wait and the display handshake while
                                        // ProcessDisplayFile reports the echo. Each pass opens and
                                        // closes a WAIT_FOR_PASSTHROUGH_POWER_RESET stage before
                                        // sleeping up to eight half-second periods.
                                        do
                                        {
                                            _State.StartStage(StageT.WAIT_FOR_PASSTHROUGH_POWER_RESET);
                                            // A cancel already pending ends the loop: CANCELLED is
                                            // recorded in the wait stage, and ProcessDisplayFile
                                            // is not run.
                                            if (IsCancelTriggered())
                                            {
                                                localStatus = StatusT.CANCELLED;
                                                using (new ProcessorBlock(this))
                                                {
                                                    _State.UpdateStageStatus(localStatus);
                                                    _State.EndStage();
                                                }
                                            }
                                            else
                                            {
                                                _State.EndStage();
                                                localStatus = StatusT.SUCCESS;
                                                // Give time for the watch dog timer to kick in and reset the unit, but provide user a chance to cancel during this time.
                                                // Call next stage after this.
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    System.Threading.Thread.Sleep(500);
                                                    if (IsCancelTriggered())
                                                    {
                                                        // Re-arms the one-shot trigger this loop consumed,
                                                        // so ProcessDisplayFile's own polls also see the
                                                        // cancel.
                                                        Cancel = true;
                                                        break;
                                                    }
                                                }
                                                localStatus = ProcessDisplayFile(false);
                                            }
                                        } while (localStatus == StatusT.WARNING_BASE_BOOTLOADER_STILL_RUNNING);
                                        break;

                                    default:
                                        System.Diagnostics.Debug.Assert(State.IsError(localStatus));
                                        break;
                                }
                            }
                        }

                        // After the display path, or when it was skipped, the base application is
                        // flashed unless an error or a cancel occurred. Agreeing to a display
                        // update counts as agreeing to the base update, so the user is not asked a
                        // second time.
                        if (!State.IsError(localStatus) && localStatus != StatusT.CANCELLED)
                        {
                            if (bUpdateDisplay)
                            {
                                // If already updating display, then user already knows to update this as well
                                bUpdateBase = true;
                            }
                            else
                            {
                                bUpdateBase = CheckRevisionAndQueryUser(UnitToUpdateKindT.BASE);
                            }

                            if (bUpdateBase)
                            {
                                localStatus = ProcessBaseFile(BaseProcessingKindT.APPLICATION);
                            }
                        }
                    }
                }
                else if (localStatus != StatusT.CANCELLED)
                {
                    // Try to get a passthrough - only for pre 2.3 firmware updates.  This is a last ditch effort for that requirement.   We will pop up a question asking if the user wants to continue if this step doesn't happen.
                    localStatus = ProcessSfx(false, false);
                    // Fallback when reading the configuration failed without a cancel. The package
                    // is extracted without validation, so only the base image is selected, and the
                    // display file names are cleared so ProcessDisplayFile does not flash a
                    // display. ProcessDisplayFile(true) still runs the passthrough handshake, and
                    // a failed handshake comes back as WARNING_NO_PASSTHROUGH_CONNECTION.
                    if (localStatus == StatusT.SUCCESS)
                    {
                        _LcdFullFilename = null;
                        _PassThroughFullFilename = null;

                        TraceInfo("Get device config failed -- trying passthrough connection");

                        UpdateProgressMax(_BaseFullFilename);
                        localStatus = ProcessDisplayFile(true);
                        if (localStatus == StatusT.CANCELLED)
                        {
                            // Do nothing
                        }
                        else
                        {
                            // Display will allow update whether or not there is a bootloader or passthrough connection - Warning occurred - Try bootload mode.
                            if (localStatus == StatusT.WARNING_NO_PASSTHROUGH_CONNECTION)
                            {
                                TraceWarning("Get device config and passthrough connection failed.");
                                localStatus = ProcessBaseFile(BaseProcessingKindT.APPLICATION);
                            }
                            else if (State.IsError(localStatus))
                            {
                                TraceWarning("Get device config and display connection failed.");
                                // An error, but the base ended up idle in its bootloader, for
                                // example after an echo. With no device revision known,
                                // CheckRevisionAndQueryUser always asks before the base is
                                // flashed.
                                if (_State.BootLoaderMode == BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE)
                                {
                                    // Didn't get display connection, but did get base bootload connection.  Assumes the user already knows to update both.
                                    System.Diagnostics.Debug.Assert(_State._BaseRevision == null);
                                    bUpdateBase = CheckRevisionAndQueryUser(UnitToUpdateKindT.BASE);
                                    if (bUpdateBase)
                                    {
                                        localStatus = ProcessBaseFile(BaseProcessingKindT.APPLICATION);
                                    }
                                }
                                else
                                {
                                    TraceWarning("Failed to put base back into bootload mode from pass-through.");
                                    localStatus = ProcessBaseFile(BaseProcessingKindT.APPLICATION);
                                }
                            }
                            else
                            {
                                localStatus = ProcessBaseFile(BaseProcessingKindT.APPLICATION);
                            }
                        }
                    }
                }
            }

            // CLEANUP starts even after a failed or cancelled run; StartStage requires both
            // connections to be closed, or to have failed to close, at this point.
            _State.StartStage(StageT.CLEANUP);
            CleanupSfx();
            _Gch.Free();

            // Clearing _Thread makes IsRunning false, so a new BeginUpdate can start once this
            // point has passed.
            lock (_Thread)
            {
                _Thread = null;
            }

            // State is captured before the exit event is set, because a waiting Dispose may then
            // clear _State. The final EndStage runs on the captured object and jumps progress to
            // its maximum.
            State retState = _State;
            _ThreadExitEvent.Set();
            retState.EndStage();

            TraceInfo("FlashUpdater Update End");
        }

        /// <summary>
        /// Returns true without asking when the file's revision is newer than the device's.
        /// Otherwise, it opens the matching WAIT_FOR_INPUT query stage and returns true unless a
        /// handler set IsNoOrCancel. That includes an unknown device revision: CompareTo returns
        /// 32767 for null, but the null check then fails. For example, file 2.15 against device 2.9
        /// returns true at once, while file 2.9 against device 2.9 asks.
        /// </summary>
        private bool CheckRevisionAndQueryUser(FlashUpdater.UnitToUpdateKindT updateKind)
        {
            bool retBool =
                        updateKind == UnitToUpdateKindT.BASE ?
                            _State._BaseFileRevision.CompareTo(_State._BaseRevision) > 0 && _State._BaseRevision != null :
                            _State._DisplayFileRevision.CompareTo(_State._DisplayRevision) > 0 && _State._DisplayRevision != null;

            if (!retBool)
            {
                _State.StartStage((updateKind == UnitToUpdateKindT.BASE) ? StageT.WAIT_FOR_INPUT_QUERY_IF_UPDATE_BASE : StageT.WAIT_FOR_INPUT_QUERY_IF_UPDATE_DISPLAY);
                State.ChangeEventArgs data = _StateChangeEventProcessor.LastEventArgs; // will store something in here when availalbe
                retBool = !data.IsNoOrCancel;
                _State.EndStage();
            }

            return retBool;
        }

        /// <summary>
        /// Adds the file's estimated erase, write and verify steps plus one to the expected count,
        /// and takes that one at once. A 100,000-byte file estimates 114 steps, so the count grows
        /// by 115.
        /// </summary>
        private void UpdateProgressMax(string fullFilename)
        {
            int eraseSteps = GetNumberOfProgressSteps(fullFilename);
            _Progress.IncrementAndIncreaseMaximum(eraseSteps + 1);
        }


        /// <summary>
        /// Estimates the bytes actually sent from the file size with a fixed ratio; a null or empty
        /// name counts as zero bytes. For example, 100,000 bytes gives (int)34,681.98 = 34,681.
        /// </summary>
        private int GetFwDownloadFileSize(string fullFilename)
        {
            long sizeInBytes = 0;
            if(!string.IsNullOrEmpty(fullFilename))
            {
                FileInfo fileInfo = new FileInfo(fullFilename);
                System.Diagnostics.Debug.Assert(fileInfo.Exists);
                sizeInBytes = fileInfo.Length;
            }

            // Empirically, we find that this translates to roughly the actual number of bytes downloaded.
            // This application doesn't get any events from Flash Magic to know the number of bytes downloaded, so we
            //    must rely on this empirical relationship to translate the file size to download bytes.
            int downloadedFileSize = (int)(sizeInBytes * 0.34681977857);

            return downloadedFileSize;
        }


        /// <summary>Total number of progress steps is the sum of erase, write, and verify progress steps</summary>
        private int GetNumberOfProgressSteps(string fullFilename)
        {
            // Worked example for a 100,000-byte file. Erase: 34,681 / 4096 = 8.47, truncated to 8,
            // plus 2 gives 10. Write: 34,681 / 1024 = 33.87, so 33 + 2 = 35. Verify: 34,681 / 512
            // = 67.74, so 67 + 2 = 69. Total: 114. An empty file still gives 2 steps per
            // operation, 6 in all.
            int numOfErases = GetNumberOfEraseProgressSteps(fullFilename);
            int numOfWrites = GetNumberOfWriteProgressSteps(fullFilename);
            int numOfVerifys = GetNumberOfVerifyProgressSteps(fullFilename);

            return numOfErases + numOfWrites + numOfVerifys;
        }


        /// <summary>Need the write progress maximum at the beginning of an update, so I need to get the number of steps without performing a write on the base</summary>
        private int GetNumberOfWriteProgressSteps(string fullFilename)
        {
            int numOfSteps;

            int sizeInBytes = GetFwDownloadFileSize(fullFilename);
            // The quotient is truncated and two steps are added, so even a zero-byte estimate
            // counts 2 steps.
            numOfSteps = (int)((double)sizeInBytes / (double)_NumberOfBytesPerWrite) + 1 + 1;

            return numOfSteps;
        }


        /// <summary>Need the verify progress maximum at the beginning of an update, so I need to get the number of steps without performing a verify on the base</summary>
        private int GetNumberOfVerifyProgressSteps(string fullFilename)
        {
            int numOfSteps;

            int sizeInBytes = GetFwDownloadFileSize(fullFilename);
            numOfSteps = (int)((double)sizeInBytes / (double)_NumberOfBytesPerVerify) + 1 + 1;

            return numOfSteps;
        }


        /// <summary>Need the erase progress maximum at the beginning of an update, so I need to get the number of steps without performing an erase on the base</summary>
        private int GetNumberOfEraseProgressSteps(string fullFilename)
        {
            int numOfSteps;

            int sizeInBytes = GetFwDownloadFileSize(fullFilename);
            numOfSteps = (int)((double)sizeInBytes / (double)_NumberOfBytesPerErase) + 1 + 1;

            return numOfSteps;
        }


        /// <summary>
        /// Connects to the base application, reads its revision and configuration, and records the
        /// base revision, display revision and base ID when the device reports non-zero values.
        /// Failures here are recorded as WARNING_GET_DEVICE_CONFIG_FAILED rather than errors, which
        /// sends Run down its unvalidated fallback path; only an unexpected connection state
        /// becomes ERROR_OTHER_FAILURE. It runs as stage GET_DEVICE_CONFIG and returns that stage's
        /// status.
        /// </summary>
        private StatusT GetDeviceConfiguration()
        {
            ControllerComSerial nanoLC = _NanoLC;

            try
            {
                // Device revisions are cleared before the stage starts, so a value from an earlier
                // run cannot survive a failed query.
                _State._DisplayRevision = null;
                _State.BaseRevision = null;
                _State.BaseId = 0;

                using (new ProcessorBlock(this))
                {
                    TraceInfo("Get device configuration: starting");
                    _State.StartStage(StageT.GET_DEVICE_CONFIG);
                    TraceInfo("Base application connection: starting");
                    _State.BaseConnectionMode = ConnectionModeT.APPLICATION_CONNECTION;
                    _State.BaseConnectionState = ConnectionStateT.CONNECTING;
                }


                ProcessorBlock baseConnectionProcessorBlock = null;
                // A pending cancel skips the connection entirely. The code below still records
                // DISCONNECTED, which the connection rules allow from CONNECTING.
                if (IsCancelTriggered())
                {
                    _State.UpdateStageStatus(StatusT.CANCELLED);
                }
                else
                {
                    bool bConnectSuccess = _NanoLC.Connect(_ConnectionString, AppUtilities.ConnectMethod.BOTH);
                    if (bConnectSuccess)
                    {
                        System.Diagnostics.Debug.Assert(_NanoLC.Connected);

                        try
                        {
                            TraceInfo("Base application connection: success");
                            using (new ProcessorBlock(this))
                            {
                                // Two expected increments: one taken now and one at the disconnect
                                // in the finally block.
                                _Progress.IncrementAndIncreaseMaximum(2);
                                _State.BaseConnectionState = ConnectionStateT.CONNECTED;
                            }

                            if (IsCancelTriggered())
                            {
                                _State.UpdateStageStatus(StatusT.CANCELLED);
                            }
                            else
                            {
                                TraceInfo("Reading device configuration: starting");
                                using (new ProcessorBlock(this))
                                {
                                    if (_NanoLC.QueryRevision() && _NanoLC.QueryConfig())
                                    {
                                        _Progress.IncrementAndIncreaseMaximum(1);

                                        TraceInfo("Reading device configuration: success");

                                        // A reported 0.0 revision is left as null, which
                                        // CheckRevisionAndQueryUser treats as unknown and answers
                                        // by asking the user.
                                        if (!(_NanoLC.Revision.BaseFwMajorRev == 0 && _NanoLC.Revision.BaseFwMinorRev == 0))
                                        {
                                            _State.BaseRevision = new Revision(_NanoLC.Revision.BaseFwMajorRev,
                                                                               _NanoLC.Revision.BaseFwMinorRev);
                                            TraceInfo("Base revision = " + _State.BaseRevision?.ToString());
                                        }

                                        // DeviceHasDisplay depends on this: a display is assumed
                                        // only when a non-zero display revision was reported.
                                        if (!(_NanoLC.Revision.DisplayFwMajorRev == 0 && _NanoLC.Revision.DisplayFwMinorRev == 0))
                                        {
                                            _State.DisplayRevision = new Revision(_NanoLC.Revision.DisplayFwMajorRev,
                                                                                  _NanoLC.Revision.DisplayFwMinorRev);

                                            if (DeviceHasDisplay)
                                            {
                                                TraceInfo("Display revision = " + _State.DisplayRevision?.ToString());
                                            }
                                            else
                                            {
                                                TraceInfo("No display detected");
                                            }
                                        }

                                        if (_NanoLC.Configuration.BaseID != 0)
                                        {
                                            _State.BaseId = _NanoLC.Configuration.BaseID;
                                            TraceInfo("Base ID = " + _State.BaseId.ToString());
                                        }
                                    }
                                    else
                                    {
                                        TraceWarning("Reading device configuration: failed");
                                        _Progress.IncrementAndIncreaseMaximum(1);
                                        _State.UpdateStageStatus(StatusT.WARNING_GET_DEVICE_CONFIG_FAILED);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            TraceException("Exception in GetDeviceConfiguration after base connection made", e, TraceWarning);

                            _State.UpdateStageStatus(StatusT.WARNING_GET_DEVICE_CONFIG_FAILED);
                        }
                        finally
                        {
                            TraceInfo("Base application connection: disconnecting");
                            _Progress.Increment();
                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTING;
                            // Disconnect runs in finally, so the controller is released after both
                            // a successful and a failed query. The state is set to DISCONNECTING
                            // first, so an exception from Disconnect is classed by the outer
                            // handler as a disconnection failure.
                            _NanoLC.Disconnect();
                        }
                    }
                    else
                    {
                        TraceWarning("Base application connection: failed");

                        baseConnectionProcessorBlock = new ProcessorBlock(this);
                        // Breaking convention - The above block scope is left open for a while (sorry about that). Close block when the BaseConnectionState state variable is set to DISCONNECTED below.

                        _State.UpdateStageStatus(StatusT.WARNING_GET_DEVICE_CONFIG_FAILED);
                    }
                }

                // Both paths meet here: one more expected increment is taken and the base is
                // recorded as disconnected, after which any block held since a failed connect is
                // released.
                System.Diagnostics.Debug.Assert(!_NanoLC.Connected);
                using (new ProcessorBlock(this))
                {
                    _Progress.IncrementAndIncreaseMaximum(1);
                    _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                }

                if (baseConnectionProcessorBlock != null)
                {
                    baseConnectionProcessorBlock.Dispose();
                    baseConnectionProcessorBlock = null;
                }
            }
            catch (Exception e)
            {
                using (new ProcessorBlock(this))
                {
                    // The handler also adds and takes one increment, matching the normal path.
                    _Progress.IncrementAndIncreaseMaximum(1);

                    switch (_State.BaseConnectionState)
                    {
                        case ConnectionStateT.CONNECTING:
                            System.Diagnostics.Debug.Assert(!_NanoLC.Connected);

                            TraceException("Base connection exception in GetDeviceConfiguration", e, TraceWarning);

                            using (new ProcessorBlock(this))
                            {
                                _State.UpdateStageStatus(StatusT.WARNING_GET_DEVICE_CONFIG_FAILED);
                                _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                            }
                            break;

                        case ConnectionStateT.DISCONNECTING:
                            TraceException("Base disconnection exception in GetDeviceConfiguration", e, TraceWarning);

                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTION_FAILED;
                            break;

                        default:
                            System.Diagnostics.Debug.Fail("Unexpected case in GetDeviceConfiguration exception switch.");

                            _State.UpdateStageStatus(StatusT.ERROR_OTHER_FAILURE);
                            TraceException("Unexpected _State.BaseConnectionState during unexpected exception - " + _State.BaseConnectionState.ToString(), e, TraceError);
                            break;
                    }
                }
            }

            TraceInfo("Base application connection: " +
              (_State.BaseConnectionState == ConnectionStateT.DISCONNECTION_FAILED ?
                "disconnection failed" : "disconnected"));

            _State.EndStage();

            return _State.StageStatus;
        }


        /// <summary>
        /// Asks the running base application to restart into its bootloader. The caller's
        /// ProcessorBlock is handed over and disposed here on every path, after the mode,
        /// bootloader mode and CONNECTING state have been set together. Returns SUCCESS once the
        /// base reports the switch and 2.5 s have passed. Returns CANCELLED if a cancel is pending
        /// at entry, after connecting, or after the wait; ERROR_CONNECT_FAILED when the application
        /// connection fails; and ERROR_SET_BOOTLOADMODE_FAILED otherwise.
        /// </summary>
        private StatusT SetBaseBootloaderModeUsingApplication(ProcessorBlock changeEventBlock)
        {
            System.Diagnostics.Debug.Assert(changeEventBlock != null);
            ControllerComSerial nanoLC = _NanoLC;

            if (IsCancelTriggered())
            {
                changeEventBlock.Dispose();
                changeEventBlock = null;
                return StatusT.CANCELLED;
            }
            else
            {
                // This method does not touch the stage status; ProcessBaseFile looks only for
                // CANCELLED and otherwise goes on to try the bootloader connection.
                StatusT retVal = StatusT.ERROR_SET_BOOTLOADMODE_FAILED;

                try
                {
                    TraceInfo("Base application connection: starting");
                    TraceInfo("Base bootloader mode = " + _State.BootLoaderMode.ToString());

                    _State.BaseConnectionMode = ConnectionModeT.APPLICATION_CONNECTION;

                    _State.BootLoaderMode = BootloaderModeT.NOT_IN_BOOTLOADER_MODE;

                    _State.BaseConnectionState = ConnectionStateT.CONNECTING;

                    changeEventBlock.Dispose();
                    changeEventBlock = null;

                    bool bConnectSuccess = _NanoLC.Connect(_ConnectionString, AppUtilities.ConnectMethod.BOTH);
                    if (bConnectSuccess)
                    {
                        try
                        {
                            System.Diagnostics.Debug.Assert(_NanoLC.Connected);

                            TraceInfo("Base application connection: success");
                            _State.BaseConnectionState = ConnectionStateT.CONNECTED;
                            if (IsCancelTriggered())
                            {
                                retVal = StatusT.CANCELLED;
                            }
                            else
                            {
                                TraceInfo("Set base bootload mode: starting");
                                // ENTERING_BOOTLOADER_MODE is recorded before the request, so an
                                // exception during it ends with the mode set back to
                                // NOT_IN_BOOTLOADER_MODE by the handler.
                                _State.BootLoaderMode = BootloaderModeT.ENTERING_BOOTLOADER_MODE;
                                bConnectSuccess = _NanoLC.SetRunMode(BusinessObjects.DeviceModes.BOOTLOADER); // Clear just in case it was set to something else.
                                bConnectSuccess = _NanoLC.SetBootLoadMode();

                                if (bConnectSuccess)
                                {
                                    TraceInfo("Set base bootload mode: success");
                                    // Give the unit time to restart into the bootloader.
                                    System.Threading.Thread.Sleep(2500);
                                    _State.BootLoaderMode = BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE;
                                    retVal = IsCancelTriggered() ? StatusT.CANCELLED : StatusT.SUCCESS;
                                }
                                else
                                {
                                    TraceError("Set base bootload mode: failed");
                                    _State.BootLoaderMode = BootloaderModeT.NOT_IN_BOOTLOADER_MODE;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            TraceException("Exception in SetBaseBootloaderModeUsingApplication after base application connection made", e, TraceWarning);

                            _State.BootLoaderMode = BootloaderModeT.NOT_IN_BOOTLOADER_MODE;
                        }
                        finally
                        {
                            TraceInfo("Base application connection: disconnecting");
                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTING;
                            // When the base reported the switch, Disconnect is not called here.
                            if (_State.BootLoaderMode != BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE)
                            {
                                _NanoLC.Disconnect();
                            }
                            System.Diagnostics.Debug.Assert(!_NanoLC.Connected);

                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                        }
                    }
                    else
                    {
                        TraceWarning("Base application connection: failed");
                        retVal = StatusT.ERROR_CONNECT_FAILED;
                        System.Diagnostics.Debug.Assert(!_NanoLC.Connected);

                        _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                    }
                }
                catch (Exception e)
                {

                    switch (_State.BaseConnectionState)
                    {
                        case ConnectionStateT.CONNECTING:
                            System.Diagnostics.Debug.Assert(!_NanoLC.Connected);

                            TraceException("Base application connection exception in SetBaseBootloaderModeUsingApplication", e, TraceWarning);

                            retVal = StatusT.ERROR_CONNECT_FAILED;

                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                            break;

                        case ConnectionStateT.DISCONNECTING:
                            TraceException("Base application disconnection exception in SetBaseBootloaderModeUsingApplication", e, TraceWarning);

                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTION_FAILED;
                            break;

                        default:
                            System.Diagnostics.Debug.Fail("Unexpected case in SetBaseBootloaderModeUsingApplication exception switch.");

                            retVal = StatusT.ERROR_OTHER_FAILURE;
                            TraceException("Unexpected exception during unexpected _State.BaseConnectionState - " + _State.BaseConnectionState.ToString(), e, TraceError);
                            break;
                    }
                }
                finally
                {
                    System.Diagnostics.Debug.Assert(_State.BaseConnectionState == ConnectionStateT.DISCONNECTION_FAILED ||
                                                    _State.BaseConnectionState == ConnectionStateT.DISCONNECTED);

                    TraceInfo("Base application connection: " +
                      (_State.BaseConnectionState == ConnectionStateT.DISCONNECTION_FAILED ?
                        "disconnection failed" : "disconnected"));
                }

                return retVal;
            }
        }


        /// <summary>
        /// Flashes either the passthrough image or the application image to the base, as stage
        /// PROGRAM_BASE_PASSTHROUGH or PROGRAM_BASE_APPLICATION. If a connection was already used
        /// this run and the base is not idle in its bootloader, the application is first asked to
        /// switch. Then a bootloader connection is opened, and erase, write and verify run in
        /// order, each only after the previous one succeeded. Returns the stage status.
        /// </summary>
        private StatusT ProcessBaseFile(BaseProcessingKindT baseProcessingKind)
        {
            System.Diagnostics.Debug.Assert(baseProcessingKind == BaseProcessingKindT.PASSTHROUGH || _BaseFullFilename != null);
            System.Diagnostics.Debug.Assert(baseProcessingKind != BaseProcessingKindT.PASSTHROUGH || _PassThroughFullFilename != null);

            string fullFilename = null;
            _bAllowCancelDuringErase = false;

            // The block covers StartStage and, on the switch path, the state changes made inside
            // SetBaseBootloaderModeUsingApplication, which disposes it. Every other path disposes
            // it right here.
            ProcessorBlock stateChangeEventProcessorBlock = new ProcessorBlock(this);
            if (baseProcessingKind == BaseProcessingKindT.PASSTHROUGH)
            {
                _State.StartStage(StageT.PROGRAM_BASE_PASSTHROUGH);
                fullFilename = _PassThroughFullFilename;
            }
            else
            {
                System.Diagnostics.Debug.Assert(baseProcessingKind == BaseProcessingKindT.APPLICATION);
                _State.StartStage(StageT.PROGRAM_BASE_APPLICATION);
                fullFilename = _BaseFullFilename;
            }
            System.Diagnostics.Debug.Assert(fullFilename != null);

            StatusT localStatus = StatusT.SUCCESS;
            // NEVER_SET means no connection to the base has been used since State.Reset; the
            // bootloader connection is then tried directly.
            bool baseHasBeenConnectedToApplication = _State.BaseConnectionMode != ConnectionModeT.NEVER_SET;
            if (baseHasBeenConnectedToApplication)
            {
                switch (_State.BootLoaderMode)
                {
                    case BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE:
                    case BootloaderModeT.IDLE_ERASED:
                    case BootloaderModeT.IDLE_WRITTEN:
                    case BootloaderModeT.IDLE_VERIFIED:
                        stateChangeEventProcessorBlock.Dispose();
                        stateChangeEventProcessorBlock = null;
                        break;

                    default:
                        localStatus = SetBaseBootloaderModeUsingApplication(stateChangeEventProcessorBlock);
                        stateChangeEventProcessorBlock = null;

                        break;
                }
            }
            else
            {
                stateChangeEventProcessorBlock.Dispose();
                stateChangeEventProcessorBlock = null;
            }

            System.Diagnostics.Debug.Assert(stateChangeEventProcessorBlock == null);

            if (localStatus == StatusT.CANCELLED)
            {
                _State.UpdateStageStatus(StatusT.CANCELLED);
            }
            else
            {
                try
                {
                    TraceInfo("Base bootloader connection: connecting");
                    using (new ProcessorBlock(this))
                    {
                        // Switching the mode to bootloader is allowed here because the earlier
                        // connection ended DISCONNECTED, or DISCONNECTION_FAILED, which this
                        // setter resets.
                        _State.BaseConnectionMode = ConnectionModeT.BOOTLOADER_CONNECTION;
                        _State.BaseConnectionState = ConnectionStateT.CONNECTING;
                    }

                    using (BootloaderConnection bootloaderConnection =
                                    new BootloaderConnection(_ComPortNumber,
                                                             _BaudRate,
                                                             _OscFreq))
                    {

                        try
                        {
                            TraceInfo("Base bootloader connection: success");
                            using (new ProcessorBlock(this))
                            {
                                _State.BaseConnectionState = ConnectionStateT.CONNECTED;
                                _State.BootLoaderMode = BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE;
                            }

                            // Each flash step records its own failure or cancel in the stage
                            // status, so this chain only decides whether to continue.
                            if (EraseFw(fullFilename) == StatusT.SUCCESS)
                            {
                                if (WriteFw(fullFilename) == StatusT.SUCCESS)
                                {
                                    VerifyFw(fullFilename);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Debug.Fail("Unexpected exception in ProcessBaseFile: " + e.Message);

                            TraceException("Exception in ProcessBaseFile after base connection made", e, TraceError);

                            using (new ProcessorBlock(this))
                            {
                                _State.UpdateStageStatus(StatusT.ERROR_OTHER_FAILURE);
                                _State.BootLoaderMode = BootloaderModeT.IDLE_OPERATION_INTERRUPTED;
                            }
                        }
                        finally
                        {
                            TraceInfo("Base bootloader connection: disconnecting");
                            // Disposing explicitly while the state reads DISCONNECTING makes a
                            // disposal failure count as a disconnection failure in the handler
                            // below.
                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTING;
                            bootloaderConnection.Dispose();
                        }
                    }

                    _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                }
                catch (Exception e)
                {
                    switch (_State.BaseConnectionState)
                    {
                        case ConnectionStateT.CONNECTING:
                            TraceException("Base connection exception in ProcessBaseFile", e, TraceError);
                            // Failing to connect after an earlier connection was used counts as an
                            // error; when nothing had connected before, it is only
                            // WARNING_NO_BOOTLOADER_CONNECTION.
                            localStatus = baseHasBeenConnectedToApplication ? StatusT.ERROR_CONNECT_FAILED : StatusT.WARNING_NO_BOOTLOADER_CONNECTION;

                            using (new ProcessorBlock(this))
                            {
                                _State.UpdateStageStatus(localStatus);
                                _State.BaseConnectionState = ConnectionStateT.DISCONNECTED;
                                _State.BootLoaderMode = BootloaderModeT.NOT_IN_BOOTLOADER_MODE;
                            }
                            break;

                        case ConnectionStateT.DISCONNECTING:
                            TraceException("Base disconnection exception in ProcessBaseFile", e, TraceWarning);

                            _State.BaseConnectionState = ConnectionStateT.DISCONNECTION_FAILED;
                            break;

                        default:
                            System.Diagnostics.Debug.Fail("Unexpected case in ProcessBaseFile exception switch.");

                            _State.UpdateStageStatus(StatusT.ERROR_OTHER_FAILURE);
                            TraceException("Unexpected _State.BaseConnectionState during unexpected exception - " + _State.BaseConnectionState.ToString(), e, TraceError);
                            break;
                    }
                }
                finally
                {
                    System.Diagnostics.Debug.Assert(_State.BaseConnectionState == ConnectionStateT.DISCONNECTION_FAILED ||
                                                    _State.BaseConnectionState == ConnectionStateT.DISCONNECTED);

                    TraceInfo("Base bootloader connection: " +
                      (_State.BaseConnectionState == ConnectionStateT.DISCONNECTION_FAILED ?
                         "disconnection failed" : "disconnected"));
                }
            }

            _State.EndStage();
            return _State.StageStatus;
        }


        #region  - FlashMagic interface subroutines - 

        /// <summary>
        /// Erases flash through the native library, passing filename and a progress callback that
        /// fires per erased block. The result structure is read from the pointer the call returns.
        /// Returns SUCCESS, CANCELLED or ERROR_ERASE_FAILED, and records any non-success in the
        /// stage status.
        /// </summary>
        private StatusT EraseFw(string filename)
        {
            System.Diagnostics.Debug.Assert((_State.BaseConnectionMode == ConnectionModeT.BOOTLOADER_CONNECTION ||
                                             _State.DisplayConnectionMode == ConnectionModeT.BOOTLOADER_CONNECTION) &&
                                            (_State.BootLoaderMode == BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE ||
                                             _State.BootLoaderMode == BootloaderModeT.IDLE_VERIFIED ||
                                             _State.BootLoaderMode == BootloaderModeT.IDLE_WRITTEN ||
                                             _State.BootLoaderMode == BootloaderModeT.IDLE_ERASED));
            System.Diagnostics.Debug.Assert(_State.StageStatus == StatusT.SUCCESS);

            StatusT retVal = StatusT.ERROR_ERASE_FAILED;

            // A cancel pending at entry skips both the native call and the progress
            // reconciliation.
            if (IsCancelTriggered())
            {
                retVal = StatusT.CANCELLED;
            }
            else
            {
                _NumberOfEraseIncrements = 0;
                try
                {
                    TraceInfo("Erasing firmware: starting");
                    _State.BootLoaderMode = BootloaderModeT.ERASING;

                    FlashMagic.SetTimeouts(5, 10);
                    IntPtr pExec = FlashMagic.Erase(-2,
                                                            0,
                                                            0,
                                                            s_EraseProgressCallBack,
                                                            (IntPtr)_Gch,
                                                            filename);

                    // The native status is mapped to this class's statuses; anything other than OK
                    // or ERROR_CANCELLED keeps ERROR_ERASE_FAILED.
                    FlashMagic.Result result = (FlashMagic.Result)Marshal.PtrToStructure(pExec, typeof(FlashMagic.Result));
                    FlashMagic.StatusT status = (FlashMagic.StatusT)result.result;
                    switch (status)
                    {
                        case (FlashMagic.StatusT.OK):
                            TraceInfo("Firmware erase success");
                            retVal = StatusT.SUCCESS;
                            break;

                        case (FlashMagic.StatusT.ERROR_CANCELLED):
                            retVal = StatusT.CANCELLED;
                            TraceError("Firmware erase cancelled");
                            break;

                        default:
                            TraceError("Firmware erase failure: " + status.ToString());
                            break;
                    }
                }
                catch (Exception e)
                {
                    TraceError("Firmware erase exception: " + e.Message);
                }
                finally
                {
                    // Reconciles the estimate with the callbacks actually received. More callbacks
                    // than estimated raises the expected count by the excess plus one and takes
                    // one increment; fewer takes the missing increments now. With an estimate of
                    // 10, 7 callbacks lead to 3 increments here, and 12 callbacks raise the count
                    // by 3.
                    int numSteps = GetNumberOfEraseProgressSteps(filename);
                    if (_NumberOfEraseIncrements > numSteps)
                    {
                        _Progress.IncrementAndIncreaseMaximum(_NumberOfEraseIncrements - numSteps + 1);
                    }
                    else
                    {
                        for (int i=numSteps-_NumberOfEraseIncrements; i > 0;--i)
                        {
                            _Progress.Increment();
                        }
                    }
                }
            }

            using (new ProcessorBlock(this))
            {
                // Leaves the bootloader idle, as erased or as interrupted. Only a failure touches
                // the stage status, since the stage was SUCCESS on entry.
                _State.BootLoaderMode = retVal == StatusT.SUCCESS ? BootloaderModeT.IDLE_ERASED : BootloaderModeT.IDLE_OPERATION_INTERRUPTED;

                System.Diagnostics.Debug.Assert(_State.StageStatus == StatusT.SUCCESS);
                if (retVal != StatusT.SUCCESS)
                {
                    System.Diagnostics.Debug.Assert(retVal != StatusT.SUCCESS);
                    _State.UpdateStageStatus(retVal);
                }
            }

            return retVal;
        }


        // The erase progress mask is set to return distinct progress for every erased block.
        private static int EraseProgressCallBack(int status, uint value, uint value2, IntPtr callbackparam)
        {
            // Called by the native erase with the updater's GCHandle as callbackparam and the
            // block just erased in value. Returns 0 only when _bAllowCancelDuringErase is set and
            // a cancel is pending, otherwise 1. Because of the && order, the one-shot trigger is
            // not consumed while erase cancelling is off, so the write callback can still see it.
            System.Diagnostics.Debug.Assert(status == 1);

            uint lastErasedBlock = value;

            GCHandle gch = (GCHandle)callbackparam;
            FlashUpdater updater = (FlashUpdater)gch.Target;
            System.Diagnostics.Debug.Assert(updater._State.BootLoaderMode == BootloaderModeT.ERASING);
            updater._NumberOfEraseIncrements++;
            using (new ProcessorBlock(updater))
            {
                updater._Progress.Increment();
                updater._State.LastErasedBlock = lastErasedBlock;
            }
            return updater._bAllowCancelDuringErase && updater.IsCancelTriggered() ? 0 : 1;
        }


        /// <summary>
        /// Programs the image in filename. A cancel during writing is not passed back to the native
        /// call: the callback records CANCELLED in the stage status and lets the write finish, so
        /// on an OK result the stage status decides between SUCCESS and CANCELLED.
        /// </summary>
        private StatusT WriteFw(string filename)
        {
            System.Diagnostics.Debug.Assert((_State.BaseConnectionMode == ConnectionModeT.BOOTLOADER_CONNECTION ||
                                             _State.DisplayConnectionMode == ConnectionModeT.BOOTLOADER_CONNECTION) &&
                                            (_State.BootLoaderMode == BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE ||
                                             _State.BootLoaderMode == BootloaderModeT.IDLE_VERIFIED ||
                                             _State.BootLoaderMode == BootloaderModeT.IDLE_WRITTEN ||
                                             _State.BootLoaderMode == BootloaderModeT.IDLE_ERASED));
            System.Diagnostics.Debug.Assert(_State.StageStatus == StatusT.SUCCESS);

            StatusT retVal = StatusT.ERROR_WRITE_FAILED;
            _NumberOfWriteIncrements = 0;

            try
            {
                TraceInfo("Writing firmware: starting");
                _State.BootLoaderMode = BootloaderModeT.WRITING;

                FlashMagic.SetDefaultTimeouts(); // Not sure if this is appropriate, but this is what UniLoader does.  Could we use what we know about the oscillator frequency?  
                IntPtr pExec = FlashMagic.Program(
                                  filename,
                                  0,
                                  0,
                                  0,
                                  0,  // File type
                                  null,  // Override device info addr
                                  null,  // Override bootload stat stat addr
                                  0,
                                  0,
                                  0,
                                  s_WriteProgressCallBack,
                                  (IntPtr)_Gch);

                FlashMagic.Result result = (FlashMagic.Result)Marshal.PtrToStructure(pExec, typeof(FlashMagic.Result));
                FlashMagic.StatusT status = (FlashMagic.StatusT)result.result;
                switch (status)
                {
                    case (FlashMagic.StatusT.OK):
                        TraceInfo("Firmware write success");
                        System.Diagnostics.Debug.Assert(_State.StageStatus == StatusT.SUCCESS || _State.StageStatus == StatusT.CANCELLED);
                        retVal = _State.StageStatus;
                        break;

                    // Should never happen, since we handle cancel in callback
                    case (FlashMagic.StatusT.ERROR_CANCELLED):
                        System.Diagnostics.Debug.Fail("Should always let write finish, fix the callback.");
                        retVal = StatusT.CANCELLED;
                        break;

                    default:
                        TraceError("Firmware write failure: " + status.ToString());
                        break;
                }
            }
            catch (Exception e)
            {
                TraceError("Firmware programming exception: " + e.Message);
            }
            finally
            {
                int numSteps = GetNumberOfWriteProgressSteps(filename);
                if (_NumberOfWriteIncrements > numSteps)
                {
                    _Progress.IncrementAndIncreaseMaximum(_NumberOfWriteIncrements - numSteps + 1);
                }
                else
                {
                    for (int i=numSteps-_NumberOfWriteIncrements;i > 0;--i)
                    {
                        _Progress.Increment();
                    }
                }
            }

            using (new ProcessorBlock(this))
            {
                _State.BootLoaderMode = retVal == StatusT.SUCCESS ? BootloaderModeT.IDLE_WRITTEN : BootloaderModeT.IDLE_OPERATION_INTERRUPTED;

                System.Diagnostics.Debug.Assert(_State.StageStatus == StatusT.SUCCESS || _State.StageStatus == StatusT.CANCELLED);
                // Compares with the stage status rather than SUCCESS, so a cancel the callback
                // already recorded is not reported a second time.
                if (retVal != _State.StageStatus)
                {
                    System.Diagnostics.Debug.Assert(retVal != StatusT.SUCCESS);
                    _State.UpdateStageStatus(retVal);
                }
            }
            return retVal;
        }


        // The write X size progress mask is set to return distinct progress for every written block.
        private static int WriteProgressCallBack(int status, uint value, uint value2, IntPtr callbackparam)
        {
            // value is the address just written. Always returns 1 so the write runs to the end; a
            // pending cancel only marks the stage CANCELLED.
            System.Diagnostics.Debug.Assert(status == 3);

            uint lastAddressWritten = value;

            GCHandle gch = (GCHandle)callbackparam;
            FlashUpdater updater = (FlashUpdater)gch.Target;
            System.Diagnostics.Debug.Assert(updater._State.BootLoaderMode == BootloaderModeT.WRITING);

            updater._NumberOfWriteIncrements++;
            using (new ProcessorBlock(updater))
            {
                updater._Progress.Increment();
                updater._State.LastAddressWritten = lastAddressWritten;

                if (updater.IsCancelTriggered())
                {
                    updater._State.UpdateStageStatus(StatusT.CANCELLED);
                }
            }
            return 1;
        }


        /// <summary>
        /// Verifies the written flash against filename. The callback returns 0 when a cancel is
        /// pending, and an ERROR_CANCELLED result maps to CANCELLED. Returns SUCCESS, CANCELLED or
        /// ERROR_VERIFICATION_FAILED, and records any non-success in the stage status.
        /// </summary>
        private StatusT VerifyFw(string filename)
        {
            System.Diagnostics.Debug.Assert((_State.BaseConnectionMode == ConnectionModeT.BOOTLOADER_CONNECTION ||
                                             _State.DisplayConnectionMode == ConnectionModeT.BOOTLOADER_CONNECTION) &&
                                            (_State.BootLoaderMode == BootloaderModeT.IDLE_ENTERED_BOOTLOADER_MODE ||
                                             _State.BootLoaderMode == BootloaderModeT.IDLE_VERIFIED ||
                                             _State.BootLoaderMode == BootloaderModeT.IDLE_WRITTEN ||
                                             _State.BootLoaderMode == BootloaderModeT.IDLE_ERASED));
            System.Diagnostics.Debug.Assert(_State.StageStatus == StatusT.SUCCESS);

            _NumberOfVerifyIncrements = 0;
            StatusT retVal = StatusT.ERROR_VERIFICATION_FAILED;

            try
            {
                TraceInfo("Verifying firmware: starting");
                _State.BootLoaderMode = BootloaderModeT.VERIFYING;

                IntPtr pExec = FlashMagic.Verify(filename,
                                                 0,
                                                 s_VerifyProgressCallBack,
                        (IntPtr)_Gch);

                FlashMagic.Result result = (FlashMagic.Result)Marshal.PtrToStructure(pExec, typeof(FlashMagic.Result));
                FlashMagic.StatusT status = (FlashMagic.StatusT)result.result;
                switch (status)
                {
                    case (FlashMagic.StatusT.OK):
                        TraceInfo("Firmware verify success");
                        retVal = StatusT.SUCCESS;
                        break;

                    case (FlashMagic.StatusT.ERROR_CANCELLED):
                        retVal = StatusT.CANCELLED;
                        break;

                    default:
                        TraceError("Firmware verify failure: " + status.ToString());
                        break;
                }
            }
            catch (Exception e)
            {
                TraceError("Firmware verification exception: " + e.Message);
            }
            finally
            {
                int numSteps = GetNumberOfVerifyProgressSteps(filename);
                if (_NumberOfVerifyIncrements > numSteps)
                {
                    _Progress.IncrementAndIncreaseMaximum(_NumberOfVerifyIncrements - numSteps + 1);
                }
                else
                {
                    for (int i = numSteps - _NumberOfVerifyIncrements; i > 0; --i)
                    {
                        _Progress.Increment();
                    }
                }
            }

            using (new ProcessorBlock(this))
            {

                // Leaves the bootloader idle, as verified or as interrupted, and records a failure
                // or cancel in the stage status within the same block.
                _State.BootLoaderMode = retVal == StatusT.SUCCESS ? BootloaderModeT.IDLE_VERIFIED : BootloaderModeT.IDLE_OPERATION_INTERRUPTED;

                System.Diagnostics.Debug.Assert(_State.StageStatus == StatusT.SUCCESS);
                if (retVal != StatusT.SUCCESS)
                {
                    System.Diagnostics.Debug.Assert(retVal != StatusT.SUCCESS);
                    _State.UpdateStageStatus(retVal);
                }
            }
            return retVal;
        }


        // The verify progress mask is set to return distinct progress for every block verify.
        private static int VerifyProgressCallBack(int status, uint value, uint value2, IntPtr callbackparam)
        {
            System.Diagnostics.Debug.Assert(status == 6);

            uint lastAddressVerified = value;

            GCHandle gch = (GCHandle)callbackparam;
            FlashUpdater updater = (FlashUpdater)gch.Target;
            System.Diagnostics.Debug.Assert(updater._State.BootLoaderMode == BootloaderModeT.VERIFYING);

            // Caps verify increments at twice the write callbacks (1024 / 512 = 2): after 10 write
            // callbacks, at most 20 verify callbacks advance progress, and later ones only poll
            // for cancel. LastAddressVerified is updated only for the counted callbacks.
            double verifyRatio = _NumberOfBytesPerWrite / (double)_NumberOfBytesPerVerify;
            if (updater._NumberOfVerifyIncrements < (int)(updater._NumberOfWriteIncrements * verifyRatio))
            {
                updater._NumberOfVerifyIncrements++;
                using (new ProcessorBlock(updater))
                {
                    updater._Progress.Increment();
                    updater._State.LastAddressVerified = lastAddressVerified;
                }
            }

            bool bCancelTriggered = false;
            bCancelTriggered = updater.IsCancelTriggered();

            return bCancelTriggered ? 0 : 1;
        }

        #endregion


        #region  - SFX Processing

        #region  - SFX Support subroutine

        /// <summary>
        /// Clears the extraction location and the found file names; the file revisions live in
        /// State and are cleared by State.Reset.
        /// </summary>
        private void ResetSfxRelatedMembers()
        {
            _SfxExtractLocation = null;
            _BaseFullFilename = null;
            _LcdFullFilename = null;
            _PassThroughFullFilename = null;
        }


        /// <summary>
        /// Extracts the SFX package into a new randomly named folder under the temp path by running
        /// it with a -d argument, polls every 500 ms until it exits or a cancel arrives, then picks
        /// the firmware files. It runs as stage PROCESS_SFX. Results: ERROR_INVALID_SFX_FILE when
        /// the path does not exist or is not an .exe; ERROR_SFX_EXTRACTION_FAILED on a non-zero
        /// exit code or an exception; CANCELLED on a cancel or when no matching files are found.
        /// </summary>
        private StatusT ProcessSfx(bool hasDisplay, bool validate)
        {
            const int waitTimeout = 500;    // in millisec
            StatusT retVal = StatusT.ERROR_SFX_EXTRACTION_FAILED;

            if (retVal != StatusT.CANCELLED)
            {
                _State.StartStage(StageT.PROCESS_SFX);

                ResetSfxRelatedMembers();

                if (File.Exists(_SfxPathname) && Path.GetExtension(_SfxPathname).ToLower() == ".exe")
                {
                    // GetRandomFileName only makes a name; this code does not create the folder.
                    // CleanupSfx deletes it at the end of Run.
                    _SfxExtractLocation = Path.GetTempPath();
                    _SfxExtractLocation += Path.GetRandomFileName();

                    try
                    {
                        // The quote is closed: Mono refuses to start a command line with an unfinished
                        // quote ("process_create: Unfinished quote").
                        string sfxCmdLineArgs = " -d\"" + _SfxExtractLocation + "\"";
                        TraceInfo("FlashUpdater: Creating SFX process.");
                        System.Diagnostics.Process sfxProcess = System.Diagnostics.Process.Start(_SfxPathname, sfxCmdLineArgs);

                        bool bHasExited = false;
                        bool bCancel = false;
                        // Cancel is polled only between waits; the loop's increment clause runs
                        // after each wait, so bCancel holds the trigger as read after the latest
                        // wait.
                        for (; !bHasExited && !bCancel; bCancel = IsCancelTriggered())
                        {
                            bHasExited = sfxProcess.WaitForExit(waitTimeout);
                        }

                        if (bCancel)
                        {
                            retVal = StatusT.CANCELLED;
                            TraceInfo("FlashUpdater: Cancel detected in SFX process.");
                        }
                        else
                        {
                            if (sfxProcess.ExitCode == 0)
                            {
                                // A package without matching files is reported as CANCELLED, the
                                // same as a user cancel, and then opens the
                                // WAIT_FOR_INPUT_BASE_ID_MISMATCH stage below.
                                retVal = GetFwFilenamesFromPackage(_SfxExtractLocation, hasDisplay, validate) ? StatusT.SUCCESS : StatusT.CANCELLED;
                            }
                            else
                            {
                                TraceError("Error processing SFX extraction - exit code: " + sfxProcess.ExitCode.ToString());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        TraceError("Exception processing SFX extraction: " + e.Message);
                    }
                }
                else
                {
                    TraceError("FlashUpdater: Sfx file does not exist or does not have exe extension: " + _SfxPathname);
                    retVal = StatusT.ERROR_INVALID_SFX_FILE;
                }

                // The status update and EndStage share one block, so listeners see the final
                // status and the ended stage together.
                using (new ProcessorBlock(this))
                {
                    _State.UpdateStageStatus(retVal);
                    _State.EndStage();
                }

                if (retVal == StatusT.CANCELLED)
                {
                    // Both a user cancel and a file mismatch open this input stage before
                    // ProcessSfx returns CANCELLED.
                    _State.StartStage(StageT.WAIT_FOR_INPUT_BASE_ID_MISMATCH);
                    State.ChangeEventArgs data = _StateChangeEventProcessor.LastEventArgs; // will store something in here when availalbe
                    _State.EndStage();
                }
            }
            return retVal;
        }


        /// <summary>
        /// Deletes the extraction folder and everything in it. A folder that was never created is
        /// ignored, and other failures are only traced.
        /// </summary>
        private void CleanupSfx()
        {
            if (_SfxExtractLocation != null)
            {
                TraceInfo("Cleanup SFX");
                try
                {
                    Directory.Delete(_SfxExtractLocation, true);
                }
                catch (DirectoryNotFoundException) { } // Directory did not exist.
                catch (Exception e)
                {
                    TraceError("Could not delete Temp SFX extraction folder: " + e.Message);
                }
            }
        }



        // In -->  sfxExtractLocation, display, validate
        // Out --> found full pathname for base file, display file, pass-through file  (null if not applicable), revision for files
        // local -->  base majorRev, base hardware ID
        private bool GetFwFilenamesFromPackage(string sfxExtractLocation, bool hasDisplay, bool validate)
        {
            // The outputs must start empty; ProcessSfx clears the file names, and State.Reset
            // clears the revisions before each run.
            System.Diagnostics.Debug.Assert(_BaseFullFilename == null);
            System.Diagnostics.Debug.Assert(_State.BaseFileRevision == null);
            System.Diagnostics.Debug.Assert(_LcdFullFilename == null);
            System.Diagnostics.Debug.Assert(_State.DisplayFileRevision == null);
            System.Diagnostics.Debug.Assert(_PassThroughFullFilename == null);
            System.Diagnostics.Debug.Assert(_State.PassThroughFileRevision == null);

            // Get the base filename from the SFX package that matches my HardwareID and application code revision.
            uint majorRev = 0;
            uint hardwareId = 0;
            // Without validation, majorRev and hardwareId stay 0, which IsFirmwareFileMatch treats
            // as match-anything, so the first file with the right prefix and shape wins.
            if (validate)
            {
                majorRev = _NanoLC.Revision.BaseFwMajorRev;
                hardwareId = _NanoLC.Configuration.ModuleConfigList[AppUtilities.ModuleTypes.NanoLineController_Base].HardwareID;
            }
            bool retVal = ProcessFileInSfxPackage(sfxExtractLocation,
                            _SfxFilenameBasePrefix,
                            majorRev,
                            hardwareId,
                            ref _BaseFullFilename,
                            ref _State._BaseFileRevision);

            // With a display, a display image is required: if none is found, the whole lookup
            // fails.
            if (retVal && hasDisplay)
            {
                // Get the display filename from the SFX package that matches my HardwareID and application code revision.
                if (validate)
                {
                    majorRev = _NanoLC.Revision.DisplayFwMajorRev;
                    hardwareId = _NanoLC.Configuration.ModuleConfigList[AppUtilities.ModuleTypes.TerminalDisplay_Display].HardwareID;
                }
                retVal = ProcessFileInSfxPackage(sfxExtractLocation,
                             _SfxFilenameLcdPrefix,
                             majorRev,
                             hardwareId,
                             ref _LcdFullFilename,
                             ref _State._DisplayFileRevision);

                if (retVal)
                {
                    // This file is only required if the display file is found.
                    if (_LcdFullFilename != null)
                    {
                        // Get the pass-through filename from the SFX package
                        if (validate)
                        {
                            // When validating, the passthrough image is matched with hardware ID 1
                            // and any major revision; without validation it keeps the zeros and
                            // matches any file with the right prefix.
                            majorRev = 0;
                            hardwareId = 1;
                        }
                        retVal = ProcessFileInSfxPackage(sfxExtractLocation,
                                     _SfxFilenamePassThroughPrefix,
                                     majorRev,
                                     hardwareId,
                                     ref _PassThroughFullFilename,
                                     ref _State._PassThroughFileRevision);
                    }
                }
            }

            // Final rules: a base image is required, and a display image needs a passthrough image
            // alongside it.
            if (retVal)
            {
                if (_BaseFullFilename == null)
                {
                    TraceError("Update package missing required Base file.");
                    retVal = false;
                }
                else if (_LcdFullFilename != null && _PassThroughFullFilename == null)
                {
                    TraceError("Update package has LCD file but no PassThrough file.");
                    retVal = false;
                }
            }
            return retVal;
        }


        /// <summary>
        /// Matches names of the form prefix,hardwareId,major.minor plus an extension. The prefix
        /// and the hardware ID compare as text ignoring case; the hardware ID is checked only when
        /// non-zero and in plain decimal, and the major revision only when non-zero; the minor part
        /// just has to parse. For prefix nanoBase, ID 3 and major 2, nanoBase,3,2.15.fw matches,
        /// while nanoBase,03,2.15.fw and nanoBase,3,1.15.fw do not.
        /// </summary>
        private bool IsFirmwareFileMatch(string fileName, string filenamePrefix, uint hardwareId, uint majorRev)
        {
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(fileName));

            const int numberOfCommas = 2;
            const int numberOfPeriods = 1;

            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            string[] filenameComponents = fileNameWithoutExtension.Split(',');
            if (filenameComponents.Length != (numberOfCommas + 1))
            {
                return false;
            }
            if (!string.Equals(filenameComponents[0], filenamePrefix, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (hardwareId > 0)
            {
                if (!string.Equals(filenameComponents[1], hardwareId.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            string[] revisionComponents = filenameComponents[2].Split('.');
            if (revisionComponents.Length != (numberOfPeriods + 1))
            {
                return false;
            }

            uint fileMajorRev = 0;
            if (!uint.TryParse(revisionComponents[0], out fileMajorRev))
            {
                return false;
            }

            uint fileMinorRev = 0;
            if (!uint.TryParse(revisionComponents[1], out fileMinorRev))
            {
                return false;
            }

            if (majorRev > 0 && fileMajorRev != majorRev)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns true with the first matching file, in the order Directory.GetFiles lists them,
        /// and its revision. Returns false when nothing matches or when listing or parsing throws;
        /// in the throwing case both outputs are reset to null.
        /// </summary>
        private bool ProcessFileInSfxPackage(
            string sfxExtractLocation,                      // In: Directory of SFX package
            string filenamePrefix,                          // In: Filename prefixes to check for
            uint majorRev, uint hardwareId,                 // In: Rev/HID (to verify filename matches this device)
            ref string o_Filename, ref Revision o_FileRevision)    // Out: the pathname and revision found
        {
            System.Diagnostics.Debug.Assert(o_Filename == null);
            System.Diagnostics.Debug.Assert(o_FileRevision == null);
            bool retVal = false;

            try
            {
                string[] fileEntries = Directory.GetFiles(sfxExtractLocation);
                foreach (string fileName in fileEntries)
                {
                    if (IsFirmwareFileMatch(fileName, filenamePrefix, hardwareId, majorRev))
                    {
                        o_Filename = fileName;
                        break;
                    }
                }

                // Finding no file is traced only as information; the caller decides whether that
                // is fatal.
                if (o_Filename == null)
                {
                    TraceInfo("Update package does not contain any " + filenamePrefix + ".* files for this ID and rev.");
                    retVal = false;
                }
                else
                {
                    TraceInfo("Update package contains a file: " + o_Filename);
                    o_FileRevision = GetVersionFromFilename(o_Filename, filenamePrefix);
                    retVal = true;
                }
            }
            catch (Exception e)
            {
                TraceError("Exception processing sfx package: " + e.Message);
                o_Filename = null;
                o_FileRevision = null;
            }

            return retVal;
        }

        #endregion

        #endregion


    }


}
