/* Stand-in for the kernel32.dll calls BRISANEX.Base makes: LoadLibrary/GetProcAddress/FreeLibrary
 * (CryptHelper, handles are small ints as the code keeps them in an int) over dlopen, and the
 * private-profile (ini file) string calls (IniFileHelper), UTF-16 in and out, files kept in UTF-8.
 * Windows paths are mapped as the code passes them: '\' becomes '/', a drive letter is dropped. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *map_path(const char *p)
{
    if (p[0] && p[1] == ':') p += 2;
    char *r = strdup(p);
    for (char *c = r; *c; c++) if (*c == '\\') *c = '/';
    return r;
}

static void *libs[256];

int LoadLibrary(const char *name)
{
    if (!name) return 0;
    char *p = map_path(name), local[4096];
    void *h = dlopen(p, RTLD_NOW);
    if (!h && !strchr(p, '/')) { snprintf(local, sizeof local, "./%s", p); h = dlopen(local, RTLD_NOW); }
    free(p);
    if (!h) return 0;
    for (int i = 1; i < 256; i++) if (!libs[i]) { libs[i] = h; return i; }
    dlclose(h);
    return 0;
}

void *GetProcAddress(int h, const char *name)
{
    return h > 0 && h < 256 && libs[h] ? dlsym(libs[h], name) : NULL;
}

int FreeLibrary(int h)
{
    if (h <= 0 || h >= 256 || !libs[h]) return 0;
    dlclose(libs[h]);
    libs[h] = NULL;
    return 1;
}

/* ---- private profile strings ---- */

static char *to8(const uint16_t *s)
{
    if (!s) return NULL;
    size_t n = 0;
    while (s[n]) n++;
    char *r = malloc(n * 3 + 1), *o = r;
    for (size_t i = 0; i < n; i++)
    {
        unsigned c = s[i];
        if (c < 0x80) *o++ = (char)c;
        else if (c < 0x800) { *o++ = (char)(0xC0 | c >> 6); *o++ = (char)(0x80 | (c & 63)); }
        else { *o++ = (char)(0xE0 | c >> 12); *o++ = (char)(0x80 | (c >> 6 & 63)); *o++ = (char)(0x80 | (c & 63)); }
    }
    *o = 0;
    return r;
}

/* UTF-8 text of n bytes to UTF-16, at most max units; returns units written */
static int to16(const char *s, size_t n, uint16_t *out, int max)
{
    int k = 0;
    for (size_t i = 0; i < n && k < max;)
    {
        unsigned char c = (unsigned char)s[i];
        unsigned v = c;
        if (c >= 0xE0 && i + 2 < n) { v = (c & 15) << 12 | (s[i + 1] & 63) << 6 | (s[i + 2] & 63); i += 3; }
        else if (c >= 0xC0 && i + 1 < n) { v = (c & 31) << 6 | (s[i + 1] & 63); i += 2; }
        else i++;
        out[k++] = (uint16_t)v;
    }
    return k;
}

typedef struct { char **line; int n; } Ini;

static void load(Ini *ini, const char *file)
{
    ini->line = NULL;
    ini->n = 0;
    FILE *f = fopen(file, "rb");
    if (!f) return;
    char buf[8192];
    while (fgets(buf, sizeof buf, f))
    {
        buf[strcspn(buf, "\r\n")] = 0;
        ini->line = realloc(ini->line, sizeof(char *) * (ini->n + 1));
        ini->line[ini->n++] = strdup(buf);
    }
    fclose(f);
}

static void drop(Ini *ini)
{
    for (int i = 0; i < ini->n; i++) free(ini->line[i]);
    free(ini->line);
}

/* trimmed copy of s[0..n) */
static char *trim(const char *s, size_t n)
{
    while (n && isspace((unsigned char)*s)) { s++; n--; }
    while (n && isspace((unsigned char)s[n - 1])) n--;
    char *r = malloc(n + 1);
    memcpy(r, s, n);
    r[n] = 0;
    return r;
}

static char *section_of(const char *l)
{
    char *t = trim(l, strlen(l)), *e = strchr(t, ']');
    if (t[0] != '[' || !e) { free(t); return NULL; }
    char *r = trim(t + 1, e - t - 1);
    free(t);
    return r;
}

static char *key_of(const char *l)
{
    const char *e = strchr(l, '=');
    if (!e || l[strspn(l, " \t")] == ';' || l[strspn(l, " \t")] == '[') return NULL;
    return trim(l, e - l);
}

/* first line and end (exclusive) of a section's body, -1 when absent */
static int find_section(Ini *ini, const char *app, int *end)
{
    int start = -1;
    for (int i = 0; i < ini->n; i++)
    {
        char *s = section_of(ini->line[i]);
        if (s && start >= 0) { *end = i; free(s); return start; }
        if (s && !strcasecmp(s, app)) start = i + 1;
        free(s);
    }
    *end = ini->n;
    return start;
}

static int find_key(Ini *ini, int start, int end, const char *key)
{
    for (int i = start; i < end; i++)
    {
        char *k = key_of(ini->line[i]);
        int hit = k && !strcasecmp(k, key);
        free(k);
        if (hit) return i;
    }
    return -1;
}

/* a list of NUL-terminated names ending with an extra NUL, cut to size as Windows does */
static int put_list(char **names, int count, uint16_t *out, int size)
{
    int k = 0;
    if (size < 2) { if (size > 0) out[0] = 0; return 0; }
    for (int i = 0; i < count; i++)
    {
        int w = to16(names[i], strlen(names[i]), out + k, size - 2 - k);
        k += w;
        out[k++] = 0;
        if (k >= size - 1) { out[size - 2] = 0; out[size - 1] = 0; return size - 2; }
    }
    out[k] = 0;
    return k;
}

int GetPrivateProfileStringW(const uint16_t *app16, const uint16_t *key16, const uint16_t *def16, uint16_t *out, int size, const uint16_t *file16)
{
    char *file8 = to8(file16), *file = map_path(file8), *app = to8(app16), *key = to8(key16), *def = to8(def16);
    Ini ini;
    load(&ini, file);
    char **names = malloc(sizeof(char *) * (ini.n + 1));
    int count = 0, rc, end;
    if (!app)
    {
        for (int i = 0; i < ini.n; i++) if ((names[count] = section_of(ini.line[i]))) count++;
        rc = put_list(names, count, out, size);
    }
    else
    {
        int start = find_section(&ini, app, &end);
        if (!key)
        {
            for (int i = start < 0 ? end : start; i < end; i++) if ((names[count] = key_of(ini.line[i]))) count++;
            rc = put_list(names, count, out, size);
        }
        else
        {
            int at = start < 0 ? -1 : find_key(&ini, start, end, key);
            const char *e = at >= 0 ? strchr(ini.line[at], '=') + 1 : def ? def : "";
            char *v = trim(e, strlen(e));
            size_t n = strlen(v);
            char *q = v;
            if (n >= 2 && (v[0] == '"' || v[0] == '\'') && v[n - 1] == v[0]) { q++; n -= 2; }
            rc = size > 0 ? to16(q, n, out, size - 1) : 0;
            if (size > 0) out[rc] = 0;
            free(v);
        }
    }
    for (int i = 0; i < count; i++) free(names[i]);
    free(names);
    drop(&ini);
    free(file8); free(file); free(app); free(key); free(def);
    return rc;
}

static void put_lines(FILE *f, const char *a)
{
    for (; *a; a++) { if (*a == '\n') fputc('\r', f); fputc(*a, f); }
    fputs("\r\n", f);
}

int WritePrivateProfileStringW(const uint16_t *app16, const uint16_t *key16, const uint16_t *val16, const uint16_t *file16)
{
    if (!app16) return 0;
    char *file8 = to8(file16), *file = map_path(file8), *app = to8(app16), *key = to8(key16), *val = to8(val16);
    Ini ini;
    load(&ini, file);
    int end, start = find_section(&ini, app, &end), from = -1, to = -1;
    char *add = NULL;
    if (!key) { if (start >= 0) { from = start - 1; to = end; } }
    else if (!val) { int at = start < 0 ? -1 : find_key(&ini, start, end, key); if (at >= 0) { from = at; to = at + 1; } }
    else
    {
        int at = start < 0 ? -1 : find_key(&ini, start, end, key);
        add = malloc(strlen(app) + strlen(key) + strlen(val) + 8);
        if (at >= 0) { from = at; to = at + 1; sprintf(add, "%s=%s", key, val); }
        else if (start >= 0) { from = to = end; while (from > start && !ini.line[from - 1][0]) from = to = from - 1; sprintf(add, "%s=%s", key, val); }
        else { from = to = ini.n; sprintf(add, "[%s]\n%s=%s", app, key, val); }
    }
    int ok = 1;
    if (from >= 0)
    {
        FILE *f = fopen(file, "wb");
        if (!f) ok = 0;
        else
        {
            for (int i = 0; i < ini.n; i++)
            {
                if (i == from && add) put_lines(f, add);
                if (i < from || i >= to) fprintf(f, "%s\r\n", ini.line[i]);
            }
            if (from >= ini.n && add) put_lines(f, add);
            fclose(f);
        }
    }
    free(add);
    drop(&ini);
    free(file8); free(file); free(app); free(key); free(val);
    return ok;
}
