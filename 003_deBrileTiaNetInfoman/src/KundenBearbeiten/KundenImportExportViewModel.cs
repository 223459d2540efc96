using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.NetInfoman.Dialogs;

namespace de.BrileTia.NetInfoman.KundenBearbeiten
{
    /// <summary>
    /// Customer import and export as CSV through <see cref="UniversalImport"/> and
    /// <see cref="UniversalExport"/> over the address fields of <see cref="Kunde"/>.
    /// </summary>
    public class KundenImportExportViewModel : NotifyBase
    {
        /// <summary>The columns offered: the address fields and the day of admission.</summary>
        private static readonly string[] Felder =
        {
            nameof(Kunde.Anrede), nameof(Kunde.Titel), nameof(Kunde.Vorname), nameof(Kunde.Name), nameof(Kunde.Strasse),
            nameof(Kunde.Land), nameof(Kunde.PLZ), nameof(Kunde.Ort), nameof(Kunde.Telefon), nameof(Kunde.Aufnahmetag),
        };

        private RelayICommand _Export;
        private RelayICommand _Import;

        public KundenImportExportViewModel() { }

        /// <summary>Writes every used customer, one line each, with its number.</summary>
        public ICommand Export => _Export ?? (_Export = new RelayICommand(p => Kunddba.DatabaseIsInitialized(), p =>
        {
            var kunden = new List<Kunde>();
            Kunddba.MitAllenKunden((k, i) =>
            {
                if (!Kunddba.KundeIstLeer(k))
                    kunden.Add(new Kunde(k, i));
                return true;
            });
            new UniversalExport(typeof(Kunde), kunden.GetEnumerator(), Felder.Concat(new[] { nameof(Kunde.Nummer) })).ShowDialog();
        }));

        /// <summary>Each imported line becomes a new customer with the next free number.</summary>
        public ICommand Import => _Import ?? (_Import = new RelayICommand(p => Kunddba.DatabaseIsInitialized(), p =>
        {
            new UniversalImport(typeof(Kunde), null, o =>
            {
                var kunde = (Kunde)o;
                kunde.KundeBenutzt = true;
                int nummer = Kunddba.NeuerKunde();
                if (nummer <= 0 || !Kunddba.SchreibeImportKunde(nummer, kunde.GetGenericBaseObject()))
                    throw new InfomanException(App.FindString("kundekonnteNichtAngelegtWerden"));
            }, null, Felder).ShowDialog();
        }));
    }
}
