/*
 * Describes a linear lamp model: its owning model info, its fixture product type and its load
 * type. A single lamp can be fetched by ID through the shared model info cache. The full list is
 * loaded lazily into a static list on first access.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public class LinearLampInfo : ModelInfoComponentObjectBase
	{
		private static List<LinearLampInfo> linearLampInfoList;
		private LinearLampInfo() : base(ModelInfoObjectType.LinearLampInfo)
		{ }

		public SmartLampFixtureType FixtureProductType { get; private set; }

		public LoadType LoadType { get; private set; }

    	/// <summary>
    	/// Gets the list of all linear lamp model infos.
    	/// </summary>
    	public static ReadOnlyCollection<LinearLampInfo> LinearLampInfoList
    	{
    		get
    		{
    			// The list is built only once. Its entries come from CreateNew, which bypasses the
    			// object cache, so they are separate instances from those that Fetch returns for
    			// the same ID.
    			if (linearLampInfoList == null)
    			{
    				linearLampInfoList = new List<LinearLampInfo>();
    				using (var provider = DataAccessManager.NewModelInfoProvider("SEL_LINEARLAMPINFOALL", true))
    				{
    					var reader = provider.ExecuteReader();
    					while (reader.Read())
    					{
    						linearLampInfoList.Add(CreateNew(reader));
    					}
    				}
    			}
    			return linearLampInfoList.AsReadOnly();
    		}
    	}

		private static LinearLampInfo CreateNew(IBelridorDataReader reader)
		{
			var info = new LinearLampInfo();
			info.InitializeFromDatabase(reader);
			return info;
		}

		public static LinearLampInfo Fetch(uint id)
		{
			LinearLampInfo info = (LinearLampInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.LinearLampInfo, id);
			if (info == null)
			{
				info = new LinearLampInfo();
				info.DBFetch(id);
				// A missing row leaves the ID invalid, so the result is null and nothing is
				// cached, and the next call queries the database again.
				if (!info.HasValidId)
				{
					info = null;
				}
				else
				{
					ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
				}
			}
			return info;
		}

		private void DBFetch(uint id)
		{
			using (var provider = DataAccessManager.NewModelInfoProvider("SEL_LINEARLAMPINFO", true))
			{
				provider.Add("@LinearLampInfoID", id);
				var reader = provider.ExecuteReader();
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

    	protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			Id = reader.GetNotNullUInt32("LINEARLAMPINFOID");
			// Links this lamp to its model info record by ID through the base class.
			SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
			FixtureProductType = SmartLampFixtureType.FromID(reader.GetNotNullInt32("FIXTUREPRODUCTTYPEID"));
			// The load type column is cast straight to the LoadType enumeration.
			LoadType = (LoadType)reader.GetNotNullInt32("LOADTYPEID");
		}
	}
}
