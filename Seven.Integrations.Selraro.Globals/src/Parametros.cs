namespace Seven.Integrations.Selraro.Globals
{
    /// <summary>
    /// Names of the session cookies and the languages that the pages offer.
    /// </summary>
    public class Parametros
    {
        public const string COOKIE_USR = "SevenSelraroUsr";
        public const string COOKIE_NOM = "SevenSelraroNom";
        public const string COOKIE_DAT = "SevenSelraroDat";
        public const string COOKIE_LAN = "SevenSelraroLan";

        /// <summary>
        /// Culture name of a language id: 1 Spanish (the default), 2 English, 3 French.
        /// </summary>
        public static string GetLanguage(int Language)
        {
            switch (Language)
            {
                case 2:
                    return "en-US";
                case 3:
                    return "fr-FR";
                default:
                    return "es-NI";
            }
        }
    }

    public enum EventosID
    {
        ERROR = 16
    }

    public enum Informes
    {
        BitacoraReservas = 1
    }
}
