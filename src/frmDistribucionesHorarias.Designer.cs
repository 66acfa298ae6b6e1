namespace Despacho
{
    partial class frmDistribucionesHorarias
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDistribucionesHorarias));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dgvDistribucionesHorarias = new System.Windows.Forms.DataGridView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cboTipoDeDistribucionesHorarias = new System.Windows.Forms.ComboBox();
            this.cboBandera = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnSalir = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDistribucionesHorarias)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dgvDistribucionesHorarias);
            this.groupBox1.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // dgvDistribucionesHorarias
            // 
            this.dgvDistribucionesHorarias.AllowUserToAddRows = false;
            this.dgvDistribucionesHorarias.AllowUserToDeleteRows = false;
            this.dgvDistribucionesHorarias.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dgvDistribucionesHorarias, "dgvDistribucionesHorarias");
            this.dgvDistribucionesHorarias.MultiSelect = false;
            this.dgvDistribucionesHorarias.Name = "dgvDistribucionesHorarias";
            this.dgvDistribucionesHorarias.ReadOnly = true;
            this.dgvDistribucionesHorarias.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cboTipoDeDistribucionesHorarias);
            this.groupBox2.Controls.Add(this.cboBandera);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // cboTipoDeDistribucionesHorarias
            // 
            this.cboTipoDeDistribucionesHorarias.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTipoDeDistribucionesHorarias.FormattingEnabled = true;
            resources.ApplyResources(this.cboTipoDeDistribucionesHorarias, "cboTipoDeDistribucionesHorarias");
            this.cboTipoDeDistribucionesHorarias.Name = "cboTipoDeDistribucionesHorarias";
            this.cboTipoDeDistribucionesHorarias.SelectedIndexChanged += new System.EventHandler(this.cboTipoDeDistribucionesHorarias_SelectedIndexChanged);
            // 
            // cboBandera
            // 
            this.cboBandera.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBandera.FormattingEnabled = true;
            resources.ApplyResources(this.cboBandera, "cboBandera");
            this.cboBandera.Name = "cboBandera";
            this.cboBandera.SelectedIndexChanged += new System.EventHandler(this.cboBandera_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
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
            // frmDistribucionesHorarias
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.Controls.Add(this.btnSalir);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "frmDistribucionesHorarias";
            this.Load += new System.EventHandler(this.frmDistribucionesHorarias_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDistribucionesHorarias)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.DataGridView dgvDistribucionesHorarias;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox cboTipoDeDistribucionesHorarias;
        private System.Windows.Forms.ComboBox cboBandera;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        internal System.Windows.Forms.Button btnSalir;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
