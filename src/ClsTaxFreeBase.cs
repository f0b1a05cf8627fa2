/*
 * Base form for the tax-free screens. It carries the state those screens share: the original
 * transaction id and amount, the native library wrapper and the ActiveX object, flags choosing the
 * integration path and PIN pad versus manual entry, and one response buffer.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Xml;                               // Lectura archivo configuración
using DLLTPVPCLATENTELib;                       // Uso control ActiveX

namespace ClienteTpvpcLatente
{
    public class ClsTaxFreeBase : System.Windows.Forms.Form
    {
        private string m_sIdRTSOrig;
        private double m_dblImporte = 0.0; // Importe
        public ClsTpvpcLatente m_clsTpvpc;
        public TpvpImplantado m_tpvpcImplantado;
        public bool m_bIntActiveX = false;                // Indica si se está probando el control ActiveX
        public bool m_bUsarPinPad = true;                 // Indica si se trabaja con el PinPad o manualmente
        /// <summary>
        /// Allocated once per form with capacity TAM_BUFFER_RESP. It is shared by the form's
        /// operations, cargaListaProductos among them.
        /// </summary>
        public System.Text.StringBuilder m_sXmlResp = new System.Text.StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);         // Buffer respuesta de las operaciones 
        
        public string IdRTSOrig
        {
            get { return m_sIdRTSOrig;  }
            set { m_sIdRTSOrig = value; }
        }

        public double Importe
        {
            get { return m_dblImporte; }
            set { m_dblImporte = value; }
        }
    }
}
