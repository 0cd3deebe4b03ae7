namespace BiVariateRenderer
{
    partial class BiVariateLegendItemPropertyPage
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnTickMarkLineSymbol = new System.Windows.Forms.Button();
            this.txtOverhangLength = new System.Windows.Forms.TextBox();
            this.chkShowTickMarks = new System.Windows.Forms.CheckBox();
            this.grpAxisLabels = new System.Windows.Forms.GroupBox();
            this.btnAxisLabelSymbol = new System.Windows.Forms.Button();
            this.txtLabelXAxis = new System.Windows.Forms.TextBox();
            this.txtLabelYAxis = new System.Windows.Forms.TextBox();
            this.chkLabelXAxis = new System.Windows.Forms.CheckBox();
            this.chkLabelYAxis = new System.Windows.Forms.CheckBox();
            this.grpMisc = new System.Windows.Forms.GroupBox();
            this.chkAlignTickLabels = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.grpAxisLabels.SuspendLayout();
            this.grpMisc.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnTickMarkLineSymbol);
            this.groupBox1.Controls.Add(this.txtOverhangLength);
            this.groupBox1.Controls.Add(this.chkShowTickMarks);
            this.groupBox1.Location = new System.Drawing.Point(4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(360, 73);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Axis Tick Marks";
            // 
            // btnTickMarkLineSymbol
            // 
            this.btnTickMarkLineSymbol.Location = new System.Drawing.Point(201, 41);
            this.btnTickMarkLineSymbol.Name = "btnTickMarkLineSymbol";
            this.btnTickMarkLineSymbol.Size = new System.Drawing.Size(111, 23);
            this.btnTickMarkLineSymbol.TabIndex = 2;
            this.btnTickMarkLineSymbol.Text = "Line Symbol ...";
            this.btnTickMarkLineSymbol.UseVisualStyleBackColor = true;
            this.btnTickMarkLineSymbol.Click += new System.EventHandler(this.btnTickMarkLineSymbol_Click);
            // 
            // txtOverhangLength
            // 
            this.txtOverhangLength.Location = new System.Drawing.Point(17, 43);
            this.txtOverhangLength.Name = "txtOverhangLength";
            this.txtOverhangLength.Size = new System.Drawing.Size(121, 20);
            this.txtOverhangLength.TabIndex = 1;
            this.txtOverhangLength.TextChanged += new System.EventHandler(this.txtOverhangLength_TextChanged);
            // 
            // chkShowTickMarks
            // 
            this.chkShowTickMarks.AutoSize = true;
            this.chkShowTickMarks.Location = new System.Drawing.Point(7, 20);
            this.chkShowTickMarks.Name = "chkShowTickMarks";
            this.chkShowTickMarks.Size = new System.Drawing.Size(131, 17);
            this.chkShowTickMarks.TabIndex = 0;
            this.chkShowTickMarks.Text = "Show Axis Tick Marks";
            this.chkShowTickMarks.UseVisualStyleBackColor = true;
            this.chkShowTickMarks.CheckedChanged += new System.EventHandler(this.chkShowTickMarks_CheckedChanged);
            // 
            // grpAxisLabels
            // 
            this.grpAxisLabels.Controls.Add(this.btnAxisLabelSymbol);
            this.grpAxisLabels.Controls.Add(this.txtLabelXAxis);
            this.grpAxisLabels.Controls.Add(this.txtLabelYAxis);
            this.grpAxisLabels.Controls.Add(this.chkLabelXAxis);
            this.grpAxisLabels.Controls.Add(this.chkLabelYAxis);
            this.grpAxisLabels.Location = new System.Drawing.Point(4, 83);
            this.grpAxisLabels.Name = "grpAxisLabels";
            this.grpAxisLabels.Size = new System.Drawing.Size(360, 113);
            this.grpAxisLabels.TabIndex = 1;
            this.grpAxisLabels.TabStop = false;
            this.grpAxisLabels.Text = "Axis Labels";
            // 
            // btnAxisLabelSymbol
            // 
            this.btnAxisLabelSymbol.Location = new System.Drawing.Point(7, 78);
            this.btnAxisLabelSymbol.Name = "btnAxisLabelSymbol";
            this.btnAxisLabelSymbol.Size = new System.Drawing.Size(116, 23);
            this.btnAxisLabelSymbol.TabIndex = 4;
            this.btnAxisLabelSymbol.Text = "Label Symbol ...";
            this.btnAxisLabelSymbol.UseVisualStyleBackColor = true;
            this.btnAxisLabelSymbol.Click += new System.EventHandler(this.btnAxisLabelSymbol_Click);
            // 
            // txtLabelXAxis
            // 
            this.txtLabelXAxis.Location = new System.Drawing.Point(104, 52);
            this.txtLabelXAxis.Name = "txtLabelXAxis";
            this.txtLabelXAxis.Size = new System.Drawing.Size(250, 20);
            this.txtLabelXAxis.TabIndex = 3;
            this.txtLabelXAxis.TextChanged += new System.EventHandler(this.txtLabelXAxis_TextChanged);
            // 
            // txtLabelYAxis
            // 
            this.txtLabelYAxis.Location = new System.Drawing.Point(104, 28);
            this.txtLabelYAxis.Name = "txtLabelYAxis";
            this.txtLabelYAxis.Size = new System.Drawing.Size(250, 20);
            this.txtLabelYAxis.TabIndex = 2;
            this.txtLabelYAxis.TextChanged += new System.EventHandler(this.txtLabelYAxis_TextChanged);
            // 
            // chkLabelXAxis
            // 
            this.chkLabelXAxis.AutoSize = true;
            this.chkLabelXAxis.Location = new System.Drawing.Point(7, 54);
            this.chkLabelXAxis.Name = "chkLabelXAxis";
            this.chkLabelXAxis.Size = new System.Drawing.Size(90, 17);
            this.chkLabelXAxis.TabIndex = 1;
            this.chkLabelXAxis.Text = "Label X-Axis?";
            this.chkLabelXAxis.UseVisualStyleBackColor = true;
            this.chkLabelXAxis.CheckedChanged += new System.EventHandler(this.chkLabelXAxis_CheckedChanged);
            // 
            // chkLabelYAxis
            // 
            this.chkLabelYAxis.AutoSize = true;
            this.chkLabelYAxis.Location = new System.Drawing.Point(7, 30);
            this.chkLabelYAxis.Name = "chkLabelYAxis";
            this.chkLabelYAxis.Size = new System.Drawing.Size(90, 17);
            this.chkLabelYAxis.TabIndex = 0;
            this.chkLabelYAxis.Text = "Label Y-Axis?";
            this.chkLabelYAxis.UseVisualStyleBackColor = true;
            this.chkLabelYAxis.CheckedChanged += new System.EventHandler(this.chkLabelYAxis_CheckedChanged);
            // 
            // grpMisc
            // 
            this.grpMisc.Controls.Add(this.chkAlignTickLabels);
            this.grpMisc.Location = new System.Drawing.Point(4, 202);
            this.grpMisc.Name = "grpMisc";
            this.grpMisc.Size = new System.Drawing.Size(360, 51);
            this.grpMisc.TabIndex = 2;
            this.grpMisc.TabStop = false;
            this.grpMisc.Text = "Miscellaneous";
            // 
            // chkAlignTickLabels
            // 
            this.chkAlignTickLabels.AutoSize = true;
            this.chkAlignTickLabels.Location = new System.Drawing.Point(17, 20);
            this.chkAlignTickLabels.Name = "chkAlignTickLabels";
            this.chkAlignTickLabels.Size = new System.Drawing.Size(147, 17);
            this.chkAlignTickLabels.TabIndex = 0;
            this.chkAlignTickLabels.Text = "Align Tick Labels to Axis?";
            this.chkAlignTickLabels.UseVisualStyleBackColor = true;
            this.chkAlignTickLabels.CheckedChanged += new System.EventHandler(this.chkAlignTickLabels_CheckedChanged);
            // 
            // BiVariateLegendItemPropertyPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpMisc);
            this.Controls.Add(this.grpAxisLabels);
            this.Controls.Add(this.groupBox1);
            this.Name = "BiVariateLegendItemPropertyPage";
            this.Size = new System.Drawing.Size(367, 308);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.grpAxisLabels.ResumeLayout(false);
            this.grpAxisLabels.PerformLayout();
            this.grpMisc.ResumeLayout(false);
            this.grpMisc.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnTickMarkLineSymbol;
        private System.Windows.Forms.TextBox txtOverhangLength;
        private System.Windows.Forms.CheckBox chkShowTickMarks;
        private System.Windows.Forms.GroupBox grpAxisLabels;
        private System.Windows.Forms.TextBox txtLabelXAxis;
        private System.Windows.Forms.TextBox txtLabelYAxis;
        private System.Windows.Forms.CheckBox chkLabelXAxis;
        private System.Windows.Forms.CheckBox chkLabelYAxis;
        private System.Windows.Forms.GroupBox grpMisc;
        private System.Windows.Forms.CheckBox chkAlignTickLabels;
        private System.Windows.Forms.Button btnAxisLabelSymbol;
    }
}
