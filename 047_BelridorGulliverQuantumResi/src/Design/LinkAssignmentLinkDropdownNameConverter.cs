/*
 * Builds the label for the link dropdown: the processor path, then ">", the localized link menu
 * string, a space and the link number. Example: processor path P, localized string L and link
 * number 2 give "P>L 2".
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design;

public class LinkAssignmentLinkDropdownNameConverter : IMultiValueConverter
{
    /// <summary>
    /// The reader instance is fetched once, when the converter is created.
    /// </summary>
    readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var link = values[0] as LinkModelView;

        // A null link or a missing processor gives null, which concatenation treats as empty,
        // leaving only the ">" and link text.
        var processorName = link?.ProcessorModelView?.FullPathWithoutAreaWithAngleSeparator;

        var linkNumberName = @">" + stringManager.GetString(I18NStringKey.Design_MenuItem_Link) + " " + link?.OwnerLinkNode?.LinkNumber;
        return processorName + linkNumberName;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
        CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
