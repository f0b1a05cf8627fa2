/*
 * Issues a refund with no original operation, using either card data typed on the form or a card
 * read on the PinPad. The caller picks the mode with habilitarEntradaManual or
 * deshabilitarEntradaManual. Those methods enable or disable the card fields, and both action
 * handlers read txtTarjeta.Enabled to choose which API function to call. Aceptar sends amount and
 * invoice, plus card number and expiry in manual mode. The DCC button sends only the currency
 * code. Each call goes through the ActiveX object when m_bIntActiveX is true and through the
 * ClsTpvpcLatente DLL wrappers otherwise, and the result is shown by MuestraResultado.
 */
using System;
using DLLTPVPCLATENTELib;


namespace ClienteTpvpcLatente
{
	/// <summary>
	/// Formulario que gestiona la Devolución sin Operación Original, con entrada manual de la tarjeta o con lectura en el PinPad.
	/// </summary>
	public class frmDevSinOrig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblDatosOper;
		private System.Windows.Forms.Label lblImporte;
		private System.Windows.Forms.Label lblFactura;
		private System.Windows.Forms.Label lblTarjeta;
		private System.Windows.Forms.Label lblCaducidad;
		private System.Windows.Forms.TextBox txtImporte;
		private System.Windows.Forms.TextBox txtFact;
		private System.Windows.Forms.TextBox txtTarjeta;
		private System.Windows.Forms.TextBox txtCaducidad;
		private System.Windows.Forms.Button cmdAceptar;
		private System.Windows.Forms.Button cmdCancelar;
		private System.Windows.Forms.TextBox txtResult;
		private System.Windows.Forms.Label lblResultado;
		private System.Windows.Forms.TextBox txtDivisa;
		private System.Windows.Forms.Label lblDivisa;
		private System.Windows.Forms.Button cmdDCC;
		private System.ComponentModel.Container components = null;
		// Colección de parámetros y métodos para acceder al API de TPV Virtual en Lenguaje C.
		public  ClsTpvpcLatente m_clsTpvpc=null;
		// Colección de parámetros y métodos para acceder al Posicionamiento del ActiveX de TPV Virtual.
		public  TpvpImplantado  m_tpvpcImplantado=null;
		// Indica si la llamada se realiza a través de un componente TPV ActiveX (true) o del API dll (false).
		public  bool            m_bIntActiveX=false;

		/// <summary>
		/// Constructor del formulario.
		/// </summary>
		public frmDevSinOrig()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDevSinOrig));
            this.lblDatosOper = new System.Windows.Forms.Label();
            this.lblImporte = new System.Windows.Forms.Label();
            this.lblFactura = new System.Windows.Forms.Label();
            this.lblTarjeta = new System.Windows.Forms.Label();
            this.lblCaducidad = new System.Windows.Forms.Label();
            this.txtImporte = new System.Windows.Forms.TextBox();
            this.txtFact = new System.Windows.Forms.TextBox();
            this.txtTarjeta = new System.Windows.Forms.TextBox();
            this.txtCaducidad = new System.Windows.Forms.TextBox();
            this.cmdAceptar = new System.Windows.Forms.Button();
            this.cmdCancelar = new System.Windows.Forms.Button();
            this.txtResult = new System.Windows.Forms.TextBox();
            this.lblResultado = new System.Windows.Forms.Label();
            this.txtDivisa = new System.Windows.Forms.TextBox();
            this.lblDivisa = new System.Windows.Forms.Label();
            this.cmdDCC = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDatosOper
            // 
            this.lblDatosOper.Location = new System.Drawing.Point(16, 11);
            this.lblDatosOper.Name = "lblDatosOper";
            this.lblDatosOper.Size = new System.Drawing.Size(208, 40);
            this.lblDatosOper.TabIndex = 0;
            this.lblDatosOper.Text = "Datos de la Devolución sin Operación Original :";
            // 
            // lblImporte
            // 
            this.lblImporte.Location = new System.Drawing.Point(16, 56);
            this.lblImporte.Name = "lblImporte";
            this.lblImporte.Size = new System.Drawing.Size(96, 16);
            this.lblImporte.TabIndex = 1;
            this.lblImporte.Text = "Importe :";
            this.lblImporte.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtImporte
            // 
            this.txtImporte.Location = new System.Drawing.Point(120, 54);
            this.txtImporte.Name = "txtImporte";
            this.txtImporte.Size = new System.Drawing.Size(100, 20);
            this.txtImporte.TabIndex = 1;
            // 
            // lblFactura
            // 
            this.lblFactura.Location = new System.Drawing.Point(16, 84);
            this.lblFactura.Name = "lblFactura";
            this.lblFactura.Size = new System.Drawing.Size(96, 16);
            this.lblFactura.TabIndex = 2;
            this.lblFactura.Text = "Factura :";
            this.lblFactura.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtFact
            // 
            this.txtFact.Location = new System.Drawing.Point(120, 84);
            this.txtFact.Name = "txtFact";
            this.txtFact.Size = new System.Drawing.Size(100, 20);
            this.txtFact.TabIndex = 2;
            // 
            // lblTarjeta
            // 
            this.lblTarjeta.Location = new System.Drawing.Point(16, 116);
            this.lblTarjeta.Name = "lblTarjeta";
            this.lblTarjeta.Size = new System.Drawing.Size(96, 16);
            this.lblTarjeta.TabIndex = 3;
            this.lblTarjeta.Text = "Tarjeta :";
            this.lblTarjeta.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtTarjeta
            // 
            this.txtTarjeta.Location = new System.Drawing.Point(120, 112);
            this.txtTarjeta.MaxLength = 19;
            this.txtTarjeta.Name = "txtTarjeta";
            this.txtTarjeta.Size = new System.Drawing.Size(124, 20);
            this.txtTarjeta.TabIndex = 3;
            // 
            // lblCaducidad
            // 
            this.lblCaducidad.Location = new System.Drawing.Point(16, 148);
            this.lblCaducidad.Name = "lblCaducidad";
            this.lblCaducidad.Size = new System.Drawing.Size(96, 16);
            this.lblCaducidad.TabIndex = 4;
            this.lblCaducidad.Text = "Caducidad :";
            this.lblCaducidad.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtCaducidad
            // 
            this.txtCaducidad.Location = new System.Drawing.Point(120, 144);
            this.txtCaducidad.MaxLength = 4;
            this.txtCaducidad.Name = "txtCaducidad";
            this.txtCaducidad.Size = new System.Drawing.Size(40, 20);
            this.txtCaducidad.TabIndex = 4;
            // 
            // cmdAceptar
            // 
            this.cmdAceptar.Location = new System.Drawing.Point(416, 307);
            this.cmdAceptar.Name = "cmdAceptar";
            this.cmdAceptar.Size = new System.Drawing.Size(72, 30);
            this.cmdAceptar.TabIndex = 6;
            this.cmdAceptar.Text = "&Aceptar";
            this.cmdAceptar.Click += new System.EventHandler(this.cmdAceptar_Click);
            // 
            // cmdCancelar
            // 
            this.cmdCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancelar.Location = new System.Drawing.Point(494, 307);
            this.cmdCancelar.Name = "cmdCancelar";
            this.cmdCancelar.Size = new System.Drawing.Size(74, 30);
            this.cmdCancelar.TabIndex = 7;
            this.cmdCancelar.Text = "&Cancelar";
            this.cmdCancelar.Click += new System.EventHandler(this.cmdCancelar_Click);
            // 
            // txtResult
            // 
            this.txtResult.Location = new System.Drawing.Point(248, 42);
            this.txtResult.Multiline = true;
            this.txtResult.Name = "txtResult";
            this.txtResult.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtResult.Size = new System.Drawing.Size(511, 240);
            this.txtResult.TabIndex = 11;
            // 
            // lblResultado
            // 
            this.lblResultado.Location = new System.Drawing.Point(248, 11);
            this.lblResultado.Name = "lblResultado";
            this.lblResultado.Size = new System.Drawing.Size(208, 23);
            this.lblResultado.TabIndex = 12;
            this.lblResultado.Text = "Resultado Operación :";
            // 
            // txtDivisa
            // 
            this.txtDivisa.Location = new System.Drawing.Point(62, 262);
            this.txtDivisa.Name = "txtDivisa";
            this.txtDivisa.Size = new System.Drawing.Size(61, 20);
            this.txtDivisa.TabIndex = 18;
            // 
            // lblDivisa
            // 
            this.lblDivisa.AutoSize = true;
            this.lblDivisa.Location = new System.Drawing.Point(16, 265);
            this.lblDivisa.Name = "lblDivisa";
            this.lblDivisa.Size = new System.Drawing.Size(42, 13);
            this.lblDivisa.TabIndex = 17;
            this.lblDivisa.Text = "Divisa :";
            // 
            // cmdDCC
            // 
            this.cmdDCC.Location = new System.Drawing.Point(129, 260);
            this.cmdDCC.Name = "cmdDCC";
            this.cmdDCC.Size = new System.Drawing.Size(97, 23);
            this.cmdDCC.TabIndex = 19;
            this.cmdDCC.Text = "Realizar DCC";
            this.cmdDCC.UseVisualStyleBackColor = true;
            this.cmdDCC.Click += new System.EventHandler(this.cmdDCC_Click);
            // 
            // frmDevSinOrig
            // 
            this.AcceptButton = this.cmdAceptar;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cmdCancelar;
            this.ClientSize = new System.Drawing.Size(772, 354);
            this.Controls.Add(this.cmdDCC);
            this.Controls.Add(this.txtDivisa);
            this.Controls.Add(this.lblDivisa);
            this.Controls.Add(this.lblResultado);
            this.Controls.Add(this.txtResult);
            this.Controls.Add(this.cmdCancelar);
            this.Controls.Add(this.cmdAceptar);
            this.Controls.Add(this.txtCaducidad);
            this.Controls.Add(this.txtTarjeta);
            this.Controls.Add(this.txtFact);
            this.Controls.Add(this.txtImporte);
            this.Controls.Add(this.lblCaducidad);
            this.Controls.Add(this.lblTarjeta);
            this.Controls.Add(this.lblFactura);
            this.Controls.Add(this.lblImporte);
            this.Controls.Add(this.lblDatosOper);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmDevSinOrig";
            this.Text = "Devolución sin Operación Original";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Realiza la Devolución: con los datos de la tarjeta si la entrada es manual, o leyendo la tarjeta en el PinPad.
		/// </summary>
		private void cmdAceptar_Click(object sender, System.EventArgs e)
		{
			// Uses TAM_BUFFER_RESP, not the larger-named query buffer; in the DLL route the native
			// call fills this builder up to its Capacity.
			System.Text.StringBuilder xml_resp = new System.Text.StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);
			String mens1;
			int    lRes=0;
			mens1=xml_resp.ToString();		// Creación del parámetro complejo XML de respuesta.

			// No separate mode flag exists; the enabled state of the card box is the mode.
			// Controls start enabled, so if neither public method is called the manual route is
			// taken.
			if(txtTarjeta.Enabled) {
				// Devolución sin Original con entrada manual de la tarjeta.
				if(m_bIntActiveX) {
					// Argument order is card, expiry, amount, invoice.
					lRes = m_tpvpcImplantado.OperDevSinOrig(txtTarjeta.Text,txtCaducidad.Text,txtImporte.Text,txtFact.Text,ref mens1);
					xml_resp.Append(mens1);
				}
				else {
					lRes = ClsTpvpcLatente.fnDllOperDevSinOrig(txtTarjeta.Text,txtCaducidad.Text,txtImporte.Text,txtFact.Text,xml_resp,xml_resp.Capacity);
				}
			}
			else {
				// Devolución sin Original con lectura de la tarjeta en el PinPad.
				if(m_bIntActiveX) {
					// The PinPad route sends only amount and invoice; any text left in the
					// disabled card fields is ignored.
					lRes = m_tpvpcImplantado.DevSinOrigTrj(txtImporte.Text,txtFact.Text,ref mens1);
					xml_resp.Append(mens1);
				}
				else {
					lRes = ClsTpvpcLatente.fnDllDevSinOrigTrj(txtImporte.Text,txtFact.Text,xml_resp,xml_resp.Capacity);
				}
			}
			MuestraResultado(lRes, xml_resp);
		}

		/// <summary>
		/// Realiza la Devolución sin Original con DCC en la divisa indicada.
		/// </summary>
		private void cmdDCC_Click(object sender, EventArgs e)
		{
			System.Text.StringBuilder xml_resp = new System.Text.StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);
			String mens1;
			int    lRes = 0;
			mens1 = xml_resp.ToString();		// Creación del parámetro complejo XML de respuesta.

			// Same mode test as Aceptar, but no amount, invoice or card data is sent, only the
			// currency code.
			if(txtTarjeta.Enabled) {
				if(m_bIntActiveX) {
					lRes = m_tpvpcImplantado.OperDevSinOrigDCC(txtDivisa.Text,ref mens1);
					xml_resp.Append(mens1);
				}
				else {
					lRes = ClsTpvpcLatente.fnDllOperDevSinOrigDCC(txtDivisa.Text,xml_resp,xml_resp.Capacity);
				}
			}
			else {
				if(m_bIntActiveX) {
					lRes = m_tpvpcImplantado.DevSinOrigTrjDCC(txtDivisa.Text,ref mens1);
					xml_resp.Append(mens1);
				}
				else {
					lRes = ClsTpvpcLatente.fnDllDevSinOrigTrjDCC(txtDivisa.Text,xml_resp,xml_resp.Capacity);
				}
			}
			MuestraResultado(lRes, xml_resp);
		}

		/// <summary>
		/// Shared by both action handlers. A zero code prints the XML with each tag on its own
		/// line; any other code prints only the number.
		/// </summary>
		private void MuestraResultado(int lRes, System.Text.StringBuilder xml_resp)
		{
			if(lRes == 0)
			{
				txtResult.Text = "La Operación se realizó correctamente. XML de Respuesta : \r\n";
				txtResult.Text += xml_resp.ToString().Replace("><",">\r\n<");
			}
			else 
			{
				txtResult.Text = "Error al Realizar la Operación. Código:  " + lRes;
			}
		}

		/// <summary>
		/// Cierra el formulario. No se realiza la llamada al API.
		/// </summary>
		private void cmdCancelar_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Habilita los datos de la tarjeta para la entrada manual.
		/// </summary>
		public void habilitarEntradaManual()
		{
			cambiaEntradaManual(true);
		}

		/// <summary>
		/// Deshabilita los datos de la tarjeta: la tarjeta se lee en el PinPad.
		/// </summary>
		public void deshabilitarEntradaManual()
		{
			cambiaEntradaManual(false);
		}

		/// <summary>
		/// The labels are toggled along with the boxes so the card fields look unavailable in
		/// PinPad mode. Because txtTarjeta.Enabled is what the handlers test, this method alone
		/// decides which API functions are used.
		/// </summary>
		private void cambiaEntradaManual(bool bManual)
		{
			txtTarjeta.Enabled = bManual;
			txtCaducidad.Enabled = bManual;
			lblTarjeta.Enabled = bManual;
			lblCaducidad.Enabled = bManual;
		}
	}
}
