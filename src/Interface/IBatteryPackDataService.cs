using System;
using System.Collections.ObjectModel;

using GalaSoft.MvvmLight;
using ViewModel;

namespace BatteryArraySimulator.Interface
{
    /// <summary>
    /// IBatteryPackDataService calling function is defined here.
    /// This file defines which function BatteryPackDataService has to implement.
    /// </summary>
    public interface IBatteryPackDataService
    {
        /// <summary>
        /// The result arrives through the callback, which gets either the cell list or the
        /// exception that stopped loading it.
        /// </summary>
        void GetBatteryCellList(Action<ObservableCollection<BatteryCellViewModel>, Exception> callback);
    }
}
