/*
 * Written from its callers (declared nowhere in the first commit): 047's XC bulk operation view
 * attaches it to its state icons. It gives the element it is attached to the cursor named by
 * NormalStateCursor.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class CursorBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty NormalStateCursorProperty = DependencyProperty.Register(
            nameof(NormalStateCursor), typeof(Cursor), typeof(CursorBehavior), new PropertyMetadata(null, OnNormalStateCursorChanged));

        public Cursor NormalStateCursor
        {
            get { return (Cursor)GetValue(NormalStateCursorProperty); }
            set { SetValue(NormalStateCursorProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Cursor = NormalStateCursor;
        }

        private static void OnNormalStateCursorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (((CursorBehavior)d).AssociatedObject is FrameworkElement element)
            {
                element.Cursor = (Cursor)e.NewValue;
            }
        }
    }
}
