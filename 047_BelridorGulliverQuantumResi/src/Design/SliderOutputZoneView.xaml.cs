/*
 * An output zone view whose code-behind only exposes an ItemsSource dependency property, so a host
 * can hand it the collection of output zones for its markup to display.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Output assignment view for seeltron dimmers 
    /// </summary>
    public partial class SliderOutputZoneView : UserControl
    {
        #region Member Variables
        /// <summary>
        /// The ItemSource list for the output zones
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(SliderOutputZoneView));
        #endregion

        /// <summary>
        /// Typed as a plain IEnumerable, so any sequence can be bound. The value is null until set,
        /// and the wrapper only forwards to the dependency property.
        /// </summary>
        public System.Collections.IEnumerable ItemsSource
        {
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the SliderOutputZoneView class.
        /// </summary>
        public SliderOutputZoneView()
        {
            // Loads the markup that presents the zones from ItemsSource.
            InitializeComponent();
        }
        #endregion
    }
}
