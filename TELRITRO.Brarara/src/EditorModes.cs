using System;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// How an editor window closes. Unknown, Canceled, NoSave and SaveAll are the project-wide
    /// answer FrmMain keeps (Unknown until the user has been asked); Normal, CloseNoSave and
    /// CloseWithSave are an editor's own choice.
    /// </summary>
    internal enum CloseOptions
    {
        Unknown,
        Canceled,
        NoSave,
        SaveAll,
        Normal,
        CloseNoSave,
        CloseWithSave
    }

    /// <summary>
    /// The edit operation a selection or clipboard method is working for.
    /// </summary>
    internal enum EditOpTypes
    {
        Cut,
        Copy,
        Paste,
        Delete,
        Move
    }

    /// <summary>
    /// Edit menu and toolbar items, one bit each, so several can be enabled or disabled in one
    /// call. CCP is the clipboard group (cut, copy and both pastes).
    /// </summary>
    [Flags]
    internal enum EditMenuItems
    {
        Cut = 0x01,
        Copy = 0x02,
        Paste = 0x04,
        PasteOffset = 0x08,
        UnDo = 0x10,
        ReDo = 0x20,
        CCP = Cut | Copy | Paste | PasteOffset,
        All = Cut | Copy | Paste | PasteOffset | UnDo | ReDo
    }

    /// <summary>
    /// What the editor grid is doing with the mouse.
    /// </summary>
    internal enum GridModes
    {
        Drawing,
        Interactive,
        BlockDrop,
        BlockDrag,
        Paste,
        Debug
    }

    /// <summary>
    /// Whether a connector is being drawn.
    /// </summary>
    internal enum ConnectModes
    {
        None,
        InProcess
    }
}
