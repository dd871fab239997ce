using GalaSoft.MvvmLight;
using CommonServiceLocator;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// </summary>
    public class GlobalSettingViewModel : ViewModelBase
    {
        #region Constructor
        /// <summary>
        /// Nothing is set here. Every setting starts from its field initializer, so a new instance
        /// begins with listening mode on, cell-value saving on, permitted string 1, and every other
        /// flag off.
        /// </summary>
        public GlobalSettingViewModel()
        {
        }

        #endregion

        #region Public Property

        /// <summary>
        /// RaisePropertyChanged is given this string, not the property itself. The text must match
        /// the property name exactly, or bound views never see the change. Rename both together.
        /// </summary>
        public const string IsAutoSendQueryMessagesPropertyName = "IsAutoSendQueryMessages";
        private bool isAutoSendQueryMessages = false;
        /// <summary>
        /// Sets and gets the IsAutoSendQueryMessages property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsAutoSendQueryMessages
        {
            get
            {
                return isAutoSendQueryMessages;
            }

            set
            {
                // Returning early on an unchanged value keeps PropertyChanged from firing when a
                // two-way binding writes back the same value. Without it, views and handlers would
                // refresh for nothing, and each echo from a binding would raise the event again.
                if (isAutoSendQueryMessages == value)
                {
                    return;
                }

                // The field is written before the event is raised, so a handler reading the
                // property in response already gets the new value.
                isAutoSendQueryMessages = value;

                RaisePropertyChanged(IsAutoSendQueryMessagesPropertyName);
            }
        }

        public const string IsAutoSendTargetValuesPropertyName = "IsAutoSendTargetValues";
        private bool isAutoSendTargetValues = false;
        /// <summary>
        /// Sets and gets the IsAutoSendTargetValues property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsAutoSendTargetValues
        {
            get
            {
                return isAutoSendTargetValues;
            }

            set
            {
                if (isAutoSendTargetValues == value)
                {
                    return;
                }

                isAutoSendTargetValues = value;

                RaisePropertyChanged(IsAutoSendTargetValuesPropertyName);
            }
        }

        public const string IsAutoSendPcsStatusPropertyName = "IsAutoSendPcsStatus";
        private bool isAutoSendPcsStatus = false;
        /// <summary>
        /// Sets and gets the IsAutoSendPcsStatus property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsAutoSendPcsStatus
        {
            get
            {
                return isAutoSendPcsStatus;
            }

            set
            {
                if (isAutoSendPcsStatus == value)
                {
                    return;
                }

                isAutoSendPcsStatus = value;

                RaisePropertyChanged(IsAutoSendPcsStatusPropertyName);
            }
        }

        public const string IsListeningModePropertyName = "IsListeningMode";
        /// <summary>
        /// Listening mode starts on, unlike the sending flags, which start off. A fresh instance
        /// therefore begins by listening and sends nothing on its own until a flag is turned on.
        /// </summary>
        private bool isListeningMode = true;
        /// <summary>
        /// Sets and gets the IsListeningMode property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsListeningMode
        {
            get
            {
                return isListeningMode;
            }

            set
            {
                if (isListeningMode == value)
                {
                    return;
                }

                isListeningMode = value;

                RaisePropertyChanged(IsListeningModePropertyName);
            }
        }

        public const string IsSavingAweMsgsPropertyName = "IsSavingAweMsgs";
        private bool isSavingAweMsgs = false;
        /// <summary>
        /// Sets and gets the IsSavingAweMsgs property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsSavingAweMsgs
        {
            get
            {
                return isSavingAweMsgs;
            }

            set
            {
                if (isSavingAweMsgs == value)
                {
                    return;
                }

                isSavingAweMsgs = value;

                RaisePropertyChanged(IsSavingAweMsgsPropertyName);
            }
        }

        public const string IsSavingDataMsgsPropertyName = "IsSavingDataMsgs";
        private bool isSavingDataMsgs = false;
        /// <summary>
        /// Sets and gets the IsSavingDataMsgs property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsSavingDataMsgs
        {
            get
            {
                return isSavingDataMsgs;
            }

            set
            {
                if (isSavingDataMsgs == value)
                {
                    return;
                }

                isSavingDataMsgs = value;

                RaisePropertyChanged(IsSavingDataMsgsPropertyName);
            }
        }

        public const string IsUsbcanSelectedPropertyName = "IsUsbcanSelected";
        /// <summary>
        /// Both adapter flags start off, so at first neither CAN adapter counts as chosen. This
        /// class ties the two flags together in no way: setting one leaves the other as it was.
        /// </summary>
        private bool isUsbcanSelected = false;
        /// <summary>
        /// Sets and gets the IsUsbcanSelected property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsUsbcanSelected
        {
            get
            {
                return isUsbcanSelected;
            }

            set
            {
                if (isUsbcanSelected == value)
                {
                    return;
                }

                isUsbcanSelected = value;

                RaisePropertyChanged(IsUsbcanSelectedPropertyName);
            }
        }

        public const string IsAdvcanSelectedPropertyName = "IsAdvcanSelected";
        /// <summary>
        /// Setting this flag does not clear IsUsbcanSelected. Any rule that only one adapter may be
        /// chosen has to be kept by whoever sets these flags.
        /// </summary>
        private bool isAdvcanSelected = false;
        /// <summary>
        /// Sets and gets the IsAdvcanSelected property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsAdvcanSelected
        {
            get
            {
                return isAdvcanSelected;
            }

            set
            {
                if (isAdvcanSelected == value)
                {
                    return;
                }

                isAdvcanSelected = value;

                RaisePropertyChanged(IsAdvcanSelectedPropertyName);
            }
        }

        public const string PermittedStringIdPropertyName = "PermittedStringId";
        /// <summary>
        /// The string id starts at 1, not 0. As a byte it can hold any value from 0 to 255, and the
        /// setter accepts all of them without a range check.
        /// </summary>
        private byte permittedStringId = 1;
        /// <summary>
        /// Sets and gets the PermittedStringId property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public byte PermittedStringId
        {
            get
            {
                return permittedStringId;
            }

            set
            {
                if (permittedStringId == value)
                {
                    return;
                }

                // The new id is stored before the event is raised, so handlers that read
                // PermittedStringId during the notification see the new value.
                permittedStringId = value;

                RaisePropertyChanged(PermittedStringIdPropertyName);
            }
        }

        public const string IsSavingCellValuesPropertyName = "IsSavingCellValues";
        /// <summary>
        /// Cell-value saving starts on, while message saving starts off. A fresh instance saves
        /// cell values but no messages until those flags are set.
        /// </summary>
        private bool isSavingCellValues = true;
        /// <summary>
        /// Sets and gets the IsSavingCellValues property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsSavingCellValues
        {
            get
            {
                return isSavingCellValues;
            }

            set
            {
                if (isSavingCellValues == value)
                {
                    return;
                }

                isSavingCellValues = value;

                RaisePropertyChanged(IsSavingCellValuesPropertyName);
            }
        }
        #endregion
    }
}
