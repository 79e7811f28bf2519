/*
 * Shows a message in a modal dialog centred on its owner, with a link that opens the help guide.
 * ShowDialog builds the window, and the constructor picks the font by culture and binds a
 * MessageHelpWindowViewModel that holds the message and scale. The command bindings route the
 * minimize, restore, maximize and close commands to SystemCommands. SourceInitialized installs the
 * WindowCtrl message hook once the window has a handle.
 */
using FenneFen.Model;
using FenneFen.ViewModel;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace FenneFen.View
{
    /// <summary>
    /// MessageHelpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageHelpWindow : Window
    {
        private readonly MessageHelpWindowViewModel ViewModel;

        #region Constructor

        public MessageHelpWindow(string Message, double WScale)
        {
            InitializeComponent();

            // The zh-CN culture gets the Dfhei5 font resource and every other culture gets SstUI;
            // FindResource throws if the key is not found.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("Dfhei5");
            }
            else
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("SstUI");
            }

            ViewModel = new MessageHelpWindowViewModel(Message, WScale);

            DataContext = ViewModel;
        }
        #endregion

        #region Help guide link

        /// <summary>
        /// The guide opens in the default browser through cmd.exe's "start".
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Start returns without waiting for cmd.exe to finish.
            Process.Start(new ProcessStartInfo("cmd.exe", Constant.StartHelpGuidArguments)
            {
                CreateNoWindow = true
            });
        }

        #endregion

        #region Input bindings

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // All four window commands are always allowed.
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

        #endregion

        #region ShowDialog

        /// <summary>
        /// Blocks until the dialog closes and returns its DialogResult, which is false when the
        /// dialog closes without setting one.
        /// </summary>
        public static bool? ShowDialog(string Message, double WScale, Window WindowObj)
        {
            var dialog = new MessageHelpWindow(Message, WScale)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = WindowObj
            };

            return dialog.ShowDialog();
        }

        #endregion

        #region Window Wndproc

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // Runs the shared WindowCtrl handler before adding the hook, in the same order that
            // MessageLicense uses.
            WindowCtrl.Window_SourceInitialized_MaxMinSys(sender, e);

            // The handle exists from SourceInitialized on; the hook swallows Alt+F4.
            var helper = new WindowInteropHelper(this);
            HwndSource source = HwndSource.FromHwnd(helper.Handle);
            source.AddHook(new HwndSourceHook(WindowCtrl.WndProc));
        }

        #endregion
    }
}
