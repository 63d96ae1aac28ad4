namespace TELRITRO.Brarara
{
    /// <summary>
    /// Result of checking an auto-routed path; None until it has been checked.
    /// </summary>
    internal enum PathStatuses
    {
        None,
        Complete,
        Blocked
    }

    /// <summary>
    /// Direction of a straight pass-through in a cell that may be moved round its edge.
    /// </summary>
    internal enum MoveableRouteTypes
    {
        HorizontalLeft2Right,
        HorizontalRight2Left,
        VerticalTopToBottom,
        VerticalBottomToTop
    }

    /// <summary>
    /// The detour round a cell's edge that is open for a pass-through. An entry starts as
    /// AllBlocked, which is the same value as NoOpenRoute: IPL_InCellRouteAround tries the second
    /// side while it is still NoOpenRoute and drops the whole result when one stays AllBlocked.
    /// </summary>
    internal enum InCellRoutes
    {
        NoOpenRoute = 0,
        AllBlocked = NoOpenRoute,
        AcrossTheTopLeftRight,
        AcrossTheTopRightLeft,
        AcrossTheBottomLeftRight,
        AcrossTheBottomRightLeft,
        AcrossTheLeftSideTopBottom,
        AcrossTheLeftSideBottomTop,
        AcrossTheRightSideTopBottom,
        AcrossTheRightSideBottomTop
    }
}
