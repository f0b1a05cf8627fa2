/*
 * Builds a tax-free request with up to three rows, each with its own description, quantity, VAT
 * type and amount, plus the country, the total and the RTS id of the original operation. The total
 * and the RTS id are filled on Load from the base's Importe and IdRTSOrig and stay editable, since
 * the main window opens this screen without them. The request goes over the COM object or the DLL,
 * as the base's flag decides, and the reply is shown in the result box as the other tax-free
 * screens show it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DLLTPVPCLATENTELib;

namespace ClienteTpvpcLatente
{
	/// <summary>
	/// Form built on the shared tax-free base. It reads Importe, IdRTSOrig, m_bIntActiveX and
	/// m_tpvpcImplantado from the base and leaves each reply in the base's m_sXmlResp.
	/// </summary>
	public class frmTaxFreeMultiIVA : ClsTaxFreeBase
	{
		private IContainer	components = null;
		private TextBox		txtDescripcion1;
		private TextBox		txtCantidad1;
		private TextBox		txtTipoIVA1;
		private TextBox		txtImporte1;
		private TextBox		txtDescripcion2;
		private TextBox		txtCantidad2;
		private TextBox		txtTipoIVA2;
		private TextBox		txtImporte2;
		private TextBox		txtDescripcion3;
		private TextBox		txtCantidad3;
		private TextBox		txtTipoIVA3;
		private TextBox		txtImporte3;
		private Label		lblTipoOper;
		private Label		label4;
		private Label		label5;
		private Label		label6;
		private Label		label7;
		private Label		label3;
		private TextBox		txtPais;
		private Label		label1;
		private TextBox		txtIdRTS;
		private Label		label2;
		private TextBox		txtImporte;
		private GroupBox		grpOperOrig;
		private Button		btnOperTF;
		private TextBox		txtResult;

		public frmTaxFreeMultiIVA()
		{
			InitializeComponent();
		}

		private void frmTaxFreeMultiIVA_Load(object sender, EventArgs e)
		{
			// The "F" format writes fixed-point digits in the current culture, so the comma is
			// swapped for a dot to match the x.xx entry format: 12.5 under a comma culture gives
			// "12,50", which is sent as "12.50".
			txtImporte.Text = Importe.ToString("F").Replace(',', '.');
			txtIdRTS.Text = IdRTSOrig;
		}

		private void btnOperTF_Click(object sender, EventArgs e)
		{
			int			iRetorno	= 0;
			// This gives an empty string, which serves only as the ref slot that the COM path
			// fills with its reply.
			string		strXmlResp = new StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP).ToString();

			txtResult.Text = "Realizando Petición de Operación TaxFree...";
			// Repaints now so the waiting text shows before the call blocks the UI thread.
			Refresh();

			if (m_bIntActiveX)
			{
				iRetorno = m_tpvpcImplantado.OperTaxFreeMultiIVA(txtDescripcion1.Text, txtCantidad1.Text, txtTipoIVA1.Text, txtImporte1.Text,
																txtDescripcion2.Text, txtCantidad2.Text, txtTipoIVA2.Text, txtImporte2.Text,
																txtDescripcion3.Text, txtCantidad3.Text, txtTipoIVA3.Text, txtImporte3.Text,
																txtPais.Text, txtImporte.Text, txtIdRTS.Text, ref strXmlResp);
				// Copies the reply into m_sXmlResp so that both paths leave it in the field that
				// is read below.
				m_sXmlResp = new StringBuilder(strXmlResp);
			} else
			{
				// The DLL path writes straight into m_sXmlResp, bounded by TAM_BUFFER_RESP.
				iRetorno	= ClsTpvpcLatente.fnDLLOperTaxFreeMultiIVA(txtDescripcion1.Text, txtCantidad1.Text, txtTipoIVA1.Text, txtImporte1.Text,
																txtDescripcion2.Text, txtCantidad2.Text, txtTipoIVA2.Text, txtImporte2.Text,
																txtDescripcion3.Text, txtCantidad3.Text, txtTipoIVA3.Text, txtImporte3.Text,
																txtPais.Text, txtImporte.Text, txtIdRTS.Text, m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);
			}

			// Zero means success, and the reply is appended after the waiting text with a line
			// break between tags, so "<a><b/></a>" shows as three lines.
			if (iRetorno == 0)
			{
				txtResult.Text += m_sXmlResp.ToString().Replace("><", ">\r\n<");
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

		/// <summary>
		/// Lays out the three rows at y 79, 127 and 180, with the tab order running row by row, and
		/// groups the RTS id and the total under grpOperOrig. Layout stays suspended until every
		/// control has been added.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmTaxFreeMultiIVA));
			this.txtDescripcion1 = new TextBox();
			this.txtCantidad1 = new TextBox();
			this.txtTipoIVA1 = new TextBox();
			this.txtImporte1 = new TextBox();
			this.txtDescripcion2 = new TextBox();
			this.txtCantidad2 = new TextBox();
			this.txtTipoIVA2 = new TextBox();
			this.txtImporte2 = new TextBox();
			this.txtDescripcion3 = new TextBox();
			this.txtCantidad3 = new TextBox();
			this.txtTipoIVA3 = new TextBox();
			this.txtImporte3 = new TextBox();
			this.lblTipoOper = new Label();
			this.label4 = new Label();
			this.label5 = new Label();
			this.label6 = new Label();
			this.label7 = new Label();
			this.label3 = new Label();
			this.txtPais = new TextBox();
			this.label1 = new Label();
			this.txtIdRTS = new TextBox();
			this.label2 = new Label();
			this.txtImporte = new TextBox();
			this.grpOperOrig = new GroupBox();
			this.btnOperTF = new Button();
			this.txtResult = new TextBox();
			this.grpOperOrig.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtDescripcion1
			// 
			this.txtDescripcion1.Location = new Point(15, 79);
			this.txtDescripcion1.Name = "txtDescripcion1";
			this.txtDescripcion1.Size = new Size(195, 20);
			this.txtDescripcion1.TabIndex = 0;
			// 
			// txtCantidad1
			// 
			this.txtCantidad1.Location = new Point(228, 79);
			this.txtCantidad1.Name = "txtCantidad1";
			this.txtCantidad1.Size = new Size(60, 20);
			this.txtCantidad1.TabIndex = 1;
			// 
			// txtTipoIVA1
			// 
			this.txtTipoIVA1.Location = new Point(306, 79);
			this.txtTipoIVA1.Name = "txtTipoIVA1";
			this.txtTipoIVA1.Size = new Size(60, 20);
			this.txtTipoIVA1.TabIndex = 2;
			// 
			// txtImporte1
			// 
			this.txtImporte1.Location = new Point(384, 79);
			this.txtImporte1.Name = "txtImporte1";
			this.txtImporte1.Size = new Size(90, 20);
			this.txtImporte1.TabIndex = 3;
			// 
			// txtDescripcion2
			// 
			this.txtDescripcion2.Location = new Point(15, 127);
			this.txtDescripcion2.Name = "txtDescripcion2";
			this.txtDescripcion2.Size = new Size(195, 20);
			this.txtDescripcion2.TabIndex = 4;
			// 
			// txtCantidad2
			// 
			this.txtCantidad2.Location = new Point(228, 127);
			this.txtCantidad2.Name = "txtCantidad2";
			this.txtCantidad2.Size = new Size(60, 20);
			this.txtCantidad2.TabIndex = 5;
			// 
			// txtTipoIVA2
			// 
			this.txtTipoIVA2.Location = new Point(306, 127);
			this.txtTipoIVA2.Name = "txtTipoIVA2";
			this.txtTipoIVA2.Size = new Size(60, 20);
			this.txtTipoIVA2.TabIndex = 6;
			// 
			// txtImporte2
			// 
			this.txtImporte2.Location = new Point(384, 127);
			this.txtImporte2.Name = "txtImporte2";
			this.txtImporte2.Size = new Size(90, 20);
			this.txtImporte2.TabIndex = 7;
			// 
			// txtDescripcion3
			// 
			this.txtDescripcion3.Location = new Point(15, 180);
			this.txtDescripcion3.Name = "txtDescripcion3";
			this.txtDescripcion3.Size = new Size(195, 20);
			this.txtDescripcion3.TabIndex = 8;
			// 
			// txtCantidad3
			// 
			this.txtCantidad3.Location = new Point(228, 180);
			this.txtCantidad3.Name = "txtCantidad3";
			this.txtCantidad3.Size = new Size(60, 20);
			this.txtCantidad3.TabIndex = 9;
			// 
			// txtTipoIVA3
			// 
			this.txtTipoIVA3.Location = new Point(306, 180);
			this.txtTipoIVA3.Name = "txtTipoIVA3";
			this.txtTipoIVA3.Size = new Size(60, 20);
			this.txtTipoIVA3.TabIndex = 10;
			// 
			// txtImporte3
			// 
			this.txtImporte3.Location = new Point(384, 180);
			this.txtImporte3.Name = "txtImporte3";
			this.txtImporte3.Size = new Size(90, 20);
			this.txtImporte3.TabIndex = 11;
			// 
			// lblTipoOper
			// 
			this.lblTipoOper.Location = new Point(12, 9);
			this.lblTipoOper.Name = "lblTipoOper";
			this.lblTipoOper.Size = new Size(250, 13);
			this.lblTipoOper.TabIndex = 12;
			this.lblTipoOper.AutoSize = true;
			this.lblTipoOper.Text = "Operación TaxFree MultiIVA con Tarjeta / Efectivo";
			// 
			// label4
			// 
			this.label4.Location = new Point(15, 50);
			this.label4.Name = "label4";
			this.label4.Size = new Size(75, 16);
			this.label4.TabIndex = 13;
			this.label4.Text = "Descripcion";
			// 
			// label5
			// 
			this.label5.Location = new Point(228, 50);
			this.label5.Name = "label5";
			this.label5.Size = new Size(75, 16);
			this.label5.TabIndex = 14;
			this.label5.Text = "Cantidad";
			// 
			// label6
			// 
			this.label6.Location = new Point(306, 50);
			this.label6.Name = "label6";
			this.label6.Size = new Size(75, 16);
			this.label6.TabIndex = 15;
			this.label6.Text = "Tipo de I.V.A.";
			// 
			// label7
			// 
			this.label7.Location = new Point(384, 50);
			this.label7.Name = "label7";
			this.label7.Size = new Size(75, 16);
			this.label7.TabIndex = 16;
			this.label7.Text = "Importe x.xx";
			// 
			// label3
			// 
			this.label3.Location = new Point(15, 222);
			this.label3.Name = "label3";
			this.label3.Size = new Size(40, 13);
			this.label3.TabIndex = 17;
			this.label3.AutoSize = true;
			this.label3.Text = "Pais:";
			// 
			// txtPais
			// 
			this.txtPais.Location = new Point(61, 219);
			this.txtPais.Name = "txtPais";
			this.txtPais.Size = new Size(60, 20);
			this.txtPais.TabIndex = 18;
			// 
			// label1
			// 
			this.label1.Location = new Point(6, 25);
			this.label1.Name = "label1";
			this.label1.Size = new Size(101, 13);
			this.label1.TabIndex = 19;
			this.label1.AutoSize = true;
			this.label1.Text = "Identificador RTS :";
			// 
			// txtIdRTS
			// 
			this.txtIdRTS.Location = new Point(113, 22);
			this.txtIdRTS.Name = "txtIdRTS";
			this.txtIdRTS.Size = new Size(160, 20);
			this.txtIdRTS.TabIndex = 20;
			// 
			// label2
			// 
			this.label2.Location = new Point(6, 53);
			this.label2.Name = "label2";
			this.label2.Size = new Size(48, 13);
			this.label2.TabIndex = 21;
			this.label2.AutoSize = true;
			this.label2.Text = "Importe:";
			// 
			// txtImporte
			// 
			this.txtImporte.Location = new Point(113, 50);
			this.txtImporte.Name = "txtImporte";
			this.txtImporte.Size = new Size(90, 20);
			this.txtImporte.TabIndex = 22;
			// 
			// grpOperOrig
			// 
			this.grpOperOrig.Location = new Point(15, 250);
			this.grpOperOrig.Name = "grpOperOrig";
			this.grpOperOrig.Size = new Size(290, 80);
			this.grpOperOrig.TabIndex = 23;
			this.grpOperOrig.Controls.Add(this.label1);
			this.grpOperOrig.Controls.Add(this.txtIdRTS);
			this.grpOperOrig.Controls.Add(this.label2);
			this.grpOperOrig.Controls.Add(this.txtImporte);
			this.grpOperOrig.TabStop = false;
			this.grpOperOrig.Text = "Datos de la Operación Original";
			// 
			// btnOperTF
			// 
			this.btnOperTF.Location = new Point(330, 290);
			this.btnOperTF.Name = "btnOperTF";
			this.btnOperTF.Size = new Size(144, 30);
			this.btnOperTF.TabIndex = 24;
			this.btnOperTF.Text = "Operación TaxFree";
			this.btnOperTF.UseVisualStyleBackColor = true;
			this.btnOperTF.Click += new EventHandler(this.btnOperTF_Click);
			// 
			// txtResult
			// 
			this.txtResult.Location = new Point(492, 12);
			this.txtResult.Name = "txtResult";
			this.txtResult.Size = new Size(400, 318);
			this.txtResult.TabIndex = 25;
			this.txtResult.Multiline = true;
			this.txtResult.ScrollBars = ScrollBars.Vertical;
			// 
			// frmTaxFreeMultiIVA
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(904, 342);
			this.Controls.Add(this.txtResult);
			this.Controls.Add(this.btnOperTF);
			this.Controls.Add(this.grpOperOrig);
			this.Controls.Add(this.txtPais);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblTipoOper);
			this.Controls.Add(this.txtImporte3);
			this.Controls.Add(this.txtTipoIVA3);
			this.Controls.Add(this.txtCantidad3);
			this.Controls.Add(this.txtDescripcion3);
			this.Controls.Add(this.txtImporte2);
			this.Controls.Add(this.txtTipoIVA2);
			this.Controls.Add(this.txtCantidad2);
			this.Controls.Add(this.txtDescripcion2);
			this.Controls.Add(this.txtImporte1);
			this.Controls.Add(this.txtTipoIVA1);
			this.Controls.Add(this.txtCantidad1);
			this.Controls.Add(this.txtDescripcion1);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmTaxFreeMultiIVA";
			this.Text = "Operación TaxFree MultiIVA";
			this.Load += new EventHandler(this.frmTaxFreeMultiIVA_Load);
			this.grpOperOrig.ResumeLayout(false);
			this.grpOperOrig.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
