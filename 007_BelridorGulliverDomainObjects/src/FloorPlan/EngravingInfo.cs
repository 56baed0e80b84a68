/*
 * Holds the engraving settings for one control-station button: its number, backlight level, up to
 * two text lines, an optional icon character and where that icon sits, plus the button's engraving
 * option and the engraving type.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public class EngravingInfo
    {
        public int ButtonNum;
        public byte BackLightLevel;
        public string? Text1;
        public string? Text2;
        public char? IconCharacter;
        public ButtonEngravingOption ButtonEngravingOption;
        public EngravingIconPosition EngravingIconPosition;
        public ControlStationEngravingType EngravingType;

        /// <summary>
        /// Copies each argument into the matching public field unchanged; null texts or a null icon
        /// are stored as given.
        /// </summary>
        public EngravingInfo(int buttonNum, byte backLightLevel, string? text1,
            string? text2, char? iconCharacter,
            ButtonEngravingOption buttonEngravingOption,
            EngravingIconPosition engravingIconPosition,
            ControlStationEngravingType engravingType)
        {
            ButtonNum = buttonNum;
            BackLightLevel = backLightLevel;
            Text1 = text1;
            Text2 = text2;
            IconCharacter = iconCharacter;
            ButtonEngravingOption = buttonEngravingOption;
            EngravingIconPosition = engravingIconPosition;
            EngravingType = engravingType;
        }
    }
}
