/*
 * Recomputes the linked times of a half-trip entry on a dispatch form as the user leaves each time
 * box, and sends pending half-trip XML files from a local folder to the server. Leaving the
 * departure, common-point, return-departure or wait box derives the other boxes from it. Departure
 * plus outbound duration gives the arrival, departure plus remotely calculated minutes gives the
 * common point, and departure plus duration plus wait gives the return departure. Durations come
 * from remote range lookups by flag and time, else from per-flag dictionaries of last durations or
 * the first row of a distribution table; cyan marks a filled value and light salmon a missing one.
 * The handlers call one another and share the form's distribution tables, codes and flags, so
 * txtEspera_Validating depends on tablaDistribucionesHorariasRegreso being loaded first.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using BibliotecaDespacho;
using System.Xml;
using System.Speech.Synthesis;

namespace Despacho
{
	    public partial class frmDespachoPrincipal : System.Windows.Forms.Form
	    {
		
		#region validarCorrectitudIngresoDatosVuelta
		        
		        /// <summary>
		        /// Starts from the entered departure time. It derives arrival and common-point time
		        /// from the outbound duration. When there is a return, it also derives the return
		        /// departure and return duration. It then looks up the outbound duration again and
		        /// recomputes arrival, common point and return departure with it.
		        /// </summary>
		        private void txtSale_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		        {
			            // Every remote call below sits inside this try. The typed catches at the
			            // end show a message and call conexion3g.conecta, while any other
			            // exception only shows the generic application error.
			            try
			            {
				                // rangoHorarioOK picks the final focus: when either range lookup
				                // supplied a duration, the user is sent on to cboServicios instead
				                // of the type combo. rangoHorarioDuracionOK records that the
				                // outbound duration came from a range row, so the dictionary
				                // fallback is skipped.
				                bool rangoHorarioOK = false;
				                bool rangoHorarioDuracionOK = false;
				
				                // "  :" is the text of the masked box when nothing is typed. An
				                // empty departure sends the focus to the common-point box, whose
				                // handler derives the departure backwards.
				                if (!(this.txtSale.Text == "  :"))
				                {
					
					                    DateTime fechaHoraGrilla;
					
					                    try
					                    {
						                        // A time-only text parses to today's date at that
						                        // time, which the window check below compares with
						                        // the clock. Text that does not parse shows the
						                        // incomplete-fields message and returns before any
						                        // box is touched.
						                        fechaHoraGrilla = DateTime.Parse(this.txtSale.Text);
						                    }
					                    catch
					                    {
						                        MessageBox.Show(Despacho.Resources.Resources.mensajeCamposIncompletosParcial.ToString(), "Error", MessageBoxButtons.OK);
						
						                        this.txtSale.Focus();
						                        return;
						                    }
					
					                    // Both spans are taken between the same two values, so one
					                    // is the negation of the other and its Hours part is the
					                    // opposite number. Hours is the hours component, between
					                    // -23 and 23 here.
					                    TimeSpan nHoraActual = DateTime.Now - fechaHoraGrilla;
					                    TimeSpan difDiasProximo = fechaHoraGrilla - DateTime.Now;
					
					                    // Reduced case by case, the test accepts when
					                    // validarDiaProximo is on, or when H, the Hours of now
					                    // minus the entry, is above 17 or at most 0. With the
					                    // parameter off at 15:00, an entry of 10:00 gives H = 5
					                    // and is rejected, while 14:30 (H = 0) and 20:00 (H = -5)
					                    // pass. At 23:00 an entry of 00:30 gives H = 22 and
					                    // passes.
					                    if (!((int.Parse(nHoraActual.Hours.ToString()) <= 0 || !recuperarParametros(this.validarDiaProximo)) && (int.Parse(nHoraActual.Hours.ToString()) <= 17 || recuperarParametros(this.validarDiaProximo)) && !recuperarParametros(this.validarDiaProximo)) || (difDiasProximo.Hours >= 0))
					                    {
						                        // Minutes to add to the departure to reach the
						                        // common sector, filled by the remote calculator in
						                        // each of the two passes below.
						                        int minutosEntreSectorComunYRetorno = 0;
						
						                        DataTable dtDuracionBandera;
						                        TimeSpan hora;
						
						                        // First pass, using whatever outbound duration the
						                        // box holds on entry. The second pass writes these
						                        // boxes again when the looked-up duration is not
						                        // empty.
						                        if (!(this.txtDuracion.Text.TrimEnd(new char[0]) == ""))
						                        {
							                            // The combos are bound to a DataTable or DataView,
							                            // so SelectedItem is a DataRowView. A type code of
							                            // zero or less skips the arrival and common-point
							                            // calculation, and a non-numeric duration makes
							                            // int.Parse throw into the generic catch.
							                            if ((int.Parse(((DataRowView)this.cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()) > 0))
							                            {
								                                minutosEntreSectorComunYRetorno = this.ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(
									codigoGrupo), 
									int.Parse(((DataRowView)this.cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), 
									int.Parse(((DataRowView)this.cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), 
									int.Parse(this.txtDuracion.Text), 
									this.codigoSectorComun);
								
								                                hora = new TimeSpan();
								                                // The masked text parses as hours and minutes. The
								                                // span is turned into a DateTime only to use
								                                // AddMinutes and HH:mm:ss formatting.
								                                hora = TimeSpan.Parse(this.txtSale.Text);
								
								                                // The time is written as HH:mm:ss, whatever the
								                                // culture's date format. Adding
								                                // minutes past midnight moves to the next day, but
								                                // only the time part is kept, so 23:30 plus 45 shows
								                                // 00:15:00.
								                                this.txtLlegada.Text = DateTime.Parse(hora.ToString()).AddMinutes(double.Parse(txtDuracion.Text)).ToString("HH:mm:ss");
								                                // The common point takes one more string round trip
								                                // in the culture's format before HH:mm:ss, and it
								                                // wraps past midnight like the arrival: 23:50 plus
								                                // 15 minutes shows 00:05:00.
								                                this.txtSectorComun.Text = DateTime.Parse(DateTime.Parse(hora.ToString()).AddMinutes(double.Parse(
									minutosEntreSectorComunYRetorno.ToString())).ToString()).ToString("HH:mm:ss");
							                            }
						                        }
						
						                        // The return departure here is built from the
						                        // outbound duration as it stood on entry. The
						                        // outbound lookup comes later in this method, and
						                        // the departure is rebuilt after it.
						                        if (((this.chkRegreso.Checked && !(this.txtDuracion.Text.TrimEnd(new char[0]) == ""))))
						                        {
							                            // The outbound duration is read as whole minutes. A
							                            // value of 90 becomes 01:30:00, because TimeSpan
							                            // normalises the minutes argument.
							                            TimeSpan durTrip = new TimeSpan(0, int.Parse(this.txtDuracion.Text), 0);
							                            TimeSpan esperaEnHorasMinutos;
							                            TimeSpan resulEsperaDurTrip;
							                            TimeSpan menos24;
							
							                            if (!(this.txtEspera.Text.TrimEnd(new char[0]) == ""))
							                            {
								                                // A non-numeric wait throws here into the generic
								                                // catch, after the first pass has already written
								                                // the arrival and common point.
								                                esperaEnHorasMinutos = new TimeSpan(0, int.Parse(this.txtEspera.Text), 0);
							                            }
								
							                            else
							                            {
								                                // An empty wait is written back as 0, so the box
								                                // shows the zero actually used in the sum.
								                                this.txtEspera.Text = "0";
								                                esperaEnHorasMinutos = new TimeSpan(0, 0, 0);
							                            }
							
							                            hora = TimeSpan.Parse(this.txtSale.Text);
							                            hora = hora.Add(durTrip);
							                            // Departure plus duration plus wait, as a span that
							                            // can exceed a day: 23:00 + 50 + 20 minutes =
							                            // 1.00:10:00.
							                            resulEsperaDurTrip = hora.Add(esperaEnHorasMinutos);
							
							                            // A span whose Days is 1 has crossed midnight and is
							                            // brought back by 24 hours, so the example above
							                            // becomes 00:10:00.
							                            if ((resulEsperaDurTrip.Days == 1))
							                            {
								                                menos24 = new TimeSpan(-24, 0, 0);
								                                resulEsperaDurTrip = resulEsperaDurTrip.Add(menos24);
								                                this.txtSalidaReg.Text = resulEsperaDurTrip.ToString();
							                            }
								
							                            else
							                            {
								                                // Same sum as resulEsperaDurTrip, rebuilt from the
								                                // texts. Within the day it gives the same value,
								                                // e.g. 08:00 + 50 + 10 = 09:00:00.
								                                hora = TimeSpan.Parse(this.txtSale.Text);
								                                hora = hora.Add(durTrip);
								                                hora = hora.Add(esperaEnHorasMinutos);
								                                this.txtSalidaReg.Text = hora.ToString();
							                            }
							
							                            // Return distribution table for the selected return
							                            // flag and type, kept in a field. It is the fallback
							                            // for the return duration, and its first row
							                            // supplies codigoDistribucionHorariaRegreso in
							                            // txtEspera_Validating.
							                            this.tablaDistribucionesHorariasRegreso = 
								this.ctrlDespachoDinamicoGIT.RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(Convert.ToInt32(codigoGrupo), 
								int.Parse(((DataRowView)this.cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), 
								int.Parse(((DataRowView)this.cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()));
							
							                            DataTable dtRangoHorario = new System.Data.DataTable();
							                            // Range lookup for the return flag at the return
							                            // departure just computed. A row carries both the
							                            // duration and the type description for that hour.
							                            dtRangoHorario = ctrlDespachoDinamicoGIT.RecuperarRangoHorarioPorBanderaYHoraSalida(Convert.ToInt32(codigoGrupo), 
								codigoVista, 
								Convert.ToInt32(this.cboBanderaPorVistaRegreso.SelectedValue), 
								this.txtSalidaReg.Text);
							
							                            if (dtRangoHorario.Rows.Count != 0)
							                            {
								                                rangoHorarioOK = true;
								                                // isRangoIdaActivo is also set by this return
								                                // lookup. The outbound lookup below overwrites it
								                                // only when duracionAutomatica is on.
								                                this.isRangoIdaActivo = true;
								                                this.txtDurRegreso.Text = dtRangoHorario.Rows[0]["duracion"].ToString();
								                                // Setting the combo's Text selects the type entry
								                                // whose displayed text matches the range row.
								                                this.cboTipoDeDistribucionHorariaVistaRegreso.Text = 
									dtRangoHorario.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
							                            }
								
							                            else
							                            {
								                                this.isRangoIdaActivo = false;
								                                // With duracionAutomatica on, the return box takes
								                                // the last duration stored for this return flag. If
								                                // the flag has none, the box keeps its current text
								                                // and colour.
								                                if (this.recuperarParametros(this.duracionAutomatica))
								                                {
									                                    int duracion;
									                                    if (this.ultimaDuracionBanderaRegreso.TryGetValue(int.Parse(this.cboBanderaPorVistaRegreso.SelectedValue.ToString()), out 
										duracion))
									                                    {
										                                        this.txtDurRegreso.Text = duracion.ToString();
										                                        this.txtDurRegreso.BackColor = System.Drawing.Color.Cyan;
									                                    }
								                                }
									
								                                else
								                                {
									                                    // With the parameter off, the first row of the
									                                    // return table is the default. An empty table clears
									                                    // the box and colours it light salmon to mark a
									                                    // missing duration.
									                                    if ((this.tablaDistribucionesHorariasRegreso.Rows.Count != 0))
									                                    {
										                                        this.txtDurRegreso.Text = this.tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
										                                        this.txtDurRegreso.BackColor = System.Drawing.Color.Cyan;
									                                    }
										
									                                    else
									                                    {
										                                        this.txtDurRegreso.Text = "";
										                                        this.txtDurRegreso.BackColor = System.Drawing.Color.LightSalmon;
									                                    }
								                                }
							                            }

							                            // Rebuilds the return departure from the wait and
							                            // reads codigoDistribucionHorariaRegreso from the
							                            // table just loaded.
							                            this.txtEspera_Validating(sender, e);
						                        }
						
						                        // The outbound table is reloaded for the current
						                        // flag and type, so the range match and the
						                        // fallbacks below read rows for that pair.
						                        this.tablaDistribucionesHorariasIda = 
							this.ctrlDespachoDinamicoGIT.RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(Convert.ToInt32(codigoGrupo), 
							int.Parse(((DataRowView)this.cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), 
							int.Parse(((DataRowView)this.cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()));
						
						                        dtDuracionBandera = new System.Data.DataTable();
						
						                        if (this.recuperarParametros(this.duracionAutomatica))
						                        {
							                            // Outbound range lookup by flag and departure text.
							                            // When it returns no row, the duration falls back as
							                            // below.
							                            dtDuracionBandera = this.ctrlDespachoDinamicoGIT.RecuperarRangoHorarioPorBanderaYHoraSalida(Convert.ToInt32(this.codigoGrupo), this.codigoVista, 
								Convert.ToInt32(this.cboBanderaPorVista.SelectedValue), this.txtSale.Text);
							
							                            if (dtDuracionBandera.Rows.Count != 0)
							                            {
								                                // The duration and type shown are the range row's,
								                                // replacing whatever the user had typed.
								                                this.txtDuracion.Text = dtDuracionBandera.Rows[0]["duracion"].ToString();
								                                this.cboTipoDeDistribucionHorariaVista.Text = dtDuracionBandera.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
								                                
								                                // The range's type is set first: its
								                                // SelectedIndexChanged reloads the table below for
								                                // that type, so the range's duration is found there.
								                                // Rows are matched on duration as text, so the
								                                // column must be typed string for Field<string>. If
								                                // no row has that duration, FirstOrDefault returns
								                                // null and the call ends in the generic error
								                                // message.
								                                var query = from dh in this.tablaDistribucionesHorariasIda.AsEnumerable()
								where dh.Field<string>("duracion") == this.txtDuracion.Text
								select dh;
								
								                                // The code column is also read with Field<string>
								                                // and then converted, so it too must be typed
								                                // string.
								                                this.codigoDistribucionHoraria = Convert.ToInt32(query.FirstOrDefault<DataRow>().Field<string>("codigoDistribucionHorariaGenerada"));
								                                this.txtDuracion.BackColor = System.Drawing.Color.Cyan;
								                                rangoHorarioDuracionOK = true;
								                                rangoHorarioOK = true;
								                                this.isRangoIdaActivo = true;
							                            }
							
							                            // No range row: the last duration used for this flag
							                            // wins, then the first row of the outbound table.
							                            // That row is read directly, so an empty table
							                            // throws into the generic catch.
							                            if (!(rangoHorarioDuracionOK))
							                            {
								                                int duracion;
								                                if (this.ultimaDuracionBanderaIda.TryGetValue(int.Parse(this.cboBanderaPorVista.SelectedValue.ToString()), 
									out duracion))
								                                {
									                                    this.txtDuracion.Text = duracion.ToString();
									                                    this.txtDuracion.BackColor = System.Drawing.Color.Cyan;
								                                }
									
								                                else
								                                {
									                                    this.txtDuracion.Text = this.tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString();
									                                    this.txtDuracion.BackColor = System.Drawing.Color.Cyan;
								                                }
								
								                                this.isRangoIdaActivo = false;
							                            }
						                        }
						
						                        else
						                        {
							                            // With duracionAutomatica off, no range lookup is
							                            // made. The dictionary is tried first, then the
							                            // table's first row, and an empty table leaves the
							                            // box blank in light salmon.
							                            int duracion;
							                            if (this.ultimaDuracionBanderaIda.TryGetValue(int.Parse(this.cboBanderaPorVista.SelectedValue.ToString()), out 
								duracion))
							                            {
								                                this.txtDuracion.Text = duracion.ToString();
								                                this.txtDuracion.BackColor = System.Drawing.Color.Cyan;
							                            }
								
							                            else
							                            {
								                                if ((this.tablaDistribucionesHorariasIda.Rows.Count != 0))
								                                {
									                                    this.txtDuracion.Text = this.tablaDistribucionesHorariasIda.Rows[0]["duracion"].ToString();
									                                    this.txtDuracion.BackColor = System.Drawing.Color.Cyan;
								                                }
									
								                                else
								                                {
									                                    this.txtDuracion.BackColor = System.Drawing.Color.LightSalmon;
									                                    this.txtDuracion.Text = "";
								                                }
							                            }
						                        }
						
						                        // Second pass with the duration as now settled. For
						                        // example, a departure of 07:40 with 35 minutes
						                        // gives an arrival of 08:15:00.
						                        minutosEntreSectorComunYRetorno = 0;
						
						                        if (!(this.txtDuracion.Text.TrimEnd(new char[0]) == ""))
						                        {
							                            if ((int.Parse(((DataRowView)this.cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()) > 0))
							                            {
								                                minutosEntreSectorComunYRetorno = this.ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(
									codigoGrupo), 
									int.Parse(((DataRowView)this.cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString()), 
									int.Parse(((DataRowView)this.cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), 
									int.Parse(this.txtDuracion.Text), 
									this.codigoSectorComun);
								
								                                hora = new TimeSpan();
								                                hora = TimeSpan.Parse(this.txtSale.Text);
								
								                                this.txtLlegada.Text = DateTime.Parse(hora.ToString()).AddMinutes(double.Parse(
									this.txtDuracion.Text)).ToString("HH:mm:ss");
								
								                                this.txtSectorComun.Text = 
									DateTime.Parse(DateTime.Parse(hora.ToString()).AddMinutes(double.Parse(minutosEntreSectorComunYRetorno.ToString())).ToString()).ToString("HH:mm:ss");
							                            }
						                        }
						
						                        // The wait handler rebuilds the return departure
						                        // with the final outbound duration, which the
						                        // return block above did not have.
						                        if (this.chkRegreso.Checked)
						                        {
							                            this.txtEspera_Validating(sender, e);
							                            this.txtDurRegreso_Validating(sender, e);
						                        }
						
						                        // Focus goes on to cboServicios when a range row
						                        // supplied a duration, and otherwise to the type
						                        // combo so the user can pick one.
						                        if (rangoHorarioOK)
						                        {
							                            this.cboServicios.Focus();
						                        }
							
						                        else
						                        {
							                            this.cboTipoDeDistribucionHorariaVista.Focus();
						                        }
						                    }
					
					                    else
					                    {
						                        // Rejected window: the date message is shown and the
						                        // focus moves to cboChofer, with no time box
						                        // changed.
						                        MessageBox.Show(Despacho.Resources.Resources.mensajeFechaSale.ToString(), "Error", MessageBoxButtons.OK);
						
						                        this.cboChofer.Focus();
						                    }
				                }
					
				                else
				                {
					                    this.txtSectorComun.Focus();
				                }
			            }
			            catch (System.Runtime.Remoting.RemotingTimeoutException E)
			            {
				                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
				                conexion3g.conecta();
				                return;
			            }
			            catch (System.Runtime.Remoting.RemotingException ex)
			            {
				                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
				                conexion3g.conecta();
				                return;
			            }
			            catch (System.Runtime.Remoting.ServerException
			            ex)
			            {
				                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", MessageBoxButtons.OK);
				                conexion3g.conecta();
				                return;
			            }
			            catch (System.Reflection.TargetInvocationException ex)
			            {
				                // A TargetInvocationException gets the application-error text but
				                // still triggers the reconnect call.
				                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
				                conexion3g.conecta();
				                return;
			            }
			            catch (System.Net.WebException ex)
			            {
				                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
				                conexion3g.conecta();
				                return;
			            }
			            catch
			            {
				                // Any other exception, such as a failed int.Parse or a read from
				                // an empty table, shows the application error without
				                // reconnecting.
				                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);return;
			            }
			            finally
			            {


			            }
		        }


		        /// <summary>
		        /// Works backwards from a common-point time. The departure is the common point
		        /// minus the remote minutes, the arrival is the departure plus the outbound
		        /// duration, and with a return the return departure is departure plus duration plus
		        /// wait. It needs a duration already in txtDuracion; without one, or with an empty
		        /// common point, it only moves the focus to the type combo.
		        /// </summary>
		        private void txtSectorComun_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		        {
			            try
			            {
				                if (!((this.txtSectorComun.Text == "  :") || (this.txtDuracion.Text.TrimEnd(new char[0]) == "")))
				                {
					                    // The minutes come from the same remote calculation the
					                    // departure handler uses, for the current flag, type and
					                    // duration, so both directions use the same offset.
					                    int minutosEntreSectorComunYRetorno =  this.ctrlDespachoDinamicoGIT.CalcularMinutosEntreSectorComunYSalida(Convert.ToInt32(this.codigoGrupo), int.Parse((
						((DataRowView)this.cboBanderaPorVista.SelectedItem).Row["codigoBanderaGenerada"].ToString())), int.Parse(((DataRowView)this.cboTipoDeDistribucionHorariaVista.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()), (int.Parse(this.txtDuracion.Text)), this.codigoSectorComun);
					
					                    TimeSpan hora = new TimeSpan();
					                    try
					                    {
						                        // A common point that does not parse as a time shows
						                        // the incomplete-fields message and keeps the focus
						                        // here.
						                        hora = TimeSpan.Parse(this.txtSectorComun.Text);
						                    }
					                    catch
					                    {
						                        MessageBox.Show(Despacho.Resources.Resources.mensajeCamposIncompletosParcial.ToString(), "Error", MessageBoxButtons.OK);
						
						                        this.txtSectorComun.Focus();
						                        return;
						                    }
					
					                    // Outbound duration in whole minutes, as in the departure
					                    // handler; a non-numeric value throws into the generic
					                    // catch.
					                    TimeSpan durTrip = new TimeSpan(0, int.Parse(this.txtDuracion.Text), 0);
					                    TimeSpan minSectComun = new TimeSpan(0, int.Parse(minutosEntreSectorComunYRetorno.ToString()), 0);
					
					                    // Both results are folded into a single day. A common point
					                    // of 00:10 with 25 minutes gives a departure of 23:45:00.
					                    TimeSpan salidaCalculada = hora.Subtract(minSectComun);
					                    // C#'s % keeps the sign of the dividend, so the tick count
					                    // is reduced, shifted by one day and reduced again to land
					                    // between 0 and 24 hours. A positive span of 25:00 comes
					                    // out as 01:00:00.
					                    salidaCalculada = TimeSpan.FromTicks(((salidaCalculada.Ticks % TimeSpan.TicksPerDay) + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
					                    // TimeSpan.ToString writes hh:mm:ss, which the other
					                    // handlers read back with TimeSpan.Parse.
					                    this.txtSale.Text = salidaCalculada.ToString();
					                    TimeSpan llegadaCalculada = salidaCalculada.Add(durTrip);
					                    // The arrival is folded the same way: a departure of 23:45
					                    // with 40 minutes gives 00:25:00.
					                    llegadaCalculada = TimeSpan.FromTicks(((llegadaCalculada.Ticks % TimeSpan.TicksPerDay) + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
					                    this.txtLlegada.Text = llegadaCalculada.ToString();
					
					                    if (this.chkRegreso.Checked)
					                    {
						                        TimeSpan esperaEnHorasMinutos;
						                        // Empty text and the text "0" both count as no
						                        // wait.
						                        if ((this.txtEspera.Text.Trim() == "" || this.txtEspera.Text == "0"))
						                        {
							                            esperaEnHorasMinutos = new TimeSpan(0, 0, 0);
						                        }
						
						                        else
						                        {
							                            esperaEnHorasMinutos = new TimeSpan(0, int.Parse(txtEspera.Text), 0);
						                        }
						
						                        TimeSpan durTrip1 = new TimeSpan(0, int.Parse(this.txtDuracion.Text), 0);
						                        // This first assignment is replaced by one of the
						                        // two branches below. The Days test folds a sum past
						                        // midnight, e.g. 23:30 + 40 + 10 = 1.00:20:00, shown
						                        // as 00:20:00.
						                        this.txtSalidaReg.Text = ((((TimeSpan.Parse(this.txtSale.Text)).Add(durTrip1)).Add(esperaEnHorasMinutos)).ToString());
						
						                        TimeSpan resulEsperaDurTrip = ((TimeSpan.Parse(this.txtSale.Text)).Add(durTrip1)).Add(esperaEnHorasMinutos);
						
						                        if (resulEsperaDurTrip.Days == 1)
						                        {
							                            TimeSpan menos24 = new TimeSpan(-24, 0, 0);
							                            resulEsperaDurTrip = resulEsperaDurTrip.Add(menos24);
							                            this.txtSalidaReg.Text = resulEsperaDurTrip.ToString();
						                        }
						
						                        else
						                        {
							                            this.txtSalidaReg.Text = ((((TimeSpan.Parse(this.txtSale.Text)).Add(durTrip1)).Add(esperaEnHorasMinutos)).ToString());
						                        }
					                    }
				                }
					
				                // Reached on both the computed path and the skipped one;
				                // exceptions return before it.
				                this.cboTipoDeDistribucionHorariaVista.Focus();
			            }
			            catch (System.Runtime.Remoting.RemotingTimeoutException E)
			            {
				                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
				                conexion3g.conecta();
				                return;
			            }
			            catch (System.Runtime.Remoting.RemotingException ex)
			            {
				                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
				                conexion3g.conecta();
				                return;
			            }
			            catch (System.Runtime.Remoting.ServerException
			            ex)
			            {
				                MessageBox.Show(Despacho.Resources.Resources.mensajeServidor.ToString(), "Error", MessageBoxButtons.OK);
				                conexion3g.conecta();
				                return;
			            }
			            catch (System.Reflection.TargetInvocationException ex)
			            {
				                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);
				                conexion3g.conecta();
				                return;
			            }
			            catch (System.Net.WebException ex)
			            {
				                MessageBox.Show(Despacho.Resources.Resources.mensaje3G.ToString(), "Error", MessageBoxButtons.OK);
				                conexion3g.conecta();
				                return;
			            }
			            catch
			            {
				                MessageBox.Show(Despacho.Resources.Resources.mensajeErrorAplicacion.ToString(), "Error", MessageBoxButtons.OK);return;
			            }
			            finally
			            {


			            }
		        }


		        //En esta función se recorre el textBox de inicio salida de la distribución hoeraria de regreso y si tienen un valor válido se maneja la espera
		        private void txtSalidaReg_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		        {
			            
			            // Works from an entered return departure. It turns the gap after the
			            // arrival into the wait in minutes, then looks up a return duration for
			            // that hour. Any exception ends it silently, with no message and no focus
			            // change.
			            try
			            {
				                // Only a filled return departure with the return box checked is
				                // handled. An empty one moves the focus on to the wait box.
				                if ((this.txtSalidaReg.Text != "  :"))
				                {
					                    int esperaEnMinutos = 0;
					                    if (this.chkRegreso.Checked)
					                    {
						                        if (!(txtEspera.Text.Trim() == ""))
						                        {
							                            try
							                            {
								                                // The wait text must be a whole number before
								                                // anything else is done; otherwise the user is sent
								                                // back to the wait box.
								                                esperaEnMinutos = int.Parse(this.txtEspera.Text);
								
							                            }
							                            catch
							                            {
								                                MessageBox.Show(Despacho.Resources.Resources.mensajeCamposIncompletosParcial.ToString(), "Error", MessageBoxButtons.OK);
								
								                                this.txtEspera.Focus();
								                                return;
							                            }
						                        }
						
						
						                        // An empty arrival clears the return departure,
						                        // since the wait is measured from the arrival.
						                        if ((this.txtLlegada.Text != "  :"))
						                        {
							
							                            //Acá lo que se hará es manejar el receso con respecto a la salida de regreso y la duración de la distribución horaria
							                            TimeSpan durTrip = new TimeSpan(0, int.Parse(txtDuracion.Text), 0);
							                            DataTable dtDuracionBandera;
							                            int esperaSalidaRegMenosDurTrip;
							                            TimeSpan diferenciaTiempos;
							
							                            //Si el receso que se ingresa es válido se lo muestra en el textbox de espera
							                            if ((TimeSpan.Parse(this.txtSalidaReg.Text) > TimeSpan.Parse(this.txtSale.Text)))
							                            {
								                                diferenciaTiempos = (TimeSpan.Parse(this.txtSalidaReg.Text) - TimeSpan.Parse(this.txtLlegada.Text));
								                                // The minutes are converted through their text, so a
								                                // gap with a fractional minute does not parse and
								                                // the outer catch ends the method.
								                                esperaSalidaRegMenosDurTrip = Convert.ToInt32(diferenciaTiempos.TotalMinutes.ToString());

								
								                                try
								                                {
									                                // A return earlier than the arrival but after the
									                                // departure gives a negative wait, e.g. an arrival
									                                // of 08:50 and a return of 08:40 give -10. The
									                                // message is shown and the focus returns here.
									                                if (esperaSalidaRegMenosDurTrip < 0)
									                                {
										                                MessageBox.Show(Despacho.Resources.Resources.mensajeDuracionNegativa, "Error", MessageBoxButtons.OK);
										                                this.txtSalidaReg.Focus();
										                                return;
									                                }

									                                this.txtEspera.Text = esperaSalidaRegMenosDurTrip.ToString();
								                                }
								                                catch (Exception ex)
								                                {
									                                // If the check or the write throws, the wait shows
									                                // the empty-mask text.
									                                this.txtEspera.Text = "  :";
								                                }
								
								
							                            }
							                            else
							                            {
								                                // A return departure at or before the departure is
								                                // taken as the next day. When it is also before the
								                                // arrival, the wait wraps through midnight: an
								                                // arrival of 23:50 and a return of 00:20 give 24:00
								                                // - 23:50 + 00:20 = 30 minutes.
								                                if ((this.txtSale.Text != "  :"))
								                                {
									                                TimeSpan salidaRegreso = TimeSpan.Parse(this.txtSalidaReg.Text);
									                                if (salidaRegreso < TimeSpan.Parse(this.txtLlegada.Text))
									                                {
										                                TimeSpan menos24 = new TimeSpan(24, 0, 0);
										                                this.txtEspera.Text = (menos24.Add(-(TimeSpan.Parse(this.txtLlegada.Text))).Add(salidaRegreso)).TotalMinutes.ToString();
									                                }
									                                else
									                                {
										                                // This case arises when the arrival has wrapped past
										                                // midnight: a departure of 23:30, arrival of 00:20
										                                // and return of 00:40 give 20. TotalMinutes is
										                                // written as is, so a fractional gap shows its
										                                // decimals.
										                                diferenciaTiempos = (TimeSpan.Parse(this.txtSalidaReg.Text) - TimeSpan.Parse(txtLlegada.Text));
										                                this.txtEspera.Text = diferenciaTiempos.TotalMinutes.ToString();
									                                }
								                                }
							                            }
							
							                            //Acá vamos si o si a buscar una distribución horaria para setearla en el regreso por las dudas!
							                            this.tablaDistribucionesHorariasRegreso = this.ctrlDespachoDinamicoGIT.RecuperarDuracionDistribucionesHorariasPorBanderaYTipoDistribucionHorariaGeneradas(Convert.ToInt32(codigoGrupo), int.Parse(((DataRowView)this.cboBanderaPorVistaRegreso.SelectedItem).Row["codigoBanderaGenerada"].ToString()), int.Parse(((DataRowView)this.cboTipoDeDistribucionHorariaVistaRegreso.SelectedItem).Row["codigoTipoDistribucionHorariaGenerada"].ToString()));
							                            dtDuracionBandera = new System.Data.DataTable();
							                            dtDuracionBandera = ctrlDespachoDinamicoGIT.RecuperarRangoHorarioPorBanderaYHoraSalida(Convert.ToInt32(codigoGrupo), codigoVista, Convert.ToInt32(this.cboBanderaPorVistaRegreso.SelectedValue), this.txtSalidaReg.Text);
							                            if (dtDuracionBandera.Rows.Count != 0)
							                            {
								                                this.txtDurRegreso.Text = dtDuracionBandera.Rows[0]["duracion"].ToString();
								                                this.cboTipoDeDistribucionHorariaVistaRegreso.Text = dtDuracionBandera.Rows[0]["descripcionTipoDistribucionHoraria"].ToString();
								                                this.txtDurRegreso.BackColor = System.Drawing.Color.Cyan;
							                            }
							                            else
							                            {
								                                // No range row: with duracionAutomatica on, the last
								                                // return duration for the flag is used, then the
								                                // table's first row. With the parameter off only the
								                                // first row is tried, and an empty table leaves the
								                                // box as it was.
								                                if (this.recuperarParametros(this.duracionAutomatica))
								                                {
									                                    int duracion;
									                                    if (this.ultimaDuracionBanderaRegreso.TryGetValue(int.Parse(this.cboBanderaPorVistaRegreso.SelectedValue.ToString()), out duracion))
									                                    {
										                                        this.txtDurRegreso.Text = duracion.ToString();
										                                        this.txtDurRegreso.BackColor = System.Drawing.Color.Cyan;
									                                    }
									                                    else
									                                    {
										                                    if ((this.tablaDistribucionesHorariasRegreso.Rows.Count != 0))
										                                    {
											                                        this.txtDurRegreso.Text = this.tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
										                                    }
										                                    this.txtDurRegreso.BackColor = System.Drawing.Color.Cyan;
									                                    }
								
								                                }
								                                else
								                                {
									                                    if ((this.tablaDistribucionesHorariasRegreso.Rows.Count != 0))
									                                    {
										                                    this.txtDurRegreso.Text = this.tablaDistribucionesHorariasRegreso.Rows[0]["duracion"].ToString();
										                                    this.txtDurRegreso.BackColor = System.Drawing.Color.Cyan;
									                                    }
								                                }
							                            }
							
							
							
							                            this.txtEspera.Focus();
						                        }
						                        else
						                        {
							                            this.txtSalidaReg.Text = "";
						                        }
					                    }
				                }
				                else
				                {
					                    this.txtEspera.Focus();
					
				                }
			            }
			            catch
			            {
			            }
		        }

		        /// <summary>
		        /// Recomputes the return departure from departure plus outbound duration plus wait,
		        /// and takes the return distribution code from the first row of
		        /// tablaDistribucionesHorariasRegreso. The departure handler calls it directly, and
		        /// its own empty catch keeps a failure here from stopping that handler.
		        /// </summary>
		        private void txtEspera_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		        {
			
			            try
			            {
				                if ((this.chkRegreso.Checked))
				                {
					                    TimeSpan esperaEnHorasMinutos;
					                    // Only an empty wait counts as zero here. Text that is not
					                    // a number throws into the empty catch, and nothing is
					                    // changed.
					                    if ((this.txtEspera.Text.Trim() == ""))
					                    {
						                        esperaEnHorasMinutos = new TimeSpan(0, 0, 0);
					                    }
					
					                    else
					                    {
						                        esperaEnHorasMinutos = new TimeSpan(0, int.Parse(this.txtEspera.Text), 0);
					                    }
					
					                    TimeSpan durTrip = new TimeSpan(0, int.Parse(this.txtDuracion.Text), 0);
					                    // With no departure there is nothing to add the wait to,
					                    // so the wait box is cleared.
					                    if ((this.txtSale.Text != "  :"))
					                    {
						
						                        TimeSpan resulEsperaDurTrip = ((TimeSpan.Parse(this.txtSale.Text)).Add(durTrip)).Add(esperaEnHorasMinutos);
						                        // Folds past midnight as the other handlers do:
						                        // 22:40 + 70 + 15 = 1.00:05:00 shows 00:05:00.
						                        if ((resulEsperaDurTrip.Days == 1))
						                        {
							                            TimeSpan menos24 = new TimeSpan(-24, 0, 0);
							                            resulEsperaDurTrip = resulEsperaDurTrip.Add(menos24);
							                            this.txtSalidaReg.Text = resulEsperaDurTrip.ToString();
						                        }
						
						                        else
						                        {
							                            this.txtSalidaReg.Text = ((((TimeSpan.Parse(this.txtSale.Text)).Add(durTrip)).Add(esperaEnHorasMinutos)).ToString());
						                        }
						
						                        // The return distribution code is the first row's,
						                        // not one matched on duration. The table must have
						                        // been loaded by another handler and hold a row;
						                        // otherwise the read throws and the focus move is
						                        // skipped.
						                        this.codigoDistribucionHorariaRegreso = int.Parse(this.tablaDistribucionesHorariasRegreso.Rows[0]["codigoDistribucionHorariaGenerada"].ToString());
					                    }
						
					                    else
					                    {
						                        this.txtEspera.Text = "";
					                    }
					
					                    this.cboTipoDeDistribucionHorariaVistaRegreso.Focus();
				                }
			            }
			            catch
			            {
			            }
		        }
		
		#endregion
		
		        /**Esta función chequea si hay mediavueltas pendientes en la carpeta C:\\local.
		Si es así debe mostrarlas en la grilla de "mediavueltas por despachar"*/
		        private void ChequeaMediasVueltasADespachar()
		        {
			
			            string[] arrayArchivoMV; //Array de nombres de archivos de media vuelta a despachar
			            string archivo; //Nombre con el path del archivo de media vuelta actual
			            string archivoSinPath; //Nombre sin el path del archivo de media vuelta actual
			            XmlDocument mediaVueltaXML = new XmlDocument(); //Documento XML en el que se carga cada media vuelta
			
			            // GetFiles returns paths built on this string, and the fixed offsets in
			            // the Substring below depend on it. The folder is created when missing so
			            // that GetFiles does not throw.
			            string pathRemoto = "C:/local"; //Path en el cliente local
			
			            if (!Directory.Exists(pathRemoto))
			            {
				                Directory.CreateDirectory(pathRemoto);
			            }
			
			            arrayArchivoMV = Directory.GetFiles(pathRemoto, "*.xml"); //Se cargan en un array los nombres de archivos de media vuelta pendientes
			            // Cleared before the scan and tested after it. Within the loop, only the
			            // despacharEnServidorPendientes call runs between the two.
			            this.hayDespachadasNuevas = false;
			
			            if (arrayArchivoMV.Length != 0)
			            {
				                foreach (var archivoActual in arrayArchivoMV)
				                {
					                    // A fresh document for each file, with XmlResolver set to
					                    // null so that no external DTD or entity named in a file
					                    // is fetched while loading.
					                    mediaVueltaXML = new XmlDocument();
					                    mediaVueltaXML.XmlResolver = null;
					
					                    try
					                    {
						                        mediaVueltaXML.Load(Path.GetFullPath(archivoActual));
						
						                        // TrimEnd with an empty array trims trailing white
						                        // space, and ToLower makes the match
						                        // case-insensitive, so "Pendiente " matches. Files
						                        // in any other state are left in place. A file
						                        // without an Estado element makes Item(0) null, and
						                        // the resulting exception moves the file as an
						                        // error.
						                        if (((mediaVueltaXML.GetElementsByTagName("Estado").Item(0).InnerText.ToString().ToLower().TrimEnd(new char[0]) == "pendiente") || (mediaVueltaXML.GetElementsByTagName("Estado").Item(0).InnerText.ToString().ToLower().TrimEnd(new char[0]) == "eliminar")))
						                        {
							                            // Code of the outbound half-trip, read from the
							                            // file's first codigoMediaVueltaADespacharIda
							                            // element. Non-numeric text also ends in the error
							                            // move.
							                            int codigoMDI = int.Parse((mediaVueltaXML.GetElementsByTagName("codigoMediaVueltaADespacharIda").Item(0).InnerText.ToString())); //Código de la mediavuelta actual (MVI)
							                            archivo = archivoActual;
							                            // Drops the 9 leading characters ("C:/local" plus
							                            // the separator GetFiles adds) and the 4 of ".xml".
							                            // "C:/local\abc.xml" has 16 characters, so
							                            // Substring(9, 3) gives "abc".
							                            archivoSinPath = archivo.Substring(9, (archivo.Length - 13)); //Nombre del archivo actual sin el .xml y sin el nombre del directorio (para reenviarlo al server)
							
							                            this.despacharEnServidorPendientes(archivo, archivoSinPath, codigoMDI);
						                        }
						
					                    }
					                    catch
					                    {
						                        // Any failure to load, read or dispatch a file
						                        // passes it to moverArchivoError, and the loop goes
						                        // on with the next file.
						                        this.moverArchivoError(archivoActual);
					                    }
				                }
			
				                // The grid of half-trips to dispatch is reloaded once after all
				                // files, not once per file.
				                if (this.hayDespachadasNuevas)
				                {
					
					                    this.CargarGrillaMVPorDespachar();
				                }
			            }
		        }
		
		        /// <summary>
		        /// /validación frecuencia máxima
		        /// </summary>
		        private void validarFrecuenciaMaxima()
		        {
			            // Compares the time since the latest fechaPuntoDePaso in
			            // dtCantidadmediavueltasDespachadas with the largest frecuenciaMaxima in
			            // dtFFmax, and shows mensajeFrecuenciaMaximaNoCumplida when a check fails.
			            // It only shows messages and returns nothing.
			            DateTime fechaActual = DateTime.Now;
			
			            DataTable dtFFmax = new DataTable();
			            DataTable dtCantidadmediavueltasDespachadas = new DataTable();
			            DataTable dtTimeSpen = new DataTable();
			
			            TimeSpan diferenciaFechaActualYSalidaPunto;
			            diferenciaFechaActualYSalidaPunto = new TimeSpan();
			
			            TimeSpan diferenciaTimeSpanYSalidaPunto;
			            diferenciaTimeSpanYSalidaPunto = new TimeSpan();
			
			            // Any exception inside, such as a missing column, is swallowed and the
			            // method returns without a message.
			            try
			            {
				                int cantidadMinutosMaximo = 0;
				                int cantidadDias = 0;
				
				                dtFFmax = new DataTable();
				                // Keeps the largest frecuenciaMaxima across the rows, with an
				                // empty cell counted as 0. With no rows the maximum stays 0.
				                for (int i = 0; i < dtFFmax.Rows.Count; i++)
				                {
					                    if (!(dtFFmax.Rows[i]["frecuenciaMaxima"].ToString().Equals("")))
					                    {
						                        cantidadDias = int.Parse(dtFFmax.Rows[i]["frecuenciaMaxima"].ToString());
					                    }
					                    else
					                    {
						                        cantidadDias = 0;
					                    }
					
					                    if ((cantidadDias > cantidadMinutosMaximo))
					                    {
						                        cantidadMinutosMaximo = cantidadDias;
					                    }
				                }
				
				                dtCantidadmediavueltasDespachadas = new DataTable();

				                // A table with no rows shows the frequency message on its own and
				                // skips the time comparisons.
				                if ((dtCantidadmediavueltasDespachadas.Rows.Count == 0))
				                {
					                    MessageBox.Show(Despacho.Resources.Resources.mensajeFrecuenciaMaximaNoCumplida.ToString(), "Error", MessageBoxButtons.OK);
				                }
				
				                else
				                {
					                    // Latest fechaPuntoDePaso of the table; a DBNull cell
					                    // makes Field<DateTime> throw into the empty catch.
					                    var resultadoMaxVueltaDespachada = dtCantidadmediavueltasDespachadas.AsEnumerable().Select(mv => mv.Field<DateTime>("fechaPuntoDePaso")).Max();
					                    diferenciaFechaActualYSalidaPunto = (fechaActual - resultadoMaxVueltaDespachada);
					
					                    // Only the minutes component of the elapsed span is
					                    // compared, so 1:10:00 since the latest passage counts as
					                    // 10 against the maximum.
					                    if ((diferenciaFechaActualYSalidaPunto.Minutes > cantidadMinutosMaximo))
					                    {
						                        MessageBox.Show(Despacho.Resources.Resources.mensajeFrecuenciaMaximaNoCumplida.ToString(), "Error", MessageBoxButtons.OK);
					                    }
					
					                    dtTimeSpen = new DataTable();
					                    if ((dtTimeSpen.Rows.Count == 0))
					                    {
					                    }
					                    else
					                    {
						
						                        // Span from the latest to the earliest
						                        // fechaPuntoDePaso of the same table; only its
						                        // minutes component is tested against the maximum.
						                        var resultadoMinMaxVueltasDespachadasTimeSpan = dtCantidadmediavueltasDespachadas.AsEnumerable().Select(mv => mv.Field<DateTime>("fechaPuntoDePaso")).Min();
						                        diferenciaTimeSpanYSalidaPunto = (resultadoMinMaxVueltasDespachadasTimeSpan - resultadoMaxVueltaDespachada);
						                        if ((cantidadMinutosMaximo > diferenciaTimeSpanYSalidaPunto.Minutes))
						                        {
							                            MessageBox.Show(Despacho.Resources.Resources.mensajeFrecuenciaMaximaNoCumplida.ToString(), "Error",MessageBoxButtons.OK);
						                        }
					                    }
				                }
			            }
			            catch
			            {
			            }

		        }
	
	}
}
