/* Stand-in for DBADll.dll (see ../DBADll.c): the quantity keys (SchluDBA), DBAHEADER + 99
   SCHLUESSEL records (short text 5, long text 25, used 2 bytes). */
static DBA_DB schlu_db;
#define SCHLU_SIZE 32
#define SCHLU_MAX 99

DBAEXPORT int SCHLUDBA_Init(const char *file) { return rec_init(&schlu_db, file, REC_HEADER, SCHLU_SIZE, SCHLU_MAX); }
DBAEXPORT intptr_t SCHLUDBA_OeffneDatenbank(void) { return rec_open(&schlu_db); }
DBAEXPORT void SCHLUDBA_SchliesseDatenbank(void) { dba_close(&schlu_db); }
DBAEXPORT BOOL32 SCHLUDBA_Read(intptr_t h, int id, void *rec) { (void)h; return id <= SCHLU_MAX && rec_read(&schlu_db, id, rec); }
DBAEXPORT BOOL32 SCHLUDBA_Write(intptr_t h, int id, const void *rec) { (void)h; return id <= SCHLU_MAX && rec_write(&schlu_db, id, rec); }
