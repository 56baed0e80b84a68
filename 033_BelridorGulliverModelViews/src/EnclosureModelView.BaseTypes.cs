using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Practices.Composite.Events;

namespace Belridor.Gulliver.ModelViews
{
    public partial class EnclosureModelView : DeviceGroupModelViewBase, IFirmwareUpgradeSupport,
        IParentModelViewType<AreaModelView, Area>
    {
    }
}
