using GalaSoft.MvvmLight;

namespace ViewModel
{
    /// <summary>
    /// One segment (a value range) of a pack's history, with the count the pack reported for it.
    /// </summary>
    public class HistorySegmentViewModel : ViewModelBase
    {
        /// <summary>
        /// The range as Configuration\HistorySegments names it.
        /// </summary>
        public string Segment { get; set; }

        public const string CountPropertyName = "Count";
        private uint count;

        /// <summary>
        /// How often the pack has been in this segment.
        /// </summary>
        public uint Count
        {
            get { return count; }
            set
            {
                if (count == value) { return; }
                count = value;
                RaisePropertyChanged(CountPropertyName);
            }
        }
    }
}
