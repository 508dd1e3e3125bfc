/*
 * Drives the web pages over HTTP against a running instance. Prueba sends each request without
 * following redirects or keeping cookies, so every test reads the status, the Location header and
 * the Set-Cookie values itself and passes the session back by hand. A typical test signs in
 * through Prueba.Ingresar, requests a page with the returned Cookie header and checks the decoded
 * HTML. Tests that change shared data, such as the configuration table or the general settings,
 * put it back before they end. That matters because the assembly runs tests one at a time against
 * the same database.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Seven.Integrations.Selraro.Business;
using Seven.Integrations.Selraro.Objects;
using Xunit;

namespace Seven.Integrations.Selraro.Tests
{
    /// <summary>
    /// The screens, over HTTP, as the README starts the application.
    /// </summary>
    public class PantallasTests
    {
        [Fact]
        public void Login_da_las_tres_cookies_y_una_contrasena_erronea_no()
        {
            // Valid credentials on data set 1 get a redirect rather than a page, and the redirect
            // is visible only because redirects are not followed.
            HttpResponseMessage r = Prueba.Post("Login.aspx", new FormUrlEncodedContent(new Dictionary<string, string> {
                { "txtUsuario", "selraro" }, { "txtPassword", "selraro" }, { "cbJuegos", "1" }, { "cbDatos", "1" } }));
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            Assert.Equal("/Inicio.aspx", r.Headers.Location.OriginalString);
            string cookies = Prueba.Cookies(r);
            Assert.Contains("SevenSelraroUsr=", cookies);
            Assert.Contains("SevenSelraroNom=", cookies);
            Assert.Contains("SevenSelraroDat=", cookies);

            // A wrong password gets 200 and the login page again, with the error text and without
            // the user cookie.
            r = Prueba.Post("Login.aspx", new FormUrlEncodedContent(new Dictionary<string, string> {
                { "txtUsuario", "selraro" }, { "txtPassword", "mala" }, { "cbDatos", "1" } }));
            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            Assert.DoesNotContain("SevenSelraroUsr", Prueba.Cookies(r));
            Assert.Contains("Usuario, contraseña o datos incorrectos", Prueba.Texto(r));

            // With j=1 the page answers with nothing but a single option element, which is
            // compared whole after HTML decoding.
            Assert.Equal("<option value=\"1\">Hotel de Muestra</option>", Prueba.Texto(Prueba.Get("Login.aspx?j=1")));
        }

        [Fact]
        public void Inicio_muestra_la_empresa_y_el_menu()
        {
            // m=3 makes Inicio show the not-authorized notice, and the $HAYOPCIONES$ marker must
            // have been replaced before the page is sent.
            string html = Prueba.Texto(Prueba.Get("Inicio.aspx?m=3", Prueba.Ingresar("selraro", "selraro")));
            Assert.Contains("Hotel Seven de Muestra", html);
            Assert.Contains("<a href=\"BitacoraReservas.aspx\">", html);
            Assert.Contains("Usuario no autorizado para ingresar al módulo elegido", html);
            Assert.DoesNotContain("$HAYOPCIONES$", html);
        }

        [Fact]
        public void Sin_sesion_o_sin_permiso_se_redirige()
        {
            // Without cookies a protected page redirects to Login with m=3, which Login renders as
            // the invalid-session text.
            Assert.Equal("/Login.aspx?m=3", Prueba.Get("Acerca.aspx").Headers.Location.OriginalString);
            Assert.Contains("Sesión no válida", Prueba.Texto(Prueba.Get("Login.aspx?m=3")));

            // The helper resets this user's password to prueba each time, so this sign-in works on
            // every run.
            Prueba.UsuarioSinPermisos();
            string cookies = Prueba.Ingresar("prueba", "prueba");
            Assert.Equal(HttpStatusCode.OK, Prueba.Get("Acerca.aspx", cookies).StatusCode);
            // Acerca needs only a session, but each of these pages sends this user back to Inicio
            // with m=3.
            foreach (string pagina in new[] { "ConfiguracionGeneral.aspx", "BitacoraReservas.aspx", "DebugZone.aspx" })
            {
                Assert.Equal("/Inicio.aspx?m=3", Prueba.Get(pagina, cookies).Headers.Location.OriginalString);
            }
        }

        [Fact]
        public void Sin_configuracion_se_va_a_Error()
        {
            // Renaming the table makes loading the configuration fail, and even a request without
            // cookies then redirects to Error with m=1.
            Prueba.Sql("ALTER TABLE configuracion RENAME TO configuracion_fuera");
            try
            {
                Assert.Equal("/Error.aspx?m=1", Prueba.Get("Acerca.aspx").Headers.Location.OriginalString);
                Assert.Contains("No se pudo cargar la configuración del sistema", Prueba.Texto(Prueba.Get("Error.aspx?m=1")));
            }
            finally
            {
                // Runs even when an assertion fails, so later tests find the table again.
                Prueba.Sql("ALTER TABLE configuracion_fuera RENAME TO configuracion");
            }
        }

        [Fact]
        public void ConfiguracionGeneral_guardada_se_muestra()
        {
            string cookies = Prueba.Ingresar("selraro", "selraro");
            HttpResponseMessage r = Prueba.Post("ConfiguracionGeneral.aspx", new FormUrlEncodedContent(new Dictionary<string, string> {
                { "cbContrato", "2" }, { "cbRegAloj", "3" }, { "rbCaptcha", "0" } }), cookies);
            // A good save redirects back with m=3, and the next GET shows the saved values set
            // through jQuery and the checked radio.
            Assert.Equal("/ConfiguracionGeneral.aspx?m=3", r.Headers.Location.OriginalString);

            string html = Prueba.Texto(Prueba.Get("ConfiguracionGeneral.aspx?m=3", cookies));
            Assert.Contains("Configuración guardada", html);
            Assert.Contains("$('#cbContrato').val('2');", html);
            Assert.Contains("$('#cbRegAloj').val('3');", html);
            Assert.Contains("value=\"0\" checked", html);

            // cbRegAloj set to x fails number parsing, so the save redirects with m=7 and the page
            // shows the parse exception's message.
            r = Prueba.Post("ConfiguracionGeneral.aspx", new FormUrlEncodedContent(new Dictionary<string, string> {
                { "cbContrato", "1" }, { "cbRegAloj", "x" }, { "rbCaptcha", "1" } }), cookies);
            Assert.Equal("/ConfiguracionGeneral.aspx?m=7", r.Headers.Location.OriginalString);
            Assert.Contains("Input string was not in a correct format", Prueba.Texto(Prueba.Get("ConfiguracionGeneral.aspx?m=7", cookies)));
            // Puts the settings back to 1, 1 and 1 for later tests.
            Prueba.Post("ConfiguracionGeneral.aspx", new FormUrlEncodedContent(new Dictionary<string, string> {
                { "cbContrato", "1" }, { "cbRegAloj", "1" }, { "rbCaptcha", "1" } }), cookies);
        }

        [Fact]
        public void BitacoraReservas_abre_el_informe_del_rango()
        {
            string cookies = Prueba.Ingresar("selraro", "selraro");
            string html = Prueba.Texto(Prueba.Get("BitacoraReservas.aspx", cookies));
            Assert.Contains("'Informe.aspx?r=1&s='", html);
            // The date field defaults to today, written as yyyy-MM-dd.
            Assert.Contains("value=\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\"", html);
        }

        [Fact]
        public void Informe_lista_la_bitacora_del_rango()
        {
            // Guid suffixes keep the texts unique, so entries left by earlier runs can't match.
            string dentro = "dentro " + Guid.NewGuid();
            string fuera = "fuera " + Guid.NewGuid();
            // The first entry falls at 18:00 on the queried day and the second two days later.
            // With s and f both 2003-05-10, only the first must appear, so the end date has to
            // cover the whole day.
            Logica.PutBitacoraReservas(new BitacoraReserva(0, 0, 0, 0, 0, 2, new DateTime(2003, 5, 10, 18, 0, 0), dentro, false, "127.0.0.1"));
            Logica.PutBitacoraReservas(new BitacoraReserva(0, 0, 0, 0, 0, 2, new DateTime(2003, 5, 12, 9, 0, 0), fuera, false, "127.0.0.1"));

            string html = Prueba.Texto(Prueba.Get("Informe.aspx?r=1&s=2003-05-10&f=2003-05-10", Prueba.Ingresar("selraro", "selraro")));
            Assert.Contains("Bitácora de Reservas", html);
            Assert.Contains("<td>" + dentro + "</td>", html);
            Assert.DoesNotContain(fuera, html);
        }

        [Fact]
        public void DebugZone_muestra_el_ejemplo_o_el_JSON_guardado()
        {
            string cookies = Prueba.Ingresar("selraro", "selraro");
            // Without j the page shows the example containing CT23AG; with j it shows the stored
            // JSON of that id instead.
            Assert.Contains("CT23AG", Prueba.Texto(Prueba.Get("DebugZone.aspx", cookies)));

            int id = Logica.PutSelraroJSON(new SelraroJSON(0, DateTime.Now, "127.0.0.1", "{\"guardado\":1}", false));
            string html = Prueba.Texto(Prueba.Get("DebugZone.aspx?j=" + id, cookies));
            Assert.Contains("{\"guardado\":1}", html);
            Assert.DoesNotContain("CT23AG", html);
        }

        [Fact]
        public void Gl_guarda_la_cookie_de_idioma()
        {
            string cookies = Prueba.Ingresar("selraro", "selraro");
            // gl=2 sets the language cookie to en-US and redirects to the same page without gl.
            HttpResponseMessage r = Prueba.Get("Inicio.aspx?gl=2", cookies);
            Assert.Contains("SevenSelraroLan=en-US", Prueba.Cookies(r));
            Assert.EndsWith("/Inicio.aspx", r.Headers.Location.OriginalString);
            // The client keeps no cookies, so the language cookie is appended to the header by
            // hand.
            Assert.Contains("Reservation Log", Prueba.Texto(Prueba.Get("Inicio.aspx", cookies + "; SevenSelraroLan=en-US")));

            // gl=1 gives es-NI.
            r = Prueba.Get("BitacoraReservas.aspx?gl=1", cookies);
            Assert.Contains("SevenSelraroLan=es-NI", Prueba.Cookies(r));

            // Only gl is dropped from the redirect; r=1 stays.
            r = Prueba.Get("Informe.aspx?gl=2&r=1", cookies);
            Assert.EndsWith("/Informe.aspx?r=1", r.Headers.Location.OriginalString);
        }
    }
}
