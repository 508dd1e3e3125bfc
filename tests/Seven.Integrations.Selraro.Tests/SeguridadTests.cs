/*
 * Calls the security layer directly rather than over HTTP. The tests cover password sign-in,
 * permission and data-set checks, encrypted session cookies and the per-user cache, password
 * change, the terminal check and loading the general configuration. Data comes from the sample
 * database and from Prueba's user without permissions. Tests that change the configuration table
 * restore it in a finally block.
 */
using Seven.Integrations.Selraro.Business;
using Seven.Integrations.Selraro.Globals;
using Seven.Integrations.Selraro.Objects;
using Xunit;

namespace Seven.Integrations.Selraro.Tests
{
    public class SeguridadTests
    {
        [Fact]
        public void AutenticarUsuario_da_el_usuario_solo_con_su_contrasena()
        {
            int id = Seguridad.AutenticarUsuario("selraro", "selraro");
            Assert.Equal(1, id);
            Assert.True(Seguridad.AutorizarAccesoDatos(id, 1));
            // Both a wrong password and an unknown user give -1.
            Assert.Equal(-1, Seguridad.AutenticarUsuario("selraro", "otra"));
            Assert.Equal(-1, Seguridad.AutenticarUsuario("nadie", "selraro"));
        }

        [Fact]
        public void AutorizarPermisoUsuario_pide_el_permiso_y_los_datos()
        {
            int prueba = Prueba.UsuarioSinPermisos();
            // The sample user holds this permission on data set 1; the prueba user gets permission
            // 1 but not this one.
            Assert.True(Seguridad.AutorizarPermisoUsuario(1, 1005001, 1));
            Assert.True(Seguridad.AutorizarPermisoUsuario(prueba, 1, 1));
            Assert.False(Seguridad.AutorizarPermisoUsuario(prueba, 1005001, 1));
            // A held permission is still refused on data set 999, and access to that data set
            // alone is refused too.
            Assert.False(Seguridad.AutorizarPermisoUsuario(1, 1005001, 999));
            Assert.False(Seguridad.AutorizarAccesoDatos(1, 999));
        }

        [Fact]
        public void VerificarSesion_lee_las_cookies_cifradas_y_llena_la_cache()
        {
            // After the configuration is cleared, GetNombreDB gives no database name until
            // VerificarSesion fills the cache again.
            Seguridad.BorrarConfiguracion();
            Assert.Equal("", Logica.GetNombreDB(new Identidad(1, "selraro", 1, "")));

            // Every cookie value goes through Enigma.Encriptar. A valid set fills user 1's cache
            // with the name, the IP from the last cookie and the database name.
            Assert.True(Seguridad.VerificarSesion(Enigma.Encriptar("1"), Enigma.Encriptar("selraro"), 1002001, Enigma.Encriptar("1"), Enigma.Encriptar("127.0.0.3")));
            Cache cache = MainCache.GetCache(1);
            Assert.Equal("selraro", cache.Nombre);
            Assert.Equal("127.0.0.3", cache.UsrIP);
            Assert.Equal("seven", cache.SEVEN_IPM_DB);
            Assert.Equal(1, Seguridad.ObtenerCookieIdUsuario(Enigma.Encriptar("1")));

            Assert.False(Seguridad.VerificarSesion("", "", 1, "", ""));
            // Empty cookies fail, and so does an id cookie with one character appended.
            Assert.False(Seguridad.VerificarSesion(Enigma.Encriptar("1") + "x", Enigma.Encriptar("selraro"), 1, Enigma.Encriptar("1"), Enigma.Encriptar("")));

            // Concurrent requests of users not yet cached keep one entry per user.
            System.Threading.Tasks.Parallel.For(0, 4000, i => MainCache.GetCache(-1 - i % 2000));
            lock (MainCache.Caches) Assert.Equal(2000, MainCache.Caches.FindAll(c => c.IdUsuario < 0).Count);
        }

        [Fact]
        public void CambiarPassword_cambia_la_contrasena_del_usuario()
        {
            Prueba.UsuarioSinPermisos();
            // The sample user makes the change and gets 1; afterwards only the new password works.
            Assert.Equal(1, Seguridad.CambiarPassword("prueba", "nueva", Prueba.Usuario()));
            Assert.True(Seguridad.AutenticarUsuario("prueba", "nueva") > 0);
            Assert.Equal(-1, Seguridad.AutenticarUsuario("prueba", "prueba"));
        }

        [Fact]
        public void AutorizarTerminal_solo_con_la_IP_registrada()
        {
            // ON CONFLICT keeps the insert from failing on reruns.
            Prueba.Sql("INSERT INTO terminales VALUES ('RECEPCION', '127.0.0.5') ON CONFLICT DO NOTHING");
            Assert.True(Seguridad.AutorizarTerminal("RECEPCION", "127.0.0.5"));
            Assert.False(Seguridad.AutorizarTerminal("RECEPCION", "127.0.0.6"));
        }

        [Fact]
        public void CargarConfiguracionManagement_carga_el_captcha_o_da_menos_uno()
        {
            // The loader returns 1 and copies the captcha column into Memoria.CAPTCHA, which is
            // checked with both values.
            Prueba.Sql("UPDATE configuracion SET captcha = false");
            Assert.Equal(1, Seguridad.CargarConfiguracionManagement());
            Assert.False(Memoria.CAPTCHA);
            Prueba.Sql("UPDATE configuracion SET captcha = true");
            Assert.Equal(1, Seguridad.CargarConfiguracionManagement());
            Assert.True(Memoria.CAPTCHA);

            Prueba.Sql("ALTER TABLE configuracion RENAME TO configuracion_fuera");
            try
            {
                // With the table renamed, the loader returns -1 and Memoria.Error names the table.
                Assert.Equal(-1, Seguridad.CargarConfiguracionManagement());
                Assert.Contains("configuracion", Memoria.Error);
            }
            finally
            {
                Prueba.Sql("ALTER TABLE configuracion_fuera RENAME TO configuracion");
            }
        }
    }
}
