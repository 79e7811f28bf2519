/*
 * Backs a license dialog whose title, message text and scale factor are all set once by the
 * constructor. An OK command marks the window's result true and closes it. Each setter compares
 * the new value with the stored one and raises PropertyChanged under its own name only on a
 * change, so assigning the same title or text twice notifies once.
 */
using System.Windows;
using System.Windows.Input;

using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace FenneFen.ViewModel
{
    internal class MessageLicenseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName] string PropertyName = null!)
        { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName)); }


        public ICommand ButtonOk { get; set; }


        private string _Title;
        public string Title {
            get { return _Title; }
            set {
                if (_Title != value)
                {
                    _Title = value;
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        private string _Message;
        public string Message
        {
            get { return _Message; }
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    RaisePropertyChanged(nameof(Message));
                }
            }
        }

        private double _WScale;
        public double WScale
        {
            get { return _WScale; }
            set
            {
                if (_WScale != value)
                {
                    _WScale = value;
                    RaisePropertyChanged(nameof(WScale));
                }
            }
        }

        /// <summary>
        /// The commands are built before the properties are assigned. The OK lambda reads nothing
        /// from this object, so that order has no effect on it.
        /// </summary>
        public MessageLicenseViewModel(string Title, string Message, double WScale)
        {
            ButtonOk = new CommandActionWindow((x) =>
            {
                x.DialogResult = true;
                x.Close();
            });

            this.Title = Title;
            this.Message = Message;
            this.WScale = WScale;
        }
    }
}
