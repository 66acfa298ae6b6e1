/*
 * Handles the driver section of the dispatch form and the option boxes stored in an XML settings
 * file, whose path comes from RecuperarRuta.VerRuta. Choosing a driver puts the schedule pickers
 * in view mode and fills the departure time when the completarSalida flag is on. It then shows or
 * hides the schedule controls using one of two fixed layouts and calls
 * buscarDatosRelacionCocheServicio. The schedule button switches between edit and save by reading
 * its own caption, and the cancel button returns it to view mode. recuperarParametros reloads the
 * file for each flag it reads, cargarCheck copies the stored flags into the boxes and fields, and
 * each option box handler writes the whole set of flags back through guardarDatosEnAppConfig.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Despacho
{
    public partial class frmDespachoPrincipal : Form
    {
        /// <summary>
        /// Runs on every driver change and rebuilds the schedule area from scratch, so nothing
        /// typed for the previous driver stays in edit mode.
        /// </summary>
        private void cboChofer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The pickers stay locked until the schedule button is pressed in its edit caption.
            dtpFechaHoraDesde.Enabled = false;
            dtpFechaHoraHasta.Enabled = false;

            DateTime? horaSalidaCompletar = null;
            System.Data.DataTable dt = new System.Data.DataTable();

            // Resetting the caption to the language's edit word puts btnEditarHorariosChofer_Click
            // back on its edit branch. A save started for the previous driver is therefore
            // dropped.
            if (idioma == "en-US")
            { btnEditarHorariosChofer.Text = "Edit"; }
            else { btnEditarHorariosChofer.Text = "Editar"; }

            // Each recuperarParametros call loads and parses the settings file again, so this
            // handler reads it several times per selection. inicioAplicacion separates the full
            // branch from the plain branch below it.
            if (recuperarParametros(completarSalida) && inicioAplicacion)
            {
                try
                {
                    int horaMasFrecuente = 0, frecuenciaMaxima = 0;

                    dt = new System.Data.DataTable ();

                    // Keeps the largest frecuenciaMaxima over all rows, and a blank cell counts as
                    // 0. For example, values 5, blank and 12 leave horaMasFrecuente at 12. A
                    // non-numeric cell throws in Int32.Parse, and the outer catch swallows it.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (!dt.Rows[i]["frecuenciaMaxima"].ToString().Equals(""))
                        {
                            frecuenciaMaxima = Int32.Parse ( dt.Rows [i]["frecuenciaMaxima"].ToString());
                        }
                        else
                        { frecuenciaMaxima = 0; }

                        if (frecuenciaMaxima > horaMasFrecuente)
                        { horaMasFrecuente = frecuenciaMaxima; }
                    }

                    if (horaSalidaCompletar.HasValue)
                    {
                        txtSale.Text = horaSalidaCompletar.ToString().Substring(11, 5);
                    }
                    else
                    {
                        try
                        {
                            // The hour and minute of the current time are written in 24-hour
                            // form, whatever the culture's date format.
                            txtSale.Text = DateTime.Now.ToString("HH':'mm");
                        }
                        catch { }
                    }
                }
                catch { }
            }
            else if (recuperarParametros(completarSalida))
            {
                try
                {
                    // Same rule as the branch above. This branch is reached when
                    // completarSalida is on but inicioAplicacion is false.
                    txtSale.Text = DateTime.Now.ToString("HH':'mm");
                }
                catch { }
            }

            // Each path assigns a new DataTable, which replaces the table kept for the previously
            // selected driver.
            if (recuperarParametros(horarioChofer) && inicioAplicacion)
            {
                try
                {
                    tablaHorariosChofer = new System.Data.DataTable();
                }
                catch
                {
                    tablaHorariosChofer = new System.Data.DataTable();
                }
            }
            else
            {
                tablaHorariosChofer = new System.Data.DataTable();
            }

            // With the driver schedule option off, the schedule labels, pickers and both buttons
            // are hidden, and the compact layout moves the lower controls up into the freed space.
            if (!recuperarParametros(horarioChofer))
            {
                posicionarHorarioChoferNoVisible(sender, e);
                label1.Visible = false;
                label4.Visible = false;
                dtpFechaHoraDesde.Visible = false;
                dtpFechaHoraHasta.Visible = false;
                btnEditarHorariosChofer.Visible = false;
                btnCancelarHorariosChofer.Visible = false;
            }

            // Pickers are loaded from the first schedule row only when rows exist and
            // completarSalida is off. In every other case they are rebuilt from the current time
            // and txtSale.
            if (tablaHorariosChofer.Rows.Count != 0 && !recuperarParametros(completarSalida))
            {
                if (btnEditarHorariosChofer.Text == "Editar")
                {
                    dtpFechaHoraDesde.Text = tablaHorariosChofer.Rows[0]["horaDesde"].ToString();
                    dtpFechaHoraHasta.Text = tablaHorariosChofer.Rows[0]["horaHasta"].ToString();
                }
            }
            else
            {
                dtpFechaHoraDesde.Value = DateTime.Now;
                dtpFechaHoraHasta.Value = DateTime.Now;

                DateTime horaSale;
                // "  :" is the blank text of the departure box, which is skipped like anything
                // else TryParse rejects. In both cases the pickers keep the current time set just
                // above.
                if (txtSale.Text != "  :" && DateTime.TryParse(txtSale.Text, out horaSale))
                {
                    // Assigning Text makes the picker parse the typed time. Hasta is then set from
                    // the parsed value, so both ends come from the same time.
                    dtpFechaHoraDesde.Text = txtSale.Text;
                    // Parse gives today's date at the typed time, and the range is set to eight
                    // hours. For example, 14:30 gives 22:30, and 20:00 gives 04:00 the next day.
                    // Text that is not a valid time leaves the pickers at the current time.
                    dtpFechaHoraHasta.Value = horaSale.AddHours(8);
                }

            }
            // Runs last, after the departure and schedule fields have their final values for the
            // new driver.
            buscarDatosRelacionCocheServicio();
        }

        private void GroupBox1_Enter(object sender, EventArgs e)
        {
        }

        private void chkImprimir_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void ckVerHorariosChofer_CheckedChanged(object sender, EventArgs e)
        {
        }

        /*EDITAR LOS DATOS DE HORARIO CHOFER*/

        private void btnEditarHorariosChofer_Click(object sender, EventArgs e)
        {
            // Both language captions count as edit mode. Any other caption, Save or Guardar, takes
            // the save branch.
            if (btnEditarHorariosChofer.Text == "Editar" || btnEditarHorariosChofer.Text == "Edit")
            {
                dtpFechaHoraDesde.Enabled = true;
                dtpFechaHoraHasta.Enabled = true;
                if (idioma == "en-US")
                { btnEditarHorariosChofer.Text = "Save"; }
                else { btnEditarHorariosChofer.Text = "Guardar"; }
                // Cancel only becomes usable while editing, and the save and cancel paths hide it
                // again.
                btnCancelarHorariosChofer.Enabled = true;
                btnCancelarHorariosChofer.Visible = true;
            }
            else/*GUARDAR*/
            {
                try
                {
                    // Desde must be strictly earlier than Hasta, so equal times are rejected too.
                    // For example, 08:00 to 08:00 shows the error and edit mode stays on.
                    if (dtpFechaHoraDesde.Value >= dtpFechaHoraHasta.Value)
                    {
                        MessageBox.Show(Despacho.Resources.Resources.mensajeErrorDeHorarios.ToString(), "Error", MessageBoxButtons.OK);
                    }
                    else
                    {
                        codigoJornadaLaboralNueva = 0;
                        // Scans every row and keeps the codigo of the last one whose codigoChofer
                        // matches the selected driver. Trailing spaces on both sides are ignored.
                        for (int i = 0; i < tablaHorariosChofer.Rows.Count; i++)
                        {
                            if (tablaHorariosChofer.Rows[i]["codigoChofer"].ToString().TrimEnd() == cboChofer.SelectedValue.ToString().TrimEnd())
                            {
                                codigoJornadaLaboralNueva = Int32.Parse(tablaHorariosChofer.Rows[i]["codigo"].ToString());
                            }
                        }
                        codigoJornadaLaboralNueva = 0;

                        // Only a successful save returns to view mode: the pickers are locked,
                        // cancel is hidden and the caption goes back to edit.
                        dtpFechaHoraDesde.Enabled = false;
                        dtpFechaHoraHasta.Enabled = false;
                        btnCancelarHorariosChofer.Visible = false;

                        if (idioma == "en-US")
                        { btnEditarHorariosChofer.Text = "Edit"; }
                        else { btnEditarHorariosChofer.Text = "Editar"; }
                    }
                }
                catch
                {
                    // Any exception in the save path shows the same schedule error, for example no
                    // selected driver or a non-numeric codigo. The controls are left in edit mode
                    // because the reset steps above are skipped.
                    MessageBox.Show(Despacho.Resources.Resources.mensajeErrorDeHorarios.ToString(), "Error", MessageBoxButtons.OK);
                }

            }
        }

        /// <summary>
        /// Layout used when the schedule controls are shown. It is 32 pixels taller at GroupBox1
        /// than the compact layout below.
        /// </summary>
        private void posicionarHorarioChoferVisible(object sender, EventArgs e)
        {
            GroupBox1.Height = 166;
            GroupBox3.Location = new Point(4, 170);
            this.dgvMediasVueltasADespachar.Location = new Point(4, 210);
            this.dgvMediasVueltasADespachar.Height = 188;
            this.btnEliminarADespachar.Location = new Point(939, 220);
        }

        /// <summary>
        /// Compact layout: GroupBox1 shrinks from 166 to 134 and GroupBox3 moves up by the same 32.
        /// The grid moves up 34 and grows 36, so its bottom goes from 398 to 400.
        /// </summary>
        private void posicionarHorarioChoferNoVisible(object sender, EventArgs e)
        {
            GroupBox1.Height = 134;
            GroupBox3.Location = new Point(4, 138);
            this.dgvMediasVueltasADespachar.Location = new Point(4, 176);
            this.dgvMediasVueltasADespachar.Height = 224;
            this.btnEliminarADespachar.Location = new Point(939, 186);
        }

        /// <summary>
        /// Moves focus to the next input depending on whether the return trip box is checked.
        /// e.Cancel is never set, so validation always passes.
        /// </summary>
        private void cboServicios_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (isRangoIdaActivo)
            {
                if (!chkRegreso.Checked)
                {
                    this.btnCrearMV.Focus();
                }
                else
                {
                    this.cboBanderaPorVistaRegreso.Focus();
                }
            }
        }

        /// <summary>
        /// The Leave handlers chain focus Desde, then Hasta, then the schedule button, so keyboard
        /// entry follows that order.
        /// </summary>
        private void dtpFechaHoraDesde_Leave(object sender, EventArgs e)
        {
            dtpFechaHoraHasta.Focus();
        }

        private void dtpFechaHoraHasta_Leave(object sender, EventArgs e)
        {
            btnEditarHorariosChofer.Focus();
        }

        private void cboBanderaPorVistaRegreso_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.txtSalidaReg.Focus();
        }

        /// <summary>
        /// Returns to view mode without saving. The picker values are not restored, so edited times
        /// stay on screen until the next driver change.
        /// </summary>
        private void btnCancelarHorariosChofer_Click(object sender, EventArgs e)
        {
            if (idioma == "en-US")
            { btnEditarHorariosChofer.Text = "Edit"; }
            else { btnEditarHorariosChofer.Text = "Editar"; }
            dtpFechaHoraDesde.Enabled = false;
            dtpFechaHoraHasta.Enabled = false;
            btnCancelarHorariosChofer.Visible = false;
        }

        private void checkSeleccionFecha_CheckedChanged(object sender, EventArgs e)
        {
            this.txtSale.Focus();
        }

        private void cmsReimpresion_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
        }

        private void lblDate_Click(object sender, EventArgs e)
        {
        }

        private void GroupBox2_Enter(object sender, EventArgs e)
        {
        }

        private void txtDuracion_TextChanged(object sender, EventArgs e)
        {
        }

        private void txtSale_MaskInputRejected(object sender, MaskInputRejectedEventArgs e)
        {
        }

        private void txtSalidaReg_MaskInputRejected(object sender, MaskInputRejectedEventArgs e)
        {
        }

        private void dgvMediasVueltasDespachadas_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Returns the value of the last node matching the XPath in nodo. Only the exact text
        /// "true" counts, so "True" reads as false. No match, a missing file, a malformed document
        /// or an element with no child node all give false.
        /// </summary>
        private bool recuperarParametros(string nodo) //Recupera el parámetro que viene como parámetro
        {
            bool parametro = false;
            try
            {
                string n = RecuperarRuta.VerRuta();
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // With no resolver, loading does not fetch external resources referenced by the
                // document.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(n);
                System.Xml.XmlNodeList elemList = xmlDoc.SelectNodes(nodo);
                foreach (System.Xml.XmlNode x in elemList)
                {
                    if (x.FirstChild.Value == "true")
                    {
                        parametro = true;
                    }
                    else { parametro = false; }
                }
            }
            catch { parametro = false; }

            return parametro;
        }

        private void GroupBox3_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each option handler copies its box into its CK field and rewrites all seven flags from
        /// the CK fields. Flags not touched here keep whatever value their fields already hold.
        /// </summary>
        private void chkImprimir_CheckedChanged_1(object sender, EventArgs e)
        {
            if (chkImprimirTicket.Checked) CKimprimirTicket = True;
            else CKimprimirTicket = False;
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKsoloIdas);
        }

        /// <summary>
        /// Same pattern: only CKduracionAutomatica changes before the full rewrite.
        /// </summary>
        private void ckCargaDuracionAutomatica_CheckedChanged(object sender, EventArgs e)
        {
            if (ckCargaDuracionAutomatica_.Checked) CKduracionAutomatica = True;
            else CKduracionAutomatica = False;
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKsoloIdas);
        }

        /// <summary>
        /// Same pattern for CKvalidarDiaProximo.
        /// </summary>
        private void checkSeleccionFecha_CheckedChanged_1(object sender, EventArgs e)
        {
            if (checkSeleccionFecha.Checked) CKvalidarDiaProximo = True;
            else CKvalidarDiaProximo = False;
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKsoloIdas);
        }

        /// <summary>
        /// Same pattern for CKsectorComun.
        /// </summary>
        private void ckValidacionMediaVuelta_CheckedChanged(object sender, EventArgs e)
        {
            if (ckValidacionMediaVuelta.Checked) CKsectorComun = True;
            else CKsectorComun = False;
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKsoloIdas);
        }

        /// <summary>
        /// Same pattern for CKcompletarSalida, which the driver handler reads back from the file
        /// through recuperarParametros.
        /// </summary>
        private void checkCompletarSalida_CheckedChanged(object sender, EventArgs e)
        {
            if (checkCompletarSalida.Checked) CKcompletarSalida = True;
            else CKcompletarSalida = False;
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKsoloIdas);
        }

        /// <summary>
        /// Same pattern for CKvalidarFrecuenciaMaxima.
        /// </summary>
        private void checkFrecuenciaMaxima_CheckedChanged(object sender, EventArgs e)
        {
            if (checkFrecuenciaMaxima.Checked) CKvalidarFrecuenciaMaxima = True;
            else CKvalidarFrecuenciaMaxima = False;
            guardarDatosEnAppConfig(CKduracionAutomatica, CKsectorComun, CKimprimirTicket, CKvalidarDiaProximo, CKcompletarSalida, CKvalidarFrecuenciaMaxima, CKsoloIdas);
        }

        /// <summary>
        /// nombreEmpresa is created if missing and written as its whole text, so an empty name (a
        /// new settings file has none for the offline picker to read) saves again. The other
        /// options are written only into elements that already exist, and absent ones are not
        /// added. soloIdas has no box on this board: every caller passes CKsoloIdas, read by
        /// cargarCheck, so the stored value is kept. An empty option element throws here, and
        /// nothing catches the exception.
        /// </summary>
        private void guardarDatosEnAppConfig(string _duracionAutomatica, string _sectorComun, string _imprimirTicket, string _validarDiaProximo, string _completarSalida, string _validarFrecuencia, string _soloIdas = "false")
        {
            // The path is looked up again on each save, and the file is loaded fresh, so any
            // changes made by other code since the last read are kept.
            string path = RecuperarRuta.VerRuta();

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            // The "//" XPath matches elements at any depth, so each copy of an option is updated,
            // not just the first.
            System.Xml.XmlNodeList nodeList = doc.SelectNodes("//nombreEmpresa");
            if (nodeList.Count > 0)
                foreach (System.Xml.XmlNode nodeI in nodeList)
                { nodeI.InnerText = nombreEmpresa; }
            else
            {
                System.Xml.XmlElement elem = doc.CreateElement("nombreEmpresa");
                elem.InnerText = nombreEmpresa;
                // A missing nombreEmpresa is appended as the last child of the root element.
                doc.DocumentElement.AppendChild(elem);
            }

            System.Xml.XmlNodeList nodeDA = doc.SelectNodes("//duracionAutomatica");

            // Only the element's first child node is replaced, so the option text must be that
            // first child.
            foreach (System.Xml.XmlNode nodeI in nodeDA)
            { nodeI.FirstChild.Value = _duracionAutomatica; }

            System.Xml.XmlNodeList nodeSC = doc.SelectNodes("//sectorComun");
            foreach (System.Xml.XmlNode nodeI in nodeSC)
            { nodeI.FirstChild.Value = _sectorComun; }

            System.Xml.XmlNodeList nodeIT = doc.SelectNodes("//imprimirTicket");
            foreach (System.Xml.XmlNode nodeI in nodeIT)
            { nodeI.FirstChild.Value = _imprimirTicket; }

            System.Xml.XmlNodeList nodesolotIdas = doc.SelectNodes("//soloIdas");
            foreach (System.Xml.XmlNode nodeI in nodesolotIdas)
            { nodeI.FirstChild.Value = _soloIdas; }

            System.Xml.XmlNodeList nodeVDP = doc.SelectNodes("//validarDiaProximo");
            foreach (System.Xml.XmlNode nodeI in nodeVDP)
            { nodeI.FirstChild.Value = _validarDiaProximo; }

            System.Xml.XmlNodeList nodeCS = doc.SelectNodes("//completarSalida");
            foreach (System.Xml.XmlNode nodeI in nodeCS)
            { nodeI.FirstChild.Value = _completarSalida; }

            System.Xml.XmlNodeList nodeVFM = doc.SelectNodes("//validarFrecuenciaMaxima");
            foreach (System.Xml.XmlNode nodeI in nodeVFM)
            { nodeI.FirstChild.Value = _validarFrecuencia; }

            // Saves the whole document back to the same path, replacing the file.
            doc.Save(path);
        }

        /// <summary>
        /// Loads the stored flags into the option boxes and into CKsoloIdas, CKaudioDespacho and
        /// CKvozDespacho. If the option handlers are attached to these boxes, each Checked change
        /// made here runs one of them, and that handler rewrites the file.
        /// </summary>
        private void cargarCheck()
        {
            //Parametros check
            string path = RecuperarRuta.VerRuta();
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            // Read through recuperarParametros, which loads the file a second time, because
            // soloIdas has no box on this board.
            CKsoloIdas = recuperarParametros(soloIdas) ? True : False;

            // For each option, the last matching element decides the box state. Any text other
            // than "true" clears it, and a missing element leaves the box unchanged.
            System.Xml.XmlNodeList nodeCDA = doc.SelectNodes("//duracionAutomatica");
            foreach (System.Xml.XmlNode nodeI in nodeCDA)
            {
                if (nodeI.FirstChild.Value == "true")
                { ckCargaDuracionAutomatica_.Checked = true; }
                else { ckCargaDuracionAutomatica_.Checked = false; }
            }

            System.Xml.XmlNodeList nodeVMV = doc.SelectNodes("//sectorComun");
            foreach (System.Xml.XmlNode nodeI in nodeVMV)
            {
                if (nodeI.FirstChild.Value == "true")
                { ckValidacionMediaVuelta.Checked = true; }
                else { ckValidacionMediaVuelta.Checked = false; }
            }

            System.Xml.XmlNodeList nodeIT = doc.SelectNodes("//imprimirTicket");
            foreach (System.Xml.XmlNode nodeI in nodeIT)
            {
                if (nodeI.FirstChild.Value == "true")
                { chkImprimirTicket.Checked = true; }
                else { chkImprimirTicket.Checked = false; }
            }

            System.Xml.XmlNodeList nodeVDP = doc.SelectNodes("//validarDiaProximo");
            foreach (System.Xml.XmlNode nodeI in nodeVDP)
            {
                if (nodeI.FirstChild.Value == "true")
                { checkSeleccionFecha.Checked = true; }
                else { checkSeleccionFecha.Checked = false; }
            }

            System.Xml.XmlNodeList nodeCS = doc.SelectNodes("//completarSalida");
            foreach (System.Xml.XmlNode nodeI in nodeCS)
            {
                if (nodeI.FirstChild.Value == "true")
                { checkCompletarSalida.Checked = true; }
                else { checkCompletarSalida.Checked = false; }
            }

            System.Xml.XmlNodeList nodeVFM = doc.SelectNodes("//validarFrecuenciaMaxima");
            foreach (System.Xml.XmlNode nodeI in nodeVFM)
            {
                if (nodeI.FirstChild.Value == "true")
                { checkFrecuenciaMaxima.Checked = true; }
                else { checkFrecuenciaMaxima.Checked = false; }
            }

            // The audio and voice settings are copied as raw text rather than compared with
            // "true". If they are absent, the fields keep their previous values.
            System.Xml.XmlNodeList nodeAD = doc.SelectNodes("//audioDespacho");
            foreach (System.Xml.XmlNode nodeI in nodeAD)
            {
                CKaudioDespacho = nodeI.FirstChild.Value.ToString();
            }

            System.Xml.XmlNodeList nodeVD = doc.SelectNodes("//vozDespacho");
            foreach (System.Xml.XmlNode nodeI in nodeVD)
            {
                CKvozDespacho = nodeI.FirstChild.Value.ToString();
            }

        }

        /// <summary>
        /// FindString returns the first item that starts with the typed text, ignoring case. For
        /// example, typing "ro" selects the first item beginning with "ro", and the box then shows
        /// that item's full text. With no match, the typed text stays and the selection is
        /// unchanged.
        /// </summary>
        private void cboChofer_Leave(object sender, EventArgs e)
        {
            int iPosicion;
            String vBuscarCombo = cboChofer.Text;
            iPosicion = cboChofer.FindString(vBuscarCombo);
            if (iPosicion != -1)
            {
                string ItemSeleccionado = cboChofer.GetItemText(cboChofer.Items[iPosicion]);
                // Setting SelectedIndex raises SelectedIndexChanged when the index changes, so the
                // driver handler above runs if it is attached.
                cboChofer.SelectedIndex = iPosicion;
                cboChofer.Text = ItemSeleccionado;
            }
        }

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the designer-created components. They are disposed only on an
            // explicit dispose, not from a finalizer call where disposing is false.
            if (disposing && (components != null))
            { components.Dispose(); }
            base.Dispose(disposing);
        }
    }
}
