using System.Windows;
using GalaSoft.MvvmLight.Threading;

namespace BatteryArraySimulator
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        static App()
        {
            // Runs once, before any App instance exists, so the dispatcher helper is ready before
            // any window or view model uses it.
            DispatcherHelper.Initialize();
        }
    }
}
