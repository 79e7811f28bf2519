/*
 * Code-behind for a tab whose item list scrolls beneath a separate title viewer. Each scroll
 * change realigns the title horizontally and records the vertical position in Tag values.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenneFen.View
{
    /// <summary>
    /// NetworkTab.xaml 的交互逻辑
    /// </summary>
    public partial class NetworkTab : UserControl
    {
      
        #region Constructor

        public NetworkTab()
        {
            this.InitializeComponent();
        }
        #endregion

        #region ScrollViewer

        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double HorizontalOffset = ScrollViewerItem.HorizontalOffset;

            ScrollViewerTitle.ScrollToHorizontalOffset(HorizontalOffset);

            // The top check wins: when nothing can scroll, offset 0 equals ScrollableHeight 0, so
            // Tag becomes "Up" rather than "Down".
            if (ScrollViewerItem.VerticalOffset == 0) ScrollViewerItem.Tag = "Up";
            else if (ScrollViewerItem.VerticalOffset == ScrollViewerItem.ScrollableHeight) ScrollViewerItem.Tag = "Down";
            else ScrollViewerItem.Tag = null;

            // Tag is 1 when there is vertical scroll range and null when the list fits.
            if (ScrollViewerItem.ScrollableHeight == 0) ScrollViewerTitle.Tag = null; else ScrollViewerTitle.Tag = 1;
        }

        #endregion
    }
}
