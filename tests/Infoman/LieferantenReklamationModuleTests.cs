/*
 * Tests the claim file and the selection-text file, each opened on its own with Init on a path in
 * the installation folder, without starting the rest of the layer from the INI. The first test
 * creates a claim by hand and saves it twice under the same glob. It then creates a second claim
 * from a repair and checks that AlleLesen returns exactly the two claims, oldest first, with every
 * edited field intact. The second test stores texts of two kinds and reads them back by list.
 */
using System;
using System.Linq;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Infoman.KassenDB;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    /// <summary>
    /// The data paths of the supplier claim editor (LieferantenreklamationBearbeiten): new, save and
    /// list claims, and the texts of the selection lists.
    /// </summary>
    [Collection("Infoman")]
    public class LieferantenReklamationModuleTests
    {
        [Fact]
        public void Claims_NewByHandAndFromARepair_AreSavedAndListedBackNewestLast()
        {
            using (var inst = new InfomanInstallation())
            {
                // The file name has no extension, matching the INI entry LieferR=LIEFREKLA.
                LiefReklaDBA.Init(inst.Datei("LIEFREKLA"));

                // as the editor's Neu command creates a claim by hand in branch 3
                int guid = LiefReklaDBA.NeueLieferantenReklamation(3, 0, out string glob, true);
                var rekla = new LiefRekla(new LIEFREKLA { lStatus = LIEFREKLA_STATUS.ANGELEGT }, guid)
                {
                    Annahmefiliale = 3,
                    AngenommenVonMitarbeiter = 7,
                    Annahmezeitpunkt = new DateTime(2024, 5, 6),
                };
                // The glob returned by NeueLieferantenReklamation identifies the record; later
                // writes under it replace it instead of adding one.
                Assert.True(LiefReklaDBA.SchreibeLieferantenReklamation(glob, rekla.GetGenericBaseObject()));

                // edited and saved (Speichern) under the same glob
                rekla.Einkaufspreis = 12.34m;
                rekla.Reklamationsgruende = "Naht offen";
                // Only index 1 is set; the check below with Take(2) shows index 0 stays 0.
                rekla.ReklamierteIdentnummern[1] = 4711;
                rekla.RechnungAnLieferantenGedruckt = true;
                // This second write reuses the same wrapper and glob, so the date set at creation
                // is kept and the list still holds only two claims.
                Assert.True(LiefReklaDBA.SchreibeLieferantenReklamation(glob, rekla.GetGenericBaseObject()));

                // a repair handed over afterwards in branch 1 (ReparaturenAnzeigenAuswahlViewModel)
                int guid2 = LiefReklaDBA.NeueLieferantenReklamation(1, 2, out string glob2, true);
                // This claim is written as a raw record, not through the wrapper.
                var uebergeben = new LIEFREKLA { lStatus = LIEFREKLA_STATUS.LS_ERFASST, angenommen_in_filiale = 1 };
                // Copies the repair's numbers into the claim; the customer number 42 is read back
                // at the end.
                uebergeben.ReparaturEintragen(new REPARATUR { lReparaturnummer = 55, lKundennummer = 42 });
                Assert.True(LiefReklaDBA.SchreibeLieferantenReklamation(glob2, uebergeben));
                // Adds repair number 55 to the claim with guid2, read back below as
                // Kassenreparaturnummer.
                Assert.True(LiefReklaDBA.SetKassenreparaturnummer(55, 1, 55, guid2));

                // as the editor's Laden lists them: the hand-over, the newest, comes last and is selected
                var alle = LiefReklaDBA.AlleLesen();
                // Both claims come back in the order they were created, glob first and glob2
                // second.
                Assert.Equal(new[] { glob, glob2 }, alle.Select(a => a.Item1));
                // The wrapper is built with the record's own lGuid, so Nummer must equal the guid
                // returned at creation.
                var gelesen = new LiefRekla(alle[0].Item2, alle[0].Item2.lGuid);
                Assert.Equal(guid, gelesen.Nummer);
                Assert.Equal(12.34m, gelesen.Einkaufspreis);
                Assert.Equal("Naht offen", gelesen.Reklamationsgruende);
                Assert.Equal(new[] { 0, 4711 }, gelesen.ReklamierteIdentnummern.Take(2));
                Assert.True(gelesen.RechnungAnLieferantenGedruckt);
                // Flags that were never set stay false after both saves.
                Assert.False(gelesen.ReklaGebuehrGedruckt || gelesen.GutschriftGedruckt);
                Assert.Equal(new DateTime(2024, 5, 6), gelesen.Annahmezeitpunkt);
                var letzte = new LiefRekla(alle[1].Item2, alle[1].Item2.lGuid);
                Assert.Equal(guid2, letzte.Nummer);
                Assert.Equal(55, letzte.Kassenreparaturnummer);
                Assert.Equal(42, letzte.Kundennummer);
            }
        }

        [Fact]
        public void AuswahlTexte_KeptFromAClaim_AreOfferedOnlyInTheirOwnList()
        {
            using (var inst = new InfomanInstallation())
            {
                AuswahlDba.Init(inst.Datei("AUSWAHL.DBA"));
                Assert.True(AuswahlDba.DatabaseIsInitialized());

                // as LieferantenReklamationKunde.TextMerkenCommand keeps texts of a claim
                Assert.True(AuswahlDba.SchreibeNeu(new AUSWAHLDATEI { iSatzArt = AUSWAHLLISTE.LIEFERANTENREKLAMATION_REKLAGRUENDE, sDatensatz = "Naht offen" }) > 0);
                // The footer text is written between the two reasons, so the read below must skip
                // it while keeping the reasons' order.
                Assert.True(AuswahlDba.SchreibeNeu(new AUSWAHLDATEI { iSatzArt = AUSWAHLLISTE.LIEFERANTENREKLAMATION_FUSSZEILE, sDatensatz = "Mit freundlichen Gruessen" }) > 0);
                Assert.True(AuswahlDba.SchreibeNeu(new AUSWAHLDATEI { iSatzArt = AUSWAHLLISTE.LIEFERANTENREKLAMATION_REKLAGRUENDE, sDatensatz = "Farbe verblasst" }) > 0);

                // as AuswahlDateiAuswahl offers them for TextAuswahlCommand
                Assert.Equal(new[] { "Naht offen", "Farbe verblasst" }, AuswahlDba.LeseListe(AUSWAHLLISTE.LIRES_REKLAGRUENDE));
                Assert.Equal(new[] { "Mit freundlichen Gruessen" }, AuswahlDba.LeseListe(AUSWAHLLISTE.LIRES_FUSSZEILE));
                // No header text was written, so this list is empty.
                Assert.Empty(AuswahlDba.LeseListe(AUSWAHLLISTE.LIRES_KOPPFZEILE));
            }
        }
    }
}
