/*
 * Exercises frmComContable, which acts on an earlier operation. It covers refunds with and without
 * a card reading, confirming, cancelling and replacing preauthorizations, repeating a payment from
 * the stored card, fetching the last operation, and rejection codes. Each test first makes the
 * original operation through FrmPagoPinPadTests.Pago and feeds its pedido and identificadorRTS
 * into the screen. Each theory runs on both client paths.
 */
using System;
using ClienteTpvpcLatente;
using Xunit;
using static ClienteTpvpcLatente.Tests.Ui;

namespace ClienteTpvpcLatente.Tests
{
    public class FrmComContableTests
    {
        /// <summary>The accounting screen opened by enlace on the original of the answer orig; returns its result box.</summary>
        static string Contable(frmCliente cliente, string enlace, string orig, string importe, Action<frmComContable> mas = null)
        {
            return Pantalla<frmComContable>(cliente, enlace, f =>
            {
                Escribe(f, "txtPedido", Valor(orig, "pedido"));
                Escribe(f, "txtIdRTS", Valor(orig, "identificadorRTS"));
                Escribe(f, "txtImporte", importe);
                Pulsa(f, "cmdAceptar");
                // mas runs after the first acceptance and on the same screen, so whatever it
                // triggers last, such as a DCC, is what the helper returns instead of the first
                // answer.
                if (mas != null) mas(f);
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DevolucionYSuDCC(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string pago = FrmPagoPinPadTests.Pago(cliente, "PAGO", "10.00");
                string r = Contable(cliente, "lnkDevolucion", pago, "4.00", f =>
                {
                    Assert.StartsWith("La Operación se realizó correctamente", Texto(f, "txtResult"));
                    Assert.Equal("DEVOLUCION", Valor(Texto(f, "txtResult"), "tipoOperacion"));
                    Escribe(f, "txtDivisa", "USD");
                    Pulsa(f, "cmdDCC");
                });
                // The DCC answer keeps the refunded 4.00 and converts it at the USD rate of 1.0850
                // seen in FrmPagoPinPadTests: 4.00 × 1.0850 = 4.34. rtsOriginal points back to the
                // payment.
                Assert.Equal("4.00", Valor(r, "importe"));
                Assert.Equal("4.34", Valor(r, "importeDivisa"));
                Assert.Equal(Valor(pago, "identificadorRTS"), Valor(r, "rtsOriginal"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ConfirmacionDePreautorizacion(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string preaut = FrmPagoPinPadTests.Pago(cliente, "PREAUTORIZACION", "10.00");
                // A confirmation may be for less than the preauthorized 10.00; here 8.00 comes
                // back as the confirmed amount.
                string r = Contable(cliente, "linkConfirmacion", preaut, "8.00");
                Assert.Equal("CONFIRMACION", Valor(r, "tipoOperacion"));
                Assert.Equal("8.00", Valor(r, "importe"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnulacionDePreautorizacion(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string preaut = FrmPagoPinPadTests.Pago(cliente, "PREAUTORIZACION", "10.00");
                // An empty amount cancels the whole preauthorization, so the answer carries the
                // original 10.00.
                string r = Contable(cliente, "lnkAnulPreaut", preaut, "");
                Assert.Equal("ANULACION", Valor(r, "tipoOperacion"));
                Assert.Equal("10.00", Valor(r, "importe"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReemplazoDePreautorizacion(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string preaut = FrmPagoPinPadTests.Pago(cliente, "PREAUTORIZACION", "10.00");
                // linkLabel1 replaces the preauthorization. The new 12.00 amount keeps the same
                // identificadorRTS, unlike a repeated payment.
                string r = Contable(cliente, "linkLabel1", preaut, "12.00");
                Assert.Equal("PREAUTORIZACION", Valor(r, "tipoOperacion"));
                Assert.Equal("12.00", Valor(r, "importe"));
                Assert.Equal(Valor(preaut, "identificadorRTS"), Valor(r, "identificadorRTS"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DevolucionConLecturaYSuDCC(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string pago = FrmPagoPinPadTests.Pago(cliente, "PAGO", "10.00");
                string r = Pantalla<frmComContable>(cliente, "lnkDevolucionPinpad", f =>
                {
                    Escribe(f, "txtPedido", Valor(pago, "pedido"));
                    Escribe(f, "txtIdRTS", Valor(pago, "identificadorRTS"));
                    Escribe(f, "txtImporte", "3.00");
                    // The reference becomes the refund's own pedido in the answer, instead of the
                    // original's pedido.
                    Escribe(f, "txtReferencia", "DEV-1");
                    Pulsa(f, "cmdAceptar");
                    Assert.Equal("DEV-1", Valor(Texto(f, "txtResult"), "pedido"));
                    // The DCC converts the amount now in the box, not the 3.00 refunded. 2.00
                    // gives 1.88, a CHF rate of 0.94, whereas 3.00 would have given 2.82.
                    Escribe(f, "txtImporte", "2.00");
                    Escribe(f, "txtDivisa", "CHF");
                    Pulsa(f, "cmdDCC");
                });
                Assert.Equal("DEVOLUCION", Valor(r, "tipoOperacion"));
                Assert.Equal("1.88", Valor(r, "importeDivisa"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RepetirPagoConTarjetaEnArchivo(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                // The original is made by manual entry. An empty amount then repeats its 6.40 on
                // the same card under a new identificadorRTS.
                string pago = FrmPagoPinPadTests.Pago(cliente, "PAGO", "6.40", "lnkPagoEntMan");
                string r = Contable(cliente, "lnkRepitePagoTjtArchivo", pago, "");
                Assert.Equal("PAGO", Valor(r, "tipoOperacion"));
                Assert.Equal("6.40", Valor(r, "importe"));
                Assert.Equal(Valor(pago, "tarjeta"), Valor(r, "tarjeta"));
                Assert.NotEqual(Valor(pago, "identificadorRTS"), Valor(r, "identificadorRTS"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UltimaOperacion(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string pago = FrmPagoPinPadTests.Pago(cliente, "ANTICIPO_PAGO", "2.00");
                // Nothing is filled in: the last-operation button alone returns the ANTICIPO_PAGO
                // just made.
                string r = Pantalla<frmComContable>(cliente, "lnkDevolucion", f => Pulsa(f, "btnUltOper"));
                Assert.StartsWith("Última Operación realizada", r);
                Assert.Equal(Valor(pago, "identificadorRTS"), Valor(r, "identificadorRTS"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RechazosDeLaComunicacionContable(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string pago = FrmPagoPinPadTests.Pago(cliente, "PAGO", "10.00");
                // Rejection texts end in a code after the last space, so text ending in "Código:
                // 6" yields "6".
                Func<string, string> codigo = r => r.Substring(r.LastIndexOf(' ') + 1);
                // Refunding the full 10.00 succeeds with 0 and uses up the payment, so the next
                // refund of only 0.01 is refused with 6.
                Assert.Equal("0", Valor(Contable(cliente, "lnkDevolucion", pago, "10.00"), "codigoResultado"));
                Assert.Equal("6", codigo(Contable(cliente, "lnkDevolucion", pago, "0.01")));
                // Every occurrence of the pedido value is replaced by 0, so the screen gets a
                // pedido matching no operation made here. Both refund and repeat answer 3.
                Assert.Equal("3", codigo(Contable(cliente, "lnkDevolucion", pago.Replace(Valor(pago, "pedido"), "0"), "1.00")));
                Assert.Equal("3", codigo(Contable(cliente, "lnkRepitePagoTjtArchivo", pago.Replace(Valor(pago, "pedido"), "0"), "")));
                // Confirming or cancelling a plain PAGO rather than a preauthorization is refused
                // with 7.
                Assert.Equal("7", codigo(Contable(cliente, "linkConfirmacion", pago, "1.00")));
                Assert.Equal("7", codigo(Contable(cliente, "lnkAnulPreaut", pago, "")));

                string preaut = FrmPagoPinPadTests.Pago(cliente, "PREAUTORIZACION", "10.00");
                // Confirming 10.50 against a 10.00 preauthorization is refused with 6, the same
                // code as an over-refund.
                Assert.Equal("6", codigo(Contable(cliente, "linkConfirmacion", preaut, "10.50")));
                Contable(cliente, "lnkAnulPreaut", preaut, "");
                // After the cancellation just above, replacing the same preauthorization is
                // refused with 7.
                Assert.Equal("7", codigo(Contable(cliente, "linkLabel1", preaut, "5.00")));

                string otraTarjeta = Pantalla<frmPagoPinPad>(cliente, "lnkPagoEntMan", f =>
                {
                    Escribe(f, "txtTarjeta", "5540500001000004");
                    Pulsa(f, "btnPago");
                });
                // The pin pad reads 4548810000000003, as LecturaPrivadaYLecturaToken asserts,
                // which differs from the manually entered card. The refund with reading is
                // therefore refused with 4.
                Assert.Equal("4", codigo(Contable(cliente, "lnkDevolucionPinpad", otraTarjeta, "1.00")));
            });
        }
    }
}
