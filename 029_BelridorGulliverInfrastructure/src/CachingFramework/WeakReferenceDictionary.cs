/*
 * A cache variant that stores each domain object as a WeakReference, so cached objects can still
 * be garbage-collected once nothing else holds them. Both Contains overloads also clean up: a
 * found reference whose target has died is removed. Get checks Contains, fetches the reference
 * through GetReference and returns its Target, so a collected object reads as null. The listing
 * methods unwrap live targets and skip dead or null entries.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.Infrastructure.CachingFramework;
[BelridorLogging]
internal class WeakReferenceDictionary : ReferenceDictionary<WeakReference>
{
	private static ILogger<WeakReferenceDictionary> Log => BelridorLogging<WeakReferenceDictionary>.Log;

	protected override WeakReference GetObjectToAdd(IDomainObject obj)
	{
		return new WeakReference(obj);
	}

	public override IDomainObject Get(ObjectType t, uint id)
	{
		if (Contains(t, id))
		{
			WeakReference reference = GetReference(t, id);
			if (reference != null)
			{
				// The target can still be collected between the IsAlive check and this read. The
				// cast then yields null, which the caller receives as a miss.
				return (IDomainObject)reference.Target;
			}
		}
		return null;
	}

	public override IDomainObject Get(ObjectType t, uint id, uint whereUsedId)
	{
		if (Contains(t, id, whereUsedId))
		{
			WeakReference reference = GetReference(t, id, whereUsedId);
			if (reference != null)
			{
				return (IDomainObject)reference.Target;
			}
		}
		return null;
	}

	public override bool Contains(ObjectType t, uint id)
	{
		WeakReference reference = GetReference(t, id);
		if (reference != null)
		{
			if (reference.IsAlive)
			{
				return true;
			}
			// A dead entry found without a context id is removed from every context.
			Remove(t, id);
		}
		return false;
	}

	public override bool Contains(ObjectType t, uint id, uint whereUsedId)
	{
		WeakReference reference = GetReference(t, id, whereUsedId);
		if (reference != null)
		{
			if (reference.IsAlive)
			{
				return true;
			}
			// Only this context's dead entry is removed.
			Remove(t, id, whereUsedId);
		}
		return false;
	}

	public List<IDomainObject> GetAllObjectsForDbMerge()
	{
		List<IDomainObject> list = new List<IDomainObject>();
		foreach (uint key in dictionary.Keys)
		{
			list.AddRange(GetAllObjects(key));
		}
		return list;
	}

	/// <summary>
	/// Returns unwrapped targets rather than WeakReference values, and Union lists an object found
	/// under several contexts only once.
	/// </summary>
	public List<IDomainObject> GetAllObjects()
	{
		List<IDomainObject> list = new List<IDomainObject>();
		foreach (uint key in dictionary.Keys)
		{
			list = list.Union(GetAllObjects(key)).ToList();
		}
		return list;
	}

	private List<IDomainObject> GetAllObjects(uint whereUsedId)
	{
		List<IDomainObject> list = new List<IDomainObject>();
		// Indexes dictionary[whereUsedId] directly, so whereUsedId must be a current key, which
		// the callers guarantee by walking Keys.
		foreach (Dictionary<uint, WeakReference> value in dictionary[whereUsedId].Values)
		{
			if (value == null)
			{
				WeakReferenceDictionary.Log.LogInformation("object list is null in WeakReferenceDictionary key: {Key}", dictionary[whereUsedId].FirstOrDefault((KeyValuePair<ObjectType, Dictionary<uint, WeakReference>> x) => x.Value == null).Key);
				continue;
			}
			foreach (WeakReference wr in value.Values)
			{
				if (wr == null)
				{
					WeakReferenceDictionary.Log.LogInformation("weak reference is null for key: {Key}", value.FirstOrDefault((KeyValuePair<uint, WeakReference> x) => x.Value == null).Key);
					continue;
				}
				// Collected targets are skipped without a log entry. Only null branches and null
				// references are logged.
				if (!wr.IsAlive)
				{
					continue;
				}
				// Covers collection that happens between the IsAlive check and reading Target.
				if (wr.Target == null)
				{
					WeakReferenceDictionary.Log.LogInformation("wr.Target is null for key: {Key}", value.FirstOrDefault((KeyValuePair<uint, WeakReference> x) => x.Value == wr).Key);
				}
				else
				{
					list.Add((IDomainObject)wr.Target);
				}
			}
		}
		return list;
	}

	private WeakReference GetReference(ObjectType t, uint id)
	{
		WeakReference weakReference = null;
		foreach (uint key in dictionary.Keys)
		{
			weakReference = GetReference(t, id, key);
			if (weakReference != null)
			{
				break;
			}
		}
		return weakReference;
	}

	private WeakReference GetReference(ObjectType t, uint id, uint whereUsedId)
	{
		// Uses base.Contains for a raw presence check. The overridden Contains calls GetReference,
		// so calling it here would recurse without end.
		if (base.Contains(t, id, whereUsedId))
		{
			return dictionary[whereUsedId][t][id];
		}
		return null;
	}
}
