<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="Seven.Integrations.Selraro.Login" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= ResourceStrings.TIT("Login") %></title>
    <script src="js/jquery.min.js"></script>
    <script>
        function mostrarAjaxDatos(juego) {
            $.get('Login.aspx', { j: juego }, function (opciones) { $('#cbDatos').html(opciones); });
        }
        $(function () { mostrarAjaxDatos($('#cbJuegos').val()); });
    </script>
</head>
<body>
    <h1><%= ResourceStrings.TIT("Login") %></h1>
    <p class="error"><%= Server.HtmlEncode(MensajeError) %></p>
    <form method="post" action="Login.aspx">
        <p><%= ResourceStrings.LBL("LblGENUser") %>: <input type="text" name="txtUsuario" /></p>
        <p><%= ResourceStrings.LBL("LblGENPassword") %>: <input type="password" name="txtPassword" /></p>
        <p><%= ResourceStrings.LBL("LblGENDatos") %>: <%= cbJuegos %> <select name="cbDatos" id="cbDatos" style="width: 180px;"></select></p>
        <p><input type="submit" value="<%= ResourceStrings.LBL("LblGENLogin") %>" /></p>
    </form>
</body>
</html>
