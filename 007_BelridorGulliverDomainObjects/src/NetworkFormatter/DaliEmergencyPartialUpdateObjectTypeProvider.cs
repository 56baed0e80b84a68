/*
 * Tells the partial-update transfer which object types and compilers belong to an
 * emergency-lighting update. One shared instance collects the objects that the transfer helper
 * reports as needing transfer for each listed type. It passes along a flag that says whether
 * domain objects take part. It also carries a pending-changes flag that raises PropertyChanged
 * only on a real change. DomainCompiler is its only registered compiler.
 */
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter;

internal class DaliEmergencyPartialUpdateObjectTypeProvider : IPartialUpdateObjectTypeProvider, INotifyPropertyChanged
{
    public static DaliEmergencyPartialUpdateObjectTypeProvider Instance
    {
        get
        {
            return instance;
        }
    }

    private DaliEmergencyPartialUpdateObjectTypeProvider()
    {
    }

    /// <summary>
    /// A new list is built on every read, so a caller cannot change the set of types this class
    /// uses.
    /// </summary>
    private List<ObjectType> ListOfObjectType
    {
        get
        {
            return new List<ObjectType>()
            {
                ObjectType.Project,
                ObjectType.Domain,
                ObjectType.DomainListType,
                ObjectType.DeviceGroupType,
                ObjectType.DeviceGroupListType,
                ObjectType.DeviceType,
                ObjectType.DaliEmergencyDeviceType,
                ObjectType.DaliEmergencyControllerType,
                ObjectType.LocationListType,
                ObjectType.ProjectSettingsType,
                ObjectType.Processor,
                ObjectType.SystemProcessorType,
                ObjectType.SystemLocationType,
                ObjectType.SystemProcessorListType,
                ObjectType.Link,
            };
        }
    }

    public IEnumerable<IDomainObject> GetAllDomainObjectsThatNeedTransfer()
    {
        List<IDomainObject> retValue = new();
        foreach (ObjectType objType in ListOfObjectType)
        {
            // ShouldTransferDomain is evaluated again for each of the fifteen types, loading
            // domain objects each time.
            retValue.AddRange(PartialTransferHelper.GetObjectsNeedingTransferForType(objType, ShouldTransferDomain()));
        }
        return retValue;
    }

    public bool HasPendingChanges
    {
        get
        {
            return hasPendingChanges;
        }
        set
        {
            // Setting the same value again raises no event.
            if (hasPendingChanges != value)
            {
                hasPendingChanges = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HasPendingChanges"));
            }
        }
    }

    /// <summary>
    /// Domains are loaded into the cache first so the check also sees stored ones. Even with no
    /// domains, a single-subsystem project still transfers the domain.
    /// </summary>
    private bool ShouldTransferDomain()
    {
        bool shouldTransferDomain = false;
        CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Domain);
        if (Cache.GetCache().GetAll(ObjectType.Domain).Any())
        {
            shouldTransferDomain = true;
        }
        else if (PartialTransferHelper.IsSingleSubSystemProject())
        {
            shouldTransferDomain = true;
        }
        return shouldTransferDomain;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public IEnumerable<ICompilerProcessor> ListOfRegisteredCompilers
    {
        get
        {
            return new List<ICompilerProcessor>
            {
                DomainCompiler.Instance,
            };
        }
    }

    private static readonly DaliEmergencyPartialUpdateObjectTypeProvider instance = new();
    private bool hasPendingChanges = false;
}
