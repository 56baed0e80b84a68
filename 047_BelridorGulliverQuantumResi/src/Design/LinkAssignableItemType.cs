/*
 * The kind of link whose assignable devices the link-assignment tree lists (LinkAssignableItemsTreeViewModel,
 * LinkAssignableDeviceFilterHelper and their converters); All lists every device.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum LinkAssignableItemType
    {
        All,
        QSDevices,
        HWQSRFDevices,
        RA2RFDevices,
        MyRoomRF,
        WirelessPegasus,
        HWIDevices,
        myRoomPrimeDevices,
        myRoomPlusDevices,
        StandAloneQSDevices,
        PowerPanel,
        HwqsPowerPanel,
        MyRoomPowerPanel,
        OblaniaNetDevices,
        DBI,
        MODBUSDevices,
        LimelightConnectionDevices,
        H48Devices,
        GRXDevices,
        ETPRFDevices,
        ThermostatDevice,
        EthernetDevices
    }
}
