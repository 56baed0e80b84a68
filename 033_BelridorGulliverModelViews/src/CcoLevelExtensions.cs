/*
 * Reads the Description attribute of a CCOLevel value by reflection on its enum field, and returns
 * an empty string when the field has no such attribute.
 */
using System.ComponentModel;
using System.Reflection;

namespace Belridor.Gulliver.ModelViews;

public static class CcoLevelExtensions
{
    public static string ToDescriptionString(this CCOLevel val)
    {
        DescriptionAttribute[] attributes = (DescriptionAttribute[])val.GetType().GetField(val.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
        return attributes.Length > 0 ? attributes[0].Description : string.Empty;
    }
}
