/*
 * Builds the home page of a signed-in user. On each load it reads the user, name and data-set
 * cookies and has Seguridad verify them together with the client's encrypted address. Only when
 * that check passes does it renew the cookies, apply a language switch asked for with gl, and fill
 * the public fields NombreEmpresa, Menu, LangCode and MensajeError. A failed check goes to
 * Login.aspx?m=3, and a configuration load that does not return 1 goes to Error.aspx?m=1. Any
 * exception is kept in Memoria.Error, written to the trace log and the database error log, and
 * shown through MensajeError.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Seven.Integrations.Selraro.Globals;
using Seven.Integrations.Selraro.Business;
using Seven.Integrations.Selraro.Objects;

namespace Seven.Integrations.Selraro
{
    public partial class Inicio : System.Web.UI.Page
    {
        /// <summary>
        /// Page Load Event Handler: the company name and the user's menu.
        /// </summary>
        /// <param name="sender">Sender Object.</param>
        /// <param name="e">Event Arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A cookie that is absent stays an empty string and goes to VerificarSesion as
                // such.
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

                // The address is passed encrypted with Enigma, in the same form as the cookie
                // values that Login.aspx wrote.
                cookieIP = Enigma.Encriptar(Request.ServerVariables["REMOTE_ADDR"]);

                if (Seguridad.CargarConfiguracionManagement() == 1)
                {
                    if (Seguridad.VerificarSesion(cookieUser, cookieName, 1, cookieData, cookieIP) == true)
                    {
                        // The cookies hold Enigma-encrypted text, and the user id and data-set id
                        // are decrypted and then parsed as integers. Text that does not decrypt to
                        // a number throws here and ends in the catch below.
                        Identidad Usuario = new Identidad(Int32.Parse(Enigma.Desencriptar(cookieUser)), Enigma.Desencriptar(cookieName), Int32.Parse(Enigma.Desencriptar(cookieData)), Request.ServerVariables["REMOTE_ADDR"]);
                        // Writing the same values back with a new expiry from TiempoSesion moves
                        // the session end forward on each visit. Without this, the cookies keep
                        // the expiry set at sign-in.
                        Response.Cookies[Parametros.COOKIE_USR].Value = cookieUser;
                        Response.Cookies[Parametros.COOKIE_NOM].Value = cookieName;
                        Response.Cookies[Parametros.COOKIE_DAT].Value = cookieData;
                        Response.Cookies[Parametros.COOKIE_USR].Expires = Seguridad.TiempoSesion();
                        Response.Cookies[Parametros.COOKIE_NOM].Expires = Seguridad.TiempoSesion();
                        Response.Cookies[Parametros.COOKIE_DAT].Expires = Seguridad.TiempoSesion();

                        if (!String.IsNullOrEmpty(Request.QueryString["gl"]))
                        {
                            try
                            {
                                // SetLanguage stores the cookie and redirects without ending the
                                // response, so the rest of the load still runs. A failure here,
                                // such as a gl that is not a number, is ignored and the language
                                // stays as it was.
                                this.SetLanguage(Int32.Parse(Request.QueryString["gl"]));
                            }
                            catch
                            {
                            }
                        }

                        // Localize reads the language cookie of this request, so a language chosen
                        // with gl only shows after the redirect.
                        this.Localize();

                        NombreEmpresa = Logica.GetConfigEmpresa();
                        // $HAYOPCIONES$ marks where an item's options go; the home menu has none.
                        Menu = Logica.GetAccordion(0, Usuario.U, LangCode, Usuario).Replace("$HAYOPCIONES$", "");

                        if (!String.IsNullOrEmpty(Request.QueryString["m"]))
                        {
                            // m=1 shows the last error stored in Memoria.Error and m=3 shows a
                            // fixed message; any other value shows nothing.
                            if (Request.QueryString["m"].Equals("1"))
                            {
                                MensajeError = Memoria.Error;
                            }
                            if (Request.QueryString["m"].Equals("3"))
                            {
                                MensajeError = "Usuario no autorizado para ingresar al módulo elegido";
                            }
                        }
                    }
                    else
                    {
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
                Memoria.Error = ex.Message;
                String errorMethod = MethodBase.GetCurrentMethod().Name;
                String TraceMssgError = String.Format(MssgTrace.Trace_Message_Error, errorMethod, ex);
                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, TraceMssgError, TraceEventType.Error);

                try
                {
                    // The database log has its own try, so a failure there still leaves the page
                    // showing the original message.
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

        /// <summary>
        /// Stores the code that Parametros.GetLanguage gives for the index in the language cookie,
        /// then reloads the page without its query string so that gl is not applied again. For
        /// example, Inicio.aspx?gl=2&amp;m=1 reloads as Inicio.aspx, which also drops m.
        /// </summary>
        public void SetLanguage(Int32 Language)
        {
            HttpCookie CookieLan = new HttpCookie(Parametros.COOKIE_LAN);
            CookieLan.Value = Parametros.GetLanguage(Language);
            Response.SetCookie(CookieLan);

            String pageURl = HttpContext.Current.Request.Url.ToString();
            if (pageURl.Contains("?")) { pageURl = pageURl.Substring(0, pageURl.IndexOf("?")); }
            Response.Redirect(pageURl, false);
        }

        public void Localize()
        {
            // A missing DefaultLang setting gives null; with no language cookie as well, LangCode
            // stays null, replacing its es-NI initial value.
            LangCode = System.Configuration.ConfigurationManager.AppSettings["DefaultLang"];
            if (Request.Cookies[Parametros.COOKIE_LAN] != null)
            {
                LangCode = Request.Cookies[Parametros.COOKIE_LAN].Value;
            }
        }

        public String LangCode = "es-NI";
        public String MensajeError = "";
        public String NombreEmpresa = "";
        public String Menu = "";
    }
}
