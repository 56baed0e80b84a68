/*
 * Declares the attached bool property IsFlashingEnabled, defaulting to false. It only stores the
 * value and has no change callback, so whatever reads it decides its effect.
 */
using System.Windows;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class MergeDataGridRowBehaviour
    {
        public static readonly DependencyProperty IsFlashingEnabledProperty =
            DependencyProperty.RegisterAttached("IsFlashingEnabled", typeof(bool), typeof(MergeDataGridRowBehaviour), new UIPropertyMetadata(false));

        public static bool GetIsFlashingEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFlashingEnabledProperty);
        }

        public static void SetIsFlashingEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFlashingEnabledProperty, value);
        }
    }
}
