/* Stand-in for DBADll.dll (see ../DBADll.c): the serial numbers (SernumDBA), DBAHEADER + SERIENNUM
   records (ident 4, serial number 33 bytes), looked up by ident. The engine's sort file is only
   remembered: lookups scan the records. */
static DBA_DB sernum_db;
static char sernum_sortfile[260];
#define SERNUM_SIZE 37

DBAEXPORT int SERNUMDBA_Init(int size, const char *file, const char *sortfile)
{
    dba_strcpy(sernum_sortfile, sizeof sernum_sortfile, sortfile);
    return rec_init(&sernum_db, file, REC_HEADER, SERNUM_SIZE, size);
}

DBAEXPORT void SERNUMDBA_SchliesseDatenbank(void) { dba_close(&sernum_db); }

typedef struct { int32_t ident; int found; } sernum_search;

static int sernum_cb(int i, void *rec, void *ctx)
{
    sernum_search *s = ctx;
    if (*(int32_t *)rec != s->ident) return 1;
    s->found = i;
    return 0;
}

static int sernum_find(int32_t ident)
{
    sernum_search s = { ident, 0 };
    if (ident != 0 && dba_is_init(&sernum_db)) dba_each(&sernum_db, sernum_cb, &s);
    return s.found;
}

DBAEXPORT BOOL32 SERNUMDBA_LeseSeriennummer(int ident, void *rec)
{
    int i = sernum_find(ident);
    return i > 0 && dba_read(&sernum_db, i, rec);
}
