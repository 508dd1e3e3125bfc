/*
 * Renders a server-side report in a ReportViewer after checking the caller's session from three
 * encrypted cookies. Page_Load only continues when Seguridad.CargarConfiguracionManagement returns
 * 1; otherwise it redirects to Error.aspx?m=1. When it continues, it rebuilds the user identity
 * from the decrypted cookies and rewrites the cookies with a new expiry. It then handles an
 * optional gl language switch through SetLanguage and sets the thread culture through Localize
 * before any resource text is fetched. On the first load, the r query value selects the report;
 * for the reservations log, the s and f values give the dates and Logica.GetBitacoraReservas gives
 * the rows. Failures are logged to LogGenie and to the database before a redirect.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using System.Diagnostics;
using Microsoft.Reporting.WebForms;
using System.Configuration;
using Seven.Integrations.Selraro.Globals;
using Seven.Integrations.Selraro.Business;
using Seven.Integrations.Selraro.Objects;

namespace Seven.Integrations.Selraro
{
    public partial class Informe : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing cookie leaves its value as an empty string rather than null, so the
                // decrypt and session calls below always receive a string.
                string cookieU = "";
                string cookieN = "";
                string cookieD = "";
                string cookieIP = "";

                MensajeError = "";

                if (Request.Cookies[Parametros.COOKIE_USR] != null)
                    cookieU = Request.Cookies[Parametros.COOKIE_USR].Value;
                if (Request.Cookies[Parametros.COOKIE_NOM] != null)
                    cookieN = Request.Cookies[Parametros.COOKIE_NOM].Value;
                if (Request.Cookies[Parametros.COOKIE_DAT] != null)
                    cookieD = Request.Cookies[Parametros.COOKIE_DAT].Value;
                // The encrypted address goes to VerificarSesion together with the still-encrypted
                // cookie values, while Identidad below receives the plain address.
                cookieIP = Enigma.Encriptar(Request.ServerVariables["REMOTE_ADDR"]);

                if (Seguridad.CargarConfiguracionManagement() == 1)
                {
                    // The identity is built before any session check runs; if decrypting or
                    // parsing a cookie value throws, the outer catch logs it and redirects to
                    // Inicio.aspx?m=1.
                    Identidad InfoUsuario = new Identidad(int.Parse(Enigma.Desencriptar(cookieU)), Enigma.Desencriptar(cookieN), int.Parse(Enigma.Desencriptar(cookieD)), Request.ServerVariables["REMOTE_ADDR"]);

                    // The incoming encrypted values are written back unchanged, each with its
                    // expiry taken from a separate call to Seguridad.TiempoSesion().
                    Response.Cookies[Parametros.COOKIE_USR].Value = cookieU;
                    Response.Cookies[Parametros.COOKIE_NOM].Value = cookieN;
                    Response.Cookies[Parametros.COOKIE_DAT].Value = cookieD;
                    Response.Cookies[Parametros.COOKIE_USR].Expires = Seguridad.TiempoSesion();
                    Response.Cookies[Parametros.COOKIE_NOM].Expires = Seguridad.TiempoSesion();
                    Response.Cookies[Parametros.COOKIE_DAT].Expires = Seguridad.TiempoSesion();

                    if (!String.IsNullOrEmpty(Request.QueryString["gl"]))
                    {
                        try
                        {
                            int intGL = int.Parse(Request.QueryString["gl"]);
                            // SetLanguage redirects with endResponse false, so the rest of this
                            // Page_Load still runs on the current request; a non-numeric gl is
                            // swallowed and the language is left as it was.
                            SetLanguage(intGL);
                        }
                        catch { }
                    }

                    if (!String.IsNullOrEmpty(Request.QueryString["e"]))
                    {
                        try
                        {
                            int intE = int.Parse(Request.QueryString["e"]);
                        }
                        catch { }
                    }

                    // Turns the comma list in s into a pipe-separated list, e.g. "3,17" becomes
                    // "3|17". A non-integer entry stops the loop and keeps what was built so far,
                    // so "3,x" gives "3" and a date placed in s gives an empty string.
                    string intIDS = "";
                    if (!String.IsNullOrEmpty(Request.QueryString["s"]))
                    {
                        try
                        {
                            string[] listIDS = Request.QueryString["s"].Split(',');
                            bool first = true;

                            foreach (string id in listIDS)
                            {
                                if (!first)
                                {
                                    intIDS = intIDS + "|";
                                }
                                else
                                {
                                    first = false;
                                }
                                intIDS = intIDS + int.Parse(id).ToString();
                            }
                        }
                        catch { }
                    }

                    // Must run before the ResourceStrings lookups below, so that titles and labels
                    // resolve in the culture from the language cookie or the configured default.
                    Localize();

                    if (!IsPostBack)
                    {
                        if (!String.IsNullOrEmpty(Request.QueryString["r"]))
                        {
                            // This parse sits outside the inner try, so a non-numeric r falls to
                            // the outer catch and redirects to Inicio.aspx?m=1 instead of
                            // Pagina?m=7.
                            int intR = int.Parse(Request.QueryString["r"]);
                            try
                            {
                                // Only the reservations-log report is handled. Any other r value,
                                // or a failed session check, leaves the viewer unconfigured and
                                // does not redirect.
                                if (intR == (int)Informes.BitacoraReservas)
                                {
                                    if (Seguridad.VerificarSesion(cookieU, cookieN, 1005001, cookieD, cookieIP))
                                    {
                                        Titulo = ResourceStrings.TIT("BitacoraReservas");
                                        Pagina = "BitacoraReservas.aspx";
                                        AccordionOpcion = 2;

                                        rpvReporte.LocalReport.ReportPath = "Informes\\bitacora.rdlc";
                                        rpvReporte.LocalReport.EnableExternalImages = true;
                                        rpvReporte.LocalReport.EnableHyperlinks = true;

                                        // The default range is the last seven days up to today.
                                        // The s and f values override the two ends independently:
                                        // a missing value makes DateTime.Parse(null) throw and a
                                        // malformed one throws FormatException, and both are
                                        // caught. For example, with only f given, the start stays
                                        // at today minus seven days.
                                        DateTime FecIni = DateTime.Today.AddDays(-7);
                                        DateTime FecFin = DateTime.Today;
                                        try
                                        {
                                            FecIni = DateTime.Parse(Request.QueryString["s"]);
                                        }
                                        catch { }
                                        try
                                        {
                                            FecFin = DateTime.Parse(Request.QueryString["f"]);
                                        }
                                        catch { }

                                        // The name "Info" is matched against the dataset name
                                        // declared in bitacora.rdlc; the rows are fetched for the
                                        // date range and the current identity.
                                        ReportDataSource datasource = new ReportDataSource("Info", Logica.GetBitacoraReservas(FecIni, FecFin, InfoUsuario));
                                        rpvReporte.LocalReport.DataSources.Add(datasource);

                                        // Each parameter name must be one declared in the report
                                        // definition. The dates are passed as text formatted in
                                        // the thread culture that Localize set.
                                        rpvReporte.LocalReport.SetParameters(new ReportParameter("Local", ResourceStrings.TIT("BitacoraReservas")));
                                        rpvReporte.LocalReport.SetParameters(new ReportParameter("FecIni", FecIni.ToString()));
                                        rpvReporte.LocalReport.SetParameters(new ReportParameter("FecFin", FecFin.ToString()));

                                        rpvReporte.LocalReport.SetParameters(new ReportParameter("LblGENStart", ResourceStrings.LBL("LblGENStart")));
                                        rpvReporte.LocalReport.SetParameters(new ReportParameter("LblGENEnd", ResourceStrings.LBL("LblGENEnd")));
                                        rpvReporte.LocalReport.SetParameters(new ReportParameter("LblGENDate", ResourceStrings.LBL("LblGENDate")));
                                        rpvReporte.LocalReport.SetParameters(new ReportParameter("LblGENNumero", ResourceStrings.LBL("LblGENNumero")));
                                        rpvReporte.LocalReport.SetParameters(new ReportParameter("LblGENDescription", ResourceStrings.LBL("LblGENDescription")));
                                        rpvReporte.LocalReport.SetParameters(new ReportParameter("LblGENNivel", ResourceStrings.LBL("LblGENNivel")));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Memoria.Error keeps the message so that a page reached with m=7
                                // can display it, as the pages in ResourceStrings.cs do.
                                Memoria.Error = ex.Message;
                                String Metodo = MethodBase.GetCurrentMethod().Name;
                                String ErrorMessage = String.Format(MssgTrace.Trace_Message_Error, Metodo, ex);
                                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, ErrorMessage, TraceEventType.Error);

                                try
                                {
                                    // The database record sits in its own try, so a failure to
                                    // store it does not prevent the redirect below.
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

                                // Pagina is assigned only inside the report branch, so an
                                // exception thrown before that point produces a redirect to just
                                // "?m=7", relative to this page.
                                Response.Redirect(Pagina + "?m=7", false);
                            }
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
                // The outer handler logs the same way as the inner one, then sends the user to
                // Inicio.aspx?m=1.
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

        /// <summary>
        /// Stores the code returned by Parametros.GetLanguage in the language cookie, then
        /// redirects to the same URL with the gl value removed. Because endResponse is false, the
        /// caller keeps running.
        /// </summary>
        public void SetLanguage(int Language)
        {
            HttpCookie cookie = new HttpCookie(Parametros.COOKIE_LAN);
            cookie.Value = Parametros.GetLanguage(Language);
            Response.SetCookie(cookie);

            string basePath = HttpContext.Current.Request.Url.ToString();
            if (basePath.Contains("?"))
                basePath = basePath.Substring(0, basePath.IndexOf("?"));

            // Trace for "Informe.aspx?gl=2&r=1": with i = 2, "?gl=2&" is replaced by "?", giving
            // "Informe.aspx?r=1"; for "...?r=1&gl=2" the "&gl=2" is simply removed.
            string strQueryString = basePath + "?" + Request.QueryString;
            // Only values 1 to 3 are stripped, wherever gl stands in the query.
            for (int i = 1; i < 4; i++)
                strQueryString = strQueryString.Replace("&gl=" + i, "").Replace("?gl=" + i + "&", "?").Replace("?gl=" + i, "?");
            Response.Redirect(strQueryString, false);
        }

        /// <summary>
        /// Starts as "es-NI" and keeps its previous value when reading the DefaultLang setting
        /// throws.
        /// </summary>
        public string LangCode = "es-NI";
        public void Localize()
        {
            try
            {
                HttpCookie cookieLAN = Request.Cookies[Parametros.COOKIE_LAN];
                LangCode = System.Configuration.ConfigurationManager.AppSettings["DefaultLang"].ToString();
                try
                {
                    // With no language cookie, cookieLAN is null; the NullReferenceException is
                    // swallowed and the configured default stays.
                    LangCode = cookieLAN.Value;
                }
                catch (Exception) { }

                // GetCultureInfo accepts neutral names such as "es" for the UI culture, while
                // CreateSpecificCulture maps them to a specific culture (e.g. "es-ES") for
                // formatting. An unknown code throws, is logged below, and leaves the thread
                // cultures unchanged.
                System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(LangCode);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(LangCode);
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

        /// <summary>
        /// AccordionOpcion is set to 2 and Titulo to the report title only in the report branch;
        /// Pagina is the target of the error redirect in that branch.
        /// </summary>
        public int AccordionOpcion = 0;
        public string MensajeError = "";
        public string Titulo = "";
        public string Pagina = "";
        public DateTime fecha_hotelera;
    }
}
