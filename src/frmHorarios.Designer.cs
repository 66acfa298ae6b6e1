namespace Despacho
{
    partial class frmHorarios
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

        #region Código generado por el Diseñador de Windows Forms

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHorarios));
            this.lalLineas = new System.Windows.Forms.Label();
            this.cboLineas = new System.Windows.Forms.ComboBox();
            this.dgvHorarios = new System.Windows.Forms.DataGridView();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnSalir = new System.Windows.Forms.Button();
            this.btnDistribucionesHorarias = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgvHorarios)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lalLineas
            // 
            resources.ApplyResources(this.lalLineas, "lalLineas");
            this.lalLineas.Name = "lalLineas";
            // 
            // cboLineas
            // 
            this.cboLineas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLineas.FormattingEnabled = true;
            resources.ApplyResources(this.cboLineas, "cboLineas");
            this.cboLineas.Name = "cboLineas";
            this.cboLineas.SelectedIndexChanged += new System.EventHandler(this.cboLineas_SelectedIndexChanged);
            // 
            // dgvHorarios
            // 
            this.dgvHorarios.AllowUserToAddRows = false;
            this.dgvHorarios.AllowUserToDeleteRows = false;
            this.dgvHorarios.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dgvHorarios, "dgvHorarios");
            this.dgvHorarios.MultiSelect = false;
            this.dgvHorarios.Name = "dgvHorarios";
            this.dgvHorarios.ReadOnly = true;
            this.dgvHorarios.DoubleClick += new System.EventHandler(this.dgvHorarios_DoubleClick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dgvHorarios);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnSalir);
            this.groupBox2.Controls.Add(this.btnDistribucionesHorarias);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // btnSalir
            // 
            this.btnSalir.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.btnSalir.Image = global::Despacho.Properties.Resources.flechaatras;
            resources.ApplyResources(this.btnSalir, "btnSalir");
            this.btnSalir.Name = "btnSalir";
            this.toolTip1.SetToolTip(this.btnSalir, resources.GetString("btnSalir.ToolTip"));
            this.btnSalir.UseVisualStyleBackColor = true;
            this.btnSalir.Click += new System.EventHandler(this.btnSalir_Click);
            // 
            // btnDistribucionesHorarias
            // 
            resources.ApplyResources(this.btnDistribucionesHorarias, "btnDistribucionesHorarias");
            this.btnDistribucionesHorarias.Name = "btnDistribucionesHorarias";
            this.toolTip1.SetToolTip(this.btnDistribucionesHorarias, resources.GetString("btnDistribucionesHorarias.ToolTip"));
            this.btnDistribucionesHorarias.UseVisualStyleBackColor = true;
            this.btnDistribucionesHorarias.Click += new System.EventHandler(this.btnDistribucionesHorarias_Click);
            // 
            // frmHorarios
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cboLineas);
            this.Controls.Add(this.lalLineas);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "frmHorarios";
            this.Load += new System.EventHandler(this.frmHorarios_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvHorarios)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lalLineas;
        private System.Windows.Forms.ComboBox cboLineas;
        private System.Windows.Forms.DataGridView dgvHorarios;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        internal System.Windows.Forms.Button btnSalir;
        private System.Windows.Forms.Button btnDistribucionesHorarias;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
