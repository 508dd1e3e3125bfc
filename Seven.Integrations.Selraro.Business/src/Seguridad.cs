/*
 * Handles login, session checks and permission checks on top of the data-layer Seguridad class,
 * imported under the alias App. VerificarSesion decrypts the cookie values with Enigma, stores
 * them on the user's MainCache entry, and then calls AutorizarPermisoUsuario. That method checks
 * the permission first and establishes the data configuration second.
 * CargarConfiguracionManagement turns exceptions into a -1 result after logging them to the event
 * log and, through a Logica instance, to the database.
 */
using System;
using Seven.Integrations.Selraro.Globals;
using App = Seven.Integrations.Selraro.Data;
using System.Reflection;
using System.Diagnostics;
using Seven.Integrations.Selraro.Objects;

namespace Seven.Integrations.Selraro.Business
{
    public class Seguridad
    {
        /// <summary>
        /// The session expires four hours after the current local time.
        /// </summary>
        public static DateTime TiempoSesion()
        {
            return DateTime.Now.AddHours(4);
        }

        public static int AutenticarUsuario(string Usuario, string Pass)
        {
            return App.Seguridad.AutenticarUsuario(Usuario, Pass);
        }

        /// <summary>
        /// Any failure in decrypting, parsing, reading the cache or authorizing returns false
        /// instead of throwing. The cache entry is updated before authorization runs, so it keeps
        /// the new IdUsuario, IP and name even when the result is false.
        /// </summary>
        public static bool VerificarSesion(string CK_Usuario, string CK_Nombre, int Permiso, string CK_Datos, string CK_IP)
        {
            try
            {
                int vIdUsuario = int.Parse(Enigma.Desencriptar(CK_Usuario));
                int vDatos = int.Parse(Enigma.Desencriptar(CK_Datos));
                Cache data = MainCache.GetCache(vIdUsuario);
                data.IdUsuario = vIdUsuario;
                data.UsrIP = Enigma.Desencriptar(CK_IP);
                data.Nombre = Enigma.Desencriptar(CK_Nombre);

                return AutorizarPermisoUsuario(vIdUsuario, Permiso, vDatos);
            }
            catch
            {
                return false;
            }
        }

        public static bool AutorizarPermisoUsuario(int Usuario, int Permiso, int Datos)
        {
            // Permiso 1 skips the permission check, and only EstablecerConfiguracion must return
            // 1. For any other Permiso, for example 5, VerficarPermiso must return 1 first; if it
            // returns 0, the result is false and EstablecerConfiguracion is never called.
            if (Permiso == 1)
            {
                if (App.Seguridad.EstablecerConfiguracion(Usuario, Datos) == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (App.Seguridad.VerficarPermiso(Usuario, Permiso) == 1)
                {
                    if (App.Seguridad.EstablecerConfiguracion(Usuario, Datos) == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        public static bool AutorizarAccesoDatos(int Usuario, int Datos)
        {
            return App.Seguridad.AutorizarAccesoDatos(Usuario, Datos);
        }

        public static bool AutorizarTerminal(string Terminal, string IP)
        {
            return App.Seguridad.AutorizarTerminal(Terminal, IP);
        }

        /// <summary>
        /// Returns 1 on success and -1 on failure. The failure message is also left in
        /// Memoria.Error.
        /// </summary>
        public static int CargarConfiguracionManagement()
        {
            try
            {
                App.Seguridad.CargarConfiguracionManagement();
                return 1;
            }
            catch (Exception ex)
            {
                Memoria.Error = ex.Message;
                string strMethodName = MethodBase.GetCurrentMethod().Name;
                string strMssg = string.Format(MssgTrace.Trace_Message_Error, strMethodName, ex);
                LogGenie.ErrorLogSave(ex.Message, (int)EventosID.ERROR, strMssg, TraceEventType.Error);

                try
                {
                    // The Excepcion record is filled from the exception and Environment:
                    // UserDomainName goes into AppDomainName and the command line into
                    // ProcessName, while ProcessID and ThreadName are left empty.
                    Excepcion xExcepcion = new Excepcion
                    {
                        EventID = 0,
                        Priority = (int)EventosID.ERROR,
                        Severity = TraceEventType.Error,
                        Title = ex.Message,
                        Timestamp = DateTime.Now,
                        MachineName = Environment.MachineName,
                        AppDomainName = Environment.UserDomainName,
                        ProcessID = string.Empty,
                        ProcessName = Environment.CommandLine,
                        ThreadName = string.Empty,
                        Message = ex.ToString()
                    };
                    // DataBaseLogError is an instance method, so a Logica is created here. The
                    // empty catch stops a database logging failure from replacing the -1 result.
                    Logica log = new Logica();
                    log.DataBaseLogError(xExcepcion);
                }
                catch { }

                return -1;
            }
        }

        public static int EstablecerConfiguracion(int IdUsuario, int IdDatos)
        {
            return App.Seguridad.EstablecerConfiguracion(IdUsuario, IdDatos);
        }

        public static void BorrarConfiguracion()
        {
            App.Seguridad.BorrarConfiguracion();
        }

        /// <summary>
        /// Unlike VerificarSesion, this has no try block, so a cookie that fails to decrypt or
        /// parse throws to the caller.
        /// </summary>
        public static int ObtenerCookieIdUsuario(string CK_Usuario)
        {
            int PerfilUsuario = int.Parse(Enigma.Desencriptar(CK_Usuario));

            return PerfilUsuario;
        }

        public static int CambiarPassword(string Usuario, string Password, Identidad iden)
        {
            try
            {
                return App.Seguridad.CambiarPassUsuario(Usuario, Password, iden);
            }
            catch
            {
                throw;
            }
        }
    }
}
