using System;
using BibliotecaDespacho;
using System.Windows.Forms;
using System.Speech.Synthesis;

namespace Despacho
{
    public partial class frmDespachoVencido : Form
    {

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDespachoVencido));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.GroupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cboBanderaPorVistaRegreso = new System.Windows.Forms.ComboBox();
            this.cboTipoDeDistribucionHorariaVistaRegreso = new System.Windows.Forms.ComboBox();
            this.txtSalidaReg = new System.Windows.Forms.MaskedTextBox();
            this.txtDurRegreso = new System.Windows.Forms.TextBox();
            this.lblEspera = new System.Windows.Forms.Label();
            this.Label12 = new System.Windows.Forms.Label();
            this.chkRegreso = new System.Windows.Forms.CheckBox();
            this.Label11 = new System.Windows.Forms.Label();
            this.txtEspera = new System.Windows.Forms.TextBox();
            this.Label10 = new System.Windows.Forms.Label();
            this.Label9 = new System.Windows.Forms.Label();
            this.cboServicios = new System.Windows.Forms.ComboBox();
            this.cboChofer = new System.Windows.Forms.ComboBox();
            this.txtIdentificador = new System.Windows.Forms.TextBox();
            this.Label7 = new System.Windows.Forms.Label();
            this.txtDuracion = new System.Windows.Forms.TextBox();
            this.btnCrearMV = new System.Windows.Forms.Button();
            this.txtLlegada = new System.Windows.Forms.MaskedTextBox();
            this.Label6 = new System.Windows.Forms.Label();
            this.txtSectorComun = new System.Windows.Forms.MaskedTextBox();
            this.Label5 = new System.Windows.Forms.Label();
            this.txtSale = new System.Windows.Forms.MaskedTextBox();
            this.lblSalida = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.cboTipoDeDistribucionHorariaVista = new System.Windows.Forms.ComboBox();
            this.Label2 = new System.Windows.Forms.Label();
            this.cboBanderaPorVista = new System.Windows.Forms.ComboBox();
            this.lblBandera = new System.Windows.Forms.Label();
            this.Label8 = new System.Windows.Forms.Label();
            this.GroupBox3 = new System.Windows.Forms.GroupBox();
            this.checkSoloIdas = new System.Windows.Forms.CheckBox();
            this.chkVerDiaCompleto = new System.Windows.Forms.CheckBox();
            this.checkHoraProxima = new System.Windows.Forms.CheckBox();
            this.checkFrecuenciaMaxima = new System.Windows.Forms.CheckBox();
            this.checkCompletarSalida = new System.Windows.Forms.CheckBox();
            this.chkImprimir = new System.Windows.Forms.CheckBox();
            this.checkSeleccionFecha = new System.Windows.Forms.CheckBox();
            this.ckCargaDuracionAutomatica_ = new System.Windows.Forms.CheckBox();
            this.ckValidacionMediaVuelta = new System.Windows.Forms.CheckBox();
            this.lblDate = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dgvMediasVueltasDespachadas = new System.Windows.Forms.DataGridView();
            this.turnoDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InternoDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChoferDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SaleDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SectorComunDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LlegaDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DuracionDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TipoDistHorariaDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.reImprimirDespachadas = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.timerReloj = new System.Windows.Forms.Timer(this.components);
            this.timerADespachar = new System.Windows.Forms.Timer(this.components);
            this.timerDespachadas = new System.Windows.Forms.Timer(this.components);
            this.cmsReimpresion = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.TTGuardar = new System.Windows.Forms.ToolTip(this.components);
            this.btnEditar = new System.Windows.Forms.Button();
            this.btnNuevo = new System.Windows.Forms.Button();
            this.btnEliminarDespachadas = new System.Windows.Forms.Button();
            this.TTNuevo = new System.Windows.Forms.ToolTip(this.components);
            this.TTEditar = new System.Windows.Forms.ToolTip(this.components);
            this.TTEliminar = new System.Windows.Forms.ToolTip(this.components);
            this.timerSonido = new System.Windows.Forms.Timer(this.components);
            this.GroupBox1.SuspendLayout();
            this.GroupBox2.SuspendLayout();
            this.GroupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMediasVueltasDespachadas)).BeginInit();
            this.cmsReimpresion.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupBox1
            // 
            resources.ApplyResources(this.GroupBox1, "GroupBox1");
            this.GroupBox1.Controls.Add(this.GroupBox2);
            this.GroupBox1.Controls.Add(this.Label9);
            this.GroupBox1.Controls.Add(this.cboServicios);
            this.GroupBox1.Controls.Add(this.cboChofer);
            this.GroupBox1.Controls.Add(this.txtIdentificador);
            this.GroupBox1.Controls.Add(this.Label7);
            this.GroupBox1.Controls.Add(this.txtDuracion);
            this.GroupBox1.Controls.Add(this.btnCrearMV);
            this.GroupBox1.Controls.Add(this.txtLlegada);
            this.GroupBox1.Controls.Add(this.Label6);
            this.GroupBox1.Controls.Add(this.txtSectorComun);
            this.GroupBox1.Controls.Add(this.Label5);
            this.GroupBox1.Controls.Add(this.txtSale);
            this.GroupBox1.Controls.Add(this.lblSalida);
            this.GroupBox1.Controls.Add(this.Label3);
            this.GroupBox1.Controls.Add(this.cboTipoDeDistribucionHorariaVista);
            this.GroupBox1.Controls.Add(this.Label2);
            this.GroupBox1.Controls.Add(this.cboBanderaPorVista);
            this.GroupBox1.Controls.Add(this.lblBandera);
            this.GroupBox1.Controls.Add(this.Label8);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.TabStop = false;
            // 
            // GroupBox2
            // 
            resources.ApplyResources(this.GroupBox2, "GroupBox2");
            this.GroupBox2.Controls.Add(this.label1);
            this.GroupBox2.Controls.Add(this.cboBanderaPorVistaRegreso);
            this.GroupBox2.Controls.Add(this.cboTipoDeDistribucionHorariaVistaRegreso);
            this.GroupBox2.Controls.Add(this.txtSalidaReg);
            this.GroupBox2.Controls.Add(this.txtDurRegreso);
            this.GroupBox2.Controls.Add(this.lblEspera);
            this.GroupBox2.Controls.Add(this.Label12);
            this.GroupBox2.Controls.Add(this.chkRegreso);
            this.GroupBox2.Controls.Add(this.Label11);
            this.GroupBox2.Controls.Add(this.txtEspera);
            this.GroupBox2.Controls.Add(this.Label10);
            this.GroupBox2.Name = "GroupBox2";
            this.GroupBox2.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cboBanderaPorVistaRegreso
            // 
            this.cboBanderaPorVistaRegreso.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboBanderaPorVistaRegreso.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cboBanderaPorVistaRegreso.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboBanderaPorVistaRegreso, "cboBanderaPorVistaRegreso");
            this.cboBanderaPorVistaRegreso.FormattingEnabled = true;
            this.cboBanderaPorVistaRegreso.Name = "cboBanderaPorVistaRegreso";
            this.cboBanderaPorVistaRegreso.SelectedIndexChanged += new System.EventHandler(this.cboBanderaPorVistaRegreso_SelectedIndexChanged);
            this.cboBanderaPorVistaRegreso.Validating += new System.ComponentModel.CancelEventHandler(this.cboBanderaPorVistaRegreso_Validating);
            // 
            // cboTipoDeDistribucionHorariaVistaRegreso
            // 
            this.cboTipoDeDistribucionHorariaVistaRegreso.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboTipoDeDistribucionHorariaVistaRegreso.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cboTipoDeDistribucionHorariaVistaRegreso.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboTipoDeDistribucionHorariaVistaRegreso, "cboTipoDeDistribucionHorariaVistaRegreso");
            this.cboTipoDeDistribucionHorariaVistaRegreso.FormattingEnabled = true;
            this.cboTipoDeDistribucionHorariaVistaRegreso.Name = "cboTipoDeDistribucionHorariaVistaRegreso";
            this.cboTipoDeDistribucionHorariaVistaRegreso.SelectedIndexChanged += new System.EventHandler(this.cboTipoDeDistribucionHorariaVistaRegreso_SelectedIndexChanged);
            // 
            // txtSalidaReg
            // 
            this.txtSalidaReg.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.txtSalidaReg, "txtSalidaReg");
            this.txtSalidaReg.Name = "txtSalidaReg";
            this.txtSalidaReg.ValidatingType = typeof(System.DateTime);
            this.txtSalidaReg.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSalidaReg_KeyPress);
            this.txtSalidaReg.Validating += new System.ComponentModel.CancelEventHandler(this.txtSalidaReg_Validating);
            // 
            // txtDurRegreso
            // 
            this.txtDurRegreso.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.txtDurRegreso, "txtDurRegreso");
            this.txtDurRegreso.Name = "txtDurRegreso";
            this.txtDurRegreso.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDurRegreso_KeyPress);
            this.txtDurRegreso.Validating += new System.ComponentModel.CancelEventHandler(this.txtDurRegreso_Validating);
            // 
            // lblEspera
            // 
            resources.ApplyResources(this.lblEspera, "lblEspera");
            this.lblEspera.Name = "lblEspera";
            // 
            // Label12
            // 
            resources.ApplyResources(this.Label12, "Label12");
            this.Label12.Name = "Label12";
            // 
            // chkRegreso
            // 
            resources.ApplyResources(this.chkRegreso, "chkRegreso");
            this.chkRegreso.Name = "chkRegreso";
            this.chkRegreso.UseVisualStyleBackColor = true;
            this.chkRegreso.CheckedChanged += new System.EventHandler(this.chkRegreso_CheckedChanged);
            this.chkRegreso.Validating += new System.ComponentModel.CancelEventHandler(this.chkRegreso_Validating);
            // 
            // Label11
            // 
            resources.ApplyResources(this.Label11, "Label11");
            this.Label11.Name = "Label11";
            // 
            // txtEspera
            // 
            this.txtEspera.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.txtEspera, "txtEspera");
            this.txtEspera.Name = "txtEspera";
            this.txtEspera.TextChanged += new System.EventHandler(this.txtEspera_TextChanged);
            this.txtEspera.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtEspera_KeyPress);
            this.txtEspera.Validating += new System.ComponentModel.CancelEventHandler(this.txtEspera_Validating);
            // 
            // Label10
            // 
            resources.ApplyResources(this.Label10, "Label10");
            this.Label10.Name = "Label10";
            // 
            // Label9
            // 
            resources.ApplyResources(this.Label9, "Label9");
            this.Label9.Name = "Label9";
            // 
            // cboServicios
            // 
            this.cboServicios.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboServicios.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cboServicios.BackColor = System.Drawing.Color.White;
            this.cboServicios.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboServicios, "cboServicios");
            this.cboServicios.FormattingEnabled = true;
            this.cboServicios.Name = "cboServicios";
            // 
            // cboChofer
            // 
            this.cboChofer.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cboChofer.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cboChofer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboChofer, "cboChofer");
            this.cboChofer.FormattingEnabled = true;
            this.cboChofer.Name = "cboChofer";
            this.cboChofer.SelectedIndexChanged += new System.EventHandler(this.cboChofer_SelectedIndexChanged);
            // 
            // txtIdentificador
            // 
            resources.ApplyResources(this.txtIdentificador, "txtIdentificador");
            this.txtIdentificador.Name = "txtIdentificador";
            this.txtIdentificador.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIdentificador_KeyPress);
            this.txtIdentificador.Validating += new System.ComponentModel.CancelEventHandler(this.txtIdentificador_Validating);
            // 
            // Label7
            // 
            resources.ApplyResources(this.Label7, "Label7");
            this.Label7.Name = "Label7";
            // 
            // txtDuracion
            // 
            resources.ApplyResources(this.txtDuracion, "txtDuracion");
            this.txtDuracion.Name = "txtDuracion";
            this.txtDuracion.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDuracion_KeyPress);
            this.txtDuracion.Validating += new System.ComponentModel.CancelEventHandler(this.txtDuracion_Validating);
            // 
            // btnCrearMV
            // 
            resources.ApplyResources(this.btnCrearMV, "btnCrearMV");
            this.btnCrearMV.Image = Despacho.Properties.Resources.icono_guardar;
            this.btnCrearMV.Name = "btnCrearMV";
            this.btnCrearMV.Tag = "";
            this.btnCrearMV.UseVisualStyleBackColor = true;
            this.btnCrearMV.Click += new System.EventHandler(this.btnCrearMV_Click);
            this.btnCrearMV.MouseHover += new System.EventHandler(this.btnCrearMV_MouseHover);
            // 
            // txtLlegada
            // 
            resources.ApplyResources(this.txtLlegada, "txtLlegada");
            this.txtLlegada.Name = "txtLlegada";
            this.txtLlegada.TabStop = false;
            this.txtLlegada.ValidatingType = typeof(System.DateTime);
            // 
            // Label6
            // 
            resources.ApplyResources(this.Label6, "Label6");
            this.Label6.Name = "Label6";
            // 
            // txtSectorComun
            // 
            resources.ApplyResources(this.txtSectorComun, "txtSectorComun");
            this.txtSectorComun.Name = "txtSectorComun";
            this.txtSectorComun.TabStop = false;
            this.txtSectorComun.ValidatingType = typeof(System.DateTime);
            this.txtSectorComun.Validating += new System.ComponentModel.CancelEventHandler(this.txtSectorComun_Validating);
            // 
            // Label5
            // 
            resources.ApplyResources(this.Label5, "Label5");
            this.Label5.Name = "Label5";
            // 
            // txtSale
            // 
            resources.ApplyResources(this.txtSale, "txtSale");
            this.txtSale.Name = "txtSale";
            this.txtSale.ValidatingType = typeof(System.DateTime);
            this.txtSale.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSale_KeyPress);
            this.txtSale.Validating += new System.ComponentModel.CancelEventHandler(this.txtSale_Validating);
            // 
            // lblSalida
            // 
            resources.ApplyResources(this.lblSalida, "lblSalida");
            this.lblSalida.Name = "lblSalida";
            // 
            // Label3
            // 
            resources.ApplyResources(this.Label3, "Label3");
            this.Label3.Name = "Label3";
            // 
            // cboTipoDeDistribucionHorariaVista
            // 
            this.cboTipoDeDistribucionHorariaVista.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboTipoDeDistribucionHorariaVista.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cboTipoDeDistribucionHorariaVista.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboTipoDeDistribucionHorariaVista, "cboTipoDeDistribucionHorariaVista");
            this.cboTipoDeDistribucionHorariaVista.FormattingEnabled = true;
            this.cboTipoDeDistribucionHorariaVista.Name = "cboTipoDeDistribucionHorariaVista";
            this.cboTipoDeDistribucionHorariaVista.SelectedIndexChanged += new System.EventHandler(this.cboTipoDeDistribucionHorariaVista_SelectedIndexChanged);
            // 
            // Label2
            // 
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.Name = "Label2";
            // 
            // cboBanderaPorVista
            // 
            this.cboBanderaPorVista.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboBanderaPorVista.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cboBanderaPorVista.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboBanderaPorVista, "cboBanderaPorVista");
            this.cboBanderaPorVista.FormattingEnabled = true;
            this.cboBanderaPorVista.Name = "cboBanderaPorVista";
            this.cboBanderaPorVista.SelectedIndexChanged += new System.EventHandler(this.cboBanderaPorVista_SelectedIndexChanged);
            // 
            // lblBandera
            // 
            resources.ApplyResources(this.lblBandera, "lblBandera");
            this.lblBandera.Name = "lblBandera";
            // 
            // Label8
            // 
            resources.ApplyResources(this.Label8, "Label8");
            this.Label8.Name = "Label8";
            // 
            // GroupBox3
            // 
            resources.ApplyResources(this.GroupBox3, "GroupBox3");
            this.GroupBox3.Controls.Add(this.checkSoloIdas);
            this.GroupBox3.Controls.Add(this.chkVerDiaCompleto);
            this.GroupBox3.Controls.Add(this.checkHoraProxima);
            this.GroupBox3.Controls.Add(this.checkFrecuenciaMaxima);
            this.GroupBox3.Controls.Add(this.checkCompletarSalida);
            this.GroupBox3.Controls.Add(this.chkImprimir);
            this.GroupBox3.Controls.Add(this.checkSeleccionFecha);
            this.GroupBox3.Controls.Add(this.ckCargaDuracionAutomatica_);
            this.GroupBox3.Controls.Add(this.ckValidacionMediaVuelta);
            this.GroupBox3.Controls.Add(this.lblDate);
            this.GroupBox3.Controls.Add(this.panel1);
            this.GroupBox3.Name = "GroupBox3";
            this.GroupBox3.TabStop = false;
            this.GroupBox3.Enter += new System.EventHandler(this.GroupBox3_Enter);
            // 
            // checkSoloIdas
            // 
            resources.ApplyResources(this.checkSoloIdas, "checkSoloIdas");
            this.checkSoloIdas.Name = "checkSoloIdas";
            this.checkSoloIdas.UseVisualStyleBackColor = true;
            this.checkSoloIdas.CheckedChanged += new System.EventHandler(this.checkSoloIdas_CheckedChanged);
            // 
            // chkVerDiaCompleto
            // 
            resources.ApplyResources(this.chkVerDiaCompleto, "chkVerDiaCompleto");
            this.chkVerDiaCompleto.Name = "chkVerDiaCompleto";
            this.chkVerDiaCompleto.UseVisualStyleBackColor = true;
            this.chkVerDiaCompleto.CheckedChanged += new System.EventHandler(this.chkVerDiaCompleto_CheckedChanged);
            // 
            // checkHoraProxima
            // 
            resources.ApplyResources(this.checkHoraProxima, "checkHoraProxima");
            this.checkHoraProxima.Name = "checkHoraProxima";
            this.checkHoraProxima.UseVisualStyleBackColor = true;
            this.checkHoraProxima.CheckedChanged += new System.EventHandler(this.checkHoraProxima_CheckedChanged);
            // 
            // checkFrecuenciaMaxima
            // 
            resources.ApplyResources(this.checkFrecuenciaMaxima, "checkFrecuenciaMaxima");
            this.checkFrecuenciaMaxima.Name = "checkFrecuenciaMaxima";
            this.checkFrecuenciaMaxima.UseVisualStyleBackColor = true;
            this.checkFrecuenciaMaxima.CheckedChanged += new System.EventHandler(this.checkFrecuenciaMaxima_CheckedChanged);
            // 
            // checkCompletarSalida
            // 
            resources.ApplyResources(this.checkCompletarSalida, "checkCompletarSalida");
            this.checkCompletarSalida.Name = "checkCompletarSalida";
            this.checkCompletarSalida.UseVisualStyleBackColor = true;
            this.checkCompletarSalida.CheckedChanged += new System.EventHandler(this.checkCompletarSalida_CheckedChanged);
            // 
            // chkImprimir
            // 
            resources.ApplyResources(this.chkImprimir, "chkImprimir");
            this.chkImprimir.Name = "chkImprimir";
            this.chkImprimir.UseVisualStyleBackColor = true;
            this.chkImprimir.CheckedChanged += new System.EventHandler(this.chkImprimir_CheckedChanged);
            // 
            // checkSeleccionFecha
            // 
            resources.ApplyResources(this.checkSeleccionFecha, "checkSeleccionFecha");
            this.checkSeleccionFecha.Name = "checkSeleccionFecha";
            this.checkSeleccionFecha.UseVisualStyleBackColor = true;
            this.checkSeleccionFecha.CheckedChanged += new System.EventHandler(this.checkSeleccionFecha_CheckedChanged);
            // 
            // ckCargaDuracionAutomatica_
            // 
            resources.ApplyResources(this.ckCargaDuracionAutomatica_, "ckCargaDuracionAutomatica_");
            this.ckCargaDuracionAutomatica_.Name = "ckCargaDuracionAutomatica_";
            this.ckCargaDuracionAutomatica_.UseVisualStyleBackColor = true;
            this.ckCargaDuracionAutomatica_.CheckedChanged += new System.EventHandler(this.ckCargaDuracionAutomatica__CheckedChanged);
            // 
            // ckValidacionMediaVuelta
            // 
            resources.ApplyResources(this.ckValidacionMediaVuelta, "ckValidacionMediaVuelta");
            this.ckValidacionMediaVuelta.Name = "ckValidacionMediaVuelta";
            this.ckValidacionMediaVuelta.UseVisualStyleBackColor = true;
            this.ckValidacionMediaVuelta.CheckedChanged += new System.EventHandler(this.ckValidacionMediaVuelta_CheckedChanged);
            // 
            // lblDate
            // 
            resources.ApplyResources(this.lblDate, "lblDate");
            this.lblDate.ForeColor = System.Drawing.Color.Red;
            this.lblDate.Name = "lblDate";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // dgvMediasVueltasDespachadas
            // 
            this.dgvMediasVueltasDespachadas.AllowUserToAddRows = false;
            this.dgvMediasVueltasDespachadas.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dgvMediasVueltasDespachadas, "dgvMediasVueltasDespachadas");
            this.dgvMediasVueltasDespachadas.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvMediasVueltasDespachadas.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvMediasVueltasDespachadas.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMediasVueltasDespachadas.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.turnoDespachadas,
            this.InternoDespachadas,
            this.ChoferDespachadas,
            this.SaleDespachadas,
            this.SectorComunDespachadas,
            this.LlegaDespachadas,
            this.DuracionDespachadas,
            this.TipoDistHorariaDespachadas,
            this.reImprimirDespachadas});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvMediasVueltasDespachadas.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvMediasVueltasDespachadas.MultiSelect = false;
            this.dgvMediasVueltasDespachadas.Name = "dgvMediasVueltasDespachadas";
            this.dgvMediasVueltasDespachadas.ReadOnly = true;
            this.dgvMediasVueltasDespachadas.RowHeadersVisible = false;
            this.dgvMediasVueltasDespachadas.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvMediasVueltasDespachadas.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvMediasVueltasDespachadas_CellDoubleClick);
            this.dgvMediasVueltasDespachadas.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvMediasVueltasDespachadas_CellMouseClick);
            this.dgvMediasVueltasDespachadas.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvMediasVueltasDespachadas_ColumnHeaderMouseClick);
            // 
            // turnoDespachadas
            // 
            resources.ApplyResources(this.turnoDespachadas, "turnoDespachadas");
            this.turnoDespachadas.Name = "turnoDespachadas";
            this.turnoDespachadas.ReadOnly = true;
            // 
            // InternoDespachadas
            // 
            resources.ApplyResources(this.InternoDespachadas, "InternoDespachadas");
            this.InternoDespachadas.Name = "InternoDespachadas";
            this.InternoDespachadas.ReadOnly = true;
            // 
            // ChoferDespachadas
            // 
            resources.ApplyResources(this.ChoferDespachadas, "ChoferDespachadas");
            this.ChoferDespachadas.Name = "ChoferDespachadas";
            this.ChoferDespachadas.ReadOnly = true;
            // 
            // SaleDespachadas
            // 
            resources.ApplyResources(this.SaleDespachadas, "SaleDespachadas");
            this.SaleDespachadas.Name = "SaleDespachadas";
            this.SaleDespachadas.ReadOnly = true;
            // 
            // SectorComunDespachadas
            // 
            resources.ApplyResources(this.SectorComunDespachadas, "SectorComunDespachadas");
            this.SectorComunDespachadas.Name = "SectorComunDespachadas";
            this.SectorComunDespachadas.ReadOnly = true;
            // 
            // LlegaDespachadas
            // 
            resources.ApplyResources(this.LlegaDespachadas, "LlegaDespachadas");
            this.LlegaDespachadas.Name = "LlegaDespachadas";
            this.LlegaDespachadas.ReadOnly = true;
            // 
            // DuracionDespachadas
            // 
            resources.ApplyResources(this.DuracionDespachadas, "DuracionDespachadas");
            this.DuracionDespachadas.Name = "DuracionDespachadas";
            this.DuracionDespachadas.ReadOnly = true;
            // 
            // TipoDistHorariaDespachadas
            // 
            resources.ApplyResources(this.TipoDistHorariaDespachadas, "TipoDistHorariaDespachadas");
            this.TipoDistHorariaDespachadas.Name = "TipoDistHorariaDespachadas";
            this.TipoDistHorariaDespachadas.ReadOnly = true;
            // 
            // reImprimirDespachadas
            // 
            resources.ApplyResources(this.reImprimirDespachadas, "reImprimirDespachadas");
            this.reImprimirDespachadas.Name = "reImprimirDespachadas";
            this.reImprimirDespachadas.ReadOnly = true;
            this.reImprimirDespachadas.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.reImprimirDespachadas.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // timerReloj
            // 
            this.timerReloj.Enabled = true;
            this.timerReloj.Tick += new System.EventHandler(this.timerReloj_Tick);
            // 
            // timerADespachar
            // 
            this.timerADespachar.Interval = 30000;
            this.timerADespachar.Tick += new System.EventHandler(this.timerADespachar_Tick);
            // 
            // timerDespachadas
            // 
            this.timerDespachadas.Enabled = true;
            this.timerDespachadas.Interval = 300000;
            this.timerDespachadas.Tick += new System.EventHandler(this.timerDespachadas_Tick);
            // 
            // cmsReimpresion
            // 
            this.cmsReimpresion.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmi});
            this.cmsReimpresion.Name = "cmsReimpresion";
            resources.ApplyResources(this.cmsReimpresion, "cmsReimpresion");
            // 
            // tsmi
            // 
            this.tsmi.Name = "tsmi";
            resources.ApplyResources(this.tsmi, "tsmi");
            this.tsmi.Click += new System.EventHandler(this.tsmi_Click);
            // 
            // btnEditar
            // 
            this.btnEditar.Image = Despacho.Properties.Resources.icono_editar;
            resources.ApplyResources(this.btnEditar, "btnEditar");
            this.btnEditar.Name = "btnEditar";
            this.btnEditar.UseVisualStyleBackColor = true;
            this.btnEditar.Click += new System.EventHandler(this.btnEditar_Click);
            this.btnEditar.MouseHover += new System.EventHandler(this.btnEditar_MouseHover);
            // 
            // btnNuevo
            // 
            this.btnNuevo.Image = Despacho.Properties.Resources.icono_nuevo;
            resources.ApplyResources(this.btnNuevo, "btnNuevo");
            this.btnNuevo.Name = "btnNuevo";
            this.btnNuevo.UseVisualStyleBackColor = true;
            this.btnNuevo.Click += new System.EventHandler(this.btnNuevo_Click);
            this.btnNuevo.MouseHover += new System.EventHandler(this.btnNuevo_MouseHover);
            // 
            // btnEliminarDespachadas
            // 
            resources.ApplyResources(this.btnEliminarDespachadas, "btnEliminarDespachadas");
            this.btnEliminarDespachadas.Image = Despacho.Properties.Resources.icono_eliminar;
            this.btnEliminarDespachadas.Name = "btnEliminarDespachadas";
            this.btnEliminarDespachadas.UseVisualStyleBackColor = true;
            this.btnEliminarDespachadas.Click += new System.EventHandler(this.btnEliminarDespachadas_Click);
            this.btnEliminarDespachadas.MouseHover += new System.EventHandler(this.btnEliminarDespachadas_MouseHover);
            // 
            // timerSonido
            // 
            this.timerSonido.Interval = 60000;
            this.timerSonido.Tick += new System.EventHandler(this.timerSonido_Tick);
            // 
            // frmDespachoVencido
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnNuevo);
            this.Controls.Add(this.btnEditar);
            this.Controls.Add(this.btnEliminarDespachadas);
            this.Controls.Add(this.dgvMediasVueltasDespachadas);
            this.Controls.Add(this.GroupBox3);
            this.Controls.Add(this.GroupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.Name = "frmDespachoVencido";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmDespachoVencido_FormClosed);
            this.Load += new System.EventHandler(this.frmDespachoVencido_Load);
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox1.PerformLayout();
            this.GroupBox2.ResumeLayout(false);
            this.GroupBox2.PerformLayout();
            this.GroupBox3.ResumeLayout(false);
            this.GroupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMediasVueltasDespachadas)).EndInit();
            this.cmsReimpresion.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
