/*
 * Builds the HVAC text for an area node, choosing between two binding layouts by the number of
 * values supplied. The six-value layout shows one relative set point. The longer layout combines
 * first and second set points, a single set point, preset state and schedule state into text such
 * as "<first> / <second>, <schedule>". The temperature unit is always the last value. Any unset
 * binding, a non-HVAC row or a zero zone count yields an empty string.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


#nullable enable
namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
  public class AreaNodeHvacSetPointsConverter : IMultiValueConverter
  {
    private IBelridorI18NReaderInstance I18Manager = BelridorI18NReader.GetReader().GetInstance();

    public object Convert(
      object[] values,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      // The scan covers every value, because either layout may still hold an unresolved binding.
      bool hasUnsetValue = false;
      for (int index = 0; index < values.Length; ++index)
      {
        if (values[index] == DependencyProperty.UnsetValue)
        {
          hasUnsetValue = true;
          break;
        }
      }
      if (hasUnsetValue)
        return string.Empty;
      string displayString = string.Empty;
      AreaModelView areaModelView = (AreaModelView) values[0];
      AssignObjectType assignObjectType = (AssignObjectType) values[1];
      if (assignObjectType == AssignObjectType.HVAC)
      {
        TemperatureUnitType temperatureUnit = (TemperatureUnitType) values[values.Length - 1];
        // The layout is: area, type, set point display object, varying flag, zone count, unit.
        // Text appears only when the zone count is above zero.
        if (values.Length == 6)
        {
          ParameterValueDisplayObject? setPointDisplayObject = values[2] as ParameterValueDisplayObject;
          bool isVarying = (bool) values[3];
          if ((int) values[4] > 0)
          {
            if (isVarying)
              displayString = this.I18Manager.GetString(I18NStringKey.I18NTXT_VARYING, (CultureInfo) null);
            else
              displayString = setPointDisplayObject != null ? TemperatureConverter.GetRelativeTemperature(temperatureUnit, setPointDisplayObject.DisplayValue).ToString() + temperatureUnit.Notation() : string.Empty;
          }
        }
        else
        {
          // The extended layout reads indices 2 to 13 and the unit last, so it needs at least 15
          // values.
          int? firstSetPoint = (int?) values[2];
          bool isFirstSetPointVarying = (bool) values[3];
          int? secondSetPoint = (int?) values[4];
          bool isSecondSetPointVarying = (bool) values[5];
          int zoneCount = (int) values[6];
          ParameterValueDisplayObject scheduleStateDisplayObject = (ParameterValueDisplayObject) values[7];
          bool isScheduleStateVarying = (bool) values[8];
          bool? hasSetPoints = (bool?) values[9];
          bool isPresetVarying = (bool) values[10];
          bool? isSingleSetPoint = (bool?) values[12];
          int? singleSetPoint = (int?) values[13];
          bool hasSingleSetPointZones = areaModelView != null && areaModelView.DescendantActiveSingleSetPointHvacZoneCount > 0;
          // The area counts as mixed when some, but not all, of its active HVAC zones are
          // single-set-point. A mixed area gets no HVAC text.
          bool hasMixedSetPointZones = hasSingleSetPointZones && areaModelView!.DescendantActiveHvacZoneObjectCount != areaModelView.DescendantActiveSingleSetPointHvacZoneCount;
          if (zoneCount > 0 && !hasMixedSetPointZones)
          {
            // When everything that feeds the text varies, one varying word replaces the whole
            // string. It returns early, so no schedule suffix is added.
            if (isPresetVarying && isScheduleStateVarying || !isPresetVarying && isSecondSetPointVarying && isFirstSetPointVarying && isScheduleStateVarying)
            {
              displayString = this.I18Manager.GetString(I18NStringKey.I18NTXT_VARYING, (CultureInfo) null);
              return displayString;
            }
            // `|` binds tighter than `||`. A varying preset or a missing single-set-point flag or
            // value gives the varying text.
            if (isPresetVarying | !isSingleSetPoint.HasValue || !singleSetPoint.HasValue)
              displayString = this.I18Manager.GetString(I18NStringKey.I18NTXT_VARYING, (CultureInfo) null);
            else if ((PresetModelView) values[11] != null)
            {
              bool usesSingleSetPoint = false;
              // Mixed areas were excluded above, so a positive count here means every active HVAC
              // zone beneath the area is single-set-point.
              if (areaModelView!.DescendantActiveSingleSetPointHvacZoneCount > 0)
                usesSingleSetPoint = true;
              if (usesSingleSetPoint && isSingleSetPoint.GetValueOrDefault())
                displayString = values[13] == null ? string.Empty : PresetAssignment.GetTargetSetPointInTemperatureUnit((object) singleSetPoint).ToString() + temperatureUnit.Notation();
              else if (hasSetPoints.HasValue && hasSetPoints.Value)
              {
                // If the first set point varies, the part before the slash is the varying text.
                // Single-set-point areas drop the first value entirely and show only the second.
                displayString = isFirstSetPointVarying ? this.I18Manager.GetString(I18NStringKey.I18NTXT_VARYING, (CultureInfo) null) + " / " : (!usesSingleSetPoint ? PresetAssignment.GetTargetSetPointInTemperatureUnit((object) firstSetPoint).ToString() + temperatureUnit.Notation() + " / " : string.Empty);
                displayString += isSecondSetPointVarying ? this.I18Manager.GetString(I18NStringKey.I18NTXT_VARYING, (CultureInfo) null) : PresetAssignment.GetTargetSetPointInTemperatureUnit((object) secondSetPoint).ToString() + temperatureUnit.Notation();
              }
              else
                displayString = this.I18Manager.GetString(I18NStringKey.I18NTXT_NONE, (CultureInfo) null);
            }
            // The schedule state is always appended, varying or not, as long as the early return
            // above was not taken.
            if (isScheduleStateVarying)
            {
              displayString += this.GetCommaDelimitedString(displayString, this.I18Manager.GetString(I18NStringKey.I18NTXT_VARYING, (CultureInfo) null));
            }
            else
            {
              // A DisplayValue of byte.MaxValue appends nothing. Any other value is shown as the
              // localized HvacScheduleState name.
              string commaDelimitedString = scheduleStateDisplayObject == null || scheduleStateDisplayObject.DisplayValue == byte.MaxValue ? string.Empty : this.GetCommaDelimitedString(displayString, BelridorEnum.GetValueString((Enum) (HvacScheduleState) scheduleStateDisplayObject.DisplayValue, (CultureInfo) null));
              displayString += commaDelimitedString;
            }
          }
        }
      }
      return displayString;
    }

    private string GetCommaDelimitedString(string displayString, string stringToAppend)
    {
      // The result is added by the caller. For example, an empty prefix with "Varying" gives
      // "Varying", while a non-empty prefix gets ", Varying" appended.
      return string.IsNullOrEmpty(displayString) ? stringToAppend : ", " + stringToAppend;
    }

    public object[] ConvertBack(
      object value,
      Type[] targetTypes,
      object parameter,
      CultureInfo culture)
    {
      // The converter is display only; a single DoNothing leaves every source untouched.
      return new object[1]{ Binding.DoNothing };
    }
  }
}
