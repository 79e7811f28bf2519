/*
 * View model for a window that lists the transmit channels of all discovered devices and
 * subscribes a set of receiving devices to the one the user picks. OpenWindow fills the row list
 * from DeviceManager, with LA1 devices first and then the others, up to MaxDanteTxChannelCount
 * rows, while a progress window is shown. It then sizes the name columns from the widest measured
 * name. ButtonUpdate does the same after a rediscovery and a detect dialog. ButtonOK checks the
 * chosen transmitter's lock, sets its cast flow and then subscribes the target devices in
 * parallel. The constructor works out the subscription shared by all targets, and each row
 * receives it.
 */
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;
using System;
using System.Threading.Tasks;
using System.Linq;

using FenneFen.Model;
using FenneFen.Model.DanteControl;
using FenneFen.View;

namespace FenneFen.ViewModel
{
    public class SubscriptionWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Supplies the device lists that become rows and TxChNum, which scales the progress steps.
        /// </summary>
        private readonly DeviceManagement DeviceManager;
        /// <summary>
        /// Receiving devices that ButtonOK subscribes. May be null.
        /// </summary>
        private readonly List<LA1Device> Devices;
        /// <summary>
        /// First entry of Devices. Its CurrSRate is passed to every row. It is assigned only when
        /// Devices is non-null and non-empty.
        /// </summary>
        private readonly LA1Device Device;

        /// <summary>
        /// Receive channel subscribed on each target device when ChAll is false.
        /// </summary>
        private readonly string ChName;

        /// <summary>
        /// False while a command is rebuilding the list or applying a subscription, true otherwise.
        /// </summary>
        private bool _Activity;
        /// <summary>
        /// True only while ButtonOK is running.
        /// </summary>
        private bool _Processing;
        /// <summary>
        /// When true, ButtonOK subscribes every receive channel of each target device instead of
        /// only ChName.
        /// </summary>
        private bool _ChAll;
        /// <summary>
        /// Scale passed to the progress, detect and error windows.
        /// </summary>
        private double _WScale;

        /// <summary>
        /// Device-name column width, computed by OpenWindow and ButtonUpdate.
        /// </summary>
        private int _NameWidth;
        /// <summary>
        /// Channel-name column width, computed the same way as NameWidth.
        /// </summary>
        private int _AvNameWidth;
        /// <summary>
        /// Becomes true once any row is selected, either at load or by a radio click.
        /// </summary>
        private bool _ApplyActivity;

        /// <summary>
        /// "channel@device" string shared by every target device, or empty when they differ or
        /// there are none. It is handed to each row and compared in ButtonOK to skip resubscribing.
        /// </summary>
        private readonly string Subscription;

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// The setters below pass explicit names, so CallerMemberName is used only when a caller
        /// omits the argument.
        /// </summary>
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string PropertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        /// <summary>
        /// One row per transmit channel. OpenWindow and ButtonUpdate clear and refill it.
        /// </summary>
        public ObservableCollection<SubscriptionViewModel> SubscriptionViewModels { get; set; }
        public ICommand OpenWindow { get; set; }
        public ICommand ButtonUpdate { get; set; }
        public ICommand ButtonOK { get; set; }
        public ICommand ButtonCancel { get; set; }
        public ICommand ChkRadio { get; set; }
        public bool Activity
        {
            get
            {
                return _Activity;
            }
            set
            {

                if (_Activity != value)
                {
                    _Activity = value;
                    RaisePropertyChanged("Activity");
                }
            }
        }
        public bool Processing
        {
            get
            {
                return _Processing;
            }
            set
            {

                if (_Processing != value)
                {
                    _Processing = value;
                    RaisePropertyChanged("Processing");
                }
            }
        }
        public bool ChAll
        {
            get
            {
                return _ChAll;
            }
            set
            {

                if (_ChAll != value)
                {
                    _ChAll = value;
                    RaisePropertyChanged("ChAll");
                }
            }
        }
        public double WScale
        {
            get
            {
                return _WScale;
            }
            set
            {

                if (_WScale != value)
                {
                    _WScale = value;
                    RaisePropertyChanged("WScale");
                }
            }
        }
        public int NameWidth
        {
            get
            {
                return _NameWidth;
            }
            set
            {

                if (_NameWidth != value)
                {
                    _NameWidth = value;
                    RaisePropertyChanged("NameWidth");
                }
            }
        }
        public int AvNameWidth
        {
            get
            {
                return _AvNameWidth;
            }
            set
            {

                if (_AvNameWidth != value)
                {
                    _AvNameWidth = value;
                    RaisePropertyChanged("AvNameWidth");
                }
            }
        }
        public bool ApplyActivity
        {
            get
            {
                return _ApplyActivity;
            }
            set
            {

                if (_ApplyActivity != value)
                {
                    _ApplyActivity = value;
                    RaisePropertyChanged("ApplyActivity");
                }
            }
        }
        /// <summary>
        /// The command lambdas are created first and read fields that are assigned later in this
        /// constructor. This works because the commands only run after construction has finished.
        /// </summary>
        public SubscriptionWindowViewModel(DeviceManagement DeviceManager, List<LA1Device>? Devices, double WScale, string ChName, bool ChAll, uint ChIndex)
        {
            OpenWindow = new CommandActionWindow(async x =>
            {
                // Does nothing unless the command parameter is the SubscriptionWindow itself.
                if (x is not SubscriptionWindow Obj)
                {
                    return;
                }
                ProgressAsyncWindow Progress = new(this.WScale) { WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Obj };
                if (Progress.DataContext is not ProgressAsyncWindowViewModel ProgressVM)
                {
                    return;
                }

                // Disables the window and clears both activity flags so no other command starts
                // while the rows are rebuilt.
                Obj.IsEnabled = false;
                Activity = false;
                ApplyActivity = false;

                SubscriptionViewModels.Clear();
                double DoubleProgress = 0;

                ProgressVM.ProgressState = ProgressBarState.ProgressReady;

                // The state is Ready before Show and InProgress after it.
                Progress.Show();

                ProgressVM.ProgressState = ProgressBarState.ProgressInProgress;
                bool BackColorGray = false;
                // Rows for each device are added together. Channel == 0 marks a device's first
                // row, and BackColorGray alternates from one device to the next.
                foreach (DanteDevice LA1Device in this.DeviceManager.LA1Devices)
                {
                    uint Channel;
                    // Stops at the device's channel count or when the total row count reaches
                    // MaxDanteTxChannelCount. Once the cap is hit, later devices add no rows but
                    // still toggle the row color.
                    for (Channel = 0; SubscriptionViewModels.Count < Constant.MaxDanteTxChannelCount && Channel < LA1Device.GetNumTxChannels(); Channel++)
                    {
                        LA1Device.GetTxChannelName(Channel, out string ChName);
                        SubscriptionViewModels.Add(new SubscriptionViewModel(LA1Device,
                                                           ChName,
                                                           Channel == 0,
                                                           BackColorGray,
                                                           Device.CurrSRate,
                                                           Subscription));

                        // If the row just built comes up selected, Apply is enabled at once
                        // without waiting for a click.
                        if (SubscriptionViewModels[SubscriptionViewModels.Count - 1].ChkRadio)
                        {
                            ApplyActivity = true;
                        }

                        // Each row adds 100/TxChNum percent. Accumulating the value in a double
                        // keeps truncation from compounding. For example, with TxChNum 40 each row
                        // adds 2.5, so after three rows DoubleProgress is 7.5 and the bar shows 7.
                        DoubleProgress += (1.0 / this.DeviceManager.TxChNum * 100);
                        ProgressVM.Progress = (int)DoubleProgress;

                        // Yields to the dispatcher so the progress bar and the growing list can
                        // render between rows.
                        await Task.Delay(1);
                    }
                    // Toggles once per device, including devices that contributed no rows.
                    if (BackColorGray)
                    {
                        BackColorGray = false;
                    }
                    else
                    {
                        BackColorGray = true;
                    }
                }
                // Non-LA1 devices follow the LA1 ones in the list, and the row color keeps
                // alternating from where the LA1 loop left it.
                foreach (DanteDevice TxDevice in this.DeviceManager.NotLA1Devices)
                {
                    uint Channel;
                    for (Channel = 0; SubscriptionViewModels.Count < Constant.MaxDanteTxChannelCount && Channel < TxDevice.GetNumTxChannels(); Channel++)
                    {
                        TxDevice.GetTxChannelName(Channel, out string ChName);
                        SubscriptionViewModels.Add(new SubscriptionViewModel(TxDevice,
                                                           ChName,
                                                           Channel == 0,
                                                           BackColorGray,
                                                           Device.CurrSRate,
                                                           Subscription));
                        if (SubscriptionViewModels[SubscriptionViewModels.Count - 1].ChkRadio)
                        {
                            ApplyActivity = true;
                        }

                        DoubleProgress += (1.0 / this.DeviceManager.TxChNum * 100);
                        ProgressVM.Progress = (int)DoubleProgress;

                        await Task.Delay(1);
                    }
                    if (BackColorGray)
                    {
                        BackColorGray = false;
                    }
                    else
                    {
                        BackColorGray = true;
                    }
                }

                // The main window's TextWidth block is used only for its font settings, so the
                // measured widths match the text as it is displayed.
                TextBlock? Text = ((MainWindow)System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is MainWindow)).TextWidth;
                if (Text is not null)
                {
                    // The width starts at 160 and rises to the widest measured name plus 41 (1 +
                    // 10 + 30). For example, a name measuring 150.7 gives 150 + 41 = 191, which
                    // replaces 160.
                    int Widths = 160;

                    foreach (var SubscriptionVM in SubscriptionViewModels)
                    {
                        // Measured with a pixelsPerDip of 1, so the width is in device-independent
                        // units.
                        FormattedText ft = new FormattedText(SubscriptionVM.DeviceName,
                            CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            new Typeface(Text.FontFamily, Text.FontStyle, Text.FontWeight, Text.FontStretch),
                            Text.FontSize,
                            Brushes.Black,
                            new NumberSubstitution(),
                            1);

                        if (Widths < (int)ft.Width + 1 + 10 + 30)
                        {
                            Widths = (int)ft.Width + 1 + 10 + 30;
                        }
                    }
                    NameWidth = Widths;
                }

                // Second pass over the channel names, giving AvNameWidth by the same rule.
                if (Text is not null)
                {
                    int Widths = 160;

                    foreach (var SubscriptionVM in SubscriptionViewModels)
                    {
                        FormattedText ft = new FormattedText(SubscriptionVM.ChName,
                            CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            new Typeface(Text.FontFamily, Text.FontStyle, Text.FontWeight, Text.FontStretch),
                            Text.FontSize,
                            Brushes.Black,
                            new NumberSubstitution(),
                            1);

                        if (Widths < (int)ft.Width + 1 + 10 + 30)
                        {
                            Widths = (int)ft.Width + 1 + 10 + 30;
                        }
                    }
                    AvNameWidth = Widths;
                }


                // Forced to 100 because the truncated steps and the row cap can leave the bar
                // short.
                ProgressVM.Progress = 100;
                ProgressVM.ProgressState = ProgressBarState.ProgressCompleted;

                // Keeps the completed state visible for half a second before the progress window
                // closes.
                await Task.Delay(500);
                Obj.IsEnabled = true;
                Progress.Close();
                Activity = true;
            });

            // Same rebuild as OpenWindow, but it first triggers a rediscovery and waits for the
            // detect dialog.
            ButtonUpdate = new CommandActionWindow(async x =>
            {
                if (x is not SubscriptionWindow Obj)
                {
                    return;
                }
                ProgressAsyncWindow Progress = new ProgressAsyncWindow(this.WScale) { WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Obj };
                if (Progress.DataContext is not ProgressAsyncWindowViewModel ProgressVM)
                {
                    return;
                }

                Obj.IsEnabled = false;
                Activity = false;
                ApplyActivity = false;

                SubscriptionViewModels.Clear();
                double DoubleProgress = 0;

                ProgressVM.ProgressState = ProgressBarState.ProgressReady;

                // Triggers the rediscovery before the detect dialog is shown.
                DanteControlDllWrapper.BrowseRediscover();

                DetectWindow Detect = new DetectWindow(new DetectWindowViewModel(this.DeviceManager, this.WScale)) { WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Obj };
                // ShowDialog blocks this handler until the detect window closes, and only then
                // does the progress window appear.
                Detect.ShowDialog();

                Progress.Show();
                ProgressVM.ProgressState = ProgressBarState.ProgressInProgress;

                // Runs WaitLock on a worker thread so the UI stays responsive while it waits.
                await Task.Run(() => this.DeviceManager.WaitLock());

                bool BackColorGray = false;
                foreach (DanteDevice LA1Device in this.DeviceManager.LA1Devices)
                {
                    for (uint Channel = 0; SubscriptionViewModels.Count < Constant.MaxDanteTxChannelCount && Channel < LA1Device.GetNumTxChannels(); Channel++)
                    {
                        LA1Device.GetTxChannelName(Channel, out string ChName);
                        SubscriptionViewModels.Add(new SubscriptionViewModel(LA1Device,
                                                           ChName,
                                                           Channel == 0,
                                                           BackColorGray,
                                                           Device.CurrSRate,
                                                           Subscription));
                        if (SubscriptionViewModels[SubscriptionViewModels.Count - 1].ChkRadio)
                        {
                            ApplyActivity = true;
                        }

                        DoubleProgress += (1.0 / this.DeviceManager.TxChNum * 100);
                        ProgressVM.Progress = (int)DoubleProgress;

                        await Task.Delay(1);
                    }
                    if (BackColorGray)
                    {
                        BackColorGray = false;
                    }
                    else
                    {
                        BackColorGray = true;
                    }
                }
                foreach (DanteDevice TxDevice in this.DeviceManager.NotLA1Devices)
                {
                    for (uint Channel = 0; SubscriptionViewModels.Count < Constant.MaxDanteTxChannelCount && Channel < TxDevice.GetNumTxChannels(); Channel++)
                    {
                        TxDevice.GetTxChannelName(Channel, out string ChName);
                        SubscriptionViewModels.Add(new SubscriptionViewModel(TxDevice,
                                                           ChName,
                                                           Channel == 0,
                                                           BackColorGray,
                                                           Device.CurrSRate,
                                                           Subscription));
                        if (SubscriptionViewModels[SubscriptionViewModels.Count - 1].ChkRadio)
                        {
                            ApplyActivity = true;
                        }

                        DoubleProgress += (1.0 / this.DeviceManager.TxChNum * 100);
                        ProgressVM.Progress = (int)DoubleProgress;

                        await Task.Delay(1);
                    }
                    if (BackColorGray)
                    {
                        BackColorGray = false;
                    }
                    else
                    {
                        BackColorGray = true;
                    }
                }

                TextBlock? Text = ((MainWindow)System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is MainWindow)).TextWidth;
                if (Text is not null)
                {
                    int Widths = 160;

                    foreach (var SubscriptionVM in SubscriptionViewModels)
                    {
                        FormattedText ft = new FormattedText(SubscriptionVM.DeviceName,
                            CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            new Typeface(Text.FontFamily, Text.FontStyle, Text.FontWeight, Text.FontStretch),
                            Text.FontSize,
                            Brushes.Black,
                            new NumberSubstitution(),
                            1);

                        if (Widths < (int)ft.Width + 1 + 10 + 30)
                        {
                            Widths = (int)ft.Width + 1 + 10 + 30;
                        }
                    }
                    NameWidth = Widths;
                }

                if (Text is not null)
                {
                    int Widths = 160;

                    foreach (var SubscriptionVM in SubscriptionViewModels)
                    {
                        FormattedText ft = new FormattedText(SubscriptionVM.ChName,
                            CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            new Typeface(Text.FontFamily, Text.FontStyle, Text.FontWeight, Text.FontStretch),
                            Text.FontSize,
                            Brushes.Black,
                            new NumberSubstitution(),
                            1);

                        if (Widths < (int)ft.Width + 1 + 10 + 30)
                        {
                            Widths = (int)ft.Width + 1 + 10 + 30;
                        }
                    }
                    AvNameWidth = Widths;
                }

                ProgressVM.Progress = 100;
                ProgressVM.ProgressState = ProgressBarState.ProgressCompleted;

                await Task.Delay(500);
                Obj.IsEnabled = true;
                Progress.Close();
                Activity = true;
            });

            // Acts on the first selected row only. Every path after reaching that row either
            // returns or breaks, so at most one transmit channel is applied. If no row is
            // selected, the loop finishes and the window simply closes.
            ButtonOK = new CommandActionWindow(async x =>
            {
                if (x is not SubscriptionWindow Obj)
                {
                    return;
                }
                Activity = false;
                Processing = true;

                foreach (SubscriptionViewModel Model in SubscriptionViewModels)
                {
                    if (Model.ChkRadio == false)
                    {
                        continue;
                    }

                    DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;

                    byte RefLock = 0;
                    // The blocking device call runs on the thread pool. RefLock receives the
                    // transmitter's lock status.
                    await Task.Run(() => ErrorCode = Model.Device.GetDeviceLock(ref RefLock));

                    // A communication failure aborts the whole operation, restores the flags and
                    // leaves the window open.
                    if (ErrorCode is not DapiErrorCode.AUD_SUCCESS)
                    {
                        ErrorMessage.ShowCommunicationError(new() { Model.Device.DeviceName }, this.WScale, Obj, ErrorCode);

                        Processing = false;
                        Activity = true;
                        return;
                    }

                    // A locked transmitter is refused before anything is changed on it.
                    if (RefLock == Constant.DanteLockStatusLock)
                    {
                        ErrorMessage.ShowDeviceLockError(new() { Model.Device.DeviceName }, this.WScale, Obj);

                        Processing = false;
                        Activity = true;
                        return;
                    }

                    ErrorCode = DapiErrorCode.AUD_SUCCESS;
                    // Applies the row's cast flow, narrowed to a byte, to the chosen transmit
                    // channel.
                    await Task.Run(() => ErrorCode = Model.Device.SetTxCastFlow(Model.ChName, (byte)Model.CastFlow));

                    if (ErrorCode is not DapiErrorCode.AUD_SUCCESS)
                    {
                        ErrorMessage.ShowCommunicationError(new() { Model.Device.DeviceName }, this.WScale, Obj, ErrorCode);

                        Processing = false;
                        Activity = true;
                        return;
                    }

                    // If every target already has exactly this channel@device, no subscription is
                    // sent. The cast flow set above still stays applied, and the window closes.
                    if (Subscription.Equals(Model.ChName + "@" + Model.DeviceName))
                    {
                        break;
                    }

                    // Pre-sizes one result slot per target device. Each parallel worker then
                    // writes only index i, and the lists are not resized during the loop.
                    List<byte> Lock = new();
                    List<DapiErrorCode> ErrorCodes = new();
                    foreach (var Device in this.Devices)
                    {
                        ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                        Lock.Add(0);
                    }
                    await Task.Run(() =>
                    {
                        Parallel.For(0, this.Devices.Count, i =>
                        {
                            var Device = this.Devices[i];
                            // For each receive channel, the lock is read again and the channel is
                            // subscribed only while the device is unlocked. A locked channel is
                            // skipped without an error, and Lock[i] records the locked state.
                            if (this.ChAll)
                            {
                                ushort ChNum = Device.Dante.GetNumRxChannels();
                                // A device reporting zero receive channels is counted as a failure
                                // with AUD_ERR_INVALIDDATA.
                                if (ChNum == 0)
                                {
                                    ErrorCodes[i] = DapiErrorCode.AUD_ERR_INVALIDDATA;
                                    return;
                                }

                                for (uint j = 0; j < ChNum; j++)
                                {
                                    byte device_locked = 0;
                                    ErrorCodes[i] = Device.Dante.GetDeviceLock(ref device_locked);
                                    if (ErrorCodes[i] is not DapiErrorCode.AUD_SUCCESS)
                                    {
                                        return;
                                    }
                                    Lock[i] = device_locked;
                                    if (device_locked is not Constant.DanteLockStatusLock)
                                    {
                                        Device.Dante.GetRxChannelName(j, out string RxChName);
                                        ErrorCodes[i] = Device.Dante.Subscribe(RxChName, Model.DeviceName, Model.ChName);
                                        if (ErrorCodes[i] is not DapiErrorCode.AUD_SUCCESS)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without ChAll, only the single receive channel named ChName is
                                // subscribed, again only if the device is unlocked.
                                byte device_locked = 0;
                                ErrorCodes[i] = Device.Dante.GetDeviceLock(ref device_locked);
                                if (ErrorCodes[i] is not DapiErrorCode.AUD_SUCCESS)
                                {
                                    return;
                                }
                                Lock[i] = device_locked;
                                if (device_locked != Constant.DanteLockStatusLock)
                                {
                                    ErrorCodes[i] = Device.Dante.Subscribe(this.ChName, Model.DeviceName, Model.ChName);
                                }
                            }
                        });
                    });

                    // Collects the names of the failing devices. DispError ends up holding the
                    // last failing device's code, which is the only code shown.
                    List<string> ErrorDevices = new();
                    DapiErrorCode DispError = DapiErrorCode.AUD_SUCCESS;
                    for (int i = 0; i < this.Devices.Count; i++)
                    {
                        if (ErrorCodes[i] is not DapiErrorCode.AUD_SUCCESS)
                        {
                            ErrorDevices.Add(this.Devices[i].Dante.DeviceName);
                            DispError = ErrorCodes[i];
                        }
                    }
                    // Communication errors are reported before lock errors, so when both occur
                    // only the communication error is shown. Subscriptions already made on other
                    // devices are not undone.
                    if (ErrorDevices.Count > 0)
                    {
                        ErrorMessage.ShowCommunicationError(ErrorDevices, this.WScale, Obj, DispError);

                        Processing = false;
                        Activity = true;
                        return;
                    }

                    // Lists the targets that were found locked. Their subscriptions were skipped,
                    // while the unlocked ones have already been subscribed.
                    List<string> DevicesLocked = new();
                    for (int i = 0; i < this.Devices.Count; i++)
                    {
                        if (Lock[i] == Constant.DanteLockStatusLock)
                        {
                            DevicesLocked.Add(this.Devices[i].Dante.DeviceName);
                        }
                    }

                    if (DevicesLocked.Count > 0)
                    {
                        ErrorMessage.ShowDeviceLockError(DevicesLocked, this.WScale, Obj);

                        Processing = false;
                        Activity = true;
                        return;
                    }

                    // Leaves the loop after the selected row has been fully applied.
                    break;
                }

                Processing = false;
                Activity = true;
                // Reached only on success or when no row was selected. Every failure path returned
                // earlier with the window still open.
                x.Close();
            });

            ButtonCancel = new CommandActionWindow(x =>
            {
                // Closes without touching any device.
                x.Close();
            });

            ChkRadio = new CommandActionWindow(x =>
            {
                // Any radio click enables Apply. The selection itself is kept in the row's own
                // ChkRadio.
                ApplyActivity = true;
            });

            ApplyActivity = false;
            this.DeviceManager = DeviceManager;
            this.Devices = Devices;
            Subscription = String.Empty;
            // Subscription stays empty unless there is at least one target device and all the
            // compared entries match.
            if (Devices is not null && Devices.Count > 0)
            {
                Device = Devices[0];
                String BeforeSubscription = String.Empty;
                bool First = true;
                bool Same = true;
                // Each entry has every "." replaced with that device's own Dante name before
                // comparing. For example, "Ch1@." on device "A" becomes "Ch1@A".
                foreach (var Device in Devices)
                {
                    // Only devices with AudioSpec8ch compare all channels under ChAll; others
                    // compare only the channel at ChIndex, which must be within each device's
                    // Subscription list.
                    if (ChAll && Device.AudioSpec == Constant.AudioSpec8ch)
                    {
                        // Every entry of this device's list must equal the first value seen across
                        // all devices. The loop variable here hides the Subscription field.
                        foreach (var Subscription in Device.Subscription)
                        {
                            String AfterSubscription = Subscription.Replace(".", Device.Dante.DeviceName);
                            if (First)
                            {
                                First = false;
                                BeforeSubscription = AfterSubscription;
                            }
                            else if (BeforeSubscription != AfterSubscription)
                            {
                                Same = false;
                                // Leaves only the inner loop. The check after it stops the outer
                                // loop as well.
                                break;
                            }
                        }
                    }
                    else
                    {
                        // ChIndex is used directly as a list index, so each device's list must
                        // contain that position.
                        String AfterSubscription = Device.Subscription[(int)ChIndex].Replace(".", Device.Dante.DeviceName);
                        if (First)
                        {
                            First = false;
                            BeforeSubscription = AfterSubscription;
                        }
                        else if (BeforeSubscription != AfterSubscription)
                        {
                            Same = false;
                            break;
                        }
                    }
                    if (!Same)
                    {
                        break;
                    }
                }
                // With no mismatch, the first expanded value becomes the shared subscription. For
                // example, two devices at "Ch1@Tx" give "Ch1@Tx", while one at "Ch2@Tx" among them
                // leaves it empty.
                if (Same)
                {
                    Subscription = BeforeSubscription;
                }
            }

            this.ChName = ChName;
            this.ChAll = ChAll;
            // Created last. The commands only touch it when they run.
            SubscriptionViewModels = new ObservableCollection<SubscriptionViewModel>();
            this.WScale = WScale;
        }
    }
}
