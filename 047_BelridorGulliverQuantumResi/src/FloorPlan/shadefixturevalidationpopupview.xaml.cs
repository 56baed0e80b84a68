/*
 * Code-behind for the fixture validation popup: it only loads the XAML, and the view is bound to
 * ShadeFixtureValidationPopupViewModel.
 */
using System.Windows;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ShadeFixtureValidationPopupView.xaml
    /// </summary>
    public partial class ShadeFixtureValidationPopupView : System.Windows.Controls.UserControl, IView
    {

        public ShadeFixtureValidationPopupView()
        {
            InitializeComponent();
        }
    }
}
