/*
 * Backs the equalizer window. It keeps one gain value per band in SEqs, reads the current band
 * gains from the first LA1 device, copies them to the other devices, and sends each slider change
 * to every device in parallel. Create builds the object and wires its commands, and
 * InitializeCommunication then loads the device values. Activity blocks commands while device
 * calls run, and gives focus back when they finish. Names of failed devices are collected and
 * reported together in one error dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenneFen.Model;
using FenneFen.Model.DanteControl;
using FenneFen.View;
using System.Threading.Tasks;

namespace FenneFen.ViewModel
{
    /// <summary>
    /// View model for EQWindow
    /// </summary>
    class EQWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Function to occur when a property value is set
        /// </summary>
        /// <param name="PropertyName">Name of the property</param>
        private void RaisePropertyChanged([CallerMemberName] string? PropertyName = null)
        {
            // With no subscribers the event is null, so raising it does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        /// <summary>
        /// Collections for SEq
        /// </summary>
        public ObservableCollection<double> SEqs { get; set; }

        /// <summary>
        /// LA1Device class list
        /// </summary>
        private List<LA1Device> Devices;
        /// <summary>
        /// Equalizer setting window
        /// </summary>
        private EQWindow EQWindowObj;
        /// <summary>
        /// Dragging state of each slider thumb
        /// </summary>
        private List<bool> SliderThumbDragging;
        /// <summary>
        /// Command to set done
        /// </summary>
        public ICommand ButtonDone { get; set; }
        /// <summary>
        /// Command for revert operations
        /// </summary>
        public ICommand ButtonRevert { get; set; }
        /// <summary>
        /// Command for close
        /// </summary>
        public ICommand ClosingCommand { get; set; }
        /// <summary>
        /// Command for EQ setting
        /// </summary>
        public ICommand EQSettingCommand { get; set; }
        /// <summary>
        /// Command for slider drag started
        /// </summary>
        public ICommand SliderDragStarted { get; set; }
        /// <summary>
        /// Command for slider drag completed
        /// </summary>
        public ICommand SliderDragCompleted { get; set; }

        /// <summary>
        /// Variable for (Global scale coefficient for window width and height)
        /// </summary>
        private double _WScale;
        /// <summary>
        /// Global scale coefficient for window width and height
        /// </summary>
        public double WScale
        {
            get => _WScale;
            set
            {
                if (_WScale != value)
                {
                    _WScale = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Variable to control window availability
        /// </summary>
        private bool _Activity;
        /// <summary>
        /// Window control availability
        /// </summary>
        public bool Activity
        {
            get => _Activity;
            set
            {
                if (_Activity != value)
                {
                    _Activity = value;
                    RaisePropertyChanged();
                    // When controls are enabled again, the control that EQSettingCommand saved
                    // before disabling them gets focus back. The reference is then cleared, so it
                    // is used only once.
                    if (Activity)
                    {
                        if (FocusObj is not null)
                        {
                            FocusObj.Focus();
                            FocusObj = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Class of control to focus
        /// </summary>
        private Control? FocusObj;

        /// <summary>
        /// Variable to control screen display availability
        /// </summary>
        private bool _Processing;
        /// <summary>
        /// Screen display availability
        /// </summary>
        public bool Processing
        {
            get => _Processing;
            set
            {
                if (_Processing != value)
                {
                    _Processing = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Generate and initialize equalizer setting window
        /// </summary>
        /// <param name="Devices">List of LA1 devices</param>
        /// <param name="WScale">Global scale coefficient for window width and height</param>
        /// <returns>EQWindowViewModel class</returns>
        public static EQWindowViewModel Create(List<LA1Device> Devices, double WScale, EQWindow EQWindowObj)
        {
            EQWindowViewModel obj = new EQWindowViewModel();
            // Returns null when Initialize gives any code other than AUD_SUCCESS, so callers must
            // check for null.
            if (obj.Initialize(Devices, WScale, EQWindowObj) != DapiErrorCode.AUD_SUCCESS)
            {
                return null;
            }
            return obj;
        }

        /// <summary>
        /// Initialization of equalizer setting window
        /// </summary>
        /// <param name="Devices">List of LA1 devices</param>
        /// <param name="WScale">Global scale coefficient for window width and height</param>
        private DapiErrorCode Initialize(List<LA1Device> Devices, double WScale, EQWindow EQWindowObj)
        {
            //Command to set done
            ButtonDone = new CommandActionWindow(async x =>
            {
                // The command parameter must be the EQ window; any other parameter does nothing.
                if (x is not EQWindow Obj) { return; }

                // Disabling the window also blocks EQSettingCommand, which returns early while
                // Activity is false, so no band write overlaps these device calls.
                Activity = false;

                // One slot per device, filled with success first. Each parallel iteration then
                // writes only its own index, and the list never grows while threads use it, so
                // results line up with Devices by position.
                List<DapiErrorCode> ErrorCodes = new List<DapiErrorCode>();
                foreach (var Device in Devices)
                {
                    ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                }

                await Task.Run(() =>
                {
                    // Index is the device's position in Devices; for example, the third device
                    // writes ErrorCodes[2].
                    Parallel.ForEach(Devices, (Device, State, Index) =>
                    {
                        // Passing EQSettingApply keeps the edited EQ on every device; Revert and closing
                        // pass EQSettingRevert instead.
                        ErrorCodes[(int)Index] = Device.Dante.SetVendorEQSetting(Constant.EQSettingApply);
                    });
                });

                var DeviceNames = new List<string>();
                DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                // Collects the name of every failed device. ErrorCode ends as the code of the last
                // failure in list order, and it picks the dialog text: AUD_ERR_FAULT shows the
                // setup-failed message, any other code the communication message.
                for (int i = 0; i < Devices.Count; i++)
                {
                    if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                    {
                        DeviceNames.Add(Devices[i].Dante.DeviceName);
                        ErrorCode = ErrorCodes[i];
                    }
                }
                if (DeviceNames.Count > 0)
                {
                    ErrorMessage.ShowCommunicationError(DeviceNames, WScale, Obj, ErrorCode);
                }

                // The window closes whether or not a device failed. The error dialog is modal, so
                // closing waits until the user dismisses it.
                x.Close();
            });

            //Command for revert operations
            ButtonRevert = new CommandActionWindow(async x =>
            {
                if (x is not EQWindow Obj) { return; }

                Activity = false;

                List<DapiErrorCode> ErrorCodes = new List<DapiErrorCode>();
                foreach (var Device in Devices)
                {
                    ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                }

                await Task.Run(() =>
                {
                    Parallel.ForEach(Devices, (Device, State, Index) =>
                    {
                        // Same flow as ButtonDone, except that it sends EQSettingRevert.
                        ErrorCodes[(int)Index] = Device.Dante.SetVendorEQSetting(Constant.EQSettingRevert);
                    });
                });

                var DeviceNames = new List<string>();
                DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                for (int i = 0; i < Devices.Count; i++)
                {
                    if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                    {
                        DeviceNames.Add(Devices[i].Dante.DeviceName);
                        ErrorCode = ErrorCodes[i];
                    }
                }

                if (DeviceNames.Count > 0)
                {
                    ErrorMessage.ShowCommunicationError(DeviceNames, WScale, Obj, ErrorCode);
                }

                x.Close();

            });

            //Command for close
            ClosingCommand = new CommandActionObj(async x =>
            {
                // Runs when the window is closing. It sends the same revert as ButtonRevert before
                // closing the window.
                if (x is not EQWindow Obj) { return; }

                Activity = false;

                List<DapiErrorCode> ErrorCodes = new List<DapiErrorCode>();
                foreach (var Device in Devices)
                {
                    ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                }

                await Task.Run(() =>
                {
                    Parallel.ForEach(Devices, (Device, State, Index) =>
                    {
                        ErrorCodes[(int)Index] = Device.Dante.SetVendorEQSetting(Constant.EQSettingRevert);
                    });
                });

                var DeviceNames = new List<string>();
                DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                for (int i = 0; i < Devices.Count; i++)
                {
                    if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                    {
                        DeviceNames.Add(Devices[i].Dante.DeviceName);
                        ErrorCode = ErrorCodes[i];
                    }
                }

                if (DeviceNames.Count > 0)
                {
                    ErrorMessage.ShowCommunicationError(DeviceNames, WScale, Obj, ErrorCode);
                }
                Obj.Close();

            });

            //Command for EQ setting
            EQSettingCommand = new CommandActionObj(async x =>
            {
                // Ignored while another device call runs, when the parameter is not a string, when
                // it is not a number, or when the band is at or past the band count.
                if (!Activity) { return; }
                if (x is not string) { return; }

                if (!int.TryParse((string)x, out int Band)) { return; }
                if (Band >= SliderThumbDragging.Count) { return; }
                // While the band's thumb is being dragged nothing is sent; SliderDragCompleted
                // sends the final value once.
                if (SliderThumbDragging[Band]) { return; }

                // Saves the focused control so the Activity setter can restore it when the window
                // is enabled again at the end.
                FocusObj = FocusManager.GetFocusedElement(EQWindowObj) as Control;

                Activity = false;
                // The slider value is sent in tenths; for example, SEqs[2] = -3.5 gives -35 for
                // band 2.
                sbyte EQByte = (sbyte)Math.Round(SEqs[Band] * 10, 1);

                List<DapiErrorCode> ErrorCodes = new List<DapiErrorCode>();
                foreach (var Device in Devices)
                {
                    ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                }

                await Task.Run(() =>
                {
                    Parallel.ForEach(Devices, (Device, State, Index) =>
                    {
                        // Every device receives the same band and value.
                        ErrorCodes[(int)Index] = Device.Dante.SetVendorEQValue((byte)Band, EQByte);
                    });
                });

                var DeviceNames = new List<string>();
                DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                for (int i = 0; i < Devices.Count; i++)
                {
                    if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                    {
                        DeviceNames.Add(Devices[i].Dante.DeviceName);
                        ErrorCode = ErrorCodes[i];
                    }
                }

                if (DeviceNames.Count > 0)
                {
                    // The dialog is owned by the stored window, because this command's parameter
                    // is the band string and not a window.
                    ErrorMessage.ShowCommunicationError(DeviceNames, WScale, EQWindowObj, ErrorCode);
                }


                // Controls are enabled again even if devices failed, unlike the other commands,
                // which close the window.
                Activity = true;

            });

            //Command for slider drag started
            SliderDragStarted = new CommandActionObj(x =>
            {
                if (x is not string) { return; }

                if (!int.TryParse((string)x, out int Band)) { return; }
                if (Band >= SliderThumbDragging.Count) { return; }

                // Marks the band as dragging, so EQSettingCommand skips it until the drag ends.
                SliderThumbDragging[Band] = true;
            });

            //Command for slider drag completed
            SliderDragCompleted = new CommandActionObj(x =>
            {
                if (x is not string) { return; }

                if (!int.TryParse((string)x, out int Band)) { return; }
                if (Band >= SliderThumbDragging.Count) { return; }

                // The flag is cleared before Execute; otherwise the dragging check would drop the
                // final value.
                SliderThumbDragging[Band] = false;

                EQSettingCommand.Execute(x);
                
            });


            // Processing stays true until InitializeCommunication finishes loading device values.
            Processing = true;

            this.Devices = Devices;

            this.WScale = WScale;
            Activity = true;
            this.EQWindowObj = EQWindowObj;

            // Both lists get Constant.EQFreqCounts entries, indexed by band. SEqs holds zeros
            // until the device values are read.
            SliderThumbDragging = new List<bool>();

            SEqs = new ObservableCollection<double>();
            for(int i = 0; i < Constant.EQFreqCounts; i ++)
            {
                SEqs.Add(0);
                SliderThumbDragging.Add(false);
            }

            return DapiErrorCode.AUD_SUCCESS;
        }

        /// <summary>
        /// Processing associated with EQ setting
        /// </summary>
        public async Task<DapiErrorCode> InitializeCommunication(Window WindowObj)
        {
            Processing = true;
            // Buffer for one signed byte per band, filled by the first device.
            sbyte[] EQByteArray = new sbyte[Constant.EQFreqCounts];

            DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
            await Task.Run(() =>
            {
                // The first device is the reference, so Devices must hold at least one entry.
                ErrorCode = Devices[0].Dante.GetVendorEQValue(EQByteArray);
            });


            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
            {
                ErrorMessage.ShowCommunicationError(new List<string>() { Devices[0].Dante.DeviceName }, WScale, WindowObj, ErrorCode);
            }
            else
            {
                for (int i = 0; i < Constant.EQFreqCounts; i++)
                {
                    // Converts tenths to display units; for example, -35 becomes -3.5.
                    SEqs[i] = EQByteArray[i] / 10D;
                }

                // With two or more devices, the first device's values are copied to all the others
                // so every device matches the sliders.
                if (Devices.Count >= 2)
                {
                    List<DapiErrorCode> ErrorCodes = new List<DapiErrorCode>();
                    for (int i = 0; i < Devices.Count; i++)
                    {
                        ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                    }

                    await Task.Run(() =>
                    {
                        Parallel.ForEach(Devices, (Device, State, Index) =>
                        {
                            // The first device already holds these values, so it is skipped and
                            // its slot stays at success.
                            if (Index < 1)
                            {
                                return;
                            }

                            ErrorCodes[(int)Index] = Device.Dante.SetVendorEQValueAll(EQByteArray);

                        });
                    });

                    var DeviceNames = new List<string>();
                    DapiErrorCode DispError = DapiErrorCode.AUD_SUCCESS;
                    // Starts at 1 to match the skipped first device.
                    for (int i = 1; i < Devices.Count; i++)
                    {
                        if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                        {
                            DeviceNames.Add(Devices[i].Dante.DeviceName);
                            DispError = ErrorCodes[i];
                            // ErrorCode is updated as well, so the caller sees the failure even
                            // though the first read succeeded.
                            ErrorCode = ErrorCodes[i];
                        }
                    }
                    if (DeviceNames.Count > 0)
                    {
                        ErrorMessage.ShowCommunicationError(DeviceNames, WScale, WindowObj, DispError);
                    }
                }
            }

            // Processing is lowered in both the failure branch and the success branch.
            Processing = false;

            // AUD_SUCCESS only if the read and every copy succeeded. Otherwise this is the read
            // error, or the code of the last device whose copy failed.
            return ErrorCode;
        }
    }
}
