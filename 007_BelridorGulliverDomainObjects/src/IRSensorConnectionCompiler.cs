/*
 * Runs before compilation over every cached infrared sensor connection and rebuilds its lighting
 * and shade-group preset assignments. The rebuild uses the connection's control-type settings and
 * the area that holds its first assigned sensor. Connections for which
 * DomainDeviceBase.IsIRSensorConnectedToBallastOnDBI is true get their lighting rebuilt and both
 * shade presets emptied. Other connections get one Raise assignment on the area when set to
 * SameAreaAsSensor, and shade assignments from the private helper. Progress is reported once per
 * connection, and the project is saved once after the loop.
 */
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    public class IRSensorConnectionCompiler : CompilerProcessorBase
    {

        #region Singleton

        public static IRSensorConnectionCompiler Instance => instance;

        /// <summary>
        /// The one shared instance is created when the type is initialised. The private constructor
        /// keeps any other instance from being made.
        /// </summary>
        private static IRSensorConnectionCompiler instance = new IRSensorConnectionCompiler();

        private IRSensorConnectionCompiler()
        {
        }

        #endregion //Singleton        

        #region CompilerProcessorBase

        public override void OnBeforeCompile()
        {
            // Counts every connection the loop visits, including ones skipped for having no
            // sensor, so the last progress report always equals steps.
            int processedCount = 0;

            // Loads the connections through the cache loader before the cache is read on the next
            // line.
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.IRSensorConnection);

            List<IDomainObject> cachedIRSensorConnectionsList = Cache.GetCache().GetAll(ObjectType.IRSensorConnection);

            int steps = cachedIRSensorConnectionsList.Count;

            // The foreach casts each cached object to InfraredSensorConnection, so an object of
            // any other type in this list would throw InvalidCastException.
            foreach (InfraredSensorConnection irSensorConnection in cachedIRSensorConnectionsList)
            {
                ReadOnlyCollection<Sensor> assignedSensors = irSensorConnection.GetAssignedSensors();

                bool iterateOverSensor = false;

                Area containerArea = null;

                Sensor assignedSensor = null;

                // Only the first assigned sensor is used. An empty list, or a null first entry,
                // leaves iterateOverSensor false, so the connection is skipped but still counted
                // for progress.
                if (assignedSensors.Count != 0)
                {
                    assignedSensor = assignedSensors[0];

                    if (assignedSensor != null)
                    {
                        iterateOverSensor = true;

                        // The nearest Area above the sensor becomes the target of the area Raise
                        // assignment and the source of shade groups further down.
                        containerArea = (Area)assignedSensor.GetAncestorObject(ObjectType.Area);
                    }
                }

                if (iterateOverSensor)
                {
                    if (DomainDeviceBase.IsIRSensorConnectedToBallastOnDBI(irSensorConnection))
                    {
                        // This branch is for sensors whose parent is a control station whose IR
                        // keypad model lists EyeInput among its controllable types.
                        if (!(assignedSensor.BelridorParent is Area) && ((ControlStationDevice)assignedSensor.BelridorParent).ModelInfo.IRKeypadInfo.DeviceControllableTypeList.Contains(DeviceControllableType.EyeInput))
                        {
                            // For such a sensor only SameAreaAsSensor is rebuilt. Any other
                            // lighting type keeps its assignments untouched.
                            if (irSensorConnection.LightingControlType == InfraredSensorConnectionLightingControlType.SameAreaAsSensor)
                            {
                                // Clearing before adding makes the result independent of earlier
                                // runs. For example, a preset holding three old assignments ends
                                // with exactly one Raise on containerArea.
                                irSensorConnection.LightingPreset.RemoveAllPresetAssignments();

                                PresetAssignment presetAssingment = irSensorConnection.LightingPreset.AddNewPresetAssignment(containerArea, AssignmentCommandType.Raise);

                                // Every assignment this class creates gets a Fade parameter of 2.
                                presetAssingment.UpdateParameter(AssignmentCommandParameterType.Fade, (int)2);

                                ProgrammingCorruptionsHelper.Log.LogDebug("Prreset Assignments created for IR sensor connection: \r\n" +
                                    " IR Sensor Connection ID : {InfraredSensorConnectionId} \r\n" +
                                    " Child Preset Id : {ChildPresetId}\r\n" +
                                    " New PresetAssignment Id : {PresetAssignmentId} \r\n",
                                    irSensorConnection.Id, irSensorConnection.LightingPreset.Id, presetAssingment.Id);
                            }
                        }
                        else if (irSensorConnection.LightingControlType != InfraredSensorConnectionLightingControlType.SpecificZones)
                        {
                            // For any other sensor on this path, the lighting type is forced to
                            // AllZonesInSameAreaAsSensor and rebuilt from the area's zones.
                            // SpecificZones is the one exception and keeps its existing
                            // assignments.
                            irSensorConnection.LightingControlType = InfraredSensorConnectionLightingControlType.AllZonesInSameAreaAsSensor;

                            irSensorConnection.LightingPreset.RemoveAllPresetAssignments();

                            irSensorConnection.CreateContainerAreaZonesPresetAssignment();
                        }

                        // Both shade presets are emptied on this path whatever their control type,
                        // so these connections leave this step with no shade assignments.
                        irSensorConnection.ShadeGroupOnePreset.RemoveAllPresetAssignments();

                        irSensorConnection.ShadeGroupTwoPreset.RemoveAllPresetAssignments();
                    }

                    if (!DomainDeviceBase.IsIRSensorConnectedToBallastOnDBI(irSensorConnection))
                    {
                        // Off the DBI path, SameAreaAsSensor is rebuilt the same way for every
                        // sensor, with no check of the parent's model.
                        if (irSensorConnection.LightingControlType == InfraredSensorConnectionLightingControlType.SameAreaAsSensor)
                        {
                            irSensorConnection.LightingPreset.GetChildPresetAssignments();

                            irSensorConnection.LightingPreset.RemoveAllPresetAssignments();

                            PresetAssignment presetAssingment = irSensorConnection.LightingPreset.AddNewPresetAssignment(containerArea, AssignmentCommandType.Raise);

                            presetAssingment.UpdateParameter(AssignmentCommandParameterType.Fade, (int)2);

                            ProgrammingCorruptionsHelper.Log.LogDebug("Prreset Assignments created for IR sensor connection: \r\n" +
                            " IR Sensor Connection ID : {InfraredSensorConnectionId} \r\n" +
                            " Child Preset Id : {ChildPresetId}\r\n" +
                            " New PresetAssignment Id : {PresetAssignmentId}",
                            irSensorConnection.Id, irSensorConnection.LightingPreset.Id, presetAssingment.Id);
                        }

                        // Shade assignments are only rebuilt when the sensor sits directly under
                        // an Area or IsSensorAnIREye is true. Otherwise both shade presets are
                        // left as they were.
                        if ((assignedSensor.BelridorParent is Area) || assignedSensor.IsSensorAnIREye())
                        {
                            CreateContainerAreaShadeGroupPresetAssignment(containerArea, irSensorConnection.ShadeGroupOneControlType, irSensorConnection.ShadeGroupOnePreset);

                            CreateContainerAreaShadeGroupPresetAssignment(containerArea, irSensorConnection.ShadeGroupTwoControlType, irSensorConnection.ShadeGroupTwoPreset);
                        }
                    }
                }

                // With four cached connections, this reports 1/4, 2/4, 3/4 and 4/4 in turn.
                ProgressStepChanged(++processedCount, steps, ObjectType.IRSensorConnection.ToString());
            }

            // The save runs once, after every connection has been processed, rather than once per
            // connection.
            Project.SaveProject(false, true);
        }

        /// <summary>
        /// Nothing is needed after compilation.
        /// </summary>
        public override void OnAfterCompile()
        {
        }

        public override string Description
        {
            // The description shown for this step is the localised text for creating preset
            // assignments.
            get { return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CompileProject_CreatePresetAssignments); }
        }

        #endregion //CompilerProcessorBase

        #region Helper

        /// <summary>
        /// Rebuilds one shade preset from the shade groups of containerArea, based on that preset's
        /// control type.
        /// </summary>
        private void CreateContainerAreaShadeGroupPresetAssignment(Area containerArea, InfraredSensorConnectionShadeGroupControlType shadeGroupControlType, Preset preset)
        {
            var shadeGroupsList = containerArea.GetShadeGroups();

            ShadeType shadeType = ShadeType.NotApplicable;

            if (shadeGroupControlType == InfraredSensorConnectionShadeGroupControlType.SunscreenShadeGroupsInSameAreaAsSensor)
            {
                shadeType = ShadeType.Sunscreen;
            }
            else if (shadeGroupControlType == InfraredSensorConnectionShadeGroupControlType.BlackoutShadeGroupsInSameAreaAsSensor)
            {
                shadeType = ShadeType.Blackout;
            }

            // SpecificShadeGroups keeps whatever assignments the preset already has. Every other
            // type starts from an empty preset.
            if (shadeGroupControlType != InfraredSensorConnectionShadeGroupControlType.SpecificShadeGroups)
            {
                preset.RemoveAllPresetAssignments();
            }

            // Only the sunscreen and blackout types add assignments. Any other type apart from
            // SpecificShadeGroups leaves the preset empty.
            if (shadeType != ShadeType.NotApplicable)
            {
                foreach (ShadeGroup shadeGroup in shadeGroupsList)
                {
                    // A group matches when the hardware shade type worked out from its type and
                    // fabric equals the wanted type. For example, with Sunscreen selected and
                    // groups of sunscreen, blackout and sunscreen, two Raise assignments are
                    // added.
                    if (shadeType == shadeGroup.ShadeType.HardwareShadeType(shadeGroup.Fabric))
                    {
                        PresetAssignment presetAssingment = preset.AddNewPresetAssignment(shadeGroup, AssignmentCommandType.Raise);

                        presetAssingment.UpdateParameter(AssignmentCommandParameterType.Fade, (int)2);
                    }
                }
            }
        }

        #endregion //Helper
    }
}
