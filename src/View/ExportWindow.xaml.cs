/*
 * Opens a window that builds its own export view model from the device list and scale factor,
 * picks a font by culture and scales only its height settings by that factor. Width is left to
 * layout: the window stays fully transparent from source initialization until its content is first
 * rendered, when the rendered width becomes the minimum width and the window is made visible.
 * Caption commands go to SystemCommands, and the scroll handler records the list's vertical
 * position in the scroll viewer's Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using FenneFen.Model;
using FenneFen.ViewModel;

/* *********************************************************
 * ExportWindow.xaml.cs
 * ScoreSim出力ウィンドウ
 * ********************************************************* */

namespace FenneFen.View
{
    /// <summary>
    /// ExportWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ExportWindow : Window
    {
        private readonly ExportWindowViewModel _viewModel;

        public ExportWindow(List<LA1Device> devices, double wScale)
        {
            this.InitializeComponent();
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
                FontFamily = (System.Windows.Media.FontFamily)this.FindResource("Dfhei5");
            else
                FontFamily = (System.Windows.Media.FontFamily)this.FindResource("SstUI");
            // The view model is created here rather than passed in, so each window gets a new one
            // over the given devices.
            this._viewModel = new(devices, wScale);
            this.DataContext = this._viewModel;
            // Only height values are scaled; with wScale 1.5 a XAML Height of 400 becomes 600.
            this.MinHeight *= wScale;
            this.Height *= wScale;
            WindowInteropHelper Helper = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
            Screen screen = Screen.FromHandle(Helper.Handle);
            // Working area values are used as they are, with no DPI conversion.
            this.MaxWidth = screen.WorkingArea.Width;
            this.MaxHeight = screen.WorkingArea.Height;
        }

        #region タイトルバーのマウス操作イベント
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = true; }
        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MinimizeWindow(this); }
        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e) { SystemCommands.RestoreWindow(this); }
        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MaximizeWindow(this); }
        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e) { SystemCommands.CloseWindow(this); }
        #endregion
        
        #region ウィンドウ初期化(通常起動)
        private void XExportWindow_SourceInitialized(object sender, EventArgs e)
        {
            // Opacity is restored in XExportWindow_ContentRendered, so the window is not seen
            // before its final width is known.
            this.Opacity = 0;
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);
        }

        #endregion

        /// <summary>
        /// Same rule as elsewhere: "Up" at offset 0, "Down" at the bottom, null in between, with
        /// "Up" winning when nothing can scroll.
        /// </summary>
        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.ScrollViewerItem.VerticalOffset == 0) ScrollViewerItem.Tag = "Up";
            else if (this.ScrollViewerItem.VerticalOffset == this.ScrollViewerItem.ScrollableHeight) ScrollViewerItem.Tag = "Down";
            else ScrollViewerItem.Tag = null;
        }

        private void XExportWindow_ContentRendered(object sender, EventArgs e)
        {
            // After the first render Width holds the laid-out width, so the user can widen the
            // window but not shrink it below that.
            this.MinWidth = this.Width;
            this.Opacity = 1.0;
        }
    }
}
