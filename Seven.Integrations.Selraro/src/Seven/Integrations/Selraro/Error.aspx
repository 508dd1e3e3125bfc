<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Error.aspx.cs" Inherits="Seven.Integrations.Selraro.Error" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= ResourceStrings.TIT("Error") %></title></head>
<body>
    <h1><%= ResourceStrings.LBL("LblGENSystemError") %></h1>
    <p class="error"><%= Server.HtmlEncode(MensajeError) %></p>
    <p><a href="Login.aspx"><%= ResourceStrings.TIT("Login") %></a></p>
</body>
</html>
