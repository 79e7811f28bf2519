/*
 * A bindable row for one transmit channel of a Dante device, used where a channel is picked for
 * subscription. Each property setter stores a new value and raises PropertyChanged only when the
 * value actually differs. The constructor fills the row from the device and the caller's
 * arguments. It preselects the row when the current subscription string names this channel, and
 * selects the cast-flow entry from the device's answer. It disables the row when the device's
 * sample rate differs from the rate the caller passed.
 */
using FenneFen.Model.DanteControl;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using FenneFen.Model;
using FenneFen.Properties;

namespace FenneFen.ViewModel
{
    public class SubscriptionViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The device this channel belongs to; the constructor queries it for the cast flow and the
        /// sample rate.
        /// </summary>
        public DanteDevice Device;

        private string _DeviceName;
        private string _ChName;
        private int _CastFlow;
        private bool _ChkRadio;
        private bool _DispDeviceName;
        private bool _ScrollTop;
        private bool _BackColorGray;
        private bool _ChkEnable;

        /// <summary>
        /// After construction this holds the rate that GetDanteSRate wrote through its ref
        /// argument, not the rate passed to the constructor.
        /// </summary>
        public uint SRate;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName makes the compiler pass the calling property's name, so each setter can
        /// call this with no argument.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string PropertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        public ObservableCollection<string> CastFlows { get; set; }

        public string DeviceName
        {
            get
            {
                return _DeviceName;
            }
            set
            {
                // Assigning an equal value raises no event, which keeps bindings from refreshing
                // for nothing.
                if (_DeviceName != value)
                {
                    _DeviceName = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ChName
        {
            get
            {
                return _ChName;
            }
            set
            {
                if (_ChName != value)
                {
                    _ChName = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int CastFlow
        {
            get
            {
                return _CastFlow;
            }
            set
            {
                if (_CastFlow != value)
                {
                    _CastFlow = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool ChkRadio
        {
            get
            {
                return _ChkRadio;
            }
            set
            {
                if (_ChkRadio != value)
                {
                    _ChkRadio = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool DispDeviceName
        {
            get
            {
                return _DispDeviceName;
            }
            set
            {
                if (_DispDeviceName != value)
                {
                    _DispDeviceName = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool ScrollTop
        {
            get
            {
                return _ScrollTop;
            }
            set
            {
                if (_ScrollTop != value)
                {
                    _ScrollTop = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool BackColorGray
        {
            get
            {
                return _BackColorGray;
            }
            set
            {
                if (_BackColorGray != value)
                {
                    _BackColorGray = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool ChkEnable
        {
            get
            {
                return _ChkEnable;
            }
            set
            {
                if (_ChkEnable != value)
                {
                    _ChkEnable = value;
                    RaisePropertyChanged();
                }
            }
        }

        public SubscriptionViewModel(DanteDevice Device, string ChName, bool DispDeviceName , bool BackColorGray, uint SRate, string Subscription)
        {
            this.Device = Device;

            // DeviceName must be set before the subscription check below, which builds its
            // comparison string from it.
            DeviceName = Device.DeviceName;
            this.ChName = ChName;
            this.DispDeviceName = DispDeviceName;
            ScrollTop = false;
            this.BackColorGray = BackColorGray;
            ChkEnable = true;

            if (!string.IsNullOrEmpty(Subscription))
            {
                // A subscription of "Ch1@DevA" checks the radio only when ChName is "Ch1" and
                // DeviceName is "DevA". Any other string, or a null or empty one, leaves ChkRadio
                // false.
                if (Subscription.Equals(this.ChName + "@" + DeviceName))
                {
                    ChkRadio = true;
                }
            }

            CastFlows = new ObservableCollection<string>();
            // Insertion order sets the indexes CastFlow selects: 0 is the first entry and 1 the
            // second.
            CastFlows.Add(Resources.Unicast);
            CastFlows.Add(Resources.Multicast);
            
            ushort nCastFlow = 0;
            // When the call returns true, CastFlow becomes index 1. Otherwise it stays at 0.
            if (Device.GetTxCastFlow(ChName, ref nCastFlow))
            {
                CastFlow = 1;
            }

            ushort Mode = 0;
            uint NextSRate = 0;
            List<uint> AvailSRates = new List<uint>();
            Device.GetDanteSRate(ref Mode, ref this.SRate, ref NextSRate, AvailSRates);
            // The parameter SRate shadows the field, so this compares the device's rate with the
            // caller's. For example, 48000 from the device against 96000 passed in clears
            // ChkEnable.
            if (this.SRate != SRate)
            {
                ChkEnable = false;
            }
        }
    }
}
