/*
 * Supplies WPF value converters for panel and zone displays: a controller path ending in a TBD
 * label, a slot's model number or used wattage, a slot's shown position number, and a three-state
 * check for whether a zone is linked to an area. Each reads only from the bound values and returns
 * an empty string, null or false when inputs are missing. All except the zone converter throw if
 * asked to convert back.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{

    public class ControllingProcessorFullPathConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string fullPath = string.Empty;

            // Only values[0] is read. For a model view the result is its path without the root
            // area, then PathProvider.Separator, then the localised TBD text; any other input
            // yields an empty string.
            if (values[0] is DomainObjectModelViewBase domainObjectModelView)
            {
                fullPath = domainObjectModelView.FullPathWithoutRootArea + PathProvider.Separator +
                           VisualIdManager.GetManager().GetString(I18NStringKey.Common_TBD);
            }

            return fullPath;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    public class DeviceInfoFromPanelPositionInfoConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            EnclosureModelView panel = values[0] as EnclosureModelView;
            EnclosureDevicePositionInfo enclosureDevicePositionInfo = values[1] as EnclosureDevicePositionInfo;
            // values[2] is checked for UnsetValue before the bool cast, because an unresolved
            // binding supplies that marker instead of a bool. A missing panel or slot info also
            // returns null.
            if (panel == null || enclosureDevicePositionInfo == null || values[2] == DependencyProperty.UnsetValue)
            {
                return null;
            }

            return GetDeviceInfo(panel, enclosureDevicePositionInfo, (bool)values[2]);
        }
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        private string GetDeviceInfo(EnclosureModelView enclosureMV, EnclosureDevicePositionInfo enclosureDevicePositionInfo, bool isModelNumberTobeDisplayed)
        {
            string deviceInfo = string.Empty;

            // Collects the panel's devices whose Position equals the slot number; only the first
            // match is used.
            List<DeviceModelViewBase> deviceModelViewList = ((DeviceGroupModelViewBase)enclosureMV).DeviceModelViewCollection
                                                                .Where(p => (p as EnclosureDeviceModelView).Position == enclosureDevicePositionInfo.EnclosureDevicePositionNumber).ToList();

            // With the flag set, the result is the model number, or the localised TBD text for an
            // empty slot. Without it, the result is the device's TotalUtilizedWattage as text, or
            // an empty string for an empty slot.
            if (isModelNumberTobeDisplayed)
            {
                if (deviceModelViewList.Count > 0)
                {
                    deviceInfo = deviceModelViewList[0].ModelNumber;
                }
                else
                {
                    deviceInfo = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ModularPanel_TBD, null);
                }
            }
            else
            {
                if (deviceModelViewList.Count > 0)
                {
                    deviceInfo = deviceModelViewList[0].TotalUtilizedWattage.ToString();
                }
            }
            return deviceInfo;
        }
    }
    public class DinPanelComponentToIndexConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            uint position = 0;

            // position stays 0 unless a case below sets it, and 0 becomes an empty string at the
            // end.
            if (value != null)
            {
                if (value is IPanelComponent panelComponent)
                {
                    // Components of a panel with a ResiPanelSolution show their raw Position.
                    if (panelComponent.ParentPanel.ResiPanelSolution != null)
                    {
                        position = panelComponent.Position;
                    }
                    else if (!panelComponent.ComponentModelInfo.IsControlModuleOrWLBForQSPanel())
                    {
                        // On other panels, a non-control component's number is its Position minus
                        // the count of components that are included as control modules; for
                        // example, Position 5 on a panel with two such modules shows 3.
                        int pos = panelComponent.ParentPanel.ObservablePanelComponents.Count(item => item.ComponentModelInfo.IsIncludedAsControlModuleInQSPanel());
                        position = panelComponent.Position - (uint)pos;
                    }
                    else if (panelComponent.ParentPanel.QSPanelSolution == null)
                    {
                        position = panelComponent.Position;
                    }
                }
                else if (value is IPanelComponentModelView)
                {
                    IPanelComponentModelView panelComponentMV = value as IPanelComponentModelView;
                    // Model views use the same subtraction, and control modules or WLBs given as
                    // model views always show nothing.
                    if (!panelComponentMV.ComponentModelInfo.IsControlModuleOrWLBForQSPanel())
                    {
                        int pos = panelComponentMV.ParentPanel.PanelComponentModelViewCollection.Count(item => item.ComponentModelInfo.IsIncludedAsControlModuleInQSPanel());
                        position = panelComponentMV.Position - (uint)pos;
                    }
                }
                else if (value is PanelComponentItem)
                {
                    PanelComponentItem panelComponentItem = value as PanelComponentItem;
                    position = panelComponentItem.Index;
                }
            }

            // position is unsigned, so this check is true only for 0.
            return position <= 0 ? string.Empty : position.ToString();
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// Provides methods to convert HVAC Zone Assignment objects into booleans (useful for such things as checkboxes)
    /// </summary>
    public class HvacZoneAssociationToBoolConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Takes a multivalue (IList) of two objects, The first is an EnclosureAssignmentModelView that contains a
        /// SwitchLegControllerModelView that has an HvacZoneModelView in it. The second is a subset of AreaModelViews
        /// </summary>
        /// <param name="values">An IList that includes two values. The first is an EnclosureAssignmentModelView which
        /// contains a SwitchLegControllerModelView that contains an HvacZoneModelView. The second is an 
        /// AreaModelView by which to check the assignment</param>
        /// <returns>true for checked, false for unchecked, null when a parent area has the association</returns>
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Where the zone comes from depends on the bound type: an EnclosureAssignment's
            // Assignment, a switch-leg controller directly, or an HVAC zone control UI read as a
            // ZoneControlUIModelView's AssignedZone. Any other type leaves it null.
            ZoneModelView hvacZoneMV = null;

            if (values[0] is EnclosureAssignment)
            {
                SwitchLegControllerModelView switchLegControllerMV = (values[0] as EnclosureAssignment).Assignment;
                if (switchLegControllerMV != null)
                {
                    hvacZoneMV = switchLegControllerMV.AssociatedZone;
                }
            }
            else if (values[0] is SwitchLegControllerModelView)
            {
                SwitchLegControllerModelView slMV = values[0] as SwitchLegControllerModelView;
                hvacZoneMV = slMV.AssociatedZone;
            }
            else if (values[0] is HVACZoneControlUIModelView)
            {
                HVACZoneControlUIModelView hvacZoneControlUIModelView = values[0] as HVACZoneControlUIModelView;

                hvacZoneMV = ((ZoneControlUIModelView)hvacZoneControlUIModelView).AssignedZone;
            }

            AreaModelView areaMV = values[1] as AreaModelView;

            // Starts unchecked, so a missing area or zone shows false rather than the
            // indeterminate state.
            bool? hvacZoneAssociationStatus = false;

            if (areaMV != null && hvacZoneMV != null)
            {
                // A status not listed below leaves the result false.
                switch (hvacZoneMV.IsAssociatedWithArea(areaMV))
                {
                    case HvacZoneAreaAssociationStatus.Yes:
                        hvacZoneAssociationStatus = true;
                        break;
                    case HvacZoneAreaAssociationStatus.No:
                        hvacZoneAssociationStatus = false;
                        break;
                    case HvacZoneAreaAssociationStatus.ParentAreaHasAssociation:
                        hvacZoneAssociationStatus = null;
                        break;
                }

            }

            return hvacZoneAssociationStatus;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns DoNothing for each target, so toggling the check box writes nothing back to
            // the bound objects.
            return new object[] { Binding.DoNothing, Binding.DoNothing, Binding.DoNothing };
        }
    }
}
