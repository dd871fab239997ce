using GalaSoft.MvvmLight;

namespace ViewModel
{
    /// <summary>
    /// One of the twelve cells of a battery pack.
    /// </summary>
    public class BatteryCellViewModel : ViewModelBase
    {
        public const string CellNumberPropertyName = "CellNumber";
        private int cellNumber;

        /// <summary>
        /// 0-based position of the cell in its pack.
        /// </summary>
        public int CellNumber
        {
            get { return cellNumber; }
            set
            {
                if (cellNumber == value) { return; }
                cellNumber = value;
                RaisePropertyChanged(CellNumberPropertyName);
            }
        }

        public const string ResistorStatusPropertyName = "ResistorStatus";
        private bool resistorStatus;

        /// <summary>
        /// True while the cell's balancing resistor is on.
        /// </summary>
        public bool ResistorStatus
        {
            get { return resistorStatus; }
            set
            {
                if (resistorStatus == value) { return; }
                resistorStatus = value;
                RaisePropertyChanged(ResistorStatusPropertyName);
            }
        }

        public const string VoltagePropertyName = "Voltage";
        private ushort? voltage;

        /// <summary>
        /// Cell voltage in mV; null until it is received.
        /// </summary>
        public ushort? Voltage
        {
            get { return voltage; }
            set
            {
                if (voltage == value) { return; }
                voltage = value;
                RaisePropertyChanged(VoltagePropertyName);
            }
        }

        public const string TemperaturePropertyName = "Temperature";
        private short? temperature;

        /// <summary>
        /// Cell temperature in 0.1 degC; null until it is received.
        /// </summary>
        public short? Temperature
        {
            get { return temperature; }
            set
            {
                if (temperature == value) { return; }
                temperature = value;
                RaisePropertyChanged(TemperaturePropertyName);
            }
        }
    }
}
