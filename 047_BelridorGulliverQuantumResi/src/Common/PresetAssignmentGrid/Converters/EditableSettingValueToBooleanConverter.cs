/*
 * Decides whether an editable-setting control in the preset assignment grid is enabled. It expects
 * values[0] to be a pair of an editable setting type and the control types it applies to, and
 * values[1] to be the row's preset assignment. The result is true only when the assignment's
 * control type is in that collection and the assignment reports the setting as available for
 * Oblania.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Common.PresetAssignmentGrid.Converters
{
    public class EditableSettingValueToBooleanConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isEnabled = false;
            // Any null or DependencyProperty.UnsetValue input leaves the result false without
            // reading the values.
            if (values.All(value => value != null && value != DependencyProperty.UnsetValue))
            {
                KeyValuePair<EditableSettingType, ICollection<ControlType>> EditableSetting = (KeyValuePair<EditableSettingType, ICollection<ControlType>>)values[0];
                PresetAssignmentModelView presetAssignmentModelView = values[1] as PresetAssignmentModelView;
                ControlType controlType = presetAssignmentModelView.AssignmentControlType;
                isEnabled = EditableSetting.Value.Contains(controlType) && presetAssignmentModelView.IsEditableSettingAvailableForOblania(EditableSetting.Key);
            }
            return isEnabled;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
