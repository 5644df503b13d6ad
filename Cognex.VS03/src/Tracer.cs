using System.Diagnostics;

namespace Cognex.VS03
{
    /// <summary>
    /// Utility class for tracing switch settings.
    /// </summary>
    internal static class Tracer
    {
        /// <summary>
        /// Primary trace switch used for Ensemble.
        /// </summary>
        internal static TraceSwitch EnetStreamSwitch = new TraceSwitch("ENetStream", "ENet Stream Tracing");

        /// <summary>
        /// Conditional compile trace message.  Here, it executes for
        /// debugging release.  This only compiles if the TRACE symbol is
        /// defined.
        /// </summary>
        /// <param name="message">Message printed to the console.</param>
		[Conditional("TRACE")]
        internal static void WriteLine(string message)
        {
			if (EnetStreamSwitch.TraceVerbose) Trace.WriteLine(message);
        }
    }
}
