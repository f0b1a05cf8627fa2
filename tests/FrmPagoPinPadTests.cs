/*
 * Exercises frmPagoPinPad, opened either for pin pad reading or for manual card entry. It covers
 * plain payments, AFT data, recurring tokens, asynchronous operations and their cancellation, and
 * DCC. It also covers continue-or-cancel prompts, deferred payment, private card and token reads,
 * and rejection codes. Pago is shared with the other test classes to create the original
 * operations they act on. Where the two client paths word a text differently, the expected text is
 * picked from activeX.
 */
using System;
using System.Windows.Forms;
using ClienteTpvpcLatente;
using Xunit;
using static ClienteTpvpcLatente.Tests.Ui;

namespace ClienteTpvpcLatente.Tests
{
    public class FrmPagoPinPadTests
    {
        /// <summary>
        /// These are the link names that open the payment screen in pin pad mode and in manual
        /// entry mode.
        /// </summary>
        const string PinPad = "lnkPagoPinPad", Manual = "lnkPagoEntMan";

        /// <summary>A payment on the payment screen; returns its answer.</summary>
        public static string Pago(frmCliente cliente, string tipo, string importe, string enlace = PinPad)
        {
            return Pantalla<frmPagoPinPad>(cliente, enlace, f =>
            {
                // The operation type is picked by item value, so tipo has to be one of the
                // cmbTipoOper entries, such as PAGO or PREAUTORIZACION.
                Campo<ComboBox>(f, "cmbTipoOper").SelectedItem = tipo;
                Escribe(f, "txtImporte", importe);
                Pulsa(f, "btnPago");
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PagoConPinPadYDatosAFT(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                // No amount is written, so the screen's own 1.01 is charged. The AFT text comes
                // back unchanged in datosAFT.
                string r = Pantalla<frmPagoPinPad>(cliente, PinPad, f =>
                {
                    Escribe(f, "txtAFTData", "cliente=Ana");
                    Pulsa(f, "btnPago");
                });
                Assert.Equal("PAGO", Valor(r, "tipoOperacion"));
                Assert.Equal("1.01", Valor(r, "importe"));
                Assert.Equal("454881******0003", Valor(r, "tarjeta"));
                Assert.Equal("cliente=Ana", Valor(r, "datosAFT"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PagoManualConTarjetaYConToken(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string token = null;
                string r = Pantalla<frmPagoPinPad>(cliente, Manual, f =>
                {
                    Assert.True(Campo<TextBox>(f, "txtTarjeta").Visible);
                    Escribe(f, "txtTarjeta", "5540500001000004");
                    // The first payment asks for a token. The second pays 7.50 with that token and
                    // returns the same masked card, and this second answer is what the screen
                    // returns.
                    Campo<CheckBox>(f, "checkBox1").Checked = true;
                    Pulsa(f, "btnPago");
                    token = Valor(Texto(f, "txtResult"), "tokenRecurrente");
                    Campo<CheckBox>(f, "checkBox1").Checked = false;
                    Escribe(f, "txtToken", token);
                    Escribe(f, "txtImporte", "7.50");
                    Pulsa(f, "btnPago");
                });
                Assert.Equal("AUTORIZADA", Valor(r, "estado"));
                Assert.Equal("7.50", Valor(r, "importe"));
                Assert.Equal("554050******0004", Valor(r, "tarjeta"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PagoRecurrenteActivaYDesactivaElToken(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                Pantalla<frmPagoPinPad>(cliente, PinPad, f =>
                {
                    Campo<CheckBox>(f, "checkBox1").Checked = true;
                    Pulsa(f, "btnPago");
                    // With the box checked the answer carries a token starting with TK; once
                    // unchecked, no tokenRecurrente element appears at all.
                    Assert.StartsWith("TK", Valor(Texto(f, "txtResult"), "tokenRecurrente"));
                    Campo<CheckBox>(f, "checkBox1").Checked = false;
                    Pulsa(f, "btnPago");
                    Assert.DoesNotContain("tokenRecurrente", Texto(f, "txtResult"));
                });
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OperacionAsincronaConSusEventos(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string r = Pantalla<frmPagoPinPad>(cliente, PinPad, f =>
                {
                    Pulsa(f, "btnOperAsinc");
                    // The result box fills as events arrive, so the test polls until the closing
                    // root tag appears, with the event messages before it in the same text.
                    Espera(() => Texto(f, "txtResult").Contains("</TPVPC_LATENTE>"));
                });
                Assert.Contains("Por favor inserte, pase o introduzca tarjeta en PinPad", r);
                // The card-read event text is the only asserted text that differs between the two
                // client paths.
                Assert.Contains(activeX ? "Tarjeta Leida" : "La tarjeta se ha leido correctamente", r);
                Assert.Contains("Transacción Finalizada", r);
                Assert.Equal("AUTORIZADA", Valor(r, "estado"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CancelaLaOperacionAsincrona(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string r = Pantalla<frmPagoPinPad>(cliente, PinPad, f =>
                {
                    Pulsa(f, "btnOperAsinc");
                    // Cancelling right after starting ends the operation with code 5.
                    Pulsa(f, "btnCancelar");
                    Espera(() => Texto(f, "txtResult").Contains("</TPVPC_LATENTE>"));
                });
                Assert.Contains("Error al realizar la Transacción", r);
                Assert.Equal("5", Valor(r, "codigoResultado"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OperacionDCCConPinPadYManual(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string r = Pantalla<frmPagoPinPad>(cliente, PinPad, f =>
                {
                    Escribe(f, "txtCodDivisa", "USD");
                    Pulsa(f, "btnOperDCC");
                });
                // The USD rate 1.0850 applied to the default 1.01 gives 1.095885, which rounds to
                // 1.10.
                Assert.Equal("1.0850", Valor(r, "tipoCambio"));
                Assert.Equal("1.10", Valor(r, "importeDivisa"));

                r = Pantalla<frmPagoPinPad>(cliente, Manual, f =>
                {
                    Escribe(f, "txtImporte", "20.00");
                    Pulsa(f, "btnPago");
                    // The numeric code 826 comes back as GBP, and 20.00 becoming 16.80 matches a
                    // rate of 0.84.
                    Escribe(f, "txtCodDivisa", "826");
                    Pulsa(f, "btnOperDCC");
                });
                Assert.Equal("GBP", Valor(r, "divisa"));
                Assert.Equal("16.80", Valor(r, "importeDivisa"));
            });
        }

        [Fact]
        public void ContinuaOperacionSiONo()
        {
            ConCliente(false, cliente =>
            {
                Pantalla<frmPagoPinPad>(cliente, PinPad, f =>
                {
                    Pulsa(f, "btnPago");
                    // Mensaje answers the prompt with the given button. Yes continues and
                    // authorizes; No cancels and leaves the state CANCELADA.
                    Mensaje(() => Pulsa(f, "btnContOperPAN"), DialogResult.Yes);
                    Assert.StartsWith("Continuando Operación", Texto(f, "txtResult"));
                    Assert.Equal("AUTORIZADA", Valor(Texto(f, "txtResult"), "estado"));
                    Mensaje(() => Pulsa(f, "btnContOperPAN"), DialogResult.No);
                    Assert.StartsWith("Ha seleccionado cancelar la transacción", Texto(f, "txtResult"));
                    Assert.Equal("CANCELADA", Valor(Texto(f, "txtResult"), "estado"));
                });
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AplazarPago(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                string r = Pantalla<frmPagoPinPad>(cliente, PinPad, f =>
                {
                    Pulsa(f, "btnPago");
                    Escribe(f, "txtCodPlazo", "2");
                    Pulsa(f, "btnPagoAplaz");
                });
                Assert.Equal("2", Valor(r, "opcionPago"));
                // IndexOf equal to LastIndexOf means codigoResultado occurs at most once, so the
                // box holds only the deferral answer and not the payment answer before it.
                Assert.Equal(r.IndexOf("<codigoResultado>"), r.LastIndexOf("<codigoResultado>"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LecturaPrivadaYLecturaToken(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                Pantalla<frmPagoPinPad>(cliente, PinPad, f =>
                {
                    Pulsa(f, "button2");
                    // Unlike payment answers, the private read returns the full card number
                    // unmasked. The prefix shows which client path answered.
                    Assert.StartsWith(activeX ? "Ax Tarjeta Privada = " : "Tarjeta Privada = ", Texto(f, "txtResult"));
                    Assert.Equal("4548810000000003", Valor(Texto(f, "txtResult"), "tarjeta"));

                    Campo<CheckBox>(f, "checkBox1").Checked = true;
                    Pulsa(f, "btnPago");
                    string token = Valor(Texto(f, "txtResult"), "tokenRecurrente");
                    Campo<CheckBox>(f, "checkBox1").Checked = false;
                    // Reading the token of the inserted card must return the token that the
                    // recurring payment just issued.
                    Pulsa(f, "button3");
                    Assert.StartsWith(activeX ? "Ax Token Tarjeta = " : "Token Tarjeta = ", Texto(f, "txtResult"));
                    Assert.Equal(token, Valor(Texto(f, "txtResult"), "tokenRecurrente"));
                });
            });
        }

        [Fact]
        public void RechazosDelPago()
        {
            ConCliente(false, cliente =>
            {
                Pantalla<frmPagoPinPad>(cliente, Manual, f =>
                {
                    // Each rejection presses pay, checks the code, then puts the field right: a
                    // valid card, the expiry 4912, or empty. That way the next case fails for one
                    // cause only.
                    Action<string, string> rechaza = (codigo, campo) =>
                    {
                        Pulsa(f, "btnPago");
                        Assert.EndsWith("Código [" + codigo + "]", Texto(f, "txtResult"));
                        Escribe(f, campo, campo == "txtTarjeta" ? "4548810000000003" : campo == "txtCaduc" ? "4912" : "");
                    };
                    // The first press, with no card typed, is not checked. The cases start from a
                    // card that fails the check digit.
                    Pulsa(f, "btnPago");
                    Escribe(f, "txtTarjeta", "4548810000000004");  // Luhn
                    rechaza("4", "txtTarjeta");
                    Escribe(f, "txtCaduc", "0101");                // caducada
                    rechaza("4", "txtCaduc");
                    // A comma as decimal separator is refused with 2, and the dotted 1.01 restores
                    // a valid amount.
                    Escribe(f, "txtImporte", "1,01");               // importe no x.xx
                    rechaza("2", "txtImporte");
                    Escribe(f, "txtImporte", "1.01");
                    // An unknown token is refused with 3.
                    Escribe(f, "txtToken", "TK0");                  // token desconocido
                    rechaza("3", "txtToken");
                    // Plazo 9 and the currency XXX are both refused with 2. A valid currency with
                    // no approved payment on this screen gets 3.
                    Escribe(f, "txtCodPlazo", "9");
                    Pulsa(f, "btnPagoAplaz");
                    Assert.EndsWith("Código [2]", Texto(f, "txtResult"));
                    Escribe(f, "txtCodDivisa", "XXX");
                    Pulsa(f, "btnOperDCC");
                    Assert.EndsWith("Código [2]", Texto(f, "txtResult"));
                    Escribe(f, "txtCodDivisa", "USD");              // sin pago aprobado
                    Pulsa(f, "btnOperDCC");
                    Assert.EndsWith("Código [3]", Texto(f, "txtResult"));
                });
            });
        }
    }
}
