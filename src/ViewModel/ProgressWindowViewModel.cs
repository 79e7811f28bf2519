using FenneFen.Model;
using FenneFen.Properties;
using FenneFen.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace FenneFen.ViewModel
{
    /// <summary>
    /// The firmware update of ProgressWindow: progress, its state and a message, as
    /// ProgressAsyncWindowViewModel holds them.
    /// </summary>
    class ProgressWindowViewModel : ProgressAsyncWindowViewModel
    {
        private readonly List<LA1Device> Devices;
        private readonly string FileName;

        public ProgressWindowViewModel(List<LA1Device> Devices, string FileName, double WScale) : base(WScale)
        {
            this.Devices = Devices;
            this.FileName = FileName;
        }

        /// <summary>
        /// Updates every device with the package file and then shows the result in a dialog owned
        /// by WindowObj. The window closes itself after this returns.
        /// </summary>
        public async Task ExcecUpdate(ProgressWindow WindowObj)
        {
            ProgressState = ProgressBarState.ProgressReady;
            ProgressState = ProgressBarState.ProgressInProgress;

            // Created on the UI thread, so each report is handed back to it.
            var ProgressReporter = new Progress<UploadPackageProgress>(x =>
            {
                Progress = (int)(x.Progress * 100.0f);
            });

            var Updater = new LA1PackageUpdater();
            await Updater.ExecuteAsync(FileName, Devices, ProgressReporter, CancellationToken.None);

            switch (Updater.ErrorCode)
            {
                case PackageErrorCodeEnum.SUCCESS:
                    Progress = 100;
                    ProgressState = ProgressBarState.ProgressCompleted;
                    Message = Resources.Update_completed_;
                    break;
                case PackageErrorCodeEnum.UPDATE_UNNECESSARY:
                    ProgressState = ProgressBarState.ProgressWarning;
                    Message = Resources.Update_is_unnecessary_;
                    break;
                case PackageErrorCodeEnum.FILE_INCOMPATIBLE:
                    ProgressState = ProgressBarState.ProgressError;
                    Message = Resources.Update_file_is_incompatible_;
                    break;
                default:
                    ProgressState = ProgressBarState.ProgressError;
                    Message = Resources.__update_failed_;
                    break;
            }

            // The final state stays on screen for 1 s before the result dialog opens.
            await Task.Delay(1000);

            if (Updater.ErrorCode == PackageErrorCodeEnum.UPDATE_FAILED)
            {
                // The devices that did not end with SUCCESS are listed by name, as ErrorMessage
                // lists them.
                List<string> DeviceNames = Devices.Where(x => x.UpdateErrorCode != LA1DeviceUpdateError.SUCCESS).Select(x => x.Dante.DeviceName).ToList();
                ErrorWindow Obj = new ErrorWindow(new ErrorWindowViewModel(DeviceNames, WScale, Resources.__update_failed_))
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = WindowObj
                };
                Obj.ShowDialog();
            }
            else
            {
                MessageOkWindow.ShowDialog(Message, WScale, WindowObj);
            }
        }
    }
}
