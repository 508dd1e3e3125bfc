using Npgsql;
using Seven.Integrations.Selraro.Globals;
using Seven.Integrations.Selraro.Objects;
using System.Data;

namespace Seven.Integrations.Selraro.Data
{
    /// <summary>
    /// Users, permissions, data sets and terminals of the management database.
    /// </summary>
    public class Seguridad
    {
        private const string PASS_HASH = "encode(sha256(convert_to(@pass, 'UTF8')), 'hex')";

        /// <summary>
        /// The id of the active user with that name and password, or -1.
        /// </summary>
        public static int AutenticarUsuario(string Usuario, string Pass)
        {
            object id = Configuracion.Escalar(Configuracion.CONEXION_MANAGEMENT,
                "SELECT id_usuario FROM usuarios WHERE usuario = @usuario AND pass = " + PASS_HASH + " AND activo",
                new NpgsqlParameter("usuario", Usuario), new NpgsqlParameter("pass", Pass));
            return id == null ? -1 : (int)id;
        }

        /// <summary>
        /// 1 when the user holds the permission, else 0.
        /// </summary>
        public static int VerficarPermiso(int Usuario, int Permiso)
        {
            object n = Configuracion.Escalar(Configuracion.CONEXION_MANAGEMENT,
                "SELECT count(*) FROM permisos_usuario WHERE id_usuario = @usuario AND permiso = @permiso",
                new NpgsqlParameter("usuario", Usuario), new NpgsqlParameter("permiso", Permiso));
            return (long)n > 0 ? 1 : 0;
        }

        /// <summary>
        /// Fills the user's cache from the data set's row and returns 1, or returns 0 when the user
        /// may not use that data set.
        /// </summary>
        public static int EstablecerConfiguracion(int IdUsuario, int IdDatos)
        {
            DataTable datos = Configuracion.Tabla(Configuracion.CONEXION_MANAGEMENT,
                "SELECT d.* FROM datos d JOIN usuarios_datos ud ON ud.id_datos = d.id_datos WHERE ud.id_usuario = @usuario AND d.id_datos = @datos",
                new NpgsqlParameter("usuario", IdUsuario), new NpgsqlParameter("datos", IdDatos));
            if (datos.Rows.Count == 0)
            {
                return 0;
            }
            DataRow row = datos.Rows[0];
            Cache data = MainCache.GetCache(IdUsuario);
            data.SEVEN_IPM_DB = row["seven_ipm_db"].ToString();
            data.SEVEN_ACC_DB = row["seven_acc_db"].ToString();
            data.DB_USER_IPM = row["db_user_ipm"].ToString();
            data.DB_PASS_IPM = row["db_pass_ipm"].ToString();
            data.DB_USER_ACC = row["db_user_acc"].ToString();
            data.DB_PASS_ACC = row["db_pass_acc"].ToString();
            data.ODBC_IPM = row["odbc_ipm"].ToString();
            data.IdDatosIPM = IdDatos;
            data.IdDatosACC = (int)row["id_datos_acc"];
            return 1;
        }

        public static bool AutorizarAccesoDatos(int Usuario, int Datos)
        {
            object n = Configuracion.Escalar(Configuracion.CONEXION_MANAGEMENT,
                "SELECT count(*) FROM usuarios_datos WHERE id_usuario = @usuario AND id_datos = @datos",
                new NpgsqlParameter("usuario", Usuario), new NpgsqlParameter("datos", Datos));
            return (long)n > 0;
        }

        /// <summary>
        /// True when the terminal is registered with that IP.
        /// </summary>
        public static bool AutorizarTerminal(string Terminal, string IP)
        {
            object n = Configuracion.Escalar(Configuracion.CONEXION_MANAGEMENT,
                "SELECT count(*) FROM terminales WHERE terminal = @terminal AND ip = @ip",
                new NpgsqlParameter("terminal", Terminal), new NpgsqlParameter("ip", IP));
            return (long)n > 0;
        }

        /// <summary>
        /// Loads the management configuration into Memoria; throws when there is none.
        /// </summary>
        public static void CargarConfiguracionManagement()
        {
            DataTable conf = Configuracion.Tabla(Configuracion.CONEXION_MANAGEMENT, "SELECT captcha FROM configuracion ORDER BY id_conf LIMIT 1");
            Memoria.CAPTCHA = (bool)conf.Rows[0]["captcha"];
        }

        /// <summary>
        /// Forgets the settings cached for every user.
        /// </summary>
        public static void BorrarConfiguracion()
        {
            lock (MainCache.Caches) MainCache.Caches.Clear();
        }

        public static int CambiarPassUsuario(string Usuario, string Password, Identidad iden)
        {
            return Configuracion.Ejecutar(Configuracion.CONEXION_MANAGEMENT,
                "UPDATE usuarios SET pass = " + PASS_HASH + " WHERE usuario = @usuario",
                new NpgsqlParameter("usuario", Usuario), new NpgsqlParameter("pass", Password));
        }
    }
}
