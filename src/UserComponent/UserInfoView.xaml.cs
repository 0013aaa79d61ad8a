/*
 * User centre panel that fills profile fields from stored settings and uses radio buttons to
 * switch among three panels: profile, membership and orders. Switching to orders also fetches the
 * bill list and shows a placeholder when that list is empty. Closing goes back through the main
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using talbeno.Api;
using talbeno.Common;
using talbeno.Utils;
using Newtonsoft.Json.Linq;

namespace talbeno.UserComponent
{
    /// <summary>
    /// UserInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfoView : UserControl
    {
        public UserInfoView()
        {
            InitializeComponent();
        }

        //加载用户信息
        public void initUserInfo()
        {
            userName.Text = "用户ID：" + UserInfo.GetSettingString("userid");
            telephone.Text = "手机号：" + UserInfo.GetSettingString("telephone");
            // A non-empty stored image must be an absolute URI, since new Uri(string) throws
            // otherwise; an empty one falls back to the bundled avatar.
            if (UserInfo.GetSettingString("userImage").Length > 0)
            {
                userImage.Source = new BitmapImage(new Uri(UserInfo.GetSettingString("userImage")));
            }
            else
            {
                userImage.Source = new BitmapImage(new Uri(@"/Assets/images/avatar.png", UriKind.Relative));
            }
            // Only a stored vipStatus of exactly "1" counts as a member; anyone else sees the
            // remaining trial count from APP.Coins.
            vipStatus.Text = "1" == UserInfo.GetSettingString("vipStatus") ? "会员" : "非会员（剩余试用次数：" + APP.Coins + "）";
            vipEndTime.Text = "到期时间：" + UserInfo.GetSettingString("vipendtime");
        }

        //个人中心
        public void RadioButton1_Checked(object sender, RoutedEventArgs e)
        {
            ShowPanel(RadioButton1, userPanel);
        }

        //会员中心
        public void RadioButton2_Checked(object sender, RoutedEventArgs e)
        {
            ShowPanel(RadioButton2, vipPanel);
        }

        //订单记录
        public async void RadioButton4_Checked(object sender, RoutedEventArgs e)
        {
            ShowPanel(RadioButton4, billPanel);
            JObject result = await RequestApi.getBills(null);
            // A null result or a status other than "0" shows an empty list and the empty
            // placeholder.
            JArray bills = result != null && result["status"].ToString() == "0" ? (JArray)result["bills"] : new JArray();
            billList.ItemsSource = bills;
            billEmpty.Visibility = bills.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ShowPanel(RadioButton button, FrameworkElement panel)
        {
            // Setting IsChecked on a button that is already checked raises no new Checked event,
            // so calling this from its own handler does not recurse. Exactly one of the three
            // panels ends up visible.
            button.IsChecked = true;
            userPanel.Visibility = panel == userPanel ? Visibility.Visible : Visibility.Collapsed;
            vipPanel.Visibility = panel == vipPanel ? Visibility.Visible : Visibility.Collapsed;
            billPanel.Visibility = panel == billPanel ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ClickClose(object sender, MouseButtonEventArgs e)
        {
            MainWindow.Instance.CloseShowUserinfo();
        }
    }
}
