namespace TELRITRO.Brarara
{
    /// <summary>
    /// What one recorded undo/redo step did to its object (block, connection, connector, note,
    /// row or column).
    /// </summary>
    internal enum RecorderStepActions
    {
        NoOp,
        Create,
        Delete,
        Change,
        Insert,
        Remove,
        Restore,
        Expand,
        SwapYesNo,
        SwapExStart
    }

    /// <summary>
    /// The user operation an undo/redo entry stands for; Recorder.LocalizedOperationName gives
    /// its menu text.
    /// </summary>
    internal enum RecorderOperationTypes
    {
        Create,
        Cut,
        Delete,
        Edit,
        Insert,
        Move,
        Paste,
        Resize,
        DropRung,
        DeleteRung,
        DropElement,
        DeleteElement,
        ReplaceElement
    }

    /// <summary>
    /// State of the Recorder.
    /// </summary>
    internal enum RecorderStates
    {
        Stopped,
        Recording,
        Paused,
        Unrecording
    }
}
