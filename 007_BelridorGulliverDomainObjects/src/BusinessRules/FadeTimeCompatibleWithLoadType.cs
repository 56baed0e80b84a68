/*
 * Post-validation warning rule on PresetAssignment. It fires when the assigned object is a Zone
 * with at least one load for which IsDALIType6 is true and the assignment carries a FadeTime
 * parameter outside 2.8 to 362. ValidateRule decides whether the fade time is out of range, and
 * RaiseError then builds the ValidationError. RaiseError picks which container's path the message
 * names by testing ancestors in a fixed order: scene (or a shade group under it), partition wall,
 * contact-closure input, keypad button, infrared sensor, occupancy group, shared preset in an
 * area, then preset, with the assignment's own path as the fallback. A null result means the rule
 * passes.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Checks if the Fade time is compatible with the loadtype or not.
    /// </summary>
    internal class FadeTimeCompatibleWithLoadType : PostValidationBusinessRuleBase
    {
        private const double QuarterSecondFactor = 4;
        /// <summary>
        /// Inclusive bounds for the FadeTime parameter value: 2.8 and 362 themselves pass, while
        /// 2.79 or 362.5 raise the warning.
        /// </summary>
        private const double MaxFadeValue = 362;
        private const double MinFadeValue = 2.8;
        /// <summary>
        /// The rule is always bound to PresetAssignment, with the
        /// LOADTYPE_NOT_COMPATIBLE_FADETIMEVALIDATION key as its message and Warning as its
        /// severity; RaiseError passes that message and severity to every error it builds.
        /// </summary>
        private FadeTimeCompatibleWithLoadType()
            : base(typeof(PresetAssignment), true, (I18NStringKey)(int)BelridorI18NStrings.LOADTYPE_NOT_COMPATIBLE_FADETIMEVALIDATION, BusinessRuleSeverity.Warning)
        {
        }

        public static FadeTimeCompatibleWithLoadType Create()
        {
            return new FadeTimeCompatibleWithLoadType();
        }
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            PresetAssignment presetAssignment = (PresetAssignment)target;
            // Only assignments to a Zone are examined; any other assignable object passes by
            // returning null.
            if (presetAssignment.AssignableObject is Zone)
            {
                // All three conditions must hold: the zone has a load for which IsDALIType6 is
                // true, the assignment has at least one child command parameter, and a FadeTime
                // parameter exists. The last check keeps the value reads below from running on a
                // null parameter.
                if ((presetAssignment.AssignableObject as Zone).LoadTypes.Any(load => load.IsDALIType6()) && presetAssignment.ChildAssignmentCommandParameterList.Count > 0 && presetAssignment.GetAssignmentCommandParameter(InfoObjects.ReferenceInfo.AssignmentCommandParameterType.FadeTime) != null)
                {
                    // For example, a FadeTime of 400 is above MaxFadeValue and 1 is below
                    // MinFadeValue, so both raise the warning, while 10 returns null.
                    if (presetAssignment.GetAssignmentCommandParameter(InfoObjects.ReferenceInfo.AssignmentCommandParameterType.FadeTime).ParameterValue > MaxFadeValue ||
                        presetAssignment.GetAssignmentCommandParameter(InfoObjects.ReferenceInfo.AssignmentCommandParameterType.FadeTime).ParameterValue < MinFadeValue)
                    {
                        return RaiseError(presetAssignment);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Determines to raise validation error for preset assignment properties.
        /// </summary>
        /// <param name="presetAssignment">the preset Assignment</param>
        /// <returns>Validation error</returns>
        private ValidationError RaiseError(PresetAssignment presetAssignment)
        {
            // parent receives the ancestor found by the TryGetAncestorObject branches. Branch
            // order decides the reported path: an assignment under both a scene and a keypad
            // button is reported by the scene path, because the first branch that matches returns.
            DomainObjectBase parent = null;
            if (presetAssignment.GetAncestorObject(ObjectType.Scene) != null)
            {
                // Within a scene, a shade-group ancestor takes precedence, and its user-readable
                // path is shown instead of the scene's.
                if (presetAssignment.GetAncestorObject(ObjectType.ShadeGroup) != null)
                {

                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(BelridorI18NStrings.DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET, ((ShadeGroup)presetAssignment.GetAncestorObject(ObjectType.ShadeGroup)).Path.UserUnderstandablePath), errorMessage, severity);

                }
                Scene scene = presetAssignment.GetAncestorObject(ObjectType.Scene) as Scene;
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(BelridorI18NStrings.DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET, scene.Path.UserUnderstandablePath), errorMessage, severity);
            }
            else if (presetAssignment.GetAncestorObject(ObjectType.PartitionWall) != null)
            {
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(BelridorI18NStrings.DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET, ((PartitionWall)presetAssignment.GetAncestorObject(ObjectType.PartitionWall)).Path.UserUnderstandablePath), errorMessage, severity);
            }
            else if (presetAssignment.TryGetAncestorObject(ObjectType.ContactClosureInputSensorConnection, out parent))
            {
                ContactClosureInputSensorConnection device = parent as ContactClosureInputSensorConnection;
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(BelridorI18NStrings.DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET, device.Path.UserUnderstandablePath), errorMessage, severity);

            }
            else if (presetAssignment.TryGetAncestorObject(ObjectType.Button, out parent))
            {
                KeypadButton keypadButton = (KeypadButton)parent;
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(BelridorI18NStrings.DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET, keypadButton.Path.UserUnderstandablePath), errorMessage, severity);

            }
            else if (presetAssignment.GetAncestorObject(ObjectType.InfraredSensorConnection) != null)
            {
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(BelridorI18NStrings.DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET, ((InfraredSensorConnection)presetAssignment.GetAncestorObject(ObjectType.InfraredSensorConnection)).Path.UserUnderstandablePath), errorMessage, severity);
            }
            else if (presetAssignment.TryGetAncestorObject(ObjectType.OccupancyGroup, out parent))
            {
                OccupancyGroup occupancyGroup = parent as OccupancyGroup;
                // For an occupancy group, the message names the group's first associated object by
                // its FullPath. That object is cast to OccupancySensor when it is one and to Area
                // otherwise.
                if (occupancyGroup.FirstAssociatedDomainObject is OccupancySensor)
                {
                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(BelridorI18NStrings.DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET, ((OccupancySensor)occupancyGroup.FirstAssociatedDomainObject).Path.FullPath), errorMessage, severity);
                }
                else
                {
                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(BelridorI18NStrings.DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET, ((Area)occupancyGroup.FirstAssociatedDomainObject).Path.FullPath), errorMessage, severity);
                }
            }
            else if (presetAssignment.BelridorParent is Preset && (presetAssignment.BelridorParent as Preset).IsShared == true && presetAssignment.GetAncestorObject(ObjectType.Area) != null)
            {
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(BelridorI18NStrings.DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET, presetAssignment.Path.UserUnderstandablePath), errorMessage, severity);
            }
            else if (presetAssignment.GetAncestorObject(ObjectType.Preset) != null || (presetAssignment.AssignableObject as ProjectDomainObjectBase).ObjectType == ObjectType.Preset)
            {
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(BelridorI18NStrings.DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET, (presetAssignment.BelridorParent as Preset).Path.FullPathWithoutRootArea), errorMessage, severity);
            }

            // Fallback when none of the listed ancestors is found: the assignment's full path.
            return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(BelridorI18NStrings.DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET, presetAssignment.Path.FullPath), errorMessage, severity);
        }
    }
}
