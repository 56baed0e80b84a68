/*
 * Decides whether receptacle devices permit an edit: adding a graphical control station, merging
 * all fixture assignments of one switchleg into another, moving a single fixture assignment, or
 * changing a device's model. Merge and move share CanMergeFixtureAssignmentWithReceptacleLoad,
 * which judges one assignment against the target switchleg, and the merge loop stops at the first
 * assignment that fails. The model-change branch reports its rejection by throwing
 * PreValidationException rather than by returning false. Commands of any other type pass.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Class <c>CanMergeReceptacleDevices</c> checks whether source switchleg can merge
    /// to target switchleg with Receptacle.
    /// </summary>
    internal class CanMergeReceptacleDevices : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Constructor of CanMergeReceptacleDevices
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        private CanMergeReceptacleDevices(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.FailedSwitchlegMergeForCyclicLoad;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Create method of CanMergeReceptacleDevices
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        /// <returns>CanMergeReceptacleDevices</returns>
        public static CanMergeReceptacleDevices Create(Type domainObjectType, Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            return new CanMergeReceptacleDevices(domainObjectType, commandType,
                errorMessageStringKey);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Branches on the command's runtime type; only the first matching branch runs, and the
        /// result starts true so unmatched commands pass.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool canMergeOrMove = true;
            // Check whether can add new GCS
            if (command is AddNewGraphicalControlStationCommand addNewControlStationCommand)
            {
                // A command without a control station passes. Otherwise both the command's model
                // info and at least one receptacle device on the station must support a receptacle
                // in circuit, so a station with no receptacle devices fails.
                if (addNewControlStationCommand.ControlStation != null)
                {
                    // Can only add new GCS with Receptacle Device
                    // if Receptacle support device in circuit.
                    // Otherwise can not add new GCS with Receptacle Device.
                    canMergeOrMove = addNewControlStationCommand.ModelInfo.SupportReceptacleInCircuit
                        && addNewControlStationCommand.ControlStation.ObservableControlStationDevices
                        .OfType<ReceptacleControlStationDevice>().Any(device =>
                        device.ModelInfo.SupportReceptacleInCircuit);
                }
            }
            //  Check whether can merge loads
            else if (command is MergeLoadCommand mergeLoadCommand)
            {
                SwitchLeg sourceSwitchLeg = mergeLoadCommand.Source;
                // The target is cast directly, so this branch throws InvalidCastException if the
                // rule is applied to a target that is not a SwitchLeg.
                SwitchLeg targetSwitchLeg = (SwitchLeg)target;

                // A source switchleg with no fixture assignments leaves the result true.
                foreach (FixtureAssignment fixtureAssignment in sourceSwitchLeg.ChildFixtureAssignments)
                {
                    if (!CanMergeFixtureAssignmentWithReceptacleLoad(fixtureAssignment, targetSwitchLeg))
                    {
                        canMergeOrMove = false;
                        // The first failing assignment decides the merge; the rest are not
                        // checked.
                        break;
                    }
                }
            }
            // Check whether can move loads
            else if (command is MoveChildCommand moveChildCommand)
            {
                // A move carries one child, which is cast to FixtureAssignment and judged by the
                // same helper as each merged assignment.
                canMergeOrMove = CanMergeFixtureAssignmentWithReceptacleLoad(
                    (FixtureAssignment)moveChildCommand.Child,
                    (SwitchLeg)target);
            }
            // Check whether the new modelInfo can support Receptacle
            else if (command is ChangeModelInfoForDeviceCommand changeModelInfoForDeviceCommand)
            {
                ReceptacleControlStationDevice receptcleDevice = target as ReceptacleControlStationDevice;
                // Only a downstream receptacle device is checked; any other target passes this
                // branch.
                if (receptcleDevice != null && receptcleDevice.IsDownstreamReceptacle)
                {
                    if (!changeModelInfoForDeviceCommand.NewModelInfo.SupportReceptacleInCircuit)
                    {
                        // Finds another downstream receptacle on the same switchleg, excluding the
                        // device whose model is changing.
                        ReceptacleControlStationDevice upstreamReceptacleOrDaylightSensor =
                            receptcleDevice.AssociatedSwitchLeg.GetAllAssociatedReceptacleDevices()
                            .Where(device => !device.Equals(receptcleDevice)).Where(device =>
                            device.IsDownstreamReceptacle).FirstOrDefault();
                        if (upstreamReceptacleOrDaylightSensor != null)
                        {
                            canMergeOrMove = false;
                            // The rejection is raised as PreValidationException with its own
                            // string key, so the caller sees this key instead of the rule's error
                            // code.
                            throw new PreValidationException(I18NStringKey.Compatibility_30x_ReceptacleControllerError);
                        }
                    }
                }
            }

            return canMergeOrMove;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Decides for one fixture assignment by the first receptacle device associated with it: a
        /// downstream receptacle is judged against the target's receptacles, and otherwise the
        /// source switchleg's controller is checked.
        /// </summary>
        private bool CanMergeFixtureAssignmentWithReceptacleLoad(FixtureAssignment fixtureAssignmentToMove,
            SwitchLeg targetSwitchLeg)
        {
            bool mergeOrMoveFlag = true;
            ReceptacleControlStationDevice receptacleDevice = fixtureAssignmentToMove
                .GetAssociatedReceptacleDevices().FirstOrDefault();
            if (receptacleDevice != null && receptacleDevice.IsDownstreamReceptacle)
            {
                // Example: if the target's zonable controller has parent R and the target's
                // associated receptacles are {R}, the count of others is 0 and the move passes;
                // with {R, S} the count is 1 and it fails. A target with no zonable controller
                // always fails here.
                if (!receptacleDevice.SupportFixturesInCircuit)
                {
                    // Checks whether the switch leg controls a zone and if there is no
                    // associated receptacle device on the switch leg.
                    mergeOrMoveFlag = targetSwitchLeg.ZonableControllerAssignedTo != null
                        && targetSwitchLeg.GetAllAssociatedReceptacleDevices()
                        .Count(device => !device.Equals(targetSwitchLeg.ZonableControllerAssignedTo
                            .BelridorParent)) == 0;
                }
                else
                {
                    // Every downstream receptacle on the target must support fixtures in circuit;
                    // with none, All returns true.
                    mergeOrMoveFlag = targetSwitchLeg.GetAllAssociatedReceptacleDevices()
                        .Where(device => device.IsDownstreamReceptacle)
                        .All(device => device.SupportFixturesInCircuit);
                }
            }
            else
            {
                // The parent is cast directly to SwitchLeg; another parent type throws
                // InvalidCastException.
                SwitchLeg sourceSwitchLeg = (SwitchLeg)fixtureAssignmentToMove.BelridorParent;
                if (sourceSwitchLeg.ZonableControllerAssignedTo != null)
                {
                    ReceptacleControlStationDevice receptacleControlDevice =
                        sourceSwitchLeg.ZonableControllerAssignedTo.BelridorParent as ReceptacleControlStationDevice;
                    // A source whose zonable controller sits on a receptacle controller with its
                    // own load blocks the move or merge.
                    if (receptacleControlDevice != null &&
                        receptacleControlDevice.ModelInfo.ReceptacleInfo.IsReceptacleControllerWithLoad)
                    {
                        mergeOrMoveFlag = false;
                    }
                }
            }

            return mergeOrMoveFlag;
        }
        #endregion
    }
}
