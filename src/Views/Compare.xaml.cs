/*
 * Code-behind for a page that only loads its XAML layout, with no logic of its own.
 */
using System.Windows.Controls;

namespace talbeno.Views
{
    /// <summary>
    /// Compare.xaml 的交互逻辑
    /// </summary>
    public partial class Compare : Page
    {
        public Compare()
        {
            InitializeComponent();
        }
    }
}
