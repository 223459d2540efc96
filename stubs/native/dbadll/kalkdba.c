/* Stand-in for the calculation part of DBADll.dll (KALKDBA_*): KALKULAT.DBA holds one KALKULATION
   (a value per feature number) per feature list type, record = type + 1. */
#include "engine.h"
#include <string.h>

static DBA_DB kalk;

int KALKDBA_Init(const char *path) { dba_init(&kalk, path, sizeof(DBAHEADER), sizeof(KALKULATION)); return 1; }
void KALKDBA_GetName(char *sb) { dba_size_and_name(&kalk, NULL, sb, 260); }
BOOL32 KALKDBA_ReadFile(int m, KALKULATION *k) { if (dba_read(&kalk, m + 1, k)) return 1; memset(k, 0, sizeof *k); return m >= 0 && m <= 11; }
BOOL32 KALKDBA_WriteFile(int m, const KALKULATION *k) { return m >= 0 && m <= 11 && dba_write(&kalk, m + 1, k); }

/* a file for all 12 feature lists, all values 0 */
int KALKDBA_CreateDBA(const char *f)
{
    DBA_DB db;
    memset(&db, 0, sizeof db);
    dba_init(&db, f, sizeof(DBAHEADER), sizeof(KALKULATION));
    int ok = dba_create(&db, 12, 1);
    return ok ? 1 : 0;
}
