/*
 * Turns one repair order into the text for each field of a printed receipt. IPGetObject takes a
 * field index, maps it to ReparaturDruckFields and returns one of these: data from the order, a
 * localized label from App.FindString, a value from the ini file or the till configuration, or
 * purchase data read from the single-item database. Page flow is kept in MorePages, so
 * IPNeedsNextPage reports one page and then stops, while IPNextDetail always says to go on. The
 * order comes from the virtual Reparatur property. The print time is fixed once in Zeit when the
 * object is built.
 */
using de.BrileTia.Core;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.IMTextDefs;
using de.BrileTia.Infoman.KassenDB;
using de.BrileTia.Infoman.KassenDB.WPF;
using ReportEngine;
using System;
using System.IO;

namespace de.BrileTia.NetInfoman.Reparaturen
{
    /// <summary>
    /// Base for receipt printing of one repair order; through its virtual members a subclass can
    /// replace the order source, StartPrint, and the page and detail flow.
    /// </summary>
    internal class ReparaturDruck
    {
        /// <summary>
        /// True until IPNeedsNextPage has been called once; both constructors set it, so every new
        /// instance starts with one page to print.
        /// </summary>
        protected bool MorePages;
        /// <summary>
        /// Moment the object was built; KASTAG and KASZEIT both format this one value, so date and
        /// time on a receipt always agree even when fields are fetched at different moments.
        /// </summary>
        protected DateTime Zeit;

        /// <summary>
        /// Source of all order data in IPGetObject; the base returns the order given to the
        /// constructor, or null after the parameterless one, and a subclass may override it.
        /// </summary>
        protected virtual Reparatur Reparatur => _Reparatur;

        /// <summary>
        /// Set only by the constructor that takes an order; stays null after the parameterless one.
        /// </summary>
        private Reparatur _Reparatur;

        /// <summary>
        /// Sets up page state and print time; the constructor with an order chains here, so both
        /// always start with MorePages true and a fresh Zeit.
        /// </summary>
        public ReparaturDruck()
        {
            MorePages = true;
            Zeit = DateTime.Now;
        }

        public ReparaturDruck(Reparatur rep) : this() => _Reparatur = rep;

        public virtual void StartPrint() =>
            Report.Print(Path.Combine(Path.GetDirectoryName(App.StartParameter.KundenKartenFile) ?? "", "REPARATUR.txt"), IPGetObject, IPNeedsNextPage, IPNextDetail);

        /// <summary>
        /// Returns the text for one receipt field. The index is cast to ReparaturDruckFields; an
        /// index with no case, or an order type or status with no matching inner case, leaves the
        /// result empty. decimals and tsdpoint are only passed on to Textdefs.ZahlToString for the
        /// two amount fields.
        /// </summary>
        protected virtual string IPGetObject(int index, int decimals, int tsdpoint, int seite)
        {
            string result = string.Empty;
            // A null order is replaced by a new default one so that every case can read properties
            // without a null check; the fields then show whatever a fresh Reparatur holds.
            Reparatur reparatur = Reparatur ?? new Reparatur();
            switch ((ReparaturDruckFields) index)
            {
                case ReparaturDruckFields.ANNAHMEDATUM:
                {
                    // Fixed pattern of two-digit day, two-digit month and four-digit year
                    // separated by dots, independent of the current culture's date separator.
                    result = reparatur.Annahmedatum.ToString("dd.MM.yyyy");
                    break;
                }
                case ReparaturDruckFields.FERTIGDATUM:
                {
                    // Finish date, formatted like the intake date.
                    result = reparatur.Fertigstellungsdatum.ToString("dd.MM.yyyy");
                    break;
                }
                case ReparaturDruckFields.WAEHRUNG:
                {
                    // Currency text is read from the Allgemein/Hauptwaehrung ini entry on every
                    // call, not cached.
                    result = App.StartParameter.IniFile.ReadValue("Allgemein", "Hauptwaehrung");
                    break;
                }
                case ReparaturDruckFields.BETRAG:
                {
                    decimal value = reparatur.Preis;
                    // The decimal price is scaled to whole hundredths and cast to int, which
                    // truncates: 12.345 becomes 1234. A price that exceeds the int range after
                    // scaling makes the cast throw OverflowException.
                    result = Textdefs.ZahlToString((int) (value * 100), decimals, tsdpoint);
                    break;
                }
                case ReparaturDruckFields.REPTYPT:
                {
                    // Normal repairs get separate paid and unpaid texts; both storno types share
                    // the complaint text and both estimate types share the estimate text.
                    switch (reparatur.ReparaturTyp)
                    {
                        case REPARATURTYP.REPTYP_NORMAL_UNBEZAHLT:
                        {
                            result = App.FindString("reparaturNichtBezahlt");
                            break;
                        }
                        case REPARATURTYP.REPTYP_NORMAL_BEZAHLT:
                        {
                            result = App.FindString("reparaturBezahlt");
                            break;
                        }
                        case REPARATURTYP.REPTYP_STORNO_UNBEZAHLT:
                        case REPARATURTYP.REPTYP_STORNO_BEZAHLT:
                        {
                            result = App.FindString("reklamation");
                            break;
                        }
                        case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_BEZAHLT:
                        case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_UNBEZAHLT:
                        {
                            result = App.FindString("kostenvoranschlag");
                            break;
                        }
                    }
                    break;
                }
                case ReparaturDruckFields.REPTYPT_KURZ:
                {
                    // Same grouping as REPTYPT, but with the short text variants.
                    switch (reparatur.ReparaturTyp)
                    {
                        case REPARATURTYP.REPTYP_NORMAL_UNBEZAHLT:
                        {
                            result = App.FindString("kurzReparaturNichtBezahlt");
                            break;
                        }
                        case REPARATURTYP.REPTYP_NORMAL_BEZAHLT:
                        {
                            result = App.FindString("kurzReparaturBezahlt");
                            break;
                        }
                        case REPARATURTYP.REPTYP_STORNO_UNBEZAHLT:
                        case REPARATURTYP.REPTYP_STORNO_BEZAHLT:
                        {
                            result = App.FindString("kurzReklamation");
                            break;
                        }
                        case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_BEZAHLT:
                        case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_UNBEZAHLT:
                        {
                            result = App.FindString("kurzKostenvoranschlag");
                            break;
                        }
                    }
                    break;
                }
                case ReparaturDruckFields.REPTYPS:
                {
                    // The GELOESCHT flag is masked off first, so a deleted order shows the text of
                    // its base status, e.g. OFFEN | GELOESCHT reads as OFFEN. Any other remaining
                    // flag combination matches no case and prints empty.
                    switch (reparatur.ReparaturStatus & ~REPARATUR_STATUS.GELOESCHT)
                    {
                        case REPARATUR_STATUS.FERTIG:
                        {
                            result = App.FindString("fertig");
                            break;
                        }
                        case REPARATUR_STATUS.ERFOLGT:
                        {
                            result = App.FindString("bearbeitet");
                            break;
                        }
                        case REPARATUR_STATUS.OFFEN:
                        {
                            result = App.FindString("unbearbeitet");
                            break;
                        }
                    }
                    break;
                }
                case ReparaturDruckFields.REPNR:
                {
                    result = Textdefs.StringToThreeDigitPointString(reparatur.Reparaturnummer.ToString());
                    break;
                }
                case ReparaturDruckFields.REP_NUMMERNBARCODE:
                {
                    // Order number zero-padded to ten digits and framed with asterisks, e.g. 4711
                    // gives *0000004711*; a number longer than ten digits is not cut.
                    result = "*" + reparatur.Reparaturnummer.ToString().PadLeft(10, '0') +
                             "*";
                    break;
                }
                case ReparaturDruckFields.REPVNAM:
                {
                    // Customer name and address fields are passed through as stored, without any
                    // formatting.
                    result = reparatur.Vorname;
                    break;
                }
                case ReparaturDruckFields.REPNNAM:
                {
                    result = reparatur.Name;
                    break;
                }
                case ReparaturDruckFields.REPSTRA:
                {
                    result = reparatur.Strasse;
                    break;
                }
                case ReparaturDruckFields.REPPLZ:
                {
                    result = reparatur.Postleitzahl;
                    break;
                }
                case ReparaturDruckFields.REPORT:
                {
                    result = reparatur.Ort;
                    break;
                }
                case ReparaturDruckFields.REPTEL:
                {
                    // The label and a space are only printed when the phone number has non-blank
                    // text; otherwise the field stays empty.
                    if (!reparatur.Telefon.IsNullOrWhiteSpace())
                    {
                        result = App.FindString("telPunktDoppelpunkt") + ' ' + reparatur.Telefon;
                    }
                    break;
                }
                case ReparaturDruckFields.KASSENR:
                {
                    // Till number from the start configuration, zero-padded to three digits, e.g.
                    // 7 gives 007; longer numbers stay as they are; empty in back office (no till).
                    result = App.StartParameter.InitConfig.KassenDBInfo?.Kassennummer.ToString().PadLeft(3,
                        '0') ?? string.Empty;
                    break;
                }
                case ReparaturDruckFields.KASSIERERNAME:
                {
                    // Seller name stored with the order, not the name of whoever prints the
                    // receipt.
                    result = reparatur.Verkaufer;
                    break;
                }
                case ReparaturDruckFields.KASTAG:
                {
                    // Receipt date and time come from Zeit, not from the order.
                    result = Zeit.ToString("dd.MM.yyyy");
                    break;
                }
                case ReparaturDruckFields.KASZEIT:
                {
                    result = Zeit.ToString("HH:mm");
                    break;
                }
                case ReparaturDruckFields.KUNDENNR:
                {
                    // Customer number as plain digits without padding.
                    result = reparatur.Kundennr.ToString();
                    break;
                }
                case ReparaturDruckFields.AENDERUNGSTEXT:
                {
                    result = reparatur.Aenderungstext;
                    break;
                }
                case ReparaturDruckFields.ZUSTANDSTEXT:
                {
                    result = reparatur.Zustandstext;
                    break;
                }
                case ReparaturDruckFields.ZUSATZTEXT:
                {
                    result = reparatur.Zusatztext;
                    break;
                }
                case ReparaturDruckFields.REP_UEBERSCHRIFT:
                {
                    // Headings group by kind only: the paid and unpaid variants of each type share
                    // one heading.
                    switch (reparatur.ReparaturTyp)
                    {
                        case REPARATURTYP.REPTYP_NORMAL_UNBEZAHLT:
                        case REPARATURTYP.REPTYP_NORMAL_BEZAHLT:
                        {
                            result = App.FindString("reparaturbeleg");
                            break;
                        }
                        case REPARATURTYP.REPTYP_STORNO_UNBEZAHLT:
                        case REPARATURTYP.REPTYP_STORNO_BEZAHLT:
                        {
                            result = App.FindString("reklamation");
                            break;
                        }
                        case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_BEZAHLT:
                        case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_UNBEZAHLT:
                        {
                            result = App.FindString("kostenvoranschlag");
                            break;
                        }
                    }

                    break;
                }
                case ReparaturDruckFields.REP_BELEGTEXT1:
                {
                    // The first two receipt text lines depend only on the type, grouped like the
                    // heading.
                    switch (reparatur.ReparaturTyp)
                    {
                        case REPARATURTYP.REPTYP_NORMAL_UNBEZAHLT:
                        case REPARATURTYP.REPTYP_NORMAL_BEZAHLT:
                        {
                            result = App.FindString("belegText1Reparatur");
                            break;
                        }
                        case REPARATURTYP.REPTYP_STORNO_UNBEZAHLT:
                        case REPARATURTYP.REPTYP_STORNO_BEZAHLT:
                        {
                            result = App.FindString("belegText1Reklamation");
                            break;
                        }
                        case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_UNBEZAHLT:
                        case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_BEZAHLT:
                        {
                            result = App.FindString("belegText1Kostenvoranschlag");
                            break;
                        }
                    }
                    break;
                }
                case ReparaturDruckFields.REP_BELEGTEXT2:
                {
                    switch (reparatur.ReparaturTyp)
                    {
                        case REPARATURTYP.REPTYP_NORMAL_UNBEZAHLT:
                        case REPARATURTYP.REPTYP_NORMAL_BEZAHLT:
                        {
                            result = App.FindString("belegText2Reparatur");
                            break;
                        }
                        case REPARATURTYP.REPTYP_STORNO_UNBEZAHLT:
                        case REPARATURTYP.REPTYP_STORNO_BEZAHLT:
                        {
                            result = App.FindString("belegText2Reklamation");
                            break;
                        }
                        case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_UNBEZAHLT:
                        case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_BEZAHLT:
                        {
                            result = App.FindString("belegText2Kostenvoranschlag");
                            break;
                        }
                    }
                    break;
                }

                case ReparaturDruckFields.REP_BELEGTEXT3:
                {
                    // Unlike REPTYPS, the status is compared for equality here: only OFFEN, with
                    // or without GELOESCHT, picks the not-done texts. Every other status,
                    // including OFFEN combined with any further flag, falls to the done texts in
                    // the else branch.
                    if (reparatur.ReparaturStatus == REPARATUR_STATUS.OFFEN ||
                        reparatur.ReparaturStatus == (REPARATUR_STATUS.OFFEN | REPARATUR_STATUS.GELOESCHT))
                    {
                        switch (reparatur.ReparaturTyp)
                        {
                            case REPARATURTYP.REPTYP_NORMAL_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_NORMAL_BEZAHLT:
                            {
                                result = App.FindString("belegText3ReparaturNichtErfolgt");
                                break;
                            }
                            case REPARATURTYP.REPTYP_STORNO_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_STORNO_BEZAHLT:
                            {
                                result = App.FindString("belegText3ReklamationNichtErfolgt");
                                break;
                            }
                            case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_BEZAHLT:
                            {
                                result = App.FindString("belegText3KostenvoranschlagNichtErfolgt");
                                break;
                            }
                        }
                    }
                    else
                    {
                        switch (reparatur.ReparaturTyp)
                        {
                            case REPARATURTYP.REPTYP_NORMAL_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_NORMAL_BEZAHLT:
                            {
                                result = App.FindString("belegText3ReparaturErfolgt");
                                break;
                            }
                            case REPARATURTYP.REPTYP_STORNO_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_STORNO_BEZAHLT:
                            {
                                result = App.FindString("belegText3ReklamationErfolgt");
                                break;
                            }
                            case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_BEZAHLT:
                            {
                                result = App.FindString("belegText3KostenvoranschlagErfolgt");
                                break;
                            }
                        }
                    }
                    break;
                }
                case ReparaturDruckFields.REP_BELEGTEXT4:
                {
                    // Same open-or-done choice as REP_BELEGTEXT3, here for the fourth text line.
                    if (reparatur.ReparaturStatus == REPARATUR_STATUS.OFFEN ||
                        reparatur.ReparaturStatus == (REPARATUR_STATUS.OFFEN | REPARATUR_STATUS.GELOESCHT))
                    {
                        switch (reparatur.ReparaturTyp)
                        {
                            case REPARATURTYP.REPTYP_NORMAL_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_NORMAL_BEZAHLT:
                            {
                                result = App.FindString("belegText4ReparaturNichtErfolgt");
                                break;
                            }
                            case REPARATURTYP.REPTYP_STORNO_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_STORNO_BEZAHLT:
                            {
                                result = App.FindString("belegText4ReklamationNichtErfolgt");
                                break;
                            }
                            case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_BEZAHLT:
                            {
                                result = App.FindString("belegText4KostenvoranschlagNichtErfolgt");
                                break;
                            }
                        }
                    }
                    else
                    {
                        switch (reparatur.ReparaturTyp)
                        {
                            case REPARATURTYP.REPTYP_NORMAL_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_NORMAL_BEZAHLT:
                            {
                                result = App.FindString("belegText4ReparaturErfolgt");
                                break;
                            }
                            case REPARATURTYP.REPTYP_STORNO_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_STORNO_BEZAHLT:
                            {
                                result = App.FindString("belegText4ReklamationErfolgt");
                                break;
                            }
                            case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_UNBEZAHLT:
                            case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_BEZAHLT:
                            {
                                result = App.FindString("belegText4KostenvoranschlagErfolgt");
                                break;
                            }
                        }
                    }
                    break;
                }
                // From here on, most cases return fixed localized labels that do not depend on the
                // order.
                case ReparaturDruckFields.REP_NUMMER_TEXT:
                {
                    result = App.FindString("belegNrDoppelpunkt");
                    break;
                }

                case ReparaturDruckFields.REP_TYP_TEXT:
                {
                    result = App.FindString("belegTypDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_AUSGESTELLT_TEXT:
                {
                    result = App.FindString("ausgVonDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_AUSDAT_TEXT:
                {
                    result = App.FindString("ausgAmDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_FERTIGDAT_TEXT:
                {
                    result = App.FindString("fertigAmDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_UNTERSCHRIFT_TEXT:
                {
                    result = App.FindString("unterschriftDesVerkaufers");
                    break;
                }
                case ReparaturDruckFields.REP_ADRESSE_TEXT:
                {
                    result = App.FindString("kundenadresseDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_KASSE_TEXT:
                {
                    result = App.FindString("kasseDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_DATUM_TEXT:
                {
                    result = App.FindString("datum");
                    break;
                }
                case ReparaturDruckFields.REP_KTYP_TEXT:
                {
                    result = App.FindString("typ");
                    break;
                }
                case ReparaturDruckFields.REP_WERT_TEXT:
                {
                    result = App.FindString("wert");
                    break;
                }
                case ReparaturDruckFields.REP_UEBERSICHTSLISTE_TEXT:
                {
                    result = App.FindString("uebersichtsliste");
                    break;
                }
                case ReparaturDruckFields.REP_BELEGNR_OHNE_DP:
                {
                    result = App.FindString("belegNr");
                    break;
                }
                // Labels for the sum lines, one for each order type group.
                case ReparaturDruckFields.SUMBETRAGTYP0_TEXT:
                {
                    result = App.FindString("summeUnbezahlterReparaturenDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.SUMBETRAGTYP1_TEXT:
                {
                    result = App.FindString("summeBezahlterReparaturenDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.SUMBETRAGTYP2_TEXT:
                {
                    result = App.FindString("summeReklamationenDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.SUMBETRAGTYP3_TEXT:
                {
                    result = App.FindString("summeKostenvoranschlaegeDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_IDENTNUMMER:
                {
                    // Ident number right-aligned in eight characters with leading spaces, e.g. 123
                    // gives five spaces followed by 123.
                    result = reparatur.Identnr.ToString().PadLeft(8, ' ');
                    break;
                }
                case ReparaturDruckFields.REP_LIEFERANT:
                {
                    // Item description fields are passed through unchanged from the order.
                    result = reparatur.HerstellerLieferant;
                    break;
                }
                case ReparaturDruckFields.REP_WARENGRUPPE:
                {
                    result = reparatur.Warengruppe;
                    break;
                }
                case ReparaturDruckFields.REP_SERIE:
                {
                    result = reparatur.Serie;
                    break;
                }
                case ReparaturDruckFields.REP_ARTIKEL:
                {
                    result = reparatur.Artikelnr;
                    break;
                }
                case ReparaturDruckFields.REP_FARBE:
                {
                    result = reparatur.Farbe;
                    break;
                }
                case ReparaturDruckFields.REP_IDENTNUMMER_TEXT:
                {
                    result = App.FindString("idNummerDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_LIEFERANT_TEXT:
                {
                    result = App.FindString("lieferantDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_WARENGRUPPE_TEXT:
                {
                    result = App.FindString("warengruppeDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_SERIE_TEXT:
                {
                    result = App.FindString("serieDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_ARTIKEL_TEXT:
                {
                    result = App.FindString("artikelDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_FARBE_TEXT:
                {
                    result = App.FindString("farbeDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_ARBEIT_TEXT:
                {
                    result = App.FindString("durchzufuehrendeArbeitenAenderungenDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_OPTIK_TEXT:
                {
                    result = App.FindString("optischerZustandBeiAnnahmeDoppelpunkt");
                    break;
                }

                case ReparaturDruckFields.KUNDENNR_TEXT:
                {
                    result = App.FindString("knrDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_KAUFDATUM:
                {
                    // Purchase data is looked up only for an order with a positive ident number,
                    // and only once the single-item database is initialized; otherwise the field
                    // stays empty.
                    if (reparatur.Identnr > 0 && EinzelteileDBA.DatabaseIsInitialized())
                    {
                        try
                        {
                            EINZELTEIL einzelteil = EinzelteileDBA.LeseEinzelteil(reparatur.Identnr);
                            // The sale date is used only when the item carries both the
                            // EINGANGSGEBUCHT and the AUSGEBUCHT flag; if either is missing, the
                            // field stays empty.
                            if ((einzelteil.flags & EINZELTEIL_FLAGS.EINGANGSGEBUCHT) ==
                                EINZELTEIL_FLAGS.EINGANGSGEBUCHT &&
                                (einzelteil.flags & EINZELTEIL_FLAGS.AUSGEBUCHT) ==
                                EINZELTEIL_FLAGS.AUSGEBUCHT)
                            {
                                // Sale day of the item, in the same dot-separated pattern as the
                                // order dates.
                                result = einzelteil.verkaufstag.ToString("dd.MM.yyyy");
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure while reading the item yields an empty field instead of
                            // stopping the receipt.
                            return string.Empty;
                            // Nothing we can do, keep on printing
                        }
                    }

                    break;
                }
                case ReparaturDruckFields.REP_KAUFPREIS:
                {
                    // Same guards as for the purchase date: a positive ident number and an
                    // initialized database.
                    if (reparatur.Identnr > 0 && EinzelteileDBA.DatabaseIsInitialized())
                    {
                        try
                        {
                            EINZELTEIL einzelteil = EinzelteileDBA.LeseEinzelteil(reparatur.Identnr);
                            if ((einzelteil.flags & EINZELTEIL_FLAGS.EINGANGSGEBUCHT) ==
                                EINZELTEIL_FLAGS.EINGANGSGEBUCHT &&
                                (einzelteil.flags & EINZELTEIL_FLAGS.AUSGEBUCHT) ==
                                EINZELTEIL_FLAGS.AUSGEBUCHT)
                            {
                                // ivk is handed to ZahlToString as stored, without the scaling by
                                // 100 that BETRAG applies to the order price.
                                result = Textdefs.ZahlToString(einzelteil.ivk, decimals, tsdpoint);
                            }
                        }
                        catch (Exception)
                        {
                            // As with the purchase date, a read failure prints an empty field.
                            return string.Empty;
                            // Nothing we can do, keep on printing
                        }
                    }

                    break;
                }
                case ReparaturDruckFields.REP_KAUFDATUM_TEXT:
                {
                    result = App.FindString("kaufdatumDoppelpunkt");
                    break;
                }
                case ReparaturDruckFields.REP_KAUFPREIS_TEXT:
                {
                    result = App.FindString("kaufpreisDoppelpunkt");
                    break;
                }
            }

            // Every path that reaches this point returns result, which is empty unless a case
            // assigned it.
            return result;
        }

        /// <summary>
        /// Reports a further page exactly once: the first call clears MorePages and returns true,
        /// and every later call returns false, so the base print is one page long.
        /// </summary>
        protected virtual bool IPNeedsNextPage()
        {
            if (MorePages)
            {
                MorePages = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The base always reports that another detail follows.
        /// </summary>
        protected virtual bool IPNextDetail() => true;
    }
}
