/*
 * Holds the state shown by an error window that lists devices: a message, device entries with
 * alternating row flags, a count label, a scale factor and an Activity flag. The constructor
 * builds the close command, stores the scale, fills the list through UpdateDetectDevices, then
 * sets the message and turns Activity on. The close command's only effect is to clear Activity.
 */
using FenneFen.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace FenneFen.ViewModel
{
    public class ErrorWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter raises the event
        /// for itself without passing a string.
        /// </summary>
        void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string PropertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        // バインド宣言
        public ObservableCollection<DetectItem> LA1Items { get; set; }

        // コマンド宣言
        public ICommand CloseProc { get; set; }

        // プロパティ
        private string _Message;
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _LA1DeviceNum;
        public string LA1DeviceNum
        {
            get
            {
                return _LA1DeviceNum;
            }
            set
            {
                if (_LA1DeviceNum != value)
                {
                    _LA1DeviceNum = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _Activity;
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
                    RaisePropertyChanged();
                }
            }
        }

        private double _WScale;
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
                    RaisePropertyChanged();
                }
            }
        }

        // コンストラクタ
        public ErrorWindowViewModel(List<string> LA1Devices, double WScale, string Message)
        {
            // The command ignores any parameter that is not a DetectWindow; for one, it only sets
            // Activity to false and does not close the window itself.
            CloseProc = new CommandActionWindow(x =>
            {
                if (x as View.DetectWindow == null)
                {
                    return;
                }
                Activity = false;
            });

            this.WScale = WScale;
            // The collection must exist before UpdateDetectDevices runs, because that method
            // clears and refills it.
            LA1Items = new ObservableCollection<DetectItem>();
            UpdateDetectDevices(LA1Devices);
            this.Message = Message;

            Activity = true;
        }

        /// <summary>
        /// Replaces the whole list rather than merging into it; a null list throws at the foreach.
        /// </summary>
        public void UpdateDetectDevices(List<string> LA1Devices)
        {
            LA1Items.Clear();

            // Alt flips after each item, so the first entry gets false, the second true, the third
            // false and so on, giving alternating rows.
            bool Alt = false;
            foreach (var LA1Device in LA1Devices)
            {
                LA1Items.Add(new DetectItem(LA1Device, Alt));
                if (Alt)
                {
                    Alt = false;
                }
                else
                {
                    Alt = true;
                }
            }

            // The count label keeps a trailing space, e.g. three devices give "3 ".
            LA1DeviceNum = LA1Items.Count.ToString() + " ";

        }
    }

}
