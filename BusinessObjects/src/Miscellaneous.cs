using System;
using AppUtilities;

namespace BusinessObjects
{
    public enum ChangeTypes
    {
        None = 0,
        PreferencesOnly = 1,
        Changes = 2,

        // Other names callers use for Changes (same value): the project has unsaved changes.
        Application = Changes,
        Code = Changes,
        Modified = Changes,
        Project = Changes
    }

    // Internal enum used to store the commands that are known by a Brarara controller.
    internal enum ControllerCommands : byte
    {
        /// <summary>
        /// Command bytes are fixed by the controller's wire protocol, so renumbering or inserting a
        /// member breaks communication; new commands need a new unused byte.
        /// </summary>
        None = 0x00,

        // Flowchart specific:
        Connect = 0x80,
        Disconnect = 0x81,
        Heartbeat = 0x82,
        QueryConfig = 0x83,
        QueryStatus = 0x84,
        QueryRevision = 0x85,

        // Firmware maintenance commands:
        SetPasswords = 0x86,

        //--------------------------------------------------------
        // Some Flowchart specific commands:
        SetLockMode = 0x87,
        SetRunMode = 0x88,
        UploadProject = 0x89,
        DownloadProject = 0x8A,

        //--------------------------------------------------------
        // Some firmware maintenance commands:
        TransferRecord = 0x8B,
        QueryDateTime = 0x8C,
        SetDateTime = 0x8D,
        ClearProject = 0x8E,
        SetBootLoadMode = 0x8F,

        //--------------------------------------------------------
        // More Flowchart specific commands:
        QueryFlowchartStatus = 0x90,

        QueryForces = 0x91,

        AddEasyTracFlowchart = 0x92,
        RemoveEasyTracChart = 0x93,
        QueryEasyTracStatus = 0x94,

        SelectActiveDataItems = 0x95,
        QueryActiveDataItems = 0x96,

        ForceDataItem = 0x97,
        RemoveAllForces = 0x98,
        
        SetBitDataItems = 0x99,
        SetValueDataItems = 0x9A,

        QueryActiveDataItems2 = 0x9B,
        QueryHashValue = 0x9C,

        SetDebugOptions = 0xF0
    }

    /// <summary>
    /// Codes 0x01 and 0x02 come back from the controller, while 0x03 through 0x11 are raised
    /// locally, so values here must not collide with what the controller sends.
    /// </summary>
    public enum ControllerResponses : byte
    {
        None = 0x00,

        // OK response, no errors
        OK = 0x01,
        // Controller rejected command,  NAK LSB = error code returned from controller:...
        NAK = 0x02,

        // Local status, something wrong in PC controller
        OpenError = 0x03,
        UnknownError = 0x04,
        CRCError = 0x05,
        CmdMismatch = 0x06,
        SizeMismatch = 0x07,
        ParityError = 0x08,
        TimeoutError = 0x09,
        TransmitError = 0x0A,
        SequenceError = 0x0B,

        // Remote status, communications error between Brarara controllers
        RemoteCRCError = 0x0C,
        RemoteSeqError = 0x0D,

        /// <summary>
        /// CmdIgnored sits between the remote and port error groups; keep its value when adding
        /// codes nearby.
        /// </summary>
        CmdIgnored = 0x0E,

        // Comms Port Error Codes
        ComPortError = 0x0F,
        ComPortAccessError = 0x10
    }

    public enum DeviceModes
    {
        /// <summary>
        /// Numeric values match the mode reported by the device, so the order must stay as is.
        /// </summary>
        Running = 0,
        RunningNoProj = 1,
        Stopped = 2,
        Edit = 3,
        BOOTLOADER = 5,     // SetRunMode before SetBootLoadMode (FlashUpdater)
        OffLine = 4,        // accepted with Running after a run request (FrmMain.3)

        // Other names callers use for the members above (same values).
        Run = Running,
        Stop = Stopped
    }

    public enum DeviceStoppedMode
    {
        /// <summary>
        /// Zero means no stop reason; the other values are fault codes and are only meaningful when
        /// the device is stopped.
        /// </summary>
        None = 0,
        NoProject = 1,
        WrongBase = 2,
        WrongIO = 3,
        MissingRTC = 4,
        BadBattery = 5,
        WrongOpPanel = 6,
        WrongComMod = 7,
        BadRetMem = 8,

        // Other names callers use for the members above (same values; they match the resource
        // names of the stop messages).
        ErrorBaseID = WrongBase,
        ErrorIO = WrongIO,
        ErrorRTC = MissingRTC,
        BatteryLow = BadBattery,
        ErrorNOP = WrongOpPanel,
        ErrorNOC = WrongComMod,
        ErrorRetained = BadRetMem
    }

    public enum DeviceType
    {
        /// <summary>
        /// Only nanoLC is numbered explicitly; later members count up from it, so inserting one
        /// shifts every value after it.
        /// </summary>
        None = 0,
        nanoLC = 1,
        NanoLineController = nanoLC,
        nanoMM,
        Brarara,
        nanoSimulator,
        BrararaVex,
        Nano40,
        NanoFBD,
        PocketFlow,

        // Other names callers use for the members above (same values).
        Nano = nanoLC,
        NanoLC = nanoLC,
        Controller = nanoLC,
        MemoryModule = nanoMM,
        Simulator = nanoSimulator,
        VisionEx = BrararaVex
    }
    public struct ControllerFlowchartStatus
    {
        public FlowchartModes Mode;
        public int Row;
        public int Col;
    }

    // Every flowchart may be in one of the following modes at any given moment in time.

    // The controller supports 5 modes or running states. The applications view them as 2
    // states, Disabled (fly circle with no dot) and Enabled (fly circle with a dot).
    // Transitions between these states occur only when the chart is evaluated (except
    // for downloading a flowchart which needs different handling).
    public enum FlowchartModes
    {
        /// <summary>
        /// These byte values are exchanged with the controller per chart, and Done and Stopped
        /// count as disabled even though they are nonzero.
        /// </summary>
        Disabled = 0x00, // Enable = 0 state, not valid when waiting

        Enabled = 0x01, // Enable = 1 state, reset timers, counters, etc 

        Waiting = 0x02, // Enable = 1 state, time base loop, waiting for logicals to"run to" zero

        Done = 0x03, // Enable = 0 state, but only return this to PC once

        Stopped = 0x04, // Enable = 0 state, cannot be reset or executed due to fault

        // Other names callers use for the members above (same values).
        Off = Disabled,
        Current = Enabled,
        WaitForTrigger_Process = Waiting,
        Pending = Waiting,
        Done_Completed = Done,
        Stop_Aborted = Stopped,
    }

    [Flags]
    public enum MsgDestination : byte
    {
        /// <summary>
        /// Flags can be combined, for example 5 sends to both the display and the serial module.
        /// </summary>
        LCDisplay = 1,   // alarm/general message
        CommExpansion = 2,   // Future, not yet implemented
        SerialModule = 4,    // Log to serial module port

        // Other names callers use for the flags above (same values).
        LC_Display = LCDisplay,
        Comm_Expansion = CommExpansion,
        Serial_Module = SerialModule
    }

    
    public enum MMTimerMode
    {
        OneShot = 0,
        Periodic = 1
    }

    public enum NoteAlignments
    {
        Left = 0,
        Center = 1
    }

    public struct TimerCaps
    {
        /// <summary>
        /// The minimum and maximum timer period are held as a pair and the minimum should not
        /// exceed the maximum.
        /// </summary>
        public int periodMin;
        public int periodMax;
    }
}
