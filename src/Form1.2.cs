using System;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using WW.Cad.Base;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Cad.Drawing.GDI;
using WW.Cad.Model;
using WW.Cad.Model.Tables;
using WW.Cad.Model.Entities;
using WW.Math;
using WW.Math.Geometry;

namespace zalraria
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private void btnresult_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Select the destination to store the converted files";
            ofd.Filter = "DWG Files|*.dwg";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                this.txtinput.Text = ofd.FileName;
            }
            ofd.Dispose();
        }

        /// <summary>
        /// Starts the background work and closes the window at once. An exception from starting it
        /// is shown as full text, and the window then stays open.
        /// </summary>
        private void btnpng_Click(object sender, EventArgs e)
        {
            try
            {
                backgroundWorker1.RunWorkerAsync();
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Set when the PNG work has ended, well or not.
        /// </summary>
        private readonly System.Threading.ManualResetEvent pngbitti = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Draws the drawing named in the input box and saves it as a PNG of the same name beside
        /// it.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                DxfModel model = CadReader.Read(this.txtinput.Text);
                using (var bitmap = new System.Drawing.Bitmap(1600, 1200))
                {
                    using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                    {
                        graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        GdiRenderer.Draw(model, graphics, bitmap.Width, bitmap.Height);
                    }
                    bitmap.Save(Path.ChangeExtension(this.txtinput.Text, ".png"), System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            finally
            {
                pngbitti.Set();
            }
        }

        /// <summary>
        /// The window goes at once, but the program waits here for the PNG work to end, since the
        /// worker's background thread would die with the process.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            this.Hide();
            while (backgroundWorker1.IsBusy && !pngbitti.WaitOne(10))
            {
                Application.DoEvents();
            }
            base.OnFormClosed(e);
        }

        private void btncad_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the chosen drawing to the same path with the extension "t2", overwriting
                // any existing file. The form closes only after a successful copy.
                File.Copy(this.txtinput.Text, Path.ChangeExtension(this.txtinput.Text, "t2"), true);
                MessageBox.Show("Transfer to Program Folder succeed! Please use this file.");
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
