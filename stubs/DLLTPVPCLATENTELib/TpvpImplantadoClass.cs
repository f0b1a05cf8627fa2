/*
 * STAND-IN for the ActiveX control's class (there is no COM here). As the control wraps the
 * terminal library, every member hands on to the library through ClsTpvpcLatente's declarations
 * and gives the answer back in the ref string. The library's events arrive through a
 * ClsTpvpcLatente instance and are raised on the thread that created this object, as a control
 * raises its events on the UI thread.
 */
using System;
using System.Text;
using System.Threading;
using ClienteTpvpcLatente;

namespace DLLTPVPCLATENTELib
{
    public class TpvpImplantadoClass : TpvpImplantado
    {
        private delegate int LlamadaLibreria(StringBuilder cXMLResp, int iTamMaxResp);

        private readonly ClsTpvpcLatente m_clsEventos;
        private readonly SynchronizationContext m_contexto;

        public event TpvpImplantadoEventoHandler EsperandoTarjeta;
        public event TpvpImplantadoEventoHandler CargandoClaves;
        public event TpvpImplantadoEventoHandler FinTransaccion;
        public event TpvpImplantadoEventoHandler TarjetaLeida;
        public event TpvpImplantadoEventoHandler Error;
        public event TpvpImplantadoEventoHandler HayDCC;
        public event TpvpImplantadoEventoHandler HayOpcionesPago;

        /// <summary>
        /// The real interop class is created through CoCreateInstance when constructed, and throws
        /// COMException if the control is not registered; this constructor only builds a
        /// ClsTpvpcLatente and points its m_fnEvento at RecibeEvento, so it works on any machine,
        /// and it takes the creating thread's SynchronizationContext at this moment as the target
        /// for events.
        /// </summary>
        public TpvpImplantadoClass()
        {
            m_contexto = SynchronizationContext.Current;
            m_clsEventos = new ClsTpvpcLatente();
            m_clsEventos.m_fnEvento = new CapturaEventoDelegado(RecibeEvento);
        }

        private void RecibeEvento(int idEvento)
        {
            // Post queues the handler on the creating thread, so handlers run after the library
            // callback has returned. If the object was built on a thread with no
            // SynchronizationContext, such as a plain thread or one without a Windows Forms loop,
            // the else branch runs the handler at once on whatever thread the library calls back
            // on. The events are then not raised on the creating thread, as the header describes.
            if (m_contexto != null)
                m_contexto.Post(delegate (object id) { LanzaEvento((int)id); }, idEvento);
            else
                LanzaEvento(idEvento);
        }

        private void LanzaEvento(int idEvento)
        {
            TpvpImplantadoEventoHandler evento = null;
            switch (idEvento)
            {
                case ClsTpvpcLatente.EVN_ESPTARJETA: evento = EsperandoTarjeta; break;
                case ClsTpvpcLatente.EVN_ACTUALIZACLAVES: evento = CargandoClaves; break;
                case ClsTpvpcLatente.EVN_FINTRANSACCION: evento = FinTransaccion; break;
                case ClsTpvpcLatente.EVN_LECTURAOK: evento = TarjetaLeida; break;
                case ClsTpvpcLatente.EVN_ERRORTRANSACCION: evento = Error; break;
                case ClsTpvpcLatente.EVN_HAYDDCC: evento = HayDCC; break;
                case ClsTpvpcLatente.EVN_HAYOPCPAGO: evento = HayOpcionesPago; break;
            }
            if (evento != null)
                evento();
        }

        /// <summary>
        /// Llama a la librería con un buffer propio y devuelve su contenido en cXMLResp
        /// </summary>
        private static int Responde(ref string cXMLResp, LlamadaLibreria llamada, int iTam = ClsTpvpcLatente.TAM_BUFFER_RESP)
        {
            StringBuilder sbResp = new StringBuilder(iTam);
            int iRes = llamada(sbResp, iTam);
            cXMLResp = sbResp.ToString();
            return iRes;
        }

        /// <summary>
        /// El texto que la librería deja en un buffer propio
        /// </summary>
        private static string Lee(LlamadaLibreria llamada, int iTam)
        {
            string sTexto = "";
            Responde(ref sTexto, llamada, iTam);
            return sTexto;
        }

        public int IniTpvpcLatente(string cComercio, string cTerminal, string cClaveFirma, string cConfPuerto, string cVersion)
        {
            return ClsTpvpcLatente.fnDllIniTpvpcLatente(cComercio, cTerminal, cClaveFirma, cConfPuerto, cVersion);
        }

        public int ParaTpvpcLatente()
        {
            return ClsTpvpcLatente.fnDllParaTpvpcLatente();
        }

        public int CSB
        {
            get { return ClsTpvpcLatente.fnDllGetCSB(); }
        }

        public string NumSerieTerminalFisico
        {
            get { return Lee(ClsTpvpcLatente.fnDllGetNumSerieFisico, 100); }
        }

        public string NumSerieTerminalLogico
        {
            get { return Lee(ClsTpvpcLatente.fnDllGetNumSerieLogico, 100); }
        }

        public string ResultOper
        {
            get { return Lee(ClsTpvpcLatente.fnDllGetResultOper, ClsTpvpcLatente.TAM_BUFFER_RESP); }
        }

        public int ValidaReqActualizacion(ref string cXMLResp)
        {
            return Responde(ref cXMLResp, ClsTpvpcLatente.fnValidaReqActualizacion);
        }

        public int OperPinPadAFT(string cImporte, string cFactura, string cTipoOper, string cDatosAFT, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperPinPadAFT(cImporte, cFactura, cTipoOper, cDatosAFT, sb, t));
        }

        public int OperManualExt(string cTarjeta, string cCaducidad, string cCVC2, string cImporte, string cFactura, string cTipoOper, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperManualExt(cTarjeta, cCaducidad, cCVC2, cImporte, cFactura, cTipoOper, sb, t));
        }

        public int OperRecurrente(string cTokenRec, string cImporte, string cFactura, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperRecurrente(cTokenRec, cImporte, cFactura, sb, t));
        }

        public int OperPinPadExt(string cImporte, string cFactura, string cTipoOper)
        {
            return ClsTpvpcLatente.fnDllOperPinPadExt(cImporte, cFactura, cTipoOper);
        }

        public int CancelaOperPinPad()
        {
            return ClsTpvpcLatente.fnDllCancelaOperPinPad();
        }

        public int OperPinPadDCC(string cImporte, string cFactura, string cTipoOper, string cCodDivisa, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperPinPadDCC(cImporte, cFactura, cTipoOper, cCodDivisa, sb, t));
        }

        public int OperManualDCC(string cCodDivisa, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperManualDCC(cCodDivisa, sb, t));
        }

        public int TrataOpcionesPago(string cOpcionPago, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDLLTrataOpcionesPago(cOpcionPago, sb, t));
        }

        public void ActivaRecurrente()
        {
            ClsTpvpcLatente.fnDllActivaRecurrente();
        }

        public void DesActivaRecurrente()
        {
            ClsTpvpcLatente.fnDllDesActivaRecurrente();
        }

        public int LecturaPrivada(ref string cXMLResp)
        {
            return Responde(ref cXMLResp, ClsTpvpcLatente.fnDllLecturaPrivada);
        }

        public int LecturaToken(ref string cXMLResp)
        {
            return Responde(ref cXMLResp, ClsTpvpcLatente.fnDllLecturaToken);
        }

        public int OperComContableTerminal(string cNumTerminal, string cNumPedido, string cRTSOriginal, string cImporte, string cFactura, string cTipoOper, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperComContableTerminal(cNumTerminal, cNumPedido, cRTSOriginal, cImporte, cFactura, cTipoOper, sb, t));
        }

        public int OperComContableDCC(string cCodDivisa, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperComContableDCC(cCodDivisa, sb, t));
        }

        public int OperAnulPreaut(string cNumPedido, string cRTSOriginal, string cFactura, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperAnulPreaut(cNumPedido, cRTSOriginal, cFactura, sb, t));
        }

        public int OperReemplazoPreaut(string cImporte, string cNumPedido, string cRTSOriginal, string cFactura, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperReempPreaut(cNumPedido, cRTSOriginal, cImporte, cFactura, sb, t));
        }

        public int TrataPetComContableTrjExt(string cReferencia, string cImporte, string cFactura, string cNumPedido, string cRTSOriginal, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllComContableTrjExt(cReferencia, cImporte, cFactura, cNumPedido, cRTSOriginal, sb, t));
        }

        public int TrataPetComContableTrjDCC(string cCodDivisa, string cReferencia, string cImporte, string cFactura, string cNumPedido, string cRTSOriginal, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllComContableTrjDCC(cCodDivisa, cReferencia, cImporte, cFactura, cNumPedido, cRTSOriginal, sb, t));
        }

        public int TrataPetPagoTjtArchivo(string cNumPedido, string cRTSOriginal, string cFactura, ref string cXMLResp, ref int iTamResp)
        {
            int iTam = iTamResp;
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperPagoTjtArchivo(cNumPedido, cRTSOriginal, cFactura, sb, t), iTam);
        }

        public int OperDevSinOrig(string cTarjeta, string cCaducidad, string cImporte, string cFactura, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperDevSinOrig(cTarjeta, cCaducidad, cImporte, cFactura, sb, t));
        }

        public int OperDevSinOrigDCC(string cDivisa, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperDevSinOrigDCC(cDivisa, sb, t));
        }

        public int DevSinOrigTrj(string cImporte, string cFactura, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllDevSinOrigTrj(cImporte, cFactura, sb, t));
        }

        public int DevSinOrigTrjDCC(string cDivisa, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllDevSinOrigTrjDCC(cDivisa, sb, t));
        }

        public int OperConsulta(string cNumPedido, string cRTS, string cFactura, string cFechaIni, string cFechaFin,
                                string cTipo, string cResultado, string cNumPagina, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperConsulta(cNumPedido, cRTS, cFactura, cFechaIni, cFechaFin,
                                                    cTipo, cResultado, cNumPagina, sb, t), ClsTpvpcLatente.TAM_BUFFER_RESP_CONSULTAS);
        }

        public int OperTotales(string cFecha, string cDesgloseVM, string cDesgloseMarcas, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDllOperTotales(cFecha, cDesgloseVM, cDesgloseMarcas, sb, t));
        }

        public int ConsultaProductosTaxFree(ref string cXMLResp)
        {
            return Responde(ref cXMLResp, ClsTpvpcLatente.fnDLLConsultaProductosTaxFree);
        }

        public int OperTaxFree(string cCodProd1, string cCantProd1, string cImporteProd1,
                               string cCodProd2, string cCantProd2, string cImporteProd2,
                               string cCodProd3, string cCantProd3, string cImporteProd3,
                               string cImporte, string cIdentificadorRTS, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDLLOperTaxFree(cCodProd1, cCantProd1, cImporteProd1,
                cCodProd2, cCantProd2, cImporteProd2, cCodProd3, cCantProd3, cImporteProd3, cImporte, cIdentificadorRTS, sb, t));
        }

        public int OperTaxFreeInterno(string cCantProd, string cPais, string cImporte, string cIdentificadorRTS, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDLLOperTaxFreeInterno(cCantProd, cPais, cImporte, cIdentificadorRTS, sb, t));
        }

        public int OperTaxFreeMultiIVA(string cDescProd1, string cCantProd1, string cTipoIva1, string cImporteProd1,
                                       string cDescProd2, string cCantProd2, string cTipoIva2, string cImporteProd2,
                                       string cDescProd3, string cCantProd3, string cTipoIva3, string cImporteProd3,
                                       string cPais, string cImporte, string cIdentificadorRTS, ref string cXMLResp)
        {
            return Responde(ref cXMLResp, (sb, t) => ClsTpvpcLatente.fnDLLOperTaxFreeMultiIVA(cDescProd1, cCantProd1, cTipoIva1, cImporteProd1,
                cDescProd2, cCantProd2, cTipoIva2, cImporteProd2, cDescProd3, cCantProd3, cTipoIva3, cImporteProd3,
                cPais, cImporte, cIdentificadorRTS, sb, t));
        }
    }
}
