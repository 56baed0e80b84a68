/*
 * Builds the CadLib table styles and text styles for drawn tables. Every table style gets
 * single-line borders on its title, header and data cells, and takes its margins and text heights
 * from page-level properties. The private constructor fills both lists at once, so an instance is
 * complete when GetInstace returns it. Each call creates a new instance, so callers never share
 * the lists or see each other's changes to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WW.Cad.Model.Tables;
using WW.Cad.Model;
using WW.Cad.Model.Objects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class DxfTableStyleWarehouse
    {
        /// <summary>
        /// Private, so instances come only from GetInstace and never exist with null style lists.
        /// </summary>
        private DxfTableStyleWarehouse()
        {
            PopulateDefaultStyles();
        }

        /// <summary>
        /// Returns a new, freshly populated instance on every call rather than a shared one, so
        /// repeated calls rebuild all styles.
        /// </summary>
        public static DxfTableStyleWarehouse GetInstace()
        {
            var instance = new DxfTableStyleWarehouse();
            return instance;
        }
        public List<DxfTableStyle> TableStyles { get; private set; }
        /// <summary>
        /// Empty, but not null, when the default font check fails.
        /// </summary>
        public List<DxfTextStyle> TextStyles { get; private set; }
        /// <summary>
        /// Table styles are always created, while text styles depend on the result of the default
        /// font check.
        /// </summary>
        private void PopulateDefaultStyles()
        {
            TableStyles = new List<DxfTableStyle>();
            CreateTableStyles();

            TextStyles = new List<DxfTextStyle>();
            // CheckSpecificFontIfExists returns a flag for the family name of
            // PageProperties.DefaultFont, and that same name becomes the font of every text style
            // below.
            var defaultFont = ReportUtilities.CheckSpecificFontIfExists(PageProperties.DefaultFont.FontFamily.Name);
            // When the check fails, no text styles are added at all and no other font is tried.
            if (defaultFont)
            {
                var titleTextStyle = new DxfTextStyle(TableTextStyle.Title, PageProperties.DefaultFont.FontFamily.Name);
                TextStyles.Add(titleTextStyle);
                var headerTextStyle = new DxfTextStyle(TableTextStyle.Header, PageProperties.DefaultFont.FontFamily.Name);
                TextStyles.Add(headerTextStyle);
                var dataTextStyle = new DxfTextStyle(TableTextStyle.Data, PageProperties.DefaultFont.FontFamily.Name);
                TextStyles.Add(dataTextStyle);
            }
        }
        
        /// <summary>
        /// The order is fixed, so positions in TableStyles follow this sequence: zone, inch legend,
        /// services, power requirement, millimeter legend. Each style is named from its TableStyle
        /// value through GetTableStyleName.
        /// </summary>
        private void CreateTableStyles()
        {
            TableStyles.Add(CreateZoneTableStyle());
            TableStyles.Add(CreateLegendTableStyle());
            TableStyles.Add(CreateBelridorServicesTableStyle());
            TableStyles.Add(CreatePowerRequirementTableStyle());
            TableStyles.Add(CreateMillimeterLegendTableStyle());
        }

        /// <summary>
        /// Margins are set both on the table style itself and on each of the title, header and data
        /// cell styles, so table-level and cell-level settings carry the same values.
        /// </summary>
        private DxfTableStyle CreateZoneTableStyle()
        {
            var zoneTableStyle = new DxfTableStyle(TableStyle.ZoneTable.GetTableStyleName()) 
            {
                HorizontalCellMargin = PageProperties.HorizontalMarginBetweenCellText, VerticalCellMargin = PageProperties.VerticalMarginBetweenCellText
            };

            zoneTableStyle.TitleCellStyle.SetAllBordersBorderType(BorderType.Single);
            zoneTableStyle.HeaderCellStyle.SetAllBordersBorderType(BorderType.Single);
            zoneTableStyle.DataCellStyle.SetAllBordersBorderType(BorderType.Single);

            zoneTableStyle.TitleCellStyle.HorizontalMargin = PageProperties.HorizontalMarginBetweenCellText;
            zoneTableStyle.HeaderCellStyle.HorizontalMargin = PageProperties.HorizontalMarginBetweenCellText;
            zoneTableStyle.DataCellStyle.HorizontalMargin = PageProperties.HorizontalMarginBetweenCellText;

            zoneTableStyle.TitleCellStyle.VerticalMargin = PageProperties.VerticalMarginBetweenCellText;
            zoneTableStyle.HeaderCellStyle.VerticalMargin = PageProperties.VerticalMarginBetweenCellText;
            zoneTableStyle.DataCellStyle.VerticalMargin = PageProperties.VerticalMarginBetweenCellText;

            zoneTableStyle.TitleCellStyle.CellAlignment = CellAlignment.MiddleCenter;
            zoneTableStyle.HeaderCellStyle.CellAlignment = CellAlignment.MiddleCenter;
            zoneTableStyle.DataCellStyle.CellAlignment = CellAlignment.MiddleCenter;

            // Title and header cells share HeaderTextHeight, and only data cells use
            // DataTextHeight.
            zoneTableStyle.TitleCellStyle.TextHeight = PageProperties.HeaderTextHeight;
            zoneTableStyle.HeaderCellStyle.TextHeight = PageProperties.HeaderTextHeight;
            zoneTableStyle.DataCellStyle.TextHeight = PageProperties.DataTextHeight;
            return zoneTableStyle;
        }

        /// <summary>
        /// Inch-based legend, which shares all of its setup with the millimeter legend except the
        /// unit.
        /// </summary>
        private DxfTableStyle CreateLegendTableStyle()
        {
            var legendTableStyle = new DxfTableStyle(TableStyle.LegendTable.GetTableStyleName()); 
            InitializeLegendStyle(legendTableStyle, MeasurementUnit.Inch);
            return legendTableStyle;
        }

        /// <summary>
        /// Same setup as the inch legend, built from millimeter-based legend sizes.
        /// </summary>
        private DxfTableStyle CreateMillimeterLegendTableStyle()
        {
            var legendTableStyle = new DxfTableStyle(TableStyle.MillimeterLegendTable.GetTableStyleName());
            InitializeLegendStyle(legendTableStyle, MeasurementUnit.Millimeter);
            return legendTableStyle;
        }

        /// <summary>
        /// Applies borders, margins, centring and text heights to the title, header and data cells
        /// alike. Unlike the other tables, every size comes from unit-specific legend properties
        /// rather than fixed PageProperties values, so the legend follows the drawing unit.
        /// </summary>
        private void InitializeLegendStyle(DxfTableStyle legendTableStyle, MeasurementUnit dxfDrawingUnit)
        {
            // Built for the requested unit, and the source of every size used below.
            var legendPageProperties = new LegendPageProperties(dxfDrawingUnit);
            legendTableStyle.HorizontalCellMargin = legendPageProperties.LegendsTableHorizontalMarginBetweenCellText;
            legendTableStyle.VerticalCellMargin = legendPageProperties.LegendsTableVerticalMarginBetweenCellText;

            legendTableStyle.TitleCellStyle.SetAllBordersBorderType(BorderType.Single);
            legendTableStyle.HeaderCellStyle.SetAllBordersBorderType(BorderType.Single);
            legendTableStyle.DataCellStyle.SetAllBordersBorderType(BorderType.Single);

            legendTableStyle.TitleCellStyle.HorizontalMargin = legendPageProperties.LegendsTableHorizontalMarginBetweenCellText;
            legendTableStyle.HeaderCellStyle.HorizontalMargin = legendPageProperties.LegendsTableHorizontalMarginBetweenCellText;
            legendTableStyle.DataCellStyle.HorizontalMargin = legendPageProperties.LegendsTableHorizontalMarginBetweenCellText;

            legendTableStyle.TitleCellStyle.VerticalMargin = legendPageProperties.LegendsTableVerticalMarginBetweenCellText;
            legendTableStyle.HeaderCellStyle.VerticalMargin = legendPageProperties.LegendsTableVerticalMarginBetweenCellText;
            legendTableStyle.DataCellStyle.VerticalMargin = legendPageProperties.LegendsTableVerticalMarginBetweenCellText;

            legendTableStyle.TitleCellStyle.CellAlignment = CellAlignment.MiddleCenter;
            legendTableStyle.HeaderCellStyle.CellAlignment = CellAlignment.MiddleCenter;
            legendTableStyle.DataCellStyle.CellAlignment = CellAlignment.MiddleCenter;

            legendTableStyle.TitleCellStyle.TextHeight = legendPageProperties.LegendsTableHeaderTextHeight;
            legendTableStyle.HeaderCellStyle.TextHeight = legendPageProperties.LegendsTableHeaderTextHeight;
            legendTableStyle.DataCellStyle.TextHeight = legendPageProperties.LegendsTableDataTextHeight;
        }

        /// <summary>
        /// Only the title cell gets its own margins, centring and text height. Header and data
        /// cells receive borders and otherwise keep whatever the DxfTableStyle constructor gives
        /// them.
        /// </summary>
        private DxfTableStyle CreateBelridorServicesTableStyle()
        {
            var belridorServicesTableStyle = new DxfTableStyle(TableStyle.BelridorServicesTable.GetTableStyleName())
            {
                HorizontalCellMargin = PageProperties.HorizontalMarginBetweenCellText,VerticalCellMargin = PageProperties.VerticalMarginBetweenCellText
            };

            belridorServicesTableStyle.TitleCellStyle.SetAllBordersBorderType(BorderType.Single);
            belridorServicesTableStyle.HeaderCellStyle.SetAllBordersBorderType(BorderType.Single);
            belridorServicesTableStyle.DataCellStyle.SetAllBordersBorderType(BorderType.Single);

            belridorServicesTableStyle.TitleCellStyle.HorizontalMargin = PageProperties.HorizontalMarginBetweenCellText;
            belridorServicesTableStyle.TitleCellStyle.VerticalMargin = PageProperties.VerticalMarginBetweenCellText;

            belridorServicesTableStyle.TitleCellStyle.CellAlignment = CellAlignment.MiddleCenter;
            belridorServicesTableStyle.TitleCellStyle.TextHeight = PageProperties.BelridorServicesTitleTextHeight;
            return belridorServicesTableStyle;
        }

        /// <summary>
        /// Set up the same way as the services style, differing only in its name and in the title
        /// text height.
        /// </summary>
        private DxfTableStyle CreatePowerRequirementTableStyle()
        {
            var powerRequirementTableStyle = new DxfTableStyle(TableStyle.PowerRequirementTable.GetTableStyleName())
            {
                HorizontalCellMargin = PageProperties.HorizontalMarginBetweenCellText,VerticalCellMargin = PageProperties.VerticalMarginBetweenCellText
            };

            powerRequirementTableStyle.TitleCellStyle.SetAllBordersBorderType(BorderType.Single);
            powerRequirementTableStyle.HeaderCellStyle.SetAllBordersBorderType(BorderType.Single);
            powerRequirementTableStyle.DataCellStyle.SetAllBordersBorderType(BorderType.Single);

            powerRequirementTableStyle.TitleCellStyle.HorizontalMargin = PageProperties.HorizontalMarginBetweenCellText;
            powerRequirementTableStyle.TitleCellStyle.VerticalMargin = PageProperties.VerticalMarginBetweenCellText;

            powerRequirementTableStyle.TitleCellStyle.CellAlignment = CellAlignment.MiddleCenter;
            powerRequirementTableStyle.TitleCellStyle.TextHeight = PageProperties.PowerRequirementsTitleTextHeight;
            return powerRequirementTableStyle;
        }
    }
}
