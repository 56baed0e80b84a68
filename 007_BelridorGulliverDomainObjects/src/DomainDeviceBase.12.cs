using System.Diagnostics.CodeAnalysis;
using Belridor.EPhancements.PlatformServices.Lsp;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Collections;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Identifier;
using Belridor.Gulliver.Infrastructure.Collections.FilterCollection;
using Belridor.Gulliver.Infrastructure.Authorization;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.QuoteTree;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Writer;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure.Accessibility;
using Belridor.Gulliver.CoreInfrastructure.AsyncSupport;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.EPhancements.Common;
using LuP = Belridor.EPhancements.PlatformServices.Lsp;
using Belridor.Gulliver.DomainObjects.ComponentTypeInformation;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.DashboardInfo;
using Belridor.Gulliver.InfoObjects.ComponentTypeInformation;
namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class DomainDeviceBase : AssignableObjectBase, IAssociationObject<DomainDeviceBase, PowerSupplyOutput>, IComponentParent, IGloballyUniquelyIdentifiable, IBleapActivatableObject, IActivatableObject, IBelridorCloudSyncable, IMyProjectSyncable, ILinkAssignable, IDomainObject, IRemoteAreaControllable, IQuotableProduct, IConfigurableProduct
    {
    }
}
