/*
 * Builds the display-string and LoadType pairs shown as load-type choices. The single-value
 * Convert picks a path by the kind of bound value: a zone view, a bare load type, a control
 * station device, or anything else. Each path starts from the application's intensity load-type
 * list and may drop CLO for devices that can't auto-detect load type and phase control. Every path
 * ends in GetFilteredLoadTypeList, which drops OBLANIA_TDV when the product type doesn't support it.
 * The multi-value Convert makes sure a selected type appears in a given list. Both ConvertBack
 * methods throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Design.Loads
{
    /// <summary>
    /// Converter for SwitchZoneView Load Type ComboBox 
    /// </summary>
    internal class LoadTypesListConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ZoneModelView zoneModelView)
            {
                // Starting from the zone's own load type keeps the current selection in the list
                // even when it is Unknown or not an intensity type.
                var loadTypeList = GetLoadTypeListWithSelectedLoadType(zoneModelView.LoadType);
                // Only the first assigned switch leg is used to find the device. With no legs, no
                // controller, or a parent of another type, this is null and CLO stays in the list.
                var parentDevice = zoneModelView.GetAssignedSwitchLegModelViews().FirstOrDefault()?.ZonableControllerModelView?.ParentModelView as ControlStationDeviceModelView;
                if (parentDevice != null && PhaseControlHelper.IsDeviceNotSupportAutoDetectLoadTypeAndPhaseControl(parentDevice.ControlStationDeviceInfo.ModelInfo))
                {
                    loadTypeList.Remove(loadTypeList.FirstOrDefault(item => item.Value.Equals(LoadType.CLO)));
                }

                return GetFilteredLoadTypeList(loadTypeList);
            }

            // A bare LoadType keeps its selection but gets no device check, so CLO always stays
            // here.
            if (value is LoadType loadType)
            {
                var loadTypeList = GetLoadTypeListWithSelectedLoadType(loadType);

                return GetFilteredLoadTypeList(loadTypeList);
            }

            if (value is ControlStationDeviceModelView controlStationDeviceModelView)
            {
                // The list is copied before CLO is removed. The current selection is not added on
                // this path.
                IList<KeyValuePair<string, LoadType>> loadTypesWithDisplayString = new List<KeyValuePair<string, LoadType>>(ApplicationViewModel.Instance.GetIntensityLoadTypesWithDisplayString());
                if (PhaseControlHelper.IsDeviceNotSupportAutoDetectLoadTypeAndPhaseControl(controlStationDeviceModelView.ControlStationDeviceInfo.ModelInfo))
                {
                    loadTypesWithDisplayString.Remove(loadTypesWithDisplayString.FirstOrDefault(item => item.Value.Equals(LoadType.CLO)));
                }
                return GetFilteredLoadTypeList(loadTypesWithDisplayString);
            }

            // For null or any other value, the plain intensity list is returned, filtered only for
            // OBLANIA_TDV.
            return GetFilteredLoadTypeList(ApplicationViewModel.Instance.GetIntensityLoadTypesWithDisplayString());
        }
        /// <summary>
        /// Returns a fresh copy of the intensity list, with the given type put at index 0 if it
        /// would be missing. For example, [A, B] with selected X becomes [X, A, B].
        /// </summary>
        private static IList<KeyValuePair<string, LoadType>> GetLoadTypeListWithSelectedLoadType(LoadType loadType)
        {
            IList<KeyValuePair<string, LoadType>> list = new List<KeyValuePair<string, LoadType>>(ApplicationViewModel.Instance.GetIntensityLoadTypesWithDisplayString());

            if (loadType == LoadType.Unknown) //backward compatibility
            {
                // Unknown is shown with the localized not-assigned caption.
                list.Insert(0, new KeyValuePair<string, LoadType>(VisualIdManager.GetManager().GetString(I18NStringKey.IDS_VARTITLE_NOTASSIGNED), LoadType.Unknown));
            }
            else if (!(from pair in list select pair.Value).Contains(loadType))
            {
                //in case the load type in the rf step is contradictory to the one of the selected model.
                list.Insert(0, new KeyValuePair<string, LoadType>(BelridorEnum.GetValueString(loadType, TextFlavor.COMPLETE, typeof(I18NInformationAttribute), null), loadType));
            }

      
            return list;
        }

        /// <summary>
        /// Works in place and returns the same instance; only the first OBLANIA_TDV entry is removed.
        /// </summary>
        private static IList<KeyValuePair<string, LoadType>> GetFilteredLoadTypeList(IList<KeyValuePair<string, LoadType>> loadTypesWithDisplayString)
        {
            if (!GulliverConfiguration.Instance.ProductType.IsOblaniaLoadSupported())
            {
                // Remove OBLANIA_TDV if product is not FC
                if (loadTypesWithDisplayString.Any(item => item.Value == LoadType.OBLANIA_TDV))
                {
                    loadTypesWithDisplayString.Remove(loadTypesWithDisplayString.First(item => item.Value.Equals(LoadType.OBLANIA_TDV)));
                }
            }

            return loadTypesWithDisplayString;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// values needs at least two entries. A selection missing from values[0] is prepended to a
        /// copy, using its enum display text. Otherwise values[0] is returned as is.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if ((values[0] is IList<KeyValuePair<string, LoadType>>) && values[1] is LoadType)
            {
                IList<KeyValuePair<string, LoadType>> loadTypesWithDisplayString = new List<KeyValuePair<string, LoadType>>(values[0] as IList<KeyValuePair<string, LoadType>>);
                LoadType selectedLoadType = (LoadType)values[1];
                if (!loadTypesWithDisplayString.Any(kpPair => kpPair.Value.Equals(selectedLoadType)))
                {
                    loadTypesWithDisplayString.Insert(0, new KeyValuePair<string, LoadType>(BelridorEnum.GetValueString(selectedLoadType, TextFlavor.COMPLETE, typeof(I18NInformationAttribute), null), selectedLoadType));
                    return loadTypesWithDisplayString;
                }
            }
            return values[0];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
