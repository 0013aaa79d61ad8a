/*
 * Draws a translucent white layer over an adorned element and hosts one child element on top of
 * it, sized to the element's current render size.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace talbeno.Models
{
    /// <summary>
    /// 覆盖整个元素的浮层
    /// </summary>
    public class OverlayAdorner : Adorner
    {
        private readonly UIElement child;

        public OverlayAdorner(UIElement adornedElement, UIElement child) : base(adornedElement)
        {
            this.child = child;
            // Registering the child as a visual child is what lets it render and take input;
            // VisualChildrenCount and GetVisualChild report that single child.
            AddVisualChild(child);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => child;

        // 半透明背景盖住整个元素，并挡住下面的点击
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Alpha 0xCC over white gives about 80% opacity (204 of 255).
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0xCC, 0xFF, 0xFF, 0xFF)), null, new Rect(AdornedElement.RenderSize));
        }

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
