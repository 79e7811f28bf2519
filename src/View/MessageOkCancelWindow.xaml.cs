/*
 * Modal confirmation dialog that shows a message with a scale factor through its own view model
 * and gives back the nullable result of Window.ShowDialog. The static ShowDialog builds the
 * window, centres it on the given owner and blocks until it closes. The constructor picks a font
 * resource by culture and sets the data context. Four handlers forward the window's system
 * commands to SystemCommands. SourceInitialized, which runs once the native handle exists, calls
 * WindowCtrl setup and attaches WindowCtrl.WndProc as a message hook.
 */
using FenneFen.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace FenneFen.View
{
    /// <summary>
    /// MessageOkCancelWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageOkCancelWindow : Window
    {
        private readonly MessageOkCancelWindowViewModel ViewModel;

        #region Constructor

        public MessageOkCancelWindow(string Message, double WScale)
        {
            InitializeComponent();
            
            // This is an exact match on the culture name, so only zh-CN takes Dfhei5, and zh-TW or
            // any other culture uses SstUI. FindResource throws if the key is not found.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("Dfhei5");
            }
            else 
            { 
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("SstUI");
            }

            ViewModel = new MessageOkCancelWindowViewModel(Message,WScale);

            DataContext = ViewModel;
        }
        #endregion

        #region Input bindings

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // This is always true, so every command routed through this binding stays enabled.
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
        /// 以模式顯示視窗
        /// </summary>
        public static bool? ShowDialog(string Message, double WScale, Window WindowObj)
        {
            // The object initializer sets Owner before ShowDialog is called, and CenterOwner
            // places the window relative to that owner.
            var dialog = new MessageOkCancelWindow(Message, WScale)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = WindowObj
            };

            // This blocks the caller until the dialog closes.
            return dialog.ShowDialog();
        }

        #endregion

        #region Window Wndproc

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            WindowCtrl.Window_SourceInitialized_MaxMinSys(sender, e);

            //WindowInteropHelper 與 Win32.dll 通訊的異常 (解決 MoveSizeEnd 在 Full screen 無效的問題)
            var helper = new WindowInteropHelper(this);
            // The handle is IntPtr.Zero until the native window exists, so the hook can only be
            // attached from SourceInitialized or later, not from the constructor.
            HwndSource source = HwndSource.FromHwnd(helper.Handle);
            source.AddHook(new HwndSourceHook(WindowCtrl.WndProc));
        }

        #endregion
    }
}
