// Drives the program's windows as a user does: the main window, its links, the modal screens they
// open, their buttons and the message boxes they show.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ClienteTpvpcLatente;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ClienteTpvpcLatente.Tests
{
    static class Ui
    {
        const BindingFlags Miembros = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        static readonly BlockingCollection<Action> s_pruebas = new BlockingCollection<Action>();

        /// <summary>The one UI thread of the tests, as the program runs under Application.Run.</summary>
        static Ui()
        {
            Thread hilo = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (Action a in s_pruebas.GetConsumingEnumerable()) a();
            });
            hilo.IsBackground = true;
            hilo.SetApartmentState(ApartmentState.STA);
            hilo.Start();
        }

        /// <summary>Runs the test on the UI thread.</summary>
        public static void Ejecuta(Action prueba)
        {
            Exception error = null;
            ManualResetEvent hecho = new ManualResetEvent(false);
            s_pruebas.Add(() =>
            {
                try { prueba(); }
                catch (Exception ex) { error = ex; }
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
                hecho.Set();
            });
            hecho.WaitOne();
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>Runs the test on the main window started on a path, and closes it.</summary>
        public static void ConCliente(bool activeX, Action<frmCliente> prueba)
        {
            Ejecuta(() =>
            {
                frmCliente cliente = Cliente(activeX);
                prueba(cliente);
                cliente.Close();
            });
        }

        public static T Campo<T>(object objeto, string nombre)
        {
            return (T)objeto.GetType().GetField(nombre, Miembros).GetValue(objeto);
        }

        public static string Texto(object form, string nombre)
        {
            return Campo<Control>(form, nombre).Text;
        }

        public static void Escribe(object form, string nombre, string texto)
        {
            Campo<Control>(form, nombre).Text = texto;
        }

        public static void Pulsa(object form, string boton)
        {
            Campo<Button>(form, boton).PerformClick();
        }

        public static void Llama(object form, string metodo, EventArgs e = null)
        {
            form.GetType().GetMethod(metodo, Miembros).Invoke(form, new object[] { null, e ?? EventArgs.Empty });
        }

        public static void Enlace(frmCliente cliente, string enlace)
        {
            LinkLabel link = Campo<LinkLabel>(cliente, enlace);
            typeof(LinkLabel).GetMethod("OnLinkClicked", Miembros).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        /// <summary>Does abre, which shows a modal T, runs enDialogo on that window and closes it.</summary>
        public static void Dialogo<T>(Action abre, Action<T> enDialogo, Func<Form, bool> filtro = null) where T : Form
        {
            Exception error = null;
            bool atendido = false;
            System.Windows.Forms.Timer reloj = new System.Windows.Forms.Timer { Interval = 50 };
            reloj.Tick += delegate
            {
                T f = Application.OpenForms.OfType<T>().LastOrDefault(x => x.Visible && (filtro == null || filtro(x)));
                if (f == null) return;
                reloj.Stop();
                atendido = true;
                try { enDialogo(f); }
                catch (Exception ex) { error = ex; }
                if (f.DialogResult == DialogResult.None) f.Close();
            };
            reloj.Start();
            abre();
            reloj.Stop();
            reloj.Dispose();
            if (error != null) throw new Exception(error.Message, error);
            Assert.True(atendido, "No se abrió " + typeof(T).Name);
        }

        /// <summary>Does abre, which shows a message box, answers it and returns its text.</summary>
        public static string Mensaje(Action abre, DialogResult respuesta = DialogResult.OK)
        {
            string texto = null;
            Dialogo<Form>(abre, f =>
            {
                texto = (string)f.GetType().GetField("msgbox_text", Miembros).GetValue(f);
                f.DialogResult = respuesta;
            }, f => f.GetType().Name == "MessageBoxForm");
            return texto;
        }

        /// <summary>Lets the window handle its messages until the condition holds.</summary>
        public static void Espera(Func<bool> condicion)
        {
            DateTime limite = DateTime.Now.AddSeconds(15);
            while (!condicion() && DateTime.Now < limite)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condicion(), "Tiempo de espera agotado");
        }

        /// <summary>The main window, opened, with the test environment chosen and the library started.</summary>
        public static frmCliente Cliente(bool activeX)
        {
            frmCliente cliente = new frmCliente();
            cliente.Show();
            Campo<ComboBox>(cliente, "cmbEntorno").SelectedIndex = 0;
            Campo<CheckBox>(cliente, "chkModActiveX").Checked = activeX;
            Pulsa(cliente, "btnIniLatente");
            return cliente;
        }

        /// <summary>Opens the screen T with the link, runs acciones on it and returns its result box.</summary>
        public static string Pantalla<T>(frmCliente cliente, string enlace, Action<T> acciones) where T : Form
        {
            string resultado = null;
            Dialogo<T>(() => Enlace(cliente, enlace), f =>
            {
                acciones(f);
                resultado = Texto(f, "txtResult");
            });
            return resultado;
        }

        public static string Valor(string xml, string elemento)
        {
            Match m = Regex.Match(xml, "<" + elemento + ">([^<]*)</" + elemento + ">");
            Assert.True(m.Success, "Falta " + elemento + " en " + xml);
            return m.Groups[1].Value;
        }
    }
}
