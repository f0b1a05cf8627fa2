/*
 * Adds a log text box and product-list loading to the tax-free base form. The query goes to the
 * ActiveX control or to the native library, depending on m_bIntActiveX. On success the response
 * XML is written to the log and the virtual hook actualizaDatosProductos runs, so subclasses can
 * use the result.
 */
using System;
using System.Windows.Forms;
using System.Text;

namespace ClienteTpvpcLatente
{
    public class ClsTaxFreeFrmBase : ClsTaxFreeBase
    {
        private TextBox m_log;
        /// <summary>
        /// It must be assigned before cargaListaProductos runs, because that method writes to it
        /// directly.
        /// </summary>
        public TextBox WindowLog
        {
            get { return m_log; }
            set { m_log = value; }
        }

        /// <summary>
        /// Carga la lista de productos TaxFree disponibles
        /// </summary>
        public void cargaListaProductos()
        {
            int iResultado = 0;                    // Resultado de la operacion en cascara
            string strProductos = new StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP).ToString();    // Respuesta de la consulta ActiveX

            WindowLog.Text = "Realizando consulta de Productos TaxFree Disponibles...";
            // Repaints the form now, so the status text is visible before the blocking query call.
            this.Refresh();

            if (m_bIntActiveX)                                                  // ActiveX
            {
                // The ActiveX path returns its XML through the ref string, which then replaces what
                // m_sXmlResp held. Both paths therefore leave the answer in the same buffer.
                iResultado = m_tpvpcImplantado.ConsultaProductosTaxFree(ref strProductos);  // Invocación ActiveX

                m_sXmlResp.Length = 0;
                m_sXmlResp.Append(strProductos);
            }
            else                                                                // DLL Inicializada
            {
                iResultado = ClsTpvpcLatente.fnDLLConsultaProductosTaxFree(m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
            }

            if (iResultado == 0)      // PRODUCTOS RECUPERADOS CORRECTAMENTE
            {
                // Each "><" is split with a line break, so "<a><b>" shows as two lines in the log.
                WindowLog.Text += m_sXmlResp.ToString().Replace("><", ">\r\n<");
                // The hook runs only when the result code is 0.
                actualizaDatosProductos();
            }          
            else
            {                
                WindowLog.Text += "Error al procesar la transacción. Código [" + iResultado.ToString() + "]";
            }
        }

        /// <summary>
        /// It does nothing in this class; overriding it is how a screen reacts to a loaded product
        /// list.
        /// </summary>
        public virtual void actualizaDatosProductos()
        {
        }
    }
}
