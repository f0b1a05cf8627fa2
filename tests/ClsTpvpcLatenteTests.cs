/*
 * Checks how ClsTpvpcLatente builds the configuration request XML from its properties. It throws
 * until it is configured and writes a datosComercio block from the merchant data. Once user
 * credentials are set, it writes an accesoUsuario block plus a confDispositivo block instead, and
 * it escapes markup characters in values.
 */
using System;
using ClienteTpvpcLatente;
using Xunit;

namespace ClienteTpvpcLatente.Tests
{
    public class ClsTpvpcLatenteTests
    {
        [Fact]
        public void MontaXmlPetConfig()
        {
            ClsTpvpcLatente cls = new ClsTpvpcLatente();
            // Assert.Throws matches the exact type, so an unconfigured instance must throw a plain
            // Exception, not a subclass of it.
            Assert.Throws<Exception>(() => cls.montaXmlPetConfig());

            cls.Comercio = "123";
            cls.Terminal = "1";
            cls.ClaveFirma = "k";
            // The MODO_INTERFAZ_USUARIO constant comes out as the modo value 1 in the XML.
            cls.Modo = ClsTpvpcLatente.MODO_INTERFAZ_USUARIO;
            cls.TimeOut = "30000";
            Assert.Equal("<TPVPC_LATENTE><datosConf><datosComercio><comercio>123</comercio><terminal>1</terminal><clave>k</clave></datosComercio>"
                         + "<modo>1</modo><timeout>30000</timeout></datosConf></TPVPC_LATENTE>", cls.montaXmlPetConfig());

            cls.Usuario = "ana";
            cls.ClaveUsuario = "x";
            cls.ConfPuertoDisp = "COM1";
            cls.TimeOutIni = "500";
            // Setting Usuario replaces the merchant block rather than adding to it, and an unset
            // version still yields an empty version element.
            Assert.Equal("<TPVPC_LATENTE><datosConf><accesoUsuario><usuario>ana</usuario><clave>x</clave></accesoUsuario><modo>1</modo>"
                         + "<timeout>30000</timeout><confDispositivo><puerto>COM1</puerto><version></version><timeoutIni>500</timeoutIni>"
                         + "</confDispositivo></datosConf></TPVPC_LATENTE>", cls.montaXmlPetConfig());

            cls.ClaveUsuario = "a<b>&c";
            Assert.Contains("<clave>a&lt;b&gt;&amp;c</clave>", cls.montaXmlPetConfig());
        }
    }
}
