using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows;
using FenneFen.Model.DanteControl;
using System.Threading.Tasks;

namespace FenneFen.ViewModel
{
    /// <summary>
    /// Class for information about each item in the list
    /// </summary>
    public class DetectItem : INotifyPropertyChanged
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
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        /// <summary>
        /// Variable for (Device name)
        /// </summary>
        private string _Name;
        /// <summary>
        /// Device name
        /// </summary>
        public string Name
        {
            get => _Name;
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Variable for (Background color of item)
        /// </summary>
        private bool _BackColorGray;
        /// <summary>
        /// Background color of item
        /// </summary>
        public bool BackColorGray
        {
            get => _BackColorGray;
            set
            {
                if (_BackColorGray != value)
                {
                    _BackColorGray = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Name">Device name</param>
        /// <param name="BackColorGray">background color</param>
        public DetectItem(string Name, bool BackColorGray)
        {
            this.Name = Name;
            this.BackColorGray = BackColorGray;
        }
    }

    /// <summary>
    /// View model for DetectWindow
    /// </summary>
    public class DetectWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The operation to be performed when the property value is set
        /// </summary>
        /// <param name="PropertyName">Name of property that triggered the event(List member)</param>
        private void RaisePropertyChanged([CallerMemberName] string PropertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        /// <summary>
        /// Collections for LA1 devices
        /// </summary>
        public ObservableCollection<DetectItem> LA1Items{ get; set; }
        /// <summary>
        /// Collections for Tx devices
        /// </summary>
        public ObservableCollection<DetectItem> TxItems { get; set; }
        /// <summary>
        /// Device manager
        /// </summary>
        private readonly Model.DanteControl.DeviceManagement DeviceManager;
        /// <summary>
        /// Command on close
        /// </summary>
        public ICommand CloseProc { get; set; }

        /// <summary>
        /// Variable for message
        /// </summary>
        private string _Message;
        /// <summary>
        /// message
        /// </summary>
        public string Message
        {
            get => _Message;
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Variable for (Number of LA1 devices found)
        /// </summary>
        private string _LA1DeviceNum;
        /// <summary>
        /// Number of LA1 devices found
        /// </summary>
        public string LA1DeviceNum
        {
            get => _LA1DeviceNum;
            set
            {
                if (_LA1DeviceNum != value)
                {
                    _LA1DeviceNum = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Variable for (Number of Tx devices found)
        /// </summary>
        private string _TxDeviceNum;
        /// <summary>
        /// Number of Tx devices found
        /// </summary>
        public string TxDeviceNum
        {
            get => _TxDeviceNum;
            set
            {
                if (_TxDeviceNum != value)
                {
                    _TxDeviceNum = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Variable for whether to continue detection
        /// </summary>
        private bool _Activity;
        /// <summary>
        /// Continue detection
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
                }
            }
        }

        /// <summary>
        /// Display time
        /// </summary>
        private readonly DateTime StartDt;
        /// <summary>
        /// Display time
        /// </summary>
        private TimeSpan Ts;
        /// <summary>
        /// DispatcherTimer
        /// </summary>
        private DispatcherTimer? DispatcherTimer;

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
        /// Constructor
        /// </summary>
        /// <param name="DeviceManager">Device manager</param>
        /// <param name="WScale">Global scale coefficient for window width and height</param>
        public DetectWindowViewModel(Model.DanteControl.DeviceManagement DeviceManager, double WScale)
        {
            //Command on close
            CloseProc = new CommandActionWindow(x =>
            {
                // The command does nothing unless its parameter is a DetectWindow.
                if (x is not View.DetectWindow Obj) { return; }

                Activity = false;

                // Setting the timer to null also tells a tick that is still awaiting
                // UpdateDeviceList to stop before it touches the lists.
                if(DispatcherTimer is not null)
                {
                    DispatcherTimer.Stop();
                    DispatcherTimer = null;
                }

            });

            this.WScale = WScale;
            StartDt = DateTime.Now;
            Ts = DateTime.Now - StartDt;

            // Keep the device manager and create the display lists
            this.DeviceManager = DeviceManager;
            LA1Items = new ObservableCollection<DetectItem>();
            TxItems = new ObservableCollection<DetectItem>();
            // The lists are filled once right away so the window does not stay empty until the
            // first tick, one second later.
            UpdateDetectDevices(this.DeviceManager.LA1Devices, this.DeviceManager.NotLA1Devices);

            // Display message
            Message = Properties.Resources.Detecting_devices_in_this_network;
            Message += "\n";
            Message += Properties.Resources.Push_FINISH_button_after_all_devices_are_found_you_want_to_control_;

            // Window control availability
            Activity = true;

            // Create a timer
            DispatcherTimer = new DispatcherTimer();

            // Processing by tick event
            DispatcherTimer.Tick += DispatcherTimerTick;

            // Tick event occurrence cycle (1,000 milliseconds in this example: every second)
            DispatcherTimer.Interval = new TimeSpan(0, 0, 0, 1);

            // Start the timer
            DispatcherTimer.Start();
        }

        /// <summary>
        /// Processing that occurs when the timer Tick event occurs
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event</param>
        private async void DispatcherTimerTick(object? sender, EventArgs e)
        {
            // UpdateDeviceList runs on a pool thread so the UI stays responsive; the rest of the
            // tick resumes on the UI thread.
            await Task.Run(() =>
            {
                DeviceManager.UpdateDeviceList();
            });

            // A close can happen while the device scan is awaited, so the tick checks again
            // afterwards and stops without updating.
            if (DispatcherTimer is null) { return; }

            // After 150 seconds the message gains a hint to check the network. Ts stops updating
            // once it passes 150, so the extra hint is added exactly once.
            if (Ts.TotalSeconds < 150)
            {
                Ts = DateTime.Now - StartDt;
                if (Ts.TotalSeconds >= 150)
                {
                    // Display message
                    Message = Properties.Resources.Detecting_devices_in_this_network;
                    Message += "\n";
                    Message += Properties.Resources.Push_FINISH_button_after_all_devices_are_found_you_want_to_control_;
                    Message += "\n";
                    Message += Properties.Resources.Check_the_network_status_if_the_device_is_not_detected_;
                }
            }

            // Update display list
            UpdateDetectDevices(DeviceManager.LA1Devices, DeviceManager.NotLA1Devices);
        }

        /// <summary>
        /// Update device info
        /// </summary>
        /// <param name="LA1Devices">List of LA1 devices</param>
        /// <param name="OtherDevices">List of other devices</param>
        public void UpdateDetectDevices(List<DanteDevice> LA1Devices, List<DanteDevice> OtherDevices)
        {
            // The list is rebuilt from scratch on every tick, so each item's stripe color always
            // follows its current position.
            LA1Items.Clear();
            bool BackColorGray = false;
            foreach (var Device in LA1Devices)
            {
                LA1Items.Add(new DetectItem(Device.DeviceName, BackColorGray));
                // Colors alternate starting with white: with 3 devices, rows 0 and 2 are white and
                // row 1 is gray.
                if (BackColorGray)
                {
                    BackColorGray = false;
                }
                else
                {
                    BackColorGray = true;
                }
            }
            // The count is shown as text with a trailing space, for example "3 ".
            LA1DeviceNum = LA1Items.Count.ToString() + " ";

            TxItems.Clear();
            BackColorGray = false;
            foreach (var Device in OtherDevices)
            {
                TxItems.Add(new DetectItem(Device.DeviceName, BackColorGray));
                if (BackColorGray)
                {
                    BackColorGray = false;
                }
                else
                {
                    BackColorGray = true;
                }
            }
            TxDeviceNum = TxItems.Count.ToString() + " ";
        }
    }
}
