/*
 * Window that navigates its browser to the given address when constructed; the Uri constructor
 * throws if the string is not an absolute URI.
 */
using System;
using System.Windows;

namespace talbeno.UserComponent
{
    /// <summary>
    /// Creation.xaml 的交互逻辑
    /// </summary>
    public partial class Creation : Window
    {
        public Creation(string url)
        {
            InitializeComponent();
            browser.Navigate(new Uri(url));
        }
    }
}
