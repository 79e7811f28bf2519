/*
 * Subscription window that scales its size limits by WScale, caps them to the screen holding the
 * main window, and stays invisible until its first render. Its ScrollChanged handler syncs the
 * title list horizontally and sets position Tags. It also marks the subscription row at the top of
 * the item list through each view model's ScrollTop flag. Finally, it moves the window back inside
 * the working area if its right or bottom edge overflows. Data comes from a
 * SubscriptionWindowViewModel built from the device manager, the devices and the channel
 * arguments.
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
using System.Windows.Forms;

namespace FenneFen.View
{
    /// <summary>
    /// SubscriptionWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SubscriptionWindow : Window
    {

        private readonly SubscriptionWindowViewModel ViewModel;


        /// <summary>
        /// ウインドウを表示する
        /// </summary>
        public SubscriptionWindow(DeviceManagement DeviceManager, List<LA1Device> Devices, double WScale , string ChName, bool ChAll , uint ChIndex )
        {
            InitializeComponent();
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                FontFamily = (FontFamily)FindResource("Dfhei5");
            }
            else
            {
                FontFamily = (FontFamily)FindResource("SstUI");
            }
            // ChName, ChAll and ChIndex are only passed on to the view model; this class never
            // reads them.
            ViewModel = new SubscriptionWindowViewModel(DeviceManager, Devices ,WScale, ChName ,ChAll ,ChIndex );

            DataContext = ViewModel;

            // Scaling runs after InitializeComponent, so it multiplies the sizes set in XAML; for
            // example, a Width of 400 with WScale 1.5 becomes 600.
            MinWidth *= WScale;
            MinHeight *= WScale;
            Width *= WScale;
            Height *= WScale;
            WindowInteropHelper wih = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);//メインウィンドウのハンドルを取得
            Screen sc = Screen.FromHandle(wih.Handle);//スクリーンの情報を取得
            // WorkingArea is in device pixels while MaxWidth is in WPF units, so it is divided by
            // the display scaling.
            DpiScale Dpi = VisualTreeHelper.GetDpi(System.Windows.Application.Current.MainWindow);
            // The cap uses the screen that holds the main window, not this window. For example, a
            // 1920-pixel working area at 150 % scaling gives a MaxWidth of 1280.
            MaxWidth = sc.WorkingArea.Width / Dpi.DpiScaleX;
            MaxHeight = sc.WorkingArea.Height / Dpi.DpiScaleY;

        }

        #region タイトルバー
        /// <summary>最小化コマンド実行</summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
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
        private void XSubscriptionWindow_SourceInitialized(object sender, EventArgs e)
        {
            // Hidden from the moment the native window exists until ContentRendered restores
            // Opacity, so it is not visible before its first render. Unlike the other windows, it
            // calls Window_SourceInitialized_MaxMin and adds no WndProc hook.
            Opacity = 0;
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);

        }

        /// <summary>
        /// ScrollChanged also fires when the extent or viewport size changes, so the row marking
        /// and position correction below run then too.
        /// </summary>
        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double HPos = ScrollViewerItem.HorizontalOffset;
            ScrollViewerTitle.ScrollToHorizontalOffset(HPos);
            if (ScrollViewerItem.VerticalOffset == 0)
            {
                ScrollViewerItem.Tag = "Up";
            }
            else if (ScrollViewerItem.VerticalOffset == ScrollViewerItem.ScrollableHeight)
            {
                ScrollViewerItem.Tag = "Down";
            }
            else
            {
                ScrollViewerItem.Tag = null;
            }

            if (ScrollViewerItem.ScrollableHeight == 0)
            {
                ScrollViewerTitle.Tag = null;
            }
            else
            {
                ScrollViewerTitle.Tag = 1;
            }

            // Runs only when the DataContext is the subscription view model. Each pass first
            // clears every ScrollTop flag, so at most one row ends up marked.
            if (DataContext is SubscriptionWindowViewModel SubscriptionViewModel)
            {
                int SubscriptionCount = SubscriptionViewModel.SubscriptionViewModels.Count;
                for (int i = 0; i < SubscriptionCount; i++)
                {
                    SubscriptionViewModel.SubscriptionViewModels[i].ScrollTop = false;
                }

                // Rows are taken as 36 units high, and integer division makes the half-row 18. The
                // loop stops at the first row whose midpoint lies past the offset. An offset of 50
                // fails row 0 (18) and stops at row 1 (54). An offset of count*36-18 or more marks
                // no row.
                int RowHeight = 36;
                double chkPos = ScrollViewerItem.ContentVerticalOffset;
                int n;
                for (n = 0; n < SubscriptionCount; n++)
                {
                    double p = (n + 1) * RowHeight;
                    p -= RowHeight / 2;
                    if (chkPos < p)
                    {
                        break;
                    }
                }
                if (n < SubscriptionCount)
                {
                    SubscriptionViewModel.SubscriptionViewModels[n].ScrollTop = true;
                }

                // The working area again comes from the main window's screen, but it is converted
                // with this window's DPI.
                WindowInteropHelper wih = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);//メインウィンドウのハンドルを取得
                Screen sc = Screen.FromHandle(wih.Handle);//スクリーンの情報を取得
                // The working area in WPF units, to match Left, Top and the actual size.
                DpiScale Dpi = VisualTreeHelper.GetDpi(this);
                System.Windows.Rect WorkArea = new System.Windows.Rect(sc.WorkingArea.Left / Dpi.DpiScaleX, sc.WorkingArea.Top / Dpi.DpiScaleY, sc.WorkingArea.Width / Dpi.DpiScaleX, sc.WorkingArea.Height / Dpi.DpiScaleY);
                double dif;
                // This is how far the right edge overshoots the working area. For example, Left
                // 1500, ActualWidth 600 and an area spanning 0 to 1920 give 180, so Left becomes
                // 1320. If shifting would pass the area's left edge, Left is pinned there instead
                // and the window still extends past the right edge.
                dif = (Left + ActualWidth) - (WorkArea.Left + WorkArea.Width);
                if (0 < dif)
                {
                    if (WorkArea.Left < (Left - dif))
                    {
                        Left -= dif;
                    }
                    else
                    {
                        Left = WorkArea.Left;
                    }
                }
                // The same correction vertically: Top is pinned to the area's top when the window
                // is taller than the space allows.
                dif = (Top + ActualHeight) - (WorkArea.Top + WorkArea.Height);
                if (0 < dif)
                {
                    if (WorkArea.Top < (Top - dif))
                    {
                        Top -= dif;
                    }
                    else
                    {
                        Top = WorkArea.Top;
                    }
                }

            }
        }

        private void XSubscriptionWindow_ContentRendered(object sender, EventArgs e)
        {

            // Makes the window visible after its first render, undoing the Opacity of 0 set in
            // SourceInitialized.
            Opacity = 1;
        }
    }


}
