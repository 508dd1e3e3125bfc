/*
 * Looks up localized text in five global resource files and provides two Page classes that follow
 * the same request flow. The lookup methods do not throw: any failure, including a missing key,
 * returns the key in brackets, and ERR first cuts a long error text down to its leading word. Both
 * pages read three encrypted session cookies, check the configuration and the session, rebuild the
 * user identity, and renew the cookies. They then apply an optional language switch, pick a
 * language code, and turn the m query value into success flags or an error message. DebugZone also
 * fills ReservationJson, either from a fixed sample or from Logica.GetSelraroJSON.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Resources;
using System.Reflection;
using System.Diagnostics;


using Seven.Integrations.Selraro.Globals;
using Seven.Integrations.Selraro.Business;
using Seven.Integrations.Selraro.Objects;

namespace Seven.Integrations.Selraro
{
    /// <summary>
    /// Holds only static members. Each method looks up the key in the global resource file named by
    /// one of the constants below, through HttpContext.GetGlobalResourceObject, which resolves
    /// against the thread's current UI culture.
    /// </summary>
    public class ResourceStrings
    {
        public const string GLOBAL_ERR_RESX = "GlobalErr"; // MESSAGES
        public const string GLOBAL_LBL_RESX = "GlobalLbl"; // LABELS
        public const string GLOBAL_MSG_RESX = "GlobalMsg"; // DIALOGS
        public const string GLOBAL_TIT_RESX = "GlobalTit"; // TITLES
        public const string GLOBAL_REP_RESX = "GlobalRep"; // REPORTS

        /// <summary>
        /// Resolves an error text. A key that contains a space together with "ERR" or "MESS" is
        /// treated as a whole message, and only its first word is used as the key.
        /// </summary>
        public static string ERR(string Key)
        {
            try
            {
                if (Key.Contains(" "))
                {
                    if (Key.Contains("ERR") || Key.Contains("MESS"))
                    {
                        try
                        {
                            // The replaced sequences are the two-character text backslash-r and
                            // backslash-n, not real line breaks. For example, purified text
                            // "ERR_X\nmore" becomes "ERR_X more" and then "ERR_X". If this step
                            // throws, the untrimmed key is used.
                            Key = CrazyGenie.JSONPurifier(Key).Replace("\\r", " ").Replace("\\n", " ").Split(' ')[0];
                        }
                        catch { }
                    }
                }

                // A missing key yields null, so ToString throws and the catch returns e.g.
                // "[ERR_X]". A null Key already throws at Contains and gives "[]".
                return HttpContext.GetGlobalResourceObject(GLOBAL_ERR_RESX, Key).ToString();
            }
            catch
            {
                return "[" + Key + "]";
            }
        }

        /// <summary>
        /// Same lookup and bracket fallback as ERR but without key trimming; Informe uses it for
        /// the report's column and field labels.
        /// </summary>
        public static string LBL(string Key)
        {
            try
            {
                return HttpContext.GetGlobalResourceObject(GLOBAL_LBL_RESX, Key).ToString();
            }
            catch
            {
                return "[" + Key + "]";
            }
        }

        /// <summary>
        /// Dialog text with the same bracketed fallback on any failure.
        /// </summary>
        public static string MSG(string Key)
        {
            try
            {
                return HttpContext.GetGlobalResourceObject(GLOBAL_MSG_RESX, Key).ToString();
            }
            catch
            {
                return "[" + Key + "]";
            }
        }

        /// <summary>
        /// Title text; Informe passes it to the report as the "Local" parameter and as the page
        /// title.
        /// </summary>
        public static string TIT(string Key)
        {
            try
            {
                return HttpContext.GetGlobalResourceObject(GLOBAL_TIT_RESX, Key).ToString();
            }
            catch
            {
                return "[" + Key + "]";
            }
        }

        /// <summary>
        /// Report text with the same bracketed fallback.
        /// </summary>
        public static string REP(string Key)
        {
            try
            {
                return HttpContext.GetGlobalResourceObject(GLOBAL_REP_RESX, Key).ToString();
            }
            catch
            {
                return "[" + Key + "]";
            }
        }
    }

    /// <summary>
    /// A page without a report, whose Page_Load sets the edit and outcome fields below from the
    /// query string for the current request.
    /// </summary>
    public class ComplexScreenModel : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string cookieU = "";
                string cookieN = "";
                string cookieD = "";
                string cookieIP = "";

                if (Request.Cookies[Parametros.COOKIE_USR] != null)
                    cookieU = Request.Cookies[Parametros.COOKIE_USR].Value;
                if (Request.Cookies[Parametros.COOKIE_NOM] != null)
                    cookieN = Request.Cookies[Parametros.COOKIE_NOM].Value;
                if (Request.Cookies[Parametros.COOKIE_DAT] != null)
                    cookieD = Request.Cookies[Parametros.COOKIE_DAT].Value;
                // The encrypted client address is passed to VerificarSesion with the encrypted
                // cookie values.
                cookieIP = Enigma.Encriptar(Request.ServerVariables["REMOTE_ADDR"]);

                if (Seguridad.CargarConfiguracionManagement() == 1)
                {
                    // Here the session is verified before the identity is built; a failed check
                    // redirects to Inicio.aspx?m=3.
                    if (Seguridad.VerificarSesion(cookieU, cookieN, 1002002, cookieD, cookieIP))
                    {
                        // If decrypting or parsing a cookie value throws, the outer catch logs it
                        // and redirects to Inicio.aspx?m=1.
                        Identidad InfoUsuario = new Identidad(int.Parse(Enigma.Desencriptar(cookieU)), Enigma.Desencriptar(cookieN), int.Parse(Enigma.Desencriptar(cookieD)), Request.ServerVariables["REMOTE_ADDR"]);

                        // The incoming encrypted values are written back with the expiry from
                        // Seguridad.TiempoSesion().
                        Response.Cookies[Parametros.COOKIE_USR].Value = cookieU;
                        Response.Cookies[Parametros.COOKIE_NOM].Value = cookieN;
                        Response.Cookies[Parametros.COOKIE_DAT].Value = cookieD;
                        Response.Cookies[Parametros.COOKIE_USR].Expires = Seguridad.TiempoSesion();
                        Response.Cookies[Parametros.COOKIE_NOM].Expires = Seguridad.TiempoSesion();
                        Response.Cookies[Parametros.COOKIE_DAT].Expires = Seguridad.TiempoSesion();

                        #region Langauge
                        if (!String.IsNullOrEmpty(Request.QueryString["gl"]))
                        {
                            try
                            {
                                int intGL = int.Parse(Request.QueryString["gl"]);
                                // SetLanguage redirects with endResponse false, so Page_Load
                                // carries on after this call; a non-numeric gl is ignored.
                                SetLanguage(intGL);
                            }
                            catch { }
                        }
                        #endregion

                        // This Localize only chooses LangCode; unlike Informe.Localize it does not
                        // change the thread cultures.
                        Localize();


                        // Resetting first means that a missing m, or any value other than 1, 2, 3,
                        // 5, 6 or 7, leaves every flag false and ErrorMsg empty.
                        Editando = false;
                        CorrectoIns = false;
                        CorrectoMod = false;
                        CorrectoEli = false;
                        ErrorMsg = "";

                        // Each test parses m again, so a non-numeric m throws at the first parse
                        // and ends in the outer catch (Inicio.aspx?m=1). Values 1 to 3 mark a
                        // successful delete, update or insert. Values 5 to 7 pair with them and
                        // copy Memoria.Error, which the catch blocks set before redirecting;
                        // Informe, for instance, sends m=7.
                        if (!String.IsNullOrEmpty(Request.QueryString["m"]))
                        {
                            if (int.Parse(Request.QueryString["m"]) == 1)
                            {
                                CorrectoEli = true;
                            }

                            if (int.Parse(Request.QueryString["m"]) == 2)
                            {
                                CorrectoMod = true;
                            }

                            if (int.Parse(Request.QueryString["m"]) == 3)
                            {
                                CorrectoIns = true;
                            }

                            if (int.Parse(Request.QueryString["m"]) == 5)
                            {
                                CorrectoEli = false;
                                ErrorMsg = Memoria.Error;
                            }

                            if (int.Parse(Request.QueryString["m"]) == 6)
                            {
                                CorrectoMod = false;
                                ErrorMsg = Memoria.Error;
                            }

                            if (int.Parse(Request.QueryString["m"]) == 7)
                            {
                                CorrectoIns = false;
                                ErrorMsg = Memoria.Error;
                            }
                        }
                    }
                    else
                    {
                        // The session check failed; the cookies are not renewed on this path.
                        Response.Redirect("Inicio.aspx?m=3", false);
                    }
                }
                else
                {
                    Response.Redirect("Error.aspx?m=1", false);
                }
            }
            catch (Exception ex)
            {
                // Stores the message for a later m=5 to 7 display, then writes to both logs.
                Memoria.Error = ex.Message;
                String Metodo = MethodBase.GetCurrentMethod().Name;
                String ErrorMessage = String.Format(MssgTrace.Trace_Message_Error, Metodo, ex);
                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, ErrorMessage, TraceEventType.Error);

                try
                {
                    // In this record AppDomainName receives the user's domain name and ProcessName
                    // the process command line.
                    Excepcion error = new Excepcion();
                    error.EventID = 0;
                    error.Priority = (int)EventosID.ERROR;
                    error.Severity = TraceEventType.Error;
                    error.Title = ex.Message;
                    error.Timestamp = DateTime.Now;
                    error.MachineName = Environment.MachineName;
                    error.AppDomainName = Environment.UserDomainName;
                    error.ProcessID = string.Empty;
                    error.ProcessName = Environment.CommandLine;
                    error.ThreadName = string.Empty;
                    error.Message = ex.ToString();

                    Logica l = new Logica();
                    l.DataBaseLogError(error);
                }
                catch { }

                // Both logging steps run before this redirect; the database step sits in its own
                // try, so its failure does not stop the redirect.
                Response.Redirect("Inicio.aspx?m=1", false);
            }
        }

        /// <summary>
        /// Falls back to "es-NI" only when reading the DefaultLang setting throws before any value
        /// is assigned.
        /// </summary>
        public string LangCode = "es-NI";
        public bool Editando;
        public bool CorrectoIns;
        public bool CorrectoMod;
        public bool CorrectoEli;
        public string ErrorMsg = "";

        /// <summary>
        /// Unlike Informe.SetLanguage, this drops the whole query string: "Page.aspx?m=3&amp;gl=2"
        /// redirects to "Page.aspx", so m and any other values are lost after the switch.
        /// </summary>
        public void SetLanguage(int Language)
        {
            HttpCookie cookie = new HttpCookie(Parametros.COOKIE_LAN);
            cookie.Value = Parametros.GetLanguage(Language);
            Response.SetCookie(cookie);

            string basePath = HttpContext.Current.Request.Url.ToString();
            if (basePath.Contains("?"))
                basePath = basePath.Substring(0, basePath.IndexOf("?"));
            Response.Redirect(basePath, false);
        }

        /// <summary>
        /// Takes DefaultLang from the configuration and lets the language cookie override it; a
        /// missing cookie causes a swallowed NullReferenceException and keeps the default.
        /// </summary>
        public void Localize()
        {
            try
            {
                HttpCookie cookieLAN = Request.Cookies[Parametros.COOKIE_LAN];
                LangCode = System.Configuration.ConfigurationManager.AppSettings["DefaultLang"].ToString();
                try
                {
                    LangCode = cookieLAN.Value;
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                // Reached when the DefaultLang setting is absent (ToString on null) or unreadable;
                // LangCode then keeps its earlier value.
                String Metodo = MethodBase.GetCurrentMethod().Name;
                String ErrorMessage = String.Format(MssgTrace.Trace_Message_Error, Metodo, ex);
                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, ErrorMessage, TraceEventType.Error);

                try
                {
                    Excepcion error = new Excepcion();
                    error.EventID = 0;
                    error.Priority = (int)EventosID.ERROR;
                    error.Severity = TraceEventType.Error;
                    error.Title = ex.Message;
                    error.Timestamp = DateTime.Now;
                    error.MachineName = Environment.MachineName;
                    error.AppDomainName = Environment.UserDomainName;
                    error.ProcessID = string.Empty;
                    error.ProcessName = Environment.CommandLine;
                    error.ThreadName = string.Empty;
                    error.Message = ex.ToString();

                    Logica l = new Logica();
                    l.DataBaseLogError(error);
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// Follows the same flow as ComplexScreenModel and adds ReservationJson.
    /// </summary>
    public class DebugZone : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string cookieU = "";
                string cookieN = "";
                string cookieD = "";
                string cookieIP = "";

                if (Request.Cookies[Parametros.COOKIE_USR] != null)
                    cookieU = Request.Cookies[Parametros.COOKIE_USR].Value;
                if (Request.Cookies[Parametros.COOKIE_NOM] != null)
                    cookieN = Request.Cookies[Parametros.COOKIE_NOM].Value;
                if (Request.Cookies[Parametros.COOKIE_DAT] != null)
                    cookieD = Request.Cookies[Parametros.COOKIE_DAT].Value;
                cookieIP = Enigma.Encriptar(Request.ServerVariables["REMOTE_ADDR"]);

                if (Seguridad.CargarConfiguracionManagement() == 1)
                {
                    // Uses the same session code as ComplexScreenModel, so both pages accept the
                    // same sessions.
                    if (Seguridad.VerificarSesion(cookieU, cookieN, 1002002, cookieD, cookieIP))
                    {
                        Identidad InfoUsuario = new Identidad(int.Parse(Enigma.Desencriptar(cookieU)), Enigma.Desencriptar(cookieN), int.Parse(Enigma.Desencriptar(cookieD)), Request.ServerVariables["REMOTE_ADDR"]);

                        Response.Cookies[Parametros.COOKIE_USR].Value = cookieU;
                        Response.Cookies[Parametros.COOKIE_NOM].Value = cookieN;
                        Response.Cookies[Parametros.COOKIE_DAT].Value = cookieD;
                        Response.Cookies[Parametros.COOKIE_USR].Expires = Seguridad.TiempoSesion();
                        Response.Cookies[Parametros.COOKIE_NOM].Expires = Seguridad.TiempoSesion();
                        Response.Cookies[Parametros.COOKIE_DAT].Expires = Seguridad.TiempoSesion();

                        #region Langauge
                        if (!String.IsNullOrEmpty(Request.QueryString["gl"]))
                        {
                            try
                            {
                                int intGL = int.Parse(Request.QueryString["gl"]);
                                SetLanguage(intGL);
                            }
                            catch { }
                        }
                        #endregion

                        // Only LangCode is chosen here; the thread cultures stay as they were.
                        Localize();


                        Editando = false;
                        CorrectoIns = false;
                        CorrectoMod = false;
                        CorrectoEli = false;
                        ErrorMsg = "";

                        // Uses the same m handling as ComplexScreenModel: a non-numeric m
                        // redirects through the outer catch, and unlisted values leave the
                        // defaults.
                        if (!String.IsNullOrEmpty(Request.QueryString["m"]))
                        {
                            if (int.Parse(Request.QueryString["m"]) == 1)
                            {
                                CorrectoEli = true;
                            }

                            if (int.Parse(Request.QueryString["m"]) == 2)
                            {
                                CorrectoMod = true;
                            }

                            if (int.Parse(Request.QueryString["m"]) == 3)
                            {
                                CorrectoIns = true;
                            }

                            if (int.Parse(Request.QueryString["m"]) == 5)
                            {
                                CorrectoEli = false;
                                ErrorMsg = Memoria.Error;
                            }

                            if (int.Parse(Request.QueryString["m"]) == 6)
                            {
                                CorrectoMod = false;
                                ErrorMsg = Memoria.Error;
                            }

                            if (int.Parse(Request.QueryString["m"]) == 7)
                            {
                                CorrectoIns = false;
                                ErrorMsg = Memoria.Error;
                            }
                        }
                        // A fixed sample reservation, used whenever j is absent or its lookup
                        // fails.
                        ReservationJson = "{\"reservation\":{\"reservation_id\":\"CT23AG\",\"status\":\"Created\",\"creation_date\":\"2015 - 05 - 01\",\"checkin_date\":\"2015 - 05 - 28\",\"checkout_date\":\"2015 - 05 - 29\",\"customer\":{\"first_name\":\"John\",\"last_name\":\"Sample\",\"phone_number\":\"555 - 0100 - 00\",\"email\":\"john.sample@mail.example\",\"country\":\"UK\"},\"currency\":\"USD\",\"rooms\":[{\"room_detail\":{\"room_code\":\"RAI\",\"room_name\":\"Studio Suite\",\"party\":{\"adults\":2,\"children\":[]},\"detail\":{\"line_items\":[{\"price\":{\"amount\":100,\"type\":\"rate\"}},{\"price\":{\"amount\":10,\"type\":\"discount\"}},{\"price\":{\"amount\":11.7,\"type\":\"tax\"}}]}}},{\"room_detail\":{\"room_code\":\"PEN\",\"room_name\":\"Master Suite\",\"party\":{\"adults\":2,\"children\":[9,5]},\"detail\":{\"line_items\":[{\"price\":{\"amount\":200,\"type\":\"rate\"}},{\"price\":{\"amount\":26,\"type\":\"tax\"}}]}}}],\"comments\":\"Please provide me with a big room and a big plasma tv.\",\"final_price_at_booking\":{\"amount\":327.7,\"currency\":\"USD\"}}}";

                        // The j value is a numeric id. A parse failure or an exception from
                        // GetSelraroJSON is swallowed, and the sample above stays in place.
                        if (!String.IsNullOrEmpty(Request.QueryString["j"]))
                        {
                            try
                            {
                                ReservationJson = Logica.GetSelraroJSON(int.Parse(Request.QueryString["j"]), InfoUsuario);
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        Response.Redirect("Inicio.aspx?m=3", false);
                    }
                }
                else
                {
                    Response.Redirect("Error.aspx?m=1", false);
                }
            }
            catch (Exception ex)
            {
                // Stores the message for a later m=5 to 7 display, then logs to LogGenie and to
                // the database.
                Memoria.Error = ex.Message;
                String Metodo = MethodBase.GetCurrentMethod().Name;
                String ErrorMessage = String.Format(MssgTrace.Trace_Message_Error, Metodo, ex);
                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, ErrorMessage, TraceEventType.Error);

                try
                {
                    Excepcion error = new Excepcion();
                    error.EventID = 0;
                    error.Priority = (int)EventosID.ERROR;
                    error.Severity = TraceEventType.Error;
                    error.Title = ex.Message;
                    error.Timestamp = DateTime.Now;
                    error.MachineName = Environment.MachineName;
                    error.AppDomainName = Environment.UserDomainName;
                    error.ProcessID = string.Empty;
                    error.ProcessName = Environment.CommandLine;
                    error.ThreadName = string.Empty;
                    error.Message = ex.ToString();

                    Logica l = new Logica();
                    l.DataBaseLogError(error);
                }
                catch { }

                Response.Redirect("Inicio.aspx?m=1", false);
            }
        }

        public string LangCode = "es-NI";
        public bool Editando;
        public bool CorrectoIns;
        public bool CorrectoMod;
        public bool CorrectoEli;
        public string ErrorMsg = "";
        /// <summary>
        /// Stays empty when the session check fails or when an exception redirects before the
        /// sample is assigned.
        /// </summary>
        public string ReservationJson = "";

        /// <summary>
        /// Redirects to the bare URL with no query string, so j and m are lost; Page_Load continues
        /// because endResponse is false.
        /// </summary>
        public void SetLanguage(int Language)
        {
            HttpCookie cookie = new HttpCookie(Parametros.COOKIE_LAN);
            cookie.Value = Parametros.GetLanguage(Language);
            Response.SetCookie(cookie);

            string basePath = HttpContext.Current.Request.Url.ToString();
            if (basePath.Contains("?"))
                basePath = basePath.Substring(0, basePath.IndexOf("?"));
            Response.Redirect(basePath, false);
        }

        public void Localize()
        {
            try
            {
                HttpCookie cookieLAN = Request.Cookies[Parametros.COOKIE_LAN];
                // A missing DefaultLang setting throws here and is logged below; LangCode then
                // keeps its earlier value.
                LangCode = System.Configuration.ConfigurationManager.AppSettings["DefaultLang"].ToString();
                try
                {
                    // With no language cookie, the NullReferenceException is swallowed and the
                    // configured default stays.
                    LangCode = cookieLAN.Value;
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                String Metodo = MethodBase.GetCurrentMethod().Name;
                String ErrorMessage = String.Format(MssgTrace.Trace_Message_Error, Metodo, ex);
                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, ErrorMessage, TraceEventType.Error);

                try
                {
                    Excepcion error = new Excepcion();
                    error.EventID = 0;
                    error.Priority = (int)EventosID.ERROR;
                    error.Severity = TraceEventType.Error;
                    error.Title = ex.Message;
                    error.Timestamp = DateTime.Now;
                    error.MachineName = Environment.MachineName;
                    error.AppDomainName = Environment.UserDomainName;
                    error.ProcessID = string.Empty;
                    error.ProcessName = Environment.CommandLine;
                    error.ThreadName = string.Empty;
                    error.Message = ex.ToString();

                    Logica l = new Logica();
                    l.DataBaseLogError(error);
                }
                catch { }
            }
        }
    }
}
