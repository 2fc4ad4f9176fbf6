/*
 * Stand-in for the mobile SDK's native core engine (ESRIMobileCore.dll), drawing half: the map
 * view (extent, scale, rotation, map/screen conversions), images, canvases, pens, brushes, fonts
 * and the label engine, drawn with GDI+ (libgdiplus). Also the BitBlt that the SDK's WindowsApi
 * calls and the DeleteObject that its MapImage calls, mapped here from gdi32 by the assembly's
 * .config. Labels are not placed.
 */
#include <math.h>
#include <pthread.h>
#include "MobileCore.h"

#define PI 3.14159265358979323846

/* ---------------------------------------------------------------- common */

static pthread_mutex_t s_lock;
static pthread_once_t s_once = PTHREAD_ONCE_INIT;

static void init_lock(void)
{
    pthread_mutexattr_t attributes;
    pthread_mutexattr_init(&attributes);
    pthread_mutexattr_settype(&attributes, PTHREAD_MUTEX_RECURSIVE);
    pthread_mutex_init(&s_lock, &attributes);
    struct { uint32_t version; void *callback; int suppressThread, suppressCodecs; } input = { 1, NULL, 0, 0 };
    unsigned long token;
    GdiplusStartup(&token, &input, NULL);
}

void core_startup(void) { pthread_once(&s_once, init_lock); }
void core_lock(void) { core_startup(); pthread_mutex_lock(&s_lock); }
void core_unlock(void) { pthread_mutex_unlock(&s_lock); }

uint32_t argb(const Color *color)
{
    if (!color)
        return 0;
    return ((uint32_t)color->a << 24) | ((uint32_t)color->r << 16) | ((uint32_t)color->g << 8) | color->b;
}

size_t u16_len(const wchar16 *text)
{
    size_t n = 0;
    while (text && text[n])
        n++;
    return n;
}

wchar16 *u16_from_utf8(const char *text)
{
    size_t n = strlen(text ? text : "");
    wchar16 *result = malloc((n + 1) * sizeof(wchar16));
    size_t j = 0;
    for (size_t i = 0; i < n; )
    {
        unsigned char c = (unsigned char)text[i];
        uint32_t code = c;
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (extra)
            code = c & (0x3F >> extra);
        i++;
        for (int k = 0; k < extra && i < n; k++, i++)
            code = (code << 6) | ((unsigned char)text[i] & 0x3F);
        if (code >= 0x10000)
        {
            code -= 0x10000;
            result[j++] = (wchar16)(0xD800 + (code >> 10));
            code = 0xDC00 + (code & 0x3FF);
        }
        result[j++] = (wchar16)code;
    }
    result[j] = 0;
    return result;
}

char *utf8_from_u16(const wchar16 *text)
{
    size_t n = u16_len(text);
    char *result = malloc(n * 3 + 1);
    size_t j = 0;
    for (size_t i = 0; i < n; i++)
    {
        uint32_t code = text[i];
        if (code >= 0xD800 && code < 0xDC00 && i + 1 < n)
            code = 0x10000 + ((code - 0xD800) << 10) + (text[++i] - 0xDC00);
        if (code < 0x80)
            result[j++] = (char)code;
        else if (code < 0x800)
        {
            result[j++] = (char)(0xC0 | (code >> 6));
            result[j++] = (char)(0x80 | (code & 0x3F));
        }
        else if (code < 0x10000)
        {
            result[j++] = (char)(0xE0 | (code >> 12));
            result[j++] = (char)(0x80 | ((code >> 6) & 0x3F));
            result[j++] = (char)(0x80 | (code & 0x3F));
        }
        else
        {
            result = realloc(result, n * 3 + j + 5);
            result[j++] = (char)(0xF0 | (code >> 18));
            result[j++] = (char)(0x80 | ((code >> 12) & 0x3F));
            result[j++] = (char)(0x80 | ((code >> 6) & 0x3F));
            result[j++] = (char)(0x80 | (code & 0x3F));
        }
    }
    result[j] = 0;
    return result;
}

int GetDPI(void) { return 96; }

/* ---------------------------------------------------------------- images */

/* graphics handed out as device contexts, to find the image behind one */
#define MAX_IMAGES 4096
static Image *s_images[MAX_IMAGES];

Image *image_new(int width, int height)
{
    if (width < 1) width = 1;
    if (height < 1) height = 1;
    core_lock();
    Image *image = calloc(1, sizeof(Image));
    GdipCreateBitmapFromScan0(width, height, 0, PixelFormat32bppARGB, NULL, &image->bitmap);
    GdipGetImageGraphicsContext(image->bitmap, &image->graphics);
    GdipGraphicsClear(image->graphics, 0);
    image->width = width;
    image->height = height;
    image->refs = 1;
    for (int i = 0; i < MAX_IMAGES; i++)
        if (!s_images[i])
        {
            s_images[i] = image;
            break;
        }
    core_unlock();
    return image;
}

void image_release(Image *image)
{
    if (!image)
        return;
    core_lock();
    if (--image->refs == 0)
    {
        for (int i = 0; i < MAX_IMAGES; i++)
            if (s_images[i] == image)
                s_images[i] = NULL;
        GdipDeleteGraphics(image->graphics);
        GdipDisposeImage(image->bitmap);
        free(image);
    }
    core_unlock();
}

Image *image_from_graphics(GpGraphics *graphics)
{
    for (int i = 0; i < MAX_IMAGES; i++)
        if (s_images[i] && s_images[i]->graphics == graphics)
            return s_images[i];
    return NULL;
}

/* draws a part of the source image, with alpha (0..255) applied to every pixel */
void image_draw(GpGraphics *target, Image *source, int dx, int dy, int dw, int dh, int sx, int sy, int sw, int sh, int alpha)
{
    if (!target || !source)
        return;
    core_lock();
    GpImageAttributes *attributes = NULL;
    if (alpha < 255)
    {
        float matrix[25] = { 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, alpha / 255.0f, 0, 0, 0, 0, 0, 1 };
        GdipCreateImageAttributes(&attributes);
        GdipSetImageAttributesColorMatrix(attributes, 0, 1, matrix, NULL, 0);
    }
    GdipDrawImageRectRectI(target, source->bitmap, dx, dy, dw, dh, sx, sy, sw, sh, UnitPixel, attributes, NULL, NULL);
    if (attributes)
        GdipDisposeImageAttributes(attributes);
    core_unlock();
}

Image *image_copy(Image *image)
{
    Image *copy = image_new(image->width, image->height);
    image_draw(copy->graphics, image, 0, 0, image->width, image->height, 0, 0, image->width, image->height, 255);
    return copy;
}

static void rect_of(const IEnv *rect, const Image *image, int *x, int *y, int *w, int *h)
{
    if (rect)
    {
        *x = rect->minx; *y = rect->miny; *w = rect->maxx - rect->minx; *h = rect->maxy - rect->miny;
    }
    else
    {
        *x = 0; *y = 0; *w = image->width; *h = image->height;
    }
}

void Image_AddRef(Image *image) { core_lock(); if (image) image->refs++; core_unlock(); }
void Image_Release(Image *image) { image_release(image); }
int Image_GetWidth(Image *image) { return image ? image->width : 0; }
int Image_GetHeight(Image *image) { return image ? image->height : 0; }
int Image_GetPixelSize(Image *image) { return 4; }
int Image_GetSpan(Image *image) { return image ? image->width * 4 : 0; }
void *Image_GetBits(Image *image) { return NULL; }
GpGraphics *Image_GetGDIHandle(Image *image) { return image ? image->graphics : NULL; }

Image *RGBImage_Create(const Sz *size) { return image_new(size->w, size->h); }
Image *RGBImage_Clone(Image *image) { return image ? image_copy(image) : NULL; }

/* on Mono an HBITMAP is the GDI+ bitmap itself */
Image *RGBImage_CreateFromHBitmap(GpImage *bitmap)
{
    if (!bitmap)
        return NULL;
    uint32_t w = 0, h = 0;
    extern GpStatus GdipGetImageWidth(GpImage *, uint32_t *);
    extern GpStatus GdipGetImageHeight(GpImage *, uint32_t *);
    GdipGetImageWidth(bitmap, &w);
    GdipGetImageHeight(bitmap, &h);
    Image *image = image_new((int)w, (int)h);
    core_lock();
    GdipDrawImageRectRectI(image->graphics, bitmap, 0, 0, (int)w, (int)h, 0, 0, (int)w, (int)h, UnitPixel, NULL, NULL, NULL);
    core_unlock();
    return image;
}

uint8_t RGBImage_ScaleTo(Image *image, Image *target, const IEnv *src, const IEnv *dst)
{
    int sx, sy, sw, sh, dx, dy, dw, dh;
    rect_of(src, image, &sx, &sy, &sw, &sh);
    rect_of(dst, target, &dx, &dy, &dw, &dh);
    image_draw(target->graphics, image, dx, dy, dw, dh, sx, sy, sw, sh, 255);
    return 1;
}

Image *RGBImage_Scale(Image *image, const IEnv *src, const Sz *size)
{
    if (!image)
        return NULL;
    Image *scaled = image_new(size->w, size->h);
    int sx, sy, sw, sh;
    rect_of(src, image, &sx, &sy, &sw, &sh);
    image_draw(scaled->graphics, image, 0, 0, size->w, size->h, sx, sy, sw, sh, 255);
    return scaled;
}

Image *RGBImage_Rotate(Image *image, const double *angle, const Color *background) { return image ? image_copy(image) : NULL; }

uint8_t RGBImage_FillColor(Image *image, const Color *color, const IEnv *rect)
{
    if (!image)
        return 0;
    int x, y, w, h;
    rect_of(rect, image, &x, &y, &w, &h);
    core_lock();
    GpBrush *brush;
    GdipCreateSolidFill(argb(color), &brush);
    GdipFillRectangleI(image->graphics, brush, x, y, w, h);
    GdipDeleteBrush(brush);
    core_unlock();
    return 1;
}

uint8_t RGBImage_ColorOverlay(Image *image, const Color *key, void *gray, const IEnv *src, const Pt *offset, uint8_t simple) { return 1; }

uint8_t RGBImage_OpaqueOverlay(Image *image, Image *source, const IEnv *src, const Pt *offset)
{
    if (!image || !source)
        return 0;
    int sx, sy, sw, sh;
    rect_of(src, source, &sx, &sy, &sw, &sh);
    image_draw(image->graphics, source, offset->x, offset->y, sw, sh, sx, sy, sw, sh, 255);
    return 1;
}

uint8_t RGBImage_TransparentOverlay(Image *image, Image *source, const IEnv *src, const Color *key, const Pt *offset)
{
    if (!image || !source)
        return 0;
    int sx, sy, sw, sh;
    rect_of(src, source, &sx, &sy, &sw, &sh);
    core_lock();
    GpImageAttributes *attributes;
    GdipCreateImageAttributes(&attributes);
    uint32_t color = argb(key) | 0xFF000000u;
    GdipSetImageAttributesColorKeys(attributes, 0, 1, color, color);
    GdipDrawImageRectRectI(image->graphics, source->bitmap, offset->x, offset->y, sw, sh, sx, sy, sw, sh, UnitPixel, attributes, NULL, NULL);
    GdipDisposeImageAttributes(attributes);
    core_unlock();
    return 1;
}

uint8_t RGBImage_AlphaOverlay(Image *image, Image *source, void *gray, const IEnv *src, const Pt *offset) { return RGBImage_OpaqueOverlay(image, source, src, offset); }

/* gray images (masks) are not drawn by this stand-in */
void *GrayImage_Create(const Sz *size) { return image_new(size->w, size->h); }
void *GrayImage_Clone(Image *image) { return image ? image_copy(image) : NULL; }
uint8_t GrayImage_ScaleTo(Image *image, Image *target, const IEnv *src, const IEnv *dst) { return RGBImage_ScaleTo(image, target, src, dst); }
void *GrayImage_Scale(Image *image, const IEnv *src, const Sz *size) { return RGBImage_Scale(image, src, size); }
void *GrayImage_Rotate(Image *image, const double *angle, int background) { return image ? image_copy(image) : NULL; }
uint8_t GrayImage_FillValue(Image *image, int value, const IEnv *rect) { return 1; }
uint8_t GrayImage_OpaqueOverlay(Image *image, Image *source, const IEnv *src, const Pt *offset) { return RGBImage_OpaqueOverlay(image, source, src, offset); }

/*
 * A device context handed out by GDI+ is its graphics, held busy until it is released; drawing
 * goes through a new graphics on the same surface.
 */
static GpGraphics *device_graphics(void *hdc)
{
    GpGraphics *graphics = NULL;
    if (!hdc || GdipCreateFromHDC(hdc, &graphics) != 0)
        return NULL;
    return graphics;
}

/* copies pixels between two device contexts; the source must be one of the engine's images */
int BitBlt(void *target, int x, int y, int width, int height, GpGraphics *source, int xs, int ys, uint32_t rop)
{
    core_lock();
    Image *image = image_from_graphics(source);
    GpGraphics *graphics = image ? device_graphics(target) : NULL;
    if (graphics)
    {
        GdipDrawImageRectRectI(graphics, image->bitmap, x, y, width, height, xs, ys, width, height, UnitPixel, NULL, NULL, NULL);
        GdipDeleteGraphics(graphics);
    }
    core_unlock();
    return graphics != NULL;
}

/* on Mono an HBITMAP is a GDI+ bitmap of its own (see RGBImage_CreateFromHBitmap) */
int DeleteObject(GpImage *object)
{
    return object && GdipDisposeImage(object) == 0;
}

void OutputImageToDevice(void *target, Image *image, const IEnv *rect)
{
    if (!image)
        return;
    int x, y, w, h;
    rect_of(rect, image, &x, &y, &w, &h);
    GpGraphics *graphics = device_graphics(target);
    image_draw(graphics, image, x, y, w, h, x, y, w, h, 255);
    if (graphics)
        GdipDeleteGraphics(graphics);
}

/* ---------------------------------------------------------------- pens, brushes, fonts */

typedef struct { int refs; Color color; int width; GpPen *pen; void *segmentor; } Pen;
typedef struct { int refs; Color color; GpBrush *brush; } Brush;
typedef struct { int refs; wchar16 *face; int height; uint8_t bold, italic, underline, strikeout; double angle; GpFont *font; } Font;

Pen *Pen_Create(const Color *color, int width, void *segmentor)
{
    core_lock();
    Pen *pen = calloc(1, sizeof(Pen));
    pen->refs = 1;
    pen->color = *color;
    pen->width = width < 1 ? 1 : width;
    pen->segmentor = segmentor;
    GdipCreatePen1(argb(color), (float)pen->width, UnitPixel, &pen->pen);
    core_unlock();
    return pen;
}

void *Pen_QueryColor(Pen *pen, Color *color) { if (pen) *color = pen->color; return pen; }
int Pen_GetWidth(Pen *pen) { return pen ? pen->width : 0; }
void *Pen_GetSegmentor(Pen *pen) { return pen ? pen->segmentor : NULL; }
void *Pen_GetGDIHandle(Pen *pen) { return pen ? pen->pen : NULL; }

void Pen_Release(Pen *pen)
{
    core_lock();
    if (pen && --pen->refs == 0)
    {
        GdipDeletePen(pen->pen);
        free(pen);
    }
    core_unlock();
}

Brush *Brush_Create(const Color *color)
{
    core_lock();
    Brush *brush = calloc(1, sizeof(Brush));
    brush->refs = 1;
    brush->color = *color;
    GdipCreateSolidFill(argb(color), &brush->brush);
    core_unlock();
    return brush;
}

void *Brush_QueryColor(Brush *brush, Color *color) { if (brush) *color = brush->color; return brush; }
void *Brush_GetGDIHandle(Brush *brush) { return brush ? brush->brush : NULL; }

void Brush_Release(Brush *brush)
{
    core_lock();
    if (brush && --brush->refs == 0)
    {
        GdipDeleteBrush(brush->brush);
        free(brush);
    }
    core_unlock();
}

Font *Font_Create(const wchar16 *face, int height, uint8_t bold, uint8_t italic, uint8_t underline, uint8_t strikeout, const double *angle)
{
    core_lock();
    Font *font = calloc(1, sizeof(Font));
    font->refs = 1;
    size_t n = u16_len(face);
    font->face = malloc((n + 1) * sizeof(wchar16));
    memcpy(font->face, face, (n + 1) * sizeof(wchar16));
    font->height = height > 0 ? height : 8;
    font->bold = bold; font->italic = italic; font->underline = underline; font->strikeout = strikeout;
    font->angle = angle ? *angle : 0;
    GpFontFamily *family = NULL;
    if (GdipCreateFontFamilyFromName(face, NULL, &family) != 0 || !family)
        GdipGetGenericFontFamilySansSerif(&family);
    int style = (bold ? 1 : 0) | (italic ? 2 : 0) | (underline ? 4 : 0) | (strikeout ? 8 : 0);
    if (family)
        GdipCreateFont(family, (float)font->height * 96.0f / 72.0f, style, UnitPixel, &font->font);
    core_unlock();
    return font;
}

const wchar16 *Font_GetFace(Font *font) { return font ? font->face : NULL; }
int Font_GetHeight(Font *font) { return font ? font->height : 0; }
uint8_t Font_GetBold(Font *font) { return font && font->bold; }
uint8_t Font_GetItalic(Font *font) { return font && font->italic; }
uint8_t Font_GetUnderline(Font *font) { return font && font->underline; }
uint8_t Font_GetStrikeout(Font *font) { return font && font->strikeout; }
void Font_QueryAngle(Font *font, double *angle) { *angle = font ? font->angle : 0; }
void *Font_GetGDIHandle(Font *font) { return font ? font->font : NULL; }

void Font_Release(Font *font)
{
    core_lock();
    if (font && --font->refs == 0)
    {
        if (font->font)
            GdipDeleteFont(font->font);
        free(font->face);
        free(font);
    }
    core_unlock();
}

/* the font handle of a managed Font is owned by that Font, so it is never released here */
uint8_t QueryFontRotationAngle(double *angle, void *font, uint8_t release)
{
    *angle = 0;
    return 1;
}

/* dashes and hashes are not drawn: a segmented pen draws solid */
typedef struct { int count; int32_t segments[32]; double angle; int length; } Segmentor;

static Segmentor *segmentor_new(const int32_t *segments, int count)
{
    Segmentor *segmentor = calloc(1, sizeof(Segmentor));
    segmentor->count = count > 32 ? 32 : count;
    if (segments)
        memcpy(segmentor->segments, segments, (size_t)segmentor->count * sizeof(int32_t));
    return segmentor;
}

Segmentor *DashedSegmentor_Create(const int32_t *segments, int count) { return segmentor_new(segments, count); }
Segmentor *HashedSegmentor_Create(const double *angle, int length, const int32_t *segments, int count)
{
    Segmentor *segmentor = segmentor_new(segments, count);
    segmentor->angle = *angle;
    segmentor->length = length;
    return segmentor;
}
int Segmentor_GetSegmentCount(Segmentor *segmentor) { return segmentor ? segmentor->count : 0; }
void Segmentor_QuerySegments(Segmentor *segmentor, int32_t *segments) { if (segmentor) memcpy(segments, segmentor->segments, (size_t)segmentor->count * sizeof(int32_t)); }
void Segmentor_Release(Segmentor *segmentor) { free(segmentor); }
void HashedSegmentor_QueryHashAngle(Segmentor *segmentor, double *angle) { *angle = segmentor ? segmentor->angle : 0; }
int HashedSegmentor_GetHashLength(Segmentor *segmentor) { return segmentor ? segmentor->length : 0; }

/* ---------------------------------------------------------------- canvas */

typedef struct
{
    Image *image;
    Pen *pen;
    Brush *brush;
    Font *font;
    Color textColor, edgeColor;
    Pt origin;
} Canvas;

typedef struct { int count; int *counts; Pt *points; } SuperPolygon;

static Canvas *canvas_new(Image *image)
{
    Canvas *canvas = calloc(1, sizeof(Canvas));
    canvas->image = image;
    canvas->textColor.a = 255;
    return canvas;
}

Canvas *Canvas_Create(const Sz *size, const Color *fill)
{
    Canvas *canvas = canvas_new(image_new(size->w, size->h));
    RGBImage_FillColor(canvas->image, fill, NULL);
    return canvas;
}

Canvas *Canvas_CreateFromImage(Image *image)
{
    if (!image)
        return NULL;
    Image_AddRef(image);
    return canvas_new(image);
}

void Canvas_Release(Canvas *canvas)
{
    if (!canvas)
        return;
    Pen_Release(canvas->pen);
    Brush_Release(canvas->brush);
    Font_Release(canvas->font);
    image_release(canvas->image);
    free(canvas);
}

int Canvas_GetWidth(Canvas *canvas) { return canvas ? canvas->image->width : 0; }
int Canvas_GetHeight(Canvas *canvas) { return canvas ? canvas->image->height : 0; }
void Canvas_SetOrigin(Canvas *canvas, const Pt *origin) { canvas->origin = *origin; }
void Canvas_QueryOrigin(Canvas *canvas, Pt *origin) { *origin = canvas->origin; }
GpGraphics *Canvas_GetGDIHandle(Canvas *canvas) { return canvas ? canvas->image->graphics : NULL; }

Image *Canvas_GetImage(Canvas *canvas)
{
    if (!canvas)
        return NULL;
    Image_AddRef(canvas->image);
    return canvas->image;
}

void Canvas_SetPen(Canvas *canvas, Pen *pen)
{
    core_lock();
    if (pen) pen->refs++;
    Pen_Release(canvas->pen);
    canvas->pen = pen;
    core_unlock();
}

void Canvas_SetBrush(Canvas *canvas, Brush *brush)
{
    core_lock();
    if (brush) brush->refs++;
    Brush_Release(canvas->brush);
    canvas->brush = brush;
    core_unlock();
}

void Canvas_SetFont(Canvas *canvas, Font *font)
{
    core_lock();
    if (font) font->refs++;
    Font_Release(canvas->font);
    canvas->font = font;
    core_unlock();
}

Pen *Canvas_GetPen(Canvas *canvas) { return canvas->pen; }
Brush *Canvas_GetBrush(Canvas *canvas) { return canvas->brush; }
Font *Canvas_GetFont(Canvas *canvas) { return canvas->font; }
void Canvas_SetTextColor(Canvas *canvas, const Color *color) { canvas->textColor = *color; }
void Canvas_QueryTextColor(Canvas *canvas, Color *color) { *color = canvas->textColor; }
void Canvas_SetEdgeColor(Canvas *canvas, const Color *color) { canvas->edgeColor = *color; }
void Canvas_QueryEdgeColor(Canvas *canvas, Color *color) { *color = canvas->edgeColor; }

static Pt *shifted(const Canvas *canvas, const Pt *points, int count)
{
    Pt *result = malloc(sizeof(Pt) * (size_t)(count > 0 ? count : 1));
    for (int i = 0; i < count; i++)
    {
        result[i].x = points[i].x - canvas->origin.x;
        result[i].y = points[i].y - canvas->origin.y;
    }
    return result;
}

#define CANVAS_DRAW(call) do { core_lock(); call; core_unlock(); } while (0)

uint8_t Canvas_MeasureText(Canvas *canvas, const wchar16 *text, Sz *size)
{
    int n = (int)u16_len(text);
    int height = canvas->font ? canvas->font->height * 96 / 72 : 11;
    size->w = n * height / 2;
    size->h = height + 2;
    if (canvas->font && canvas->font->font)
    {
        RectF layout = { 0, 0, 10000, 10000 }, bounds = { 0, 0, 0, 0 };
        CANVAS_DRAW(GdipMeasureString(canvas->image->graphics, text, n, canvas->font->font, &layout, NULL, &bounds, NULL, NULL));
        if (bounds.w > 0)
        {
            size->w = (int)ceilf(bounds.w);
            size->h = (int)ceilf(bounds.h);
        }
    }
    return 1;
}

uint8_t Canvas_DrawText(Canvas *canvas, const wchar16 *text, const Pt *point)
{
    if (!canvas->font || !canvas->font->font)
        return 0;
    GpBrush *brush;
    RectF layout = { (float)(point->x - canvas->origin.x), (float)(point->y - canvas->origin.y), 10000, 10000 };
    core_lock();
    GdipCreateSolidFill(argb(&canvas->textColor), &brush);
    GdipDrawString(canvas->image->graphics, text, (int)u16_len(text), canvas->font->font, &layout, NULL, brush);
    GdipDeleteBrush(brush);
    core_unlock();
    return 1;
}

uint8_t Canvas_MeasureCharacter(Canvas *canvas, wchar16 character, Sz *size)
{
    wchar16 text[2] = { character, 0 };
    return Canvas_MeasureText(canvas, text, size);
}

uint8_t Canvas_DrawCharacter(Canvas *canvas, wchar16 character, const Pt *point)
{
    wchar16 text[2] = { character, 0 };
    return Canvas_DrawText(canvas, text, point);
}

uint8_t Canvas_FillRectangle(Canvas *canvas, const IEnv *r)
{
    if (!canvas->brush) return 0;
    CANVAS_DRAW(GdipFillRectangleI(canvas->image->graphics, canvas->brush->brush, r->minx - canvas->origin.x, r->miny - canvas->origin.y, r->maxx - r->minx, r->maxy - r->miny));
    return 1;
}

uint8_t Canvas_DrawRectangle(Canvas *canvas, const IEnv *r)
{
    if (!canvas->pen) return 0;
    CANVAS_DRAW(GdipDrawRectangleI(canvas->image->graphics, canvas->pen->pen, r->minx - canvas->origin.x, r->miny - canvas->origin.y, r->maxx - r->minx, r->maxy - r->miny));
    return 1;
}

uint8_t Canvas_FillEllipse(Canvas *canvas, const IEnv *r)
{
    if (!canvas->brush) return 0;
    CANVAS_DRAW(GdipFillEllipseI(canvas->image->graphics, canvas->brush->brush, r->minx - canvas->origin.x, r->miny - canvas->origin.y, r->maxx - r->minx, r->maxy - r->miny));
    return 1;
}

uint8_t Canvas_DrawEllipse(Canvas *canvas, const IEnv *r)
{
    if (!canvas->pen) return 0;
    CANVAS_DRAW(GdipDrawEllipseI(canvas->image->graphics, canvas->pen->pen, r->minx - canvas->origin.x, r->miny - canvas->origin.y, r->maxx - r->minx, r->maxy - r->miny));
    return 1;
}

uint8_t Canvas_DrawLine(Canvas *canvas, const Pt *a, const Pt *b)
{
    if (!canvas->pen) return 0;
    CANVAS_DRAW(GdipDrawLineI(canvas->image->graphics, canvas->pen->pen, a->x - canvas->origin.x, a->y - canvas->origin.y, b->x - canvas->origin.x, b->y - canvas->origin.y));
    return 1;
}

uint8_t Canvas_DrawPolyline(Canvas *canvas, const Pt *points, int count)
{
    if (!canvas->pen || count < 2) return 0;
    Pt *p = shifted(canvas, points, count);
    CANVAS_DRAW(GdipDrawLinesI(canvas->image->graphics, canvas->pen->pen, p, count));
    free(p);
    return 1;
}

uint8_t Canvas_FillPolygon(Canvas *canvas, const Pt *points, int count)
{
    if (!canvas->brush || count < 3) return 0;
    Pt *p = shifted(canvas, points, count);
    CANVAS_DRAW(GdipFillPolygonI(canvas->image->graphics, canvas->brush->brush, p, count, 0));
    free(p);
    return 1;
}

uint8_t Canvas_DrawPolygon(Canvas *canvas, const Pt *points, int count)
{
    if (!canvas->pen || count < 2) return 0;
    Pt *p = shifted(canvas, points, count);
    CANVAS_DRAW(GdipDrawPolygonI(canvas->image->graphics, canvas->pen->pen, p, count));
    free(p);
    return 1;
}

/* point vectors are produced by the screen converter */
typedef struct { int count; int partCount; int *parts; Pt *points; } PointVector;

uint8_t Canvas_DrawVectorPolyline(Canvas *canvas, PointVector *vector) { return vector && Canvas_DrawPolyline(canvas, vector->points, vector->count); }
uint8_t Canvas_FillVectorPolygon(Canvas *canvas, PointVector *vector) { return vector && Canvas_FillPolygon(canvas, vector->points, vector->count); }
uint8_t Canvas_DrawVectorPolygon(Canvas *canvas, PointVector *vector) { return vector && Canvas_DrawPolygon(canvas, vector->points, vector->count); }

SuperPolygon *SuperPolygon_Create(void) { return calloc(1, sizeof(SuperPolygon)); }

uint8_t SuperPolygon_AddPart(SuperPolygon *polygon, const Pt *points, int count)
{
    int total = 0;
    for (int i = 0; i < polygon->count; i++)
        total += polygon->counts[i];
    polygon->counts = realloc(polygon->counts, sizeof(int) * (size_t)(polygon->count + 1));
    polygon->points = realloc(polygon->points, sizeof(Pt) * (size_t)(total + count));
    polygon->counts[polygon->count++] = count;
    memcpy(polygon->points + total, points, sizeof(Pt) * (size_t)count);
    return 1;
}

void SuperPolygon_Reset(SuperPolygon *polygon)
{
    free(polygon->counts);
    free(polygon->points);
    memset(polygon, 0, sizeof(SuperPolygon));
}

void SuperPolygon_Release(SuperPolygon *polygon)
{
    if (!polygon)
        return;
    SuperPolygon_Reset(polygon);
    free(polygon);
}

static GpPath *super_path(Canvas *canvas, SuperPolygon *polygon)
{
    GpPath *path;
    GdipCreatePath(0, &path);
    int start = 0;
    for (int i = 0; i < polygon->count; i++)
    {
        Pt *p = shifted(canvas, polygon->points + start, polygon->counts[i]);
        GdipStartPathFigure(path);
        GdipAddPathPolygonI(path, p, polygon->counts[i]);
        free(p);
        start += polygon->counts[i];
    }
    return path;
}

uint8_t Canvas_FillSuperPolygon(Canvas *canvas, SuperPolygon *polygon)
{
    if (!canvas->brush || !polygon) return 0;
    core_lock();
    GpPath *path = super_path(canvas, polygon);
    GdipFillPath(canvas->image->graphics, canvas->brush->brush, path);
    GdipDeletePath(path);
    core_unlock();
    return 1;
}

uint8_t Canvas_DrawSuperPolygon(Canvas *canvas, SuperPolygon *polygon)
{
    if (!canvas->pen || !polygon) return 0;
    core_lock();
    GpPath *path = super_path(canvas, polygon);
    GdipDrawPath(canvas->image->graphics, canvas->pen->pen, path);
    GdipDeletePath(path);
    core_unlock();
    return 1;
}

uint8_t Canvas_DrawColorOverlay(Canvas *canvas, const Color *color, void *gray, const IEnv *src, const Pt *offset, uint8_t simple) { return 1; }

uint8_t Canvas_DrawOpaqueImage(Canvas *canvas, Image *image, const IEnv *src, const Pt *offset)
{
    if (!image) return 0;
    int sx, sy, sw, sh;
    rect_of(src, image, &sx, &sy, &sw, &sh);
    image_draw(canvas->image->graphics, image, offset->x - canvas->origin.x, offset->y - canvas->origin.y, sw, sh, sx, sy, sw, sh, 255);
    return 1;
}

/* the key color's alpha is the opacity the image is drawn with */
uint8_t Canvas_DrawKeyedImage(Canvas *canvas, Image *image, const IEnv *src, const Color *key, const Pt *offset)
{
    if (!image) return 0;
    int sx, sy, sw, sh;
    rect_of(src, image, &sx, &sy, &sw, &sh);
    image_draw(canvas->image->graphics, image, offset->x - canvas->origin.x, offset->y - canvas->origin.y, sw, sh, sx, sy, sw, sh, key ? key->a : 255);
    return 1;
}

uint8_t Canvas_DrawAlphaImage(Canvas *canvas, Image *image, void *gray, const IEnv *src, const Pt *offset) { return Canvas_DrawOpaqueImage(canvas, image, src, offset); }

/* ---------------------------------------------------------------- label engine */

typedef struct { int barriers; } LabelEngine;

LabelEngine *LabelEngine_Create(void) { return calloc(1, sizeof(LabelEngine)); }
void *LabelEngine_GetLabelTrackerInterface(LabelEngine *engine) { return engine; }
uint8_t LabelEngine_AddBarrier(LabelEngine *engine, const IEnv *rect, int buffer) { engine->barriers++; return 1; }
uint8_t LabelEngine_AddRotatedBarrier(LabelEngine *engine, const IEnv *rect, const double *angle, int buffer) { engine->barriers++; return 1; }
uint8_t LabelEngine_AddCellBarrier(LabelEngine *engine, const IEnv *list, int count, int buffer) { engine->barriers += count; return 1; }
void LabelEngine_Release(LabelEngine *engine) { free(engine); }

/* ---------------------------------------------------------------- map view */

static void rotate(double angleDegrees, double *x, double *y)
{
    double a = angleDegrees * PI / 180, c = cos(a), s = sin(a);
    double nx = c * *x - s * *y, ny = s * *x + c * *y;
    *x = nx;
    *y = ny;
}

void map_to_screen(const Map *map, double x, double y, double *sx, double *sy)
{
    double dx = (x - map->cx) / map->resolution, dy = (y - map->cy) / map->resolution;
    rotate(-map->angle, &dx, &dy);
    *sx = map->width / 2.0 + dx;
    *sy = map->height / 2.0 - dy;
}

void map_to_map(const Map *map, double sx, double sy, double *x, double *y)
{
    double dx = sx - map->width / 2.0, dy = map->height / 2.0 - sy;
    rotate(map->angle, &dx, &dy);
    *x = map->cx + dx * map->resolution;
    *y = map->cy + dy * map->resolution;
}

static int env_empty(const Env *env)
{
    return !env || isnan(env->minx) || isnan(env->miny) || isnan(env->maxx) || isnan(env->maxy);
}

/* fits the extent into the view, keeping the aspect ratio of the window */
static int map_set_extent(Map *map, const Env *env)
{
    if (env_empty(env))
        return 0;
    double w = env->maxx - env->minx, h = env->maxy - env->miny;
    double resolution = fmax(w / map->width, h / map->height);
    if (!(resolution > 0))
        resolution = map->resolution > 0 ? map->resolution : 1;
    double cx = (env->minx + env->maxx) / 2, cy = (env->miny + env->maxy) / 2;
    int changed = cx != map->cx || cy != map->cy || resolution != map->resolution;
    map->cx = cx;
    map->cy = cy;
    map->resolution = resolution;
    if (changed)
        map->renderStatus = 0;
    return changed;
}

Map *Map_Create(const Sz *size, const Env *full, const double *inchesPerUnit)
{
    Map *map = calloc(1, sizeof(Map));
    map->width = size->w > 0 ? size->w : 1;
    map->height = size->h > 0 ? size->h : 1;
    map->full = *full;
    map->inchesPerUnit = *inchesPerUnit;
    map->resolution = 1;
    map->background.r = map->background.g = map->background.b = map->background.a = 255;
    map_set_extent(map, full);
    map->image = image_new(map->width, map->height);
    map->rotatedText = 1;
    return map;
}

void Map_Delete(Map *map)
{
    if (!map)
        return;
    image_release(map->image);
    image_release(map->extended);
    free(map);
}

void Map_SetBackgroundColor(Map *map, const Color *color) { map->background = *color; }
void Map_QueryBackgroundColor(Map *map, Color *color) { *color = map->background; }

uint8_t Map_SetSize(Map *map, const Sz *size)
{
    int w = size->w > 0 ? size->w : 1, h = size->h > 0 ? size->h : 1;
    if (w == map->width && h == map->height)
        return 0;
    core_lock();
    map->width = w;
    map->height = h;
    image_release(map->image);
    map->image = image_new(w, h);
    RGBImage_FillColor(map->image, &map->background, NULL);
    image_release(map->extended);
    map->extended = NULL;
    map->renderStatus = 0;
    core_unlock();
    return 1;
}

void Map_QuerySize(Map *map, Sz *size) { size->w = map->width; size->h = map->height; }
/* blanks the map picture; the labels and graphics image drawn over the old picture goes with it */
void Map_Clear(Map *map)
{
    core_lock();
    RGBImage_FillColor(map->image, &map->background, NULL);
    image_release(map->extended);
    map->extended = NULL;
    core_unlock();
}

uint8_t Map_SetExtendedImage(Map *map, Image *image)
{
    core_lock();
    if (image)
        image->refs++;
    image_release(map->extended);
    map->extended = image;
    core_unlock();
    return 1;
}

/* a new image holding the map picture, with the labels and graphics image over it if asked */
static Image *map_picture(Map *map, uint8_t useExtended)
{
    core_lock();
    Image *image = image_copy(map->image);
    if (useExtended && map->extended)
        image_draw(image->graphics, map->extended, 0, 0, image->width, image->height, 0, 0, map->extended->width, map->extended->height, 255);
    core_unlock();
    return image;
}

Canvas *Map_CreateCanvas(Map *map, uint8_t useExtended)
{
    Image *image = map_picture(map, useExtended);
    return canvas_new(image);
}

Image *Map_CreateImageCopy(Map *map, const IEnv *rect, uint8_t useExtended)
{
    Image *picture = map_picture(map, useExtended);
    if (!rect)
        return picture;
    Image *part = image_new(rect->maxx - rect->minx, rect->maxy - rect->miny);
    image_draw(part->graphics, picture, 0, 0, part->width, part->height, rect->minx, rect->miny, part->width, part->height, 255);
    image_release(picture);
    return part;
}

void Map_OverlayImage(Map *map, Image *image, const Color *color, const IEnv *rect, uint8_t useExtended)
{
    if (!image)
        return;
    Image *target = useExtended && map->extended ? map->extended : map->image;
    int x, y, w, h;
    rect_of(rect, image, &x, &y, &w, &h);
    image_draw(target->graphics, image, x, y, w, h, x, y, w, h, color ? color->a : 255);
}

void Map_OverlayImageFromCanvas(Map *map, Canvas *canvas, const Color *color, const IEnv *rect, uint8_t useExtended)
{
    if (canvas)
        Map_OverlayImage(map, canvas->image, color, rect, useExtended);
}

void Map_SetFullExtent(Map *map, const Env *env) { map->full = *env; }
uint8_t Map_SetCurrentExtent(Map *map, const Env *env) { return (uint8_t)map_set_extent(map, env); }

void Map_QueryCurrentExtent(Map *map, Env *env)
{
    double hw = map->width * map->resolution / 2, hh = map->height * map->resolution / 2;
    env->minx = map->cx - hw;
    env->maxx = map->cx + hw;
    env->miny = map->cy - hh;
    env->maxy = map->cy + hh;
}

/* the bounding box of the map area the rotated window shows */
void Map_QueryRotatedExtent(Map *map, Env *env)
{
    double corners[4][2] = { { 0, 0 }, { map->width, 0 }, { map->width, map->height }, { 0, map->height } };
    for (int i = 0; i < 4; i++)
    {
        double x, y;
        map_to_map(map, corners[i][0], corners[i][1], &x, &y);
        if (i == 0 || x < env->minx) env->minx = x;
        if (i == 0 || x > env->maxx) env->maxx = x;
        if (i == 0 || y < env->miny) env->miny = y;
        if (i == 0 || y > env->maxy) env->maxy = y;
    }
}

/* scale = map units per pixel * inches per map unit * pixels per inch */
void Map_SetScale(Map *map, const double *scale)
{
    if (*scale > 0 && map->inchesPerUnit > 0)
        map->resolution = *scale / (map->inchesPerUnit * GetDPI());
    map->renderStatus = 0;
}

void Map_QueryScale(Map *map, double *scale) { *scale = map->resolution * map->inchesPerUnit * GetDPI(); }
void Map_SetRotationAngle(Map *map, const double *angle) { map->angle = *angle; map->renderStatus = 0; }
void Map_QueryRotationAngle(Map *map, double *angle) { *angle = map->angle; }
void Map_SetOptimizedRedraw(Map *map, int optimized) { map->optimized = (uint8_t)optimized; }
uint8_t Map_GetOptimizedRedraw(Map *map) { return map->optimized; }

/* moves the window by dx, dy pixels */
uint8_t Map_Pan(Map *map, int dx, int dy)
{
    if (dx == 0 && dy == 0)
        return 0;
    double x = dx, y = -dy;
    rotate(map->angle, &x, &y);
    map->cx += x * map->resolution;
    map->cy += y * map->resolution;
    map->renderStatus = 0;
    return 1;
}

void Map_SetUseRotatedText(Map *map, int rotated) { map->rotatedText = (uint8_t)rotated; }
uint8_t Map_GetUseRotatedText(Map *map) { return map->rotatedText; }
void Map_SetDrawingCanceled(Map *map, uint8_t canceled) { map->canceled = canceled; }
uint8_t Map_GetDrawingCanceled(Map *map) { return map->canceled; }
uint8_t *Map_GetDrawingCanceledRef(Map *map) { return map ? &map->canceled : NULL; }
void Map_SetRefreshEnabled(Map *map, uint8_t enabled) { map->refresh = enabled; }
uint8_t Map_GetRefreshEnabled(Map *map) { return map->refresh; }
void Map_SetImageCacheEnabled(Map *map, uint8_t enabled) { map->imageCache = enabled; }
uint8_t Map_GetImageCacheEnabled(Map *map) { return map->imageCache; }
void Map_SetRenderStatus(Map *map, int status) { map->renderStatus = status; }
int Map_GetRenderStatus(Map *map) { return map->renderStatus; }
uint8_t Map_GetDirectRendering(Map *map) { return map->direct; }
void Map_SetDirectRendering(Map *map, int direct) { map->direct = (uint8_t)direct; }

static int round_int(double value) { return (int)floor(value + 0.5); }

int Map_ConvertDistanceToScreen(Map *map, const double *distance) { return round_int(*distance / map->resolution); }
void Map_ConvertDistanceToMap(Map *map, double *distance, int screenDistance) { *distance = screenDistance * map->resolution; }

void Map_ConvertPointToScreen(Map *map, Pt *point, const double *x, const double *y)
{
    double sx, sy;
    map_to_screen(map, *x, *y, &sx, &sy);
    point->x = round_int(sx);
    point->y = round_int(sy);
}

void Map_ConvertPointToScreenNoRotation(Map *map, Pt *point, const double *x, const double *y)
{
    point->x = round_int(map->width / 2.0 + (*x - map->cx) / map->resolution);
    point->y = round_int(map->height / 2.0 - (*y - map->cy) / map->resolution);
}

void Map_ConvertPointToMap(Map *map, double *x, double *y, const Pt *point) { map_to_map(map, point->x, point->y, x, y); }

void Map_ConvertRectToScreen(Map *map, IEnv *rect, const Env *extent, int useRotation)
{
    double xs[4] = { extent->minx, extent->maxx, extent->maxx, extent->minx };
    double ys[4] = { extent->miny, extent->miny, extent->maxy, extent->maxy };
    double minx = 0, miny = 0, maxx = 0, maxy = 0;
    for (int i = 0; i < 4; i++)
    {
        double sx, sy;
        if (useRotation)
            map_to_screen(map, xs[i], ys[i], &sx, &sy);
        else
        {
            sx = map->width / 2.0 + (xs[i] - map->cx) / map->resolution;
            sy = map->height / 2.0 - (ys[i] - map->cy) / map->resolution;
        }
        if (i == 0 || sx < minx) minx = sx;
        if (i == 0 || sx > maxx) maxx = sx;
        if (i == 0 || sy < miny) miny = sy;
        if (i == 0 || sy > maxy) maxy = sy;
    }
    rect->minx = (int)floor(minx);
    rect->miny = (int)floor(miny);
    rect->maxx = (int)ceil(maxx);
    rect->maxy = (int)ceil(maxy);
}

void Map_ConvertRectToMap(Map *map, Env *extent, const IEnv *rect, int useRotation)
{
    double xs[4] = { rect->minx, rect->maxx, rect->maxx, rect->minx };
    double ys[4] = { rect->miny, rect->miny, rect->maxy, rect->maxy };
    for (int i = 0; i < 4; i++)
    {
        double x, y;
        if (useRotation)
            map_to_map(map, xs[i], ys[i], &x, &y);
        else
        {
            x = map->cx + (xs[i] - map->width / 2.0) * map->resolution;
            y = map->cy + (map->height / 2.0 - ys[i]) * map->resolution;
        }
        if (i == 0 || x < extent->minx) extent->minx = x;
        if (i == 0 || x > extent->maxx) extent->maxx = x;
        if (i == 0 || y < extent->miny) extent->miny = y;
        if (i == 0 || y > extent->maxy) extent->maxy = y;
    }
}

/* draws the map picture (layers, then labels and graphics) into a device context */
void Map_DrawOffscreenImage(Map *map, void *hdc, const Pt *offset, const IEnv *rect)
{
    core_lock();
    GpGraphics *target = device_graphics(hdc);
    if (target)
    {
        int x, y, w, h;
        rect_of(rect, map->image, &x, &y, &w, &h);
        image_draw(target, map->image, x + offset->x, y + offset->y, w, h, x, y, w, h, 255);
        if (map->extended)
            image_draw(target, map->extended, x + offset->x, y + offset->y, w, h, x, y, w, h, 255);
        GdipDeleteGraphics(target);
    }
    core_unlock();
}
