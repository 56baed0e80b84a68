/*
 * Builds a CustomKeypadButtonTypeInfo that lists which button actions a keypad component may use.
 * A multi-binding supplies the device-like object in slot 0 and a component number in slot 1.
 * Every result starts with None and Tap. A control-station model view then adjusts that list by
 * device type, while other model-info sources always add Hold and DoubleTapHold. Convert always
 * returns an info object, even when its inputs are missing, so the binding target never receives
 * null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
    public class ComponentNumberToAvaliableOptionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Holds the binding system's disconnected-item sentinel, read once; it stays null if the
        /// non-public field cannot be found.
        /// </summary>
        private static object disconnectedItem;
        static ComponentNumberToAvaliableOptionConverter()
        {
            // Reads a non-public static field of BindingExpressionBase through reflection, because
            // WPF does not expose that sentinel publicly.
            FieldInfo fi = typeof(BindingExpressionBase).GetField("DisconnectedItem", BindingFlags.NonPublic | BindingFlags.Static);
            if (fi != null)
            {
                disconnectedItem = fi.GetValue(null);
            }
        }

        #region IMultiValueConverter Members

        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {

            CustomKeypadButtonTypeInfo obj = new CustomKeypadButtonTypeInfo();
            // Slot 0 is also checked against the disconnected sentinel, which WPF supplies when a
            // container's item has left its collection. If any check fails, an empty info object
            // is returned.
            if (value[0] != null && value[0] != DependencyProperty.UnsetValue && value[0] != disconnectedItem && value[1] != null && value[1] != DependencyProperty.UnsetValue)
            {
                List<CustomKeypadButtonType> availableButtonTypes = new List<CustomKeypadButtonType>();
                availableButtonTypes.Add(CustomKeypadButtonType.None);
                availableButtonTypes.Add(CustomKeypadButtonType.Tap);
                int value1 = 0;
                // A non-numeric tag leaves value1 at 0, and that 0 is still cast to a device type
                // and stored as the component number.
                int.TryParse(value[1].ToString(), out value1);

                // Only one of these casts is used to pick the button list, in the order of the
                // if-chain below; IDeviceModel is applied independently.
                ControlStationDeviceModelView csdMV = value[0] as ControlStationDeviceModelView;
                FamilyCategoryPlaceholderModelView fcplMV = value[0] as FamilyCategoryPlaceholderModelView;
                FamilyCategoryInfoModelView fcimMV = value[0] as FamilyCategoryInfoModelView;
                IDeviceModel deviceModel = value[0] as IDeviceModel;
                Belridor.Gulliver.DomainObjects.Reports.IReportItem reportItem = value[0] as Belridor.Gulliver.DomainObjects.Reports.IReportItem;

                // A device model's ModelInfo is set first; the ModelInfoStationAddButtonTypes
                // branches below can overwrite it.
                if (deviceModel != null)
                    obj.ModelInfo = deviceModel.ModelInfo;

                if (csdMV != null)
                    ControlStationAddButtonTypes(csdMV, value1, obj, availableButtonTypes);
                else if (fcplMV != null)
                    ModelInfoStationAddButtonTypes(fcplMV.ModelInfo, obj, availableButtonTypes);
                else if (fcimMV != null)
                    ModelInfoStationAddButtonTypes(fcimMV.ModelInfo, obj, availableButtonTypes);
                else if (reportItem != null)
                    ModelInfoStationAddButtonTypes(reportItem.ModelInfo, obj, availableButtonTypes);

                obj.AddAvailableButtonTypeOptions(availableButtonTypes);
                // Stored after the options are added, so consumers see the list and the component
                // number together.
                obj.CurrentComponentNumber = value1;
            }
            return obj;
        }

        /// <summary>
        /// comboTag is the parsed component number, reinterpreted as a ControlStationDeviceType.
        /// Types with no case keep None and Tap.
        /// </summary>
        private void ControlStationAddButtonTypes(ControlStationDeviceModelView csdMV, int comboTag, CustomKeypadButtonTypeInfo buttonOperationInfoObj, List<CustomKeypadButtonType> availableButtonTypes)
        {
            buttonOperationInfoObj.ParentDevice = csdMV;

            switch ((ControlStationDeviceType)comboTag)
            {
                case ControlStationDeviceType.Sc_01:
                    if (csdMV.IsQSCustomKeypad())
                    {
                        availableButtonTypes.Add(CustomKeypadButtonType.Hold);
                    }
                    break;
                case ControlStationDeviceType.Sc_81:
                    // Only these two DeviceClassType values trade Tap for Hold, giving None and
                    // Hold. Other Sc_81 stations keep None and Tap.
                    if (((int)csdMV.ControlStationDeviceInfo.DeviceClassType == 16908545 || (int)csdMV.ControlStationDeviceInfo.DeviceClassType == 17629441))
                    {
                        availableButtonTypes.Remove(CustomKeypadButtonType.Tap);
                        availableButtonTypes.Add(CustomKeypadButtonType.Hold);
                    }
                    break;
                // Both cases fall through to one body. For example, Ss_4c yields None and
                // DoubleTapHold.
                case ControlStationDeviceType.Ss_4c:
                case ControlStationDeviceType.Ss_7c:
                    availableButtonTypes.Remove(CustomKeypadButtonType.Tap);
                    availableButtonTypes.Add(CustomKeypadButtonType.DoubleTapHold);
                    break;
                case ControlStationDeviceType.Ss_7a:
                case ControlStationDeviceType.Ss_7b:
                    if (csdMV.IsQSCustomKeypad())
                    {
                        availableButtonTypes.Add(CustomKeypadButtonType.DoubleTapHold);
                    }
                    break;
            }
        }

        /// <summary>
        /// Used for placeholders, family info and report items; these always offer the full set of
        /// None, Tap, Hold and DoubleTapHold.
        /// </summary>
        private void ModelInfoStationAddButtonTypes(InfoObjects.ModelInfo.ModelInfo modelInfo, CustomKeypadButtonTypeInfo buttonOperationInfoObj, List<CustomKeypadButtonType> availableButtonTypes)
        {
            buttonOperationInfoObj.ModelInfo = modelInfo;
            availableButtonTypes.Add(CustomKeypadButtonType.Hold);
            availableButtonTypes.Add(CustomKeypadButtonType.DoubleTapHold);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
