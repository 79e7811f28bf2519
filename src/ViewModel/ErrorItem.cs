using System.ComponentModel;
using System.Runtime.CompilerServices;
using FenneFen.View;
using System.Windows;
using FenneFen.Model;
using FenneFen.Properties;
using FenneFen.Model.DanteControl;

namespace FenneFen.ViewModel
{
    /// <summary>
    /// Class for information about each item in the list
    /// </summary>
    public class ErrorItem : INotifyPropertyChanged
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
        public ErrorItem(string Name, bool BackColorGray)
        {
            // BackColorGray gives each row its stripe color; the caller chooses the value, and
            // alternating it gives a striped list.
            this.Name = Name;
            this.BackColorGray = BackColorGray;
        }
    }
}
