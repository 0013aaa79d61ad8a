/*
 * Loading control whose loadingText replaces the text shown in the TextBox of its inner mask
 * element.
 */
using System.Windows.Controls;

namespace talbeno.UserComponent
{
    /// <summary>
    /// Loading.xaml 的交互逻辑
    /// </summary>
    public partial class Loading : UserControl
    {
        public Loading()
        {
            InitializeComponent();
        }

        public void loadingText(string text)
        {
            mask.TextBox.Text = text;
        }
    }
}
