/*
 * Supplies design-time battery cell data: GetBatteryCellList builds twelve BatteryCellViewModel
 * entries numbered 0 to 11 and hands them to the callback synchronously with a null error.
 */
using System;
using System.Collections.ObjectModel;


using BatteryArraySimulator.Interface;
using BatteryArraySimulator.Model;
using ViewModel;

namespace BatteryArraySimulator.Design
{
    class DesignBatteryPackDataService : IBatteryPackDataService
    {
        public void GetBatteryCellList(Action<ObservableCollection<BatteryCellViewModel>, Exception> callback)
        {
            var itemList = new ObservableCollection<BatteryCellViewModel>();

            for (int i = 0; i < 12; ++i)
            {
                BatteryCellViewModel batteryCell = new BatteryCellViewModel();

                batteryCell.CellNumber = i;
                // True here, where BatteryPackDataService sets false, so the design-time cells
                // differ from the runtime ones only in this flag.
                batteryCell.ResistorStatus = true;

                itemList.Add(batteryCell);
            }
          
            callback(itemList, null);   
        }
    }
}
