/*
 * Exercises frmConsulta in two modes: lnkConsulta searches operations and lnkTotales shows daily
 * totals, and each mode hides the other's group box. The tests check that a fresh payment is found
 * by its pedido and that totals grow by exactly its amount. They also check how filters and
 * malformed input change the answer.
 */
using System;
using System.Windows.Forms;
using ClienteTpvpcLatente;
using Xunit;
using static ClienteTpvpcLatente.Tests.Ui;

namespace ClienteTpvpcLatente.Tests
{
    public class FrmConsultaTests
    {
        static string Consulta(frmCliente cliente, string pedido, string fechaIni = "", string tipo = "3", string resultado = "3")
        {
            // The defaults of tipo 3 and resultado 3 with an empty start date still find the test
            // payment, as ConsultaDeOperaciones shows.
            return Pantalla<frmConsulta>(cliente, "lnkConsulta", f =>
            {
                Assert.False(Campo<GroupBox>(f, "grpTotales").Visible);
                Escribe(f, "txtPedido", pedido);
                Escribe(f, "txtFechaIni", fechaIni);
                Escribe(f, "txtTipo", tipo);
                Escribe(f, "txtResultadoOper", resultado);
                Pulsa(f, "cmdAceptar");
            });
        }

        static string Totales(frmCliente cliente, string fecha)
        {
            return Pantalla<frmConsulta>(cliente, "lnkTotales", f =>
            {
                Assert.False(Campo<GroupBox>(f, "grpConsulta").Visible);
                Escribe(f, "txtFecha", fecha);
                Escribe(f, "txtDesgloseVM", "1");
                Pulsa(f, "cmdAceptar");
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ConsultaDeOperaciones(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string pago = FrmPagoPinPadTests.Pago(cliente, "PAGO", "3.00");
                string r = Consulta(cliente, Valor(pago, "pedido"));
                Assert.Equal("1", Valor(r, "numOperaciones"));
                Assert.Equal(Valor(pago, "identificadorRTS"), Valor(r, "identificadorRTS"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ConsultaDeTotales(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                // Totals are read before and after the payment, so earlier operations on the same
                // day cancel out of the difference. The date is written as yyyyMMdd.
                string hoy = DateTime.Today.ToString("yyyyMMdd");
                string antes = Totales(cliente, hoy);
                FrmPagoPinPadTests.Pago(cliente, "PAGO", "3.00");
                string despues = Totales(cliente, hoy);
                Assert.Equal(3.00m, Neto(despues, "totales") - Neto(antes, "totales"));
                // The pin pad payment lands in the totalesVisa block, so totalesMastercard must
                // stay unchanged.
                Assert.Equal(3.00m, Neto(despues, "totalesVisa") - Neto(antes, "totalesVisa"));
                Assert.Equal(0m, Neto(despues, "totalesMastercard") - Neto(antes, "totalesMastercard"));
            });
        }

        static decimal Neto(string xml, string bloque)
        {
            // Line breaks are stripped first because . in the pattern does not match newlines.
            // Only the first block with that name is read. InvariantCulture parses "3.00" the same
            // on any machine culture.
            string contenido = System.Text.RegularExpressions.Regex.Match(xml.Replace("\r\n", ""), "<" + bloque + ">(.*?)</" + bloque + ">").Groups[1].Value;
            return decimal.Parse(Valor(contenido, "neto"), System.Globalization.CultureInfo.InvariantCulture);
        }

        [Fact]
        public void FiltrosYErroresDeLasConsultas()
        {
            ConCliente(false, cliente =>
            {
                string pago = FrmPagoPinPadTests.Pago(cliente, "PAGO", "3.00");
                string pedido = Valor(pago, "pedido");
                // A start date of tomorrow, tipo 2 or resultado 2 each filter the payment out,
                // while tipo 1 with resultado 0 still finds it.
                Assert.Equal("0", Valor(Consulta(cliente, pedido, DateTime.Today.AddDays(1).ToString("yyyyMMdd")), "numOperaciones"));
                Assert.Equal("0", Valor(Consulta(cliente, pedido, "", "2"), "numOperaciones"));
                Assert.Equal("0", Valor(Consulta(cliente, pedido, "", "3", "2"), "numOperaciones"));
                Assert.Equal("1", Valor(Consulta(cliente, pedido, "", "1", "0"), "numOperaciones"));
                // A malformed start date, tipo 4 and an empty totals date are all refused with
                // code 2.
                Assert.EndsWith("Código:  2", Consulta(cliente, pedido, "2026-12-1"));
                Assert.EndsWith("Código:  2", Consulta(cliente, pedido, "", "4"));
                Assert.EndsWith("Código:  2", Totales(cliente, ""));
            });
        }
    }
}
