// Stand-in for Maestro, the maker's shared UI library, which cannot be had. Written from its
// callers in the Business layer (HTMLSelects, Tablas): only the members they call.
using System.Data;
using System.Net;
using System.Text;
using System.Web;

namespace Maestro
{
    public class HTMLSelect
    {
        /// <summary>
        /// A select named and identified Nombre: the value of each option from the column
        /// ColumnaValor, its text the other columns joined by " - ", the option whose value is
        /// Elegir selected.
        /// </summary>
        public static string Generar(DataTable Datos, int ColumnaValor, bool Multiple, string Nombre, string OnChange, int Elegir, int Ancho)
        {
            return "<select name=\"" + Nombre + "\" id=\"" + Nombre + "\"" + (Multiple ? " multiple" : "")
                + (string.IsNullOrEmpty(OnChange) ? "" : " onchange=\"" + OnChange + "\"")
                + " style=\"width: " + Ancho + "px;\">" + GenerarOptions(Datos, ColumnaValor, Multiple, Nombre, OnChange, Elegir, Ancho) + "</select>";
        }

        /// <summary>
        /// Only the option elements of Generar.
        /// </summary>
        public static string GenerarOptions(DataTable Datos, int ColumnaValor, bool Multiple, string Nombre, string OnChange, int Elegir, int Ancho)
        {
            StringBuilder html = new StringBuilder();
            foreach (DataRow row in Datos.Rows)
            {
                string valor = row[ColumnaValor].ToString();
                StringBuilder texto = new StringBuilder();
                for (int i = 0; i < Datos.Columns.Count; i++)
                {
                    if (i != ColumnaValor)
                    {
                        texto.Append(texto.Length > 0 ? " - " : "").Append(row[i]);
                    }
                }
                html.Append("<option value=\"").Append(WebUtility.HtmlEncode(valor)).Append('"')
                    .Append(valor == Elegir.ToString() ? " selected" : "").Append('>')
                    .Append(WebUtility.HtmlEncode(texto.ToString())).Append("</option>");
            }
            return html.ToString();
        }
    }

    /// <summary>
    /// An HTML table of Datos with captions from the GlobalLbl resources (NombreCols are keys),
    /// column widths in percent, and a pager of MaxPags pages that calls the page's function
    /// Nombre + "_Pagina(n)". Edita, Elimina, MostrarPrimaria and Imprime are taken and not drawn:
    /// the only caller shows every column, with no edit, delete or print links.
    /// </summary>
    public class MTabla
    {
        public DataTable Datos;
        public string[] NombreCols;
        public int[] AnchoCols;
        public bool Edita;
        public bool Elimina;
        public int Pagina;
        public int MaxPags;
        public string Nombre;
        public bool MostrarPrimaria;
        public bool Imprime;

        public string Generar()
        {
            StringBuilder html = new StringBuilder("<table id=\"" + Nombre + "\" style=\"width: 100%;\">\n<tr>");
            for (int i = 0; i < Datos.Columns.Count; i++)
            {
                html.Append("<th style=\"width: ").Append(AnchoCols[i]).Append("%;\">").Append(Etiqueta(NombreCols[i])).Append("</th>");
            }
            html.Append("</tr>\n");
            foreach (DataRow row in Datos.Rows)
            {
                html.Append("<tr>");
                for (int i = 0; i < Datos.Columns.Count; i++)
                {
                    html.Append("<td>").Append(row[i]).Append("</td>");
                }
                html.Append("</tr>\n");
            }
            html.Append("</table>\n<div class=\"pager\">");
            for (int p = 1; p <= MaxPags; p++)
            {
                html.Append(p == Pagina ? "<b>" + p + "</b> " : "<a href=\"#\" onclick=\"" + Nombre + "_Pagina(" + p + ");\">" + p + "</a> ");
            }
            return html.Append("</div>").ToString();
        }

        /// <summary>
        /// The label of a key, or the key in brackets where there is none (or no web request).
        /// </summary>
        private static string Etiqueta(string Clave)
        {
            if (HttpContext.Current == null)
            {
                return "[" + Clave + "]";
            }
            try
            {
                return HttpContext.GetGlobalResourceObject("GlobalLbl", Clave).ToString();
            }
            catch
            {
                return "[" + Clave + "]";
            }
        }
    }
}
