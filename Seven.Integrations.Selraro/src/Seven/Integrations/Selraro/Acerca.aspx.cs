/*
 * Serves a page that renders only after a session check. Page_Load reads three session cookies and
 * asks Seguridad to confirm both the management configuration and the session. It then renews the
 * cookies' expiry and sets MensajeError from the m query value. A failed session check goes to
 * Login.aspx?m=3 and a configuration result other than 1 goes to Error.aspx?m=1. Any exception is
 * logged to the trace log and the database before a redirect to Inicio.aspx?m=1. Every redirect
 * passes false, so the response is not ended at that call.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Seven.Integrations.Selraro.Globals;
using Seven.Integrations.Selraro.Business;

namespace Seven.Integrations.Selraro
{
    public partial class Acerca : System.Web.UI.Page
    {
        /// <summary>
        /// Page Load Event Handler.
        /// </summary>
        /// <param name="sender">Sender Object.</param>
        /// <param name="e">Event Arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Each cookie value stays empty when its cookie was not sent, so VerificarSesion
                // receives a string for every cookie argument.
                String cookieUser = "";
                String cookieName = "";
                String cookieData = "";
                String cookieIP = "";

                if (Request.Cookies[Parametros.COOKIE_USR] != null)
                {
                    cookieUser = Request.Cookies[Parametros.COOKIE_USR].Value;
                }
                if (Request.Cookies[Parametros.COOKIE_NOM] != null)
                {
                    cookieName = Request.Cookies[Parametros.COOKIE_NOM].Value;
                }
                if (Request.Cookies[Parametros.COOKIE_DAT] != null)
                {
                    cookieData = Request.Cookies[Parametros.COOKIE_DAT].Value;
                }

                // The client address is encrypted with Enigma before it is passed to
                // VerificarSesion together with the cookie values.
                cookieIP = Enigma.Encriptar(Request.ServerVariables["REMOTE_ADDR"]);

                // Only a result of exactly 1 lets the page continue; any other value goes to the
                // error page.
                if (Seguridad.CargarConfiguracionManagement() == 1)
                {
                    if (Seguridad.VerificarSesion(cookieUser, cookieName, 1, cookieData, cookieIP) == true)
                    {
                        // Writing the same values back with Expires taken from TiempoSesion()
                        // resets the cookies' lifetime on each verified request.
                        Response.Cookies[Parametros.COOKIE_USR].Value = cookieUser;
                        Response.Cookies[Parametros.COOKIE_NOM].Value = cookieName;
                        Response.Cookies[Parametros.COOKIE_DAT].Value = cookieData;
                        Response.Cookies[Parametros.COOKIE_USR].Expires = Seguridad.TiempoSesion();
                        Response.Cookies[Parametros.COOKIE_NOM].Expires = Seguridad.TiempoSesion();
                        Response.Cookies[Parametros.COOKIE_DAT].Expires = Seguridad.TiempoSesion();

                        // Only m=3 produces a message; any other non-empty m, and a missing m,
                        // leave MensajeError empty.
                        if (!String.IsNullOrEmpty(Request.QueryString["m"]))
                        {
                            if (Request.QueryString["m"].ToString().Equals("3"))
                            {
                                MensajeError = "Usuario no autorizado para ingresar al módulo elegido";
                            }
                            else
                            {
                                MensajeError = "";
                            }
                        }
                        else
                        {
                            MensajeError = "";
                        }
                    }
                    else
                    {
                        // A failed session check sends the user to Login.aspx with m=3.
                        Response.Redirect("Login.aspx?m=3", false);
                    }
                }
                else
                {
                    Response.Redirect("Error.aspx?m=1", false);
                }
            }
            catch (Exception ex)
            {
                // Memoria.Error keeps the message, and LogGenie records the method name with the
                // full exception text.
                Memoria.Error = ex.Message;
                String errorMethod = MethodBase.GetCurrentMethod().Name;
                String TraceMssgError = String.Format(MssgTrace.Trace_Message_Error, errorMethod, ex);
                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, TraceMssgError, TraceEventType.Error);

                // Database logging has its own try with an empty catch, so a failure there cannot
                // prevent the redirect below.
                try
                {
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

                Response.Redirect("Inicio.aspx?m=1", false);
            }
        }

        /// <summary>
        /// Page_Load fills this field; it stays empty unless the query string carries m=3.
        /// </summary>
        public String MensajeError = "";
    }
}
