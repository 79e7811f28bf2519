using FenneFen.Model.DanteControl;
using FenneFen.Properties;
using FenneFen.View;
using System.Collections.Generic;
using System.Windows;

namespace FenneFen.ViewModel
{
    public static class ErrorMessage
    {

        public static void ShowCommunicationError(List<string> DeviceNames, double WScale, Window WindowObj, DapiErrorCode ErrorCode)
        {
            // Only AUD_ERR_FAULT shows the setup-failed text; every other code, including success,
            // shows the communication-failed text.
            if (ErrorCode == DapiErrorCode.AUD_ERR_FAULT)
            {
                // The window is owned by the caller and opened modally, so the caller waits here
                // until the user dismisses it.
                ErrorWindow Obj = new ErrorWindow(new ErrorWindowViewModel(DeviceNames, WScale, Resources.Setup_failed_))
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = WindowObj
                };
                if (Obj is null) { return; }
                Obj.ShowDialog();
            }
            else
            {
                ErrorWindow Obj = new ErrorWindow(new ErrorWindowViewModel(DeviceNames, WScale, Resources.Failed_to_communicate_with_the_device_))
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = WindowObj
                };
                if (Obj is null) { return; }
                Obj.ShowDialog();
            }
        }

        /// <summary>
        /// Show device lock error
        /// </summary>
        /// <param name="DeviceNames">List of device names with device lock error</param>
        public static void ShowDeviceLockError(List<string> DeviceNames, double WScale, Window WindowObj)
        {
            // Shows which devices refused the change, in a modal dialog centered on the owning
            // window.
            ErrorWindow Obj = new ErrorWindow(new ErrorWindowViewModel(DeviceNames, WScale, Resources.Cannot_change_device_settings_))
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = WindowObj
            };
            if (Obj is null) { return; }
            Obj.ShowDialog();
        }
        /// <summary>
        /// Show error for Beam Setting conditions do not correspond to the number of groups
        /// </summary>
        /// <param name="WScale">Global scale coefficient for window width and height</param>
        /// <param name="WindowObj">Window</param>
        public static void ShowErrorSettingConditionsDoNotCorrespondToTheNumberOfGroups(double WScale, Window WindowObj)
        {
            MessageOkWindow.ShowDialog(Resources.Beam_Setting_conditions_do_not_correspond_to_the_number_of_groups_, WScale, WindowObj);
        }
        /// <summary>
        /// Show error for Beam Data is incompatible
        /// </summary>
        /// <param name="WScale">Global scale coefficient for window width and height</param>
        /// <param name="WindowObj">Window</param>
        public static void ShowErrorDataIsIncompatible(double WScale, Window WindowObj)
        {
            MessageOkWindow.ShowDialog(Resources.Beam_Data_is_incompatible_, WScale, WindowObj);
        }
        /// <summary>
        /// Show error for Beam Set value is incompatible
        /// </summary>
        /// <param name="WScale">Global scale coefficient for window width and height</param>
        /// <param name="WindowObj">Window</param>
        public static void ShowErrorSetValueIsIncompatible(double WScale, Window WindowObj)
        {
            MessageOkWindow.ShowDialog(Resources.Set_value_is_incompatible_, WScale, WindowObj);
        }
    }
}
