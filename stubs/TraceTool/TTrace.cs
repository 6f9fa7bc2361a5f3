// Stand-in for TraceTool (TTrace), written for this project: trace messages go to System.Diagnostics.Trace, or nowhere.

namespace TraceTool
{
    /// <summary>
    /// Where trace messages go: None drops them, Trace hands them to System.Diagnostics.Trace.
    /// </summary>
    public enum SendMode
    {
        Trace,
        None
    }

    public class TraceOptions
    {
        public SendMode SendMode = SendMode.Trace;
    }

    /// <summary>
    /// One kind of message (debug, warning, error) of a trace window.
    /// </summary>
    public class TraceToSend
    {
        private readonly string m_prefix;

        internal TraceToSend(string prefix)
        {
            m_prefix = prefix;
            Enabled = true;
        }

        public bool Enabled { get; set; }

        /// <summary>
        /// Sends nothing while disabled or while the send mode is None.
        /// </summary>
        public void Send(string leftMsg)
        {
            if (Enabled && TTrace.Options.SendMode != SendMode.None)
                System.Diagnostics.Trace.WriteLine(m_prefix + leftMsg);
        }
    }

    /// <summary>
    /// A trace window of its own; its messages carry its title.
    /// </summary>
    public class WinTrace
    {
        public WinTrace(string winTraceId, string winTraceText)
        {
            Debug = new TraceToSend("[" + winTraceText + "] ");
        }

        public TraceToSend Debug { get; private set; }
    }

    /// <summary>
    /// The main trace window and the options of all trace windows.
    /// </summary>
    public static class TTrace
    {
        public static readonly TraceOptions Options = new TraceOptions();
        public static readonly TraceToSend Debug = new TraceToSend("Debug: ");
        public static readonly TraceToSend Warning = new TraceToSend("Warning: ");
        public static readonly TraceToSend Error = new TraceToSend("Error: ");

        /// <summary>
        /// Would show or hide the trace viewer; there is no viewer here, the messages go to
        /// System.Diagnostics.Trace.
        /// </summary>
        public static void Show(bool isVisible)
        {
        }
    }
}
