namespace Seven.Integrations.Selraro.Globals
{
    /// <summary>
    /// Values shared by every request of the process: the last error text, shown after a redirect,
    /// and the captcha flag of the loaded configuration.
    /// </summary>
    public class Memoria
    {
        public static string Error = "";
        public static bool CAPTCHA = true;
    }
}
