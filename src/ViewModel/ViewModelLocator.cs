using BatteryArraySimulator.Interface;
using BatteryArraySimulator.Service;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// Creates the view models and hands them to the views. App.xaml holds one instance of it as
    /// the "Locator" resource.
    /// </summary>
    public class ViewModelLocator
    {
        static ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<IMainDataService, MainDataService>();
            SimpleIoc.Default.Register<MainViewModel>();
        }

        /// <summary>
        /// The one MainViewModel; SimpleIoc creates it on first use and returns the same instance
        /// after that.
        /// </summary>
        public MainViewModel Main
        {
            get { return ServiceLocator.Current.GetInstance<MainViewModel>(); }
        }

        /// <summary>
        /// Called when the main window closes, so that the main view model deletes the empty
        /// record files.
        /// </summary>
        public static void Cleanup()
        {
            ServiceLocator.Current.GetInstance<MainViewModel>().Cleanup();
        }
    }
}
