/* Stand-in for the branch part of DBADll.dll: Filialen_* (addresses, FIADR600.DBA) and
   FilialwerteDBA_* (currency and price values, FILWERTE.DBA); record = branch number, a missing file is
   made with a record for each entry of the branch list (MERKMALTYPE FILIALE). */
#include "engine.h"
#include <string.h>
#include <stdio.h>

static DBA_DB filialen, filialwerte;

int Filialen_Init(const char *path) { return rec_init(&filialen, path, sizeof(DBAHEADER), sizeof(FILIALE), dba_count(&mm_db[9])); }
intptr_t Filialen_OpenDBA(void) { int fd = dba_open(&filialen); return fd > 0 ? fd : 0; }
void Filialen_CloseDBA(void) { dba_close(&filialen); }
void Filialen_ClearRecord(FILIALE *f) { memset(f, 0, sizeof *f); }
int Filialen_Hole_DB_Version(int id) { (void)id; return dba_version(&filialen); }
BOOL32 Filialen_LeseRecord(int id, FILIALE *f) { return dba_read(&filialen, id, f); }
BOOL32 Filialen_ReadRecord(intptr_t h, int id, FILIALE *f) { (void)h; return dba_read(&filialen, id, f); }
BOOL32 Filialen_SchreibeRecord(int id, const FILIALE *f) { return dba_write(&filialen, id, f); }
BOOL32 Filialen_WriteRecord(intptr_t h, int id, const FILIALE *f) { (void)h; return dba_write(&filialen, id, f); }

int Filialen_Adresse(int id, char *sb)
{
    FILIALE f;
    char z[64];
    if (!dba_read(&filialen, id, &f) || !(f.flags & 1)) return 0;
    sb[0] = 0;
    dba_addline(sb, 256, f.name);
    dba_addline(sb, 256, f.strasse);
    snprintf(z, sizeof z, "%s%s%s", f.plz, f.plz[0] && f.ort[0] ? " " : "", f.ort);
    dba_addline(sb, 256, z);
    return 1;
}

int FilialwerteDBA_Init(const char *name) { return rec_init(&filialwerte, name, sizeof(DBAHEADER), sizeof(FILIALWERTE), dba_count(&mm_db[9])); }
intptr_t FilialwerteDBA_OpenDBA(void) { int fd = dba_open(&filialwerte); return fd > 0 ? fd : 0; }
void FilialwerteDBA_CloseDBA(void) { dba_close(&filialwerte); }
void FilialwerteDBA_ClearRecord(FILIALWERTE *w) { memset(w, 0, sizeof *w); }
BOOL32 FilialwerteDBA_LeseRecord(int pos, FILIALWERTE *w) { return dba_read(&filialwerte, pos, w); }
BOOL32 FilialwerteDBA_ReadRecord(intptr_t h, int pos, FILIALWERTE *w) { (void)h; return dba_read(&filialwerte, pos, w); }
BOOL32 FilialwerteDBA_SchreibeRecord(int pos, const FILIALWERTE *w) { return dba_write(&filialwerte, pos, w); }
BOOL32 FilialwerteDBA_WriteRecord(intptr_t h, int pos, const FILIALWERTE *w) { (void)h; return dba_write(&filialwerte, pos, w); }

/* currency factor of a branch in percent (100 = standard currency) */
static int faktor(int f, FILIALWERTE *w)
{
    if (!dba_read(&filialwerte, f, w) || !(w->flags & 1) || w->waehrungsfaktor <= 0) { w->rundung = 0; return 100; }
    return w->waehrungsfaktor;
}

static int runden(int preis, int rundung) { return rundung > 1 ? (preis + rundung / 2) / rundung * rundung : preis; }

BOOL32 FilialwerteDBA_FremdwaehrungsumrechnungAktiv(int f, int q)
{
    FILIALWERTE w;
    return faktor(f, &w) != faktor(q, &w);
}

BOOL32 FilialwerteDBA_GetFilialWaehrung(int f, char *sb)
{
    FILIALWERTE w;
    if (!dba_read(&filialwerte, f, &w) || !(w.flags & 1)) return 0;
    dba_strcpy(sb, 8, w.waehrung);
    return 1;
}

/* standard price -> price in the branch's currency, rounded to the branch's steps with the table */
int FilialwerteDBA_GetFilialPreisExPlus(int f, int p, BOOL32 tab, BOOL32 keineUmr)
{
    FILIALWERTE w;
    int fk = faktor(f, &w);
    long v = keineUmr ? p : (long)p * fk / 100;
    return tab ? runden((int)v, w.rundung) : (int)v;
}
int FilialwerteDBA_GetFilialPreisEx(int f, int p, BOOL32 tab) { return FilialwerteDBA_GetFilialPreisExPlus(f, p, tab, 0); }
int FilialwerteDBA_GetFilialPreis(int f, int p) { return FilialwerteDBA_GetFilialPreisExPlus(f, p, 1, 0); }

/* price in the branch's currency -> standard price */
int FilialwerteDBA_GetStandardPreisEx(int f, int p, BOOL32 tab)
{
    FILIALWERTE w;
    (void)tab;
    return (int)((long)p * 100 / faktor(f, &w));
}
int FilialwerteDBA_GetStandardPreis(int f, int p) { return FilialwerteDBA_GetStandardPreisEx(f, p, 1); }
