using System.Collections.Generic;
using System.Linq;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.NetInfoman.LieferantenAdressdaten;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    /// <summary>
    /// The data paths of NetInfoman's supplier editor (LieferantenAdressEditor) and of the parcel services of the
    /// claim editor, through the 008 calls their view models make.
    /// </summary>
    [Collection("Infoman")]
    public class LieferantenModuleTests
    {
        [Fact]
        public void Lieferant_MitBestellUndReklamationsadressen_WirdGeschriebenUndGelesen()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                int wg = Mmlib.MerkmalAnlegen(MERKMALTYPE.WARENGRUPPE, new MERKMAL { mmkurz = "SKI", mmtext = "Ski", used = 1 });

                // a supplier of the feature editor's list, opened on a fresh folder; the tabs edit the wrapper, "save"
                // writes it through the DB manager
                Mmlib.SchreibeMerkmal(MERKMALTYPE.LIEFERANT, 4, new MERKMAL { mmkurz = "SPO", mmtext = "Sport AG", used = 1 });
                var l = new Lieferant(DBManagerBase.Current.LieferantenDB.ReadRecord(4), 4);
                l.Firmenname = "Sport AG";
                l.Bestelladresse = "Lager Hafenstr. 1";
                l.BestellAP = "Frau Kurz";
                l.Reklamationsadresse = "Service Postfach 9";
                l.RMAErforderlich = true;
                l.Kundennummern[2] = "K-7781";
                l.Konditionen = "30 Tage netto\r\n2 % Skonto";
                DBManagerBase.Current.LieferantenDB.WriteRecord(l.Nummer, l.GetGenericBaseObject());

                // "new" on the order-address tab: one address for a product group
                var typ = REKLABEST_ADRTYPE.BESTELLADRESSE;
                int nr = ReklaBestDBA.New(typ);
                var neu = new ReklaBest { Nummer = nr, Warengruppe = new Merkmal(Mmlib.LeseMerkmal(MERKMALTYPE.WARENGRUPPE, wg), wg), LieferantenID = 4, IstBenutzt = true };
                neu.Adresse = "Ski-Abteilung";
                Assert.True(ReklaBestDBA.Schreibe(nr, neu.GetGenericBaseObject(), typ));

                var gelesen = new Lieferant(DBManagerBase.Current.LieferantenDB.ReadRecord(4), 4);
                Assert.Equal(new[] { "Sport AG", "Lager Hafenstr. 1", "Frau Kurz", "Service Postfach 9", "K-7781", "30 Tage netto\r\n2 % Skonto" },
                    new[] { gelesen.Firmenname, gelesen.Bestelladresse, gelesen.BestellAP, gelesen.Reklamationsadresse, gelesen.Kundennummern[2], gelesen.Konditionen });
                Assert.True(gelesen.RMAErforderlich);

                // the address lists of the tabs: the supplier's entries of each type
                var bestell = new List<ReklaBest>();
                var rekla = new List<ReklaBest>();
                ReklaBestDBA.MitAllen((i, rb) => { if (rb.lLieferantID == 4) bestell.Add(new ReklaBest(rb, i)); }, typ);
                ReklaBestDBA.MitAllen((i, rb) => { if (rb.lLieferantID == 4) rekla.Add(new ReklaBest(rb, i)); }, REKLABEST_ADRTYPE.REKLAMATIONSADRESSE);
                Assert.Equal("Ski-Abteilung", bestell.Single().Adresse);
                Assert.Equal("Ski", bestell.Single().Warengruppe.Langtext);
                Assert.Empty(rekla);
            }
        }

        [Fact]
        public void CsvImport_NameUndOrt_WerdenGespeichert()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                Assert.True(Mmlib.SchreibeMerkmal(MERKMALTYPE.LF, 4, new MERKMAL { mmkurz = "SPO", mmtext = "Sport", used = 1 }));
                Assert.True(LieferantenDBA.SchreibeRecord(4, new LIEFERANT()));

                // as the import's columns do it: the ID loads the supplier, name and town set its feature and record,
                // the end of the file writes both back
                var id = new LieferantenAdressEditorAllgemeinExportImportModel.CurrentLieferantenSetterGetter("kuerzel");
                id.SetFromMerkmal(new Merkmal(Mmlib.LeseMerkmal(MERKMALTYPE.LF, 4), 4));
                LieferantenAdressEditorAllgemeinExportImportModel.CurrentLieferantenSetterGetter.CurrentMerkmal.Langtext = "Sport GmbH";
                new LieferantenAdressEditorAllgemeinExportImportModel.PropertyValueSetterGetter("ort", nameof(Lieferant.Ort)).SetValue("Kobe");
                id.SetFromMerkmal(null);

                Assert.Equal("Sport GmbH", Mmlib.LeseMerkmal(MERKMALTYPE.LF, 4).mmtext);
                Assert.Equal("Kobe", new Lieferant(DBManagerBase.Current.LieferantenDB.ReadRecord(4), 4).Ort);
            }
        }

        [Fact]
        public void Paketdienst_BearbeitetUndGeloescht_BelegtSeineNummerUndGibtSieFrei()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                int nr = Paketdba.LeerenPaketdienstErmitteln();
                Assert.True(Paketdba.SchreibeRecord(nr, new Paketdienst(new PAKETDIENST { sVersender = "DHL" }, nr) { IstBenutzt = true }.GetGenericBaseObject()));

                // "edit": the dialog gets the stored record and its result is written over the same number
                var pd = new Paketdienst(Paketdba.AlleLesen().Single().Item1, nr);
                pd.Name = "DHL Express";
                pd.Telefon = "0228 1234";
                Assert.True(Paketdba.SchreibeRecord(pd.Nummer, pd.GetGenericBaseObject()));

                var alle = Paketdba.AlleLesen();
                Assert.Equal(nr + ":DHL Express:0228 1234", string.Join(",", alle.Select(t => t.Item2 + ":" + t.Item1.sVersender + ":" + t.Item1.sTelefon)));
                Assert.NotEqual(nr, Paketdba.LeerenPaketdienstErmitteln());

                // "delete" frees its number again
                Assert.True(Paketdba.Loeschen(nr));
                Assert.Empty(Paketdba.AlleLesen());
                Assert.Equal(nr, Paketdba.LeerenPaketdienstErmitteln());
            }
        }
    }
}
