/*
 * Control whose close click calls the closeLogin callback with an empty string; the callback must
 * be assigned before that click, as VipRightView does.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace talbeno.UserComponent
{
    /// <summary>
    /// Equity.xaml 的交互逻辑
    /// </summary>
    public partial class Equity : UserControl
    {
        public delegate void CloseLogin(String value1);
        public CloseLogin closeLogin;

        public Equity()
        {
            InitializeComponent();
        }

        private void ClickClose(object sender, MouseButtonEventArgs e)
        {
            closeLogin("");
        }
    }
}
