/*
 * Holds an area's special modes. The list fills itself from the cache when any mode of the area is
 * cached; otherwise, for an area already saved, it fills itself from a database query. It can also
 * create a new night light or emergency mode on request. Loading suppresses the owning area's
 * list-change events so that it does not look like user edits.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.DomainObjects
{
    internal class AreaModeList : DomainObjectListBase<AreaMode, Area>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AreaModeList"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="listName">Name of the list.</param>
        public AreaModeList(Area parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultModeBaseName);
        }

        /// <summary>
        /// Fetches this instance.
        /// </summary>
        public override void Fetch()
        {
            // Takes the id from the current owner, loads the list against it, and then replaces
            // the owner with the fetched Area instance.
            uint areaID = OwnerOfTheList.Id;
            Area area = Area.Fetch(areaID);
            FetchAreaModeList(areaID);
            OwnerOfTheList = area;
        }

        /// <summary>
        /// Fetches this instance.
        /// </summary>
        private void FetchAreaModeList(uint parentAreaId)
        {
            // Events stay suppressed for the whole load and are switched back on at the end of the
            // method.
            Area originalOwner = OwnerOfTheList;
            originalOwner.SuppressListChangedEvent = true;
            CacheGetAllChildrenResult cacheResult = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, AreaMode.AvailableAreaModeTypes);
            // The database is queried only when the cache has not loaded the mode types
            // (AllObjectsNotLoaded); any other status builds the list from memory.
            if (cacheResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                CreateListFromMemory(cacheResult, AreaMode.AvailableAreaModeTypes.ToArray(), true);
            }
            else if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AreaModesInArea"))
                {
                    provider.Add("@InpAreaID", parentAreaId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    OwnerOfTheList = Area.Fetch(parentAreaId);
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Each row goes through the cache check, so a mode loaded earlier is
                        // reused rather than duplicated.
                        AreaMode areaMode = AreaMode.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(areaMode);
                    }
                }
            }
            originalOwner.SuppressListChangedEvent = false;
            OwnerOfTheList.SuppressListChangedEvent = false;
        }

        /// <summary>
        /// Adds a new area mode of the specified type.
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public AreaMode AddNew(ObjectType objectType)
        {
            // Types other than night light and emergency mode return null and add nothing.
            AreaMode newObject = null;
            switch (objectType)
            {
                case ObjectType.NightLightMode:
                    newObject = NightLightMode.Create(OwnerOfTheList);
                    break;
                case ObjectType.EmergencyMode:
                    newObject = EmergencyMode.Create(OwnerOfTheList);
                    break;

                default:
                    return null;
            }
            this.Add(newObject);
            return newObject;
        }

        public List<AreaMode> GetAreaModesOfCertainType(ModeType ModeType)
        {
            List<AreaMode> requiredAreaModes = new List<AreaMode>();

            // Matches on the mode type value, so both lists and counts reflect every mode of that
            // type in the list.
            foreach (AreaMode areaMode in Items)
            {
                if (areaMode.ModeType == ModeType)
                {
                    requiredAreaModes.Add(areaMode);
                }
            }

            return requiredAreaModes;
        }
    }
}
