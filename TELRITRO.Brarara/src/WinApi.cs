namespace TELRITRO.Brarara
{
    /// <summary>
    /// Window message numbers the editor's WndProc compares Message.Msg with.
    /// </summary>
    internal static class WinApi
    {
        public const int WM_ERASEBKGND = 0x0014;
        public const int WM_MOUSEWHEEL = 0x020A;
    }
}
