<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Acerca.aspx.cs" Inherits="Seven.Integrations.Selraro.Acerca" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= ResourceStrings.TIT("Acerca") %></title></head>
<body>
    <p><a href="Inicio.aspx"><%= ResourceStrings.TIT("Inicio") %></a></p>
    <h1><%= ResourceStrings.TIT("Acerca") %></h1>
    <p class="error"><%= Server.HtmlEncode(MensajeError) %></p>
    <p>Seven Integrations Selraro: recibe las reservas de Selraro y las envía a Seven.</p>
</body>
</html>
