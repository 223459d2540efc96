/* Stand-in for the record-file engine inside DBADll.dll: see engine.h. */
#include "engine.h"
#include <fcntl.h>
#include <unistd.h>
#include <string.h>
#include <stdlib.h>
#include <time.h>
#include <sys/stat.h>
#include <ctype.h>

void dba_strcpy(char *dst, int cap, const char *src)
{
    if (cap <= 0) return;
    if (!src) src = "";
    strncpy(dst, src, cap - 1);
    dst[cap - 1] = 0;
}

void dba_init(DBA_DB *db, const char *path, int header, int size)
{
    if (db->path[0] && path && strcmp(db->path, path) == 0 && db->size == size) return;
    if (db->fd > 0) close(db->fd);
    memset(db, 0, sizeof(*db));
    db->fd = -1;
    dba_strcpy(db->path, sizeof(db->path), path);
    db->header = header;
    db->size = size;
}

int dba_is_init(const DBA_DB *db) { return db->path[0] != 0; }

static int has_dbaheader(const DBA_DB *db) { return db->header >= (int)sizeof(DBAHEADER); }

int dba_open(DBA_DB *db)
{
    if (!dba_is_init(db)) return -1;
    if (db->fd > 0) { db->refs++; return db->fd; }
    int fd = open(db->path, O_RDWR);
    if (fd < 0) {
        fd = open(db->path, O_RDWR | O_CREAT, 0666);
        if (fd < 0) fd = -1;
        else if (db->header > 0) {
            char *h = calloc(1, db->header);
            if (has_dbaheader(db)) ((DBAHEADER *)h)->lastwrite = (int32_t)time(NULL);
            if (write(fd, h, db->header) != db->header) { /* left short: reads fail */ }
            free(h);
        }
    }
    if (fd < 0) return -1;
    if (fd == 0) { int d = dup(fd); close(fd); fd = d; } /* 0 would read as "closed"/IntPtr.Zero */
    db->fd = fd;
    db->refs = 1;
    return fd;
}

void dba_close(DBA_DB *db)
{
    if (db->fd <= 0) return;
    if (--db->refs > 0) return;
    close(db->fd);
    db->fd = -1;
    db->refs = 0;
}

/* opens for one call when closed; returns 1 if it did */
static int tmp_open(DBA_DB *db)
{
    if (db->fd > 0) return 0;
    return dba_open(db) > 0 ? 1 : -1;
}
static void tmp_close(DBA_DB *db, int t) { if (t == 1) dba_close(db); }

int dba_count(DBA_DB *db)
{
    struct stat st;
    if (db->size <= 0) return 0;
    if (db->fd > 0) { if (fstat(db->fd, &st)) return 0; }
    else if (stat(db->path, &st)) return 0;
    long n = ((long)st.st_size - db->header) / db->size - 1;
    return n > 0 ? (int)n : 0;
}

static off_t pos(DBA_DB *db, int i) { return (off_t)db->header + (off_t)db->size * i; }

int dba_read_block(DBA_DB *db, int start, void *buf, int count)
{
    if (start < 1 || count < 1) return 0;
    int t = tmp_open(db);
    if (t < 0) { memset(buf, 0, (size_t)db->size * count); return 0; }
    ssize_t want = (ssize_t)db->size * count;
    ssize_t r = pread(db->fd, buf, want, pos(db, start));
    tmp_close(db, t);
    if (r != want) { if (r < 0) r = 0; memset((char *)buf + r, 0, want - r); return 0; }
    return 1;
}

int dba_read(DBA_DB *db, int i, void *rec) { return dba_read_block(db, i, rec, 1); }

int dba_write_block(DBA_DB *db, int start, const void *buf, int count)
{
    if (start < 1 || count < 1) return 0;
    int t = tmp_open(db);
    if (t < 0) return 0;
    ssize_t want = (ssize_t)db->size * count;
    ssize_t w = pwrite(db->fd, buf, want, pos(db, start));
    dba_touch_header(db);
    tmp_close(db, t);
    return w == want;
}

int dba_write(DBA_DB *db, int i, const void *rec) { return dba_write_block(db, i, rec, 1); }

int dba_clear(DBA_DB *db, int i)
{
    void *z = calloc(1, db->size);
    int ok = dba_write(db, i, z);
    free(z);
    return ok;
}

int dba_read_header(DBA_DB *db, void *hdr, int n)
{
    memset(hdr, 0, n);
    if (n > db->header) n = db->header;
    int t = tmp_open(db);
    if (t < 0) return 0;
    ssize_t r = pread(db->fd, hdr, n, 0);
    tmp_close(db, t);
    return r == n;
}

int dba_write_header(DBA_DB *db, const void *hdr, int n)
{
    if (n > db->header) n = db->header;
    int t = tmp_open(db);
    if (t < 0) return 0;
    ssize_t w = pwrite(db->fd, hdr, n, 0);
    tmp_close(db, t);
    return w == n;
}

void dba_touch_header(DBA_DB *db)
{
    if (!has_dbaheader(db) || db->fd <= 0) return;
    int32_t now = (int32_t)time(NULL);
    if (pwrite(db->fd, &now, sizeof now, offsetof(DBAHEADER, lastwrite)) != sizeof now) { }
}

int dba_create(DBA_DB *db, int n, int version)
{
    int t = tmp_open(db);
    if (t < 0) return 0;
    int ok = 1;
    if (has_dbaheader(db)) {
        DBAHEADER h;
        dba_read_header(db, &h, sizeof h);
        h.lastwrite = (int32_t)time(NULL);
        h.anzahl = n;
        h.version = version;
        ok = dba_write_header(db, &h, sizeof h);
    }
    if (dba_count(db) < n) ok = ok && ftruncate(db->fd, pos(db, n + 1)) == 0;
    tmp_close(db, t);
    return ok;
}

int dba_rec_used(const void *rec, int off, int len)
{
    const unsigned char *p = (const unsigned char *)rec + off;
    for (int k = 0; k < len; k++) if (p[k]) return 1;
    return 0;
}

int dba_find_free(DBA_DB *db, int off, int len)
{
    int n = dba_count(db), found = n + 1;
    void *rec = malloc(db->size);
    int t = tmp_open(db);
    for (int i = 1; i <= n; i++) {
        if (dba_read(db, i, rec) && !dba_rec_used(rec, off, len)) { found = i; break; }
    }
    tmp_close(db, t);
    free(rec);
    return found;
}

int dba_find_used(DBA_DB *db, int after, int off, int len)
{
    int n = dba_count(db), found = 0;
    void *rec = malloc(db->size);
    int t = tmp_open(db);
    for (int i = after < 0 ? 1 : after + 1; i <= n; i++) {
        if (dba_read(db, i, rec) && dba_rec_used(rec, off, len)) { found = i; break; }
    }
    tmp_close(db, t);
    free(rec);
    return found;
}

int dba_each(DBA_DB *db, dba_each_cb cb, void *ctx)
{
    int n = dba_count(db), i;
    void *rec = malloc(db->size);
    int t = tmp_open(db);
    for (i = 1; i <= n; i++) {
        if (!dba_read(db, i, rec)) break;
        int r = cb(i, rec, ctx);
        if (r == 2) dba_write(db, i, rec);
        if (r == 0) break;
    }
    tmp_close(db, t);
    free(rec);
    return i;
}

static int lockop(DBA_DB *db, int i, short type)
{
    if (db->fd <= 0 || i < 1) return 0;
    struct flock fl;
    memset(&fl, 0, sizeof fl);
    fl.l_type = type;
    fl.l_whence = SEEK_SET;
    fl.l_start = pos(db, i);
    fl.l_len = db->size;
    return fcntl(db->fd, F_SETLK, &fl) == 0;
}

int dba_lock(DBA_DB *db, int i) { return lockop(db, i, F_WRLCK); }
int dba_unlock(DBA_DB *db, int i) { return lockop(db, i, F_UNLCK); }

void dba_size_and_name(DBA_DB *db, int32_t *n, char *out, int cap)
{
    if (n) *n = dba_count(db);
    if (out) dba_strcpy(out, cap, db->path);
}

int dba_version(DBA_DB *db)
{
    DBAHEADER h;
    if (!has_dbaheader(db) || !dba_read_header(db, &h, sizeof h)) return 0;
    return h.version;
}

void dba_strupr(char *dst, int cap, const char *src)
{
    dba_strcpy(dst, cap, src);
    for (; *dst; dst++) *dst = (char)toupper((unsigned char)*dst);
}

void dba_sibling(char *out, int cap, const char *path, const char *name)
{
    const char *s1 = strrchr(path, '/'), *s2 = strrchr(path, '\\');
    const char *slash = s1 > s2 ? s1 : s2;
    int dir = slash ? (int)(slash - path) + 1 : 0;
    if (dir >= cap) dir = cap - 1;
    memcpy(out, path, dir);
    dba_strcpy(out + dir, cap - dir, name);
}

DATUM dba_today(void)
{
    time_t t = time(NULL);
    struct tm tm;
    localtime_r(&t, &tm);
    return (DATUM)(((tm.tm_year + 1900 - 1980) * 16 + tm.tm_mon + 1) * 32 + tm.tm_mday);
}

void dba_addline(char *out, int cap, const char *line)
{
    if (!line || !*line) return;
    size_t n = strlen(out);
    if (n && n + 2 < (size_t)cap) { strcat(out, "\r\n"); n += 2; }
    if (n < (size_t)cap) dba_strcpy(out + n, cap - (int)n, line);
}
