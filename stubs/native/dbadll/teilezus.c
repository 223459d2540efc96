/* Stand-in for DBADll.dll (see ../DBADll.c): the extra data of the single parts (Teilezus),
   DBAHEADER + ETZUSATZ records (storage place 11, colour text 33 bytes). */
static DBA_DB tz_db;
#define TZ_SIZE 44
DBAEXPORT int TEILEZUS_Init(int size, const char *file) { return rec_init(&tz_db, file, REC_HEADER, TZ_SIZE, size); }
DBAEXPORT intptr_t TEILEZUS_OpenDBA(void) { return rec_open(&tz_db); }
DBAEXPORT void TEILEZUS_CloseDBA(void) { dba_close(&tz_db); }
DBAEXPORT int TEILEZUS_GetSize(void) { return dba_count(&tz_db); }
DBAEXPORT BOOL32 TEILEZUS_Read(intptr_t h, int id, void *rec) { (void)h; return rec_read(&tz_db, id, rec); }
DBAEXPORT BOOL32 TEILEZUS_Write(intptr_t h, int id, const void *rec) { (void)h; return rec_write(&tz_db, id, rec); }
DBAEXPORT BOOL32 TEILEZUS_ReadHeader(DBAHEADER *hd) { return dba_read_header(&tz_db, hd, sizeof *hd); }
DBAEXPORT BOOL32 TEILEZUS_WriteHeader(const DBAHEADER *hd) { return dba_write_header(&tz_db, hd, sizeof *hd); }
DBAEXPORT BOOL32 TEILEZUS_Lock(int id, BOOL32 lock_it) { return rec_lock(&tz_db, id, lock_it); }
