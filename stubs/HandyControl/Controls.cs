// Stand-in for the HandyControl WPF library, which no registry serves here: only the members the
// program calls, doing their work with plain WPF.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

[assembly: System.Windows.Markup.XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]

namespace HandyControl.Controls
{
    /// <summary>A TextBox that shows InfoElement.Placeholder while empty and InfoElement.Title above it (Themes/Theme.xaml).</summary>
    public class TextBox : System.Windows.Controls.TextBox
    {
    }

    public class ScrollViewer : System.Windows.Controls.ScrollViewer
    {
    }

    /// <summary>An indeterminate progress line.</summary>
    public class LoadingLine : ProgressBar
    {
        public LoadingLine()
        {
            IsIndeterminate = true;
            Height = 4;
        }
    }

    public enum TitlePlacementType
    {
        Top,
        Left
    }

    public static class InfoElement
    {
        public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.RegisterAttached(
            "Placeholder", typeof(string), typeof(InfoElement), new PropertyMetadata(""));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.RegisterAttached(
            "Title", typeof(string), typeof(InfoElement), new PropertyMetadata(""));

        public static readonly DependencyProperty TitlePlacementProperty = DependencyProperty.RegisterAttached(
            "TitlePlacement", typeof(TitlePlacementType), typeof(InfoElement), new PropertyMetadata(TitlePlacementType.Top));

        public static string GetPlaceholder(DependencyObject element) => (string)element.GetValue(PlaceholderProperty);
        public static void SetPlaceholder(DependencyObject element, string value) => element.SetValue(PlaceholderProperty, value);
        public static string GetTitle(DependencyObject element) => (string)element.GetValue(TitleProperty);
        public static void SetTitle(DependencyObject element, string value) => element.SetValue(TitleProperty, value);
        public static TitlePlacementType GetTitlePlacement(DependencyObject element) => (TitlePlacementType)element.GetValue(TitlePlacementProperty);
        public static void SetTitlePlacement(DependencyObject element, TitlePlacementType value) => element.SetValue(TitlePlacementProperty, value);
    }

    /// <summary>
    /// Short-lived messages shown in the panel marked Growl.GrowlParent="True". A plain class, so
    /// code that only names it loads without WPF.
    /// </summary>
    public class Growl
    {
        public static readonly DependencyProperty GrowlParentProperty = DependencyProperty.RegisterAttached(
            "GrowlParent", typeof(bool), typeof(Growl), new PropertyMetadata(false, OnGrowlParentChanged));

        private static Panel parent;

        public static bool GetGrowlParent(DependencyObject element) => (bool)element.GetValue(GrowlParentProperty);
        public static void SetGrowlParent(DependencyObject element, bool value) => element.SetValue(GrowlParentProperty, value);

        private static void OnGrowlParentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && d is Panel panel)
            {
                parent = panel;
            }
        }

        /// <summary>
        /// The token argument is ignored, so every message goes to the one panel last marked as
        /// GrowlParent; in HandyControl a token picks which registered panel shows the message.
        /// </summary>
        public static void Info(string message, string token = "") => Show(message, "#FF1675FE");
        public static void Success(string message, string token = "") => Show(message, "#FF29A35A");
        public static void Warning(string message, string token = "") => Show(message, "#FFE6A23C");

        private static void Show(string message, string color)
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                if (parent == null)
                {
                    return;
                }
                var item = new Border
                {
                    Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString(color),
                    CornerRadius = new CornerRadius(4),
                    Padding = new Thickness(12, 8, 12, 8),
                    Margin = new Thickness(0, 0, 0, 8),
                    Child = new TextBlock { Text = message, Foreground = System.Windows.Media.Brushes.White, TextWrapping = TextWrapping.Wrap, MaxWidth = 300 }
                };
                parent.Children.Add(item);
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    parent.Children.Remove(item);
                };
                timer.Start();
            });
        }
    }

    public class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption = "", MessageBoxButton button = MessageBoxButton.OK)
        {
            // Shows the plain WPF system message box, whereas HandyControl's MessageBox draws its
            // own styled window.
            return System.Windows.MessageBox.Show(messageBoxText, caption, button);
        }
    }
}
