/*
 * Stand-in for the mobile SDK's native street-data engine (ESRIMobileSdc.dll), which can't be had
 * here: the same entry points. No street data set can be opened (the data sets and their keys are
 * the engine's), so OpenDataset always refuses and the other calls have nothing to work on.
 */
#include <errno.h>
#include <stdint.h>

typedef struct { double left, top, right, bottom; } SdcRect;
typedef struct { int left, top, right, bottom; } SdcScreenRect;
typedef struct { double x, y; } SdcPoint;
typedef struct { uint8_t bytes[16]; } Guid;

void *OpenDataset(const uint16_t *path, Guid key)
{
    errno = ENOENT;
    return 0;
}

void CloseDataset(void *dataset) { }
uint8_t GetFullExtent(void *dataset, SdcRect *extent) { return 0; }
uint8_t DrawMap(void *dataset, void *hdc, const SdcScreenRect *client, const SdcPoint *center, double angle, double scale, const uint8_t *canceled) { return 0; }
const uint16_t *GetProjectionString(void *dataset) { return 0; }
