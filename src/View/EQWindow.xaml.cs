/*
 * Builds and runs an EQ window for a list of LA1Device objects. The static factory builds the XAML
 * content, picks a font by culture, creates and binds the view model, then scales the size limits
 * by WScale and clamps them to the main window's screen. After the first render it starts device
 * communication through the view model and closes itself on any failure. The 24 slider drag
 * handlers only forward a one-based slider number to view model commands. Scroll-edge tagging,
 * thumb key filtering and Win32 window constants with GetWindowLong/SetWindowLong imports make up
 * the rest.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

using FenneFen.ViewModel;
using FenneFen.Model;
using FenneFen.Model.DanteControl;

namespace FenneFen.View
{
    /// <summary>
    /// EQWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EQWindow : Window
    {
        /// <summary>
        /// Assigned once in Initialize; Create treats a null value here as a failed build and
        /// returns no window.
        /// </summary>
        private EQWindowViewModel ViewModel;

        /// <summary>
        /// Callers must null-check the result: the window object is built and its XAML loaded even
        /// on failure, but when EQWindowViewModel.Create returns null the window is discarded and
        /// null comes back instead.
        /// </summary>
        public static EQWindow Create(List<LA1Device> Devices, double WScale)
        {
            EQWindow NewWindow = new EQWindow();
            NewWindow.Initialize(Devices, WScale);
            if (NewWindow.ViewModel == null)
            {
                return null;
            }
            return NewWindow;
        }

        private void Initialize(List<LA1Device> Devices, double WScale)
        {
            // Must run first: FindResource and the Width/Height/Min/Max values scaled below all
            // come from the loaded XAML.
            InitializeComponent();

            //工作线程 当前区域 名称
            if (Thread.CurrentThread.CurrentCulture.Name.Equals("zh-CN"))
            {
                /**设置字体 */
                FontFamily = (FontFamily)FindResource("Dfhei5");
            }
            else
            {
                // Only an exact "zh-CN" culture name takes the Dfhei5 branch; any other culture,
                // other Chinese ones included, lands here. FindResource throws if the key is
                // missing from the resources.
                FontFamily = (FontFamily)FindResource("SstUI");
            }

            // The view model is handed this window as well as the devices and scale, and becomes
            // the binding source for every XAML binding.
            ViewModel = EQWindowViewModel.Create(Devices, WScale, this);
            DataContext = ViewModel;
            SliderBarMouseLeftDown = false;

            // Scales the XAML sizes in place, e.g. a XAML Width of 800 with WScale 1.5 becomes
            // 1200; calling Initialize twice would compound the scaling.
            Width *= WScale;
            Height *= WScale;
            MinWidth *= WScale;
            MinHeight *= WScale;

            // The screen is looked up from the application's main window, so this window's limits
            // follow whichever monitor that window is on.
            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(Application.Current.MainWindow);
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(windowInteropHelper.Handle);

            // MaxWidth is scaled, then capped at the working area, e.g. 1000 × 2 = 2000 on a
            // 1920-wide working area gives 1920. MaxHeight ignores its XAML value and is set
            // straight to the working-area height.
            MaxWidth *= WScale;
            if (screen.WorkingArea.Width < MaxWidth)
            {
                MaxWidth = screen.WorkingArea.Width;
            }
            MaxHeight = screen.WorkingArea.Height;
        }

        /** 调用InitializeCommunication初始化功能函数 */
        private async void Window_ContentRendered(object sender, EventArgs e)
        { 
            // Communication starts only after the first render, so the window is already visible;
            // any result other than AUD_SUCCESS closes it again.
            if (await ViewModel.InitializeCommunication(this) != DapiErrorCode.AUD_SUCCESS)
            {
                Close();
            }
        }

        /** 最大化最小化还原等窗口操作 */
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = true; }
        /// <summary>
        /// The four numbered handlers map in turn to minimize, restore, maximize and close; the
        /// numbers only tie them to their XAML command bindings, and CanExecute above enables all
        /// of them unconditionally.
        /// </summary>
        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MinimizeWindow(this); }
        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e) { SystemCommands.RestoreWindow(this); }
        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MaximizeWindow(this); }
        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e) { SystemCommands.CloseWindow(this); }


        /// <summary>
        /// Each slider's DragStarted handler passes its one-based index as a string parameter;
        /// adding a slider needs a new handler here plus its XAML wiring.
        /// </summary>
        private void SliderDragStarted1(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("1"); }
        private void SliderDragStarted2(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("2"); }
        private void SliderDragStarted3(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("3"); }
        private void SliderDragStarted4(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("4"); }
        private void SliderDragStarted5(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("5"); }
        private void SliderDragStarted6(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("6"); }
        private void SliderDragStarted7(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("7"); }
        private void SliderDragStarted8(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("8"); }
        private void SliderDragStarted9(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("9"); }
        private void SliderDragStarted10(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("10"); }
        private void SliderDragStarted11(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("11"); }
        private void SliderDragStarted12(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("12"); }
        private void SliderDragStarted13(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("13"); }
        private void SliderDragStarted14(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("14"); }
        private void SliderDragStarted15(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("15"); }
        private void SliderDragStarted16(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("16"); }
        private void SliderDragStarted17(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("17"); }
        private void SliderDragStarted18(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("18"); }
        private void SliderDragStarted19(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("19"); }
        private void SliderDragStarted20(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("20"); }
        private void SliderDragStarted21(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("21"); }
        private void SliderDragStarted22(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("22"); }
        private void SliderDragStarted23(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("23"); }
        private void SliderDragStarted24(object sender, DragStartedEventArgs e) { ViewModel.SliderDragStarted.Execute("24"); }

        /// <summary>
        /// DragCompleted counterparts with the same numbering, so a drag on slider n sends "n" to
        /// SliderDragStarted and then the same "n" to SliderDragCompleted.
        /// </summary>
        private void SliderDragCompleted1(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("1"); }
        private void SliderDragCompleted2(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("2"); }
        private void SliderDragCompleted3(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("3"); }
        private void SliderDragCompleted4(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("4"); }
        private void SliderDragCompleted5(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("5"); }
        private void SliderDragCompleted6(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("6"); }
        private void SliderDragCompleted7(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("7"); }
        private void SliderDragCompleted8(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("8"); }
        private void SliderDragCompleted9(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("9"); }
        private void SliderDragCompleted10(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("10"); }
        private void SliderDragCompleted11(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("11"); }
        private void SliderDragCompleted12(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("12"); }
        private void SliderDragCompleted13(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("13"); }
        private void SliderDragCompleted14(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("14"); }
        private void SliderDragCompleted15(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("15"); }
        private void SliderDragCompleted16(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("16"); }
        private void SliderDragCompleted17(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("17"); }
        private void SliderDragCompleted18(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("18"); }
        private void SliderDragCompleted19(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("19"); }
        private void SliderDragCompleted20(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("20"); }
        private void SliderDragCompleted21(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("21"); }
        private void SliderDragCompleted22(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("22"); }
        private void SliderDragCompleted23(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("23"); }
        private void SliderDragCompleted24(object sender, DragCompletedEventArgs e) { ViewModel.SliderDragCompleted.Execute("24"); }

        /// <summary>
        /// 窗口初始化
        /// </summary>
        /// <param name="sender">Eventsender</param>
        /// <param name="e">参数</param>
        private void XEQWindow_SourceInitialized(object sender, EventArgs e)
        {
            // Hands source-initialized handling to WindowCtrl.Window_SourceInitialized_MaxMin with
            // the unchanged sender and args; this event is the first point where the window has a
            // Win32 handle.
            WindowCtrl.Window_SourceInitialized_MaxMin(sender, e);
        }

        /// <summary>
        /// Tags the scroll viewer "Up" at the top, "Down" at the bottom and null in between, so
        /// XAML triggers can react to the Tag value. Offsets are compared as exact doubles.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //判断是否滚动到顶部或者底部
            if (this.ScrollViewerItem.VerticalOffset == 0)
            {
                // Content that does not scroll has offset 0 and ScrollableHeight 0; this first
                // branch wins, so such content is always tagged "Up", never "Down".
                this.ScrollViewerItem.Tag = "Up";
            }
            else if (this.ScrollViewerItem.VerticalOffset == this.ScrollViewerItem.ScrollableHeight)
            {
                this.ScrollViewerItem.Tag = "Down";
            }
            else
            {
                this.ScrollViewerItem.Tag = null;
            }
        }

        /// <summary>
        /// Starts false in Initialize and becomes true on a preview left-button press over the
        /// track.
        /// </summary>
        private bool SliderBarMouseLeftDown;

        /// <summary>
        /// Preview events tunnel from the window down, so this runs before the track itself handles
        /// the press.
        /// </summary>
        private void TrackUpDown_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SliderBarMouseLeftDown = true;
        }

        /// <summary>
        /// Marking these keys handled during the tunneling preview stops the slider from acting on
        /// Page Up/Down, Home, End, Left and Right; Up, Down and all other keys still pass through.
        /// </summary>
        private void Thumb_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.PageUp || e.Key == Key.PageDown || e.Key == Key.Home || e.Key == Key.End ||
                e.Key == Key.Right || e.Key == Key.Left)
            {
                e.Handled = true;
                return;
            }
        }


        /// <summary>
        /// Values match the Win32 message identifiers WM_SIZE, WM_NCCALCSIZE and WM_NCHITTEST.
        /// </summary>
        public enum Win32WindowMessages : int
        {
            WM_SIZE = 0x0005,
            WM_NCCALCSIZE = 0x0083,
            WM_NCHITTEST = 0x0084
        }

        /// <summary>
        /// Values match the wParam codes Win32 sends with WM_SIZE to say how the window changed
        /// size.
        /// </summary>
        public enum Win32ResizeMode : int
        {
            SIZE_RESTORED = 0,
            SIZE_MINIMIZED = 1,
            SIZE_MAXIMIZED = 2,
            SIZE_MAXSHOW = 3,
            SIZE_MAXHIDE = 4
        }

        /// <summary>
        /// The nIndex argument takes a Win32GetWindowLongIndex value cast to int; the style read
        /// comes back as a plain int to combine with Win32WindowStyles.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "SetWindowLong")]
        public static extern bool SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Negative byte offsets Win32 uses to select a window attribute, e.g. GWL_STYLE (-16) for
        /// the style bits.
        /// </summary>
        public enum Win32GetWindowLongIndex : int
        {
            GWL_WNDPROC = -4,
            GWL_HINSTANCE = -6,
            GWL_HWNDPARENT = -8,
            GWL_ID = -12,
            GWL_STYLE = -16,
            GWL_EXSTYLE = -20,
            GWL_USERDATA = -21
        }

        /// <summary>
        /// Several names share a value, so Flags formatting may print either: MINIMIZEBOX equals
        /// GROUP, MAXIMIZEBOX equals TABSTOP, TILED equals OVERLAPPED, ICONIC equals MINIMIZE and
        /// SIZEBOX equals THICKFRAME. WS_POPUP needs unchecked because 0x80000000 exceeds
        /// int.MaxValue. Composites check out: OVERLAPPEDWINDOW 0x00CF0000 = CAPTION 0x00C00000 +
        /// SYSMENU 0x00080000 + THICKFRAME 0x00040000 + MINIMIZEBOX 0x00020000 + MAXIMIZEBOX
        /// 0x00010000, and POPUPWINDOW 0x80880000 = POPUP + BORDER + SYSMENU.
        /// </summary>
        [Flags]
        public enum Win32WindowStyles : int
        {
            WS_OVERLAPPED = 0x00000000,
            WS_POPUP = unchecked((int)0x80000000),
            WS_CHILD = 0x40000000,
            WS_MINIMIZE = 0x20000000,
            WS_VISIBLE = 0x10000000,
            WS_DISABLED = 0x08000000,
            WS_CLIPSIBLINGS = 0x04000000,
            WS_CLIPCHILDREN = 0x02000000,
            WS_MAXIMIZE = 0x01000000,
            WS_BORDER = 0x00800000,
            WS_DLGFRAME = 0x00400000,
            WS_VSCROLL = 0x00200000,
            WS_HSCROLL = 0x00100000,
            WS_SYSMENU = 0x00080000,
            WS_THICKFRAME = 0x00040000,
            WS_GROUP = 0x00020000,
            WS_TABSTOP = 0x00010000,
            WS_MINIMIZEBOX = 0x00020000,
            WS_MAXIMIZEBOX = 0x00010000,
            WS_CAPTION = 0x00C00000,
            WS_TILED = 0x00000000,
            WS_ICONIC = 0x20000000,
            WS_SIZEBOX = 0x00040000,
            WS_TILEDWINDOW = 0x00CF0000,
            WS_OVERLAPPEDWINDOW = 0x00CF0000,
            WS_POPUPWINDOW = unchecked((int)0x80880000),
            WS_CHILDWINDOW = 0x40000000
        }
    }
}
