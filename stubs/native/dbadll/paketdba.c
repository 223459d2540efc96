/* Stand-in for the parcel-service part of DBADll.dll (Paketdba_*): PAKETDIENST.DBA, record = number. */
#include "engine.h"
#include <string.h>

static DBA_DB pakete;

int Paketdba_Init(const char *f) { dba_init(&pakete, f, sizeof(DBAHEADER), sizeof(PAKETDIENST)); return 1; }
intptr_t Paketdba_OpenDBA(void) { int fd = dba_open(&pakete); return fd > 0 ? fd : 0; }
void Paketdba_CloseDBA(void) { dba_close(&pakete); }
int Paketdba_GetVersion(void) { return dba_version(&pakete); }
void Paketdba_ClearRecord(PAKETDIENST *p) { memset(p, 0, sizeof *p); }
BOOL32 Paketdba_LeseRecord(int id, PAKETDIENST *p) { return dba_read(&pakete, id, p); }
BOOL32 Paketdba_ReadRecord(intptr_t h, int id, PAKETDIENST *p) { (void)h; return dba_read(&pakete, id, p); }
BOOL32 Paketdba_SchreibeRecord(int id, const PAKETDIENST *p) { return dba_write(&pakete, id, p); }
BOOL32 Paketdba_WriteRecord(intptr_t h, int id, const PAKETDIENST *p) { (void)h; return dba_write(&pakete, id, p); }
int Paketdba_LeerenPaketdienstErmitteln(void) { return dba_is_init(&pakete) ? dba_find_free(&pakete, offsetof(PAKETDIENST, iflags), 2) : -1; }

int Paketdba_NaechstenBelegtenPaketdiensteErmitteln(int start, PAKETDIENST *p)
{
    int i = dba_find_used(&pakete, start, offsetof(PAKETDIENST, iflags), 2);
    return i > 0 && dba_read(&pakete, i, p) ? i : 0;
}

BOOL32 Paketdba_PaketdienstBearbeiten(int nr, const char *versender, const char *standard, const char *tel)
{
    PAKETDIENST p;
    memset(&p, 0, sizeof p);
    p.iflags = 1;
    DBA_STRCPY(p.sVersender, versender);
    DBA_STRCPY(p.sStandard, standard);
    DBA_STRCPY(p.sTelefon, tel);
    return nr >= 1 && dba_write(&pakete, nr, &p);
}

BOOL32 Paketdba_PaketdienstLoeschen(int nr) { return nr >= 1 && nr <= dba_count(&pakete) && dba_clear(&pakete, nr); }
