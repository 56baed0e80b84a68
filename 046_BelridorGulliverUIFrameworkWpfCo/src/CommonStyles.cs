/*
 * Written from its caller (declared nowhere in the first commit): 047's DALI emergency test view looks its styles up
 * as {StaticResource {x:Static CommonStyles.Name}}. Each key is its own name; the styles themselves come from the
 * theme dictionaries the program loads at start.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public static class CommonStyles
    {
        public const string TopLevelExpanderStyle = "TopLevelExpanderStyle";
        public const string FormItemTextBlockStyle = "FormItemTextBlockStyle";
        public const string ListViewStyleKey = "ListViewStyleKey";
        public const string ListViewItemStyleKey = "ListViewItemStyleKey";
    }
}
