/* Stand-in for DBADll.dll (see ../DBADll.c): the articles (Artlib), DBAHEADER + ARTIKEL records
   (used, designation, goods group and supplier short texts, chain of parts: 24 bytes). */
static DBA_DB art_db;
#define ART_SIZE 24
DBAEXPORT int ARTLIB_Init(int size, const char *file) { return rec_init(&art_db, file, REC_HEADER, ART_SIZE, size); }
DBAEXPORT intptr_t ARTLIB_OeffneDatenbank(void) { return rec_open(&art_db); }
DBAEXPORT void ARTLIB_SchliesseDatenbank(void) { dba_close(&art_db); }
DBAEXPORT int ARTLIB_GetSize(void) { return dba_count(&art_db); }
DBAEXPORT BOOL32 ARTLIB_Read(intptr_t h, int id, void *rec) { (void)h; return rec_read(&art_db, id, rec); }
DBAEXPORT BOOL32 ARTLIB_Write(intptr_t h, int id, const void *rec) { (void)h; return rec_write(&art_db, id, rec); }
DBAEXPORT BOOL32 ARTLIB_ReadHeader(DBAHEADER *hd) { return dba_read_header(&art_db, hd, sizeof *hd); }
DBAEXPORT BOOL32 ARTLIB_WriteHeader(const DBAHEADER *hd) { return dba_write_header(&art_db, hd, sizeof *hd); }
DBAEXPORT BOOL32 ARTLIB_Lock(int id, BOOL32 lock_it) { return rec_lock(&art_db, id, lock_it); }
