/*
 * Stand-in for Ogg.dll, the recording player's native decoder and sound output, which cannot be
 * had here. It decodes nothing and makes no sound: decode() takes one 20 ms packet into ring slot
 * `slot` and, as a sound card would, holds it 20 ms (after the packets queued before it) before
 * marking it played; getIdx2() returns the slot last played. So the player's time, seek and
 * log-following run at real speed. init() and destory() reset the state.
 *
 * Windows: x86_64-w64-mingw32-gcc -shared -o Ogg.dll Ogg.c   (put Ogg.dll beside the exe)
 */
#ifdef _WIN32
#include <windows.h>
#define EXPORT __declspec(dllexport)
#define CALL __stdcall
static long long now_ms(void) { return (long long)GetTickCount64(); }
#else
#include <time.h>
#define EXPORT
#define CALL
static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}
#endif

#define PACKET_MS 20
#define QUEUE_SIZE 64

static int queuedSlot[QUEUE_SIZE];
static long long queuedEnd[QUEUE_SIZE];
static int head, count;
static int lastPlayed;
static long long lastEnd;

static void reset(void)
{
    head = 0;
    count = 0;
    lastPlayed = 0;
    lastEnd = 0;
}

EXPORT void CALL init(void) { reset(); }

EXPORT void CALL destory(void) { reset(); }

EXPORT int CALL getIdx2(void)
{
    long long now = now_ms();
    while (count > 0 && queuedEnd[head] <= now)
    {
        lastPlayed = queuedSlot[head];
        head = (head + 1) % QUEUE_SIZE;
        count--;
    }
    return lastPlayed;
}

EXPORT void CALL decode(unsigned char *packet, int slot)
{
    long long now = now_ms();
    int tail;
    (void)packet;
    getIdx2();
    if (count == QUEUE_SIZE)
        return;
    lastEnd = (lastEnd > now ? lastEnd : now) + PACKET_MS;
    tail = (head + count) % QUEUE_SIZE;
    queuedSlot[tail] = slot;
    queuedEnd[tail] = lastEnd;
    count++;
}
