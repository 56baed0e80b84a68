/*
 * Turns a SystemTypes or FamilyType value into display text, using the localized string tied to
 * the enum member.
 */
using System;
using System.Text;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    [ValueConversion(typeof(Enum), typeof(string))]

    class SystemAndFamilyTypeToDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is SystemTypes)
            {
                // The WallCommunicationsProcessor system type and the WallMountProcessor family
                // type share one localized label from VisualIdManager.
                if ((SystemTypes)value == SystemTypes.WallCommunicationsProcessor)
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.RadioRa3_Label_CommercialWPM);
                }
                // Other members are looked up through their I18NInformationAttribute for the given
                // culture.
                return BelridorEnum.GetValueString((Enum)value, typeof(I18NInformationAttribute), culture);
            }
            else if (value is FamilyType)
            {
                if ((FamilyType)value == FamilyType.WallMountProcessor)
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.RadioRa3_Label_CommercialWPM);
                }
                return BelridorEnum.GetValueString((Enum)value, typeof(I18NInformationAttribute), culture);
            }
            // Any other value, including null, yields an empty string.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
