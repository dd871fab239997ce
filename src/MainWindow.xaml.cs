using System.ComponentModel;
using System.Windows;
using BatteryArraySimulator.ViewModel;

namespace BatteryArraySimulator
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Deletes the empty record files before the program ends.
            ViewModelLocator.Cleanup();
        }
    }
}
