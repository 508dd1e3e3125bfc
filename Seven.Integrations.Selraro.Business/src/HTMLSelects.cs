/*
 * Builds select-control HTML, and two DataTables for grids, from lookup tables that Logica
 * returns. Each method copies the source columns it needs into a new DataTable whose columns
 * default to string type. Some methods join a code and a description into one text column or put a
 * row with id "0" ahead of the data. The HTML methods then pass the table to HTMLSelect.Generar or
 * GenerarOptions with a fixed control name, the caller's sellink and Elegir, and a width. The
 * methods share no state, and each call reads its source data again.
 */
using System;
using Maestro;
using System.Data;
using Seven.Integrations.Selraro.Objects;

namespace Seven.Integrations.Selraro.Business
{
    public class HTMLSelects
    {
        /// <summary>
        /// Copies id_mone, cod_mone and desc_mone row by row and renders them as the select named
        /// cbMoneda with a fixed width of 180.
        /// </summary>
        public static string EXT_SevenManMoneda(string sellink, int Elegir)
        {
            DataTable SevenManMoneda = Logica.GetComboSevenManMonedas();

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_mone"));
            com.Columns.Add(new DataColumn("cod_mone"));
            com.Columns.Add(new DataColumn("desc_mone"));

            DataRow row = com.NewRow();
            foreach (DataRow r in SevenManMoneda.Rows)
            {
                row = com.NewRow();
                row["id_mone"] = r["id_mone"];
                row["cod_mone"] = r["cod_mone"];
                row["desc_mone"] = r["desc_mone"];

                com.Rows.Add(row);
            }
            return HTMLSelect.Generar(com, 0, false, "cbMoneda", sellink, Elegir, 180);
        }

        /// <summary>
        /// Same as EXT_SevenManMoneda except for the control name cbMoneda2, so two currency
        /// selects can sit on one page with different names.
        /// </summary>
        public static string EXT_SevenManMoneda2(string sellink, int Elegir)
        {
            DataTable SevenManMoneda = Logica.GetComboSevenManMonedas();

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_mone"));
            com.Columns.Add(new DataColumn("cod_mone"));
            com.Columns.Add(new DataColumn("desc_mone"));

            DataRow row = com.NewRow();
            foreach (DataRow r in SevenManMoneda.Rows)
            {
                row = com.NewRow();
                row["id_mone"] = r["id_mone"];
                row["cod_mone"] = r["cod_mone"];
                row["desc_mone"] = r["desc_mone"];

                com.Rows.Add(row);
            }
            return HTMLSelect.Generar(com, 0, false, "cbMoneda2", sellink, Elegir, 180);
        }

        /// <summary>
        /// Puts code and description together into the codigo column, for example "es" and
        /// "Español" give "es - Español". The source id_idio becomes the first column, and the
        /// width comes from Ancho.
        /// </summary>
        public static string EXT_SevenManIdiomas(string sellink, int Elegir, int Ancho)
        {
            DataTable SevenManIdiomas = Logica.GetSevenManIdiomas();

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_idio"));
            com.Columns.Add(new DataColumn("codigo"));

            DataRow row = com.NewRow();
            foreach (DataRow r in SevenManIdiomas.Rows)
            {
                row = com.NewRow();
                row["id_idio"] = r["id_idio"];
                row["codigo"] = r["codigo"] + " - " + r["descripcion"];
                com.Rows.Add(row);
            }
            return HTMLSelect.Generar(com, 0, false, "cbIdioma", sellink, Elegir, Ancho);
        }

        /// <summary>
        /// Takes no caller parameters. It passes a fixed script as sellink that calls
        /// mostrarAjaxDatos with the value currently chosen in cbJuegos, and passes 0 as Elegir.
        /// </summary>
        public static string JuegosDatos()
        {
            DataTable JuegosDatos = Logica.GetComboJuegosDatos();

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_juego"));
            com.Columns.Add(new DataColumn("descripcion"));

            DataRow row;

            foreach (DataRow r in JuegosDatos.Rows)
            {
                row = com.NewRow();
                row["id_juego"] = r["id_juego"];
                row["descripcion"] = r["descripcion"];

                com.Rows.Add(row);
            }
            return HTMLSelect.Generar(com, 0, false, "cbJuegos", "mostrarAjaxDatos($('#cbJuegos').val());", 0, 180);
        }

        /// <summary>
        /// Renders through HTMLSelect.GenerarOptions instead of Generar, for the rows of one
        /// IdJuego, under the name cbDatos with an empty sellink.
        /// </summary>
        public static string Datos(int IdJuego)
        {
            DataTable Datos = Logica.GetComboDatos(IdJuego);

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_datos"));
            com.Columns.Add(new DataColumn("descripcion"));

            DataRow row;

            foreach (DataRow r in Datos.Rows)
            {
                row = com.NewRow();
                row["id_datos"] = r["id_datos"];
                row["descripcion"] = r["descripcion"];

                com.Rows.Add(row);
            }
            return HTMLSelect.GenerarOptions(com, 0, false, "cbDatos", "", 0, 180);
        }

        /// <summary>
        /// TrimEnd removes trailing spaces from contrato before the join, so "C01   " with
        /// desc_cont "Base" becomes "C01 - Base". No blank row is added, so the list holds only the
        /// contracts returned.
        /// </summary>
        public static string ContratosCombo(string sellink, int Elegir, int Ancho, Identidad iden)
        {
            DataTable Contratos = Logica.GetContratosCombo(iden);

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_cont"));
            com.Columns.Add(new DataColumn("contrato"));

            DataRow row;
            
            foreach (DataRow r in Contratos.Rows)
            {
                row = com.NewRow();
                row["id_cont"] = r["id_cont"];
                row["contrato"] = r["contrato"].ToString().TrimEnd() + " - " + r["desc_cont"];
                com.Rows.Add(row);
            }
            return HTMLSelect.Generar(com, 0, false, "cbContrato", sellink, Elegir, Ancho);
        }

        /// <summary>
        /// Reads from GetContratosComboAll and puts a row with id "0" and empty text first. It uses
        /// the same control name cbContrato as the other contract selects.
        /// </summary>
        public static string ContratosComboAll(string sellink, int Elegir, int Ancho, Identidad iden)
        {
            DataTable Contratos = Logica.GetContratosComboAll(iden);

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_cont"));
            com.Columns.Add(new DataColumn("contrato"));

            DataRow row = com.NewRow();
            row["id_cont"] = "0";
            row["contrato"] = "";
            com.Rows.Add(row);

            foreach (DataRow r in Contratos.Rows)
            {
                row = com.NewRow();
                row["id_cont"] = r["id_cont"];
                row["contrato"] = r["contrato"].ToString().TrimEnd() + " - " + r["desc_cont"];
                com.Rows.Add(row);
            }
            return HTMLSelect.Generar(com, 0, false, "cbContrato", sellink, Elegir, Ancho);
        }

        /// <summary>
        /// Same data source as ContratosCombo, but with the blank id "0" row first, so the select
        /// offers an empty choice ahead of the contracts.
        /// </summary>
        public static string ContratosComboNinguno(string sellink, int Elegir, int Ancho, Identidad iden)
        {
            DataTable Contratos = Logica.GetContratosCombo(iden);

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_cont"));
            com.Columns.Add(new DataColumn("contrato"));

            DataRow row = com.NewRow();
            row["id_cont"] = "0";
            row["contrato"] = "";
            com.Rows.Add(row);

            foreach (DataRow r in Contratos.Rows)
            {
                row = com.NewRow();
                row["id_cont"] = r["id_cont"];
                row["contrato"] = r["contrato"].ToString().TrimEnd() + " - " + r["desc_cont"];
                com.Rows.Add(row);
            }
            return HTMLSelect.Generar(com, 0, false, "cbContrato", sellink, Elegir, Ancho);
        }

        /// <summary>
        /// Returns the table itself instead of HTML. Its first row has id "0" with the text
        /// "Ninguno", followed by the contracts formatted as in ContratosCombo.
        /// </summary>
        public static DataTable ContratosComboJQGrid(string sellink, int Elegir, Identidad iden)
        {
            DataTable Contratos = Logica.GetContratosCombo(iden);

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_cont"));
            com.Columns.Add(new DataColumn("contrato"));

            DataRow row = com.NewRow();
            row["id_cont"] = "0";
            row["contrato"] = "Ninguno";
            com.Rows.Add(row);

            foreach (DataRow r in Contratos.Rows)
            {
                row = com.NewRow();
                row["id_cont"] = r["id_cont"];
                row["contrato"] = r["contrato"].ToString().TrimEnd() + " - " + r["desc_cont"];
                com.Rows.Add(row);
            }
            
            return com;
        }

        /// <summary>
        /// Keeps cod_ralo and desc_ralo as separate columns, unlike the All variant, which joins
        /// them into one.
        /// </summary>
        public static string RegimenesAlojamientoCombo(string sellink, int Elegir, int Ancho, Identidad iden)
        {
            DataTable RegimenesAlojamiento = Logica.GetRegimenesAlojamientoCombo(iden);

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_ralo"));
            com.Columns.Add(new DataColumn("cod_ralo"));
            com.Columns.Add(new DataColumn("desc_ralo"));

            DataRow row = com.NewRow();
            foreach (DataRow r in RegimenesAlojamiento.Rows)
            {
                row = com.NewRow();
                row["id_ralo"] = r["id_ralo"];
                row["cod_ralo"] = r["cod_ralo"];
                row["desc_ralo"] = r["desc_ralo"];
                com.Rows.Add(row);
            }
            return HTMLSelect.Generar(com, 0, false, "cbRegAloj", sellink, Elegir, Ancho);
        }

        /// <summary>
        /// Puts a blank id "0" row first and joins code and description into cod_ralo, for example
        /// "AD" and "Desayuno" give "AD - Desayuno". That leaves a two-column table.
        /// </summary>
        public static string RegimenesAlojamientoComboAll(string sellink, int Elegir, int Ancho, Identidad iden)
        {
            DataTable RegimenesAlojamiento = Logica.GetRegimenesAlojamientoComboAll(iden);

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_ralo"));
            com.Columns.Add(new DataColumn("cod_ralo"));

            DataRow row = com.NewRow();
            row["id_ralo"] = "0";
            row["cod_ralo"] = "";
            com.Rows.Add(row);

            foreach (DataRow r in RegimenesAlojamiento.Rows)
            {
                row = com.NewRow();
                row["id_ralo"] = r["id_ralo"];
                row["cod_ralo"] = r["cod_ralo"] + " - " + r["desc_ralo"];
                com.Rows.Add(row);
            }
            return HTMLSelect.Generar(com, 0, false, "cbRegAloj", sellink, Elegir, Ancho);
        }

        /// <summary>
        /// Returns the three-column table without a blank row and without joining code and
        /// description.
        /// </summary>
        public static DataTable RegimenesAlojamientoComboJQGrid(string sellink, int Elegir, Identidad iden)
        {
            DataTable RegimenesAlojamiento = Logica.GetRegimenesAlojamientoCombo(iden);

            DataTable com = new DataTable();
            com.Columns.Add(new DataColumn("id_ralo"));
            com.Columns.Add(new DataColumn("cod_ralo"));
            com.Columns.Add(new DataColumn("desc_ralo"));

            DataRow row = com.NewRow();

            foreach (DataRow r in RegimenesAlojamiento.Rows)
            {
                row = com.NewRow();
                row["id_ralo"] = r["id_ralo"];
                row["cod_ralo"] = r["cod_ralo"];
                row["desc_ralo"] = r["desc_ralo"];
                com.Rows.Add(row);
            }
            
            return com;
        }
    }
}
