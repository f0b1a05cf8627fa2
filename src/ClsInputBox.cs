/*
 * Small modal dialog that asks for one value: a label with the question, a text box, Aceptar and
 * Cancelar. Show returns the typed text, or null when the user cancels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ClienteTpvpcLatente
{
    /// <summary>
    /// Modal prompt that collects a single line of text; the constructor is private, so the only
    /// way in is the static Show, which builds the form, shows it modally, reads the box and
    /// disposes it.
    /// </summary>
    public class ClsInputBox : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblTexto;
        private System.Windows.Forms.TextBox txtValor;
        private System.Windows.Forms.Button cmdAceptar;
        private System.Windows.Forms.Button cmdCancelar;

        /// <summary>
        /// Private so callers cannot keep an instance alive past Show.
        /// </summary>
        private ClsInputBox()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblTexto = new System.Windows.Forms.Label();
            this.txtValor = new System.Windows.Forms.TextBox();
            this.cmdAceptar = new System.Windows.Forms.Button();
            this.cmdCancelar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTexto
            // 
            this.lblTexto.Location = new System.Drawing.Point(12, 12);
            this.lblTexto.Name = "lblTexto";
            this.lblTexto.Size = new System.Drawing.Size(260, 20);
            this.lblTexto.TabIndex = 0;
            // 
            // txtValor
            // 
            this.txtValor.Location = new System.Drawing.Point(12, 38);
            this.txtValor.Name = "txtValor";
            this.txtValor.Size = new System.Drawing.Size(260, 20);
            this.txtValor.TabIndex = 1;
            // 
            // cmdAceptar
            // 
            this.cmdAceptar.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdAceptar.Location = new System.Drawing.Point(116, 70);
            this.cmdAceptar.Name = "cmdAceptar";
            this.cmdAceptar.Size = new System.Drawing.Size(75, 26);
            this.cmdAceptar.TabIndex = 2;
            this.cmdAceptar.Text = "&Aceptar";
            // 
            // cmdCancelar
            // 
            this.cmdCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancelar.Location = new System.Drawing.Point(197, 70);
            this.cmdCancelar.Name = "cmdCancelar";
            this.cmdCancelar.Size = new System.Drawing.Size(75, 26);
            this.cmdCancelar.TabIndex = 3;
            this.cmdCancelar.Text = "&Cancelar";
            // 
            // ClsInputBox
            // 
            this.AcceptButton = this.cmdAceptar;
            this.CancelButton = this.cmdCancelar;
            this.ClientSize = new System.Drawing.Size(284, 108);
            this.Controls.Add(this.cmdCancelar);
            this.Controls.Add(this.cmdAceptar);
            this.Controls.Add(this.txtValor);
            this.Controls.Add(this.lblTexto);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ClsInputBox";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Muestra el diálogo y devuelve el texto introducido
        /// </summary>
        /// <param name="titulo">Título de la ventana</param>
        /// <param name="texto">Texto de la pregunta</param>
        /// <param name="posicion">Posición inicial de la ventana</param>
        /// <returns>Texto introducido, o null si se cancela</returns>
        public static string Show(string titulo, string texto, FormStartPosition posicion)
        {
            // The return value is read from txtValor inside the using block, before Dispose runs.
            using (ClsInputBox inputBox = new ClsInputBox())
            {
                inputBox.Text = titulo;
                inputBox.lblTexto.Text = texto;
                inputBox.StartPosition = posicion;
                // Enter clicks Aceptar and Escape clicks Cancelar. Any result other than OK,
                // including closing from the title bar, returns null. OK with an empty box returns
                // an empty string, not null.
                if (inputBox.ShowDialog() == DialogResult.OK)
                    return inputBox.txtValor.Text;
                return null;
            }
        }
    }
}
