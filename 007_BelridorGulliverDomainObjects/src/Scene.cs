/*
 * Models a lighting scene as a domain object holding a scene number, an icon name, a daylighting
 * flag, an attribute byte and a lazily built list of override parameters, and owning preset
 * assignments that point the scene at zones or areas. New scenes come from the Create factories,
 * which pick a constructor that seeds default override values, icon and name and can also add
 * default zone assignments. Loaded scenes come through FetchInternal, which checks the delete
 * manager and the cache before filling a new object from a database row with
 * InitializeFromDatabase. Property edits pass through SetPropertyInternal after pre-validation by
 * the business rules registered in the static constructor. WriteProperties stores the state with
 * the parameter list's string form, which InitializeFromDatabase parses again, and deletion first
 * resets occupancy levels and occupancy preset assignments that refer to the scene's number.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.Text;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
    using Belridor.Gulliver.DomainObjects.Icons;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.GuiFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Scene Domain Object.
    /// </summary>
    public class Scene : Preset, IAssignmentCommandParameterOwner
    {
        /// <summary>
        /// Icon property constant.
        /// </summary>
        private const string IconProperty = "Icon";

        /// <summary>
        /// Default Icon name.
        /// </summary>
        private const string DefaultIconName = "Default";

        /// <summary>
        /// Default icon name for daylighting scene.
        /// </summary>
        public const string DefaultIconNameForDaylightingScene = "Daylighting";

        /// <summary>
        /// Is Daylighting Scene constant.
        /// </summary>
        private const string IsDaylightingSceneProperty = "IsDaylightingScene";

        /// <summary>
        /// Scene attribute constant.
        /// </summary>
        private const string SceneAttributeProperty = "SceneAttributes";

        /// <summary>
        /// Default scene name for Off.
        /// </summary>
        private const string DefaultIconNameForScene0 = "Off";

        /// <summary>
        /// Default scene name for 100%.
        /// </summary>
        private const string DefaultIconNameForScene1 = "100%";

        /// <summary>
        /// Default scene name for 75%.
        /// </summary>
        private const string DefaultIconNameForScene2 = "75%";

        /// <summary>
        /// Default scene name for 50%.
        /// </summary>
        private const string DefaultIconNameForScene3 = "50%";

        /// <summary>
        /// Default scene name for 25%.
        /// </summary>
        private const string DefaultIconNameForScene4 = "25%";

        /// <summary>
        /// Get Tag for Scene family.
        /// </summary>
        private const string SceneIconFamilyNameTag = "Scene";

        /// <summary>
        /// Scene number of the deactivate device scene.
        /// </summary>
        public const uint DeactivateDeviceSceneNumber = 17u;

        /// <summary>
        /// Scene number of the first slider scene.
        /// </summary>
        public const uint FirstSliderSceneNumber = 18u;

        /// <summary>
        /// Scene number of the last slider scene.
        /// </summary>
        public const uint LastSliderSceneNumber = 32u;

        /// <summary>
        /// Scene number of the DMX scene.
        /// </summary>
        public const uint DMXSceneNumber = 33u;

        /// <summary>
        /// Static initialize Scene.
        /// </summary>
        static Scene()
        {
            // Registers the rule types named below for this class once per type, either against a
            // property name or against a command type, so the same check applies when a property
            // is set directly and when it is set through the icon command; the first pair covers
            // duplicate names at the same level.
            SceneNameUniqueAtSameLevel.Create(typeof(Scene), "Name", I18NStringKey.Presets_Already_Exist_For_Name);

            SceneNameUniqueAtSameLevel.Create(typeof(Scene), typeof(SetIconBasedScenePropertiesCommand), I18NStringKey.Presets_Already_Exist_For_Name);

            // The off-scene daylighting rule is attached both to the IsDaylightingScene property
            // and to the icon command, because SetDaylightingProperty sends the flag change
            // through that command instead of the property.
            OffSceneCannotBeADaylightingScene.Create(typeof(Scene), IsDaylightingSceneProperty, I18NStringKey.Off_Scene_Cannot_Be_Daylighting_Scene);

            OffSceneCannotBeADaylightingScene.Create(typeof(Scene), typeof(SetIconBasedScenePropertiesCommand), I18NStringKey.Off_Scene_Cannot_Be_Daylighting_Scene);

            // Keyed to the command type that adds a child preset assignment, so this check is tied
            // to that command rather than to any property of the scene.
            DaylightingSceneCanHaveCurrentAreaGoToDaylightingAsTheOnlyPresetAssignment.Create(typeof(Scene), typeof(AddNewPresetChildPresetAssignmentCommand), I18NStringKey.Daylighting_Scene_Can_Have_Current_Area_Go_To_Daylighting_As_The_Only_Preset_Assignment);

            // The pattern accepts from 0 to 50 characters and nothing more, and the dot does not
            // match a line break; it is attached to the Icon property here and to the icon command
            // on the next registration.
            StringValidationRules.Create(typeof(Scene), Scene.IconProperty, I18NStringKey.Scene_Name_Cannot_Have_More_Than_Character_Limitation, "^.{0,50}$");

            StringValidationRules.Create(typeof(Scene), typeof(SetIconBasedScenePropertiesCommand), I18NStringKey.Scene_Name_Cannot_Have_More_Than_Character_Limitation, "^.{0,50}$");

            // Integration ids are checked under the IntegrationId property name; the main
            // constructor may assign one itself through SetIntegrationId.
            ValidateIntegrationId.Create(typeof(Scene), "IntegrationId", I18NStringKey.Entered_IntegrationId_Already_Exists);

            // The generic parameter-value rule is registered against the scene-specific
            // SetAssignmentCommandParameterCommand, so values set through that command are checked
            // by it.
            AssignmentCommandParameterHasValidValue<Scene>.Create(typeof(Scene), typeof(SetAssignmentCommandParameterCommand<Scene>), I18NStringKey.Invalid_Property_Value);
        }

        /// <summary>
        /// Icon property.
        /// </summary>
        private string icon = DefaultIconName;

        /// <summary>
        /// Number property.
        /// </summary>
        private uint number;

        /// <summary>
        /// List of override parameters.
        /// </summary>
        private AssignmentCommandParameterList<Scene> overrideParameters;

        /// <summary>
        /// Determines whether Scene is Daylighting scene or not.
        /// </summary>
        private bool isDaylightingScene = false;

        /// <summary>
        /// Scene attribute Property.
        /// </summary>
        private byte sceneAttribute = 1;
        
        /// <summary>
        /// Initializes a new instance of the Scene class
        /// </summary>
        protected Scene()
        {
            // FetchInternal uses this parameterless constructor before filling fields from the
            // database, so it sets only the object type; name, parent and number come from the
            // reader.
            this.ObjectType = ObjectType.Scene;
        }

        /// <summary>
        /// Initializes a new instance of the Scene class
        /// </summary>
        /// <param name="objectType">Type of Object DomainObjectFramework ObjectType</param>
        protected Scene(ObjectType objectType)
        {
            // Lets derived classes reuse the loading path with their own object type.
            ObjectType = objectType;
        }

        /// <summary>
        /// Initializes a new instance of the Scene class.
        /// </summary>
        /// <param name="name">Name of the DomainObject DomainObjectFramework string</param>
        /// <param name="belridorParent">Parent SceneController</param>
        /// <param name="number">Number Of DomainObjectFramework uint</param>
        /// <param name="useOverrideForFade">determines whether to use override for fade level or not</param>
        /// <param name="useOverrideForDelay">determines whether to use override for delay level or not</param>
        /// <param name="objectType">Type of Object DomainObjectFramework ObjectType</param>
        protected Scene(string name, SceneController belridorParent, uint number, bool useOverrideForFade, bool useOverrideForDelay, ObjectType objectType)
            : base(objectType, name, belridorParent)
        {
            // The number field is stored first because AssignSceneNameToDefault reads the field,
            // not its argument, when it asks for the default icon name.
            this.number = number;
            // Seeds the Level and Delay override values; the OverrideParameters getter creates the
            // list on this first access.
            this.AddDefaultParametersToOverrideParameters();
            // Sets the icon field directly, so no business rule, change event or dirty mark is
            // involved; GetDefaultIconName holds the number-to-icon mapping.
            this.AssignIconToDefaultScenes(number);
            this.AssignSceneNameToDefault(number);

            // An integration id is assigned here only for area scenes, numbers 0 to 16 under an
            // Area, and only when the configured product type equals this one value; IsAreaScene
            // relies on the parent the base constructor has set.
            if (GulliverConfiguration.Instance.ProductType == ProductType.RadioRA2 && IsAreaScene == true)
            {
                this.SetIntegrationId();
            }
        }

        /// <summary>
        /// Sets the scene name to default for My Room, Quantum and Stand alone project.
        /// </summary>
        /// <param name="sceneNumber">Number Of DomainObjectFramework name about 0-4</param>
        private void AssignSceneNameToDefault(uint sceneNumber)
        {
            // Default Scene name set only for quantum, stand alone and myroom for Root level Area scene.
            if (this.IsAreaSceneDefaultNameChangeRequired() == true && sceneNumber < 5)
            {
                // Looks up the icon in the scene icon family by the default icon name for the
                // number, for example number 2 gives "75%"; if the icon manager has no entry, the
                // scene keeps the name passed to the constructor.
                IconInfo iconInfo = IconManager.Instance.CheckIfIconInfoExists(SceneIconFamilyNameTag, this.GetDefaultIconName(this.number));

                if (iconInfo != null)
                {
                    // The new name is the string the visual id manager returns for the icon's
                    // display key, replacing the constructor's name.
                    this.Name = VisualIdManager.GetManager().GetString(iconInfo.DisplayStringKey);
                }
            }
        }

        /// <summary>
        /// This checks whether the default area scene should have name or not.
        /// </summary>
        /// <returns>returns true if area scene name change required</returns>
        private bool IsAreaSceneDefaultNameChangeRequired()
        {
            // True only when the controller's parent is neither a shade group nor a window type
            // and the configured product type belongs to the group tested by the extension method;
            // both checks reach through the parent chain, which must already be set.
            return (this.BelridorParent.BelridorParent as ShadeGroup) == null && (this.BelridorParent.BelridorParent as WindowType) == null && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() == true;
        }

        /// <summary>
        /// Initializes a new instance of the Scene class.
        /// </summary>
        /// <param name="name">Name of the DomainObject DomainObjectFramework string</param>
        /// <param name="belridorParent">Parent SceneController</param>
        /// <param name="number">Number Of DomainObjectFramework uint</param>
        /// <param name="defaultSceneNumberToCopy">Number of Scene which is to be copied</param>
        /// <param name="useOverrideForFade">use Override For Fade bool</param>
        /// <param name="useOverrideForDelay">use Override For Delay bool</param>
        /// <param name="objectType">Type of Object DomainObjectFramework ObjectType</param>
        protected Scene(string name, SceneController belridorParent, uint number, uint defaultSceneNumberToCopy, bool useOverrideForFade, bool useOverrideForDelay, ObjectType objectType)
            : this(name, belridorParent, number, useOverrideForFade, useOverrideForDelay, objectType)
        {
            this.AddNewPresetAssignmentsWithDefaultValues();
        }

        /// <summary>
        /// Initializes a new instance of the Scene class.
        /// </summary>
        /// <param name="name">Name of the DomainObject DomainObjectFramework string</param>
        /// <param name="belridorParent">Parent SceneController</param>
        /// <param name="number">Number Of DomainObjectFramework uint</param>
        /// <param name="sceneToCopyFrom">Scene to copy from</param>
        /// <param name="objectType">Type of Object DomainObjectFramework ObjectType</param>
        protected Scene(string name, SceneController belridorParent, uint number, Scene sceneToCopyFrom, ObjectType objectType)
            : base(objectType, name, belridorParent)
        {
            // This copying constructor skips the default override seeding, icon and name steps of
            // the other constructors, so the icon stays at its "Default" initial value until
            // CopySingleChildPropertyInternal or a setter changes it.
            this.number = number;
            // The flag is copied straight into the field, so none of the work SetPropertyInternal
            // does on a flag change (deleting assignments, adding the daylighting assignment,
            // swapping the icon) happens here.
            this.isDaylightingScene = sceneToCopyFrom.IsDaylightingScene;

            // Each source override parameter is replayed by type and value into this scene's own
            // list, which the first SetAssignmentCommandParameter call creates through the
            // OverrideParameters getter.
            foreach (AssignmentCommandParameter assignmentCommandParameter in sceneToCopyFrom.OverrideParameters.GetReadOnlyAssignmentCommandParameters())
            {
                this.SetAssignmentCommandParameter(assignmentCommandParameter.ParameterType, assignmentCommandParameter.ParameterValue);
            }

            // Every source assignment gets a new assignment on this scene for the same assignable
            // object; its command type is copied first, then each parameter is written by type
            // with UpdateParameter.
            foreach (PresetAssignment presetAssignment in sceneToCopyFrom.ObservablePresetAssignments)
            {
                PresetAssignment newPresetAssignment = this.AddNewPresetAssignment(presetAssignment.AssignableObject);

                newPresetAssignment.AssignmentCommandType = presetAssignment.AssignmentCommandType;
                
                foreach (AssignmentCommandParameter assignmentCommandParameter in presetAssignment.ObservableAssignmentCommandParameters)
                {
                    newPresetAssignment.UpdateParameter(assignmentCommandParameter.ParameterType, assignmentCommandParameter.ParameterValue);
                }
            }
        }

        /// <summary>
        /// Gets Number DomainObjectFramework uint
        /// </summary>
        public uint Number
        {
            get
            {
                return this.number;
            }

            internal set
            {
                // The equality guard keeps an unchanged value from raising a change event or
                // marking the scene dirty; the setter is internal, so other callers reach it
                // through the "Number" case of SetPropertyInternal.
                if (this.number != value)
                {
                    this.number = value;
                    this.RaisePropertyChangeAndMarkDirty("Number");
                }
            }
        }

        /// <summary>
        /// Gets override parameters.
        /// </summary>
        internal AssignmentCommandParameterList<Scene> OverrideParameters
        {
            get
            {
                // Created on first access with null serialized text for scenes built in code;
                // scenes read from the database get a list built from the stored string in
                // InitializeFromDatabase instead.
                if (this.overrideParameters == null)
                {
                    this.overrideParameters = new AssignmentCommandParameterList<Scene>(null, this);
                }

                return this.overrideParameters;
            }
        }

        /// <summary>
        /// Gets the parent
        /// </summary>
        private SceneController ParentSceneController
        {
            get
            {
                // A direct cast: a parent that is not a SceneController throws
                // InvalidCastException, while a null parent gives null, which the null check in
                // AddDefaultParametersToOverrideParameters depends on.
                return (SceneController)this.BelridorParent;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Scene is Daylight harvesting Scene
        /// </summary>
        public bool IsDaylightingScene
        {
            get
            {
                return this.isDaylightingScene;
            }

            set
            {
                // Hands the change to the base SetProperty under the same name constant that
                // SetPropertyInternal switches on; within this class the field is written only
                // there, in InitializeFromDatabase and in the copying constructor.
                this.SetProperty(IsDaylightingSceneProperty, value);
            }
        }

        /// <summary>
        /// Gets scene attribute.
        /// </summary>
        public byte SceneAttribute
        {
            get
            {
                return this.sceneAttribute;
            }

            set
            {
                // Routed like IsDaylightingScene; the matching case in SetPropertyInternal unboxes
                // the value as a byte.
                this.SetProperty(SceneAttributeProperty, value);
            }
        }

        /// <summary>
        /// Gets Icon Name.
        /// </summary>
        public string Icon
        {
            get
            {
                return this.icon;
            }

            private set
            {
                // The private setter is used by the daylighting case of SetPropertyInternal and by
                // CopySingleChildPropertyInternal on another Scene instance, which C# allows
                // inside the same class.
                this.SetProperty(IconProperty, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the scene is an area (group) or not.
        /// </summary>
        public bool IsAreaScene
        {
            // Area scenes are numbers 0 to 16 under an Area, just below the deactivate-device
            // number 17; the same number under a shade group or a keypad's controller is not an
            // area scene.
            get { return this.ParentSceneController.BelridorParent is Area && Number < DeactivateDeviceSceneNumber && Number >= 0; }
        }

        /// <summary>
        /// Gets a value indicating whether the area scene is currupted.
        /// </summary>
        public bool IsAreaSceneCorrupted
        {
            get
            {
                bool isCorrupted = false;

                if (this.IsAreaScene == true)
                {
                    Area area = this.ParentSceneController.BelridorParent as Area;

                    if (area != null)
                    {
                        // Corruption means only a count mismatch: under an area with three zones
                        // of the area-scene control types, a scene holding two child preset
                        // assignments reports true; which zones are assigned is not compared.
                        // Scenes that are not area scenes always report false.
                        isCorrupted = this.GetChildPresetAssignments().Count != area.GetZonesOfControlType(Singleton<DefaultAssignableObjectValues>.Instance.GetZoneControlTypesForAreaScenes()).Count;
                    }
                }

                return isCorrupted;
            }
        }


        /// <summary>Checks the Domain Object for Database Integrity Issues and also attempts to fix those issues.</summary>
        /// <returns>A list of issues (if any). The list is empty of no issues are found.</returns>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // Checking and repair are left entirely to the shared association resolver, whose list
            // of issues is returned as is.
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        /// <summary>
        /// Gets a value indicating whether scene is deviceScene.
        /// </summary>
        public bool IsDeviceScene
        {
            get
            {
                // A device scene is the deactivate scene (17), the DMX scene (33) or a slider
                // scene; each of the three tests requires an Area as the controller's parent.
                return this.IsSliderScene || this.IsDMXScene || this.IsDeactivateDeviceScene;
            }
        }

        /// <summary>
        /// Gets a value indicating whether scene is Slider Scene.
        /// </summary>
        public bool IsSliderScene
        {
            // Slider scenes start at 18 and exclude the DMX number 33, so 20 is a slider scene and
            // 33 is not.
            get { return this.ParentSceneController.BelridorParent is Area && Number >= FirstSliderSceneNumber && !this.IsDMXScene; }
        }

        /// <summary>
        /// Gets a value indicating whether scene is using as DMX Scene.
        /// </summary>
        public bool IsDMXScene
        {
            // True only for number 33 under an Area.
            get { return this.ParentSceneController.BelridorParent is Area && Number == DMXSceneNumber; }
        }

        /// <summary>
        /// Gets a value indicating whether scene is using as DeactivateDevice Scene.
        /// </summary>
        public bool IsDeactivateDeviceScene
        {
            // True only for number 17 under an Area.
            get { return this.ParentSceneController.BelridorParent is Area && Number == DeactivateDeviceSceneNumber; }
        }

        #region CRUD Methods

        /// <summary>
        /// Fetch the Scene for the given unique id.
        /// </summary>
        /// <param name="id">Id of the DomainObject DomainObjectFramework uint</param>
        /// <param name="reader">Reader DatabaseAccessServices IBelridorDataReader</param>
        /// <returns>Scene</returns>
        private static Scene FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A scene queued for deletion is reported as missing (null) even when the cache or the
            // database still holds it.
            if (DeleteManager.IsContained(ObjectType.Scene, id))
            {
                return null;
            }

            // The cache is consulted before any database access, so repeated fetches of one id
            // return the same instance; only a cache miss builds a new object.
            Scene scene = Cache.GetCache().Get(ObjectType.Scene, id) as Scene;
            if (scene == null)
            {
                scene = new Scene();
                // Without a reader the row is loaded by id through DBFetch; with a reader the
                // current row is used as it stands, so the reader must already sit on this scene's
                // row.
                if (reader == null)
                {
                    scene.DBFetch(id);
                }
                else
                {
                    scene.InitializeFromDatabase(reader);
                }
            }

            // Both cached and newly loaded scenes pass through ValidateAndReturn, and its result
            // is what callers receive.
            return ValidateAndReturn(scene);
        }

        /// <summary>
        /// Creates the DomainObject for Scene.
        /// </summary>
        /// <param name="name">Name of the DomainObject DomainObjectFramework string</param>
        /// <param name="belridorParent">Parent SceneController</param>
        /// <param name="sceneNumber">Number Of DomainObjectFramework uint</param>
        /// <param name="defaultSceneNumberToCopy">Number Of DomainObjectFramework uint</param>
        /// <returns>Scene</returns>
        internal static Scene Create(string name, SceneController belridorParent, uint sceneNumber, uint defaultSceneNumberToCopy)
        {
            // Fade and delay both take the same project-wide default for using override
            // parameters.
            bool defaultUseOverride = Singleton<DefaultAssignableObjectValues>.Instance.DefaultUseOverrideParameters;
            return new Scene(name, belridorParent, sceneNumber, defaultSceneNumberToCopy, defaultUseOverride, defaultUseOverride, ObjectType.Scene);
        }

        /// <summary>
        /// Create a DomainObject for Scene from clipboard
        /// </summary>
        /// <param name="name">Name of the DomainObject DomainObjectFramework string</param>
        /// <param name="belridorParent">Parent SceneController</param>
        /// <param name="sceneNumber">Number Of DomainObjectFramework uint</param>
        /// <param name="sceneToCopyFrom">Scene to copy from</param>
        /// <returns>Scene</returns>
        internal static Scene Create(string name, SceneController belridorParent, uint sceneNumber, Scene sceneToCopyFrom)
        {
            // Clipboard path: the new scene takes the source's daylighting flag, override
            // parameters and preset assignments through the copying constructor.
            return new Scene(name, belridorParent, sceneNumber, sceneToCopyFrom, ObjectType.Scene);
        }

        /// <summary>
        /// Create a DomainObject for Scene
        /// </summary>
        /// <param name="name">Name of the DomainObject DomainObjectFramework string</param>
        /// <param name="belridorParent">Parent SceneController</param>
        /// <returns>Scene</returns>
        internal static Scene Create(string name, SceneController belridorParent)
        {
            // Scene number 0 is used when none is given, and GetDefaultIconName maps 0 to the
            // "Off" icon.
            return Create(name, belridorParent, 0);
        }

        /// <summary>
        /// Create a DomainObject for Scene
        /// </summary>
        /// <param name="name">Name of the DomainObject DomainObjectFramework string</param>
        /// <param name="belridorParent">Parent SceneController</param>
        /// <param name="sceneNumber">Number Of DomainObjectFramework uint</param>
        /// <returns>Scene</returns>
        internal static Scene Create(string name, SceneController belridorParent, uint sceneNumber)
        {
            bool defaultUseOverride = Singleton<DefaultAssignableObjectValues>.Instance.DefaultUseOverrideParameters;
            // Unlike the overload with a number to copy, this one adds no default zone
            // assignments, because its constructor stops after override parameters, icon, name and
            // integration id.
            return new Scene(name, belridorParent, sceneNumber, defaultUseOverride, defaultUseOverride, ObjectType.Scene);
        }

        /// <summary>
        /// Create a new Scene Domain Object if it is not in Cache else it will returns the existing copy.
        /// </summary>
        /// <param name="reader">Reader DatabaseAccessServices IBelridorDataReader</param>
        /// <returns>Scene</returns>
        internal static Scene CreateNewSceneIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the current row first so FetchInternal can consult the delete
            // manager and the cache before the rest of the row is read.
            uint id = GetSceneIdFromReader(reader);
            return FetchInternal(id, reader);
        }

        /// <summary>
        /// Fetch the Scene for the given unique id.
        /// </summary>
        /// <param name="id">Id of the DomainObject DomainObjectFramework uint</param>
        /// <returns>Scene</returns>
        public static Scene FetchScene(uint id)
        {
            // Passing no reader makes FetchInternal load from the database by id when the cache
            // misses.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Get SceneId from reader.
        /// </summary>
        /// <param name="reader">Reader DatabaseAccessServices IBelridorDataReader</param>
        /// <returns>Id property</returns>
        public static uint GetSceneIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("SceneID");
        }

        /// <summary>
        /// Fetch Scene's data from the database and initialize the DomainObject for Scene.
        /// </summary>
        /// <param name="id">Id of the DomainObject DomainObjectFramework uint</param>
        protected override void DBFetch(uint id)
        {
            // Runs the "sel_Scene" stored procedure with the id bound to @InpSceneID; the provider
            // is disposed when the block ends.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_Scene"))
            {
                dbProvider.Add("@InpSceneID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // Only the first row is used; with no row the object keeps its constructor
                // defaults and FetchInternal still passes it on to ValidateAndReturn.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the Scene domain object with the specified data reader.
        /// </summary>
        /// <param name="reader">Reader DatabaseAccessServices IBelridorDataReader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are filled so loading raises no change
            // notifications; suppression ends just before MarkOld.
            this.SuppressEvent = true;
            this.id = GetSceneIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // The where-used id is read with a not-null accessor and applied through SetWhereUsed
            // rather than stored directly.
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.number = reader.GetNotNullUInt32("Number");
            this.isDaylightingScene = reader.GetBool(IsDaylightingSceneProperty);
            this.icon = reader.GetString(IconProperty);
            this.sceneAttribute = reader.GetByte("IsHyperionScene");
            // The parent is set as a ReferenceLazyLoad built from the stored controller id with
            // SceneController.Fetch as its fetch method, instead of fetching the controller here.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentSceneControllerID"), (ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod)SceneController.Fetch));
            // The scene is put into the cache before the remaining fields are read, so a lookup of
            // this id during the rest of loading finds this instance.
            Cache.GetCache().Add(this);
            this.needsTransfer = reader.GetBool("NeedsTransfer");
            // The override list is rebuilt from the string that WriteProperties stores from
            // OverrideParameters.ToString().
            this.overrideParameters = new AssignmentCommandParameterList<Scene>(reader.GetString("AssignmentCommandParameter"), this);
            this.SuppressEvent = false;
            // MarkOld follows the field loading so the freshly read state counts as already
            // stored; the Xid is read after that.
            this.MarkOld();
            this.xid = reader.GetString("Xid");
            // When the row carries no Xid, generateXID(true) creates one.
            if (this.xid == null)
            {
                this.generateXID(true);
            }
        }

        /// <summary>
        /// Delete Scene.
        /// </summary>
        protected override void DeleteInternal()
        {
            // Before anything is removed,
            // PresetAssignment.HookPropertyChangeOfParametersOfAssignableObject is called for the
            // controller's parent with the GoToScene command type, the Scene parameter type and
            // this scene's number as an int.
            PresetAssignment.HookPropertyChangeOfParametersOfAssignableObject(this.BelridorParent.BelridorParent, AssignmentCommandType.GotoScene, AssignmentCommandParameterType.Scene, (int)this.Number);
            // Occupancy levels are reset while the scene's number and parent chain are still in
            // place, before base.DeleteInternal runs.
            this.UpdateOccupancyLevelOnSceneDeletion();
            base.DeleteInternal();
        }

        /// <summary>
        /// Delete Descendants.
        /// </summary>
        protected override void DeleteDescendants()
        {
            base.DeleteDescendants();
        }
        #endregion

        #region Set Get Methods
        /// <summary>
        /// Overrides the setting of the property value in the BusinessRuleFramework.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">Value of the property corresponding to the property name</param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs before the switch, so any failure it raises happens before a
            // field is changed.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue;

            switch (propertyName)
            {
                case "Number":
                    {
                        // Goes through the internal Number setter, which marks dirty only on a
                        // real change; Convert.ToUInt32 throws OverflowException for negative
                        // input such as -1.
                        oldValue = this.Number;
                        this.Number = Convert.ToUInt32(propertyValue);
                        return oldValue;
                    }

                case IsDaylightingSceneProperty:
                    {
                        oldValue = this.IsDaylightingScene;
                        // When the flag really changes, every existing preset assignment is
                        // deleted first. For example, turning daylighting on for a scene with four
                        // zone assignments leaves one GoToDaylighting assignment for the enclosing
                        // area and the "Daylighting" icon.
                        if (this.isDaylightingScene != (bool)propertyValue)
                        {
                            this.isDaylightingScene = (bool)propertyValue;
                            this.DeletePresetAssignments();
                            if (this.isDaylightingScene)
                            {
                                ((SceneController)this.BelridorParent).UpdateDaylightingStatusForScenes(this);
                                // The controller is told about this scene first; then the new
                                // assignment targets the nearest ancestor Area with the
                                // GoToDaylighting command type.
                                this.AddNewPresetAssignmentForCurrentAreaToGoToDaylighting();
                                // Set through the Icon setter, so the icon change is raised before
                                // the daylighting change itself is raised.
                                this.Icon = DefaultIconNameForDaylightingScene;
                            }
                            else
                            {
                                // Turning daylighting off restores the default assignments for the
                                // controller's parent type and the "Default" icon.
                                this.AddNewPresetAssignmentsWithDefaultValues();
                                this.Icon = DefaultIconName;
                            }

                            // Raised only when the flag actually changed; an unchanged value
                            // returns the old value with no side effects.
                            this.RaisePropertyChangeAndMarkDirty(IsDaylightingSceneProperty);
                        }

                        break;
                    }

                case IconProperty:
                    {
                        oldValue = this.icon;
                        // Converted with the current culture here, while
                        // SetIconBasedScenePropertiesInternal converts with the invariant culture
                        // before it calls in.
                        string iconNumber = Convert.ToString(propertyValue, I18NManager.CurrentCulture);
                        if (this.icon != iconNumber)
                        {
                            this.icon = iconNumber;
                            this.RaisePropertyChangeAndMarkDirty(IconProperty);
                        }

                        break;
                    }

                case SceneAttributeProperty:
                    {
                        oldValue = this.sceneAttribute;
                        // An unboxing cast: the boxed value must be a byte, so an int such as 1
                        // passed as object throws InvalidCastException.
                        byte sceneAttributeValue = (byte)propertyValue;
                        if (this.sceneAttribute != sceneAttributeValue)
                        {
                            this.sceneAttribute = sceneAttributeValue;
                            this.RaisePropertyChangeAndMarkDirty(SceneAttributeProperty);
                        }

                        break;
                    }

                default:
                    {
                        // Any other property name falls through to the base implementation, whose
                        // old value is returned.
                        oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
                    }
            }

            // Every case returns the value held before the call, even when nothing changed.
            return oldValue;
        }

        /// <summary>
        /// Gets the next object Name.
        /// </summary>
        /// <param name="baseName">Required Base Name String</param>
        /// <returns>Next Object Name</returns>
        private string GetNextObjectName(string baseName)
        {
            // The parent controller chooses the name from the base name and this scene's object
            // type; it is used when an icon's display name becomes the scene name.
            return this.ParentSceneController.GetNextObjectName(baseName, this.ObjectType);
        }
        #endregion

        /// <summary>
        /// Add default values to parameters of override parameters.
        /// </summary>
        protected virtual void AddDefaultParametersToOverrideParameters()
        {
            // The null check covers a scene without a parent; shade-group scenes start at Level 0,
            // and all other scenes take element 0 of the normal-scene DefaultFadeLevels list as
            // their Level value.
            if ((this.ParentSceneController != null) && this.ParentSceneController.BelridorParent is ShadeGroup)
            {
                this.SetAssignmentCommandParameter(AssignmentCommandParameterType.Level, 0);
            }
            else
            {
                this.SetAssignmentCommandParameter(AssignmentCommandParameterType.Level, (int)Singleton<DefaultAssignableObjectValues>.Instance.DimmedParametersNormalSceneValues.DefaultFadeLevels[0]);
            }

            // Delay always starts at element 0 of the default delay levels, whatever the parent
            // type.
            this.SetAssignmentCommandParameter(AssignmentCommandParameterType.Delay, (int)Singleton<DefaultAssignableObjectValues>.Instance.DimmedParametersNormalSceneValues.DefaultDelayLevels[0]);
        }

        /// <summary>
        /// Writes the assignment command parameters with the values.
        /// </summary>
        /// <param name="writer">Writer DomainObjectFramework IWriter</param>
        protected virtual void WriteAssignmentCommandParameterValues(IWriter writer)
        {
            // Writes the first four stored parameter values by position into four numbered
            // columns, so the list's order decides which value lands in which column.
            writer.Write("AssignmentCommandParameter1", this.OverrideParameters.GetAssignmentCommandParamterValue(0));
            writer.Write("AssignmentCommandParameter2", this.OverrideParameters.GetAssignmentCommandParamterValue(1));
            writer.Write("AssignmentCommandParameter3", this.OverrideParameters.GetAssignmentCommandParamterValue(2));
            writer.Write("AssignmentCommandParameter4", this.OverrideParameters.GetAssignmentCommandParamterValue(3));
        }

        /// <summary>
        /// Adds new preset assigned to Shade drops for current area, if scene is actually added.
        /// </summary>
        private void AddNewPresetAssignmentForCurrentAreaToGoToDaylighting()
        {
            // The cast needs an Area ancestor; the assignment's command type is set by calling its
            // SetPropertyInternal directly.
            PresetAssignment presetAssignment = this.AddNewPresetAssignment((Area)this.GetAncestorObject(ObjectType.Area));
            presetAssignment.SetPropertyInternal("AssignmentCommandType", AssignmentCommandType.GoToDaylighting);
        }

        /// <summary>
        /// Delete current preset assignments.
        /// </summary>
        private void DeletePresetAssignments()
        {
            // Walks from the last index down and re-reads the list on each pass, so deleting one
            // assignment cannot skip another if the list shrinks.
            for (int i = this.GetChildPresetAssignments().Count - 1; i >= 0; i--)
            {
                this.GetChildPresetAssignments()[i].Delete();
            }
        }

        /// <summary>
        /// Gets the AssignmentCommandParameter value stored in the scene by AssignmentCommandParameter type
        /// </summary>
        /// <param name="parameterToGet"> Required Parameter to get value</param>
        /// <returns>Parameter value</returns>
        protected int? GetParameterValueFromScene(AssignmentCommandParameterType parameterToGet)
        {
            // A linear search of the read-only override list: the first parameter of the requested
            // type wins, and null means the scene has none of that type.
            foreach (AssignmentCommandParameter assignmentCommandParameter in this.GetOverrideParameters())
            {
                if (parameterToGet == assignmentCommandParameter.ParameterType)
                {
                    return assignmentCommandParameter.ParameterValue;
                }
            }
            
            return null;
        }

        /// <summary>
        ///  Assign icon to Default Scenes.
        /// </summary>
        /// <param name="sceneNumber"> Required Scene Number</param>
        private void AssignIconToDefaultScenes(uint sceneNumber)
        {
            // Writes the field directly, so no change event or dirty mark results; only the main
            // constructor calls this.
            this.icon = this.GetDefaultIconName(sceneNumber);
        }

        /// <summary>
        /// Gets the Default Icon Name
        /// </summary>
        /// <param name="sceneNumber">Required Scene Number</param>
        /// <returns>Return name of Icon</returns>
        private string GetDefaultIconName(uint sceneNumber)
        {
            string iconName = DefaultIconName;

            // Numbers cycle every four: 0 is "Off", 1 "100%", 2 "75%", 3 "50%", 4 "25%", then 5 is
            // "100%" again and 8 is "25%", because only 0 itself maps to "Off".
            switch (sceneNumber % 4)
            {
                case 0:
                     iconName = ((sceneNumber == 0) ? DefaultIconNameForScene0 : DefaultIconNameForScene4);
                    break;
                case 1:
                    iconName = DefaultIconNameForScene1;
                    break;
                case 2:
                    iconName = DefaultIconNameForScene2;
                    break;
                case 3:
                    iconName = DefaultIconNameForScene3;
                    break;
                default:
                    // Do nothing when the sceneNumber is not 0,1,2 and 3
                    break;
            }

            return iconName;
        }

        /// <summary>
        /// Add new preset assignments with default values.
        /// </summary>
        public void AddNewPresetAssignmentsWithDefaultValues()
        {
            // Default assignments depend on what owns the controller; its type must be one of the
            // four handled cases, or the default branch throws.
            DomainObjectBase belridorParent = this.ParentSceneController.BelridorParent;

            switch (belridorParent.ObjectType)
            {
                case ObjectType.Area:
                    {
                        Area area = (Area)belridorParent;

                        // Every zone of the area-scene control types gets an assignment, the same
                        // zone set that IsAreaSceneCorrupted counts against.
                        foreach (Zone zone in area.GetZonesOfControlType(Singleton<DefaultAssignableObjectValues>.Instance.GetZoneControlTypesForAreaScenes()))
                        {
                            this.AddNewPresetAssignment(zone);
                        }

                        break;
                    }

                case ObjectType.ControlStationDevice:
                    ControlStationDevice controlStationDevice = (ControlStationDevice)belridorParent;

                    // Only keypad templates get defaults, and only for zone controls that already
                    // have a zone; other control station devices get none.
                    if (controlStationDevice.ControlType == ControlType.KeypadTemplate)
                    {
                        // Add new preset assignment for assigned zones
                        foreach (ZoneControlUI zoneControlUI in controlStationDevice.GetZoneControlUIs())
                        {
                            if (zoneControlUI.AssignedZone != null)
                            {
                                this.AddNewPresetAssignment(zoneControlUI.AssignedZone);
                            }
                        }
                    }

                    break;

                case ObjectType.ShadeGroup:
                    {
                        // Add new preset assignment for assigned zones
                        foreach (ShadeZone shadeZone in ((ShadeGroup)belridorParent).GetAssignedZones())
                        {
                            // Every zone assigned to the shade group gets an assignment.
                            this.AddNewPresetAssignment(shadeZone);
                        }
                    }

                    break;

                case ObjectType.WindowType:
                    // Window-type controllers get no default assignments.
                    break;

                // Any other parent type throws the project's exception with the
                // unexpected-exception message key.
                default:
                    {
                        // We should not be here, but if we are here then throw exception
                        throw new BelridorException(I18NStringKey.Unexpected_Exception);
                    }
            }
        }

        /// <summary>
        /// Setter for OverrideParameter also let the user know changes
        /// </summary>
        /// <param name="parameter">Parameter level Control Command Level Value</param>
        public void SetOverrideParameters(ControlCommandParameterValue parameter)
        {
            // Reads the nullable value with .Value, so a null parameter value throws
            // InvalidOperationException before anything is stored.
            this.SetAssignmentCommandParameter(parameter.ParameterType, parameter.ParameterValue.Value);
        }

        /// <summary>
        /// Set Icon Of Scene
        /// </summary>
        /// <param name="propertyValue">Property value For the Icon</param>
        /// <param name="isSceneNameChangeRequired">Scene name change requirement</param>
        public void SetIconProperty(string propertyValue, bool isSceneNameChangeRequired)
        {
            // Wrapped in a command so the rules registered against this command type in the static
            // constructor (unique name, off-scene daylighting, 50-character limit) apply to the
            // icon change and any rename.
            SetIconBasedScenePropertiesCommand setIconBasedScenePropertiesCommand = new SetIconBasedScenePropertiesCommand(this, IconProperty, propertyValue, isSceneNameChangeRequired);
            setIconBasedScenePropertiesCommand.Execute();
        }

        /// <summary>
        /// Set Daylighting Scene Of Scene
        /// </summary>
        /// <param name="propertyValue">Property value IsDaylighting bool</param>
        /// <param name="isSceneNameChangeRequired">Scene name change requirement</param>
        public void SetDaylightingProperty(bool propertyValue, bool isSceneNameChangeRequired)
        {
            // Same wrapping for the daylighting flag, so the flag change and a possible rename
            // travel together in one command.
            SetIconBasedScenePropertiesCommand setIconBasedScenePropertiesCommand = new SetIconBasedScenePropertiesCommand(this, IsDaylightingSceneProperty, propertyValue, isSceneNameChangeRequired);
            setIconBasedScenePropertiesCommand.Execute();
        }

        /// <summary>
        /// Set Icon Based Scene Properties in domain.
        /// </summary>
        /// <param name="propertyName"> Required Property Name</param>
        /// <param name="propertyValue"> Required Property Value</param>
        /// <param name="isSceneNameChangeRequired">Scene name change requirement</param>
        internal void SetIconBasedScenePropertiesInternal(string propertyName, object propertyValue, bool isSceneNameChangeRequired)
        {
            string iconString;
            string uniqueSceneName;

            switch (propertyName)
            {
                case IconProperty:
                    // The invariant culture keeps the icon key independent of the user's locale.
                    iconString = Convert.ToString(propertyValue, I18NManager.InvariantCulture);
                    if (this.icon != iconString)
                    {
                        if (iconString == Scene.DefaultIconNameForDaylightingScene && GulliverConfiguration.Instance.ProductType.IsDaylightingSupported())
                        {
                            this.IsDaylightingScene = true;
                        }

                        // The icon's display name, looked up by the object type text and the icon
                        // key, is the candidate scene name.
                        uniqueSceneName = IconManager.Instance.GetDisplayNameForIcon(ObjectType.ToString(), iconString);

                        // The scene is renamed only when the icon is not "Default", a rename is
                        // requested, the display name is non-empty and differs from the current
                        // name ignoring case; GetNextObjectName then picks the final name through
                        // the controller.
                        if (iconString != Scene.DefaultIconName && isSceneNameChangeRequired && string.Compare(this.Name, uniqueSceneName, true) != 0 && !string.IsNullOrEmpty(uniqueSceneName))
                        {
                            this.Name = this.GetNextObjectName(uniqueSceneName);
                        }

                        // The icon itself is stored through SetPropertyInternal after any rename,
                        // so its pre-validation and change event come last.
                        this.SetPropertyInternal(propertyName, iconString);
                    }

                    break;
                case IsDaylightingSceneProperty:
                    // The flag is set first because changing it also swaps the icon to
                    // "Daylighting" or "Default", so the display-name lookup that follows sees the
                    // new icon.
                    this.SetPropertyInternal(propertyName, propertyValue);

                    uniqueSceneName = IconManager.Instance.GetDisplayNameForIcon(ObjectType.ToString(), this.Icon);
                    // Unlike the icon case there is no "Default" exclusion here, so switching
                    // daylighting off can rename the scene after the default icon's display name
                    // when one exists.
                    if (isSceneNameChangeRequired && string.Compare(this.Name, uniqueSceneName, true) != 0 && !string.IsNullOrEmpty(uniqueSceneName))
                    {
                        this.Name = this.GetNextObjectName(uniqueSceneName);
                    }

                    break;
                default:

                    // Only the icon and daylighting property names are accepted.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Is Scene Off Scene
        /// </summary>
        /// <returns>bool of offScene</returns>
        internal bool IsOffScene()
        {
            // Shade groups compare against their own off-scene number from the default values;
            // every other parent uses the general OffSceneNumber.
            if (this.ParentSceneController.BelridorParent is ShadeGroup)
            {
                return this.Number == Singleton<DefaultAssignableObjectValues>.Instance.ShadeGroupOffSceneNumber;
            }

            return this.Number == Singleton<DefaultAssignableObjectValues>.Instance.OffSceneNumber;
        }

        /// <summary>
        /// Gets ReadOnly Collection of Override Parameters
        /// </summary>
        /// <returns>ReadOnly Collection of override Parameters</returns>
        public ReadOnlyCollection<AssignmentCommandParameter> GetOverrideParameters()
        {
            return this.OverrideParameters.GetReadOnlyAssignmentCommandParameters();
        }

        /// <summary>
        /// Updates the occupancy leve on scene deletion if the corresponding occupancy scene is getting deleted.
        /// </summary>
        private void UpdateOccupancyLevelOnSceneDeletion()
        {
            // Only scenes of non-region areas that belong to an occupancy group take part.
            if (this.BelridorParent.BelridorParent is Area)
            {
                Area area = (Area)this.BelridorParent.BelridorParent;
                if (!area.IsRegion)
                {
                    // The scene number is mapped to its occupancy-scene value once for the level
                    // checks; the loop below repeats the same mapping for each assignment.
                    int occupancyScene = (int)OccupancyScenesExtended.GetOccupancySceneForAreaScene((int)this.Number);

                    if (area.OccupancyGroupAssignedTo != null)
                    {
                        // An occupied level pointing at the deleted scene falls back, for the
                        // product group tested here, to OFFEBEXTENDED, and only if no other area
                        // of the occupancy group still has a scene with this number; for other
                        // product types it falls back to OFF at once.
                        if (area.OccupancyGroupAssignedTo.OccupiedLevel == occupancyScene)
                        {
                            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                            {
                                if (!IsScenePresentInOccupancyAssociatedAreas(area, this.Number))
                                {
                                    area.OccupancyGroupAssignedTo.OccupiedLevel = (int)OccupancyConstants.OccupancyTypes.OFFEBEXTENDED;
                                }
                            }
                            else
                            {
                                area.OccupancyGroupAssignedTo.OccupiedLevel = (int)OccupancyConstants.OccupancyTypes.OFF;
                            }
                        }

                        // The unoccupied level follows the same pattern, with OFFEXTENDED as the
                        // fallback for the product group.
                        if (area.OccupancyGroupAssignedTo.UnoccupiedLevel == occupancyScene)
                        {
                            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                            {
                                if (!IsScenePresentInOccupancyAssociatedAreas(area, this.Number))
                                {
                                    area.OccupancyGroupAssignedTo.UnoccupiedLevel = (int)OccupancyConstants.OccupancyTypes.OFFEXTENDED;
                                }
                            }
                            else
                            {
                                area.OccupancyGroupAssignedTo.UnoccupiedLevel = (int)OccupancyConstants.OccupancyTypes.OFF;
                            }
                        }

                        // The associated assignments are copied into a new list first, so deleting
                        // some of them inside the loop does not disturb the iteration.
                        List<PresetAssignment> assignedPresetAssignments = area.OccupancyGroupAssignedTo.GetAllAssociatedPresetAssignments().ToList();
                        for (int i = 0; i < assignedPresetAssignments.Count(); i++)
                        {
                            PresetAssignment presetAssignment = assignedPresetAssignments[i];
                            // Assignments using the GoToLevel command are kept; any other
                            // assignment whose Level parameter equals this scene's occupancy value
                            // is deleted.
                            if (presetAssignment.AssignmentCommandType != AssignmentCommandType.GotoLevel && presetAssignment.LevelParameter.ParameterValue == (int)OccupancyScenesExtended.GetOccupancySceneForAreaScene((int)this.Number))
                            {
                                presetAssignment.Delete();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines if Scene is presented in area
        /// </summary>
        /// <param name="area">Required Area The Area instance in which scene is presented.</param>
        /// <param name="sceneNumber">Required sceneNumber The scene number which has to be presented.</param>
        /// <returns>True if presented.</returns>
        private static bool IsScenePresentInOccupancyAssociatedAreas(Area area, uint sceneNumber)
        {
            bool presented = false;
            // The area itself is skipped so that only the other members count, and the search
            // stops at the first member with a scene of the given number.
            foreach (Area occupancyAssociatedArea in area.OccupancyGroupAssignedTo.AssociatedMembers())
            {
                if (occupancyAssociatedArea != area)
                {
                    presented = occupancyAssociatedArea.SceneController.GetChildScenes().Any(x => x.Number == sceneNumber);
                    if (presented)
                    {
                        break;
                    }
                }
            }

            return presented;
        }

        /// <summary>
        /// Compile processors to transfer to.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // if master processor is a leaf area scene is created the scene will be supported on all processors, otherwise just on the master processor
            if (this.BelridorParent.BelridorParent is Area && !((Area)this.BelridorParent.BelridorParent).IsLeaf)
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                // Both values come from the controller's parent cast to ProjectDomainObjectBase;
                // the per-processor mapping is used only when that parent lists processors to
                // transfer to and has a master processor id, otherwise the id alone is registered.
                uint? masterProcessorId = ((ProjectDomainObjectBase)this.BelridorParent.BelridorParent).MasterProcessorId;
                ReadOnlyCollection<uint> threeSeriesProcessorIds = ((ProjectDomainObjectBase)this.BelridorParent.BelridorParent).ProcessorsToTransferToIds;
                if (threeSeriesProcessorIds.Count > 0 && masterProcessorId.HasValue)
                {
                    ObjectToProcessorMap.Add(this, threeSeriesProcessorIds, masterProcessorId);
                }
                else
                {
                    ObjectToProcessorMap.Add(this.Id);
                }
            }
        }


        #region Internal Writer Methods

        /// <summary>
        /// Writes the Scene data Properties to Database.
        /// </summary>
        /// <param name="writer">Writer DomainObjectFramework IWriter</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The id is written even for a deleted scene; every other column is written only while
            // the scene is not deleted.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template ids are refreshed from the parent just before they are written, so the
                // stored values follow the current parent.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                // The design revision is written as 1 on every save.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("PresetType", (byte)this.PresetType);
                writer.Write("Name", this.Name);
                // Number is narrowed to a byte; in an unchecked context the cast keeps the low 8
                // bits, so 33 stays 33 while 256 would be written as 0.
                writer.Write("Number", (byte)this.Number);
                // This column repeats the same parent id written as ParentID.
                writer.Write("ParentSceneControllerID", this.BelridorParent.Id);
                this.WriteAssignmentCommandParameterValues(writer);
                // The off-scene flag is computed at write time from the number and parent type
                // rather than kept as a field.
                writer.Write("IsOffScene", this.IsOffScene());
                writer.Write("IntegrationId", this.IntegrationId);
                writer.Write(IsDaylightingSceneProperty, this.IsDaylightingScene);
                writer.Write(SceneAttributeProperty, this.SceneAttribute);
                writer.Write(IconProperty, this.Icon);
                // Both override-use flags are written as false on every save.
                writer.Write("UseOverrideForFade", false);
                writer.Write("UseOverrideForDelay", false);
                writer.Write("NeedsTransfer", this.NeedsTransfer);
                // The parameter-data byte is twice the override parameter count, as computed by
                // GetAssignmentParameterData.
                writer.Write("AssignmentParameterData", this.GetAssignmentParameterData());

                foreach (AssignmentCommandParameter assignmentCommandParameter in this.OverrideParameters.GetReadOnlyAssignmentCommandParameters())
                {
                    writer.Write("AssignmentCommandParameterType", (ushort)assignmentCommandParameter.ParameterType);
                }

                // InitializeFromDatabase passes this string back to the
                // AssignmentCommandParameterList constructor, so the two formats must stay
                // compatible.
                writer.Write("AssignmentCommandParameter", this.OverrideParameters.ToString());
                writer.Write("Xid", this.Xid);
            }
        }
        #endregion
   
        /// <summary>
        /// Load Scene Data from Database
        /// </summary>
        /// <param name="reader">Interface of IDataReader</param>
        public static void LoadAllScenesFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // A null reader is rejected with the null-value message key and the argument name.
                throw new BelridorInvalidArgumentException(I18NStringKey.Passed_Value_Cannot_Be_Null, "reader");
            }

            // The outer loop steps through every result set and the inner loop through each row,
            // so scenes from several queries load in one call; rows whose id is already cached
            // keep the cached instance.
            do
            {
                while (reader.Read())
                {
                    Scene.CreateNewSceneIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Get Scene Number with Name
        /// </summary>
        /// <returns>Scene Number  and Name</returns>
        public override string ToString()
        {
            // Formats the number in parentheses followed by the name, for example "(3) Reading".
            return "(" + this.number.ToString() + ") " + this.Name;
        }

        /// <summary> Canceling changes made when the dialog is in progress. </summary>
        public override void CancelChanges()
        {
            // Each backed-up key is written back as its matching override parameter; a key other
            // than the fade and delay keys throws NotSupportedException, so the backup dictionary
            // may hold only those two.
            foreach (string key in this.propertyDictionary.Keys)
            {
                switch (key)
                {
                    case "FadeOverrideParameter":
                        // The fade backup is restored as the Level parameter and the delay backup
                        // as the Delay parameter.
                        ControlCommandParameterValue controlCommandLevelParameterValue = new ControlCommandParameterValue(AssignmentCommandParameterType.Level, (int?)this.propertyDictionary[key]);
                        this.SetOverrideParameters(controlCommandLevelParameterValue);
                        break;
                    case "DelayOverrideParameter":
                        ControlCommandParameterValue controlCommandDelayParameterValue = new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, (int?)this.propertyDictionary[key]);
                        this.SetOverrideParameters(controlCommandDelayParameterValue);
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Returns the properties dictionary that have dirty values compared to the ones present in 'NewValue' dictionary
        /// </summary>
        /// <returns> Returns the dictionary with only the Dirty properties</returns>
        public Dictionary<string, object> GetDirtyPropertiesFromBackupDictionary()
        {
            // Unlike CancelChanges, keys other than fade and delay are ignored here rather than
            // rejected.
            Dictionary<string, object> dictionaryOfDirtyProperties = new Dictionary<string, object>();

            foreach (string key in this.propertyDictionary.Keys)
            {
                switch (key)
                {
                    case "FadeOverrideParameter":
                        // The current value goes through Convert.ToInt32, which turns a null into
                        // 0; a backup of 5 against a current value of 7 adds the key with 7.
                        this.ComparePropertiesAndAddToDictionaryIfDirty(key, Convert.ToInt32(this.OverrideParameters.GetAssignmentCommandParameter(AssignmentCommandParameterType.Level).ParameterValue), this.propertyDictionary[key], dictionaryOfDirtyProperties);
                        break;
                    case "DelayOverrideParameter":
                        this.ComparePropertiesAndAddToDictionaryIfDirty(key, Convert.ToInt32(this.OverrideParameters.GetAssignmentCommandParameter(AssignmentCommandParameterType.Delay).ParameterValue), this.propertyDictionary[key], dictionaryOfDirtyProperties);
                        break;
                }
            }

            return dictionaryOfDirtyProperties;
        }

        /// <summary>
        /// Method to compare the newIprojectRevision and oldIprojectRevision and add into dictionary if dirty
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="newValue">Value of the property after change in preset</param>
        /// <param name="oldValue">Value of the property</param>
        /// <param name="dictionaryOfDirtyProperties">Dictionary into which the dirty property needs to be added</param>
        private void ComparePropertiesAndAddToDictionaryIfDirty(string propertyName, object newValue, object oldValue, Dictionary<string, object> dictionaryOfDirtyProperties)
        {
            // Uses object.Equals, so the boxed types must match as well as the values: an int 5
            // and a long 5 count as different and the key is reported dirty. Keys come from the
            // backup dictionary's own keys, so Add never meets a duplicate.
            if (!newValue.Equals(oldValue))
            {
                dictionaryOfDirtyProperties.Add(propertyName, newValue);
            }
        }

        /// <summary>
        /// Clone the Preset Domain Object.
        /// </summary>
        /// <param name="parent">parent of the domain object.</param>
        /// <returns>cloned Domain Object.</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Only a SceneController parent produces a clone; any other parent gets null.
            Scene scene = null;
            if (parent is SceneController)
            {
                SceneController sceneController = (SceneController)parent;

                // A regular scene keeps its number in the target only when the target controller
                // already has a device scene; otherwise, and for device scenes themselves, the
                // controller's name-only AddNewScene overload is used.
                if (!this.IsDeviceScene)
                {
                    if (sceneController.GetChildScenes().Any(p => p.IsDeviceScene == true))
                    {
                        scene = sceneController.AddNewScene((int)this.Number, this.Name);
                    }
                    else
                    {
                        scene = sceneController.AddNewScene(this.Name);
                    }
                }
                else
                {
                    scene = sceneController.AddNewScene(this.Name);
                }

                // The source-to-clone pair is registered in the clipboard cache before the
                // properties are copied.
                ClipboardContext.Instance.Cache.Add(this, scene);
                this.CopySingleChildPropertyInternal(scene);
            }

            return scene;
        }

        /// <summary>
        /// Copy the properties of the DomainObject to the target.
        /// </summary>
        /// <param name="target">Target DomainObject</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            Scene targetScene = (Scene)target;
            // The daylighting flag is copied before the icon, because a flag change in
            // SetPropertyInternal also resets the icon; copying the icon second leaves the
            // source's icon in place.
            targetScene.IsDaylightingScene = this.IsDaylightingScene;
            targetScene.Icon = this.Icon;
        }

        /// <summary>
        /// Set Assignment Command Parameter with parameter colleection
        /// </summary>
        /// <param name="parameterType">AssignmentCommand Parameter Type </param>
        /// <param name="parameterValue">Assignment Command Parameter Value </param>
        public void SetAssignmentCommandParameter(AssignmentCommandParameterType parameterType, int parameterValue)
        {
            // Goes through the OverrideParameters getter, so the first call also creates the list.
            this.OverrideParameters.SetAssignmentCommandParameter(parameterType, parameterValue);
        }

        /// <summary>
        /// Gets the AssignmentCommandParameter for the givent type
        /// </summary>
        /// <param name="parameterType">AssignmentCommand Parameter Type </param>
        /// <returns>AssignmentCommandParameter</returns>
        public AssignmentCommandParameter GetAssignmentCommandParameter(AssignmentCommandParameterType parameterType)
        {
            // Also goes through the getter, so reading a parameter creates the list if needed.
            return this.OverrideParameters.GetAssignmentCommandParameter(parameterType);
        }

        /// <summary>
        /// Public method called by child to bubble up the event to parent
        /// </summary>
        /// <param name="assignmentCommandParameter">Assignment Command Parameter</param>
        void IAssignmentCommandParameterOwner.RaiseAssignmentCommandPropertyChanged(AssignmentCommandParameter assignmentCommandParameter)
        {
            // A parameter change reported by the list marks this scene dirty with false and is
            // then forwarded to the list's own owner implementation.
            this.MarkDirty(false);
            (this.OverrideParameters as IAssignmentCommandParameterOwner).RaiseAssignmentCommandPropertyChanged(assignmentCommandParameter);
        }

        /// <summary>
        /// Public event to be hooked by other class to listen to the assignment command parameter change. 
        /// Also, to be notified, these class need to call hook static method of this class.
        /// </summary>
        public event AssignmentCommandParameterChangedEventHandler AssignmentCommandParameterChanged
        {
            add
            {
                // Handlers are stored on the override list, not on the scene, so subscribing
                // creates the list if needed, and InitializeFromDatabase replacing the list drops
                // handlers attached to the old one.
                this.OverrideParameters.AssignmentCommandParameterChanged += value;
            }

            remove
            {
                this.OverrideParameters.AssignmentCommandParameterChanged -= value;
            }
        }

        /// <summary>
        /// Public method called by child to bubble up the event to parent
        /// </summary>
        void IAssignmentCommandParameterOwner.RaiseAssignmentCommandParameterListCleared()
        {
            (this.OverrideParameters as IAssignmentCommandParameterOwner).RaiseAssignmentCommandParameterListCleared();
        }

        /// <summary>
        /// Public event to be hooked by other class to listen to the assignment command parameter list cleared.
        /// </summary>
        public event EventHandler AssignmentCommandParameterListCleared
        {
            add
            {
                // Same forwarding for the list-cleared event, with the same dependence on the
                // current list instance.
                this.OverrideParameters.AssignmentCommandParameterListCleared += value;
            }

            remove
            {
                this.OverrideParameters.AssignmentCommandParameterListCleared -= value;
            }
        }

        /// <summary>
        /// Gets Assignment Parameter Data
        /// </summary>
        /// <returns>The byte for 4 level override per points else false</returns>
        internal byte GetAssignmentParameterData()
        {
            // Twice the parameter count as a byte: two parameters give 4; Convert.ToByte throws
            // OverflowException for anything above 255, that is from 128 parameters on.
            return Convert.ToByte(this.OverrideParameters.Count * 2);
        }
    }
}
