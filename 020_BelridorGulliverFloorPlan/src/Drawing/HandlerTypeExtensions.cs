/*
 * Answers yes-or-no questions about a floor plan tool, given as a HandlerType: mouse capture,
 * context menus, tooltips, custom cursors, selection, and whether the tool stays active when the
 * floor changes. Most checks are fixed switches, so any handler type not listed gets the default
 * branch. The snapping methods are different because they read the live keyboard modifiers. Their
 * result can therefore change between two calls for the same tool, depending on whether Shift or
 * Ctrl is held at that moment. GetSnappingType also stores the chosen behaviour on the shared
 * SnappingUtility singleton before it returns.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using System.Windows.Input;
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public static class HandlerTypeExtensions
    {
        public static bool IsPowerAssignmentHandler(this HandlerType handlerType)
        {
            return handlerType.Equals(HandlerType.PowerAssignment);
        }

        /// <summary>
        /// The drawing tools listed here, which place points or draw lines, return false. Every
        /// other handler type, including any new enum value not added to this switch, captures the
        /// canvas mouse by default.
        /// </summary>
        public static bool IsCanvasMouseCaptureRequired(this HandlerType handlerType)
        {
            switch (handlerType)
            {
                case HandlerType.Connect:
                case HandlerType.AreaPolygon:
                case HandlerType.Scale:
                case HandlerType.Measurement:
                case HandlerType.PolyLine:
                case HandlerType.Note:
                case HandlerType.AreaRectangle:
                case HandlerType.AreaEllipse:
                case HandlerType.Perimeter:
                case HandlerType.DrawShade:
                case HandlerType.Cloud:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Scale, Measurement and Stamp suppress the context menu. All other handler types, known
        /// or new, show one.
        /// </summary>
        public static bool IsContextMenuRequired(this HandlerType handlerType)
        {
            switch (handlerType)
            {
                case HandlerType.Scale:
                case HandlerType.Measurement:
                case HandlerType.Stamp:
                    return false;
                default:
                    return true;
            }
        }

        public static bool IsAreaHandler(this HandlerType handlerType)
        {
            switch (handlerType)
            {
                case HandlerType.AreaPolygon:
                case HandlerType.AreaEllipse:
                case HandlerType.AreaRectangle:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsShadeHandler(this HandlerType handlerType)
        {
            switch (handlerType)
            {
                case HandlerType.DrawShade:
                case HandlerType.StampShade:
                    return true;
                default:
                    return false;
            }
        }
        public static bool IsEDUVisible(this HandlerType handlerType)
        {
            switch (handlerType)
            {
                case HandlerType.Zoning:
                case HandlerType.Daylighting:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Opt-in list: only these handler types show a tooltip, and anything unlisted, including
        /// new handler types, gets none.
        /// </summary>
        public static bool IsTooltipRequired(this HandlerType handlerType)
        {
            switch (handlerType)
            {
                case HandlerType.Pointer:
                case HandlerType.Connect:
                case HandlerType.AreaPolygon:
                case HandlerType.AreaRectangle:
                case HandlerType.AreaEllipse:
                case HandlerType.Zoning:
                case HandlerType.DrawShade:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Also uses IsAreaHandler and IsShadeHandler. Adding a type to either of those helpers
        /// therefore also keeps that tool active across floor changes.
        /// </summary>
        public static bool IsHandlerRetainAcrossFloor(this HandlerType handlerType)
        {
            return handlerType == HandlerType.Stamp ||
                    handlerType == HandlerType.Connect ||
                    handlerType == HandlerType.Zoning ||
                    handlerType == HandlerType.Daylighting ||
                    IsAreaHandler(handlerType) ||
                    handlerType == HandlerType.Device ||
                    handlerType == HandlerType.Fixture ||
                    IsShadeHandler(handlerType) ||
                    handlerType == HandlerType.Note ||
                    handlerType == HandlerType.PolyLine ||
                    handlerType == HandlerType.Perimeter ||
                    handlerType == HandlerType.Cloud ||
                    handlerType == HandlerType.AreaTemplate ||
                    handlerType == HandlerType.Riser ||
                    handlerType == HandlerType.RFI ||
                    handlerType == HandlerType.AreaSelection ||
                    handlerType == HandlerType.PowerAssignment ||
                    handlerType == HandlerType.CircuitReorder;
        }

        public static bool IsCustomCursorRequiredOnFloorPlanNavigator(this HandlerType handlerType)
        {
            switch (handlerType)
            {
                case HandlerType.Zoning:
                case HandlerType.PowerAssignment:
                case HandlerType.Connect:
                case HandlerType.Daylighting:
                case HandlerType.CircuitReorder:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Zoning is the only handler type whose canvas cursor is left as it is when the zoom
        /// changes.
        /// </summary>
        public static bool IsCanvasCursorUpdateRequiredOnZoomChange(this HandlerType handlerType)
        {
            return !handlerType.Equals(HandlerType.Zoning);
        }
        /// <summary>
        /// Returns NoSnapping for any handler type not named in either case group. The result
        /// depends on the modifier keys held at the time of the call, so callers get the current
        /// state on every call.
        /// </summary>
        public static SnappingType GetSnappingType(this HandlerType handlerType)
        {
            SnappingType snappingType = SnappingType.NoSnapping;
            switch (handlerType)
            {
                case HandlerType.Pointer:
                case HandlerType.Fixture:
                case HandlerType.Stamp:
                case HandlerType.StampShade:
                case HandlerType.Riser:
                case HandlerType.SmartLight:
                    //Ignore snapping when shift key or control key is pressed
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift &&
                            (Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                    {
                        // Placement tools snap to the middle center only when neither Shift nor
                        // Ctrl is held. For example, holding Ctrl while moving a fixture gives
                        // NoSnapping.
                        snappingType = SnappingType.MiddleCenterSnapping;
                    }
                    break;
                case HandlerType.AreaPolygon:
                case HandlerType.Scale:
                case HandlerType.Measurement:
                case HandlerType.AreaRectangle:
                case HandlerType.Perimeter:
                case HandlerType.DrawShade:
                case HandlerType.Cloud:
                    // Shared state: the behaviour is written into the SnappingUtility singleton
                    // first, and the snapping type is then derived from that stored value. Other
                    // code reading the singleton sees the last drawing tool's modifiers.
                    Singleton<SnappingUtility>.Instance.SnappingBehaviour = handlerType.GetSnappingBehaviour();
                    snappingType = Singleton<SnappingUtility>.Instance.SnappingBehaviour.GetSnappingType();
                    break;
            }
            return snappingType;
        }
        /// <summary>
        /// Builds a flag set for each drawing tool from a base behaviour, then adds or removes
        /// flags according to the Shift and Ctrl keys held right now. Handler types not listed, and
        /// Cloud or Perimeter with Shift held, end up with None.
        /// </summary>
        public static SnappingBehaviour GetSnappingBehaviour(this HandlerType handlerType)
        {
            SnappingBehaviour snappingBehaviour = SnappingBehaviour.None;

            switch (handlerType)
            {
                case HandlerType.AreaRectangle:
                    snappingBehaviour = SnappingBehaviour.Edge;
                    // Ctrl replaces the whole value with None. Shift is checked afterwards, so
                    // Ctrl+Shift on a rectangle gives EdgeGuide alone.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        snappingBehaviour = SnappingBehaviour.None;
                    }
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        snappingBehaviour |= SnappingBehaviour.EdgeGuide;
                    }
                    break;
                case HandlerType.AreaPolygon:
                    snappingBehaviour = SnappingBehaviour.Edge | SnappingBehaviour.Angular;
                    // Shift swaps Angular for EdgeGuide, giving Edge|EdgeGuide. Ctrl then removes
                    // Edge, so Ctrl+Shift leaves only EdgeGuide and Ctrl alone leaves only
                    // Angular.
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                    {
                        snappingBehaviour &= ~SnappingBehaviour.Angular;
                        snappingBehaviour |= SnappingBehaviour.EdgeGuide;
                    }
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        snappingBehaviour &= ~SnappingBehaviour.Edge;
                    }
                    break;
                case HandlerType.Perimeter:
                    snappingBehaviour = SnappingBehaviour.Angular;
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                    {
                        snappingBehaviour &= ~SnappingBehaviour.Angular;
                    }
                    break;
                case HandlerType.Cloud:
                    snappingBehaviour = SnappingBehaviour.Angular;
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                    {
                        snappingBehaviour &= ~SnappingBehaviour.Angular;
                    }
                    break;
                case HandlerType.DrawShade:
                    // MiddleCenter is kept under every key combination. Shift leaves MiddleCenter
                    // alone, and Ctrl leaves MiddleCenter|Angular.
                    snappingBehaviour = SnappingBehaviour.MiddleCenter | SnappingBehaviour.Angular | SnappingBehaviour.Length;
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                    {
                        snappingBehaviour &= ~SnappingBehaviour.Angular;
                        snappingBehaviour &= ~SnappingBehaviour.Length;
                    }
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        snappingBehaviour &= ~SnappingBehaviour.Length;
                        snappingBehaviour &= ~SnappingBehaviour.Grid;
                    }
                    break;
                // Scale and Measurement snap to angles unless Shift is held, which gives None.
                case HandlerType.Scale:
                case HandlerType.Measurement:
                    snappingBehaviour = SnappingBehaviour.Angular;
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                    {
                        snappingBehaviour &= ~SnappingBehaviour.Angular;
                    }
                    break;
            }

            return snappingBehaviour;
        }
        /// <summary>
        /// Pointer is the only handler type that leaves the currently selected shapes out of the
        /// snapping targets; all others include them.
        /// </summary>
        public static bool SnapIncludingSelectedShapes(this HandlerType handlerType)
        {
            bool isSelectedShapeIncluded = true;
            switch (handlerType)
            {
                case HandlerType.Pointer:
                    isSelectedShapeIncluded = false;
                    break;
            }
            return isSelectedShapeIncluded;
        }

        /// <summary>
        /// Only Pointer and Connect animate a container on mouse hover.
        /// </summary>
        public static bool IsMouseHoverAnimationRequiredForContainer(this HandlerType handlerType)
        {
            bool isMouseHoverAnimationRequired = false;
            switch (handlerType)
            {
                case HandlerType.Pointer:
                case HandlerType.Connect:
                    isMouseHoverAnimationRequired = true;
                    break;
            }
            return isMouseHoverAnimationRequired;
        }

        public static bool DoesSupportPersistentSelection(this HandlerType handlerType)
        {
            return handlerType.Equals(HandlerType.Pointer);
        }

        /// <summary>
        /// Every handler type supports shape selection except AreaTemplate and Riser.
        /// </summary>
        public static bool DoesSupportsShapeSelection(this HandlerType handlerType)
        {
            bool doesSupportsShapeSelection = true;
            switch (handlerType)
            {
                case HandlerType.AreaTemplate:
                case HandlerType.Riser:
                    doesSupportsShapeSelection = false;
                    break;
            }
            return doesSupportsShapeSelection;
        }

        /// <summary>
        /// Covers the tools that place fixtures, devices, stamps, smart lights or shades.
        /// </summary>
        public static bool IsStampOrDrawHandler(this HandlerType handlerType)
        {
            bool isStampOrDrawHandler = false;
            switch (handlerType)
            {
                case HandlerType.Fixture:
                case HandlerType.Device:
                case HandlerType.Stamp:
                case HandlerType.DrawShade:
                case HandlerType.StampShade:
                case HandlerType.SmartLight:
                    isStampOrDrawHandler = true;
                    break;
            }
            return isStampOrDrawHandler;
        }

        public static bool IsZoneDaylightingHandler(this HandlerType handlerType)
        {
            bool isZoneDaylightingHandler = false;
            switch (handlerType)
            {
                case HandlerType.Zoning:
                case HandlerType.Daylighting:
                    isZoneDaylightingHandler = true;
                    break;
            }
            return isZoneDaylightingHandler;
        }

        /// <summary>
        /// Every handler type supports the RFI popup except AreaTemplate and AreaSelection.
        /// </summary>
        public static bool IsRFIPopupSupported(this HandlerType handlerType)
        {
            return handlerType != HandlerType.AreaTemplate && handlerType != HandlerType.AreaSelection;
        }
    }
}
