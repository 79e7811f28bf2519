using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;

namespace FenneFen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Object name used for mutual exclusion
        /// </summary>
        private static readonly string mutexName = "FenneFenMutex";
        /// <summary>
        /// Object for mutual exclusion
        /// </summary>
        private static readonly Mutex mutex = new Mutex(false, mutexName);
        /// <summary>
        /// Flag for having a handle
        /// </summary>
        private static bool hasHandle = false;
        /// <summary>
        /// Number of threads to add
        /// </summary>
        private const int AddWorkThread = 30;
        /// <summary>
        /// Value to be passed to the API (restore the original window size)
        /// </summary>
        private const int SW_RESTORE = 9;

        /// <summary>
        /// Set to the front of the specified window
        /// </summary>
        /// <param name="hWnd">Window handle</param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Displays the specified window
        /// </summary>
        /// <param name="hWnd">Window handle</param>
        /// <param name="nCmdShow">The specified window is how it is displayed</param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Determines whether the specified window is minimized
        /// </summary>
        /// <param name="hWnd">Window handle</param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Startup process
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Check whether duplicate processes are enabled
            hasHandle = mutex.WaitOne(0,false);

            // WaitOne with a zero timeout never blocks, so a second copy learns at once that
            // another copy holds the named mutex.
            if (!hasHandle)
            {
                // Exit the process because it has already been started
                Shutdown();

                // Get the existing process
                Process prevProcess = GetPreviousProcess();

                // GetPreviousProcess returns null when no other process with the same name runs
                // from the same executable path, so this guard avoids waking a window that does
                // not exist.
                if (prevProcess != null)
                {
                    // Set the previous process to the maximized or front window
                    WakeupWindow(prevProcess.MainWindowHandle);
                }
                // Returning before base.OnStartup keeps this copy from raising the Startup event,
                // so ApplicationStartup never creates a second main window.
                return;
            }

            base.OnStartup(e);
        }

        /// <summary>
        /// End process
        /// </summary>
        /// <param name="e"></param>
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            // ReleaseMutex throws if this thread does not own the mutex, so only the copy that
            // acquired it at startup may release it.
            if (hasHandle)
            {
                // Release the mutex object
                mutex.ReleaseMutex();
            }

            // Close the mutex object
            mutex.Close();
        }

        /// <summary>
        /// Startup process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            int minThread;
            int minIOC;

            // Increase the minimum number of thread to be generated at one time
            ThreadPool.GetMinThreads(out minThread, out minIOC);
            // Raising the pool minimum by 30 lets many blocking device calls start at once instead
            // of waiting for the pool to grow slowly.
            ThreadPool.SetMinThreads(minThread + AddWorkThread, minIOC);

            var mainWindow = new View.MainWindow();
            mainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            mainWindow.Show();
        }

        /// <summary>
        /// Get the previous process
        /// </summary>
        /// <returns>Process</returns>
        public static Process GetPreviousProcess()
        {
            // Get a Process object associated with the running process
            Process curProcess = Process.GetCurrentProcess();

            // Get a Process object associated with the process with the specified process name
            foreach (Process checkProcess in Process.GetProcessesByName(curProcess.ProcessName))
            {
                // Matching on both process id and main module path skips this process and any
                // unrelated program that shares the process name; the path compare ignores case.
                if (checkProcess.Id != curProcess.Id &&
                        String.Compare(
                        checkProcess.MainModule.FileName,
                        curProcess.MainModule.FileName,
                        true) == 0) {
                    return checkProcess;
                }
            }
            return null;
        }

        /// <summary>
        /// Restore the original window size and change it to the front window
        /// </summary>
        /// <param name="hWnd">Window handle</param>
        public static void WakeupWindow(IntPtr hWnd)
        {
            // Restore the original window size when minimized
            if (IsIconic(hWnd))
            {
                // Restoring first is needed because bringing a minimized window to the front would
                // leave it minimized.
                ShowWindowAsync(hWnd, SW_RESTORE);
            }

            // Set the process to the front window.
            SetForegroundWindow(hWnd);
        }
    }
}
