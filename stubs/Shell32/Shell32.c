/*
 * Stand-in for Shell32.dll's SHGetKnownFolderPath, the Windows shell call that ToolLiveUpdate
 * asks for the Downloads folder: it knows that folder alone, as $XDG_DOWNLOAD_DIR or
 * $HOME/Downloads. Built as libShell32.so, where Mono finds the Shell32.dll import.
 */
#include <errno.h>
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <uchar.h>

#define E_FAIL ((int)0x80004005)
#define KF_FLAG_CREATE 0x4000

typedef struct
{
    unsigned int data1;
    unsigned short data2, data3;
    unsigned char data4[8];
} GUID;

static const GUID FOLDERID_Downloads =
    { 0x374DE290, 0x123F, 0x4565, { 0x91, 0x64, 0x39, 0xC4, 0x92, 0x5E, 0x46, 0x7B } };

int SHGetKnownFolderPath(const GUID *rfid, unsigned flags, void *token, char16_t **path)
{
    char home[4096];
    const char *dir = getenv("XDG_DOWNLOAD_DIR");
    if (memcmp(rfid, &FOLDERID_Downloads, sizeof(GUID)) != 0)
        return E_FAIL;
    if (dir == NULL || *dir == 0)
    {
        if (getenv("HOME") == NULL)
            return E_FAIL;
        snprintf(home, sizeof home, "%s/Downloads", getenv("HOME"));
        dir = home;
    }
    if ((flags & KF_FLAG_CREATE) && mkdir(dir, 0755) != 0 && errno != EEXIST)
        return E_FAIL;

    size_t inLeft = strlen(dir), outLeft = inLeft * 2;
    char *in = (char *)dir, *out = calloc(inLeft + 1, 2);
    *path = (char16_t *)out;
    iconv_t cd = iconv_open("UTF-16LE", "UTF-8");
    size_t done = iconv(cd, &in, &inLeft, &out, &outLeft);
    iconv_close(cd);
    if (done == (size_t)-1)
    {
        free(*path);
        return E_FAIL;
    }
    return 0;
}
