/*
 * Base class for providers that turn every transferable cached object of one type into records
 * grouped by controller system. The constructor does all the work: it loads objects of
 * SourceDomainObjectType, filters them with IsObjectToBeWritten, resolves each object's target
 * systems through its processors, and adds the records from GetDataObjects to each target system's
 * list. Because these virtual members run inside the base constructor, an override must not rely
 * on state set in a derived constructor. Dispose releases every record held.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DataProviderObjects;

[BelridorLogging]
public abstract class DataProviderBase : IDomainObjectDataProvider, IDataProvider, IDisposable
{
	protected bool isDisposed;

	/// <summary>
	/// The key is a system ID and the value holds that system's records. One record instance can
	/// sit under several keys.
	/// </summary>
	private Dictionary<uint, IList<IDataObject>> systemDataObjects;

	private static ILogger<DataProviderBase> Log => BelridorLogging<DataProviderBase>.Log;

	public abstract ObjectType SourceDomainObjectType { get; }

	public Dictionary<uint, IList<IDataObject>> SystemDataObjects => systemDataObjects;

	protected DataProviderBase(IEnumerable<uint> systemIds)
	{
		systemDataObjects = GetData(systemIds);
	}

	/// <summary>
	/// By default, an object is written only when it is not deleted and it reports that it can be
	/// transferred to a processor.
	/// </summary>
	protected virtual bool IsObjectToBeWritten(IDomainObject domainObject)
	{
		return !domainObject.IsDeleted && ((DomainObjectBase)domainObject).CanTransferToProcessor();
	}

	protected abstract IList<IDataObject> GetDataObjects(IDomainObject domainObject);

	protected virtual List<IDomainObject> GetAllDomainObjectsFromCache()
	{
		return Belridor.Gulliver.DomainObjects.CacheManager.GetAll(SourceDomainObjectType).ToList();
	}

	protected virtual void GetAllObjectsOfType()
	{
		CacheLoader.LoadObjectsInIfNotPresents(SourceDomainObjectType);
	}

	private Dictionary<uint, IList<IDataObject>> GetData(IEnumerable<uint> systemIds)
	{
		Dictionary<uint, IList<IDataObject>> result = new Dictionary<uint, IList<IDataObject>>();
		// Objects are loaded into the cache first, so the following read from the cache sees all
		// objects of the type.
		GetAllObjectsOfType();
		foreach (IDomainObject domainObj in from domainObj in GetAllDomainObjectsFromCache()
			where IsObjectToBeWritten(domainObj)
			select domainObj)
		{
			IEnumerable<uint> transferToSystemIds = GetTransferToSystemIds(domainObj, systemIds);
			if (transferToSystemIds.Any())
			{
				// Devices other than HWI keypads, and smart lamps, are added to the device
				// component map before their records are created.
				if (domainObj is DomainDeviceBase domainDeviceBase && !domainDeviceBase.ModelInfo.IsHWIKeypad())
				{
					domainDeviceBase.AddToDeviceComponentMap();
				}
				else if (domainObj is SmartLamp)
				{
					(domainObj as SmartLamp).AddToDeviceComponentMap();
				}
				foreach (IDataObject dataObject in GetDataObjects(domainObj))
				{
					// Each record is added to every target system's list. For example, an object
					// bound for systems 3 and 5 that yields two records puts the same two
					// instances into both lists.
					foreach (uint item in transferToSystemIds)
					{
						if (!result.ContainsKey(item))
						{
							result.Add(item, new List<IDataObject>());
						}
						result[item].Add(dataObject);
					}
				}
			}
			else
			{
				// An object with no matching requested system is logged and skipped, and produces
				// no records.
				Log.LogInformation("No processor systems found for domainObject to transfer {DomainObjectId}, {DomainObjectName}, {DomainObjectType}", domainObj.Id, domainObj.Name, ((IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>)domainObj).ObjectType);
			}
		}
		return result;
	}

	/// <summary>
	/// Looks up each transfer processor in the cache and takes the system it is assigned to. That
	/// system is kept only if it is among the requested systemIds and not already listed, and
	/// processors with no system are skipped. For example, processors 10 and 11 both in system 2,
	/// with {2} requested, give {2}.
	/// </summary>
	internal static IEnumerable<uint> GetTransferToSystemIds(IDomainObject domainObject, IEnumerable<uint> systemIds)
	{
		List<uint> list = new List<uint>();
		foreach (uint processorsToTransferToId in domainObject.ProcessorsToTransferToIds)
		{
			Processor processor = (Processor)Cache.GetCache().Get(ObjectType.Processor, processorsToTransferToId);
			uint? num = null;
			if (processor.ProcessorSystemAssignedTo != null)
			{
				num = processor.ProcessorSystemAssignedTo.Id;
			}
			if (num.HasValue && !list.Contains(num.Value) && systemIds.Any((uint id) => id == num))
			{
				list.Add(num.Value);
			}
		}
		return list;
	}

	/// <summary>
	/// For each requested system, collects the objects that have no record whose ObjectID equals
	/// their Id in that system's list. An object missing from two systems is returned twice, and a
	/// null domainObjects input adds nothing.
	/// </summary>
	protected IEnumerable<IDomainObject> GetNonLinkedDomainObjects(IEnumerable<IDomainObject> domainObjects, IEnumerable<uint> systemIds)
	{
		List<IDomainObject> list = new List<IDomainObject>();
		foreach (uint systemId in systemIds)
		{
			IEnumerable<IDataObject> transferObjects = ((!SystemDataObjects.ContainsKey(systemId)) ? Enumerable.Empty<IDataObject>() : SystemDataObjects[systemId]);
			list.AddRange(domainObjects?.Where((IDomainObject domainObject) => !transferObjects.Any((IDataObject transferObject) => transferObject.ObjectID == (uint)domainObject.Id)) ?? Enumerable.Empty<IDomainObject>());
		}
		return list;
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (!isDisposed)
		{
			if (disposing)
			{
				if (systemDataObjects != null)
				{
					foreach (IList<IDataObject> value in systemDataObjects.Values)
					{
						foreach (IDataObject item in value)
						{
							item?.Dispose();
						}
					}
				}
				// After disposal SystemDataObjects returns null.
				systemDataObjects = null;
			}
			isDisposed = true;
		}
	}
}
