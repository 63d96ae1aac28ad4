using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BusinessObjects; using AppUtilities;

namespace TELRITRO.Brarara
{
	/// <summary>
	///	Flowchart 編輯視窗
	/// </summary>
	internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
	{
		private ToolStripMenuItem mnuFile;
		private ToolStripMenuItem mnuView;
		private Panel ColSelectorPnl;
		private Panel RowSelectorPnl;
		private ImageList RowColSelectorImages;
		private ImageList BlockContextMenuImages;
		/// <summary>
		/// Grid control that hosts the chart; the code scrolls it with SetTopCell.
		/// </summary>
		internal ChartContainerControl FlowChartContainer;

		private void FrmFlowChartEditor_DragDrop(object sender, DragEventArgs e)
		{
			int i = (int)e.Data.GetData(typeof(int));
			_BlockDrawingMode = (BlockTypes)i;
			Point point = this.PointToClient(Control.MousePosition);
			System.Windows.Forms.MouseEventArgs eg = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, point.X, point.Y, 0);
			Mouse_Move(sender,eg);
			if (_Mouse.OutsideGrid == false) {
				CreateBlock();
			}
			_GridMode = GridModes.Drawing;
		}

		private void FrmFlowChartEditor_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(Int32)))
			{
				e.Effect = DragDropEffects.Move;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void FrmFlowChartEditor_DragLeave(object sender, EventArgs e)
		{
		}

		private void FrmFlowChartEditor_DragOver(object sender, DragEventArgs e)
		{
		}

		private ToolStripMenuItem mnuEdit;
		private ToolStripMenuItem mnuEditGoto;

		private ToolStripMenuItem mnuViewZoom;
		private ToolStripMenuItem mnuViewZoom200;
		private ToolStripMenuItem mnuViewZoom175;
		private ToolStripMenuItem mnuViewZoom150;
		private ToolStripMenuItem mnuViewZoom125;
		private ToolStripMenuItem mnuViewZoom100;
		private ToolStripMenuItem mnuViewZoom75;
		private ToolStripMenuItem mnuViewZoom50;
		private ToolStripMenuItem mnuViewZoom25;
		private ToolStripMenuItem mnuEditUnDo;
		private ToolStripMenuItem mnuViewComments;
		private ToolStripMenuItem mnuEditReDo;
		private ImageList CellContextMenuImages;
		private ToolStripMenuItem mnuFileSave;
		private ToolStripSeparator mnuEditSep1;
		private ToolStripMenuItem mnuEditCut;
		private ToolStripMenuItem mnuEditCopy;
		private ToolStripMenuItem mnuEditPaste;
		private ToolStripMenuItem mnuEditDelete;
		private ToolStripSeparator mnuEditSep2;
		private ToolStripSeparator mnuViewSep1;
		private ToolStripMenuItem mnuFileClose;
		private ToolStripMenuItem mnuViewNotes;
		private ToolStripMenuItem mnuFilePrint;
		private ToolStripMenuItem mnuFilePrintPreview;
		private ToolStripMenuItem mnuEditFindDataItem;
		private ToolStripMenuItem mnuEditOffsetDataItems;
		private ToolStripMenuItem mnuFileSaveAs;
		private ToolStripMenuItem mnuViewBlockMagnifier;
		private ToolStripMenuItem mnuViewRefresh;
		private System.ComponentModel.IContainer components;

		private ToolStripMenuItem mnuViewZoom20;
		private ToolStripMenuItem mnuViewZoom15;
		private ToolStripMenuItem mnuViewZoom10;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripSeparator toolStripMenuItem2;
		private ToolStripSeparator toolStripMenuItem3;
		private ClickThroughMenuStrip MenuMain;
		private ToolStripMenuItem mnuEditSelectAll;

		/// <summary> 
		/// 清除任何使用中的資源。
		/// </summary>
		/// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器
		/// 修改這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmFlowChartEditor));
			this.MenuMain = new Brarara.ClickThroughMenuStrip();
			this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileSave = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFileClose = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFilePrint = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFilePrintPreview = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEditUnDo = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEditReDo = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEditSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuEditCut = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEditCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEditPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEditDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEditSep2 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuEditSelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEditOffsetDataItems = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEditGoto = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuEditFindDataItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuViewZoom = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewZoom200 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewZoom175 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewZoom150 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewZoom125 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewZoom100 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewZoom75 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewZoom50 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewZoom25 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewZoom20 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewZoom15 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewZoom10 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuViewComments = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewNotes = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuViewBlockMagnifier = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuViewRefresh = new System.Windows.Forms.ToolStripMenuItem();
			this.ColSelectorPnl = new System.Windows.Forms.Panel();
			this.RowSelectorPnl = new System.Windows.Forms.Panel();
			this.RowColSelectorImages = new System.Windows.Forms.ImageList(this.components);
			this.BlockContextMenuImages = new System.Windows.Forms.ImageList(this.components);
			this.CellContextMenuImages = new System.Windows.Forms.ImageList(this.components);
			FlowChartContainer = new ChartContainerControl();
			this.MenuMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// MenuMain
			// 
			this.MenuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.mnuFile,
									this.mnuEdit,
									this.mnuView});
			resources.ApplyResources(this.MenuMain, "MenuMain");
			this.MenuMain.Name = "MenuMain";
			// 
			// mnuFile
			// 
			this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.mnuFileSave,
								        this.mnuFileSaveAs,
									this.mnuFileClose,
                                   this.mnuFilePrint,
                                    this.mnuFilePrintPreview});
			this.mnuFile.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
			this.mnuFile.Name = "mnuFile";
			resources.ApplyResources(this.mnuFile, "mnuFile");
			// 
			// mnuFileSave
			// 
			this.mnuFileSave.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuFileSave.MergeIndex = 8;
			this.mnuFileSave.Name = "mnuFileSave";
			resources.ApplyResources(this.mnuFileSave, "mnuFileSave");
			this.mnuFileSave.Click += new System.EventHandler(this.mnuFileSave_Click);
			// 
			// mnuFileSaveAs
			// 
			this.mnuFileSaveAs.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuFileSaveAs.MergeIndex = 9;
			this.mnuFileSaveAs.Name = "mnuFileSaveAs";
			resources.ApplyResources(this.mnuFileSaveAs, "mnuFileSaveAs");
			this.mnuFileSaveAs.Click += new System.EventHandler(this.mnuFileSaveAs_Click);
			// 
			// mnuFileClose
			// 
			this.mnuFileClose.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuFileClose.MergeIndex = 10;
			this.mnuFileClose.Name = "mnuFileClose";
			resources.ApplyResources(this.mnuFileClose, "mnuFileClose");
			this.mnuFileClose.Click += new System.EventHandler(this.mnuClose_Click);
			// 
			// mnuFilePrint
			// 
			this.mnuFilePrint.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuFilePrint.MergeIndex = 11;
			this.mnuFilePrint.Name = "mnuFilePrint";
			resources.ApplyResources(this.mnuFilePrint, "mnuFilePrint");
			this.mnuFilePrint.Click += new System.EventHandler(this.mnuFilePrint_Click);
			// 
			// mnuFilePrintPreview
			// 
			this.mnuFilePrintPreview.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.mnuFilePrintPreview.MergeIndex = 12;
			this.mnuFilePrintPreview.Name = "mnuFilePrintPreview";
			resources.ApplyResources(this.mnuFilePrintPreview, "mnuFilePrintPreview");
			this.mnuFilePrintPreview.Click += new System.EventHandler(this.mnuFilePrintPreview_Click);
			// 
			// mnuEdit
			// 
			this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.mnuEditUnDo,
									this.mnuEditReDo,
									this.mnuEditSep1,
									this.mnuEditCut,
									this.mnuEditCopy,
									this.mnuEditPaste,
									this.mnuEditDelete,
									this.mnuEditSep2,
									this.mnuEditSelectAll,
									this.mnuEditOffsetDataItems,
									this.mnuEditGoto,
									this.mnuEditFindDataItem});
			this.mnuEdit.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
			this.mnuEdit.Name = "mnuEdit";
			resources.ApplyResources(this.mnuEdit, "mnuEdit");
			this.mnuEdit.DropDownOpening += new System.EventHandler(this.mnuEdit_DropDownOpening);
			// 
			// mnuEditUnDo
			// 
			this.mnuEditUnDo.Name = "mnuEditUnDo";
			resources.ApplyResources(this.mnuEditUnDo, "mnuEditUnDo");
			this.mnuEditUnDo.Click += new System.EventHandler(this.mnuEditUnDo_Click);
			// 
			// mnuEditReDo
			// 
			this.mnuEditReDo.Name = "mnuEditReDo";
			resources.ApplyResources(this.mnuEditReDo, "mnuEditReDo");
			this.mnuEditReDo.Click += new System.EventHandler(this.mnuEditReDo_Click);
			// 
			// mnuEditSep1
			// 
			this.mnuEditSep1.Name = "mnuEditSep1";
			resources.ApplyResources(this.mnuEditSep1, "mnuEditSep1");
			// 
			// mnuEditCut
			// 
			this.mnuEditCut.Name = "mnuEditCut";
			resources.ApplyResources(this.mnuEditCut, "mnuEditCut");
			this.mnuEditCut.Click += new System.EventHandler(this.mnuEditCut_Click);
			// 
			// mnuEditCopy
			// 
			this.mnuEditCopy.Name = "mnuEditCopy";
			resources.ApplyResources(this.mnuEditCopy, "mnuEditCopy");
			this.mnuEditCopy.Click += new System.EventHandler(this.mnuEditCopy_Click);
			// 
			// mnuEditPaste
			// 
			this.mnuEditPaste.Name = "mnuEditPaste";
			resources.ApplyResources(this.mnuEditPaste, "mnuEditPaste");
			this.mnuEditPaste.Click += new System.EventHandler(this.mnuEditPaste_Click);
			// 
			// mnuEditDelete
			// 
			this.mnuEditDelete.Name = "mnuEditDelete";
			resources.ApplyResources(this.mnuEditDelete, "mnuEditDelete");
			this.mnuEditDelete.Click += new System.EventHandler(this.mnuEditDelete_Click);
			// 
			// mnuEditSep2
			// 
			this.mnuEditSep2.Name = "mnuEditSep2";
			resources.ApplyResources(this.mnuEditSep2, "mnuEditSep2");
			// 
			// mnuEditSelectAll
			// 
			this.mnuEditSelectAll.Name = "mnuEditSelectAll";
			resources.ApplyResources(this.mnuEditSelectAll, "mnuEditSelectAll");
			this.mnuEditSelectAll.Click += new System.EventHandler(this.mnuEditSelectAll_Click);
			// 
			// mnuEditOffsetDataItems
			// 
			this.mnuEditOffsetDataItems.Name = "mnuEditOffsetDataItems";
			resources.ApplyResources(this.mnuEditOffsetDataItems, "mnuEditOffsetDataItems");
			this.mnuEditOffsetDataItems.Click += new System.EventHandler(this.mnuEditOffsetDataItems_Click);
			// 
			// mnuEditGoto
			// 
			this.mnuEditGoto.Name = "mnuEditGoto";
			resources.ApplyResources(this.mnuEditGoto, "mnuEditGoto");
			this.mnuEditGoto.Click += new System.EventHandler(this.mnuEditGoto_Click);
			// 
			// mnuEditFindDataItem
			// 
			this.mnuEditFindDataItem.Name = "mnuEditFindDataItem";
			resources.ApplyResources(this.mnuEditFindDataItem, "mnuEditFindDataItem");
			this.mnuEditFindDataItem.Click += new System.EventHandler(this.mnuEditFindDataItem_Click);
			// 
			// mnuView
			// 
			this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.mnuViewSep1,
									this.mnuViewZoom,
									this.toolStripMenuItem1,
									this.mnuViewComments,
									this.mnuViewNotes,
									this.toolStripMenuItem2,
									this.mnuViewBlockMagnifier,
									this.toolStripMenuItem3,
									this.mnuViewRefresh});
			this.mnuView.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
			this.mnuView.Name = "mnuView";
			resources.ApplyResources(this.mnuView, "mnuView");
			// 
			// mnuViewSep1
			// 
			this.mnuViewSep1.Name = "mnuViewSep1";
			resources.ApplyResources(this.mnuViewSep1, "mnuViewSep1");
			// 
			// mnuViewZoom
			// 
			this.mnuViewZoom.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.mnuViewZoom200,
									this.mnuViewZoom175,
									this.mnuViewZoom150,
									this.mnuViewZoom125,
									this.mnuViewZoom100,
									this.mnuViewZoom75,
									this.mnuViewZoom50,
									this.mnuViewZoom25,
									this.mnuViewZoom20,
									this.mnuViewZoom15,
									this.mnuViewZoom10});
			this.mnuViewZoom.Name = "mnuViewZoom";
			resources.ApplyResources(this.mnuViewZoom, "mnuViewZoom");
			this.mnuViewZoom.DropDownOpened += new System.EventHandler(this.mnuViewZoom_DropDownOpened);
			// 
			// mnuViewZoom200
			// 
			this.mnuViewZoom200.CheckOnClick = true;
			this.mnuViewZoom200.Name = "mnuViewZoom200";
			resources.ApplyResources(this.mnuViewZoom200, "mnuViewZoom200");
			this.mnuViewZoom200.Tag = "200";
			this.mnuViewZoom200.Click += new System.EventHandler(this.mnuViewZoom_Click);
			// 
			// mnuViewZoom175
			// 
			this.mnuViewZoom175.CheckOnClick = true;
			this.mnuViewZoom175.Name = "mnuViewZoom175";
			resources.ApplyResources(this.mnuViewZoom175, "mnuViewZoom175");
			this.mnuViewZoom175.Tag = "175";
			this.mnuViewZoom175.Click += new System.EventHandler(this.mnuViewZoom_Click);
			// 
			// mnuViewZoom150
			// 
			this.mnuViewZoom150.CheckOnClick = true;
			this.mnuViewZoom150.Name = "mnuViewZoom150";
			resources.ApplyResources(this.mnuViewZoom150, "mnuViewZoom150");
			this.mnuViewZoom150.Tag = "150";
			this.mnuViewZoom150.Click += new System.EventHandler(this.mnuViewZoom_Click);
			// 
			// mnuViewZoom125
			// 
			this.mnuViewZoom125.CheckOnClick = true;
			this.mnuViewZoom125.Name = "mnuViewZoom125";
			resources.ApplyResources(this.mnuViewZoom125, "mnuViewZoom125");
			this.mnuViewZoom125.Tag = "125";
			this.mnuViewZoom125.Click += new System.EventHandler(this.mnuViewZoom_Click);
			// 
			// mnuViewZoom100
			// 
			this.mnuViewZoom100.CheckOnClick = true;
			this.mnuViewZoom100.Name = "mnuViewZoom100";
			resources.ApplyResources(this.mnuViewZoom100, "mnuViewZoom100");
			this.mnuViewZoom100.Tag = "100";
			this.mnuViewZoom100.Click += new System.EventHandler(this.mnuViewZoom_Click);
			// 
			// mnuViewZoom75
			// 
			this.mnuViewZoom75.CheckOnClick = true;
			this.mnuViewZoom75.Name = "mnuViewZoom75";
			resources.ApplyResources(this.mnuViewZoom75, "mnuViewZoom75");
			this.mnuViewZoom75.Tag = "75";
			this.mnuViewZoom75.Click += new System.EventHandler(this.mnuViewZoom_Click);
			// 
			// mnuViewZoom50
			// 
			this.mnuViewZoom50.CheckOnClick = true;
			this.mnuViewZoom50.Name = "mnuViewZoom50";
			resources.ApplyResources(this.mnuViewZoom50, "mnuViewZoom50");
			this.mnuViewZoom50.Tag = "50";
			this.mnuViewZoom50.Click += new System.EventHandler(this.mnuViewZoom_Click);
			// 
			// mnuViewZoom25
			// 
			this.mnuViewZoom25.CheckOnClick = true;
			this.mnuViewZoom25.Name = "mnuViewZoom25";
			resources.ApplyResources(this.mnuViewZoom25, "mnuViewZoom25");
			this.mnuViewZoom25.Tag = "25";
			this.mnuViewZoom25.Click += new System.EventHandler(this.mnuViewZoom_Click);
			// 
			// mnuViewZoom20
			// 
			this.mnuViewZoom20.Name = "mnuViewZoom20";
			resources.ApplyResources(this.mnuViewZoom20, "mnuViewZoom20");
			this.mnuViewZoom20.Tag = "20";
			this.mnuViewZoom20.Click += new System.EventHandler(this.mnuViewZoom_Click);
			// 
			// mnuViewZoom15
			// 
			this.mnuViewZoom15.Name = "mnuViewZoom15";
			resources.ApplyResources(this.mnuViewZoom15, "mnuViewZoom15");
			this.mnuViewZoom15.Tag = "15";
			this.mnuViewZoom15.Click += new System.EventHandler(this.mnuViewZoom_Click);
			// 
			// mnuViewZoom10
			// 
			this.mnuViewZoom10.Name = "mnuViewZoom10";
			resources.ApplyResources(this.mnuViewZoom10, "mnuViewZoom10");
			this.mnuViewZoom10.Tag = "10";
			this.mnuViewZoom10.Click += new System.EventHandler(this.mnuViewZoom_Click);
			// 
			// mnuViewComments
			// 
			this.mnuViewComments.CheckOnClick = true;
			this.mnuViewComments.Name = "mnuViewComments";
			resources.ApplyResources(this.mnuViewComments, "mnuViewComments");
			this.mnuViewComments.Click += new System.EventHandler(this.mnuViewComments_Click);
			// 
			// mnuViewNotes
			// 
			this.mnuViewNotes.Name = "mnuViewNotes";
			resources.ApplyResources(this.mnuViewNotes, "mnuViewNotes");
			this.mnuViewNotes.Click += new System.EventHandler(this.mnuViewNotes_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			// 
			// mnuViewBlockMagnifier
			// 
			this.mnuViewBlockMagnifier.Name = "mnuViewBlockMagnifier";
			resources.ApplyResources(this.mnuViewBlockMagnifier, "mnuViewBlockMagnifier");
			this.mnuViewBlockMagnifier.Click += new System.EventHandler(this.mnuViewBlockMagnifier_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
			// 
			// mnuViewRefresh
			// 
			this.mnuViewRefresh.Name = "mnuViewRefresh";
			resources.ApplyResources(this.mnuViewRefresh, "mnuViewRefresh");
			this.mnuViewRefresh.Click += new System.EventHandler(this.mnuViewRefresh_Click);
			// 
			// ColSelectorPnl
			// 
			this.ColSelectorPnl.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.ColSelectorPnl, "ColSelectorPnl");
			this.ColSelectorPnl.Name = "ColSelectorPnl";
            this.ColSelectorPnl.Paint += new System.Windows.Forms.PaintEventHandler(this.ColSelectorPnl_Paint);
			this.ColSelectorPnl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ColSelectorPnl_MouseClick);
			// 
			// RowSelectorPnl
			// 
			this.RowSelectorPnl.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.RowSelectorPnl, "RowSelectorPnl");
			this.RowSelectorPnl.Name = "RowSelectorPnl";
            this.RowSelectorPnl.Paint += new System.Windows.Forms.PaintEventHandler(this.RowSelectorPnl_Paint);
			this.RowSelectorPnl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.RowSelectorPnl_MouseClick);
			this.RowSelectorPnl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RowSelectorPnl_MouseDown);
			// 
			// RowColSelectorImages
			// 
			this.RowColSelectorImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("RowColSelectorImages.ImageStream")));
			this.RowColSelectorImages.TransparentColor = System.Drawing.Color.Transparent;
			this.RowColSelectorImages.Images.SetKeyName(0, "row-insert-above.gif");
			this.RowColSelectorImages.Images.SetKeyName(1, "row-insert-below.gif");
			this.RowColSelectorImages.Images.SetKeyName(2, "row-delete.gif");
			this.RowColSelectorImages.Images.SetKeyName(3, "row-delete-contents.gif");
			this.RowColSelectorImages.Images.SetKeyName(4, "col-insert-before.gif");
			this.RowColSelectorImages.Images.SetKeyName(5, "col-insert-after.gif");
			this.RowColSelectorImages.Images.SetKeyName(6, "col-delete.gif");
			// 
			// BlockContextMenuImages
			// 
			this.BlockContextMenuImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("BlockContextMenuImages.ImageStream")));
			this.BlockContextMenuImages.TransparentColor = System.Drawing.Color.Transparent;
			this.BlockContextMenuImages.Images.SetKeyName(0, "properties.gif");
			// 
			// CellContextMenuImages
			// 
			this.CellContextMenuImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("CellContextMenuImages.ImageStream")));
			this.CellContextMenuImages.TransparentColor = System.Drawing.Color.Transparent;
			this.CellContextMenuImages.Images.SetKeyName(0, "SelectWithTransparent.jpg");
			this.CellContextMenuImages.Images.SetKeyName(1, "connect.bmp");
			// 
			// FlowChartContainer
			
			resources.ApplyResources(this.FlowChartContainer, "FlowChartContainer");
			this.FlowChartContainer.Name = "FlowChartContainer";
			// 
			// FrmFlowChartEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.FlowChartContainer);
			this.Controls.Add(this.RowSelectorPnl);
			this.Controls.Add(this.ColSelectorPnl);
			this.Controls.Add(this.MenuMain);
			this.Name = "FrmFlowChartEditor";
			this.Load += new System.EventHandler(this.FCE_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FCE_FormClosed);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FCE_FormClosing);
			this.ResizeEnd += new System.EventHandler(this.FCE_ResizeEnd);
			this.MenuMain.ResumeLayout(false);
			this.MenuMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
