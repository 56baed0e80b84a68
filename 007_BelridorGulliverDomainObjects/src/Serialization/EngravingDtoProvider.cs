/*
 * Builds engraving order rows for personalized keypads. A qualifying control station device is
 * routed to a Sunnata or Vierti builder, and each builder fills the row from the device's area
 * path, a length-limited name, the button layout from its model family, the finish of its color
 * group and its color. Button kits get a shorter row with a custom product type and a name
 * supplied by the caller.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using System.Collections;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Serialization
{
    public class EngravingDtoProvider
    {
        public const string EngravingCreditAreaName = "Engraving Redemptions";
        public const string SunnataKeypadProductType = "Sunnata Keypad";
        public const string SunnataKeypadProductCode = "SUNNATAKP";
        public const string SunnataComponentName = "Button Kit Only";
        public const string SunnataEngravingMarking = "Personalized";
        public const string Sunnata2ButtonConfigName = "2-Button";
        public const string Sunnata4ButtonConfigName = "4-Button";
        public const string Sunnata3RLConfigName = "3-Button w R/L";
        /// <summary>
        /// The Vierti labels match Sunnata for 2 and 4 buttons but differ for the 3-button
        /// raise/lower layout.
        /// </summary>
        public const string Vierti2ButtonConfigName = "2-Button";
        public const string Vierti4ButtonConfigName = "4-Button";
        public const string Vierti3RLConfigName = "3-Button with Raise/Lower";
        public const string CustomProductType = "CustomProducts";
        public const string GlossFinishTypeName = "Gloss";
        public const string SatinFinishTypeName = "Satin";
        public const string DefaultViertiFinishTypeName = "Polymer";
        public const string BlackButtonColorName = "Black";
        public const string ViertiKeypadProductType = "Vierti";
        public const string ViertiKeypadProductCode = "VIERTIKP";
        public const string DefaultViertiKeypadColumns = "1-Column";


        /// <summary>
        /// Yields zero or one row. A row is produced only for a ControlStationDevice that can be
        /// ordered for engraving and whose class supports standard personalization.
        /// </summary>
        public static IEnumerable<EngravedCSVSerializableDTO> GetPersonalizedButtonKitSerializableDTOs(IDomainObject domainObject)
        {
            List<EngravedCSVSerializableDTO> exportables = new List<EngravedCSVSerializableDTO>();
            if (domainObject is ControlStationDevice csd && csd.CanDeviceOrderedForEngraving() && csd.DeviceClassType.IsStandardPersonalizationSupported())
            {
                exportables.Add(GetEngravedSerializableDTO(csd));
            }

            return exportables;
        }

        #region SerializableDTO Converter
        #region EngravedCSVSerializableDTO
        private static EngravedCSVSerializableDTO GetEngravedSerializableDTO(ControlStationDevice device)
        {
            if (!device.IsViertiKeypad)
            {
                return GetSunnataEngravedSerializableDTO(device);
            }
            return GetViertiEngravedSerializableDTO(device);
        }
        /// <summary>
        /// Sunnata rows fill Finish, Color and KeypadType, leave Columns empty, and leave
        /// ButtonFinish and ButtonColor null.
        /// </summary>
        private static EngravedCSVSerializableDTO GetSunnataEngravedSerializableDTO(ControlStationDevice device) =>
            new EngravedCSVSerializableDTO()
            {
                Area = (device.BelridorParent.BelridorParent as Area)?.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator.Replace(">", "\\"),
                Name = GetDeviceName(device),
                Quantity = 1,
                ProdType = SunnataKeypadProductType,
                Product = SunnataKeypadProductCode,
                Components = SunnataComponentName,
                ButtonTextIcons = SunnataEngravingMarking,
                PersonalizationID = device.PersonalizationId?.ToString()?.ToUpper() ?? string.Empty,
                ButtonConfiguration = GetSunnataButtonConfiguration(device),
                Finish = GetFinishTypeString(device.ModelInfo.ControlStationDeviceInfo.GetColorGroupInfo(((ControlStation)device.BelridorParent).ColorInfo).FinishType),
                Color = device.ColorInfo.Description,
                KeypadType = GetKeypadTypeString(device),
                Columns = string.Empty
            };

        /// <summary>
        /// Vierti rows use ButtonFinish and ButtonColor instead of Finish and Color, leave
        /// KeypadType empty, fix Columns at "1-Column", and reuse the Sunnata component and marking
        /// text. As in the Sunnata builder, the Area is the path of the device's grandparent with
        /// '&gt;' turned into '\', for example "Floor 1&gt;Kitchen" becomes "Floor 1\Kitchen". The
        /// Area is null when the grandparent is not an Area, and the cast of the parent to
        /// ControlStation throws when the parent is something else.
        /// </summary>
        private static EngravedCSVSerializableDTO GetViertiEngravedSerializableDTO(ControlStationDevice device) =>
            new EngravedCSVSerializableDTO()
            {
                Area = (device.BelridorParent.BelridorParent as Area)?.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator.Replace(">", "\\"),
                Name = GetDeviceName(device),
                Quantity = 1,
                ProdType = ViertiKeypadProductType,
                Product = ViertiKeypadProductCode,
                Components = SunnataComponentName,
                ButtonTextIcons = SunnataEngravingMarking,
                PersonalizationID = device.PersonalizationId?.ToString()?.ToUpper() ?? string.Empty,
                ButtonConfiguration = GetViertiButtonConfiguration(device),
                ButtonFinish = GetFinishTypeString(device.ModelInfo.ControlStationDeviceInfo.GetColorGroupInfo(((ControlStation)device.BelridorParent).ColorInfo).FinishType),
                ButtonColor = GetViertiButtonColorString(device),
                KeypadType = string.Empty,
                Columns = DefaultViertiKeypadColumns
            };

        /// <summary>
        /// Keeps the "-Id" suffix whole and cuts the name so the total is at most 40 characters.
        /// For example, Id 123 gives "-123", which is 4 characters, so a 50-character name is cut
        /// to 36 and the result is 40 long. Shorter names are kept whole.
        /// </summary>
        private static string GetDeviceName(DomainObjectBase device)
        {
            const int maxNameLength = 40;
            string deviceId = "-" + device.Id.ToString();
            string deviceName = device.Name;

            if (deviceName.Length + deviceId.Length > maxNameLength)
            {
                deviceName = deviceName.Substring(0, maxNameLength - deviceId.Length);
            }

            return deviceName + deviceId;
        }

        private static string GetSunnataButtonConfiguration(ControlStationDevice csd)
        {
            // Only the first family category entry is read, and an empty list throws.
            Belridor.Gulliver.InfoObjects.ModelInfo.FamilyCategoryType deviceFamilyType = csd.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType;

            string configType = "";
            // Family types other than these three give an empty configuration.
            switch (deviceFamilyType)
            {
                case Belridor.Gulliver.InfoObjects.ModelInfo.FamilyCategoryType.SunnataKeypad2Button:
                    configType = Sunnata2ButtonConfigName;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.FamilyCategoryType.SunnataKeypad4Button:
                    configType = Sunnata4ButtonConfigName;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.FamilyCategoryType.SunnataKeypad3RockLock:
                    configType = Sunnata3RLConfigName;
                    break;
            }

            return configType;
        }
        private static string GetViertiButtonConfiguration(ControlStationDevice csd)
        {
            Belridor.Gulliver.InfoObjects.ModelInfo.FamilyCategoryType deviceFamilyType = csd.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType;

            string configType = "";
            // Vierti devices are matched against the same Sunnata family categories, but the
            // Vierti labels are written.
            switch (deviceFamilyType)
            {
                case Belridor.Gulliver.InfoObjects.ModelInfo.FamilyCategoryType.SunnataKeypad2Button:
                    configType = Vierti2ButtonConfigName;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.FamilyCategoryType.SunnataKeypad4Button:
                    configType = Vierti4ButtonConfigName;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.FamilyCategoryType.SunnataKeypad3RockLock:
                    configType = Vierti3RLConfigName;
                    break;
            }

            return configType;
        }

        private static string GetViertiButtonColorString(ControlStationDevice csd)
        {
            string buttonColor;
            // Only black is replaced by a localized string; every other button color is written as
            // its raw description.
            if (csd.ButtonColor.Description == BlackButtonColorName)
                buttonColor = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.BlackButtonColor, null);
            else buttonColor = csd.ButtonColor.Description;
            return buttonColor;
        }

        private static string GetFinishTypeString(Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish colorFinishType)
        {
            string finishType = string.Empty;
            // Gloss maps to "Gloss", and both satin variants map to "Satin". Every other finish
            // becomes "Polymer", and this holds for Sunnata devices as well.
            switch (colorFinishType)
            {
                case Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish.Gloss:
                    finishType = GlossFinishTypeName;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish.Satin1:
                case Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish.Satin2:
                    finishType = SatinFinishTypeName;
                    break;
                default:
                    finishType = DefaultViertiFinishTypeName;
                    break;
            }
            return finishType;
        }

        private static string GetKeypadTypeString(ControlStationDevice device)
        {
            string keypadType;
            //For Standard and Hybrid Keypad type should be Standard or Hybrid
            if (!device.IsHybridKeypad)
            {
                keypadType = "Standard";
            }
            else
            {
                keypadType = "Hybrid";
            }
            return keypadType;
        }

        #endregion

        #region ButtonKitSerializableDTO
        /// <summary>
        /// When the button group is invalid, the method still returns a row, but all its strings
        /// are null and Quantity is 0. A valid group gets area, name, quantity 1, the custom
        /// product type and the caller's product name, with the other columns left null.
        /// </summary>
        public static EngravedCSVSerializableDTO GetButtonKitEngraving(ButtonGroup buttonGroup, ControlStationDevice device, string productName)
        {

            EngravedCSVSerializableDTO exportable = new EngravedCSVSerializableDTO();
            if (buttonGroup.IsValid)
            {
                exportable.Area = (device.BelridorParent.BelridorParent as Area)?.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator.Replace(">", "\\");
                exportable.Name = GetDeviceName(device);
                exportable.Quantity = 1;
                exportable.ProdType = CustomProductType;
                exportable.Product = productName;
            }

            return exportable;
        }
        #endregion

        #endregion
    }
}
