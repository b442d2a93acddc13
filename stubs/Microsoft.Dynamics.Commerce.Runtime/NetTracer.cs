// Stand-in for the Retail diagnostics of the Commerce Runtime: its tracer.
namespace Microsoft.Dynamics.Retail.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.Globalization;

    /// <summary>
    /// Writes trace lines.
    /// </summary>
    public static class NetTracer
    {
        /// <summary>
        /// Writes a warning with its exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="format">The message format.</param>
        /// <param name="args">The format arguments.</param>
        public static void Warning(Exception exception, string format, params object[] args)
        {
            Trace.TraceWarning("{0} {1}", string.Format(CultureInfo.InvariantCulture, format, args), exception);
        }
    }
}
