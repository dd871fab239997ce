/*
 * Stand-in for the AdvCAN card's driver, reached as Windows reaches a device through kernel32:
 * CreateFileW on \\.\can1 or \\.\can2, WriteFile and ReadFile of frames, CloseHandle. Built as
 * libkernel32.so so that the project's DllImport("kernel32.dll") finds it on Linux; it holds
 * only these four calls. No card is behind it: the two ports are joined as one bus, so frames
 * written to one port are read from the other, in order. A port that is not open refuses, and
 * a write that the other port can't take is refused whole.
 */
#include <stdint.h>

#define PORTS 2
#define QUEUE_LENGTH 1024
#define INVALID_HANDLE ((void *)-1)

typedef struct {
    int32_t flags, cob;
    uint32_t id;
    int32_t seconds, microseconds;
    int16_t length;
    uint8_t data[8];
} Frame;

static int port_open[PORTS];
static Frame queue[PORTS][QUEUE_LENGTH];
static unsigned first[PORTS], count[PORTS];

/* Handles are the port number, 1 or 2. */
static int port_of(void *handle)
{
    intptr_t port = (intptr_t)handle - 1;
    return (port >= 0 && port < PORTS && port_open[port]) ? (int)port : -1;
}

void *CreateFileW(const uint16_t *name, uint32_t access, uint32_t share, void *security, uint32_t disposition,
                  uint32_t flags, void *template_file)
{
    static const char prefix[] = "\\\\.\\can";
    int i = 0;
    for (; prefix[i]; i++)
        if (name[i] != (uint16_t)prefix[i])
            return INVALID_HANDLE;
    int port = name[i] - '1';
    if (port < 0 || port >= PORTS || name[i + 1] != 0 || port_open[port])
        return INVALID_HANDLE;
    port_open[port] = 1;
    count[port] = 0;
    return (void *)(intptr_t)(port + 1);
}

int32_t CloseHandle(void *handle)
{
    int port = port_of(handle);
    if (port < 0)
        return 0;
    port_open[port] = 0;
    return 1;
}

int32_t WriteFile(void *handle, const Frame *frames, uint32_t bytes, uint32_t *written, void *overlapped)
{
    int port = port_of(handle);
    uint32_t n = bytes / sizeof(Frame);
    *written = 0;
    if (port < 0)
        return 0;
    int other = 1 - port;
    if (!port_open[other] || count[other] + n > QUEUE_LENGTH)
        return 0;
    for (uint32_t i = 0; i < n; i++) {
        queue[other][(first[other] + count[other]) % QUEUE_LENGTH] = frames[i];
        count[other]++;
    }
    *written = n * sizeof(Frame);
    return 1;
}

/* Reads as many whole frames as have arrived and fit; it never waits. */
int32_t ReadFile(void *handle, Frame *frames, uint32_t bytes, uint32_t *read, void *overlapped)
{
    int port = port_of(handle);
    uint32_t n = 0;
    *read = 0;
    if (port < 0)
        return 0;
    while (n < bytes / sizeof(Frame) && count[port] > 0) {
        frames[n++] = queue[port][first[port]];
        first[port] = (first[port] + 1) % QUEUE_LENGTH;
        count[port]--;
    }
    *read = n * sizeof(Frame);
    return 1;
}
