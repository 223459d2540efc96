/*
 * Holds registration form data for data binding. Ten backed properties, from Adresse to Telefon,
 * store their field and raise a change notification through NotifyBase on every set. The other
 * IRegFormData members either return fixed values or are plain auto-properties without
 * notification. CopyValuesToThis fills the object from another IRegFormData by handing it to
 * UpdateProperties.
 */
using System;
using System.Collections.Generic;
using de.BrileTia.Core;
using de.BrileTia.Core.UI;

namespace de.BrileTia.Registrierung.Net45
{
	internal class NotifyRegFormData : NotifyBase, IRegFormData
	{
		string _Adresse;
		string _EMail;
		string _Firma;
		uint _Kundennummer;
		string _Name;
		string _PLZOrt;
		string _Softwarename;
		string _Standort;
		int _TageOhneInternet;
		string _Telefon;

		public string Adresse
		{
			get { return _Adresse; }
			// The event fires after the field is written, and on every set even when the value is
			// unchanged, because no equality check is made.
			set { _Adresse = value; RaisePropertyChanged(nameof(Adresse)); }
		}

		/// <summary>
		/// Setting DeviceID or LastModules raises no change notification.
		/// </summary>
		public long? DeviceID { get; set; }

		public string EMail
		{
			get { return _EMail; }
			set { _EMail = value; RaisePropertyChanged(nameof(EMail)); }
		}

		public string Firma
		{
			get { return _Firma; }
			set { _Firma = value; RaisePropertyChanged(nameof(Firma)); }
		}

		/// <summary>
		/// Getter-only with a fixed result, like LasReadResult, MaxTageOhneInternet, RDPSession,
		/// the key properties, Username and Version, so none of these can be edited through this
		/// class.
		/// </summary>
		public string IP
		{
			get { return null;  }
		}

		public uint Kundennummer
		{
			get { return _Kundennummer; }
			set { _Kundennummer = value; RaisePropertyChanged(nameof(Kundennummer)); }
		}
		
		public bool LasReadResult
		{
			get { return false; }
		}

		public List<string> LastModules { get; set; }

		public int MaxTageOhneInternet
		{
			get { return 0; }
		}

		public string Name
		{
			get { return _Name; }
			set { _Name = value; RaisePropertyChanged(nameof(Name)); }
		}

		public string PLZOrt
		{
			get { return _PLZOrt; }
			set { _PLZOrt = value; RaisePropertyChanged(nameof(PLZOrt)); }
		}

		public bool RDPSession
		{
			get { return false; }
		}

		public string RoherSystemschluessel
		{
			get { return null; }
		}

		public string Softwarename
		{
			get { return _Softwarename; }
			set { _Softwarename = value; RaisePropertyChanged(nameof(Softwarename)); }
		}

		public string Standort
		{
			get { return _Standort; }
			set { _Standort = value; RaisePropertyChanged(nameof(Standort)); }
		}

		public string Systemschluessel
		{
			get { return null; }
		}

		public int TageOhneInternet
		{
			get { return _TageOhneInternet; }
			set { _TageOhneInternet = value; RaisePropertyChanged(nameof(TageOhneInternet)); }
		}

		public string Telefon
		{
			get { return _Telefon; }
			set { _Telefon = value; RaisePropertyChanged(nameof(Telefon)); }
		}

		public string Username
		{
			get { return null; }
		}

		public string Version
		{
			get { return null; }
		}

		/// <summary>
		/// The copying is left to UpdateProperties, called with IRegFormData as the type argument.
		/// </summary>
		public void CopyValuesToThis(IRegFormData rf)
		{
			this.UpdateProperties<IRegFormData>(rf);
		}
	}
}
