/*
 * Pairs the control-station colour view with a ControlStationColorViewModel. The composer passes
 * the view model to the base ViewComposer and gets the view from the service locator.
 */
using System.Windows.Controls;

using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for ControlStationColorView.xaml
    /// </summary>
    public partial class ControlStationColorView : UserControl, IView
    {
        public ControlStationColorView()
        {
            InitializeComponent();
        }
    }

    public class ControlStationColorViewComposer : ViewComposer
    {
        public ControlStationColorViewComposer(ControlStationColorViewModel colorTabViewModel) :
            base(colorTabViewModel)
		{	// Empty body
		}

        protected override IView CreateView()
        {
            // The view comes from the service locator by type rather than being created directly.
            return ServiceLocator.GetView(typeof(ControlStationColorView));
        }
    }
}
