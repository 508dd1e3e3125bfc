namespace Seven.Integrations.Selraro.Globals
{
    /// <summary>
    /// Formats of the trace and error lines.
    /// </summary>
    public class MssgTrace
    {
        /// <summary>{0} method, {1} exception.</summary>
        public const string Trace_Message_Error = "Error en {0}: {1}";
        /// <summary>{0} date, {1} module, {2} class, {3} method, {4} text.</summary>
        public const string Trace_Message = "{0:yyyy-MM-dd HH:mm:ss} | {1} | {2} | {3} | {4}";
        public const string Trace_Fist_Line = "------------------------------------------------------------";
    }
}
