/*
 * Provides the base window for the logic editors: it holds the state they share (project,
 * flowchart, cell grid, cursors, zoom settings, print progress, connectors, notes and the undo
 * recorder) and declares the virtual hooks that each editor overrides. In this class nearly every
 * hook is empty or returns a fixed default: false, -1, null, CloseOptions.Unknown, or true for the
 * Command_* methods. Each constructor takes the next value of a static counter as its instance ID
 * before building the form, and only the host constructor links the automation service. The logic
 * it does carry is the ChartExtent grid scan and the choice EasyTracExecutionOrder makes by chart
 * type; FrmRecorder calls RecorderFormClosed to drop the editor's link to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using BusinessObjects;
using AppUtilities;

namespace TELRITRO.Brarara
{
	internal class FrmLogicEditorBase : Form, IToolBarButtonHandler
	{
		#region Data Structures

		/// <summary>
		/// Members have implicit values numbered 0 to 5 in declaration order, so each value is also
		/// its position.
		/// </summary>
		protected enum BlockPopUpMenuImages
		{
			Expression = 0,
			Properties,
			Delete,
			Cut,
			Copy,
			Paste,
		}

		/// <summary>
		/// Separator1 takes value 2 so that the items after it, InsertRowBefore to DeleteRow, keep
		/// positions 3 to 5; removing it would renumber them.
		/// </summary>
		protected enum RowPopUpMenuItems
		{
			InsertRung = 0,
			DeleteRung,
			Separator1,
			InsertRowBefore,
			InsertRowAfter,
			DeleteRow
		}

		protected enum PaintDestination
		{
			Screen,
			Magnifier,
			Printer
		}

		/// <summary>
		/// Carries print progress from one page to the next. Because it is a struct, it is updated
		/// through the _PrintInfo field itself; changes made to a copy in a local variable do not
		/// reach the field.
		/// </summary>
		internal struct PrintInfo
		{
			public bool FirstTime;
			public int CurrentRow;
			public Rectangle BorderRect;
			public Rectangle FlowChartRect;
			public float Zoom;
			public int RowsPerPage;
			public List<BlockText> PageText;
			public int PageNumber;
			public PointF PageNumberPt;
			public int lastRow;
		};
		
		/// <summary>
		/// Pairs a zoom factor with a scroll tick count; the pairs are stored by string key in
		/// _ZoomFactors.
		/// </summary>
		protected struct ZoomSetting
		{
			public float ZoomFactor;
			public int ScrollTickCount;
			
			public ZoomSetting(float zoomFactor, int scrollTickCount)
			{
				this.ZoomFactor = zoomFactor;
				this.ScrollTickCount = scrollTickCount;
			}
		}
		#endregion

		#region Fields
		/// <summary>
		/// Every constructor copies _NextInstanceID into this field and then increments it, so the
		/// first editor gets 0 and the next gets 1. The counter is static, is shared by all editors
		/// and is never reset.
		/// </summary>
		protected int _InstanceID = 0;
		protected static int _NextInstanceID = 0;
		internal FrmMain _Host = null;
		protected Project _Project = null;
		protected FlowChart _Flowchart = null;
		protected Cells _Cells = null;
		protected Bitmap _CellBuffer = null;

		protected ErrorList _Errors = null;

		internal ChartContainerControl ChartContainer = null;
		protected ContextMenuStrip _RowSelectorPopUpMenu = null;
		protected ContextMenuStrip _BlockPopUpMenu = null;
		protected ContextMenuStrip _ConnectorPopUpMenu = null;

		protected bool _SpinningUp = true;
		protected bool _NoPaint = false;
		protected bool _RowColSelectorVisible;
		protected bool _GridLinesVisible;
		protected bool _AnchorsVisible;
		protected bool _ColorBlocks;
		protected bool _AutoZoom = false;
		protected bool _DescriptionMode;
		protected bool _IPLError = false;
		protected bool _PopUpMenu = false;
		protected bool _PastingWithOffset = false;
		protected bool _AutoRenumber = false;

		// Used when determining what type of flow chart to put up.	
		protected CloseOptions _CloseOption;

		// Used for Recorder feature (record macros).
		protected Recorder _Recorder = null;
		protected FrmRecorder _FrmRecorder = null;
		
		// The way to communicate with Automation!
		protected AutomationCommandService _AutomationCommandService = null;

		protected BlockAddress _EditBlockAddress;

		protected ToolStripMenuItem mnuEditExpression = null;
		protected ToolStripMenuItem mnuEditProperties = null;
		protected ToolStripMenuItem mnuEditPasteOffset = null;

		protected string _PreferencesPrefix = null;
		protected CrossOverOptions _CrossOverOption;
		protected CursorTypes _CursorType;
		protected System.Windows.Forms.Cursor _BlockCursor;
		protected System.Windows.Forms.Cursor _DiamondCursor;
		protected System.Windows.Forms.Cursor _ConnectCursor;
		protected System.Windows.Forms.Cursor _NoteResizeCursor;
		protected System.Windows.Forms.Cursor _MoveCursor;
		protected System.Windows.Forms.Cursor _PasteCursor;
		protected System.Windows.Forms.Cursor _RungCursor;
		protected System.Windows.Forms.Cursor _ContactCursor;
		protected System.Windows.Forms.Cursor _ContactLeftCursor;
		protected System.Windows.Forms.Cursor _ContactUpCursor;
		protected System.Windows.Forms.Cursor _NoOpCursor;
		protected System.Windows.Forms.Cursor _NoOpLeftCursor;
		protected System.Windows.Forms.Cursor _CoilCursor;
		protected System.Windows.Forms.Cursor _CoilReplaceCursor;
		protected System.Windows.Forms.Cursor _ContactReplaceCursor;

		protected System.Drawing.Printing.PrintDocument _FlowChartDocument = null;

		protected FCEConnectorList _FCEConnectors = null;
		protected List<Segment> _InProcessEditConnector = null;

		protected List<Note> _Notes = null;

		protected DrawingCache _DrawingCache = null;
		protected List<DragObject> _Drag = null;
		protected Point _DragStart;
		protected Point _ResizeNoteStartPt;
		protected Rectangle _ResizeNoteStartRect;
		protected Rectangle _ResizeNoteRect;

		/// <summary>
		/// A BitVector32 packs up to 32 boolean flags into one int.
		/// </summary>
		protected BitVector32 _KeyDown;
		protected KeyBits _Key;

		protected MouseInfo _Mouse;

		protected Modes _Mode;
		protected RedrawModes _RedrawMode;

		protected GridModes _GridMode;
		protected GridModes _CachedMode;
		protected ConnectModes _ConnectMode;

		protected BlockTypes _BlockDrawingMode;
		protected LDE_ElementTypes _CurrentLdeItem;

		protected Dictionary<string, ZoomSetting> _ZoomFactors;

		// Used in all three modes.
		protected SegmentPoint _InProcessSegmentStart = null;
		protected DoLoopInfo _InProcessDoLoop;
		protected Directions _Direction;
		protected List<Segment> _InProcessLine = null;
		// Used in Editor and Viewer modes for rubbber banding straight lines.
		protected List<Segment> _InProcessMouseLine = null;

		// Used in editing mode
		protected List<Directions> _InProcessPrepend = null;
		protected SegmentPoint _InProcessPrependStart = null;

		protected BlockAddress _IPLTopCell;
		protected BlockAddress _DebugCellFocusAddress;

		protected List<EasyTracStates> _EasyTracConnectorStates;
		protected EasyTracStates[] _EasyTracCellSegments;

		protected int _TaskExecutionOrder;

		/// <summary>
		/// A field rather than a property so that callers update the struct in place; see
		/// PrintInfo.
		/// </summary>
		internal PrintInfo _PrintInfo;

		private System.ComponentModel.IContainer components = null;
		#endregion

		/// <summary>
		/// Builds an editor without a host: _Host and _AutomationCommandService stay null, but the
		/// editor still takes the next instance ID.
		/// </summary>
		internal FrmLogicEditorBase()
		{
			_Host = null;
			_InstanceID = _NextInstanceID++;
			InitializeComponent();
			_Errors = new ErrorList();
			_AutomationCommandService = null;
		}

		#region Constructor
		/// <summary>
		/// The host must not be null, because its AutomationCommandService is read right away;
		/// InitializeComponent runs before the error list is created.
		/// </summary>
		internal FrmLogicEditorBase(FrmMain host)
		{
			_Host = host;
			_InstanceID = _NextInstanceID++;
			InitializeComponent();
			_Errors = new ErrorList();
			_AutomationCommandService = _Host.AutomationCommandService;
		}
		#endregion

		internal Recorder Recorder
		{
			[DebuggerStepThrough]
			get { return _Recorder; }
		}

		internal FrmRecorder FrmRecorder
		{
			[DebuggerStepThrough]
			get { return _FrmRecorder; }
		}

		internal virtual void New()
		{
		}

		internal virtual void Open(ErrorList errors, bool importing)
		{
		}

		internal virtual void Save()
		{
		}

		internal virtual void Repaint()
		{
		}

		#region ChartExtent
		/// <summary>
		/// Determines the last row + col that has a shape.
		/// </summary>
		protected BlockAddress ChartExtent
		{
			get
			{
				// Row and Col are raised separately, so blocks at (2,5) and (4,1) give (4,5), an
				// address that may itself be empty.
				BlockAddress chartExtent = default(BlockAddress);

				// Both bounds come from the two-dimensional array inside _Cells, so every cell
				// position, used or not, is visited.
				int UpperBoundRow = _Cells._Cells.GetUpperBound(0);
				int UpperBoundCol = _Cells._Cells.GetUpperBound(1);

				for (int row = 0; row <= UpperBoundRow; row++)
				{
					for (int col = 0; col <= UpperBoundCol; col++)
					{
						// A null cell is skipped before IsEmpty is called, so unfilled grid slots
						// never count toward the extent.
						if ((this.Cells[row, col] != null) && !_Cells[row, col].IsEmpty())
						{
							chartExtent.Row = Math.Max(row, chartExtent.Row);
							chartExtent.Col = Math.Max(col, chartExtent.Col);
						}
					}
				}

				return chartExtent;
			}
		}
		#endregion
		
		internal Project Project
		{
			[DebuggerStepThrough]
			get { return _Project; }
			[DebuggerStepThrough]
			set { _Project = value; }
		}

		#region FlowChart
		internal FlowChart FlowChart
		{
			[DebuggerStepThrough]
			get { return _Flowchart; }
			[DebuggerStepThrough]
			set { _Flowchart = value; }
		}
		#endregion

		internal int TaskExecutionOrder
		{
			set { _TaskExecutionOrder = value; }
			get { return _TaskExecutionOrder; }
		}

		/// <summary>
		/// The setter writes the same field as TaskExecutionOrder. The getter returns that stored
		/// value only for Task charts; FlowChart charts use the flowchart's own ExecutionOrder, and
		/// any other chart type gets -1. _Flowchart must be set before the getter is read.
		/// </summary>
		internal int EasyTracExecutionOrder
		{
			set { _TaskExecutionOrder = value; }
			get
			{
				if (_Flowchart.Type == ChartTypes.FlowChart)
					return _Flowchart.ExecutionOrder;
				else if (_Flowchart.Type == ChartTypes.Task)
					return _TaskExecutionOrder;
				else
					return -1;
			}
		}

		internal Cells Cells
		{
			[DebuggerStepThrough]
			get { return _Cells; }
		}

		#region FCEConnectors
		internal virtual FCEConnectorList FCEConnectors
		{
			get { return _FCEConnectors; }
			set { _FCEConnectors = value; }
		}
		#endregion

		/// <summary>
		/// Always false in this class, so a base editor never reports unsaved changes.
		/// </summary>
		internal virtual bool ChangesMade
		{
			get { return false; }
		}

		/// <summary>
		/// The getter always returns Unknown and the setter discards the value; only an override
		/// can store a close option.
		/// </summary>
		internal virtual CloseOptions CloseOption
		{
			get { return CloseOptions.Unknown; }
			set { }
		}

		/// <summary>
		/// Write-only, so callers can reset print progress without seeing the rest of the struct.
		/// </summary>
		internal bool PrintInfoFirstTime
		{
			set { _PrintInfo.FirstTime = value; }
		}
		
		#region FlowChart_PagesPrinted
		/// <summary>
		/// Reads the page counter kept in _PrintInfo, so its value reflects the last print run.
		/// </summary>
		internal int FlowChart_PagesPrinted
		{
			get { return _PrintInfo.PageNumber; }
		}
		#endregion

		/// <summary>
		/// Hooks with empty bodies; of this group only EasyTracUpdate returns a value, false.
		/// </summary>
		internal virtual void SetPreferences() { }
		internal virtual void FlowChartRenamed() { }
		internal virtual void BlockMagnifierSizeChanged() { }
		internal virtual void EditDropDownOpening() { }
		internal virtual void ViewDropDownOpening() { }
		internal virtual void CallBack_MessageChanged(long MessageID) { }
		internal virtual void Select_Block(BlockAddress Address) { }
		internal virtual void EasyTracStart() { }
		internal virtual void EasyTracStop() { }
		internal virtual void EasyTracCleanUp() { }
		internal virtual bool EasyTracUpdate(int easyTracStatusIndex) { return false; }
		internal virtual void Selection_Clear() { }
		internal virtual void SetLogicEditorState() { }
		protected virtual void ResetZoomMenu() { }
		internal virtual void ResetDrawMode() { }
		internal virtual void RedrawCell(BlockAddress Address) { }
		internal virtual void Invalidate(RedrawModes RedrawMode) { }

		/// <summary>
		/// Called from FrmRecorder's FormClosed handler. After it runs, the FrmRecorder property
		/// returns null.
		/// </summary>
		internal void RecorderFormClosed()
		{
			_FrmRecorder = null;
		}

		/// <summary>
		/// Both counts return -1 here; code that reads them must treat a negative value as "not
		/// known" unless a derived editor overrides them.
		/// </summary>
		internal virtual int NumberOfRows
		{
			get { return -1; }
		}
		internal virtual int NumberOfCols
		{
			get { return -1; }
		}

		internal virtual void EditMenuItemEnable(bool enableState, EditMenuItems items) { }
		internal virtual void Layout_AllText() { }
		internal virtual void Layout_CellText(Cell targetCell) { }
		/// <summary>
		/// Returns null here, so callers have to handle a null list.
		/// </summary>
		internal virtual List<BlockText> Layout_Note(Note note)
		{
			return null;
		}
		internal virtual void DeleteCellBlock(BlockAddress cellAddress) { }
		internal virtual void SwapBlockYesNo(BlockAddress cellAddress) { }
		internal virtual void SwapBlockExStart(BlockAddress cellAddress) { }

		#region Recorder_EditUnDo
		/// <summary>
		/// FrmRecorder's Undo button calls this method, and its Redo button calls
		/// Recorder_EditReDo; both are empty here, so the buttons have no effect unless a derived
		/// editor overrides these.
		/// </summary>
		internal virtual void Recorder_EditUnDo()
		{
		}
		#endregion

		#region Recorder_EditReDo
		internal virtual void Recorder_EditReDo()
		{
		}
		#endregion

		#region Recorder_RowDelete
		internal virtual void Recorder_RowDelete(int row)
		{
		}
		#endregion

		#region Recorder_RowInsert
		internal virtual void Recorder_RowInsert(int row)
		{
		}
		#endregion

		#region Recorder_RungDelete
		internal virtual void Recorder_RungDelete(int row, bool deleteRow)
		{
		}
		#endregion

		#region Recorder_RungRemove
		internal virtual void Recorder_RungRemove(int row)
		{
		}
		#endregion

		#region Recorder_RungInsert
		internal virtual void Recorder_RungInsert(int row)
		{
		}
		#endregion

		#region Recorder_RungCreate
		internal virtual void Recorder_RungCreate(int row, int height)
		{
		}
		#endregion

		#region Recorder_CollapseLastRung
		internal virtual void Recorder_CollapseLastRung(int row)
		{
		}
		#endregion

		/// <summary>
		/// The out parameter must be assigned on every path, so the default reports that no loop
		/// connection was made.
		/// </summary>
		internal virtual void Block_MakeLoopConnection(uint flowchartOID, uint doLoopOID, uint terminatorBlockOID, bool connectionsSwapped, out bool success)
		{
			success = false;
		}

		/// <summary>
		/// The four overloads differ in whether they take a single destination or separate yes and
		/// no destinations, and whether they take wait-one-scan flags; all four are empty here.
		/// </summary>
		internal virtual void SetBlockConnection(uint BlockObjectIdentifier, uint DestinationBlockObjectIdentifier)
		{
		}
		internal virtual void SetBlockConnection(uint BlockObjectIdentifier, uint YesDestinationBlockObjectIdentifier, uint NoDestinationBlockObjectIdentifier)
		{
		}
		internal virtual void SetBlockConnection(uint BlockObjectIdentifier, uint DestinationBlockObjectIdentifier, bool waitOneScan)
		{
		}
		internal virtual void SetBlockConnection(uint BlockObjectIdentifier, uint YesDestinationBlockObjectIdentifier, uint NoDestinationBlockObjectIdentifier, bool yesWaitOneScan, bool noWaitOneScan)
		{
		}

		#region IToolBarButtonHandler Members

		/// <summary>
		/// The toolbar handlers do nothing unless a derived editor overrides them.
		/// </summary>
		public virtual void ToolBar_Cut()
		{
		}

		public virtual void ToolBar_Copy()
		{
		}

		public virtual void ToolBar_Paste()
		{
		}

		public virtual void ToolBar_UnDo()
		{
		}

		public virtual void ToolBar_ReDo()
		{
		}

		public virtual void ToolBar_ZoomIn()
		{
		}

		public virtual void ToolBar_ZoomOut()
		{
		}

		public virtual void ToolBar_Zoom()
		{
		}

		#endregion

		#region IAutomationCommands Members

		#region Command_UnDo
		/// <summary>
		/// Every Command_* method returns true here even though it changes nothing, so a caller
		/// checking the result sees success from a base editor.
		/// </summary>
		public virtual bool Command_UnDo()
		{
			return true;
		}
		#endregion

		#region Command_ReDo
		public virtual bool Command_ReDo()
		{
			return true;
		}
		#endregion

		#region Command_BlockEdit
		public virtual bool Command_BlockEdit(BlockAddress cellLocation, string postExpression)
		{
			return true;
		}
		#endregion

		#region Command_RowInsert
		/// <summary>
		/// You want a new empty row right here?
		/// </summary>
		/// <param name="insertRow">Insert a row before here.</param>
		public virtual bool Command_RowInsert(int insertRow)
		{
			return true;
		}
		#endregion

		#region Command_RowDelete
		/// <summary>
		/// Delete the blocks in this row and the row itself?
		/// </summary>
		/// <param name="deleteRow">Delete row.</param>
		public virtual bool Command_RowDelete(int deleteRow)
		{
			return true;
		}
		#endregion

		#region Command_RungInsert
		/// <summary>
		/// Move everything down and give you a free rung here.
		/// </summary>
		/// <param name="dropRow">New rung here.</param>
		public virtual bool Command_RungInsert(int dropRow)
		{
			return true;
		}
		#endregion

		#region Command_RungDelete
		/// <summary>
		/// Delete the rung, blocks, and then the row.
		/// </summary>
		public virtual bool Command_RungDelete(int deleteRow)
		{
			return true;
		}
		#endregion

		#region Command_RungElementDrop
		/// <summary>
		/// Put this block at the end of the rung and join the previous block.
		/// </summary>
		/// <param name="dropAsDelete">Drop as delete</param>
		public virtual bool Command_RungElementDrop(BlockTypes blockType, BlockAddress cellLocation, Directions connectionDirection, bool dropAsDelete)
		{
			return true;
		}
		#endregion

		#region Command_RungElementDelete
		/// <summary>
		/// Delete a block and remove the empty column. 
		/// </summary>
		public virtual bool Command_RungElementDelete(BlockAddress blockAddress)
		{
			return true;
		}
		#endregion

		#region Command_RungElementReplace
		/// <summary>
		/// Replaces a contact with a coil, or a coil with a contact.
		/// </summary>
		public virtual bool Command_RungElementReplace(BlockTypes newBlockType, BlockAddress cellLocation)
		{
			return true;
		}
		#endregion

		#endregion


		#region Dispose
		/// <summary>
		/// The designer container is disposed only on an explicit Dispose (disposing true), not
		/// during finalization.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region InitializeComponent
		/// <summary>
		/// Creates the components container that Dispose releases, and sets font-based scaling and
		/// the default title.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			this.AutoScaleMode = AutoScaleMode.Font;
			this.Text = "LogicEditorBase";
		}
		#endregion
	}
}
