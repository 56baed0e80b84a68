/*
 * Extension methods that decide, from a shape's layer and feature flags, which points it snaps to
 * and whether it shows a tooltip. They also compute a rotation angle that snaps to the parent
 * item's rotation step and angular zones. The snapping decision reads the live keyboard state, so
 * it depends on which modifier keys are held at the moment of the call.
 */
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Extension class for adding additional methods to <see cref="IDrawableShape"/>
    /// </summary>
    public static class IDrawableShapeExtension
    {
        /// <summary>
        /// Gets the type of snapping supported on point of the shape
        /// </summary>
        /// <param name="shape">Shape for which Supported Point Snapping type is queried</param>
        /// <returns>Returns the supported point snapping on point of shape</returns>
        public static SupportedPointSnappingTypeOnShape GetSupportedPointSnappingTypeForShape(this IDrawableShape shape)
        {
            // Only the centre snaps by default; shapes on EDU callout layers snap on all points.
            SupportedPointSnappingTypeOnShape calloutLineSnapEnable = SupportedPointSnappingTypeOnShape.Center;

            if (shape.LayerType.IsLayerForEDUCallout())
                calloutLineSnapEnable = SupportedPointSnappingTypeOnShape.All;

            return calloutLineSnapEnable;
        }


        /// <summary>
        /// Returns true if the shape supports tooltip for the given handler type 
        /// Note: Ignores tooltips in Move handler. This is ok as the tooltip will already be visible before move starts. It has negative implications on performance too.
        /// </summary>
        /// <param name="shape">Shape in context</param>
        /// <param name="handler">Handler type</param>
        /// <returns>True if tooltip is supported for the handler type</returns>
        public static bool IsToolTipSupportedForHandlerType(this IDrawableShape shape, HandlerType handler)
        {
            // The tooltip flag must be set in SupportedFeatureType for any tooltip to show.
            bool isToolTipSupported = (shape.SupportedFeatureType & SupportedFeatureType.ToolTip) == SupportedFeatureType.ToolTip;
            // On the temporary move-highlight layer a tooltip is allowed only when the handler is
            // NONE.
            if (shape.LayerType == LayerType.TempMoveHighlightColor
                && handler != HandlerType.NONE)
            {
                isToolTipSupported = false;
            }

            return isToolTipSupported;
        }

        /// <summary>
        /// Returns the calculated Absolute Angle. 
        /// Note: Additionally the rotation snaps to the angle ZONE via Modifier key / SnapZone interaction boolean.
        /// </summary>
        /// <param name="shape">Shape in context</param>
        /// <param name="angleToAdd">The angle to be added to the shape in the context of its parent rotation</param>
        public static double GetSnappedAngle(this IDrawableShape shape, double angleToAdd)
        {
            // A null shape yields 0.
            double finalAngle = 0;
            if (shape != null)
            {
                var drawingData = shape.GetShapeData();
                finalAngle = drawingData.RotationAngle + angleToAdd;

                // Snapping applies only to shapes that support step rotation while neither Ctrl
                // nor Shift is held; holding either one gives free rotation.
                if (shape.SupportsStepRotation && ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                    && ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift))
                {
                    var rotationStep = shape.ParentGraphicalItem.GetRotationStep();
                    if (finalAngle % rotationStep != 0)
                    {
                        // Rounds to the nearest step, for example a step of 15 turns 38 into 45
                        // (38/15 = 2.53, rounded to 3). Math.Round rounds halves to even, so 22.5
                        // becomes 30 and 7.5 becomes 0.
                        finalAngle = Math.Round(finalAngle / rotationStep) * rotationStep;
                    }

                    // When zones exist, the step-snapped angle only selects a zone: the result is
                    // that zone's angle, or the raw unsnapped sum when no zone contains it.
                    var snapZones = shape.ParentGraphicalItem.GetAngularSnapZone();
                    if (snapZones.Any())
                    {
                        // When zones overlap, the first match in the list wins.
                        var zone = snapZones.Where(zone => zone.IsAngleBetweenZone(finalAngle)).FirstOrDefault();
                        finalAngle = zone != null ? zone.ZoneAngle : (drawingData.RotationAngle + angleToAdd);
                    }
                }

            }
            return finalAngle;
        }
    }
}
