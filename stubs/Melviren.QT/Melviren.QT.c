/* Stands in for Melviren.QT.dll, the maker's native Qt layer that the Qt backend (Melviren.UI.Toolkit.QT) P/Invokes and
 * that can't be had: a plain stand-in that draws nothing. generate.py writes, at build time, a
 * function for every entry point the backend declares and includes this file, leaving to it the entry
 * points defined here. A handle is a fresh block of memory; the base control a constructor also
 * hands out belongs to it, and a delete frees both. Every other call answers zero, so the
 * application's event loop (melviren_qt_Application_Exec) returns at once, as with no events. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct Handle { struct Handle *ctrl; } Handle;

static Handle *qt_new(void)
{
    return calloc(1, sizeof(Handle));
}

static Handle *qt_new_ctrl(Handle *owner)
{
    return owner->ctrl = qt_new();
}

static void qt_delete(Handle *p)
{
    if (p)
        free(p->ctrl);
    free(p);
}

/* A Graphics on an image is a new object that its caller deletes (the start draws the grayscale
 * copy of a toolbar image on one). */
void *melviren_qt_Graphics_FromImage(void *image)
{
    return qt_new();
}
