using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Practices.Composite.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateOblaniaDevicesDetailsViewModel
    {
    }
}
