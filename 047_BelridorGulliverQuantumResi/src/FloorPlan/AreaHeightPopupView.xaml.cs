/*
 * The view that the application context registers and creates as AreaHeightPopupView and that the first commit lacks: in its
 * plainest form, a user control that the shell shows; its view
 * model is handed in by its composer.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class AreaHeightPopupView : UserControl, IView
    {
        public AreaHeightPopupView()
        {
            InitializeComponent();
        }
    }
}
