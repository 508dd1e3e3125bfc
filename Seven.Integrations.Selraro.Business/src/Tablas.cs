/*
 * Produces the HTML for a paged log table. LogSheet fetches one page of log rows for a date range
 * through Logica and takes the total page count from the Total column of the first row. It copies
 * three display columns into a new DataTable and passes them to MTabla, which renders the table
 * with fixed column labels and widths. An empty page is still rendered, as a table with one total
 * page.
 */
using System;
using System.Data;
using Maestro;
using Seven.Integrations.Selraro.Objects;

/*-----------------------------------------------------
 * Clase encargada de obterner TABLAS como DataTables
 * para mostar en el frontend la informacion solicitada.
 * ----------------------------------------------------- 
 */

namespace Seven.Integrations.Selraro.Business
{
    public class Tablas
    {
        public static string LogSheet(DateTime Inicio, DateTime Final, int Pagina, Identidad iden)
        {
            int TotalPaginas = 0;
            DataTable results = Logica.GetLogSheet(Inicio, Final, Pagina, iden);
            try
            {
                // An empty result makes Rows[0] throw IndexOutOfRangeException, which sets the
                // total to 1. Other failures, such as Total text that is not an integer, propagate
                // to the caller.
                TotalPaginas = int.Parse(results.Rows[0]["Total"].ToString());
            }
            catch (System.IndexOutOfRangeException)
            {
                TotalPaginas = 1;
            }

            DataTable data = new DataTable();
            data.Columns.Add(new DataColumn("Marca"));
            data.Columns.Add(new DataColumn("desc_opc"));
            data.Columns.Add(new DataColumn("observaciones"));

            foreach (DataRow row in results.Rows)
            {
                DataRow r = data.NewRow();
                // Two non-breaking spaces are appended to Marca to pad the date column.
                r["Marca"] = row["Marca"] + "&nbsp;&nbsp;";
                r["desc_opc"] = row["desc_opc"];
                r["observaciones"] = row["observaciones"];
                data.Rows.Add(r);
            }

            MTabla t = new MTabla();
            t.Datos = data;
            // These are label keys rather than display text, and their order matches the three
            // data columns. The widths 20, 30 and 50 add up to 100.
            t.NombreCols = new string[] { "LblGENDate", "LblGENPermit", "LblGENObservations" };
            t.AnchoCols = new int[] { 20, 30, 50 };
            t.Edita = false;
            t.Elimina = false;
            t.Pagina = Pagina;
            t.MaxPags = TotalPaginas;
            t.Nombre = "log";
            t.MostrarPrimaria = true;
            t.Imprime = false;

            return t.Generar();
        }
    }
}
