/*
 * Only loads its XAML-defined content; the code-behind adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace talbeno.UserComponent
{
    /// <summary>
    /// LoadingMask.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingMask : UserControl
    {
        public LoadingMask()
        {
            InitializeComponent();
        }
    }
}
