/* Stand-in for the customer part of DBADll.dll (KundenDBA_*, KundenSuchDBA_*, KundenBLZSuchDBA_*):
   customers in KUNDEN.DBA, their search keys in KUNDSUCH.DBA and bank keys in KUNDBLZ.DBA beside it
   (record i of each index belongs to customer i). */
#include "engine.h"
#include <string.h>
#include <stdio.h>
#include <unistd.h>

static DBA_DB kunden, kundsuch, kundblz;

static void such_update(int id, const KUNDE *k)
{
    SUCHKUNDE s;
    SUCHKUNDBLZ b;
    memset(&s, 0, sizeof s);
    memset(&b, 0, sizeof b);
    if (k && (k->flags & KUNDE_BENUTZT)) {
        s.used = b.used = 1;
        s.refN = b.refN = id;
        dba_strupr(s.name, sizeof s.name, k->name);
        dba_strupr(s.vorname, sizeof s.vorname, k->vorname);
        DBA_STRCPY(s.postleitzahl, k->postleitzahl);
        DBA_STRCPY(b.bankleitzahl, k->bankleitzahl);
        DBA_STRCPY(b.kontonummer, k->kontonummer);
    }
    dba_write(&kundsuch, id, &s);
    dba_write(&kundblz, id, &b);
}

int KundenDBA_Init(const char *file)
{
    char p[260];
    dba_init(&kunden, file, sizeof(DBAHEADER), sizeof(KUNDE));
    dba_sibling(p, sizeof p, file, "KUNDSUCH.DBA");
    dba_init(&kundsuch, p, sizeof(DBAHEADER), sizeof(SUCHKUNDE));
    dba_sibling(p, sizeof p, file, "KUNDBLZ.DBA");
    dba_init(&kundblz, p, sizeof(DBAHEADER), sizeof(SUCHKUNDBLZ));
    return 1;
}

void KundenDBA_CheckConversionRequired(const char *file) { (void)file; /* one record format only */ }
void KundenDBA_ClearKunde(KUNDE *k) { memset(k, 0, sizeof *k); }
BOOL32 KundenDBA_Open(void) { return dba_open(&kunden) > 0; }
void KundenDBA_Close(void) { dba_close(&kunden); }
void KundenDBA_CreateHeader(int anzahl, int version) { dba_create(&kunden, anzahl, version); }
int KundenDBA_GetMAX(void) { return dba_count(&kunden); }
void KundenDBA_GetSizeAndName(int32_t *n, char *name) { dba_size_and_name(&kunden, n, name, 260); }
int KundenDBA_GetVersion(void) { return dba_version(&kunden); }

BOOL32 KundenDBA_KundeIstLeer(const KUNDE *k, BOOL32 bOFF)
{
    if (bOFF) return !k->name[0] && !k->vorname[0] && !k->strasse[0] && !k->ort[0];
    return !(k->flags & KUNDE_BENUTZT);
}

BOOL32 KundenDBA_Read(int id, KUNDE *k) { return dba_read(&kunden, id, k); }
BOOL32 KundenDBA_LeseKunde(int id, KUNDE *k) { return dba_read(&kunden, id, k); }
BOOL32 KundenDBA_Write(int id, const KUNDE *k) { return dba_write(&kunden, id, k); }

BOOL32 KundenDBA_SchreibeKunde(int id, const KUNDE *k, BOOL32 mitsuchdba)
{
    if (!dba_write(&kunden, id, k)) return 0;
    if (mitsuchdba) such_update(id, k);
    return 1;
}

BOOL32 KundenDBA_SchreibeImportKunde(int id, const KUNDE *k)
{
    KUNDE c = *k;
    c.flags |= KUNDE_BENUTZT;
    if (!c.aufnahmetag) c.aufnahmetag = dba_today();
    return KundenDBA_SchreibeKunde(id, &c, 1);
}

BOOL32 KundenDBA_LoescheKunde(int id)
{
    if (id < 1 || id > dba_count(&kunden) || !dba_clear(&kunden, id)) return 0;
    such_update(id, NULL);
    return 1;
}

int KundenDBA_NextFreeKunde(void) { return dba_find_free(&kunden, offsetof(KUNDE, flags), 2); }

int KundenDBA_NeuerKunde(void)
{
    KUNDE k;
    int id = KundenDBA_NextFreeKunde();
    memset(&k, 0, sizeof k);
    k.flags = KUNDE_BENUTZT;
    k.aufnahmetag = dba_today();
    return KundenDBA_SchreibeKunde(id, &k, 1) ? id : 0;
}

static int erklaerung(int id, int op) /* op: 0 test, 1 set, 2 clear */
{
    KUNDE k;
    if (!dba_read(&kunden, id, &k) || !(k.flags & KUNDE_BENUTZT)) return 0;
    if (op == 0) return (k.flags & KUNDE_HATERKLAERUNG) != 0;
    if (op == 1) k.flags |= KUNDE_HATERKLAERUNG; else k.flags &= ~KUNDE_HATERKLAERUNG;
    return dba_write(&kunden, id, &k);
}
BOOL32 KundenDBA_KundenerklaerungAusgeben(int id) { return erklaerung(id, 1); }
BOOL32 KundenDBA_KundenerklaerungSchonAusgegeben(int id) { return erklaerung(id, 0); }
BOOL32 KundenDBA_KundenerklaerungSetzenLoeschen(int id, BOOL32 setzen) { return erklaerung(id, setzen ? 1 : 2); }

static void adresse(const KUNDE *k, char *adr, int cap)
{
    char l[128];
    adr[0] = 0;
    snprintf(l, sizeof l, "%s%s%s", k->anrede, k->anrede[0] && k->titel[0] ? " " : "", k->titel);
    dba_addline(adr, cap, l);
    snprintf(l, sizeof l, "%s%s%s", k->vorname, k->vorname[0] && k->name[0] ? " " : "", k->name);
    dba_addline(adr, cap, l);
    dba_addline(adr, cap, k->strasse);
    snprintf(l, sizeof l, "%s%s%s", k->postleitzahl, k->postleitzahl[0] && k->ort[0] ? " " : "", k->ort);
    dba_addline(adr, cap, l);
}

int KundenDBA_Adresse(int id, char *adr, BOOL32 bKeinleertest)
{
    KUNDE k;
    if (!dba_read(&kunden, id, &k)) return 0;
    if (!bKeinleertest && !(k.flags & KUNDE_BENUTZT)) return 0;
    adresse(&k, adr, 1024);
    return 1;
}

int KundenDBA_AdresseMitTelefon(int id, char *adr, char *tel)
{
    KUNDE k;
    if (!dba_read(&kunden, id, &k) || !(k.flags & KUNDE_BENUTZT)) return 0;
    adresse(&k, adr, 1024);
    dba_strcpy(tel, 1024, k.telefonprivat[0] ? k.telefonprivat : k.telefongeschaeft);
    return 1;
}

typedef void (*KUNDENMETHODE)(int32_t, KUNDE *);
typedef int32_t (*KUNDENCHANGEMETHODE)(int32_t, KUNDE *);
static int each_ro(int i, void *rec, void *ctx) { ((KUNDENMETHODE)ctx)(i, rec); return 1; }
static int each_rw(int i, void *rec, void *ctx) { return ((KUNDENCHANGEMETHODE)ctx)(i, rec) ? 2 : 1; }
void KundenDBA_MitAllenKunden(KUNDENMETHODE cb) { dba_each(&kunden, each_ro, (void *)cb); }
void KundenDBA_MitAllenKundenRW(KUNDENCHANGEMETHODE cb) { dba_each(&kunden, each_rw, (void *)cb); }

BOOL32 KundenDBA_ReadBlock(int offset, void *buf, int count) { return dba_read_block(&kunden, offset, buf, count); }
void KundenDBA_WriteBlock(int offset, const void *buf, int count) { dba_write_block(&kunden, offset, buf, count); }

/* rebuilds both search indexes from the customers; pass 1 reports each customer, pass 2 each index entry */
void KundenDBA_TeilReo(SHOWLONGMETHODE pass1, SHOWLONGMETHODE pass2)
{
    KUNDE k;
    int n = dba_count(&kunden), t1 = dba_open(&kundsuch), t2 = dba_open(&kundblz);
    for (int i = 1; i <= n; i++) {
        if (pass1) pass1(i);
        such_update(i, dba_read(&kunden, i, &k) ? &k : NULL);
    }
    if (t1 > 0) { if (ftruncate(t1, (off_t)kundsuch.header + (off_t)kundsuch.size * (n + 1))) { } dba_close(&kundsuch); }
    if (t2 > 0) { if (ftruncate(t2, (off_t)kundblz.header + (off_t)kundblz.size * (n + 1))) { } dba_close(&kundblz); }
    for (int i = 1; pass2 && i <= n; i++) pass2(i);
}

void KundenDBA_Reo(void) { KundenDBA_TeilReo(NULL, NULL); }

BOOL32 KundenSuchDBA_Open(void) { return dba_open(&kundsuch) > 0; }
void KundenSuchDBA_Close(void) { dba_close(&kundsuch); }
BOOL32 KundenSuchDBA_Read(int id, SUCHKUNDE *k) { return dba_read(&kundsuch, id, k); }
BOOL32 KundenSuchDBA_ReadBlock(int offset, void *buf, int count) { return dba_read_block(&kundsuch, offset, buf, count); }
BOOL32 KundenSuchDBA_Write(int id, const SUCHKUNDE *k) { return dba_write(&kundsuch, id, k); }
BOOL32 KundenBLZSuchDBA_Open(void) { return dba_open(&kundblz) > 0; }
void KundenBLZSuchDBA_Close(void) { dba_close(&kundblz); }
BOOL32 KundenBLZSuchDBA_Read(int id, SUCHKUNDBLZ *k) { return dba_read(&kundblz, id, k); }
BOOL32 KundenBLZSuchDBA_ReadBlock(int offset, void *buf, int count) { return dba_read_block(&kundblz, offset, buf, count); }
BOOL32 KundenBLZSuchDBA_Write(int id, const SUCHKUNDBLZ *k) { return dba_write(&kundblz, id, k); }
