/*
 * Models a placeholder part in a device bucket: a family category, the model chosen from it and an
 * auto flag. Choosing a model by hand clears the flag, while turning the flag on picks the
 * category's first model. Loading follows the usual path of deletion check, cache lookup, then
 * database fill and self-caching. The parent is always a device bucket, resolved lazily.
 * WriteProperties emits processor fields with a _Processor suffix and a second set of fields for
 * the project save.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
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
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Linq;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.Gulliver.DomainObjects
{
	public class FamilyCategoryPlaceholder : ProjectDomainObjectBase
	{
		/// <summary>
		/// Stays null when the stored row has no SelectedModelInfoId; SelectedModelInfoId reads
		/// its Id and so needs it set.
		/// </summary>
		private ModelInfo selectedModelInfo;
		private FamilyCategoryInfo familyCategoryInfo;
		/// <summary>
		/// When this is switched to true, the selected model is reset to the category's first
		/// model.
		/// </summary>
		private bool isAuto;
		private FamilyCategoryPlaceholder()
		{
			ObjectType = ObjectType.FamilyCategoryPlaceholder;
		}

		private FamilyCategoryPlaceholder( string name, DeviceBucket belridorParent, FamilyCategoryInfo familyCategoryInfo, ModelInfo selectedModelInfo, bool isAuto)
			: base(ObjectType.FamilyCategoryPlaceholder, name, belridorParent)
		{
			this.familyCategoryInfo = familyCategoryInfo;
			this.selectedModelInfo = selectedModelInfo;
			this.isAuto = isAuto;
		}

		internal uint SelectedModelInfoId { get { return selectedModelInfo.Id; } }
		public ModelInfo SelectedModelInfo 
		{
			get { return selectedModelInfo; }
			// Reference equality skips writes that change nothing; the change itself is applied in
			// SetPropertyInternal.
			set { if (selectedModelInfo != value) SetProperty("SelectedModelInfo", value); } 
		}


		public FamilyCategoryInfo FamilyCategoryInfo
		{
			get { return familyCategoryInfo; }
			set { if (familyCategoryInfo != value) SetProperty("FamilyCategoryInfo", value); }
		}

		internal uint FamilyCategoryInfoId { get { return familyCategoryInfo.Id; } }

		public bool IsAuto
		{
			get { return isAuto; }
			set { if (isAuto != value) SetProperty("IsAuto", value); }
		}

		/// <summary>
		/// Follows the same rules as the other load paths: null for ids queued for deletion, a
		/// cached instance as is, otherwise a new one filled from the row or, with no reader, from
		/// its own query.
		/// </summary>
		private static FamilyCategoryPlaceholder FetchInternal(uint id, IBelridorDataReader reader)
		{
			if (DeleteManager.IsContained(ObjectType.FamilyCategoryPlaceholder, id))
			{
				return null;
			}
			
			FamilyCategoryPlaceholder dd = Cache.GetCache().Get(ObjectType.FamilyCategoryPlaceholder, id) as FamilyCategoryPlaceholder;

			if (dd == null)
			{
				dd = new FamilyCategoryPlaceholder();

				if (reader == null)
				{
					dd.DBFetch(id);
				}
				else
				{
					dd.InitializeFromDatabase(reader);
				}
			}
			return ValidateAndReturn(dd);
		}

		#region Factory Methods/Constructors

		/// <summary>
		/// Creates a new family category placeholder and sets the belridorParent to the passed parent
		/// This is called from the AddCommand.
		/// </summary>
		internal static FamilyCategoryPlaceholder Create(string name, DeviceBucket belridorParent, FamilyCategoryInfo familyCategoryInfo, ModelInfo selectedModelInfo, bool isAuto)
		{
			return new FamilyCategoryPlaceholder(name, belridorParent, familyCategoryInfo, selectedModelInfo, isAuto);
		}

		/// <summary>
		/// Creates a new family category placeholder if not already present in cache else returns the cached family category placeholder
		/// This is called while loading the DB.
		/// </summary>
		internal static FamilyCategoryPlaceholder CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			return FetchInternal(GetFamilyCategoryPlaceholderIdFromReader(reader), reader);
		}

		/// <summary>
		/// Fetchs the family category placeholder based on its id, creating it if it doesnot exist in cache
		/// </summary>
		public static FamilyCategoryPlaceholder Fetch(uint id)
		{
			return FetchInternal(id, null);
		}

		public static uint GetFamilyCategoryPlaceholderIdFromReader(IBelridorDataReader reader)
		{
			// GetUInt32 gives a nullable value, so .Value throws if the id column is null.
			return reader.GetUInt32("FamilyCategoryPlaceholderId").Value;
		}

		/// <summary>
		/// Does a DB Fetch from the data base for this family category placeholder
		/// </summary>
		protected void DBFetch(uint id)
		{
			// If no row comes back, the object is left unfilled and is not cached.
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_FamilyCategoryPlaceholder"))
			{
				provider.Add("@InpFamilyCategoryPlaceholderID", id);
				IBelridorDataReader reader = provider.ExecuteReader();

				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}
		#endregion

		#region IDomainObject Interface Implementation

		/// <summary>
		/// Fields are set directly with events suppressed; the object is then marked as stored and
		/// cached, so later fetches of this id reuse it.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			//Business Rule: Disable events
			SuppressEvent = true;

			// Initialize DomainObject Attributes
			id = GetFamilyCategoryPlaceholderIdFromReader(reader);
			uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");
			SetWhereUsed(whereUsedID);
			name = reader.GetNotNullString("Name");
			sortOrder = reader.GetNotNullInt32("SortOrder");

			uint refId;

			// Model and category references are resolved only when their columns hold a value;
			// otherwise the fields stay null.
			if (reader.GetUInt32("SelectedModelInfoId").HasValue)
			{
				refId = reader.GetNotNullUInt32("SelectedModelInfoId");
				selectedModelInfo = ModelInfoController.GetController().GetModelInfo(refId);
			}

			if (reader.GetUInt32("FamilyCategoryInfoId").HasValue)
			{
				refId = reader.GetNotNullUInt32("FamilyCategoryInfoId");
				familyCategoryInfo = FamilyCategoryInfo.Fetch(refId);
			}

			isAuto = reader.GetBool("IsAuto");
			// The parent is always a device bucket, fetched lazily from ParentDeviceBucketID.
			SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentDeviceBucketID"), DeviceBucket.Fetch));
			MarkOld();

			//Business Rule: Enable Events
			SuppressEvent = false;

			// Add the family category placeholder to the cache
			Cache.GetCache().Add(this);
		}

		protected override void DeleteDescendants()
		{
			// None
		}

		/// <summary>
		/// PreValidate runs before any field changes. Writing a different SelectedModelInfo also
		/// forces IsAuto to false and reports both changes. For example, picking model B while auto
		/// had chosen A leaves B selected and auto off.
		/// </summary>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
			object retVal;

			switch (propertyName)
			{
				case "SelectedModelInfo":
					retVal = SelectedModelInfo;
					ModelInfo newModelInfo = (ModelInfo)propertyValue;

					if (selectedModelInfo != newModelInfo)
					{
						selectedModelInfo = newModelInfo;
						RaisePropertyChangeAndMarkDirty("SelectedModelInfo");

						// A hand-picked model ends automatic selection; the IsAuto change is
						// raised even when the flag was already false.
						isAuto = false;
						RaisePropertyChangeAndMarkDirty("IsAuto");
					}
					break;
				case "FamilyCategoryInfo":
					retVal = FamilyCategoryInfo;
					FamilyCategoryInfo newFamilyCategoryInfo = (FamilyCategoryInfo)propertyValue;

					if (familyCategoryInfo != newFamilyCategoryInfo)
					{
						familyCategoryInfo = newFamilyCategoryInfo;
						RaisePropertyChangeAndMarkDirty("FamilyCategoryInfo");
					}
					break;
				case "IsAuto":
					retVal = IsAuto;
					bool newIsAuto = (bool)propertyValue;
					
					if (isAuto != newIsAuto)
					{
						isAuto = newIsAuto;
						RaisePropertyChangeAndMarkDirty("IsAuto");
						// Turning auto on selects the category's first model. If the category has
						// no models, the old choice stays, and turning auto off keeps the current
						// model.
						if (isAuto && FamilyCategoryInfo.ModelInfos.Count > 0)
						{
							selectedModelInfo = FamilyCategoryInfo.ModelInfos[0];
							RaisePropertyChangeAndMarkDirty("SelectedModelInfo");
						}
					}
					break;
				default:
					retVal = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}
			return retVal;
		}

		/// <summary>
		/// A deleted object writes only its Id. A missing parent is written as null ids rather than
		/// skipped, so both sets of keys stay complete.
		/// </summary>
		internal override void WriteProperties(IWriter writer)
		{
			writer.Write("Id", Id);

			if (IsDeleted)
			{
				return;
			}
			writer.Write("WhereUsedId", GetWhereUsedId());
			writer.Write("ObjectType_Processor", ObjectType);
			if (BelridorParent != null)
			{
				writer.Write("ParentID_Processor", BelridorParent.Id);
				writer.Write("ParentType_Processor", BelridorParent.ObjectType);
			}
			else
			{
				writer.Write("ParentID_Processor", default(uint?));
				writer.Write("ParentType_Processor", default(ushort?));
			}

			writer.Write("SortOrder_Processor", SortOrder);
			writer.Write("Name", Name);
			// The category reference must be set here, because its Id is read directly; a missing
			// selected model is written as a null id.
			writer.Write("SelectedModelInfoId", SelectedModelInfo != null ? SelectedModelInfo.Id : default(uint?));
			writer.Write("FamilyCategoryInfoId", FamilyCategoryInfo.Id);
			writer.Write("IsAuto", IsAuto);

			#region used for project save
			// The project save takes the parent id and sort order under unsuffixed names,
			// alongside the processor fields above.
			if (BelridorParent != null)
			{
				writer.Write("ParentID", BelridorParent.Id);
			}
			else
			{
				writer.Write("ParentID", default(uint?));
			}
			ushort revision = 1;
			writer.Write("DesignRevision", revision);
			writer.Write("DatabaseRevision", DatabaseRevision);
			writer.Write("SortOrder", SortOrder);
			#endregion
		}

		/// <summary>
		/// Walks every row of every result set, leaving the created or reused placeholders in the
		/// cache; the returned values are not kept.
		/// </summary>
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			if (reader == null)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.ReaderCannotBeNull, "reader");
			}

			while (reader.Read())
			{
				CreateNewIfNotInCacheElseReturnCachedVersion(reader);
			}

			while (reader.NextResult())
			{
				while (reader.Read())
				{
					CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				}
			}
		}

		#endregion

	}
}
