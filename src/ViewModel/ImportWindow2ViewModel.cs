/*
 * Builds the import-mapping dialog that pairs each saved device parameter set with a discovered
 * device, checks every pairing, and writes the chosen settings to the matched devices. The
 * constructor turns the saved parameters into source, destination and arrow row lists. Group
 * entries are expanded into one row per slot, and default matches are found by host MAC.
 * CheckStatus, the one-second lock poll and the Update command keep row status and ApplyEnabled
 * current as selections and devices change. On OK, each enabled setting runs its step from
 * _importFunctions through ImportSetting, one after another, stopping at the first failure.
 */
using System;
using System.Net;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Windows.Input;
using Microsoft.VisualBasic.FileIO;
using FenneFen.View;
using FenneFen.Properties;
using FenneFen.Model;
using FenneFen.Model.DanteControl;

namespace FenneFen.ViewModel
{
    /// <summary>
    /// SourceDevices, DestinationDevices and ArrowDevices always grow together, one entry each per
    /// row, so position i in all three describes the same mapping. Several methods index one list
    /// with a position taken from another, so any change to row building must keep the three in
    /// step.
    /// </summary>
    public class ImportWindow2ViewModel : BaseViewModel
    {
        public ObservableCollection<ImportSourceDevice>             SourceDevices { get; set; }
        public ObservableCollection<ImportDestinationDevice>        DestinationDevices { get; set; }
        public ObservableCollection<ImportArrow>                    ArrowDevices { get; set; }
        /// <summary>
        /// All three commands take the dialog window as their parameter and do nothing unless it is
        /// an ImportWindow2.
        /// </summary>
        public ICommand                                             ButtonOK { get; set; }
        public ICommand                                             ButtonCancel { get; set; }
        public ICommand                                             ButtonUpdate { get; set; }

        /// <summary>
        /// Supplies the device list when the Update command rebuilds it, and is handed to the
        /// detect window's view model.
        /// </summary>
        private readonly DeviceManagement                                                                                           _deviceManager = null;
        /// <summary>
        /// Saved parameters in row order, one per row with a real source entry: group members and
        /// single devices, never headers or placeholders. Every import step pairs _params.Params[i]
        /// with importDevices[i]. This only works because ButtonOK collects destination names with
        /// exactly the same skips, so the two lists line up index by index.
        /// </summary>
        private readonly DeviceParams                                                                                               _params = null;
        /// <summary>
        /// One import step per setting, all with the same shape. Each takes the matched devices, an
        /// error-code list of the same length prefilled with success, and the progress view model,
        /// and returns false on any failure.
        /// </summary>
        readonly Dictionary<EnumImportValid, Func<List<LA1Device>, List<DapiErrorCode>, ProgressAsyncWindowViewModel, Task<bool>>> _importFunctions;
        /// <summary>
        /// Discovered devices that destination rows choose from; lookups match on Dante.DeviceName.
        /// The Update command replaces the whole list and pushes the new one into every destination
        /// row.
        /// </summary>
        private          List <LA1Device>                                                                                           _devices = null;
        /// <summary>
        /// Which settings the user chose to import. Keys are read with the indexer throughout, so
        /// the dictionary must contain every key tested here, or a KeyNotFoundException is thrown.
        /// </summary>
        private readonly Dictionary<EnumImportValid, bool>                                                                          _importValid = null;
        /// <summary>
        /// Written by CheckStatus and by each timer tick. It becomes true only when no non-header
        /// row shows the error color.
        /// </summary>
        public bool ApplyEnabled
        {
            get => _applyEnabled;
            set
            {
                if (_applyEnabled != value)
                {
                    _applyEnabled = value;
                    RaisePropertyChanged("ApplyEnabled");
                }
            }
        }
        /// <summary>
        /// Changing this width also sets the header width 50 wider; for example, 221 gives a header
        /// of 271. The equality check stops the cascade from raising events when nothing changed.
        /// </summary>
        public int NameWidthSource
        {
            get => _nameWidthSource;
            set
            {
                if (_nameWidthSource != value)
                {
                    _nameWidthSource = value;
                    RaisePropertyChanged("NameWidthSource");
                    NameWidthSourceHeader = NameWidthSource + 50;
                }
            }
        }
        public int NameWidthSourceHeader
        {
            get => _nameWidthSourceHeader;
            set
            {
                if (_nameWidthSourceHeader != value)
                {
                    _nameWidthSourceHeader = value;
                    RaisePropertyChanged("NameWidthSourceHeader");
                }
            }
        }
        /// <summary>
        /// Same cascade as the source width, for the destination column. The constructor sets it
        /// from the nameWidth argument.
        /// </summary>
        public int NameWidthDestination
        {
            get => _nameWidthDestination;
            set
            {
                if (_nameWidthDestination != value)
                {
                    _nameWidthDestination = value;
                    RaisePropertyChanged("NameWidthDestination");
                    NameWidthDestinationHeader = NameWidthDestination + 50;
                }
            }
        }
        public int NameWidthDestinationHeader
        {
            get => _nameWidthDestinationHeader;
            set
            {
                if (_nameWidthDestinationHeader != value)
                {
                    _nameWidthDestinationHeader = value;
                    RaisePropertyChanged("NameWidthDestinationHeader");
                }
            }
        }

        private int   _nameWidthSource;
        private int   _nameWidthDestination;
        private int   _nameWidthSourceHeader;
        private int   _nameWidthDestinationHeader;
        private bool  _applyEnabled;
        /// <summary>
        /// Cleared while a tick is running, so ticks that arrive during its awaits return at once
        /// instead of overlapping. It is set again at the end of each completed tick.
        /// </summary>
        private bool             ActiveTimer1s;
        /// <summary>
        /// Holds a timer only while polling runs. It is null after CyclicTimerStop, and a tick that
        /// finds it null returns early.
        /// </summary>
        private DispatcherTimer  DispatcherTimer1s;
        /// <summary>
        /// Wires the three commands and the step table, stores the inputs, then builds the rows. If
        /// deviceParams or its list is null, no rows are built and CheckStatus is not called, so
        /// ApplyEnabled stays false. The lock poll starts only when sampling rate, subscription or
        /// IP settings are to be imported.
        /// </summary>
        public  ImportWindow2ViewModel(DeviceManagement deviceManager, List<LA1Device> devices, Dictionary<EnumImportValid, bool> importValid, DeviceParams deviceParams, int nameWidth, double wScale) : base(wScale)
        {
            ButtonOK = new CommandActionObj(async x =>
            {
                bool                  result = false;
                ImportWindow2         wnd = x as ImportWindow2;

                if (wnd == null)
                {
                    return;
                }

                // The poll exists only for these three settings. It is stopped before any settings
                // are written, so no tick reads device locks during the import. CyclicTimerStop
                // does nothing when no timer exists.
                if ((_importValid[EnumImportValid.SamplingRate] == true) ||
                    (_importValid[EnumImportValid.Subscription] == true) ||
                    (_importValid[EnumImportValid.IPSettings] == true))
                {
                    CyclicTimerStop();
                }

                // With Activity false, any tick that still fires returns at its first check.
                Activity = false;

                if (_importValid != null && DestinationDevices != null && DestinationDevices.Count > 0)
                {
                    List<string>          destinationDeviceNames = new List<string>();
                    ProgressAsyncWindow   Progress;
                    ProgressAsyncWindowViewModel ProgressVM;
                    int                   rowIndex = 0;

                    // Collects one selected device name per row that carries saved parameters,
                    // skipping header rows and rows whose source is a placeholder. For example,
                    // rows header, A, empty slot, single S give the names [A, S] against the
                    // params [A, S]. The names come from SelectDeviceName, the SelId pick, not
                    // from SelVal.
                    foreach (ImportDestinationDevice destinationDevice in DestinationDevices)
                    {
                        if ((destinationDevice.RowType !=Constant.RowTypeGroupHeader) && (SourceDevices[rowIndex].RowType != Constant.RowTypeUnkownDevice))
                        {
                            destinationDeviceNames.Add(destinationDevice.SelectDeviceName);
                        }

                        rowIndex++;
                    }

                    // The progress window is modeless, owned by the dialog and centered on it,
                    // while each step is awaited on the UI thread.
                    Progress = new ProgressAsyncWindow(WScale)
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner                 = wnd
                    };

                    ProgressVM = Progress.DataContext as ProgressAsyncWindowViewModel;
                    if (ProgressVM == null)
                    {
                        return;
                    }

                    ProgressVM.ProgressState = ProgressBarState.ProgressReady;

                    Progress.Show();

                    ProgressVM.ProgressState = ProgressBarState.ProgressInProgress;

                    // Steps run in the dictionary's enumeration order, one at a time, each awaited
                    // before the next starts. A step that returns false ends the loop, so later
                    // settings are not written at all.
                    foreach (KeyValuePair<EnumImportValid, bool> Valid in _importValid)
                    {
                        if (Valid.Value == true)
                        {
                            if (_importFunctions.ContainsKey(Valid.Key) == true)
                            {
                                if (_importFunctions[Valid.Key] != null)
                                {
                                    result = await ImportSetting(destinationDeviceNames, _importFunctions[Valid.Key], ProgressVM);
                                }
                            }

                            if (result == false)
                            {
                                break;
                            }
                        }
                    }

                    // The bar is filled and marked completed or failed, stays for half a second,
                    // and is closed. A message box owned by the dialog then reports the overall
                    // result.
                    ProgressVM.Progress = 100;

                    if (result == true)
                    {
                        ProgressVM.ProgressState = ProgressBarState.ProgressCompleted;
                    }
                    else
                    {
                        ProgressVM.ProgressState = ProgressBarState.ProgressError;
                    }

                    await Task.Delay(500);

                    Progress.Close();

                    if (result == true)
                    {
                        MessageOkWindow.ShowDialog(Resources.Setup_successful, WScale, wnd);
                    }
                    else
                    {
                        MessageOkWindow.ShowDialog(Resources.Setup_failed_, WScale, wnd);
                    }
                }

                // DialogResult carries the import outcome back to the code that opened the dialog;
                // the window closes whether or not the import ran.
                wnd.DialogResult = result;
                wnd.Close();

                return;
            });
            // Stops polling and closes with a false result; BackDisplay is set on the window
            // before it closes.
            ButtonCancel = new CommandActionObj(x =>
            {
                ImportWindow2         wnd = x as ImportWindow2;

                if (wnd == null)
                {
                    return;
                }

                if ((_importValid[EnumImportValid.SamplingRate] == true) ||
                    (_importValid[EnumImportValid.Subscription] == true) ||
                    (_importValid[EnumImportValid.IPSettings] == true))
                {
                    CyclicTimerStop();
                }

                wnd.DialogResult     = false;
                wnd.BackDisplay      = true;
                wnd.Close();

                return;
            });
            // Re-runs discovery, rebuilds the device list and rematches every row. Processing
            // stays true and Activity false for the whole run, so lock-poll ticks return early
            // until the end, where Activity is set back to true.
            ButtonUpdate = new CommandActionWindow(async x =>
            {
                ImportWindow2         wnd = x as ImportWindow2;
                List<DapiErrorCode>   MacErrorCodes = new List<DapiErrorCode>();

                if (wnd == null)
                {
                    return;
                }

                Processing = true;

                Activity = false;

                // Discovery is restarted before the detect dialog opens. ShowDialog blocks here
                // until that dialog is closed, and only then is the device list read.
                DanteControlDllWrapper.BrowseRediscover();

                DetectWindow          DetectWnd = new DetectWindow(new DetectWindowViewModel(_deviceManager, WScale))
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner                 = wnd
                };

                if (DetectWnd == null)
                {
                    return;
                }

                DetectWnd.ShowDialog();

                await Task.Run(() =>
                {
                    // Waits until no update or lookup holds the device manager lock, then
                    // rebuilds the device list from LA1Devices.
                    _deviceManager.WaitLock();

                    // A new list is built instead of changing the old one. Each DanteDevice has
                    // its routing ended and started again before it is wrapped in a fresh
                    // LA1Device, so any earlier query results on LA1Device objects are dropped.
                    _devices = new List<LA1Device>();
                    foreach (DanteDevice dante in _deviceManager.LA1Devices)
                    {
                        dante.EndRouting();
                        dante.StartRouting();

                        LA1Device device = new LA1Device()
                        {
                            Dante = dante
                        };

                        _devices.Add(device);
                    }

                    if (_devices != null)
                    {
                        // One slot per device is prefilled with success, so the parallel loop can
                        // write by index without growing the list from several threads.
                        MacErrorCodes.Clear();
                        foreach (LA1Device device in _devices)
                        {
                            MacErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                        }

                        // Each device is queried in a fixed order: audio spec, preset mode, host
                        // MAC, host IP, Dante network. The first failing query ends that device's
                        // work and leaves its code in the slot. Devices whose queries all succeed
                        // then get the lock read; a failed lock read keeps its code but leaves
                        // DeviceLock unchanged.
                        Parallel.ForEach(_devices, (Device, State, Index) =>
                        {
                            if ((MacErrorCodes[(int)Index] = Device.GetAudioSpecSync()) != DapiErrorCode.AUD_SUCCESS)
                            {
                                return;
                            }
                            if ((MacErrorCodes[(int)Index] = Device.GetPresetModeSync()) != DapiErrorCode.AUD_SUCCESS)
                            {
                                return;
                            }
                            if ((MacErrorCodes[(int)Index] = Device.GetHostMacAddressSync()) != DapiErrorCode.AUD_SUCCESS)
                            {
                                return;
                            }
                            if ((MacErrorCodes[(int)Index] = Device.GetHostIPSync()) != DapiErrorCode.AUD_SUCCESS)
                            {
                                return;
                            }
                            if ((MacErrorCodes[(int)Index] = Device.GetDanteNetworkSync()) != DapiErrorCode.AUD_SUCCESS)
                            {
                                return;
                            }

                            byte DeviceLock = 0;

                            MacErrorCodes[(int)Index] = Device.Dante.GetDeviceLock(ref DeviceLock);
                            if (MacErrorCodes[(int)Index] == DapiErrorCode.AUD_SUCCESS)
                            {
                                Device.DeviceLock = DeviceLock;
                            }
                        });
                    }
                });

                // A device whose queries failed is reported; the last failing code is shown.
                List<string>          deviceError = new List<string>();
                DapiErrorCode         errorValue  = DapiErrorCode.AUD_SUCCESS;
                for (int i = 0; i < _devices.Count; i++)
                {
                    if (MacErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
                    {
                        deviceError.Add(_devices[i].Dante.DeviceName);
                        errorValue = MacErrorCodes[i];
                    }
                }
                if (deviceError.Count > 0)
                {
                    ErrorMessage.ShowCommunicationError(deviceError, WScale, wnd, errorValue);
                }

                Int32 rowIndex = 0;

                foreach (ImportDestinationDevice destinationDevice in DestinationDevices)
                {
                    // The device lists are refreshed and the default match is made again by host
                    // MAC. Header rows (type 1) and placeholder rows for a missing group member
                    // (type 4) are skipped because they have no parameters.
                    destinationDevice.DeviceNameUpdate(_devices);

                    if ((SourceDevices[rowIndex].RowType != Constant.RowTypeGroupHeader) && (SourceDevices[rowIndex].RowType != Constant.RowTypeUnkownDevice))
                    {
                        // Rows with no device of the same host MAC keep their previous SelVal,
                        // which CheckStatus then looks up in the new list. If several devices
                        // share the MAC, the last one in the list wins.
                        foreach (LA1Device device in _devices)
                        {
                            if (device.HostMacAddress.Equals(SourceDevices[rowIndex].Param.HostMacAddress) == true)
                            {
                                destinationDevice.SelVal = device.Dante.DeviceName;
                            }
                        }
                    }

                    rowIndex++;
                }

                // Status and ApplyEnabled are recomputed before Activity is set true, which is
                // what lets the lock poll resume.
                CheckStatus();

                Processing = false;
                Activity   = true;
            });

            // Every setting the dialog can import has a step here. ButtonOK looks steps up with
            // the same keys it reads from _importValid.
            _importFunctions = new Dictionary<EnumImportValid, Func<List<LA1Device>, List<DapiErrorCode>, ProgressAsyncWindowViewModel, Task<bool>>>
            {
                { EnumImportValid.Layout,           this.ImportLayout },
                { EnumImportValid.Group,            this.ImportGroup },
                { EnumImportValid.SamplingRate,     this.ImportSamplingRate },
                { EnumImportValid.Subscription,     this.ImportSubscription },
                { EnumImportValid.CustomPreset,     this.ImportCustomPreset },
                { EnumImportValid.BeamSetting,      this.ImportBeamSetting },
                { EnumImportValid.Delay,            this.ImportDelay },
                { EnumImportValid.AnalogInputGain,  this.ImportAnalogInputGain },
                { EnumImportValid.Equalizer,        this.ImportEqualizer },
                { EnumImportValid.IPSettings,       this.ImportIPSettings },
                { EnumImportValid.LEDDisplay,       this.ImportLEDDisplay },
                { EnumImportValid.PowerControl,     this.ImportPowerControl },
            };
            _deviceManager = deviceManager;
            _devices = devices;
            _importValid = importValid;

            // Starts empty and collects only the entries that get a real source row, in row order.
            _params = new DeviceParams
            {
                Params = new List<DeviceParam>()
            };

            SourceDevices = new ObservableCollection<ImportSourceDevice>();
            DestinationDevices = new ObservableCollection<ImportDestinationDevice>();
            ArrowDevices = new ObservableCollection<ImportArrow>();

            // Flips once per top-level entry, either a single device or a whole group. Every row
            // of one group therefore shares one shade, while neighbouring entries alternate.
            bool  backColorGray = false;
            if ((deviceParams != null) && (deviceParams.Params != null))
            {
                // A param whose device name already appears as a source row is skipped. This is
                // how each group is built only once: the first member met builds the whole block,
                // including fellow members found by GroupMacStr. Later params of the same group
                // then match an existing Name and add nothing.
                foreach (var param in deviceParams.Params)
                {
                    bool  exist = false;
                    foreach (var source in SourceDevices)
                    {
                        if (source.Name.Equals(param.DeviceName))
                        {
                            exist= true;
                            break;
                        }
                    }

                    if (exist == false)
                    {
                        // The member count is the number of MAC entries before the first all-zero
                        // or all-FF entry, each entry taken as 17 characters plus one separator.
                        // For example, members at 0 and 18 and the filler at 36 give 36 / 18 = 2.
                        // A filler at the very start gives 0, which is raised to 1; no filler at
                        // all gives Constant.MaxGroupDevices.
                        Int32 groupMacIndex = param.GroupMacStr.IndexOf("00-00-00-00-00-00");
                        if (groupMacIndex < 0)
                        {
                            groupMacIndex = param.GroupMacStr.IndexOf("FF-FF-FF-FF-FF-FF");
                        }

                        int  groupMacCount;

                        if (groupMacIndex != -1)
                        {
                            groupMacCount = groupMacIndex / ("00-00-00-00-00-00".Length+1);
                            if (groupMacCount <= 0)
                            {
                                groupMacCount = 1;
                            }
                        }
                        else
                        {
                            groupMacCount = Constant.MaxGroupDevices;
                        }

                        // A group block is built only when groups are imported and the count is at
                        // least 2. Otherwise, even a group member is shown as a single device row
                        // with its own parameters.
                        if (_importValid[EnumImportValid.Group] == true && groupMacCount >= 2)
                        {
                            SourceDevices.Add(new ImportSourceDevice(param, Constant.RowTypeGroupHeader, backColorGray, WScale));
                            DestinationDevices.Add(new ImportDestinationDevice(_devices, Constant.RowTypeGroupHeader, backColorGray, WScale, groupMacCount, 0));
                            ArrowDevices.Add(new ImportArrow(Visibility.Collapsed, WScale));

                            // The header row keeps its member rows in GroupDevices, so its
                            // identify command can reach the selection of every slot.
                            ImportDestinationDevice groupDestinationDevice = DestinationDevices[DestinationDevices.Count - 1];
                            var  groupMac = param.GroupMacStr;

                            // Each slot from 0 up to the count is filled in turn. A param belongs
                            // in the slot when its GroupMacStr equals this group's exactly and its
                            // own host MAC sits at that entry position, measured in 18-character
                            // steps as above. A host MAC missing from the string counts as
                            // position 0. The first param that matches takes the slot.
                            for (int index = 0; index < groupMacCount; index++)
                            {
                                bool  grpMemberExist = false;

                                foreach (DeviceParam grpDevice in deviceParams.Params)
                                {
                                    if (groupMac.Equals(grpDevice.GroupMacStr) == true)
                                    {
                                        Int32  hostMacIndex = grpDevice.GroupMacStr.IndexOf(grpDevice.HostMacAddress);
                                        int    hostMacPos;
                                        if (hostMacIndex != -1)
                                        {
                                            hostMacPos = hostMacIndex / (grpDevice.HostMacAddress.Length + 1);
                                        }
                                        else
                                        {
                                            hostMacPos = 0;
                                        }
                                        
                                        if (hostMacPos == index)
                                        {
                                            grpMemberExist = true;

                                            _params.Params.Add(grpDevice);

                                            SourceDevices.Add(new ImportSourceDevice(grpDevice, Constant.RowTypeGroupDevice, backColorGray, WScale));
                                            DestinationDevices.Add(new ImportDestinationDevice(_devices, Constant.RowTypeGroupDevice, backColorGray, WScale, groupMacCount, index));
                                            ArrowDevices.Add(new ImportArrow(Visibility.Visible, WScale));

                                            // The default selection is the discovered device with
                                            // the same host MAC; if several match, the last one
                                            // wins. Without a match, SelVal stays unset and
                                            // CheckStatus reports the row as not selected.
                                            foreach (LA1Device device in _devices)
                                            {
                                                if (device.HostMacAddress.Equals(grpDevice.HostMacAddress) == true)
                                                {
                                                    DestinationDevices[DestinationDevices.Count - 1].SelVal = device.Dante.DeviceName;
                                                }
                                            }

                                            groupDestinationDevice.GroupDevices.Add(DestinationDevices[DestinationDevices.Count - 1]);
                                            break;
                                        }
                                    }
                                }

                                // If no saved entry fills this slot, a placeholder source row
                                // (type 4) is added. The destination row is still a selectable
                                // member (type 2), but no parameters are added and its arrow is
                                // hidden.
                                if (grpMemberExist == false)
                                {
                                    SourceDevices.Add(new ImportSourceDevice(null, Constant.RowTypeUnkownDevice, backColorGray, WScale));
                                    DestinationDevices.Add(new ImportDestinationDevice(_devices, Constant.RowTypeGroupDevice, backColorGray, WScale, groupMacCount, index));
                                    ArrowDevices.Add(new ImportArrow(Visibility.Hidden, WScale));
                                }
                            }
                        }
                        else
                        {
                            // A single entry adds its param and one row with a visible arrow,
                            // paired by host MAC in the same way as group members.
                            _params.Params.Add(param);

                            SourceDevices.Add(new ImportSourceDevice(param, Constant.RowTypeSingleDevice, backColorGray, WScale));
                            DestinationDevices.Add(new ImportDestinationDevice(_devices, Constant.RowTypeSingleDevice, backColorGray, WScale, 1, 0));
                            ArrowDevices.Add(new ImportArrow(Visibility.Visible, WScale));

                            foreach (LA1Device device in _devices)
                            {
                                if (device.HostMacAddress.Equals(param.HostMacAddress) == true)
                                {
                                    DestinationDevices[DestinationDevices.Count - 1].SelVal = device.Dante.DeviceName;
                                }
                            }
                        }

                        backColorGray = (backColorGray == true) ? false : true;
                    }
                }

                // CheckStatus runs only when rows were built, giving every row its first status
                // and setting ApplyEnabled.
                CheckStatus();
            }

            // The destination width comes from the caller. The source width starts at 160 and is
            // widened below when the main window's TextWidth block is available.
            NameWidthDestination = nameWidth;
            NameWidthSource = 160;

            // Source側のデバイス名の表示が見切れないように幅を調整する。
            TextBlock textWidth = (Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is MainWindow) as MainWindow).TextWidth;
            // Each source name is measured in the font of the main window's TextWidth block. The
            // column becomes the larger of 200 and the widest measured width plus 41. For example,
            // a name 180.6 wide gives (int)180.6 + 41 = 221, with a header of 271. Header and
            // placeholder rows have empty names.
            if (textWidth != null)
            {
                int nameWidthSource = 200;

                foreach (ImportSourceDevice sourceDevice in SourceDevices)
                {
                    var formText = new FormattedText(
                        sourceDevice.Name,
                        CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface(textWidth.FontFamily, textWidth.FontStyle, textWidth.FontWeight, textWidth.FontStretch),
                        textWidth.FontSize,
                        Brushes.Black,
                        new NumberSubstitution(),
                        1);

                    if (nameWidthSource < (int)formText.Width + 1 + 10 + 30)
                    {
                        nameWidthSource = (int)formText.Width + 1 + 10 + 30;
                    }
                }

                NameWidthSource = nameWidthSource;
            }

            // Only these three settings start the poll, matching the lock check at the end of
            // CheckStatus.
            if ((_importValid[EnumImportValid.SamplingRate] == true) ||
                      (_importValid[EnumImportValid.Subscription] == true) ||
                      (_importValid[EnumImportValid.IPSettings] == true))
            {
                this.CyclicTimerStart();
            }
        }
        
        /// <summary>
        /// Refreshes every device's lock byte in parallel off the UI thread, then updates
        /// lock-related row status and ApplyEnabled on the UI thread. Ticks return early while
        /// Activity is false, while a previous tick is still running, or once the timer has been
        /// stopped.
        /// </summary>
        private async void DispatcherTimer1sTick(object sender, EventArgs e)
        {
            if (Activity == false)
            {
                return;
            }

            if (ActiveTimer1s == false)
            {
                return;
            }
            ActiveTimer1s = false;

            if (DispatcherTimer1s == null)
            {
                return;
            }

            await Task.Run(() =>
            {
                if (_devices != null)
                {
                    // A failed lock read leaves that device's previous DeviceLock in place, so the
                    // row keeps its last known lock state.
                    Parallel.ForEach(_devices, (Device, State, Index) =>
                    {
                        byte DeviceLock = 0;

                        DapiErrorCode errorCode = Device.Dante.GetDeviceLock(ref DeviceLock);

                        if (errorCode == DapiErrorCode.AUD_SUCCESS)
                        {
                            Device.DeviceLock = DeviceLock;
                        }
                    });
                }
            });

            // Rows in error for another reason, meaning the error color with a tooltip other than
            // the lock message, are left alone, so a lock never hides a more specific problem.
            // Rows that are OK, locked, or in error without a tooltip are rechecked against the
            // device named by their SelVal.
            foreach (ImportDestinationDevice dstDevice in DestinationDevices)
            {
                if ((_importValid[EnumImportValid.SamplingRate] == true) ||
                    (_importValid[EnumImportValid.Subscription] == true) ||
                    (_importValid[EnumImportValid.IPSettings] == true))
                {
                    if ((dstDevice.Color != Constant.StatusColorError) || (dstDevice.StatusToolTip == null) || dstDevice.StatusToolTip.Equals(Resources.The_device_is_locked))
                    {
                        LA1Device device = _devices.Find(Model => Model.Dante.DeviceName == dstDevice.SelVal);
                        if (device != null)
                        {
                            // A locked device turns the row into a lock error. An unlocked device
                            // clears only a lock error back to Applicable, so an error without a
                            // tooltip, such as a duplicate selection, stays.
                            if (device.DeviceLock == Constant.DanteLockStatusLock)
                            {
                                dstDevice.StatusToolTip = Resources.The_device_is_locked;
                                dstDevice.Status        = Resources.Error;
                                dstDevice.Color         = Constant.StatusColorError;
                            }
                            else
                            {
                                if ((dstDevice.StatusToolTip != null) && dstDevice.StatusToolTip.Equals(Resources.The_device_is_locked))
                                {
                                    dstDevice.StatusToolTip = null;
                                    dstDevice.Status        = Resources.Applicable;
                                    dstDevice.Color         = Constant.StatusColorOK;
                                }
                            }
                        }
                    }
                }
            }

            // Same rule as the end of CheckStatus: header rows never block Apply, whatever status
            // they show.
            bool  status = true;
            foreach (ImportDestinationDevice destinationDevice in DestinationDevices)
            {
                if ((destinationDevice.RowType != Constant.RowTypeGroupHeader) && (destinationDevice.Color == Constant.StatusColorError))
                {
                    status = false;
                    break;
                }
            }

            ApplyEnabled = status;

            ActiveTimer1s = true;
        }
        /// <summary>
        /// Each start creates a fresh timer with a one-second interval. DispatcherTimer raises Tick
        /// on the dispatcher of the thread that created it.
        /// </summary>
        private void  CyclicTimerStart()
        {
            ActiveTimer1s = true;

            DispatcherTimer1s = new DispatcherTimer();
            DispatcherTimer1s.Tick += new EventHandler(DispatcherTimer1sTick);
            DispatcherTimer1s.Interval = new TimeSpan(0, 0, 0, 1);  // 1秒周期
            DispatcherTimer1s.Start();
        }

        /// <summary>
        /// Stops the timer and drops it; calling it with no timer does nothing. A tick that is
        /// already queued returns when it finds the field null.
        /// </summary>
        public void  CyclicTimerStop()
        {
            if (DispatcherTimer1s != null)
            {
                DispatcherTimer1s.Stop();
                DispatcherTimer1s = null;
            }
        }

        /// <summary>
        /// Sets each destination row's Status, Color and StatusToolTip from its selection, then
        /// sets ApplyEnabled. The checks run in a fixed order, and the first failing one decides
        /// the row's message. A row that passes every check becomes Applicable with the OK color.
        /// Rows are paired with source rows by position.
        /// </summary>
        public void CheckStatus()
        {
            int index = 0;
            foreach (ImportDestinationDevice destinationDevice in DestinationDevices)
            {
                // The tooltip is cleared first, so a row that passes, or fails a check that sets
                // no message, shows no stale text.
                destinationDevice.StatusToolTip = null;

                // A destination row with no source row at the same position is always an error.
                if (index >= SourceDevices.Count)
                {
                    destinationDevice.Status = Resources.Error;
                    destinationDevice.Color  = Constant.StatusColorError;

                    index++;
                    continue;
                }

                // The selection is looked up by SelVal in _devices. A row whose SelVal names no
                // device gets the not-selected error and skips every other check.
                LA1Device device = _devices.Find(Model => Model.Dante.DeviceName == destinationDevice.SelVal);

                if (device == null)
                {
                    destinationDevice.StatusToolTip = Resources.Target_device_not_selected_;
                    destinationDevice.Status        = Resources.Error;
                    destinationDevice.Color         = Constant.StatusColorError;

                    index++;
                    continue;
                }

                // Two rows naming the same device are both marked as errors, without a tooltip.
                // For example, rows A, B, A give errors on the first and third, while B goes on to
                // the later checks.
                bool  duplicateSelection = false;
                foreach (ImportDestinationDevice otherDevice in DestinationDevices)
                {
                    if ((destinationDevice != otherDevice) && (destinationDevice.SelVal.Equals(otherDevice.SelVal) == true))
                    {
                        duplicateSelection = true;
                        break;
                    }
                }

                if (duplicateSelection == true)
                {
                    destinationDevice.Status = Resources.Error;
                    destinationDevice.Color  = Constant.StatusColorError;

                    index++;
                    continue;
                }

                // With group import, member rows need a device that is not in the 8ch audio spec
                // and is in Custom preset mode. When both fail, the 8ch message is the one shown.
                if (_importValid[EnumImportValid.Group] == true)
                {
                    if (destinationDevice.RowType == Constant.RowTypeGroupDevice)
                    {
                        // Group
                        if ((device.AudioSpec == Constant.AudioSpec8ch) || (device.Custom == false))
                        {
                            // Input : 128ch, Preset Mode : Custom 対象
                            if (device.AudioSpec == Constant.AudioSpec8ch)
                            {
                                destinationDevice.StatusToolTip = Resources.Input_Channel_Mode_is_not_mutched;
                            }
                            else if (device.Custom == false)
                            {
                                destinationDevice.StatusToolTip = Resources.Preset_Mode_is_not_muchecd;
                            }

                            destinationDevice.Status = Resources.Error;
                            destinationDevice.Color  = Constant.StatusColorError;

                            index++;
                            continue;
                        }
                    }
                }

                // Subscription needs the saved audio spec to equal the device's exactly. Header
                // and placeholder source rows carry no parameters and skip this check.
                if (_importValid[EnumImportValid.Subscription] == true)
                {
                    if ((SourceDevices[index].RowType != Constant.RowTypeGroupHeader) && (SourceDevices[index].RowType != Constant.RowTypeUnkownDevice) && (SourceDevices[index].Param.AudioSpec != device.AudioSpec))
                    {
                        // Input : 64ch/128ch 対象
                        destinationDevice.StatusToolTip = Resources.Input_Channel_Mode_is_not_mutched;
                        destinationDevice.Status = Resources.Error;
                        destinationDevice.Color = Constant.StatusColorError;

                        index++;
                        continue;
                    }
                }

                // The same two requirements as for group members, applied here to every row when
                // custom presets or beam settings are imported.
                if ((_importValid[EnumImportValid.CustomPreset] == true) || (_importValid[EnumImportValid.BeamSetting] == true))
                {
                    if ((device.AudioSpec == Constant.AudioSpec8ch) || (device.Custom == false))
                    {
                        // Input : 128ch, Preset Mode : Custom 対象
                        if (device.AudioSpec == Constant.AudioSpec8ch)
                        {
                            destinationDevice.StatusToolTip = Resources.Input_Channel_Mode_is_not_mutched;
                        }
                        else if (device.Custom == false)
                        {
                            destinationDevice.StatusToolTip = Resources.Preset_Mode_is_not_muchecd;
                        }

                        destinationDevice.Status = Resources.Error;
                        destinationDevice.Color  = Constant.StatusColorError;

                        index++;
                        continue;
                    }
                }
                // Delay and equalizer reject only the 8ch audio spec.
                if ((_importValid[EnumImportValid.Delay] == true) || (_importValid[EnumImportValid.Equalizer] == true))
                {
                    if (device.AudioSpec == Constant.AudioSpec8ch)
                    {
                        // Input : 128ch 対象
                        destinationDevice.StatusToolTip = Resources.Input_Channel_Mode_is_not_mutched;
                        destinationDevice.Status = Resources.Error;
                        destinationDevice.Color = Constant.StatusColorError;

                        index++;
                        continue;
                    }
                }

                // Only saved entries that fix at least one address manually are checked for a
                // clash with the current addresses of all discovered devices.
                if (_importValid[EnumImportValid.IPSettings] == true)
                {
                    if ((SourceDevices[index].RowType != Constant.RowTypeGroupHeader) && (SourceDevices[index].RowType != Constant.RowTypeUnkownDevice))
                    {
                        if ((SourceDevices[index].Param.DanteIPAuto == Constant.IPManual) ||
                            (SourceDevices[index].Param.HostIPAuto == Constant.IPManual))
                        {
                            bool ipDuplicated = IPAddressConflicting(SourceDevices[index].Param, _devices);

                            if (ipDuplicated == true)
                            {
                                destinationDevice.StatusToolTip = Resources.IP_address_conflicting_with_another_device__Please_review_the_network_settings_;
                                destinationDevice.Status = Resources.Error;
                                destinationDevice.Color = Constant.StatusColorError;

                                index++;
                                continue;
                            }
                        }
                    }
                }

                // When any of these three settings is imported, a device whose lock byte equals
                // DanteLockStatusLock is an error. The one-second tick keeps rechecking this same
                // condition afterwards.
                if ((_importValid[EnumImportValid.SamplingRate] == true) ||
                    (_importValid[EnumImportValid.Subscription] == true) ||
                    (_importValid[EnumImportValid.IPSettings] == true))
                {
                    if (device.DeviceLock == Constant.DanteLockStatusLock)
                    {
                        destinationDevice.StatusToolTip = Resources.The_device_is_locked;
                        destinationDevice.Status        = Resources.Error;
                        destinationDevice.Color         = Constant.StatusColorError;

                        index++;
                        continue;
                    }
                }
                destinationDevice.Status = Resources.Applicable;
                destinationDevice.Color  = Constant.StatusColorOK;
                index++;
            }

            // ApplyEnabled is true only if every non-header row passed, and also when there are no
            // rows at all.
            bool  status = true;
            foreach (ImportDestinationDevice destinationDevice in DestinationDevices)
            {
                if ((destinationDevice.RowType != Constant.RowTypeGroupHeader) && (destinationDevice.Color == Constant.StatusColorError))
                {
                    status = false;
                    break;
                }
            }

            ApplyEnabled = status;
        }

        /// <summary>
        /// True when a fixed address of param (a value of 1) matches the host or Dante address of
        /// any of the devices. NetworkWindowViewModel checks its settings with it as well.
        /// </summary>
        public static bool IPAddressConflicting(DeviceParam param, List<LA1Device> devices)
        {
            bool ipDuplicated = false;

            // Compares each fixed address against both current addresses of every device, as exact
            // string matches; an automatic address is never compared. For example, a saved manual
            // Dante address equal to some device's host IP returns true. The first hit ends the
            // search.
            foreach (var dstDevice in devices)
            {
                if (param.DanteIPAuto == Constant.IPManual)
                {
                    if (param.DanteIPAddress == dstDevice.HostIPAddress)
                    {
                        ipDuplicated = true;
                        break;
                    }
                    if (param.DanteIPAddress == dstDevice.DanteIPAddress)
                    {
                        ipDuplicated = true;
                        break;
                    }
                }

                if (param.HostIPAuto == Constant.IPManual)
                {
                    if (param.HostIPAddress == dstDevice.HostIPAddress)
                    {
                        ipDuplicated = true;
                        break;
                    }
                    if (param.HostIPAddress == dstDevice.DanteIPAddress)
                    {
                        ipDuplicated = true;
                        break;
                    }
                }
            }

            return ipDuplicated;
        }

        /// <summary>
        /// Resolves each destination name to its device in _devices, appending to importDevices in
        /// the same order. It fails on a null or empty name list, a null device list, any device
        /// without Dante, or any name with no match. importDevices may then hold a partial list,
        /// which the caller discards.
        /// </summary>
        private bool   CheckImportParams(List<string> destinationDeviceNames, List<LA1Device> importDevices)
        {
            if (destinationDeviceNames == null)
            {
                return false;
            }
            if (destinationDeviceNames.Count <= 0)
            {
                return false;
            }

            if (_devices == null)
            {
                return false;
            }

            foreach (var device in _devices)
            {
                if (device.Dante == null)
                {
                    return false;
                }
            }

            // マッチングした機器を取得する
            foreach (var deviceName in destinationDeviceNames)
            {
                LA1Device device = _devices.Find(Model => Model.Dante.DeviceName == deviceName);
                if (device == null)
                {
                     return false;
                }
                importDevices.Add(device);
            }

            return true;
        }
        /// <summary>
        /// Writes each device's saved position in parallel, one slot per device in errorCodes, then
        /// fails if any slot is not success. The three guards make sure devices, codes and saved
        /// params pair by index. Each awaited Task.Delay yields the UI thread for 100 ms between
        /// progress updates.
        /// </summary>
        private async Task<bool> ImportLayout(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.Layout;

            await Task.Delay(100);

            await Task.Run(() =>
            {
                Parallel.ForEach(importDevices, (device, state, index) =>
                {
                    errorCodes[(int)index] = device.SetPositionSync(_params.Params[(int)index].SetPosition);
                });
            });

            foreach (DapiErrorCode errorCode in errorCodes)
            {
                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            progressVM.Progress      = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }
        /// <summary>
        /// Unlike the other steps, this one walks DestinationDevices directly, including member
        /// slots whose source was a placeholder. It looks devices up by SelectDeviceName and writes
        /// one device at a time, stopping at the first failure. errorCodes is used only for the
        /// length check.
        /// </summary>
        private async Task<bool> ImportGroup(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.Group;

            await Task.Delay(100);

            // GroupMacAddress情報セットアップ
            
            for (int rowIndex = 0; rowIndex < DestinationDevices.Count; rowIndex++)
            {
                int  memberCount = 0;

                // A fresh 36-byte array, with room for six 6-byte entries, is made for every row.
                // Only header rows use it, as the block shared by their members.
                var  groupMac = new byte[36];
                // A header's members are the consecutive group-device rows after it. Each gets the
                // same array reference, and its device's six host MAC bytes go into the next
                // 6-byte slot. For example, header, A, B, single S gives [A MAC, B MAC, zeros]
                // shared by A and B. rowIndex moves to the last member, so the outer loop resumes
                // just after the group.
                if (DestinationDevices[rowIndex].RowType == Constant.RowTypeGroupHeader)
                {
                    // 先頭位置の機器に所属するGroup内の機器を取得
                    for (int index = rowIndex + 1; index < DestinationDevices.Count; index++)
                    {
                        if (DestinationDevices[index].RowType != Constant.RowTypeGroupDevice)
                        {
                            rowIndex = index - 1;
                            break;
                        }
                        else
                        {
                            DestinationDevices[index].GroupMac = groupMac;

                            LA1Device findedDevice = _devices.Find(Model => Model.Dante.DeviceName == DestinationDevices[index].SelectDeviceName);
                            if (findedDevice == null)
                            {
                                return false;
                            }

                            groupMac[memberCount*6+0] = findedDevice.ByteArrayHostMacAddress[0];
                            groupMac[memberCount*6+1] = findedDevice.ByteArrayHostMacAddress[1];
                            groupMac[memberCount*6+2] = findedDevice.ByteArrayHostMacAddress[2];
                            groupMac[memberCount*6+3] = findedDevice.ByteArrayHostMacAddress[3];
                            groupMac[memberCount*6+4] = findedDevice.ByteArrayHostMacAddress[4];
                            groupMac[memberCount*6+5] = findedDevice.ByteArrayHostMacAddress[5];

                            memberCount++;
                        }
                    }

                    continue;
                }
            }

            // Group members send their shared array. Single rows send a new array holding only
            // their own host MAC in the first MacAddresByteSize bytes, with the rest zero. Header
            // rows send nothing.
            for (int rowIndex = 0; rowIndex < DestinationDevices.Count; rowIndex++)
            {
                DapiErrorCode errorCode = DapiErrorCode.AUD_SUCCESS;

                if (DestinationDevices[rowIndex].RowType == Constant.RowTypeGroupDevice)
                {
                    LA1Device device = _devices.Find(Model => Model.Dante.DeviceName == DestinationDevices[rowIndex].SelectDeviceName);
                    if (device == null)
                    {
                        return false;
                    }

                    // Each call is awaited before moving on, so writes happen in row order, and a
                    // failure leaves the later rows unwritten.
                    await Task.Run(() =>
                    {
                        errorCode = device.SetGroupSync(DestinationDevices[rowIndex].GroupMac);
                    });
                }
                else if (DestinationDevices[rowIndex].RowType == Constant.RowTypeSingleDevice)
                {
                    LA1Device device = _devices.Find(Model => Model.Dante.DeviceName == DestinationDevices[rowIndex].SelectDeviceName);
                    if (device == null)
                    {
                        return false;
                    }

                    await Task.Run(() =>
                    {
                        var groupMac = new byte[36];

                        for (int index = 0; index < Constant.MacAddresByteSize; index++)
                        {
                            groupMac[index] = device.ByteArrayHostMacAddress[index];
                        }

                        errorCode = device.SetGroupSync(groupMac);
                    });
                }

                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            progressVM.Progress = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }
        /// <summary>
        /// Same pattern as ImportLayout, writing each device's saved CurrSRate in parallel and
        /// failing if any device reports an error.
        /// </summary>
        private async Task<bool> ImportSamplingRate(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.Sampling_Rate;

            await Task.Delay(100);

            await Task.Run(() =>
            {
                Parallel.ForEach(importDevices, (device, state, index) =>
                {
                    errorCodes[(int)index] = device.SetSRateSync(_params.Params[(int)index].CurrSRate);
                });
            });

            foreach (DapiErrorCode errorCode in errorCodes)
            {
                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            progressVM.Progress = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }
        /// <summary>
        /// Subscribes each device's receive channels, in order, to the sources listed in its saved
        /// Subscription entries. Devices run in parallel, and each device works through its own
        /// list sequentially.
        /// </summary>
        private async Task<bool> ImportSubscription(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.Subscription;

            await Task.Delay(100);

            await Task.Run(() =>
            {
                Parallel.ForEach(importDevices, (device, state, index) =>
                {
                    ushort rxChannels = device.Dante.GetNumRxChannels();
                    uint   channel    = 0;

                    // Entries are a channel name, '@', then a device name; for example, "CH
                    // 1@Stage" subscribes receive channel 0 to channel "CH 1" of device "Stage".
                    // Entries past the device's receive channel count, without '@', or starting
                    // with '@' are skipped. Only accepted entries advance the channel number, so a
                    // malformed entry leaves no gap.
                    foreach (var param in _params.Params[(int)index].Subscription)
                    {
                        if (channel >= rxChannels)
                        {
                            continue;
                        }
                        int delimiterPos = param.IndexOf("@");
                        if (delimiterPos <= 0)
                        {
                            continue;
                        }
                        string channelName       = param.Substring(0, delimiterPos);
                        string deviceName        = param.Substring(delimiterPos + 1, param.Length - (delimiterPos + 1));

                        // The receive channel is addressed by the name the device reports for the
                        // current index. errorCodes keeps the result of the last Subscribe call
                        // for that device; a device with no accepted entries keeps success.
                        device.Dante.GetRxChannelName(channel, out string dstChannelName);

                        errorCodes[(int)index] = device.Dante.Subscribe(dstChannelName, deviceName, channelName);

                        channel++;
                    }
                });
            });

            foreach (DapiErrorCode errorCode in errorCodes)
            {
                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            progressVM.Progress = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }
        /// <summary>
        /// Same pattern as ImportLayout, writing each device's saved CurrentBank.
        /// </summary>
        private async Task<bool> ImportCustomPreset(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.Custom_Preset;

            await Task.Delay(100);

            await Task.Run(() =>
            {
                Parallel.ForEach(importDevices, (device, state, index) =>
                {
                    errorCodes[(int)index] = device.SetBankSync(_params.Params[(int)index].CurrentBank);
                });
            });

            foreach (DapiErrorCode errorCode in errorCodes)
            {
                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            progressVM.Progress = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }
        /// <summary>
        /// Sends ten banks, 0 to 9, one after another. Within a bank all devices work in parallel,
        /// and the loop stops at the first bank where any device failed. Progress climbs 10 per
        /// bank and reaches 100 after bank 9.
        /// </summary>
        private async Task<bool> ImportBeamSetting(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.Beam_Settings;

            await Task.Delay(100);

            for (byte Bank = 0; Bank < 10; Bank++)
            {
                progressVM.Progress      = 10 * (Bank + 1);
                await Task.Delay(100);

                await Task.Run(() =>
                {
                    Parallel.ForEach(importDevices, (device, state, index) =>
                    {
                        // The slot starts as invalid-parameter, so every early return below, such
                        // as a missing folder or a bad CSV line, leaves the device marked as
                        // failed. Only the vendor calls overwrite it.
                        errorCodes[(int)index] = DapiErrorCode.AUD_ERR_INVALIDPARAMETER;

                        // The group size is worked out from GroupMacStr exactly as in the
                        // constructor. It sets how many coefficient files a filter needs, 8 per
                        // counted member, and which folder names apply.
                        Int32 groupMacIndex = _params.Params[(int)index].GroupMacStr.IndexOf("00-00-00-00-00-00");
                        if (groupMacIndex < 0)
                        {
                            groupMacIndex = _params.Params[(int)index].GroupMacStr.IndexOf("FF-FF-FF-FF-FF-FF");
                        }

                        int  groupMacCount;

                        if (groupMacIndex != -1)
                        {
                            groupMacCount = groupMacIndex / ("00-00-00-00-00-00".Length + 1);
                            if (groupMacCount <= 0)
                            {
                                groupMacCount = 1;
                            }
                        }
                        else
                        {
                            groupMacCount = Constant.MaxGroupDevices;
                        }

                        // When Filter is 0, firSelect stays all zero and coefficients stays empty,
                        // so only the bank and this FIR selection are sent.
                        sbyte[]     firSelect = new sbyte[3];
                        List<List<float>> coefficients = new List<List<float>>();

                        if (_params.Params[(int)index].BeamDirectryObj.Filter[Bank] != 0)
                        {
                            // The bank's folder must hold exactly count*8 files matching the
                            // profile pattern. For each n from 1 to that total it must also hold
                            // exactly one file ending in _n.csv, and the files are ordered by n.
                            // For example, a two-member group needs 16 files, _1.csv to _16.csv.
                            if (_params.Params[(int)index].BeamDirectryObj.Filter[Bank] == 1)
                            {
                                // REL_PROFILE

                                var  path = _params.Params[(int)index].BeamDirectryObj.Directry[Bank];
                                if (!System.IO.Directory.Exists(path))
                                {
                                    return;
                                }
                                var  profileFiles = System.IO.Directory.GetFiles(path, "*_??.csv");
                                if ((profileFiles == null) || (profileFiles.Length != groupMacCount*8))
                                {
                                    return;
                                }

                                var  sortedFiles = new List<string>();

                                for (int arrayIndex = 1; arrayIndex <= groupMacCount*8; arrayIndex++)
                                {
                                    var files = System.IO.Directory.GetFiles(path, "*_" + arrayIndex.ToString() + ".csv");

                                    if ((files == null) || (files.Length != 1))
                                    {
                                        return;
                                    }

                                    sortedFiles.Add(files[0]);
                                }

                                for (int arrayIndex = 0; arrayIndex < groupMacCount*8; arrayIndex++)
                                {
                                    if (sortedFiles.Count < arrayIndex + 1)
                                    {
                                        return;
                                    }

                                    var fileName = sortedFiles[arrayIndex];

                                    if (!System.IO.File.Exists(fileName))
                                    {
                                        return;
                                    }

                                    coefficients.Add(new List<float>());
                                    // Lines starting with # are skipped. Every other line must be
                                    // a single field that parses as a float under
                                    // Constant.CultureInformation, and each file must yield
                                    // exactly 1024 values, or the device fails.
                                    using (TextFieldParser parser = new TextFieldParser(fileName))
                                    {
                                        parser.CommentTokens = new string[] { "#" };
                                        parser.SetDelimiters(new string[] { "," });
                                        parser.HasFieldsEnclosedInQuotes = true;

                                        while (!parser.EndOfData)
                                        {
                                            var values = parser.ReadFields();

                                            if (values.Length != 1)
                                            {
                                                return;
                                            }
                                            if (!float.TryParse(values[0], NumberStyles.Number | NumberStyles.AllowExponent, Constant.CultureInformation, out float result))
                                            {
                                                return;
                                            }

                                            coefficients[coefficients.Count - 1].Add(result);
                                        }

                                        if (coefficients[coefficients.Count - 1].Count != 1024)
                                        {
                                            return;
                                        }
                                    }
                                }
                                // firSelect records only the filter type here; the profile case
                                // sends no steering, spread or room values.
                                firSelect[0] = 1;
                            }
                            else if (_params.Params[(int)index].BeamDirectryObj.Filter[Bank] == 2)
                            {
                                // INTERP

                                bool  invInterp = false;
                                // A negative steering reads the folder for the positive value and
                                // later reverses the list of coefficient sets, while firSelect
                                // keeps the signed value. For example, steering -20 with spread 30
                                // in a group of 2 reads 1.csv to 16.csv from the folder 2_20_30
                                // inside the adjustment folder's 2-module folder.
                                if (_params.Params[(int)index].BeamDirectryObj.Steering[Bank] < 0)
                                {
                                    invInterp = true;
                                }

                                if (!System.IO.Directory.Exists(FirWindowViewModel.BeamDataFolderName))
                                {
                                    return;
                                }
                                if (!System.IO.Directory.Exists(FirWindowViewModel.BeamAjustmentFolderName))
                                {
                                    return;
                                }

                                var path = FirWindowViewModel.BeamAjustmentFolderName + "\\" + groupMacCount.ToString() + FirWindowViewModel.ModuleFolderName;
                                if (!System.IO.Directory.Exists(path))
                                {
                                    return;
                                }
                                if (invInterp)
                                {
                                    path = path + "\\" + groupMacCount.ToString() + "_" + (-_params.Params[(int)index].BeamDirectryObj.Steering[Bank]).ToString() + "_" + _params.Params[(int)index].BeamDirectryObj.Spread[Bank].ToString();
                                }
                                else
                                {
                                    path = path + "\\" + groupMacCount.ToString() + "_" + _params.Params[(int)index].BeamDirectryObj.Steering[Bank].ToString() + "_" + _params.Params[(int)index].BeamDirectryObj.Spread[Bank].ToString();
                                }
                                if (!System.IO.Directory.Exists(path))
                                {
                                    return;
                                }

                                for (int arrayIndex = 1; arrayIndex <= groupMacCount*8; arrayIndex++)
                                {
                                    var fileName = path + "\\" + arrayIndex.ToString() + ".csv";

                                    if (!System.IO.File.Exists(fileName))
                                    {
                                        return;
                                    }

                                    coefficients.Add(new List<float>());
                                    // Same CSV rules as the profile files: one float per
                                    // non-comment line and exactly 1024 values per file.
                                    using (TextFieldParser parser = new TextFieldParser(fileName))
                                    {
                                        parser.CommentTokens = new string[] { "#" };
                                        parser.SetDelimiters(new string[] { "," });
                                        parser.HasFieldsEnclosedInQuotes = true;

                                        while (!parser.EndOfData)
                                        {
                                            var values = parser.ReadFields();

                                            if (values.Length != 1)
                                            {
                                                return;
                                            }
                                            if (!float.TryParse(values[0], NumberStyles.Number | NumberStyles.AllowExponent, Constant.CultureInformation, out float result))
                                            {
                                                return;
                                            }

                                            coefficients[coefficients.Count - 1].Add(result);
                                        }

                                        if (coefficients[coefficients.Count - 1].Count != 1024)
                                        {
                                            return;
                                        }
                                    }
                                }

                                if (invInterp)
                                {
                                    // Reversing changes which set each position receives. In a
                                    // group of 2, the file 16.csv becomes set 0 and goes to the
                                    // first member's channel 1.
                                    coefficients.Reverse();
                                }

                                firSelect[0] = 2;
                                firSelect[1] = _params.Params[(int)index].BeamDirectryObj.Steering[Bank];
                                firSelect[2] = _params.Params[(int)index].BeamDirectryObj.Spread[Bank];
                            }
                            else if (_params.Params[(int)index].BeamDirectryObj.Filter[Bank] == 3)
                            {
                            // ROOM

                                if (!System.IO.Directory.Exists(FirWindowViewModel.BeamDataFolderName))
                                {
                                    return;
                                }
                                if (!System.IO.Directory.Exists(FirWindowViewModel.EnvironmentalFolderName))
                                {
                                    return;
                                }

                                // Room filters read the folder count_size_slope inside the
                                // environmental folder's module folder. RoomSize 0, 1 and 2 pick
                                // the large, medium and small folders; slope 0 or 1 picks flat or
                                // slant. Each choice is also stored in firSelect, and any other
                                // value adds no suffix and leaves that firSelect entry at 0.
                                var path = FirWindowViewModel.EnvironmentalFolderName + "\\" + groupMacCount.ToString() + FirWindowViewModel.ModuleFolderName;
                                if (!System.IO.Directory.Exists(path))
                                {
                                    return;
                                }
                                path = path + "\\" + groupMacCount.ToString();

                                firSelect[0] = 3;

                                if (_params.Params[(int)index].BeamDirectryObj.RoomSize[Bank] == 0)
                                {
                                    firSelect[1] =  0;
                                    path         += "_" + FirWindowViewModel.LargeFolderName;
                                }
                                else if (_params.Params[(int)index].BeamDirectryObj.RoomSize[Bank] == 1)
                                {
                                    firSelect[1] =  1;
                                    path         += "_" + FirWindowViewModel.MediumFolderName;
                                }
                                else if (_params.Params[(int)index].BeamDirectryObj.RoomSize[Bank] == 2)
                                {
                                    firSelect[1] =  2;
                                    path         += "_" + FirWindowViewModel.SmallFolderName;
                                }

                                if (_params.Params[(int)index].BeamDirectryObj.RoomSloped[Bank] == 0)
                                {
                                    firSelect[2] =  0;
                                    path         += "_" + FirWindowViewModel.FlatFolderName;
                                }
                                else if (_params.Params[(int)index].BeamDirectryObj.RoomSloped[Bank] == 1)
                                {
                                    firSelect[2] =  1;
                                    path         += "_" + FirWindowViewModel.SlantFolderName;
                                }

                                if (!System.IO.Directory.Exists(path))
                                {
                                    return;
                                }


                                for (int arrayIndex = 1; arrayIndex <= groupMacCount*8; arrayIndex++)
                                {
                                    var fileName = path + "\\" + arrayIndex.ToString() + ".csv";

                                    if (!System.IO.File.Exists(fileName))
                                    {
                                        return;
                                    }

                                    coefficients.Add(new List<float>());
                                    using (TextFieldParser parser = new TextFieldParser(fileName))
                                    {
                                        parser.CommentTokens = new string[] { "#" };
                                        parser.SetDelimiters(new string[] { "," });
                                        parser.HasFieldsEnclosedInQuotes = true;

                                        while (!parser.EndOfData)
                                        {
                                            var values = parser.ReadFields();

                                            if (values.Length != 1)
                                            {
                                                return;
                                            }
                                            if (!float.TryParse(values[0], NumberStyles.Number | NumberStyles.AllowExponent, Constant.CultureInformation, out float result))
                                            {
                                                return;
                                            }

                                            coefficients[coefficients.Count - 1].Add(result);
                                        }

                                        if (coefficients[coefficients.Count - 1].Count != 1024)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                        }

                        // The bank is selected first, and the FIR selection is sent only if that
                        // succeeded. Coefficients follow only when both succeeded and the filter
                        // is non-zero.
                        errorCodes[(int)index] = device.Dante.SetVendorTargetBank(Bank);
                        if (errorCodes[(int)index] == DapiErrorCode.AUD_SUCCESS)
                        {
                            errorCodes[(int)index] = device.Dante.SetVendorFIRSelect(firSelect);
                        }

                        if ((errorCodes[(int)index] == DapiErrorCode.AUD_SUCCESS) && (_params.Params[(int)index].BeamDirectryObj.Filter[Bank] != 0))
                        {
                            // The device's position in its group picks its eight coefficient sets:
                            // position p takes sets 8p to 8p+7 for channels 1 to 8. For example,
                            // the second member (p = 1) sends sets 8 to 15. A host MAC missing
                            // from GroupMacStr counts as position 0.
                            Int32 hostMacIndex = _params.Params[(int)index].GroupMacStr.IndexOf(_params.Params[(int)index].HostMacAddress);

                            int hostMacPos;
                            if (hostMacIndex != -1)
                            {
                                hostMacPos = hostMacIndex / (_params.Params[(int)index].HostMacAddress.Length + 1);
                            }
                            else
                            {
                                hostMacPos = 0;
                            }

                            int  i = 8*hostMacPos;

                            for (byte channel = 1; channel <= 8; channel++)
                            {
                                // Each coefficient's four bytes are reversed, turning
                                // BitConverter's little-endian order into big-endian on a
                                // little-endian machine; for example, 1.0f becomes 3F 80 00 00.
                                // 1024 values make 4096 bytes, sent as four 1024-byte chunks, each
                                // prefixed with the channel and chunk numbers. The first failing
                                // chunk ends that device.
                                var channelBytes = Array.Empty<byte>();
                                foreach (float coefficient in coefficients[i])
                                {
                                    channelBytes = channelBytes.Concat(BitConverter.GetBytes(coefficient).Reverse()).ToArray<byte>();
                                }

                                for (byte chunk = 1; chunk <= 4; chunk++)
                                {
                                    var dataSend = new byte[2 + 1024];
                                    dataSend[0] = channel;
                                    dataSend[1] = chunk;
                                    Array.Copy(channelBytes, 1024 * (chunk - 1), dataSend, 2, 1024);

                                    errorCodes[(int)index] = device.Dante.SetVendorFIRFilter(dataSend);
                                    if (errorCodes[(int)index] != DapiErrorCode.AUD_SUCCESS)
                                    {
                                        return;
                                    }
                                }

                                i++;
                            }
                        }
                    });
                });

                // Codes are checked after each bank, so a failure in one bank stops all later
                // banks from being sent.
                foreach (DapiErrorCode errorCode in errorCodes)
                {
                    if (errorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        return false;
                    }
                }
            }

            progressVM.Progress = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }
        /// <summary>
        /// Same pattern as ImportLayout, writing each device's saved Delay.
        /// </summary>
        private async Task<bool> ImportDelay(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.Audio_Delay;

            await Task.Delay(100);

            await Task.Run(() =>
            {
                Parallel.ForEach(importDevices, (device, state, index) =>
                {
                    errorCodes[(int)index] = device.SetDelaySync(_params.Params[(int)index].Delay);
                });
            });

            foreach (DapiErrorCode errorCode in errorCodes)
            {
                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            progressVM.Progress = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }
        /// <summary>
        /// Same pattern as ImportLayout, writing each device's saved AnalogGain.
        /// </summary>
        private async Task<bool> ImportAnalogInputGain(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.Analog_Input_Gain;

            await Task.Delay(100);

            await Task.Run(() =>
            {
                Parallel.ForEach(importDevices, (device, state, index) =>
                {
                    errorCodes[(int)index] = device.SetAnalogGainSync(_params.Params[(int)index].AnalogGain);
                });
            });

            foreach (DapiErrorCode errorCode in errorCodes)
            {
                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            progressVM.Progress = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }
        /// <summary>
        /// Both parallel passes reuse errorCodes. The apply pass overwrites the codes of the value
        /// pass, which have all been checked as success by then.
        /// </summary>
        private async Task<bool> ImportEqualizer(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.Equalizer;

            await Task.Delay(100);

            await Task.Run(() =>
            {
                Parallel.ForEach(importDevices, (device, state, index) =>
                {
                    errorCodes[(int)index] = device.Dante.SetVendorEQValueAll(_params.Params[(int)index].EQ);
                });
            });

            foreach (DapiErrorCode errorCode in errorCodes)
            {
                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            // The EQ values are written to every device first. EQ is applied only after all
            // writes have succeeded.
            await Task.Run(() =>
            {
                Parallel.ForEach(importDevices, (device, state, index) =>
                {
                    errorCodes[(int)index] = device.Dante.SetVendorEQSetting(Constant.EQSettingApply);
                });
            });

            foreach (DapiErrorCode errorCode in errorCodes)
            {
                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            progressVM.Progress = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }
        /// <summary>
        /// Each device gets its saved Dante and host addressing through SetIPSettings, with all
        /// devices in parallel.
        /// </summary>
        private async Task<bool> ImportIPSettings(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.Network_Settings;

            await Task.Delay(100);

            await Task.Run(() =>
            {
                Parallel.ForEach(importDevices, (device, state, index) =>
                {
                    errorCodes[(int)index] = SetIPSettings(device, _params.Params[(int)index]);
                });
            });

            foreach (DapiErrorCode errorCode in errorCodes)
            {
                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            progressVM.Progress = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }
        /// <summary>
        /// Writes one device's IP settings from param, as the import does; NetworkWindowViewModel
        /// writes its settings with it as well.
        /// </summary>
        public static DapiErrorCode SetIPSettings(LA1Device device, DeviceParam param)
        {
            DapiErrorCode errorCode;

            // The Dante side is set first, and the host side is written only if that succeeded.
            // The returned code comes from the last call made.
            if (param.DanteIPAuto == Constant.IPAuto)
            {
                errorCode = device.Dante.SetDanteIPAuto();
            }
            else
            {
                errorCode = device.Dante.SetDanteIP(param.DanteIPAddress, param.DanteSubnetMask, param.DanteGateway);
            }

            if (errorCode == DapiErrorCode.AUD_SUCCESS)
            {
                if (param.HostIPAuto == Constant.IPAuto)
                {
                    errorCode = device.Dante.SetVendorHostIP(Constant.IPAuto, 0, 0, 0);
                }
                else
                {
                    IPAddress ipAddress      = IPAddress.Parse(param.HostIPAddress);
                    IPAddress subnetMask     = IPAddress.Parse(param.HostSubnetMask);
                    IPAddress defaultGateway = IPAddress.Parse(param.HostGateway);

                    uint  ipAddressValue  = BitConverter.ToUInt32(ipAddress.GetAddressBytes().Reverse().ToArray());
                    uint  subnetMaskValue = BitConverter.ToUInt32(subnetMask.GetAddressBytes().Reverse().ToArray());
                    uint  gatewayValue    = BitConverter.ToUInt32(defaultGateway.GetAddressBytes().Reverse().ToArray());

                    errorCode = device.Dante.SetVendorHostIP(Constant.IPManual, ipAddressValue, subnetMaskValue, gatewayValue);
                }
            }

            return errorCode;
        }
        /// <summary>
        /// Same pattern as ImportLayout, writing each device's saved LED setting.
        /// </summary>
        private async Task<bool> ImportLEDDisplay(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.LED_Display;

            await Task.Delay(100);

            await Task.Run(() =>
            {
                Parallel.ForEach(importDevices, (device, state, index) =>
                {
                    errorCodes[(int)index] = device.SetLEDSync(_params.Params[(int)index].LED);
                });
            });

            foreach (DapiErrorCode errorCode in errorCodes)
            {
                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            progressVM.Progress = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }
        /// <summary>
        /// Same pattern as ImportLayout, writing each device's saved PowerControl setting.
        /// </summary>
        private async Task<bool> ImportPowerControl(List<LA1Device> importDevices, List<DapiErrorCode> errorCodes, ProgressAsyncWindowViewModel progressVM)
        {
            if (importDevices == null || errorCodes == null || _params == null || _params.Params == null)
            {
                return false;
            }
            if (importDevices.Count != errorCodes.Count)
            {
                return false;
            }
            if (importDevices.Count != _params.Params.Count)
            {
                return false;
            }

            progressVM.Progress      = 0;
            progressVM.ProgressState = ProgressBarState.ProgressInProgress;
            progressVM.Message       = Resources.Power_Control1;

            await Task.Delay(100);

            await Task.Run(() =>
            {
                Parallel.ForEach(importDevices, (device, state, index) =>
                {
                    errorCodes[(int)index] = device.SetPowerControlSync(_params.Params[(int)index].PowerControl);
                });
            });

            foreach (DapiErrorCode errorCode in errorCodes)
            {
                if (errorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    return false;
                }
            }

            progressVM.Progress = 100;
            progressVM.ProgressState = ProgressBarState.ProgressCompleted;

            await Task.Delay(100);

            return true;
        }

        /// <summary>
        /// Runs one step against the devices named by the destination rows. It resolves the names,
        /// prefills one success code per device and awaits the step. If any name fails to resolve,
        /// it returns false without calling the step.
        /// </summary>
        private async Task<bool> ImportSetting(List<string> destinationDeviceNames, Func<List<LA1Device>, List<DapiErrorCode>, ProgressAsyncWindowViewModel, Task<bool>> importTask, ProgressAsyncWindowViewModel progressVM)
        {
            List<LA1Device> importDevices = new List<LA1Device>();

            if (CheckImportParams(destinationDeviceNames, importDevices) == false)
            {
                return false;
            }

            List<DapiErrorCode> errorCodes = new List<DapiErrorCode>();
            foreach (var device in importDevices)
            {
                errorCodes.Add(DapiErrorCode.AUD_SUCCESS);
            }

            // A beam folder that cannot be read or a malformed CSV line fails the step instead of
            // escaping the import command.
            try
            {
                return await importTask(importDevices, errorCodes, progressVM);
            }
            catch (AggregateException Ex) when (Ex.InnerExceptions.All(e => e is System.IO.IOException || e is UnauthorizedAccessException || e is MalformedLineException))
            {
                // Reached only when every inner exception is an I/O, access or CSV-format error;
                // any other exception still propagates to the command.
                return false;
            }
        }
        /// <summary>
        /// Left-hand row showing a saved entry's name and keeping its parameters. Header rows keep
        /// the param that started the group but show no name; placeholder rows have no param.
        /// </summary>
        public class    ImportSourceDevice  : BaseViewModel
        {
            public  int          RowType
            {
                get => _rowType;
                set
                {
                    if (_rowType != value)
                    {
                        _rowType = value;
                        RaisePropertyChanged("RowType");
                    }
                }
            }
            public  string       Name
            {
                get => _name;
                set
                {
                    if (_name != value)
                    {
                        _name = value;
                        RaisePropertyChanged("Name");
                    }
                }
            }
            public  bool         BackColorGray
            {
                get => _backColorGray;
                set
                {
                    if (_backColorGray != value)
                    {
                        _backColorGray = value;
                        RaisePropertyChanged("BackColorGray");
                    }
                }
            }
            /// <summary>
            /// A plain field, so changing it raises no property change. CheckStatus, the import
            /// steps and the row matching read its AudioSpec, addresses and host MAC.
            /// </summary>
            public  DeviceParam  Param;

            private int          _rowType;
            private string       _name;
            private bool         _backColorGray;

            /// <summary>
            /// Header and placeholder rows show an empty name; every other row takes
            /// param.DeviceName, so param must be non-null for those rows.
            /// </summary>
            public  ImportSourceDevice(DeviceParam param, int rowType, bool backColorGray, double wScale) : base(wScale)
            {
                if ((rowType == Constant.RowTypeGroupHeader) || (rowType == Constant.RowTypeUnkownDevice))
                {
                    Name = string.Empty;
                }
                else
                {
                    Name = param.DeviceName;
                }

                BackColorGray   = backColorGray;
                RowType         = rowType;
                Param           = param;
            }
        }
        /// <summary>
        /// Right-hand row holding the device chosen for one source row, its check result and, for
        /// group rows, the group layout. SelVal is the chosen name used by status checks, polling
        /// and identify. SelId indexes _allLA1Devices for SelectDeviceName, which ButtonOK and
        /// ImportGroup use.
        /// </summary>
        public  class    ImportDestinationDevice  : BaseViewModel
        {
            public ObservableCollection<string>      DeviceNames
            {
                get;
                set;
            }
            public  ICommand                         TaskIdent
            {
                get;
                set;
            }
            public  string                           SelVal
            {
                get => _selVal;
                set
                {
                    if (_selVal != value)
                    {
                        _selVal = value;
                        RaisePropertyChanged("SelVal");
                    }
                }
            }
            public  int                              SelId
            {
                get => _selId;
                set
                {
                    if (_selId != value)
                    {
                        _selId = value;
                        RaisePropertyChanged("SelId");
                    }
                }

            }
            public  string                           Status
            {
                get => _status;
                set
                {
                    if (_status != value)
                    {
                        _status = value;
                        RaisePropertyChanged("Status");
                    }
                }
            }
            public  string                           Color
            {
                get => _color;
                set
                {
                    if (_color != value)
                    {
                        _color = value;
                        RaisePropertyChanged("Color");
                    }
                }
            }
            public  int                              RowType
            {
                get => _rowType;
                set
                {
                    if (_rowType != value)
                    {
                        _rowType = value;
                        RaisePropertyChanged("RowType");
                    }
                }
            }
            public  bool                             BackColorGray
            {
                get => _backColorGray;
                set
                {
                    if (_backColorGray != value)
                    {
                        _backColorGray = value;
                        RaisePropertyChanged("BackColorGray");
                    }
                }
            }
            /// <summary>
            /// Returns empty whenever SelId is out of range, as with the initial -1, or when the
            /// entry or its Dante is null. An unselected row therefore yields a name that matches
            /// no device.
            /// </summary>
            public  string                           SelectDeviceName
            {
                get
                {
                    if (_allLA1Devices == null || _allLA1Devices.Count <= 0)
                    {
                        return string.Empty;
                    }
                    if (SelId < 0 || SelId >= _allLA1Devices.Count)
                    {
                        return string.Empty;
                    }
                    if (_allLA1Devices[SelId] == null)
                    {
                        return string.Empty;
                    }
                    if (_allLA1Devices[SelId].Dante == null)
                    {
                        return string.Empty;
                    }
                    return _allLA1Devices[SelId].Dante.DeviceName;
                }
            }

            public  string                           StatusToolTip
            {
                get => _statusToolTip;
                set
                {
                    if (_statusToolTip != value)
                    {
                        _statusToolTip = value;
                        RaisePropertyChanged("StatusToolTip");
                    }
                }
            }
            /// <summary>
            /// GroupCount is the member count of the row's group (1 for single rows), and Order is
            /// its slot index within that group. GroupMac is set by ImportGroup on member rows, and
            /// GroupDevices is filled only on header rows.
            /// </summary>
            public  int                              GroupCount;
            public  int                              Order;
            public  byte[]                           GroupMac;
            public  List<ImportDestinationDevice>    GroupDevices = new List<ImportDestinationDevice>();

            private List<LA1Device>                  _allLA1Devices;
            private string                           _selVal;
            private int                              _selId;
            private string                           _status;
            /// <summary>
            /// Starts as the error color, so a new row counts as failing until CheckStatus passes
            /// it.
            /// </summary>
            private string                           _color = Constant.StatusColorError;
            private int                              _rowType;
            private bool                             _backColorGray;
            private string                           _statusToolTip;

            public  ImportDestinationDevice(List<LA1Device> devices, int rowType, bool backColorGray, double wScale, int groupCount, int order) : base(wScale)
            {
                        // Identify command bound to each row; it needs the dialog as its
                        // parameter. A header row identifies the selected device of every member
                        // at once, while other rows identify only their own device.
                        TaskIdent      = new CommandActionObj(async x =>
                {
                    ImportWindow2  wnd = x as ImportWindow2;

                    if (wnd == null)
                    {
                        return;
                    }

                    if (RowType == Constant.RowTypeGroupHeader)
                    {
                        // 先頭デバイスと関連デバイス選択時はいっぺんにステータス表示する。
                        if (GroupDevices == null)
                        {
                            return;
                        }
                        if (GroupDevices.Count <= 0)
                        {
                            return;
                        }

                        List<LA1Device>   groupLA1Devices = new List<LA1Device>();
                        // Members whose SelVal names no device are left out; if none remain,
                        // nothing is sent.
                        foreach (ImportDestinationDevice grpdevice in GroupDevices)
                        {
                            LA1Device device = _allLA1Devices.Find(Model => Model.Dante.DeviceName == grpdevice.SelVal);
                            if (device == null)
                            {
                                continue;
                            }

                            groupLA1Devices.Add(device);
                        }

                        if (groupLA1Devices.Count <= 0)
                        {
                            return;
                        }

                        List<DapiErrorCode> ErrorCodes = new List<DapiErrorCode>();
                        foreach (LA1Device device in groupLA1Devices)
                        {
                            ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                        }

                        // Identify calls run in parallel off the UI thread. Failures are collected
                        // and shown in one message that carries the last failing code.
                        await Task.Run(() =>
                        {
                            Parallel.ForEach(groupLA1Devices, (Device, State, Index) =>
                            {
                                ErrorCodes[(int)Index] = Device.Dante.IdentifyDevice();
                            });
                        });

                        List<string>      selValues    = new List<string>();
                        DapiErrorCode     errorCode    = DapiErrorCode.AUD_SUCCESS;

                        for (int index = 0; index < groupLA1Devices.Count; index++)
                        {
                            if (ErrorCodes[index] != DapiErrorCode.AUD_SUCCESS)
                            {
                                selValues.Add(groupLA1Devices[index].Dante.DeviceName);
                                errorCode = ErrorCodes[index];
                            }
                        }

                        if (selValues.Count > 0)
                        {
                            ErrorMessage.ShowCommunicationError(selValues, WScale, wnd, errorCode);
                        }
                    }
                    else
                    {
                        if (SelVal == null)
                        {
                            return;
                        }

                        LA1Device device = _allLA1Devices.Find(Model => Model.Dante.DeviceName == SelVal);
                        if (device == null)
                        {
                            return;
                        }

                        DapiErrorCode errorCode = DapiErrorCode.AUD_SUCCESS;

                        // A single identify also runs off the UI thread, and any failure is
                        // reported under the row's selected name.
                        await Task.Run(() =>
                        {
                            errorCode = device.Dante.IdentifyDevice();
                        });

                        if (errorCode != DapiErrorCode.AUD_SUCCESS)
                        {
                            ErrorMessage.ShowCommunicationError(new List<string> { SelVal }, WScale, wnd, errorCode);
                        }
                    }
                });
                _allLA1Devices = devices;
                BackColorGray  = backColorGray;
                RowType        = rowType;
                DeviceNames    = new ObservableCollection<string>();

                // Devices without a Dante object add no name to the choices.
                if ((devices != null) && (devices.Count > 0))
                {
                    foreach (LA1Device device in devices)
                    {
                        if (device.Dante == null)
                        {
                            continue;
                        }
                        DeviceNames.Add(device.Dante.DeviceName);
                    }
                }

                // SelId of -1, together with the error status, means a new row starts unselected
                // and failing.
                SelId          = -1;
                Status         = Resources.Error;
                Color          = Constant.StatusColorError;
                StatusToolTip  = null;
                GroupCount     = groupCount;
                this.Order     = order;
            }
            /// <summary>
            /// Swaps in a new device list and rebuilds the name choices in place, keeping the same
            /// collection instance for bindings. SelVal and SelId are left unchanged.
            /// </summary>
            public  void                             DeviceNameUpdate(List<LA1Device> devices)
            {
                _allLA1Devices = devices;

                DeviceNames.Clear();

                if ((devices != null) && (devices.Count > 0))
                {
                    foreach (LA1Device device in devices)
                    {
                        if (device.Dante == null)
                        {
                            continue;
                        }
                        DeviceNames.Add(device.Dante.DeviceName);
                    }
                }
            }
        }

        /// <summary>
        /// Marker for each row in the middle column. It is Visible for rows with saved parameters,
        /// Hidden for placeholder slots so their space stays reserved, and Collapsed for group
        /// headers.
        /// </summary>
        public class    ImportArrow  : BaseViewModel
        {
            public  Visibility        Disp
            {
                get => _disp;
                set
                {
                    if (_disp != value)
                    {
                        _disp = value;
                        RaisePropertyChanged("Disp");
                    }
                }
            }

            private Visibility        _disp;

            public  ImportArrow(Visibility disp, double wScale) : base(wScale)
            {
                Disp = disp;
            }
        }
    }
}
