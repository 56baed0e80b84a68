/*
 * Toggles emergency mode for the floor plan selection and decides whether selected shapes may be
 * deleted. SetEmergencyLevel picks one direction for the whole selection, then either hands off to
 * the fixture-only path or walks each selected shape's domain object. Both switch-leg paths end in
 * SetEmergencyLevelForSwitchLeg, and they share an exceptionShown list across those calls so each
 * failing set of shapes is reported once. ShapesDeleteCanExecute sends selections made only of
 * wires to connection validation and all other selections to CanShapesBeDeleted, recording on its
 * parameter whether domain objects are deleted too.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class FloorPlanViewModel : ViewModelBase
    {
        #region SetAsEmergency

        private void SetEmergencyLevel(object parameter)
        {
            // If even one selected item is non-emergency, every item becomes emergency; only when
            // all are already emergency does the action return them to normal.
            bool setAsEmergency = this.IsAnySelectedItemNonEmergency;
            var emergencyModeType = setAsEmergency ? EmergencyModeType.Emergency : EmergencyModeType.Normal;
            CanvasMenuItemViewModel selectedItem = parameter as CanvasMenuItemViewModel;
            // With the fixture tag, only the selected fixture shapes change. Otherwise each switch
            // leg is set together with all of its assigned shapes.
            if (selectedItem.Tag != null && selectedItem.Tag.Equals(fixtureString))
            {
                SetEmergencyLevelForFixtures(emergencyModeType);
                return;
            }

            IList<GraphicalObjectBase> selectedGraphicalItems = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas);
            // Shared by every switch leg handled below, so a rule failure on the same shapes is
            // reported only once per invocation.
            List<GraphicalObjectBase> exceptionShown = new List<GraphicalObjectBase>();
            // Switch legs are tracked by Id, so a leg reached through several selected fixtures or
            // groups is set only once.
            IList<uint> setEmergencyForSwitchleg = new List<uint>();

            foreach (var item in selectedGraphicalItems)
            {
                if (item is IGraphicalDomainObject graphicalObject)
                {
                    var domainObject = graphicalObject.GetAssociatedDomainObject();
                    if (domainObject is SwitchLegFixtureAssignment switchLegFixtureAssignment)
                    {
                        SwitchLeg switchLeg = (SwitchLeg)switchLegFixtureAssignment.BelridorParent;

                        // The prompt appears only when turning emergency on, and it comes before
                        // the duplicate check.
                        if (emergencyModeType != EmergencyModeType.Normal)
                            AskIfALCRsAreNeededOrNot(switchLeg);

                        if (setEmergencyForSwitchleg.Contains(switchLeg.Id))
                            continue;
                        SetEmergencyLevelForSwitchLeg(switchLeg, emergencyModeType, switchLeg.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList(), exceptionShown);
                        setEmergencyForSwitchleg.Add(switchLeg.Id);
                    }
                    else if (domainObject is SwitchLegGroup switchLegGroup)
                    {
                        // A group spreads out to each of its switch legs and uses the same Id set,
                        // so a leg also reached directly is not set twice.
                        foreach (var switchLeg in switchLegGroup.GetAssociatedSwitchLegs())
                        {
                            if (emergencyModeType != EmergencyModeType.Normal)
                                AskIfALCRsAreNeededOrNot(switchLeg);

                            if (setEmergencyForSwitchleg.Contains(switchLeg.Id))
                                continue;

                            SetEmergencyLevelForSwitchLeg(switchLeg, emergencyModeType, switchLeg.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList(), exceptionShown);
                            setEmergencyForSwitchleg.Add(switchLeg.Id);
                        }
                    }
                    else if (domainObject is Enclosure enclosure)
                        SetEmergencyModeTypeForEnclosure(enclosure, setAsEmergency);
                    else if (domainObject is SmartLamp smartLamp)
                        SetEmergencyModeTypeForSmartLamp(smartLamp, setAsEmergency);
                    else if (domainObject is ControlStation controlStation)
                        controlStation.ObservableControlStationDevices.ForEach(device => SetEmergencyModeTypeForDevice(device, setAsEmergency));
                    else if (domainObject is EmitterFixtureAssignment fixtureAssignment)
                        (fixtureAssignment.BelridorParent as Emitter).SetEmergencyMode(setAsEmergency);
                }
            }
        }

        private void AskIfALCRsAreNeededOrNot(SwitchLeg switchLeg)
        {
            // Legs that do not support emergency mode are changed without the prompt.
            if (switchLeg.IsEmergencyModeSupported)
                ApplicationViewModel.ShowALCRsMessage(false);
        }

        private void SetEmergencyLevelForFixtures(EmergencyModeType newEmergencyLevel)
        {
            // Keyed by the SwitchLeg object itself. Each list holds only the selected shapes of
            // that leg, not all of the leg's assigned shapes.
            Dictionary<SwitchLeg, List<GraphicalObjectBase>> switchLegVsGraphicalObjects = new Dictionary<SwitchLeg, List<GraphicalObjectBase>>();
            List<GraphicalObjectBase> exceptionShown = new List<GraphicalObjectBase>();

            foreach (var item in FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas))
            {
                if (item is IGraphicalDomainObject graphicalObject)
                {
                    var domainObject = graphicalObject.GetAssociatedDomainObject();
                    if (domainObject is SwitchLegFixtureAssignment switchLegFixtureAssignment)
                    {
                        if (switchLegVsGraphicalObjects.ContainsKey((SwitchLeg)switchLegFixtureAssignment.BelridorParent))
                        {
                            // A shape is never listed twice under one leg.
                            if (!switchLegVsGraphicalObjects[(SwitchLeg)switchLegFixtureAssignment.BelridorParent].Contains(item))
                                switchLegVsGraphicalObjects[(SwitchLeg)switchLegFixtureAssignment.BelridorParent].Add(item);
                        }
                        else
                        {
                            List<GraphicalObjectBase> graphicals = new List<GraphicalObjectBase>();
                            graphicals.Add(item);
                            switchLegVsGraphicalObjects.Add((SwitchLeg)switchLegFixtureAssignment.BelridorParent, graphicals);
                        }
                    }
                    else if (domainObject is SwitchLegGroup switchLegGroup)
                    {
                        // A group shape is listed under every switch leg of the group, so one
                        // shape can appear in several lists.
                        foreach (var switchLeg in switchLegGroup.GetAssociatedSwitchLegs())
                        {
                            if (switchLegVsGraphicalObjects.ContainsKey(switchLeg))
                            {
                                if (!switchLegVsGraphicalObjects[switchLeg].Contains(item))
                                    switchLegVsGraphicalObjects[switchLeg].Add(item);
                            }
                            else
                            {
                                List<GraphicalObjectBase> graphicals = new List<GraphicalObjectBase>();
                                graphicals.Add(item);
                                switchLegVsGraphicalObjects.Add(switchLeg, graphicals);
                            }
                        }
                    }
                }
            }

            // One call per switch leg. Enclosures, lamps, stations and emitters in the selection
            // stay unchanged on this path.
            foreach (var keyValuePair in switchLegVsGraphicalObjects)
                SetEmergencyLevelForSwitchLeg(keyValuePair.Key, newEmergencyLevel, keyValuePair.Value, exceptionShown);

        }

        private void SetEmergencyLevelForSwitchLeg(SwitchLeg switchLeg, EmergencyModeType newEmergencyLevel, List<GraphicalObjectBase> selectedGraphicalItemsOfSWL, List<GraphicalObjectBase> exceptionShown)
        {
            try
            {
                // PreValidationException is the only exception caught here; any other exception
                // propagates to the command.
                switchLeg.SetEmergencyForSWLAndGraphicalItem(newEmergencyLevel, selectedGraphicalItemsOfSWL);
            }
            catch (PreValidationException ex)
            {
                // Reports only if this call brings at least one shape not yet reported. Example:
                // group shape G is under legs A and B; A fails, so it is reported and
                // exceptionShown becomes [G]; B then fails with [G], Except is empty, and no
                // second message appears.
                if(selectedGraphicalItemsOfSWL.Except(exceptionShown).Any())
                {
                    // The failure handler receives a bool, so the enum is reduced to whether
                    // emergency was being set.
                    bool setEmergency = newEmergencyLevel.IsEmergencyModeType();
                    ApplicationViewModel.Instance.HandleEmergencyModeTypeAssignmentFailure(switchLeg, ex.BusinessRulesErrorCodeEnum, ex.Message, setEmergency);

                    // All of this leg's shapes are added, including any that were already present.
                    exceptionShown.AddRange(selectedGraphicalItemsOfSWL);
                }
            }
        }

        #endregion

        private bool ShapesDeleteCanExecute(DeleteShapeCommandParameter deleteCommandParameter)
        {
            // Check if all shapes are ConnectionShapes (wire connections)
            // If so, handle wire connection deletion with special validation
            if (deleteCommandParameter.ChildParentMap.Keys.All(shape =>
            {
                // Matches the exact type, so subclasses of ConnectionShape take the general path.
                // An empty key set satisfies All and also takes the connection path.
                return typeof(ConnectionShape) == shape.GetType();
            }))
            {
                // Validate wire connection deletion - ensures all connections can be removed
                return CanRemoveAllConnections(deleteCommandParameter.ChildParentMap.Keys, new List<IConnectable>());
            }

            (bool canShapesBeDeleted, bool deleteDomainObjectVisibleWhenAddIn) = CanShapesBeDeleted(deleteCommandParameter.ChildParentMap.Keys);

            // Writes to the caller's parameter as a side effect, so the delete command later reads
            // the flag set during this check.
            deleteCommandParameter.DeleteDomainObjectAsWell = deleteDomainObjectVisibleWhenAddIn;
            
            return canShapesBeDeleted;
        }

        private int GetVisibleShapesCount(IEnumerable<IDrawableShape> keyCollection)
        {
            // Maps each group id to the number of shapes with that id.
            Dictionary<int,int> kVpairs = new Dictionary<int, int>();
            foreach (var shape in keyCollection)
            {
                int count;
                int groupId = shape.GetGroupId();

                // When the id is absent, TryGetValue leaves count at 0, so the entry ends at 1.
                if (!kVpairs.TryGetValue(groupId, out count))
                {
                    kVpairs.Add(groupId, 0);
                }
                kVpairs[groupId] = ++count;
            }

            // Non-grouped shapes (group id -1) each count as a visible shape
            int nonGroupedShapesCount;
            kVpairs.TryGetValue(-1, out nonGroupedShapesCount);
            // Each positive group id counts once, however many shapes it has. Group id 0 and
            // negative ids other than -1 add nothing. Example: ids [3,3,5,-1,-1] give {3:2, 5:1,
            // -1:2}, so the result is 2 + 2 = 4.
            return kVpairs.Count(p => p.Key > 0) + nonGroupedShapesCount;
        }

    }
}
