using System;
using System.Diagnostics;
using System.Windows.Forms;

using AppUtilities;

using BusinessObjects;

namespace TELRITRO.Brarara
{
	/// <summary>(BraraRa) Form used to edit flowcharts that are shown in a <see cref="ChartContainerControl"/>.</summary>
	/// <seealso cref="FrmLogicEditorBase"/>
	internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
	{
		#region Methods
		#region InProcessLine Methods
		/// <summary>(FlowChart) Add a segment to <see cref="_InProcessLine"/>.</summary>
		/// <param name="paintFlag">Flag to indicate that the flowchart should be redrawn after this new segment is added.</param>
		/// <param name="connectFlag">Flag to indicate if the connection should be made in the collection in <see cref="BusinessObjects.Block.Connections"/> if the new segment completes the connection.</param>
		/// <param name="recordFlag">(BusinessObjects) Flag to indicate if the connection should be recorded.</param>
		/// <param name="ingnoreSelectionFlag">Flag to indicate if the check for possible block movement should be ignored when checking for errors which could prevent the segment from being added.</param>
		/// <param name="displayErrorFlag">Flag to indicate if an error message should be shown if the segment cannot be added because of an error.</param>
		private void IPL_ExtendbyOne(bool paintFlag, bool connectFlag, bool recordFlag, bool ingnoreSelectionFlag, bool displayErrorFlag)
		{
			Segment _TempSegment;
			// Auto marks the hop-over case: the line leaves the right side of the start block and
			// comes back into that same block's terminal as one Orthogonal segment, so the edge
			// checks and the step table in IPL_NextSegment are skipped.
			if (this._Direction == Directions.Auto)
			{ // Start Hop Over Code
				// The error flag is cleared here because this path never calls IPL_NextSegment,
				// which is the only other place that sets or clears it for a single step.
				this._IPLError = false;
				// Hop over from the side of the start block back into its own terminal
				_TempSegment = new Segment(
					new SegmentPoint(true, false, Anchors.BlockRightSide, this._InProcessSegmentStart.Address),
					new SegmentPoint(false, true, Anchors.BlockTop, this._InProcessSegmentStart.Address),
					LineTypes.Orthogonal,
					Directions.Auto);
			}
			else
			{ // End Hop Over Code
				bool _Error;
				// Start Edge Checks
				_Error = false;
				// These checks stop a step from leaving the grid when the start point already sits
				// on the matching outer edge of a cell in the first or last row or column. They
				// return without setting _IPLError, so a caller looping on that flag keeps going,
				// but the in-process line does not change.
				switch (this._Direction)
				{
					case Directions.Up:
						if (FCEUtil.OnTheTop(this._InProcessSegmentStart.Anchor) == true && this._InProcessSegmentStart.Address.Row == 0) { _Error = true; }
						break;
					case Directions.Down:
						if (FCEUtil.OnTheBottom(this._InProcessSegmentStart.Anchor) == true && this._InProcessSegmentStart.Address.Row == App.Product.MaxRowIndex) { _Error = true; }
						break;
					case Directions.Left:
						if (FCEUtil.OnTheLeft(this._InProcessSegmentStart.Anchor) == true && this._InProcessSegmentStart.Address.Col == 0) { _Error = true; }
						break;
					case Directions.Right:
						if (FCEUtil.OnTheRight(this._InProcessSegmentStart.Anchor) == true && this._InProcessSegmentStart.Address.Col == App.Product.MaxColIndex) { _Error = true; }
						break;
				}
				if (_Error == true) { return; }
				// End Edge Checks
				// Gets the next segment
				this._IPLError = false;
				// IPL_NextSegment returns Segment.Empty for both a grid-edge stop and a rule
				// violation. Either way the step is treated as a failure, so IPL_ExtendbyMany
				// stops its loop.
				_TempSegment = this.IPL_NextSegment(this._InProcessSegmentStart, this._Direction, displayErrorFlag, ingnoreSelectionFlag);
				if (_TempSegment == Segment.Empty)
				{
					this._IPLError = true;
					return;
				}
				// Toggle any crossovers
				this.IPL_ToggleCrossOver(_TempSegment, true);
				// Crossovers are toggled both against segments already placed in the chart and
				// against the line being drawn, so a line that crosses itself is marked too.
				this.IPL_ToggleCrossOver(_TempSegment, this._InProcessLine, true);
				// Checks for unnecessary passes
				foreach (Segment _InProcessLineSegment in this._InProcessLine)
				{
					// A segment with the same start, end and direction as one already on the line
					// only retraces it. It is kept but marked Overlay, while a reversed segment
					// (end to start) is rejected below.
					if ((_InProcessLineSegment.Start == _TempSegment.Start) && (_InProcessLineSegment.End == _TempSegment.End) && (_InProcessLineSegment.Direction == _TempSegment.Direction))
					{
						// Segment passes over another segment.
						_TempSegment.Overlay = true;
					}
					// A reversed match means the new step would double back along a segment of
					// this same line. That is refused before any stored connector is checked.
					if ((_InProcessLineSegment.End == _TempSegment.Start) && (_InProcessLineSegment.Start == _TempSegment.End))
					{
						// Segment overlays another segment. May be both directions.
						if (displayErrorFlag == true)
						{
							MessageBox.Show(FlowChart_Resources.Error_InProcessLineOverlay, FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						this._IPLError = true;
						return;
					}
				}
				// Stored segments are looked up in both the start cell and the end cell of the new
				// step, because a segment between two cells may be registered under either one.
				foreach (Segment _FCESegment in this._Cells[_TempSegment.Start.Address].Segments)
				{
					if ((_FCESegment.Start == _TempSegment.Start) && (_FCESegment.End == _TempSegment.End) && (_FCESegment.Direction == _TempSegment.Direction))
					{
						// Segment passes over another segment.
						_TempSegment.Overlay = true;
					}
					if ((_FCESegment.End == _TempSegment.Start) && (_FCESegment.Start == _TempSegment.End))
					{
						// Segment overlays another segment. May be both directions.
						if (displayErrorFlag == true)
						{
							MessageBox.Show(FlowChart_Resources.Error_LineOverlay, FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						this._IPLError = true;
						return;
					}
				}
				foreach (Segment _FCESegment in this._Cells[_TempSegment.End.Address].Segments)
				{
					if ((_FCESegment.Start == _TempSegment.Start) && (_FCESegment.End == _TempSegment.End) && (_FCESegment.Direction == _TempSegment.Direction))
					{
						// Segment passes over another segment.
						_TempSegment.Overlay = true;
					}
					if ((_FCESegment.End == _TempSegment.Start) && (_FCESegment.Start == _TempSegment.End))
					{
						// Segment overlays another segment. May be both directions.
						if (displayErrorFlag == true)
						{
							MessageBox.Show(FlowChart_Resources.Error_LineOverlay, FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						this._IPLError = true;
						return;
					}
				}
				// Corner Section
				// If we're changing direction, we need to make corners on both the last segment and the new segment
				if ((this._InProcessLine.Count > 0) && (_TempSegment.Direction != this._InProcessLine[this._InProcessLine.Count - 1].Direction))
				{
					// Sets the corner value for both segments
					_TempSegment.Start.Corner = true;
					this._InProcessLine[this._InProcessLine.Count - 1].End.Corner = true;
					this._InProcessLine[this._InProcessLine.Count - 1].End.CrossOver = false;
				}
				if (paintFlag == true)
				{
					// Scrolling follows only the axis of movement, so a vertical step never shifts
					// the horizontal scroll position.
					if ((_TempSegment.Direction == Directions.Down) || (_TempSegment.Direction == Directions.Up))
					{
						FlowChartContainer.ScrollVertical(false, _TempSegment.End.Address);
					}
					if ((_TempSegment.Direction == Directions.Left) || (_TempSegment.Direction == Directions.Right))
					{
						FlowChartContainer.ScrollHorizontal(false, _TempSegment.End.Address);
					}
				}
			} // End Hop Over Code
			// The start point moves to the new end before completion is checked.
			// IPL_CompleteConnection resets _InProcessSegmentStart, so doing these steps the other
			// way round would overwrite that reset.
			this._InProcessLine.Add(_TempSegment);
			this._InProcessSegmentStart = _TempSegment.End;
			// An end point flagged End, such as a block terminal, finishes the connector during
			// this same step. After that, _InProcessLine has been replaced by a new empty list,
			// but _TempSegment is still valid for the redraw below.
			if (_TempSegment.End.End) this.IPL_CompleteConnection(paintFlag, connectFlag, recordFlag);
			if (paintFlag == true)
			{
				// Redraws only the 2 cells that need to be redrawn
				if (_TempSegment.Start.Address == _TempSegment.End.Address)
				{
					this.RedrawCell(_TempSegment.Start.Address);
				}
				else
				{
					this.RedrawCell(_TempSegment.Start.Address);
					this.RedrawCell(_TempSegment.End.Address);
				}
			}
		}
		/// <summary>(FlowChart) Create a group of segments on <see cref="_InProcessLine"/>.</summary>
		/// <param name="paintFlag">Flag to indicate that the flowchart should be redrawn after the segments are added.</param>
		/// <param name="connectFlag">Flag to indicate if the connection should be made in the collection in <see cref="BusinessObjects.Block.Connections"/> if the new segments complete a connection.</param>
		/// <param name="recordFlag">(BusinessObjects) Flag to indicate if the connection should be recorded.</param>
		private void IPL_ExtendbyMany(bool paintFlag, bool connectFlag, bool recordFlag)
		{
			// The tail is the end of the last segment, or the pending start point while the line
			// is still empty.
			Anchors _TailAnchor = Anchors.None;
			Cell _TailCell = null;
			if (this._InProcessLine.Count == 0)
			{
				_TailAnchor = this._InProcessSegmentStart.Anchor;
				_TailCell = this._Cells[this._InProcessSegmentStart.Address];
			}
			else
			{
				_TailAnchor = this._InProcessLine[this._InProcessLine.Count - 1].End.Anchor;
				_TailCell = this._Cells[this._InProcessLine[this._InProcessLine.Count - 1].End.Address];
			}
			// A straight run can follow only one axis. When both row and column differ, for
			// example going from (2,3) to (5,7), the whole path is handed to the auto-router.
			if ((this._Mouse.Col != _TailCell.Address.Col) && (this._Mouse.Row != _TailCell.Address.Row))
			{
				// Row and Col changed simultaneously
				this.IPL_AutoRoute();
				return;
			}
			else if ((this._Mouse.Row == _TailCell.Address.Row) && (this._Mouse.Col == _TailCell.Address.Col) && this._Mouse.Anchor == _TailAnchor)
			{
				// Same exact starting point
				return;
			}
			// The measurement gives a single direction and a step count. A count of 3 to the right
			// means three calls to IPL_ExtendbyOne.
			Measurement _MeasureResult = FCEUtil.MeasureDistance(_TailCell.Address, _TailAnchor, new BusinessObjects.BlockAddress(this._Mouse.Row, this._Mouse.Col), this._Mouse.Anchor);
			if (_MeasureResult.Direction == Directions.None)
			{
				this.IPL_AutoRoute();
				return;
			}
			// The direction is stored in a field because IPL_ExtendbyOne reads it from there, not
			// from a parameter.
			this._Direction = _MeasureResult.Direction;
			this._IPLError = false;
			for (int _Count = 0; _Count < _MeasureResult.Segments; _Count++)
			{
				// Block-movement checks are always applied and errors are always shown for
				// mouse-driven extension.
				this.IPL_ExtendbyOne(paintFlag, connectFlag, recordFlag, false, true);
				// The loop stops at the first refused step, so the line keeps every step that was
				// already added before the failure.
				if (this._IPLError == true || this._InProcessSegmentStart.Anchor == Anchors.None) return;
			}
		}
		/// <summary>(FlowChart) Determines a new segment based on a starting point and a direction.</summary>
		/// <param name="segmentStartPoint">A <see cref="SegmentPoint"/> object specifying the starting point of the currently running segment.</param>
		/// <param name="direction">An <see cref="AppUtilities.Directions"/> enumeration specifying the direction(s) from the starting point to the ending point.</param>
		/// <param name="displayErrors">Flag to indicate if any errors should be displayed to the user using a <see cref="MessageBox"/>.</param>
		/// <param name="ignoreSelectionFlag">Flag to indicate if the check for possible block movement should be ignored when checking for errors which could prevent the segment from being added.</param>
		/// <returns>A <see cref="Segment"/> object specifying the name segment if it valid or Segment.Empty if the segment could not be created.</returns>
		/// <seealso cref="Segment.Empty"/>
		private Segment IPL_NextSegment(SegmentPoint segmentStartPoint, Directions direction, bool displayErrors, bool ignoreSelectionFlag)
		{
			Debug.Assert(!segmentStartPoint.IsEmpty(), "!startPoint.IsEmpty()");
			Debug.Assert(direction == Directions.Up || direction == Directions.Down || direction == Directions.Left || direction == Directions.Right, "Direction == Up|Down|Left|Right");
			String _Error = String.Empty;
			SegmentPoint _EndSegment = new SegmentPoint();
			BlockAddress _RootCell;
			BlockAddress _LastCell;
			// The result comes from a table keyed on anchor and direction. Moving toward an outer
			// edge of a cell crosses into the neighbouring cell, and moving inward stays in the
			// same cell at the next anchor. For example, BottomMiddle going Down becomes TopMiddle
			// one row lower.
			switch (segmentStartPoint.Anchor)
			{
				case Anchors.TopLeft:
					#region Anchors.TopLeft
					switch (direction)
					{
						#region Directions.Up
						case Directions.Up:
							_EndSegment.Anchor = Anchors.BottomLeft;
							if (segmentStartPoint.Address.Row == 0)
							{
								// A grid-edge stop leaves _Error empty, so the step fails silently
								// with no message and without setting _IPLError.
								goto end; // TOO CLOSE TO TOP
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row - 1, segmentStartPoint.Address.Col).Address;
							}
							break;
						#endregion
						#region Directions.Down
						case Directions.Down:
							_EndSegment.Anchor = Anchors.Left;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Left
						case Directions.Left:
							_EndSegment.Anchor = Anchors.TopRight;
							if (segmentStartPoint.Address.Col == 0)
							{
								goto end; // TOO CLOSE TO LEFT SIDE
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row, segmentStartPoint.Address.Col - 1).Address;
							}
							break;
						#endregion
						#region Directions.Right
						case Directions.Right:
							_EndSegment.Anchor = Anchors.TopCenter;
							_EndSegment.Address = segmentStartPoint.Address;
							// On a multi-cell block, a line running along the top may only pass
							// beyond the root cell. This check is skipped while the block is part
							// of a selection being moved, or when the caller asks for it to be
							// ignored.
							_RootCell = FCEUtil.GetRootCellAddress(this._Cells, segmentStartPoint.Address);
							// Only needs checking if block move operation is not ongoing
							if (this._Cells.ContainsBlock(segmentStartPoint.Address) &&
								ignoreSelectionFlag == false && _Selection.HasBlock(_RootCell) == false)
							{
								if (_RootCell != _EndSegment.Address)
								{
									// Can't continue a line into the middle or end of a multi cell block.
									_Error = String.Format(FlowChart_Resources.Error_InProcessLine_MultiCellBlockConnect, FCEUtil.BlockTitle(this._Cells[_RootCell].Block.Type));
									goto end;
								}
							}
							break;
						#endregion
						default:
							break;
					}
					break;
					#endregion
				case Anchors.TopCenter:
					#region Anchors.TopMiddle
					switch (direction)
					{
						#region Directions.Up
						case Directions.Up:
							_EndSegment.Anchor = Anchors.BottomCenter;
							if (segmentStartPoint.Address.Row == 0)
							{
								goto end; // TOO CLOSE TO TOP
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row - 1, segmentStartPoint.Address.Col).Address;
							}
							break;
						#endregion
						#region Directions.Down
						case Directions.Down:
							_EndSegment.Anchor = Anchors.Center;
							_EndSegment.Address = segmentStartPoint.Address;
							// Target cell mustn't be a block
							if (this._Cells.ContainsBlock(segmentStartPoint.Address) && (ignoreSelectionFlag == false || _Selection.HasBlock(_EndSegment.Address) == false))
							{
								if (this._Cells[_EndSegment.Address].Block.IncomingConnectionsAllowed == false)
								{
									// Can't connect to this block type
									_Error = String.Format(FlowChart_Resources.Error_InProcessLine_NoConnection, FCEUtil.BlockTitle(this._Cells[_EndSegment.Address].Block.Type));
									goto end;
								}
								// Going down from TopMiddle into a block that allows incoming
								// connections turns the end point into that block's Terminal and
								// marks it as the end, which makes IPL_ExtendbyOne complete the
								// connector.
								_EndSegment.Anchor = Anchors.BlockTop;
								// Ends the loop
								_EndSegment.End = true;
							}
							break;
						#endregion
						#region Directions.Left
						case Directions.Left:
							_EndSegment.Anchor = Anchors.TopLeft;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Right
						case Directions.Right:
							_EndSegment.Anchor = Anchors.TopRight;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						default:
							break;
					}
					break;
					#endregion
				case Anchors.TopRight:
					#region Anchors.TopRight
					switch (direction)
					{
						#region Directions.Up
						case Directions.Up:
							_EndSegment.Anchor = Anchors.BottomRight;
							if (segmentStartPoint.Address.Row == 0)
							{
								goto end; // TOO CLOSE TO TOP
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row - 1, segmentStartPoint.Address.Col).Address;
							}
							break;
						#endregion
						#region Directions.Down
						case Directions.Down:
							_EndSegment.Anchor = Anchors.Right;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Left
						case Directions.Left:
							_EndSegment.Anchor = Anchors.TopCenter;
							_EndSegment.Address = segmentStartPoint.Address;
							_RootCell = FCEUtil.GetRootCellAddress(this._Cells, segmentStartPoint.Address);
							// Only needs checking if block move operation is not ongoing
							if (this._Cells.ContainsBlock(segmentStartPoint.Address) && ignoreSelectionFlag == false && _Selection.HasBlock(_RootCell) == false)
							{
								if (_RootCell != _EndSegment.Address)
								{
									// Can't continue a line into the middle or end of a multi cell block.
									_Error = String.Format(FlowChart_Resources.Error_InProcessLine_MultiCellBlockConnect, FCEUtil.BlockTitle(this._Cells[_RootCell].Block.Type));
									goto end;
								}
							}
							break;
						#endregion
						#region Directions.Right
						case Directions.Right:
							_EndSegment.Anchor = Anchors.TopLeft;
							// The right-hand limit here uses the container's NumberOfCols, while
							// IPL_ExtendbyOne uses App.Product.MaxColIndex. The two checks match
							// only when those values agree.
							if (segmentStartPoint.Address.Col == this.FlowChartContainer.NumberOfCols - 1)
							{
								goto end; // TOO CLOSE TO RIGHT SIDE
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row, segmentStartPoint.Address.Col + 1).Address;
							}
							break;
						#endregion
						default:
							break;
					}
					break;
					#endregion
				case Anchors.Right:
					#region Anchors.MiddleRight
					switch (direction)
					{
						#region Directions.Up
						case Directions.Up:
							_EndSegment.Anchor = Anchors.TopRight;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Down
						case Directions.Down:
							_EndSegment.Anchor = Anchors.BottomRight;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Left
						case Directions.Left:
							_EndSegment.Anchor = Anchors.Center;
							_EndSegment.Address = segmentStartPoint.Address;
							// Target cell mustn't be a block
							if (this._Cells.ContainsBlock(segmentStartPoint.Address) && ignoreSelectionFlag == false && _Selection.HasBlock(segmentStartPoint.Address) == false)
							{
								_Error = FlowChart_Resources.Error_InProcessLine_ToBlockGeneric;
								goto end;
							}
							break;
						#endregion
						#region Directions.Right
						case Directions.Right:
							_EndSegment.Anchor = Anchors.Left;
							if (segmentStartPoint.Address.Col == this.FlowChartContainer.NumberOfCols - 1)
							{
								goto end; // TOO CLOSE TO RIGHT SIDE
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row, segmentStartPoint.Address.Col + 1).Address;
							}
							break;
						#endregion
						default:
							break;
					}
					break;
					#endregion
				case Anchors.BlockRightSide:
					#region Anchors.RightHdnHop
					// Hop anchors are exits on the right side, so Right is the only direction they
					// accept. Any other direction produces an end point with no anchor or address
					// set.
					Debug.Assert(direction == Directions.Right, "direction == Directions.Right");
					// Can only extend right to exit this position.
					switch (direction)
					{
						#region Directions.Right
						case Directions.Right:
							_EndSegment.Anchor = Anchors.Right;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						default:
							break;
					}
					break;
					#endregion
				case Anchors.BlockRightBottomSide:
					#region Anchors.RightHop
					Debug.Assert(direction == Directions.Right, "direction == Directions.Right");
					// Can only extend right to exit this position.
					switch (direction)
					{
						#region Directions.Right
						case Directions.Right:
							_EndSegment.Anchor = Anchors.BottomRight;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						default:
							break;
					}
					break;
					#endregion
				case Anchors.BottomRight:
					#region Anchors.BottomRight
					switch (direction)
					{
						#region Directions.Up
						case Directions.Up:
							_EndSegment.Anchor = Anchors.Right;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Down
						case Directions.Down:
							_EndSegment.Anchor = Anchors.TopRight;
							// The bottom limit here uses App.Product.MaxNumberRows - 1. The edge
							// check in IPL_ExtendbyOne uses MaxRowIndex for the same purpose.
							if (segmentStartPoint.Address.Row == App.Product.MaxNumberRows - 1)
							{
								goto end; // TOO CLOSE TO BOTTOM
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row + 1, segmentStartPoint.Address.Col).Address;
							}
							break;
						#endregion
						#region Directions.Left
						case Directions.Left:
							_EndSegment.Anchor = Anchors.BottomCenter;
							_EndSegment.Address = segmentStartPoint.Address;
							// Along the bottom edge the rule is based on the last cell of the
							// block instead of the root cell, so moving left or right may only
							// leave from that end.
							_LastCell = FCEUtil.GetLastCellAddress(this._Cells, segmentStartPoint.Address);
							// Only needs checking if block move operation is not ongoing
							if (this._Cells.ContainsBlock(segmentStartPoint.Address) && ignoreSelectionFlag == false && _Selection.HasBlock(_LastCell) == false)
							{
								if (_LastCell != _EndSegment.Address)
								{
									// Can't continue a line into the middle or end of a multi cell block.
									_Error = String.Format(FlowChart_Resources.Error_InProcessLine_MultiCellBlockConnect, FCEUtil.BlockTitle(this._Cells[_LastCell].Block.Type));
									goto end;
								}
							}
							break;
						#endregion
						#region Directions.Right
						case Directions.Right:
							_EndSegment.Anchor = Anchors.BottomLeft;
							if (segmentStartPoint.Address.Col == this.FlowChartContainer.NumberOfCols - 1)
							{
								goto end; // TOO CLOSE TO RIGHT SIDE
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row, segmentStartPoint.Address.Col + 1).Address;
							}
							break;
						#endregion
						default:
							break;
					}
					break;
					#endregion
				case Anchors.BottomCenter:
					#region Anchors.BottomMiddle
					switch (direction)
					{
						#region Directions.Up
						case Directions.Up:
							_EndSegment.Anchor = Anchors.Center;
							_EndSegment.Address = segmentStartPoint.Address;
							// Target cell musn't be a block
							if (this._Cells.ContainsBlock(_EndSegment.Address) && ignoreSelectionFlag == false && _Selection.HasBlock(segmentStartPoint.Address) == false)
							{
								_Error = FlowChart_Resources.Error_InProcessLineToOutgoingConnection;
								goto end;
							}
							break;
						#endregion
						#region Directions.Down
						case Directions.Down:
							_EndSegment.Anchor = Anchors.TopCenter;
							if (segmentStartPoint.Address.Row == App.Product.MaxNumberRows - 1)
							{
								goto end; // TOO CLOSE TO BOTTOM
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row + 1, segmentStartPoint.Address.Col).Address;
							}
							break;
						#endregion
						#region Directions.Left
						case Directions.Left:
							_EndSegment.Anchor = Anchors.BottomLeft;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Right
						case Directions.Right:
							_EndSegment.Anchor = Anchors.BottomRight;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						default:
							break;
					}
					break;
					#endregion
				case Anchors.BottomLeft:
					#region Anchors.BottomLeft
					switch (direction)
					{
						#region Directions.Up
						case Directions.Up:
							_EndSegment.Anchor = Anchors.Left;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Down
						case Directions.Down:
							_EndSegment.Anchor = Anchors.TopLeft;
							if (segmentStartPoint.Address.Row == App.Product.MaxNumberRows - 1)
							{
								goto end; // TOO CLOSE TO BOTTOM
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row + 1, segmentStartPoint.Address.Col).Address;
							}
							break;
						#endregion
						#region Directions.Left
						case Directions.Left:
							_EndSegment.Anchor = Anchors.BottomRight;
							if (segmentStartPoint.Address.Col == 0)
							{
								goto end; // TOO CLOSE TO LEFT SIDE
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row, segmentStartPoint.Address.Col - 1).Address;
							}
							break;
						#endregion
						#region Directions.Right
						case Directions.Right:
							_EndSegment.Anchor = Anchors.BottomCenter;
							_EndSegment.Address = segmentStartPoint.Address;
							_LastCell = FCEUtil.GetLastCellAddress(this._Cells, segmentStartPoint.Address);
							// Only needs checking if block move operation is not ongoing
							if (this._Cells.ContainsBlock(segmentStartPoint.Address) && ignoreSelectionFlag == false && _Selection.HasBlock(_LastCell) == false)
							{
								if (_LastCell != _EndSegment.Address)
								{
									// Can't continue a line into the middle or end of a multi cell block.
									_Error = String.Format(FlowChart_Resources.Error_InProcessLine_MultiCellBlockConnect, FCEUtil.BlockTitle(this._Cells[_LastCell].Block.Type));
									goto end;
								}
							}
							break;
						#endregion
						default:
							break;
					}
					break;
					#endregion
				case Anchors.Left:
					#region Anchors.MiddleLeft
					switch (direction)
					{
						#region Directions.Up
						case Directions.Up:
							_EndSegment.Anchor = Anchors.TopLeft;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Down
						case Directions.Down:
							_EndSegment.Anchor = Anchors.BottomLeft;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Left
						case Directions.Left:
							_EndSegment.Anchor = Anchors.Right;
							if (segmentStartPoint.Address.Col == 0)
							{
								goto end; // TOO CLOSE TO LEFT SIDE
							}
							else
							{
								_EndSegment.Address = this._Cells.GetCell(segmentStartPoint.Address.Row, segmentStartPoint.Address.Col - 1).Address;
							}
							break;
						#endregion
						#region Directions.Right
						case Directions.Right:
							_EndSegment.Anchor = Anchors.Center;
							_EndSegment.Address = segmentStartPoint.Address;
							// Target cell should'nt be a block
							if (this._Cells.ContainsBlock(segmentStartPoint.Address) && (ignoreSelectionFlag == false || _Selection.HasBlock(_EndSegment.Address) == false))
							{
								_Error = FlowChart_Resources.Error_NoConnectionLeftSide;
								goto end;
							}
							break;
						#endregion
						default:
							break;
					}
					break;
					#endregion
				case Anchors.Center:
					#region Anchors.Center
					switch (direction)
					{
						#region Directions.Up
						case Directions.Up:
							_EndSegment.Anchor = Anchors.TopCenter;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Down
						case Directions.Down:
							_EndSegment.Anchor = Anchors.BottomCenter;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Left
						case Directions.Left:
							_EndSegment.Anchor = Anchors.Left;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						#region Directions.Right
						case Directions.Right:
							_EndSegment.Anchor = Anchors.Right;
							_EndSegment.Address = segmentStartPoint.Address;
							break;
						#endregion
						default:
							break;
					}
					break;
					#endregion
				default:
					break;
			}
			// Copies of the points are used so later corner and crossover changes on the segment
			// do not change the caller's start point.
			return new Segment(new SegmentPoint(segmentStartPoint), new SegmentPoint(_EndSegment), LineTypes.Normal, direction);
		// Only a rule violation sets _IPLError and may show a message. An edge stop just returns
		// Empty.
		end:
			if (_Error != String.Empty)
			{
				this._IPLError = true;
				if (displayErrors == true)
				{
					MessageBox.Show(_Error, FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			return Segment.Empty;
		}
		/// <summary>(FlowChart) Finish <see cref="_InProcessLine"/> (make it a connector).</summary>
		/// <param name="paintFlag">Flag to indicate that the flowchart should be redrawn if this connection completes a connection.</param>
		/// <param name="connectFlag">Flag to indicate if the connection should be made in the collection in <see cref="BusinessObjects.Block.Connections"/> if this new segments completes a connection.</param>
		/// <param name="recordFlag">(BusinessObjects) Flag to indicate if the connection should be recorded.</param>
		private void IPL_CompleteConnection(bool paintFlag, bool connectFlag, bool recordFlag)
		{
			// A connector must begin at a bottom output or a right-side hop. Any other start means
			// the line is discarded by resetting it.
			switch (_InProcessLine[0].Start.Anchor)
			{
				case Anchors.BottomCenter:
				case Anchors.BlockRightSide:
				case Anchors.BlockRightBottomSide:
					break;			// Anchors ok
				default:
					Debug.Assert(false, "Oops! Bad Start Anchor: ", _InProcessLine[0].Start.Anchor.ToString());
					this.IPL_Reset();
					return;
			}
			// Special Cases
			// HOP OVER * HOP OVER case
			Segment startSegment = _InProcessLine[0];
			Segment endSegment = _InProcessLine[_InProcessLine.Count - 1];

			// When a two-destination block's right exit is drawn step by step back into its own
			// terminal, the path is replaced with the single Orthogonal hop segment, the same one
			// that the Auto direction builds directly.
			if (startSegment.Type != LineTypes.Orthogonal &&
				startSegment.Start.Address == endSegment.End.Address
				&& startSegment.Start.Anchor == Anchors.BlockRightSide
				&& endSegment.End.Anchor == Anchors.BlockTop
				&& this._Cells[startSegment.Start.Address].Block is TwoDestinationBlock)
			{
				Segment hopOverSegment = new Segment(
					new SegmentPoint(true, false, Anchors.BlockRightSide, startSegment.Start.Address),
					new SegmentPoint(false, true, Anchors.BlockTop, startSegment.Start.Address),
					LineTypes.Orthogonal,
					Directions.Auto);
				this._InProcessLine.Clear();
				this._InProcessLine.Add(hopOverSegment);
			}
			// Add This Segment
			this._FCEConnectors.AddConnector(this._Cells, new FCEConnector(this._InProcessLine));
			// Each segment is tagged with the new connector's ID, which is read right after the
			// add, so this depends on AddConnector updating LastConnectorID.
			foreach (Segment _Segment in this._FCEConnectors[this._FCEConnectors.LastConnectorID])
				_Segment.ConnectorID = this._FCEConnectors.LastConnectorID;

			// This is the start of the recording.
			Boolean _Started = false;
			if (recordFlag)
			{
				// A recording is started only if none is already running, and only a recording
				// started here is stopped below. This lets an outer operation group this connector
				// into its own undo step.
				if (this._Recorder.State == RecorderStates.Stopped)
				{
					this._Recorder.Start(RecorderOperationTypes.Create, String.Format(FlowChart_Resources.Connector, this._FCEConnectors.LastConnectorID));
					_Started = true;
				}
			}
			if (connectFlag)
			{
				// A one-destination block has a single Out connection, which is always redirected
				// from BottomMiddle to the end of the line.
				if (this._Cells[_InProcessLine[0].Start.Address].Block is OneDestinationBlock)
				{ // Only 1 OUT connection
					// Makes a copy
					if (recordFlag)
					{
						Connection _OldConnection = this._Cells[_InProcessLine[0].Start.Address].Block.Connections.Find(Connections.OutConnection);
						this._Recorder.RecordConnectionStep(RecorderStepActions.Change, this._Cells[_InProcessLine[0].Start.Address].Block, _OldConnection);
					}
					// Changes the original connection
					this._Cells[_InProcessLine[0].Start.Address].Block.UpdateConnection(ConnectionTypes.Out,
						this._Cells[_InProcessLine[_InProcessLine.Count - 1].End.Address].Block, Anchors.BottomCenter, _InProcessLine[_InProcessLine.Count - 1].End.Anchor);
				}
				else if (this._Cells[_InProcessLine[0].Start.Address].Block is TwoDestinationBlock)
				{ // 2 possible OUT connections
					Connection _TempConnection = null;
					// The start anchor selects which of the two outputs gets redirected. The
					// earlier anchor check guarantees that one of these cases matches.
					switch (_InProcessLine[0].Start.Anchor)
					{ // Switch to connect the appropriate connection.
						case Anchors.BottomCenter:
							_TempConnection = this._Cells[_InProcessLine[0].Start.Address].Block.Connections.Find(Connections.BottomAnchor_Source);
							break;
						case Anchors.BlockRightSide:
						case Anchors.BlockRightBottomSide:
							_TempConnection = this._Cells[_InProcessLine[0].Start.Address].Block.Connections.Find(Connections.RightSideAnchor_Source);
							break;
						default:
							break;
					}
					if (recordFlag)
					{
						// The old connection is recorded before UpdateConnection changes it, so
						// undo can restore it.
						this._Recorder.RecordConnectionStep(RecorderStepActions.Change, this._Cells[_InProcessLine[0].Start.Address].Block, _TempConnection);
					}
					// Change the matching connection to this
					this._Cells[_InProcessLine[0].Start.Address].Block.UpdateConnection(_TempConnection.Type,
						this._Cells[_InProcessLine[_InProcessLine.Count - 1].End.Address].Block, _InProcessLine[0].Start.Anchor, _InProcessLine[_InProcessLine.Count - 1].End.Anchor);
				}				
			}
			if (recordFlag)
			{
				// Records a copy of this connector
				this._Recorder.RecordConnectorStep(RecorderStepActions.Create, this._FCEConnectors.LastConnectorID, false);
				if (_Started)
				{
					_Recorder.Stop();
				}
			}
			// Reset the process
			App.MouseTrace.TraceEvent(TraceEventType.Verbose, 600, "Connector Complete");
			this._ConnectMode = ConnectModes.None;
			// New lists are created instead of clearing the old ones, so callers still holding the
			// previous list, such as the loop in IPL_ExtendbyMany, keep their own reference.
			this._InProcessLine = new System.Collections.Generic.List<Segment>();
			this._InProcessMouseLine = new System.Collections.Generic.List<Segment>();
			this._InProcessSegmentStart = new SegmentPoint();
			this._InProcessSegmentStart.Anchor = Anchors.None;
			this.ResetCornersAndHopOvers();
			if (paintFlag == true)
			{ // Redraws everything
				this.Invalidate(RedrawModes.ViewPort);
			}
			// An edit of an existing connector ends once the new connector is stored.
			if (this._InProcessEditConnector != null) { this._InProcessEditConnector = null; }
			if (paintFlag == true)
			{
				this._Host.Status = FlowChart_Resources.Status_Ready;
			}
		}
		/// <summary>(FlowChart) Attempt to self-route a connector between the end of the in-process line and the current mouse position.</summary>
		private void IPL_AutoRoute()
		{
			SegmentPoint _PreviousSegmentPoint = null;
			if (this._InProcessLine.Count > 0)
			{
				_PreviousSegmentPoint = this._InProcessLine[this._InProcessLine.Count - 1].End;
			}
			else
			{
				_PreviousSegmentPoint = this._InProcessSegmentStart;
			}
			// The segments already drawn are stored as a start point plus a list of directions, so
			// the router can place them in front of the computed route.
			if (this._InProcessLine.Count > 0)
			{
				this._InProcessPrependStart = this._InProcessLine[0].Start;
				// Store the directions of the current line so they can be prepended to the route.
				this._InProcessPrepend = new System.Collections.Generic.List<Directions>();
				foreach (Segment _InProcessLineSegment in this._InProcessLine)
					this._InProcessPrepend.Add(_InProcessLineSegment.Direction);
			}
			FlowChartPoint _StartPoint = new FlowChartPoint(_PreviousSegmentPoint.Address, _PreviousSegmentPoint.Anchor);
			FlowChartPoint _EndPoint = new FlowChartPoint(new BlockAddress(this._Mouse.Row, this._Mouse.Col), this._Mouse.Anchor);

			// The router starts from the current tail, not from the original block, and the whole
			// viewport is redrawn afterwards because the route may touch many cells.
			IPL_AutoRoute(_StartPoint, _EndPoint, true, false, true, true);
			this.Invalidate(RedrawModes.ViewPort);
		}
		#endregion InProcessLine Methods
		#endregion Methods
	}
}
