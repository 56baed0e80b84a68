/*
 * Shows a square programming jack from its XAML alone, with a Rectangle laid over a Viewbox in the
 * same grid cell.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticSquareProgrammingJack.xaml
    /// </summary>
    public partial class RealisticSquareProgrammingJack : RealisticControlBase
    {
        public RealisticSquareProgrammingJack()
        {
            InitializeComponent();
        }
    }
}
