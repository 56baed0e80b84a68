/*
 * Const strings for pre-startup checklist data, held in a struct with no instance fields. Because
 * they are const, each value is compiled into its callers, so a change needs those callers
 * rebuilt.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
    public struct PreStartupCheckListConstants
    {
        public const string GroupID = "GroupID";
        public const string SerialNumber = "SerialNumber";
        public const string Content = "Content";
        public const string Header = "Header";
        public const string DeviceWiring = "DeviceWiring";
        public const string Test = "Test";
        public const string Check = "Check";
        public const string DevicesConfirmed = "DevicesConfirmed";
        public const string Initials = "Initials";
        public const string Date = "Date";
        public const string Notes = "Notes";
        public const string Item = "Item";
        public const string Completed = "Completed";
        /// <summary>
        /// Unlike most values here, these two are spaced display text rather than identifiers that
        /// match the constant's name.
        /// </summary>
        public const string DINPowerModule = "DIN power module";
        public const string PalladiomThermostat = "Palladiom Thermostat";
        public const string WiredQSShades = "WiredQSShades";
        public const string RowSpan = "RowSpan";
    }
}
