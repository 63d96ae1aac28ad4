using System;
using System.Drawing;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// Floating tool window that shows the block under the mouse enlarged. The flowchart editor
    /// paints the block into BlockBitmap and then calls FrmMain.BlockBitmapImageChanged; the
    /// editor shows and hides the window through Visible, and never while the mouse is over it
    /// (HitTest). Closing it switches the magnifier off (FrmMain.BlockMagnifierClosed).
    /// </summary>
    internal sealed class FrmBlockMagnifier : Form
    {
        private readonly FrmMain _Host;
        private Bitmap _BlockBitmap;

        public FrmBlockMagnifier(FrmMain host)
        {
            _Host = host;
            Owner = host;
            Text = "Block Magnifier";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            ClientSize = Size.Round(DrawingMetrics.CellSize);
            MakeBitmap();
        }

        /// <summary>
        /// The picture shown: as wide as the window, with the proportions of a cell.
        /// </summary>
        internal Bitmap BlockBitmap
        {
            get { return _BlockBitmap; }
        }

        /// <summary>
        /// True when the screen point lies on the window, shown or not.
        /// </summary>
        internal bool HitTest(Point screenPoint)
        {
            return Bounds.Contains(screenPoint);
        }

        /// <summary>
        /// Showing the window must not take the focus from the editor the mouse is moving over.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            // The constructor makes the first bitmap; before that, and while minimised, there is
            // nothing to do.
            if (_BlockBitmap == null || ClientSize.Width <= 0)
                return;

            // A new bitmap for the new width; the active editor paints the block into it again.
            Bitmap old = _BlockBitmap;
            MakeBitmap();
            old.Dispose();

            FrmLogicEditorBase editor = _Host.ActiveMdiChild as FrmLogicEditorBase;
            if (editor != null)
                editor.BlockMagnifierSizeChanged();
            Invalidate();
        }

        private void MakeBitmap()
        {
            int height = Math.Max(1, (int)(ClientSize.Width * DrawingMetrics.CellSize.Height / DrawingMetrics.CellSize.Width));
            _BlockBitmap = new Bitmap(ClientSize.Width, height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawImageUnscaled(_BlockBitmap, 0, 0);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closed by the user: the window is only hidden and the magnifier switched off.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                _Host.BlockMagnifierClosed();
            }
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _BlockBitmap != null)
                _BlockBitmap.Dispose();
            base.Dispose(disposing);
        }
    }
}
