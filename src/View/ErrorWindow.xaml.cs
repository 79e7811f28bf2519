/*
 * Shows an error view model in a window whose font follows the current culture and whose size is
 * scaled by the view model's WScale factor and capped by the working area of the screen holding
 * the main window. Caption commands go to the standard SystemCommands, source initialization is
 * handed to WindowCtrl, and the scroll handler records the list's vertical position in the scroll
 * viewer's Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using FenneFen.ViewModel;

/* *********************************************************
 * ErrorWindow.xaml.cs
 * エラーウィンドウ
 * ********************************************************* */

namespace FenneFen.View
{
    /// <summary>
    /// ErrorWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ErrorWindow : Window
    {
        /// <summary>
        /// Set once in the constructor and also used as the DataContext for bindings.
        /// </summary>
        private readonly ErrorWindowViewModel ViewModel;

        public ErrorWindow(ErrorWindowViewModel ViewModel)
        {
            this.InitializeComponent();
            // Only the exact culture name zh-CN picks the Dfhei5 font resource; every other
            // culture, other Chinese ones included, gets SstUI.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
                FontFamily = (System.Windows.Media.FontFamily)this.FindResource("Dfhei5");
            else
                FontFamily = (System.Windows.Media.FontFamily)this.FindResource("SstUI");
            this.ViewModel = ViewModel;
            this.DataContext = this.ViewModel;
            // Sizes from the XAML are multiplied by WScale; for example a Width of 400 with WScale
            // 1.25 becomes 500.
            this.MinWidth *= ViewModel.WScale;
            this.MinHeight *= ViewModel.WScale;
            this.Width *= ViewModel.WScale;
            this.Height *= ViewModel.WScale;
            // The cap is taken from the screen showing the main window, not from the screen this
            // window ends up on.
            WindowInteropHelper Helper = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
            Screen screen = Screen.FromHandle(Helper.Handle);
            // The working area is in device pixels and is turned into WPF units.
            DpiScale Dpi = System.Windows.Media.VisualTreeHelper.GetDpi(System.Windows.Application.Current.MainWindow);
            this.MaxWidth = screen.WorkingArea.Width / Dpi.DpiScaleX;
            this.MaxHeight = screen.WorkingArea.Height / Dpi.DpiScaleY;
        }
        #region タイトルバーのマウス操作イベント
        /// <summary>
        /// Always true, so the caption commands are never disabled.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = true; }
        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MinimizeWindow(this); }
        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e) { SystemCommands.RestoreWindow(this); }
        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MaximizeWindow(this); }
        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e) { SystemCommands.CloseWindow(this); }
        #endregion

        #region ウィンドウ初期化(通常起動)
        private void XErrorWindow_SourceInitialized(object sender, EventArgs e)
        {
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);
        }

        #endregion

        private void ScrollViewerItemLA1_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The top check runs first, so content that cannot scroll (offset 0 and
            // ScrollableHeight 0) reports "Up"; only positions strictly between top and bottom
            // clear the tag.
            if (this.ScrollViewerItemLA1.VerticalOffset == 0) ScrollViewerItemLA1.Tag = "Up";
            else if (this.ScrollViewerItemLA1.VerticalOffset == this.ScrollViewerItemLA1.ScrollableHeight) ScrollViewerItemLA1.Tag = "Down";
            else ScrollViewerItemLA1.Tag = null;
        }
    }
}
