/* Stand-in for the Windows kernel32 ini-file calls GetPrivateProfileString and
   WritePrivateProfileString, for Mono on Linux (mapped by Elletro.dll.config's dllmap).
   The C# declarations use CharSet.Unicode: strings arrive as UTF-16; files are kept in UTF-8.
   Windows paths are accepted: '\' is turned into '/' before the file is opened. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>

typedef uint16_t WCHAR;
typedef struct { char *p; size_t n, cap; } buf_t;

static void put(buf_t *b, const char *s, size_t n)
{
    if (!b->p || b->n + n + 1 > b->cap) { b->cap = (b->n + n + 1) * 2; b->p = realloc(b->p, b->cap); }
    memcpy(b->p + b->n, s, n); b->n += n; b->p[b->n] = 0;
}

/* UTF-16 -> UTF-8 (malloc'd); NULL stays NULL */
static char *to_utf8(const WCHAR *w)
{
    buf_t b = {0};
    if (!w) return NULL;
    put(&b, "", 0);
    for (; *w; w++) {
        uint32_t c = *w; char t[4]; size_t n;
        if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000) { c = 0x10000 + ((c - 0xD800) << 10) + (w[1] - 0xDC00); w++; }
        if (c < 0x80) { t[0] = c; n = 1; }
        else if (c < 0x800) { t[0] = 0xC0 | c >> 6; t[1] = 0x80 | (c & 0x3F); n = 2; }
        else if (c < 0x10000) { t[0] = 0xE0 | c >> 12; t[1] = 0x80 | (c >> 6 & 0x3F); t[2] = 0x80 | (c & 0x3F); n = 3; }
        else { t[0] = 0xF0 | c >> 18; t[1] = 0x80 | (c >> 12 & 0x3F); t[2] = 0x80 | (c >> 6 & 0x3F); t[3] = 0x80 | (c & 0x3F); n = 4; }
        put(&b, t, n);
    }
    return b.p;
}

/* UTF-8 (n bytes) -> UTF-16 into out: at most size-1 units and a NUL; returns the units copied */
static int from_utf8(const unsigned char *s, size_t n, WCHAR *out, int size)
{
    size_t i = 0;
    int k = 0, j, m;
    while (i < n) {
        uint32_t c = s[i];
        m = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (m && i + m < n) { c &= 0x3F >> m; for (j = 1; j <= m; j++) c = c << 6 | (s[i + j] & 0x3F); }
        else m = 0;
        i += m + 1;
        if (c >= 0x10000) {
            if (k + 2 > size - 1) break;
            c -= 0x10000; out[k++] = 0xD800 | c >> 10; out[k++] = 0xDC00 | (c & 0x3FF);
        } else {
            if (k + 1 > size - 1) break;
            out[k++] = c;
        }
    }
    out[k] = 0;
    return k;
}

static char *ini_path(const WCHAR *w)
{
    char *p = to_utf8(w), *q;
    for (q = p; q && *q; q++) if (*q == '\\') *q = '/';
    return p;
}

/* whole file, NUL-terminated; NULL when it cannot be opened */
static char *read_all(const char *path, size_t *len)
{
    FILE *f = fopen(path, "rb");
    buf_t b = {0};
    char t[4096]; size_t n;
    *len = 0;
    if (!f) return NULL;
    put(&b, "", 0);
    while ((n = fread(t, 1, sizeof t, f)) > 0) put(&b, t, n);
    fclose(f);
    *len = b.n;
    return b.p;
}

static int is_sp(char c) { return c == ' ' || c == '\t' || c == '\r' || c == '\n'; }

/* line [s, e): returns 1 for "[name]" (name in a), 2 for "key=value" (key in a, value in v), else 0; trimmed */
static int parse(const char *s, const char *e, const char **a, size_t *an, const char **v, size_t *vn)
{
    const char *q;
    if (e - s >= 3 && !memcmp(s, "\xEF\xBB\xBF", 3)) s += 3;
    while (s < e && is_sp(*s)) s++;
    while (e > s && is_sp(e[-1])) e--;
    if (s < e && *s == '[') {
        for (q = s + 1; q < e && *q != ']'; q++) ;
        for (s++; s < q && is_sp(*s); s++) ;
        while (q > s && is_sp(q[-1])) q--;
        *a = s; *an = q - s;
        return 1;
    }
    for (q = s; q < e && *q != '='; q++) ;
    if (q == e) return 0;
    *a = s;
    for (*an = q - s; *an && is_sp(s[*an - 1]); (*an)--) ;
    for (q++; q < e && is_sp(*q); q++) ;
    *v = q; *vn = e - q;
    return 2;
}

static int same(const char *a, size_t n, const char *b) { return strlen(b) == n && !strncasecmp(a, b, n); }

int GetPrivateProfileString(const WCHAR *section, const WCHAR *key, const WCHAR *def, WCHAR *ret, int size, const WCHAR *file)
{
    char *path = ini_path(file), *sec = to_utf8(section), *k = to_utf8(key), *d = to_utf8(def), *data = NULL;
    const char *val = d ? d : "", *s, *e, *a, *v;
    size_t len = 0, an, vn, n = strlen(val);
    int in = 0, r = 0, t;
    if (!ret || size <= 0) goto out;
    while (n && val[n - 1] == ' ') n--;
    if (sec && k && path && (data = read_all(path, &len)))
        for (s = data; s < data + len; s = e + 1) {
            for (e = s; e < data + len && *e != '\n'; e++) ;
            t = parse(s, e, &a, &an, &v, &vn);
            if (t == 1) in = same(a, an, sec);
            else if (t == 2 && in && same(a, an, k)) {
                if (vn >= 2 && (*v == '"' || *v == '\'') && v[vn - 1] == *v) { v++; vn -= 2; }
                val = v; n = vn;
                break;
            }
        }
    r = from_utf8((const unsigned char *)val, n, ret, size);
out:
    free(path); free(sec); free(k); free(d); free(data);
    return r;
}

/* inserts "key=val\r\n" into o at mark (after a line break) */
static void insert(buf_t *o, size_t mark, const char *k, const char *val)
{
    buf_t l = {0};
    if (mark && o->p[mark - 1] != '\n') put(&l, "\r\n", 2);
    put(&l, k, strlen(k)); put(&l, "=", 1); put(&l, val, strlen(val)); put(&l, "\r\n", 2);
    put(o, l.p, l.n);
    memmove(o->p + mark + l.n, o->p + mark, o->n - l.n - mark);
    memcpy(o->p + mark, l.p, l.n);
    free(l.p);
}

/* value NULL deletes the key, key NULL deletes the section; creates the file but not its folder */
long WritePrivateProfileString(const WCHAR *section, const WCHAR *key, const WCHAR *value, const WCHAR *file)
{
    char *path = ini_path(file), *sec = to_utf8(section), *k = to_utf8(key), *val = to_utf8(value), *data = NULL;
    const char *s, *e, *a, *v, *q;
    size_t len = 0, an, vn, mark = 0;
    buf_t o = {0};
    int in = 0, done = 0, t, add = k && val;
    long r = 0;
    FILE *f;
    if (!path || !sec) { r = !sec; goto out; }
    data = read_all(path, &len);
    if (!data && !add) { r = 1; goto out; }
    put(&o, "", 0);
    for (s = data; data && s < data + len; s = e + 1) {
        for (e = s; e < data + len && *e != '\n'; e++) ;
        t = parse(s, e, &a, &an, &v, &vn);
        if (t == 1) {
            if (in && add && !done) { insert(&o, mark, k, val); done = 1; }
            in = same(a, an, sec);
        }
        if (in && (!k || (t == 2 && same(a, an, k)))) {
            if (add && !done) {
                put(&o, a, an); put(&o, "=", 1); put(&o, val, strlen(val));
                if (e < data + len) { if (e > s && e[-1] == '\r') put(&o, "\r", 1); put(&o, "\n", 1); }
                done = 1;
            }
            continue;
        }
        put(&o, s, (e < data + len ? e + 1 : e) - s);
        for (q = s; q < e && is_sp(*q); q++) ;
        if (in && q < e) mark = o.n;
    }
    if (in && add && !done) { insert(&o, mark, k, val); done = 1; }
    if (add && !done) {
        if (o.n && o.p[o.n - 1] != '\n') put(&o, "\r\n", 2);
        put(&o, "[", 1); put(&o, sec, strlen(sec)); put(&o, "]\r\n", 3);
        insert(&o, o.n, k, val);
    }
    if ((f = fopen(path, "wb"))) { r = fwrite(o.p, 1, o.n, f) == o.n; r &= fclose(f) == 0; }
out:
    free(path); free(sec); free(k); free(val); free(data); free(o.p);
    return r;
}
