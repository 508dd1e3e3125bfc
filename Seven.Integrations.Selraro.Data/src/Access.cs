/*
 * Runs the integration's queries through the Configuracion helpers. Methods that take an Identidad
 * use the database that CONEXION_MAIN builds from iden.U, while PutSelraroJSON, PutReserva,
 * SendReserva and PutBitacoraReservas write on CONEXION_SELRARO. Each helper call opens and closes
 * its own connection, so no two methods share a transaction. The intake methods are chained by
 * their ids: PutSelraroJSON returns the id_json that PutReserva stores with the parsed
 * reservation, and PutReserva returns the id_rese that SendReserva copies into reservas.
 */
using System;
using System.Data;
using System.Linq;
using Npgsql;
using Seven.Integrations.Selraro.Objects;

namespace Seven.Integrations.Selraro.Data
{
    /// <summary>
    /// Reads and writes of the integration's tables: with an Identidad on the user's data set
    /// database, without one (the Selraro intake) on the Selraro connection of the settings.
    /// </summary>
    public class Access
    {
        /* GENERAL */
        public static DataTable GetInfo(string Consulta, Identidad iden)
        {
            // Consulta is run exactly as given, with no parameters.
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U), Consulta);
        }

        public static DataSet GetInfoDS(string Consulta, Identidad iden)
        {
            DataSet ds = new DataSet();
            // The DataSet holds exactly one table, the result of GetInfo.
            ds.Tables.Add(GetInfo(Consulta, iden));
            return ds;
        }

        public static DateTime GetFechaHotelera(Identidad iden)
        {
            // ExecuteScalar returns null when hotel has no rows and DBNull when fecha_hotelera is
            // NULL. In both cases the DateTime cast throws.
            return (DateTime)Configuracion.Escalar(Configuracion.CONEXION_MAIN(iden.U), "SELECT fecha_hotelera FROM hotel LIMIT 1");
        }

        /* Accordion */
        /// <summary>
        /// The menu in display order, descriptions in LangCode (Spanish where missing): every
        /// option for IdUsuario 0, else the user's options and their sections, with the user's order.
        /// </summary>
        public static DataTable GetAccordion(int IdUsuario, string LangCode, Identidad iden)
        {
            // The self join to s finds each row's section: the option itself when padre is 0, else
            // its parent. Sorting by section, then o.padre <> 0 (false sorts first), puts each
            // top-level option before its children. The children follow in the user's orden, or in
            // the option's own orden when there is none. Example: section A with children B (user
            // orden 2) and C (user orden 1) gives A, C, B. For a non-zero user, a top-level option
            // is also kept when one of its children is assigned to that user. A null LangCode is
            // sent as "", so the es-NI text is used.
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U),
                "SELECT o.id_opcion AS IdOpcion, o.padre AS Padre, o.icono AS Icono, COALESCE(d.descripcion, e.descripcion) AS Descripcion, "
                + "o.direccion AS Direccion, COALESCE(uo.orden, o.orden) AS Orden "
                + "FROM opciones o JOIN opciones s ON s.id_opcion = CASE WHEN o.padre = 0 THEN o.id_opcion ELSE o.padre END "
                + "LEFT JOIN opciones_idiomas d ON d.id_opcion = o.id_opcion AND d.lang_code = @lang "
                + "LEFT JOIN opciones_idiomas e ON e.id_opcion = o.id_opcion AND e.lang_code = 'es-NI' "
                + "LEFT JOIN usuarios_opciones uo ON uo.id_opcion = o.id_opcion AND uo.id_usuario = @usuario "
                + "WHERE @usuario = 0 OR uo.id_usuario IS NOT NULL OR (o.padre = 0 AND EXISTS (SELECT 1 FROM usuarios_opciones x "
                + "JOIN opciones y ON y.id_opcion = x.id_opcion WHERE x.id_usuario = @usuario AND y.padre = o.id_opcion)) "
                + "ORDER BY s.orden, s.id_opcion, o.padre <> 0, COALESCE(uo.orden, o.orden), o.id_opcion",
                new NpgsqlParameter("usuario", IdUsuario), new NpgsqlParameter("lang", LangCode ?? ""));
        }

        /// <summary>
        /// Activar 1 adds the option to the user's menu or moves it to Orden; 0 removes it.
        /// </summary>
        public static int PutAccordionUser(int IdUsuario, int IdOpcion, int Orden, int Activar, Identidad iden)
        {
            // Only Activar == 1 upserts; every other value deletes. ON CONFLICT needs a unique
            // constraint on (id_usuario, id_opcion).
            string consulta = Activar == 1
                ? "INSERT INTO usuarios_opciones (id_usuario, id_opcion, orden) VALUES (@usuario, @opcion, @orden) ON CONFLICT (id_usuario, id_opcion) DO UPDATE SET orden = EXCLUDED.orden"
                : "DELETE FROM usuarios_opciones WHERE id_usuario = @usuario AND id_opcion = @opcion";
            // Returns the affected row count: 1 for an insert or a reorder, and 0 when deleting an
            // option the user did not have.
            return Configuracion.Ejecutar(Configuracion.CONEXION_MAIN(iden.U), consulta,
                new NpgsqlParameter("usuario", IdUsuario), new NpgsqlParameter("opcion", IdOpcion), new NpgsqlParameter("orden", Orden));
        }

        /* Contratos */
        public static DataTable GetContratosCombo(Identidad iden)
        {
            // Only active contracts are returned. GetContratosComboAll returns the same columns
            // without that filter.
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U), "SELECT id_cont, contrato, desc_cont FROM contratos WHERE activo ORDER BY contrato");
        }

        public static DataTable GetContratosComboAll(Identidad iden)
        {
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U), "SELECT id_cont, contrato, desc_cont FROM contratos ORDER BY contrato");
        }

        /* RegimenesAlojamiento */
        public static DataTable GetRegimenesAlojamientoCombo(Identidad iden)
        {
            // Only active regimes are returned. The All variant below drops the filter.
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U), "SELECT id_ralo, cod_ralo, desc_ralo FROM regimenes_alojamiento WHERE activo ORDER BY cod_ralo");
        }

        public static DataTable GetRegimenesAlojamientoComboAll(Identidad iden)
        {
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U), "SELECT id_ralo, cod_ralo, desc_ralo FROM regimenes_alojamiento ORDER BY cod_ralo");
        }

        /* Selraro JSON */
        /// <summary>
        /// Throws when no JSON has that id.
        /// </summary>
        public static string GetSelraroJSON(int id_json, Identidad iden)
        {
            // Rows[0] throws when no row has that id. A NULL datos becomes "" because
            // DBNull.ToString returns an empty string.
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U), "SELECT datos FROM selraro_json WHERE id_json = @id",
                new NpgsqlParameter("id", id_json)).Rows[0]["datos"].ToString();
        }

        public static int PutSelraroJSON(SelraroJSON elemento)
        {
            // RETURNING makes ExecuteScalar yield the new id_json. A null ip or datos is sent as
            // SQL NULL through DBNull.Value.
            return (int)Configuracion.Escalar(Configuracion.CONEXION_SELRARO,
                "INSERT INTO selraro_json (fecha, ip, datos, eliminado) VALUES (@fecha, @ip, @datos, @eliminado) RETURNING id_json",
                new NpgsqlParameter("fecha", elemento.fecha), new NpgsqlParameter("ip", (object)elemento.ip ?? DBNull.Value),
                new NpgsqlParameter("datos", (object)elemento.datos ?? DBNull.Value), new NpgsqlParameter("eliminado", elemento.eliminado));
        }

        /// <summary>
        /// Stores the reservation with its totals of rooms, adults and children; returns its id_rese.
        /// </summary>
        public static int PutReserva(SelraroReserva elemento, int id_json)
        {
            Reservation r = elemento.reservation;
            int adultos = 0, ninos = 0, habitaciones = 0;
            // With no rooms list, all three totals stay 0.
            if (r.rooms != null)
            {
                habitaciones = r.rooms.Count;
                // Every room must have room_detail and party, or the sums throw. Example: a room
                // with 2 adults and one child plus a room with 1 adult and null children gives
                // habitaciones 2, adultos 3, ninos 1.
                adultos = r.rooms.Sum(h => h.room_detail.party.adults);
                ninos = r.rooms.Sum(h => h.room_detail.party.children == null ? 0 : h.room_detail.party.children.Count);
            }
            // valores and columnas are parallel arrays: item i of one is stored in column i of the
            // other. A column must be added to both at the same position. A null customer turns
            // all five customer fields into null.
            object[] valores = { id_json, r.reservation_id, r.status, r.creation_date, r.checkin_date, r.checkout_date,
                r.customer?.first_name, r.customer?.last_name, r.customer?.phone_number, r.customer?.email, r.customer?.country,
                r.currency, r.comments, r.final_price_at_booking?.amount, habitaciones, adultos, ninos };
            // These names serve both as column names and as parameter names.
            string[] columnas = { "id_json", "reservation_id", "status", "creation_date", "checkin_date", "checkout_date",
                "first_name", "last_name", "phone_number", "email", "country", "currency", "comments", "amount", "habitaciones", "adultos", "ninos" };
            // The statement reads INSERT INTO selraro_reservas (id_json, reservation_id, ...)
            // VALUES (@id_json, @reservation_id, ...). Null values become DBNull so they are
            // stored as SQL NULL.
            return (int)Configuracion.Escalar(Configuracion.CONEXION_SELRARO,
                "INSERT INTO selraro_reservas (" + string.Join(", ", columnas) + ") VALUES (@" + string.Join(", @", columnas) + ") RETURNING id_rese",
                columnas.Select((c, i) => new NpgsqlParameter(c, valores[i] ?? DBNull.Value)).ToArray());
        }

        /// <summary>
        /// Creates the stored reservation in Seven's reservation table with the contract and board
        /// type of the general configuration, and returns the number Seven gives it.
        /// </summary>
        public static int SendReserva(int id_rese)
        {
            // In one statement, the CTE inserts into reservas a row built from the stored
            // reservation and the id_wcon 1 configuration, then writes the new nro_reserva back to
            // that reservation and returns it. Spaces are stripped from the check-in and check-out
            // texts before to_date reads them as YYYY-MM-DD. With no configuration row, the insert
            // adds nothing, nro_reserva is set to NULL and the int cast throws. With no
            // reservation row, ExecuteScalar gets null and the cast throws too.
            return (int)Configuracion.Escalar(Configuracion.CONEXION_SELRARO,
                "WITH n AS (INSERT INTO reservas (id_cont, id_ralo, llegada, salida, nombre, apellidos, telefono, email, pais, "
                + "habitaciones, adultos, ninos, importe, moneda, observaciones, referencia) "
                + "SELECT g.id_cont, g.id_ralo, to_date(replace(r.checkin_date, ' ', ''), 'YYYY-MM-DD'), to_date(replace(r.checkout_date, ' ', ''), 'YYYY-MM-DD'), "
                + "r.first_name, r.last_name, r.phone_number, r.email, r.country, r.habitaciones, r.adultos, r.ninos, r.amount, r.currency, r.comments, r.reservation_id "
                + "FROM selraro_reservas r, configuracion_general g WHERE r.id_rese = @id AND g.id_wcon = 1 RETURNING nro_reserva) "
                + "UPDATE selraro_reservas SET nro_reserva = (SELECT nro_reserva FROM n) WHERE id_rese = @id RETURNING nro_reserva",
                new NpgsqlParameter("id", id_rese));
        }

        /* ConfiguracionGeneral */
        public static DataTable GetConfiguracionGeneral(ConfigGeneral elemento, Identidad iden)
        {
            // Only elemento.id_wcon is read. The table is empty when no configuration has that id.
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U), "SELECT id_wcon, id_cont, id_ralo FROM configuracion_general WHERE id_wcon = @id",
                new NpgsqlParameter("id", elemento.id_wcon));
        }

        /// <summary>
        /// Stores the contract and board type of the (single) general configuration, and the captcha
        /// flag of the management configuration.
        /// </summary>
        public static int PutConfiguracionGeneral(ConfigGeneral elemento, bool Captcha, Identidad iden)
        {
            // Runs on its own connection before the next update, so the captcha change stays even
            // if that update fails. With no WHERE, every configuracion row is updated.
            Configuracion.Ejecutar(Configuracion.CONEXION_MANAGEMENT, "UPDATE configuracion SET captcha = @captcha", new NpgsqlParameter("captcha", Captcha));
            // Every configuracion_general row gets the new values. Only this update's row count is
            // returned.
            return Configuracion.Ejecutar(Configuracion.CONEXION_MAIN(iden.U), "UPDATE configuracion_general SET id_cont = @cont, id_ralo = @ralo",
                new NpgsqlParameter("cont", elemento.id_cont), new NpgsqlParameter("ralo", elemento.id_ralo));
        }

        /* Bitacora de Reservas */
        /// <summary>
        /// Log entries from FecIni to the end of the day of FecFin.
        /// </summary>
        public static DataTable GetBitacoraReservas(DateTime FecIni, DateTime FecFin, Identidad iden)
        {
            // The lower bound keeps FecIni's time, and the upper bound is midnight after FecFin's
            // day, excluded. Example: FecIni day 10 at 08:00 and FecFin day 12 at 15:00 select
            // entries from 08:00 on day 10 up to, but not including, 00:00 on day 13.
            return Configuracion.Tabla(Configuracion.CONEXION_MAIN(iden.U),
                "SELECT id_logr, id_json, id_rese, id_rese_fdk, nro_reserva, nivel, fecha, descripcion, error, ip FROM bitacora_reservas "
                + "WHERE fecha >= @ini AND fecha < @fin ORDER BY fecha, id_logr",
                new NpgsqlParameter("ini", FecIni), new NpgsqlParameter("fin", FecFin.Date.AddDays(1)));
        }

        public static int PutBitacoraReservas(BitacoraReserva elemento)
        {
            // Writes on CONEXION_SELRARO, while GetBitacoraReservas reads on CONEXION_MAIN. Only
            // descripcion and IP are mapped to NULL when null. The new id_logr is returned.
            return (int)Configuracion.Escalar(Configuracion.CONEXION_SELRARO,
                "INSERT INTO bitacora_reservas (id_json, id_rese, id_rese_fdk, nro_reserva, nivel, fecha, descripcion, error, ip) "
                + "VALUES (@id_json, @id_rese, @id_rese_fdk, @nro_reserva, @nivel, @fecha, @descripcion, @error, @ip) RETURNING id_logr",
                new NpgsqlParameter("id_json", elemento.id_json), new NpgsqlParameter("id_rese", elemento.id_rese),
                new NpgsqlParameter("id_rese_fdk", elemento.id_rese_fdk), new NpgsqlParameter("nro_reserva", elemento.nro_reserva),
                new NpgsqlParameter("nivel", elemento.nivel), new NpgsqlParameter("fecha", elemento.fecha),
                new NpgsqlParameter("descripcion", (object)elemento.descripcion ?? DBNull.Value), new NpgsqlParameter("error", elemento.error),
                new NpgsqlParameter("ip", (object)elemento.IP ?? DBNull.Value));
        }
    }
}
