/*
 * Exercises frmDevSinOrig, which refunds without an original operation. In its manual form the
 * card is typed; in its pin pad form the card field is locked and the card is read. Each success
 * test follows the refund with a DCC on the same screen and checks that final answer. The
 * rejection test works through card, expiry, amount and currency errors on one open screen.
 */
using System;
using System.Windows.Forms;
using ClienteTpvpcLatente;
using Xunit;
using static ClienteTpvpcLatente.Tests.Ui;

namespace ClienteTpvpcLatente.Tests
{
    public class FrmDevSinOrigTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DevolucionSinOriginalManualYSuDCC(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string r = Pantalla<frmDevSinOrig>(cliente, "lnkDevSinOrig", f =>
                {
                    Assert.True(Campo<TextBox>(f, "txtTarjeta").Enabled);
                    Escribe(f, "txtTarjeta", "5540500001000004");
                    Escribe(f, "txtCaducidad", "4912");
                    Escribe(f, "txtImporte", "5.00");
                    Pulsa(f, "cmdAceptar");
                    // The answer masks the card, keeping its first six and last four digits.
                    Assert.Equal("554050******0004", Valor(Texto(f, "txtResult"), "tarjeta"));
                    Escribe(f, "txtDivisa", "USD");
                    Pulsa(f, "cmdDCC");
                });
                Assert.Equal("DEVOLUCION", Valor(r, "tipoOperacion"));
                // At the USD rate of 1.0850, 5.00 × 1.0850 = 5.425, which the answer shows as
                // 5.43.
                Assert.Equal("5.43", Valor(r, "importeDivisa"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DevolucionSinOriginalConLecturaYSuDCC(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string r = Pantalla<frmDevSinOrig>(cliente, "lnkDevSinOrigPinpad", f =>
                {
                    Assert.False(Campo<TextBox>(f, "txtTarjeta").Enabled);
                    Escribe(f, "txtImporte", "5.00");
                    Pulsa(f, "cmdAceptar");
                    // No card is typed, so the masked number comes from the pin pad reading.
                    Assert.Equal("454881******0003", Valor(Texto(f, "txtResult"), "tarjeta"));
                    Escribe(f, "txtDivisa", "GBP");
                    Pulsa(f, "cmdDCC");
                });
                Assert.Equal("DEVOLUCION", Valor(r, "tipoOperacion"));
                // The GBP rate of 0.84, seen in FrmPagoPinPadTests, turns 5.00 into 4.20.
                Assert.Equal("4.20", Valor(r, "importeDivisa"));
            });
        }

        [Fact]
        public void RechazosDeLaDevolucionSinOriginal()
        {
            ConCliente(false, cliente =>
            {
                Pantalla<frmDevSinOrig>(cliente, "lnkDevSinOrig", f =>
                {
                    // Each call overwrites all three fields, so no case depends on the one before.
                    // It returns the result box text.
                    Func<string, string, string, string> devuelve = (tarjeta, caducidad, importe) =>
                    {
                        Escribe(f, "txtTarjeta", tarjeta);
                        Escribe(f, "txtCaducidad", caducidad);
                        Escribe(f, "txtImporte", importe);
                        Pulsa(f, "cmdAceptar");
                        return Texto(f, "txtResult");
                    };
                    Assert.StartsWith("La Operación se realizó correctamente", devuelve("4548810000000003", "4912", "1.00"));
                    // A card one digit off the valid one and the expiry 0101 both fail with 4,
                    // while the expiry 4913 and an empty amount fail with 2.
                    Assert.EndsWith("Código:  4", devuelve("4548810000000004", "4912", "1.00"));
                    Assert.EndsWith("Código:  4", devuelve("4548810000000003", "0101", "1.00"));
                    Assert.EndsWith("Código:  2", devuelve("4548810000000003", "4913", "1.00"));
                    Assert.EndsWith("Código:  2", devuelve("4548810000000003", "4912", ""));
                    // An empty currency is refused with 2 and USD with 3; the last refund attempt
                    // on this screen had failed.
                    Escribe(f, "txtDivisa", "");
                    Pulsa(f, "cmdDCC");
                    Assert.EndsWith("Código:  2", Texto(f, "txtResult"));
                    Escribe(f, "txtDivisa", "USD");
                    Pulsa(f, "cmdDCC");
                    Assert.EndsWith("Código:  3", Texto(f, "txtResult"));
                });
            });
        }
    }
}
