/*
 * A control for assigning stairwell device outputs whose code-behind only exposes an ItemsSource
 * dependency property. The host binds the outputs collection to it for the markup to display.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class StairwellDeviceOutputAssignment : UserControl
    {
        #region Private Variables

        /// <summary>
        /// The ItemSource list for the stairwell device outputs
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(System.Collections.IEnumerable), typeof(StairwellDeviceOutputAssignment));

        #endregion

        #region Public Properties
        
        /// <summary>
        /// Any IEnumerable is accepted and no default is registered, so the value is null until a
        /// host sets it. Bindings skip this wrapper.
        /// </summary>
        public System.Collections.IEnumerable ItemsSource
        {
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Creates an instance of the <see cref="StairwellDeviceOutputAssignment"/> class
        /// </summary>
        public StairwellDeviceOutputAssignment()
        {
            // Loads the markup that displays the ItemsSource collection.
            InitializeComponent();
        }
        #endregion
    }
}
