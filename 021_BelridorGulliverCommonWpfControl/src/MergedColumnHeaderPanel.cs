/*
 * A horizontal stack panel that scrolls sideways by margin instead of by transform. Its left
 * margin is always the negative of PanelHorizontalOffset, so binding that offset to the grid's
 * horizontal scroll offset shifts merged headers in step with the columns.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class MergedColumnHeaderPanel : StackPanel
    {
        public MergedColumnHeaderPanel()
        {
            this.Orientation = Orientation.Horizontal;
        }

        public double PanelHorizontalOffset
        {
            get
            {
                return (double)GetValue(PanelHorizontalOffsetProperty);
            }

            set
            {
                SetValue(PanelHorizontalOffsetProperty, value);
            }
        }

        public static readonly DependencyProperty PanelHorizontalOffsetProperty =
            DependencyProperty.Register("PanelHorizontalOffset", typeof(double), typeof(MergedColumnHeaderPanel), new PropertyMetadata(0.0, OnHorizontalOffsetPropertyChanged));

        private static void OnHorizontalOffsetPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            MergedColumnHeaderPanel panel = (MergedColumnHeaderPanel)dependencyObject;
            // Example: an offset of 120 gives a left margin of -120, while the top, right and
            // bottom margins keep their current values.
            panel.Margin = new Thickness(Convert.ToDouble(e.NewValue) * -1, panel.Margin.Top, panel.Margin.Right, panel.Margin.Bottom);
        }
    }
}
