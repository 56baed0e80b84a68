/*
 * Hosts the door-programming right view, passing its UIContext to the shared BaseViewUserControl
 * base before loading the XAML.
 */
using Belridor.Gulliver.QuantumResi.Common.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for DoorProgrammingRightView.xaml
    /// </summary>
    public partial class DoorProgrammingRightView : BaseViewUserControl
    {
        public DoorProgrammingRightView(UIContext uiContext) : base(uiContext)
        {
            this.InitializeComponent();
        }
    }
}
