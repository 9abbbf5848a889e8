/* Stands in for the native settings registry of ComponentSystem.222.dll that
 * Melmedex.Utilities.Registry P/Invokes (the functions that code calls, nothing more).
 *
 * The registry is a tree of keys; each key holds named values of five types (double, string,
 * bool, int32, int64). A file loaded as Administrator gives the defaults; a file loaded as User
 * gives the user's own values, which hide the defaults of the same name. Setting a value sets the
 * user's value; reverting it drops the user's value so the default shows again. Save writes the
 * user's keys and values back to the user file. Key handles are the key nodes themselves; a
 * deleted key is detached, never freed, so a handle still open on it stays harmless.
 *
 * Strings cross the boundary as UTF-16 (the callers' CharSet.Unicode) and are kept and stored as
 * UTF-8. The file is text, one record a line, fields split by tabs, with \t \n \\ escaped:
 *   K <depth> <name>              a key, below the last key of depth-1 (the root has depth 0)
 *   V <type> <name> <value>       a value of the last key
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <inttypes.h>

typedef uint16_t wchar;
typedef unsigned char u1;

enum { NotImplemented = -10, KeyHasExternalReference = -9, KeyAlreadyExists = -8, KeyNotFound = -7,
       ValueNotFound = -6, ValueAlreadyExists = -5, BufferTooSmall = -4, InvalidParameter = -3,
       KeyNotOpen = -2, Failed = -1, Success = 0 };
enum { TDouble = 1, TString = 2, TBool = 3, TInt32 = 4, TInt64 = 5 };
enum { Administrator = 0, User = 1 };

typedef struct { int type; double d; int64_t i; char *s; } Data;   /* type 0: not set */
typedef struct { char *name; Data layer[2]; } Value;               /* layer[Administrator], layer[User] */
typedef struct Key {
    char *name; struct Key *parent; int user;                      /* user: created by the user */
    struct Key **kids; int nkids; Value *vals; int nvals;
} Key;

static Key root = { "", NULL, 0, NULL, 0, NULL, 0 };
static char *user_path = NULL;

/* ---- strings ---- */
static char *to_utf8(const wchar *w)
{
    size_t n = 0, i, o = 0;
    if (!w) return NULL;
    while (w[n]) n++;
    char *s = malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) s[o++] = c;
        else if (c < 0x800) { s[o++] = 0xC0 | c >> 6; s[o++] = 0x80 | (c & 63); }
        else if (c < 0x10000) { s[o++] = 0xE0 | c >> 12; s[o++] = 0x80 | (c >> 6 & 63); s[o++] = 0x80 | (c & 63); }
        else { s[o++] = 0xF0 | c >> 18; s[o++] = 0x80 | (c >> 12 & 63); s[o++] = 0x80 | (c >> 6 & 63); s[o++] = 0x80 | (c & 63); }
    }
    s[o] = 0;
    return s;
}

/* Writes s as UTF-16 into buf of *size characters (with the terminating zero); too small a buffer
 * gets BufferTooSmall and the size needed. */
static int from_utf8(const char *s, wchar *buf, int *size)
{
    wchar tmp[8];
    int n = 0;
    for (int pass = 0; pass < 2; pass++) {
        const unsigned char *p = (const unsigned char *)s;
        n = 0;
        while (*p) {
            uint32_t c = *p++;
            if (c >= 0xF0) { c = (c & 7) << 18 | (p[0] & 63) << 12 | (p[1] & 63) << 6 | (p[2] & 63); p += 3; }
            else if (c >= 0xE0) { c = (c & 15) << 12 | (p[0] & 63) << 6 | (p[1] & 63); p += 2; }
            else if (c >= 0xC0) { c = (c & 31) << 6 | (p[0] & 63); p += 1; }
            wchar *out = pass ? buf + n : tmp;
            if (c >= 0x10000) { c -= 0x10000; out[0] = 0xD800 + (c >> 10); out[1] = 0xDC00 + (c & 0x3FF); n += 2; }
            else { out[0] = c; n += 1; }
        }
        if (!pass && (!buf || n + 1 > *size)) { *size = n + 1; return BufferTooSmall; }
    }
    buf[n] = 0;
    *size = n + 1;
    return Success;
}

/* ---- the tree ---- */
static Key *kid(Key *k, const char *name, int len)
{
    for (int i = 0; i < k->nkids; i++)
        if ((int)strlen(k->kids[i]->name) == len && !strncmp(k->kids[i]->name, name, len)) return k->kids[i];
    return NULL;
}

static Key *add_kid(Key *k, const char *name, int len, int user)
{
    Key *c = calloc(1, sizeof(Key));
    c->name = strndup(name, len);
    c->parent = k;
    c->user = user;
    k->kids = realloc(k->kids, (k->nkids + 1) * sizeof(Key *));
    k->kids[k->nkids++] = c;
    return c;
}

static void detach(Key *k)
{
    Key *p = k->parent;
    for (int i = 0; i < p->nkids; i++)
        if (p->kids[i] == k) { memmove(p->kids + i, p->kids + i + 1, (p->nkids - i - 1) * sizeof(Key *)); p->nkids--; break; }
    k->parent = NULL;
}

/* Walks a path of names split by '/' or '\'; create makes the missing keys. */
static Key *walk(Key *k, const char *path, int create, int user)
{
    while (k && *path) {
        const char *end = path + strcspn(path, "/\\");
        if (end > path) {
            Key *c = kid(k, path, end - path);
            k = c ? c : create ? add_kid(k, path, end - path, user) : NULL;
        }
        path = *end ? end + 1 : end;
    }
    return k;
}

static Key *start(void *handle) { return handle ? (Key *)handle : &root; }

static Value *find_value(Key *k, const char *name)
{
    for (int i = 0; i < k->nvals; i++)
        if (!strcmp(k->vals[i].name, name)) return &k->vals[i];
    return NULL;
}

static Value *add_value(Key *k, const char *name)
{
    Value *v = find_value(k, name);
    if (v) return v;
    k->vals = realloc(k->vals, (k->nvals + 1) * sizeof(Value));
    v = &k->vals[k->nvals++];
    memset(v, 0, sizeof(Value));
    v->name = strdup(name);
    return v;
}

static void remove_value(Key *k, Value *v)
{
    int i = v - k->vals;
    memmove(k->vals + i, k->vals + i + 1, (k->nvals - i - 1) * sizeof(Value));
    k->nvals--;
}

/* The value in force: the user's, else the default. */
static Data *current(Value *v)
{
    return v->layer[User].type ? &v->layer[User] : v->layer[Administrator].type ? &v->layer[Administrator] : NULL;
}

static void set_data(Data *d, int type, double dv, int64_t iv, const char *sv)
{
    free(d->s);
    d->type = type; d->d = dv; d->i = iv; d->s = sv ? strdup(sv) : NULL;
}

/* Drops the user's values below k and the user's keys that are left empty; 1 if k itself went. */
static int revert(Key *k)
{
    for (int i = 0; i < k->nvals; ) {
        Value *v = &k->vals[i];
        set_data(&v->layer[User], 0, 0, 0, NULL);
        if (!v->layer[Administrator].type) remove_value(k, v); else i++;
    }
    for (int i = 0; i < k->nkids; )
        if (!revert(k->kids[i])) i++;
    if (k->user && k->parent && !k->nkids && !k->nvals) { detach(k); return 1; }
    return 0;
}

static void clear(Key *k)
{
    for (int i = 0; i < k->nkids; i++) clear(k->kids[i]);
    k->nkids = 0;
    k->nvals = 0;
}

/* ---- files ---- */
static void put(FILE *f, const char *s)
{
    for (; *s; s++)
        if (*s == '\t') fputs("\\t", f); else if (*s == '\n') fputs("\\n", f);
        else if (*s == '\\') fputs("\\\\", f); else fputc(*s, f);
}

static int has_user(Key *k)
{
    if (k->user) return 1;
    for (int i = 0; i < k->nvals; i++) if (k->vals[i].layer[User].type) return 1;
    for (int i = 0; i < k->nkids; i++) if (has_user(k->kids[i])) return 1;
    return 0;
}

static void write_value(FILE *f, const char *name, Data *d)
{
    fprintf(f, "V\t%d\t", d->type);
    put(f, name);
    fputc('\t', f);
    switch (d->type) {
    case TDouble: fprintf(f, "%.17g", d->d); break;
    case TString: put(f, d->s); break;
    default: fprintf(f, "%" PRId64, d->i); break;
    }
    fputc('\n', f);
}

/* layer: User writes the user's part only; -1 writes the values in force. */
static void write_key(FILE *f, Key *k, int depth, int layer)
{
    if (depth) { fprintf(f, "K\t%d\t", depth); put(f, k->name); fputc('\n', f); }
    for (int i = 0; i < k->nvals; i++) {
        Data *d = layer == User ? &k->vals[i].layer[User] : current(&k->vals[i]);
        if (d && d->type) write_value(f, k->vals[i].name, d);
    }
    for (int i = 0; i < k->nkids; i++)
        if (layer != User || has_user(k->kids[i])) write_key(f, k->kids[i], depth + 1, layer);
}

static int save_file(const char *path, Key *k, int layer)
{
    char *tmp = malloc(strlen(path) + 5);
    sprintf(tmp, "%s.tmp", path);
    FILE *f = fopen(tmp, "w");
    if (!f) { free(tmp); return Failed; }
    if (k != &root) {   /* an exported key keeps the path that leads to it */
        Key *chain[64]; int n = 0;
        for (Key *p = k; p && p != &root && n < 64; p = p->parent) chain[n++] = p;
        for (int i = n - 1; i >= 0; i--) { fprintf(f, "K\t%d\t", n - i); put(f, chain[i]->name); fputc('\n', f); }
        for (int i = 0; i < k->nvals; i++) { Data *d = current(&k->vals[i]); if (d) write_value(f, k->vals[i].name, d); }
        for (int i = 0; i < k->nkids; i++) write_key(f, k->kids[i], n + 1, -1);
    } else
        write_key(f, k, 0, layer);
    int ok = !ferror(f) & !fclose(f) && !rename(tmp, path);
    free(tmp);
    return ok ? Success : Failed;
}

static char *unescape(char *s)
{
    char *o = s, *r = s;
    for (; *s; s++)
        if (*s == '\\' && s[1]) { s++; *o++ = *s == 't' ? '\t' : *s == 'n' ? '\n' : *s; } else *o++ = *s;
    *o = 0;
    return r;
}

static int load_file(const char *path, int layer)
{
    FILE *f = fopen(path, "r");
    if (!f) return Failed;
    Key *stack[256] = { &root };
    int depth = 0, rc = Success;
    size_t cap = 0;
    char *line = NULL;
    ssize_t len;
    while ((len = getline(&line, &cap, f)) > 0) {
        if (line[len - 1] == '\n') line[--len] = 0;
        if (!len) continue;
        char *field[5]; int n = 0;
        for (char *p = line; n < 5; ) { field[n++] = p; p = strchr(p, '\t'); if (!p) break; *p++ = 0; }
        if (n == 3 && !strcmp(field[0], "K")) {
            int d = atoi(field[1]);
            if (d < 1 || d > depth + 1 || d > 255) { rc = Failed; break; }
            char *name = unescape(field[2]);
            Key *c = kid(stack[d - 1], name, strlen(name));
            if (!c) c = add_kid(stack[d - 1], name, strlen(name), layer == User);
            stack[depth = d] = c;
        } else if (n == 4 && !strcmp(field[0], "V")) {
            int t = atoi(field[1]);
            Data *d = &add_value(stack[depth], unescape(field[2]))->layer[layer];
            char *v = unescape(field[3]);
            if (t == TDouble) set_data(d, t, strtod(v, NULL), 0, NULL);
            else if (t == TString) set_data(d, t, 0, 0, v);
            else if (t == TBool || t == TInt32 || t == TInt64) set_data(d, t, 0, strtoll(v, NULL, 10), NULL);
            else { rc = Failed; break; }
        } else { rc = Failed; break; }
    }
    free(line);
    fclose(f);
    return rc;
}

/* ---- the functions Melmedex.Utilities.Registry calls ---- */
int MelvirenRegLoadPathUTF16(const wchar *path, int access)
{
    if (!path || (access != Administrator && access != User)) return InvalidParameter;
    char *p = to_utf8(path);
    FILE *f = fopen(p, "r");
    int rc = Success;
    if (f) { fclose(f); rc = load_file(p, access); }   /* a user file that is not there yet starts empty */
    else if (access == Administrator) rc = Failed;
    if (rc == Success && access == User) { free(user_path); user_path = p; } else free(p);
    return rc;
}

int MelvirenRegSave(void)
{
    return user_path ? save_file(user_path, &root, User) : Failed;
}

int MelvirenRegOpenKeyUTF16(void *from, const wchar *path, void **out)
{
    char *p = to_utf8(path);
    Key *k = walk(start(from), p ? p : "", 0, 1);
    free(p);
    *out = k;
    return k ? Success : KeyNotFound;
}

int MelvirenRegCloseKey(void *key)
{
    return key ? Success : KeyNotOpen;
}

int MelvirenRegCreateKeyUTF16(void *from, const wchar *path, void **out)
{
    char *p = to_utf8(path);
    Key *k = walk(start(from), p ? p : "", 1, 1);
    free(p);
    *out = k;
    return Success;
}

static int revert_at(void *from, const wchar *path)
{
    char *p = to_utf8(path);
    Key *k = walk(start(from), p ? p : "", 0, 1);
    free(p);
    if (!k) return KeyNotFound;
    revert(k);
    return Success;
}

int MelvirenRegRevertKeyUTF16(void *from, const wchar *path) { return revert_at(from, path); }

int MelvirenRegRevertValueUTF16(void *key, const wchar *name)
{
    char *n = to_utf8(name);
    Key *k = start(key);
    Value *v = find_value(k, n);
    free(n);
    if (!v) return Success;   /* nothing of the user's to drop */
    set_data(&v->layer[User], 0, 0, 0, NULL);
    if (!v->layer[Administrator].type) remove_value(k, v);
    return Success;
}

int MelvirenRegGetNumKeys(void *key, int *n) { *n = start(key)->nkids; return Success; }

int MelvirenRegGetNumValues(void *key, int *n) { *n = start(key)->nvals; return Success; }

int MelvirenRegUnloadKeyUTF16(void *key, const wchar *path)
{
    char *p = to_utf8(path);
    Key *k = walk(start(key), p ? p : "", 0, 1);
    free(p);
    if (!k) return KeyNotFound;
    clear(k);
    if (k == &root) { free(user_path); user_path = NULL; }
    return Success;
}

int MelvirenRegGetSubKeyNameUTF16(void *key, int index, wchar *buf, int *size)
{
    Key *k = start(key);
    if (index < 0 || index >= k->nkids) return KeyNotFound;
    return from_utf8(k->kids[index]->name, buf, size);
}

int MelvirenRegGetValueNameUTF16(void *key, int index, wchar *buf, int *size)
{
    Key *k = start(key);
    if (index < 0 || index >= k->nvals) return ValueNotFound;
    return from_utf8(k->vals[index].name, buf, size);
}

/* The value in force of the given type: ValueNotFound if absent, InvalidParameter if of another type. */
static int get(void *key, const wchar *name, int type, Data **out)
{
    char *n = to_utf8(name);
    Value *v = find_value(start(key), n);
    free(n);
    *out = v ? current(v) : NULL;
    return !*out ? ValueNotFound : (*out)->type != type ? InvalidParameter : Success;
}

int MelvirenRegGetStringValueUTF16(void *key, const wchar *name, wchar *buf, int *size)
{
    Data *d; int rc = get(key, name, TString, &d);
    return rc ? rc : from_utf8(d->s, buf, size);
}

int MelvirenRegGetDoubleValueUTF16(void *key, const wchar *name, double *out)
{
    Data *d; int rc = get(key, name, TDouble, &d);
    if (!rc) *out = d->d;
    return rc;
}

int MelvirenRegGetInt32ValueUTF16(void *key, const wchar *name, int32_t *out)
{
    Data *d; int rc = get(key, name, TInt32, &d);
    if (!rc) *out = (int32_t)d->i;
    return rc;
}

int MelvirenRegGetInt64ValueUTF16(void *key, const wchar *name, int64_t *out)
{
    Data *d; int rc = get(key, name, TInt64, &d);
    if (!rc) *out = d->i;
    return rc;
}

int MelvirenRegGetBoolValueUTF16(void *key, const wchar *name, u1 *out)
{
    Data *d; int rc = get(key, name, TBool, &d);
    if (!rc) *out = d->i != 0;
    return rc;
}

static int set(void *key, const wchar *name, int type, double dv, int64_t iv, const char *sv)
{
    if (!name) return InvalidParameter;
    char *n = to_utf8(name);
    set_data(&add_value(start(key), n)->layer[User], type, dv, iv, sv);
    free(n);
    return Success;
}

int MelvirenRegSetStringValueUTF16(void *key, const wchar *name, const wchar *value)
{
    if (!value) return InvalidParameter;
    char *v = to_utf8(value);
    int rc = set(key, name, TString, 0, 0, v);
    free(v);
    return rc;
}

int MelvirenRegSetDoubleValueUTF16(void *key, const wchar *name, double value) { return set(key, name, TDouble, value, 0, NULL); }
int MelvirenRegSetInt32ValueUTF16(void *key, const wchar *name, int32_t value) { return set(key, name, TInt32, 0, value, NULL); }
int MelvirenRegSetInt64ValueUTF16(void *key, const wchar *name, int64_t value) { return set(key, name, TInt64, 0, value, NULL); }
int MelvirenRegSetBoolValueUTF16(void *key, const wchar *name, u1 value) { return set(key, name, TBool, 0, value != 0, NULL); }

int MelvirenRegGetValueTypeUTF16(void *key, const wchar *name, int *type)
{
    char *n = to_utf8(name);
    Value *v = find_value(start(key), n);
    free(n);
    if (!v || !current(v)) return ValueNotFound;
    *type = current(v)->type;
    return Success;
}

static int delete_key(void *key, const wchar *path, int recursive)
{
    char *p = to_utf8(path);
    Key *k = walk(start(key), p ? p : "", 0, 1);
    free(p);
    if (!k) return KeyNotFound;
    if (k == &root || k == start(key)) return InvalidParameter;
    if (!recursive && k->nkids) return Failed;
    detach(k);
    return Success;
}

int MelvirenRegDeleteKeyUTF16(void *key, const wchar *path) { return delete_key(key, path, 0); }
int MelvirenRegDeleteKeyRecursiveUTF16(void *key, const wchar *path) { return delete_key(key, path, 1); }

int MelvirenRegDeleteValueUTF16(void *key, const wchar *name)
{
    char *n = to_utf8(name);
    Key *k = start(key);
    Value *v = find_value(k, n);
    free(n);
    if (!v) return ValueNotFound;
    remove_value(k, v);
    return Success;
}

int MelvirenRegRenameKeyUTF16(void *key, const wchar *oldName, const wchar *newName)
{
    char *o = to_utf8(oldName), *n = to_utf8(newName);
    Key *k = start(key), *c = kid(k, o, strlen(o));
    int rc = !c ? KeyNotFound : kid(k, n, strlen(n)) ? KeyAlreadyExists : Success;
    if (!rc) { free(c->name); c->name = n; n = NULL; c->user = 1; }
    free(o); free(n);
    return rc;
}

int MelvirenRegRenameValueUTF16(void *key, const wchar *oldName, const wchar *newName)
{
    char *o = to_utf8(oldName), *n = to_utf8(newName);
    Key *k = start(key);
    Value *v = find_value(k, o);
    int rc = !v ? ValueNotFound : find_value(k, n) ? ValueAlreadyExists : Success;
    if (!rc) {   /* the renamed value becomes the user's own under its new name */
        Data *d = current(v);
        Value *nv = add_value(k, n);
        v = find_value(k, o);
        set_data(&nv->layer[User], d->type, d->d, d->i, d->s);
        remove_value(k, v);
    }
    free(o); free(n);
    return rc;
}

int _exportKeyUTF16(void *key, const wchar *file)
{
    char *f = to_utf8(file);
    int rc = save_file(f, start(key), -1);
    free(f);
    return rc;
}

int _exportValueUTF16(void *key, const wchar *name, const wchar *file)
{
    char *n = to_utf8(name), *fn = to_utf8(file);
    Key *k = start(key);
    Value *v = find_value(k, n);
    int rc = v && current(v) ? Success : ValueNotFound;
    if (!rc) {
        FILE *f = fopen(fn, "w");
        Key *chain[64]; int c = 0;
        for (Key *p = k; p && p != &root && c < 64; p = p->parent) chain[c++] = p;
        if (!f) rc = Failed;
        else {
            for (int i = c - 1; i >= 0; i--) { fprintf(f, "K\t%d\t", c - i); put(f, chain[i]->name); fputc('\n', f); }
            write_value(f, v->name, current(v));
            rc = fclose(f) ? Failed : Success;
        }
    }
    free(n); free(fn);
    return rc;
}

int _importUTF16(const wchar *file)
{
    char *f = to_utf8(file);
    int rc = load_file(f, User);
    free(f);
    return rc;
}

/* The folder that holds the user's registry file. */
int MelvirenRegGetUserFileFolderUTF16(wchar *buf, int *size)
{
    if (!user_path) return Failed;
    char *dir = strdup(user_path), *slash = strrchr(dir, '/');
    if (slash) *slash = 0; else strcpy(dir, ".");
    int rc = from_utf8(dir, buf, size);
    free(dir);
    return rc;
}
