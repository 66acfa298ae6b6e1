namespace Despacho
{
    partial class frmVistasDesconectado
    {
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblLineas = new System.Windows.Forms.Label();
            this.cboLineas = new System.Windows.Forms.ComboBox();
            this.lblHorarios = new System.Windows.Forms.Label();
            this.cboHorarios = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblAviso = new System.Windows.Forms.Label();
            this.dgvVistas = new System.Windows.Forms.DataGridView();
            this.btnSalir = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVistas)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblLineas);
            this.groupBox1.Controls.Add(this.cboLineas);
            this.groupBox1.Controls.Add(this.lblHorarios);
            this.groupBox1.Controls.Add(this.cboHorarios);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(640, 60);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Filtro";
            // 
            // lblLineas
            // 
            this.lblLineas.AutoSize = true;
            this.lblLineas.Location = new System.Drawing.Point(12, 26);
            this.lblLineas.Name = "lblLineas";
            this.lblLineas.Text = "Línea:";
            // 
            // cboLineas
            // 
            this.cboLineas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLineas.FormattingEnabled = true;
            this.cboLineas.Location = new System.Drawing.Point(60, 23);
            this.cboLineas.Name = "cboLineas";
            this.cboLineas.Size = new System.Drawing.Size(240, 21);
            this.cboLineas.TabIndex = 0;
            this.cboLineas.SelectedIndexChanged += new System.EventHandler(this.cboLineas_SelectedIndexChanged);
            // 
            // lblHorarios
            // 
            this.lblHorarios.AutoSize = true;
            this.lblHorarios.Location = new System.Drawing.Point(320, 26);
            this.lblHorarios.Name = "lblHorarios";
            this.lblHorarios.Text = "Horario:";
            // 
            // cboHorarios
            // 
            this.cboHorarios.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboHorarios.FormattingEnabled = true;
            this.cboHorarios.Location = new System.Drawing.Point(380, 23);
            this.cboHorarios.Name = "cboHorarios";
            this.cboHorarios.Size = new System.Drawing.Size(240, 21);
            this.cboHorarios.TabIndex = 1;
            this.cboHorarios.SelectedIndexChanged += new System.EventHandler(this.cboHorarios_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblAviso);
            this.groupBox2.Controls.Add(this.dgvVistas);
            this.groupBox2.Location = new System.Drawing.Point(12, 80);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(640, 300);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Vistas (modo desconectado)";
            // 
            // lblAviso
            // 
            this.lblAviso.AutoSize = true;
            this.lblAviso.Location = new System.Drawing.Point(12, 20);
            this.lblAviso.Name = "lblAviso";
            this.lblAviso.Text = "Haga doble clic sobre una vista para despachar sin conexión.";
            // 
            // dgvVistas
            // 
            this.dgvVistas.AllowUserToAddRows = false;
            this.dgvVistas.AllowUserToDeleteRows = false;
            this.dgvVistas.Location = new System.Drawing.Point(12, 40);
            this.dgvVistas.MultiSelect = false;
            this.dgvVistas.Name = "dgvVistas";
            this.dgvVistas.ReadOnly = true;
            this.dgvVistas.RowHeadersVisible = false;
            this.dgvVistas.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvVistas.Size = new System.Drawing.Size(616, 248);
            this.dgvVistas.TabIndex = 0;
            this.dgvVistas.DoubleClick += new System.EventHandler(this.dgvVistas_DoubleClick);
            // 
            // btnSalir
            // 
            this.btnSalir.Location = new System.Drawing.Point(562, 388);
            this.btnSalir.Name = "btnSalir";
            this.btnSalir.Size = new System.Drawing.Size(90, 28);
            this.btnSalir.TabIndex = 2;
            this.btnSalir.Text = "Salir";
            this.btnSalir.UseVisualStyleBackColor = true;
            this.btnSalir.Click += new System.EventHandler(this.btnSalir_Click);
            // 
            // frmVistasDesconectado
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.ClientSize = new System.Drawing.Size(664, 428);
            this.Controls.Add(this.btnSalir);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmVistasDesconectado";
            this.Text = "Vistas - Despacho desconectado";
            this.Load += new System.EventHandler(this.frmVistasDesconectado_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVistas)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblLineas;
        private System.Windows.Forms.ComboBox cboLineas;
        private System.Windows.Forms.Label lblHorarios;
        private System.Windows.Forms.ComboBox cboHorarios;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblAviso;
        private System.Windows.Forms.DataGridView dgvVistas;
        private System.Windows.Forms.Button btnSalir;
    }
}
