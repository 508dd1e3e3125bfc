/*
 * Guards a page behind the cookie session check, then prepares state for rendering: the language
 * code in LangCode, plus result flags and ErrorMsg chosen from the m query value. Page_Load
 * verifies the session and rebuilds an Identidad from the decrypted cookies. It then renews the
 * cookies' expiry, lets a gl query value switch the language through SetLanguage, and calls
 * Localize. SetLanguage stores the language in a cookie and redirects to the same page without its
 * query string, and Localize reads that cookie on each load. Exceptions are logged to the trace
 * log and the database, then the user is sent to Inicio.aspx?m=1.
 */
using System;
using System.Diagnostics;
using System.Configuration;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Seven.Integrations.Selraro.Globals;
using Seven.Integrations.Selraro.Business;
using Seven.Integrations.Selraro.Objects;
using Resources;

namespace Seven.Integrations.Selraro
{
    public partial class BitacoraReservas : System.Web.UI.Page
    {
        /// <summary>
        /// These result flags are for the rendering code. Page_Load resets all four to false on
        /// every verified request before the m value can set one of them.
        /// </summary>
        public bool Editando = false;
        public bool CorrectoIns = false;
        public bool CorrectoMod = false;
        public bool CorrectoEli = false;

        /// <summary>
        /// Page Load Event Handler.
        /// </summary>
        /// <param name="sender">Sender Object.</param>
        /// <param name="e">Event Arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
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
                // VerificarSesion with the three cookie values.
                cookieIP = Enigma.Encriptar(Request.ServerVariables["REMOTE_ADDR"]);

                if (Seguridad.CargarConfiguracionManagement() == 1)
                {
                    // Each page passes its own number as the third argument; this page passes
                    // 1005001.
                    if (Seguridad.VerificarSesion(cookieUser, cookieName, 1005001, cookieData, cookieIP) == true)
                    {
                        // Int32.Parse on the decrypted user and data cookies throws if either is
                        // not a whole number, which ends in the outer catch and the
                        // Inicio.aspx?m=1 redirect.
                        Identidad Usuario = new Identidad(Int32.Parse(Enigma.Desencriptar(cookieUser)), Globals.Enigma.Desencriptar(cookieName), Int32.Parse(Enigma.Desencriptar(cookieData)), Request.ServerVariables["REMOTE_ADDR"]);
                        // Writing the same values back with Expires from TiempoSesion() resets the
                        // cookies' lifetime on each verified request.
                        Response.Cookies[Parametros.COOKIE_USR].Value = cookieUser;
                        Response.Cookies[Parametros.COOKIE_NOM].Value = cookieName;
                        Response.Cookies[Parametros.COOKIE_DAT].Value = cookieData;
                        Response.Cookies[Parametros.COOKIE_USR].Expires = Seguridad.TiempoSesion();
                        Response.Cookies[Parametros.COOKIE_NOM].Expires = Seguridad.TiempoSesion();
                        Response.Cookies[Parametros.COOKIE_DAT].Expires = Seguridad.TiempoSesion();

                        // If gl is not a number, Int32.Parse throws and the empty catch ignores
                        // it, so the page loads in the current language.
                        if (!String.IsNullOrEmpty(Request.QueryString["gl"]))
                        {
                            Int32 idLan = 0;
                            try
                            {
                                idLan = Int32.Parse(Request.QueryString["gl"]);
                                // SetLanguage redirects without ending the response, so Localize
                                // and the rest of Page_Load still run for this request.
                                this.SetLanguage(idLan);
                            }
                            catch
                            {
                            }
                        }

                        this.Localize();

                        Editando = false;
                        CorrectoIns = false;
                        CorrectoMod = false;
                        CorrectoEli = false;
                        ErrorMsg = "";

                        // Every comparison parses m again, and a non-numeric m throws into the
                        // outer catch. For example, m=2 sets CorrectoMod, while m=6 keeps it false
                        // and copies Memoria.Error into ErrorMsg. Values other than 1, 2, 3, 5, 6
                        // and 7 set nothing.
                        if (!String.IsNullOrEmpty(Request.QueryString["m"]))
                        {
                            if (Int32.Parse(Request.QueryString["m"]) == 1) { CorrectoEli = true; }
                            if (Int32.Parse(Request.QueryString["m"]) == 2) { CorrectoMod = true; }
                            if (Int32.Parse(Request.QueryString["m"]) == 3) { CorrectoIns = true; }
                            if (Int32.Parse(Request.QueryString["m"]) == 5)
                            {
                                CorrectoEli = false;
                                // Memoria.Error is read through the type rather than an instance,
                                // so this is the message that was stored most recently.
                                ErrorMsg = Globals.Memoria.Error;
                            }
                            if (Int32.Parse(Request.QueryString["m"]) == 6)
                            {
                                CorrectoMod = false;
                                ErrorMsg = Globals.Memoria.Error;
                            }
                            if (Int32.Parse(Request.QueryString["m"]) == 7)
                            {
                                CorrectoIns = false;
                                ErrorMsg = Globals.Memoria.Error;
                            }
                        }
                    }
                    else
                    {
                        // A failed session check returns the user to Inicio.aspx with m=3.
                        Response.Redirect("Inicio.aspx?m=3", false);
                    }
                }
                else
                {
                    // Only a configuration result of exactly 1 reaches the session check; any
                    // other value lands here.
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
        /// Stores the code that Parametros.GetLanguage maps from Language in the language cookie.
        /// It then reloads the page with the query string cut off, so gl is not applied again; for
        /// example, Page.aspx?gl=2&amp;m=3 reloads as Page.aspx.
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

        /// <summary>
        /// Starts as es-NI; Localize replaces it with the DefaultLang setting and then with the
        /// cookie value.
        /// </summary>
        public String LangCode = "es-NI";
        public String ErrorMsg = "";

        public void Localize()
        {
            try
            {
                HttpCookie CookieLan = Request.Cookies[Parametros.COOKIE_LAN];
                // If the DefaultLang setting is missing, ToString throws and the outer catch logs
                // it, leaving LangCode at its earlier value.
                LangCode = System.Configuration.ConfigurationManager.AppSettings["DefaultLang"].ToString();

                try
                {
                    // If no language cookie was sent, CookieLan is null and reading Value throws;
                    // the empty catch then keeps the configured default.
                    LangCode = CookieLan.Value;
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged, so Page_Load continues with whatever LangCode
                // holds.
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
            }
        }
    }
}
