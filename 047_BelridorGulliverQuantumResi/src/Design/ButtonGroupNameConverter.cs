/*
 * Converts a button group, or a control-station device, into the label shown for it. For a device
 * the label is its gang position plus one. For a button group it is either a plain 1-based number
 * or a localized string that combines the gang number with an orientation word.
 */
using System;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Design
{

    public class ButtonGroupNameConverter : IValueConverter
    {

        /// <summary>
        /// The localized string reader is taken once, when the converter is created, and reused for
        /// every conversion.
        /// </summary>
        private IBelridorI18NReaderInstance i18NManager = BelridorI18NReader.GetReader().GetInstance();
        
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value is ButtonGroupModelView)
            {
                var btnModelView = value as ButtonGroupModelView;
                DeviceModelViewBase deviceModelView = (btnModelView as DomainObjectModelViewBase).ParentModelView as DeviceModelViewBase;
                // A device group with only one button group skips the loop and gets label 1.
                int buttonGroupNumber = 1;
                var buttonGroupCollection = ((DomainObjectModelViewBase)deviceModelView).ParentModelView as DeviceGroupModelViewBase;
               
                if (buttonGroupCollection.AllButtonGroupCollection.Count() > 1)
                {
                    int buttonNo = 1;
                    var cSDeviceModelView = deviceModelView as ControlStationDeviceModelView;
                    if (cSDeviceModelView != null)
                        buttonGroupNumber = cSDeviceModelView.GangPosition + 1;
                    foreach (var item in buttonGroupCollection.AllButtonGroupCollection)
                    {
                        var buttonGroup = (ButtonGroupModelView)item;
                        // Non-SeeTouch control stations skip every group except the one being
                        // converted. For that group, a device with no IR button and more than one
                        // child group gets an orientation label.
                        if (cSDeviceModelView != null && cSDeviceModelView.DeviceFamilyType != DeviceFamily.SeeTouch)
                        {
                            if (btnModelView.Equals(buttonGroup) && (cSDeviceModelView.FamilyCategoryModelInfoList[0].HasIRButton == false && cSDeviceModelView.ChildButtonGroupModelViewCollection.Count() > 1))
                            {
                                // The position is taken within the device's own child groups, not
                                // the whole device group. For example, the second child at
                                // GangPosition 0 becomes the gang-1 label with the second
                                // orientation word.
                                buttonNo = cSDeviceModelView.ChildButtonGroupModelViewCollection.IndexOf(btnModelView) + 1;
                                switch (buttonNo)
                                {
                                    case 1:
                                        return string.Format(i18NManager.GetString(I18NStringKey.ButtonGroupNumberAndOrientation), buttonGroupNumber, GetFirstButtonGroupOrientation(cSDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType));
                                    case 2:
                                        return string.Format(i18NManager.GetString(I18NStringKey.ButtonGroupNumberAndOrientation), buttonGroupNumber, GetSecondButtonGroupOrientation(cSDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType));
                                    default:
                                        // A third or later child group gets the bare gang number,
                                        // as an int rather than a string.
                                        return buttonGroupNumber;
                                }
                            }
                            continue;
                        }
                        else
                        {
                            // Non-control-station devices and SeeTouch devices are numbered by
                            // their position across the whole device group. With groups [G1, G2,
                            // G3] and value G2, this returns 2.
                            if (btnModelView.Equals(buttonGroup))
                            {
                                return buttonNo;
                            }
                            buttonNo++;
                        }
                    }
                }
                // Reached when the loop finds no label, for example on a control station that has
                // an IR button. It returns the gang number.
                return buttonGroupNumber;
            }
            else
            {
                // Anything that is not a button group is treated as a control-station device, and
                // its gang position plus one is returned.
                return (value as ControlStationDeviceModelView).GangPosition + 1;
            }

        }
        /// <summary>
        /// Picks the orientation word for a device's first button group. PICO devices get their own
        /// string, and all other types share the IR button group string.
        /// </summary>
        private string GetFirstButtonGroupOrientation(ControlStationDeviceType controlStationDeviceType)
        {
            string buttonGroupNumber = string.Empty;
            if (controlStationDeviceType == ControlStationDeviceType.Pico) //PICO ETCH is reversed with respect to UP DOWN
            {
                buttonGroupNumber =
                    i18NManager.GetString(I18NStringKey.PICOButtonGroup);
            }
            else
            {
                buttonGroupNumber =
                    i18NManager.GetString(I18NStringKey.IRButtonGroup);
            }
            return buttonGroupNumber;
        }
        private string GetSecondButtonGroupOrientation(ControlStationDeviceType controlStationDeviceType)
        {
            string buttonGroupNumber = string.Empty;
            if (controlStationDeviceType == ControlStationDeviceType.Pico) //PICO ETCH is reversed with respect to UP DOWN
            {
                // Unlike the other lookups, this PICO string comes from VisualIdManager rather
                // than the cached i18N reader.
                buttonGroupNumber = Infrastructure.I18N.VisualIdManager.GetManager().GetString(I18NStringKey.PICOSecondButtonGroup);
            }
            else
            {
                buttonGroupNumber =
                    i18NManager.GetString(I18NStringKey.ButtonGroup);
            }
            return buttonGroupNumber;
        }
        /// <summary>
        /// One-way converter: labels cannot be turned back into model views.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
