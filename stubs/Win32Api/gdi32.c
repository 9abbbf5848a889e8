/* Stands in for the gdi32 world-transform calls of the Windows Forms backend's TextRenderer (Melviren.UI.Toolkit.SWF):
 * SetGraphicsMode, SetWorldTransform, GetWorldTransform and ModifyWorldTransform. It keeps, per
 * device context, the graphics mode and the world transform as GDI does (a transform can only be
 * set in advanced mode; identity, left and right multiply). Under Mono text is drawn through GDI+,
 * whose Graphics carries its own transform, so nothing here draws. */
#include <stdint.h>
#include <stddef.h>

#define GM_COMPATIBLE 1
#define GM_ADVANCED 2
#define MWT_IDENTITY 1
#define MWT_LEFTMULTIPLY 2
#define MWT_RIGHTMULTIPLY 3
#define MAX_DCS 64

typedef struct { float m11, m12, m21, m22, dx, dy; } XFORM;
typedef struct { void *hdc; int mode; XFORM xform; } DCState;

static DCState dcs[MAX_DCS];
static const XFORM identity = { 1, 0, 0, 1, 0, 0 };

static DCState *dc_state(void *hdc)
{
    int i, free_slot = -1;
    if (!hdc)
        return NULL;
    for (i = 0; i < MAX_DCS; i++)
    {
        if (dcs[i].hdc == hdc)
            return &dcs[i];
        if (!dcs[i].hdc && free_slot < 0)
            free_slot = i;
    }
    if (free_slot < 0)
        free_slot = (int)(((uintptr_t)hdc >> 4) % MAX_DCS);
    dcs[free_slot].hdc = hdc;
    dcs[free_slot].mode = GM_COMPATIBLE;
    dcs[free_slot].xform = identity;
    return &dcs[free_slot];
}

static XFORM multiply(const XFORM *a, const XFORM *b)
{
    XFORM r;
    r.m11 = a->m11 * b->m11 + a->m12 * b->m21;
    r.m12 = a->m11 * b->m12 + a->m12 * b->m22;
    r.m21 = a->m21 * b->m11 + a->m22 * b->m21;
    r.m22 = a->m21 * b->m12 + a->m22 * b->m22;
    r.dx = a->dx * b->m11 + a->dy * b->m21 + b->dx;
    r.dy = a->dx * b->m12 + a->dy * b->m22 + b->dy;
    return r;
}

/* Returns the previous mode, 0 on failure. */
int32_t SetGraphicsMode(void *hdc, int32_t mode)
{
    DCState *dc = dc_state(hdc);
    int previous;
    if (!dc || (mode != GM_COMPATIBLE && mode != GM_ADVANCED))
        return 0;
    previous = dc->mode;
    dc->mode = mode;
    if (mode == GM_COMPATIBLE)
        dc->xform = identity;
    return previous;
}

int32_t SetWorldTransform(void *hdc, const XFORM *xform)
{
    DCState *dc = dc_state(hdc);
    if (!dc || !xform || dc->mode != GM_ADVANCED)
        return 0;
    dc->xform = *xform;
    return 1;
}

int32_t GetWorldTransform(void *hdc, XFORM *xform)
{
    DCState *dc = dc_state(hdc);
    if (!dc || !xform)
        return 0;
    *xform = dc->xform;
    return 1;
}

int32_t ModifyWorldTransform(void *hdc, const XFORM *xform, uint32_t mode)
{
    DCState *dc = dc_state(hdc);
    if (!dc)
        return 0;
    switch (mode)
    {
    case MWT_IDENTITY:
        dc->xform = identity;
        return 1;
    case MWT_LEFTMULTIPLY:
        if (!xform || dc->mode != GM_ADVANCED) return 0;
        dc->xform = multiply(xform, &dc->xform);
        return 1;
    case MWT_RIGHTMULTIPLY:
        if (!xform || dc->mode != GM_ADVANCED) return 0;
        dc->xform = multiply(&dc->xform, xform);
        return 1;
    }
    return 0;
}
