/*
 * Keeps a header scroll view horizontally in step with an item scroll view and exposes the items'
 * scroll state through the Tag of both.
 */
using System.Windows.Controls;

namespace FenneFen.View
{
    /// <summary>
    /// DeviceTab.xaml 的互動邏輯
    /// </summary>
    public partial class DeviceTab : UserControl
    {
        public DeviceTab()
        {
            InitializeComponent();
        }

        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Copies the item view's horizontal offset to the title view so the headers stay
            // aligned with the rows as they scroll sideways.
            double offset = ScrollViewerItem.HorizontalOffset;
            ScrollViewerTitle.ScrollToHorizontalOffset(offset);

            if (ScrollViewerItem.VerticalOffset == 0)
            {
                ScrollViewerItem.Tag = "Up";
            }
            else if (ScrollViewerItem.VerticalOffset == ScrollViewerItem.ScrollableHeight)
            {
                ScrollViewerItem.Tag = "Down";
            }
            else
            {
                ScrollViewerItem.Tag = null;      //可以移動
            }

            // The title Tag is 1 whenever the items can scroll vertically at all, and null when
            // they fit entirely.
            if (ScrollViewerItem.ScrollableHeight == 0)
            {
                ScrollViewerTitle.Tag = null;
            }
            else
            {
                ScrollViewerTitle.Tag = 1;
            }
        }
    }
}
