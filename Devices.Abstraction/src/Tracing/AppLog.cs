using System;
using System.Diagnostics;

namespace GARDAREN.ZALVATIA.Devices.Tracing.Library
{
    /// <summary>
    /// Application log shared by every part: one trace source, its listeners and level taken from
    /// the program's config (system.diagnostics/sources) under the name given to SetupTraceListeners.
    /// </summary>
    public static class AppLog
    {
        private static TraceSource _traceSource = new TraceSource("DeviceTrace");

        public static void SetupTraceListeners(string traceSourceName)
        {
            _traceSource = new TraceSource(traceSourceName);
        }

        public static void Log(TraceEventType eventType, string source, string message)
        {
            _traceSource.TraceEvent(eventType, 0, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}",
                DateTime.Now, eventType, source, message));
            _traceSource.Flush();
        }
    }
}
