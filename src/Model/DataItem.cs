/*
 * Holds a title string that outside code can read but not change; the constructor is the only
 * caller of the private setter.
 */
namespace BatteryArraySimulator.Model
{
    /// <summary>
    /// Model data item.
    /// </summary>
    public class DataItem
    {
        private string _title;

        public DataItem(string title)
        {
            Title = title;
        }

        public string Title
        {
            get { return _title; }
            private set { _title = value; }
        }
    }
}
