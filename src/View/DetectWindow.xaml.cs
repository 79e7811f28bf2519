/*
 * Sets up a detection window bound to the view model passed in, then scales and bounds its size.
 * The constructor picks a font resource from the current thread culture and multiplies the sizes
 * set in XAML by the view model's WScale. It also caps the maximum size at the working area of the
 * screen showing the application's main window. Command bindings route the caption buttons to the
 * standard minimize, restore, maximize and close actions, and two scroll handlers record each
 * list's scroll position in its Tag.
 */
using FenneFen.ViewModel;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace FenneFen.View
{
    /// <summary>
    /// DetectWindow.xaml 的互動邏輯
    /// </summary>
    public partial class DetectWindow : Window
    {
        private readonly DetectWindowViewModel ViewModel;
        public DetectWindow(DetectWindowViewModel ViewModel)
        {
            // Must run first: the resource lookups and size multiplications below read values that
            // the XAML sets here.
            InitializeComponent();
            // Only the exact culture name zh-CN gets the Dfhei5 font; every other culture,
            // including other Chinese culture names, gets SstUI.
            if (Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                this.FontFamily = (FontFamily)this.FindResource("Dfhei5");
            }
            else
            {
                this.FontFamily = (FontFamily)this.FindResource("SstUI");
            }
            this.ViewModel = ViewModel;
            this.DataContext = ViewModel;
            // Scales the XAML sizes in place, so for example a Width of 800 with WScale 1.25
            // becomes 1000.
            this.MinWidth *= ViewModel.WScale;
            this.MinHeight *= ViewModel.WScale;
            this.Width *= ViewModel.WScale;
            this.Height *= ViewModel.WScale;
            // Uses the main window's handle because this window has not been shown yet, so the
            // maximum size follows the screen the main window is on.
            WindowInteropHelper w = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
            Screen s = Screen.FromHandle(w.Handle);
            this.MaxWidth = s.WorkingArea.Width;
            this.MaxHeight = s.WorkingArea.Height;
        }

        #region 功能窗口處理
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
        //視窗化/最大化/最小化
        private void XDetectWindow_SourceInitialized(object sender, EventArgs e)
        {
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);
        }
        #endregion

        /// <summary>
        /// Tags the list's position: "Up" at the top, "Down" at the bottom, null in between. When
        /// nothing can scroll, offset and ScrollableHeight are both 0, so the first branch wins and
        /// the Tag is "Up".
        /// </summary>
        private void ScrollViewerItemLA1_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (ScrollViewerItemLA1.VerticalOffset == 0)
            {
                ScrollViewerItemLA1.Tag = "Up";
            }
            else if (ScrollViewerItemLA1.VerticalOffset == ScrollViewerItemLA1.ScrollableHeight)
            {
                ScrollViewerItemLA1.Tag = "Down";
            }
            else
            {
                ScrollViewerItemLA1.Tag = null;      //可以移動
            }
        }

        /// <summary>
        /// Same position tagging as above, applied to the ScrollViewerItemTx view.
        /// </summary>
        private void ScrollViewerItemTx_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (ScrollViewerItemTx.VerticalOffset == 0)
            {
                ScrollViewerItemTx.Tag = "Up";
            }
            else if (ScrollViewerItemTx.VerticalOffset == ScrollViewerItemTx.ScrollableHeight)
            {
                ScrollViewerItemTx.Tag = "Down";
            }
            else
            {
                ScrollViewerItemTx.Tag = null;      //可以移動
            }
        }
    }
}
