/*
 * Holds one combo-box entry as a value plus the group header it belongs to, and precomputes
 * display text for each. Only values that are enums at run time, tested through the as cast, get
 * text from BelridorEnum.GetValueString; any other type, or null, gives an empty string.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Utilities;

/// <summary>Grouped Generic class for ComboBox ItemSource</summary>
/// <typeparam name="T1">First type</typeparam>
/// <typeparam name="T2">Second type</typeparam>
public class GroupedComboBoxItemType<T1, T2>
{
    public GroupedComboBoxItemType(T1 itemValue, T2 itemHeader)
    {
        ItemValue = itemValue;
        ItemHeader = itemHeader;

        var itemEnum = itemValue as Enum;
        DisplayStringOfItemValue = itemEnum != null ? BelridorEnum.GetValueString(itemEnum, null) : string.Empty;

        var groupValueEnum = itemHeader as Enum;
        DisplayStringOfGroupValue = groupValueEnum != null ? BelridorEnum.GetValueString(groupValueEnum, null) : string.Empty;
    }

    public T1 ItemValue { get; }

    public T2 ItemHeader { get; }

    public string DisplayStringOfItemValue { get; }

    public string DisplayStringOfGroupValue { get; }
}
