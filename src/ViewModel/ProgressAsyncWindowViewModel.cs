/*
 * Holds the progress value, bar state, step message and scale that ProgressAsyncWindow binds to.
 * Each setter stores its value and raises PropertyChanged only when the value changes, with the
 * name supplied by CallerMemberName. Nothing here advances the progress itself.
 */
using FenneFen.Model;
using System.ComponentModel;

namespace FenneFen.ViewModel
{
    /// <summary>
    /// Passive progress model of ProgressAsyncWindow; the window's owner sets the values while it
    /// works, and Message names the step in progress.
    /// </summary>
    class ProgressAsyncWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills PropertyName with the calling property's name, so the setters
        /// call this without arguments.
        /// </summary>
        void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string PropertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        // プロパティ
        private int _Progress;
        public int Progress
        {
            get
            {
                return _Progress;
            }
            set
            {
                // Setting the same value again raises no event.
                if (_Progress != value)
                {
                    _Progress = value;
                    RaisePropertyChanged();
                }
            }
        }

        private ProgressBarState _ProgressState;
        public ProgressBarState ProgressState
        {
            get
            {
                return _ProgressState;
            }
            set
            {
                if (_ProgressState != value)
                {
                    _ProgressState = value;
                    RaisePropertyChanged();
                }
            }
        }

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

        public ProgressAsyncWindowViewModel(double WScale)
        {
            this.WScale = WScale;

            // _Progress is already 0, so no event is raised here; Message changes from null to "",
            // which does raise one, but nothing can be listening yet inside the constructor.
            Progress = 0;
            // The bar starts in ProgressNotReady until the owner sets another state.
            ProgressState = ProgressBarState.ProgressNotReady;
            Message = "";
        }
    }
}
