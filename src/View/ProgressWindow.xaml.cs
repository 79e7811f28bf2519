/*
 * Window that runs an update for a list of LA1Device objects and a file name, then closes itself
 * when that work ends. The constructor picks a font resource by culture and installs a
 * ProgressWindowViewModel as the DataContext. Once the content is first rendered, ContentRendered
 * awaits the view model's ExcecUpdate, passing the window itself, and then calls Close. Title-bar
 * commands map to SystemCommands, and SourceInitialized routes native messages to WindowCtrl.
 */
using Microsoft.Win32;
using FenneFen.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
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
    /// ProgressWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressWindow : Window
    {

        private readonly ProgressWindowViewModel ViewModel;

        /// <summary>
        /// ウインドウを表示する
        /// </summary>
        /// <param name="Devices"></param>
        /// <param name="FileName"></param>
        /// <param name="WScale"></param>
        public ProgressWindow( List< LA1Device> Devices ,string FileName  ,double WScale )
        {
            InitializeComponent();
            // Only the exact culture name zh-CN selects Dfhei5; every other culture gets SstUI.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                FontFamily = (FontFamily)FindResource("Dfhei5");
            }
            else
            {
                FontFamily = (FontFamily)FindResource("SstUI");
            }
            // Devices, FileName and WScale go straight to the view model; the window keeps no
            // field of its own for them.
            ViewModel = new ProgressWindowViewModel( Devices , FileName, WScale);

            DataContext = ViewModel;
        }

        /// <summary>
        /// 表示後に更新処理を実行し、終了したらウインドウを閉じる
        /// </summary>
        async private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 表示時にやりたいことをやらせておく
            await ViewModel.ExcecUpdate(this);
            // Reached only after ExcecUpdate completes, so the window stays open for the whole
            // update. Because the handler is async void, the UI thread is free while the update
            // awaits. If ExcecUpdate throws, Close is skipped.
            this.Close();
        }

        #region タイトルバー
        /// <summary>最小化コマンド実行</summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // All title-bar commands are always enabled, including while the update is running.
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
            // Runs once the native handle exists, which HwndSource.FromHwnd needs in order to
            // attach WindowCtrl.WndProc as a message hook.
            WindowCtrl.Window_SourceInitialized_MaxMinSys(sender, e);

            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(new HwndSourceHook(WindowCtrl.WndProc));

        }
    }


}
