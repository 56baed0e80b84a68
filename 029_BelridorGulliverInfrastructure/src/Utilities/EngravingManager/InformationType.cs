/*
 * Enumerates the element kinds used to build the engraving export XML. These cover the export
 * root, general project, location and application details, and the area, room, control-station and
 * device hierarchy. They also cover engraving text and font attributes, designer contact, order
 * and shipping details, and ids for areas, stations, devices, button kits and wall plates.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>
    /// Information types used in building export XML String
    /// </summary>
    public enum InformationType
    {
        /// <summary>
        /// Numbering starts at 1 and runs without gaps to 97. So default(InformationType), which is
        /// 0, names no member, and a member appended after Personalization would take 98 without
        /// renumbering any existing value.
        /// </summary>
        ExportFile = 1,

        GeneralInformation = 2,

        EngravingInformation = 3,

        Areas = 4,

        /// <summary>
        /// Plural and singular members come in pairs, such as Areas/Area, Rooms/Room and
        /// ControlStations/ControlStation, with the plural at the lower number.
        /// </summary>
        Area = 5,

        AreaName = 6,

        Rooms = 7,

        Room = 8,

        RoomName = 9,

        ControlStations = 10,

        ControlStation = 11,

        ControlStationName = 12,

        BoxNumber = 13,

        BoxSize = 14,

        ControlStationDevices = 15,

        ControlStationDevice = 16,

        ControlStationDeviceName = 17,

        DevicePartNo = 18,

        GangNumber = 19,

        ModelNumber = 20,

        CreditRedeemed = 21,

        ControlFamily = 22,

        EngravingDetails = 23,

        Position = 24,

        Number = 25,

        HorizontalAlignment = 26,

        VerticalAlignment = 27,

        EngravingText = 28,

        FontName = 29,

        FontSize = 30,

        FontStyle = 31,

        FontUnit = 32,

        TextString = 33,

        ProjectName = 34,

        Location = 35,

        City = 36,

        State = 37,

        Zip = 38,

        Application = 39,

        AppVersion = 40,

        DateGenerated = 41,

        ReadOnly = 42,

        DatePrinted = 43,

        DateJobCreated = 44,

        BelridorOrderNumber = 45,

        GridData = 46,

        Key = 47,

        Created = 48,

        Printed = 49,

        Comment = 50,

        WorkOrderSeqNo = 51,

        Country = 52,

        SystemDesignerContactInformation = 53,

        CompanyName = 54,

        CompanyBranch = 55,

        Name = 56,

        Email = 57,

        OfficePhone = 58,

        OrderInformation = 59,

        AccountNo = 60,

        PoNumber = 61,

        DefaultShipTo = 62,

        ShippingInformation = 63,

        Address1 = 64,

        Address2 = 65,

        ShippingMethod = 66,

        TotalCreditsRedeemed = 67,

        Company = 68,

        Cellular = 69,

        DatabaseId = 70,

        SchemaVersion = 71,

        AreaId = 72,

        ControlStationId = 73,

        NonControlStation = 74,

        Device = 75,

        Engravable = 76,

        ControlStationDeviceID = 77,

        Order = 78,

        ButtonKit = 79,

        VerticalSpan = 80,

        Wallplate = 81,

        Color = 82,

        FontVariant = 83,

        EngravingIcon = 84,

        IconPosition = 85,

        IconPadding = 86,

        Orientation = 87,

        Rotation = 88,

        Mirror = 89,

        String = 90,

        ButtonKitId = 91,

        WallPlateId = 92,

        DeviceId = 93,

        HorizontalSpan = 94,

        MultiplierCount = 95,

        PersonalizationID = 96,

        Personalization = 97
    };
}
