<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Informe.aspx.cs" Inherits="Seven.Integrations.Selraro.Informe" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= Titulo %></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p><a href="<%= Pagina %>"><%= Titulo %></a></p>
        <p class="error"><%= Server.HtmlEncode(MensajeError) %></p>
        <rsweb:ReportViewer ID="rpvReporte" runat="server" Width="100%" />
    </form>
</body>
</html>
