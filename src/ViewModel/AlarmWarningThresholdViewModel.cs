using System;
using GalaSoft.MvvmLight;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// Alarm and warning thresholds, each as an enter/exit pair; the gap between the two values
    /// gives hysteresis, so a reading near one threshold does not flip the state back and forth.
    /// </summary>
    public class AlarmWarningThresholdViewModel : ViewModelBase
    {

        /// <summary>
        /// The <see cref="CellOverVoltAlarmEnter" /> property's name.
        /// </summary>
        public const string CellOverVoltAlarmEnterPropertyName = "CellOverVoltAlarmEnter";

        private double cellOverVoltAlarmEnter = 3.65;

        /// <summary>
        /// Sets and gets the CellOverVoltAlarmEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellOverVoltAlarmEnter
        {
            get
            {
                return cellOverVoltAlarmEnter;
            }

            set
            {
                // Double setters treat a change smaller than 1e-05 as no change and raise no
                // notification, so a set of 3.650001 over 3.65 is ignored.
                if (Math.Abs(cellOverVoltAlarmEnter - value) < 1e-05)
                {
                    return;
                }

                cellOverVoltAlarmEnter = value;
                RaisePropertyChanged(CellOverVoltAlarmEnterPropertyName);
            }
        }


        /// <summary>
        /// The <see cref="CellOverVoltAlarmExit" /> property's name.
        /// </summary>
        public const string CellOverVoltAlarmExitPropertyName = "CellOverVoltAlarmExit";

        /// <summary>
        /// With enter 3.65 V and exit 3.6 V, a cell that went over 3.65 stays in alarm until it
        /// falls back below 3.6.
        /// </summary>
        private double cellOverVoltAlarmExit = 3.6;

        /// <summary>
        /// Sets and gets the CellOverVoltAlarmExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellOverVoltAlarmExit
        {
            get
            {
                return cellOverVoltAlarmExit;
            }

            set
            {
                if (Math.Abs(cellOverVoltAlarmExit - value) < 1e-05)
                {
                    return;
                }

                cellOverVoltAlarmExit = value;
                RaisePropertyChanged(CellOverVoltAlarmExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellUnderVoltAlarmEnter" /> property's name.
        /// </summary>
        public const string CellUnderVoltAlarmEnterPropertyName = "CellUnderVoltAlarmEnter";

        /// <summary>
        /// For the under-voltage pair the exit value is above the enter value: alarm at 2.4 V,
        /// clear at 2.5 V.
        /// </summary>
        private double cellUnderVoltAlarmEnter = 2.4;

        /// <summary>
        /// Sets and gets the CellUnderVoltAlarmEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellUnderVoltAlarmEnter
        {
            get
            {
                return cellUnderVoltAlarmEnter;
            }

            set
            {
                if (Math.Abs(cellUnderVoltAlarmEnter - value) < 1e-05)
                {
                    return;
                }

                cellUnderVoltAlarmEnter = value;
                RaisePropertyChanged(CellUnderVoltAlarmEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellUnderVoltAlarmExit" /> property's name.
        /// </summary>
        public const string CellUnderVoltAlarmExitPropertyName = "CellUnderVoltAlarmExit";

        private double cellUnderVoltAlarmExit = 2.5;

        /// <summary>
        /// Sets and gets the CellUnderVoltAlarmExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellUnderVoltAlarmExit
        {
            get
            {
                return cellUnderVoltAlarmExit;
            }

            set
            {
                if (Math.Abs(cellUnderVoltAlarmExit - value) < 1e-05)
                {
                    return;
                }

                cellUnderVoltAlarmExit = value;
                RaisePropertyChanged(CellUnderVoltAlarmExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellOverTempAlarmEnter" /> property's name.
        /// </summary>
        public const string CellOverTempAlarmEnterPropertyName = "CellOverTempAlarmEnter";

        private double cellOverTempAlarmEnter = 65;

        /// <summary>
        /// Sets and gets the CellOverTempAlarmEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellOverTempAlarmEnter
        {
            get
            {
                return cellOverTempAlarmEnter;
            }

            set
            {
                if (Math.Abs(cellOverTempAlarmEnter - value) < 1e-05)
                {
                    return;
                }

                cellOverTempAlarmEnter = value;
                RaisePropertyChanged(CellOverTempAlarmEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellOverTempAlarmExit" /> property's name.
        /// </summary>
        public const string CellOverTempAlarmExitPropertyName = "CellOverTempAlarmExit";

        /// <summary>
        /// Over-temperature alarm starts at 65 and clears at 55, a band of 10.
        /// </summary>
        private double cellOverTempAlarmExit = 55;

        /// <summary>
        /// Sets and gets the CellOverTempAlarmExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellOverTempAlarmExit
        {
            get
            {
                return cellOverTempAlarmExit;
            }

            set
            {
                if (Math.Abs(cellOverTempAlarmExit - value) < 1e-05)
                {
                    return;
                }

                cellOverTempAlarmExit = value;
                RaisePropertyChanged(CellOverTempAlarmExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellUnderTempAlarmEnter" /> property's name.
        /// </summary>
        public const string CellUnderTempAlarmEnterPropertyName = "CellUnderTempAlarmEnter";

        /// <summary>
        /// Under-temperature alarm starts at -15 and clears at -5, which is warmer than the start
        /// value.
        /// </summary>
        private double cellUnderTempAlarmEnter = -15;

        /// <summary>
        /// Sets and gets the CellUnderTempAlarmEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellUnderTempAlarmEnter
        {
            get
            {
                return cellUnderTempAlarmEnter;
            }

            set
            {
                if (Math.Abs(cellUnderTempAlarmEnter - value) < 1e-05)
                {
                    return;
                }

                cellUnderTempAlarmEnter = value;
                RaisePropertyChanged(CellUnderTempAlarmEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellUnderTempAlarmExit" /> property's name.
        /// </summary>
        public const string CellUnderTempAlarmExitPropertyName = "CellUnderTempAlarmExit";

        private double cellUnderTempAlarmExit = -5;

        /// <summary>
        /// Sets and gets the CellUnderTempAlarmExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellUnderTempAlarmExit
        {
            get
            {
                return cellUnderTempAlarmExit;
            }

            set
            {
                if (Math.Abs(cellUnderTempAlarmExit - value) < 1e-05)
                {
                    return;
                }

                cellUnderTempAlarmExit = value;
                RaisePropertyChanged(CellUnderTempAlarmExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighCellTempDeltaAlarmEnter" /> property's name.
        /// </summary>
        public const string HighCellTempDeltaAlarmEnterPropertyName = "HighCellTempDeltaAlarmEnter";

        /// <summary>
        /// Delta and rise alarms both start at 8 and clear at 5.
        /// </summary>
        private double highCellTempDeltaAlarmEnter = 8;

        /// <summary>
        /// Sets and gets the HighCellTempDeltaAlarmEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double HighCellTempDeltaAlarmEnter
        {
            get
            {
                return highCellTempDeltaAlarmEnter;
            }

            set
            {
                if (Math.Abs(highCellTempDeltaAlarmEnter - value) < 1e-05)
                {
                    return;
                }

                highCellTempDeltaAlarmEnter = value;
                RaisePropertyChanged(HighCellTempDeltaAlarmEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighCellTempDeltaAlarmExit" /> property's name.
        /// </summary>
        public const string HighCellTempDeltaAlarmExitPropertyName = "HighCellTempDeltaAlarmExit";

        private double highCellTempDeltaAlarmExit = 5;

        /// <summary>
        /// Sets and gets the HighCellTempDeltaAlarmExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double HighCellTempDeltaAlarmExit
        {
            get
            {
                return highCellTempDeltaAlarmExit;
            }

            set
            {
                if (Math.Abs(highCellTempDeltaAlarmExit - value) < 1e-05)
                {
                    return;
                }

                highCellTempDeltaAlarmExit = value;
                RaisePropertyChanged(HighCellTempDeltaAlarmExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighCellTempRiseAlarmEnter" /> property's name.
        /// </summary>
        public const string HighCellTempRiseAlarmEnterPropertyName = "HighCellTempRiseAlarmEnter";

        private double highCellTempRiseAlarmEnter = 8;

        /// <summary>
        /// Sets and gets the HighCellTempRiseAlarmEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double HighCellTempRiseAlarmEnter
        {
            get
            {
                return highCellTempRiseAlarmEnter;
            }

            set
            {
                if (Math.Abs(highCellTempRiseAlarmEnter - value) < 1e-05)
                {
                    return;
                }

                highCellTempRiseAlarmEnter = value;
                RaisePropertyChanged(HighCellTempRiseAlarmEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighCellTempRiseAlarmExit" /> property's name.
        /// </summary>
        public const string HighCellTempRiseAlarmExitPropertyName = "HighCellTempRiseAlarmExit";

        private double highCellTempRiseAlarmExit = 5;

        /// <summary>
        /// Sets and gets the HighCellTempRiseAlarmExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double HighCellTempRiseAlarmExit
        {
            get
            {
                return highCellTempRiseAlarmExit;
            }

            set
            {
                if (Math.Abs(highCellTempRiseAlarmExit - value) < 1e-05)
                {
                    return;
                }

                highCellTempRiseAlarmExit = value;
                RaisePropertyChanged(HighCellTempRiseAlarmExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighChargeRateAlarmEnter" /> property's name.
        /// </summary>
        public const string HighChargeRateAlarmEnterPropertyName = "HighChargeRateAlarmEnter";

        /// <summary>
        /// Charge rates are unsigned 16-bit values (0 to 65535), so a negative charge threshold
        /// cannot be held; discharge rates below use signed shorts instead.
        /// </summary>
        private ushort highChargeRateAlarmEnter = 32000;

        /// <summary>
        /// Sets and gets the HighChargeRateAlarmEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ushort HighChargeRateAlarmEnter
        {
            get
            {
                return highChargeRateAlarmEnter;
            }

            set
            {
                // Integer thresholds compare exactly, unlike the tolerance used for the double
                // values.
                if (highChargeRateAlarmEnter == value)
                {
                    return;
                }

                highChargeRateAlarmEnter = value;
                RaisePropertyChanged(HighChargeRateAlarmEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighChargeRateAlarmExit" /> property's name.
        /// </summary>
        public const string HighChargeRateAlarmExitPropertyName = "HighChargeRateAlarmExit";

        private ushort highChargeRateAlarmExit = 30000;

        /// <summary>
        /// Sets and gets the HighChargeRateAlarmExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ushort HighChargeRateAlarmExit
        {
            get
            {
                return highChargeRateAlarmExit;
            }

            set
            {
                if (highChargeRateAlarmExit == value)
                {
                    return;
                }

                highChargeRateAlarmExit = value;
                RaisePropertyChanged(HighChargeRateAlarmExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighDischargeRateAlarmEnter" /> property's name.
        /// </summary>
        public const string HighDischargeRateAlarmEnterPropertyName = "HighDischargeRateAlarmEnter";

        /// <summary>
        /// The discharge pair is negative: the exit value (-30000) lies nearer zero than the enter
        /// value (-32000), as the charge pair's exit lies below its enter.
        /// </summary>
        private short highDischargeRateAlarmEnter = -32000;

        /// <summary>
        /// Sets and gets the HighDischargeRateAlarmEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public short HighDischargeRateAlarmEnter
        {
            get
            {
                return highDischargeRateAlarmEnter;
            }

            set
            {
                if (highDischargeRateAlarmEnter == value)
                {
                    return;
                }

                highDischargeRateAlarmEnter = value;
                RaisePropertyChanged(HighDischargeRateAlarmEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighDischargeRateAlarmExit" /> property's name.
        /// </summary>
        public const string HighDischargeRateAlarmExitPropertyName = "HighDischargeRateAlarmExit";

        private short highDischargeRateAlarmExit = -30000;

        /// <summary>
        /// Sets and gets the HighDischargeRateAlarmExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public short HighDischargeRateAlarmExit
        {
            get
            {
                return highDischargeRateAlarmExit;
            }

            set
            {
                if (highDischargeRateAlarmExit == value)
                {
                    return;
                }

                highDischargeRateAlarmExit = value;
                RaisePropertyChanged(HighDischargeRateAlarmExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellOverVoltWarningEnter" /> property's name.
        /// </summary>
        public const string CellOverVoltWarningEnterPropertyName = "CellOverVoltWarningEnter";

        /// <summary>
        /// Each warning enter value sits inside the matching alarm value, so a warning starts
        /// first: over-voltage warning at 3.55 V against the 3.6 V alarm.
        /// </summary>
        private double cellOverVoltWarningEnter = 3.55;

        /// <summary>
        /// Sets and gets the CellOverVoltWarningEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellOverVoltWarningEnter
        {
            get
            {
                return cellOverVoltWarningEnter;
            }

            set
            {
                if (Math.Abs(cellOverVoltWarningEnter - value) < 1e-05)
                {
                    return;
                }

                cellOverVoltWarningEnter = value;
                RaisePropertyChanged(CellOverVoltWarningEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellOverVoltWarningExit" /> property's name.
        /// </summary>
        public const string CellOverVoltWarningExitPropertyName = "CellOverVoltWarningExit";

        private double cellOverVoltWarningExit = 3.5;

        /// <summary>
        /// Sets and gets the CellOverVoltWarningExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellOverVoltWarningExit
        {
            get
            {
                return cellOverVoltWarningExit;
            }

            set
            {
                if (Math.Abs(cellOverVoltWarningExit - value) < 1e-05)
                {
                    return;
                }

                cellOverVoltWarningExit = value;
                RaisePropertyChanged(CellOverVoltWarningExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellUnderVoltWarningEnter" /> property's name.
        /// </summary>
        public const string CellUnderVoltWarningEnterPropertyName = "CellUnderVoltWarningEnter";

        /// <summary>
        /// The under-voltage warning enter value, 2.5 V, equals the under-voltage alarm exit value.
        /// </summary>
        private double cellUnderVoltWarningEnter = 2.5;

        /// <summary>
        /// Sets and gets the CellUnderVoltWarningEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellUnderVoltWarningEnter
        {
            get
            {
                return cellUnderVoltWarningEnter;
            }

            set
            {
                if (Math.Abs(cellUnderVoltWarningEnter - value) < 1e-05)
                {
                    return;
                }

                cellUnderVoltWarningEnter = value;
                RaisePropertyChanged(CellUnderVoltWarningEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellUnderVoltWarningExit" /> property's name.
        /// </summary>
        public const string CellUnderVoltWarningExitPropertyName = "CellUnderVoltWarningExit";

        private double cellUnderVoltWarningExit = 2.6;

        /// <summary>
        /// Sets and gets the CellUnderVoltWarningExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellUnderVoltWarningExit
        {
            get
            {
                return cellUnderVoltWarningExit;
            }

            set
            {
                if (Math.Abs(cellUnderVoltWarningExit - value) < 1e-05)
                {
                    return;
                }

                cellUnderVoltWarningExit = value;
                RaisePropertyChanged(CellUnderVoltWarningExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellOverTempWarningEnter" /> property's name.
        /// </summary>
        public const string CellOverTempWarningEnterPropertyName = "CellOverTempWarningEnter";

        private double cellOverTempWarningEnter = 60;

        /// <summary>
        /// Sets and gets the CellOverTempWarningEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellOverTempWarningEnter
        {
            get
            {
                return cellOverTempWarningEnter;
            }

            set
            {
                if (Math.Abs(cellOverTempWarningEnter - value) < 1e-05)
                {
                    return;
                }

                cellOverTempWarningEnter = value;
                RaisePropertyChanged(CellOverTempWarningEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellOverTempWarningExit" /> property's name.
        /// </summary>
        public const string CellOverTempWarningExitPropertyName = "CellOverTempWarningExit";

        private double cellOverTempWarningExit = 55;

        /// <summary>
        /// Sets and gets the CellOverTempWarningExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellOverTempWarningExit
        {
            get
            {
                return cellOverTempWarningExit;
            }

            set
            {
                if (Math.Abs(cellOverTempWarningExit - value) < 1e-05)
                {
                    return;
                }

                cellOverTempWarningExit = value;
                RaisePropertyChanged(CellOverTempWarningExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellUnderTempWarningEnter" /> property's name.
        /// </summary>
        public const string CellUnderTempWarningEnterPropertyName = "CellUnderTempWarningEnter";

        /// <summary>
        /// Under-temperature warning starts at -10 and clears at -5; the clear value is the same as
        /// for the alarm.
        /// </summary>
        private double cellUnderTempWarningEnter = -10;

        /// <summary>
        /// Sets and gets the CellUnderTempWarningEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellUnderTempWarningEnter
        {
            get
            {
                return cellUnderTempWarningEnter;
            }

            set
            {
                if (Math.Abs(cellUnderTempWarningEnter - value) < 1e-05)
                {
                    return;
                }

                cellUnderTempWarningEnter = value;
                RaisePropertyChanged(CellUnderTempWarningEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CellUnderTempWarningExit" /> property's name.
        /// </summary>
        public const string CellUnderTempWarningExitPropertyName = "CellUnderTempWarningExit";

        private double cellUnderTempWarningExit = -5;

        /// <summary>
        /// Sets and gets the CellUnderTempWarningExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double CellUnderTempWarningExit
        {
            get
            {
                return cellUnderTempWarningExit;
            }

            set
            {
                if (Math.Abs(cellUnderTempWarningExit - value) < 1e-05)
                {
                    return;
                }

                cellUnderTempWarningExit = value;
                RaisePropertyChanged(CellUnderTempWarningExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighCellTempDeltaWarningEnter" /> property's name.
        /// </summary>
        public const string HighCellTempDeltaWarningEnterPropertyName = "HighCellTempDeltaWarningEnter";

        /// <summary>
        /// Delta and rise warnings both start at 5 and clear at 4.
        /// </summary>
        private double highCellTempDeltaWarningEnter = 5;

        /// <summary>
        /// Sets and gets the HighCellTempDeltaWarningEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double HighCellTempDeltaWarningEnter
        {
            get
            {
                return highCellTempDeltaWarningEnter;
            }

            set
            {
                if (Math.Abs(highCellTempDeltaWarningEnter - value) < 1e-05)
                {
                    return;
                }

                highCellTempDeltaWarningEnter = value;
                RaisePropertyChanged(HighCellTempDeltaWarningEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighCellTempDeltaWarningExit" /> property's name.
        /// </summary>
        public const string HighCellTempDeltaWarningExitPropertyName = "HighCellTempDeltaWarningExit";

        private double highCellTempDeltaWarningExit = 4;

        /// <summary>
        /// Sets and gets the HighCellTempDeltaWarningExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double HighCellTempDeltaWarningExit
        {
            get
            {
                return highCellTempDeltaWarningExit;
            }

            set
            {
                if (Math.Abs(highCellTempDeltaWarningExit - value) < 1e-05)
                {
                    return;
                }

                highCellTempDeltaWarningExit = value;
                RaisePropertyChanged(HighCellTempDeltaWarningExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighCellTempRiseWarningEnter" /> property's name.
        /// </summary>
        public const string HighCellTempRiseWarningEnterPropertyName = "HighCellTempRiseWarningEnter";

        private double highCellTempRiseWarningEnter = 5;

        /// <summary>
        /// Sets and gets the HighCellTempRiseWarningEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double HighCellTempRiseWarningEnter
        {
            get
            {
                return highCellTempRiseWarningEnter;
            }

            set
            {
                if (Math.Abs(highCellTempRiseWarningEnter - value) < 1e-05)
                {
                    return;
                }

                highCellTempRiseWarningEnter = value;
                RaisePropertyChanged(HighCellTempRiseWarningEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighCellTempRiseWarningExit" /> property's name.
        /// </summary>
        public const string HighCellTempRiseWarningExitPropertyName = "HighCellTempRiseWarningExit";

        private double highCellTempRiseWarningExit = 4;

        /// <summary>
        /// Sets and gets the HighCellTempRiseWarningExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double HighCellTempRiseWarningExit
        {
            get
            {
                return highCellTempRiseWarningExit;
            }

            set
            {
                if (Math.Abs(highCellTempRiseWarningExit - value) < 1e-05)
                {
                    return;
                }

                highCellTempRiseWarningExit = value;
                RaisePropertyChanged(HighCellTempRiseWarningExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighChargeRateWarningEnter" /> property's name.
        /// </summary>
        public const string HighChargeRateWarningEnterPropertyName = "HighChargeRateWarningEnter";

        /// <summary>
        /// Charge-rate warning: start at 30000, clear at 28000; the start value equals the alarm's
        /// clear value.
        /// </summary>
        private ushort highChargeRateWarningEnter = 30000;

        /// <summary>
        /// Sets and gets the HighChargeRateWarningEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ushort HighChargeRateWarningEnter
        {
            get
            {
                return highChargeRateWarningEnter;
            }

            set
            {
                if (highChargeRateWarningEnter == value)
                {
                    return;
                }

                highChargeRateWarningEnter = value;
                RaisePropertyChanged(HighChargeRateWarningEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighChargeRateWarningExit" /> property's name.
        /// </summary>
        public const string HighChargeRateWarningExitPropertyName = "HighChargeRateWarningExit";

        private ushort highChargeRateWarningExit = 28000;

        /// <summary>
        /// Sets and gets the HighChargeRateWarningExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ushort HighChargeRateWarningExit
        {
            get
            {
                return highChargeRateWarningExit;
            }

            set
            {
                if (highChargeRateWarningExit == value)
                {
                    return;
                }

                highChargeRateWarningExit = value;
                RaisePropertyChanged(HighChargeRateWarningExitPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighDischargeRateWarningEnter" /> property's name.
        /// </summary>
        public const string HighDischargeRateWarningEnterPropertyName = "HighDischargeRateWarningEnter";

        /// <summary>
        /// Discharge warning enter equals the discharge alarm enter value (-30000).
        /// </summary>
        private short highDischargeRateWarningEnter = -30000;

        /// <summary>
        /// Sets and gets the HighDischargeRateWarningEnter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public short HighDischargeRateWarningEnter
        {
            get
            {
                return highDischargeRateWarningEnter;
            }

            set
            {
                if (highDischargeRateWarningEnter == value)
                {
                    return;
                }

                highDischargeRateWarningEnter = value;
                RaisePropertyChanged(HighDischargeRateWarningEnterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HighDischargeRateWarningExit" /> property's name.
        /// </summary>
        public const string HighDischargeRateWarningExitPropertyName = "HighDischargeRateWarningExit";

        private short highDischargeRateWarningExit = -28000;

        /// <summary>
        /// Sets and gets the HighDischargeRateWarningExit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public short HighDischargeRateWarningExit
        {
            get
            {
                return highDischargeRateWarningExit;
            }

            set
            {
                if (highDischargeRateWarningExit == value)
                {
                    return;
                }

                highDischargeRateWarningExit = value;
                RaisePropertyChanged(HighDischargeRateWarningExitPropertyName);
            }
        }
    }
}
