namespace AppUtilities {
    public enum LineTypes {
        None,
        Normal,
        DoLoop,
        LoopBack,

        // Other names callers use for the members above (same values).
        Single = Normal,
        BlockConnection = Normal,
        Dashed = DoLoop,
        DashLine = DoLoop,
        Package = DoLoop,
        Loopback = LoopBack,
        AutoLoop = LoopBack,
        Orthogonal = LoopBack
    }

    /// <summary>
    /// The byte base allows at most 256 members. The eight here take 0 to 7 in order.
    /// </summary>
    public enum ModuleTypes : byte {
        NanoBase,
        Base = NanoBase,
        IOSlot1,
        IOSlot2,
        IOSlot3,
        BaseSlot1,
        BaseSlot2,
        ComSlot,
        Display,
        NanoLineController_Base = NanoBase,     // FlashUpdater's names for the base and the display
        TerminalDisplay_Display = Display,

        // DeviceConfig's names (ModuleTypeList is in file-ID order, the same order as above) and
        // Project's module slots (Main, then Expansion1 to Expansion7).
        LogicMaster = NanoBase,
        BaseType = NanoBase,
        Main = NanoBase,
        IOModule1 = IOSlot1,
        Expansion1 = IOSlot1,
        IOModule2 = IOSlot2,
        IOModule3 = IOSlot3,
        OptionalModule1 = BaseSlot1,
        RealTimeClock = BaseSlot2,
        ComModule = ComSlot,
        OptionalModule2 = Display
    }

    public enum ObjectChartActions {
        None,
        Execute,
        Test,
        Start,
        Restart,
        Abort
    }

    /// <summary>
    /// Member order sets the values, with None at 0 and Accumulator at 4.
    /// </summary>
    public enum TCFields {
        None,
        Enable,
        Done,
        Preset,
        Accumulator,
        DateField = Preset,
        TimeField = Accumulator,
        V = Accumulator,
        W = Preset,
        WriteAccess = Preset,
        Description = Accumulator,
        TB = None,
        Unknown = None,
        Enabled = Enable,
        TT = Enable,
        RC = Done,
        DN = Preset,
        TCPre = Preset,
        Count = Accumulator,
        Current = Accumulator,
        CV = Accumulator,
        TCCurr = Accumulator,
        DateValue = DateField,
        TODValue = TimeField
    }
}
