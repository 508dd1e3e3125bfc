/*
 * Reads currencies, languages, the entity name, data sets and the activity log from the management
 * database, and operators from the database that CONEXION_MAIN builds from iden.U. Each method is
 * one Configuracion.Tabla or Escalar call, so each opens its own connection and nothing is cached
 * between calls.
 */
using System;
using System.Data;
using Npgsql;
using Seven.Integrations.Selraro.Objects;

namespace Seven.Integrations.Selraro.Data
{
    /// <summary>
    /// Reads of Seven's management database (currencies, languages, data sets, activity log) and of
    /// the operators of the user's data set.
    /// </summary>
    public class External
    {
        /// <summary>
        /// Rows of a page of the activity log.
        /// </summary>
        public const int FILAS_PAGINA = 20;

        public static DataTable GetSevenManMonedas()
        {
            return Configuracion.Tabla(Configuracion.CONEXION_MANAGEMENT, "SELECT id_mone, cod_mone, desc_mone FROM monedas ORDER BY cod_mone");
        }

        public static DataTable GetSevenManMonedasXID(int IdMoneda)
        {
            return Configuracion.Tabla(Configuracion.CONEXION_MANAGEMENT, "SELECT id_mone, cod_mone, desc_mone FROM monedas WHERE id_mone = @id",
                new NpgsqlParameter("id", IdMoneda));
        }

        public static float GetSevenManTasaMonedas(int IdMoneda)
        {
            // The float cast only works for a real column. A double precision or numeric value, or
            // null when no currency has that id, makes it throw.
            return (float)Configuracion.Escalar(Configuracion.CONEXION_MANAGEMENT, "SELECT tasa FROM monedas WHERE id_mone = @id",
                new NpgsqlParameter("id", IdMoneda));
        }

        public static DataTable GetSevenManIdiomas()
        {
            return Configuracion.Tabla(Configuracion.CONEXION_MANAGEMENT, "SELECT id_idio, codigo, descripcion FROM idiomas ORDER BY id_idio");
        }

        public static string GetSevenManNombreEntidad()
        {
            // With no entity the result is null. A NULL nombre comes back as DBNull, which the
            // string cast rejects.
            return (string)Configuracion.Escalar(Configuracion.CONEXION_MANAGEMENT, "SELECT nombre FROM entidad ORDER BY id_enti LIMIT 1");
        }

        public static DataTable GetSevenManJuegosDatos()
        {
            return Configuracion.Tabla(Configuracion.CONEXION_MANAGEMENT, "SELECT id_juego, descripcion FROM juegos_datos ORDER BY id_juego");
        }

        public static DataTable GetSevenManDatos(int IdJuego)
        {
            return Configuracion.Tabla(Configuracion.CONEXION_MANAGEMENT, "SELECT id_datos, descripcion FROM datos WHERE id_juego = @juego ORDER BY id_datos",
                new NpgsqlParameter("juego", IdJuego));
        }

        /// <summary>
        /// One page (from 1) of the activity log from the start of Inicio to the end of the day
        /// of Final, newest first; Total is the number of pages.
        /// </summary>
        public static DataTable GetSevenManLogSheet(DateTime Inicio, DateTime Final, int Pagina, Identidad iden)
        {
            // OFFSET is (Pagina - 1) * 20, so page 3 returns rows 41 to 60. Pagina 0 gives OFFSET
            // -20, which PostgreSQL rejects. count(*) OVER () is computed before LIMIT, so it
            // counts every matching row; dividing as numeric keeps the fraction, so 45 rows give
            // ceil(2.25) = 3 pages, not 2. A page past the end returns no rows and so no Total.
            // Entries whose permiso has no match in permisos are neither listed nor counted.
            return Configuracion.Tabla(Configuracion.CONEXION_MANAGEMENT,
                "SELECT to_char(l.marca, 'YYYY-MM-DD HH24:MI') AS Marca, p.descripcion AS desc_opc, l.observaciones, "
                + "ceil(count(*) OVER () / @filas::numeric)::int AS Total "
                + "FROM log_actividad l JOIN permisos p ON p.permiso = l.permiso "
                + "WHERE l.marca >= @inicio AND l.marca < @final ORDER BY l.marca DESC LIMIT @filas OFFSET @salto",
                new NpgsqlParameter("inicio", Inicio.Date), new NpgsqlParameter("final", Final.Date.AddDays(1)),
                new NpgsqlParameter("filas", FILAS_PAGINA), new NpgsqlParameter("salto", (Pagina - 1) * FILAS_PAGINA));
        }

        /* Operadores de la base de datos del usuario */
        public static DataTable GetNombreOperador(Identidad iden)
        {
            // id_oper is compared with iden.U, the same value that selects the database.
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U), "SELECT id_oper, nombre FROM operadores WHERE id_oper = @id",
                new NpgsqlParameter("id", iden.U));
        }

        public static DataTable GetOperadoresCombo(Identidad iden)
        {
            // Only active operators are returned. GetOperadoresComboAll returns the same columns
            // without that filter.
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U), "SELECT id_oper, nombre FROM operadores WHERE activo ORDER BY nombre");
        }

        public static DataTable GetOperadoresComboAll(Identidad iden)
        {
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U), "SELECT id_oper, nombre FROM operadores ORDER BY nombre");
        }
    }
}
