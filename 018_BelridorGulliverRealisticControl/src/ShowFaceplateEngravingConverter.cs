/*
 * Decides, from a multi-binding, whether faceplate engraving is shown for a control station. The
 * first value must be the control station list box and the third the faceplate system. The second
 * value is only checked for being unset. The result starts at true and is turned off by a
 * faceplate system that never shows engraving, by a button kit appearance, or by a family type
 * that does not support engraving. A null result means the inputs were incomplete or the list box
 * was empty.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;

    [ValueConversion(typeof(object[]), typeof(bool))]
    public class ShowFaceplateEngravingConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool? showEngraving = null;

            // Fewer than three values, or any of the first three still unset, leaves the result
            // null.
            if (values.Length > 2
                && values[0] != DependencyProperty.UnsetValue
                && values[1] != DependencyProperty.UnsetValue
                && values[2] != DependencyProperty.UnsetValue)
            {
                showEngraving = true;

                var controlStationListBox = (RealisticControlStationListBox)values[0];
                var faceplateSystem = (FaceplateSystem)values[2];

                IDeviceModel device = null;
                if (controlStationListBox.Items.Count == 0)
                {
                    return null;
                }

                if (controlStationListBox.Items.Count != 0)
                {
                    // Only the first item decides the device checks; if it is not an IDeviceModel,
                    // only the faceplate system check applies.
                    device = controlStationListBox.Items[0] as IDeviceModel;
                }

                if (faceplateSystem is FaceplateSystem.BelridorClassicNonDecoIns3G or FaceplateSystem.BelridorClassicIns3G or FaceplateSystem.DecoraInsAddOn or FaceplateSystem.DecoraInsClassic or FaceplateSystem.DecoraInsClassicSplit)
                {
                    showEngraving = false;
                }

                if (device is not null)
                {
                    if (showEngraving == true)
                    {
                        // This check runs only while engraving is still on, and it returns at
                        // once, so the family check below is skipped for button kits.
                        if (InfoObjects.ModelInfo.ModelAppearanceType.seeTouchWallButtonKits.ButtonKit.Equals(device.ModelAppearance))
                        {
                            showEngraving = false;
                            return showEngraving;
                        }
                    }

                    // Only the first family category entry is consulted, and an empty or missing
                    // list leaves the earlier result in place.
                    if (device.ModelInfo?.FamilyCategoryInfoList.Any() == true && !device.ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsFaceplateEngravingSupported())
                    {
                        showEngraving = false;
                    }
                }
            }

            return showEngraving;
        }

        /// <summary>
        /// The converter works in one direction only; binding back through it throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
