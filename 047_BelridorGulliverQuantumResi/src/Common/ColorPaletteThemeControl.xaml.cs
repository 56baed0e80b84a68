/*
 * Lists the colours of one palette theme and exposes the chosen colour and the device it applies
 * to as bindable properties. It has no selection logic of its own: the items come through the
 * inherited ItemsSource, and OnPropertyChanged only defers to the base class.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for ColorPaletteThemeControl.xaml
    /// </summary>
    public partial class ColorPaletteThemeControl : ItemsControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(nameof(SelectedColor),
                                                                                                           typeof(ColorInfo),
                                                                                                           typeof(ColorPaletteThemeControl),
                                                                                                           new UIPropertyMetadata(SelectedColorProperty,
                                                                                                                                  null,
                                                                                                                                  CoerceSelectedColor));
        /// <summary>
        /// SelectedDevice defaults to null and has no change or coerce callback, so it only carries
        /// the value for bindings.
        /// </summary>
        public static readonly DependencyProperty SelectedDeviceProperty = DependencyProperty.Register(nameof(SelectedDevice), typeof(DomainObjectModelViewBase),
                                                                                     typeof(ColorPaletteThemeControl), new PropertyMetadata(null, null));

        public ColorInfo SelectedColor
        {
            get { return (ColorInfo)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
        public DomainObjectModelViewBase SelectedDevice
        {
            get { return (DomainObjectModelViewBase)GetValue(SelectedDeviceProperty); }
            set { SetValue(SelectedDeviceProperty, value); }
        }
        public ColorPaletteThemeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// As in the tab control, a null assignment is coerced to the colour already held, so
        /// binding null to SelectedColor does not clear it.
        /// </summary>
        private static object CoerceSelectedColor(DependencyObject d, object value)
        {
            if (value == null)
            {
                return (d as ColorPaletteThemeControl).SelectedColor;
            }
            return value;
        }
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }
    }
}
