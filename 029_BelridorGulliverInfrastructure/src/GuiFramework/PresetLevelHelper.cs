/*
 * Turns a level typed by the user into the integer stored for a device's control type. For
 * percentage and count types, InitializeFieldsBasedOnControlType first sets the unit symbol and a
 * multiplication factor in two static fields. The symbol is then stripped from the text, the rest
 * is parsed as a double, scaled by the factor and rounded to an int. DMX types parse the text as
 * is, with no unit or scaling. Any other control type yields -1.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    public static class PresetLevelHelper
    {
        #region Private Field Declarations
        static IBelridorI18NReaderInstance stringManager;
        /// <summary>
        /// These fields hold the values for the control type last passed to
        /// InitializeFieldsBasedOnControlType. They are shared by all callers and only meaningful
        /// right after that call.
        /// </summary>
        static string levelUnitSymbol;
        static int levelMultiplicationFactor;
        #endregion

        static PresetLevelHelper()
        {
            stringManager = BelridorI18NReader.GetReader().GetInstance();
        }

        /// <summary>
        /// Converts text level to int
        /// </summary>
        /// <param name="controlType">ControlType</param>
        /// <param name="text">Text to be converted</param>
        /// <returns>-1 if text is not of valid format or conversion fails, otherwise coverted value</returns>
        public static int CalculateLevelValueFromText(ControlType controlType, string text)
        {
            double levelValue = -1.0;
            switch (controlType)
            {
                case ControlType.Dimmed:
                case ControlType.Qed:
                case ControlType.ContactClosurePulsed:
                case ControlType.QSShade:
                case ControlType.OccupancyGroup:
                case ControlType.DaylightingGroup:
                case ControlType.VenetianBlind:
                case ControlType.WhiteTune:
                    // Must run before the symbol checks below, which read the static fields it
                    // sets.
                    InitializeFieldsBasedOnControlType(controlType);
                    double actualLevel;
                    string textToCovert;
                    //If we are in French version and trying "80 %" after replacing the spaces it is "80%", replaced the % then convert to actual value

                    if (levelUnitSymbol != I18NUtilities.PercentSymbol)
                    {
                        // For the count unit, text ending in the symbol loses its last character.
                        // Text without the symbol is parsed unchanged.
                        if (text.EndsWith(levelUnitSymbol))
                            textToCovert = text.Substring(0, text.Length - 1);
                        else
                            textToCovert = text;
                    }
                    else if (text.Contains(levelUnitSymbol))
                    {
                        textToCovert = I18NUtilities.RemovePercentSymbol(text);
                    }
                    else
                    {
                        textToCovert = text;
                    }

                    // double.TryParse uses the current culture, so the decimal separator follows
                    // the user's locale. Unparsable text gives -1.
                    if (!double.TryParse(textToCovert, out actualLevel))
                    {
                        levelValue = -1;
                    }
                    else
                    {
                        // Values outside the int range become 0 before scaling.
                        if (actualLevel > int.MaxValue || actualLevel < int.MinValue)
                        {
                            actualLevel = 0;
                        }
                        // For example, Qed with 45% gives 45 * 100 = 4500, Dimmed with 45% gives
                        // 45, and ContactClosurePulsed with 3 gives 12.
                        levelValue = actualLevel * levelMultiplicationFactor;
                    }
                    break;

                
                case ControlType.DMX3ChannelLighting:
                case ControlType.DMX1ChannelIntegration:
                    // DMX text is parsed with no unit removal or scaling, and unparsable text
                    // becomes 0 rather than -1.
                    if (double.TryParse(text, out actualLevel))
                    {
                        if (actualLevel > int.MaxValue || actualLevel < int.MinValue)
                        {
                            actualLevel = 0;
                        }
                        levelValue = actualLevel;
                    }
                    else
                    {
                        levelValue = 0;
                    }
                    break;
            }
            // Convert.ToInt32 rounds to the nearest integer with halves to even, so 12.5 becomes
            // 12 and 13.5 becomes 14. Unlisted control types return the initial -1.
            if (double.IsNaN(levelValue) || levelValue > int.MaxValue || levelValue < int.MinValue)
                return -1;
            return System.Convert.ToInt32(levelValue);
        }

        /// <summary>
        /// Initializes levelUnitSymbol, multiplication factor based on the control type
        /// </summary>
        /// <param name="controlType">controlType of the device</param>
        private static void InitializeFieldsBasedOnControlType(ControlType controlType)
        {
            // Percent types keep the typed value as is or multiply it by 100. ContactClosurePulsed
            // uses the localized count word and a factor of 4. Any other type leaves both fields
            // as they were.
            switch (controlType)
            {
                case ControlType.Dimmed:
                case ControlType.OccupancyGroup:
                case ControlType.DaylightingGroup:
                case ControlType.WhiteTune:
                    levelUnitSymbol = I18NUtilities.PercentSymbol;
                    levelMultiplicationFactor = 1;
                    break;
                case ControlType.Qed:
                case ControlType.QSShade:
                case ControlType.VenetianBlind:
                    levelUnitSymbol = I18NUtilities.PercentSymbol;
                    levelMultiplicationFactor = 100;
                    break;
                case ControlType.ContactClosurePulsed:
                    levelUnitSymbol = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.COUNT);
                    levelMultiplicationFactor = 4;
                    break;
                
            }
        }
    }
}
