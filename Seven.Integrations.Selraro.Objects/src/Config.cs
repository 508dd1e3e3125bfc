/*
 * Holds three settings values, an int id, a float and a bool, each behind a plain property. The
 * values can be set one at a time after the empty constructor or all at once.
 */
namespace Seven.Integrations.Selraro.Objects
{
    public class Config
    {
        int _IdConfiguracion;
        /// <summary>
        /// A float with no range check; any value, including a negative one, is stored.
        /// </summary>
        float _ImpuestoVentas;
        bool _Captcha;

        public Config()
        { }
        public Config(int IdConfiguracion, float ImpuestoVentas, bool Captcha)
        {
            this.IdConfiguracion = IdConfiguracion;
            this.ImpuestoVentas = ImpuestoVentas;
            this.Captcha = Captcha;
        }
        public int IdConfiguracion
        {
            get { return _IdConfiguracion; }
            set { _IdConfiguracion = value; }
        }
        public float ImpuestoVentas
        {
            get { return _ImpuestoVentas; }
            set { _ImpuestoVentas = value; }
        }
        public bool Captcha
        {
            get { return _Captcha; }
            set { _Captcha = value; }
        }
    }
}
