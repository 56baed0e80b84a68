using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class DomainDeviceBase : AssignableObjectBase, IAssociationObject<DomainDeviceBase, PowerSupplyOutput>, IComponentParent, IGloballyUniquelyIdentifiable, IBleapActivatableObject, IActivatableObject, IBelridorCloudSyncable, IMyProjectSyncable, ILinkAssignable, IDomainObject, IRemoteAreaControllable, IQuotableProduct, IConfigurableProduct
    {
    }
}
