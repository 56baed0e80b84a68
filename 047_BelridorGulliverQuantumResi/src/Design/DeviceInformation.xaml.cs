/*
 * Code-behind for a panel that shows a device type image beside the model information, a power
 * pack note and the compatible toolbox types.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for DeviceInformation.xaml
    /// </summary>
    public partial class DeviceInformation : UserControl
    {
        public DeviceInformation()
        {
            // InitializeComponent builds the two-column grid from the XAML, and named elements
            // such as modelInfos exist only after it runs.
            InitializeComponent();
        }
    }
}
