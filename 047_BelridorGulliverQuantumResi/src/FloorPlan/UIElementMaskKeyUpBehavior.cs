/*
 * Marks every KeyUp event that reaches the attached element as handled. Ordinary handlers further
 * along the bubbling route therefore never see key releases. OnDetaching removes the handler
 * again.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class UIElementMaskKeyUpBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.KeyUp += AssociatedObject_KeyUp;
        }

        private void AssociatedObject_KeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.KeyUp -= AssociatedObject_KeyUp;
        }
    }
}
