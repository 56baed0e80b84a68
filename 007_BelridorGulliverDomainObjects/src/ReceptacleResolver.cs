/*
 * For a source area whose target area is already cached, pairs the target area's receptacle loads
 * (IEC receptacle switch legs) with source switch legs that have the same load name and zone name.
 * It then pairs their receptacle control-station devices by position, changing the target device's
 * model when the two differ. A target receptacle load with no source match, and not assigned to a
 * switch-leg controller, is deleted. Finally, every cached receptacle control-station device gets
 * its graphic's name copied, plus the drawing data when the source graphic lies inside the area's
 * shape on the mapped floor. All of this runs only for projects whose original GUI version
 * compares at or below 3.3.0.
 */
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    public class ReceptacleResolver : IResolver
    {
        #region Private Fields

        private IQuantumDomainObjectProvider targetProvider;
        private AsBuilt.ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;
        private AsBuiltCache cache;

        #endregion

        #region Constructor

        public ReceptacleResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
        {
            this.ldPlusDomainObjectProvider = (AsBuilt.ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;
            this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;

            // The shared per-source cache; it already holds the area and floor pairs this resolver
            // depends on.
            cache = Singleton<AsBuiltCacheManager>.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
        }
        #endregion

        #region IResolver implementation

        /// <summary>
        /// sourceParentID is a source area ID. If that area has not been paired yet, GetTargetID
        /// returns zero and nothing happens.
        /// </summary>
        public void Resolve(uint sourceParentID)
        {
            uint areaID = cache.GetTargetID(ObjectType.Area, sourceParentID);
            if (areaID > 0)
            {
                // Get all the source SwitchLeg for LightFixture receptacle
                var receptacles = GetAllReceptacleLoadsInArea(
                                        (Area)targetProvider.FetchDomainObject(ObjectType.Area, areaID));

                // From LD+ 3.3 onwards Receptacle will be mapped with ControlStationAssembly directly so they will be coming from locations.
                if (DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion <= new DatabaseVersion(3, 3, 0))                                     // from LD+ 3.3 onwards Receptacle will be mapped with Control station directly
                {
                    // Source switch legs of the same area, used as the candidates for name
                    // matching.
                    var receptaclesDTO = ldPlusDomainObjectProvider.GetLightingSwitchLegs(sourceParentID);
                    foreach (var receptacle in receptacles)
                    {
                        var matchedSwitchLeg = GetMatchedSwitchLeg(receptacle, receptaclesDTO);
                        if (matchedSwitchLeg != null)
                        {
                            // The switch-leg pair is recorded under the source object's type
                            // before any devices are paired.
                            cache.Add(matchedSwitchLeg.ObjectType, matchedSwitchLeg.Id, receptacle.Id);

                            var allCSDevicesInMatchedSwitchLeg
                                    = ldPlusDomainObjectProvider.GetReceptacleControlStationDevices(matchedSwitchLeg.Id);
                            var allCSDevicesInTargetSwitchLeg
                                    = receptacle.GetAllAssociatedReceptacleDevices().ToList();

                            // Devices are paired by list position: first with first, then both are
                            // removed. The loop stops when either list is empty, so with 3 source
                            // devices and 2 target devices only 2 pairs are made and the third
                            // source device stays unmapped.
                            while (allCSDevicesInMatchedSwitchLeg.Any() && allCSDevicesInTargetSwitchLeg.Any())
                            {
                                var matchedCSDevice = allCSDevicesInMatchedSwitchLeg.First();
                                if (matchedCSDevice.ModelInfoId != allCSDevicesInTargetSwitchLeg.First().ModelInfo.Id)
                                {
                                    // Business-rule validations are suspended only for the model
                                    // change and resume when the using block ends.
                                    using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                                    {
                                        allCSDevicesInTargetSwitchLeg.First().ChangeModelInfo(
                                                    ModelInfo.Fetch(matchedCSDevice.ModelInfoId));
                                    }
                                }
                                // The key type comes from the target device, and the pair links
                                // the source device's ID to the target device's ID.
                                cache.Add(allCSDevicesInTargetSwitchLeg.First().ObjectType,
                                          allCSDevicesInMatchedSwitchLeg.First().Id,
                                          allCSDevicesInTargetSwitchLeg.First().Id);

                                allCSDevicesInMatchedSwitchLeg.RemoveAt(0);
                                allCSDevicesInTargetSwitchLeg.RemoveAt(0);
                            }
                        }
                        else if (!receptacle.IsAssignedToSwitchLegController)
                        {
                            // Not a real receptacle load (not found from source DTO) so delete it if it is not getting used to control load. 
                            receptacle.Delete();
                        }
                    }

                    // Covers every receptacle control-station device recorded in this cache so
                    // far, not only those paired during this call.
                    var receptacleControlStationDeviceIDs = cache.GetAllSourceIds(ObjectType.ReceptacleControlStationDevice);
                    if (receptacleControlStationDeviceIDs != null)
                    {
                        foreach (uint csSourceID in receptacleControlStationDeviceIDs)
                        {
                            var receptacleControlStationDeviceDTO
                                        = (global::AsBuilt.DTO.ReceptacleControlStationDeviceDTO)ldPlusDomainObjectProvider.FetchDomainObjectDTO(ObjectType.ReceptacleControlStationDevice, csSourceID);
                            // The target device is fetched through the cached pairing for the same
                            // source ID.
                            var quantumObject
                                        = (ReceptacleControlStationDevice)targetProvider.FetchDomainObject(ObjectType.ReceptacleControlStationDevice, cache.GetTargetID(ObjectType.ReceptacleControlStationDevice, csSourceID));

                            if (receptacleControlStationDeviceDTO.GraphicalControlStation != null)
                            {
                                // Drawing data should be copied only if the control station graphic is dropped in the matching area.
                                bool canCopydrawingData = CanAddDeviceInTargetGraphicalArea(
                                                            areaID,
                                                            receptacleControlStationDeviceDTO.GraphicalControlStation);
                                CopyPropertiesFromLDDeviceToQuantum(receptacleControlStationDeviceDTO, quantumObject, canCopydrawingData);
                            }
                            else
                            {
                                // Copy other properties but not drawing data.
                                CopyPropertiesFromLDDeviceToQuantum(receptacleControlStationDeviceDTO, quantumObject, canCopydrawingData: false);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Copy properties except drawing data, existing. If canCopydingData is false drawing data will not be copied
        /// </summary>
        /// <param name="lDReceptacle"></param>
        /// <param name="QuantumReceptacle"></param>
        /// <param name="canCopydrawingData"></param>
        private void CopyPropertiesFromLDDeviceToQuantum(
                                global::AsBuilt.DTO.ReceptacleControlStationDeviceDTO lDReceptacle,
                                ReceptacleControlStationDevice QuantumReceptacle,
                                bool canCopydrawingData)
        {
            // If the target device's default graphic is not a GraphicalControlStation, or the
            // source has no graphic, nothing is copied. Otherwise the name is always copied and
            // the drawing data only when the flag allows it.
            var quantumGraphicalCS = QuantumReceptacle.DefaultAssignedGraphicalObject as GraphicalControlStation;
            if (quantumGraphicalCS != null && lDReceptacle.GraphicalControlStation != null)
            {
                if (canCopydrawingData)
                {
                    quantumGraphicalCS.DrawingData = lDReceptacle.GraphicalControlStation.DrawingData;
                }

                quantumGraphicalCS.Name = lDReceptacle.GraphicalControlStation.Name;
            }
        }

        /// <summary>
        /// True only when the source graphic's floor is paired and fetched, and that floor holds a
        /// GraphicalArea for the given target area whose shape contains the source graphic's point.
        /// An unpaired floor, with target ID zero, gives false.
        /// </summary>
        private bool CanAddDeviceInTargetGraphicalArea(uint targetAreaID, global::AsBuilt.DTO.GraphicalControlStationDTO graphicalControlStationDTO)
        {
            uint targetFloorPlanID = cache.GetTargetID(ObjectType.GraphicalSheet, graphicalControlStationDTO.GraphicalSheet.Id);
            GraphicalSheet targetFloorPlan = targetFloorPlanID == 0
                                                        ? null
                                                        : (GraphicalSheet)targetProvider.FetchDomainObject(ObjectType.GraphicalSheet, targetFloorPlanID);
            if (targetFloorPlan != null && targetFloorPlan.GetGraphicalDomainObjects().Any(gdo =>
                        gdo is GraphicalArea
                        && ((GraphicalArea)gdo).AssociatedDomainObject.Id == targetAreaID
                        && ((GraphicalArea)gdo).DrawingData.IsPointWithinShape(graphicalControlStationDTO.DrawingData.Point)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an empty list for a null area, so the caller's loop simply does nothing.
        /// </summary>
        private List<SwitchLeg> GetAllReceptacleLoadsInArea(Area area)
        {
            var allReceptacleLoads = new List<SwitchLeg>();
            if (area != null)
            {
                allReceptacleLoads.AddRange(
                            area.GetAllSwitchLegs()
                                 .Where(swl => swl.LoadType == LoadType.IECReceptacleLoad)
                                 .ToList());
            }

            return allReceptacleLoads;
        }

        private global::AsBuilt.DTO.SwitchLegDTO GetMatchedSwitchLeg(SwitchLeg receptacleLoad, List<global::AsBuilt.DTO.SwitchLegDTO> switchLegDTOs)
        {
            // Both the switch-leg name and its zone's name must match; if several source legs
            // qualify, the first one in list order wins.
            return switchLegDTOs.FirstOrDefault(swl => swl.Name == receptacleLoad.Name
                                                   && swl.AssociatedZone.Name == receptacleLoad.AssociatedZone.Name);
        }

        #endregion
    }
}
