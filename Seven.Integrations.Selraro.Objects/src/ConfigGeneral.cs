/*
 * Holds three int ids, each behind a plain get/set property. An empty object leaves all three at
 * 0.
 */
namespace Seven.Integrations.Selraro.Objects
{
    public class ConfigGeneral
    {
        int _id_wcon;
        int _id_cont;
        int _id_ralo;

        public ConfigGeneral()
        { }

        /// <summary>
        /// Assigns through the properties, so any setter logic also runs here.
        /// </summary>
        public ConfigGeneral(int id_wcon, int id_cont, int id_ralo)
        {
            this.id_wcon = id_wcon;
            this.id_cont = id_cont;
            this.id_ralo = id_ralo;
        }

        public int id_wcon
        {
            get { return _id_wcon; }
            set { _id_wcon = value; }
        }
        public int id_cont
        {
            get { return _id_cont; }
            set { _id_cont = value; }
        }
        public int id_ralo
        {
            get { return _id_ralo; }
            set { _id_ralo = value; }
        }
    }
}
