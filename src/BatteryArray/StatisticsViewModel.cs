/*
 * Holds one set of high, low and average readings, used by both strings and packs through their
 * QueriedStatistics property. Voltages are unsigned 16-bit and temperatures signed, so only
 * temperatures can go below zero. Every value is nullable and starts null until set, and each
 * setter raises PropertyChanged only when the value changes.
 */
using GalaSoft.MvvmLight;

namespace ViewModel
{
    /// <summary>
    /// The high, low and average voltage and temperature that a string or a pack reports.
    /// </summary>
    public class StatisticsViewModel : ViewModelBase
    {
        public const string HighVoltagePropertyName = "HighVoltage";
        private ushort? highVoltage;

        /// <summary>
        /// In mV, as are the other voltages.
        /// </summary>
        public ushort? HighVoltage
        {
            // Unsigned 16-bit, so the largest voltage it can hold is 65535 mV; for example 3650
            // means 3.65 V.
            get { return highVoltage; }
            set
            {
                if (highVoltage == value) { return; }
                highVoltage = value;
                RaisePropertyChanged(HighVoltagePropertyName);
            }
        }

        public const string LowVoltagePropertyName = "LowVoltage";
        private ushort? lowVoltage;

        public ushort? LowVoltage
        {
            get { return lowVoltage; }
            set
            {
                if (lowVoltage == value) { return; }
                lowVoltage = value;
                RaisePropertyChanged(LowVoltagePropertyName);
            }
        }

        public const string AverageVoltagePropertyName = "AverageVoltage";
        private ushort? averageVoltage;

        public ushort? AverageVoltage
        {
            get { return averageVoltage; }
            set
            {
                if (averageVoltage == value) { return; }
                averageVoltage = value;
                RaisePropertyChanged(AverageVoltagePropertyName);
            }
        }

        public const string HighTemperaturePropertyName = "HighTemperature";
        private short? highTemperature;

        /// <summary>
        /// In 0.1 degC, as are the other temperatures.
        /// </summary>
        public short? HighTemperature
        {
            // Signed so that readings below zero fit: -55 means -5.5 degC and 250 means 25.0 degC.
            get { return highTemperature; }
            set
            {
                if (highTemperature == value) { return; }
                highTemperature = value;
                RaisePropertyChanged(HighTemperaturePropertyName);
            }
        }

        public const string LowTemperaturePropertyName = "LowTemperature";
        private short? lowTemperature;

        public short? LowTemperature
        {
            get { return lowTemperature; }
            set
            {
                if (lowTemperature == value) { return; }
                lowTemperature = value;
                RaisePropertyChanged(LowTemperaturePropertyName);
            }
        }

        public const string AverageTemperaturePropertyName = "AverageTemperature";
        /// <summary>
        /// Nothing here checks that the average lies between low and high; each value is stored as
        /// given.
        /// </summary>
        private short? averageTemperature;

        public short? AverageTemperature
        {
            get { return averageTemperature; }
            set
            {
                if (averageTemperature == value) { return; }
                averageTemperature = value;
                RaisePropertyChanged(AverageTemperaturePropertyName);
            }
        }
    }
}
