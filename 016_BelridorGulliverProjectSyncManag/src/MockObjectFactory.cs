using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Factory;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ProjectSyncManager.MockObjects;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Mock Object Generic Factory
    /// </summary>
    [BelridorLogging]
    public static class MockObjectFactory
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Object Creation

        /// <summary>
        /// Creates the mock object.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="parentId">The parent id.</param>
        /// <param name="parentObjectType">Type of the parent object.</param>
        /// <returns>mock object initialized with the data</returns>
        public static MockObject CreateMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
        {
            // Stays null when no case matches, and that null is what every caller gets for an
            // unhandled type.
            MockObject newObject = null;

            // Handle Dual Action Toggle Keypad Button Cases - Dashboard Button Node Change
            var objectTypeToBeCreated = objectType == ObjectType.KeypadButtonGroup ? parentObjectType : objectType;

            // Every case passes the unchanged objectType, parentId and parentObjectType to the
            // constructor, so only the choice of class depends on the mapped type.
            switch (objectTypeToBeCreated)
            {
                case ObjectType.TimeClockEvent:
                    newObject = new TimeclockEventMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.EventScheduleByDate:
                    newObject = new TimeClockEventScheduleByDateMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.EventScheduleByDay:
                    newObject = new TimeclockEventScheduleByDayMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.DateList:
                    newObject = new ScheduleDateListMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.SingleActionProgrammingModel:
                    newObject = new SingleActionProgrammingModelMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.ShadeGrpPreset:
                case ObjectType.Preset:
                    newObject = new PresetMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.PresetAssignment:
                    newObject = new PresetAssignmentMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.TimeClock:
                    newObject = new TimeclockMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.ReusableRoutine:
                    newObject = new ReusableRoutineMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.ExceptionSchedule:
                    newObject = new ExceptionScheduleMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.Button:
                    newObject = new KeypadButtonMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.AdvancedToggleProgrammingModel:
                    newObject = new AdvancedToggleProgrammingModelMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.ToggleProgrammingModel:
                    newObject = new ToggleProgrammingModelMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.DualActionProgrammingModel:
                    newObject = new DualActionProgrammingModelMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.MasterRaiseLowerProgrammingModel:
                    newObject = new MasterRaiseLowerProgrammingModelMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.EngravingPosition:
                    newObject = new EngravingPositionMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.ControlStationDevice:
                    newObject = new ControlStationDeviceMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.SmartLamp:
                    newObject = new SmartLampMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.LinkNode:
                    newObject = new LinkNodeMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.PegasusLinkNode:
                    newObject = new PegasusLinkNodeMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.EnclosureDevice:
                    newObject = new EnclosureDeviceMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.Link:
                    newObject = new LinkMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                    newObject = new SingleSceneRaiseLowerProgrammingModelMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.NaturalShowStep:
                    newObject = new NaturalShowStepMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.NaturalShow:
                    newObject = new NaturalShowMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.ButtonGroup:
                    newObject = new ButtonGroupMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.KeypadController:
                    newObject = new KeypadControllerMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.LedController:
                    newObject = new LedControllerMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                case ObjectType.LEDGroup:
                    newObject = new LedMockObject(objectId, objectType, parentId, parentObjectType);
                    break;

                default:
                    // The message reports the requested type, so for a KeypadButtonGroup it names
                    // KeypadButtonGroup rather than the parent type that failed to match.
                    Log.LogInformation("Could not create mock object for objectType: {ObjectType}", objectType.ToString());
                    break;
            }

            return newObject;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Creates the mock object for synchronize object.
        /// </summary>
        /// <param name="syncObject">The synchronize Object.</param>
        /// <returns>Mock object created.</returns>
        public static MockObject CreateMockObjectForSyncObject(SyncedObject syncObject)
        {
            // The sync object carries only its own id and type, so the live domain object is
            // looked up to learn its parent.
            var existingDomainObject = DomainObjectFactory.GetUnderlyingDomainObject(syncObject.ObjectType, syncObject.ObjectId);
            if (existingDomainObject == null)
            {
                return null;
            }

            return CreateMockObject(
                syncObject.ObjectId,
                syncObject.ObjectType,
                existingDomainObject.BelridorParent.Id,
                existingDomainObject.BelridorParent.ObjectType);
        }

        /// <summary>
        /// Creates the dependent mock objects.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="availableMockObjects">The available mock objects.</param>
        /// <returns></returns>
        internal static List<MockObject> CreateDependentMockObjects(ObjectType objectType, List<MockObject> availableMockObjects)
        {
            var dependentMockObjects = new List<MockObject>();

            switch (objectType)
            {
                case ObjectType.PresetAssignment:
                    dependentMockObjects = PresetAssignmentMockObjectFactory.CreateDependentMockObjects(availableMockObjects);
                    break;
            }

            return dependentMockObjects;
        }

        #endregion
    }
}
