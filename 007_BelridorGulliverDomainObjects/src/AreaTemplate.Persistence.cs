/*
 * Defines a project-level room template that stores lighting, shade, temperature and feature
 * settings and links the rooms that use it. A template is rebuilt from a database row in
 * InitializeFromDatabase and written back field by field in WriteProperties. Linking or unlinking
 * rooms runs through commands that reach AssignItemInternal and UnassignItemInternal. Adding or
 * removing a feature setting also adds or removes its matching pair of scheduled events. A shared
 * room-type label and a per-template postfix are recomputed from the project's template order
 * whenever that order or the room type changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.ComponentModel;
using System.Text.Json.Nodes;
using System.Text;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;

using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
    public partial class AreaTemplate : ProjectDomainObjectBase, IAssociationObject<AreaTemplate, Area>, IAssociationObject<AreaTemplate, SpaceType>
    {
        /// <summary>
        /// These overloads add child objects by passing the caller's arguments straight to the
        /// child collections. They differ only in whether the event gets a name, a position, or
        /// both.
        /// </summary>
        internal DomainObjectBase AddNewTimeClockEventTemplateInternal(TimeClockEventCommandType commandType, string name)
        {
            return this.ChildTimeClockEventTemplates.AddNew(commandType, name);
        }

        internal DomainObjectBase AddNewTimeClockEventTemplateInternal(TimeClockEventCommandType commandType, int index)
        {
            return this.ChildTimeClockEventTemplates.InsertNew(commandType, index);
        }
        
        internal DomainObjectBase AddNewTimeClockEventTemplateInternal(TimeClockEventCommandType commandType, int index, string name)
        {
            return this.ChildTimeClockEventTemplates.InsertNew(commandType, index, name);
        }

        internal DomainObjectBase AddNewManualControlTemplateSettingInternal(ManualControlType manualControlType, AreaControlFunctionType functionType)
        {
            return this.ChildManualControlTemplateSettings.AddNew(manualControlType, functionType);
        }

        internal DomainObjectBase AddNewManualControlTemplateSettingInternal(ManualControlType manualControlType, StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo)
        {
            return this.ChildManualControlTemplateSettings.AddNew(manualControlType, standAloneQSTemplateButtonGroupInfo);
        }

        internal DomainObjectBase AddNewSecuredAccessTemplateSettingInternal(StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo)
        {
            return this.ChildSecuredAccessTemplateSettings.AddNew(standAloneQSTemplateButtonGroupInfo);
        }
        
        /// <summary>
        /// Only Project and Area parents are handled, and each is wrapped in a lazy reference that
        /// fetches the parent by id when it is first used. Any other parent type leaves the parent
        /// reference untouched.
        /// </summary>
        private void SetParent(uint parentId, ObjectType parentType)
        {
            switch(parentType)
            {
                case ObjectType.Project:
                    this.belridorParent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, (ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod)Project.Fetch);
                    break;
                case ObjectType.Area:
                    this.belridorParent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, (ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod)Area.Fetch);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Only Area children are accepted; any other object type throws. The change notification
        /// lets bound views update, since removing the last room can flip the unapplied-and-empty
        /// state.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.Area)
            {
                this.AssociatedAreas.RemoveItem((Area)child);
                OnPropertyChanged("IsUnappliedAndEmptyAreaTemplate");
                return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey._ArgumentWithLocationMessageProcessingError_Exception, typeof(AreaTemplate).ToString());
        }

        /// <summary>
        /// Only Area children are accepted; any other object type throws.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.Area)
            {
                Area area = (Area)child;
                // This state is read before the area is added, because adding it changes the
                // result. If the template was unapplied and empty, it is then filled from the
                // first area it receives.
                bool isUnappliedAndEmptyTemplateBeforeAssigning = this.IsUnappliedAndEmptyAreaTemplate;
                this.AssociatedAreas.AddItem(area);
                if (isUnappliedAndEmptyTemplateBeforeAssigning == true)
                    GeneratePropertiesFromAssignedArea();
                // Immediately validate so alerts show up immediately.
                ((Area)child).ValidateAssignedTemplate();
                OnPropertyChanged("IsUnappliedAndEmptyAreaTemplate");
                return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey._ArgumentWithLocationMessageProcessingError_Exception, typeof(AreaTemplate).ToString());
        }
        

        public override void CompileProcessorsToTransferTo()
        {
            // The template registers only its own id for transfer; its children are not added
            // here.
            ObjectToProcessorMap.Add(Id);
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are filled from the row, so a load does not
            // raise change notifications or look like an edit. They are turned back on near the
            // end.
            this.SuppressEvent = true;
            this.id = reader.GetUInt32("AreaTemplateID").Value;
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.lightsType = (LightsType)reader.GetByte("LightType");
            this.autoOnTemplateType = (AreaTemplateType)reader.GetByte("AutoOnFunctionType");
            this.autoOffTemplateType = (AreaTemplateType)reader.GetByte("AutoOffFunctionType");
            this.shadesType = (ShadesType)reader.GetByte("ShadeType");
            uint parentId = reader.GetUInt32("ParentID").Value;
            ObjectType parentType = (ObjectType)reader.GetByte("ParentType");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // The parent is stored as a lazy reference, so the project or area is not fetched
            // during this load.
            SetParent(parentId, parentType);
            this.quantumFunctions = (QuantumFunctionType)reader.GetNotNullUInt16("QuantumFunctions");
            this.additionalFunctions = (AdditionalFunctionType)reader.GetNotNullUInt32("AdditionalFunctions");
            this.notes = reader.GetString("Notes");
            MarkOld();
            // The template is put in the cache before the generating area is touched below. Any
            // lookup of this id made during those calls can then find this instance.
            Cache.GetCache().Add(this);

            // A template made automatically from an area asks that area to load its generated
            // templates, unless the area is missing or deleted.
            uint? autoGeneratedFrom = reader.GetUInt32("AutoGeneratedFrom");
            if (autoGeneratedFrom.HasValue)
            {
                Area generationArea = Area.Fetch(autoGeneratedFrom.Value);
                if (generationArea != null && !generationArea.IsDeleted)
                {
                    generationArea.GetGeneratedAreaTemplates();
                }
            }

            this.isTemperatureEnabled = reader.GetBool("IsTemperatureEnabled");
            this.isEquipmentRoom = reader.GetBool("IsEquipmentRoom");
            this.isManualShadesEnabled = reader.GetBool("IsManualShadesEnabled");
            this.isDraperyShadesEnabled = reader.GetBool("IsDraperyShadesEnabled");
            this.autoControlShadeTemplateType = (AreaTemplateType)reader.GetByte("AutoControlShadeTemplateType");
            this.autoControlTemperatureTemplateType = (AreaTemplateType)reader.GetByte("AutoControlTemperatureTemplateType");
            uint? associatedSpaceTypeId = reader.GetUInt32("SpaceTypeId");
            if (associatedSpaceTypeId.HasValue)
            {
                this.associatedSpaceType = new ReferenceLazyLoad<uint, ObjectType, SpaceType>(associatedSpaceTypeId.Value, (ReferenceLazyLoad<uint, ObjectType, SpaceType>.TypeFetchMethod)SpaceType.Fetch);
            }

            // A room type is rebuilt only when a colour info id is stored. It comes from the
            // shared collection using the stored name and the upper-cased label, and the template
            // listens for its changes. With no colour id, the room type is always RoomType.None,
            // whatever name was stored.
            ushort? ColorInfoId = reader.GetUInt16("TemplateColorInfoID");
            if (ColorInfoId.HasValue)
            {
                this.roomType = RoomTypeCollection.GetCollection().GetRoomType(reader.GetString("RoomType"), reader.GetString("TemplateLabel").ToUpper(), AreaTemplateColorInfo.Fetch(ColorInfoId.Value));
                this.roomType.PropertyChanged += new PropertyChangedEventHandler(roomType_PropertyChanged);
            }
            else
            {
                this.roomType = RoomType.None;
            }

            // This is marked old a second time because the steps after the first call can touch
            // this object.
            MarkOld();
            this.SuppressEvent = false;
            // The room list is created last, with events back on. It fills itself on demand
            // through FetchAssignedAreasForThisAreaTemplate.
            CreateAssociatedAreaList();
        }

        protected override void DeleteDescendants()
        {
            // Every child list and single-child setting is emptied, so deleting the template
            // leaves no scheduled events, control settings or feature settings behind.
            this.ChildTimeClockEventTemplates.DeleteAll();
            this.ChildManualControlTemplateSettings.DeleteAll();
            this.ChildSecuredAccessTemplateSettings.DeleteAll();
            this.OccupancySettingsSingleChild.Clear();
            this.AfterHoursSettingsSingleChild.Clear();
            this.DaylightHarvestSettingsSingleChild.Clear();
            this.HyperionSettingsSingleChild.Clear();
            this.NLOTemplateSettingsSingleChild.Clear();
            this.GuestPresenceDetectionTemplateSingleChild.Clear();
        }

        protected override void DeleteInternal()
        {
            if (this.IsTemplate == true)
            {
                List<Area> allAssociatedAreas = this.GetAssignedAreas().ToList();
                foreach (Area area in allAssociatedAreas)
                {
                    area.AddNewAreaTemplateAndAutoGenerate();
                }
            }

            // Handlers added by the AddNew methods are removed here so deleted settings stop
            // forwarding changes to this template.
            if (this.HyperionSettingsSingleChild.Value != null)
            {
                this.HyperionSettingsSingleChild.Value.PropertyChanged -= TemplateSettings_PropertyChanged;
            }
            if (this.OccupancySettingsSingleChild.Value != null)
            {
                this.OccupancySettingsSingleChild.Value.PropertyChanged -= TemplateSettings_PropertyChanged;
            }
            if (this.GuestPresenceDetectionTemplateSingleChild.Value != null)
            {
                this.GuestPresenceDetectionTemplateSingleChild.Value.PropertyChanged -= TemplateSettings_PropertyChanged;
            }

            // The room-type field is cleared before the project-wide check. The shared room type
            // is then dropped from the collection only if no template still reports it. Templates
            // still using it have their labels recalculated, because the counts and positions
            // behind those labels have changed.
            if (this.roomType != null)
            {
                this.roomType.PropertyChanged -= new PropertyChangedEventHandler(roomType_PropertyChanged);
                RoomType oldRoomType = this.roomType;
                this.roomType = null;
                ReadOnlyCollection<AreaTemplate> areaTemplates = Project.Fetch().GetAreaTemplates();
                if (!areaTemplates.Any(x => x.RoomType == oldRoomType))
                {
                    RoomTypeCollection.GetCollection().RoomTypes.Remove(oldRoomType);
                }
                areaTemplates.Where(areaTemplate => areaTemplate.RoomType == oldRoomType).ForEach(areaTemplate => {
                    areaTemplate.ReCalculateLabel();
                });
            }
            base.DeleteInternal();
        }

        /// <summary>
        /// Reads every row of every result set. Cached templates are reused rather than built
        /// again. When the cache is set to load runtime objects, each template's runtime object is
        /// read once so it gets built now.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey._ArgumentIsNullMessageProcessingError_Exception, "reader");

            // A do-while is used so the first result set is read before NextResult is asked for
            // another one.
            do
            {
                while (reader.Read())
                {
                    AreaTemplate areaTemplate = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (Cache.GetCache().LoadRuntimeDomainObjects == true)
                    {
                        _ = areaTemplate.RuntimeDomainObject;
                    }
                }
            } while (reader.NextResult());
        }

        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            // A deleted template writes only its id; every other field is skipped.
            if (this.IsDeleted != true)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // The template ids are refreshed from the current parent just before they are
                // written, so the output matches where the template now sits.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("Name", this.Name);
                // The design revision is always written as 1, whatever the template holds.
                ushort designRevision = (ushort)1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", (int?)this.SortOrder);
                writer.Write("LightsType", (byte)this.LightsType);
                writer.Write("AutoOnTemplateType", (byte)this.AutoOnTemplateType);
                writer.Write("AutoOffTemplateType", (byte)this.AutoOffTemplateType);
                writer.Write("ShadesType", (byte)this.ShadesType);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("QuantumFunctions", (short)this.QuantumFunctions);
                writer.Write("AdditionalFunctions", (int?)(int)this.AdditionalFunctions);
                writer.Write("Notes", Notes);
                // Optional references are written as an explicit null when absent, so the field is
                // always present in the output.
                if (AutoGeneratedFrom != null)
                {
                    writer.Write("AutoGeneratedFrom", AutoGeneratedFrom.Id);
                }
                else
                {
                    writer.Write("AutoGeneratedFrom", (uint?)null);
                }
                writer.Write("IsTemperatureEnabled", IsTemperatureEnabled);
                writer.Write("IsEquipmentRoom", IsEquipmentRoom);
                writer.Write("IsManualShadesEnabled", IsManualShadesEnabled);
                writer.Write("IsDraperyShadesEnabled", IsDraperyShadesEnabled);
                writer.Write("AutoControlShadeTemplateType", (byte)this.AutoControlShadeTemplateType);
                writer.Write("AutoControlTemperatureTemplateType", (byte)this.AutoControlTemperatureTemplateType);
                if(LazyLoadedAssociatedSpaceType != null)
                {
                    writer.Write("SpaceTypeId", LazyLoadedAssociatedSpaceType.Id);
                }
                else
                {
                    writer.Write("SpaceTypeId", (int?)null);
                }

                // With a room type but no colour info, the colour id is written as null. On
                // reload, InitializeFromDatabase then falls back to RoomType.None even though a
                // name and label were written. With no room type at all, empty strings and a null
                // colour id are written.
                if (RoomType != null)
                {
                    writer.Write("RoomType", RoomType.Name);
                    writer.Write("TemplateLabel", RoomType.Label);
                    if (TemplateColorInfo != null)
                        writer.Write("TemplateColorInfoID", (short)TemplateColorInfo.Id);
                    else
                        writer.Write("TemplateColorInfoID", (ushort?)null);
                }
                else
                {
                    writer.Write("RoomType", string.Empty);
                    writer.Write("TemplateLabel", string.Empty);
                    writer.Write("TemplateColorInfoID", (ushort?)null);
                }
            }
        }

        /// <summary>
        /// The association list is named "AssociatedAreaTemplates". OnBelridorListChanged matches
        /// that exact name to react when rooms are added or removed.
        /// </summary>
        private void CreateAssociatedAreaList()
        {
            this.associatedAreas = new AssociationList<Area, AreaTemplate>(this, "AssociatedAreaTemplates", FetchAssignedAreasForThisAreaTemplate);
        }

        /// <summary>
        /// Loads the rooms linked to this template without leaving it dirty or raising events. Both
        /// flags are saved first and restored at the end. A template that was clean before is
        /// marked clean again, so a lazy load does not count as an edit.
        /// </summary>
        private void FetchAssignedAreasForThisAreaTemplate()
        {
            bool isDirty = false;
            bool suppressEvent = this.SuppressEvent;
            this.SuppressEvent = true;
            isDirty = this.IsDirty;

            // A new template has no saved rows, so the database is queried only for templates
            // already stored. An area id that fetches as null is skipped.
            if (!IsNew)
            {
                using IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AreasInAreaTemplate");
                provider.Add("@InpAreaTemplateID", (uint?)this.Id);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    Area area = Area.Fetch(reader.GetNotNullUInt32("AreaID"));
                    if (area != null) LoadItemInternal(area);
                }
            }
            if (!isDirty) MarkClean();
            this.SuppressEvent = suppressEvent;
        }

        /// <summary>
        /// The base handler runs first, then the work depends on which list changed. A room-list
        /// change refreshes the unapplied-and-empty state. A manual-control change revalidates both
        /// light and shade functions on every assigned room. A secured-access change revalidates
        /// only the secured-access options. Changes to other lists get nothing beyond the base
        /// handling.
        /// </summary>
        internal override void OnBelridorListChanged<C>(ReadOnlyCollection<C> sender, string listName, BelridorListChangedType belridorListChangedType, int index, IDomainObject objectAffected)
        {
            base.OnBelridorListChanged(sender, listName, belridorListChangedType, index, objectAffected);

            if (listName == "AssociatedAreaTemplates")
            {
                OnPropertyChanged("IsUnappliedAndEmptyAreaTemplate");
            }
            else if (listName == "ChildManualControlTemplateSettings")
            {
                ValidateAssignedAreas(AreaItemType.LightFunctions);
                ValidateAssignedAreas(AreaItemType.ShadeFunctions);
                OnPropertyChanged("ChildManualControlTemplateSettings");
            }
            else if (listName == "ChildSecuredAccessTemplateSettings")
            {
                ValidateAssignedAreas(AreaItemType.SecuredAccessOptions);
                OnPropertyChanged("ChildSecuredAccessTemplateSettings");
            }
        }

        /// <summary>
        /// Labels depend on each template's position in the project's list, so a new sort order
        /// triggers a recalculation whenever a room type is set.
        /// </summary>
        protected override void OnSortOrderChanged()
        {
            if (RoomType != null)
                ReCalculateLabel();
        }

        /// <summary>
        /// The label letter comes from counting the distinct other room types that appear earlier
        /// in the project's template order. For example, with templates ordered Kitchen, Bath,
        /// Kitchen, Office, the Office template counts Kitchen and Bath, gets 2 + 1 = 3, and its
        /// room type is labelled C. The label is stored on the shared room type, so every template
        /// of that type shows the label from the latest recalculation.
        /// </summary>
        internal void ReCalculateLabel()
        {
            ReadOnlyCollection<AreaTemplate> areaTemplates = Project.Fetch().GetAreaTemplates();
            var previousTemplateTypesCountForThisRoomType = areaTemplates.Where(x => x.RoomType != this.RoomType && x.RoomType != null && areaTemplates.IndexOf(x) < areaTemplates.IndexOf(this)).GroupBy(item => item.RoomType).Count();

            if (RoomType != null)
            {
                RoomType.Label = toBase26(previousTemplateTypesCountForThisRoomType + 1);
            }

            // The postfix tells apart templates that share a room type. It is null when the type
            // is used once. Otherwise it is the template's 1-based position among same-type
            // templates, so two Kitchen templates get 1 and 2.
            var countOfThisRoomType = (areaTemplates.Where(x => x.RoomType == this.RoomType));
            //If only one template exist for this room type then label post fix should not be appended
            if (countOfThisRoomType.Count() == 1)
            {
                this.labelpostfix = null;
            }
            else
            {
                this.labelpostfix = (uint)(countOfThisRoomType.ToList().IndexOf(this) + 1);
            }
            
            // Room labels are refreshed before the change is announced, so listeners see the
            // updated values.
            UpdateAreaLabels();
            if (RoomType != null)
                RaisePropertyChangeAndMarkDirty("Label");
        }

        /// <summary>
        /// Converts a positive count to letters in spreadsheet-column style: 1 gives A, 26 gives Z,
        /// 27 gives AA and 28 gives AB. Subtracting one before each division makes the letters
        /// start at A instead of leaving a zero digit. Letters are produced lowest first, so the
        /// buffer is reversed at the end.
        /// </summary>
        private string toBase26(int n)
        {
            StringBuilder sb = new StringBuilder();
            char c;
            for (; n > 0; n /= 26)
            {
                n--;
                c = (char)('A' + (n % 26));
                sb.Append(c);
            }
            char[] charArray = sb.ToString().ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// Assign an area to this area template
        /// </summary>
        /// <param name="area">Area that needs to be assigned</param>
        public void AssignArea(Area area)
        {
            AssignItemCommand command = new AssignItemCommand(this, area);
            command.Execute();
        }
        
        /// <summary>
        /// Unassign an area from this area template
        /// </summary>
        /// <param name="area">Area that needs to be unassigned</param>
        public void UnassignArea(Area area)
        {
            // When the area has its own child template, that template is deleted instead of
            // running the unassign command. Either way, the area's validation results are cleared.
            if (area.ChildAreaTemplate != null)
            {
                area.ChildAreaTemplate.Delete();
            }
            else
            {
                UnassignItemCommand command = new UnassignItemCommand(this, area);
                command.Execute();
            }
            area.AreaValidationResult.Clear();
        }

        #region Commands/Actions

        public AfterHourTemplateSetting AddNewAfterHourTemplateSetting()
        {
            // The command returns the template it changed, and the new setting is read back from
            // that object. Each feature setting is added together with its begin and end scheduled
            // events.
            AreaTemplate areaTemplate = (AreaTemplate)new AddNewChildCommand(this, ObjectType.AfterHourTemplateSettings).Execute();
            this.AddNewTimeClockEventTemplate(AreaTemplateType.AfterHours);
            return areaTemplate.AfterHoursSettings;
        }

        public DaylightingTemplateSetting AddNewDaylightingTemplateSetting()
        {
            AreaTemplate areaTemplate = (AreaTemplate)new AddNewChildCommand(this, ObjectType.DaylightingTemplateSettings).Execute();
            this.AddNewTimeClockEventTemplate(AreaTemplateType.DaylightHarvesting);
            return areaTemplate.DaylightHarvestSettings;
        }

        public HyperionTemplateSettings AddNewHyperionTemplateSettings()
        {
            AreaTemplate areaTemplate = (AreaTemplate)new AddNewChildCommand(this, ObjectType.HyperionTemplateSettings).Execute();
            // Hyperion and occupancy settings forward their property changes to this template.
            // RemoveTemplateSettings and DeleteInternal remove these handlers.
            this.HyperionSettingsSingleChild.Value.PropertyChanged += TemplateSettings_PropertyChanged;
            this.AddNewTimeClockEventTemplate(AreaTemplateType.Hyperion);
            return areaTemplate.HyperionTemplateSettings;
        }

        public OccupancyTemplateSetting AddNewOccupancyTemplateSettings()
        {
            AreaTemplate areaTemplate = (AreaTemplate)new AddNewChildCommand(this, ObjectType.OccupancyTemplateSettings).Execute();
            this.OccupancySettingsSingleChild.Value.PropertyChanged += TemplateSettings_PropertyChanged;
            this.AddNewTimeClockEventTemplate(AreaTemplateType.OccVac);
            return areaTemplate.OccupancyTemplateSettings;
        }

        public void AddNewGuestPresenceDetectionTemplateSetting()
        {
            // Guest presence detection is added only once, and it gets no scheduled events. A
            // second call while the setting exists does nothing.
            if (this.GuestPresenceDetectionTemplateSetting == null)
            {
                _ = (AreaTemplate)new AddNewChildCommand(this, ObjectType.GuestPresenceDetectionTemplate).Execute();
                this.GuestPresenceDetectionTemplateSingleChild.Value.PropertyChanged += TemplateSettings_PropertyChanged;
            }
        }

        /// <summary>
        /// Re-raises the child setting's property name on this template, so anything bound to the
        /// template sees changes made inside its feature settings.
        /// </summary>
        private void TemplateSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Each feature type maps to a fixed begin/end pair of scheduled events.
        /// RemoveTemplateSettings deletes the same pair. Types without a case, such as natural
        /// light optimizer, add no events.
        /// </summary>
        private void AddNewTimeClockEventTemplate(AreaTemplateType areaTemplateType)
        {
            switch (areaTemplateType)
            {
                case AreaTemplateType.OccVac:
                    AddNewTimeClockEventTemplate(TimeClockEventCommandType.EnableOccupancy);
                    AddNewTimeClockEventTemplate(TimeClockEventCommandType.DisableOccupancy);
                    break;
                case AreaTemplateType.AfterHours:
                    AddNewTimeClockEventTemplate(TimeClockEventCommandType.GoToBeginAfterHoursState);
                    AddNewTimeClockEventTemplate(TimeClockEventCommandType.GoToEndAfterHoursState);
                    break;
                case AreaTemplateType.DaylightHarvesting:
                    AddNewTimeClockEventTemplate(TimeClockEventCommandType.BeginDaylighting);
                    AddNewTimeClockEventTemplate(TimeClockEventCommandType.EndDaylighting);
                    break;
                case AreaTemplateType.Hyperion:
                    AddNewTimeClockEventTemplate(TimeClockEventCommandType.StartHyperionSchedule);
                    AddNewTimeClockEventTemplate(TimeClockEventCommandType.EndHyperionSchedule);
                    break;
                case AreaTemplateType.ColorTempertaureControls:
                    AddNewTimeClockEventTemplate(TimeClockEventCommandType.RaiseColorTemperatureSchedule);
                    AddNewTimeClockEventTemplate(TimeClockEventCommandType.LowerColorTemperatureSchedule);
                    break;
                default:
                    break;
            }
        }

        public TimeClockEventTemplate AddNewTimeClockEventTemplate(TimeClockEventCommandType commandType)
        {
            AreaTemplate areaTemplate = (AreaTemplate)new AddNewTimeClockEventTemplateCommand(this, commandType).Execute();
            // The new event is taken to be the last item in the child list, which assumes the
            // command appends it at the end.
            return areaTemplate.ChildTimeClockEventTemplates[areaTemplate.ChildTimeClockEventTemplates.Count - 1];
        }

        /// <summary>
        /// Reverses what the AddNew methods set up: the paired events are deleted, handlers are
        /// removed and the setting is cleared. The occupancy and Hyperion cases reach Value
        /// directly, so those settings must exist when their type is removed. After-hours removal
        /// also revalidates secured-access options on assigned rooms. Natural light optimizer
        /// removal clears only the NLO bit and keeps the other additional-function flags.
        /// </summary>
        private void RemoveTemplateSettings(AreaTemplateType areaTemplateType)
        {
            switch (areaTemplateType)
            {
                case AreaTemplateType.None:
                    break;
                case AreaTemplateType.OccVac:
                    RemoveTimeClockEventTemplate(TimeClockEventCommandType.EnableOccupancy);
                    RemoveTimeClockEventTemplate(TimeClockEventCommandType.DisableOccupancy);
                    this.OccupancySettingsSingleChild.Value.PropertyChanged -= TemplateSettings_PropertyChanged;
                    this.OccupancySettingsSingleChild.Clear();
                    break;
                case AreaTemplateType.AfterHours:
                    RemoveTimeClockEventTemplate(TimeClockEventCommandType.GoToBeginAfterHoursState);
                    RemoveTimeClockEventTemplate(TimeClockEventCommandType.GoToEndAfterHoursState);
                    this.AfterHoursSettingsSingleChild.Clear();
                    this.ValidateAssignedAreas(AreaItemType.SecuredAccessOptions);
                    break;
                case AreaTemplateType.DaylightHarvesting:
                    RemoveTimeClockEventTemplate(TimeClockEventCommandType.BeginDaylighting);
                    RemoveTimeClockEventTemplate(TimeClockEventCommandType.EndDaylighting);
                    this.DaylightHarvestSettingsSingleChild.Clear();
                    break;
                case AreaTemplateType.Hyperion:
                    RemoveTimeClockEventTemplate(TimeClockEventCommandType.StartHyperionSchedule);
                    RemoveTimeClockEventTemplate(TimeClockEventCommandType.EndHyperionSchedule);
                    this.HyperionSettingsSingleChild.Value.PropertyChanged -= TemplateSettings_PropertyChanged;
                    this.HyperionSettingsSingleChild.Clear();
                    break;
                case AreaTemplateType.NaturalLightOptimizer:
                    AdditionalFunctions &= ~(AdditionalFunctionType.WeatherAwareNLO);
                    this.NLOTemplateSettingsSingleChild.Clear();
                    break;
                case AreaTemplateType.ColorTempertaureControls:
                    RemoveTimeClockEventTemplate(TimeClockEventCommandType.RaiseColorTemperatureSchedule);
                    RemoveTimeClockEventTemplate(TimeClockEventCommandType.LowerColorTemperatureSchedule);
                    break;
                default:
                    break;
            }
        }

        public void AddNewTimeClockEventTemplateForColorTemperature()
        {
            AddNewTimeClockEventTemplate(AreaTemplateType.ColorTempertaureControls);
        }

        /// <summary>
        /// One guest presence setting serves both lights and temperature. It is cleared only when
        /// the other use is not still set to GuestPresenceDetection. For example, removing it for
        /// lights while the temperature auto-control type is GuestPresenceDetection keeps the
        /// setting.
        /// </summary>
        private void RemoveGuestPresenceDetectionTemplateSettings(GuestPresenceDetectionType guestPresenceDetectionType)
        {
            bool result = false;
            switch (guestPresenceDetectionType)
            {
                case GuestPresenceDetectionType.SetLightsLevel:
                    if (AutoControlTemperatureTemplateType != AreaTemplateType.GuestPresenceDetection)
                    {
                        result = true;
                    }
                    break;
                case GuestPresenceDetectionType.SetTemperatureLevel:
                    if (AutoOnTemplateType != AreaTemplateType.GuestPresenceDetection)
                    {
                        result = true;
                    }
                    break;
                default:
                    break;
            }

            if (result && GuestPresenceDetectionTemplateSingleChild.Value != null)
            {
                this.GuestPresenceDetectionTemplateSingleChild.Value.PropertyChanged -= TemplateSettings_PropertyChanged;
                this.GuestPresenceDetectionTemplateSingleChild.Clear();
            }
        }

        private void RemoveTimeClockEventTemplate(TimeClockEventCommandType timeClockEventCommandType)
        {
            // Only the first event with this command type is deleted. If none matches, nothing
            // happens.
            TimeClockEventTemplate timeClockEventTemplate = ChildTimeClockEventTemplates.FirstOrDefault(template => template.CommandType == timeClockEventCommandType);
            if (timeClockEventTemplate != null)
            {
                timeClockEventTemplate.Delete();
            }
        }
        #endregion
        
    }
}
