/*
 * Represents a wall control station: it loads stations from the project database, reports
 * faceplate ordering and engraving state, deletes them, and copies them on paste. Fetch and
 * CreateNewIfNotInCacheElseReturnCachedVersion both go through FetchInternal. FetchInternal skips
 * ids pending deletion, reuses the cached instance, or builds one from a query or an open reader.
 * InitializeFromDatabase registers the new instance in the shared Cache before it builds graphical
 * objects and sync records. Paste runs in two passes: CloneInternal creates or reuses the target
 * station and records source-to-clone pairs in ClipboardContext. CloneAssociations later acts only
 * on stations found in that clipboard cache.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using System.Collections;
using Belridor.Gulliver.DomainObjects.Preferences;
namespace Belridor.Gulliver.DomainObjects
{
    public partial class ControlStation : ProjectDomainObjectBase, IFinishedGood, IConnectionOwner, IConnectableOwner, IAutoAssociatedController, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, Belridor.Gulliver.DomainObjects.IMyProjectSyncable, IPersonalizableItem
    {
        /// <summary>
        /// False as soon as any child device is 4-button engravable and uses the ADA
        /// thumbpiece-mount faceplate system; a station with no child devices can order a
        /// faceplate.
        /// </summary>
        public bool CanOrderFaceplate
        {
            get
            {
                bool canOrderFaceplate = true;
                if (this.ChildControlStationDevices.Any(csd => csd.ModelInfo.Is4ButtonEngravable
                 &&csd.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.WallbuttonADAThumbpieceMount))
                {
                    canOrderFaceplate = false;
                }
                return canOrderFaceplate;
            }
        }
        /// <summary>
        /// True when at least one child device was auto-added with a load; false for a station with
        /// no devices.
        /// </summary>
        public bool IsAutoAddedWithLoad => ChildControlStationDevices.Any(device => device.IsAutoAddedWithLoad);

        /// <summary>
        /// Standard ordering needs both a non-custom faceplate and CanOrderFaceplate; either
        /// failing condition makes this false.
        /// </summary>
        public bool CanOrderFaceplateThroughStandardProcess
        {
            get
            {
                bool canOrderFaceplateThroughStandardProcess = true;
                if (this.IsControlStationHavingCustomFaceplate || !CanOrderFaceplate)
                {
                    canOrderFaceplateThroughStandardProcess = false;
                }
                return canOrderFaceplateThroughStandardProcess;
            }
        }

        /// <summary>
        /// Lazily cached: when the nullable backing field is empty,
        /// ReCalculateChildDevicesFaceplateEngravedState must fill it, because .Value is read right
        /// after and throws on null.
        /// </summary>
        public bool IsFaceplateEngravedCompletely
        {
            get
            {
                if (!isFaceplateEngravedCompletely.HasValue)
                {
                    ReCalculateChildDevicesFaceplateEngravedState();
                }
                return isFaceplateEngravedCompletely.Value;
            }
        }

        /// <summary>
        /// Uses All, so a station with no child devices reports true.
        /// </summary>
        public bool IsFaceplateEngravingBelowButtonSupported => ChildControlStationDevices.All(device => device.IsFaceplateEngravingBelowButtonSupported);

        /// <summary>
        /// Same lazy pattern as IsFaceplateEngravedCompletely: ReCalculateChildDevicesEngravedState
        /// must set the backing field before .Value is read.
        /// </summary>
        public bool IsChildDevicesEngravedCompletely
        {

            get
            {
                if (!isChildDevicesEngravedCompletely.HasValue)
                {
                    ReCalculateChildDevicesEngravedState();
                }
                return isChildDevicesEngravedCompletely.Value;
            }
        }

        /// <summary>
        /// Every read first runs InitializeCustomFaceplateModelNumber and then returns the backing
        /// field; writes go through SetProperty by name rather than assigning the field directly.
        /// </summary>
        public string CustomFaceplateModelNumber
        {
            get
            {
                InitializeCustomFaceplateModelNumber();
                return customFaceplateModelNumber;
            }
            set
            {
                SetProperty(nameof(CustomFaceplateModelNumber), value);
            }
        }

        /// <summary>
        /// Indicates whether control station has custom faceplate. Value of this property will be 'true' if
        /// one of the keypads is a custom QS keypad with a European opening or a Euro seeTouch wall button kit appearance.
        /// </summary>
        public bool IsControlStationHavingCustomFaceplate
        {
            get => this.GetControlStationDevices().Any(device => device.IsCustomQSKeypad
                                                          && (device.ModelInfo.ControlStationDeviceInfo.OpeningType == OpeningType.European
                                                               || device.ModelInfo.ModelAppearance is ModelAppearanceType.EuroSeeTouchWallButtonKits));
        }

        /// <summary>
        /// Computed once, then reused: true when the stored number differs from
        /// GetCustomFaceplateModelNumber(). For example, a stored "A" against a generated "B" gives
        /// true. The result stays cached until the setter assigns a different value.
        /// </summary>
        private bool? IsCustomFaceplateModelNumberUserDefined
        {
            get
            {
                isCustomFaceplateModelNumberUserDefined = isCustomFaceplateModelNumberUserDefined ??
                                                      customFaceplateModelNumber != GetCustomFaceplateModelNumber();
                return isCustomFaceplateModelNumberUserDefined;
            }
            set
            {
                if (isCustomFaceplateModelNumberUserDefined != value)
                {
                    isCustomFaceplateModelNumberUserDefined = value;
                }
            }
        }

        /// <summary>
        /// True if any device from GetControlStationDevices has the DMXInputDevice object type.
        /// </summary>
        public bool IsDMXInput => GetControlStationDevices().Any(csd => csd.ObjectType == ObjectType.DMXInputDevice);

        /// <summary>
        /// The setter passes the property name as a string literal to SetProperty.
        /// </summary>
        public Nullable<Guid> PersonalizationId
        {
            get { return personalizationId; }
            set { SetProperty("PersonalizationId", value); }
        }
        #region CONSTRUCTORS AND FETCH METHODS

        /// <summary>
        /// Ids held by DeleteManager yield null even if a cached instance still exists. Otherwise
        /// the cached instance wins over a new load. A new instance is read from the reader when
        /// one is given, or queried by id when it is not. Every path except the deletion case ends
        /// in ValidateAndReturn.
        /// </summary>
        private static ControlStation FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.ControlStation, id))
            {
                return null;
            }

            var controlStationFromCache = Cache.GetCache().Get(ObjectType.ControlStation, id) as ControlStation;

            if (controlStationFromCache == null)
            {
                controlStationFromCache = new ControlStation();

                if (reader == null)
                {
                    // A null reader means the row has to be queried separately by id.
                    controlStationFromCache.DBFetch(id);
                }
                else
                {
                    controlStationFromCache.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(controlStationFromCache);
        }

        internal static ControlStation Create(string name, ProjectDomainObjectBase parent)
        {
            return new ControlStation(name, parent);
        }

        /// <summary>
        /// The reader must already be positioned on a row that has a ControlStationID column.
        /// </summary>
        internal static ControlStation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetControlStationIdFromReader(reader), reader);

        }
        public static ControlStation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }
        #endregion

        #region PRIVATE & PROTECTED METHODS

        /// <summary>
        /// The explicit cast of the nullable value throws InvalidOperationException when the column
        /// is null.
        /// </summary>
        private static uint GetControlStationIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("ControlStationID");
        }

        /// <summary>
        /// Returns the first faceplate whose id is in the first category of the Servicing model
        /// list and passes the project's model filter. If none matches, or the list is missing, it
        /// falls back to the last faceplate in the collection. An empty collection gives null. The
        /// [0] index needs the list to have at least one category.
        /// </summary>
        private FaceplateInfo GetFacePlateModelInfo(Collection<FaceplateInfo> faceplateInfos)
        {
            var faceplateModelInfoList = ProductInfo.Instance.GetModelInfoList(ProductInfoModelInfoListType.Servicing);
            if (faceplateModelInfoList != null)
            {
                var faceplateModelInfoIds = faceplateModelInfoList.GetModelInfoListCategories()[0].ModelInfoIDs;
                foreach (FaceplateInfo faceplateInfo in faceplateInfos)
                {
                    if (faceplateModelInfoIds.Contains(faceplateInfo.Id) && Project.Instance.IsModelFiltered(faceplateInfo.ModelInfo))
                    {
                        return faceplateInfo;
                    }
                }
            }

            if (faceplateInfos.Count > 0)
            {
                return faceplateInfos[faceplateInfos.Count - 1];
            }

            return null;
        }

        /// <summary>
        /// Runs the sel_ControlStation procedure for one id; when no row comes back,
        /// InitializeFromDatabase is skipped and the object keeps its constructed state.
        /// </summary>
        protected void DBFetch(uint id)
        {
            uint transactionId = id;

            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ControlStation"))
            {

                dbProvider.Add("@InpControlStationID", transactionId);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // SuppressEvent stays true through all the loading steps, including SetWhereUsed and
            // SetParent, and is reset only before the object is cached.
            SuppressEvent = true;
            id = GetControlStationIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            uint? colorInfoId = reader.GetUInt32("ColorInfoId");
            if (colorInfoId.HasValue)
            {
                colorInfo = ColorInfo.Fetch(colorInfoId.Value);
            }

            else
            {
                colorInfo = null;
            }
            boxNumber = reader.GetNotNullString("BoxNumber");
            // ParentType must be present: .Value on a null column throws before SetParent can
            // reject an unknown type.
            SetParent((ObjectType)reader.GetUInt16("ParentType").Value, reader.GetUInt32("ParentID"));
            // SortOrder, CustomSortOrder and ShadeGroupCount are read with .Value, so a null in
            // any of these columns throws.
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            this.customSortOrder = reader.GetInt32("CustomSortOrder").Value;
            this.shadeGroupCount = reader.GetInt32("ShadeGroupCount").Value;
            this.hasTranslucentCover = reader.GetBool("HasTranslucentCover");
            this.usePicoPedestal = reader.GetBool("UsePicoPedestal");
            this.picoAdapterKitRequired = reader.GetBool("PicoAdapterKitRequired");
            // An empty or null column leaves customFaceplateModelNumber at its current value
            // rather than overwriting it.
            if (!string.IsNullOrEmpty(reader.GetString("CustomFaceplateModelNumber")))
            {
                this.customFaceplateModelNumber = reader.GetString("CustomFaceplateModelNumber");
            }

            this.guid = reader.GetGuid("Guid");

            MarkOld();
            this.xid = reader.GetString("Xid");
            // Rows stored without an Xid get one generated here.
            if (this.xid == null)
            {
                this.generateXID(true);
            }
            SuppressEvent = false;
            // The station is cached before the steps below, so a Fetch of this id made during them
            // finds this instance instead of building a second one.
            Cache.GetCache().Add(this);

            // Create and add GraphicalDevicee Object
            CreateAssignedGraphicalObjects();

            // Sync details and the project-items map are looked up by this station's Id, which was
            // set earlier from the reader.
            this.cloudSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(this.Id);
            this.myProjectItemsToDomainObjectMap = MyProjectItemsToDomainObjectMap.Fetch(this.Id);
        }

        /// <summary>
        /// Only Area and CloudContainer parents are accepted, each wrapped as a lazy reference
        /// resolved through its own Fetch; any other type throws.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Area:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Area.Fetch));
                    break;
                case ObjectType.CloudContainer:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, CloudContainer.Fetch));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_PARENT_TYPE_ERROR, parentObjectType, ObjectType);
            }
        }

        /// <summary>
        /// An external delete with a deleteDelegate set runs only the delegate; the base delete is
        /// skipped entirely in that case.
        /// </summary>
        internal override void Delete(bool calledExternally)
        {
            if (calledExternally && deleteDelegate != null)
            {
                deleteDelegate.Invoke();
            }
            else
            {
                base.Delete(calledExternally);
            }
        }

        protected override void DeleteInternal()
        {
            Singleton<GraphicalDeviceConnectionDataManager>.Instance.Unregister(this);
            // The graphical object, the area and the items to revalidate are all gathered before
            // base.DeleteInternal runs, while the station is still attached to its area.
            var defaultAssignedGraphicalObject = DefaultAssignedGraphicalObject;
            Area area = (Area)GetAncestorObject(ObjectType.Area);
            IList<AreaItemType> objectsToValidate = area.GetAreaItemToValidateForControlStation(this);

            base.DeleteInternal();
            // The default graphical object is deleted only if deleting the station did not already
            // delete it.
            if (defaultAssignedGraphicalObject != null && !defaultAssignedGraphicalObject.IsDeleted)
            {
                defaultAssignedGraphicalObject.Delete();
            }
            // Distinct removes duplicate area items, so each item is validated once.
            area.ValidateAreaItems(false, objectsToValidate.Distinct().ToArray());
        }

        /// <summary>
        /// Only GraphicalControlStation items can be assigned; any other type throws.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            if (itemToAssign.ObjectType == ObjectType.GraphicalControlStation)
            {
                AssignedGraphicalObjects.AddItem((GraphicalDomainObjectBase)(GraphicalControlStation)itemToAssign);

                return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.CANNOT_BE_ASSIGNED_TO_ITEM_OF_TYPE, typeof(ControlStation).ToString());
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            if (itemToUnassign.ObjectType == ObjectType.GraphicalControlStation)
            {
                AssignedGraphicalObjects.RemoveItem((GraphicalControlStation)itemToUnassign);
                return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.CANNOT_BE_ASSIGNED_TO_ITEM_OF_TYPE, typeof(ControlStation).ToString());
        }

        /// <summary>
        /// Clears, in order, the child devices, the engraving members, the engraving styles, and
        /// then the cloud-sync and project-map records.
        /// </summary>
        protected override void DeleteDescendants()
        {
            ChildControlStationDevices.DeleteAll();
            EngravingMembers.DeleteAll();
            ChildEngravingStyles.Clear();
            DeleteCloudSyncableObjectDetails();
            DeleteMyProjectItemsToDomainObjectMap();
        }

        /// <summary>
        /// Returns the station that receives the paste, or null when parent is neither an Area nor
        /// a ControlStation.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            ControlStation clone = null;
            Area areaParent = null;
            bool createNewControlStation = true;

            IDictionary<object, object> clipboardOptions = ClipboardContext.Instance.Options;
            // Pasting onto the station itself with a DeviceLocation option that is not in append
            // mode leaves everything as it is.
            if (parent is ControlStation && parent == this &&
                clipboardOptions.ContainsKey(PasteSpecialDeviceOptionType.DeviceLocation) &&
                !((PasteSpecialOption)clipboardOptions[PasteSpecialDeviceOptionType.DeviceLocation]).IsPasteModeAppend)
            {
                return this;
            }
            if (parent is Area)
            {
                areaParent = (Area)parent;
            }
            else if (parent is ControlStation)
            {
                // The pasted station goes into the target station's area. When the DeviceLocation
                // option exists but is not selected, the target station itself becomes the clone
                // instead of a new one.
                areaParent = (Area)parent.BelridorParent;
                if (clipboardOptions.ContainsKey(PasteSpecialDeviceOptionType.DeviceLocation) &&
                    !((PasteSpecialOption)clipboardOptions[PasteSpecialDeviceOptionType.DeviceLocation]).IsOptionSelected)
                {
                    clone = (ControlStation)parent;
                    createNewControlStation = false;
                }
            }
            if (areaParent != null)
            {
                if (createNewControlStation)
                {
                    // Only newly created stations are recorded in the clipboard cache, which
                    // CloneAssociations later checks; a reused target is not added here.
                    clone = areaParent.AddNewControlStation(areaParent.GetNextAvailableNameInList(ObjectType.ControlStation, Name));
                    ClipboardContext.Instance.Cache.Add(this, clone);
                }
                // Replace mode: for example, option present with IsOptionSelected false and
                // IsPasteModeAppend false means the target's devices are deleted first, so only
                // the source devices remain after PasteAllIn.
                if (clipboardOptions.ContainsKey(PasteSpecialDeviceOptionType.DeviceLocation) &&
                    !((PasteSpecialOption)clipboardOptions[PasteSpecialDeviceOptionType.DeviceLocation]).IsOptionSelected &&
                    !((PasteSpecialOption)clipboardOptions[PasteSpecialDeviceOptionType.DeviceLocation]).IsPasteModeAppend)
                {
                    clone.ChildControlStationDevices.DeleteAll();
                }
                 CopySingleChildPropertyInternal(clone);
                // Stairwell pastes also copy the zone of the first device's first zone control UI
                // and that zone's first switch leg. First() throws if any of these is missing.
                if (this.IsStairwell && clipboardOptions.ContainsKey(PasteTypes.DeviceLocation) &&
                    (bool)clipboardOptions[PasteTypes.DeviceLocation])
                {
                    Zone zone = ChildControlStationDevices.First().ChildZoneControlUIs.First().AssignedZone;
                    zone.PasteIn(areaParent);
                    zone.GetAssignedSwitchLegs().First().PasteIn(areaParent);
                }
                ChildControlStationDevices.PasteAllIn(clone);
            }
            return clone;
        }

        /// <summary>
        /// Engraving styles are matched by index, so the target needs at least as many styles as
        /// this station.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            for (int index = 0; index < ChildEngravingStyles.Count; index++)
            {
                ChildEngravingStyles[index].CopySingleChildProperty(((ControlStation)target).ChildEngravingStyles[index]);
            }
            ControlStation clone = (ControlStation)target;
            clone.ButtonKitStyle = ButtonKitStyle;
            clone.ColorInfo = ColorInfo;
            clone.UsePicoPedestal = UsePicoPedestal;
            clone.UsePicoCordMount = UsePicoCordMount;
            clone.HasTranslucentCover = HasTranslucentCover;
            clone.ShadeGroupCount = ShadeGroupCount;
            // Assigned through the property setter, so the value goes through SetProperty on the
            // clone.
            clone.CustomFaceplateModelNumber = CustomFaceplateModelNumber;
        }

        /// <summary>
        /// Two stations match only when their devices, engraving styles and the listed scalar
        /// properties are all equal.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            ControlStation clone = (ControlStation)cloneDomainObject;
            if (!this.ChildControlStationDevices.IsCloneOf(clone.ChildControlStationDevices) ||
                !ChildEngravingStyles.IsCloneOf(clone.ChildEngravingStyles) ||
                this.BoxNumber != clone.BoxNumber ||
                this.ButtonKitStyle != clone.ButtonKitStyle ||
                this.ColorInfo != clone.ColorInfo ||
                this.HasTranslucentCover != clone.HasTranslucentCover ||
                this.ShadeGroupCount != clone.ShadeGroupCount ||
                this.CustomFaceplateModelNumber != clone.CustomFaceplateModelNumber)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Second paste pass: runs only for stations that CloneInternal recorded in the clipboard
        /// cache.
        /// </summary>
        internal override void CloneAssociations()
        {
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                if (IsStairwell && ClipboardContext.Instance.Options.ContainsKey(Preferences.PasteTypes.DeviceLocation) && (bool)ClipboardContext.Instance.Options[Preferences.PasteTypes.DeviceLocation])
                {
                    // For stairwells, each zone's switch legs link their associations before the
                    // zone itself, and both happen before the devices.
                    foreach (ZoneControlUI zoneControlUi in ChildControlStationDevices.SelectMany(csd => csd.ChildZoneControlUIs))
                    {
                        Zone toZone = zoneControlUi.AssignedZone;
                        foreach (SwitchLeg toSwitchLeg in toZone.GetAssignedSwitchLegs())
                        {
                            toSwitchLeg.CloneAssociations();
                        }
                        toZone.CloneAssociations();
                    }
                }
                ChildControlStationDevices.CloneAssociations();
            }
        }

        /// <summary>
        /// The comparison is delegated entirely to the device collection's preference-based check;
        /// station-level properties are not compared.
        /// </summary>
        public bool IsCloneOfBasedOnPreference(DomainObjectBase target)
        {
            ControlStation clone = target as ControlStation;
            return this.ChildControlStationDevices.IsCloneOfBasedOnPreference(clone.ChildControlStationDevices);
        }

        #endregion
        /// <summary>
        /// True when any child device has the QSSlider device class.
        /// </summary>
        public bool HasQSSliderDevice
        {
            get
            {
                return ChildControlStationDevices.Any(t => t.DeviceClassType == DeviceClassType.QSSlider);
            }
        }
    }
}
