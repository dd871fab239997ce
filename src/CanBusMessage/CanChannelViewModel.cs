using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace CanBusMessage
{
    /// <summary>
    /// What the USBCAN channels and the AdvCAN ports share: their state, their counters, the
    /// frames waiting to be sent and the command that opens and closes them.
    /// </summary>
    public abstract class CanChannelViewModel<TFrame> : ViewModelBase
    {
        public const string ReceivedCounterPropertyName = "ReceivedCounter";
        public const string SentCounterPropertyName = "SentCounter";
        public const string ChannelStatusPropertyName = "ChannelStatus";

        private int receivedCounter;
        private int sentCounter;
        private bool channelStatus;
        private RelayCommand openCloseCommand;

        protected CanChannelViewModel()
        {
            SendMessageList = new List<TFrame>();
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
        /// True while the channel is open.
        /// </summary>
        public bool ChannelStatus
        {
            get { return channelStatus; }
            protected set
            {
                if (channelStatus == value) { return; }
                channelStatus = value;
                RaisePropertyChanged(ChannelStatusPropertyName);
            }
        }

        public List<TFrame> SendMessageList { get; private set; }

        /// <summary>
        /// Opens a closed channel and closes an open one.
        /// </summary>
        public RelayCommand OpenCloseCommand
        {
            get
            {
                return openCloseCommand
                    ?? (openCloseCommand = new RelayCommand(() =>
                    {
                        if (ChannelStatus)
                        {
                            Close();
                        }
                        else
                        {
                            Open();
                        }
                    }));
            }
        }

        /// <summary>
        /// Opens the channel and sets ChannelStatus when it succeeds.
        /// </summary>
        protected abstract void Open();

        protected abstract void Close();
    }
}
