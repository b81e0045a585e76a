/*
 * Stand-in for MelviRia.dll, the SDK of the PPG simulator device, with the device itself
 * simulated: only the members MelvoTor calls. The device connects at StartPPG, plays a loaded
 * record in real time through the registered callbacks, and burns a firmware image into its own
 * flash buffer. Built as libMelviRia.so, where Mono finds the MelviRia.dll imports.
 */
#include <iconv.h>
#include <math.h>
#include <pthread.h>
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <uchar.h>

#define STATE_WRITE_WORD 1
#define STATE_READ_WORD 2
#define STATE_UPDATE 3
#define STATE_WAIT_RECONN 4
#define STATE_BURN_END 5

#define BIN_MIN_SIZE 8
#define BIN_MAX_SIZE (1024 * 1024)
#define BIN_HEADER_SIZE 6

typedef void (*ConnectCB)(bool connected);
typedef void (*TimeAmpCB)(double time, double amp);
typedef void (*SamplingCB)(short amp);
typedef void (*StopCB)(void);
typedef void (*BurnCB)(int state, int percent);

static ConnectCB connCB;
static TimeAmpCB timeAmpCB;
static SamplingCB samplingCB;
static volatile bool connected;

static int fwMainVer = 1, fwSubVer = 0;
static char fwVersion[16];

static double *loadArray;
static int loadCount, loadRate;
static double loadMax, loadMin;

static volatile bool playing, stopPlay;
static int playDC;
static float playPI;
static StopCB playStopCB;

static unsigned char *binImage;
static long binSize;
static unsigned char flash[BIN_MAX_SIZE];

static void sleepMs(long ms)
{
    struct timespec ts = { ms / 1000, (ms % 1000) * 1000000L };
    nanosleep(&ts, NULL);
}

static void startThread(void *(*run)(void *))
{
    pthread_t thread;
    pthread_create(&thread, NULL, run, NULL);
    pthread_detach(thread);
}

static void waitPlayEnd(void)
{
    stopPlay = true;
    while (playing)
        sleepMs(1);
}

static FILE *openUtf16(const char16_t *file, const char *mode)
{
    size_t len = 0;
    while (file[len])
        len++;
    char path[4096];
    char *in = (char *)file, *out = path;
    size_t inLeft = len * 2, outLeft = sizeof path - 1;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    size_t done = iconv(cd, &in, &inLeft, &out, &outLeft);
    iconv_close(cd);
    if (done == (size_t)-1)
        return NULL;
    *out = 0;
    return fopen(path, mode);
}

static void setConnected(bool state)
{
    connected = state;
    if (connCB)
        connCB(state);
}

static void *connectThread(void *arg)
{
    setConnected(true);
    return NULL;
}

bool InitPPG(ConnectCB conn)
{
    connCB = conn;
    return true;
}

bool StartPPG(void)
{
    startThread(connectThread);
    return true;
}

void ClosePPG(void)
{
    waitPlayEnd();
}

int GetProdType(void)
{
    return 100;
}

const char *GetFWVersion(void)
{
    snprintf(fwVersion, sizeof fwVersion, "%d.%02d", fwMainVer, fwSubVer);
    return fwVersion;
}

void RegisterTimeAmpCB(TimeAmpCB cb)
{
    timeAmpCB = cb;
}

void RegisterSamplingCB(SamplingCB cb)
{
    samplingCB = cb;
}
static bool parseLine(const char *line, double *value)
{
    char *end;
    *value = strtod(line, &end);
    if (end == line)
        return false;
    while (*end == ' ' || *end == '\t' || *end == '\r' || *end == '\n')
        end++;
    return *end == 0;
}

int LoadFile(const char16_t *file, int *rate, double *max, double *min, double *stopTime)
{
    FILE *f = openUtf16(file, "r");
    if (f == NULL)
        return -1;

    char line[256];
    double value;
    int count = 0, capacity = 1024;
    double *values = malloc(capacity * sizeof(double));
    bool ok = fgets(line, sizeof line, f) && parseLine(line, &value) && value > 0 && value == (int)value;
    int sampleRate = (int)value;
    while (ok && fgets(line, sizeof line, f))
    {
        if (line[strspn(line, " \t\r\n")] == 0)
            continue;
        if (!(ok = parseLine(line, &value)))
            break;
        if (count == capacity)
            values = realloc(values, (capacity *= 2) * sizeof(double));
        values[count++] = value;
    }
    fclose(f);
    if (!ok || count == 0)
    {
        free(values);
        return -2;
    }

    waitPlayEnd();
    free(loadArray);
    loadArray = values;
    loadCount = count;
    loadRate = sampleRate;
    loadMax = loadMin = values[0];
    for (int i = 1; i < count; i++)
    {
        loadMax = fmax(loadMax, values[i]);
        loadMin = fmin(loadMin, values[i]);
    }
    *rate = loadRate;
    *max = loadMax;
    *min = loadMin;
    *stopTime = (double)count / loadRate;
    return count;
}

double *GetLoadArray(void)
{
    return loadArray;
}

static void *playThread(void *arg)
{
    struct timespec start, at;
    clock_gettime(CLOCK_MONOTONIC, &start);
    for (int i = 0; i < loadCount && !stopPlay; i++)
    {
        double t = (double)i / loadRate;
        long long ns = start.tv_nsec + (long long)(t * 1e9);
        at.tv_sec = start.tv_sec + ns / 1000000000LL;
        at.tv_nsec = ns % 1000000000LL;
        clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, &at, NULL);

        double norm = loadMax == loadMin ? 0.5 : (loadArray[i] - loadMin) / (loadMax - loadMin);
        if (timeAmpCB)
            timeAmpCB(t, (norm - 0.5) * playDC * playPI / 100);
        if (samplingCB)
            samplingCB((short)lround(norm * 4095));
    }
    if (playStopCB)
        playStopCB();
    playing = false;
    return NULL;
}

bool PlayLoadData(int dc, float pi, StopCB stop)
{
    if (loadCount == 0 || playing)
        return false;
    playing = true;
    stopPlay = false;
    playDC = dc;
    playPI = pi;
    playStopCB = stop;
    startThread(playThread);
    return true;
}

void StopOutputFunc(void)
{
    stopPlay = true;
}
int LoadBinFile(const char16_t *file, int *mainVer, int *subVer)
{
    FILE *f = openUtf16(file, "rb");
    if (f == NULL)
        return -1;
    long size = fseek(f, 0, SEEK_END) == 0 ? ftell(f) : -1;
    int ret = 0;
    unsigned char *image = NULL;
    if (size < 0)
        ret = -2;
    else if (size < BIN_MIN_SIZE || size > BIN_MAX_SIZE)
        ret = -3;
    else if ((image = malloc(size)) == NULL)
        ret = -4;
    else if (fseek(f, 0, SEEK_SET) != 0 || fread(image, 1, size, f) != (size_t)size)
        ret = -5;
    else if (memcmp(image, "HRSF", 4) != 0)
        ret = -6;
    fclose(f);
    if (ret < 0)
    {
        free(image);
        return ret;
    }

    free(binImage);
    binImage = image;
    binSize = size;
    *mainVer = image[4];
    *subVer = image[5];
    return 0;
}

static BurnCB burnCB;

static void *burnThread(void *arg)
{
    long len = binSize - BIN_HEADER_SIZE;
    const unsigned char *image = binImage + BIN_HEADER_SIZE;
    for (int state = STATE_WRITE_WORD; state <= STATE_READ_WORD; state++)
        for (int percent = 0; percent <= 100; percent++)
        {
            long from = len * (percent > 0 ? percent - 1 : 0) / 100, to = len * percent / 100;
            if (state == STATE_WRITE_WORD)
                memcpy(flash + from, image + from, to - from);
            else if (memcmp(flash + from, image + from, to - from) != 0)
                return NULL;
            burnCB(state, percent);
            sleepMs(8);
        }
    burnCB(STATE_UPDATE, 100);
    sleepMs(100);
    burnCB(STATE_WAIT_RECONN, 100);
    setConnected(false);
    sleepMs(200);
    fwMainVer = binImage[4];
    fwSubVer = binImage[5];
    setConnected(true);
    burnCB(STATE_BURN_END, 100);
    return NULL;
}

int BurnBinFile(BurnCB cb)
{
    if (binImage == NULL || !connected)
        return -1;
    burnCB = cb;
    startThread(burnThread);
    return 0;
}
