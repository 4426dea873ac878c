/*
 * Stand-in for the INI-file calls of kernel32.dll (a Windows system DLL that Mono does not have),
 * and for SetDllDirectory, which the native-library wrappers call first.
 * Built with gcc into libkernel32.so, which Mono loads for DllImport("kernel32") when it lies next
 * to the calling assembly (Mono's own config maps "kernel32.dll" to itself). Only the profile-string calls
 * that the parts make are here: they read and write real INI files ("[section]" lines, "key=value"
 * lines; names match without regard to case; a Windows path's backslashes are read as '/').
 * Strings arrive as Mono's ANSI marshalling gives them (UTF-8).
 * SetDllDirectory changes nothing: Mono looks for the libraries beside the assemblies.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define LINE_MAX_LEN 1024

static void unix_path(const char *path, char *out, size_t size)
{
    size_t i;
    for (i = 0; path[i] && i < size - 1; i++)
        out[i] = path[i] == '\\' ? '/' : path[i];
    out[i] = 0;
}

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = 0;
    return s;
}

/* True when line is "[section]". */
static int is_section(char *line, const char *section)
{
    char *s = trim(line), *close;
    if (*s != '[' || !(close = strchr(s, ']')))
        return 0;
    *close = 0;
    return section == NULL || strcasecmp(trim(s + 1), section) == 0;
}

/* Returns the value's start when line is "key=value", else NULL. */
static char *key_value(char *line, const char *key)
{
    char *eq = strchr(line, '=');
    if (!eq)
        return NULL;
    *eq = 0;
    if (strcasecmp(trim(line), key) != 0) {
        *eq = '=';
        return NULL;
    }
    return trim(eq + 1);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retVal, int size, const char *filePath)
{
    char path[LINE_MAX_LEN], line[LINE_MAX_LEN], *value = NULL;
    const char *result = def ? def : "";
    int in_section = 0, n;
    FILE *f;

    unix_path(filePath, path, sizeof(path));
    if (section && key && (f = fopen(path, "r")) != NULL) {
        while (value == NULL && fgets(line, sizeof(line), f)) {
            char copy[LINE_MAX_LEN];
            strcpy(copy, line);
            if (*trim(copy) == '[')
                in_section = is_section(line, section);
            else if (in_section)
                value = key_value(line, key);
        }
        fclose(f);
        if (value) {
            n = (int)strlen(value);
            if (n >= 2 && value[0] == '"' && value[n - 1] == '"') {
                value[n - 1] = 0;
                value++;
            }
            result = value;
        }
    }
    if (size <= 0)
        return 0;
    strncpy(retVal, result, size - 1);
    retVal[size - 1] = 0;
    return (int)strlen(retVal);
}

/* Sets key=value in [section], adding the section or the key where missing. Returns nonzero on success. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *filePath)
{
    char path[LINE_MAX_LEN], line[LINE_MAX_LEN];
    char *text = NULL;
    size_t len = 0, cap = 0;
    int in_section = 0, section_seen = 0, written = 0;
    FILE *f;

    if (!section || !key || !value)
        return 0;
    unix_path(filePath, path, sizeof(path));

#define APPEND(s) do { size_t l_ = strlen(s); \
        if (len + l_ + 1 > cap) { cap = (len + l_ + 1) * 2; text = realloc(text, cap); } \
        memcpy(text + len, s, l_ + 1); len += l_; } while (0)

    APPEND("");
    if ((f = fopen(path, "r")) != NULL) {
        while (fgets(line, sizeof(line), f)) {
            char copy[LINE_MAX_LEN];
            strcpy(copy, line);
            if (*trim(copy) == '[') {
                if (in_section && !written) {
                    APPEND(key); APPEND("="); APPEND(value); APPEND("\r\n");
                    written = 1;
                }
                strcpy(copy, line);
                in_section = is_section(copy, section);
                section_seen |= in_section;
            } else if (in_section && !written) {
                strcpy(copy, line);
                if (key_value(copy, key)) {
                    APPEND(key); APPEND("="); APPEND(value); APPEND("\r\n");
                    written = 1;
                    continue;
                }
            }
            APPEND(line);
        }
        fclose(f);
    }
    if (!written) {
        if (len > 0 && text[len - 1] != '\n')
            APPEND("\r\n");
        if (!section_seen) {
            APPEND("["); APPEND(section); APPEND("]\r\n");
        }
        APPEND(key); APPEND("="); APPEND(value); APPEND("\r\n");
    }
#undef APPEND

    if ((f = fopen(path, "w")) == NULL) {
        free(text);
        return 0;
    }
    fputs(text, f);
    fclose(f);
    free(text);
    return 1;
}

int SetDllDirectory(const void *pathName)
{
    return 1;
}
