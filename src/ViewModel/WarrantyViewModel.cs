using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// Holds the warranty limits shown to the user and raises a change notification only when a
    /// value really changes.
    /// </summary>
    public class WarrantyViewModel : ViewModelBase
    {
        /// <summary>
        /// These names must match the property names exactly, or bindings listening for the change
        /// will not refresh.
        /// </summary>
        public const String WarrantyTrackerValuePropertyName = "WarrantyTrackerValue";
        public const String MaxCellVoltagePropertyName = "MaxCellVoltage";
        public const String MinCellVoltagePropertyName = "MinCellVoltage";
        public const String MaxCellTempPropertyName = "MaxCellTemp";
        public const String MinCellTempPropertyName = "MinCellTemp";
        public const String MaxChargeCurrentPropertyName = "MaxChargeCurrent";
        public const String MaxDischargeCurrentPropertyName = "MaxDischargeCurrent";
        public const String IsWarrantyVoidedPropertyName = "IsWarrantyVoided";
        public const String WarrantyVoidedPropertyName = "WarrantyVoided";

        /// <summary>
        /// Unsigned, so the tracker value can never be negative.
        /// </summary>
        private UInt32 warrantyTrackerValue;
        private double maxCellVoltage;
        private double minCellVoltage;
        private double maxCellTemp;
        private double minCellTemp;
        private double maxChargeCurrent;
        private double maxDischargeCurrent;
        private Boolean isWarrantyVoided;
        private int warrantyVoid;

        public UInt32 WarrantyTrackerValue
        {
            get { return warrantyTrackerValue; }
            set
            {
                if (warrantyTrackerValue == value) { return; }
                warrantyTrackerValue = value;
                RaisePropertyChanged(WarrantyTrackerValuePropertyName);
            }
        }

        public double MaxCellVoltage
        {
            get { return maxCellVoltage; }
            set
            {
                // Changes smaller than 0.00001 are ignored, so setting 3.650001 over 3.65 raises
                // no notification and keeps the old value.
                if (Math.Abs(maxCellVoltage - value) < 1e-05) { return; }
                maxCellVoltage = value;
                RaisePropertyChanged(MaxCellVoltagePropertyName);
            }
        }

        public double MinCellVoltage
        {
            get { return minCellVoltage; }
            set
            {
                if (Math.Abs(minCellVoltage - value) < 1e-05) { return; }
                minCellVoltage = value;
                RaisePropertyChanged(MinCellVoltagePropertyName);
            }
        }

        public double MaxCellTemp
        {
            get { return maxCellTemp; }
            set
            {
                if (Math.Abs(maxCellTemp - value) < 1e-05) { return; }
                maxCellTemp = value;
                RaisePropertyChanged(MaxCellTempPropertyName);
            }
        }

        public double MinCellTemp
        {
            get { return minCellTemp; }
            set
            {
                if (Math.Abs(minCellTemp - value) < 1e-05) { return; }
                minCellTemp = value;
                RaisePropertyChanged(MinCellTempPropertyName);
            }
        }

        public double MaxChargeCurrent
        {
            get { return maxChargeCurrent; }
            set
            {
                if (Math.Abs(maxChargeCurrent - value) < 1e-05) { return; }
                maxChargeCurrent = value;
                RaisePropertyChanged(MaxChargeCurrentPropertyName);
            }
        }

        public double MaxDischargeCurrent
        {
            get { return maxDischargeCurrent; }
            set
            {
                if (Math.Abs(maxDischargeCurrent - value) < 1e-05) { return; }
                maxDischargeCurrent = value;
                RaisePropertyChanged(MaxDischargeCurrentPropertyName);
            }
        }

        public Boolean IsWarrantyVoided
        {
            get { return isWarrantyVoided; }
            set
            {
                // Exact comparison is fine here because a Boolean has only two values.
                if (isWarrantyVoided == value) { return; }
                isWarrantyVoided = value;
                RaisePropertyChanged(IsWarrantyVoidedPropertyName);
            }
        }

        /// <summary>
        /// WarrantyVoided is an int and separate from the IsWarrantyVoided flag; setting one never
        /// updates the other.
        /// </summary>
        public int WarrantyVoided
        {
            get { return warrantyVoid; }
            set
            {
                // Equal values return early, so repeated writes of the same count raise no
                // notification.
                if (warrantyVoid == value) { return; }
                warrantyVoid = value;
                RaisePropertyChanged(WarrantyVoidedPropertyName);
            }
        }
    }
}
