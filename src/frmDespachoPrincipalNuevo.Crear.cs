/*
 * Creates one dispatched half-trip, optionally with a return leg, from the values entered on the
 * form, and writes it through EscribirArchivoMediaVuelta. The click handler first checks the
 * citation time and any driver absence. It then builds departure, common-section, end and return
 * instants from a single base date. The distribution codes it looks up are stored in form fields,
 * and later steps read them back through SumarMinutos and the write call. Before writing,
 * ValidarSuperposicionMediavuelta and DespachoValidoEnSectorComunGrillaDespachadas compare the new
 * times against the rows already in dgvMediasVueltasDespachadas. When nombreArchivo is non-empty,
 * the new-record overlap checks are skipped, codigoMediaVueltaModificada is passed instead of 0,
 * and that file is deleted once the write is done.
 */
namespace Despacho
{
	using System;
	using System.Data;
	using System.Linq;
	using System.Windows.Forms;
	using System.Speech.Synthesis;

	using TicketDespacho;

	public partial class frmDespachoPrincipalNuevo : Form
	{
		/// <summary>
		/// A failed check shows a message and returns early. On those early returns FlushMemory
		/// still runs, but the identifier box is not re-enabled and focus is not moved. Any
		/// exception is caught at the end and replaced by one generic message.
		/// </summary>
		private void btnCrearMV_Click(object sender, EventArgs e)
		{
			try
			{
				bool crear = true;
				bool limpiar = true;
				bool espacioVacio = validarCamposCompletos();
                
				// Both checks run before the combined test, even when other fields are incomplete.
				// Each shows its own message, which is why the final else shows the
				// incomplete-fields message only when both of them passed.
				bool citacion = ValidarCitacion();
				bool chofer = ValidarChofer();
                // The empty wait is written back into the text box itself rather than into a
                // local. Convert.ToInt32("") would throw, and later lines parse txtEspera.Text
                // directly again.
                if (txtEspera.Text == "")
                {
                    txtEspera.Text = "0";
                }
				
				// A non-numeric wait text throws here and ends in the catch. A negative wait fails
				// the test and falls to the final else.
				if (espacioVacio && Convert.ToInt32(txtEspera.Text) >= 0 && !ValidarFechaSalida() && citacion && chofer)
				{
					// When the citation picker text is empty, the citation time passed to the
					// write call is the current moment.
					DateTime citaC = DateTime.Now;
					if (dtpInicioCitacion.Text != "")
					{
						citaC = Convert.ToDateTime(dtpInicioCitacion.Text);
					}

					// The vehicle code is returned through the ref parameter into the
					// codigoVehiculo field, which every EscribirArchivoMediaVuelta call below
					// passes on.
					bool existeVehiculo = ValidarExistenciaDeVehiculo(txtIdentificador.Text, ref codigoVehiculo);
					DateTime fechaHoraSectorComun;

					DateTime fechaHoraSalida = DateTime.Now;
					// Printing the date as a short date and parsing it back drops the time,
					// leaving today at midnight. fechaSinHora keeps that midnight as a string, and
					// the later steps re-parse it each time they need a fresh base.
					fechaHoraSalida = DateTime.Parse(fechaHoraSalida.ToShortDateString());
					string fechaSinHora = fechaHoraSalida.ToString();
					// txtSale holds the departure time of day, for example "14:30" parsed as
					// 14h30m. Text that does not parse throws and ends in the catch.
					TimeSpan salidaIda = TimeSpan.Parse(txtSale.Text);
					int espera;
					int duracionReg;

					if (txtEspera.Text.Trim() == "")
					{
						espera = 0;
					}
					else
					{
						espera = int.Parse(txtEspera.Text);
					}
					
					if (txtDurRegreso.Text.Trim() == "")
					{
						duracionReg = 0;
					}
					else
					{
						duracionReg = int.Parse(txtDurRegreso.Text);
					}
					
					fechaHoraSalida = Convert.ToDateTime(fechaSinHora);
					fechaHoraSalida = fechaHoraSalida.Add(salidaIda);
					fechaHoraSalida = fechaHoraSalida.AddMinutes(int.Parse(txtDuracion.Text));
					fechaHoraSalida = fechaHoraSalida.AddMinutes(espera);
					
					DateTime fechaHoraRetorno = (fechaHoraSalida.AddMinutes(duracionReg));
					
					// With next-day selection checked, the base becomes tomorrow at midnight. This
					// happens after the computations above, so only instants built from
					// fechaSinHora from here on move one day later.
					if (checkSeleccionFecha.Checked)
					{
						fechaHoraSalida = DateTime.Now;
						fechaHoraSalida = fechaHoraSalida.AddDays(1);
						fechaHoraSalida = DateTime.Parse(fechaHoraSalida.ToShortDateString());
						fechaSinHora = fechaHoraSalida.ToString();
					}


					// The distribution file is chosen by the selected flag and distribution type,
					// and a code is matched there by the outbound duration. A result of 0 means no
					// match. The SelectedItem casts throw when nothing is selected.
					codigoDistribucionHoraria = RecuperarCodigoDistribucionHorariaPorCodigoBanderaVistaYCodigoTipoDistribucionHorariaVistaYDuracion(
						Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())),
						Convert.ToInt32(txtDuracion.Text.ToString()));

					if (codigoDistribucionHoraria == 0)
					{
						MessageBox.Show("Duración incorrecta", Despacho.Resources.Resources.cartelAtencion, MessageBoxButtons.OK);
						FlushMemory();
						return;
					}
					
					// The return code goes into a field, because SumarMinutos and the write calls
					// further down read it from there. It is matched by the return duration.
					if (chkRegreso.Checked)
					{
						this.codigoDistribucionHorariaRegreso = RecuperarCodigoDistribucionHorariaPorCodigoBanderaVistaYCodigoTipoDistribucionHorariaVistaYDuracion(
							Archivo.NombreArchivoDistribucionHoraria(Convert.ToInt32(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Convert.ToInt32(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString())),
							Convert.ToInt32(txtDurRegreso.Text.ToString()));

						if (codigoDistribucionHorariaRegreso == 0)
						{
							MessageBox.Show("Duración de regreso incorrecta", Despacho.Resources.Resources.cartelAtencion, MessageBoxButtons.OK);
							FlushMemory();
							return;
						}

					}
					
					// The minutes SumarMinutos gives for the chosen distribution's detail file and
					// the common-section abbreviation become the offset from departure to the
					// common-section time.
					int tiempoIda = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(codigoDistribucionHoraria), this.abreviaturaSectorComun);
					
					//Creamos variable hora llegada
					fechaHoraSalida = Convert.ToDateTime(fechaSinHora);
					// Despite its name, horaLlegada is the departure instant on the base date; for
					// example, tomorrow checked and 14:30 gives tomorrow at 14:30. It opens the
					// outbound overlap window and is passed to Imprimir.
					DateTime horaLlegada = fechaHoraSalida.Add(salidaIda);
					
					fechaHoraSalida = DateTime.Parse(fechaSinHora);
					fechaHoraSalida = fechaHoraSalida.Add(salidaIda);
					// Common-section instant = departure + tiempoIda; for example, 14:30 plus 35
					// minutes gives 15:05.
					fechaHoraSectorComun = fechaHoraSalida.AddMinutes(tiempoIda);
					
					// Abort is only an initial value. The variable is compared only with No, after
					// a Yes/No dialog.
					DialogResult dialogResult = DialogResult.Abort; //Arbitrario
					
					//Obtenemos hora final de la vuelta
					TimeSpan duracionTotal = new TimeSpan(0, int.Parse(txtDuracion.Text), 0);
					TimeSpan hora = new TimeSpan();
					TimeSpan salidaIda2 = TimeSpan.Parse(txtSale.Text);
					// hora is departure time of day plus outbound duration, kept as a TimeSpan so
					// that crossing midnight shows up in Days. For example, 23:00 plus 90 minutes
					// is 1.00:30, so Days is 1.
					hora = salidaIda2.Add(duracionTotal);
					
					// Adding hora to the base date rolls into the next day on its own, so
					// finDeVuelta is correct in both cases.
					DateTime finDeVuelta = Convert.ToDateTime(fechaSinHora).Add(hora);
					DateTime salidaPosibRegreso = Convert.ToDateTime(fechaSinHora).Date;
					DateTime finReg = new DateTime();
					
					TimeSpan horaEnTimeSpan = TimeSpan.Parse(txtSale.Text);
					
					TimeSpan tiempoEspera = new TimeSpan(0, espera, 0);
					TimeSpan tiempoRegreso = new TimeSpan(0, duracionReg, 0);
					TimeSpan tiempoDiaCompleto = new TimeSpan(24, 0, 0);
					
					// On a midnight crossing, base + hora − 24h gives 00:30 on the base date, and
					// AddDays(1) moves it to the next day. For example, 23:00 with 90 minutes and
					// a 10-minute wait gives a possible return at next-day 00:30 and finReg at
					// 00:40.
					if (hora.Days == 1)
					{
						fechaHoraSalida = DateTime.Parse(fechaSinHora);
						fechaHoraSalida = fechaHoraSalida.Add(hora); //Calculo la fecha y salida con fecha final
						fechaHoraSalida = fechaHoraSalida.Add(-tiempoDiaCompleto); //Le saco 24 hs para que me quede apuntado al dia (sumo y resto 24 hs)
						salidaPosibRegreso = fechaHoraSalida.AddDays(1); //Cambio el dia el dia
						finReg = salidaPosibRegreso.AddMinutes(espera); //Le sumo los minutos de espera
					}
					else
					{
						//Calculo la salida posible
						fechaHoraSalida = DateTime.Parse(fechaSinHora);
						// Without a crossing, the possible return is the end of the outbound leg,
						// for example 14:30 plus 90 minutes gives 16:00.
						salidaPosibRegreso = fechaHoraSalida.Add(hora);
						// Both inner branches set finReg to the end of the outbound leg plus the
						// wait, for example 16:00 plus 10 gives 16:10. When the return box is
						// unchecked, finReg keeps its default DateTime value.
						if (chkRegreso.Checked)
						{
							TimeSpan suma = hora.Add(tiempoRegreso);
							suma = suma.Add(tiempoEspera);
							if (suma.Days == 1)
							{
								fechaHoraSalida = DateTime.Parse(fechaSinHora);
								fechaHoraSalida = fechaHoraSalida.Add(hora);
								finReg = fechaHoraSalida.AddMinutes(int.Parse(txtEspera.Text));
							}
							else
							{
								fechaHoraSalida = DateTime.Parse(fechaSinHora);
								finReg = fechaHoraSalida.Add((hora.Add(tiempoEspera)));
							}
						}
					}
					
					// These stay at MinValue unless a return branch below fills them in.
					DateTime salidaReg = DateTime.MinValue;
					DateTime horaLlegadaReg = DateTime.MinValue;
					bool reiniciarContadorParaCocheChofer = false;

					bool validacion;
					
					#region Validaciones
					// This overlap check runs only when no file name is held. It tests the
					// outbound window from departure to the possible return against the grid, and
					// a conflict ends the click.
					if (this.nombreArchivo == "")
					{
						validacion = ValidarSuperposicionMediavuelta(txtIdentificador.Text, Convert.ToInt32(cboChofer.SelectedValue), horaLlegada, salidaPosibRegreso);

						if (validacion)
						{
							reiniciarContadorParaCocheChofer = true;
							crear = true;
						}
						else
						{
							reiniciarContadorParaCocheChofer = false;
							crear = false;
							MessageBox.Show(Despacho.Resources.Resources.mensajeVueltaVigente, Despacho.Resources.Resources.cartelAtencion, MessageBoxButtons.OK);
							FlushMemory();
							return;
						}

						// The return window runs from finReg to finReg plus the return duration,
						// for example 16:10 plus 80 gives 17:30. salidaReg is the return departure
						// plus the return common-section minutes.
						if (chkRegreso.Checked && crear && reiniciarContadorParaCocheChofer) // por lo tanto tambien tiene que existir cboBanderaPorVistaRegreso
						{
							int duracionRegreso = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(this.codigoDistribucionHorariaRegreso), this.abreviaturaSectorComunRegreso);
							TimeSpan horaEntimespan = TimeSpan.Parse(txtSalidaReg.Text);
							fechaHoraSalida = DateTime.Parse(fechaSinHora);
							fechaHoraSalida = fechaHoraSalida.Add(horaEntimespan);
							salidaReg = fechaHoraSalida.AddMinutes(duracionRegreso);
							horaLlegadaReg = finReg.AddMinutes(int.Parse(txtDurRegreso.Text));

							// When the outbound leg passes midnight, the return common-section
							// time moves to the next day. fechaHoraSectorComun already carries any
							// day change from its own computation.
							if (hora.Days == 1)
							{
								salidaReg = salidaReg.AddDays(1);
							}
							else
							{
								TimeSpan suma = hora.Add(tiempoRegreso);
								suma = suma.Add(tiempoEspera);
								if (suma.Days == 1)
								{
									salidaReg = salidaReg.AddDays(1);
								}
							}
							
							validacion = ValidarSuperposicionMediavuelta(txtIdentificador.Text, Convert.ToInt32(cboChofer.SelectedValue), finReg, horaLlegadaReg);

							if (validacion)
							{
								reiniciarContadorParaCocheChofer = true;
								crear = true;
							}
							else
							{
								reiniciarContadorParaCocheChofer = false;
								crear = false;
								MessageBox.Show(Despacho.Resources.Resources.mensajeVueltaVigente, Despacho.Resources.Resources.cartelAtencion, MessageBoxButtons.OK);
								FlushMemory();
								return;
							}
						}
					}
					#endregion

					// True from the common-section check means no other vehicle is within a minute
					// of the given time.
					bool huboDespachosComunes = false;

					// When no file name is held, reaching this line means the overlap checks above
					// set the flag, so both the new-record path and the held-file path continue
					// here.
					if (reiniciarContadorParaCocheChofer || this.nombreArchivo != "")
					{
						string tablaRelacionesBanderasInternas = "";
						if (codigoDistribucionHoraria != 0)
						{						
							// With half-trip validation checked, the outbound overlap is checked
							// again, now also for held files. New records additionally get a
							// common-section check. Answering No, the default button, only clears
							// crear, so the cleanup below still runs.
							if (ckValidacionMediaVuelta.Checked)
							{
								#region Antes de despachar, verificar que no exista una media vuelta del mismo ramal que se superponga
								validacion = ValidarSuperposicionMediavuelta(txtIdentificador.Text, Convert.ToInt32(cboChofer.SelectedValue), horaLlegada, salidaPosibRegreso);
								if (validacion)
								{
									reiniciarContadorParaCocheChofer = true;
									crear = true;
								}
								else
								{
									reiniciarContadorParaCocheChofer = false;
									crear = false;
									MessageBox.Show(Despacho.Resources.Resources.mensajeVueltaVigente, Despacho.Resources.Resources.cartelAtencion, MessageBoxButtons.OK);
									FlushMemory();
									return;
								}

								if (nombreArchivo == "")
								{
									// On a conflict the callee also sets the
									// isPuedeDespacharIgualmente field to false.
									huboDespachosComunes = DespachoValidoEnSectorComunGrillaDespachadas(fechaHoraSectorComun, ref isPuedeDespacharIgualmente);
									if (!huboDespachosComunes)
									{
										dialogResult = MessageBox.Show(Despacho.Resources.Resources.mensajeRangoMediaVuelta.ToString(), Despacho.Resources.Resources.cartelAtencion.ToString(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
										if (dialogResult == DialogResult.No)
										{
											crear = false;
											reiniciarContadorParaCocheChofer = false;
										}
									}
								}
								#endregion
							}

							if (crear)
							{
								// The flag tables are stored in fields, and Rows[0] is read from
								// them in every write call. An empty table throws there and ends
								// in the catch.
								tablaBanderaIda = RecuperarBanderaPorCodigoBanderaVista(true, Convert.ToInt32(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()));

								if (chkRegreso.Checked)
								{
									tablaBanderaRegreso = RecuperarBanderaPorCodigoBanderaVista(false, Convert.ToInt32(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()));
								}
								
								// The return common-section time is rebuilt here so it can be
								// checked even for held files. The earlier return block only ran
								// when no file name was held.
								if (ckValidacionMediaVuelta.Checked && chkRegreso.Checked)
								{
									int duracionRegreso = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(this.codigoDistribucionHorariaRegreso), this.abreviaturaSectorComunRegreso);
									TimeSpan horaEntimespan = TimeSpan.Parse(txtSalidaReg.Text);
									fechaHoraSalida = DateTime.Parse(fechaSinHora);
									fechaHoraSalida = fechaHoraSalida.Add(horaEntimespan);
									salidaReg = fechaHoraSalida.AddMinutes(duracionRegreso);
									// The day shift applies when the outbound leg, or the outbound
									// leg plus the return duration and the wait, passes midnight.
									// For example, 23:30 plus 30 plus 10 gives 1.00:10.
									if (hora.Days == 1 || hora.Add(tiempoRegreso).Add(tiempoEspera).Days == 1)
									{
										salidaReg = salidaReg.AddDays(1);
									}
									huboDespachosComunes = DespachoValidoEnSectorComunGrillaDespachadas(salidaReg, ref isPuedeDespacharIgualmente);
									if (!huboDespachosComunes)
									{
										dialogResult = MessageBox.Show(Despacho.Resources.Resources.mensajeRangoMediaVuelta.ToString(), Despacho.Resources.Resources.cartelAtencion.ToString(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
										if (dialogResult == DialogResult.No)
										{
											crear = false;
											reiniciarContadorParaCocheChofer = false;
										}
									}
								}
								
								// && binds tighter than ||, and tablaRelacionesBanderasInternas is
								// still empty here. So the grouped test holds however the two
								// boxes are set, and only crear decides.
								if ((tablaRelacionesBanderasInternas == "" && ckValidacionMediaVuelta.Checked || !ckValidacionMediaVuelta.Checked || !chkRegreso.Checked) && crear)
								{
									// Held-file path: the record is written with
									// codigoMediaVueltaModificada. With a return leg, salidaReg
									// and horaLlegadaReg are computed again here, because the
									// return block near the top ran only for new records.
									if (this.nombreArchivo != "")
									{
										this.CargarUltimaDuracionBanderaIda();
										if (chkRegreso.Checked)
										{
											this.CargarUltimaDuracionBanderaRegreso();
											int duracionRegreso = SumarMinutos(Archivo.NombreArchivoDetalleDistribucionHoraria(this.codigoDistribucionHorariaRegreso), this.abreviaturaSectorComunRegreso);
											TimeSpan horaEntimespan = TimeSpan.Parse(txtSalidaReg.Text);
											fechaHoraSalida = DateTime.Parse(fechaSinHora);
											fechaHoraSalida = fechaHoraSalida.Add(horaEntimespan);
											salidaReg = fechaHoraSalida.AddMinutes(duracionRegreso);
											if (hora.Days == 1 || hora.Add(tiempoRegreso).Add(tiempoEspera).Days == 1)
											{
												salidaReg = salidaReg.AddDays(1);
											}
											horaLlegadaReg = finReg.AddMinutes(int.Parse(txtDurRegreso.Text));

											// Arguments are positional and must follow the
											// callee's parameter order. salidaReg and
											// fechaHoraSectorComun are each passed in two
											// positions.
											EscribirArchivoMediaVuelta(codigoMediaVueltaModificada,
															  int.Parse(cboChofer.SelectedValue.ToString()),
															  codigoVehiculo,
			                                                  int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()),

			                                                  codigoDistribucionHoraria,
			                                                  int.Parse(txtDuracion.Text),
			                                                  "Creada",
			                                                  DateTime.Now,
			                                                  finDeVuelta,
			                                                  horaLlegada,
			                                                  cboServicios.Text,
			                                                  txtIdentificador.Text,

			                                                  this.codigoEmpresa, //en vez de avu

			                                                  codigoDistribucionHorariaRegreso,
			                                                  int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()),
			                                                  int.Parse(txtDurRegreso.Text),
			                                                  horaLlegadaReg,
			                                                  finReg,


			                                                  this.codigoVista, //en vez de codigoBanderaGenerada
			                                                  this.codigoGrupo,
			                                                  tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(),
			                                                  tablaBanderaRegreso.Rows[0]["abreviaturaBandera"].ToString(),
												  			  int.Parse(cboServicios.SelectedValue.ToString()),
															  cboTipoDeDistribucionHorariaVista.Text,
															  cboTipoDeDistribucionHorariaVistaRegreso.Text,
												  			  fechaHoraSectorComun,
															  salidaReg,
			                                                  int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), //en vez de codigoBandera
			                                                  int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), // en vez de codigoBanderaRegreso
												  			  salidaReg,
												  			  cboChofer.Text,
												  			  this.descripcionLinea,
												  			  this.descripcionHorario,
												  			  cboTipoDeDistribucionHorariaVista.Text,
												  			  cboTipoDeDistribucionHorariaVistaRegreso.Text,
															  tablaBanderaIda.Rows[0]["color"].ToString(),
												  			  tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(),
												  			  tablaBanderaRegreso.Rows[0]["descripcionBandera"].ToString(),
			                                                  1,
															  2,
															  fechaHoraSectorComun,
															  citaC);
										}
										else
										{
											// In the one-way write, every return-only argument is
											// filled with -1, an empty string or DateTime.Now.
											EscribirArchivoMediaVuelta(codigoMediaVueltaModificada,
															  int.Parse(cboChofer.SelectedValue.ToString()),
															  codigoVehiculo,
			                                                  int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()),

			                                                  codigoDistribucionHoraria,
			                                                  int.Parse(txtDuracion.Text),
			                                                  "Creada",
			                                                  DateTime.Now,
			                                                  finDeVuelta,
			                                                  horaLlegada,
			                                                  cboServicios.Text,
			                                                  txtIdentificador.Text,


			                                                  this.codigoEmpresa, //en vez de avu


			                                                  -1,
			                                                  -1,
			                                                  -1,
                                                              DateTime.Now,
                                                              DateTime.Now,
			                                                  this.codigoVista, //en vez de codigoBanderaGenerada
			                                                  this.codigoGrupo,
			                                                  tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(),
			                                                  "",
												  			  int.Parse(cboServicios.SelectedValue.ToString()),
												              cboTipoDeDistribucionHorariaVista.Text,
												              "",
												  			  fechaHoraSectorComun,
												  			  DateTime.Now,
			                                                  int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), //en vez de codigoBandera
			                                                  -1, // en vez de codigoBanderaRegreso
			                                                  DateTime.Now,
												  			  cboChofer.Text,
												  			  this.descripcionLinea,
												  			  this.descripcionHorario,
												  			  cboTipoDeDistribucionHorariaVista.Text,
												              "",
												  			  tablaBanderaIda.Rows[0]["color"].ToString(),
												  			  tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(),
												  			  "",
			                                                  1,
															  2,
															  fechaHoraSectorComun,
															  citaC);
										}
									}
									else
									{
										// The return code is taken again from the first row of
										// tablaDistribucionesHorariasRegreso whose duration text,
										// trailing spaces removed, equals txtDurRegreso exactly.
										// So "80" does not match "080".
										if (chkRegreso.Checked)
										{
											bool encontreDistRegreso = false;
											for (int i = 0; i < this.tablaDistribucionesHorariasRegreso.Rows.Count; i++)
											{
												if (this.tablaDistribucionesHorariasRegreso.Rows[i]["duracion"].ToString().TrimEnd() == txtDurRegreso.Text)
												{
													encontreDistRegreso = true;
													this.codigoDistribucionHorariaRegreso = int.Parse(this.tablaDistribucionesHorariasRegreso.Rows[i]["codigoDistribucionHorariaGenerada"].ToString());
													break;
												}
											}

											if (encontreDistRegreso)
											{
												CargarUltimaDuracionBanderaIda();
												CargarUltimaDuracionBanderaRegreso();

												// New records pass 0 where the held-file path passes
												// codigoMediaVueltaModificada.
												EscribirArchivoMediaVuelta(0,
																  int.Parse(cboChofer.SelectedValue.ToString()),
																  codigoVehiculo,
				                                                  int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()),

				                                                  codigoDistribucionHoraria,
				                                                  int.Parse(txtDuracion.Text),
				                                                  "Creada",
				                                                  DateTime.Now,
				                                                  finDeVuelta,
				                                                  horaLlegada,
				                                                  cboServicios.Text,
				                                                  txtIdentificador.Text,

				                                                  this.codigoEmpresa, //en vez de avu

				                                                  codigoDistribucionHorariaRegreso,
				                                                  int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()),
				                                                  int.Parse(txtDurRegreso.Text),
				                                                  horaLlegadaReg,
				                                                  finReg,


				                                                  this.codigoVista, //en vez de codigoBanderaGenerada
				                                                  this.codigoGrupo,
				                                                  tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(),
				                                                  tablaBanderaRegreso.Rows[0]["abreviaturaBandera"].ToString(),
													  			  int.Parse(cboServicios.SelectedValue.ToString()),
																  cboTipoDeDistribucionHorariaVista.Text,
																  cboTipoDeDistribucionHorariaVistaRegreso.Text,
													  			  fechaHoraSectorComun,
																  salidaReg,
				                                                  int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), //en vez de codigoBandera
				                                                  int.Parse(((DataRowView)cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), // en vez de codigoBanderaRegreso
													  			  salidaReg,
													  			  cboChofer.Text,
													  			  this.descripcionLinea,
													  			  this.descripcionHorario,
													  			  cboTipoDeDistribucionHorariaVista.Text,
													  			  cboTipoDeDistribucionHorariaVistaRegreso.Text,
																  tablaBanderaIda.Rows[0]["color"].ToString(),
													  			  tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(),
													  			  tablaBanderaRegreso.Rows[0]["descripcionBandera"].ToString(),
				                                                  1,
																  2,
																  fechaHoraSectorComun,
																  citaC);
											}
											else
											{
												// With no matching return row, nothing is written.
												// crear and limpiar are cleared, so there is no
												// printing and the form is not cleared.
												MessageBox.Show(Despacho.Resources.Resources.mensajeDistribucionRegresoVacia.ToString());
												limpiar = false;
												crear = false;
											}
										}
										else
										{
											CargarUltimaDuracionBanderaIda();

											EscribirArchivoMediaVuelta(0,
															  int.Parse(cboChofer.SelectedValue.ToString()),
															  codigoVehiculo,
			                                                  int.Parse(((DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()),

			                                                  codigoDistribucionHoraria,
			                                                  int.Parse(txtDuracion.Text),
			                                                  "Creada",
			                                                  DateTime.Now,
			                                                  finDeVuelta,
			                                                  horaLlegada,
			                                                  cboServicios.Text,
			                                                  txtIdentificador.Text,


			                                                  this.codigoEmpresa, //en vez de avu


			                                                  -1,
			                                                  -1,
			                                                  -1,
                                                              DateTime.Now,
                                                              DateTime.Now,
			                                                  this.codigoVista, //en vez de codigoBanderaGenerada
			                                                  this.codigoGrupo,
			                                                  tablaBanderaIda.Rows[0]["abreviaturaBandera"].ToString(),
			                                                  "",
												  			  int.Parse(cboServicios.SelectedValue.ToString()),
															  cboTipoDeDistribucionHorariaVista.Text,
															  "",
												  			  fechaHoraSectorComun,
												  			  DateTime.Now,
			                                                  int.Parse(((DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), //en vez de codigoBandera
			                                                  -1, // en vez de codigoBanderaRegreso
			                                                  DateTime.Now,
												  			  cboChofer.Text,
												  			  this.descripcionLinea,
												  			  this.descripcionHorario,
												  			  cboTipoDeDistribucionHorariaVista.Text,
												              "",
												  			  tablaBanderaIda.Rows[0]["color"].ToString(),
												  			  tablaBanderaIda.Rows[0]["descripcionBandera"].ToString(),
												              "",
			                                                  1,
															  2,
															  fechaHoraSectorComun,
															  citaC);
										}
									}
								}
								else
								{
									// Both branches clear limpiar, so the form is not reset when
									// the write step was skipped.
									if (tablaRelacionesBanderasInternas == Despacho.Resources.Resources.mensajeVehiculoYaDespachado.ToString())
									{
										limpiar = false;
									}
									else
									{
										limpiar = false;
									}
								}
								
								// The previous form and tickets are closed and disposed before
								// Imprimir runs again.
								if (frm != null)
								{
									frm.Close();
									frm.Dispose();
								}

								if (ticketIDA != null)
								{
									ticketIDA.Close();
									ticketIDA.Dispose();
								}

								if (ticketREG != null)
								{
									ticketREG.Close();
									ticketREG.Dispose();
								}

								// Printing needs crear plus either the print box or the
								// recuperarParametros result. DateTime.Parse of a time-only text
								// such as "14:30" gives today at 14:30. A one-way trip passes
								// DateTime.Now as the return time.
								if ((chkImprimir.Checked || recuperarParametros(this.mostrarPantalla)) && crear)
								{
									if (chkRegreso.Checked)
									{
										Imprimir(DateTime.Parse(txtSale.Text), true, DateTime.Parse(txtSalidaReg.Text), horaLlegada);
									}
									else
									{
										Imprimir(DateTime.Parse(txtSale.Text), false, DateTime.Now, horaLlegada);
									}
								}
								
								this.crear = true;
								
								// The relation data is saved whenever this block is reached. That
								// includes cases where a No answer above cleared crear after this
								// block was entered.
								if (chkRegreso.Checked)
								{
									#region Guardar relaciones bandera interna
									cargarDatosRelacionBanderas();
									#endregion
								}
								
								#region Relacion cochechofer
								cargarDatosRelacionCocheChofer();
								cargarDatosRelacionChoferServicio();
								#endregion
								// The citation picker is disabled after each pass through this
								// block.
								this.dtpInicioCitacion.Enabled = false;
								if (crear)
								{
									// Once created, a held file is deleted. The form is reset only
									// when limpiar is still true.
									if (nombreArchivo == "")
									{

									}
									else
									{
										eliminarArchivo(nombreArchivo);
									}

									if (limpiar)
									{
										btnLimpiar_Click(sender, e);
									}
								}
							}
							else
							{
								
							}
						}
						else
						{
							MessageBox.Show(Despacho.Resources.Resources.mensajeCamposDistribucionIncompletos.ToString(), "Error 6", MessageBoxButtons.OK);
						}
					}
				}
				else
				{
					// When citation or driver failed, their own message has already been shown, so
					// none is added here.
					if (citacion && chofer)
					{
						MessageBox.Show(Despacho.Resources.Resources.mensajeCamposIncompletos.ToString(), "Error 7", MessageBoxButtons.OK);
					}
				}
				
				// These lines run only when no early return happened: the identifier box is
				// re-enabled, the flag combo gets focus and memory is flushed.
				this.txtIdentificador.Enabled = true;
				
				this.cboBanderaPorVista.Focus();
				FlushMemory();
				
			}
			catch (Exception)
			{
				// Any exception from a parse, a cast or a missing row ends here with one generic
				// message. This path does not flush memory.
				MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error 8", MessageBoxButtons.OK);
			}
			finally
			{}
		}

		/// <summary>
		/// Only active when usaCitacion is true. The half-trip start is today, or tomorrow when the
		/// box is checked, at txtSale. It must not be earlier than the citation start; equal
		/// passes. For example, a start of 14:30 with a citation at 14:45 is rejected. An
		/// unparsable citation text throws in the caller's try.
		/// </summary>
		private bool ValidarCitacion()
		{
		    bool resultado = true;
            if (usaCitacion)
            {
                DateTime fechaHoraActual = DateTime.Now;
                fechaHoraActual = DateTime.Parse(fechaHoraActual.ToShortDateString());
                string fechaSinHora = fechaHoraActual.ToString();
                TimeSpan horaEntimespan = TimeSpan.Parse(txtSale.Text);
                fechaHoraActual = Convert.ToDateTime(fechaSinHora);
                fechaHoraActual = fechaHoraActual.Add(horaEntimespan);
                if (checkSeleccionFecha.Checked)
                {
                    fechaHoraActual = fechaHoraActual.AddDays(1);
                }
                if (fechaHoraActual < Convert.ToDateTime(dtpInicioCitacion.Text))
                {
                    resultado = false;
                    MessageBox.Show("La fecha de inicio de la citación debe ser menor o igual al nicio de la media vuelta", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            return resultado;
		}

		/// <summary>
		/// Rejects the driver when an absence entry's range strictly contains the current moment
		/// and its Chofer equals the combo's displayed text. An entry that ends exactly now does
		/// not block. The first match found supplies the reason shown.
		/// </summary>
		private bool ValidarChofer()
		{
		    bool resultado = true;
		    DateTime fechaHoraActual = DateTime.Now;

            // & does not short-circuit, so all three conditions and both date conversions are
            // evaluated for every entry.
            NovedadChofer novedadChofer = listaNovedadesChoferes.Where(x => Convert.ToDateTime(x.FechaYHoraDesde) < fechaHoraActual & Convert.ToDateTime(x.FechaYHoraHasta) > fechaHoraActual & x.Chofer == this.cboChofer.Text).FirstOrDefault();
            if (novedadChofer != null)
            {
                resultado = false;
                MessageBox.Show(
                    "No se permite despachar al chofer " + this.cboChofer.Text + " porque tiene una novedad con motivo " +
                    novedadChofer.Motivo, "Chofer con novedad", MessageBoxButtons.OK);
            }
            return resultado;
		}

		/// <summary>
		/// Returns true when no grid data source exists, or when no listed row overlaps the new
		/// window for the same driver or the same vehicle.
		/// </summary>
		private bool ValidarSuperposicionMediavuelta(string identificadorVehiculo, int codigoChofer, DateTime fechaHoraSalida, DateTime fechaHoraLlegada)
		{
			bool resultado = false;
			
			dgvMediasVueltasDespachadas.Refresh();
			DataView dv = (DataView)dgvMediasVueltasDespachadas.DataSource;
			if (dv != null)
			{
				DataTable dt = dv.Table;

				// Iterating the DataView honors its filter, so rows hidden by the view are not
				// compared. Touching intervals count as overlapping: a row from 14:00 to 16:00
				// blocks a new window from 16:00 to 17:00. Rows with state 3 are ignored. Vehicle
				// identifiers are compared case-insensitively.
				bool cocheChofer = (from DataRowView row in dv
                                    where fechaHoraSalida <= Convert.ToDateTime(row["fechaHoraLlegada"]) &&
				                    fechaHoraLlegada >= Convert.ToDateTime(row["fechaHoraSalida"]) &&
				                    Convert.ToInt32(row["codigoEstadoDespacho"]) != 3 &&
									(Convert.ToInt32(row["codigoChofer"]) == codigoChofer ||
										row["identificadorVehiculo"].ToString().ToUpper() == identificadorVehiculo.ToUpper())
                                    select row).Any();
				
				if (!cocheChofer)
				{
					resultado = true;
				}
			}
			else
			{
				resultado = true;
			}
			return resultado;
		}
		
		/// <summary>
		/// Scans every grid row in order. The first row whose common-section time is within one
		/// minute, inclusive, and whose vehicle differs sets the ref flag to false and returns
		/// false. For example, 15:05 against 15:06 conflicts, while 15:07 does not. The ref flag is
		/// left unchanged when the method returns true.
		/// </summary>
		private bool DespachoValidoEnSectorComunGrillaDespachadas(DateTime sectorComun, ref bool isPuedeDespacharIgualmente)
		{
			DateTime fechaHoraComun;
			for (int i = 0; i < this.dgvMediasVueltasDespachadas.RowCount; i++)
			{
				fechaHoraComun = DateTime.Parse(this.dgvMediasVueltasDespachadas.Rows[i].Cells["sectorComun"].Value.ToString());
				if (sectorComun <= fechaHoraComun.AddMinutes(1) && sectorComun >= fechaHoraComun.AddMinutes(-1))
				{
					// The same vehicle may share the common-section time. Identifiers are compared
					// with trailing spaces removed, and the comparison is case-sensitive, unlike
					// in the overlap check.
					if (this.txtIdentificador.Text.TrimEnd() != this.dgvMediasVueltasDespachadas.Rows[i].Cells["identificadorVehiculo"].Value.ToString().TrimEnd())
					{
						isPuedeDespacharIgualmente = false;
						return false;
					}
				}
			}
			return true;
		}
	}
}
