/*
 * Holds the placeholder parts of one device bucket, filtered by the active product. Fetch loads
 * the bucket's stored placeholders and keeps those whose selected model belongs to the current
 * product mode. The rest are set aside in FamilyCategoryPlaceHoldersNotAvailableInCurrentProduct,
 * and the bucket is flagged when rows existed but none were kept. New placeholders are appended or
 * inserted with the next generated name.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using SortDirection = System.ComponentModel.ListSortDirection;

namespace Belridor.Gulliver.DomainObjects
{
	internal class FamilyCategoryPlaceholderList : DomainObjectListBase<FamilyCategoryPlaceholder, DeviceBucket>
	{
		//get the fc placeholders that are not available in the selected model product
		public List<FamilyCategoryPlaceholder> FamilyCategoryPlaceHoldersNotAvailableInCurrentProduct = new List<FamilyCategoryPlaceholder>();
		public FamilyCategoryPlaceholderList(DeviceBucket parent, string listName) : base(parent, listName)
		{
			DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NewFamilyCategoryPlaceholderName);
		}

		#region Abstract Methods Implementation

		public override void Fetch()
		{
			uint parentId = OwnerOfTheList.Id;
			DeviceBucket lastVisitedDeviceBucket = DeviceBucket.Fetch(parentId);

			FetchFamilyCategoryPlaceholderList(parentId);

			//Fetching the list resets OwnerOfTheList, so restore the device bucket fetched above.
			OwnerOfTheList = lastVisitedDeviceBucket;
		}

		private void FetchFamilyCategoryPlaceholderList(uint parentDeviceBucketId)
		{
			// A new bucket has nothing stored, so no query runs.
			if (!OwnerOfTheList.IsNew)
			{
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_FamCatPlchldrInDevBucket"))
				{
					provider.Add("@DeviceBucketID", parentDeviceBucketId);
					IBelridorDataReader reader = provider.ExecuteReader();

					OwnerOfTheList = DeviceBucket.Fetch(parentDeviceBucketId);

					// List-change events stay off while rows are added in bulk.
					OwnerOfTheList.SuppressListChangedEvent = true;

					// Set to true as soon as any row is read, so below it tells whether the bucket
					// had any stored placeholders at all.
					bool isDBEmpty = false;
					
					// The active model ids are read once, before the loop, and each row is checked
					// against them.
					var productInfoActiveModelInfoIds = ProductInfo.Instance.GetAllModelInfoIdsForProductMode();
					while (reader.Read())
					{
						isDBEmpty = true;
						var fcPlaceholderPart = FamilyCategoryPlaceholder.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

						// Ids queued for deletion come back null and are dropped from both lists.
						// For example, a placeholder whose model id is missing from the active set
						// goes to the side list, not to this one.
						if (fcPlaceholderPart != null &&
							productInfoActiveModelInfoIds.Contains(fcPlaceholderPart.SelectedModelInfo.Id))
						{
							Add(fcPlaceholderPart);
						}
						else if (fcPlaceholderPart != null)
						{
							FamilyCategoryPlaceHoldersNotAvailableInCurrentProduct.Add(fcPlaceholderPart);
						}

					}

					// For example, three stored rows that are all filtered out give Count 0 with
					// isDBEmpty true, so the bucket is flagged; a bucket with no rows is never
					// flagged here.
					if (Count == 0
						&& isDBEmpty)
					{
						OwnerOfTheList.IsFilteredEmptyDeviceBucket =true;
					}

					OwnerOfTheList.SuppressListChangedEvent = false;
					
				}
			}
		}
		#endregion

		#region Items Adding Methods
		/// <summary>
		/// Adds a new family category placeholder
		/// </summary>
		public FamilyCategoryPlaceholder AddNew(FamilyCategoryInfo familyCategoryInfo, ModelInfo selectedModelInfo, bool isAuto)
		{
			FamilyCategoryPlaceholder newFamilyCategoryPlaceholder = FamilyCategoryPlaceholder.Create(this.GetNextObjectName(3), OwnerOfTheList,
													familyCategoryInfo, selectedModelInfo, isAuto);
			Add(newFamilyCategoryPlaceholder);
			return newFamilyCategoryPlaceholder;
		}

		/// <summary>
		/// Inserts the new family category at specified index
		/// </summary>
		public FamilyCategoryPlaceholder InsertNew(int index, FamilyCategoryInfo familyCategoryInfo, ModelInfo selectedModelInfo, bool isAuto)
		{
			// Same as AddNew, but the placeholder is placed at index instead of at the end.
			FamilyCategoryPlaceholder newFamilyCategoryPlaceholder = FamilyCategoryPlaceholder.Create(this.GetNextObjectName(3), OwnerOfTheList,
													familyCategoryInfo, selectedModelInfo, isAuto);
			Insert(index, newFamilyCategoryPlaceholder);
			return newFamilyCategoryPlaceholder;
		}

		#endregion
	}
}
