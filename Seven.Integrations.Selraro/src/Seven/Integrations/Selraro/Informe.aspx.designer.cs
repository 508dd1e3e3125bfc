namespace Seven.Integrations.Selraro
{
    public partial class Informe
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Microsoft.Reporting.WebForms.ReportViewer rpvReporte;
    }
}
