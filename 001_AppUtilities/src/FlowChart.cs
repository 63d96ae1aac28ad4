namespace AppUtilities {
    public enum LineTypes {
        None,
        Normal,
        DoLoop,
        LoopBack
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
        Display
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
        Accumulator
    }
}
