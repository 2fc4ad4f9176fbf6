/*
 * Stand-in for the mobile SDK's native core engine (see Cache.c): a raster layer's tiles. Tiles are squares of 256
 * pixels; at level L, tiles 2^-L of the longer side of the layer's extent wide cover that extent from its upper left
 * corner, columns counted rightwards and rows downwards. A request for an extent at a size in pixels takes the first
 * level whose pixels are no larger than the request's. A tile's picture, as the server sends it, is the cache file
 * Tile_<layer>_<level>_<column>_<row>.bin (encrypted as the cache's other files); a map draws the cached tiles of its
 * level and of the coarser ones under them.
 */
#include <math.h>
#include <stdio.h>
#include <unistd.h>
#include "Cache.h"

GpStatus GdipLoadImageFromFile(const wchar16 *file, GpImage **image);
GpStatus GdipDrawImageRectI(GpGraphics *g, GpImage *image, int x, int y, int w, int h);
void Map_QueryRotatedExtent(Map *map, Env *extent);

#define TILE 256

typedef struct
{
    Layer *layer;
    int level, column, row, columns, rows;
    double size;
} TileInfo;

static double span_of(Layer *layer)
{
    return fmax(layer->extent.maxx - layer->extent.minx, layer->extent.maxy - layer->extent.miny);
}

/* the level whose pixels are no larger than resolution */
static int level_for(Layer *layer, double resolution)
{
    int level = 0;
    while (level < 24 && span_of(layer) / pow(2, level) / TILE > resolution * (1 + 1e-9))
        level++;
    return level;
}

/* every tile of a level */
static TileInfo *tile_info(Layer *layer, int level)
{
    TileInfo *info = calloc(1, sizeof(TileInfo));
    info->layer = layer;
    info->level = level;
    info->size = span_of(layer) / pow(2, level);
    info->columns = (int)ceil((layer->extent.maxx - layer->extent.minx) / info->size - 1e-9);
    info->rows = (int)ceil((layer->extent.maxy - layer->extent.miny) / info->size - 1e-9);
    return info;
}

/* narrows a level's tiles to those of an extent */
static TileInfo *clip(TileInfo *info, const Env *extent)
{
    Layer *layer = info->layer;
    int c0 = (int)floor((extent->minx - layer->extent.minx) / info->size), c1 = (int)ceil((extent->maxx - layer->extent.minx) / info->size) - 1;
    int r0 = (int)floor((layer->extent.maxy - extent->maxy) / info->size), r1 = (int)ceil((layer->extent.maxy - extent->miny) / info->size) - 1;
    c0 = c0 < 0 ? 0 : c0;
    r0 = r0 < 0 ? 0 : r0;
    c1 = c1 >= info->columns ? info->columns - 1 : c1;
    r1 = r1 >= info->rows ? info->rows - 1 : r1;
    info->column = c0;
    info->row = r0;
    info->columns = c1 >= c0 ? c1 - c0 + 1 : 0;
    info->rows = r1 >= r0 ? r1 - r0 + 1 : 0;
    return info;
}

/* the tiles of an extent, at the level of its size in pixels */
TileInfo *RasterLayer_CreateRasterTileInfo(Layer *layer, const Env *extent, const Sz *size)
{
    if (!extent || isnan(extent->minx) || size->w <= 0 || size->h <= 0 || span_of(layer) <= 0)
        return NULL;
    double resolution = fmax((extent->maxx - extent->minx) / size->w, (extent->maxy - extent->miny) / size->h);
    return clip(tile_info(layer, level_for(layer, resolution)), extent);
}

TileInfo *RasterLayer_CreateFullsizeUpdateInfo(Layer *layer, int level) { return level >= 0 ? tile_info(layer, level) : NULL; }
void RasterTileInfo_Delete(TileInfo *info) { free(info); }
int RasterTileInfo_GetTilePixelSize(void) { return TILE; }
int RasterTileInfo_GetLevel(TileInfo *info) { return info->level; }
int RasterTileInfo_GetTileXCount(TileInfo *info) { return info->columns; }
int RasterTileInfo_GetTileYCount(TileInfo *info) { return info->rows; }
int RasterTileInfo_TranslateXCoordinate(TileInfo *info, int x) { return info->column + x; }
int RasterTileInfo_TranslateYCoordinate(TileInfo *info, int y) { return info->row + y; }

static void tile_extent(TileInfo *info, int column, int row, Env *env)
{
    env->minx = info->layer->extent.minx + column * info->size;
    env->maxx = env->minx + info->size;
    env->maxy = info->layer->extent.maxy - row * info->size;
    env->miny = env->maxy - info->size;
}

uint8_t RasterTileInfo_QueryTileExtent(TileInfo *info, Env *env, Sz *size, const Pt *point)
{
    if (!info || point->x < 0 || point->y < 0 || point->x >= info->columns || point->y >= info->rows)
        return 0;
    tile_extent(info, info->column + point->x, info->row + point->y, env);
    size->w = size->h = TILE;
    return 1;
}

static char *tile_name(TileInfo *info, int column, int row)
{
    char *name = malloc(64);
    snprintf(name, 64, "Tile_%d_%d_%d_%d.bin", info->layer->id, info->level, column, row);
    return name;
}

static int tile_exists(TileInfo *info, int column, int row)
{
    char *name = tile_name(info, column, row), *path = path_join(info->layer->cache->path, name);
    int exists = access(path, F_OK) == 0;
    free(name);
    free(path);
    return exists;
}

uint8_t RasterLayer_IsTileCached(Layer *layer, TileInfo *info, const Pt *point)
{
    return info && tile_exists(info, info->column + point->x, info->row + point->y);
}

uint8_t RasterLayer_AddRasterTile(Layer *layer, TileInfo *info, const uint8_t *data, int start, int size, const Pt *point, uint8_t refresh)
{
    if (!info || size <= 0)
        return 0;
    char *name = tile_name(info, info->column + point->x, info->row + point->y);
    int written = cache_write(layer->cache, layer->cache->path, name, data + start, (size_t)size);
    free(name);
    return (uint8_t)written;
}

uint8_t RasterLayer_RemoveRasterTiles(Layer *layer, TileInfo *info)
{
    if (!info)
        return 0;
    for (int row = info->row; row < info->row + info->rows; row++)
        for (int column = info->column; column < info->column + info->columns; column++)
        {
            char *name = tile_name(info, column, row), *path = path_join(layer->cache->path, name);
            unlink(path);
            free(name);
            free(path);
        }
    return 1;
}

void RasterLayer_QueryNativeSize(Layer *layer, Sz *size)
{
    size->w = layer->nativeSize.w > 0 ? layer->nativeSize.w : TILE;
    size->h = layer->nativeSize.h > 0 ? layer->nativeSize.h : TILE;
}

/* a cached tile's picture: the tile file itself, or a decrypted copy of it */
static GpImage *load_tile(Layer *layer, const char *name)
{
    size_t size;
    int failed;
    char *data = cache_read(layer->cache, layer->cache->path, name, &size, &failed);
    if (!data)
        return NULL;
    char temp[] = "/tmp/mobiletileXXXXXX";
    int fd = mkstemp(temp);
    GpImage *image = NULL;
    if (fd >= 0 && write(fd, data, size) == (ssize_t)size)
    {
        wchar16 *path = u16_from_utf8(temp);
        if (GdipLoadImageFromFile(path, &image) != 0)
            image = NULL;
        free(path);
    }
    if (fd >= 0)
    {
        close(fd);
        unlink(temp);
    }
    free(data);
    return image;
}

void raster_draw(Layer *layer, Map *map)
{
    if (span_of(layer) <= 0 || map->resolution <= 0)
        return;
    core_lock();
    Env view, tile;
    Map_QueryRotatedExtent(map, &view);
    int top = level_for(layer, map->resolution);
    for (int level = 0; level <= top && !map->canceled; level++)
    {
        TileInfo *info = clip(tile_info(layer, level), &view);
        for (int row = info->row; row < info->row + info->rows; row++)
            for (int column = info->column; column < info->column + info->columns; column++)
            {
                tile_extent(info, column, row, &tile);
                if (!env_intersects(&view, &tile) || !tile_exists(info, column, row))
                    continue;
                char *name = tile_name(info, column, row);
                GpImage *image = load_tile(layer, name);
                free(name);
                if (!image)
                    continue;
                double x0, y0, x1, y1;
                map_to_screen(map, tile.minx, tile.maxy, &x0, &y0);
                map_to_screen(map, tile.maxx, tile.miny, &x1, &y1);
                GdipDrawImageRectI(map->image->graphics, image, (int)lround(x0), (int)lround(y0), (int)lround(x1 - x0), (int)lround(y1 - y0));
                GdipDisposeImage(image);
            }
        free(info);
    }
    core_unlock();
}
