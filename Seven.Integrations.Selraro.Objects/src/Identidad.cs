/*
 * Holds two ints and two strings behind plain get/set properties.
 */
namespace Seven.Integrations.Selraro.Objects
{
    public class Identidad
    {
        private int _U;
        private string _N;
        private int _D;
        private string _I;


        public int U
        {
            get
            { return _U; }
            set
            { _U = value; }
        }
        public string N
        {
            get
            { return _N; }
            set
            { _N = value; }
        }
        public int D
        {
            get
            { return _D; }
            set
            { _D = value; }
        }
        public string I
        {
            get
            { return _I; }
            set
            { _I = value; }
        }
        /// <summary>
        /// Writes the fields directly and skips the setters. Because this is the only constructor,
        /// no object can be made without all four values.
        /// </summary>
        public Identidad(int U, string N, int D, string I)
        {
            this._U = U;
            this._N = N;
            this._D = D;
            this._I = I;
        }
    }
}
