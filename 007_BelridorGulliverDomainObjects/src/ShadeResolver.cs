/*
 * Runs one room of an as-built import by matching the source design's shade groups and shades
 * against the target area and then updating, creating or linking them. Resolve first pairs each
 * source shade with a free existing target shade and stores each source-to-target id pair in the
 * cache. It then decides per source group whether to update a matched target group, build new
 * groups for unmatched stand-alone shades, or do nothing. A final pass copies properties onto
 * matched shades that group processing did not reach. SetShadeSwitchlegProperties removes each
 * shade it handles from the shared mapping, so no shade is processed twice.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.AsBuilt;
using AsBuilt.DTO;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Implements IResolver for shades; one instance keeps per-room state in
    /// shadeSwitchlegShadeGroupMapping between the steps of Resolve.
    /// </summary>
    public class ShadeResolver : IResolver
    {
        private IQuantumDomainObjectProvider targetProvider;
        private ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;
        private AsBuiltCache cache;
        /// <summary>
        /// Maps each source shade that matched an existing target shade to that shade's current
        /// target group. It is rebuilt on every Resolve call and shrinks as shades are updated, so
        /// whatever is left marks shades not yet handled.
        /// </summary>
        private Dictionary<ShadeSwitchLegDTO, ShadeGroup> shadeSwitchlegShadeGroupMapping = new Dictionary<ShadeSwitchLegDTO, ShadeGroup>();

        /// <summary>
        /// The casts throw InvalidCastException if either provider lacks the narrower interface.
        /// The cache is looked up by the source provider's Guid, so the id pairs recorded here go
        /// into that provider's cache.
        /// </summary>
        public ShadeResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
        {
            this.ldPlusDomainObjectProvider = (ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;
            this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;
            this.cache = Singleton<AsBuiltCacheManager>.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
        }

        /// <summary>
        /// sourceParentID is the source area id. If the cache has no target area for it (target id
        /// 0), the call does nothing.
        /// </summary>
        public void Resolve(uint sourceParentID)
        {
            uint targetID = this.cache.GetTargetID(ObjectType.Area, sourceParentID);
            if (targetID > 0)
            {
                Area qArea = (Area)targetProvider.FetchDomainObject(ObjectType.Area, targetID);
                List<ShadeGroupDTO> shadeGroups = ldPlusDomainObjectProvider.GetShadeGroups(sourceParentID);
                // The mapping must be built before groups are resolved, because
                // ShouldAddShadeGroup uses it to see which zones already have a target shade.
                CreateShadeSwitchlegShadeGroupMapping(qArea, shadeGroups.SelectMany(group => group.ShadeZoneDTOs).ToList());
                foreach (ShadeGroupDTO currentGroup in shadeGroups)
                {
                    // true creates new groups, false updates the matched group, null means every
                    // zone already matched an existing shade and is left to the final pass below.
                    bool? doCreateShadeGroupInQ = ShouldAddShadeGroup(currentGroup, qArea);
                    if (doCreateShadeGroupInQ.HasValue)
                    {
                        if (doCreateShadeGroupInQ != true)
                            UpdateExistingShadeGroup(currentGroup);
                        else
                            CreateNewShadeGroupFromSourceGroup(qArea, currentGroup);
                    }
                }
                // ToList takes a snapshot of the keys because SetShadeSwitchlegProperties removes
                // entries, and changing a Dictionary while enumerating it would throw.
                foreach (ShadeSwitchLegDTO ldShade in shadeSwitchlegShadeGroupMapping.Keys.ToList())
                {
                    // The stored group comes from the matched shade's zone and may be null; such
                    // shades are skipped in this pass.
                    if (shadeSwitchlegShadeGroupMapping[ldShade] != null)
                    {
                        ShadeSwitchLeg qShade = ShadeSwitchLeg.Fetch(cache.GetTargetID(ldShade.ObjectType, ldShade.Id));
                        if (qShade != null)
                        {
                            SetShadeSwitchlegProperties(qShade, ldShade);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requires that ShouldAddShadeGroup has already cached the target group id for ldGroup.
        /// Zones with a mapped target zone get their existing shade updated. Unmapped stand-alone
        /// shades not in the mapping get a new shade added to the matched group. Shades in the
        /// mapping are skipped here and handled by the final pass in Resolve.
        /// </summary>
        private void UpdateExistingShadeGroup(ShadeGroupDTO ldGroup)
        {
            ShadeGroup qGroup = (ShadeGroup)targetProvider.FetchDomainObject(ObjectType.ShadeGroup, cache.GetTargetID(ObjectType.ShadeGroup, ldGroup.Id));
            foreach (ShadeZoneDTO sdto in ldGroup.ShadeZoneDTOs)
            {
                ShadeSwitchLegDTO ssldto = sdto.ShadeSwitchLeg;
                ShadeZone qShadeZone = (ShadeZone)targetProvider.FetchDomainObject(ObjectType.ShadeZone, cache.GetTargetID(ObjectType.ShadeZone, sdto.Id));
                if (qShadeZone != null)
                {
                    SetShadeSwitchlegProperties(qShadeZone.AssociatedShadeSwitchLeg, ssldto);
                }
                else if (!shadeSwitchlegShadeGroupMapping.ContainsKey(ssldto) && ssldto.IsStandAlone)
                {
                    ShadeSwitchLeg newQShadeSwitchleg = qGroup.AddNewShadeAndAssign().AssociatedShadeSwitchLeg;
                    SetShadeSwitchlegProperties(newQShadeSwitchleg, ssldto, true);
                    // Recording the switch leg and its device's parent ids lets later lookups by
                    // source id find the new target objects.
                    cache.Add(ObjectType.SwitchLeg, ssldto.Id, newQShadeSwitchleg.Id);
                    cache.Add(ObjectType.ZonableDevice, ssldto.ConnectedDeviceID, newQShadeSwitchleg.ZonableControllerAssignedTo.BelridorParent.Id);
                }
            }
        }

        /// <summary>
        /// Each qualifying zone gets its own new target group, named from the source group. Only
        /// zones with no cached target zone and a stand-alone shade qualify. If none qualify,
        /// nothing is created.
        /// </summary>
        private void CreateNewShadeGroupFromSourceGroup(Area quantumArea, ShadeGroupDTO ldGroup)
        {
            foreach (ShadeZoneDTO sZDto in ldGroup.ShadeZoneDTOs.Where(sZDTO => (cache.GetTargetID(ObjectType.ShadeZone, sZDTO.Id) == 0 && sZDTO.ShadeSwitchLeg.IsStandAlone)))
            {
                ShadeGroup newQShadeGroup = quantumArea.AddNewShadeGroup();
                CreateShadeSwitchlegFromSourceZoneInGivenGroup(newQShadeGroup, sZDto);
                SetShadeGroupProperties(newQShadeGroup, ldGroup);
            }      
        }

        /// <summary>
        /// The cache entries are added before properties are copied, so the new shade is already
        /// recorded when SetShadeSwitchlegProperties runs.
        /// </summary>
        private void CreateShadeSwitchlegFromSourceZoneInGivenGroup(ShadeGroup groupInQ, ShadeZoneDTO shadeZone)
        {
            ShadeSwitchLegDTO ldShadeSwitchleg = shadeZone.ShadeSwitchLeg;
            SwitchLeg newQShadeZone = groupInQ.AddNewShadeAndAssign().AssociatedShadeSwitchLeg;
            cache.Add(ObjectType.SwitchLeg, ldShadeSwitchleg.Id, newQShadeZone.Id);
            cache.Add(ObjectType.ZonableDevice, ldShadeSwitchleg.ConnectedDeviceID, newQShadeZone.ZonableControllerAssignedTo.BelridorParent.Id);
            SetShadeSwitchlegProperties((ShadeSwitchLeg)newQShadeZone, ldShadeSwitchleg, true);
        }

        /// <summary>
        /// GetUniqueName builds the group name from the source group's name, checked against the
        /// shade groups already in the target area.
        /// </summary>
        private void SetShadeGroupProperties(ShadeGroup existingQShadeGroup, ShadeGroupDTO ldGroup)
        {
            Area parentArea = (Area)existingQShadeGroup.GetAncestorObject(ObjectType.Area);
            string groupName = (UniqueNameUtility.GetUniqueName(existingQShadeGroup, parentArea.GetShadeGroups(), parentArea.GetShadeGroups(), ldGroup.Name));
            existingQShadeGroup.SetProperty("Name", groupName);
        }

        /// <summary>
        /// Each successful match writes the zone, switch leg and device ids to the cache at once.
        /// GetMatchingShadeSwitchLeg skips target shades whose ids are already cached, so two
        /// source shades cannot claim the same target shade. Source shades with no match are left
        /// out of the mapping.
        /// </summary>
        private void CreateShadeSwitchlegShadeGroupMapping(Area quantumArea, List<ShadeZoneDTO> shadeZoneDTOs)
        {
            this.shadeSwitchlegShadeGroupMapping = new Dictionary<ShadeSwitchLegDTO, ShadeGroup>();
            foreach (ShadeZoneDTO ssz in shadeZoneDTOs)
            {
                ShadeSwitchLeg existinQshadeSwitchleg = GetMatchingShadeSwitchLeg(quantumArea.GetAllShadeSwitchlegs().OfType<ShadeSwitchLeg>(), ssz.ShadeSwitchLeg);
                if (existinQshadeSwitchleg != null)
                {
                    ShadeZone associatedShadeZone = (ShadeZone)existinQshadeSwitchleg.AssociatedZone;
                    ShadeGroup existingQShadeGroup = associatedShadeZone.ShadeGroupAssignedTo;
                    this.shadeSwitchlegShadeGroupMapping.Add(ssz.ShadeSwitchLeg, existingQShadeGroup);
                    cache.Add(ObjectType.ShadeZone, ssz.ShadeSwitchLeg.AssociatedZoneId, associatedShadeZone.Id);
                    cache.Add(ObjectType.SwitchLeg, ssz.ShadeSwitchLeg.Id, existinQshadeSwitchleg.Id);
                    cache.Add(ObjectType.ZonableDevice, ssz.ShadeSwitchLeg.ConnectedDeviceID, existinQshadeSwitchleg.ZonableControllerAssignedTo.BelridorParent.Id);
                }
            }
        }
        
        /// <summary>
        /// Candidates are the target shades not yet claimed in the cache. When shade templates are
        /// supported, a candidate with a user-defined first fixture must carry the fixture mapped
        /// from the source fixture. Any other candidate must have the same shade type and
        /// communication type. A name match is tried first. If that fails and stampings are
        /// supported, the first candidate whose drawn shape equals the source shape wins. Returns
        /// null if nothing fits.
        /// </summary>
        private ShadeSwitchLeg GetMatchingShadeSwitchLeg(IEnumerable<ShadeSwitchLeg> quantumShades, ShadeSwitchLegDTO ldShade)
        {
            ShadeSwitchLeg matchingShade = null;
            // The query runs lazily, so the cache is read when the results are enumerated. Shades
            // cached earlier in the same mapping loop are therefore excluded.
            IEnumerable<ShadeSwitchLeg> ldMatchedShades = quantumShades.Where(shade => !cache.GetAllTargetIds(shade.ObjectType).Contains(shade.Id));

            if (targetProvider.DoesQuantumSupportsShadeTemplates())
            {
                // AssignedFixture[0] is read on every candidate, so each target shade here must
                // have at least one assigned fixture.
                ldMatchedShades = ((from qShade in ldMatchedShades where
                                        qShade.AssignedFixture[0].IsUserDefined ?
                                            (qShade.AssignedFixture[0].Id == cache.GetTargetID(ldShade.ShadeFixture.ObjectType, ldShade.ShadeFixture.Id)) :
                                                (qShade.ShadeType == ldShade.ShadeType &&
                                                    qShade.ShadeCommunicationType == ldShade.ShadeCommunicationType) select qShade));
            }
            else
            {
                ldMatchedShades = ldMatchedShades.Where(qShade => qShade.ShadeType == ldShade.ShadeType && qShade.ShadeCommunicationType == ldShade.ShadeCommunicationType);
            }
            
            if (ldMatchedShades.Any())
            {
                matchingShade = AsBuiltUtility.GetMatchedObjectWRTNameForAsbuilt(ldShade.Name, ldMatchedShades);
                // The shape fallback runs only when the source shade has a drawing. Target shades
                // without a default graphic never match.
                if ((matchingShade == null && targetProvider.DoesQuantumSupportsShadeStampings() && ldShade.GraphicalShadeSwitchLeg != null))
                {
                    matchingShade = ldMatchedShades.FirstOrDefault(qShade =>
                    {
                        if (qShade.DefaultAssignedGraphicalObject != null)
                        {
                            IShapeData qData = ((CompositeShapeData)((GraphicalShadeSwitchLeg)qShade.DefaultAssignedGraphicalObject).DrawingData).ShapeData;
                            IShapeData ldData = ((CompositeShapeData)ldShade.GraphicalShadeSwitchLeg.DrawingData).ShapeData;
                            return qData.IsValueEqualTo(ldData);
                        }
                        else
                            return false;
                    });
                }
            }
            return matchingShade;
        }

        /// <summary>
        /// New shades get every field copied. For existing shades, type, window widths and operator
        /// are copied only when the target lacks shade templates. Drawing position is copied only
        /// when the target lacks stampings. Name and the remaining details are copied only for new
        /// shades.
        /// </summary>
        private void SetShadeSwitchlegProperties(ShadeSwitchLeg newQShadeSwitchleg, ShadeSwitchLegDTO ldShadeSwitchleg, bool isNewShadeInQuantum = false)
        {
            if (!targetProvider.DoesQuantumSupportsShadeTemplates() || isNewShadeInQuantum)
            {
                PresereveShadeType(newQShadeSwitchleg, ldShadeSwitchleg);
                newQShadeSwitchleg.SetProperty("WindowWidths", new List<double>(ldShadeSwitchleg.WindowWidths));
                newQShadeSwitchleg.SetProperty("OperatorSideType", ldShadeSwitchleg.OperatorSideType);
                if (newQShadeSwitchleg.OperatorSideType == OperatorSideType.Outside)
                    newQShadeSwitchleg.SetProperty("WindowWidths", new List<double>(ldShadeSwitchleg.WindowWidths));
                newQShadeSwitchleg.SetProperty("ShadeOperator", ldShadeSwitchleg.ShadeOperator);
            }
            if (isNewShadeInQuantum || !targetProvider.DoesQuantumSupportsShadeStampings())
            {
                // Position is copied only when both sides have a graphic, the source sheet maps to
                // a target sheet, and the source point lies inside the target area on that sheet.
                // Otherwise the target drawing stays as it was.
                if (ldShadeSwitchleg.GraphicalShadeSwitchLeg != null && newQShadeSwitchleg.DefaultAssignedGraphicalObject != null)
                {
                    uint targetSheetId = cache.GetTargetID(ObjectType.GraphicalSheet, ldShadeSwitchleg.GraphicalShadeSwitchLeg.GraphicalSheetId);
                    GraphicalSheet qAssociatedSheet = targetSheetId != 0 ? (GraphicalSheet)targetProvider.FetchDomainObject(ObjectType.GraphicalSheet, targetSheetId) : null;
                    Area targetArea = (Area)newQShadeSwitchleg.GetAncestorObject(ObjectType.Area);
                    if (qAssociatedSheet != null && CanCopyShadeDrawingData(targetArea,
                                                        ldShadeSwitchleg.GraphicalShadeSwitchLeg, qAssociatedSheet))
                    {
                        var qGraphicalShade = (GraphicalShadeSwitchLeg) newQShadeSwitchleg.DefaultAssignedGraphicalObject;
                        // A graphic on a different target sheet is moved to the mapped sheet
                        // before its drawing data is replaced.
                        if (qAssociatedSheet.Id != ((GraphicalSheet)qGraphicalShade.BelridorParent).Id)
                            qAssociatedSheet.MoveGraphicalitem(qGraphicalShade);

                        ((GraphicalShadeSwitchLeg)newQShadeSwitchleg.DefaultAssignedGraphicalObject).SetPropertyInternal("DrawingData",
                                ldShadeSwitchleg.GraphicalShadeSwitchLeg.DrawingData);
                    }
                }
            }
            if (isNewShadeInQuantum)
            {
                newQShadeSwitchleg.TopTreatment = ldShadeSwitchleg.TopTreatment;
                newQShadeSwitchleg.Fabric = ldShadeSwitchleg.Fabric;
                newQShadeSwitchleg.SetProperty("WindowHeight", ldShadeSwitchleg.WindowHeight);
                newQShadeSwitchleg.SetProperty("OtherShadeDetails", ldShadeSwitchleg.OtherShadeDetails);
                newQShadeSwitchleg.SetProperty("MountType", ldShadeSwitchleg.MountType);
                newQShadeSwitchleg.SetProperty("SideChannels", ldShadeSwitchleg.SideChannels);
                newQShadeSwitchleg.SetProperty("WindowCount", ldShadeSwitchleg.WindowCount);
                newQShadeSwitchleg.SetProperty("Fullness", ldShadeSwitchleg.Fullness);
                Area parentArea = (Area)newQShadeSwitchleg.GetAncestorObject(ObjectType.Area);
                // The name comes from the source shade's name, checked against all shades already
                // in the target area.
                string shadePublicUniqueName = UniqueNameUtility.GetUniqueName(newQShadeSwitchleg, parentArea.GetAllShadeSwitchlegs(), parentArea.GetAllShadeSwitchlegs(), ldShadeSwitchleg.Name);
                newQShadeSwitchleg.SetProperty("Name", shadePublicUniqueName);
            }
            // Removing the shade from the mapping stops the final pass in Resolve from updating it
            // again. Shades not in the mapping are unaffected.
            shadeSwitchlegShadeGroupMapping.Remove(ldShadeSwitchleg);

        }

        /// <summary>
        /// The cast with as gives null when the source drawing is not a single point. That value is
        /// passed to the area check as it is.
        /// </summary>
        private bool CanCopyShadeDrawingData(Area targetArea, GraphicalShadeSwitchLegDTO graphicalShadeSwitchLegDTO,
            GraphicalSheet correspondingQGraphicalSheet)
        {
            var shapeData = ((CompositeShapeData) graphicalShadeSwitchLegDTO.DrawingData).ShapeData as SinglePointData;
            return DomainObjectUtilities.IsPointWithinTargetArea(targetArea, shapeData, correspondingQGraphicalSheet);
        }

        /// <summary>
        /// A user-defined source fixture is replaced by its mapped target fixture, and nothing
        /// changes if no mapping is found. Otherwise the plain shade type is set.
        /// </summary>
        private void PresereveShadeType(ShadeSwitchLeg newQShadeSwitchleg, ShadeSwitchLegDTO ldShadeSwitchleg)
        {
            if (ldShadeSwitchleg.ShadeFixture.IsUserDefined)
            {
                var qShadeFixture = (ShadeFixture)targetProvider.FetchDomainObject(ObjectType.ShadeFixture, cache.GetTargetID(ObjectType.ShadeFixture, ldShadeSwitchleg.ShadeFixture.Id));
                if (qShadeFixture != null)
                {
                    newQShadeSwitchleg.SetProperty("AssignedFixture", qShadeFixture);
                }
            }
            else
            {
                try
                {
                    newQShadeSwitchleg.ShadeType = ldShadeSwitchleg.ShadeType;
                }
                catch (PreValidationException bizrulesEx)
                {
                    if ((bizrulesEx.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ROMAN_SHADE_EXCEEDS_WIDTH_LIMIT &&
                        !targetProvider.DoesQuantumSupportsShadeTemplates() && newQShadeSwitchleg.ShadeType == ShadeType.RomanShade))
                    {
                        targetProvider.ChangeShadeType(ldShadeSwitchleg.ShadeType);
                        newQShadeSwitchleg.ShadeType = ldShadeSwitchleg.ShadeType;
                    }
                }
            }
        }

        /// <summary>
        /// On a name-and-type match with an unclaimed target group, the pair is cached and false is
        /// returned. With no match, true is returned if any zone's shade is missing from the
        /// mapping. Otherwise null is returned, for example when all of a group's shades matched
        /// existing target shades.
        /// </summary>
        private bool? ShouldAddShadeGroup(ShadeGroupDTO ldGroup, Area qArea)
        {
            bool? doCreateGroupInTarget = null;
            ShadeGroup matchingGroup = GetMatchingShadeGroup(ldGroup, qArea.GetAllShadeGroups().Where(sg => !cache.GetAllTargetIds(sg.ObjectType).Contains(sg.Id)));
            if (matchingGroup != null)
            {
                cache.Add(ObjectType.ShadeGroup, ldGroup.Id, matchingGroup.Id);
                doCreateGroupInTarget = false;
            }
            else if (ldGroup.ShadeZoneDTOs.Any(zone => !shadeSwitchlegShadeGroupMapping.ContainsKey(zone.ShadeSwitchLeg)))
            {
                return true;
            }
            return doCreateGroupInTarget;
        }

        /// <summary>
        /// Candidates must share both shade type and communication type with the source group. The
        /// final pick between them is made by the name match in AsBuiltUtility.
        /// </summary>
        private ShadeGroup GetMatchingShadeGroup(ShadeGroupDTO ldGroup, IEnumerable<ShadeGroup> targetShadeGroups)
        {
            IEnumerable<ShadeGroup> matchingShades = targetShadeGroups.Where(sg =>
                                                          (sg.ShadeType == ldGroup.ShadeType &&
                                                           sg.ShadeCommunicationType == ldGroup.ShadeCommunicationType));
            return AsBuiltUtility.GetMatchedObjectWRTNameForAsbuilt(ldGroup.Name, matchingShades);
        }
    }
}
