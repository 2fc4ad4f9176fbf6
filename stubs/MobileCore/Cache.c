/*
 * Stand-in for the mobile SDK's native core engine (ESRIMobileCore.dll), cache half: the local
 * cache of a mobile service (map name, coordinate system, extents, workspaces, layers with their
 * fields) and its features, read through feature cursors, plus the map layers that draw them.
 * Written from the SDK's calls; plain behaviour.
 *
 * Storage, in the cache folder:
 *   MapSchema.bin  the server's schema response as received: a status byte, then UTF-8 lines of
 *                  tab-separated records: CACHE (format version 1), NAME, COORDSYS, FULLEXTENT,
 *                  INITIALEXTENT, ORIGIN (x, y, xy scale), WORKSPACE (id, name, default version)
 *                  with PROPERTY lines, LAYER (id, type, name, geometry type, feature class,
 *                  workspace id, editing flags, visible, minimum scale, maximum scale,
 *                  transparency, extent) with FIELD lines (name, alias, type, length, nullable,
 *                  editable, default), each followed by its DOMAIN (name, and minimum and maximum
 *                  for a range) and CODE lines (value, label), then GEOMETRYFIELD, SUBTYPEFIELD
 *                  with SUBTYPE lines (code, label), DISPLAYFIELD, and NATIVESIZE (width, height in
 *                  pixels) for a raster layer.
 *   Features.bin   one line per feature: F, layer id, fid, edit state, shape, then one value per
 *                  field ("\N" for null; an object id field reads the fid); after a modified or
 *                  deleted feature, an O line holds its values as downloaded. A shape is its parts
 *                  separated by ';', each a list of "x y" coordinates separated by ','. C lines
 *                  (layer id, extent) are the extents downloaded whole, V lines (layer id, name) a
 *                  layer's version.
 *   Tile_<layer>_<level>_<column>_<row>.bin   a raster tile's picture (see Raster.c).
 * A cache opened with a Crypto keeps its files encrypted (see cache_write). The formats of the
 * synchronisation requests are read in Edits.c.
 */
#include <math.h>
#include <stdarg.h>
#include <stdio.h>
#include <strings.h>
#include "Cache.h"

/* ---------------------------------------------------------------- helpers */

static wchar16 *u16_dup(const wchar16 *text)
{
    size_t n = u16_len(text);
    wchar16 *copy = malloc((n + 1) * sizeof(wchar16));
    if (n)
        memcpy(copy, text, n * sizeof(wchar16));
    copy[n] = 0;
    return copy;
}

static char *read_file(const char *path, size_t *size)
{
    FILE *file = fopen(path, "rb");
    if (!file)
        return NULL;
    fseek(file, 0, SEEK_END);
    long length = ftell(file);
    fseek(file, 0, SEEK_SET);
    char *data = malloc((size_t)length + 1);
    *size = fread(data, 1, (size_t)length, file);
    data[*size] = 0;
    fclose(file);
    return data;
}

char *path_join(const char *folder, const char *name)
{
    char *path = malloc(strlen(folder) + strlen(name) + 2);
    sprintf(path, "%s/%s", folder, name);
    for (char *p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    return path;
}

/* ---------------------------------------------------------------- encryption */

/*
 * An encrypted cache file is the magic "MCRYPT1" and a NUL, then RC4 (the stream cipher of the
 * Windows crypto providers) with the caller's key over a check block of eight bytes and the data.
 * A file that is read without its key, or with another key, fails the check.
 */
static const char s_magic[8] = "MCRYPT1";
static const uint8_t s_check[8] = { 'M', 'O', 'B', 'I', 'L', 'E', 'O', 'K' };

static void rc4(const Crypto *crypto, uint8_t *data, size_t size)
{
    uint8_t s[256];
    for (int i = 0; i < 256; i++)
        s[i] = (uint8_t)i;
    for (int i = 0, j = 0; i < 256; i++)
    {
        j = (j + s[i] + crypto->key[i % crypto->length]) & 255;
        uint8_t t = s[i]; s[i] = s[j]; s[j] = t;
    }
    for (size_t k = 0, i = 0, j = 0; k < size; k++)
    {
        i = (i + 1) & 255;
        j = (j + s[i]) & 255;
        uint8_t t = s[i]; s[i] = s[j]; s[j] = t;
        data[k] ^= s[(s[i] + s[j]) & 255];
    }
}

/* reads a file of the cache (decrypted); NULL when it is missing, or (with *failed set) unreadable */
char *cache_read(Cache *cache, const char *folder, const char *name, size_t *size, int *failed)
{
    char *path = path_join(folder, name);
    char *data = read_file(path, size);
    free(path);
    *failed = 0;
    if (!data || *size < 16 || memcmp(data, s_magic, 8) != 0)
        return data;
    if (cache->crypto)
    {
        rc4(cache->crypto, (uint8_t *)data + 8, *size - 8);
        if (memcmp(data + 8, s_check, 8) == 0)
        {
            *size -= 16;
            memmove(data, data + 16, *size);
            data[*size] = 0;
            return data;
        }
    }
    free(data);
    *failed = 1;
    return NULL;
}

int cache_write(Cache *cache, const char *folder, const char *name, const uint8_t *data, size_t size)
{
    char *path = path_join(folder, name);
    FILE *file = fopen(path, "wb");
    free(path);
    if (!file)
        return 0;
    size_t written = 0;
    if (cache->crypto)
    {
        uint8_t *block = malloc(size + 16);
        memcpy(block, s_magic, 8);
        memcpy(block + 8, s_check, 8);
        memcpy(block + 16, data, size);
        rc4(cache->crypto, block + 8, size + 8);
        written = fwrite(block, 1, size + 16, file) - 16;
        free(block);
    }
    else
        written = fwrite(data, 1, size, file);
    fclose(file);
    return written == size;
}

/*
 * The provider and key handles of a Windows crypto provider stand for the key here: the key
 * handle is the address of the key's PLAINTEXTKEYBLOB (type 8, version 2, algorithm CALG_RC4
 * 0x6801, the key's length in bytes, then the key), as CryptImportKey takes it.
 */
Crypto *MSCrypto_Create(void *provider, const uint8_t *key)
{
    if (!provider || !key || key[0] != 8 || key[1] != 2 || key[4] != 0x01 || key[5] != 0x68)
        return NULL;
    uint32_t length;
    memcpy(&length, key + 8, 4);
    if (length < 5 || length > 256)
        return NULL;
    Crypto *crypto = calloc(1, sizeof(Crypto));
    memcpy(crypto->key, key + 12, length);
    crypto->length = (int)length;
    return crypto;
}

void Crypto_Release(Crypto *crypto) { free(crypto); }

/* splits a line into tab-separated fields in place; returns the field count */
static int split(char *line, char **fields, int max)
{
    int count = 0;
    fields[count++] = line;
    for (char *p = line; *p && count < max; p++)
        if (*p == '\t')
        {
            *p = 0;
            fields[count++] = p + 1;
        }
    return count;
}

static char *unescape(const char *text)
{
    if (strcmp(text, "\\N") == 0)
        return NULL;
    char *result = malloc(strlen(text) + 1), *out = result;
    for (const char *p = text; *p; p++)
    {
        if (*p == '\\' && p[1])
        {
            p++;
            *out++ = *p == 't' ? '\t' : *p == 'n' ? '\n' : *p;
        }
        else
            *out++ = *p;
    }
    *out = 0;
    return result;
}

typedef struct { char *data; size_t size, capacity; } Text;

static void text_add(Text *text, const char *s, size_t n)
{
    if (text->size + n + 1 > text->capacity)
    {
        text->capacity = (text->size + n + 1) * 2;
        text->data = realloc(text->data, text->capacity);
    }
    memcpy(text->data + text->size, s, n);
    text->size += n;
}

static void text_printf(Text *text, const char *format, ...)
{
    char buffer[512];
    va_list args;
    va_start(args, format);
    int n = vsnprintf(buffer, sizeof buffer, format, args);
    va_end(args);
    text_add(text, buffer, (size_t)n);
}

static void write_escaped(Text *file, const char *text)
{
    if (!text)
    {
        text_add(file, "\\N", 2);
        return;
    }
    for (const char *p = text; *p; p++)
    {
        if (*p == '\t') text_add(file, "\\t", 2);
        else if (*p == '\n') text_add(file, "\\n", 2);
        else if (*p == '\\') text_add(file, "\\\\", 2);
        else text_add(file, p, 1);
    }
}

static void read_env(char **fields, Env *env)
{
    env->minx = atof(fields[0]);
    env->miny = atof(fields[1]);
    env->maxx = atof(fields[2]);
    env->maxy = atof(fields[3]);
}

int env_intersects(const Env *a, const Env *b)
{
    return !(b->minx > a->maxx || b->maxx < a->minx || b->miny > a->maxy || b->maxy < a->miny);
}

int env_contains(const Env *a, const Env *b)
{
    return b->minx >= a->minx && b->maxx <= a->maxx && b->miny >= a->miny && b->maxy <= a->maxy;
}

const Env s_empty = { NAN, NAN, NAN, NAN };

/* ---------------------------------------------------------------- features */

void feature_set_shape(Feature *feature, const int *partCounts, int partCount, const double *xy, int pointCount)
{
    free(feature->partCounts);
    free(feature->xy);
    feature->partCount = partCount;
    feature->pointCount = pointCount;
    feature->partCounts = malloc(sizeof(int) * (size_t)(partCount > 0 ? partCount : 1));
    memcpy(feature->partCounts, partCounts, sizeof(int) * (size_t)partCount);
    feature->xy = malloc(sizeof(double) * 2 * (size_t)(pointCount > 0 ? pointCount : 1));
    memcpy(feature->xy, xy, sizeof(double) * 2 * (size_t)pointCount);
    feature->extent = s_empty;
    for (int i = 0; i < pointCount; i++)
    {
        double x = xy[i * 2], y = xy[i * 2 + 1];
        if (i == 0 || x < feature->extent.minx) feature->extent.minx = x;
        if (i == 0 || x > feature->extent.maxx) feature->extent.maxx = x;
        if (i == 0 || y < feature->extent.miny) feature->extent.miny = y;
        if (i == 0 || y > feature->extent.maxy) feature->extent.maxy = y;
    }
}

static void parse_shape(Feature *feature, const char *shape)
{
    int partCount = 0, pointCount = 0, capacity = 16;
    int *parts = NULL;
    double *xy = malloc(sizeof(double) * (size_t)capacity * 2);
    const char *p = shape ? shape : "";
    while (*p)
    {
        parts = realloc(parts, sizeof(int) * (size_t)(partCount + 1));
        int count = 0;
        while (*p && *p != ';')
        {
            char *end;
            double x = strtod(p, &end);
            if (end == p)
                break;
            double y = strtod(end, &end);
            if (pointCount == capacity)
            {
                capacity *= 2;
                xy = realloc(xy, sizeof(double) * (size_t)capacity * 2);
            }
            xy[pointCount * 2] = x;
            xy[pointCount * 2 + 1] = y;
            pointCount++;
            count++;
            p = end;
            while (*p == ',' || *p == ' ')
                p++;
        }
        parts[partCount++] = count;
        if (*p == ';')
            p++;
        else if (*p)
            break;
    }
    feature_set_shape(feature, parts, partCount, xy, pointCount);
    free(parts);
    free(xy);
}

void feature_free(Feature *feature, int fieldCount)
{
    if (!feature)
        return;
    for (int i = 0; i < fieldCount; i++)
        free(feature->values[i]);
    free(feature->values);
    free(feature->partCounts);
    free(feature->xy);
    feature_free(feature->original, fieldCount);
    free(feature);
}

static Layer *find_layer(Cache *cache, int id)
{
    for (int i = 0; i < cache->layerCount; i++)
        if (cache->layers[i]->id == id)
            return cache->layers[i];
    return NULL;
}

Feature *layer_find_feature(Layer *layer, int fid)
{
    for (int i = 0; i < layer->featureCount; i++)
        if (layer->features[i]->fid == fid)
            return layer->features[i];
    return NULL;
}

void layer_add_feature(Layer *layer, Feature *feature)
{
    layer->features = realloc(layer->features, sizeof(Feature *) * (size_t)(layer->featureCount + 1));
    layer->features[layer->featureCount++] = feature;
    layer->cache->dirty = 1;
}

/* removes the feature at an index, keeping the order of the others */
void layer_remove_feature(Layer *layer, int index)
{
    feature_free(layer->features[index], layer->fieldCount);
    memmove(layer->features + index, layer->features + index + 1, sizeof(Feature *) * (size_t)(layer->featureCount - index - 1));
    layer->featureCount--;
    layer->cache->dirty = 1;
}

static int load_features(Cache *cache)
{
    size_t size;
    int failed;
    char *data = cache_read(cache, cache->path, "Features.bin", &size, &failed);
    if (!data)
        return !failed;
    char *fields[256];
    Feature *last = NULL;
    for (char *line = strtok(data, "\n"); line; line = strtok(NULL, "\n"))
    {
        size_t n = strlen(line);
        if (n && line[n - 1] == '\r')
            line[n - 1] = 0;
        int count = split(line, fields, 256);
        Layer *layer = count > 2 ? find_layer(cache, atoi(fields[1])) : NULL;
        if (!layer)
            continue;
        if (strcmp(fields[0], "C") == 0 && count > 5)
        {
            Env extent;
            read_env(fields + 2, &extent);
            layer->cached = realloc(layer->cached, sizeof(Env) * (size_t)(layer->cachedCount + 1));
            layer->cached[layer->cachedCount++] = extent;
            continue;
        }
        if (strcmp(fields[0], "V") == 0)
        {
            free(layer->version);
            layer->version = u16_from_utf8(fields[2]);
            continue;
        }
        if (count < 5 || (strcmp(fields[0], "F") != 0 && strcmp(fields[0], "O") != 0))
            continue;
        Feature *feature = calloc(1, sizeof(Feature));
        feature->fid = atoi(fields[2]);
        feature->state = atoi(fields[3]);
        parse_shape(feature, fields[4]);
        feature->values = calloc((size_t)(layer->fieldCount ? layer->fieldCount : 1), sizeof(char *));
        for (int i = 0; i < layer->fieldCount && i + 5 < count; i++)
            feature->values[i] = unescape(fields[i + 5]);
        if (fields[0][0] == 'O' && last && last->fid == feature->fid)
            last->original = feature;
        else
        {
            layer->features = realloc(layer->features, sizeof(Feature *) * (size_t)(layer->featureCount + 1));
            layer->features[layer->featureCount++] = feature;
            last = feature;
        }
    }
    free(data);
    return 1;
}

static void save_feature(Text *file, Layer *layer, Feature *feature, const char *kind)
{
    text_printf(file, "%s\t%d\t%d\t%d\t", kind, layer->id, feature->fid, feature->state);
    for (int p = 0, i = 0; p < feature->partCount; p++)
    {
        if (p)
            text_add(file, ";", 1);
        for (int k = 0; k < feature->partCounts[p]; k++, i++)
            text_printf(file, "%s%.17g %.17g", k ? "," : "", feature->xy[i * 2], feature->xy[i * 2 + 1]);
    }
    for (int i = 0; i < layer->fieldCount; i++)
    {
        text_add(file, "\t", 1);
        write_escaped(file, feature->values[i]);
    }
    text_add(file, "\n", 1);
}

static void save_features(Cache *cache)
{
    Text file = { 0 };
    for (int l = 0; l < cache->layerCount; l++)
    {
        Layer *layer = cache->layers[l];
        for (int c = 0; c < layer->cachedCount; c++)
            text_printf(&file, "C\t%d\t%.17g\t%.17g\t%.17g\t%.17g\n", layer->id, layer->cached[c].minx, layer->cached[c].miny,
                        layer->cached[c].maxx, layer->cached[c].maxy);
        char *version = utf8_from_u16(layer->version);
        text_printf(&file, "V\t%d\t%s\n", layer->id, version);
        free(version);
        for (int f = 0; f < layer->featureCount; f++)
        {
            save_feature(&file, layer, layer->features[f], "F");
            if (layer->features[f]->original)
                save_feature(&file, layer, layer->features[f]->original, "O");
        }
    }
    cache_write(cache, cache->path, "Features.bin", (const uint8_t *)file.data, file.size);
    free(file.data);
    cache->dirty = 0;
}

/* ---------------------------------------------------------------- cache */

Cache *MapCache_Create(Crypto *crypto)
{
    Cache *cache = calloc(1, sizeof(Cache));
    if (crypto)
    {
        cache->crypto = malloc(sizeof(Crypto));
        *cache->crypto = *crypto;
    }
    return cache;
}

/* stores the schema response; an existing cache, or a response that reports an error, is not stored */
uint8_t MapCache_Initialize(Cache *cache, const wchar16 *storagePath, const uint8_t *data, int size)
{
    char *folder = utf8_from_u16(storagePath);
    char *path = path_join(folder, "MapSchema.bin");
    FILE *existing = fopen(path, "rb");
    free(path);
    uint8_t result = 0;
    if (existing)
        fclose(existing);
    else if (data && size > 1 && data[0] == 0)
        result = (uint8_t)cache_write(cache, folder, "MapSchema.bin", data, (size_t)size);
    free(folder);
    return result;
}

static Domain *read_domain(Domain *domain, char **fields, int count, int fieldType)
{
    memset(domain, 0, sizeof(Domain));
    domain->fieldType = fieldType;
    domain->name = u16_from_utf8(count > 1 ? fields[1] : "");
    domain->type = count > 3 ? 1 : 2;
    if (count > 3)
    {
        domain->min = strdup(fields[2]);
        domain->max = strdup(fields[3]);
    }
    return domain;
}

static void add_code(Domain *domain, const char *code, const char *label)
{
    domain->codes = realloc(domain->codes, sizeof(char *) * (size_t)(domain->count + 1));
    domain->labels = realloc(domain->labels, sizeof(wchar16 *) * (size_t)(domain->count + 1));
    domain->codes[domain->count] = strdup(code);
    domain->labels[domain->count++] = u16_from_utf8(label);
}

static void free_domain(Domain *domain)
{
    for (int i = 0; i < domain->count; i++)
    {
        free(domain->codes[i]);
        free(domain->labels[i]);
    }
    free(domain->codes);
    free(domain->labels);
    free(domain->name);
    free(domain->min);
    free(domain->max);
}

int MapCache_Open(Cache *cache, const wchar16 *storagePath)
{
    cache->path = utf8_from_u16(storagePath);
    size_t size;
    int failed;
    char *data = cache_read(cache, cache->path, "MapSchema.bin", &size, &failed);
    if (!data)
        return failed ? 3 : 1; /* Failure, FileNotFound */
    if (size < 2 || data[0] != 0)
    {
        free(data);
        return 3; /* Failure */
    }
    for (size_t i = 0; i < size; i++)
        cache->checksum = cache->checksum * 31 + (uint8_t)data[i];
    cache->xyScale = 1;
    cache->fullExtent = cache->initialExtent = s_empty;
    char *fields[32];
    Layer *layer = NULL;
    Field *field = NULL;
    Workspace *workspace = NULL;
    int version = 0;
    for (char *line = strtok(data + 1, "\n"); line; line = strtok(NULL, "\n"))
    {
        size_t n = strlen(line);
        if (n && line[n - 1] == '\r')
            line[n - 1] = 0;
        int count = split(line, fields, 32);
        const char *kind = fields[0];
        if (strcmp(kind, "CACHE") == 0 && count > 1)
            version = atoi(fields[1]);
        else if (strcmp(kind, "NAME") == 0 && count > 1)
            cache->name = u16_from_utf8(fields[1]);
        else if (strcmp(kind, "COORDSYS") == 0 && count > 1)
            cache->coordsys = u16_from_utf8(fields[1]);
        else if (strcmp(kind, "FULLEXTENT") == 0 && count > 4)
            read_env(fields + 1, &cache->fullExtent);
        else if (strcmp(kind, "INITIALEXTENT") == 0 && count > 4)
            read_env(fields + 1, &cache->initialExtent);
        else if (strcmp(kind, "ORIGIN") == 0 && count > 3)
        {
            cache->xOrigin = atof(fields[1]);
            cache->yOrigin = atof(fields[2]);
            cache->xyScale = atof(fields[3]);
        }
        else if (strcmp(kind, "WORKSPACE") == 0 && count > 3)
        {
            cache->workspaces = realloc(cache->workspaces, sizeof(Workspace) * (size_t)(cache->workspaceCount + 1));
            workspace = &cache->workspaces[cache->workspaceCount++];
            memset(workspace, 0, sizeof(Workspace));
            workspace->id = atoi(fields[1]);
            workspace->name = u16_from_utf8(fields[2]);
            workspace->version = u16_from_utf8(fields[3]);
        }
        else if (strcmp(kind, "PROPERTY") == 0 && count > 2 && workspace)
        {
            workspace->propertyNames = realloc(workspace->propertyNames, sizeof(wchar16 *) * (size_t)(workspace->propertyCount + 1));
            workspace->propertyValues = realloc(workspace->propertyValues, sizeof(wchar16 *) * (size_t)(workspace->propertyCount + 1));
            workspace->propertyNames[workspace->propertyCount] = u16_from_utf8(fields[1]);
            workspace->propertyValues[workspace->propertyCount++] = u16_from_utf8(fields[2]);
        }
        else if (strcmp(kind, "LAYER") == 0 && count > 15)
        {
            layer = calloc(1, sizeof(Layer));
            field = NULL;
            layer->cache = cache;
            layer->id = atoi(fields[1]);
            layer->type = atoi(fields[2]);
            layer->name = u16_from_utf8(fields[3]);
            layer->geometryType = atoi(fields[4]);
            layer->featureClass = u16_from_utf8(fields[5]);
            layer->workspaceId = atoi(fields[6]);
            layer->editing = atoi(fields[7]);
            layer->visible = (uint8_t)atoi(fields[8]);
            layer->minScale = atof(fields[9]);
            layer->maxScale = atof(fields[10]);
            layer->transparency = (short)atoi(fields[11]);
            read_env(fields + 12, &layer->extent);
            layer->subtypeField = -1;
            /* a layer starts in its workspace's default version */
            layer->version = u16_from_utf8("");
            for (int w = 0; w < cache->workspaceCount; w++)
                if (cache->workspaces[w].id == layer->workspaceId)
                {
                    free(layer->version);
                    layer->version = u16_dup(cache->workspaces[w].version);
                }
            layer->geometryField = u16_from_utf8("SHAPE");
            layer->displayField = u16_from_utf8("");
            layer->fidField = u16_from_utf8("OBJECTID");
            cache->layers = realloc(cache->layers, sizeof(Layer *) * (size_t)(cache->layerCount + 1));
            cache->layers[cache->layerCount++] = layer;
        }
        else if (strcmp(kind, "FIELD") == 0 && count > 6 && layer)
        {
            layer->fields = realloc(layer->fields, sizeof(Field) * (size_t)(layer->fieldCount + 1));
            field = &layer->fields[layer->fieldCount++];
            memset(field, 0, sizeof(Field));
            field->name = u16_from_utf8(fields[1]);
            field->alias = u16_from_utf8(fields[2]);
            field->type = atoi(fields[3]);
            field->length = atoi(fields[4]);
            field->nullable = (uint8_t)atoi(fields[5]);
            field->editable = (uint8_t)atoi(fields[6]);
            char *value = count > 7 ? unescape(fields[7]) : NULL;
            field->defaultValue = value ? u16_from_utf8(value) : NULL;
            free(value);
            if (field->type == FT_OID)
            {
                free(layer->fidField);
                layer->fidField = u16_dup(field->name);
            }
        }
        else if (strcmp(kind, "DOMAIN") == 0 && field)
            field->domain = read_domain(malloc(sizeof(Domain)), fields, count, field->type);
        else if (strcmp(kind, "CODE") == 0 && count > 2 && field && field->domain)
            add_code(field->domain, fields[1], fields[2]);
        else if (strcmp(kind, "GEOMETRYFIELD") == 0 && count > 1 && layer)
        {
            free(layer->geometryField);
            layer->geometryField = u16_from_utf8(fields[1]);
        }
        else if (strcmp(kind, "SUBTYPEFIELD") == 0 && count > 1 && layer)
        {
            wchar16 *name = u16_from_utf8(fields[1]);
            for (int i = 0; i < layer->fieldCount; i++)
                if (u16_len(name) == u16_len(layer->fields[i].name) && memcmp(name, layer->fields[i].name, u16_len(name) * 2) == 0)
                    layer->subtypeField = i;
            free(name);
            if (layer->subtypeField >= 0)
                read_domain(&layer->subtypes, fields, 1, layer->fields[layer->subtypeField].type);
        }
        else if (strcmp(kind, "SUBTYPE") == 0 && count > 2 && layer && layer->subtypeField >= 0)
            add_code(&layer->subtypes, fields[1], fields[2]);
        else if (strcmp(kind, "DISPLAYFIELD") == 0 && count > 1 && layer)
        {
            free(layer->displayField);
            layer->displayField = u16_from_utf8(fields[1]);
        }
        else if (strcmp(kind, "NATIVESIZE") == 0 && count > 2 && layer)
        {
            layer->nativeSize.w = atoi(fields[1]);
            layer->nativeSize.h = atoi(fields[2]);
        }
    }
    free(data);
    if (version != 1 || !cache->coordsys)
        return version != 1 ? 2 /* InvalidVersion */ : 3;
    if (!load_features(cache))
        return 3;
    return 0; /* Success */
}

void MapCache_Flush(Cache *cache)
{
    core_lock();
    if (cache && cache->path && cache->dirty)
        save_features(cache);
    core_unlock();
}

void MapCache_Close(Cache *cache) { MapCache_Flush(cache); }

void MapCache_Delete(Cache *cache)
{
    if (!cache)
        return;
    MapCache_Flush(cache);
    for (int l = 0; l < cache->layerCount; l++)
    {
        Layer *layer = cache->layers[l];
        for (int f = 0; f < layer->featureCount; f++)
            feature_free(layer->features[f], layer->fieldCount);
        for (int i = 0; i < layer->fieldCount; i++)
        {
            free(layer->fields[i].name);
            free(layer->fields[i].alias);
            free(layer->fields[i].defaultValue);
            if (layer->fields[i].domain)
                free_domain(layer->fields[i].domain);
            free(layer->fields[i].domain);
        }
        free_domain(&layer->subtypes);
        free(layer->fields);
        free(layer->features);
        free(layer->cached);
        free(layer->name);
        free(layer->featureClass);
        free(layer->version);
        free(layer->displayField);
        free(layer->geometryField);
        free(layer->fidField);
        free(layer);
    }
    for (int w = 0; w < cache->workspaceCount; w++)
    {
        Workspace *workspace = &cache->workspaces[w];
        for (int i = 0; i < workspace->propertyCount; i++)
        {
            free(workspace->propertyNames[i]);
            free(workspace->propertyValues[i]);
        }
        free(workspace->propertyNames);
        free(workspace->propertyValues);
        free(workspace->name);
        free(workspace->version);
    }
    free(cache->workspaces);
    free(cache->layers);
    free(cache->name);
    free(cache->coordsys);
    free(cache->path);
    free(cache->crypto);
    free(cache);
}

uint32_t MapCache_GetChecksum(Cache *cache) { return cache->checksum; }
const wchar16 *MapCache_GetCoordinateSystem(Cache *cache) { return cache->coordsys; }
const wchar16 *MapCache_GetMapName(Cache *cache) { return cache->name; }
void MapCache_QueryInitialExtent(Cache *cache, Env *env) { *env = isnan(cache->initialExtent.minx) ? cache->fullExtent : cache->initialExtent; }
void MapCache_QueryFullExtent(Cache *cache, Env *env) { *env = cache->fullExtent; }
int MapCache_GetWorkspaceCount(Cache *cache) { return cache->workspaceCount; }
Workspace *MapCache_GetWorkspace(Cache *cache, int index) { return index >= 0 && index < cache->workspaceCount ? &cache->workspaces[index] : NULL; }
int MapCache_GetGeoTransformationCount(Cache *cache) { return 0; }
void *MapCache_GetGeoTransformation(Cache *cache, int index) { return NULL; }
int MapCache_GetLayerCount(Cache *cache) { return cache->layerCount; }
Layer *MapCache_GetLayer(Cache *cache, int index) { return index >= 0 && index < cache->layerCount ? cache->layers[index] : NULL; }
void MapCache_QueryXOrigin(Cache *cache, double *x) { *x = cache->xOrigin; }
void MapCache_QueryYOrigin(Cache *cache, double *y) { *y = cache->yOrigin; }
void MapCache_QueryXYScaleFactor(Cache *cache, double *scale) { *scale = cache->xyScale; }

/* the precision system: integer = (value - origin) * scale */
void MapCache_ConvertDistanceToInt(Cache *cache, int *result, const double *distance) { *result = (int)lround(*distance * cache->xyScale); }
void MapCache_ConvertDistanceToDouble(Cache *cache, double *result, int distance) { *result = distance / cache->xyScale; }

void MapCache_ConvertCoordinateToInt(Cache *cache, Pt *result, const double *x, const double *y)
{
    result->x = (int)lround((*x - cache->xOrigin) * cache->xyScale);
    result->y = (int)lround((*y - cache->yOrigin) * cache->xyScale);
}

void MapCache_ConvertCoordinateToDouble(Cache *cache, double *x, double *y, const Pt *coordinate)
{
    *x = coordinate->x / cache->xyScale + cache->xOrigin;
    *y = coordinate->y / cache->xyScale + cache->yOrigin;
}

void MapCache_ConvertEnvelopeToInt(Cache *cache, IEnv *result, const Env *env)
{
    result->minx = (int)floor((env->minx - cache->xOrigin) * cache->xyScale);
    result->miny = (int)floor((env->miny - cache->yOrigin) * cache->xyScale);
    result->maxx = (int)ceil((env->maxx - cache->xOrigin) * cache->xyScale);
    result->maxy = (int)ceil((env->maxy - cache->yOrigin) * cache->xyScale);
}

void MapCache_ConvertEnvelopeToDouble(Cache *cache, Env *result, const IEnv *env)
{
    result->minx = env->minx / cache->xyScale + cache->xOrigin;
    result->miny = env->miny / cache->xyScale + cache->yOrigin;
    result->maxx = env->maxx / cache->xyScale + cache->xOrigin;
    result->maxy = env->maxy / cache->xyScale + cache->yOrigin;
}

/* ---------------------------------------------------------------- workspaces, transformations */

const wchar16 *Workspace_GetName(Workspace *w) { return w ? w->name : NULL; }
const wchar16 *Workspace_GetVersionName(Workspace *w) { return w ? w->version : NULL; }
int Workspace_GetPropertyCount(Workspace *w) { return w ? w->propertyCount : 0; }
const wchar16 *Workspace_GetPropertyName(Workspace *w, int i) { return w && i < w->propertyCount ? w->propertyNames[i] : NULL; }
const wchar16 *Workspace_GetPropertyValue(Workspace *w, int i) { return w && i < w->propertyCount ? w->propertyValues[i] : NULL; }

const wchar16 *GeoTransformation_GetName(void *handle) { return NULL; }
void GeoTransformation_QueryInfo(void *handle, int *type, uint8_t *forward, int *count) { *type = 0; *forward = 1; *count = 0; }
void GeoTransformation_QueryParameters(void *handle, double *parameters) { }

/* ---------------------------------------------------------------- layers */

int Layer_GetID(Layer *layer) { return layer->id; }
int Layer_GetWorkspaceID(Layer *layer) { return layer->workspaceId; }
const wchar16 *Layer_GetName(Layer *layer) { return layer->name; }
void Layer_QueryExtent(Layer *layer, Env *env) { *env = layer->extent; }
void Layer_QueryScaleRange(Layer *layer, double *minScale, double *maxScale) { *minScale = layer->minScale; *maxScale = layer->maxScale; }
short Layer_GetTransparency(Layer *layer) { return layer->transparency; }
int Layer_GetLayerType(Layer *layer) { return layer->type; }
int Layer_GetEditingType(Layer *layer) { return layer->editing; }
uint8_t Layer_GetDefaultVibility(Layer *layer) { return layer->visible; }
const wchar16 *Layer_GetVersionName(Layer *layer) { return layer->version; }
uint8_t Layer_GetIsVersioned(Layer *layer) { return u16_len(layer->version) > 0; }
int Layer_ReadDataSize(Layer *layer, uint32_t offset) { return 0; }
int Layer_ReadData(Layer *layer, uint8_t *data, uint32_t offset, int size) { return 0; }

void Layer_SetVersionName(Layer *layer, const wchar16 *version)
{
    free(layer->version);
    layer->version = u16_dup(version);
    layer->cache->dirty = 1;
}

const wchar16 *FeatureLayer_GetFeatureClassName(Layer *layer) { return layer->featureClass; }
void FeatureLayer_SetAllowDuplicateLabels(Layer *layer, uint8_t allow) { layer->allowDuplicateLabels = allow; }
uint8_t FeatureLayer_GetAllowDuplicateLabels(Layer *layer) { return layer->allowDuplicateLabels; }
int FeatureLayer_GetGeometryType(Layer *layer) { return layer->geometryType; }
const wchar16 *FeatureLayer_GetFidColumnName(Layer *layer) { return layer->fidField; }
const wchar16 *FeatureLayer_GetGeometryColumnName(Layer *layer) { return layer->geometryField; }
const wchar16 *FeatureLayer_GetDisplayColumnName(Layer *layer) { return layer->displayField; }
int FeatureLayer_GetFieldCount(Layer *layer) { return layer->fieldCount; }
int FeatureLayer_GetFieldType(Layer *layer, int i) { return i >= 0 && i < layer->fieldCount ? layer->fields[i].type : -1; }
uint8_t FeatureLayer_GetIsFieldEditable(Layer *layer, int i) { return i >= 0 && i < layer->fieldCount && layer->fields[i].editable; }
uint8_t FeatureLayer_GetIsFieldNullable(Layer *layer, int i) { return i >= 0 && i < layer->fieldCount && layer->fields[i].nullable; }
const wchar16 *FeatureLayer_GetFieldName(Layer *layer, int i) { return i >= 0 && i < layer->fieldCount ? layer->fields[i].name : NULL; }
const wchar16 *FeatureLayer_GetFieldAliasName(Layer *layer, int i) { return i >= 0 && i < layer->fieldCount ? layer->fields[i].alias : NULL; }
int FeatureLayer_GetFieldMaxLength(Layer *layer, int i) { return i >= 0 && i < layer->fieldCount ? layer->fields[i].length : 0; }
int FeatureLayer_GetSubtypeFieldIndex(Layer *layer) { return layer->subtypeField; }
Domain *FeatureLayer_GetSubtypes(Layer *layer) { return layer->subtypeField >= 0 ? &layer->subtypes : NULL; }
/* a field's domain is the same for every subtype */
Domain *FeatureLayer_GetDomain(Layer *layer, int field, int subtype) { return field >= 0 && field < layer->fieldCount ? layer->fields[field].domain : NULL; }
int FeatureLayer_GetLabelGroupCount(Layer *layer) { return 0; }
int FeatureLayer_GetLabelPriority(Layer *layer, int group) { return 0; }
const wchar16 *FeatureLayer_GetLabelName(Layer *layer, int group) { return NULL; }
uint8_t FeatureLayer_DrawLabels(Layer *layer, void *canvas, void *labelEngine, Map *map, int group, const Env *extent, const wchar16 *where) { return 1; }
void *FeatureLayer_GetRenderer(Layer *layer) { return NULL; }
int FeatureLayer_GetSymbolCount(Layer *layer) { return 0; }
const wchar16 *FeatureLayer_GetSymbolLabel(Layer *layer, int index) { return NULL; }
void FeatureLayer_QueryRecommendedSwatchSize(Layer *layer, Sz *size) { size->w = 16; size->h = 16; }
void *FeatureLayer_GetSwatch(Layer *layer, int index, const Color *background, const Sz *size) { return NULL; }

int FeatureLayer_GetGidFieldIndex(Layer *layer)
{
    for (int i = 0; i < layer->fieldCount; i++)
        if (layer->fields[i].type == FT_GLOBALID)
            return i;
    return -1;
}

static int state_matches(int state, int filter)
{
    if (filter == ES_CURRENT)
        return state != ES_DELETED;
    return state == filter;
}

int FeatureLayer_GetFeatureCount(Layer *layer, int editState)
{
    int count = 0;
    core_lock();
    for (int i = 0; i < layer->featureCount; i++)
        if (state_matches(layer->features[i]->state, editState))
            count++;
    core_unlock();
    return count;
}

int FeatureLayer_GetFeatureEditState(Layer *layer, int fid)
{
    Feature *feature = layer_find_feature(layer, fid);
    return feature ? (feature->state == ES_ORIGINAL ? ES_CURRENT : feature->state) : 0;
}

uint8_t FeatureLayer_HasEdits(Layer *layer)
{
    for (int i = 0; i < layer->featureCount; i++)
        if (layer->features[i]->state != ES_ORIGINAL)
            return 1;
    return 0;
}

/* a new feature's id: negative, below every id given before, so that rows not yet saved differ */
int FeatureLayer_GetNewFeatureID(Layer *layer)
{
    core_lock();
    for (int i = 0; i < layer->featureCount; i++)
        if (layer->features[i]->fid <= layer->newFid)
            layer->newFid = layer->features[i]->fid - 1;
    int fid = layer->newFid < 0 ? layer->newFid : -1;
    layer->newFid = fid - 1;
    core_unlock();
    return fid;
}

uint8_t FeatureLayer_IsDataCached(Layer *layer, const Env *extent)
{
    for (int i = 0; i < layer->cachedCount; i++)
        if (env_contains(&layer->cached[i], extent))
            return 1;
    return 0;
}

void FeatureLayer_MarkAsCached(Layer *layer, const Env *extent)
{
    if (!extent)
        return;
    layer->cached = realloc(layer->cached, sizeof(Env) * (size_t)(layer->cachedCount + 1));
    layer->cached[layer->cachedCount++] = *extent;
    layer->cache->dirty = 1;
}

/* the missing area of an extent that is not cached is the extent itself */
int FeatureLayer_QueryMissingDataAreas(Layer *layer, Env **areas, const Env *extent)
{
    if (FeatureLayer_IsDataCached(layer, extent))
    {
        *areas = NULL;
        return 0;
    }
    *areas = malloc(sizeof(Env));
    **areas = *extent;
    return 1;
}

void FeatureLayer_FreeMissingDataAreas(Env *areas) { free(areas); }

/* ---------------------------------------------------------------- features and attributes */

typedef struct { Layer *layer; Feature *feature; } FeatureHandle;

static FeatureHandle *feature_handle(Layer *layer, Feature *feature)
{
    if (!feature)
        return NULL;
    FeatureHandle *handle = malloc(sizeof(FeatureHandle));
    handle->layer = layer;
    handle->feature = feature;
    return handle;
}

FeatureHandle *FeatureLayer_GetCurrentFeature(Layer *layer, int fid)
{
    Feature *feature = layer_find_feature(layer, fid);
    return feature && feature->state != ES_DELETED ? feature_handle(layer, feature) : NULL;
}

FeatureHandle *FeatureLayer_GetMutableFeature(Layer *layer, int fid) { return FeatureLayer_GetCurrentFeature(layer, fid); }
FeatureHandle *FeatureLayer_GetOriginalFeature(Layer *layer, int fid)
{
    Feature *feature = layer_find_feature(layer, fid);
    return feature_handle(layer, feature && feature->original ? feature->original : feature);
}
FeatureHandle *MutableFeature_Create(Layer *layer, int fid) { return NULL; }
void MutableFeature_SetGeometry(FeatureHandle *feature, void *geometry) { }
void MutableFeature_SetAttribute(FeatureHandle *feature, void *attribute, int index) { }

int Feature_GetID(FeatureHandle *h) { return h->feature->fid; }
Layer *Feature_GetLayer(FeatureHandle *h) { return h ? h->layer : NULL; }
uint8_t Feature_IsEmpty(FeatureHandle *h) { return h->feature->pointCount == 0; }
uint8_t Feature_IsGeometryReadOnly(FeatureHandle *h) { return 1; }
void Feature_QueryExtent(FeatureHandle *h, Env *env) { *env = h->feature->extent; }
void Feature_Release(FeatureHandle *h) { free(h); }

typedef struct { int partCount, pointCount; int *partCounts; double *xy; } GeometryHandle;

GeometryHandle *Feature_GetGeometry(FeatureHandle *h)
{
    Feature *feature = h->feature;
    if (feature->pointCount == 0)
        return NULL;
    GeometryHandle *geometry = malloc(sizeof(GeometryHandle));
    geometry->partCount = feature->partCount;
    geometry->pointCount = feature->pointCount;
    geometry->partCounts = malloc(sizeof(int) * (size_t)feature->partCount);
    memcpy(geometry->partCounts, feature->partCounts, sizeof(int) * (size_t)feature->partCount);
    geometry->xy = malloc(sizeof(double) * 2 * (size_t)feature->pointCount);
    memcpy(geometry->xy, feature->xy, sizeof(double) * 2 * (size_t)feature->pointCount);
    return geometry;
}

int Geometry_GetPartCount(GeometryHandle *g) { return g ? g->partCount : 0; }
int *Geometry_GetParts(GeometryHandle *g) { return g ? g->partCounts : NULL; }
void Geometry_QueryParts(GeometryHandle *g, int *parts) { memcpy(parts, g->partCounts, sizeof(int) * (size_t)g->partCount); }
int Geometry_GetPointCount(GeometryHandle *g) { return g ? g->pointCount : 0; }
void Geometry_QueryPoints(GeometryHandle *g, Cache *cache, double *xy) { memcpy(xy, g->xy, sizeof(double) * 2 * (size_t)g->pointCount); }

void Geometry_Release(GeometryHandle *g)
{
    if (!g)
        return;
    free(g->partCounts);
    free(g->xy);
    free(g);
}

typedef struct { int type; int32_t i; double d; float f; wchar16 *text; } Attribute;

static Attribute *attribute_of(int type, const char *value)
{
    if (!value)
        return NULL;
    Attribute *attribute = calloc(1, sizeof(Attribute));
    attribute->type = type;
    attribute->i = atoi(value);
    attribute->d = atof(value);
    attribute->f = (float)attribute->d;
    attribute->text = u16_from_utf8(value);
    return attribute;
}

Attribute *Feature_GetAttribute(FeatureHandle *h, int index)
{
    if (!h || index < 0 || index >= h->layer->fieldCount)
        return NULL;
    if (h->layer->fields[index].type == FT_OID)
    {
        char fid[16];
        sprintf(fid, "%d", h->feature->fid);
        return attribute_of(FT_OID, fid);
    }
    return attribute_of(h->layer->fields[index].type, h->feature->values[index]);
}

int Attribute_GetType(Attribute *a) { return a->type; }
int Attribute_GetSize(Attribute *a) { return (int)(u16_len(a->text) * sizeof(wchar16)); }
const wchar16 *Attribute_GetData(Attribute *a) { return a->text; }

uint8_t Attribute_QueryData(Attribute *a, void *value)
{
    switch (a->type)
    {
        case FT_INT16: *(int16_t *)value = (int16_t)a->i; return 1;
        case FT_INT32: case FT_OID: *(int32_t *)value = a->i; return 1;
        case FT_SINGLE: *(float *)value = a->f; return 1;
        case FT_DOUBLE: case FT_DATE: *(double *)value = a->d; return 1;
        default: return 0;
    }
}

void Attribute_Release(Attribute *a)
{
    if (!a)
        return;
    free(a->text);
    free(a);
}

/* a field's default value, as an attribute of the field's type */
Attribute *FeatureLayer_GetFieldDefaultValue(Layer *layer, int index, int subtype)
{
    if (index < 0 || index >= layer->fieldCount || !layer->fields[index].defaultValue)
        return NULL;
    char *value = utf8_from_u16(layer->fields[index].defaultValue);
    Attribute *attribute = attribute_of(layer->fields[index].type, value);
    free(value);
    return attribute;
}

/* ---------------------------------------------------------------- feature cursors */

typedef struct
{
    Layer *layer;
    int state, position, hasExtent, fidCount;
    Env extent;
    int *fids;
    Where *where;
} Cursor;

Cursor *FeatureLayer_CreateFeatureCursor(Layer *layer, int state)
{
    Cursor *cursor = calloc(1, sizeof(Cursor));
    cursor->layer = layer;
    cursor->state = state;
    cursor->position = -1;
    return cursor;
}

/* a where clause over the layer's fields (see Where.c); one that does not parse is refused */
uint8_t FeatureCursor_SetAttributeFilter(Cursor *cursor, const wchar16 *where, uint8_t ignoreCase)
{
    char *text = utf8_from_u16(where);
    where_free(cursor->where);
    cursor->where = where_parse(cursor->layer, text, ignoreCase);
    free(text);
    return cursor->where != NULL;
}

uint8_t FeatureCursor_SetSpatialFilter(Cursor *cursor, const Env *extent)
{
    if (!extent || isnan(extent->minx))
        return 0;
    cursor->extent = *extent;
    cursor->hasExtent = 1;
    return 1;
}

void FeatureCursor_SetFeatureIDList(Cursor *cursor, const int *fids, int count)
{
    free(cursor->fids);
    cursor->fids = malloc(sizeof(int) * (size_t)(count > 0 ? count : 1));
    memcpy(cursor->fids, fids, sizeof(int) * (size_t)count);
    cursor->fidCount = count;
}

static int cursor_accepts(Cursor *cursor, Feature *feature)
{
    if (!state_matches(feature->state, cursor->state))
        return 0;
    if (cursor->hasExtent && (feature->pointCount == 0 || !env_intersects(&cursor->extent, &feature->extent)))
        return 0;
    if (cursor->fids)
    {
        int listed = 0;
        for (int i = 0; i < cursor->fidCount && !listed; i++)
            listed = cursor->fids[i] == feature->fid;
        if (!listed)
            return 0;
    }
    return !cursor->where || where_test(cursor->where, cursor->layer, feature);
}

uint8_t FeatureCursor_MoveNext(Cursor *cursor)
{
    core_lock();
    Layer *layer = cursor->layer;
    while (++cursor->position < layer->featureCount)
        if (cursor_accepts(cursor, layer->features[cursor->position]))
        {
            core_unlock();
            return 1;
        }
    cursor->position = layer->featureCount;
    core_unlock();
    return 0;
}

void FeatureCursor_Reset(Cursor *cursor) { cursor->position = -1; }

FeatureHandle *FeatureCursor_GetCurrentFeature(Cursor *cursor)
{
    if (cursor->position < 0 || cursor->position >= cursor->layer->featureCount)
        return NULL;
    return feature_handle(cursor->layer, cursor->layer->features[cursor->position]);
}

void FeatureCursor_Delete(Cursor *cursor)
{
    if (!cursor)
        return;
    free(cursor->fids);
    where_free(cursor->where);
    free(cursor);
}

/* ---------------------------------------------------------------- domains (from the schema), renderers (none stored) */

int Domain_GetType(Domain *domain) { return domain ? domain->type : 0; }
const wchar16 *Domain_GetName(Domain *domain) { return domain ? domain->name : NULL; }
int CodedDomain_GetCount(Domain *domain) { return domain ? domain->count : 0; }
Attribute *CodedDomain_GetCode(Domain *domain, int index) { return domain && index >= 0 && index < domain->count ? attribute_of(domain->fieldType, domain->codes[index]) : NULL; }
const wchar16 *CodedDomain_GetLabel(Domain *domain, int index) { return domain && index >= 0 && index < domain->count ? domain->labels[index] : NULL; }
Attribute *RangeDomain_GetMinValue(Domain *domain) { return domain ? attribute_of(domain->fieldType, domain->min) : NULL; }
Attribute *RangeDomain_GetMaxValue(Domain *domain) { return domain ? attribute_of(domain->fieldType, domain->max) : NULL; }

int Renderer_GetType(void *renderer) { return 0; }
int Renderer_GetSymbolCount(void *renderer) { return 0; }
const wchar16 *Renderer_GetSymbolLabel(void *renderer, int index) { return NULL; }
void Renderer_Release(void *renderer) { }
void *UniqueValueRenderer_CreateSymbolMapIterator(void *renderer) { return NULL; }
int UniqueValueRenderer_GetFieldCount(void *renderer) { return 0; }
void UniqueValueRenderer_QueryFields(void *renderer, int *fields) { }
const wchar16 *UniqueValueRenderer_GetFieldDelimiter(void *renderer) { return NULL; }
int ClassBreaksRenderer_GetBreakCount(void *renderer) { return 0; }
void ClassBreaksRenderer_QueryBreaks(void *renderer, double *breaks) { }
void ClassBreaksRenderer_GetMinBreak(void *renderer, double *minBreak) { *minBreak = 0; }
int ClassBreaksRenderer_GetFieldIndex(void *renderer) { return -1; }
void SymbolMapIterator_Reset(void *iterator) { }
const wchar16 *SymbolMapIterator_GetNext(void *iterator, int *index) { *index = -1; return NULL; }
void SymbolMapIterator_Delete(void *iterator) { }

/* ---------------------------------------------------------------- map layers */

typedef struct
{
    Layer *layer;
    Map *map;
    short transparency;
    double minScale, maxScale;
    Env displayExtent;
} MapLayer;

MapLayer *MapLayer_Create(Layer *layer, Map *map)
{
    MapLayer *mapLayer = calloc(1, sizeof(MapLayer));
    mapLayer->layer = layer;
    mapLayer->map = map;
    mapLayer->transparency = layer ? layer->transparency : 0;
    mapLayer->displayExtent = s_empty;
    return mapLayer;
}

void MapLayer_Release(MapLayer *mapLayer) { free(mapLayer); }
void MapLayer_SetDisplayExpression(MapLayer *mapLayer, const wchar16 *expression) { }
uint8_t MapLayer_MarkForRedraw(MapLayer *mapLayer, const Env *extent, int level) { return 1; }
uint8_t MapLayer_WillRender(MapLayer *mapLayer) { return mapLayer->layer && (mapLayer->layer->type == 1 || mapLayer->layer->featureCount > 0); }
void MapLayer_SetTransparency(MapLayer *mapLayer, short transparency) { mapLayer->transparency = transparency; }
short MapLayer_GetTransparency(MapLayer *mapLayer) { return mapLayer->transparency; }
void MapLayer_SetMinScale(MapLayer *mapLayer, const double *scale) { mapLayer->minScale = *scale; }
void MapLayer_QueryMinScale(MapLayer *mapLayer, double *scale) { *scale = mapLayer->minScale; }
void MapLayer_SetMaxScale(MapLayer *mapLayer, const double *scale) { mapLayer->maxScale = *scale; }
void MapLayer_QueryMaxScale(MapLayer *mapLayer, double *scale) { *scale = mapLayer->maxScale; }
void MapLayer_SetDisplayExtent(MapLayer *mapLayer, const Env *extent) { mapLayer->displayExtent = *extent; }
void MapLayer_QueryDisplayExtent(MapLayer *mapLayer, Env *extent) { *extent = mapLayer->displayExtent; }
int FeatureMapLayer_GetFeatureCount(MapLayer *mapLayer) { return mapLayer->layer ? mapLayer->layer->featureCount : 0; }
int FeatureMapLayer_GetDrawingCount(MapLayer *mapLayer) { return FeatureMapLayer_GetFeatureCount(mapLayer); }
uint8_t RasterMapLayer_ClearTiles(MapLayer *mapLayer, void *info) { return 1; }

/* draws the layer's current features in view with one plain symbol per geometry type */
void MapLayer_Draw(MapLayer *mapLayer)
{
    Layer *layer = mapLayer->layer;
    Map *map = mapLayer->map;
    if (!layer || !map)
        return;
    if (layer->type == 1)
    {
        raster_draw(layer, map);
        return;
    }
    core_lock();
    Env view;
    extern void Map_QueryRotatedExtent(Map *, Env *);
    Map_QueryRotatedExtent(map, &view);
    GpGraphics *g = map->image->graphics;
    GpPen *pen;
    GpBrush *brush;
    GdipCreatePen1(0xFF505050u, 1, UnitPixel, &pen);
    GdipCreateSolidFill(0x80A0C8E6u, &brush);
    for (int f = 0; f < layer->featureCount && !map->canceled; f++)
    {
        Feature *feature = layer->features[f];
        if (feature->state == ES_DELETED || feature->pointCount == 0 || !env_intersects(&view, &feature->extent))
            continue;
        Pt *points = malloc(sizeof(Pt) * (size_t)feature->pointCount);
        for (int i = 0; i < feature->pointCount; i++)
        {
            double sx, sy;
            map_to_screen(map, feature->xy[i * 2], feature->xy[i * 2 + 1], &sx, &sy);
            points[i].x = (int)lround(sx);
            points[i].y = (int)lround(sy);
        }
        int start = 0;
        for (int p = 0; p < feature->partCount; p++)
        {
            Pt *part = points + start;
            int count = feature->partCounts[p];
            if (layer->geometryType == GT_POLYGON && count > 2)
            {
                GdipFillPolygonI(g, brush, part, count, 0);
                GdipDrawPolygonI(g, pen, part, count);
            }
            else if (layer->geometryType == GT_POLYLINE && count > 1)
                GdipDrawLinesI(g, pen, part, count);
            else
                for (int i = 0; i < count; i++)
                {
                    GdipFillEllipseI(g, brush, part[i].x - 4, part[i].y - 4, 8, 8);
                    GdipDrawEllipseI(g, pen, part[i].x - 4, part[i].y - 4, 8, 8);
                }
            start += count;
        }
        free(points);
    }
    GdipDeletePen(pen);
    GdipDeleteBrush(brush);
    core_unlock();
}

/* ---------------------------------------------------------------- screen converter */

typedef struct { Map *map; Cache *cache; IEnv fringe; } ScreenConverter;

ScreenConverter *ScreenConverter_Create(Map *map, Cache *cache)
{
    ScreenConverter *converter = calloc(1, sizeof(ScreenConverter));
    converter->map = map;
    converter->cache = cache;
    return converter;
}

void ScreenConverter_SetFringe(ScreenConverter *c, const IEnv *fringe) { c->fringe = *fringe; }
void ScreenConverter_QueryFringe(ScreenConverter *c, IEnv *fringe) { *fringe = c->fringe; }
void ScreenConverter_Release(ScreenConverter *c) { free(c); }

static void cache_to_screen(ScreenConverter *c, const Pt *in, Pt *out)
{
    double x, y, sx, sy;
    MapCache_ConvertCoordinateToDouble(c->cache, &x, &y, in);
    map_to_screen(c->map, x, y, &sx, &sy);
    out->x = (int)lround(sx);
    out->y = (int)lround(sy);
}

uint8_t ScreenConverter_ConvertPoint(ScreenConverter *c, Pt *point, const Pt *coordinate)
{
    cache_to_screen(c, coordinate, point);
    return 1;
}

uint8_t ScreenConverter_ConvertRectangle(ScreenConverter *c, IEnv *rect, const IEnv *extent)
{
    Env env;
    MapCache_ConvertEnvelopeToDouble(c->cache, &env, extent);
    extern void Map_ConvertRectToScreen(Map *, IEnv *, const Env *, int);
    Map_ConvertRectToScreen(c->map, rect, &env, 1);
    return 1;
}

typedef struct { int count; int partCount; int *parts; Pt *points; } PointVector;

static PointVector *convert_points(ScreenConverter *c, const Pt *coordinates, int count)
{
    PointVector *vector = calloc(1, sizeof(PointVector));
    vector->count = count;
    vector->points = malloc(sizeof(Pt) * (size_t)(count > 0 ? count : 1));
    for (int i = 0; i < count; i++)
        cache_to_screen(c, &coordinates[i], &vector->points[i]);
    return vector;
}

PointVector *ScreenConverter_ConvertMultipoint(ScreenConverter *c, const Pt *coordinates, int count) { return convert_points(c, coordinates, count); }
PointVector *ScreenConverter_ConvertPolyline(ScreenConverter *c, const Pt *coordinates, int count) { return convert_points(c, coordinates, count); }
PointVector *ScreenConverter_ConvertPolygon(ScreenConverter *c, const Pt *coordinates, int count, const int *parts, int partCount) { return convert_points(c, coordinates, count); }
