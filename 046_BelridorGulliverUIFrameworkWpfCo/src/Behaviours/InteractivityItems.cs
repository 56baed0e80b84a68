/*
 * Lets triggers be set through an attached property by copying each trigger of an assigned
 * InteractivityTriggerCollection into the element's Interaction triggers.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class InteractivityItems
    {
        public static readonly DependencyProperty TriggersProperty =
        DependencyProperty.RegisterAttached("Triggers",
         typeof(InteractivityTriggerCollection),
         typeof(InteractivityItems),
         new UIPropertyMetadata(null, new PropertyChangedCallback(OnTriggersChanged)));

        public static InteractivityTriggerCollection GetTriggers(DependencyObject obj)
        {
            return (InteractivityTriggerCollection)obj.GetValue(TriggersProperty);
        }


        public static void SetTriggers(DependencyObject obj, InteractivityTriggerCollection value)
        {
            obj.SetValue(TriggersProperty, value);
        }

        #region Handles

        /// <summary>
        /// Triggers are only ever added: a null value is ignored, and assigning the property again
        /// adds the new collection's triggers on top of those copied earlier.
        /// </summary>
        private static void OnTriggersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;

            var newTriggers = (InteractivityTriggerCollection)e.NewValue;

            var triggers = Interaction.GetTriggers(d);

            foreach (var trigger in newTriggers)
            {
                triggers.Add(trigger);
            }
        }

        #endregion
    }
}
