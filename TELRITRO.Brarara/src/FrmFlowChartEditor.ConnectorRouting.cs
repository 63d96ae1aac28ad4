using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.VisualBasic;
using System.Text;

using BusinessObjects;
using AppUtilities;

namespace TELRITRO.Brarara
{
	internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
	{

		#region AutoRouting

		/// <summary>
		/// Routes the in process line from startFCP to endFCP.
		/// </summary>
		/// <param name="startFCP"></param>
		/// <param name="endFCP"></param>
		/// <param name="reportErrors"></param>
		/// <param name="paintFlag"></param>
		/// <param name="connectFlag"></param>
		/// <param name="recordFlag"></param>
		private void IPL_AutoRoute(FlowChartPoint startFCP, FlowChartPoint endFCP, bool reportErrors, bool paintFlag, bool connectFlag, bool recordFlag)
		{
			App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 10, "AutoRoute Requested from " + startFCP.Address.ToString() + ":" + startFCP.Anchor + " to " + endFCP.Address.ToString() + ":" + endFCP.Anchor);

			//Special Case: a route from the top right anchor of a block back to its own
			//bottom right anchor goes once around the block.
			if (startFCP.Address == endFCP.Address && startFCP.Anchor == Anchors.TopRight && endFCP.Anchor == Anchors.BottomRight)
			{
				// The loop is drawn as Right, Up, Left, Down from the top right anchor. The last
				// argument is always true here, whatever reportErrors is.
				_InProcessSegmentStart = new SegmentPoint(true, false, Anchors.TopRight, startFCP.Address);
				_Direction = Directions.Right;
				IPL_ExtendbyOne(paintFlag, connectFlag, recordFlag, false, true);
				_Direction = Directions.Up;
				IPL_ExtendbyOne(paintFlag, connectFlag, recordFlag, false, true);
				_Direction = Directions.Left;
				IPL_ExtendbyOne(paintFlag, connectFlag, recordFlag, false, true);
				_Direction = Directions.Down;
				IPL_ExtendbyOne(paintFlag, connectFlag, recordFlag, false, true);
			}
			else
			{
				_IPLTopCell = new BlockAddress(FlowChartContainer.TopRow, FlowChartContainer.LeftCol);
				DetailedRoute route = null;

				AdjacentCellDirections cellDirection = IPL_AutoRoute_AdjacentCell(startFCP.Address, endFCP.Address);
				// An adjacent cell, or the same cell with different anchors, goes to the stored
				// route table. Only distant cells go straight to the step-by-step search.
				if (cellDirection == AdjacentCellDirections.None && (endFCP.Address.Row != startFCP.Address.Row || endFCP.Address.Col != startFCP.Address.Col))
				{
					App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 15, "Choosing Deterministic Routing");
					//deterministic routing
					route = IPL_AutoRoute_FindRoute(startFCP, endFCP);
					// The error is not shown while the chart is being routed on open. When a
					// prepend is pending, it is reported from the prepend start, because that is
					// where the drawn line really begins.
					if (route.Status == PathStatuses.Blocked)
					{
						if (!_Flowchart.AutoRouteOnOpen)
						{
							FlowChartPoint tempAnchor = _InProcessPrepend == null ? startFCP : new FlowChartPoint(_InProcessPrependStart.Address, _InProcessPrependStart.Anchor);
							IPL_AutoRoute_Failed(tempAnchor, endFCP, reportErrors);
						}
						return;
					}
				}
				else
				{
					App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 15, "Choosing Adjacent Cell Routing");
					//Check For an Adjacent Cell Routing
					List<App.AdjacentCellRoute> routes = null;
					// In column 0 there is no room to the left to favour, so the ordering is
					// fixed. Otherwise Right is the start bias.
					if (startFCP.Address.Col == 0 && endFCP.Address.Col == 0)
					{
						//always use the Left start bias for startCol == endCol == 0
						routes = IPL_AutoRoute_AdjacentCellRoutes(startFCP.Anchor, endFCP.Anchor, cellDirection, Directions.Left);
					}
					else
					{
						//which direction to use as start bias when multiple are available
						routes = IPL_AutoRoute_AdjacentCellRoutes(startFCP.Anchor, endFCP.Anchor, cellDirection, Directions.Right);
					}

					if (routes.Count == 0)
					{
						route = IPL_AutoRoute_FindRoute(startFCP, endFCP);
						if (route.Status == PathStatuses.Blocked)
						{
							// Reaching this message means the stored table had no entry for an
							// adjacent pair and the search also failed. It is shown even when
							// reportErrors is false or the chart is routing on open.
							MessageBox.Show(string.Format("Error: Internal Autorouting database has no path for {0}{1} {2}", startFCP.Address.Row + App.FirstRow, App.ColumnNames[startFCP.Address.Col], startFCP.Anchor) + string.Format(" to {0}{1} {2} - Please report this error to technical Support.", endFCP.Address.Row + App.FirstRow, App.ColumnNames[endFCP.Address.Col], endFCP.Anchor), FlowChart_Resources.MsgBox_ActionIncomplete, MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
					}
					else
					{
						// Stored routes are tried in sorted order and the first complete one wins.
						// If none completes, route holds the last one tried, which is why the
						// status is checked again below.
						foreach (App.AdjacentCellRoute r in routes)
						{
							route = IPL_AutoRoute_DetailedRoute(r.Descriptor, startFCP.Address);
							App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 20, "Testing Adjacent Route#" + route.RouteNumber + "...");
							if (route.Status == PathStatuses.Complete)
							{
								break;
							}
						}

						if (route.Status != PathStatuses.Complete)
						{
							route = IPL_AutoRoute_FindRoute(startFCP, endFCP);
							if (route.Status == PathStatuses.Blocked)
							{
								if (!_Flowchart.AutoRouteOnOpen)
								{
									FlowChartPoint tempAnchor = _InProcessPrepend == null ? startFCP : new FlowChartPoint(_InProcessPrependStart.Address, _InProcessPrependStart.Anchor);
									IPL_AutoRoute_Failed(tempAnchor, endFCP, reportErrors);
								}
								return;
							}
						}
						App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 20, "Adjacent Route#" + route.RouteNumber + " was used.");
					}
				}

				RedrawCellList cellsToUpdate = new RedrawCellList(this);

				//Also add the previous and current lines to the redraw list.
				cellsToUpdate.Add(_InProcessMouseLine);
				if (paintFlag)
				{
					cellsToUpdate.Redraw();
				}

				//Special Case: When the route starts at the top left anchor of a two destination block
				//a segment from its top right anchor is added in front.
				if (_Cells.ContainsBlock(route.Segments[0].Start.Address) && _Cells[route.Segments[0].Start.Address].Block is TwoDestinationBlock && route.Segments[0].Start.Anchor == Anchors.TopLeft && _InProcessPrepend == null)
				{
					BlockAddress address = route.Segments[0].Start.Address;
					route.Segments.Insert(0, new Segment(new SegmentPoint(true, false, Anchors.TopRight, address), new SegmentPoint(false, false, Anchors.TopLeft,
					address), LineTypes.Normal, Directions.Right, -1));
				}

				List<Directions> aryDirections = new List<Directions>();
				if (_InProcessPrepend != null)
				{
					// This reuses the prepend list itself rather than a copy, so the route's
					// directions are appended to it. Its reference is cleared just below.
					aryDirections = _InProcessPrepend;
					foreach (Segment s in route.Segments)
					{
						aryDirections.Add(s.Direction);
					}
					_InProcessSegmentStart = _InProcessPrependStart;
				}
				else
				{
					foreach (Segment s in route.Segments)
					{
						aryDirections.Add(s.Direction);
					}

					_InProcessSegmentStart = route.Segments[0].Start;
				}

				// The start must be marked as the origin and the line emptied before replaying.
				// IPL_ExtendbyOne then rebuilds the line one direction at a time from this point.
				_InProcessSegmentStart.Origin = true;
				_InProcessLine = new List<Segment>();
				foreach (Directions d in aryDirections)
				{
					_Direction = d;
					IPL_ExtendbyOne(paintFlag, connectFlag, recordFlag, false, reportErrors);
				}
				_InProcessPrepend = null;
				_InProcessPrependStart = null;
				// _IPLTopCell was set to the current view before routing. Restoring it keeps the
				// viewport from staying where extending the line may have scrolled it.
				FlowChartContainer.SetTopCell(_IPLTopCell);

				this.Invalidate(RedrawModes.ViewPort);
			}
		}

		/// <summary>
		/// This overloaded version accepts a list of directions to use
		/// in routing to the new location
		/// </summary>
		/// <param name="startFCP"></param>
		/// <param name="routeList"></param>
		/// <param name="reportErrors"></param>
		/// <param name="paintFlag"></param>
		/// <param name="connectFlag"></param>
		/// <param name="recordFlag"></param>
		private void IPL_RouteConnector(FlowChartPoint startFCP, List<Directions> routeList, bool reportErrors, bool paintFlag, bool connectFlag, bool recordFlag)
		{
			App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 10, "AutoRoute Requested from " + _InProcessSegmentStart.Address.ToString() + ":" + _InProcessSegmentStart.Anchor + " from a list of directions");

			RedrawCellList cellsToUpdate = new RedrawCellList(this);
			cellsToUpdate.Add(_InProcessMouseLine);
			if (paintFlag)
			{
				cellsToUpdate.Redraw();
			}

			_InProcessSegmentStart = new SegmentPoint(false, false, startFCP.Anchor, startFCP.Address);

			_InProcessSegmentStart.Origin = true;
			_InProcessLine = new List<Segment>();
			foreach (Directions d in routeList)
			{
				_Direction = d;
				IPL_ExtendbyOne(paintFlag, connectFlag, recordFlag, false, reportErrors);
			}
			_InProcessPrepend = null;
			_InProcessPrependStart = null;
			this.Invalidate(RedrawModes.ViewPort);
		}

		/// <summary>
		/// Routes the in process line along the given FCEConnector.
		/// </summary>
		/// <param name="fceConnectorID"></param>
		/// <param name="reportErrors"></param>
		/// <param name="paintFlag"></param>
		/// <param name="connectFlag"></param>
		/// <param name="recordFlag"></param>
		private void IPL_RouteConnector(int fceConnectorID, bool reportErrors, bool paintFlag, bool connectFlag, bool recordFlag)
		{
			Debug.Assert(_InProcessLine.Count > 0 || _InProcessMouseLine.Count > 0, "_InProcessLine.Count > 0 || _InProcessMouseLine.Count > 0");
			App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 10, "AutoRoute Requested from " + _InProcessSegmentStart.Address.ToString() + ":" + _InProcessSegmentStart.Anchor + " to end of fceConnector #" + fceConnectorID + " @ " + _FCEConnectors[fceConnectorID].LastSegmentPoint.Address.ToString() + ":" + _FCEConnectors[fceConnectorID].LastSegmentPoint.Anchor);

			List<Directions> existingDirections = new List<Directions>();
			Segment segment = null;
			//have to also add the current segment directions not covered saved in _InProcessLine
			foreach (Segment s in _InProcessLine)
			{
				existingDirections.Add(s.Direction);
			}
			// When the in-process line does not end on the connector, the mouse line's directions
			// are appended too. Its last segment is then used to find the join point, so the mouse
			// line must not be empty in that case.
			if (_InProcessLine.Count > 0) segment = _InProcessLine[_InProcessLine.Count - 1];
			if (segment == null || !_FCEConnectors[fceConnectorID].Contains(segment.End))
			{
				foreach (Segment s in _InProcessMouseLine)
				{
					existingDirections.Add(s.Direction);
				}
				segment = _InProcessMouseLine[_InProcessMouseLine.Count - 1];
			}

			bool foundPath = false;

			//Once the end of the line is found on the connector, all following segments of the connector are added.
			for (int a = 0; a < _FCEConnectors[fceConnectorID].Count; a++)
			{
				// The OR keeps foundPath set once matched, so every connector segment from the
				// join point onward is appended in order.
				foundPath = foundPath | (segment.End == _FCEConnectors[fceConnectorID][a].Start);
				if (foundPath)
				{
					existingDirections.Add(_FCEConnectors[fceConnectorID][a].Direction);
				}

			}

			Debug.Assert(foundPath, "IPL/IPML ended on the given FCEConnector");

			RedrawCellList cellsToUpdate = new RedrawCellList(this);
			cellsToUpdate.Add(_InProcessMouseLine);
			if (paintFlag)
			{
				cellsToUpdate.Redraw();
			}

			// The replay must start at the very first segment of whichever line supplied the
			// directions, so that the directions line up with it.
			if (_InProcessLine.Count != 0) _InProcessSegmentStart = _InProcessLine[0].Start; else _InProcessSegmentStart = _InProcessMouseLine[0].Start;

			_InProcessSegmentStart.Origin = true;
			_InProcessLine = new List<Segment>();
			foreach (Directions d in existingDirections)
			{
				_Direction = d;
				IPL_ExtendbyOne(paintFlag, connectFlag, recordFlag, false, reportErrors);
			}
			_InProcessPrepend = null;
			_InProcessPrependStart = null;
			Invalidate(RedrawModes.ViewPort);
		}

		/// <summary>
		/// Returns all routes for the given points on the InProcess Line Ordered 
		/// by preferred route code.
		/// </summary>
		/// <param name="startAnchor"></param>
		/// <param name="endAnchor"></param>
		/// <param name="cellDirection"></param>
		/// <param name="startDirectionBias"></param>
		/// <returns></returns>
		private List<App.AdjacentCellRoute> IPL_AutoRoute_AdjacentCellRoutes(Anchors startAnchor, Anchors endAnchor, AdjacentCellDirections cellDirection, Directions startDirectionBias)
		{
			List<App.AdjacentCellRoute> routes = new List<App.AdjacentCellRoute>();
			App.RouteDescriptor t = new App.RouteDescriptor(0, startAnchor, endAnchor, cellDirection, 0);
			foreach (KeyValuePair<App.RouteDescriptor, App.RouteList> thing in App.AdjacentRoutes)
			{
				// The descriptor's equality operator decides which entries match. The zero route
				// code and priority in the probe do not rule entries out unless that operator
				// compares them.
				if (thing.Key == t)
				{
					routes.Add(new App.AdjacentCellRoute(thing.Key, thing.Value));
				}
			}
			if (routes.Count > 0)
			{
				// StartBias is static and is read by the sort comparison, so it must be set before
				// Sort and affects any later sort of these routes.
				App.AdjacentCellRoute.StartBias = startDirectionBias;
				routes.Sort();
			}
			return routes;
		}

		private List<App.RouteDescriptor> IPL_AutoRoute_AdjacentRoutes(Anchors startAnchor, Anchors endAnchor, AdjacentCellDirections cellDirection, Directions startDirectionBias)
		{
			List<App.RouteDescriptor> routes = new List<App.RouteDescriptor>();
			App.RouteDescriptor t = new App.RouteDescriptor(0, startAnchor, endAnchor, cellDirection, 0);
			foreach (KeyValuePair<App.RouteDescriptor, App.RouteList> thing in App.AdjacentRoutes)
			{
				if (thing.Key == t)
					routes.Add(thing.Key);
			}
			if (routes.Count > 0)
			{
				routes.Sort();
			}
			return routes;
		}

		/// <summary>
		/// Checks run in order and later ones overwrite earlier ones, but the cases do not overlap.
		/// The result is None when the cells are equal or more than one apart.
		/// </summary>
		private AdjacentCellDirections IPL_AutoRoute_AdjacentCell(BlockAddress origin, BlockAddress destination)
		{
			AdjacentCellDirections cellDirection = AdjacentCellDirections.None;

			if (destination.Row == origin.Row)
			{
				if (destination.Col == origin.Col + 1) cellDirection = AdjacentCellDirections.East;

				if (destination.Col == origin.Col - 1) cellDirection = AdjacentCellDirections.West;
			}

			if (destination.Col == origin.Col)
			{
				if (destination.Row == origin.Row - 1) cellDirection = AdjacentCellDirections.North;
				if (destination.Row == origin.Row + 1) cellDirection = AdjacentCellDirections.South;
			}

			if (destination.Row == origin.Row - 1)
			{
				if (destination.Col == origin.Col + 1) cellDirection = AdjacentCellDirections.NorthEast;
				if (destination.Col == origin.Col - 1) cellDirection = AdjacentCellDirections.NorthWest;
			}

			if (destination.Row == origin.Row + 1)
			{
				if (destination.Col == origin.Col + 1) cellDirection = AdjacentCellDirections.SouthEast;
				if (destination.Col == origin.Col - 1) cellDirection = AdjacentCellDirections.SouthWest;
			}

			return cellDirection;
		}

		private Directions IPL_AutoRoute_Direction(BlockAddress startAddress, BlockAddress endAddress)
		{
			Directions direction = Directions.None;
			// Vertical wins only when the row distance is strictly larger. A tie, such as 3 rows
			// and 3 columns apart, goes horizontal. Equal addresses give Left.
			if (Math.Max(startAddress.Row, endAddress.Row) - Math.Min(startAddress.Row, endAddress.Row) >
				Math.Max(startAddress.Col, endAddress.Col) - Math.Min(startAddress.Col, endAddress.Col))
			{
				if (endAddress.Row > startAddress.Row)
					direction = Directions.Down;
				else
					direction = Directions.Up;
			}
			else
			{
				if (endAddress.Col > startAddress.Col)
					direction = Directions.Right;
				else
					direction = Directions.Left;
			}

			return direction;
		}

		private DetailedRoute IPL_AutoRoute_FindRoute(FlowChartPoint startPoint, FlowChartPoint endPoint)
		{
			Directions direction = IPL_AutoRoute_Direction(startPoint.Address, endPoint.Address);

			FlowChartPoint endOfLastSegment = new FlowChartPoint(startPoint.Address, startPoint.Anchor);
			App.RouteList dirArray = new App.RouteList();

			//this is used to control the number of times an adjacent cell completion
			//is attempted before forcing an exit of the loop.
			//On the sixth failed try the route is reported as blocked.
			int adjacentCellTries = 0;
			BestPath BP;

			// Each pass recomputes the direction from the end of the last best path and continues
			// from there. The loop gives up after 100 passes even if some branch could still
			// progress.
			for (int routeAttempt = 0; routeAttempt < 100; direction = IPL_AutoRoute_Direction(BP.End.Address, endPoint.Address), endOfLastSegment = BP.End, routeAttempt++)
			{
				StringBuilder bias1 = new StringBuilder();
				foreach (Directions d in dirArray)
				{
					bias1.Append(d);
					bias1.Append(";");
				}
				App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 200, "FindRoute: Top of the Loop, now on RouteAttempt " + routeAttempt + " - Current Route: " + bias1.ToString());

				//This clean up is done before using the endOfLastSegment or direction variables.
				FCEUtil.RemoveDoubleBacks(dirArray, false);
				Directions priorDirection = dirArray.Count > 0 ? (Directions)dirArray[dirArray.Count - 1] : Directions.None;

				//Get the next best segment from the endOfLastSegment going toward the endPoint
				BP = IPL_AutoRoute_BestPath(direction, endOfLastSegment, endPoint, priorDirection);


				//Add the segment route to dirArray. If BP.Route.Count> 0, we have found one.
				//If BP.Route.Count=0, we didn't find one. We need to back-up one segment.
				dirArray.AddRange(BP.Route);


				//If there were none, back-up one segment.
				if (BP.Route.Count == 0)
				{
					if (dirArray.Count == 0)
					{
						//No more distance to back up.
						DetailedRoute dr1 = new DetailedRoute();
						dr1.Status = PathStatuses.Blocked;
						return dr1;
					}
					App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 207, "FindRoute: All paths are blocked, backing up one segment and trying again");
					// Backing up drops only the last single direction, not the whole segment BP
					// added. When dirArray is already empty the route is reported as blocked
					// instead.
					dirArray.RemoveAt(dirArray.Count - 1);
				}
				else //Otherwise we found one:
				{
					//If the segment found got us to our destination point, we are done:
					if (BP.End.Address == endPoint.Address && BP.End.Anchor == endPoint.Anchor)
					{
						return IPL_AutoRoute_DetailedRoute(dirArray, startPoint.Address, startPoint.Anchor, false);
					}
					else
					{
						//If the found route doesn't complete the Deterministic IPL path,
						//lets check to see if the source and dest are adjacent.

						//If they are, we use a database of pre-determined routes.
						AdjacentCellDirections cellDirection = IPL_AutoRoute_AdjacentCell(BP.End.Address, endPoint.Address);
						if (cellDirection != AdjacentCellDirections.None)
						{
							// A non-root cell of a taller block is skipped while the end sits on
							// the side facing away from the destination. The adjacent-route table
							// is not tried there, and the loop moves on without counting a try.
							if (_Cells.ContainsBlock(BP.End.Address) && !_Cells[BP.End.Address].IsRootCell)
							{
								BlockAddress rootAddress = _Cells[BP.End.Address].RootCell.Address;
								// Only the bottom row of the block qualifies. For a block rooted
								// at row 4 with Height 3, that is row 4 + 3 - 1 = 6.
								if (!(rootAddress.Row + _Cells[rootAddress].Block.Height - 1 == BP.End.Address.Row))
								{
									if ((FCEUtil.OnTheLeft(BP.End.Anchor) && BP.End.Address.Col < endPoint.Address.Col) || (FCEUtil.OnTheRight(BP.End.Anchor) && BP.End.Address.Col > endPoint.Address.Col))
									{
										App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 209, "Find Route: Adjacent Cell Multi High block " + App.ColumnNames[BP.End.Address.Col] + (BP.End.Address.Row - 1) + ", continuing...");
										continue;
									}

								}
							}

							List<App.RouteDescriptor> Possible = IPL_AutoRoute_AdjacentRoutes(BP.End.Anchor, endPoint.Anchor, cellDirection, Directions.None);

							App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 210, "FindRoute: Attempting to Complete the route from " + App.ColumnNames[BP.End.Address.Col] + (BP.End.Address.Row + App.FirstRow) + " @ " + BP.End.Anchor + " to " + endPoint.Anchor + " from the " + cellDirection + " Cell, " + Possible.Count + " Adjacent Routes to test...");
							foreach (App.RouteDescriptor d in Possible)
							{
								//Build a full route using the adjacent route list.
								uint intPathno = 0;

								App.RouteList newRoute = new App.RouteList();
								newRoute.AddRange(dirArray);

								App.RouteList adjRoute = null;
								foreach (KeyValuePair<App.RouteDescriptor, App.RouteList> thing in App.AdjacentRoutes)
								{
									// Matches on anchors, direction and priority, and takes the
									// first entry found. Route code is ignored, so entries that
									// differ only by code give the first one in enumeration order.
									if (thing.Key.StartAnchor == d.StartAnchor && thing.Key.EndAnchor == d.EndAnchor && thing.Key.DestinationDirection == d.DestinationDirection && thing.Key.RoutePriority == d.RoutePriority)
									{
										adjRoute = thing.Value;
										intPathno = thing.Key.RouteCode;
										break;
									}
								}

								newRoute.AddRange(adjRoute);
								//just to make sure that we don't create a doubleback,
								//if we are at the end of the original _InProcessLine
								//don't remove the extra doubleback
								FCEUtil.RemoveDoubleBacks(newRoute, dirArray.Count == 1);
								DetailedRoute dr1 = IPL_AutoRoute_DetailedRoute(newRoute, startPoint.Address, startPoint.Anchor, false);
								App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 210, "Testing Adjacent Route#" + intPathno + "...");
								if (dr1.Status == PathStatuses.Complete)
								{
									App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 20, "Adjacent Route#" + intPathno + " being used to complete the deterministic path.");
									return dr1;
								}
							}

							adjacentCellTries += 1;
							// Only passes that reach an adjacent cell and fail every stored route
							// count here. The sixth such failure ends the search as blocked.
							if (adjacentCellTries > 5)
							{
								App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 220, "FindRoute: Five tries later we still haven't found an adjacent path");
								DetailedRoute dr1 = new DetailedRoute();
								dr1.Status = PathStatuses.Blocked;
								return dr1;
							}

							//If we didn't complete it, let direction and BestPath take another pass at this.
							App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 220, "FindRoute: Last Hope attempt#" + adjacentCellTries);
						}
					}
				}
			}

			App.AutoRouteTrace.TraceEvent(TraceEventType.Verbose, 220, "FindRoute: Route Attempt Count exceeded giving up");
			DetailedRoute dr = new DetailedRoute();
			dr.Status = PathStatuses.Blocked;
			return dr;
		}

		#endregion // AutoRouting
	} // FrmFlowChartEditor
} // TELRITRO.Brarara
