/*
 * Maps an area's compatibility with the currently selected area template to the opacities, hover
 * border colour and fill colour used to draw the area. GetAreaTemplateCompatibiltyState classifies
 * an area first. The other methods take that state, mostly through the CompatibilityStateExtention
 * tests, and return fixed values from the fields below. All state is static: the opacities are
 * constants in practice, and the default colours are read once from configuration.
 */
using System;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public static class AreaShapeOpacityAndColorHandler
    {
        /// <summary>
        /// Opacities run from 0, invisible, to 1, opaque.
        /// </summary>
        private static double defaultBackgroundOpacity = 1.0;
        private static double areaTemplateAssignedBackgroundOpacity = 0.8;
        private static double areaTemplateNonCompatibleBackgroundOpacity = 0.05;
        private static double areaTemplateMouseHoverBackgroundOpacity = 0.2;

        private static double defaultBorderOpacity = 1;
        private static double areaTemplateAssignedBorderOpacity = 1.0;
        private static double areaTemplateNonCompatibleBorderOpacity = 0.2;
        private static string defaultBackgroundColor;
        private static string defaultBorderColor;
        private static double nonCompatibleRiserOpacity = 0.5;

        /// <summary>
        /// Runs once, before the class is first used, and copies the configured default area fill
        /// and border colours as strings.
        /// </summary>
        static AreaShapeOpacityAndColorHandler()
        {
            defaultBackgroundColor = Singleton<FloorPlanShapeConfigurationManager>
                                         .Instance.AreaShapeConfigration.areaName.ColorName.FillColor.ToString();

            defaultBorderColor = Singleton<FloorPlanShapeConfigurationManager>
                                         .Instance.AreaShapeConfigration.areaName.Border.BorderColor.ToString();
        }

        internal static double GetBackgroundOpacity(AreaAndAreaTemplateCompatibiltyState compatibilityState)
        {
            // Incompatibility is tested before assignment, so
            // InCompatibleAndAssignedToAnotherTemplate gets 0.05 and not 0.8.
            // AssignedToSameTemplate and CompatibleAndAssignedToAnotherTemplate get 0.8;
            // CompatibleAndUnassigned and Unknown get 1.0.
            if (compatibilityState.IsInCompatible())
            {
                return areaTemplateNonCompatibleBackgroundOpacity;
            }
            if (compatibilityState.IsTemplateAssigned())
            {
                return areaTemplateAssignedBackgroundOpacity;
            }
            return defaultBackgroundOpacity;
        }

        internal static double GetMouseHoverBackgroundOpacity(AreaAndAreaTemplateCompatibiltyState compatibilityState)
        {
            // On hover, only an area already on the selected template keeps 0.8; every other
            // state, compatible or not, drops to 0.2.
            if (compatibilityState == AreaAndAreaTemplateCompatibiltyState.AssignedToSameTemplate)
            {
                return areaTemplateAssignedBackgroundOpacity;
            }
            return areaTemplateMouseHoverBackgroundOpacity;
        }

        internal static double GetBorderOpacity(AreaAndAreaTemplateCompatibiltyState compatibilityState)
        {
            // Same order as the background: incompatible states get 0.2, while assigned and
            // default states both get 1.
            if (compatibilityState.IsInCompatible())
            {
                return areaTemplateNonCompatibleBorderOpacity;
            }
            if (compatibilityState.IsTemplateAssigned())
            {
                return areaTemplateAssignedBorderOpacity;
            }
            return defaultBorderOpacity;
        }

        internal static double GetMouseHoverBorderOpacity(AreaAndAreaTemplateCompatibiltyState compatibilityState)
        {
            // Same-template areas keep a full border, incompatible ones get 0.2, and all others
            // get 1.
            if (compatibilityState.Equals(AreaAndAreaTemplateCompatibiltyState.AssignedToSameTemplate))
            {
                return areaTemplateAssignedBorderOpacity;
            }
            if (compatibilityState.IsInCompatible())
            {
                return areaTemplateNonCompatibleBorderOpacity;
            }
            return defaultBorderOpacity;
        }

        internal static AreaAndAreaTemplateCompatibiltyState GetAreaTemplateCompatibiltyState(AreaShape areaShape, AreaTemplate currentSelectedTemplate)
        {
            AreaAndAreaTemplateCompatibiltyState compatibiltyState = AreaAndAreaTemplateCompatibiltyState.Unknown;
            var area = (areaShape.ParentGraphicalItem as GraphicalArea)!.AssociatedDomainObject;

            // Same-template is checked first, so an area already on the selected template never
            // reaches the validator. Every branch assigns a state, so Unknown is never returned.
            if (areaShape.IsTemplateAppliedAndIsSameAs(currentSelectedTemplate))
            {
                compatibiltyState =
                    AreaAndAreaTemplateCompatibiltyState.AssignedToSameTemplate;
            }
            else if (
                AreaItemsValidator.Instance.IsAreaCompatibleForTemplate(area,
                                                                        currentSelectedTemplate))
            {
                // A template object counts as assigned only when IsTemplate is true; otherwise the
                // area is treated as unassigned.
                if (area.AssociatedAreaTemplate != null && area.AssociatedAreaTemplate.IsTemplate)
                {
                    compatibiltyState =
                        AreaAndAreaTemplateCompatibiltyState.CompatibleAndAssignedToAnotherTemplate;
                }
                else
                {
                    compatibiltyState =
                        AreaAndAreaTemplateCompatibiltyState.CompatibleAndUnassigned;
                }
            }
            else
            {
                if (area.AssociatedAreaTemplate != null && area.AssociatedAreaTemplate.IsTemplate)
                {
                    compatibiltyState =
                        AreaAndAreaTemplateCompatibiltyState.InCompatibleAndAssignedToAnotherTemplate;
                }
                else
                {
                    compatibiltyState =
                        AreaAndAreaTemplateCompatibiltyState.InCompatibleAndUnassigned;
                }
            }
            return compatibiltyState;
        }

        internal static Color GetMouseHoverBorderColor(AreaAndAreaTemplateCompatibiltyState compatibilityState, string selectedAreaTemplateColor)
        {
            // Incompatible and same-template areas get a transparent hover border; other states
            // are outlined in the selected template's colour, which must be a string that WPF's
            // ColorConverter accepts, such as #FF8800.
            if (compatibilityState.IsInCompatible() || compatibilityState == AreaAndAreaTemplateCompatibiltyState.AssignedToSameTemplate)
            {
                return Colors.Transparent;
            }
            return (Color)ColorConverter.ConvertFromString(selectedAreaTemplateColor);
        }

        internal static Color GetAreaTemplateFillColor(string hexColorString)
        {
            return GetFillColorWithOpacity(hexColorString, areaTemplateAssignedBackgroundOpacity);
        }

        private static Color GetFillColorWithOpacity(string hexColorString, double opacity)
        {
            var color = (Color)ColorConverter.ConvertFromString(hexColorString);
            // Keeps the colour's RGB and replaces its alpha: opacity 0.8 gives 0.8 × 255 = 204,
            // truncated by the byte cast.
            return new Color { A = (byte)(opacity * 255), R = color.R, G = color.G, B = color.B };
        }

        internal static double GetOpacity(bool isCompatibleRiser)
        {
            // An incompatible riser is drawn at 0.5, a compatible one at full opacity.
            if (!isCompatibleRiser)
            {
                return nonCompatibleRiserOpacity;
            }
            return defaultBorderOpacity;
        }
    }
}
