/*
 * Shows a rectangular programming jack from its XAML alone: a Viewbox with a Rectangle drawn over
 * it in one grid cell.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticRectangularProgrammingJack.xaml
    /// </summary>
    public partial class RealisticRectangularProgrammingJack : RealisticControlBase
    {
        public RealisticRectangularProgrammingJack()
        {
            // Until this runs, the fields for the named Viewbox and Rectangle stay null.
            InitializeComponent();
        }
    }
}
