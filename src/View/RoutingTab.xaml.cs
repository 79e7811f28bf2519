/*
 * Routing tab user control. Its ScrollChanged handler keeps a title ScrollViewer horizontally
 * aligned with the item ScrollViewer and tags the item viewer by its vertical position. The file
 * also holds an extension method that returns an element's visual parent.
 */
using FenneFen.ViewModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenneFen.View
{
    /// <summary>
    /// RoutingTab.xaml の相互作用ロジック
    /// </summary>
    public partial class RoutingTab : UserControl
    {
        public ObservableCollection<ListViewModel> ListViewModels;
        public RoutingTab()
        {
            InitializeComponent();
        }
        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double HPos = ScrollViewerItem.HorizontalOffset;
            ScrollViewerTitle.ScrollToHorizontalOffset(HPos);
            // Tag is Up at the top, Down at the bottom and null in between. When nothing can
            // scroll vertically, both tests hold and Up wins because it is checked first.
            if(ScrollViewerItem.VerticalOffset == 0)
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
        }
    }

    public static class ExtMethodClass
    {
        /// <summary>
        /// ビジュアルツリー上の親要素を取得する
        /// </summary>
        public static UIElement Parent(this UIElement uie)
        {
            // The as cast yields null both when there is no visual parent and when the parent is
            // not a UIElement.
            return VisualTreeHelper.GetParent(uie) as UIElement;
        }
    }
}
