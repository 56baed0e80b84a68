/*
 * A cache variant that stores the domain objects themselves, so entries stay reachable until they
 * are removed or cleared. Lookups without a context id scan the contexts in turn and return the
 * first match.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
namespace Belridor.Gulliver.Infrastructure.CachingFramework;
internal class StrongReferenceDictionary : ReferenceDictionary<IDomainObject>
{
	public override IDomainObject Get(ObjectType t, uint id)
	{
		IDomainObject domainObject = null;
		// Stops at the first context holding the type and id, following the outer dictionary's
		// enumeration order.
		foreach (uint key in dictionary.Keys)
		{
			domainObject = Get(t, id, key);
			if (domainObject != null)
			{
				break;
			}
		}
		return domainObject;
	}

	public override IDomainObject Get(ObjectType t, uint id, uint whereUsedId)
	{
		if (Contains(t, id, whereUsedId))
		{
			return dictionary[whereUsedId][t][id];
		}
		return null;
	}

	public override bool Contains(ObjectType t, uint id)
	{
		// Presence means a match was found in any context.
		return Get(t, id) != null;
	}

	public List<IDomainObject> GetAllObjectsForDbMerge()
	{
		List<IDomainObject> list = new List<IDomainObject>();
		// Concatenates per context, so unlike GetAllObjects it keeps an object listed under
		// several contexts.
		foreach (uint key in dictionary.Keys)
		{
			list.AddRange(GetAllObjects(key));
		}
		return list;
	}
}
