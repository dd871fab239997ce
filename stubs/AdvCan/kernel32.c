/*
 * Stand-in for the AdvCAN card's driver, reached as Windows reaches a device through kernel32:
 * CreateFileW on \\.\can1 or \\.\can2, DeviceIoControl to configure, start and stop a port,
 * WriteFile and ReadFile of frames (their counts are frames, not bytes), CloseHandle. Built as
 * libkernel32.so so that the project's DllImport("kernel32.dll") finds it on Linux; it holds
 * only these five calls. No card is behind it: the two ports are joined as one bus, so frames
 * written to one port are read from the other, in order. A port carries frames only between
 * its start and its stop or close; a port that is not open, or not started, refuses, and a
 * write that the other port can't take is refused whole. An unknown control code, command or
 * configuration target fails.
 */
#include <stdint.h>

#define PORTS 2
#define QUEUE_LENGTH 1024
#define INVALID_HANDLE ((void *)-1)

#define IOCTL_COMMAND 0x222540
#define IOCTL_CONFIG 0x222544
#define CMD_START 1
#define CMD_STOP 2
#define CONF_BIT_RATE 3
#define CONF_TIMEOUTS 13

/* The driver's canmsg_t: 22 bytes, packed, no time stamp. */
#pragma pack(push, 1)
typedef struct {
    int32_t flags, cob;
    uint32_t id;
    int16_t length;
    uint8_t data[8];
} Frame;
#pragma pack(pop)

/* The parameter block of both control codes. */
typedef struct {
    int32_t cmd, target;
    uint32_t val1, val2;
    int32_t error, retval;
} Command;

static int port_open[PORTS], port_started[PORTS];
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
    port_started[port] = 0;
    count[port] = 0;
    return (void *)(intptr_t)(port + 1);
}

int32_t DeviceIoControl(void *handle, uint32_t code, const Command *in, uint32_t in_size, void *out, uint32_t out_size,
                        uint32_t *returned, void *overlapped)
{
    int port = port_of(handle);
    *returned = 0;
    if (port < 0 || in == 0 || in_size < sizeof(Command))
        return 0;
    if (code == IOCTL_COMMAND && (in->cmd == CMD_START || in->cmd == CMD_STOP)) {
        port_started[port] = in->cmd == CMD_START;
        return 1;
    }
    return code == IOCTL_CONFIG && ((in->target == CONF_BIT_RATE && in->val1 > 0) || in->target == CONF_TIMEOUTS);
}

int32_t CloseHandle(void *handle)
{
    int port = port_of(handle);
    if (port < 0)
        return 0;
    port_open[port] = port_started[port] = 0;
    return 1;
}

int32_t WriteFile(void *handle, const Frame *frames, uint32_t n, uint32_t *written, void *overlapped)
{
    int port = port_of(handle);
    *written = 0;
    if (port < 0 || !port_started[port])
        return 0;
    int other = 1 - port;
    if (!port_started[other] || count[other] + n > QUEUE_LENGTH)
        return 0;
    for (uint32_t i = 0; i < n; i++) {
        queue[other][(first[other] + count[other]) % QUEUE_LENGTH] = frames[i];
        count[other]++;
    }
    *written = n;
    return 1;
}

/* Reads up to n frames, as many as have arrived; it never waits. */
int32_t ReadFile(void *handle, Frame *frames, uint32_t n, uint32_t *read, void *overlapped)
{
    int port = port_of(handle);
    *read = 0;
    if (port < 0 || !port_started[port])
        return 0;
    while (*read < n && count[port] > 0) {
        frames[(*read)++] = queue[port][first[port]];
        first[port] = (first[port] + 1) % QUEUE_LENGTH;
        count[port]--;
    }
    return 1;
}
