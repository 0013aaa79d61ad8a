/*
 * Creates a WebBrowser and places it inside a given container, where callers reach it through the
 * WebBrowser property.
 */
using System.Windows;
using System.Windows.Controls;

namespace talbeno.UserComponent
{
    /// <summary>
    /// 在目标容器中放置浏览器
    /// </summary>
    public class WebBrowserOverlay
    {
        public WebBrowser WebBrowser { get; }

        public WebBrowserOverlay(FrameworkElement target)
        {
            // The target must be a Decorator such as Border, or the cast below throws; any
            // existing child is replaced.
            WebBrowser = new WebBrowser();
            ((Decorator)target).Child = WebBrowser;
        }
    }
}
