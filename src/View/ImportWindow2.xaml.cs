/*
 * Code-behind for the second import step, whose view model receives the device manager, the device
 * list, the import-valid flags, device parameters, a name width and the scale. Startup and sizing
 * follow the pattern of the other dialogs: culture font, height scaled by wScale, size capped to
 * the main window's monitor, transparent until the first render. Three scroll viewers are kept in
 * step: the first and third each push their offset to the other two, while the second only reports
 * its own top or bottom state. Both combo boxes make the view model re-run CheckStatus, and the
 * button asks it to stop its cyclic timer.
 */
using System.Collections.Generic;
using System.Windows;
using FenneFen.Model;
using System.Threading;
using FenneFen.Model.DanteControl;
using FenneFen.ViewModel;
using System.Windows.Input;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Controls;
using Application = System.Windows.Application;

namespace FenneFen.View
{
    /// <summary>
    /// ImportWindow2.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportWindow2 : Window
    {
        private readonly ImportWindow2ViewModel _viewModel;
        /// <summary>
        /// Public flag that starts false in the constructor and is read or set from outside.
        /// </summary>
        public bool BackDisplay;
        /// <summary>
        /// True when the apply succeeded and so changed the devices; the main list must then be
        /// read again.
        /// </summary>
        public bool UpdateCheckRequired
        {
            get { return DialogResult == true; }
        }

        public ImportWindow2(DeviceManagement deviceManager, List<LA1Device> devices, Dictionary<EnumImportValid, bool> importValid, DeviceParams deviceParams, int nameWidth, double wScale)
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
            BackDisplay = false;

            _viewModel = new ImportWindow2ViewModel(deviceManager, devices, importValid, deviceParams, nameWidth, wScale);
            DataContext = _viewModel;

            // Heights from XAML are multiplied by wScale, e.g. 400 with wScale 1.5 gives 600.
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

        private void XImportWindow2_SourceInitialized(object sender, System.EventArgs e)
        {
            Opacity = 0;
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);
        }

        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The saved and target lists have one row per line and scroll together; the arrows
            // follow them.
            ScrollViewerItem2.ScrollToVerticalOffset(ScrollViewerItem.VerticalOffset);
            ScrollViewerItem3.ScrollToVerticalOffset(ScrollViewerItem.VerticalOffset);
            // Moving a viewer to the offset it already has changes nothing, so the handlers of the
            // first and third viewers settle instead of calling each other forever.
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

        /// <summary>
        /// This viewer is only moved by the other two and never pushes its offset back.
        /// </summary>
        private void ScrollViewerItem2_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (ScrollViewerItem2.VerticalOffset == 0)
            {
                ScrollViewerItem2.Tag = "Up";
                return;
            }
            if (ScrollViewerItem2.VerticalOffset == ScrollViewerItem2.ScrollableHeight)
            {
                ScrollViewerItem2.Tag = "Down";
                return;
            }
            ScrollViewerItem2.Tag = null;
            return;
        }

        private void ScrollViewerItem3_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Mirror of the first viewer's handler: scrolling the third list moves the first and
            // second.
            ScrollViewerItem.ScrollToVerticalOffset(ScrollViewerItem3.VerticalOffset);
            ScrollViewerItem2.ScrollToVerticalOffset(ScrollViewerItem3.VerticalOffset);
            if (ScrollViewerItem3.VerticalOffset == 0)
            {
                ScrollViewerItem3.Tag = "Up";
                return;
            }
            if (ScrollViewerItem3.VerticalOffset == ScrollViewerItem3.ScrollableHeight)
            {
                ScrollViewerItem3.Tag = "Down";
                return;
            }
            ScrollViewerItem3.Tag = null;
            return;
        }

        private void XImportWindow2_ContentRendered(object sender, System.EventArgs e)
        {
            // The rendered width becomes the minimum and the window is made visible.
            MinWidth = Width;
            Opacity = 1;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each selection change asks the view model to recheck its status.
            _viewModel.CheckStatus();
        }

        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            _viewModel.CheckStatus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Stops the view model's cyclic timer; nothing else happens on this click.
            _viewModel.CyclicTimerStop();
        }
    }
}
