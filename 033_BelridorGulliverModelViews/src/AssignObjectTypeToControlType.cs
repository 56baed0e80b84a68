/*
 * Holds one shared map from each assignable object kind to the control kinds that may be placed on
 * it. The single instance is created when the class is first used. Its private constructor fills
 * the dictionary by asking GetControlTypesForAssignObjectType for each of ten kinds, and each kind
 * gets its own new list in a fixed order. Callers reach the map only through Instance.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Singleton class which stores the Mapping information between AssignOject type and its
    /// corresponding control types
    /// </summary>
    public class AssignObjectTypeToControlType
    {
        /// <summary>
        /// Created eagerly by the static initializer, so the map is fully loaded before Instance
        /// first returns it.
        /// </summary>
        private static readonly AssignObjectTypeToControlType instance = new AssignObjectTypeToControlType();

        public static AssignObjectTypeToControlType Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Instance field initializers run before the constructor body, so the dictionary exists
        /// when LoadMappingInformation adds to it.
        /// </summary>
        private readonly IDictionary<AssignObjectType, IList<ControlType>> assignObjectTypeToControlTypesDictionary =
                                                 new Dictionary<AssignObjectType, IList<ControlType>>();

        /// <summary>
        /// Returns the live dictionary, not a copy, so adding or removing entries through it
        /// changes the mapping for every user of Instance.
        /// </summary>
        public IDictionary<AssignObjectType, IList<ControlType>> AssignObjectTypeToControlTypesDictionary
        {
            get
            {
                return assignObjectTypeToControlTypesDictionary;
            }
        }

        /// <summary>
        /// Private, so the static instance is the only one.
        /// </summary>
        private AssignObjectTypeToControlType()
        {
            LoadMappingInformation();
        }

        /// <summary>
        /// Loads ten keys. Dictionary.Add throws ArgumentException on a repeated key, so each kind
        /// may appear only once. Kinds not added here have no key, and reading them through the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        private void LoadMappingInformation()
        {
            assignObjectTypeToControlTypesDictionary.Add(AssignObjectType.SwitchLeg, GetControlTypesForAssignObjectType(AssignObjectType.SwitchLeg));
            assignObjectTypeToControlTypesDictionary.Add(AssignObjectType.IsolatedGroup, GetControlTypesForAssignObjectType(AssignObjectType.IsolatedGroup));
            assignObjectTypeToControlTypesDictionary.Add(AssignObjectType.AreaFootprint, GetControlTypesForAssignObjectType(AssignObjectType.AreaFootprint));
            assignObjectTypeToControlTypesDictionary.Add(AssignObjectType.Dimmer, GetControlTypesForAssignObjectType(AssignObjectType.Dimmer));
            assignObjectTypeToControlTypesDictionary.Add(AssignObjectType.Motor, GetControlTypesForAssignObjectType(AssignObjectType.Motor));
            assignObjectTypeToControlTypesDictionary.Add(AssignObjectType.Receptacle, GetControlTypesForAssignObjectType(AssignObjectType.Receptacle));
            assignObjectTypeToControlTypesDictionary.Add(AssignObjectType.Load, GetControlTypesForAssignObjectType(AssignObjectType.Load));
            assignObjectTypeToControlTypesDictionary.Add(AssignObjectType.HVACGroup, GetControlTypesForAssignObjectType(AssignObjectType.HVACGroup));
            assignObjectTypeToControlTypesDictionary.Add(AssignObjectType.VolumeGroup, GetControlTypesForAssignObjectType(AssignObjectType.VolumeGroup));
            assignObjectTypeToControlTypesDictionary.Add(AssignObjectType.ComponentPanelGroup, GetControlTypesForAssignObjectType(AssignObjectType.ComponentPanelGroup));
        }

        /// <summary>
        /// Returns a fresh list on every call, in the order the Add calls appear, and a kind with
        /// no matching case gets an empty list.
        /// </summary>
        private static List<ControlType> GetControlTypesForAssignObjectType(AssignObjectType assignObjectType)
        {
            List<ControlType> controlTypes = new List<ControlType>();

            // Every case ends in break, so no kind's control types spill into another kind's list.
            switch (assignObjectType)
            {
                case AssignObjectType.WPS:
                    controlTypes.Add(ControlType.WallStation);
                    break;

                case AssignObjectType.SwitchLeg:
                    controlTypes.Add(ControlType.AutoSwitchingControl);
                    controlTypes.Add(ControlType.Scene);
                    controlTypes.Add(ControlType.MultipleControl);
                    controlTypes.Add(ControlType.RemoteKeypad);
                    controlTypes.Add(ControlType.KeypadControl);
					controlTypes.Add(ControlType.TimeClock);
					controlTypes.Add(ControlType.VirtualOutput);
					controlTypes.Add(ControlType.DayCycleConstantCircuitDevice);
                    break;

                case AssignObjectType.ZoneNumber:
                    controlTypes.Add(ControlType.LoadshedZone);
                    break;

                case AssignObjectType.IsolatedGroup:
                    controlTypes.Add(ControlType.DaylightingZone);
                    controlTypes.Add(ControlType.FCSZone);
                    break;

                case AssignObjectType.AreaFootprint:
                    controlTypes.Add(ControlType.MotionSensor);
                    controlTypes.Add(ControlType.DayCycle);
                    break;

                case AssignObjectType.Dimmer:
                    controlTypes.Add(ControlType.DayCycleDimmer);
                    break;

                case AssignObjectType.Motor:
                    controlTypes.Add(ControlType.Motor);
                    break;

                case AssignObjectType.Receptacle:
                    controlTypes.Add(ControlType.Receptacle);
                    break;

                case AssignObjectType.Load:
                    controlTypes.Add(ControlType.DaylightingOutput);
					controlTypes.Add(ControlType.LightReinforcement);
                    controlTypes.Add(ControlType.Recessed);
                    controlTypes.Add(ControlType.DrawingControl);
                    controlTypes.Add(ControlType.Cove);
                    controlTypes.Add(ControlType.Track);
                    controlTypes.Add(ControlType.Suspended);
                    controlTypes.Add(ControlType.Pendant);
                    controlTypes.Add(ControlType.Valance);
                    controlTypes.Add(ControlType.Wallbox);
                    controlTypes.Add(ControlType.Ceiling);
                    break;

                case AssignObjectType.HVACGroup:
                    controlTypes.Add(ControlType.HeatingVentilationAirConditioning);
                    break;

                case AssignObjectType.VolumeGroup:
                    controlTypes.Add(ControlType.Volume);
                    break;

                case AssignObjectType.ComponentPanelGroup:
                    controlTypes.Add(ControlType.LogicComponent);
                    break;

            }
            return controlTypes;
        }
    }


}
