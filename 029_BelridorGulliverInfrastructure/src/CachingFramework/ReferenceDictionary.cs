/*
 * A three-level cache keyed first by the where-used id of an object's context, then by its
 * ObjectType, then by its own id, holding one T per entry. Add files an object under its
 * WhereUsed.Id and leaves any existing entry alone. GetObjectToAdd decides what gets stored, so
 * subclasses can wrap the object. Lookups that take no context id walk every context, while the
 * per-context overloads reach a single branch. Mutations and the cross-context walks take
 * readWritelock, and subclasses supply Get and the two-argument Contains.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.Infrastructure.CachingFramework;
[BelridorLogging]
internal abstract class ReferenceDictionary<T>
{
	/// <summary>
	/// The outer key is the where-used id, the middle key the ObjectType and the inner key the
	/// object id. A middle or inner branch may be null, and the readers below test for that before
	/// going deeper.
	/// </summary>
	protected IDictionary<uint, Dictionary<ObjectType, Dictionary<uint, T>>> dictionary = new Dictionary<uint, Dictionary<ObjectType, Dictionary<uint, T>>>();

	/// <summary>
	/// A Monitor lock guarding dictionary. C# lock is re-entrant on one thread, so Count and
	/// GetAllObjects can lock again inside their outer walk without blocking.
	/// </summary>
	protected object readWritelock = new object();

	private static ILogger<ReferenceDictionary<T>> Log => BelridorLogging<ReferenceDictionary<T>>.Log;

	public abstract IDomainObject Get(ObjectType t, uint id);

	public abstract IDomainObject Get(ObjectType t, uint id, uint whereUsedId);

	public abstract bool Contains(ObjectType t, uint id);

	public void Add(IDomainObject obj)
	{
		uint id = obj.WhereUsed.Id;
		// An object already cached in this context is kept as it is, so a second Add of another
		// instance with the same type and id does not replace the first.
		if (Contains(obj, id))
		{
			return;
		}
		lock (readWritelock)
		{
			// Missing or null branches are created level by level, so the final indexer assignment
			// always has a dictionary to write into.
			if (!dictionary.ContainsKey(id))
			{
				dictionary.Add(id, new Dictionary<ObjectType, Dictionary<uint, T>>());
			}
			else if (dictionary[id] == null)
			{
				dictionary[id] = new Dictionary<ObjectType, Dictionary<uint, T>>();
			}
			if (!dictionary[id].ContainsKey(obj.ObjectType))
			{
				dictionary[id].Add(obj.ObjectType, new Dictionary<uint, T>());
			}
			else if (dictionary[id][obj.ObjectType] == null)
			{
				dictionary[id][obj.ObjectType] = new Dictionary<uint, T>();
			}
			try
			{
				// Indexer assignment overwrites rather than throwing if the same id was added
				// between the Contains check and taking the lock.
				dictionary[id][obj.ObjectType][obj.Id] = GetObjectToAdd(obj);
			}
			catch (Exception exception)
			{
				ReferenceDictionary<T>.Log.LogError(exception, "Not added in cache- Thread: {ThreadId} | Time: {Timestamp} | ObjectID: {ObjectId} | ObjectType: {ObjectType}", Thread.CurrentThread.ManagedThreadId, DateTime.Now.ToString("HH.mm.ss.ffffff"), obj.Id, obj.ObjectType);
				// Rethrown after logging, so the caller sees the failure and no entry is written.
				throw;
			}
		}
	}

	/// <summary>
	/// The default stores the object itself. The cast through object lets generic T compile and
	/// succeeds only when the object is a T, such as IDomainObject. Otherwise the
	/// InvalidCastException is logged and rethrown by Add.
	/// </summary>
	protected virtual T GetObjectToAdd(IDomainObject obj)
	{
		return (T)(object)obj;
	}

	public IDomainObject Get(IDomainObject obj)
	{
		return Get(obj.ObjectType, obj.Id, obj.WhereUsed.Id);
	}

	public void Remove(IDomainObject obj)
	{
		Remove(obj.ObjectType, obj.Id);
	}

	/// <summary>
	/// Removes the entry from every context, since the type and id alone do not name the owning
	/// context.
	/// </summary>
	public void Remove(ObjectType t, uint id)
	{
		lock (readWritelock)
		{
			foreach (uint key in dictionary.Keys)
			{
				Remove(t, id, key);
			}
		}
	}

	public void Remove(ObjectType t, uint id, uint whereUsedId)
	{
		lock (readWritelock)
		{
			// Each level is checked for presence and null, so removing an unknown entry does
			// nothing.
			if (dictionary.ContainsKey(whereUsedId) && dictionary[whereUsedId] != null && dictionary[whereUsedId].ContainsKey(t) && dictionary[whereUsedId][t] != null && dictionary[whereUsedId][t].ContainsKey(id))
			{
				dictionary[whereUsedId][t].Remove(id);
			}
		}
	}

	public Dictionary<uint, T> GetAll(ObjectType t)
	{
		Dictionary<uint, T> dictionary = new Dictionary<uint, T>();
		lock (readWritelock)
		{
			foreach (uint key in this.dictionary.Keys)
			{
				// Merges the per-context branches into one map keyed by object id. If two contexts
				// hold the same id with different values, the value met first is kept.
				dictionary = dictionary.Union(GetAll(t, key)).GroupBy((KeyValuePair<uint, T> k) => k.Key).ToDictionary((IGrouping<uint, KeyValuePair<uint, T>> g) => g.Key, (IGrouping<uint, KeyValuePair<uint, T>> g) => g.First().Value);
			}
			return dictionary;
		}
	}

	public Dictionary<uint, T> GetAll(ObjectType t, uint whereUsedId)
	{
		// Expects whereUsedId to be a key, since the indexer throws KeyNotFoundException
		// otherwise. A missing or null type branch gives a new empty dictionary.
		if (dictionary[whereUsedId] != null)
		{
			if (dictionary[whereUsedId].ContainsKey(t))
			{
				if (dictionary[whereUsedId][t] != null)
				{
					// This is the cached branch itself, so changes made by the caller change the
					// cache.
					return dictionary[whereUsedId][t];
				}
				ReferenceDictionary<T>.Log.LogInformation("Reference dictionary contains() called and id is : {WhereUsedId} and ObjectType is : {ObjectType}", whereUsedId, t);
			}
		}
		else
		{
			ReferenceDictionary<T>.Log.LogInformation("Reference dictionary GetAll() called and dictionary[whereUsedId] == null for whereUsedID: {WhereUsedId}", whereUsedId);
		}
		return new Dictionary<uint, T>();
	}

	public ICollection<ObjectType> GetTypes()
	{
		ICollection<ObjectType> collection = new Collection<ObjectType>();
		lock (readWritelock)
		{
			foreach (uint key in dictionary.Keys)
			{
				ICollection<ObjectType> types = GetTypes(key);
				if (types != null)
				{
					// Union drops repeats, so a type cached in several contexts is listed once.
					collection = collection.Union(types).ToList();
				}
			}
			return collection;
		}
	}

	public ICollection<ObjectType> GetTypes(uint whereUsedId)
	{
		if (dictionary[whereUsedId] != null)
		{
			ICollection<ObjectType> keys = dictionary[whereUsedId].Keys;
			// Returns the inner dictionary's own key collection rather than a separate list.
			return keys;
		}
		return null;
	}

	public bool Contains(IDomainObject obj)
	{
		return Contains(obj.ObjectType, obj.Id);
	}

	public bool Contains(IDomainObject obj, uint whereUsedId)
	{
		return Contains(obj.ObjectType, obj.Id, whereUsedId);
	}

	public virtual bool Contains(ObjectType t, uint id, uint whereUsedId)
	{
		bool result = false;
		lock (readWritelock)
		{
			// A null context branch or a null type branch is logged and reported as absent. Otherwise
			// the && chain stops at the first missing level and yields false.
			if (dictionary.ContainsKey(whereUsedId) && dictionary[whereUsedId] == null)
			{
				ReferenceDictionary<T>.Log.LogInformation("Reference dictionary contains() called and object type is  {ObjectType}", t);
			}
			else if (dictionary.ContainsKey(whereUsedId) && dictionary[whereUsedId].ContainsKey(t) && dictionary[whereUsedId][t] == null)
			{
				ReferenceDictionary<T>.Log.LogInformation("Reference dictionary contains() called and id is : {Id} and ObjectType is : {ObjectType}", id, t);
			}
			else
			{
				result = dictionary.ContainsKey(whereUsedId) && dictionary[whereUsedId].ContainsKey(t) && dictionary[whereUsedId][t].ContainsKey(id);
			}
		}
		return result;
	}

	public virtual void Clear()
	{
		lock (readWritelock)
		{
			dictionary.Clear();
		}
	}

	public int Count()
	{
		int num = 0;
		lock (readWritelock)
		{
			foreach (uint key in dictionary.Keys)
			{
				// Sums the non-null type branches of each context. For example, context 1 holding
				// 3 objects of type A and 2 of type B, plus context 2 holding 1 of type A, gives
				// 6.
				num += Count(key);
			}
			return num;
		}
	}

	private int Count(uint whereUsedId)
	{
		int num = 0;
		if (dictionary[whereUsedId] != null)
		{
			lock (readWritelock)
			{
				foreach (Dictionary<uint, T> value in dictionary[whereUsedId].Values)
				{
					if (value != null)
					{
						num += value.Count;
					}
				}
			}
		}
		return num;
	}

	public List<T> GetAllObjects()
	{
		List<T> list = new List<T>();
		lock (readWritelock)
		{
			foreach (uint key in dictionary.Keys)
			{
				// Union removes repeated values, so a value stored under several contexts is
				// listed once here, while the per-context overload keeps every entry.
				list = list.Union(GetAllObjects(key)).ToList();
			}
			return list;
		}
	}

	public List<T> GetAllObjects(uint whereUsedId)
	{
		List<T> list = new List<T>();
		if (dictionary[whereUsedId] != null)
		{
			lock (readWritelock)
			{
				foreach (Dictionary<uint, T> value in dictionary[whereUsedId].Values)
				{
					if (value != null)
					{
						list.AddRange(value.Values);
					}
				}
			}
		}
		return list;
	}
}
