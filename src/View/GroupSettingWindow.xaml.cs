/*
 * Code-behind for a dialog where the user ticks groups and orders the ticked ones in a fixed list
 * of slots. The view model's GroupItemOrders holds real entries packed at the front, followed by
 * placeholder entries marked IsSpace. Each click handler finds the clicked row's position by
 * walking up the visual tree to the ItemsControl and scanning its ItemsSource. It then edits
 * GroupItemOrders and rebuilds the Top and Btm flags and the Num labels. Height is scaled by
 * WScale, size is bounded by the main window's monitor, and the window stays transparent until its
 * first render.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using FenneFen.ViewModel;
using FenneFen.Model;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Windows.Input;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;

namespace FenneFen.View
{
    /// <summary>
    /// GroupSettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class GroupSettingWindow : System.Windows.Window
    {
        /// <summary>
        /// Built from the constructor arguments and set as DataContext; the click handlers reach
        /// the same object through the ItemsControl's inherited DataContext.
        /// </summary>
        private readonly GroupSettingWindowViewModel ViewModel;

        public GroupSettingWindow(List<LA1Device> AllLA1Devices, List<LA1Group> LA1Groups, List<LA1Device> Devices, double WScale)
        {
            InitializeComponent();
            // Only the exact culture name zh-CN selects Dfhei5; every other culture, other Chinese
            // ones included, gets SstUI. FindResource throws if the key is absent.
            if (Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                FontFamily = (FontFamily)FindResource("Dfhei5");
            }
            else
            {
                FontFamily = (FontFamily)FindResource("SstUI");
            }

            ViewModel = new(AllLA1Devices, LA1Groups, Devices, WScale);
            DataContext = ViewModel;

            // The XAML heights are scaled, e.g. a Height of 400 with WScale 1.5 becomes 600; width
            // is left alone here and fixed later in ContentRendered.
            MinHeight *= WScale;
            Height *= WScale;

            // Maximum size is capped to the working area of the monitor holding most of the main
            // window, so Application.Current.MainWindow must exist when this dialog is built.
            WindowInteropHelper _interopHelper = new(Application.Current.MainWindow);
            Screen _screen = Screen.FromHandle(_interopHelper.Handle);
            MaxWidth = _screen.WorkingArea.Width;
            MaxHeight = _screen.WorkingArea.Height;
        }

        private void Button_Up_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button button)
            {
                return;
            }
            if (ExtMethodClass.Parent(button) is null)
            {
                return;
            }
            // Nearest ancestor whose type is exactly ItemsControl, the container of the ordered
            // rows.
            ItemsControl itemsControl = SearchParentItem<ItemsControl>(button);
            // Reference comparison finds the clicked row's position; if its DataContext is not in
            // ItemsSource, index ends at the item count.
            int index = 0;
            foreach (var item in itemsControl.ItemsSource)
            {
                if (item == button.DataContext)
                {
                    break;
                }
                index++;
            }
            if (itemsControl.DataContext is not GroupSettingWindowViewModel viewModel)
            {
                return;
            }
            // Move(index - 1, index) swaps the item with its upper neighbour, e.g. index 2 goes to 1.
            // With index 0 the target -1 throws, so the Up button is expected to be unusable on the
            // first row.
            viewModel.GroupItemOrders.Move(index - 1, index);
            // count is the number of real entries before the first placeholder; only those get Top
            // and Btm.
            int count = 0;
            for (int i = 0; i < viewModel.GroupItemOrders.Count; i++)
            {
                if (viewModel.GroupItemOrders[i].IsSpace)
                {
                    break;
                }
                count++;
            }
            // The first real entry gets Top, the last gets Btm, the rest neither; e.g. count 3
            // marks entry 0 Top and entry 2 Btm, and count 1 gives entry 0 both.
            for (int i = 0; i < count; i++)
            {
                viewModel.GroupItemOrders[i].Top = false;
                viewModel.GroupItemOrders[i].Btm = false;
                if (i == 0)
                {
                    viewModel.GroupItemOrders[i].Top = true;
                }
                if (i == count - 1)
                {
                    viewModel.GroupItemOrders[i].Btm = true;
                }
            }
            // Every slot, placeholders included, is relabelled 1 to Count in its new list order.
            for (int i = 0; i < viewModel.GroupItemOrders.Count; i++)
            {
                viewModel.GroupItemOrders[i].Num = (i + 1).ToString();
            }
        }

        private void Button_Down_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button button)
            {
                return;
            }
            // Same lookup as in Button_Up_Click; the result is null when no ItemsControl ancestor
            // exists.
            ItemsControl itemsControl = SearchParentItem<ItemsControl>(button);
            if (itemsControl is null)
            {
                return;
            }
            int index = 0;
            foreach (var item in itemsControl.ItemsSource)
            {
                if (item == button.DataContext)
                {
                    break;
                }
                index++;
            }
            if (itemsControl.DataContext is not GroupSettingWindowViewModel viewModel)
            {
                return;
            }
            // Move(index, index + 1) swaps with the lower neighbour; on the last slot index + 1 is out
            // of range and throws.
            viewModel.GroupItemOrders.Move(index, index + 1);
            // Flags and numbers are rebuilt exactly as after a move up.
            int count = 0;
            for (int i = 0; i < viewModel.GroupItemOrders.Count; i++)
            {
                if (viewModel.GroupItemOrders[i].IsSpace)
                {
                    break;
                }
                count++;
            }
            for (int i = 0; i < count; i++)
            {
                viewModel.GroupItemOrders[i].Top = false;
                viewModel.GroupItemOrders[i].Btm = false;
                if (i == 0)
                {
                    viewModel.GroupItemOrders[i].Top = true;
                }
                if (i == count - 1)
                {
                    viewModel.GroupItemOrders[i].Btm = true;
                }
            }
            for (int i = 0; i < viewModel.GroupItemOrders.Count; i++)
            {
                viewModel.GroupItemOrders[i].Num = (i + 1).ToString();
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not CheckBox checkBox)
            {
                return;
            }
            ItemsControl itemsControl = SearchParentItem<ItemsControl>(checkBox);
            if (itemsControl is null)
            {
                return;
            }
            // SearchDest is used as an index into GroupSets, so the checkbox rows' ItemsSource
            // must list the group sets in GroupSets order.
            int SearchDest = 0;
            foreach (var item in itemsControl.ItemsSource)
            {
                if (item == checkBox.DataContext)
                {
                    break;
                }
                SearchDest++;
            }
            if (itemsControl.DataContext is not GroupSettingWindowViewModel viewModel)
            {
                return;
            }
            if (checkBox.IsChecked == true)
            {
                int count = 0;
                for (int i = 0; i < viewModel.GroupItemOrders.Count; i++)
                {
                    if (viewModel.GroupItemOrders[i].IsSpace)
                    {
                        break;
                    }
                    count++;
                }
                // Six is the cap on real groups. The new group replaces the first placeholder at
                // index count, so that slot must exist when count < MaxGroupDevices.
                if (count < Constant.MaxGroupDevices)
                {
                    // The placeholder at the first free slot is replaced by a new entry built from
                    // the group set's name, keeping real entries packed at the front.
                    viewModel.GroupItemOrders[count] = new(viewModel.GroupSets[SearchDest].Name);
                }
                else
                {
                    // When every slot is taken the click is undone, so a box never stays checked
                    // for a group missing from the order.
                    checkBox.IsChecked = false;
                }
            }
            else
            {
                int count = 0;
                for (int i = 0; i < viewModel.GroupItemOrders.Count; i++)
                {
                    if (viewModel.GroupItemOrders[i].IsSpace)
                    {
                        break;
                    }
                    count++;
                }
                // The entry is matched by name among real entries only; with duplicate names the
                // first match goes. Removing it and appending a fresh placeholder keeps the slot
                // count unchanged and the remaining real entries contiguous.
                for (int i = 0; i < count; i++)
                {
                    if (viewModel.GroupItemOrders[i].Name == viewModel.GroupSets[SearchDest].Name)
                    {
                        viewModel.GroupItemOrders.RemoveAt(i);
                        viewModel.GroupItemOrders.Add(new());
                        break;
                    }
                }
            }
            // After either branch the real entries are counted again and published as GroupCount
            // before flags and numbers are rebuilt.
            int filledCount = 0;
            for (int i = 0; i < viewModel.GroupItemOrders.Count; i++)
            {
                if (viewModel.GroupItemOrders[i].IsSpace)
                {
                    break;
                }
                filledCount++;
            }
            viewModel.GroupCount = filledCount;
            for (int i = 0; i < filledCount; i++)
            {
                viewModel.GroupItemOrders[i].Top = false;
                viewModel.GroupItemOrders[i].Btm = false;
                if (i == 0)
                {
                    viewModel.GroupItemOrders[i].Top = true;
                }
                if (i == filledCount - 1)
                {
                    viewModel.GroupItemOrders[i].Btm = true;
                }
            }
            for (int i = 0; i < viewModel.GroupItemOrders.Count; i++)
            {
                viewModel.GroupItemOrders[i].Num = (i + 1).ToString();
            }
        }

        /// <summary>
        /// Walks up from the element's parent, not the element itself, until a node's runtime type
        /// equals T exactly; a derived type such as ListBox does not match ItemsControl. Returns
        /// default, null for reference types, on reaching the root.
        /// </summary>
        private static T SearchParentItem<T>(FrameworkElement startElement)
        {
            System.Type searchType = typeof(T);
            DependencyObject parent = startElement;
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
                if (parent == null)
                {
                    return default;
                }
            } while (!parent.GetType().Equals(searchType));
            // Boxing through object lets the generic cast compile without a class constraint on T.
            return (T)(object)parent;
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // All window commands are always enabled.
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

        private void XGroupSettingWindow_SourceInitialized(object sender, System.EventArgs e)
        {
            // The window stays transparent from handle creation until ContentRendered, so its
            // first layout is not shown while sizes settle.
            Opacity = 0;
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);
        }

        private void ScrollViewerItem_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Tag records the scroll position: "Up" at the top, "Down" at the bottom, null in
            // between. The top test runs first, so content that needs no scrolling (offset 0,
            // ScrollableHeight 0) reads "Up".
            if (ScrollViewerItem.VerticalOffset == 0)
            {
                ScrollViewerItem.Tag = "Up";
                return;
            }
            if (ScrollViewerItem.VerticalOffset == ScrollViewerItem.ScrollableHeight)
            {
                ScrollViewerItem.Tag = "Down";
                return;
            }
            ScrollViewerItem.Tag = null;
            return;
        }

        private void XGroupSettingWindow_ContentRendered(object sender, System.EventArgs e)
        {
            // The width laid out for the first render becomes the minimum, so the user can widen
            // but not narrow the window.
            MinWidth = Width;
            Opacity = 1;
        }
    }
}
