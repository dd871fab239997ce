using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// The folder that the record files are written to.
    /// </summary>
    public class DatabaseSettingViewModel : ViewModelBase
    {
        public const string DatabaseLocationPropertyName = "DatabaseLocation";

        private string databaseLocation;
        private RelayCommand changeDatabaseLocationCommand;

        /// <summary>
        /// The file names are appended to it as they are, so it ends with a path separator.
        /// </summary>
        public string DatabaseLocation
        {
            get { return databaseLocation; }
            set
            {
                if (databaseLocation == value) { return; }
                databaseLocation = value;
                RaisePropertyChanged(DatabaseLocationPropertyName);
            }
        }

        /// <summary>
        /// Tells the main view model that the folder has changed, so that it saves the folder
        /// and starts new record files there.
        /// </summary>
        public RelayCommand ChangeDatabaseLocationCommand
        {
            get
            {
                return changeDatabaseLocationCommand
                    ?? (changeDatabaseLocationCommand = new RelayCommand(
                        () => Messenger.Default.Send(this, "DatabaseLocationChanged")));
            }
        }
    }
}
