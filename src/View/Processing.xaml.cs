/*
 * Code-behind for a user control that does nothing beyond loading its XAML content in the
 * constructor.
 */
using System.Windows.Controls;

namespace FenneFen.View
{
    /// <summary>
    /// Processing.xaml 的交互逻辑
    /// </summary>
    public partial class Processing : UserControl
    {
        #region Constructor

        public Processing()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
