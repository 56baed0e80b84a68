/*
 * Maps each keypad appearance value to the layout of its faceplate: a grid of button kinds, the
 * outline shape, and the column that holds a button spanning both rows. Grids are indexed [row,
 * column] and filled in the order of the names in the appearance value. The three methods agree on
 * the two tall layouts: the grid marks the covered cell Unknown, and GetRowSpanColumnIndex reports
 * that cell's column.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    public static class AvienaVisualInfo
    {
        /// <summary>
        /// Every call builds a new array, so a caller may change the result without affecting later
        /// calls. GetLength(0) gives the row count and GetLength(1) the column count.
        /// </summary>
        public static AvienaButtonType[,] GetButtonGridData(ModelAppearanceType.AvienaKeypad appearanceType)
        {
            switch (appearanceType)
            {
                case ModelAppearanceType.AvienaKeypad.AvienaButton:
                // A single toggle button fills a one-row, one-column grid.
                return new AvienaButtonType[1, 1]
                {
                    { AvienaButtonType.Toggle}
                };

                case ModelAppearanceType.AvienaKeypad.AvienaButton_AvienaButton:
                // Names map to cells left to right: AvienaButton becomes Toggle and
                // SimpleRaiseLower becomes Push.
                return new AvienaButtonType[1, 2]
                {
                    { AvienaButtonType.Toggle, AvienaButtonType.Toggle}
                };

                // Four toggles form a 2x2 square; the first initialiser row is row 0.
                case ModelAppearanceType.AvienaKeypad.AvienaButton_AvienaButton_AvienaButton_AvienaButton:
                return new AvienaButtonType[2, 2]
                {
                    { AvienaButtonType.Toggle, AvienaButtonType.Toggle},
                    { AvienaButtonType.Toggle, AvienaButtonType.Toggle}
                };

                // The first-named SimpleRaiseLower becomes the Push at [0,0], and the AvienaButton
                // becomes the Toggle at [0,1].
                case ModelAppearanceType.AvienaKeypad.SimpleRaiseLower_AvienaButton:
                return new AvienaButtonType[1, 2]
                {
                    { AvienaButtonType.Push, AvienaButtonType.Toggle}
                };

                // In an "Above" name the first-named button takes row 0, which gives a 2x1 column:
                // Toggle at [0,0] and Push at [1,0].
                case ModelAppearanceType.AvienaKeypad.AvienaButton_Above_SimpleRaiseLower:
                return new AvienaButtonType[2, 1]
                {
                    { AvienaButtonType.Toggle},
                    { AvienaButtonType.Push}
                };

                // This is the reverse of the previous case: Push in row 0 and Toggle in row 1.
                case ModelAppearanceType.AvienaKeypad.SimpleRaiseLower_Above_AvienaButton:
                return new AvienaButtonType[2, 1]
                {
                    { AvienaButtonType.Push},
                    { AvienaButtonType.Toggle}
                };

                // Both rows repeat the Push, Toggle pair, which leaves a Push column on the left
                // and a Toggle column on the right.
                case ModelAppearanceType.AvienaKeypad.SimpleRaiseLower_AvienaButton_SimpleRaiseLower_AvienaButton:
               return new AvienaButtonType[2, 2]
               {
                    { AvienaButtonType.Push, AvienaButtonType.Toggle},
                    { AvienaButtonType.Push, AvienaButtonType.Toggle}
               };

                // Four names fill the grid row by row: the first two form row 0 and the last two
                // form row 1.
                case ModelAppearanceType.AvienaKeypad.AvienaButton_AvienaButton_SimpleRaiseLower_SimpleRaiseLower:
                return new AvienaButtonType[2, 2]
                {
                    { AvienaButtonType.Toggle, AvienaButtonType.Toggle},
                    { AvienaButtonType.Push, AvienaButtonType.Push}
                };

                case ModelAppearanceType.AvienaKeypad.SimpleRaiseLower_SimpleRaiseLower_AvienaButton_AvienaButton:
                return new AvienaButtonType[2, 2]
                {
                    { AvienaButtonType.Push, AvienaButtonType.Push},
                    { AvienaButtonType.Toggle, AvienaButtonType.Toggle}
                };

                // The tall Push takes column 0 across both rows. Cell [1,0] is Unknown because the
                // span covers it, and GetRowSpanColumnIndex returns 0 for this value.
                case ModelAppearanceType.AvienaKeypad.TallSimpleRaiseLower_AvienaButton_AvienaButton:
                return new AvienaButtonType[2, 2]
                {
                    { AvienaButtonType.Push, AvienaButtonType.Toggle},
                    { AvienaButtonType.Unknown, AvienaButtonType.Toggle}
                };

                // This mirrors the previous case: the tall Toggle spans column 1, so [1,1] is
                // Unknown and GetRowSpanColumnIndex returns 1.
                case ModelAppearanceType.AvienaKeypad.SimpleRaiseLower_SimpleRaiseLower_TallAvienaButton:
                return new AvienaButtonType[2, 2]
                {
                    { AvienaButtonType.Push, AvienaButtonType.Toggle},
                    { AvienaButtonType.Push, AvienaButtonType.Unknown}
                };

                // Horizontal layouts are a single row, with one column per name: three here, four
                // in the next case.
                case ModelAppearanceType.AvienaKeypad.Horizontal_AvienaButton_AvienaButton_AvienaButton:
                return new AvienaButtonType[1, 3]
                {
                    { AvienaButtonType.Toggle, AvienaButtonType.Toggle, AvienaButtonType.Toggle}
                };

                case ModelAppearanceType.AvienaKeypad.Horizontal_AvienaButton_AvienaButton_AvienaButton_AvienaButton:
                return new AvienaButtonType[1, 4]
                {
                    { AvienaButtonType.Toggle, AvienaButtonType.Toggle, AvienaButtonType.Toggle, AvienaButtonType.Toggle}
                };

                case ModelAppearanceType.AvienaKeypad.Horizontal_SimpleRaiseLower_AvienaButton_AvienaButton:
                return new AvienaButtonType[1, 3]
                {
                    { AvienaButtonType.Push, AvienaButtonType.Toggle, AvienaButtonType.Toggle}
                };

                case ModelAppearanceType.AvienaKeypad.Horizontal_AvienaButton_AvienaButton_SimpleRaiseLower:
                return new AvienaButtonType[1, 3]
                {
                    { AvienaButtonType.Toggle, AvienaButtonType.Toggle, AvienaButtonType.Push}
                };

                case ModelAppearanceType.AvienaKeypad.Horizontal_SimpleRaiseLower_SimpleRaiseLower_AvienaButton:
                return new AvienaButtonType[1, 3]
                {
                    { AvienaButtonType.Push, AvienaButtonType.Push, AvienaButtonType.Toggle}
                };

                case ModelAppearanceType.AvienaKeypad.Horizontal_AvienaButton_SimpleRaiseLower_SimpleRaiseLower:
                return new AvienaButtonType[1, 3]
                {
                    { AvienaButtonType.Toggle, AvienaButtonType.Push, AvienaButtonType.Push}
                };

                // Vertical layouts are a single column, with one row per name, read top to bottom
                // in name order.
                case ModelAppearanceType.AvienaKeypad.Vertical_AvienaButton_AvienaButton_AvienaButton:
                return new AvienaButtonType[3, 1]
                {
                    { AvienaButtonType.Toggle },
                    { AvienaButtonType.Toggle },
                    { AvienaButtonType.Toggle }
                };

                case ModelAppearanceType.AvienaKeypad.Vertical_SimpleRaiseLower_SimpleRaiseLower_AvienaButton:
                return new AvienaButtonType[3, 1]
                {
                    { AvienaButtonType.Push},
                    { AvienaButtonType.Push},
                    { AvienaButtonType.Toggle }
                };

                case ModelAppearanceType.AvienaKeypad.Vertical_AvienaButton_SimpleRaiseLower_SimpleRaiseLower:
                return new AvienaButtonType[3, 1]
                {
                    { AvienaButtonType.Toggle},
                    { AvienaButtonType.Push},
                    { AvienaButtonType.Push }
                };

                default:
                // Any appearance value not listed above yields an empty 0x0 grid rather than an
                // exception.
                return new AvienaButtonType[0, 0];
            }
        }

        /// <summary>
        /// This depends on the enum's numeric order. Every value from the first to the last
        /// Horizontal_ member counts as horizontal, and likewise for the Vertical_ range, so any
        /// value placed inside a range takes that shape.
        /// </summary>
        public static AvienaFacePlateStyle GetVintageFacePlateStyle (ModelAppearanceType.AvienaKeypad appearanceType)
        {
            if (appearanceType >= ModelAppearanceType.AvienaKeypad.Horizontal_AvienaButton_AvienaButton_AvienaButton &&
                appearanceType <= ModelAppearanceType.AvienaKeypad.Horizontal_AvienaButton_SimpleRaiseLower_SimpleRaiseLower)
            {
                return AvienaFacePlateStyle.HorizontalRectangle;
            }

            else if (appearanceType >= ModelAppearanceType.AvienaKeypad.Vertical_AvienaButton_AvienaButton_AvienaButton &&
                appearanceType <= ModelAppearanceType.AvienaKeypad.Vertical_AvienaButton_SimpleRaiseLower_SimpleRaiseLower)
            {
                return AvienaFacePlateStyle.VerticalRectangle;
            }

            else
            {
                // Values outside both ranges get the square plate, whatever their grid dimensions.
                return AvienaFacePlateStyle.Square;
            }
        }

        /// <summary>
        /// Returns the column of the button that spans both rows, or -1 when no button spans rows.
        /// Check for -1 before using the result as an index.
        /// </summary>
        public static int GetRowSpanColumnIndex(ModelAppearanceType.AvienaKeypad appearanceType)
        {
            switch (appearanceType)
            {
                case ModelAppearanceType.AvienaKeypad.TallSimpleRaiseLower_AvienaButton_AvienaButton:
                return 0;

                case ModelAppearanceType.AvienaKeypad.SimpleRaiseLower_SimpleRaiseLower_TallAvienaButton:
                return 1;

                default:
                return -1;
            }
        }
    }
}
