/*
 * Produces the motor direction text for a blinds row in the assignment tree. When the count in the
 * fifth value is above zero, it shows the localized name of the bound assignment command type. It
 * shows the varying text instead when the children disagree. Unset bindings and non-blinds rows
 * give an empty string.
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
  public class AreaNodeMotorDirectionConverter : IMultiValueConverter
  {
    private IBelridorI18NReaderInstance I18Manager = BelridorI18NReader.GetReader().GetInstance();

    public object Convert(
      object[] values,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      // Returning on the first unset value keeps an unresolved binding away from the casts below.
      for (int index = 0; index < values.Length; ++index)
      {
        if (values[index] == DependencyProperty.UnsetValue)
          return string.Empty;
      }
      _ = (AreaModelView) values[0];
      if ((AssignObjectType) values[1] == AssignObjectType.Blinds)
      {
        AssignmentCommandType assignmentCommandType = (AssignmentCommandType) values[2];
        bool isVarying = (bool) values[3];
        if ((int) values[4] > 0)
        {
          if (!isVarying)
            return BelridorEnum.GetValueString((Enum) assignmentCommandType, typeof (I18NInformationAttribute), (CultureInfo) null);
          return this.I18Manager.GetString(I18NStringKey.I18NTXT_VARYING, (CultureInfo) null);
        }
      }
      return string.Empty;
    }

    public object[] ConvertBack(
      object value,
      Type[] targetTypes,
      object parameter,
      CultureInfo culture)
    {
      // Direction is display only; a single DoNothing leaves every source untouched.
      return new object[1]{ Binding.DoNothing };
    }
  }
}
