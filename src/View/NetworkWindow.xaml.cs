/*
 * Window built from one device, the full device list and a scale factor, all handed to a
 * NetworkWindowViewModel that becomes the data context. It picks a font resource by culture,
 * forwards four system commands to SystemCommands, and delegates SourceInitialized to WindowCtrl.
 * Its scroll handler touches only the item viewer, recording whether it sits at the top, the
 * bottom or in between.
 */
using FenneFen.Model;
using FenneFen.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenneFen.View
{
    /// <summary>
    /// NetworkWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NetworkWindo : Window
    {
        private readonly NetworkWindowViewModel ViewModel;

        #region Constructor

        public NetworkWindo(LA1Device Device, List<LA1Device> AllLA1Devices, double WScale)
        {
            InitializeComponent();

            // An exact comparison against zh-CN; every other culture name uses SstUI.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("Dfhei5");
            }
            else
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("SstUI");
            }

            ViewModel = new NetworkWindowViewModel(Device, AllLA1Devices, WScale);

            DataContext = ViewModel;
        }
        #endregion

        #region Input bindings

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The value is always true, so the bound commands never report themselves disabled.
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

        #endregion

        #region Window Sizing

        private void XNetworkWindow_SourceInitialized(object sender, EventArgs e)
        {
            // This uses the MaxMin variant and, unlike the message dialogs, registers no WndProc
            // hook.
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);
        }

        #endregion

        #region ScrollViewer

        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Tag is "Up" at the top, "Down" at the exact bottom and null in between. The test is
            // equality on doubles, so an offset a fraction short of ScrollableHeight counts as the
            // middle.
            if (ScrollViewerItem.VerticalOffset == 0) ScrollViewerItem.Tag = "Up";
            else if (ScrollViewerItem.VerticalOffset == ScrollViewerItem.ScrollableHeight) ScrollViewerItem.Tag = "Down";
            else ScrollViewerItem.Tag = null;
        }

        #endregion
    }
}
