/*
 * Holds the single OccupancyTemplateSetting child of a project domain object and loads it on
 * demand. Fetch reads the owner's rows from the database and reuses settings already in the cache.
 * SetNew and ReplaceNew create a fresh setting under the default name and attach it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// OccupancyTemplateSettingSingleChild implements child object around OccupancyTemplateSetting and
	/// takes care of domain object membership
	/// If Owner is new, it doesn't fetch itself from database
	/// </summary>
	internal class OccupancyTemplateSettingSingleChild : DomainObjectSingleChildBase<OccupancyTemplateSetting, ProjectDomainObjectBase>
	{
		public OccupancyTemplateSettingSingleChild(ProjectDomainObjectBase parent, string defaultName)
			: base(parent, defaultName)
		{
		}

		public override void Fetch()
		{
			// A new owner has no saved rows, so no query is made.
			if (!Owner.IsNew)
			{
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_OccTemplateSettingsInParent"))
				{
					provider.Add("@InpParentID", Owner.Id);
					IBelridorDataReader reader = provider.ExecuteReader();
					// List-changed events are suppressed while loading, and the previous flag is
					// restored afterwards instead of being reset to false, so an outer suppression
					// stays in force.
					bool oldSuppressEvent = Owner.SuppressListChangedEvent;
					Owner.SuppressListChangedEvent = true;

					while (reader.Read())
					{
						// A setting already in the cache is reused instead of being built again
						// from the row.
						OccupancyTemplateSetting occupancyTemplateSetting = OccupancyTemplateSetting.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
						Set(occupancyTemplateSetting);
					}
					Owner.SuppressListChangedEvent = oldSuppressEvent;
				}
			}
		}

		public OccupancyTemplateSetting SetNew()
		{
			OccupancyTemplateSetting newOccupancyTemplateSetting = OccupancyTemplateSetting.Create(DefaultName, Owner);
			Set(newOccupancyTemplateSetting);
			return newOccupancyTemplateSetting;
		}

		public OccupancyTemplateSetting ReplaceNew()
		{
			OccupancyTemplateSetting newOccupancyTemplateSetting = OccupancyTemplateSetting.Create(DefaultName, Owner);
			// Differs from SetNew only by calling the base Replace instead of Set.
			Replace(newOccupancyTemplateSetting);
			return newOccupancyTemplateSetting;
		}
	}
}
