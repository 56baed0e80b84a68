/*
 * Wraps a shade zone for the screens and ties it to its shade group and to its first assigned
 * switch leg. IsActivated and IsProcessorResponding are computed live by walking each assigned
 * switch leg, through its controller's device, to the link and processor that device hangs from.
 * Level and tilt events from the domain object mark the zone as responding and recompute the shade
 * group's aggregate real-time status. Renaming the zone renames its shade switch leg as well.
 */
using Belridor.Gulliver.ModelViews.ModelViews;
using System;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.Services;

    public class ShadeZoneModelView : ZoneModelView
    {
        #region properties
        /// <summary>
        ///   Gets the domain object that is wrapped by this view model.
        /// </summary>
        internal ShadeZone ShadeZone
        {
            get { return (ShadeZone)DomainObject; }

        }

        public ReadOnlyCollection<ShadeGroupType> ShadeGroupTypes
        {
            // Assumes the assigned fixture's model view is a ShadeFixtureModelView.
            get { return ((ShadeFixtureModelView)AssignedFixtureModelView).ShadeGroupTypes; }
        }
        #endregion

        public ShadeGroupModelView ShadeGroupAssignedTo
        {
            get
            {
                if (ShadeZone.ShadeGroupAssignedTo != null)
                {
                    return ModelViewCache.GetModelView<ShadeGroupModelView>(ShadeZone.ShadeGroupAssignedTo);
                }

                return null;
            }
        }

        public ShadeSwitchLegModelView AssociatedShadeSwitchLeg
        {
            get
            {
                // First() throws when the zone has no assigned switch legs. A leg that is not a
                // shade switch leg yields null.
                return GetAssignedSwitchLegModelViews().First() as ShadeSwitchLegModelView;
            }
        }

        /// <summary>
        /// Returns a bool value if the shade is acting/driving its associated control station or not.
        /// </summary>
        public override bool IsActivated
        {
            get
            {
                // Returns true at the first leg whose controller's device is activated. A zone
                // with no legs, or with no assigned controllers, is not activated.
                foreach (SwitchLegModelView aSwitchLeg in GetAssignedSwitchLegModelViews())
                {
                    if (aSwitchLeg.SwitchLegControllerAssignedTo != null &&
                        aSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView.IsActivated)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns a bool value if processor associated with this shade is responding or not in real time. 
        /// </summary>
        public override bool IsProcessorResponding
        {
            get
            {
                // For each leg, a device is counted as responding if the processor on its own link
                // reports Ok. If it does not, and that link is a repeater, the device on the
                // repeater's owner node is checked the same way. For example, a device on a
                // repeater whose link has no processor, under a device whose link processor is Ok,
                // counts as responding. Only one repeater hop is followed.
                foreach (SwitchLegModelView aSwitchLeg in GetAssignedSwitchLegModelViews())
                {
                    if (aSwitchLeg.SwitchLegControllerAssignedTo != null &&
                        aSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView != null &&
                        aSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView.LinkToCommunicationsMasterDevice != null)
                    {
                        var linkModelView = aSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView.LinkToCommunicationsMasterDevice;
                        if (linkModelView.ProcessorModelView != null && linkModelView.ProcessorModelView.ResponseReceived == DeviceResponseStateEnum.Ok)
                        {
                            return true;
                        }
                        else
                        {
                            if (aSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView.LinkToCommunicationsMasterDevice.LinkType == LinkType.Repeater && linkModelView.OwnerLinkNode != null &&
                            linkModelView.OwnerLinkNode.DeviceModelView != null &&
                            linkModelView.OwnerLinkNode.DeviceModelView.LinkToCommunicationsMasterDevice != null &&
                            aSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView.LinkToCommunicationsMasterDevice.OwnerLinkNode.DeviceModelView.LinkToCommunicationsMasterDevice.ProcessorModelView != null &&
                            aSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView.LinkToCommunicationsMasterDevice.OwnerLinkNode.DeviceModelView.LinkToCommunicationsMasterDevice.ProcessorModelView.ResponseReceived == DeviceResponseStateEnum.Ok)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public override string Name
        {
            get { return base.Name; }
            set
            {
                // The switch leg is renamed before the zone. This throws when the zone has no
                // switch legs, because AssociatedShadeSwitchLeg uses First().
                AssociatedShadeSwitchLeg.Name = value;
                base.Name = value; // Setting name of zone(ShadeZone) also fires property changed. Hence trigerring other bindings.
            }
        }

        /// <summary>
        /// Null when the zone has no shade group.
        /// </summary>
        public ProcessorModelView ControllingProcessor => ShadeGroupAssignedTo?.ControllingProcessor;

        /// <summary>
        /// ControllingProcessor is taken from the shade group, so any code that changes the group's
        /// processor calls this to raise the notification on the zone.
        /// </summary>
        internal void RefreshControllingProcessor() => OnPropertyChanged(nameof(ControllingProcessor));

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(DomainObjects.RuntimeDomainObjects.ZoneRuntimeDomainObject.LightLevel):
                case nameof(DomainObjects.RuntimeDomainObjects.ZoneRuntimeDomainObject.TiltLevel):
                    // Any level or tilt event from the zone counts as a real-time response.
                    CurrentRealTimeStatus = RealTimeStatus.Responding;
                    // The group becomes PartiallyResponding if any of its shade-control zones is
                    // still NotResponding, and Responding otherwise. For example, with three shade
                    // zones of which one is NotResponding, the group is PartiallyResponding.
                    if (ShadeGroupAssignedTo != null)
                        ShadeGroupAssignedTo.CurrentRealTimeStatus = ShadeGroupAssignedTo.AssociatedZoneModelViewCollection.Where(p => p.ControlType.IsShadeControlType() && p.CurrentRealTimeStatus == RealTimeStatus.NotResponding).Count() > 0 ? RealTimeStatus.PartiallyResponding : RealTimeStatus.Responding;
                    break;
            }
            // The status is updated before the base handler runs.
            base.DomainObject_PropertyChanged(sender, e);
        }

        public override void UpdateLevelInRealTime(AssignmentCommandType assignmentCommandType, PresetAssignmentModelView presetAssignmentModelView)
        {
            // The real-time level command is passed on to UpdateLoadInRealTimeViaLeap with this
            // zone.
            UpdateLoadInRealTimeViaLeap.UpdateLevelInRealTimeForShadeZone(this, assignmentCommandType, presetAssignmentModelView);
        }
    }
}
