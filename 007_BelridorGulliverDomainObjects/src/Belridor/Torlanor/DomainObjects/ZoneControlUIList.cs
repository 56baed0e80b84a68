/*
 * Loads and creates the zone control U/Is that belong to one device. Fetch builds the list from
 * the cache when the cache already holds a status for the owner's children, and otherwise runs the
 * sel_ZoneControlUIsInDevice query. List-changed events on the owner are suppressed while it
 * loads. AddNew generates a name, has CreateZoneControlUI build the concrete U/I class for the
 * requested type, and only then adds the result to the list.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System.Linq;

    /// <summary>
    /// Class to hold the list of Zone Control U/Is for a particular Panel Device, or an Accessory Device, or a Remote
    /// </summary>
    [BelridorLoggingAttribute]
    internal class ZoneControlUIList : DomainObjectListBase<ZoneControlUI, DomainDeviceBase>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneControlUIList" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="listName">Name of the list.</param>
        public ZoneControlUIList(DomainDeviceBase parent, string listName)
            : base(parent, listName)
        {
            // Reads the localized default name once, when the list is constructed, and keeps it as
            // the list's default item base name.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ZoneControlUI_Default_Name, null);
        }
   
        /// <summary>
        /// Fetch the ZoneControlUIs from database, for the particular device which is the parent owner of the list.
        /// </summary>
        public override void Fetch()
        {
            // Passes both the owner's id and its object type, because the database query takes
            // both as parameters.
            FetchZoneControlUIList(this.OwnerOfTheList.Id, this.OwnerOfTheList.ObjectType);
        }

        /// <summary>
        /// Fetches the zone control UI list.
        /// </summary>
        /// <param name="parentDeviceId">The parent device identifier.</param>
        /// <param name="parentDeviceType">The parent device type.</param>
        private void FetchZoneControlUIList(uint parentDeviceId, ObjectType parentDeviceType)
        {
            // Suppresses the owner's list-changed events for the whole load, so each fetched item
            // is added without the owner reporting a change. The events are switched back on at
            // the end of the method.
            this.OwnerOfTheList.SuppressListChangedEvent = true;
            CacheGetAllChildrenResult cacheStatus = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ZoneControlUI.AvailableZoneControlUITypes);

            // Any status other than AllObjectsNotLoaded means the cache already has a record of this
            // owner's zone control U/I children. The list is then built from memory and the database is
            // not queried.
            if (cacheStatus.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                CreateListFromMemory(cacheStatus, ZoneControlUI.AvailableZoneControlUITypes.ToArray(), true);
            }
            else
            {
                using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_ZoneControlUIsInDevice"))
                {
                    db.Add("@InpParentDeviceID", parentDeviceId);
                    // The object type is sent to the query as its ushort value.
                    db.Add("@InpParentDeviceType", (ushort)parentDeviceType);

                    IBelridorDataReader slider = db.ExecuteReader();
                    while (slider.Read())
                    {
                        // Each row is turned into a ZoneControlUI by the cache-aware factory
                        // before it is added.
                        ZoneControlUI obj = ZoneControlUI.CreateNewIfNotInCacheElseReturnCachedVersion(slider);
                        Add(obj);
                    }
                }
            }

            this.OwnerOfTheList.SuppressListChangedEvent = false;
        }
        /// <summary>
        /// Adds a new <see cref="ZoneControlUI"/> item in the list and resturns the newly created item
        /// </summary>
        /// <param name="zoneControlUIInfo">Info object containing the information required to create the zone control U/I</param>
        /// <returns>The newly created Zone Control UI</returns>
        public ZoneControlUI AddNew(ZoneControlUIInfo zoneControlUIInfo)
        {
            // Passes 3 to GetNextObjectName to name the item before it is created. The item joins
            // the list only after the concrete type has been built.
            ZoneControlUI zoneControlUI = this.CreateZoneControlUI(this.GetNextObjectName(3), zoneControlUIInfo);
            Add(zoneControlUI);
            return zoneControlUI;
        }

        /// <summary>
        /// Factory method to create a concrete type of Zone Control U/I, from the original parent device.
        /// </summary>
        /// <param name="name">Name for the zone control U/I to be created</param>
        /// <param name="zoneControlUIInfo">Info object containing the information required to create the zone control U/I</param>
        /// <returns>A concrete instance of the Zone Control U/I</returns>
        /// <exception cref="Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorException">Thrown in case of invalid Zone Control UI type specified by tge caller</exception>
        private ZoneControlUI CreateZoneControlUI(string name, ZoneControlUIInfo zoneControlUIInfo)
        {
            // Chooses the concrete class from the requested U/I type, and every factory receives
            // the same name, info object and owning device. For example, Slider creates a
            // SliderZoneControlUI and Normal creates a plain ZoneControlUI.
            switch (zoneControlUIInfo.ZoneControlUIType)
            {
                case ZoneControlUIType.DMXChannel:
                    return DMXChannelZoneControlUI.Create(name, zoneControlUIInfo, this.OwnerOfTheList);

                case ZoneControlUIType.Slider:
                    return SliderZoneControlUI.Create(name, zoneControlUIInfo, this.OwnerOfTheList);
                   
                case ZoneControlUIType.DesignHvac:
                    return HeatingVentilationAirConditioningZoneControlUI.Create(name, zoneControlUIInfo, this.OwnerOfTheList);
                   
                case ZoneControlUIType.Normal:
                    return ZoneControlUI.Create(name, zoneControlUIInfo, this.OwnerOfTheList);

                default:
                    // Any other type value ends here, so AddNew throws before anything is added to
                    // the list.
                    throw new BelridorException("ZoneControlUIType is not valid");
            }
        }
    }
}
