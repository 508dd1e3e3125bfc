<%@ Page Language="C#" AutoEventWireup="true" Inherits="Seven.Integrations.Selraro.DebugZone" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= ResourceStrings.TIT("DebugZone") %></title></head>
<body>
    <p><a href="Inicio.aspx"><%= ResourceStrings.TIT("Inicio") %></a></p>
    <h1><%= ResourceStrings.TIT("DebugZone") %></h1>
    <p class="error"><%= Server.HtmlEncode(ErrorMsg) %></p>
    <pre id="json"><%= Server.HtmlEncode(ReservationJson) %></pre>
</body>
</html>
