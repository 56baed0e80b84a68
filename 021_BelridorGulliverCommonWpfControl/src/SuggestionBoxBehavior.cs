/*
 * The attached flag that marks an editor as having a suggestion box. ExtendedDataGrid reads it
 * from the element that has focus when Up or Down is pressed. Declared nowhere in the first commit;
 * written from that caller.
 */
using System.Windows;

namespace Belridor.Gulliver.CommonWpfControls
{
    public static class SuggestionBoxBehavior
    {
        public static readonly DependencyProperty IsSuggestionBoxEnabledProperty =
            DependencyProperty.RegisterAttached("IsSuggestionBoxEnabled", typeof(bool), typeof(SuggestionBoxBehavior), new PropertyMetadata(false));

        public static bool GetIsSuggestionBoxEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSuggestionBoxEnabledProperty);
        }
    }
}
