using de.BrileTia.Core.Diagnostics;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Net;
using System.Text;

namespace de.BrileTia.Registrierung
{
    static class Registrierung
    {
        // Only a Debug build (tests, runs against stubs/LicenceServer) takes the address from the environment.
        public static string RegistrierungsServerAdresse =>
#if DEBUG
            Environment.GetEnvironmentVariable("REGISTRIERUNGSSERVER") ??
#endif
            "https://registrierung.example";
        public static readonly TraceSource TraceSource = new TraceSource("Registrierung", SourceLevels.Warning);

        static Registrierung()
        {
            // https://docs.microsoft.com/en-us/dotnet/framework/network-programming/tls
            // When making a HTTPS request, the .NET Framework uses Schannel to negotiate TLS session with the server. The negotiation involves using algorithms, such as RC4, MD5, and SHA1. 
            // Starting with the .NET Framework 4 while making TLS requests on the client, the .NET Framework will by default use ssl3.0 instead of TLS 1.0. 
            // SSL3.0 and TLS 1.0 are considered weak algorithms and may not meet the requirements of the connection. 
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        // Statische Felder zum aufichern der letzten Prüfung
        public static IRegForm LastCheckedRegForm { get; private set; }
        public static IReadOnlyCollection<string> LastModules
        {
            get
            {
                // The modules from the server take priority, but only after an approved check;
                // otherwise the cached module list from the file is used.
                if (LastStatusRsponse != null && LastStatusRsponse.Status == Status.RegistrierungFreigegeben)
                {
                    return LastStatusRsponse.Modules;
                }

                if (LastCheckedRegForm != null && LastCheckedRegForm.LastModules != null)
                {
                    return LastCheckedRegForm.LastModules.AsReadOnly();
                }

                return null;
            }
        }
        public static StatusResponse LastStatusRsponse { get; private set; }

        #region Selektiv
        /// <summary>
        /// Versucht, mit einer vorhandenen kundennummer weitere informationen aus der datenbank zu erhalten.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool FillFormFromExistingCustomerNumber(IRegFormData data)
        {
            TraceSource.Enter();
            bool success = false;
            try
            {
                if (data.Kundennummer == 0)
                {
                    throw new InvalidOperationException("kundenummer nicht gesetzt!");
                }

                // The "get" request sends the whole form; only the contact fields come back, and
                // Standort is not overwritten.
                var response = GetWebResponse(RegistrierungsServerAdresse + "/REGISTRIERUNG/v2/index.php?get", data, out success);
                if (!success)
                {
                    return false;
                }

                data.Firma = response.Value<string>("firma");
                data.Name = response.Value<string>("name");
                data.Adresse = response.Value<string>("strasse");
                data.PLZOrt = response.Value<string>("plzort");
                data.Telefon = response.Value<string>("telefon");
                data.EMail = response.Value<string>("email");


                return true;
            }
            catch (Exception ex)
            {
                TraceSource.TraceError(ex.ToString());
                success = false;
                // Rethrows after tracing, unlike the other lookups, which return false on errors.
                throw;
            }
            finally
            {
                TraceSource.ExitReturn(success);
            }
        }

        /// <summary>
        /// Versucht, über den SystemSchlüssel Informatione aus der Datenbank zu erhalten.
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public static bool FillFormFromExistingMaschine(IRegForm form)
        {
            return VersucheMaschienenDatenVonServerZuLaden(form, "getmaschinebysystemkey");
        }

        public static IRegForm GetRegform(string applicationName, bool readSettings)
        {
            bool result;
            return GetRegform(applicationName, readSettings, out result);
        }

        /// <summary>
        /// Ließt die lokalen Daten mit den Registrierungsinformationen, wenn vorhanden.
        /// Bei fehlenden Daten erhält man aber trotzdem ein Objekt, welches alle eigene vorhandenen Daten enthält.
        /// </summary>
        /// <param name="applicationName"></param>
        /// <param name="readSettings"></param>
        /// <returns>RegFormData</returns>
        public static IRegForm GetRegform(string applicationName, bool readSettings, out bool readResult)
        {
            readResult = false;
            IRegForm retVal = null;
            try
            {
                TraceSource.EnterArg(applicationName, readSettings);
                retVal = new Net45RegForm();

                TraceSource.TraceInformation(retVal.GetType().FullName);

                // Werte die sich änderen können, aktualisieren
                // Applikationsnamen immer setzen 
                retVal.Softwarename = applicationName;
                // Runs before Read; the derived fields IP and RDPSession have no setter and so
                // keep their current values.
                retVal.SystemDatenFuellen();

                if (readSettings)
                {
                    try
                    {
                        // Lokale Daten ermitteln
                        readResult = retVal.Read();
                    }
                    catch (Exception)
                    {
                    }
                }
                return retVal;
            }
            finally
            {
                TraceSource.TraceInformation("readResult: " + readResult);
                TraceSource.ExitReturn(retVal);
            }
        }

        public static bool Loeschen(IRegForm form)
        {
            TraceSource.Enter();

            bool retVal = false;
            try
            {

                var response = GetWebResponse(RegistrierungsServerAdresse + "/REGISTRIERUNG/v2/index.php?delete", form, out retVal);
                if (retVal)
                {
                    // Beim Programmstart sofort abbrechen und auf Registrierung hinweisen.
                    form.TageOhneInternet = form.MaxTageOhneInternet + 1;

                    // Wir schreiben die Einstellungsdatei neu, in der die Anzahl der Tage vermerkt ist, die das Programm ohne Registrierung gelaufen ist.
                    // Die Datei muss erhalten bleiben, weil ja immer weiterlaufen soll (Maximum-Wert bleibt bei 30, nur die Registrierung ist weg) - sonst würde er Programmstart von einem nicht-registrierten Programm vergessen, dass er 30 Tage schon nicht mit dem Server kommuniziert hat.
                    form.Write();
                }
                return retVal;
            }
            finally
            {
                TraceSource.ExitReturn(retVal);
            }
        }

        public static StatusResponse RegistrierungPruefen(IRegForm form)
        {
            TraceSource.Enter();

            var returnResult = StatusResponse.FromStatus(Status.RegistrierungNichtFreigegeben);
            try
            {
                var validationRes = ValidateForm(form);
                if (validationRes == ValidationResult.NotFound)
                {
                    return StatusResponse.FromStatus(Status.LokaleIniNichtErstellt);
                }

                if (validationRes != ValidationResult.Success)
                {
                    return StatusResponse.FromStatus(Status.ValidationFehlgeschlagen);
                }

                returnResult = GetStatusFromServer(form);

                // Taken over even on error responses, so a WebFehler status can reset DeviceID to
                // its default.
                form.DeviceID = returnResult.DeviceID;
                if (returnResult.Status == Status.RegistrierungFreigegeben)
                {
                    // Grünes Licht - lokale Informationen erneuern
                    form.TageOhneInternet = 0;
                    form.LastModules = new List<string>(returnResult.Modules);
                }
                else
                {
                    // Any non-approval, including network errors, counts as one day without server
                    // contact; the count rises per check, not per calendar day.
                    form.TageOhneInternet++;
                }

                // Written before the limit check so the incremented counter persists even when use
                // is blocked.
                form.Write();

                // A deleted registration keeps its own status instead of being reported as
                // offline-expired.
                if (form.TageOhneInternet > form.MaxTageOhneInternet && returnResult.Status != Status.RegistrierungGeloescht)
                {
                    returnResult = StatusResponse.FromStatus(Status.OhneInternetAbgelaufen);
                }

                return returnResult;
            }
            catch (Exception ex)
            {
                TraceSource.TraceWarning(ex.ToString());
                returnResult = StatusResponse.FromException(Status.UnbekannterFehler, ex);
                return returnResult;
            }
            finally
            {
                // Set even after exceptions, so LastModules and later queries always reflect the
                // most recent check.
                LastCheckedRegForm = form;
                LastStatusRsponse = returnResult;
                TraceSource.ExitReturn(returnResult);
            }
        }

        #endregion "Selektiv"


        #region "private Methoden"


        private static StatusResponse GetStatusFromServer(IRegForm form)
        {
            TraceSource.Enter();

            StatusResponse retVal = null;
            try
            {
                // Prüfung online - Webservice soll la false zurückgeben falls es die Maschiene im Netz unter diesen Daten nicht gibt.
                retVal = StatusResponse.FromJToken(GetWebResponse(RegistrierungsServerAdresse + "/REGISTRIERUNG/v2/index.php?registration", form));

                return retVal;
            }
            catch (Exception ex)
            {
                retVal = StatusResponse.FromException(Status.WebFehler, ex);
                return retVal;
            }
            finally
            {
                TraceSource.ExitReturn(retVal);
            }
        }

        private static JToken GetWebResponse(string url, IRegFormData form)
        {
            // This overload turns success=false from the server into a WebApiException, which
            // GetStatusFromServer converts to WebFehler.
            return GetWebResponse(url, form, true, out bool success);
        }

        private static JToken GetWebResponse(string url, IRegFormData form, out bool success)
        {
            return GetWebResponse(url, form, false, out success);
        }

        private static JToken GetWebResponse(string url, IRegFormData form, bool validateSuccess, out bool success)
        {
            TraceSource.EnterArg(url,form,validateSuccess);
            success = false;
            try
            {
                using (var wc = new WebClient())
                {
                NameValueCollection reqValues = form.ToNamedValueCollection();

                    byte[] bytes = wc.UploadValues(url, reqValues);
                    string outString = System.Text.Encoding.UTF8.GetString(bytes);

                    TraceSource.TraceVerbose(outString);

                    JObject outstringObj;
                    try
                    {
                        outstringObj = JObject.Parse(outString);
                    }
                    catch (Exception ex)
                    {
                        throw new WebApiException("response can not be parsed!", url, reqValues, ex);
                    }

                    // Both "success" and "data" must be present; a response missing either one is
                    // treated as invalid even when success is false.
                    if (!outstringObj.ContainsKey("success"))
                    {
                        throw new WebApiException("invalid response! key 'success' missing!", url, reqValues);
                    }
                    if (!outstringObj.ContainsKey("data"))
                    {
                        throw new WebApiException("invalid response! key 'data' missing!", url, reqValues);
                    }

                    var data = outstringObj["data"];
                    success = outstringObj["success"].Value<bool>();
                    if (validateSuccess && success == false)
                    {
                        throw new WebApiException(data.ToString(), url, reqValues);
                    }

                    return data;
                }
            }
            finally
            {
                TraceSource.ExitReturn(success);
            }
        }
        

        private static ValidationResult ValidateForm(IRegForm form)
        {
            TraceSource.Enter();

            ValidationResult validationRes = ValidationResult.Failed;
            try
            {
                // Überprüfung der lokalen Datei, ob diese durch einen Hacker manipuliert wurde 
                validationRes = form.Validate();

                // NMUSS, sonst in infoSRV -> SystemconfEdit, Abschnitt Newsletter-Registrierung bei Systemen, die Registriert sind und keine reg-datei haben hängt er.
                // ezunächst als workaround: wenn die datenbak non registriert sagt, damit ziehen und datei erstellen.
                if (validationRes == ValidationResult.NotFound)
                {
                    // The server lookup can turn NotFound into Success; that path sends the form
                    // to the server again via GetStatusFromServer.
                    if (VeruscheVorhandeneRegistierungZuFinden(form))
                    {
                        validationRes = ValidationResult.Success;
                    }
                }
                return validationRes;
            }
            finally
            {
                TraceSource.TraceInformation($"validationRes: {validationRes}");
                TraceSource.Exit();
            }
        }

        private static bool VersucheMaschienenDatenVonServerZuLaden(IRegFormData form, string requestPatam)
        {
            TraceSource.Enter();

            bool success = false;
            try
            {
                // prüfung im online server
                var props = GetWebResponse(RegistrierungsServerAdresse + "/REGISTRIERUNG/v2/index.php?" + requestPatam, form, out success);
                if (success)
                {
                    // Keine Validierung vorhanden oder fehlgeschlagen, Datei läßt sich aber registrieren bzw updaten.
                    // Dazu ist aber keine registrierung verlangt.
                    // Hierzu zunächst Kundendaten auslesen.
                    form.Kundennummer = props.Value<uint>("kundennummer");
                    form.Firma = props.Value<string>("firma");
                    form.Name = props.Value<string>("name");
                    form.Adresse = props.Value<string>("strasse");
                    form.PLZOrt = props.Value<string>("plzort");
                    form.Telefon = props.Value<string>("telefon");
                    form.EMail = props.Value<string>("email");
                    form.Standort = props.Value<string>("standort");
                }
                return success;
            }
            catch (Exception ex)
            {
                TraceSource.TraceWarning(ex.ToString());
                success = false;
                return success;
            }
            finally
            {
                TraceSource.ExitReturn(success);
            }
        }

        private static bool VeruscheVorhandeneRegistierungZuFinden(IRegForm form)
        {

            // prüfung im online server
            var success = VersucheMaschienenDatenVonServerZuLaden(form, "getmaschine");
            if (!success) // Fehlschlag. Datei läßt sich gar nicht registrieren.
            {
                // Writing the incomplete form creates the file and the hash together, so the next
                // validation reports NotFound again through IsEmpty rather than Mismatch.
                form.Write();
            }

            return success;

        }

        #endregion "private Methoden"
    }
}
