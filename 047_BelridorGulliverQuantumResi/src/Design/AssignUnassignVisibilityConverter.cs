/*
 * Decides whether an assign or unassign button is visible. It is a WPF multi-value converter whose
 * binding supplies, in order, the selected item, the assignment kind, an optional selected row, a
 * thermostat flag and a control-areas flag. A bool converter parameter says which of the two
 * buttons is asking. Convert first sets a base visibility from whether the selected item is an
 * area. It then runs a fixed sequence of override rules, and each later rule that matches replaces
 * the earlier result. GetParentAreaModelView lets the rules for non-area items work against the
 * area that contains them.
 */
using System;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Windows.Controls;
using System.Windows.Data;



namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class AssignmentViewModel : TreeViewModel
    {
    }

    /// <summary>
    /// Converts one-way only, so it suits bindings that just read the button's visibility; nothing
    /// can be pushed back through it.
    /// </summary>
    public class AssignUnassignVisibilityConverter : IMultiValueConverter // Visibility of assign and Unassign
    {
        /// <summary>
        /// Climbs ParentModelView links one level per recursive call and returns the first ancestor
        /// that is an AreaModelView. The search starts at the parent, so a selected area is never
        /// returned as its own parent.
        /// </summary>
        private AreaModelView GetParentAreaModelView(DomainObjectModelViewBase selectedModelView)
        {
            var areaModelView = selectedModelView.ParentModelView as AreaModelView;
            if (null == areaModelView)
            {
                areaModelView = GetParentAreaModelView(selectedModelView.ParentModelView);
            }
            return areaModelView;
        }

        /// <summary>
        /// Returns Visibility.Visible or Visibility.Collapsed, or Binding.DoNothing when its inputs
        /// are not ready. The rules run in source order and can overwrite each other, so moving a
        /// block changes which rule wins.
        /// </summary>
        public Object Convert(Object[] values, System.Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning Binding.DoNothing leaves the button's current visibility as it is while
            // bindings are still unresolved. The parameter must be a boxed bool. A plain string
            // such as "True" written as a XAML ConverterParameter fails the type test, and the
            // converter then never produces a value.
            if (values[0] == DependencyProperty.UnsetValue || values[0] == null ||
                values[1] == DependencyProperty.UnsetValue ||
                values[3] == DependencyProperty.UnsetValue || values[4] == DependencyProperty.UnsetValue ||
                !(parameter is bool))
            {
                return Binding.DoNothing;
            }

            DomainObjectModelViewBase selectedModelView = values[0] as DomainObjectModelViewBase;
            AreaModelView selectedAreaModelView = values[0] as AreaModelView;
            // A null assignment kind becomes the enum value 0, which is then compared against the
            // named kinds below.
            AssignmentTypeEnum assignmentType = 0;
            DomainObjectModelViewBase selectedRow = null;
            // Set only by the partition rule further down, so that the later control-areas rule
            // does not collapse a button the partition rule has just shown.
            bool isVisibilityChanged = false;
            if (values[1] != null)
            {
                assignmentType = (AssignmentTypeEnum)values[1];
            }
            if (values.Length > 2)
            {
                if (values[2] != null)
                {
                    // A selected row of any other type, including DependencyProperty.UnsetValue,
                    // becomes null here through the as-cast.
                    selectedRow = values[2] as DomainObjectModelViewBase;
                }
            }

            Visibility returnValue;

            // true means the assign button is asking and false means the unassign button is
            // asking.
            bool isAssignment = (bool)parameter;
            bool isThermostatDevice = (bool)values[3];
            bool isAreaIncludedInControlAreas = (bool)values[4];
            // Sets the base result. The unassign button always starts collapsed. The assign button
            // starts visible only when the selection is an area, and for thermostat devices the
            // area must also be a leaf.
            if (isThermostatDevice)
            {
                returnValue = selectedAreaModelView != null && isAssignment && selectedAreaModelView.IsLeaf ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                returnValue = selectedAreaModelView != null && isAssignment ? Visibility.Visible : Visibility.Collapsed;
            }

            if (assignmentType == AssignmentTypeEnum.FixtureAssignment && selectedAreaModelView != null)
            {
                // For an integration port row on a leaf area, visibility depends on whether one of
                // the port's area associations already points at this area. If one does, assign is
                // collapsed and unassign is visible. If none does, the result is reversed.
                if (selectedRow is IntegrationPortModelView ipMV && selectedAreaModelView.IsLeaf)
                {
                    if (isAssignment)
                    {
                        returnValue = ipMV.IntegrationPortAreaAssociationModelViewCollection.Any(p => p.AreaModelViewAssignedTo == selectedAreaModelView)
                                        ? Visibility.Collapsed
                                        : Visibility.Visible;
                    }
                    else
                    {
                        returnValue = !ipMV.IntegrationPortAreaAssociationModelViewCollection.Any(p => p.AreaModelViewAssignedTo == selectedAreaModelView)
                                        ? Visibility.Collapsed
                                        : Visibility.Visible;
                    }
                }
            }
            else if (selectedAreaModelView == null)
            {
                // Every rule in this branch tests membership against the enclosing area's
                // collections, not against the selected item's own.
                AreaModelView parentAreaModelView = GetParentAreaModelView(selectedModelView);
                // For ganged, chroma, control-zone and switch-leg fixture kinds, the selected item
                // is checked as a switch leg, then as an emitter, then as a zone. Only the first
                // type that matches is used.
                if (assignmentType == AssignmentTypeEnum.GangedLEDControllerAssignment ||
                    assignmentType == AssignmentTypeEnum.GangedSwitchLegAssignment ||
                    assignmentType == AssignmentTypeEnum.ChromaZoneAssignment ||
                    assignmentType == AssignmentTypeEnum.ControlZoneAssignment ||
                    assignmentType == AssignmentTypeEnum.SwitchLegFixtureAssignment)
                {
                    var switchLegModelView = values[0] as SwitchLegModelView;
                    var emitterModelView = values[0] as EmitterModelView;
                    var zoneModelView = values[0] as ZoneModelView;
                    // A switch leg counts as belonging to the area if either the switch leg itself
                    // or its associated zone is in the area's assignable items.
                    if (switchLegModelView != null && (parentAreaModelView.AssignableItemsCollection.Contains(switchLegModelView.AssociatedZone)
                        || parentAreaModelView.AssignableItemsCollection.Contains(switchLegModelView)))
                    {
                        // Assign shows only while the switch leg has no zonable controller.
                        // Unassign needs a controller and
                        // IsSwitchLegAssignedToZonableControllerNotToLink to be true. Otherwise
                        // the collapsed base result stays.
                        if ((isAssignment && switchLegModelView.ZonableControllerModelView == null) || (!isAssignment && switchLegModelView.ZonableControllerModelView != null && switchLegModelView.IsSwitchLegAssignedToZonableControllerNotToLink()))
                            returnValue = Visibility.Visible;
                    }
                    else if (emitterModelView != null && (parentAreaModelView.AssignableItemsCollection.Contains(emitterModelView.AssociatedZone)
                        || parentAreaModelView.AssignableItemsCollection.Contains(emitterModelView)))
                    {
                        // Emitters follow the same pattern using EmitterControllerModelView, with
                        // no extra link check on unassign.
                        if ((isAssignment && emitterModelView.EmitterControllerModelView == null) || (!isAssignment && emitterModelView.EmitterControllerModelView != null))
                            returnValue = Visibility.Visible;
                    }
                    else if (zoneModelView != null && parentAreaModelView.AssignableItemsCollection.Contains(zoneModelView))
                    {
                        if(zoneModelView is ChromaZoneModelView chromaZone)
                        {
                            // A chroma zone whose emitter collection is null or empty keeps the
                            // collapsed base result for both buttons.
                            if (chromaZone.AssignableEmitterModelViewCollection != null && chromaZone.AssignableEmitterModelViewCollection.Any() &&
                                ((isAssignment && chromaZone.AssignableEmitterModelViewCollection.Any(e => e.EmitterControllerModelView == null)) || // FOR ASSIGN: WE SHOW BUTTON IF AT LEAST ONE EMITTER IN THE ZONE IS UNASSIGNED
                                (!isAssignment && chromaZone.AssignableEmitterModelViewCollection.Any(e => e.EmitterControllerModelView != null))))               // FOR UNASSIGN: WE SHOW BUTTON IF ONE OR MORE ASSIGNED EMITTER IN THE ZONE
                                returnValue = Visibility.Visible;
                        }
                        else
                        {
                            // A null filtered switch-leg collection leaves both buttons collapsed,
                            // whatever the assignable collection holds.
                            if (zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null &&
                               ((isAssignment && zoneModelView.AreAllFilteredSwitchLegAssignedToZonableController() == false) || // FOR ASSIGN: WE SHOW BUTTON IF AT LEAST ONE SWITCHLEG IN THE ZONE IS UNASSIGNED
                               (!isAssignment && zoneModelView.AreAllFilteredSwitchLegAssignedToZonableController() == true && zoneModelView.AssignableSwitchLegModelViewCollection != null && zoneModelView.AssignableSwitchLegModelViewCollection.Any(swl => swl.IsSwitchLegAssignedToZonableControllerNotToLink())))) // FOR UNASSIGN: WE SHOW BUTTON IF ALL SWITCHLEG IN THE ZONE ARE ASSIGNED AND ATLEAST ONE IS NOT NOT-TO-LINK TYPE
                                returnValue = Visibility.Visible;
                        }
                    }
                }
                else if (!(isAssignment ^ parentAreaModelView.FilteredAssignableObjectCollection.Contains(selectedModelView)))
                {
                    // Reached for any other assignment kind. The test is true when isAssignment
                    // equals the membership test. So assign shows when the item is in
                    // FilteredAssignableObjectCollection, and unassign shows when it is not.
                    returnValue = Visibility.Visible;
                }
                // For area and model-area partition kinds, assign is also shown when the item is
                // in the filtered assignable collection. This holds even when a ganged or zone
                // rule above left it collapsed.
                if ((assignmentType == AssignmentTypeEnum.AreaPartitionAssignment || assignmentType == AssignmentTypeEnum.ModelAreaPartitionAssignment) && isAssignment)
                {
                    if (parentAreaModelView.FilteredAssignableObjectCollection.Contains(selectedModelView) || selectedAreaModelView != null)
                    {
                        returnValue = Visibility.Visible;
                        isVisibilityChanged = true;
                    }
                }
            }
            var connection = selectedRow as SensorConnectionModelViewBase;
            // Only sensor connections with a DomainModelView are affected. Under area partition
            // assignment, their assign button is collapsed while HasAssignMoreSensorLimitExceed is
            // false.
            if (connection != null && connection.DomainModelView != null && isAssignment && assignmentType == AssignmentTypeEnum.AreaPartitionAssignment && connection.HasAssignMoreSensorLimitExceed == false)
            {
                returnValue = Visibility.Collapsed;
            }
            // When the area is already included in control areas, assign is collapsed for every
            // kind except the two partition kinds. It also stays visible when the partition rule
            // above has just shown it.
            if (isAssignment == true && isAreaIncludedInControlAreas == true && isVisibilityChanged==false && assignmentType != AssignmentTypeEnum.AreaPartitionAssignment && assignmentType != AssignmentTypeEnum.ModelAreaPartitionAssignment)
            {
                returnValue = Visibility.Collapsed;
            }

            // A shade group with a sensor row overrides all earlier rules. For example, if the
            // sensor already appears in one of the group's associations, assign is collapsed and
            // unassign is visible.
            if (selectedModelView is ShadeGroupModelView && selectedRow is SensorBaseModelView)
            {
                bool associated = ((ShadeGroupModelView)selectedModelView).ShadeGroupSensorAssociationModelViewCollection.Any(shadeGroupSensorAssociationModelView => shadeGroupSensorAssociationModelView.SensorAssignedTo == (SensorBaseModelView)selectedRow);
                if (associated && isAssignment ||
                    !associated && !isAssignment)
                    returnValue = Visibility.Collapsed;
                else
                    returnValue = Visibility.Visible;
            }
            // Applies only to assign on a thermostat zone control whose parent device has
            // IsPalladiomThermostat set, and only when the row is a switch leg controller.
            if (isAssignment == true && selectedModelView is HVACZoneControlUIModelView && ((HVACZoneControlUIModelView)selectedModelView).ParentControlStationDevice.IsPalladiomThermostat == true && selectedRow is SwitchLegControllerModelView)
            {
                SwitchLegControllerModelView switchLegControllerModelView = (SwitchLegControllerModelView)selectedRow;
                var switchThirdPartyDevice = switchLegControllerModelView.DeviceModelView as ThirdPartyDeviceModelView;
                var switchAssociatedZoneHVACZone = switchLegControllerModelView.AssociatedZone as HVACZoneModelView;
                // Collapses assign only when the row's device is a third-party device, its
                // associated zone is an HVAC zone, and that zone reports it cannot be assigned on
                // this zone control.
                if (switchThirdPartyDevice != null && switchAssociatedZoneHVACZone != null && switchAssociatedZoneHVACZone.CanBeAssignedOnDevice(((ZoneControlUIModelView)selectedModelView)) == false)
                {
                    returnValue = Visibility.Collapsed;
                }
            }
            // Runs last, so for button group and sensor rows on a leaf area it overrides the
            // control-areas collapse and every earlier rule.
            if (assignmentType == AssignmentTypeEnum.FixtureAssignment && selectedAreaModelView != null && selectedAreaModelView.IsLeaf)
            {
                if (selectedRow is ButtonGroupModelView && ((ButtonGroupModelView)selectedRow) != null)
                {
                    if (isAssignment)
                    {
                        // For example, if the area's Area is already in the button group's
                        // ControlAreasCollection, assign is collapsed and unassign is visible. If
                        // it is absent, the result is reversed.
                        returnValue = ((ButtonGroupModelView)selectedRow).ControlAreasCollection.Any(ca => ca == selectedAreaModelView.Area) ? Visibility.Collapsed : Visibility.Visible;
                    }
                    else
                    {
                        returnValue = ((ButtonGroupModelView)selectedRow).ControlAreasCollection.Any(ca => ca == selectedAreaModelView.Area) ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
                else if (selectedRow is SensorModelView && ((SensorModelView)selectedRow) != null)
                {
                    if (isAssignment)
                    {
                        // Sensors use the same test against RemoteAreasCollection instead of
                        // control areas.
                        returnValue = ((SensorModelView)selectedRow).RemoteAreasCollection.Any(ra => ra == selectedAreaModelView.Area) ? Visibility.Collapsed : Visibility.Visible;
                    }
                    else
                    {
                        returnValue = ((SensorModelView)selectedRow).RemoteAreasCollection.Any(ra => ra == selectedAreaModelView.Area) ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }
            return returnValue;
        }

        public Object[] ConvertBack(Object value, System.Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Visibility cannot be turned back into the five source values, so the reverse
            // direction always throws.
            throw new NotSupportedException();
        }
    }
}
