/*
 * Lets the user view and change dispatch settings stored in an XML file whose path comes from
 * RecuperarRuta.VerRuta. On load, the form fills a voice list from the installed speech voices,
 * reads each setting from the file into the checkboxes, the combo box and the minutes field, and
 * places the controls relative to the group box width. Accepting turns the controls into
 * "true"/"false" strings, minute codes and a voice name, then writes them back into the same file,
 * updating existing elements and appending missing ones. Cancelling closes without writing. The
 * checkbox handlers show the audio options only while audio is on and keep the two minute options
 * exclusive.
 */
using System;
using System.Windows.Forms;
using BibliotecaDespacho;
using System.Xml;
using System.Drawing.Imaging;
using System.Speech;
using System.Speech.Synthesis;

namespace Despacho
{
    public partial class frmMinutosDespacho : Form
    {

        /// <summary>
        /// Holds the minutes text read from the file on load; it is written back on accept, and
        /// numeroValido rewrites it on every call.
        /// </summary>
        string minutosDespacho = "";
        public frmMinutosDespacho()
        {
            InitializeComponent();
        }
        string horarioChofer = "";
        string imprimirIdaVuelta = "";
        string imprimirCabecera = "";
        string mostrarPantalla = "";
        string audioDespacho = "";
        string vozDespacho = "";
        string verDespachosCortados = "";
        /// <summary>
        /// These strings are written to the file for checked and unchecked options, and the loaders
        /// compare only against the exact lowercase "true".
        /// </summary>
        string True = "true";
        string False = "false";

        /// <summary>
        /// Used only to list the installed voices for cmbVoz.
        /// </summary>
        SpeechSynthesizer synthesizer = new SpeechSynthesizer();

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            // Closes without touching the file.
            Close();
        }


        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // Besides checking, numeroValido stores its argument in minutosDespacho. That field is
            // the minutes value written below, so the value loaded from the file is saved again,
            // or "15" when none was loaded or it is not a valid number.
            bool ok = numeroValido(minutosDespacho) || numeroValido("15");
            if (ok == false)
            {
                MessageBox.Show("No se puede ingresar un valor menor a -1, verifique ingreso", "Error");
            }
            else
            {
                if (checkImprimirIdaYVueltaJuntas.Checked)
                {
                    imprimirIdaVuelta = True;
                }
                else
                {
                    imprimirIdaVuelta = False;
                }

                if (chkImprimirCabecera.Checked == true)
                {
                    imprimirCabecera = True;
                }
                else
                {
                    imprimirCabecera = False;
                }

                if (checkImprimirPantalla.Checked == true)
                {
                    mostrarPantalla = True;
                }
                else
                {
                    mostrarPantalla = False;
                }

                if (chkVerDespachosCortados.Checked == true)
                {
                    verDespachosCortados = True;
                }
                else
                {
                    verDespachosCortados = False;
                }

                // Audio codes: "0" and "3" match the two minute options and "100" means audio off.
                // frmMinutosDespacho_Load maps them back, and any other number leaves chkAudio
                // unchecked. For example, audio on with chkTresMinutos saves "3", and the next
                // load checks both chkAudio and chkTresMinutos.
                if (chkAudio.Checked)
                {
                    if (chkCeroMinutos.Checked)
                    {
                        audioDespacho = "0";
                    }
                    else if (chkTresMinutos.Checked)
                    {
                        audioDespacho = "3";
                    }
                    else
                    {
                        audioDespacho = "100";
                    }

                    if (cmbVoz.SelectedIndex != -1)
                    {
                        vozDespacho = cmbVoz.SelectedItem.ToString();
                    }
                    else
                    {
                        // Without a selection the first item is written, which CargarVoces always
                        // sets to "Sin voz"; this needs CargarVoces to have run so that Items is
                        // not empty.
                        vozDespacho = cmbVoz.Items[0].ToString();
                    }
                }
                else
                {
                    audioDespacho = "100";
                    vozDespacho = cmbVoz.Items[0].ToString();
                }

                guardarDatosEnAppConfig(minutosDespacho, horarioChofer, imprimirIdaVuelta, mostrarPantalla, audioDespacho, vozDespacho, verDespachosCortados, imprimirCabecera);

                Close();
            }
        }

        /// <summary>
        /// Loads, edits and saves the whole file in one pass. "//name" matches elements at any
        /// depth, so every duplicate gets the same value. Updating through FirstChild.Value needs
        /// each found element to already contain a text node, because an empty element has no first
        /// child and the access throws. If an exception occurs before doc.Save, nothing is written.
        /// </summary>
        private void guardarDatosEnAppConfig(string _minutosDespacho, string _horarioChofer, string _imprimirIdaVuelta, string _mostrarPantalla, string _audioDespacho, string _vozDespacho, string _verDespachosCortados, string _imprimirCabecera)
        {
            string appPath = RecuperarRuta.VerRuta();
            XmlDocument doc = new XmlDocument();
            doc.Load(appPath);
            XmlNodeList _minutosDespachoVal = doc.SelectNodes("//minutosDespacho");
            foreach (XmlNode node in _minutosDespachoVal)
            {
                node.FirstChild.Value = _minutosDespacho;
            }

            XmlNodeList _imprimirIdaVueltaVal = doc.SelectNodes("//imprimirIdaVuelta");
            foreach (XmlNode node in _imprimirIdaVueltaVal)
            {
                node.FirstChild.Value = _imprimirIdaVuelta;
            }

            XmlNodeList _mostrarPantallaVal = doc.SelectNodes("//mostrarPantalla");
            foreach (XmlNode node in _mostrarPantallaVal)
            {
                node.FirstChild.Value = _mostrarPantalla;
            }

            XmlNodeList _audioDespachoVal = doc.SelectNodes("//audioDespacho");
            if (_audioDespachoVal.Count == 0)
            {
                // The new element goes at the end of the root, and InnerText creates its text
                // node, so later saves can update it through FirstChild.
                XmlNode _newIndex = doc.CreateNode(XmlNodeType.Element, "audioDespacho", null);
                _newIndex.InnerText = _audioDespacho;
                doc.DocumentElement.AppendChild(_newIndex);
            }
            else
            {
                foreach (XmlNode node in _audioDespachoVal)
                {
                    node.FirstChild.Value = _audioDespacho;
                }
            }

            XmlNodeList _verDespachosCortadosVal = doc.SelectNodes("//verDespachosCortados");
            // Only audioDespacho and these last three settings are created under the root element
            // when missing. The first three are only updated, so if they are absent they stay absent.
            if (_verDespachosCortadosVal.Count == 0)
            {
                XmlNode _newIndex = doc.CreateNode(XmlNodeType.Element, "verDespachosCortados", null);
                _newIndex.InnerText = _verDespachosCortados;
                doc.DocumentElement.AppendChild(_newIndex);
            }
            else
            {
                foreach (XmlNode node in _verDespachosCortadosVal)
                {
                    node.FirstChild.Value = _verDespachosCortados;
                }
            }

            XmlNodeList _imprimirCabecera_ = doc.SelectNodes("//imprimirCabecera");
            if (_imprimirCabecera_.Count == 0)
            {
                XmlNode _newIndex = doc.CreateNode(XmlNodeType.Element, "imprimirCabecera", null);
                _newIndex.InnerText = _imprimirCabecera;
                doc.DocumentElement.AppendChild(_newIndex);
            }
            else
            {
                foreach (XmlNode node in _imprimirCabecera_)
                {
                    node.FirstChild.Value = _imprimirCabecera;
                }
            }

            XmlNodeList _vozDespachoVal = doc.SelectNodes("//vozDespacho");
            if (_vozDespachoVal.Count == 0)
            {
                XmlNode _newIndex = doc.CreateNode(XmlNodeType.Element, "vozDespacho", null);
                _newIndex.InnerText = _vozDespacho;
                doc.DocumentElement.AppendChild(_newIndex);
            }
            else
            {
                foreach (XmlNode node in _vozDespachoVal)
                {
                    node.FirstChild.Value = _vozDespacho;
                }
            }

            // Overwrites the file at the same path it was read from.
            doc.Save(appPath);
        }

        /// <summary>
        /// Returns false when the element is missing. With several elements the last one decides,
        /// and only the exact text "true" counts, so "True" reads as false.
        /// </summary>
        private bool cargarCheckImprimirCabecera()
        {
            bool _imprimirCabecera = false;
            string appPath = RecuperarRuta.VerRuta();
            XmlDocument doc = new XmlDocument();
            doc.Load(appPath);
            XmlNodeList _ImprimirCabecera = doc.SelectNodes("//imprimirCabecera");
            if (_ImprimirCabecera.Count == 0)
            {
                _imprimirCabecera = false;
            }
            else
            {
                foreach (XmlNode node in _ImprimirCabecera)
                {
                    if (node.FirstChild.Value == "true")
                    {
                        _imprimirCabecera = true;
                    }
                    else
                    {
                        _imprimirCabecera = false;
                    }
                }
            }
            return _imprimirCabecera;
        }

        /// <summary>
        /// Follows the same rule as cargarCheckImprimirCabecera for verDespachosCortados, and
        /// reloads the file on each call.
        /// </summary>
        private bool cargarCheckVerCortadas()
        {
            bool _verDespachosCortadas = false;
            string appPath = RecuperarRuta.VerRuta();
            XmlDocument doc = new XmlDocument();
            doc.Load(appPath);
            XmlNodeList _verDespachosCortadas_ = doc.SelectNodes("//verDespachosCortados");
            if (_verDespachosCortadas_.Count == 0)
            {
                _verDespachosCortadas = false;
            }
            else
            {
                foreach (XmlNode node in _verDespachosCortadas_)
                {
                    if (node.FirstChild.Value == "true")
                    {
                        _verDespachosCortadas = true;
                    }
                    else
                    {
                        _verDespachosCortadas = false;
                    }
                }
            }
            return _verDespachosCortadas;
        }


        /// <summary>
        /// Clears minutosDespacho first, so a failed check leaves it empty. int.Parse throws on
        /// null, non-numeric or out-of-range text, and the catch turns that into false. Zero and up
        /// pass: "20" returns true and sets the field to "20", while "-1" or "abc" return false and
        /// leave the field "".
        /// </summary>
        private bool numeroValido(string numero)
        {
            try
            {
                minutosDespacho = "";
                int n = int.Parse(numero);
                if (n > -1)
                {
                    minutosDespacho = numero;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        //cargar combo
        private void CargarVoces()
        {
            // Clearing first avoids duplicate entries on a repeat call. "Sin voz" always sits at
            // index 0, which btnAceptar uses as its fallback, and SelectedIndex -1 leaves nothing
            // selected until the stored voice is applied.
            cmbVoz.Items.Clear();
            cmbVoz.Items.Add("Sin voz");
            foreach (InstalledVoice InstalledVoice in synthesizer.GetInstalledVoices())
            {
                cmbVoz.Items.Add(InstalledVoice.VoiceInfo.Name);
            }
            cmbVoz.SelectedIndex = -1;
        }

        private void frmMinutosDespacho_Load(object sender, EventArgs e)
        {
            // These controls start hidden, and chkAudio_CheckedChanged shows them when the stored
            // audio code checks chkAudio below. Hiding must come before loading values, or the
            // handler's changes would be undone.
            ckVerHorariosChofer.Visible = false;
            chkCeroMinutos.Visible = false;
            chkTresMinutos.Visible = false;
            lblVoz.Visible = false;
            cmbVoz.Visible = false;

            // Positions use integer division of the group box width. With a width of 600, the
            // controls go to 100, 300, 100, 120, 240, 360 and 420.
            checkImprimirPantalla.Left = groupBox1.Width / 6;
            checkImprimirIdaYVueltaJuntas.Left = groupBox1.Width / 2;
            chkAudio.Left = groupBox1.Width / 6;
            chkCeroMinutos.Left = (groupBox1.Width / 10) * 2;
            chkTresMinutos.Left = (groupBox1.Width / 10) * 4;
            lblVoz.Left = (groupBox1.Width / 10) * 6;
            cmbVoz.Left = (groupBox1.Width / 10) * 7;

            // The voices must be in the list before the stored voice name is applied to cmbVoz.
            CargarVoces();

            string appPath = RecuperarRuta.VerRuta();
            XmlDocument doc = new XmlDocument();
            doc.Load(appPath);
            // If there are several elements the last one wins; if there are none, the field stays
            // "" and accepting writes "15".
            XmlNodeList _minutosDespachoVal = doc.SelectNodes("//minutosDespacho");
            foreach (XmlNode node in _minutosDespachoVal)
            {
                minutosDespacho = node.InnerText;
            }
            XmlNodeList _horarioChoferVal = doc.SelectNodes("//imprimirIdaVuelta");
            foreach (XmlNode node in _horarioChoferVal)
            {
                if (node.FirstChild.Value == "true")
                {
                    checkImprimirIdaYVueltaJuntas.Checked = true;
                }
                else
                {
                    checkImprimirIdaYVueltaJuntas.Checked = false;
                }
            }

            XmlNodeList _mostrarPantallaVal = doc.SelectNodes("//mostrarPantalla");
            foreach (XmlNode node in _mostrarPantallaVal)
            {
                if (node.FirstChild.Value == "true")
                {
                    checkImprimirPantalla.Checked = true;
                }
                else
                {
                    checkImprimirPantalla.Checked = false;
                }
            }

            // Checking chkAudio fires chkAudio_CheckedChanged, which shows the options and checks
            // chkCeroMinutos. For "3", checking chkTresMinutos then fires its own handler, which
            // clears chkCeroMinutos and leaves only the three-minute option. Convert.ToInt32
            // throws on non-integer text.
            XmlNodeList _audioDespachoVal = doc.SelectNodes("//audioDespacho");
            foreach (XmlNode node in _audioDespachoVal)
            {
                if (Convert.ToInt32(node.FirstChild.Value) == 0)
                {
                    chkAudio.Checked = true;
                    chkCeroMinutos.Checked = true;
                }
                else if (Convert.ToInt32(node.FirstChild.Value) == 3)
                {
                    chkAudio.Checked = true;
                    chkTresMinutos.Checked = true;
                }
                else
                {
                    // If chkAudio is already unchecked, no event fires and the audio options stay
                    // hidden.
                    chkAudio.Checked = false;
                }
            }

            XmlNodeList _vozDespachoVal = doc.SelectNodes("//vozDespacho");
            foreach (XmlNode node in _vozDespachoVal)
            {
                // Only the text is set here; btnAceptar reads SelectedIndex and falls back to the
                // first item when it is -1.
                cmbVoz.Text = node.FirstChild.Value;
            }

            if (cargarCheckVerCortadas() == true)
            {
                chkVerDespachosCortados.Checked = true;
            }
            else
            {
                chkVerDespachosCortados.Checked = false;
            }

            if (cargarCheckImprimirCabecera() == true)
            {
                chkImprimirCabecera.Checked = true;
            }
            else
            {
                chkImprimirCabecera.Checked = false;
            }

        }
        //metodos check
        private void ckCargaDuracionAutomatica_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        private void ckVerHorariosChofer_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Turning audio on always preselects chkCeroMinutos. Turning it off only hides the options
        /// and keeps their checks, which btnAceptar ignores while audio is off.
        /// </summary>
        private void chkAudio_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAudio.Checked == true)
            {
                chkCeroMinutos.Visible = true;
                chkCeroMinutos.Checked = true;
                chkTresMinutos.Visible = true;
                lblVoz.Visible = true;
                cmbVoz.Visible = true;
            }
            else
            {
                chkCeroMinutos.Visible = false;
                chkTresMinutos.Visible = false;
                lblVoz.Visible = false;
                cmbVoz.Visible = false;
            }
        }

        /// <summary>
        /// Checking one minute option clears the other, but unchecking does nothing. Both can
        /// therefore be off with audio on, which saves "100" and reloads as audio off.
        /// </summary>
        private void chkCeroMinutos_CheckedChanged(object sender, EventArgs e)
        {
            if (chkCeroMinutos.Checked == true)
            {
                if (chkTresMinutos.Checked == true)
                {
                    chkTresMinutos.Checked = false;
                }
            }
        }

        /// <summary>
        /// Mirrors chkCeroMinutos_CheckedChanged. Setting the other box to false re-enters its
        /// handler, which does nothing when unchecking, so the two handlers do not loop.
        /// </summary>
        private void chkTresMinutos_CheckedChanged(object sender, EventArgs e)
        {
            if (chkTresMinutos.Checked == true)
            {
                if (chkCeroMinutos.Checked == true)
                {
                    chkCeroMinutos.Checked = false;
                }
            }
        }
    }
}
