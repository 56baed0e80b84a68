/*
 * Holds the page geometry that the drawing code shares, all as static members. PageSize is global
 * mutable state: the page dimensions, footer, areas per row and every width derived from them read
 * it on each access. It must therefore be set before those values are read, and changing it
 * changes every later layout. The other members are fixed offsets, margins and text heights in
 * page units. The Dimension struct carries an immutable width and height pair.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Drawing;
using System.Windows;
using FontStyle = System.Drawing.FontStyle;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Represents Dimension
    /// </summary>
    public struct Dimension
    {
        /// <summary>
        /// Represents width of a dimension
        /// </summary>
        public readonly double Width;

        /// <summary>
        /// Represents hetight of a dimension
        /// </summary>
        public readonly double Height;

        /// <summary>
        /// Represents Dimension
        /// </summary>
        /// <param name="width">width of dimension</param>
        /// <param name="height">height of dimension</param>
        public Dimension(double width, double height)
        {
            this.Width = width;
            this.Height = height;
        }
    }

    /// <summary>
    /// Every member is static, so one page size applies to all composition running in the process.
    /// </summary>
    public static class PageProperties
    {
        public const string DefaultFontStyle = "Arial";
        public const string CommaSeperator = ", ";

        /// <summary>
        /// Represents PageSizeType
        /// </summary>
        public static PageSizeType PageSize { get; set; }

        /// <summary>
        /// The default font to be used for PDF generation
        /// </summary>
        public static Font DefaultFont = new Font(DefaultFontStyle, DefaultFontSize);

        /// <summary>
        /// The default bold font to be used for PDF generation
        /// </summary>
        public static Font DefaultBoldFont = new Font(DefaultFontStyle, DefaultFontSize, FontStyle.Bold);

        /// <summary>
        /// Default font size
        /// </summary>
        public const float DefaultFontSize = 12.0f;

        /// <summary>
        /// Represents Dimension of the selected PageSizeType
        /// </summary>
        public static Dimension Dimensions
        {
            get
            {
                Dimension dimension = new Dimension();
                // Only A and D have dimensions: A is 8.3 wide by 11.7 high, and D is 34 wide by 22
                // high. Any other size gives 0 by 0.
                switch (PageSize)
                {
                    case PageSizeType.A:
                        dimension = new Dimension(8.3, 11.7);
                        break;
                    case PageSizeType.D:
                        dimension = new Dimension(34, 22);
                        break;
                    default:
                        break;
                }

                return dimension;
            }
        }

        /// <summary>
        /// Represents width of Footer of the selected PageSizeType
        /// </summary>
        public static double FooterWidth
        {
            get
            {
                double footerWidth = 0;
                // An A page has a footer across its full 8.3 width, and a D page has a side strip
                // 2.5 wide. Any other size gets 0.
                switch (PageSize)
                {
                    case PageSizeType.A:
                        footerWidth = Dimensions.Width;
                        break;
                    case PageSizeType.D:
                        footerWidth = 2.5;
                        break;
                    default:
                        break;
                }
                return footerWidth;
            }
        }

        /// <summary>
        /// Represents hieght of Footer of the selected PageSizeType
        /// </summary>
        public static double FooterHeight
        {
            get
            {
                double footerHeight = 0;
                // An A footer is one sixth of the page height, 11.7 / 6 = 1.95. A D footer spans
                // the full 22 height, matching the side strip.
                switch (PageSize)
                {
                    case PageSizeType.A:
                        footerHeight = Dimensions.Height / 6;
                        break;
                    case PageSizeType.D:
                        footerHeight = Dimensions.Height;
                        break;
                    default:
                        break;
                }
                return footerHeight;
            }
        }

        /// <summary>
        /// Represents number of area per row of the selected PageSizeType
        /// </summary>
        public static int NumberOfAreasPerRow
        {
            get
            {
                int numberOfAreasPerRow = 1;

                // D pages lay out three area boxes per row, while A and any other size get one.
                // Because the value is never 0, the AreaWidth division never divides by zero.
                switch (PageSize)
                {
                    case PageSizeType.A:
                        numberOfAreasPerRow = 1;
                        break;
                    case PageSizeType.D:
                        numberOfAreasPerRow = 3;
                        break;
                    default:
                        break;
                }
                return numberOfAreasPerRow;
            }
        }

        public static double TitleWidth
        {
             get { return 28d; }
        }

        /// <summary>
        /// Represents Margin Between Area Boxes
        /// </summary>
        public static double MarginBetweenAreaBoxes
        {
            get { return 0.75; }
        }

        /// <summary>
        /// Represents Margin InPage of the selected PageSizeType
        /// </summary>
        public static double MarginInPage
        {
            get
            {
                // The outer page margin equals the gap between area boxes, 0.75.
                double marginInPage = MarginBetweenAreaBoxes;
                return marginInPage;
            }
        }

        /// <summary>
        /// Represents TopLeft Point of Page
        /// </summary>
        public static Point PageTopLeftPoint
        {
            get
            {
                // The top-left and bottom-left points are the same for every page size.
                return new Point(1.5, 19.75);
            }
        }

        /// <summary>
        /// Represents BottomLeft Point of Page
        /// </summary>
        public static Point PageBottomLeftPoint
        {
            get
            {
                return new Point(1, 1.5);
            }
        }


        /// <summary>
        /// Represents Height of an Area Name in area box
        /// </summary>
        public static double AreaNameHeight
        {
            get { return 0.3; }
        }

        /// <summary>
        /// These area-template sizes are public mutable fields, so an assignment here affects every
        /// later layout.
        /// </summary>
        public static double AreaTemplateDetailsHeight = 0.3;

        public static double AreaTemplateLabelHeight = 0.12;

        /// <summary>
        /// The label shape is 0.2 square for one-character labels; the two-character variant below
        /// is smaller, at 0.11 square.
        /// </summary>
        public static Rect AreaTemplateLabelShapeBounds = new Rect(0, 0, 0.2, 0.2);

        public static Rect AreaTemplateLabelShapeBoundsForTwoCharLabel = new Rect(0, 0, 0.11, 0.11);

        /// <summary>
        /// The name is pushed further from the label when the label has two characters, 0.24
        /// instead of 0.2.
        /// </summary>
        public static double AreaTemplateNameMarginForOneCharLabel = 0.2;

        public static double AreaTemplateNameMarginForTwoCharLabel = 0.24;

        public static double AreaTemplateShapeLevelAdjustmentMargin = 0.37;

        public static double AreaTemplateNameLevelAdjustmentMargin = 0.06;

        public static double AreaTemplateShapeHorizontalMargin = 0.1;

        /// <summary>
        /// Represents number of devices per area of the selected PageSizeType
        /// </summary>
        public static int NumberOfDevicePerArea
        {
            get { return 4; }
        }

        /// <summary>
        /// Represents Margin Between Columns of the selected PageSizeType
        /// </summary>
        public static double MarginBetweenColumns
        {
            get { return 0.4; }
            
        }

        
        /// <summary>
        /// Represents Hidden Equipment Text Height of the selected PageSizeType
        /// </summary>
        public static double HiddenEquipmentTextHeight
        {
            get { return 0.0876; }
        }

        /// <summary>
        /// Represents Vertical Margin Of HiddenEquipmentText of the selected PageSizeType
        /// </summary>
        public static double VerticalMarginOfHiddenEquipmentText
        {
            get { return 0.25; }
        }

        /// <summary>
        /// Represents Horizontal Margin OfHiddenEquipmentText of the selected PageSizeType
        /// </summary>
        public static double HorizontalMarginHiddenEquipmentText
        {
            get { return 0.15; }
        }

        /// <summary>
        /// Represents MaxHeight of the selected PageSizeType
        /// </summary>
        public static double MaxHeight
        {
            // 19.75 − 1.5 = 18.25, the vertical space between the fixed top-left and bottom-left
            // points.
            get { return PageTopLeftPoint.Y - PageBottomLeftPoint.Y; }
        }

        /// <summary>
        /// Represents Width of an Area box the selected PageSizeType
        /// </summary>
        public static double AreaWidth
        {
            get
            {
                double areaWidth = 0;
                switch (PageSize)
                {
                    case PageSizeType.D:
                        {
                            // D: (34 − 2 × 0.75 − 2.5 − 0.75 × (3 + 1)) / 3 = (34 − 1.5 − 2.5 − 3)
                            // / 3 = 9. The gaps number one more than the boxes because a gap sits
                            // on each side of every box.
                            areaWidth = ((Dimensions.Width - (MarginInPage * 2) - FooterWidth -
                                                            (MarginBetweenAreaBoxes * (NumberOfAreasPerRow + 1))) / NumberOfAreasPerRow);
                            break;
                        }
                    default:
                        {
                            // The other sizes leave out the outer margin and the footer. For A:
                            // (8.3 − 0.75 × 2) / 1 = 6.8.
                            areaWidth = (Dimensions.Width - (MarginBetweenAreaBoxes * (NumberOfAreasPerRow + 1))) / NumberOfAreasPerRow;
                            break;
                        }
                }
                return areaWidth;
            }
        }

        /// <summary>
        /// Represents DeviceMarginFromRight of the selected PageSizeType
        /// </summary>
        public static double DeviceMarginFromRight
        {
            get { return 0.45; }
        }

        /// <summary>
        /// Represents DeviceMarginFromLeft of the selected PageSizeType
        /// </summary>
        public static double DeviceMarginFromLeft
        {
            get { return 0.35; }
        }

        /// <summary>
        /// Represents FixedDeviceColumnWidthInArea of the selected PageSizeType
        /// </summary>
        public static double FixedDeviceColumnWidthInArea
        {
            // Four columns share what is left after the left and right device margins and three
            // column gaps. D gives (9 − 0.8 − 1.2) / 4 = 1.75, and A gives (6.8 − 0.8 − 1.2) / 4 =
            // 1.2.
            get { return (AreaWidth - (DeviceMarginFromLeft + DeviceMarginFromRight) - (MarginBetweenColumns * (NumberOfDevicePerArea - 1))) / NumberOfDevicePerArea; }
        }

        /// <summary>
        /// Represents EmergencyHeader width of the selected PageSizeType
        /// </summary>
        public static double EmergencyHeaderWidthInZoneTable
        {
            // The zone-table header widths are fixed and, unlike the area values, do not depend on
            // PageSize.
            get { return 5; }
        }

        /// <summary>
        /// Represents Wattage Header Width In Zone Table of the selected PageSizeType
        /// </summary>
        public static double WattageHeaderWidthInZoneTable
        {
            get { return 10; }
        }

        /// <summary>
        /// Represents FixQTY Header Width In Zone Table of the selected PageSizeType
        /// </summary>
        public static double NameAndFixQTYHeaderWidthInZoneTable
        {
            get { return 12; }
        }

        /// <summary>
        /// Represents ControlType Header Width In ZoneTable of the selected PageSizeType
        /// </summary>
        public static double ControlTypeHeaderWidthInZoneTable
        {
            get { return 15; }
        }

        /// <summary>
        /// Represents Interface Header Width In Zone Table 
        /// </summary>
        public static double InterfaceHeaderWidthInZoneTable
        {
            get { return 16; }
        }

        /// <summary>
        /// Represents Device column width In Zone Table
        /// </summary>
        public static double DeviceHeaderWidthInZoneTable
        {
            get { return 30; }
        }

        /// <summary>
        /// Represents size of the title text of a table
        /// </summary>
        public static double TitleTextHeight
        {
            // Table text heights step down from 0.12 for titles to 0.096 for headers to 0.08 for
            // data.
            get { return 0.12; }
        }

        /// <summary>
        /// Represents size of the header text of a table
        /// </summary>
        public static double HeaderTextHeight
        {
            get { return 0.096; }
        }

        /// <summary>
        /// Represents size of the data text of a table
        /// </summary>
        public static double DataTextHeight
        {
            get { return 0.08; }
        }

        /// <summary>
        /// Represents range of the AnnotionTextHeight
        /// </summary>
        public static double AnnotationTextHeight = 0.1;

        /// <summary>
        /// Represents the area name margin for CIR insertion Point
        /// </summary>
        public static double AreaNameMarginForCIR
        {
            get { return 0.275; }
        }

        /// <summary>
        /// Represents Small margin for report
        /// </summary>
        public static double SmallMarginForReport
        {
            get { return 0.1; }
        }

        /// <summary>
        /// Represents Horizontal margin between cell text in the table 
        /// </summary>
        public static double HorizontalMarginBetweenCellText
        {
            get { return 0.05; }
        }

        /// <summary>
        /// Represents Vertical margin between cell text in the table
        /// </summary>
        public static double VerticalMarginBetweenCellText
        {
            get { return 0.05; }
        }

        /// <summary>
        /// Property to get LoadScheduleNoteTextWidth
        /// </summary>
        public static double LoadScheduleNoteTextWidth
        {
            // Removes one cell-text margin on each side: D gives 8.8 − 2 × 0.05 = 8.7.
            get { return LoadScheduleReportWidth - 2 * PageProperties.HorizontalMarginBetweenCellText; }
        }

        /// <summary>
        /// Represents range of the LoadScheduleReportWidth
        /// </summary>
        public static double LoadScheduleReportWidth
        {
            // One area box less a 0.1 report margin on each side: D gives 9 − 0.2 = 8.8, and A
            // gives 6.8 − 0.2 = 6.6.
            get { return (AreaWidth - 2 * SmallMarginForReport); }
        }

        /// <summary>
        /// Represents the BelridorServices Table Title Region Height for CIR
        /// </summary>
        public static double BelridorServicesTitleTextHeight
        {
            // The titles of the two CIR tables have the same height, 0.14, just above the generic
            // table title height of 0.12.
            get { return 0.14; }
        }

        /// <summary>
        /// Represents the Power Requirements Table Title Region Height for CIR
        /// </summary>
        public static double PowerRequirementsTitleTextHeight
        {
            get { return 0.14; }
        }


        /// <summary>
        /// Max character width of an areas title.
        /// </summary>
        public const int AreaTitleMaxCharacterWidth = 166;
    }
}
