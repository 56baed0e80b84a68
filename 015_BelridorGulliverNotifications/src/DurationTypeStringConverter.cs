/*
 * Lets WPF bindings show a DurationType as its localized label, read from the member's
 * I18NInformationAttribute. Any other value, or a member without that attribute, shows an empty
 * string.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.Notifications.SnoozeDurationResources;
using System.Windows.Data;

namespace Belridor.Gulliver.Notifications;

public class DurationTypeStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value is DurationType type && type.TryGetAttribute(out I18NInformationAttribute info))
        {
            return VisualIdManager.GetManager().GetString(info.StringKey);
        }

        return "";
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // One-way only: a binding that writes back throws.
        throw new NotSupportedException();
    }
}
