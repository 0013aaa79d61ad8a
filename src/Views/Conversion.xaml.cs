/*
 * Page whose data context is a new CreationModel; clicking a document item asks the main window to
 * open that item's page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using talbeno.Models;

namespace talbeno.Views
{
    /// <summary>
    /// Conversion.xaml 的交互逻辑：办公助手
    /// </summary>
    public partial class Conversion : Page
    {
        public Conversion()
        {
            InitializeComponent();
            DataContext = new CreationModel();
        }

        private void ClickDocument(object sender, MouseButtonEventArgs e)
        {
            // Relies on the clicked element carrying the item's DocumentsModel as its data
            // context.
            MainWindow.Instance.GoDocumentPage((sender as FrameworkElement).DataContext as DocumentsModel);
        }
    }
}
