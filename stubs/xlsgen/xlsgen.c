/* Stand-in for xlsgen.dll's exported Start(): hands out the engine as a COM object (IUnknown with
 * reference counting) that answers for IUnknown and IXlsEngine. The Excel engine behind it
 * (workbooks, sheets, formulas, file writing) is not rebuilt here. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct { uint32_t a; uint16_t b, c; uint8_t d[8]; } GUID;
typedef struct Engine { void **vtbl; long refs; } Engine;

static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IXlsEngine = {0x5B5A5E63, 0x2B1E, 0x4B8B, {0x9E, 0x0A, 0x7A, 0x3C, 0x1D, 0x2E, 0x4F, 0x01}};

static uint32_t AddRef(Engine *e) { return ++e->refs; }

static uint32_t Release(Engine *e)
{
    uint32_t r = (uint32_t)--e->refs;
    if (r == 0) free(e);
    return r;
}

static int32_t QueryInterface(Engine *e, const GUID *iid, void **out)
{
    if (!memcmp(iid, &IID_IUnknown, sizeof(GUID)) || !memcmp(iid, &IID_IXlsEngine, sizeof(GUID)))
    {
        *out = e;
        AddRef(e);
        return 0;
    }
    *out = NULL;
    return (int32_t)0x80004002; /* E_NOINTERFACE */
}

static void *vtbl[] = {(void *)QueryInterface, (void *)AddRef, (void *)Release};

void *Start(void)
{
    Engine *e = malloc(sizeof(Engine));
    e->vtbl = vtbl;
    e->refs = 1;
    return e;
}
