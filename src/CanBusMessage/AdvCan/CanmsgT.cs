using System.Runtime.InteropServices;

namespace CanBusMessage.AdvCan
{
    /// <summary>
    /// One CAN frame as the AdvCAN card's driver reads and writes it (its canmsg_t: 22 bytes,
    /// packed, no time stamp).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CanmsgT
    {
        public const int FlagRemote = 0x01;
        public const int FlagExtended = 0x04;

        public int Flags;
        public int Cob;
        public uint ID;
        public short DataLen;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Data;

        /// <summary>
        /// The same frame in the form that the message interpreter reads.
        /// </summary>
        public CanObj ToCanObj()
        {
            return new CanObj
            {
                ID = ID,
                RemoteFlag = (byte)((Flags & FlagRemote) != 0 ? 1 : 0),
                ExternFlag = (byte)((Flags & FlagExtended) != 0 ? 1 : 0),
                DataLen = (byte)DataLen,
                Data = Data
            };
        }
    }
}
