/*
 * Builds the lists of right-click menu commands for shapes selected on the floor plan canvas.
 * There are three independent lists: area template commands, riser unassignment, and commands for
 * one selected shape. Area shapes are recognised by their parent graphical item's type and then
 * cast to GraphicalArea to reach the area domain object. Several command objects, such as
 * OpenPopupCommand, RedrawShapeCommand, AppendFixtureToFixtureAssignmentCommand and
 * SplitFixtureAssignmentCommand, are shared fields. Their Header is overwritten just before each
 * Add, so the caption always matches the shape type being handled.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Floor Plan View Model to handle all the operations on the Floor Plan View 
    /// </summary>
    public partial class FloorPlanViewModel : ViewModelBase
    {
        /// <summary>
        /// Generate commands applicable for area in Area Template Mode
        /// </summary>
        /// <param name="selectedShapesOfCanvas"></param>
        /// <returns></returns>
        private IList<CanvasMenuItemViewModel> GenerateCommandsApplicableForAreaTemplateMode(IList<IDrawableShape> selectedShapesOfCanvas)
        {
            // A new list is built on every call; it comes back empty when no area shape is
            // selected or the area is an instance area.
            List<CanvasMenuItemViewModel> contextMenuOptions = new List<CanvasMenuItemViewModel>();

            /* Do not show the Commands if the Save Area Template Mode is not in Area mode and area shape is not selected*/
            IDrawableShape drawableShape = selectedShapesOfCanvas.FirstOrDefault(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area);
            // Only the first selected area shape decides the instance check and the template-mode
            // branch; other selected areas are looked at only in the scan further down.
            if (drawableShape != null)
            {
                // Cleared whenever an area shape is selected; it gets a value again only in the
                // create-template-handler branch below.
                SaveAsAreaTemplateCommand = null;
                /* get the area domainobject from the area graphical shape */
                Area associatedArea = ((GraphicalArea)drawableShape.ParentGraphicalItem).AssociatedDomainObject;
                // May be null, meaning the area has no template; both branches below check for
                // null before using it.
                AreaTemplate areaTemplate = associatedArea.AssociatedAreaTemplate;
                // Instance areas get no template commands at all, so the method returns an empty
                // list for them.
                if (!associatedArea.IsInstanceArea)
                {
                    /* Area template mode is on */
                    if (areaTemplate != null && SelectedHandlerType == HandlerType.AreaTemplate)
                    {
                        /* add save as area template command */
                        SaveAsAreaTemplateCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_SaveAsAreaTemplate), new Action<object>(SaveAsAreaTemplate), associatedArea);
                        // Save is offered for any area that has a template while the
                        // create-area-template handler is active; the area itself is passed as the
                        // command parameter.
                        contextMenuOptions.Add(SaveAsAreaTemplateCommand);

                        // Unassign is added only when the template is flagged as a real template,
                        // so a newly created area template gets Save but not Unassign.
                        if (areaTemplate.IsTemplate)
                        {
                            /* add unassign area template command */
                            UnassignAreaTemplateCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_UnassignAreaTemplate), new Action<object>(UnassignAreaTemplate), associatedArea);
                            contextMenuOptions.Add(UnassignAreaTemplateCommand);
                        }
                    }
                    else
                    {
                        /* If any of the selected shapes is area shape and is associated with a template and It is not in Template Mode,                         
                         Then command to unassign the Area Template is Enabled */
                        bool isAnyItemWithAreaTemplateSelected = false;
                        // Outside template mode every selected area is scanned, not only the
                        // first. For example, with area A (no template) and area B (template with
                        // IsTemplate), the loop reaches B, sets the flag and stops.
                        foreach (var selectedArea in selectedShapesOfCanvas.Where(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area))
                        {
                            // Reuses the outer variables; their values from the first area are no
                            // longer needed here.
                            associatedArea = ((GraphicalArea)selectedArea.ParentGraphicalItem).AssociatedDomainObject;
                            areaTemplate = associatedArea.AssociatedAreaTemplate;
                            if (areaTemplate != null && areaTemplate.IsTemplate)
                            {
                                isAnyItemWithAreaTemplateSelected = true;
                                break;
                            }
                        }

                        // One matching area in the selection is enough to add a single Unassign
                        // entry for the whole menu.
                        if (isAnyItemWithAreaTemplateSelected)
                        {
                            /* add unassign area template command */
                            UnassignAreaTemplateCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_UnassignAreaTemplate), new Action<object>(UnassignAreaTemplate));
                            contextMenuOptions.Add(UnassignAreaTemplateCommand);
                        }
                    }
                }
            }
            // Holds Save and maybe Unassign in template mode, at most Unassign otherwise, or
            // nothing.
            return contextMenuOptions;
        }

        /// <summary>
        /// Generate commands applicable for Riser
        /// </summary>
        /// <param name="selectedShapesOfCanvas"></param>
        /// <returns></returns>
        private IList<CanvasMenuItemViewModel> GenerateCommandsApplicableForRiser(IList<IDrawableShape> selectedShapesOfCanvas)
        {
            List<CanvasMenuItemViewModel> contextMenuOptions = new List<CanvasMenuItemViewModel>();
            // Enabled when any selected area has a riser that exists and is not the unspecified
            // riser. Areas with no riser, or with the unspecified one, do not count.
            if (selectedShapesOfCanvas.Any(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area && ((GraphicalArea)shape.ParentGraphicalItem).AssociatedRiser != null && (!((GraphicalArea)shape.ParentGraphicalItem).AssociatedRiser.IsUnspecifiedRiser)))
            {
                // The whole selection is passed as the parameter, so UnassignRiser also receives
                // shapes that have no riser or are not areas.
                UnassignRiserCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnAssignSelectedRiser), new Action<object>(UnassignRiser), selectedShapesOfCanvas);
                contextMenuOptions.Add(UnassignRiserCommand);
            }
            return contextMenuOptions;
        }


        /// <summary>
        /// Generate Canvas Menu Items Applicable Only To Single Item
        /// </summary>
        /// <param name="selectedShape"></param>
        /// <returns></returns>
        private List<CanvasMenuItemViewModel> GenerateCommandsApplicableOnlyToSingleItem(IDrawableShape selectedShape)
        {
            // Each check below adds to this list, so one shape can collect entries from more than
            // one block.
            List<CanvasMenuItemViewModel> contextMenuOptions = new List<CanvasMenuItemViewModel>();
            // Shapes flagged with the DefaultArea feature are treated as having no graphical item,
            // so they always get an empty menu.
            GraphicalObjectBase associatedGraphicalItem = ((selectedShape.SupportedFeatureType & SupportedFeatureType.DefaultArea) == SupportedFeatureType.DefaultArea) ? null : selectedShape.ParentGraphicalItem;
            if (associatedGraphicalItem != null)
            {
                /* Area Type Shape */
                if (associatedGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
                {
                    // OpenPopupCommand is the same instance for every shape type; only its Header
                    // changes to name an area.
                    OpenPopupCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OpenAreaPopup);
                    contextMenuOptions.Add(OpenPopupCommand);
                    RedrawShapeCommand.Header= BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_RedrawArea);
                    contextMenuOptions.Add(RedrawShapeCommand);

                    /* If the Area is not an instance then add "Add RFIC command" */
                    if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures() &&
                        !((GraphicalArea)associatedGraphicalItem).AssociatedDomainObject.IsInstanceArea)
                    {
                        // RF IC adding needs both a product type that supports advanced canvas
                        // features and an area that is not an instance area.
                        contextMenuOptions.Add(AddRFICommand);
                    }

                    /* Add Additional Shape */
                    contextMenuOptions.Add(AddAdditionalShapeCommand);

                    /* Show Area Height */
                    contextMenuOptions.Add(ShowAreaHeightCommand);
                }
                /* Fixture Type Shape - Scene, Sequence & IM Switch Legs*/
                else if (associatedGraphicalItem.GraphicalItemType.IsFixture())
                {
                    // Fixture-type shapes reuse the open-popup command with the fixture caption.
                    OpenPopupCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OpenFixturePopup);
                    contextMenuOptions.Add(OpenPopupCommand);

                    /* Append Fixture command. Did not use IsSingularShape because we should not use GetGraphicalObjectsOfAssociatedReceptacles for NewStyle fixture/switch leg assignment */
                    if (associatedGraphicalItem is GraphicalFixtureAssignment)
                    {
                        var fixtureAssignment = associatedGraphicalItem as GraphicalFixtureAssignment;
                        // Append and split are considered only for new-style assignments whose
                        // assigned fixture has no integrated controller.
                        if (fixtureAssignment.IsNewStyleAssignment && !fixtureAssignment.AssociatedDomainObject.AssignedFixture.HasIntegratedController)
                        {
                            // Legacy KNET load types lose only the append entry; split may still
                            // be offered below.
                            if (!fixtureAssignment.AssociatedFixture.LoadType.IsLegacyKNET())
                            {
                                AppendFixtureToFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FixtureAssignment_AppendFixtureToSelectedFixtureAssignment);
                                contextMenuOptions.Add(AppendFixtureToFixtureAssignmentCommand);
                            }
                            // Split is offered when the assignment spans more than one graphical
                            // object or its parent switch leg holds more than one fixture
                            // assignment. For example, one graphical object on a leg with two
                            // assignments still gets Split. The parent is cast to SwitchLeg.
                            if (fixtureAssignment.AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.Count() > 1
                                || ((SwitchLeg)fixtureAssignment.AssociatedDomainObject.BelridorParent).ObservableFixtureAssignments.Count > 1)
                            {
                                SplitFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FixtureAssignment_SplitFixtureAssignment);
                                contextMenuOptions.Add(SplitFixtureAssignmentCommand);
                            }
                        }
                    }
                    else if (associatedGraphicalItem is GraphicalSwitchLegGroup)
                    {
                        var swlg = associatedGraphicalItem as GraphicalSwitchLegGroup;
                        // A group whose fixture group type is Undefined gets neither append nor
                        // split.
                        if (swlg.AssociatedDomainObject.AssociatedFixtureGroup.FixtureGroupType != FixtureGroupType.Undefined)
                        {
                            AppendFixtureToFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FixtureAssignment_AppendFixtureToSelectedFixtureAssignment);
                            contextMenuOptions.Add(AppendFixtureToFixtureAssignmentCommand);

                            // Split is offered when at least one switch leg of the group belongs
                            // to more than one switch leg group.
                            if (swlg.AssociatedDomainObject.GetAssociatedSwitchLegs().Any(swl => swl.GetAssociatedSwitchLegGroups().Count > 1))
                            {
                                SplitFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FixtureAssignment_SplitFixtureAssignment);
                                contextMenuOptions.Add(SplitFixtureAssignmentCommand);
                            }
                        }
                    }
                }
                else if (associatedGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation && !selectedShape.LayerType.IsLayerForDeviceCoverage())
                {
                    // Reached only for control stations drawn on a layer other than the device
                    // coverage layer.
                    GraphicalControlStation gcs = (GraphicalControlStation)associatedGraphicalItem;
                    ControlStation cs = gcs.AssociatedDomainObject;

                    /* All the control station devices are Dowstream receptables(If power pack, shd not show this command ) 
                        + The device TYpe is not Power Pack */
                    /* START: To handle multiphase circuiting where power packs ganged together */
                    bool areAllDevicesDownstreamReceptables = cs.ObservableControlStationDevices.All(csd => csd.IsDownstreamReceptacle);
                    // Reads the device type from the first device only, so the station must have
                    // at least one device.
                    bool isPowerPackCSImg = cs.ObservableControlStationDevices.First().ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ModelInfo.ControlStationDeviceType.PowerPackMultiPhase;
                    var csSwl = gcs.GetAllAssociatedSwitchLegs();
                    // Append and split need every device to be a downstream receptacle and exactly
                    // one distinct switch leg; zero switch legs or two distinct ones skip both.
                    if (areAllDevicesDownstreamReceptables && csSwl.Distinct().Count() == 1)
                    {
                        // A multiphase power pack station can still get Split, but never Append.
                        if(!isPowerPackCSImg)
                        {
                            AppendFixtureToFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FixtureAssignment_AppendFixtureToSelectedFixtureAssignment);
                            contextMenuOptions.Add(AppendFixtureToFixtureAssignmentCommand);
                        }

                        // True when there are at least two receptacle graphical objects;
                        // Skip(1).Any() gets this without counting the whole sequence.
                        if (gcs.GetGraphicalObjectsOfAssociatedReceptacles().Skip(1).Any())
                        {
                            SplitFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FixtureAssignment_SplitFixtureAssignment);
                            contextMenuOptions.Add(SplitFixtureAssignmentCommand);
                        }
                    }
                    /* END: To handle multiphase circuiting where power packs ganged together */
                    if (cs.ObservableControlStationDevices.Count > 1)
                    {
                        // Ungang does not depend on the receptacle checks above; any station with
                        // two or more devices gets it.
                        contextMenuOptions.Add(UnGangDevicesCommand);
                    }
                }
                else if (associatedGraphicalItem.GraphicalItemType == GraphicalItemType.Text)
                {
                    contextMenuOptions.Add(EditTextCommand);

                }
                /* If the selected shape is part of a enclosure and is the only shape being selected, then show ExtractComponents Command */
                if ((selectedShape.SupportedFeatureType & SupportedFeatureType.Enclosure) == SupportedFeatureType.Enclosure && ((Enclosure)((IGraphicalDomainObject)associatedGraphicalItem).GetAssociatedDomainObject()).GetEnclosureDevices().Any())
                {
                    contextMenuOptions.Add(ExtractComponentsCommand);
                }

                /* Device Type Shape */
                if (associatedGraphicalItem.GraphicalItemType.IsDevice() && !selectedShape.LayerType.IsLayerForDeviceCoverage())
                {
                    // Device shapes on layers other than the device coverage layer get the
                    // open-popup command with the fixture caption.
                    OpenPopupCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OpenFixturePopup);
                    contextMenuOptions.Add(OpenPopupCommand);
                }

                // Shade shapes always get the open-popup command; Redraw is added only when
                // IsShadeDrawable is true, with the shade caption.
                if (associatedGraphicalItem.GraphicalItemType == GraphicalItemType.ShadeSwitchLeg)
                {
                    /* Shade Type Shape */
                    OpenPopupCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OpenFixturePopup);
                    contextMenuOptions.Add(OpenPopupCommand);
                    if (((IGraphicalDomainObject)associatedGraphicalItem).IsShadeDrawable())
                    {
                        RedrawShapeCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_RedrawShade);
                        contextMenuOptions.Add(RedrawShapeCommand);
                    }
                }


            }
            // Empty when the shape had no graphical item or matched none of the checks.
            return contextMenuOptions;
        }
    }
}
