/*
 * Implements a Windows Forms test client that starts and stops a latent TPV-PC terminal and opens
 * a modal child form for each payment operation. The values in the configuration fields go either
 * to a COM ActiveX object (g_tpvpcImplantado) or to static DLL calls on ClsTpvpcLatente. The
 * chkModActiveX box chooses between them on every call. btnIniLatente toggles m_bInicializado,
 * which locks the configuration controls and fills the CSB and serial-number labels while the
 * terminal runs. When confEntorno.xml exists at load, an environment combo appears, and choosing
 * an entry writes its server into three WSDL files and copies its settings into the fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DLLTPVPCLATENTELib;
using System.Text;
using System.Xml;
using Microsoft.CSharp;
using System.Runtime.CompilerServices;

namespace ClienteTpvpcLatente
{
    /// <summary>
    /// Descripción breve de Form1.
    /// </summary>
    public class frmCliente : System.Windows.Forms.Form
	{
        private String m_sNumPedido = "";
        private Label lblComercio;
        private System.Windows.Forms.TextBox txtComercio;
        private System.Windows.Forms.TextBox txtVersion;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblClaveFirma;
        private System.Windows.Forms.Label lblTerminal;
        private System.Windows.Forms.TextBox txtConfPuerto;
        private System.Windows.Forms.Label lblConfPuerto;
        private System.Windows.Forms.Button btnIniLatente;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Created on the first click of btnIniLatente and set back to null when initialization
        /// fails. Each child form receives the current reference, so a form opened before the first
        /// start gets null.
        /// </summary>
        private ClsTpvpcLatente m_clsTpvpc;

		private System.Windows.Forms.TextBox txtClaveFirma;
		private System.Windows.Forms.TextBox txtTerminal;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// Set to true only when the init call returns 0. It selects between start and stop in
		/// btnIniLatente and drives the button caption and the enabled state of the configuration
		/// controls.
		/// </summary>
		private bool m_bInicializado = false;
		private System.Windows.Forms.LinkLabel lnkPagoPinPad;
		private frmPagoPinPad formPagoPinPad;
		private System.Windows.Forms.LinkLabel lnkDevolucion;
		private System.Windows.Forms.LinkLabel linkConfirmacion;
		private System.Windows.Forms.LinkLabel lnkPagoEntMan;
		private System.Windows.Forms.LinkLabel lnkDevSinOrig;
		private System.Windows.Forms.LinkLabel lnkConsulta;
		private System.Windows.Forms.LinkLabel lnkTotales;
		private frmComContable formComContable;
        private frmDevSinOrig formDevSinOriginal;
        private ClsTaxFreeBase formTaxFree;
        private frmTaxFreeMultiIVA formTaxFreeMultiIVA;
        private System.Windows.Forms.LinkLabel lnkAnulPreaut;
		private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label lblModPinPad;
        private System.Windows.Forms.CheckBox chkModActiveX;
        private frmConsulta formConsulta;
        private System.Windows.Forms.LinkLabel lnkActDisp;
        private System.Windows.Forms.LinkLabel lnkOperTaxFree;
        private System.Windows.Forms.ComboBox cmbEntorno;
        private System.Windows.Forms.Label lblEntorno;
        /// <summary>
        /// Created lazily on first ActiveX-mode use (start, update check, tax-free), so it stays
        /// null until then. Child forms receive whatever value it holds at the moment they open.
        /// </summary>
        public DLLTPVPCLATENTELib.TpvpImplantadoClass g_tpvpcImplantado;
        /// <summary>
        /// Template WSDL files whose service address holds a server placeholder.
        /// actualizarConfImplantado saves each one under the name without "_perso", e.g.
        /// ".\\wsdl\\SerPagoPinpad_perso.wsdl" is written to ".\\wsdl\\SerPagoPinpad.wsdl". The
        /// templates themselves stay untouched.
        /// </summary>
        private String[] m_arrWsdlConf = {
            ".\\wsdl\\SerIniVerTpvpc_perso.wsdl",
            ".\\wsdl\\SerValidarReqActualizacion_perso.wsdl",
            ".\\wsdl\\SerPagoPinpad_perso.wsdl"
        };

        /// <summary>
        /// Used both as the element name in the XPath "//tpvpcimplantado/entorno" and as the key
        /// that makes CargaDatosEntornoPruebas fill cmbEntorno.
        /// </summary>
        private const String ENTORNO_IMPLANTADO = "tpvpcimplantado";

        private System.Windows.Forms.LinkLabel lnkDevSinOrigPinpad;
        private System.Windows.Forms.LinkLabel lnkDevolucionPinpad;
        private System.Windows.Forms.LinkLabel lnkRepitePagoTjtArchivo;
        private System.Windows.Forms.LinkLabel lnkOperTaxFreeMultiIVA;
        private System.Windows.Forms.Label lblCSB;
        private System.Windows.Forms.Label lblValorCSB;
        private System.Windows.Forms.Label lblValorSerieFisico;
        private System.Windows.Forms.Label lblSerieFisico;
        private System.Windows.Forms.Label lblValorSerieLogico;
        private System.Windows.Forms.Label lblSerieLogico;


        /// <summary>
        /// Only builds the controls; nothing talks to the terminal until btnIniLatente is clicked.
        /// </summary>
        public frmCliente()
		{
			//
			// Necesario para admitir el Diseñador de Windows Forms
			//
			InitializeComponent();
		}

        /// <summary>
        /// Metodo que habilita/deshabilita la configuración del Terminal
        /// </summary>
        /// <param name="bActivar">Flag con valor true/false para activar/desactivar</param>
        protected void CambiaEstadoContrConf(bool bActivar)
        {
            // Called with !m_bInicializado after every start/stop click. While the terminal runs,
            // the five text fields and the ActiveX checkbox cannot change, so the stop call uses
            // the same mode as the start call. cmbEntorno is not included and stays editable.
            txtComercio.Enabled = bActivar;
            txtTerminal.Enabled = bActivar;
            txtClaveFirma.Enabled = bActivar;
            txtConfPuerto.Enabled = bActivar;
            txtVersion.Enabled = bActivar;
            chkModActiveX.Enabled = bActivar;
        }

        /// <summary>
        /// Método que carga la configuración por defecto
        /// </summary>
        protected void CargaDatosDefecto()
        {
            // Overwrites four fields but leaves txtVersion and the checkbox alone. The terminal
            // becomes "01", while the designer default is "1".
            txtComercio.Text = "777888991";
            txtTerminal.Text = "01";
            txtClaveFirma.Text = "AAABBB";
            txtConfPuerto.Text = "COM1:,19200,N,8,1";
        }

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}				
            base.Dispose( disposing );
		}

        #region Código generado por el Diseñador de Windows Forms
        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCliente));
            this.lblComercio = new System.Windows.Forms.Label();
            this.txtComercio = new System.Windows.Forms.TextBox();
            this.txtVersion = new System.Windows.Forms.TextBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.txtClaveFirma = new System.Windows.Forms.TextBox();
            this.lblClaveFirma = new System.Windows.Forms.Label();
            this.txtTerminal = new System.Windows.Forms.TextBox();
            this.lblTerminal = new System.Windows.Forms.Label();
            this.txtConfPuerto = new System.Windows.Forms.TextBox();
            this.lblConfPuerto = new System.Windows.Forms.Label();
            this.btnIniLatente = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lnkOperTaxFreeMultiIVA = new System.Windows.Forms.LinkLabel();
            this.lnkRepitePagoTjtArchivo = new System.Windows.Forms.LinkLabel();
            this.lnkDevolucionPinpad = new System.Windows.Forms.LinkLabel();
            this.lnkDevSinOrigPinpad = new System.Windows.Forms.LinkLabel();
            this.lnkOperTaxFree = new System.Windows.Forms.LinkLabel();
            this.lnkActDisp = new System.Windows.Forms.LinkLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.lnkAnulPreaut = new System.Windows.Forms.LinkLabel();
            this.lnkTotales = new System.Windows.Forms.LinkLabel();
            this.lnkConsulta = new System.Windows.Forms.LinkLabel();
            this.lnkDevSinOrig = new System.Windows.Forms.LinkLabel();
            this.lnkPagoEntMan = new System.Windows.Forms.LinkLabel();
            this.linkConfirmacion = new System.Windows.Forms.LinkLabel();
            this.lnkDevolucion = new System.Windows.Forms.LinkLabel();
            this.lnkPagoPinPad = new System.Windows.Forms.LinkLabel();
            this.lblModPinPad = new System.Windows.Forms.Label();
            this.chkModActiveX = new System.Windows.Forms.CheckBox();
            this.cmbEntorno = new System.Windows.Forms.ComboBox();
            this.lblEntorno = new System.Windows.Forms.Label();
            this.lblCSB = new System.Windows.Forms.Label();
            this.lblValorCSB = new System.Windows.Forms.Label();
            this.lblValorSerieFisico = new System.Windows.Forms.Label();
            this.lblSerieFisico = new System.Windows.Forms.Label();
            this.lblValorSerieLogico = new System.Windows.Forms.Label();
            this.lblSerieLogico = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblComercio
            // 
            this.lblComercio.Location = new System.Drawing.Point(9, 29);
            this.lblComercio.Name = "lblComercio";
            this.lblComercio.Size = new System.Drawing.Size(68, 16);
            this.lblComercio.TabIndex = 0;
            this.lblComercio.Text = "Comercio";
            // 
            // txtComercio
            // 
            this.txtComercio.Location = new System.Drawing.Point(77, 26);
            this.txtComercio.Name = "txtComercio";
            this.txtComercio.Size = new System.Drawing.Size(136, 20);
            this.txtComercio.TabIndex = 1;
            this.txtComercio.Text = "777888991";
            // 
            // txtVersion
            // 
            this.txtVersion.Location = new System.Drawing.Point(77, 146);
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.Size = new System.Drawing.Size(28, 20);
            this.txtVersion.TabIndex = 5;
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(9, 150);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(50, 16);
            this.lblVersion.TabIndex = 2;
            this.lblVersion.Text = "Version";
            // 
            // txtClaveFirma
            // 
            this.txtClaveFirma.Location = new System.Drawing.Point(77, 78);
            this.txtClaveFirma.Name = "txtClaveFirma";
            this.txtClaveFirma.Size = new System.Drawing.Size(136, 20);
            this.txtClaveFirma.TabIndex = 3;
            this.txtClaveFirma.Text = "AAABBB";
            // 
            // lblClaveFirma
            // 
            this.lblClaveFirma.Location = new System.Drawing.Point(9, 81);
            this.lblClaveFirma.Name = "lblClaveFirma";
            this.lblClaveFirma.Size = new System.Drawing.Size(68, 16);
            this.lblClaveFirma.TabIndex = 4;
            this.lblClaveFirma.Text = "Clave Firma";
            // 
            // txtTerminal
            // 
            this.txtTerminal.Location = new System.Drawing.Point(77, 52);
            this.txtTerminal.Name = "txtTerminal";
            this.txtTerminal.Size = new System.Drawing.Size(60, 20);
            this.txtTerminal.TabIndex = 2;
            this.txtTerminal.Text = "1";
            // 
            // lblTerminal
            // 
            this.lblTerminal.Location = new System.Drawing.Point(9, 55);
            this.lblTerminal.Name = "lblTerminal";
            this.lblTerminal.Size = new System.Drawing.Size(68, 16);
            this.lblTerminal.TabIndex = 6;
            this.lblTerminal.Text = "Terminal";
            // 
            // txtConfPuerto
            // 
            this.txtConfPuerto.Location = new System.Drawing.Point(77, 104);
            this.txtConfPuerto.Name = "txtConfPuerto";
            this.txtConfPuerto.Size = new System.Drawing.Size(136, 20);
            this.txtConfPuerto.TabIndex = 4;
            this.txtConfPuerto.TextChanged += new System.EventHandler(this.txtConfPuerto_TextChanged);
            this.txtConfPuerto.DoubleClick += new System.EventHandler(this.txtConfPuerto_DoubleClick);
            this.txtConfPuerto.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtConfPuerto_KeyPress);
            // 
            // lblConfPuerto
            // 
            this.lblConfPuerto.Location = new System.Drawing.Point(9, 107);
            this.lblConfPuerto.Name = "lblConfPuerto";
            this.lblConfPuerto.Size = new System.Drawing.Size(68, 20);
            this.lblConfPuerto.TabIndex = 9;
            this.lblConfPuerto.Text = "Conf. Puerto";
            // 
            // btnIniLatente
            // 
            this.btnIniLatente.Location = new System.Drawing.Point(12, 210);
            this.btnIniLatente.Name = "btnIniLatente";
            this.btnIniLatente.Size = new System.Drawing.Size(482, 36);
            this.btnIniLatente.TabIndex = 6;
            this.btnIniLatente.Text = "Inicia TpvPc Latente";
            this.btnIniLatente.Click += new System.EventHandler(this.btnIniLatente_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lnkOperTaxFreeMultiIVA);
            this.groupBox1.Controls.Add(this.lnkRepitePagoTjtArchivo);
            this.groupBox1.Controls.Add(this.lnkDevolucionPinpad);
            this.groupBox1.Controls.Add(this.lnkDevSinOrigPinpad);
            this.groupBox1.Controls.Add(this.lnkOperTaxFree);
            this.groupBox1.Controls.Add(this.lnkActDisp);
            this.groupBox1.Controls.Add(this.linkLabel1);
            this.groupBox1.Controls.Add(this.lnkAnulPreaut);
            this.groupBox1.Controls.Add(this.lnkTotales);
            this.groupBox1.Controls.Add(this.lnkConsulta);
            this.groupBox1.Controls.Add(this.lnkDevSinOrig);
            this.groupBox1.Controls.Add(this.lnkPagoEntMan);
            this.groupBox1.Controls.Add(this.linkConfirmacion);
            this.groupBox1.Controls.Add(this.lnkDevolucion);
            this.groupBox1.Controls.Add(this.lnkPagoPinPad);
            this.groupBox1.Location = new System.Drawing.Point(12, 267);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(488, 253);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Seleccione Operación a Realizar";
            // 
            // lnkOperTaxFreeMultiIVA
            // 
            this.lnkOperTaxFreeMultiIVA.Location = new System.Drawing.Point(20, 170);
            this.lnkOperTaxFreeMultiIVA.Name = "lnkOperTaxFreeMultiIVA";
            this.lnkOperTaxFreeMultiIVA.Size = new System.Drawing.Size(204, 20);
            this.lnkOperTaxFreeMultiIVA.TabIndex = 16;
            this.lnkOperTaxFreeMultiIVA.TabStop = true;
            this.lnkOperTaxFreeMultiIVA.Text = "Operación TaxFree MultiIVA";
            this.lnkOperTaxFreeMultiIVA.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOperTaxFreeMultiIVA_LinkClicked);
            // 
            // lnkRepitePagoTjtArchivo
            // 
            this.lnkRepitePagoTjtArchivo.AutoSize = true;
            this.lnkRepitePagoTjtArchivo.Location = new System.Drawing.Point(243, 107);
            this.lnkRepitePagoTjtArchivo.Name = "lnkRepitePagoTjtArchivo";
            this.lnkRepitePagoTjtArchivo.Size = new System.Drawing.Size(180, 13);
            this.lnkRepitePagoTjtArchivo.TabIndex = 15;
            this.lnkRepitePagoTjtArchivo.TabStop = true;
            this.lnkRepitePagoTjtArchivo.Text = "Repetir Pago con Tarjeta en Archivo";
            this.lnkRepitePagoTjtArchivo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRepitePagoTjtArchivo_LinkClicked);
            // 
            // lnkDevolucionPinpad
            // 
            this.lnkDevolucionPinpad.AutoSize = true;
            this.lnkDevolucionPinpad.Location = new System.Drawing.Point(20, 88);
            this.lnkDevolucionPinpad.Name = "lnkDevolucionPinpad";
            this.lnkDevolucionPinpad.Size = new System.Drawing.Size(162, 13);
            this.lnkDevolucionPinpad.TabIndex = 14;
            this.lnkDevolucionPinpad.TabStop = true;
            this.lnkDevolucionPinpad.Text = "Realizar Devolución con Lectura";
            this.lnkDevolucionPinpad.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked_1);
            // 
            // lnkDevSinOrigPinpad
            // 
            this.lnkDevSinOrigPinpad.AutoSize = true;
            this.lnkDevSinOrigPinpad.Location = new System.Drawing.Point(19, 127);
            this.lnkDevSinOrigPinpad.Name = "lnkDevSinOrigPinpad";
            this.lnkDevSinOrigPinpad.Size = new System.Drawing.Size(218, 13);
            this.lnkDevSinOrigPinpad.TabIndex = 13;
            this.lnkDevSinOrigPinpad.TabStop = true;
            this.lnkDevSinOrigPinpad.Text = "Realizar Devolución Sin Original con Lectura";
            this.lnkDevSinOrigPinpad.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // lnkOperTaxFree
            // 
            this.lnkOperTaxFree.Location = new System.Drawing.Point(20, 150);
            this.lnkOperTaxFree.Name = "lnkOperTaxFree";
            this.lnkOperTaxFree.Size = new System.Drawing.Size(204, 20);
            this.lnkOperTaxFree.TabIndex = 12;
            this.lnkOperTaxFree.TabStop = true;
            this.lnkOperTaxFree.Text = "Operación TaxFree";
            this.lnkOperTaxFree.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOperTaxFree_LinkClicked);
            // 
            // lnkActDisp
            // 
            this.lnkActDisp.Location = new System.Drawing.Point(243, 190);
            this.lnkActDisp.Name = "lnkActDisp";
            this.lnkActDisp.Size = new System.Drawing.Size(239, 20);
            this.lnkActDisp.TabIndex = 11;
            this.lnkActDisp.TabStop = true;
            this.lnkActDisp.Text = "Valida Actualización Disponible";
            this.lnkActDisp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkActDisp_LinkClicked);
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new System.Drawing.Point(243, 88);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(239, 20);
            this.linkLabel1.TabIndex = 10;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Realizar Reemplazo de  Preautorización";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked_1);
            // 
            // lnkAnulPreaut
            // 
            this.lnkAnulPreaut.Location = new System.Drawing.Point(243, 68);
            this.lnkAnulPreaut.Name = "lnkAnulPreaut";
            this.lnkAnulPreaut.Size = new System.Drawing.Size(239, 20);
            this.lnkAnulPreaut.TabIndex = 9;
            this.lnkAnulPreaut.TabStop = true;
            this.lnkAnulPreaut.Text = "Realizar Anulación Preautorización";
            this.lnkAnulPreaut.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAnulPreaut_LinkClicked);
            // 
            // lnkTotales
            // 
            this.lnkTotales.Location = new System.Drawing.Point(19, 210);
            this.lnkTotales.Name = "lnkTotales";
            this.lnkTotales.Size = new System.Drawing.Size(204, 20);
            this.lnkTotales.TabIndex = 8;
            this.lnkTotales.TabStop = true;
            this.lnkTotales.Text = "Consulta de  Totales";
            this.lnkTotales.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTotales_LinkClicked);
            // 
            // lnkConsulta
            // 
            this.lnkConsulta.Location = new System.Drawing.Point(19, 190);
            this.lnkConsulta.Name = "lnkConsulta";
            this.lnkConsulta.Size = new System.Drawing.Size(204, 20);
            this.lnkConsulta.TabIndex = 7;
            this.lnkConsulta.TabStop = true;
            this.lnkConsulta.Text = "Consulta de Operaciones";
            this.lnkConsulta.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkConsulta_LinkClicked);
            // 
            // lnkDevSinOrig
            // 
            this.lnkDevSinOrig.Location = new System.Drawing.Point(19, 107);
            this.lnkDevSinOrig.Name = "lnkDevSinOrig";
            this.lnkDevSinOrig.Size = new System.Drawing.Size(204, 20);
            this.lnkDevSinOrig.TabIndex = 6;
            this.lnkDevSinOrig.TabStop = true;
            this.lnkDevSinOrig.Text = "Realizar Devolución Sin Original";
            this.lnkDevSinOrig.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDevSinOrig_LinkClicked);
            // 
            // lnkPagoEntMan
            // 
            this.lnkPagoEntMan.Location = new System.Drawing.Point(20, 48);
            this.lnkPagoEntMan.Name = "lnkPagoEntMan";
            this.lnkPagoEntMan.Size = new System.Drawing.Size(217, 20);
            this.lnkPagoEntMan.TabIndex = 4;
            this.lnkPagoEntMan.TabStop = true;
            this.lnkPagoEntMan.Text = "Realizar Operación con Entrada Manual";
            this.lnkPagoEntMan.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkPagoEntMan_LinkClicked);
            // 
            // linkConfirmacion
            // 
            this.linkConfirmacion.Location = new System.Drawing.Point(243, 48);
            this.linkConfirmacion.Name = "linkConfirmacion";
            this.linkConfirmacion.Size = new System.Drawing.Size(204, 20);
            this.linkConfirmacion.TabIndex = 3;
            this.linkConfirmacion.TabStop = true;
            this.linkConfirmacion.Text = "Realizar Confirmación Preautorización";
            this.linkConfirmacion.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkConfirmacion_LinkClicked);
            // 
            // lnkDevolucion
            // 
            this.lnkDevolucion.Location = new System.Drawing.Point(20, 68);
            this.lnkDevolucion.Name = "lnkDevolucion";
            this.lnkDevolucion.Size = new System.Drawing.Size(204, 20);
            this.lnkDevolucion.TabIndex = 1;
            this.lnkDevolucion.TabStop = true;
            this.lnkDevolucion.Text = "Realizar Devolución";
            this.lnkDevolucion.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkComContable_LinkClicked);
            // 
            // lnkPagoPinPad
            // 
            this.lnkPagoPinPad.Location = new System.Drawing.Point(20, 28);
            this.lnkPagoPinPad.Name = "lnkPagoPinPad";
            this.lnkPagoPinPad.Size = new System.Drawing.Size(200, 20);
            this.lnkPagoPinPad.TabIndex = 0;
            this.lnkPagoPinPad.TabStop = true;
            this.lnkPagoPinPad.Text = "Realizar Operación con PinPad";
            this.lnkPagoPinPad.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // lblModPinPad
            // 
            this.lblModPinPad.AutoSize = true;
            this.lblModPinPad.Location = new System.Drawing.Point(78, 127);
            this.lblModPinPad.Name = "lblModPinPad";
            this.lblModPinPad.Size = new System.Drawing.Size(157, 13);
            this.lblModPinPad.TabIndex = 22;
            this.lblModPinPad.Text = "PinPad Conectado Puerto Serie";
            // 
            // chkModActiveX
            // 
            this.chkModActiveX.AutoSize = true;
            this.chkModActiveX.Location = new System.Drawing.Point(296, 50);
            this.chkModActiveX.Name = "chkModActiveX";
            this.chkModActiveX.Size = new System.Drawing.Size(147, 17);
            this.chkModActiveX.TabIndex = 23;
            this.chkModActiveX.Text = "Integrar en Modo ActiveX";
            this.chkModActiveX.UseVisualStyleBackColor = true;
            // 
            // cmbEntorno
            // 
            this.cmbEntorno.FormattingEnabled = true;
            this.cmbEntorno.Location = new System.Drawing.Point(282, 26);
            this.cmbEntorno.Name = "cmbEntorno";
            this.cmbEntorno.Size = new System.Drawing.Size(213, 21);
            this.cmbEntorno.TabIndex = 24;
            this.cmbEntorno.Visible = false;
            this.cmbEntorno.SelectedIndexChanged += new System.EventHandler(this.cmbEntorno_SelectedIndexChanged);
            // 
            // lblEntorno
            // 
            this.lblEntorno.AutoSize = true;
            this.lblEntorno.Location = new System.Drawing.Point(293, 9);
            this.lblEntorno.Name = "lblEntorno";
            this.lblEntorno.Size = new System.Drawing.Size(201, 13);
            this.lblEntorno.TabIndex = 25;
            this.lblEntorno.Text = "Selección de Entorno TpvpcImplantado :";
            this.lblEntorno.Visible = false;
            this.lblEntorno.Click += new System.EventHandler(this.lblEntorno_Click);
            // 
            // lblCSB
            // 
            this.lblCSB.AutoSize = true;
            this.lblCSB.Location = new System.Drawing.Point(282, 83);
            this.lblCSB.Name = "lblCSB";
            this.lblCSB.Size = new System.Drawing.Size(28, 13);
            this.lblCSB.TabIndex = 26;
            this.lblCSB.Text = "CSB";
            this.lblCSB.Click += new System.EventHandler(this.lblCSB_Click);
            // 
            // lblValorCSB
            // 
            this.lblValorCSB.AutoSize = true;
            this.lblValorCSB.Location = new System.Drawing.Point(405, 80);
            this.lblValorCSB.Name = "lblValorCSB";
            this.lblValorCSB.Size = new System.Drawing.Size(0, 13);
            this.lblValorCSB.TabIndex = 27;
            // 
            // lblValorSerieFisico
            // 
            this.lblValorSerieFisico.AutoSize = true;
            this.lblValorSerieFisico.Location = new System.Drawing.Point(405, 106);
            this.lblValorSerieFisico.Name = "lblValorSerieFisico";
            this.lblValorSerieFisico.Size = new System.Drawing.Size(0, 13);
            this.lblValorSerieFisico.TabIndex = 29;
            // 
            // lblSerieFisico
            // 
            this.lblSerieFisico.AutoSize = true;
            this.lblSerieFisico.Location = new System.Drawing.Point(282, 104);
            this.lblSerieFisico.Name = "lblSerieFisico";
            this.lblSerieFisico.Size = new System.Drawing.Size(86, 13);
            this.lblSerieFisico.TabIndex = 28;
            this.lblSerieFisico.Text = "Num Serie Fisico";
            // 
            // lblValorSerieLogico
            // 
            this.lblValorSerieLogico.AutoSize = true;
            this.lblValorSerieLogico.Location = new System.Drawing.Point(405, 129);
            this.lblValorSerieLogico.Name = "lblValorSerieLogico";
            this.lblValorSerieLogico.Size = new System.Drawing.Size(0, 13);
            this.lblValorSerieLogico.TabIndex = 31;
            // 
            // lblSerieLogico
            // 
            this.lblSerieLogico.AutoSize = true;
            this.lblSerieLogico.Location = new System.Drawing.Point(283, 127);
            this.lblSerieLogico.Name = "lblSerieLogico";
            this.lblSerieLogico.Size = new System.Drawing.Size(91, 13);
            this.lblSerieLogico.TabIndex = 30;
            this.lblSerieLogico.Text = "Num Serie Logico";
            // 
            // frmCliente
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(512, 532);
            this.Controls.Add(this.lblValorSerieLogico);
            this.Controls.Add(this.lblSerieLogico);
            this.Controls.Add(this.lblValorSerieFisico);
            this.Controls.Add(this.lblSerieFisico);
            this.Controls.Add(this.lblValorCSB);
            this.Controls.Add(this.lblCSB);
            this.Controls.Add(this.lblEntorno);
            this.Controls.Add(this.cmbEntorno);
            this.Controls.Add(this.chkModActiveX);
            this.Controls.Add(this.lblModPinPad);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtConfPuerto);
            this.Controls.Add(this.txtTerminal);
            this.Controls.Add(this.txtClaveFirma);
            this.Controls.Add(this.txtVersion);
            this.Controls.Add(this.txtComercio);
            this.Controls.Add(this.btnIniLatente);
            this.Controls.Add(this.lblConfPuerto);
            this.Controls.Add(this.lblTerminal);
            this.Controls.Add(this.lblClaveFirma);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblComercio);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmCliente";
            this.Text = "Ejemplo de Cliente TPV-PC Latente";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmCliente_Closing);
            this.Load += new System.EventHandler(this.frmCliente_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion

		/// <summary>
		/// Punto de entrada principal de la aplicación.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The STA thread attribute on Main is what lets the ActiveX object and the WinForms
			// controls run on this thread. Run blocks until the form closes.
			Application.Run(new frmCliente());
		}

        private void txtConfPuerto_TextChanged(object sender, System.EventArgs e)
        {
            
            // Fires on every change, including changes made in code. cambiaConfPuerto assigns Text
            // first and sets its own caption afterwards, so its caption replaces this one. Values
            // copied in by actualizarConfImplantado keep this caption.
            lblModPinPad.Text = "Personalizado  Usuario ";
        }
        private void CargaDatosEntornoPruebas(String entorno)
        {
            // Loads confEntorno.xml from the working directory and wraps each selected <entorno>
            // node in a ClsConfEntorno. The entries go into the combo in document order, so
            // SelectedIndex matches node position.
            XmlDocument xml = new XmlDocument();
            XmlNodeList lstEntornos = null;
            ComboBox comboBox = null;
            xml.Load("confEntorno.xml");
            lstEntornos = xml.SelectNodes("//" + entorno + "/entorno");
            // The target combo is assigned only for ENTORNO_IMPLANTADO.
            if (entorno == ENTORNO_IMPLANTADO)
            {
                comboBox = this.cmbEntorno;
            }
            // Placeholder caption shown while SelectedIndex is still -1.
            comboBox.Text = "Seleccione...";
            for (int i = 0; i < lstEntornos.Count; i++)
            {
                
                comboBox.Items.Add(new ClsConfEntorno(lstEntornos.Item(i)));
            }
        }
        
        private void CargaDatosConf()
        {
            // With a merchant code, all five fields are copied. With an empty merchant code, only
            // the three identity values are blanked, and the port and version keep what m_clsTpvpc
            // already held. m_clsTpvpc must be non-null before this runs.
            if (this.txtComercio.Text.Length > 0)
            {
                this.m_clsTpvpc.Comercio = this.txtComercio.Text;
                this.m_clsTpvpc.Terminal = this.txtTerminal.Text;
                this.m_clsTpvpc.ClaveFirma = this.txtClaveFirma.Text;
                this.m_clsTpvpc.ConfPuertoDisp = this.txtConfPuerto.Text;
                this.m_clsTpvpc.Version = this.txtVersion.Text;
            }
            else
            {
                this.m_clsTpvpc.Comercio = "";
                this.m_clsTpvpc.Terminal = "";
                this.m_clsTpvpc.ClaveFirma = "";
            }
            // Modo is forced to "0" on both branches.
            this.m_clsTpvpc.Modo = "0";   


        }
        /// <summary>
        /// Toggles the terminal: it starts it when m_bInicializado is false and stops it otherwise.
        /// Whatever happens, the button caption and the control lock are then refreshed from the
        /// final flag.
        /// </summary>
        private void btnIniLatente_Click(object sender, System.EventArgs e)
        {
            int iRes = 0;
            
            try
            {
                // While the environment combo is shown, a start or stop is refused until an entry
                // is picked. The thrown exception lands in the catch below, so the state is left
                // unchanged.
                if (cmbEntorno.Visible && cmbEntorno.SelectedIndex == -1)
                {
                    throw new Exception("Debe seleccionar un entorno antes de Lanzar la prueba");
                }
                if (this.m_clsTpvpc == null)
                {
                    this.m_clsTpvpc = new ClsTpvpcLatente();
                }
                if(!this.m_bInicializado)
                {
                    this.m_clsTpvpc.Modo = "0";   
                    // Both back ends receive the same five strings in the same order: merchant,
                    // terminal, signature key, port configuration, version.
                    if (chkModActiveX.Checked)
                    {

                        if (g_tpvpcImplantado == null) g_tpvpcImplantado = new DLLTPVPCLATENTELib.TpvpImplantadoClass();
                        iRes = g_tpvpcImplantado.IniTpvpcLatente(txtComercio.Text, txtTerminal.Text, txtClaveFirma.Text, txtConfPuerto.Text, txtVersion.Text);
                    }
                    else
                    {
                        iRes = ClsTpvpcLatente.fnDllIniTpvpcLatente(this.txtComercio.Text,this.txtTerminal.Text,this.txtClaveFirma.Text, this.txtConfPuerto.Text, this.txtVersion.Text);
                    }
                    
                    // A return of 0 means success; any other code is appended to the error message
                    // shown below.
                    if(iRes == 0)
                    {
                        this.m_bInicializado = true;
                        
                        //TAREA-2975 CSB PARA TPVPC LATENTE PLATAFORMA IMPLANTADO
                        if (chkModActiveX.Checked)
                        {
                            lblValorCSB.Text = "[" + g_tpvpcImplantado.CSB.ToString() + "]";
                            lblValorSerieFisico.Text = "[" + g_tpvpcImplantado.NumSerieTerminalFisico + "]";
                            lblValorSerieLogico.Text = "[" + g_tpvpcImplantado.NumSerieTerminalLogico + "]";
                        }
                        else
                        {
                        // The 100-character builder is reused for both serial queries. The second
                        // argument tells the native call how much room it has.
                        StringBuilder unNumSerieTerminal = new StringBuilder(100);
                            lblValorCSB.Text = "[" + ClsTpvpcLatente.fnDllGetCSB().ToString() + "]";
                        ClsTpvpcLatente.fnDllGetNumSerieFisico(unNumSerieTerminal, 100);
                        lblValorSerieFisico.Text = "[" + unNumSerieTerminal.ToString() + "]";
                        ClsTpvpcLatente.fnDllGetNumSerieLogico(unNumSerieTerminal, 100);
                        lblValorSerieLogico.Text = "[" + unNumSerieTerminal.ToString() + "]";
                        }
                    }
                    else
                    {
                        // Dropping m_clsTpvpc makes the next click create a fresh instance.
                        this.m_bInicializado = false;
                        this.m_clsTpvpc = null;
                        //TAREA-2975 CSB PARA TPVPC LATENTE PLATAFORMA IMPLANTADO
                        lblValorCSB.ResetText();
                        lblValorSerieFisico.ResetText();
                        lblValorSerieLogico.ResetText();

                        MessageBox.Show("Error al Inicializar TpvpcLatente " + iRes.ToString());
                }
                }
                else
                {
                    // The stop call goes to the back end the checkbox currently selects. The
                    // checkbox is disabled while running, so this matches the back end used at
                    // start.
                    if (chkModActiveX.Checked)
                    {
                        g_tpvpcImplantado.ParaTpvpcLatente();
                    }
                    else
                    {
                        ClsTpvpcLatente.fnDllParaTpvpcLatente();
                    }
                    //TAREA-2975 CSB PARA TPVPC LATENTE PLATAFORMA IMPLANTADO
                    lblValorCSB.ResetText();
                    lblValorSerieFisico.ResetText();
                    lblValorSerieLogico.ResetText();
                    this.m_bInicializado = false;
                }
                //TAREA-2975 CSB PARA TPVPC LATENTE PLATAFORMA IMPLANTADO
                if (this.m_bInicializado && chkModActiveX.Checked)
                {
                    lblValorCSB.Text = "[" + g_tpvpcImplantado.CSB.ToString() + "]";
                    lblValorSerieFisico.Text = "[" + g_tpvpcImplantado.NumSerieTerminalFisico + "]";
                    lblValorSerieLogico.Text = "[" + g_tpvpcImplantado.NumSerieTerminalLogico + "]";
                }
                else if (this.m_bInicializado)
                {
                StringBuilder unNumSerieTerminal = new StringBuilder(100);
                    lblValorCSB.Text = "[" + ClsTpvpcLatente.fnDllGetCSB().ToString() + "]";
                ClsTpvpcLatente.fnDllGetNumSerieFisico(unNumSerieTerminal, 100);
                lblValorSerieFisico.Text = "[" + unNumSerieTerminal.ToString() + "]";
                ClsTpvpcLatente.fnDllGetNumSerieLogico(unNumSerieTerminal, 100);
                lblValorSerieLogico.Text = "[" + unNumSerieTerminal.ToString() + "]";
                }
            }
            catch(Exception ex)
            {
                // Catches the guard exception as well as COM or DLL failures, and shows the full
                // exception text. Execution then continues to the caption refresh with whatever
                // m_bInicializado now holds.
                MessageBox.Show("Excepcion " + ex.ToString());
            }
            // The caption names the action the next click will perform.
            if (this.m_bInicializado)
            {
                btnIniLatente.Text = "Para TpvPc Latente";
            }
            else
            {
                btnIniLatente.Text = "Inicia TpvPc Latente";
            }

            this.CambiaEstadoContrConf(!this.m_bInicializado);
        }

        /// <summary>
        /// Opens a new payment form on each click, so no state carries over from one operation to
        /// the next. The signature key goes to the constructor, and the selected environment's
        /// server is passed only when an entry is chosen. m_bUsarPinPad is left at the form's own
        /// default.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {

            formPagoPinPad = new frmPagoPinPad(txtClaveFirma.Text);
            if (cmbEntorno.SelectedIndex >= 0)
            {
                formPagoPinPad.Entorno = ((ClsConfEntorno)cmbEntorno.Items[cmbEntorno.SelectedIndex]).Servidor;
            }
            formPagoPinPad.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formPagoPinPad.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formPagoPinPad.m_bIntActiveX = chkModActiveX.Checked;
            formPagoPinPad.ShowDialog();
        }

        /// <summary>
        /// Stops the terminal on close whatever m_bInicializado holds; in ActiveX mode it does so
        /// only if the object was ever created. Errors are shown, but e.Cancel is not set, so the
        /// form still closes.
        /// </summary>
        private void frmCliente_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (chkModActiveX.Checked)
                {
                    if (g_tpvpcImplantado != null) g_tpvpcImplantado.ParaTpvpcLatente();
                }
                else {
                    ClsTpvpcLatente.fnDllParaTpvpcLatente();
                }
            }catch(Exception ex){
                MessageBox.Show("Excepción al cerrar la aplicación "+ex.Message);
            }   
        }

        /// <summary>
        /// Refund link: frmComContable with operation "DEVOLUCION". habilitarTerminal receives the
        /// terminal text currently in the field.
        /// </summary>
        private void lnkComContable_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            formComContable = new frmComContable();
            formComContable.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formComContable.m_sTipoOper = "DEVOLUCION";
            formComContable.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formComContable.m_bIntActiveX = chkModActiveX.Checked;

            formComContable.habilitarTerminal(txtTerminal.Text);
            formComContable.ShowDialog();
        }

        /// <summary>
        /// Same setup as the PinPad payment link: new form, optional environment server, shared
        /// terminal objects and mode flag.
        /// </summary>
        private void lnkPreauto_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            formPagoPinPad = new frmPagoPinPad(txtClaveFirma.Text);
            if (cmbEntorno.SelectedIndex >= 0)
            {
                formPagoPinPad.Entorno = ((ClsConfEntorno)cmbEntorno.Items[cmbEntorno.SelectedIndex]).Servidor;
            }
            formPagoPinPad.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formPagoPinPad.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formPagoPinPad.m_bIntActiveX = chkModActiveX.Checked;
            formPagoPinPad.ShowDialog();
        }


        /// <summary>
        /// Same form as the refund, with operation "CONFIRMACION" and the terminal field passed
        /// through habilitarTerminal.
        /// </summary>
        private void linkConfirmacion_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            formComContable = new frmComContable();
            formComContable.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formComContable.m_sTipoOper = "CONFIRMACION";
            formComContable.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formComContable.m_bIntActiveX = chkModActiveX.Checked;
            formComContable.habilitarTerminal(txtTerminal.Text);
            formComContable.ShowDialog();

        }

        /// <summary>
        /// Both radio handlers reset the configuration fields through CargaDatosDefecto.
        /// </summary>
        private void btnModoTrans_CheckedChanged(object sender, System.EventArgs e)
        {
            this.CargaDatosDefecto();
        }

        private void btnModoInter_CheckedChanged(object sender, System.EventArgs e)
        {
            this.CargaDatosDefecto();
        }

        /// <summary>
        /// Manual-entry payment: same as the PinPad link except m_bUsarPinPad is set to false
        /// before the dialog opens.
        /// </summary>
        private void lnkPagoEntMan_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            formPagoPinPad = new frmPagoPinPad(txtClaveFirma.Text);
            if (cmbEntorno.SelectedIndex >= 0)
            {
                formPagoPinPad.Entorno = ((ClsConfEntorno)cmbEntorno.Items[cmbEntorno.SelectedIndex]).Servidor;
            }
            formPagoPinPad.m_clsTpvpc = this.m_clsTpvpc;
            formPagoPinPad.m_bUsarPinPad = false;
            //TAREA-2975 CSB para Plataforma Implantado
            formPagoPinPad.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formPagoPinPad.m_bIntActiveX = chkModActiveX.Checked;
            formPagoPinPad.ShowDialog();
        }

        /// <summary>
        /// Identical setup to the manual-entry payment link.
        /// </summary>
        private void lnkPreautManual_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            formPagoPinPad = new frmPagoPinPad(txtClaveFirma.Text);
            if (cmbEntorno.SelectedIndex >= 0)
            {
                formPagoPinPad.Entorno = ((ClsConfEntorno)cmbEntorno.Items[cmbEntorno.SelectedIndex]).Servidor;
            }
            formPagoPinPad.m_clsTpvpc = this.m_clsTpvpc;
            formPagoPinPad.m_bUsarPinPad = false;
            //TAREA-2975 CSB para Plataforma Implantado
            formPagoPinPad.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formPagoPinPad.m_bIntActiveX = chkModActiveX.Checked;
            formPagoPinPad.ShowDialog();
        }

        /// <summary>
        /// Refund without the original, with manual card entry enabled. linkLabel2_LinkClicked
        /// opens the same form with manual entry disabled.
        /// </summary>
        private void lnkDevSinOrig_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            formDevSinOriginal = new frmDevSinOrig();
            formDevSinOriginal.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formDevSinOriginal.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formDevSinOriginal.m_bIntActiveX = chkModActiveX.Checked;
            formDevSinOriginal.habilitarEntradaManual();
            formDevSinOriginal.ShowDialog();
        }

        /// <summary>
        /// frmConsulta serves both this link and the totals link; only m_sTipoOper differs,
        /// "CONSULTA" here.
        /// </summary>
        private void linkConsulta_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            formConsulta = new frmConsulta();
            formConsulta.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formConsulta.m_sTipoOper = "CONSULTA";
            formConsulta.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formConsulta.m_bIntActiveX = chkModActiveX.Checked;

            formConsulta.ShowDialog();
        }

        /// <summary>
        /// Same form as the operations query, with m_sTipoOper "TOTALES".
        /// </summary>
        private void lnkTotales_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            formConsulta = new frmConsulta();
            formConsulta.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formConsulta.m_sTipoOper = "TOTALES";
            formConsulta.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formConsulta.m_bIntActiveX = chkModActiveX.Checked;

            formConsulta.ShowDialog();
        }

        /// <summary>
        /// Cancellation uses frmComContable with "ANULACION". Unlike the refund and confirmation
        /// links, it does not call habilitarTerminal.
        /// </summary>
        private void lnkAnulPreaut_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            formComContable = new frmComContable();
            formComContable.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formComContable.m_sTipoOper = "ANULACION";
            formComContable.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formComContable.m_bIntActiveX = chkModActiveX.Checked;
            formComContable.ShowDialog();

        }


        /// <summary>
        /// Replacement link: frmComContable with "PREAUT_REEMPLAZO" and no terminal setup.
        /// </summary>
        private void linkLabel1_LinkClicked_1(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            formComContable = new frmComContable();
            formComContable.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formComContable.m_sTipoOper = "PREAUT_REEMPLAZO";
            formComContable.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formComContable.m_bIntActiveX = chkModActiveX.Checked;            
            formComContable.ShowDialog();
        }
        
        /// <summary>
        /// Double-clicking the port field steps to the next preset port configuration.
        /// </summary>
        private void txtConfPuerto_DoubleClick(object sender, System.EventArgs e)
        {
            // Alternancia de configuraciones de pinpad
            cambiaConfPuerto();
        }

        /// <summary>
        /// Cycles through three presets: the first USB string goes to the second USB string, the
        /// second goes to the serial COM1 string, and any other text goes to the first USB string.
        /// For example, "COM1:,19200,N,8,1" matches neither check and becomes "USB,2816,25216,2,2",
        /// as does a custom value. The comparisons are exact and case-sensitive.
        /// </summary>
        private void cambiaConfPuerto()
        {
            if (txtConfPuerto.Text.Equals("USB,2816,25216,2,2"))
            {
                    txtConfPuerto.Text = "USB,2816,25936,2,2";
                lblModPinPad.Text = "Ingenico USB I6550";
                return;
            }
            if (txtConfPuerto.Text.Equals("USB,2816,25936,2,2"))
            {
                    txtConfPuerto.Text = "COM1:,19200,N,8,1";
                lblModPinPad.Text = "PinPad Conectado Puerto Serie";
                return;
            }
            txtConfPuerto.Text = "USB,2816,25216,2,2";
            lblModPinPad.Text = "Ingenico USB I6280";
            
        }

        /// <summary>
        /// Asks whether an update is required and shows the returned text. The builder starts empty
        /// with TAM_BUFFER_RESP capacity. The ActiveX path returns the text through the ref string
        /// and appends it to the empty builder. The DLL path writes straight into the builder.
        /// </summary>
        private void lnkActDisp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            StringBuilder sbDatosAct = new StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP);
            String temp = sbDatosAct.ToString();
            if (chkModActiveX.Checked)
            {
                if (g_tpvpcImplantado == null) g_tpvpcImplantado = new DLLTPVPCLATENTELib.TpvpImplantadoClass();
                g_tpvpcImplantado.ValidaReqActualizacion(ref temp);
                sbDatosAct.Append(temp);
            }
            else {
                ClsTpvpcLatente.fnValidaReqActualizacion(sbDatosAct, ClsTpvpcLatente.TAM_BUFFER_RESP);
            }                
            MessageBox.Show(sbDatosAct.ToString(), "Resultado fnValidaReqActualizacion", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Picks the tax-free form from the CSB reported by the active back end: 2100 selects
        /// frmTaxFreeInterno, any other value selects frmTaxFree. Both are used through
        /// ClsTaxFreeBase.
        /// </summary>
        private void lnkOperTaxFree_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            String sValorImporte = "";

            int iCsb = 0;

            if (chkModActiveX.Checked)
            {
                if (g_tpvpcImplantado == null) g_tpvpcImplantado = new DLLTPVPCLATENTELib.TpvpImplantadoClass();
                iCsb = g_tpvpcImplantado.CSB;
            }
            else 
            {
                iCsb = ClsTpvpcLatente.fnDllGetCSB();
            }

            if (iCsb == 2100) 
            {
                formTaxFree = new frmTaxFreeInterno();
            }else
            {
                formTaxFree = new frmTaxFree();        
            }

            formTaxFree.m_clsTpvpc = this.m_clsTpvpc;            
            formTaxFree.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formTaxFree.m_bIntActiveX = chkModActiveX.Checked;
            // The form is created and configured before the amount is asked for. If the dialog
            // returns null, empty or unparsable text, the form is never shown.
            sValorImporte = ClsInputBox.Show("Importe Operación TaxFree en Efectivo", "Introduzca Importe x.xx ", FormStartPosition.CenterScreen);
            
            double dImporte;
            // A comma is turned into a dot and the text is parsed with the invariant culture.
            // "12,50" gives 12.5, while "1,234.50" becomes "1.234.50" and fails to parse.
            if (sValorImporte!=null && sValorImporte.Length>0 && Double.TryParse(sValorImporte.Replace(',','.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dImporte))
            {
                formTaxFree.Importe = dImporte;
                formTaxFree.ShowDialog();
            }
        }

        /// <summary>
        /// Applying an environment loads and rewrites the WSDL templates. XML parse errors get a
        /// message naming the master WSDL path; any other failure gets a generic configuration
        /// message.
        /// </summary>
        private void cmbEntorno_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            
            ClsConfEntorno clsConfEntorno = null;
            try
            {
                if (cmbEntorno.SelectedIndex != -1)
                {
                    clsConfEntorno = (ClsConfEntorno)cmbEntorno.Items[cmbEntorno.SelectedIndex];
                    actualizarConfImplantado(clsConfEntorno);
                }
            } catch (XmlException xex)
            {
                MessageBox.Show("Error al cargar la WSDL Maestra " + xex.Message + Environment.NewLine + ".\\wsdl\\SerClsWSImplantado.wsdl");
            }catch (Exception ex)
            {
                MessageBox.Show("Error al cargar la configuración: " + ex.Message);
            }
        }

        /// <summary>
        /// Because the template files are only read, choosing another environment later still finds
        /// the placeholder.
        /// </summary>
        private void actualizarConfImplantado(ClsConfEntorno clsConfEntorno)
        {
            XmlDocument doc = new XmlDocument();
            XmlNamespaceManager xmlNameSpace = null;
            XmlNode xmlNodeAdress = null;
            Int32 i = 0;
            for (i = 0; i < m_arrWsdlConf.Length; i++)
            {
                doc.Load(m_arrWsdlConf[i]);
                xmlNameSpace = new XmlNamespaceManager(doc.NameTable);
                xmlNameSpace.AddNamespace("wsdl", "http://schemas.xmlsoap.org/wsdl/");
                xmlNameSpace.AddNamespace("wsdlsoap", "http://schemas.xmlsoap.org/wsdl/soap/");
                
                // Takes the first SOAP address under any service port, found through the two
                // registered namespace prefixes.
                xmlNodeAdress = doc.SelectSingleNode("//wsdl:service/wsdl:port/wsdlsoap:address", xmlNameSpace);
                if (xmlNodeAdress != null)
                {
                    XmlNode xmlNodeAttribute = xmlNodeAdress.Attributes.GetNamedItem("location");
                    // Substitutes the environment's Servidor for the placeholder inside the
                    // location attribute. For example, Servidor "srv01" turns "x/#$#SERVIDOR#$#/y"
                    // into "x/srv01/y".
                    xmlNodeAttribute.Value = xmlNodeAttribute.Value.Replace("#$#SERVIDOR#$#", clsConfEntorno.Servidor);
                    //Actualizar Datos de Configuración del Comercio
                    txtComercio.Text = clsConfEntorno.Comercio;
                    // The configuration fields are rewritten on each WSDL that has an address,
                    // each time with the same environment values.
                    txtTerminal.Text = clsConfEntorno.Terminal;
                    txtClaveFirma.Text = clsConfEntorno.Firma;
                    txtConfPuerto.Text = clsConfEntorno.ConfPuerto;
                    txtVersion.Text = clsConfEntorno.Version;
                    
                }
                // The file is saved even when no address node was found, so the output then equals
                // the template.
                doc.Save(m_arrWsdlConf[i].Replace("_perso.wsdl", ".wsdl"));
            }
        }

        /// <summary>
        /// The environment label and combo become visible only when confEntorno.xml is in the
        /// working directory. Without it, the selection guard in btnIniLatente never applies.
        /// </summary>
        private void frmCliente_Load(object sender, EventArgs e)
        {
            if (System.IO.File.Exists("confEntorno.xml"))
            {
                CargaDatosEntornoPruebas(ENTORNO_IMPLANTADO);
                lblEntorno.Visible = cmbEntorno.Visible = true;
            }
        }

        private void txtConfPuerto_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Pressing Enter (character 13) in the port field cycles the preset like a
            // double-click does.
            if (e.KeyChar == Convert.ToChar(13))
            {
                cambiaConfPuerto();
            }
        }

        /// <summary>
        /// Refund without the original, read through the PinPad: same form as lnkDevSinOrig but
        /// with manual entry disabled.
        /// </summary>
        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            formDevSinOriginal = new frmDevSinOrig();
            formDevSinOriginal.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formDevSinOriginal.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formDevSinOriginal.m_bIntActiveX = chkModActiveX.Checked;
            formDevSinOriginal.deshabilitarEntradaManual();
            formDevSinOriginal.ShowDialog();
        }

        /// <summary>
        /// Refund with the original, read through the PinPad: frmComContable with "DEVOLCONORIG"
        /// and the order-reference input enabled.
        /// </summary>
        private void linkLabel2_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            formComContable = new frmComContable();
            formComContable.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formComContable.m_sTipoOper = "DEVOLCONORIG";
            formComContable.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formComContable.m_bIntActiveX = chkModActiveX.Checked;

            formComContable.habilitarPedidoReferencia();

            formComContable.ShowDialog();
        }

        /// <summary>
        /// Repeat-payment link: frmComContable with "PAGO_TJT_ARCHIVO" and no extra field setup.
        /// </summary>
        private void lnkRepitePagoTjtArchivo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            formComContable = new frmComContable();
            formComContable.m_clsTpvpc = this.m_clsTpvpc;
            //TAREA-2975 CSB para Plataforma Implantado
            formComContable.m_sTipoOper = "PAGO_TJT_ARCHIVO";
            formComContable.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formComContable.m_bIntActiveX = chkModActiveX.Checked;

            formComContable.ShowDialog();
        }

        /// <summary>
        /// Unlike the other operation links, this form receives only the ActiveX object and the
        /// mode flag, not m_clsTpvpc.
        /// </summary>
        private void lnkOperTaxFreeMultiIVA_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            formTaxFreeMultiIVA = new frmTaxFreeMultiIVA();
            formTaxFreeMultiIVA.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formTaxFreeMultiIVA.m_bIntActiveX = chkModActiveX.Checked;

            formTaxFreeMultiIVA.ShowDialog();
        }

        /// <summary>
        /// Refreshes the CSB and serial labels on demand. In ActiveX mode nothing happens until the
        /// object exists. In DLL mode the values are queried whether or not the terminal was
        /// started.
        /// </summary>
        private void lblCSB_Click(object sender, EventArgs e)
        {
            if (chkModActiveX.Checked)
            {
                if (g_tpvpcImplantado != null)
                {
                    lblValorCSB.Text = "[" + g_tpvpcImplantado.CSB.ToString() + "]";
                    lblValorSerieFisico.Text = "[" + g_tpvpcImplantado.NumSerieTerminalFisico + "]";
                    lblValorSerieLogico.Text = "[" + g_tpvpcImplantado.NumSerieTerminalLogico + "]";
                }
            }
            else
            {
                StringBuilder unNumSerieTerminal = new StringBuilder(100);
                lblValorCSB.Text = "[" + ClsTpvpcLatente.fnDllGetCSB().ToString() + "]";
                ClsTpvpcLatente.fnDllGetNumSerieFisico(unNumSerieTerminal, 100);
                lblValorSerieFisico.Text = "[" + unNumSerieTerminal.ToString() + "]";
                ClsTpvpcLatente.fnDllGetNumSerieLogico(unNumSerieTerminal, 100);
                lblValorSerieLogico.Text = "[" + unNumSerieTerminal.ToString() + "]";
            }
        }

        /// <summary>
        /// Same setup as the manual-entry payment link, with m_bUsarPinPad false.
        /// </summary>
        private void linkLabel2_LinkClicked_2(object sender, LinkLabelLinkClickedEventArgs e)
        {
            formPagoPinPad = new frmPagoPinPad(txtClaveFirma.Text);
            if (cmbEntorno.SelectedIndex >= 0)
            {
                formPagoPinPad.Entorno = ((ClsConfEntorno)cmbEntorno.Items[cmbEntorno.SelectedIndex]).Servidor;
            }
            formPagoPinPad.m_clsTpvpc = this.m_clsTpvpc;
            formPagoPinPad.m_bUsarPinPad = false;
            //TAREA-2975 CSB para Plataforma Implantado
            formPagoPinPad.m_tpvpcImplantado = this.g_tpvpcImplantado;
            formPagoPinPad.m_bIntActiveX = chkModActiveX.Checked;
            formPagoPinPad.ShowDialog();
        }

        /// <summary>
        /// Wired to the environment label's Click event; clicking the label has no effect.
        /// </summary>
        private void lblEntorno_Click(object sender, EventArgs e)
        {

        }
    }
}
