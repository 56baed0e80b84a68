/*
 * Gives the fixed style names by which table styles and table text styles are referenced in a
 * drawing. Each TableStyle value maps to its own name, and TableTextStyle supplies the three text
 * style names for title, header and data rows.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public static class TableStyleExtensionMethods
    {
        public static string GetTableStyleName(this TableStyle tableStyle)
        {
            // Starts empty and stays empty for any TableStyle value that the switch does not list.
            string tableStyleName = string.Empty;

            switch (tableStyle)
            {
                case TableStyle.ZoneTable:
                    tableStyleName = "ZoneTableStyle";
                    break;
                case TableStyle.LegendTable:
                    tableStyleName = "LegendTableStyle";
                    break;
                case TableStyle.BelridorServicesTable:
                    tableStyleName = "BelridorServicesTableStyle";
                    break;
                case TableStyle.PowerRequirementTable:
                    tableStyleName = "PowerRequirementTableStyle";
                    break;
                // Metric legend tables have their own style name, separate from the ordinary
                // legend table.
                case TableStyle.MillimeterLegendTable:
                    tableStyleName = "MillimeterLegendTableStyle";
                    break;
            }

            return tableStyleName;
        }
    }

    public static class TableTextStyle
    {
        public static string Title
        {
            get
            {
                return "TableTitleStyle";
            }
        }


        public static string Header
        {
            get
            {
                return "TableHeaderStyle";
            }
        }

        public static string Data
        {
            get
            {
                return "TableDataStyle";
            }
        }
    }
}
