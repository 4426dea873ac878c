/*
 * Stand-in for PathManager.dll, the product's native path library (installed with the product on
 * Windows, not in this repository). Built with gcc into libPathManager.so, which Mono loads for
 * DllImport("PathManager.dll") when it lies next to the calling assembly.
 *
 * GetFullPath(nPathType, buffer) writes, as UTF-16 (CharSet.Unicode), the path of each path type the
 * callers use (004 ConvertPath, 002 ValvaTraPath, 001 PathManager), all under one root folder taken
 * from the environment variable PATHMANAGER_ROOT ("." when unset), with Windows separators:
 *   {root}\App, {root}\Temp, {root}\PPRestore, {root}\Data (one folder per user),
 *   {root}\Data\{user} (the current user's data files), {root}\Old\EZGO_USER (the 7.x data).
 * An unknown type gives "". GetPPJRVersion(buffer) writes the version string below.
 * The caller's buffer holds MAX_PATH (260) characters.
 */
#include <stdio.h>
#include <stdlib.h>
#include <pwd.h>
#include <unistd.h>
#include <stdint.h>

#define MAX_PATH 260
#define VERSION "V9.0.0.0"

/* "%s" in a path stands for the current user's name. */
static const struct { int type; const char *path; } g_paths[] = {
    { 100, "Data\\%s" },                      /* current user's data folder */
    { 101, "App" },                           /* application folder */
    { 102, "App\\Data" },                     /* default data folder */
    { 103, "Temp" },                          /* temporary folder */
    { 104, "Backup7x" },                      /* 7.x backup folder */
    { 105, "Data\\%s\\AIPPJR" },              /* user data folder of the product id (its name is the id) */
    { 106, "Data" },                          /* all users' data: one folder per user */
    { 107, "PPRestore" },                     /* restore archives: {user}\PPJrRestore.pdat */
    { 108, "TemporaryFolder" },               /* all users' temporary folder */
    { 200, "Data\\%s\\Traditional Chinese_AIPwr.rec" },
    { 201, "Data\\%s\\Simplified Chinese_AIPwr.rec" },
    { 202, "Data\\%s\\Japanese_AIPwr.rec" },
    { 203, "Data\\%s\\Korean_AIPwr.rec" },
    { 300, "Data\\%s\\STString.lrn" },
    { 301, "Data\\%s\\STData.lrn" },
    { 302, "Data\\%s\\STStringCHS.lrn" },
    { 303, "Data\\%s\\STDataCHS.lrn" },
    { 304, "Data\\%s\\STStringJPN.lrn" },
    { 305, "Data\\%s\\STDataJPN.lrn" },
    { 306, "Data\\%s\\STStringKOR.lrn" },
    { 307, "Data\\%s\\STDataKOR.lrn" },
    { 400, "App\\Data\\AP_RankDBpp.dat" },    /* default phrases, shared by all users */
    { 401, "App\\Data\\AP_RankDBppCHS.dat" },
    { 402, "App\\Data\\AP_RankDBppJPN.dat" },
    { 403, "App\\Data\\AP_RankDBppKOR.dat" },
    { 404, "Data\\%s\\UserPhrase.dat" },
    { 405, "Data\\%s\\UserPhraseCHS.dat" },
    { 406, "Data\\%s\\UserPhraseJPN.dat" },
    { 407, "Data\\%s\\UserPhraseKOR.dat" },
    { 408, "Data\\%s\\UserWordsRank.dat" },
    { 409, "Data\\%s\\UserWordsRankCHS.dat" },
    { 410, "Data\\%s\\UserWordsRankJPN.dat" },
    { 411, "Data\\%s\\UserWordsRankKOR.dat" },
    { 412, "Data\\%s\\UserWords.dat" },
    { 413, "Data\\%s\\UserWordsCHS.dat" },
    { 414, "Data\\%s\\UserWordsJPN.dat" },
    { 415, "Data\\%s\\UserWordsKOR.dat" },
    { 500, "Old\\EZGO_USER" },                /* 7.x data root */
    { 501, "Old\\EZGO_USER\\AI_CHT.rec" },
    { 502, "Old\\EZGO_USER\\AI_CHS.rec" },
    { 503, "Old\\EZGO_USER\\UserPhrase.dat" },
    { 504, "Old\\EZGO_USER\\UserPhraseUNI.dat" },
    { 505, "Old\\EZGO_USER\\STString.lrn" },
    { 506, "Old\\EZGO_USER\\STStringCHS.lrn" },
    { 600, "Data\\%s\\Settings.dat" },        /* user settings */
    { 601, "App\\Data\\Settings.dat" },       /* default settings */
    { 602, "Data\\%s\\Keyboard.ini" },        /* on-screen keyboard settings */
};

/* Copies UTF-8 text into a UTF-16 buffer of MAX_PATH characters (characters of the BMP). */
static void copy_utf16(const char *src, uint16_t *dest)
{
    const unsigned char *s = (const unsigned char *)src;
    int n = 0;
    while (*s && n < MAX_PATH - 1) {
        unsigned int c = *s++;
        if (c >= 0xE0 && s[0] && s[1]) {
            c = ((c & 0x0F) << 12) | ((s[0] & 0x3F) << 6) | (s[1] & 0x3F);
            s += 2;
        } else if (c >= 0xC0 && s[0]) {
            c = ((c & 0x1F) << 6) | (s[0] & 0x3F);
            s += 1;
        }
        dest[n++] = (uint16_t)c;
    }
    dest[n] = 0;
}

void GetFullPath(int nPathType, uint16_t *strPath)
{
    const char *root = getenv("PATHMANAGER_ROOT");
    struct passwd *pw = getpwuid(geteuid());
    char relative[MAX_PATH] = "", full[MAX_PATH * 2] = "";
    size_t i;

    for (i = 0; i < sizeof(g_paths) / sizeof(g_paths[0]); i++) {
        if (g_paths[i].type == nPathType) {
            snprintf(relative, sizeof(relative), g_paths[i].path, pw ? pw->pw_name : "user");
            snprintf(full, sizeof(full), "%s\\%s", root ? root : ".", relative);
            break;
        }
    }
    copy_utf16(full, strPath);
}

void GetPPJRVersion(uint16_t *lpVersion)
{
    copy_utf16(VERSION, lpVersion);
}
