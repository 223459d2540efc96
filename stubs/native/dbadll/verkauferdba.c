/* Stand-in for DBADll.dll (see ../DBADll.c): extra data of the salespersons (VerkauferDBA),
   record n of VERKZUS.DBA (DBAHEADER + 174-byte records) beside the salesperson feature list. */
#include <libgen.h>
#include <stdio.h>
static DBA_DB vkz_db;
#define VKZ_SIZE 174

static int vkz_init(void)
{
    char dir[260];
    if (!dba_is_init(&mm_db[10])) return 0;
    dba_strcpy(dir, sizeof dir, mm_db[10].path);
    char path[300];
    snprintf(path, sizeof path, "%s/VERKZUS.DBA", dirname(dir));
    dba_init(&vkz_db, path, REC_HEADER, VKZ_SIZE);
    return 1;
}

DBAEXPORT BOOL32 VERKAUFERDBA_LoadVerkauferZusatz(int nr, void *rec)
{
    if (!vkz_init()) return 0;
    if (access(vkz_db.path, F_OK) != 0) { memset(rec, 0, VKZ_SIZE); return 0; }
    return dba_read(&vkz_db, nr, rec);
}
