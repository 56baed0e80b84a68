/*
 * AccordionItem is an Expander that carries the sizing values AccordionControl reads:
 * RelativeHeightRatio (default 1), HeaderHeight and OpenItemMinimumHeight (both default 0). An
 * inherited attached AccordionContentType marks parts of its visual tree. A double-click toggles
 * the item only when the clicked element's value is Content, and releasing the mouse over a Button
 * always expands it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class AccordionItem : Expander
    {
        /// <summary>
        /// Is rewritten by dragging the thumbs, so setting it at startup only fixes the initial
        /// shares.
        /// </summary>
        private static readonly DependencyProperty RelativeHeightRatioProperty = DependencyProperty.Register("RelativeHeightRatio", typeof(double), typeof(AccordionItem), new PropertyMetadata((double)1));
        public double RelativeHeightRatio
        {
            get { return (double)GetValue(RelativeHeightRatioProperty); }
            set { SetValue(RelativeHeightRatioProperty, value); }
        }

        /// <summary>
        /// Is used as the item's height whenever it is collapsed.
        /// </summary>
        private static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.Register("HeaderHeight", typeof(double), typeof(AccordionItem));
        public double HeaderHeight
        {
            get { return (double)GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }

        private static readonly DependencyProperty OpenItemMinimumHeightProperty = DependencyProperty.Register("OpenItemMinimumHeight", typeof(double), typeof(AccordionItem));

        public double OpenItemMinimumHeight
        {
            get { return (double)GetValue(OpenItemMinimumHeightProperty); }
            set { SetValue(OpenItemMinimumHeightProperty, value); }
        }

        /// <summary>
        /// Inherits lets one setting on a container apply to all of its descendants. Descendants
        /// without any setting get Content, so they toggle on double-click.
        /// </summary>
        public static readonly DependencyProperty AccordionContentTypeProperty = DependencyProperty.RegisterAttached("AccordionContentType", typeof(AccordionContentType), typeof(AccordionItem),
            new FrameworkPropertyMetadata(AccordionContentType.Content, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetAccordionContentType(UIElement element, AccordionContentType value)
        {
            element.SetValue(AccordionContentTypeProperty, value);
        }
        public static AccordionContentType GetAccordionContentType(UIElement element)
        {
            return (AccordionContentType)element.GetValue(AccordionContentTypeProperty);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // This only ever expands the item. Clicking a Button inside an expanded item never
            // collapses it.
            if (e.OriginalSource is Button)
            {
                base.IsExpanded = true;
            }
            base.OnPreviewMouseLeftButtonUp(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Double-clicks whose source is not a UIElement, or on elements marked with another
            // content type, leave the state unchanged.
            if ((e.ClickCount == 2) && e.OriginalSource is UIElement && GetAccordionContentType(e.OriginalSource as UIElement) == AccordionContentType.Content)
            {
                base.IsExpanded = !base.IsExpanded;
            }

            base.OnMouseLeftButtonDown(e);
        }
    }
}
