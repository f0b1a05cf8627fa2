/*
 * Sends an internal tax-free request for an earlier sale using a typed quantity and country,
 * together with the original amount and RTS id from ClsTaxFreeFrmBase. The request goes over the
 * COM object or the DLL, as the base's flag decides, and the XML reply is shown in the result box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DLLTPVPCLATENTELib;

namespace ClienteTpvpcLatente
{
	public class frmTaxFreeInterno : ClsTaxFreeFrmBase
	{
		private IContainer	components;
		private Label		lblTipoOper;
		private Label		label6;
		private TextBox		txtCantidad1;
		private GroupBox	grpOperOrig;
		private Label		lblImporte;
		private Label		lblIdRTS;
		private Label		label2;
		private Label		label1;
		private Button		btnOperTF;
		private TextBox		txtResult;
		private Label		label3;
		private TextBox		txtPais;

		public frmTaxFreeInterno()
		{
			InitializeComponent();
			WindowLog = txtResult;
		}

		//Definición de métodos.
			
		private void frmTaxFreeInterno_Load(object sender, EventArgs e)
		{
		
		}
		private void frmTaxFreeInterno_Activated(object sender, EventArgs e)
		{
			// Unlike the three-product screen, the request below reads the base fields directly
			// and not these labels.
			lblImporte.Text = Importe.ToString("F").Replace(',', '.');
			lblIdRTS.Text = IdRTSOrig;
		}

		private void btnOperTF_Click(object sender, EventArgs e)
		{
			int			iRetorno	= 0;
			string		strXmlResp = new StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP).ToString();
			
			txtResult.Text = "Realizando Petición de Operación TaxFree...";
			Refresh();

			if (m_bIntActiveX)
			{
				// Quantity and country are sent as typed. The amount is formatted as in the label,
				// so a comma culture's '12,50' is sent as '12.50'.
				iRetorno = m_tpvpcImplantado.OperTaxFreeInterno(txtCantidad1.Text, txtPais.Text, Importe.ToString("F").Replace(',', '.'),IdRTSOrig, ref strXmlResp);
				m_sXmlResp = new StringBuilder(strXmlResp);
			} else
			{
				iRetorno	= ClsTpvpcLatente.fnDLLOperTaxFreeInterno ( txtCantidad1.Text, txtPais.Text,Importe.ToString("F").Replace(',', '.'), IdRTSOrig, m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP );				
			}
			
			if (iRetorno == 0)
			{
				txtResult.Text += m_sXmlResp.ToString().Replace("><", ">\r\n<");
				// Calls the base class's actualizaDatosProductos, because this form does not
				// override it.
				actualizaDatosProductos ();
			} else
			{
				txtResult.Text += "Error al procesar la transacción. Código ["+iRetorno.ToString()+"]";
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmTaxFreeInterno));
			this.lblTipoOper = new Label();
			this.label6 = new Label();
			this.txtCantidad1 = new TextBox();
			this.grpOperOrig = new GroupBox();
			this.lblIdRTS = new Label();
			this.label1 = new Label();
			this.lblImporte = new Label();
			this.label2 = new Label();
			this.btnOperTF = new Button();
			this.txtResult = new TextBox();
			this.label3 = new Label();
			this.txtPais = new TextBox();
			this.grpOperOrig.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTipoOper
			// 
			this.lblTipoOper.AutoSize = true;
			this.lblTipoOper.Location = new Point(12, 9);
			this.lblTipoOper.Name = "lblTipoOper";
			this.lblTipoOper.Size = new Size(205, 13);
			this.lblTipoOper.TabIndex = 10;
			this.lblTipoOper.Text = "Operación TaxFree con Tarjeta / Efectivo";
			// 
			// label6
			// 
			this.label6.Location = new Point(12, 102);
			this.label6.Name = "label6";
			this.label6.Size = new Size(70, 15);
			this.label6.TabIndex = 19;
			this.label6.Text = "Cantidad:";
			// 
			// txtCantidad1
			// 
			this.txtCantidad1.Location = new Point(132, 99);
			this.txtCantidad1.Name = "txtCantidad1";
			this.txtCantidad1.Size = new Size(46, 20);
			this.txtCantidad1.TabIndex = 21;
			// 
			// grpOperOrig
			// 
			this.grpOperOrig.Controls.Add(this.lblIdRTS);
			this.grpOperOrig.Controls.Add(this.label1);
			this.grpOperOrig.Location = new Point(15, 193);
			this.grpOperOrig.Name = "grpOperOrig";
			this.grpOperOrig.Size = new Size(323, 66);
			this.grpOperOrig.TabIndex = 22;
			this.grpOperOrig.TabStop = false;
			this.grpOperOrig.Text = "Datos de la Operación Original";
			// 
			// lblIdRTS
			// 
			this.lblIdRTS.AutoSize = true;
			this.lblIdRTS.Location = new Point(152, 31);
			this.lblIdRTS.Name = "lblIdRTS";
			this.lblIdRTS.Size = new Size(105, 13);
			this.lblIdRTS.TabIndex = 2;
			this.lblIdRTS.Text = "XXXXXXXXXXXXXX";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(22, 31);
			this.label1.Name = "label1";
			this.label1.Size = new Size(96, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Identificador RTS :";
			// 
			// lblImporte
			// 
			this.lblImporte.AutoSize = true;
			this.lblImporte.Location = new Point(129, 78);
			this.lblImporte.Name = "lblImporte";
			this.lblImporte.Size = new Size(105, 13);
			this.lblImporte.TabIndex = 3;
			this.lblImporte.Text = "XXXXXXXXXXXXXX";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(12, 78);
			this.label2.Name = "label2";
			this.label2.Size = new Size(45, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Importe:";
			// 
			// btnOperTF
			// 
			this.btnOperTF.Location = new Point(202, 318);
			this.btnOperTF.Name = "btnOperTF";
			this.btnOperTF.Size = new Size(133, 28);
			this.btnOperTF.TabIndex = 5;
			this.btnOperTF.Text = "Operación TaxFree";
			this.btnOperTF.UseVisualStyleBackColor = true;
			this.btnOperTF.Click += new EventHandler(this.btnOperTF_Click);
			// 
			// txtResult
			// 
			this.txtResult.Location = new Point(360, 33);
			this.txtResult.Multiline = true;
			this.txtResult.Name = "txtResult";
			this.txtResult.ScrollBars = ScrollBars.Vertical;
			this.txtResult.Size = new Size(506, 313);
			this.txtResult.TabIndex = 23;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new Point(15, 131);
			this.label3.Name = "label3";
			this.label3.Size = new Size(30, 13);
			this.label3.TabIndex = 24;
			this.label3.Text = "Pais:";
			// 
			// txtPais
			// 
			this.txtPais.Location = new Point(132, 125);
			this.txtPais.Name = "txtPais";
			this.txtPais.Size = new Size(46, 20);
			this.txtPais.TabIndex = 25;
			// 
			// frmTaxFreeInterno
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(878, 367);
			this.Controls.Add(this.txtPais);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblImporte);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtResult);
			this.Controls.Add(this.btnOperTF);
			this.Controls.Add(this.grpOperOrig);
			this.Controls.Add(this.txtCantidad1);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.lblTipoOper);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmTaxFreeInterno";
			this.Text = "Operación TaxFree Interno";
			this.Load += new EventHandler(this.frmTaxFreeInterno_Load);
			this.Activated += new EventHandler(this.frmTaxFreeInterno_Activated);
			this.grpOperOrig.ResumeLayout(false);
			this.grpOperOrig.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
