/*
 * Drives the TaxFree operations through the main window. Each test runs on the shared UI thread
 * through ConCliente or Ejecuta, opens a screen from a link, fills its fields by name, presses
 * btnOperTF and reads tagged values out of the txtResult text with Valor. TaxFree answers the
 * amount input box before reaching the screen it opens, and MultiIVA fills a fixed two-row basket.
 * Each theory runs once with chkModActiveX off and once with it on.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ClienteTpvpcLatente;
using Xunit;
using static ClienteTpvpcLatente.Tests.Ui;

namespace ClienteTpvpcLatente.Tests
{
    public class TaxFreeTests
    {
        /// <summary>"Operación TaxFree" with the amount typed in the input box; en runs on the screen it opens.</summary>
        static void TaxFree<T>(frmCliente cliente, string importe, Action<T> en) where T : Form
        {
            // The outer timer keeps polling for T while the inner Dialogo answers the input box,
            // because T only appears once the amount is accepted; Dialogo then closes T if en left
            // its DialogResult at None.
            Dialogo<T>(() => Dialogo<ClsInputBox>(() => Enlace(cliente, "lnkOperTaxFree"), caja =>
            {
                Escribe(caja, "txtValor", importe);
                Pulsa(caja, "cmdAceptar");
            }), f =>
            {
                // The handler name is built from the form's Name, so it only resolves when Name
                // matches the prefix of the form's Activated handler.
                Llama(f, f.Name + "_Activated");  // what the window manager does on showing it
                en(f);
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OperacionTaxFreeConProductos(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                // the amount typed on a machine whose culture reads the comma as a group separator
                CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                // Every test shares one UI thread, so the culture must be restored in finally or
                // it would carry over into later tests.
                try
                {
                    TaxFree<frmTaxFree>(cliente, "20,00", f =>
                    {
                        ComboBox productos = Campo<ComboBox>(f, "cmbProducto1");
                        Assert.Equal(4, productos.Items.Count);
                        // The combo holds four entries before the list is loaded, and loading must
                        // write the PRODUCTOS_TAXFREE request to the result box exactly once.
                        f.cargaListaProductos();
                        Assert.Single(Regex.Matches(Texto(f, "txtResult"), "PRODUCTOS_TAXFREE"));
                        productos.SelectedIndex = 1;
                        Assert.Equal("4", Texto(f, "lblTipoIVA1"));
                        Escribe(f, "txtImporte1", "10.40");
                        Escribe(f, "txtCantidad1", "2");
                        Campo<ComboBox>(f, "cmbProducto2").SelectedIndex = 0;
                        Escribe(f, "txtImporte2", "9.60");
                        Pulsa(f, "btnOperTF");
                        string r = Texto(f, "txtResult");
                        // The typed 20,00 must come through as 20.00, not as 2000, even though the
                        // culture reads the comma as a group separator.
                        Assert.Equal("20.00", Valor(r, "importeOperacion"));
                        Assert.Equal("2.07", Valor(r, "devolucionTotal"));
                    });
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = cultura;
                }
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OperacionTaxFreeInternoConCSB2100(bool activeX)
        {
            Ejecuta(() =>
            {
                // The variable is process-wide, so it is set before the main window is built and
                // cleared in finally.
                Environment.SetEnvironmentVariable("TPVPC_CSB", "2100");
                try
                {
                    frmCliente cliente = Cliente(activeX);
                    TaxFree<frmTaxFreeInterno>(cliente, "12.10", f =>
                    {
                        Escribe(f, "txtCantidad1", "1");
                        Escribe(f, "txtPais", "US");
                        Pulsa(f, "btnOperTF");
                        Assert.Equal("2.10", Valor(Texto(f, "txtResult"), "devolucionTotal"));
                    });
                    cliente.Close();
                }
                finally
                {
                    Environment.SetEnvironmentVariable("TPVPC_CSB", null);
                }
            });
        }

        /// <summary>
        /// Fills two fixed rows, then the country, total and RTS id, runs the operation and returns
        /// the result text captured inside the dialog.
        /// </summary>
        static string MultiIVA(frmCliente cliente, string importe, string rts, string pais)
        {
            string r = null;
            Dialogo<frmTaxFreeMultiIVA>(() => Enlace(cliente, "lnkOperTaxFreeMultiIVA"), f =>
            {
                Assert.Equal("0.00", Texto(f, "txtImporte"));
                string[] fila1 = { "Bolso", "1", "21", "12.10" }, fila2 = { "Libro", "2", "4", "10.40" };
                string[] campos = { "txtDescripcion", "txtCantidad", "txtTipoIVA", "txtImporte" };
                // Field names carry the row number, so the second row's quantity goes into
                // txtCantidad2.
                for (int i = 0; i < 4; i++)
                {
                    Escribe(f, campos[i] + "1", fila1[i]);
                    Escribe(f, campos[i] + "2", fila2[i]);
                }
                Escribe(f, "txtPais", pais);
                Escribe(f, "txtImporte", importe);
                Escribe(f, "txtIdRTS", rts);
                Pulsa(f, "btnOperTF");
                r = Texto(f, "txtResult");
            });
            return r;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OperacionTaxFreeMultiIVA(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                // A prior payment supplies the identificadorRTS that the tax-free request quotes
                // and that the result echoes back as rtsOriginal.
                string pago = FrmPagoPinPadTests.Pago(cliente, "PAGO", "30.00");
                string r = MultiIVA(cliente, "30.00", Valor(pago, "identificadorRTS"), "US");
                Assert.StartsWith("Realizando Petición de Operación TaxFree...", r);
                Assert.Equal("2.50", Valor(r, "devolucionTotal"));
                Assert.Equal(Valor(pago, "identificadorRTS"), Valor(r, "rtsOriginal"));
            });
        }

        [Fact]
        public void RechazosDelTaxFree()
        {
            ConCliente(false, cliente =>
            {
                // Each rejection ends in its own code: 20.00 with no RTS id gives 6, an RTS id of
                // 0 gives 3, and 30.00 with neither RTS id nor country gives 2.
                Assert.EndsWith("Código [6]", MultiIVA(cliente, "20.00", "", "US"));
                Assert.EndsWith("Código [3]", MultiIVA(cliente, "30.00", "0", "US"));
                Assert.EndsWith("Código [2]", MultiIVA(cliente, "30.00", "", ""));
                TaxFree<frmTaxFree>(cliente, "5.00", f =>
                {
                    // A product line of 5.01 against a 5.00 operation amount is rejected with code
                    // 6.
                    Campo<ComboBox>(f, "cmbProducto1").SelectedIndex = 0;
                    Escribe(f, "txtImporte1", "5.01");
                    Pulsa(f, "btnOperTF");
                    Assert.EndsWith("Código [6]", Texto(f, "txtResult"));
                });
                bool abierta = false;
                // Neither a cancelled input box nor a non-numeric amount may leave a TaxFree
                // screen open, which the scan of OpenForms checks.
                Dialogo<ClsInputBox>(() => Enlace(cliente, "lnkOperTaxFree"), caja => Pulsa(caja, "cmdCancelar"));
                Dialogo<ClsInputBox>(() => Enlace(cliente, "lnkOperTaxFree"), caja =>
                {
                    Escribe(caja, "txtValor", "veinte");
                    Pulsa(caja, "cmdAceptar");
                });
                foreach (Form f in Application.OpenForms) abierta |= f is ClsTaxFreeBase;
                Assert.False(abierta);
            });
        }
    }
}
