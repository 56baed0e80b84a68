/*
 * Holds one process-wide set of mock object trees, with one list of root objects for each tree
 * kind, and lets sync code add roots, copy them out, search them by object ID and reset them.
 * Callers add roots with AddNewTreeToCurrentHierarchy and then search or validate through the
 * other methods; ResetState empties every list between syncs. UpdateAreaSceneMockObjectTrees
 * rewrites area scene preset assignment tweaks. Deleted assignments that were not re-added for the
 * same assignable object become SetToUnaffectedProgramming.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{
    public class MockObjectTrees
    {
        /// <summary>
        /// Shared instance, created lazily inside Instance. It is volatile so the unlocked null
        /// check reads the latest assignment.
        /// </summary>
        private static volatile MockObjectTrees instance;
        private static readonly object InstanceLock = new();
        private List<TimeclockMockObject> timeClockMockObjectTrees;
        private List<PresetMockObject> sharedSceneMockObjectTrees;
        private List<KeypadButtonMockObject> keypadButtonMockObjectTrees;
        private List<PresetMockObject> areaSceneMockObjectTrees;
        private List<ActivatableMockObject> activatableMockObjectTress;
        private List<NaturalShowMockObject> naturalShowMockObjectTree;

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both passed the outer check from each building one.
        /// </summary>
        internal static MockObjectTrees Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (InstanceLock)
                    {
                        if (instance == null)
                        {
                            MockObjectTrees newInstance = new MockObjectTrees();
                            newInstance.InitializeMyself();
                            instance = newInstance;
                        }
                    }
                }

                return instance;
            }
        }

        private void InitializeMyself()
        {
            timeClockMockObjectTrees = [];
            sharedSceneMockObjectTrees = [];
            keypadButtonMockObjectTrees = [];
            areaSceneMockObjectTrees = [];
            activatableMockObjectTress = [];
            naturalShowMockObjectTree = [];
        }

        /// <summary>
        /// The tree kind picks the list, not the root's runtime type, so ShareScene and AreaScene
        /// roots both go into PresetMockObject lists but are kept apart. Kinds with no case, such
        /// as Unknown, are ignored.
        /// </summary>
        public void AddNewTreeToCurrentHierarchy(MockObjectTreeType treeType, MockObject newTreeRootMockObject)
        {
            switch (treeType)
            {
                case MockObjectTreeType.Timeclock:
                    timeClockMockObjectTrees.Add(newTreeRootMockObject as TimeclockMockObject);
                    break;
                case MockObjectTreeType.ShareScene:
                    sharedSceneMockObjectTrees.Add(newTreeRootMockObject as PresetMockObject);
                    break;
                case MockObjectTreeType.KeypadButton:
                    keypadButtonMockObjectTrees.Add(newTreeRootMockObject as KeypadButtonMockObject);
                    break;
                case MockObjectTreeType.AreaScene:
                    areaSceneMockObjectTrees.Add(newTreeRootMockObject as PresetMockObject);
                    break;
                case MockObjectTreeType.ActivatableObject:
                    activatableMockObjectTress.Add(newTreeRootMockObject as ActivatableMockObject);
                    break;
                case MockObjectTreeType.NaturalShow:
                    naturalShowMockObjectTree.Add(newTreeRootMockObject as NaturalShowMockObject);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Builds a new list on every call. A kind with no case gives an empty list. Some object
        /// types are needed by several kinds; for example Preset is listed for Timeclock,
        /// ShareScene and KeypadButton.
        /// </summary>
        public IEnumerable<ObjectType> GetObjectTypesRequiredForTreeType(MockObjectTreeType treeType)
        {
            List<ObjectType> objectTypes = [];
            switch (treeType)
            {
                case MockObjectTreeType.Timeclock:
                    objectTypes.Add(ObjectType.AST_AREA_BRIDGE);
                    objectTypes.Add(ObjectType.Device);
                    objectTypes.Add(ObjectType.AST_CUSTOM_APP);
                    objectTypes.Add(ObjectType.AST_CUSTOM_APP_BRIDGE);
                    objectTypes.Add(ObjectType.TimeClock);
                    objectTypes.Add(ObjectType.TimeClockEvent);
                    objectTypes.Add(ObjectType.ControlStationDevice);
                    objectTypes.Add(ObjectType.AST_TIMECLOCK_TIME_ARG);
                    objectTypes.Add(ObjectType.Preset);
                    objectTypes.Add(ObjectType.PresetAssignment);
                    break;
                case MockObjectTreeType.ShareScene:
                    objectTypes.Add(ObjectType.Preset);
                    objectTypes.Add(ObjectType.PresetAssignment);
                    break;
                case MockObjectTreeType.KeypadButton:
                    objectTypes.Add(ObjectType.Button);
                    objectTypes.Add(ObjectType.ButtonGroup);
                    objectTypes.Add(ObjectType.ControlStationDevice);
                    objectTypes.Add(ObjectType.AST_DEVICE_CONFIGURATION);
                    objectTypes.Add(ObjectType.DeviceGroup);
                    objectTypes.Add(ObjectType.AST_BUTTON_GROUP_CONFIGURATION);
                    objectTypes.Add(ObjectType.AST_BUTTON_LINK);
                    objectTypes.Add(ObjectType.Preset);
                    objectTypes.Add(ObjectType.PresetAssignment);
                    break;
                case MockObjectTreeType.AreaScene:
                    objectTypes.Add(ObjectType.Scene);
                    objectTypes.Add(ObjectType.PresetAssignment);
                    break;
                case MockObjectTreeType.ActivatableObject:
                    objectTypes.Add(ObjectType.AST_VIRTUAL_BUTTON);
                    objectTypes.Add(ObjectType.AST_VIRTUAL_BUTTON_GROUP);
                    objectTypes.Add(ObjectType.LEDDriver);
                    objectTypes.Add(ObjectType.AST_LEDDRIVER_GROUP);
                    objectTypes.Add(ObjectType.AST_RELAY_GROUP);
                    objectTypes.Add(ObjectType.AST_RELAYS);
                    objectTypes.Add(ObjectType.AST_MASTER_RELAY_GROUP);
                    objectTypes.Add(ObjectType.AST_MASTER_RELAY);
                    objectTypes.Add(ObjectType.AST_KEYBOARD_LINK);
                    objectTypes.Add(ObjectType.AST_INPUT_DEVICE_LINK);
                    objectTypes.Add(ObjectType.Area);
                    break;
                case MockObjectTreeType.NaturalShow:
                    objectTypes.Add(ObjectType.NaturalShow);
                    objectTypes.Add(ObjectType.NaturalShowStep);
                    break;
            }

            return objectTypes;
        }

        public IEnumerable<MockObjectTreeType> GetAllMockObjectTreeTypes()
        {
            // Yields every enum value except Unknown, in declaration order; this order is also the
            // search order used by the other methods.
            return Enum.GetValues(typeof(MockObjectTreeType)).Cast<MockObjectTreeType>()
                .Where(treeType => treeType != MockObjectTreeType.Unknown);
        }

        /// <summary>
        /// Returns a copy of the chosen list, so callers can enumerate or change it without
        /// altering the stored roots. Kinds with no list give an empty result.
        /// </summary>
        public IEnumerable<MockObject> GetMockObjectTree(MockObjectTreeType treeType)
        {
            IEnumerable<MockObject> mockObjects = treeType switch
            {
                MockObjectTreeType.Timeclock => timeClockMockObjectTrees,
                MockObjectTreeType.ShareScene => sharedSceneMockObjectTrees,
                MockObjectTreeType.KeypadButton => keypadButtonMockObjectTrees,
                MockObjectTreeType.AreaScene => areaSceneMockObjectTrees,
                MockObjectTreeType.ActivatableObject => activatableMockObjectTress,
                MockObjectTreeType.NaturalShow => naturalShowMockObjectTree,
                _ => [],
            };

            return mockObjects.ToList();
        }

        public List<MockObject> GetAllMockObjectTrees()
        {
            // Concatenates the copied root lists of all tree kinds, so roots of one kind stay
            // together in enum order.
            List<MockObject> mockObjectTrees = [];
            foreach (var mockObjectType in GetAllMockObjectTreeTypes())
            {
                mockObjectTrees.AddRange(GetMockObjectTree(mockObjectType));
            }

            return mockObjectTrees;
        }

        /// <summary>
        /// Asks each root in turn to find the ID among its descendants. Once one root returns a
        /// match, later roots are still visited but not searched, so the first match wins. Returns
        /// null when no root finds it.
        /// </summary>
        public MockObject FindMockObjectInCurrentHeirarchy(MockObjectTreeType treeType, uint mockObjectId)
        {
            MockObject? mockObjectFound = null;
            GetMockObjectTree(treeType).ToList().ForEach(mockObject =>
                {
                    if (mockObjectFound == null)
                    {
                        mockObjectFound = mockObject.FindChildMockObject(mockObjectId);
                    }
                });

            return mockObjectFound;
        }

        /// <summary>
        /// Searches every tree kind except the current one, in enum order. After the first kind
        /// that returns a match, the remaining kinds are skipped. Gives null if none matches.
        /// </summary>
        public MockObject FindMockObjectInOtherHeirarchies(MockObjectTreeType currentTreeType, uint mockObjectId)
        {
            MockObject? mockObject = null;
            foreach (var treeType in GetAllMockObjectTreeTypes())
            {
                if (mockObject == null && !treeType.Equals(currentTreeType))
                {
                    mockObject = FindMockObjectInCurrentHeirarchy(treeType, mockObjectId);
                }
            }

            return mockObject;
        }

        /// <summary>
        /// Empties the lists but keeps the same list instances, so the singleton stays usable for
        /// the next sync.
        /// </summary>
        public void ResetState()
        {
            timeClockMockObjectTrees.Clear();
            sharedSceneMockObjectTrees.Clear();
            keypadButtonMockObjectTrees.Clear();
            areaSceneMockObjectTrees.Clear();
            activatableMockObjectTress.Clear();
            naturalShowMockObjectTree.Clear();
        }

        /// <summary>
        /// Keeps every tree and only asks each root to reset its own validation state.
        /// </summary>
        public void ResetValidationState()
        {
            timeClockMockObjectTrees.ForEach(mockObject => mockObject.ResetValidationState());
            sharedSceneMockObjectTrees.ForEach(mockObject => mockObject.ResetValidationState());
            keypadButtonMockObjectTrees.ForEach(mockObject => mockObject.ResetValidationState());
            areaSceneMockObjectTrees.ForEach(mockObect => mockObect.ResetValidationState());
            activatableMockObjectTress.ForEach(mockObect => mockObect.ResetValidationState());
            naturalShowMockObjectTree.ForEach(mockObect => mockObect.ResetValidationState());
        }

        /// <summary>
        /// Filters the scene's child preset assignments down to those carrying the given tweak
        /// type.
        /// </summary>
        private IEnumerable<TweakedProperty> GetAreaSceneTweaksOfAParticularType(PresetMockObject areaSceneMockObject, TweakType tweakType)
        {
            return areaSceneMockObject.ChildPresetAssignments.Where(presetAssignment => presetAssignment.TweakType == tweakType);
        }

        /// <summary>
        /// Keeps the Deleted assignments whose assignable object has no Added assignment with the
        /// same AssignableObjectId. For example, Deleted for 7 and 9 plus Added for 7 leaves only
        /// 9, because the scene still programs 7. The list is then narrowed by
        /// CheckifPresetAssignmentIsValid.
        /// </summary>
        private IEnumerable<TweakedProperty> GetTweaksWhereAreaSceneIsSetToUnaffected(PresetMockObject areaSceneMockObject)
        {
            var unaffectedPresetAssignments = GetAreaSceneTweaksOfAParticularType(areaSceneMockObject, TweakType.Deleted);
            var childPresetAssignmentsWithAddedTweak = GetAreaSceneTweaksOfAParticularType(areaSceneMockObject, TweakType.Added).Select(pa => pa.NewValue as PresetAssignmentMockObject);

            return unaffectedPresetAssignments.Where(presetAssignment => !childPresetAssignmentsWithAddedTweak.Any(mockObject => mockObject.AssignableObjectId == ((PresetAssignmentMockObject)presetAssignment.NewValue).AssignableObjectId))
                .Where(presetAssignment => CheckifPresetAssignmentIsValid(presetAssignment));
        }

        /// <summary>
        /// Looks up the assignment's assignable object in the ActivatableObject tree kind. The assignment counts
        /// as valid when no object is found, or when the found object is not itself Deleted.
        /// </summary>
        private bool CheckifPresetAssignmentIsValid(TweakedProperty presetAssignment)
        {
            var mockObject = FindMockObjectInCurrentHeirarchy(MockObjectTreeType.ActivatableObject, ((PresetAssignmentMockObject)presetAssignment.NewValue).AssignableObjectId);
            return mockObject == null || !(mockObject.TweakType == TweakType.Deleted);
        }

        /// <summary>
        /// For each area scene root, the filtered assignments have their ObjectType copied from the
        /// underlying domain object. Their tweak type changes from Deleted to
        /// SetToUnaffectedProgramming.
        /// </summary>
        public void UpdateAreaSceneMockObjectTrees()
        {
            foreach (var areaSceneMockObject in areaSceneMockObjectTrees)
            {
                foreach (var presetAssignment in GetTweaksWhereAreaSceneIsSetToUnaffected(areaSceneMockObject))
                {
                    var presetAssignmentMockObject = presetAssignment.NewValue as PresetAssignmentMockObject;
                    presetAssignmentMockObject.ObjectType = ((BindableBase)presetAssignmentMockObject.UnderlyingDomainObject).ObjectType;
                    presetAssignment.TweakType = TweakType.SetToUnaffectedProgramming;
                }
            }
        }
    }
}
