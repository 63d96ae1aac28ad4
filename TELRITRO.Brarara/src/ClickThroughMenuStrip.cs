using System;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// A MenuStrip that opens its menu on the click that activates its window. A plain MenuStrip
    /// in an inactive window answers that click with MA_ACTIVATEANDEAT: the window is activated
    /// and the click is lost, so the user has to click twice.
    /// </summary>
    internal sealed class ClickThroughMenuStrip : MenuStrip
    {
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int MA_ACTIVATE = 1;
        private const int MA_ACTIVATEANDEAT = 2;

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == WM_MOUSEACTIVATE && m.Result == (IntPtr)MA_ACTIVATEANDEAT)
                m.Result = (IntPtr)MA_ACTIVATE;
        }
    }
}
