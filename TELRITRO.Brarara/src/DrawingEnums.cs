namespace TELRITRO.Brarara
{
    /// <summary>
    /// How much of the chart the next paint redraws.
    /// </summary>
    internal enum RedrawModes
    {
        None,
        Cell,
        ViewPort,
        Layout,
        All
    }

    /// <summary>
    /// Placement of text lines inside a block or note.
    /// </summary>
    internal enum TextAlignments
    {
        Left,
        Center,
        Right,
        TopCenter,
        MiddleCenter,
        BottomCenter
    }

    /// <summary>
    /// The pen a connector segment is drawn with: placed, being drawn, or following the mouse.
    /// </summary>
    internal enum LineStyles
    {
        Permanent,
        InProcess,
        InProcessMouse
    }

    /// <summary>
    /// How crossing connectors are drawn (the CrossOver preference: "0", "1", "2").
    /// </summary>
    internal enum CrossOverOptions
    {
        None,
        Break,
        HopOver
    }
}
