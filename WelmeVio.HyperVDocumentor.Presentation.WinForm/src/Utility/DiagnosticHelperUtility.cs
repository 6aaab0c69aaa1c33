using System.Diagnostics;

namespace WelmeVio.HyperVDocumentator.Utility
{
    /// <summary>
    /// Writes to the trace listeners the program's configuration file names.
    /// </summary>
    public static class DiagnosticHelperUtility
    {
        public static void WriteTraceLine(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
