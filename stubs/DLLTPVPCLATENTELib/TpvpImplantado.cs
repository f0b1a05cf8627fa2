/*
 * STAND-IN for the interop assembly of the ActiveX control DLLTPVPCLATENTELib (there is no COM
 * here). It declares only the members that the project's forms call; TpvpImplantadoClass hands
 * each of them on to the terminal library through ClsTpvpcLatente.
 */
using System;

namespace DLLTPVPCLATENTELib
{
    /// <summary>
    /// Manejador de los eventos del control (sin argumentos, como los métodos tpvpcimpl_* de los formularios)
    /// </summary>
    public delegate void TpvpImplantadoEventoHandler();

    /// <summary>
    /// A type-library import gives a control's coclass interface the ComImport, Guid and CoClass
    /// attributes, which let callers write new TpvpImplantado() and send calls through COM; this
    /// plain interface has none of them, so instances must be made with new TpvpImplantadoClass()
    /// and every call stays an ordinary .NET call.
    /// </summary>
    public interface TpvpImplantado
    {
        int IniTpvpcLatente(string cComercio, string cTerminal, string cClaveFirma, string cConfPuerto, string cVersion);
        int ParaTpvpcLatente();
        int CSB { get; }
        string NumSerieTerminalFisico { get; }
        string NumSerieTerminalLogico { get; }
        string ResultOper { get; }
        int ValidaReqActualizacion(ref string cXMLResp);

        int OperPinPadAFT(string cImporte, string cFactura, string cTipoOper, string cDatosAFT, ref string cXMLResp);
        int OperManualExt(string cTarjeta, string cCaducidad, string cCVC2, string cImporte, string cFactura, string cTipoOper, ref string cXMLResp);
        int OperRecurrente(string cTokenRec, string cImporte, string cFactura, ref string cXMLResp);
        int OperPinPadExt(string cImporte, string cFactura, string cTipoOper);
        int CancelaOperPinPad();
        int OperPinPadDCC(string cImporte, string cFactura, string cTipoOper, string cCodDivisa, ref string cXMLResp);
        int OperManualDCC(string cCodDivisa, ref string cXMLResp);
        int TrataOpcionesPago(string cOpcionPago, ref string cXMLResp);
        void ActivaRecurrente();
        void DesActivaRecurrente();
        int LecturaPrivada(ref string cXMLResp);
        int LecturaToken(ref string cXMLResp);

        int OperComContableTerminal(string cNumTerminal, string cNumPedido, string cRTSOriginal, string cImporte, string cFactura, string cTipoOper, ref string cXMLResp);
        int OperComContableDCC(string cCodDivisa, ref string cXMLResp);
        int OperAnulPreaut(string cNumPedido, string cRTSOriginal, string cFactura, ref string cXMLResp);
        int OperReemplazoPreaut(string cImporte, string cNumPedido, string cRTSOriginal, string cFactura, ref string cXMLResp);
        int TrataPetComContableTrjExt(string cReferencia, string cImporte, string cFactura, string cNumPedido, string cRTSOriginal, ref string cXMLResp);
        int TrataPetComContableTrjDCC(string cCodDivisa, string cReferencia, string cImporte, string cFactura, string cNumPedido, string cRTSOriginal, ref string cXMLResp);
        int TrataPetPagoTjtArchivo(string cNumPedido, string cRTSOriginal, string cFactura, ref string cXMLResp, ref int iTamResp);

        int OperDevSinOrig(string cTarjeta, string cCaducidad, string cImporte, string cFactura, ref string cXMLResp);
        int OperDevSinOrigDCC(string cDivisa, ref string cXMLResp);
        int DevSinOrigTrj(string cImporte, string cFactura, ref string cXMLResp);
        int DevSinOrigTrjDCC(string cDivisa, ref string cXMLResp);

        int OperConsulta(string cNumPedido, string cRTS, string cFactura, string cFechaIni, string cFechaFin,
                         string cTipo, string cResultado, string cNumPagina, ref string cXMLResp);
        int OperTotales(string cFecha, string cDesgloseVM, string cDesgloseMarcas, ref string cXMLResp);

        int ConsultaProductosTaxFree(ref string cXMLResp);
        int OperTaxFree(string cCodProd1, string cCantProd1, string cImporteProd1,
                        string cCodProd2, string cCantProd2, string cImporteProd2,
                        string cCodProd3, string cCantProd3, string cImporteProd3,
                        string cImporte, string cIdentificadorRTS, ref string cXMLResp);
        int OperTaxFreeInterno(string cCantProd, string cPais, string cImporte, string cIdentificadorRTS, ref string cXMLResp);
        int OperTaxFreeMultiIVA(string cDescProd1, string cCantProd1, string cTipoIva1, string cImporteProd1,
                                string cDescProd2, string cCantProd2, string cTipoIva2, string cImporteProd2,
                                string cDescProd3, string cCantProd3, string cTipoIva3, string cImporteProd3,
                                string cPais, string cImporte, string cIdentificadorRTS, ref string cXMLResp);

        event TpvpImplantadoEventoHandler EsperandoTarjeta;
        event TpvpImplantadoEventoHandler CargandoClaves;
        event TpvpImplantadoEventoHandler FinTransaccion;
        event TpvpImplantadoEventoHandler TarjetaLeida;
        event TpvpImplantadoEventoHandler Error;
        event TpvpImplantadoEventoHandler HayDCC;
        event TpvpImplantadoEventoHandler HayOpcionesPago;
    }
}
