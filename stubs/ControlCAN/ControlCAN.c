/*
 * Stand-in for ControlCAN.dll, the library of the two-channel USBCAN adapter, built as
 * libControlCAN.so so that the project's DllImport("ControlCAN.dll") finds it on Linux.
 * No adapter is behind it: the two channels are joined as one bus, so a frame transmitted on
 * one channel is received on the other, in order. A channel that is not open and started
 * refuses to transmit and to receive, and a frame that no started channel can take is refused.
 */
#include <stdint.h>

#define CHANNELS 2
#define QUEUE_LENGTH 1024

typedef struct {
    uint32_t AccCode, AccMask, Reserved;
    uint8_t Filter, Timing0, Timing1, Mode;
} InitConfig;

typedef struct {
    uint32_t ID, TimeStamp;
    uint8_t TimeFlag, SendType, RemoteFlag, ExternFlag, DataLen;
    uint8_t Data[8];
    uint8_t Reserved[3];
} CanObj;

static int device_open;
static int started[CHANNELS];
static CanObj queue[CHANNELS][QUEUE_LENGTH];
static unsigned first[CHANNELS], count[CHANNELS];

static int is_open(uint32_t channel)
{
    return device_open && channel < CHANNELS;
}

uint32_t VCI_OpenDevice(uint32_t device_type, uint32_t device_index, uint32_t reserved)
{
    if (device_open)
        return 0;
    device_open = 1;
    return 1;
}

uint32_t VCI_CloseDevice(uint32_t device_type, uint32_t device_index)
{
    if (!device_open)
        return 0;
    device_open = 0;
    for (int i = 0; i < CHANNELS; i++)
        started[i] = count[i] = 0;
    return 1;
}

uint32_t VCI_InitCAN(uint32_t device_type, uint32_t device_index, uint32_t channel, InitConfig *config)
{
    if (!is_open(channel) || config == 0)
        return 0;
    started[channel] = 0;
    count[channel] = 0;
    return 1;
}

uint32_t VCI_StartCAN(uint32_t device_type, uint32_t device_index, uint32_t channel)
{
    if (!is_open(channel))
        return 0;
    started[channel] = 1;
    return 1;
}

uint32_t VCI_ResetCAN(uint32_t device_type, uint32_t device_index, uint32_t channel)
{
    if (!is_open(channel))
        return 0;
    started[channel] = 0;
    count[channel] = 0;
    return 1;
}

/* Returns the number of frames put on the bus. */
uint32_t VCI_Transmit(uint32_t device_type, uint32_t device_index, uint32_t channel, CanObj *frames, uint32_t length)
{
    uint32_t sent = 0;
    if (!is_open(channel) || !started[channel])
        return 0;
    uint32_t other = 1 - channel;
    while (sent < length && started[other] && count[other] < QUEUE_LENGTH) {
        queue[other][(first[other] + count[other]) % QUEUE_LENGTH] = frames[sent];
        count[other]++;
        sent++;
    }
    return sent;
}

/* Returns the number of frames read, at most length; it never waits. */
uint32_t VCI_Receive(uint32_t device_type, uint32_t device_index, uint32_t channel, CanObj *frames, uint32_t length,
                     int32_t wait_time)
{
    uint32_t read = 0;
    if (!is_open(channel) || !started[channel])
        return 0;
    while (read < length && count[channel] > 0) {
        frames[read++] = queue[channel][first[channel]];
        first[channel] = (first[channel] + 1) % QUEUE_LENGTH;
        count[channel]--;
    }
    return read;
}
