/*
 * Implements a two-state switch whose int IsOn property binds two-way by default. Each click flips
 * IsOn between 0 and 1, and then ClickEvent notifies listeners.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FenneFen.View
{
    /// <summary>
    /// ToggleSwitch.xaml 的互動邏輯
    /// </summary>
    public partial class ToggleSwitch : UserControl
    {
        //Property
        public static readonly DependencyProperty IsOnProperty = DependencyProperty.Register("IsOn", typeof(int), typeof(ToggleSwitch), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(IsOnChangeFunc)));
        public delegate void Click_Handler(object sender, RoutedEventArgs e);
        /// <summary>
        /// Raised after IsOn has already flipped, so handlers read the new state.
        /// </summary>
        public event Click_Handler ClickEvent;
        public ToggleSwitch()
        {
            InitializeComponent();
        }

        private void ButtonToggle_Click(object sender, RoutedEventArgs e)
        {
            // Any nonzero value counts as on and becomes 0, so for example 2 toggles to 0; only 0
            // becomes 1.
            if (IsOn == 0)
                IsOn = 1;
            else
                IsOn = 0;

            ClickEvent?.Invoke(this,e);
        }


        /// <summary>
        /// Category and Description only affect how designers list the property, and change nothing
        /// at run time.
        /// </summary>
        [Category("Switch")]
        [Description("Switch status")]
        public int IsOn
        {
            get { return (int)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }
        static void IsOnChangeFunc(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            int oldValue = (int)e.OldValue;
            int newValue = (int)e.NewValue;
            ToggleSwitch parent = (ToggleSwitch)target;
        }
    }
}
