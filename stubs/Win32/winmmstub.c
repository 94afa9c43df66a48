/*
 * Stand-in for the Windows multimedia library winmm, for running the program where Windows is
 * not: the two media-control (MCI) string functions TeltaNexSound calls. It keeps each opened
 * file under its alias, reads a wave file's length from its header and follows play, pause,
 * seek, stop and close against the clock, but sends no sound to a device.
 * Built into libwin32stub.so with win32stub.c; TELTANEX.VALRIBEX.dll.config maps winmm.dll to it.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define ERR_UNRECOGNIZED_COMMAND 261
#define ERR_INVALID_DEVICE_NAME 263
#define ERR_MISSING_PARAMETER 273
#define ERR_FILE_NOT_FOUND 275
#define ERR_DUPLICATE_ALIAS 289
#define MAX_MEDIA 64

enum mode { STOPPED, PLAYING, PAUSED };

static struct media
{
    char alias[64];
    int64_t length;   /* milliseconds */
    int64_t position; /* milliseconds, when not playing */
    int64_t started;  /* clock milliseconds at position 0, when playing */
    int repeat;
    enum mode mode;
    int used;
} media[MAX_MEDIA];

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int64_t now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (int64_t)t.tv_sec * 1000 + t.tv_nsec / 1000000;
}

static uint32_t le32(const unsigned char *p)
{
    return p[0] | (p[1] << 8) | (p[2] << 16) | ((uint32_t)p[3] << 24);
}

/* The length of a RIFF wave file in milliseconds, from its byte rate and data size; 0 for other
 * files. -1 when the file cannot be read. */
static int64_t file_length(const char *path)
{
    unsigned char head[12], chunk[8], fmt[16];
    uint32_t rate = 0;
    int64_t length = 0;
    FILE *f = fopen(path, "rb");
    if (f == 0)
        return -1;
    if (fread(head, 1, 12, f) == 12 && memcmp(head, "RIFF", 4) == 0 && memcmp(head + 8, "WAVE", 4) == 0)
    {
        while (fread(chunk, 1, 8, f) == 8)
        {
            uint32_t size = le32(chunk + 4);
            if (memcmp(chunk, "fmt ", 4) == 0 && size >= 16 && fread(fmt, 1, 16, f) == 16)
            {
                rate = le32(fmt + 8);
                size -= 16;
            }
            else if (memcmp(chunk, "data", 4) == 0)
            {
                if (rate != 0)
                    length = (int64_t)size * 1000 / rate;
                break;
            }
            if (fseek(f, size + (size & 1), SEEK_CUR) != 0)
                break;
        }
    }
    fclose(f);
    return length;
}

static struct media *find(const char *alias)
{
    for (int i = 0; i < MAX_MEDIA; i++)
        if (media[i].used && strcasecmp(media[i].alias, alias) == 0)
            return &media[i];
    return 0;
}

/* Where a playing file is now; one that has reached its end without repeat stops there. */
static void update(struct media *m)
{
    if (m->mode != PLAYING)
        return;
    int64_t at = now_ms() - m->started;
    if (m->length > 0 && at >= m->length)
    {
        if (m->repeat)
            at %= m->length;
        else
        {
            at = m->length;
            m->mode = STOPPED;
        }
    }
    m->position = at;
}

/* Splits a command into words; a word in double quotes may hold spaces. */
static int split(char *s, char **words, int max)
{
    int n = 0;
    while (*s && n < max)
    {
        while (*s == ' ')
            s++;
        if (*s == 0)
            break;
        char end = ' ';
        if (*s == '"')
        {
            end = '"';
            s++;
        }
        words[n++] = s;
        while (*s && *s != end)
            s++;
        if (*s)
            *s++ = 0;
    }
    return n;
}

static int reply(char *ret, int len, const char *text)
{
    if (ret != 0 && len > 0)
        snprintf(ret, len, "%s", text);
    return 0;
}

static int run(char **w, int n, char *ret, int len)
{
    char text[32];
    if (n < 2)
        return ERR_MISSING_PARAMETER;
    if (strcasecmp(w[0], "open") == 0)
    {
        const char *alias = w[1];
        for (int i = 2; i + 1 < n; i++)
            if (strcasecmp(w[i], "alias") == 0)
                alias = w[i + 1];
        if (find(alias) != 0)
            return ERR_DUPLICATE_ALIAS;
        int64_t length = file_length(w[1]);
        if (length < 0)
            return ERR_FILE_NOT_FOUND;
        for (int i = 0; i < MAX_MEDIA; i++)
        {
            if (!media[i].used)
            {
                memset(&media[i], 0, sizeof media[i]);
                snprintf(media[i].alias, sizeof media[i].alias, "%s", alias);
                media[i].length = length;
                media[i].used = 1;
                return 0;
            }
        }
        return ERR_INVALID_DEVICE_NAME;
    }
    struct media *m = find(w[1]);
    if (m == 0)
        return ERR_INVALID_DEVICE_NAME;
    update(m);
    if (strcasecmp(w[0], "set") == 0)
        return 0; /* the time format: milliseconds is the only one kept */
    if (strcasecmp(w[0], "status") == 0 && n > 2)
    {
        if (strcasecmp(w[2], "mode") == 0)
            return reply(ret, len, m->mode == PLAYING ? "playing" : m->mode == PAUSED ? "paused" : "stopped");
        snprintf(text, sizeof text, "%lld", (long long)(strcasecmp(w[2], "length") == 0 ? m->length : m->position));
        return reply(ret, len, text);
    }
    if (strcasecmp(w[0], "play") == 0)
    {
        m->repeat = n > 2 && strcasecmp(w[2], "repeat") == 0;
        if (m->length > 0 && m->position >= m->length)
            m->position = 0;
        m->started = now_ms() - m->position;
        m->mode = PLAYING;
        return 0;
    }
    if (strcasecmp(w[0], "pause") == 0)
    {
        if (m->mode == PLAYING)
            m->mode = PAUSED;
        return 0;
    }
    if (strcasecmp(w[0], "stop") == 0)
    {
        m->mode = STOPPED;
        return 0;
    }
    if (strcasecmp(w[0], "seek") == 0)
    {
        m->mode = STOPPED;
        m->position = n > 3 && strcasecmp(w[3], "end") == 0 ? m->length : 0;
        return 0;
    }
    if (strcasecmp(w[0], "close") == 0)
    {
        m->used = 0;
        return 0;
    }
    return ERR_UNRECOGNIZED_COMMAND;
}

int mciSendString(const char *command, char *ret, int len, void *callback)
{
    char copy[1024], *words[16];
    (void)callback;
    snprintf(copy, sizeof copy, "%s", command ? command : "");
    reply(ret, len, "");
    pthread_mutex_lock(&lock);
    int error = run(words, split(copy, words, 16), ret, len);
    pthread_mutex_unlock(&lock);
    return error;
}

int mciGetErrorString(int error, char *text, unsigned int len)
{
    const char *s;
    switch (error)
    {
    case ERR_UNRECOGNIZED_COMMAND: s = "The command is not recognized."; break;
    case ERR_INVALID_DEVICE_NAME: s = "The alias is not open."; break;
    case ERR_MISSING_PARAMETER: s = "The command is missing a parameter."; break;
    case ERR_FILE_NOT_FOUND: s = "The file cannot be found."; break;
    case ERR_DUPLICATE_ALIAS: s = "The alias is already in use."; break;
    default: reply(text, (int)len, ""); return 0;
    }
    reply(text, (int)len, s);
    return 1;
}
