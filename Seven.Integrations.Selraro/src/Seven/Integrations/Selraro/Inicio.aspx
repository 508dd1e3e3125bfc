<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Inicio.aspx.cs" Inherits="Seven.Integrations.Selraro.Inicio" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= ResourceStrings.TIT("Inicio") %></title></head>
<body>
    <h1><%= Server.HtmlEncode(NombreEmpresa) %></h1>
    <p><a href="Inicio.aspx?gl=1">Español</a> | <a href="Inicio.aspx?gl=2">English</a> | <a href="Inicio.aspx?gl=3">Français</a></p>
    <p class="error"><%= Server.HtmlEncode(MensajeError) %></p>
    <div id="menu"><%= Menu %></div>
</body>
</html>
