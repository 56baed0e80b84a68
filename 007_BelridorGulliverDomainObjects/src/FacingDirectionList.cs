/*
 * Holds the facing directions of one HyperionInfo. Fetch reloads them from the database unless the
 * owner is new, adding each row's cached or newly built object while list-change events are
 * suppressed. New entries are created with the next generated name.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// List of facing direction
	/// </summary>
	internal class FacingDirectionList : DomainObjectListBase<FacingDirection, HyperionInfo>
	{
		public FacingDirectionList(HyperionInfo parent, string listName)
			: base(parent, listName)
		{

			DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NewFacingDirectionName);

		}

		#region Abstract Method Implementations

		/// <summary>
		/// FetchFacingDirectionList replaces OwnerOfTheList, so the HyperionInfo fetched beforehand
		/// is put back afterwards.
		/// </summary>
		public override void Fetch()
		{
			uint parentId = OwnerOfTheList.Id;
			HyperionInfo currentHyperionInfo = HyperionInfo.Fetch(parentId);

			FetchFacingDirectionList(parentId);

			OwnerOfTheList = currentHyperionInfo;
		}

		private void FetchFacingDirectionList(uint parentHyperionInfoId)
		{
			// A new owner has no stored rows, so nothing is queried and the list stays as it is.
			if (!OwnerOfTheList.IsNew)
			{
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_FacingDirectionsInHypInfo"))
				{
					provider.Add("@HyperionInfoID", parentHyperionInfoId);
					IBelridorDataReader reader = provider.ExecuteReader();

					OwnerOfTheList = HyperionInfo.Fetch(parentHyperionInfoId);

					// Suppressed while rows are added in bulk, and turned back on once they are
					// all in.
					OwnerOfTheList.SuppressListChangedEvent = true;

					while (reader.Read())
					{
						FacingDirection fd = FacingDirection.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
						Add(fd);
					}

					OwnerOfTheList.SuppressListChangedEvent = false;
				}
			}
		}
		#endregion

		#region Overide Add() method
		/// <summary>
		/// Adds a new facing direction to the FacingDirectionList
		/// </summary>
		public override FacingDirection AddNew()
		{
			return AddNew(this.GetNextObjectName(3));
		}

		public override FacingDirection AddNew(string name)
		{
			// The new object is owned by this list's HyperionInfo and is added at the end.
			FacingDirection newFacingDirection = FacingDirection.Create(name, OwnerOfTheList);
			Add(newFacingDirection);
			return newFacingDirection;
		}

		#endregion
	}
}
