/*
 * Calls Tablas.LogSheet directly to check how the activity log is rendered as an HTML table with a
 * pager, for a filled and an empty date range.
 */
using System;
using System.Text.RegularExpressions;
using Seven.Integrations.Selraro.Business;
using Xunit;

namespace Seven.Integrations.Selraro.Tests
{
    public class TablasTests
    {
        [Fact]
        public void LogSheet_pagina_el_registro_de_actividad()
        {
            // Clearing January 2001 first leaves exactly the 25 hourly rows below, from 2001-01-01
            // 00:00 to 2001-01-02 00:00.
            Prueba.Sql("DELETE FROM log_actividad WHERE marca >= '2001-01-01' AND marca < '2001-02-01'");
            for (int i = 0; i < 25; i++)
            {
                Prueba.Sql("INSERT INTO log_actividad (marca, id_usuario, permiso, observaciones) VALUES (@p0, 1, 1005001, @p1)", new DateTime(2001, 1, 1).AddHours(i), "obs " + i);
            }

            string primera = Tablas.LogSheet(new DateTime(2001, 1, 1), new DateTime(2001, 1, 2), 1, Prueba.Usuario());
            // Page one holds 20 rows, newest first. The last row, at 2001-01-02 00:00, is
            // included, so the end date is inclusive, and the pager bolds page 1 and links page 2.
            Assert.Equal(20, Regex.Matches(primera, "<td>Bitácora de Reservas</td><td>obs ").Count);
            Assert.Contains("<td>2001-01-02 00:00&nbsp;&nbsp;</td>", primera);
            Assert.Contains("<th style=\"width: 30%;\">[LblGENPermit]</th>", primera);
            Assert.Contains("<b>1</b> <a href=\"#\" onclick=\"log_Pagina(2);\">2</a>", primera);

            string segunda = Tablas.LogSheet(new DateTime(2001, 1, 1), new DateTime(2001, 1, 2), 2, Prueba.Usuario());
            // Page two holds the remaining 5 rows, down to obs 0.
            Assert.Equal(5, Regex.Matches(segunda, "<td>obs ").Count);
            Assert.Contains("<td>obs 0</td>", segunda);
        }

        [Fact]
        public void LogSheet_sin_registros_da_una_pagina_vacia()
        {
            string vacia = Tablas.LogSheet(new DateTime(1990, 1, 1), new DateTime(1990, 1, 2), 1, Prueba.Usuario());
            Assert.DoesNotContain("<td>", vacia);
            // An empty range still ends with a pager showing page 1.
            Assert.EndsWith("<div class=\"pager\"><b>1</b> </div>", vacia);
        }
    }
}
