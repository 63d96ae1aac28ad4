namespace TELRITRO.Brarara
{
    /// <summary>
    /// The connector segment of a cell the mouse is over, named by the two anchors it joins;
    /// None (the default) is no segment.
    /// </summary>
    internal enum MouseSegments
    {
        None,
        TopLeft_TopCenter,
        TopCenter_TopRight,
        Left_Center,
        Center_Right,
        BottomLeft_BottomCenter,
        BottomCenter_BottomRight,
        TopLeft_Left,
        Left_BottomLeft,
        TopCenter_Center,
        Center_BottomCenter,
        TopRight_Right,
        Right_BottomRight,
        BlockBottom_Bottom,
        BlockTop_Top,
        BlockRightSide_Right,
        LoopBack
    }

    /// <summary>
    /// A side of a note or of the view; None (the default) is no side.
    /// </summary>
    internal enum Sides
    {
        None,
        Top,
        Bottom,
        Left,
        Right
    }

    /// <summary>
    /// The mouse cursor the editor shows.
    /// </summary>
    internal enum CursorTypes
    {
        Default,
        Block,
        Diamond,
        Connect,
        Move,
        NoDrop,
        NoteResize,
        Paste
    }

    /// <summary>
    /// What a mouse drag is moving; None (the default) is no drag.
    /// </summary>
    internal enum ObjectDragModes
    {
        None,
        Selection,
        SelectionMove,
        NoteResize,
        ConnectorEdit
    }
}
