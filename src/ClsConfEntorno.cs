/*
 * Holds the settings of one test environment, read from an XML element: server, merchant,
 * terminal, signing key, an optional device port and version, and an optional block of manual card
 * data, all kept as read/write strings. A null element leaves every field as an empty string.
 * ToString returns the description, so the object can go straight into a combo box and show its
 * name.
 */
using System;
using System.Xml;

namespace ClienteTpvpcLatente
{
    class ClsConfEntorno
    {
        private string m_sDescripcion = "";
        private string m_sServidor = "";
        private string m_sComercio = "";
        private string m_sTerminal = "";
        private string m_sConfPuerto = "";
        private string m_sVersion = "";
        private string m_sImporte = "";
        private string m_sTarjeta = "";
        private string m_sCaducidad = "";
        private string m_sCVC2 = "";
        private string m_sFirma = "";

        /// <summary>
        /// Constructor para la configuraciones del entorno de test
        /// </summary>
        /// <param name="xmlEntorno">Configuración en formato XmlNode</param>
        public ClsConfEntorno(XmlNode xmlEntorno)
        {
            // A null node is accepted and gives an instance whose properties are all empty.
            // Otherwise the element must carry at least one attribute, because its first attribute
            // becomes the description whatever its name, and Item(0) on an empty attribute
            // collection returns null.
            if (xmlEntorno != null)
            {
                // Rellenar configuración
                m_sDescripcion = xmlEntorno.Attributes.Item(0).InnerText;
                // servidor, comercio, terminal and claveFirma are required children.
                // SelectSingleNode returns null for an absent child, and reading InnerText on it
                // then throws NullReferenceException.
                m_sServidor = xmlEntorno.SelectSingleNode("servidor").InnerText;
                m_sComercio = xmlEntorno.SelectSingleNode("comercio").InnerText;
                m_sTerminal = xmlEntorno.SelectSingleNode("terminal").InnerText;
                m_sFirma = xmlEntorno.SelectSingleNode("claveFirma").InnerText;
                // confPuerto is optional; when it is absent, ConfPuerto stays empty.
                if (xmlEntorno.SelectSingleNode("confPuerto") != null)
                {
                    m_sConfPuerto = xmlEntorno.SelectSingleNode("confPuerto").InnerText;
                }
                // version is optional in the same way and stays empty when absent.
                if (xmlEntorno.SelectSingleNode("version") != null)
                {
                    m_sVersion = xmlEntorno.SelectSingleNode("version").InnerText;                    
                }
                // importe switches the manual card block on. When it is present, tarjeta,
                // caducidad and cvc2 must be present too or the constructor throws. When it is
                // absent, all four fields stay empty.
                if (xmlEntorno.SelectSingleNode("importe") != null)
                {
                    m_sImporte = xmlEntorno.SelectSingleNode("importe").InnerText;
                    m_sTarjeta = xmlEntorno.SelectSingleNode("tarjeta").InnerText;
                    m_sCaducidad = xmlEntorno.SelectSingleNode("caducidad").InnerText;
                    m_sCVC2 = xmlEntorno.SelectSingleNode("cvc2").InnerText;
                }
            }
        }

        /// <summary>
        /// Propiedad descripcion
        /// </summary>
        public string Descripcion
        {
            get { return m_sDescripcion;  }
            set { m_sDescripcion = value; }
        }

        /// <summary>
        /// Propiedad servidor
        /// </summary>
        public string Servidor
        {
            get { return m_sServidor; }
            set { m_sServidor = value; }
        }

        /// <summary>
        /// Propiedad comercio
        /// </summary>
        public string Comercio
        {
            get { return m_sComercio; }
            set { m_sComercio = value; }
        }

        /// <summary>
        /// Propiedad terminal
        /// </summary>
        public string Terminal
        {
            get { return m_sTerminal; }
            set { m_sTerminal = value; }
        }

        /// <summary>
        /// Propiedad confPuerto
        /// </summary>
        public string ConfPuerto
        {
            get { return m_sConfPuerto; }
            set { m_sConfPuerto = value; }
        }

        /// <summary>
        /// Propiedad version
        /// </summary>
        public string Version
        {
            get { return m_sVersion; }
            set { m_sVersion = value; }
        }

        /// <summary>
        /// Propiedad importe
        /// </summary>
        public string Importe
        {
            get { return m_sImporte; }
            set { m_sImporte = value; }
        }

        /// <summary>
        /// Propiedad tarjeta
        /// </summary>
        public string Tarjeta
        {
            get { return m_sTarjeta; }
            set { m_sTarjeta = value; }
        }

        /// <summary>
        /// Propiedad caducidad
        /// </summary>
        public string Caducidad
        {
            get { return m_sCaducidad; }
            set { m_sCaducidad = value; }
        }

        /// <summary>
        /// Propiedad CVC2
        /// </summary>
        public string CVC2
        {
            get { return m_sCVC2; }
            set { m_sCVC2 = value; }
        }

        /// <summary>
        /// Propiedad de clave de firma
        /// </summary>
        public string Firma
        {
            get { return m_sFirma; }
            set { m_sFirma = value; }
        }

        /// <summary>
        /// Override necesario para mostrar la descripción en el combo
        /// </summary>
        /// <returns>Descripción del entorno</returns>
        public override string ToString()
        {
            // The field starts as "" and becomes null only if the Descripcion setter is given
            // null. Even then the combo shows an empty label rather than receiving null.
            if (m_sDescripcion != null)
                return m_sDescripcion;
            else
                return "";
        }
    }
}
