/*
 * Code-behind for a progress window. The constructor picks a font resource by culture, builds a
 * ProgressAsyncWindowViewModel from the scale factor and makes it the DataContext, so the XAML
 * bindings read from it. Title-bar buttons are routed commands whose handlers call SystemCommands
 * on this window. SourceInitialized hands the native window over to WindowCtrl. Nothing in this
 * class starts work or closes the window, apart from the close command.
 */
using Microsoft.Win32;
using FenneFen.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenneFen.Model.DanteControl;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Windows.Media.Animation;
using System.Threading;
using FenneFen.Model;
using System.Windows.Interop;
using System.Windows.Markup;

namespace FenneFen.View
{
    /// <summary>
    /// ProgressAsyncWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressAsyncWindow : Window
    {

        private readonly ProgressAsyncWindowViewModel ViewModel;

        /// <summary>
        /// ウインドウを表示する
        /// </summary>
        /// <param name="WScale"></param>
        public ProgressAsyncWindow(double WScale)
        {
            InitializeComponent();
            // The culture name is compared exactly, so only zh-CN gets the Dfhei5 resource; any
            // other culture, including other Chinese cultures, gets SstUI. FindResource throws if
            // the key is not found.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                FontFamily = (FontFamily)FindResource("Dfhei5");
            }
            else
            {
                FontFamily = (FontFamily)FindResource("SstUI");
            }

            // WScale is only passed on to the view model; this class does not resize itself with
            // it.
            ViewModel = new ProgressAsyncWindowViewModel(WScale);

            DataContext = ViewModel;
        }
        

        #region タイトルバー
        /// <summary>最小化コマンド実行</summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Every title-bar command is always enabled.
            e.CanExecute = true;
        }

        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        /// <summary>元のサイズに戻すコマンド実行</summary>
        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }

        /// <summary>最大化コマンド実行</summary>
        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        /// <summary>閉じるコマンド実行</summary>
        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);

        }
        #endregion

        /// <summary>
        /// ソースイニシャライズ
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // SourceInitialized is the first point at which the native handle exists, so
            // HwndSource.FromHwnd can find this window here. From then on, WindowCtrl.WndProc
            // receives this window's messages through the hook.
            WindowCtrl.Window_SourceInitialized_MaxMinSys(sender, e);

            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(new HwndSourceHook(WindowCtrl.WndProc));

        }
    }


}
