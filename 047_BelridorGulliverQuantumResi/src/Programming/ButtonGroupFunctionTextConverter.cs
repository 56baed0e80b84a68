/*
 * Produces the label shown for a keypad button group from a two-value binding: the device's
 * read-only collection of button groups and the group being labelled. Graphical keypads number
 * their groups by position, and the last of several groups gets its own string. Other control
 * stations with more than one group get a primary or secondary label that depends on their device
 * type. A lone group is always labelled primary. Every label is a localized string fetched by key
 * from VisualIdManager, and the converter works in one direction only.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// ButtonGroup with higher button count will be shown with button tag value. e.g 1,2 and Others if the button count is more than 2.
    /// </summary>
    class ButtonGroupFunctionTextConverter : IMultiValueConverter
	{
       
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Stays null, and null is returned, when the inputs are missing or unset, or when the
            // group is null or deleted.
            object buttonGroupTextCollection = null;

            // Both bindings must have resolved; if either is still DependencyProperty.UnsetValue,
            // no label is produced.
            if (values.Length == 2 && (values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue))
            {
                // values[0] is cast directly, so it must be a ReadOnlyCollection of
                // ButtonGroupModelView; values[1] is only tried with as.
                ReadOnlyCollection<ButtonGroupModelView> buttonGroupModelViewCollection = (ReadOnlyCollection<ButtonGroupModelView>)values[0];

                ButtonGroupModelView buttonGroup = values[1] as ButtonGroupModelView;

                if (buttonGroup != null && !buttonGroup.IsDeleted)
                {
                    // The parent is cast to DeviceModelViewBase and its family is compared with
                    // the graphical keypad family. Graphical keypads are labelled by position
                    // rather than by device type.
                    if (((DeviceModelViewBase)buttonGroup.ParentModelView).DeviceFamilyType == QsGraphicalKeypadDeviceInfo.DeviceInfo.DeviceFamilyType)
                    {
                        if (buttonGroupModelViewCollection.Count == 1)
                        {
                            buttonGroupTextCollection = VisualIdManager.GetManager().GetString(ModelViewsI18NStringKeys.QGKP_PRIMARY);
                        }
                        else
                        {
                            // Every group but the last gets the duplicate string formatted with
                            // its one-based position. With three groups, index 0 gets 1, index 1
                            // gets 2, and index 2 falls to the else branch. A group not found in
                            // the collection gives IndexOf -1, which also passes this test and is
                            // formatted with 0.
                            if (buttonGroupModelViewCollection.IndexOf(buttonGroup) < (buttonGroupModelViewCollection.Count - 1))
                            {
                                buttonGroupTextCollection = VisualIdManager.GetManager().GetString(ModelViewsI18NStringKeys.QGKP_PRIMARY_DUPLICATE, buttonGroupModelViewCollection.IndexOf(buttonGroup) + 1);
                            }
                            else
                            {
                                // The last of several groups takes the string for key
                                // QGKP_PRIMARY_DULICATE_YELLOW, with no position argument.
                                buttonGroupTextCollection = VisualIdManager.GetManager().GetString(ModelViewsI18NStringKeys.QGKP_PRIMARY_DULICATE_YELLOW);
                            }
                        }
                    }
                    else if (buttonGroupModelViewCollection.Count > 1)
                    {
                        // Devices other than graphical keypads that have two or more groups are
                        // named by position and control station type.
                        buttonGroupTextCollection = GetButtonGroupNameBasedOnOrientation(buttonGroupModelViewCollection, buttonGroup);
                    }
                    else
                    {
                        buttonGroupTextCollection = VisualIdManager.GetManager().GetString(ModelViewsI18NStringKeys.QGKP_PRIMARY);
                    }
                }
            }

            return buttonGroupTextCollection;
        }
        /// <summary>
        /// Only index 0 counts as first; any other index, including -1 for a group not in the
        /// collection, is labelled second. The parent must be a ControlStationDeviceModelView,
        /// because the as-cast result is dereferenced without a check.
        /// </summary>
        private object GetButtonGroupNameBasedOnOrientation(ReadOnlyCollection<ButtonGroupModelView> buttonGroupModelViewCollection, ButtonGroupModelView buttonGroup)
        {
            string buttonGroupTextCollection = string.Empty;
            ControlStationDeviceModelView controlStationDeviceModelView = ((DomainObjectModelViewBase)buttonGroup).ParentModelView as ControlStationDeviceModelView;
            if (buttonGroupModelViewCollection.IndexOf(buttonGroup) == 0)
            {
                buttonGroupTextCollection = GetFirstButtonGroupOrientation(controlStationDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType);

            }
            else
            {
                buttonGroupTextCollection = GetSecondButtonGroupOrientation(controlStationDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType);
            }
            return buttonGroupTextCollection;
        }
        /// <summary>
        /// Tabletop GrafikEye stations get the GRAFIK_PRIMARY string; every other control station
        /// type gets QGKP_PRIMARY_BUTTON_GROUP.
        /// </summary>
        private string GetFirstButtonGroupOrientation(ControlStationDeviceType controlStationDeviceType)
        {
            string buttonGroupOrientation = string.Empty;
            if (controlStationDeviceType == ControlStationDeviceType.SeeTouchTabletopGrafikEye)
            {
                buttonGroupOrientation = VisualIdManager.GetManager().GetString(ModelViewsI18NStringKeys.GRAFIK_PRIMARY);
            }
            else
            {
                buttonGroupOrientation = VisualIdManager.GetManager().GetString(ModelViewsI18NStringKeys.QGKP_PRIMARY_BUTTON_GROUP);
            }
            return buttonGroupOrientation;
        }
        /// <summary>
        /// Mirrors GetFirstButtonGroupOrientation for groups after the first, choosing
        /// GRAFIK_SECONDARY or QGKP_SECONDARY.
        /// </summary>
        private string GetSecondButtonGroupOrientation(ControlStationDeviceType controlStationDeviceType)
        {
            string buttonGroupOrientation = string.Empty;
            if (controlStationDeviceType == ControlStationDeviceType.SeeTouchTabletopGrafikEye)
            {
                buttonGroupOrientation = VisualIdManager.GetManager().GetString(ModelViewsI18NStringKeys.GRAFIK_SECONDARY);
            }
            else
            {
                buttonGroupOrientation = VisualIdManager.GetManager().GetString(ModelViewsI18NStringKeys.QGKP_SECONDARY);
            }
            return buttonGroupOrientation;
        }

        /// <summary>
        /// Labels cannot be turned back into button groups, so any attempt throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
	}
}
