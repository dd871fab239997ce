/*
 * Design-time IDataService: GetData passes a fixed DataItem title to the callback synchronously,
 * with a null error.
 */
using System;

using BatteryArraySimulator.Model;

namespace BatteryArraySimulator.Design
{
    public class DesignDataService : IDataService
    {
        public void GetData(Action<DataItem, Exception> callback)
        {
            // Use this to create design time data

            var item = new DataItem("Welcome to MVVM Light [design]");
            callback(item, null);
        }
    }
}
