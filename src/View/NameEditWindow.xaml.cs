/*
 * Window that hosts a NameEditWindowViewModel built from a device manager, one device, the group
 * list and a scale factor, which becomes the data context. It selects its font resource from the
 * current culture and forwards four system commands to SystemCommands. On SourceInitialized it
 * delegates to WindowCtrl.Window_SourceInitialized_MaxMin and adds no message hook.
 */
using FenneFen.Model;
using FenneFen.Model.DanteControl;
using FenneFen.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace FenneFen.View
{
    /// <summary>
    /// NameEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NameEditWindow : Window
    {
        /// <summary>
        /// This field is public, unlike the private view model fields of the message dialogs, so
        /// code holding the window can reach the view model directly.
        /// </summary>
        public readonly NameEditWindowViewModel ViewModel;

        #region Constructor

        public NameEditWindow(DeviceManagement DeviceManager, LA1Device Device, List<LA1Group> LA1Groups, double WScale)
        {
            InitializeComponent();

            // Only the exact name zh-CN selects Dfhei5; any other culture, including other Chinese
            // ones, gets SstUI.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("Dfhei5");
            }
            else
            {
                this.FontFamily = (System.Windows.Media.FontFamily)this.FindResource("SstUI");
            }

            ViewModel = new NameEditWindowViewModel(DeviceManager, Device, LA1Groups, WScale);

            DataContext = ViewModel;
        }
        #endregion

        #region Input bindings

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Every command routed through this binding is enabled unconditionally.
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

        private void XNameEditWindow_SourceInitialized(object sender, EventArgs e)
        {
            // This calls the MaxMin variant rather than MaxMinSys.
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);
        }

        #endregion
    }
}
