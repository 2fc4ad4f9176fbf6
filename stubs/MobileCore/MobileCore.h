/*
 * Stand-in for the mobile SDK's native core engine (ESRIMobileCore.dll): shared declarations of
 * the stand-in's sources. The flat GDI+ functions come from libgdiplus (the library Mono's
 * System.Drawing uses), so a canvas's device context is a GDI+ graphics that the managed
 * Graphics.FromHdc accepts.
 */
#ifndef MOBILE_CORE_H
#define MOBILE_CORE_H

#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar16;
typedef int GpStatus;
typedef void GpImage, GpGraphics, GpPen, GpBrush, GpPath, GpImageAttributes, GpFont, GpFontFamily, GpStringFormat;

typedef struct { double minx, miny, maxx, maxy; } Env;   /* Geometries.Envelope */
typedef struct { int minx, miny, maxx, maxy; } IEnv;     /* CoreEnvelope */
typedef struct { int x, y; } Pt;                          /* System.Drawing.Point */
typedef struct { int w, h; } Sz;                          /* System.Drawing.Size */
typedef struct { uint8_t r, g, b, a, chroma; } Color;     /* MobileCoreApi.CoreColor */
typedef struct { float x, y, w, h; } RectF;

/* libgdiplus */
GpStatus GdiplusStartup(unsigned long *token, const void *input, void *output);
GpStatus GdipCreateBitmapFromScan0(int w, int h, int stride, int format, uint8_t *scan0, GpImage **bitmap);
GpStatus GdipGetImageGraphicsContext(GpImage *image, GpGraphics **graphics);
GpStatus GdipCreateFromHDC(void *hdc, GpGraphics **graphics);
GpStatus GdipDeleteGraphics(GpGraphics *graphics);
GpStatus GdipDisposeImage(GpImage *image);
GpStatus GdipCloneImage(GpImage *image, GpImage **clone);
GpStatus GdipGraphicsClear(GpGraphics *graphics, uint32_t argb);
GpStatus GdipCreatePen1(uint32_t argb, float width, int unit, GpPen **pen);
GpStatus GdipDeletePen(GpPen *pen);
GpStatus GdipCreateSolidFill(uint32_t argb, GpBrush **brush);
GpStatus GdipDeleteBrush(GpBrush *brush);
GpStatus GdipDrawLineI(GpGraphics *g, GpPen *pen, int x1, int y1, int x2, int y2);
GpStatus GdipDrawLinesI(GpGraphics *g, GpPen *pen, const Pt *points, int count);
GpStatus GdipDrawPolygonI(GpGraphics *g, GpPen *pen, const Pt *points, int count);
GpStatus GdipFillPolygonI(GpGraphics *g, GpBrush *brush, const Pt *points, int count, int fillMode);
GpStatus GdipDrawRectangleI(GpGraphics *g, GpPen *pen, int x, int y, int w, int h);
GpStatus GdipFillRectangleI(GpGraphics *g, GpBrush *brush, int x, int y, int w, int h);
GpStatus GdipDrawEllipseI(GpGraphics *g, GpPen *pen, int x, int y, int w, int h);
GpStatus GdipFillEllipseI(GpGraphics *g, GpBrush *brush, int x, int y, int w, int h);
GpStatus GdipDrawImageRectRectI(GpGraphics *g, GpImage *image, int dx, int dy, int dw, int dh, int sx, int sy, int sw, int sh,
                                int unit, GpImageAttributes *attributes, void *callback, void *data);
GpStatus GdipCreatePath(int fillMode, GpPath **path);
GpStatus GdipAddPathPolygonI(GpPath *path, const Pt *points, int count);
GpStatus GdipStartPathFigure(GpPath *path);
GpStatus GdipFillPath(GpGraphics *g, GpBrush *brush, GpPath *path);
GpStatus GdipDrawPath(GpGraphics *g, GpPen *pen, GpPath *path);
GpStatus GdipDeletePath(GpPath *path);
GpStatus GdipCreateImageAttributes(GpImageAttributes **attributes);
GpStatus GdipSetImageAttributesColorKeys(GpImageAttributes *attributes, int type, int enable, uint32_t low, uint32_t high);
GpStatus GdipSetImageAttributesColorMatrix(GpImageAttributes *attributes, int type, int enable, const float *matrix, const float *gray, int flags);
GpStatus GdipDisposeImageAttributes(GpImageAttributes *attributes);
GpStatus GdipCreateFontFamilyFromName(const wchar16 *name, void *collection, GpFontFamily **family);
GpStatus GdipGetGenericFontFamilySansSerif(GpFontFamily **family);
GpStatus GdipCreateFont(const GpFontFamily *family, float emSize, int style, int unit, GpFont **font);
GpStatus GdipDeleteFont(GpFont *font);
GpStatus GdipDeleteFontFamily(GpFontFamily *family);
GpStatus GdipDrawString(GpGraphics *g, const wchar16 *text, int length, const GpFont *font, const RectF *layout, const GpStringFormat *format, const GpBrush *brush);
GpStatus GdipMeasureString(GpGraphics *g, const wchar16 *text, int length, const GpFont *font, const RectF *layout, const GpStringFormat *format,
                           RectF *bounds, int *codepoints, int *lines);

#define PixelFormat32bppARGB 0x0026200A
#define UnitPixel 2

/* one lock for all drawing and cache state: the map draws on its own thread */
void core_lock(void);
void core_unlock(void);
void core_startup(void);

uint32_t argb(const Color *color);
wchar16 *u16_from_utf8(const char *text);
char *utf8_from_u16(const wchar16 *text);
size_t u16_len(const wchar16 *text);

/* images: a 32-bit GDI+ bitmap with its own graphics; reference counted */
typedef struct Image
{
    GpImage *bitmap;
    GpGraphics *graphics;
    int width, height;
    int refs;
} Image;

Image *image_new(int width, int height);
Image *image_copy(Image *image);
void image_release(Image *image);
Image *image_from_graphics(GpGraphics *graphics);
void image_draw(GpGraphics *target, Image *source, int dx, int dy, int dw, int dh, int sx, int sy, int sw, int sh, int alpha);

/* the map: view (center, resolution, rotation) on a size in pixels, and its image */
typedef struct Map
{
    int width, height;
    Env full;
    double cx, cy, resolution, angle, inchesPerUnit;
    Color background;
    Image *image, *extended;
    int renderStatus;
    uint8_t canceled, refresh, imageCache, rotatedText, optimized, direct;
} Map;

void map_to_screen(const Map *map, double x, double y, double *sx, double *sy);
void map_to_map(const Map *map, double sx, double sy, double *x, double *y);

#endif
