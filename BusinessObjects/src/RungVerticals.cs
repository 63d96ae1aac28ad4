using System;

namespace BusinessObjects
{
    /// <summary>
    /// The vertical rails a ladder cell carries on its left and right edge. Each value is a single
    /// bit, so a cell can hold several at once; the "ThatShouldBeGone" bits mark rails that are
    /// about to be removed and are cleared together by Cell.ClearEztVerticals.
    /// </summary>
    [Flags]
    public enum RungVerticals
    {
        None = 0,
        LeftAscending = 0x01,
        LeftDescending = 0x02,
        RightAscending = 0x04,
        RightDescending = 0x08,
        LAThatShouldBeGone = 0x10,
        LDThatShouldBeGone = 0x20,
        RAThatShouldBeGone = 0x40,
        RDThatShouldBeGone = 0x80
    }
}
