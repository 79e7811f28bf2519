/*
 * Keeps a title scroll viewer aligned sideways with the item scroll viewer and records in their
 * Tags the items' vertical position and whether the items can scroll vertically at all.
 */
using System.Windows.Controls;

/**********************************************************************
 * FirTab.xaml.cs
 * FIRタブのビュー
 **********************************************************************/

namespace FenneFen.View
{
    /// <summary>
    /// FirTab.xaml の相互作用ロジック
    /// </summary>
    public partial class FirTab : UserControl
    {
        public FirTab()
        {
            InitializeComponent();
        }

        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //スクロールビュー2 水平
            double NowOffset = this.ScrollViewerItem.HorizontalOffset;
            // The title follows the items' horizontal offset, so both scroll sideways together.
            this.ScrollViewerTitle.ScrollToHorizontalOffset(NowOffset);

            if (this.ScrollViewerItem.VerticalOffset == 0) ScrollViewerItem.Tag = "Up";
            else if (this.ScrollViewerItem.VerticalOffset == this.ScrollViewerItem.ScrollableHeight) ScrollViewerItem.Tag = "Down";
            else ScrollViewerItem.Tag = null;

            // The title's Tag is 1 when the items overflow vertically and null when they fit.
            if (this.ScrollViewerItem.ScrollableHeight == 0) ScrollViewerTitle.Tag = null;
            else ScrollViewerTitle.Tag = 1;
        }
    }
}
