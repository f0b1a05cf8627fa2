/*
 * Describes one tax-free product read from an XML element: its code, description and VAT type as
 * strings. ToString returns the description, so instances can be listed in a combo box directly.
 */
using System.Xml;

namespace ClienteTpvpcLatente
{
    class ClsProdTaxFree
    {
        private string m_sCodigo;
        private string m_sDescripcion;
        private string m_sTipoIVA;

        /// <summary>
        /// Propiedad codigo
        /// </summary>
        public string Codigo
        {
            get { return m_sCodigo; }
            set { m_sCodigo = value; }
        }

        /// <summary>
        /// Propiedad descripcion
        /// </summary>
        public string Descripcion
        {
            get { return m_sDescripcion; }
            set { m_sDescripcion = value; }
        }

        /// <summary>
        /// Propiedad tipo de IVA
        /// </summary>
        public string TipoIVA
        {
            get { return m_sTipoIVA; }
            set { m_sTipoIVA = value; }
        }

        /// <summary>
        /// Constructor del producto TaxFree
        /// </summary>
        /// <param name="xmlProducto">Producto en formato XmlNode</param>
        public ClsProdTaxFree(XmlNode xmlProducto)
        {
            // A null node leaves all three fields null. Otherwise descProducto, tipoIVA and
            // codProducto must all exist, since InnerText on a missing child throws
            // NullReferenceException.
            if (xmlProducto != null)
            {
                // Rellenar producto
                m_sDescripcion = xmlProducto.SelectSingleNode("descProducto").InnerText;
                m_sTipoIVA = xmlProducto.SelectSingleNode("tipoIVA").InnerText;
                m_sCodigo = xmlProducto.SelectSingleNode("codProducto").InnerText;
            }
        }

        /// <summary>
        /// Override necesario para mostrar la descripción en el combo
        /// </summary>
        /// <returns>Descripción del producto</returns>
        public override string ToString()
        {
            // This returns "" when the description is null, which happens after a null node or a
            // null assignment, so the combo gets an empty label instead of null.
            if (m_sDescripcion != null)
                return m_sDescripcion;
            else
                return "";
        }
    }
}
