/*
 * Appends log text to daily files and inserts error records into log_errores on the
 * SevenManagement connection. Both file writers go through Escribir, which names the file by kind
 * and day, so each day starts new trace and error files. The database overload opens a new
 * connection for each record.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using Npgsql;

namespace Seven.Integrations.Selraro.Globals
{
    /// <summary>
    /// Writes the trace and error text files in the log_patch folder, and errors to the database's
    /// error table (log_errores).
    /// </summary>
    public class LogGenie
    {
        /// <summary>
        /// Appends a line to the day's trace file in Ruta when Activo is set.
        /// </summary>
        public static void LogIntoFile(string Mensaje, string Ruta, bool Activo)
        {
            // When Activo is false, nothing is written and no folder is created.
            if (Activo)
            {
                Escribir(Ruta, "trace", Mensaje);
            }
        }

        /// <summary>
        /// Appends the error to the day's error file in the log_patch folder.
        /// </summary>
        public static void ErrorLogSave(string Titulo, int Prioridad, string Mensaje, TraceEventType Severidad)
        {
            // Each entry has the date and time, the severity in brackets, the priority in
            // parentheses and the title, then the message on the next line.
            Escribir(ConfigurationManager.AppSettings["log_patch"], "error", string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] ({2}) {3}{4}{5}", DateTime.Now, Severidad, Prioridad, Titulo, Environment.NewLine, Mensaje));
        }

        public static void ErrorLogSave(Excepcion xExcepcion)
        {
            // A missing SevenManagement connection string makes this line throw before anything is
            // written.
            using (NpgsqlConnection con = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["SevenManagement"].ConnectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO log_errores (event_id, priority, severity, title, timestamp, machine_name, app_domain_name, process_id, process_name, thread_name, message) VALUES (@event_id, @priority, @severity, @title, @timestamp, @machine_name, @app_domain_name, @process_id, @process_name, @thread_name, @message)", con))
            {
                cmd.Parameters.AddWithValue("event_id", xExcepcion.EventID);
                cmd.Parameters.AddWithValue("priority", xExcepcion.Priority);
                // Severity is stored as text, such as "Error", not as its number.
                cmd.Parameters.AddWithValue("severity", xExcepcion.Severity.ToString());
                // Null text fields are sent as SQL NULL through DBNull.Value.
                cmd.Parameters.AddWithValue("title", (object)xExcepcion.Title ?? DBNull.Value);
                cmd.Parameters.AddWithValue("timestamp", xExcepcion.Timestamp);
                cmd.Parameters.AddWithValue("machine_name", (object)xExcepcion.MachineName ?? DBNull.Value);
                cmd.Parameters.AddWithValue("app_domain_name", (object)xExcepcion.AppDomainName ?? DBNull.Value);
                cmd.Parameters.AddWithValue("process_id", (object)xExcepcion.ProcessID ?? DBNull.Value);
                cmd.Parameters.AddWithValue("process_name", (object)xExcepcion.ProcessName ?? DBNull.Value);
                cmd.Parameters.AddWithValue("thread_name", (object)xExcepcion.ThreadName ?? DBNull.Value);
                cmd.Parameters.AddWithValue("message", (object)xExcepcion.Message ?? DBNull.Value);
                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        private static void Escribir(string Ruta, string Tipo, string Mensaje)
        {
            // Creates the folder when it is missing, and does nothing when it already exists.
            Directory.CreateDirectory(Ruta);
            // The file name is the kind plus the local day as yyyyMMdd plus ".log", for example
            // trace followed by the eight digits. AppendAllText creates the file on the first
            // write.
            File.AppendAllText(Path.Combine(Ruta, Tipo + DateTime.Today.ToString("yyyyMMdd") + ".log"), Mensaje + Environment.NewLine);
        }
    }
}
