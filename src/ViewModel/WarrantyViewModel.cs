/*
 * Holds warranty-related readings as bindable properties that notify the view when they change.
 * Each property pairs a private field with a public name constant, and its setter returns early
 * when the new value equals the stored one, so PropertyChanged is raised only on a real change.
 * Most values are nullable, which lets a view show them as not yet known, while
 * WarrantyTrackerValue and WarrantyVoided are plain value types that start at zero. The class
 * computes nothing itself: other code must assign the properties, and bindings pick up the changes
 * through the MVVM Light base class.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;

namespace BatteryArraySimulator.ViewModel
{
    public class WarrantyViewModel : ViewModelBase
    {
        /// <summary>
        /// These are the names passed to RaisePropertyChanged, and each string must match its
        /// property's name exactly, or bound views will not refresh.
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
        public const String DeliveryYearPropertyName = "DeliveryYear";
        public const String DeliveryMonthPropertyName = "DeliveryMonth";
        public const String DeliveryDayPropertyName = "DeliveryDay";

        /// <summary>
        /// These are the backing fields: the nullable ones start as null and the others start at
        /// zero until a setter runs.
        /// </summary>
        private UInt32 warrantyTrackerValue;
        private ushort? maxCellVoltage;
        private ushort? minCellVoltage;
        private short? maxCellTemp;
        private short? minCellTemp;
        private ushort? maxChargeCurrent;
        private ushort? maxDischargeCurrent;
        private bool? isWarrantyVoided;
        private byte? deliveryYear;
        private byte? deliveryMonth;
        private byte? deliveryDay;
        private int warrantyVoided;

        public UInt32 WarrantyTrackerValue
        {
            get { return warrantyTrackerValue; }
            set
            {
                // Skipping equal values keeps a repeated assignment of the same reading from
                // raising a change notification and refreshing the bindings.
                if (warrantyTrackerValue == value) { return; }
                warrantyTrackerValue = value;
                RaisePropertyChanged(WarrantyTrackerValuePropertyName);
            }
        }

        public ushort? MaxCellVoltage
        {
            get { return maxCellVoltage; }
            set
            {
                // Nullable equality is lifted here: null equals null, and null never equals a
                // number, so going from null to 0 still notifies.
                if (maxCellVoltage == value) { return; }
                maxCellVoltage = value;
                RaisePropertyChanged(MaxCellVoltagePropertyName);
            }
        }

        public ushort? MinCellVoltage
        {
            get { return minCellVoltage; }
            set
            {
                if (minCellVoltage == value) { return; }
                minCellVoltage = value;
                RaisePropertyChanged(MinCellVoltagePropertyName);
            }
        }

        /// <summary>
        /// Temperatures are signed shorts, unlike the unsigned voltage and current fields, so they
        /// can hold negative readings.
        /// </summary>
        public short? MaxCellTemp
        {
            get { return maxCellTemp; }
            set
            {
                if (maxCellTemp == value) { return; }
                maxCellTemp = value;
                RaisePropertyChanged(MaxCellTempPropertyName);
            }
        }

        public short? MinCellTemp
        {
            get { return minCellTemp; }
            set
            {
                if (minCellTemp == value) { return; }
                minCellTemp = value;
                RaisePropertyChanged(MinCellTempPropertyName);
            }
        }

        public ushort? MaxChargeCurrent
        {
            get { return maxChargeCurrent; }
            set
            {
                if (maxChargeCurrent == value) { return; }
                maxChargeCurrent = value;
                RaisePropertyChanged(MaxChargeCurrentPropertyName);
            }
        }

        public ushort? MaxDischargeCurrent
        {
            get { return maxDischargeCurrent; }
            set
            {
                if (maxDischargeCurrent == value) { return; }
                maxDischargeCurrent = value;
                RaisePropertyChanged(MaxDischargeCurrentPropertyName);
            }
        }

        /// <summary>
        /// This has three states, null until set and then true or false, and it is kept apart from
        /// the integer WarrantyVoided below, with each raising its own notification.
        /// </summary>
        public bool? IsWarrantyVoided
        {
            get { return isWarrantyVoided; }
            set
            {
                if (isWarrantyVoided == value) { return; }
                isWarrantyVoided = value;
                RaisePropertyChanged(IsWarrantyVoidedPropertyName);
            }
        }

        /// <summary>
        /// This is a plain int, so it reads 0 before any assignment, and a first assignment of 0 is
        /// skipped without a notification.
        /// </summary>
        public int WarrantyVoided
        {
            get { return warrantyVoided; }
            set
            {
                if (warrantyVoided == value) { return; }
                warrantyVoided = value;
                RaisePropertyChanged(WarrantyVoidedPropertyName);
            }
        }

        /// <summary>
        /// Each delivery date part is a byte, so it holds only 0 to 255; the parts change and
        /// notify independently, and no combined date is checked.
        /// </summary>
        public byte? DeliveryYear
        {
            get { return deliveryYear; }
            set
            {
                if (deliveryYear == value) { return; }
                deliveryYear = value;
                RaisePropertyChanged(DeliveryYearPropertyName);
            }
        }

        public byte? DeliveryMonth
        {
            get { return deliveryMonth; }
            set
            {
                if (deliveryMonth == value) { return; }
                deliveryMonth = value;
                RaisePropertyChanged(DeliveryMonthPropertyName);
            }
        }

        public byte? DeliveryDay
        {
            get { return deliveryDay; }
            set
            {
                if (deliveryDay == value) { return; }
                deliveryDay = value;
                RaisePropertyChanged(DeliveryDayPropertyName);
            }
        }
    }
}
