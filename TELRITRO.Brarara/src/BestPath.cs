using AppUtilities;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// One auto-route step: the directions taken and the point they end at. A struct, so the
    /// fields of an array element can be set in place.
    /// </summary>
    internal struct BestPath
    {
        public FlowChartPoint End;
        public App.RouteList Route;
    }
}
