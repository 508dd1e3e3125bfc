/*
 * Holds one received payload together with an id, a timestamp, an IP string and a bool flag, each
 * behind a plain property. Nothing here parses the payload text or acts on the flag.
 */
using System;

namespace Seven.Integrations.Selraro.Objects
{
    public class SelraroJSON
    {
        int _id_json;
        DateTime _fecha;
        string _ip;
        string _datos;
        bool _eliminado;

        public SelraroJSON()
        {
        }

        /// <summary>
        /// Assigns through the properties, so any setter logic also runs here.
        /// </summary>
        public SelraroJSON(int id_json, DateTime fecha, string ip, string datos, bool eliminado)
        {
            this.id_json = id_json;
            this.fecha = fecha;
            this.ip = ip;
            this.datos = datos;
            this.eliminado = eliminado;
        }

        public int id_json
        {
            get { return _id_json; }
            set { _id_json = value; }
        }

        public DateTime fecha
        {
            get { return _fecha; }
            set { _fecha = value; }
        }

        public string ip
        {
            get { return _ip; }
            set { _ip = value; }
        }

        /// <summary>
        /// Holds the payload text itself; a parsed form of a reservation is the SelraroReserva shape.
        /// </summary>
        public string datos
        {
            get { return _datos; }
            set { _datos = value; }
        }

        /// <summary>
        /// Only a stored flag; setting it does not remove the object or clear its data.
        /// </summary>
        public bool eliminado
        {
            get { return _eliminado; }
            set { _eliminado = value; }
        }
    }
}
