using System;
using System.Runtime.InteropServices;

namespace CanBusMessage.AdvCan
{
    /// <summary>
    /// The AdvCAN card's ports are devices, \\.\can1 and \\.\can2, read and written as files, a
    /// frame at a time (the counts of ReadFile and WriteFile are frames, not bytes), and
    /// configured and started through DeviceIoControl.
    /// </summary>
    internal static class AdvCanDriver
    {
        public const uint GenericRead = 0x80000000;
        public const uint GenericWrite = 0x40000000;
        public const uint OpenExisting = 3;
        public static readonly IntPtr InvalidHandleValue = new IntPtr(-1);

        /// <summary>
        /// Control code of the commands: Cmd is CommandStop or CommandStart.
        /// </summary>
        public const uint IoctlCommand = 0x222540;

        /// <summary>
        /// Control code of the configuration: Target is ConfigBitRate (Val1 in kbit/s) or
        /// ConfigTimeouts (Val1 the write timeout, Val2 the read timeout, in ms).
        /// </summary>
        public const uint IoctlConfig = 0x222544;

        public const int CommandStart = 1;
        public const int CommandStop = 2;
        public const int ConfigBitRate = 3;
        public const int ConfigTimeouts = 13;

        /// <summary>
        /// The parameter block of both control codes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CommandParameters
        {
            public int Cmd;
            public int Target;
            public uint Val1;
            public uint Val2;
            public int Error;
            public int Retval;
        }

        [DllImport("kernel32.dll", EntryPoint = "CreateFileW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes,
                                               uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool DeviceIoControl(IntPtr device, uint ioControlCode, ref CommandParameters inBuffer,
                                                  uint inBufferSize, IntPtr outBuffer, uint outBufferSize,
                                                  out uint bytesReturned, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool WriteFile(IntPtr file, [In] CanmsgT[] buffer, uint numberOfFramesToWrite,
                                            out uint numberOfFramesWritten, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool ReadFile(IntPtr file, out CanmsgT buffer, uint numberOfFramesToRead,
                                           out uint numberOfFramesRead, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr handle);
    }
}
