/*
 * Sets an emergency mode on a switch leg and, where allowed, flags chosen fixture or
 * switch-leg-group shapes as emergency. The first constructor fixes which shapes are affected.
 * ExecuteDo acts only on a switch-leg target. It changes the switch leg's own mode when
 * CanChangeSWLEmergency allows it, and then sets shape flags according to the type of the first
 * selected shape.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class SetEmergencyLevelForSwitchLegAndGraphicalItem : CommandBase
    {
        private SwitchLeg switchLeg;
        private EmergencyModeType emergencyLevel;
        /// <summary>
        /// Never null after the switch-leg constructor; the group constructor leaves it null, and
        /// then ExecuteDo does nothing because the target is not a switch leg.
        /// </summary>
        private List<GraphicalObjectBase> graphicalItemsToSetEmergencyOn;
        public SetEmergencyLevelForSwitchLegAndGraphicalItem(EmergencyModeType emergencyLevel, SwitchLeg swl, List<GraphicalObjectBase> selectedGraphicalGDOsToSetEmergency) 
            : base(swl)
        {
            this.switchLeg = swl;
            graphicalItemsToSetEmergencyOn = selectedGraphicalGDOsToSetEmergency;
            // When a switch leg cannot mix emergency and normal fixtures, the caller's selection
            // is replaced with every graphical object assigned to it, so all change together.
            if (!swl.CanHaveMixedEmergencyFixtures)
            {
                graphicalItemsToSetEmergencyOn = swl.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList();
            }
            this.emergencyLevel = emergencyLevel;
        }

        public SetEmergencyLevelForSwitchLegAndGraphicalItem(EmergencyModeType emergencyLevel, SwitchLegGroup switchLegGroup) : base(switchLegGroup)
        {
            this.emergencyLevel = emergencyLevel;
        }

        /// <summary>
        /// Should not make SWL non emergency if it has any gdo who is emergency and not in this grapihcal item list
        /// </summary>
        private bool CanChangeSWLEmergency()
        {
            // The mode changes only when it differs from the current one and either the new level
            // is an emergency type or no emergency shape on the switch leg lies outside the
            // selection. ELV ceiling switch legs skip every check, even when the level is
            // unchanged. Example: choosing a non-emergency level while an unselected assigned
            // fixture is still emergency returns false.
            var isEmergencySettingType = emergencyLevel.IsEmergencyModeType();
            return (switchLeg.EmergencyModeType != emergencyLevel) &&
                (isEmergencySettingType ||
                (!switchLeg.GetAssignedGraphicalObjects().OfType<GraphicalDomainObjectBase>().Any(gdo => gdo.IsSetAsEmergengy() && !graphicalItemsToSetEmergencyOn.Contains(gdo)))) || switchLeg.LoadType == LoadType.ELVCeiling;
        }

        protected override void ExecuteDo()
        {
            if (Target is SwitchLeg mySwl)
            {
                var isEmergencyToBeSetOnGDO = emergencyLevel.IsEmergencyModeType();

                //no graphical items selected for emergency, Set emergency on the switchleg itself.
                if (!graphicalItemsToSetEmergencyOn.Any())
                {
                    if (CanChangeSWLEmergency())
                    {
                        switchLeg.SetProperty(nameof(switchLeg.EmergencyModeType), emergencyLevel);                        
                    }
                    return;
                }

                var selectedGDO = graphicalItemsToSetEmergencyOn.First();
                // Only the first shape's type picks the path; when it is neither a fixture
                // assignment nor a switch-leg group, nothing changes.
                if (selectedGDO.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    if (CanChangeSWLEmergency())
                    {
                        switchLeg.SetProperty(nameof(switchLeg.EmergencyModeType), emergencyLevel);
                    }
                        
                    // Every selected shape gets the flag by property name, whatever its own item
                    // type.
                    graphicalItemsToSetEmergencyOn.ForEach(gdo =>
                    {
                        gdo.SetProperty("IsSetAsEmergency", isEmergencyToBeSetOnGDO);
                    });
                }
                else if (selectedGDO.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                {
                    if (CanChangeSWLEmergency())
                    {
                        switchLeg.SetProperty(nameof(switchLeg.EmergencyModeType), emergencyLevel);                        
                    }
                    // Groups change only when the switch leg supports emergency mode, and only
                    // groups whose flag differs from the requested value are visited.
                    if (switchLeg.IsEmergencyModeSupported)
                    {
                        var gdos = graphicalItemsToSetEmergencyOn.OfType<GraphicalSwitchLegGroup>().Where(gdo => gdo.IsSetAsEmergency != isEmergencyToBeSetOnGDO);
                        foreach (var gdo in gdos)
                        {
                            // Only the group's switch legs already in an emergency mode decide
                            // whether its flag may change.
                            var swls = gdo.AssociatedDomainObject.GetAssociatedSwitchLegs().Where(swl => swl.EmergencyModeType.IsEmergencyModeType());
                            // Flagging a group as emergency needs at least one of its switch legs
                            // to be in an emergency mode.
                            if (isEmergencyToBeSetOnGDO)
                            {
                                if(swls.Any())
                                {
                                    gdo.IsSetAsEmergency = isEmergencyToBeSetOnGDO;
                                }
                            }
                            else
                            {
                                // Clearing is allowed when the group has no emergency switch legs,
                                // or when each of them allows mixed fixtures and still has an
                                // emergency shape outside the selection.
                                if (!swls.Any() ||
                                    swls.All(swl => swl.GetAssignedGraphicalObjects().OfType<GraphicalDomainObjectBase>().Where(assignedGdo => assignedGdo.IsSetAsEmergengy())
                                    .Any(assignedGdo => !graphicalItemsToSetEmergencyOn.Contains(assignedGdo)) && swl.CanHaveMixedEmergencyFixtures))
                                {
                                    gdo.IsSetAsEmergency = isEmergencyToBeSetOnGDO;
                                }
                            }
                        }
                    }
                }
            }           
        }

        protected override string GetName()
        {
            return "SetEmergencyLevelForSwitchLegAndGraphicalItem";
        }

        protected override void UndoDo()
        {
            throw new System.NotImplementedException();
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { graphicalItemsToSetEmergencyOn, switchLeg, emergencyLevel };
            }
        }
    }
}
