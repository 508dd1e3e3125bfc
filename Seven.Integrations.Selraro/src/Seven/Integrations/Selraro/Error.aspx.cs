using System;
using Seven.Integrations.Selraro.Globals;

namespace Seven.Integrations.Selraro
{
    public partial class Error : System.Web.UI.Page
    {
        /// <summary>
        /// Page Load Event Handler: m=1, the configuration could not be loaded.
        /// </summary>
        /// <param name="sender">Sender Object.</param>
        /// <param name="e">Event Arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(Request.QueryString["m"]) && Request.QueryString["m"].Equals("1"))
            {
                MensajeError = "No se pudo cargar la configuración del sistema: " + Memoria.Error;
            }
        }

        public String MensajeError = "";
    }
}
