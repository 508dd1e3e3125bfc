<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BitacoraReservas.aspx.cs" Inherits="Seven.Integrations.Selraro.BitacoraReservas" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= ResourceStrings.TIT("BitacoraReservas") %></title>
    <script>
        function abrirInforme() {
            window.open('Informe.aspx?r=<%= (int)Seven.Integrations.Selraro.Globals.Informes.BitacoraReservas %>&s='
                + document.getElementById('txtInicio').value + '&f=' + document.getElementById('txtFin').value, '_blank');
        }
    </script>
</head>
<body>
    <p><a href="Inicio.aspx"><%= ResourceStrings.TIT("Inicio") %></a></p>
    <h1><%= ResourceStrings.TIT("BitacoraReservas") %></h1>
    <p class="error"><%= Server.HtmlEncode(ErrorMsg) %></p>
    <p><%= ResourceStrings.LBL("LblGENStart") %>: <input type="date" id="txtInicio" value="<%= DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd") %>" />
       <%= ResourceStrings.LBL("LblGENEnd") %>: <input type="date" id="txtFin" value="<%= DateTime.Today.ToString("yyyy-MM-dd") %>" />
       <a href="#" onclick="abrirInforme(); return false;"><%= ResourceStrings.LBL("LblGENReporte") %></a></p>
</body>
</html>
