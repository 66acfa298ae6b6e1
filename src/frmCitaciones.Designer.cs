namespace Despacho
{
    partial class frmCitaciones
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.cboChoferes = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dtpInicio = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.dtpFinalizacion = new System.Windows.Forms.DateTimePicker();
            this.dgvMediasVueltas = new System.Windows.Forms.DataGridView();
            this.DescripcionServicio = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.identificadorVehiculo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descripcionBandera = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fechaHoraSalida = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fechaHoraLlegada = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.estado = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.codigoEstadoDespacho = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnGuardar = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.cboCitaciones = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMediasVueltas)).BeginInit();
            this.SuspendLayout();
            // 
            // cboChoferes
            // 
            this.cboChoferes.FormattingEnabled = true;
            this.cboChoferes.Location = new System.Drawing.Point(58, 23);
            this.cboChoferes.Name = "cboChoferes";
            this.cboChoferes.Size = new System.Drawing.Size(202, 21);
            this.cboChoferes.TabIndex = 0;
            this.cboChoferes.SelectedIndexChanged += new System.EventHandler(this.cboChoferes_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Chofer:";
            // 
            // dtpInicio
            // 
            this.dtpInicio.Location = new System.Drawing.Point(58, 66);
            this.dtpInicio.Name = "dtpInicio";
            this.dtpInicio.Size = new System.Drawing.Size(202, 20);
            this.dtpInicio.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(17, 72);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Inicio:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(285, 72);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Finalizacion:";
            // 
            // dtpFinalizacion
            // 
            this.dtpFinalizacion.Location = new System.Drawing.Point(356, 66);
            this.dtpFinalizacion.Name = "dtpFinalizacion";
            this.dtpFinalizacion.Size = new System.Drawing.Size(277, 20);
            this.dtpFinalizacion.TabIndex = 5;
            // 
            // dgvMediasVueltas
            // 
            this.dgvMediasVueltas.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMediasVueltas.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DescripcionServicio,
            this.identificadorVehiculo,
            this.descripcionBandera,
            this.fechaHoraSalida,
            this.fechaHoraLlegada,
            this.estado,
            this.codigoEstadoDespacho});
            this.dgvMediasVueltas.Location = new System.Drawing.Point(20, 107);
            this.dgvMediasVueltas.Name = "dgvMediasVueltas";
            this.dgvMediasVueltas.Size = new System.Drawing.Size(832, 366);
            this.dgvMediasVueltas.TabIndex = 6;
            // 
            // DescripcionServicio
            // 
            this.DescripcionServicio.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.DescripcionServicio.DataPropertyName = "descripcionServicio";
            this.DescripcionServicio.HeaderText = "Servicio";
            this.DescripcionServicio.Name = "DescripcionServicio";
            this.DescripcionServicio.ReadOnly = true;
            this.DescripcionServicio.Width = 70;
            // 
            // identificadorVehiculo
            // 
            this.identificadorVehiculo.DataPropertyName = "identificadorVehiculo";
            this.identificadorVehiculo.HeaderText = "Colectivo";
            this.identificadorVehiculo.Name = "identificadorVehiculo";
            this.identificadorVehiculo.ReadOnly = true;
            // 
            // descripcionBandera
            // 
            this.descripcionBandera.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.descripcionBandera.DataPropertyName = "abreviaturaBandera";
            this.descripcionBandera.HeaderText = "Bandera";
            this.descripcionBandera.Name = "descripcionBandera";
            this.descripcionBandera.ReadOnly = true;
            // 
            // fechaHoraSalida
            // 
            this.fechaHoraSalida.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.fechaHoraSalida.DataPropertyName = "fechaHoraSalida";
            this.fechaHoraSalida.HeaderText = "Salida";
            this.fechaHoraSalida.Name = "fechaHoraSalida";
            this.fechaHoraSalida.ReadOnly = true;
            // 
            // fechaHoraLlegada
            // 
            this.fechaHoraLlegada.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.fechaHoraLlegada.DataPropertyName = "fechaHoraLlegada";
            this.fechaHoraLlegada.HeaderText = "Llegada";
            this.fechaHoraLlegada.Name = "fechaHoraLlegada";
            this.fechaHoraLlegada.ReadOnly = true;
            // 
            // estado
            // 
            this.estado.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.estado.DataPropertyName = "estado";
            this.estado.HeaderText = "Estado";
            this.estado.Name = "estado";
            this.estado.ReadOnly = true;
            // 
            // codigoEstadoDespacho
            // 
            this.codigoEstadoDespacho.DataPropertyName = "codigoEstadoDespacho";
            this.codigoEstadoDespacho.HeaderText = "codigoEstadoDespacho";
            this.codigoEstadoDespacho.Name = "codigoEstadoDespacho";
            this.codigoEstadoDespacho.Visible = false;
            // 
            // btnGuardar
            // 
            this.btnGuardar.Location = new System.Drawing.Point(696, 491);
            this.btnGuardar.Name = "btnGuardar";
            this.btnGuardar.Size = new System.Drawing.Size(75, 23);
            this.btnGuardar.TabIndex = 7;
            this.btnGuardar.Text = "Guardar";
            this.btnGuardar.UseVisualStyleBackColor = true;
            this.btnGuardar.Click += new System.EventHandler(this.btnGuardar_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.Location = new System.Drawing.Point(777, 491);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(75, 23);
            this.btnCancelar.TabIndex = 8;
            this.btnCancelar.Text = "Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
            // 
            // cboCitaciones
            // 
            this.cboCitaciones.FormattingEnabled = true;
            this.cboCitaciones.Location = new System.Drawing.Point(356, 23);
            this.cboCitaciones.Name = "cboCitaciones";
            this.cboCitaciones.Size = new System.Drawing.Size(277, 21);
            this.cboCitaciones.TabIndex = 9;
            this.cboCitaciones.SelectedIndexChanged += new System.EventHandler(this.cboCitaciones_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(291, 26);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Citaciones:";
            // 
            // frmCitaciones
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.ClientSize = new System.Drawing.Size(879, 526);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cboCitaciones);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.btnGuardar);
            this.Controls.Add(this.dgvMediasVueltas);
            this.Controls.Add(this.dtpFinalizacion);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dtpInicio);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cboChoferes);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "frmCitaciones";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Citaciones";
            this.Load += new System.EventHandler(this.frmCitaciones_Load);
            this.Shown += new System.EventHandler(this.frmCitaciones_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMediasVueltas)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cboChoferes;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker dtpInicio;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DateTimePicker dtpFinalizacion;
        private System.Windows.Forms.DataGridView dgvMediasVueltas;
        private System.Windows.Forms.Button btnGuardar;
        private System.Windows.Forms.Button btnCancelar;
        private System.Windows.Forms.DataGridViewTextBoxColumn DescripcionServicio;
        private System.Windows.Forms.DataGridViewTextBoxColumn identificadorVehiculo;
        private System.Windows.Forms.DataGridViewTextBoxColumn descripcionBandera;
        private System.Windows.Forms.DataGridViewTextBoxColumn fechaHoraSalida;
        private System.Windows.Forms.DataGridViewTextBoxColumn fechaHoraLlegada;
        private System.Windows.Forms.DataGridViewTextBoxColumn estado;
        private System.Windows.Forms.DataGridViewTextBoxColumn codigoEstadoDespacho;
        private System.Windows.Forms.ComboBox cboCitaciones;
        private System.Windows.Forms.Label label4;
    }
}
