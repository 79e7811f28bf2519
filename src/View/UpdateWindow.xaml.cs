/*
 * Hosts the firmware-update dialog: the constructor loads the XAML, picks a font resource by the
 * thread's culture, and binds a view model built from the device list and scale factor. Command
 * handlers forward the caption-button commands to SystemCommands, and SourceInitialized removes
 * the maximize and minimize boxes through WindowCtrl once the native handle exists.
 */
namespace FenneFen.View
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using FenneFen.Model;
    using FenneFen.ViewModel;

    /// <summary>
    /// UpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateWindow : Window
    {
        private readonly UpdateWindowViewModel ViewModel;
        public UpdateWindow(List<LA1Device> Devices, double WScale)
        {
            this.InitializeComponent();
            // Only the exact formatting-culture name "zh-CN" selects the alternate font; "zh-TW"
            // or "zh" falls through to the else branch.
            if (Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("Dfhei5");
            }
            else
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("SstUI");
            }

            // The view model is created after InitializeComponent, so bindings resolve as soon as
            // DataContext is assigned.
            this.ViewModel = new UpdateWindowViewModel(Devices, WScale);
            this.DataContext = this.ViewModel;
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Every command bound to this handler is always enabled.
            e.CanExecute = true;
        }

        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }

        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);
        }

        /// <summary>
        /// SourceInitialized runs after the native handle exists but before the window is shown, so
        /// the style change is in place at first display.
        /// </summary>
        private void XUpdateWindow_SourceInitialized(object sender, System.EventArgs e)
        {
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);
        }
    }
}
