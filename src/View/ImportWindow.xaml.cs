/*
 * Code-behind for an import dialog whose content comes from an ImportWindowViewModel built from
 * the import-valid flags and the scale factor. The constructor picks a font by culture, scales the
 * height and caps the size to the main window's monitor. The window stays transparent from
 * SourceInitialized until ContentRendered, when its rendered width becomes its minimum. The
 * remaining handlers run the window commands and keep the scroll viewer's Tag showing whether it
 * sits at the top or the bottom.
 */
using System.Collections.Generic;
using System.Windows;
using FenneFen.ViewModel;
using System.Threading;
using System.Windows.Input;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Controls;
using Application = System.Windows.Application;

namespace FenneFen.View
{
    /// <summary>
    /// ImportWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportWindow : Window
    {
        private readonly ImportWindowViewModel _viewModel;

        public ImportWindow(Dictionary<EnumImportValid, bool> importValid, double wScale)
        {
            InitializeComponent();
            if (Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                FontFamily = (System.Windows.Media.FontFamily)FindResource("Dfhei5");
            }
            else
            {
                FontFamily = (System.Windows.Media.FontFamily)FindResource("SstUI");
            }

            _viewModel = new ImportWindowViewModel(importValid, wScale);
            DataContext = _viewModel;

            // XAML heights are multiplied by wScale; e.g. MinHeight 300 with wScale 1.25 becomes
            // 375.
            MinHeight *= wScale;
            Height *= wScale;

            WindowInteropHelper _interopHelper = new(Application.Current.MainWindow);
            Screen _screen = Screen.FromHandle(_interopHelper.Handle);
            MaxWidth = _screen.WorkingArea.Width;
            MaxHeight = _screen.WorkingArea.Height;
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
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

        private void XImportWindow_SourceInitialized(object sender, System.EventArgs e)
        {
            Opacity = 0;
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);
        }

        private void XImportWindow_ContentRendered(object sender, System.EventArgs e)
        {
            MinWidth = Width;
            Opacity = 1;
        }

        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Top is tested before bottom, so a list that needs no scrolling gets "Up".
            if (ScrollViewerItem.VerticalOffset == 0)
            {
                ScrollViewerItem.Tag = "Up";
                return;
            }
            if (ScrollViewerItem.VerticalOffset == ScrollViewerItem.ScrollableHeight)
            {
                ScrollViewerItem.Tag = "Down";
                return;
            }
            ScrollViewerItem.Tag = null;
            return;
        }
    }
}
