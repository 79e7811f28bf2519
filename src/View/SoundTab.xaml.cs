/*
 * Sound tab user control that mirrors horizontal scrolling of the item list onto the title list
 * and sets Tag values describing the scroll state.
 */
using FenneFen.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace FenneFen.View
{
    /// <summary>
    /// SoundTab.xaml の相互作用ロジック
    /// </summary>
    public partial class SoundTab : UserControl
    {


        public SoundTab()
        {
            InitializeComponent();
        }

        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double HPos = ScrollViewerItem.HorizontalOffset;
            ScrollViewerTitle.ScrollToHorizontalOffset(HPos);
            // Up at the top, Down at the bottom, null in between; with no vertical scroll range,
            // Up wins.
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
                ScrollViewerItem.Tag = null;
            }

            // The title Tag is null when the items fit without vertical scrolling and 1 when they
            // scroll, independent of the item Tag set above.
            if(ScrollViewerItem.ScrollableHeight == 0)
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
