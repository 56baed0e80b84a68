/*
 * Multi-value converter that turns a preference value into display text, with an optional second
 * binding value holding the preference ID to vary the wording. Enums show their description;
 * raise/lower directions, and programming models when the product-type check passes, use the
 * comment description, and a few ID-specific cases swap in localized strings. Display objects show
 * their own display string and other values use ToString. A converter parameter, when present,
 * names a localized format string that wraps the result, and only one-way conversion is supported.
 */
using Belridor.Gulliver.Infrastructure;
using System;
using System.Globalization;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore.Converters;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CommonWpfControls.Converters;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting;

public class PreferenceValuetoStringConverter : System.Windows.Data.IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // A null or unset first value gives null rather than a string.
        if (values[0] == DependencyProperty.UnsetValue || values[0] == null) return null;
        string displayValue;
        if (values[0] is Enum)
        {
            EnumToDescriptionConverter enumConverter = new EnumToDescriptionConverter();
            // This default description remains for any enum type the switch below doesn't match.
            displayValue =  enumConverter.Convert(values[0],typeof(string), string.Empty, culture)?.ToString() ?? string.Empty;
            switch (values[0])
            {
                case RaiseLowerDirection direction:
                    {
                        string comment = enumConverter.Convert(values[0], typeof(string), TextFlavor.Comment, culture)?.ToString() ?? string.Empty;
                        displayValue = comment;
                        if (direction == RaiseLowerDirection.Touch)
                        {
                            // values[1] is unboxed as PreferenceInfoType, so the second binding
                            // must supply that enum or be unset; only the touch direction gets
                            // ID-specific text, and any other ID keeps the comment text.
                            if (values.Length > 1  && values[1]!= DependencyProperty.UnsetValue)
                            { 
                                PreferenceInfoType preferenceIdType= (PreferenceInfoType)values[1];
                                displayValue= ((preferenceIdType == PreferenceInfoType.PhCDefaultSettingTouchAction) ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ti_know_falseAll) : ((preferenceIdType == PreferenceInfoType.WallTouchAction) ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ti_know_falseAllWall) : comment));
                            }
                            
                        }
                        break;
                    }
                case ProgrammingModelType type:
                    {
                        // When the product-type check fails, a programming model keeps the default
                        // description; when it passes, the comment text is used, replaced by a
                        // localized label only for MLV under the default-programming-model
                        // preference.
                        if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                        {
                            displayValue = enumConverter.Convert(values[0], typeof(string), TextFlavor.Comment, culture)?.ToString() ?? string.Empty;
                            if (values.Length > 1  && values[1] != DependencyProperty.UnsetValue && ((PreferenceInfoType)values[1])== PreferenceInfoType.DefaultProgrammingModelPreference && type==ProgrammingModelType.MLV)
                            {                                   
                                    displayValue = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PC_MLV);                                
                            }
                        }
                        break;
                    }
            }
        }
        else
        {
            if (values[0] is ParameterValueDisplayObject displayObject)
            {
                displayValue = displayObject.DisplayString;
            }
            else
            {
                displayValue = values[0].ToString();
            }
        }
        
        if (parameter != null)
        {
            // The parameter text is parsed as a string key, and the current display value is
            // passed as its format argument, with null sent as an empty string.
            I18NStringKey expectedStringKey = I18NStringKey.Parse(parameter.ToString());
            displayValue = BelridorI18NReader.GetReader().GetInstance().GetString(expectedStringKey, displayValue ?? string.Empty);
        }
        return displayValue;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        // This always throws, so bindings that use the converter must be one-way.
        throw new NotSupportedException();
    }
}
