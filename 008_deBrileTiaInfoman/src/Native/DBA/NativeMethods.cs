/*
 * DBADll entry points behind the static wrappers Kunddba, LieferantenDBA, EinzelteileDBA,
 * EANTeileDBA, EANData, Paketdba, ReklaBestDBA, FilialDBA, FilialwerteDBA and KalkDBA.
 * Open/Close count; Lese and Schreibe calls open and close the file by themselves.
 */
using System;
using System.Text;
using de.BrileTia.Infoman.DBA;
using Dll = System.Runtime.InteropServices.DllImportAttribute;

namespace de.BrileTia.Infoman.Native.DBA.Kunddba
{
    /// <summary>
    /// The customer file and the two search files KundenSuchDBA and KundenBLZSuchDBA share one
    /// shape: Open and Close without a handle, plus Read, ReadBlock and Write by id. Only the
    /// customer file also has WriteBlock. Init takes a pinned byte pointer, while
    /// CheckConversionRequired takes a string, which the default DllImport marshalling passes as a
    /// null-terminated ANSI copy.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        /// <summary>
        /// A StringBuilder crosses as a buffer of its Capacity, with its text copied in and back
        /// out. No length is passed, so the caller must size adr before the call. bKeinleertest
        /// goes over as a 4-byte BOOL.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int KundenDBA_Adresse(int id, StringBuilder adr, bool bKeinleertest);
        /// <summary>
        /// Both adr and tel need enough capacity set beforehand, since neither buffer size reaches
        /// the native side.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int KundenDBA_AdresseMitTelefon(int id, StringBuilder adr, StringBuilder tel);
        [Dll(DBADll.DLLName)] internal static extern void KundenDBA_CheckConversionRequired(string file);
        [Dll(DBADll.DLLName)] internal static extern void KundenDBA_ClearKunde(ref KUNDE k);
        [Dll(DBADll.DLLName)] internal static extern void KundenDBA_Close();
        [Dll(DBADll.DLLName)] internal static extern void KundenDBA_CreateHeader(int anzahl, int version);
        [Dll(DBADll.DLLName)] internal static extern int KundenDBA_GetMAX();
        /// <summary>
        /// count and name are both outputs here. The int is written through the ref, and the text
        /// through the builder, whose capacity the caller sets.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern void KundenDBA_GetSizeAndName(ref int count, StringBuilder name);
        [Dll(DBADll.DLLName)] internal static extern int KundenDBA_GetVersion();
        /// <summary>
        /// Init returns an int, whereas Open further down returns a bool, so the two results are
        /// not the same kind of status.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int KundenDBA_Init(byte* file);
        /// <summary>
        /// Both the record and bOFF go to the native side. Because the KUNDE is passed by ref, the
        /// native side could write to the caller's copy even in a test.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_KundeIstLeer(ref KUNDE k, bool bOFF);
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_KundenerklaerungAusgeben(int id);
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_KundenerklaerungSchonAusgegeben(int id);
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_KundenerklaerungSetzenLoeschen(int id, bool setzen);
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_LeseKunde(int id, ref KUNDE k);
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_LoescheKunde(int id);
        /// <summary>
        /// The delegate is marshalled as a function pointer that stays valid only while the
        /// delegate object is reachable. It is kept alive for the length of this call, so any
        /// callback made after the call returns needs the caller to hold a reference.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern void KundenDBA_MitAllenKunden(de.BrileTia.Infoman.DBA.Kunddba.KUNDENMETHODE cb);
        /// <summary>
        /// This takes the same kind of callback, but through KUNDENCHANGEMETHODE, a separate
        /// delegate type from the one used by MitAllenKunden.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern void KundenDBA_MitAllenKundenRW(de.BrileTia.Infoman.DBA.Kunddba.KUNDENCHANGEMETHODE cb);
        [Dll(DBADll.DLLName)] internal static extern int KundenDBA_NeuerKunde();
        [Dll(DBADll.DLLName)] internal static extern int KundenDBA_NextFreeKunde();
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_Open();
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_Read(int id, ref KUNDE k);
        /// <summary>
        /// The IntPtr buffer is passed through untouched, with no marshalling and no copy. The
        /// caller owns that memory and has to make it large enough for what offset and count ask
        /// for.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_ReadBlock(int offset, IntPtr buf, int count);
        [Dll(DBADll.DLLName)] internal static extern void KundenDBA_Reo();
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_SchreibeImportKunde(int id, ref KUNDE k);
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_SchreibeKunde(int id, ref KUNDE k, bool mitsuchdba);
        /// <summary>
        /// Both SHOWLONGMETHODE delegates must stay reachable as long as the native side may call
        /// them.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern void KundenDBA_TeilReo(Cdefs.SHOWLONGMETHODE pass1, Cdefs.SHOWLONGMETHODE pass2);
        [Dll(DBADll.DLLName)] internal static extern bool KundenDBA_Write(int id, ref KUNDE k);
        /// <summary>
        /// WriteBlock returns nothing, so unlike ReadBlock it reports no success or failure.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern void KundenDBA_WriteBlock(int offset, IntPtr buf, int count);
        /// <summary>
        /// These search files, like the customer file, are opened and closed without a handle, so
        /// their open state lives in the native library rather than in a value the caller keeps.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern void KundenSuchDBA_Close();
        [Dll(DBADll.DLLName)] internal static extern bool KundenSuchDBA_Open();
        [Dll(DBADll.DLLName)] internal static extern bool KundenSuchDBA_Read(int id, ref SUCHKUNDE k);
        [Dll(DBADll.DLLName)] internal static extern bool KundenSuchDBA_ReadBlock(int offset, IntPtr buf, int count);
        [Dll(DBADll.DLLName)] internal static extern bool KundenSuchDBA_Write(int id, ref SUCHKUNDE k);
        [Dll(DBADll.DLLName)] internal static extern void KundenBLZSuchDBA_Close();
        [Dll(DBADll.DLLName)] internal static extern bool KundenBLZSuchDBA_Open();
        [Dll(DBADll.DLLName)] internal static extern bool KundenBLZSuchDBA_Read(int id, ref SUCHKUNDBLZ k);
        [Dll(DBADll.DLLName)] internal static extern bool KundenBLZSuchDBA_ReadBlock(int offset, IntPtr buf, int count);
        [Dll(DBADll.DLLName)] internal static extern bool KundenBLZSuchDBA_Write(int id, ref SUCHKUNDBLZ k);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.LieferantenDBA
{
    /// <summary>
    /// Every LieferantenDBA call except the three List_ calls has a LieferantenAbgleichDBA twin
    /// with the same parameters.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        /// <summary>
        /// The LIEFERANT_ADRESSEN argument goes by value. The text comes back through a
        /// StringBuilder whose capacity the caller sets.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int LieferantenDBA_Adresse(int id, LIEFERANT_ADRESSEN t, StringBuilder sb);
        [Dll(DBADll.DLLName)] internal static extern void LieferantenDBA_ClearRecord(ref LIEFERANT l);
        [Dll(DBADll.DLLName)] internal static extern void LieferantenDBA_CloseDBA();
        /// <summary>
        /// This Init returns a bool, while the other Init calls in these files return an int or
        /// nothing.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenDBA_Init(byte* file);
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenDBA_LeseRecord(int id, ref LIEFERANT l);
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenDBA_LoescheRecord(int id);
        /// <summary>
        /// The handle OpenDBA returns is the h taken by ReadRecord and WriteRecord. LeseRecord,
        /// SchreibeRecord and LoescheRecord take no handle.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern IntPtr LieferantenDBA_OpenDBA();
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenDBA_ReadRecord(IntPtr h, int id, ref LIEFERANT l);
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenDBA_SchreibeRecord(int id, ref LIEFERANT l);
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenDBA_WriteRecord(IntPtr h, int id, ref LIEFERANT l);
        /// <summary>
        /// The List_ calls take no handle or list pointer, so the list they build, search and free
        /// is kept inside the native library.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenDBA_List_Create();
        /// <summary>
        /// rec is a ref int, so the native side can both read it and overwrite it. vref is a
        /// caller-sized buffer.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenDBA_List_Find(ref int rec, StringBuilder vref);
        [Dll(DBADll.DLLName)] internal static extern void LieferantenDBA_List_Free();
        /// <summary>
        /// The mirror set for the Abgleich file starts here. It has its own Init, open and close,
        /// so it is set up apart from LieferantenDBA.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int LieferantenAbgleichDBA_Adresse(int id, LIEFERANT_ADRESSEN t, StringBuilder sb);
        [Dll(DBADll.DLLName)] internal static extern void LieferantenAbgleichDBA_ClearRecord(ref LIEFERANT l);
        [Dll(DBADll.DLLName)] internal static extern void LieferantenAbgleichDBA_CloseDBA();
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenAbgleichDBA_Init(byte* file);
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenAbgleichDBA_LeseRecord(int id, ref LIEFERANT l);
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenAbgleichDBA_LoescheRecord(int id);
        [Dll(DBADll.DLLName)] internal static extern IntPtr LieferantenAbgleichDBA_OpenDBA();
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenAbgleichDBA_ReadRecord(IntPtr h, int id, ref LIEFERANT l);
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenAbgleichDBA_SchreibeRecord(int id, ref LIEFERANT l);
        [Dll(DBADll.DLLName)] internal static extern bool LieferantenAbgleichDBA_WriteRecord(IntPtr h, int id, ref LIEFERANT l);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.Einzelteil
{
    /// <summary>
    /// DATABASE_Init returns void, so unlike most Inits here it hands back no status to check.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        /// <summary>
        /// Each AddETtoKette call takes an id together with the record. The matching RemoveETfrom
        /// calls further down take only the record.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_AddETtoARTKette(int id, ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_AddETtoBEZKette(int id, ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_AddETtoKUNDKette(int id, ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_AltesTeilLoeschen(int id);
        [Dll(DBADll.DLLName)] internal static extern void DATABASE_ClearEinzelteil(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_CreateDatenbank(Cdefs.SHOWLONGMETHODE cb);
        /// <summary>
        /// The ist_ queries all take the EINZELTEIL by ref. Its address is passed and the struct is
        /// marshalled in and out, so the caller's copy is open to native writes even though these
        /// calls only return a bool.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_benutzt(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_EAN_codiert(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_EANMENGENTEIL(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_kein_EANMENGENTEIL(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_keine_Menge(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_keine_Retoure(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_Menge(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_nicht_benutzt(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_nicht_EAN_codiert(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_nicht_verkauft(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_Retoure(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_Einzelteil_ist_verkauft(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_EinzelteilAuszeigern(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_EinzelteilEinzeigern(int id, ref EINZELTEIL e);
        /// <summary>
        /// The movement calls from here on each take a single ET_BEWEGUNGSSATZ by ref. Retournieren
        /// and Umtauschen also take one extra value.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_EinzelteilInventarisieren(ref ET_BEWEGUNGSSATZ b);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_EinzelteilMengeAendern(ref ET_BEWEGUNGSSATZ b);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_EinzelteilMengeSetzen(ref ET_BEWEGUNGSSATZ b);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_EinzelteilPreisanpassungAnArtikel(int id);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_EinzelteilRetournieren(ref ET_BEWEGUNGSSATZ b, bool echt);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_EinzelteilUmlagern(ref ET_BEWEGUNGSSATZ b);
        /// <summary>
        /// uhrzeit is a plain int, and its encoding is not visible on this side.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_EinzelteilUmtauschen(ref ET_BEWEGUNGSSATZ b, int uhrzeit);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_EinzelteilVerkaufen(ref ET_VERKAUFSSATZ v);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_EinzelteilWertAendern(ref ET_WERTAENDERSATZ w);
        /// <summary>
        /// The callback has to stay reachable for the call, as with the other SHOWLONGMETHODE
        /// parameters. von and bis are passed as plain ints.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_ErweitereDatenbank(Cdefs.SHOWLONGMETHODE cb, int von, int bis);
        [Dll(DBADll.DLLName)] internal static extern int DATABASE_FilePos(int id);
        [Dll(DBADll.DLLName)] internal static extern int DATABASE_FreieIdentnummer();
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_GetEinzelteil(int id, ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern int DATABASE_GetMenge(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern void DATABASE_GetSizeAndName(ref int n, StringBuilder name);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_GueltigesEinzelteil(int id, ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern void DATABASE_Init(int anzahl, byte* name);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_LeseEinzelteil(int id, ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_LockEinzelteil(int id);
        /// <summary>
        /// NeuesTeil returns an int, and NeuesTeilMitID takes the id as well.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int DATABASE_NeuesTeil(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern int DATABASE_NeuesTeilMitID(int id, ref EINZELTEIL e);
        /// <summary>
        /// The IntPtr from OeffneDatenbank is the h that ReadDBAHeader and WriteDBAHeader take.
        /// SchliesseDatenbank takes no handle.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern IntPtr DATABASE_OeffneDatenbank();
        [Dll(DBADll.DLLName)] internal static extern void DATABASE_ReadDBAHeader(IntPtr h, ref DBAHEADER hd);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_ReadEinzelteil(int id, ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_RemoveETfromARTKette(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_RemoveETfromBEZKette(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_RemoveETfromKUNDKette(ref EINZELTEIL e);
        [Dll(DBADll.DLLName)] internal static extern void DATABASE_SchliesseDatenbank();
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_UnlockEinzelteil(int id);
        [Dll(DBADll.DLLName)] internal static extern int DATABASE_Version();
        [Dll(DBADll.DLLName)] internal static extern void DATABASE_WriteDBAHeader(IntPtr h, ref DBAHEADER hd);
        [Dll(DBADll.DLLName)] internal static extern bool DATABASE_WriteEinzelteil(int id, ref EINZELTEIL e);
    }
}

namespace de.BrileTia.Infoman.Native.DBA
{
    /// <summary>
    /// EANTeile and EANData are static classes wrapping NativeMethods, so callers refer to them as
    /// EANTeile.NativeMethods and EANData.NativeMethods.
    /// </summary>
    internal static class EANTeile
    {
        internal static unsafe class NativeMethods
        {
            /// <summary>
            /// musterid is passed by ref, so the native side can return a value through it.
            /// </summary>
            [Dll(DBADll.DLLName)] internal static extern bool EANTEILE_AltesTeilLoeschen(int id, ref int musterid);
            [Dll(DBADll.DLLName)] internal static extern void EANTEILE_ClearEANTeil(ref EANTEIL t);
            [Dll(DBADll.DLLName)] internal static extern void EANTEILE_CloseDBA();
            /// <summary>
            /// Auszeigern and Einzeigern both take the id, the record and musterid by ref, which
            /// lets all three come back changed.
            /// </summary>
            [Dll(DBADll.DLLName)] internal static extern bool EANTEILE_EANTeilAuszeigern(int id, ref EANTEIL t, ref int musterid);
            [Dll(DBADll.DLLName)] internal static extern bool EANTEILE_EANTeilEinzeigern(int id, ref EANTEIL t, ref int musterid);
            [Dll(DBADll.DLLName)] internal static extern int EANTEILE_FilePos(int id);
            [Dll(DBADll.DLLName)] internal static extern void EANTEILE_GetSizeAndName(ref int n, StringBuilder name);
            [Dll(DBADll.DLLName)] internal static extern bool EANTEILE_GueltigesEANTeil(int id, ref EANTEIL t);
            /// <summary>
            /// Like DATABASE_Init, this Init returns void, and the name bytes must stay pinned
            /// during the call.
            /// </summary>
            [Dll(DBADll.DLLName)] internal static extern void EANTEILE_Init(int anzahl, byte* name);
            [Dll(DBADll.DLLName)] internal static extern bool EANTEILE_LeseEANTeil(int id, ref EANTEIL t);
            [Dll(DBADll.DLLName)] internal static extern bool EANTEILE_LockEANTeil(int id);
            [Dll(DBADll.DLLName)] internal static extern IntPtr EANTEILE_OpenDBA();
            [Dll(DBADll.DLLName)] internal static extern bool EANTEILE_ReadEANTeil(int id, ref EANTEIL t);
            /// <summary>
            /// ende and such are two plain ints, and the only result is a BOOL.
            /// </summary>
            [Dll(DBADll.DLLName)] internal static extern bool EANTEILE_TeilIstInKette(int ende, int such);
            [Dll(DBADll.DLLName)] internal static extern bool EANTEILE_UnlockEANTeil(int id);
            [Dll(DBADll.DLLName)] internal static extern int EANTEILE_Version();
            [Dll(DBADll.DLLName)] internal static extern bool EANTEILE_WriteEANTeil(int id, ref EANTEIL t);
        }
    }

    /// <summary>
    /// The string parameters in EANData are passed under default marshalling as null-terminated
    /// ANSI copies, so text the native side changes in them is not seen by the caller.
    /// </summary>
    internal static class EANData
    {
        internal static unsafe class NativeMethods
        {
            [Dll(DBADll.DLLName)] internal static extern void EANDATA_CloseFile(IntPtr h);
            [Dll(DBADll.DLLName)] internal static extern bool EANDATA_DeleteArtikelNummer(string ean, int art);
            [Dll(DBADll.DLLName)] internal static extern bool EANDATA_EAN_Ist_OK(string ean);
            /// <summary>
            /// A StringBuilder is marshalled in and out, so the native side reads the current code
            /// and can write a longer one back. The text is limited to the builder's capacity,
            /// which the caller has to leave large enough.
            /// </summary>
            [Dll(DBADll.DLLName)] internal static extern bool EANDATA_EAN_KomplettierenbeiUPC(StringBuilder s);
            [Dll(DBADll.DLLName)] internal static extern bool EANDATA_EAN_Vervollstaendigen(StringBuilder s);
            [Dll(DBADll.DLLName)] internal static extern void EANDATA_FindClose(IntPtr h);
            /// <summary>
            /// The IntPtr FindFirst returns is the h that FindNext and FindClose take. FindNext
            /// writes each name into a caller-sized StringBuilder.
            /// </summary>
            [Dll(DBADll.DLLName)] internal static extern IntPtr EANDATA_FindFirst(string pattern);
            [Dll(DBADll.DLLName)] internal static extern bool EANDATA_FindNext(IntPtr h, StringBuilder name);
            [Dll(DBADll.DLLName)] internal static extern int EANDATA_GetArtikelNummer(string ean, bool anlegen);
            [Dll(DBADll.DLLName)] internal static extern int EANDATA_GetLastEANData(string ean, bool anlegen, bool viaEan);
            [Dll(DBADll.DLLName)] internal static extern int EANDATA_GetLastMusterID(string ean, bool anlegen);
            [Dll(DBADll.DLLName)] internal static extern int EANDATA_GetLieferantFromFileName(string f);
            [Dll(DBADll.DLLName)] internal static extern int EANDATA_GetVersion();
            [Dll(DBADll.DLLName)] internal static extern void EANDATA_Init(byte* f);
            [Dll(DBADll.DLLName)] internal static extern bool EANDATA_IstCodeOK(string ean, bool upc);
            [Dll(DBADll.DLLName)] internal static extern bool EANDATA_LoescheMusterIdents();
            /// <summary>
            /// OpenFile takes the name as a string and a create flag marshalled as a BOOL. It
            /// returns the handle CloseFile takes.
            /// </summary>
            [Dll(DBADll.DLLName)] internal static extern IntPtr EANDATA_OpenFile(string f, bool create);
            [Dll(DBADll.DLLName)] internal static extern int EANDATA_SeparateArtikel(string ean, bool pruefen);
            [Dll(DBADll.DLLName)] internal static extern int EANDATA_SeparateLieferant(string ean, bool pruefen);
            [Dll(DBADll.DLLName)] internal static extern bool EANDATA_SetArtikelNummer(string ean, int art, bool anlegen);
            [Dll(DBADll.DLLName)] internal static extern bool EANDATA_SetArtikelNummerOhneMusterID(string ean, int art, bool anlegen);
            [Dll(DBADll.DLLName)] internal static extern bool EANDATA_SetLastEANData(string ean, int muster, int art, bool anlegen);
            [Dll(DBADll.DLLName)] internal static extern bool EANDATA_SetLastMusterID(string ean, int muster, bool anlegen);
        }
    }
}

namespace de.BrileTia.Infoman.Native.DBA.Paketdba
{
    /// <summary>
    /// Paketdba has the same pairing of handle-based ReadRecord and WriteRecord with handle-less
    /// LeseRecord and SchreibeRecord.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        [Dll(DBADll.DLLName)] internal static extern void Paketdba_ClearRecord(ref PAKETDIENST p);
        [Dll(DBADll.DLLName)] internal static extern void Paketdba_CloseDBA();
        [Dll(DBADll.DLLName)] internal static extern int Paketdba_GetVersion();
        [Dll(DBADll.DLLName)] internal static extern int Paketdba_Init(byte* f);
        [Dll(DBADll.DLLName)] internal static extern int Paketdba_LeerenPaketdienstErmitteln();
        [Dll(DBADll.DLLName)] internal static extern bool Paketdba_LeseRecord(int id, ref PAKETDIENST p);
        /// <summary>
        /// start is an int, and the found record is written through the ref PAKETDIENST. The int
        /// result is the only other output.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int Paketdba_NaechstenBelegtenPaketdiensteErmitteln(int start, ref PAKETDIENST p);
        [Dll(DBADll.DLLName)] internal static extern IntPtr Paketdba_OpenDBA();
        /// <summary>
        /// The three strings go over as ANSI copies, and nr is passed as a plain int.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool Paketdba_PaketdienstBearbeiten(int nr, string versender, string standard, string tel);
        [Dll(DBADll.DLLName)] internal static extern bool Paketdba_PaketdienstLoeschen(int nr);
        [Dll(DBADll.DLLName)] internal static extern bool Paketdba_ReadRecord(IntPtr h, int id, ref PAKETDIENST p);
        [Dll(DBADll.DLLName)] internal static extern bool Paketdba_SchreibeRecord(int id, ref PAKETDIENST p);
        [Dll(DBADll.DLLName)] internal static extern bool Paketdba_WriteRecord(IntPtr h, int id, ref PAKETDIENST p);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.ReklaBestDBA
{
    /// <summary>
    /// Apart from Clear and Init, every ReklaBestDBA call takes the REKLABEST_ADRTYPE as its last
    /// argument, so the same id or lief can address a different record set depending on it.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        [Dll(DBADll.DLLName)] internal static extern void ReklaBestDBA_Clear(ref REKLABEST r);
        [Dll(DBADll.DLLName)] internal static extern int ReklaBestDBA_GetMAX(REKLABEST_ADRTYPE t);
        [Dll(DBADll.DLLName)] internal static extern void ReklaBestDBA_GetSizeAndName(ref int n, StringBuilder name, REKLABEST_ADRTYPE t);
        [Dll(DBADll.DLLName)] internal static extern int ReklaBestDBA_GetVersion(REKLABEST_ADRTYPE t);
        [Dll(DBADll.DLLName)] internal static extern int ReklaBestDBA_Init(byte* f);
        [Dll(DBADll.DLLName)] internal static extern bool ReklaBestDBA_Lese(int id, ref REKLABEST r, REKLABEST_ADRTYPE t);
        [Dll(DBADll.DLLName)] internal static extern bool ReklaBestDBA_LieferantenLoeschen(int lief, REKLABEST_ADRTYPE t);
        [Dll(DBADll.DLLName)] internal static extern bool ReklaBestDBA_Loesche(int id, REKLABEST_ADRTYPE t);
        /// <summary>
        /// The callback must stay reachable for as long as the native side may call it.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern void ReklaBestDBA_MitAllen(de.BrileTia.Infoman.DBA.ReklaBestDBA.REKLABESTMETHODE cb, REKLABEST_ADRTYPE t);
        [Dll(DBADll.DLLName)] internal static extern int ReklaBestDBA_New(REKLABEST_ADRTYPE t);
        [Dll(DBADll.DLLName)] internal static extern int ReklaBestDBA_NextFree(REKLABEST_ADRTYPE t);
        [Dll(DBADll.DLLName)] internal static extern bool ReklaBestDBA_ReklBestDatenLesen(int lief, int wg, ref REKLABEST r, REKLABEST_ADRTYPE t);
        [Dll(DBADll.DLLName)] internal static extern bool ReklaBestDBA_ReklBestDatenLoeschen(int lief, int wg, REKLABEST_ADRTYPE t);
        /// <summary>
        /// Update returns void, so unlike ReklBestDatenLesen and ReklBestDatenLoeschen it reports
        /// no result.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern void ReklaBestDBA_ReklBestDatenUpdate(int lief, int wg, ref REKLABEST r, REKLABEST_ADRTYPE t);
        [Dll(DBADll.DLLName)] internal static extern bool ReklaBestDBA_Schreibe(int id, ref REKLABEST r, REKLABEST_ADRTYPE t);
        /// <summary>
        /// The id found is written back through ref int id, and the BOOL result says whether the
        /// search succeeded.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool ReklaBestDBA_Suchen(int lief, int wg, ref int id, REKLABEST_ADRTYPE t);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.FilialDBA
{
    /// <summary>
    /// FilialDBA follows the same pattern: OpenDBA gives the handle for ReadRecord and WriteRecord,
    /// and the Lese and Schreibe calls take none.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        [Dll(DBADll.DLLName)] internal static extern int Filialen_Adresse(int id, StringBuilder sb);
        [Dll(DBADll.DLLName)] internal static extern void Filialen_ClearRecord(ref FILIALE f);
        [Dll(DBADll.DLLName)] internal static extern void Filialen_CloseDBA();
        [Dll(DBADll.DLLName)] internal static extern int Filialen_Hole_DB_Version(int id);
        /// <summary>
        /// path is a pinned byte pointer with no length passed, as in the other Init calls.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int Filialen_Init(byte* path);
        [Dll(DBADll.DLLName)] internal static extern bool Filialen_LeseRecord(int id, ref FILIALE f);
        [Dll(DBADll.DLLName)] internal static extern IntPtr Filialen_OpenDBA();
        [Dll(DBADll.DLLName)] internal static extern bool Filialen_ReadRecord(IntPtr h, int id, ref FILIALE f);
        [Dll(DBADll.DLLName)] internal static extern bool Filialen_SchreibeRecord(int id, ref FILIALE f);
        [Dll(DBADll.DLLName)] internal static extern bool Filialen_WriteRecord(IntPtr h, int id, ref FILIALE f);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.Filialwerte
{
    /// <summary>
    /// The Filialwerte record calls address records by a pos parameter where the other files use an
    /// id.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        [Dll(DBADll.DLLName)] internal static extern void FilialwerteDBA_ClearRecord(ref FILIALWERTE w);
        [Dll(DBADll.DLLName)] internal static extern void FilialwerteDBA_CloseDBA();
        [Dll(DBADll.DLLName)] internal static extern bool FilialwerteDBA_FremdwaehrungsumrechnungAktiv(int f, int q);
        [Dll(DBADll.DLLName)] internal static extern int FilialwerteDBA_GetFilialPreis(int f, int p);
        /// <summary>
        /// The Ex and ExPlus variants add BOOL flags to the same f and p arguments. Each result
        /// comes back as a plain int.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern int FilialwerteDBA_GetFilialPreisEx(int f, int p, bool tab);
        [Dll(DBADll.DLLName)] internal static extern int FilialwerteDBA_GetFilialPreisExPlus(int f, int p, bool tab, bool keineUmr);
        /// <summary>
        /// The currency text is written into a caller-sized StringBuilder, and the BOOL result
        /// reports whether that succeeded.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool FilialwerteDBA_GetFilialWaehrung(int f, StringBuilder sb);
        [Dll(DBADll.DLLName)] internal static extern int FilialwerteDBA_GetStandardPreis(int f, int p);
        [Dll(DBADll.DLLName)] internal static extern int FilialwerteDBA_GetStandardPreisEx(int f, int p, bool tab);
        [Dll(DBADll.DLLName)] internal static extern int FilialwerteDBA_Init(byte* name);
        [Dll(DBADll.DLLName)] internal static extern bool FilialwerteDBA_LeseRecord(int pos, ref FILIALWERTE w);
        [Dll(DBADll.DLLName)] internal static extern IntPtr FilialwerteDBA_OpenDBA();
        [Dll(DBADll.DLLName)] internal static extern bool FilialwerteDBA_ReadRecord(IntPtr h, int pos, ref FILIALWERTE w);
        [Dll(DBADll.DLLName)] internal static extern bool FilialwerteDBA_SchreibeRecord(int pos, ref FILIALWERTE w);
        [Dll(DBADll.DLLName)] internal static extern bool FilialwerteDBA_WriteRecord(IntPtr h, int pos, ref FILIALWERTE w);
    }
}

namespace de.BrileTia.Infoman.Native.DBA.KalkDBA
{
    /// <summary>
    /// CreateDBA takes the file as a marshalled string, while Init takes a pinned byte pointer.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        [Dll(DBADll.DLLName)] internal static extern int KALKDBA_CreateDBA(string f);
        /// <summary>
        /// GetName writes into a StringBuilder with no length passed and returns nothing, so the
        /// caller's capacity alone bounds the text.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern void KALKDBA_GetName(StringBuilder sb);
        [Dll(DBADll.DLLName)] internal static extern int KALKDBA_Init(byte* path);
        /// <summary>
        /// The MERKMALTYPE is passed by value, and the KALKULATION by ref so that a read can fill
        /// it.
        /// </summary>
        [Dll(DBADll.DLLName)] internal static extern bool KALKDBA_ReadFile(MERKMALTYPE m, ref KALKULATION k);
        [Dll(DBADll.DLLName)] internal static extern bool KALKDBA_WriteFile(MERKMALTYPE m, ref KALKULATION k);
    }
}
