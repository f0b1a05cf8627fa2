/*
 * Gives managed code access to the signature pad's native library as static P/Invoke declarations.
 * The StringBuilder arguments are buffers the native side can read or fill, and the capture call
 * also takes a length and two timing values.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace ClienteTpvpcLatente
{
    class ClsBoligrafo
    {
        [DllImport("DigFirmC.dll")]
        public static extern int iniciaProcesoFirma(StringBuilder comercio, StringBuilder terminal, StringBuilder constructor, StringBuilder numoperacion, StringBuilder timestamp, StringBuilder ccomercio);
        [DllImport("DigFirmC.dll")]
        public static extern int inicializaBoligrafo();
        [DllImport("DigFirmC.dll")]
        public static extern int capturaFirma(int longitud, StringBuilder cadenaFirma, int iTimeOut, int iTimeUp);
        [DllImport("DigFirmC.dll")]
        public static extern int capturarEnviarFirma(int iTimeOut, int iTimeUp);
        [DllImport("DigFirmC.dll")]
        public static extern int definirWebServiceURL(string strURL);
    }
}
