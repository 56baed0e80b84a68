/*
 * Resolves the engraving font name for a Palladiom keypad button from a database table held by the
 * singleton. The first access of PalladiomEngravingFontMapping reads every row and indexes it by
 * finish, font size, engraving option, button count and raise/lower flag; later calls reuse that
 * index. GetEngravingFont normalises its key so that only large-icon engraving distinguishes
 * button count and raise/lower. It then returns the mapped font, or Arial when no entry matches.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Text;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class PalladiomEngravingFontHelper : Singleton<PalladiomEngravingFontHelper>
    {

        /// <summary>
        /// Null until the mapping property is first read; after that it holds one font per distinct
        /// five-part key.
        /// </summary>
        MultiKeyDictionary<ColorFinish, int, ButtonEngravingOption, int, bool, String> palladiomEngravingFontMapping;

        private const string DEFAULT_PALLADIOM_FONT_NAME = "Arial";
        private PalladiomEngravingFontHelper()
        {

        }
        private MultiKeyDictionary<ColorFinish, int, ButtonEngravingOption, int, bool, string> PalladiomEngravingFontMapping
        {
            get
            {
                if (palladiomEngravingFontMapping == null)
                {
                    palladiomEngravingFontMapping = new MultiKeyDictionary<ColorFinish, int, ButtonEngravingOption, int, bool, string>();

                    using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("Sel_PalladiomEngravinFontNameMapping"))
                    {

                        var reader = dbProvider.ExecuteReader();
                        while(reader.Read())
                        {
                            ColorFinish colorFinish = (ColorFinish)reader.GetNotNullInt32("ColorFinishId");
                            int fontSize = reader.GetNotNullInt32("FontSize");
                            ButtonEngravingOption buttonEngravingOption = (ButtonEngravingOption)reader.GetNotNullInt32("ButtonEngravingOptionId");
                            int numButtons = reader.GetNotNullInt32("NumberOfButtons");
                            var font = reader.GetString("Font");
                            var isRaiseLower = reader.GetBool("IsRaiseLower");

                            // When two rows share a key, the first row read wins and later ones
                            // are skipped.
                            if (!palladiomEngravingFontMapping.ContainsKey(colorFinish, fontSize, buttonEngravingOption, numButtons, isRaiseLower))
	                        {
                                palladiomEngravingFontMapping.Add(colorFinish, fontSize, buttonEngravingOption, numButtons, isRaiseLower, font);
	                        }
                                                        
                        }
                    }

                }
                return palladiomEngravingFontMapping;
            }
        }

        /// <summary>
        /// Example: TextOnly with fontSize 10, 6 buttons and isRaiseLower true becomes the key
        /// (finish, 10, TextOnly, 0, false). That key returns its mapped font if present, or Arial
        /// if absent.
        /// </summary>
        public string GetEngravingFont(ColorFinish colorFinish, int fontSize, int numberOfButtons, ButtonEngravingOption buttonEngravingOption, bool isRaiseLower, bool isText)
        {
            string engravingFont = DEFAULT_PALLADIOM_FONT_NAME;

            // For every option except LargeIcon, the lookup uses a button count of 0 and false, so
            // table rows for those options must use the same values to be found.
            if (buttonEngravingOption != ButtonEngravingOption.LargeIcon)
            {
                numberOfButtons = 0;
                isRaiseLower = false;
            }
            if (PalladiomEngravingFontMapping.ContainsKey(colorFinish, fontSize, buttonEngravingOption, numberOfButtons, isRaiseLower))
            {
               // For text, the presence check above uses the requested option, but the font is
               // read from the TextOnly entry with count 0 under the same finish, size and flag.
               // The table is therefore expected to hold that TextOnly entry whenever the
               // requested key exists.
               if (isText)
	            {
                    engravingFont = PalladiomEngravingFontMapping[colorFinish, fontSize,ButtonEngravingOption.TextOnly, 0, isRaiseLower];

	            }
                else
                {
                    engravingFont = PalladiomEngravingFontMapping[colorFinish, fontSize, buttonEngravingOption, numberOfButtons, isRaiseLower];
                }
            }

            return engravingFont;
        }
    }
}
