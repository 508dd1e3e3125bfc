/*
 * Takes a reservation posted as JSON and moves it through three steps: the raw body is stored,
 * then it is parsed and saved as a reservation, then it is sent into Seven, which gives a
 * reservation number. The shared BitacoraReserva collects the ids of each step, and nivel tracks
 * the step reached. Each log entry, including the one written on failure, therefore carries the
 * step and the ids known so far. The Resultado is written after the try, so a failure gets an
 * answer too, with the exception message in resultado.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Script.Serialization;
using Seven.Integrations.Selraro.Globals;
using Seven.Integrations.Selraro.Business;
using Seven.Integrations.Selraro.Objects;

namespace Seven.Integrations.Selraro
{
    /// <summary>
    /// Intake of Selraro's reservations: the posted JSON is stored raw, parsed, saved and sent into
    /// Seven, each step written to the reservation log, and the caller answered with a Resultado.
    /// </summary>
    public class Reserva : IHttpHandler
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            JavaScriptSerializer json = new JavaScriptSerializer();
            Resultado resultado = new Resultado();
            BitacoraReserva bitacora = new BitacoraReserva();
            bitacora.IP = context.Request.ServerVariables["REMOTE_ADDR"];
            int nivel = 1;

            try
            {
                // The body is stored before any parsing, so a JSON that fails a later step is
                // still kept.
                String datos = new StreamReader(context.Request.InputStream).ReadToEnd();
                bitacora.id_json = Logica.PutSelraroJSON(new SelraroJSON(0, DateTime.Now, bitacora.IP, datos, false));
                Bitacora(bitacora, nivel, "JSON recibido", false);

                nivel = 2;
                // Invalid JSON makes Deserialize throw. Valid JSON without a reservation object
                // gives a null reservation, which the check below turns into an exception.
                SelraroReserva reserva = json.Deserialize<SelraroReserva>(datos);
                if (reserva == null || reserva.reservation == null)
                {
                    throw new ArgumentException("El JSON recibido no contiene una reserva");
                }
                bitacora.id_rese = Logica.PutReserva(reserva, bitacora.id_json);
                Bitacora(bitacora, nivel, "Reserva " + reserva.reservation.reservation_id + " guardada", false);

                nivel = 3;
                // SendReserva works from the saved reservation id, not from the parsed object.
                bitacora.nro_reserva = Logica.SendReserva(bitacora.id_rese);
                Bitacora(bitacora, nivel, "Reserva enviada a Seven con el número " + bitacora.nro_reserva, false);

                resultado.nro_reserva = bitacora.nro_reserva;
                resultado.resultado = "Reserva " + bitacora.nro_reserva + " creada en Seven";
            }
            catch (Exception ex)
            {
                Memoria.Error = ex.Message;
                resultado.resultado = ex.Message;
                String errorMethod = MethodBase.GetCurrentMethod().Name;
                String TraceMssgError = String.Format(MssgTrace.Trace_Message_Error, errorMethod, ex);
                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, TraceMssgError, TraceEventType.Error);

                try
                {
                    // The entry is logged at the step that failed. For example, if SendReserva
                    // throws, the entry has nivel 3 along with id_json and id_rese from the
                    // earlier steps.
                    Bitacora(bitacora, nivel, ex.Message, true);

                    Excepcion Exc = new Excepcion();
                    Exc.EventID = 0;
                    Exc.Priority = (int)EventosID.ERROR;
                    Exc.Severity = TraceEventType.Error;
                    Exc.Title = ex.Message;
                    Exc.Timestamp = DateTime.Now;
                    Exc.MachineName = Environment.MachineName;
                    Exc.AppDomainName = Environment.UserDomainName;
                    Exc.ProcessID = "";
                    Exc.ProcessName = Environment.CommandLine;
                    Exc.ThreadName = "";
                    Exc.Message = ex.ToString();

                    new Logica().DataBaseLogError(Exc);
                }
                catch
                {
                }
            }

            context.Response.ContentType = "application/json";
            context.Response.Write(json.Serialize(resultado));
        }

        /// <summary>
        /// Writes a step to the reservation log with the ids known so far.
        /// </summary>
        private static void Bitacora(BitacoraReserva bitacora, int nivel, String descripcion, bool error)
        {
            // The same object is reused, so the ids set by earlier steps stay in every later entry
            // while these four fields are replaced.
            bitacora.nivel = nivel;
            bitacora.fecha = DateTime.Now;
            bitacora.descripcion = descripcion;
            bitacora.error = error;
            Logica.PutBitacoraReservas(bitacora);
        }
    }
}
