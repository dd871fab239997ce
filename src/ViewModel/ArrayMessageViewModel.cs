using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// Bindable view model for one configured array message; the XML loader fills MessageName,
    /// MessageGroupId, DataLength and DisplayedMessageName.
    /// </summary>
    public class ArrayMessageViewModel : ViewModelBase
    {

        /// <summary>
        /// The <see cref="SendMessageCmdParameter" /> property's name.
        /// </summary>
        public const string SendMessageCmdParameterPropertyName = "SendMessageCmdParameter";

        /// <summary>
        /// Refers to another ArrayMessageViewModel, or to this one; the equality check compares
        /// references.
        /// </summary>
        private ArrayMessageViewModel sendMessageCmdParameter = null;

        /// <summary>
        /// Sets and gets the SendMessageCmdParameter property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ArrayMessageViewModel SendMessageCmdParameter
        {
            get
            {
                return sendMessageCmdParameter;
            }

            set
            {
                if (sendMessageCmdParameter == value)
                {
                    return;
                }

                sendMessageCmdParameter = value;
                RaisePropertyChanged(SendMessageCmdParameterPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="SendMessageCommand" /> property's name.
        /// </summary>
        public const string SendMessageCommandPropertyName = "SendMessageCommand";

        /// <summary>
        /// Starts null and is not created in this class; it must be assigned before the view can
        /// run it.
        /// </summary>
        private RelayCommand<ArrayMessageViewModel> sendMessageCommand = null;

        /// <summary>
        /// Sets and gets the SendMessageCommand property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public RelayCommand<ArrayMessageViewModel> SendMessageCommand
        {
            get
            {
                return sendMessageCommand;
            }

            set
            {
                if (sendMessageCommand == value)
                {
                    return;
                }

                sendMessageCommand = value;
                RaisePropertyChanged(SendMessageCommandPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="MessageName" /> property's name.
        /// </summary>
        public const string MessageNamePropertyName = "MessageName";

        private string messageName = null;

        /// <summary>
        /// Sets and gets the MessageName property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string MessageName
        {
            get
            {
                return messageName;
            }

            set
            {
                if (messageName == value)
                {
                    return;
                }

                messageName = value;
                RaisePropertyChanged(MessageNamePropertyName);
            }
        }

        /// <summary>
        /// The <see cref="MessageCategory" /> property's name.
        /// </summary>
        public const string MessageCategoryPropertyName = "MessageCategory";

        /// <summary>
        /// The XML loader never sets this, so after loading it stays null.
        /// </summary>
        private string messageCategory = null;

        /// <summary>
        /// Sets and gets the MessageCategory property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string MessageCategory
        {
            get
            {
                return messageCategory;
            }

            set
            {
                if (messageCategory == value)
                {
                    return;
                }

                messageCategory = value;
                RaisePropertyChanged(MessageCategoryPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="DataLength" /> property's name.
        /// </summary>
        public const string DataLengthPropertyName = "DataLength";

        /// <summary>
        /// Holds any int parsed from DataLength; no range is checked here.
        /// </summary>
        private int dataLength = 0;

        /// <summary>
        /// Sets and gets the DataLength property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public int DataLength
        {
            get
            {
                return dataLength;
            }

            set
            {
                if (dataLength == value)
                {
                    return;
                }

                dataLength = value;
                RaisePropertyChanged(DataLengthPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="DisplayedMessageName" /> property's name.
        /// </summary>
        public const string DisplayedMessageNamePropertyName = "DisplayedMessageName";

        private string displayedMessageName = null;

        /// <summary>
        /// Sets and gets the DisplayedMessageName property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string DisplayedMessageName
        {
            get
            {
                return displayedMessageName;
            }

            set
            {
                if (displayedMessageName == value)
                {
                    return;
                }

                displayedMessageName = value;
                RaisePropertyChanged(DisplayedMessageNamePropertyName);
            }
        }
        /// <summary>
        /// The <see cref="MessageGroupId" /> property's name.
        /// </summary>
        public const string MessageGroupIdPropertyName = "MessageGroupId";

        /// <summary>
        /// Holds the MessageGroupId enum value cast to byte; a value above 255 would wrap in that
        /// cast.
        /// </summary>
        private byte messageGroupId = 0;

        /// <summary>
        /// Sets and gets the MessageGroupId property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public byte MessageGroupId
        {
            get
            {
                return messageGroupId;
            }

            set
            {
                if (messageGroupId == value)
                {
                    return;
                }

                messageGroupId = value;
                RaisePropertyChanged(MessageGroupIdPropertyName);
            }
        }

    }
}
