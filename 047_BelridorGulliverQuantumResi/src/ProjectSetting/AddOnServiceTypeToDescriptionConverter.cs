/*
 * Builds the display text for an add-on service type: its enum value string, followed in
 * parentheses by the model number base of the matching service info when one exists. Null gives an
 * empty string.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    [ValueConversion(typeof(Enum), typeof(string))]
    class AddOnServiceTypeToDescriptionConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string addOnServiceTypeDescription = string.Empty;
            if (value != null)
            {
                // This is a direct cast, so the bound value must be an AddOnServiceType; any other
                // type throws.
                AddOnServiceType addOnServiceType = (AddOnServiceType)value;
                addOnServiceTypeDescription = BelridorEnum.GetValueString(addOnServiceType);
                AddOnServiceInfo serviceInfo = AddOnServiceInfo.GetAllServiceInfos.FirstOrDefault(serviceInfo => serviceInfo.AddOnServiceType == addOnServiceType);
                if (serviceInfo != null)
                {
                    // For example, a value string "Service" with model base "ABC" gives "Service
                    // (ABC)"; with no matching info the bare value string is kept.
                    addOnServiceTypeDescription = addOnServiceTypeDescription + " (" + serviceInfo.ModelInfo.BelridorModelNumberBase + ")";
                }
            }
            
            return addOnServiceTypeDescription;
        }
        public virtual object ConvertBack(object value, Type targetType, 
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
