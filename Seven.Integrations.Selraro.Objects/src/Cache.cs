/*
 * Keeps one settings object per user id in a single static list shared by the whole process. A
 * caller asks MainCache.GetCache for an id and gets back the stored Cache, or a new one with
 * default values that is added first. Several defaults are taken from DateTime.Today when the
 * object is built and are not refreshed later.
 */
using System;
using System.Collections.Generic;

namespace Seven.Integrations.Selraro.Objects
{
    public class Cache
    {
        public int IdUsuario;
        public string Nombre = "";
        public string Theme = "Fall";
        public string DB_USER_ACC = "";
        public string DB_PASS_ACC = "";
        public string DB_USER_IPM = "";
        public string DB_PASS_IPM = "";
        public string SEVEN_IPM_DB = "";
        public string SEVEN_ACC_DB = "";
        public string ODBC_IPM = "";
        public int IdDatosIPM;
        public int IdDatosACC;
        /// <summary>
        /// Fixed to the year of the day the entry was created, even if the process keeps running
        /// into the next year.
        /// </summary>
        public int FrontAno = System.DateTime.Today.Year;
        public int IdTheme;
        public int FrontModoPlazosPrep;
        public int FrontExplotacionOrden = 1;
        /// <summary>
        /// An entry created on day D starts at D-1 and ends at D+19 (next line), a window of 20
        /// days.
        /// </summary>
        public DateTime FrontInicio = System.DateTime.Today.AddDays(-1);
        public DateTime FrontFin = System.DateTime.Today.AddDays(19);
        public DateTime FrontFechaPronost = System.DateTime.Today;
        public int FrontMoneda;
        public float FrontTasa;
        public int FrontTipoBooking;
        public int FrontUsuario;
        public string UsrIP = "";
        public int Front_id_agen;
        public int Front_id_merc;
        public int Front_id_cont;
        public DateTime RPT_Ven_Inicio = System.DateTime.Today;
        public DateTime RPT_Ven_Final = System.DateTime.Today;
    }

    public class MainCache
    {
        /// <summary>
        /// Static and shared by every caller in the process, holding one entry per user id; entries
        /// are never removed, and whoever reads or changes the list locks it.
        /// </summary>
        public static List<Cache> Caches = new List<Cache>();
        /// <summary>
        /// Scans the list in order and returns the first entry whose IdUsuario matches.
        /// </summary>
        public static Cache GetCache(int IdUsuario)
        {
            lock (Caches)
            {
                foreach (Cache c in Caches)
                {
                    if (c.IdUsuario == IdUsuario)
                    {
                        // Returns the shared instance itself, so a change one caller makes is seen
                        // by every later caller with this id; the lock does not cover field
                        // changes.
                        return c;
                    }
                }
                // Reached only when no entry matches, so adding through this method never puts two
                // entries for one id in the list.
                Cache _cache = new Cache();
                _cache.IdUsuario = IdUsuario;
                Caches.Add(_cache);
                return _cache;
            }
        }

    }
}
