/* Stand-in for DBADll.dll (see ../DBADll.c): the selection texts (AuswahlDba), no header,
   AUSWAHLDATEI records (list kind 4, text 256 bytes); an entry with kind 0 is free. */
static DBA_DB auswahl_db;
#define AUSWAHL_SIZE 260

DBAEXPORT int AUSWAHLDBA_Init(const char *file) { return rec_init(&auswahl_db, file, 0, AUSWAHL_SIZE, 0); }
DBAEXPORT int AUSWAHLDBA_GetSize(void) { return dba_count(&auswahl_db); }
DBAEXPORT BOOL32 AUSWAHLDBA_Lese(int id, void *rec) { return rec_read(&auswahl_db, id, rec); }

/* writes rec to the first free entry; its number, 0 on failure */
DBAEXPORT int AUSWAHLDBA_SchreibeNeu(const void *rec)
{
    if (!dba_is_init(&auswahl_db)) return 0;
    int nr = dba_find_free(&auswahl_db, 0, 4);
    return dba_write(&auswahl_db, nr, rec) ? nr : 0;
}
