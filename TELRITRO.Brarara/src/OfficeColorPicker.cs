/*
 * Shows the Palette as a grid of swatches on a panel hosted in a ToolStripDropDown. Grid_Paint and
 * Grid_MouseClick both place cells with CellBounds, so what is drawn and what a click hits always
 * agree. _Color starts as the colour passed in and changes only when a click lands on a cell; the
 * grid frames the cell whose colour equals _Color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// A drop-down grid of the 40 Office colours. Clicking a colour sets Color, raises
    /// SelectedColorChanged and closes the drop-down; the colour it was opened with is framed.
    /// </summary>
    internal sealed class OfficeColorPicker : ToolStripDropDown
    {
        /// <summary>
        /// Laid out row by row, Columns to a row: entry i sits at column i % 8, row i / 8, so the
        /// 40 entries fill 5 rows.
        /// </summary>
        private static readonly Color[] Palette =
        {
            Color.FromArgb(0, 0, 0), Color.FromArgb(153, 51, 0), Color.FromArgb(51, 51, 0), Color.FromArgb(0, 51, 0),
            Color.FromArgb(0, 51, 102), Color.FromArgb(0, 0, 128), Color.FromArgb(51, 51, 153), Color.FromArgb(51, 51, 51),
            Color.FromArgb(128, 0, 0), Color.FromArgb(255, 102, 0), Color.FromArgb(128, 128, 0), Color.FromArgb(0, 128, 0),
            Color.FromArgb(0, 128, 128), Color.FromArgb(0, 0, 255), Color.FromArgb(102, 102, 153), Color.FromArgb(128, 128, 128),
            Color.FromArgb(255, 0, 0), Color.FromArgb(255, 153, 0), Color.FromArgb(153, 204, 0), Color.FromArgb(51, 153, 102),
            Color.FromArgb(51, 204, 204), Color.FromArgb(51, 102, 255), Color.FromArgb(128, 0, 128), Color.FromArgb(150, 150, 150),
            Color.FromArgb(255, 0, 255), Color.FromArgb(255, 204, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(0, 255, 0),
            Color.FromArgb(0, 255, 255), Color.FromArgb(0, 204, 255), Color.FromArgb(153, 51, 102), Color.FromArgb(192, 192, 192),
            Color.FromArgb(255, 153, 204), Color.FromArgb(255, 204, 153), Color.FromArgb(255, 255, 153), Color.FromArgb(204, 255, 204),
            Color.FromArgb(204, 255, 255), Color.FromArgb(153, 204, 255), Color.FromArgb(204, 153, 255), Color.FromArgb(255, 255, 255)
        };

        private const int Columns = 8;
        private const int CellSize = 18;
        private const int Swatch = 12;

        private Color _Color;

        public event EventHandler SelectedColorChanged;

        public OfficeColorPicker(Color color)
        {
            _Color = color;
            Padding = Padding.Empty;

            Panel grid = new Panel();
            // 8 * 18 + 4 = 148 wide and 40 / 8 * 18 + 4 = 94 high: the extra 4 is a 2-pixel margin
            // on each side, matching the 2 added in CellBounds. The integer division means a
            // Palette length that is not a multiple of Columns would leave its last cells outside
            // the panel.
            grid.Size = new Size(Columns * CellSize + 4, (Palette.Length / Columns) * CellSize + 4);
            grid.BackColor = SystemColors.Window;
            grid.Paint += new PaintEventHandler(Grid_Paint);
            grid.MouseClick += new MouseEventHandler(Grid_MouseClick);

            ToolStripControlHost host = new ToolStripControlHost(grid);
            // With AutoSize off the host keeps exactly the grid's size instead of measuring
            // itself.
            host.AutoSize = false;
            host.Size = grid.Size;
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            Items.Add(host);
        }

        /// <summary>
        /// The colour picked, or the one the picker was opened with.
        /// </summary>
        public Color Color
        {
            get { return _Color; }
        }

        private static Rectangle CellBounds(int index)
        {
            // For example, index 11 is column 3, row 1, giving an 18 by 18 cell at (2 + 54, 2 +
            // 18) = (56, 20).
            return new Rectangle(2 + (index % Columns) * CellSize, 2 + (index / Columns) * CellSize, CellSize, CellSize);
        }

        private void Grid_Paint(object sender, PaintEventArgs e)
        {
            for (int i = 0; i < Palette.Length; i++)
            {
                Rectangle cell = CellBounds(i);
                // The 12-pixel swatch is centred in its 18-pixel cell, inset (18 - 12) / 2 = 3
                // pixels on each side.
                Rectangle swatch = new Rectangle(cell.X + (CellSize - Swatch) / 2, cell.Y + (CellSize - Swatch) / 2, Swatch, Swatch);
                using (SolidBrush brush = new SolidBrush(Palette[i]))
                {
                    e.Graphics.FillRectangle(brush, swatch);
                }
                e.Graphics.DrawRectangle(SystemPens.ControlDark, swatch);
                // Compared by ARGB value because Color equality also compares names, so a named
                // colour would not match the same unnamed value.
                if (Palette[i].ToArgb() == _Color.ToArgb())
                    e.Graphics.DrawRectangle(SystemPens.Highlight, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
            }
        }

        private void Grid_MouseClick(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < Palette.Length; i++)
            {
                // A click in the margin round the cells matches none of them and leaves _Color
                // unchanged.
                if (CellBounds(i).Contains(e.Location))
                {
                    _Color = Palette[i];
                    // _Color is set first and the drop-down is closed before SelectedColorChanged
                    // is raised, so handlers read the new Color with the picker already closed.
                    Close(ToolStripDropDownCloseReason.ItemClicked);
                    if (SelectedColorChanged != null)
                        SelectedColorChanged(this, EventArgs.Empty);
                    return;
                }
            }
        }
    }
}
