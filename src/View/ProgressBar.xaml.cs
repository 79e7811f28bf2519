/*
 * Code-behind for the ProgressBar user control; it only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenneFen.View
{
    /// <summary>
    /// ProgressBar.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressBar : UserControl
    {
        public ProgressBar()
        {
            InitializeComponent();
        }
    }
}
