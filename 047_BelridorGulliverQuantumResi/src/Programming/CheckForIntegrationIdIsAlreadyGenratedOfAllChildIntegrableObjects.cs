/*
 * Multi-value converter that gives a three-state check value for an area: true when every relevant
 * child of the chosen type has an integration ID, false when none do, and null when only some do.
 * Convert resets two flags and walks the area (the area itself if it is a leaf, otherwise its
 * non-template leaf areas) through the per-type check, which updates the flags. The flags are then
 * mapped to the result. It also seeds the area's selection for the given UIContext the first time
 * the area is evaluated.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class CheckForIntegrationIdIsAlreadyGenratedOfAllChildIntegrableObjects : IMultiValueConverter
    {
        /// <summary>
        /// Running result shared by Convert and its helpers; both flags are reset at the start of
        /// every Convert.
        /// </summary>
        bool IsAllChildHasIntegrationId;
        bool IsAtleastOneChildHasIntegrationId;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Starting state is "all have IDs, none seen", so the result stays true when there are
            // no relevant children or when values[1] is not an AreaModelView.
            IsAllChildHasIntegrationId = true;
            IsAtleastOneChildHasIntegrationId = false;
            // values[1] is the area and values[2] is unboxed directly as an IntegrableObjectType;
            // values[0] is not read.
            if (values[1] is AreaModelView)
            {
                AreaModelView currentAreaModelView = (AreaModelView)(values[1]);
                CheckForAllChildsAreas(currentAreaModelView, (IntegrableObjectType)values[2]);
                UIContext currentContext = parameter as UIContext;
                // The selection is written only when this context has no entry yet, so a later
                // choice by the user is not overwritten when the binding converts again.
                if (!currentAreaModelView.IsSelected.ContainsContext(currentContext))
                {
                    currentAreaModelView.IsSelected[currentContext] = IsAllChildHasIntegrationId;
                }
            }
            // Example: three non-shade zones, two with IDs and one without, end with all=false and
            // atLeastOne=true, so null is returned; with zero IDs the result is false, and with
            // three it is true.
            if (IsAtleastOneChildHasIntegrationId && !IsAllChildHasIntegrationId)
            {
                return null;
            }
            else
            {
                return IsAllChildHasIntegrationId;
            }
        }

        /// <summary>
        /// A leaf area is checked itself; otherwise each leaf in ChildLeafAreaModelViewList except
        /// template areas is checked, and the parent area's own ID is not looked at.
        /// </summary>
        private void CheckForAllChildsAreas(AreaModelView areaModelView, IntegrableObjectType integrableObjectType)
        {
            if (areaModelView.IsLeaf)
            {
                IsIntegrationIdHasGenratedForAllChild(areaModelView, integrableObjectType);
            }
            else
            {
                foreach (AreaModelView item in areaModelView.ChildLeafAreaModelViewList.Where(a=>!a.IsTemplateArea).ToList())
                {
                    IsIntegrationIdHasGenratedForAllChild(item,integrableObjectType);
                }
            }
        }

        /// <summary>
        /// Updates the shared flags for one area and the given type: an object without an ID clears
        /// the all flag, and an object with an ID sets the at-least-one flag.
        /// </summary>
        private bool IsIntegrationIdHasGenratedForAllChild(AreaModelView areaModelView, IntegrableObjectType integrableObjectType)
        {
                switch (integrableObjectType)
                {
                    case IntegrableObjectType.Zones:
                        foreach (ZoneModelView item in areaModelView.ZoneModelViewCollection)
                        {
                            // Zones with a shade control type are skipped, so they count neither
                            // way.
                            if (!item.ControlType.IsShadeControlType())
                            {
                                if (!item.HasIntegrationId)
                                {
                                    if (IsAllChildHasIntegrationId)
                                    {
                                        IsAllChildHasIntegrationId = false;
                                    }
                                }
                                else
                                {
                                    IsAtleastOneChildHasIntegrationId = true;
                                }
                            }
                        }
                        break;
                    case IntegrableObjectType.Shades:
                        foreach (ShadeGroupModelView item in areaModelView.ShadeGroupModelViewCollection)
                        {

                            if (!item.HasIntegrationId)
                            {
                                if (IsAllChildHasIntegrationId)
                                {
                                    IsAllChildHasIntegrationId = false;
                                }
                            }
                            else
                            {
                                IsAtleastOneChildHasIntegrationId = true;
                            }

                        }
                        break;
                    case IntegrableObjectType.Devices:
                        foreach (DeviceModelViewBase item in areaModelView.DeviceModelViewCollection)
                        {
                            // Devices that are not integrable are skipped in the same way.
                            if (item.IsIntegrableDevice)
                            {
                                if (!item.HasIntegrationId)
                                {
                                    if (IsAllChildHasIntegrationId)
                                    {
                                        IsAllChildHasIntegrationId = false;
                                    }
                                }
                                else
                                {
                                    IsAtleastOneChildHasIntegrationId = true;
                                }
                            }
                        }
                        break;
                    case IntegrableObjectType.Areas:
                        // For Areas, the leaf area itself is the only object checked.
                        if (!areaModelView.HasIntegrationId)
                        {
                            if (IsAllChildHasIntegrationId)
                            {
                                IsAllChildHasIntegrationId = false;
                            }
                        }
                        else
                        {
                            IsAtleastOneChildHasIntegrationId = true;
                        }
                        break;
                }
            return IsAllChildHasIntegrationId; 
        }

        /// <summary>
        /// Both entries are Binding.DoNothing, so a toggle in the UI leaves the bound sources
        /// unchanged.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
