using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Belridor.Gulliver.ApplicationLog;
using Belridor.Gulliver.Business;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CoreExtensions;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.StringConstants;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InterProcessCommunication;
using Belridor.Gulliver.InterProcessCommunication.Panel2Go;
using Belridor.Gulliver.InterProcessCommunication.Panel2Go.DeviceTableInformation;
using Belridor.Gulliver.OSInterface;
using Belridor.Gulliver.Presentation.Modules.FirmwareUpgrade;
using Belridor.Gulliver.Presentation.Modules.FirmwareUpgrade.Commands;
using Belridor.Gulliver.Presentation.Modules.ProgrammingModel.Commands;
using Belridor.Gulliver.Presentation.Modules.ProgrammingModel.SummaryReport;
using Belridor.Gulliver.Presentation.Modules.ProgrammingModel.Views;
using Microsoft.Practices.Composite.Events;

namespace Belridor.Gulliver.ModelViews
{
    public partial class EnclosureModelView : DeviceGroupModelViewBase, IFirmwareUpgradeSupport,
        IParentModelViewType<AreaModelView, Area>
    {
    }
}
