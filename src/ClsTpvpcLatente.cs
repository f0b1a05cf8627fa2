/*
 * Wraps the native terminal library for managed callers. It provides constants for modes, event
 * ids and buffer sizes, static P/Invoke declarations for each operation, and an instance that
 * stores connection settings and relays native events. Creating an instance registers a private
 * callback with the library, and that callback forwards each event id to whatever delegate is in
 * m_fnEvento. The settings properties feed montaXmlPetConfig, which turns them into the
 * configuration XML and picks user access over merchant data. Most operations fill a
 * caller-supplied StringBuilder with XML and take the size the library may write as a separate
 * argument.
 */
using System;
using System.Security;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;           // Uso de la dll

namespace ClienteTpvpcLatente
{
    /// <summary>
    /// Delegado que recibe los eventos de la DLL (tipo de m_fnEvento)
    /// </summary>
    /// <param name="idEvento">Identificador de evento</param>
    public delegate void CapturaEventoDelegado(int idEvento);

    /// <summary>
    /// Static members can be called without an instance; only event relaying and configuration
    /// building need one.
    /// </summary>
    public class ClsTpvpcLatente
    {
        #region CONSTANTES DLL
        /// <summary>
        /// These are the two values defined for Modo. montaXmlPetConfig writes whatever string Modo
        /// holds into the modo element without checking it against them.
        /// </summary>
        public const string MODO_TRANSPARENTE = "0";
        public const string MODO_INTERFAZ_USUARIO = "1";

        /// <summary>
        /// Event ids. RecibeEventoTpvpc passes the received id on unchanged, so a handler set in
        /// m_fnEvento can compare it against these values.
        /// </summary>
        public const int EVN_ESPTARJETA = 1;    // Esperando tarjeta;
        public const int EVN_ACTUALIZACLAVES = 2;    // Actualizando claves actualizando versión;
        public const int EVN_FINTRANSACCION = 3;    // Fin de la transacción;
        public const int EVN_LECTURAOK = 4;    // Lectura correcta;
        public const int EVN_ERRORTRANSACCION = 5;    // Error en la transacción;
        public const int EVN_HAYDDCC = 6;    //Hay DDCC;		
        public const int EVN_HAYOPCPAGO = 7;    //Hay opciones de pago;	

        /// <summary>
        /// Capacity in characters for response StringBuilders. Passing the same number as the size
        /// argument keeps the library's limit equal to the buffer actually allocated.
        /// </summary>
        public const int TAM_BUFFER_RESP = 10240;             // Tamaño utilizado para los buffer de respuesta
        /// <summary>
        /// Twenty times the ordinary size (20 × 10240 = 204800), for query responses larger than a
        /// normal operation answer.
        /// </summary>
        public const int TAM_BUFFER_RESP_CONSULTAS = 204800;  // Tamaño utilizado para los buffer de respuesta de las consultas

        #endregion

        #region IMPORTACIÓN FUNCIONES DE LA DLL
        // Inicializa la dll
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllIniTpvpcLatente(string cComercio, string cTerminal, string cClaveFirma,
                                            string cConfPuerto, string cVersion);

        // Inicializa la dll con usuario
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllIniTpvpcLatenteExt(string cUsuario, string cClave, string cModo);

        // Detiene la dll
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllParaTpvpcLatente();             

        #endregion

        #region DEFINICIÓN DELEGADOS PARA CALLBACKS
        /// <summary>
        /// Definición delegado del evento
        /// </summary>
        /// <param name="idEvento">Identificador de evento</param>
        private delegate void EventosLibTPVPCLatente(int idEvento);
        // Delegado para callback a llamada en los eventos
        public CapturaEventoDelegado m_fnEvento = null;

        /// <summary>
        /// Kept in a field rather than a local variable. The native library holds a pointer to this
        /// delegate after registration, and the field keeps the delegate reachable for as long as
        /// this instance is, so the garbage collector does not reclaim it while callbacks can still
        /// arrive.
        /// </summary>
        private EventosLibTPVPCLatente m_oEventosTpvpc;

        #endregion DEFINICIÓN DELEGADOS PARA CALLBACKS

        #region Constructor
        /// <summary>
        /// Construction has a side effect on the native library: it registers RecibeEventoTpvpc as
        /// the event callback. m_fnEvento starts null, so events that arrive before a handler is
        /// assigned are ignored.
        /// </summary>
        public ClsTpvpcLatente()
        {
            //Delegado que escucha los eventos de la DLL
            m_oEventosTpvpc = new EventosLibTPVPCLatente(RecibeEventoTpvpc);

            // EVENTOS                    
            // Cuando la funcion es fnDllFuncionEvento se funciona con CallBacks
            fnDLLFuncionEvento(m_oEventosTpvpc);

        }
        #endregion Constructor

        #region EVENTOS
        /// <summary>
        /// Método que gestiona la llamada a eventos de la DLL
        /// </summary>
        /// <param name="idEvento">Identificador de evento</param>
        private void RecibeEventoTpvpc(int idEvento)
        {
            // The catch swallows any exception thrown by the handler, so none propagates back into
            // the native caller.
            try
            {
                // The null check lets events arrive before a subscriber is set, or with none at
                // all.
                if (m_fnEvento != null)
                {
                    m_fnEvento(idEvento);
                }
            }
            catch (Exception)            
            {

            }
        }
        #endregion EVENTOS

        /// <summary>
        ///     Genera un XML con la configuración necesaria para la realización de las operaciones contables.
        /// </summary>
        /// <returns></returns>
        public string montaXmlPetConfig()
        {
            // Builds the configuration XML by string concatenation in a fixed order: access block,
            // modo, optional timeout, optional device block, each value escaped as XML text. The
            // Length tests rely on the fields holding strings; setting any of these properties to
            // null makes this method throw NullReferenceException.
            string sXmlOper = "";

            sXmlOper = "<TPVPC_LATENTE>";
            sXmlOper += "<datosConf>";
            // User access wins. When Usuario is non-empty, the merchant fields are ignored even if
            // they are filled.
            if (m_strUsuario.Length > 0)   // Datos para acceso usuario
            {
                // ClaveUsuario has no check of its own, so an empty one still produces
                // <clave></clave>.
                sXmlOper += "<accesoUsuario>";
                sXmlOper += "<usuario>";
                sXmlOper += SecurityElement.Escape(m_strUsuario);
                sXmlOper += "</usuario>";

                sXmlOper += "<clave>";
                sXmlOper += SecurityElement.Escape(m_strClaveUsr);
                sXmlOper += "</clave>";
                sXmlOper += "</accesoUsuario>";
            }
            else if (m_strComercio.Length > 0) // Datos de comercio
            {
                // Terminal and ClaveFirma are written without checks, so an empty value still
                // yields its element, empty.
                sXmlOper += "<datosComercio>";
                sXmlOper += "<comercio>";
                sXmlOper += SecurityElement.Escape(m_strComercio);
                sXmlOper += "</comercio>";
                sXmlOper += "<terminal>";
                sXmlOper += SecurityElement.Escape(m_strTerminal);
                sXmlOper += "</terminal>";
                sXmlOper += "<clave>";
                sXmlOper += SecurityElement.Escape(m_strClaveFirma);
                sXmlOper += "</clave>";
                sXmlOper += "</datosComercio>";
            }
            else
            {
                // Reached when both Usuario and Comercio are empty. No partial XML is returned;
                // the caller gets this exception instead.
                throw (new Exception("Datos de configuración no validos, se debe especificar Usuario o Comercio"));
            }

            // modo is written even when Modo is empty, giving <modo></modo>.
            sXmlOper += "<modo>";           // Siempre presente
            sXmlOper += SecurityElement.Escape(m_strModo);  
            sXmlOper += "</modo>";

            // An empty TimeOut leaves the element out rather than sending an empty one.
            if (m_strTimeOut.Length > 0)    // Cuando se omite se usa el valor por defecto
            {
                sXmlOper += "<timeout>";
                sXmlOper += SecurityElement.Escape(m_strTimeOut);
                sXmlOper += "</timeout>";
            }
                        
            // Version and TimeOutIni are read only inside this block. When ConfPuertoDisp is empty
            // they are ignored even if set.
            if (m_strConfPuerto.Length > 0) // Configuración de puerto para la inicialización de los dispositivos
            {
                sXmlOper += "<confDispositivo>";
                sXmlOper += "<puerto>";
                sXmlOper += SecurityElement.Escape(m_strConfPuerto);
                sXmlOper += "</puerto>";
                // Version has no check of its own. With ConfPuertoDisp "X" and no version, the
                // block contains <puerto>X</puerto><version></version>.
                sXmlOper += "<version>";
                sXmlOper += SecurityElement.Escape(m_strVersion);
                sXmlOper += "</version>";
                // timeoutIni needs both a non-empty port and a non-empty TimeOutIni; otherwise
                // confDispositivo closes without it.
                if (m_strTimeOutIni.Length > 0)     // Timeout configuración inicial
                {
                    sXmlOper += "<timeoutIni>";
                    sXmlOper += SecurityElement.Escape(m_strTimeOutIni);
                    sXmlOper += "</timeoutIni>";
                } 
                sXmlOper += "</confDispositivo>";
            }
            
            sXmlOper += "</datosConf>";
            sXmlOper += "</TPVPC_LATENTE>";

            // Example: Usuario "", Comercio "123", Terminal "1", ClaveFirma "k", Modo "1", TimeOut
            // "30000" and ConfPuertoDisp "" give
            // <TPVPC_LATENTE><datosConf><datosComercio><comercio>123</comercio><terminal>1</terminal><clave>k</clave></datosComercio><modo>1</modo><timeout>30000</timeout></datosConf></TPVPC_LATENTE>.
            return sXmlOper;
        }
       
        /// <summary>
        /// Identificador de comercio.
        /// </summary>
        public string Comercio
        {
            get { return m_strComercio; }
            set { m_strComercio = value; }
        }
        /// <summary>
        /// Starts as "" so the Length test in montaXmlPetConfig works before any assignment. It
        /// only matters when Usuario is empty, and then a non-empty value selects the merchant
        /// block.
        /// </summary>
        private string m_strComercio = "";

        /// <summary>
        /// Terminal del comercio
        /// </summary>
        public string Terminal
        {
            get { return m_strTerminal; }
            set { m_strTerminal = value; }
        }
        /// <summary>
        /// Read only inside the merchant block of montaXmlPetConfig.
        /// </summary>
        private string m_strTerminal = "";

        /// <summary>
        /// Propiedad de clave de firma del comercio
        /// </summary>
        public string ClaveFirma
        {
            get { return m_strClaveFirma; }
            set { m_strClaveFirma = value; }
        }
        /// <summary>
        /// Sent as the clave of the merchant block; it is unused when user access is chosen.
        /// </summary>
        private string m_strClaveFirma = "";

        /// <summary>
        /// Propiedad ConfPuerto
        /// </summary>
        public string ConfPuertoDisp
        {
            get { return m_strConfPuerto; }
            set { m_strConfPuerto = value; }
        }
        /// <summary>
        /// A non-empty value adds the device block to the configuration XML and brings Version and
        /// TimeOutIni with it.
        /// </summary>
        private string m_strConfPuerto = "";

        /// <summary>
        /// Propiedad version
        /// </summary>
        public string Version
        {
            get { return m_strVersion; }
            set { m_strVersion = value; }
        }
        /// <summary>
        /// Written only inside the device block, and empty if never set.
        /// </summary>
        private string m_strVersion = "";

        /// <summary>
        /// Usuario
        /// </summary>
        public string Usuario
        {
            get { return m_strUsuario; }
            set { m_strUsuario = value; }
        }
        /// <summary>
        /// Its Length decides the access mode: any non-empty value makes montaXmlPetConfig send
        /// user credentials and skip the merchant data.
        /// </summary>
        private string m_strUsuario = "";

        /// <summary>
        /// Clave del usuario.
        /// </summary>
        public string ClaveUsuario
        {
            get { return m_strClaveUsr; }
            set { m_strClaveUsr = value; }
        }
        /// <summary>
        /// Sent only together with a non-empty Usuario.
        /// </summary>
        private string m_strClaveUsr = "";

        /// <summary>
        /// The only setting montaXmlPetConfig always writes, whatever its value.
        /// </summary>
        private string m_strModo = "";

        /// <summary>
        /// Modo de funcionamiento
        /// puede ser transparente latente o interfaz de usuario
        /// </summary>
        public string Modo
        {
            get { return m_strModo; }
            set { m_strModo = value; }
        }

        /// <summary>
        /// TimeOut. Tiempo máximo de espera en milisegundos, hasta esperar respuesta del TPV y error por TimeOut.
        /// Si no se especifica esta propiedad, mantendrá el valor anterior o el existente si es la primera vez que se configura.
        /// </summary>
        public string TimeOut
        {
            get { return m_strTimeOut; }
            set { m_strTimeOut = value; }
        }
        /// <summary>
        /// Passed through as text with no numeric check; empty means the timeout element is
        /// omitted.
        /// </summary>
        private string m_strTimeOut = "";

        /// <summary>
        /// TimeOut. Tiempo máximo de espera en milisegundos, hasta esperar respuesta del TPV y error por TimeOut.
        /// durante la inicialización
        /// </summary>
        public string TimeOutIni
        {
            get { return m_strTimeOutIni; }
            set { m_strTimeOutIni = value; }
        }
        /// <summary>
        /// Sent only when both this and ConfPuertoDisp are non-empty.
        /// </summary>
        private string m_strTimeOutIni = "";

        /// <summary>
        /// Ejecuta una operacion CAT modo manual de pago con tarjeta (extendida).
        /// </summary>
        /// <param name="cTarjeta">Tarjeta en texto</param>
        /// <param name="cCaducidad">Fecha caducidad tarjeta</param>
        /// <param name="cCVC2">CVC2</param>
        /// <param name="cImporte">Importe con 2 dígitos decimales</param>
        /// <param name="cFactura">Referencia de la operacion</param>
        /// <param name="cTipoOper">Tipo de operación
        /// CONSTANTES DE CONFIGURACIÓN DE LA DLL:
        /// PIN_PAD="0"
        /// CAT="1"
        /// </param>
        /// <param name="cXMLResp">Respuesta de la operación en formato XML</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>Código de retorno de la operacion</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperManualExt(string cTarjeta, string cCaducidad, string cCVC2, string cImporte, string cFactura,
                                                string cTipoOper, System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Ejecuta una operación de pago con tarjeta utilizando el PINPAD.
        /// </summary>
        /// <param name="cImporte">Importe de la operación</param>
        /// <param name="cFactura">Referencia de la operación</param>
        /// <param name="cTipoOper">Tipo de operación
        /// CONSTANTES DE CONFIGURACIÓN DE LA DLL:
        /// PIN_PAD="0"
        /// CAT="1"
        /// </param>
        /// <returns>Código de retorno</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperPinPadExt(string cImporte, string cFactura, string cTipoOper);

        /// <summary>
        /// Recibe los distintos eventos que produce la dll
        /// </summary>
        /// <param name="callback">Callback sobre los eventos</param>
        /// <returns>0 correcto</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDLLFuncionEvento(System.MulticastDelegate callback);

        /// <summary>
        /// Recupera el resultado de la ultima operación realizada
        /// </summary>
        /// <param name="cXMLResp">Respuesta de la operación en formato XML</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>0 correcto</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllGetResultOper(System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Realiza una operación contable sobre una operación original
        /// </summary>
        /// <param name="cNumPedido">Identificador de comercio</param>
        /// <param name="cRTSOriginal">Respuesta original de la operación</param>
        /// <param name="cImporte">Importe de la operación contable</param>
        /// <param name="cFactura">Número de referencia del comercio</param>
        /// <param name="cTipoOper">Tipo de operación</param>
        /// <param name="cXMLResp">XML con los datos de la respuesta de la operación</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>Código de respuesta de la operación</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperComContable(string cNumPedido, string cRTSOriginal, string cImporte, string cFactura,
                                                    string cTipoOper, System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Realiza una operación contable en el TPV utilizando su número de terminal
        /// </summary>
        /// <param name="cNumTerminal">Terminal del comercio</param>
        /// <param name="cNumPedido">Identificador de comercio</param>
        /// <param name="cRTSOriginal">Respuesta original de la operación a retornar</param>
        /// <param name="cImporte">Importe de la operación contable</param>
        /// <param name="cFactura">Número de referencia del comercio</param>
        /// <param name="cTipoOper">Tipo de operación</param>
        /// <param name="cXMLResp">XML con los datos de la respuesta de la operación</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>Código de respuesta de la operación</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperComContableTerminal(string cNumTerminal, string cNumPedido, string cRTSOriginal, string cImporte, string cFactura,
                                                    string cTipoOper, System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Recupera de la base de datos los productos TaxFree (deberá hacerse siempre que se inicialice TaxFree)
        /// </summary>
        /// <param name="cXMLResp">Buffer con la respuesta de la operación. Debe tener un tamaño adecuado al número de productos.</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        /// <returns>Resultado de la consulta (OK o error)</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDLLConsultaProductosTaxFree(System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Operación TaxFree
        /// </summary>
        /// <param name="cCodProd1">Código del producto</param>
        /// <param name="cCantProd1">Cantidad del producto continguida</param>
        /// <param name="cImporteProd1">Importe del producto</param>
        /// <param name="cCodProd2">Código del producto</param>
        /// <param name="cCantProd2">Cantidad del producto continguida</param>
        /// <param name="cImporteProd2">Importe del producto</param>
        /// <param name="cCodProd3">Código del producto</param>
        /// <param name="cCantProd3">Cantidad del producto continguida</param>
        /// <param name="cImporteProd3">Importe del producto</param>
        /// <param name="cImporte">Importe total</param>
        /// <param name="cIdentificadorRTS">Identificador de la transacción</param>
        /// <param name="cXMLResp">XML con la respuesta</param>
        /// <param name="iTamMaxResp">Tamaño buffer autoalocado.</param>
        /// <returns></returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDLLOperTaxFree(string cCodProd1, string cCantProd1, string cImporteProd1,
                                        string cCodProd2, string cCantProd2, string cImporteProd2,
                                        string cCodProd3, string cCantProd3, string cImporteProd3,
                                        string cImporte, string cIdentificadorRTS,
                                        System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Operación TaxFree usando el método de calculo interno (Compuesto por 3 llamadas en secuencia a la función original).
        /// </summary>
        /// <param name="cCantProd">Cantidad del producto continguida</param>
        /// <param name="cPais">Código ISO del país</param>
        /// <param name="cImporte">Importe total</param>
        /// <param name="cIdentificadorRTS">Identificador de la transacción</param>
        /// <param name="cXMLResp">XML con la respuesta</param>
        /// <param name="iTamMaxResp">Tamaño buffer autoalocado.</param>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDLLOperTaxFreeInterno(string cCantProd, string cPais, string cImporte, string cIdentificadorRTS,
                                                System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Realiza una operación TAX-FREE
        /// </summary>
        /// <param name="cDescProd1">Descripción del producto</param>
        /// <param name="cCantProd1">Cantidad del producto</param>
        /// <param name="cTipoIva1">Tipo de IVA del producto página 52 Manual del integrador Latente</param>
        /// <param name="cImporteProd1">Importe del producto</param>
        /// <param name="cDescProd2">Descripción del producto</param>
        /// <param name="cCantProd2">Cantidad del producto</param>
        /// <param name="cTipoIva2">Tipo de IVA del producto página 52 Manual del integrador Latente</param>
        /// <param name="cImporteProd2">Importe del producto</param>
        /// <param name="cDescProd3">Descripción del producto</param>
        /// <param name="cCantProd3">Cantidad del producto</param>
        /// <param name="cTipoIva3">Tipo de IVA del producto página 52 Manual del integrador Latente</param>
        /// <param name="cImporteProd3">Importe del producto</param>
        /// <param name="cPais">Código ISO del país</param>
        /// <param name="cImporte">Importe total</param>
        /// <param name="cIdentificadorRTS">Identificador de la transacción</param>
        /// <param name="cXMLResp">XML con la respuesta</param>
        /// <param name="iTamMaxResp">Tamaño buffer autoalocado.</param>
        /// <returns></returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDLLOperTaxFreeMultiIVA(string cDescProd1, string cCantProd1, string cTipoIva1, string cImporteProd1,
                                                    string cDescProd2, string cCantProd2, string cTipoIva2, string cImporteProd2,
                                                    string cDescProd3, string cCantProd3, string cTipoIva3, string cImporteProd3,
                                                    string cPais, string cImporte, string cIdentificadorRTS,
                                                    System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Realiza una nueva operación sobre la pre-autorización especificada. (Tarjeta extendida)
        /// </summary>
        /// <param name="cReferencia">Referencia del elemento anulado</param>
        /// <param name="cNumPedido">Número de operación del comercio asociada a la operación</param>
        /// <param name="cRTSOriginal">Información para anulaciones</param>
        /// <param name="cImporte">Importe de la operación sujeta a anulación</param>
        /// <param name="cFactura">Número de factura</param>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        /// <returns>Resultado de la operación (OK o error)</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllComContableTrjExt(string cReferencia, string cNumPedido, string cRTSOriginal, string cImporte,
                                                    string cFactura, System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Actualiza el estado de la transacción de una anulación a partir de cTokenRec. Si no existe dicho token 
        /// o la transacción no está en estado para anular, se devuelve un error y el estado de la transacción (cXMLResp) no se actualiza.
        /// </summary>
        /// <param name="cImporte">Importe de la operación sujeta a anulación</param>
        /// <param name="cFactura">Número de factura</param>
        /// <param name="cNumPedido">Número de operación del comercio asociada a la operación</param>
        /// <param name="cRTSOriginal">Información para anulaciones</param>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        /// <returns>Resultado de la operación (OK o error)</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllComContableTrj(string cImporte, string cFactura, string cNumPedido, string cRTSOriginal,
                                        System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Actualiza el estado de la transacción mediante DCC a partir de cTokenRec. Si no existe dicho token 
        /// o la transacción no está en estado para anular, se devuelve un error y el estado de la transacción (cXMLResp) no se actualiza.
        /// </summary>
        /// <param name="cCodDivisa">Divisa seleccionada en el caso de dcc</param>
        /// <param name="cReferencia">Referencia del elemento anulado</param>
        /// <param name="cImporte">Importe de la anulación</param>
        /// <param name="cFactura">Número de factura</param>
        /// <param name="cNumPedido">Número de operación del comercio asociada a la operación</param>
        /// <param name="cRTSOriginal">Información para anulaciones</param>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        /// <returns>Resultado de la operación (OK o error)</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllComContableTrjDCC(string cCodDivisa, string cReferencia, string cImporte, string cFactura, string cNumPedido, string cRTSOriginal,
                                                System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Realiza una devolución sin referencia a un pago anterior.
        /// </summary>
        /// <param name="cImporte">Importe de la operación sujeta a anulación</param>
        /// <param name="cFactura">Número de factura</param>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        /// <returns>Resultado de la operación (OK o error)</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllDevSinOrigTrj(string cImporte, string cFactura, System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Realiza una devolución sin referencia a un pago anterior usando DCC.
        /// </summary>
        /// <param name="cDivisa">Divisa en la que se pide la devolución</param>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        /// <returns>Resultado de la operación (OK o error)</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllDevSinOrigTrjDCC(string cDivisa, System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Realiza una devolución sin referencia a un pago anterior. Se utiliza modo Interfaz de Usuario en lugar de PinPad.
        /// </summary>
        /// <param name="cTarjeta">Tarjeta en texto</param>
        /// <param name="cCaducidad">Fecha caducidad tarjeta</param>
        /// <param name="cImporte">Importe de la devolución</param>
        /// <param name="cFactura">Número de factura</param>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        /// <returns>Código de retorno</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperDevSinOrig(string cTarjeta, string cCaducidad, string cImporte, string cFactura, System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Realiza una devolución sin referencia a una operación.
        /// </summary>
        /// <param name="cDivisa">Divisa en la que se pide la devolución</param>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        /// <returns>Resultado de la operación (OK o error)</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperDevSinOrigDCC(string cDivisa, System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Aborta la ultima operación que se esta ejecutando
        /// </summary>
        /// <returns>Código de retorno de la operacion</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllCancelaOperPinPad();


        /// <summary>
        /// Realiza una consulta de operaciones
        /// </summary>
        /// <param name="cNumPedido">Número de operación del comercio asociado a la operación. Si se deja en blanco no se aplica al filtro.</param>
        /// <param name="cRTS">Firma de la operación. Si se deja en blanco no se aplica al filtro.</param>
        /// <param name="cFactura">Número de referencia que identifica la operación. Si se deja en blanco no se aplica al filtro.</param>
        /// <param name="cFechaIni">Fecha inicial de la búsqueda. Formato AAAAMMDD</param>
        /// <param name="cFechaFin">Fecha final de la búsqueda. Formato AAAAMMDD</param>
        /// <param name="cTipo">1:Solo consultas de operaciones de pago. 2:Solo consulta anulaciones. 3:Todos los tipos visibles</param>
        /// <param name="cResultado">0: Solo pagos correctos. 1: Solo pagos anulados. 2: Solo pagos denegados por el autorizador. 3:Todos los resultados visibles</param>
        /// <param name="cNumPagina">Página de resultados solicitados (a partir de 1)</param>
        /// <param name="cXMLResp">Fichero de respuesta a la consulta</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperConsulta(string cNumPedido, string cRTS, string cFactura, string cFechaIni, string cFechaFin,
                                            string cTipo, string cResultado, string cNumPagina,
                                            System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Indica a la dll si se continúa con la operación solicitada.
        /// </summary>
        /// <param name="bContOper">Indica si se continúa con la operación</param>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        /// <returns>Código de retorno</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDLLContPeticionOperacion(bool bContOper, System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Realiza una operación contable de pago por terminal tipo archivo.
        /// </summary>
        /// <param name="cNumPedido">Número de operación del comercio (Obligatorio)</param>
        /// <param name="cRTSOriginal">Referencia a la operación original (Obligatorio)</param>
        /// <param name="cFactura">Referencia asociada a la operación (Opcional)</param>
        /// <param name="cXMLResp">Respuesta a la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperPagoTjtArchivo(string cNumPedido, string cRTSOriginal, string cFactura,
                                            System.Text.StringBuilder cXMLResp, int iTamMaxResp);



        /// <summary>
        /// Realiza una operación contable por una operación PreAutorizada ya validada.
        /// </summary>
        /// <param name="cNumPedido">Identificador de comercio (Obligatorio)</param>
        /// <param name="cRTSOriginal">Referencia a la operacion original (Obligatorio)</param>
        /// <param name="cImporte">Nuevo importe de la operacion contable (Obligatorio)</param>
        /// <param name="cFactura">Referencia de la operación (Opcional)</param>
        /// <param name="cXMLResp">XML con la respuesta</param>
        /// <param name="iTamMaxResp">Tamaño buffer</param>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperReempPreaut(string cNumPedido, string cRTSOriginal, string cImporte, string cFactura,
                                                System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Envía los totales de operaciones realizadas en el día. Puede solicitarse el desglose de operaciones por tarjeta.
        /// </summary>
        /// <param name="cFecha">Fecha de la operación</param>
        /// <param name="cDesgloseVM">0 (No) o 1 (Si). Indica si se desea el desglose para tarjetas Visa y Mastercard</param>
        /// <param name="cDesgloseMarcas">0 (No) o 1 (Si). Indica si se desea el desglose para tarjetas que no son Visa o Maestro</param>
        /// <param name="cXMLResp">Respuesta XML</param>
        /// <param name="iTamMaxResp">Tamaño máximo del XML de respuesta</param>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperTotales(string cFecha, string cDesgloseVM, string cDesgloseMarcas,
                                        System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Realiza una operación con DCC con tarjeta extendida 
        /// </summary>
        /// <param name="cCodDivisa">Divisa a convertir</param>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        /// <returns>Código de retorno</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperManualDCC(string cCodDivisa, System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Realiza una operación contable con DCC
        /// </summary>
        /// <param name="cCodDivisa">Divisa a convertir</param>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        /// <returns>Código de retorno</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperComContableDCC(string cCodDivisa, System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Valida la privacidad a partir de cTokenRec. Devuelve un error si se produce un fallo en la validación del token.
        /// </summary>
        /// <param name="cResp">Respuesta de la operación en formato XML</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>Código de retorno</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllLecturaToken(System.Text.StringBuilder cResp, int iTamMaxResp);

        /// <summary>
        /// Decodifica la privacidad intentando quitar las 19 primeras posiciones de la tarjeta. Retorna la transacción y la privacidad que se haya podido desenmascarar.
        /// </summary>
        /// <param name="cResp">Respuesta de la operación en formato XML</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>Código de retorno</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllLecturaPrivada(System.Text.StringBuilder cResp, int iTamMaxResp);

        /// <summary>
        /// Invoca la actualización de la versión. También consulta la versión vigente. El resultado es incorporado al Xml de respuesta de la función.
        /// </summary>
        /// <param name="cXMLResp">Respuesta de la operación en formato XML</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>Código de retorno</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnValidaReqActualizacion(System.Text.StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        ///     Trata las opciones de pago introducidas por el usuario.
        /// </summary>
        /// <param name="cOpcionPago">
        /// 	Opción de pago del cliente
        /// 	"1": Euros
        /// 	"2": Divisa Elegida
        /// 	Otro: Valor incorrecto.
        /// </param>
        /// <param name="cXMLResp">XML con la respuesta generada.</param>
        /// <param name="iTamMaxResp">Longitud del XML con la respuesta</param>
        /// <returns>Código de retorno</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDLLTrataOpcionesPago(string cOpcionPago, StringBuilder cXMLResp, int iTamMaxResp);


        /// <summary>
        /// Indica a la DLL el entorno sobre el que hay que trabajar.
        /// </summary>
        /// <param name="cEntorno">Entorno de trabajo: </param>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern void fnDllSetEntorno(string cEntorno);


        /// <summary>
        /// Realiza una operación de pago.
        /// </summary>
        /// <param name="cImporte">Importe de la operación</param>
        /// <param name="cFactura">Referencia de la operación</param>
        /// <param name="cTipoOper">Tipo de operación
        /// CONSTANTES DE CONFIGURACIÓN DE LA DLL:
        /// PIN_PAD="0"
        /// CAT="1"
        /// </param>
        /// <param name="cXMLResp">Respuesta de la operación en formato XML</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>Código de retorno de la operacion</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperPinPad(string cImporte, string cFactura, string cTipoOper,
                                            System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Realiza una operación de pago PINPAD con AFT.
        /// </summary>
        /// <param name="cImporte">Importe de la operación</param>
        /// <param name="cFactura">Referencia de la operación</param>
        /// <param name="cTipoOper">Tipo de operación</param>
        /// <param name="cDatosAFT">Datos del cliente y producto para la operación</param>
        /// <param name="cXMLResp">Respuesta de la operación en formato XML</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>Código de retorno de la operacion</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperPinPadAFT(string cImporte, string cFactura, string cTipoOper, string cDatosAFT,
                                                System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Realiza una operación de pago PINPAD usando DCC
        /// </summary>
        /// <param name="cImporte">Importe solicitado en euros</param>
        /// <param name="cFactura">Referencia de la operación</param>
        /// <param name="cTipoOper">Tipo de operación</param>
        /// <param name="cCodDivisa">Divisa para recibir el importe con el cambio</param>
        /// <param name="cXMLResp">Respuesta de la operación en formato XML</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>Código de retorno de la operacion</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperPinPadDCC(string cImporte, string cFactura, string cTipoOper, string cCodDivisa,
                                            System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Realiza una operación de pago manual
        /// </summary>
        /// <param name="cImporte">Importe de la operación</param>
        /// <param name="cFactura">Referencia de la operación</param>
        /// <param name="cTipoOper">Tipo de operación</param>
        /// <param name="cXMLResp">Respuesta de la operación en formato XML</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>Código de retorno</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperManual(string cImporte, string cFactura, string cTipoOper,
                                        System.Text.StringBuilder cXMLResp, int iTamMaxResp);
        /// <summary>
        /// Anulación de una Preautorización 
        /// </summary>
        /// <param name="cNumPedido">Identificador de comercio</param>
        /// <param name="cRTSOriginal">Información para anulaciones</param>
        /// <param name="cFactura">Referencia del comercio</param>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="iTamMaxResp">Tamaño del XML de respuesta</param>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperAnulPreaut(string cNumPedido, string cRTSOriginal, string cFactura,
                                                System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        /// <summary>
        /// Captura la clave pública del disp. Criptográfico en la posición configurada en el fichero inicial.
        /// </summary>
        /// <returns>Resultado de la operación</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllGetCSB();


        /// <summary>
        /// Devuelve el número de serie lógico y Id del dispositivo (cNumSerie)
        /// </summary>
        /// <param name="cNumSerie">Id del dispositivo</param>
        /// <param name="iTamMax">Tamaño buffer</param>
        /// <returns>Resultado de la operación ok, o error</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllGetNumSerieLogico(System.Text.StringBuilder cNumSerie, int iTamMax);


        /// <summary>
        /// Devuelve el número de serie físico o lógico en función de los valores del fichero inicial y si el dispositivo es v2 (cNumSerie)
        /// </summary>
        /// <param name="cNumSerie">Id del dispositivo</param>
        /// <param name="iTamMax">Tamaño buffer</param>
        /// <returns>Resultado de la operación ok, o error</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllGetNumSerieFisico(System.Text.StringBuilder cNumSerie, int iTamMax);

        /// <summary>
        /// Genera el recibo en una operación y retorna los datos en base64
        /// </summary>
        /// <param name="cXMLResp">Respuesta de la operación en XML</param>
        /// <param name="base64Receipt">Parametro devolución base64 recibo</param>
        /// <param name="iTamMaxbase64Receipt">Longitud del buffer base64Receipt</param>
        /// <param name="nombreComercio">Nombre del comercio para el que se retorna el recibo</param>
        /// <param name="bIsClient">Indica si se devuelve el ticket de cliente (true), o el de comercio (falso)</param>
        /// <returns>Resultado de la operación ok, o error</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllGenerateReceipt(string cXMLResp, System.Text.StringBuilder base64Receipt, int iTamMaxbase64Receipt, 
                                                    string nombreComercio, bool bIsClient);

        /// <summary>
        /// Realiza una operación de pago recurrente utilizando el token previamente almacenado
        /// No actualiza los parámetros de actualización en el retorno
        /// </summary>
        /// <param name="cTokenRec">Token de privacidad</param>
        /// <param name="cImporte">Importe de la operación</param>
        /// <param name="cFactura">Referencia de la operación</param>
        /// <param name="cXMLResp">Respuesta de la operación en formato XML</param>
        /// <param name="iTamMaxResp">Tamaño máximo del response</param>
        /// <returns>Código de retorno de la operacion</returns>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern int fnDllOperRecurrente(string cTokenRec, string cImporte, string cFactura,
                                        System.Text.StringBuilder cXMLResp, int iTamMaxResp);

        #region FUNCIONES DLL EN DESUSO
        /// <summary>
        /// No se usa
        /// </summary>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern void fnDllActivaRecurrente();

        /// <summary>
        /// No se usa
        /// </summary>
        [DllImport("dllTpvpcLatente.dll")]
        public static extern void fnDllDesActivaRecurrente();
        #endregion
    }
}
