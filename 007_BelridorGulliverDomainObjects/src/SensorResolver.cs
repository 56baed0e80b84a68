/*
 * Brings the sensors of one source area into the matching target area. GetMatchingTargetSensor
 * first looks for a target sensor of the same model, matching by name and then by identical
 * drawing data, and records any match in the shared AsBuiltCache. A source sensor with no match is
 * created only if it is stand-alone. It is placed on the mapped drawing sheet when its position
 * lies inside the target area, and otherwise directly in the area. The cache must already map the
 * area, device template and graphical sheet IDs before Resolve runs, because every step looks them
 * up there.
 */
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.AsBuilt;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    internal class SensorResolver : IResolver
    {
        private IQuantumDomainObjectProvider targetProvider;
        private ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;

        /// <summary>
        /// Obtained from a singleton manager by the source provider's Guid, so every resolver built
        /// with the same source provider reads and writes the same ID map.
        /// </summary>
        private AsBuiltCache cache;

        /// <summary>
        /// Both providers arrive as the general interface and are cast to the specific ones, so a
        /// provider of another kind throws InvalidCastException here.
        /// </summary>
        public SensorResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
        {
            this.ldPlusDomainObjectProvider = (ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;
            this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;

            this.cache = Singleton<AsBuiltCacheManager>.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
        }

        public void Resolve(uint sourceAreaID)
        {
            //Get areaObjectID for corresponsding area in Quantum
            uint targetAreaID = cache.GetTargetID(ObjectType.Area, sourceAreaID);

            //Get all the sensors present in Quantum Area
            List<SensorBase> targetSensors = targetProvider.GetAllSensorsInArea(targetAreaID);

            // Get the Quantum Area object
            Area targetArea = (Area)targetProvider.FetchDomainObject(ObjectType.Area, targetAreaID);

            //Get all the sensors of LDPlus area and iterate on them
            List<SensorBaseDTO> ldPlusSensors = ldPlusDomainObjectProvider.GetSensors(sourceAreaID);

            // Each matched target sensor is removed from targetSensors so it cannot be paired with
            // a second source sensor. When nothing matched, Remove(null) finds no element and
            // returns false.
            foreach (SensorBaseDTO ldPlusSensor in ldPlusSensors)
            {
                //Find corresponding sensor in Quantum area where names and type of devices match
                SensorBase targetSensor = GetMatchingTargetSensor(ldPlusSensor, targetSensors);
                //null in above insruction can be returned in case no corresponding sensor is found in targeted quantum area

                targetSensors.Remove(targetSensor);
                if (targetSensor == null)
                {
                    // Unmatched sensors that are not stand-alone are skipped and get no cache
                    // entry.
                    if (ldPlusSensor.IsStandAlone)
                    {
                        // Get the ModelInfo of the sensor in the target project
                        uint targetModelInfoId = cache.GetTargetID(ObjectType.DeviceTemplate, ldPlusSensor.AssociatedTemplateId);
                        DeviceTemplateReadOnly targetModelInfo = (DeviceTemplateReadOnly)targetProvider.FetchDomainObject(ObjectType.DeviceTemplate, targetModelInfoId);


                        // The drawing route is tried only when the target area has a graphical
                        // object of its own. Otherwise the sensor goes straight into the area and
                        // its shape data is copied.
                        if (targetArea.DefaultAssignedGraphicalObject != null)
                        {
                            GraphicalSensor graphicalSensor = null;
                            // A cached sheet ID of 0 is treated as no mapped sheet, so
                            // targetGraphicalSheet stays null and the sensor falls back to the
                            // main area.
                            uint targetGraphicalSheetId = ldPlusSensor.GraphicalSensor != null ? cache.GetTargetID(ObjectType.GraphicalSheet, ldPlusSensor.GraphicalSensor.GraphicalSheet.Id) : 0;
                            GraphicalSheet targetGraphicalSheet = targetGraphicalSheetId != 0 ? (GraphicalSheet)targetProvider.FetchDomainObject(ObjectType.GraphicalSheet, targetGraphicalSheetId) : null;

                            if (targetGraphicalSheet != null && CanAddDeviceInTargetGraphicalArea(targetArea, ldPlusSensor.GraphicalSensor, targetGraphicalSheet))
                            {
                                string uniqueName = targetArea.GetNextAvailableNameInList(ldPlusSensor.ObjectType, ldPlusSensor.Name);
                                // Creates the graphical device and its sensor together from the
                                // source drawing data, under a name that is unique within the
                                // area.
                                graphicalSensor = (GraphicalSensor)targetGraphicalSheet.AddNewGraphicalDeviceAndAssociatedDomainObject(ldPlusSensor.GraphicalSensor.DrawingData, uniqueName, targetArea, targetModelInfo);

                                targetSensor = graphicalSensor.AssociatedDomainObject;
                                // Shape data is not copied again because the device was just drawn
                                // from the source drawing data. The graphical link is cached on
                                // the next line instead.
                                CopyProperties(targetSensor, ldPlusSensor, false);
                                cache.Add(ldPlusSensor.GraphicalSensor.ObjectType, ldPlusSensor.GraphicalSensor.Id, graphicalSensor.Id);
                            }
                            else
                            {
                                // Passing false keeps the source drawing data off a sensor whose
                                // position lies outside the target area or whose sheet has no
                                // mapping.
                                targetSensor = AddDeviceInMainArea(targetArea, ldPlusSensor, targetModelInfo, false);
                            }
                        }
                        else
                        {
                            targetSensor = AddDeviceInMainArea(targetArea, ldPlusSensor, targetModelInfo);
                        }

                        // Records the new sensor's ID, or its children's IDs for a group, so later
                        // resolvers can find it.
                        AddSensorToCache(ldPlusSensor, targetSensor);
                    }
                }
            }
        }

        private bool CanAddDeviceInTargetGraphicalArea(Area targetArea, global::AsBuilt.DTO.GraphicalSensorDTO ldGraphicalSensor, GraphicalSheet correspondingQGraphicalSheet)
        {
            return DomainObjectUtilities.IsPointWithinTargetArea(targetArea, ldGraphicalSensor.DrawingData, correspondingQGraphicalSheet);
        }

        /// <summary>
        /// copyShapeData defaults to true, so only the call made when the target area has no
        /// graphical object copies drawing data onto the new sensor.
        /// </summary>
        private SensorBase AddDeviceInMainArea(Area targetArea, global::AsBuilt.DTO.SensorBaseDTO sourceSensor, DeviceTemplateReadOnly targetDeviceTemplate, bool copyShapeData = true)
        {
            string uniqueName = targetArea.GetNextAvailableNameInList(sourceSensor.ObjectType, sourceSensor.Name);
            SensorBase targetSensor = targetArea.AddNewSensorBase(uniqueName, targetDeviceTemplate);

            // If User had deleted QSensor and is syncing only LDSensor, copying shapeData will have an error
            CopyProperties(targetSensor, sourceSensor, copyShapeData);
            return targetSensor;
        }

        /// <summary>
        /// Candidates are limited to target sensors whose ModelInfo Id equals the source's
        /// ModelInfoId. Name matching through AsBuiltUtility is tried first. If it fails, the first
        /// candidate whose graphical object has drawing data equal to the source's is taken. A
        /// found match is cached before returning, so Resolve does not cache it again.
        /// </summary>
        private SensorBase GetMatchingTargetSensor(global::AsBuilt.DTO.SensorBaseDTO sourceSensor, List<SensorBase> targetSensors)
        {
            SensorBase targetSensor = null;

            // Quantum sensors with matching modelInfoId
            IEnumerable<SensorBase> matchingModelSensors = targetSensors.Where(en => en.ModelInfo.Id == sourceSensor.ModelInfoId);

            if (matchingModelSensors.Any())
            {
                // Name Matching
                targetSensor = AsBuiltUtility.GetMatchedObjectWRTNameForAsbuilt<SensorBase>(sourceSensor.Name, matchingModelSensors);

                // If name matching did not work, return the sensor with similar shape data
                if (targetSensor == null)
                {
                    targetSensor = matchingModelSensors.FirstOrDefault(targetSensor =>
                    {
                        bool shouldReturn = false;

                        if (targetSensor.DefaultAssignedGraphicalObject != null && sourceSensor.GraphicalSensor != null && ((GraphicalSensor)targetSensor.DefaultAssignedGraphicalObject).DrawingData.IsValueEqualTo(sourceSensor.GraphicalSensor.DrawingData))
                        {
                            shouldReturn = true;
                        }

                        return shouldReturn;
                    });
                }
            }

            if (targetSensor != null)
            {
                AddSensorToCache(sourceSensor, targetSensor);
            }

            return targetSensor;
        }

        /// <summary>
        /// For a sensor group, source child i is paired with target child i by position, so both
        /// groups must list their children in the same order. The target group must also have at
        /// least as many children. The group itself gets no entry.
        /// </summary>
        private void AddSensorToCache(global::AsBuilt.DTO.SensorBaseDTO sourceSensor, SensorBase targetSensor)
        {
            if (sourceSensor.ObjectType == ObjectType.SensorGroup)
            {
                SensorGroup targetSensorGroup = targetSensor as SensorGroup;

                for (int index = 0; index < sourceSensor.ChildSensors.Count; index++)
                {
                    cache.Add(sourceSensor.ChildSensors[index].ObjectType, sourceSensor.ChildSensors[index].Id, targetSensorGroup.GetChildSensors()[index].Id);
                }
                return;
            }

            // The key uses the target sensor's object type together with the source ID.
            cache.Add(targetSensor.ObjectType, sourceSensor.Id, targetSensor.Id);
        }

        private void CopyProperties(SensorBase targetSensor, global::AsBuilt.DTO.SensorBaseDTO sourceSensor, bool shouldCopyShapeData)
        {
            Area targetArea = (Area)targetSensor.GetAncestorObject(ObjectType.Area);

            // The fire-alarm flag is copied only under this version check, and only when both
            // sensors are fire-alarm contact closures.
            if (AsBuiltUtility.IsQuantumVersionLessThan3_4())
            {
                // Checking for Fire Alarm Sensor only for now. The other Options in the list are new in the LDPlus
                if(targetSensor.SensorTypes == SensorTypes.FireAlarmContactClosure && sourceSensor.SensorTypes == SensorTypes.FireAlarmContactClosure)
                {
                    ((Sensor)targetSensor).IsFireAlarmInterface = sourceSensor.IsFireAlarmInterface;
                }
            }

            // Copies the drawing data onto the sensor's existing graphical object and records the
            // graphical ID pair.
            if (shouldCopyShapeData && targetSensor.DefaultAssignedGraphicalObject != null && sourceSensor.GraphicalSensor != null)
            {
                GraphicalSensor targetGraphicalSensor = (GraphicalSensor)targetSensor.DefaultAssignedGraphicalObject;
                targetGraphicalSensor.DrawingData = sourceSensor.GraphicalSensor.DrawingData;

                cache.Add(sourceSensor.GraphicalSensor.ObjectType, sourceSensor.GraphicalSensor.Id, targetGraphicalSensor.Id);
            }
        }
    }
}
