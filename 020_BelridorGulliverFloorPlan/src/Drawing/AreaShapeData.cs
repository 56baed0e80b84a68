/*
 * Answers drawing questions about one floor-plan area: which area template and riser it carries,
 * the template's colour, label and grayscale pattern, its instancing figures, and whether its
 * template has left warnings, missing devices or unused devices. Every answer reads through
 * GraphicalObjectOfArea, so SetParentGraphicalItem must be called first; until then the guarded
 * members return false, zero, an empty string or null. GetAreaTemplate and GetRiser are the shared
 * lookups, and both treat a deleted graphical area as having nothing assigned. FillConectedShapes
 * separately sorts an area's child shapes into controller-to-fixture groups and a ranked list of
 * ungrouped devices.
 */
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class AreaShapeData
    {
        /// <summary>
        /// To know whether the assigned area is an instanced area or not
        /// </summary>
        internal bool IsInstanceArea
        {
            // Returns false instead of failing when no graphical area has been set yet.
            get
            {
                bool isInstanced = false;
                if (GraphicalObjectOfArea != null)
                {
                    isInstanced = GraphicalObjectOfArea.IsInstanceArea;
                }
                return isInstanced;
            }
        }

        /// <summary>
        /// To get the number of instances to be created in case of an instanced area
        /// </summary>
        internal int MultiplierCount
        {
            get { return GraphicalObjectOfArea.MultiplierCount; }
        }

        /// <summary>
        /// To get the Instance number of the current instanced area
        /// </summary>
        internal int AssignedInstanceCount
        {
            get { return GraphicalObjectOfArea.AssignedInstanceCount; }
        }

        /// <summary>
        /// To get the template area name which has been used to create this instance area
        /// </summary>
        internal string AssignedTemplateAreaName
        {
            get { return GraphicalObjectOfArea.AssignedTemplateAreaName; }
        }

        /// <summary>
        /// To get the associated riser applied for this area
        /// </summary>
        internal string AssignedRiserLabel
        {
            get 
            {
                // An absent, deleted or unspecified riser gives an empty label.
                if (!IsRiserApplied())
                {
                    return string.Empty;
                }
                return this.GraphicalObjectOfArea.AssociatedRiser.Label;
            }
        }

        /// <summary>
        /// To get the associated riser color applied for this area
        /// </summary>
        internal string AssignedRiserColor
        {
            get 
            {
                if (!IsRiserApplied())
                {
                    return string.Empty;
                }
                return ((TemplateColorInfo)this.GraphicalObjectOfArea.AssociatedRiser.ColorInfo).BackgroundColor;
            }
        }

        /// <summary>
        /// To get the applied template color applied for this area
        /// </summary>
        internal string TemplateColor
        {
            get
            {
                // Goes through GetAreaTemplate, not IsAreaTemplateApplied, so the colour is read
                // even when the template's IsTemplate flag is false; no template or a deleted area
                // gives an empty string.
                AreaTemplateColorInfo templateColorInfo = GetTemplateColorInfo();
                if (templateColorInfo == null)
                {
                    return string.Empty;
                }
                return templateColorInfo.BackgroundColor;
            }
        }

        internal GrayscalePatternType AreaGrayscalePattern
        {
            get
            {
                AreaTemplateColorInfo templateColorInfo = GetTemplateColorInfo();
                // With no template, or on a deleted area, the area is drawn with the Solid
                // pattern.
                return templateColorInfo == null ? GrayscalePatternType.Solid : templateColorInfo.GrayscalePatternType;
            }
        }

        /// <summary>
        /// To Get the Template label which is currently applied
        /// </summary>
        internal string TemplateLabel
        {
            // Empty when there is no template or the area is deleted.
            get { return GetTemplateLabel(); }
        }

        /// <summary>
        /// The graphical account of the assigned area
        /// </summary>
        internal GraphicalArea GraphicalObjectOfArea { get; private set; }

        internal int NumberOfRFIsOnArea
        {
            get
            {
                // Counts RFIs through the area's domain object; with no graphical area the count
                // is zero.
                if (GraphicalObjectOfArea != null)
                    return GraphicalObjectOfArea.AssociatedDomainObject.GetRFIsAssociatedWithArea().Count();
                return 0;
            }
        }

        internal void SetParentGraphicalItem(GraphicalObjectBase parentGraphicalItem)
        {
            // The cast throws InvalidCastException if the item is not a GraphicalArea; a null item
            // is stored as null, which leaves the guarded members in their empty state.
            this.GraphicalObjectOfArea = (GraphicalArea)parentGraphicalItem;
        }

        internal bool IsTemplateAppliedAndIsSameAs(ProjectDomainObjectBase template)
        {
            // True only when the given object is an area template and equals this area's template
            // under ==; a null argument, a deleted area or an area without a template gives false.
            return template != null && template.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.AreaTemplate 
                && GetAreaTemplate() == template; 
        }

        /// <summary>
        /// To know whether the current area contains warnings or exceptions and if it is due to area template
        /// </summary>
        internal bool DoesAreaContainAreaTemplateWarning()
        {
            if (this.GraphicalObjectOfArea == null)
            {
                return false;
            }
            // A warning is reported only when a template is assigned and the domain object marks
            // it invalid, so an area with no template never reports one.
            return this.GraphicalObjectOfArea.AssociatedDomainObject.AssociatedAreaTemplate != null
                   && (this.GraphicalObjectOfArea.AssociatedDomainObject.IsAreaTemplateValid == false);
        }

        /// <summary>
        /// To know whether the current area contains Missing devices and if it is due to area template
        /// </summary>
        internal bool IsAreaMissingDevices()
        {
            if (this.GraphicalObjectOfArea == null)
            {
                return false;
            }
            // Missing devices count only while a template is assigned.
            return this.GraphicalObjectOfArea.AssociatedDomainObject.AssociatedAreaTemplate != null
                   && this.GraphicalObjectOfArea.AssociatedDomainObject.IsAreaMissingDevices;
        }

        /// <summary>
        /// To know whether the current area contains unused devices and if it is due to area template
        /// </summary>
        internal bool IsAreaContainingUnusedDevices()
        {
            if (this.GraphicalObjectOfArea == null)
            {
                return false;
            }
            // Likewise, unused devices count only while a template is assigned.
            return this.GraphicalObjectOfArea.AssociatedDomainObject.AssociatedAreaTemplate != null
                   && this.GraphicalObjectOfArea.AssociatedDomainObject.IsAreaContainingUnusedDevices;
        }

        /// <summary>
        /// To check the grayscale mode is set or not on current design
        /// </summary>
        public bool IsGrayscaleModeRequired()
        {
            bool grayscaleMode = false;
            // The preference is read only when a template with IsTemplate set is applied, so areas
            // without one are never drawn in grayscale.
            if (IsAreaTemplateApplied())
            {
                object value =
                 Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.GrayscaleMode,
                                                                             InfoObjects.ReferenceInfo.
                                                                                 PreferenceTypes.DesignPreferences);
                // A missing preference value means false; any other value goes through
                // Convert.ToBoolean, so for example the string "True" gives true.
                grayscaleMode = (value != null && Convert.ToBoolean(value));
            }
            return grayscaleMode;

        }

        internal bool IsAreaTemplateApplied()
        {
            var associatedTemplate = GetAreaTemplate();
            // A template object whose IsTemplate is false does not count as applied.
            return associatedTemplate != null && associatedTemplate.IsTemplate;
        }

        internal bool IsRiserApplied()
        {
            var associatedTemplate = GetRiser();
            // An unspecified riser does not count as applied.
            return associatedTemplate != null && !associatedTemplate.IsUnspecifiedRiser;
        }
        
        private AreaTemplate GetAreaTemplate()
        {
            // A deleted area answers as if it had no template, so label, colour and grayscale fall
            // back to their defaults.
            if (GraphicalObjectOfArea == null || GraphicalObjectOfArea.IsDeleted ||
                this.GraphicalObjectOfArea.AssociatedDomainObject == null)
            {
                return null;
            }
            return this.GraphicalObjectOfArea.AssociatedDomainObject.AssociatedAreaTemplate;
        }

        private Riser GetRiser()
        {
            // A deleted area answers as if it had no riser.
            if (GraphicalObjectOfArea == null || GraphicalObjectOfArea.IsDeleted ||
                this.GraphicalObjectOfArea.AssociatedRiser == null)
            {
                return null;
            }
            return this.GraphicalObjectOfArea.AssociatedRiser;
        }

        private string GetTemplateLabel()
        {
            AreaTemplate template = GetAreaTemplate();
            if (template == null)
            {
                return string.Empty;
            }
            return template.Label;
        }

        private AreaTemplateColorInfo GetTemplateColorInfo()
        {
            AreaTemplate template = GetAreaTemplate();
            if (template == null)
            {
                return null;
            }
            return template.TemplateColorInfo;
        }

        /// <summary>
        /// Fills two ref outputs from childShapes, replacing whatever the caller passed in.
        /// controllerFixtureMaps gets one entry for each switch leg found: the shape of the leg's
        /// controller, or null if none is found, together with the shapes of the leg's assigned
        /// fixtures. deviceShapesMap gets each remaining device shape, ranked and paired with an
        /// empty list. alreadyProcessedShapes keeps a shape that has already been placed in a group
        /// from starting its own group or being claimed again as a controller.
        /// </summary>
        internal void FillConectedShapes(IEnumerable<IDrawableShape> childShapes, ref IList<Tuple<IDrawableShape, IList<IDrawableShape>>> deviceShapesMap, ref IList<Tuple<IDrawableShape, IList<IDrawableShape>>> controllerFixtureMaps)
        {
            controllerFixtureMaps = new List<Tuple<IDrawableShape, IList<IDrawableShape>>>();

            var alreadyProcessedShapes = new List<IDrawableShape>();

            var fixureShapes = new List<IDrawableShape>();

            // Shapes with no parent item are dropped. Fixtures are visited first, because true
            // sorts above false in descending order, so each fixture's switch leg claims its
            // fixtures and controller before those shapes come up as sources; a controller visited
            // earlier could otherwise be listed as a plain device.
            var validSourceShapes = childShapes.Where(s => s.ParentGraphicalItem is not null).OrderByDescending(s => s.ParentGraphicalItem.GraphicalItemType.IsFixture());

            foreach (var sourceShape in validSourceShapes)
            {
                IDrawableShape? controllerShape = null;
                IList<IDrawableShape> fixtureShapes = null;


                SwitchLeg correspondingSwitchLeg = null;

                // Skips shapes claimed by an earlier group; the null check repeats the filter
                // above.
                if (!alreadyProcessedShapes.Contains(sourceShape) && sourceShape.ParentGraphicalItem is not null)
                {
                    if (sourceShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                    {
                        // A fixture's switch leg is its domain object's BelridorParent; if that
                        // parent is not a SwitchLeg the result is null and the shape falls to the
                        // device branch below.
                        correspondingSwitchLeg = ((GraphicalFixtureAssignment)sourceShape.ParentGraphicalItem).AssociatedDomainObject.BelridorParent as SwitchLeg;
                    }
                    else
                    {
                        IEnumerable<SwitchLeg> switchLegsAssociated = null;

                        // Only downstream-receptacle control stations and switch-leg groups look
                        // up switch legs; every other shape keeps a null switch leg.
                        if (sourceShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation && ((IGraphicalDomainObject)sourceShape.ParentGraphicalItem).IsDownStreamReceptacle())
                        {
                            switchLegsAssociated=  ((IGraphicalDomainObject)sourceShape.ParentGraphicalItem).GetAllAssociatedSwitchLegs();
                        }
                        else if (sourceShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                        {
                            switchLegsAssociated = ((GraphicalSwitchLegGroup)sourceShape.ParentGraphicalItem).AssociatedDomainObject.GetAssociatedSwitchLegs();
                        }

                        if (switchLegsAssociated != null)
                        {
                            // Prefers a leg that has a zonable controller or a ballast link, so
                            // that the group can get a controller shape; otherwise the first leg
                            // is used, or null for an empty set. For example, with legs [A without
                            // controller, B with ballast link], B is chosen.
                            correspondingSwitchLeg = switchLegsAssociated.FirstOrDefault(swl => swl.ZonableControllerAssignedTo != null || swl.AssociatedBallastLink != null) ?? switchLegsAssociated.FirstOrDefault();
                        }
                    }

                    if (correspondingSwitchLeg is not null)
                    {
                        var fixtureGDOs = correspondingSwitchLeg.GetAssignedGraphicalObjects().Distinct();
                        // Collects every child shape whose item is assigned to the leg, with the
                        // connection representative first; the ! asserts that each such item's
                        // drawing data is SinglePointData.
                        fixtureShapes = childShapes.Where(s => fixtureGDOs.Contains(s.ParentGraphicalItem)).OrderByDescending(fixture => (((IGraphicalObject)fixture.ParentGraphicalItem).GetDrawingData() as SinglePointData)!.IsConnectionRepresentative).ToList();

                        GraphicalDomainObjectBase? controllerGDO = null;

                        // A zonable controller wins over a ballast link: the controller is the
                        // graphical object of the controller's BelridorParent, or else of the
                        // link's ConnectionOwner.
                        if (correspondingSwitchLeg.ZonableControllerAssignedTo != null)
                        {
                            controllerGDO = ((IDaylightable)correspondingSwitchLeg.ZonableControllerAssignedTo.BelridorParent).GetAssignedGraphicalObject();
                        }
                        else if (correspondingSwitchLeg.AssociatedBallastLink != null)
                        {
                            controllerGDO = correspondingSwitchLeg.AssociatedBallastLink.ConnectionOwner.GetAssignedGraphicalObject();
                        }

                        // Takes the first unclaimed shape drawn for that object, so a controller
                        // already used by an earlier group is not reused, and the entry may then
                        // carry a null controller.
                        controllerShape = controllerGDO is null ? null : childShapes.FirstOrDefault(s => !alreadyProcessedShapes.Contains(s) && s.ParentGraphicalItem == controllerGDO);

                        controllerFixtureMaps.Add(new Tuple<IDrawableShape, IList<IDrawableShape>>(controllerShape!, fixtureShapes));
                        // Marks the fixtures and the controller so later iterations skip them as
                        // sources.
                        alreadyProcessedShapes.AddRange(fixtureShapes);
                        if (controllerShape is not null)
                        {
                            alreadyProcessedShapes.Add(controllerShape);
                        }
                    }
                    else if (sourceShape.ParentGraphicalItem.GraphicalItemType.IsDevice())
                    {
                        // Shapes with no usable switch leg go to the device list if their item
                        // type is a device.
                        fixureShapes.Add(sourceShape);
                    }
                }
            }
            // One empty list instance is shared by every device entry.
            var emptyFixtureList = new List<IDrawableShape>();

            // Ranks devices as follows: Input 0; a control station with any device whose model
            // lists sensors 1; other control stations 2; a processor enclosure 3; another
            // enclosure 4; an auto-added-with-load enclosure 5. That last test runs first, so a
            // processor added with a load still ranks 5. Everything else ranks 6. OrderBy is
            // stable, so equal ranks keep their visiting order.
            deviceShapesMap = fixureShapes
                                    .OrderBy(shape =>
                                    {
                                        if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Input) return 0;
                                        if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation)
                                        {
                                            if ((((GraphicalControlStation)shape.ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices.Any(csd => csd.ModelInfo.SensorInfoList.Any()))) return 1;
                                            return 2;
                                        }
                                        if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Enclosure)
                                        {
                                            var enclosure = ((GraphicalEnclosure)shape.ParentGraphicalItem).AssociatedDomainObject;
                                            if (enclosure.IsAutoAddedWithLoad) return 5;
                                            if (!enclosure.IsProcessor) return 4;
                                            return 3;
                                        }
                                        return 6;
                                    })
                                    .Select(shape => new Tuple<IDrawableShape, IList<IDrawableShape>>(shape, emptyFixtureList)).ToList();

        }
    }
}
