using System;
using System.Runtime.InteropServices;

namespace CanBusMessage.AdvCan
{
    /// <summary>
    /// One port of the AdvCAN card, opened through its driver as \\.\can1 or \\.\can2.
    /// </summary>
    public class AdvCanChannelViewModel : CanChannelViewModel<CanmsgT>
    {
        private readonly string portName;
        private IntPtr handle = AdvCanDriver.InvalidHandleValue;

        public AdvCanChannelViewModel(string portName)
        {
            this.portName = portName;
        }

        /// <summary>
        /// Opens the port, then stops its chip, sets 500 kbit/s (the rate the USBCAN channels
        /// start at) and the timeouts, and starts it. A read waits at most 1 ms, so that it doesn't
        /// stall the 10 ms polling loop. If any step fails, the port is closed again.
        /// </summary>
        protected override void Open()
        {
            handle = AdvCanDriver.CreateFile(@"\\.\" + portName, AdvCanDriver.GenericRead | AdvCanDriver.GenericWrite, 0,
                                             IntPtr.Zero, AdvCanDriver.OpenExisting, 0, IntPtr.Zero);
            if (handle == AdvCanDriver.InvalidHandleValue)
            {
                return;
            }

            if (Control(AdvCanDriver.IoctlCommand, AdvCanDriver.CommandStop, 0, 0, 0) &&
                Control(AdvCanDriver.IoctlConfig, 0, AdvCanDriver.ConfigBitRate, 500, 0) &&
                Control(AdvCanDriver.IoctlConfig, 0, AdvCanDriver.ConfigTimeouts, 100, 1) &&
                Control(AdvCanDriver.IoctlCommand, AdvCanDriver.CommandStart, 0, 0, 0))
            {
                ChannelStatus = true;
                return;
            }

            Close();
        }

        private bool Control(uint ioControlCode, int cmd, int target, uint val1, uint val2)
        {
            var parameters = new AdvCanDriver.CommandParameters { Cmd = cmd, Target = target, Val1 = val1, Val2 = val2 };
            uint bytesReturned;
            return AdvCanDriver.DeviceIoControl(handle, ioControlCode, ref parameters,
                                                (uint)Marshal.SizeOf(typeof(AdvCanDriver.CommandParameters)),
                                                IntPtr.Zero, 0, out bytesReturned, IntPtr.Zero);
        }

        protected override void Close()
        {
            AdvCanDriver.CloseHandle(handle);
            handle = AdvCanDriver.InvalidHandleValue;
            ChannelStatus = false;
        }

        /// <summary>
        /// Writes all the frames in one call; false when the port is closed or the driver takes
        /// fewer than all of them.
        /// </summary>
        public bool SendMessages(CanmsgT[] messages)
        {
            uint written;
            if (!ChannelStatus ||
                !AdvCanDriver.WriteFile(handle, messages, (uint)messages.Length, out written, IntPtr.Zero) ||
                written != messages.Length)
            {
                return false;
            }

            SentCounter += messages.Length;
            return true;
        }

        /// <summary>
        /// Reads one received frame; false when the port is closed or nothing has arrived.
        /// </summary>
        public bool ReceiveMessage(ref CanObj canObj)
        {
            CanmsgT message;
            uint read;
            if (!ChannelStatus ||
                !AdvCanDriver.ReadFile(handle, out message, 1, out read, IntPtr.Zero) ||
                read != 1)
            {
                return false;
            }

            canObj = message.ToCanObj();
            ReceivedCounter++;
            return true;
        }
    }
}
