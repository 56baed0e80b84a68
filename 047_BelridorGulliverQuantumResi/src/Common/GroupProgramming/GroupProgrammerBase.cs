/*
 * Shared base for group programmers: it holds the button group, decides whether the group and an
 * object qualify, and computes the default level a new preset assignment receives. The level comes
 * from GroupProgrammingLevelProvider, keyed by control type and physical button type. For shade
 * groups, that value is instead used to find a scene of the shade group holding a matching command
 * parameter, and the scene's number becomes the level. Subclasses call
 * AddNewPresetAssignmentAndSetLevel, which adds the assignment, applies the level when one was
 * found, and logs any failure instead of throwing.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Common.GroupProgramming
{
    [BelridorLogging]
    public abstract class GroupProgrammerBase : IGroupProgrammer
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private const int DefaultLevelForFavoriteButtonTiltOnlyBlind = 25;

        /// <summary>
        /// Marker for no default level; TryGetLevel hands it out on a miss, and
        /// AddNewPresetAssignmentAndSetLevel leaves the assignment's level untouched when it
        /// receives it.
        /// </summary>
        public const int InvalidLevel = -1;
        /// <summary>
        /// Set once by the constructor; it may be null, which SupportsGroupProgramming treats as
        /// unsupported.
        /// </summary>
        protected readonly ButtonGroupModelView buttonGroupModelView;

        public abstract void AddGroupProgramming();

        public abstract void AddGroupProgramming(AssignableObjectModelViewBase assignableObjectModelView);

        public abstract void RemoveGroupProgramming();
        public abstract void RemoveGroupProgramming(AssignableObjectModelViewBase assignableObjectModelView);

        protected GroupProgrammerBase(ButtonGroupModelView buttonGroupModelView)
        {
            this.buttonGroupModelView = buttonGroupModelView;
        }

        /// <summary>
        /// Concrete classes can override to add additional logic, however all logic from base will need to be verified regardless
        /// </summary>
        /// <param name="assignableObjectModelView">Only null if we didn't pick keypad properly</param>
        /// <returns>If Group programming is supported for this combination</returns>
        protected bool SupportsGroupProgramming(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Both parts must hold: the group must sit under a device, and the control type must
            // report group programming support; a null group or a null object yields false rather
            // than throwing.
            return (this.buttonGroupModelView?.ParentModelView is DeviceModelViewBase) && assignableObjectModelView?.ControlType.IsGroupProgrammingSupported() == true;
        }

        protected static void AddNewPresetAssignmentAndSetLevel(KeypadButtonModelView keypadButtonModelView, PresetModelView presetModelView, AssignableObjectModelViewBase assignableObjectModelView)
        {
            try
            {
                // The assignment is created first, so it exists even when no default level
                // applies, and it then keeps whatever level AddNewPresetAssignment gave it.
                PresetAssignmentModelView presetAssignment = presetModelView.AddNewPresetAssignment(assignableObjectModelView);
                
                int level = GetDefaultLevelForButton(keypadButtonModelView.PhysicalButtonType, assignableObjectModelView);
                if (level != InvalidLevel)
                {
                    presetAssignment.Level = level;
                }
            }
            catch (PreValidationException preValidateEx)
            {
                // Validation rejections and every other exception are only logged with the
                // button's full path and number, so one failing button never interrupts the
                // caller's loop.
                Log.LogError(preValidateEx, "Unable to add group programming to button {ButtonFullPath}, button no: {ButtonNumber} due to PreValidationException",
                    keypadButtonModelView.GetFullPath(), keypadButtonModelView.ButtonNumber);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Unable to add group programming to button {ButtonFullPath}, button no: {ButtonNumber} due to Exception",
                    keypadButtonModelView.GetFullPath(), keypadButtonModelView.ButtonNumber);
            }
        }

        /// <summary>
        /// Group programming only supported for buttons that support the specified assignable object
        /// </summary>
        protected static bool IsProgrammingSupported(AssignableObjectModelViewBase assignableObjectModelView, KeypadButtonModelView keypadButtonModelView)
        {
            return keypadButtonModelView.ProgrammingModelView.IsAssignableObjectSupported(assignableObjectModelView);
        }

        /// <summary>
        /// Returns InvalidLevel when the settings hold no entry for this control type and button
        /// type pair. Example: a non-shade control type mapped to 75 for this button type returns
        /// 75. A shade group mapped to 50 instead returns the number of the first of its scenes
        /// that holds a matching parameter of 50, or InvalidLevel if none does.
        /// </summary>
        public static int GetDefaultLevelForButton(PhysicalButtonType physicalButtonType, AssignableObjectModelViewBase assignableObjectModelView)
        {
            int level = InvalidLevel;

            if (GroupProgrammingLevelProvider.TryGetLevel(assignableObjectModelView.ControlType, physicalButtonType, out int defaultButtonLevel))
            {
                switch (assignableObjectModelView.ControlType)
                {
                    case ControlType.LevelingShadeGroup:
                    case ControlType.NonLevelingShadeGroup:
                    case ControlType.SoftlineShadeGroup:

                        // If the object is not actually a ShadeGroupModelView, the level stays
                        // InvalidLevel even though the settings supplied a value.
                        if (assignableObjectModelView is ShadeGroupModelView shadeGroup)
                        {
                            level = FindShadeGroupSceneWithMatchingLevel(physicalButtonType, shadeGroup, defaultButtonLevel);
                        }

                        break;
                    default:
                        level = defaultButtonLevel;
                        break;
                }
            }

            return level;
        }

        /// <summary>
        /// Only favourite A/B buttons change the search. On those, tiltable shades are matched on
        /// the tilt-only parameter instead of the level parameter, and vertical fabric blinds
        /// search for the fixed device value instead of the configured one. All other buttons
        /// search the level parameter for the configured value.
        /// </summary>
        private static int FindShadeGroupSceneWithMatchingLevel(PhysicalButtonType physicalButtonType, ShadeGroupModelView shadeGroup, int requestedShadeLevel)
        {
            AssignmentCommandParameterType assignmentCommandParameterType = AssignmentCommandParameterType.Level;
            int shadeMayBeNotExistingLevel = requestedShadeLevel;

            // To find our preset level matches, we need to adjust search criteria based on the provided button type
            if (physicalButtonType == PhysicalButtonType.FavoritePresetA || physicalButtonType == PhysicalButtonType.FavoritePresetB)
            {
                // For the Favorite (A/B) we need to check if tilt only blind
                if (shadeGroup.ShadeType.IsShadeTiltable())
                {
                    assignmentCommandParameterType = AssignmentCommandParameterType.ShadeTiltOnly;
                }

                // If its a vertical bttb blind, then the tilt value will always be fully open (2500 on device).
                if (shadeGroup.ShadeType == ShadeType.VerticalFabricBlind)
                {
                    shadeMayBeNotExistingLevel = 2500;
                }
            }

            SceneModelView sceneModelView = FindShadeGroupSceneWithMatchingLevel(shadeGroup, shadeMayBeNotExistingLevel, assignmentCommandParameterType);
            // The result is a scene number, not a shade position, so for shade groups the preset
            // assignment's Level is set to the number of the matching scene.
            return sceneModelView != null ? (int)sceneModelView.Number : InvalidLevel;
        }

        private static SceneModelView FindShadeGroupSceneWithMatchingLevel(ShadeGroupModelView shadeGroup, int requestedShadeLevel, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            // Takes the first scene, in collection order, in which any assignment has any
            // parameter matching both the parameter type and the value exactly; null when nothing
            // matches.
            return shadeGroup.SceneController.SceneModelViewCollection.FirstOrDefault(scene =>
                scene.PresetAssignmentModelViewCollection.Any(
                    presetAssignment =>
                        presetAssignment.AssignmentCommandParameters.Any(assignmentCommandParameter =>
                            assignmentCommandParameter.ParameterType == assignmentCommandParameterType &&
                            assignmentCommandParameter.ParameterValue == requestedShadeLevel)));
        }
    }
}
