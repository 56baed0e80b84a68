/*
 * Holds one window type's heights, default flag, end-of-day preset numbers, assigned shade groups
 * and scene template, and pushes those presets onto the shade groups. New objects come from
 * Create, which sets configured default heights and builds a fresh scene template. Stored ones
 * come from Fetch or the reader-based loaders, which go through the shared cache so each id maps
 * to one instance. Property writes flow through SetProperty into SetPropertyInternal, which
 * converts units and marks the object dirty, and WriteProperties sends the state back out.
 * WindowTypeCompiler reapplies presets to every assigned shade group and flags shade groups for
 * transfer before a compile, then saves the project.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.SchemaGeneration;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The height fields always hold inches whatever the culture; only the public BaseHeight and
    /// WindowHeight properties and SetPropertyInternal convert to or from centimetres.
    /// </summary>
    public class WindowType : ProjectDomainObjectBase
    {
        /// <summary>
        /// Used both ways: reading multiplies inches by it (36 becomes 91.44) and writing divides
        /// centimetres by it (91.44 becomes 36).
        /// </summary>
        private const double INCHES_TO_CENTIMETER_FACTOR = 2.54;
        /// <summary>
        /// Compared for exact equality with the current culture name, so every other culture,
        /// including other English ones, sees centimetres.
        /// </summary>
        private const string cultureNameUS = "en-US";

        private double baseHeight;

        private double windowHeight;

        private bool isDefault;

        /// <summary>
        /// These initializers read the configured defaults for both constructors;
        /// InitializeFromDatabase overwrites them for loaded objects.
        /// </summary>
        private uint endOfDaySheerPresetNumber = HyperionDefaultsConfiguration.Instance.EndOfDayPresetsSheer;

        private uint endOfDayBlackoutPresetNumber = HyperionDefaultsConfiguration.Instance.EndOfDayPresetsBlackout;

        #region Associations
        /// <summary>
        /// Stays null until the AssociatedShadeGroups property first loads it.
        /// </summary>
        private AssociationList<ShadeGroup, WindowType> associatedShadeGroups;

        /// <summary>
        /// Stays null until SceneTemplateSingleChild first builds and fetches it.
        /// </summary>
        private SceneControllerSingleChild sceneTemplateSingleChild;
        #endregion

        #region Constructor
        /// <summary>
        /// Used only by FetchInternal; the fields are filled later by DBFetch or
        /// InitializeFromDatabase, and no scene template is created here.
        /// </summary>
        private WindowType()
        {
            ObjectType = Infrastructure.DomainObjectFramework.ObjectType.WindowType;
        }

        /// <summary>
        /// The base height starts at the configured close height above the floor and the window
        /// height at the configured open height, both in inches.
        /// </summary>
        private WindowType(string name, HyperionInfo belridorParent, bool isDefault):base(Infrastructure.DomainObjectFramework.ObjectType.WindowType, 
            name, belridorParent)
        {
            baseHeight = HyperionDefaultsConfiguration.Instance.HeightAboveFloorClose;
            windowHeight = HyperionDefaultsConfiguration.Instance.HeightAboveFloorOpen;
            this.isDefault = isDefault;
            // Sequence is important here.
            // First add belridorParent to this and then
            // Add Children.
            AddSceneTemplate();
        }
        #endregion

        #region Class Static Methods

        /// <summary>
        /// Runs once per type and registers the business rules keyed by command or property name;
        /// the property names must match the strings passed to SetProperty for the rules to apply.
        /// </summary>
        static WindowType()
        {
            AllWindowTypesCannotBeDeleted.Create(typeof(DeleteCommand), typeof(WindowType), I18NStringKey.CannotDeleteAllWindowTypes);
            WindowTypeNameUniqueAtSameLevel.Create(typeof(WindowType), "Name", I18NStringKey.DuplicateObjectName);
            WindowBaseHeightLessThanWindowHeight.Create(typeof(WindowType), "BaseHeight", I18NStringKey.ObjectPropertyOutOfRange);
            WindowHeightGreaterThanBaseHeight.Create(typeof(WindowType), "WindowHeight", I18NStringKey.ObjectPropertyOutOfRange);
        }
        #endregion Class Static Methods

        #region Class Properties

        #region BaseHeight
        public double BaseHeight
        {
            get
            {
                double returnValue = 0.0;
                // The culture is checked on every read, so the same stored value shows differently
                // after a culture switch; 36 inches reads as 36 in the US and as 91.44 elsewhere.
                if (I18NManager.CurrentCulture.Name == cultureNameUS)
                {
                    returnValue = baseHeight;
                }
                else
                {
                    returnValue = Math.Round(baseHeight * INCHES_TO_CENTIMETER_FACTOR, 2);
                }
                return returnValue;
            }
            set
            {
                // The field is not assigned here; the value, in display units, reaches
                // SetPropertyInternal, which converts it to inches.
                SetProperty("BaseHeight", value);
            }
        }
        #endregion

        #region WindowHeight
        public double WindowHeight
        {
            get
            {
                double returnValue = 0.0;
                if (I18NManager.CurrentCulture.Name == cultureNameUS)
                {
                    returnValue = windowHeight;
                }
                else
                {
                    returnValue = Math.Round(windowHeight * INCHES_TO_CENTIMETER_FACTOR, 2);
                }
                return returnValue;
            }
            set
            {
                SetProperty("WindowHeight", value);
            }
        }
        #endregion

        #region IsDefault
        public bool IsDefault
        {
            get
            {
                return isDefault;
            }
            set
            {
                // Setting true also clears the flag on every sibling window type under the same
                // parent; see SetPropertyInternal.
                SetProperty("IsDefault", value);
            }
        }
        #endregion IsDefault
        #region SceneTemplate

        /// <summary>
        /// Built on first access with a localized name, and Fetch then loads any stored scene
        /// controller for this window type.
        /// </summary>
        private SceneControllerSingleChild SceneTemplateSingleChild
        {
            get
            {
                if (sceneTemplateSingleChild == null)
                {
                    sceneTemplateSingleChild = new SceneControllerSingleChild(this,
                        DomainObjectBase.stringManager.GetString(I18NStringKey.SceneTemplate));
                    sceneTemplateSingleChild.Fetch();
                }
                return sceneTemplateSingleChild;
            }
        }
        public SceneController SceneTemplate
        {
            get
            {
                // Reading this can trigger the lazy fetch of the single child.
                return this.SceneTemplateSingleChild.Value;
            }
        }
        #endregion SceneTemplate

        #region EndOfDayPreset
        /// <summary>
        /// Kept as uint in memory but read and written as a byte.
        /// </summary>
        public uint EndOfDaySheerPresetNumber
        {
            get
            {
                return endOfDaySheerPresetNumber;

            }
            set
            {
                this.SetProperty("EndOfDaySheerPresetNumber", value);
            }
        }
        public uint EndOfDayBlackoutPresetNumber
        {
            get
            {
                return endOfDayBlackoutPresetNumber;

            }
            set
            {
                this.SetProperty("EndOfDayBlackoutPresetNumber", value);
            }
        }
        #endregion
        #endregion Class Properties

        #region Class Methods

        #region Create

        /// <summary>
        /// Deleted ids give null, a cached instance is returned as is, and otherwise a new object
        /// is loaded either by its own query or from the caller's current reader row.
        /// </summary>
        private static WindowType FetchInternal(
         uint id, IBelridorDataReader reader)
        {
            // Checked before the cache so that a deleted object still in the cache is never handed
            // out again.
            if (DeleteManager.IsContained(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.WindowType, id))
                return null;

            WindowType windowType = Cache.GetCache().Get(
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.WindowType, id) as WindowType;
            if (windowType == null)
            {
                windowType = new WindowType();
                // When the object is already cached the reader's row is ignored, so in-memory
                // edits win over what the database returns.
                if (reader == null)
                    windowType.DBFetch(id);
                else
                    windowType.InitializeFromDatabase(reader);
            }
            return ValidateAndReturn(windowType);
        }

        internal new static WindowType Create(string name, HyperionInfo belridorParent)
        {
            return Create(name, belridorParent, false);
        }

        internal static WindowType Create(string name, HyperionInfo belridorParent, bool isDefault)
        {
            return new WindowType(name, belridorParent, isDefault);
        }

        internal static WindowType CreateNewIfNotInCacheElseReturnCachedVersion(
            IBelridorDataReader reader)
        {
            // The id is taken from the current row first so the cache lookup can happen before any
            // other column is read.
            return FetchInternal(
                GetWindowTypeIdFromReader(reader), reader);
        }

        public static WindowType Fetch(uint id)
        {
            return FetchInternal(id, null);
        }
        #endregion


        public static uint GetWindowTypeIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("WindowTypeID").Value;
        }

        #region DBFetch
        /// <summary>
        /// If the query returns no row, nothing is initialized and the object is not added to the
        /// cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_WindowType"))
            {
                provider.Add("@InpWindowTypeID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }
        #endregion DBFetch

        #region InitializeFromDatabase
        [SqlGen(Belridor.Gulliver.Infrastructure.SchemaGeneration.OperationTypeMask.Get)]
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Change events are suppressed while fields are assigned directly, so loading raises
            // no property notifications.
            SuppressEvent = true;
            this.id = GetWindowTypeIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.baseHeight = reader.GetDouble("BaseHeight");
            this.windowHeight = reader.GetDouble("WindowHeight");
            this.isDefault = reader.GetBool("IsDefault");
            this.needsTransfer = reader.GetBool("NeedsTransfer");
            // Stored as a byte and widened to uint here.
            this.endOfDaySheerPresetNumber = reader.GetByte("EndOfDaySheerPresetNumber");
            this.endOfDayBlackoutPresetNumber = reader.GetByte("EndOfDayBlackoutPresetNumber");
            // The parent is not fetched now; the lazy reference resolves it through
            // HyperionInfo.Fetch on first use.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                reader.GetUInt32("ParentHyperionInfoID"), 
                HyperionInfo.Fetch));

            // MarkOld runs before the object goes into the cache, so later FetchInternal calls
            // return this instance already marked as stored.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }
        #endregion InitializeFromDatabase

        #region Delete
        protected override void DeleteDescendants()
        {
            // Presets must be applied while the scene template still exists, because
            // ApplyPresetsToShadeGroups reads it; clearing it first would leave nothing to apply.
            ApplyPresetsToShadeGroups();
            this.SceneTemplateSingleChild.Clear();
        }
        #endregion Delete

        #region SetPropertyInternal
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Rules see the raw value in display units, before the culture conversion below.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "BaseHeight":
                    {
                        double baseHeightInInches = 0.0;
                        if (I18NManager.CurrentCulture.Name == cultureNameUS)
                        {
                            baseHeightInInches = Convert.ToDouble(propertyValue);
                        }
                        else
                        {
                            // Example: 91.4 cm gives 35.984…, stored as 35.98 inches, which then
                            // reads back as 91.39 cm, so centimetre values can shift by a
                            // hundredth.
                            double temp = Convert.ToDouble(propertyValue) / INCHES_TO_CENTIMETER_FACTOR;
                            baseHeightInInches = Math.Round(temp, 2);
                        }
                        oldValue = this.baseHeight;
                        // The comparison uses the rounded inches; an unchanged value raises no
                        // event and leaves the dirty state alone, and the old value is returned
                        // either way.
                        if (Convert.ToDouble(oldValue) != baseHeightInInches)
                        {
                            this.baseHeight = baseHeightInInches;
                            RaisePropertyChangeAndMarkDirty("BaseHeight");
                        }
                        break;
                    }
                case "WindowHeight":
                    {
                        double windowHeightInInches = 0.0;
                        if (I18NManager.CurrentCulture.Name == cultureNameUS)
                        {
                            windowHeightInInches = Convert.ToDouble(propertyValue);
                        }
                        else
                        {
                            double temp = Convert.ToDouble(propertyValue) / INCHES_TO_CENTIMETER_FACTOR;
                            windowHeightInInches = Math.Round(temp, 2);
                        }
                        oldValue = this.windowHeight;
                        if (Convert.ToDouble(oldValue) != windowHeightInInches)
                        {
                            this.windowHeight = windowHeightInInches;
                            RaisePropertyChangeAndMarkDirty("WindowHeight");
                        }
                        break;
                    }
                case "IsDefault":
                    {
                        // The unboxing cast throws InvalidCastException for anything that isn't a
                        // bool.
                        bool isSelected = (bool)propertyValue;

                        oldValue = this.IsDefault;
                        if (isDefault != isSelected)
                        {
                            isDefault = isSelected;
                            // The field is set before the loop, and this object is skipped by
                            // reference; each sibling is cleared through its own IsDefault setter.
                            // Setting false clears only this one, so a parent can end up with no
                            // default.
                            if (isSelected)
                            {
                                // reset all other
                                foreach (WindowType windowType in ((HyperionInfo)(this.BelridorParent)).GetChildWindowTypes())
                                {
                                    if (!ReferenceEquals(windowType, this))
                                    {
                                        windowType.IsDefault = false;
                                    }
                                }
                            }
                            RaisePropertyChangeAndMarkDirty("IsDefault");
                        }
                    }
                    break;
                case "EndOfDayBlackoutPresetNumber":
                    {
                        // Convert.ToUInt32 throws OverflowException for negative input.
                        uint presetNumber = Convert.ToUInt32(propertyValue);

                        oldValue = this.EndOfDayBlackoutPresetNumber;
                        if (Convert.ToUInt32(oldValue) != presetNumber)
                        {
                            this.endOfDayBlackoutPresetNumber = presetNumber;
                            RaisePropertyChangeAndMarkDirty("EndOfDayBlackoutPresetNumber");
                        }
                        break;
                    }
                case "EndOfDaySheerPresetNumber":
                    {
                        uint presetNumber = Convert.ToUInt32(propertyValue);

                        oldValue = this.EndOfDaySheerPresetNumber;
                        if (Convert.ToUInt32(oldValue) != presetNumber)
                        {
                            this.endOfDaySheerPresetNumber = presetNumber;
                            RaisePropertyChangeAndMarkDirty("EndOfDaySheerPresetNumber");
                        }
                        break;
                    }
                default:
                    {
                        // Unknown names go to the base class, and its return value is passed back
                        // unchanged.
                        return base.SetPropertyInternal(propertyName, propertyValue);
                    }

            }

            // Returns the previous value whether or not anything changed.
            return oldValue;
        }

        #endregion SetPropertyInternal

        #region AssignItemInternal
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            // Only shade groups can be assigned; any other type throws.
            if (itemToAssign.ObjectType == ObjectType.ShadeGroup)
            {
                AssociatedShadeGroups.AddItem((ShadeGroup)itemToAssign);
            }
            else
            {
                throw new BelridorInvalidArgumentException(
                    Infrastructure.I18N.I18NStringKey.InvalidObjectDelete, typeof(TimeClock).ToString());
            }
        }
        #endregion AssignItemInternal

        #region UnassignItemInternal

        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            if (itemToUnassign.ObjectType == ObjectType.ShadeGroup)
            {
                AssociatedShadeGroups.RemoveItem((ShadeGroup)itemToUnassign);
                 // After removal the group gets this window type's presets applied once more.
                 ApplyPresetsToShadeGroup((ShadeGroup)itemToUnassign);
            }
            else
            {
                throw new BelridorInvalidArgumentException(
                    Infrastructure.I18N.I18NStringKey.InvalidObjectDelete, typeof(TimeClock).ToString());
            }
        }

        #endregion UnassignItemInternal

        #region LoadItemInternal
        internal override void LoadItemInternal(DomainObjectBase itemToLoad)
        {
            if (itemToLoad.ObjectType == ObjectType.ShadeGroup)
            {
                // Used when filling the association from the database, as
                // FetchAssociatedShadeGroups does.
                AssociatedShadeGroups.LoadItem((ShadeGroup)itemToLoad);
            }
            else
            {
                throw new BelridorInvalidArgumentException(
                    Infrastructure.I18N.I18NStringKey.InvalidObjectDelete, typeof(TimeClock).ToString());
            }
        }
        #endregion LoadItemInternal

        #region AddNewChildInternal
        internal override DomainObjectBase AddNewChildInternal(Infrastructure.DomainObjectFramework.ObjectType childObjectType)
        {
            // The scene controller is the only child type that can be added.
            if (childObjectType==ObjectType.SceneController)
            {
                return (DomainObjectBase)this.SceneTemplateSingleChild.SetNew();
            }
            
            throw new BelridorInvalidArgumentException(
                    Infrastructure.I18N.I18NStringKey.InvalidNewChildObjectType,
                        typeof(ShadeGroup).ToString());
        }
        #endregion AddNewChildInternal

        #region AddSceneTemplate
        private SceneController AddSceneTemplate()
        {
            // Goes through AddNewChildCommand, whose result is cast back to WindowType to read the
            // new template; the constructor ignores the return value.
            return ((WindowType)new AddNewChildCommand(this, ObjectType.SceneController).Execute()).SceneTemplate;
        }

        #endregion AddSceneTemplate

        #region GetBaseHeightForProcessor
        internal uint GetBaseHeightForProcessor()
        {
            // Inches are turned into whole hundredths by truncation, so 36.5 becomes 3650.
            return (uint)(baseHeight * 100.0);
        }
        #endregion GetBaseHeightForProcessor

        #region GetWindowHeightForProcessor
        internal uint GetWindowHeightForProcessor()
        {
            return (uint)(windowHeight * 100.0);
        }
        #endregion GetWindowHeightForProcessor

        #region WriteProperties
        [SqlGen(Belridor.Gulliver.Infrastructure.SchemaGeneration.OperationTypeMask.Get | Belridor.Gulliver.Infrastructure.SchemaGeneration.OperationTypeMask.Add | Belridor.Gulliver.Infrastructure.SchemaGeneration.OperationTypeMask.Update)]
        internal override void WriteProperties(Infrastructure.DomainObjectFramework.IWriter writer)
        {
            // Id and the transfer flag are written even for deleted objects; nothing else is.
            writer.Write("Id", this.Id);
            writer.Write("NeedsTransfer", this.NeedsTransfer);

            if (this.IsDeleted)
                return;

            writer.Write("WhereUsedId",GetWhereUsedId());
            writer.Write("ObjectType", (UInt16)this.ObjectType);
            writer.Write("ParentHyperionInfoID", this.BelridorParent.Id);
            writer.Write("ParentType", (UInt16)this.BelridorParent.ObjectType);
            // Always written as 1.
            writer.Write("DesignRevision", (UInt16)1);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
            writer.Write("SortOrder", this.SortOrder);
            writer.Write("Name", this.Name);
            // Heights go out twice: as truncated hundredths for the processor and as raw inch
            // doubles.
            writer.Write("BaseHeightForProcessor", this.GetBaseHeightForProcessor());
            writer.Write("WindowHeightForProcessor", this.GetWindowHeightForProcessor());
            writer.WriteDouble("BaseHeight", this.baseHeight);
            writer.WriteDouble("WindowHeight", this.windowHeight);
            writer.Write("IsDefault", this.IsDefault);
            // Truncated to a byte, the same width InitializeFromDatabase reads.
            writer.Write("EndOfDaySheerPresetNumber", (byte)this.EndOfDaySheerPresetNumber);
            writer.Write("EndOfDayBlackoutPresetNumber", (byte)this.EndOfDayBlackoutPresetNumber);
        }


        #endregion WriteProperties

        #region Loading ObjectsFromDatabase

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CannotLoadDomainObjectsFromNullReader, "reader");
            }
            // Walks every result set of a multi-result reader and caches every row; rows whose
            // window type is already cached keep the cached instance.
            while (true)
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
                if (!reader.NextResult())
                {
                    break;
                }
            }
        }
        #endregion

        #region AssociatedShadeGroups
        private AssociationList<ShadeGroup, WindowType> AssociatedShadeGroups
        {
            get
            {
                if (associatedShadeGroups == null)
                {
                    // Loaded only once; later reads reuse the list.
                    FetchAssociatedShadeGroups();
                }
                return associatedShadeGroups;
            }
        }

        private void FetchAssociatedShadeGroups()
        {
            bool dirty = false;
            // Both the event suppression and the dirty state are saved so they can be restored
            // after the load.
            bool saveState = SuppressEvent;
            SuppressEvent = true;
            dirty = IsDirty;
            associatedShadeGroups = new AssociationList<ShadeGroup, WindowType>(
                this, "AssociatedShadeGroups");

            // A new object has nothing stored, so its list starts empty without a query.
            if (!this.IsNew)
            {

                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ShadeGroupForWindowType"))
                {
                    provider.Add("@InpWindowTypeID", this.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        ShadeGroup childObject = ShadeGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // The shade group's own dirty state is recorded first so that loading it
                        // into the association doesn't leave a clean group dirty.
                        bool savedState = childObject.IsDirty;
                        LoadItemInternal(childObject);
                        if (!savedState)
                            childObject.MarkClean();
                        childObject.MarkOld();
                    }
                }
            }

            // If this object was clean before, any dirtiness picked up while filling the list is
            // discarded.
            if (!dirty)
                this.MarkClean();
            SuppressEvent = saveState;
        }

        public ReadOnlyCollection<ShadeGroup> GetAssignedShadeGroups()
        {
            // Triggers the lazy load and returns a read-only view.
            return AssociatedShadeGroups.GetContents();
        }

        public BelridorObservableReadOnlyCollection<ShadeGroup> ObservableAssignedShadeGroups 
        {
            get
            {
                return AssociatedShadeGroups.GetObservableContents();
            }
        }

        public void UnassignShadeGroup(ShadeGroup shadeGroup)
        {
            // Unassigning goes through a command object rather than calling UnassignItemInternal
            // directly.
            UnassignItemCommand unassignCommand = new UnassignItemCommand(this, shadeGroup);
            unassignCommand.Execute();
        }

        public void AssignShadeGroup(ShadeGroup shadeGroup)
        {
            // Assigning likewise goes through a command object.
            AssignItemCommand command = new AssignItemCommand(this, shadeGroup);
            command.Execute();
        }
        #endregion AssociatedShadeGroups
        #region LoadChildInternal
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // The scene controller is the only one-to-one child that can be loaded; any other type
            // throws NotSupportedException.
            if (child.ObjectType == ObjectType.SceneController)
            {
                SceneTemplateSingleChild.Set((SceneController)child);
            }
            else
            {
                throw new NotSupportedException(stringManager.GetExceptionString(
                    Infrastructure.I18N.I18NStringKey.OneToOneChildNotSupported,child.ObjectType.ToString(),this.ObjectType.ToString()));
            }
        }
        #endregion LoadChildInternal

        #region ApplyPresetsToShadeGroups
        /// <summary>
        /// Method applies window type presets to the shade group scene controller based 
        /// the number of shadegroup scenes and window type scenes, scene name and their
        /// reltionship with predefined commands.
        /// step1: If window is of type sheer or blackout end of day preset number will be
        /// done on the shade group, if it is neither of these two preset number of shade 
        /// group will be set to noassignment.
        /// step2: sceneTemplate is found set on the shade group and name of the scene is 
        /// set and combined with override parameters and assignmentCommandType if available.
        /// step3: If the default sceneTemplate has more number of scenes than the shadegroup
        /// sceneTemplate scenes then add sceneTemplate(increment the default variable), update 
        /// the name and override parameters for new scene. If the shadegroup scene has more 
        /// scenes than default sceneTemplate then remove scenes accordingly.
        /// </summary>
        public void ApplyPresetsToShadeGroups()
        {
            foreach (ShadeGroup shadeGroup in GetAssignedShadeGroups())
            {
                ApplyPresetsToShadeGroup(shadeGroup);
            }
        }

        public void ApplyPresetsToShadeGroup(ShadeGroup shadeGroup)
        {
            ApplyPresetsToShadeGroupPrivate(shadeGroup);
        }

        private void ApplyPresetsToShadeGroupPrivate(ShadeGroup shadeGroup)
        {
            // Sheer is tested before blackout, so a fabric that reports both gets the sheer
            // preset.
            if (shadeGroup.Fabric.IsSheer())
            {
                shadeGroup.EndOfDayPresetNumber = (byte)EndOfDaySheerPresetNumber;
            }
            else if (shadeGroup.Fabric.IsBlackOut())
            {
                shadeGroup.EndOfDayPresetNumber = (byte)EndOfDayBlackoutPresetNumber;
            }
            else
            {
                // Fabrics that are neither sheer nor blackout get a fixed 255.
                shadeGroup.EndOfDayPresetNumber = 255;
            }

            // Scenes are matched to templates by number; the loop stops at the first template with
            // no matching scene, so templates after that gap are not applied in this pass.
            foreach (SceneTemplate sceneTemplate in SceneTemplate.GetChildSceneTemplates())
            {
                Scene scene = shadeGroup.SceneController.ObservableScenes.FirstOrDefault(s => s.Number == sceneTemplate.Number);
                if (scene == null)
                {
                    break;
                }
                ApplySceneTemplateToScene(sceneTemplate, scene);
            }

            if (SceneTemplate != null && shadeGroup != null && shadeGroup.SceneController != null)
            {
                // The scene count is then reconciled with the template count: missing scenes are
                // added and filled from templates, and surplus scenes are cut from the end.
                if (shadeGroup.SceneController.ObservableScenes.Count < SceneTemplate.ObservableSceneTemplates.Count)
                {
                    int scenesToAdd = SceneTemplate.ObservableSceneTemplates.Count - shadeGroup.SceneController.ObservableScenes.Count;
                    // The counter starts two below the current scene count and is raised before
                    // each lookup; with 3 scenes and 5 templates, scenesToAdd is 2 and templates
                    // numbered 2 and 3 are fetched.
                    int lastFixSceneIncrementor = shadeGroup.SceneController.ObservableScenes.Count - 2;
                    while (scenesToAdd > 0)
                    {
                        lastFixSceneIncrementor++;
                        SceneTemplate childSceneTemplate = SceneTemplate.GetChildSceneTemplateByNumber(lastFixSceneIncrementor);
                        // The new scene takes its number from the template it is built from.
                        Scene scene = shadeGroup.SceneController.AddNewScene(childSceneTemplate.Number);
                        ApplySceneTemplateToScene(childSceneTemplate, scene);
                        scenesToAdd--;
                    }
                }
                else if (shadeGroup.SceneController.ObservableScenes.Count > SceneTemplate.ObservableSceneTemplates.Count)
                {
                    int scenesToBeDeleted = shadeGroup.SceneController.ObservableScenes.Count - SceneTemplate.ObservableSceneTemplates.Count;
                    // Surplus scenes are removed from the end of the list; with 6 scenes and 4
                    // templates, 2 are removed.
                    shadeGroup.SceneController.RemoveScenesFromEndOfList((uint)scenesToBeDeleted);
                }
            }
        }

        private void ApplySceneTemplateToScene(SceneTemplate sceneTemplate, Scene currentScene)
        {
            // Every preset assignment in the scene takes the template's command type, then each
            // override parameter; parameters not listed as overrides keep their current values.
            currentScene.Name = sceneTemplate.Name;
            foreach (PresetAssignment presetAssignment in currentScene.GetChildPresetAssignments())
            {
                presetAssignment.AssignmentCommandType = sceneTemplate.AssignmentCommandType;
                foreach (AssignmentCommandParameter assignmentCommandParameter in sceneTemplate.GetOverrideParameters())
                {
                    presetAssignment.SetAssignmentCommandParameter(assignmentCommandParameter.ParameterType, assignmentCommandParameter.ParameterValue);
                }
            }
        }
        #endregion ApplyPresetsToShadeGroups
        #endregion Class Methods
    }

    #region WindowTypeCompiler

    /// <summary>
    /// A singleton compile step that runs before compilation.
    /// </summary>
    public class WindowTypeCompiler : Belridor.Gulliver.Infrastructure.DomainObjectFramework.CompilerProcessorBase
    {
        /// <summary>
        /// Created eagerly when the class is first used; the private constructor prevents other
        /// instances.
        /// </summary>
        private static WindowTypeCompiler instance = new WindowTypeCompiler();

        private WindowTypeCompiler()
        {
        }

        public static WindowTypeCompiler Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// All window types are loaded into the cache first, so GetAll sees every one. Presets are
        /// then pushed onto the assigned shade groups. Shade groups in areas needing transfer are
        /// flagged as well, and finally the project is saved.
        /// </summary>
        public override void OnBeforeCompile()
        {
            int progressStepCounter = 0;

            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.WindowType);
            List<Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject> windowTypes = Cache.GetCache().GetAll(ObjectType.WindowType);
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.ShadeGroup);
            List<Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject> shadeGroups = Cache.GetCache().GetAll(ObjectType.ShadeGroup);

            foreach (WindowType wt in windowTypes)
            {
                // Window types with no assigned shade groups are skipped, but they still count
                // toward progress.
                if(wt.GetAssignedShadeGroups().Count>0)
                    wt.ApplyPresetsToShadeGroups();
                ProgressStepChanged(++progressStepCounter, windowTypes.Count, ObjectType.WindowType.ToString());
            }
            progressStepCounter = 0;
            foreach (ShadeGroup shadeGroup in shadeGroups)
            {
                Area area = shadeGroup.BelridorParent as Area;
                // Progress in this loop advances only for groups whose area needs transfer, while
                // the total is the count of all shade groups.
                if (area.HyperionSettings.NeedsTransfer)
                {
                    // A group is flagged only when it has both a window type and a facing
                    // direction.
                    if (shadeGroup.WindowType != null && shadeGroup.FacingDirection != null)
                        shadeGroup.NeedsTransfer = true;
                    ProgressStepChanged(++progressStepCounter, shadeGroups.Count, ObjectType.Space.ToString());
                }
            }
            // Saves the project so the refreshed presets and transfer flags are stored before
            // compilation.
            Project.SaveProject(false, true);
        }

        /// <summary>
        /// Nothing to do after compilation.
        /// </summary>
        public override void OnAfterCompile()
        {

        }

        public override string Description
        {
            get
            {
                // Returns the localized compiler name for display.
                return Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(
               Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.WindowTypeCompilerName);

            }
        }
    }
    #endregion WindowTypeCompiler
}
