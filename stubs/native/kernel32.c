/*
 * Stand-in for the parts of Windows' kernel32.dll that the libraries call, for Linux under Mono.
 * Directory.Build.targets builds it into libkernel32.so beside the assemblies; Mono finds it for
 * DllImport("kernel32") by adding "lib"/".so". The code imports "kernel32", since Mono maps
 * "kernel32.dll" to its own few built-ins.
 *  - GetPrivateProfileStringA/W, WritePrivateProfileStringA/W: real INI file read/write with the
 *    Win32 rules (case-insensitive section and key names, trimmed values, surrounding quotes
 *    removed, a missing key copies the default, the return value is the count of characters
 *    copied, a NULL value deletes the key and a NULL key the section). The W forms take UTF-16;
 *    the file is single-byte text (Latin-1), as Windows writes it in an ANSI code page.
 *  - GetCurrentThreadId: the Linux thread id.
 *  - ReadFile: read() on the file descriptor behind a Mono file handle.
 *  - SetDllDirectoryA/W, LoadLibraryA/W, FreeLibrary: dlopen/dlclose; "X.dll" is looked up as
 *    libX.so in the directory set before, then on the normal search path.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/syscall.h>
#include <unistd.h>

typedef uint16_t WCHAR;

static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long len = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *buf = malloc(len + 1);
    len = (long)fread(buf, 1, len, f);
    buf[len] = 0;
    fclose(f);
    return buf;
}

static void trim(const char **s, size_t *len)
{
    while (*len && (**s == ' ' || **s == '\t')) { (*s)++; (*len)--; }
    while (*len && strchr(" \t\r\n", (*s)[*len - 1])) (*len)--;
}

/* -1: no section header; 1: header of section app; 0: header of another section */
static int section_match(const char *line, size_t len, const char *app)
{
    trim(&line, &len);
    if (!len || line[0] != '[')
        return -1;
    const char *end = memchr(line, ']', len);
    const char *name = line + 1;
    size_t n = (end ? end : line + len) - name;
    trim(&name, &n);
    return n == strlen(app) && strncasecmp(name, app, n) == 0;
}

/* 1 when the line is "key=value" for key; value and vlen receive the trimmed value */
static int key_match(const char *line, size_t len, const char *key, const char **value, size_t *vlen)
{
    const char *eq = memchr(line, '=', len);
    if (!eq)
        return 0;
    const char *k = key, *name = line;
    size_t kl = strlen(key), klen = eq - line;
    trim(&k, &kl);
    trim(&name, &klen);
    if (klen != kl || strncasecmp(name, k, kl) != 0)
        return 0;
    *value = eq + 1;
    *vlen = len - (eq + 1 - line);
    trim(value, vlen);
    return 1;
}

static uint32_t get_string(const char *app, const char *key, const char *def, char *out, uint32_t size, const char *file)
{
    if (!out || !size)
        return 0;
    char *data = read_all(file);
    const char *found = NULL;
    size_t flen = 0;
    if (data && app && key) {
        int in = 0;
        for (char *line = data; line && !found;) {
            char *next = strchr(line, '\n');
            size_t len = next ? (size_t)(next - line) : strlen(line);
            int s = section_match(line, len, app);
            if (s >= 0)
                in = s;
            else if (in)
                key_match(line, len, key, &found, &flen);
            line = next ? next + 1 : NULL;
        }
    }
    if (found) {
        if (flen >= 2 && (found[0] == '"' || found[0] == '\'') && found[flen - 1] == found[0]) {
            found++;
            flen -= 2;
        }
    } else {
        found = def ? def : "";
        flen = strlen(found);
        while (flen && found[flen - 1] == ' ')
            flen--;
    }
    if (flen > size - 1)
        flen = size - 1;
    memcpy(out, found, flen);
    out[flen] = 0;
    free(data);
    return (uint32_t)flen;
}

static int ends_with_newline(FILE *m, char **out, size_t *outlen)
{
    fflush(m);
    return *outlen == 0 || (*out)[*outlen - 1] == '\n';
}

static int write_string(const char *app, const char *key, const char *value, const char *file)
{
    if (!app || !file)
        return 0;
    char *data = read_all(file);
    char *out = NULL;
    size_t outlen = 0;
    FILE *m = open_memstream(&out, &outlen);
    int in = 0, seen = 0, done = !key || !value;
    for (char *line = data; line && *line;) {
        char *next = strchr(line, '\n');
        size_t len = next ? (size_t)(next - line + 1) : strlen(line);
        const char *v;
        size_t vlen;
        int s = section_match(line, len, app);
        if (s >= 0) {
            if (in && !done) {
                fprintf(m, "%s=%s\r\n", key, value);
                done = 1;
            }
            in = s;
            seen |= s;
        } else if (in && key && key_match(line, len, key, &v, &vlen)) {
            if (value)
                fprintf(m, "%s=%s\r\n", key, value);
            done = 1;
            line += len;
            continue;
        }
        if (!(in && !key))
            fwrite(line, 1, len, m);
        line += len;
    }
    if (!done) {
        if (!ends_with_newline(m, &out, &outlen))
            fputs("\r\n", m);
        if (!seen)
            fprintf(m, "[%s]\r\n", app);
        fprintf(m, "%s=%s\r\n", key, value);
    }
    fclose(m);
    free(data);
    FILE *f = fopen(file, "wb");
    int ok = f && fwrite(out, 1, outlen, f) == outlen;
    if (f)
        ok &= fclose(f) == 0;
    free(out);
    return ok;
}

/* UTF-16 to single-byte text (Latin-1; other characters become '?') */
static char *narrow(const WCHAR *w)
{
    if (!w)
        return NULL;
    size_t n = 0;
    while (w[n])
        n++;
    char *s = malloc(n + 1);
    for (size_t i = 0; i < n; i++)
        s[i] = w[i] < 256 ? (char)w[i] : '?';
    s[n] = 0;
    return s;
}

/* UTF-16 to UTF-8, for file names */
static char *utf8(const WCHAR *w)
{
    if (!w)
        return NULL;
    size_t n = 0;
    while (w[n])
        n++;
    char *s = malloc(n * 3 + 1), *p = s;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 0x3F); *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return s;
}

uint32_t GetPrivateProfileStringA(const char *app, const char *key, const char *def, char *out, uint32_t size, const char *file)
{
    return get_string(app, key, def, out, size, file);
}

uint32_t GetPrivateProfileStringW(const WCHAR *app, const WCHAR *key, const WCHAR *def, WCHAR *out, uint32_t size, const WCHAR *file)
{
    char *a = narrow(app), *k = narrow(key), *d = narrow(def), *f = utf8(file), *buf = malloc(size ? size : 1);
    uint32_t n = get_string(a, k, d, buf, size, f);
    for (uint32_t i = 0; size && i <= n; i++)
        out[i] = (unsigned char)buf[i];
    free(a); free(k); free(d); free(f); free(buf);
    return n;
}

int WritePrivateProfileStringA(const char *app, const char *key, const char *value, const char *file)
{
    return write_string(app, key, value, file);
}

int WritePrivateProfileStringW(const WCHAR *app, const WCHAR *key, const WCHAR *value, const WCHAR *file)
{
    char *a = narrow(app), *k = narrow(key), *v = narrow(value), *f = utf8(file);
    int ok = write_string(a, k, v, f);
    free(a); free(k); free(v); free(f);
    return ok;
}

uint32_t GetCurrentThreadId(void)
{
    return (uint32_t)syscall(SYS_gettid);
}

int ReadFile(intptr_t handle, void *buffer, uint32_t count, uint32_t *bytesRead, intptr_t overlapped)
{
    ssize_t n = read((int)handle, buffer, count);
    *bytesRead = n < 0 ? 0 : (uint32_t)n;
    return n >= 0;
}

static char dll_directory[4096];

int SetDllDirectoryA(const char *dir)
{
    snprintf(dll_directory, sizeof dll_directory, "%s", dir ? dir : "");
    return 1;
}

int SetDllDirectoryW(const WCHAR *dir)
{
    char *d = utf8(dir);
    int ok = SetDllDirectoryA(d);
    free(d);
    return ok;
}

void *LoadLibraryA(const char *name)
{
    void *h = dlopen(name, RTLD_NOW);
    if (h || !name)
        return h;
    const char *base = name;
    for (const char *p = name; *p; p++)
        if (*p == '/' || *p == '\\')
            base = p + 1;
    size_t n = strlen(base);
    if (n > 4 && strcasecmp(base + n - 4, ".dll") == 0)
        n -= 4;
    char path[8192];
    snprintf(path, sizeof path, "%s%slib%.*s.so", dll_directory, *dll_directory ? "/" : "", (int)n, base);
    return dlopen(path, RTLD_NOW);
}

void *LoadLibraryW(const WCHAR *name)
{
    char *n = utf8(name);
    void *h = LoadLibraryA(n);
    free(n);
    return h;
}

int FreeLibrary(void *handle)
{
    return handle && dlclose(handle) == 0;
}
