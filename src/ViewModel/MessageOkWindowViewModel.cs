/*
 * Backs the plain OK message box and, through a subclass that adds nothing, the RTF message box as
 * well. The constructor builds a single OK command that gives the window a true result and closes
 * it. It then stores Message and WScale through their setters.
 */
using System.Windows;
using System.Windows.Input;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Policy;

namespace FenneFen.ViewModel
{
    internal class MessageOkWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName] string PropertyName = null!)
        { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName)); }


        public ICommand ButtonOk { get; set; }


        private string _Message;
        public string Message {
            get { return _Message; }
            set {
                if (_Message != value) {
                    _Message = value;
                    RaisePropertyChanged(nameof(Message));
                }
            }
        }

        private double _WScale;
        public double WScale {
            get { return _WScale; }
            set {
                if (_WScale != value) {
                    _WScale = value;
                    RaisePropertyChanged(nameof(WScale));
                }
            }
        }

        public MessageOkWindowViewModel(string Message, double WScale) {
            ButtonOk = new CommandActionWindow((x) => {
                x.DialogResult = true;
                x.Close();
            });

            this.Message = Message;
            this.WScale = WScale;
        }
    }

    /// <summary>
    /// View model of the RTF message box; it is the same as the plain message box.
    /// </summary>
    internal class RTFOkWindowViewModel : MessageOkWindowViewModel
    {
        /// <summary>
        /// Passes both arguments straight to the base constructor, so the RTF box gets the same OK
        /// command and the same Message and WScale handling as the plain box.
        /// </summary>
        public RTFOkWindowViewModel(string Message, double WScale) : base(Message, WScale) {
        }
    }
}
