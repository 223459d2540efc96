/* Stand-in for the record-file engine inside DBADll.dll (Infoman's native database DLL):
   a small generic engine over fixed-size record files, used by every file in stubs/native/dbadll/.
   A "db" is a path + header size + record size; record i lies at header + i*size, slot 0 unused.
   Open/close are reference-counted, read/write open the file by themselves when it is closed. */
#ifndef DBADLL_ENGINE_H
#define DBADLL_ENGINE_H

#include <stdint.h>
#include <stddef.h>

#ifdef _WIN32
#define DBAEXPORT __declspec(dllexport)
#else
#define DBAEXPORT __attribute__((visibility("default")))
#endif

typedef int32_t BOOL32; /* Win32 BOOL as the P/Invoke callers marshal it */

#pragma pack(push, 1)
/* header of most DBA files (C#: de.BrileTia.Infoman.DBA.DBAHEADER) */
typedef struct {
    int32_t lastwrite; /* seconds since 1970 (32 bit) */
    int32_t anzahl;    /* number of records the file was created for */
    int32_t version;
    int32_t reserve;
} DBAHEADER;
#pragma pack(pop)

typedef struct {
    char path[260];
    int header;  /* bytes before slot 0 */
    int size;    /* bytes per record */
    int fd;      /* -1 = closed */
    int refs;    /* open count */
} DBA_DB;

/* remember path and layout; a repeat with the same path keeps an open file */
void dba_init(DBA_DB *db, const char *path, int header, int size);
int  dba_is_init(const DBA_DB *db);
/* open (ref-counted); creates the file (with a DBAHEADER when header >= sizeof(DBAHEADER)) if missing; returns fd or -1 */
int  dba_open(DBA_DB *db);
void dba_close(DBA_DB *db);           /* one close per open; extra closes are ignored */
/* highest record number that the file holds completely (0 = none) */
int  dba_count(DBA_DB *db);
/* record i (>= 1) into rec; 0 if out of range or on error. Zero-fills rec on failure. */
int  dba_read(DBA_DB *db, int i, void *rec);
/* record i (>= 1) from rec; extends the file as needed; updates the header time */
int  dba_write(DBA_DB *db, int i, const void *rec);
int  dba_clear(DBA_DB *db, int i);    /* zero-fill record i */
int  dba_read_block(DBA_DB *db, int start, void *buf, int count);
int  dba_write_block(DBA_DB *db, int start, const void *buf, int count);
/* read/write the first n bytes of the header */
int  dba_read_header(DBA_DB *db, void *hdr, int n);
int  dba_write_header(DBA_DB *db, const void *hdr, int n);
void dba_touch_header(DBA_DB *db);    /* sets DBAHEADER.lastwrite to now (when the db has one) */
/* makes a file of n records (slots 0..n) with a fresh header; keeps existing records */
int  dba_create(DBA_DB *db, int n, int version);
/* is the flag field (off, len) of rec non-zero */
int  dba_rec_used(const void *rec, int off, int len);
/* first record >= 1 whose flag field (off, len) is all zero; count+1 when none is (the file grows on write) */
int  dba_find_free(DBA_DB *db, int off, int len);
/* next record > after whose flag field is set; 0 when none */
int  dba_find_used(DBA_DB *db, int after, int off, int len);
/* calls cb(i, rec, ctx) for records 1..count; cb returns 0 to stop, 2 to write rec back, 1 to go on */
typedef int (*dba_each_cb)(int i, void *rec, void *ctx);
int  dba_each(DBA_DB *db, dba_each_cb cb, void *ctx);
/* advisory lock of one record's byte range */
int  dba_lock(DBA_DB *db, int i);
int  dba_unlock(DBA_DB *db, int i);
/* the file's name into out (capacity cap) and its record count */
void dba_size_and_name(DBA_DB *db, int32_t *n, char *out, int cap);
int  dba_version(DBA_DB *db);


/* ---- records of the DBs in kunden.c ... kalkdba.c (C# twins in 008 de.BrileTia.Infoman.DBA) ---- */
#pragma pack(push, 1)
typedef int16_t DATUM; /* day 5 bits, month 4 bits, years since 1980 above */

typedef struct {
    int16_t flags;
    char code[16], anrede[16], titel[32], vorname[48], name[48], strasse[48], land[8], postleitzahl[10], ort[48];
    char telefonprivat[32], telefongeschaeft[32], email[64], bankleitzahl[12], kontonummer[36], geburtstag[12];
    char textvariable[6][32];
    DATUM aufnahmetag, letztereinkaufstag, letzterwerbetag;
    int32_t gutscheinwert, altgutschein, gutscheingekauft, gutscheinbezahlt, einkaufohneauszeichnung;
    int16_t kundengruppen, erhaeltwerbung;
    int32_t kettenanfang, next, refN;
} KUNDE;
#define KUNDE_BENUTZT 0x0001
#define KUNDE_HATERKLAERUNG 0x0010

typedef struct { int16_t used; char name[16], vorname[16], postleitzahl[10]; int32_t refN; } SUCHKUNDE;
typedef struct { int16_t used; char bankleitzahl[12], kontonummer[36]; int32_t refN; } SUCHKUNDBLZ;

#define NUMMERLEN 32
typedef struct {
    int16_t flags;
    char firma_name[64], firma_ap[48], firma_strasse[48], firma_land[8], firma_plz[10], firma_ort[48];
    char firma_tel1[32], firma_tel2[32], firma_fax1[32], firma_fax2[32], firma_faxnummer[32], firma_handy[32];
    char firma_email[64], firma_webseite[64];
    char vertreter_name[64], vertreter_adresse[256], vertreter_tel[32], vertreter_fax[32], vertreter_email[64];
    char vertreter_handy[32], vertreter_webseite[64];
    char firma_bestelladresse[256], firma_bestellap[48], firma_bestelltel[32], firma_bestellfax[32];
    char firma_bestellemail[64], firma_bestellwebseite[64];
    char firma_reklamap[64], firma_reklamationsadresse[256], firma_reklamtel[20], firma_reklamfax[20];
    char firma_reklamemail[128], firma_reklamretourenformular[128], firma_festermanummer[12];
    int16_t firma_rmaerforderlich, firma_unfreisenden;
    char kundennummern[10][NUMMERLEN], kundennummernbezeichnungen[10][NUMMERLEN], ilnummern[10][NUMMERLEN], invnummern[10][NUMMERLEN];
    int16_t typ;
    char bankleitzahl[12], bankname[48], kontonummer[36], fibukonto[16], ustid[20], konditionen[128], vreferenz[32];
    int16_t umsatzsteuerfrei;
    int32_t skonto;
    int16_t skontotage, nettotage, valutatage;
    int32_t frachtfreibetrag, verkaufspraemie;
    int16_t nureanware;
    int32_t preeancode;
    DATUM aufnahmetag, letzteaenderung;
} LIEFERANT;

typedef struct {
    uint16_t flags;
    int32_t artikel, bezeichnung, groesse, filiale, saison, verkaeufer;
    int32_t ek, svk, ivk, modabschlag, knr, menge, mengenware;
    DATUM eingangstag, verkaufstag, letzterumtauschtag;
    int32_t avorgaenger, anachfolger, bvorgaenger, bnachfolger, kvorgaenger, knachfolger;
} EINZELTEIL;
#define ET_BENUTZT 0x0001
#define ET_VERKAUFT 0x0002
#define ET_INVENTUR 0x0004
#define ET_RETOURE 0x0008
#define ET_EANCODED 0x0010
#define ET_MENGENWARE 0x0020
#define ET_ZAHLUNGSARTEN 0xFF80

typedef struct { int32_t identnummer, filiale, nachfiliale, menge, knr, verkaeufer, preis; DATUM datum; int32_t uhrzeit; } ET_BEWEGUNGSSATZ;
typedef struct { int32_t identnummer, knr, ivk, menge, verkaeufer, filiale; uint16_t zahlungsart; DATUM verkaufstag; } ET_VERKAUFSSATZ;
typedef struct { int32_t identnummer, flags, praemie, ek, svk; } ET_WERTAENDERSATZ;
#define ET_EK1AENDERN 0x0002
#define ET_SVK1AENDERN 0x0010

typedef struct { int16_t used; int32_t eanlieferant, eanartikel, musterid, vorgaenger, nachfolger; } EANTEIL;

typedef struct { int16_t iflags; char sVersender[64], sStandard[32], sTelefon[32]; } PAKETDIENST;

typedef struct {
    int16_t flags;
    int32_t lLieferantID, lWarengruppenID, next, refN;
    int16_t iRMAerforderlich, iUnfreiSenden;
    char sAdresse[256], sAnsprechpartner[64], sEmail[128], sFax[20], sFesteRMAnummer[12];
    char sRetourenformular_oder_internetadresse[128], sTelefon[20];
} REKLABEST;

typedef struct {
    int16_t flags;
    char name[64], strasse[48], plz[10], ort[48], telefon[32], fax[32], email[64], oeffnungszeiten[256], webseite[128];
    char geoposlaenge[16], geoposbreite[16], sonderoeffnungszeiten[256], waehrung[8], urllogo[256], urlbild[256];
    char hinweistelefon[128], parkmoeglichkeiten[128], anfahrtpkw[256], anfahrtoevm[256], lieferservice[128];
    char montageservice[128], zahlungsarten[128], ansprechpartner[64], clickcollect[128];
} FILIALE;

typedef struct { int16_t flags; char waehrung[8]; int32_t waehrungsfaktor, rundung; } FILIALWERTE;

#define MAX_MERKMAL 10000
typedef struct { int32_t werte[MAX_MERKMAL + 1]; } KALKULATION;
#pragma pack(pop)

/* callback types the C# delegates marshal to (stdcall = cdecl on Linux) */
typedef void (*SHOWLONGMETHODE)(int32_t);

/* helpers for the fixed-size text fields */
void dba_strcpy(char *dst, int cap, const char *src);
#define DBA_STRCPY(dst, src) dba_strcpy((dst), (int)sizeof(dst), (src))
/* upper-case copy */
void dba_strupr(char *dst, int cap, const char *src);
/* path of a file beside another one (same folder) */
void dba_sibling(char *out, int cap, const char *path, const char *name);
/* today as a packed Datum */
DATUM dba_today(void);
/* appends line (if not empty) to out with CRLF in between */
void dba_addline(char *out, int cap, const char *line);

#endif
