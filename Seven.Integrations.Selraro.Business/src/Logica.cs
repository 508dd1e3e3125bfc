/*
 * A static pass-through layer between page code and the data classes Access and External. Most
 * methods forward their arguments and return the result, and their catch blocks rethrow with the
 * original stack trace, so callers see the data layer's exceptions unchanged. A few methods shape
 * the result: GetMoneda and GetConfiguracionGeneral read the first row of a query, GetAccordion
 * chooses which menu rows to fetch, and the database getters read the MainCache entry for iden.U.
 * The single instance method, DataBaseLogError, writes error records through LogGenie and puts
 * start and end trace lines around them.
 */
using System;
using System.Data;
using Seven.Integrations.Selraro.Data;
using Seven.Integrations.Selraro.Globals;
using System.Reflection;
using System.Diagnostics;
using System.Configuration;
using Seven.Integrations.Selraro.Objects;

namespace Seven.Integrations.Selraro.Business
{
    public class Logica
    {
        /// <summary>
        /// Both fields are read from appSettings each time a Logica is constructed.
        /// Convert.ToBoolean turns a missing EnableTrace into false, but text other than true or
        /// false throws a FormatException in the constructor.
        /// </summary>
        private readonly string PATCH_TRACE = ConfigurationManager.AppSettings["log_patch"];
        private readonly bool TRACE_STATUS = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableTrace"]);

        /* GENERAL */

        public static DataTable GetInfo(string Consulta, Identidad iden)
        {
            try
            {
                return Access.GetInfo(Consulta, iden);
            }
            catch
            {
                throw;
            }
        }

        public static DataSet GetInfoDS(string Consulta, Identidad iden) 
        {
            try
            {
                return Access.GetInfoDS(Consulta, iden);
            }
            catch
            {
                throw;
            }
        }

        public static DataTable GetComboSevenManMonedas()
        {
            try
            {
                return External.GetSevenManMonedas();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the currency's rate as a float from External; errors propagate to the caller.
        /// </summary>
        public static float GetTasaMoneda(int IdMoneda)
        {
            try
            {
                return External.GetSevenManTasaMonedas(IdMoneda);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads only the first row. For example, cod_mone "USD" and desc_mone "Dolar" give "USD -
        /// Dolar". An empty result throws IndexOutOfRangeException.
        /// </summary>
        public static string GetMoneda(int IdMoneda)
        {
            try
            {
                DataTable Monedas = External.GetSevenManMonedasXID(IdMoneda);
                return Monedas.Rows[0]["cod_mone"].ToString() + " - " + Monedas.Rows[0]["desc_mone"].ToString();
            }
            catch
            {
                throw;
            }
        }

        public static DataTable GetLogSheet(DateTime Inicio, DateTime Final, int Pagina, Identidad iden)
        {
            try
            {
                return External.GetSevenManLogSheet(Inicio, Final, Pagina, iden);
            }
            catch
            {
                throw;
            }
        }

        public static DataTable GetSevenManIdiomas()
        {
            try
            {
                return External.GetSevenManIdiomas();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns SEVEN_IPM_DB untrimmed, whereas GetSevenIPMDBName trims trailing spaces from the
        /// same value.
        /// </summary>
        public static string GetNombreDB(Identidad iden)
        {
            return Objects.MainCache.GetCache(iden.U).SEVEN_IPM_DB;
        }

        public static string GetSevenServer()
        {
            return Configuracion.DBMS;
        }

        /// <summary>
        /// The getters from here on read the cache entry for iden.U and trim trailing spaces, so
        /// padded stored values come back without trailing blanks.
        /// </summary>
        public static string GetSevenIPMDBName(Identidad iden)
        {
            return Objects.MainCache.GetCache(iden.U).SEVEN_IPM_DB.TrimEnd(' ');
        }

        public static string GetSevenIPMDBUser(Identidad iden)
        {
            return Objects.MainCache.GetCache(iden.U).DB_USER_IPM.TrimEnd(' ');
        }

        public static string GetSevenIPMDBPass(Identidad iden)
        {
            return Objects.MainCache.GetCache(iden.U).DB_PASS_IPM.TrimEnd(' ');
        }

        public static string GetSevenIPMODBC(Identidad iden)
        {
            return Objects.MainCache.GetCache(iden.U).ODBC_IPM.TrimEnd(' ');
        }

        /// <summary>
        /// Builds the connection text through Configuracion.CONEXION_MAIN instead of the cache
        /// entry.
        /// </summary>
        public static string GetCSSevenIPM(Identidad iden)
        {
            return Configuracion.CONEXION_MAIN(iden.U);
        }

        public static DateTime GetFechaHotelera(Identidad iden)
        {
            return Access.GetFechaHotelera(iden);
        }

        /* ADMINISTRACION DE LA EMPRESA */
        public static string GetConfigEmpresa()
        {
            try
            {
                return External.GetSevenManNombreEntidad();
            }
            catch
            {
                throw;
            }
        }

        /* EXTERNAL SEVENMANAGMENT */
        public static DataTable GetComboJuegosDatos()
        {
            try
            {
                return External.GetSevenManJuegosDatos();
            }
            catch
            {
                throw;
            }
        }

        public static DataTable GetComboDatos(int IdJuego)
        {
            try
            {
                return External.GetSevenManDatos(IdJuego);
            }
            catch
            {
                throw;
            }
        }

        public static DataTable GetNombreOperador(Identidad iden)
        {
            try
            {
                return External.GetNombreOperador(iden);
            }
            catch
            {
                throw;
            }
        }

        /* External IPM */
        public static DataTable GetOperadoresCombo(Identidad iden)
        {
            try
            {
                return External.GetOperadoresCombo(iden);
            }
            catch
            {
                throw;
            }
        }

        public static DataTable GetOperadoresComboAll(Identidad iden)
        {
            try
            {
                return External.GetOperadoresComboAll(iden);
            }
            catch
            {
                throw;
            }
        }

        /* Errores */
        public void DataBaseLogError(Excepcion xExcepcion)
        {
            string strMethodName = MethodBase.GetCurrentMethod().Name;
            string strClassName = MethodBase.GetCurrentMethod().DeclaringType.Name;
            string strModuleName = MethodBase.GetCurrentMethod().Module.Name;

            // The first line and the "INICIO" line, with the serialized Excepcion, are written
            // before the save is attempted, so a trace exists even when saving fails.
            LogGenie.LogIntoFile(MssgTrace.Trace_Fist_Line, PATCH_TRACE, TRACE_STATUS);
            string strMssg = string.Format(MssgTrace.Trace_Message, DateTime.Now, strModuleName, strClassName, strMethodName, "INICIO -> Parametros:[" + ObjectGenie.ObjectToString(xExcepcion) + "]");
            LogGenie.LogIntoFile(strMssg, PATCH_TRACE, TRACE_STATUS);

            try
            {
                LogGenie.ErrorLogSave(xExcepcion);
            }
            catch (Exception ex)
            {
                strMssg = string.Format(MssgTrace.Trace_Message, DateTime.Now, strModuleName, strClassName, strMethodName, ex);
                // When saving fails, the failure is recorded through LogGenie's event-log overload
                // and the trace file, and is then rethrown to the caller.
                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, strMssg, TraceEventType.Error);
                LogGenie.LogIntoFile(strMssg, PATCH_TRACE, TRACE_STATUS);
                throw;
            }
            finally
            {
                // The finally block writes the "FIN" line on both success and failure.
                strMssg = string.Format(MssgTrace.Trace_Message, DateTime.Now, strModuleName, strClassName, strMethodName, "FIN -> Parametros:[" + ObjectGenie.ObjectToString(xExcepcion) + "]");
                LogGenie.LogIntoFile(strMssg, PATCH_TRACE, TRACE_STATUS);
            }
        }

        /* Accordion */
        public static string GetAccordion(int Modo, int IdUsuario, string LangCode, Identidad iden) 
        {
            try
            {
                // Modo 0 renders only the rows fetched for IdUsuario, with an empty user table.
                // Any other Modo fetches the rows for user id 0 as the menu and the IdUsuario rows
                // for checkbox state. Accordion.Generar adds its controls only when Modo is 1, so
                // Modo 2, for example, fetches both tables but writes no controls.
                if (Modo == 0)
                {
                    return Accordion.Generar(Modo, Access.GetAccordion(IdUsuario, LangCode, iden), new DataTable());
                }
                else
                {
                    return Accordion.Generar(Modo, Access.GetAccordion(0, LangCode, iden), Access.GetAccordion(IdUsuario, LangCode, iden));
                }
            }
            catch
            {
                throw;
            }

        }

        public static int PutAccordionUser(int IdUsuario, int IdOpcion, int Orden, int Activar, Identidad iden)
        {
            try
            {
                return Access.PutAccordionUser(IdUsuario, IdOpcion, Orden, Activar, iden);
            }
            catch
            {
                throw;
            }
        }

        /* Contratos */
        public static DataTable GetContratosCombo(Identidad iden)
        {
            try
            {
                return Access.GetContratosCombo(iden);
            }
            catch
            {
                throw;
            }
        }

        public static DataTable GetContratosComboAll(Identidad iden)
        {
            try
            {
                return Access.GetContratosComboAll(iden);
            }
            catch
            {
                throw;
            }
        }

        /* RegimenesAlojamiento */
        public static DataTable GetRegimenesAlojamientoCombo(Identidad iden)
        {
            try
            {
                return Access.GetRegimenesAlojamientoCombo(iden);
            }
            catch
            {
                throw;
            }
        }

        public static DataTable GetRegimenesAlojamientoComboAll(Identidad iden)
        {
            try
            {
                return Access.GetRegimenesAlojamientoComboAll(iden);
            }
            catch
            {
                throw;
            }
        }


        /* Selraro JSON */
        public static string GetSelraroJSON(int id_json, Identidad iden)
        {
            try
            {
                return Access.GetSelraroJSON(id_json, iden);
            }
            catch
            {
                throw;
            }
        }

        public static int PutSelraroJSON(SelraroJSON elemento) 
        {
            try
            {
                return Access.PutSelraroJSON(elemento);
            }
            catch
            {
                throw;
            }
        }

        public static int PutReserva(SelraroReserva elemento, int id_json)
        {
            try
            {
                return Access.PutReserva(elemento, id_json);
            }
            catch
            {
                throw;
            }
        }

        public static int SendReserva(int id_rese)
        {
            try
            {
                return Access.SendReserva(id_rese);
            }
            catch
            {
                throw;
            }
        }

        /* ConfiguracionGeneral */
        public static ConfigGeneral GetConfiguracionGeneral(int id_wcon, Identidad iden)
        {
            try
            {
                //Construir configuracion.
                ConfigGeneral cgeneral = new ConfigGeneral { id_wcon = id_wcon };

                // Only the first row of the query is used. An empty result throws
                // IndexOutOfRangeException, and id_cont or id_ralo text that is not an integer
                // throws FormatException.
                DataTable general = Access.GetConfiguracionGeneral(cgeneral, iden);
                cgeneral.id_cont = int.Parse(general.Rows[0]["id_cont"].ToString());
                cgeneral.id_ralo = int.Parse(general.Rows[0]["id_ralo"].ToString());

                return cgeneral;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Overload that returns the raw query table instead of a filled ConfigGeneral.
        /// </summary>
        public static DataTable GetConfiguracionGeneral(ConfigGeneral elemento, Identidad iden)
        {
            try
            {
                return Access.GetConfiguracionGeneral(elemento, iden);
            }
            catch
            {
                throw;
            }
        }

        public static int PutConfiguracionGeneral(ConfigGeneral elemento, bool Captcha, Identidad iden)
        {
            try
            {
                return Access.PutConfiguracionGeneral(elemento, Captcha, iden);
            }
            catch
            {
                throw;
            }
        }

        /* Bitacora de Reservas */
        public static DataTable GetBitacoraReservas(DateTime FecIni, DateTime FecFin, Identidad iden)
        {
            try
            {
                return Access.GetBitacoraReservas(FecIni, FecFin, iden);
            }
            catch
            {
                throw;
            }
        }

        public static int PutBitacoraReservas(BitacoraReserva elemento)
        {
            try
            {
                return Access.PutBitacoraReservas(elemento);
            }
            catch
            {
                throw;
            }
        }
    }
}
