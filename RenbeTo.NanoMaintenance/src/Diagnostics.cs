/*
 * Creates one shared trace source under a fixed name.
 */
namespace RenbeTo.NanoMaintenance
{
    using System.Diagnostics;

    class Diagnostics
    {
        internal static readonly string TraceSrcName = "NanoNav_Update";
        internal static TraceSource TraceSrc = new TraceSource(TraceSrcName);
    }
}
