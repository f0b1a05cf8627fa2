/*
 * Drives the main frmCliente window through the statically imported helpers. It covers opening the
 * window, starting and stopping the library, refusing to start without an environment or merchant,
 * and toggling the pin pad port. It also covers the update check, filling settings from an
 * environment, and the library stopping when the window closes. Tests that take activeX run once
 * with false and once with true, so both client paths must show the same results.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ClienteTpvpcLatente;
using Xunit;
using static ClienteTpvpcLatente.Tests.Ui;

namespace ClienteTpvpcLatente.Tests
{
    public class FrmClienteTests
    {
        [Fact]
        public void AbreLaVentanaConSuIcono()
        {
            Ejecuta(() =>
            {
                frmCliente cliente = new frmCliente();
                cliente.Show();
                Assert.Equal("Ejemplo de Cliente TPV-PC Latente", cliente.Text);
                Assert.Equal(16, cliente.Icon.Width);
                cliente.Close();
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void IniciaYParaLaLibreria(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                // While the library runs, the button offers to stop it, the merchant field is
                // locked and the three device labels show bracketed values.
                Assert.Equal("Para TpvPc Latente", Texto(cliente, "btnIniLatente"));
                Assert.False(Campo<TextBox>(cliente, "txtComercio").Enabled);
                Assert.Equal("[182]", Texto(cliente, "lblValorCSB"));
                Assert.Equal("[00000001]", Texto(cliente, "lblValorSerieFisico"));
                Assert.Equal("[777888991-001]", Texto(cliente, "lblValorSerieLogico"));

                // Click on "CSB" reads them again
                Escribe(cliente, "lblValorCSB", "");
                // The label is blanked first, so the assert shows the click really rereads the
                // value rather than leaving the old text.
                Llama(cliente, "lblCSB_Click");
                Assert.Equal("[182]", Texto(cliente, "lblValorCSB"));

                // Stopping restores the start text, unlocks the merchant field and clears the CSB
                // label.
                Pulsa(cliente, "btnIniLatente");
                Assert.Equal("Inicia TpvPc Latente", Texto(cliente, "btnIniLatente"));
                Assert.True(Campo<TextBox>(cliente, "txtComercio").Enabled);
                Assert.Equal("", Texto(cliente, "lblValorCSB"));
            });
        }

        [Fact]
        public void RechazaElInicioSinEntornoOSinComercio()
        {
            Ejecuta(() =>
            {
                frmCliente cliente = new frmCliente();
                cliente.Show();
                Assert.Contains("Debe seleccionar un entorno", Mensaje(() => Pulsa(cliente, "btnIniLatente")));

                // Selecting entry 0 fills txtComercio, so the field is emptied only afterwards to
                // reach the missing-merchant error. The button staying on Inicia shows the start
                // did not happen.
                Campo<ComboBox>(cliente, "cmbEntorno").SelectedIndex = 0;
                Escribe(cliente, "txtComercio", "");
                Assert.Equal("Error al Inicializar TpvpcLatente 2", Mensaje(() => Pulsa(cliente, "btnIniLatente")));
                Assert.Equal("Inicia TpvPc Latente", Texto(cliente, "btnIniLatente"));
                cliente.Close();
            });
        }

        [Fact]
        public void ConfPuertoAlternaLosPinPads()
        {
            Ejecuta(() =>
            {
                frmCliente cliente = new frmCliente();
                // Each double-click swaps between the USB and serial port strings. Enter in the
                // box changes the USB model label from I6280 to I6550.
                Llama(cliente, "txtConfPuerto_DoubleClick");
                Assert.Equal("USB,2816,25216,2,2", Texto(cliente, "txtConfPuerto"));
                Assert.Equal("Ingenico USB I6280", Texto(cliente, "lblModPinPad"));
                Llama(cliente, "txtConfPuerto_KeyPress", new KeyPressEventArgs('\r'));
                Assert.Equal("Ingenico USB I6550", Texto(cliente, "lblModPinPad"));
                Llama(cliente, "txtConfPuerto_DoubleClick");
                Assert.Equal("COM1:,19200,N,8,1", Texto(cliente, "txtConfPuerto"));
                Assert.Equal("PinPad Conectado Puerto Serie", Texto(cliente, "lblModPinPad"));
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ValidaActualizacionDisponible(bool activeX)
        {
            ConCliente(activeX, cliente =>
            {
                // The update check answers through a message box, whose text is parsed for
                // versionActual and actualizacionDisponible.
                string respuesta = Mensaje(() => Enlace(cliente, "lnkActDisp"));
                Assert.Equal("1", Valor(respuesta, "versionActual"));
                Assert.Equal("N", Valor(respuesta, "actualizacionDisponible"));
            });
        }

        [Fact]
        public void ElEntornoRellenaElComercioYEscribeLosWsdl()
        {
            Ejecuta(() =>
            {
                // Generated service files are deleted first, keeping those ending in _perso, so
                // the later reads prove that picking an environment writes them again.
                foreach (string wsdl in Directory.GetFiles("wsdl", "Ser*.wsdl"))
                    if (!wsdl.EndsWith("_perso.wsdl")) File.Delete(wsdl);
                frmCliente cliente = new frmCliente();
                cliente.Show();
                ComboBox entornos = Campo<ComboBox>(cliente, "cmbEntorno");
                Assert.True(entornos.Visible);
                // The merchant field is emptied first, so the assert shows that the selection
                // itself refills it.
                Escribe(cliente, "txtComercio", "");
                entornos.SelectedIndex = 0;
                Assert.Equal("777888991", Texto(cliente, "txtComercio"));
                Assert.Equal("1", Texto(cliente, "txtTerminal"));
                Assert.Equal("AAABBB", Texto(cliente, "txtClaveFirma"));
                Assert.Equal("COM1:,19200,N,8,1", Texto(cliente, "txtConfPuerto"));
                Assert.Equal("1", Texto(cliente, "txtVersion"));
                // Each of the three service files must carry the local endpoint for its own
                // service name.
                foreach (string servicio in new[] { "SerIniVerTpvpc", "SerValidarReqActualizacion", "SerPagoPinpad" })
                    Assert.Contains("location=\"http://localhost:8080/tpvpc/services/" + servicio + "\"",
                                    File.ReadAllText("wsdl/" + servicio + ".wsdl"));
                cliente.Close();
            });
        }

        [Fact]
        public void CerrarLaVentanaParaLaLibreria()
        {
            Ejecuta(() =>
            {
                frmCliente cliente = Cliente(false);
                // fnDllGetCSB is static, so it reports the library state itself: 182 while the
                // client runs and -1 once closing the window has stopped it.
                Assert.Equal(182, ClsTpvpcLatente.fnDllGetCSB());
                cliente.Close();
                Assert.Equal(-1, ClsTpvpcLatente.fnDllGetCSB());
            });
        }
    }
}
