/*
 * Shows live controller data items in five grids (chart, block, forces, system flags and system
 * registers) and lets the user set, force or zero them from a right-click menu. Each grid is bound
 * through a BindingSource to the debug data set table with the same index; AddDebugRow fills those
 * tables from the project's data item table. A one-shot timer runs its handler on the form's
 * thread. Each tick polls the controller, applies any grid switch queued through SwitchGrid,
 * refreshes values, forces and the title, then re-arms itself. An interlocked sync value keeps
 * ticks from overlapping and lets AutoQueryStop wait for a running tick.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using System.Timers;

using AppUtilities;
using PreferencesTypes = AppUtilities.pt;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// A tool window owned by the main form. Setup must run before the form loads, because Load
	/// reads the host, the project and the binding sources that Setup creates.
	/// </summary>
	internal sealed class FrmMonitor : Form
	{
		#region Scanner event 

		#region Event Variables and constructor

		/// <summary>
		/// States of _autoQuerySync. A tick body may start only from Idle, which it moves to Busy.
		/// AutoQueryStop moves Idle to ShutDown, and no tick body runs while the value stays
		/// ShutDown.
		/// </summary>
		private const int SyncValueIdle = 0;
		private const int SyncValueBusy = 1;
		private const int SyncValueShutDown = -1;

		public delegate void EndOfScanUiUpdateDelegate();

		public EndOfScanUiUpdateDelegate EndOfScanUiUpdate;

		#endregion

		#endregion
		
		#region Enums

		/// <summary>
		/// Pending grid requests, stored as an int in _switchGrid and taken once by the next timer
		/// tick; None means no switch is pending.
		/// </summary>
		public enum GridSwitchs
		{
			None = 0,
			SwitchToFlowchart,
			SwitchToBlock,
			SwitchToForces,
			SwitchToSystemFlags,
			SwitchToSystemRegisters
		}

		#endregion

		#region member variable declarations

		/// <summary>
		/// The main form, used to stop debugging, reach the current editing session and block, and
		/// open cross references.
		/// </summary>
		private FrmMain _host;
		private Project _project;
		/// <summary>
		/// Five binding sources indexed by DebugWindowTabs value, each over the DefaultView of the
		/// debug data set table with the same index.
		/// </summary>
		private BindingSource [] _bs;
		/// <summary>
		/// Database ID of the listed chart, or -1 when none; it keys the cross-reference query in
		/// RefreshFlowChartGrid.
		/// </summary>
		private long _flowChartID;
		/// <summary>
		/// Database ID of the listed block, or -1 when none; RefreshBlockGrid uses -1 to decide to
		/// fall back to the chart tab.
		/// </summary>
		private long _blockID;
		/// <summary>
		/// Holds a GridSwitchs value as an int so Interlocked.Exchange can set it and take it
		/// atomically.
		/// </summary>
		private int _switchGrid;
		/// <summary>
		/// True when the controller link is the simulator; then the simulator panel is shown and
		/// receives key presses and the exit notice.
		/// </summary>
		private bool _simulatorEnabled;
        /// <summary>
        /// Guards the closing handler so polling is stopped and the position saved only once.
        /// </summary>
        private bool _closing = false;

		/// <summary>
		/// The chart and block currently listed. The Refresh methods compare them by reference to
		/// skip rebuilding, and SetTitle reads them.
		/// </summary>
		private FlowChart _activeFlowchart;
		private BlockBase _activeBlock;

		/// <summary>
		/// Value-cell styles. DebugGridCellPainting recognises _forcedCellStyle by the style object
		/// a cell holds, so a cell paints as forced only when given this exact instance. Load
		/// creates both before SetPreferences fills in their colours.
		/// </summary>
		private DataGridViewCellStyle _forcedCellStyle;
		private DataGridViewCellStyle _valueCellStyle;

		/// <summary>
		/// Lock used only by the IsScrolling property.
		/// </summary>
		private readonly object _syncObject = new object();

		/// <summary>
		/// One menu shared by all five grids; it is rebuilt each time it opens, from the row
		/// recorded on the last right-click.
		/// </summary>
		private readonly ContextMenuStrip _gridContextMenu = new ContextMenuStrip();

		/// <summary>
		/// Single-element array reused by every set, force and zero command. Any field a command
		/// does not assign keeps the value left by the previous command.
		/// </summary>
		private readonly ControllerDataItemStatus[] _diStatus = new ControllerDataItemStatus [] {new ControllerDataItemStatus()}; // used to communicate set/forces to the controller

		/// <summary>
		/// The entries of the controller's force list as of the last rebuild; GetForces compares
		/// against them by type and index to detect changes.
		/// </summary>
		private readonly System.Collections.Generic.List<ControllerDataItemStatus> _lastForceList = new System.Collections.Generic.List<ControllerDataItemStatus>();

		// autoquery fields
		private System.Timers.Timer _autoQueryTimer;
		/// <summary>
		/// Holds one of the SyncValue constants; changed by Interlocked calls or by direct writes
		/// that release it to Idle.
		/// </summary>
		private int _autoQuerySync;
		/// <summary>
		/// Backing field of IsScrolling.
		/// </summary>
		private bool _isScrolling;

		// context menu fields
		private DataRowView _gridContextRow;
		/// <summary>
		/// Row and data item type recorded by the last right mouse press on a data cell. Both are
		/// reset to null and DITypes.Null once the menu is built, or when the row is a system flag.
		/// </summary>
		private DITypes _gridContextDiType;

		#endregion

		#region constructor

		/// <summary>
		/// Only wires the menu's Opening event. Grid columns, data binding and the timer are set up
		/// later, by Setup and by Load.
		/// </summary>
		public FrmMonitor()
		{
			InitializeComponent();
			_gridContextMenu.Opening += GridContextMenuOpening;

			_switchGrid = (int)GridSwitchs.None;
			_closing = false;
		}
		
		#endregion
		/// <summary>
		/// Initializes the form's global data.
		/// </summary>
		/// <param name="host">A pointer to the entry owner (frmMain).</param>
		/// <param name="project">A pointer to the global project object.</param>
		public void Setup(FrmMain host, Project project)
		{
			_host = host;
			_project = project;
			// Simulator mode is fixed for the life of the form, taken from the device type at
			// setup.
			_simulatorEnabled = project.ControllerCom.DeviceType == DeviceType.Simulator;

			_project.DebugDS.Tables[2].Clear(); // clear force list
			_autoQueryTimer = new System.Timers.Timer();
			// The timer is always created, because other methods enable, disable and dispose it.
			// Its handler is attached only when an update period is set, and AutoQueryStart
			// returns early for a zero period, so the timer is then never enabled.
			if (_project.ControllerCom.DataItemUpdatePeriod > 0)
			{
				// if the data item update period is not zero, start the timer
				_autoQueryTimer.Interval = _project.ControllerCom.DataItemUpdatePeriod;
				_autoQueryTimer.Elapsed += AutoQueryTimerTick;
				// AutoReset false makes each tick one-shot. AutoQueryTimerTick re-enables the
				// timer at the end of a successful pass, so a slow query never overlaps the next
				// tick.
				_autoQueryTimer.AutoReset = false;
				// SynchronizingObject marshals the Elapsed handler onto the form's thread, so the
				// handler can touch the grids and the tab control directly.
				_autoQueryTimer.SynchronizingObject = this;
			}

			// Five slots, one per tab; the tab enum values index both this array and the debug
			// data set tables.
			_bs = new BindingSource[5];

			// Each bound to its table from the start: Mono's grid maps its columns to the list's
			// fields only when the columns are added (Load), not when a data source comes later.
			for (int iii = 0; iii < 5; iii++)
				_bs[iii] = new BindingSource(_project.DebugDS.Tables[iii].DefaultView, null);

			// The simulator control lives in Panel1 of the split container; collapsing that panel
			// gives the whole window to the tab control.
			if (_simulatorEnabled)
			{
				splitContainer1.Panel1Collapsed = false;
				SimulatorControl.Setup(_host, this, _project);
			}
			else splitContainer1.Panel1Collapsed = true;

			IsScrolling = false;

		}

		/// <summary>
		/// Points preference lookups at the debug window site, then restyles all five grids. The
		/// cell styles must already exist, so this runs after Load creates them.
		/// </summary>
		public void SetPreferences()
		{
			App.Preferences[PreferencesTypes.Sites].Prefix = "Nano.DebugWindow";

			SetGridPreferences(DebugWindowTabs.FlowChart);
			SetGridPreferences(DebugWindowTabs.Block);
			SetGridPreferences(DebugWindowTabs.Forces);
			SetGridPreferences(DebugWindowTabs.SystemFlags);
			SetGridPreferences(DebugWindowTabs.SystemRegisters);
		}

		/// <summary>
		/// Applies the preference colours and fonts to one grid. The two shared value styles are
		/// updated on every call, so after SetPreferences _valueCellStyle carries the background of
		/// the last grid configured, the system registers grid.
		/// </summary>
		private void SetGridPreferences(DebugWindowTabs targetTab)
		{
			DataGridView targetGrid = null;

			// find grid to configure

			switch (targetTab)
			{
				case DebugWindowTabs.FlowChart:
					targetGrid = dgvFlowchart;
					break;
				case DebugWindowTabs.Block:
					targetGrid = dgvBlock;
					break;
				case DebugWindowTabs.Forces:
					targetGrid = dgvForces;
					break;
				case DebugWindowTabs.SystemFlags:
					targetGrid = dgvSystemFlags;
					break;
				case DebugWindowTabs.SystemRegisters:
					targetGrid = dgvSystemRegisters;
					break;
			}

			targetGrid.ForeColor = App.Preferences[PreferencesTypes.Colors].Color("GridFontColor");
			targetGrid.BackgroundColor = App.Preferences[PreferencesTypes.Colors].Color("GridBackColor");
			targetGrid.DefaultCellStyle.ForeColor = App.Preferences[PreferencesTypes.Colors].Color("GridFontColor");
			targetGrid.DefaultCellStyle.BackColor = App.Preferences[PreferencesTypes.Colors].Color("GridBackColor");
			targetGrid.DefaultCellStyle.Font = App.Preferences[PreferencesTypes.Colors].Font("GridFont");

			targetGrid.ColumnHeadersDefaultCellStyle.ForeColor = App.Preferences[PreferencesTypes.Colors].Color("GridHeaderFontColor");
			targetGrid.ColumnHeadersDefaultCellStyle.BackColor = App.Preferences[PreferencesTypes.Colors].Color("GridHeaderBackColor");
			targetGrid.ColumnHeadersDefaultCellStyle.Font = App.Preferences[PreferencesTypes.Colors].Font("GridHeaderFont");

			_forcedCellStyle.BackColor = App.Preferences[PreferencesTypes.Colors].Color("ForcedColor");
			_valueCellStyle.BackColor = targetGrid.BackgroundColor;
		}

		#region form Load

		/// <summary>
		/// Builds the columns of every grid, restores the saved size and position (or computes
		/// defaults), creates the value styles, applies preferences and starts polling. The order
		/// matters: SetPreferences writes into the styles created just before it, and
		/// AutoQueryStart selects a tab whose change handler queries the controller for that grid.
		/// </summary>
		private void FrmMonitorLoad(object sender, EventArgs e)
		{
			SetupGridViews(DebugWindowTabs.FlowChart);
			SetupGridViews(DebugWindowTabs.Block);
			SetupGridViews(DebugWindowTabs.Forces);
			SetupGridViews(DebugWindowTabs.SystemFlags);
			SetupGridViews(DebugWindowTabs.SystemRegisters);

			App.Preferences[PreferencesTypes.Sites].Prefix = "Nano.DebugWindow.Position";
			Size frmSize = new Size(Convert.ToInt32(App.Preferences[PreferencesTypes.Sites].Item("Width")),
									Convert.ToInt32(App.Preferences[PreferencesTypes.Sites].Item("Height")));

			Point frmPos = new Point(Convert.ToInt32(App.Preferences[PreferencesTypes.Sites].Item("Left")),
									 Convert.ToInt32(App.Preferences[PreferencesTypes.Sites].Item("Top")));


			// A saved height of 0 is taken to mean that no position was ever stored.
			if (frmSize.Height == 0)
			{
				// not defined so set defaults
				frmSize = new Size(525, _host.ClientRectangle.Height / 4);
				// Default placement is 525 wide and a quarter of the host's client height tall. It
				// sits near the host's left edge and lower part, offset by two system metric
				// values and by the form's current Height.
				frmPos = new Point(_host.Left + Win32API.GetSystemMetrics(2), 
								   _host.Top + (_host.ClientRectangle.Height - Win32API.GetSystemMetrics(3)) - Height);
			}
			else
			{
				// offscreen fix
				if ((frmPos.X + frmSize.Width - _host.Left) < (frmSize.Width * 0.5f))
					frmPos.X = _host.Left - (int)(frmSize.Width * 0.5f);
				else if (((_host.Right - frmPos.X) < frmSize.Width * 0.5f))
					frmPos.X = _host.Right - (int)(frmSize.Width * 0.5f);

				// If less than half the window would overlap the host, the window is moved so
				// exactly half overlaps; the vertical check below is the same as the horizontal
				// one above. Example: host Left 100, Right 1100, saved X -400 and width 600. Then
				// -400+600-100 = 100 is below 300, so X becomes 100-300 = -200, leaving 300 pixels
				// over the host.
				if ((frmPos.Y + frmSize.Height - _host.Top) < (frmSize.Height * 0.5f))
					frmPos.Y = _host.Top - (int)(frmSize.Height * 0.5f);
				else if (((_host.Bottom - frmPos.Y) < frmSize.Height * 0.5f))
					frmPos.Y = _host.Bottom - (int)(frmSize.Height * 0.5f);
			}

			Size = frmSize;
			Location = frmPos;

			// Both styles start as bold copies of the flowchart grid's default style; they differ
			// only once SetPreferences gives them their background colours.
			_forcedCellStyle = new DataGridViewCellStyle(dgvFlowchart.DefaultCellStyle) { Font = new Font(dgvFlowchart.DefaultCellStyle.Font, FontStyle.Bold) };
			_valueCellStyle = new DataGridViewCellStyle(dgvFlowchart.DefaultCellStyle) { Font = new Font(dgvFlowchart.DefaultCellStyle.Font, FontStyle.Bold) };

			SetPreferences();

			AutoQueryStart();
		}

		#endregion

		#region FormClosing

		private void FrmMonitorFormClosing(object sender, FormClosingEventArgs e)
		{
			// The simulator is told to exit on every close reason, before any of the early returns
			// below.
			if (_simulatorEnabled)
			{
				SimulatorControl.SimulatorUI_Exit();
			}

			// For task-manager, system shutdown and MDI-parent closes the handler returns here,
			// without stopping polling or saving the position.
			if (e.CloseReason == CloseReason.TaskManagerClosing || e.CloseReason == CloseReason.WindowsShutDown ||
			    e.CloseReason == CloseReason.MdiFormClosing)
				return;

			// A second closing event after one has already run does nothing.
			if (_closing)
				return;

			_closing = true;

			// Forcing the sync value to Idle lets AutoQueryStop's compare-exchange succeed at once
			// instead of waiting on a Busy value.
			_autoQuerySync = SyncValueIdle;

			AutoQueryStop("FrmDebugInfo_FormClosing");

			App.Preferences[PreferencesTypes.Sites].Prefix = "Nano.DebugWindow.Position";
			App.Preferences[PreferencesTypes.Sites].UpdateDataElement("Width", Convert.ToString(Width));
			App.Preferences[PreferencesTypes.Sites].UpdateDataElement("Height", Convert.ToString(Height));
			App.Preferences[PreferencesTypes.Sites].UpdateDataElement("Top", Convert.ToString(Top));
			App.Preferences[PreferencesTypes.Sites].UpdateDataElement("Left", Convert.ToString(Left));

			// Stores the updated preferences content, including the window position just written,
			// on the project.
			_project.Preferences = App.Preferences[PreferencesTypes.Sites].PreferencesContent();
		}

		/// <summary>
		/// Runs after closing: disposes the timer created in Setup and tells the host the monitor
		/// window is gone.
		/// </summary>
		private void FrmMonitorFormClosed(object sender, FormClosedEventArgs e)
		{
			_autoQueryTimer.Dispose();
			_host.MonitorWindowClosed();
		}

		#endregion

		#region setup and configure grids	

		private void SetupGridViews(DebugWindowTabs targetTab)
		{
			DataGridView dataGridTargetGrid = null;

			// find grid to configure
			switch (targetTab)
			{
				case DebugWindowTabs.FlowChart:
					dataGridTargetGrid = dgvFlowchart;
					break;
				case DebugWindowTabs.Block:
					dataGridTargetGrid = dgvBlock;
					break;
				case DebugWindowTabs.Forces:
					dataGridTargetGrid = dgvForces;
					break;
				case DebugWindowTabs.SystemFlags:
					dataGridTargetGrid = dgvSystemFlags;
					break;
				case DebugWindowTabs.SystemRegisters:
					dataGridTargetGrid = dgvSystemRegisters;
					break;
			}

			//common setup
			dataGridTargetGrid.AllowUserToAddRows = false;
			dataGridTargetGrid.RowHeadersVisible = false;
			dataGridTargetGrid.AllowUserToDeleteRows = false;
			dataGridTargetGrid.AllowUserToResizeRows = false;
			dataGridTargetGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			// Editing starts only on F2, and every column is read-only, so values are changed
			// through the context menu commands.
			dataGridTargetGrid.EditMode = DataGridViewEditMode.EditOnF2;
			dataGridTargetGrid.StandardTab = false;
			dataGridTargetGrid.MultiSelect = false;
			// Columns are added by hand with DataPropertyName bindings, so the other table fields,
			// such as the type enums and the initial value, stay hidden.
			dataGridTargetGrid.AutoGenerateColumns = false;
			dataGridTargetGrid.ShowCellToolTips = false;
			dataGridTargetGrid.ScrollBars = ScrollBars.Both;
			dataGridTargetGrid.EnableHeadersVisualStyles = false;

			dataGridTargetGrid.CellPainting += DebugGridCellPainting;
			dataGridTargetGrid.CellMouseDown += DebugGridCellMouseDown;
			dataGridTargetGrid.DataError += DebugGridDataError;
			dataGridTargetGrid.CellContentClick += DebugGridCellContentClick;
			// The grid's own menu, filled as it opens (Mono never asks a cell for its menu).
			dataGridTargetGrid.ContextMenuStrip = _gridContextMenu;

			// Scroll handlers are attached to the grid's own scroll bar child controls, so
			// IsScrolling follows drags on either bar.
			foreach (Control ctrl in dataGridTargetGrid.Controls)
			{
				if (ctrl is VScrollBar)
				{
					(ctrl as VScrollBar).Scroll += DebugGridScrollBarScroll;
				}
				else if (ctrl is HScrollBar)
				{
					(ctrl as HScrollBar).Scroll += DebugGridScrollBarScroll;
				}				
			}

			// Indexing by the tab's enum value picks the binding source over this grid's table.
			dataGridTargetGrid.DataSource = _bs[(int)targetTab];

			// Each column is read back by index right after it is added, so the grid must start
			// with no columns; Load calls this once per grid.
			dataGridTargetGrid.Columns.Add(new DataGridViewTextBoxColumn());
			var logicalIdentifierColumn = (DataGridViewTextBoxColumn) dataGridTargetGrid.Columns[0];
			logicalIdentifierColumn.HeaderText = Nano_Resources.DataItemEditor_LogicalID_Column_Header;
			logicalIdentifierColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			logicalIdentifierColumn.DataPropertyName = "Logical_ID";
			logicalIdentifierColumn.DisplayIndex = 0;
			logicalIdentifierColumn.ReadOnly = true;
			logicalIdentifierColumn.ValueType = typeof(string);

			dataGridTargetGrid.Columns.Add(new DataGridViewTextBoxColumn());
			var tagNameColumn = (DataGridViewTextBoxColumn) dataGridTargetGrid.Columns[1];
			tagNameColumn.HeaderText = Nano_Resources.DataItemEditor_TagName_Column_Header;
			tagNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			tagNameColumn.DataPropertyName = "Tag_Name";
			tagNameColumn.ReadOnly = true;
			tagNameColumn.DisplayIndex = 1;
			tagNameColumn.ValueType = typeof(string);

			dataGridTargetGrid.Columns.Add(new DataGridViewTextBoxColumn());
			var typeColumn = (DataGridViewTextBoxColumn) dataGridTargetGrid.Columns[2];
			typeColumn.HeaderText = Nano_Resources.Debug_Type;
			typeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			typeColumn.DataPropertyName = "Type";
			typeColumn.ReadOnly = true;
			typeColumn.DisplayIndex = 2;
			typeColumn.ValueType = typeof(string);

			dataGridTargetGrid.Columns.Add(new DataGridViewTextBoxColumn());
			var subTypeColumn = (DataGridViewTextBoxColumn) dataGridTargetGrid.Columns[3];
			subTypeColumn.HeaderText = Nano_Resources.Debug_Subtype;
			subTypeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			subTypeColumn.DataPropertyName = "SubType";
			subTypeColumn.ReadOnly = true;
			subTypeColumn.DisplayIndex = 3;
			subTypeColumn.ValueType = typeof(string);

			dataGridTargetGrid.Columns.Add(new DataGridViewTextBoxColumn());
			var valueColumn = (DataGridViewTextBoxColumn) dataGridTargetGrid.Columns[4];
			valueColumn.HeaderText = Nano_Resources.Debug_Value;
			valueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			valueColumn.DataPropertyName = "Value";
			valueColumn.ReadOnly = true;
			valueColumn.DisplayIndex = 4;
			valueColumn.ValueType = typeof(string);

			// The link column shows the same fixed text on every row. DebugGridCellContentClick
			// recognises it by its Name, which is set to the same resource string as its header.
			dataGridTargetGrid.Columns.Add(new DataGridViewLinkColumn());
			var xrefColumn = (DataGridViewLinkColumn) dataGridTargetGrid.Columns[5];
			xrefColumn.Name = Nano_Resources.DataItemEditor_CrossReference_Button;
			xrefColumn.Text = Nano_Resources.DataItemEditor_CrossRef_ObjMap_Button;
			xrefColumn.HeaderText = Nano_Resources.DataItemEditor_CrossReference_Button;
			xrefColumn.UseColumnTextForLinkValue = true;
			xrefColumn.LinkBehavior = LinkBehavior.HoverUnderline;
			xrefColumn.TrackVisitedState = true;
			xrefColumn.UseColumnTextForLinkValue = true;
			xrefColumn.DisplayIndex = 5;

			// The grid fills its tab (docked), so it is not auto-sized: Mono's grid, auto-sized in
			// a narrow tab (beside the simulator panel), lays out and repaints without end.

		}

		/// <summary>
		/// Custom painting: selected rows get a green gradient background and forced value cells a
		/// red gradient, with the content drawn over them. Header rows (index -1) are left to the
		/// grid.
		/// </summary>
		private void DebugGridCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (e.RowIndex < 0)		// Don't handle column header row
				return;

			// Setting Handled stops the grid's default background painting; the Paint calls below
			// still draw the borders and content over the gradient.
			if ((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
			{
				e.Handled = true;

				Rectangle rectb = new Rectangle(e.CellBounds.X, e.CellBounds.Y, e.CellBounds.Width, e.CellBounds.Height);
				using (LinearGradientBrush br = new LinearGradientBrush(rectb, Color.Green, Color.LightGreen, 90F))
				{
					e.Graphics.FillRectangle(br, rectb);
				}
			}

			// Column 4 is the value column. A cell counts as forced only if its Style is the
			// _forcedCellStyle object itself, as assigned by UpdateForces and GetForces.
			if (e.ColumnIndex == 4)
			{
				DataGridView dg = (DataGridView)sender;
				if (dg[e.ColumnIndex, e.RowIndex].Style == _forcedCellStyle)
				{
					Rectangle rect = new Rectangle(e.CellBounds.X, e.CellBounds.Y, e.CellBounds.Width, e.CellBounds.Height);
					using (LinearGradientBrush br = new LinearGradientBrush(rect, Color.DarkRed, Color.Red, 90F))
					{
						e.Graphics.FillRectangle(br, rect);
					}
					// Only the foreground is painted over the red fill, so a forced cell gets no
					// border or focus rectangle. This also runs when the row is selected,
					// replacing the green fill in that cell.
					e.Paint(e.ClipBounds, DataGridViewPaintParts.ContentForeground);
					e.Handled = true;
				}
				else
				{
					e.Paint(e.ClipBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground |
						DataGridViewPaintParts.ErrorIcon | DataGridViewPaintParts.Focus);
				}
			}
			else
			{
				e.Paint(e.ClipBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground |
					DataGridViewPaintParts.ErrorIcon | DataGridViewPaintParts.Focus);
			}
		}

		#endregion

		#region toolbar/form commands

		/// <summary>
		/// With KeyPreview on, every key press on the form reaches this handler first and is passed
		/// to the simulator panel while simulating.
		/// </summary>
		private void FrmMonitorKeyDown(object sender, KeyEventArgs e)
		{
			if(_simulatorEnabled)
				SimulatorControl.KeyboardKeyDown(e);
		}

		#endregion

		#region context menu commands

		/// <summary>
		/// Records the row and data item type under a right-click so the menu can be built when it
		/// opens. Any other button, or a click on a header, leaves the recorded values cleared.
		/// Moving the current cell to the clicked cell matters because the menu commands act on
		/// FocusRow, the current cell's row.
		/// </summary>
		private void DebugGridCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			// record cell values associated with right-click
			_gridContextRow = null;
			_gridContextDiType = DITypes.Null;
			if (e.Button != MouseButtons.Right) return;
			if (e.ColumnIndex < 0 || e.RowIndex < 0) return;
			DataGridView targetGrid = (DataGridView)sender;
			targetGrid.CurrentCell = targetGrid[e.ColumnIndex, e.RowIndex];
			_gridContextRow = (DataRowView)targetGrid.Rows[e.RowIndex].DataBoundItem;
			// Column 3 of a debug row holds the DITypes value stored there by AddDebugRow.
			_gridContextDiType = (DITypes)_gridContextRow[3];
			// check for system flag
			if (IsSystemFlag(_gridContextRow))
			{
				// System flags get no menu, and IsSystemFlag has already shown its warning box for
				// this mouse press.
				_gridContextRow = null;
				_gridContextDiType = DITypes.Null;
			}
		}

		/// <summary>
		/// Rebuilds the menu each time it opens. Because LoadGridContextMenu clears the recorded
		/// type, opening the menu again without a new right-click gives an empty menu, which is
		/// cancelled.
		/// </summary>
		private void GridContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			LoadGridContextMenu();
			// No menu when the type offers no commands.
			e.Cancel = _gridContextMenu.Items.Count == 0;
		}

		/// <summary>
		/// Fills the menu according to the recorded type. Bit items and outputs get set and force
		/// commands, inputs get force commands only, analog outputs and reals get value commands,
		/// and timers and counters get accumulator and preset commands. The remaining listed types,
		/// and any type not listed, add nothing.
		/// </summary>
		private void LoadGridContextMenu()
		{
			// respond to a context menu item request
			_gridContextMenu.Items.Clear();

			switch (_gridContextDiType)
			{
				case DITypes.DIFlag:
				case DITypes.DIOUTPUT:
					// Set
					_gridContextMenu.Items.Add(Nano_Resources.Debug_TurnOn, null, TurnOnClick);
					_gridContextMenu.Items.Add(Nano_Resources.Debug_TurnOff, null, TurnOffClick);
					_gridContextMenu.Items.Add("-");
					// Force
					_gridContextMenu.Items.Add(Nano_Resources.Debug_ForceOn, null, ForceOnClick);
					_gridContextMenu.Items.Add(Nano_Resources.Debug_ForceOff, null, ForceOffClick);
					_gridContextMenu.Items.Add(Nano_Resources.Debug_UnForce, null, UnForceClick);
					break;

				case DITypes.DIINPUT:
					// Force
					_gridContextMenu.Items.Add(Nano_Resources.Debug_ForceOn, null, ForceOnClick);
					_gridContextMenu.Items.Add(Nano_Resources.Debug_ForceOff, null, ForceOffClick);
					_gridContextMenu.Items.Add(Nano_Resources.Debug_UnForce, null, UnForceClick);
					break;				
				case DITypes.DIAOUT:
				case DITypes.DAReal:
					// Value
					_gridContextMenu.Items.Add(Nano_Resources.Debug_SetValue, null, SetValueClick);
					_gridContextMenu.Items.Add(Nano_Resources.Debug_ZeroValue, null, ZeroValueClick);
					break;

				case DITypes.DITMRCNTR:
				case DITypes.DIHSC:
					// TimerCounter Accumulator
					_gridContextMenu.Items.Add(Nano_Resources.Debug_SetAccumulator, null, SetAccumulatorClick);
					_gridContextMenu.Items.Add(Nano_Resources.Debug_ZeroAccumulator, null, ZeroAccumulatorClick);
					_gridContextMenu.Items.Add("-");
					// TimerCounter Preset
					_gridContextMenu.Items.Add(Nano_Resources.Debug_SetPreset, null, SetPresetClick);
					_gridContextMenu.Items.Add(Nano_Resources.Debug_ZeroPreset, null, ZeroPresetClick);
					break;
				case DITypes.DICOMM:
					break;
				case DITypes.DIFKEY:
					break;
				case DITypes.DIAIN:
					break;
				case DITypes.DIRMU:
					break;
			}
			_gridContextRow = null;
			_gridContextDiType = DITypes.Null;
		}

		/// <summary>
		/// Looks up the data item by the logical ID in column 0 and tests its attributes. When the
		/// item is a system flag it shows a warning box as a side effect.
		/// </summary>
		private bool IsSystemFlag(DataRowView row)
		{
			uint attributes = _project.GetDataItem((string)row[0]).Attributes;
			if (App.IsSystemFlag(attributes))
			{
				MessageBox.Show(Nano_Resources.DebugInfo_InvalidSystemOperation, Nano_Resources.MsgBox_ControllerMonitor2,MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return true;
			}
			return false;
		}

		// Set DI Value 
		private void TurnOnClick(object sender, EventArgs e)
		{
			// turn on discrete, trigger, io external, read command, write command, discrete in, discrete out
			_diStatus[0].Type = (DITypes)FocusRow[3];
			// The logical index comes from the logical ID text in column 0. SetBitDataItems sends
			// the single status entry, and any failure ends the debug session through the host.
			_diStatus[0].Index = DataItem.GetLogicalIndex((string)FocusRow[0]);
			_diStatus[0].Value = Nano_Resources.DataItem_BitText_ON;
			if (!_project.ControllerCom.SetBitDataItems(_diStatus))
			{
				_host.StopDebugging(true);
			}
		}

		private void TurnOffClick(object sender, EventArgs e)
		{
			// turn off bit: discrete, trigger, io external, read command, write command, discrete in, discrete out
			_diStatus[0].Type = (DITypes)FocusRow[3];
			_diStatus[0].Index = DataItem.GetLogicalIndex((string)FocusRow[0]);
			_diStatus[0].Value = Nano_Resources.DataItem_BitText_OFF;
			if (!_project.ControllerCom.SetBitDataItems(_diStatus))
			{
				_host.StopDebugging(true);
			}
		}

		private void ForceOnClick(object sender, EventArgs e)
		{
			// force on bit: discrete, trigger, io external, read command, write command, discrete in, discrete out
			_diStatus[0].Type = (DITypes)FocusRow[3];
			// After a successful force, UpdateForces re-reads the controller's force list and
			// re-marks the forced cells in the current grid.
			_diStatus[0].Index = DataItem.GetLogicalIndex((string)FocusRow[0]);
			_diStatus[0].Forced = true;
			_diStatus[0].Value = Nano_Resources.DataItem_BitText_ON;
			if (!_project.ControllerCom.ForceDataItems(_diStatus))
			{
				_host.StopDebugging(true);
			}
			else
			{
				UpdateForces();
			}
		}

		private void ForceOffClick(object sender, EventArgs e)
		{
			// force off bit/system flags: discrete, trigger, io external, read command, write command, discrete in, discrete out, internal flag, system flag
			_diStatus[0].Type = (DITypes)FocusRow[3];
			_diStatus[0].Index = DataItem.GetLogicalIndex((string)FocusRow[0]);
			_diStatus[0].Forced = true;
			_diStatus[0].Value = Nano_Resources.DataItem_BitText_OFF;

			if (!_project.ControllerCom.ForceDataItems(_diStatus))
			{
				_host.StopDebugging(true);
			}
			else
			{
				UpdateForces();
			}
		}

		private void UnForceClick(object sender, EventArgs e)
		{
			// force off bit/system flags: discrete, trigger, io external, read command, write command, discrete in, discrete out, internal flag, system flag
			_diStatus[0].Type = (DITypes) FocusRow[3];
			_diStatus[0].Index = DataItem.GetLogicalIndex((string) FocusRow[0]);
			// Un-forcing sends Forced false with an empty value; the force refresh that follows
			// drops the row's red marking.
			_diStatus[0].Forced = false;
			_diStatus[0].Value = string.Empty;

			if (!_project.ControllerCom.ForceDataItems(_diStatus))
			{
				_host.StopDebugging(true);
			}
			else
			{
				UpdateForces();
			}	
		}

		#region cross reference jump command
		/// <summary>
		/// Opens the cross referemce for a given data item instance 
		/// </summary>
		private void XrefClick(object sender, EventArgs e)
		{
			// Opens the cross reference for the logical ID in the first cell of the focused grid's
			// current row.
			DataGridView targetGrid = FocusGrid;
			_host.ProjectInformationOpenForXref(Convert.ToString(targetGrid.Rows[targetGrid.CurrentCell.RowIndex].Cells[0].Value));
		}
		#endregion

		// Set Value
		private void SetValueClick(object sender, EventArgs e)
		{
			// Set value of data item: Data Analog Alarm, Data Analog Integer, Data Analog Real, Data Analog String, Data Analog Time, 
			//                         Time Counter Accumulator displayed as Time or Counter, Time Counter Preset displayed as Time or Counter
			DataGridView targetGrid = FocusGrid;
			// The dialog is seeded with the row's type, its subtype from column 5 and its current
			// Value field, then shown modally over the host. If the result is not OK, nothing is
			// sent.
			DataRowView targetRow = (DataRowView)targetGrid.Rows[targetGrid.CurrentCell.RowIndex].DataBoundItem;
			// find current value of data item
			using (DlgEnterDebugValue dlg = new DlgEnterDebugValue())
			{
				dlg.Setup(_host, _project, (DITypes)targetRow[3], (DISubTypes)targetRow[5], Convert.ToString(targetRow["Value"]), true);
				dlg.ShowDialog(_host); // modal
				if (dlg.Result != DialogResult.OK)
					return;
				_diStatus[0].Type = (DITypes)targetRow[3];
				_diStatus[0].Index = DataItem.GetLogicalIndex((string)targetRow[0]);
				_diStatus[0].Value = dlg.Value;
				if (!_project.ControllerCom.SetValueDataItems(_diStatus))
				{
					_host.StopDebugging(true);
				}
			}
		}

		private void ZeroValueClick(object sender, EventArgs e)
		{
			// Set value of data item to zero/default: Data Analog Alarm, Data Analog Integer, Data Analog Real, Data Analog String, Data Analog Time, 
			//                              Time Counter Accumulator displayed as Time or Counter, Time Counter Preset displayed as Time or Counter
			DataGridView targetGrid = FocusGrid;
			DataRowView targetRow = (DataRowView)targetGrid.Rows[targetGrid.CurrentCell.RowIndex].DataBoundItem;
			// The reset text defaults to "0". Accumulator date subtypes get a fixed default date
			// string, the two time subtypes get "00:00:00", and reals get "0.000".
			string sValue = "0";
			// modify selected column based on subtype
			switch ((DISubTypes)targetRow[5])
			{
				case DISubTypes.da_accumulatorDate:
					sValue = "1/1/2000";
					break;
				case DISubTypes.da_accumulatorTime:
					sValue = "00:00:00";
					break;
				case DISubTypes.da_realTime:
					sValue = "00:00:00";
					break;
				case DISubTypes.da_real:
					sValue = "0.000";
					break;
			}

			_diStatus[0].Type = (DITypes)targetRow[3];
			_diStatus[0].Index = DataItem.GetLogicalIndex((string)targetRow[0]);
			_diStatus[0].Value = sValue;
			if (!_project.ControllerCom.SetValueDataItems(_diStatus))
			{
				_host.StopDebugging(true);
			}
		}

		/// <summary>
		/// The four timer and counter commands share SetTimerCounter and ZeroTimerCounter, passing
		/// the field to change, accumulator or preset.
		/// </summary>
		private void SetAccumulatorClick(object sender, EventArgs e)
		{
			SetTimerCounter(TCFields.Accumulator);
		}

		private void SetPresetClick(object sender, EventArgs e)
		{
			SetTimerCounter(TCFields.Preset);
		}

		private void ZeroAccumulatorClick(object sender, EventArgs e)
		{
			ZeroTimerCounter(TCFields.Accumulator);
		}

		private void ZeroPresetClick(object sender, EventArgs e)
		{
			ZeroTimerCounter(TCFields.Preset);
		}

		/// <summary>
		/// Works like SetValueClick but also stores the chosen field in TCField before sending. The
		/// dialog is seeded with the row's Value field whichever field is chosen.
		/// </summary>
		private void SetTimerCounter(TCFields field)
		{
			// Set value of data item: Time Counter Accumulator displayed as Time or Counter, Time Counter Preset displayed as Time or Counter
			DataGridView targetGrid = FocusGrid;
			DataRowView targetRow = (DataRowView)targetGrid.Rows[targetGrid.CurrentCell.RowIndex].DataBoundItem;
			// find current value of data item

			using (DlgEnterDebugValue dlg = new DlgEnterDebugValue())
			{
				dlg.Setup(_host, _project, (DITypes)targetRow[3], (DISubTypes)targetRow[5], Convert.ToString(targetRow["Value"]), true);
				dlg.ShowDialog(_host); // modal
				if (dlg.Result == DialogResult.OK)
				{
					_diStatus[0].Type = (DITypes)targetRow[3];
					_diStatus[0].TCField = field;
					_diStatus[0].Index = DataItem.GetLogicalIndex((string)targetRow[0]);
					_diStatus[0].Value = dlg.Value;
					if (!_project.ControllerCom.SetValueDataItems(_diStatus))
					{
						_host.StopDebugging(true);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Uses the same zero texts per subtype as ZeroValueClick, sent with the chosen TCField.
		/// </summary>
		private void ZeroTimerCounter(TCFields field)
		{
			// Set value of data item to zero/default: Time Counter Accumulator displayed as Time or Counter, Time Counter Preset displayed as Time or Counter
			DataGridView targetGrid = FocusGrid;
			DataRowView targetRow = (DataRowView)targetGrid.Rows[targetGrid.CurrentCell.RowIndex].DataBoundItem;
			string sValue = "0";
			// modify selected column based on subtype
			switch ((DISubTypes)targetRow[5])
			{
				case DISubTypes.da_accumulatorDate:
					sValue = "1/1/2000";
					break;
				case DISubTypes.da_accumulatorTime:
					sValue = "00:00:00";
					break;
				case DISubTypes.da_realTime:
					sValue = "00:00:00";
					break;
				case DISubTypes.da_real:
					sValue = "0.000";
					break;
			}

			_diStatus[0].Type = (DITypes)targetRow[3];
			_diStatus[0].TCField = field;
			_diStatus[0].Index = DataItem.GetLogicalIndex((string)targetRow[0]);
			_diStatus[0].Value = sValue;
			if (!_project.ControllerCom.SetValueDataItems(_diStatus))
			{
				_host.StopDebugging(true);
			}
		}
		
		/// <summary>
		/// Handles clicks on the link column. Header clicks (row -1) are ignored, and the column is
		/// matched by its Name against the resource string set in SetupGridViews.
		/// </summary>
		private void DebugGridCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex == -1) return; // not a data row

			// casting the sender object
			if (((DataGridView)sender).Columns[e.ColumnIndex].Name == Nano_Resources.DataItemEditor_CrossReference_Button)
			{
				DataGridViewRow row = ((DataGridView) sender).Rows[e.RowIndex];
				// open the cross reference for the data item
				_host.ProjectInformationOpenForXref(Convert.ToString(row.Cells[0].Value));
			}
		}

		#endregion

		#region grid events

		/// <summary>
		/// Suppresses grid data errors instead of throwing. The warning appears only when Context
		/// equals exactly the combination of the parsing, commit and current-cell-change flags; any
		/// other combination is dropped silently.
		/// </summary>
		private static void DebugGridDataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			e.Cancel = true;
			e.ThrowException = false;
			// if data error on value column, data is corrupt
			if (e.Context == (DataGridViewDataErrorContexts.Parsing | DataGridViewDataErrorContexts.Commit | DataGridViewDataErrorContexts.CurrentCellChange))
			{
				MessageBox.Show("Unable to convert entry value into the appropriate type for the data item.  This could be caused by a corrupted project file.", Nano_Resources.MsgBox_ControllerMonitor2, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// True from the first scroll event until EndScroll arrives.
		/// </summary>
		private void DebugGridScrollBarScroll(object sender, ScrollEventArgs e)
		{
			IsScrolling = !(e.Type == ScrollEventType.EndScroll);
		}

		#endregion

		#region monitor data variables and commands

		/// <summary>
		/// Reads and writes go through _syncObject, so the flag can be read from another thread.
		/// </summary>
		public bool IsScrolling
		{
			get
			{
				lock (_syncObject)
				{
					return _isScrolling;
				}
			}
			set
			{
				lock (_syncObject)
				{
					_isScrolling = value;
				}
			}
		}

		/// <summary>
		/// Queues a grid switch for the next timer tick; a later call made before that tick
		/// replaces the earlier request.
		/// </summary>
		internal void SwitchGrid(GridSwitchs newGrid)
		{
			Interlocked.Exchange(ref _switchGrid, (int)newGrid);
		}
		
		/// <summary>
		/// Runs on every tab change, including those made in code by the Refresh methods and
		/// AutoQueryStart. It tells the controller which table's items to poll, using the tab index
		/// as the table index, then re-marks forced cells; a failed select stops debugging.
		/// </summary>
		private void MainTabSelectedIndexChanged(object sender, EventArgs e)
		{
			switch ((DebugWindowTabs) tabControlMain.SelectedIndex)
			{
				case DebugWindowTabs.FlowChart:

					FlowChart flowchart = null;
					if (_host.CurrentEasyTracFlowchartSession != null)
						flowchart = _host.CurrentEasyTracFlowchartSession.FlowChart;

					// RefreshFlowChartGrid returns early when this chart is already listed, so
					// re-entering here from its own tab change does not rebuild the table.
					RefreshFlowChartGrid(flowchart);
					if (!_project.ControllerCom.SelectActiveDataItems(_project.DebugDS.Tables[tabControlMain.SelectedIndex]))
					{
						_host.StopDebugging(true);
					}
					else
					{
						UpdateForces(); // refresh force status
					}
					break;
				case DebugWindowTabs.Block:
					if (!_project.ControllerCom.SelectActiveDataItems(_project.DebugDS.Tables[tabControlMain.SelectedIndex]))
					{
						_host.StopDebugging(true);
					}
					else
					{
						UpdateForces(); // refresh force status
					}
					break;
				case DebugWindowTabs.Forces:
					// The forces tab is not passed to SelectActiveDataItems. GetForces rebuilds
					// table 2 when the list has changed, and the binding source is then reset so
					// the grid follows it.
					GetForces();
					if (_bs[2].DataSource == null)
						_bs[2].DataSource = _project.DebugDS.Tables[2].DefaultView;
					else
						_bs[2].ResetBindings(false);
					UpdateForces(); // refresh force status
					break;
				case DebugWindowTabs.SystemFlags:
					if (!_project.ControllerCom.SelectActiveDataItems(_project.DebugDS.Tables[tabControlMain.SelectedIndex]))
					{
						_host.StopDebugging(true);
					}
					else
					{
						UpdateForces(); // refresh force status
					}
					break;
				case DebugWindowTabs.SystemRegisters:
					if (!_project.ControllerCom.SelectActiveDataItems(_project.DebugDS.Tables[tabControlMain.SelectedIndex]))
					{
						_host.StopDebugging(true);
					}
					else
					{
						UpdateForces(); // refresh force status
					}
					break;
			}
			// The title is rebuilt for whichever tab is now shown.
			SetTitle();
		}
	
		/// <summary>
		/// Starts polling unless the update period is 0. Clearing the active chart and block makes
		/// the next refresh rebuild its grid. With no active editing sessions the system flags tab
		/// (3) is shown, otherwise the chart tab (0), and the matching switch is queued for the
		/// first tick. It does not reset _autoQuerySync, so tick bodies run only while that value
		/// is Idle.
		/// </summary>
		public void AutoQueryStart()
		{
			App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmDebugInfo.AutoQuery_Start");
			if (_project.ControllerCom.DataItemUpdatePeriod == 0) return; // exit if not using a timer
			_activeFlowchart = null;
			_activeBlock = null;
			if ((_host.EasyTracSessionManager == null) || 
				(_host.EasyTracSessionManager.ActiveSessions.Count == 0))			
			{
				_switchGrid = (int)GridSwitchs.SwitchToSystemFlags;
                tabControlMain.SelectedIndex = 3;
			}
			else
			{
				_switchGrid = (int)GridSwitchs.SwitchToFlowchart;
				tabControlMain.SelectedIndex = 0;
			}

			_autoQueryTimer.Enabled = true;
		}

		/// <summary>
		/// Disables the timer. Unless the sync value is already ShutDown, it then spins until it
		/// can move the value from Idle to ShutDown, sleeping 10 ms between tries so a tick in
		/// progress can finish. Tick bodies are then skipped, and any queued grid switch is
		/// dropped.
		/// </summary>
		public void AutoQueryStop(string whoCalled)
		{
			App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmDebugInfo.AutoQuery_Stop from " + whoCalled);
			_autoQueryTimer.Enabled = false;
			if (_autoQuerySync != SyncValueShutDown)
			{
                // check for in-process autoquery
                while (Interlocked.CompareExchange(ref _autoQuerySync, SyncValueShutDown, SyncValueIdle) != SyncValueIdle)
				{
					App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmDebugInfo.AutoQuery_Stop Waiting for timer tick to complete .............");
					Thread.Sleep(10); // allow timer tick to finish
				}
			}
		    _switchGrid = (int)GridSwitchs.None;
		}

		/// <summary>
		/// One polling pass. It reads the controller status; a failure asks the host to stop
		/// debugging, but the pass goes on. It leaves if monitor mode has ended, then runs only if
		/// it can move the sync value from Idle to Busy. Inside, it applies any queued grid switch,
		/// checks the connection, queries the shown tab's table and refreshes forces and the title.
		/// </summary>
		void AutoQueryTimerTick(object sender, ElapsedEventArgs e)
		{
			App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmDebugInfo.AutoQuery_TimerTick");
			if(!_project.ControllerCom.QueryStatus())
			{
				_host.StopDebugging(true);
			}

			// exit if stopping debugging
			if (!App.MonitorMode)
				return;

            // get sync object, only enabled if idle
            int priorValue = Interlocked.CompareExchange(ref _autoQuerySync, SyncValueBusy, SyncValueIdle);
            // everything OK, ready to query
            if (priorValue == SyncValueIdle)
            {
                FlowChart flowchart = null;
                if (_host.CurrentEasyTracFlowchartSession != null)
                    flowchart = _host.CurrentEasyTracFlowchartSession.FlowChart;

                // Exchanging None into _switchGrid takes the pending request and clears it in one
                // step, so a switch queued by SwitchGrid is handled exactly once.
                int localGridState = (int)GridSwitchs.None;
                // check for grid switches (when finished, localGridState contains the prior value so it's freed up)
                localGridState = Interlocked.Exchange(ref _switchGrid, localGridState);
                switch ((GridSwitchs)localGridState)
                {
                    case GridSwitchs.SwitchToFlowchart:
                        if (tabControlMain.SelectedIndex == 0)
                            RefreshFlowChartGrid(flowchart);
                        break;

                    // A block request with no current block while the chart tab is shown only
                    // refreshes the chart. Otherwise RefreshBlockGrid runs, and a null block there
                    // sends the view back to the chart tab.
                    case GridSwitchs.SwitchToBlock:
                        if (_host.CurrentEasyTracBlock == null && tabControlMain.SelectedIndex == 0)
                        {
                            RefreshFlowChartGrid(flowchart);
                        }
                        else
                        {
                            RefreshBlockGrid(_host.CurrentEasyTracBlock);
                        }
                        break;

                    case GridSwitchs.SwitchToForces:
                        RefreshForcesGrid();
                        break;

                    case GridSwitchs.SwitchToSystemFlags:
                        RefreshSystemFlagGrid();
                        break;

                    case GridSwitchs.SwitchToSystemRegisters:
                        RefreshSystemRegisterGrid();
                        break;
                }

                // no longer connected
                if (_project.ControllerCom.Connected == false)
                {
                    App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "   Calling AutoQueryStop from TimerTick because not connected");
                    // The sync value is released before calling AutoQueryStop, because this pass
                    // still holds it as Busy and AutoQueryStop would otherwise wait on itself.
                    _autoQuerySync = SyncValueIdle;
                    AutoQueryStop("TimerTick 1");
                    return;
                }

                // Values are queried for the table whose index matches the selected tab; the grid
                // shows them through its binding source.
                if (!_project.ControllerCom.QueryActiveDataItems(_project.DebugDS.Tables[tabControlMain.SelectedIndex]))
                {
                    App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "   Calling AutoQueryStop from TimerTick because QueryActiveItems failed");
                    _autoQuerySync = SyncValueIdle;
                    AutoQueryStop("TimerTick 2");
                    _host.StopDebugging(true);
                    return;
                }

                // get forces
                if (!UpdateForces())
                    return;

                // update title
                SetTitle();

                // The timer is re-armed only here, so a pass that returns early above leaves the
                // timer off and polling stops.
                _autoQueryTimer.Enabled = true;
                _autoQuerySync = SyncValueIdle; // provide sync value only after leaving event so grid updates are complete
            }

			App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "  FrmDebugInfo.AutoQuery_TimerTick Done");
		}

		private void EndOfScan_EventHandler()
		{
		}

		private void EndOfScan()
		{
		}

		/// <summary>
		/// Maps the selected tab to its grid; returns null for an index outside the five tabs.
		/// </summary>
		private DataGridView FocusGrid
		{
			get
			{
				switch ((DebugWindowTabs)tabControlMain.SelectedIndex)
				{
					case DebugWindowTabs.FlowChart:
						return dgvFlowchart;
					case DebugWindowTabs.Block:
						return dgvBlock;
					case DebugWindowTabs.Forces:
						return dgvForces;
					case DebugWindowTabs.SystemFlags:
						return dgvSystemFlags;
					case DebugWindowTabs.SystemRegisters:
						return dgvSystemRegisters;
				}
				return null;
			}
		}

		/// <summary>
		/// The data row behind the focused grid's current cell. It needs a current cell, which a
		/// right-click sets in DebugGridCellMouseDown.
		/// </summary>
		private DataRowView FocusRow
		{
			get
			{
				DataGridView gdView = FocusGrid;
				return (DataRowView)gdView.Rows[gdView.CurrentCell.RowIndex].DataBoundItem;
			}
		}

		/// <summary>
		/// Queries the controller's force list and rebuilds the forces table only when the list has
		/// changed. Two lists count as equal when they have the same count and, position by
		/// position, the same type and index. A change in a forced value alone therefore does not
		/// rebuild the table. A failed query stops debugging and returns false.
		/// </summary>
		private bool GetForces()
		{
			// query forces

			if (!_project.ControllerCom.QueryForces())
			{
				_host.StopDebugging(true);
				return false;
			}

			bool forcesListDifferent = true;
			if (_lastForceList.Count == _project.ControllerCom.ForceList.Count)
			{
				// same count, now see if they're different
				forcesListDifferent = false; // assume the same
				for (int index=0; index < _lastForceList.Count; index++)
				{
					// compare each force item to determing if the list has changed
					forcesListDifferent = (_lastForceList[index].Type != _project.ControllerCom.ForceList[index].Type ||
						!(_lastForceList[index].Index == _project.ControllerCom.ForceList[index].Index));
					if (forcesListDifferent)
					{
						break; // found a difference
					}
				}
			}

			// exit if no updates needed
			if (!forcesListDifferent)
				return true;

			// force list different, update grid

			// update last force list
			_lastForceList.Clear();
			// The new entries are kept so that the next call compares against them.
			_lastForceList.AddRange(_project.ControllerCom.ForceList);

			DataTable forceTable = _project.DebugDS.Tables[2];
			forceTable.Clear();
			foreach (var forceItem in _project.ControllerCom.ForceList)
			{
				// Each force is mapped back to its project data item by type and index and added
				// as a normal debug row. Its value column (6) is then overwritten with the value
				// the controller reported.
				DataItem di = _project.GetDataItem(forceItem.Type, forceItem.Index);
				AddDebugRow(di.ID, DebugWindowTabs.Forces);
				forceTable.Rows[forceTable.Rows.Count - 1][6] = forceItem.Value; // use the queried value rather than the data item value
			}
			
			// sort force table list
			forceTable.DefaultView.Sort = "Logical_ID";

			// highlight all rows in the force list in forcedStyle
			for (int iRow = 0; iRow < dgvForces.Rows.Count; iRow++)
			{
				// Every row of the forces grid is marked forced, using the grid's current rows,
				// which follow the rebuilt table through the binding source.
				dgvForces.Rows[iRow].Cells[4].Style = _forcedCellStyle;
			}

			return true;
		}

		/// <summary>
		/// Re-marks forced value cells in the selected tab's grid. Every value cell is first reset
		/// to the grid's default style, then GetForces refreshes table 2, then each row whose
		/// logical ID (column 0) matches a force row gets _forcedCellStyle. The work grows with
		/// rows times forces. Returns false only if the force query failed.
		/// </summary>
		private bool UpdateForces()
		{
			DataGridView gridView = null;

			// get current grid
			switch (tabControlMain.SelectedIndex)
			{
				case 0:
					gridView = dgvFlowchart;
					break;
				case 1:
					gridView = dgvBlock;
					break;
				case 2:
					gridView = dgvForces;
					break;
				case 3:
					gridView = dgvSystemFlags;
					break;
				case 4:
					gridView = dgvSystemRegisters;
					break;
			}

			// reset all rows in the current grid to the default style
			for (int iRow = 0; iRow < gridView.Rows.Count; iRow++)
			{
				gridView.Rows[iRow].Cells[4].Style = gridView.DefaultCellStyle;
			}


			// now retrieve the forces in the list

			if (!GetForces())
			{
				return false;
			}

			// With no forces, the reset above is the whole job.
			if (_project.DebugDS.Tables[2].Rows.Count == 0)
			{
				return true; // no forces in list
			}

			// highlight all rows in the current grid with forces

			for (int iRow = 0; iRow < gridView.Rows.Count; iRow++)
			{
				// get current data item
				DataRowView dataRow = (DataRowView) gridView.Rows[iRow].DataBoundItem;

				// is it in the force list? if so set the style to forced

				foreach (DataRow forceRow in _project.DebugDS.Tables[2].Rows)
				{
					if ((string) forceRow[0] == (string) dataRow[0])
					{
						gridView.Rows[iRow].Cells[4].Style = _forcedCellStyle;
						break;
					}
				}
			}
			return true;
		}

		#endregion
	
		#region refresh commands

		/// <summary>
		/// Builds the window title from the controller status and the shown tab. Example: ScanTime
		/// 25 gives 2.5. Password 0x5003 has a high byte of 80, so the voltage is 80 × 0.0591 =
		/// 4.728, and its low byte gives password level 3.
		/// </summary>
		private void SetTitle()
		{
			string baseTitle = string.Empty;
			// scan time is in 0.1 ms increments
			float scanTime = _project.ControllerCom.Status.ScanTime / 10.0f;
			// battery voltage in 0.0591V increments
			float batteryVoltage = (_project.ControllerCom.Status.Password >> 8) * 0.0591f;
			// password is LSB
			int passwordLevel = _project.ControllerCom.Status.Password & 0x00ff;
            // set title
            baseTitle = string.Format(Nano_Resources.DebugInfo_Title_FP, scanTime, batteryVoltage, passwordLevel);

            //base title + battery voltage + password level for all grids + localized objects
			switch ((DebugWindowTabs)tabControlMain.SelectedIndex)
			{
				case DebugWindowTabs.FlowChart:
					if (_activeFlowchart != null)
						Text = string.Format(Nano_Resources.DebugInfo_Title_FlowchartGrid, baseTitle, _activeFlowchart.Name);
					else
						Text = baseTitle;
					break;

				// The block tab title names the chart, and the block too when one is active;
				// without an active chart only the base title is shown.
				case DebugWindowTabs.Block:
					if (_activeFlowchart == null)
					{
						Text = baseTitle;
						return;
					}

					if (_activeBlock == null)
					{
						Text = string.Format(Nano_Resources.DebugInfo_Title_BlockGrid_NoBlock, baseTitle, _activeFlowchart.Name);
						return;
					}

					switch (_activeFlowchart.Type)
					{
						// In ladder logic, a missing block or a rung end is titled as no element.
						// Two-destination blocks are titled as contacts and all other blocks as
						// coils.
						case ChartTypes.LadderLogic:
							if ((_activeBlock == null) || (_activeBlock.Type == BlockTypes.RungEnd))
								Text = string.Format(Nano_Resources.DebugInfo_Title_BlockGrid_NoElement, baseTitle, _activeFlowchart.Name);
							else if (_activeBlock is TwoDestinationBlock)
								Text = string.Format(Nano_Resources.DebugInfo_Title_BlockGrid_Contact, baseTitle, _activeFlowchart.Name, _activeBlock.Address.ToDisplayString());
							else
								Text = string.Format(Nano_Resources.DebugInfo_Title_BlockGrid_Coil, baseTitle, _activeFlowchart.Name, _activeBlock.Address.ToDisplayString());
							break;
						default:
							// chart types ordered after ladder logic leave the title unchanged
							if (_activeFlowchart.Type > ChartTypes.LadderLogic)
								break;
							// The remaining chart types use the block's localized type name and
							// its address.
							if (_activeBlock == null)
								Text = string.Format(Nano_Resources.DebugInfo_Title_BlockGrid_NoBlock, baseTitle, _activeFlowchart.Name);
							else
								Text = string.Format(Nano_Resources.DebugInfo_Title_BlockGrid, baseTitle, _activeFlowchart.Name, App.BlockNames[_activeBlock.Type],
														_activeBlock.Address.ToDisplayString());
							break;
					}
					break;

				case DebugWindowTabs.Forces:
					Text = string.Format(Nano_Resources.DebugInfo_Title_ForcesGrid, baseTitle);
					break;

				case DebugWindowTabs.SystemFlags:
					Text = string.Format(Nano_Resources.DebugInfo_Title_SystemFlagGrid, baseTitle);
					break;

				case DebugWindowTabs.SystemRegisters:
					Text = string.Format(Nano_Resources.DebugInfo_Title_SystemRegisterGrid, baseTitle);
					break;
			}
		}

		/// <summary>
		/// Displays a flowchart in the Debug Screen. If the passed flowchart is null, no grid is shown.
		/// </summary>
		/// <param name="flowchart"></param>
		public void RefreshFlowChartGrid(FlowChart flowchart)
		{

			// exit if flowchart already set
			if (_activeFlowchart == flowchart)
				return;

			// Storing the chart first makes re-entrant calls, such as the one from the tab change
			// raised below, return early.
			_activeFlowchart = flowchart;

			// now handle flowchart
			if (_activeFlowchart == null)
			{
				_flowChartID = -1;
			}
			else
			{
				// set tab labels depending on what flowchart type is active
				switch (_activeFlowchart.Type)
				{
					// Tab captions follow the chart type; only ladder logic also changes the block
					// tab's caption.
					case ChartTypes.Flowchart:
						tabFlowchart.Text = Nano_Resources.Monitor_ChartTab_FCE;
						tabBlock.Text = Nano_Resources.Monitor_BlockTab_FCE;
						break;
					case ChartTypes.LadderLogic:
						tabFlowchart.Text = Nano_Resources.Monitor_ChartTab_LDE;
						tabBlock.Text = Nano_Resources.Monitor_BlockTab_LDE;
						break;
					case ChartTypes.ActionObject:
						tabFlowchart.Text = Nano_Resources.Monitor_ChartTab_ActionObj;
						tabBlock.Text = Nano_Resources.Monitor_BlockTab_FCE;
						break;
					case ChartTypes.TestObject:
						tabFlowchart.Text = Nano_Resources.Monitor_ChartTab_TestObj;
						tabBlock.Text = Nano_Resources.Monitor_BlockTab_FCE;
						break;
					case ChartTypes.TaskChart:
						tabFlowchart.Text = Nano_Resources.Monitor_ChartTab_TaskChart;
						tabBlock.Text = Nano_Resources.Monitor_BlockTab_FCE;
						break;
				}
				_flowChartID = _activeFlowchart.DAL_ID;
			}
			
			// clear the data item datatable
			_project.DebugDS.Tables[0].Clear();


			// find all data items currently referenced by the debuging flow chart
			XRefDS.DataItemXrefRow[] dataItemList = (XRefDS.DataItemXrefRow[])((DataTable)_project.XRef.DataItemDT).Select(string.Format("Chart_ID={0}",_flowChartID),"");
			// Each cross-reference row for the chart names a data item. Buttons and items already
			// listed are skipped, so an item used many times in the chart appears once. Both
			// lookups use Rows.Find, so each table needs a primary key, on the data item ID and on
			// Logical_ID respectively.
			for (int i=0; i < dataItemList.Length; i++)
			{
				object keyObject = dataItemList[i].DataItem_ID;

				// check to see if data item is button data item, which we skip
				DataRow sourceDataRow = _project.DataItemDT.Rows.Find(keyObject);
				if (sourceDataRow != null)
				{
					// see if this DI is a button, skip if so
					if (Convert.ToInt32(sourceDataRow["DataType_ID"]) == (int)DITypes.Button)
						continue;

					// see if it's already in the list, if so skip
					DataRow existingDataRow = _project.DebugDS.Tables[0].Rows.Find(sourceDataRow["Logical_ID"]);
					if (existingDataRow != null)
						continue;

					AddDebugRow(keyObject, DebugWindowTabs.FlowChart);
				}
			}
			
			// sort flowchart list
			_project.DebugDS.Tables[0].DefaultView.Sort = "Logical_ID";

			// don't actually need to update flowchart grid just sort order
			if (_bs[(int)DebugWindowTabs.FlowChart].DataSource == null)
				_bs[(int)DebugWindowTabs.FlowChart].DataSource = _project.DebugDS.Tables[0].DefaultView;

			else
				_bs[(int)DebugWindowTabs.FlowChart].ResetBindings(false);


			// Selecting tab 0 raises the tab change handler when the index actually changes. The
			// select and force refresh below also cover the case where tab 0 was already shown.
			tabControlMain.SelectedIndex = 0;
			if (!_project.ControllerCom.SelectActiveDataItems(_project.DebugDS.Tables[0]))
			{
				_host.StopDebugging(true);
			}
			else
			{
				UpdateForces(); // refresh force statusa			
			}
			
			SetTitle();
		}

		/// <summary>
		/// Lists the data items used by a block in table 1 and shows the block tab; for an object
		/// expression block it lists the items of the chart behind the expression. A null block
		/// queues a switch back to the chart, shows tab 0 and returns, leaving table 1 as it was.
		/// </summary>
		public void RefreshBlockGrid(BlockBase block)
		{
			ExObjectExpression exObjExp = null;

			// exit if block already set
			if (_activeBlock == block)
				return;

			if (block == null) // exit and set block grid to nothing
			{
				_blockID = -1;
				// turn off block polling
				_switchGrid = (int)GridSwitchs.SwitchToFlowchart;
				tabControlMain.SelectedIndex = 0;
			}
			else
			{
				_blockID = block.DAL_ID;
				exObjExp = block.ExpressionObj as ExObjectExpression;				
			}

			_activeBlock = block;

			if ((_blockID == -1) && (tabControlMain.SelectedIndex == 0))
				return;

			_project.DebugDS.Tables[1].Clear();
			// An object expression block lists everything referenced by its object's chart; any
			// other block lists the rows carrying its own block ID.
			DataRow[] l = ((DataTable) _project.XRef.DataItemDT).Select(exObjExp != null ?
				string.Format("Chart_ID={0}", exObjExp.ObjectChart.DAL_ID) :
				string.Format("Block_ID={0}", _blockID));

			for (int i = 0; i <= l.GetUpperBound(0); i++)
			{
				object dataItemObject = l[i]["DataItem_ID"];
				DataRow o = _project.DataItemDT.Rows.Find(dataItemObject);
				if (o != null && Convert.ToInt32(o["DataType_ID"]) == (int)DITypes.Button)
				{
					continue;
				}

				bool exists = false;

				// Duplicates are found by comparing against the earlier cross-reference rows, so
				// an item the block references several times is added once; the cost is quadratic
				// in the row count.
				for (int j = 0; j < i && !exists; j++)
					if (l[i]["DataItem_ID"].Equals(l[j]["DataItem_ID"])) exists = true;

				if (exists)
					continue;

				AddDebugRow(l[i]["DataItem_ID"], DebugWindowTabs.Block);
			}

			// sort flowchart list
			_project.DebugDS.Tables[1].DefaultView.Sort = "Logical_ID";

			// don't actually need to update flowchart grid just sort order
			if (_bs[(int)DebugWindowTabs.Block].DataSource == null)
				_bs[(int)DebugWindowTabs.Block].DataSource = _project.DebugDS.Tables[1].DefaultView;

			else
				_bs[1].ResetBindings(false);
			
			// handle block
			tabControlMain.SelectedIndex = 1;
			// Selecting tab 1 above may already have run the tab change handler; this select and
			// force refresh cover the case where tab 1 was already shown.
			if (!_project.ControllerCom.SelectActiveDataItems(_project.DebugDS.Tables[1]))
			{
				_host.StopDebugging(true);
			}
			else
			{
				UpdateForces(); // refresh force status			
			}
			SetTitle();
		}

		/// <summary>
		/// Selects the Forces grid 
		/// </summary>
		public void RefreshForcesGrid()
		{
			// Only changes the tab; the tab change handler then reloads the force list.
			tabControlMain.SelectedIndex = 2;
			SetTitle();
		}

		/// <summary>
		/// Rebuilds table 3 from the flag items, starting at the project's first system flag index
		/// and running to the end of the flag view. It then shows tab 3 and points the controller
		/// at those items. Example: with FirstSystemFlagIndex 3 and a view of 10 flags, indexes 3
		/// to 9 become rows.
		/// </summary>
		public void RefreshSystemFlagGrid()
		{
			_project.DebugDS.Tables[3].Clear();	// Clear the system flag datatable

			// Foal global system flags
			DataView dataView = _project.DataItemView(DITypes.DIFlag);	
			for (int i = _project.FirstSystemFlagIndex; i < dataView.Count; i++)
				AddDebugRow(_project.GetDataItem(DITypes.DIFlag, i).ID, DebugWindowTabs.SystemFlags);

			// sort flag list
			_project.DebugDS.Tables[3].DefaultView.Sort = "Logical_ID";

			if (_bs[3].DataSource == null)
				_bs[3].DataSource = _project.DebugDS.Tables[3].DefaultView;
			else
				_bs[3].ResetBindings(false);

			tabControlMain.SelectedIndex = 3;
			if (!_project.ControllerCom.SelectActiveDataItems(_project.DebugDS.Tables[3]))
			{
				_host.StopDebugging(true);
			}
			else
			{
				UpdateForces(); // refresh force status			
			}
			
			SetTitle();
		}

		/// <summary>
		/// Works like RefreshSystemFlagGrid but over real data items from FirstSystemRegisterIndex,
		/// filling table 4 and showing tab 4.
		/// </summary>
		public void RefreshSystemRegisterGrid()
		{
			_project.DebugDS.Tables[4].Clear();	// Clear the system register datatable

			// Load global system registers
			DataView dataView = _project.DataItemView(DITypes.DAReal);
			for (int i = _project.FirstSystemRegisterIndex; i < dataView.Count; i++)
				AddDebugRow(_project.GetDataItem(DITypes.DAReal, i).ID, DebugWindowTabs.SystemRegisters);

			// sort register list
			_project.DebugDS.Tables[4].DefaultView.Sort = "Logical_ID";

			if (_bs[4].DataSource == null)
				_bs[4].DataSource = _project.DebugDS.Tables[4].DefaultView;
			else
				_bs[4].ResetBindings(false);

			tabControlMain.SelectedIndex = 4;
			if (!_project.ControllerCom.SelectActiveDataItems(_project.DebugDS.Tables[4]))
			{
				_host.StopDebugging(true);
			}
			else
			{
				UpdateForces(); // refresh force status			
			}

			SetTitle();
		}

		/// <summary>
		/// Empties the chart and block tables and forgets which chart and block they came from, so
		/// the next RefreshFlowChartGrid or RefreshBlockGrid call rebuilds instead of returning
		/// early.
		/// </summary>
		public void ClearGrids()
		{
			_activeFlowchart = null;
			_project.DebugDS.Tables[0].Clear();

			_activeBlock = null;
			_project.DebugDS.Tables[1].Clear();		
		}
	
		/// <summary>
		/// Copies one data item into a debug table row: column 0 the logical ID, 1 the tag name, 2
		/// and 4 the localized type and subtype names, 3 and 5 the type and subtype enums, 7 the
		/// initial value. Column 6, the value, is left for the controller query or GetForces to
		/// fill. The key must exist in the project's data item table.
		/// </summary>
		private void AddDebugRow(object dataItemKey, DebugWindowTabs targetTab)
		{
			DataRow sourceDataRow = _project.DataItemDT.Rows.Find(dataItemKey);
			DataRow destDataRow = _project.DebugDS.Tables[(int)targetTab].NewRow();
			destDataRow[0] = sourceDataRow["Logical_ID"];
			destDataRow[1] = sourceDataRow["Tag_Name"];

			// DataType_ID and SubType_ID are read as 64-bit integers and cast to the enums, which
			// also index the localized name tables.
			DITypes diType = (DITypes)Convert.ToInt64(sourceDataRow["DataType_ID"]);
			destDataRow[2] = App.DINameLocalized[diType];
			destDataRow[3] = diType;
			
			DISubTypes diSubType = (DISubTypes)Convert.ToInt64(sourceDataRow["SubType_ID"]);
			destDataRow[4] = App.SubTypeNameLocalized[diSubType];
			destDataRow[5] = diSubType;
			destDataRow[7] = sourceDataRow["Initial_Value"];
			_project.DebugDS.Tables[(int)targetTab].Rows.Add(destDataRow);
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer components; the timer is disposed separately, in the closed
			// handler.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		
		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMonitor));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.SimulatorControl = new TELRITRO.Brarara.SimulatorUIControl();
			this.tabControlMain = new System.Windows.Forms.TabControl();
			this.tabFlowchart = new System.Windows.Forms.TabPage();
			this.dgvFlowchart = new System.Windows.Forms.DataGridView();
			this.tabBlock = new System.Windows.Forms.TabPage();
			this.dgvBlock = new System.Windows.Forms.DataGridView();
			this.tabForces = new System.Windows.Forms.TabPage();
			this.dgvForces = new System.Windows.Forms.DataGridView();
			this.tabSystemFlags = new System.Windows.Forms.TabPage();
			this.dgvSystemFlags = new System.Windows.Forms.DataGridView();
			this.tabSystemRegisters = new System.Windows.Forms.TabPage();
			this.dgvSystemRegisters = new System.Windows.Forms.DataGridView();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.tabControlMain.SuspendLayout();
			this.tabFlowchart.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.dgvFlowchart)).BeginInit();
			this.tabBlock.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.dgvBlock)).BeginInit();
			this.tabForces.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.dgvForces)).BeginInit();
			this.tabSystemFlags.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.dgvSystemFlags)).BeginInit();
			this.tabSystemRegisters.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.dgvSystemRegisters)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.BackgroundImage = null;
			this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Font = null;
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
			this.splitContainer1.Panel1.BackgroundImage = null;
			this.splitContainer1.Panel1.Controls.Add(this.SimulatorControl);
			this.splitContainer1.Panel1.Font = null;
			// 
			// splitContainer1.Panel2
			// 
			resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
			this.splitContainer1.Panel2.BackgroundImage = null;
			this.splitContainer1.Panel2.Controls.Add(this.tabControlMain);
			this.splitContainer1.Panel2.Font = null;
			// 
			// SimulatorControl
			// 
			resources.ApplyResources(this.SimulatorControl, "SimulatorControl");
			this.SimulatorControl.BackgroundImage = null;
			this.SimulatorControl.Font = null;
			this.SimulatorControl.Name = "SimulatorControl";
			this.SimulatorControl.Tag = Nano_Resources.String3;
			// 
			// tabControlMain
			// 
			resources.ApplyResources(this.tabControlMain, "tabControlMain");
			this.tabControlMain.BackgroundImage = null;
			this.tabControlMain.Controls.Add(this.tabFlowchart);
			this.tabControlMain.Controls.Add(this.tabBlock);
			this.tabControlMain.Controls.Add(this.tabForces);
			this.tabControlMain.Controls.Add(this.tabSystemFlags);
			this.tabControlMain.Controls.Add(this.tabSystemRegisters);
			this.tabControlMain.Font = null;
			this.tabControlMain.Name = "tabControlMain";
			this.tabControlMain.SelectedIndex = 0;
			this.tabControlMain.SelectedIndexChanged += new System.EventHandler(this.MainTabSelectedIndexChanged);
			// 
			// tabFlowchart
			// 
			resources.ApplyResources(this.tabFlowchart, "tabFlowchart");
			this.tabFlowchart.BackgroundImage = null;
			this.tabFlowchart.Controls.Add(this.dgvFlowchart);
			this.tabFlowchart.Font = null;
			this.tabFlowchart.Name = "tabFlowchart";
			this.tabFlowchart.UseVisualStyleBackColor = true;
			// 
			// dgvFlowchart
			// 
			this.dgvFlowchart.AllowUserToAddRows = false;
			this.dgvFlowchart.AllowUserToDeleteRows = false;
			this.dgvFlowchart.AllowUserToResizeColumns = false;
			this.dgvFlowchart.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dgvFlowchart, "dgvFlowchart");
			this.dgvFlowchart.BackgroundImage = null;
			this.dgvFlowchart.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvFlowchart.Font = null;
			this.dgvFlowchart.MultiSelect = false;
			this.dgvFlowchart.Name = "dgvFlowchart";
			this.dgvFlowchart.ReadOnly = true;
			this.dgvFlowchart.RowTemplate.Height = 24;
			// 
			// tabBlock
			// 
			resources.ApplyResources(this.tabBlock, "tabBlock");
			this.tabBlock.BackgroundImage = null;
			this.tabBlock.Controls.Add(this.dgvBlock);
			this.tabBlock.Font = null;
			this.tabBlock.Name = "tabBlock";
			this.tabBlock.UseVisualStyleBackColor = true;
			// 
			// dgvBlock
			// 
			this.dgvBlock.AllowUserToAddRows = false;
			this.dgvBlock.AllowUserToDeleteRows = false;
			this.dgvBlock.AllowUserToResizeColumns = false;
			this.dgvBlock.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dgvBlock, "dgvBlock");
			this.dgvBlock.BackgroundImage = null;
			this.dgvBlock.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvBlock.Font = null;
			this.dgvBlock.MultiSelect = false;
			this.dgvBlock.Name = "dgvBlock";
			this.dgvBlock.ReadOnly = true;
			this.dgvBlock.RowTemplate.Height = 24;
			// 
			// tabForces
			// 
			resources.ApplyResources(this.tabForces, "tabForces");
			this.tabForces.BackgroundImage = null;
			this.tabForces.Controls.Add(this.dgvForces);
			this.tabForces.Font = null;
			this.tabForces.Name = "tabForces";
			this.tabForces.UseVisualStyleBackColor = true;
			// 
			// dgvForces
			// 
			this.dgvForces.AllowUserToAddRows = false;
			this.dgvForces.AllowUserToDeleteRows = false;
			this.dgvForces.AllowUserToResizeColumns = false;
			this.dgvForces.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dgvForces, "dgvForces");
			this.dgvForces.BackgroundImage = null;
			this.dgvForces.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvForces.Font = null;
			this.dgvForces.MultiSelect = false;
			this.dgvForces.Name = "dgvForces";
			this.dgvForces.ReadOnly = true;
			this.dgvForces.RowTemplate.Height = 24;
			// 
			// tabSystemFlags
			// 
			resources.ApplyResources(this.tabSystemFlags, "tabSystemFlags");
			this.tabSystemFlags.BackgroundImage = null;
			this.tabSystemFlags.Controls.Add(this.dgvSystemFlags);
			this.tabSystemFlags.Font = null;
			this.tabSystemFlags.Name = "tabSystemFlags";
			this.tabSystemFlags.UseVisualStyleBackColor = true;
			// 
			// dgvSystemFlags
			// 
			this.dgvSystemFlags.AllowUserToAddRows = false;
			this.dgvSystemFlags.AllowUserToDeleteRows = false;
			this.dgvSystemFlags.AllowUserToResizeColumns = false;
			this.dgvSystemFlags.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dgvSystemFlags, "dgvSystemFlags");
			this.dgvSystemFlags.BackgroundImage = null;
			this.dgvSystemFlags.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvSystemFlags.Font = null;
			this.dgvSystemFlags.MultiSelect = false;
			this.dgvSystemFlags.Name = "dgvSystemFlags";
			this.dgvSystemFlags.ReadOnly = true;
			// 
			// tabSystemRegisters
			// 
			resources.ApplyResources(this.tabSystemRegisters, "tabSystemRegisters");
			this.tabSystemRegisters.BackgroundImage = null;
			this.tabSystemRegisters.Controls.Add(this.dgvSystemRegisters);
			this.tabSystemRegisters.Font = null;
			this.tabSystemRegisters.Name = "tabSystemRegisters";
			this.tabSystemRegisters.UseVisualStyleBackColor = true;
			// 
			// dgvSystemRegisters
			// 
			this.dgvSystemRegisters.AllowUserToAddRows = false;
			this.dgvSystemRegisters.AllowUserToDeleteRows = false;
			this.dgvSystemRegisters.AllowUserToResizeColumns = false;
			this.dgvSystemRegisters.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dgvSystemRegisters, "dgvSystemRegisters");
			this.dgvSystemRegisters.BackgroundImage = null;
			this.dgvSystemRegisters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvSystemRegisters.Font = null;
			this.dgvSystemRegisters.MultiSelect = false;
			this.dgvSystemRegisters.Name = "dgvSystemRegisters";
			this.dgvSystemRegisters.ReadOnly = true;
			// 
			// FrmMonitor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.splitContainer1);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Icon = null;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmMonitor";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.FrmMonitorLoad);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmMonitorFormClosed);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMonitorFormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmMonitorKeyDown);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.tabControlMain.ResumeLayout(false);
			this.tabFlowchart.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (this.dgvFlowchart)).EndInit();
			this.tabBlock.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (this.dgvBlock)).EndInit();
			this.tabForces.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (this.dgvForces)).EndInit();
			this.tabSystemFlags.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (this.dgvSystemFlags)).EndInit();
			this.tabSystemRegisters.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (this.dgvSystemRegisters)).EndInit();
			this.ResumeLayout(false);
		}
		/// <summary>
		/// Panel1 of this split container holds the simulator control and is collapsed when not
		/// simulating; Panel2 holds the tab control.
		/// </summary>
		private System.Windows.Forms.SplitContainer splitContainer1;
		/// <summary>
		/// Its five pages hold, in order, the chart, block, forces, system flag and system register
		/// grids. That order must match DebugWindowTabs and the debug table indexes.
		/// </summary>
		private System.Windows.Forms.TabControl tabControlMain;
		private System.Windows.Forms.TabPage tabFlowchart;
		private System.Windows.Forms.TabPage tabBlock;
		private System.Windows.Forms.TabPage tabForces;
		private System.Windows.Forms.DataGridView dgvBlock;
		private System.Windows.Forms.DataGridView dgvFlowchart;
		private System.Windows.Forms.DataGridView dgvForces;
		private System.Windows.Forms.TabPage tabSystemFlags;
		private System.Windows.Forms.DataGridView dgvSystemFlags;
		/// <summary>
		/// Set up by Setup only when the device is the simulator.
		/// </summary>
		private SimulatorUIControl SimulatorControl;
		private System.Windows.Forms.TabPage tabSystemRegisters;
		private System.Windows.Forms.DataGridView dgvSystemRegisters;

		#endregion
	}
}
