/*
 * Backs a help message dialog. The constructor stores the text and the scale factor, and builds an
 * OK command that ends the dialog with a true result. Message and WScale raise PropertyChanged
 * only when the new value differs from the stored one.
 */
using System.Windows;
using System.Windows.Input;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Policy;

namespace FenneFen.ViewModel
{
    internal class MessageHelpWindowViewModel : INotifyPropertyChanged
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
                if (_WScale != value)
                {
                    _WScale = value;
                    RaisePropertyChanged(nameof(WScale));
                }
            }
        }

        public MessageHelpWindowViewModel(string Message, double WScale) {
            // The lambda receives the window from the command rather than from this view model,
            // which holds no window reference. The result is set to true before that window is
            // closed.
            ButtonOk = new CommandActionWindow((x) =>
            {
                x.DialogResult = true;
                x.Close();
            });

            this.Message = Message;
            this.WScale = WScale;
        }
    }
}
