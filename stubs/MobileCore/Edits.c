/*
 * Stand-in for the mobile SDK's native core engine (see Cache.c): the synchronisation's data blocks and the edits of
 * a cache's features. A data block is a feature as the SDK saves an edit and as the mobile server sends a download
 * (stubs/MobileServer/FeatureFormat.cs): int32 block size (itself included), int32 fid, the compressed shape in the
 * cache's precision system, then one value per field, as a BinaryWriter writes it after the field's type (int16,
 * int32, single, double, a date as an OLE automation double, strings length-prefixed UTF-16, a blob as its uint32
 * length and bytes); a null is the type's maximum, a NaN or an empty string. A compressed shape is a point's x and
 * y, or a uint16 of flags (1 one part, 2 ushort offsets from the envelope's minimum), the envelope (its minimum, then
 * its maximum or offsets), an int32 point count, for several parts (never for a multipoint) a uint16 part count and
 * each part's int32 point count, then the coordinates. A download is an int32 count, then that many blocks.
 * Edits keep a modified feature's downloaded values (its original) until they are posted or cancelled.
 */
#include <float.h>
#include <limits.h>
#include <math.h>
#include <stdio.h>
#include "Cache.h"

enum { TE_NO_ERROR = 0, TE_NEW_FEATURE_EXISTS = 2, TE_INVALID_FID = 3, TE_FEATURE_DELETED = 4, TE_INVALID_DATA = 5 };

typedef struct { const uint8_t *p, *end; int bad; } Reader;

static int need(Reader *r, size_t n)
{
    if (r->bad || (size_t)(r->end - r->p) < n)
        r->bad = 1;
    return !r->bad;
}

static void take(Reader *r, void *value, size_t n)
{
    if (need(r, n))
    {
        memcpy(value, r->p, n);
        r->p += n;
    }
    else
        memset(value, 0, n);
}

static int32_t read_i32(Reader *r) { int32_t v; take(r, &v, 4); return v; }
static uint16_t read_u16(Reader *r) { uint16_t v; take(r, &v, 2); return v; }

/* a BinaryWriter string: a 7-bit encoded byte count, then UTF-16 */
static char *read_string(Reader *r)
{
    uint32_t length = 0;
    for (int shift = 0; shift < 35; shift += 7)
    {
        uint8_t b = 0;
        take(r, &b, 1);
        length |= (uint32_t)(b & 0x7F) << shift;
        if (!(b & 0x80))
            break;
    }
    if (!need(r, length))
        return NULL;
    wchar16 *text = malloc(length + 2);
    memcpy(text, r->p, length);
    text[length / 2] = 0;
    r->p += length;
    char *result = utf8_from_u16(text);
    free(text);
    return result;
}

static char *read_value(Reader *r, int type)
{
    char text[64];
    switch (type)
    {
        case FT_INT16:
        {
            int16_t v;
            take(r, &v, 2);
            if (v == SHRT_MAX)
                return NULL;
            snprintf(text, sizeof text, "%d", v);
            return strdup(text);
        }
        case FT_INT32:
        case FT_OID:
        {
            int32_t v = read_i32(r);
            if (v == INT_MAX)
                return NULL;
            snprintf(text, sizeof text, "%d", v);
            return strdup(text);
        }
        case FT_SINGLE:
        {
            float v;
            take(r, &v, 4);
            if (v == FLT_MAX)
                return NULL;
            snprintf(text, sizeof text, "%.9g", v);
            return strdup(text);
        }
        case FT_DOUBLE:
        case FT_DATE:
        {
            double v;
            take(r, &v, 8);
            if (isnan(v))
                return NULL;
            snprintf(text, sizeof text, "%.17g", v);
            return strdup(text);
        }
        case FT_BLOB:
        case FT_RASTER:
        {
            uint32_t length = (uint32_t)read_i32(r);
            if (need(r, length))
                r->p += length;
            return NULL;
        }
        default:
        {
            char *value = read_string(r);
            if (value && !*value)
            {
                free(value);
                value = NULL;
            }
            return value;
        }
    }
}

static void read_shape(Reader *r, Layer *layer, Feature *feature)
{
    Cache *c = layer->cache;
    if (layer->geometryType == GT_POINT)
    {
        int32_t x = read_i32(r), y = read_i32(r), one = 1;
        double xy[2] = { x / c->xyScale + c->xOrigin, y / c->xyScale + c->yOrigin };
        feature_set_shape(feature, &one, 1, xy, 1);
        return;
    }
    uint16_t flags = read_u16(r);
    int32_t minx = read_i32(r), miny = read_i32(r);
    if (flags & 2)
    {
        read_u16(r);
        read_u16(r);
    }
    else
    {
        read_i32(r);
        read_i32(r);
    }
    int32_t count = read_i32(r);
    if (count < 0 || !need(r, (size_t)count * ((flags & 2) ? 4 : 8)))
        return;
    int partCount = 1;
    int *parts;
    if (layer->geometryType != GT_MULTIPOINT && !(flags & 1))
    {
        partCount = read_u16(r);
        parts = malloc(sizeof(int) * (size_t)(partCount + 1));
        int total = 0;
        for (int i = 0; i < partCount; i++)
            total += parts[i] = read_i32(r);
        if (total != count)
            r->bad = 1;
    }
    else
    {
        parts = malloc(sizeof(int));
        parts[0] = count;
    }
    double *xy = malloc(sizeof(double) * 2 * (size_t)(count + 1));
    for (int i = 0; i < count && !r->bad; i++)
    {
        int32_t x = (flags & 2) ? minx + read_u16(r) : read_i32(r);
        int32_t y = (flags & 2) ? miny + read_u16(r) : read_i32(r);
        xy[i * 2] = x / c->xyScale + c->xOrigin;
        xy[i * 2 + 1] = y / c->xyScale + c->yOrigin;
    }
    if (!r->bad)
        feature_set_shape(feature, parts, partCount, xy, count);
    free(parts);
    free(xy);
}

/* reads the data block at data; gives its size, or -1 when it is not a valid block */
static int read_block(Layer *layer, const uint8_t *data, Feature **result)
{
    Reader r = { data, data + 4, 0 };
    int32_t size = read_i32(&r);
    if (size < 8)
        return -1;
    r.end = data + size;
    Feature *feature = calloc(1, sizeof(Feature));
    feature->fid = read_i32(&r);
    feature->extent = s_empty;
    read_shape(&r, layer, feature);
    feature->values = calloc((size_t)(layer->fieldCount ? layer->fieldCount : 1), sizeof(char *));
    for (int i = 0; i < layer->fieldCount; i++)
        feature->values[i] = read_value(&r, layer->fields[i].type);
    if (r.bad)
    {
        feature_free(feature, layer->fieldCount);
        return -1;
    }
    *result = feature;
    return size;
}

/* takes the shape and values of from (which is freed) into to */
static void take_content(Layer *layer, Feature *to, Feature *from)
{
    for (int i = 0; i < layer->fieldCount; i++)
        free(to->values[i]);
    free(to->values);
    free(to->partCounts);
    free(to->xy);
    to->values = from->values;
    to->partCounts = from->partCounts;
    to->xy = from->xy;
    to->partCount = from->partCount;
    to->pointCount = from->pointCount;
    to->extent = from->extent;
    feature_free(from->original, layer->fieldCount);
    free(from);
}

static int index_of(Layer *layer, int fid)
{
    for (int i = 0; i < layer->featureCount; i++)
        if (layer->features[i]->fid == fid)
            return i;
    return -1;
}

/* a new feature (a negative fid that no feature has) */
int FeatureLayer_AddNewFeatureFromDataBlock(Layer *layer, const uint8_t *data)
{
    Feature *feature;
    if (read_block(layer, data, &feature) < 0)
        return TE_INVALID_DATA;
    core_lock();
    int result = layer_find_feature(layer, feature->fid) ? TE_NEW_FEATURE_EXISTS : feature->fid >= 0 ? TE_INVALID_FID : TE_NO_ERROR;
    if (result == TE_NO_ERROR)
    {
        feature->state = ES_ADDED;
        layer_add_feature(layer, feature);
    }
    else
        feature_free(feature, layer->fieldCount);
    core_unlock();
    return result;
}

/* new values of a feature; a downloaded feature keeps its downloaded values as its original */
int FeatureLayer_ModifyFeatureFromDataBlock(Layer *layer, const uint8_t *data)
{
    Feature *edited;
    if (read_block(layer, data, &edited) < 0)
        return TE_INVALID_DATA;
    core_lock();
    Feature *feature = layer_find_feature(layer, edited->fid);
    int result = !feature ? TE_INVALID_FID : feature->state == ES_DELETED ? TE_FEATURE_DELETED : TE_NO_ERROR;
    if (result != TE_NO_ERROR)
        feature_free(edited, layer->fieldCount);
    else
    {
        if (feature->state == ES_ORIGINAL)
        {
            Feature *original = calloc(1, sizeof(Feature));
            *original = *feature;
            original->original = NULL;
            feature->values = calloc((size_t)(layer->fieldCount ? layer->fieldCount : 1), sizeof(char *));
            feature->partCounts = NULL;
            feature->xy = NULL;
            feature->original = original;
            feature->state = ES_MODIFIED;
        }
        take_content(layer, feature, edited);
        layer->cache->dirty = 1;
    }
    core_unlock();
    return result;
}

/* deletes an added feature, marks any other as deleted */
int FeatureLayer_DeleteFeature(Layer *layer, int fid)
{
    core_lock();
    int index = index_of(layer, fid);
    int result = index < 0 ? TE_INVALID_FID : layer->features[index]->state == ES_DELETED ? TE_FEATURE_DELETED : TE_NO_ERROR;
    if (result == TE_NO_ERROR && layer->features[index]->state == ES_ADDED)
        layer_remove_feature(layer, index);
    else if (result == TE_NO_ERROR)
    {
        layer->features[index]->state = ES_DELETED;
        layer->cache->dirty = 1;
    }
    core_unlock();
    return result;
}

/* undoes a feature's edit: an added feature goes, another gets back its downloaded values */
static void cancel_edit(Layer *layer, int index)
{
    Feature *feature = layer->features[index];
    if (feature->state == ES_ADDED)
    {
        layer_remove_feature(layer, index);
        return;
    }
    if (feature->original)
    {
        Feature *original = feature->original;
        feature->original = NULL;
        take_content(layer, feature, original);
    }
    feature->state = ES_ORIGINAL;
    layer->cache->dirty = 1;
}

/* data: int32 count, then the fids */
void FeatureLayer_CancelFeatureUpdates(Layer *layer, const uint8_t *data)
{
    int32_t count;
    memcpy(&count, data, 4);
    core_lock();
    for (int k = 0; k < count; k++)
    {
        int32_t fid;
        memcpy(&fid, data + 4 + 4 * k, 4);
        int index = index_of(layer, fid);
        if (index >= 0)
            cancel_edit(layer, index);
    }
    core_unlock();
}

uint8_t FeatureLayer_CancelAllUpdates(Layer *layer)
{
    core_lock();
    for (int i = layer->featureCount - 1; i >= 0; i--)
        if (layer->features[i]->state != ES_ORIGINAL)
            cancel_edit(layer, i);
    core_unlock();
    return 1;
}

/* posted edits: each feature takes the server's fid and becomes a downloaded one */
void FeatureLayer_CommitFeatures(Layer *layer, int count, const int *oldFids, const int *newFids)
{
    core_lock();
    for (int k = 0; k < count; k++)
    {
        int index = index_of(layer, oldFids[k]);
        if (index < 0)
            continue;
        Feature *feature = layer->features[index];
        int other = oldFids[k] != newFids[k] ? index_of(layer, newFids[k]) : -1;
        if (other >= 0)
            layer_remove_feature(layer, other);
        feature->fid = newFids[k];
        feature->state = ES_ORIGINAL;
        feature_free(feature->original, layer->fieldCount);
        feature->original = NULL;
    }
    layer->cache->dirty = 1;
    core_unlock();
}

/* removes features (posted deletions); extent grows by what they covered */
void FeatureLayer_RemoveFeatures(Layer *layer, int count, const int *fids, Env *extent)
{
    core_lock();
    for (int k = 0; k < count; k++)
    {
        int index = index_of(layer, fids[k]);
        if (index < 0)
            continue;
        Env e = layer->features[index]->extent;
        if (extent && !isnan(e.minx))
        {
            if (isnan(extent->minx) || e.minx < extent->minx) extent->minx = e.minx;
            if (isnan(extent->miny) || e.miny < extent->miny) extent->miny = e.miny;
            if (isnan(extent->maxx) || e.maxx > extent->maxx) extent->maxx = e.maxx;
            if (isnan(extent->maxy) || e.maxy > extent->maxy) extent->maxy = e.maxy;
        }
        layer_remove_feature(layer, index);
    }
    core_unlock();
}

/* removes downloaded features (not edited ones) that intersect (or lie inside) an extent and pass a where clause;
   gives the count removed, or -2 for a where clause that does not parse */
int FeatureLayer_RemoveOriginalFeatures(Layer *layer, const Env *extent, const wchar16 *where, uint8_t intersecting)
{
    Where *filter = NULL;
    if (where && u16_len(where) > 0)
    {
        char *text = utf8_from_u16(where);
        filter = where_parse(layer, text, 1);
        free(text);
        if (!filter)
            return -2;
    }
    int removed = 0;
    core_lock();
    for (int i = layer->featureCount - 1; i >= 0; i--)
    {
        Feature *feature = layer->features[i];
        if (feature->state != ES_ORIGINAL || (filter && !where_test(filter, layer, feature)))
            continue;
        if (extent && !(intersecting ? env_intersects(extent, &feature->extent) : env_contains(extent, &feature->extent)))
            continue;
        layer_remove_feature(layer, i);
        removed++;
    }
    /* an extent cleared whole is no longer cached */
    for (int c = layer->cachedCount - 1; !filter && extent && c >= 0; c--)
        if (env_contains(extent, &layer->cached[c]))
        {
            layer->cached[c] = layer->cached[--layer->cachedCount];
            layer->cache->dirty = 1;
        }
    core_unlock();
    where_free(filter);
    return removed;
}

/* a download: int32 count, then the blocks; a feature edited here keeps its edit */
void FeatureLayer_AddFeatures(Layer *layer, Env *extent, const uint8_t *data, int start)
{
    const uint8_t *p = data + start;
    int32_t count;
    memcpy(&count, p, 4);
    p += 4;
    core_lock();
    for (int k = 0; k < count; k++)
    {
        Feature *feature;
        int size = read_block(layer, p, &feature);
        if (size < 0)
            break;
        p += size;
        int index = index_of(layer, feature->fid);
        if (index < 0)
            layer_add_feature(layer, feature);
        else if (layer->features[index]->state == ES_ORIGINAL)
        {
            feature_free(layer->features[index], layer->fieldCount);
            layer->features[index] = feature;
            layer->cache->dirty = 1;
        }
        else
            feature_free(feature, layer->fieldCount);
    }
    core_unlock();
}

int FeatureLayer_AddNewFeature(Layer *layer, void *feature) { return TE_INVALID_DATA; }
/* blobs are not kept by this stand-in */
uint32_t FeatureLayer_StoreBlob(Layer *layer, const uint8_t *data, int size) { return 0; }
