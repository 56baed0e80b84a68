using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Class which handles mock objects tree building from mock object collection
    /// </summary>
    internal class MockObjectsTreeBuilder
    {
        #region Member Variables

        /// <summary>
        /// Object types responsible for tree creation. Order is very critical
        /// </summary>
        private List<ObjectType> objectTypesResponsibleForTreeCreation;

        /// <summary>
        /// Responsible for holding the root parents
        /// </summary>
        /// <remarks>
        /// Mock Object types are set as keys for easy retrieval
        /// </remarks>
        private static Dictionary<ObjectType, List<MockObject>> MockObjectCollection { get; set; }

        /// <summary>
        /// Gets or sets the value tweaks.
        /// </summary>
        /// <value>
        /// The value tweaks.
        /// </value>
        private static Collection<SyncedObject> ValueTweaks { get; set; }

        /// <summary>
        /// Gets the object types responsible for tree creation.
        /// </summary>
        /// <remarks>
        /// This will give us the control over the tree structure building order.
        /// </remarks>
        private List<ObjectType> ObjectTypesResponsibleForTreeCreation
        {
            get
            {
                // The list is built on first use and then kept in the field for the life of this
                // builder.
                if (this.objectTypesResponsibleForTreeCreation == null)
                {
                    // All objects of one type are processed before any object of the next type in
                    // this list. Types missing from the list, such as Timeclock, NaturalShow or
                    // ShadeGrpPreset, are never walked by BuildTreeFromMockObjects.
                    this.objectTypesResponsibleForTreeCreation = new List<ObjectType>
                    {
                        ObjectType.TimeClockEvent,
                        ObjectType.EventScheduleByDate,
                        ObjectType.EventScheduleByDay,
                        ObjectType.DateList,
                        ObjectType.ReusableRoutine,
                        ObjectType.ExceptionSchedule,
                        ObjectType.SingleActionProgrammingModel,
                        ObjectType.SingleSceneRaiseLowerProgrammingModel,
                        ObjectType.ToggleProgrammingModel,
                        ObjectType.EnclosureDevice,
                        ObjectType.ControlStationDevice,
                        ObjectType.SmartLamp,
                        ObjectType.LinkNode,
                        ObjectType.PegasusLinkNode,
                        ObjectType.Link,
                        ObjectType.NaturalShowStep,
                        ObjectType.ButtonGroup,
                        ObjectType.KeypadController,
                        ObjectType.LedController,
                        ObjectType.LEDGroup,
                        ObjectType.Button,
                        ObjectType.EngravingPosition,
                        ObjectType.AdvancedToggleProgrammingModel,
                        ObjectType.Preset,
                        ObjectType.PresetAssignment,
                        ObjectType.MasterRaiseLowerProgrammingModel
                    };
                }

                return this.objectTypesResponsibleForTreeCreation;
            }
        }

        /// <summary>
        /// Gets the mock object trees.
        /// </summary>
        /// <remarks>
        /// This object tree is singleton
        /// </remarks>
        private MockObjectTrees MockObjectTrees => MockObjectTrees.Instance;
        #endregion

        #region Constructors

        /// <summary>
        /// Initialize an instance of <see cref="MockObjectsTreeBuilder"/> class
        /// </summary>
        /// <param name="mockObjects">The mock objects.</param>
        /// <param name="relevantValueTweaks">The relevant value tweaks.</param>
        public MockObjectsTreeBuilder(Dictionary<ObjectType, List<MockObject>> mockObjects, Collection<SyncedObject> relevantValueTweaks)
        {
            // The singleton keeps its trees across builders, so it is cleared before the new
            // collection is stored.
            MockObjectTrees.ResetState();
            // This is a static property, so assigning it overwrites any collection an earlier
            // builder set, and FetchMockObjects reads from this collection from then on.
            MockObjectCollection = mockObjects;
            ValueTweaks = relevantValueTweaks;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Builds the tree from mock objects.
        /// </summary>
        /// <returns>All Mock object dictionaries</returns>
        public List<MockObject> BuildTreeFromMockObjects()
        {
            // The types run strictly in list order, and the three calls that follow act only after
            // every type has been turned into tree entries.
            this.ObjectTypesResponsibleForTreeCreation.ForEach(objectType => this.AddMockObjectToTreeCollection(objectType));
            this.MockObjectTrees.UpdateAreaSceneMockObjectTrees();
            this.MockObjectTrees.ResetValidationState();
            return this.MockObjectTrees.GetAllMockObjectTrees();
        }

        /// <summary>
        /// Converts mock objects to the tree object.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        private void AddMockObjectToTreeCollection(ObjectType objectType)
        {
            foreach (var mockObject in FetchMockObjects(objectType))
            {
                mockObject.InitiateTreeStructureCreation();
            }
        }

        /// <summary>
        /// Combines the value tweaks.
        /// </summary>
        /// <param name="mockObjects">The mock objects.</param>
        /// <param name="objectType">Type of the object.</param>
        private static List<MockObject> CombineValueTweaks(List<MockObject> mockObjects, ObjectType objectType)
        {
            // All value tweaks are scanned for each requested type, and only tweaks whose
            // ObjectType equals that type are used.
            foreach (var valueTweak in ValueTweaks)
            {
                MockObject mockObject = null;
                if (valueTweak.ObjectType == objectType)
                {
                    var exists = false;
                    foreach (var mockObj in mockObjects)
                    {
                        if (mockObj.DomainObjectId == valueTweak.ObjectId)
                        {
                            mockObject = mockObj;
                            exists = true;
                            break;
                        }
                    }

                    if (!exists)
                    {
                        mockObject = MockObjectFactory.CreateMockObjectForSyncObject(valueTweak);
                        mockObjects.Add(mockObject);
                    }

                    // The null check skips the merge when CreateMockObjectForSyncObject found no
                    // domain object, or no class exists for its type.
                    mockObject?.MergeValueTweak(valueTweak);
                }
            }

            return mockObjects;
        }

        /// <summary>
        /// Fetch from MockObject Collection based <see cref="ObjectType"/>
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns>List of mock objects for the received object type</returns>
        internal static List<MockObject> FetchMockObjects(ObjectType objectType)
        {
            var mockObjects = new List<MockObject>();
            if (MockObjectCollection.ContainsKey(objectType))
            {
                mockObjects = MockObjectCollection[objectType];
            }

            mockObjects = CombineValueTweaks(mockObjects, objectType);
            var newDependentObjects= MockObjectFactory.CreateDependentMockObjects(objectType, mockObjects);
            newDependentObjects.AddRange(mockObjects);
            return newDependentObjects;
        }

        /// <summary>
        /// Fetch from MockObject Collection based <see cref="ObjectType"/> List
        /// </summary>
        /// <param name="parentTypeList"></param>
        /// <returns>List of mock objects based on parent object type list</returns>
        internal static List<MockObject> FetchMockObjects(IEnumerable<ObjectType> parentTypeList)
        {
            var mockObjectList = new List<MockObject>();
            foreach (var parentType in parentTypeList)
            {
                if (MockObjectCollection.ContainsKey(parentType))
                {
                    mockObjectList.AddRange(FetchMockObjects(parentType));
                }
            }

            return mockObjectList;
        }
        #endregion
    }
}
