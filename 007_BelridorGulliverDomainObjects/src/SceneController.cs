/*
 * Keeps the ordered scenes and scene templates that belong to one parent, which may be an area,
 * shade group, window type or device. It is the route by which those children are created, moved,
 * copied or removed. Construction chooses the default children from the parent type. Instances
 * loaded from the project database come through FetchInternal, which checks the delete manager and
 * the cache before reading a row with InitializeFromDatabase. Both child lists are built and
 * fetched lazily on first access, and every public add runs a command whose result is then read
 * back from those lists. Slider and DMX scenes share a deactivate-device scene that is created
 * with the first of them and removed once neither kind remains.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Adds two lazily loaded child lists and a cached model info to what ProjectDomainObjectBase
    /// provides; id, name, parent and template fields come from the base.
    /// </summary>
    public class SceneController : ProjectDomainObjectBase
    {
        /// <summary>
        /// Runs once before the type is first used and registers CannotCopySceneToDifferentParent
        /// against CopySceneCommand for this class, so the rule is in place before any copy targets
        /// a scene controller.
        /// </summary>
        static SceneController()
        {
            CannotCopySceneToDifferentParent.Create(typeof(CopySceneCommand), typeof(SceneController), I18NStringKey.ScenesMayOnlyBeCopiedToTheSameParentSceneController);
        }

        /// <summary>
        /// Used only for loading: it sets the object type and leaves every other field for
        /// InitializeFromDatabase to fill in.
        /// </summary>
        private SceneController()
        {
            ObjectType = ObjectType.SceneController;
        }

        /// <summary>
        /// Device constructor: after the base constructor attaches the parent, it adds one scene
        /// per entry in the model's SceneInfoList, numbered and named from that entry.
        /// SceneControllerInfo is found through a ControlStationDevice ancestor, so this path needs
        /// one; a null info makes the loop throw NullReferenceException.
        /// </summary>
        private SceneController(string name, DomainDeviceBase belridorParent)
            : base(ObjectType.SceneController, name, belridorParent)
        {
            foreach (SceneInfo sceneInfo in SceneControllerInfo.SceneInfoList)
            {
                AddNewSceneWithSceneNumber(sceneInfo.SceneNumber).Name = sceneInfo.Description;
            }
        }

        /// <summary>
        /// Constructor for area, shade group and window type parents. Create routes only those
        /// three types here, and the default branch throws for anything else.
        /// </summary>
        private SceneController(string name, ProjectDomainObjectBase belridorParent) :
            base(ObjectType.SceneController, name, belridorParent)
        {
            uint sceneNumber;
            Scene newScene;
            DefaultAssignableObjectValues defaultAssignableObjectValues = Singleton<DefaultAssignableObjectValues>.Instance;
            int defaultSceneCount = defaultAssignableObjectValues.GetDefaultSceneInformation().Count;

            // Switches on the parent set by the base constructor, so the parent must already be
            // attached at this point.
            switch (BelridorParent.ObjectType)
            {
                // A shade group gets five scenes: open and close at their configured numbers, then
                // three added without a number. Each is filled with default preset assignments.
                case ObjectType.ShadeGroup:
                    newScene = AddNewSceneWithSceneNumber(defaultAssignableObjectValues.OpenPresetNumber);
                    newScene.AddNewPresetAssignmentsWithDefaultValues();

                    newScene = AddNewSceneWithSceneNumber(defaultAssignableObjectValues.ClosePresetNumber);
                    newScene.AddNewPresetAssignmentsWithDefaultValues();

                    newScene = AddNewScene();
                    newScene.AddNewPresetAssignmentsWithDefaultValues();
                    newScene = AddNewScene();
                    newScene.AddNewPresetAssignmentsWithDefaultValues();
                    newScene = AddNewScene();
                    newScene.AddNewPresetAssignmentsWithDefaultValues();
                    break;

                case ObjectType.Area:
                    // One scene per default entry, and only the off scene gets its number
                    // explicitly. For example, with four defaults and an off scene number of 0,
                    // pass 0 adds scene 0 directly and passes 1 to 3 call AddNewScene().
                    for (sceneNumber = 0; sceneNumber < defaultSceneCount; sceneNumber++)
                    {
                        if (sceneNumber == defaultAssignableObjectValues.OffSceneNumber)
                        {
                            newScene = AddNewSceneWithSceneNumber(defaultAssignableObjectValues.OffSceneNumber);
                        }
                        else
                        {
                            newScene = AddNewScene();
                        }

                        newScene.AddNewPresetAssignmentsWithDefaultValues();
                    }

                    break;

                // Window types hold scene templates instead of scenes, in the same open, close and
                // three-extra layout, with no preset assignments. Storing templates in newScene
                // compiles only because SceneTemplate is assignable to Scene.
                case ObjectType.WindowType:
                    newScene = AddNewSceneTemplateWithSceneNumber(defaultAssignableObjectValues.OpenPresetNumber);
                    newScene = AddNewSceneTemplateWithSceneNumber(defaultAssignableObjectValues.ClosePresetNumber);
                    newScene = AddNewSceneTemplate();
                    newScene = AddNewSceneTemplate();
                    newScene = AddNewSceneTemplate();
                    break;

                default:
                    throw new BelridorException(I18NStringKey.UnexpectedBaseTypeForX, BelridorParent.ObjectType.ToString());
            }
        }

        /// <summary>
        /// Backing fields for the lazy properties below; null means the list has not yet been built
        /// and fetched.
        /// </summary>
        private SceneList childScenes;
        private SceneTemplateList childSceneTemplates;
        private SceneControllerInfo sceneControllerInfo;

        #region Properties

        /// <summary>
        /// Builds the scene list on first access, so any member that touches ChildScenes may
        /// trigger a load. Shade group parents get a list carrying the shade group explanatory
        /// phrase; all other parents get a plain list.
        /// </summary>
        private SceneList ChildScenes
        {
            get
            {
                if (childScenes == null)
                {
                    if (BelridorParent is ShadeGroup)
                    {
                        childScenes = new SceneList(this, "ChildScenes", stringManager.GetString(I18NStringKey.ShadeGroupSceneExplanatoryPhrase));
                    }
                    else
                    {
                        childScenes = new SceneList(this, "ChildScenes");
                    }
                    // Fetch runs right after construction, so the list is already filled the first
                    // time it is returned.
                    childScenes.Fetch();
                }
                return childScenes;
            }
        }

        /// <summary>
        /// Same lazy pattern for templates, except that this list always receives the shade group
        /// explanatory phrase, whatever the parent type.
        /// </summary>
        private SceneTemplateList ChildSceneTemplates
        {
            get
            {
                if (childSceneTemplates == null)
                {
                    childSceneTemplates = new SceneTemplateList(this, "ChildSceneTemplates", stringManager.GetString(I18NStringKey.ShadeGroupSceneExplanatoryPhrase));
                    childSceneTemplates.Fetch();
                }
                return childSceneTemplates;
            }
        }

        private SceneControllerInfo SceneControllerInfo
        {
            get
            {
                // The info is cached only once it is found. Without a ControlStationDevice
                // ancestor the property returns null and repeats the ancestor lookup on the next
                // access.
                if (sceneControllerInfo == null)
                {
                    ControlStationDevice controlStationDeviceParent = (ControlStationDevice)this.GetAncestorObject(ObjectType.ControlStationDevice);
                    if (controlStationDeviceParent != null)
                    {
                        sceneControllerInfo = controlStationDeviceParent.ModelInfo.SceneControllerInfo;
                    }
                }
                return sceneControllerInfo;
            }
        }

        /// <summary>
        /// Null when no model info is available, which is the case for any controller without a
        /// ControlStationDevice ancestor.
        /// </summary>
        public uint? ComponentNumber
        {
            get
            {
                if (SceneControllerInfo != null)
                {
                    return SceneControllerInfo.ComponentNumber;
                }
                return null;
            }
        }
        #endregion

        #region Repository

        /// <summary>
        /// Resolves an id to one shared instance. Ids queued for deletion yield null, and a cached
        /// instance is reused without touching the reader. Otherwise a new object is loaded, either
        /// by querying the id when reader is null or from the reader's current row. The cache add
        /// at the end of InitializeFromDatabase is what makes later calls return the same object.
        /// </summary>
        private static SceneController FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.SceneController, id))
            {
                return null;
            }

            SceneController sceneController = Cache.GetCache().Get(ObjectType.SceneController, id) as SceneController;

            if (sceneController == null)
            {
                sceneController = new SceneController();

                if (null == reader)
                {
                    sceneController.DBFetch(id);
                }
                else
                {
                    sceneController.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(sceneController);
        }

        // For internal use.
        internal static SceneController Create(string name, ProjectDomainObjectBase belridorParent)
        {
            // Area, shade group and window type use the ProjectDomainObjectBase constructor. For a
            // device, the explicit cast makes overload resolution pick the device constructor;
            // without it the argument's static type would bind to the other one.
            if (belridorParent is Area || belridorParent is ShadeGroup || belridorParent is WindowType)
            {
                // Shade group and Window Treatment
                return new SceneController(name, belridorParent);
            }
            else if (belridorParent is DomainDeviceBase)
            {
                // Keypad
                return new SceneController(name, (DomainDeviceBase)belridorParent);
            }
            else
            {
                // Any other parent type is rejected, with its object type in the message.
                throw new BelridorInvalidArgumentException(I18NStringKey.UnexpectedBaseTypeForX, belridorParent.ObjectType);
            }
        }

        /// <summary>
        /// Reads the id from the current row and passes the reader along, so a cache miss
        /// initialises from that row instead of issuing a new query.
        /// </summary>
        internal static SceneController CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetSceneControllerIdFromReader(reader), reader);
        }

        public static SceneController Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// .Value requires the SceneControllerID column to be non-null; a null value throws
        /// InvalidOperationException.
        /// </summary>
        public static uint GetSceneControllerIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("SceneControllerID").Value;
        }
        #endregion

        #region DatabaseIntegrity
        /// <summary>
        /// Delegates association repair to the shared resolver and returns the issue details it
        /// produces.
        /// </summary>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        #endregion

        /// <summary>
        /// Queries sel_SceneController for one id and initialises from the first row only. If no
        /// row comes back, the object stays uninitialised and is not added to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider BelridorDataReader = DataAccessManager.NewProjectProvider("sel_SceneController"))
            {
                BelridorDataReader.Add("@InpSceneControllerID", id);

                IBelridorDataReader ar = BelridorDataReader.ExecuteReader();

                if (ar.Read())
                {
                    InitializeFromDatabase(ar);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // SuppressEvent stays set for the whole load and is cleared only after MarkOld, so
            // every field assignment in between happens with it on.
            this.SuppressEvent = true;

            id = GetSceneControllerIdFromReader(reader);

            // WhereUsedId must be present, while the four template columns are read as possibly
            // null.
            uint whereID = reader.GetNotNullUInt32("WhereUsedId");

            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereID);

            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // Side effect - register this project domain object as a child of another project domain object (or root node)
            ObjectType parentType = (ObjectType)reader.GetUInt16("ParentType");
            // SetParent receives the id together with the matching Fetch method rather than
            // calling it, so the parent object is not loaded here.
            this.SetParent(parentType, reader.GetUInt32("ParentID"));

            this.MarkOld();

            this.SuppressEvent = false;

            // Added to the cache last, once every field is set, so FetchInternal finds this
            // instance on later lookups of the same id.
            Cache.GetCache().Add(this);
        }

        #region Inheritance

        /// <summary>
        /// Deleting a controller deletes only the list that matches its parent: templates under a
        /// window type, scenes otherwise. Reading either property loads that list first if needed.
        /// </summary>
        protected override void DeleteDescendants()
        {
            if (this.BelridorParent != null && this.BelridorParent.ObjectType == ObjectType.WindowType)
            {
                this.ChildSceneTemplates.DeleteAll();
            }
            else
            {
                this.ChildScenes.DeleteAll();
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules registered for this type check the change before the base class
            // applies it.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        /// <summary>
        /// A controller counts as non-legacy when it sits under a ControlStationDevice, directly
        /// under a leaf area, or under a shade group. Non-legacy controllers are mapped to the
        /// parent's processors and master processor. Legacy ones are recorded by id alone.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            ControlStationDevice controlStationDeviceParent = (ControlStationDevice)this.GetAncestorObject(ObjectType.ControlStationDevice);

            bool belridorParentIsNonLegacyArea = false;

            if (controlStationDeviceParent != null)
            {
                belridorParentIsNonLegacyArea = true;
            }
            else
            {
                if (this.BelridorParent is Area && ((Area)this.BelridorParent).IsLeaf)
                {
                    belridorParentIsNonLegacyArea = true;
                }
                else if (this.BelridorParent is ShadeGroup)
                {
                    belridorParentIsNonLegacyArea = true;
                }
            }

            if (belridorParentIsNonLegacyArea)
            {
                ReadOnlyCollection<uint> processorsToTransferToIds = this.BelridorParent.ProcessorsToTransferToIds;
                uint? masterProcessorId = this.BelridorParent.MasterProcessorId;

                // With no target processors, or with no master, nothing is added to the map for
                // this controller.
                if (processorsToTransferToIds.Count > 0 && masterProcessorId != null)
                {
                    ObjectToProcessorMap.Add(this, processorsToTransferToIds, masterProcessorId);
                }
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        /// <summary>
        /// Touches scenes only; scene templates keep their assignments.
        /// </summary>
        public void RemoveAssignableObjectFromScenes(IAssignableObject assignableObject)
        {
            foreach (Scene scene in this.ChildScenes)
            {
                scene.RemovePresetAssignment(assignableObject);
            }
        }

        /// <summary>
        /// Each added scene copies an existing scene number chosen from
        /// DefaultAssignableObjectValues. In repeat mode every new scene copies the last defined
        /// one; with 16 defined scenes, each copy comes from scene 15. Otherwise the source depends
        /// on the current count of non-device scenes, which grows by one per pass. With 10 such
        /// scenes, the passes ask for GetSceneNumberToCopy(10), then 11, and so on.
        /// </summary>
        public void AddScenes(uint numberOfScenesToAdd)
        {
            DefaultAssignableObjectValues defaultAssignableObjectValues = Singleton<DefaultAssignableObjectValues>.Instance;

            if (defaultAssignableObjectValues.RepeatLastDefinedSceneForRemainingScenes)
            {
                uint lastSceneNumber = defaultAssignableObjectValues.NumberOfDefinedScenesPerArea - 1;
                for (int index = 0; index < numberOfScenesToAdd; index++)
                {
                    // lastSceneNumber is a uint, so this binds to the AddNewScene(uint) copy
                    // overload, not the int index overload.
                    AddNewScene(lastSceneNumber);
                }
            }
            else
            {
                for (int index = 0; index < numberOfScenesToAdd; index++)
                {
                    uint sceneNumberToCopy = defaultAssignableObjectValues.GetSceneNumberToCopy(
                        (uint)this.ChildScenes.Count(p => !p.IsDeviceScene));
                    AddNewScene(sceneNumberToCopy);
                }
            }
        }

        /// <summary>
        /// Template counterpart of AddScenes without the repeat mode; the copy source is derived
        /// again on each pass from the count of non-device templates.
        /// </summary>
        public void AddSceneTemplates(uint numberOfScenesToAdd)
        {
            DefaultAssignableObjectValues defaultAssignableObjectValues = Singleton<DefaultAssignableObjectValues>
                .Instance;
            {
                for (int index = 0; index < numberOfScenesToAdd; index++)
                {
                    uint sceneNumberToCopy = defaultAssignableObjectValues.GetSceneNumberToCopy(
                        (uint)this.ChildSceneTemplates.Count(p => !p.IsDeviceScene));
                    AddNewSceneTemplate(sceneNumberToCopy);
                }
            }
        }

        /// <summary>
        /// Deletes the last non-device scene once per pass, so device scenes are skipped and
        /// survive. Last throws when no non-device scene remains, so the count must not exceed the
        /// number available.
        /// </summary>
        public void RemoveScenesFromEndOfList(uint numberOfScenesToRemove)
        {
            for (int index = 0; index < numberOfScenesToRemove; index++)
            {
                this.ChildScenes.Last(p => !p.IsDeviceScene).Delete();
            }
        }

        /// <summary>
        /// Same rule for templates: only non-device templates are removed, and a pass throws if
        /// none are left.
        /// </summary>
        public void RemoveSceneTemplatesFromEndOfList(uint numberOfSceneTemplatesToRemove)
        {
            for (int index = 0; index < numberOfSceneTemplatesToRemove; index++)
            {
                this.ChildSceneTemplates.Last(p => !p.IsDeviceScene).Delete();
            }
        }

        public void AddSliderScene(ControlStationDevice controlStationDevice)
        {
            //Add Deactivate_Device_Sceneany if no other device scene is present
            bool sliderSceneIsPresent = ChildScenes.Any(p => p.IsSliderScene);
            Scene sliderScene = null;

            // Only the slider check guards this call; CreateDeactivateSceneIfNecessary checks
            // again itself, so an existing deactivate scene from a DMX scene is not duplicated.
            if (!sliderSceneIsPresent)
            {
                CreateDeactivateSceneIfNecessary();
            }

            // The scene is named from the device's parent and added first, then numbered, so
            // GetNextAvailableSliderSceneNumber can leave it out of the taken numbers.
            sliderScene = AddNewScene(stringManager.GetString(I18NStringKey.SliderDeviceSceneNameFormattedStringWithParameters, controlStationDevice.BelridorParent.Name));
            sliderScene.Number = GetNextAvailableSliderSceneNumber(sliderScene);
            // The single assignment targets the parent area with FadeDeviceToPercent and stores
            // the device id as its DeviceId parameter; the cast requires an Area parent.
            sliderScene.AddNewPresetAssignment((Area) this.BelridorParent, AssignmentCommandType.FadeDeviceToPercent)
                .UpdateParameter(AssignmentCommandParameterType.DeviceId, (int) controlStationDevice.Id);
        }

        /// <summary>
        /// A null scene is ignored. The owning area is resolved before Delete, and the slider check
        /// then runs on that area's scene controller, which need not be this instance.
        /// </summary>
        internal void RemoveSliderScene(Scene sliderScene)
        {
            if (sliderScene != null)
            {
                Area area = (Area)sliderScene.GetAncestorObject(ObjectType.Area);
                sliderScene.Delete();
                bool sceneControllerHasNoAssociatedSliders =
                    !area.SceneController.GetChildScenes().Any(p => p.IsSliderScene);

                if (sceneControllerHasNoAssociatedSliders)
                {
                    area.SceneController.RemoveDeactivateDeviceSceneIfPossible();
                }
            }
        }

        /// <summary>
        /// The deactivate scene is removed only when neither slider nor DMX scenes remain. First
        /// then expects one to exist and throws when there is none.
        /// </summary>
        private void RemoveDeactivateDeviceSceneIfPossible()
        {
            bool noSlidersInSceneController = !ChildScenes.Any(scene => scene.IsSliderScene);

            if (noSlidersInSceneController)
            {
                bool noDmxScene = !ChildScenes.Any(scene => scene.IsDMXScene);

                if (noDmxScene)
                {
                    Scene deactivateScene = ChildScenes.First(scene => scene.IsDeactivateDeviceScene);
                    deactivateScene.Delete();
                }
            }
        }

        /// <summary>
        /// Returns the lowest number from 18 to 32 not used by another slider scene. The new scene
        /// is excluded, so its own current number does not block a slot. With sliders at 18, 19 and
        /// 21, the result is 20; when all fifteen are used, the initial 18 is returned. The
        /// deferred query is run again for each Contains call.
        /// </summary>
        private uint GetNextAvailableSliderSceneNumber(Scene newScene)
        {
            uint nextAvailableSceneNumber = 18;

            IEnumerable<uint> sliderSceneNumbers =
                ChildScenes
                    .Where(scene => scene.IsSliderScene && !scene.Equals(newScene))
                    .Select(scene => scene.Number);

            for (uint i = 18; i <= 32; i++)
            {
                if (!sliderSceneNumbers.Contains(i))
                {
                    nextAvailableSceneNumber = i;
                    break;
                }
            }
            return nextAvailableSceneNumber;
        }

        /// <summary>
        /// Keeps at most one DMX scene: if one is present, nothing happens. Otherwise it ensures
        /// the deactivate scene first, then adds scene 33 with a FadeDeviceToPercent assignment on
        /// the parent area that carries the device id.
        /// </summary>
        internal void AddDMXScene(ControlStationDevice controlStationDevice)
        {
            bool dmxSceneIsPresent = ChildScenes.Any(p => p.IsDMXScene);

            if (!dmxSceneIsPresent)
            {
                CreateDeactivateSceneIfNecessary();

                var sliderScene = AddNewScene(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DMXDeviceScene_DefaultName));
                sliderScene.Number = 33;
                sliderScene.AddNewPresetAssignment((Area)this.BelridorParent, AssignmentCommandType.FadeDeviceToPercent)
                    .UpdateParameter(AssignmentCommandParameterType.DeviceId, (int)controlStationDevice.Id);
            }
        }

        /// <summary>
        /// Adds the shared deactivate-device scene as number 17, with a FadeDeviceToPercent
        /// assignment on the parent area and no device id, unless one already exists.
        /// </summary>
        private void CreateDeactivateSceneIfNecessary()
        {
            bool deactivateDeviceSceneIsPresent = ChildScenes.Any(p => p.IsDeactivateDeviceScene);

            if (!deactivateDeviceSceneIsPresent)
            {
                Scene deactivateDeviceScene =
                    AddNewScene(BelridorI18NReader.GetReader().GetInstance().GetString(
                        I18NStringKey.SystemDeactivateDeviceScene_DefaultName));
                deactivateDeviceScene.Number = 17;
                deactivateDeviceScene.AddNewPresetAssignment((Area) this.BelridorParent,
                    AssignmentCommandType.FadeDeviceToPercent);
            }
        }

        /// <summary>
        /// Deletes the first DMX scene if there is one, then tries to drop the deactivate scene,
        /// which stays while any slider scene remains.
        /// </summary>
        internal void RemoveDMXScene()
        {
            bool dmxSceneIsPresent = ChildScenes.Any(p => p.IsDMXScene);

            if (dmxSceneIsPresent)
            {
                Scene sceneToDelete = ChildScenes.First(scene => scene.IsDMXScene);
                sceneToDelete.Delete();
                RemoveDeactivateDeviceSceneIfPossible();
            }
        }
        
        /// <summary>
        /// Adds the zone to every scene that lacks it, skipping device and daylighting scenes.
        /// ContainsAssignableObject prevents duplicates, and templates are not touched.
        /// </summary>
        public void AddZoneToScenes(Zone zone)
        {
            foreach (Scene scene in this.ChildScenes)
            {
                if (!scene.ContainsAssignableObject(zone) && !scene.IsDeviceScene && !scene.IsDaylightingScene)
                {
                    scene.AddNewPresetAssignment(zone);
                }
            }
        }

        #endregion

        #region AddNewChild

        #region Signatures

        /// <summary>
        /// Same value as CalculateComponentNumber; WriteProperties writes both columns.
        /// </summary>
        internal ushort CalculateComponentNumberInCommunicationsMaster()
        {
            return CalculateComponentNumber();
        }

        /// <summary>
        /// Returns 0 without model info; otherwise returns the model's component number narrowed to
        /// ushort.
        /// </summary>
        internal ushort CalculateComponentNumber()
        {
            if (SceneControllerInfo == null)
            {
                return 0;
            }
            else
            {
                return (ushort)SceneControllerInfo.ComponentNumber;
            }        
        }

        /// <summary>
        /// Taken from the ControlStationDevice ancestor and null without one, which WriteProperties
        /// stores as a null CommunicationsMasterDeviceID.
        /// </summary>
        internal DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                ControlStationDevice controlStationDeviceParent =
                    (ControlStationDevice) this.GetAncestorObject(ObjectType.ControlStationDevice);

                if (controlStationDeviceParent != null)
                {
                    return controlStationDeviceParent.CommunicationsMasterDevice;
                }

                return null;
            }
        }

        #endregion

        #region Project Domain Object Add New Child

        /// <summary>
        /// These overrides dispatch on the child type to the matching list, and any type other than
        /// Scene or SceneTemplate throws. This form appends with the list's defaults.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            switch (childObjectType)
            {
                case ObjectType.Scene:
                    return this.ChildScenes.AddNew();
                case ObjectType.SceneTemplate:
                    return this.ChildSceneTemplates.AddNew();
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildTypeX_IsNotSupportedByParentDomainObject, typeof(SceneController).ToString());
            }
        }

        #endregion

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.Scene:
                    // The cast makes the call use DomainObjectListBase's AddNew(string) overload
                    // for both lists.
                    return ((DomainObjectListBase<Scene, SceneController>)this.ChildScenes).AddNew(name);
                case ObjectType.SceneTemplate:
                    return ((DomainObjectListBase<SceneTemplate, SceneController>)this.ChildSceneTemplates).AddNew(name);
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildTypeX_IsNotSupportedByParentDomainObject, typeof(SceneController).ToString());
            }
        }

        /// <summary>
        /// Inserts at the given position instead of appending; the public callers then read the new
        /// child back at that same index.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            switch (childObjectType)
            {
                case ObjectType.Scene:
                    return this.ChildScenes.InsertNew(index);
                case ObjectType.SceneTemplate:
                    return this.ChildSceneTemplates.InsertNew(index);
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildTypeX_IsNotSupportedByParentDomainObject, typeof(SceneController).ToString());
            }
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.Scene:
                    return this.ChildScenes.InsertNew(index, name);
                case ObjectType.SceneTemplate:
                    return this.ChildSceneTemplates.InsertNew(index, name);
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildTypeX_IsNotSupportedByParentDomainObject, typeof(SceneController).ToString());
            }
        }

        #region Internal

        /// <summary>
        /// Not an override: it passes the default scene number straight to the list's AddNew(uint).
        /// </summary>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, uint defaultSceneNumberToCopy)
        {
            switch (childObjectType)
            {
                case ObjectType.Scene:
                    return this.ChildScenes.AddNew(defaultSceneNumberToCopy);
                case ObjectType.SceneTemplate:
                    return this.ChildSceneTemplates.AddNew(defaultSceneNumberToCopy);
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildTypeX_IsNotSupportedByParentDomainObject, typeof(SceneController).ToString());
            }
        }

        internal DomainObjectBase CopySceneInternal(Scene sceneToCopyFrom)
        {
            return this.ChildScenes.AddNew(sceneToCopyFrom);
        }

        internal Scene AddNewSceneWithSceneNumberInternal(uint sceneNumber)
        {
            return this.ChildScenes.AddNewSceneWithSceneNumber(sceneNumber);
        }

        internal SceneTemplate AddNewSceneTemplateWithSceneNumberInternal(uint sceneNumber)
        {
            return this.ChildSceneTemplates.AddNewSceneTemplateWithSceneNumber(sceneNumber);
        }

        #endregion

        #region MoveChild
        /// <summary>
        /// Appends a moved child to its list, while the indexed overload below inserts it.
        /// Unsupported types throw in both.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Scene:
                    this.ChildScenes.Add((Scene) child);
                    break;
                case ObjectType.SceneTemplate:
                    this.ChildSceneTemplates.Add((SceneTemplate) child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildTypeX_IsNotSupportedByParentDomainObject, typeof(SceneController).ToString());
            }
        }

        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Scene:
                    this.ChildScenes.Insert(index, (Scene) child);
                    break;
                case ObjectType.SceneTemplate:
                    this.ChildSceneTemplates.Insert(index, (SceneTemplate) child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ChildTypeX_IsNotSupportedByParentDomainObject, typeof(SceneController).ToString());
            }
        }
        #endregion

        /// <summary>
        /// Places an already loaded child into its list. Unlike the add and move methods, it
        /// ignores an unsupported type instead of throwing.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Scene:
                    this.ChildScenes.LoadItem((Scene)child);
                    break;
                case ObjectType.SceneTemplate:
                    this.ChildSceneTemplates.LoadItem((SceneTemplate)child);
                    break;
            }
        }

        #endregion

        #region GetChildren
        /// <summary>
        /// Read-only and observable views over the lists; the first read may trigger a fetch.
        /// </summary>
        public ReadOnlyCollection<Scene> GetChildScenes()
        {
            return this.ChildScenes.GetContents();
        }

        public BelridorObservableReadOnlyCollection<Scene> ObservableScenes
        {
            get
            {
                return this.ChildScenes.GetObservableContents();
            }
        }

        public ReadOnlyCollection<SceneTemplate> GetChildSceneTemplates()
        {
            return this.ChildSceneTemplates.GetContents();
        }

        public BelridorObservableReadOnlyCollection<SceneTemplate> ObservableSceneTemplates
        {
            get
            {
                return this.ChildSceneTemplates.GetObservableContents();
            }
        }

        /// <summary>
        /// Linear search that returns the first scene with the given number, or null when none
        /// matches.
        /// </summary>
        public Scene GetChildSceneByNumber(int sceneNumber)
        {
            Scene retScene = null;
            foreach (Scene scene in this.ChildScenes)
            {
                if (scene.Number == sceneNumber)
                {
                    retScene = scene;
                    break;
                }
            }

            return retScene;
        }

        /// <summary>
        /// Same lookup for templates through FirstOrDefault, returning null when absent.
        /// </summary>
        public SceneTemplate GetChildSceneTemplateByNumber(int sceneNumber)
        {
            return this.ChildSceneTemplates.FirstOrDefault(sceneTemplate => sceneTemplate.Number == sceneNumber);
        }

        #endregion

        #region Public Add New Child

        /// <summary>
        /// Device scenes are allowed only under a device parent. The scene is named DeviceScene_
        /// followed by the number, such as DeviceScene_5, and then gets an assignment that recalls
        /// that number on the target area.
        /// </summary>
        public Scene AddNewDeviceScene(Area areaToCallScenesOn, int sceneNumber)
        {
            if (!(BelridorParent is  DomainDeviceBase))
            {
                throw new BelridorException(I18NStringKey.CannotCreateDeviceSceneOnNonDeviceScene);
            }

            Scene deviceScene = AddNewScene(
                               string.Format("DeviceScene_{0}", sceneNumber.ToString())
                               );

            AddNewPresetAssignmentToDeviceScene(deviceScene, areaToCallScenesOn, sceneNumber);

            return deviceScene;
        }

        public void AddNewPresetAssignmentToDeviceScene(Scene newScene, Area areaToCallScenesOn, int sceneNumber)
        {
            // Create a preset assignment to call the new device scene
            PresetAssignment presetAssignment = newScene.AddNewPresetAssignment(areaToCallScenesOn);

            // The assignment is created first, then switched to RecallBelridorDeviceScene, and the
            // scene number is stored as its DummySceneNumber parameter.
            presetAssignment.AssignmentCommandType = AssignmentCommandType.RecallBelridorDeviceScene;

            presetAssignment.UpdateParameter(AssignmentCommandParameterType.DummySceneNumber, sceneNumber);
        }

        /// <summary>
        /// Each public add runs a command and casts its result back to the controller. Appending
        /// overloads read the new child at Count - 1, which relies on the command appending to the
        /// end; indexed overloads read it at the requested index.
        /// </summary>
        public Scene AddNewScene()
        {
            SceneController SceneController = (SceneController)(new AddNewChildCommand(this, ObjectType.Scene)).Execute();
            return SceneController.ChildScenes[SceneController.ChildScenes.Count - 1];
        }

        public Scene AddNewScene(string name)
        {
            SceneController SceneController = (SceneController)(new AddNewChildCommand(this, ObjectType.Scene, name)).Execute();
            return SceneController.ChildScenes[SceneController.ChildScenes.Count - 1];
        }

        public Scene AddNewScene(int index)
        {
            SceneController SceneController = (SceneController)(new AddNewChildCommand(this, ObjectType.Scene, index)).Execute();
            return SceneController.ChildScenes[index];
        }

        public Scene AddNewScene(int index, string name)
        {
            // The command takes name before index, the reverse of this method's parameter order.
            SceneController SceneController = (SceneController)(new AddNewChildCommand(this, ObjectType.Scene, name, index)).Execute();
            return SceneController.ChildScenes[index];
        }

        /// <summary>
        /// A uint argument selects this copy overload and an int selects the index overload, so the
        /// argument's type decides between copying and inserting.
        /// </summary>
        public Scene AddNewScene(uint defaultSceneNumberToCopy)
        {
            SceneController sceneController = (SceneController)(new AddNewSceneControllerChildSceneCommand(this, defaultSceneNumberToCopy)).Execute();
            return sceneController.ChildScenes[sceneController.ChildScenes.Count - 1];
        }

        /// <summary>
        /// Private; the constructors use it to place scenes at fixed numbers such as the open,
        /// close and off presets.
        /// </summary>
        private Scene AddNewSceneWithSceneNumber(uint sceneNumber)
        {
            SceneController sceneController = (SceneController)(new AddNewChildSceneCommand(this, sceneNumber)).Execute();
            return sceneController.ChildScenes[sceneController.ChildScenes.Count - 1];
        }

        private SceneTemplate AddNewSceneTemplateWithSceneNumber(uint sceneNumber)
        {
            SceneController sceneController = (SceneController)(new AddNewChildSceneTemplateCommand(this, sceneNumber)).Execute();
            return sceneController.ChildSceneTemplates[sceneController.ChildSceneTemplates.Count - 1];
        }

        /// <summary>
        /// Copying goes through CopySceneCommand, the command the static constructor's rule is
        /// registered against.
        /// </summary>
        public Scene AddNewScene(Scene sceneToCopyFrom)
        {
            SceneController sceneController = (SceneController)(new CopySceneCommand(this, sceneToCopyFrom)).Execute();
            return sceneController.ChildScenes[sceneController.ChildScenes.Count - 1];
        }

        /// <summary>
        /// Moves, like adds, are issued as commands instead of touching the lists directly.
        /// </summary>
        public void MoveScene(Scene child)
        {
            (new MoveChildCommand(this, child)).Execute();
        }

        public void MoveScene(int index, Scene child)
        {
            (new MoveChildCommand(this, child, index)).Execute();
        }

        /// <summary>
        /// Template adds mirror the scene adds, reading the new template back at Count - 1 or at
        /// the given index.
        /// </summary>
        public SceneTemplate AddNewSceneTemplate()
        {
            SceneController sceneController = (SceneController)(new AddNewChildCommand(this, ObjectType.SceneTemplate)).Execute();
            return sceneController.ChildSceneTemplates[sceneController.ChildSceneTemplates.Count - 1];
        }

        public SceneTemplate AddNewSceneTemplate(string name)
        {
            SceneController sceneController = (SceneController)(new AddNewChildCommand(this, ObjectType.SceneTemplate, name)).Execute();
            return sceneController.ChildSceneTemplates[sceneController.ChildSceneTemplates.Count - 1];
        }

        public SceneTemplate AddNewSceneTemplate(int index)
        {
            SceneController SceneController = (SceneController)(new AddNewChildCommand(this, ObjectType.SceneTemplate, index)).Execute();
            return SceneController.ChildSceneTemplates[index];
        }

        public SceneTemplate AddNewSceneTemplate(uint defaultSceneNumberToCopy)
        {
            SceneController sceneController = (SceneController)(new AddNewSceneControllerChildSceneTemplateCommand(this, defaultSceneNumberToCopy)).Execute();
            return sceneController.ChildSceneTemplates[sceneController.ChildSceneTemplates.Count - 1];
        }

        public SceneTemplate AddNewSceneTemplate(int index, string name)
        {
            SceneController sceneController = (SceneController)(new AddNewChildCommand(this, ObjectType.SceneTemplate, name, index)).Execute();
            return sceneController.ChildSceneTemplates[index];
        }

        #endregion

        #region Names

        /// <summary>
        /// The matching list produces the next unused name from baseName; other object types throw
        /// NotImplementedException.
        /// </summary>
        internal string GetNextObjectName(string baseName, ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.Scene:
                    return this.ChildScenes.GenerateNextObjectNameInList(baseName);
                case ObjectType.SceneTemplate:
                    return this.ChildSceneTemplates.GenerateNextObjectNameInList(baseName);
                default:
                    throw new System.NotImplementedException("");
            }
        }

        #endregion

        #region Daylighting

        /// <summary>
        /// Makes the given scene the only daylighting scene by clearing the flag on every other
        /// scene through SetPropertyInternal, so pre-validation applies. It then turns off
        /// DaylightingAlwaysEnabled on the parent, which must be an Area.
        /// </summary>
        internal void UpdateDaylightingStatusForScenes(Scene daylightingScene)
        {
            foreach (Scene currentScene in GetChildScenes())
            {
                if (!currentScene.Equals(daylightingScene))
                {
                    if (currentScene.IsDaylightingScene)
                    {
                        currentScene.SetPropertyInternal("IsDaylightingScene", false);
                    }
                }
            }

            ((Area)BelridorParent).DaylightingAlwaysEnabled = false;
        }
        #endregion

        #region Writer

        /// <summary>
        /// Id is always written, so a deleted controller is recorded by id alone; every other field
        /// is written only while the controller is not deleted.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());

                // Template ids are set from the parent before they are written.
                SetTemplateIDBasedOnParent();

                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentID", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                writer.Write("Name", GetName());

                // DesignRevision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);

                // Both component numbers are 0 when no ControlStationDevice ancestor supplies
                // model info.
                writer.Write("ComponentNumber", CalculateComponentNumber());
                writer.Write("ComponentNumberInCommunicationsMaster", CalculateComponentNumberInCommunicationsMaster());

                if (this.CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", this.CommunicationsMasterDevice.Id);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                }
            }
        }

        /// <summary>
        /// Falls back to a generated name and stores it in the field; for example, id 42 gives
        /// SC_42. It then returns the Name property.
        /// </summary>
        internal string GetName()
        {
            if (string.IsNullOrEmpty(name))
            {
                name = "SC_" + id;
            }

            return Name;
        }
        #endregion

        #region List Loading

        /// <summary>
        /// Walks every row of every result set, creating or reusing one instance per row. The
        /// do-while reads the first result set before NextResult advances, and a null reader is
        /// rejected.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (null == reader)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.GeneralInvalidNullArgument, "reader");
            }
            else
            {
                do
                {
                    while (reader.Read())
                    {
                        CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    }
                }
                while (reader.NextResult());
            }
        }

        /// <summary>
        /// Maps the stored parent type to the Fetch method used for the parent reference and passes
        /// the id without fetching. The four control-station and device types all resolve through
        /// ControlStationDevice.Fetch; any other type leaves the parent unset.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Area:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Area.Fetch));
                    break;

                case ObjectType.ControlStationDevice:
                case ObjectType.SinglePageControlStation:
                case ObjectType.MultiPageControlStationPage:
                case ObjectType.PlugInDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;

                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;

                case ObjectType.ShadeGroup:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ShadeGroup.Fetch));
                    break;

                case ObjectType.WindowType:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, WindowType.Fetch));
                    break;    
            }
        }

        #endregion
    }
}
