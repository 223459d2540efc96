/*
 * Drives ReportEngine printing of one entry per customer over a range of customer numbers.
 * Optional filters select by the label flag or by a customer code, and a setting leaves positions
 * on the first sheet blank. Print opens Kunddba and hands Report.Print three callbacks:
 * IPNextDetail steps to the next customer that passes KundeIstGueltig and sets MorePages,
 * IPNeedsNextPage reports MorePages, and IPGetObject returns the text of a form field index for
 * the current customer. The current record is read from Kunddba on first use and kept until
 * AktuelleKundennummer changes.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.IMTextDefs;
using de.BrileTia.NetInfoman.Controls;
using de.BrileTia.NetInfoman.EinzelteilSuchen;
using de.BrileTia.UI;
using ReportEngine;


namespace de.BrileTia.NetInfoman.KundenBearbeiten
{
  public class KundenDruckViewModel : NotifyBase
  {
    /// <summary>
    /// Number of positions per sheet; DruckenAb accepts 1 up to this value, and PageItems holds one
    /// item per position.
    /// </summary>
    public const int ItemsOnPage = 8;
    private int _AktuelleKundennummer;
    private KUNDE? _AktuellerKunde;
    private int _BisKundennummer;
    private int _VonKundennummer = 1;
    private RelayICommand _ChangeFormularPath;
    private int _DruckenAb;
    private string _FormularPath;
    /// <summary>
    /// Highest customer number, read once when the view model is built; it caps BisKundennummer and
    /// serves as its value while it is unset.
    /// </summary>
    private int dbMax = Kunddba.GetMAX();
    private string _NurMitCode;

    private bool _NurMitStatusEttiketDrucken;
    private ObservableCollection<KundenDruckPageSelectItem> _PageItems;
    private RelayICommand _Print;
    private RelayICommand _SetDruckenAb;

    public KundenDruckViewModel() { }

    public int AktuelleKundennummer
    {
      get => _AktuelleKundennummer;
      set
      {
        // Resetting the cached record makes the next read of Kunde load the record for the new
        // number.
        _AktuelleKundennummer = value;
        AktuellerKunde = null;
      }
    }

    public KUNDE? AktuellerKunde
    {
      get
      {
        if (_AktuellerKunde == null)
          _AktuellerKunde = Kunddba.Read(_AktuelleKundennummer);
        return _AktuellerKunde;
      }
      set => _AktuellerKunde = value;
    }

    public int BisKundennummer
    {
      get
      {
        // Zero means unset, so the range ends at dbMax until a value is stored.
        if (_BisKundennummer == 0)
          _BisKundennummer = dbMax;
        return _BisKundennummer;
      }
      set
      {
        // Values above dbMax are capped, and values below Von become Von + 1: with Von 50, an
        // input of 20 gives 51.
        if (value > dbMax) _BisKundennummer = dbMax;
        else if (value < VonKundennummer) _BisKundennummer = VonKundennummer + 1;
        else _BisKundennummer = value;
        RaisePropertyChanged(nameof(BisKundennummer));
      }
    }

    public ICommand ChangeFormularPath => _ChangeFormularPath ?? (_ChangeFormularPath = new RelayICommand(p =>
    {
      var filedialog = new OpenFileDialog {Filter = App.FindString("filterFilePrint")};
      if (filedialog.ShowDialog() == true)
        FormularPath = filedialog.FileName;
    }));

    public DateTime Datum { get; set; }

    public int DruckenAb
    {
      get => _DruckenAb;
      set
      {
        // Out-of-range values are ignored, but the page items are still refreshed. With n stored,
        // items 1 to n - 1 are selected: 3 selects items 1 and 2, the positions that stay blank.
        if (value >= 1 && value <= ItemsOnPage)
          _DruckenAb = value;
        foreach (var item in PageItems)
          item.IsSelected = item.Nummer <= _DruckenAb - 1;
        RaisePropertyChanged(nameof(DruckenAb));
      }
    }

    public string FormularPath
    {
      get
      {
        // If KundenKartenFile has no directory part, the form name is used on its own, relative to
        // the working directory.
        if (_FormularPath == null)
          _FormularPath =
            Path.Combine(Path.GetDirectoryName(App.StartParameter.KundenKartenFile) ?? "", "IMFO_KUNDENKARTE.LSF");
        return _FormularPath;
      }
      set
      {
        _FormularPath = value;
        RaisePropertyChanged(nameof(FormularPath));
      }
    }

    /// <summary>
    /// Throws InvalidOperationException whenever AktuellerKunde has no value.
    /// </summary>
    public KUNDE Kunde => AktuellerKunde.Value;
    public bool MorePages { get; set; }

    public string NurMitCode
    {
      get => _NurMitCode;
      set
      {
        // KundeIstGueltig compares this value with Kunde.code for exact equality; a blank value
        // means no code filter.
        _NurMitCode = value.ClampStringLength(8);
        RaisePropertyChanged(nameof(NurMitCode));
      }
    }

    public bool NurMitStatusEttiketDrucken
    {
      get => _NurMitStatusEttiketDrucken;
      set
      {
        _NurMitStatusEttiketDrucken = value;
        RaisePropertyChanged(nameof(NurMitStatusEttiketDrucken));
      }
    }

    public System.Collections.ObjectModel.ObservableCollection<KundenDruckPageSelectItem> PageItems
    {
      get
      {
        if (_PageItems == null)
        {
          _PageItems = new ObservableCollection<KundenDruckPageSelectItem>();
          // Items are numbered 1 to ItemsOnPage, matching the positions DruckenAb counts.
          for (var i = 0; i < ItemsOnPage; i++)
            _PageItems.Add(new KundenDruckPageSelectItem(i + 1));
        }
        return _PageItems;
      }
    }

    public ICommand Print => _Print ?? (_Print = new RelayICommand(p =>
    {
      // A missing form file is reported, and printing stops before the database is opened.
      if (!File.Exists(FormularPath))
      {
        System.Windows.MessageBox.Show(App.FindString("formularNichtGefunden"), App.FindString("fehler"));
        return;
      }
      try
      {
        // The engine asks IPNextDetail before each label, which steps from Von - 1 to the first
        // customer that passes the filter.
        AktuelleKundennummer = VonKundennummer - 1;
        // Starting at 0 makes the first DruckenAb - 1 steps of IPNextDetail stay on Von - 1 with
        // empty fields. With DruckenAb 3, positions 1 and 2 stay blank and the first customer
        // lands on position 3.
        DruckenAbAktuellePosition = 0;
        MorePages = true;
        Kunddba.Open();
        Report.Print(FormularPath, IPGetObject, IPNeedsNextPage, IPNextDetail);
        Kunddba.Close();
      }
      catch (Exception exc)
      {
        // Kunddba is closed on this path as well, before the error message is shown.
        Kunddba.Close();
        System.Windows.MessageBox.Show(App.FindString("fehlerBeimDruck", exc.Message), App.FindString("fehler"));
      }
    }));

    public int Seite { get; set; }

    /// <summary>
    /// The command parameter must be a boxed int; any other type throws InvalidCastException on the
    /// unboxing cast.
    /// </summary>
    public ICommand SetDruckenAb => _SetDruckenAb ?? (_SetDruckenAb = new RelayICommand(p => { DruckenAb = (int) p; }));

    public int VonKundennummer
    {
      get => _VonKundennummer;
      set
      {
        // Values below 1 become 1, and values above Bis become Bis - 1: with Bis 100, an input of
        // 150 gives 99. Reading BisKundennummer here also sets it to dbMax if it is still unset.
        if (value < 1) _VonKundennummer = 1;
        else if (value > BisKundennummer) _VonKundennummer = BisKundennummer - 1;
        else _VonKundennummer = value;
        RaisePropertyChanged(nameof(VonKundennummer));
      }
    }

    private int DruckenAbAktuellePosition { get; set; }

    private string IPGetObject(int index, int decimals, int tsdpoint, int seite)
    {
      // Until DruckenAbAktuellePosition reaches DruckenAb every index returns an empty string, so
      // the skipped positions print blank.
      if (DruckenAbAktuellePosition < DruckenAb)
        return "";
      switch (index)
      {
        case 1:
          return AktuelleKundennummer.ToString();

        case 2:
          // The number padded to six digits between asterisks: 42 gives *000042*.
          return "*" + AktuelleKundennummer.ToString("000000") + "*";

        case 3:
          return Kunde.code;

        case 4:
          return Kunde.anrede;

        case 5:
          return Kunde.titel;

        case 6:
          return Kunde.vorname;

        case 7:
          return Kunde.name;

        case 8:
          return Kunde.land;
        
        case 37:
          return Kunde.strasse;

        case 9:
          return Kunde.postleitzahl;

        case 10:
          return Kunde.ort;

        case 11:
          return Kunde.telefonprivat;

        case 12:
          return Kunde.telefongeschaeft;

        case 13:
          return Kunde.textvariable1;

        case 14:
          return Kunde.textvariable2;

        case 15:
          return Kunde.textvariable3;

        case 16:
          return Kunde.textvariable4;

        case 17:
          return Kunde.textvariable5;

        case 18:
          return Kunde.textvariable6;

        case 19:
          return Kunde.bankleitzahl;

        case 20:
          return Kunde.kontonummer;

        case 21:
          return Kunde.email;

        case 22:
          return Kunde.geburtstag;

        case 23:
          return "Kundengruppe";

        case 24:
          return Kunde.aufnahmetag.ToString();

        case 25:
          return Kunde.letztereinkaufstag.ToString();

        case 26:
          return Kunde.letzterwerbetag.ToString();

        case 27:
          return Kunde.erhaeltwerbung == 1 ? "Ja" : "Nein";

        case 28:
          return Textdefs.ZahlToString(Kunde.gutscheinwert, 2, 1);

        case 29:
          return Textdefs.ZahlToString(Kunde.altgutschein, 2, 1);

        case 30:
          return Textdefs.ZahlToString(Kunde.gutscheingekauft, 2, 1);

        case 31:
          return Textdefs.ZahlToString(Kunde.gutscheinbezahlt, 2, 1);

        case 32:
          return Textdefs.ZahlToString(Kunde.einkaufohneauszeichnung, 2, 1);

        case 33:
          // Each non-blank part is followed by a space, so the result keeps a trailing space: Herr
          // and Meier give "Herr Meier ".
          return (string.IsNullOrWhiteSpace(Kunde.anrede) ? "" : Kunde.anrede + " ") +
                 (string.IsNullOrWhiteSpace(Kunde.titel) ? "" : Kunde.titel + " ") +
                 (string.IsNullOrWhiteSpace(Kunde.vorname) ? "" : Kunde.vorname + " ") +
                 (string.IsNullOrWhiteSpace(Kunde.name) ? "" : Kunde.name + " ");

        case 34:
          return (string.IsNullOrWhiteSpace(Kunde.vorname) ? "" : Kunde.vorname + " ") +
                 (string.IsNullOrWhiteSpace(Kunde.name) ? "" : Kunde.name + " ");

        case 35:
          // An Anrede starting with Frau or Herr gets the matching greeting plus first and last
          // name. Any other non-blank Anrede gets the general greeting without names, and a blank
          // one gives an empty string.
          if (!string.IsNullOrWhiteSpace(Kunde.anrede))
          {
            var s = "";
            if (Kunde.anrede.StartsWith("Frau")) s = "Sehr geehrte ";
            else if (Kunde.anrede.StartsWith("Herr")) s = "Sehr geehrter ";
            else return "Sehr geehrte Damen und Herren ";
            return s + (string.IsNullOrWhiteSpace(Kunde.vorname) ? "" : Kunde.vorname + " ") +
                   (string.IsNullOrWhiteSpace(Kunde.name) ? "" : Kunde.name + " ");
          }
          return "";

        case 36:
          return "136." + AktuelleKundennummer;

        case 46:
          return seite + "";

        case 47:
          return ((Datum) Datum).ToString();

        // These indexes, like any unlisted one, fall through to the not-supported text below.
        case 48:
        case 49:
        case 50:
        case 51:
          break;
      }
      return "Index " + index + " ist nicht Supportet!";
    }

    private bool IPNeedsNextPage() => MorePages;

    private bool IPNextDetail()
    {
      // Each call counts one position, and the number only moves from position DruckenAb on,
      // skipping customers that fail KundeIstGueltig. Running past Bis ends the print: with Von
      // 10, Bis 12 and only 11 valid, the first step goes 9, 10, 11 and stops; the next goes 12,
      // 13 and returns false.
      DruckenAbAktuellePosition++;
      if (DruckenAbAktuellePosition >= DruckenAb)
      {
        AktuelleKundennummer++;

        while (AktuelleKundennummer <= BisKundennummer && !KundeIstGueltig())
          AktuelleKundennummer++;

        if (AktuelleKundennummer > BisKundennummer)
        {
          MorePages = false;
          return false;
        }
      }
      MorePages = true;
      return true;
    }

    /// <summary>
    /// The filters are alternatives. With both set, a customer passes if it has the label flag or
    /// its code matches; with neither set, every customer passes.
    /// </summary>
    private bool KundeIstGueltig()
    {
      // Tests the label flag, value 2.
      if (NurMitStatusEttiketDrucken && (Kunde.flags & KUNDE_FLAGS.KUNDE_ETIKETT) == KUNDE_FLAGS.KUNDE_ETIKETT) return true;
      else if (!string.IsNullOrWhiteSpace(NurMitCode) && !string.IsNullOrWhiteSpace(Kunde.code) &&
               Kunde.code == NurMitCode)
        return true;
      else if (!NurMitStatusEttiketDrucken && string.IsNullOrWhiteSpace(NurMitCode)) return true;
      return false;
    }
  }
}
