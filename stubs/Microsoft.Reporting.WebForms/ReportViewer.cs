// Stand-in for the ReportViewer web control (Microsoft.Reporting.WebForms), a report renderer that
// is not rebuilt. It keeps the members that Informe calls and renders the report's parameters and
// the rows of its data sources as a plain HTML table: the columns are the fields that the .rdlc
// at ReportPath declares for the data set of the same name.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;

namespace Microsoft.Reporting.WebForms
{
    public class ReportViewer : WebControl
    {
        private readonly LocalReport _localReport = new LocalReport();

        public LocalReport LocalReport
        {
            get { return _localReport; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(LocalReport.ReportPath))
            {
                // This writes the parameters and each data set as a bare HTML table of the fields
                // the .rdlc lists. The real ReportViewer instead renders the report's own layout
                // as the .rdlc designs it, with its toolbar.
                writer.Write(LocalReport.Render());
            }
        }
    }

    public class LocalReport
    {
        private readonly List<ReportParameter> _parametros = new List<ReportParameter>();
        private readonly List<ReportDataSource> _dataSources = new List<ReportDataSource>();

        public string ReportPath { get; set; }
        /// <summary>
        /// These two are stored but never read in this stub, whereas in the real LocalReport they
        /// allow external images and hyperlinks in the rendered report.
        /// </summary>
        public bool EnableExternalImages { get; set; }
        public bool EnableHyperlinks { get; set; }

        public IList<ReportDataSource> DataSources
        {
            get { return _dataSources; }
        }

        /// <summary>
        /// Throws when the report does not declare a parameter of that name.
        /// </summary>
        public void SetParameters(ReportParameter parameter)
        {
            if (!Definicion().Descendants().Any(e => e.Name.LocalName == "ReportParameter" && (string)e.Attribute("Name") == parameter.Name))
            {
                throw new ArgumentException("The report parameter '" + parameter.Name + "' is not declared in " + ReportPath + ".");
            }
            _parametros.RemoveAll(p => p.Name == parameter.Name);
            _parametros.Add(parameter);
        }

        internal string Render()
        {
            XElement rdlc = Definicion();
            System.Text.StringBuilder html = new System.Text.StringBuilder("<div class=\"report\">\n");
            foreach (ReportParameter p in _parametros)
            {
                html.Append("<div><b>").Append(HttpUtility.HtmlEncode(p.Name)).Append(":</b> ").Append(HttpUtility.HtmlEncode(p.Values.FirstOrDefault())).Append("</div>\n");
            }
            foreach (ReportDataSource ds in _dataSources)
            {
                XElement dataSet = rdlc.Descendants().FirstOrDefault(e => e.Name.LocalName == "DataSet" && (string)e.Attribute("Name") == ds.Name);
                if (dataSet == null)
                {
                    throw new InvalidOperationException("The report " + ReportPath + " has no data set '" + ds.Name + "'.");
                }
                List<string> campos = dataSet.Descendants().Where(e => e.Name.LocalName == "DataField").Select(e => e.Value).ToList();
                html.Append("<table class=\"report-table\">\n<tr>");
                foreach (string c in campos)
                {
                    html.Append("<th>").Append(HttpUtility.HtmlEncode(c)).Append("</th>");
                }
                html.Append("</tr>\n");
                foreach (DataRow row in ((DataTable)ds.Value).Rows)
                {
                    html.Append("<tr>");
                    foreach (string c in campos)
                    {
                        html.Append("<td>").Append(HttpUtility.HtmlEncode(row[c].ToString())).Append("</td>");
                    }
                    html.Append("</tr>\n");
                }
                html.Append("</table>\n");
            }
            return html.Append("</div>").ToString();
        }

        private XElement Definicion()
        {
            string ruta = ReportPath.Replace('\\', '/');
            if (HttpContext.Current != null)
            {
                ruta = HttpContext.Current.Server.MapPath("~/" + ruta);
            }
            return XElement.Load(ruta);
        }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Values = new List<string> { value };
        }

        public string Name { get; set; }
        public IList<string> Values { get; private set; }
    }
}
