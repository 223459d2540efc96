/* Stand-in for the EAN part of DBADll.dll:
   EANTEILE_*: EAN parts in EANTEILE.DBA (record = ident), parts of the same EAN chained over
   vorgaenger/nachfolger, the first of a chain is their pattern (musterid);
   EANDATA_*: the EAN registry (EANWAREN.DBA in the EAN folder or the file given to Init): per EAN its
   article number, pattern ident and last data; EAN-13/EAN-8/UPC check digits; supplier files of the
   EAN folder. */
#include "engine.h"
#include <string.h>
#include <stdio.h>
#include <stdlib.h>
#include <ctype.h>
#include <glob.h>
#include <sys/stat.h>

/* ---------------- EANTEILE ---------------- */
static DBA_DB eanteile;

void EANTEILE_Init(int anzahl, const char *name) { (void)anzahl; dba_init(&eanteile, name, sizeof(DBAHEADER), sizeof(EANTEIL)); }
intptr_t EANTEILE_OpenDBA(void) { int fd = dba_open(&eanteile); return fd > 0 ? fd : 0; }
void EANTEILE_CloseDBA(void) { dba_close(&eanteile); }
void EANTEILE_ClearEANTeil(EANTEIL *t) { memset(t, 0, sizeof *t); }
int EANTEILE_FilePos(int id) { return eanteile.header + eanteile.size * id; }
void EANTEILE_GetSizeAndName(int32_t *n, char *name) { dba_size_and_name(&eanteile, n, name, 260); }
int EANTEILE_Version(void) { return dba_version(&eanteile); }
BOOL32 EANTEILE_LeseEANTeil(int id, EANTEIL *t) { return dba_read(&eanteile, id, t); }
BOOL32 EANTEILE_ReadEANTeil(int id, EANTEIL *t) { return dba_read(&eanteile, id, t); }
BOOL32 EANTEILE_WriteEANTeil(int id, const EANTEIL *t) { return dba_write(&eanteile, id, t); }
BOOL32 EANTEILE_GueltigesEANTeil(int id, const EANTEIL *t) { return id >= 1 && id <= dba_count(&eanteile) && t->used; }

BOOL32 EANTEILE_LockEANTeil(int id)
{
    if (dba_open(&eanteile) <= 0) return 0;
    if (dba_lock(&eanteile, id)) return 1;
    dba_close(&eanteile);
    return 0;
}
BOOL32 EANTEILE_UnlockEANTeil(int id)
{
    if (!dba_unlock(&eanteile, id)) return 0;
    dba_close(&eanteile);
    return 1;
}

/* first part of the chain that holds part id */
static int ean_muster(int id)
{
    EANTEIL t;
    for (int n = 0; id > 0 && n < 1000000 && dba_read(&eanteile, id, &t) && t.vorgaenger > 0; n++) id = t.vorgaenger;
    return id;
}

/* appends part id behind the last part with the same EAN */
BOOL32 EANTEILE_EANTeilEinzeigern(int id, EANTEIL *t, int32_t *musterid)
{
    EANTEIL o;
    int n = dba_count(&eanteile);
    t->used = 1;
    t->vorgaenger = t->nachfolger = 0;
    for (int j = 1; j <= n; j++)
        if (j != id && dba_read(&eanteile, j, &o) && o.used && o.nachfolger == 0
            && o.eanlieferant == t->eanlieferant && o.eanartikel == t->eanartikel) {
            o.nachfolger = id;
            t->vorgaenger = j;
            dba_write(&eanteile, j, &o);
            break;
        }
    t->musterid = *musterid = t->vorgaenger ? ean_muster(t->vorgaenger) : id;
    return dba_write(&eanteile, id, t);
}

BOOL32 EANTEILE_EANTeilAuszeigern(int id, EANTEIL *t, int32_t *musterid)
{
    EANTEIL o;
    if (t->vorgaenger > 0 && dba_read(&eanteile, t->vorgaenger, &o)) { o.nachfolger = t->nachfolger; dba_write(&eanteile, t->vorgaenger, &o); }
    if (t->nachfolger > 0 && dba_read(&eanteile, t->nachfolger, &o)) { o.vorgaenger = t->vorgaenger; dba_write(&eanteile, t->nachfolger, &o); }
    *musterid = t->vorgaenger > 0 ? ean_muster(t->vorgaenger) : t->nachfolger > 0 ? t->nachfolger : 0;
    t->vorgaenger = t->nachfolger = 0;
    return dba_write(&eanteile, id, t);
}

BOOL32 EANTEILE_AltesTeilLoeschen(int id, int32_t *musterid)
{
    EANTEIL t;
    if (!dba_read(&eanteile, id, &t) || !t.used) return 0;
    EANTEILE_EANTeilAuszeigern(id, &t, musterid);
    return dba_clear(&eanteile, id);
}

/* is part such in the chain that ends at ende */
BOOL32 EANTEILE_TeilIstInKette(int ende, int such)
{
    EANTEIL t;
    for (int n = 0; ende > 0 && n < 1000000; n++) {
        if (ende == such) return 1;
        if (!dba_read(&eanteile, ende, &t)) break;
        ende = t.vorgaenger;
    }
    return 0;
}

/* ---------------- EANDATA ---------------- */
#pragma pack(push, 1)
typedef struct { int16_t used; char ean[14]; int32_t artikel, musterid, lastdata; } EANSATZ;
#pragma pack(pop)
static DBA_DB eandata;
static char eandata_dir[260];

static int ean_digits(const char *s, int n)
{
    if ((int)strlen(s) != n) return 0;
    for (int i = 0; i < n; i++) if (!isdigit((unsigned char)s[i])) return 0;
    return 1;
}

/* check digit of the n digits in s (weights 3 and 1 from the right) */
static char ean_pruefziffer(const char *s, int n)
{
    int sum = 0;
    for (int i = 0; i < n; i++) sum += (s[n - 1 - i] - '0') * (i % 2 == 0 ? 3 : 1);
    return (char)('0' + (10 - sum % 10) % 10);
}

static int ean_ok(const char *s)
{
    int n = (int)strlen(s);
    return (n == 8 || n == 12 || n == 13) && ean_digits(s, n) && ean_pruefziffer(s, n - 1) == s[n - 1];
}

BOOL32 EANDATA_EAN_Ist_OK(const char *ean) { return ean && ean_ok(ean) && strlen(ean) != 12; }

BOOL32 EANDATA_IstCodeOK(const char *ean, BOOL32 upc) { return ean && ean_ok(ean) && (upc ? strlen(ean) == 12 : strlen(ean) != 12); }

/* 12 (or 7) digits: appends the EAN-13 (EAN-8) check digit; 13 (8) digits: sets the right one */
BOOL32 EANDATA_EAN_Vervollstaendigen(char *s)
{
    int n = (int)strlen(s);
    if (n == 13 || n == 8) n--;
    if ((n != 12 && n != 7) || !ean_digits((s[n] = 0, s), n)) return 0;
    s[n] = ean_pruefziffer(s, n);
    s[n + 1] = 0;
    return 1;
}

/* first 11 digits of a UPC-A code: the EAN-13 with a leading 0 and its check digit */
BOOL32 EANDATA_EAN_KomplettierenbeiUPC(char *s)
{
    char t[14];
    if (strlen(s) < 11) return 0;
    t[0] = '0';
    memcpy(t + 1, s, 11);
    t[12] = 0;
    if (!ean_digits(t, 12)) return 0;
    t[12] = ean_pruefziffer(t, 12);
    t[13] = 0;
    strcpy(s, t);
    return 1;
}

int EANDATA_SeparateLieferant(const char *ean, BOOL32 pruefen)
{
    char t[8];
    if (!ean || strlen(ean) < 12 || (pruefen && !EANDATA_EAN_Ist_OK(ean))) return -1;
    memcpy(t, ean, 7); t[7] = 0;
    return ean_digits(t, 7) ? atoi(t) : -1;
}

int EANDATA_SeparateArtikel(const char *ean, BOOL32 pruefen)
{
    char t[6];
    if (!ean || strlen(ean) < 12 || (pruefen && !EANDATA_EAN_Ist_OK(ean))) return -1;
    memcpy(t, ean + 7, 5); t[5] = 0;
    return ean_digits(t, 5) ? atoi(t) : -1;
}

void EANDATA_Init(const char *f)
{
    struct stat st;
    char p[260];
    if (stat(f, &st) == 0 && S_ISDIR(st.st_mode)) {
        snprintf(p, sizeof p, "%s/EANWAREN.DBA", f);
        DBA_STRCPY(eandata_dir, f);
    } else {
        DBA_STRCPY(p, f);
        dba_sibling(eandata_dir, sizeof eandata_dir, f, "");
    }
    dba_init(&eandata, p, sizeof(DBAHEADER), sizeof(EANSATZ));
}

int EANDATA_GetVersion(void) { return dba_version(&eandata); }

/* record of the EAN; with anlegen a new one when absent. 0 = absent, -1 = invalid EAN */
static int ean_satz(const char *ean, int anlegen, EANSATZ *s)
{
    if (!ean || !ean_ok(ean)) return -1;
    int n = dba_count(&eandata);
    for (int i = 1; i <= n; i++)
        if (dba_read(&eandata, i, s) && s->used && strcmp(s->ean, ean) == 0) return i;
    if (!anlegen) return 0;
    memset(s, 0, sizeof *s);
    s->used = 1;
    DBA_STRCPY(s->ean, ean);
    int i = dba_find_free(&eandata, offsetof(EANSATZ, used), 2);
    return dba_write(&eandata, i, s) ? i : -1;
}

static int ean_get(const char *ean, int anlegen, size_t feld)
{
    EANSATZ s;
    int i = ean_satz(ean, anlegen, &s);
    return i > 0 ? *(int32_t *)((char *)&s + feld) : i == 0 ? -2 : -1;
}

static int ean_set(const char *ean, int anlegen, size_t feld, int wert)
{
    EANSATZ s;
    int i = ean_satz(ean, anlegen, &s);
    if (i <= 0) return 0;
    *(int32_t *)((char *)&s + feld) = wert;
    return dba_write(&eandata, i, &s);
}

int EANDATA_GetArtikelNummer(const char *ean, BOOL32 anlegen) { return ean_get(ean, anlegen, offsetof(EANSATZ, artikel)); }
int EANDATA_GetLastMusterID(const char *ean, BOOL32 anlegen) { return ean_get(ean, anlegen, offsetof(EANSATZ, musterid)); }
BOOL32 EANDATA_SetArtikelNummer(const char *ean, int art, BOOL32 anlegen) { return ean_set(ean, anlegen, offsetof(EANSATZ, artikel), art); }
BOOL32 EANDATA_SetLastMusterID(const char *ean, int muster, BOOL32 anlegen) { return ean_set(ean, anlegen, offsetof(EANSATZ, musterid), muster); }

BOOL32 EANDATA_SetArtikelNummerOhneMusterID(const char *ean, int art, BOOL32 anlegen)
{
    return ean_set(ean, anlegen, offsetof(EANSATZ, artikel), art) && ean_set(ean, 0, offsetof(EANSATZ, musterid), 0);
}

BOOL32 EANDATA_DeleteArtikelNummer(const char *ean, int art)
{
    EANSATZ s;
    int i = ean_satz(ean, 0, &s);
    if (i <= 0 || (art && s.artikel != art)) return 0;
    s.artikel = 0;
    return dba_write(&eandata, i, &s);
}

BOOL32 EANDATA_SetLastEANData(const char *ean, int muster, int art, BOOL32 anlegen)
{
    return ean_set(ean, anlegen, offsetof(EANSATZ, lastdata), art) && ean_set(ean, 0, offsetof(EANSATZ, musterid), muster);
}

/* the last data set for the EAN; viaEan: the ident of the latest part with this EAN in EANTEILE first */
int EANDATA_GetLastEANData(const char *ean, BOOL32 anlegen, BOOL32 viaEan)
{
    if (viaEan && ean && ean_ok(ean) && dba_is_init(&eanteile)) {
        EANTEIL t;
        int lief = EANDATA_SeparateLieferant(ean, 0), art = EANDATA_SeparateArtikel(ean, 0);
        for (int i = dba_count(&eanteile); i >= 1; i--)
            if (dba_read(&eanteile, i, &t) && t.used && t.eanlieferant == lief && t.eanartikel == art) return i;
    }
    return ean_get(ean, anlegen, offsetof(EANSATZ, lastdata));
}

BOOL32 EANDATA_LoescheMusterIdents(void)
{
    EANSATZ s;
    int n = dba_count(&eandata);
    for (int i = 1; i <= n; i++)
        if (dba_read(&eandata, i, &s) && s.musterid) { s.musterid = 0; if (!dba_write(&eandata, i, &s)) return 0; }
    return 1;
}

/* supplier files in the EAN folder are named after the supplier's EAN number, e.g. 4012345.DAT */
int EANDATA_GetLieferantFromFileName(const char *f)
{
    if (!f) return -1;
    const char *b = strrchr(f, '/'), *b2 = strrchr(f, '\\');
    b = b2 > b ? b2 : b;
    b = b ? b + 1 : f;
    int n = 0, v = 0;
    for (; isdigit((unsigned char)b[n]); n++) v = v * 10 + (b[n] - '0');
    return n > 0 && (b[n] == 0 || b[n] == '.') ? v : -1;
}

static void ean_pfad(char *out, int cap, const char *f)
{
    if (f[0] == '/' || !eandata_dir[0]) dba_strcpy(out, cap, f);
    else snprintf(out, cap, "%s%s%s", eandata_dir, eandata_dir[strlen(eandata_dir) - 1] == '/' ? "" : "/", f);
}

intptr_t EANDATA_OpenFile(const char *f, BOOL32 create)
{
    char p[260];
    if (!f) return 0;
    ean_pfad(p, sizeof p, f);
    FILE *fp = fopen(p, "r+b");
    if (!fp && create) fp = fopen(p, "w+b");
    return (intptr_t)fp;
}

void EANDATA_CloseFile(intptr_t h) { if (h) fclose((FILE *)h); }

typedef struct { glob_t g; size_t next; } EANFIND;

intptr_t EANDATA_FindFirst(const char *pattern)
{
    char p[260];
    if (!pattern) return 0;
    EANFIND *f = calloc(1, sizeof *f);
    ean_pfad(p, sizeof p, pattern);
    if (!f || glob(p, 0, NULL, &f->g) != 0) { if (f) { globfree(&f->g); free(f); } return 0; }
    return (intptr_t)f;
}

BOOL32 EANDATA_FindNext(intptr_t h, char *name)
{
    EANFIND *f = (EANFIND *)h;
    if (!f || f->next >= f->g.gl_pathc) return 0;
    const char *p = f->g.gl_pathv[f->next++], *b = strrchr(p, '/');
    dba_strcpy(name, 260, b ? b + 1 : p);
    return 1;
}

void EANDATA_FindClose(intptr_t h)
{
    EANFIND *f = (EANFIND *)h;
    if (!f) return;
    globfree(&f->g);
    free(f);
}
