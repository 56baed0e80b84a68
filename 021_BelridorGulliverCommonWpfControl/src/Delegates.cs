using System.Windows;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Raised when a parameter value of a merged data-grid row changes.
    /// </summary>
    internal delegate void ParameterValueChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e);

    /// <summary>
    /// Raised by PiePlotter after each draw with the factor the label fonts are scaled by.
    /// </summary>
    internal delegate void FontChangeEventHandler(double scaleFactor);
}
