/*
 * Edits a WPF window's native style bits through user32 GetWindowLong/SetWindowLong to remove
 * caption buttons, and supplies a window-procedure hook that swallows Alt+F4. The style methods
 * need a native handle, so they belong in SourceInitialized handlers; WndProc only acts once it is
 * added as an HwndSource hook.
 */
namespace FenneFen.View
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;

    public class WindowCtrl
    {
        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x10000;
        public const int WS_MINIMIZEBOX = 0x20000;
        public const int WS_SYSMENU = 0x80000;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int VK_F4 = 0x73;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        public static void Window_SourceInitialized_Max(object sender, EventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper((Window)sender).Handle;
            int value = GetWindowLong(hwnd, GWL_STYLE);
            // Reads the current style and clears only the maximize bit, leaving the rest intact;
            // for example 0x16CF0000 & ~0x10000 gives 0x16CE0000.
            SetWindowLong(hwnd, GWL_STYLE, (value & ~WS_MAXIMIZEBOX));
        }

        public static void Window_SourceInitialized_MaxMin(object sender, EventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper((Window)sender).Handle;
            int value = GetWindowLong(hwnd, GWL_STYLE);
            SetWindowLong(hwnd, GWL_STYLE, (value & ~(WS_MAXIMIZEBOX | WS_MINIMIZEBOX)));
        }

        public static void Window_SourceInitialized_MaxMinSys(object sender, EventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper((Window)sender).Handle;
            int value = GetWindowLong(hwnd, GWL_STYLE);
            // Clearing WS_SYSMENU also removes the system menu and the close button from the
            // caption.
            SetWindowLong(hwnd, GWL_STYLE, (value & ~(WS_MAXIMIZEBOX | WS_MINIMIZEBOX | WS_SYSMENU)));
        }

        public static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Alt+F4 arrives as WM_SYSKEYDOWN with wParam VK_F4; setting handled stops default
            // processing, so the keyboard shortcut no longer closes the window.
            if(msg == WM_SYSKEYDOWN && wParam.ToInt32() == VK_F4)
            {
                handled = true;
            }
            return IntPtr.Zero;
        }
    }
}
