/*
 * Backs one row of the WPF device list and turns its bound controls into calls on LA1Device
 * objects. A row is a group header, a device inside a group, or another device row. ViewSetting
 * fills the placement, routing, FIR, sound, network and device sections in that order and stops at
 * the first failed call. CyclicTimerStart then polls signal level, subscription status, network
 * data and preset mode on dispatcher timers until CyclicTimerStop clears them. Header rows send a
 * choice to all their devices in parallel and copy the results into member rows. Member rows fold
 * their own value back into the header, which shows Multi when members differ.
 */
using FenneFen.Model;
using FenneFen.Model.DanteControl;
using FenneFen.Properties;
using FenneFen.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace FenneFen.ViewModel
{
    public class ListViewModel : INotifyPropertyChanged
    {
        #region フィールド

        /// <summary>
        /// Callbacks that take the main window. ListViewRebuild runs after group settings are saved
        /// or a group is dissolved. ListViewReload runs when the 5 s poll sees a group member leave
        /// Custom mode.
        /// </summary>
        readonly System.Action<object> ListViewRebuild;
        readonly System.Action<object> ListViewReload;
        /// <summary>
        /// Passed through to the FIR, name-edit and subscription windows and to each channel entry.
        /// The row itself makes no calls on it.
        /// </summary>
        private readonly DeviceManagement DeviceManager;
        /// <summary>
        /// Group list handed to each SubWindowPeriod that brackets a dialog, and to the
        /// group-setting and name-edit windows.
        /// </summary>
        private readonly List<LA1Group> LA1Groups;
        /// <summary>
        /// Devices this row acts on. Header commands loop over it in parallel and then pair
        /// Devices[i] with GropListViewModels[i] by position. For a header, both lists must
        /// therefore hold the same devices in the same order.
        /// </summary>
        private readonly List<LA1Device> Devices;
        /// <summary>
        /// Every known device. It is given only to the network and group-setting windows.
        /// </summary>
        private readonly List<LA1Device> AllLA1Devices;
        /// <summary>
        /// First entry of Devices. Per-device reads, single-row commands, the polls and the name
        /// shown all use it, header rows included.
        /// </summary>
        private readonly LA1Device Device;
        /// <summary>
        /// For member and unknown-device rows, this is the header row. Their effective Activity is
        /// combined with the header's, and member rows write their combo values and enable state
        /// into it.
        /// </summary>
        private readonly ListViewModel GropHeader;
        /// <summary>
        /// Member rows of the group. A header pushes values into these rows. A member checks them
        /// to decide whether the header shows one common value or Multi. The Activity setter
        /// reaches the list through GropHeader.
        /// </summary>
        private readonly List<ListViewModel> GropListViewModels;
        /// <summary>
        /// Called before and after each modal dialog or prompt this row opens. Reboot calls the
        /// restart after its prompt whatever the answer.
        /// </summary>
        private readonly System.Action CyclicPresetStopAll;
        private readonly System.Action CyclicPresetRestartAll;
        /// <summary>
        /// Window passed to ListViewReload from the 5 s tick, which has no sender control to search
        /// from.
        /// </summary>
        private readonly MainWindow MainWindowObj;
        /// <summary>
        /// Read by the DelayValue setter to choose between metres and feet-and-inches. When it is
        /// null, DelayDistance is not updated.
        /// </summary>
        readonly MainWindowViewModel MainWindowVM;

        private string _Name;
        /// <summary>
        /// States for rows and receive channels. NONE has no branch in either Status setter, so
        /// assigning it changes only the stored value and leaves the icon and message alone.
        /// </summary>
        public enum StatusType
        {
            NONE,
            NORMAL,
            SUBSCRIPTION,
            SUBSCRIPTION_BANDWIDTH,
            SUBSCRIPTION_FORMAT,
            SUBSCRIPTION_TX,
            PROTECT,
            NETWORK_NO_CONNECTION,
            ERROR_OCCURRED,
        }
        private StatusType _Status;
        private string _StatusImage;
        private string _StatusMessage;
        /// <summary>
        /// Compared with the Constant.RowType values for group header, group member and unknown
        /// device. Any other value takes the plain device paths.
        /// </summary>
        private int _RowType;
        private bool _HeaderEnable;
        private bool _BackColorGray;
        /// <summary>
        /// The row's own busy flag, kept apart from the effective Activity. Member rows read each
        /// other's field directly so the header's state is not mixed into the check.
        /// </summary>
        public bool _Activity;

        /// <summary>
        /// Control that started the last command. Focus returns to it the next time Activity reads
        /// true, and then the field is cleared.
        /// </summary>
        Control FocusObj;
        DispatcherTimer DispatcherTimer100ms;

        /// <summary>
        /// Each ActiveTimer flag is false while its tick is still awaiting work. Ticks that fire in
        /// the meantime return at once instead of starting a second overlapping run.
        /// </summary>
        bool ActiveTimer1s;
        DispatcherTimer DispatcherTimer1s;

        bool ActiveTimerNetwork1s;
        DispatcherTimer DispatcherTimerNetwork1s;

        /// <summary>
        /// Set by CyclicPresetStart and CyclicPresetStop. The 5 s tick queries the preset mode only
        /// while it is true.
        /// </summary>
        bool CyclicPreset;
        bool ActiveTimer5s;
        DispatcherTimer DispatcherTimer5s;

        int _LedsSel;
        int _PowersSel;

        string _SysVersion;

        string _CurrBank;
        string _PresetMode;

        bool _Custom;

        string _DanteMac;
        string _DanteIP;
        string _HostMac;
        string _HostIP;
        string _LinkSpeed;

        int _SelId;

        byte _AudioSpec;
        string _Spec;
        string _SRate;
        /// <summary>
        /// Sample rates reported by the first device, taken in RoutingViewSetting. The single-row
        /// rate command sends only rates found in it.
        /// </summary>
        List<uint> AvailSRates;

        int _TestToneSel;
        string _DelayDistance;
        int _DelayValue;
        bool _DelayMulti;
        int _GainSel;
        string _LevelDb;
        string _Level;
        /// <summary>
        /// Peak-held meter level used by the 100 ms tick. It raises no change notification.
        /// </summary>
        float _SignalLevel;
        #endregion

        /// <summary>
        /// Walks up the visual tree starting from the parent of startElement and returns the first
        /// element whose runtime type is exactly T. A derived type does not match, and startElement
        /// itself is never tested. Returns default when startElement is null or when the root is
        /// passed without a match. The cast goes through object so that T can be any type.
        /// </summary>
        public static T SearchParentItem<T>(FrameworkElement startElement)
        {
            if (startElement == null) return default;

            System.Type type = typeof(T);
            DependencyObject parentElement = startElement;
            do
            {
                parentElement = VisualTreeHelper.GetParent(parentElement);
                if (parentElement == null) return default;
            } while (!parentElement.GetType().Equals(type));

            return (T)(object)parentElement;
        }

        #region プロパティ
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged([CallerMemberName] string PropertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        public ICommand TaskIdent { get; set; }
        public ICommand TaskEdit { get; set; }

        public string Name
        {
            get { return this._Name; }
            set
            {
                if (this._Name != value)
                {
                    this._Name = value;
                    this.RaisePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Private row status. Each case sets the icon path and tooltip text, and those two carry
        /// the change to the UI because Status raises no notification itself. Assigning the current
        /// value again does nothing.
        /// </summary>
        StatusType Status
        {
            get { return this._Status; }
            set
            {
                if (this._Status != value)
                {
                    this._Status = value;
                    switch (value)
                    {
                        case StatusType.NORMAL:
                            StatusImage = @"..\Resources\icon_signal_green.png";
                            StatusMessage = null;
                            break;
                        case StatusType.SUBSCRIPTION:
                            StatusImage = @"..\Resources\icon_signal_yellow.png";
                            StatusMessage = Properties.Resources.error_occurred_;
                            break;
                        case StatusType.SUBSCRIPTION_BANDWIDTH:
                            StatusImage = @"..\Resources\icon_signal_yellow.png";
                            StatusMessage = Properties.Resources.The_Transmitter_Receiver_cannot_support_additional_audio_flow_;
                            break;
                        case StatusType.SUBSCRIPTION_FORMAT:
                            StatusImage = @"..\Resources\icon_signal_yellow.png";
                            StatusMessage = Properties.Resources.The_Transceiver_Channel_Formats_do_not_match_;
                            break;
                        case StatusType.SUBSCRIPTION_TX:
                            StatusImage = @"..\Resources\icon_signal_yellow.png";
                            StatusMessage = Properties.Resources.No_transmission_detected_from_the_Transmitter_;
                            break;
                        case StatusType.PROTECT:
                            StatusImage = @"..\Resources\icon_signal_red.png";
                            StatusMessage = Properties.Resources.Safeguard_Processing_State__Please_check_the_device_;
                            break;
                        case StatusType.NETWORK_NO_CONNECTION:
                            StatusImage = @"..\Resources\icon_signal_gray.png";
                            StatusMessage = Properties.Resources.No_Network_Connection;
                            break;
                        case StatusType.ERROR_OCCURRED:
                            StatusImage = @"..\Resources\icon_signal_yellow.png";
                            StatusMessage = Properties.Resources.error_occurred_;
                            break;
                    }
                }
            }
        }
        public string StatusImage
        {
            get { return this._StatusImage; }
            set
            {
                if (this._StatusImage != value)
                {
                    this._StatusImage = value;
                    this.RaisePropertyChanged(nameof(StatusImage));
                }
            }
        }
        public string StatusMessage
        {
            get { return this._StatusMessage; }
            set
            {
                if (this._StatusMessage != value)
                {
                    this._StatusMessage = value;
                    this.RaisePropertyChanged(nameof(StatusMessage));
                }
            }
        }
        public int RowType
        {
            get { return this._RowType; }
            set
            {
                if (this._RowType != value)
                {
                    this._RowType = value;
                    this.RaisePropertyChanged(nameof(RowType));
                }
            }
        }
        public bool HeaderEnable
        {
            get { return this._HeaderEnable; }
            set
            {
                if (this._HeaderEnable != value)
                {
                    this._HeaderEnable = value;
                    this.RaisePropertyChanged(nameof(HeaderEnable));
                }
            }
        }
        public bool BackColorGray
        {
            get { return this._BackColorGray; }
            set
            {
                if (this._BackColorGray != value)
                {
                    this._BackColorGray = value;
                    this.RaisePropertyChanged(nameof(BackColorGray));
                }
            }
        }
        /// <summary>
        /// Effective activity. Member and unknown-device rows count as active only when both they
        /// and their header are active. Turning the header off therefore disables every member at
        /// once without touching the members' own flags.
        /// </summary>
        public bool Activity
        {
            get
            {
                if (RowType == Constant.RowTypeGroupDevice || RowType == Constant.RowTypeUnkownDevice)
                {
                    return _Activity && GropHeader.Activity;
                }
                else
                {
                    return _Activity;
                }
            }
            // Stores the row's own flag and then keeps header and members consistent.
            // PropertyChanged is raised below even when nothing changed, so rows whose effective
            // value depends on the header refresh their bindings.
            set
            {
                if (_Activity != value)
                {
                    _Activity = value;
                    if (RowType == Constant.RowTypeGroupDevice || RowType == Constant.RowTypeUnkownDevice)
                    {
                        // The header follows the new value only while no member has its own flag
                        // false. Example: for members A, B and C, B starts a command, so the
                        // header goes false. When B finishes and all three are true again, the
                        // header goes true.
                        if (GropHeader.GropListViewModels.Find(Model => Model._Activity == false) == null)
                        {
                            GropHeader.Activity = value;
                        }
                        else
                        {
                            GropHeader.Activity = false;
                        }
                    }
                    else if (RowType == Constant.RowTypeGroupHeader)
                    {
                        if (GropListViewModels == null)
                        {
                            // 処理なし
                        }
                        else
                        {
                            foreach (ListViewModel Model in GropListViewModels)
                            {
                                if (Model._Activity == true)
                                {
                                    Model.Activity = value;
                                    Model._Activity = true;
                                }
                            }
                        }
                    }
                }
                RaisePropertyChanged(nameof(Activity));
                // Focus goes back to the control that started the last command once the row reads
                // active. Clearing FocusObj makes this happen only once per command.
                if (Activity && FocusObj != null)
                {
                    FocusObj.Focus();
                    FocusObj = null;
                }
            }
        }
        /// <summary>
        /// Can-execute test for every command this row and its channel entries create. A busy row,
        /// or a member under a busy header, therefore shows its buttons disabled.
        /// </summary>
        bool CanExcecute()
        {
            return Activity;
        }
        #endregion

        /// <summary>
        /// Enables the header only while no member reports NETWORK_NO_CONNECTION. It runs at the
        /// end of each member's status poll.
        /// </summary>
        private void UpdateGroupHeaderEnable()
        {
            if (GropHeader != null)
            {
                if (GropHeader.GropListViewModels.Find(Model => Model.Status == StatusType.NETWORK_NO_CONNECTION) == null)
                {
                    GropHeader.HeaderEnable = true;
                }
                else
                {
                    GropHeader.HeaderEnable = false;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ListViewModel(System.Action<object> ListViewRebuild, System.Action<object> ListViewReload,
               DeviceManagement DeviceManager, List<LA1Group> LA1Groups, List<LA1Device> Devices,
               int RowType, bool BackColorGray,
               ListViewModel GropHeader, List<ListViewModel> GropListViewModels,
               System.Action CyclicPresetStopAll, System.Action CyclicPresetRestartAll, MainWindow MainWindowObj, List<LA1Device> AllLA1Devices,
               MainWindowViewModel MainWindowVM)
        {
            // Identify: asks every device in Devices to identify itself, in parallel on the thread
            // pool. Failed devices are listed by name in one dialog. ErrorCode keeps the code of
            // the last failing device in list order, and only that code is shown with all the
            // names.
            this.TaskIdent = new CommandActionObj(
                async (x) =>
                {
                    MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                    if (Obj == null)
                    {
                        return;
                    }
                    MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                    if (VM == null)
                    {
                        return;
                    }
                    Control Cont = x as Control;
                    if (Cont == null)
                    {
                        return;
                    }
                    // The sender is remembered for refocus, and the row is marked busy, which
                    // disables its commands until Activity is set true at the end.
                    FocusObj = Cont;
                    Activity = false;

                    // Pre-filled with one success entry per device so each parallel body writes
                    // only its own index and the list never grows while the loop runs.
                    List<DapiErrorCode> ErrorCodes = new();
                    foreach (LA1Device Device in Devices)
                    {
                        ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                    }
                    // Parallel.ForEach supplies each item's index, which selects the matching
                    // ErrorCodes slot. Task.Run keeps the blocking loop off the UI thread.
                    await Task.Run(() => Parallel.ForEach(Devices, (Device, State, Index) => ErrorCodes[(int)Index] = Device.Dante.IdentifyDevice()));
                    List<string> Names = new();
                    DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                    for (int i = 0; i < Devices.Count; i++)
                    {
                        if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                        {
                            Names.Add(Devices[i].Dante.DeviceName);
                            ErrorCode = ErrorCodes[i];
                        }
                    }
                    if (Names.Count > 0)
                    {
                        ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, ErrorCode);
                    }

                    Activity = true;
                },
                CanExcecute);

            // Name editing runs synchronously through EditName.
            this.TaskEdit = new CommandActionObj(EditName, CanExcecute);

            this.MainWindowObj = MainWindowObj;
            this.MainWindowVM = MainWindowVM;

            this.ListViewRebuild = ListViewRebuild;
            this.ListViewReload = ListViewReload;
            this.DeviceManager = DeviceManager;
            this.AllLA1Devices = AllLA1Devices;
            this.LA1Groups = LA1Groups;
            this.Devices = Devices;
            // An empty or null Devices leaves Device null. The Name assignment below then
            // throws, so every row needs at least one device.
            if (Devices != null && Devices.Count > 0)
            {
                this.Device = Devices[0];
            }
            this.GropHeader = GropHeader;
            this.GropListViewModels = GropListViewModels;
            this.CyclicPresetStopAll = CyclicPresetStopAll;
            this.CyclicPresetRestartAll = CyclicPresetRestartAll;
            // Header rows also take the name of their first device here.
            this.Name = this.Device.Dante.DeviceName;
            this.StatusImage = @"..\Resources\icon_signal_green.png";
            this.StatusMessage = null;
            // _Status starts at NONE, its default value, so this assignment changes nothing. The
            // next line stores NORMAL through its branch, and the two lines above already gave the
            // matching icon and message.
            this.Status = StatusType.NONE;
            this.Status = StatusType.NORMAL;
            this.RowType = RowType;
            // Only header rows turn HeaderEnable on here. Member polls later set the header's flag
            // through UpdateGroupHeaderEnable and never set their own.
            if (RowType == Constant.RowTypeGroupHeader)
            {
                HeaderEnable = true;
            }
            this.BackColorGray = BackColorGray;
            // RowType and GropHeader must already be set at this point. For member and
            // unknown-device rows the Activity setter reads GropHeader and its member list, so
            // those rows need their header to be built first.
            this.Activity = true;
            this.FocusObj = null;
        }

        /// <summary>
        /// Loads everything the row shows from its device. With Communication false, the section
        /// methods use values already cached on Device instead of querying it. StartUp changes only
        /// how the sound section treats the test tone. Routing runs before FIR because it sets
        /// AudioSpec, which FIR reads.
        /// </summary>
        public async Task<DapiErrorCode> ViewSetting(bool StartUp, bool Communication)
        {
            DapiErrorCode ErrorCode;

            // Unknown-device rows get only their host MAC text. None of the section commands are
            // created for them.
            if (RowType == Constant.RowTypeUnkownDevice)
            {
                byte[] HostMacAddress = new byte[Constant.MacAddresByteSize];
                HostMac = string.Empty;
                // Byte 0 is the lowest byte of HostMacAddress64, so the least significant byte
                // prints first, as two lowercase hex digits. Example with six bytes:
                // 0x060504030201 gives 01-02-03-04-05-06. The fixed 5 puts a dash after each of
                // the first five bytes.
                for (int ByteNbr = 0; ByteNbr < Constant.MacAddresByteSize; ++ByteNbr)
                {
                    HostMacAddress[ByteNbr] = (byte)(Device.HostMacAddress64 >> (ByteNbr * 8));
                    HostMac += HostMacAddress[ByteNbr].ToString("x02");
                    if (ByteNbr < 5)
                    {
                        HostMac += "-";
                    }
                }
                return DapiErrorCode.AUD_SUCCESS;
            }

            // Each step returns at once on failure, so later sections build neither their commands
            // nor their values.
            ErrorCode = await PlacementViewSetting(Communication);
            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
            {
                return ErrorCode;
            }

            ErrorCode = await RoutingViewSetting(Communication);
            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
            {
                return ErrorCode;
            }

            ErrorCode = await FirViewSetting(Communication);
            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
            {
                return ErrorCode;
            }

            ErrorCode = await SoundViewSetting(StartUp, Communication);
            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
            {
                return ErrorCode;
            }

            ErrorCode = await NetworkViewSetting();
            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
            {
                return ErrorCode;
            }

            ErrorCode = await DeviceViewSetting(Communication);
            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
            {
                return ErrorCode;
            }

            return DapiErrorCode.AUD_SUCCESS;
        }

        #region CommonView
        /// <summary>
        /// Status poll for one device row, run entirely on the thread pool. It first refreshes each
        /// receive channel's subscription state and routing text. Then it reads the device status
        /// and sets the row and channel states from it. Each null check on DispatcherTimer1s lets
        /// CyclicTimerStop end a poll already under way after its next blocking call.
        /// </summary>
        async Task CommonViewUpdateStatus()
        {
            await Task.Run(async () =>
             {
                 if (RowType != Constant.RowTypeGroupHeader)
                 {
                     if (Status != StatusType.NETWORK_NO_CONNECTION)
                     {
                         if (RxRouting != null)
                         {
                             // Counts only per-channel entries. The All entry, which has ChAll
                             // true, is skipped. With entries All, ch0 and ch1 the counter gives 0
                             // and 1, matching the Device.Subscription slots.
                             uint ChIndex = 0;
                             foreach (RxRoutingViewModel View in RxRouting)
                             {
                                 if (Device != null && View.ChAll == false)
                                 {
                                     byte SubscriptionState = 0;
                                     uint IsMulticast = 0;
                                     if (DispatcherTimer1s == null)
                                     {
                                         return;
                                     }
                                     Device.Dante.GetSubscription(View.ChName, out string SourceChannelName, ref SubscriptionState, ref IsMulticast);
                                     if (DispatcherTimer1s == null)
                                     {
                                         return;
                                     }
                                     // Channel states are not taken from the subscription while
                                     // the row is disconnected or protected. The device-level step
                                     // below sets them all at once in those cases.
                                     if (Status != StatusType.NETWORK_NO_CONNECTION &&
                                         Status != StatusType.PROTECT)
                                     {
                                         // Raw receive states fall into four groups, and each
                                         // group has its own icon and message.
                                         switch (SubscriptionState)
                                         {
                                             case (byte)Constant.RxTxCannotSupportAdditionalAudioFlow.DANTE_RXSTATUS_NO_RX:
                                             case (byte)Constant.RxTxCannotSupportAdditionalAudioFlow.DANTE_RXSTATUS_RX_FAIL:
                                             case (byte)Constant.RxTxCannotSupportAdditionalAudioFlow.DANTE_RXSTATUS_NO_TX:
                                             case (byte)Constant.RxTxCannotSupportAdditionalAudioFlow.DANTE_RXSTATUS_TX_FAIL:
                                             case (byte)Constant.RxTxCannotSupportAdditionalAudioFlow.DANTE_RXSTATUS_QOS_FAIL_RX:
                                             case (byte)Constant.RxTxCannotSupportAdditionalAudioFlow.DANTE_RXSTATUS_QOS_FAIL_TX:
                                                 View.Status = StatusType.SUBSCRIPTION_BANDWIDTH;
                                                 break;
                                             case (byte)Constant.ChannelFormatsDonotMatch.DANTE_RXSTATUS_CHANNEL_FORMAT:
                                             case (byte)Constant.ChannelFormatsDonotMatch.DANTE_RXSTATUS_BUNDLE_FORMAT:
                                             case (byte)Constant.ChannelFormatsDonotMatch.DANTE_RXSTATUS_TEMPLATE_MISMATCH_FORMAT:
                                                 View.Status = StatusType.SUBSCRIPTION_FORMAT;
                                                 break;
                                             case (byte)Constant.NoTransmissionDetected.DANTE_RXSTATUS_UNRESOLVED:
                                             case (byte)Constant.NoTransmissionDetected.DANTE_RXSTATUS_TX_REJECTED_ADDR:
                                             case (byte)Constant.NoTransmissionDetected.DANTE_RXSTATUS_INVALID_MSG:
                                             case (byte)Constant.NoTransmissionDetected.DANTE_RXSTATUS_TX_LINK_DOWN:
                                                 View.Status = StatusType.SUBSCRIPTION_TX;
                                                 break;
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_RESOLVE_FAIL:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_RESOLVED_NONE:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_NO_CONNECTION:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_CHANNEL_LATENCY:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_CLOCK_DOMAIN:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_UNSUPPORTED:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_RX_LINK_DOWN:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_DYNAMIC_PROTOCOL:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_INVALID_CHANNEL:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_TX_SCHEDULER_FAILURE:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_SUBSCRIBE_SELF_POLICY:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_TX_FANOUT_LIMIT_REACHED:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_TX_CHANNEL_ENCRYPTED:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_TX_RESPONSE_UNEXPECTED:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_TEMPLATE_MISMATCH_DEVICE:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_TEMPLATE_MISSING_CHANNEL:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_TEMPLATE_MISMATCH_CONFIG:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_TEMPLATE_FULL:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_RX_UNSUPPORTED_SUB_MODE:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_TX_UNSUPPORTED_SUB_MODE:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_TX_ACCESS_CONTROL_DENIED:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_HDCP_NEGOTIATION_ERROR:
                                             case (byte)Constant.ErrorOccurred.DANTE_RXSTATUS_SYSTEM_FAIL:
                                                 View.Status = StatusType.ERROR_OCCURRED;
                                                 break;
                                             // Any other state, success included, clears only a
                                             // subscription problem. A PROTECT or
                                             // NETWORK_NO_CONNECTION state left on the channel is
                                             // handled by the device-level step.
                                             default:
                                                 if (View.Status == StatusType.SUBSCRIPTION_BANDWIDTH ||
                                                     View.Status == StatusType.SUBSCRIPTION_FORMAT ||
                                                     View.Status == StatusType.SUBSCRIPTION_TX ||
                                                     View.Status == StatusType.ERROR_OCCURRED)
                                                 {
                                                     View.Status = StatusType.NORMAL;
                                                 }
                                                 break;
                                         }
                                     }

                                     string Str = string.Empty;
                                     // MulticastInvalid means the multicast flag was not reported.
                                     // The last known value is kept then, unless the channel is
                                     // subscribed to its own device, which clears it.
                                     if (IsMulticast != Constant.MulticastInvalid)
                                     {
                                         View.Multicast = IsMulticast != Constant.MulticastDisable;
                                     }
                                     else
                                     {
                                         if (SubscriptionState == (byte)Constant.NoErrorOccurred.DANTE_RXSTATUS_SUBSCRIBE_SELF)
                                         {
                                             View.Multicast = false;
                                         }
                                     }
                                     // The suffix is added only when the channel already showed a
                                     // route on the previous poll. Right after a new subscription
                                     // appears, the first poll shows the bare source name and the
                                     // next poll adds the suffix.
                                     if (!string.IsNullOrEmpty(View.Routing))
                                     {
                                         if (View.Multicast)
                                         {
                                             Str = "/" + FenneFen.Properties.Resources.Multicast;
                                         }
                                         else
                                         {
                                             Str = string.Empty;
                                         }
                                     }
                                     if (string.IsNullOrEmpty(SourceChannelName))
                                     {
                                         View.Routing = string.Empty;
                                         // Device.Subscription keeps the bare source name, without
                                         // the suffix, in the slot of the counted channel number.
                                         Device.Subscription[(int)ChIndex] = string.Empty;
                                     }
                                     else
                                     {
                                         View.Routing = SourceChannelName + Str;
                                         Device.Subscription[(int)ChIndex] = SourceChannelName;
                                     }
                                     ++ChIndex;
                                 }
                                 else
                                 {
                                     // The All entry, and rows without a device, show no route.
                                     View.Routing = string.Empty;
                                 }
                                 // Every '.' in the routing text is replaced by this row's Name.
                                 // For example, x@. with Name SPK shows x@SPK.
                                 View.Routing = View.Routing.Replace(".", Name);
                             }
                         }
                     }

                     DapiErrorCode ErrorCode;
                     if (DispatcherTimer1s == null)
                     {
                         return;
                     }
                     // A failed status read marks the row and every channel as disconnected.
                     // Otherwise Device.Status decides between PROTECT and the channel-based
                     // state.
                     ErrorCode = await Device.GetStatusAsync();
                     if (DispatcherTimer1s == null)
                     {
                         return;
                     }
                     if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                     {
                         Status = StatusType.NETWORK_NO_CONNECTION;
                         if (RxRouting != null)
                         {
                             foreach (RxRoutingViewModel View in RxRouting)
                             {
                                 View.Status = StatusType.NETWORK_NO_CONNECTION;
                             }
                         }
                     }
                     else if (Device.Status == Constant.StatusProtect)
                     {
                         // Protect overrides every channel state.
                         Status = StatusType.PROTECT;
                         if (RxRouting != null)
                         {
                             foreach (RxRoutingViewModel View in RxRouting)
                             {
                                 View.Status = StatusType.PROTECT;
                             }
                         }

                     }
                     else
                     {
                         // The device is healthy, so the row starts at NORMAL and takes on the
                         // channels' problems. One kind of problem keeps that kind, and two
                         // different kinds give SUBSCRIPTION. Example: BANDWIDTH and BANDWIDTH
                         // give SUBSCRIPTION_BANDWIDTH, while BANDWIDTH and FORMAT give
                         // SUBSCRIPTION. Channels still showing PROTECT or disconnected go back to
                         // NORMAL.
                         Status = StatusType.NORMAL;
                         if (RxRouting != null)
                         {
                             foreach (RxRoutingViewModel View in RxRouting)
                             {
                                 if (View.Status == StatusType.SUBSCRIPTION_BANDWIDTH ||
                                     View.Status == StatusType.SUBSCRIPTION_FORMAT ||
                                     View.Status == StatusType.SUBSCRIPTION_TX ||
                                     View.Status == StatusType.ERROR_OCCURRED)
                                 {
                                     if (Status == StatusType.NORMAL)
                                     {
                                         Status = View.Status;
                                     }
                                     else
                                     {
                                         if (Status != View.Status)
                                         {
                                             Status = StatusType.SUBSCRIPTION;
                                         }
                                     }
                                 }
                                 else
                                 {
                                     View.Status = StatusType.NORMAL;
                                 }
                             }
                         }
                     }
                     // Runs after every member poll so the header's enable flag tracks the latest
                     // member states.
                     UpdateGroupHeaderEnable();
                 }
             });
        }
        /// <summary>
        /// Signal meter refresh every 100 ms on the thread pool, for device rows only. An 8-channel
        /// device reports the highest of MaxLA1RxChNum channel levels; the search starts from
        /// -10000 so any real reading wins. Other devices read channel 0. The tooltip lists every
        /// channel that was read.
        /// </summary>
        async void DispatcherTimer100msTick(object sender, EventArgs e)
        {
            await Task.Run(() =>
            {
                if (RowType != Constant.RowTypeGroupHeader)
                {
                    float NowSignalLevel;

                    if (AudioSpec == Constant.AudioSpec8ch)
                    {
                        List<float> Levels = new();
                        for (ushort i = 0; i < Constant.MaxLA1RxChNum; i++)
                        {
                            Levels.Add(Device.Dante.GetSignalLevel(i));
                        }
                        NowSignalLevel = -10000;
                        foreach (float Level in Levels)
                        {
                            if (NowSignalLevel < Level)
                            {
                                NowSignalLevel = Level;
                            }
                        }
                        SetSignalLevelToolTip(Levels);
                    }
                    else
                    {
                        NowSignalLevel = Device.Dante.GetSignalLevel(0);
                        SetSignalLevelToolTip(new List<float>() { NowSignalLevel });
                    }

                    // Peak hold: a higher reading is shown at once, and a lower one only after
                    // 1000 ms have passed since the band label last changed. Example: the label
                    // turns to Limit at t=0 and the level drops at t=0.3 s. The drop shows from
                    // the first tick at or after t=1.0 s.
                    TimeSpan DiffTs = DateTime.Now - Last1s;

                    if (SignalLevel < NowSignalLevel || DiffTs.TotalMilliseconds >= 1000)
                    {
                        SignalLevel = NowSignalLevel;

                        // Thresholds are tested in this order, so the first one the level does not
                        // exceed picks the band. Last1s restarts only when the label actually
                        // changes.
                        if (SignalLevel <= Constant.SignalLevelThresholdNone)
                        {
                            if (Level != Properties.Resources.None)
                            {
                                Level = Properties.Resources.None;
                                Color = Constant.SignalLevelColorNone;
                                Last1s = DateTime.Now;
                            }
                        }
                        else if (SignalLevel <= Constant.SignalLevelThresholdDetect)
                        {
                            if (Level != Properties.Resources.Detect)
                            {
                                Level = Properties.Resources.Detect;
                                Color = Constant.SignalLevelColorDetect;
                                Last1s = DateTime.Now;
                            }
                        }
                        else if (SignalLevel <= Constant.SignalLevelThresholdLimit)
                        {
                            if (Level != Properties.Resources.Limit)
                            {
                                Level = Properties.Resources.Limit;
                                Color = Constant.SignalLevelColorLimit;
                                Last1s = DateTime.Now;
                            }
                        }
                        else
                        {
                            if (Level != Properties.Resources.Overflow)
                            {
                                Level = Properties.Resources.Overflow;
                                Color = Constant.SignalLevelColorOverFlow;
                                Last1s = DateTime.Now;
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Time of the last band label change, read by the 100 ms peak hold.
        /// </summary>
        DateTime Last1s = DateTime.Now;

        /// <summary>
        /// An async void handler hands control back to the timer at its first await, so
        /// DispatcherTimer keeps firing during a slow poll. ActiveTimer1s makes those extra ticks
        /// return at once. Ticks are also skipped while the row is busy.
        /// </summary>
        async void DispatcherTimer1sTick(object sender, EventArgs e)
        {
            if (!Activity)
            {
                return;
            }
            if (!ActiveTimer1s)
            {
                return;
            }
            ActiveTimer1s = false;

            await CommonViewUpdateStatus();

            ActiveTimer1s = true;
        }
        /// <summary>
        /// Refreshes Dante network data and the host IP every second, skipping the host MAC. Errors
        /// from either call are ignored. An early return after CyclicTimerStop leaves
        /// ActiveTimerNetwork1s false until CyclicTimerStart sets it again.
        /// </summary>
        async void DispatcherTimerNetwork1sTick(object sender, EventArgs e)
        {
            if (!Activity)
            {
                return;
            }
            if (!ActiveTimerNetwork1s)
            {
                return;
            }
            ActiveTimerNetwork1s = false;

            if (DispatcherTimerNetwork1s == null)
            {
                return;
            }
            await NetworkViewGetDanteNetwork();

            if (DispatcherTimerNetwork1s == null)
            {
                return;
            }
            await NetworkViewGetHostNetwork(false);

            ActiveTimerNetwork1s = true;
        }

        /// <summary>
        /// Every 5 s, while CyclicPreset is set, this re-reads the preset mode of device rows that
        /// are not 8-channel and updates PresetMode and Custom. BeforeCustom holds the value from
        /// before the read for the reload check.
        /// </summary>
        async void DispatcherTimer5sTick(object sender, EventArgs e)
        {
            if (!Activity)
            {
                return;
            }
            if (!ActiveTimer5s)
            {
                return;
            }
            ActiveTimer5s = false;

            // Returning here leaves ActiveTimer5s false; CyclicTimerStart sets it true again along
            // with the new timer.
            if (DispatcherTimer5s == null)
            {
                return;
            }
            if (CyclicPreset)
            {
                if (RowType != Constant.RowTypeGroupHeader)
                {
                    if (AudioSpec != Constant.AudioSpec8ch)
                    {
                        bool BeforeCustom = Custom;
                        await Task.Run(async () =>
                        {
                            DapiErrorCode ErrorCode;
                            ErrorCode = await Device.GetPresetModeAsync();
                            if (DispatcherTimer5s == null)
                            {
                                return;
                            }
                            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                            {
                                return;
                            }
                            // Types 1 to 6 show Type__ followed by the number. Any other mode
                            // shows the Custom label.
                            if (Device.PresetMode == Constant.PresetModeType1)
                            {
                                PresetMode = Properties.Resources.Type__ + 1;
                            }
                            else if (Device.PresetMode == Constant.PresetModeType2)
                            {
                                PresetMode = Properties.Resources.Type__ + 2;
                            }
                            else if (Device.PresetMode == Constant.PresetModeType3)
                            {
                                PresetMode = Properties.Resources.Type__ + 3;
                            }
                            else if (Device.PresetMode == Constant.PresetModeType4)
                            {
                                PresetMode = Properties.Resources.Type__ + 4;
                            }
                            else if (Device.PresetMode == Constant.PresetModeType5)
                            {
                                PresetMode = Properties.Resources.Type__ + 5;
                            }
                            else if (Device.PresetMode == Constant.PresetModeType6)
                            {
                                PresetMode = Properties.Resources.Type__ + 6;
                            }
                            else
                            {
                                PresetMode = Properties.Resources.Custom;
                            }
                            // Unlike FirViewSetting, Custom here follows Device.Custom whatever
                            // the mode is.
                            Custom = Device.Custom;
                        });
                        // When a group member leaves Custom mode, the list is rebuilt through
                        // ListViewReload.
                        if (RowType == Constant.RowTypeGroupDevice)
                        {
                            if (Custom == false)
                            {
                                if (Custom != BeforeCustom)
                                {
                                    ListViewReload(MainWindowObj);
                                }
                            }
                        }
                    }
                }
            }

            ActiveTimer5s = true;
        }

        /// <summary>
        /// Creates new timers at 100 ms, 1 s, 1 s and 5 s and enables the preset poll. The Active
        /// flags are set true first, so a guard left false by an interrupted tick is cleared.
        /// Callers stop every row before a blocking dialog and call this afterwards for every row.
        /// </summary>
        public void CyclicTimerStart()
        {
            DispatcherTimer100ms = new();
            DispatcherTimer100ms.Tick += DispatcherTimer100msTick;
            DispatcherTimer100ms.Interval = new TimeSpan(0, 0, 0, 0, 100);
            DispatcherTimer100ms.Start();

            ActiveTimer1s = true;
            DispatcherTimer1s = new();
            DispatcherTimer1s.Tick += DispatcherTimer1sTick;
            DispatcherTimer1s.Interval = new TimeSpan(0, 0, 0, 1);
            DispatcherTimer1s.Start();

            ActiveTimerNetwork1s = true;
            DispatcherTimerNetwork1s = new();
            DispatcherTimerNetwork1s.Tick += DispatcherTimerNetwork1sTick;
            DispatcherTimerNetwork1s.Interval = new TimeSpan(0, 0, 0, 1);
            DispatcherTimerNetwork1s.Start();

            ActiveTimer5s = true;
            DispatcherTimer5s = new();
            DispatcherTimer5s.Tick += DispatcherTimer5sTick;
            DispatcherTimer5s.Interval = new TimeSpan(0, 0, 0, 5);
            DispatcherTimer5s.Start();

            CyclicPresetStart();
        }

        /// <summary>
        /// Stops and nulls the four cyclic timers. Tick handlers check these null fields after each
        /// await, so work already running ends early. The test tone timer and CyclicPreset are left
        /// alone.
        /// </summary>
        public void CyclicTimerStop()
        {
            if (DispatcherTimer100ms != null)
            {
                DispatcherTimer100ms.Stop();
                DispatcherTimer100ms = null;
            }
            if (DispatcherTimer1s != null)
            {
                DispatcherTimer1s.Stop();
                DispatcherTimer1s = null;
            }
            if (DispatcherTimerNetwork1s != null)
            {
                DispatcherTimerNetwork1s.Stop();
                DispatcherTimerNetwork1s = null;
            }
            if (DispatcherTimer5s != null)
            {
                DispatcherTimer5s.Stop();
                DispatcherTimer5s = null;
            }
        }
        /// <summary>
        /// These two only toggle the flag read by the 5 s tick. The timer itself keeps running.
        /// </summary>
        public void CyclicPresetStart()
        {
            CyclicPreset = true;
        }
        public void CyclicPresetStop()
        {
            CyclicPreset = false;
        }

        /// <summary>
        /// Shows a communication error naming this row's first device.
        /// </summary>
        public void ShowCommunicationError(double WScale, Window WindowObj, DapiErrorCode ErrorCode)
        {
            ErrorMessage.ShowCommunicationError(new List<string> { Device.Dante.DeviceName }, WScale, WindowObj, ErrorCode);
        }
        void ShowDeviceLockError(double WScale, Window WindowObj)
        {
            ErrorMessage.ShowDeviceLockError(new List<string> { Device.Dante.DeviceName }, WScale, WindowObj);
        }
        #endregion

        #region Device
        public ObservableCollection<string> Leds { get; set; }
        public ObservableCollection<string> Powers { get; set; }
        public ICommand TaskUpdate { get; set; }
        public ICommand TaskReboot { get; set; }
        public ICommand funcLed { get; set; }
        public ICommand funcPower { get; set; }

        public int LedsSel
        {
            get { return this._LedsSel; }
            set
            {
                if (this._LedsSel != value)
                {
                    this._LedsSel = value;
                    this.RaisePropertyChanged(nameof(LedsSel));
                }
            }
        }

        public int PowersSel
        {
            get { return this._PowersSel; }
            set
            {
                if (this._PowersSel != value)
                {
                    this._PowersSel = value;
                    this.RaisePropertyChanged(nameof(PowersSel));
                }
            }
        }

        public string SysVersion
        {
            get { return this._SysVersion; }
            set
            {
                if (this._SysVersion != value)
                {
                    this._SysVersion = value;
                    this.RaisePropertyChanged(nameof(SysVersion));
                }
            }
        }

        /// <summary>
        /// Builds the LED, power, firmware update and reboot commands and the Leds and Powers
        /// choices. For device rows it then reads LED, power control and versions, stopping at the
        /// first failure. Header rows get only the commands and choices.
        /// </summary>
        public async Task<DapiErrorCode> DeviceViewSetting(bool Communication)
        {
            funcLed = new CommandActionObj(async (x) =>
            {
                // Ignored unless the nearest parent Grid is visible.
                if (SearchParentItem<Grid>(x as FrameworkElement).Visibility != Visibility.Visible)
                {
                    return;
                }
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = null;
                // For a ToggleSwitch, the focus target is the ToggleButton inside it, found by
                // ViewModelTool.GetChild.
                if (x is ToggleSwitch)
                {
                    if (x is not DependencyObject Button)
                    {
                        return;
                    }
                    Cont = ViewModelTool.GetChild<System.Windows.Controls.Primitives.ToggleButton>(Button);
                }
                else
                {
                    Cont = x as Control;
                }
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;
                if (RowType == Constant.RowTypeGroupHeader)
                {
                    // Choosing Multi on the header sends nothing. The header list puts Multi in
                    // front of All_On and All_Off, so LedsSel - 1 is the value each member and
                    // device gets.
                    if (LedsSel != Constant.ComboSelMulti)
                    {
                        List<DapiErrorCode> ErrorCodes = new();
                        foreach (LA1Device Device in Devices)
                        {
                            ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                        }
                        // Members show the new value before the devices answer. Failed members are
                        // set back below.
                        foreach (ListViewModel View in GropListViewModels)
                        {
                            View.LedsSel = LedsSel - 1;
                        }
                        await Task.Run(() => Parallel.ForEach(Devices, (Device, State, Index) =>
                        {
                            if (LedsSel - 1 == Constant.LedSelOn)
                            {
                                ErrorCodes[(int)Index] = Device.SetLEDSync(Constant.LedOn);
                            }
                            else
                            {
                                ErrorCodes[(int)Index] = Device.SetLEDSync(Constant.LedOff);
                            }
                        }));
                        List<string> Names = new();
                        DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                        // Each failure sets its member back from that device's cached LED value.
                        // This relies on Devices[i] and GropListViewModels[i] being the same
                        // device.
                        for (int i = 0; i < Devices.Count; i++)
                        {
                            if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                            {
                                Names.Add(Devices[i].Dante.DeviceName);
                                ErrorCode = ErrorCodes[i];
                                if (Devices[i].LED == Constant.LedOn)
                                {
                                    GropListViewModels[i].LedsSel = Constant.LedSelOn;
                                }
                                else
                                {
                                    GropListViewModels[i].LedsSel = Constant.LedSelOff;
                                }
                            }
                        }
                        if (Names.Count > 0)
                        {
                            ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, ErrorCode);
                        }
                        // If any member differs from the chosen value after the rollbacks, the
                        // header falls back to Multi. Example: All_On on three devices, with one
                        // failing and staying off, gives Multi.
                        if (GropListViewModels.FindAll(Model => Model.LedsSel == LedsSel - 1).Count != GropListViewModels.Count)
                        {
                            LedsSel = Constant.ComboSelMulti;
                        }
                    }
                }
                else
                {
                    DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                    // Single row: the selection is sent, and on failure the combo is reset from
                    // the cached Device.LED.
                    if (LedsSel == Constant.LedSelOn)
                    {
                        ErrorCode = await Device.SetLEDAsync(Constant.LedOn);
                    }
                    else
                    {
                        ErrorCode = await Device.SetLEDAsync(Constant.LedOff);
                    }
                    if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        ShowCommunicationError(VM.WScale, Obj, ErrorCode);
                        if (Device.LED == Constant.LedOn)
                        {
                            LedsSel = Constant.LedSelOn;
                        }
                        else
                        {
                            LedsSel = Constant.LedSelOff;
                        }
                    }
                    // A member then updates the header. The same value on every member gives that
                    // value plus one; any difference gives Multi.
                    if (RowType == Constant.RowTypeGroupDevice)
                    {
                        if (GropListViewModels.FindAll(Model => Model.LedsSel == LedsSel).Count == GropListViewModels.Count)
                        {
                            GropHeader.LedsSel = LedsSel + 1;
                        }
                        else
                        {
                            GropHeader.LedsSel = Constant.ComboSelMulti;
                        }
                    }
                }

                Activity = true;
            },
            CanExcecute);

            // Power control follows the LED pattern: header fan-out with a rollback for each
            // failed device, a single-row send with rollback, and the member-to-header fold.
            funcPower = new CommandActionObj(async (x) =>
            {
                if (SearchParentItem<Grid>(x as FrameworkElement).Visibility != Visibility.Visible)
                {
                    return;
                }
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = x as Control;
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;

                if (RowType == Constant.RowTypeGroupHeader)
                {
                    if (PowersSel != Constant.ComboSelMulti)
                    {
                        List<DapiErrorCode> ErrorCodes = new();
                        foreach (LA1Device Device in Devices)
                        {
                            ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                        }
                        foreach (ListViewModel View in GropListViewModels)
                        {
                            // Members show the new choice first; each failure is set back from
                            // that device's cached PowerControl.
                            View.PowersSel = PowersSel - 1;
                        }
                        await Task.Run(() => Parallel.ForEach(Devices, (Device, State, Index) =>
                        {
                            // Only PowerSelAuto maps to PowerAuto. Every other member value sends
                            // PowerManual.
                            if (PowersSel - 1 == Constant.PowerSelAuto)
                            {
                                ErrorCodes[(int)Index] = Device.SetPowerControlSync(Constant.PowerAuto);
                            }
                            else
                            {
                                ErrorCodes[(int)Index] = Device.SetPowerControlSync(Constant.PowerManual);
                            }
                        }));
                        List<string> Names = new();
                        DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                        for (int i = 0; i < Devices.Count; i++)
                        {
                            if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                            {
                                Names.Add(Devices[i].Dante.DeviceName);
                                ErrorCode = ErrorCodes[i];
                                if (Devices[i].PowerControl == Constant.PowerAuto)
                                {
                                    GropListViewModels[i].PowersSel = Constant.PowerSelAuto;
                                }
                                else
                                {
                                    GropListViewModels[i].PowersSel = Constant.PowerSelManual;
                                }
                            }
                        }
                        if (Names.Count > 0)
                        {
                            ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, ErrorCode);
                        }
                        // The header falls back to Multi when any member differs after the
                        // rollbacks.
                        if (GropListViewModels.FindAll(Model => Model.PowersSel == PowersSel - 1).Count != GropListViewModels.Count)
                        {
                            PowersSel = Constant.ComboSelMulti;
                        }
                    }
                }
                else
                {
                    DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                    if (PowersSel == Constant.PowerSelAuto)
                    {
                        ErrorCode = await Device.SetPowerControlAsync(Constant.PowerAuto);
                    }
                    else
                    {
                        ErrorCode = await Device.SetPowerControlAsync(Constant.PowerManual);
                    }
                    if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        ShowCommunicationError(VM.WScale, Obj, ErrorCode);
                        if (Device.PowerControl == Constant.PowerAuto)
                        {
                            PowersSel = Constant.PowerSelAuto;
                        }
                        else
                        {
                            PowersSel = Constant.PowerSelManual;
                        }
                    }
                    if (RowType == Constant.RowTypeGroupDevice)
                    {
                        if (GropListViewModels.FindAll(Model => Model.PowersSel == PowersSel).Count == GropListViewModels.Count)
                        {
                            GropHeader.PowersSel = PowersSel + 1;
                        }
                        else
                        {
                            GropHeader.PowersSel = Constant.ComboSelMulti;
                        }
                    }
                }
                Activity = true;
            },
            CanExcecute);

            // Firmware update, run synchronously. Every row's cyclic and test tone timers stop
            // while UpdateWindow is open. The versions shown afterwards come from the cached
            // SystemVersion, with no new query.
            TaskUpdate = new CommandActionObj((x) =>
            {
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = x as Control;
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;
                foreach (ListViewModel View in VM.ListViewModels)
                {
                    View.CyclicTimerStop();
                    View.TestToneTimerStop();
                }

                UpdateWindow Wind = new(Devices, VM.WScale)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Obj
                };

                SubWindowPeriod SWPeriod = new(LA1Groups);
                // SubWindowPeriod is started with LA1Groups before the dialog and stopped after it
                // closes. Every dialog opened in this class is bracketed the same way.
                SWPeriod.Start();

                Wind?.ShowDialog();

                SWPeriod.Stop();
                if (RowType == Constant.RowTypeGroupHeader)
                {
                    // Header rows copy versions by position, and only when the device and member
                    // counts match.
                    if (Devices.Count == GropListViewModels.Count)
                    {
                        for (int i = 0; i < Devices.Count; i++)
                        {
                            GropListViewModels[i].SysVersion = Devices[i].SystemVersion;
                        }
                    }
                }
                else
                {
                    SysVersion = Device.SystemVersion;
                }
                foreach (ListViewModel View in VM.ListViewModels)
                {
                    // Restarting every row's cyclic timers also re-enables its preset poll.
                    View.CyclicTimerStart();
                    // Only device rows whose tone is on (selection 0) had a running refresh.
                    if (View.RowType != Constant.RowTypeGroupHeader && View.RowType != Constant.RowTypeUnkownDevice && View.TestToneSel == Constant.TestToneSelOn)
                    {
                        View.TestToneTimerStart();
                    }
                }
                Activity = true;
            },
            CanExcecute);

            // Reboot: the preset poll of all rows stops before the prompt and restarts after it,
            // whether or not the user confirmed. Reboots go to all devices in parallel, and
            // failures are reported in one dialog.
            TaskReboot = new CommandActionObj(
                async (x) =>
                {
                    MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                    if (Obj == null)
                    {
                        return;
                    }
                    MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                    if (VM == null)
                    {
                        return;
                    }
                    Control Cont = x as Control;
                    if (Cont == null)
                    {
                        return;
                    }
                    FocusObj = Cont;
                    CyclicPresetStopAll();
                    bool? Ret = MessageOkCancelWindow.ShowDialog(Properties.Resources.The_device_will_reboot_, VM.WScale, Obj);
                    // The row goes busy only after the prompt closes.
                    Activity = false;
                    if (Ret == true)
                    {
                        List<DapiErrorCode> ErrorCodes = new();
                        foreach (LA1Device Device in Devices)
                        {
                            ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                        }
                        await Task.Run(() => Parallel.ForEach(Devices, (Device, State, Index) => ErrorCodes[(int)Index] = Device.Dante.SetVendorReboot()));
                        List<string> Names = new();
                        DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                        for (int i = 0; i < Devices.Count; i++)
                        {
                            if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                            {
                                Names.Add(Devices[i].Dante.DeviceName);
                                ErrorCode = ErrorCodes[i];
                            }
                        }
                        if (Names.Count > 0)
                        {
                            ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, ErrorCode);
                        }
                    }
                    CyclicPresetRestartAll();
                    Activity = true;
                },
                CanExcecute);

            // Device rows leave Leds empty. Only headers get Multi, All_On and All_Off.
            Leds = new();
            if (RowType == Constant.RowTypeGroupHeader)
            {
                Leds.Add(Properties.Resources.Multi);
                Leds.Add(Properties.Resources.All_On);
                Leds.Add(Properties.Resources.All_Off);
            }
            // Headers get Multi in front of Auto and Manual, so each header index is one above the
            // matching device index.
            Powers = new();
            if (RowType == Constant.RowTypeGroupHeader)
            {
                Powers.Add(Properties.Resources.Multi);
            }
            Powers.Add(Properties.Resources.Auto);
            Powers.Add(Properties.Resources.Manual);

            DapiErrorCode StatusCode = DapiErrorCode.AUD_SUCCESS;
            if (RowType != Constant.RowTypeGroupHeader)
            {
                if (Device != null)
                {
                    StatusCode = await DeviceViewGetLED(Communication);
                    if (StatusCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        return StatusCode;
                    }

                    StatusCode = await DeviceViewGetPowerControl(Communication);
                    if (StatusCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        return StatusCode;
                    }
                    StatusCode = await DeviceViewGetVersion();
                    if (StatusCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        return StatusCode;
                    }
                }
            }

            return DapiErrorCode.AUD_SUCCESS;
        }

        /// <summary>
        /// With Communication false, the cached Device.LED is used. Any value other than LedOff
        /// counts as on. A member then recomputes the header, so once every member has run, the
        /// header shows the common value or Multi.
        /// </summary>
        private async Task<DapiErrorCode> DeviceViewGetLED(bool Communication)
        {
            DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
            if (Communication)
            {
                ErrorCode = await Device.GetLEDAsync();
                if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return ErrorCode;
                }
            }
            if (Device.LED != Constant.LedOff)
            {
                LedsSel = Constant.LedSelOn;
            }
            else
            {
                LedsSel = Constant.LedSelOff;
            }
            if (RowType == Constant.RowTypeGroupDevice)
            {
                if (GropListViewModels.FindAll(Model => Model.LedsSel == LedsSel).Count == GropListViewModels.Count)
                {
                    GropHeader.LedsSel = LedsSel + 1;
                }
                else
                {
                    GropHeader.LedsSel = Constant.ComboSelMulti;
                }
            }

            return ErrorCode;
        }
        /// <summary>
        /// As with the LED, only PowerAuto shows Auto and any other value shows Manual.
        /// </summary>
        private async Task<DapiErrorCode> DeviceViewGetPowerControl(bool Communication)
        {
            DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
            if (Communication)
            {
                ErrorCode = await Device.GetPowerControlAsync();
                if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return ErrorCode;
                }
            }
            if (Device.PowerControl == Constant.PowerAuto)
            {
                PowersSel = Constant.PowerSelAuto;
            }
            else
            {
                PowersSel = Constant.PowerSelManual;
            }
            if (RowType == Constant.RowTypeGroupDevice)
            {
                if (GropListViewModels.FindAll(Model => Model.PowersSel == PowersSel).Count == GropListViewModels.Count)
                {
                    GropHeader.PowersSel = PowersSel + 1;
                }
                else
                {
                    GropHeader.PowersSel = Constant.ComboSelMulti;
                }
            }

            return ErrorCode;
        }
        /// <summary>
        /// Reads system, Dante and host versions in that order, stopping at the first failure. Only
        /// SysVersion is copied into this row.
        /// </summary>
        private async Task<DapiErrorCode> DeviceViewGetVersion()
        {
            DapiErrorCode ErrorCode = await Device.GetSystemVersionAsync();
            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
            {
                return ErrorCode;
            }
            SysVersion = Device.SystemVersion;

            ErrorCode = await Device.GetDanteVersionAsync();
            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
            {
                return ErrorCode;
            }

            ErrorCode = await Device.GetHostVersionAsync();
            return ErrorCode;
        }
        #endregion

        #region FIR
        /// <summary>
        /// Ten bank labels. Index n-1 holds the label built with n.
        /// </summary>
        public ObservableCollection<string> CurrBanks { get; set; }

        public ICommand FirItemSetting { get; set; }
        public ICommand funcCombo { get; set; }

        public string CurrBank
        {
            get { return this._CurrBank; }
            set
            {
                if (this._CurrBank != value)
                {
                    this._CurrBank = value;
                    this.RaisePropertyChanged(nameof(CurrBank));
                }
            }
        }

        public string PresetMode
        {
            get { return this._PresetMode; }
            set
            {
                if (this._PresetMode != value)
                {
                    this._PresetMode = value;
                    this.RaisePropertyChanged(nameof(PresetMode));
                }
            }
        }

        public bool Custom
        {
            get { return this._Custom; }
            set
            {
                if (this._Custom != value)
                {
                    this._Custom = value;
                    this.RaisePropertyChanged(nameof(Custom));
                }
            }
        }

        private async Task<DapiErrorCode> FirViewSetting(bool Communication)
        {
            // FIR settings dialog. FirWindow.Create may return null, and then nothing opens and
            // the preset polls are not paused. The display unit follows VM.UnitFtIn.
            FirItemSetting = new CommandActionObj((x) =>
            {
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = x as Control;
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;

                int DispUnit = Constant.DispUnitMeter;
                if (VM.UnitFtIn)
                {
                    DispUnit = Constant.DispUnitFtIn;
                }
                FirWindow Wind = FirWindow.Create(DeviceManager, Devices, VM.WScale, Obj, DispUnit);
                if (Wind != null)
                {
                    CyclicPresetStopAll();
                    Wind.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    Wind.Owner = Obj;
                    SubWindowPeriod SWPeriod = new(LA1Groups);
                    SWPeriod.Start();

                    Wind.ShowDialog();

                    SWPeriod.Stop();
                    CyclicPresetRestartAll();
                }
                Activity = true;
            },
            CanExcecute);

            // Bank selection: the chosen label is matched against the same strings that fill
            // CurrBanks. A label matching none of them leaves Bank1.
            funcCombo = new CommandActionObj(async (x) =>
            {
                if (SearchParentItem<Grid>(x as FrameworkElement).Visibility != Visibility.Visible)
                {
                    return;
                }
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = x as Control;
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;

                List<DapiErrorCode> ErrorCodes = new();
                foreach (LA1Device Device in Devices)
                {
                    ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                }
                byte Bank = Constant.Bank1;
                if (CurrBank.Equals(Properties.Resources.Preset__ + 1))
                {
                    Bank = Constant.Bank1;
                }
                else if (CurrBank.Equals(Properties.Resources.Preset__ + 2))
                {
                    Bank = Constant.Bank2;
                }
                else if (CurrBank.Equals(Properties.Resources.Preset__ + 3))
                {
                    Bank = Constant.Bank3;
                }
                else if (CurrBank.Equals(Properties.Resources.Preset__ + 4))
                {
                    Bank = Constant.Bank4;
                }
                else if (CurrBank.Equals(Properties.Resources.Preset__ + 5))
                {
                    Bank = Constant.Bank5;
                }
                else if (CurrBank.Equals(Properties.Resources.Preset__ + 6))
                {
                    Bank = Constant.Bank6;
                }
                else if (CurrBank.Equals(Properties.Resources.Preset__ + 7))
                {
                    Bank = Constant.Bank7;
                }
                else if (CurrBank.Equals(Properties.Resources.Preset__ + 8))
                {
                    Bank = Constant.Bank8;
                }
                else if (CurrBank.Equals(Properties.Resources.Preset__ + 9))
                {
                    Bank = Constant.Bank9;
                }
                else if (CurrBank.Equals(Properties.Resources.Preset__ + 10))
                {
                    Bank = Constant.Bank10;
                }
                // Bank is fixed before the loop, so every device gets the same bank.
                await Task.Run(() => Parallel.ForEach(Devices, (Device, State, Index) => ErrorCodes[(int)Index] = Device.SetBankSync(Bank)));
                List<string> Names = new();
                DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                for (int i = 0; i < Devices.Count; i++)
                {
                    if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                    {
                        Names.Add(Devices[i].Dante.DeviceName);
                        ErrorCode = ErrorCodes[i];
                    }
                }
                if (Names.Count > 0)
                {
                    ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, ErrorCode);
                }
                if (ErrorCodes.Find(ErrorCode => ErrorCode != DapiErrorCode.AUD_SUCCESS) == DapiErrorCode.AUD_SUCCESS)
                {
                    // 処理なし
                }
                else
                {
                    // On failure the combo is reset from the first device's CurrentBank, used as
                    // an index into CurrBanks.
                    CurrBank = CurrBanks[Device.CurrentBank];
                }

                Activity = true;
            },
            CanExcecute);

            // Device.CurrentBank indexes this list directly, so it must lie between 0 and 9. For
            // example, CurrentBank 2 selects the label built with 3.
            CurrBanks = new()
            {
                Properties.Resources.Preset__ + 1,
                Properties.Resources.Preset__ + 2,
                Properties.Resources.Preset__ + 3,
                Properties.Resources.Preset__ + 4,
                Properties.Resources.Preset__ + 5,
                Properties.Resources.Preset__ + 6,
                Properties.Resources.Preset__ + 7,
                Properties.Resources.Preset__ + 8,
                Properties.Resources.Preset__ + 9,
                Properties.Resources.Preset__ + 10,
            };

            // Device rows start with Custom false and take Device.Custom only when the mode is
            // outside types 1 to 6. Headers start at true.
            if (RowType != Constant.RowTypeGroupHeader)
            {
                Custom = false;
                if (Device != null)
                {
                    // 8-channel devices skip the bank and preset reads, which leaves CurrBank and
                    // PresetMode unset.
                    if (AudioSpec != Constant.AudioSpec8ch)
                    {
                        DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                        if (Communication)
                        {
                            ErrorCode = await Device.GetBankAsync();
                            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                            {
                                return ErrorCode;
                            }
                        }
                        CurrBank = CurrBanks[Device.CurrentBank];
                        if (Communication)
                        {
                            ErrorCode = await Device.GetPresetModeAsync();
                            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                            {
                                return ErrorCode;
                            }
                        }
                        if (Device.PresetMode == Constant.PresetModeType1)
                        {
                            PresetMode = Properties.Resources.Type__ + 1;
                        }
                        else if (Device.PresetMode == Constant.PresetModeType2)
                        {
                            PresetMode = Properties.Resources.Type__ + 2;
                        }
                        else if (Device.PresetMode == Constant.PresetModeType3)
                        {
                            PresetMode = Properties.Resources.Type__ + 3;
                        }
                        else if (Device.PresetMode == Constant.PresetModeType4)
                        {
                            PresetMode = Properties.Resources.Type__ + 4;
                        }
                        else if (Device.PresetMode == Constant.PresetModeType5)
                        {
                            PresetMode = Properties.Resources.Type__ + 5;
                        }
                        else if (Device.PresetMode == Constant.PresetModeType6)
                        {
                            PresetMode = Properties.Resources.Type__ + 6;
                        }
                        else
                        {
                            PresetMode = Properties.Resources.Custom;
                            Custom = Device.Custom;
                        }
                        if (RowType == Constant.RowTypeGroupDevice)
                        {
                            // The header's bank follows the last member that ran. A member copies
                            // its Custom into the header only while the header is still true, so
                            // once a member with false has run, the header stays false.
                            GropHeader.CurrBank = CurrBank;
                            if (GropHeader.Custom)
                            {
                                GropHeader.Custom = Custom;
                            }
                        }
                    }
                }
            }
            else
            {
                Custom = true;
            }

            return DapiErrorCode.AUD_SUCCESS;
        }
        #endregion

        #region Network
        public string DanteMac
        {
            get { return this._DanteMac; }
            set
            {
                if (this._DanteMac != value)
                {
                    this._DanteMac = value;
                    this.RaisePropertyChanged(nameof(DanteMac));
                }
            }
        }
        public string DanteIP
        {
            get { return this._DanteIP; }
            set
            {
                if (this._DanteIP != value)
                {
                    this._DanteIP = value;
                    this.RaisePropertyChanged(nameof(DanteIP));
                }
            }
        }
        public string HostMac
        {
            get { return this._HostMac; }
            set
            {
                if (this._HostMac != value)
                {
                    this._HostMac = value;
                    this.RaisePropertyChanged(nameof(HostMac));
                }
            }
        }
        public string HostIP
        {
            get { return this._HostIP; }
            set
            {
                if (this._HostIP != value)
                {
                    this._HostIP = value;
                    this.RaisePropertyChanged(nameof(HostIP));
                }
            }
        }
        public string LinkSpeed
        {
            get { return this._LinkSpeed; }
            set
            {
                if (this._LinkSpeed != value)
                {
                    this._LinkSpeed = value;
                    this.RaisePropertyChanged(nameof(LinkSpeed));
                }
            }
        }


        public ICommand Setting { get; set; }

        /// <summary>
        /// Builds the network settings command and, for device rows, reads the Dante network data
        /// and the host IP and MAC, stopping at the first failure.
        /// </summary>
        public async Task<DapiErrorCode> NetworkViewSetting()
        {
            // Network dialog for the first device, with all known devices passed in. Preset polls
            // pause while it is open.
            Setting = new CommandActionObj((x) =>
            {
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = x as Control;
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;
                NetworkWindo Wind = new(Device, AllLA1Devices, VM.WScale)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Obj
                };
                CyclicPresetStopAll();
                SubWindowPeriod SWPeriod = new(LA1Groups);
                SWPeriod.Start();

                Wind?.ShowDialog();

                SWPeriod.Stop();
                CyclicPresetRestartAll();
                Activity = true;
            },
            CanExcecute);

            DapiErrorCode StatusCode = DapiErrorCode.AUD_SUCCESS;
            if (RowType != Constant.RowTypeGroupHeader)
            {
                if (Device != null)
                {
                    StatusCode = await NetworkViewGetDanteNetwork();
                    if (StatusCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        return StatusCode;
                    }
                    StatusCode = await NetworkViewGetHostNetwork(true);
                    if (StatusCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        return StatusCode;
                    }
                }
            }

            return DapiErrorCode.AUD_SUCCESS;
        }
        /// <summary>
        /// The blocking GetDanteNetwork call runs on the thread pool. On success the address data
        /// is stored on Device, and the row shows IP, MAC and link speed. Subnet mask, gateway and
        /// the auto flag go only to Device. On failure neither Device nor the row changes.
        /// </summary>
        private async Task<DapiErrorCode> NetworkViewGetDanteNetwork()
        {
            string StrIP = string.Empty;
            string StrMac = string.Empty;
            string StrSpeed = string.Empty;
            string StrNetMask = string.Empty;
            string StrGateway = string.Empty;
            byte DanteIPAuto = 0;
            DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;

            await Task.Run(() =>
            {
                ErrorCode = Device.Dante.GetDanteNetwork(out StrIP, out StrMac, out StrSpeed, out StrNetMask, out StrGateway, ref DanteIPAuto);
            });
            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
            {
                return ErrorCode;
            }
            Device.DanteIPAddress = StrIP;
            Device.DanteMacAddress = StrMac;
            Device.DanteSubnetMask = StrNetMask;
            Device.DanteGateway = StrGateway;
            Device.DanteIPAuto = DanteIPAuto;
            DanteIP = StrIP;
            DanteMac = StrMac;
            LinkSpeed = StrSpeed;

            return ErrorCode;
        }
        /// <summary>
        /// Reads the host IP and, when GetMac is true, the host MAC. Setup passes true; the 1 s
        /// network tick passes false.
        /// </summary>
        private async Task<DapiErrorCode> NetworkViewGetHostNetwork(bool GetMac)
        {
            DapiErrorCode ErrorCode = await Device.GetHostIPAsync();
            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
            {
                return ErrorCode;
            }
            HostIP = Device.HostIPAddress;

            if (GetMac)
            {
                ErrorCode = await Device.GetHostMacAddressAsync();
                if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return ErrorCode;
                }
                HostMac = Device.HostMacAddress;
            }

            return ErrorCode;
        }
        #endregion

        #region Placement
        public ICommand GroupSetting { get; set; }
        public ICommand GroupDissolution { get; set; }
        public ICommand funcSetPosition { get; set; }
        public ObservableCollection<Customer> Customers { get; set; }

        /// <summary>
        /// Starts at the top-placement icon, so a row with no position still shows an icon.
        /// </summary>
        string _Position = @"..\Resources\icon_placement_h-top.png";
        public string Position
        {
            get { return this._Position; }
            set
            {
                if (this._Position != value)
                {
                    this._Position = value;
                    this.RaisePropertyChanged(nameof(Position));
                }
            }
        }

        /// <summary>
        /// Each placement constant maps to an icon. The -1 set before the device is read, and any
        /// other value, show the top icon while SelId keeps the value itself.
        /// </summary>
        public int SelId
        {
            get { return this._SelId; }
            set
            {
                if (this._SelId != value)
                {
                    this._SelId = value;
                    this.RaisePropertyChanged(nameof(SelId));

                    switch (_SelId)
                    {
                        case Constant.PositionHorizontalTop: Position = @"..\Resources\icon_placement_h-top.png"; break;
                        case Constant.PositionHorizontalBottom: Position = @"..\Resources\icon_placement_h-bottom.png"; break;
                        case Constant.PositionVerticalRight: Position = @"..\Resources\icon_placement_v-right.png"; break;
                        case Constant.PositionVerticalLeft: Position = @"..\Resources\icon_placement_v-left.png"; break;
                        default: Position = @"..\Resources\icon_placement_h-top.png"; break;
                    }
                }
            }
        }

        public async Task<DapiErrorCode> PlacementViewSetting(bool Communication)
        {
            // Group settings: every row goes inactive through VM.InActivityAll. On OK the list is
            // rebuilt through ListViewRebuild, and neither CyclicPresetRestartAll nor
            // VM.ActivityAll is called here. On cancel both are called.
            GroupSetting = new CommandActionObj((x) =>
            {
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = x as Control;
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;

                VM.InActivityAll();

                GroupSettingWindow Wind = new(AllLA1Devices, LA1Groups, Devices, VM.WScale)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Obj
                };
                if (Wind != null)
                {
                    CyclicPresetStopAll();
                    SubWindowPeriod SWPeriod = new(LA1Groups);
                    SWPeriod.Start();

                    if (Wind.ShowDialog() == true)
                    {
                        SWPeriod.Stop();
                        ListViewRebuild(Obj);
                    }
                    else
                    {
                        SWPeriod.Stop();
                        CyclicPresetRestartAll();
                        VM.ActivityAll();
                    }
                }
                else
                {
                    VM.ActivityAll();
                }
                Activity = true;
            },
            CanExcecute);

            // Group dissolution asks first, and on cancel it restarts the preset polls and
            // returns. After confirmation all rows go inactive and VM.Processing is set. Every
            // device gets SetGroupInitSync in parallel, failures are reported, and the list is
            // rebuilt whatever the results.
            GroupDissolution = new CommandActionObj(
                async (x) =>
                {
                    MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                    if (Obj == null)
                    {
                        return;
                    }
                    MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                    if (VM == null)
                    {
                        return;
                    }
                    CyclicPresetStopAll();
                    bool? Ret = MessageOkCancelWindow.ShowDialog(Properties.Resources.Beam_settings_will_be_discarded_by_changing_Group_Settings_, VM.WScale, Obj);
                    if (Ret != true)
                    {
                        CyclicPresetRestartAll();
                        return;
                    }
                    Control Cont = x as Control;
                    if (Cont == null)
                    {
                        return;
                    }
                    FocusObj = Cont;
                    VM.InActivityAll();
                    VM.Processing = true;
                    List<DapiErrorCode> ErrorCodes = new();
                    foreach (LA1Device Device in Devices)
                    {
                        ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                    }
                    await Task.Run(() => Parallel.ForEach(Devices, (Device, State, Index) => ErrorCodes[(int)Index] = Device.SetGroupInitSync()));
                    List<string> Names = new();
                    DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                    for (int i = 0; i < Devices.Count; i++)
                    {
                        if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                        {
                            Names.Add(Devices[i].Dante.DeviceName);
                            ErrorCode = ErrorCodes[i];
                        }
                    }
                    if (Names.Count > 0)
                    {
                        ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, ErrorCode);
                    }
                    ListViewRebuild(Obj);
                    VM.ActivityAll();
                },
                CanExcecute);

            // Placement is sent to all devices in parallel only when SelId lies between
            // PositionHorizontalTop and PositionVerticalRight inclusive. Otherwise nothing is
            // sent.
            funcSetPosition = new CommandActionObj(async (x) =>
            {
                if (SearchParentItem<Grid>(x as FrameworkElement).Visibility != Visibility.Visible)
                {
                    return;
                }
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = x as Control;
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;

                List<DapiErrorCode> ErrorCodes = new();
                foreach (LA1Device Device in Devices)
                {
                    ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                }
                if (SelId >= Constant.PositionHorizontalTop && SelId <= Constant.PositionVerticalRight)
                {
                    await Task.Run(() => Parallel.ForEach(Devices, (Device, State, Index) => ErrorCodes[(int)Index] = Device.SetPositionSync((byte)SelId)));

                    List<string> Names = new();
                    DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                    for (int i = 0; i < Devices.Count; i++)
                    {
                        if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                        {
                            Names.Add(Devices[i].Dante.DeviceName);
                            ErrorCode = ErrorCodes[i];
                        }
                    }
                    if (Names.Count > 0)
                    {
                        ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, ErrorCode);
                    }

                    if (ErrorCodes.Find(ErrorCode => ErrorCode != DapiErrorCode.AUD_SUCCESS) == DapiErrorCode.AUD_SUCCESS)
                    {
                        // 処理なし
                    }
                    else
                    {
                        // On failure SelId is reset from the first device's SetPosition value.
                        SelId = Device.SetPosition;
                    }
                }

                Activity = true;
            },
            CanExcecute);

            Customers = new()
            {
                new Customer() { Name = Properties.Resources.Horizontal_Top },
                new Customer() { Name = Properties.Resources.Horizontal_Bottom },
                new Customer() { Name = Properties.Resources.Vertical_Left },
                new Customer() { Name = Properties.Resources.Vertical_Right }
            };

            // -1 means no position. Headers keep it unless a member copies its value in below. The
            // header's placement follows the last member that ran, with no Multi state.
            SelId = -1;
            if (RowType != Constant.RowTypeGroupHeader)
            {
                if (Device != null)
                {
                    // With Communication false, the cached Device.SetPosition is used.
                    if (Communication)
                    {
                        DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                        ErrorCode = await Device.GetPositionAsync();
                        if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                        {
                            return ErrorCode;
                        }
                    }
                    SelId = Device.SetPosition;
                }
            }
            if (RowType == Constant.RowTypeGroupDevice)
            {
                GropHeader.SelId = SelId;
            }

            return DapiErrorCode.AUD_SUCCESS;
        }
        #endregion

        #region Routing
        public ObservableCollection<string> SRates { get; set; }
        public ObservableCollection<RxRoutingViewModel> RxRouting { get; set; }

        public ICommand funcSRateCombo { get; set; }

        public byte AudioSpec
        {
            get { return this._AudioSpec; }
            set
            {
                if (this._AudioSpec != value)
                {
                    this._AudioSpec = value;
                    this.RaisePropertyChanged(nameof(AudioSpec));
                }
            }
        }

        public string Spec
        {
            get { return this._Spec; }
            set
            {
                if (this._Spec != value)
                {
                    this._Spec = value;
                    this.RaisePropertyChanged(nameof(Spec));
                }
            }
        }

        public string SRate
        {
            get { return this._SRate; }
            set
            {
                if (this._SRate != value)
                {
                    this._SRate = value;
                    this.RaisePropertyChanged(nameof(SRate));
                }
            }
        }

        /// <summary>
        /// Builds the sample-rate command and the SRates and RxRouting collections. For device rows
        /// it then reads channel names, rates and audio spec, stopping at the first failure.
        /// </summary>
        public async Task<DapiErrorCode> RoutingViewSetting(bool Communication)
        {
            // Sample-rate change. Only a ComboBox sender is handled. The combo must be enabled,
            // and the Grid two levels above it must be visible.
            funcSRateCombo = new CommandActionObj(async (x) =>
            {
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                ComboBox Comb = x as ComboBox;
                if (Comb == null)
                {
                    return;
                }
                if (Comb.IsEnabled == false)
                {
                    return;
                }
                Grid grid = SearchParentItem<Grid>(x as FrameworkElement);
                if (grid == null)
                {
                    return;
                }
                grid = SearchParentItem<Grid>(grid);
                if (grid == null)
                {
                    return;
                }
                if (grid.Visibility != Visibility.Visible)
                {
                    return;
                }

                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = x as Control;
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;

                if (RowType == Constant.RowTypeGroupHeader)
                {
                    // Choosing Multi on the header sends nothing.
                    if (!SRate.Equals(Properties.Resources.Multi))
                    {
                        List<DapiErrorCode> ErrorCodes = new();
                        List<byte> Locks = new();
                        foreach (LA1Device Device in Devices)
                        {
                            ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                            Locks.Add(Constant.DanteLockStatusUnLock);
                        }
                        // Members show the chosen rate first. Failed, locked and non-supporting
                        // devices are set back below.
                        foreach (ListViewModel View in GropListViewModels)
                        {
                            View.SRate = SRate;
                        }
                        // A label matching none of the four leaves Rate at 0.
                        uint Rate = 0;
                        if (SRate == Properties.Resources._44_1k)
                        {
                            Rate = Constant.SRate44_1K;
                        }
                        else if (SRate == Properties.Resources._48k)
                        {
                            Rate = Constant.SRate48K;
                        }
                        else if (SRate == Properties.Resources._88_2k)
                        {
                            Rate = Constant.SRate88_2K;
                        }
                        else if (SRate == Properties.Resources._96k)
                        {
                            Rate = Constant.SRate96K;
                        }
                        // Two parallel passes. The first reads the lock state of each device that
                        // supports the rate. The second sets the rate only where that read
                        // succeeded and the device is not locked. Non-supporting devices keep
                        // their default entries and are skipped by the rate check.
                        await Task.Run(() =>
                        {
                            Parallel.ForEach(Devices, (Device, State, Index) =>
                            {
                                if (Device.AvailSRates.Contains(Rate))
                                {
                                    byte Lock = 0;
                                    ErrorCodes[(int)Index] = Device.Dante.GetDeviceLock(ref Lock);
                                    Locks[(int)Index] = Lock;
                                }
                            });
                            Parallel.ForEach(Devices, (Device, State, Index) =>
                            {
                                if (ErrorCodes[(int)Index] == DapiErrorCode.AUD_SUCCESS &&
                                    Locks[(int)Index] != Constant.DanteLockStatusLock &&
                                    Device.AvailSRates.Contains(Rate))
                                {
                                    ErrorCodes[(int)Index] = Device.SetSRateSync(Rate);
                                }
                            });
                        });
                        List<string> Names = new();
                        DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                        List<string> LockNames = new();
                        for (int i = 0; i < Devices.Count; i++)
                        {
                            // Failed, locked and devices without that rate show their last known rate again.
                            // Locked devices are reported in a separate dialog.
                            if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS || Locks[i] == Constant.DanteLockStatusLock || !Devices[i].AvailSRates.Contains(Rate))
                            {
                                if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                                {
                                    Names.Add(Devices[i].Dante.DeviceName);
                                    ErrorCode = ErrorCodes[i];
                                }
                                else if (Locks[i] == Constant.DanteLockStatusLock)
                                {
                                    LockNames.Add(Devices[i].Dante.DeviceName);
                                }
                                // There is no default case, so a cached rate outside the four
                                // leaves the member showing the chosen rate.
                                switch (Devices[i].CurrSRate)
                                {
                                    case Constant.SRate44_1K: GropListViewModels[i].SRate = Properties.Resources._44_1k; break;
                                    case Constant.SRate48K: GropListViewModels[i].SRate = Properties.Resources._48k; break;
                                    case Constant.SRate88_2K: GropListViewModels[i].SRate = Properties.Resources._88_2k; break;
                                    case Constant.SRate96K: GropListViewModels[i].SRate = Properties.Resources._96k; break;
                                }
                            }
                        }
                        if (Names.Count > 0)
                        {
                            ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, ErrorCode);
                        }
                        // Locked devices are named in their own dialog after the communication
                        // error.
                        if (LockNames.Count > 0)
                        {
                            ErrorMessage.ShowDeviceLockError(LockNames, VM.WScale, Obj);
                        }
                        // The header shows the common rate or Multi, compared against the first
                        // member, so at least one member is needed.
                        if (GropListViewModels.FindAll(Model => Model.SRate == GropListViewModels[0].SRate).Count != GropListViewModels.Count)
                        {
                            SRate = Properties.Resources.Multi;
                        }
                        else
                        {
                            SRate = GropListViewModels[0].SRate;
                        }
                    }
                }
                else
                {
                    uint Rate = 0;
                    if (SRate == Properties.Resources._44_1k)
                    {
                        Rate = Constant.SRate44_1K;
                    }
                    else if (SRate == Properties.Resources._48k)
                    {
                        Rate = Constant.SRate48K;
                    }
                    else if (SRate == Properties.Resources._88_2k)
                    {
                        Rate = Constant.SRate88_2K;
                    }
                    else if (SRate == Properties.Resources._96k)
                    {
                        Rate = Constant.SRate96K;
                    }
                    // Single row: only rates the device listed at setup are sent. A locked device
                    // gets the lock dialog, and AUD_ERR_INVALIDSTATE is set so the shared failure
                    // path resets the combo from Device.CurrSRate.
                    if (AvailSRates.Contains(Rate))
                    {
                        DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                        byte Lock = 0;
                        await Task.Run(() => ErrorCode = Device.Dante.GetDeviceLock(ref Lock));
                        if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                        {
                            ShowCommunicationError(VM.WScale, Obj, ErrorCode);
                        }
                        else if (Lock == Constant.DanteLockStatusLock)
                        {
                            ShowDeviceLockError(VM.WScale, Obj);
                            ErrorCode = DapiErrorCode.AUD_ERR_INVALIDSTATE;
                        }
                        else
                        {
                            ErrorCode = await Device.SetSRateAsync(Rate);
                            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                            {
                                ShowCommunicationError(VM.WScale, Obj, ErrorCode);
                            }
                        }
                        if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                        {
                            switch (Device.CurrSRate)
                            {
                                case Constant.SRate44_1K: SRate = Properties.Resources._44_1k; break;
                                case Constant.SRate48K: SRate = Properties.Resources._48k; break;
                                case Constant.SRate88_2K: SRate = Properties.Resources._88_2k; break;
                                case Constant.SRate96K: SRate = Properties.Resources._96k; break;
                            }
                        }
                    }
                    // Rates are labels, so a member copies its label to the header with no index
                    // offset.
                    if (RowType == Constant.RowTypeGroupDevice)
                    {
                        if (GropListViewModels.FindAll(Model => Model.SRate == SRate).Count == GropListViewModels.Count)
                        {
                            GropHeader.SRate = SRate;
                        }
                        else
                        {
                            GropHeader.SRate = Properties.Resources.Multi;
                        }
                    }
                }

                Activity = true;
            },
            CanExcecute);

            SRates = new();
            RxRouting = new();
            // A lock object is registered for each collection so WPF bindings can read them under
            // that lock when they change off the UI thread.
            BindingOperations.EnableCollectionSynchronization(SRates, new object());
            BindingOperations.EnableCollectionSynchronization(RxRouting, new object());
            // Headers get a fixed list with Multi first. Device rows list only the rates the
            // device reports.
            if (RowType == Constant.RowTypeGroupHeader)
            {
                SRates.Add(Properties.Resources.Multi);
                SRates.Add(Properties.Resources._44_1k);
                SRates.Add(Properties.Resources._48k);
                SRates.Add(Properties.Resources._88_2k);
                SRates.Add(Properties.Resources._96k);
            }

            if (RowType == Constant.RowTypeGroupHeader)
            {
                // A header has one channel entry, with ChAll true and an empty name.
                RxRouting.Add(new RxRoutingViewModel(DeviceManager, Devices, string.Empty, true, CanExcecute, this, 0));
            }
            else if (Device != null)
            {
                // With two or more receive channels, the list starts with an All entry and then
                // has one entry per channel with its index, so 8 channels give 9 entries. A
                // single-channel device gets only the channel 0 entry.
                ushort NumRxChannels = Device.Dante.GetNumRxChannels();
                if (2 <= NumRxChannels)
                {
                    RxRouting.Add(new RxRoutingViewModel(DeviceManager, Devices, Properties.Resources.All, true, CanExcecute, this, 0));

                    for (uint i = 0; i < NumRxChannels; ++i)
                    {
                        Device.Dante.GetRxChannelName(i, out string Name);
                        RxRouting.Add(new RxRoutingViewModel(DeviceManager, Devices, Name, false, CanExcecute, this, i));
                    }
                }
                else
                {
                    Device.Dante.GetRxChannelName(0, out string Name);
                    RxRouting.Add(new RxRoutingViewModel(DeviceManager, Devices, Name, false, CanExcecute, this, 0));
                }

                DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                if (Communication)
                {
                    ErrorCode = await Device.GetSRateAsync();
                    if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        return ErrorCode;
                    }
                }
                // The device's list is kept for the single-row rate check. Rates outside the four
                // known ones get no label.
                AvailSRates = Device.AvailSRates;
                foreach (uint Rate in AvailSRates)
                {
                    switch (Rate)
                    {
                        case Constant.SRate44_1K: SRates.Add(Properties.Resources._44_1k); break;
                        case Constant.SRate48K: SRates.Add(Properties.Resources._48k); break;
                        case Constant.SRate88_2K: SRates.Add(Properties.Resources._88_2k); break;
                        case Constant.SRate96K: SRates.Add(Properties.Resources._96k); break;
                    }
                }
                // A cached rate outside the four leaves SRate unchanged.
                switch (Device.CurrSRate)
                {
                    case Constant.SRate44_1K: SRate = Properties.Resources._44_1k; break;
                    case Constant.SRate48K: SRate = Properties.Resources._48k; break;
                    case Constant.SRate88_2K: SRate = Properties.Resources._88_2k; break;
                    case Constant.SRate96K: SRate = Properties.Resources._96k; break;
                }
                if (RowType == Constant.RowTypeGroupDevice)
                {
                    // Each member recomputes the header, so after the last member runs, the header
                    // shows the common rate or Multi.
                    if (GropListViewModels.FindAll(Model => Model.SRate == SRate).Count == GropListViewModels.Count)
                    {
                        GropHeader.SRate = SRate;
                    }
                    else
                    {
                        GropHeader.SRate = Properties.Resources.Multi;
                    }
                }
                if (Communication)
                {
                    ErrorCode = await Device.GetAudioSpecAsync();
                    if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        return ErrorCode;
                    }
                }
                // Anything other than AudioSpec1ch is labelled 8ch.
                AudioSpec = Device.AudioSpec;
                if (AudioSpec == Constant.AudioSpec1ch)
                {
                    Spec = Properties.Resources._1ch;
                }
                else
                {
                    Spec = Properties.Resources._8ch;
                }
            }

            return DapiErrorCode.AUD_SUCCESS;
        }
        #endregion

        #region Sound
        public ObservableCollection<string> TestTones { get; set; }
        public ObservableCollection<string> Gains { get; set; }

        public ICommand Equalizer { get; set; }
        public ICommand funcTestTone { get; set; }
        public ICommand funcGain { get; set; }
        public ICommand funcDelay { get; set; }

        public int TestToneSel
        {
            get { return this._TestToneSel; }
            set
            {
                if (this._TestToneSel != value)
                {
                    this._TestToneSel = value;
                    this.RaisePropertyChanged(nameof(TestToneSel));
                }
            }
        }

        public string DelayDistance
        {
            get { return this._DelayDistance; }
            set
            {
                if (this._DelayDistance != value)
                {
                    this._DelayDistance = value;
                    this.RaisePropertyChanged(nameof(DelayDistance));
                }
            }
        }
        /// <summary>
        /// Stores the delay and, unless DelayMulti is set, refreshes DelayDistance on every set,
        /// even when the value is unchanged. Metres are value times DelayMsToMeter. In feet mode
        /// the result is converted to inches, whole feet are taken off with FeetToInch, and the
        /// remainder is rounded to whole inches. Example: 100 inches with FeetToInch 12 gives 8
        /// feet and 4 inches.
        /// </summary>
        public int DelayValue
        {
            get { return this._DelayValue; }
            set
            {
                if (this._DelayValue != value)
                {
                    this._DelayValue = value;
                    this.RaisePropertyChanged(nameof(DelayValue));
                }
                if (DelayMulti == false && MainWindowVM != null)
                {
                    if (MainWindowVM.UnitFtIn)
                    {
                        double Inch = value * Constant.DelayMsToMeter * Constant.MeterToInch;
                        int Feet = (int)(Inch / Constant.FeetToInch);
                        Inch -= Feet * Constant.FeetToInch;
                        DelayDistance = "= " + Feet.ToString() + Properties.Resources.feet + "/" + Inch.ToString("F0") + Properties.Resources.inch;
                    }
                    else
                    {
                        DelayDistance = "= " + (value * Constant.DelayMsToMeter).ToString(@"F2", Model.Constant.CultureInformation) + Properties.Resources.m;
                    }
                }
            }
        }

        /// <summary>
        /// Turning Multi off assigns DelayValue to itself, which rebuilds the distance text.
        /// Setting it to true blanks the text every time, even when the value did not change.
        /// </summary>
        public bool DelayMulti
        {
            get { return this._DelayMulti; }
            set
            {
                if (this._DelayMulti != value)
                {
                    this._DelayMulti = value;
                    this.RaisePropertyChanged(nameof(DelayMulti));
                    if (value == false)
                    {
                        DelayValue = DelayValue;
                    }
                }
                if (value == true)
                {
                    DelayDistance = string.Empty;
                }
            }
        }

        public int GainSel
        {
            get { return this._GainSel; }
            set
            {
                if (this._GainSel != value)
                {
                    this._GainSel = value;
                    this.RaisePropertyChanged(nameof(GainSel));
                }
            }
        }

        public string LevelDb
        {
            get { return this._LevelDb; }
            set
            {
                if (this._LevelDb != value)
                {
                    this._LevelDb = value;
                    this.RaisePropertyChanged(nameof(LevelDb));
                }
            }
        }

        public string Level
        {
            get { return this._Level; }
            set
            {
                if (this._Level != value)
                {
                    this._Level = value;
                    this.RaisePropertyChanged(nameof(Level));
                }
            }
        }

        public string Color
        {
            get { return this._Color; }
            set
            {
                if (this._Color != value)
                {
                    this._Color = value;
                    this.RaisePropertyChanged(nameof(Color));
                }
            }
        }
        /// <summary>
        /// Starts with the no-signal colour until a band is chosen.
        /// </summary>
        string _Color = Constant.SignalLevelColorNone;

        /// <summary>
        /// Internal peak-hold value with no change notification.
        /// </summary>
        public float SignalLevel
        {
            get { return this._SignalLevel; }
            set
            {
                if (this._SignalLevel != value)
                {
                    this._SignalLevel = value;
                }
            }
        }

        /// <summary>
        /// Builds the equalizer, test tone, delay and gain commands and choices. For device rows it
        /// then reads test tone, delay and analog gain, stopping at the first failure.
        /// </summary>
        public async Task<DapiErrorCode> SoundViewSetting(bool StartUp, bool Communication)
        {
            // Equalizer: a header refuses while any member other than an unknown-device row is
            // disconnected, and names those members. Otherwise, and for a connected device row,
            // EQWindow opens for all devices with the preset polls paused.
            Equalizer = new CommandActionObj((x) =>
            {
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = x as Control;
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;
                if (RowType == Constant.RowTypeGroupHeader)
                {
                    List<ListViewModel> Lists = GropListViewModels.FindAll(Model => Model.Status == StatusType.NETWORK_NO_CONNECTION && Model.RowType != Constant.RowTypeUnkownDevice);
                    if (Lists != null && Lists.Count > 0)
                    {
                        List<string> Names = new();
                        foreach (ListViewModel View in Lists)
                        {
                            Names.Add(View.Name);
                        }
                        if (Names.Count > 0)
                        {
                            ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, DapiErrorCode.AUD_ERR_NOTCONN);
                        }
                    }
                    else
                    {
                        EQWindow Wind = EQWindow.Create(Devices, VM.WScale);
                        if (Wind != null)
                        {
                            CyclicPresetStopAll();
                            Wind.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            Wind.Owner = Obj;
                            SubWindowPeriod SWPeriod = new(LA1Groups);
                            SWPeriod.Start();

                            Wind.ShowDialog();

                            SWPeriod.Stop();
                            CyclicPresetRestartAll();
                        }
                    }
                }
                else
                {
                    if (Status == StatusType.NETWORK_NO_CONNECTION)
                    {
                        ShowCommunicationError(VM.WScale, Obj, DapiErrorCode.AUD_ERR_NOTCONN);
                    }
                    else
                    {
                        EQWindow Wind = EQWindow.Create(Devices, VM.WScale);
                        if (Wind != null)
                        {
                            CyclicPresetStopAll();
                            Wind.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            Wind.Owner = Obj;
                            SubWindowPeriod SWPeriod = new(LA1Groups);
                            SWPeriod.Start();

                            Wind.ShowDialog();

                            SWPeriod.Stop();
                            CyclicPresetRestartAll();
                        }
                    }
                }
                Activity = true;
            },
            CanExcecute);

            // Test tone follows the LED pattern. A successful change also starts or stops the 30 s
            // refresh timer of this row, or of each member that succeeded.
            funcTestTone = new CommandActionObj(async (x) =>
            {
                if (SearchParentItem<Grid>(x as FrameworkElement).Visibility != Visibility.Visible)
                {
                    return;
                }
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = null;
                if (x is ToggleSwitch)
                {
                    if (x is not DependencyObject Button)
                    {
                        return;
                    }
                    Cont = ViewModelTool.GetChild<System.Windows.Controls.Primitives.ToggleButton>(Button);
                }
                else
                {
                    Cont = x as Control;
                }
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;

                if (RowType == Constant.RowTypeGroupHeader)
                {
                    if (TestToneSel != Constant.ComboSelMulti)
                    {
                        List<DapiErrorCode> ErrorCodes = new();
                        foreach (LA1Device Device in Devices)
                        {
                            ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                        }
                        foreach (ListViewModel View in GropListViewModels)
                        {
                            View.TestToneSel = TestToneSel - 1;
                        }
                        await Task.Run(() => Parallel.ForEach(Devices, (Device, State, Index) =>
                        {
                            if (TestToneSel - 1 == Constant.TestToneSelOn)
                            {
                                ErrorCodes[(int)Index] = Device.SetTestToneSync(Constant.TestToneOn);
                            }
                            else
                            {
                                ErrorCodes[(int)Index] = Device.SetTestToneSync(Constant.TestToneOff);
                            }
                        }));
                        List<string> Names = new();
                        DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                        for (int i = 0; i < Devices.Count; i++)
                        {
                            if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                            {
                                Names.Add(Devices[i].Dante.DeviceName);
                                ErrorCode = ErrorCodes[i];
                                if (Devices[i].TestTone == Constant.TestToneOn)
                                {
                                    GropListViewModels[i].TestToneSel = Constant.TestToneSelOn;
                                }
                                else
                                {
                                    GropListViewModels[i].TestToneSel = Constant.TestToneSelOff;
                                }
                            }
                            else
                            {
                                // Only members whose device accepted the change start or stop
                                // their refresh timer.
                                if (TestToneSel - 1 == Constant.TestToneSelOn)
                                {
                                    GropListViewModels[i].TestToneTimerStart();
                                }
                                else
                                {
                                    GropListViewModels[i].TestToneTimerStop();
                                }
                            }
                        }
                        if (Names.Count > 0)
                        {
                            ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, ErrorCode);
                        }

                        // The header falls back to Multi when any member differs after the
                        // rollbacks.
                        if (GropListViewModels.FindAll(Model => Model.TestToneSel == TestToneSel - 1).Count != GropListViewModels.Count)
                        {
                            TestToneSel = Constant.ComboSelMulti;
                        }
                    }
                }
                else
                {
                    DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                    if (TestToneSel == Constant.TestToneSelOn)
                    {
                        ErrorCode = await Device.SetTestToneAsync(Constant.TestToneOn);
                    }
                    else
                    {
                        ErrorCode = await Device.SetTestToneAsync(Constant.TestToneOff);
                    }
                    if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        ShowCommunicationError(VM.WScale, Obj, ErrorCode);
                        if (Device.TestTone == Constant.TestToneOn)
                        {
                            TestToneSel = Constant.TestToneSelOn;
                        }
                        else
                        {
                            TestToneSel = Constant.TestToneSelOff;
                        }
                    }
                    else
                    {
                        // The timer starts only after the device accepted the tone, and it stops
                        // when the tone was turned off.
                        if (TestToneSel == Constant.TestToneSelOn)
                        {
                            TestToneTimerStart();
                        }
                        else
                        {
                            TestToneTimerStop();
                        }
                    }
                    if (RowType == Constant.RowTypeGroupDevice)
                    {
                        if (GropListViewModels.FindAll(Model => Model.TestToneSel == TestToneSel).Count == GropListViewModels.Count)
                        {
                            GropHeader.TestToneSel = TestToneSel + 1;
                        }
                        else
                        {
                            GropHeader.TestToneSel = Constant.ComboSelMulti;
                        }
                    }
                }
                Activity = true;
            },
            CanExcecute);

            // Delay: the focus target is NumUpDown.FocusObj, not the sender. A header sends only
            // while it shows a single value. All members then take that value, failed members take
            // back their device's cached Delay, and the header shows Multi unless all members
            // agree.
            funcDelay = new CommandActionObj(async (x) =>
            {
                Grid grid = SearchParentItem<Grid>(x as FrameworkElement);
                if (grid == null)
                {
                    return;
                }
                if (grid.Visibility != Visibility.Visible)
                {
                    return;
                }
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                NumUpDown numUpDown = x as NumUpDown;
                if (numUpDown == null)
                {
                    return;
                }
                Control Cont = numUpDown.FocusObj as Control;
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;
                if (RowType == Constant.RowTypeGroupHeader)
                {
                    if (DelayMulti == false)
                    {
                        List<DapiErrorCode> ErrorCodes = new();
                        foreach (LA1Device Device in Devices)
                        {
                            ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                        }
                        foreach (ListViewModel View in GropListViewModels)
                        {
                            View.DelayValue = DelayValue;
                        }
                        // The cast to ushort is what SetDelaySync takes. The same value goes to
                        // every device in parallel.
                        await Task.Run(() => Parallel.ForEach(Devices, (Device, State, Index) => ErrorCodes[(int)Index] = Device.SetDelaySync((ushort)DelayValue)));
                        List<string> Names = new();
                        DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                        for (int i = 0; i < Devices.Count; i++)
                        {
                            if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                            {
                                Names.Add(Devices[i].Dante.DeviceName);
                                ErrorCode = ErrorCodes[i];
                                GropListViewModels[i].DelayValue = Devices[i].Delay;
                            }
                        }
                        if (Names.Count > 0)
                        {
                            ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, ErrorCode);
                        }

                        if (GropListViewModels.FindAll(Model => Model.DelayValue == GropListViewModels[0].DelayValue).Count != GropListViewModels.Count)
                        {
                            DelayMulti = true;
                        }
                        else
                        {
                            // All members agree, so the header takes the first member's value,
                            // which also refreshes its distance text.
                            DelayValue = GropListViewModels[0].DelayValue;
                        }
                    }
                }
                else
                {
                    DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                    ErrorCode = await Device.SetDelayAsync((ushort)DelayValue);
                    if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        ShowCommunicationError(VM.WScale, Obj, ErrorCode);
                        DelayValue = Device.Delay;
                    }
                    if (RowType == Constant.RowTypeGroupDevice)
                    {
                        if (GropListViewModels.FindAll(Model => Model.DelayValue == DelayValue).Count == GropListViewModels.Count)
                        {
                            // DelayMulti is set false after DelayValue on purpose. If the header
                            // showed Multi, the DelayValue assignment skipped the distance text,
                            // and clearing Multi rebuilds it.
                            GropHeader.DelayValue = DelayValue;
                            GropHeader.DelayMulti = false;
                        }
                        else
                        {
                            GropHeader.DelayMulti = true;
                        }
                    }
                }
                Activity = true;
            },
            CanExcecute);

            // Gain follows the LED pattern with four steps. The header list puts Multi in front,
            // so GainSel - 1 is the member index. Any unknown value maps to 0 dB in both
            // directions.
            funcGain = new CommandActionObj(async (x) =>
            {
                if (SearchParentItem<Grid>(x as FrameworkElement).Visibility != Visibility.Visible)
                {
                    return;
                }
                MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                if (Obj == null)
                {
                    return;
                }
                MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                if (VM == null)
                {
                    return;
                }
                Control Cont = x as Control;
                if (Cont == null)
                {
                    return;
                }
                FocusObj = Cont;
                Activity = false;

                if (RowType == Constant.RowTypeGroupHeader)
                {
                    if (GainSel != Constant.ComboSelMulti)
                    {
                        List<DapiErrorCode> ErrorCodes = new();
                        foreach (LA1Device Device in Devices)
                        {
                            ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                        }
                        foreach (ListViewModel View in GropListViewModels)
                        {
                            View.GainSel = GainSel - 1;
                        }
                        sbyte AnalogGain = 0;
                        switch (GainSel - 1)
                        {
                            case Constant.ComboGain0Db: AnalogGain = Constant.AnalogGain0Db; break;
                            case Constant.ComboGain6Db: AnalogGain = Constant.AnalogGain6Db; break;
                            case Constant.ComboGain12Db: AnalogGain = Constant.AnalogGain12Db; break;
                            case Constant.ComboGain15_5Db: AnalogGain = Constant.AnalogGain15_5Db; break;
                            default: AnalogGain = Constant.AnalogGain0Db; break;
                        }
                        await Task.Run(() => Parallel.ForEach(Devices, (Device, State, Index) => ErrorCodes[(int)Index] = Device.SetAnalogGainSync(AnalogGain)));
                        List<string> Names = new();
                        DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                        for (int i = 0; i < Devices.Count; i++)
                        {
                            if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                            {
                                Names.Add(Devices[i].Dante.DeviceName);
                                ErrorCode = ErrorCodes[i];
                                ListViewModel Model = GropListViewModels[i];
                                int Sel;
                                // A failed member is set back from its device's cached AnalogGain.
                                // An unknown gain shows as 0 dB.
                                switch (Devices[i].AnalogGain)
                                {
                                    case Constant.AnalogGain0Db: Sel = Constant.ComboGain0Db; break;
                                    case Constant.AnalogGain6Db: Sel = Constant.ComboGain6Db; break;
                                    case Constant.AnalogGain12Db: Sel = Constant.ComboGain12Db; break;
                                    case Constant.AnalogGain15_5Db: Sel = Constant.ComboGain15_5Db; break;
                                    default: Sel = Constant.ComboGain0Db; break;
                                }
                                Model.GainSel = Sel;
                            }
                        }
                        if (Names.Count > 0)
                        {
                            ErrorMessage.ShowCommunicationError(Names, VM.WScale, Obj, ErrorCode);
                        }
                        if (GropListViewModels.FindAll(Model => Model.GainSel == GainSel - 1).Count != GropListViewModels.Count)
                        {
                            GainSel = Constant.ComboSelMulti;
                        }
                    }
                }
                else
                {
                    DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                    sbyte AnalogGain = 0;
                    switch (GainSel)
                    {
                        case Constant.ComboGain0Db: AnalogGain = Constant.AnalogGain0Db; break;
                        case Constant.ComboGain6Db: AnalogGain = Constant.AnalogGain6Db; break;
                        case Constant.ComboGain12Db: AnalogGain = Constant.AnalogGain12Db; break;
                        case Constant.ComboGain15_5Db: AnalogGain = Constant.AnalogGain15_5Db; break;
                        default: AnalogGain = Constant.AnalogGain0Db; break;
                    }
                    ErrorCode = await Device.SetAnalogGainAsync(AnalogGain);
                    if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        ShowCommunicationError(VM.WScale, Obj, ErrorCode);
                        switch (Device.AnalogGain)
                        {
                            case Constant.AnalogGain0Db: GainSel = Constant.ComboGain0Db; break;
                            case Constant.AnalogGain6Db: GainSel = Constant.ComboGain6Db; break;
                            case Constant.AnalogGain12Db: GainSel = Constant.ComboGain12Db; break;
                            case Constant.AnalogGain15_5Db: GainSel = Constant.ComboGain15_5Db; break;
                            default: GainSel = Constant.ComboGain0Db; break;
                        }
                    }
                    if (RowType == Constant.RowTypeGroupDevice)
                    {
                        if (GropListViewModels.FindAll(Model => Model.GainSel == GainSel).Count == GropListViewModels.Count)
                        {
                            GropHeader.GainSel = GainSel + 1;
                        }
                        else
                        {
                            GropHeader.GainSel = Constant.ComboSelMulti;
                        }
                    }
                }
                Activity = true;
            },
            CanExcecute);

            // Color is reset here on every setup. The 100 ms tick replaces it when a band label
            // changes.
            Color = @"#FFFFFFFF";
            TestTones = new();
            if (RowType == Constant.RowTypeGroupHeader)
            {
                TestTones.Add(Properties.Resources.Multi);
                TestTones.Add(Properties.Resources.All_On);
                TestTones.Add(Properties.Resources.All_Off);
            }
            Gains = new();
            if (RowType == Constant.RowTypeGroupHeader)
            {
                Gains.Add(Properties.Resources.Multi);
            }
            Gains.Add(Properties.Resources.PM_0_0dB);
            Gains.Add(Properties.Resources.P_6_0dB);
            Gains.Add(Properties.Resources.P_12_0dB);
            Gains.Add(Properties.Resources.P_15_5dB);
            if (RowType != Constant.RowTypeGroupHeader)
            {
                // The lowest value makes the first meter reading count as higher, so it shows at
                // once.
                SignalLevel = -10000;

                DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                if (Communication)
                {
                    // At startup the tone is switched off instead of read. Either way, the combo
                    // then follows Device.TestTone.
                    if (StartUp)
                    {
                        ErrorCode = await Device.SetTestToneAsync(Constant.TestToneOff);
                    }
                    else
                    {
                        ErrorCode = await Device.GetTestToneAsync();
                    }
                    if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        return ErrorCode;
                    }
                }
                if (Device.TestTone != Constant.TestToneOff)
                {
                    TestToneSel = Constant.TestToneSelOn;
                }
                else
                {
                    TestToneSel = Constant.TestToneSelOff;
                }
                if (RowType == Constant.RowTypeGroupDevice)
                {
                    if (GropListViewModels.FindAll(Model => Model.TestToneSel == TestToneSel).Count == GropListViewModels.Count)
                    {
                        GropHeader.TestToneSel = TestToneSel + 1;
                    }
                    else
                    {
                        GropHeader.TestToneSel = Constant.ComboSelMulti;
                    }
                }

                if (Communication)
                {
                    ErrorCode = await Device.GetDelayAsync();
                    if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        return ErrorCode;
                    }
                }
                // With Communication false, the cached Device.Delay is used, and the setter builds
                // the distance text.
                DelayValue = Device.Delay;
                if (RowType == Constant.RowTypeGroupDevice)
                {
                    if (GropListViewModels.FindAll(Model => Model.DelayValue == DelayValue).Count == GropListViewModels.Count)
                    {
                        GropHeader.DelayValue = DelayValue;
                        GropHeader.DelayMulti = false;
                    }
                    else
                    {
                        GropHeader.DelayMulti = true;
                    }
                }

                if (Communication)
                {
                    ErrorCode = await Device.GetAnalogGainAsync();
                    if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        return ErrorCode;
                    }
                }
                // An unknown gain shows as 0 dB.
                switch (Device.AnalogGain)
                {
                    case Constant.AnalogGain0Db: GainSel = Constant.ComboGain0Db; break;
                    case Constant.AnalogGain6Db: GainSel = Constant.ComboGain6Db; break;
                    case Constant.AnalogGain12Db: GainSel = Constant.ComboGain12Db; break;
                    case Constant.AnalogGain15_5Db: GainSel = Constant.ComboGain15_5Db; break;
                    default: GainSel = Constant.ComboGain0Db; break;
                }
                if (RowType == Constant.RowTypeGroupDevice)
                {
                    if (GropListViewModels.FindAll(Model => Model.GainSel == GainSel).Count == GropListViewModels.Count)
                    {
                        GropHeader.GainSel = GainSel + 1;
                    }
                    else
                    {
                        GropHeader.GainSel = Constant.ComboSelMulti;
                    }
                }
            }

            return DapiErrorCode.AUD_SUCCESS;
        }

        /// <summary>
        /// Every 30 s the tone-on command is sent again while the selection is on. Once the
        /// selection is off, the timer stops itself. The result of the send is ignored.
        /// </summary>
        private async void TestToneTimerTick(object sender, EventArgs e)
        {
            if (TestToneSel == Constant.TestToneSelOn)
            {
                await Device.SetTestToneAsync(Constant.TestToneOn);
            }
            else
            {
                TestToneTimerStop();
            }
        }
        DispatcherTimer TestToneTimer;

        /// <summary>
        /// Stops any earlier timer before replacing it, so only one runs per row.
        /// </summary>
        public void TestToneTimerStart()
        {
            TestToneTimerStop();
            TestToneTimer = new();
            TestToneTimer.Tick += TestToneTimerTick;
            TestToneTimer.Interval = new TimeSpan(0, 0, 0, 30);
            TestToneTimer.Start();
        }

        /// <summary>
        /// The stopped timer stays in the field; Start creates a new one.
        /// </summary>
        public void TestToneTimerStop()
        {
            if (TestToneTimer != null)
            {
                TestToneTimer.Stop();
            }
        }

        /// <summary>
        /// Builds one tooltip line per channel. Invalid or muted readings give No_Detection, clip
        /// gives Overflow, and others show one decimal followed by dB. Example: readings -12.34 and
        /// clip give -12.3 with the dB label, a line break, then the Overflow label. The marker
        /// values match only by exact equality.
        /// </summary>
        void SetSignalLevelToolTip(List<float> FLevels)
        {
            if (FLevels == null)
            {
                return;
            }
            if (FLevels.Count <= 0)
            {
                return;
            }
            string Str = string.Empty;
            bool First = true;
            foreach (float FLevel in FLevels)
            {
                if (First)
                {
                    First = false;
                }
                else
                {
                    Str += "\n";
                }
                if (FLevel == Constant.SignalLevelInvalid || FLevel == Constant.SignalLevelMute)
                {
                    Str += Properties.Resources.No_Detection;
                }
                else if (FLevel == Constant.SignalLevelClip)
                {
                    Str += Properties.Resources.Overflow;
                }
                else
                {
                    Str += FLevel.ToString("F1", Model.Constant.CultureInformation) + Properties.Resources.dB;
                }
            }
            LevelDb = Str;
        }

        #endregion

        /// <summary>
        /// Name editing: every row goes inactive, and the preset polls pause while NameEditWindow
        /// is open. On OK the dialog's name is written to the first device and to the row.
        /// SubWindowPeriod stops and the preset polls restart on every path.
        /// </summary>
        void EditName(object x)
        {
            MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
            if (Obj == null)
            {
                return;
            }
            MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
            if (VM == null)
            {
                return;
            }
            Control Cont = x as Control;
            if (Cont == null)
            {
                return;
            }
            FocusObj = Cont;

            // This command does not use the row's own Activity. InActivityAll and ActivityAll act
            // on all rows instead.
            VM.InActivityAll();
            NameEditWindow Wind = new(DeviceManager, Device, LA1Groups, VM.WScale)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Obj
            };
            CyclicPresetStopAll();
            SubWindowPeriod SWPeriod = new(LA1Groups);
            SWPeriod.Start();
            if (Wind != null)
            {
                if (Wind.ShowDialog() == true)
                {
                    SWPeriod.Stop();
                    CyclicPresetRestartAll();
                    Device.Dante.DeviceName = Wind.ViewModel.Name;

                    this.Name = Device.Dante.DeviceName;
                }
                else
                {
                    SWPeriod.Stop();
                    CyclicPresetRestartAll();
                }
            }
            else
            {
                SWPeriod.Stop();
                CyclicPresetRestartAll();
            }
            VM.ActivityAll();
        }

        /// <summary>
        /// One receive-channel entry of a row, or its All entry. The status icons work as in the
        /// row, but there is no SUBSCRIPTION case, so the mixed state exists only at row level.
        /// </summary>
        public class RxRoutingViewModel : INotifyPropertyChanged
        {
            private readonly DeviceManagement DeviceManager;
            private readonly List<LA1Device> Devices;
            private readonly ListViewModel Model;

            #region プロパティ
            public event PropertyChangedEventHandler PropertyChanged;

            private void RaisePropertyChanged([CallerMemberName] string PropertyName = null)
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
            }

            public ICommand RoutingSetting { get; set; }

            private string _ChName;
            public string ChName
            {
                get { return this._ChName; }
                set
                {
                    if (this._ChName != value)
                    {
                        this._ChName = value;
                        this.RaisePropertyChanged(nameof(ChName));
                    }
                }
            }

            private string _Routing;
            public string Routing
            {
                get { return this._Routing; }
                set
                {
                    if (this._Routing != value)
                    {
                        this._Routing = value;
                        this.RaisePropertyChanged(nameof(Routing));
                    }
                }
            }
            /// <summary>
            /// Last known multicast flag. It has no notification and is read only when the routing
            /// text is built.
            /// </summary>
            public bool Multicast;

            private bool _ChAll;
            public bool ChAll
            {
                get { return this._ChAll; }
                set
                {
                    if (this._ChAll != value)
                    {
                        this._ChAll = value;
                        this.RaisePropertyChanged(nameof(ChAll));
                    }
                }
            }
            /// <summary>
            /// Channel number handed to SubscriptionWindow, kept below MaxLA1RxChNum by the
            /// constructor.
            /// </summary>
            public uint ChIndex;

            private StatusType _Status;
            private string _StatusImage;
            private string _StatusMessage;
            public StatusType Status
            {
                get { return this._Status; }
                set
                {
                    if (this._Status != value)
                    {
                        this._Status = value;
                        switch (value)
                        {
                            case StatusType.NORMAL:
                                StatusImage = @"..\Resources\icon_signal_green.png";
                                StatusMessage = null;
                                break;
                            case StatusType.SUBSCRIPTION_BANDWIDTH:
                                StatusImage = @"..\Resources\icon_signal_yellow.png";
                                StatusMessage = Properties.Resources.The_Transmitter_Receiver_cannot_support_additional_audio_flow_;
                                break;
                            case StatusType.SUBSCRIPTION_FORMAT:
                                StatusImage = @"..\Resources\icon_signal_yellow.png";
                                StatusMessage = Properties.Resources.The_Transceiver_Channel_Formats_do_not_match_;
                                break;
                            case StatusType.SUBSCRIPTION_TX:
                                StatusImage = @"..\Resources\icon_signal_yellow.png";
                                StatusMessage = Properties.Resources.No_transmission_detected_from_the_Transmitter_;
                                break;
                            case StatusType.PROTECT:
                                StatusImage = @"..\Resources\icon_signal_red.png";
                                StatusMessage = Properties.Resources.Safeguard_Processing_State__Please_check_the_device_;
                                break;
                            case StatusType.NETWORK_NO_CONNECTION:
                                StatusImage = @"..\Resources\icon_signal_gray.png";
                                StatusMessage = Properties.Resources.No_Network_Connection;
                                break;
                            case StatusType.ERROR_OCCURRED:
                                StatusImage = @"..\Resources\icon_signal_yellow.png";
                                StatusMessage = Properties.Resources.error_occurred_;
                                break;
                        }
                    }
                }
            }
            public string StatusImage
            {
                get { return this._StatusImage; }
                set
                {
                    if (this._StatusImage != value)
                    {
                        this._StatusImage = value;
                        this.RaisePropertyChanged(nameof(StatusImage));
                    }
                }
            }
            public string StatusMessage
            {
                get { return this._StatusMessage; }
                set
                {
                    if (this._StatusMessage != value)
                    {
                        this._StatusMessage = value;
                        this.RaisePropertyChanged(nameof(StatusMessage));
                    }
                }
            }
            #endregion

            /// <summary>
            /// The routing command is built before the fields below are assigned, and it reads them
            /// only when run. It stops every row's cyclic timers while SubscriptionWindow is open
            /// and restarts them afterwards. It marks the owning row busy through the row's private
            /// FocusObj and Activity.
            /// </summary>
            public RxRoutingViewModel(DeviceManagement DeviceManager, List<LA1Device> Devices, string Name, bool ChAll, Func<bool> CanExecute, ListViewModel Model, uint ChIndex)
            {
                RoutingSetting = new CommandActionObj((x) =>
                {
                    MainWindow Obj = SearchParentItem<MainWindow>(x as FrameworkElement);
                    if (Obj == null)
                    {
                        return;
                    }
                    MainWindowViewModel VM = Obj.DataContext as MainWindowViewModel;
                    if (VM == null)
                    {
                        return;
                    }
                    Control Cont = x as Control;
                    if (Cont == null)
                    {
                        return;
                    }

                    this.Model.FocusObj = Cont;
                    this.Model.Activity = false;
                    SubscriptionWindow Wind = new(this.DeviceManager, this.Devices, VM.WScale, ChName, this.ChAll, this.ChIndex)
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Obj
                    };
                    foreach (ListViewModel GModel in VM.ListViewModels)
                    {
                        GModel.CyclicTimerStop();
                    }
                    SubWindowPeriod SWPeriod = new(this.Model.LA1Groups);
                    SWPeriod.Start();

                    Wind?.ShowDialog();

                    SWPeriod.Stop();
                    foreach (ListViewModel GModel in VM.ListViewModels)
                    {
                        GModel.CyclicTimerStart();
                    }
                    this.Model.Activity = true;
                },
                    CanExecute);

                this.DeviceManager = DeviceManager;
                this.Devices = Devices;
                ChName = Name;
                this.ChIndex = ChIndex;
                // An index at or above MaxLA1RxChNum becomes 0.
                if (this.ChIndex >= Constant.MaxLA1RxChNum)
                {
                    this.ChIndex = 0;
                }
                this.ChAll = ChAll;
                StatusImage = @"..\Resources\icon_signal_green.png";
                StatusMessage = null;
                // _Status defaults to NONE, so this assignment changes nothing, and the next line
                // stores NORMAL through its branch.
                Status = StatusType.NONE;
                Status = StatusType.NORMAL;
                this.Model = Model;
                Routing = string.Empty;
            }
        }
    }
}
