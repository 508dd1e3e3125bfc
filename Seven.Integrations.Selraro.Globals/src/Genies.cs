using System.Reflection;
using System.Text;

namespace Seven.Integrations.Selraro.Globals
{
    public class ObjectGenie
    {
        /// <summary>
        /// The public properties of an object as "Name=Value; ..." for the trace.
        /// </summary>
        public static string ObjectToString(object Objeto)
        {
            if (Objeto == null)
            {
                return "null";
            }
            StringBuilder sb = new StringBuilder();
            foreach (PropertyInfo p in Objeto.GetType().GetProperties())
            {
                sb.Append(p.Name).Append('=').Append(p.GetValue(Objeto, null)).Append("; ");
            }
            return sb.ToString();
        }
    }

    public class CrazyGenie
    {
        /// <summary>
        /// Escapes a text for a JSON string: backslash, quotes, line breaks and tabs.
        /// </summary>
        public static string JSONPurifier(string Texto)
        {
            return Texto.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
        }
    }
}
