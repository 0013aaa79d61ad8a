/*
 * Forwards mouse-wheel input from a WPF element to its ancestors, so that an enclosing scroll
 * container scrolls instead of the element itself.
 */
using System.Net.Http;
using System.Security.Cryptography;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.International.Converters.TraditionalChineseToSimplifiedConverter;

namespace talbeno.Utils
{
    public class CommonUtil
    {
        //鼠标滚轮事件冒泡 滚动条PreviewMouseWheel only works
        public static void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            fElement.PreviewMouseWheel += new MouseWheelEventHandler((sender, e) => {
                // Marking the tunneling PreviewMouseWheel as handled stops the element's own wheel
                // handling. A new MouseWheel event with the same device, timestamp and delta is
                // then raised from the element so it bubbles up the tree.
                e.Handled = true;
                MouseWheelEventArgs e1 = new MouseWheelEventArgs(e.MouseDevice,
                                                                 e.Timestamp,
                                                                 e.Delta);
                e1.RoutedEvent = UIElement.MouseWheelEvent;
                e1.Source = sender;
                fElement.RaiseEvent(e1);
            });
        }
    }
}
