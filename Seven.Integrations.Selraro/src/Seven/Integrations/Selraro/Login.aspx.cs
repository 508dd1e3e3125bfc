/*
 * Serves the sign-in page, and for requests with j it serves the options of one set of data
 * instead. With j it writes only HTMLSelects.Datos for that number and ends the output. Otherwise
 * it builds the cbJuegos select, and when the form posts txtUsuario it authenticates the user and
 * checks access to the chosen data set. On success it writes the three encrypted cookies that
 * Inicio.aspx reads and redirects there. A configuration load that does not return 1 goes to
 * Error.aspx?m=1, and exceptions are logged as in Inicio.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Seven.Integrations.Selraro.Globals;
using Seven.Integrations.Selraro.Business;

namespace Seven.Integrations.Selraro
{
    public partial class Login : System.Web.UI.Page
    {
        /// <summary>
        /// Page Load Event Handler: with j, answers the data sets of a set of data (cbDatos's
        /// options); with a posted user, signs in and writes the three session cookies.
        /// </summary>
        /// <param name="sender">Sender Object.</param>
        /// <param name="e">Event Arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (Seguridad.CargarConfiguracionManagement() == 1)
                {
                    if (!String.IsNullOrEmpty(Request.QueryString["j"]))
                    {
                        // A j that is not a number throws and ends in the catch, and the page is
                        // then drawn with the error message.
                        Response.Write(HTMLSelects.Datos(Int32.Parse(Request.QueryString["j"])));
                        Response.Flush();
                        // Flush sends the options, and SuppressContent keeps the page's own markup
                        // out of the answer, so the caller gets only the option elements.
                        Response.SuppressContent = true;
                        return;
                    }

                    cbJuegos = HTMLSelects.JuegosDatos();

                    if (!String.IsNullOrEmpty(Request.QueryString["m"]) && Request.QueryString["m"].Equals("3"))
                    {
                        MensajeError = "Sesión no válida: ingrese de nuevo";
                    }

                    NameValueCollection coll = Request.Form;
                    if (!String.IsNullOrEmpty(coll["txtUsuario"]))
                    {
                        Int32 IdUsuario = Seguridad.AutenticarUsuario(coll["txtUsuario"], coll["txtPassword"]);
                        Int32 IdDatos = 0;
                        // A missing or non-numeric cbDatos leaves IdDatos at 0, and that 0 is then
                        // passed to AutorizarAccesoDatos.
                        Int32.TryParse(coll["cbDatos"], out IdDatos);

                        // Access to the data set is checked only once the user id is above 0. A
                        // wrong password and a refused data set give the same message.
                        if (IdUsuario > 0 && Seguridad.AutorizarAccesoDatos(IdUsuario, IdDatos))
                        {
                            // The values are the user id, the name as typed and the data-set id,
                            // each encrypted. Inicio decrypts them and parses the first and third
                            // as integers.
                            Response.Cookies[Parametros.COOKIE_USR].Value = Enigma.Encriptar(IdUsuario.ToString());
                            Response.Cookies[Parametros.COOKIE_NOM].Value = Enigma.Encriptar(coll["txtUsuario"]);
                            Response.Cookies[Parametros.COOKIE_DAT].Value = Enigma.Encriptar(IdDatos.ToString());
                            Response.Cookies[Parametros.COOKIE_USR].Expires = Seguridad.TiempoSesion();
                            Response.Cookies[Parametros.COOKIE_NOM].Expires = Seguridad.TiempoSesion();
                            Response.Cookies[Parametros.COOKIE_DAT].Expires = Seguridad.TiempoSesion();
                            Response.Redirect("Inicio.aspx", false);
                        }
                        else
                        {
                            MensajeError = "Usuario, contraseña o datos incorrectos";
                        }
                    }
                }
                else
                {
                    Response.Redirect("Error.aspx?m=1", false);
                }
            }
            catch (Exception ex)
            {
                Memoria.Error = ex.Message;
                String errorMethod = MethodBase.GetCurrentMethod().Name;
                String TraceMssgError = String.Format(MssgTrace.Trace_Message_Error, errorMethod, ex);
                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, TraceMssgError, TraceEventType.Error);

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

                MensajeError = ex.Message;
            }
        }

        public String MensajeError = "";
        public String cbJuegos = "";
    }
}
