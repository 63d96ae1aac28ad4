namespace TELRITRO.Brarara
{
    /// <summary>
    /// Event ids of the editor's App.PaintTrace messages.
    /// </summary>
    internal enum PaintTraceIds
    {
        DrawingBlock = 1,
        RowHeaders = 2,
        ColHeaders = 3,
        Scrolling = 4,
        MouseEvents = 5
    }

    /// <summary>
    /// Event id of the App.PaintTrace message for a deleted block.
    /// </summary>
    internal enum PaintTraceID
    {
        PaintTrace_DeleteBlock = 6
    }

    /// <summary>
    /// Event id of the App.PaintTrace message for a zoom change.
    /// </summary>
    internal enum PaintTracers
    {
        Zoom = 7
    }

    /// <summary>
    /// Indent, in spaces, of the messages of each area of the connection check in the error
    /// list: connector messages stand under their "  " connector line, block connection messages
    /// directly under the section heading.
    /// </summary>
    internal enum BlockConnectionValidationArea
    {
        BlockConnectionError = 2,
        FlowchartConnectorBlockArea = 4
    }
}
