/*
 * Loads a family category record by id, by family and category type, or as every row for a type
 * pair, and exposes the models in that category. The model list is resolved lazily from the
 * controller's model ids for the category, limited to the current product and without 4-button
 * engravable models. Callers may narrow it with SetFilteredModelInfos, and ModelInfos then serves
 * that subset. Unlike FaceplateSystemInfo, every fetch queries the database and builds a new
 * instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public class FamilyCategoryInfo : ModelInfoObjectBase
	{
		#region Field Definitions
		/// <summary>
		/// Full lazily built model list; modelInfos holds the optional filtered subset of it.
		/// </summary>
		private ReadOnlyCollection<ModelInfo> allModelInfos;
		private FamilyCategoryType familyCategoryType;
		private FamilyGroupType familyGroupType;
		private FamilyType familyType;
		private ReadOnlyCollection<ModelInfo> modelInfos;
		private ToolboxPlatformTypes toolboxPlatformTypes;
		#endregion

		private FamilyCategoryInfo() : base(ModelInfoObjectType.FamilyCategoryInfo) { }

		#region Properties
		public ReadOnlyCollection<ModelInfo> AllModelInfos
		{
			get
			{
				if (allModelInfos == null)
				{
					var modelInfosList = new List<ModelInfo>();

					// Product model ids are copied into a list once so the Intersect below does
					// not enumerate the product source repeatedly.
					IList<uint> allModelInfoIds = ProductInfo.Instance.GetAllModelInfoIdsForProduct().ToList();

					// Intersect keeps the controller's order and drops duplicates. For example,
					// category ids [5, 9, 12] with product ids [9, 12, 20] give [9, 12].
					foreach (uint modelInfoId in ModelInfoController.GetController().GetAllModelInfosFromFamilyCategoryInfo(Id).Intersect(allModelInfoIds).ToList())
					{
						ModelInfo modelInfo = ModelInfo.Fetch(modelInfoId);
						// Assumes ModelInfo.Fetch returns a model for every id that passed the
						// intersection.
						if (!modelInfo.Is4ButtonEngravable)
						{
							modelInfosList.Add(modelInfo);
						}
					}

					allModelInfos = modelInfosList.AsReadOnly();
				}

				return allModelInfos;
			}
		}

		public FamilyCategoryType FamilyCategoryType { get { return familyCategoryType; } }

		public FamilyGroupType FamilyGroupType { get { return familyGroupType; } }

		public FamilyType FamilyType { get { return familyType; } }

		public ToolboxPlatformTypes ToolboxPlatformTypes { get { return toolboxPlatformTypes; } }

		/// <summary>
		/// Falls back to AllModelInfos until SetFilteredModelInfos has been called.
		/// </summary>
		public ReadOnlyCollection<ModelInfo> ModelInfos
		{
			get
			{
				if (modelInfos == null)
				{
					return AllModelInfos;
				}

				return modelInfos;
			}
		}

		public bool IsVingCardPico { get { return FamilyType == FamilyType.PicoWired; } }

		public bool IsDoorbellQSM { get { return FamilyCategoryType == FamilyCategoryType.DoorbellQSM; } }

		#endregion Properties
		#region Public Methods
		public void SetFilteredModelInfos(IEnumerable<ModelInfo> subsetOfModelInfos)
		{
			// The subset is intersected with AllModelInfos, so models outside this category are
			// dropped and AllModelInfos order is kept. Passing an empty sequence leaves an empty
			// filtered list, not the full one.
			modelInfos = new List<ModelInfo>(AllModelInfos.Intersect(subsetOfModelInfos)).AsReadOnly();
		}
		#endregion
		#region InfoObject Creation

		/// <summary>
		/// Used when a caller already positioned a reader; no validity check, so an invalid row
		/// still yields an instance.
		/// </summary>
		internal static FamilyCategoryInfo CreateNew(IBelridorDataReader reader)
		{
			FamilyCategoryInfo info = new FamilyCategoryInfo();

			info.InitializeFromDatabase(reader);

			return info;
		}

		public static FamilyCategoryInfo Fetch(uint id)
		{
			FamilyCategoryInfo familyCategoryInfo = new FamilyCategoryInfo();
			familyCategoryInfo.DBFetch(id);

			if (familyCategoryInfo.HasValidId == false)
			{
				familyCategoryInfo = null;
			}

			return familyCategoryInfo;
		}

		public static FamilyCategoryInfo Fetch(FamilyType familyType, FamilyCategoryType familyCategoryType)
		{
			FamilyCategoryInfo familyCategoryInfo = new FamilyCategoryInfo();
			familyCategoryInfo.DBFetch(familyType, familyCategoryType);

			if (familyCategoryInfo.HasValidId == false)
			{
				familyCategoryInfo = null;
			}

			return familyCategoryInfo;
		}

		/// <summary>
		/// Same procedure as DBFetch(FamilyType, FamilyCategoryType), but every row becomes an
		/// instance; rows whose id is not valid are skipped. No match gives an empty list, never
		/// null.
		/// </summary>
		public static List<FamilyCategoryInfo> FetchAll(FamilyType familyType, FamilyCategoryType familyCategoryType)
		{
			List<FamilyCategoryInfo> lstFamilyCategory = new List<FamilyCategoryInfo>();
			using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FamCatInfoByFamCatType", true))
			{
				provider.Add("@FamilyTypeID", (int)familyType);
				provider.Add("@FamilyCategoryTypeID", (int)familyCategoryType);

				IBelridorDataReader reader = provider.ExecuteReader();

				while (reader.Read())
				{
					FamilyCategoryInfo familyCategoryInfo = new FamilyCategoryInfo();
					familyCategoryInfo.InitializeFromDatabase(reader);

					if (familyCategoryInfo.HasValidId == false)
					{
						familyCategoryInfo = null;
					}

					if (familyCategoryInfo != null)
					{
						lstFamilyCategory.Add(familyCategoryInfo);
					}
				}
			}
			return lstFamilyCategory;
		}

		#endregion

		#region Database Access

		protected void DBFetch(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FamilyCategoryInfoByID", true))
			{
				provider.Add("@FamilyCategoryInfoID", id);

				IBelridorDataReader reader = provider.ExecuteReader();

				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		protected void DBFetch(FamilyType familyType, FamilyCategoryType familyCategoryType)
		{
			// Reads only the first row returned for the type pair; FetchAll returns all of them.
			using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FamCatInfoByFamCatType", true))
			{
				provider.Add("@FamilyTypeID", (int)familyType);
				provider.Add("@FamilyCategoryTypeID", (int)familyCategoryType);

				IBelridorDataReader reader = provider.ExecuteReader();

				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			Id = reader.GetNotNullUInt32("FamilyCategoryInfoID");
			// Enum values are cast directly from the stored ids, so the database ids must match
			// the enum numbering.
			familyType = (FamilyType)reader.GetNotNullUInt32("FamilyTypeID");
			familyGroupType = (FamilyGroupType)reader.GetNotNullUInt32("FamilyGroupTypeID");
			familyCategoryType = (FamilyCategoryType)reader.GetNotNullUInt32("FamilyCategoryTypeID");
			toolboxPlatformTypes = (ToolboxPlatformTypes)reader.GetNotNullUInt32("ToolboxPlatformTypes");
		}

		#endregion
	}
}
