/*
 * Base for view models that notify bindings of property changes. Each setter stores the new value
 * and raises PropertyChanged only when it differs from the old one, so assigning the same value
 * again is silent. The constructor sets the scale, then sets Activity to true and Processing to
 * false.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace FenneFen.ViewModel
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers PropertyChanged is null, so raising does nothing. The name defaults
        /// to the calling member through CallerMemberName.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string PropertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        private double _wScale;
        public double WScale
        {
            get => _wScale;
            set
            {
                if (_wScale != value)
                {
                    _wScale = value;
                    RaisePropertyChanged("WScale");
                }
            }
        }

        private bool _activity;
        public virtual bool Activity
        {
            get => _activity;
            set
            {
                if (_activity != value)
                {
                    _activity = value;
                    RaisePropertyChanged("Activity");
                }
            }
        }

        private bool _processing;
        public bool Processing
        {
            get => _processing;
            set
            {
                if (_processing != value)
                {
                    _processing = value;
                    RaisePropertyChanged("Processing");
                }
            }
        }

        /// <summary>
        /// Activity changes from false to true here, so the constructor raises one notification for
        /// it. Processing stays false and raises none.
        /// </summary>
        public BaseViewModel(double wScale)
        {
            WScale = wScale;
            Activity = true;
            Processing = false;
        }
    }
}
