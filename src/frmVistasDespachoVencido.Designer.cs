using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Despacho
{
    partial class frmVistasDespachoVencido
    {
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén usando.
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
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmVistasDespachoVencido));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblHorarios = new System.Windows.Forms.Label();
            this.lblLineas = new System.Windows.Forms.Label();
            this.cboHorarios = new System.Windows.Forms.ComboBox();
            this.cboLineas = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblAviso = new System.Windows.Forms.Label();
            this.dgvVistas = new System.Windows.Forms.DataGridView();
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
            // frmVistasDespachoVencido
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmVistasDespachoVencido";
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
        private System.Windows.Forms.ComboBox cboLineas;
        private System.Windows.Forms.ComboBox cboHorarios;
        private System.Windows.Forms.Label lblHorarios;
        private System.Windows.Forms.Label lblLineas;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
