/* Stand-in for DBADll.dll (see ../DBADll.c): the feature lists (Mmlib), one record file per
   MERKMALTYPE 0..11 with a DBAHEADER and MM_MERKMAL records. */
#define MM_TYPES 12

#pragma pack(push, 1)
typedef struct {
    char mmkurz[5];
    char mmtext[25];
    int16_t used;
} MM_MERKMAL;
#pragma pack(pop)

static DBA_DB mm_db[MM_TYPES];
static int mm_max[MM_TYPES]; /* configured number of entries, 0 = the file's */

static DBA_DB *mm(int typ) { return typ >= 0 && typ < MM_TYPES ? &mm_db[typ] : NULL; }

DBAEXPORT int MMLIB_Init(int typ, int size, const char *file)
{
    if (!mm(typ)) return 0;
    mm_max[typ] = size;
    return rec_init(mm(typ), file, REC_HEADER, sizeof(MM_MERKMAL), size);
}

DBAEXPORT intptr_t MMLIB_OeffneDatenbank(int typ) { return mm(typ) ? rec_open(mm(typ)) : 0; }
DBAEXPORT void MMLIB_SchliesseDatenbank(int typ) { if (mm(typ)) dba_close(mm(typ)); }
DBAEXPORT int MMLIB_GetSize(int typ) { return mm(typ) ? dba_count(mm(typ)) : 0; }
DBAEXPORT BOOL32 MMLIB_LeseMerkmal(int typ, int nr, MM_MERKMAL *m) { return mm(typ) && rec_read(mm(typ), nr, m); }
DBAEXPORT BOOL32 MMLIB_SchreibeMerkmal(int typ, int nr, const MM_MERKMAL *m) { return mm(typ) && rec_write(mm(typ), nr, m); }
DBAEXPORT BOOL32 MMLIB_MerkmalLoeschen(int typ, int nr) { return mm(typ) && dba_is_init(mm(typ)) && nr >= 1 && nr <= dba_count(mm(typ)) && dba_clear(mm(typ), nr); }
DBAEXPORT BOOL32 MMLIB_ReadHeader(int typ, DBAHEADER *h) { return mm(typ) && dba_read_header(mm(typ), h, sizeof *h); }
DBAEXPORT BOOL32 MMLIB_WriteHeader(int typ, const DBAHEADER *h) { return mm(typ) && dba_write_header(mm(typ), h, sizeof *h); }
DBAEXPORT BOOL32 MMLIB_LockMerkmal(int typ, int nr) { return mm(typ) && dba_lock(mm(typ), nr); }
DBAEXPORT BOOL32 MMLIB_UnlockMerkmal(int typ, int nr) { return mm(typ) && dba_unlock(mm(typ), nr); }

/* writes m (marked used) to the first free entry; 0 when the list is full */
DBAEXPORT int MMLIB_MerkmalAnlegen(int typ, MM_MERKMAL *m)
{
    if (!mm(typ) || !dba_is_init(mm(typ))) return 0;
    int nr = dba_find_free(mm(typ), offsetof(MM_MERKMAL, used), sizeof m->used);
    if (mm_max[typ] > 0 && nr > mm_max[typ]) return 0;
    if (!m->used) m->used = 1;
    return dba_write(mm(typ), nr, m) ? nr : 0;
}

typedef struct { const char *kurz; MM_MERKMAL *m; int found; } mm_search;

static int mm_search_cb(int i, void *rec, void *ctx)
{
    mm_search *s = ctx;
    MM_MERKMAL *m = rec;
    if (!m->used || strncasecmp(m->mmkurz, s->kurz, sizeof m->mmkurz) != 0) return 1;
    *s->m = *m;
    s->found = i;
    return 0;
}

/* number of the first used entry with short text kurz (case ignored), 0 if there is none */
DBAEXPORT int MMLIB_SucheMerkmalKurztext(int typ, const char *kurz, MM_MERKMAL *m)
{
    mm_search s = { kurz ? kurz : "", m, 0 };
    if (!mm(typ) || !dba_is_init(mm(typ))) return 0;
    dba_each(mm(typ), mm_search_cb, &s);
    return s.found;
}
