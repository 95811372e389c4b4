using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Office_365_Import.Classes
{
    class WatermarkAdorner : Adorner
    {
        private readonly ContentPresenter contentPresenter;

        public WatermarkAdorner(System.Windows.UIElement adornedElement, object watermark) : base(adornedElement)
        {
            // Mouse input passes through to the adorned control, so clicking the hint still
            // reaches the field.
            IsHitTestVisible = false;

            contentPresenter = new ContentPresenter();
            contentPresenter.Content = watermark;
            contentPresenter.Opacity = 0.5;
            // Offsets the hint by margin plus padding so it starts where the control's content
            // starts. For example, a left margin of 5 and left padding of 2 give a left offset of
            // 7.
            contentPresenter.Margin = new System.Windows.Thickness(Control.Margin.Left + Control.Padding.Left, Control.Margin.Top + Control.Padding.Top, 0, 0);

            // Other items controls get a centred hint, while combo boxes keep the top-left
            // placement.
            if (Control is ItemsControl && !(Control is ComboBox))
            {
                contentPresenter.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                contentPresenter.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            }

            // Hide the control adorner when the adorned element is hidden
            var binding = new System.Windows.Data.Binding("IsVisible");
            binding.Source = adornedElement;
            binding.Converter = new System.Windows.Controls.BooleanToVisibilityConverter();
            this.SetBinding(VisibilityProperty, binding);
        }

        // To make the adorner visible, override the VisualChildrenCount.
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        private Control Control
        {
            // The adorned element must be a Control. The constructor already reads it, so any
            // other UIElement fails there with InvalidCastException.
            get { return (Control)AdornedElement; }
        }

        // To make the adorner visible, override the GetVisualChild method.
        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored because there is always exactly one child.
            return contentPresenter;
        }

        // Override the MeasureOverride method to specify the Height an Width of the adorner.
        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            contentPresenter.Measure(Control.RenderSize);
            // Returns the control's rendered size, ignoring the constraint, so the overlay matches
            // the control exactly.
            return Control.RenderSize;
        }

        // Override the ArrangeOverride method to arrange
        // and display the adorner content.
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            contentPresenter.Arrange(new System.Windows.Rect(finalSize));
            return finalSize;
        }
    }
}
