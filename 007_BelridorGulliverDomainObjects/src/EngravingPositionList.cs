/*
 * Builds and keeps the engraving positions owned by a control station, a control station device, a
 * keypad button or a sensor connection. Fetch first replaces the owner with a freshly fetched
 * object of its concrete type, because the loading step later casts the owner to that type.
 * Loading takes the children from the cache when the cache has tried this owner, otherwise from
 * the database, unless the owner is new. When nothing is found, default positions are created from
 * the owner's model information, each named through GetNextObjectName. The list also copies
 * engraving properties onto another device's engravings by slot number, and it shifts properties
 * between groups of engravings.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class manages the EngravingPosition object list. 
    /// </summary>
    public class EngravingPositionList : DomainObjectListBase<EngravingPosition, ProjectDomainObjectBase>
    {
        #region Constructors

        /// <summary>
        /// Constructor for the EngravingPositionList. Used to create an EngravingPositionList
        /// from a ProjectDomainObject given its object ID.
        /// </summary>
        public EngravingPositionList(ProjectDomainObjectBase parent, string listName) : base(parent, listName)
        {
            // DefaultItemBaseName is also passed into the error thrown below for an unsupported
            // owner type.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EngravingPositionNameS);
        }

        /// <summary>
        /// Constructor for the EngravingPositionList. Used to create an EngravingPositionList
        /// from a ProjectDomainObject given its object ID.
        /// </summary>
        public EngravingPositionList(ProjectDomainObjectBase parent, string listName, string defaultItemBaseName) : base(parent, listName)
        {
            // Lets the caller supply the base name instead of the localized resource string.
            DefaultItemBaseName = defaultItemBaseName;
        }

        #endregion Constructors

        /// <summary>
        /// Acts only when the owner is a control station; for any other owner it does nothing. The
        /// owner is re-fetched as a ControlStation on every call. An info id that
        /// FaceplateEngravingPositionInfo.Fetch cannot resolve adds no position.
        /// </summary>
        public void AddEngarvingPositionForControlStation(uint faceplateEngravingPositionInfoId)
        {
            if (OwnerOfTheList.ObjectType == ObjectType.ControlStation)
            {
                OwnerOfTheList = ControlStation.Fetch(OwnerOfTheList.Id);
                FaceplateEngravingPositionInfo engravingPositionInfo =
                    FaceplateEngravingPositionInfo.Fetch(faceplateEngravingPositionInfoId);
                if (engravingPositionInfo != null)
                {
                    AddNew(engravingPositionInfo);
                }
            }
        }
        #region Methods

        
        /// <summary>
        /// This method populates the EngravingPositionList based on the Owner type.
        /// </summary>
        public override void Fetch()
        {

            // Each case swaps the owner for the object returned by its typed Fetch, so the casts
            // in FetchEngravingPositionList see the concrete class. Both contact closure sensor
            // connection types load through SensorConnection.Fetch.
            switch (OwnerOfTheList.ObjectType)
            {
                case ObjectType.ControlStation:
                    OwnerOfTheList = ControlStation.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.ControlStationDevice:
                case ObjectType.SliderControlStationDevice:
                case ObjectType.DMXControlStationDevice:
                case ObjectType.VISORControlStationDevice:
                case ObjectType.MTPXControlStationDevice:
                    OwnerOfTheList = ControlStationDevice.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.Button:
                    OwnerOfTheList = KeypadButton.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.ContactClosureInputSensorConnection:
                    OwnerOfTheList = SensorConnection.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.ContactClosureOutputSensorConnection:
                    OwnerOfTheList = SensorConnection.Fetch(OwnerOfTheList.Id);
                    break;
                default:
                    // Any other owner type is rejected before any engraving is loaded.
                    throw new BelridorInvalidArgumentException(I18NStringKey.ParentObjectOfTypeDNotAllowedInChildObjectOfTypeD,
                        OwnerOfTheList.ObjectType, DefaultItemBaseName);
            }

            FetchEngravingPositionList();
        }

        /// <summary>
        /// Fetches the engraving position list from the cache or database.
        /// </summary>
        private void FetchEngravingPositionList()
        {
            //Set the event flags as we are updating the objects from cache or DB.
            OwnerOfTheList.SuppressListChangedEvent = true;
            // Any status other than AllObjectsNotLoaded means the cache result is used as it is, and the
            // database is not queried.
            CacheGetAllChildrenResult cacheGetAllChildrenResult = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.EngravingPosition);
            if (cacheGetAllChildrenResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                CreateListFromMemory(cacheGetAllChildrenResult, new ObjectType[] { ObjectType.EngravingPosition }, true);
            }
            else if (!OwnerOfTheList.IsNew)
            {
                // A new owner has no stored rows yet, so the database is queried only for an owner
                // that is not new. The stored procedure filters by both parent id and parent type.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_EngravingPositionsInDevice"))
                {
                    dbProvider.Add("@InpParentDeviceID", OwnerOfTheList.Id);
                    dbProvider.Add("@InpParentDeviceType", (ushort)OwnerOfTheList.ObjectType);
                    var dataReader = dbProvider.ExecuteReader();
                    while (dataReader.Read())
                    {
                        EngravingPosition data = EngravingPosition.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        Add(data);
                    }
                }
            }

            //Set the event flags back as we are done updating objects.
            OwnerOfTheList.SuppressListChangedEvent = false;

            // Create new EngravingPosition objects.
            if (Count == 0)
            {
                // An empty list after loading gets default positions built from the owner's model
                // information. The owner's runtime type, set by Fetch, decides which model list is
                // read.
                if (OwnerOfTheList.ObjectType == ObjectType.ControlStation)
                {
                    // A control station without faceplate model information gets no default
                    // positions.
                    if (((ControlStation)OwnerOfTheList).FaceplateModelInfo != null)
                    {
                        foreach (uint faceplateEngravingPositionInfoId in ((ControlStation)OwnerOfTheList).FaceplateModelInfo.FaceplateEngravingPositionInfoIds)
                        {
                            AddEngarvingPositionForControlStation(faceplateEngravingPositionInfoId);
                        }
                    }
                }
                else if (OwnerOfTheList.ObjectType == ObjectType.ControlStationDevice || OwnerOfTheList.ObjectType == ObjectType.VISORControlStationDevice || OwnerOfTheList.ObjectType == ObjectType.MTPXControlStationDevice)
                {
                    // Plain, VISOR and MTPX devices read the engraving list of their device model.
                    // Slider and DMX devices read the same list through their own classes.
                    foreach (EngravingPositionInfo engravingPositionInfo in ((ControlStationDevice)OwnerOfTheList).ModelInfo.ControlStationDeviceInfo.EngravingPositionInfoList)
                    {
                        AddNew(engravingPositionInfo);
                    }
                }
                else if (OwnerOfTheList.ObjectType == ObjectType.SliderControlStationDevice)
                {
                    foreach (EngravingPositionInfo engravingPositionInfo in ((SliderControlStationDevice)OwnerOfTheList).ModelInfo.ControlStationDeviceInfo.EngravingPositionInfoList)
                    {
                        AddNew(engravingPositionInfo);
                    }
                }
                else if (OwnerOfTheList.ObjectType == ObjectType.DMXControlStationDevice)
                {
                    foreach (EngravingPositionInfo engravingPositionInfo in ((DMXControlStationDevice)OwnerOfTheList).ModelInfo.ControlStationDeviceInfo.EngravingPositionInfoList)
                    {
                        AddNew(engravingPositionInfo);
                    }
                }
                else if (OwnerOfTheList.ObjectType == ObjectType.Button)
                {
                    // Keypad buttons build their defaults in AddEngravingToButtons.
                    AddEngravingToButtons();
                }
                else if (OwnerOfTheList is ContactClosureInputSensorConnection)
                {
                    // Only the engraving infos of the first sensor connection position are used. A
                    // null or empty position list leaves the list empty.
                    if (((ContactClosureInputSensorConnection)OwnerOfTheList).SensorConnectionDetailInfo.SensorConnectionPositionInfoList != null &&
                        ((ContactClosureInputSensorConnection)OwnerOfTheList).SensorConnectionDetailInfo.SensorConnectionPositionInfoList.Count >= 1)
                    {
                        foreach (EngravingPositionInfo engravingPositionInfo in ((ContactClosureInputSensorConnection)OwnerOfTheList).SensorConnectionDetailInfo.SensorConnectionPositionInfoList[0].EngravingPositionInfoList)
                        {
                            AddNew(engravingPositionInfo);
                        }
                    }
                }
                else
                {
                    // Any other owner type that reaches this point with no engravings throws.
                    throw new BelridorInvalidArgumentException(I18NStringKey.ParentObjectOfTypeDNotAllowedInChildObjectOfTypeD,
                        OwnerOfTheList.ObjectType, DefaultItemBaseName);
                }
            }
        }

        /// <summary>
        /// Uses only the first button position of the keypad button; a null or empty position list
        /// adds nothing. Positions are added in model order, and that order sets their generated
        /// names.
        /// </summary>
        private void AddEngravingToButtons()
        {
            if (((KeypadButton)OwnerOfTheList).ButtonPositionInfoList != null && ((KeypadButton)OwnerOfTheList).ButtonPositionInfoList.Count >= 1)
            {
                foreach (EngravingPositionInfo engravingPositionInfo in ((KeypadButton)OwnerOfTheList).ButtonPositionInfoList[0].EngravingPositionInfoList)
                {
                    AddNew(engravingPositionInfo);
                }
            }
        }
        /// <summary>
        /// Adds a new EngravingPosition (based on the estimated name) to the list.  
        /// </summary>
        /// <returns>The newly added EngravingPosition.</returns>
        internal EngravingPosition AddNew(EngravingPositionInfo engravingPositionInfo)
        {
            //Create the new EngravingPosition.
            EngravingPosition newItem = EngravingPosition.Create(GetNextObjectName(), engravingPositionInfo, OwnerOfTheList);

            //Add the new EngravingPosition to the list
            Add(newItem);

            return newItem;
        }

        /// <summary>
        /// Adds a new EngravingPosition (based on the estimated name) to the list.  
        /// </summary>
        /// <returns>The newly added EngravingPosition.</returns>
        public override EngravingPosition AddNew()
        {
            //Create the new EngravingPosition.
            EngravingPosition newItem = EngravingPosition.Create(GetNextObjectName(), OwnerOfTheList);

            //Add the new EngravingPosition to the list
            Add(newItem);

            return newItem;
        }

        /// <summary>
        /// This method will copy the EngravingPositions properties from passed object.
        /// </summary>
        /// <param name="list">The list containing EngravingPositions whose properties are to be copied over</param>
        internal override void CopyChildrenProperties(DomainObjectListBase<EngravingPosition, ProjectDomainObjectBase> list)
        {
            // When this list's owner is a control station device, values are copied from this
            // list's engravings into the engravings of the device that owns the passed list. If
            // that owner is not a device, nothing is copied. Owners that are not devices use the
            // base copy instead.
            var parentDevice = OwnerOfTheList as ControlStationDevice;
            if (parentDevice != null)
            {
                var targetParentDevice = list.OwnerOfTheList as ControlStationDevice;
                if (targetParentDevice != null)
                {
                    EngravingPosition targetEngravingInstance = null;
                    // Mapping info between the two device models translates slot numbers. Null
                    // means slot numbers are matched as they are.
                    var faceplateEngravingMapInfo = parentDevice.ModelInfo.FetchFaceplateEngravingMappingInfo(targetParentDevice.ModelInfo);

                    if (faceplateEngravingMapInfo == null)
                    {
                        // Without mapping, the source engraving at slot 2 copies into the target
                        // engraving at slot 2. Source slots with no counterpart on the target are
                        // skipped.
                        foreach (var engravingPosition in this.ToList())
                        {
                            targetEngravingInstance = targetParentDevice.ObservableEngravingPositions
                            .FirstOrDefault(em => em.PositionInfo.EngravingSlotNumber == engravingPosition.PositionInfo.EngravingSlotNumber);

                            if (targetEngravingInstance != null)
                            {
                                // The source is the caller and the target is the argument, so
                                // values flow from this list into the target device.
                                engravingPosition.CopySingleChildProperty(targetEngravingInstance);
                            }
                        }
                    }
                    else
                    {
                        foreach (var engravingPosition in this.ToList())
                        {
                            // The source slot number is cast to int for the mapping lookup, and
                            // the slot returned picks the target engraving. If no target engraving
                            // has that slot, the source is skipped.
                            var slotNumberOnTargetDevice = faceplateEngravingMapInfo.GetTargetEngravingSlotNumber((int)engravingPosition.PositionInfo.EngravingSlotNumber);
                            targetEngravingInstance = targetParentDevice.ObservableEngravingPositions
                            .FirstOrDefault(em => em.PositionInfo.EngravingSlotNumber == slotNumberOnTargetDevice);

                            if (targetEngravingInstance != null)
                            {
                                engravingPosition.CopySingleChildProperty(targetEngravingInstance);
                            }
                        }

                    }
                }
            }
            else
            {
                base.CopyChildrenProperties(list);
            }
        }
        /// <summary>
        /// Passes Count - 1, the index of the last engraving, straight to the base method as the
        /// target index. A base call is not dispatched virtually, so the group calculation in the
        /// override below is not applied.
        /// </summary>
        internal void MoveBackwardChildrenProperties(int startIndex, int groupCount)
        {
            base.MoveBackwardChildrenProperties(startIndex, groupCount, Count - 1);
        }

        internal void MoveForwardChildrenProperties(int startIndex, int groupCount)
        {
            base.MoveForwardChildrenProperties(startIndex, groupCount, Count - 1);
        }

        /// <summary>
        /// Turns a group index into the index of that group's last engraving. With groupCount 3 and
        /// targetIndex 2 the target is 2 * 3 + 2 = 8, the last of items 6 to 8.
        /// </summary>
        internal override void MoveBackwardChildrenProperties(int startIndex, int groupCount, int targetIndex)
        {
            //Calculate the group number and skip to the last engraving in that group
            base.MoveBackwardChildrenProperties(startIndex, groupCount, (targetIndex * groupCount) + (groupCount - 1));
        }

        /// <summary>
        /// Uses the same conversion as the backward move; for example, groupCount 4 and targetIndex
        /// 0 give index 3.
        /// </summary>
        internal override void MoveForwardChildrenProperties(int startIndex, int groupCount, int targetIndex)
        {
            //Calculate the group number and skip to the last engraving in that group
            base.MoveForwardChildrenProperties(startIndex, groupCount, (targetIndex * groupCount) + (groupCount - 1));
        }

        /// <summary>
        /// Sets the font size and type for each engraving in this list.
        /// </summary>
        internal void SetFontSizeAndFontType()
        {
            // Each engraving sets its own font size and type; the list only iterates.
            foreach (EngravingPosition e in this)
            {
                e.SetFontSizeAndType();
            }
        }
        #endregion Methods
    }
}
