/*
 * Code-behind for a tab whose title viewer follows the item list's horizontal scroll, both on load
 * and on every scroll change. It also pushes the IsEnabled state of its grid into the Activity
 * flag of the main window view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenneFen.View
{
    /// <summary>
    /// PlacementTab.xaml 的交互逻辑
    /// </summary>
    public partial class PlacementTab : UserControl
    {
        #region Constructor

        public PlacementTab()
        {
            this.InitializeComponent();
        }
        #endregion

        #region ScrollViewer

        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double HorizontalOffset = ScrollViewerItem.HorizontalOffset;

            ScrollViewerTitle.ScrollToHorizontalOffset(HorizontalOffset);

            if (ScrollViewerItem.VerticalOffset == 0) ScrollViewerItem.Tag = "Up";
            else if (ScrollViewerItem.VerticalOffset == ScrollViewerItem.ScrollableHeight) ScrollViewerItem.Tag = "Down";
            else ScrollViewerItem.Tag = null;

            // For example, ScrollableHeight 0 gives a null title Tag, and any positive range gives
            // 1.
            if (ScrollViewerItem.ScrollableHeight == 0) ScrollViewerTitle.Tag = null; else ScrollViewerTitle.Tag = 1;
        }

        #endregion

        #region Fix Windows 11 ScrollViewer

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // This aligns the title once on load, before any scroll event fires, so a list that
            // starts at a non-zero horizontal offset still matches its header.
            double HorizontalOffset = ScrollViewerItem.HorizontalOffset;

            ScrollViewerTitle.ScrollToHorizontalOffset(HorizontalOffset);
        }

        #endregion

        #region IsEnabled

        private void Grid_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // If the DataContext is not a MainWindowViewModel, the cast yields null and the change
            // is ignored.
            ViewModel.MainWindowViewModel? MainViewModel = DataContext as ViewModel.MainWindowViewModel;

            if (MainViewModel != null)
            {
                // NewValue is the boxed new IsEnabled value, so Activity mirrors the grid's
                // enabled state.
                MainViewModel.Activity = (bool)e.NewValue;
            }
        }

        #endregion
    }
}
