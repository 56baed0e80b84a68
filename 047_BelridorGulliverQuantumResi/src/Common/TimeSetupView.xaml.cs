/*
 * Hosts the time setup editor: a combo box of grouped TimeTypes bound to TimeType, a fixed-time
 * editor shown only while the data context's FixedTime is non-null, and hour and minute offset
 * boxes shown otherwise.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// UserControl to handle setting up fixed time and all other times (sunrise, civil sunset etc).
    /// </summary>
    public partial class TimeSetupView : UserControl
    {
        /// <summary>
        /// The always use edit mode property
        /// </summary>
        public static readonly DependencyProperty AlwaysUseEditModeProperty =
            DependencyProperty.Register("AlwaysUseEditMode", typeof(bool), typeof(TimeSetupView), new PropertyMetadata(false));

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeSetupView" /> class.
        /// </summary>
        public TimeSetupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [always use edit mode].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [always use edit mode]; otherwise, <c>false</c>.
        /// </value>
        public bool AlwaysUseEditMode
        {
            // AlwaysUseEditMode is a dependency property defaulting to false; these accessors only
            // wrap the property store, so bindings and styles that set it bypass them.
            get { return (bool)GetValue(AlwaysUseEditModeProperty); }
            set { SetValue(AlwaysUseEditModeProperty, value); }
        }
    }
}
