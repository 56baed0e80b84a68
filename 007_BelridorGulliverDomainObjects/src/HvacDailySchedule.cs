/*
 * Represents one weekly heating and cooling schedule of an HVAC zone: the weekdays it covers,
 * whether it is enabled, and its setpoint events, which are held in a lazily fetched child list.
 * New schedules come from Create, which builds one event per entry of the zone's event info list.
 * Stored schedules come from FetchInternal, which returns a cached instance or builds one from a
 * data reader or an ID query, and that instance then registers itself in the cache. Every property
 * change passes through SetPropertyInternal. There, adding days takes those days away from the
 * zone's other enabled schedules, and enabling a schedule renames and resets it. WriteProperties
 * supplies the values the save path stores, including component numbers derived from the zone's
 * communications master device.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using System;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.DomainObjects.Commands;
    using System.Collections.ObjectModel;
    using Belridor.Gulliver.Infrastructure.Utilities;

    /// <summary>Defines the <see cref="HvacDailySchedule" />.</summary>
    public class HvacDailySchedule : ProjectDomainObjectBase, IComponent
    {
        /// <summary>Defines the daysAssignedTo.</summary>
        private DayOfWeekTypes daysAssignedTo;

        /// <summary>Defines the scheduleEnabled.</summary>
        private bool scheduleEnabled;

        /// <summary>Defines the childHvacScheduleEvents.</summary>
        private HvacScheduleEventList childHvacScheduleEvents;

        /// <summary>Initializes static members of the <see cref="HvacDailySchedule" /> class.</summary>
        static HvacDailySchedule()
        {
            // Runs once, before the class is first used, and registers the Name property with
            // UniqueName for this type under the localized property-name key.
            UniqueName.Create(typeof(HvacDailySchedule), "Name", I18NStringKey.CommonModel_Name_PropertyName);
        }

        /// <summary>Initializes a new instance of the <see cref="HvacDailySchedule" /> class.</summary>
        private HvacDailySchedule()
        {
            // Used only by FetchInternal; the instance holds nothing but its object type until
            // InitializeFromDatabase fills it, directly or through DBFetch.
            ObjectType = ObjectType.HvacDailySchedule;
        }

        /// <summary>Initializes a new instance of the <see cref="HvacDailySchedule" /> class.</summary>
        /// <param name="name">The name<see cref="string" />.</param>
        /// <param name="belridorParent">The belridorParent<see cref="HVACZone" />.</param>
        private HvacDailySchedule(string name, HVACZone belridorParent) : base(ObjectType.HvacDailySchedule, name, belridorParent)
        {
            // A new schedule gets one setpoint event per entry in the zone's
            // HvacScheduleEventInfoList, in that list's order; reading ChildHvacScheduleEvents
            // here creates and fetches the lazy event list first.
            foreach (HvacScheduleEventInfo hvacScheduleEventInfo_loopVariable in belridorParent.HvacScheduleEventInfoList)
            {
                ChildHvacScheduleEvents.AddNew(hvacScheduleEventInfo_loopVariable);
            }
        }

        /// <summary>Gets a value indicating whether DoesSupportHalfDegreeCelsius.</summary>
        public bool DoesSupportHalfDegreeCelsius { get => (BelridorParent as HVACZone).DoesSupportHalfDegreeCelsius; }

        /// <summary>
        /// Marks changes that come from a sync. While it is set, enabling the schedule skips the
        /// rename, the day and event reset and the zone rearrangement. Within SetPropertyInternal
        /// only a ScheduleEnabled change clears it; the DaysAssignedTo branch neither reads nor
        /// clears it.
        /// </summary>
        public bool IsUpdatingThroughSync { get; set; }

        /// <summary>Gets or sets the DaysAssignedTo.</summary>
        public DayOfWeekTypes DaysAssignedTo
        {
            get
            {
                return daysAssignedTo;
            }

            set
            {
                // Writes are handed to SetProperty by property name; the field itself is assigned
                // only in SetPropertyInternal and InitializeFromDatabase.
                SetProperty("DaysAssignedTo", value);
            }
        }

        /// <summary>Gets or sets a value indicating whether ScheduleEnabled.</summary>
        public bool ScheduleEnabled
        {
            get
            {
                return scheduleEnabled;
            }

            set
            {
                SetProperty("ScheduleEnabled", value);
            }
        }

        /// <summary>Gets the <see cref="HvacScheduleEventList" />.</summary>
        private HvacScheduleEventList ChildHvacScheduleEvents
        {
            get
            {
                // Created and fetched on first access, so any member that touches events (the
                // constructor, cloning, copying, deleting) triggers the fetch.
                if (childHvacScheduleEvents == null)
                {
                    childHvacScheduleEvents = new HvacScheduleEventList(this, "ChildHvacScheduleEvents");
                    childHvacScheduleEvents.Fetch();
                }

                return childHvacScheduleEvents;
            }
        }

        /// <summary>The FetchInternal.</summary>
        /// <param name="id">The id<see cref="uint" />.</param>
        /// <param name="reader">The reader<see cref="IBelridorDataReader" />.</param>
        /// <returns>The <see cref="HvacDailySchedule" />.</returns>
        private static HvacDailySchedule FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A schedule queued for deletion is reported as absent by returning null, so it is
            // neither taken from the cache nor rebuilt from the database.
            if (DeleteManager.IsContained(ObjectType.HvacDailySchedule, id))
            {
                return null;
            }

            // A cached instance wins over the reader: when this ID is already cached, the values
            // in the reader's current row are not applied.
            HvacDailySchedule obj = Cache.GetCache().Get(ObjectType.HvacDailySchedule, id) as HvacDailySchedule;

            if (obj == null)
            {
                obj = new HvacDailySchedule();
                // With no reader the row is queried by ID. If that query returns no row, the
                // object stays empty and is not cached, because only InitializeFromDatabase adds
                // to the cache.
                if (reader == null)
                {
                    obj.DBFetch(id);
                }
                else
                {
                    obj.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(obj);
        }

        /// <summary>The Create.</summary>
        /// <param name="name">The name<see cref="string" />.</param>
        /// <param name="belridorParent">The belridorParent<see cref="HVACZone" />.</param>
        /// <returns>The <see cref="HvacDailySchedule" />.</returns>
        internal static HvacDailySchedule Create(string name, HVACZone belridorParent)
        {
            return new HvacDailySchedule(name, belridorParent);
        }

        /// <summary>The CreateNewIfNotInCacheElseReturnCachedVersion.</summary>
        /// <param name="reader">The reader<see cref="IBelridorDataReader" />.</param>
        /// <returns>The <see cref="HvacDailySchedule" />.</returns>
        internal static HvacDailySchedule CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Only the ID column is read here, so the cache and delete checks happen before the
            // rest of the row is used.
            return FetchInternal(GetHvacDailyScheduleIdFromReader(reader), reader);
        }

        /// <summary>The Fetch.</summary>
        /// <param name="id">The id<see cref="uint" />.</param>
        /// <returns>The <see cref="HvacDailySchedule" />.</returns>
        public static HvacDailySchedule Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>The GetHvacDailyScheduleIdFromReader.</summary>
        /// <param name="reader">The reader<see cref="IBelridorDataReader" />.</param>
        /// <returns>The <see cref="uint" />.</returns>
        public static uint GetHvacDailyScheduleIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("HvacDailyScheduleID");
        }

        /// <summary>The DBFetch.</summary>
        /// <param name="id">The id<see cref="uint" />.</param>
        protected void DBFetch(uint id)
        {
            // Runs sel_HvacDailySchedule with the ID and uses only the first row; the provider is
            // disposed when the block ends.
            using (IDBProvider idbProvider = DataAccessManager.NewProjectProvider("sel_HvacDailySchedule"))
            {
                idbProvider.Add("@InpHvacDailyScheduleID", id);

                IBelridorDataReader reader = idbProvider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>The InitializeFromDatabase.</summary>
        /// <param name="reader">The reader<see cref="IBelridorDataReader" />.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are assigned directly. Because SetProperty is
            // bypassed, loading neither runs business rules nor raises change notifications nor
            // marks the object dirty.
            SuppressEvent = true;

            id = GetHvacDailyScheduleIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32(DomainObjectBase.WhereUsedIdKey);

            templateID = (uint)reader.GetUInt32(DomainObjectBase.TemplateIDKey);
            templateUsedID = (uint)reader.GetUInt32(DomainObjectBase.TemplateUsedIDKey);
            templateReferenceID = (uint)reader.GetUInt32(DomainObjectBase.TemplateReferenceIDKey);
            templateInstanceNumber = (uint)reader.GetUInt32(DomainObjectBase.TemplateInstanceNumberKey);

            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString(DomainObjectBase.NameKey);
            databaseRevision = reader.GetNotNullUInt16(DomainObjectBase.DatabaseRevisionKey);
            sortOrder = reader.GetNotNullInt32(DomainObjectBase.SortOrderKey);
            // The stored byte is cast straight to DayOfWeekTypes, the same byte form that
            // WriteProperties writes.
            daysAssignedTo = (DayOfWeekTypes)reader.GetByte(ModelObjectBase.DaysAssignedToKey);
            scheduleEnabled = reader.GetBool(ModelObjectBase.ScheduleEnabledKey);
            ObjectType parent_type = (ObjectType)reader.GetNotNullUInt16(DomainObjectBase.ParentTypeKey);

            // load parent
            if (parent_type == ObjectType.HVACZone || parent_type == ObjectType.HVACMultipleModeZone)
            {
                // The parent is held as a lazy reference by ID and is fetched through Domain.Fetch
                // on first use. Any parent type other than the two zone types throws before
                // MarkOld and caching, so such a row never becomes a cached object.
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(DomainObjectBase.ParentIDKey), Domain.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.BelridorFramework_SetParent_ObjectTypeOfJunction, parent_type, ObjectType);
            }

            // The object is marked old after its fields are set, so the loaded state counts as
            // saved. It is cached last, so later fetches of this ID return this instance instead
            // of reading again.
            MarkOld();

            Cache.GetCache().Add(this);

            SuppressEvent = false;
        }

        /// <summary>The DeleteDescendants.</summary>
        protected override void DeleteDescendants()
        {
            // Deleting a schedule deletes all its setpoint events too, fetching the event list
            // first if it has not been loaded.
            ChildHvacScheduleEvents.DeleteAll();
        }

        /// <summary>The IsCloneOfInternal.</summary>
        /// <param name="cloneDomainObject">The cloneDomainObject<see cref="DomainObjectBase" />.</param>
        /// <returns>The <see cref="bool" />.</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // The cast throws InvalidCastException if the other object is not an
            // HvacDailySchedule. Two schedules count as clones only when enablement, name, days
            // and event lists all match.
            HvacDailySchedule cloneHvacDailySchedule = (HvacDailySchedule)cloneDomainObject;

            if (ScheduleEnabled != cloneHvacDailySchedule.ScheduleEnabled ||
                Name != cloneHvacDailySchedule.Name ||
                DaysAssignedTo != cloneHvacDailySchedule.DaysAssignedTo ||
                ChildHvacScheduleEvents.IsCloneOf(cloneHvacDailySchedule.ChildHvacScheduleEvents) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>The CopySingleChildPropertyInternal.</summary>
        /// <param name="target">The target<see cref="DomainObjectBase" />.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            HvacDailySchedule targetHvacDailySchedule = (HvacDailySchedule)target;

            // ScheduleEnabled is copied first. When this switches the target on outside a sync,
            // SetPropertyInternal renames the target and clears its days, and the next two lines
            // then overwrite both with the source values. Because the days are copied through the
            // setter, those days are also taken from the target's other enabled schedules.
            targetHvacDailySchedule.ScheduleEnabled = ScheduleEnabled;
            targetHvacDailySchedule.Name = Name;
            targetHvacDailySchedule.DaysAssignedTo = DaysAssignedTo;
            ChildHvacScheduleEvents.CopyChildrenProperties(targetHvacDailySchedule.ChildHvacScheduleEvents);
        }

        /// <summary>The SetPropertyInternal.</summary>
        /// <param name="propertyName">The propertyName<see cref="string" />.</param>
        /// <param name="propertyValue">The propertyValue<see cref="object" />.</param>
        /// <returns>The <see cref="object" />.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules see the proposed value before any branch runs. The value returned is
            // the old one, or whatever the base class returns for other properties.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object result;

            switch (propertyName)
            {
                case "DaysAssignedTo":
                    result = DaysAssignedTo;
                    if (daysAssignedTo != (DayOfWeekTypes)propertyValue)
                    {
                        DayOfWeekTypes newDayOfWeekTypes = (DayOfWeekTypes)Enum.ToObject(typeof(DayOfWeekTypes), propertyValue);
                        DayOfWeekTypes oldDayOfWeekTypes = daysAssignedTo;
                        // The XOR gives every day whose membership changed, both added and
                        // dropped; ANDing with the new set leaves only the added days. Example:
                        // old {A, B} and new {B, C} give changed {A, C} and added {C}.
                        DayOfWeekTypes removedDaysOfWeekTypes = (newDayOfWeekTypes ^ oldDayOfWeekTypes);
                        if ((removedDaysOfWeekTypes & newDayOfWeekTypes) != DayOfWeekTypes.None)
                        {
                            // Only when days are added, each enabled schedule of the zone that
                            // shares a day with the new set drops the changed days it holds;
                            // disabled schedules keep theirs. Continuing the example, an enabled
                            // sibling with {C, D} drops C and keeps D. The sibling's own setter
                            // then runs with old {C, D} and new {D}, which adds nothing, so the
                            // change goes no further.
                            foreach (HvacDailySchedule hvacDailySchedule_loopVariable in (BelridorParent as HVACZone).GetChildHvacDailySchedules())
                            {
                                if (hvacDailySchedule_loopVariable.ScheduleEnabled &&
                                    ((hvacDailySchedule_loopVariable.DaysAssignedTo & newDayOfWeekTypes) != DayOfWeekTypes.None))
                                {
                                    DayOfWeekTypes commonDays = hvacDailySchedule_loopVariable.DaysAssignedTo & removedDaysOfWeekTypes;
                                    hvacDailySchedule_loopVariable.DaysAssignedTo ^= commonDays;
                                }
                            }
                        }

                        // The field is set only after the siblings are adjusted, followed by a
                        // single notification that also marks this schedule dirty.
                        daysAssignedTo = (DayOfWeekTypes)propertyValue;
                        RaisePropertyChangeAndMarkDirty("DaysAssignedTo");
                    }

                    break;

                case "ScheduleEnabled":
                    result = ScheduleEnabled;
                    if (scheduleEnabled != (bool)propertyValue)
                    {
                        HVACZone hvacZoneParent = BelridorParent as HVACZone;
                        if ((bool)propertyValue == true)
                        {
                            // Outside a sync, enabling starts a fresh schedule. It asks the zone
                            // for a new name while the schedule is still disabled, clears its days
                            // (which adds none, so no other schedule changes) and resets each
                            // event with true.
                            if (IsUpdatingThroughSync == false)
                            {
                                Name = hvacZoneParent.GetNextHvacScheduleName(true);
                                DaysAssignedTo = DayOfWeekTypes.None;
                                foreach (HvacScheduleEvent childHvacScheduleEvent_loopVariable in ObservableHvacScheduleEvents)
                                {
                                    childHvacScheduleEvent_loopVariable.ResetToAdjustedDefaults(true);
                                }
                            }

                            scheduleEnabled = true;
                        }
                        else
                        {
                            scheduleEnabled = false;
                        }

                        // Raised for both directions. Outside a sync the zone then rearranges its
                        // schedules, and the sync flag is cleared here whatever its value was.
                        RaisePropertyChangeAndMarkDirty("ScheduleEnabled");
                        if (IsUpdatingThroughSync == false)
                        {
                            hvacZoneParent.RearrangeChildHvacDailySchedules();
                        }

                        IsUpdatingThroughSync = false;
                    }

                    break;

                default:
                    // Other properties, such as Name, go to the base class.
                    result = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return result;
        }

        /// <summary>The CanBeDeletedExternally.</summary>
        /// <returns>The <see cref="bool" />.</returns>
        public override bool CanBeDeletedExternally()
        {
            // External deletion of a schedule is always refused.
            return false;
        }

        /// <summary>The AdjustSetpointsToIntegerValueInternal.</summary>
        internal void AdjustSetpointsToIntegerValueInternal()
        {
            // Adjusts each event in turn, directly and without a command.
            foreach (HvacScheduleEvent item in ObservableHvacScheduleEvents)
            {
                item.AdjustSetpointsToIntegerValueInternal();
            }
        }

        /// <summary>The AdjustSetpointsToIntegerValue.</summary>
        public void AdjustSetpointsToIntegerValue()
        {
           // The public entry point wraps the adjustment in a command object and executes it at
           // once.
           ICommand adjustSetpointsToIntegerValueCommand =  new AdjustSetpointsToIntegerValueCommand(this);
           adjustSetpointsToIntegerValueCommand.Execute();
        }

        public void SyncHomeOwnerEdits(object updatedValue)
        {
            // The flag is set before the days are assigned, so the change counts as a sync.
            // Enum.ToObject accepts the value as an integral number or a boxed DayOfWeekTypes.
            IsUpdatingThroughSync = true;
            DaysAssignedTo = (DayOfWeekTypes)Enum.ToObject(typeof(DayOfWeekTypes), updatedValue);
        }

        /// <summary>The GetChildHvacScheduleEvents.</summary>
        /// <returns>The <see cref="ReadOnlyCollection{HvacScheduleEvent}" />.</returns>
        public ReadOnlyCollection<HvacScheduleEvent> GetChildHvacScheduleEvents()
        {
            // Returns a read-only view of the events, fetching them on first use.
            return ChildHvacScheduleEvents.GetContents();
        }

        /// <summary>Gets the ObservableHvacScheduleEvents.</summary>
        public BelridorObservableReadOnlyCollection<HvacScheduleEvent> ObservableHvacScheduleEvents
        {
            get { return ChildHvacScheduleEvents.GetObservableContents(); }
        }

        /// <summary>The WriteProperties.</summary>
        /// <param name="writer">The writer<see cref="IWriter" />.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The ID is written even for a deleted schedule; every other value is written only
            // when the schedule is not deleted.
            writer.Write(SpParameterNames.Id, this.Id);

            if (IsDeleted == false)
            {
                writer.Write(SpParameterNames.WhereUsedId, this.GetWhereUsedId());

                // Template IDs are refreshed from the parent before they are written.
                SetTemplateIDBasedOnParent();

                writer.Write(SpParameterNames.TemplateID, this.TemplateID);
                writer.Write(SpParameterNames.TemplateUsedID, this.TemplateUsedID);
                writer.Write(SpParameterNames.TemplateReferenceID, this.TemplateReferenceID);
                writer.Write(SpParameterNames.TemplateInstanceNumber, this.TemplateInstanceNumber);
                writer.Write(SpParameterNames.ObjectType, (ushort)ObjectType);
                writer.Write(SpParameterNames.ParentID, BelridorParent.Id);
                writer.Write(SpParameterNames.ParentType, (ushort)BelridorParent.ObjectType);
                ushort designRevision = 1;
                
                writer.Write(SpParameterNames.DesignRevision, designRevision);
                writer.Write(SpParameterNames.DatabaseRevision, DatabaseRevision);
                writer.Write(SpParameterNames.SortOrder, SortOrder);
                // Both component numbers depend on CommunicationsMasterDevice. They are 0 when the
                // zone has no qualifying controller, and in that case the device ID below is
                // written as null.
                writer.Write(SpParameterNames.ComponentNumbr, this.CalculateComponentNumber());
                writer.Write(SpParameterNames.ComponentNumberInCommunicationsMaster, this.CalculateComponentNumberInCommunicationsMaster());

                if (CommunicationsMasterDevice != null)
                {
                    writer.Write(SpParameterNames.CommunicationsMasterDeviceID, this.CommunicationsMasterDevice.Id);
                }
                else
                {
                    writer.Write(SpParameterNames.CommunicationsMasterDeviceID, (uint?)null);
                }

                writer.Write(SpParameterNames.Name, Name);
                // Days are stored as the byte of the enum bits, which InitializeFromDatabase reads
                // back.
                writer.Write(SpParameterNames.DaysAssignedTo, (byte)DaysAssignedTo);
                writer.Write(SpParameterNames.ScheduleEnabled, ScheduleEnabled);
            }
        }

        /// <summary>The LoadAllObjectsFromDB.</summary>
        /// <param name="reader">The reader<see cref="IBelridorDataReader" />.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader throws at once. Otherwise every row of every result set is loaded;
            // each object lands in the cache and the returned instances are discarded.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.BelridorFramework_InteralArgumentNullExceptionFormat, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    HvacDailySchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>The UpdateThroughSync.</summary>
        /// <returns>The <see cref="DisposableHandle" />.</returns>
        public DisposableHandle UpdateThroughSync()
        {
            // Sets the sync flag now and returns a handle built from a setter for the flag
            // together with the value false.
            IsUpdatingThroughSync = true;
            return DisposableHandle.Create(value => IsUpdatingThroughSync = value, false);
        }

        /// <summary>Gets the CommunicationsMasterDevice.</summary>
        public DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                // Stays null unless the zone has an assigned switch leg. Only the first leg is
                // checked: its controller must exist and its parent must not be flagged by
                // IsHVACZoneControllerAssignedToFakeBACNet, and then that parent becomes the
                // master device.
                DomainDeviceBase communicationsMasterDevice = null;

                HVACZone hvacZone = BelridorParent as HVACZone;

                if (hvacZone.GetAssignedSwitchLegs().Any())
                {
                    ZonableControllerBase zonableController = hvacZone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo;

                    if (zonableController != null && IsHVACZoneControllerAssignedToFakeBACNet(zonableController.BelridorParent) == false)
                    {
                        communicationsMasterDevice = zonableController.BelridorParent as DomainDeviceBase;
                    }
                }

                return communicationsMasterDevice;
            }
        }

        /// <summary>The CalculateComponentNumer.</summary>
        /// <returns>The <see cref="ushort" />.</returns>
        public ushort CalculateComponentNumber()
        {
            ushort componentNumber = 0;

            if (CommunicationsMasterDevice != null)
            {
                // Offsets the zone's first daily-schedule component number by SortOrder, so 40
                // with sort order 2 gives 42. The int sum is cast to ushort, which wraps above
                // 65535 in an unchecked context.
                componentNumber = (ushort)((BelridorParent as HVACZone).HvacScheduleEventComponentInfo.ComponentNumberOfFirstDailySchedule + SortOrder);
            }

            return componentNumber;
        }

        /// <summary>The CalculateComponentNumberInCommunicationsMaster.</summary>
        /// <returns>The <see cref="ushort" />.</returns>
        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            // A deleted schedule reports 0 instead of a computed number.
            if (IsDeleted == true)
            {
                return 0;                
            }

            return CalculateComponentNumber();
        }

        /// <summary>The SetParent.</summary>
        /// <param name="parentObjectType">The parentObjectType<see cref="ObjectType" />.</param>
        /// <param name="parentID">The parentID<see cref="uint?" />.</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Same parent-type check as when loading, but here the lazy reference fetches through
            // Zone.Fetch and the ID may be null.
            if (parentObjectType == ObjectType.HVACZone || parentObjectType == ObjectType.HVACMultipleModeZone)
            {
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Zone.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.BelridorFramework_SetParent_ObjectTypeOfJunction, parentObjectType, ObjectType);
            }
        }

        /// <summary>The LoadChildInternal.</summary>
        /// <param name="child">The child<see cref="DomainObjectBase" />.</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Only setpoint events can be loaded as children; any other type throws.
            if (child.ObjectType == ObjectType.HvacScheduleEvent)
            {
                ChildHvacScheduleEvents.LoadItem((HvacScheduleEvent)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.BelridorFramework_CannotHaveTypeToLoadAsChild, typeof(Domain).ToString());
            }
        }

        private bool IsHVACZoneControllerAssignedToFakeBACNet(DomainObjectBase device)
        {
            // True only for an enclosure device whose type is flagged by
            // IsFakeBacnetHvacController; any other device, or null, gives false.
            EnclosureDevice enclosureDevice = device as EnclosureDevice;
            return enclosureDevice != null && enclosureDevice.EnclosureDeviceType.IsFakeBacnetHvacController();
        }
    }
}
