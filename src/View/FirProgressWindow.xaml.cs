/*
 * Runs the view model's FIR write as soon as the window is first rendered and closes the window
 * when that write finishes, with no user action needed. The view model is built from the devices,
 * the list of float data lists and the scale factor; the font is chosen by culture and caption
 * commands go to SystemCommands.
 */
using FenneFen.Model;
using FenneFen.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

/* *********************************************************
 * FirProgressWindow.xaml.cs
 * FIR書き込み進捗ウィンドウ
 * ********************************************************* */

namespace FenneFen.View
{
    /// <summary>
    /// FirProgressWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class FirProgressWindow : Window
    {
        #region プロパティ
        /// <summary>
        /// Created in the constructor, so it exists before ContentRendered starts the update.
        /// </summary>
        readonly FirProgressWindowViewModel ViewModel;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// FirProgressWindowのコンストラクタ
        /// </summary>
        public FirProgressWindow(List<LA1Device> Devices, List<List<float>> BeamDataList, double WScale)
        {
            this.InitializeComponent();
            // zh-CN selects the Dfhei5 font resource, every other culture SstUI.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
                FontFamily = (System.Windows.Media.FontFamily)this.FindResource("Dfhei5");
            else
                FontFamily = (System.Windows.Media.FontFamily)this.FindResource("SstUI");
            //データコンテキスト作成
            ViewModel = new FirProgressWindowViewModel(Devices, BeamDataList, WScale);
            this.DataContext = ViewModel;
        }
        #endregion

        #region ウィンドウ描画後イベント
        /// <summary>
        /// Starting the write after ContentRendered lets the window appear before the transfer
        /// begins; the handler is async, so the UI thread stays responsive while ExcecUpdate is
        /// awaited.
        /// </summary>
        private async void Window_ContentRendered(object sender, EventArgs e)
        {
            //ファイル転送処理
            await ViewModel.ExcecUpdate(this);
            //自動終了
            this.Close();
        }
        #endregion

        #region タイトルバーのマウス操作イベント
        /// <summary>
        /// Always true, so none of these commands is ever disabled.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = true; }
        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MinimizeWindow(this); }
        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e) { SystemCommands.RestoreWindow(this); }
        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MaximizeWindow(this); }
        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e) { SystemCommands.CloseWindow(this); }
        #endregion

        #region ウィンドウ初期化(通常起動)
        /// <summary>
        /// Removes the caption buttons, close included, like the message and progress windows.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e) { WindowCtrl.Window_SourceInitialized_MaxMinSys(sender, e); }
        #endregion
    }
}
