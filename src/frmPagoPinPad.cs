/*
 * A Windows Forms screen that runs card payment operations against a PIN pad or with keyed card
 * data. It calls either a COM/ActiveX object (m_tpvpcImplantado) or static native wrappers on
 * ClsTpvpcLatente, and m_bIntActiveX chooses between them on every call. Synchronous buttons get
 * an integer code, where 0 means success, plus an XML response, and print that XML into txtResult
 * with one tag per line. The asynchronous operation returns at once and reports progress later
 * through ActiveX events or a callback marshalled into CapturaEventoTPVPC_Latente. The last
 * response stays in m_sXmlResp (or on screen) and later tax-free and pen-signature steps parse it,
 * so they depend on an earlier operation having filled it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DLLTPVPCLATENTELib;

namespace ClienteTpvpcLatente
{
    public partial class frmPagoPinPad : Form
    {
        /// <summary>
        /// Prefix to which firmaBoligrafo appends "/firma/services/SerClsWSFirma" to form the
        /// signature web service address.
        /// </summary>
        private string m_strEntorno;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtImporte;
		private System.Windows.Forms.TextBox txtFactura;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnPago;
		private System.ComponentModel.Container components = null;
		public System.Windows.Forms.TextBox txtResult;
        /// <summary>
        /// Holds the XML of the latest response. It is preallocated to TAM_BUFFER_RESP because the
        /// native calls write into it with that same size passed as the limit. btnPago_Click and
        /// btnOperAsinc_Click replace it with a fresh builder, and the ActiveX branches of the
        /// follow-up steps empty it with Length = 0 before appending, so earlier responses are not
        /// concatenated.
        /// </summary>
        private System.Text.StringBuilder m_sXmlResp = new System.Text.StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);
		/// <summary>
		/// Mirror of checkBox1; it is written and read only inside checkBox1_CheckedChanged.
		/// </summary>
		private bool m_bRecurrente;
        /// <summary>
        /// Load reads its Modo, the native asynchronous path stores the event callback in its
        /// m_fnEvento, and btnTaxFree_Click hands it to the tax-free form.
        /// </summary>
        public ClsTpvpcLatente m_clsTpvpc;
        /// <summary>
        /// True routes every operation through m_tpvpcImplantado; false routes it through the
        /// static ClsTpvpcLatente functions.
        /// </summary>
        public bool m_bIntActiveX = true;
        
        /// <summary>
        /// Must be non-null whenever m_bIntActiveX is true, because each ActiveX branch
        /// dereferences it without a check.
        /// </summary>
        public DLLTPVPCLATENTELib.TpvpImplantado m_tpvpcImplantado;
        /// <summary>
        /// Guard that makes CargaEventosAX subscribe only once. Without it, every asynchronous
        /// click would add another subscription and each event would print its message repeatedly.
        /// </summary>
        private bool m_bInitEventosOk = false;
        private Button btnOperAsinc;
        /// <summary>
        /// Declared as the base type; btnTaxFree_Click picks the concrete form from the CSB value
        /// returned by the library.
        /// </summary>
        private ClsTaxFreeBase formTaxFree;
        private frmTaxFreeMultiIVA formTaxFreeMultiIVA;
        private Label lblTarjeta;
        private TextBox txtCaduc;
        private Label lblCaducidad;
        private TextBox txtCvc2;
        private Label lblCvc2;
        private TextBox txtTarjeta;
        private Button btnCancelar;
        private Button btnOperDCC;
        private TextBox txtCodDivisa;
        private Label label4;
        private Button btnPagoAplaz;
        private TextBox txtCodPlazo;
        private Label label5;
        private Button btnContOperPAN;
        /// <summary>
        /// Signature key received in the constructor and passed as the key argument of
        /// ClsBoligrafo.iniciaProcesoFirma.
        /// </summary>
        private string strClaveFirma;
        private Label label6;
        private Button button1;
        private ComboBox cmbTipoOper;
        private Label label7;
        private CheckBox checkBox1;
        private TextBox txtToken;
        private Label lblToken;
        private Button button2;
        private Button button3;
        private Button btnTaxFree;
        private Button btnTaxFreeMultiIva;
        private Label lblAFTData;
        private TextBox txtAFTData;

        public string Entorno
        {
            set { m_strEntorno = value; }
            get { return m_strEntorno; }
        }

        /// <summary>
        /// True reads the card on the PIN pad. False runs a manual operation with typed card data
        /// or a token, and Load uses it to decide which input fields are visible.
        /// </summary>
        public bool m_bUsarPinPad = true;


		/// <summary>
		/// Only the signature key comes through the constructor. m_clsTpvpc, m_tpvpcImplantado, the
		/// mode flags and Entorno are public members and must be assigned before Load and the
		/// buttons use them.
		/// </summary>
		public frmPagoPinPad(string claveFirma)
		{
			strClaveFirma = claveFirma;

			//
			// Necesario para admitir el Diseñador de Windows Forms
			//
			InitializeComponent();

		}

        /// <summary>
        /// Runs on the UI thread, queued by the BeginInvoke delegate set in btnOperAsinc_Click, and
        /// turns native event ids into status lines. Only the end-of-transaction and error events
        /// fetch the XML result; an unknown id prints its number.
        /// </summary>
        public void CapturaEventoTPVPC_Latente(int idEvento)
        {
            switch (idEvento)
            {
                case ClsTpvpcLatente.EVN_ESPTARJETA: // Esperando Tarjeta
                    txtResult.Text = txtResult.Text + "Por favor inserte, pase o introduzca tarjeta en PinPad " + "\r\n";
                    txtResult.Text = txtResult.Text + "Revise pantalla de PinPad " + "\r\n";
                    // Refresh repaints the form at once so the message is visible while the
                    // operation is still in progress.
                    this.Refresh();
                    break;
                case ClsTpvpcLatente.EVN_ACTUALIZACLAVES: // Actualizacion Claves OK
                    txtResult.Text = txtResult.Text + "Actualizacion de Claves Realizada Correctamente " + "\r\n";
                    this.Refresh();
                    break;
                case ClsTpvpcLatente.EVN_FINTRANSACCION: // Fin de transaccion
                    txtResult.Text = txtResult.Text + "Transacción Finalizada " + "\r\n";
                    this.Refresh();
                    // fnDllGetResultOper writes the final XML into m_sXmlResp, bounded by
                    // TAM_BUFFER_RESP.
                    ClsTpvpcLatente.fnDllGetResultOper(m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
                    // Breaks the XML between adjacent tags for display, e.g. "<a><b>" becomes
                    // "<a>\r\n<b>".
                    txtResult.Text = txtResult.Text + m_sXmlResp.ToString().Replace("><", ">\r\n<");
                    break;
                case ClsTpvpcLatente.EVN_LECTURAOK:
                    txtResult.Text = txtResult.Text + "La tarjeta se ha leido correctamente " + "\r\n";
                    this.Refresh();
                    break;
                case ClsTpvpcLatente.EVN_ERRORTRANSACCION: // Error
                    txtResult.Text = txtResult.Text + "Error al realizar la Transacción " + "\r\n";
                    this.Refresh();
                    ClsTpvpcLatente.fnDllGetResultOper(m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
                    txtResult.Text = txtResult.Text + m_sXmlResp.ToString().Replace("><", ">\r\n<");
                    break;
                case ClsTpvpcLatente.EVN_HAYDDCC:
                    txtResult.Text = txtResult.Text + "Esta transacción se está realizando con una tarjeta extranjera " + "\r\n";
                    txtResult.Text = txtResult.Text + "La transacción se puede realizar en la moneda del Cliente " + "\r\n";
                    this.Refresh();
                    break;
                case ClsTpvpcLatente.EVN_HAYOPCPAGO: // Ofrece Pago Diferido
                    txtResult.Text = txtResult.Text + "Transacción con opciones de pago " + "\r\n";
                    this.Refresh();
                    break;

                default:
                    txtResult.Text = txtResult.Text + "Evento capturado " + idEvento.ToString() + "\r\n";
                    this.Refresh();
                    break;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds and places the controls and wires the Click, CheckedChanged, Load and Activated
		/// handlers. Amount, invoice, card, expiry and CVC2 fields are prefilled. cmbTipoOper holds
		/// the three operation-type strings that the handlers pass to the library, and button1,
		/// btnTaxFree and btnTaxFreeMultiIva start hidden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPagoPinPad));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtImporte = new System.Windows.Forms.TextBox();
			this.txtFactura = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtResult = new System.Windows.Forms.TextBox();
			this.btnPago = new System.Windows.Forms.Button();
			this.btnOperAsinc = new System.Windows.Forms.Button();
			this.txtTarjeta = new System.Windows.Forms.TextBox();
			this.lblTarjeta = new System.Windows.Forms.Label();
			this.txtCaduc = new System.Windows.Forms.TextBox();
			this.lblCaducidad = new System.Windows.Forms.Label();
			this.txtCvc2 = new System.Windows.Forms.TextBox();
			this.lblCvc2 = new System.Windows.Forms.Label();
			this.btnCancelar = new System.Windows.Forms.Button();
			this.btnOperDCC = new System.Windows.Forms.Button();
			this.txtCodDivisa = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.btnContOperPAN = new System.Windows.Forms.Button();
			this.btnPagoAplaz = new System.Windows.Forms.Button();
			this.txtCodPlazo = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.cmbTipoOper = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.txtToken = new System.Windows.Forms.TextBox();
			this.lblToken = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.btnTaxFree = new System.Windows.Forms.Button();
			this.btnTaxFreeMultiIva = new System.Windows.Forms.Button();
			this.lblAFTData = new System.Windows.Forms.Label();
			this.txtAFTData = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(208, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Formulario Operacion PinPad";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(20, 161);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(60, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Importe : ";
			// 
			// txtImporte
			// 
			this.txtImporte.Location = new System.Drawing.Point(96, 157);
			this.txtImporte.MaxLength = 12;
			this.txtImporte.Name = "txtImporte";
			this.txtImporte.Size = new System.Drawing.Size(92, 20);
			this.txtImporte.TabIndex = 2;
			this.txtImporte.Text = "1.01";
			// 
			// txtFactura
			// 
			this.txtFactura.Location = new System.Drawing.Point(96, 183);
			this.txtFactura.MaxLength = 800;
			this.txtFactura.Name = "txtFactura";
			this.txtFactura.Size = new System.Drawing.Size(180, 20);
			this.txtFactura.TabIndex = 4;
			this.txtFactura.Text = "FAC-LATENTE";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(20, 187);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(60, 16);
			this.label3.TabIndex = 3;
			this.label3.Text = "Factura : ";
			// 
			// txtResult
			// 
			this.txtResult.BackColor = System.Drawing.Color.White;
			this.txtResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtResult.Location = new System.Drawing.Point(295, 12);
			this.txtResult.Multiline = true;
			this.txtResult.Name = "txtResult";
			this.txtResult.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtResult.Size = new System.Drawing.Size(453, 420);
			this.txtResult.TabIndex = 5;
			// 
			// btnPago
			// 
			this.btnPago.Location = new System.Drawing.Point(15, 315);
			this.btnPago.Name = "btnPago";
			this.btnPago.Size = new System.Drawing.Size(112, 39);
			this.btnPago.TabIndex = 6;
			this.btnPago.Text = "Realizar Operación";
			this.btnPago.Click += new System.EventHandler(this.btnPago_Click);
			// 
			// btnOperAsinc
			// 
			this.btnOperAsinc.Location = new System.Drawing.Point(145, 315);
			this.btnOperAsinc.Name = "btnOperAsinc";
			this.btnOperAsinc.Size = new System.Drawing.Size(112, 39);
			this.btnOperAsinc.TabIndex = 7;
			this.btnOperAsinc.Text = "Operación Asincrona";
			this.btnOperAsinc.Click += new System.EventHandler(this.btnOperAsinc_Click);
			// 
			// txtTarjeta
			// 
			this.txtTarjeta.Location = new System.Drawing.Point(96, 77);
			this.txtTarjeta.MaxLength = 19;
			this.txtTarjeta.Name = "txtTarjeta";
			this.txtTarjeta.Size = new System.Drawing.Size(124, 20);
			this.txtTarjeta.TabIndex = 9;
			this.txtTarjeta.Text = "4548810000000003";
			// 
			// lblTarjeta
			// 
			this.lblTarjeta.Location = new System.Drawing.Point(20, 75);
			this.lblTarjeta.Name = "lblTarjeta";
			this.lblTarjeta.Size = new System.Drawing.Size(60, 16);
			this.lblTarjeta.TabIndex = 8;
			this.lblTarjeta.Text = "Tarjeta : ";
			// 
			// txtCaduc
			// 
			this.txtCaduc.Location = new System.Drawing.Point(96, 103);
			this.txtCaduc.MaxLength = 4;
			this.txtCaduc.Name = "txtCaduc";
			this.txtCaduc.Size = new System.Drawing.Size(40, 20);
			this.txtCaduc.TabIndex = 11;
			this.txtCaduc.Text = "4912";
			// 
			// lblCaducidad
			// 
			this.lblCaducidad.Location = new System.Drawing.Point(20, 107);
			this.lblCaducidad.Name = "lblCaducidad";
			this.lblCaducidad.Size = new System.Drawing.Size(70, 16);
			this.lblCaducidad.TabIndex = 10;
			this.lblCaducidad.Text = "Caducidad : ";
			// 
			// txtCvc2
			// 
			this.txtCvc2.Location = new System.Drawing.Point(96, 131);
			this.txtCvc2.MaxLength = 4;
			this.txtCvc2.Name = "txtCvc2";
			this.txtCvc2.Size = new System.Drawing.Size(40, 20);
			this.txtCvc2.TabIndex = 13;
			this.txtCvc2.Text = "123";
			// 
			// lblCvc2
			// 
			this.lblCvc2.Location = new System.Drawing.Point(20, 135);
			this.lblCvc2.Name = "lblCvc2";
			this.lblCvc2.Size = new System.Drawing.Size(60, 16);
			this.lblCvc2.TabIndex = 12;
			this.lblCvc2.Text = "CVC2 : ";
			// 
			// btnCancelar
			// 
			this.btnCancelar.Location = new System.Drawing.Point(145, 360);
			this.btnCancelar.Name = "btnCancelar";
			this.btnCancelar.Size = new System.Drawing.Size(112, 39);
			this.btnCancelar.TabIndex = 14;
			this.btnCancelar.Text = "Cancela Operacion Asincrona";
			this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
			// 
			// btnOperDCC
			// 
			this.btnOperDCC.Location = new System.Drawing.Point(325, 449);
			this.btnOperDCC.Name = "btnOperDCC";
			this.btnOperDCC.Size = new System.Drawing.Size(112, 28);
			this.btnOperDCC.TabIndex = 15;
			this.btnOperDCC.Text = "Operacion DCC";
			this.btnOperDCC.Click += new System.EventHandler(this.btnOperDCC_Click);
			// 
			// txtCodDivisa
			// 
			this.txtCodDivisa.Location = new System.Drawing.Point(205, 456);
			this.txtCodDivisa.MaxLength = 12;
			this.txtCodDivisa.Name = "txtCodDivisa";
			this.txtCodDivisa.Size = new System.Drawing.Size(92, 20);
			this.txtCodDivisa.TabIndex = 17;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(126, 463);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(84, 16);
			this.label4.TabIndex = 16;
			this.label4.Text = "Cod. Divisa : ";
			// 
			// btnContOperPAN
			// 
			this.btnContOperPAN.Location = new System.Drawing.Point(454, 449);
			this.btnContOperPAN.Name = "btnContOperPAN";
			this.btnContOperPAN.Size = new System.Drawing.Size(125, 28);
			this.btnContOperPAN.TabIndex = 18;
			this.btnContOperPAN.Text = "Continua Operación";
			this.btnContOperPAN.Click += new System.EventHandler(this.btnContOperPAN_Click);
			// 
			// btnPagoAplaz
			// 
			this.btnPagoAplaz.Location = new System.Drawing.Point(325, 483);
			this.btnPagoAplaz.Name = "btnPagoAplaz";
			this.btnPagoAplaz.Size = new System.Drawing.Size(112, 28);
			this.btnPagoAplaz.TabIndex = 19;
			this.btnPagoAplaz.Text = "Aplazar Pago";
			this.btnPagoAplaz.Click += new System.EventHandler(this.btnPagoAplaz_Click);
			// 
			// txtCodPlazo
			// 
			this.txtCodPlazo.Location = new System.Drawing.Point(205, 490);
			this.txtCodPlazo.MaxLength = 12;
			this.txtCodPlazo.Name = "txtCodPlazo";
			this.txtCodPlazo.Size = new System.Drawing.Size(92, 20);
			this.txtCodPlazo.TabIndex = 21;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(92, 497);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(107, 16);
			this.label5.TabIndex = 20;
			this.label5.Text = "Cod. Aplazamiento : ";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(20, 299);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(0, 13);
			this.label6.TabIndex = 24;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(20, 360);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(107, 40);
			this.button1.TabIndex = 25;
			this.button1.Text = "Firmar con Bolígrafo";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Visible = false;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// cmbTipoOper
			// 
			this.cmbTipoOper.FormattingEnabled = true;
			this.cmbTipoOper.Items.AddRange(new object[] {
            "PAGO",
            "PREAUTORIZACION",
            "ANTICIPO_PAGO"});
			this.cmbTipoOper.Location = new System.Drawing.Point(109, 39);
			this.cmbTipoOper.Name = "cmbTipoOper";
			this.cmbTipoOper.Size = new System.Drawing.Size(157, 21);
			this.cmbTipoOper.TabIndex = 26;
			this.cmbTipoOper.Text = "PAGO";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(20, 39);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(83, 13);
			this.label7.TabIndex = 27;
			this.label7.Text = "Tipo Operación:";
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(23, 290);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(107, 17);
			this.checkBox1.TabIndex = 29;
			this.checkBox1.Text = "Pago Recurrente";
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// txtToken
			// 
			this.txtToken.Location = new System.Drawing.Point(95, 240);
			this.txtToken.MaxLength = 100;
			this.txtToken.Name = "txtToken";
			this.txtToken.Size = new System.Drawing.Size(180, 20);
			this.txtToken.TabIndex = 31;
			// 
			// lblToken
			// 
			this.lblToken.Location = new System.Drawing.Point(20, 240);
			this.lblToken.Name = "lblToken";
			this.lblToken.Size = new System.Drawing.Size(60, 16);
			this.lblToken.TabIndex = 30;
			this.lblToken.Text = "Token : ";
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(15, 405);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(112, 28);
			this.button2.TabIndex = 32;
			this.button2.Text = "Lectura Privada";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(148, 404);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(112, 28);
			this.button3.TabIndex = 33;
			this.button3.Text = "Lectura Token";
			this.button3.Click += new System.EventHandler(this.button3_Click_1);
			// 
			// btnTaxFree
			// 
			this.btnTaxFree.Location = new System.Drawing.Point(454, 483);
			this.btnTaxFree.Name = "btnTaxFree";
			this.btnTaxFree.Size = new System.Drawing.Size(125, 28);
			this.btnTaxFree.TabIndex = 22;
			this.btnTaxFree.Text = "Operación TaxFree";
			this.btnTaxFree.Visible = false;
			this.btnTaxFree.Click += new System.EventHandler(this.btnTaxFree_Click);
			// 
			// btnTaxFreeMultiIva
			// 
			this.btnTaxFreeMultiIva.Location = new System.Drawing.Point(585, 483);
			this.btnTaxFreeMultiIva.Name = "btnTaxFreeMultiIva";
			this.btnTaxFreeMultiIva.Size = new System.Drawing.Size(125, 28);
			this.btnTaxFreeMultiIva.TabIndex = 28;
			this.btnTaxFreeMultiIva.Text = "TaxFree Multi IVA";
			this.btnTaxFreeMultiIva.Visible = false;
			this.btnTaxFreeMultiIva.Click += new System.EventHandler(this.btnTaxFreeMultiIva_Click);
			// 
			// lblAFTData
			// 
			this.lblAFTData.Location = new System.Drawing.Point(20, 214);
			this.lblAFTData.Name = "lblAFTData";
			this.lblAFTData.Size = new System.Drawing.Size(60, 16);
			this.lblAFTData.TabIndex = 34;
			this.lblAFTData.Text = "AFT Data : ";
			// 
			// txtAFTData
			// 
			this.txtAFTData.Location = new System.Drawing.Point(95, 214);
			this.txtAFTData.MaxLength = 5000;
			this.txtAFTData.Name = "txtAFTData";
			this.txtAFTData.Size = new System.Drawing.Size(180, 20);
			this.txtAFTData.TabIndex = 35;
			// 
			// frmPagoPinPad
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(795, 538);
			this.Controls.Add(this.txtAFTData);
			this.Controls.Add(this.lblAFTData);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.txtToken);
			this.Controls.Add(this.lblToken);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.btnTaxFreeMultiIva);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.cmbTipoOper);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.btnTaxFree);
			this.Controls.Add(this.txtCodPlazo);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.btnPagoAplaz);
			this.Controls.Add(this.btnContOperPAN);
			this.Controls.Add(this.txtCodDivisa);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.btnOperDCC);
			this.Controls.Add(this.btnCancelar);
			this.Controls.Add(this.txtCvc2);
			this.Controls.Add(this.lblCvc2);
			this.Controls.Add(this.txtCaduc);
			this.Controls.Add(this.lblCaducidad);
			this.Controls.Add(this.txtTarjeta);
			this.Controls.Add(this.lblTarjeta);
			this.Controls.Add(this.btnOperAsinc);
			this.Controls.Add(this.btnPago);
			this.Controls.Add(this.txtResult);
			this.Controls.Add(this.txtFactura);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtImporte);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmPagoPinPad";
			this.Text = "frmPagoPinPad";
			this.Activated += new System.EventHandler(this.frmPagoPinPad_Activated);
			this.Load += new System.EventHandler(this.frmPagoPinPad_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	

        /// <summary>
        /// Enlaza una sola vez los eventos del control ActiveX con los manejadores del formulario
        /// </summary>
        private void CargaEventosAX()
        {
            // Returns early after the first successful subscription, so repeated asynchronous
            // operations reuse the same handlers.
            if (m_bInitEventosOk) return;
            // Each event maps to one handler below. FinTransaccion and Error also read the result
            // XML, while the rest only print a status line.
            m_tpvpcImplantado.EsperandoTarjeta += new TpvpImplantadoEventoHandler(tpvpcimpl_EsperandoTarjeta);
            m_tpvpcImplantado.CargandoClaves += new TpvpImplantadoEventoHandler(tpvpcimpl_CargandoClaves);
            m_tpvpcImplantado.FinTransaccion += new TpvpImplantadoEventoHandler(tpvpcimpl_FinTransaccion);
            m_tpvpcImplantado.TarjetaLeida += new TpvpImplantadoEventoHandler(tpvpcimpl_TarjetaLeida);
            m_tpvpcImplantado.Error += new TpvpImplantadoEventoHandler(tpvpcimpl_Error);
            m_tpvpcImplantado.HayDCC += new TpvpImplantadoEventoHandler(tpvpcimpl_HayDCC);
            m_tpvpcImplantado.HayOpcionesPago += new TpvpImplantadoEventoHandler(tpvpcimpl_HayOpcionesPago);
            m_bInitEventosOk = true;
        }

        /// <summary>
        /// Status line for the key-loading event of the ActiveX object.
        /// </summary>
        private void tpvpcimpl_CargandoClaves()
        {
            txtResult.Text = txtResult.Text + "Actualizacion de Claves Realizada Correctamente " + "\r\n";
            this.Refresh();
        }

        private void tpvpcimpl_DivisaSeleccionada()
        {
            txtResult.Text = txtResult.Text + "Actualizacion de Claves Realizada Correctamente " + "\r\n";
            this.Refresh();
        }

        /// <summary>
        /// Prints the error line, then fetches the result XML from ResultOper in ActiveX mode or
        /// from fnDllGetResultOper otherwise. It appends to m_sXmlResp, which btnOperAsinc_Click
        /// left empty, so only the XML from this call is shown.
        /// </summary>
        private void tpvpcimpl_Error()
        {
            txtResult.Text = txtResult.Text + "Error al realizar la Transacción " + "\r\n";
            this.Refresh();
            if (m_bIntActiveX)
            {
                m_sXmlResp.Append(m_tpvpcImplantado.ResultOper);
            }
            else
            {
                ClsTpvpcLatente.fnDllGetResultOper(m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
            }
            txtResult.Text = txtResult.Text + m_sXmlResp.ToString().Replace("><", ">\r\n<");

        }

        private void tpvpcimpl_EsperandoTarjeta()
        {
            txtResult.Text = txtResult.Text + "Por favor inserte, pase o introduzca tarjeta en PinPad " + "\r\n";
            txtResult.Text = txtResult.Text + "Revise pantalla de PinPad " + "\r\n";
            this.Refresh();
        }

        /// <summary>
        /// Same flow as tpvpcimpl_Error, but for a successfully finished transaction.
        /// </summary>
        private void tpvpcimpl_FinTransaccion()
        {
            txtResult.Text = txtResult.Text + "Transacción Finalizada " + "\r\n";
            this.Refresh();
            if (m_bIntActiveX)
            {
                m_sXmlResp.Append(m_tpvpcImplantado.ResultOper);
            }
            else
            {
                ClsTpvpcLatente.fnDllGetResultOper(m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
            }
            txtResult.Text = txtResult.Text + m_sXmlResp.ToString().Replace("><", ">\r\n<");
        }

        private void tpvpcimpl_TarjetaLeida()
        {
            txtResult.Text = txtResult.Text + "Tarjeta Leida. Procesando Peticion " + "\r\n";
            this.Refresh();
        }

        private void tpvpcimpl_HayDCC()
        {
            txtResult.Text = txtResult.Text + "Esta transacción se está realizando con una tarjeta extranjera " + "\r\n";
            txtResult.Text = txtResult.Text + "La transacción se puede realizar en la moneda del Cliente " + "\r\n";
            this.Refresh();
        }

        private void tpvpcimpl_HayDCCPinPad()
        {
            txtResult.Text = txtResult.Text + "Transacción con opciones de pago DCC" + "\r\n";
            this.Refresh();
        }

        private void tpvpcimpl_HayFirma()
        {
            txtResult.Text = txtResult.Text + "Es necesario que el Titular realizar firma en PinPad " + "\r\n";
            this.Refresh();
        }

        private void tpvpcimpl_HayOpcionesPago()
        {
            txtResult.Text = txtResult.Text + "Transacción con opciones de pago" + "\r\n";
            this.Refresh();
        }

		/// <summary>
		/// Runs a synchronous operation along one of four paths. On the PIN pad it uses
		/// OperPinPadAFT with the AFT data field. In manual mode it uses OperRecurrente when
		/// txtToken is non-empty, otherwise OperManualExt with the typed card, expiry and CVC2. The
		/// ActiveX calls return the XML through a ref string that is copied into m_sXmlResp; the
		/// native calls write into m_sXmlResp directly.
		/// </summary>
		private void btnPago_Click(object sender, System.EventArgs e)
		{
            int iRet = 0; string strXmlResp = "";
            // A fresh buffer discards the previous response, so the tax-free steps later parse
            // only this operation's XML.
            m_sXmlResp = new StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);
            txtResult.Text = "Procesando Operacion ... \r\n";
			txtResult.Text = txtResult.Text + "Revise Pantalla de PinPad ...\r\n ";
			this.Refresh();
            // The combo text ("PAGO", "PREAUTORIZACION" or "ANTICIPO_PAGO") is passed unchanged as
            // the operation type.
            string tipoOper = cmbTipoOper.SelectedItem.ToString();
            if (m_bUsarPinPad)
            {
                if (m_bIntActiveX)
                {
                    iRet = m_tpvpcImplantado.OperPinPadAFT(this.txtImporte.Text, this.txtFactura.Text, tipoOper, this.txtAFTData.Text, ref strXmlResp);
                    m_sXmlResp.Append(strXmlResp);
                }
                else
                {
                    iRet = ClsTpvpcLatente.fnDllOperPinPadAFT(this.txtImporte.Text, this.txtFactura.Text, tipoOper, this.txtAFTData.Text, m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
                }
            }
            else // Operacion Manual
            {
                // Manual mode replaces the "check the PIN pad" hint with a plain "please wait"
                // before the call.
                txtResult.Text = "Procesando Operacion ... \r\n";
                txtResult.Text = txtResult.Text + "Espere Por Favor ...\r\n ";
                if (m_bIntActiveX)
                {
                    if (txtToken.Text.Length > 0)
                    {
                        iRet = m_tpvpcImplantado.OperRecurrente(this.txtToken.Text, this.txtImporte.Text, this.txtFactura.Text, ref strXmlResp);
                    }
                    else
                    {
                        iRet = m_tpvpcImplantado.OperManualExt(this.txtTarjeta.Text, this.txtCaduc.Text, this.txtCvc2.Text,
                            this.txtImporte.Text, this.txtFactura.Text, tipoOper, ref strXmlResp);
                    } 
                    m_sXmlResp.Append(strXmlResp);
                }
                else
                {
                    if (txtToken.Text.Length > 0)
                    {
                        iRet = ClsTpvpcLatente.fnDllOperRecurrente(this.txtToken.Text, this.txtImporte.Text, this.txtFactura.Text, m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
                    }
                    else
                    {
                        iRet = ClsTpvpcLatente.fnDllOperManualExt(this.txtTarjeta.Text, this.txtCaduc.Text, this.txtCvc2.Text,
                           this.txtImporte.Text, this.txtFactura.Text, tipoOper, m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
                    }
                }
            }

            // Only a zero code prints the XML; any other value prints just the code and leaves
            // m_sXmlResp as the call left it.
            if (iRet == 0)
            {
                txtResult.Text = txtResult.Text + m_sXmlResp.ToString().Replace("><", ">\r\n<");
            }
            else
            {
                txtResult.Text = txtResult.Text + "Error al procesar la transacción. Código [" + iRet.ToString() + "]";
            }
		}

        /// <summary>
        /// Starts the operation and returns without a result; the progress lines and the final XML
        /// arrive later through events.
        /// </summary>
        private void btnOperAsinc_Click(object sender, EventArgs e)
        {
            m_sXmlResp = new StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);
            string tipoOper = cmbTipoOper.SelectedItem.ToString();
            if (m_bIntActiveX)
            {
                // The ActiveX events must be wired before the call, or the early events would have
                // no handler.
                CargaEventosAX();
                m_tpvpcImplantado.OperPinPadExt(this.txtImporte.Text, this.txtFactura.Text,tipoOper);
            }
            else
            {
                // The library callback is wrapped in BeginInvoke, which queues
                // CapturaEventoTPVPC_Latente on the form's UI thread so it can update controls
                // whatever thread invokes it.
                m_clsTpvpc.m_fnEvento = delegate (int idEvento) { this.BeginInvoke(new CapturaEventoDelegado(this.CapturaEventoTPVPC_Latente), idEvento); };
                ClsTpvpcLatente.fnDllOperPinPadExt(this.txtImporte.Text, this.txtFactura.Text,tipoOper);
            }
            // Queued callbacks cannot run until this click handler returns, so in the native path
            // this reset happens before any event text is appended.
            txtResult.Text = "Procesando Operacion ... \r\n";
        }

        private void frmPagoPinPad_Activated(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Card, expiry, CVC2 and token inputs are shown and enabled only in manual mode when
        /// m_clsTpvpc.Modo is "0"; otherwise all of them are hidden. Because &amp;&amp;
        /// short-circuits, m_clsTpvpc is read only when m_bUsarPinPad is false.
        /// </summary>
        private void frmPagoPinPad_Load(object sender, EventArgs e)
        {
            bool bVisible = false;
            if (m_bUsarPinPad == false && m_clsTpvpc.Modo == "0") bVisible = true;
            txtTarjeta.Enabled = bVisible;
            txtTarjeta.Visible = bVisible;
            txtCaduc.Enabled = bVisible;
            txtCaduc.Visible = bVisible;
            txtCvc2.Enabled = bVisible;
            txtCvc2.Visible = bVisible;
            lblTarjeta.Visible = bVisible;
            lblCaducidad.Visible = bVisible;
            lblCvc2.Visible = bVisible;
            txtToken.Enabled = bVisible;
            txtToken.Visible = bVisible;
            lblToken.Visible = bVisible;
        }

        /// <summary>
        /// Asks the library to cancel the running asynchronous operation. The ActiveX branch then
        /// blocks the UI thread for 1000 ms before returning.
        /// </summary>
        private void btnCancelar_Click(object sender, EventArgs e)
        {
            if (m_bIntActiveX)
            {
                m_tpvpcImplantado.CancelaOperPinPad();
                System.Threading.Thread.Sleep(1000);
            }
            else
            {
                ClsTpvpcLatente.fnDllCancelaOperPinPad();
            }
        }

        /// <summary>
        /// Continues an operation with the currency code typed in txtCodDivisa. Unlike
        /// btnPago_Click, it appends to the existing txtResult text instead of resetting it. The
        /// PIN pad path resends amount, invoice and type; the manual path sends only the currency
        /// code.
        /// </summary>
        private void btnOperDCC_Click(object sender, EventArgs e)
        {
            int iRet = 0;
            txtResult.Text = txtResult.Text + "Confirmando Operación DCC... \r\n";
            txtResult.Text = txtResult.Text + "Revise Pantalla de PinPad ...\r\n ";
            string tipoOper = cmbTipoOper.SelectedItem.ToString();
            string strXmlResp = "";
            this.Refresh();
            if (m_bUsarPinPad)
            {
                if (m_bIntActiveX)
                {
                    iRet = m_tpvpcImplantado.OperPinPadDCC(this.txtImporte.Text, this.txtFactura.Text, tipoOper,
                        this.txtCodDivisa.Text, ref strXmlResp);
                    // Clearing before Append keeps the ActiveX response from being joined to the
                    // previous XML; the native branch overwrites m_sXmlResp itself.
                    m_sXmlResp.Length = 0;
                    m_sXmlResp.Append(strXmlResp);
                }
                else
                {
                    iRet = ClsTpvpcLatente.fnDllOperPinPadDCC(this.txtImporte.Text, this.txtFactura.Text, tipoOper,
                        this.txtCodDivisa.Text, m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
                }
            }
            else // Operacion Manual
            {
                if (m_bIntActiveX)
                {
                    iRet = m_tpvpcImplantado.OperManualDCC(this.txtCodDivisa.Text, ref strXmlResp);
                    m_sXmlResp.Length = 0;
                    m_sXmlResp.Append(strXmlResp);
                }
                else
                {
                    iRet = ClsTpvpcLatente.fnDllOperManualDCC(this.txtCodDivisa.Text, m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
                }
            }

            if (iRet == 0)
            {
                txtResult.Text = txtResult.Text + m_sXmlResp.ToString().Replace("><", ">\r\n<");
            }
            else
            {
                txtResult.Text = txtResult.Text + "Error al procesar la transacción. Código [" + iRet.ToString() + "]";
            }
        }

        /// <summary>
        /// Asks the operator whether to go on and passes the answer to fnDLLContPeticionOperacion.
        /// The call is made for both Yes and No, so the library is always told the decision. This
        /// step always uses the native wrapper, even when m_bIntActiveX is true.
        /// </summary>
        private void btnContOperPAN_Click(object sender, EventArgs e)
        {
            int iRet = 0;
            bool bContinuar = true;

            if (MessageBox.Show(" ¿ Desea continuar la Operación ?", "Operativa PAN en claro", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                bContinuar = false;
                txtResult.Text = "Ha seleccionado cancelar la transacción. Operación Cancelada.";
            }
            else 
            {
                txtResult.Text = "Continuando Operación. Se procesará la Operación ";
            }
            iRet = ClsTpvpcLatente.fnDLLContPeticionOperacion(bContinuar, m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
            if (iRet == 0)
            {
                txtResult.Text = txtResult.Text + m_sXmlResp.ToString().Replace("><", ">\r\n<");
            }
            else
            {
                txtResult.Text = txtResult.Text + "Error al procesar la transacción. Código [" + iRet.ToString() + "]";
            }
        }

        /// <summary>
        /// Sends the deferment code typed in txtCodPlazo for an operation that offered payment
        /// options. The ActiveX response replaces m_sXmlResp, and the native call writes into it
        /// directly.
        /// </summary>
        private void btnPagoAplaz_Click(object sender, EventArgs e)
        {
            int iRet = 0; string strXmlResp = "";
            txtResult.Text = "Confirmando Operación Pago Aplazado... \r\n";
            txtResult.Text = txtResult.Text + "Revise Pantalla de PinPad ...\r\n ";
            this.Refresh();
            if (m_bIntActiveX)
            {
                iRet = m_tpvpcImplantado.TrataOpcionesPago(this.txtCodPlazo.Text, ref strXmlResp);
                m_sXmlResp.Length = 0;
                m_sXmlResp.Append(strXmlResp);
            }
            else
            {
                iRet = ClsTpvpcLatente.fnDLLTrataOpcionesPago(this.txtCodPlazo.Text, m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
            }

            if (iRet == 0)
            {
                txtResult.Text = txtResult.Text + m_sXmlResp.ToString().Replace("><", ">\r\n<");
            }
            else
            {
                txtResult.Text = txtResult.Text + "Error al procesar la transacción. Código [" + iRet.ToString() + "]";
            }
        }

        /// <summary>
        /// Opens the tax-free dialog for the last response. A CSB value of 2100 selects
        /// frmTaxFreeInterno; any other value selects frmTaxFree. LoadXml throws XmlException if
        /// m_sXmlResp is empty or not well-formed, for example before any operation. When the XML
        /// has no taxFree node, nothing is shown.
        /// </summary>
        private void btnTaxFree_Click(object sender, EventArgs e)
        {
            System.Xml.XmlDocument docXml = new System.Xml.XmlDocument();
            int iCSB = 0;
            if (m_bIntActiveX) 
            {
                iCSB = m_tpvpcImplantado.CSB;
            }
            else
            {
                iCSB = ClsTpvpcLatente.fnDllGetCSB();
            }

            if (iCSB == 2100)
            {
                formTaxFree = new frmTaxFreeInterno();
            }
            else
            {
                formTaxFree = new frmTaxFree();
            }
            formTaxFree.m_clsTpvpc = m_clsTpvpc;
            formTaxFree.m_tpvpcImplantado = m_tpvpcImplantado;
            formTaxFree.m_bIntActiveX = m_bIntActiveX;
            docXml.LoadXml(m_sXmlResp.ToString());
            if (docXml.SelectSingleNode("//resultadoOperacion/taxFree") != null)
            {
                formTaxFree.IdRTSOrig = docXml.SelectSingleNode("//resultadoOperacion/identificadorRTS").InnerText;
                // Invariant culture makes "1.01" parse as 1.01 even under a locale whose decimal
                // separator is a comma.
                formTaxFree.Importe = double.Parse(docXml.SelectSingleNode ("//resultadoOperacion/importe").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                formTaxFree.ShowDialog();
            }
        }

        /// <summary>
        /// Drives the pen-signature flow using the XML currently displayed in txtResult, not
        /// m_sXmlResp. It needs both firmaBoligrafo and constructorBoligrafo tags in that text. It
        /// then extracts merchant, terminal, order, pen constructor and operation date, starts the
        /// signature process against the configured web service, and reports the outcome in message
        /// boxes.
        /// </summary>
        private void firmaBoligrafo(object sender, EventArgs e)
        {
            System.Xml.XmlDocument docXml = new System.Xml.XmlDocument();
            string strIni = txtResult.Text;
            if (strIni.IndexOf("<firmaBoligrafo>") != -1 && strIni.IndexOf("<constructorBoligrafo>") != -1)
            {
                // Keeps the text from the first '<' to the last '>', dropping status lines before
                // and after the XML. The line breaks inserted between tags are whitespace that
                // LoadXml accepts.
                int iPos = strIni.IndexOf("<");
                strIni = strIni.Substring(iPos, strIni.LastIndexOf(">") - iPos + 1);

                StringBuilder cons = new StringBuilder();
                StringBuilder comer = new StringBuilder();
                StringBuilder termi = new StringBuilder();
                StringBuilder ped = new StringBuilder();
                StringBuilder clave = new StringBuilder();
                StringBuilder ffirma = new StringBuilder();

                docXml.LoadXml(strIni);
                cons.Append(docXml.SelectSingleNode("//resultadoOperacion/constructorBoligrafo").InnerText);
                comer.Append(docXml.SelectSingleNode("//resultadoOperacion/comercio").InnerText);
                termi.Append(docXml.SelectSingleNode("//resultadoOperacion/terminal").InnerText);
                ped.Append(docXml.SelectSingleNode("//resultadoOperacion/pedido").InnerText);
                clave.Append(strClaveFirma);
                string strFechaOper = docXml.SelectSingleNode("//resultadoOperacion/fechaOperacion").InnerText;
                string format = "yyyy-MM-dd HH:mm:ss";
                string format1 = "ddMMyyHHmm";
                // Takes the first 19 characters ("yyyy-MM-dd HH:mm:ss") and rewrites them as the
                // 10-character "ddMMyyHHmm" form, dropping seconds and the century.
                DateTime dte = DateTime.ParseExact(strFechaOper.Substring(0, format.Length), format, System.Globalization.CultureInfo.InvariantCulture);
                ffirma.Append(dte.ToString(format1));
                bool bInicializado = false;
                ClsBoligrafo.definirWebServiceURL(m_strEntorno + "/firma/services/SerClsWSFirma");
                int iRet = ClsBoligrafo.iniciaProcesoFirma(comer, termi, cons, ped, ffirma, clave);
                if (iRet == 0)
                {
                    bInicializado = true;
                    MessageBox.Show("Inicializado boligrafo. Pulse Aceptar y realice firma, por favor");
                    label6.Text = "REALICE FIRMA CON EL BOLÍGRAFO";
                    // Capture is attempted only after initialisation returned 0; label6 shows the
                    // prompt only while this call runs.
                    iRet = ClsBoligrafo.capturarEnviarFirma(10, 2);
                    label6.Text = "";
                }
                // A positive code is reported as an error. bInicializado tells whether the failure
                // came from initialisation or from capture.
                if (iRet > 0)
                {
                    if (bInicializado)
                    {
                        MessageBox.Show("Error capturando firma. Código [" + iRet.ToString() + "]");
                    }
                    else
                    {
                        MessageBox.Show("Error inicializando boligrafo. Código [" + iRet.ToString() + "]");
                    }
                }
                else
                {
                    MessageBox.Show("Firma capturada y enviada correctamente. Código [" + iRet.ToString() + "]");
                }
            }
            else
            {
                MessageBox.Show("La operación no permite firma con bolígrafo digital");
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            firmaBoligrafo(sender, e);
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Same flow as btnTaxFree_Click, but it always opens frmTaxFreeMultiIVA. It skips parsing
        /// when m_sXmlResp is empty, so pressing it before any operation does nothing.
        /// </summary>
        private void btnTaxFreeMultiIva_Click(object sender, EventArgs e)
        {
            System.Xml.XmlDocument docXml = new System.Xml.XmlDocument();
            //Abrimos el TaxFree y le pasamos los valores de la operación.
            formTaxFreeMultiIVA = new frmTaxFreeMultiIVA();
            formTaxFreeMultiIVA.m_tpvpcImplantado = m_tpvpcImplantado;
            formTaxFreeMultiIVA.m_bIntActiveX = m_bIntActiveX;

            if (m_sXmlResp != null && m_sXmlResp.ToString() != null && m_sXmlResp.ToString().Length > 0)
            {
                docXml.LoadXml(m_sXmlResp.ToString());
                if (docXml.SelectSingleNode("//resultadoOperacion/taxFree") != null)
                {
                    formTaxFreeMultiIVA.IdRTSOrig = docXml.SelectSingleNode("//resultadoOperacion/identificadorRTS").InnerText;
                    formTaxFreeMultiIVA.Importe = double.Parse(docXml.SelectSingleNode("//resultadoOperacion/importe").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                    formTaxFreeMultiIVA.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Every toggle immediately switches recurring mode on or off in whichever library
        /// interface m_bIntActiveX selects.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            m_bRecurrente = checkBox1.Checked;
            if (m_bIntActiveX)
            {
                if (m_bRecurrente)
                {
                    m_tpvpcImplantado.ActivaRecurrente();
                }
                else
                {
                    m_tpvpcImplantado.DesActivaRecurrente();
                }
            }
            else
            {
                if (m_bRecurrente)
                {
                    ClsTpvpcLatente.fnDllActivaRecurrente();
                }
                else
                {
                    ClsTpvpcLatente.fnDllDesActivaRecurrente();
                }
            }
        }

        /// <summary>
        /// Reads a private card and replaces txtResult with the result. The "Ax" prefix marks
        /// output from the ActiveX path. The native result is written into sbTarjeta, bounded by
        /// TAM_BUFFER_RESP.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            int iRet = 0;
            StringBuilder sbTarjeta = new StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);
            string strXmlResp = null;
            if (m_bIntActiveX == false)
            {
                iRet = ClsTpvpcLatente.fnDllLecturaPrivada(sbTarjeta, ClsTpvpcLatente.TAM_BUFFER_RESP);
                if (iRet == 0)
                {
                    txtResult.Text = "Tarjeta Privada = " + sbTarjeta + "\r\n";
                    // The tag-splitting Replace runs over the whole text, prefix included.
                    txtResult.Text = txtResult.Text.Replace("><", ">\r\n<");
                }
                else
                {
                    txtResult.Text = "Error al procesar la transacción. Código [" + iRet.ToString() + "]" + "\r\n";
                }
            }
            else
            {
                iRet = m_tpvpcImplantado.LecturaPrivada(ref strXmlResp);
                if (iRet == 0)
                {
                    txtResult.Text = "Ax Tarjeta Privada = " + strXmlResp + "\r\n";
                    txtResult.Text = txtResult.Text.Replace("><", ">\r\n<");
                }
                else
                {
                    txtResult.Text = "Ax Error al procesar la transacción. Código [" + iRet.ToString() + "]" + "\r\n";
                }
            }
        }

        /// <summary>
        /// Same pattern as button2_Click, but it reads the card token through LecturaToken or
        /// fnDllLecturaToken.
        /// </summary>
        private void button3_Click_1(object sender, EventArgs e)
        {
            int iRet = 0;
            StringBuilder sbToken = new StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);
            string strXmlResp = null;
            if (m_bIntActiveX == false)
            {
                iRet = ClsTpvpcLatente.fnDllLecturaToken(sbToken, ClsTpvpcLatente.TAM_BUFFER_RESP);
                if (iRet == 0)
                {
                    txtResult.Text = "Token Tarjeta = " + sbToken + "\r\n";
                    txtResult.Text = txtResult.Text.Replace("><", ">\r\n<");
                }
                else
                {
                    txtResult.Text = "Error al procesar la transacción. Código [" + iRet.ToString() + "]" + "\r\n";
                }
            }
            else
            {
                iRet = m_tpvpcImplantado.LecturaToken(ref strXmlResp);
                if (iRet == 0)
                {
                    txtResult.Text = "Ax Token Tarjeta = " + strXmlResp + "\r\n";
                    txtResult.Text = txtResult.Text.Replace("><", ">\r\n<");
                }
                else
                {
                    txtResult.Text = "Ax Error al procesar la transacción. Código [" + iRet.ToString() + "]" + "\r\n";
                }
            }
        }
    }
}
