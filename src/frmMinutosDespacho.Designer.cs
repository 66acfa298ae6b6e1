namespace Despacho
{
    partial class frmMinutosDespacho
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMinutosDespacho));
            this.btnAceptar = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.checkImprimirIdaYVueltaJuntas = new System.Windows.Forms.CheckBox();
            this.ckVerHorariosChofer = new System.Windows.Forms.CheckBox();
            this.checkImprimirPantalla = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkImprimirCabecera = new System.Windows.Forms.CheckBox();
            this.chkVerDespachosCortados = new System.Windows.Forms.CheckBox();
            this.cmbVoz = new System.Windows.Forms.ComboBox();
            this.lblVoz = new System.Windows.Forms.Label();
            this.chkTresMinutos = new System.Windows.Forms.CheckBox();
            this.chkCeroMinutos = new System.Windows.Forms.CheckBox();
            this.chkAudio = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAceptar
            // 
            resources.ApplyResources(this.btnAceptar, "btnAceptar");
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.UseVisualStyleBackColor = true;
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancelar, "btnCancelar");
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
            // 
            // checkImprimirIdaYVueltaJuntas
            // 
            resources.ApplyResources(this.checkImprimirIdaYVueltaJuntas, "checkImprimirIdaYVueltaJuntas");
            this.checkImprimirIdaYVueltaJuntas.Name = "checkImprimirIdaYVueltaJuntas";
            this.checkImprimirIdaYVueltaJuntas.UseVisualStyleBackColor = true;
            // 
            // ckVerHorariosChofer
            // 
            resources.ApplyResources(this.ckVerHorariosChofer, "ckVerHorariosChofer");
            this.ckVerHorariosChofer.Name = "ckVerHorariosChofer";
            this.ckVerHorariosChofer.UseVisualStyleBackColor = true;
            this.ckVerHorariosChofer.CheckedChanged += new System.EventHandler(this.ckVerHorariosChofer_CheckedChanged);
            // 
            // checkImprimirPantalla
            // 
            resources.ApplyResources(this.checkImprimirPantalla, "checkImprimirPantalla");
            this.checkImprimirPantalla.Name = "checkImprimirPantalla";
            this.checkImprimirPantalla.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkImprimirCabecera);
            this.groupBox1.Controls.Add(this.chkVerDespachosCortados);
            this.groupBox1.Controls.Add(this.cmbVoz);
            this.groupBox1.Controls.Add(this.lblVoz);
            this.groupBox1.Controls.Add(this.chkTresMinutos);
            this.groupBox1.Controls.Add(this.chkCeroMinutos);
            this.groupBox1.Controls.Add(this.chkAudio);
            this.groupBox1.Controls.Add(this.ckVerHorariosChofer);
            this.groupBox1.Controls.Add(this.checkImprimirPantalla);
            this.groupBox1.Controls.Add(this.checkImprimirIdaYVueltaJuntas);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // chkImprimirCabecera
            // 
            resources.ApplyResources(this.chkImprimirCabecera, "chkImprimirCabecera");
            this.chkImprimirCabecera.Name = "chkImprimirCabecera";
            this.chkImprimirCabecera.UseVisualStyleBackColor = true;
            // 
            // chkVerDespachosCortados
            // 
            resources.ApplyResources(this.chkVerDespachosCortados, "chkVerDespachosCortados");
            this.chkVerDespachosCortados.Name = "chkVerDespachosCortados";
            this.chkVerDespachosCortados.UseVisualStyleBackColor = true;
            // 
            // cmbVoz
            // 
            this.cmbVoz.FormattingEnabled = true;
            resources.ApplyResources(this.cmbVoz, "cmbVoz");
            this.cmbVoz.Name = "cmbVoz";
            // 
            // lblVoz
            // 
            resources.ApplyResources(this.lblVoz, "lblVoz");
            this.lblVoz.Name = "lblVoz";
            // 
            // chkTresMinutos
            // 
            resources.ApplyResources(this.chkTresMinutos, "chkTresMinutos");
            this.chkTresMinutos.Name = "chkTresMinutos";
            this.chkTresMinutos.UseVisualStyleBackColor = true;
            this.chkTresMinutos.CheckedChanged += new System.EventHandler(this.chkTresMinutos_CheckedChanged);
            // 
            // chkCeroMinutos
            // 
            resources.ApplyResources(this.chkCeroMinutos, "chkCeroMinutos");
            this.chkCeroMinutos.Name = "chkCeroMinutos";
            this.chkCeroMinutos.UseVisualStyleBackColor = true;
            this.chkCeroMinutos.CheckedChanged += new System.EventHandler(this.chkCeroMinutos_CheckedChanged);
            // 
            // chkAudio
            // 
            resources.ApplyResources(this.chkAudio, "chkAudio");
            this.chkAudio.Name = "chkAudio";
            this.chkAudio.UseVisualStyleBackColor = true;
            this.chkAudio.CheckedChanged += new System.EventHandler(this.chkAudio_CheckedChanged);
            // 
            // frmMinutosDespacho
            // 
            this.AcceptButton = this.btnAceptar;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.CancelButton = this.btnCancelar;
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.btnAceptar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "frmMinutosDespacho";
            this.Load += new System.EventHandler(this.frmMinutosDespacho_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button btnAceptar;
        private System.Windows.Forms.Button btnCancelar;
        private System.Windows.Forms.CheckBox checkImprimirIdaYVueltaJuntas;
        private System.Windows.Forms.CheckBox ckVerHorariosChofer;
        private System.Windows.Forms.CheckBox checkImprimirPantalla;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkAudio;
        private System.Windows.Forms.CheckBox chkTresMinutos;
        private System.Windows.Forms.CheckBox chkCeroMinutos;
        private System.Windows.Forms.ComboBox cmbVoz;
        private System.Windows.Forms.Label lblVoz;
        private System.Windows.Forms.CheckBox chkVerDespachosCortados;
        private System.Windows.Forms.CheckBox chkImprimirCabecera;
    }
}
