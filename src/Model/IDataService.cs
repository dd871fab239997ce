/*
 * Declares a data fetch whose result, a DataItem or an Exception, arrives through a callback.
 */
using System;
using GalaSoft.MvvmLight;

namespace BatteryArraySimulator.Model
{
    public interface IDataService
    {
        void GetData(Action<DataItem, Exception> callback);
    }
}
