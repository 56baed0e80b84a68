/*
 * Turns four bound values into the DMX integration level text shown on an area node in the
 * assignment tree: the area model view, the assignment object type, a parameter display object and
 * a varying flag. Text appears only on integration-system rows whose area has active DMX
 * integration zones beneath it. Otherwise, or while any of the four bindings is still unset, the
 * result is an empty string.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

#nullable enable
namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
  public class AreaNodeDMXIntegrationLevelValueConverter : IMultiValueConverter
  {
    private IBelridorI18NReaderInstance I18Manager = BelridorI18NReader.GetReader().GetInstance();

    public object Convert(
      object[] values,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      // Only the first four values are checked, and returning early keeps an unresolved binding
      // away from the casts below.
      if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue || values[2] == DependencyProperty.UnsetValue || values[3] == DependencyProperty.UnsetValue)
        return string.Empty;
      AreaModelView areaModelView = (AreaModelView) values[0];
      AssignObjectType assignObjectType = (AssignObjectType) values[1];
      ParameterValueDisplayObject parameterValueDisplayObject = (ParameterValueDisplayObject) values[2];
      bool isVarying = (bool) values[3];
      string displayString = string.Empty;
      if (assignObjectType == AssignObjectType.IntegrationSystem && areaModelView.DescendantActiveDMXIntegrationZoneObjectCount != 0)
      {
        // Varying wins over the display object, so differing children show the varying text even
        // when the display object is null.
        if (isVarying)
          displayString = this.I18Manager.GetString(I18NStringKey.I18NTXT_VARYING, (CultureInfo) null);
        else if (parameterValueDisplayObject != null)
          displayString = parameterValueDisplayObject.DisplayString;
      }
      return displayString;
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
