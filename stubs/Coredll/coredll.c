/* Stand-in for the Windows CE system library coredll.dll: the entry points the mobile application library calls
 * through DllImport. A desktop run under Mono has no Windows CE GDI or window manager, so:
 * - DrawText (with DT_CALCRECT) measures the text for real with the same 2D library Mono's System.Drawing uses
 *   (libgdiplus): under Mono a device context from Graphics.GetHdc is the Graphics' native object and a font from
 *   Font.ToHfont is the Font's native object, so the measure runs on the very objects the caller holds.
 * - SelectObject keeps which font is selected into which device context; DeleteObject releases nothing, because the
 *   font handle is the managed Font's own object and the Font frees it.
 * - SendMessage answers EM_LINEFROMCHAR with line 0 (the text box's window is Mono's, which this library cannot read,
 *   so every text box counts as one line); mouse_event injects no input; GetWindow finds no window. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <math.h>

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { float X, Y, Width, Height; } RectF;

#define DT_CENTER 0x0001
#define DT_RIGHT 0x0002
#define DT_WORDBREAK 0x0010
#define DT_CALCRECT 0x0400
#define StringFormatFlagsNoWrap 0x1000

static int (*GdipMeasureString)(void *, const uint16_t *, int, void *, const RectF *, void *, RectF *, int *, int *);
static int (*GdipCreateStringFormat)(int, int, void **);
static int (*GdipSetStringFormatAlign)(void *, int);
static int (*GdipDeleteStringFormat)(void *);

static int load_gdiplus(void)
{
    static void *lib;
    if (lib)
        return 1;
    lib = dlopen("libgdiplus.so.0", RTLD_LAZY);
    if (!lib)
        lib = dlopen("libgdiplus.so", RTLD_LAZY);
    if (!lib)
        return 0;
    GdipMeasureString = dlsym(lib, "GdipMeasureString");
    GdipCreateStringFormat = dlsym(lib, "GdipCreateStringFormat");
    GdipSetStringFormatAlign = dlsym(lib, "GdipSetStringFormatAlign");
    GdipDeleteStringFormat = dlsym(lib, "GdipDeleteStringFormat");
    return GdipMeasureString && GdipCreateStringFormat && GdipSetStringFormatAlign && GdipDeleteStringFormat;
}

/* Fonts selected into device contexts: a few device contexts are alive at a time. */
#define SLOTS 64
static void *slot_dc[SLOTS], *slot_font[SLOTS];

void *SelectObject(void *hdc, void *hgdiobj)
{
    int i, free_slot = -1;
    for (i = 0; i < SLOTS; i++) {
        if (slot_dc[i] == hdc) {
            void *old = slot_font[i];
            slot_font[i] = hgdiobj;
            return old;
        }
        if (!slot_dc[i] && free_slot < 0)
            free_slot = i;
    }
    if (free_slot >= 0) {
        slot_dc[free_slot] = hdc;
        slot_font[free_slot] = hgdiobj;
    }
    return NULL;
}

int DeleteObject(void *hObject)
{
    int i;
    for (i = 0; i < SLOTS; i++)
        if (slot_font[i] == hObject)
            slot_dc[i] = slot_font[i] = NULL;
    return 1;
}

/* Mono passes the string as UTF-8; libgdiplus measures UTF-16. */
static uint16_t *utf16(const char *s, int count, int *len)
{
    size_t n = count < 0 ? strlen(s) : (size_t)count;
    uint16_t *out = malloc((n + 1) * 2 * sizeof(uint16_t));
    const unsigned char *p = (const unsigned char *)s, *end = p + n;
    int k = 0;
    while (p < end) {
        uint32_t c = *p++;
        if (c >= 0xF0 && p + 2 < end) { c = ((c & 7) << 18) | ((p[0] & 0x3F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        else if (c >= 0xE0 && p + 1 < end) { c = ((c & 0xF) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0 && p < end) { c = ((c & 0x1F) << 6) | (p[0] & 0x3F); p += 1; }
        if (c >= 0x10000) { c -= 0x10000; out[k++] = 0xD800 | (c >> 10); out[k++] = 0xDC00 | (c & 0x3FF); }
        else out[k++] = (uint16_t)c;
    }
    out[k] = 0;
    *len = k;
    return out;
}

int DrawText(void *hdc, const char *lpStr, int nCount, RECT *lpRect, int wFormat)
{
    void *font = NULL, *format = NULL;
    RectF layout, bound;
    int i, len, chars, lines, height;
    uint16_t *text;

    for (i = 0; i < SLOTS; i++)
        if (slot_dc[i] == hdc)
            font = slot_font[i];
    if (!hdc || !font || !lpStr || !lpRect || !load_gdiplus())
        return 0;
    if (GdipCreateStringFormat((wFormat & DT_WORDBREAK) ? 0 : StringFormatFlagsNoWrap, 0, &format) != 0)
        return 0;
    GdipSetStringFormatAlign(format, (wFormat & DT_CENTER) ? 1 : (wFormat & DT_RIGHT) ? 2 : 0);

    text = utf16(lpStr, nCount, &len);
    layout.X = (float)lpRect->left;
    layout.Y = (float)lpRect->top;
    layout.Width = (wFormat & DT_WORDBREAK) ? (float)(lpRect->right - lpRect->left) : 0;
    layout.Height = 0;
    memset(&bound, 0, sizeof bound);
    i = GdipMeasureString(hdc, text, len, font, &layout, format, &bound, &chars, &lines);
    free(text);
    GdipDeleteStringFormat(format);
    if (i != 0)
        return 0;

    height = (int)ceilf(bound.Height);
    if (wFormat & DT_CALCRECT) {
        lpRect->bottom = lpRect->top + height;
        if (!(wFormat & DT_WORDBREAK))
            lpRect->right = lpRect->left + (int)ceilf(bound.Width);
    }
    return height;
}

#define EM_LINEFROMCHAR 0x00C9
int SendMessage(void *hWnd, int msg, int wParam, int lParam)
{
    return 0;
}

void mouse_event(int dwFlags, int dx, int dy, int dwData, void *dwExtraInfo)
{
}

void *GetWindow(void *hWnd, int uCmd)
{
    return NULL;
}
