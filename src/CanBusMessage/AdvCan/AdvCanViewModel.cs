/*
 * Holds the two ports of an AdvCAN card as channel view models named can1 and can2, created once
 * and never replaced.
 */
using GalaSoft.MvvmLight;

namespace CanBusMessage.AdvCan
{
    /// <summary>
    /// The AdvCAN card with its two ports.
    /// </summary>
    public class AdvCanViewModel : ViewModelBase
    {
        public AdvCanViewModel()
        {
            Channel1 = new AdvCanChannelViewModel("can1");
            Channel2 = new AdvCanChannelViewModel("can2");
        }

        public AdvCanChannelViewModel Channel1 { get; private set; }

        public AdvCanChannelViewModel Channel2 { get; private set; }
    }
}
