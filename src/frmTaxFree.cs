/*
 * Lets the cashier build a tax-free request for an earlier sale from up to three rows, each with a
 * product picked from a combo box, a typed amount and a typed quantity, plus the original total
 * and RTS identifier shown in read-only labels. The request state (m_sXmlResp, the transport flag
 * m_bIntActiveX and the COM object) and the Importe and IdRTSOrig values come from
 * ClsTaxFreeFrmBase. When the form loads, the base's cargaListaProductos runs. Picking a product
 * shows its VAT type, and the button sends every row through the COM object or the DLL. A
 * successful reply is printed in the result box, and its producto nodes are added to the three
 * lists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using DLLTPVPCLATENTELib;

namespace ClienteTpvpcLatente
{
	public class frmTaxFree : ClsTaxFreeFrmBase
	{
		private IContainer	components;
		private ComboBox	cmbProducto1;
		private ComboBox	cmbProducto2;
		private ComboBox	cmbProducto3;
		private TextBox		txtImporte1;
		private TextBox		txtImporte2;
		private TextBox		txtImporte3;
		private TextBox		txtCantidad1;
		private TextBox		txtCantidad2;
		private TextBox		txtCantidad3;
		private Label		lblTipoOper;
		private Label		lblTipoIVA1;
		private Label		lblTipoIVA2;
		private Label		lblTipoIVA3;
		private Label		label4;
		private Label		label5;
		private Label		label6;
		private Label		label7;
		private GroupBox	grpOperOrig;
		private Label		label2;
		private Label		label1;
		private Label		lblIdRTS;
		private Label		lblImporte;
		private TextBox		txtResult;
		private Button		btnOperTF;

		public frmTaxFree ()
		{
			InitializeComponent ();
			// Must follow InitializeComponent, because txtResult is null until the designer code
			// has created it.
			WindowLog = txtResult;
		}

		//Definición de métodos.
		public override void actualizaDatosProductos ()
		{
			// Parses whatever m_sXmlResp holds. LoadXml throws XmlException if that text is not
			// well-formed XML, so the builder must hold a complete document before this method
			// runs.
			XmlDocument	xmlDoc		= new XmlDocument();
			XmlNodeList	XMLnodos	= null;

			xmlDoc.LoadXml (m_sXmlResp.ToString());
			
			// '//producto' matches producto elements at any depth, so their nesting in the reply
			// does not matter. With no matches the loop body never runs and the lists keep their
			// current items.
			XMLnodos = xmlDoc.SelectNodes("//producto");
			for (int i=0; i<XMLnodos.Count; i++)
			{
				// The same ClsProdTaxFree object is added to all three lists, so one product can
				// be chosen in more than one row. Existing items are not removed first, so each
				// call appends to what the lists already hold, and the prompt text is set again on
				// every pass.
				ClsProdTaxFree	p = new ClsProdTaxFree (XMLnodos.Item(i));
				
				cmbProducto1.Text = "Seleccione...";
				cmbProducto1.Items.Add (p);
				cmbProducto2.Text = "Seleccione...";
				cmbProducto2.Items.Add (p);
				cmbProducto3.Text = "Seleccione...";
				cmbProducto3.Items.Add (p);

			}
		}
 
		private void frmTaxFree_Load (object sender, EventArgs e)
		{
			// Runs once, before the form is first shown, and does nothing besides calling the
			// base's cargaListaProductos.
			cargaListaProductos ();
		}
		private void cmbProducto1_SelectedIndexChanged (object sender, EventArgs e)
		{
			// Each row's handler copies the selected product's TipoIVA into the VAT label of the
			// same row, replacing the designer placeholder text.
			ClsProdTaxFree	p = null;
		
			p = (ClsProdTaxFree)cmbProducto1.SelectedItem;
			lblTipoIVA1.Text = p.TipoIVA;
		}
		private void cmbProducto2_SelectedIndexChanged (object sender, EventArgs e)
		{
			ClsProdTaxFree	p = null;
		
			p = (ClsProdTaxFree)cmbProducto2.SelectedItem;
			lblTipoIVA2.Text = p.TipoIVA;
		}
		private void cmbProducto3_SelectedIndexChanged (object sender, EventArgs e)
		{
			ClsProdTaxFree	p = null;
		
			p = (ClsProdTaxFree)cmbProducto3.SelectedItem;
			lblTipoIVA3.Text = p.TipoIVA;
		}
 
		private void frmTaxFree_Activated (object sender, EventArgs e)
		{
			// 'F' formats with the current culture's decimal separator and the Replace forces a
			// dot. For example, 12.5 under a comma culture with two decimals gives '12,50', which
			// becomes '12.50'.
			lblImporte.Text = Importe.ToString("F").Replace(',', '.');
			// Runs on every focus gain, so the labels follow the base's values while the form
			// stays open. The click handler sends the text of these labels as the request's total
			// and RTS id, so the labels matter beyond display.
			lblIdRTS.Text = IdRTSOrig;
		}
 
		/// <summary>
		/// Maps row number 1, 2 or 3 to its combo box and returns the selected product's Codigo. If
		/// nothing is selected, or the number is outside 1 to 3, p stays null and the result is "".
		/// For example, getValorTaxFree(2) with row two untouched returns "".
		/// </summary>
		string getValorTaxFree(int iProducto)
		{
			string	sRetorno = "";
			ClsProdTaxFree	p = null;
			switch(iProducto)
			{
			case 1:
				p = (ClsProdTaxFree)cmbProducto1.SelectedItem;
				break;
			case 2:
				p = (ClsProdTaxFree)cmbProducto2.SelectedItem;
				break;
			case 3:
				p = (ClsProdTaxFree)cmbProducto3.SelectedItem;
				break;
			}

			if (p != null)
				sRetorno = p.Codigo;

			return sRetorno;
		}

		private void btnOperTF_Click (object sender, EventArgs e)
		{
			int			iRetorno	= 0;
			string		strXmlResp = new StringBuilder(ClsTpvpcLatente.TAM_BUFFER_RESP).ToString();
			
			txtResult.Text = "Realizando Petición de Operación TaxFree...";
			// Refresh repaints at once, so the waiting message is visible while the synchronous
			// call below holds the UI thread.
			Refresh();
			// True sends through the COM object and false through the DLL wrapper. Both get the
			// same eleven values in the same order: for each row the product code, then the
			// quantity, then the amount (the reverse of the on-screen column order), and finally
			// the original total and RTS id read back from the labels.
			if (m_bIntActiveX)
			{
				iRetorno = m_tpvpcImplantado.OperTaxFree(getValorTaxFree(1), txtCantidad1.Text, txtImporte1.Text, 
																getValorTaxFree(2), txtCantidad2.Text, txtImporte2.Text, 
																getValorTaxFree(3), txtCantidad3.Text, txtImporte3.Text, 
																lblImporte.Text, lblIdRTS.Text, ref strXmlResp);
				// The COM call returns its reply through the ref string, so the reply is wrapped
				// in a new StringBuilder and both paths are read from m_sXmlResp afterwards.
				m_sXmlResp = new StringBuilder(strXmlResp);
			} else
			{
				// Passes the existing m_sXmlResp with TAM_BUFFER_RESP as the size argument. Unlike on the
				// COM path, the builder is not replaced here, and the code below reads the reply
				// from it.
				iRetorno	= ClsTpvpcLatente.fnDLLOperTaxFree ( getValorTaxFree(1), txtCantidad1.Text, txtImporte1.Text, 
																getValorTaxFree(2), txtCantidad2.Text, txtImporte2.Text, 
																getValorTaxFree(3), txtCantidad3.Text, txtImporte3.Text, 
																lblImporte.Text, lblIdRTS.Text, m_sXmlResp, ClsTpvpcLatente.TAM_BUFFER_RESP);				
			}
			
			// Only 0 counts as success. Putting a line break between adjacent tags turns '<a><b>'
			// into '<a>' and '<b>' on separate lines. The reply is then parsed again, so any
			// producto nodes in it join the lists. Any other code is appended after the waiting
			// message, for instance as 'Código [3]'.
			if (iRetorno == 0)
			{
				txtResult.Text += m_sXmlResp.ToString().Replace("><", ">\r\n<");
				actualizaDatosProductos ();
			} else
			{
				txtResult.Text += "Error al procesar la transacción. Código ["+iRetorno.ToString()+"]";
			}
		}

		protected override void Dispose (bool disposing)
		{
			// Releases the designer container only when called from code, then lets the base class
			// release the rest.
			if (disposing && components != null)
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Header labels sit at y=50 and the three product rows at y of about 79, 127 and 180. Each
		/// row has columns for product (x=15), amount (228), quantity (409) and VAT type (482). The
		/// original-operation group sits below the rows and the result box on the right.
		/// </summary>
		private void InitializeComponent ()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmTaxFree));
			this.cmbProducto1 = new ComboBox();
			this.cmbProducto2 = new ComboBox();
			this.cmbProducto3 = new ComboBox();
			this.txtImporte1 = new TextBox();
			this.txtImporte2 = new TextBox();
			this.txtImporte3 = new TextBox();
			this.txtCantidad1 = new TextBox();
			this.txtCantidad2 = new TextBox();
			this.txtCantidad3 = new TextBox();
			this.lblTipoOper = new Label();
			this.lblTipoIVA1 = new Label();
			this.lblTipoIVA2 = new Label();
			this.lblTipoIVA3 = new Label();
			this.label4 = new Label();
			this.label5 = new Label();
			this.label6 = new Label();
			this.label7 = new Label();
			this.grpOperOrig = new GroupBox();
			this.btnOperTF = new Button();
			this.lblImporte = new Label();
			this.lblIdRTS = new Label();
			this.label2 = new Label();
			this.label1 = new Label();
			this.txtResult = new TextBox();
			// Layout is suspended while the controls are configured and resumed at the end, so the
			// form lays itself out once instead of after every property change.
			this.grpOperOrig.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmbProducto1
			// 
			this.cmbProducto1.FormattingEnabled = true;
			this.cmbProducto1.Location = new Point(15, 79);
			this.cmbProducto1.Name = "cmbProducto1";
			this.cmbProducto1.Size = new Size(187, 21);
			this.cmbProducto1.TabIndex = 0;
			this.cmbProducto1.SelectedIndexChanged += new EventHandler(this.cmbProducto1_SelectedIndexChanged);
			// 
			// cmbProducto2
			// 
			this.cmbProducto2.FormattingEnabled = true;
			this.cmbProducto2.Location = new Point(15, 127);
			this.cmbProducto2.Name = "cmbProducto2";
			this.cmbProducto2.Size = new Size(187, 21);
			this.cmbProducto2.TabIndex = 1;
			this.cmbProducto2.SelectedIndexChanged += new EventHandler(this.cmbProducto2_SelectedIndexChanged);
			// 
			// cmbProducto3
			// 
			this.cmbProducto3.FormattingEnabled = true;
			this.cmbProducto3.Location = new Point(15, 180);
			this.cmbProducto3.Name = "cmbProducto3";
			this.cmbProducto3.Size = new Size(187, 21);
			this.cmbProducto3.TabIndex = 2;
			this.cmbProducto3.SelectedIndexChanged += new EventHandler(this.cmbProducto3_SelectedIndexChanged);
			// 
			// txtImporte1
			// 
			this.txtImporte1.Location = new Point(228, 79);
			this.txtImporte1.Name = "txtImporte1";
			this.txtImporte1.Size = new Size(155, 20);
			this.txtImporte1.TabIndex = 3;
			// 
			// txtImporte2
			// 
			this.txtImporte2.Location = new Point(228, 127);
			this.txtImporte2.Name = "txtImporte2";
			this.txtImporte2.Size = new Size(155, 20);
			this.txtImporte2.TabIndex = 4;
			// 
			// txtImporte3
			// 
			this.txtImporte3.Location = new Point(228, 180);
			this.txtImporte3.Name = "txtImporte3";
			this.txtImporte3.Size = new Size(155, 20);
			this.txtImporte3.TabIndex = 5;
			// 
			// txtCantidad1
			// 
			this.txtCantidad1.Location = new Point(409, 79);
			this.txtCantidad1.Name = "txtCantidad1";
			this.txtCantidad1.Size = new Size(46, 20);
			this.txtCantidad1.TabIndex = 6;
			// 
			// txtCantidad2
			// 
			this.txtCantidad2.Location = new Point(409, 128);
			this.txtCantidad2.Name = "txtCantidad2";
			this.txtCantidad2.Size = new Size(46, 20);
			this.txtCantidad2.TabIndex = 7;
			// 
			// txtCantidad3
			// 
			this.txtCantidad3.Location = new Point(409, 180);
			this.txtCantidad3.Name = "txtCantidad3";
			this.txtCantidad3.Size = new Size(46, 20);
			this.txtCantidad3.TabIndex = 8;
			// 
			// lblTipoOper
			// 
			this.lblTipoOper.AutoSize = true;
			this.lblTipoOper.Location = new Point(12, 9);
			this.lblTipoOper.Name = "lblTipoOper";
			this.lblTipoOper.Size = new Size(205, 13);
			this.lblTipoOper.TabIndex = 9;
			this.lblTipoOper.Text = "Operación TaxFree con Tarjeta / Efectivo";
			// 
			// lblTipoIVA1
			// 
			this.lblTipoIVA1.Location = new Point(482, 82);
			this.lblTipoIVA1.Name = "lblTipoIVA1";
			this.lblTipoIVA1.Size = new Size(113, 15);
			this.lblTipoIVA1.TabIndex = 10;
			// Placeholder text, replaced by the row's VAT type when a product is selected.
			this.lblTipoIVA1.Text = "label1";
			// 
			// lblTipoIVA2
			// 
			this.lblTipoIVA2.Location = new Point(482, 132);
			this.lblTipoIVA2.Name = "lblTipoIVA2";
			this.lblTipoIVA2.Size = new Size(113, 15);
			this.lblTipoIVA2.TabIndex = 11;
			this.lblTipoIVA2.Text = "label2";
			// 
			// lblTipoIVA3
			// 
			this.lblTipoIVA3.Location = new Point(482, 183);
			this.lblTipoIVA3.Name = "lblTipoIVA3";
			this.lblTipoIVA3.Size = new Size(113, 15);
			this.lblTipoIVA3.TabIndex = 12;
			this.lblTipoIVA3.Text = "label3";
			// 
			// label4
			// 
			this.label4.Location = new Point(12, 50);
			this.label4.Name = "label4";
			this.label4.Size = new Size(113, 15);
			this.label4.TabIndex = 13;
			this.label4.Text = "Descripcion";
			// 
			// label5
			// 
			this.label5.Location = new Point(225, 50);
			this.label5.Name = "label5";
			this.label5.Size = new Size(113, 15);
			this.label5.TabIndex = 14;
			// The header asks for amounts in x.xx form because the amount boxes are sent exactly
			// as typed, with no conversion.
			this.label5.Text = "Importe x.xx";
			// 
			// label6
			// 
			this.label6.Location = new Point(406, 50);
			this.label6.Name = "label6";
			this.label6.Size = new Size(70, 15);
			this.label6.TabIndex = 15;
			this.label6.Text = "Cantidad";
			// 
			// label7
			// 
			this.label7.Location = new Point(482, 50);
			this.label7.Name = "label7";
			this.label7.Size = new Size(113, 15);
			this.label7.TabIndex = 16;
			this.label7.Text = "Tipo de I.V.A.";
			// 
			// grpOperOrig
			// 
			this.grpOperOrig.Controls.Add(this.lblImporte);
			this.grpOperOrig.Controls.Add(this.lblIdRTS);
			this.grpOperOrig.Controls.Add(this.label2);
			this.grpOperOrig.Controls.Add(this.label1);
			this.grpOperOrig.Location = new Point(15, 227);
			this.grpOperOrig.Name = "grpOperOrig";
			this.grpOperOrig.Size = new Size(323, 109);
			this.grpOperOrig.TabIndex = 17;
			this.grpOperOrig.TabStop = false;
			this.grpOperOrig.Text = "Datos de la Operación Original";
			// 
			// btnOperTF
			// 
			this.btnOperTF.Location = new Point(423, 297);
			this.btnOperTF.Name = "btnOperTF";
			this.btnOperTF.Size = new Size(133, 28);
			this.btnOperTF.TabIndex = 4;
			this.btnOperTF.Text = "Operación TaxFree";
			this.btnOperTF.UseVisualStyleBackColor = true;
			this.btnOperTF.Click += new EventHandler(this.btnOperTF_Click);
			// 
			// lblImporte
			// 
			this.lblImporte.AutoSize = true;
			this.lblImporte.Location = new Point(152, 70);
			this.lblImporte.Name = "lblImporte";
			this.lblImporte.Size = new Size(105, 13);
			this.lblImporte.TabIndex = 3;
			// Placeholder text, overwritten by the Activated handler before the user can act on
			// the form.
			this.lblImporte.Text = "XXXXXXXXXXXXXX";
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
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(22, 70);
			this.label2.Name = "label2";
			this.label2.Size = new Size(45, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Importe:";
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
			// txtResult
			// 
			this.txtResult.Location = new Point(562, 12);
			this.txtResult.Multiline = true;
			this.txtResult.Name = "txtResult";
			this.txtResult.ScrollBars = ScrollBars.Vertical;
			this.txtResult.Size = new Size(410, 313);
			this.txtResult.TabIndex = 18;
			// 
			// frmTaxFree
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(989, 348);
			this.Controls.Add(this.btnOperTF);
			this.Controls.Add(this.txtResult);
			this.Controls.Add(this.grpOperOrig);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblTipoIVA3);
			this.Controls.Add(this.lblTipoIVA2);
			this.Controls.Add(this.lblTipoIVA1);
			this.Controls.Add(this.lblTipoOper);
			this.Controls.Add(this.txtCantidad3);
			this.Controls.Add(this.txtCantidad2);
			this.Controls.Add(this.txtCantidad1);
			this.Controls.Add(this.txtImporte3);
			this.Controls.Add(this.txtImporte2);
			this.Controls.Add(this.txtImporte1);
			this.Controls.Add(this.cmbProducto3);
			this.Controls.Add(this.cmbProducto2);
			this.Controls.Add(this.cmbProducto1);
			// Reads the icon from the form's resource file under the designer key '$this.Icon'.
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmTaxFree";
			this.Text = "Operación TaxFree";
			this.Load += new EventHandler(this.frmTaxFree_Load);
			// Load fires once, while Activated fires on every focus gain, which keeps the
			// original-operation labels current.
			this.Activated += new EventHandler(this.frmTaxFree_Activated);
			this.grpOperOrig.ResumeLayout(false);
			this.grpOperOrig.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
