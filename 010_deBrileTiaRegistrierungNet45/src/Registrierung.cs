using de.BrileTia.Core;
using de.BrileTia.Core.Diagnostics;
using de.BrileTia.Core.Threading;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.UI;
using de.BrileTia.UI.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SLSRegistrierung = de.BrileTia.Registrierung.Registrierung;

namespace de.BrileTia.Registrierung.Net45
{
	public static class Registrierung
	{
		/// <summary>
		/// Die Commandline, die genutzt werden kann um die Registrierung zu löschen.
		/// </summary>
		public const string RestRegistrationCommadLine = "resetreg";

		/// <summary>
		/// Die letzte IRegForm Instanz die geprüft wurde.
		/// </summary>
		public static IRegForm LastCheckedRegForm
		{
			get
			{
				return SLSRegistrierung.LastCheckedRegForm;
			}
		}

		/// <summary>
		/// Liste mit Modulen die Zuletzt von der Registrierung geladen wurde.
		/// </summary>
		public static IReadOnlyCollection<string> LastModules
		{
			get
			{
				return SLSRegistrierung.LastModules;
			}
		}

		/// <summary>
		/// Der Status der letzten RegistrierungPrüfung.
		/// </summary>
		public static StatusResponse LastStatusRsponse
		{
			get
			{
				return SLSRegistrierung.LastStatusRsponse;
			}
		}

		/// <summary>
		/// Die URL vom Registrierungsserver
		/// </summary>
		public static string RegistrierungsServerAdresse
		{
			get
			{
				return SLSRegistrierung.RegistrierungsServerAdresse;
			}
		}

		/// <summary>
		/// Der Dateipfad zu der salt.lsl.dat Datei
		/// </summary>
		public static string SaltFilePath
		{
			get
			{
				return Net45RegForm.SaltFilePath;
			}
		}

		/// <summary>
		/// Prüft die CommandLine auf RestRegistrationCommadLine auf und löscht die Registrierung gegebenfalls.
		/// </summary>
		/// <param name="form"> Das IregForm Instanz.</param>
		public static void CheckResetParameterAndReset(IRegForm form)
		{
			// The reset only runs when the resetreg argument was passed on the command line.
			if (CommandLineArgument.ContainsKey(RestRegistrationCommadLine))
				CheckResetPasswordAndReset(form);
		}

		/// <summary>
		/// Fragt den Benutzer nach dem Reset Passwort und Löscht die Registrierung gegebenfalls.
		/// </summary>
		/// <param name="form"> Das IregForm Instanz.</param>
		public static bool CheckResetPasswordAndReset(IRegForm form)
		{
			TraceHelper.Enter();
			bool result = false;
			try
			{
				//Frage nach dem Passwort!
				var isPassword = InvokeWindow(() =>
				{
					// Asks again after every wrong password; only a cancelled dialog (null) ends
					// the loop without a reset.
					while (true)
					{
						bool? res = PasswortEingabeDialog.IsLSPassword("Passwort");
						if (!res.HasValue)
							return false;

						if (res == true)
							return true;
						else
							MetroMessageBox.Show("Kennwort nicht gültig!", "Fehler");
					}
				});
				if (isPassword == true)
				{
					try
					{
						// A failing Delete is swallowed, so the method then returns false.
						form.Delete();
						result = true;
					}
					catch (Exception)
					{
					}
				}
				return result;
			}
			finally
			{
				TraceHelper.ExitReturn(result);
			}
		}

		/// <summary>
		/// Löscht den im Cache gespeicherten Systemkey. Beim Nächsten Registrierungs vorgang muss er von der ini Datei neu geladen werden. Wird von Remote Desktop benötigt, da dort andre ini-Dateien genommen werden müssen.
		/// </summary>
		public static void ClearCachedSystemKey()
		{
			Net45RegForm.ClearCachedSystemKey();
		}

		/// <summary>
		/// Der pfad zu den Lokalen Einstellungen-Verzeichnis.
		/// </summary>
		/// <param name="app">Der Appname</param>
		/// <returns></returns>
		public static string GetLocalApplicationDirectory(string app)
		{
			TraceHelper.Enter();
			string result = null;
			try
			{
				result = SLSRegistrierung.GetRegform(app, false).GetSettingDirectory();
				return result;
			}
			finally
			{
				TraceHelper.ExitReturn(result);
			}
		}

		/// <summary>
		/// Die MessageBox kann auch bei expirednissen um X Tage Verlängern.
		/// </summary>
		/// <param name="status">Die StatusResponse der es Abzufragen gilt.</param>
		/// <param name="form">Der Dialog-Parent</param>
		/// <returns></returns>
		public static string GetMessageTextFromStatus(StatusResponse status, IRegForm form, out bool isError)
		{
			if (form == null)
			{
				isError = false;
				return null;
			}

			//Wer jetzt da mein Sinn hinter nicht versteht, sollte sich mal mit der Bedeutung auseinandersetzten.
			int offeneTage = form.MaxTageOhneInternet - form.TageOhneInternet;

			TraceHelper.Enter(new Dictionary<string, object> { { "status", status }, { "tageOhneInternet", offeneTage } });
			switch (status?.Status)
			{
				// These states yield no message, so StatusToMessageBox shows nothing for them; an
				// approved check (OK) is no error.
				case null:
				case Status.Init:
				case Status.OK:
				case Status.Error_GerätAbgelaufen:
				case Status.Error_RegistrierungAbgelaufenLokale_ini_nichtErstellt:
				case Status.Error_KeinOnline:
					isError = false;
					return null;//Keine Message


				case Status.Registriert:
					isError = false;
					return StringResourceLoader.Instance.FindString("registrationNotValid", offeneTage);//Nicht registriert

				case Status.Error_RegistrierungGelöscht:
					isError = true;
					return StringResourceLoader.Instance.FindString("registrationDeleted");//Gerät über Server gelöscht

				case Status.Error_DatensatzUnvollständig:
					isError = true;
					return StringResourceLoader.Instance.FindString("registrationMissingData");//Datensatz unvollständig

				// Connection and key problems are reported as information, not as an error, and
				// the number of remaining days is shown.
				case Status.Error_WebFehler:
				case Status.Error_UnknownWebError:
				case Status.Error_Gerät_ungültig:
				case Status.Error_WebTimeout:
				case Status.Error_Negotiation:
				case Status.Error_SchlüsselnichtAkzeptiert:
				case Status.Error_SystemschlüsselUngültig:
				case Status.Error_Gerät_Inaktiv:
					isError = false;
					// The exception text is added when there is one; otherwise the literal "null"
					// is shown.
					return StringResourceLoader.Instance.FindString("registrationWebError", status?.Exception?.GetAllMessages() ?? "null", offeneTage);//Registrierungsserver nicht erreichbar
				
				case Status.Error_RegistrierungAbgelaufen:
					isError = true;
					return StringResourceLoader.Instance.FindString("registrationExpired");//Registrierung abgelaufen

				default:
					isError = true;
					return StringResourceLoader.Instance.FindString("registrationUnknownError");//Unbekanter Fehler

			}
		}

		/// <summary>
		/// Gibt die IRegForm Instance für die App.
		/// </summary>
		/// <param name="application">Der App-Name.</param>
		/// <returns></returns>
		public static IRegForm GetRegForm(string application)
		{
			return SLSRegistrierung.GetRegform(application, true);
		}

		/// <summary>
		/// Löscht die gespeicherte lokale Registrierung neu.
		/// </summary>
		/// <param name="app">Der App-Name.</param>
		/// <returns></returns>
		public static bool Loeschen(string app)
		{
			return SLSRegistrierung.Loeschen(SLSRegistrierung.GetRegform(app, true));
		}

		/// <summary>
		/// Führt den Registrierungsdialog aus.
		/// </summary>
		/// <param name="form">Das IRegForm Instanz der genutzt werden soll.</param>
		/// <returns></returns>
		public static StatusResponse Registrieren(IRegForm form)
		{
			TraceHelper.Enter();
			StatusResponse result = null;
			try
			{
				if (form == null)
					throw new ArgumentNullException();

				// The dialog is shown on an STA thread; see InvokeWindow.
				result = InvokeWindow(() =>
				{
					TraceHelper.Enter("Registrieren_Task");
					StatusResponse regResult = null;
					try
					{
						RegistrierungEingabe re = new RegistrierungEingabe(form);
						bool? res = re.ShowDialog();
						// Only a dialog confirmed with true gives a status; on cancel the form is
						// left unchanged.
						regResult = ((res == true) ? re.NeuerStatus : null);

						if (regResult != null)
							form.CopyValuesToThis(re.NeueForm);

						return regResult;
					}
					finally
					{
						TraceHelper.ExitReturn(regResult, "Registrieren_Task");
					}
				});
				return result;
			}
			finally
			{
				TraceHelper.ExitReturn(result);
			}
		}

		/// <summary>
		/// Führt den Registrierungsdialog aus.
		/// </summary>
		/// <param name="productName">Das App-Name der genutzt werden soll.</param>
		/// <returns></returns>
		public static StatusResponse Registrieren(string productName)
		{
			return Registrieren(GetRegForm(productName));
		}

		/// <summary>
		/// Prüft die Registrierung.
		/// </summary>
		/// <param name="form">Das Formular welches geprüft werden soll.</param>
		/// <returns></returns>
		public static StatusResponse RegistrierungPruefen(IRegForm form)
		{
			TraceHelper.Enter();
			StatusResponse result = null;
			try
			{
				result = SLSRegistrierung.RegistrierungPruefen(form);
				// Throws NullReferenceException if the server check returned null.
				result.SettingsDir = form;
				return result;
			}
			finally
			{
				TraceHelper.ExitReturn(result);
			}
		}

		/// <summary>
		/// Prüft die Registrierung und Zeigt dabei einen Ladebalken die der Benutzer auch unterbrechen kann.
		/// </summary>
		/// <param name="form">Das IRegForm welches genutzt werden soll.</param>
		/// <returns></returns>
		public static StatusResponse RegistrierungPruefenMitLadebalken(IRegForm form)
		{
			TraceHelper.Enter();
			StatusResponse result = null;
			try
			{
				result = InvokeWindow(() =>
				{
					TraceHelper.Enter("RegistrierungPruefenMitLadebalken_Task");
					try
					{
						RegistrierungLaden rlw = new RegistrierungLaden();

						TraceHelper.TraceInformation("Cretated RegistrierungLaden Window");

						StatusResponse isOk = StatusResponse.FromStatus(Status.Init);
						// The check runs on a background thread so the loading window stays
						// responsive; the thread closes the window through its dispatcher once it
						// finishes.
						Thread checkRegistrierungThread = new Thread(new ThreadStart(() =>
						{
							TraceHelper.Enter("RegistrierungPruefenMitLadebalken_Task_Thread");
							try
							{
								isOk = RegistrierungPruefen(form);
								rlw.Dispatcher.Invoke(() =>
								{
									rlw.Close();
								});
							}
							catch (Exception ex)
							{
								TraceHelper.TraceError(ex.ToDetailedString(), "RegistrierungPruefenMitLadebalken_Task_Thread");
								throw;
							}
							finally
							{
								TraceHelper.Exit("RegistrierungPruefenMitLadebalken_Task_Thread");
							}
						}))
						{
							IsBackground = true,
							Name = "Registrierung"
						};


						TraceHelper.TraceInformation("Thread initialized");
						// The thread is started only after the window has loaded, so the Close
						// call from the thread cannot come before the window exists.
						rlw.Loaded += (s, e) =>
						{
							TraceHelper.Enter("RegistrierungPruefenMitLadebalken_Task_WindowLoaded");
							try
							{
								checkRegistrierungThread.Start();

								TraceHelper.TraceInformation("Thread started!");
							}
							finally
							{
								TraceHelper.Exit();
							}
						};
						TraceHelper.TraceInformation("Showing window...");
						bool? res = rlw.ShowDialog();

						TraceHelper.TraceInformation("Window closed with result " + (res?.ToString() ?? "null"));
						// The thread is aborted only when the window closed with false while the
						// status is still OK.
						if (res == false && isOk.Status == Status.OK)
							checkRegistrierungThread.Abort();//Wir sind noch nicht fertig!!! In diesem fall darf der Task nicht abgebrochen werden, solange die Registrierung noch nicht komplett ist, sonst gibt es Probleme. 
						//Wenn die Registrierung aber komplett ist, so brauchen wir nicht auf den Task zu warten.

						TraceHelper.TraceInformation("Finished!");
						// If the user closed the window early, this is whatever status the thread
						// had set by then, possibly the initial Init.
						return isOk;
					}
					catch (Exception ex)
					{
						TraceHelper.TraceError(ex.ToString());
						throw;
					}
					finally
					{
						TraceHelper.Exit("RegistrierungPruefenMitLadebalken_Task");
					}
				});
				return result;
			}
			finally
			{
				TraceHelper.ExitReturn(result);
			}
		}

		/// <summary>
		/// Prüft die Registrierung und führt diese Notfalls aus.
		/// </summary>
		/// <param name="form">Das IRegForm welches genutzt werden soll.</param>
		/// <returns></returns>
		public static StatusResponse RegistrierungPruefenUndNotfallsRegistrieren(IRegForm form, bool allowResetOverMessageBox)
		{
			TraceHelper.Enter();
			StatusResponse result = null;

			try
			{
				
				result = RegistrierungPruefenMitLadebalken(form);

				// A null result or a missing local ini opens the registration dialog instead.
				if (result == null || result.Status == Status.Error_RegistrierungAbgelaufenLokale_ini_nichtErstellt)//Schlüssel wurden nicht vom System registriert
				{
					TraceHelper.TraceInformation("LokaleIniNichtErstellt");
					result = Registrieren(form);
				}

				if (allowResetOverMessageBox)
				{
					TraceHelper.TraceInformation("Reset über messagebox erlaubt");
					// True only if the user pressed the reset shortcut in the message box.
					if (StatusToMessageBox(result, form))
					{
						if (allowResetOverMessageBox && CheckResetPasswordAndReset(form))
						{
							CheckResetParameterAndReset(form);
							// Re-checks with reset disabled, so this recursion runs at most one
							// level deep.
							return RegistrierungPruefenUndNotfallsRegistrieren(form, false);
						}
					}
				}

				return result;
			}
			finally
			{
				TraceHelper.ExitReturn(result);
			}
		}

		/// <summary>
		/// Führt eine Function in einem Window-Thread aus, sollte der Aktuelle Thread kein Window-Thread sein.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="code"></param>
		/// <returns></returns>
		static T InvokeWindow<T>(Func<T> code)
		{
			// An STA thread runs the code through its own dispatcher; any other thread gets a new
			// STA thread and blocks until that finishes.
			if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
			{
				if (Dispatcher.CurrentDispatcher.CheckAccess())
					return code();
				else
					return Dispatcher.CurrentDispatcher.Invoke(code);
			}
			else
			{
				return TaskHelper.ExecuteInSTAThread(code).WaitForResult();
			}
		}

		/// <summary>
		/// Zeigt eine Messagebox an, dem der Benutzer mittels Tastenkombination Strg+R eine Reset durchführen kann.
		/// </summary>
		/// <param name="message">Die Message die angezeigt werden soll.</param>
		/// <param name="icon">Das Icon der MessageBox.</param>
		/// <param name="errorCode">Der ErrorCode der im Text mit angezeigt werden soll.</param>
		/// <param name="form">Das IRegForm welches genutzt werden soll.</param>
		/// <returns></returns>
		static bool ShowMessage(string message, MessageBoxImage icon, uint? errorCode, IRegForm form)
		{
			TraceHelper.Enter(new Dictionary<string, object> { { "message", message }, { "errorCode", errorCode } });
			bool res = false;
			try
			{
				InvokeWindow(() =>
				{
					// Registers the R key (with the given count and flag) as the hidden reset
					// trigger; it only sets res, and the box's own result is discarded.
					KeyAction ka = new SingleKeyAction(Key.R, 5, true, (a) =>
					{
						res = true;
					});

					StringBuilder sb = new StringBuilder();
					sb.AppendLine(message);
					sb.AppendLine();
					// Shows the status code in hex, e.g. 255 becomes 0xFF.
					sb.AppendFormat("0x{0:X}", errorCode);
					sb.AppendLine();
					sb.AppendLine();
					sb.Append(StringResourceLoader.Instance.FindString("lsContact"));
					sb.AppendLine();
					sb.AppendLine();
					sb.Append("Eindeutige ID: ");
					// Support details for the message: device ID, customer number, software,
					// location and system key.
					sb.AppendLine((form.DeviceID?.ToString()) ?? "{null}");
					sb.Append("Kundennummer: ");
					sb.Append(form.Kundennummer);
					sb.Append("; Software: ");
					sb.Append(form.Softwarename);
					sb.Append("; Standort: ");
					sb.Append(form.Standort);
					sb.Append("; Systemkey: ");
					sb.Append(form.Systemschluessel);
					return MetroMessageBox.Show(sb.ToString(), StringResourceLoader.Instance.FindString("registration"), MessageBoxButton.OK, icon, keyActions: ka.ToOneElementList());
				});
				return res;
			}
			finally
			{
				TraceHelper.ExitReturn(res);
			}
		}

		/// <summary>
		/// Zeigt eine Messagebox passend zum angegebenen Status.
		/// </summary>
		/// <param name="status">Der Status der ausgegeben werden soll.</param>
		/// <param name="rf">Die Registrierungsform.</param>
		/// <returns></returns>
		static bool StatusToMessageBox(StatusResponse status, IRegForm rf)
		{
			TraceHelper.Enter(new Dictionary<string, object> { { nameof(status), status } });
			string msg = GetMessageTextFromStatus(status, rf, out bool isError);
			if (msg == null)
			{
				TraceHelper.ExitReturn("Status has not nessage!");
				return false;
			}
			// If status were null, msg would be null and the method would already have returned,
			// so the cast cannot fail here.
			bool r = ShowMessage(msg, isError ? MessageBoxImage.Error : MessageBoxImage.Information, (uint)status.Status, rf);

			//Ist das erste mal gestartet worden und nichts geladen?
			if (status != null && status.Status == Status.OK && status.Modules == null && rf.LastModules == null)
				MetroMessageBox.Show(StringResourceLoader.Instance.FindString("registrationNoModulesLoadedDueToFirstStart"), StringResourceLoader.Instance.FindString("registration"));
			TraceHelper.ExitReturn(r);
			return r;
		}
	}
}
