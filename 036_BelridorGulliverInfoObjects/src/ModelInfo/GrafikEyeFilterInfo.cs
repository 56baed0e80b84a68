/*
 * Loads per-model filter records for GrafikEye wall controls from the model database and caches
 * them by model id. Fetch checks the shared ModelInfoObjectCache first. Only on a miss does it
 * build an instance, run DBFetch (which reads one row through InitializeFromDatabase) and cache
 * the result if the id came out valid. The two family lookups get related model ids from a stored
 * procedure, keep only those in the current product mode, and resolve each one through Fetch, so
 * repeated lookups reuse cached instances.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	// Defines suport area for GrafikEye Model
	public class GrafikEyeFilterInfo : FilterInfoBase
	{
		private GrafikEyeFilterInfo()
			: base(ModelInfoObjectType.GrafikEyeFilterInfo)
		{
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			Id = reader.GetNotNullUInt32("ModelInfoID");

			// Resolves the linked model record by the id just read, so Id must be assigned first.
			ModelInfo = ModelInfo.Fetch(Id);

			// Raw database ids are cast straight to the enums with no range check, so an unknown
			// id gives an undefined enum value.
			Family = (FamilyType)reader.GetNotNullUInt32("FamilyTypeID");

			FamilyGroup = (FamilyGroupType)reader.GetNotNullUInt32("FamilyGroupTypeID");

			NumberOfZones = reader.GetNotNullInt32("NumberOfZones");

			NumberOfShadeGroups = reader.GetNotNullInt32("NumberOfShadeGroups");

			BallastSupportType = (BallastSuportType)reader.GetNotNullInt32("BallastSupportType");

			HasDefaultFaceplateSupport = reader.GetBool("HasDefaultFaceplateSupport");
		}

		public int NumberOfZones { get; private set; }

		public int NumberOfShadeGroups { get; private set; }

		public BallastSuportType BallastSupportType { get; private set; }

		public bool HasDefaultFaceplateSupport { get; private set; }

		public static ReadOnlyCollection<GrafikEyeFilterInfo> GetGrafikEyeFilterInfosForFamily(uint modelInfoID)
		{
			var filters = new List<GrafikEyeFilterInfo>();

			const string procName = "sel_GrxFltrIdsInSameFamily";
			using (var provider = DataAccessManager.NewModelInfoProvider(procName, true))
			{
				provider.Add("@ModelInfoID", modelInfoID);
				var reader = provider.ExecuteReader();
				// Ids the procedure returns that are not in the current product mode are dropped,
				// and the result keeps the procedure's row order.
				var validModelInfoIdsForProduct = ProductInfo.Instance.GetAllModelInfoIdsForProductMode();
				while (reader.Read())
				{
					var modelID = reader.GetNotNullUInt32("ModelInfoID");
					if(validModelInfoIdsForProduct.Contains(modelID))
					{
						filters.Add(Fetch(modelID));
					}
				}
			}

			return new ReadOnlyCollection<GrafikEyeFilterInfo>(filters);
		}
		public static ReadOnlyCollection<GrafikEyeFilterInfo> GetGrafikEyeFilterInfosForFamilyGroup(uint modelInfoID)
		{
			var filters = new List<GrafikEyeFilterInfo>();

			// Same flow as the family lookup, but this procedure matches on family group instead
			// of family.
			const string procName = "sel_GrxFltrIdsInSameFamGrp";
			using (var provider = DataAccessManager.NewModelInfoProvider(procName, true))
			{
				provider.Add("@ModelInfoID", modelInfoID);
				var reader = provider.ExecuteReader();
				var validModelInfoIdsForProduct = ProductInfo.Instance.GetAllModelInfoIdsForProductMode();
				while (reader.Read())
				{
					var modelID = reader.GetNotNullUInt32("ModelInfoID");
					if (validModelInfoIdsForProduct.Contains(modelID))
					{
						filters.Add(Fetch(modelID));
					}
				}
			}

			return new ReadOnlyCollection<GrafikEyeFilterInfo>(filters);
		}

		public static GrafikEyeFilterInfo Fetch(uint id)
		{
			var filter =
				(GrafikEyeFilterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.GrafikEyeFilterInfo, id);

			// On a miss, the object is cached only when DBFetch left a valid id. Otherwise null is
			// returned and nothing is cached, so the next call queries the database again.
			if (filter == null)
			{
				filter = new GrafikEyeFilterInfo();
				filter.DBFetch(id);

				if (!filter.HasValidId)
				{
					filter = null;
				}
				else
				{
					ModelInfoController.GetController().ModelInfoObjectCache.Add(filter);
				}
			}
			return filter;
		}

		protected override void DBFetch(uint id)
		{
			const string procName = "sel_GrafikEyeFilterInfo";
			using (var provider = DataAccessManager.NewModelInfoProvider(procName, true))
			{
				provider.Add("@ModelInfoID", id);
				var reader = provider.ExecuteReader();
				// Only the first row is used. With no rows, InitializeFromDatabase never runs and
				// the fields keep their defaults, which Fetch then judges through HasValidId.
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}
	}
}
