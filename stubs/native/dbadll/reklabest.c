/* Stand-in for the order/claim/agent address part of DBADll.dll (ReklaBestDBA_*): one Init with the
   order address file (BESTADR.DBA); the claim (REKLAADR.DBA) and agent (VERTADR.DBA) files lie beside
   it. One record per supplier and goods group; a supplier's records are chained over next. */
#include "engine.h"
#include <string.h>

static DBA_DB reklabest[3];

static DBA_DB *rb_db(int t) { return t >= 0 && t < 3 ? &reklabest[t] : &reklabest[0]; }

int ReklaBestDBA_Init(const char *f)
{
    static const char *namen[3] = { "BESTADR.DBA", "REKLAADR.DBA", "VERTADR.DBA" };
    char p[260];
    dba_init(&reklabest[0], f, sizeof(DBAHEADER), sizeof(REKLABEST));
    for (int t = 1; t < 3; t++) {
        dba_sibling(p, sizeof p, f, namen[t]);
        dba_init(&reklabest[t], p, sizeof(DBAHEADER), sizeof(REKLABEST));
    }
    return 1;
}

void ReklaBestDBA_Clear(REKLABEST *r) { memset(r, 0, sizeof *r); }
int ReklaBestDBA_GetMAX(int t) { return dba_count(rb_db(t)); }
void ReklaBestDBA_GetSizeAndName(int32_t *n, char *name, int t) { dba_size_and_name(rb_db(t), n, name, 260); }
int ReklaBestDBA_GetVersion(int t) { return dba_version(rb_db(t)); }
BOOL32 ReklaBestDBA_Lese(int id, REKLABEST *r, int t) { return dba_read(rb_db(t), id, r); }
BOOL32 ReklaBestDBA_Schreibe(int id, const REKLABEST *r, int t) { return dba_write(rb_db(t), id, r); }
int ReklaBestDBA_NextFree(int t) { return dba_find_free(rb_db(t), offsetof(REKLABEST, flags), 2); }

int ReklaBestDBA_New(int t)
{
    REKLABEST r;
    int id = ReklaBestDBA_NextFree(t);
    memset(&r, 0, sizeof r);
    r.flags = 1;
    r.refN = id;
    return dba_write(rb_db(t), id, &r) ? id : 0;
}

/* record of supplier and goods group; 0 when there is none */
static int rb_suchen(int lief, int wg, REKLABEST *r, int t)
{
    int n = dba_count(rb_db(t));
    for (int i = 1; i <= n; i++)
        if (dba_read(rb_db(t), i, r) && (r->flags & 1) && r->lLieferantID == lief && r->lWarengruppenID == wg) return i;
    return 0;
}

BOOL32 ReklaBestDBA_Suchen(int lief, int wg, int32_t *id, int t)
{
    REKLABEST r;
    *id = rb_suchen(lief, wg, &r, t);
    return *id > 0;
}

/* the address of the goods group, else the supplier's general one (goods group 0) */
BOOL32 ReklaBestDBA_ReklBestDatenLesen(int lief, int wg, REKLABEST *r, int t)
{
    return rb_suchen(lief, wg, r, t) > 0 || (wg != 0 && rb_suchen(lief, 0, r, t) > 0);
}

/* unlinks record id from its supplier's chain and clears it */
BOOL32 ReklaBestDBA_Loesche(int id, int t)
{
    REKLABEST r, o;
    DBA_DB *db = rb_db(t);
    if (!dba_read(db, id, &r)) return 0;
    int n = dba_count(db);
    for (int i = 1; i <= n; i++)
        if (dba_read(db, i, &o) && (o.flags & 1) && o.next == id) { o.next = r.next; dba_write(db, i, &o); }
    return dba_clear(db, id);
}

BOOL32 ReklaBestDBA_ReklBestDatenLoeschen(int lief, int wg, int t)
{
    REKLABEST r;
    int id = rb_suchen(lief, wg, &r, t);
    return id > 0 && ReklaBestDBA_Loesche(id, t);
}

BOOL32 ReklaBestDBA_LieferantenLoeschen(int lief, int t)
{
    REKLABEST r;
    int n = dba_count(rb_db(t));
    for (int i = 1; i <= n; i++)
        if (dba_read(rb_db(t), i, &r) && (r.flags & 1) && r.lLieferantID == lief) dba_clear(rb_db(t), i);
    return 1;
}

/* writes the address of supplier and goods group, a new record at the end of the supplier's chain if needed */
void ReklaBestDBA_ReklBestDatenUpdate(int lief, int wg, const REKLABEST *r, int t)
{
    REKLABEST neu = *r, o;
    DBA_DB *db = rb_db(t);
    int id = rb_suchen(lief, wg, &o, t);
    if (id > 0) neu.next = o.next;
    else {
        int n = dba_count(db);
        id = ReklaBestDBA_NextFree(t);
        neu.next = 0;
        for (int i = 1; i <= n; i++)
            if (i != id && dba_read(db, i, &o) && (o.flags & 1) && o.lLieferantID == lief && o.next == 0) { o.next = id; dba_write(db, i, &o); break; }
    }
    neu.flags |= 1;
    neu.lLieferantID = lief;
    neu.lWarengruppenID = wg;
    neu.refN = id;
    dba_write(db, id, &neu);
}

typedef int32_t (*REKLABESTMETHODE)(int32_t, REKLABEST *);
static int rb_each(int i, void *rec, void *ctx) { return !(((REKLABEST *)rec)->flags & 1) || ((REKLABESTMETHODE)ctx)(i, rec) ? 1 : 0; }
void ReklaBestDBA_MitAllen(REKLABESTMETHODE cb, int t) { dba_each(rb_db(t), rb_each, (void *)cb); }
