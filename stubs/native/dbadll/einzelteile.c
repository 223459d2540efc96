/* Stand-in for the single-part part of DBADll.dll (DATABASE_*): parts in EINZELTEILE.DBA (ident =
   record number), chained per article (avorgaenger/anachfolger), per designation (bvorgaenger/
   bnachfolger) and per customer (kvorgaenger/knachfolger, head in KUNDE.kettenanfang of kunden.c);
   stock transactions change the part record. */
#include "engine.h"
#include <string.h>

static DBA_DB teile;
static int teile_anzahl;

/* one chain: offsets of its key and links in EINZELTEIL */
typedef struct { size_t key, vor, nach; int kunde; } KETTE;
static const KETTE ART = { offsetof(EINZELTEIL, artikel), offsetof(EINZELTEIL, avorgaenger), offsetof(EINZELTEIL, anachfolger), 0 };
static const KETTE BEZ = { offsetof(EINZELTEIL, bezeichnung), offsetof(EINZELTEIL, bvorgaenger), offsetof(EINZELTEIL, bnachfolger), 0 };
static const KETTE KUND = { offsetof(EINZELTEIL, knr), offsetof(EINZELTEIL, kvorgaenger), offsetof(EINZELTEIL, knachfolger), 1 };
#define FLD(e, off) (*(int32_t *)((char *)(e) + (off)))

static int kette_add(const KETTE *k, int id, EINZELTEIL *e)
{
    EINZELTEIL t;
    int key = FLD(e, k->key);
    FLD(e, k->vor) = FLD(e, k->nach) = 0;
    if (key <= 0) return 0;
    if (k->kunde) { /* in front of the customer's chain */
        KUNDE ku;
        if (!dba_read(&kunden, key, &ku)) return 0;
        if (ku.kettenanfang > 0 && ku.kettenanfang != id && dba_read(&teile, ku.kettenanfang, &t)) {
            FLD(e, k->nach) = ku.kettenanfang;
            FLD(&t, k->vor) = id;
            dba_write(&teile, ku.kettenanfang, &t);
        }
        ku.kettenanfang = id;
        if (!dba_write(&kunden, key, &ku)) return 0;
    } else { /* behind the last part with the same key */
        int n = dba_count(&teile);
        for (int j = 1; j <= n; j++)
            if (j != id && dba_read(&teile, j, &t) && (t.flags & ET_BENUTZT) && FLD(&t, k->key) == key && FLD(&t, k->nach) == 0) {
                FLD(&t, k->nach) = id;
                FLD(e, k->vor) = j;
                dba_write(&teile, j, &t);
                break;
            }
    }
    return 1;
}

static int kette_remove(const KETTE *k, EINZELTEIL *e)
{
    EINZELTEIL t;
    int vor = FLD(e, k->vor), nach = FLD(e, k->nach);
    if (vor > 0 && dba_read(&teile, vor, &t)) { FLD(&t, k->nach) = nach; dba_write(&teile, vor, &t); }
    if (nach > 0 && dba_read(&teile, nach, &t)) { FLD(&t, k->vor) = vor; dba_write(&teile, nach, &t); }
    if (k->kunde && vor <= 0 && FLD(e, k->key) > 0) {
        KUNDE ku;
        if (dba_read(&kunden, FLD(e, k->key), &ku)) { ku.kettenanfang = nach; dba_write(&kunden, FLD(e, k->key), &ku); }
    }
    FLD(e, k->vor) = FLD(e, k->nach) = 0;
    return 1;
}

void DATABASE_Init(int anzahl, const char *name) { teile_anzahl = anzahl; dba_init(&teile, name, sizeof(DBAHEADER), sizeof(EINZELTEIL)); }
intptr_t DATABASE_OeffneDatenbank(void) { int fd = dba_open(&teile); return fd > 0 ? fd : 0; }
void DATABASE_SchliesseDatenbank(void) { dba_close(&teile); }
void DATABASE_ReadDBAHeader(intptr_t h, DBAHEADER *hd) { (void)h; dba_read_header(&teile, hd, sizeof *hd); }
void DATABASE_WriteDBAHeader(intptr_t h, const DBAHEADER *hd) { (void)h; dba_write_header(&teile, hd, sizeof *hd); }
void DATABASE_GetSizeAndName(int32_t *n, char *name) { dba_size_and_name(&teile, n, name, 260); }
int DATABASE_Version(void) { return dba_version(&teile); }
int DATABASE_FilePos(int id) { return teile.header + teile.size * id; }
void DATABASE_ClearEinzelteil(EINZELTEIL *e) { memset(e, 0, sizeof *e); }

BOOL32 DATABASE_LeseEinzelteil(int id, EINZELTEIL *e) { return dba_read(&teile, id, e); }
BOOL32 DATABASE_ReadEinzelteil(int id, EINZELTEIL *e) { return dba_read(&teile, id, e); }
BOOL32 DATABASE_WriteEinzelteil(int id, const EINZELTEIL *e) { return dba_write(&teile, id, e); }
BOOL32 DATABASE_GetEinzelteil(int id, EINZELTEIL *e) { return dba_read(&teile, id, e) && (e->flags & ET_BENUTZT); }
BOOL32 DATABASE_GueltigesEinzelteil(int id, const EINZELTEIL *e) { return id >= 1 && id <= dba_count(&teile) && (e->flags & ET_BENUTZT); }

BOOL32 DATABASE_LockEinzelteil(int id)
{
    if (dba_open(&teile) <= 0) return 0;
    if (dba_lock(&teile, id)) return 1;
    dba_close(&teile);
    return 0;
}
BOOL32 DATABASE_UnlockEinzelteil(int id)
{
    if (!dba_unlock(&teile, id)) return 0;
    dba_close(&teile);
    return 1;
}

#define FLAGTEST(name, expr) BOOL32 DATABASE_Einzelteil_ist_##name(const EINZELTEIL *e) { return (expr) != 0; }
FLAGTEST(benutzt, e->flags & ET_BENUTZT)
FLAGTEST(nicht_benutzt, !(e->flags & ET_BENUTZT))
FLAGTEST(verkauft, e->flags & ET_VERKAUFT)
FLAGTEST(nicht_verkauft, !(e->flags & ET_VERKAUFT))
FLAGTEST(Retoure, e->flags & ET_RETOURE)
FLAGTEST(keine_Retoure, !(e->flags & ET_RETOURE))
FLAGTEST(EAN_codiert, e->flags & ET_EANCODED)
FLAGTEST(nicht_EAN_codiert, !(e->flags & ET_EANCODED))
FLAGTEST(Menge, e->flags & ET_MENGENWARE)
FLAGTEST(keine_Menge, !(e->flags & ET_MENGENWARE))
FLAGTEST(EANMENGENTEIL, (e->flags & (ET_EANCODED | ET_MENGENWARE)) == (ET_EANCODED | ET_MENGENWARE))
FLAGTEST(kein_EANMENGENTEIL, (e->flags & (ET_EANCODED | ET_MENGENWARE)) != (ET_EANCODED | ET_MENGENWARE))

int DATABASE_GetMenge(const EINZELTEIL *e) { return (e->flags & ET_MENGENWARE) ? e->menge : 1; }

BOOL32 DATABASE_AddETtoARTKette(int id, EINZELTEIL *e) { return kette_add(&ART, id, e) && dba_write(&teile, id, e); }
BOOL32 DATABASE_AddETtoBEZKette(int id, EINZELTEIL *e) { return kette_add(&BEZ, id, e) && dba_write(&teile, id, e); }
BOOL32 DATABASE_AddETtoKUNDKette(int id, EINZELTEIL *e) { return kette_add(&KUND, id, e); }
BOOL32 DATABASE_RemoveETfromARTKette(EINZELTEIL *e) { return kette_remove(&ART, e); }
BOOL32 DATABASE_RemoveETfromBEZKette(EINZELTEIL *e) { return kette_remove(&BEZ, e); }
BOOL32 DATABASE_RemoveETfromKUNDKette(EINZELTEIL *e) { return kette_remove(&KUND, e); }

BOOL32 DATABASE_EinzelteilAuszeigern(EINZELTEIL *e)
{
    kette_remove(&ART, e);
    kette_remove(&BEZ, e);
    if (e->knr > 0) kette_remove(&KUND, e);
    return 1;
}

BOOL32 DATABASE_EinzelteilEinzeigern(int id, EINZELTEIL *e)
{
    kette_add(&ART, id, e);
    kette_add(&BEZ, id, e);
    if (e->knr > 0) kette_add(&KUND, id, e);
    return dba_write(&teile, id, e);
}

int DATABASE_FreieIdentnummer(void) { return dba_find_free(&teile, offsetof(EINZELTEIL, flags), 2); }

int DATABASE_NeuesTeilMitID(int id, EINZELTEIL *e)
{
    EINZELTEIL alt;
    if (id < 1 || (dba_read(&teile, id, &alt) && (alt.flags & ET_BENUTZT))) return 0;
    e->flags |= ET_BENUTZT;
    if (!e->eingangstag) e->eingangstag = dba_today();
    return DATABASE_EinzelteilEinzeigern(id, e) ? id : 0;
}

int DATABASE_NeuesTeil(EINZELTEIL *e) { return DATABASE_NeuesTeilMitID(DATABASE_FreieIdentnummer(), e); }

BOOL32 DATABASE_AltesTeilLoeschen(int id)
{
    EINZELTEIL e;
    if (!dba_read(&teile, id, &e) || !(e.flags & ET_BENUTZT)) return 0;
    DATABASE_EinzelteilAuszeigern(&e);
    return dba_clear(&teile, id);
}

/* reads the part of a transaction; 0 if it is no used part */
static int teil(int id, EINZELTEIL *e) { return dba_read(&teile, id, e) && (e->flags & ET_BENUTZT); }

BOOL32 DATABASE_EinzelteilVerkaufen(const ET_VERKAUFSSATZ *v)
{
    EINZELTEIL e;
    if (!teil(v->identnummer, &e) || (e.flags & ET_VERKAUFT)) return 0;
    if (e.flags & ET_MENGENWARE) {
        e.menge -= v->menge;
        if (e.menge > 0) return dba_write(&teile, v->identnummer, &e);
    }
    e.flags = (uint16_t)((e.flags & ~ET_ZAHLUNGSARTEN) | ET_VERKAUFT | (v->zahlungsart & ET_ZAHLUNGSARTEN));
    e.ivk = v->ivk;
    e.verkaeufer = v->verkaeufer;
    e.verkaufstag = v->verkaufstag ? v->verkaufstag : dba_today();
    if (v->filiale) e.filiale = v->filiale;
    e.knr = v->knr;
    if (e.knr > 0) kette_add(&KUND, v->identnummer, &e);
    return dba_write(&teile, v->identnummer, &e);
}

BOOL32 DATABASE_EinzelteilUmtauschen(const ET_BEWEGUNGSSATZ *b, int uhrzeit)
{
    EINZELTEIL e;
    (void)uhrzeit;
    if (!teil(b->identnummer, &e) || !(e.flags & ET_VERKAUFT)) return 0;
    if (e.knr > 0) kette_remove(&KUND, &e);
    e.flags &= (uint16_t)~(ET_VERKAUFT | ET_ZAHLUNGSARTEN);
    e.knr = 0;
    e.ivk = 0;
    e.letzterumtauschtag = b->datum ? b->datum : dba_today();
    return dba_write(&teile, b->identnummer, &e);
}

BOOL32 DATABASE_EinzelteilRetournieren(const ET_BEWEGUNGSSATZ *b, BOOL32 echt)
{
    EINZELTEIL e;
    if (!teil(b->identnummer, &e)) return 0;
    if (echt) return DATABASE_AltesTeilLoeschen(b->identnummer);
    e.flags |= ET_RETOURE;
    return dba_write(&teile, b->identnummer, &e);
}

BOOL32 DATABASE_EinzelteilUmlagern(const ET_BEWEGUNGSSATZ *b)
{
    EINZELTEIL e;
    if (!teil(b->identnummer, &e)) return 0;
    e.filiale = b->nachfiliale;
    return dba_write(&teile, b->identnummer, &e);
}

BOOL32 DATABASE_EinzelteilInventarisieren(const ET_BEWEGUNGSSATZ *b)
{
    EINZELTEIL e;
    if (!teil(b->identnummer, &e)) return 0;
    e.flags |= ET_INVENTUR;
    if (e.flags & ET_MENGENWARE) e.menge = b->menge;
    return dba_write(&teile, b->identnummer, &e);
}

static int menge(const ET_BEWEGUNGSSATZ *b, int setzen)
{
    EINZELTEIL e;
    if (!teil(b->identnummer, &e) || !(e.flags & ET_MENGENWARE)) return 0;
    e.menge = setzen ? b->menge : e.menge + b->menge;
    return dba_write(&teile, b->identnummer, &e);
}
BOOL32 DATABASE_EinzelteilMengeAendern(const ET_BEWEGUNGSSATZ *b) { return menge(b, 0); }
BOOL32 DATABASE_EinzelteilMengeSetzen(const ET_BEWEGUNGSSATZ *b) { return menge(b, 1); }

BOOL32 DATABASE_EinzelteilWertAendern(const ET_WERTAENDERSATZ *w)
{
    EINZELTEIL e;
    if (!teil(w->identnummer, &e)) return 0;
    if (w->flags & 0x000E) e.ek = w->ek;   /* EK1, EK2, Euro-EK */
    if (w->flags & 0x0070) e.svk = w->svk; /* SVK1, SVK2, Euro-SVK */
    return dba_write(&teile, w->identnummer, &e);
}

/* the unsold parts of the same article take the target price of this part */
BOOL32 DATABASE_EinzelteilPreisanpassungAnArtikel(int id)
{
    EINZELTEIL e, t;
    if (!teil(id, &e)) return 0;
    int n = dba_count(&teile);
    for (int j = 1; j <= n; j++)
        if (j != id && teil(j, &t) && t.artikel == e.artikel && !(t.flags & ET_VERKAUFT) && t.svk != e.svk) {
            t.svk = e.svk;
            dba_write(&teile, j, &t);
        }
    return 1;
}

BOOL32 DATABASE_ErweitereDatenbank(SHOWLONGMETHODE cb, int von, int bis)
{
    if (bis < von || !dba_create(&teile, bis, dba_version(&teile))) return 0;
    for (int i = von; cb && i <= bis; i++) cb(i);
    return 1;
}

BOOL32 DATABASE_CreateDatenbank(SHOWLONGMETHODE cb) { return DATABASE_ErweitereDatenbank(cb, 1, teile_anzahl > 0 ? teile_anzahl : 1); }
