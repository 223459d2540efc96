/* Stand-in for DBADll.dll (see ../DBADll.c): the designations (Bezlib), DBAHEADER + records of
   12 feature numbers, chain start/next and end/used (56 bytes). Read/Write ignore the handle. */
static DBA_DB bez_db;
#define BEZ_SIZE 56
DBAEXPORT int BEZLIB_Init(int size, const char *file) { return rec_init(&bez_db, file, REC_HEADER, BEZ_SIZE, size); }
DBAEXPORT intptr_t BEZLIB_OeffneDatenbank(void) { return rec_open(&bez_db); }
DBAEXPORT void BEZLIB_SchliesseDatenbank(void) { dba_close(&bez_db); }
DBAEXPORT int BEZLIB_GetSize(void) { return dba_count(&bez_db); }
DBAEXPORT BOOL32 BEZLIB_Read(intptr_t h, int id, void *rec) { (void)h; return rec_read(&bez_db, id, rec); }
DBAEXPORT BOOL32 BEZLIB_Write(intptr_t h, int id, const void *rec) { (void)h; return rec_write(&bez_db, id, rec); }
DBAEXPORT BOOL32 BEZLIB_ReadHeader(DBAHEADER *hd) { return dba_read_header(&bez_db, hd, sizeof *hd); }
DBAEXPORT BOOL32 BEZLIB_WriteHeader(const DBAHEADER *hd) { return dba_write_header(&bez_db, hd, sizeof *hd); }
DBAEXPORT BOOL32 BEZLIB_Lock(int id, BOOL32 lock_it) { return rec_lock(&bez_db, id, lock_it); }
