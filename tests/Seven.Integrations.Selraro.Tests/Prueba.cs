using System;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using Npgsql;
using Seven.Integrations.Selraro.Business;
using Seven.Integrations.Selraro.Objects;
using Xunit;

// The tests share the sample database and the general configuration: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Seven.Integrations.Selraro.Tests
{
    /// <summary>
    /// What the tests share: SQL on the sample database, the sample user's identity as the pages
    /// build it, a user without permissions, and an HTTP client for the started application.
    /// </summary>
    public static class Prueba
    {
        public static readonly string Url = Environment.GetEnvironmentVariable("SELRARO_URL") ?? "http://127.0.0.1:8080/";

        public static object Sql(string consulta, params object[] valores)
        {
            using (NpgsqlConnection con = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["SevenManagement"].ConnectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand(consulta, con))
            {
                for (int i = 0; i < valores.Length; i++)
                {
                    cmd.Parameters.AddWithValue("p" + i, valores[i]);
                }
                con.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// The sample user (1) on data set 1, its cache filled as VerificarSesion fills it.
        /// </summary>
        public static Identidad Usuario()
        {
            Assert.True(Seguridad.AutorizarPermisoUsuario(1, 1, 1));
            return new Identidad(1, "selraro", 1, "127.0.0.1");
        }

        /// <summary>
        /// A user "prueba" (password "prueba") who may use data set 1 and holds no permission.
        /// </summary>
        public static int UsuarioSinPermisos()
        {
            Sql("INSERT INTO usuarios (usuario, pass, nombre) VALUES ('prueba', encode(sha256(convert_to('prueba', 'UTF8')), 'hex'), 'Prueba') "
                + "ON CONFLICT (usuario) DO UPDATE SET pass = EXCLUDED.pass");
            int id = (int)Sql("SELECT id_usuario FROM usuarios WHERE usuario = 'prueba'");
            Sql("INSERT INTO usuarios_datos VALUES (@p0, 1) ON CONFLICT DO NOTHING", id);
            return id;
        }

        public static HttpResponseMessage Get(string pagina, string cookies = "")
        {
            return Enviar(new HttpRequestMessage(HttpMethod.Get, Url + pagina), cookies);
        }

        public static HttpResponseMessage Post(string pagina, HttpContent contenido, string cookies = "")
        {
            return Enviar(new HttpRequestMessage(HttpMethod.Post, Url + pagina) { Content = contenido }, cookies);
        }

        /// <summary>
        /// Signs in through Login.aspx and returns the session cookies as a Cookie header.
        /// </summary>
        public static string Ingresar(string usuario, string pass)
        {
            HttpResponseMessage r = Post("Login.aspx", new FormUrlEncodedContent(new[] {
                new System.Collections.Generic.KeyValuePair<string, string>("txtUsuario", usuario),
                new System.Collections.Generic.KeyValuePair<string, string>("txtPassword", pass),
                new System.Collections.Generic.KeyValuePair<string, string>("cbJuegos", "1"),
                new System.Collections.Generic.KeyValuePair<string, string>("cbDatos", "1") }));
            return Cookies(r);
        }

        public static string Cookies(HttpResponseMessage r)
        {
            return r.Headers.Contains("Set-Cookie") ? string.Join("; ", r.Headers.GetValues("Set-Cookie").Select(c => c.Split(';')[0])) : "";
        }

        /// <summary>
        /// The answer's text, HTML entities decoded.
        /// </summary>
        public static string Texto(HttpResponseMessage r)
        {
            return System.Net.WebUtility.HtmlDecode(System.Text.Encoding.UTF8.GetString(r.Content.ReadAsByteArrayAsync().Result));
        }

        private static HttpResponseMessage Enviar(HttpRequestMessage peticion, string cookies)
        {
            using (HttpClient cliente = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false }))
            {
                if (cookies != "")
                {
                    peticion.Headers.Add("Cookie", cookies);
                }
                return cliente.SendAsync(peticion).Result;
            }
        }
    }
}
