using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// A button with a drop-down arrow part at its right edge. A click on the arrow part shows the
    /// button's ContextMenuStrip below the button; a click on the rest of the button (or Enter or
    /// Space) raises ButtonClick.
    /// </summary>
    internal sealed class SplitButton : Button
    {
        /// <summary>
        /// Width of the arrow part, in pixels.
        /// </summary>
        private const int ArrowPartWidth = 18;

        private int _SplitWidth = 1;
        private int _SplitHeight = 1;

        public event EventHandler ButtonClick;

        /// <summary>
        /// Thickness, in pixels, of the line between the button part and the arrow part.
        /// </summary>
        [DefaultValue(1)]
        public int SplitWidth
        {
            get { return _SplitWidth; }
            set { _SplitWidth = value; Invalidate(); }
        }

        /// <summary>
        /// Gap, in pixels, between the ends of that line and the top and bottom edges of the
        /// button's face.
        /// </summary>
        [DefaultValue(1)]
        public int SplitHeight
        {
            get { return _SplitHeight; }
            set { _SplitHeight = value; Invalidate(); }
        }

        private Rectangle ArrowPart
        {
            get { return new Rectangle(ClientRectangle.Right - ArrowPartWidth, 0, ArrowPartWidth, ClientRectangle.Height); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press on the arrow part only opens the menu; the button is not pressed, so no
            // click follows.
            if (e.Button == MouseButtons.Left && ArrowPart.Contains(e.Location))
            {
                if (ContextMenuStrip != null)
                    ContextMenuStrip.Show(this, new Point(0, Height));
                return;
            }
            base.OnMouseDown(e);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (ButtonClick != null)
                ButtonClick(this, e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            Rectangle arrowPart = ArrowPart;
            int top = 4 + _SplitHeight;
            int bottom = ClientRectangle.Bottom - 4 - _SplitHeight;
            using (Pen pen = new Pen(SystemColors.ControlDark, _SplitWidth))
            {
                pevent.Graphics.DrawLine(pen, arrowPart.Left, top, arrowPart.Left, bottom);
            }

            int x = arrowPart.Left + arrowPart.Width / 2;
            int y = arrowPart.Top + arrowPart.Height / 2;
            Point[] arrow = { new Point(x - 4, y - 2), new Point(x + 5, y - 2), new Point(x, y + 3) };
            pevent.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, arrow);
        }
    }
}
