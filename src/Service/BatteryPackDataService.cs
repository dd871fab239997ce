/*
 * Runtime battery cell source: GetBatteryCellList builds twelve cells numbered 0 to 11 with
 * ResistorStatus false and passes them to the callback synchronously with a null error.
 */
using System;
using System.Collections.ObjectModel;


using BatteryArraySimulator.Interface;
using BatteryArraySimulator.Model;
using ViewModel;

namespace BatteryArraySimulator.Service
{
    class BatteryPackDataService : IBatteryPackDataService
    {
        public void GetBatteryCellList(Action<ObservableCollection<BatteryCellViewModel>, Exception> callback)
        {

            var itemList = new ObservableCollection<BatteryCellViewModel>();

            // The cell count and numbering match DesignBatteryPackDataService; only ResistorStatus
            // differs.
            for (int i = 0; i < 12; ++i )
            {
                BatteryCellViewModel batteryCell = new BatteryCellViewModel();

                batteryCell.CellNumber = i;
                batteryCell.ResistorStatus = false;

                itemList.Add(batteryCell);
            }

            callback(itemList, null);   
        }
    }
}
