/*
 * Turns an ObjectType and a numeric id into a stored domain object by calling the matching type's
 * Fetch, and creates fixture assignments for emitter or switch-leg parents. GetAssignableObject
 * serves assignment targets and GetUnderlyingDomainObject serves copied objects.
 * GetDomainObjectOfCreatableObjects tries GetUnderlyingDomainObject first and then a few extra
 * types. Several object types share one fetch: zone variants load as Zone, personalization types
 * load as ProgrammingModel, and legacy link nodes load as LinkNode. Types with no case give null
 * rather than an error, except in the fixture-assignment factories, which throw
 * NotImplementedException.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.DomainObjects.Factory
{
    [BelridorLogging]
    internal static class DomainObjectFactory
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Assignable Object
        public static IAssignableObject? GetAssignableObject(ObjectType assignableObjectType, uint assignableObjectId)
        {
            // Stays null for any type that has no case below.
            IAssignableObject? assignableObject = null;

            // There is no exception handling here, so errors from a Fetch reach the caller, unlike
            // in GetUnderlyingDomainObject.
            switch (assignableObjectType)
            {
                case ObjectType.Area:
                    assignableObject = Area.Fetch(assignableObjectId);
                    break;

                // All colorable and relay zone variants resolve through Zone.Fetch, so the result
                // is a Zone whatever subtype was requested.
                case ObjectType.ColorableRa3Zone:
                case ObjectType.ColorableHomeWorksQSZone:
                case ObjectType.ColorableRa2Zone:
                case ObjectType.Zone:
                case ObjectType.ShadeZone:
                case ObjectType.SoftSheerZone:
                case ObjectType.VenetianBlindZone:
                case ObjectType.HVACZone:
                case ObjectType.PhantomHVACZone:
                case ObjectType.DeviceZone:
                case ObjectType.ChromaZone:
                case ObjectType.NonDimmingZone:
                case ObjectType.MicroDetectorRelayZone:
                case ObjectType.TimeClockRelayZone:
                case ObjectType.OtherInputZone:
                    assignableObject = Zone.Fetch(assignableObjectId);
                    break;

                case ObjectType.ShadeGroup:
                    assignableObject = ShadeGroup.Fetch(assignableObjectId);
                    break;

                case ObjectType.EnclosureDevice:
                    assignableObject = EnclosureDevice.Fetch(assignableObjectId);
                    break;

                case ObjectType.TimeClock:
                    assignableObject = TimeClock.Fetch(assignableObjectId);
                    break;

                case ObjectType.Variable:
                    assignableObject = Variable.Fetch(assignableObjectId);
                    break;

                case ObjectType.ControlStationDevice:
                    assignableObject = ControlStationDevice.Fetch(assignableObjectId);
                    break;

                case ObjectType.Sequence:
                    assignableObject = Sequence.Fetch(assignableObjectId);
                    break;

                case ObjectType.OccupancyGroup:
                    assignableObject = OccupancyGroup.Fetch(assignableObjectId);
                    break;
                // Occupancy devices are fetched through EnclosureDevice.Fetch, the same way as
                // ObjectType.EnclosureDevice.
                case ObjectType.OccupancyDevice:
                    assignableObject = EnclosureDevice.Fetch(assignableObjectId);
                    break;
            }

            return assignableObject;
        }
        #endregion

        /// <summary>
        /// Gets the copyable object from the source DB, using the object type and id.
        /// </summary>
        public static DomainObjectBase? GetUnderlyingDomainObject(ObjectType objectType, uint objectId)
        {
            // Null is returned both for types without a case and when a Fetch throws, because the
            // catch below only logs.
            DomainObjectBase? domainObject = null;

            try
            {
                switch (objectType)
                {
                    case ObjectType.PresetAssignment:
                        domainObject = PresetAssignment.Fetch(objectId);
                        break;

                    case ObjectType.Preset:
                        domainObject = Preset.Fetch(objectId);
                        break;

                    case ObjectType.TimeClockEvent:
                        domainObject = TimeClockEvent.Fetch(objectId);
                        break;

                    case ObjectType.HvacDailySchedule:
                        domainObject = HvacDailySchedule.Fetch(objectId);
                        break;

                    case ObjectType.HvacScheduleEvent:
                        domainObject = HvacScheduleEvent.Fetch(objectId);
                        break;

                    case ObjectType.SwitchLeg:
                        domainObject = SwitchLeg.Fetch(objectId);
                        break;

                    case ObjectType.EngravingPosition:
                        domainObject = EngravingPosition.Fetch(objectId);
                        break;

                    // The button, gang and device personalization types all load a
                    // ProgrammingModel from the same id.
                    case ObjectType.PersonalizationButton:
                        domainObject = ProgrammingModel.Fetch(objectId);
                        break;

                    case ObjectType.PersonalizationGang:
                        domainObject = ProgrammingModel.Fetch(objectId);
                        break;

                    case ObjectType.PersonalizationDevice:
                        domainObject = ProgrammingModel.Fetch(objectId);
                        break;

                    case ObjectType.EventScheduleByDate:
                        domainObject = TimeClockEventScheduleByDate.Fetch(objectId);
                        break;

                    case ObjectType.EventScheduleByDay:
                        domainObject = TimeClockEventScheduleByDay.Fetch(objectId);
                        break;

                    case ObjectType.DateList:
                        domainObject = DateList.Fetch(objectId);
                        break;
                    case ObjectType.ControlStationDevice:
                        domainObject = ControlStationDevice.Fetch(objectId);
                        break;
                    case ObjectType.SmartLamp:
                        domainObject = SmartLamp.Fetch(objectId);
                        break;
                    case ObjectType.LinkNode:
                        domainObject = LinkNode.Fetch(objectId);
                        break;
                    // Legacy link nodes share LinkNode.Fetch with current link nodes.
                    case ObjectType.LegacyLinkNode:
                        domainObject = LinkNode.Fetch(objectId);
                        break;

                    case ObjectType.Zone:
                    // Only Zone and OtherInputZone are fetched as a Zone here; the other zone
                    // variants that GetAssignableObject accepts have no case and return null.
                    case ObjectType.OtherInputZone:
                        domainObject = Zone.Fetch(objectId);
                        break;

                    case ObjectType.ShadeGroup:
                        domainObject = ShadeGroup.Fetch(objectId);
                        break;

                    // Scenes are loaded through FetchScene rather than Fetch.
                    case ObjectType.Scene:
                        domainObject = Scene.FetchScene(objectId);
                        break;

                    case ObjectType.EnclosureDevice:
                        domainObject = EnclosureDevice.Fetch(objectId);
                        break;

                    case ObjectType.Link:
                        domainObject = Link.Fetch(objectId);
                        break;

                    case ObjectType.ControlStation:
                        domainObject = ControlStation.Fetch(objectId);
                        break;

                    case ObjectType.Area:
                        domainObject = Area.Fetch(objectId);
                        break;

                    case ObjectType.Fixture:
                        domainObject = Fixture.Fetch(objectId);
                        break;

                    case ObjectType.NaturalShowStep:
                        domainObject = NaturalShowStep.Fetch(objectId);
                        break;

                    case ObjectType.KeypadController:
                        domainObject = KeypadController.Fetch(objectId);
                        break;

                    case ObjectType.ButtonGroup:
                        domainObject = ButtonGroup.Fetch(objectId);
                        break;

                    case ObjectType.LedController:
                        domainObject = LedController.Fetch(objectId);
                        break;

                    // CpeLed maps to the Led type.
                    case ObjectType.CpeLed:
                        domainObject = Led.Fetch(objectId);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from a Fetch is logged with the type and id and then swallowed,
                // leaving domainObject null.
                Log.LogError(ex,
                    "Exception occurred while fetching objectType {ObjectType} with Id = {ObjectId}",
                    objectType, objectId);
            }

            return domainObject;
        }

        /// <summary>
        /// Gets the copyable object from the source DB, using the object type and id.
        /// </summary>
        /// <param name="objectType">Object type object to be fetched</param>
        /// <param name="objectId">ID of the object to be fetched</param>
        /// <returns>Copyable object</returns>
        public static DomainObjectBase? GetDomainObjectOfCreatableObjects(ObjectType objectType, uint objectId)
        {
            DomainObjectBase? domainObject = GetUnderlyingDomainObject(objectType, objectId);

            // The fallback runs only when the shared lookup returned null. A listed type that
            // failed to fetch also lands here, but it matches no case below, so it stays null.
            if (domainObject == null)
            {
                // just add new cases here for newly copyable objects
                switch (objectType)
                {
                    case ObjectType.ExceptionSchedule:
                        domainObject = ExceptionSchedule.Fetch(objectId);
                        break;

                    // This is the only path that fetches by the ProgrammingModel type itself.
                    // These fetches are outside any try block, so their exceptions propagate.
                    case ObjectType.ProgrammingModel:
                        domainObject = ProgrammingModel.Fetch(objectId);
                        break;
                }
            }

            return domainObject;
        }

        /// <summary>
        /// Create FixtureAssignment for the given type.
        /// </summary>
        /// <param name="parentType">Type of the parent.</param>
        /// <returns>FixtureAssignment created.</returns>
        internal static FixtureAssignment CreateFixtureAssignment(ObjectType parentType)
        {
            // Emitter is checked before the switch-leg set; any other parent type throws
            // NotImplementedException.
            if (parentType == ObjectType.Emitter)
            {
                return EmitterFixtureAssignment.Create();
            }
            else if (SwitchLeg.AvailableSwitchLegTypes.Contains(parentType))
            {
                return SwitchLegFixtureAssignment.Create();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Create FixtureAssignment for the given type.
        /// </summary>
        /// <param name="parentType">Type of the parent.</param>
        /// <returns>FixtureAssignment created.</returns>
        internal static FixtureAssignment CreateFixtureAssignment(string name, ProjectDomainObjectBase parent)
        {
            if (parent.ObjectType == ObjectType.Emitter)
            {
                // The cast relies on parent.ObjectType matching the parent's runtime type; a
                // mismatch throws InvalidCastException.
                return EmitterFixtureAssignment.Create(name, (Emitter)parent);
            }
            else if (SwitchLeg.AvailableSwitchLegTypes.Contains(parent.ObjectType))
            {
                // Same requirement: a parent whose ObjectType is a switch-leg type must actually
                // be a SwitchLeg.
                return SwitchLegFixtureAssignment.Create(name, (SwitchLeg)parent);
            }
            else
            {
                throw new NotImplementedException();
            }
        }
    }
}
