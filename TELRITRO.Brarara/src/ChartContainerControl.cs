/*
 * Hosts the flow-chart drawing surface with a vertical and a horizontal scroll bar, and turns
 * scroll positions into chart coordinates. Both bars count in ticks, five per grid cell, so a row
 * or column index is a bar value divided by five. The cell size from DrawingMetrics and the shared
 * zoom scale then turn rows and columns into pixels. SetPanelSize must run first to give the bars
 * their range. After that, the Scroll methods move the bars, and each value change is passed on
 * through VerticalScroll or HorizontalScroll for the owner to redraw.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using BusinessObjects;

namespace TELRITRO.Brarara
{
    //----------------------------------------------------------------
    // The FlowChart uses this panel to get resize cues from the 
    // scroll bars
    //----------------------------------------------------------------

    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class ChartContainerControl : Control
	{
		//grid size
		private readonly int CellWidth;
		private readonly int CellHeight;

		//zoom scale
        private ZoomFactor _Zoom;

		#region Public constants

		/// <summary>
		/// Each cell spans this many scroll-bar ticks, so one SmallChange step moves a fifth of a
		/// cell and a column index is the horizontal bar value divided by this.
		/// </summary>
		public const int HorzTicksPerCell = 5;
		public const int VertTicksPerCell = 5;

		#endregion

        #region Public Nested Types

        /// <summary>
        /// Held by reference, so a caller that changes sx or sy on the object returned by Zoom
        /// changes the scale used at once by every row, tick and rectangle calculation here.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
		public class ZoomFactor
		{
			public float sx;		// zoom scale x
			public float sy;		// zoom scale y

            public ZoomFactor(float newsx, float newsy)
            {
                sx = newsx;
                sy = newsy;
            }
		}

		//----------------------------------------------------------------
		// Used to simulate scrollbars for zoom
		//----------------------------------------------------------------

		[System.Runtime.InteropServices.ComVisible(false)]
		public class HorizontalScrollBarAlias
		{
			public ScrollBar HostBar;

            public HorizontalScrollBarAlias(ScrollBar Host)
            {
                HostBar = Host;
            }
            /// <summary>
            /// Fractional column at the left edge: a bar value of 12 gives 12 / 5 = 2.4, which is
            /// column 2 with two fifths of it scrolled out of view.
            /// </summary>
            public float ColumnValue
            {
                get { return Convert.ToSingle(HostBar.Value) / Convert.ToSingle(HorzTicksPerCell); }
            }
        }

        [System.Runtime.InteropServices.ComVisible(false)]
		public class VerticalScrollBarAlias
		{
			public ScrollBar HostBar;

            public VerticalScrollBarAlias(ScrollBar Host)
            {
                HostBar = Host;
            }
            /// <summary>
            /// Fractional row at the top edge, worked the same way as ColumnValue.
            /// </summary>
            public float RowValue
            {
                get { return Convert.ToSingle(HostBar.Value) / Convert.ToSingle(VertTicksPerCell); }
            }
        }

		#endregion

		#region Public Fields

		public HorizontalScrollBarAlias HorizontalScrollBar;
		public VerticalScrollBarAlias VerticalScrollBar;
        
        #region Events

        // Define the event.
        public event EventHandler HorizontalScroll;
        public event EventHandler VerticalScroll;
        
        #endregion
        #endregion

		#region Private Fields

        /// <summary>
        /// These stay 0 until SetPanelSize runs; with no rows, BottomRow clamps to -1.
        /// </summary>
        private int _NumberOfRows = 0;
		private int _NumberOfCols = 0;

		#endregion

		#region Initializers

		public ChartContainerControl() : base()
		{   //initial form designer code
			InitializeComponent();

            // Unscaled cell size in pixels; zoom is applied at each use, not stored here.
            CellWidth = (int)DrawingMetrics.CellSize.Width;
            CellHeight = (int)DrawingMetrics.CellSize.Height;

			HorizontalScrollBar = new HorizontalScrollBarAlias(HorzScroll);
			VerticalScrollBar = new VerticalScrollBarAlias(VertScroll);

            // Starts at 1:1 scale; the Zoom setter can swap in another factor later.
            _Zoom = new ZoomFactor(1.0f, 1.0f);
        }

		#endregion

		#region Properties

		public PictureBox FlowChart
		{   //pass through value so I can reference in other assemblies
            get { return FlowChartPanel; }
		}

        public ZoomFactor Zoom
        {
            get { return _Zoom; }
                set { _Zoom = value; }
        }
        
        public int NumberOfRows
        {
            get { return _NumberOfRows; }
        }

        public int NumberOfCols
        {
            get { return _NumberOfCols; }
        }
        
        public int TopRow
        {
            // Truncates the fractional row, so a partly scrolled top row still counts as TopRow.
            get { return (int)VerticalScrollBar.RowValue; }
        }

		public int BottomRow
		{
            // Top row plus the number of whole zoomed cells that fit in the panel height, capped
            // at the last row; a 400-pixel panel with 40-pixel cells at sy 1 gives TopRow + 10.
            get { return Math.Min(TopRow + (int)(FlowChartPanel.Height / (CellHeight * _Zoom.sy)), _NumberOfRows - 1); }
		}

        public int RowsPerPage
        {
            // Rounds up so a partly visible row counts: 410 / 40 = 10.25 becomes 11.
            get { return (int)(Math.Ceiling(FlowChartPanel.Height / (CellHeight * _Zoom.sy))); }
        }

        public int LeftCol
		{
            get { return (int)HorizontalScrollBar.ColumnValue; }
		}

		public int RightCol
		{
            get { return Math.Min(LeftCol + (int)(FlowChartPanel.Width / (CellWidth * _Zoom.sx)), _NumberOfCols - 1); }
		}

		public int TopTick
		{
			get { return VerticalScrollBar.HostBar.Value; }
		}

		public int BottomTick
		{
			// Number of ticks that fit in the client height, since one tick is a fifth of a zoomed
			// cell; 400 pixels over 40 / 5 = 8 pixels per tick gives TopTick + 50.
			get { return TopTick + (int)(ClientRectangle.Height / ((float)(CellHeight) * _Zoom.sy / VertTicksPerCell)); }
		}

		public int LeftTick
		{
			get { return HorizontalScrollBar.HostBar.Value; }
		}

		public int RightTick
		{
			// Horizontal counterpart of BottomTick, measured on the client width.
			get { return LeftTick + (int)(ClientRectangle.Width / ((float)(CellWidth) * _Zoom.sx / HorzTicksPerCell)); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets the grid size and derives the scroll ranges from it: 20 rows give a vertical
		/// Maximum of 100 ticks, and a LargeChange of one cell makes a page click move one row.
		/// Through the user interface a bar reaches at most Maximum - LargeChange + 1, while the
		/// Scroll methods below may set Value up to Maximum.
		/// </summary>
		public void SetPanelSize(int Rows, int Cols)
		{
            _NumberOfRows = Rows;
			_NumberOfCols = Cols;

            VertScroll.Maximum = Rows * VertTicksPerCell;
            VertScroll.LargeChange = VertTicksPerCell;
            VertScroll.SmallChange = 1;

			HorzScroll.Maximum = Cols * HorzTicksPerCell;
			HorzScroll.LargeChange = HorzTicksPerCell;
			HorzScroll.SmallChange = 1;
		}

		/// <summary>
		/// Returning true for the arrow keys and Escape keeps them from being taken for focus
		/// navigation, so they reach this control's key events; other keys keep the base behaviour.
		/// </summary>
		protected override bool IsInputKey(Keys AKeyData)
		{
			switch(AKeyData & Keys.KeyCode)
			{
				//Allow the container control to receive these keys before the 
				//FlowChart control does
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
                case Keys.Escape:
					return(true);
			}

			return base.IsInputKey(AKeyData);
		}

		/// <summary>
		/// Passing false means a cell that is even partly visible is left alone; each axis scrolls
		/// only when the cell is wholly out of view.
		/// </summary>
		public void SetTopCell(BlockAddress address)
		{
            //Call ScrollVertical with bCursor FALSE 
            //(Scroll if Cell partially in view)
            ScrollVertical(false, address);
            ScrollHorizontal(false, address);
		}

		/// <summary>
		/// Shifts the view by the current visible span: with TopRow 0 and BottomRow 10, row 25
		/// makes row 15 the top row, clamped to 0 near the start.
		/// </summary>
		public void SetBottomRow(int rowNumber)
		{
            //Scroll up such that the the cursor is in the bottom position
            ScrollToRow(Math.Max(rowNumber - (BottomRow - TopRow), 0));
		}

        /// <summary>
        /// Tests the cell's top-left and bottom-right corners against this control's Width and
        /// Height, and both must land inside for true; column 3 with ColumnValue 2.4 and 40-pixel
        /// zoomed cells puts the left edge at (3 - 2.4) * 40 = 24.
        /// </summary>
        public bool IsWholeCellInView(BlockAddress address)
        {
            //calculate the cell's coordinates
            float cw = DrawingMetrics.CellSize.Width * Zoom.sx;
            float ch = DrawingMetrics.CellSize.Height * Zoom.sy;
            PointF pLocUpperLeft = new PointF((address.Col - HorizontalScrollBar.ColumnValue) * cw, (address.Row - VerticalScrollBar.RowValue) * ch);

            if (pLocUpperLeft.X < 0 ||
                pLocUpperLeft.X > Width ||
                pLocUpperLeft.Y < 0 ||
                pLocUpperLeft.Y > Height)
            {   //Not whole cell in view; top-left is out of view
                return false;
            }

            pLocUpperLeft = new PointF((address.Col + 1 - HorizontalScrollBar.ColumnValue) * cw, (address.Row + 1 - VerticalScrollBar.RowValue) * ch);

            if (pLocUpperLeft.X < 0 ||
                pLocUpperLeft.X > Width ||
                pLocUpperLeft.Y < 0 ||
                pLocUpperLeft.Y > Height)
            {   //Not whole cell in view; bottom-right is out of view
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when at least one of the two corners lies inside the control, so a cell cut by an
        /// edge still counts as in view.
        /// </summary>
        public bool IsCellInView(BlockAddress address)
        {
            //calculate the cell's coordinates
            float cw = DrawingMetrics.CellSize.Width * Zoom.sx;
            float ch = DrawingMetrics.CellSize.Height * Zoom.sy;
            PointF pLocUpperLeft = new PointF((address.Col - HorizontalScrollBar.ColumnValue) * cw, (address.Row - VerticalScrollBar.RowValue) * ch);
            PointF pLocLowerRight = new PointF((address.Col + 1 - HorizontalScrollBar.ColumnValue) * cw, (address.Row + 1 - VerticalScrollBar.RowValue) * ch);

            return (pLocUpperLeft.X >= 0 && pLocUpperLeft.X <= Width &&
                pLocUpperLeft.Y >= 0 && pLocUpperLeft.Y <= Height) ||
                (pLocLowerRight.X >= 0 && pLocLowerRight.X <= Width &&
                    pLocLowerRight.Y >= 0 && pLocLowerRight.Y <= Height);
        }

        /// <summary>
        /// A cursor value of true demands the whole cell and false accepts any part. The test
        /// covers both axes, but only the row decides the direction, and a row strictly between
        /// TopRow and BottomRow leaves the bar where it is.
        /// </summary>
        public void ScrollVertical(bool cursor, BlockAddress address)
        {   //Scroll the FlowChart window If the Cell is out of view
            //based on the current cursor location
            bool cellInView = cursor ? IsWholeCellInView(address) : IsCellInView(address);
            if (!cellInView)
            {
                int iNewValue = VertScroll.Value;

                if (address.Row <= TopRow)
                {   //Scroll up 1 cell relative to current cursor position
                    // Moves one cell past the target: with Value 50 (TopRow 10) and row 7, 50 - (5
                    // + 3 * 5) = 30, so TopRow becomes 6.
                    iNewValue -= VertTicksPerCell + Math.Abs(address.Row - TopRow) * VertTicksPerCell;
                }
                else if (address.Row >= BottomRow)
                {   //Scroll down 1 cell relative to current cursor position
                    iNewValue += VertTicksPerCell + Math.Abs(address.Row - BottomRow) * VertTicksPerCell;
                }

                // Clamping keeps the assignment inside the bar's range, which ScrollBar.Value
                // enforces by throwing ArgumentOutOfRangeException.
                if (iNewValue < 0)
                    iNewValue = 0;
                else if (iNewValue > VertScroll.Maximum)
                    iNewValue = VertScroll.Maximum;

                VertScroll.Value = iNewValue;
            }
        }

        /// <summary>
        /// Clamped so the bar never goes past Maximum; ScrollUp likewise stops at 0.
        /// </summary>
        public void ScrollDown(int tickCount)
        {   //Scroll down tickCount ticks
            VertScroll.Value = Math.Min(VertScroll.Value + tickCount, VertScroll.Maximum);
        }

        public void ScrollUp(int tickCount)
        {   //Scroll up tickCount ticks
            VertScroll.Value = Math.Max(VertScroll.Value - tickCount, 0);
        }

        public void ScrollDownOneRow()
        {   //Scroll down 1 cell 
            VertScroll.Value = Math.Min(VertScroll.Value + VertTicksPerCell, VertScroll.Maximum);
        }

        public void ScrollUpOneRow()
        {   //Scroll up 1 cell relative to current window position
            VertScroll.Value = Math.Max(VertScroll.Value - VertTicksPerCell, 0);
        }

        public void ScrollToTop()
        {   //Scroll up
            VertScroll.Value = 0;
        }

        public void ScrollToBottom()
        {
            // Places the last row at the bottom of the current span: 30 rows and a span of 10
            // scroll to row 20.
            ScrollToRow(Math.Min(NumberOfRows - (BottomRow - TopRow), NumberOfRows));
        }

        public void ScrollDownOnePage()
        {   //Scroll down 1 page
            // Advances one page but never past the row that puts the last page in view: 30 rows,
            // 11 rows per page and TopRow 15 give min(26, 19) = 19. The inner Max keeps this at 0
            // when the chart is shorter than a page.
            ScrollToRow(Math.Min(TopRow + RowsPerPage, Math.Max(_NumberOfRows - RowsPerPage, 0)));
        }

        public void ScrollUpOnePage()
        {   //Scroll up 1 page
            ScrollToRow(Math.Max(TopRow - RowsPerPage, 0));
        }

        /// <summary>
        /// Sets the tick value with no clamping, so rowNumber times VertTicksPerCell must lie
        /// within the bar's Minimum and Maximum or the assignment throws.
        /// </summary>
        public void ScrollToRow(int rowNumber)
        {   //Scroll to row rowNumber
            VertScroll.Value = VertTicksPerCell * rowNumber;
        }

        /// <summary>
        /// Column counterpart of ScrollVertical, with the same one-cell overshoot and clamping.
        /// </summary>
        public void ScrollHorizontal(bool cursor, BlockAddress address)
        {   //Scroll the FlowChart window If the Cell is out of view
            //based on the current cursor location
            bool cellInView = cursor ? IsWholeCellInView(address) : IsCellInView(address);
            if (!cellInView)
            {
                int iNewValue = HorzScroll.Value;

                if (address.Col <= LeftCol)
                {   //Scroll left 1 cell relative to current cursor position
                    iNewValue -= HorzTicksPerCell + Math.Abs(address.Col - LeftCol) * HorzTicksPerCell;
                }
                else if (address.Col >= RightCol)
                {   //Scroll right 1 cell relative to current cursor position
                    iNewValue += HorzTicksPerCell + Math.Abs(address.Col - RightCol) * HorzTicksPerCell;
                }

                if (iNewValue < 0)
                    iNewValue = 0;
                else if (iNewValue > HorzScroll.Maximum)
                    iNewValue = HorzScroll.Maximum;

                HorzScroll.Value = iNewValue;
            }
        }

        public void ScrollLeftOneTick()
        {   //Scroll left 1 tick relative to current window position
            HorzScroll.Value = Math.Max(HorzScroll.Value - 1, 0);
        }
        
        public void ScrollRightOneTick()
        {   //Scroll right 1 tick relative to current window position
            HorzScroll.Value = Math.Min(HorzScroll.Value + 1, HorzScroll.Maximum);
        }

		/// <summary>
		/// Pixel rectangle of the cell relative to the scrolled view, one pixel smaller in each
		/// dimension and rounded up by Rectangle.Ceiling; row 2 at RowValue 0.4 with 40-pixel cells
		/// starts at y = (2 - 0.4) * 40 = 64.
		/// </summary>
		public Rectangle CellRectangleZoom(int Row, int Col)
		{
			//return the bounding rectangle for the given cell
			return Rectangle.Ceiling(new RectangleF((Col - HorizontalScrollBar.ColumnValue) * (CellWidth * _Zoom.sx),
				(Row - VerticalScrollBar.RowValue) * (CellHeight * _Zoom.sy),
				CellWidth * _Zoom.sx - 1,
				CellHeight * _Zoom.sy - 1));
		}

		public Rectangle CellRectangleZoom(BlockAddress CellLocation)
		{
			return CellRectangleZoom(CellLocation.Row, CellLocation.Col);
		}

        #endregion
        #region Event Handlers

        //----------------------------------------------------------------
        // Container Events: VScroll & HScroll triggers
        //----------------------------------------------------------------

        private void VScroll_ValueChanged(object sender, System.EventArgs e)
        {   //Call the container to say we're done
            // The event is raised with this control as sender when a handler is attached.
            EventHandler handler = VerticalScroll;
            // ValueChanged fires for changes made in code as well as by the user, so each Scroll
            // method here also raises this event.
            if (handler != null)
                handler(this, e);
        }

        private void HScroll_ValueChanged(object sender, System.EventArgs e)
        {   //Call the container to say we're done
            // Same rule as VerticalScroll: raised only when a handler is attached.
            EventHandler handler = HorizontalScroll;
            if (handler != null)
                handler(this, e);
        }
        
        #endregion

        #region Form Designer Code

        /// <summary>
        /// Disposes the designer container when it exists; child controls are released by the base
        /// Control.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the surface filling the control, with the vertical bar docked right and the
        /// horizontal bar docked bottom, and wires each bar's ValueChanged to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.FlowChartPanel = new TELRITRO.Brarara.FlowChartSurface();
            this.VertScroll = new System.Windows.Forms.VScrollBar();
            this.HorzScroll = new System.Windows.Forms.HScrollBar();
            this.FlowChartPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // FlowChartPanel
            // 
            this.FlowChartPanel.Controls.Add(this.VertScroll);
            this.FlowChartPanel.Controls.Add(this.HorzScroll);
            this.FlowChartPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FlowChartPanel.Location = new System.Drawing.Point(0, 0);
            this.FlowChartPanel.Name = "FlowChartPanel";
            this.FlowChartPanel.Size = new System.Drawing.Size(438, 402);
            this.FlowChartPanel.TabIndex = 0;
            // 
            // VertScroll
            // 
            this.VertScroll.Dock = System.Windows.Forms.DockStyle.Right;
            this.VertScroll.Location = new System.Drawing.Point(417, 0);
            this.VertScroll.Name = "VertScroll";
            this.VertScroll.Size = new System.Drawing.Size(21, 381);
            this.VertScroll.TabIndex = 1;
            this.VertScroll.ValueChanged += new System.EventHandler(this.VScroll_ValueChanged);
            // 
            // HorzScroll
            // 
            this.HorzScroll.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.HorzScroll.Location = new System.Drawing.Point(0, 381);
            this.HorzScroll.Name = "HorzScroll";
            this.HorzScroll.Size = new System.Drawing.Size(438, 21);
            this.HorzScroll.TabIndex = 0;
            this.HorzScroll.ValueChanged += new System.EventHandler(this.HScroll_ValueChanged);
            // 
            // FlowChartContainerControl
            // 
            this.Controls.Add(this.FlowChartPanel);
            this.Controls.Add(this.HorzScroll);
            this.Controls.Add(this.VertScroll);
            this.Name = "FlowChartContainerControl";
            this.Size = new System.Drawing.Size(438, 402);
            this.FlowChartPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Exposed to other code through the FlowChart property.
        /// </summary>
        private FlowChartSurface FlowChartPanel;
        private VScrollBar VertScroll;
        private HScrollBar HorzScroll;
        private System.ComponentModel.IContainer components = null;
#endregion
    }
}
