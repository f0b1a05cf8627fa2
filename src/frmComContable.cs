/*
 * Windows Forms dialog that collects order, RTS identifier, amount, invoice, terminal, reference
 * and currency values and sends an accounting request through one of two back ends: the ActiveX
 * object in m_tpvpcImplantado or the static DLL wrappers on ClsTpvpcLatente, chosen by
 * m_bIntActiveX. The owner must set m_sTipoOper, m_bIntActiveX and the matching back-end field
 * before showing the form. Activated writes the operation type into the header label, and Shown
 * hides the amount for types that don't send it. Each button handler builds a response buffer of
 * TAM_BUFFER_RESP characters and writes either the XML reply, split one tag per line, or the
 * numeric error code into txtResult.
 */
using System;
using DLLTPVPCLATENTELib;


namespace ClienteTpvpcLatente
{
	/// <summary>
	/// Formulario que gestiona la Comunicación Contable.
	/// </summary>
	public class frmComContable : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblPedido;
		private System.Windows.Forms.Label lblDatosOper;
		private System.Windows.Forms.Label lblIdRTS;
		private System.Windows.Forms.Label lblImporte;
		private System.Windows.Forms.Label Factura;
		private System.Windows.Forms.TextBox txtPedido;
		private System.Windows.Forms.TextBox txtFact;
		private System.Windows.Forms.TextBox txtImporte;
		private System.Windows.Forms.TextBox txtIdRTS;
		private System.Windows.Forms.Button cmdAceptar;
		private System.Windows.Forms.Button cmdCancelar;
		private System.Windows.Forms.TextBox txtResult;
		private System.Windows.Forms.Label lblResultado;
		private System.ComponentModel.Container components = null;
		// Colección de parámetros y métodos para acceder al API de TPV Virtual en Lenguaje C.
		public  ClsTpvpcLatente m_clsTpvpc=null;
		// Colección de parámetros y métodos para acceder al Posicionamiento del ActiveX de TPV Virtual.
		public  TpvpImplantado  m_tpvpcImplantado=null;
		// Indica si la llamada se realiza a través de un componente TPV ActiveX (true) o del API dll (false).
		public  bool            m_bIntActiveX=false;
		// Tipo de Operación que se realiza.
		public  string          m_sTipoOper="DEVOLUCION";
		private System.Windows.Forms.Label Terminal;
		private System.Windows.Forms.TextBox txtTerminal;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtReferencia;
		private System.Windows.Forms.TextBox txtDivisa;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button cmdDCC;
		private System.Windows.Forms.Button btnUltOper;

		/// <summary>
		/// Constructor del formulario.
		/// </summary>
		public frmComContable()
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmComContable));
            this.lblPedido = new System.Windows.Forms.Label();
            this.lblDatosOper = new System.Windows.Forms.Label();
            this.lblIdRTS = new System.Windows.Forms.Label();
            this.lblImporte = new System.Windows.Forms.Label();
            this.Factura = new System.Windows.Forms.Label();
            this.txtPedido = new System.Windows.Forms.TextBox();
            this.txtFact = new System.Windows.Forms.TextBox();
            this.txtImporte = new System.Windows.Forms.TextBox();
            this.txtIdRTS = new System.Windows.Forms.TextBox();
            this.cmdAceptar = new System.Windows.Forms.Button();
            this.cmdCancelar = new System.Windows.Forms.Button();
            this.txtResult = new System.Windows.Forms.TextBox();
            this.lblResultado = new System.Windows.Forms.Label();
            this.Terminal = new System.Windows.Forms.Label();
            this.txtTerminal = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtReferencia = new System.Windows.Forms.TextBox();
            this.txtDivisa = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmdDCC = new System.Windows.Forms.Button();
            this.btnUltOper = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblPedido
            // 
            this.lblPedido.Location = new System.Drawing.Point(12, 56);
            this.lblPedido.Name = "lblPedido";
            this.lblPedido.Size = new System.Drawing.Size(100, 16);
            this.lblPedido.TabIndex = 0;
            this.lblPedido.Text = "Pedido Base :";
            this.lblPedido.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblPedido.Click += new System.EventHandler(this.lblPedido_Click);
            // 
            // lblDatosOper
            // 
            this.lblDatosOper.Location = new System.Drawing.Point(16, 11);
            this.lblDatosOper.Name = "lblDatosOper";
            this.lblDatosOper.Size = new System.Drawing.Size(208, 40);
            this.lblDatosOper.TabIndex = 1;
            this.lblDatosOper.Text = "Datos de Operación a Devolver :";
            // 
            // lblIdRTS
            // 
            this.lblIdRTS.Location = new System.Drawing.Point(12, 84);
            this.lblIdRTS.Name = "lblIdRTS";
            this.lblIdRTS.Size = new System.Drawing.Size(100, 16);
            this.lblIdRTS.TabIndex = 2;
            this.lblIdRTS.Text = "Identificador RTS :";
            this.lblIdRTS.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblImporte
            // 
            this.lblImporte.Location = new System.Drawing.Point(16, 116);
            this.lblImporte.Name = "lblImporte";
            this.lblImporte.Size = new System.Drawing.Size(96, 16);
            this.lblImporte.TabIndex = 3;
            this.lblImporte.Text = "Importe :";
            this.lblImporte.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Factura
            // 
            this.Factura.Location = new System.Drawing.Point(16, 148);
            this.Factura.Name = "Factura";
            this.Factura.Size = new System.Drawing.Size(96, 16);
            this.Factura.TabIndex = 4;
            this.Factura.Text = "Factura :";
            this.Factura.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtPedido
            // 
            this.txtPedido.Location = new System.Drawing.Point(120, 54);
            this.txtPedido.Name = "txtPedido";
            this.txtPedido.Size = new System.Drawing.Size(100, 20);
            this.txtPedido.TabIndex = 1;
            // 
            // txtFact
            // 
            this.txtFact.Location = new System.Drawing.Point(120, 144);
            this.txtFact.Name = "txtFact";
            this.txtFact.Size = new System.Drawing.Size(100, 20);
            this.txtFact.TabIndex = 4;
            // 
            // txtImporte
            // 
            this.txtImporte.Location = new System.Drawing.Point(120, 112);
            this.txtImporte.Name = "txtImporte";
            this.txtImporte.Size = new System.Drawing.Size(100, 20);
            this.txtImporte.TabIndex = 3;
            // 
            // txtIdRTS
            // 
            this.txtIdRTS.Location = new System.Drawing.Point(120, 84);
            this.txtIdRTS.Name = "txtIdRTS";
            this.txtIdRTS.Size = new System.Drawing.Size(100, 20);
            this.txtIdRTS.TabIndex = 2;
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
            // Terminal
            // 
            this.Terminal.AutoSize = true;
            this.Terminal.Location = new System.Drawing.Point(59, 179);
            this.Terminal.Name = "Terminal";
            this.Terminal.Size = new System.Drawing.Size(53, 13);
            this.Terminal.TabIndex = 13;
            this.Terminal.Text = "Terminal :";
            // 
            // txtTerminal
            // 
            this.txtTerminal.Enabled = false;
            this.txtTerminal.Location = new System.Drawing.Point(120, 176);
            this.txtTerminal.Name = "txtTerminal";
            this.txtTerminal.Size = new System.Drawing.Size(101, 20);
            this.txtTerminal.TabIndex = 14;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(66, 207);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "Pedido :";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // txtReferencia
            // 
            this.txtReferencia.Enabled = false;
            this.txtReferencia.Location = new System.Drawing.Point(120, 204);
            this.txtReferencia.Name = "txtReferencia";
            this.txtReferencia.Size = new System.Drawing.Size(100, 20);
            this.txtReferencia.TabIndex = 16;
            // 
            // txtDivisa
            // 
            this.txtDivisa.Location = new System.Drawing.Point(62, 262);
            this.txtDivisa.Name = "txtDivisa";
            this.txtDivisa.Size = new System.Drawing.Size(61, 20);
            this.txtDivisa.TabIndex = 18;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 265);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(42, 13);
            this.label2.TabIndex = 17;
            this.label2.Text = "Divisa :";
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
            // btnUltOper
            // 
            this.btnUltOper.Location = new System.Drawing.Point(120, 307);
            this.btnUltOper.Name = "btnUltOper";
            this.btnUltOper.Size = new System.Drawing.Size(106, 23);
            this.btnUltOper.TabIndex = 20;
            this.btnUltOper.Text = "Última Operación";
            this.btnUltOper.UseVisualStyleBackColor = true;
            this.btnUltOper.Click += new System.EventHandler(this.btnUltOper_Click);
            // 
            // frmComContable
            // 
            this.AcceptButton = this.cmdAceptar;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cmdCancelar;
            this.ClientSize = new System.Drawing.Size(772, 354);
            this.Controls.Add(this.btnUltOper);
            this.Controls.Add(this.cmdDCC);
            this.Controls.Add(this.txtDivisa);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtReferencia);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtTerminal);
            this.Controls.Add(this.Terminal);
            this.Controls.Add(this.lblResultado);
            this.Controls.Add(this.txtResult);
            this.Controls.Add(this.cmdCancelar);
            this.Controls.Add(this.cmdAceptar);
            this.Controls.Add(this.txtIdRTS);
            this.Controls.Add(this.txtImporte);
            this.Controls.Add(this.txtFact);
            this.Controls.Add(this.txtPedido);
            this.Controls.Add(this.Factura);
            this.Controls.Add(this.lblImporte);
            this.Controls.Add(this.lblIdRTS);
            this.Controls.Add(this.lblDatosOper);
            this.Controls.Add(this.lblPedido);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmComContable";
            this.Text = "Comunicación Contable";
            this.Activated += new System.EventHandler(this.frmComContable_Activated);
            this.Load += new System.EventHandler(this.frmComContable_Load);
            this.Shown += new System.EventHandler(this.frmComContable_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Realiza la llamada al API de la medición Contable de TPV Virtual.
		/// </summary>
		private void cmdAceptar_Click(object sender, System.EventArgs e)
		{
			// On the DLL path the native function writes straight into this builder and is told
			// its capacity; on the ActiveX path the reply comes back in mens1 and is appended
			// afterwards.
			System.Text.StringBuilder xml_resp = new System.Text.StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);
			String mens1;
			int    lRes=0;
			int    lenResp=ClsTpvpcLatente.TAM_BUFFER_RESP;
			// The builder is still empty here, so mens1 starts with no text and appending it after
			// an ActiveX call leaves only the returned reply in xml_resp.
			mens1=xml_resp.ToString();		// Creación del parámetro complejo XML de respuesta.

			// Type matching is exact and case-sensitive, so a value such as "anulacion" falls
			// through to the terminal branch at the end.
			if(m_sTipoOper.Equals("ANULACION")){		
				// Operación de Anulación de Preautorización.	
				if(m_bIntActiveX) {
					lRes = m_tpvpcImplantado.OperAnulPreaut(txtPedido.Text,txtIdRTS.Text,txtFact.Text,ref mens1);
					xml_resp.Append(mens1);
				}
				else {
					lRes = ClsTpvpcLatente.fnDllOperAnulPreaut(txtPedido.Text,txtIdRTS.Text,txtFact.Text,xml_resp,xml_resp.Capacity);
				}
			}
			else if(m_sTipoOper.Equals("PREAUT_REEMPLAZO")){	
				// Operación de Reemplazo de Preautorización.	
				if(m_bIntActiveX) {
					lRes = m_tpvpcImplantado.OperReemplazoPreaut(txtImporte.Text,txtPedido.Text,txtIdRTS.Text,txtFact.Text,ref mens1);
					xml_resp.Append(mens1);
				}
				else {
					// The DLL takes the amount third, after order and RTS id, while the ActiveX
					// call takes it first; keep each argument order when editing either call.
					lRes = ClsTpvpcLatente.fnDllOperReempPreaut(txtPedido.Text,txtIdRTS.Text,txtImporte.Text,txtFact.Text,xml_resp,xml_resp.Capacity);
				}
			}
			else if(m_sTipoOper.Equals("DEVOLCONORIG")){	
				// Operación de Devolución Contable con Operación Original.	
				if(m_bIntActiveX) {
					lRes = m_tpvpcImplantado.TrataPetComContableTrjExt(txtReferencia.Text,txtImporte.Text,txtFact.Text,
						txtPedido.Text,txtIdRTS.Text,ref mens1);
					xml_resp.Append(mens1);
				}
				else {
					lRes = ClsTpvpcLatente.fnDllComContableTrjExt(txtReferencia.Text,txtImporte.Text,txtFact.Text,
						txtPedido.Text,txtIdRTS.Text,xml_resp,xml_resp.Capacity);
				}
			}
			else if(m_sTipoOper.Equals("PAGO_TJT_ARCHIVO")) {	
				// Operación de Pago con Tarjeta Externa. La respuesta de la Operación se devuelve por Archivo.	
				if(m_bIntActiveX) {
					// Only this ActiveX call receives the response length by reference.
					lRes = m_tpvpcImplantado.TrataPetPagoTjtArchivo(txtPedido.Text,txtIdRTS.Text,txtFact.Text,ref mens1,ref lenResp);
					xml_resp.Append(mens1);
				} 
				else {
					// Passes the size the builder was created with instead of reading Capacity.
					lRes = ClsTpvpcLatente.fnDllOperPagoTjtArchivo(txtPedido.Text,txtIdRTS.Text,txtFact.Text,xml_resp,ClsTpvpcLatente.TAM_BUFFER_RESP);
				}
			}
			else { 
				// Every other type, including the default DEVOLUCION, ends here and m_sTipoOper is
				// forwarded as an argument; txtTerminal stays disabled and empty unless
				// habilitarTerminal was called.
				if(m_bIntActiveX) {
					// Comunicación Contable en software bancario. Petición por ActiveX.	
					lRes = m_tpvpcImplantado.OperComContableTerminal(txtTerminal.Text,txtPedido.Text,txtIdRTS.Text,txtImporte.Text,txtFact.Text,
						m_sTipoOper,ref mens1);
					xml_resp.Append(mens1);
				}
				else {
					lRes = ClsTpvpcLatente.fnDllOperComContableTerminal(txtTerminal.Text,txtPedido.Text,txtIdRTS.Text,txtImporte.Text,txtFact.Text,
						m_sTipoOper,xml_resp,xml_resp.Capacity);
				}
			}

			// Zero means success; any other value is shown only as a code and the buffer contents
			// are not displayed.
			if(lRes == 0)
			{
				txtResult.Text = "La Operación se realizó correctamente. XML de Respuesta : \r\n";
				// Inserts a line break between adjacent tags, so "<a>1</a><b>2</b>" is shown as
				// "<a>1</a>" and "<b>2</b>" on two lines.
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
		/// Función que asignas el tipo de operación a la etiqueta del formulario.
		/// </summary>
		private void frmComContable_Activated(object sender, System.EventArgs e)
		{			
			// Runs on every activation, so the label shows the current m_sTipoOper even if the
			// owner changes it while the form is open.
			lblDatosOper.Text = "Se realizará una operación de TIPO : " + m_sTipoOper;
		}

		/// <summary>
		/// Función que oculta los campos implicados en algún tipo de operación.
		/// </summary>
		private void frmComContable_Shown(object sender, System.EventArgs e)
		{
			// En Anulaciones y PAGO_TJT_ARCHIVO se oculta el Importe.
			if(m_sTipoOper.Equals("ANULACION") || m_sTipoOper.Equals("PAGO_TJT_ARCHIVO")){
				// Only the controls are hidden; the ANULACION and PAGO_TJT_ARCHIVO branches of the
				// handlers never read txtImporte.
				txtImporte.Visible=false;
				lblImporte.Visible=false;  
			}
		}

		/// <summary>
		/// Habilita el campo Terminal del Formulario. 
		/// </summary>
		/// <param name="terminal"></param>
		public void habilitarTerminal(String terminal)
		{
			// Fills and unlocks the terminal box that the terminal branch of cmdAceptar_Click
			// sends with the request.
			txtTerminal.Text=terminal;
			txtTerminal.Enabled=true;
		}

		/// <summary>
		/// Función que habilita el formulario para indicar la operación de Referencia en las Devoluciones Contables.
		/// </summary>
		public void habilitarPedidoReferencia()
		{
			// Unlocks txtReferencia, which the DEVOLCONORIG branches of cmdAceptar_Click and
			// cmdDCC_Click send as the reference operation.
			txtReferencia.Enabled = true;
		}

		#region Métodos que no realizan ninguna función.

		private void lblPedido_Click(object sender, System.EventArgs e)
		{
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
		}

		private void frmComContable_Load(object sender, System.EventArgs e)
		{
		}
		#endregion
        /// <summary>
        /// Sends a currency-conversion request for the DEVOLUCION and DEVOLCONORIG types, using
        /// txtDivisa as the currency.
        /// </summary>
        private void cmdDCC_Click(object sender, EventArgs e)
        {
			System.Text.StringBuilder xml_resp = new System.Text.StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);
			String mens1;
			// Starts at -1 so that for any other operation type no back end is called and the form
			// shows error code -1.
			int    lRes = -1;
			mens1 = xml_resp.ToString();		// Creación del parámetro complejo XML de respuesta.

			if (m_sTipoOper.Equals("DEVOLUCION"))
			{
				// Operación de DCC de Devolución sin Operación Original.	
				if (m_bIntActiveX)
				{
					lRes = m_tpvpcImplantado.OperComContableDCC(txtDivisa.Text, ref mens1);
					// Empties the builder before appending the ActiveX reply so only that reply is
					// displayed.
					xml_resp.Length = 0;
					xml_resp.Append(mens1);

				}
				else
				{
					lRes = ClsTpvpcLatente.fnDllOperComContableDCC(txtDivisa.Text, xml_resp, xml_resp.Capacity);
				}
			}
			else if (m_sTipoOper.Equals("DEVOLCONORIG"))
			{
				// Operación de Devolución Contable con Operación Original.	
				if (m_bIntActiveX)
				{
					lRes = m_tpvpcImplantado.TrataPetComContableTrjDCC(txtDivisa.Text,txtReferencia.Text, txtImporte.Text, txtFact.Text,
						txtPedido.Text, txtIdRTS.Text, ref mens1);
					xml_resp.Append(mens1);
				}
				else
				{
					lRes = ClsTpvpcLatente.fnDllComContableTrjDCC(txtDivisa.Text,txtReferencia.Text, txtImporte.Text, txtFact.Text,
						txtPedido.Text, txtIdRTS.Text, xml_resp, xml_resp.Capacity);
				}
			}

			if (lRes == 0)
			{
				txtResult.Text = "La Operación se realizó correctamente. XML de Respuesta : \r\n";
				txtResult.Text += xml_resp.ToString().Replace("><", ">\r\n<");
			}
			else
			{
				txtResult.Text = "Error al Realizar la Operación. Código:  " + lRes;
			}
		}        
	
		/// <summary>
		/// Shows the result of the most recent operation, taken from the ActiveX ResultOper
		/// property or from the DLL buffer.
		/// </summary>
		private void btnUltOper_Click(object sender, EventArgs e)
        {
			System.Text.StringBuilder xml_resp = new System.Text.StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);
			int lenResp = ClsTpvpcLatente.TAM_BUFFER_RESP;

			txtResult.Text = "Última Operación realizada : \r\n";

			if (m_bIntActiveX)
			{
				xml_resp.Append(m_tpvpcImplantado.ResultOper);
			}
			else
			{
				// The DLL return value isn't checked, so whatever the buffer holds after the call
				// is printed.
				ClsTpvpcLatente.fnDllGetResultOper(xml_resp, lenResp);
			}

			// Applies the same tag-per-line formatting as the other handlers and appends it under
			// the heading written earlier.
			txtResult.Text += xml_resp.ToString().Replace("><", ">\r\n<");
		}
	}
}
