/*
 * Stand-in for the window-message registry of Windows' user32.dll (not on Linux), for the code the
 * tests run: RegisterWindowMessage gives each message name one ID in 0xC000..0xFFFF, the same ID
 * for the same name, as Windows does. Built with gcc into libuser32.so next to the test assembly,
 * where Mono finds it for DllImport("user32.dll").
 */
#include <stdint.h>
#include <string.h>

#define MAX_MESSAGES 256
#define MAX_NAME 256

static char g_names[MAX_MESSAGES][MAX_NAME];
static int g_count;

static unsigned int register_name(const char *name)
{
    int i;
    for (i = 0; i < g_count; i++)
        if (strcmp(g_names[i], name) == 0)
            return 0xC000 + i;
    if (g_count == MAX_MESSAGES)
        return 0;
    strncpy(g_names[g_count], name, MAX_NAME - 1);
    return 0xC000 + g_count++;
}

unsigned int RegisterWindowMessageA(const char *name)
{
    return name ? register_name(name) : 0;
}

/* The UTF-16 name, kept as UTF-8 so that A and W names match. */
unsigned int RegisterWindowMessageW(const uint16_t *name)
{
    char utf8[MAX_NAME * 3];
    int n = 0;
    if (!name)
        return 0;
    for (; *name && n < (int)sizeof(utf8) - 4; name++) {
        unsigned int c = *name;
        if (c < 0x80) {
            utf8[n++] = (char)c;
        } else if (c < 0x800) {
            utf8[n++] = (char)(0xC0 | (c >> 6));
            utf8[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            utf8[n++] = (char)(0xE0 | (c >> 12));
            utf8[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            utf8[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    utf8[n] = 0;
    return register_name(utf8);
}
