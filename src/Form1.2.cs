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

        private void btncad_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the chosen drawing to the path with "dwg" replaced by "t2", overwriting
                // any existing file. The form closes only after a successful copy.
                File.Copy(this.txtinput.Text, this.txtinput.Text.Replace("dwg", "t2"), true);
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
