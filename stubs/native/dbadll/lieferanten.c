/* Stand-in for the supplier part of DBADll.dll (LieferantenDBA_*, LieferantenAbgleichDBA_*):
   suppliers in LIEFADRE.DBA, a missing file made with a record for each entry of the supplier list
   (MERKMALTYPE LIEFERANT); the sync DB is a second handle on a file of its own Init, and a list of
   the used suppliers' references for lookups. */
#include "engine.h"
#include <string.h>
#include <stdio.h>
#include <stdlib.h>
#include <strings.h>

static DBA_DB lieferanten, lieferanten_abgleich;

static int lief_adresse(DBA_DB *db, int id, int typ, char *sb)
{
    LIEFERANT l;
    char z[128];
    if (!dba_read(db, id, &l) || !(l.flags & 1)) return 0;
    sb[0] = 0;
    const char *sonder = typ == 1 ? l.firma_reklamationsadresse : typ == 2 ? l.firma_bestelladresse : "";
    if (*sonder) { dba_strcpy(sb, 256, sonder); return 1; }
    dba_addline(sb, 256, l.firma_name);
    dba_addline(sb, 256, l.firma_strasse);
    snprintf(z, sizeof z, "%s%s%s", l.firma_plz, l.firma_plz[0] && l.firma_ort[0] ? " " : "", l.firma_ort);
    dba_addline(sb, 256, z);
    return 1;
}

#define LIEFERANT_API(P, db) \
    BOOL32 P##_Init(const char *file) { return rec_init(&db, file, sizeof(DBAHEADER), sizeof(LIEFERANT), dba_count(&mm_db[8])); } \
    int P##_Adresse(int id, int typ, char *sb) { return lief_adresse(&db, id, typ, sb); } \
    void P##_ClearRecord(LIEFERANT *l) { memset(l, 0, sizeof *l); } \
    intptr_t P##_OpenDBA(void) { int fd = dba_open(&db); return fd > 0 ? fd : 0; } \
    void P##_CloseDBA(void) { dba_close(&db); } \
    BOOL32 P##_LeseRecord(int id, LIEFERANT *l) { return dba_read(&db, id, l); } \
    BOOL32 P##_ReadRecord(intptr_t h, int id, LIEFERANT *l) { (void)h; return dba_read(&db, id, l); } \
    BOOL32 P##_SchreibeRecord(int id, const LIEFERANT *l) { return dba_write(&db, id, l); } \
    BOOL32 P##_WriteRecord(intptr_t h, int id, const LIEFERANT *l) { (void)h; return dba_write(&db, id, l); } \
    BOOL32 P##_LoescheRecord(int id) { return id >= 1 && id <= dba_count(&db) && dba_clear(&db, id); }

LIEFERANT_API(LieferantenDBA, lieferanten)
LIEFERANT_API(LieferantenAbgleichDBA, lieferanten_abgleich)

/* list of the used suppliers and their references */
static struct { int rec; char vref[32]; } *lief_list;
static int lief_list_n;

void LieferantenDBA_List_Free(void) { free(lief_list); lief_list = NULL; lief_list_n = 0; }

BOOL32 LieferantenDBA_List_Create(void)
{
    LIEFERANT l;
    int n = dba_count(&lieferanten);
    LieferantenDBA_List_Free();
    lief_list = calloc(n + 1, sizeof *lief_list);
    if (!lief_list) return 0;
    for (int i = 1; i <= n; i++)
        if (dba_read(&lieferanten, i, &l) && (l.flags & 1)) {
            lief_list[lief_list_n].rec = i;
            DBA_STRCPY(lief_list[lief_list_n].vref, l.vreferenz);
            lief_list_n++;
        }
    return 1;
}

/* with a reference: the next supplier after *rec that has it; without: the next supplier after *rec and its reference */
BOOL32 LieferantenDBA_List_Find(int32_t *rec, char *vref)
{
    for (int i = 0; i < lief_list_n; i++) {
        if (lief_list[i].rec <= *rec) continue;
        if (*vref && strcasecmp(vref, lief_list[i].vref) != 0) continue;
        *rec = lief_list[i].rec;
        dba_strcpy(vref, 32, lief_list[i].vref);
        return 1;
    }
    return 0;
}
