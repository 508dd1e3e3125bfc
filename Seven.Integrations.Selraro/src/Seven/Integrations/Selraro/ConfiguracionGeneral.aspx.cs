/*
 * Shows and saves the general configuration behind the same cookie session check as the other
 * pages. On each verified load, Page_Load renews the session cookies and handles a gl language
 * change. It also calls Localize, loads the stored ConfigGeneral and captcha flag, sets result
 * flags from m, and builds the two select lists as HTML strings. When the posted form carries
 * rbCaptcha, it builds a new ConfigGeneral from the cbContrato and cbRegAloj fields and saves it
 * with PutConfiguracionGeneral. It then redirects back to this page with m=3 on success or m=7 on
 * failure, keeping p and q. The next load turns that m into CorrectoIns, or into an ErrorMsg taken
 * from Memoria.Error.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Configuration;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Seven.Integrations.Selraro.Globals;
using Seven.Integrations.Selraro.Business;
using Seven.Integrations.Selraro.Objects;

namespace Seven.Integrations.Selraro
{
    public partial class ConfiguracionGeneral : System.Web.UI.Page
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
                    // 1002001.
                    if (Seguridad.VerificarSesion(cookieUser, cookieName, 1002001, cookieData, cookieIP) == true)
                    {
                        // Int32.Parse on the decrypted user and data cookies throws if either is
                        // not a whole number, ending in the outer catch. Usuario is passed to
                        // every Logica and HTMLSelects call below.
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
                                // SetLanguage redirects without ending the response, so the rest
                                // of Page_Load, including form handling, still runs for this
                                // request.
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
                        // The stored configuration is loaded with 1 as its first argument, and the
                        // captcha flag comes from Memoria.CAPTCHA. The form therefore shows the
                        // saved values unless a post below replaces them.
                        elemento = Logica.GetConfiguracionGeneral(1, Usuario);
                        vCaptcha = Globals.Memoria.CAPTCHA;

                        // Every comparison parses m again, and a non-numeric m throws into the
                        // outer catch. After a successful save the page arrives with m=3 and sets
                        // CorrectoIns; after a failed one it arrives with m=7 and copies
                        // Memoria.Error into ErrorMsg.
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

                        // Both select lists are rendered to HTML strings on every verified load,
                        // before any posted data is handled.
                        cbContrato = HTMLSelects.ContratosCombo("", 0, 200, Usuario);
                        cbRegAloj = HTMLSelects.RegimenesAlojamientoCombo("", 0, 200, Usuario);

                        NameValueCollection coll;
                        // Load Form variables into collection.
                        coll = Request.Form;

                        // A non-empty rbCaptcha field marks a form submission. A plain GET, or a
                        // post without that field, only displays the page.
                        if (!String.IsNullOrEmpty(coll["rbCaptcha"]))
                        {
                            try
                            {
                                // idRegistro starts at -1, so the save counts as failed unless
                                // PutConfiguracionGeneral returns a value.
                                Int32 idRegistro = -1;
                                elemento = new ConfigGeneral();
                                // Int32.Parse throws if a posted select value is missing or not a
                                // number. That lands in the catch further down, which redirects
                                // with m=7.
                                elemento.id_cont = Int32.Parse(coll["cbContrato"]);
                                elemento.id_ralo = Int32.Parse(coll["cbRegAloj"]);

                                // Only 1 turns the captcha on; any other whole number turns it
                                // off, and a non-number throws.
                                if (Int32.Parse(coll["rbCaptcha"]) == 1) { vCaptcha = true; } else { vCaptcha = false; }

                                try
                                {
                                    // A failure in the save is caught right here, logged, and
                                    // turned into idRegistro = -1 instead of leaving this block.
                                    idRegistro = Logica.PutConfiguracionGeneral(elemento, vCaptcha, Usuario);
                                }
                                catch (Exception ex)
                                {
                                    // Memoria.Error keeps this message so the m=7 reload can show
                                    // it in ErrorMsg.
                                    Memoria.Error = ex.Message;
                                    String errorMethod = MethodBase.GetCurrentMethod().Name;
                                    String TraceMssgError = String.Format(MssgTrace.Trace_Message_Error, errorMethod, ex);
                                    LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, TraceMssgError, TraceEventType.Error);

                                    // Database logging has its own try with an empty catch, so a
                                    // failure there cannot prevent the redirect below.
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

                                    idRegistro = -1;
                                }

                                // Any result of 0 or more counts as a saved record. Only negative
                                // results, including the -1 set by the catch above, count as
                                // failure.
                                if (idRegistro >= 0)
                                {
                                    CorrectoIns = true;
                                }
                                else
                                {
                                    CorrectoIns = false;
                                }

                                // p and q are carried to the redirect only when p is present, and
                                // q is appended even if empty. For example, p=4&q=x gives
                                // ConfiguracionGeneral.aspx?m=3&p=4&q=x after a successful save.
                                String cQry = "";
                                if (!String.IsNullOrEmpty(Request.QueryString["p"]))
                                {
                                    cQry = "&p=" + Request.QueryString["p"] + "&q=" + Request.QueryString["q"];
                                }

                                // Redirecting to this page after the post means the next request
                                // is a GET, which reports the outcome through m instead of
                                // repeating the save.
                                if (CorrectoIns == false)
                                {
                                    Response.Redirect("ConfiguracionGeneral.aspx?m=7" + cQry, false);
                                }
                                else
                                {
                                    Response.Redirect("ConfiguracionGeneral.aspx?m=3" + cQry, false);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Errors outside the save call, such as unparsable form fields,
                                // also end in an m=7 redirect. Memoria.Error keeps the message so
                                // the reloaded page can show it.
                                CorrectoIns = false;
                                ErrorMsg = ex.Message;
                                Memoria.Error = ex.Message;

                                String errorMethod = MethodBase.GetCurrentMethod().Name;
                                String TraceMssgError = String.Format(MssgTrace.Trace_Message_Error, errorMethod, ex);
                                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, TraceMssgError, TraceEventType.Error);

                                // Database logging has its own try with an empty catch, so a
                                // failure there cannot prevent the redirect below.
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

                                String cQry = "";
                                if (!String.IsNullOrEmpty(Request.QueryString["p"]))
                                {
                                    cQry = "&p=" + Request.QueryString["p"] + "&q=" + Request.QueryString["q"];
                                }

                                Response.Redirect("ConfiguracionGeneral.aspx?m=7" + cQry, false);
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
        /// example, ConfiguracionGeneral.aspx?gl=2&amp;m=3 reloads as ConfiguracionGeneral.aspx.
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
        /// <summary>
        /// Holds the configuration shown on the page. It is replaced by the stored one on each
        /// verified load and by a new object when the form is posted.
        /// </summary>
        public ConfigGeneral elemento = new ConfigGeneral(0, 0, 0);
        /// <summary>
        /// Both select strings hold HTML built by HTMLSelects in Page_Load and stay empty if the
        /// session check fails.
        /// </summary>
        public String cbContrato = "";
        public String cbRegAloj = "";
        /// <summary>
        /// Defaults to true until Page_Load copies Memoria.CAPTCHA or the posted rbCaptcha value.
        /// </summary>
        public bool vCaptcha = true;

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
