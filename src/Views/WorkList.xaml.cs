/*
 * Lists the saved works and shows the empty placeholder when there are none. Clicking a work opens
 * its detail page through MainWindow, but only for a logged-in user; deleting removes the record
 * from SQLite, then builds a new view model and binds it again so the list and placeholder
 * refresh.
 */
using talbeno.Models;
using talbeno.Utils;
using talbeno.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Path = System.IO.Path;

namespace talbeno.Views
{
    /// <summary>
    /// WorkList.xaml 的交互逻辑
    /// </summary>
    public partial class WorkList : Page
    {
        /// <summary>
        /// Replaced by a new instance after each delete and bound as DataContext.
        /// </summary>
        WorksViewModel worksViewModel;
        private MainWindow _mainWindow = Application.Current.Windows
                                        .Cast<Window>()
                                        .FirstOrDefault(window => window is MainWindow)
                                        as MainWindow;
        public WorkList()
        {
            InitializeComponent();
            worksViewModel =  new WorksViewModel();
            // The placeholder follows the count read when the view model is built.
            if (worksViewModel.workDatas.Count == 0)
            {
                this.empty.Visibility = Visibility.Visible;
            }
            else
            {
                this.empty.Visibility = Visibility.Hidden;
            }
            this.DataContext = worksViewModel;
            this.Loaded += WorkList_Loaded;
        }

        private void WorkList_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A user with no stored id is sent to login instead of the detail page.
        /// </summary>
        private void ClickWork(object sender, MouseButtonEventArgs e)
        {
            var ele = sender as FrameworkElement;
            var model = ele.DataContext as WritingModel;
            if (talbeno.Utils.UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                _mainWindow.ClickLogin(null, null);
                return;
            }
            else
            {
                goWorkDetail(model);
            }
        }

        private void goWorkDetail(WritingModel model)
        {
            _mainWindow.GoWorkDetailPage(model);
        }

        /// <summary>
        /// The clicked item's bound WritingModel is deleted, then the list is rebuilt in the same
        /// way as the constructor.
        /// </summary>
        private void Deletework(object sender, RoutedEventArgs e)
        {
            var ele = sender as FrameworkElement;
            var model = ele.DataContext as WritingModel;
            SqliteHelperUtil.Instance.deleteModel(model);
            worksViewModel = new WorksViewModel();
            if (worksViewModel.workDatas.Count == 0)
            {
                this.empty.Visibility = Visibility.Visible;
            }
            else
            {
                this.empty.Visibility = Visibility.Hidden;
            }
            this.DataContext = worksViewModel;
            // Marks the routed event handled so it does not bubble to parent elements.
            e.Handled = true;
            HandyControl.Controls.Growl.Success("删除成功");
        }        
    }
}
