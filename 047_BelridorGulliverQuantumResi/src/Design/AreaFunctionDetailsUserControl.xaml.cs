/*
 * Code-behind whose constructor only loads the XAML, which holds an empty Grid.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Details for the selected section.
    /// </summary>
    public partial class AreaFunctionDetailsUserControl : UserControl
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public AreaFunctionDetailsUserControl()
        {
            this.InitializeComponent();
        }
    }
}
