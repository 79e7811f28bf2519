/*
 * Backs a confirmation dialog with OK and Cancel commands that both close the window they are
 * given. OK leaves a true result and Cancel a false one, so the two choices can be told apart. The
 * message and scale factor come from the constructor and raise PropertyChanged only when they
 * change.
 */
using System.Windows;
using System.Windows.Input;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Policy;

namespace FenneFen.ViewModel
{
    internal class MessageOkCancelWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName] string PropertyName = null!)
        { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName)); }


        public ICommand ButtonOk { get; set; }
        public ICommand ButtonCancel { get; set; }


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
        /// <summary>
        /// This is a scale factor passed in by the caller; this class only stores it and notifies
        /// when it changes.
        /// </summary>
        public double WScale {
            get { return _WScale; }
            set {
                if (_WScale != value)
                {
                    _WScale = value;
                    RaisePropertyChanged(nameof(WScale));
                }
            }
        }

        public MessageOkCancelWindowViewModel(string Message, double WScale) {
            ButtonOk = new CommandActionWindow((x) =>
            {
                x.DialogResult = true;
                x.Close();
            });

            ButtonCancel = new CommandActionWindow((x) =>
            {
                x.DialogResult = false;
                x.Close();
            });

            this.Message = Message;
            this.WScale = WScale;
        }
    }
}
