/*
 * Integration tests of Logica, HTMLSelects and Seguridad, run against the test database and
 * configuration through Prueba's user. They cover reading through the user's data set, the HTML
 * selects, the general configuration, the date filter of the reservation log, the path of a
 * reservation from raw JSON into Seven, and error logging. Tests that change the general
 * configuration set it back to id_cont 1 and id_ralo 1 at their end. An assertion that fails
 * before that point skips the reset.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Seven.Integrations.Selraro.Business;
using Seven.Integrations.Selraro.Globals;
using Seven.Integrations.Selraro.Objects;
using Xunit;

namespace Seven.Integrations.Selraro.Tests
{
    public class LogicaTests
    {
        [Fact]
        public void Los_datos_del_usuario_salen_de_su_juego_de_datos()
        {
            Identidad iden = Prueba.Usuario();
            // The expected values are those of the test setup: a database named seven on
            // localhost, with today as the hotel date.
            Assert.Equal(42, Convert.ToInt32(Logica.GetInfo("SELECT 42 AS n", iden).Rows[0]["n"]));
            Assert.Equal(3, Logica.GetInfoDS("SELECT 1 UNION SELECT 2 UNION SELECT 3", iden).Tables[0].Rows.Count);
            Assert.Equal(DateTime.Today, Logica.GetFechaHotelera(iden));
            Assert.Equal("seven", Logica.GetNombreDB(iden));
            Assert.Equal("seven", Logica.GetSevenIPMDBName(iden));
            Assert.Equal("seven", Logica.GetSevenIPMDBUser(iden));
            Assert.Equal("localhost", Logica.GetSevenServer());
            Assert.Contains("Database=seven", Logica.GetCSSevenIPM(iden));
        }

        [Fact]
        public void Selects_de_monedas_idiomas_y_operadores()
        {
            Identidad iden = Prueba.Usuario();
            string monedas = HTMLSelects.EXT_SevenManMoneda("", 0);
            Assert.StartsWith("<select name=\"cbMoneda\" id=\"cbMoneda\"", monedas);
            // The select encodes non-ASCII text (ó as &#243;), while GetMoneda returns the plain
            // text.
            Assert.Contains("<option value=\"2\">USD - D&#243;lar estadounidense</option>", monedas);
            Assert.Contains("<option value=\"1\" selected>NIO", HTMLSelects.EXT_SevenManMoneda2("", 1));
            Assert.Contains("id=\"cbMoneda2\"", HTMLSelects.EXT_SevenManMoneda2("", 1));
            Assert.Equal(36.62f, Logica.GetTasaMoneda(2));
            Assert.Equal("USD - Dólar estadounidense", Logica.GetMoneda(2));
            // An unknown currency throws IndexOutOfRangeException instead of returning an empty
            // value.
            Assert.Throws<IndexOutOfRangeException>(() => Logica.GetMoneda(999));
            Assert.Contains(">ES - Espa&#241;ol</option>", HTMLSelects.EXT_SevenManIdiomas("", 0, 100));

            Assert.Equal("Usuario Selraro", Logica.GetNombreOperador(iden).Rows[0]["nombre"]);
            // ON CONFLICT DO NOTHING lets the insert run again on later runs. The count check then
            // holds only while operator 77 is the sole inactive operator.
            Prueba.Sql("INSERT INTO operadores VALUES (77, 'Operador Inactivo', false) ON CONFLICT DO NOTHING");
            Assert.Equal(Logica.GetOperadoresComboAll(iden).Rows.Count - 1, Logica.GetOperadoresCombo(iden).Rows.Count);
        }

        [Fact]
        public void Selects_de_contratos_y_regimenes()
        {
            Identidad iden = Prueba.Usuario();
            // Adds the inactive contract VIEJO only once across repeated runs, for the checks of
            // which selects list inactive contracts.
            Prueba.Sql("INSERT INTO contratos (contrato, desc_cont, activo) SELECT 'VIEJO', 'Contrato inactivo', false WHERE NOT EXISTS (SELECT 1 FROM contratos WHERE contrato = 'VIEJO')");

            // ContratosCombo lists only active contracts. ComboAll adds an empty option 0 and the
            // inactive contracts, while ComboNinguno adds the empty option but not the inactive
            // ones. The JQGrid table starts with a Ninguno row, and its text joins code and
            // description.
            string contratos = HTMLSelects.ContratosCombo("", 1, 200, iden);
            Assert.Contains("<option value=\"1\" selected>SELRARO - Selraro Internet</option>", contratos);
            Assert.DoesNotContain("VIEJO", contratos);
            Assert.StartsWith("<select name=\"cbContrato\" id=\"cbContrato\" style=\"width: 200px;\"><option value=\"0\" selected></option>", HTMLSelects.ContratosComboAll("", 0, 200, iden));
            Assert.Contains("VIEJO - Contrato inactivo", HTMLSelects.ContratosComboAll("", 0, 200, iden));
            Assert.StartsWith("<select name=\"cbContrato\" id=\"cbContrato\" style=\"width: 200px;\"><option value=\"0\" selected></option>", HTMLSelects.ContratosComboNinguno("", 0, 200, iden));
            Assert.DoesNotContain("VIEJO", HTMLSelects.ContratosComboNinguno("", 0, 200, iden));
            DataTable grid = HTMLSelects.ContratosComboJQGrid("", 0, iden);
            Assert.Equal("Ninguno", grid.Rows[0]["contrato"]);
            Assert.Equal("RACK - Tarifa Rack", grid.Rows[1]["contrato"]);

            Assert.Contains("<option value=\"1\">SA - Solo Alojamiento</option>", HTMLSelects.RegimenesAlojamientoCombo("", 0, 200, iden));
            Assert.Contains("style=\"width: 200px;\"><option value=\"0\" selected></option><option value=\"2\">AD - Alojamiento y Desayuno</option>", HTMLSelects.RegimenesAlojamientoComboAll("", 0, 200, iden));
            Assert.Equal("AD", HTMLSelects.RegimenesAlojamientoComboJQGrid("", 0, iden).Rows[0]["cod_ralo"]);
        }

        [Fact]
        public void Login_selects_de_juegos_de_datos()
        {
            // Datos returns bare option elements, the form that Login.aspx writes back for ?j=. An
            // unknown set gives an empty string.
            Assert.Equal("<select name=\"cbJuegos\" id=\"cbJuegos\" onchange=\"mostrarAjaxDatos($('#cbJuegos').val());\" style=\"width: 180px;\"><option value=\"1\">Seven</option></select>", HTMLSelects.JuegosDatos());
            Assert.Equal("<option value=\"1\">Hotel de Muestra</option>", HTMLSelects.Datos(1));
            Assert.Equal("", HTMLSelects.Datos(999));
        }

        [Fact]
        public void ConfiguracionGeneral_guardada_se_lee_de_nuevo()
        {
            Identidad iden = Prueba.Usuario();
            Assert.Equal(1, Logica.PutConfiguracionGeneral(new ConfigGeneral { id_cont = 2, id_ralo = 3 }, false, iden));
            ConfigGeneral leida = Logica.GetConfiguracionGeneral(1, iden);
            Assert.Equal(2, leida.id_cont);
            Assert.Equal(3, leida.id_ralo);
            // CargarConfiguracionManagement is expected to leave Memoria.CAPTCHA false after the
            // save, and reading configuration 2 throws.
            Seguridad.CargarConfiguracionManagement();
            Assert.False(Memoria.CAPTCHA);
            Assert.Throws<IndexOutOfRangeException>(() => Logica.GetConfiguracionGeneral(2, iden));
            Logica.PutConfiguracionGeneral(new ConfigGeneral { id_cont = 1, id_ralo = 1 }, true, iden);
        }

        [Fact]
        public void GetBitacoraReservas_toma_el_dia_final_entero()
        {
            Identidad iden = Prueba.Usuario();
            // One entry is at 23:30 on the 10th and one at midnight of the 11th. A range from the
            // 10th to the 10th must take the whole end day, so the first entry is listed and the
            // second is not.
            int dentro = Logica.PutBitacoraReservas(new BitacoraReserva(0, 0, 0, 0, 0, 1, new DateTime(2002, 3, 10, 23, 30, 0), "dentro", false, "127.0.0.1"));
            int fuera = Logica.PutBitacoraReservas(new BitacoraReserva(0, 0, 0, 0, 0, 1, new DateTime(2002, 3, 11, 0, 0, 0), "fuera", false, "127.0.0.1"));

            DataTable log = Logica.GetBitacoraReservas(new DateTime(2002, 3, 10), new DateTime(2002, 3, 10), iden);
            Assert.Contains(log.Rows.Cast<DataRow>(), r => (int)r["id_logr"] == dentro && (string)r["descripcion"] == "dentro");
            Assert.DoesNotContain(log.Rows.Cast<DataRow>(), r => (int)r["id_logr"] == fuera);
        }

        [Fact]
        public void Una_reserva_guardada_se_envia_a_Seven_con_la_configuracion_general()
        {
            Identidad iden = Prueba.Usuario();
            // SendReserva takes id_cont and id_ralo from the general configuration, so setting
            // them to 2 and 3 here shows up in the sent reservation.
            Logica.PutConfiguracionGeneral(new ConfigGeneral { id_cont = 2, id_ralo = 3 }, true, iden);
            // The checkout date carries spaces, yet the reservation in Seven holds salida
            // 2030-01-05. Also, referencia takes reservation_id and habitaciones is 0.
            string datos = "{\"reservation\":{\"reservation_id\":\"LOGICA1\",\"checkin_date\":\"2030-01-02\",\"checkout_date\":\"2030 - 01 - 05\"}}";
            int id_json = Logica.PutSelraroJSON(new SelraroJSON(0, DateTime.Now, "127.0.0.1", datos, false));
            // The raw JSON is read back exactly as it was stored.
            Assert.Equal(datos, Logica.GetSelraroJSON(id_json, iden));

            SelraroReserva reserva = new SelraroReserva { reservation = new Reservation { reservation_id = "LOGICA1", checkin_date = "2030-01-02", checkout_date = "2030 - 01 - 05" } };
            int id_rese = Logica.PutReserva(reserva, id_json);
            int nro = Logica.SendReserva(id_rese);

            Assert.Equal("LOGICA1|2|3|2030-01-05|0", Logica.GetInfo("SELECT referencia || '|' || id_cont || '|' || id_ralo || '|' || salida || '|' || habitaciones AS r FROM reservas WHERE nro_reserva = " + nro, iden).Rows[0]["r"]);
            // After sending, the saved Selraro reservation row holds the number Seven gave.
            Assert.Equal(nro, Convert.ToInt32(Prueba.Sql("SELECT nro_reserva FROM selraro_reservas WHERE id_rese = @p0", id_rese)));
            Assert.Throws<IndexOutOfRangeException>(() => Logica.GetSelraroJSON(-1, iden));
            Logica.PutConfiguracionGeneral(new ConfigGeneral { id_cont = 1, id_ralo = 1 }, true, iden);
        }

        [Fact]
        public void DataBaseLogError_guarda_el_error_y_la_traza()
        {
            // A Guid in the title picks out this test's row. The query's priority 16 is the value
            // EventosID.ERROR must have. The trace file is named trace plus today's date as
            // yyyyMMdd, under the log_patch folder.
            string titulo = "Prueba de error " + Guid.NewGuid();
            new Logica().DataBaseLogError(new Excepcion { Title = titulo, Priority = (int)EventosID.ERROR, Severity = TraceEventType.Error, Timestamp = DateTime.Now, Message = "detalle" });

            Assert.Equal("detalle", Prueba.Sql("SELECT message FROM log_errores WHERE title = @p0 AND priority = 16", titulo));
            Assert.Contains(titulo, File.ReadAllText(Path.Combine(System.Configuration.ConfigurationManager.AppSettings["log_patch"], "trace" + DateTime.Today.ToString("yyyyMMdd") + ".log")));
        }
    }
}
