/*
 * Stand-in for torromex.dll, the native dictionary engine that the repository's TorromexWrapper and
 * the user lexicon's TorromexCompare import. Only the entry points those callers reach are here.
 * Built as libtorromex.so, which Mono loads for DllImport("torromex.dll").
 *
 * Dictionary file: UTF-8 text, one record a line; empty lines and lines starting with '#' are skipped.
 *   entry:     headword TAB article-html TAB filter-mask [TAB property-id=value ...]
 *   resource:  '@' name TAB bytes-in-hex            (for instance images: "@a.gif<TAB>47494638...")
 * The filter mask is written like the masks in a filter expression: hex bytes, lowest byte first,
 * so "0004" is filter bit 10; empty means no bits. A property (for instance "50=2", the headword
 * superscript) is returned by torromexSearcherQueryPropertyUtf16. Entries are kept in collation
 * order: letters compared without case and accents, and without other signs first.
 *
 * Searchers: 2, 6 and 16 match '*' and '?' over headwords, 4 matches within the article text, 5 and 15
 * give the headwords equal to the pattern; 0 and every other number position on the full list.
 * In a pattern '+' joins terms as AND and '|' as OR (AND binds first).
 * Filter expression: groups "(m|m|...)" joined by '&'; an entry passes when in every group one
 * mask has all its bits set in the entry's mask.
 * Strings cross as UTF-16 (uint16_t, as wchar_t is 4 bytes here). Handles are numbers that are
 * never used again, so a stale or made-up handle is refused with torromexErrIllegalArgument.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

typedef uint16_t u16;
typedef uint32_t BOOL;

enum { errNone = 0, errMemory = 1, errFileOpen = 2, errFileRead = 5, errFileFormat = 8,
       errMalformedUtf8 = 16, errIllegalArgument = 17, errFilterSyntax = 24 };
enum { formatHtml = 1, formatText = 2 };
enum { modelDynamicSet = 0, modelStaticPositioning = 1 };
enum { kindPosition, kindJoker, kindFullText, kindExact };
enum { hFile = 1, hQuery, hFilter };

typedef struct { int id; u16 *value; } Prop;
typedef struct { u16 *hw, *art; uint64_t mask; Prop *props; int nprops, line; } Entry;
typedef struct { u16 *name; unsigned char *bytes; uint32_t len; } Resource;
typedef struct { Entry *e; int n; Resource *r; int nr; int refs; } File;
typedef struct { File *f; int searcher; uint64_t *masks; int *groupEnd; int nmasks, ngroups; } Filter;
typedef struct { File *f; uint32_t *idx, count, initial; int found, model; } Query;

static __thread int lastError;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct { int kind; void *p; } *handles;
static size_t nhandles, caphandles;

static void setErr(int *err, int e) { lastError = e; if (err) *err = e; }

/* ---- handles ---- */

static void *newHandle(int kind, void *p)
{
    if (nhandles == caphandles) {
        size_t cap = caphandles ? caphandles * 2 : 64;
        void *h = realloc(handles, cap * sizeof *handles);
        if (!h) return NULL;
        handles = h; caphandles = cap;
    }
    handles[nhandles].kind = kind; handles[nhandles].p = p;
    return (void *)(uintptr_t)(++nhandles * 16 + kind);
}

static size_t slotOf(void *h, int kind)
{
    uintptr_t v = (uintptr_t)h;
    if ((int)(v % 16) != kind || v / 16 == 0 || v / 16 > nhandles) return (size_t)-1;
    return v / 16 - 1;
}

static void *getHandle(void *h, int kind)
{
    size_t s = slotOf(h, kind);
    return s == (size_t)-1 ? NULL : handles[s].p;
}

static void *takeHandle(void *h, int kind)
{
    size_t s = slotOf(h, kind);
    void *p = s == (size_t)-1 ? NULL : handles[s].p;
    if (p) handles[s].p = NULL;
    return p;
}

/* ---- text ---- */

static size_t len16(const u16 *s) { size_t n = 0; while (s[n]) n++; return n; }

static u16 *dup16(const u16 *s, size_t n)
{
    u16 *d = malloc((n + 1) * sizeof(u16));
    if (d) { memcpy(d, s, n * sizeof(u16)); d[n] = 0; }
    return d;
}

static u16 *ascii16(const char *s)
{
    size_t n = strlen(s), i;
    u16 *d = malloc((n + 1) * sizeof(u16));
    if (d) for (i = 0; i <= n; i++) d[i] = (unsigned char)s[i];
    return d;
}

/* UTF-8 (n bytes) to a new UTF-16 string; NULL when malformed. */
static u16 *fromUtf8(const unsigned char *s, size_t n)
{
    u16 *d = malloc((n + 1) * sizeof(u16)), *o = d;
    size_t i = 0;
    if (!d) return NULL;
    while (i < n) {
        uint32_t c = s[i++], more = c < 0x80 ? 0 : c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 9;
        if (more == 9 || c > 0xF4 || i + more > n) { free(d); return NULL; }
        c &= 0x7F >> more;
        while (more--) {
            if ((s[i] & 0xC0) != 0x80) { free(d); return NULL; }
            c = c << 6 | (s[i++] & 0x3F);
        }
        if (c >= 0x10000) { c -= 0x10000; *o++ = 0xD800 | c >> 10; *o++ = 0xDC00 | (c & 0x3FF); }
        else *o++ = c;
    }
    *o = 0;
    return d;
}

/* UTF-16 to a new UTF-8 string, '\' turned into '/' (paths come from Windows code). */
static char *toUtf8Path(const u16 *s)
{
    size_t n = len16(s), i;
    char *d = malloc(n * 3 + 1), *o = d;
    if (!d) return NULL;
    for (i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c == '\\') c = '/';
        if (c < 0x80) *o++ = c;
        else if (c < 0x800) { *o++ = 0xC0 | c >> 6; *o++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *o++ = 0xE0 | c >> 12; *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
        else { *o++ = 0xF0 | c >> 18; *o++ = 0x80 | (c >> 12 & 0x3F); *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
    }
    *o = 0;
    return d;
}

/* Base letters of U+00C0..U+00FF and U+0100..U+017F; '.' keeps the letter (lower case). */
static const char latin1[] = "aaaaaa.ceeeeiiii.nooooo.ouuuuy..aaaaaa.ceeeeiiii.nooooo.ouuuuy.y";
static const char latinA[] = "aaaaaaccccccccddddeeeeeeeeeegggggggghhhhiiiiiiiiii..jjkk"
                             ".llllllllllnnnnnnn..oooooo..rrrrrrssssssssttttttuuuuuuuuuuuuwwyyyzzzzzzs";

/* Folds case and accents: one code unit in, one out. */
static u16 fold(u16 c)
{
    if (c >= 'A' && c <= 'Z') return c + 32;
    if (c >= 0xC0 && c <= 0xFF) {
        if (latin1[c - 0xC0] != '.') return latin1[c - 0xC0];
        return (c < 0xDF && c != 0xD7) ? c + 32 : c;
    }
    if (c >= 0x100 && c <= 0x17F) {
        if (latinA[c - 0x100] != '.') return latinA[c - 0x100];
        return (!(c & 1) && c != 0x138) ? c + 1 : c;
    }
    return c;
}

static int isWord(u16 c)
{
    return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') ||
           (c >= 0xC0 && c != 0xD7 && c != 0xF7);
}

/* Collation: first letters and digits only, folded; if exact, then every sign folded; if
   sensitive, then the code units as they are. Gives <0, 0, >0 for a before, equal to, after b. */
static int collate(const u16 *a, const u16 *b, int sensitive, int exact)
{
    const u16 *x = a, *y = b;
    for (;;) {
        while (*x && !isWord(*x)) x++;
        while (*y && !isWord(*y)) y++;
        if (!*x || !*y || fold(*x) != fold(*y)) break;
        x++; y++;
    }
    if (*x || *y) return !*x ? -1 : !*y ? 1 : fold(*x) < fold(*y) ? -1 : 1;
    if (exact) {
        for (x = a, y = b; *x && fold(*x) == fold(*y); x++, y++) ;
        if (fold(*x) != fold(*y)) return fold(*x) < fold(*y) ? -1 : 1;
    }
    if (sensitive) {
        for (x = a, y = b; *x && *x == *y; x++, y++) ;
        if (*x != *y) return *x < *y ? -1 : 1;
    }
    return 0;
}

/* '*' and '?' over s..se. With words set, the match may end at any word end, as in running text. */
static int joker(const u16 *p, const u16 *pe, const u16 *s, const u16 *se, int words)
{
    const u16 *star = NULL, *ss = s;
    for (;;) {
        if (p < pe && *p == '*') { star = ++p; ss = s; continue; }
        if (p == pe) { if (s == se || (words && !isWord(*s))) return 1; }
        else if (s < se && (*p == '?' || *p == *s)) { p++; s++; continue; }
        if (!star || ss >= se) return 0;
        p = star; s = ++ss;
    }
}

/* ---- file ---- */

static int hexval(int c)
{
    return c >= '0' && c <= '9' ? c - '0' : c >= 'a' && c <= 'f' ? c - 'a' + 10 : c >= 'A' && c <= 'F' ? c - 'A' + 10 : -1;
}

/* Hex bytes, lowest first, to a mask; -1 on a bad mask. */
static int parseMask(const char *s, size_t n, uint64_t *mask)
{
    size_t i;
    *mask = 0;
    if (n % 2 || n > 16) return -1;
    for (i = 0; i < n; i += 2) {
        int h = hexval(s[i]), l = hexval(s[i + 1]);
        if (h < 0 || l < 0) return -1;
        *mask |= (uint64_t)(h * 16 + l) << (i * 4);
    }
    return 0;
}

static void freeFile(File *f)
{
    int i, j;
    for (i = 0; i < f->n; i++) {
        free(f->e[i].hw); free(f->e[i].art);
        for (j = 0; j < f->e[i].nprops; j++) free(f->e[i].props[j].value);
        free(f->e[i].props);
    }
    for (i = 0; i < f->nr; i++) { free(f->r[i].name); free(f->r[i].bytes); }
    free(f->e); free(f->r); free(f);
}

static void unref(File *f) { if (f && --f->refs == 0) freeFile(f); }

static int entryOrder(const void *a, const void *b)
{
    const Entry *x = a, *y = b;
    int c = collate(x->hw, y->hw, 1, 1);
    return c ? c : x->line - y->line;
}

/* Splits line at TABs into at most max fields; returns the count. */
static int fields(char *line, char **f, size_t *n, int max)
{
    int k = 0;
    char *p = line, *t;
    while (k < max) {
        f[k] = p;
        t = strchr(p, '\t');
        n[k] = t ? (size_t)(t - p) : strlen(p);
        k++;
        if (!t) break;
        p = t + 1;
    }
    return k;
}

static int parseLine(File *f, char *line, int lineNo)
{
    char *fl[64];
    size_t fn[64];
    int k = fields(line, fl, fn, 64), i;
    if (line[0] == '@') {
        Resource *r;
        if (k != 2 || fn[1] % 2) return errFileFormat;
        r = &f->r[f->nr];
        if (!(r->name = fromUtf8((unsigned char *)fl[0] + 1, fn[0] - 1))) return errMalformedUtf8;
        f->nr++;
        r->len = fn[1] / 2;
        if (!(r->bytes = malloc(r->len + 1))) return errMemory;
        for (i = 0; i < (int)r->len; i++) {
            int h = hexval(fl[1][2 * i]), l = hexval(fl[1][2 * i + 1]);
            if (h < 0 || l < 0) return errFileFormat;
            r->bytes[i] = h * 16 + l;
        }
        return errNone;
    }
    Entry *e = &f->e[f->n];
    if (k < 3) return errFileFormat;
    memset(e, 0, sizeof *e);
    e->line = lineNo;
    f->n++;
    if (!(e->hw = fromUtf8((unsigned char *)fl[0], fn[0])) || !(e->art = fromUtf8((unsigned char *)fl[1], fn[1])))
        return errMalformedUtf8;
    if (parseMask(fl[2], fn[2], &e->mask)) return errFileFormat;
    if (k > 3 && !(e->props = calloc(k - 3, sizeof(Prop)))) return errMemory;
    for (i = 3; i < k; i++) {
        char *eq = memchr(fl[i], '=', fn[i]);
        if (!eq || eq == fl[i]) return errFileFormat;
        e->props[e->nprops].id = atoi(fl[i]);
        if (!(e->props[e->nprops].value = fromUtf8((unsigned char *)eq + 1, fn[i] - (eq + 1 - fl[i]))))
            return errMalformedUtf8;
        e->nprops++;
    }
    return errNone;
}

static File *openFile(const u16 *path, int *err)
{
    char *p8, *buf, *line, *next;
    FILE *fp;
    long size;
    int lines = 0, no = 0, e = errNone;
    File *f;
    if (!path) { setErr(err, errIllegalArgument); return NULL; }
    if (!(p8 = toUtf8Path(path))) { setErr(err, errMemory); return NULL; }
    fp = fopen(p8, "rb");
    free(p8);
    if (!fp) { setErr(err, errFileOpen); return NULL; }
    fseek(fp, 0, SEEK_END);
    size = ftell(fp);
    rewind(fp);
    buf = size < 0 ? NULL : malloc(size + 1);
    e = !buf ? (size < 0 ? errFileRead : errMemory) : fread(buf, 1, size, fp) != (size_t)size ? errFileRead : errNone;
    fclose(fp);
    if (e != errNone) { free(buf); setErr(err, e); return NULL; }
    buf[size] = 0;
    for (line = buf; *line; line++) lines += *line == '\n';
    f = calloc(1, sizeof *f);
    if (f) { f->e = calloc(lines + 1, sizeof(Entry)); f->r = calloc(lines + 1, sizeof(Resource)); f->refs = 1; }
    if (!f || !f->e || !f->r) { free(buf); if (f) freeFile(f); setErr(err, errMemory); return NULL; }
    line = buf;
    if (!strncmp(line, "\xEF\xBB\xBF", 3)) line += 3;
    for (; line && e == errNone; line = next) {
        next = strchr(line, '\n');
        if (next) *next++ = 0;
        size = strlen(line);
        if (size && line[size - 1] == '\r') line[--size] = 0;
        no++;
        if (size && line[0] != '#') e = parseLine(f, line, no);
    }
    free(buf);
    if (e != errNone) { freeFile(f); setErr(err, e); return NULL; }
    qsort(f->e, f->n, sizeof(Entry), entryOrder);
    setErr(err, errNone);
    return f;
}

/* ---- searching ---- */

static int kindOf(int searcherNo)
{
    switch (searcherNo) {
    case 2: case 6: case 16: return kindJoker;
    case 4: return kindFullText;
    case 5: case 15: return kindExact;
    default: return kindPosition;
    }
}

static int passesFilter(const Filter *flt, uint64_t mask)
{
    int g, m = 0, ok;
    if (!flt) return 1;
    for (g = 0; g < flt->ngroups; g++) {
        for (ok = 0; m < flt->groupEnd[g]; m++)
            if ((mask & flt->masks[m]) == flt->masks[m]) ok = 1;
        if (!ok) return 0;
    }
    return 1;
}

/* Article text folded, tags and white space as single spaces, into a new buffer. */
static u16 *plainText(const u16 *html, size_t *n)
{
    u16 *d = malloc((len16(html) + 1) * sizeof(u16));
    size_t k = 0;
    int tag = 0;
    if (!d) return NULL;
    for (; *html; html++) {
        if (*html == '<') tag = 1;
        else if (tag) tag = *html != '>';
        else if (*html > ' ') { d[k++] = fold(*html); continue; }
        if (!tag && k && d[k - 1] != ' ') d[k++] = ' ';
    }
    *n = k;
    return d;
}

/* One term (t..te, folded) against an entry. */
static int termMatches(const Entry *e, const u16 *t, const u16 *te, int kind, const u16 *text, size_t n)
{
    const u16 *s;
    size_t i, len;
    if (kind == kindFullText) {
        for (i = 0; i < n; i++)
            if (isWord(text[i]) && (i == 0 || !isWord(text[i - 1])) && joker(t, te, text + i, text + n, 1)) return 1;
        return 0;
    }
    for (s = e->hw; *s; s++) ;
    len = s - e->hw;
    if (kind == kindJoker) {
        u16 *h = dup16(e->hw, len);
        int r;
        if (!h) return 0;
        for (i = 0; i < len; i++) h[i] = fold(h[i]);
        r = joker(t, te, h, h + len, 0);
        free(h);
        return r;
    }
    if ((size_t)(te - t) != len) return 0;
    for (i = 0; i < len; i++) if (fold(e->hw[i]) != t[i]) return 0;
    return 1;
}

/* Pattern p (folded): alternatives split by '|', each an AND of terms split by '+'. */
static int patternMatches(const Entry *e, const u16 *p, int kind)
{
    u16 *text = NULL;
    size_t n = 0;
    int any = 0, all = 1, terms = 0;
    const u16 *t = p;
    if (kind == kindFullText && !(text = plainText(e->art, &n))) return 0;
    for (;; p++) {
        if (*p == '+' || *p == '|' || !*p) {
            if (p > t) { terms++; all = all && termMatches(e, t, p, kind, text, n); }
            t = p + 1;
        }
        if (*p == '|' || !*p) {
            if (terms && all) any = 1;
            all = 1; terms = 0;
            if (!*p) break;
        }
    }
    free(text);
    return any;
}

static void *query(File *f, int searcherNo, const Filter *flt, const u16 *pattern, int *err)
{
    Query *q;
    u16 *p;
    size_t n, i;
    int kind = kindOf(searcherNo);
    void *h;
    static const u16 empty[1];
    if (!pattern) pattern = empty;
    n = len16(pattern);
    q = calloc(1, sizeof *q);
    p = dup16(pattern, n);
    if (!q || !p || !(q->idx = malloc((f->n + 1) * sizeof(uint32_t)))) goto nomem;
    for (i = 0; i < n; i++) p[i] = fold(p[i]);
    for (i = 0; i < (size_t)f->n; i++)
        if (passesFilter(flt, f->e[i].mask) && (kind == kindPosition || patternMatches(&f->e[i], p, kind)))
            q->idx[q->count++] = i;
    if (kind == kindPosition) {
        q->model = modelStaticPositioning;
        while (q->initial < q->count && collate(f->e[q->idx[q->initial]].hw, pattern, 0, 1) < 0) q->initial++;
        q->found = q->initial < q->count && collate(f->e[q->idx[q->initial]].hw, pattern, 0, 1) == 0;
        if (q->initial == q->count && q->count) q->initial--;
    } else
        q->found = q->count > 0;
    free(p);
    q->f = f;
    if (!(h = newHandle(hQuery, q))) { q->f = NULL; p = NULL; goto nomem; }
    f->refs++;
    setErr(err, errNone);
    return h;
nomem:
    free(p);
    if (q) free(q->idx);
    free(q);
    setErr(err, errMemory);
    return NULL;
}

/* ---- entry points ---- */

#define EXPORT __attribute__((visibility("default")))
#define LOCKED(type, ...) { type r_; pthread_mutex_lock(&lock); __VA_ARGS__; pthread_mutex_unlock(&lock); return r_; }
#define VOID_LOCKED(...) { pthread_mutex_lock(&lock); __VA_ARGS__; pthread_mutex_unlock(&lock); }

EXPORT int torromexGetLastError(void) { return lastError; }
EXPORT u16 *torromexVersionUtf16(void) { return ascii16("1.0 stand-in"); }
/* The folding covers Latin-1 and Latin Extended-A only; no Unicode data is built in. */
EXPORT u16 *torromexUcdVersionUtf16(void) { return ascii16("none"); }
EXPORT u16 *torromexUcaVersionUtf16(void) { return ascii16("none"); }
EXPORT u16 *torromexCldrVersionUtf16(void) { return ascii16("none"); }

EXPORT void *torromexFileOpenUtf16(const u16 *path, const u16 *password, int *err)
LOCKED(void *, {
    File *f = openFile(path, err);
    (void)password;   /* the stand-in's files are plain text, not locked */
    r_ = f ? newHandle(hFile, f) : NULL;
    if (f && !r_) { freeFile(f); setErr(err, errMemory); }
})

EXPORT void *torromexFileOpenNoMmapUtf16(const u16 *path, const u16 *password, int *err)
{
    return torromexFileOpenUtf16(path, password, err);
}

EXPORT void torromexFileClose(void *file, int *err)
VOID_LOCKED({
    File *f = takeHandle(file, hFile);
    setErr(err, f || !file ? errNone : errIllegalArgument);
    unref(f);
})

EXPORT BOOL torromexResourceFindUtf16(void *file, const u16 *name, uint32_t *resourceNo, int *err)
LOCKED(BOOL, {
    File *f = getHandle(file, hFile);
    int i;
    r_ = 0;
    if (!f || !name || !resourceNo) setErr(err, errIllegalArgument);
    else {
        for (i = 0; i < f->nr && !r_; i++)
            if (len16(name) == len16(f->r[i].name) && !memcmp(name, f->r[i].name, len16(name) * 2)) { *resourceNo = i; r_ = 1; }
        setErr(err, errNone);
    }
})

EXPORT uint32_t torromexResourceBytes(void *file, uint32_t resourceNo, int *err)
LOCKED(uint32_t, {
    File *f = getHandle(file, hFile);
    r_ = 0;
    if (!f || resourceNo >= (uint32_t)f->nr) setErr(err, errIllegalArgument);
    else { r_ = f->r[resourceNo].len; setErr(err, errNone); }
})

EXPORT uint32_t torromexResourceRead(void *file, uint32_t resourceNo, uint32_t offset, unsigned char *buffer, uint32_t capacity, int *err)
LOCKED(uint32_t, {
    File *f = getHandle(file, hFile);
    r_ = 0;
    if (!f || resourceNo >= (uint32_t)f->nr || offset > f->r[resourceNo].len || (!buffer && capacity))
        setErr(err, errIllegalArgument);
    else {
        r_ = f->r[resourceNo].len - offset;
        if (r_ > capacity) r_ = capacity;
        memcpy(buffer, f->r[resourceNo].bytes + offset, r_);
        setErr(err, errNone);
    }
})

EXPORT void *torromexSearcherQueryUtf16(void *file, int32_t searcherNo, const u16 *pattern, int *err)
LOCKED(void *, {
    File *f = getHandle(file, hFile);
    r_ = NULL;
    if (!f || searcherNo < 0) setErr(err, errIllegalArgument);
    else r_ = query(f, searcherNo, NULL, pattern, err);
})

/* Groups "(m|m|...)" joined by '&' (parentheses optional); an empty expression has no groups. */
static int parseFilter(Filter *flt, const u16 *s)
{
    for (;;) {
        int open;
        while (*s == ' ') s++;
        if (!*s && !flt->ngroups) return errNone;
        open = *s == '(';
        s += open;
        for (;;) {
            char hex[16];
            size_t n = 0;
            while (*s == ' ') s++;
            while (*s < 128 && hexval(*s) >= 0) { if (n == 16) return errFilterSyntax; hex[n++] = (char)*s++; }
            if (!n || parseMask(hex, n, &flt->masks[flt->nmasks++])) return errFilterSyntax;
            while (*s == ' ') s++;
            if (*s != '|') break;
            s++;
        }
        if (open && *s++ != ')') return errFilterSyntax;
        flt->groupEnd[flt->ngroups++] = flt->nmasks;
        while (*s == ' ') s++;
        if (!*s) return errNone;
        if (*s++ != '&') return errFilterSyntax;
    }
}

EXPORT void *torromexSearcherFilterUtf16(void *file, int32_t searcherNo, const u16 *expression, int *err)
LOCKED(void *, {
    File *f = getHandle(file, hFile);
    Filter *flt = NULL;
    int e = errNone;
    r_ = NULL;
    if (!f || searcherNo < 0 || !expression) e = errIllegalArgument;
    else if (!(flt = calloc(1, sizeof *flt)) || !(flt->masks = malloc((len16(expression) + 1) * sizeof(uint64_t))) ||
             !(flt->groupEnd = malloc((len16(expression) + 1) * sizeof(int)))) e = errMemory;
    else e = parseFilter(flt, expression);
    if (e == errNone) {
        flt->f = f;
        flt->searcher = searcherNo;
        if ((r_ = newHandle(hFilter, flt))) f->refs++;
        else e = errMemory;
    }
    if (e != errNone && flt) { free(flt->masks); free(flt->groupEnd); free(flt); }
    setErr(err, e);
})

EXPORT void *torromexFilterQueryUtf16(void *filter, const u16 *pattern, int *err)
LOCKED(void *, {
    Filter *flt = getHandle(filter, hFilter);
    r_ = NULL;
    if (!flt) setErr(err, errIllegalArgument);
    else r_ = query(flt->f, flt->searcher, flt, pattern, err);
})

EXPORT void torromexFilterRelease(void *filter, int *err)
VOID_LOCKED({
    Filter *flt = takeHandle(filter, hFilter);
    setErr(err, flt || !filter ? errNone : errIllegalArgument);
    if (flt) { unref(flt->f); free(flt->masks); free(flt->groupEnd); free(flt); }
})

EXPORT void torromexSearcherQueryRelease(void *query, int *err)
VOID_LOCKED({
    Query *q = takeHandle(query, hQuery);
    setErr(err, q || !query ? errNone : errIllegalArgument);
    if (q) { unref(q->f); free(q->idx); free(q); }
})

/* The query calls below share one shape: check the handle, then give one value. */
#define QUERY_VALUE(name, type, value) \
    EXPORT type name(void *query, int *err) \
    LOCKED(type, { Query *q = getHandle(query, hQuery); r_ = 0; \
                   if (!q) setErr(err, errIllegalArgument); else { r_ = (value); setErr(err, errNone); } })

QUERY_VALUE(torromexSearcherQueryResultCount, uint32_t, q->count)
QUERY_VALUE(torromexSearcherQueryResultInitial, uint32_t, q->initial)
QUERY_VALUE(torromexSearcherQueryResultFound, BOOL, q->found ? 1 : 0)
QUERY_VALUE(torromexSearcherQueryResultModel, int32_t, q->model)
QUERY_VALUE(torromexSearcherQueryHeadwordViewCount, int32_t, 1)
QUERY_VALUE(torromexSearcherQueryArticleViewCount, int32_t, 1)

EXPORT int32_t torromexSearcherQueryHeadwordViewFormat(void *query, uint32_t viewNo, int *err)
LOCKED(int32_t, {
    r_ = 0;
    if (!getHandle(query, hQuery) || viewNo != 0) setErr(err, errIllegalArgument);
    else { r_ = formatText; setErr(err, errNone); }
})

EXPORT int32_t torromexSearcherQueryArticleViewFormat(void *query, uint32_t viewNo, int *err)
LOCKED(int32_t, {
    r_ = 0;
    if (!getHandle(query, hQuery) || viewNo != 0) setErr(err, errIllegalArgument);
    else { r_ = formatHtml; setErr(err, errNone); }
})

/* The entry behind one result, or NULL (error set) for a bad handle, result or view. */
static Entry *resultEntry(void *query, uint32_t resultNo, uint32_t viewNo, int *err)
{
    Query *q = getHandle(query, hQuery);
    if (!q || resultNo >= q->count || viewNo != 0) { setErr(err, errIllegalArgument); return NULL; }
    setErr(err, errNone);
    return &q->f->e[q->idx[resultNo]];
}

static u16 *copyOut(const u16 *s, int *err)
{
    u16 *d = dup16(s, len16(s));
    if (!d) setErr(err, errMemory);
    return d;
}

/* raw or not, the text is the one in the file: this format has no transformation step */
EXPORT u16 *torromexSearcherQueryHeadwordUtf16(void *query, uint32_t resultNo, uint32_t viewNo, BOOL raw, int *err)
LOCKED(u16 *, { Entry *e = resultEntry(query, resultNo, viewNo, err); (void)raw; r_ = e ? copyOut(e->hw, err) : NULL; })

EXPORT u16 *torromexSearcherQueryArticleUtf16(void *query, uint32_t resultNo, uint32_t viewNo, BOOL raw, int *err)
LOCKED(u16 *, { Entry *e = resultEntry(query, resultNo, viewNo, err); (void)raw; r_ = e ? copyOut(e->art, err) : NULL; })

/* NULL with torromexErrNone when the entry has no such property */
EXPORT u16 *torromexSearcherQueryPropertyUtf16(void *query, uint32_t resultNo, int32_t propertyId, int *err)
LOCKED(u16 *, {
    Entry *e = resultEntry(query, resultNo, 0, err);
    int i;
    r_ = NULL;
    for (i = 0; e && i < e->nprops && !r_; i++)
        if (e->props[i].id == propertyId) r_ = copyOut(e->props[i].value, err);
})

static BOOL release(void *query, void *data, int *err)
{
    int ok;
    pthread_mutex_lock(&lock);
    ok = getHandle(query, hQuery) && data;
    pthread_mutex_unlock(&lock);
    setErr(err, ok ? errNone : errIllegalArgument);
    if (ok) free(data);
    return ok ? 1 : 0;
}

EXPORT BOOL torromexSearcherQueryHeadwordReleaseUtf16(void *query, uint32_t resultNo, uint32_t viewNo, void *data, int *err)
{
    (void)resultNo; (void)viewNo;
    return release(query, data, err);
}

EXPORT BOOL torromexSearcherQueryArticleReleaseUtf16(void *query, uint32_t resultNo, uint32_t viewNo, void *data, int *err)
{
    (void)resultNo; (void)viewNo;
    return release(query, data, err);
}

EXPORT BOOL torromexSearcherQueryPropertyReleaseUtf16(void *query, uint32_t resultNo, int32_t propertyId, void *data, int *err)
{
    (void)resultNo; (void)propertyId;
    return release(query, data, err);
}

/* The sign is that of text1 against text2, as strcmp's; a null string sorts first. */
EXPORT int32_t torromexCompareSensitiveUtf16(const u16 *text1, const u16 *text2, BOOL exact)
{
    if (!text1 || !text2) return text1 ? 1 : text2 ? -1 : 0;
    return collate(text1, text2, 1, exact != 0);
}

EXPORT int32_t torromexCompareInsensitiveUtf16(const u16 *text1, const u16 *text2, BOOL exact)
{
    if (!text1 || !text2) return text1 ? 1 : text2 ? -1 : 0;
    return collate(text1, text2, 0, exact != 0);
}
