using AppUtilities;
using BusinessObjects;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
	partial class FrmFlowChartEditor: FrmLogicEditorBase
	{

		private void FCE_PaintBlockToBitmap()
		{
			if (this._Host.BlockMagnifierForm == null)
				return;

			Bitmap _bmp = this._Host.BlockMagnifierForm.BlockBitmap;
			float _zoom = (float)_bmp.Width / DrawingMetrics.CellSize.Width;
			Graphics _blockGraphic = Graphics.FromImage(_bmp);
			_blockGraphic.ScaleTransform(_zoom, _zoom);

			Brush _fillBrush = new SolidBrush(Color.LemonChiffon);
			_blockGraphic.FillRectangle(_fillBrush,
										new RectangleF(0, 0, (int)DrawingMetrics.CellSize.Width, (int)DrawingMetrics.CellSize.Height));
			_fillBrush.Dispose();

			int _row = this._Mouse.Row;
			int _col = this._Mouse.Col;

			Rectangle _renderRect = Rectangle.Ceiling(new RectangleF(0, 0,
																	 DrawingMetrics.CellSize.Width,
																	 DrawingMetrics.CellSize.Height));

			BusinessObjects.BlockAddress ab = new BlockAddress(_row, _col);
			this.FCE_PaintBlock(_blockGraphic,
								PaintDestination.Magnifier, ab,
								App.MonitorMode);

			this._Host.BlockBitmapImageChanged();
		}

		/// <summary>
		/// Renders a single block of the chart.
		/// </summary>
		private void FCE_PaintBlock(Graphics g, PaintDestination destination,
									 BlockAddress cellAddress, bool easyTrackActive)
		{
			int _Row = cellAddress.Row;
			int _Col = cellAddress.Col;

			if (this._Cells.ContainsBlock(cellAddress))
			{
				App.PaintTrace.TraceEvent(TraceEventType.Verbose,
										  (int)PaintTraceIds.DrawingBlock,
										  String.Format("Drawing Block@ [{0},{1}]",
															_Row, _Col));

				bool _useSelectionOutline = this._ColorBlocks;

				if (App.MonitorMode)
					_useSelectionOutline = true;

				Cell _drawCell = null;
				int _drawCellHeight = 0;
				float _dy = 0;


				if (this._Cells[_Row, _Col].IsRootCell)
				{
					_drawCell = this._Cells[_Row, _Col];
				}
				else
				{
					_drawCell = this._Cells[_Row, _Col].RootCell;

					_dy = (_Row - this._Cells[_Row, _Col].RootCell.Address.Row)
						  * DrawingMetrics.CellSize.Height;

					g.TranslateTransform(0, -_dy);
				}

				_drawCellHeight = _drawCell.Block.Height;

				this._DrawingCache.BlockTextBrush.Color = this._DrawingCache.BlockText;

				if (App.MonitorMode)
				{
					if (easyTrackActive)
					{
						if (_drawCell.Block.Type == BlockTypes.ObjectName
							|| _drawCell.Block.Type == BlockTypes.ObjectRead)
						{
							switch (_drawCell.Block.EasyTracState.FlowchartState)
							{
								case EasyTracStates.Never:
									_DrawingCache.BlockFillBrush.Color
										= _DrawingCache.EasyTracNeverBlockFill;
									break;

								case EasyTracStates.Executing:
									_DrawingCache.BlockFillBrush.Color = Color.Red;
									break;

								default:
									_DrawingCache.BlockFillBrush.Color
										= _DrawingCache.EasyTracAlwaysBlockFill;
									break;
							}
						}
						else
						{
							switch (_drawCell.Block.EasyTracState.BlockState)
							{
								case EasyTracStates.Never:
									_DrawingCache.BlockFillBrush.Color
										= _DrawingCache.EasyTracNeverBlockFill;
									break;

								case EasyTracStates.Always:
									_DrawingCache.BlockFillBrush.Color
										= _DrawingCache.EasyTracAlwaysBlockFill;
									break;

								case EasyTracStates.Sometimes:
									_DrawingCache.BlockFillBrush.Color
										= _DrawingCache.EasyTracSometimesBlockFill;
									break;

								case EasyTracStates.Executing:
									_DrawingCache.BlockFillBrush.Color
										= _DrawingCache.EasyTracNeverBlockFill;
									break;
							}
						}
					}
					else
					{
						this._DrawingCache.BlockFillBrush.Color
							= this._DrawingCache.EasyTracNeverBlockFill;
					}
				}
				else if (this._Selection.HasBlock(_drawCell.Address))
				{
					this._DrawingCache.BlockFillBrush.Color
						= this._DrawingCache.SelectedBlockFill;

					this._DrawingCache.BlockTextBrush.Color
						= this._DrawingCache.BlockSelectedText;

					if (!_useSelectionOutline)
					{
						this._Draw.SelectionHandles(g);
					}
				}
				else
				{
					this.Product_BlockFillColor(_drawCell);
				}

				SegmentPoint _selectedSegment;

				if (_InProcessSegmentStart.Anchor == Anchors.None)
					_selectedSegment = new SegmentPoint();
				else if (_InProcessLine.Count > 0)
					_selectedSegment = _InProcessLine[0].Start;
				else
					_selectedSegment = _InProcessSegmentStart;

				switch (_drawCell.Block.Type)
				{
					// *	Rounded Rectangle
					case BlockTypes.ObjectName:
						this._Draw.RoundedBlock(g, this._Cells, _drawCell, this._Selection, _useSelectionOutline);
						this.FCE_DrawHotSpots(g, _drawCell);
						break;

					// *** Arrow Left
					case BlockTypes.ObjectRead:
						// *** Rounded Rectangle
						if (_drawCell.Block.FlowChart.Type == ChartTypes.State)
						{

							if (easyTrackActive && _DrawingCache.BlockFillBrush.Color == _DrawingCache.EasyTracNeverBlockFill)
							{
								if (_Project.ControllerCom.FlowchartStatus[EasyTracExecutionOrder].Mode == FlowchartModes.Current)
									_DrawingCache.BlockFillBrush.Color = System.Drawing.Color.DarkOrange;
								else if (_Project.ControllerCom.FlowchartStatus[EasyTracExecutionOrder].Mode == FlowchartModes.Pending)
									_DrawingCache.BlockFillBrush.Color = System.Drawing.Color.LightBlue;
								else if (_Project.ControllerCom.FlowchartStatus[EasyTracExecutionOrder].Mode != FlowchartModes.Off)
									_DrawingCache.BlockFillBrush.Color = System.Drawing.Color.CornflowerBlue;
							}

							this._Draw.RoundedBlock(g, this._Cells, _drawCell, this._Selection, _useSelectionOutline);
						}
						else
							this._Draw.ArrowBlock(g, this._Cells, _drawCell, this._Selection, _selectedSegment, _useSelectionOutline);

						this.FCE_DrawHotSpots(g, _drawCell);
						break;

					// ** Arrow Right
					case BlockTypes.Begin:

						if (_drawCell.Block.FlowChart.Type == ChartTypes.State)
							this._Draw.RoundedNoDestBlock(g, this._Cells, _drawCell, this._Selection, _selectedSegment, _useSelectionOutline);
						else
							this._Draw.ArrowBlock(g, _Cells, _drawCell, _Selection, _selectedSegment, _useSelectionOutline);

						this.FCE_DrawHotSpots(g, _drawCell);
						break;

					// *	Rectangle
					case BlockTypes.Math:
					case BlockTypes.Control:

					case BlockTypes.Message:
					case BlockTypes.Move:

						this._Draw.SquareBlock(g, this._Cells, _drawCell, this._Selection, _selectedSegment, _useSelectionOutline);
						this.FCE_DrawHotSpots(g, _drawCell);
						break;

					// *	Rectangle
					case BlockTypes.Wait:
						if (this._Draw.DiamondShapeWaitBlock)
						{
							this._Draw.DiamondBlock_OneDestination(g, this._Cells, _drawCell, this._Selection, _selectedSegment, _useSelectionOutline);
							this.FCE_DrawHotSpots(g, _drawCell);
						}
						else
						{
							this._Draw.SquareBlock(g, this._Cells, _drawCell, this._Selection, _selectedSegment, _useSelectionOutline);
							this.FCE_DrawHotSpots(g, _drawCell);
						}
						break;

					// *	Diamond Split|Join
					case BlockTypes.Decision:
					case BlockTypes.Compare:
						this._Draw.DiamondBlock(g, this._Cells, _drawCell, this._Selection, _selectedSegment, _useSelectionOutline);
						this.FCE_DrawHotSpots(g, _drawCell);
						break;

					// **	Ellipse|Rectangle ObjectProc|ObjectState|ObjectLib
					case BlockTypes.ExStart:
					case BlockTypes.ExRestart:
					case BlockTypes.ExAction:

						if ((_drawCell.Block.ExpressionObj as ExObjectExpression).ObjectChartType == ChartTypes.State)
						{
							if (easyTrackActive && _DrawingCache.BlockFillBrush.Color == _DrawingCache.EasyTracNeverBlockFill)
							{
								if (_Project.ControllerCom.FlowchartStatus[_Project.EzTracBlockMapList[EasyTracExecutionOrder][_drawCell.Block.Address].ObjectExecutionOrder].Mode == FlowchartModes.Current)
									_DrawingCache.BlockFillBrush.Color = System.Drawing.Color.DarkOrange;
								else if (_Project.ControllerCom.FlowchartStatus[_Project.EzTracBlockMapList[EasyTracExecutionOrder][_drawCell.Block.Address].ObjectExecutionOrder].Mode == FlowchartModes.Pending)
									_DrawingCache.BlockFillBrush.Color = System.Drawing.Color.LightBlue;
								else if (_Project.ControllerCom.FlowchartStatus[_Project.EzTracBlockMapList[EasyTracExecutionOrder][_drawCell.Block.Address].ObjectExecutionOrder].Mode != FlowchartModes.Off)
									_DrawingCache.BlockFillBrush.Color = System.Drawing.Color.CornflowerBlue;
							}
							this._Draw.OvalBlock_3D(g, this._Cells, _drawCell, this._Selection, _selectedSegment, this._ColorBlocks);
						}
						else
							this._Draw.SquareBlock_3D(g, this._Cells, _drawCell, this._Selection, _selectedSegment, _useSelectionOutline);

						this.FCE_DrawHotSpots(g, _drawCell);
						break;

					// *	Diamond3D ObjectFunction
					case BlockTypes.ExTest:
						this._Draw.DiamondBlock_3D(g, this._Cells, _drawCell, this._Selection, _selectedSegment, _useSelectionOutline);
						this.FCE_DrawHotSpots(g, _drawCell);
						break;

					// * Small Square ObjectTask
					case BlockTypes.ExStop:
						this._Draw.SquareBlock_3D_Small(g, this._Cells, _drawCell, this._Selection, _selectedSegment, _useSelectionOutline);
						this.FCE_DrawHotSpots(g, _drawCell);
						break;

					// * Small Square ObjectAction
					case BlockTypes.ExAbort:
						this._Draw.SquareBlock_3D_Small(g, this._Cells, _drawCell, this._Selection, _selectedSegment, _useSelectionOutline);
						this.FCE_DrawHotSpots(g, _drawCell);
						break;

					default:
#if DEBUG
						throw new Exception(String.Format("Don't know how to draw a {0}", _drawCell.Block.Type));
#else
						throw new Exception(FlowChart_Resources.InternalCompilerErrorBlockId + String.Format("0x{0}", _drawCell.Block.Type));
#endif
				}


				SizeF _TextSize;
				PointF _TextOrigin;

				if (this._DescriptionMode)
				{
					if (_drawCell.InsideText[0].Text == FlowChart_Resources.BlockNoComment)
					{
						this._Draw.BlockText(g, _drawCell.InsideText, this._DrawingCache.BlockDescItalicFont);
					}
					else
					{
						this._Draw.BlockText(g, _drawCell.InsideText, this._DrawingCache.BlockTitleDescFont);
					}
				}
				else
				{
					if (_drawCell.Block.Type == BlockTypes.Message)
					{
						this.Product_MessageBlockPaint(g, _drawCell);
					}
					else
					{
						this._Draw.BlockText(g, _drawCell.InsideText, this._DrawingCache.BlockInsideTextFont);
					}
				}

				this._Draw.BlockText(g, _drawCell.OutsideText, this._DrawingCache.BlockOutsideTextFont);

				this._DrawingCache.BlockTextBrush.Color = this._DrawingCache.BlockText;

				if ((destination == PaintDestination.Screen && App.Config_DisplayBlockNumbers)
					|| (destination == PaintDestination.Magnifier && App.Config_DisplayBlockNumbersInMagnifier))
				{
					switch (_drawCell.Block.GetType().Name)
					{
						case "EnableBlock":
						case "BeginBlock":
						case "FreezeBlock":
							// This is a complicated issue. Since these anchor points 
							// are not documented for the block level, we can't very
							// well ask for the block, but since we know where they are.
							// it doesn't really matter.
							break;

						default:
							string _blockNumberText = _drawCell.Block.FormattedBlockNumber;

							_TextSize = g.MeasureString(_blockNumberText, this._DrawingCache.BlockNumberFont);
							_TextOrigin = new PointF(DrawingMetrics.BlockNumberOffsetX - _TextSize.Width,
													 DrawingMetrics.BlockNumberOffsetY - _TextSize.Height);

							if (_drawCell.Block is TwoDestinationBlock)
							{
								_TextOrigin.Y = DrawingMetrics.BlockNumberOffsetY - _TextSize.Height;
							}
							else
							{
								_TextOrigin.Y = DrawingMetrics.BlockNumberOffsetY2D - _TextSize.Height;
							}

							g.DrawString(_blockNumberText,
										 this._DrawingCache.BlockNumberFont,
										 this._DrawingCache.BlockTextBrush,
										 _TextOrigin);
							break;
					}
				}


				if (_drawCell.Block is TwoDestinationBlock)
				{
					Connection _rightConnection = _drawCell.Block.Connections.Find(Connections.RightSideAnchor_Source);
					Connection _bottomConnection = _drawCell.Block.Connections.Find(Connections.BottomAnchor_Source);

					string _rightBlockCoordinates = String.Empty;
					string _bottomBlockCoordinates = String.Empty;

					if (_rightConnection != null && _rightConnection.DestBlock != null)
					{
						_rightBlockCoordinates = String.Format(FlowChart_Resources.BlockNumberFormat_Nano,
															   App.ColumnNames[_rightConnection.DestBlock.Address.Col],
															   _rightConnection.DestBlock.Address.Row + App.FirstRow);

					}

					if (_bottomConnection != null && _bottomConnection.DestBlock != null)
					{
						_bottomBlockCoordinates = String.Format(FlowChart_Resources.BlockNumberFormat_Nano,
																App.ColumnNames[_bottomConnection.DestBlock.Address.Col],
																_bottomConnection.DestBlock.Address.Row + App.FirstRow);
					}

					if (_rightBlockCoordinates != String.Empty)
					{
						PointF _OutConnectorBlockNumberCoordinates, _OutConnectorWaitCoordinates;

						if (_rightConnection.SourceAnchor == Anchors.BlockRightBottomSide)
						{
							_OutConnectorBlockNumberCoordinates = new PointF(DrawingMetrics.BottomRightConnectorStart.X + 2, DrawingMetrics.BottomRightConnectorStart.Y);
							_OutConnectorWaitCoordinates = DrawingMetrics.BottomRightConnectorWaitOneScan;
						}
						else
						{
							_OutConnectorBlockNumberCoordinates = new PointF(DrawingMetrics.RightConnectorStart.X + 2, DrawingMetrics.RightConnectorStart.Y);
							_OutConnectorWaitCoordinates = DrawingMetrics.RightConnectorWaitOneScan;
						}

						g.DrawString(_rightBlockCoordinates,
									 this._DrawingCache.BlockNumberFont,
									 this._DrawingCache.BlockTextBrush,
									 _OutConnectorBlockNumberCoordinates);

						if (_rightConnection.OneScanWait)
						{
							g.DrawString(FlowChart_Resources.BlockConnector_WaitOneScan_Indicator,
										 this._DrawingCache.BlockNumberFont,
										 this._DrawingCache.BlockTextBrush,
										 _OutConnectorWaitCoordinates.X,
										 _OutConnectorWaitCoordinates.Y + (_drawCell.Block.Height - 1)
										 * DrawingMetrics.CellSize.Height);
						}
					}

					if (_bottomBlockCoordinates != String.Empty)
					{
						g.DrawString(_bottomBlockCoordinates,
									 this._DrawingCache.BlockNumberFont,
									 this._DrawingCache.BlockTextBrush,
									 DrawingMetrics.OutConnectorBlockNumber.X,
									 DrawingMetrics.OutConnectorBlockNumber.Y + (_drawCell.Block.Height - 1)
									 * DrawingMetrics.CellSize.Height);

						if (_bottomConnection.OneScanWait)
						{
							g.DrawString(FlowChart_Resources.BlockConnector_WaitOneScan_Indicator,
										 this._DrawingCache.BlockNumberFont,
										 this._DrawingCache.BlockTextBrush,
										 DrawingMetrics.OutConnectorWaitOneScan.X,
										 DrawingMetrics.OutConnectorWaitOneScan.Y + (_drawCell.Block.Height - 1)
										 * DrawingMetrics.CellSize.Height);
						}
					}
				}
				else
				{
					Connection _outConnection = _drawCell.Block.Connections.Find(Connections.OutConnection);

					if (_outConnection != null && _outConnection.DestBlock != null)
					{
						g.DrawString(String.Format(FlowChart_Resources.BlockNumberFormat_Nano,
												   App.ColumnNames[_outConnection.DestBlock.Address.Col],
												   _outConnection.DestBlock.Address.Row + App.FirstRow),
									 this._DrawingCache.BlockNumberFont,
									 this._DrawingCache.BlockTextBrush,
									 DrawingMetrics.OutConnectorBlockNumber.X,
									 DrawingMetrics.OutConnectorBlockNumber.Y + (_drawCell.Block.Height - 1)
									 * DrawingMetrics.CellSize.Height);
					}
				}

				if (_dy != 0)
				{
					g.TranslateTransform(0, _dy);
				}
			}
		}

		internal override void BlockMagnifierSizeChanged()
		{
			this.FCE_PaintBlockToBitmap();
		}

		#region Event Handlers

		#region Paint Events

		#region Drawing Objects: Row Selector, Column Selector

		private void RowSelectorPnl_Paint(object sender, PaintEventArgs e)
		{
			if (this._DrawingCache.RulerFillBrush == null)
				return;

			App.PaintTrace.TraceEvent(TraceEventType.Verbose, (int)PaintTraceIds.RowHeaders,
									  "Row Selector Paint");

			Graphics _g = e.Graphics;

			float _Y = 0;
			float _CellHeight = (float)(DrawingMetrics.CellSize.Height * this.FlowChartContainer.Zoom.sy);

			StringFormat _sf = new StringFormat();
			_sf.LineAlignment = StringAlignment.Center;
			_sf.Alignment = StringAlignment.Center;

			int StartRow = this.FlowChartContainer.TopRow;
			int EndRow = this.FlowChartContainer.BottomRow;

			for (int _Row = StartRow; _Row <= EndRow; _Row++)
			{
				_Y = (int)((_Row - (float)this.FlowChartContainer.VerticalScrollBar.RowValue) * _CellHeight);
				_g.TranslateTransform(0, _Y);
				Rectangle _Rect = new Rectangle(0, 0, this.RowSelectorPnl.Width, Convert.ToInt32(_CellHeight));
				_g.FillRectangle(this._DrawingCache.RulerFillBrush, _Rect);
				_g.DrawRectangle(this._DrawingCache.RulerEdgePen, _Rect);
				_g.DrawString(Convert.ToString(_Row + App.FirstRow), this._DrawingCache.RulerFont, this._DrawingCache.RulerTextBrush, _Rect, _sf);
				_g.TranslateTransform(0, -_Y);
			}
		}

		private void ColSelectorPnl_Paint(object sender, PaintEventArgs e)
		{
			if (this._DrawingCache.RulerFillBrush == null || this._NoPaint)
				return;

			App.PaintTrace.TraceEvent(TraceEventType.Verbose, (int)PaintTraceIds.ColHeaders,
									  "Column Selector Paint");

			Graphics _g = e.Graphics;

			_g.FillRectangle(this._DrawingCache.RulerFillBrush, new Rectangle(0, 0, 20, 20)); // corner spot
			_g.DrawRectangle(this._DrawingCache.RulerEdgePen, new Rectangle(1, 1, 18, 18)); // corner spot
			float _X = 0;
			float _CellWidth = (float)(DrawingMetrics.CellSize.Width * this.FlowChartContainer.Zoom.sx);

			StringFormat _sf = new StringFormat();
			_sf.LineAlignment = StringAlignment.Center;
			_sf.Alignment = StringAlignment.Center;

			for (int x = this.FlowChartContainer.LeftCol; x < this.FlowChartContainer.RightCol + 1; x++)
			{
				_X = (int)((x - (float)this.FlowChartContainer.HorizontalScrollBar.ColumnValue) * _CellWidth) + 21;
				_g.TranslateTransform(_X, 0);
				Rectangle _Rect = new Rectangle(0, 0, Convert.ToInt32(_CellWidth), this.ColSelectorPnl.Height);
				_g.FillRectangle(this._DrawingCache.RulerFillBrush, _Rect);
				_g.DrawRectangle(this._DrawingCache.RulerEdgePen, _Rect);
				_g.DrawString(App.ColumnNames[x], this._DrawingCache.RulerFont, this._DrawingCache.RulerTextBrush, _Rect, _sf);
				_g.TranslateTransform(-_X, 0);
			}
		}

		#endregion

		#region Scrol Bars

		private void HorizontalScrollEvent(object sender, EventArgs e)
		{
			App.PaintTrace.TraceEvent(TraceEventType.Verbose,
									  (int)PaintTraceIds.Scrolling,
									  String.Format("Horizontal Scroll to {0}",
														this.FlowChartContainer.HorizontalScrollBar.ColumnValue));

			if (this._RowColSelectorVisible)
				this.ColSelectorPnl.Invalidate();

			this.Invalidate(RedrawModes.ViewPort);
		}

		private void VerticalScrollEvent(object sender, EventArgs e)
		{
			App.PaintTrace.TraceEvent(TraceEventType.Verbose,
									  (int)PaintTraceIds.Scrolling,
									  String.Format("Vertical Scroll to {0}",
														this.FlowChartContainer.VerticalScrollBar.RowValue));

			if (this._RowColSelectorVisible)
				this.RowSelectorPnl.Invalidate();

			this.Invalidate(RedrawModes.ViewPort);
		}

		#endregion
		#endregion

		#region Mouse Actions

		#region Drawing Objects: Row Selector, Column Selector
		private void RowSelectorPnl_MouseDown(object sender, MouseEventArgs e)
		{
			if (this._Host.ActiveMdiChild != this)
			{
				this.Activate();
			}
		}

		private void RowSelectorPnl_MouseClick(object sender, MouseEventArgs e)
		{
			if (this._GridMode == GridModes.Debug
				|| this._InProcessLine.Count > 0)
			{

				return;
			}

			float _Y = 0;
			float _CellHeight = (float)(DrawingMetrics.CellSize.Height * this.FlowChartContainer.Zoom.sy);

			int StartRow = this.FlowChartContainer.TopRow;
			int EndRow = this.FlowChartContainer.BottomRow + 1;

			for (int _Row = StartRow; _Row < EndRow; _Row++)
			{
				_Y = (int)((_Row - this.FlowChartContainer.VerticalScrollBar.RowValue) * _CellHeight);
				RectangleF _Rect = new RectangleF(0, _Y, this.RowSelectorPnl.Width, _CellHeight);

				if (Rectangle.Ceiling(_Rect).Contains(e.Location))
				{
					_Mouse.Row = _Row;
					break;
				}
			}

			App.PaintTrace.TraceEvent(TraceEventType.Verbose,
									  (int)PaintTraceIds.MouseEvents,
									  String.Format("Mouse Click on Row Selector Panel @ Row {0}",
														_Mouse.Row));

			if (!_KeyDown[_Key.Control]
				&& Selection_ItemsSelected)
				this.Selection_Clear();

			this.Selection_AddRow(_Mouse.Row);

			_Selection.AffectedCells.Redraw();

			if (e.Button == MouseButtons.Left)
			{
			}
			else if (e.Button == MouseButtons.Right)
			{
				// Disable Insert_Row_Before (0) if this were first row
				// or if max# rows reached.
				_RowSelectorPopUpMenu.Items[0].Enabled
					= (this.FlowChartContainer.NumberOfRows < App.Product.MaxNumberRows
					   && _Mouse.Row > 0);

				// Disable Insert_Row_After (#1) if max# rows reached,
				// there's always room to insert after
				_RowSelectorPopUpMenu.Items[1].Enabled
					= (this.FlowChartContainer.NumberOfRows < App.Product.MaxNumberRows);

				// Disable Delete_Row (#2) if this is first row
				// or if outside active area
				_RowSelectorPopUpMenu.Items[2].Enabled
					= (_Mouse.Row > 0 && _Mouse.Row <= this.ChartExtent.Row);

				// Disable DeleteRowContents (#3) if selected range is empty
				_RowSelectorPopUpMenu.Items[3].Enabled
					= (!_Selection.IsEmpty(_Cells));

				Point _Pt = this.PointToScreen(new Point(e.X, e.Y));
				_RowSelectorPopUpMenu.Show(_Pt.X + this.RowSelectorPnl.Width - 5, _Pt.Y);
			}
		}

		private void ColSelectorPnl_MouseClick(object sender, MouseEventArgs e)
		{
			if (this._GridMode == GridModes.Debug)
				return;

			float _X = 0;
			float _CellWidth = (float)(DrawingMetrics.CellSize.Width * this.FlowChartContainer.Zoom.sx);

			for (int x = 0; x < this.FlowChartContainer.RightCol + 1; x++)
			{
				_X = (int)((x - this.FlowChartContainer.HorizontalScrollBar.ColumnValue) * _CellWidth) + 21;
				RectangleF _Rect = new RectangleF(_X, 0, _CellWidth, this.ColSelectorPnl.Height);

				if (Rectangle.Ceiling(_Rect).Contains(e.Location))
				{
					_Mouse.Col = x;
					break;
				}
			}

			App.PaintTrace.TraceEvent(TraceEventType.Verbose,
									  (int)PaintTraceIds.MouseEvents,
									  String.Format("Mouse Click, Column Selector Panel X={0}, Column Selected={1}",
														e.X, _Mouse.Col));

			if (e.Button == MouseButtons.Left)
			{
				if (!_KeyDown[_Key.Control]
					&& Selection_ItemsSelected)
					this.Selection_Clear();

				// (0,0 - offscreen) Calibration corner image selected
				if (e.X < 22)
				{
					for (int r = 0; r < this.FlowChartContainer.NumberOfRows; r++)
					{
						for (int c = 0; c < this.FlowChartContainer.NumberOfCols; c++)
						{
							Selection_AddCell(new BlockAddress(r, c));

							if (!_Selection.Rows.Contains(r))
								_Selection.Rows.Add(r);

							if (!_Selection.Columns.Contains(c))
								_Selection.Columns.Add(c);
						}
					}
					this.Invalidate(RedrawModes.ViewPort);
				}
				else
				{
					if (!_Selection.Columns.Contains(_Mouse.Col))
						this.Selection_AddColumn(_Mouse.Col);

					_Selection.AffectedCells.Redraw();
				}
			}
		}

		/// <summary>
		/// Deletes all rows in the select range, and everything within them.
		/// These are real deletes. Any changes they make to this document
		/// cannot be undone!
		/// </summary>
		private void mnuRowDeleteContents(object sender, EventArgs e)
		{
			this.Selection_Delete(EditOpTypes.Delete,
								  /*deleteHotSpots*/ false,
								  /*deleteBlocks*/ true,
								  /*deleteLines*/ true);

			_Recorder.EraseAll();
		}

		private void mnuRowDelete(object sender, EventArgs e)
		{
			this.RowDelete(_Mouse.Row);
		}

		private void mnuRowInsertBefore(object sender, System.EventArgs e)
		{
			System.Diagnostics.Debug.Assert(_Mouse.Row > 0, "_Mouse.Row > 0");
			this.RowInsertAt(_Mouse.Row);
			_Selection.SelRectP.Defined = false;
			_Mouse.DragMode = ObjectDragModes.None;
			_Selection = new Selections();
			_Selection.AffectedCells = new RedrawCellList(this);
			this.EditMenuItemEnable(false, EditMenuItems.Cut | EditMenuItems.Copy);
			this.Invalidate(RedrawModes.All);
		}

		private void mnuRowInsertAfter(object sender, System.EventArgs e)
		{
			this.RowInsertAt(_Mouse.Row + 1);
			_Selection.SelRectP.Defined = false;
			_Mouse.DragMode = ObjectDragModes.None;
			_Selection = new Selections();
			_Selection.AffectedCells = new RedrawCellList(this);
			this.EditMenuItemEnable(false, EditMenuItems.Cut | EditMenuItems.Copy);
			this.Invalidate(RedrawModes.All);
		}
		#endregion
		#endregion

		#endregion

	}
}
