using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace Despacho
{
    public partial class frmDespachoPrincipalNuevo : Form
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Despacho.frmDespachoPrincipalNuevo));
            GroupBox1 = new System.Windows.Forms.GroupBox();
            flpFinCitacion = new System.Windows.Forms.FlowLayoutPanel();
            lbFinCitacion = new System.Windows.Forms.Label();
            dtpFinCitacion = new System.Windows.Forms.DateTimePicker();
            btnFinalizarCitacion = new System.Windows.Forms.Button();
            lblInicioCitacion = new System.Windows.Forms.Label();
            dtpInicioCitacion = new System.Windows.Forms.DateTimePicker();
            btnSalir = new System.Windows.Forms.Button();
            btnLimpiar = new System.Windows.Forms.Button();
            GroupBox2 = new System.Windows.Forms.GroupBox();
            cboBanderaPorVistaRegreso = new System.Windows.Forms.ComboBox();
            cboTipoDeDistribucionHorariaVistaRegreso = new System.Windows.Forms.ComboBox();
            txtSalidaReg = new System.Windows.Forms.MaskedTextBox();
            txtDurRegreso = new System.Windows.Forms.TextBox();
            lblEspera = new System.Windows.Forms.Label();
            Label12 = new System.Windows.Forms.Label();
            chkRegreso = new System.Windows.Forms.CheckBox();
            Label11 = new System.Windows.Forms.Label();
            txtEspera = new System.Windows.Forms.TextBox();
            Label10 = new System.Windows.Forms.Label();
            Label9 = new System.Windows.Forms.Label();
            cboServicios = new System.Windows.Forms.ComboBox();
            cboChofer = new System.Windows.Forms.ComboBox();
            txtIdentificador = new System.Windows.Forms.TextBox();
            Label7 = new System.Windows.Forms.Label();
            txtDuracion = new System.Windows.Forms.TextBox();
            btnCrearMV = new System.Windows.Forms.Button();
            txtLlegada = new System.Windows.Forms.MaskedTextBox();
            Label6 = new System.Windows.Forms.Label();
            txtSectorComun = new System.Windows.Forms.MaskedTextBox();
            Label5 = new System.Windows.Forms.Label();
            txtSale = new System.Windows.Forms.MaskedTextBox();
            lblSalida = new System.Windows.Forms.Label();
            Label3 = new System.Windows.Forms.Label();
            cboTipoDeDistribucionHorariaVista = new System.Windows.Forms.ComboBox();
            Label2 = new System.Windows.Forms.Label();
            cboBanderaPorVista = new System.Windows.Forms.ComboBox();
            lblBandera = new System.Windows.Forms.Label();
            Label8 = new System.Windows.Forms.Label();
            GroupBox3 = new System.Windows.Forms.GroupBox();
            checkSoloIdas = new System.Windows.Forms.CheckBox();
            chkVerDiaCompleto = new System.Windows.Forms.CheckBox();
            checkHoraProxima = new System.Windows.Forms.CheckBox();
            checkFrecuenciaMaxima = new System.Windows.Forms.CheckBox();
            checkCompletarSalida = new System.Windows.Forms.CheckBox();
            chkImprimir = new System.Windows.Forms.CheckBox();
            checkSeleccionFecha = new System.Windows.Forms.CheckBox();
            ckCargaDuracionAutomatica_ = new System.Windows.Forms.CheckBox();
            ckValidacionMediaVuelta = new System.Windows.Forms.CheckBox();
            lblDate = new System.Windows.Forms.Label();
            panel1 = new System.Windows.Forms.Panel();
            dgvMediasVueltasDespachadas = new System.Windows.Forms.DataGridView();
            turnoDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            InternoDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ChoferDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            SaleDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            SectorComunDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            LlegaDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            DuracionDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            TipoDistHorariaDespachadas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            reImprimirDespachadas = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            timerReloj = new System.Windows.Forms.Timer(components);
            timerADespachar = new System.Windows.Forms.Timer(components);
            timerDespachadas = new System.Windows.Forms.Timer(components);
            dgvMediasVueltasADespachar = new System.Windows.Forms.DataGridView();
            Turno = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Interno = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Chofer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Bandera = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Sale = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Llega = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Duracion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            TipoDistribucionHoraria = new System.Windows.Forms.DataGridViewTextBoxColumn();
            reImprimirADespachar = new System.Windows.Forms.DataGridViewButtonColumn();
            cmsReimpresion = new System.Windows.Forms.ContextMenuStrip(components);
            tsmi = new System.Windows.Forms.ToolStripMenuItem();
            TTGuardar = new System.Windows.Forms.ToolTip(components);
            btnEditar = new System.Windows.Forms.Button();
            btnNuevo = new System.Windows.Forms.Button();
            btnEliminarDespachadas = new System.Windows.Forms.Button();
            TTNuevo = new System.Windows.Forms.ToolTip(components);
            TTEditar = new System.Windows.Forms.ToolTip(components);
            TTEliminar = new System.Windows.Forms.ToolTip(components);
            timerSonido = new System.Windows.Forms.Timer(components);
            timerGeneracion = new System.Windows.Forms.Timer(components);
            timerActualizarVehiculos = new System.Windows.Forms.Timer(components);
            CargarNovedadesChoferes = new System.Windows.Forms.Timer(components);
            ImprimirTicketA4 = new System.Drawing.Printing.PrintDocument();
            GroupBox1.SuspendLayout();
            flpFinCitacion.SuspendLayout();
            GroupBox2.SuspendLayout();
            GroupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dgvMediasVueltasDespachadas)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dgvMediasVueltasADespachar)).BeginInit();
            cmsReimpresion.SuspendLayout();
            SuspendLayout();
            // 
            // GroupBox1
            // 
            resources.ApplyResources(GroupBox1, "GroupBox1");
            GroupBox1.Controls.Add(flpFinCitacion);
            GroupBox1.Controls.Add(lblInicioCitacion);
            GroupBox1.Controls.Add(dtpInicioCitacion);
            GroupBox1.Controls.Add(btnSalir);
            GroupBox1.Controls.Add(btnLimpiar);
            GroupBox1.Controls.Add(GroupBox2);
            GroupBox1.Controls.Add(Label9);
            GroupBox1.Controls.Add(cboServicios);
            GroupBox1.Controls.Add(cboChofer);
            GroupBox1.Controls.Add(txtIdentificador);
            GroupBox1.Controls.Add(Label7);
            GroupBox1.Controls.Add(txtDuracion);
            GroupBox1.Controls.Add(btnCrearMV);
            GroupBox1.Controls.Add(txtLlegada);
            GroupBox1.Controls.Add(Label6);
            GroupBox1.Controls.Add(txtSectorComun);
            GroupBox1.Controls.Add(Label5);
            GroupBox1.Controls.Add(txtSale);
            GroupBox1.Controls.Add(lblSalida);
            GroupBox1.Controls.Add(Label3);
            GroupBox1.Controls.Add(cboTipoDeDistribucionHorariaVista);
            GroupBox1.Controls.Add(Label2);
            GroupBox1.Controls.Add(cboBanderaPorVista);
            GroupBox1.Controls.Add(lblBandera);
            GroupBox1.Controls.Add(Label8);
            GroupBox1.Name = "GroupBox1";
            GroupBox1.TabStop = false;
            // 
            // flpFinCitacion
            // 
            flpFinCitacion.BackColor = SystemColors.GradientActiveCaption;
            flpFinCitacion.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            flpFinCitacion.Controls.Add(lbFinCitacion);
            flpFinCitacion.Controls.Add(dtpFinCitacion);
            flpFinCitacion.Controls.Add(btnFinalizarCitacion);
            resources.ApplyResources(flpFinCitacion, "flpFinCitacion");
            flpFinCitacion.Name = "flpFinCitacion";
            // 
            // lbFinCitacion
            // 
            resources.ApplyResources(lbFinCitacion, "lbFinCitacion");
            lbFinCitacion.Name = "lbFinCitacion";
            // 
            // dtpFinCitacion
            // 
            resources.ApplyResources(dtpFinCitacion, "dtpFinCitacion");
            dtpFinCitacion.Name = "dtpFinCitacion";
            // 
            // btnFinalizarCitacion
            // 
            resources.ApplyResources(btnFinalizarCitacion, "btnFinalizarCitacion");
            btnFinalizarCitacion.Name = "btnFinalizarCitacion";
            btnFinalizarCitacion.UseVisualStyleBackColor = true;
            btnFinalizarCitacion.Click += new System.EventHandler(btnFinalizarCitacion_Click);
            // 
            // lblInicioCitacion
            // 
            resources.ApplyResources(lblInicioCitacion, "lblInicioCitacion");
            lblInicioCitacion.Name = "lblInicioCitacion";
            // 
            // dtpInicioCitacion
            // 
            resources.ApplyResources(dtpInicioCitacion, "dtpInicioCitacion");
            dtpInicioCitacion.Name = "dtpInicioCitacion";
            // 
            // btnSalir
            // 
            btnSalir.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            resources.ApplyResources(btnSalir, "btnSalir");
            btnSalir.Name = "btnSalir";
            btnSalir.UseVisualStyleBackColor = true;
            btnSalir.Click += new System.EventHandler(btnSalir_Click);
            // 
            // btnLimpiar
            // 
            resources.ApplyResources(btnLimpiar, "btnLimpiar");
            btnLimpiar.Name = "btnLimpiar";
            btnLimpiar.UseVisualStyleBackColor = true;
            btnLimpiar.Click += new System.EventHandler(btnLimpiar_Click);
            // 
            // GroupBox2
            // 
            resources.ApplyResources(GroupBox2, "GroupBox2");
            GroupBox2.Controls.Add(cboBanderaPorVistaRegreso);
            GroupBox2.Controls.Add(cboTipoDeDistribucionHorariaVistaRegreso);
            GroupBox2.Controls.Add(txtSalidaReg);
            GroupBox2.Controls.Add(txtDurRegreso);
            GroupBox2.Controls.Add(lblEspera);
            GroupBox2.Controls.Add(Label12);
            GroupBox2.Controls.Add(chkRegreso);
            GroupBox2.Controls.Add(Label11);
            GroupBox2.Controls.Add(txtEspera);
            GroupBox2.Controls.Add(Label10);
            GroupBox2.Name = "GroupBox2";
            GroupBox2.TabStop = false;
            // 
            // cboBanderaPorVistaRegreso
            // 
            cboBanderaPorVistaRegreso.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            cboBanderaPorVistaRegreso.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            cboBanderaPorVistaRegreso.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(cboBanderaPorVistaRegreso, "cboBanderaPorVistaRegreso");
            cboBanderaPorVistaRegreso.FormattingEnabled = true;
            cboBanderaPorVistaRegreso.Name = "cboBanderaPorVistaRegreso";
            cboBanderaPorVistaRegreso.SelectedIndexChanged += new System.EventHandler(cboBanderaPorVistaRegreso_SelectedIndexChanged);
            cboBanderaPorVistaRegreso.Validating += new System.ComponentModel.CancelEventHandler(cboBanderaPorVistaRegreso_Validating);
            // 
            // cboTipoDeDistribucionHorariaVistaRegreso
            // 
            cboTipoDeDistribucionHorariaVistaRegreso.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            cboTipoDeDistribucionHorariaVistaRegreso.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            cboTipoDeDistribucionHorariaVistaRegreso.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(cboTipoDeDistribucionHorariaVistaRegreso, "cboTipoDeDistribucionHorariaVistaRegreso");
            cboTipoDeDistribucionHorariaVistaRegreso.FormattingEnabled = true;
            cboTipoDeDistribucionHorariaVistaRegreso.Name = "cboTipoDeDistribucionHorariaVistaRegreso";
            cboTipoDeDistribucionHorariaVistaRegreso.SelectedIndexChanged += new System.EventHandler(cboTipoDeDistribucionHorariaVistaRegreso_SelectedIndexChanged);
            // 
            // txtSalidaReg
            // 
            txtSalidaReg.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(txtSalidaReg, "txtSalidaReg");
            txtSalidaReg.Name = "txtSalidaReg";
            txtSalidaReg.ValidatingType = typeof(System.DateTime);
            txtSalidaReg.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtSalidaReg_KeyPress);
            txtSalidaReg.Validating += new System.ComponentModel.CancelEventHandler(txtSalidaReg_Validating);
            // 
            // txtDurRegreso
            // 
            txtDurRegreso.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(txtDurRegreso, "txtDurRegreso");
            txtDurRegreso.Name = "txtDurRegreso";
            txtDurRegreso.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtDurRegreso_KeyPress);
            txtDurRegreso.Validating += new System.ComponentModel.CancelEventHandler(txtDurRegreso_Validating);
            // 
            // lblEspera
            // 
            resources.ApplyResources(lblEspera, "lblEspera");
            lblEspera.Name = "lblEspera";
            // 
            // Label12
            // 
            resources.ApplyResources(Label12, "Label12");
            Label12.Name = "Label12";
            // 
            // chkRegreso
            // 
            resources.ApplyResources(chkRegreso, "chkRegreso");
            chkRegreso.Name = "chkRegreso";
            chkRegreso.UseVisualStyleBackColor = true;
            chkRegreso.CheckedChanged += new System.EventHandler(chkRegreso_CheckedChanged);
            chkRegreso.Validating += new System.ComponentModel.CancelEventHandler(chkRegreso_Validating);
            // 
            // Label11
            // 
            resources.ApplyResources(Label11, "Label11");
            Label11.Name = "Label11";
            // 
            // txtEspera
            // 
            txtEspera.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(txtEspera, "txtEspera");
            txtEspera.Name = "txtEspera";
            txtEspera.TextChanged += new System.EventHandler(txtEspera_TextChanged);
            txtEspera.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtEspera_KeyPress);
            txtEspera.Validating += new System.ComponentModel.CancelEventHandler(txtEspera_Validating);
            // 
            // Label10
            // 
            resources.ApplyResources(Label10, "Label10");
            Label10.Name = "Label10";
            // 
            // Label9
            // 
            resources.ApplyResources(Label9, "Label9");
            Label9.Name = "Label9";
            // 
            // cboServicios
            // 
            cboServicios.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            cboServicios.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            cboServicios.BackColor = System.Drawing.Color.White;
            cboServicios.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(cboServicios, "cboServicios");
            cboServicios.FormattingEnabled = true;
            cboServicios.Name = "cboServicios";
            // 
            // cboChofer
            // 
            cboChofer.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            cboChofer.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            cboChofer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(cboChofer, "cboChofer");
            cboChofer.FormattingEnabled = true;
            cboChofer.Name = "cboChofer";
            cboChofer.SelectedIndexChanged += new System.EventHandler(cboChofer_SelectedIndexChanged);
            cboChofer.TextUpdate += new System.EventHandler(cboChofer_TextUpdate);
            // 
            // txtIdentificador
            // 
            resources.ApplyResources(txtIdentificador, "txtIdentificador");
            txtIdentificador.Name = "txtIdentificador";
            txtIdentificador.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtIdentificador_KeyPress);
            txtIdentificador.Validating += new System.ComponentModel.CancelEventHandler(txtIdentificador_Validating);
            // 
            // Label7
            // 
            resources.ApplyResources(Label7, "Label7");
            Label7.Name = "Label7";
            // 
            // txtDuracion
            // 
            resources.ApplyResources(txtDuracion, "txtDuracion");
            txtDuracion.Name = "txtDuracion";
            txtDuracion.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtDuracion_KeyPress);
            txtDuracion.Validating += new System.ComponentModel.CancelEventHandler(txtDuracion_Validating);
            // 
            // btnCrearMV
            // 
            resources.ApplyResources(btnCrearMV, "btnCrearMV");
            btnCrearMV.Name = "btnCrearMV";
            btnCrearMV.Tag = "";
            btnCrearMV.UseVisualStyleBackColor = true;
            btnCrearMV.Click += new System.EventHandler(btnCrearMV_Click);
            btnCrearMV.MouseHover += new System.EventHandler(btnCrearMV_MouseHover);
            // 
            // txtLlegada
            // 
            resources.ApplyResources(txtLlegada, "txtLlegada");
            txtLlegada.Name = "txtLlegada";
            txtLlegada.TabStop = false;
            txtLlegada.ValidatingType = typeof(System.DateTime);
            // 
            // Label6
            // 
            resources.ApplyResources(Label6, "Label6");
            Label6.Name = "Label6";
            // 
            // txtSectorComun
            // 
            resources.ApplyResources(txtSectorComun, "txtSectorComun");
            txtSectorComun.Name = "txtSectorComun";
            txtSectorComun.TabStop = false;
            txtSectorComun.ValidatingType = typeof(System.DateTime);
            txtSectorComun.Validating += new System.ComponentModel.CancelEventHandler(txtSectorComun_Validating);
            // 
            // Label5
            // 
            resources.ApplyResources(Label5, "Label5");
            Label5.Name = "Label5";
            // 
            // txtSale
            // 
            resources.ApplyResources(txtSale, "txtSale");
            txtSale.Name = "txtSale";
            txtSale.ValidatingType = typeof(System.DateTime);
            txtSale.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtSale_KeyPress);
            txtSale.Validating += new System.ComponentModel.CancelEventHandler(txtSale_Validating);
            // 
            // lblSalida
            // 
            resources.ApplyResources(lblSalida, "lblSalida");
            lblSalida.Name = "lblSalida";
            // 
            // Label3
            // 
            resources.ApplyResources(Label3, "Label3");
            Label3.Name = "Label3";
            // 
            // cboTipoDeDistribucionHorariaVista
            // 
            cboTipoDeDistribucionHorariaVista.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            cboTipoDeDistribucionHorariaVista.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            cboTipoDeDistribucionHorariaVista.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(cboTipoDeDistribucionHorariaVista, "cboTipoDeDistribucionHorariaVista");
            cboTipoDeDistribucionHorariaVista.FormattingEnabled = true;
            cboTipoDeDistribucionHorariaVista.Name = "cboTipoDeDistribucionHorariaVista";
            cboTipoDeDistribucionHorariaVista.SelectedIndexChanged += new System.EventHandler(cboTipoDeDistribucionHorariaVista_SelectedIndexChanged);
            // 
            // Label2
            // 
            resources.ApplyResources(Label2, "Label2");
            Label2.Name = "Label2";
            // 
            // cboBanderaPorVista
            // 
            cboBanderaPorVista.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            cboBanderaPorVista.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            cboBanderaPorVista.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(cboBanderaPorVista, "cboBanderaPorVista");
            cboBanderaPorVista.FormattingEnabled = true;
            cboBanderaPorVista.Name = "cboBanderaPorVista";
            cboBanderaPorVista.SelectedIndexChanged += new System.EventHandler(cboBanderaPorVista_SelectedIndexChanged);
            // 
            // lblBandera
            // 
            resources.ApplyResources(lblBandera, "lblBandera");
            lblBandera.Name = "lblBandera";
            // 
            // Label8
            // 
            resources.ApplyResources(Label8, "Label8");
            Label8.Name = "Label8";
            // 
            // GroupBox3
            // 
            resources.ApplyResources(GroupBox3, "GroupBox3");
            GroupBox3.Controls.Add(checkSoloIdas);
            GroupBox3.Controls.Add(chkVerDiaCompleto);
            GroupBox3.Controls.Add(checkHoraProxima);
            GroupBox3.Controls.Add(checkFrecuenciaMaxima);
            GroupBox3.Controls.Add(checkCompletarSalida);
            GroupBox3.Controls.Add(chkImprimir);
            GroupBox3.Controls.Add(checkSeleccionFecha);
            GroupBox3.Controls.Add(ckCargaDuracionAutomatica_);
            GroupBox3.Controls.Add(ckValidacionMediaVuelta);
            GroupBox3.Controls.Add(lblDate);
            GroupBox3.Controls.Add(panel1);
            GroupBox3.Name = "GroupBox3";
            GroupBox3.TabStop = false;
            GroupBox3.Enter += new System.EventHandler(GroupBox3_Enter);
            // 
            // checkSoloIdas
            // 
            resources.ApplyResources(checkSoloIdas, "checkSoloIdas");
            checkSoloIdas.Name = "checkSoloIdas";
            checkSoloIdas.UseVisualStyleBackColor = true;
            checkSoloIdas.CheckedChanged += new System.EventHandler(checkSoloIdas_CheckedChanged);
            // 
            // chkVerDiaCompleto
            // 
            resources.ApplyResources(chkVerDiaCompleto, "chkVerDiaCompleto");
            chkVerDiaCompleto.Name = "chkVerDiaCompleto";
            chkVerDiaCompleto.UseVisualStyleBackColor = true;
            chkVerDiaCompleto.CheckedChanged += new System.EventHandler(chkVerDiaCompleto_CheckedChanged);
            // 
            // checkHoraProxima
            // 
            resources.ApplyResources(checkHoraProxima, "checkHoraProxima");
            checkHoraProxima.Name = "checkHoraProxima";
            checkHoraProxima.UseVisualStyleBackColor = true;
            checkHoraProxima.CheckedChanged += new System.EventHandler(checkHoraProxima_CheckedChanged);
            // 
            // checkFrecuenciaMaxima
            // 
            resources.ApplyResources(checkFrecuenciaMaxima, "checkFrecuenciaMaxima");
            checkFrecuenciaMaxima.Name = "checkFrecuenciaMaxima";
            checkFrecuenciaMaxima.UseVisualStyleBackColor = true;
            checkFrecuenciaMaxima.CheckedChanged += new System.EventHandler(checkFrecuenciaMaxima_CheckedChanged);
            // 
            // checkCompletarSalida
            // 
            resources.ApplyResources(checkCompletarSalida, "checkCompletarSalida");
            checkCompletarSalida.Name = "checkCompletarSalida";
            checkCompletarSalida.UseVisualStyleBackColor = true;
            checkCompletarSalida.CheckedChanged += new System.EventHandler(checkCompletarSalida_CheckedChanged);
            // 
            // chkImprimir
            // 
            resources.ApplyResources(chkImprimir, "chkImprimir");
            chkImprimir.Name = "chkImprimir";
            chkImprimir.UseVisualStyleBackColor = true;
            chkImprimir.CheckedChanged += new System.EventHandler(chkImprimir_CheckedChanged);
            // 
            // checkSeleccionFecha
            // 
            resources.ApplyResources(checkSeleccionFecha, "checkSeleccionFecha");
            checkSeleccionFecha.Name = "checkSeleccionFecha";
            checkSeleccionFecha.UseVisualStyleBackColor = true;
            checkSeleccionFecha.CheckedChanged += new System.EventHandler(checkSeleccionFecha_CheckedChanged);
            // 
            // ckCargaDuracionAutomatica_
            // 
            resources.ApplyResources(ckCargaDuracionAutomatica_, "ckCargaDuracionAutomatica_");
            ckCargaDuracionAutomatica_.Name = "ckCargaDuracionAutomatica_";
            ckCargaDuracionAutomatica_.UseVisualStyleBackColor = true;
            ckCargaDuracionAutomatica_.CheckedChanged += new System.EventHandler(ckCargaDuracionAutomatica__CheckedChanged);
            // 
            // ckValidacionMediaVuelta
            // 
            resources.ApplyResources(ckValidacionMediaVuelta, "ckValidacionMediaVuelta");
            ckValidacionMediaVuelta.Name = "ckValidacionMediaVuelta";
            ckValidacionMediaVuelta.UseVisualStyleBackColor = true;
            ckValidacionMediaVuelta.CheckedChanged += new System.EventHandler(ckValidacionMediaVuelta_CheckedChanged);
            // 
            // lblDate
            // 
            resources.ApplyResources(lblDate, "lblDate");
            lblDate.ForeColor = System.Drawing.Color.Red;
            lblDate.Name = "lblDate";
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // dgvMediasVueltasDespachadas
            // 
            dgvMediasVueltasDespachadas.AllowUserToAddRows = false;
            dgvMediasVueltasDespachadas.AllowUserToDeleteRows = false;
            resources.ApplyResources(dgvMediasVueltasDespachadas, "dgvMediasVueltasDespachadas");
            dgvMediasVueltasDespachadas.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvMediasVueltasDespachadas.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvMediasVueltasDespachadas.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvMediasVueltasDespachadas.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { turnoDespachadas, InternoDespachadas, ChoferDespachadas, SaleDespachadas, SectorComunDespachadas, LlegaDespachadas, DuracionDespachadas, TipoDistHorariaDespachadas, reImprimirDespachadas });
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvMediasVueltasDespachadas.DefaultCellStyle = dataGridViewCellStyle2;
            dgvMediasVueltasDespachadas.MultiSelect = false;
            dgvMediasVueltasDespachadas.Name = "dgvMediasVueltasDespachadas";
            dgvMediasVueltasDespachadas.ReadOnly = true;
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvMediasVueltasDespachadas.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dgvMediasVueltasDespachadas.RowHeadersVisible = false;
            dgvMediasVueltasDespachadas.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvMediasVueltasDespachadas.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(dgvMediasVueltasDespachadas_CellDoubleClick);
            dgvMediasVueltasDespachadas.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(dgvMediasVueltasDespachadas_CellMouseClick);
            dgvMediasVueltasDespachadas.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(dgvMediasVueltasDespachadas_ColumnHeaderMouseClick);
            // 
            // turnoDespachadas
            // 
            resources.ApplyResources(turnoDespachadas, "turnoDespachadas");
            turnoDespachadas.Name = "turnoDespachadas";
            turnoDespachadas.ReadOnly = true;
            // 
            // InternoDespachadas
            // 
            resources.ApplyResources(InternoDespachadas, "InternoDespachadas");
            InternoDespachadas.Name = "InternoDespachadas";
            InternoDespachadas.ReadOnly = true;
            // 
            // ChoferDespachadas
            // 
            resources.ApplyResources(ChoferDespachadas, "ChoferDespachadas");
            ChoferDespachadas.Name = "ChoferDespachadas";
            ChoferDespachadas.ReadOnly = true;
            // 
            // SaleDespachadas
            // 
            resources.ApplyResources(SaleDespachadas, "SaleDespachadas");
            SaleDespachadas.Name = "SaleDespachadas";
            SaleDespachadas.ReadOnly = true;
            // 
            // SectorComunDespachadas
            // 
            resources.ApplyResources(SectorComunDespachadas, "SectorComunDespachadas");
            SectorComunDespachadas.Name = "SectorComunDespachadas";
            SectorComunDespachadas.ReadOnly = true;
            // 
            // LlegaDespachadas
            // 
            resources.ApplyResources(LlegaDespachadas, "LlegaDespachadas");
            LlegaDespachadas.Name = "LlegaDespachadas";
            LlegaDespachadas.ReadOnly = true;
            // 
            // DuracionDespachadas
            // 
            resources.ApplyResources(DuracionDespachadas, "DuracionDespachadas");
            DuracionDespachadas.Name = "DuracionDespachadas";
            DuracionDespachadas.ReadOnly = true;
            // 
            // TipoDistHorariaDespachadas
            // 
            resources.ApplyResources(TipoDistHorariaDespachadas, "TipoDistHorariaDespachadas");
            TipoDistHorariaDespachadas.Name = "TipoDistHorariaDespachadas";
            TipoDistHorariaDespachadas.ReadOnly = true;
            // 
            // reImprimirDespachadas
            // 
            resources.ApplyResources(reImprimirDespachadas, "reImprimirDespachadas");
            reImprimirDespachadas.Name = "reImprimirDespachadas";
            reImprimirDespachadas.ReadOnly = true;
            reImprimirDespachadas.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            reImprimirDespachadas.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // timerReloj
            // 
            timerReloj.Enabled = true;
            timerReloj.Tick += new System.EventHandler(timerReloj_Tick);
            // 
            // timerADespachar
            // 
            timerADespachar.Interval = 30000;
            timerADespachar.Tick += new System.EventHandler(timerADespachar_Tick);
            // 
            // timerDespachadas
            // 
            timerDespachadas.Enabled = true;
            timerDespachadas.Interval = 480000;
            timerDespachadas.Tick += new System.EventHandler(timerDespachadas_Tick);
            // 
            // dgvMediasVueltasADespachar
            // 
            dgvMediasVueltasADespachar.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            dgvMediasVueltasADespachar.AllowUserToAddRows = false;
            dgvMediasVueltasADespachar.AllowUserToDeleteRows = false;
            dgvMediasVueltasADespachar.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvMediasVueltasADespachar.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            dgvMediasVueltasADespachar.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvMediasVueltasADespachar.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Turno, Interno, Chofer, Bandera, Sale, Llega, Duracion, TipoDistribucionHoraria, reImprimirADespachar });
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvMediasVueltasADespachar.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(dgvMediasVueltasADespachar, "dgvMediasVueltasADespachar");
            dgvMediasVueltasADespachar.MultiSelect = false;
            dgvMediasVueltasADespachar.Name = "dgvMediasVueltasADespachar";
            dgvMediasVueltasADespachar.ReadOnly = true;
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvMediasVueltasADespachar.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            dgvMediasVueltasADespachar.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // Turno
            // 
            resources.ApplyResources(Turno, "Turno");
            Turno.Name = "Turno";
            Turno.ReadOnly = true;
            // 
            // Interno
            // 
            resources.ApplyResources(Interno, "Interno");
            Interno.Name = "Interno";
            Interno.ReadOnly = true;
            // 
            // Chofer
            // 
            resources.ApplyResources(Chofer, "Chofer");
            Chofer.Name = "Chofer";
            Chofer.ReadOnly = true;
            // 
            // Bandera
            // 
            resources.ApplyResources(Bandera, "Bandera");
            Bandera.Name = "Bandera";
            Bandera.ReadOnly = true;
            // 
            // Sale
            // 
            resources.ApplyResources(Sale, "Sale");
            Sale.Name = "Sale";
            Sale.ReadOnly = true;
            // 
            // Llega
            // 
            resources.ApplyResources(Llega, "Llega");
            Llega.Name = "Llega";
            Llega.ReadOnly = true;
            // 
            // Duracion
            // 
            resources.ApplyResources(Duracion, "Duracion");
            Duracion.Name = "Duracion";
            Duracion.ReadOnly = true;
            // 
            // TipoDistribucionHoraria
            // 
            resources.ApplyResources(TipoDistribucionHoraria, "TipoDistribucionHoraria");
            TipoDistribucionHoraria.Name = "TipoDistribucionHoraria";
            TipoDistribucionHoraria.ReadOnly = true;
            // 
            // reImprimirADespachar
            // 
            resources.ApplyResources(reImprimirADespachar, "reImprimirADespachar");
            reImprimirADespachar.Name = "reImprimirADespachar";
            reImprimirADespachar.ReadOnly = true;
            reImprimirADespachar.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            reImprimirADespachar.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // cmsReimpresion
            // 
            cmsReimpresion.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { tsmi });
            cmsReimpresion.Name = "cmsReimpresion";
            resources.ApplyResources(cmsReimpresion, "cmsReimpresion");
            // 
            // tsmi
            // 
            tsmi.Name = "tsmi";
            resources.ApplyResources(tsmi, "tsmi");
            tsmi.Click += new System.EventHandler(tsmi_Click);
            // 
            // btnEditar
            // 
            resources.ApplyResources(btnEditar, "btnEditar");
            btnEditar.Name = "btnEditar";
            btnEditar.UseVisualStyleBackColor = true;
            btnEditar.Click += new System.EventHandler(btnEditar_Click);
            btnEditar.MouseHover += new System.EventHandler(btnEditar_MouseHover);
            // 
            // btnNuevo
            // 
            resources.ApplyResources(btnNuevo, "btnNuevo");
            btnNuevo.Name = "btnNuevo";
            btnNuevo.UseVisualStyleBackColor = true;
            btnNuevo.Click += new System.EventHandler(btnNuevo_Click);
            btnNuevo.MouseHover += new System.EventHandler(btnNuevo_MouseHover);
            // 
            // btnEliminarDespachadas
            // 
            resources.ApplyResources(btnEliminarDespachadas, "btnEliminarDespachadas");
            btnEliminarDespachadas.Name = "btnEliminarDespachadas";
            btnEliminarDespachadas.UseVisualStyleBackColor = true;
            btnEliminarDespachadas.Click += new System.EventHandler(btnEliminarDespachadas_Click);
            btnEliminarDespachadas.MouseHover += new System.EventHandler(btnEliminarDespachadas_MouseHover);
            // 
            // timerSonido
            // 
            timerSonido.Interval = 60000;
            timerSonido.Tick += new System.EventHandler(timerSonido_Tick);
            // 
            // timerGeneracion
            // 
            timerGeneracion.Enabled = true;
            timerGeneracion.Interval = 600000;
            timerGeneracion.Tick += new System.EventHandler(timerGeneracion_Tick);
            // 
            // timerActualizarVehiculos
            // 
            timerActualizarVehiculos.Enabled = true;
            timerActualizarVehiculos.Interval = 300000;
            timerActualizarVehiculos.Tick += new System.EventHandler(timerActualizarVehiculos_Tick);
            // 
            // CargarNovedadesChoferes
            // 
            CargarNovedadesChoferes.Enabled = true;
            CargarNovedadesChoferes.Interval = 600000;
            CargarNovedadesChoferes.Tick += new System.EventHandler(CargarNovedadesChoferes_Tick);
            // 
            // frmDespachoPrincipalNuevo
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            resources.ApplyResources(this, "$this");
            Controls.Add(btnNuevo);
            Controls.Add(btnEditar);
            Controls.Add(dgvMediasVueltasADespachar);
            Controls.Add(btnEliminarDespachadas);
            Controls.Add(dgvMediasVueltasDespachadas);
            Controls.Add(GroupBox3);
            Controls.Add(GroupBox1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            KeyPreview = true;
            Name = "frmDespachoPrincipalNuevo";
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(frmDespachoPrincipalNuevo_FormClosed);
            Load += new System.EventHandler(frmDespachoPrincipalNuevo_Load);
            GroupBox1.ResumeLayout(false);
            GroupBox1.PerformLayout();
            flpFinCitacion.ResumeLayout(false);
            flpFinCitacion.PerformLayout();
            GroupBox2.ResumeLayout(false);
            GroupBox2.PerformLayout();
            GroupBox3.ResumeLayout(false);
            GroupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(dgvMediasVueltasDespachadas)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dgvMediasVueltasADespachar)).EndInit();
            cmsReimpresion.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
