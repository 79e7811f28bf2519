/*
 * Backs a dialog that edits one device's Dante and host IP settings. The constructor copies the
 * device's mode, address, mask and gateway into bindable IPAddressParts objects. Apply checks that
 * fixed addresses are complete, that no other listed device uses them and that the device is not
 * locked, then writes them through ImportWindow2ViewModel.SetIPSettings. The device calls run on a
 * worker thread through Task.Run. Each failure shows a message and leaves the dialog open.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using FenneFen.Model;
using FenneFen.Model.DanteControl;
using FenneFen.Properties;
using FenneFen.View;


namespace FenneFen.ViewModel
{
    /// <summary>
    /// Edits one device's Dante and system (host) IP settings: automatic, or a fixed address,
    /// subnet mask and gateway. Apply checks the addresses and the device lock, writes them as the
    /// import does and asks for a reboot.
    /// </summary>
    public class NetworkWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// The four parts of one address, for the IpAddr control; a part may be left empty while
        /// the user types.
        /// </summary>
        public class IPAddressParts : BaseViewModel
        {
            /// <summary>
            /// Each part setter raises PropertyChanged only when the text actually changes.
            /// </summary>
            public string Part1
            {
                get => _part1;
                set
                {
                    if (_part1 != value)
                    {
                        _part1 = value;
                        RaisePropertyChanged("Part1");
                    }
                }
            }
            public string Part2
            {
                get => _part2;
                set
                {
                    if (_part2 != value)
                    {
                        _part2 = value;
                        RaisePropertyChanged("Part2");
                    }
                }
            }
            public string Part3
            {
                get => _part3;
                set
                {
                    if (_part3 != value)
                    {
                        _part3 = value;
                        RaisePropertyChanged("Part3");
                    }
                }
            }
            public string Part4
            {
                get => _part4;
                set
                {
                    if (_part4 != value)
                    {
                        _part4 = value;
                        RaisePropertyChanged("Part4");
                    }
                }
            }

            private string _part1 = "";
            private string _part2 = "";
            private string _part3 = "";
            private string _part4 = "";

            /// <summary>
            /// Splits a dotted address such as "192.168.0.10"; any other text leaves the parts
            /// empty.
            /// </summary>
            public IPAddressParts(string address, double wScale) : base(wScale)
            {
                // Split keeps empty pieces, so "192..0.10" gives four parts with one empty, while
                // "1.2.3" gives three and leaves every part empty; the parts are not checked as
                // numbers here.
                string[] parts = address.Split('.');
                if (parts.Length == 4)
                {
                    Part1 = parts[0];
                    Part2 = parts[1];
                    Part3 = parts[2];
                    Part4 = parts[3];
                }
            }

            public bool Filled()
            {
                // Only emptiness is tested, so a part such as "999" still counts as filled.
                return (Part1 != "") && (Part2 != "") && (Part3 != "") && (Part4 != "");
            }

            public string Address()
            {
                // With all parts empty this yields "...", which Apply still stores for an
                // automatic address.
                return Part1 + "." + Part2 + "." + Part3 + "." + Part4;
            }
        }

        public ICommand ButtonApply { get; set; }
        public ICommand ButtonCancel { get; set; }

        // Dante
        public bool DanteIPAuto
        {
            get => _danteIPAuto;
            set
            {
                if (_danteIPAuto != value)
                {
                    _danteIPAuto = value;
                    RaisePropertyChanged("DanteIPAuto");
                    // DanteIPManual is derived from DanteIPAuto, so both names are raised and both
                    // bindings refresh together.
                    RaisePropertyChanged("DanteIPManual");
                }
            }
        }
        public bool DanteIPManual
        {
            get => !DanteIPAuto;
            set => DanteIPAuto = !value;
        }
        /// <summary>
        /// Replacing one of these objects raises no PropertyChanged; bindings follow the parts
        /// inside it.
        /// </summary>
        public IPAddressParts DanteIPAddress { get; set; }
        public IPAddressParts DanteSubnetMask { get; set; }
        public IPAddressParts DanteGateway { get; set; }
        public string DanteMacAddress { get; set; }

        // System
        public bool HostIPAuto
        {
            get => _hostIPAuto;
            set
            {
                if (_hostIPAuto != value)
                {
                    _hostIPAuto = value;
                    RaisePropertyChanged("HostIPAuto");
                    RaisePropertyChanged("HostIPManual");
                }
            }
        }
        public bool HostIPManual
        {
            get => !HostIPAuto;
            set => HostIPAuto = !value;
        }
        public IPAddressParts HostIPAddress { get; set; }
        public IPAddressParts HostSubnetMask { get; set; }
        public IPAddressParts HostGateway { get; set; }
        public string HostMacAddress { get; set; }

        private bool _danteIPAuto;
        private bool _hostIPAuto;

        /// <summary>
        /// The device whose settings are edited; the conflict check leaves it out by reference.
        /// </summary>
        private readonly LA1Device Device;
        private readonly List<LA1Device> AllLA1Devices;

        public NetworkWindowViewModel(LA1Device Device, List<LA1Device> AllLA1Devices, double WScale) : base(WScale)
        {
            // The command lambdas read Device and AllLA1Devices only when they run, which is after
            // the constructor has set them below.
            ButtonApply = new CommandActionWindow(async (x) =>
            {
                NetworkWindo Obj = x as NetworkWindo;
                // The command parameter must be the NetworkWindo dialog; with anything else Apply
                // does nothing.
                if (Obj == null) { return; }

                // From here on, each path that keeps the dialog open sets Activity back to true
                // before it returns.
                Activity = false;

                // A fixed address needs all four parts of the address, mask and gateway; the
                // IpAddr boxes can be left empty.
                if ((DanteIPManual && !(DanteIPAddress.Filled() && DanteSubnetMask.Filled() && DanteGateway.Filled())) ||
                    (HostIPManual && !(HostIPAddress.Filled() && HostSubnetMask.Filled() && HostGateway.Filled())))
                {
                    // Shown only when a fixed mode has an empty part; an automatic side is not
                    // checked.
                    ErrorMessage.ShowErrorSetValueIsIncompatible(this.WScale, Obj);
                    Activity = true;
                    return;
                }

                // A record that holds only the IP fields, with the others at their defaults; both
                // sides store the typed addresses even when a side is automatic.
                DeviceParam Param = new DeviceParam
                {
                    DanteIPAuto = this.DanteIPAuto ? Constant.IPAuto : Constant.IPManual,
                    DanteIPAddress = this.DanteIPAddress.Address(),
                    DanteSubnetMask = this.DanteSubnetMask.Address(),
                    DanteGateway = this.DanteGateway.Address(),
                    HostIPAuto = this.HostIPAuto ? Constant.IPAuto : Constant.IPManual,
                    HostIPAddress = this.HostIPAddress.Address(),
                    HostSubnetMask = this.HostSubnetMask.Address(),
                    HostGateway = this.HostGateway.Address()
                };

                // A fixed address must not be used by another device; the device's own current
                // addresses do not count.
                if (ImportWindow2ViewModel.IPAddressConflicting(Param, this.AllLA1Devices.FindAll(Other => Other != this.Device)))
                {
                    _ = MessageOkWindow.ShowDialog(Resources.IP_address_conflicting_with_another_device__Please_review_the_network_settings_, this.WScale, Obj);
                    Activity = true;
                    return;
                }

                DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;

                // デバイスのロック状態を確認
                byte Lock = 0;
                await Task.Run(() =>
                {
                    // GetDeviceLock runs on a worker thread; ErrorCode and Lock are captured and
                    // read after the await, back on the calling context.
                    ErrorCode = this.Device.Dante.GetDeviceLock(ref Lock);
                });

                // A failed lock read stops Apply before anything is written.
                if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    ShowCommunicationError(Obj, ErrorCode);
                    Activity = true;
                    return;
                }

                // A locked device is refused before anything is written.
                if (Lock == Constant.DanteLockStatusLock)
                {
                    ShowDeviceLockError(Obj);
                    Activity = true;
                    return;
                }

                await Task.Run(() =>
                {
                    // Written only after the lock check has passed, on a worker thread like the
                    // lock read.
                    ErrorCode = ImportWindow2ViewModel.SetIPSettings(this.Device, Param);
                });

                if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    ShowCommunicationError(Obj, ErrorCode);
                    Activity = true;
                    return;
                }

                // The reboot notice is shown before the dialog closes with DialogResult true.
                _ = MessageOkWindow.ShowDialog(Resources.Device_must_be_rebooted_for_IP_address_configuration_changes_to_take_effect_, this.WScale, Obj);

                x.DialogResult = true;
                x.Close();
            });

            ButtonCancel = new CommandActionWindow((x) =>
            {
                // Cancel closes the dialog without setting DialogResult.
                x.Close();
            });

            this.Device = Device;
            this.AllLA1Devices = AllLA1Devices;

            // The values the Network tab read from the device; 0 means automatic.
            DanteIPAuto = Device.DanteIPAuto == Constant.IPAuto;
            DanteIPAddress = new IPAddressParts(Device.DanteIPAddress, WScale);
            DanteSubnetMask = new IPAddressParts(Device.DanteSubnetMask, WScale);
            DanteGateway = new IPAddressParts(Device.DanteGateway, WScale);
            // The MAC addresses are only shown; Apply does not send them.
            DanteMacAddress = Device.DanteMacAddress;

            HostIPAuto = Device.HostIPAuto == Constant.IPAuto;
            HostIPAddress = new IPAddressParts(Device.HostIPAddress, WScale);
            HostSubnetMask = new IPAddressParts(Device.HostSubnetMask, WScale);
            HostGateway = new IPAddressParts(Device.HostGateway, WScale);
            HostMacAddress = Device.HostMacAddress;
        }


        // デバイスの通信エラー
        private void ShowCommunicationError(Window WindowObj, DapiErrorCode ErrorCode)
        {
            // The error message names only this device, by its Dante name.
            ErrorMessage.ShowCommunicationError(new List<string> { Device.Dante.DeviceName },
                                                      WScale, WindowObj, ErrorCode);
        }


        private void ShowDeviceLockError(Window WindowObj)
        {
            ErrorMessage.ShowDeviceLockError(new List<string> { Device.Dante.DeviceName },
                                                    WScale, WindowObj);
        }
    }
}
