/*
 * Builds the FIR settings window through Create, which returns null when the view model cannot be
 * created, so callers must check the result before showing it. After the first render the view
 * model's communication setup runs; on any result other than AUD_SUCCESS the window closes itself,
 * otherwise its maximum size is fixed to its rendered size, limited by the working area of the
 * main window's screen. The font and the language-dependent visibility both depend on whether the
 * current culture is exactly zh-CN. Caption commands are forwarded to SystemCommands and source
 * initialization to WindowCtrl.
 */
using System.Windows;
using System.Windows.Input;
using System;
using System.Drawing;
using System.Threading;
using FenneFen.Model.DanteControl;
using FenneFen.ViewModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Interop;
using FenneFen.Model;

/* *********************************************************
 * FirWindow.xaml.cs
 * FIR設定ウインドウ
 * ********************************************************* */

namespace FenneFen.View
{
    /// <summary>
    /// FirWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class FirWindow : Window
    {
        #region 変数
        /// <summary>
        /// Null when FirWindowViewModel.Create failed; Create then discards the window.
        /// </summary>
        private FirWindowViewModel ViewModel;
        #endregion

        #region メソッド
        /// <summary>
        /// A factory instead of a public constructor, so a failed view model yields null rather
        /// than a half-built window.
        /// </summary>
        public static FirWindow Create(DeviceManagement DeviceManager, List<LA1Device> Devices, double WScale, MainWindow MainWindowObj, int DispUnit)
        {
            FirWindow NewWindow = new();
            NewWindow.Initialize(DeviceManager, Devices, WScale, MainWindowObj,DispUnit);
            return NewWindow.ViewModel == null ? null : NewWindow;
        }
        private void Initialize(DeviceManagement DeviceManager, List<LA1Device> Devices, double WScale, MainWindow MainWindowObj, int DispUnit)
        {
            //表示の初期化
            this.InitializeComponent();
            //言語に応じて、フォントファミリを変更
            var Culture = Thread.CurrentThread.CurrentCulture;
            if (Culture.Name.Equals("zh-CN"))
                FontFamily = (System.Windows.Media.FontFamily)this.FindResource("Dfhei5");
            else
                FontFamily = (System.Windows.Media.FontFamily)this.FindResource("SstUI");
            //データコンテキスト作成
            ViewModel = FirWindowViewModel.Create(DeviceManager, Devices, WScale, MainWindowObj, DispUnit);
            // Returning early leaves DataContext unset; Create sees the null view model and
            // returns null.
            if (ViewModel == null)
                return;
            //言語
            if (Culture.Name.Equals("zh-CN"))
                ViewModel.VisibleLang = Visibility.Hidden;
            else
                ViewModel.VisibleLang = Visibility.Visible;
            this.DataContext = ViewModel;
        }
        #endregion 

        #region ウィンドウ描画後イベント
        /// <summary>
        /// Runs after the window is drawn, so communication starts with the window already on
        /// screen.
        /// </summary>
        private async void Window_ContentRendered(object sender, EventArgs e)
        {
            //Viewモデルで初期化通信処理を行い、失敗したらウィンドウを自ら閉じる
            if (await ViewModel.InitializeCommunication(this) != DapiErrorCode.AUD_SUCCESS)
            {
                this.Close();
                return;
            }

            // The screen is found from the main window, while the DPI below is read from this
            // window.
            WindowInteropHelper Helper = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
            Screen screen = Screen.FromHandle(Helper.Handle);
            // The working area is in device pixels and is turned into WPF units before comparing.
            DpiScale Dpi = System.Windows.Media.VisualTreeHelper.GetDpi(this);
            double WorkWidth = screen.WorkingArea.Width / Dpi.DpiScaleX;
            double WorkHeight = screen.WorkingArea.Height / Dpi.DpiScaleY;

            // Example at 150% scaling on a 1920 by 1040 pixel working area: WorkWidth is 1280 and
            // WorkHeight about 693.3, so a 1200 by 1100 window gets MaxWidth 1200 and MaxHeight
            // 693.3; the window can shrink but never grow past its rendered size.
            if (this.Width < WorkWidth) this.MaxWidth = this.Width;
            else this.MaxWidth = WorkWidth;

            if (this.Height < WorkHeight) this.MaxHeight = this.Height;
            else this.MaxHeight = WorkHeight;
        }
        #endregion
        
        #region ウィンドウ操作イベント

        //************************************************************************
        //機　能：最小化ボタンのマウスオペレーションイベント
        //戻り値：なし
        //引き数：
        //備　考：外部呼出不可
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always true, so the four caption commands below are always enabled.
            e.CanExecute = true;
        }
        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        //************************************************************************
        //機　能：元に戻すボタンのマウスオペレーションイベント
        //戻り値：なし
        //引き数：
        //備　考：外部呼出不可
        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }

        //************************************************************************
        //機　能：最大化ボタンのマウスオペレーションイベント
        //戻り値：なし
        //引き数：
        //備　考：外部呼出不可
        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        //************************************************************************
        //機　能：閉じるボタンのマウスオペレーションイベント
        //戻り値：なし
        //引き数：
        //備　考：外部呼出不可
        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);
        }

        #endregion

        #region ウィンドウ初期化(通常起動)
        private void XFirWindow_SourceInitialized(object sender, EventArgs e)
        {
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);

        }


        #endregion
    }
}
