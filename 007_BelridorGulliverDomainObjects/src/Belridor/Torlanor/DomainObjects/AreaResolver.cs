/*
 * Matches the leaf areas of one source floor against the leaf areas of its target floor. Each
 * source-to-target area and scene controller ID pair is recorded in the as-built cache taken for
 * the source provider's Guid. Resolve walks the source areas in order. Warehouse areas reuse the
 * floor's warehouse area under a unique name. Other areas are matched by name, and also by a
 * shared outline when both sides have outlines. Unmatched stand-alone areas either get their drawn
 * outlines copied where they overlap nothing, or become a plain new area. The floor's own mapping
 * must already be cached, or nothing happens.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using AsBuiltDTO = global::AsBuilt.DTO;
using System.Windows.Media; //NOSONAR
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    public class AreaResolver : IResolver
    {
        private readonly IQuantumDomainObjectProvider targetProvider;
        private readonly AsBuilt.ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;
        /// <summary>
        /// Every ID mapping this class reads or records goes through this cache, so lookups here
        /// depend on mappings added earlier.
        /// </summary>
        private readonly AsBuiltCache cache;

        public AreaResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
        {
            // These casts throw InvalidCastException when the providers are not of the expected
            // as-built interfaces.
            this.ldPlusDomainObjectProvider = (AsBuilt.ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;
            this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;
            cache = Singleton<AsBuiltCacheManager>.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
        }

        public void Resolve(uint sourceParentID)
        {
            // A result of zero is treated as "floor not mapped", and the whole floor is skipped.
            var targetParentID = cache.GetTargetID(ObjectType.GraphicalSheet, sourceParentID);
            if (targetParentID > 0)
            {
                var targetFloor = (GraphicalSheet)targetProvider.FetchDomainObject(ObjectType.GraphicalSheet, targetParentID);
                // Floor-level RFIs are carried onto the target floor's domain object before any
                // area is handled.
                AsBuiltUtility.PreserveRFIs(ldPlusDomainObjectProvider, targetProvider, targetFloor.AssociatedDomainObject,ldPlusDomainObjectProvider.GetRFIsForGraphicalSheet(sourceParentID));
                var lDAreaDTOs = ldPlusDomainObjectProvider.GetLeafAreaDTOs(sourceParentID);
                // This is a mutable candidate list. Each matched area is removed at the end of its
                // iteration, so two source areas with the same name cannot both claim one target
                // area.
                var quantumLeafAreas = targetProvider.GetLeafAreas(targetParentID);

                foreach (var lDArea in lDAreaDTOs)
                {
                    Area equalArea = null;

                    if (lDArea.IsWarehouseArea)
                    {
                        using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                        {
                            equalArea = targetFloor.GetWarehouseArea();
                        }
                        if (equalArea != null)
                        {
                            // The remaining leaf areas are passed as both name lists, so the
                            // reused warehouse area takes the source name made unique against
                            // them.
                            var uniqueName = UniqueNameUtility.GetUniqueName<Area>(equalArea, quantumLeafAreas.AsReadOnly(), quantumLeafAreas.AsReadOnly(), lDArea.Name, 0);
                            equalArea.Name = uniqueName;
                            cache.Add(ObjectType.Area, lDArea.Id, equalArea.Id);
                            cache.Add(ObjectType.SceneController, lDArea.SceneControllerId, equalArea.SceneController.Id);
                        }
                    }
                    else
                    {
                        // On a match, CompareArea has already recorded the area and scene
                        // controller mappings.
                        equalArea = CompareArea(lDArea, quantumLeafAreas);
                        if (equalArea != null)
                        {
                            AsBuiltUtility.PreserveRFIs(ldPlusDomainObjectProvider, targetProvider, lDArea, equalArea);
                            AsBuiltUtility.PreserveRisers(ldPlusDomainObjectProvider, targetProvider, lDArea, equalArea);
                        }
                        else if (lDArea.IsStandAlone)
                        {
                            // Only the outline flagged as default decides the path. Without one,
                            // an area with no outline is created instead.
                            var ldGraphicalAreaDTO = lDArea.GraphicalAreas.Find(ga => ga.IsDefaultGraphicalObject);
                            if (ldGraphicalAreaDTO != null)
                            {
                                PreserveDrawnArea(targetParentID, lDArea, ldGraphicalAreaDTO);
                            }
                            else
                            {
                                var newInsertedArea = CreateNurseryArea(targetFloor, lDArea);
                                CreateAssociations(lDArea, newInsertedArea);
                            }
                        }
                    }

                    // List.Remove(null) simply returns false, so iterations that matched nothing
                    // leave the candidates unchanged.
                    quantumLeafAreas.Remove(equalArea);
                }
            }
        }

        /// <summary>
        /// The default outline is copied first. The remaining outlines, which may sit on other
        /// sheets, are copied only when that first copy succeeded, each onto the target sheet its
        /// source parent maps to. Sheets with no mapping are skipped.
        /// </summary>
        private void PreserveDrawnArea(uint targetFloorID, AsBuiltDTO.AreaDTO lDArea, AsBuiltDTO.GraphicalAreaDTO ldGraphicalAreaDTO)
        {
            if (CreateGraphicalArea(targetFloorID, lDArea, ldGraphicalAreaDTO) != null)
            {
                foreach (var ldgraphicalArea in lDArea.GraphicalAreas.Where(ga => ga != ldGraphicalAreaDTO))
                {
                    var targetGraphicalSheetId = cache.GetTargetID(ObjectType.GraphicalSheet, ldgraphicalArea.BelridorParentId);
                    if (targetGraphicalSheetId != 0)
                    {
                        if (targetProvider.FetchDomainObject(ObjectType.GraphicalSheet, targetGraphicalSheetId) is GraphicalSheet graphicalSheetObj)
                        {
                            CreateGraphicalArea(graphicalSheetObj.Id, lDArea, ldgraphicalArea);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the new outline, or null when it overlaps an existing one. When it is null and
        /// the source area is not mapped yet, an area without an outline is still created.
        /// Whichever area results gets properties, template and RFIs, and its mapping is recorded.
        /// A null with an already mapped area does nothing.
        /// </summary>
        private GraphicalArea CreateGraphicalArea(uint targetFloorID, AsBuiltDTO.AreaDTO lDArea, AsBuiltDTO.GraphicalAreaDTO ldgraphicalArea)
        {
            GraphicalArea newGraphicalArea = null;
            newGraphicalArea = CheckAndCreateGraphicalArea(targetFloorID, ldgraphicalArea);
            Area associatedArea = null;
            if (newGraphicalArea != null)
            {
                associatedArea = newGraphicalArea.AssociatedDomainObject;
            }
            else if (!cache.GetAllSourceIds(ObjectType.Area).Contains(lDArea.Id))
            {
                var graphicSheet = (GraphicalSheet)targetProvider.FetchDomainObject(ObjectType.GraphicalSheet, targetFloorID);
                associatedArea = CreateNurseryArea(graphicSheet, lDArea);
            }

            if (associatedArea != null)
            {
                SetAreaProperties(associatedArea, lDArea);
                CreateAssociations(lDArea, associatedArea);

                cache.Add(ObjectType.Area, lDArea.Id, associatedArea.Id);
                cache.Add(ObjectType.SceneController, lDArea.SceneControllerId, associatedArea.SceneController.Id);
            }
            return newGraphicalArea;
        }

        /// <summary>
        /// Returns null if the source outline overlaps any area outline on the target sheet.
        /// Otherwise it adds the outline in one of two ways. If the source area is unmapped, a new
        /// area is named from the outline. If the area is already mapped, the outline is attached
        /// to that area, so later outlines join the area created for the default one. The source
        /// riser is then applied to the new outline.
        /// </summary>
        private GraphicalArea CheckAndCreateGraphicalArea(uint targetFloorID, AsBuiltDTO.GraphicalAreaDTO ldgraphicalArea)
        {
            GraphicalArea newGraphicalArea = null;
            var ldAreaGeometry = Belridor.Gulliver.DomainObjects.FloorPlan.AreaShapeGeometryProvider.GetShapeGeometry(ldgraphicalArea.DrawingData);
            var graphicSheet = (GraphicalSheet)targetProvider.FetchDomainObject(ObjectType.GraphicalSheet, targetFloorID);

            var isGraphicAreaOverlapping = graphicSheet.GetGraphicalDomainObjects().OfType<GraphicalArea>().
                            Any(gArea => IsAreaOverlappingWithAreaGeometry(gArea, ldAreaGeometry));

            if (!isGraphicAreaOverlapping)
            {
                if (cache.GetTargetID(ObjectType.Area, ldgraphicalArea.AssociatedDomainObjectId) == 0)
                {
                    var nonEditableAreaName = graphicSheet.AssociatedDomainObject.GetNextAvailableNameInList(ObjectType.Area, ldgraphicalArea.Name);

                    newGraphicalArea = graphicSheet.AddNewGraphicalObjectAndAssociatedDomainObject(GraphicalItemType.Area, ldgraphicalArea.DrawingData,
                        nonEditableAreaName, graphicSheet.AssociatedDomainObject) as GraphicalArea;
                }
                else
                {
                    var associatedStandaloneArea = (Area)targetProvider.FetchDomainObject(ObjectType.Area, cache.GetTargetID(ObjectType.Area, ldgraphicalArea.AssociatedDomainObjectId));
                    newGraphicalArea = graphicSheet.AddNewGraphicalObject(GraphicalItemType.Area, associatedStandaloneArea, ldgraphicalArea.DrawingData) as GraphicalArea;
                }

                AsBuiltUtility.SetRiserForGraphicalArea(targetProvider, ldgraphicalArea.AssociatedRiser, newGraphicalArea);
            }
            else
            {
                return null;
            }
            return newGraphicalArea;
        }

        private bool IsAreaOverlappingWithAreaGeometry(GraphicalArea graphicalArea, Geometry ldAreaGeometry)
        {
            // WPF's FillContainsWithDetail reports crossing, containment either way, or Empty.
            // Only Empty or NotCalculated count as no overlap.
            var intersectionDetail = Belridor.Gulliver.DomainObjects.FloorPlan.AreaShapeGeometryProvider.GetShapeGeometry(graphicalArea.DrawingData).FillContainsWithDetail(ldAreaGeometry);
            return intersectionDetail == IntersectionDetail.Intersects ||
                intersectionDetail == IntersectionDetail.FullyInside ||
                intersectionDetail == IntersectionDetail.FullyContains;
        }

        private void CreateAssociations(AsBuiltDTO.AreaDTO ldArea, Area newInsertedArea)
        {
            // The template is assigned first, then RFIs are copied onto the target area.
            PreserveAreaTemplates(ldArea, newInsertedArea);
            AsBuiltUtility.PreserveRFIs(ldPlusDomainObjectProvider, targetProvider, ldArea, newInsertedArea);
        }

        private void PreserveAreaTemplates(AsBuiltDTO.AreaDTO ldArea, Area newInsertedArea)
        {
            if (!ldArea.AssociatedAreaTemplate.IsTemplateAutoGenerated)
            {
                var quantumAreaTemplate = CompareAreaTemplate(ldArea.AssociatedAreaTemplate, targetProvider.GetAllAreaTemplates());
                // Reassignment is skipped when the area already uses the matched template.
                if (quantumAreaTemplate != null && !quantumAreaTemplate.GetAssignedAreas().Contains(newInsertedArea))
                {
                    newInsertedArea.UnAssignCurrentAndAssignAreaTemplate(quantumAreaTemplate);
                }
            }
        }

        /// <summary>
        /// Adds an area with no outline to the floor's domain object, under the next free name
        /// derived from the source name. Both mappings are cached right away, and multiplier and
        /// daylight settings are copied, all while validations are suspended.
        /// </summary>
        private Area CreateNurseryArea(GraphicalSheet quantumSheet, AsBuiltDTO.AreaDTO standaloneLDArea)
        {
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                var nursingAreaName = quantumSheet.AssociatedDomainObject.GetNextAvailableNameInList(ObjectType.Area, standaloneLDArea.Name);
                var newInsertedArea = quantumSheet.AssociatedDomainObject.AddNewArea(nursingAreaName);
                cache.Add(ObjectType.Area, standaloneLDArea.Id, newInsertedArea.Id);
                cache.Add(ObjectType.SceneController, standaloneLDArea.SceneControllerId, newInsertedArea.SceneController.Id);

                SetAreaProperties(newInsertedArea, standaloneLDArea);

                return newInsertedArea;
            }
        }

        /// <summary>
        /// A name match alone is enough when either side has no outlines. When both have outlines,
        /// some source outline must either equal a target outline or pass CompareDrawingData with
        /// 90. Otherwise the name match is dropped and the source area counts as unmatched.
        /// </summary>
        private Area CompareArea(AsBuiltDTO.AreaDTO ldArea, List<Area> quantumAreas)
        {
            var quantumArea = AsBuiltUtility.GetMatchedObjectWRTNameForAsbuilt(ldArea.Name, quantumAreas);

            if (quantumArea != null)
            {
                if (quantumArea.AssignedGraphicalObjectReadOnlyCollection.Count > 0 && ldArea.GraphicalAreas.Count > 0)
                {
                    var qAreaGraphicalArea = quantumArea.GetAssociatedGraphicalObjects().OfType<GraphicalArea>();
                    var isAnyCommonGraphicalArea = false;

                    foreach (var graphicalAreaDTO in ldArea.GraphicalAreas)
                    {
                        if (qAreaGraphicalArea.Any(qGArea => qGArea.DrawingData.IsValueEqualTo(graphicalAreaDTO.DrawingData) ||
                                                                Belridor.Gulliver.DomainObjects.FloorPlan.AreaShapeGeometryProvider.CompareDrawingData(graphicalAreaDTO.DrawingData, qGArea.DrawingData, 90)))
                        {
                            isAnyCommonGraphicalArea = true;
                            break;
                        }
                    }

                    if (!isAnyCommonGraphicalArea)
                    {
                        quantumArea = null;
                    }
                }
            }

            // Mappings are cached only for a confirmed match.
            if (quantumArea != null)
            {
                cache.Add(ldArea.ObjectType, ldArea.Id, quantumArea.Id);
                cache.Add(ObjectType.SceneController, ldArea.SceneControllerId, quantumArea.SceneController.Id);
            }
            return quantumArea;
        }

        private AreaTemplate CompareAreaTemplate(AsBuiltDTO.AreaTemplateDTO ldAreaTemplate, IList<AreaTemplate> quantumAreaTemplates)
        {
            // Returns null when no target template has the same name.
            return quantumAreaTemplates.FirstOrDefault(quantumAreaTemplate => quantumAreaTemplate.Name.Equals(ldAreaTemplate.Name));
        }

        private void SetAreaProperties(Area newInsertedArea, AsBuiltDTO.AreaDTO ldArea)
        {
            // The multiplier is always copied. Only the first daylighting assignment on each side
            // is synced, and only when both exist.
            newInsertedArea.MultiplierCount = ldArea.MultiplierCount;
            DaylightingSetPointLevelAssignment qdlSpa = newInsertedArea.ObservableDaylightingSetPointLevelAssignments.FirstOrDefault();
            AsBuiltDTO.DaylightingSetPointLevelAssignmentDTO ldlsp = ldArea.FirstDaylightingSetPointLevelAssignment;

            if (qdlSpa != null && ldlsp != null)
            {
                qdlSpa.TargetLightLevel = ldlsp.TargetLightLevel;
                qdlSpa.IsCalibrated = ldlsp.IsCalibrated;
                qdlSpa.Level = ldlsp.Level;
            }
        }
    }
}
