using System.Windows.Controls;
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticThirdPartyThermostat : RealisticControlBase
    {
        public RealisticThirdPartyThermostat()
        {
            this.InitializeComponent();
        }
    }
}
