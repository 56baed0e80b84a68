/*
 * Decides whether a drag-and-drop in the link assignment tree is allowed, given the dragged node,
 * the target node or target link, and the rules the command asks to check. ValidateRule picks a
 * path based on the kind of node being dragged: a device that supplies power, a device that draws
 * power, or a branch tap. Each path then picks which checks to run based on whether the drop
 * landed on a node or on a link. Each check throws a PreValidationException carrying the message
 * key for the first rule that fails. If every check passes, ValidateRule returns true.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validates the Drag and drop functionality in link assignment
    /// </summary>
    internal class ValidateDragDropInLinkAssignment : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The constructor is private, so instances can only be made through Create.
        /// </summary>
        private ValidateDragDropInLinkAssignment(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Passes the command type, domain object type and error message key straight to the base
        /// rule.
        /// </summary>
        public static ValidateDragDropInLinkAssignment Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new ValidateDragDropInLinkAssignment(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// The result is always true. A rejection shows up only as a PreValidationException thrown
        /// by one of the checks. A device node's ModelInfo.PowerSupplyInfo decides which device
        /// path is taken. A node of type Link takes the branch tap path.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool bValidated = true;
            DragDropInLinkAssignmentCommand dragDropInLinkAssignmentCommad = command as DragDropInLinkAssignmentCommand;
            TLinkNode tLinkNodeSorce = dragDropInLinkAssignmentCommad.TLinkNodeSorce;
            TLinkNode tLinkNodeAtTarget = dragDropInLinkAssignmentCommad.TLinkNodeAtTarget;
            TLink tLinkAtTarget = dragDropInLinkAssignmentCommad.TLinkAtTarget;
            DragDropInLinkAssignmentRule[] rulesToValidate = dragDropInLinkAssignmentCommad.RulesToValidate;

            //Power Supplying Device scenarios
            if (tLinkNodeSorce.TLinkNodeType == TLinkNodeType.Device && tLinkNodeSorce.Device.ModelInfo.PowerSupplyInfo != null)
            {
                // There is no return here. Control falls through to the later type tests, which
                // cannot match a supplying device, so the method ends at the final return.
                ValidateWhenSourceNodeIsPowerSupplyingDevice(tLinkNodeSorce, tLinkNodeAtTarget, tLinkAtTarget, rulesToValidate);
            }


            //Power Drawing Device scenarios
            if (tLinkNodeSorce.TLinkNodeType == TLinkNodeType.Device && tLinkNodeSorce.Device.ModelInfo.PowerSupplyInfo == null)
            {
                // Returns right after the drawing-device checks. A Device node can never also be
                // of type Link, so the tap path would not have run anyway.
                ValidateWhenSourceNodeIsPowerDrawingDevice(tLinkNodeSorce, tLinkNodeAtTarget, tLinkAtTarget, rulesToValidate);
                return bValidated;
            }

            //T-Tap scenarios
            if (tLinkNodeSorce.TLinkNodeType == TLinkNodeType.Link)
            {
                // Any other node type falls through without checks and is accepted.
                ValidateWhenSourceNodeIsTTap(tLinkNodeSorce, tLinkNodeAtTarget, tLinkAtTarget, rulesToValidate);
            }
            // Reached by supplying devices, branch taps and any other node type. The only way to
            // reject a drop is by throwing from a check.
            return bValidated;
        }
       
        /// <summary>
        /// A target node takes priority over a target link. If both are null, no rule runs and the
        /// drop is accepted.
        /// </summary>
        private void ValidateWhenSourceNodeIsPowerSupplyingDevice(TLinkNode tLinkNodeSorce, TLinkNode tLinkNodeAtTarget, TLink tLinkAtTarget, DragDropInLinkAssignmentRule[] rulesToValidate)
        {
            if (tLinkNodeAtTarget != null)
            {
                // A rule runs only if the command lists it in RulesToValidate. Each rule is
                // opt-in, and the rules are checked in the order written, so the first one to
                // throw decides the message.
                if (rulesToValidate.Contains(DragDropInLinkAssignmentRule.PowerSupplyingDeviceCannotBeDroppedWithinItsPowerSupplyingGroup))
                {
                    ValidatePowerSupplyingDeviceCannotBeDroppedInOwnPowerSupplyingGroup(tLinkNodeSorce, tLinkNodeAtTarget);
                }
                if (rulesToValidate.Contains(DragDropInLinkAssignmentRule.PowerSupplyingDeviceCannotBeDroppedOnAnyDeviceInPowerSupplyOutput))
                {
                    ValidatePowerSupplyingDeviceCannotBeDroppedOnAnyDeviceInPowerSupplyOutput(tLinkNodeSorce, tLinkNodeAtTarget);
                }
            }
            else if (tLinkAtTarget != null)
            {
                if (rulesToValidate.Contains(DragDropInLinkAssignmentRule.PowerSupplyingDeviceCannotBeDroppedOnPowerSupplyOutput))
                {
                    ValidatePowerSupplyingDeviceCannotBeDroppedOnPowerSupplyOutput(tLinkNodeSorce, tLinkAtTarget);
                }
            }
        }
        /// <summary>
        /// Uses the same node-before-link dispatch as the supplying path, but with the
        /// power-availability rules.
        /// </summary>
        private void ValidateWhenSourceNodeIsPowerDrawingDevice(TLinkNode tLinkNodeSorce, TLinkNode tLinkNodeAtTarget, TLink tLinkAtTarget, DragDropInLinkAssignmentRule[] rulesToValidate)
        {
            if (tLinkNodeAtTarget != null)
            {
                if (rulesToValidate.Contains(DragDropInLinkAssignmentRule.PowerDrawingDeviceCannotBeDroppedOnAnyDeviceInPowerSupplyOutputIfPowerNotAvailable))
                {
                    ValidatePowerDrawingDeviceCannotBeDroppedOnAnyDeviceInPowerSupplyOutputIfPowerNotAvailable(tLinkNodeSorce, tLinkNodeAtTarget);
                }
                if (rulesToValidate.Contains(DragDropInLinkAssignmentRule.PowerDrawingDeviceCannotBeDroppedOnPowerSupplyingIfPowerNotAvailable))
                {
                    // Runs after the output-membership check. If the target node is inside an
                    // output and is also a supplying device, both checks can apply, and the first
                    // to throw wins.
                    ValidatePowerDrawingDeviceCannotBeDroppedOnPowerSupplyingIfPowerNotAvailable(tLinkNodeSorce, tLinkNodeAtTarget);
                }
            }
            else if (tLinkAtTarget != null)
            {
                if (rulesToValidate.Contains(DragDropInLinkAssignmentRule.PowerDrawingCannotBeDroppedOnPowerSupplyOutputIfPowerNotAvailable))
                {
                    ValidatePowerDrawingCannotBeDroppedOnPowerSupplyOutputIfPowerNotAvailable(tLinkNodeSorce, tLinkAtTarget);
                }
            }
        }
        /// <summary>
        /// A tap is checked against its own branch and against the power its whole branch needs,
        /// not the power of a single device.
        /// </summary>
        private void ValidateWhenSourceNodeIsTTap(TLinkNode tLinkNodeSorce, TLinkNode tLinkNodeAtTarget, TLink tLinkAtTarget, DragDropInLinkAssignmentRule[] rulesToValidate)
        {
            if (tLinkNodeAtTarget != null)
            {
                if (rulesToValidate.Contains(DragDropInLinkAssignmentRule.TTapCannotBeDroppedWithinItsGroup))
                {
                    ValidateTTapCannotBeDroppedInItsGroup(tLinkNodeSorce, tLinkNodeAtTarget);
                }
                if (rulesToValidate.Contains(DragDropInLinkAssignmentRule.TTapCannotBeDroppedOnPowerSupplyingIfPowerNotAvailable))
                {
                    ValidateTTapCannotBeDroppedOnPowerSupplyingIfPowerNotAvailable(tLinkNodeSorce, tLinkNodeAtTarget);
                }
            }
            else if (tLinkAtTarget != null)
            {
                if (rulesToValidate.Contains(DragDropInLinkAssignmentRule.TTapCannotBeDroppedOnPowerSupplyOutputIfPowerNotAvailable))
                {
                    ValidateTTapCannotBeDroppedOnPowerSupplyOutputIfPowerNotAvailable(tLinkNodeSorce, tLinkAtTarget);
                }
            }
        }
        /// <summary>
        /// Gets the group of nodes powered by the dragged supplying device and rejects the drop if
        /// the target node is one of them.
        /// </summary>
        private void ValidatePowerSupplyingDeviceCannotBeDroppedInOwnPowerSupplyingGroup(TLinkNode tLinkNodeSorce, TLinkNode tLinkNodeAtTarget)
        {
            List<TLinkNode> pwrGroup = tLinkNodeSorce.GetPowerGroupForPowerSupplyDevice();
            if (tLinkNodeAtTarget.IsCurrentTLinkNodeExistsInTLinkNodeGroup(pwrGroup.AsReadOnly()))
            {
                throw new PreValidationException(I18NStringKey.Validation_DesignerPowersupplyingdevice_cannotbe_droppedintargetdevice);
            }
        }
        private void ValidateTTapCannotBeDroppedInItsGroup(TLinkNode tLinkNodeSorce, TLinkNode tLinkNodeAtTarget)
        {
            // The branch is the child nodes of the tap's first child link, read at index 0.
            // Dropping the tap onto any node in that list is rejected.
            if (tLinkNodeAtTarget.IsCurrentTLinkNodeExistsInTLinkNodeGroup(tLinkNodeSorce.ObservableChildTLinks[0].ObservableChildTLinkNodes))///one t-tap can have only one tlink child
            {
                throw new PreValidationException(I18NStringKey.Validation_DesignerTTapcannotbeAssignedtoDevicesOnanyOneOfitsBranches);
            }
        }
        private void ValidatePowerSupplyingDeviceCannotBeDroppedOnPowerSupplyOutput(TLinkNode tLinkNodeSorce, TLink tLinkAtTarget)
        {
            // Only a link of type PowerSupplyTLink is refused. Dropping onto any other kind of
            // link passes.
            if (tLinkAtTarget.ObjectType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.PowerSupplyTLink)
            {
                throw new PreValidationException(I18NStringKey.Validation_DesignerPowerfeedingdevice_cannotbedroppedonoutput);
            }
        }
        private void ValidatePowerSupplyingDeviceCannotBeDroppedOnAnyDeviceInPowerSupplyOutput(TLinkNode tLinkNodeSorce, TLinkNode tLinkNodeAtTarget)
        {
            // IsChildOfPowerSupplyTLink returns an output, or null. Any non-null result means the
            // target already sits under a supply output, so the supplying device is refused.
            if (tLinkNodeAtTarget.IsChildOfPowerSupplyTLink() != null)
            {
                throw new PreValidationException(I18NStringKey.Validation_DesignerPowerfeedingdevice_cannotbedroppedonoutput);
            }
        }
        private void ValidatePowerDrawingCannotBeDroppedOnPowerSupplyOutputIfPowerNotAvailable(TLinkNode tLinkNodeSorce, TLink tLinkAtTarget)
        {
            if (tLinkAtTarget.ObjectType == ObjectType.PowerSupplyTLink)
            {
                PowerSupplyTLink power = tLinkAtTarget as PowerSupplyTLink;
                PowerSupplyOutput output = power.PowerSupplyOutput;
                // Power is checked before compatibility. A device that both lacks power and is
                // incompatible reports the power message.
                if (!output.IsRemainingPowerAvailableForDevice(tLinkNodeSorce.Device))
                {
                    throw new PreValidationException(I18NStringKey.Validation_DesignerInstallPowerDevicenotSufficientRemaining);
                }
                else if (!tLinkNodeSorce.Device.IsDeviceCompatibleWithPowerSupply(output.BelridorParent as DomainDeviceBase))
                {
                    throw new PreValidationException(I18NStringKey.Validation_DesignerInstallPowerSupplynotCompatibleWithDevice);
                }
            }
        }
        private void ValidatePowerDrawingDeviceCannotBeDroppedOnAnyDeviceInPowerSupplyOutputIfPowerNotAvailable(TLinkNode tLinkNodeSorce, TLinkNode tLinkNodeAtTarget)
        {
            // A null output means the target is not under any supply output, so this rule accepts
            // the drop.
            PowerSupplyOutput output = tLinkNodeAtTarget.IsChildOfPowerSupplyTLink();
            if (output != null)
            {
                PowerSupplyOutput sourceDeviceOutput = tLinkNodeSorce.IsChildOfPowerSupplyTLink();
                // No check is made when the dragged device already hangs from this same output. A
                // move within one output is never refused here for lack of power. Example: if the
                // source and the target both sit under output A, the checks are skipped. If the
                // source is under A and the target is under B, B must have room for the device.
                if (sourceDeviceOutput == null || output != sourceDeviceOutput)
                {
                    if (!output.IsRemainingPowerAvailableForDevice(tLinkNodeSorce.Device))
                    {
                        throw new PreValidationException(I18NStringKey.Validation_DesignerInstallPowerDevicenotSufficientRemaining);
                    }
                    else if (!tLinkNodeSorce.Device.IsDeviceCompatibleWithPowerSupply(output.BelridorParent as DomainDeviceBase))
                    {
                        throw new PreValidationException(I18NStringKey.Validation_DesignerInstallPowerSupplynotCompatibleWithDevice);
                    }
                }
            }
        }
        private void ValidatePowerDrawingDeviceCannotBeDroppedOnPowerSupplyingIfPowerNotAvailable(TLinkNode tLinkNodeSorce, TLinkNode tLinkNodeAtTarget)
        {
            // Repeats the dispatcher's test, so this check only acts on a device that draws power.
            if (tLinkNodeSorce.TLinkNodeType == TLinkNodeType.Device && tLinkNodeSorce.Device.ModelInfo.PowerSupplyInfo == null)
            {
                // Takes the first output of the target device that has room for the dragged
                // device. Compatibility is then checked only against that output's parent. If no
                // output has room, the power message is thrown.
                PowerSupplyOutput output = tLinkNodeAtTarget.Device.ObservablePowerSupplyOutputs.FirstOrDefault(pso => pso.IsRemainingPowerAvailableForDevice(tLinkNodeSorce.Device));
                if (output == null)
                {
                    throw new PreValidationException(I18NStringKey.Validation_DesignerInstallPowerDevicenotSufficientRemaining);
                }
                else if (!tLinkNodeSorce.Device.IsDeviceCompatibleWithPowerSupply(output.BelridorParent as DomainDeviceBase))
                {
                    throw new PreValidationException(I18NStringKey.Validation_DesignerInstallPowerSupplynotCompatibleWithDevice);
                }
            }
        }
        private void ValidateTTapCannotBeDroppedOnPowerSupplyingIfPowerNotAvailable(TLinkNode tLinkNodeSorce, TLinkNode tLinkNodeAtTarget)
        {
            PowerRequiredByTTapErrorCode errorCode = PowerRequiredByTTapErrorCode.None;
            // Works out the total power the tap's branch needs and, through the out parameter,
            // reports whether the branch holds a supplying device or a device that does not fit
            // the target. The value set at 205 is always overwritten here.
            double powerRequiredByTTap = tLinkNodeSorce.GetPowerRequiredByTTapAndVerifyIsCompatibleWithPowerSupplyingDevice(tLinkNodeAtTarget.Device, out errorCode);
            // Branch-content errors are reported before power is looked at, so a branch that holds
            // a supplying device is refused even if there is plenty of power.
            if (errorCode == PowerRequiredByTTapErrorCode.PowerSupplyingDeviceInTTap)
            {
                throw new PreValidationException(I18NStringKey.Validation_DesignerTTapPowerSupplyingDeviceCannotDrop);
            }
            else if (errorCode == PowerRequiredByTTapErrorCode.InCompatibleDeviceInTTap)
            {
                throw new PreValidationException(I18NStringKey.Validation_DesignerInstallPowerSupplynotCompatibleWithDevice);
            }
            // A single output must cover the whole branch; the remaining power of several outputs
            // is not added together. Example: outputs with 40 and 120 remaining and a branch
            // needing 100 pass on the second output. Outputs with 60 and 60 remaining fail.
            PowerSupplyOutput output = tLinkNodeAtTarget.Device.ObservablePowerSupplyOutputs.FirstOrDefault(pso => pso.RemainingPowerSupply >= powerRequiredByTTap);
            if (output == null)
            {
                throw new PreValidationException(I18NStringKey.Validation_DesignerInstallPowerDevicenotSufficientRemaining);
            }
        }
        private void ValidateTTapCannotBeDroppedOnPowerSupplyOutputIfPowerNotAvailable(TLinkNode tLinkNodeSorce, TLink tLinkAtTarget)
        {
            // A tap dropped onto a link that is not a PowerSupplyTLink passes without checks.
            if (tLinkAtTarget.ObjectType == ObjectType.PowerSupplyTLink)
            {
                PowerSupplyTLink power = tLinkAtTarget as PowerSupplyTLink;
                PowerSupplyOutput output = power.PowerSupplyOutput;
                PowerRequiredByTTapErrorCode errorCode = PowerRequiredByTTapErrorCode.None;
                // The branch is tested against the output's BelridorParent as the supplying device.
                double powerRequiredByTTap = tLinkNodeSorce.GetPowerRequiredByTTapAndVerifyIsCompatibleWithPowerSupplyingDevice(output.BelridorParent as DomainDeviceBase, out errorCode);
                if (errorCode == PowerRequiredByTTapErrorCode.PowerSupplyingDeviceInTTap)
                {
                    throw new PreValidationException(I18NStringKey.Validation_DesignerTTapPowerSupplyingDeviceCannotDrop);
                }
                else if (errorCode == PowerRequiredByTTapErrorCode.InCompatibleDeviceInTTap)
                {
                    throw new PreValidationException(I18NStringKey.Validation_DesignerInstallPowerSupplynotCompatibleWithDevice);
                }
                else if (output.RemainingPowerSupply < powerRequiredByTTap)
                {
                    throw new PreValidationException(I18NStringKey.Validation_DesignerInstallPowerDevicenotSufficientRemaining);
                }
            }
        }
    }
}
