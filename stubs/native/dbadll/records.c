/* Stand-in for DBADll.dll (see ../DBADll.c): helpers shared by the record libraries of
   mmlib.c, artlib.c, bezlib.c, teilezus.c, mengendb.c, schludba.c, sernumdba.c, auswahldba.c,
   umladba.c and verkauferdba.c: init (creating a missing file), open handle, read/write through
   an optional handle. A handle is the open file descriptor; 0 means "not open". */
#include "engine.h"
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define REC_HEADER ((int)sizeof(DBAHEADER))

/* remembers the file; a missing file is created with n records (slots 0..n). 1 = ok */
static int rec_init(DBA_DB *db, const char *file, int header, int size, int n)
{
    if (!file || !file[0]) return 0;
    dba_init(db, file, header, size);
    if (access(file, F_OK) != 0 && !dba_create(db, n > 0 ? n : 0, 0)) return 0;
    return 1;
}

static intptr_t rec_open(DBA_DB *db) { int fd = dba_open(db); return fd > 0 ? fd : 0; }

static BOOL32 rec_read(DBA_DB *db, int id, void *rec) { return dba_is_init(db) && dba_read(db, id, rec); }

static BOOL32 rec_write(DBA_DB *db, int id, const void *rec) { return dba_is_init(db) && dba_write(db, id, rec); }

static BOOL32 rec_lock(DBA_DB *db, int id, BOOL32 lock_it) { return lock_it ? dba_lock(db, id) : dba_unlock(db, id); }
