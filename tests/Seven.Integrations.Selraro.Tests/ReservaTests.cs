/*
 * Posts reservation bodies to Reserva.ashx as JSON and checks the reply text, the stored rows and
 * the reservation log. The success case reuses the example JSON that DebugZone shows, so the
 * example page and the intake must agree. The failure cases check that a rejected body is still
 * stored and its rejection logged.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Seven.Integrations.Selraro.Business;
using Xunit;

namespace Seven.Integrations.Selraro.Tests
{
    /// <summary>
    /// The intake handler, over HTTP, as Selraro posts a reservation.
    /// </summary>
    public class ReservaTests
    {
        private static string Publicar(string cuerpo)
        {
            return Prueba.Texto(Prueba.Post("Reserva.ashx", new StringContent(cuerpo, Encoding.UTF8, "application/json")));
        }

        [Fact]
        public void La_reserva_de_ejemplo_llega_a_Seven_y_a_la_bitacora()
        {
            string debug = Prueba.Texto(Prueba.Get("DebugZone.aspx", Prueba.Ingresar("selraro", "selraro")));
            // The dot doesn't match line breaks, so the example must sit on one line inside the
            // pre element.
            string ejemplo = Regex.Match(debug, "<pre id=\"json\">(.*)</pre>").Groups[1].Value;

            string respuesta = Publicar(ejemplo);
            int nro = int.Parse(Regex.Match(respuesta, "\"nro_reserva\":(\\d+)").Groups[1].Value);
            Assert.True(nro > 0, respuesta);
            Assert.Contains("Reserva " + nro + " creada en Seven", respuesta);

            // The stored reservation's fields, joined with bars, must match the example's values.
            Assert.Equal("CT23AG|John|2015-05-28|4|2|327.70", Prueba.Sql("SELECT referencia || '|' || nombre || '|' || llegada || '|' || adultos || '|' || ninos || '|' || importe FROM reservas WHERE nro_reserva = @p0", nro));
            // The log is read for today, the day the reservation was just posted, and Single
            // requires exactly one row naming this reservation.
            DataTable log = Logica.GetBitacoraReservas(DateTime.Today, DateTime.Today, Prueba.Usuario());
            int id_json = log.Rows.Cast<DataRow>().Where(r => (int)r["nro_reserva"] == nro).Select(r => (int)r["id_json"]).Single();
            // The rows for the same body carry levels 1, 2 and 3 in that order, and none of them
            // has the error flag.
            Assert.Equal(new[] { 1, 2, 3 }, log.Rows.Cast<DataRow>().Where(r => (int)r["id_json"] == id_json).Select(r => (int)r["nivel"]));
            Assert.DoesNotContain(log.Rows.Cast<DataRow>(), r => (int)r["id_json"] == id_json && (bool)r["error"]);
        }

        [Theory]
        [InlineData("esto no es JSON")]
        [InlineData("{\"reserva\":{}}")]
        public void Un_cuerpo_sin_reserva_se_guarda_y_se_registra_con_error(string cuerpo)
        {
            string respuesta = Publicar(cuerpo);
            Assert.Contains("\"nro_reserva\":0", respuesta);

            // max picks this run's row, since the same body is posted on every run.
            int id_json = (int)Prueba.Sql("SELECT max(id_json) FROM selraro_json WHERE datos = @p0", cuerpo);
            string motivo = (string)Prueba.Sql("SELECT descripcion FROM bitacora_reservas WHERE id_json = @p0 AND error AND nivel = 2", id_json);
            Assert.Contains(motivo, respuesta);
            // count(*) yields a bigint, hence 0L; no reservation row may point at the rejected
            // body.
            Assert.Equal(0L, Prueba.Sql("SELECT count(*) FROM selraro_reservas WHERE id_json = @p0", id_json));
        }
    }
}
