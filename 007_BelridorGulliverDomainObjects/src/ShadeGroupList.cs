/*
 * Keeps the ordered list of shade groups belonging to one area, loads it from the project database
 * and creates new groups with default or caller-given names, fabrics and numbers. Each AddNew and
 * InsertNew overload builds the group with ShadeGroup.Create, passing this list's area as owner,
 * and then adds it or inserts it at an index. The InsertItem override moves area associations from
 * the group's old parent to its new one and then has RenameItemOnMove keep names unique or reset
 * default-style names. GetNextShadeGroupNumber picks the number for a new group from those already
 * in the list.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Internal class which has the DomainObjectList of ShadeGroup.
	/// </summary>
	internal class ShadeGroupList : DomainObjectListBase<ShadeGroup, Area>
	{
		/// <summary>
		/// Parameterized constructor for initializing ShadeGroupList.
		/// </summary>
		/// <param name="parent">Parent area for the list.</param>
		/// <param name="listName">Name of the list.</param>
		public ShadeGroupList(Area parent, string listName)
			: base(parent, listName)
		{
			// The base name is read from the localized strings once, at construction, and is not
			// re-read; it feeds GetNextObjectName and the default-name pattern in
			// RenameItemOnMove.
			DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeGroupBaseName);
		}

		/// <summary>
		/// Overriding Fetch.
		/// </summary>
		public override void Fetch()
		{
			// Required because FetchShadeGroupList() will create a new Area instance
			uint id = OwnerOfTheList.Id;
			// The area is fetched before loading so that it can be put back afterwards:
			// FetchShadeGroupList replaces OwnerOfTheList during the load, and the final
			// assignment restores the instance fetched here.
			Area parentArea = Area.Fetch(id);
			FetchShadeGroupList(id);
			OwnerOfTheList = parentArea;
		}

		/// <summary>
		/// Function for Fetching ShadeGroup list.
		/// </summary>
		/// <param name="parentAreaId">Parent area Id.</param>
		private void FetchShadeGroupList(uint parentAreaId)
		{
			// A new area has nothing stored yet, so loading is skipped and the list keeps whatever
			// it already holds.
			if (!OwnerOfTheList.IsNew)
			{
				// Rows come from the sel_ShadeGroupsInArea procedure, filtered by the area id; the
				// provider is disposed when the block ends.
				using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ShadeGroupsInArea"))
				{
					dbProvider.Add("@AreaID", parentAreaId);

					// Execute the query.
					IBelridorDataReader reader = dbProvider.ExecuteReader();

					// The owner is replaced with Area.Fetch's result before rows are read; the
					// parent check below compares each group's parent with this object.
					OwnerOfTheList = Area.Fetch(parentAreaId);
					// List-changed events are suppressed while rows are added, so the load raises
					// none, and are switched back on after the loop.
					OwnerOfTheList.SuppressListChangedEvent = true;
					while (reader.Read())
					{
						// Each row yields either an instance already in the cache or a new one; a
						// null result is skipped.
						ShadeGroup shadeGroup = ShadeGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
						if (shadeGroup == null)
							continue;
						// A group whose parent is a different area is not added, even though the
						// query selected it by this area's id.
						if (!shadeGroup.BelridorParent.Equals(OwnerOfTheList))
							continue;
						base.Add(shadeGroup);
					}

					OwnerOfTheList.SuppressListChangedEvent = false;
				}
			}
		}

		/// <summary>
		/// This function adds a new shade group to the end of the list. 
		/// The shade type to be provided and default value for the fabric is used. Default name(ex: Shade Group 1) is used by the new shade.
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup AddNew(ShadeType shadeType)
		{
			// GetNextShadeGroupNumber is a property, so its value is computed here, before the new
			// group joins the list, and the group does not count toward its own number. Example:
			// existing numbers 1, 2 and 5 give 6.
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, ShadeGroup.DefaultFabricType, GetNextShadeGroupName(), OwnerOfTheList, GetNextShadeGroupNumber);
			base.Add(shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// This function adds a new shade group to the end of the list. 
		/// The shade type and fabric type to be provided. Default name(ex: Shade Group 1) is used by the new shade.
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="fabric">Fabric Type of the shade group to be added. </param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup AddNew(ShadeType shadeType, FabricType fabric)
		{
			// Same as the overload above but with a caller-chosen fabric; the name still comes
			// from GetNextObjectName with a start of 1.
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, fabric, GetNextShadeGroupName(), OwnerOfTheList, GetNextShadeGroupNumber);
			base.Add(shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// Creates a new shade group of the given shade type using the default fabric value and inserts it at the given index 
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="index">The 0-based index into the list where the shade group needs to be inserted</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup InsertNew(ShadeType shadeType, int index)
		{
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, ShadeGroup.DefaultFabricType, GetNextShadeGroupName(), OwnerOfTheList, GetNextShadeGroupNumber);
			// The group goes in at the given 0-based index, but number and name are computed from
			// the whole list, not from the position: inserting at index 0 into a list numbered 1
			// to 3 gives number 4.
			base.Insert(index, shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// Inserts a new shade group into the collection at the given index
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="fabric">Fabric Type of the shade group to be added. </param>
		/// <param name="index">The 0-based index into the list where the shade group needs to be inserted</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup InsertNew(ShadeType shadeType, FabricType fabric, int index)
		{
			// Fabric is the caller's; name and number are still derived from the list before the
			// insert.
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, fabric, GetNextShadeGroupName(), OwnerOfTheList, GetNextShadeGroupNumber);
			base.Insert(index, shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// This function adds a new shade group to the end of the list. 
		/// The shade type and name to be provided and default value for the fabric is used.
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="name">Name of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup AddNew(ShadeType shadeType, string name)
		{
			// The caller's name is passed through to Create unchanged; only the number is derived
			// from the list.
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, ShadeGroup.DefaultFabricType, name, OwnerOfTheList, GetNextShadeGroupNumber);
			base.Add(shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// This function adds a new shade group to the end of the list. 
		/// The shade type, name and fabric to be provided.
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="fabric">Fabric Type of the shade group to be added. </param>
		/// <param name="name">Name of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup AddNew(ShadeType shadeType, FabricType fabric, string name)
		{
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, fabric, name, OwnerOfTheList, GetNextShadeGroupNumber);
			base.Add(shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// Creates a new shade group of the given shade type and name using the default fabric value and inserts it at the given index 
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="index">The 0-based index into the list where the shade group needs to be inserted</param>
		/// <param name="name">Name of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup InsertNew(ShadeType shadeType, int index, string name)
		{
			// Inserting with a caller's name still takes the automatic number, so position, name
			// and number are chosen independently.
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, ShadeGroup.DefaultFabricType, name, OwnerOfTheList, GetNextShadeGroupNumber);
			base.Insert(index, shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// Inserts a new shade group into the collection at the given index with the given name
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="fabric">Fabric Type of the shade group to be added. </param>
		/// <param name="index">The 0-based index into the list where the shade group needs to be inserted</param>
		/// <param name="name">Name of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup InsertNew(ShadeType shadeType, FabricType fabric, int index, string name)
		{
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, fabric, name, OwnerOfTheList, GetNextShadeGroupNumber);
			base.Insert(index, shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// This function adds a new shade group to the end of the list. 
		/// The shade type and shade group number be provided and default value for the fabric is used.Default name is used.
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="shadeGroupNumber">Shade group number of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup AddNew(ShadeType shadeType, uint shadeGroupNumber)
		{
			// The caller's number is used directly and is not compared with numbers already in the
			// list; the name is still the next default one.
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, ShadeGroup.DefaultFabricType, GetNextShadeGroupName(), OwnerOfTheList, shadeGroupNumber);
			base.Add(shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// This function adds a new shade group to the end of the list. 
		/// The shade type, fabric type and shade group number be provided. Default name is used.
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="fabric">Fabric Type of the shade group to be added. </param>
		/// <param name="shadeGroupNumber">Shade group number of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup AddNew(ShadeType shadeType, FabricType fabric, uint shadeGroupNumber)
		{
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, fabric, GetNextShadeGroupName(), OwnerOfTheList, shadeGroupNumber);
			base.Add(shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// Creates a new shade group using the default fabric and the default name and inserts it in the given index
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="index">The 0-based index into the list where the shade group needs to be inserted</param>
		/// <param name="shadeGroupNumber">Shade group number of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup InsertNew(ShadeType shadeType, int index, uint shadeGroupNumber)
		{
			// Index and number both come from the caller; only the name and fabric are defaulted.
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, ShadeGroup.DefaultFabricType, GetNextShadeGroupName(), OwnerOfTheList, shadeGroupNumber);
			base.Insert(index, shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// Inserts a new shade group into the collection at the given index with the default name
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="fabric">Fabric Type of the shade group to be added. </param>
		/// <param name="index">The 0-based index into the list where the shade group needs to be inserted</param>
		/// <param name="shadeGroupNumber">Shade group number of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup InsertNew(ShadeType shadeType, FabricType fabric, int index, uint shadeGroupNumber)
		{
			// Fabric, index and number come from the caller, and only the name is derived from the
			// list.
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, fabric, GetNextShadeGroupName(), OwnerOfTheList, shadeGroupNumber);
			base.Insert(index, shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// This function adds a new shade group to the end of the list. 
		/// The shade group number be provided and default value for the fabric is used.
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="name">Name of the shade group to be added.</param>
		/// <param name="shadeGroupNumber">Shade group number of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup AddNew(ShadeType shadeType, string name, uint shadeGroupNumber)
		{
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, ShadeGroup.DefaultFabricType, name, OwnerOfTheList, shadeGroupNumber);
			base.Add(shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// This function adds a new shade group to the end of the list. 
		/// The shade group number and fabric needs to provided.
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="fabric">Fabric Type of the shade group to be added. </param>
		/// <param name="name">Name of the shade group to be added.</param>
		/// <param name="shadeGroupNumber">Shade group number of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup AddNew(ShadeType shadeType, FabricType fabric, string name, uint shadeGroupNumber)
		{
			// With name, fabric and number all supplied, nothing is derived from the list; the
			// group is simply appended.
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, fabric, name, OwnerOfTheList, shadeGroupNumber);
			base.Add(shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// Creates a new shade group using the default fabric and inserts it in the given index
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="index">The 0-based index into the list where the shade group needs to be inserted</param>
		/// <param name="name">Name of the shade group to be added.</param>
		/// <param name="shadeGroupNumber">Shade group number of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup InsertNew(ShadeType shadeType, int index, string name, uint shadeGroupNumber)
		{
			// Only the fabric is defaulted; name and number come from the caller, and the group is
			// inserted at the index.
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, ShadeGroup.DefaultFabricType, name, OwnerOfTheList, shadeGroupNumber);
			base.Insert(index, shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// Inserts a new shade group into the collection at the given index
		/// </summary>
		/// <param name="shadeType">Shade type of the shade group to be added.</param>
		/// <param name="fabric">Fabric Type of the shade group to be added. </param>
		/// <param name="index">The 0-based index into the list where the shade group needs to be inserted</param>
		/// <param name="name">Name of the shade group to be added.</param>
		/// <param name="shadeGroupNumber">Shade group number of the shade group to be added.</param>
		/// <returns>Newly created ShadeGroup.</returns>
		public ShadeGroup InsertNew(ShadeType shadeType, FabricType fabric, int index, string name, uint shadeGroupNumber)
		{
			// Every value is caller-supplied, so this overload derives nothing from the list
			// before inserting.
			ShadeGroup shadeGroup = ShadeGroup.Create(shadeType, fabric, name, OwnerOfTheList, shadeGroupNumber);
			base.Insert(index, shadeGroup);
			return shadeGroup;
		}

		/// <summary>
		/// Overriding Insert.
		/// </summary>
		/// <param name="index">index for inserting the newly created domain object.</param>
		/// <param name="item">ShadeGroup to be inserted.</param>
		protected override void InsertItem(int index, ShadeGroup item)
		{
			// A null item is ignored silently rather than added.
			if (item == null)
				return;
			// The old parent is read before the base insert and the new parent after it, so each
			// association hook sees the area the group belonged to at that point; the old area is
			// unassociated first, then the new one associated.
			Area oldParent = item.BelridorParent as Area;
			item.OnAreaUnAssociated(oldParent);
			base.InsertItem(index, item);
			Area newParent = item.BelridorParent as Area;
			item.OnAreaAssociated(newParent);
			// Renaming runs last, once the group is already in the list and associated with its
			// new area.
			RenameItemOnMove(item, oldParent);
		}

		/// <summary>
		/// Changes the name of the shade group to the default name if all the following conditions are true
		/// 1) name of the shade group matches the default naming convention
		/// 2) the shade group is moved from GFP to No GFP
		/// Otherwise the name is made unique within the list.
		/// </summary>
		/// <param name="item">Shade group that was moved into the list.</param>
		/// <param name="oldParent">Area the shade group belonged to before the move.</param>
		private void RenameItemOnMove(ShadeGroup item, Area oldParent)
		{
			// When the group's previous parent is this same area, the name is kept as it is.
			if (oldParent.Equals(OwnerOfTheList))
				return;
			const string patternFormat = "^{0} ([0-9]+)$";
			// The pattern is the trimmed base name, one space and digits only: with a base name of
			// Shade Group, Shade Group 12 matches, while Shade Group 12a and My Shade Group 3 do
			// not.
			String defaultNamePattern = String.Format(CultureInfo.CurrentCulture, patternFormat, DefaultItemBaseName.Trim());

			// A default-style name is regenerated only when the group comes from an area with a
			// graphical floor plan into one without. The delegate makes the name search skip the
			// moved group itself, so its own current name does not count as taken.
			if ((oldParent.AssociatedGraphicalFloorPlan != null) &&
				(OwnerOfTheList.AssociatedGraphicalFloorPlan == null) &&
				(Regex.IsMatch(item.Name, defaultNamePattern)))
			{
				IgnoreItemDelegate ignoreDelegate = (itemToIgnore => itemToIgnore.Equals(item));
				item.Name = GetNextObjectName(1, ignoreDelegate);
			}
			else
			{
				// Any other move sends the current name through GetNextAvailableNameIfExistsInList
				// instead of regenerating it.
				item.Name = GetNextAvailableNameIfExistsInList(item);
			}
		}


		private string GetNextShadeGroupName()
		{
			// AddNew and InsertNew use this whenever no name is supplied, passing 1 as the
			// starting value.
			return GetNextObjectName(1);
		}


		internal uint GetNextShadeGroupNumber
		{
			get
			{
				// Collects every number and tracks the largest. The result is normally the largest
				// plus one, so an empty list gives 1, and numbers 1, 2 and 7 give 8 even though 3
				// to 6 are free.
				uint maxNumber = 0;
				uint[] numbers = new uint[Count];
				uint index = 0;
				foreach (ShadeGroup shadeGroup in this)
				{
					numbers[index++] = shadeGroup.ShadeGroupNumber;
					if (shadeGroup.ShadeGroupNumber > maxNumber)
					{
						maxNumber = shadeGroup.ShadeGroupNumber;
					}
				}

				// Only when the largest number is 999 does it look for a gap: the numbers are
				// sorted and scanned from 0, and the first step greater than 1 picks the number
				// just before the gap. Example: 1, 2, 4 … 999 stops at 4 because 4 - 2 = 2, giving
				// 2 + 1 = 3; a list starting at 3 stops at once and gives 1.
				if (maxNumber == 999U)
				{
					Array.Sort(numbers);
					uint previousNumber = 0;
					for (uint i = 0; i < numbers.Length; i++)
					{
						// The array is sorted ascending and previousNumber is either 0 or the
						// previous element, so this unsigned subtraction never wraps.
						if (numbers[i] - previousNumber > 1U)
						{
							maxNumber = previousNumber;
							break;
						}

						previousNumber = numbers[i];
					}
				}

				return maxNumber + 1U;
			}
		}
	}

}
