namespace zalraria
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Label label1;
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.txtinput = new System.Windows.Forms.TextBox();
            this.btnresult = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.comboscale = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.comboline = new System.Windows.Forms.ComboBox();
            this.btnpng = new System.Windows.Forms.Button();
            this.btncad = new System.Windows.Forms.Button();
            this.chkp = new System.Windows.Forms.CheckBox();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            label4 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBox1
            // 
            this.comboBox1.Font = new System.Drawing.Font("Arial", 7F);
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "AutoCad 2000 (t<69)",
            "Autocad 2004 (t<=88)",
            "Autocad 2007(t<108)",
            "Autocad 2010(t<247)",
            "Autocad 2013(t=301)"});
            this.comboBox1.Location = new System.Drawing.Point(14, 12);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(114, 21);
            this.comboBox1.TabIndex = 0;
            // 
            // txtinput
            // 
            this.txtinput.Location = new System.Drawing.Point(12, 19);
            this.txtinput.Name = "txtinput";
            this.txtinput.Size = new System.Drawing.Size(130, 20);
            this.txtinput.TabIndex = 1;
            this.txtinput.Text = "D:\\source\\repos\\zalraria\\deneme.dwg";
            // 
            // btnresult
            // 
            this.btnresult.Location = new System.Drawing.Point(148, 19);
            this.btnresult.Name = "btnresult";
            this.btnresult.Size = new System.Drawing.Size(27, 20);
            this.btnresult.TabIndex = 2;
            this.btnresult.Text = "...";
            this.btnresult.UseVisualStyleBackColor = true;
            this.btnresult.Click += new System.EventHandler(this.btnresult_Click);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point);
            label1.ForeColor = System.Drawing.Color.DarkBlue;
            label1.Location = new System.Drawing.Point(6, 1);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(87, 13);
            label1.TabIndex = 5;
            label1.Text = "Autocad Versiyon";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textBox1);
            this.groupBox2.Controls.Add(this.btnresult);
            this.groupBox2.Controls.Add(this.txtinput);
            this.groupBox2.Font = new System.Drawing.Font("Arial", 8F);
            this.groupBox2.ForeColor = System.Drawing.Color.DarkBlue;
            this.groupBox2.Location = new System.Drawing.Point(5, 39);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(181, 49);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "INPUT";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(148, 7);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(27, 20);
            this.textBox1.TabIndex = 3;
            this.textBox1.Text = "0";
            this.textBox1.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point);
            this.label5.ForeColor = System.Drawing.Color.DarkRed;
            this.label5.Location = new System.Drawing.Point(6, 6);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "XDATA";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.chkp);
            this.groupBox3.Font = new System.Drawing.Font("Arial", 8F);
            this.groupBox3.ForeColor = System.Drawing.Color.DarkRed;
            this.groupBox3.Location = new System.Drawing.Point(5, 87);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(181, 161);
            this.groupBox3.TabIndex = 9;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "DWW DATA";
            // 
            // groupBox4
            // 
            this.groupBox4.BackColor = System.Drawing.Color.Transparent;
            this.groupBox4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.groupBox4.Controls.Add(this.groupBox5);
            this.groupBox4.Controls.Add(this.groupBox3);
            this.groupBox4.Controls.Add(this.comboBox1);
            this.groupBox4.Controls.Add(this.groupBox2);
            this.groupBox4.Controls.Add(label1);
            this.groupBox4.Font = new System.Drawing.Font("Arial", 8F);
            this.groupBox4.ForeColor = System.Drawing.Color.DarkBlue;
            this.groupBox4.Location = new System.Drawing.Point(9, 5);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(192, 396);
            this.groupBox4.TabIndex = 11;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "ADWW";
            // 
            // groupBox5
            // 
            this.groupBox5.BackColor = System.Drawing.Color.Transparent;
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this.comboscale);
            this.groupBox5.Controls.Add(this.label7);
            this.groupBox5.Controls.Add(this.comboline);
            this.groupBox5.Controls.Add(this.btnpng);
            this.groupBox5.Controls.Add(this.btncad);
            this.groupBox5.Controls.Add(this.label2);
            this.groupBox5.Controls.Add(this.label5);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Location = new System.Drawing.Point(5, 254);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(181, 136);
            this.groupBox5.TabIndex = 3;
            this.groupBox5.TabStop = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.DarkBlue;
            this.label6.Location = new System.Drawing.Point(2, 54);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(68, 13);
            this.label6.TabIndex = 6;
            this.label6.Text = "Line Thicness";
            // 
            // comboscale
            // 
            this.comboscale.FormattingEnabled = true;
            this.comboscale.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.comboscale.Items.AddRange(new object[] {
            "1:25",
            "1:50",
            "1:75",
            "1:100",
            "1:125",
            "1:150",
            "1:200",
            "1:250",
            "1:500"});
            this.comboscale.Location = new System.Drawing.Point(115, 74);
            this.comboscale.Name = "comboscale";
            this.comboscale.Size = new System.Drawing.Size(59, 21);
            this.comboscale.TabIndex = 2;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.Color.DarkBlue;
            this.label7.Location = new System.Drawing.Point(2, 77);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(108, 13);
            this.label7.TabIndex = 5;
            this.label7.Text = "Text/Hatch Scale Rate";
            // 
            // comboline
            // 
            this.comboline.FormattingEnabled = true;
            this.comboline.Items.AddRange(new object[] {
            "inch",
            "cm",
            "mm"});
            this.comboline.Location = new System.Drawing.Point(115, 50);
            this.comboline.Name = "comboline";
            this.comboline.Size = new System.Drawing.Size(59, 21);
            this.comboline.TabIndex = 4;
            // 
            // btnpng
            // 
            this.btnpng.Location = new System.Drawing.Point(117, 22);
            this.btnpng.Name = "btnpng";
            this.btnpng.Size = new System.Drawing.Size(57, 23);
            this.btnpng.TabIndex = 7;
            this.btnpng.Text = "PNG";
            this.btnpng.UseVisualStyleBackColor = true;
            this.btnpng.Click += new System.EventHandler(this.btnpng_Click);
            // 
            // btncad
            // 
            this.btncad.Location = new System.Drawing.Point(41, 22);
            this.btncad.Name = "btncad";
            this.btncad.Size = new System.Drawing.Size(57, 23);
            this.btncad.TabIndex = 6;
            this.btncad.Text = "CAD";
            this.btncad.UseVisualStyleBackColor = true;
            this.btncad.Click += new System.EventHandler(this.btncad_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.DarkBlue;
            this.label2.Location = new System.Drawing.Point(2, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Format";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.DarkBlue;
            this.label4.Location = new System.Drawing.Point(2, 54);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(119, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "All Linetypes to Solid Line";
            // 
            // chkp
            // 
            this.chkp.AutoSize = true;
            this.chkp.Checked = true;
            this.chkp.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point);
            this.chkp.ForeColor = System.Drawing.Color.DarkRed;
            this.chkp.Location = new System.Drawing.Point(18, 85);
            this.chkp.Name = "chkp";
            this.chkp.Size = new System.Drawing.Size(85, 17);
            this.chkp.TabIndex = 2;
            this.chkp.Text = "Print Version";
            this.chkp.UseVisualStyleBackColor = true;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ClientSize = new System.Drawing.Size(211, 410);
            this.Controls.Add(this.groupBox4);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ADWW";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.TextBox txtinput;
        private System.Windows.Forms.Button btnresult;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.CheckBox chkp;
        private System.Windows.Forms.Button btnpng;
        private System.Windows.Forms.Button btncad;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.ComboBox comboline;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox comboscale;
    }
}
