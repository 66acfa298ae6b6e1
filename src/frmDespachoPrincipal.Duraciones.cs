/*
 * Event handlers for the dispatch form. They match a typed trip duration against durations fetched
 * through ctrlDespachoDinamicoGIT, derive the arrival, common-sector and Regreso departure times
 * from the departure box, and rebuild the distribution-type lists when a bandera combo changes.
 * The Regreso bandera handler fills tablaDistribucionesHorariasRegreso, which
 * txtDurRegreso_Validating searches. txtDuracion_Validating fills txtLlegada, which
 * txtDurRegreso_Validating reads. Cyan marks a duration found in the table, light salmon one that
 * is not, and the masked text "  :" stands for a time not entered.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Speech.Synthesis;
using System.Runtime.Serialization.Json;
using BibliotecaDespacho;
using Despacho.Resources;
using System.Runtime.Remoting;
using System.Net;

namespace Despacho
{
    public partial class frmDespachoPrincipal : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs when the Ida duration box loses focus. It fetches the durations for the selected
        /// group, bandera and type, and looks for a row whose trimmed duracion equals the typed
        /// text exactly, so "45" matches but "045" does not. On a match it stores that row's code
        /// in codigoDistribucionHoraria and computes the derived times. With no match it only
        /// colors the box. An empty box skips everything, including the focus changes.
        /// </summary>
        private void txtDuracion_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                bool existeComoCodigoDistribucion = false;
                // Because of TrimEnd, a box holding only spaces counts as empty.
                if(txtDuracion.Text.TrimEnd() != "")
                {
                    // The result replaces tablaDistribucionesHorariasIda on every validation, so
                    // it follows the combos as selected now. A null result skips both the coloring
                    // and the focus move.
                    tablaDistribucionesHorariasIda = ctrlDespachoDinamicoGIT.RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(Convert.ToInt32(codigoGrupo), int.Parse(((System.Data.DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((System.Data.DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()));
                    if(tablaDistribucionesHorariasIda != null)
                    {
                        for (int i = 0; i < tablaDistribucionesHorariasIda.Rows.Count; i++)
                        {
                            if (tablaDistribucionesHorariasIda.Rows[i]["duracion"].ToString().TrimEnd() == ((TextBox)sender).Text)
                            {
                                // The break keeps the first matching row when a duration appears
                                // more than once.
                                codigoDistribucionHoraria = int.Parse(tablaDistribucionesHorariasIda.Rows[i]["codigoDistribucionHorariaGenerada"].ToString());
                                existeComoCodigoDistribucion = true;                                    
                                break;
                            }
                        }
                        if (existeComoCodigoDistribucion)
                        {
                            txtDuracion.BackColor = Color.Cyan;
							
                            // Any failure in this block, such as a non-numeric wait or an
                            // unparsable time, is swallowed. The derived boxes then keep their
                            // previous values while the duration box stays cyan.
                            try
                            {
								// "  :" is the empty masked time, on which TimeSpan.Parse would
								// throw.
								if(txtSale.Text != "  :")
								{
									// Minutes from departure to the common sector, computed by the
									// server from the typed duration and codigoSectorComun. They
									// are added to the departure time below.
									int duracionEntreSectorComunYPartida = ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(codigoGrupo),Int32.Parse(((System.Data.DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), Int32.Parse(((System.Data.DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), Int32.Parse(txtDuracion.Text), codigoSectorComun);
									TimeSpan sale;
									sale = TimeSpan.Parse(txtSale.Text);
									// Parsing the TimeSpan text gives today's date at that time,
									// so adding minutes rolls past midnight into the next day, and
									// only the time part is kept. For example, 23:30 plus 45 gives
									// 00:15:00, whatever the culture's date format.
									txtLlegada.Text = DateTime.Parse(DateTime.Parse(sale.ToString()).AddMinutes(double.Parse(txtDuracion.Text)).ToString()).ToString("HH:mm:ss");
									// Same midnight wraparound as txtLlegada, using the
									// common-sector minutes instead of the full duration.
									txtSectorComun.Text = DateTime.Parse(DateTime.Parse(sale.ToString()).AddMinutes(duracionEntreSectorComunYPartida).ToString()).ToString("HH:mm:ss");
								}
                                // With Regreso checked, the Regreso departure is the departure
                                // plus the duration plus the wait.
                                if(chkRegreso.Checked)
                                {
                                    TimeSpan minutosEspera;
                                    if(txtEspera.Text.Trim() == "")
                                    {
                                        // An empty wait is written back as "0" so the box shows
                                        // the value used.
                                        txtEspera.Text = "0";
                                        minutosEspera = new TimeSpan(0, 0, 0);
                                    }
                                    else
                                    {
                                        minutosEspera = new TimeSpan(0, Int32.Parse(txtEspera.Text), 0);
                                    }                                    
                                    TimeSpan duracion = new TimeSpan(0, Int32.Parse(txtDuracion.Text), 0);
                                    if(txtSale.Text != "  :")
                                    {
                                        TimeSpan tiempoRestar;
                                        TimeSpan resultado = TimeSpan.Parse(txtSale.Text);
                                        resultado = resultado.Add(duracion);
                                        tiempoRestar = resultado.Add(minutosEspera);

                                        // TimeSpan keeps counting past 24 hours, so a sum reaching
                                        // the next day is brought back under one day. For example,
                                        // 22:00 plus 90 minutes plus 40 minutes gives 1.00:10:00.
                                        // Days is 1, and subtracting 24 hours leaves 00:10:00.
                                        if (tiempoRestar.Days == 1)
                                        {
                                            TimeSpan diasrestar = new TimeSpan(-24, 0, 0);
                                            tiempoRestar = tiempoRestar.Add(diasrestar);
                                            txtSalidaReg.Text = tiempoRestar.ToString();
                                        }
                                        else
                                        {
                                            // Under one day, the same sum is recomputed from the
                                            // box and written in TimeSpan's hh:mm:ss form.
                                            txtSalidaReg.Text = (TimeSpan.Parse(txtSale.Text).Add(duracion).Add(minutosEspera)).ToString();
                                        }
                                    }                         
                                }                                
                            }
                            catch
                            {
                                
                            }
                            btnCrearMV.Focus();
                        }
                        else
                        {
                            // No row matched, so codigoDistribucionHoraria keeps whatever value it
                            // held before.
                            txtDuracion.BackColor = Color.LightSalmon;
                        }
                    }
                    // Reached whenever the fetched table is not null, whether or not a row
                    // matched.
                    cboServicios.Focus();
                }
                
            }
            catch(System.Runtime.Remoting.RemotingTimeoutException)
            {
                // Caught ahead of RemotingException, from which it derives, because C# rejects a
                // catch already covered by an earlier one. Like the next four handlers, it shows a
                // message and calls conexion3g.conecta.
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch(System.Runtime.Remoting.RemotingException)
            {
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch(System.Runtime.Remoting.ServerException)
            {
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch(System.Reflection.TargetInvocationException)
            {
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch(System.Net.WebException)
            {
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                // Unlike the handlers above, this catch-all shows a message but does not
                // reconnect.
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Runs when the Regreso duration box loses focus. With chkRegreso checked, it searches
        /// tablaDistribucionesHorariasRegreso, which cboBanderaPorVistaRegreso_SelectedIndexChanged
        /// loads, and makes no server call itself. The typed text is compared untrimmed against
        /// trimmed duracion values. A match stores the row's code in
        /// codigoDistribucionHorariaRegreso. A missing, empty or unmatched table colors the box
        /// light salmon. Focus moves afterwards even when chkRegreso is unchecked.
        /// </summary>
        private void txtDurRegreso_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                bool comoCodigoDistribucion = false;
                if (chkRegreso.Checked)
                {
                    if (tablaDistribucionesHorariasRegreso != null)
                    {
                        if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
                        {
                            for (int i = 0; i < tablaDistribucionesHorariasRegreso.Rows.Count; i++)
                            {
                                if (tablaDistribucionesHorariasRegreso.Rows[i]["duracion"].ToString().TrimEnd() == txtDurRegreso.Text)
                                {
                                    comoCodigoDistribucion = true;
                                    codigoDistribucionHorariaRegreso = int.Parse(tablaDistribucionesHorariasRegreso.Rows[i]["codigoDistribucionHorariaGenerada"].ToString());                                        
                                    break;
                                }
                            }
                            if(comoCodigoDistribucion)
                            {
                                if(txtSalidaReg.Text != "  :")
                                {
                                    int espera;
                                    // Both "0" and blank mean no wait, giving the same result as
                                    // parsing "0".
                                    if(txtEspera.Text.TrimEnd() == "0" || txtEspera.Text.Trim() == "")
                                    {
                                        espera = 0;
                                    }
                                    else
                                    {
                                        espera = Int32.Parse(txtEspera.Text);
                                    }
                                    // The Regreso departure is rebuilt from txtLlegada, so it
                                    // relies on txtDuracion_Validating having filled that box. If
                                    // txtLlegada still holds "  :", the parse throws and the
                                    // catch-all below shows its message. For example, arrival
                                    // 23:50 with a wait of 20 gives 00:10:00.
                                    txtSalidaReg.Text = DateTime.Parse(DateTime.Parse(txtLlegada.Text).AddMinutes(espera).ToString()).ToString("HH:mm:ss");
                                }
                                txtDurRegreso.BackColor = Color.Cyan;
                            }
                            else
                            {
                                txtDurRegreso.BackColor = Color.LightSalmon;
                            }
                        }
                        else
                        {
                            txtDurRegreso.BackColor = Color.LightSalmon;
                        }
                    }
                    else
                    {
                        txtDurRegreso.BackColor = Color.LightSalmon;
                    }
                }
                // isSaleDeBandera is set while cboBanderaPorVista_SelectedIndexChanged works, so a
                // validation running during that handler sends focus to txtIdentificador rather
                // than the create button.
                if (isSaleDeBandera)
                {
                    txtIdentificador.Focus();
                }
                else
                {
                    // While inicio is set, focus is left where it is.
                    if(!inicio)
                    {
                        btnCrearMV.Focus();
                    }
                }
            }
            catch(System.Runtime.Remoting.RemotingTimeoutException)
            {
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch(System.Runtime.Remoting.RemotingException)
            {
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch(System.Runtime.Remoting.ServerException)
            {
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch(System.Reflection.TargetInvocationException)
            {
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch(System.Net.WebException)
            {
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
                conexion3g.conecta();
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Runs when the Ida bandera combo changes, but only outside inicio. For a bandera whose
        /// codigoBanderaGenerada is positive, it reloads the type list from the server, keeping
        /// only rows whose sentido is "i" in either case, and reselects the previously shown type
        /// when it is still listed. A bandera with a code of zero or less clears the Ida times and
        /// sets isGeneradaPuedeDespachar to false.
        /// </summary>
        private void cboBanderaPorVista_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
			try
			{
				if (!inicio)
				{
					if (int.Parse(((System.Data.DataRowView)cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()) > 0)
					{
						// Cleared again at the end of this handler, but the early return on a
						// failed fetch leaves it true.
						isSaleDeBandera = true;
						// Saved before rebinding, since assigning a new DataSource can change the
						// combo's text.
						string cboTipoDeDistribucionGuardado = cboTipoDeDistribucionHorariaVista.Text;
						DataTable tablaAClonar = null;
						try
						{
							DataTable tabla = ctrlDespachoDinamicoGIT.RecuperarBanderasYTiposDistribucionPorVista(Convert.ToInt32(codigoGrupo), codigoVista).Tables["tiposDistribucionesHorarias"];
							// Clone copies only the schema, so the filtered rows can be imported
							// into a table with the same columns.
							tablaAClonar = tabla.Clone();
							for (int i = 0; i < tabla.Rows.Count; i++)
							{
								if (tabla.Rows[i]["sentido"].ToString().ToLower() == "i")
								{
									tablaAClonar.ImportRow(tabla.Rows[i]);
								}
							}
						}
						catch (System.Exception)
						{
							// A failed fetch aborts the tVista thread, shows its own message and
							// returns, skipping the focus move and the flag reset at the end.
							tVista.Abort();
							MessageBox.Show(Despacho.Resources.Resources.mensajeErrorRecuperarDistribucion, "Error", MessageBoxButtons.OK);
							return;
						}
						cboTipoDeDistribucionHorariaVista.DataSource = tablaAClonar;
						cboTipoDeDistribucionHorariaVista.DisplayMember = tablaAClonar.Columns["descripcionTipoDistribucion"].ColumnName;
						cboTipoDeDistribucionHorariaVista.ValueMember = tablaAClonar.Columns["codigoTipoDistribucion"].ColumnName;
						// With no matching types, the duration is cleared and reset to white,
						// neither cyan nor salmon, and dispatch is still allowed below.
						if (!(tablaAClonar.Rows.Count > 0))
						{
							txtDuracion.Text = "";
							txtDuracion.BackColor = Color.White;
						}
						else
						{
							try
							{
								DataTable tipos = (System.Data.DataTable) cboTipoDeDistribucionHorariaVista.DataSource;
								for (int x = 0; x < tipos.Rows.Count; x++)
								{
									if (tipos.Rows[x]["descripcionTipoDistribucion"].ToString() == cboTipoDeDistribucionGuardado)
									{
										// Assigning Text selects the item with that text,
										// restoring the type chosen before the reload.
										cboTipoDeDistribucionHorariaVista.Text = cboTipoDeDistribucionGuardado;
										break;
									}
								}
								// The type handler is called directly so the duration is refreshed
								// even if restoring the text leaves the index unchanged. Errors
								// from it and from buscarDatosRelacionBanderas are swallowed.
								cboTipoDeDistribucionHorariaVista_SelectedIndexChanged(new object(), new EventArgs());
								buscarDatosRelacionBanderas();
							}
							catch
							{
							}
						}
						isGeneradaPuedeDespachar = true;
					}
					else
					{
						MessageBox.Show("La bandera seleccionada no esta generada", "Atención", MessageBoxButtons.OK);
						// "  :" resets the masked time boxes to empty.
						txtSectorComun.Text = "  :";
						txtLlegada.Text = "  :";
						txtDuracion.Text = "";
						txtDuracion.BackColor = Color.LightSalmon;
						isGeneradaPuedeDespachar = false;
					}
				}
				// Reached after both branches, and also when inicio is set.
				txtIdentificador.Focus();
				isSaleDeBandera = false;
			}
			catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
				conexion3g.conecta();
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
				conexion3g.conecta();
			}
			catch(System.Runtime.Remoting.ServerException)
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
				conexion3g.conecta();
			}
			catch(System.Reflection.TargetInvocationException)
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
				conexion3g.conecta();
			}
			catch(System.Net.WebException)
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
				conexion3g.conecta();
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
			}
		}
        
        /// <summary>
        /// Runs when the Regreso bandera combo changes, but only outside inicio. It reloads the
        /// Regreso type list with rows whose sentido is "v" and proposes a duration from the hour
        /// range of the Regreso departure. It also loads tablaDistribucionesHorariasRegreso, which
        /// txtDurRegreso_Validating searches. Unlike the Ida handler, a failed type fetch is not
        /// caught locally and reaches the outer handlers.
        /// </summary>
        private void cboBanderaPorVistaRegreso_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
			try
			{
				if (!inicio)
				{
					if (int.Parse(((System.Data.DataRowView)cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()) > 0)
					{
						string cboTipoDeDistribucionGuardado = cboTipoDeDistribucionHorariaVistaRegreso.Text;
						DataTable tablaAClonar = null;
						DataTable tabla = ctrlDespachoDinamicoGIT.RecuperarBanderasYTiposDistribucionPorVista(Convert.ToInt32(codigoGrupo), codigoVista).Tables["tiposDistribucionesHorarias"];
						tablaAClonar = tabla.Clone();
						for (int i = 0; i < tabla.Rows.Count; i++)
						{
							if (tabla.Rows[i]["sentido"].ToString().ToLower() == "v")
							{
								tablaAClonar.ImportRow(tabla.Rows[i]);
							}
						}
						cboTipoDeDistribucionHorariaVistaRegreso.DataSource = tablaAClonar;
						cboTipoDeDistribucionHorariaVistaRegreso.DisplayMember = tablaAClonar.Columns["descripcionTipoDistribucion"].ColumnName;
						cboTipoDeDistribucionHorariaVistaRegreso.ValueMember = tablaAClonar.Columns["codigoTipoDistribucion"].ColumnName;
						if (!(tablaAClonar.Rows.Count > 0))
						{
							txtDurRegreso.Text = "";
							txtDurRegreso.BackColor = Color.White;
						}
						else
						{
							try
							{
								// "System.Data.DataRowView" is what the combo shows when its items
								// have not taken DisplayMember and ValueMember, so such text
								// counts as no real selection. A null SelectedValue throws here
								// and is swallowed by the empty catch.
								if (cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "" && cboTipoDeDistribucionHorariaVistaRegreso.Text.Trim() != "System.Data.DataRowView" && cboTipoDeDistribucionHorariaVistaRegreso.SelectedValue.ToString() != "System.Data.DataRowView" )
								{	
									if(txtSalidaReg.Text != "  :")
									{
										// The range lookup takes the Regreso bandera's
										// SelectedValue, the vista and the departure text as
										// typed.
										DataTable rangoHorario = ctrlDespachoDinamicoGIT.RecuperarRangoHorarioPorBanderaYHoraSalida(Convert.ToInt32(codigoGrupo),
                                                                                                                                    codigoVista,                                                                                                                                    
                                                                                                                                    Convert.ToInt32(cboBanderaPorVistaRegreso.SelectedValue),
                                                                                                                                    txtSalidaReg.Text);
										// When a range row exists, its duration and type
										// description override the box and the combo. Otherwise
										// both keep their earlier values.
										if(rangoHorario.Rows.Count != 0)
										{
											txtDurRegreso.Text = rangoHorario.Rows[0]["duracion"].ToString();
											txtDurRegreso.BackColor = Color.Cyan;
											cboTipoDeDistribucionHorariaVistaRegreso.Text = rangoHorario.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
										}
										// Reads the Regreso type combo after the range lookup may
										// have changed its selection.
										if (int.Parse(((System.Data.DataRowView) cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()) > 0)
										{
											// txtDurRegreso_Validating matches typed durations
											// against this table, so it reflects the Regreso
											// bandera and type selected here.
											tablaDistribucionesHorariasRegreso = ctrlDespachoDinamicoGIT.RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(Convert.ToInt32(codigoGrupo), int.Parse(((System.Data.DataRowView) cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((System.Data.DataRowView) cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()));
											// When recuperarParametros returns true, the duration
											// last remembered for this bandera in
											// ultimaDuracionBanderaRegreso is used first, then the
											// table's first row. The box is cleared and marked
											// light salmon when the parameter is off or the table
											// has no rows.
											if(recuperarParametros(duracionAutomatica))
											{
												int duracionElegida;
												if(ultimaDuracionBanderaRegreso.TryGetValue(int.Parse(cboBanderaPorVistaRegreso.SelectedValue.ToString()), out duracionElegida))
												{
													// The remembered value is shown without updating
													// codigoDistribucionHorariaRegreso, which keeps its
													// earlier value until txtDurRegreso_Validating finds
													// a match.
													txtDurRegreso.Text = duracionElegida.ToString();
													txtDurRegreso.BackColor = Color.Cyan;
												}
												else
												{
													if (tablaDistribucionesHorariasRegreso.Rows.Count != 0)
													{
														codigoDistribucionHorariaRegreso = int.Parse(tablaDistribucionesHorariasRegreso.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
														txtDurRegreso.Text = tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
														txtDurRegreso.BackColor = Color.Cyan;
													}
													else
													{
														txtDurRegreso.Text = "";
														txtDurRegreso.BackColor = Color.LightSalmon;
													}
												}
											}
											else
											{
												txtDurRegreso.Text = "";
												txtDurRegreso.BackColor = Color.LightSalmon;
											}
										}
										else
										{
											// This branch clears the Ida times and duration, not
											// the Regreso ones.
											MessageBox.Show("El tipo de distribución horaria seleccionado no está generado", "Atención", MessageBoxButtons.OK);
											txtSectorComun.Text = "  :";
											txtLlegada.Text = "  :";
											txtDuracion.Text = "";
											txtDuracion.BackColor = Color.LightSalmon;
										}
									}
								}
							}
							catch
							{
								
							}							
						}
					}
					else
					{
						// Reached when the generated code checked above is zero or less. It clears
						// the Ida times alongside the bandera message.
						MessageBox.Show("La bandera seleccionada no esta generada", "Atención", MessageBoxButtons.OK);
						txtSectorComun.Text = "  :";
						txtLlegada.Text = "  :";
						txtDuracion.Text = "";
						txtDuracion.BackColor = Color.LightSalmon;
					}
				}
			}catch(System.Runtime.Remoting.RemotingTimeoutException)
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
				conexion3g.conecta();
			}
			catch(System.Runtime.Remoting.RemotingException)
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
				conexion3g.conecta();
			}
			catch(System.Runtime.Remoting.ServerException)
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
				conexion3g.conecta();
			}
			catch(System.Reflection.TargetInvocationException)
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
				conexion3g.conecta();
			}
			catch(System.Net.WebException)
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
				conexion3g.conecta();
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK);
			}
		}

        /// <summary>
        /// Filters keys for the Regreso duration box. Digits, control keys such as Backspace, and
        /// separator characters such as a space reach the box, while setting Handled drops anything
        /// else. For example, '7' and Backspace pass, but '-' and 'a' do not. Pasted text is not
        /// filtered by this handler.
        /// </summary>
        private void txtDurRegreso_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if(char.IsDigit(e.KeyChar))
            {
                e.Handled = false;
            }
            else if(char.IsControl(e.KeyChar))
            {
                e.Handled = false;
            }
            else if(char.IsSeparator(e.KeyChar))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
