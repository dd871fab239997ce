/*
 * Runtime IDataService: GetData synchronously hands a fixed DataItem title to the callback and
 * never reports an error.
 */
using System;

namespace BatteryArraySimulator.Model
{
    public class DataService : IDataService
    {
        public void GetData(Action<DataItem, Exception> callback)
        {
            var item = new DataItem("Welcome to MVVM Light");

            // null means no error here
            callback(item, null);
        }
    }
}
