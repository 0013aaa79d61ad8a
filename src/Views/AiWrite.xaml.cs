/*
 * Page that only loads its XAML-defined content, with no code-behind behaviour.
 */
using System.Windows.Controls;

namespace talbeno.Views
{
    /// <summary>
    /// AiWrite.xaml 的交互逻辑
    /// </summary>
    public partial class AiWrite : Page
    {
        public AiWrite()
        {
            InitializeComponent();
        }
    }
}
