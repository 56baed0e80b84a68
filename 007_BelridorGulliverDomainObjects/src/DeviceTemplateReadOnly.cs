/*
 * Loads, caches and manages device templates, which are the shared model descriptions that devices
 * in a project point to. A template is fetched by id or from a reader row. Deleted ids yield null
 * and cached instances are reused. Otherwise the row's model info picks a concrete subclass, which
 * initializes itself from the same row, and every validated result is registered with the template
 * factory. The users of a template live in a lazily built association list: its fetch callback
 * pulls them from the project database, and its clear callback deletes templates that are not user
 * defined. Per-floor user counts, images and the report control category are derived on demand
 * from the model info or from database queries.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Infra = Belridor.Gulliver.Infrastructure;
using DB = Belridor.Gulliver.Infrastructure.DatabaseFramework;
using DAL = Belridor.PCDesigner.DatabaseAccessServices;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects {
    using InfoObjects = Belridor.Gulliver.InfoObjects.ModelInfo;

    // This root class should not instantiate any ITemplateUser, hence, it cannot create context of itself
    public abstract class DeviceTemplateReadOnly : TemplateBase {
        #region Fields

        /// <summary>
        /// Runs once at type initialization. The chained assignment installs a new PNGIconProvider
        /// as the manager's provider and keeps that same instance here. SetControlImageProvider
        /// later replaces only this field, not the manager's provider.
        /// </summary>
        protected static IControlImageProvider iControlImageProvider = ControlImageProviderManager.GetManager().ControlImageProvider = new PNGIconProvider();

        /// <summary>
        /// Never set by the constructors; it is built on first access through TemplateUsers, with
        /// the callbacks wired in CreateTemplateUserList.
        /// </summary>
        private AssociationList<IDeviceTemplateUser, DeviceTemplateReadOnly> templateUsers;
        /// <summary>
        /// Decides whether OnTemplateUsersClear deletes the template; false for templates made by
        /// the parameterless constructor.
        /// </summary>
        private bool isUserDefined;
        /// <summary>
        /// Cached copy of the ModelInfo template parameter, kept once a non-null value has been
        /// read.
        /// </summary>
        private InfoObjects.ModelInfo modelinfo;
        /// <summary>
        /// Cached catalogue image, kept once a non-null value has been obtained.
        /// </summary>
        private ImageSource image;
        /// <summary>
        /// Per-sheet user counts keyed by sheet id, built on first read of
        /// TemplateUsersCountOnFloors and filled through GetCountOnSheetMapping.
        /// </summary>
        private ContextualCount templateUsersCountOnSheets;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Sets only the object type; the name, parent and other state come later, for example from
        /// database initialization in FetchTemplate.
        /// </summary>
        internal DeviceTemplateReadOnly()
            : base()
        {
            ObjectType = Infra.DomainObjectFramework.ObjectType.DeviceTemplate;
        }

        /// <summary>
        /// Used when creating new templates with a name and parent; the isUserDefined flag is
        /// stored as given.
        /// </summary>
        protected DeviceTemplateReadOnly(string name, ProjectDomainObjectBase belridorParent, bool isUserDefined)
            : base(Infra.DomainObjectFramework.ObjectType.DeviceTemplate, name, belridorParent)
        {
            this.isUserDefined = isUserDefined;
        }

        internal abstract bool Match(ITemplateParameters templateParameters);

        /// <summary>
        /// Reads the id from the reader's current row, so the reader must already be positioned on
        /// a row.
        /// </summary>
        internal static DeviceTemplateReadOnly FetchInternal(DAL.IBelridorDataReader reader)
        {
            return FetchInternal(GetTemplateIdFromReader(reader), reader);
        }

        /// <summary>
        /// Resolution order is: deleted check, then cache, then database or caller's row, then
        /// validation, then factory registration. A null reader means the row is queried here by
        /// id.
        /// </summary>
        internal static DeviceTemplateReadOnly FetchInternal(uint id, DAL.IBelridorDataReader reader)
        {
            const Infra.DomainObjectFramework.ObjectType objectType = Infra.DomainObjectFramework.ObjectType.DeviceTemplate;

            // An id marked for deletion returns null even if the template is still cached or
            // present in the database.
            if (DeleteManager.IsContained(objectType, id))
            {
                return null;
            }

            // A cache hit skips all reading, so a caller's reader row is left unused for that id.
            DeviceTemplateReadOnly template = Infra.CachingFramework.Cache.GetCache().Get(objectType, id) as DeviceTemplateReadOnly;

            if (template == null)
            {
                // With no reader, runs sel_DeviceTemplate for this id; if no row comes back the
                // template stays null and null flows into validation.
                if (reader == null)
                {
                    using (IDBProvider dbProvider = DB.DataAccessManager.NewProjectProvider("sel_DeviceTemplate"))
                    {
                        dbProvider.Add("@InpDeviceTemplateID", id);
                        reader = dbProvider.ExecuteReader();

                        if (reader.Read())
                        {
                            template = FetchTemplate(reader);
                        }
                    }
                }
                else
                {
                    // The caller's reader is assumed to be on the row for this id; no id check is
                    // made against it.
                    template = FetchTemplate(reader);
                }
            }

            // Only a non-null validation result is registered and returned. The result is assigned
            // back, so validation can also turn a built template into null.
            template = ValidateAndReturn<DeviceTemplateReadOnly>(template);

            // Cache hits also reach this point, so every successful fetch passes through factory
            // registration, not only newly built templates.
            if (template != null)
            {
                //Add this overridden template in to the DeviceTemplate factory.
                DeviceTemplateFactory.Instance.Register(template);
            }

            return template;
        }

        private static uint GetTemplateIdFromReader(DAL.IBelridorDataReader reader)
        {
            // GetUInt32 yields a nullable value, so a null DeviceTemplateId column makes .Value
            // throw InvalidOperationException.
            return reader.GetUInt32("DeviceTemplateId").Value;
        }

        /// <summary>
        /// Public entry by id only; it always goes through the cache or the sel_DeviceTemplate
        /// query, never a caller's reader.
        /// </summary>
        public static DeviceTemplateReadOnly Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Walks every row of every result set. The do/while reads the first set before asking
        /// NextResult. Each row goes through FetchInternal, so deleted ids are skipped and cached
        /// templates are reused rather than rebuilt.
        /// </summary>
        public static void LoadAllObjectsFromDB(DAL.IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new Infra.ExceptionFramework.BelridorInvalidArgumentException(I18N.I18NStringKey.Base_Invalid_Argument_Exception, new object[] { "reader" });
            }

            do
            {
                while (reader.Read())
                {
                    FetchInternal(GetTemplateIdFromReader(reader), reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Builds a new template from the current row: model info from ModelInfoID picks the
        /// subclass, and that instance then reads the rest of the same row.
        /// </summary>
        private static DeviceTemplateReadOnly FetchTemplate(DAL.IBelridorDataReader reader)
        {
            //Get Model Info from Database
            InfoObjects.ModelInfo modelInfo = InfoObjects.ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));

            //Get the template instance
            DeviceTemplateReadOnly deviceTemplate = GetDeviceTemplate(modelInfo);
            // Must run after GetDeviceTemplate, so the initialization is done by the concrete
            // subclass chosen from the model info.
            deviceTemplate.InitializeFromDatabase(reader);

            return deviceTemplate;
        }

        /// <summary>
        /// Maps the model's TemplateType to a concrete template class. For example,
        /// TemplateType.PowerPackDeviceTemplate builds a PowerPackDeviceTemplate, and any type not listed falls
        /// back to DeviceTemplateBase.
        /// </summary>
        private static DeviceTemplateReadOnly GetDeviceTemplate(InfoObjects.ModelInfo modelInfo)
        {
            // Built before the switch, so whichever subclass is chosen receives the parameters
            // derived from this model info.
            DeviceTemplateParameters templateParameters = Singleton<DeviceTemplateParametersFactory>.Instance.GetParameters(modelInfo, false);

            switch (modelInfo.TemplateType)
            {
                case InfoObjects.TemplateType.QSGDeviceTemplate:
                    return new QSGDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.PicoDeviceTemplate:
                    return new PicoDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.SensorDeviceTemplate:
                    return new SensorDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.KeypadDeviceTemplate:
                    return new KeypadDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.BacklightDeviceTemplate:
                    return new BacklightDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.ColorablePartDeviceTemplate:
                    return new ColorablePartDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.ColorDeviceTemplate:
                    return new ColorDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.KeyswitchDeviceTemplate:
                    return new KeyswitchDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.ExternalPowerSupplyDeviceTemplate:
                    return new ExternalPowerSupplyDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.PowerPanelDeviceTemplate:
                    return new PowerPanelDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.HardwareDeviceTemplate:
                    return new HardwareDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.PowerPackDeviceTemplate:
                    return new PowerPackDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.QSPanelDeviceTemplate:
                    return new QSPanelDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.ThirdPartyPanelDeviceTemplate:
                    return new ThirdPartyPanelDeviceTemplate(templateParameters);
                case InfoObjects.TemplateType.CustomControlTemplate:
                    return new CustomControlDeviceTemplate(templateParameters);

                case InfoObjects.TemplateType.EnclosureColorDeviceTemplate:
                    return new EnclosureColorDeviceTemplate(templateParameters);

                default:
                    return new DeviceTemplateBase(templateParameters);
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Lazily builds the association list on first access, so every path that reads or changes
        /// users goes through one list instance.
        /// </summary>
        private AssociationList<IDeviceTemplateUser, DeviceTemplateReadOnly> TemplateUsers
        {
            get
            {
                if (templateUsers == null)
                {
                    CreateTemplateUserList();
                }

                return templateUsers;
            }
        }

        public bool IsUserDefined
        {
            get { return isUserDefined; }
            protected set { isUserDefined = value; }
        }

        /// <summary>
        /// A null result is not cached, so the parameter is read again on the next access until it
        /// yields a value.
        /// </summary>
        public InfoObjects.ModelInfo ModelInfo
        {
            get
            {
                if (modelinfo == null)
                {
                    modelinfo = GetProperty<InfoObjects.ModelInfo>(Parameter.ModelInfo);
                }

                return modelinfo;
            }
        }

        /// <summary>
        /// Recomputed on every read from FullBelridorModelNumber;
        /// RaiseDescriptionPropertyChangedEvent lets callers announce when its inputs change.
        /// </summary>
        public string Description
        {
            get { return FullBelridorModelNumber.GetFullBelridorDescription(this); }
        }

        /// <summary>
        /// Fetched from the model's TemplateCatalog media once and reused afterwards; a null result
        /// is retried on the next read.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                if (image == null)
                {
                    image = ModelInfo.GetMediaImage(InfoObjects.ImageType.TemplateCatalog);
                }

                return image;
            }
        }

        /// <summary>
        /// Not cached: each read asks the current provider for the CanvasDrawing image. It
        /// returns null when the provider has been set to null through SetControlImageProvider.
        /// </summary>
        public virtual CanvasImage CanvasImage
        {
            get
            {
                if (iControlImageProvider != null)
                {
                    return iControlImageProvider.GetCanvasImage(new ControlStaticImageParam(ModelInfo.GetImageName(InfoObjects.ImageType.CanvasDrawing)));
                }
                return null;
            }
        }

        /// <summary>
        /// Same pattern as CanvasImage, using the TemplateCatalog image name.
        /// </summary>
        public virtual CanvasImage PaletteImage
        {
            get
            {
                if (iControlImageProvider != null)
                {
                    return iControlImageProvider.GetCanvasImage(new ControlStaticImageParam(ModelInfo.GetImageName(InfoObjects.ImageType.TemplateCatalog)));
                }
                return null;
            }
        }

        /// <summary>
        /// Same pattern as CanvasImage, using the LayoutReportLegend image name.
        /// </summary>
        public virtual CanvasImage LayoutReportImage
        {
            get
            {
                if (iControlImageProvider != null)
                {
                    return iControlImageProvider.GetCanvasImage(new ControlStaticImageParam(ModelInfo.GetImageName(InfoObjects.ImageType.LayoutReportLegend)));
                }
                return null;
            }
        }

        public string ModelNumber
        {
            get { return FullBelridorModelNumber.GetFullBelridorModelNumber(this); }
        }

        /// <summary>
        /// On first read this sets the static IsInitializedForCurrentProject flag and builds the
        /// count with GetCountOnSheetMapping as its fill routine; later reads return the same
        /// instance.
        /// </summary>
        public ContextualCount TemplateUsersCountOnFloors
        {
            get
            {
                if (templateUsersCountOnSheets == null)
                {
                    ContextualCount.IsInitializedForCurrentProject = true;
                    templateUsersCountOnSheets = new ContextualCount(GetCountOnSheetMapping, "TemplateUsersCountOnFloors", this);
                }

                return templateUsersCountOnSheets;
            }
        }

        /// <summary>
        /// Uses the family type of the first entry in FamilyCategoryInfoList, so that list must be
        /// non-empty or indexing throws.
        /// </summary>
        public int ControlCategorySortOrder
        {
            get
            {
                return GetControlCategory(ModelInfo, ModelInfo.FamilyCategoryInfoList[0].FamilyType).SortOrder();
            }
        }

        /// <summary>
        /// Static form of ControlCategorySortOrder for callers that hold only a model info; it
        /// follows the same first-family rule.
        /// </summary>
        public static int GetControlCategorySortOrder(InfoObjects.ModelInfo modelInfo)
        {
            return GetControlCategory(modelInfo, modelInfo.FamilyCategoryInfoList[0].FamilyType).SortOrder();
        }

        #endregion Properties

        #region Methods

        // Refer ALO-5603
        public abstract ITemplateParameters GetParameters(string propertyName, object value);

        public abstract T GetProperty<T>(string propertyName);

        public abstract ITemplateParameters GetParameters();

        /// <summary>
        /// Returns the same read-only view as GetAssociatedTemplateUsers(); reading it may trigger
        /// the lazy list creation.
        /// </summary>
        public ReadOnlyCollection<IDeviceTemplateUser> GetTemplateUsers()
        {
            return TemplateUsers.GetContents();
        }

        public void RaiseDescriptionPropertyChangedEvent()
        {
            OnPropertyChanged("Description");
        }

        /// <summary>
        /// Fetch users using this template from SQLite Db as well a market the template
        ///  clean for now is is not dirty.
        /// </summary>
        private void FetchTemplateUsersForThisTemplate()
        {
            // The previous flag is saved and restored afterwards, so a caller that already
            // suppressed events keeps suppression on after the fetch.
            bool oldValue = SuppressEvent;
            SuppressEvent = true;
            FetchUsersUsingThisTemplate();
            SuppressEvent = oldValue;
        }

        protected void CreateTemplateUserList()
        {
            // The list is named AssignedTemplateUsers. OnTemplateUsersClear is its clear callback
            // and FetchTemplateUsersForThisTemplate its fetch callback, so loading users and
            // auto-deleting the template are both driven by the list.
            templateUsers = new AssociationList<IDeviceTemplateUser, DeviceTemplateReadOnly>(this, "AssignedTemplateUsers", OnTemplateUsersClear, FetchTemplateUsersForThisTemplate);
        }

        /// <summary>
        /// Event handler for when some device clears template. If the template is not user defined deletes the template since it
        /// will no longer be used.
        /// </summary>
        /// <param name="objectAffected"></param>
        private void OnTemplateUsersClear(Infra.DomainObjectFramework.IDomainObject objectAffected)
        {
            // User-defined templates survive with no users; only templates that are not user
            // defined are removed here.
            if (!IsUserDefined)
            {
                // When the affected object is itself already deleted, Delete(false) is used;
                // otherwise the default Delete() runs.
                if (objectAffected.IsDeleted)
                {
                    Delete(false);
                }
                else
                {
                    Delete();
                }
            }
        }

        /// <summary>
        /// Static, so it changes the image provider for every template. Passing null makes
        /// CanvasImage, PaletteImage and LayoutReportImage return null.
        /// </summary>
        public static void SetControlImageProvider(IControlImageProvider iControlImageProvider)
        {
            DeviceTemplateReadOnly.iControlImageProvider = iControlImageProvider;
        }

        internal static IControlImageProvider GetControlImageProvider()
        {
            return iControlImageProvider;
        }

        /// <summary>
        /// Only the listed object kinds may become users of a device template; any other kind
        /// throws Invalid_Device. The cast assumes every listed kind implements
        /// IDeviceTemplateUser.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            if (child == null)
            {
                throw new Infra.ExceptionFramework.BelridorInvalidArgumentException(I18N.I18NStringKey.Base_Invalid_Argument_Exception, new object[] { "child" });
            }

            switch (child.ObjectType)
            {
                case Infra.DomainObjectFramework.ObjectType.ControlStationDevice:
                case Infra.DomainObjectFramework.ObjectType.EnclosureDevice:
                case Infra.DomainObjectFramework.ObjectType.Sensor:
                case Infra.DomainObjectFramework.ObjectType.SensorGroup:
                case Infra.DomainObjectFramework.ObjectType.SubScene:
                case Infra.DomainObjectFramework.ObjectType.NetworkDevice:
                case Infra.DomainObjectFramework.ObjectType.LightWizardTemplate:
                case Infra.DomainObjectFramework.ObjectType.LinkingDevice:
                case Infra.DomainObjectFramework.ObjectType.CarrierPlate:
                    TemplateUsers.AddItem((IDeviceTemplateUser)child);
                    break;
                default:
                    throw new Infra.ExceptionFramework.BelridorInvalidArgumentException(I18N.I18NStringKey.Invalid_Device, new object[] { typeof(DomainDeviceBase).ToString() });
            }
        }

        /// <summary>
        /// Removes a user from the list; unlisted kinds throw the same Invalid_Device exception as
        /// assignment.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child == null)
            {
                throw new Infra.ExceptionFramework.BelridorInvalidArgumentException(I18N.I18NStringKey.Base_Invalid_Argument_Exception, new object[] { "child" });
            }

            switch (child.ObjectType)
            {
                case Infra.DomainObjectFramework.ObjectType.ControlStationDevice:
                case Infra.DomainObjectFramework.ObjectType.EnclosureDevice:
                case Infra.DomainObjectFramework.ObjectType.Sensor:
                case Infra.DomainObjectFramework.ObjectType.SensorGroup:
                case Infra.DomainObjectFramework.ObjectType.SubScene:
                case Infra.DomainObjectFramework.ObjectType.NetworkDevice:
                case Infra.DomainObjectFramework.ObjectType.LightWizardTemplate:
                case Infra.DomainObjectFramework.ObjectType.LinkingDevice:
                case Infra.DomainObjectFramework.ObjectType.CarrierPlate:
                    TemplateUsers.RemoveItem((IDeviceTemplateUser)child);
                    break;
                default:
                    throw new Infra.ExceptionFramework.BelridorInvalidArgumentException(I18N.I18NStringKey.Invalid_Device, new object[] { typeof(DomainDeviceBase).ToString() });
            }
        }

        /// <summary>
        /// Used when restoring users from the database, calling LoadItem instead of AddItem. There
        /// is no null check, so a null item throws when its ObjectType is read.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase itemToAssign)
        {
            switch (itemToAssign.ObjectType)
            {
                case Infra.DomainObjectFramework.ObjectType.ControlStationDevice:
                case Infra.DomainObjectFramework.ObjectType.EnclosureDevice:
                case Infra.DomainObjectFramework.ObjectType.Sensor:
                case Infra.DomainObjectFramework.ObjectType.SensorGroup:
                case Infra.DomainObjectFramework.ObjectType.SubScene:
                case Infra.DomainObjectFramework.ObjectType.NetworkDevice:
                case Infra.DomainObjectFramework.ObjectType.LightWizardTemplate:
                case Infra.DomainObjectFramework.ObjectType.LinkingDevice:
                case Infra.DomainObjectFramework.ObjectType.CarrierPlate:
                    TemplateUsers.LoadItem((IDeviceTemplateUser)itemToAssign);
                    break;
                default:
                    throw new Infra.ExceptionFramework.BelridorInvalidArgumentException(I18N.I18NStringKey.Invalid_Device, new object[] { typeof(AreaTemplate).ToString() });
            }
        }

        /// <summary>
        /// Gets the collection of Users that are using this template.
        /// The collection is readonly. Calling methods on the collection
        /// will throw a NotSupported Exception
        /// </summary>
        /// <returns>Collection of TemplateUsers using this template</returns>
        public ReadOnlyCollection<IDeviceTemplateUser> GetAssociatedTemplateUsers()
        {
            return TemplateUsers.GetContents();
        }

        /// <summary>
        /// Retrieves the TemplateUsers present in only given sheet.
        /// </summary>
        /// <returns>Collection of template users on the given sheet</returns>
        public IEnumerable<IDeviceTemplateUser> GetAssociatedTemplateUsers(GraphicalSheet sheet)
        {
            // Filters a snapshot of the users by reference equality of their ParentFloorPlan with
            // the given sheet; the filter runs lazily when the result is enumerated.
            return TemplateUsers.GetContents().ToList().Where
            (tu =>
            {
                var templateUser = tu as ITemplateUser;
                return ReferenceEquals(templateUser.ParentFloorPlan, sheet);
            });
        }

        /// <summary>
        /// The user list is copied with ToList before deleting, because deleting users can change
        /// the association list while it is being walked.
        /// </summary>
        protected override void DeleteInternal()
        {
            // First remove all devices that use the device template
            GetAssociatedTemplateUsers().ToList().ForEach
            (
                tu =>
                {
                    // A control station device's parent is captured before the device is deleted.
                    // The parent is then removed once it has no devices left: a station with two
                    // devices of this template ends with zero and is deleted too.
                    if (tu is ControlStationDevice)
                    {
                        var parent = (tu as ControlStationDevice).BelridorParent as ControlStation;
                        tu.Delete();
                        if (parent.GetControlStationDevices().Count == 0)
                        {
                            parent.Delete();
                        }
                    }
                    else
                    {
                        tu.Delete();
                    }
                }
            );

            // Base deletion runs only after all users and emptied control stations have been
            // removed.
            base.DeleteInternal();
        }

        /// <summary>
        /// Fetches the users using this template from SQLite Db.
        /// </summary>
        private void FetchUsersUsingThisTemplate()
        {
            // A new template has no saved rows yet, so the query is skipped and the list stays
            // with only in-memory users.
            if (!IsNew)
            {
                using (IDBProvider dbProvider = DB.DataAccessManager.NewProjectProvider("SEL_ASGNDUSERIDSFORTEMPLATE"))
                {
                    dbProvider.Add("@INPTemplateID", Id);

                    DAL.IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // Each row is expected to carry one non-null id column. The columns are
                    // checked in this order and the first non-null one wins; rows with none of the
                    // four are ignored.
                    while (reader.Read())
                    {
                        if (reader.GetUInt32("ControlStationDeviceID") != null)
                        {
                            FetchControlStationDevicesUsingThisTemplate(reader);
                        }
                        else if (reader.GetUInt32("EnclosureID") != null)
                        {
                            FetchEnclosuresUsingThisTemplate(reader);
                        }
                        else if (reader.GetUInt32("SensorID") != null)
                        {
                            FetchSensorsUsingThisTemplate(reader);
                        }
                        else if (reader.GetUInt32("SENSORGROUPID") != null)
                        {
                            FetchSensorGroupsUsingThisTemplate(reader);
                        }
                    }
                }
            }

            if (!IsDirty)
            {
                MarkClean();
            }
        }

        private void FetchControlStationDevicesUsingThisTemplate(DAL.IBelridorDataReader reader)
        {
            // Fetch may return null, for example for a deleted device, and such rows are skipped.
            ControlStationDevice controlStationDevice = ControlStationDevice.Fetch(reader.GetUInt32("ControlStationDeviceID").Value);

            if (controlStationDevice != null)
            {
                //loadItemInternal calls the overridden version based on the type of controlstationdevice passed
                LoadItemInternal(controlStationDevice);
            }
        }

        private void FetchEnclosuresUsingThisTemplate(DAL.IBelridorDataReader reader)
        {
            // A null result from Enclosure.Fetch leaves that row unloaded.
            Enclosure enclosure = Enclosure.Fetch(reader.GetUInt32("EnclosureID").Value);

            if (enclosure != null)
            {
                //loadItemInternal calls the overridden version based on the type of enclosure passed
                LoadItemInternal(enclosure);
            }
        }

        private void FetchSensorsUsingThisTemplate(DAL.IBelridorDataReader reader)
        {
            // A null result from Sensor.Fetch leaves that row unloaded.
            Sensor sensor = Sensor.Fetch(reader.GetUInt32("SensorID").Value);

            if (sensor != null)
            {
                //loadItemInternal calls the overridden version based on the type of sensor passed
                LoadItemInternal(sensor);
            }
        }

        private void FetchSensorGroupsUsingThisTemplate(DAL.IBelridorDataReader reader)
        {
            // A null result from SensorGroup.Fetch leaves that row unloaded.
            SensorGroup sensorGroup = SensorGroup.Fetch(reader.GetUInt32("SENSORGROUPID").Value);

            if (sensorGroup != null)
            {
                //loadItemInternal calls the overridden version based on the type of sensor passed
                LoadItemInternal(sensorGroup);
            }
        }

        /// <summary>
        /// Fills the per-sheet counts from sel_DeviceTemplateCountOnFloors. Each row gives a parent
        /// id, a device count and whether the parent is a floor; counts add up per sheet id.
        /// </summary>
        private void GetCountOnSheetMapping()
        {
            using (IDBProvider dbProvider = DB.DataAccessManager.NewProjectProvider("sel_DeviceTemplateCountOnFloors"))
            {
                dbProvider.Add("@DEVICETEMPLATEID", this.Id);

                DAL.IBelridorDataReader reader = dbProvider.ExecuteReader();
                uint parentId = 0;
                uint deviceCount = 0;
                while (reader.Read())
                {
                    parentId = reader.GetNotNullUInt32("PARENTID");
                    deviceCount = reader.GetNotNullUInt32("DEVICECOUNT");
                    // Floor rows are credited directly to the floor's id. For example, a row for
                    // floor 7 with 3 devices plus an area row on floor 7 with 2 devices gives
                    // floor 7 a count of 5.
                    if (reader.GetBool("ISFLOOR"))
                    {
                        TemplateUsersCountOnFloors[parentId] += deviceCount;
                    }
                    else
                    {
                        // Area rows are credited to the area's default parent floor. Rows whose
                        // area can't be fetched or has no default floor are dropped from the
                        // counts.
                        Area area = Area.Fetch(parentId);
                        if (area != null)
                        {
                            GraphicalSheet sheet = area.DefaultParentFloor;
                            if (sheet != null)
                            {
                                TemplateUsersCountOnFloors[sheet.Id] += deviceCount;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method returns the BomControlCategory type based on the DeviceTemplates's modelinfo object Parameters.
        /// This method is the abstraction layer that corresponds to the Device Management table
        /// of Product Manager project.
        /// This method will be used for the Third Party product BOM so centralizing this helps
        /// us extend it to change the Device Management table based mapping.
        /// </summary>
        /// <returns></returns>
        private static InfoObjects.ReportControlCategoryTypeOptions GetControlCategory(InfoObjects.ModelInfo modelInfo, InfoObjects.FamilyType familyType)
        {
            // The family-type map gives the base category; a value of 0 means no category was
            // mapped for this model.
            InfoObjects.ReportControlCategoryTypeOptions controlCategoryType = InfoObjects.BomControlCategoryFamilyTypesMapInfo.GetControlCategory(modelInfo);

            // With no mapped category, only the custom control family is given Controls;
            // every other model keeps 0.
            if (controlCategoryType == 0)
            {
                // For custom controls that do not have ReportControlCategory in the database, define the control category as 'CustomControl'.
                if (familyType == InfoObjects.FamilyType.CustomControl)
                {
                    controlCategoryType = InfoObjects.ReportControlCategoryTypeOptions.Controls;
                }
            }
            else if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.EnclosureDeviceType.EnclosureJaws12Button)
            {
                // The overrides below apply only when the map returned a non-zero category, and
                // the first matching condition wins. Each one checks that its info object exists
                // before reading the device type.
                controlCategoryType = InfoObjects.ReportControlCategoryTypeOptions.Controls;
            }
            else if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.EnclosureDeviceType.Palladiom6ButtonKeypad)
            {
                controlCategoryType = InfoObjects.ReportControlCategoryTypeOptions.Controls;
            }
            else if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.EnclosureDeviceType.TenSeriesQbe)
            {
                controlCategoryType = InfoObjects.ReportControlCategoryTypeOptions.Controls;
            }
            else if (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.IsMomentarySwitch)
            {
                controlCategoryType = InfoObjects.ReportControlCategoryTypeOptions.Controls;
            }
            else if (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThirdPartyDownStreamReceptacle())
            {
                controlCategoryType = InfoObjects.ReportControlCategoryTypeOptions.Controls;
            }
            else if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.EnclosureDeviceType.LinkingDevice)
            {
                controlCategoryType = InfoObjects.ReportControlCategoryTypeOptions.LinkingDevices;
            }
            else if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.EnclosureDeviceType.CarrierPlate)
            {
                controlCategoryType = InfoObjects.ReportControlCategoryTypeOptions.PicoCarrierPlates;
            }

            // Can be 0 when nothing was mapped and the family is not a custom control; callers
            // then take SortOrder of that value.
            return controlCategoryType;
        }

        /// <summary>
        /// This method uses AssociateTemplate property of the templateUser to assign to this template
        /// The AssignItem requires AssociatedTemplate to be set before calling this method. 
        /// so AssociatedTeplate is set first and then call this method.
        /// </summary>
        /// <param name="templateUser">new template is assigned to this templateUser</param>
        public void AssignTemplateUser(IDeviceTemplateUser templateUser)
        {
            // Skips the command when the user already points to this template, so reassigning the
            // same template adds no duplicate entry or command.
            if (!Equals(templateUser.AssociatedTemplate))
            {
                AssignItemCommand controlStationCommand = new AssignItemCommand(this, (ProjectDomainObjectBase)templateUser);
                controlStationCommand.Execute();
            }
        }

        /// <summary>
        /// Unassigns template from ITemplateUser
        /// </summary>
        /// <param name="templateUser"></param>
        public void UnassignTemplateUser(IDeviceTemplateUser templateUser)
        {
            // Unlike assignment, this runs the command with no check of the user's current
            // template.
            UnassignItemCommand controlStationCommand = new UnassignItemCommand(this, (ProjectDomainObjectBase)templateUser);
            controlStationCommand.Execute();
        }

        #endregion Methods
    }
}
