/*
 * Models a function group on a touchscreen dynamic keypad. The group holds keypad pages
 * (TouchscreenKeypadUserInterface) and zone or shade controls (TouchscreenZoneUserInterface), and
 * sits beneath a device-level or area-level touchscreen interface. A new group is built by the
 * adding constructor, which takes a component number, adds a default page when the button and page
 * limits allow, and then applies the project preference that may fill in the area's zones or
 * shades. A loaded group comes through FetchInternal, which checks the delete list and the cache
 * before reading a row; both child lists are fetched lazily on first use. The public add and move
 * methods run commands so that registered business rules are checked, while SetPropertyInternal,
 * WriteProperties and the clone overrides handle edits, saving and copy-paste.
 */
#region Using directives

using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using System.Linq;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.GuiFramework;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents common functionality between common interfaces like Global Function Groups and Area Function Groups
    /// </summary>
    public class TouchscreenFunctionGroup : ProjectDomainObjectBase, IDynamicComponent
    {
        #region Fields

        /// <summary>
        /// Both child lists stay null until their private property is first read, which builds and
        /// fetches them, so every use in this class goes through those properties.
        /// </summary>
        private TouchscreenKeypadUserInterfaceList childTouchscreenKeypadUserInterfaces;
        private TouchscreenZoneUserInterfaceList childTouchscreenZoneUserInterfaces;
        /// <summary>
        /// Model data for the group: FunctionGroupType, the default page info and the global check
        /// are all read from it, so it must be set before CreateDescendants or
        /// InitializeDefaultValuesFromPreference runs.
        /// </summary>
        private TouchscreenFunctionGroupInfo functionGroupInfo;
        /// <summary>
        /// Written only in the adding constructor, which seeds it from the name, in
        /// SetPropertyInternal and in InitializeFromDatabase.
        /// </summary>
        private string functionGroupText;
        /// <summary>
        /// When true, the group holds one zone control per lighting zone or shade group of its
        /// area. SetPropertyInternal keeps the children in step with this flag, but loading and
        /// cloning write the field directly and leave the children untouched.
        /// </summary>
        private bool includeZoneOrShades;

        #endregion

        #region Constructors

        // Add BusinessRules
        static TouchscreenFunctionGroup()
        {
            // The static constructor runs once, before the first instance or static member is
            // used, so these rules exist before any command below executes. Each Create ties a
            // command type and this class to the message key reported when that rule fails.
            MaxNumberOfTouchscreenKeypadUserInterfaces.Create(
                typeof(AddNewTouchscreenKeypadCommand),
                typeof(TouchscreenFunctionGroup),
                I18NStringKey.MaximumNumberOfTouchscreenKeypadUserInterfaceExceededForTouchscreenFunctionGroup
                );

            MaxNumberOfOutputsInDynamicKeypad.Create(
                typeof(AddNewTouchscreenZoneUserInterfaceCommand),
                typeof(TouchscreenFunctionGroup),
                I18NStringKey.RulePROJECTMaxNumberOfOutputsOfTypeDimmedOrSwitchedInADynamicKeypadTouchscreenFunctionGroup
            );

            PasteControlStationDeviceToControlStationDeviceRule.Create(
                typeof(AddNewCompatibleTouchscreenKeypadUserInterface),
                typeof(TouchscreenFunctionGroup),
                I18NStringKey.PhysicalKeypadCannotBeImportedDoesNotExistInParentObject
            );
        }

        // Default Constructor for new Class
        private TouchscreenFunctionGroup()
        {
            // Used only by FetchInternal; every other field is filled in afterwards by
            // InitializeFromDatabase.
            ObjectType = ObjectType.TouchscreenFunctionGroup;
        }

        // Constructor For adding new object
        private TouchscreenFunctionGroup(String name, ProjectDomainObjectBase belridorParent, TouchscreenFunctionGroupInfo functionGroupInfo) :
            base(ObjectType.TouchscreenFunctionGroup, name, belridorParent)
        {
            // The info is stored first because CreateDescendants and the preference step both read
            // it, and FunctionGroupType reads it on every call.
            this.functionGroupInfo = functionGroupInfo;

            // Registers the group with the component number manager before any children exist;
            // ComponentNumber asks the manager on each read, and DeleteInternal removes the
            // registration.
            DynamicComponentNumberManager.AddComponent(this);

            // Adds the default page, which is skipped without any error when the device's page or
            // button limits are already reached.
            CreateDescendants();
            // The displayed text starts out equal to the name the base constructor assigned.
            this.functionGroupText = this.Name;

            // Runs last so that, when the preference turns IncludeZoneOrShades on, zone controls
            // are added to a group whose info, component number and default page already exist.
            InitializeDefaultValuesFromPreference();
        }

        #endregion

        #region Properties

        /// <summary>
        /// In Most cases this property will be Zone List or ShadeGroup List. But for linked and Area FG, this may be NONE/Basic
        /// </summary>
        public TouchscreenFunctionGroupType FunctionGroupType
        {
            get
            {
                // Not stored on the group: it is taken from the info, so it always agrees with the
                // FunctionGroupInfoId that is saved.
                return this.functionGroupInfo.TouchscreenFunctionGroupType;
            }
        }

        /// <summary>
        /// This is property is common for all Types of function groups. For Area and Global 
        /// </summary>
        public string FunctionGroupText
        {
            get
            {
                return this.functionGroupText;
            }
            set
            {
                // The value is handed to SetProperty; the field itself changes only in
                // SetPropertyInternal, which does nothing when the text is unchanged.
                this.SetProperty("FunctionGroupText", value);
            }
        }

        #endregion

        #region Private properties

        /// <summary>
        /// This method fetches the collection of Touchscreen KeypadUserInterface 
        /// for FunctionGroups.
        /// </summary>
        private TouchscreenKeypadUserInterfaceList ChildTouchscreenKeypadUserInterfaces
        {
            get
            {
                // First access creates the list and fetches its items, so any code that touches
                // this property, such as DeleteDescendants or IsCloneOfInternal, may cause a load.
                if (this.childTouchscreenKeypadUserInterfaces == null)
                {
                    this.childTouchscreenKeypadUserInterfaces = new TouchscreenKeypadUserInterfaceList(this, "ChildTouchscreenKeypadUserInterfaces");
                    this.childTouchscreenKeypadUserInterfaces.Fetch();
                }

                return this.childTouchscreenKeypadUserInterfaces;
            }
        }

        /// <summary>
        /// This method fetches the collection of Touchscreen Zone UserInterface 
        /// for FunctionGroups.
        /// </summary>
        private TouchscreenZoneUserInterfaceList ChildTouchscreenZoneUserInterfaces
        {
            get
            {
                // Created and fetched lazily in the same way as the keypad page list, so a group
                // that never touches its zone controls never loads them.
                if (this.childTouchscreenZoneUserInterfaces == null)
                {
                    this.childTouchscreenZoneUserInterfaces = new TouchscreenZoneUserInterfaceList(this, "ChildTouchscreenZoneUserInterfaces");
                    this.childTouchscreenZoneUserInterfaces.Fetch();
                }

                return this.childTouchscreenZoneUserInterfaces;
            }
        }

        #endregion

        #region protected/internal properties

        internal TouchscreenFunctionGroupInfo FunctionGroupInfo
        {
            get
            {
                return this.functionGroupInfo;
            }
        }

        #endregion
        #region IDynamicComponent members

        public ushort ComponentNumber
        {
            get
            {
                // Not stored on the group: each read asks the manager, and WriteProperties reads
                // it three times.
                return DynamicComponentNumberManager.GetComponentNumber(this);
            }
        }

        #endregion
        #region Public properties

        public bool IncludeZoneOrShades
        {
            get
            {
                return this.includeZoneOrShades;
            }
            set
            {
                // Changing this flag has side effects. Turning it on adds the area's zones or
                // shades; turning it off deletes every zone control in the group.
                this.SetProperty("IncludeZoneOrShades", value);
            }
        }


        #endregion
        #region Implement IDynamicComponent Interface
        public ushort StartingComponentNumber
        {
            get
            {
                // The first function group number comes from the DynamicKeypad ancestor's device
                // info and is narrowed to ushort.
                return (ushort)((DynamicKeypad)GetAncestorObject(ObjectType.DynamicKeypad)).TouchscreenDeviceInfo.FirstTouchscreenFunctionGroupComponentNumber;
            }
        }

        public ushort MaximumNumberOfComponents
        {
            get
            {
                // Read from the same DynamicKeypad device info as the starting number and narrowed
                // to ushort in the same way.
                return (ushort)((DynamicKeypad)GetAncestorObject(ObjectType.DynamicKeypad)).TouchscreenDeviceInfo.MaxNumberOfTouchscreenFunctionGroups;
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Adds the default TouchscreenKeypadUserInterface for the function group.
        /// </summary>
        private void CreateDescendants()
        {
            // Both ancestors are resolved up front; the limit checks below compare the device
            // interface's running totals with the keypad model's maximums.
            TouchscreenDeviceUserInterface tdui =
                (TouchscreenDeviceUserInterface)GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface);
            DynamicKeypad dynamicKeypad = (DynamicKeypad)GetAncestorObject(ObjectType.DynamicKeypad);

            // If not global, add a child page
            if (!this.functionGroupInfo.IsGlobal)
            {
                // A non-global group gets its default page only when a default page info is
                // defined and both the page and button limits allow it.
                TouchscreenKeypadInfo touchscreenKeypadInfo = this.functionGroupInfo.DefaultTouchscreenKeypadInfo;
                // Starts from the buttons and labels already in use across the whole device,
                // energy keypad buttons included.
                int numberOfButtons = tdui.TotalButtonsAndLabelsPlusMaxEnergyKeypadButtons;

                // Page limit: for example, with 8 pages already present and a maximum of 8, no
                // page is added and the group is left with no pages.
                if (touchscreenKeypadInfo != null
                    && tdui.TotalKeypadUserInterfacePages < dynamicKeypad.TouchscreenDeviceInfo.MaxNumberOfTouchscreenKeypadUserInterfaces)
                {
                    // Adds the buttons this group's default page would use. For example, 40
                    // already used plus 12 gives 52, which passes a limit of 60 but fails a limit
                    // of 50.
                    numberOfButtons += tdui.GetTotalButtonAndLabelCountForFunctionGroupInfo(this.functionGroupInfo);
                    if (numberOfButtons <= tdui.MaxNumberOfTouchButtonsAndLabels)
                    {
                        // Goes through the public command path, so the
                        // MaxNumberOfTouchscreenKeypadUserInterfaces rule registered above is also
                        // checked.
                        this.AddNewTouchscreenKeypadUserInterface(touchscreenKeypadInfo);
                    }
                }
            }
            else
            {
                // Global groups skip both limit checks. Only the Basic and GlobalScene types get a
                // page; every other global type starts with none.
                switch (this.functionGroupInfo.TouchscreenFunctionGroupType)
                {
                    case TouchscreenFunctionGroupType.Basic:
                        this.AddNewTouchscreenKeypadUserInterface(this.functionGroupInfo.DefaultTouchscreenKeypadInfo);
                        break;
                    case TouchscreenFunctionGroupType.GlobalScene:
                        // The page info is looked up from the number of global programming models
                        // in the domain, and the new page is renamed to the localized default
                        // title after it is added.
                        this.AddNewTouchscreenKeypadUserInterface(GetTouchscreenKeypadInfo()).Name = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GLOBALCatDefaultTouchscreenKeypadPageTitle, null);
                        break;
                }
            }
        }

        #endregion

        #region Fetch methods

        private static TouchscreenFunctionGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A group queued for deletion is reported as absent, even when it is still cached or
            // still in the database.
            if (DeleteManager.IsContained(ObjectType.TouchscreenFunctionGroup, id))
                return null;

            // A cached instance is returned as it is; a reader passed in is not used to refresh
            // it.
            TouchscreenFunctionGroup touchscreenFunctionGroup = Cache.GetCache().Get(ObjectType.TouchscreenFunctionGroup, id) as TouchscreenFunctionGroup;

            if (touchscreenFunctionGroup == null)
            {
                touchscreenFunctionGroup = new TouchscreenFunctionGroup();
                // Without a reader the row is queried by id. With a reader, the caller's current
                // row is used, so the reader must already be positioned on that group's row.
                if (reader == null)
                {
                    touchscreenFunctionGroup.DBFetch(id);
                }
                else
                {
                    touchscreenFunctionGroup.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(touchscreenFunctionGroup);
        }

        /// <summary>
        /// Returns new instance of TouchscreenFunctionGroup.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="belridorParent"></param>
        /// <param name="functionGroupInfo"></param>
        /// <returns></returns>
        internal static TouchscreenFunctionGroup Create(String name, ProjectDomainObjectBase belridorParent, TouchscreenFunctionGroupInfo functionGroupInfo)
        {
            // Runs the adding constructor, so the result already has its component number, any
            // default page, and any zone controls the preference called for.
            return new TouchscreenFunctionGroup(name, belridorParent, functionGroupInfo);
        }

        /// <summary>
        /// This static method fetches all objects from cache or database as specified in the
        /// input parameter setting.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal static TouchscreenFunctionGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read on its own first, so the delete list and the cache can be checked
            // before the rest of the row is parsed.
            uint id = GetTouchscreenFunctionGroupIdFromReader(reader);
            return FetchInternal(id, reader);
        }

        /// <summary>
        /// Fetches Touchscreen Function group from database.
        /// </summary>
        /// <param name="id"></param>
        public static TouchscreenFunctionGroup Fetch(uint id)
        {
            // A null reader makes FetchInternal run a separate query for this id when the group is
            // not already cached.
            return FetchInternal(id, null);
        }

        #endregion

        /// <summary>
        /// Reads the function group id from the database row.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static uint GetTouchscreenFunctionGroupIdFromReader(IBelridorDataReader reader)
        {
            // Shared by the fetch path and InitializeFromDatabase, so the id column is read the
            // same way on every path.
            return (uint)reader.GetUInt32("TouchscreenFunctionGroupID");
        }

        /// <summary>
        /// Initialize default value from preference
        /// </summary>
        private void InitializeDefaultValuesFromPreference()
        {
            
            try
            {
                // Both preferences are read up front; when the matching one is null, the flag
                // keeps its default of false.
                PreferenceDomainObjectBase areaGroupPreference = GetProjectPreference(PreferenceInfoType.TouchScreenAreaGroupIncludeZonesOrShades);
                PreferenceDomainObjectBase globalGroupPreference = GetProjectPreference(PreferenceInfoType.TouchScreenGlobalGroupIncludeZonesOrShades);
                PreferenceDomainObjectBase shadeGroupPreference = BelridorParent is TouchscreenAreaUserInterface ? areaGroupPreference : globalGroupPreference;

                // A LightingZone group follows the area-group preference and a ShadeGroup group
                // follows the area-group preference under an area interface and the global-group
                // preference otherwise; any other type keeps the flag false.
                if (FunctionGroupType == TouchscreenFunctionGroupType.LightingZone
                    && areaGroupPreference != null)
                {
                    // Set through the property, so a true value has the same effect as a user edit
                    // and adds the area's lighting zones.
                    IncludeZoneOrShades = (bool)areaGroupPreference.PreferenceValue;
                }
                else if (FunctionGroupType == TouchscreenFunctionGroupType.ShadeGroup
                    && shadeGroupPreference != null)
                {
                    IncludeZoneOrShades = (bool)shadeGroupPreference.PreferenceValue;
                }
            }
            catch (PreValidationException preValidationException)
            {
                // Only the linked-zone limit error is absorbed, and construction still completes.
                // Any other PreValidationException is rethrown and escapes the constructor.
                if (preValidationException.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.MaxTouchscreenLinkedZoneDevicesExceeded)
                {
                    // Rethrowing Exception in case of different type of exception.
                    throw;
                }
            }
        }

        private void CreateTouchZonesAndShades()
        {
             // Only a group under an area interface has an area to read from; under a device-level
             // interface nothing is added.
             if (BelridorParent is TouchscreenAreaUserInterface)
             {
                Area area = ((TouchscreenAreaUserInterface)BelridorParent).AreaAssignedTo; 
                // For example, an area with 3 lighting zones gives a LightingZone group 3 zone
                // controls. Types other than LightingZone and ShadeGroup add nothing.
                switch (FunctionGroupType)
                {
                    case TouchscreenFunctionGroupType.LightingZone:
                        ReadOnlyCollection<Zone> lightingZones = area.GetLightingZones();
                        if (lightingZones != null)
                        {
                            foreach (Zone zone in lightingZones)
                            {
                                // Each control is added through the command, so the
                                // MaxNumberOfOutputsInDynamicKeypad rule is checked once for every
                                // zone.
                                AddNewTouchscreenZoneUserInterface(zone);
                            }
                        }
                        break;
                    case TouchscreenFunctionGroupType.ShadeGroup:
                        ReadOnlyCollection<ShadeGroup> windowCoveringZones = area.GetShadeGroups();
                        if (windowCoveringZones != null)
                        {
                            foreach (ShadeGroup shadeGroup in windowCoveringZones)
                            {
                                // Shade groups use the same command as lighting zones, so they
                                // count against the same rules.
                                AddNewTouchscreenZoneUserInterface(shadeGroup);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// This method returns touchscreenKeypadInfo
        /// </summary>
        /// <returns></returns>
        private TouchscreenKeypadInfo GetTouchscreenKeypadInfo()
        {
            // The count of global programming models is sent as the @NumberOfButtons value for the
            // lookup.
            ReadOnlyCollection<ProgrammingModel> programmingModels = this.Domain.GetGlobalProgrammingModels();
            uint infoId = GetTouchScreenKeypadInfoID(programmingModels.Count);
            // Single throws InvalidOperationException unless exactly one entry in the keypad
            // model's list has the returned id.
            return (from val in ((DomainDeviceBase)GetAncestorObject(ObjectType.DynamicKeypad)).ModelInfo.TouchscreenKeypadInfoList
                        where (val.Id == infoId)
                        select val).Single();
        }

        /// <summary>
        /// This method accesses the database to fetch TouchscreenKeypadInfoID
        /// </summary>
        /// <param name="buttonCount"></param>
        /// <returns></returns>
        protected uint GetTouchScreenKeypadInfoID(int buttonCount)
        {
            // Returned unchanged when the query yields no row.
            uint infoId = 10;
            DomainDeviceBase dynamicKeypad = (DomainDeviceBase)GetAncestorObject(ObjectType.DynamicKeypad);
            // Queries the model info database rather than the project database, keyed by the
            // button count and this keypad's model info id; only the first row is read.
            using (IDBProvider modelInfoProvider = DataAccessManager.NewModelInfoProvider("GET_TOUCHKEYPADINFOIDBYNOOFBTNS", true))
            {
                modelInfoProvider.Add("@NumberOfButtons", buttonCount);
                modelInfoProvider.Add("@ModelInfoId", dynamicKeypad.ModelInfo.Id);
                IBelridorDataReader reader = modelInfoProvider.ExecuteReader();
                if (reader.Read())
                {
                    infoId = reader.GetNotNullUInt32("TOUCHSCREENKEYPADINFOID");
                }
            }
            return infoId;
        }

        public TouchscreenKeypadUserInterface AddNewCompatibleTouchscreenKeypadUserInterface(ControlStationDevice physicalKeypad)
        {
            // The command carries the PasteControlStationDeviceToControlStationDeviceRule
            // registered above; the new page is read back as the last entry of the list.
            TouchscreenFunctionGroup tsfg = (TouchscreenFunctionGroup)(new AddNewCompatibleTouchscreenKeypadUserInterface(this, physicalKeypad)).Execute();
            return tsfg.ChildTouchscreenKeypadUserInterfaces[tsfg.ChildTouchscreenKeypadUserInterfaces.Count - 1];
        }

        internal TouchscreenKeypadUserInterface AddNewCompatibleTouchscreenKeypadUserInterfaceInternal(ControlStationDevice physicalKeypad)
        {
            TouchscreenKeypadInfo touchscreenKeypadInfo = functionGroupInfo.DefaultTouchscreenKeypadInfo;
            // The physical keypad's appearance is mapped to a button kit by its string form. A kit
            // of None means no dynamic equivalent exists, and the import is refused.
            ModelAppearanceType.DynamicKeypadButtonKits dynamicKeypadModelAppearance = PhysicalKeypadToDynamicKeypadModelAppearanceMap.GetDynamicKeypadAppearanceFromPhysicalKeypad(physicalKeypad.ModelInfo.ModelAppearance.ToString());

            if (dynamicKeypadModelAppearance == ModelAppearanceType.DynamicKeypadButtonKits.None)
            {
                throw new PreValidationException(I18NStringKey.PhysicalKeypadCannotBeImportedDoesNotExistInParentObject);
            }

            // Takes the first available page info whose appearance matches the kit; when none
            // matches, the group's default page info is used.
            foreach (ReferenceLazyLoad<uint, ModelInfoObjectType, TouchscreenKeypadInfo> touchscreenKeypadInfoAppearance in touchscreenKeypadInfo.AvailableTouchscreenKeypadInfos)
            {
                // Entries without an appearance are skipped before the cast.
                if (touchscreenKeypadInfoAppearance.Value.ModelAppearance != null && (ModelAppearanceType.DynamicKeypadButtonKits)touchscreenKeypadInfoAppearance.Value.ModelAppearance == dynamicKeypadModelAppearance)
                {
                     touchscreenKeypadInfo = touchscreenKeypadInfoAppearance.Value;
                    break;
                }
            }

            // The page is added through the command path first, and the physical keypad is then
            // pasted into it, so the paste targets a page that is already in this group.
            TouchscreenKeypadUserInterface tskui = AddNewTouchscreenKeypadUserInterface(touchscreenKeypadInfo);
            physicalKeypad.PasteObjectIn(tskui);
            return tskui;
        }

        #region DAL Region
        /// <summary>
        /// Loads one row by id from the project database; when no row comes back, nothing is
        /// initialised.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider groupProvider = DataAccessManager.NewProjectProvider("sel_TouchscreenFunctionGroup"))
            {
                groupProvider.Add("@InpTouchscreenFunctionGroupID", id);
                IBelridorDataReader reader = groupProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are assigned directly. Loading therefore
            // raises no property changes and, unlike the setters, never creates or deletes zone
            // controls.
            this.SuppressEvent = true;

            this.id = GetTouchscreenFunctionGroupIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);

            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The row stores only the info id; the full info is fetched from it, and that info in
            // turn fixes FunctionGroupType.
            this.functionGroupInfo = TouchscreenFunctionGroupInfo.Fetch(reader.GetNotNullUInt16("FunctionGroupInfoId"));
            this.functionGroupText = reader.GetNotNullString("FunctionGroupText");
            this.includeZoneOrShades = reader.GetBool("IncludeZoneOrShades");

            ObjectType parentType = (ObjectType)reader.GetByte("ParentType");
            // The parent is set as a lazy reference, so it is not fetched until it is first used.
            this.SetParent(parentType, reader.GetUInt32("ParentID"));
            // The object is marked as already persisted before events come back on.
            this.MarkOld();
            this.SuppressEvent = false;

            // The group is cached last, once it is fully initialised, so FetchInternal never
            // returns a half-loaded group from the cache.
            Cache.GetCache().Add(this);
        }

        protected override void DeleteDescendants()
        {
            // Reading the properties loads each list if needed, so children that were never
            // fetched are still found and deleted.
            ChildTouchscreenKeypadUserInterfaces.DeleteAll();
            ChildTouchscreenZoneUserInterfaces.DeleteAll();
        }

        protected override void DeleteInternal()
        {
            // The component number registration is removed before the base deletion runs.
            DynamicComponentNumberManager.RemoveComponent(this);

            base.DeleteInternal();
        }

        #endregion
        #region Overrides

        #region SetPropertyInternal

        /// <summary>
        /// Macro-1022: Implementation of the SetPropertyInternal method
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        /// <param name="propertyValue">Property Value</param>
        /// <returns>Old Property Value</returns>
        public override Object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Every property change, including those passed on to the base class, is validated
            // first; a failing rule throws before any field changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            Object oldValue;
            switch (propertyName)
            {
                case "IncludeZoneOrShades":
                    oldValue = this.includeZoneOrShades;
                    bool includeZoneOrShades = (bool)propertyValue;
                    // Nothing happens when the value is unchanged, so setting true twice does not
                    // add the zone controls twice.
                    if ((bool)oldValue != includeZoneOrShades)
                    {
                        // The flag is stored and the change announced before the zone controls are
                        // created or deleted.
                        this.includeZoneOrShades = includeZoneOrShades;
                        this.RaisePropertyChangeAndMarkDirty("IncludeZoneOrShades");
                        if (includeZoneOrShades)
                        {
                            CreateTouchZonesAndShades();
                        }
                        else
                        {
                            // Turning the flag off removes every zone control in the group,
                            // including ones that were added individually.
                            ChildTouchscreenZoneUserInterfaces.DeleteAll();
                        }
                    }
                    break;

                case "FunctionGroupText":
                    oldValue = this.functionGroupText;
                    string functionGroupText = (string)propertyValue;

                    // Ordinal string equality: assigning the same text does not mark the group
                    // dirty.
                    if (this.functionGroupText != functionGroupText)
                    {
                        this.functionGroupText = functionGroupText;
                        this.RaisePropertyChangeAndMarkDirty("FunctionGroupText");
                    }
                    break;

                default:
                    // Any other property name is passed to the base class, which supplies the old
                    // value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            // The old value is returned even when nothing changed.
            return oldValue;
        }

        #endregion
        #region AddNewChildInternal
        /// <summary>
        /// Appends a moved child to the list that matches its type; any other object type is
        /// refused with a localized NotSupportedException.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.TouchscreenKeypadUserInterface:
                    ChildTouchscreenKeypadUserInterfaces.Add((TouchscreenKeypadUserInterface)child);
                    break;
                case ObjectType.TouchscreenZoneUserInterface:
                    ChildTouchscreenZoneUserInterfaces.Add((TouchscreenZoneUserInterface)child);
                    break;
                default:
                    throw new NotSupportedException(stringManager.GetExceptionString(
                        I18NStringKey.UnsupportedAdditionInSeriesContainer, new object[] { child.ToString(), ObjectType.ToString() }));
            }
        }
        /// <summary>
        /// Same as the overload above, but inserts the child at the given index instead of
        /// appending it.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.TouchscreenKeypadUserInterface:
                    ChildTouchscreenKeypadUserInterfaces.Insert(index, (TouchscreenKeypadUserInterface)child);
                    break;
                case ObjectType.TouchscreenZoneUserInterface:
                    ChildTouchscreenZoneUserInterfaces.Insert(index, (TouchscreenZoneUserInterface)child);
                    break;
                default:
                    throw new NotSupportedException(stringManager.GetExceptionString(
                        I18NStringKey.UnsupportedAdditionInSeriesContainer, new object[] { child.ToString(), ObjectType.ToString() }));
            }
        }

        #endregion
        #endregion

        #region Public/Friend/Protected read-only Methods

        #region GetChildren

        /// <summary>
        /// domain object specific method. Updated with the macro.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<TouchscreenKeypadUserInterface> GetChildTouchscreenKeypadUserInterfaces()
        {
            // Returns a read-only view; changes must go through the add and move methods.
            return this.ChildTouchscreenKeypadUserInterfaces.GetContents();
        }

        public BelridorObservableReadOnlyCollection<TouchscreenKeypadUserInterface> ObservableTouchscreenKeypadUserInterfaces
        {
            get
            {
                // Observable form of the same keypad page list.
                return ChildTouchscreenKeypadUserInterfaces.GetObservableContents();
            }
        }
        /// <summary>
        /// domain object specific method. Updated with the macro.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<TouchscreenZoneUserInterface> GetChildTouchscreenZoneUserInterfaces()
        {
            return this.ChildTouchscreenZoneUserInterfaces.GetContents();
        }

        public BelridorObservableReadOnlyCollection<TouchscreenZoneUserInterface> ObservableTouchscreenZoneUserInterfaces
        {
            get
            {
                return ChildTouchscreenZoneUserInterfaces.GetObservableContents();
            }
        }

        #endregion
        #region AddNewChild

        /// <summary>
        /// domain object specific method. Updated with the macro.
        /// </summary>
        /// <param name="touchscreenKeypadInfo"></param>
        /// <returns></returns>
        public TouchscreenKeypadUserInterface AddNewTouchscreenKeypadUserInterface(TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            // Execute returns this group, and the new page is read back as the last entry of the
            // list.
            TouchscreenFunctionGroup tfg = (TouchscreenFunctionGroup)(new AddNewTouchscreenKeypadCommand(this, touchscreenKeypadInfo)).Execute();
            return tfg.ChildTouchscreenKeypadUserInterfaces[tfg.ChildTouchscreenKeypadUserInterfaces.Count - 1];
        }

        public TouchscreenKeypadUserInterface AddNewTouchscreenKeypadUserInterface(string name, TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            TouchscreenFunctionGroup tfg = (TouchscreenFunctionGroup)(new AddNewTouchscreenKeypadCommand(this, name, touchscreenKeypadInfo)).Execute();
            return tfg.ChildTouchscreenKeypadUserInterfaces[tfg.ChildTouchscreenKeypadUserInterfaces.Count - 1];
        }

        public TouchscreenKeypadUserInterface AddNewTouchscreenKeypadUserInterface(int index, TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            var tfg = (TouchscreenFunctionGroup)((new AddNewTouchscreenKeypadCommand(this, index, touchscreenKeypadInfo)).Execute());
            // The index overloads read the new page back at the position it was inserted.
            return tfg.ChildTouchscreenKeypadUserInterfaces[index];
        }

        public TouchscreenKeypadUserInterface AddNewTouchscreenKeypadUserInterface(int index, string name, TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            var tfg = (TouchscreenFunctionGroup)((new AddNewTouchscreenKeypadCommand(this, name, index, touchscreenKeypadInfo)).Execute());
            return tfg.ChildTouchscreenKeypadUserInterfaces[index];
        }

        /// <summary>
        /// Moves go through a command rather than changing the list directly, just as the add
        /// methods do.
        /// </summary>
        public void MoveTouchscreenKeypadUserInterface(TouchscreenKeypadUserInterface child)
        {
            (new MoveChildCommand(this, child)).Execute();
        }

        public void MoveTouchscreenKeypadUserInterface(int index, TouchscreenKeypadUserInterface child)
        {
            (new MoveChildCommand(this, child, index)).Execute();
        }

        internal TouchscreenKeypadUserInterface AddNewTouchscreenKeypadUserInterfaceInternal(TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            // The Internal overloads change the list directly, with no command and no rule check;
            // the public overloads above are the validated path.
            return ChildTouchscreenKeypadUserInterfaces.AddNew(touchscreenKeypadInfo);
        }

        internal TouchscreenKeypadUserInterface AddNewTouchscreenKeypadUserInterfaceInternal(int index, TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            return ChildTouchscreenKeypadUserInterfaces.InsertNew(index, touchscreenKeypadInfo);
        }

        internal TouchscreenKeypadUserInterface AddNewTouchscreenKeypadUserInterfaceInternal(string childName, TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            return ChildTouchscreenKeypadUserInterfaces.AddNew(childName, touchscreenKeypadInfo);
        }

        internal TouchscreenKeypadUserInterface AddNewTouchscreenKeypadUserInterfaceInternal(int index, string childName, TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            return ChildTouchscreenKeypadUserInterfaces.InsertNew(index, childName, touchscreenKeypadInfo);
        }

        /// <summary>
        /// Adds the new child <see cref="TouchscreenZoneUserInterface"/>.
        /// </summary>
        /// <param name="associatedObject">Domin Object of Sensor,Dimmed Lighting Zone, Switched Lighting Zone, ShadeGroup </param>
        /// <returns>The added object.</returns>
        internal TouchscreenZoneUserInterface AddNewChildInternalTouchScreenZoneUserInterface(ProjectDomainObjectBase associatedObject)
        {
            // A zone control is created from its associated zone, shade group or other project
            // object rather than from a page info.
            return ChildTouchscreenZoneUserInterfaces.AddNew(associatedObject);
        }

        /// <summary>
        /// Adds the new child <see cref="TouchscreenZoneUserInterface"/>.
        /// </summary>
        /// <param name="childName">Name of the added child.</param>
        /// <param name="associatedObject">Domin Object of Sensor,Dimmed Lighting Zone, Switched Lighting Zone, ShadeGroup" /></param>
        /// <returns>The added object.</returns>
        internal TouchscreenZoneUserInterface AddNewChildInternalTouchScreenZoneUserInterface(string childName, ProjectDomainObjectBase associatedObject)
        {
            return ChildTouchscreenZoneUserInterfaces.AddNew(childName, associatedObject);
        }

        /// <summary>
        /// Inserts the new child <see cref="TouchscreenZoneUserInterface"/>.
        /// </summary>
        /// <param name="index">Index at which the child is added.</param>
        /// <param name="associatedObject">Domin Object of Sensor,Dimmed Lighting Zone, Switched Lighting Zone, ShadeGroup" /></param>
        /// <returns>The added object.</returns>
        internal TouchscreenZoneUserInterface AddNewChildInternalTouchScreenZoneUserInterface(int index, ProjectDomainObjectBase associatedObject)
        {
            return ChildTouchscreenZoneUserInterfaces.InsertNew(index, associatedObject);
        }

        /// <summary>
        /// Inserts the new child <see cref="TouchscreenZoneUserInterface"/>.
        /// </summary>
        /// <param name="index">Index at which the child is added.</param>
        /// <param name="childName">Name of the added child.</param>
        /// <param name="associatedObject">Domin Object of Sensor,Dimmed Lighting Zone, Switched Lighting Zone, ShadeGroup" /></param>
        /// <returns>The added object.</returns>
        internal TouchscreenZoneUserInterface AddNewChildInternalTouchScreenZoneUserInterface(int index, string childName, ProjectDomainObjectBase associatedObject)
        {
            return ChildTouchscreenZoneUserInterfaces.InsertNew(index, childName, associatedObject);
        }

        #region AddTouchscreenZoneUserInterface
        /// <summary>
        /// The zone control move variants mirror the keypad page ones.
        /// </summary>
        public void MoveTouchscreenZoneUserInterface(TouchscreenZoneUserInterface child)
        {
            (new MoveChildCommand(this, child)).Execute();
        }

        public void MoveTouchscreenZoneUserInterface(int index, TouchscreenZoneUserInterface child)
        {
            (new MoveChildCommand(this, child, index)).Execute();
        }

        public TouchscreenZoneUserInterface AddNewTouchscreenZoneUserInterface(ProjectDomainObjectBase associatedObject)
        {
            // Runs AddNewTouchscreenZoneUserInterfaceCommand, which carries the
            // MaxNumberOfOutputsInDynamicKeypad rule, and reads the new control back as the last
            // entry.
            TouchscreenFunctionGroup tfg = (TouchscreenFunctionGroup)(new AddNewTouchscreenZoneUserInterfaceCommand(this, associatedObject)).Execute();
            return tfg.ChildTouchscreenZoneUserInterfaces[tfg.ChildTouchscreenZoneUserInterfaces.Count - 1];
        }

        public TouchscreenZoneUserInterface AddNewTouchscreenZoneUserInterface(string name, ProjectDomainObjectBase associatedObject)
        {
            TouchscreenFunctionGroup tfg = (TouchscreenFunctionGroup)(new AddNewTouchscreenZoneUserInterfaceCommand(this, name, associatedObject)).Execute();
            return tfg.ChildTouchscreenZoneUserInterfaces[tfg.ChildTouchscreenZoneUserInterfaces.Count - 1];
        }

        public TouchscreenZoneUserInterface AddNewTouchscreenZoneUserInterface(int index, ProjectDomainObjectBase associatedObject)
        {
            var tfg = (TouchscreenFunctionGroup)((new AddNewTouchscreenZoneUserInterfaceCommand(this, index, associatedObject)).Execute());
            // Reads the new control back at its insertion index.
            return tfg.ChildTouchscreenZoneUserInterfaces[index];
        }

        public TouchscreenZoneUserInterface AddNewTouchscreenZoneUserInterface(int index, string name, ProjectDomainObjectBase associatedObject)
        {
            var tfg = (TouchscreenFunctionGroup)((new AddNewTouchscreenZoneUserInterfaceCommand(this, index, name, associatedObject)).Execute());
            return tfg.ChildTouchscreenZoneUserInterfaces[index];
        }
        #endregion
        #endregion

        #endregion

        #region Writer

        /// <summary>
        /// Writes all the object properties using the given writer, 
        /// so that object could be Saved to Database/Project file. 
        /// </summary>
        /// <param name="writer">Passed Writer object, so object properties could be written to an underlying layer for Save.</param>
        /// <remarks>
        /// This function writes all property values to the underlying Writer layer for 
        /// Saving. Developer can make use of this method to put the content in Project 
        /// files or simply write the content to the database. Here, Writer object decides 
        /// where the values specified should be written.
        /// </remarks>
        internal override void WriteProperties(IWriter writer)
        {
            // The id is written even for a deleted group, and nothing after it, so a deleted group
            // is written as its id alone.
            writer.Write("Id", this.Id);

            if (this.IsDeleted)
                return;

            writer.Write("WhereUsedId", this.GetWhereUsedId());
            // The template ids are recomputed from the parent before they are written.
            this.SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", this.TemplateID);
            writer.Write("TemplateUsedID", this.TemplateUsedID);
            writer.Write("TemplateReferenceID", this.TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)this.ObjectType);
            writer.Write("ParentID", this.BelridorParent.Id);
            writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
            // The design revision is always written as 1.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
            writer.Write("SortOrder", this.SortOrder);
            
            // The same component number is written to all three component number columns.
            writer.Write("ComponentNumber", this.ComponentNumber);
            writer.Write("ComponentNumberForProcessor", this.ComponentNumber);
            writer.Write("ComponentNumberInCommunicationsMaster", this.ComponentNumber);
            // The DynamicKeypad ancestor is cast to ControlStationDevice, and its id is saved as
            // the communications master device.
            ControlStationDevice physicalDevice = (ControlStationDevice)this.GetAncestorObject(ObjectType.DynamicKeypad);
            writer.Write("CommunicationsMasterDeviceID", physicalDevice.Id);

            writer.Write("Name", this.Name);
            writer.Write("FunctionGroupType", (ushort)FunctionGroupType);
            writer.Write("FunctionGroupInfoId", this.FunctionGroupInfo.Id);
            // FGImageID is written with the function group type value, the same value as
            // FunctionGroupType.
            writer.Write("FGImageID", (ushort)FunctionGroupType);
            writer.Write("FunctionGroupText", this.FunctionGroupText);
            // The field is written directly; it always equals IncludeZoneOrShades, since the
            // property getter only returns it.
            writer.Write("IncludeZoneOrShades", this.includeZoneOrShades);
        }

        #endregion

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with a localized invalid-argument exception.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CommonExceptionNullParameter, "reader");
            }

            // Walks every result set and every row. Each row becomes a group unless its id is
            // already cached or queued for deletion.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        public string GetNextAvailableNameInList(ObjectType objectType, string baseName)
        {
            // Only the two child types have name lists here; any other type gets the base name
            // back unchanged.
            switch (objectType)
            {
                case ObjectType.TouchscreenKeypadUserInterface:
                    return this.ChildTouchscreenKeypadUserInterfaces.GenerateNextObjectNameInList(baseName);
                case ObjectType.TouchscreenZoneUserInterface:
                    return this.ChildTouchscreenZoneUserInterfaces.GenerateNextObjectNameInList(baseName);
                default:
                    return baseName;    
            }
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            TouchscreenFunctionGroup touchscreenFunctionGroup = null;
            string name = String.Empty;

            // Only device-level and area-level touchscreen interfaces can receive a pasted group.
            switch (parent.ObjectType)
            {
                case ObjectType.TouchscreenDeviceUserInterface:
                    TouchscreenDeviceUserInterface tdui = (TouchscreenDeviceUserInterface)parent;
                    // The target parent chooses the name, starting from the original's name,
                    // before the group is added.
                    name = tdui.GetNextAvailableNameInList(ObjectType.TouchscreenFunctionGroup, Name);
                    // Adding runs the full adding constructor, so the clone starts with its own
                    // component number, default page and any preference-driven zone controls.
                    touchscreenFunctionGroup = (TouchscreenFunctionGroup)tdui.AddNewTouchscreenFunctionGroup(name, functionGroupInfo);
                    // The source and the clone are recorded as a pair in the clipboard cache.
                    ClipboardContext.Instance.Cache.Add(this, touchscreenFunctionGroup);
                    break;
                case ObjectType.TouchscreenAreaUserInterface:
                    TouchscreenAreaUserInterface tadi = (TouchscreenAreaUserInterface)parent;
                    name = tadi.GetNextAvailableNameInList(ObjectType.TouchscreenFunctionGroup, Name);
                    touchscreenFunctionGroup = (TouchscreenFunctionGroup)tadi.AddNewTouchscreenFunctionGroup(name, functionGroupInfo);
                    ClipboardContext.Instance.Cache.Add(this, touchscreenFunctionGroup);
                    break;
            }

            // The clone's defaults are then replaced with the source's text, flag and children.
            CopySingleChildPropertyInternal(touchscreenFunctionGroup);

            return touchscreenFunctionGroup;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            TouchscreenFunctionGroup tfg = (TouchscreenFunctionGroup)target;
            // The text goes through the property, but the flag is written to the field, so no zone
            // controls are created from the target's area.
            tfg.FunctionGroupText = this.FunctionGroupText;
            tfg.includeZoneOrShades = this.IncludeZoneOrShades;

            // Children created when the clone was added, such as its default page or preference
            // zone controls, are deleted first so they do not remain beside the pasted copies.
            if (tfg.ChildTouchscreenKeypadUserInterfaces != null) tfg.ChildTouchscreenKeypadUserInterfaces.DeleteAll();
            if (tfg.ChildTouchscreenZoneUserInterfaces != null) tfg.ChildTouchscreenZoneUserInterfaces.DeleteAll();
            
            // Keypad pages are pasted before zone controls.
            ChildTouchscreenKeypadUserInterfaces.PasteAllIn(tfg);
            ChildTouchscreenZoneUserInterfaces.PasteAllIn(tfg);
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            TouchscreenFunctionGroup testTfg = (TouchscreenFunctionGroup)cloneDomainObject;
            // A clone matches when both child lists match and the text and flag are equal; the
            // name and the function group info are not compared.
            return (this.ChildTouchscreenKeypadUserInterfaces.IsCloneOf(testTfg.ChildTouchscreenKeypadUserInterfaces) &&
                this.ChildTouchscreenZoneUserInterfaces.IsCloneOf(testTfg.ChildTouchscreenZoneUserInterfaces)
                && (this.FunctionGroupText == testTfg.FunctionGroupText)
                && this.IncludeZoneOrShades == testTfg.IncludeZoneOrShades);
        }

        internal override void CloneAssociations()
        {
            // Only the keypad page list has its associations cloned; zone controls are left out
            // here.
            this.ChildTouchscreenKeypadUserInterfaces.CloneAssociations();
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // The parent type read from the row chooses which Fetch loads the parent on first use;
            // any other type throws.
            switch (parentObjectType)
            {
                case ObjectType.TouchscreenDeviceUserInterface:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TouchscreenDeviceUserInterface.Fetch));
                    break;
                case ObjectType.TouchscreenAreaUserInterface:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TouchscreenAreaUserInterface.Fetch));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidObjectType);
            }
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Loading places a child with LoadItem rather than Add; unsupported types throw, just
            // as in MoveChildInternal.
            switch (child.ObjectType)
            {
                case ObjectType.TouchscreenKeypadUserInterface:
                    ChildTouchscreenKeypadUserInterfaces.LoadItem((TouchscreenKeypadUserInterface)child);
                    break;
                case ObjectType.TouchscreenZoneUserInterface:
                    ChildTouchscreenZoneUserInterfaces.LoadItem((TouchscreenZoneUserInterface)child);
                    break;
                default:
                    throw new NotSupportedException(stringManager.GetExceptionString(
                        I18NStringKey.UnsupportedAdditionInSeriesContainer, new object[] { child.ToString(), ObjectType.ToString() }));
            }
        }
    }
}
