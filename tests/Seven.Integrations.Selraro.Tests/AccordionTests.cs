/*
 * Checks the HTML of Accordion.Generar on hand-built menu tables, and checks Logica's per-user
 * menu storage and reading against the test database. Mode 0 is the menu itself, with a section
 * per top-level option. Mode 1 adds, for each item, a checkbox marked when the user has it, an
 * order select and a hidden id.
 */
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Seven.Integrations.Selraro.Business;
using Seven.Integrations.Selraro.Objects;
using Xunit;

namespace Seven.Integrations.Selraro.Tests
{
    public class AccordionTests
    {
        /// <summary>
        /// Builds a menu table with the six columns in this order. The columns get no type, so
        /// every value is kept as a string, and with no rows the result is an empty table with the
        /// columns.
        /// </summary>
        private static DataTable Menu(params object[][] filas)
        {
            DataTable t = new DataTable();
            foreach (string c in new[] { "IdOpcion", "Padre", "Icono", "Descripcion", "Direccion", "Orden" })
            {
                t.Columns.Add(c);
            }
            foreach (object[] f in filas)
            {
                t.Rows.Add(f);
            }
            return t;
        }

        [Fact]
        public void Generar_abre_una_seccion_por_padre_y_solo_la_primera_es_Primer()
        {
            // Rows with Padre 0 open a section, and each item follows its parent: Item uno comes
            // before the Dos header and Item dos after it.
            string html = Accordion.Generar(0, Menu(
                new object[] { 10, 0, "a.png", "Uno", "#", 1 },
                new object[] { 11, 10, "b.png", "Item uno", "Uno.aspx", 1 },
                new object[] { 20, 0, "c.png", "Dos", "#", 2 },
                new object[] { 21, 20, "d.png", "Item dos", "Dos.aspx", 1 }), new DataTable());

            Assert.Equal(2, Regex.Matches(html, "<h3>").Count);
            Assert.Single(Regex.Matches(html, "SevenMenuAccordionPrimer"));
            Assert.Single(Regex.Matches(html, "<br /><br /></div>"));
            Assert.True(html.IndexOf("Item uno") < html.IndexOf("Dos<") && html.IndexOf("Dos<") < html.IndexOf("Item dos"));
            Assert.DoesNotContain("checkbox", html);
            // An empty menu gives only the closing div.
            Assert.Equal("</div>", Accordion.Generar(0, Menu(), new DataTable()));
        }

        [Fact]
        public void Modo_1_marca_las_opciones_del_usuario_con_su_orden()
        {
            // Both items of option 10 get a checkbox, but only 12, which the user table holds, is
            // checked. Its select shows the user's order 7 instead of the menu's 2. Items are
            // numbered from 0, so 11 is cbAcco0 and 12 is cbAcco1.
            string html = Accordion.Generar(1, Menu(
                new object[] { 10, 0, "a.png", "Uno", "#", 1 },
                new object[] { 11, 10, "b.png", "Item uno", "Uno.aspx", 1 },
                new object[] { 12, 10, "b.png", "Item dos", "Dos.aspx", 2 }),
                Menu(new object[] { 12, 10, "b.png", "Item dos", "Dos.aspx", 7 }));

            Assert.Contains("id=\"cbAcco0\"  />", html);
            Assert.Contains("id=\"cbAcco1\" checked />", html);
            Assert.Contains("<option value=\"7\" selected>7</option>", html);
            Assert.Contains("name=\"hidAcco1\" value=\"12\"", html);
        }

        [Fact]
        public void PutAccordionUser_agrega_reordena_y_quita_opciones_del_usuario()
        {
            Identidad iden = Prueba.Usuario();
            int prueba = Prueba.UsuarioSinPermisos();
            // Removing both options first makes the test start from the same state, whatever an
            // earlier run left.
            Logica.PutAccordionUser(prueba, 1002, 0, 0, iden);
            Logica.PutAccordionUser(prueba, 3001, 0, 0, iden);

            Assert.Equal(1, Logica.PutAccordionUser(prueba, 1002, 5, 1, iden));
            Assert.Equal(1, Logica.PutAccordionUser(prueba, 3001, 1, 1, iden));
            string menu = Logica.GetAccordion(0, prueba, "es-NI", iden);
            Assert.Equal(2, Regex.Matches(menu, "<h3>").Count);
            Assert.Contains("DebugZone.aspx", menu);
            Assert.DoesNotContain("BitacoraReservas.aspx", menu);

            Assert.Equal(1, Logica.PutAccordionUser(prueba, 1002, 9, 1, iden));
            Assert.Contains("<option value=\"9\" selected>9</option>", Logica.GetAccordion(1, prueba, "es-NI", iden));

            // Flag 0 removes the option: the menu loses DebugZone.aspx and drops to one section.
            // The en-US menu gives the English caption About.
            Assert.Equal(1, Logica.PutAccordionUser(prueba, 1002, 0, 0, iden));
            menu = Logica.GetAccordion(0, prueba, "en-US", iden);
            Assert.DoesNotContain("DebugZone.aspx", menu);
            Assert.Contains("About", menu);
            Assert.Single(Regex.Matches(menu, "<h3>"));
        }

        [Fact]
        public void GetAccordion_modo_1_lista_todas_las_opciones()
        {
            // User 1 holds every option, so all four checkboxes are checked. fr-FR still yields
            // the Spanish caption Acerca de.
            string html = Logica.GetAccordion(1, 1, "fr-FR", Prueba.Usuario());
            Assert.Equal(3, Regex.Matches(html, "<h3>").Count);
            Assert.Equal(4, Regex.Matches(html, "type=\"checkbox\"").Count);
            Assert.Equal(4, Regex.Matches(html, "checkbox\" name=\"cbAcco\\d\" id=\"cbAcco\\d\" checked").Count);
            Assert.Contains("Acerca de", html);
        }
    }
}
