/*
 * Declares the calls into ControlCAN.dll that UsbCanViewModel and UsbCanChannelViewModel make. One
 * device open is shared by both channels. Each channel is configured with InitConfig, then
 * started, and reset when it closes. Frames pass through Transmit and Receive one at a time.
 */
using System.Runtime.InteropServices;

namespace CanBusMessage
{
    /// <summary>
    /// The calls of the USBCAN adapter's library, ControlCAN.dll. Each returns 1 on success.
    /// </summary>
    internal static class ControlCan
    {
        /// <summary>
        /// Device type of the two-channel USBCAN adapter.
        /// </summary>
        public const uint DeviceType = 4;
        /// <summary>
        /// Every call addresses this index, so only one adapter is driven.
        /// </summary>
        public const uint DeviceIndex = 0;

        /// <summary>
        /// The fields keep the library's order, since the struct is passed by reference to
        /// VCI_InitCAN.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct InitConfig
        {
            public uint AccCode;
            public uint AccMask;
            public uint Reserved;
            public byte Filter;
            /// <summary>
            /// Filled from the channel's timing table; for example, index 7 (500kbps) gives 0x00
            /// and 0x1c.
            /// </summary>
            public byte Timing0;
            public byte Timing1;
            public byte Mode;
        }

        [DllImport("ControlCAN.dll")]
        public static extern uint VCI_OpenDevice(uint deviceType, uint deviceIndex, uint reserved);

        [DllImport("ControlCAN.dll")]
        public static extern uint VCI_CloseDevice(uint deviceType, uint deviceIndex);

        /// <summary>
        /// Must succeed before VCI_StartCAN; if either fails, the channel releases the device
        /// again.
        /// </summary>
        [DllImport("ControlCAN.dll")]
        public static extern uint VCI_InitCAN(uint deviceType, uint deviceIndex, uint canIndex, ref InitConfig initConfig);

        [DllImport("ControlCAN.dll")]
        public static extern uint VCI_StartCAN(uint deviceType, uint deviceIndex, uint canIndex);

        [DllImport("ControlCAN.dll")]
        public static extern uint VCI_ResetCAN(uint deviceType, uint deviceIndex, uint canIndex);

        /// <summary>
        /// The length counts frames; the callers pass 1 with a single CanObj.
        /// </summary>
        [DllImport("ControlCAN.dll")]
        public static extern uint VCI_Transmit(uint deviceType, uint deviceIndex, uint canIndex, ref CanObj send, uint length);

        /// <summary>
        /// Returns the number of frames read, at most length.
        /// </summary>
        [DllImport("ControlCAN.dll")]
        public static extern uint VCI_Receive(uint deviceType, uint deviceIndex, uint canIndex, ref CanObj receive, uint length, int waitTime);
    }
}
