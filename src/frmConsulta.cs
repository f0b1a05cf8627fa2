/*
 * Runs one of two queries against the payment terminal: an operations search filtered by order,
 * RTS id, invoice, date range, type, result and page, or a day's totals. The caller sets
 * m_sTipoOper, m_bIntActiveX and, for the ActiveX route, m_tpvpcImplantado before showing the
 * form. The Load handler reads m_sTipoOper to choose which group of fields is visible. Aceptar
 * sends those same fields either through the ActiveX object or through the static DLL wrappers of
 * ClsTpvpcLatente. Either route returns a code and an XML reply, which are written to txtResult.
 */
using System;
using DLLTPVPCLATENTELib;


namespace ClienteTpvpcLatente
{
	/// <summary>
	/// Formulario que gestiona la Consulta de Operaciones (CONSULTA) y la Consulta de Totales (TOTALES).
	/// </summary>
	public class frmConsulta : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblDatosOper;
		private System.Windows.Forms.GroupBox grpConsulta;
		private System.Windows.Forms.Label lblPedido;
		private System.Windows.Forms.Label lblIdRTS;
		private System.Windows.Forms.Label lblFactura;
		private System.Windows.Forms.Label lblFechaIni;
		private System.Windows.Forms.Label lblFechaFin;
		private System.Windows.Forms.Label lblTipo;
		private System.Windows.Forms.Label lblResultadoOper;
		private System.Windows.Forms.Label lblPagina;
		private System.Windows.Forms.TextBox txtPedido;
		private System.Windows.Forms.TextBox txtIdRTS;
		private System.Windows.Forms.TextBox txtFact;
		private System.Windows.Forms.TextBox txtFechaIni;
		private System.Windows.Forms.TextBox txtFechaFin;
		private System.Windows.Forms.TextBox txtTipo;
		private System.Windows.Forms.TextBox txtResultadoOper;
		private System.Windows.Forms.TextBox txtPagina;
		private System.Windows.Forms.GroupBox grpTotales;
		private System.Windows.Forms.Label lblFecha;
		private System.Windows.Forms.Label lblDesgloseVM;
		private System.Windows.Forms.Label lblDesgloseMarcas;
		private System.Windows.Forms.TextBox txtFecha;
		private System.Windows.Forms.TextBox txtDesgloseVM;
		private System.Windows.Forms.TextBox txtDesgloseMarcas;
		private System.Windows.Forms.Button cmdAceptar;
		private System.Windows.Forms.Button cmdCancelar;
		private System.Windows.Forms.TextBox txtResult;
		private System.Windows.Forms.Label lblResultado;
		/// <summary>
		/// Stays null here; Dispose checks for that before disposing it.
		/// </summary>
		private System.ComponentModel.Container components = null;
		// Colección de parámetros y métodos para acceder al API de TPV Virtual en Lenguaje C.
		public  ClsTpvpcLatente m_clsTpvpc=null;
		// Colección de parámetros y métodos para acceder al Posicionamiento del ActiveX de TPV Virtual.
		public  TpvpImplantado  m_tpvpcImplantado=null;
		// Indica si la llamada se realiza a través de un componente TPV ActiveX (true) o del API dll (false).
		public  bool            m_bIntActiveX=false;
		// Tipo de Consulta que se realiza: CONSULTA o TOTALES.
		public  string          m_sTipoOper="CONSULTA";

		/// <summary>
		/// Constructor del formulario.
		/// </summary>
		public frmConsulta()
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConsulta));
            this.lblDatosOper = new System.Windows.Forms.Label();
            this.grpConsulta = new System.Windows.Forms.GroupBox();
            this.lblPedido = new System.Windows.Forms.Label();
            this.lblIdRTS = new System.Windows.Forms.Label();
            this.lblFactura = new System.Windows.Forms.Label();
            this.lblFechaIni = new System.Windows.Forms.Label();
            this.lblFechaFin = new System.Windows.Forms.Label();
            this.lblTipo = new System.Windows.Forms.Label();
            this.lblResultadoOper = new System.Windows.Forms.Label();
            this.lblPagina = new System.Windows.Forms.Label();
            this.txtPedido = new System.Windows.Forms.TextBox();
            this.txtIdRTS = new System.Windows.Forms.TextBox();
            this.txtFact = new System.Windows.Forms.TextBox();
            this.txtFechaIni = new System.Windows.Forms.TextBox();
            this.txtFechaFin = new System.Windows.Forms.TextBox();
            this.txtTipo = new System.Windows.Forms.TextBox();
            this.txtResultadoOper = new System.Windows.Forms.TextBox();
            this.txtPagina = new System.Windows.Forms.TextBox();
            this.grpTotales = new System.Windows.Forms.GroupBox();
            this.lblFecha = new System.Windows.Forms.Label();
            this.lblDesgloseVM = new System.Windows.Forms.Label();
            this.lblDesgloseMarcas = new System.Windows.Forms.Label();
            this.txtFecha = new System.Windows.Forms.TextBox();
            this.txtDesgloseVM = new System.Windows.Forms.TextBox();
            this.txtDesgloseMarcas = new System.Windows.Forms.TextBox();
            this.cmdAceptar = new System.Windows.Forms.Button();
            this.cmdCancelar = new System.Windows.Forms.Button();
            this.txtResult = new System.Windows.Forms.TextBox();
            this.lblResultado = new System.Windows.Forms.Label();
            this.grpConsulta.SuspendLayout();
            this.grpTotales.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDatosOper
            // 
            this.lblDatosOper.Location = new System.Drawing.Point(16, 11);
            this.lblDatosOper.Name = "lblDatosOper";
            this.lblDatosOper.Size = new System.Drawing.Size(208, 30);
            this.lblDatosOper.TabIndex = 0;
            this.lblDatosOper.Text = "Datos de la Consulta :";
            // 
            // grpConsulta
            // 
            this.grpConsulta.Controls.Add(this.lblPedido);
            this.grpConsulta.Controls.Add(this.txtPedido);
            this.grpConsulta.Controls.Add(this.lblIdRTS);
            this.grpConsulta.Controls.Add(this.txtIdRTS);
            this.grpConsulta.Controls.Add(this.lblFactura);
            this.grpConsulta.Controls.Add(this.txtFact);
            this.grpConsulta.Controls.Add(this.lblFechaIni);
            this.grpConsulta.Controls.Add(this.txtFechaIni);
            this.grpConsulta.Controls.Add(this.lblFechaFin);
            this.grpConsulta.Controls.Add(this.txtFechaFin);
            this.grpConsulta.Controls.Add(this.lblTipo);
            this.grpConsulta.Controls.Add(this.txtTipo);
            this.grpConsulta.Controls.Add(this.lblResultadoOper);
            this.grpConsulta.Controls.Add(this.txtResultadoOper);
            this.grpConsulta.Controls.Add(this.lblPagina);
            this.grpConsulta.Controls.Add(this.txtPagina);
            this.grpConsulta.Location = new System.Drawing.Point(8, 44);
            this.grpConsulta.Name = "grpConsulta";
            this.grpConsulta.Size = new System.Drawing.Size(232, 250);
            this.grpConsulta.TabIndex = 1;
            this.grpConsulta.TabStop = false;
            this.grpConsulta.Text = "Filtros de la Consulta";
            // 
            // lblPedido
            // 
            this.lblPedido.Location = new System.Drawing.Point(6, 22);
            this.lblPedido.Name = "lblPedido";
            this.lblPedido.Size = new System.Drawing.Size(110, 16);
            this.lblPedido.TabIndex = 0;
            this.lblPedido.Text = "Pedido :";
            this.lblPedido.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtPedido
            // 
            this.txtPedido.Location = new System.Drawing.Point(120, 20);
            this.txtPedido.Name = "txtPedido";
            this.txtPedido.Size = new System.Drawing.Size(100, 20);
            this.txtPedido.TabIndex = 1;
            // 
            // lblIdRTS
            // 
            this.lblIdRTS.Location = new System.Drawing.Point(6, 50);
            this.lblIdRTS.Name = "lblIdRTS";
            this.lblIdRTS.Size = new System.Drawing.Size(110, 16);
            this.lblIdRTS.TabIndex = 2;
            this.lblIdRTS.Text = "Identificador RTS :";
            this.lblIdRTS.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtIdRTS
            // 
            this.txtIdRTS.Location = new System.Drawing.Point(120, 48);
            this.txtIdRTS.Name = "txtIdRTS";
            this.txtIdRTS.Size = new System.Drawing.Size(100, 20);
            this.txtIdRTS.TabIndex = 3;
            // 
            // lblFactura
            // 
            this.lblFactura.Location = new System.Drawing.Point(6, 78);
            this.lblFactura.Name = "lblFactura";
            this.lblFactura.Size = new System.Drawing.Size(110, 16);
            this.lblFactura.TabIndex = 4;
            this.lblFactura.Text = "Factura :";
            this.lblFactura.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtFact
            // 
            this.txtFact.Location = new System.Drawing.Point(120, 76);
            this.txtFact.Name = "txtFact";
            this.txtFact.Size = new System.Drawing.Size(100, 20);
            this.txtFact.TabIndex = 5;
            // 
            // lblFechaIni
            // 
            this.lblFechaIni.Location = new System.Drawing.Point(6, 100);
            this.lblFechaIni.Name = "lblFechaIni";
            this.lblFechaIni.Size = new System.Drawing.Size(110, 28);
            this.lblFechaIni.TabIndex = 6;
            this.lblFechaIni.Text = "Fecha Inicial (AAAAMMDD) :";
            this.lblFechaIni.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtFechaIni
            // 
            this.txtFechaIni.Location = new System.Drawing.Point(120, 104);
            this.txtFechaIni.MaxLength = 8;
            this.txtFechaIni.Name = "txtFechaIni";
            this.txtFechaIni.Size = new System.Drawing.Size(100, 20);
            this.txtFechaIni.TabIndex = 7;
            // 
            // lblFechaFin
            // 
            this.lblFechaFin.Location = new System.Drawing.Point(6, 128);
            this.lblFechaFin.Name = "lblFechaFin";
            this.lblFechaFin.Size = new System.Drawing.Size(110, 28);
            this.lblFechaFin.TabIndex = 8;
            this.lblFechaFin.Text = "Fecha Final (AAAAMMDD) :";
            this.lblFechaFin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtFechaFin
            // 
            this.txtFechaFin.Location = new System.Drawing.Point(120, 132);
            this.txtFechaFin.MaxLength = 8;
            this.txtFechaFin.Name = "txtFechaFin";
            this.txtFechaFin.Size = new System.Drawing.Size(100, 20);
            this.txtFechaFin.TabIndex = 9;
            // 
            // lblTipo
            // 
            this.lblTipo.Location = new System.Drawing.Point(6, 162);
            this.lblTipo.Name = "lblTipo";
            this.lblTipo.Size = new System.Drawing.Size(110, 16);
            this.lblTipo.TabIndex = 10;
            this.lblTipo.Text = "Tipo (1, 2, 3) :";
            this.lblTipo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtTipo
            // 
            this.txtTipo.Location = new System.Drawing.Point(120, 160);
            this.txtTipo.MaxLength = 1;
            this.txtTipo.Name = "txtTipo";
            this.txtTipo.Size = new System.Drawing.Size(30, 20);
            this.txtTipo.TabIndex = 11;
            this.txtTipo.Text = "3";
            // 
            // lblResultadoOper
            // 
            this.lblResultadoOper.Location = new System.Drawing.Point(6, 190);
            this.lblResultadoOper.Name = "lblResultadoOper";
            this.lblResultadoOper.Size = new System.Drawing.Size(110, 16);
            this.lblResultadoOper.TabIndex = 12;
            this.lblResultadoOper.Text = "Resultado (0 a 3) :";
            this.lblResultadoOper.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtResultadoOper
            // 
            this.txtResultadoOper.Location = new System.Drawing.Point(120, 188);
            this.txtResultadoOper.MaxLength = 1;
            this.txtResultadoOper.Name = "txtResultadoOper";
            this.txtResultadoOper.Size = new System.Drawing.Size(30, 20);
            this.txtResultadoOper.TabIndex = 13;
            this.txtResultadoOper.Text = "3";
            // 
            // lblPagina
            // 
            this.lblPagina.Location = new System.Drawing.Point(6, 218);
            this.lblPagina.Name = "lblPagina";
            this.lblPagina.Size = new System.Drawing.Size(110, 16);
            this.lblPagina.TabIndex = 14;
            this.lblPagina.Text = "Página :";
            this.lblPagina.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtPagina
            // 
            this.txtPagina.Location = new System.Drawing.Point(120, 216);
            this.txtPagina.Name = "txtPagina";
            this.txtPagina.Size = new System.Drawing.Size(30, 20);
            this.txtPagina.TabIndex = 15;
            this.txtPagina.Text = "1";
            // 
            // grpTotales
            // 
            this.grpTotales.Controls.Add(this.lblFecha);
            this.grpTotales.Controls.Add(this.txtFecha);
            this.grpTotales.Controls.Add(this.lblDesgloseVM);
            this.grpTotales.Controls.Add(this.txtDesgloseVM);
            this.grpTotales.Controls.Add(this.lblDesgloseMarcas);
            this.grpTotales.Controls.Add(this.txtDesgloseMarcas);
            this.grpTotales.Location = new System.Drawing.Point(8, 44);
            this.grpTotales.Name = "grpTotales";
            this.grpTotales.Size = new System.Drawing.Size(232, 110);
            this.grpTotales.TabIndex = 2;
            this.grpTotales.TabStop = false;
            this.grpTotales.Text = "Datos de los Totales";
            // 
            // lblFecha
            // 
            this.lblFecha.Location = new System.Drawing.Point(6, 22);
            this.lblFecha.Name = "lblFecha";
            this.lblFecha.Size = new System.Drawing.Size(110, 16);
            this.lblFecha.TabIndex = 0;
            this.lblFecha.Text = "Fecha (AAAAMMDD) :";
            this.lblFecha.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtFecha
            // 
            this.txtFecha.Location = new System.Drawing.Point(120, 20);
            this.txtFecha.MaxLength = 8;
            this.txtFecha.Name = "txtFecha";
            this.txtFecha.Size = new System.Drawing.Size(100, 20);
            this.txtFecha.TabIndex = 1;
            // 
            // lblDesgloseVM
            // 
            this.lblDesgloseVM.Location = new System.Drawing.Point(6, 50);
            this.lblDesgloseVM.Name = "lblDesgloseVM";
            this.lblDesgloseVM.Size = new System.Drawing.Size(110, 16);
            this.lblDesgloseVM.TabIndex = 2;
            this.lblDesgloseVM.Text = "Desglose Visa/MC (0/1) :";
            this.lblDesgloseVM.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtDesgloseVM
            // 
            this.txtDesgloseVM.Location = new System.Drawing.Point(120, 48);
            this.txtDesgloseVM.MaxLength = 1;
            this.txtDesgloseVM.Name = "txtDesgloseVM";
            this.txtDesgloseVM.Size = new System.Drawing.Size(30, 20);
            this.txtDesgloseVM.TabIndex = 3;
            this.txtDesgloseVM.Text = "0";
            // 
            // lblDesgloseMarcas
            // 
            this.lblDesgloseMarcas.Location = new System.Drawing.Point(6, 78);
            this.lblDesgloseMarcas.Name = "lblDesgloseMarcas";
            this.lblDesgloseMarcas.Size = new System.Drawing.Size(110, 16);
            this.lblDesgloseMarcas.TabIndex = 4;
            this.lblDesgloseMarcas.Text = "Desglose Otras (0/1) :";
            this.lblDesgloseMarcas.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtDesgloseMarcas
            // 
            this.txtDesgloseMarcas.Location = new System.Drawing.Point(120, 76);
            this.txtDesgloseMarcas.MaxLength = 1;
            this.txtDesgloseMarcas.Name = "txtDesgloseMarcas";
            this.txtDesgloseMarcas.Size = new System.Drawing.Size(30, 20);
            this.txtDesgloseMarcas.TabIndex = 5;
            this.txtDesgloseMarcas.Text = "0";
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
            // frmConsulta
            // 
            this.AcceptButton = this.cmdAceptar;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cmdCancelar;
            this.ClientSize = new System.Drawing.Size(772, 354);
            this.Controls.Add(this.lblResultado);
            this.Controls.Add(this.txtResult);
            this.Controls.Add(this.cmdCancelar);
            this.Controls.Add(this.cmdAceptar);
            this.Controls.Add(this.grpTotales);
            this.Controls.Add(this.grpConsulta);
            this.Controls.Add(this.lblDatosOper);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmConsulta";
            this.Text = "Consultas";
            this.Load += new System.EventHandler(this.frmConsulta_Load);
            this.grpConsulta.ResumeLayout(false);
            this.grpConsulta.PerformLayout();
            this.grpTotales.ResumeLayout(false);
            this.grpTotales.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Muestra solo los campos del tipo de consulta.
		/// </summary>
		private void frmConsulta_Load(object sender, System.EventArgs e)
		{
			// Load runs only once, so changing m_sTipoOper after the form is first shown does not
			// switch the visible group.
			lblDatosOper.Text = "Se realizará una consulta de TIPO : " + m_sTipoOper;
			// Both groups sit at the same location, so exactly one is shown. Equals is
			// case-sensitive: any value other than exactly "TOTALES", such as "totales", selects
			// the operations query.
			grpConsulta.Visible = !m_sTipoOper.Equals("TOTALES");
			grpTotales.Visible = m_sTipoOper.Equals("TOTALES");
			// Pre-fills the totals date with today as eight digits, matching the box's MaxLength
			// of 8.
			txtFecha.Text = DateTime.Today.ToString("yyyyMMdd");
		}

		/// <summary>
		/// Realiza la llamada al API de Consulta de Operaciones o de Totales.
		/// </summary>
		private void cmdAceptar_Click(object sender, System.EventArgs e)
		{
			// In the DLL route the native call writes straight into this buffer, limited to the
			// size passed with it. The builder starts empty.
			System.Text.StringBuilder xml_resp = new System.Text.StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP_CONSULTAS);
			String mens1;
			int    lRes=0;
			// mens1 is the by-ref output of the ActiveX calls.
			mens1=xml_resp.ToString();		// Creación del parámetro complejo XML de respuesta.

			if(m_sTipoOper.Equals("TOTALES")){
				// Consulta de Totales del día.
				if(m_bIntActiveX) {
					lRes = m_tpvpcImplantado.OperTotales(txtFecha.Text,txtDesgloseVM.Text,txtDesgloseMarcas.Text,ref mens1);
					// Copies the ActiveX reply into the builder, so both routes leave the XML in
					// xml_resp for the display code below.
					xml_resp.Append(mens1);
				}
				else {
					lRes = ClsTpvpcLatente.fnDllOperTotales(txtFecha.Text,txtDesgloseVM.Text,txtDesgloseMarcas.Text,xml_resp,xml_resp.Capacity);
				}
			}
			else {
				// Consulta de Operaciones.
				if(m_bIntActiveX) {
					lRes = m_tpvpcImplantado.OperConsulta(txtPedido.Text,txtIdRTS.Text,txtFact.Text,txtFechaIni.Text,txtFechaFin.Text,
						txtTipo.Text,txtResultadoOper.Text,txtPagina.Text,ref mens1);
					xml_resp.Append(mens1);
				}
				else {
					// Passes the constant size rather than Capacity; the two are equal for a
					// freshly created builder.
					lRes = ClsTpvpcLatente.fnDllOperConsulta(txtPedido.Text,txtIdRTS.Text,txtFact.Text,txtFechaIni.Text,txtFechaFin.Text,
						txtTipo.Text,txtResultadoOper.Text,txtPagina.Text,xml_resp,ClsTpvpcLatente.TAM_BUFFER_RESP_CONSULTAS);
				}
			}

			// Zero means success. For any other code only the number is shown and the XML is
			// dropped.
			if(lRes == 0)
			{
				txtResult.Text = "La Operación se realizó correctamente. XML de Respuesta : \r\n";
				// Splits adjacent tags onto separate lines: "<a><b>1</b></a>" becomes "<a>",
				// "<b>1</b>" and "</a>" on three lines.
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
			// Cancelar also has DialogResult Cancel, so under ShowDialog the form closes either
			// way; Close covers a modeless Show.
			this.Close();
		}
	}
}
