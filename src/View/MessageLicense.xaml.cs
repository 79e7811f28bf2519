/*
 * Shows a titled licence text in a modal dialog centred on its owner. ShowDialog passes the title,
 * text, scale and Japanese flag to the constructor. The constructor picks the font by culture,
 * marks the text block as Japanese when asked and binds a MessageLicenseViewModel. The command
 * bindings send the four window commands to SystemCommands, and SourceInitialized installs the
 * WindowCtrl hook.
 */
using FenneFen.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;

namespace FenneFen.View
{
    /// <summary>
    /// MessageLicense.xaml 的交互逻辑
    /// </summary>
    public partial class MessageLicense : Window
    {
        private readonly MessageLicenseViewModel ViewModel;

        #region Constructor

        /// <summary>
        /// JpFlag is true for a Japanese text, which is then laid out as Japanese.
        /// </summary>
        public MessageLicense(string Title, string Message, double WScale, bool JpFlag)
        {
            InitializeComponent();

            // zh-CN gets the Dfhei5 font resource, and any other culture gets SstUI.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("Dfhei5");
            }
            else
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("SstUI");
            }

            if (JpFlag)
            {
                // Only the LicenseText element gets the ja-JP language; the rest of the window
                // keeps the font chosen above.
                LicenseText.Language = XmlLanguage.GetLanguage("ja-JP");
            }

            ViewModel = new MessageLicenseViewModel(Title, Message, WScale);

            DataContext = ViewModel;
        }
        #endregion

        #region Input bindings

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The window commands are always enabled.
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
        /// Returns the dialog's DialogResult once it closes, and false when it closes without one.
        /// </summary>
        public static bool? ShowDialog(string Title, string Message, double WScale, Window WindowObj, bool JpFlag)
        {
            var dialog = new MessageLicense(Title, Message, WScale, JpFlag)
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

            // The handle exists from SourceInitialized on; the hook swallows Alt+F4.
            var helper = new WindowInteropHelper(this);
            // Uses the same WindowCtrl.WndProc as the help dialog, so both windows react to window
            // messages alike.
            HwndSource source = HwndSource.FromHwnd(helper.Handle);
            source.AddHook(new HwndSourceHook(WindowCtrl.WndProc));
        }

        #endregion
    }
}
