using System.Collections.Generic;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    /// <summary>
    /// Prefixes line item names in place as "prefix-name". Items named exactly "Accessory" are
    /// handled separately. For example, with prefix "K1" and two accessories the accessories become
    /// "K1-Accessory 1" and "K1-Accessory 2". A lone accessory is just "K1-Accessory".
    /// </summary>
    public static class LineItemNameFormatter
    {
        private const string Appender = " ";
        private const string Prefix = "-";
        public const string AccessoriesName = "Accessory";

        public static void ModifyName(List<MyProjectExportLineItemDto> lineItems, string prefix)
        {
            var accessories = new List<MyProjectExportLineItemDto>();

            lineItems.ForEach(dto => {
                if (dto.Name == AccessoriesName) {
                    accessories.Add(dto);
                    return;
                }
                // Accessories are set aside unrenamed here so they can be numbered once all are
                // known.
                dto.Name = ModifyName(dto.Name, prefix);
            });

            ModifyAccessoryName(accessories, prefix);
        }

        public static string ModifyName(string name, string prefix)
        {
            return prefix + Prefix + name;
        }

        public static string ModifyName(string name, string prefix, string postfix)
        {
            return ModifyName(name, prefix) + Appender + postfix;
        }

        private static void ModifyAccessoryName(List<MyProjectExportLineItemDto> lineItems, string prefix)
        {
            var index = 1;
            if (lineItems.Count == 1) {
                lineItems[0].Name = ModifyName(lineItems[0].Name, prefix);
                return;
            }

            lineItems.ForEach(lineItem => {
                // Numbering starts at 1 and follows list order.
                lineItem.Name = ModifyName(lineItem.Name, prefix, (index++).ToString());
            });
        }

        public static string GetPrefixFromModifiedName(string name) {
            // Returns the text before the first dash. A name with no dash makes IndexOf return -1,
            // and Substring then throws ArgumentOutOfRangeException. A prefix that itself holds a
            // dash comes back cut at that dash.
            return name.Substring(0, name.IndexOf(Prefix));
        }
    }
}
