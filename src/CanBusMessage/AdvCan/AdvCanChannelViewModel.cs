using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace CanBusMessage.AdvCan
{
    /// <summary>
    /// One port of the AdvCAN card, opened through its driver as \\.\can1 or \\.\can2.
    /// </summary>
    public class AdvCanChannelViewModel : ViewModelBase
    {
        public const string ReceivedCounterPropertyName = "ReceivedCounter";
        public const string SentCounterPropertyName = "SentCounter";
        public const string ChannelStatusPropertyName = "ChannelStatus";

        private static readonly uint frameSize = (uint)Marshal.SizeOf(typeof(CanmsgT));

        private readonly string portName;
        private IntPtr handle = AdvCanDriver.InvalidHandleValue;
        private int receivedCounter;
        private int sentCounter;
        private bool channelStatus;
        private RelayCommand openCloseCommand;

        public AdvCanChannelViewModel(string portName)
        {
            this.portName = portName;
            SendMessageList = new List<CanmsgT>();
        }

        public int ReceivedCounter
        {
            get { return receivedCounter; }
            set
            {
                if (receivedCounter == value) { return; }
                receivedCounter = value;
                RaisePropertyChanged(ReceivedCounterPropertyName);
            }
        }

        public int SentCounter
        {
            get { return sentCounter; }
            set
            {
                if (sentCounter == value) { return; }
                sentCounter = value;
                RaisePropertyChanged(SentCounterPropertyName);
            }
        }

        /// <summary>
        /// True while the port is open.
        /// </summary>
        public bool ChannelStatus
        {
            get { return channelStatus; }
            private set
            {
                if (channelStatus == value) { return; }
                channelStatus = value;
                RaisePropertyChanged(ChannelStatusPropertyName);
            }
        }

        public List<CanmsgT> SendMessageList { get; private set; }

        /// <summary>
        /// Opens a closed port and closes an open one.
        /// </summary>
        public RelayCommand OpenCloseCommand
        {
            get
            {
                return openCloseCommand
                    ?? (openCloseCommand = new RelayCommand(ExecuteOpenCloseCommand));
            }
        }

        private void ExecuteOpenCloseCommand()
        {
            if (ChannelStatus)
            {
                AdvCanDriver.CloseHandle(handle);
                handle = AdvCanDriver.InvalidHandleValue;
                ChannelStatus = false;
                return;
            }

            handle = AdvCanDriver.CreateFile(@"\\.\" + portName, AdvCanDriver.GenericRead | AdvCanDriver.GenericWrite, 0,
                                             IntPtr.Zero, AdvCanDriver.OpenExisting, 0, IntPtr.Zero);
            ChannelStatus = handle != AdvCanDriver.InvalidHandleValue;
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
