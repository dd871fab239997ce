using System.Runtime.InteropServices;

namespace CanBusMessage
{
    /// <summary>
    /// One CAN frame as ControlCAN.dll passes it (its VCI_CAN_OBJ layout).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CanObj
    {
        public uint ID;
        public uint TimeStamp;
        public byte TimeFlag;
        public byte SendType;
        public byte RemoteFlag;
        public byte ExternFlag;
        public byte DataLen;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Data;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Reserved;
    }
}
