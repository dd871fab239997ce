using System;
using System.Runtime.InteropServices;

namespace CanBusMessage.AdvCan
{
    /// <summary>
    /// One port of the AdvCAN card, opened through its driver as \\.\can1 or \\.\can2.
    /// </summary>
    public class AdvCanChannelViewModel : CanChannelViewModel<CanmsgT>
    {
        private static readonly uint frameSize = (uint)Marshal.SizeOf(typeof(CanmsgT));

        private readonly string portName;
        private IntPtr handle = AdvCanDriver.InvalidHandleValue;

        public AdvCanChannelViewModel(string portName)
        {
            this.portName = portName;
        }

        protected override void Open()
        {
            handle = AdvCanDriver.CreateFile(@"\\.\" + portName, AdvCanDriver.GenericRead | AdvCanDriver.GenericWrite, 0,
                                             IntPtr.Zero, AdvCanDriver.OpenExisting, 0, IntPtr.Zero);
            ChannelStatus = handle != AdvCanDriver.InvalidHandleValue;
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
                !AdvCanDriver.WriteFile(handle, messages, (uint)messages.Length * frameSize, out written, IntPtr.Zero) ||
                written != messages.Length * frameSize)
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
                !AdvCanDriver.ReadFile(handle, out message, frameSize, out read, IntPtr.Zero) ||
                read != frameSize)
            {
                return false;
            }

            canObj = message.ToCanObj();
            ReceivedCounter++;
            return true;
        }
    }
}
