/*
 * Supplies connection strings and three helpers, each of which opens a new Npgsql connection, runs
 * one command with the given parameters and disposes everything before returning.
 * CONEXION_MANAGEMENT and CONEXION_SELRARO are read from the config file on every access.
 * CONEXION_MAIN builds a string from the MainCache entry of the given id, so
 * EstablecerConfiguracion must have filled that entry first.
 */
using System.Configuration;
using System.Data;
using Npgsql;
using Seven.Integrations.Selraro.Objects;

namespace Seven.Integrations.Selraro.Data
{
    /// <summary>
    /// Connection strings: the management database and the Selraro intake come from the settings;
    /// the user's data set database is built from the user's cache on the DBMS server.
    /// </summary>
    public class Configuracion
    {
        public static string DBMS
        {
            get { return ConfigurationManager.AppSettings["DBMS"]; }
        }

        public static string CONEXION_MANAGEMENT
        {
            get { return ConfigurationManager.ConnectionStrings["SevenManagement"].ConnectionString; }
        }

        public static string CONEXION_SELRARO
        {
            get { return ConfigurationManager.ConnectionStrings["Selraro"].ConnectionString; }
        }

        /// <summary>
        /// The data set database of the user, as EstablecerConfiguracion left it in the cache.
        /// </summary>
        public static string CONEXION_MAIN(int IdUsuario)
        {
            // The cache entry's database, user and password fields must hold values, or TrimEnd
            // throws.
            Cache data = MainCache.GetCache(IdUsuario);
            NpgsqlConnectionStringBuilder cs = new NpgsqlConnectionStringBuilder();
            cs.Host = DBMS;
            // TrimEnd(' ') strips trailing spaces, so "db  " becomes "db". The builder quotes the
            // values into a valid connection string.
            cs.Database = data.SEVEN_IPM_DB.TrimEnd(' ');
            cs.Username = data.DB_USER_IPM.TrimEnd(' ');
            cs.Password = data.DB_PASS_IPM.TrimEnd(' ');
            return cs.ConnectionString;
        }

        internal static DataTable Tabla(string Conexion, string Consulta, params NpgsqlParameter[] Parametros)
        {
            using (NpgsqlConnection con = new NpgsqlConnection(Conexion))
            using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(Consulta, con))
            {
                // The parameters are bound to the adapter's SELECT command.
                da.SelectCommand.Parameters.AddRange(Parametros);
                DataTable dt = new DataTable();
                // Fill opens the closed connection and closes it again itself, so no Open call is
                // needed.
                da.Fill(dt);
                return dt;
            }
        }

        internal static object Escalar(string Conexion, string Consulta, params NpgsqlParameter[] Parametros)
        {
            using (NpgsqlConnection con = new NpgsqlConnection(Conexion))
            using (NpgsqlCommand cmd = new NpgsqlCommand(Consulta, con))
            {
                cmd.Parameters.AddRange(Parametros);
                con.Open();
                // Returns the first column of the first row: null when there are no rows, DBNull
                // when the value is NULL.
                return cmd.ExecuteScalar();
            }
        }

        internal static int Ejecutar(string Conexion, string Consulta, params NpgsqlParameter[] Parametros)
        {
            using (NpgsqlConnection con = new NpgsqlConnection(Conexion))
            using (NpgsqlCommand cmd = new NpgsqlCommand(Consulta, con))
            {
                cmd.Parameters.AddRange(Parametros);
                con.Open();
                // Returns the number of rows the command changed.
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
