/*
 * Extends TextBox with a string Watermark dependency property that defaults to null, and makes WPF
 * look up the control's default style by WatermarkTextBox rather than by TextBox. The property
 * only stores the hint text; showing it depends on that style's template reading Watermark.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// WatermarkTextBox used in Search Textbox
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        /// <summary>
        /// static ctor
        /// </summary>
        static WatermarkTextBox()
        {
            // Use the default style defined for this control type
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WatermarkTextBox), new FrameworkPropertyMetadata(typeof(WatermarkTextBox)));
        }

        /// <summary>
        /// WatermarkProperty
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
        DependencyProperty.Register("Watermark", typeof(string), typeof(WatermarkTextBox), new UIPropertyMetadata(null));

        /// <summary>
        /// Sets or gets the watermark value for text box
        /// </summary>
        public string Watermark
        {
            // XAML, bindings and styles set WatermarkProperty through the property system
            // directly, so code added to these accessors would not run for them.
            get
            {
                return (string)GetValue(WatermarkProperty);
            }
            set
            {
                SetValue(WatermarkProperty, value);
            }
        }
    }
}
