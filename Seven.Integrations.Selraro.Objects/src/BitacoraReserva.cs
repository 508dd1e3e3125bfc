/*
 * Holds ten values about one reservation in a single object, each kept in a private field behind a
 * plain get/set property. The object can be built empty and filled property by property, or built
 * whole with the ten-argument constructor.
 */
using System;

namespace Seven.Integrations.Selraro.Objects
{
    public class BitacoraReserva
    {
        int _id_logr;
        int _id_json;
        int _id_rese;
        int _id_rese_fdk;
        int _nro_reserva;
        int _nivel;
        /// <summary>
        /// An object made with the empty constructor keeps DateTime.MinValue here until a value is
        /// set.
        /// </summary>
        DateTime _fecha;
        string _descripcion;
        bool _error;
        string _IP;

        /// <summary>
        /// Leaves every int at 0, fecha at DateTime.MinValue, both strings null and error false.
        /// </summary>
        public BitacoraReserva()
        {
        }

        /// <summary>
        /// Assigns through the properties rather than the fields, so any logic added to a setter
        /// also runs on construction.
        /// </summary>
        public BitacoraReserva(int id_logr, int id_json, int id_rese,int id_rese_fdk, int nro_reserva, int nivel,DateTime fecha,string descripcion,bool error, string IP)
        {
            this.id_logr = id_logr;
            this.id_json = id_json;
            this.id_rese = id_rese;
            this.id_rese_fdk = id_rese_fdk;
            this.nro_reserva = nro_reserva;
            this.nivel = nivel;
            this.fecha = fecha;
            this.descripcion = descripcion;
            this.error = error;
            this.IP = IP;
        }

        public int id_logr
        {
            get { return _id_logr; }
            set { _id_logr = value; }
        }
        public int id_json
        {
            get { return _id_json; }
            set { _id_json = value; }
        }
        public int id_rese
        {
            get { return _id_rese; }
            set { _id_rese = value; }
        }
        public int id_rese_fdk
        {
            get { return _id_rese_fdk; }
            set { _id_rese_fdk = value; }
        }
        public int nro_reserva
        {
            get { return _nro_reserva; }
            set { _nro_reserva = value; }
        }
        /// <summary>
        /// Any int is accepted; nothing here limits the range.
        /// </summary>
        public int nivel
        {
            get { return _nivel; }
            set { _nivel = value; }

        }
        public DateTime fecha
        {
            get { return _fecha; }
            set { _fecha = value; }
        }

        public string descripcion
        {
            get { return _descripcion; }
            set { _descripcion = value; }
        }
        public bool error
        {
            get { return _error; }
            set { _error = value; }
        }
        /// <summary>
        /// Kept exactly as given; nothing checks its format.
        /// </summary>
        public string IP
        {
            get { return _IP; }
            set { _IP = value; }
        }
    }
}
