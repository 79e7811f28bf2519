using FenneFen.Model;
using FenneFen.Model.DanteControl;
using FenneFen.ViewModel;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace FenneFen.View
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly MainWindowViewModel ViewModel;

        #region Constructor

        public MainWindow()
        {
            InitializeComponent();

            // Only the exact culture name "zh-CN" gets the Dfhei5 font; every other culture falls
            // back to SstUI.
            if (Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                FontFamily = (System.Windows.Media.FontFamily)FindResource("Dfhei5");
            }
            else
            {
                FontFamily = (System.Windows.Media.FontFamily)FindResource("SstUI");
            }

            // The view model starts the Dante API and reads the settings file. It measures the
            // name columns with the hidden TextWidth block.
            ViewModel = new MainWindowViewModel();
            ViewModel.TBlock = TextWidth;
            ViewModel.ViewRoutingTab = ViewRoutingTab;

            DataContext = ViewModel;
        }
        #endregion

        #region Window events

        /// <summary>
        /// The first scan runs once the window is shown, because the detect dialog it opens needs
        /// a shown owner.
        /// </summary>
        private void XMainWindow_ContentRendered(object sender, EventArgs e)
        {
            ViewModel.ButtonUpdate.Execute(this);
        }

        /// <summary>
        /// The rows' timers are stopped before the Dante API they poll is ended.
        /// </summary>
        private void XMainWindow_Closed(object sender, EventArgs e)
        {
            foreach (var q in ViewModel.ListViewModels)
            {
                q.CyclicTimerStop();
                q.TestToneTimerStop();
            }
            DanteControlDllWrapper.EndBrowsing();
            DanteControlDllWrapper.EndDapi();
        }

        #endregion

        #region Menu

        private void MenuItemSmall_Click(object sender, RoutedEventArgs e)
        {
            SetFontSize(Constant.FontSizeSmall, 0.75);
        }

        private void MenuItemMedium_Click(object sender, RoutedEventArgs e)
        {
            SetFontSize(Constant.FontSizeMedium, 1.0);
        }

        private void MenuItemLarge_Click(object sender, RoutedEventArgs e)
        {
            SetFontSize(Constant.FontSizeLarge, 1.25);
        }

        /// <summary>
        /// FontSize 0, 1, 2 is the scale 0.75, 1.0, 1.25; it is saved so the next start reads it
        /// back.
        /// </summary>
        private void SetFontSize(int FontSize, double WScale)
        {
            ViewModel.WScale = WScale;
            ViewModel.M075 = FontSize == Constant.FontSizeSmall;
            ViewModel.M100 = FontSize == Constant.FontSizeMedium;
            ViewModel.M125 = FontSize == Constant.FontSizeLarge;

            ViewModel.Settings.FontSize = FontSize;
            ViewModel.Settings.SaveParams(ViewModel.SettingsPath);
        }

        private void MenuItemMeter_Click(object sender, RoutedEventArgs e)
        {
            SetDispUnit(Constant.DispUnitMeter);
        }

        private void MenuItemFtIn_Click(object sender, RoutedEventArgs e)
        {
            SetDispUnit(Constant.DispUnitFtIn);
        }

        /// <summary>
        /// DispUnit 0 is metres, 1 feet and inches; the rows then show their delay in the new unit.
        /// </summary>
        private void SetDispUnit(int DispUnit)
        {
            ViewModel.UnitMeter = DispUnit == Constant.DispUnitMeter;
            ViewModel.UnitFtIn = DispUnit == Constant.DispUnitFtIn;

            ViewModel.Settings.DispUnit = DispUnit;
            ViewModel.Settings.SaveParams(ViewModel.SettingsPath);

            ViewModel.UpdateDispUnit();
        }

        #endregion

        #region Input bindings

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

        #endregion
    }
}
