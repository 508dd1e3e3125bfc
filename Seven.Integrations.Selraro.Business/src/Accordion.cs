/*
 * Builds the HTML for an accordion menu from rows of options. Rows whose Padre is 0 open a new
 * titled section, and every other row becomes a link inside the section opened most recently.
 * Generar walks Datos once in row order, so each parent row must come before its children. In Modo
 * 1 it also adds a checkbox, an order select and a hidden id for each child, taking the checked
 * state and order from the DatosUsr row with the same IdOpcion. Logica.GetAccordion supplies both
 * tables.
 */
using System.Data;

namespace Seven.Integrations.Selraro.Business
{
    public class Accordion
    {
        /// <summary>
        /// The result is one HTML string; an empty Datos gives just the closing "&lt;/div&gt;".
        /// Child rows that come before any parent row are written with no section div around them.
        /// </summary>
        public static string Generar(int Modo, DataTable Datos, DataTable DatosUsr)
        {
            string html = "";
            // Primero only picks the class of the first section div. primer_row records that a
            // section div is open, so the next parent row closes that div before writing its own
            // header.
            bool Primero = true;
            bool primer_row = false;
            // Numbers the Modo 1 controls. It advances only when controls are written, so the
            // names run cbAcco0, cbAcco1, ... with no gaps, in the order of Datos.
            int opciones_count = 0;

            foreach (DataRow row in Datos.Rows)
            {
                // int.Parse throws a FormatException when Padre is not integer text, and that
                // aborts the whole menu.
                if (int.Parse(row["Padre"].ToString()) == 0)
                {
                    // Trace for rows A (Padre 0), B (child), C (Padre 0): header A and the
                    // SevenMenuAccordionPrimer div, then B, then "<br /><br /></div>" before
                    // header C and a plain div, and the final "</div>" closes C.
                    if (primer_row)
                    {
                        html += "<br /><br /></div>";
                    }
                    html += "<h3>\n"
                    + "<table>\n"
                    + "<tr>\n"
                    + "<td>\n"
                    + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<img style=\"width: 16px; height: 16px;\" src=\"img/" + row["Icono"] + "\" />\n"
                    + "</td>\n"
                    + "<td>\n"
                    + "&nbsp;<a href=\"#\"><span style=\"font-size: 8pt;\">" + row["Descripcion"] + "</span></a>\n"
                    + "</td>\n"
                    + "</tr>\n"
                    + "</table>\n"
                    + "</h3>\n";
                    if (Primero)
                    {
                        html += "<div class=\"SevenMenuAccordionPrimer\">\n";
                        Primero = false;
                    }
                    else
                    {
                        html += "<div>\n";
                    }

                    primer_row = true;
                }
                else
                {
                    // Each child gets its icon, a link to Direccion, and an export icon that opens
                    // the same Direccion in a new window. The literal "$HAYOPCIONES$" follows
                    // every child and is left in the returned text as is.
                    html += "<table>\n"
                    + "<tr>\n"
                    + "<td>\n"
                    + "<img style=\"width: 16px; height: 16px;\" src=\"img/" + row["Icono"] + "\" />\n"
                    + "</td>\n"
                    + "<td>\n"
                    + "<a href=\"" + row["Direccion"] + "\"><span style=\"font-size: 8pt;\">&nbsp;" + row["Descripcion"] + "</a>&nbsp;</span>\n"
                    + "</td>\n"
                    + "<td>\n"
                    + "<a href=\"#\" onclick=\"window.open('" + row["Direccion"] + "', '_blank');\"><img src=\"img/application-export.png\" /></a>\n"
                    + "</td>\n"
                    + "</tr>\n"
                    + "</table>\n"
                    + "$HAYOPCIONES$";

                    if (Modo == 1)
                    {
                        int IdOpcion = int.Parse(row["IdOpcion"].ToString());
                        int Orden = 0;
                        string Checked = "";

                        // Every DatosUsr row is checked, so if the same IdOpcion appears twice,
                        // the last matching row sets Orden. With no match, the checkbox stays
                        // unchecked and Orden stays 0.
                        foreach (DataRow rowUsr in DatosUsr.Rows)
                        {
                            if (IdOpcion == (int.Parse(rowUsr["IdOpcion"].ToString())))
                            {
                                Checked = "checked";
                                Orden = int.Parse(rowUsr["Orden"].ToString());
                            }
                        }

                        html += "<table>\n"
                        + "<tr>\n"
                        + "<td>\n"
                        + "<input type=\"checkbox\" name=\"cbAcco" + opciones_count + "\" id=\"cbAcco" + opciones_count + "\" " + Checked + " />\n"
                        + "</td>\n"
                        + "<td>\n"
                        + "<select name=\"selAcco" + opciones_count + "\" onclick=\"$('#cbAcco" + opciones_count + "').prop('checked', true);\">";

                        // Writes 101 options, from 0 to 100 inclusive. An Orden outside that range
                        // leaves no option marked selected.
                        for (int i = 0; i <= 100; i++)
                        {
                            string selected = "";
                            if (i == Orden)
                            {
                                selected = "selected";
                            }

                            html += "<option value=\"" + i + "\" " + selected + ">" + i + "</option>";
                        }

                        // The hidden field carries the row's IdOpcion, which ties the N in cbAccoN
                        // and selAccoN back to a menu option when the form is posted.
                        html += "</select></td>\n"
                        + "<td>\n"
                        + "<input type=\"hidden\" name=\"hidAcco" + opciones_count + "\" value=\"" + row["IdOpcion"] + "\" /></td>\n"
                        + "</tr>\n"
                        + "</table>\n";
                        opciones_count++;
                    }
                }
            }
            // Closes the section opened last; this runs even when no section was ever opened.
            return html + "</div>";
        }
    }
}
