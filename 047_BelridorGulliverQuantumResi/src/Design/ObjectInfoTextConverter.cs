/*
 * Builds the label for an item in the input/output view from a fixed positional set of bound
 * values. The slots hold the object type, name, owning zone and load type, then an alternate text,
 * an area or sensor group, the product type, daylight flags and a wiring control type. It first
 * settles a load-type text, replacing it with the wiring control type for daylight items. It then
 * picks a label format by object type.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Class to convert text for input/output view.
    /// </summary>
    public class ObjectInfoTextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Convert object name and object type to display text.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[2] may be null; only the type, name and load-type slots must be present.
            if (values == null || values.Length < 4 || values[0] == null || values[1] == null ||  values[3] == null)
                return null;

            var objectInfo = string.Empty;
            var objectType = (ObjectType)values[0];
            var objectName = values[1] as string;
            var zoneModelView = values[2] as ZoneModelView;
            // Load type starts as Other and product type as Radio; these defaults stand when the
            // slots are unset, or when fewer than nine values are bound for the product type.
            var loadType = LoadType.Other;
            ProductType productType = ProductType.Radio;
            if (values.Length >= 9 && values[8] != DependencyProperty.UnsetValue)
                productType = (ProductType)values[8];
            // An unset load-type slot falls back to the zone's own load type.
            if (values[3] != DependencyProperty.UnsetValue)
                loadType = (LoadType)values[3];
            else if (zoneModelView != null)
                loadType = zoneModelView.LoadType;

            string displayOptionValueString = BelridorEnum.GetValueString(loadType, TextFlavor.UserVisible);

            bool isDaylight = false;
            // values[10] is read only when values[9] is not a bool, so the first bool of the two
            // decides the daylight flag.
            if (values.Length > 9 && values[9] is bool)
            {
                isDaylight = (bool)values[9];
            }
            else if (values.Length > 10 && values[10] is bool)
            {
                isDaylight = (bool)values[10];
            }

            if (isDaylight && values.Length > 11 && values[11] is WiringControlType)
            {
                displayOptionValueString = BelridorEnum.GetValueString((WiringControlType)values[11], TextFlavor.UserVisible);
            }

            objectInfo = objectName;
            bool isAmbientObjectInTempilkZone = false;
            // ShadeZone is the only one of these four types that skips the name-plus-load-text
            // template applied at the end.
            if (objectType == ObjectType.Zone || objectType == ObjectType.PartitionZone || objectType == ObjectType.ShadeZone || objectType == ObjectType.Room)
            {
                isAmbientObjectInTempilkZone = objectType != ObjectType.ShadeZone;

                // For a switching load, the area in values[7] is searched for a zone of the same
                // name with more than one assigned switch leg; only a match changes the load text.
                if (loadType == LoadType.Switching && values.Length > 7 && values[7] != DependencyProperty.UnsetValue)
                {
                    var areaModelView = (values[7] as AreaModelView);
                    var zoneModelViewCollection = areaModelView.ZoneModelViewCollection.Where(zoneModelView => zoneModelView.Name == objectName
                        && zoneModelView.GetAssignedSwitchLegModelViews().Count() > 1);
                    if (zoneModelViewCollection != null && zoneModelViewCollection.FirstOrDefault() != null)
                    {
                        var zoneModelViewObj = zoneModelViewCollection.FirstOrDefault();
                        if (zoneModelViewObj.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null
                            && zoneModelViewObj.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Count > 0)
                        {
                            // On QuantumResi or RadioRa3, a switching zone shows the
                            // multiple-configuration text; otherwise the first filtered switch
                            // leg's load type is shown. An empty or missing filtered list gives
                            // the multiple-configuration text in every case.
                            if (productType.IsQuantumResiOrRadioRa3() && zoneModelViewObj.LoadType == LoadType.Switching)
                            {
                                displayOptionValueString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Local_MultipleConfiguration);
                            }

                            else
                            {
                                displayOptionValueString = BelridorEnum.GetValueString(zoneModelViewObj.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection[0].LoadType, TextFlavor.UserVisible);
                            }
                        }
                        else
                        {
                            displayOptionValueString = displayOptionValueString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Local_MultipleConfiguration);
                        }
                    }
                }
            }
            else if (objectType == ObjectType.SwitchLeg || objectType == ObjectType.PhantomTapButton || objectType == ObjectType.PhantomRepeatButton)
            {
                // Without a zone, or on other products, the item falls through to the plain
                // name-plus-load-text template below.
                if (zoneModelView != null && productType.IsQuantumResiOrRadioRa3())
                {
                    objectInfo = (BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PhantomButtonIWarpRATemplate,
                        zoneModelView.Name, objectName, displayOptionValueString));
                }
                else
                    isAmbientObjectInTempilkZone = true;
            }
            else if (objectType == ObjectType.SensorGroup || objectType == ObjectType.ShadeGroupSensorAssignment)
            {
                var sensorGroup = values.Length > 7 ? values[7] as SensorGroupModelView : null;
                // A shade-group sensor group with a secondary sensor shows its own name. Otherwise
                // the text in values[6] is used, which is null when that slot is missing or not a string.
                if (sensorGroup != null && sensorGroup.ObjectType == ObjectType.ShadeGroupSensorGroup && sensorGroup.HasSecondarySensor)
                {
                    objectInfo = sensorGroup.Name;
                }
                else
                {
                    objectInfo = values.Length > 6 ? values[6] as string : null;
                }
            }

            // Runs last, so it overrides the label for zones, partition zones, rooms and the
            // fallback switch-leg case. Example: a zone named Kitchen gets the template filled
            // with Kitchen and its load text.
            if (isAmbientObjectInTempilkZone)
            {
                objectInfo = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PhantomButtonRATwoDeviceTemplate, objectName, displayOptionValueString);
            }
            return objectInfo;
        }

        /// <summary>
        /// Convert back is not supported.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

    }
}
