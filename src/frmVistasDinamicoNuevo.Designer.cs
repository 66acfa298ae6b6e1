namespace Despacho
{
    partial class frmVistas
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmVistas));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblHorarios = new System.Windows.Forms.Label();
            this.lblLineas = new System.Windows.Forms.Label();
            this.cboHorarios = new System.Windows.Forms.ComboBox();
            this.cboLineas = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblAviso = new System.Windows.Forms.Label();
            this.dgvVistas = new System.Windows.Forms.DataGridView();
            this.btnSalir = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVistas)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblHorarios);
            this.groupBox1.Controls.Add(this.lblLineas);
            this.groupBox1.Controls.Add(this.cboHorarios);
            this.groupBox1.Controls.Add(this.cboLineas);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // lblHorarios
            // 
            resources.ApplyResources(this.lblHorarios, "lblHorarios");
            this.lblHorarios.Name = "lblHorarios";
            // 
            // lblLineas
            // 
            resources.ApplyResources(this.lblLineas, "lblLineas");
            this.lblLineas.Name = "lblLineas";
            // 
            // cboHorarios
            // 
            this.cboHorarios.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboHorarios, "cboHorarios");
            this.cboHorarios.FormattingEnabled = true;
            this.cboHorarios.Name = "cboHorarios";
            this.cboHorarios.SelectedIndexChanged += new System.EventHandler(this.cboHorarios_SelectedIndexChanged);
            // 
            // cboLineas
            // 
            this.cboLineas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboLineas, "cboLineas");
            this.cboLineas.FormattingEnabled = true;
            this.cboLineas.Name = "cboLineas";
            this.cboLineas.SelectedIndexChanged += new System.EventHandler(this.cboLineas_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblAviso);
            this.groupBox2.Controls.Add(this.dgvVistas);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // lblAviso
            // 
            resources.ApplyResources(this.lblAviso, "lblAviso");
            this.lblAviso.Name = "lblAviso";
            // 
            // dgvVistas
            // 
            this.dgvVistas.AllowUserToAddRows = false;
            this.dgvVistas.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.dgvVistas, "dgvVistas");
            this.dgvVistas.MultiSelect = false;
            this.dgvVistas.Name = "dgvVistas";
            this.dgvVistas.ReadOnly = true;
            this.dgvVistas.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvVistas.DoubleClick += new System.EventHandler(this.dataGridView1_DoubleClick);
            // 
            // btnSalir
            // 
            this.btnSalir.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            resources.ApplyResources(this.btnSalir, "btnSalir");
            this.btnSalir.Name = "btnSalir";
            this.toolTip1.SetToolTip(this.btnSalir, resources.GetString("btnSalir.ToolTip"));
            this.btnSalir.UseVisualStyleBackColor = true;
            this.btnSalir.Click += new System.EventHandler(this.btnSalir_Click);
            // 
            // frmVistas
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.Controls.Add(this.btnSalir);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmVistas";
            this.Load += new System.EventHandler(this.frmDespacho_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVistas)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.DataGridView dgvVistas;
        internal System.Windows.Forms.Label lblAviso;
        internal System.Windows.Forms.Button btnSalir;
        private System.Windows.Forms.ComboBox cboLineas;
        private System.Windows.Forms.ComboBox cboHorarios;
        private System.Windows.Forms.Label lblHorarios;
        private System.Windows.Forms.Label lblLineas;
        private System.Windows.Forms.ToolTip toolTip1;
        private static Conexion3g conexion3g = new Conexion3g();
    }
}
