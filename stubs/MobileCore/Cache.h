/*
 * Stand-in for the mobile SDK's native core engine (ESRIMobileCore.dll): the declarations that the cache half's
 * sources share (Cache.c: the cache, its layers and features; Edits.c: the synchronisation's data blocks and the
 * edits; Where.c: where clauses; Raster.c: raster tiles).
 */
#ifndef MOBILE_CACHE_H
#define MOBILE_CACHE_H

#include "MobileCore.h"

enum { FT_INT16 = 0, FT_INT32 = 1, FT_SINGLE = 2, FT_DOUBLE = 3, FT_STRING = 4, FT_DATE = 5, FT_OID = 6,
       FT_GEOMETRY = 7, FT_BLOB = 8, FT_RASTER = 9, FT_GUID = 10, FT_GLOBALID = 11 };
enum { ES_ORIGINAL = 0, ES_CURRENT = 1, ES_ADDED = 2, ES_MODIFIED = 3, ES_DELETED = 4 };
enum { GT_NULL = 0, GT_POINT = 1, GT_MULTIPOINT = 2, GT_POLYLINE = 3, GT_POLYGON = 4 };

typedef struct Cache Cache;
typedef struct Layer Layer;

/* a field's domain (type 1 range, 2 coded values), or a layer's subtypes; values as text */
typedef struct
{
    int type, fieldType, count;
    wchar16 *name;
    char *min, *max;
    char **codes;
    wchar16 **labels;
} Domain;

typedef struct
{
    wchar16 *name, *alias, *defaultValue;
    int type, length;
    uint8_t nullable, editable;
    Domain *domain;
} Field;

typedef struct Feature
{
    int fid, state;
    int partCount, pointCount;
    int *partCounts;
    double *xy;
    Env extent;
    char **values;
    struct Feature *original; /* a modified (or deleted) feature's values as downloaded */
} Feature;

struct Layer
{
    Cache *cache;
    int id, type, geometryType, workspaceId, editing, subtypeField, newFid;
    uint8_t visible, allowDuplicateLabels;
    short transparency;
    double minScale, maxScale;
    Env extent;
    wchar16 *name, *featureClass, *version, *displayField, *geometryField, *fidField;
    Field *fields;
    int fieldCount;
    Domain subtypes;
    Feature **features;
    int featureCount;
    Env *cached;
    int cachedCount;
    Sz nativeSize;
};

typedef struct
{
    int id;
    wchar16 *name, *version;
    wchar16 **propertyNames, **propertyValues;
    int propertyCount;
} Workspace;

/* the key of an encrypted cache (RC4, see Cache.c) */
typedef struct
{
    uint8_t key[256];
    int length;
} Crypto;

struct Cache
{
    char *path;
    wchar16 *name, *coordsys;
    Env fullExtent, initialExtent;
    double xOrigin, yOrigin, xyScale;
    Workspace *workspaces;
    int workspaceCount;
    Layer **layers;
    int layerCount;
    int dirty;
    uint32_t checksum;
    Crypto *crypto;
};

/* Cache.c */
char *cache_read(Cache *cache, const char *folder, const char *name, size_t *size, int *failed);
int cache_write(Cache *cache, const char *folder, const char *name, const uint8_t *data, size_t size);
char *path_join(const char *folder, const char *name);
void feature_free(Feature *feature, int fieldCount);
void feature_set_shape(Feature *feature, const int *partCounts, int partCount, const double *xy, int pointCount);
Feature *layer_find_feature(Layer *layer, int fid);
void layer_add_feature(Layer *layer, Feature *feature);
void layer_remove_feature(Layer *layer, int index);
int env_intersects(const Env *a, const Env *b);
int env_contains(const Env *a, const Env *b);
extern const Env s_empty;

/* Raster.c: draws a raster layer's cached tiles of the map's level into the map's image */
void raster_draw(Layer *layer, Map *map);

/* Where.c: a where clause over a layer's fields (NULL when it does not parse) */
typedef struct Where Where;
Where *where_parse(Layer *layer, const char *text, int ignoreCase);
int where_test(Where *where, Layer *layer, Feature *feature);
void where_free(Where *where);

#endif
