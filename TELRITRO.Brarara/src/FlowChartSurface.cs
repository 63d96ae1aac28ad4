using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// The picture box the flowchart editor paints the chart on; ChartContainerControl docks it
    /// and puts its two scroll bars on it. The editor paints every pixel in its Paint handler, so
    /// the background is painted in the same WM_PAINT, double buffered, to keep it from flickering.
    /// </summary>
    internal sealed class FlowChartSurface : PictureBox
    {
        public FlowChartSurface()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }
    }
}
