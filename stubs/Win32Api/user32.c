/* Stands in for the user32 calls the Windows Forms backend (Melviren.UI.Toolkit.SWF) makes: GetFocus and
 * GetWindowLong(GWL_STYLE), TrackMouseEvent (GlobalAPI, Melmedex.UI.Toolkit.Base) and DestroyIcon (Icon, Melmedex.UI.Toolkit.SD). Under Mono the windows are Mono's own (System.Windows.Forms over X11),
 * so the answers are read from Mono's window bookkeeping: the window that has the keyboard focus,
 * and whether a window itself is shown (WS_VISIBLE), whatever its parents are. The mono_* calls
 * are resolved from the running Mono process. */
#include <stdint.h>
#include <string.h>
#include <dlfcn.h>
#include <mono/metadata/image.h>
#include <mono/metadata/class.h>
#include <mono/metadata/object.h>

#define GWL_STYLE (-16)
#define WS_VISIBLE 0x10000000

static MonoClass *swf_class(const char *name)
{
    MonoImage *image = mono_image_loaded("System.Windows.Forms");
    return image ? mono_class_from_name(image, "System.Windows.Forms", name) : NULL;
}

static void *call_intptr(MonoClass *klass, const char *method, void **args, int nargs)
{
    MonoMethod *m = klass ? mono_class_get_method_from_name(klass, method, nargs) : NULL;
    MonoObject *exc = NULL;
    MonoObject *result = m ? mono_runtime_invoke(m, NULL, args, &exc) : NULL;
    if (!result || exc)
        return NULL;
    return *(void **)mono_object_unbox(result);
}

void *GetFocus(void)
{
    return call_intptr(swf_class("XplatUI"), "GetFocus", NULL, 0);
}

int32_t GetWindowLong(void *window, int32_t index)
{
    MonoClass *hwnd_class = swf_class("Hwnd");
    MonoMethod *from_handle = hwnd_class ? mono_class_get_method_from_name(hwnd_class, "ObjectFromHandle", 1) : NULL;
    MonoObject *exc = NULL;
    void *args[1] = { &window };
    MonoObject *hwnd = from_handle ? mono_runtime_invoke(from_handle, NULL, args, &exc) : NULL;
    int32_t style = 0;
    MonoClassField *visible;
    uint8_t is_visible = 0;

    if (index != GWL_STYLE || !hwnd || exc)
        return 0;
    visible = mono_class_get_field_from_name(hwnd_class, "visible");
    if (visible)
    {
        mono_field_get_value(hwnd, visible, &is_visible);
        if (is_visible)
            style |= WS_VISIBLE;
    }
    return style;
}

/* TrackMouseEvent: Mono's windows already send the mouse-leave messages that the call asks for, so
 * a request is accepted for any window Mono knows. The structure starts with cbSize, dwFlags and
 * the window handle. */
typedef struct { uint32_t cbSize; uint32_t dwFlags; void *hwndTrack; uint32_t dwHoverTime; } TRACKMOUSEEVENT;

int32_t TrackMouseEvent(TRACKMOUSEEVENT *tme)
{
    MonoClass *hwnd_class = swf_class("Hwnd");
    MonoMethod *from_handle = hwnd_class ? mono_class_get_method_from_name(hwnd_class, "ObjectFromHandle", 1) : NULL;
    MonoObject *exc = NULL;
    void *args[1];
    MonoObject *hwnd;
    if (!tme || !from_handle)
        return 0;
    args[0] = &tme->hwndTrack;
    hwnd = mono_runtime_invoke(from_handle, NULL, args, &exc);
    return hwnd && !exc;
}

/* DestroyIcon: under Mono an icon handle from Bitmap.GetHicon is a libgdiplus image, so it is
 * released as libgdiplus releases an image. */
int32_t DestroyIcon(void *icon)
{
    void *gdiplus = dlopen("libgdiplus.so.0", RTLD_LAZY);
    int32_t (*dispose_image)(void *) = gdiplus ? (int32_t (*)(void *))dlsym(gdiplus, "GdipDisposeImage") : NULL;
    return icon && dispose_image && dispose_image(icon) == 0;
}
