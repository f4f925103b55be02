/*
 * Runs as a hidden window that receives conversion jobs as text. The constructor records the
 * window, button and text box handles in the current user's registry, and OnLoad hides the form
 * once it has been shown. A mouse-down on the button reads the text box, where each line is a file
 * path. A first line of two backslashes plus exit waits for running jobs and closes the form.
 * Paths ending in .dwg or .dxf are handled on the UI thread; others run as background tasks kept
 * in aktiftasklar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using Mat = WW.Math.Matrix4D;

namespace zalraria
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            aktiftasklar = new List<Task>();
            InitializeComponent();
            this.ShowInTaskbar = false;
            this.WindowState = FormWindowState.Minimized;
            // OpenSubKey asks for write access, and CreateSubKey opens each level if it exists or
            // creates it, so repeated starts reuse the same keys and overwrite the values.
            var kay = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE", true).CreateSubKey("VB and VBA Program Settings").CreateSubKey(@"STA4-CAD V14.0");
            var k2 = kay.CreateSubKey("DWW");
            k2.SetValue("ZalraRia", this.Handle);
            k2.SetValue("ButtonHwnd", this.button1.Handle);
            k2.SetValue("TextHwnd", this.textBox1.Handle);
            k2.Close();
            kay.Close();
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Show makes the form visible after Load, so the hide is queued to follow it.
            this.BeginInvoke((MethodInvoker)this.Hide);
        }

        protected override void OnClosed(EventArgs e)

        {

            base.OnClosed(e);
        }


        /// <summary>
        /// Any exception from processing is caught here and discarded.
        /// </summary>
        private void button1_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                üstvoid(textBox1.Text);
            }
            catch (Exception ex)
            {

            }
        }

        List<Task> aktiftasklar;

        /// <summary>
        /// Keeps only unfinished tasks, so the exit command waits just on tasks still running.
        /// </summary>
        private void rearrangetask()
        {
            List<Task> newtasks = new List<Task>();
            foreach (var task in aktiftasklar)
            {
                if (!task.IsCompleted)
                {
                    newtasks.Add(task);
                }
            }

            aktiftasklar = newtasks;
        }

        private void üstvoid(string text)
        {
            // Splitting on all three newline forms gives one path per line; Split returns at least
            // one element, so data[0] exists.
            string[] data = text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

            rearrangetask();
            if (data[0].ToLower() == @"\\exit" || data[0].ToUpper() == "\\\\EXiT" || data[0].ToUpper() == "\\\\EXIT")
            {
                Task.WaitAll(aktiftasklar.ToArray());
                this.Close();
            }
            else
            {
                if (Path.GetExtension(data[0]).ToLower() == ".dwg" || Path.GetExtension(data[0]).ToLower() == ".dxf")
                { işlemyap(data); }
                else
                {
                    Task task = Task.Factory.StartNew(() => { işlemyap(data); });

                    aktiftasklar.Add(task);
                }

            }
        }

        private void işlemyap(string[] data)
        {
            if (data.Length == 0)
            {
                return;
            }
            if (!File.Exists(data[0]))
            {
                return;
            }

            if (data.Length > 1)
            {
                iohelper.çokluişle(data);


            }
            else
            {
                iohelper.tekişle(data[0]);

            }


        }



    }
}
