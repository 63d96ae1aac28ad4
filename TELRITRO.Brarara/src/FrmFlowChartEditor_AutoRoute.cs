	/*
	 * Routes connector lines across the flowchart grid one cell and anchor at a time.
	 * IPL_AutoRoute_BestPath picks the next straight run toward a target by walking the requested
	 * direction and its two perpendiculars. IPL_AutoRoute_IsPathClear vets each single hop for it.
	 * The DetailedRoute overloads turn a list of compass hops into segments and validate them with
	 * IPL_AutoRoute_CheckRoute. Every hop comes from IPL_NextSegment, and candidates are compared
	 * against the line being drawn (_InProcessLine) and the segments already stored in _Cells;
	 * after a checked route, DetailedRoute resets _InProcessSegmentStart and replaces
	 * _InProcessLine with an empty list.
	 */
	using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AppUtilities;
using System.Diagnostics;
using System.Windows.Forms;
using RouteList = AppUtilities.App.RouteList;

namespace TELRITRO.Brarara
{
	using BusinessObjects;

	internal sealed partial class FrmFlowChartEditor
	{
		#region AutoRoute

		/// <summary>
		/// Returns the next straight run for a line heading from startPoint toward finalPoint,
		/// where direction is the wanted heading and lastDirection the heading of the previous run.
		/// Route lists the hops and End is the cell and anchor reached, and an empty Route means
		/// every candidate was blocked.
		/// </summary>
		private BestPath IPL_AutoRoute_BestPath(AppUtilities.Directions direction, FlowChartPoint startPoint, FlowChartPoint finalPoint, AppUtilities.Directions lastDirection)
		{
			AppUtilities.App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 300, 
									"BestPath: Requested {0} from {1}{2} @ {3} --> ".FormatString(direction, AppUtilities.App.ColumnNames[startPoint.Address.Col], (startPoint.Address.Row + AppUtilities.App.FirstRow), startPoint.Anchor) +
									"{0}{1} @ {2}".FormatString(AppUtilities.App.ColumnNames[finalPoint.Address.Col], (finalPoint.Address.Row + AppUtilities.App.FirstRow),finalPoint.Anchor));

			// A start on a block's right-side exit or its bottom exit always gets a fixed one-hop
			// route to the right, with no search; the right-side exit's hop ends on the cell's
			// right anchor, as IPL_Start draws it.
			if ( startPoint.Anchor == Anchors.BlockRightSide )
			{
				return new BestPath{End=new FlowChartPoint(startPoint.Address, Anchors.Right), Route=new RouteList(Directions.Right)};
			}
			else if ( startPoint.Anchor == Anchors.BottomCenter )
			{
				return new BestPath{End=new FlowChartPoint(startPoint.Address, Anchors.BottomRight), Route=new RouteList(Directions.Right)};
			}

			// priorityPath is the reverse of the requested direction and only serves to select the
			// order of pathChoices below.
			Directions priorityPath = Directions.NotDefined;
			switch( direction )
			{
				case Directions.Up:
					priorityPath = Directions.Down; break;
				case Directions.Down:
					priorityPath = Directions.Up; break;
				case Directions.Right:
					priorityPath = Directions.Left; break;
				case Directions.Left:
					priorityPath = Directions.Right; break;
			}

			// Candidates are the requested direction first, then its two perpendiculars: Up gives
			// Up, Left, Right and Right gives Right, Up, Down. Only the four compass values fill
			// this array, so direction must be one of them.
			Directions[] pathChoices = null;
			switch(priorityPath)
			{
				case Directions.Down:
					pathChoices = new []{Directions.Up, Directions.Left, Directions.Right}; break;
				case Directions.Up:
					pathChoices = new []{Directions.Down, Directions.Left, Directions.Right}; break;
				case Directions.Left:
					pathChoices = new []{Directions.Right, Directions.Up, Directions.Down}; break;
				case Directions.Right:
					pathChoices = new []{Directions.Left, Directions.Up, Directions.Down}; break;
			}

			// The reverse of the previous heading is never tried, so a run cannot double back;
			// with lastDirection NotDefined nothing is excluded, because no candidate is
			// NotDefined.
			var forbiddenPath = Directions.NotDefined;
			switch( lastDirection )
			{
				case Directions.Up:
					forbiddenPath = Directions.Down; break;
				case Directions.Down:
					forbiddenPath = Directions.Up; break;
				case Directions.Right:
					forbiddenPath = Directions.Left; break;
				case Directions.Left:
					forbiddenPath = Directions.Right; break;
			}

			// Caps each candidate's hop count: the row gap is tripled before being compared with
			// the column gap, and the larger is tripled again. Rows 2 to 5 and columns 1 to 4 give
			// Max(3*3, 3)*3 = 27 hops, and the same cell gives 0.
			var maxLength = Math.Max(
				(Math.Max(startPoint.Address.Row, finalPoint.Address.Row)-Math.Min(startPoint.Address.Row, finalPoint.Address.Row)) * 3,
				Math.Max(startPoint.Address.Col, finalPoint.Address.Col)-Math.Min(startPoint.Address.Col, finalPoint.Address.Col)) * 3;

			if( startPoint.Anchor == Anchors.BottomCenter ) maxLength ++;

			// BestPath is a value type here: the array starts with default elements whose Route
			// and End fields are assigned in place.
			var optimalPaths = new BestPath[3];
			var i = 0;
			for( i = 0; i < 3; i++ )
			{
				optimalPaths[i].Route = new RouteList();
				// Each candidate walks from its own BlockAddress built from the start, beginning
				// at the start anchor.
				var address = new BlockAddress(startPoint.Address);
				var anchor = startPoint.Anchor;
				// Generate the shortest valid path (all flat lines) in this compass point.
				var continueOn = false;
				// The walk steps one hop at a time in the same direction until the step is
				// refused, IPL_NextSegment yields no cell or anchor, the run shares the target's
				// row or column, or the hop cap is reached; End records where it stopped.
				while( !continueOn )
				{
					if( pathChoices[i] != forbiddenPath
							&& IPL_AutoRoute_IsPathClear(address, anchor, pathChoices[i]) )
					{
						var currentCell = _Cells.GetCell(address);
						// A start cell that does not exist aborts the whole search with an
						// exception.
						if( currentCell == null )
						{
							throw new Exception("FrmFlowChartEditor.IPL_AutoRoute_BestPath:  Internal Error - Tried to expand flowchart beyond product limits.");
						}
						var nextsegment = IPL_NextSegment(new SegmentPoint(false, false, anchor, currentCell.Address), pathChoices[i], false, false);
						// A hop that would lead nowhere ends the walk at the current position
						// without adding that hop.
						if( nextsegment.End.Address == BlockAddress.None || nextsegment.End.Anchor == Anchors.None)
						{
							optimalPaths[i].End.Address = new BlockAddress(address);
							optimalPaths[i].End.Anchor = anchor;
							continueOn = true;
						}
						else
						{
							anchor = nextsegment.End.Anchor; 
							address = nextsegment.End.Address;
							optimalPaths[i].Route.Add(pathChoices[i]);
							// Sharing the target's row or column ends the walk, leaving the rest
							// of the distance on a single axis.
							if( nextsegment.End.Address.Row == finalPoint.Address.Row || nextsegment.End.Address.Col == finalPoint.Address.Col )
							{
								optimalPaths[i].End.Address = nextsegment.End.Address;
								// When the run lines up on the target's column but not its row,
								// and the cell below is not empty yet holds no block, a one-hop
								// lead-in may move the anchor to the cell's center line.
								if( nextsegment.End.Address.Row != finalPoint.Address.Row 
										&& !_Cells.IsEmpty(nextsegment.End.Address.Row+1, nextsegment.End.Address.Col) 
										&& _Cells[nextsegment.End.Address.Row+1, nextsegment.End.Address.Col].Block == null )
								{
									Directions targetAdjustment = Directions.NotDefined;
									var anchorAdjustment = Anchors.None;

									if( ( anchor == Anchors.TopLeft || anchor == Anchors.Left || anchor == Anchors.BottomLeft 
											) && direction == Directions.Right
											&& nextsegment.End.Address.Col == finalPoint.Address.Col )
									{
										// Do a Lead In Adjustment
										if( !_Cells.ContainsBlock(nextsegment.End.Address) && nextsegment.End.Address.Col > finalPoint.Address.Col )
										{
											targetAdjustment = Directions.Right;
											switch( anchor )
											{
												case Anchors.TopLeft: anchorAdjustment = Anchors.TopCenter; break;
												case Anchors.Left: anchorAdjustment = Anchors.Center; break;
												case Anchors.BottomLeft: anchorAdjustment = Anchors.BottomCenter; break;
											}
										}
									}
									// When heading Left and arriving in the target column on a
									// right-side anchor, the extra Left hop maps TopRight, Right
									// and BottomRight to TopCenter, Center and BottomCenter.
									if( ( anchor == Anchors.TopRight || anchor == Anchors.Right || anchor == Anchors.BottomRight
											) && direction == Directions.Left
											&& nextsegment.End.Address.Col == finalPoint.Address.Col )
									{
										// Do a Lead In Adjustment
										targetAdjustment = Directions.Left;
										switch( anchor )
										{
											case Anchors.TopRight: anchorAdjustment = Anchors.TopCenter; break;
											case Anchors.Right: anchorAdjustment = Anchors.Center; break;
											case Anchors.BottomRight: anchorAdjustment = Anchors.BottomCenter; break;
										}
									}
									// The lead-in is added only when IsPathClear accepts that hop
									// from the reached cell; only the anchor changes, and
									// End.Address stays the reached cell.
									if( targetAdjustment != Directions.NotDefined 
											&& IPL_AutoRoute_IsPathClear(nextsegment.End.Address, anchor, targetAdjustment) )
									{
										optimalPaths[i].Route.Add(targetAdjustment);
										anchor = anchorAdjustment;
									}
								}

								optimalPaths[i].End.Anchor = anchor;
								continueOn = true;
							}
						}
					}
					else
					{
						// A forbidden or refused choice ends the walk where it stands; if that is
						// the start, Route stays empty and the choice counts as blocked below.
						optimalPaths[i].End.Address = new BlockAddress(address);
						optimalPaths[i].End.Anchor = anchor;
						continueOn = true;
					}

					// The cap is tested for equality after every step, so a walk that is still
					// clear ends at its current cell and anchor once its hop count equals
					// maxLength.
					if(optimalPaths[i].Route.Count == maxLength )
					{
						AppUtilities.App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 315, "          Maximum Hop Count of {0} segments reached for {1} Choice".FormatString(maxLength, pathChoices[i]));

						// We've hit the limit of an optimal path, return that.
						optimalPaths[i].End.Address = new BlockAddress(address);
						optimalPaths[i].End.Anchor = anchor;
						continueOn = true;
					}
				}
			}

			for( i = 0; i < 3; i++ )
			{
				// Builds a comma-separated list of the candidate's hops for the trace, then trims
				// the trailing comma.
				var text = new System.Text.StringBuilder();
				foreach( var route in optimalPaths[i].Route )
				{
					text.Append("{0}".FormatString(route));
					text.Append(",");
				}
				if( text.Length > 0 ) text.Length = text.Length - 1;

				// Column indices of -1 or of 26 and above are printed as Out of Range instead of
				// being looked up in ColumnNames.
				AppUtilities.App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 320, 
						"          Constructed Choice {0} is {1}".FormatString(pathChoices[i], text.Length == 0 ? "Nothing" : text.ToString())
							+ " which takes us to {0}{1} @ {2}".FormatString(
																(optimalPaths[i].End.Address.Col == -1 || optimalPaths[i].End.Address.Col >= 26 ? "Out of Range" :  AppUtilities.App.ColumnNames[optimalPaths[i].End.Address.Col]), 
																(optimalPaths[i].End.Address.Row + AppUtilities.App.FirstRow), optimalPaths[i].End.Anchor));
			}


			// A candidate that ends exactly on the target cell is returned at once, in candidate
			// order, so the requested direction wins when several arrive.
			for( i = 0; i < 3; i++ )
			{
				if( optimalPaths[i].End.Address == finalPoint.Address)
				{
					AppUtilities.App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 330, 
									"BestPath1: Returning {0} from {1}{2}, {3} --> ".FormatString(direction, AppUtilities.App.ColumnNames[startPoint.Address.Col], (startPoint.Address.Row + AppUtilities.App.FirstRow), startPoint.Anchor) +
									"{0}{1} @ {2} -- {3} Hops".FormatString((optimalPaths[i].End.Address.Row + AppUtilities.App.FirstRow), AppUtilities.App.ColumnNames[optimalPaths[i].End.Address.Col], optimalPaths[i].End.Anchor, optimalPaths[i].Route.Count));
					return optimalPaths[i];
				}
			}

			// Before this - determine if this is one option that is blocked or all options blocked
			var blockedPathCount = 0;
			// A candidate counts as blocked when it made no hop or when it ended on
			// BlockAddress.None.
			for( i = 0; i < 3; i++ ) if( optimalPaths[i].Route.Count == 0 || optimalPaths[i].End.Address == BlockAddress.None ) blockedPathCount++;

			BestPath[] preferredPaths = null;
			if( blockedPathCount > 0 )
			{
				// One Path is blocked
				if( blockedPathCount == 3 ) // Path is Totally Blocked - Return an empty path
				{
					// With all three blocked, the caller gets a path whose Route is empty and
					// whose End keeps its default value.
					var emptyPath = new BestPath{Route=new RouteList()};
					AppUtilities.App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 332, "All Possibilities blocked returning empty path");
					return emptyPath;
				}

				// Keeps the unblocked candidates in their original order: two remain when one is
				// blocked and one remains when two are blocked.
				preferredPaths = new BestPath[3 - blockedPathCount]; // 2 = 1 blocked, 1 = 2 blocked. 0=3 blocked
				var index = 0;
				for( i = 0; i < 3; i++ )
				{
					if( optimalPaths[i].Route.Count != 0 && optimalPaths[i].End.Address != BlockAddress.None  )
					{
						preferredPaths[index] = new BestPath{End=optimalPaths[i].End, Route=optimalPaths[i].Route};
						index++;
					}
				}
			}
			else
			{
				preferredPaths = new BestPath[3]; 
				// Path is not blocked - sift down to the 
				for( i = 0; i < 3; i++ ) 
				{
					preferredPaths[i] = new BestPath{End=optimalPaths[i].End, Route=optimalPaths[i].Route};
				}
			}

			var preferredPathsCount = preferredPaths.Length;

			if( preferredPathsCount == 1 )
			{
				AppUtilities.App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 330, 
								"BestPath: 1 Path not blocked, Returning {0} from {1}{2}, {3} --> ".FormatString(direction, AppUtilities.App.ColumnNames[startPoint.Address.Col], (startPoint.Address.Row + AppUtilities.App.FirstRow), startPoint.Anchor) +
								"{0}{1} @ {2} -- {3} Hops".FormatString((preferredPaths[0].End.Address.Row + AppUtilities.App.FirstRow), AppUtilities.App.ColumnNames[preferredPaths[0].End.Address.Col], preferredPaths[0].End.Anchor, preferredPaths[0].Route.Count));
				
				// A lone survivor is cut back to its first hop: Route is replaced with that single
				// direction, and End is recomputed by IPL_NextSegment from the start point. For
				// example, Up,Up,Up becomes just Up.
				if( preferredPaths[0].Route.Count > 1 )
				{
					var directionFirstSegment = preferredPaths[0].Route[0];
					preferredPaths[0].Route = new RouteList();
					preferredPaths[0].Route.Add(directionFirstSegment);

					var nextsegment = IPL_NextSegment(new SegmentPoint(false, false, startPoint.Anchor, startPoint.Address), directionFirstSegment, false, false);

					preferredPaths[0].End = new FlowChartPoint(nextsegment.End.Address, nextsegment.End.Anchor);
				}
				return preferredPaths[0];
			}

			// If we get this far, there is more than one possible path.
			// So, in what direction will we find the closest approach to the goal?

			var displacements = new BlockAddress[preferredPathsCount];
			i = 0;
			for( ; i < preferredPathsCount; i++ ) displacements[i] = new BlockAddress(Math.Max(preferredPaths[i].End.Address.Row, finalPoint.Address.Row)-Math.Min(preferredPaths[i].End.Address.Row, finalPoint.Address.Row), 
																																								Math.Max(preferredPaths[i].End.Address.Col, finalPoint.Address.Col)-Math.Min(preferredPaths[i].End.Address.Col, finalPoint.Address.Col));

			i = 0;
			// A candidate already lined up with the target's row or column is returned first, in
			// candidate order.
			for (; i < preferredPathsCount; i++)
			{
				if( displacements[i].Row == 0 || displacements[i].Col == 0)
				{
					return preferredPaths[i]; // I don't beleive we should be in a situation where this is not also alligned on the goal, but return this anyway.
				}
			}

			var bestPath = new BestPath();
			var currentBestDisplacement = displacements[0];

			// Otherwise a vertical request compares row gaps and a horizontal one compares column
			// gaps. It starts from the first candidate's displacement, runs a minimum pass, and
			// takes the first candidate whose gap equals currentBestDisplacement.
			if( direction == Directions.Up || direction == Directions.Down )
			{
				for( i = 0; i < preferredPathsCount; i++ ) if( displacements[i].Row < currentBestDisplacement.Row ) currentBestDisplacement.Row = displacements[i].Row;
				for( i = 0; i < preferredPathsCount; i++ ) if( displacements[i].Row == currentBestDisplacement.Row ) 
					{
						bestPath = preferredPaths[i];
						break;
					}
			}
			else
			{
				for( i = 0; i < preferredPathsCount; i++ ) if( displacements[i].Col < currentBestDisplacement.Col ) currentBestDisplacement.Col = displacements[i].Col;
				for( i = 0; i < preferredPathsCount; i++ ) if( displacements[i].Col == currentBestDisplacement.Col ) 
					{
						bestPath = preferredPaths[i];
						break;
					}
			}

			AppUtilities.App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 330, "BestPath: Proposing {0} Hops, taking us to {1}{2} @ {3}...".FormatString(bestPath.Route.Count, AppUtilities.App.ColumnNames[bestPath.End.Address.Col], startPoint.Address.Row + AppUtilities.App.FirstRow, bestPath.End.Anchor));

			return bestPath;
		}

		/// <summary>
		/// Tells whether one hop from the given cell and anchor in the given direction is allowed.
		/// The hop must not leave the grid, must be one IPL_NextSegment can make, and must not
		/// overlap or reverse a segment of the in-process line or one stored in the start cell.
		/// </summary>
		private bool IPL_AutoRoute_IsPathClear(BlockAddress startAddress, Anchors startAnchor, Directions direction)
		{
			if( startAnchor == Anchors.None ) return false;
			// Edge checks only refuse moves that leave the grid from an anchor on that edge; a
			// left-side anchor in column 0 cannot go Left, while a center anchor there passes this
			// check.
			if( FCEUtil.OnTheLeft(startAnchor) && direction == Directions.Left && startAddress.Col == 0) return false;
			if( FCEUtil.OnTheRight(startAnchor) && direction == Directions.Right && startAddress.Col == FlowChartContainer.NumberOfCols - 1) return false;
			if( FCEUtil.OnTheTop(startAnchor) && direction == Directions.Up && startAddress.Row == 0) return false;
			if( FCEUtil.OnTheBottom(startAnchor) && direction == Directions.Down && startAddress.Row == FlowChartContainer.NumberOfRows - 1) return false;

			// An anchor at Right may only continue Right.
			if( startAnchor == Anchors.Right && direction != Directions.Right ) return false;

			var startCell = _Cells.GetCell(startAddress);
			if( startCell == null )
			{
				throw new Exception("FrmFlowChartEditor.IPL_AutoRoute_IsPathClear:  Internal Error - Tried to expand flowchart beyond product limits.");
			}
			var routeSegment = IPL_NextSegment(new SegmentPoint(false, false, startAnchor, startCell.Address), direction, false, false);

			// An empty segment is refused, and so is one whose end point has its End flag set.
			if( routeSegment == Segment.Empty ) return false;
			if( routeSegment.End.End ) return false;

			// The clash rule, also used by CheckRoute: a hop clashes with a segment that has the
			// same start and end but a different Direction, or with one that runs between the same
			// two points in reverse.
			if( _InProcessLine.Count > 0 )
			{
				foreach( var ipSegment in _InProcessLine )
				{
					if( ( ipSegment.Start == routeSegment.Start
								&& ipSegment.End == routeSegment.End
								&& ipSegment.Direction != routeSegment.Direction)
							|| ( ipSegment.Start == routeSegment.End 
								&& ipSegment.End == routeSegment.Start ) )
					{
						return false;
					}
				}
			}
			// An empty start cell has no stored segments to clash with, so the hop is clear.
			if( _Cells.IsEmpty(startAddress) ) return true;

			foreach( var testSegment in _Cells[startAddress].Segments )
			{
				if( ( testSegment.Start == routeSegment.Start
							&& testSegment.End == routeSegment.End
							&& testSegment.Direction != routeSegment.Direction)
						|| ( testSegment.Start == routeSegment.End 
							&& testSegment.End == routeSegment.Start ) )
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Finds the hop list in AdjacentRoutes whose key matches the descriptor's start anchor,
		/// end anchor, destination direction and priority, builds it from startingAddress, and
		/// stamps the result with RouteCode. The first match wins, and having no match throws.
		/// </summary>
		private DetailedRoute IPL_AutoRoute_DetailedRoute(AppUtilities.App.RouteDescriptor descriptor, BlockAddress startingAddress)
		{
			RouteList workingRouteList = null;
			foreach( var route in AppUtilities.App.AdjacentRoutes )
			{ 
				if( route.Key.StartAnchor == descriptor.StartAnchor
						&& route.Key.EndAnchor == descriptor.EndAnchor
						&& route.Key.DestinationDirection == descriptor.DestinationDirection
						&& route.Key.RoutePriority == descriptor.RoutePriority )
				{
					workingRouteList = route.Value;
					break;
				}
			}

			if( workingRouteList == null )
				throw new Exception ("FrmFlowChartEditor.IPL_AutoRoute_DetailedRoute passed descriptor does not exist in autorouting IMDB");

			var dr = IPL_AutoRoute_DetailedRoute(workingRouteList, startingAddress, descriptor.StartAnchor, false);
			dr.RouteNumber = descriptor.RouteCode;
			return dr;
		}

		/// <summary>
		/// Turns a list of compass hops into segments beginning at startingAnchor in
		/// startingAddress, each hop starting where the previous one ended; ignoreSelectionFlag is
		/// passed on to IPL_NextSegment and CheckRoute.
		/// </summary>
		private DetailedRoute IPL_AutoRoute_DetailedRoute(RouteList workingRouteList, BlockAddress startingAddress, Anchors startingAnchor, bool ignoreSelectionFlag)
		{
			foreach( var route in workingRouteList )
			{
				Debug.Assert( route == Directions.Up 
						|| route == Directions.Down 
						|| route == Directions.Left 
						|| route == Directions.Right, "Direction == Up|Down|Left|Right");
			}

			var returnValue = new DetailedRoute();

			var startCell = _Cells.GetCell(startingAddress);
			if( startCell == null )
			{
				throw new Exception("FrmFlowChartEditor.IPL_AutoRoute_DetailedRoute:  Internal Error - Tried to expand flowchart beyond product limits.");
			}
			var previousSegment = new SegmentPoint(false, false, startingAnchor, startCell.Address);
			// The start is published in _InProcessSegmentStart while the route is built, and it is
			// reset to an anchor of None once the route has been checked.
			_InProcessSegmentStart = previousSegment;

			for( int h = 0; h < workingRouteList.Count; h++ )
			{
				var direction = workingRouteList[h];
				var nextsegment = IPL_NextSegment(previousSegment, direction, false, ignoreSelectionFlag);

				if( nextsegment != Segment.Empty )Debug.Assert(!(nextsegment.End.Anchor == Anchors.None && nextsegment.Start.Address == BlockAddress.None) || nextsegment.End.Address != BlockAddress.None, "IPL_NextSegment returning an invalid Segment.");

				// A hop that cannot be made, or one that reaches an End point before the final
				// hop, marks the route Blocked and returns it with the segments built so far.
				if( nextsegment == Segment.Empty || (nextsegment.End.End && !(h == workingRouteList.Count-1)) )
				{
					returnValue.Status = PathStatuses.Blocked;
					return returnValue;
				}
				else
				{
					returnValue.Segments.Add(nextsegment);
				}

				// The next hop starts at the end point of the segment just added.
				previousSegment = returnValue.Segments[returnValue.Segments.Count-1].End;
			}

			// CheckRoute may trim Segments in place before returning the status.
			returnValue.Status = IPL_AutoRoute_CheckRoute(returnValue.Segments, ignoreSelectionFlag);

			// From here on, IsPathClear and CheckRoute compare against an empty in-process line
			// until it is filled again.
			_InProcessLine = new List<Segment>();
			_InProcessSegmentStart = new SegmentPoint();
			_InProcessSegmentStart.Anchor = Anchors.None;

			return returnValue;
		}

		/// <summary>
		/// Validates a built route in three passes and trims it in place. The passes look for hops
		/// inside the cell of an unselected block, reversals of the in-process line, and clashes
		/// with segments already stored in the touched cells. Each pass finds the first bad segment
		/// and, apart from the cases noted below, removes it with every later one and reports
		/// Blocked.
		/// </summary>
		private PathStatuses IPL_AutoRoute_CheckRoute(List<Segment> segmentList, bool ignoreSelectionFlag)
		{
			var routeStatus = PathStatuses.Complete;
			int h = 0;
			var badSegmentIndex = -1;
			var workingSegmentListCount = segmentList.Count;

			h = 0;
			for (; h < workingSegmentListCount; h++)
			{
				// Only segments that stay inside one cell are checked here, and only when that
				// cell holds a block that is not selected, unless ignoreSelectionFlag is set.
				if( segmentList[h].Start.Address == segmentList[h].End.Address )
				{
					// Cut this segment out 
					var proposedSegment = segmentList[h];
					
					if( _Cells.ContainsBlock(proposedSegment.Start.Address) && ! ignoreSelectionFlag && ! _Selection.HasBlock(proposedSegment.Start.Address) )
					{
						// Look first for adjacent 1 block connectors when dragging a line connector:  
						if( proposedSegment.Start.Anchor == Anchors.BottomCenter && proposedSegment.End.Anchor == Anchors.Center )
						{
							badSegmentIndex = h; break;
						}
						else if( segmentList[h].Start.Anchor == Anchors.TopCenter && segmentList[h].End.Anchor == Anchors.BlockTop )
						{
							badSegmentIndex = h; break;
						}
						else if( segmentList[h].Start.Anchor == Anchors.BlockRightSide && segmentList[h].End.Anchor == Anchors.Right )
						{
							badSegmentIndex = h; break;
						}
						else if( segmentList[h].Start.Anchor == Anchors.Left && segmentList[h].End.Anchor == Anchors.Center )
						{
							badSegmentIndex = h; break;
						}
						else if( segmentList[h].Start.Anchor == Anchors.BottomLeft 
								&&  segmentList[h].End.Anchor == Anchors.BottomCenter 
								&& _Cells[segmentList[h].Start.Address].Block.Height > 1 
								&& _Cells[segmentList[h].Start.Address].IsRootCell )
						{
							badSegmentIndex = h; break;
						}
						else if( segmentList[h].Start.Anchor == Anchors.BottomRight 
								&&  segmentList[h].End.Anchor == Anchors.BottomCenter 
								&& _Cells[segmentList[h].Start.Address].Block.Height > 1 
								&& _Cells[segmentList[h].Start.Address].IsRootCell )
						{
							badSegmentIndex = h; break;
						}
						else if( ! _Cells[segmentList[h].Start.Address].IsRootCell 
								&& ! ( 
										_Cells[segmentList[h].Start.Address].RootCell.Address.Row 
											+ _Cells[_Cells[segmentList[h].Start.Address].RootCell.Address].Block.Height - 1 
											== _Cells[segmentList[h].Start.Address].Address.Row 
									))
						{

							if( segmentList[h].Start.Anchor == Anchors.TopLeft && segmentList[h].End.Anchor == Anchors.TopCenter )
							{
								badSegmentIndex = h; break;
							}
							else if( segmentList[h].Start.Anchor == Anchors.TopRight && segmentList[h].End.Anchor == Anchors.TopCenter )
							{
								badSegmentIndex = h; break;
							}
							else if( segmentList[h].Start.Anchor == Anchors.BottomLeft && segmentList[h].End.Anchor == Anchors.BottomCenter )
							{
								badSegmentIndex = h; break;
							}
							else if( segmentList[h].Start.Anchor == Anchors.BottomRight && segmentList[h].End.Anchor == Anchors.BottomCenter )
							{
								badSegmentIndex = h; break;
							}
						}
						// On the bottom row of a block whose root is above it, only the top
						// corner-to-center hops are refused; with root row 3 and height 4, that is
						// row 6.
						if( !_Cells[segmentList[h].Start.Address].IsRootCell 
								&& ( 
										_Cells[segmentList[h].Start.Address].RootCell.Address.Row 
											+ _Cells[_Cells[segmentList[h].Start.Address].RootCell.Address].Block.Height - 1 
											== _Cells[segmentList[h].Start.Address].Address.Row 
								)
							)
						{
							if( segmentList[h].Start.Anchor == Anchors.TopLeft && segmentList[h].End.Anchor == Anchors.TopCenter )
							{
								badSegmentIndex = h; break;
							}
							else if( segmentList[h].Start.Anchor == Anchors.TopRight && segmentList[h].End.Anchor == Anchors.TopCenter )
							{
								badSegmentIndex = h; break;
							}
						}
					}
				}
			}

			if( badSegmentIndex != -1 )
			{
				// A bad first segment empties the list when more segments follow and its end lacks
				// the End flag; otherwise it is handled like any other index.
				if( badSegmentIndex == 0 ) // We must wipe it out
				{
					if( segmentList.Count > 1 && !segmentList[0].End.End )
					{
						segmentList.Clear();
						return PathStatuses.Blocked;
					}

				}
				// h still holds the bad index from the break, so a bad last segment is kept and
				// leaves the status unchanged. An earlier one is removed from the end back to it:
				// with five segments and bad index 2, indices 4, 3 and 2 go and two remain.
				if( h != segmentList.Count-1 )
				{
					h = workingSegmentListCount -1;
					for( ; h >= badSegmentIndex; h-- ) segmentList.RemoveAt(h);	
					routeStatus = PathStatuses.Blocked;
				}
			}

			// a second edge segment invalidates line
			if( _InProcessLine.Count > 0 )
			{
				// Walks the in-process line from its last segment down to index 1, stopping at the
				// first proposed segment that runs exactly reverse to one of them; index 0 of the
				// in-process line is not compared.
				badSegmentIndex = -1;
				var segments = _InProcessLine.Count - 1;
				workingSegmentListCount = segmentList.Count;
				for( int k = segments; k > 0 && badSegmentIndex == -1; k-- )
				{
					var ipSegment = _InProcessLine[k];
					h = 0;
					for (; h < workingSegmentListCount; h++)
					{
						var testSegment = segmentList[h];
						if( testSegment.End == ipSegment.Start && testSegment.Start == ipSegment.End )
						{
							badSegmentIndex = h; break;
						}
					}
				}
				if( badSegmentIndex != -1 )
				{
					// A reversal on the first proposed segment clears the whole list, and a later
					// one trims from that index to the end.
					if( badSegmentIndex == 0 )
					{
						// wipe out
						segmentList.Clear();
						return PathStatuses.Blocked;
					}
					h = workingSegmentListCount -1;
					for( ; h >= badSegmentIndex; h-- ) segmentList.RemoveAt(h);	
					routeStatus = PathStatuses.Blocked;
				}
			}

			badSegmentIndex = -1;
			workingSegmentListCount = segmentList.Count;

			// Gathers each distinct cell, touched by a start or end point of the remaining
			// segments, that already holds segments; only stored segments in those cells are
			// tested for clashes.
			var cellsOnThisPath = new List<Cell>();

			foreach(var segment in segmentList )
			{
				if( ! cellsOnThisPath.Contains(_Cells[segment.Start.Address])  
								&& _Cells[segment.Start.Address].Segments.Count > 0 )
				{
					cellsOnThisPath.Add(_Cells[segment.Start.Address]);
				}
				if( ! cellsOnThisPath.Contains(_Cells[segment.End.Address])  
								&& _Cells[segment.End.Address].Segments.Count > 0 )
				{
					cellsOnThisPath.Add(_Cells[segment.End.Address]);
				}
			}

			if( cellsOnThisPath.Count > 0 )
			{
				foreach( var cell in cellsOnThisPath )
				{
					foreach( var testSegment  in cell.Segments )
					{
						// Each stored segment is compared with every remaining proposed segment
						// using the same clash rule as IsPathClear.
						h = 0;
						for (; h < workingSegmentListCount; h++)
						{
							var proposedSegment = segmentList[h];
							if( ( proposedSegment.Start == testSegment.Start
										&& proposedSegment.End == testSegment.End
										&& proposedSegment.Direction != testSegment.Direction)
									|| ( proposedSegment.Start == testSegment.End 
										&& proposedSegment.End == testSegment.Start ) )
							{
								// While a selection is being moved, clashes with segments of
								// connectors in the selection are ignored.
								if( _Mouse.DragMode == ObjectDragModes.SelectionMove && _Selection.ConnectorIDs.Contains(testSegment.ConnectorID) )
								{
									// Do not declare invalid.
								}
								else
								{
									badSegmentIndex = h; break;
								}
							}
						}
						if( badSegmentIndex != -1 ) break;
					}
					if( badSegmentIndex != -1 ) break;
				}
			}
			if( badSegmentIndex != -1)
			{
				// As in the earlier passes, a clash on the first segment clears the route, and a
				// later one trims from that index and reports Blocked.
				if( badSegmentIndex == 0 )
				{
					// wipe out
					segmentList.Clear();
					return PathStatuses.Blocked;
				}
				h = workingSegmentListCount -1;
				for( ; h >= badSegmentIndex; h-- ) segmentList.RemoveAt(h);	
				routeStatus = PathStatuses.Blocked;
			}
			return routeStatus;
		}
		#endregion
	}
}
