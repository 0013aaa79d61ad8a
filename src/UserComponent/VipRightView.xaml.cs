/*
 * Membership rights view that wires its embedded Equity close callback to
 * MainWindow.CloseVipRight, ignoring the passed string.
 */
using System.Windows.Controls;

namespace talbeno.UserComponent
{
    /// <summary>
    /// VipRightView.xaml 的交互逻辑
    /// </summary>
    public partial class VipRightView : UserControl
    {
        public VipRightView()
        {
            InitializeComponent();
            equity.closeLogin = s => MainWindow.Instance.CloseVipRight();
        }
    }
}
