/* Stand-in for DBADll.dll (see ../DBADll.c): the quantity goods (Mengendb), DBAHEADER + MENGENWARE
   records (ident, quantity, key, purchase price: 14 bytes). */
static DBA_DB mengen_db;
#define MENGEN_SIZE 14

DBAEXPORT int MENGENDB_Init(const char *file) { return rec_init(&mengen_db, file, REC_HEADER, MENGEN_SIZE, 0); }
DBAEXPORT BOOL32 MENGENDB_LeseID(int id, void *rec) { return rec_read(&mengen_db, id, rec); }
