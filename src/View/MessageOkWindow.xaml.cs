/*
 * Modal message dialog built the same way as the OK/Cancel one. The constructor chooses a
 * culture-specific font resource, wraps the message and scale in a MessageOkWindowViewModel, and
 * makes it the data context. The static ShowDialog creates the window centred on the owner passed
 * in and blocks until it closes. Four handlers route the window's system commands to
 * SystemCommands. Once the native handle exists, the window runs WindowCtrl setup and adds
 * WindowCtrl.WndProc to its message hooks.
 */
using FenneFen.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace FenneFen.View
{
    /// <summary>
    /// MessageOkWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageOkWindow : Window
    {
        /// <summary>
        /// This field is set once in the constructor and is also the DataContext, so bindings in
        /// the window resolve against it.
        /// </summary>
        private readonly MessageOkWindowViewModel ViewModel;

        #region Constructor

        public MessageOkWindow(string Message, double WScale)
        {
            InitializeComponent();

            // Only the exact culture name zh-CN selects Dfhei5; every other culture falls back to
            // SstUI.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("Dfhei5");
            }
            else
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("SstUI");
            }

            ViewModel = new MessageOkWindowViewModel(Message, WScale);

            DataContext = ViewModel;
        }
        #endregion

        #region Input bindings

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The value is unconditionally true, so minimise, restore, maximise and close are
            // never greyed out.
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

        public static bool? ShowDialog(string Message, double WScale, Window WindowObj)
        {
            // Owner has to be assigned before ShowDialog for CenterOwner to take effect, and the
            // initializer does both before the call below.
            var dialog = new MessageOkWindow(Message, WScale)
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
            WindowCtrl.Window_SourceInitialized_MaxMinSys(sender, e);

            //WindowInteropHelper 與 Win32.dll 通訊的異常 (解決 MoveSizeEnd 在 Full screen 無效的問題)
            var helper = new WindowInteropHelper(this);
            HwndSource source = HwndSource.FromHwnd(helper.Handle);
            // From here on, WndProc is called for each message this window receives, after the
            // WindowCtrl setup call above has run.
            source.AddHook(new HwndSourceHook(WindowCtrl.WndProc));
        }

        #endregion
    }
}
