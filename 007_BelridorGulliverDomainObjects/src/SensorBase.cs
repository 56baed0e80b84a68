/*
 * Provides the shared base for sensor domain objects: it keeps model info (or reads it from an
 * associated device template), a custom sort order, notes and a sensor number, and routes property
 * changes through SetPropertyInternal, which pre-validates with the business rule manager and then
 * marks the object dirty. Child and association collections (the sensor mode manager,
 * sensor-to-sensor connections and shade-group links) are created on first access and filled from
 * the project database at that point. InitializeFromDatabase reads a stored row, registers the
 * instance in the cache, then builds association lists and fetches cloud-sync and project-item map
 * records; WriteProperties writes the same data back. BACNet IDs are never stored on the sensor
 * itself: the BACNet ID manager holds and validates them, and the ancestor Area acts as their
 * owner. Pasting into an Area creates a new sensor through that area, records the original-to-copy
 * pair in the clipboard cache and copies sensor mode settings.
 */
using System.Collections.Generic;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class defines all the properties and methods of a Sensor Base.
    /// </summary>
    public abstract partial class SensorBase : ConditionDomainObjectBase, IBACNetAssignableObject, IReportable, IDeviceTemplateUser
    {
        //it is maximum lenght allowed for sensor notes.
        protected static uint NotesMaxLength = 255;

        /// <summary>
        /// Filled by InitializeFromDatabase or created on demand by GetCloudSyncableObjectDetails;
        /// while it is null, WriteProperties and DeleteDescendants skip it.
        /// </summary>
        private CloudSyncableObjectDetails cloudSyncableObjectDetails;
        /// <summary>
        /// Set only by the five-argument constructor; the static GetBaseName overload uses such a
        /// number to choose an entry from a model's sensor info list.
        /// </summary>
        protected uint sensorNumber;
        /// <summary>
        /// Holds -1 until it is assigned or loaded from the CustomSortOrder column.
        /// </summary>
        private int customSortOrder = -1;
        /// <summary>
        /// Used only while no device template is associated; once a template exists, ModelInfo
        /// returns the template's ModelInfo parameter and this field is neither read nor updated.
        /// </summary>
        protected ModelInfo modelInfo;
        protected string notes = string.Empty;

        /// <summary>
        /// SetPropertyInternal switches on these names; CustomSortOrder and BACNetId are also used
        /// as column names when writing, and CustomSortOrder when reading.
        /// </summary>
        private const string ModelInfoProperty = "ModelInfo";
        private const string CustomSortOrderProperty = "CustomSortOrder";
        private const string HasBACNetIdProperty = "HasBACNetId";
        private const string BACNetIdProperty = "BACNetId";
        private const string BACNetIdReferenceProperty = "BACNetIDReference";
        private const string NotesReferenceProperty = "Notes";

        /// <summary>
        /// Stays null until first access or a database load, both of which go through
        /// CreateShadeGroupSensorAssociationsList so the list gets its database fetch callback.
        /// </summary>
        private AssociationList<ShadeGroupSensorAssociation, SensorBase> shadeGroupSensorAssociations;
        /// <summary>
        /// Null for sensors that never had a template. Otherwise it wraps either a template object
        /// or a stored id that DeviceTemplateReadOnly.Fetch resolves on first read of Value.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, DeviceTemplateReadOnly> lazyLoadedAssociatedDeviceTemplate;
        /// <summary>
        /// Created and fetched on first access through SensorEventHandlerSingleChild.
        /// </summary>
        private SensorModeManagerSingleChild sensorEventHandlerSingleChild;
        private SensorSensorConnectionAssociationList childSensorSensorConnectionAssociations;

        /// <summary>
        /// Loaded with the sensor, written after the sensor row and deleted with its descendants; a
        /// new one is made only by GetMyProjectItemsToDomainObjectMap.
        /// </summary>
        private MyProjectItemsToDomainObjectMap myProjectItemsToDomainObjectMap;


        #region Abstract properties
        /// <summary>
        /// Each concrete sensor supplies these classifications. The base class uses SensorTypes to
        /// decide mode programmability, BACNet eligibility, default modes and area item counts.
        /// </summary>
        public abstract SensorTypes SensorTypes { get; }
        public abstract bool IsRelay { get; }
        public abstract bool IsShadowSensorAssignedOnQSLink { get; }
        public abstract string DisplayName { get; }
        public abstract bool IsShadowSensor { get; }
        public abstract bool IsDaylightSensor { get; }
        public abstract bool IsSupplyAirTemperatureSensor { get; }
        public abstract bool IsOccVacSensor { get; }
        public abstract bool IsOccupancySensor { get; }
        public abstract bool IsVacancySensor { get; }
        public abstract bool IsOutdoorPhotoCellSensor { get; }
        public abstract bool IsThirdPartyOccSensor { get; }
        public abstract bool IsQSInfraredEyeSensor { get; }
        public virtual bool IsDaylightSensorNotParticipatingInDaylighting => false;
        public abstract ReadOnlyCollection<ColorGroupInfo> AvailableColorGroups { get; }
        public abstract ColorInfo ColorInfo { get; set; }
        public abstract ReadOnlyCollection<ColorInfo> AvailableColors { get; }

        public abstract ReadOnlyCollection<DaylightingRegion> DaylightingRegionsAssignedTo { get; }

        /// <summary>
        /// Lets each derived type reject models that do not suit it.
        /// </summary>
        protected abstract void ValidateModelInfo(ModelInfo modelInfo);

        #endregion

        #region Association proeprties
        /// <summary>
        /// The first read creates the list and fetches stored connections, so any later access,
        /// including deletion, sees the persisted contents.
        /// </summary>
        protected SensorSensorConnectionAssociationList ChildSensorSensorConnectionAssociations
        {
            get
            {
                if (childSensorSensorConnectionAssociations == null)
                {
                    childSensorSensorConnectionAssociations = new SensorSensorConnectionAssociationList(this, "SensorSensorConnectionAssociationList");
                    childSensorSensorConnectionAssociations.Fetch();
                }
                return childSensorSensorConnectionAssociations;
            }
        }
        /// <summary>
        /// Gives a live view over the same lazily fetched list that the protected property returns.
        /// </summary>
        public BelridorObservableReadOnlyCollection<SensorSensorConnectionAssociation> ObservableChildSensorSensorConnectionAssociation => ChildSensorSensorConnectionAssociations.GetObservableContents();
        #endregion
        
        /// <summary>
        /// The result depends on the configured product type. In the first product branch, occ/vac,
        /// any temperature type and infrared-eye sensors qualify. In the second, only temperature
        /// sensors that are not supply-air sensors qualify. Every other product returns false. For
        /// example, a supply-air temperature sensor in the second branch gives false.
        /// </summary>
        public bool IsProgrammableForSensorMode
        {
             get
            {
                var value = false;
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())//for Resi and RRa3 Supported - SupportedSensorTypesForRRa3 & Resi
                {
                    value = (SensorTypes == SensorTypes.OccVac || SensorTypes.IsTemperatureSensor() || SensorTypes == SensorTypes.Infrared);
                }
                else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    if (IsSupplyAirTemperatureSensor)
                    {
                        value = false;
                    }
                    else
                    {
                        value = SensorTypes.IsTemperatureSensor();
                    }

                }
                return value;
            }
        }

        /// <summary>
        /// Writes go through SetProperty, so the new value is pre-validated, change notification is
        /// raised and the object is marked dirty in SetPropertyInternal.
        /// </summary>
        public int CustomSortOrder
        {
            get
            {
                return customSortOrder;
            }

            set
            {
                this.SetProperty(CustomSortOrderProperty, value);
            }
        }

        /// <summary>
        /// The template takes priority: while AssociatedTemplate is non-null, the stored modelInfo
        /// field is ignored on read.
        /// </summary>
        public virtual ModelInfo ModelInfo
        {
            get
            {
                if (AssociatedTemplate != null)
                {
                    return AssociatedTemplate.GetProperty<ModelInfo>(Parameter.ModelInfo);
                }
                else
                {
                    return modelInfo;
                }
            }
            set
            {
                // SetProperty reaches SetPropertyInternal, which calls SetModelInfo. That either
                // stores the field or switches to a template built with the new model.
                this.SetProperty(ModelInfoProperty, value);
            }
        }
        
        public static SensorTypes BACNetCompatibleSensorTypes => SensorTypes.BACNetCompatibleSensorTypes;

        /// <summary>
        /// Created on first access, so callers never see null here.
        /// </summary>
        internal AssociationList<ShadeGroupSensorAssociation, SensorBase> ShadeGroupSensorAssociations
        {
            get
            {
                if (shadeGroupSensorAssociations == null)
                {
                    CreateShadeGroupSensorAssociationsList();
                }
                return shadeGroupSensorAssociations;
            }
        }

        /// <summary>
        /// Returns null when no template reference was ever loaded or set. Reading Value may fetch
        /// the template from the database the first time.
        /// </summary>
        public DeviceTemplateReadOnly AssociatedTemplate
        {
            get
            {
                if (lazyLoadedAssociatedDeviceTemplate == null)
                {
                    // For Template converted or mm created project, it is possible that there is no template. Return null in such cases.
                    return null;
                }
                return lazyLoadedAssociatedDeviceTemplate.Value;
            }
            // Reuses the existing lazy-load wrapper when there is one. Otherwise it wraps the
            // given template, which may be null.
            private set
            {
                if (lazyLoadedAssociatedDeviceTemplate != null)
                {
                    lazyLoadedAssociatedDeviceTemplate.Value = value;
                }
                else
                {
                    lazyLoadedAssociatedDeviceTemplate = new ReferenceLazyLoad<uint, ObjectType, DeviceTemplateReadOnly>(value);
                }
            }
        }

        /// <summary>
        /// The first access creates the single-child holder and fetches any stored sensor mode
        /// manager.
        /// </summary>
        private SensorModeManagerSingleChild SensorEventHandlerSingleChild
        {
            get
            {
                if (sensorEventHandlerSingleChild == null)
                {
                    sensorEventHandlerSingleChild = new SensorModeManagerSingleChild(this, "SensorModeManagerSingleChild");
                    sensorEventHandlerSingleChild.Fetch();
                }

                return sensorEventHandlerSingleChild;
            }
        }
        #region SensorBase
        /// <summary>
        /// This method checks if the sensor supports to assign BACNet ID.
        /// </summary>
        ///<return>
        ///This method returns true if sensor supports BACNet ID.
        ///</return>
        public bool CanAssignBACNetID { get => BACNetCompatibleSensorTypes.HasAny(SensorTypes) || IsSupplyAirTemperatureSensor; }

        /// <summary>
        /// Gives the mode manager held by the single child. The cloning code checks this for null
        /// before use, since a manager exists only if one was created or loaded.
        /// </summary>
        public SensorModeManager SensorEventHandler { get => SensorEventHandlerSingleChild.Value; }

        /// <summary>
        /// Notes.
        /// </summary>
        public string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                // Skips SetProperty and calls SetPropertyInternal directly, so an unchanged value
                // raises no notification.
                if (notes != value)
                {
                    this.SetPropertyInternal(NotesReferenceProperty, value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorBase"/> class.
        /// </summary>
        protected SensorBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorBase"/> class.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="name">The name.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="modelInfo">The model info.</param>
        protected SensorBase(ObjectType objectType, string name, ProjectDomainObjectBase parent, ModelInfo modelInfo) : base(objectType, name, parent)
        {
            // Model info is assigned before the mode manager is created, because that step reads
            // SensorTypes and IsProgrammableForSensorMode.
            ModelInfo = modelInfo;
            CreateSensorModeManager();
        }

        /// <summary>
        /// A manager with two default modes is created only when the sensor is programmable, it is
        /// not a plain Sensor whose parent is a SensorGroup, and it is not a supply-air sensor. For
        /// example, a Sensor object placed under a SensorGroup never gets its own manager here.
        /// </summary>
        private void CreateSensorModeManager()
        {
            if (IsProgrammableForSensorMode && (ObjectType != ObjectType.Sensor || BelridorParent.ObjectType != ObjectType.SensorGroup) && !IsSupplyAirTemperatureSensor)
            {
                SensorEventHandlerSingleChild.SetNew();
                CreateDefaultSensorMode();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorBase"/> class.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="name">The name.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="modelInfo">The model info.</param>
        protected SensorBase(ObjectType objectType, string name,
            ProjectDomainObjectBase parent, ModelInfo modelInfo, uint sensorNumber) : base(objectType, name, parent)
        {
            ModelInfo = modelInfo;
            // Stored before CreateSensorModeManager runs, in the same order as the four-argument
            // constructor.
            this.sensorNumber = sensorNumber;
            CreateSensorModeManager();
        }

        public virtual bool IsMyRoomDoorSensor => false;

        public virtual bool UseRecessedMountingBracket { get; set; }

        public virtual bool UseLensMaskingKit { get; set; }


        /// <summary>
        /// Id is written for every object. All other columns are written only while the sensor is
        /// not deleted.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Template IDs are refreshed from the parent before the four template columns are
                // written, so they match the current parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);
                ushort isSoftDeleted = 1;
                writer.Write("DesignRevision", isSoftDeleted);
                writer.Write("DatabaseRevision", DatabaseRevision);
                // A missing model is written as a null ModelInfoID. InitializeFromDatabase checks
                // HasValue and then leaves modelInfo null.
                if (ModelInfo != null)
                {
                    writer.Write("ModelInfoID", ModelInfo.Id);
                }
                else
                {
                    writer.Write("ModelInfoID", (int?)null);
                }
                writer.Write(CustomSortOrderProperty, CustomSortOrder);
                writer.Write(BACNetIdProperty, BACNetId);
                // Writing a null id means that on reload no lazy template reference is created, so
                // AssociatedTemplate returns null.
                if (AssociatedTemplate != null)
                {
                    writer.Write("AssociatedTemplateId", AssociatedTemplate.Id);
                }
                else
                {
                    writer.Write("AssociatedTemplateId", (int?)null);
                }
                // Derived types add their own columns first. Cloud-sync details and the
                // project-item map are written only when they exist.
                WriteSensorSpecificProperties(writer);
                WriteCloudSyncableObjectDetailsToDatabase();
                myProjectItemsToDomainObjectMap?.Write();
            }
        }

        /// <summary>
        /// Pre-validation runs before anything changes. Each case captures the old value and
        /// returns it, and an unchanged value leaves the object clean. Names not handled here go to
        /// the base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue = null;
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case ModelInfoProperty:
                    oldValue = ModelInfo;
                    // Compares against the effective ModelInfo, which may come from the template,
                    // not against the stored field.
                    if (ModelInfo == (ModelInfo)propertyValue)
                    {
                        break;
                    }
                    SetModelInfo((ModelInfo)propertyValue);
                    RaisePropertyChangeAndMarkDirty(ModelInfoProperty);
                    break;

                case CustomSortOrderProperty:
                    oldValue = CustomSortOrder;
                    // The comparison converts with the invariant culture, but the assignment below
                    // unboxes, so the value must arrive as a boxed int.
                    if (customSortOrder == Convert.ToInt32(propertyValue, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        break;
                    }
                    customSortOrder = (int)propertyValue;
                    RaisePropertyChangeAndMarkDirty(CustomSortOrderProperty);
                    break;

                // The manager decides equality and performs the assignment. HasBACNetId is
                // notified only when AssignBACNetId reports true, and BACNetId is notified after
                // every real change.
                case BACNetIdProperty:
                    oldValue = BACNetId;

                    if (BACNetIdManager.GetManager().AreBACNetIdValuesSame(BACNetId, (uint?)propertyValue))
                    {
                        break;
                    }

                    if (BACNetIdManager.GetManager().AssignBACNetId(this, (uint?)propertyValue))
                    {
                        RaisePropertyChangeAndMarkDirty(HasBACNetIdProperty);
                    }

                    RaisePropertyChangeAndMarkDirty(BACNetIdProperty);
                    break;

                // The manager stores the flag; this case raises no change notification itself.
                case HasBACNetIdProperty:
                    oldValue = HasBACNetId;
                    if (HasBACNetId == (bool)propertyValue)
                    {
                        break;
                    }

                    BACNetIdManager.GetManager().SetBACNetId(this, (bool)propertyValue);
                    break;

                // The incoming value is not used: the manager re-resolves the owner from this
                // sensor, which is its ancestor Area.
                case BACNetIdReferenceProperty:
                    oldValue = BACNetIdReference;
                    BACNetIdManager.GetManager().SetBACNetIdReference(this);
                    break;

                case NotesReferenceProperty:
                    oldValue = Notes;
                    if (notes == (string)propertyValue)
                    {
                        break;
                    }
                    notes = (string)propertyValue;
                    RaisePropertyChangeAndMarkDirty(NotesReferenceProperty);
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        /// <summary>
        /// Events are suppressed while fields are read so that loading raises no UI notifications.
        /// MarkOld and the cache entry come before events resume and before associations are built,
        /// so later lookups by id find this instance.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");

            // The nullable read guards against a null column before the not-null read is used.
            if (reader.GetUInt32("ModelInfoID").HasValue)
            {
                modelInfo = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            }

            // The parent is set from its stored type and id, so it must be set before anything
            // that reads BelridorParent.
            ObjectType parentObjectType = (ObjectType)reader.GetUInt16("ParentType").Value;
            SetParent(parentObjectType, reader.GetUInt32("ParentID"));

            sortOrder = reader.GetInt32("SortOrder").Value;
            customSortOrder = reader.GetInt32(CustomSortOrderProperty).Value;

            // Only the template id is kept here. The template is fetched the first time
            // AssociatedTemplate is read.
            if (reader.GetUInt32("AssociatedTemplateId").HasValue)
            {
                lazyLoadedAssociatedDeviceTemplate = new ReferenceLazyLoad<uint, ObjectType, DeviceTemplateReadOnly>(reader.GetNotNullUInt32("AssociatedTemplateId"), DeviceTemplateReadOnly.Fetch);
            }

            InitializeSpecificPropertiesFromDatabase(reader);
            MarkOld();
            Cache.GetCache().Add(this);
            SuppressEvent = false;
            // Only creates the list with its fetch callback; shade-group links are read from the
            // database on first use.
            CreateShadeGroupSensorAssociationsList();
            CreateAssignedGraphicalObjects();

            cloudSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(Id);
            myProjectItemsToDomainObjectMap = MyProjectItemsToDomainObjectMap.Fetch(Id);
        }

        /// <summary>
        /// Cloning of associations is passed on to the sensor mode manager, if this sensor has one.
        /// </summary>
        internal override void CloneAssociations()
        {
            if (SensorEventHandler != null)
            {
                SensorEventHandler.CloneAssociations();
            }
        }

        /// <summary>
        /// Only an Area parent produces a copy; any other parent returns null. The copy gets the
        /// next free name in the area and is created from the template when one exists, otherwise
        /// from the model.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            SensorBase sensorBase = null;

            if (parent is Area)
            {
                Area area = (Area)parent;
                if (AssociatedTemplate != null)
                {
                    sensorBase = area.AddNewSensorBase(area.GetNextAvailableNameInList(ObjectType.Sensor, Name), AssociatedTemplate);
                }
                else
                {
                    sensorBase = area.AddNewSensorBase(area.GetNextAvailableNameInList(ObjectType.Sensor, Name), ModelInfo);
                }

                // The original-to-copy pair is recorded so that related objects pasted later can
                // find the copy.
                ClipboardContext.Instance.Cache.Add(this, sensorBase);
                // With the DeviceLocation paste option, each shade group linked to this sensor is
                // pasted into the target area, but only when it sits in the same area as this
                // sensor.
                if (ClipboardContext.Instance.Options.ContainsKey(PasteTypes.DeviceLocation))
                {
                    foreach (ShadeGroupSensorAssociation shdGrpSensorAssociation in ObservableAssignedShadeGroupSensorAssociations)
                    {
                        ShadeGroup shadeGroup = shdGrpSensorAssociation.BelridorParent as ShadeGroup;
                        Area parentArea = shadeGroup.BelridorParent as Area;

                        if (this.BelridorParent.Equals(parentArea))
                        {
                            shadeGroup.PasteIn(area);
                        }
                    }
                }
                CopySingleChildPropertyInternal(sensorBase);
            }
            return sensorBase;
        }

        /// <summary>
        /// Copies mode settings only when both the source and the target have a mode manager;
        /// otherwise nothing is copied.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            SensorBase sensor = (SensorBase)target;
            if (sensor.SensorEventHandler != null && this.SensorEventHandler != null)
            {
                this.SensorEventHandler.CopySingleChildProperty(sensor.SensorEventHandler);
            }
        }

        public DeviceTemplateReadOnly GetAssociatedTemplate()
        {
            return AssociatedTemplate;
        }

        /// <summary>
        /// Joins the localized name of each flag with "/" and appends a localized suffix. For
        /// example, two flags named A and B give "A/B" plus the suffix, and no flags give an empty
        /// string. The separator is skipped after the item equal to the list's last entry.
        /// </summary>
        public static string GetBaseName(ModelInfo modelInfo, string defaultItemBaseName, SensorTypes sensorTypes)
        {
            string name = "";
            IBelridorI18NReaderInstance reader = BelridorI18NReader.GetReader().GetInstance();

            List<SensorTypes> lstSensorType = sensorTypes.AsList();
            foreach (SensorTypes sensorType in lstSensorType)
            {
                name += BelridorEnum.GetValueString(sensorType, typeof(I18NInformationAttribute));
                if (!lstSensorType.Last<SensorTypes>().Equals(sensorType))
                {
                    name += "/";
                }
            }
            if (name.Length > 0)
            {
                name += reader.GetString(I18NStringKey._SensorBaseOccVac);
            }

            return name;
        }

        /// <summary>
        /// Picks the base name in this order: with a null model, the trimmed default plus one space
        /// ("  Sensor " becomes "Sensor ", and blank stays empty); otherwise the model's
        /// DefaultName as is; otherwise a localized occupancy or vacancy word plus a space.
        /// Occupancy wins when both bits are set, and neither bit gives an empty string.
        /// </summary>
        public static string GetBaseName(ModelInfo modelInfo, string defaultItemBaseName, uint sensorNumber)
        {
            string name = "";
            if (modelInfo == null)
            {
                name = defaultItemBaseName.Trim();

                if (name.Length > 0)
                {
                    name += " ";
                }
            }
            else if (modelInfo.DefaultName != null)
            {
                name = modelInfo.DefaultName;
            }
            else
            {
                SensorTypes sensorType;
                // A model with per-sensor entries is indexed by the sensor number; otherwise the
                // group-level sensor types are used.
                if (modelInfo.SensorInfoList.Count != 0)
                {
                    sensorType = modelInfo.GetSensorInfo(sensorNumber).SensorTypes;
                }
                else
                {
                    sensorType = modelInfo.SensorGroupInfo.SensorTypes;
                }

                IBelridorI18NReaderInstance reader = BelridorI18NReader.GetReader().GetInstance();

                if ((sensorType & SensorTypes.Occupancy) > 0)
                {
                    name = reader.GetString(I18NStringKey._SensorNameOccLower) + " ";
                }
                else if ((sensorType & SensorTypes.Vacancy) > 0)
                {
                    name = reader.GetString(I18NStringKey._SensorNameVacLower) + " ";
                }
            }

            return name;
        }

        /// <summary>
        /// The parent must be an Area, because the cast here throws for any other parent.
        /// </summary>
        internal override void AddGraphicalItem()
        {
            ((Area)BelridorParent).AddGraphicalDevice(this, ModelInfo);
        }

        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        protected virtual void WriteSensorSpecificProperties(IWriter writer)
        {
        }

        /// <summary>
        /// With a template, the field is left unchanged: the factory supplies the template that
        /// matches the old parameters with the new model, and this sensor is assigned to it.
        /// Without a template, only the field is stored.
        /// </summary>
        protected virtual void SetModelInfo(ModelInfo modelInfo)
        {
            if (AssociatedTemplate != null)
            {
                DeviceTemplateFactory.Instance.GetTemplate(AssociatedTemplate.GetParameters(Parameter.ModelInfo, modelInfo)).AssignTemplateUser(this);
                RaisePropertyChangeAndMarkDirty(ModelInfoProperty);
            }
            else
            {
                this.modelInfo = modelInfo;
            }
        }

        protected virtual void InitializeSpecificPropertiesFromDatabase(IBelridorDataReader reader)
        {
        }

        internal virtual void AssignBACNetidToSensorBase()
        {
        }

        internal virtual void UnassignBACNetidFromSensorBase()
        {
        }

        /// <summary>
        /// Only shade-group links and graphical sensors can be removed; any other child type
        /// throws.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.ShadeGroupSensorAssociation:
                    ShadeGroupSensorAssociations.RemoveItem((ShadeGroupSensorAssociation)child);
                    return;
                case ObjectType.GraphicalSensor:
                    AssignedGraphicalObjects.RemoveItem((GraphicalSensor)child);
                    return;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey._CanNotAssignInAssignedIn, typeof(Zone).ToString());
            }
        }

        /// <summary>
        /// The object type chooses which table to fetch from; any type other than SensorGroup is
        /// treated as a Sensor.
        /// </summary>
        internal static SensorBase FetchItem(uint sensorBaseId, ObjectType sensorBaseObjectType)
        {
            SensorBase sensorBase = null;

            if (sensorBaseObjectType == ObjectType.SensorGroup)
            {
                sensorBase = SensorGroup.Fetch(sensorBaseId);
            }
            else
            {
                sensorBase = Sensor.Fetch(sensorBaseId);
            }
            return sensorBase;
        }

        /// <summary>
        /// Tries Sensor first, then SensorGroup, and returns null if neither finds the id.
        /// </summary>
        public static SensorBase FetchItem(uint sensorBaseId)
        {
            SensorBase sensorBase = null;

            sensorBase = Sensor.Fetch(sensorBaseId);

            if (sensorBase == null)
            {
                sensorBase = SensorGroup.Fetch(sensorBaseId);
            }

            return sensorBase;
        }

        /// <summary>
        /// SingleOrDefault throws if more than one link in that shade group points at this sensor.
        /// If none does, nothing happens.
        /// </summary>
        internal virtual void UnassignFromShadeGroup(ShadeGroup shadeGroup)
        {
            ShadeGroupSensorAssociation shadeGroupSensorAssociation = shadeGroup.GetChildShadeGroupSensorAssociations().SingleOrDefault(p => p.SensorAssignedTo == this);
            if (shadeGroupSensorAssociation != null)
            {
                shadeGroupSensorAssociation.Delete();
            }
        }

        private void CreateShadeGroupSensorAssociationsList()
        {
            shadeGroupSensorAssociations = new AssociationList<ShadeGroupSensorAssociation, SensorBase>(this, "ShadeGroupSensorAssociations", FetchShadeGroupSensorAssociationsForThisSensor);
        }

        /// <summary>
        /// Loading links must not change the object's visible state: the event-suppression flag and
        /// the dirty state are saved and restored around the fetch. New objects skip the query
        /// because they have no stored links.
        /// </summary>
        private void FetchShadeGroupSensorAssociationsForThisSensor()
        {
            bool isDirty = false;
            bool uiEventSuppressor = SuppressEvent;
            SuppressEvent = true;
            isDirty = IsDirty;
            if (IsNew == false)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ShdGrpSensorAsnAsndToSensor"))
                {
                    provider.Add("@InpSensorAssignedToID", Id);

                    using (var reader = provider.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Cached links are reused, so each stored link maps to one instance.
                            ShadeGroupSensorAssociation shadeGroupSensorAssociation = ShadeGroupSensorAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            if (shadeGroupSensorAssociation != null)
                            {
                                LoadItemInternal(shadeGroupSensorAssociation);
                            }
                        }
                    }
                }
            }

            if (isDirty == false)
            {
                MarkClean();
            }
            SuppressEvent = uiEventSuppressor;
        }

        /// <summary>
        /// Order matters here: the BACNet ID is released, shade-group links are deleted, the
        /// template is unassigned, and only then does the base delete run.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (HasBACNetId)
            {
                BACNetIdManager.GetManager().RemoveBACNetAssignableObject(this);
            }

            // The links are deleted from a copy because each Delete removes its item from the live
            // list while the loop runs.
            List<ShadeGroupSensorAssociation> tempShadeGroupSensorAssociations = new List<ShadeGroupSensorAssociation>();
            tempShadeGroupSensorAssociations.AddRange(this.ShadeGroupSensorAssociations.GetContents());
            foreach (ShadeGroupSensorAssociation shadeGroupSensorAssociation in tempShadeGroupSensorAssociations)
            {
                shadeGroupSensorAssociation.Delete();
            }

            if (AssociatedTemplate != null)
            {
                AssociatedTemplate.UnassignTemplateUser(this);
            }

            // The graphical object is captured before the base delete. Afterwards it is deleted
            // only if that base delete left it undeleted.
            GraphicalDomainObjectBase graphicalSensor = DefaultAssignedGraphicalObject;
            base.DeleteInternal();

            //To clear the Layers tree, delete the associated GraphicalSensor in base class with skipping the delete event.
            if (graphicalSensor != null && !graphicalSensor.IsDeleted)
            {
                graphicalSensor.Delete();
            }
        }

        /// <summary>
        /// Reads each lazy list first, so stored children are fetched and then removed. Cloud-sync
        /// and map records are deleted and their fields cleared.
        /// </summary>
        protected override void DeleteDescendants()
        {
            SensorEventHandlerSingleChild.Clear();
            ChildSensorSensorConnectionAssociations.DeleteAll();
            DeleteCloudSyncableObjectDetails();
            DeleteMyProjectItemsToDomainObjectMap();
        }

        /// <summary>
        /// Loading restores a mode manager or a sensor-to-sensor connection link; any other child
        /// type throws.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.SensorModeManager:
                    SensorEventHandlerSingleChild.Set((SensorModeManager)child);
                    return;
                case ObjectType.SensorSensorConnectionAssociation:
                    ChildSensorSensorConnectionAssociations.LoadItem((SensorSensorConnectionAssociation)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey._CanNotAssignInAttach, typeof(SensorGroup).ToString());
            }
        }

        private void SetHasBACNetID(bool value)
        {
            BACNetIdManager.GetManager().BeginEdit();
            HasBACNetId = value;
            BACNetIdManager.GetManager().EndEdit();
        }

        private void UpdateAreaItemForSensor(SensorBase sensorBase, bool isAdded)
        {
            (sensorBase.BelridorParent as Area).UpdateAreaItemForSensor(sensorBase.SensorTypes, isAdded);
        }

        public ReadOnlyCollection<ShadeGroupSensorAssociation> GetAssignedShadeGroupSensorAssociations()
        {
            return ShadeGroupSensorAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<ShadeGroupSensorAssociation> ObservableAssignedShadeGroupSensorAssociations => ShadeGroupSensorAssociations.GetObservableContents();

        /// <summary>
        /// Only shade-group links and graphical sensors can be assigned; any other child type
        /// throws.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.ShadeGroupSensorAssociation:
                    ShadeGroupSensorAssociations.AddItem((ShadeGroupSensorAssociation)child);
                    return;
                case ObjectType.GraphicalSensor:
                    AssignedGraphicalObjects.AddItem((GraphicalSensor)child);
                    return;              
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey._CanNotAssignInAssignedIn, typeof(Sensor).ToString());
            }
        }

        /// <summary>
        /// Used while fetching links, so items are loaded without being treated as new assignments.
        /// Any other child type throws.
        /// </summary>
        internal virtual void LoadItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.ShadeGroupSensorAssociation)
            {
                this.ShadeGroupSensorAssociations.LoadItem((ShadeGroupSensorAssociation)child);
                return;
            }

            throw new BelridorInvalidArgumentException(I18NStringKey._CanNotAssignInAssignedIn, typeof(Zone).ToString());
        }

        /// <summary>
        /// The old SensorTypes is captured before the model changes. The area then removes the old
        /// types and adds the new ones. For example, changing from an occupancy model to a vacancy
        /// model removes Occupancy and adds Vacancy. The sensor must have an Area ancestor.
        /// </summary>
        public void ChangeSensorModelInfo(ModelInfo modelInfo)
        {
            SensorTypes sensorTypes = this.SensorTypes;
            Area areaParent = this.GetAncestorObject(ObjectType.Area) as Area;

            ModelInfo = modelInfo;

            areaParent.UpdateAreaItemForSensor(sensorTypes, false);
            areaParent.UpdateAreaItemForSensor(this.SensorTypes, true);
        }

        /// <summary>
        /// A null list from the calculator counts as compatible. ModelInfo must be non-null here
        /// because its Id is read directly.
        /// </summary>
        public bool IsIncompatibleWithLinkType(LinkType linkType)
        {
            List<LinkType> linkTypes = SensorIncompatibleConnectionsCalculator.Instance.GetSensorIncompatibleLinkTypes(this.ModelInfo.Id);
            return linkTypes?.Contains(linkType) == true;
        }

        public bool IsIncompatibleWithDevice(uint deviceModelInfoId)
        {
            List<uint> deviceModelInfoIds = SensorIncompatibleConnectionsCalculator.Instance.GetSensorIncompatibleDeviceModelInfoIds(this.ModelInfo.Id);
            return deviceModelInfoIds?.Contains(deviceModelInfoId) == true;
        }

        /// <summary>
        /// Three sources are tried in order: the control-station parent's model number when that
        /// parent has a color, then a sensor group's full number including its color, then the
        /// model's base number in the report culture.
        /// </summary>
        public string GetSensorModelNumber()
        {
            string sensorSourceModelNumber;

            var controlStationDevice = BelridorParent as ControlStationDevice;
            if (controlStationDevice != null && controlStationDevice.ColorInfo != null)
            {
                sensorSourceModelNumber = controlStationDevice.BelridorModelNumber;
            }
            else if (ModelInfo.SensorGroupInfo != null && this is SensorGroup sensorGroup)
            {
                sensorSourceModelNumber = sensorGroup.ModelInfo.GetFullBelridorModelNumber(sensorGroup.ColorInfo);
            }
            else
            {
                sensorSourceModelNumber = ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo);
            }

            return sensorSourceModelNumber;
        }

        #region IBACNetAssignableObject

        /// <summary>
        /// This property returns true if the sensor has a valid BACNet ID or false otherwise.
        /// </summary>
        public bool HasBACNetId
        {
            // Computed on every read from whether the manager considers the current BACNet ID
            // valid; it is not stored.
            get
            {
                return BACNetIdManager.GetManager().IsBACNetIdValid(BACNetId);
            }
            // Ignored unless the sensor can take a BACNet ID. Setting false always passes. Setting
            // true needs a connection: a group needs at least one capable child that has a sensor
            // connection, and any other type is cast to Sensor and needs its own connection.
            set
            {
                if (CanAssignBACNetID)
                {
                    if ((this is SensorGroup ? ((SensorGroup)this).GetChildSensors().Any(sensor => sensor.SensorConnectionAssignedTo != null && sensor.CanAssignBACNetID)
                        : ((Sensor)this).SensorConnectionAssignedTo != null) || value == false)
                    {
                        SetProperty(HasBACNetIdProperty, value);
                    }
                }
            }
        }

        /// <summary>
        /// This property is used to set/ get BACNet ID for BACNet assignable object
        /// </summary>
        public uint? BACNetId
        {
            // The ID lives in the manager, keyed by this object, not in a field.
            get
            {
                return BACNetIdManager.GetManager().GetBACNetId(this);
            }
            // Assignment is ignored silently when the sensor cannot take a BACNet ID.
            set
            {
                if (CanAssignBACNetID)
                {
                    SetProperty(BACNetIdProperty, value);
                }
            }
        }

        uint IBACNetAssignableObject.Id => Id;

        ObjectType IBACNetAssignableObject.ObjectType => ObjectType;

        /// <summary>
        /// This reference property is set by the owner of the BACNetID e.g. Area owns the BACNetId for a SensorBase.
        /// </summary>
        public IBACNetAssignableObject BACNetIdReference
        {
            // Returns the nearest Area ancestor, or null if none exists.
            get
            {
                Area area = GetAncestorObject(ObjectType.Area) as Area;
                return area;
            }
            set
            {
                SetProperty(BACNetIdReferenceProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// For each linked shade group, the group's associations are cloned first. If the clipboard
        /// cache has a pasted copy of that group, a link to the new sensor is added to the copy.
        /// </summary>
        protected void CloneShadeGroupSensorAssociation(SensorBase newSensor)
        {
            foreach (ShadeGroupSensorAssociation shadeGroupSensorAssociation in ObservableAssignedShadeGroupSensorAssociations)
            {
                ShadeGroup shadeGroup = shadeGroupSensorAssociation.BelridorParent as ShadeGroup;
                shadeGroup.CloneAssociations();
                if (ClipboardContext.Instance.Cache.ContainsKey(shadeGroup))
                {
                    ((ShadeGroup)ClipboardContext.Instance.Cache[shadeGroup]).AddNewShadeGroupSensorAssociation(newSensor);
                }
            }
        }

        /// <summary>
        /// A new read-only list is built on every access.
        /// </summary>
        public ReadOnlyCollection<ObjectType> RelatedBACNetAssignableObjects
        {
            get
            {
                return new List<ObjectType>() { ObjectType.Sensor, ObjectType.SensorGroup, ObjectType.PresetSensor }.AsReadOnly();
            }
        }


        #region IReportable

        public string FullPath
        {
            get
            {
                return this.Path.FullPath;
            }
        }

        public virtual byte HierarchyLevel
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public virtual string UserUniqueId
        {
            get
            {
                throw new NotImplementedException();
            }
            protected set
            {
                throw new NotImplementedException();
            }
        }

        public virtual ReadOnlyCollection<IReportable> GetChildren(IDomainObject user)
        {
            throw new NotImplementedException("GetChildren method not implemented for" + GetType().ToString());
        }

        /// <summary>
        /// The report parent is the nearest Area ancestor, or null if none exists.
        /// </summary>
        public virtual IReportable GetAncestor()
        {
            return GetAncestorObject(ObjectType.Area) as IReportable;
        }

        public virtual bool HasChildren
        {
            get
            {
                return GetChildren(null).Count > 0;
            }
        }

        #endregion


        #region IDeviceTemplateUser

        /// <summary>
        /// The unassign delegate is chosen when this method runs: if no template exists then, the
        /// null delegate is registered even if a template is assigned later.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<IDeviceTemplateUser, DeviceTemplateReadOnly> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedTemplate,
                SetAssociatedTemplate,
                (AssociatedTemplate == null) ? callbackMethods.NullUnassignDelegate : AssociatedTemplate.UnassignTemplateUser,
                LoadAssociatedTemplate);
        }

        /// <summary>
        /// Besides setting the template and marking the object dirty, this moves one user count on
        /// the current floor from the old template to the new one. When no floor exists, the counts
        /// stay unchanged.
        /// </summary>
        private void SetAssociatedTemplate(DeviceTemplateReadOnly newDeviceTemplateReadOnly)
        {
            if (AssociatedTemplate != newDeviceTemplateReadOnly)
            {
                var oldParentFloor = AssociatedTemplate;
                AssociatedTemplate = newDeviceTemplateReadOnly;
                RaisePropertyChangeAndMarkDirty(nameof(AssociatedTemplate));
                GraphicalSheet floor = DefaultParentFloor;
                if (floor != null)
                {
                    oldParentFloor?.TemplateUsersCountOnFloors.Decrement(floor.Id);
                    newDeviceTemplateReadOnly?.TemplateUsersCountOnFloors.Increment(floor.Id);
                }
            }
        }

        /// <summary>
        /// Does nothing without a template. Otherwise the device is assigned to the template whose
        /// parameters differ only in the given property.
        /// </summary>
        protected void AssignUpdatedTemplate(SensorBase device, string propertyName, object propertyValue)
        {
            if (device.AssociatedTemplate != null)
            {
                DeviceTemplateFactory.Instance.GetTemplate(device.AssociatedTemplate.GetParameters(propertyName, propertyValue)).AssignTemplateUser(device);
            }
        }

        /// <summary>
        /// Sets the template without marking the object dirty or touching floor counts, which suits
        /// loading a stored link.
        /// </summary>
        private void LoadAssociatedTemplate(DeviceTemplateReadOnly newAssociatedTemplate)
        {
            if (this.AssociatedTemplate != newAssociatedTemplate)
            {
                this.AssociatedTemplate = newAssociatedTemplate;
            }
        }

        GraphicalSheet ITemplateUser.ParentFloorPlan => DefaultParentFloor;

        /// <summary>
        /// Deleting through the template-user interface runs the normal delete of this domain
        /// object.
        /// </summary>
        void ITemplateUser.Delete()
        {
            Delete();
        }

        #endregion

        /// <summary>
        /// The mode manager must exist already, because SensorEventHandler is used without a null
        /// check. Temperature sensors get two adjacent ranges, 40–65 and 66–100; all other types
        /// get 0–300 and 301–10000.
        /// </summary>
        public void CreateDefaultSensorMode()
        {
            if (SensorTypes.IsTemperatureSensor())
            {
                this.SensorEventHandler.AddNewSensorMode(VisualIdManager.GetManager().GetString(I18NStringKey._SMTempDefaultModeNameCold), 40.0, 65.0, true);
                this.SensorEventHandler.AddNewSensorMode(VisualIdManager.GetManager().GetString(I18NStringKey._SMTempDefaultModeNameHot), 66.0, 100.0, true);
            }
            else
            {
                this.SensorEventHandler.AddNewSensorMode(VisualIdManager.GetManager().GetString(I18NStringKey._NewSensorModeName1), 0.0, 300.0, true);
                this.SensorEventHandler.AddNewSensorMode(VisualIdManager.GetManager().GetString(I18NStringKey._NewSensorModeName2), 301.0, 10000.0, true);
            }
        }

        #region Graphical LayerView iteration


        /// <summary>
        /// Returns the default assigned graphical object of this sensor.
        /// </summary>
        public virtual GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            return DefaultAssignedGraphicalObject;
        }

        /// <summary>
        /// This returns the collection for any implementation(e.g Sensor or sensorgroup). This is done to avoid casting
        /// in the gui code for the sake of maintainability.
        /// </summary>
        public virtual IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            // Returns the assigned graphical objects as one collection, so callers need no cast to
            // a concrete sensor type.
            return AssignedGraphicalObjectReadOnlyCollection;
        }

        /// <summary>
        /// Returns the last item, which relies on AddNew appending the new link to the end of the
        /// list.
        /// </summary>
        internal SensorSensorConnectionAssociation AddNewSensorSensorConnectionAssociationInternal(SensorConnection sensorConnection)
        {
            ChildSensorSensorConnectionAssociations.AddNew(sensorConnection);
            return ChildSensorSensorConnectionAssociations[this.ChildSensorSensorConnectionAssociations.Count - 1];
        }

        public ReadOnlyCollection<SensorSensorConnectionAssociation> GetSensorSensorConnectionAssociations()
        {
            return ChildSensorSensorConnectionAssociations.GetContents();
        }

        #endregion

        public ConnectionResult GetConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, false);
        }

        public ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, true);
        }

        /// <summary>
        /// When no provider exists for the connection type, the result is an empty list with the
        /// IncompatibleConnection error code, not null.
        /// </summary>
        private ConnectionResult GetConnectionsInternal(ConnectionType connectionType, bool getAll)
        {
            IConnectionProvider connectionProvider = Singleton<ConnectionProviderFactory>.Instance.GetConnectionProvider(connectionType, this);
            if (connectionProvider != null)
            {
                if (getAll)
                {
                    return connectionProvider.GetAllConnections(this, connectionType);
                }
                else
                {
                    return connectionProvider.GetConnections(this, connectionType);
                }
            }
            else
            {
                return new ConnectionResult(new List<IConnection>(), ConnectionErrorCode.IncompatibleConnection);
            }
        }

        public virtual IEnumerable<IConnectable> GetConnectedObjects()
        {
            throw new NotImplementedException();
        }

        public abstract IEnumerable<IConnectable> GetConnectables();

        /// <summary>
        /// Clearing the field after deletion makes the next GetCloudSyncableObjectDetails call
        /// create a fresh record.
        /// </summary>
        public void DeleteCloudSyncableObjectDetails()
        {
            if (cloudSyncableObjectDetails != null)
            {
                cloudSyncableObjectDetails.Delete();
                cloudSyncableObjectDetails = null;
            }
        }

        /// <summary>
        /// Created on first request for this id and object type with both remaining values null; it
        /// is saved only on the next WriteProperties.
        /// </summary>
        public CloudSyncableObjectDetails GetCloudSyncableObjectDetails()
        {
            if (cloudSyncableObjectDetails == null)
            {
                cloudSyncableObjectDetails = new CloudSyncableObjectDetails(Id, (ushort)ObjectType, null, null);
            }
            return cloudSyncableObjectDetails;
        }

        protected void WriteCloudSyncableObjectDetailsToDatabase()
        {
            if (cloudSyncableObjectDetails != null)
            {
                cloudSyncableObjectDetails.Write();
            }
        }

        /// <summary>
        /// Clearing the field after deletion makes the next GetMyProjectItemsToDomainObjectMap call
        /// create a fresh map.
        /// </summary>
        public void DeleteMyProjectItemsToDomainObjectMap()
        {
            if (myProjectItemsToDomainObjectMap != null)
            {
                myProjectItemsToDomainObjectMap.Delete();
                myProjectItemsToDomainObjectMap = null;
            }
        }

        /// <summary>
        /// Created on first request for this id and object type; WriteProperties saves it once it
        /// exists.
        /// </summary>
        public MyProjectItemsToDomainObjectMap GetMyProjectItemsToDomainObjectMap()
        {
            if (myProjectItemsToDomainObjectMap == null)
            {
                myProjectItemsToDomainObjectMap = new MyProjectItemsToDomainObjectMap(Id, (ushort)ObjectType);
            }
            return myProjectItemsToDomainObjectMap;
        }
    }
}
