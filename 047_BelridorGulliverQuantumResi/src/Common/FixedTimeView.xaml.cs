/*
 * Code-behind for the fixed clock-time editor, whose XAML binds hour, two-digit minute and AM/PM
 * boxes to the data context's Hours, Minutes and AMPM.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Fixed Time view with editing capabilities
    /// </summary>
    public partial class FixedTimeView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FixedTimeView" /> class.
        /// </summary>
        public FixedTimeView()
        {
            InitializeComponent();
        }
    }
}
