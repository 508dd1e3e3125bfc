<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ConfiguracionGeneral.aspx.cs" Inherits="Seven.Integrations.Selraro.ConfiguracionGeneral" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= ResourceStrings.TIT("ConfiguracionGeneral") %></title>
    <script src="js/jquery.min.js"></script>
    <script>
        $(function () {
            $('#cbContrato').val('<%= elemento.id_cont %>');
            $('#cbRegAloj').val('<%= elemento.id_ralo %>');
        });
    </script>
</head>
<body>
    <p><a href="Inicio.aspx"><%= ResourceStrings.TIT("Inicio") %></a></p>
    <h1><%= ResourceStrings.TIT("ConfiguracionGeneral") %></h1>
    <% if (CorrectoIns) { %><p class="ok">Configuración guardada</p><% } %>
    <p class="error"><%= Server.HtmlEncode(ErrorMsg) %></p>
    <form method="post" action="ConfiguracionGeneral.aspx">
        <p>Contrato: <%= cbContrato %></p>
        <p>Régimen de alojamiento: <%= cbRegAloj %></p>
        <p><%= ResourceStrings.LBL("LblGENUseCAPTCHA") %>:
            <label><input type="radio" name="rbCaptcha" value="1" <%= vCaptcha ? "checked" : "" %> /> <%= ResourceStrings.LBL("LblGENYes") %></label>
            <label><input type="radio" name="rbCaptcha" value="0" <%= vCaptcha ? "" : "checked" %> /> <%= ResourceStrings.LBL("LblGENNo") %></label></p>
        <p><input type="submit" value="<%= ResourceStrings.LBL("LblGENSave") %>" /></p>
    </form>
</body>
</html>
